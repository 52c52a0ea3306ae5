/// <summary>
/// Which side acts next in a battle turn; the native battle sends it with the TURN command.
/// </summary>
public enum BATTLE_SIDE
{
	USER,
}
