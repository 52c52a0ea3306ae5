/// <summary>
/// Skill effect kinds of a card, as the parameter calculation type CardUtility.GetCardParam takes:
/// NORMAL shows the card's own stats (0), LOVE the stats it gives as a support card (2).
/// </summary>
public static class SkillEffect
{
	public enum SKILLTYPE
	{
		NORMAL = 0,
		LOVE = 2,
	}
}
