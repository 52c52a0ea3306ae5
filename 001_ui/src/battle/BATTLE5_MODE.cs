/// <summary>
/// The kind of battle, handed to the native battle at init. NONE (0) is the unset mode.
/// </summary>
public enum BATTLE5_MODE
{
	NONE,
	NORMAL,
	STORY,
	PVP,
	EXPLORE,
	TEAMBATTLE,
	PVP_ONLINE,
	TEAMRACE,
	TUTORIAL,
}
