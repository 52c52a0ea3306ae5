/// <summary>
/// Result of CardUtility.getActiveSupportSkill: -1 when the support skill cannot be resolved, 0 when
/// none of its roles acts, 1 when it acts.
/// </summary>
public enum SRT_SKILL_ACTIVE
{
	INVALID = -1,
	INACTIVE = 0,
	ACTIVE = 1,
}
