/// <summary>
/// Holds one buddy's static data: identity, rarity and level limits, skill slots, picture id, sell
/// and evolution values, and voice ids. Its accessors turn skill and voice data into lookups with
/// range checks. Attribute and kind come from the first normal skill's entry in SkillDataContainer.
/// The overloads without a container use its singleton instance. Out-of-range indexes return 0 or
/// NONE instead of throwing.
/// </summary>
[System.Serializable]
public class BuddyCsvData
{
    public enum VOICE_TYPE
    {
        /// <summary>
        /// These values are indexes into voices; sizeof_VOICE_TYPE gives the count.
        /// </summary>
        GREETING = 0,
        LEVEL_UP,
        EVOLUTION,
        BURST,
        sizeof_VOICE_TYPE
    }

    [System.Serializable]
    public struct PICT_ID
    {
        public int normal;
    }
    
    [System.Serializable]
    public struct SKILL
    {
        public int                skillid;
        public int              call_skillid;
        public int                release_lv;
        public BURST_SKILL_GENRE  genre;
        public int                gauge_cost;
        public int              charge_turn;
    }

    [System.Serializable]
    public struct SKILL_ID
    {
        /// <summary>
        /// Ordered skill slots. Index 0 is the skill that decides attribute and kind.
        /// </summary>
        public SKILL[] skills;
        public int     passive_skillid;
    }


    public int       id;
    public int       same_cardid;
    public string    name;
    public int       rarity;
    public int       limit_count;
    public int       lv_max;
    public SKILL_ID  skill_id;
    public PICT_ID   pict_id;
    public int       exp_table_id;
    public int       sell;
    public int       evo_id;
    public int       overlimit_item;
    public int       overlimit_item_num;
    public string    flavor_text;
    public string    author;
    public string    voicer;
    /// <summary>
    /// Four entries, one per VOICE_TYPE value before sizeof_VOICE_TYPE.
    /// </summary>
    public int[]     voices = new int[ 4 ]; // GREETING, LEVEL_UP, EVOLUTION, BURST

    /// <summary>
    /// 属性
    /// </summary>
    public ATTR GetAttr()
    {
        return GetAttr( TSingleton< SkillDataContainer >.instance );
    }

    /// <summary>
    /// 属性
    /// </summary>
    public ATTR GetAttr( SkillDataContainer pom )
    {
		// Looks up the skill in slot 0. A missing skill id or an unknown skill gives ATTR.NULL.
		SkillCsvData skill_data = pom.getPlayerSkillCsvData( GetSkillID( 0 ) );
		if( skill_data == null ) {
			return ATTR.NULL;
		}
		return skill_data.attr;
	}
	
	/// <summary>
    /// ロール
    /// </summary>
	public SKILL_KIND GetSkillKind()
	{
		return GetSkillKind( TSingleton< SkillDataContainer >.instance );
	}

    /// <summary>
    /// ロール
    /// </summary>
    public SKILL_KIND GetSkillKind( SkillDataContainer skill_container )
    {
		// Same slot-0 lookup as GetAttr; returns SKILL_KIND.NULL when the skill is not found.
		SkillCsvData skill_data = skill_container.getPlayerSkillCsvData( GetSkillID( 0 ) );
        if (skill_data == null )
            return SKILL_KIND.NULL;
        return skill_data.kind;
    }

    /// <summary>
    /// 通常スキルID取得
    /// </summary>
    public int GetSkillID( int skill_index )
    {
        // A negative or too-large index returns 0, the same value as an empty slot.
        if( skill_index < 0 )
            return 0;
        if( skill_id.skills.Length <= skill_index )
            return 0;
        return skill_id.skills[ skill_index ].skillid;
    }

    /// <summary>
    /// パッシブスキルID取得
    /// </summary>
    public int GetPassiveSkillID()
    {
        return skill_id.passive_skillid;
    }

    /// <summary>
    /// 通常スキルID数取得
    /// </summary>
    public int GetSkillNum()
    {
        // Counts slots up to the first skill id of 0. Example: ids 101, 102, 0, 104 give 2, so
        // slots after a gap are not counted.
        for( int i = 0; i < skill_id.skills.Length; ++i )
        {
            if( skill_id.skills[ i ].skillid == 0 )
                return i;
        }

        return skill_id.skills.Length;
    }

    /// <summary>
    /// バーストスキルの属性取得
    /// </summary>
    public BURST_SKILL_GENRE GetSkillGenre( BATTLE5_BURST_SKILL_SLOT slot )
    {
        // Slot values start at 1: slot 1 reads skills[0], and slot 0 or less returns NONE.
        int index = (int)slot - 1;

        if( index < 0 )
            return BURST_SKILL_GENRE.NONE;
        // The upper bound is Const.BURST_SKILL_MAX.
        if( Const.BURST_SKILL_MAX <= index )
            return BURST_SKILL_GENRE.NONE;

        return skill_id.skills[ index ].genre;
    }


    /// <summary>
    /// ボイスID取得
    /// </summary>
    public int GetVoiceID( VOICE_TYPE type )
    {
        int index = (int)type;
        // Type values outside the array return 0 instead of throwing.
        if( voices.Length <= index )
            return 0;
        return voices[ index ];
    }
}
