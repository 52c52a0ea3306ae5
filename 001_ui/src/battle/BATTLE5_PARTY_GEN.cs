namespace battle
{
/// <summary>
/// Party generations of the native battle: the successive enemy parties of one battle run, walked
/// by the battle index. Per-battle logs (input commands, enemy dead bits) hold one slot per
/// generation; a run has at most as many as a team battle has battles (Const.TEAMBATTLE_BATTLE_MAX).
/// </summary>
public static class BATTLE5_PARTY_GEN
{
	public const int BATTLE5_PARTY_GEN_NUM = 5;
}
}
