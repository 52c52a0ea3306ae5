/// <summary>
/// Battle kinds with NULL at 0, so RANK is 3 here, not 1 as in PVP_BATTLE_TYPE.
/// </summary>
public enum PVP_BATTLE_TYPE2
{
	NULL,
	FREE_OFFLINE,
	FREE_ONLINE,
	RANK
}
