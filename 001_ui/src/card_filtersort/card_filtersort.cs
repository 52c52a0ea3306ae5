/*
 * Holds the filter and sort state for card lists plus a per-item record of looked-up csv data.
 * FILTER_DETAIL.set turns selected group ids into group, rarity-plus and sex criteria that
 * CardFilterFunctionBase reads. FilterSortConfig bundles that detail with filter and sort choices,
 * and FilterResult receives the split id lists. CardFilterSortData is built from a card,
 * collection card, sphere or buddy record, and eagerly resolves the skill and parameter data the
 * filters compare.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace card_filtersort
{
	public struct FILTER_DETAIL
	{
		public List<int> group_id_list;

		public List<int> group_filterid_list;

		public ushort rarityplus_bits;

		public byte rarityplus_cnt;

		public byte sex_bits;

		public byte sex_cnt;

		/// <summary>
		/// Shallow copy: both lists are shared with fd, so a Remove or Add through either copy
		/// shows in the other.
		/// </summary>
		public FILTER_DETAIL(FILTER_DETAIL fd)
		{
			group_id_list = fd.group_id_list;
			group_filterid_list = fd.group_filterid_list;
			rarityplus_bits = fd.rarityplus_bits;
			rarityplus_cnt = fd.rarityplus_cnt;
			sex_bits = fd.sex_bits;
			sex_cnt = fd.sex_cnt;
		}

		/// <summary>
		/// Allocates new lists, so earlier copies keep their old lists.
		/// </summary>
		public void clear()
		{
			group_id_list = new List<int>();
			group_filterid_list = new List<int>();
			rarityplus_bits = 0;
			rarityplus_cnt = 0;
			sex_bits = 0;
			sex_cnt = 0;
		}

		/// <summary>
		/// Rebuilds everything from scratch; a null groupids leaves the cleared state. Every group
		/// id goes into group_id_list; only FILTER_CONFIG.GROUP entries go into
		/// group_filterid_list, without duplicates.
		/// </summary>
		public void set(List<int> groupids)
		{
			clear();
			if (groupids != null)
			{
				List<CardGroupCsvData> group_datas = new List<CardGroupCsvData>();
				group_datas.AddRange(TSingleton<CardGroupDataContainer>.Instance.getGroupCsvDatas(groupids.ToArray()));
				for (int i = 0; i < group_datas.Count; i++)
				{
					CardGroupCsvData cardGroupCsvData = group_datas[i];
					group_id_list.Add(cardGroupCsvData.id);
					switch (cardGroupCsvData.filter_config)
					{
					case FILTER_CONFIG.GROUP:
						if (!group_filterid_list.Contains(cardGroupCsvData.id))
						{
							group_filterid_list.Add(cardGroupCsvData.id);
						}
						break;
					case FILTER_CONFIG.RARITYPLUS:
						// A value is counted only if it shares no bits with those already
						// collected, e.g. values 2 then 4 give bits 6 and count 2, while a
						// repeated 2 changes nothing.
						if ((rarityplus_bits & cardGroupCsvData.filter_value) == 0)
						{
							rarityplus_cnt++;
							rarityplus_bits |= (ushort)cardGroupCsvData.filter_value;
						}
						break;
					case FILTER_CONFIG.SEX:
						// Same rule as rarityplus; the byte cast keeps only the low eight bits of
						// filter_value.
						if ((sex_bits & cardGroupCsvData.filter_value) == 0)
						{
							sex_cnt++;
							sex_bits |= (byte)cardGroupCsvData.filter_value;
						}
						break;
					}
				}
			}
		}
	}

	public struct FilterSortConfig
	{
		public List<FILTER_CONFIG> filter_list;

		public FILTER_DETAIL filter_detail;

		public SORT sort_type;

		public List<int> filter_type;

		public List<int> ex_filter_type;

		/// <summary>
		/// filter_list and filter_type are copied into new lists and must be non-null in data,
		/// since AddRange rejects null; ex_filter_type tolerates null. filter_detail still shares
		/// its lists with data.
		/// </summary>
		public FilterSortConfig(FilterSortConfig data)
		{
			filter_list = new List<FILTER_CONFIG>();
			filter_list.AddRange(data.filter_list);
			filter_detail = new FILTER_DETAIL(data.filter_detail);
			sort_type = data.sort_type;
			filter_type = new List<int>();
			filter_type.AddRange(data.filter_type);
			ex_filter_type = new List<int>();
			if (data.ex_filter_type != null && 0 < data.ex_filter_type.Count)
			{
				ex_filter_type.AddRange(data.ex_filter_type);
			}
		}

		public void clear()
		{
			filter_list = new List<FILTER_CONFIG>();
			filter_detail.clear();
			// Default sort after a reset is RARITY_DOWN.
			sort_type = SORT.RARITY_DOWN;
			filter_type = new List<int>();
			ex_filter_type = new List<int>();
		}
	}

	/// <summary>
	/// Filled by CardFilterFunctionBase.filter; an id appears in at most one list.
	/// </summary>
	public class FilterResult
	{
		public List<int> fit_list;

		public List<int> not_fit_list;

		public List<int> deck_list;
	}

	public class CardFilterSortData
	{
		public enum Type
		{
			Sort = 0,
			Filter = 1
		}

		/// <summary>
		/// Null for records built from a collection card, because no owned instance exists.
		/// </summary>
		public proto.CardInfo card_info;

		public CardCsvData card_csvdata;

		public SkillCsvData skill_csvdata;

		public SkillCsvData exSkill_csvdata;

		/// <summary>
		/// Set only for buddies, with one entry per buddy skill in csv order.
		/// </summary>
		public SkillCsvData[] buddy_skill_csvdata;

		public int[] ex_param;

		public ARTHUR_TYPE arthur_type;

		public int evolution_type;

		public proto.SphrInfo sphr_info;

		public SphrCsvData sphr_csvdata;

		public proto.BuddyInfo buddy_info;

		public BuddyCsvData buddy_csvdata;

		public CardFilterSortData(proto.CardInfo arg_card_info, Type arg_type)
		{
			setCard(arg_card_info, arg_type);
		}

		public CardFilterSortData(proto.CardCollectionCardInfo arg_card_info, Type arg_type)
		{
			setCard(arg_card_info, arg_type);
		}

		public CardFilterSortData(proto.SphrInfo _info, Type arg_type)
		{
			setSphr(_info, arg_type);
		}

		public CardFilterSortData(proto.BuddyInfo _info, Type arg_type)
		{
			setBuddy(_info, arg_type);
		}

		/// <summary>
		/// Sort and Filter resolve the same data; any other type only clears skill_csvdata. A null
		/// card_info or an unknown cardid leaves the other fields unset.
		/// </summary>
		private void setCard(proto.CardInfo arg_info, Type arg_type)
		{
			card_info = arg_info;
			if (card_info == null)
			{
				return;
			}
			card_csvdata = TSingleton<CardDataContainer>.Instance.getCardCsvData(card_info.cardid);
			if (card_csvdata == null)
			{
				return;
			}
			switch (arg_type)
			{
			case Type.Sort:
			case Type.Filter:
			{
				// The bonus skill is the default; while the DeckSl scene exists and the card is
				// not arousal for the selected arthur type, the normal skill replaces it. Bonus id
				// 0 also falls back to the normal skill.
				int skillid = card_csvdata.GetBonusSkillID();
				if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null && !isArousal())
				{
					skillid = card_csvdata.GetNormalSkillID();
				}
				if (skillid == 0)
				{
					skillid = card_csvdata.GetNormalSkillID();
				}
				skill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(skillid);
				exSkill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(card_csvdata.GetSupportSkillID(1));
				ex_param = CardUtility.GetCardParam(card_csvdata, card_info.lv, card_info.love, card_info.fame, 2);
				arthur_type = CardUtility.GetArthurType(card_csvdata);
				// 1 when the card has the GOD evolution type, otherwise 0.
				evolution_type = ((!CardUtility.IsEvolutionType(card_csvdata.id, EVOLUTION_TYPE.GOD)) ? 0 : 1);
				break;
			}
			default:
				skill_csvdata = null;
				break;
			}
		}

		/// <summary>
		/// arg_info is dereferenced without a null check. Parameters are computed as if at level 1
		/// and fame 1, with love at love_max only when flag 1 of state_bit is set.
		/// </summary>
		private void setCard(proto.CardCollectionCardInfo arg_info, Type arg_type)
		{
			card_info = null;
			card_csvdata = TSingleton<CardDataContainer>.Instance.getCardCsvData(arg_info.cardid);
			if (card_csvdata == null)
			{
				return;
			}
			switch (arg_type)
			{
			case Type.Sort:
			case Type.Filter:
			{
				int skillid = card_csvdata.GetBonusSkillID();
				if (skillid == 0)
				{
					skillid = card_csvdata.GetNormalSkillID();
				}
				skill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(skillid);
				exSkill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(card_csvdata.GetSupportSkillID(1));
				ex_param = CardUtility.GetCardParam(card_csvdata, 1, Global.bit_and(arg_info.state_bit, 1) ? card_csvdata.love_max : 0, 1, 2);
				arthur_type = CardUtility.GetArthurType(card_csvdata);
				evolution_type = ((!CardUtility.IsEvolutionType(card_csvdata.id, EVOLUTION_TYPE.GOD)) ? 0 : 1);
				break;
			}
			default:
				skill_csvdata = null;
				break;
			}
		}

		/// <summary>
		/// A missing skill record stops before exSkill_csvdata is set; a passive_skill_id of 0 or
		/// less leaves it null.
		/// </summary>
		private void setSphr(proto.SphrInfo arg_info, Type arg_type)
		{
			sphr_info = arg_info;
			if (sphr_info == null)
			{
				return;
			}
			sphr_csvdata = TSingleton<SphrContainer>.Instance.getData(sphr_info.sphrid);
			if (sphr_csvdata != null)
			{
				skill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(sphr_csvdata.skill_id);
				if (skill_csvdata == null)
				{
					return;
				}
				exSkill_csvdata = ((sphr_csvdata.passive_skill_id <= 0) ? null : TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(sphr_csvdata.passive_skill_id));
			}
		}

		/// <summary>
		/// The passive skill fills exSkill_csvdata, which skillFilter checks in Buddy view together
		/// with buddy_skill_csvdata.
		/// </summary>
		private void setBuddy(proto.BuddyInfo arg_info, Type arg_type)
		{
			buddy_info = arg_info;
			if (buddy_info == null)
			{
				return;
			}
			buddy_csvdata = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy_info.buddyid);
			if (buddy_csvdata == null)
			{
				return;
			}
			exSkill_csvdata = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(buddy_csvdata.skill_id.passive_skillid);
			List<SkillCsvData> skill_list = new List<SkillCsvData>();
			for (int i = 0; i < buddy_csvdata.skill_id.skills.Length; i++)
			{
				skill_list.Add(TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(buddy_csvdata.skill_id.skills[i].skillid));
			}
			buddy_skill_csvdata = skill_list.ToArray();
		}

		/// <summary>
		/// False whenever the DeckSl scene is absent or card_csvdata is null.
		/// </summary>
		private bool isArousal()
		{
			if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null && card_csvdata != null && card_csvdata.isArousal(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType))
			{
				return true;
			}
			return false;
		}
	}
}
