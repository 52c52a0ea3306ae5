/// <summary>
/// How a battle ended, as the native battle's END command and the servers send it (battle.BATTLE_END_TYPE
/// takes the same names plus EVENT_END for any other value). STAY (0) means not ended.
/// </summary>
public enum BATTLE_END
{
	STAY,
	USER_WIN,
	ENEMY_WIN,
	DRAW,
	AWAKE,
	ESCAPE,
}
