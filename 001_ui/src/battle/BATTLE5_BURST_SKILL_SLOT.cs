/// <summary>
/// A buddy's burst skill slots; NONE is 0 and SKILL1..SKILL3 are 1..3, so slot - 1 indexes the
/// buddy's Const.BURST_SKILL_MAX skills.
/// </summary>
public enum BATTLE5_BURST_SKILL_SLOT
{
	NONE,
	SKILL1,
	SKILL2,
	SKILL3,
}
