/*
 * Key for the skill cache: a skill id with its level. The SkillData constructor takes
 * skill_base.skillid and lv.
 */
namespace battle
{
	/// <summary>
	/// キャッシュするスキルの情報
	/// </summary>
	public struct CacheSkillInfo
	{
		public int skillId;
		public int level;

		public CacheSkillInfo(int skill_id, int lv)
		{
			skillId = skill_id;
			level = lv;
		}

		public CacheSkillInfo(ref SkillData skill_data) : this(skill_data.skill_base.skillid, skill_data.lv)
		{
		}
	}
}
