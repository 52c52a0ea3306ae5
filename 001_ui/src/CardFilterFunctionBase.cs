/*
 * Sorts a set of card ids into fit, not-fit and deck lists, using a per-card verdict that
 * subclasses supply through filter(CardFilterSortData). Callers set paramter, filter_detail and
 * the ability lists through the public setters, then call the public filter(Dictionary, int[]).
 * Before the loop it may narrow the candidates to a boss deck-limit list taken from the first
 * selected group that names one. Cards the subclass marks FIT must also pass skillFilter. The
 * protected filterX helpers let subclasses test one card property against an indexed flag in
 * paramter, usually returning EXCEPT when that flag is off.
 */
using System;
using System.Collections.Generic;

public abstract class CardFilterFunctionBase
{
	/// <summary>
	/// FIT, NOT_FIT and DECK each route an id into the matching FilterResult list; EXCEPT drops the
	/// id from every list.
	/// </summary>
	protected enum FILTER_RESULT
	{
		FIT = 0,
		NOT_FIT = 1,
		DECK = 2,
		EXCEPT = 3
	}

	/// <summary>
	/// Flag word read by the filterX helpers, each passing its own index to Global.bit_and_long
	/// (0–9, 11–18, 34–39 in this class).
	/// </summary>
	private long m_paramter;

	private card_filtersort.FILTER_DETAIL m_filter_detail;

	private List<int> m_ability_filter_list;

	private List<int> m_support_ability_filter_list;

	public long paramter
	{
		protected get
		{
			return m_paramter;
		}
		set
		{
			m_paramter = value;
		}
	}

	public card_filtersort.FILTER_DETAIL filter_detail
	{
		protected get
		{
			return m_filter_detail;
		}
		set
		{
			m_filter_detail = value;
		}
	}

	public List<int> ability_filter_list
	{
		protected get
		{
			return m_ability_filter_list;
		}
		set
		{
			m_ability_filter_list = value;
		}
	}

	public List<int> support_ability_filter_list
	{
		protected get
		{
			return m_support_ability_filter_list;
		}
		set
		{
			m_support_ability_filter_list = value;
		}
	}

	/// <summary>
	/// Per-card verdict implemented by subclasses; the public filter overload calls it once for
	/// each candidate id.
	/// </summary>
	protected abstract FILTER_RESULT filter(card_filtersort.CardFilterSortData data);

	protected abstract FILTER_RESULT preFilter(card_filtersort.CardFilterSortData data);

	protected abstract FILTER_RESULT spFilter(card_filtersort.CardFilterSortData data);

	protected abstract FILTER_RESULT cmnFilter(card_filtersort.CardFilterSortData data);

	/// <summary>
	/// Returns fresh lists on every call; null or empty data or arr gives three empty lists. Ids in
	/// arr that are missing from data are skipped.
	/// </summary>
	public card_filtersort.FilterResult filter(Dictionary<int, card_filtersort.CardFilterSortData> data, int[] arr)
	{
		card_filtersort.FilterResult filterResult = new card_filtersort.FilterResult
		{
			fit_list = new List<int>(),
			not_fit_list = new List<int>(),
			deck_list = new List<int>()
		};
		int groupId = 0;
		proto.DeckLimitCardFilterInfo deckLimitCardFilterInfo = null;
		if (data != null && data.Count > 0)
		{
			if (arr != null && arr.Length > 0)
			{
				if (TSingleton<CardMgr>.Instance != null)
				{
					// Only the first group with a non-zero deck_limit_bossid is used; its id is
					// taken off the shared list so filterGroup does not also require it as a group
					// match while the loop runs.
					List<int> group_filterid_list = filter_detail.group_filterid_list;
					for (int i = 0; i < group_filterid_list.Count; i++)
					{
						groupId = group_filterid_list[i];
						CardGroupCsvData groupCsvData = TSingleton<CardGroupDataContainer>.Instance.getGroupCsvData(groupId);
						if (groupCsvData != null && groupCsvData.deck_limit_bossid != 0)
						{
							int deck_limit_bossid = groupCsvData.deck_limit_bossid;
							deckLimitCardFilterInfo = TSingleton<CardMgr>.Instance.getDeckLimitCardFilterInfo(deck_limit_bossid);
							// The getter returns a copy of the struct, but the copy holds the same
							// List instance, so this Remove changes the caller's list.
							filter_detail.group_filterid_list.Remove(groupId);
							break;
						}
					}
				}
				// is_failed_all == 1 leaves all three lists empty.
				if (deckLimitCardFilterInfo == null || deckLimitCardFilterInfo.is_failed_all != 1)
				{
					for (int j = 0; j < arr.Length; j++)
					{
						int id = arr[j];
						card_filtersort.CardFilterSortData value = null;
						if (!data.TryGetValue(id, out value))
						{
							continue;
						}
						// With deck-limit info, cardids takes precedence: the card's csv id must
						// be in it; only when cardids is null is uniqids checked against
						// card_info.uniqid. If both are null, nothing is narrowed.
						if (deckLimitCardFilterInfo != null)
						{
							if (deckLimitCardFilterInfo.cardids != null)
							{
								if (Array.FindIndex(deckLimitCardFilterInfo.cardids, (int cardid) => value.card_csvdata != null && value.card_csvdata.id == cardid) < 0)
								{
									continue;
								}
							}
							else if (deckLimitCardFilterInfo.uniqids != null && Array.FindIndex(deckLimitCardFilterInfo.uniqids, (long uniqid) => value.card_info != null && value.card_info.uniqid == uniqid) < 0)
							{
								continue;
							}
						}
						switch (filter(value))
						{
						case FILTER_RESULT.FIT:
							// A FIT card whose skills do not match the ability filters lands in no
							// list at all, not in not_fit_list.
							if (skillFilter(value))
							{
								filterResult.fit_list.Add(id);
							}
							break;
						case FILTER_RESULT.NOT_FIT:
							filterResult.not_fit_list.Add(id);
							break;
						case FILTER_RESULT.DECK:
							filterResult.deck_list.Add(id);
							break;
						}
					}
				}
			}
		}
		// Puts the removed group id back, but at the end of the list, so the list's order can
		// differ from before the call.
		if (deckLimitCardFilterInfo != null && groupId != 0)
		{
			m_filter_detail.group_filterid_list.Add(groupId);
		}
		return filterResult;
	}

	/// <summary>
	/// Empty or null ability_filter_list accepts every card. The modes are checked in order:
	/// support display, then Sphere view, then Buddy view, else the normal skill. In Sphere and
	/// Buddy views both lists must match when support_ability_filter_list is non-empty, e.g. main
	/// skill matches but support skill does not gives false.
	/// </summary>
	protected bool skillFilter(card_filtersort.CardFilterSortData data)
	{
		if (ability_filter_list == null)
		{
			return true;
		}
		if (ability_filter_list.Count <= 0)
		{
			return true;
		}
		if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
		{
			return skill_filter.CardListSkillFilter.filter(data.exSkill_csvdata, ability_filter_list, skill_filter.FILTER_TARGET.SUPPORT_SKILL);
		}
		if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Sphere))
		{
			bool result = true;
			result &= skill_filter.CardListSkillFilter.filter(data.skill_csvdata, ability_filter_list, skill_filter.FILTER_TARGET.NORMAL_SKILL);
			if (support_ability_filter_list == null)
			{
				return result;
			}
			if (support_ability_filter_list.Count <= 0)
			{
				return result;
			}
			result &= skill_filter.CardListSkillFilter.filter(data.exSkill_csvdata, support_ability_filter_list, skill_filter.FILTER_TARGET.SUPPORT_SKILL);
			return result;
		}
		if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Buddy))
		{
			bool result = true;
			result &= skill_filter.CardListSkillFilter.filter(data.buddy_skill_csvdata, ability_filter_list, skill_filter.FILTER_TARGET.BUDDY_SKILL);
			if (support_ability_filter_list == null)
			{
				return result;
			}
			if (support_ability_filter_list.Count <= 0)
			{
				return result;
			}
			result &= skill_filter.CardListSkillFilter.filter(data.exSkill_csvdata, support_ability_filter_list, skill_filter.FILTER_TARGET.BUDDY_PASSIVE_SKILL);
			return result;
		}
		return skill_filter.CardListSkillFilter.filter(data.skill_csvdata, ability_filter_list, skill_filter.FILTER_TARGET.NORMAL_SKILL);
	}

	/// <summary>
	/// Any ARTHUR_TYPE outside the five handled cases returns EXCEPT, whatever the flags are.
	/// </summary>
	protected FILTER_RESULT filterArthurType(ARTHUR_TYPE type)
	{
		switch (type)
		{
		default:
			return FILTER_RESULT.EXCEPT;
		case ARTHUR_TYPE.MERCENARY:
			if (!Global.bit_and_long(m_paramter, 0))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ARTHUR_TYPE.MILLIONAIRE:
			if (!Global.bit_and_long(m_paramter, 1))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ARTHUR_TYPE.THIEF:
			if (!Global.bit_and_long(m_paramter, 2))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ARTHUR_TYPE.SINGER:
			if (!Global.bit_and_long(m_paramter, 3))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ARTHUR_TYPE.NULL:
			if (!Global.bit_and_long(m_paramter, 4))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// NULL and NEUTRAL attributes always pass. A dual attribute passes when either of its two
	/// flags is on, e.g. FIRE_ICE is kept if flag 5 or flag 6 is set.
	/// </summary>
	protected FILTER_RESULT filterAttr(ATTR _attr_type)
	{
		switch (_attr_type)
		{
		default:
			return FILTER_RESULT.EXCEPT;
		case ATTR.NULL:
		case ATTR.NEUTRAL:
			break;
		case ATTR.FIRE:
			if (!Global.bit_and_long(m_paramter, 5))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.ICE:
			if (!Global.bit_and_long(m_paramter, 6))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.WIND:
			if (!Global.bit_and_long(m_paramter, 7))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.LIGHT:
			if (!Global.bit_and_long(m_paramter, 8))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.DARK:
			if (!Global.bit_and_long(m_paramter, 9))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.FIRE_ICE:
			if (!Global.bit_and_long(m_paramter, 5) && !Global.bit_and_long(m_paramter, 6))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.FIRE_WIND:
			if (!Global.bit_and_long(m_paramter, 5) && !Global.bit_and_long(m_paramter, 7))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.FIRE_LIGHT:
			if (!Global.bit_and_long(m_paramter, 5) && !Global.bit_and_long(m_paramter, 8))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.FIRE_DARK:
			if (!Global.bit_and_long(m_paramter, 5) && !Global.bit_and_long(m_paramter, 9))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.ICE_WIND:
			if (!Global.bit_and_long(m_paramter, 6) && !Global.bit_and_long(m_paramter, 7))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.ICE_LIGHT:
			if (!Global.bit_and_long(m_paramter, 6) && !Global.bit_and_long(m_paramter, 8))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.ICE_DARK:
			if (!Global.bit_and_long(m_paramter, 6) && !Global.bit_and_long(m_paramter, 9))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.WIND_LIGHT:
			if (!Global.bit_and_long(m_paramter, 7) && !Global.bit_and_long(m_paramter, 8))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.WIND_DARK:
			if (!Global.bit_and_long(m_paramter, 7) && !Global.bit_and_long(m_paramter, 9))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case ATTR.LIGHT_DARK:
			if (!Global.bit_and_long(m_paramter, 8) && !Global.bit_and_long(m_paramter, 9))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Each skill kind maps to flags 11–17; unlisted kinds return EXCEPT.
	/// </summary>
	protected FILTER_RESULT filterSkillKind(SKILL_KIND kind)
	{
		switch (kind)
		{
		default:
			return FILTER_RESULT.EXCEPT;
		case SKILL_KIND.ATTACK:
			if (!Global.bit_and_long(m_paramter, 11))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.SORCERY:
			if (!Global.bit_and_long(m_paramter, 12))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.RECOVERY:
			if (!Global.bit_and_long(m_paramter, 13))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.SUPPORT:
			if (!Global.bit_and_long(m_paramter, 14))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.DEFENSE:
			if (!Global.bit_and_long(m_paramter, 15))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.JAMMING:
			if (!Global.bit_and_long(m_paramter, 16))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		case SKILL_KIND.SPECIAL:
			if (!Global.bit_and_long(m_paramter, 17))
			{
				return FILTER_RESULT.EXCEPT;
			}
			break;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Flag 34 on keeps max-level cards; with it off, lv 80 against max_lv 80 returns EXCEPT while
	/// lv 79 passes.
	/// </summary>
	protected FILTER_RESULT filterLvMax(int lv, int max_lv)
	{
		if (!Global.bit_and_long(m_paramter, 34) && lv >= max_lv)
		{
			return FILTER_RESULT.EXCEPT;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Same pattern as filterLvMax, with flag 35 and fame.
	/// </summary>
	protected FILTER_RESULT filterFameMax(int fame, int max_fame)
	{
		if (!Global.bit_and_long(m_paramter, 35) && fame >= max_fame)
		{
			return FILTER_RESULT.EXCEPT;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Flag 36 off excludes cards whose lock value is exactly 1.
	/// </summary>
	protected FILTER_RESULT filterLock(int _locked)
	{
		if (!Global.bit_and_long(m_paramter, 36) && _locked == 1)
		{
			return FILTER_RESULT.EXCEPT;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Flag 37 off excludes cards with no EX skill, meaning a null record or id 0.
	/// </summary>
	protected FILTER_RESULT filterSkillEX(SkillCsvData csv_skill)
	{
		if (!Global.bit_and_long(m_paramter, 37) && (csv_skill == null || csv_skill.id == 0))
		{
			return FILTER_RESULT.EXCEPT;
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Active only with flag 18 on and a non-empty group list; the card's groups must then contain
	/// every listed id. E.g. list {3,7} with groups {7} fails the length check at once, and groups
	/// {7,9} fails when 3 is not found.
	/// </summary>
	protected FILTER_RESULT filterGroup(int[] groups)
	{
		if (Global.bit_and_long(m_paramter, 18) && filter_detail.group_filterid_list != null && filter_detail.group_filterid_list.Count > 0)
		{
			if (groups == null)
			{
				return FILTER_RESULT.EXCEPT;
			}
			if (groups.Length < filter_detail.group_filterid_list.Count)
			{
				return FILTER_RESULT.EXCEPT;
			}
			for (int i = 0; i < filter_detail.group_filterid_list.Count; i++)
			{
				bool found = false;
				for (int j = 0; j < groups.Length; j++)
				{
					if (groups[j] == filter_detail.group_filterid_list[i])
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					return FILTER_RESULT.EXCEPT;
				}
			}
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Flag 38 on with any rarityplus bits set: two or more selected rarityplus groups exclude
	/// every card; otherwise _plus is tested against rarityplus_bits.
	/// </summary>
	protected FILTER_RESULT filterRarityPlus(int _plus)
	{
		if (Global.bit_and_long(m_paramter, 38) && filter_detail.rarityplus_bits != 0)
		{
			if (filter_detail.rarityplus_cnt > 1)
			{
				return FILTER_RESULT.EXCEPT;
			}
			if (!Global.bit_and_long(filter_detail.rarityplus_bits, _plus))
			{
				return FILTER_RESULT.EXCEPT;
			}
		}
		return FILTER_RESULT.FIT;
	}

	/// <summary>
	/// Same rules as filterRarityPlus, applied to sex_bits and sex_cnt under flag 39.
	/// </summary>
	protected FILTER_RESULT filterSex(int sex)
	{
		if (Global.bit_and_long(m_paramter, 39) && filter_detail.sex_bits != 0)
		{
			if (filter_detail.sex_cnt > 1)
			{
				return FILTER_RESULT.EXCEPT;
			}
			if (!Global.bit_and_long(filter_detail.sex_bits, sex))
			{
				return FILTER_RESULT.EXCEPT;
			}
		}
		return FILTER_RESULT.FIT;
	}
}
