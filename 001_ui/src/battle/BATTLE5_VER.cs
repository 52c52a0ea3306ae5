/// <summary>
/// Battle rule version; PHANTASM battles skip the turn count effect.
/// </summary>
public enum BATTLE5_VER
{
	NONE,
	PHANTASM,
}
