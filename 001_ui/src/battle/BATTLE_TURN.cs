/// <summary>
/// Turn conditions of an enemy AI order, as the masks that select each turn's bit in the order's
/// turn flags (TURN_1 is bit 0, TURN_11 bit 10).
/// </summary>
public enum BATTLE_TURN
{
	TURN_1 = 1 << 0,
	TURN_2 = 1 << 1,
	TURN_3 = 1 << 2,
	TURN_4 = 1 << 3,
	TURN_5 = 1 << 4,
	TURN_6 = 1 << 5,
	TURN_7 = 1 << 6,
	TURN_8 = 1 << 7,
	TURN_9 = 1 << 8,
	TURN_10 = 1 << 9,
	TURN_11 = 1 << 10,
}
