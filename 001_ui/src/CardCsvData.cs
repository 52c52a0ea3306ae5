/// <summary>
/// One row of card.csv, filled column by column by CardDataContainer.onCsvParser.
/// </summary>
[System.Serializable]
public class CardCsvData
{
	/// <summary>
	/// Index into voices; the order is the order of the voice columns in card.csv.
	/// </summary>
	public enum VOICE_TYPE
	{
		GREETING = 0,
		LEVEL_UP,
		LOVE_UP,
		CONTINUE,
		EXPLORE_START,
		EXPLORE_TREASURE,
		// スキル発動: one voice per SKILL_KIND from ATTACK to SPECIAL, in SKILL_KIND order.
		SKILL_ATTACK,
		SKILL_SORCERY,
		SKILL_RECOVERY,
		SKILL_SUPPORT,
		SKILL_DEFENSE,
		SKILL_JAMMING,
		SKILL_SPECIAL,
		sizeof_VOICE_TYPE
	}

	/// <summary>
	/// Index into comments; the order is the order of the comment columns in card.csv.
	/// </summary>
	public enum COMMENT_TYPE
	{
		GACHA = 0,
		LEVEL_UP,
		LEVEL_MAX,
		LOVE_MAX,
		EVOLUTION,
		CONTINUE,
		DOWNLOADING,
		EXPLORE_START,
		EXPLORE_TREASURE,
		// スキル発動: one line per SKILL_KIND from ATTACK to SPECIAL, in SKILL_KIND order.
		SKILL_ATTACK,
		SKILL_SORCERY,
		SKILL_RECOVERY,
		SKILL_SUPPORT,
		SKILL_DEFENSE,
		SKILL_JAMMING,
		SKILL_SPECIAL,
		sizeof_COMMENT_TYPE
	}

	/// <summary>
	/// Index into disp_profiles.
	/// </summary>
	public enum DISP_PROFILE_TYPE
	{
		NORMAL = 0,
		LOVE_MAX,
		sizeof_DISP_PROFILE_TYPE
	}

	[System.Serializable]
	public class PARAM
	{
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
	}

	[System.Serializable]
	public class SKILL_ID
	{
		public int   normal_skillid;
		public int   arthur_skillid;
		public int[] support_skillids;
		public int   call_skillid;
		public int   passive_skillid;
		public int   skilllv_max;
		public int   cutin_kind;
	}

	[System.Serializable]
	public class PICT_ID
	{
		public int normal;
		public int normal_kind;
		public int max;
		public int max_kind;
	}

	[System.Serializable]
	public class PROFILE
	{
		public SEX   sex;
		public int   bust;
		public int   waist;
		public int   hip;
		public int   height;
		public int   weight;
		public HAND  hand;
		/// <summary>
		/// CARD_PROFILE_TAG_MAX slots; -1 marks an unused slot.
		/// </summary>
		public int[] group_ids;

		/// <summary>
		/// A slot holds a group when it exists and is not -1.
		/// </summary>
		public bool isValidGroupID( int index )
		{
			if( group_ids == null || index < 0 || group_ids.Length <= index )
				return false;
			return group_ids[ index ] != -1;
		}

		public int GetValidGroupIDCount()
		{
			int count = 0;
			for( int i = 0; i < group_ids.Length; ++i )
			{
				if( isValidGroupID( i ) )
					++count;
			}
			return count;
		}

		/// <summary>
		/// The used group ids in slot order, without the -1 slots.
		/// </summary>
		public int[] GetValidGroupIDs()
		{
			var ids = new System.Collections.Generic.List<int>();
			for( int i = 0; i < group_ids.Length; ++i )
			{
				if( isValidGroupID( i ) )
					ids.Add( group_ids[ i ] );
			}
			return ids.ToArray();
		}
	}

	/// <summary>
	/// The profile texts as shown, taken from the csv as they are.
	/// </summary>
	[System.Serializable]
	public class DISP_PROFILE
	{
		public string sex;
		public string three_size;
		public string height;
		public string weight;
		public string hand;
	}

	public int          id;
	public int          base_cardid;
	public int          same_cardid;
	public int          same_supportcardid;
	public string       eponym;
	public string       name;
	public int          is_stack;
	public int          rarity;
	public int          rarity_plus;
	public int          cost;
	public PARAM        param_init  = new PARAM();
	public PARAM        param_max   = new PARAM();
	public PARAM        param_bonus = new PARAM();
	public int          limit_count;
	public int          lv_max;
	public int          love_max;
	public int          fame_max;
	public SKILL_ID     skill_id    = new SKILL_ID();
	public PICT_ID      pict_id     = new PICT_ID();
	public int          enlarged_size;
	public int          exp_table_id;
	public int          sell;
	public CARD_MATERIAL_TYPE mat_type;
	public string       flavor_text;
	public string       author;
	public string       voicer;
	public PROFILE      profile      = new PROFILE();
	/// <summary>
	/// card.csv carries one set of profile texts, so both DISP_PROFILE_TYPE slots share the one
	/// that disp_profile fills.
	/// </summary>
	public DISP_PROFILE[] disp_profiles;
	public DISP_PROFILE disp_profile
	{
		get { return disp_profiles[ (int)DISP_PROFILE_TYPE.NORMAL ]; }
	}
	public string[]     comments     = new string[ (int)COMMENT_TYPE.sizeof_COMMENT_TYPE ];
	public int[]        voices       = new int[ (int)VOICE_TYPE.sizeof_VOICE_TYPE ];
	public bool         is_downloading_view;

	public CardCsvData()
	{
		var profile_text = new DISP_PROFILE();
		disp_profiles = new DISP_PROFILE[ (int)DISP_PROFILE_TYPE.sizeof_DISP_PROFILE_TYPE ];
		for( int i = 0; i < disp_profiles.Length; ++i )
		{
			disp_profiles[ i ] = profile_text;
		}
	}

	/// <summary>
	/// 通常スキルID取得
	/// </summary>
	public int GetNormalSkillID()
	{
		return skill_id.normal_skillid;
	}

	/// <summary>
	/// ボーナス(覚醒)スキルID取得; 0 when the card has none.
	/// </summary>
	public int GetBonusSkillID()
	{
		return skill_id.arthur_skillid;
	}

	public bool IsExistBonusSkill()
	{
		return GetBonusSkillID() != 0;
	}

	/// <summary>
	/// サポートスキルID取得; 0 for an empty slot or an index out of range.
	/// </summary>
	public int GetSupportSkillID( int index )
	{
		if( skill_id.support_skillids == null || index < 0 || skill_id.support_skillids.Length <= index )
			return 0;
		return skill_id.support_skillids[ index ];
	}

	/// <summary>
	/// Calls action with every non-zero support skill id, in slot order.
	/// </summary>
	public void EachValidSupportSkillID( System.Action<int> action )
	{
		if( skill_id.support_skillids == null )
			return;
		foreach( int id in skill_id.support_skillids )
		{
			if( id != 0 )
				action( id );
		}
	}

	/// <summary>
	/// 属性: from the normal skill, or from the bonus skill when is_bonus is set; NULL when the
	/// skill is missing.
	/// </summary>
	public ATTR GetAttr( bool is_bonus = false )
	{
		SkillCsvData skill_data = TSingleton< SkillDataContainer >.instance.getPlayerSkillCsvData( is_bonus ? GetBonusSkillID() : GetNormalSkillID() );
		if( skill_data == null )
			return ATTR.NULL;
		return skill_data.attr;
	}

	/// <summary>
	/// ロール: the kind of the normal skill.
	/// </summary>
	public SKILL_KIND GetSkillKind()
	{
		SkillCsvData skill_data = TSingleton< SkillDataContainer >.instance.getPlayerSkillCsvData( GetNormalSkillID() );
		if( skill_data == null )
			return SKILL_KIND.NULL;
		return skill_data.kind;
	}

	/// <summary>
	/// The card's arthur (job) type, taken from its normal skill.
	/// </summary>
	public ARTHUR_TYPE GetArthurType()
	{
		return GetArthurType( TSingleton< SkillDataContainer >.instance );
	}

	public ARTHUR_TYPE GetArthurType( SkillDataContainer skill_container )
	{
		SkillCsvData skill_data = skill_container.getPlayerSkillCsvData( GetNormalSkillID() );
		if( skill_data == null )
			return ARTHUR_TYPE.NULL;
		return skill_data.GetArthurType();
	}

	/// <summary>
	/// The arthur type of the card this one becomes by GOD evolution; NULL when it has none.
	/// </summary>
	public ARTHUR_TYPE GetGodArthurType()
	{
		CardEvoCsvData evo_data = TSingleton< CardEvoDataContainer >.instance.getCardEvoCsvData( base_cardid );
		if( evo_data == null || evo_data.evo_infos == null )
			return ARTHUR_TYPE.NULL;
		foreach( var evo_info in evo_data.evo_infos )
		{
			if( evo_info.type != EVOLUTION_TYPE.GOD )
				continue;
			CardCsvData god_card = TSingleton< CardDataContainer >.instance.getCardCsvData( evo_info.cardid );
			if( god_card != null )
				return god_card.GetArthurType();
		}
		return ARTHUR_TYPE.NULL;
	}

	/// <summary>
	/// 覚醒: the bonus skill is used when the card has one and the arthur type in play is the
	/// card's own.
	/// </summary>
	public bool isArousal( ARTHUR_TYPE arthur_type )
	{
		return IsExistBonusSkill() && arthur_type != ARTHUR_TYPE.NULL && GetArthurType() == arthur_type;
	}

	/// <summary>
	/// Premium rarity is any rarity_plus other than NONE.
	/// </summary>
	public bool IsPremiumRarity()
	{
		return rarity_plus != (int)RARITYPLUS.NONE;
	}

	/// <summary>
	/// Order within one rarity when sorting; stays within 0 to 9.
	/// </summary>
	public int GetSortRarityPlusPriority()
	{
		return rarity_plus;
	}

	/// <summary>
	/// 好感度: love as a percentage of love_max; 0 for cards without love.
	/// </summary>
	public float getLovePer( int love )
	{
		if( love_max <= 0 )
			return 0f;
		return love * 100f / love_max;
	}

	/// <summary>
	/// A love value held to 0..love_max.
	/// </summary>
	public int getLove( int love )
	{
		if( love < 0 )
			return 0;
		if( love_max < love )
			return love_max;
		return love;
	}

	/// <summary>
	/// ボイスID取得
	/// </summary>
	public int GetVoiceID( VOICE_TYPE type )
	{
		int index = (int)type;
		if( voices.Length <= index )
			return 0;
		return voices[ index ];
	}

	/// <summary>
	/// コメント取得
	/// </summary>
	public string GetComment( COMMENT_TYPE type )
	{
		int index = (int)type;
		if( comments.Length <= index )
			return string.Empty;
		return comments[ index ];
	}

	/// <summary>
	/// スキル発動コメント for the skill kind; empty for NULL and kinds past SPECIAL.
	/// </summary>
	public string GetSkillInvokeComment( SKILL_KIND kind )
	{
		if( kind <= SKILL_KIND.NULL || SKILL_KIND.SPECIAL < kind )
			return string.Empty;
		return GetComment( COMMENT_TYPE.SKILL_ATTACK + ( (int)kind - (int)SKILL_KIND.ATTACK ) );
	}

	/// <summary>
	/// スキル発動ボイスID for the skill kind; 0 for NULL and kinds past SPECIAL.
	/// </summary>
	public int GetSkillInvokeVoiceID( SKILL_KIND kind )
	{
		if( kind <= SKILL_KIND.NULL || SKILL_KIND.SPECIAL < kind )
			return 0;
		return GetVoiceID( VOICE_TYPE.SKILL_ATTACK + ( (int)kind - (int)SKILL_KIND.ATTACK ) );
	}
}
