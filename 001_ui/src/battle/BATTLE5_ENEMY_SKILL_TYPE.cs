/// <summary>
/// An enemy's skill slot for the native battle: the 0-based index into the enemy's skill table
/// (EnemyBattleData.skill_datas); the values are used only as numbers.
/// </summary>
public enum BATTLE5_ENEMY_SKILL_TYPE
{
}

/// <summary>
/// An enemy's call-skill slot for the native battle: the 0-based index into the enemy's call-skill
/// table (EnemyBattleData.call_skill_datas); the values are used only as numbers.
/// </summary>
public enum BATTLE5_ENEMY_CALL_SKILL_TYPE
{
}
