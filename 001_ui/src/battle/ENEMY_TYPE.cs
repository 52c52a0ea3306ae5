/// <summary>
/// The kind of enemy a battle is fought against (server data and the NPC AI CSV give it); MOB is
/// the default, the other three count as bosses.
/// </summary>
public enum ENEMY_TYPE
{
	MOB,
	BOSS,
	RARE_BOSS,
	AWAKE,
}
