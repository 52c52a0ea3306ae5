/// <summary>
/// Which enemy an enemy AI order trigger (dead count, enemy alive, ...) looks at, read by name or
/// number from the enemy AI order CSV; NULL (0) is none.
/// </summary>
public enum ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE
{
	NULL,
	sizeof_ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE,
}
