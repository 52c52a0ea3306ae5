/// <summary>
/// How an NPC picks its skill, read by name from the NPC AI CSV; NULL (0) is the default.
/// </summary>
public enum NPC_AI_SELECT_SKILL
{
	NULL,
}
