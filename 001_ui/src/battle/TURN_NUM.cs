namespace battle
{
/// <summary>
/// Battle count of a run as the battle functions keep it: FIRST_TURN is the first battle (counted
/// from 0 like the battle index); later battles are greater.
/// </summary>
public enum TURN_NUM
{
	FIRST_TURN = 0,
}
}
