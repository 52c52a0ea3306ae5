/// <summary>
/// The extra skills the native battle takes for each deck card besides its own skill, in the order
/// they are sent.
/// </summary>
public enum BATTLE5_CARD_EXTRA_SKILL_TYPE
{
	SUPPORT,
	CALL,
	CARD_PASSIVE,
}
