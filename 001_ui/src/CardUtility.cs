/*
 * Static helpers that answer questions about owned cards, Sphr records and buddy records by
 * reading the global CardMgr and CardWarehouseMgr state and the csv data containers through
 * TSingleton instances. Evolution queries follow CardEvoCsvData links: IsEvolutionState classifies
 * a card from its own links and its targets' links, and the rarity, limit-break and last-evolution
 * lookups build on it, often recursively. Material pickers choose owned copies for evolution
 * slots, skipping copies that are locked, unusable or in use. Same-card checks compare
 * same_cardid-style keys across single items, groups and sets of groups, and return
 * card_inve.CardCmpType values cast to int. Other helpers copy or convert info records, move cards
 * between inventory and warehouse, and compute displayed stats through BattlePluginMgr.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;
using CSharpExtension;


public static class CardUtility
{
	/// <summary>
	/// Result of GetCardListInfo. sortedCardIndexAry holds indexes in the order kept by
	/// CardInventorySettings for one tab. Exactly one of the three info arrays is filled to match
	/// that tab, and the other two stay null.
	/// </summary>
	public struct CardListInfo {
		public int[]			sortedCardIndexAry;
		public CardInfo[]		cardInfoAry;
		public SphrInfo[]		sphrInfoAry;		//球晶用
		public BuddyInfo[]		buddyInfoAry;		//相棒用


	}

	//! GetCardParam が返す配列の並び
	public enum PARAM
	{
		/// <summary>
		/// Index 0 to 3 match ret[0] to ret[3] in GetCardParam and retParam[0] to retParam[3] in
		/// _GetCardParam, holding hp, atkp, intp and mndp in that order.
		/// </summary>
		HP = 0,
		ATK,
		INT,
		MND,
	}

	//! 同じカード判定の区分 (IsSameCard 系の srchType に渡す値)
	public enum EQUIP_CARD_CATEGORIE
	{
		/// <summary>
		/// Any other srchType value makes IsSameCard report None, unless the two records share a
		/// uniqid.
		/// </summary>
		MAIN_AND_SUPPORT = 0,	// same_cardid と same_supportcardid の両方が一致
		MAIN = 1,				// same_cardid が一致
		SUPPORT = 2,			// same_supportcardid が一致
	}

	public static readonly int MAX_STACK_CARD_NUM = 99999;		// 素材カードの最大個数
	public static readonly int BASE_ATTR_NUM = 5;				// 各属性に振り分けられるステータス値

	/// <summary>
	/// These getters forward to the csv record. The two support variants below differ only in how
	/// the index passed to GetSupportSkillID is chosen.
	/// </summary>
	public static int GetNormalSkillID(CardCsvData card_data)
	{
		return card_data.skill_id.normal_skillid;
	}

	public static int GetBonusSkillID(CardCsvData card_data)
	{
		return card_data.GetBonusSkillID();
	}

	public static int GetSupportSkillID(CardCsvData card_data, int support_skill_index)
	{
		return card_data.GetSupportSkillID(support_skill_index);
	}

	/// <summary>
	/// BattlePluginMgr turns eff_rank into a support skill index for this card, and that index
	/// selects the skill id. getActiveSupportSkill goes through this path.
	/// </summary>
	public static int GetSupportSkillIDForLove(CardCsvData card_data, int eff_rank)
	{
		return GetSupportSkillID(card_data,
			TSingleton<battle.BattlePluginMgr>.Instance.SupportSkillIndexGet(card_data, eff_rank));
	}


	/// <summary>
	/// Same as the love variant, except that the index comes from the love rate alone and the card
	/// record is not passed to the index lookup.
	/// </summary>
	public static int GetSupportSkillIDForLoveRate(CardCsvData card_data, int love_rate)
	{
		return GetSupportSkillID(card_data,
			TSingleton<battle.BattlePluginMgr>.Instance.SupportSkillIndexGet(love_rate));
	}


	/// <summary>
	/// Returns 0 both for uniqid 0 and for a uniqid that CardMgr cannot resolve, so 0 means no card
	/// in either case.
	/// </summary>
	public static int GetCardIDFromUniqID(long uniqid)
	{
		if (uniqid == 0)
			return 0;
		CardInfo card_info = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(uniqid);
		if (card_info == null)
			return 0;
		return card_info.cardid;
	}

	/// <summary>
	/// Produces one entry per input card, in the same order, holding whatever getCardCsvData
	/// returns for that cardid. cardInfos must not be null, because foreach reads it directly.
	/// </summary>
	public static CardCsvData[] GetCardDataArrayFromCardInfoArray(CardInfo[] cardInfos)
	{
		List<CardCsvData> list = new List<CardCsvData>();

		foreach (var cardInfo in cardInfos)
		{
			list.Add(TSingleton<CardDataContainer>.Instance.getCardCsvData(cardInfo.cardid));
		}

		return list.ToArray();
	}

	/// <summary>
	/// Picks the owned copy of cardid with the highest lv. Because the test is a strict &gt;, ties
	/// keep the first copy, and a copy whose lv is 0 is never picked. Example: copies with lv 10,
	/// 30 and 30 give the uniqid of the first lv 30 copy.
	/// </summary>
	public static long GetUniqIDFromCardID(int cardid)
	{
		if (cardid == 0)
			return 0;
		long uniqid = 0;
		int lv = 0;
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		var list = card_mgr.GetCardInfoArray(cardid);
		if (list != null)
		{
			for (int i = 0; i < list.Length; ++i)
			{
				if (list[i].lv > lv)
				{
					lv = list[i].lv;
					uniqid = list[i].uniqid;
				}
			}
		}
		// uniqid is still 0 here when no copy with lv above 0 exists, so the search moves to owned
		// cards whose evolution entries lead to cardid.
		if (uniqid == 0)
		{
			uniqid = GetEvoBeforeCardIDFromUniqID(cardid);
		}
		return uniqid;
	}

	/// <summary>
	/// Takes a cardid and returns a uniqid. It scans every owned card in card_array and keeps those
	/// whose evo_infos list cardid as a target. It returns the highest-lv copy of the first such
	/// card whose copies CardMgr can list, or 0 when none qualifies.
	/// </summary>
	public static long GetEvoBeforeCardIDFromUniqID(int cardid)
	{
		if (cardid == 0)
			return 0;
		long uniqid = 0;
		int lv = 0;
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		// Where is deferred, so the evolution lookup inside the lambda runs lazily as the foreach
		// below pulls items, and it stops once the break is reached.
		var find_evo_xxx_list =
			card_mgr.cardshow_data.card_array.Where(a =>
			{
				CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(a.cardid);
				if (evo_data != null)
				{
					for (int j = 0; j < evo_data.evo_infos.Length; ++j)
					{
						if (evo_data.evo_infos[j].cardid == cardid)
						{
							return true;
						}
					}
				}
				return false;
			});
		foreach (var target_card in find_evo_xxx_list)
		{
			var list = card_mgr.GetCardInfoArray(target_card.cardid);
			if (list != null)
			{
				for (int i = 0; i < list.Length; ++i)
				{
					if (list[i].lv > lv)
					{
						lv = list[i].lv;
						uniqid = list[i].uniqid;
					}
				}
				// Only the first matching card with a non-null copy list is examined, even if
				// later matches have copies with higher levels.
				break;
			}
		}
		return uniqid;
	}


	/// <summary>
	/// Uses the same highest-lv rule as GetUniqIDFromCardID, applied to every buddy sharing
	/// buddyid's group, with no evolution fallback. Returns 0 when the list is null or empty, or
	/// when every lv is 0.
	/// </summary>
	public static long GetUniqIDFromBuddyID(int buddyid)
	{
		if (buddyid == 0)
			return 0;
		long uniqid = 0;
		int lv = 0;
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		var list = card_mgr.GetBuddyInfoArrayFromSameBuddyID(buddyid);
		if (list != null && list.Length > 0)
		{
			for (int i = 0; i < list.Length; ++i)
			{
				if (list[i].lv > lv)
				{
					lv = list[i].lv;
					uniqid = list[i].uniqid;
				}
			}
		}
		return uniqid;
	}

	/// <summary>
	/// Sphr counterpart of GetUniqIDFromBuddyID: returns the highest-lv copy among records sharing
	/// sphrid, or 0 when none has lv above 0.
	/// </summary>
	public static long GetUniqIDFromSphrID(int sphrid)
	{
		if (sphrid == 0)
			return 0;
		long uniqid = 0;
		int lv = 0;
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		var list = card_mgr.GetSphrInfoArrayFromSameSphrID(sphrid);
		if (list != null && list.Length > 0)
		{
			for (int i = 0; i < list.Length; ++i)
			{
				if (list[i].lv > lv)
				{
					lv = list[i].lv;
					uniqid = list[i].uniqid;
				}
			}
		}
		return uniqid;
	}

	/// <summary>
	/// Convenience overload that uses the global SkillDataContainer. Pass a container explicitly
	/// when another one should be consulted.
	/// </summary>
	public static ARTHUR_TYPE GetArthurType(CardCsvData card_data) { return GetArthurType(card_data, TSingleton<SkillDataContainer>.Instance); }

	public static ARTHUR_TYPE GetArthurType(CardCsvData card_data, SkillDataContainer skillDataContainer)
	{
		return card_data.GetArthurType(skillDataContainer);
	}

	/// <summary>
	/// Converts cumulative exp to a level by subtracting per-level costs from the exp table that
	/// card_datas_expsid names in the sphr, buddy or card exp data; is_sphr_array wins when both
	/// flags are true. Missing exp data gives level 1. Example: table {100, 200, 0} and total_exp
	/// 250: 250≥100 leaves 150 and lvidx 1, then 150&lt;200 stops, giving level 2 unless limit_lv
	/// is lower.
	/// </summary>
	public static int GetLevelFromTotalExp(int card_datas_expsid, int total_exp, int limit_lv, bool is_sphr_array, bool is_buddy_array = false)
	{
		int lvidx = 0;

		int[] tbl = null;
		if (is_sphr_array)
		{
			var sphr = TSingleton<SphrExpDataContainer>.Instance.getSphrExpCsvData(card_datas_expsid);
			if (sphr == null)
				return 1;
			tbl = sphr.exp_table;
		}
		else if (is_buddy_array)
		{
			var buddy = TSingleton<BuddyExpDataContainer>.Instance.getBuddyExpCsvData(card_datas_expsid);
			if (buddy == null)
				return 1;
			tbl = buddy.exp_table;
		}
		else
		{
			var cardExp = TSingleton<CardExpDataContainer>.Instance.getCardExpCsvData(card_datas_expsid);
			if (cardExp == null)
				return 1;
			tbl = cardExp.exp_table;
		}
		// Each pass pays for one level. A zero entry marks the end of usable levels and stops the
		// loop, and reaching the table end also stops it, so the table length caps the level.
		while (total_exp >= tbl[lvidx])
		{
			if (tbl[lvidx] == 0)
			{
				break;
			}
			total_exp -= tbl[lvidx];
			++lvidx;
			if (lvidx >= tbl.Length)
				break;
		}

		// The result is clamped to limit_lv. With lvidx 1 and limit_lv 1 the return is 1, not 2.
		if (lvidx + 1 > limit_lv)
		{
			return limit_lv;
		}

		return lvidx + 1;
	}

    /// <summary>
    /// Resolves uniqid to its cardid and returns the target cardid of evolution entry idx. The
    /// uniqid must resolve, the card must have evo data, and idx must be inside evo_infos, because
    /// none of these is checked. uniqid 0 returns 0.
    /// </summary>
    public static int GetEvoCardIDFromUniqID(long uniqid, int idx)
    {
        if (uniqid == 0)
            return 0;
        int id = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(uniqid).cardid;
        return TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(id).evo_infos[idx].cardid;
    }

    // CsvDataまたはproto.CardInfo.cardidを渡す必要アリ
    public static int[] GetEvolutionMaterialCardIDs(int cardid, int idx)
	{
		// 進化素材表示
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		// Missing evo data or an idx past the end yields a one-element array holding 0 instead of
		// an empty array, so callers always get at least one slot.
		if (cardEvoData == null)
		{
			return new int[1];
		}
		if (cardEvoData.evo_infos == null || cardEvoData.evo_infos.Length <= idx)
		{
			return new int[1];
		}
		// Otherwise returns one cardid per material entry in evo_infos[idx], in table order,
		// including any 0 ids the table holds.
		List<int> cardids = new List<int>();
		foreach (var mat in cardEvoData.evo_infos[idx].mat_infos)
		{
			cardids.Add(mat.cardid);
		}
		return cardids.ToArray();
	}

	// CsvDataまたはproto.CardInfo.cardidを渡す必要アリ
	public static CardEvoCsvData.EvoInfo.MatInfo[] GetEvolutionMaterialInfos(int cardid, int idx)
	{
		// Unlike GetEvolutionMaterialCardIDs, this does no checks: cardid must have evo data and
		// idx must be a valid evo_infos index. The returned array is the table's own mat_infos
		// array object.
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		return cardEvoData.evo_infos[idx].mat_infos;
	}

	/// <summary>
	/// A card without evo data, or an lst_idx past the end, reports NORMAL, so NORMAL also stands
	/// for no evolution entry.
	/// </summary>
	public static EVOLUTION_TYPE GetEvolutionType(int evo_cardid, int lst_idx)
	{
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(evo_cardid);
		if (cardEvoData == null)
		{
			return EVOLUTION_TYPE.NORMAL;
		}
		if (lst_idx >= cardEvoData.evo_infos.Length)
			return EVOLUTION_TYPE.NORMAL;
		return cardEvoData.evo_infos[lst_idx].type;
	}

	/// <summary>
	/// True when any entry in evo_infos has type chk_type, whatever its target cardid, including 0.
	/// False when the card has no evo data.
	/// </summary>
	public static bool IsEvolutionType(int evo_cardid, EVOLUTION_TYPE chk_type)
	{
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(evo_cardid);
		if (cardEvoData == null)
		{
			return false;
		}
		for (int i = 0; i < cardEvoData.evo_infos.Length; ++i)
		{
			if (cardEvoData.evo_infos[i].type == chk_type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Selects which result of IsEvolutionState is returned: FINAL gives res1, GOD_AFTER res2,
	/// GOD_BEFORE res3, KNIGHT res5 and LIMIT_BEFORE res4.
	/// </summary>
	public enum EVO_STATE
	{
		EVO_STATE_FINAL,
		EVO_STATE_GOD_BEFORE,
		EVO_STATE_GOD_AFTER,
		EVO_STATE_KNIGHT,
		EVO_STATE_LIMIT_BEFORE,
	}
	/// <summary>
	/// Classifies evo_cardid by looking one and two steps along its evolution links, and only
	/// entries whose target cardid is above 0 count. A LIMIT entry sets the limit flag and a GOD
	/// entry sets the god-before flag. Each NORMAL or KNIGHTS target that has its own evo entries
	/// is inspected for links pointing back to evo_cardid, and such a back link sets the god-after
	/// flag. KNIGHTS at either level sets the knight flag.
	/// </summary>
	public static bool IsEvolutionState(int evo_cardid, EVO_STATE state)
	{
		bool res1 = false;
		bool res2 = false;
		bool res3 = false;
		bool res4 = false;
		bool res5 = false;
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(evo_cardid);
		if (cardEvoData != null)
		{
			if (cardEvoData.evo_infos != null && 0 < cardEvoData.evo_infos.Length)
			{
				// tmp_num counts NORMAL and KNIGHTS targets that have evo entries of their own.
				// Zero such targets makes the card final, and more than one also marks it
				// god-before.
				int tmp_num = 0;
				for (int i = 0; i < cardEvoData.evo_infos.Length; ++i)
				{
					if (0 < cardEvoData.evo_infos[i].cardid)
					{
						switch (cardEvoData.evo_infos[i].type)
						{
							case EVOLUTION_TYPE.KNIGHTS:
							case EVOLUTION_TYPE.NORMAL:
							{
								if (cardEvoData.evo_infos[i].type == EVOLUTION_TYPE.KNIGHTS)
								{
									res5 = true;
								}
								CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardEvoData.evo_infos[i].cardid);
								if (evo_data != null)
								{
									if (evo_data.evo_infos != null && 0 < evo_data.evo_infos.Length)
									{
										++tmp_num;
										// checkNum counts the target's NORMAL and KNIGHTS entries,
										// and foundNum counts entries of any inspected type that
										// point back to evo_cardid.
										int checkNum = 0;
										int foundNum = 0;
										for (int j = 0; j < evo_data.evo_infos.Length; ++j)
										{
											switch (evo_data.evo_infos[j].type)
											{
												case EVOLUTION_TYPE.KNIGHTS:
												case EVOLUTION_TYPE.NORMAL:
													if (evo_data.evo_infos[j].type == EVOLUTION_TYPE.KNIGHTS)
													{
														res5 = true;
													}
													++checkNum;
													if (evo_cardid == evo_data.evo_infos[j].cardid)
													{
														++foundNum;
														res2 = true;
													}
													break;
												case EVOLUTION_TYPE.GOD:
													if (evo_cardid == evo_data.evo_infos[j].cardid)
													{
														++foundNum;
														res2 = true;
													}
													break;
												case EVOLUTION_TYPE.LIMIT:
													break;
											}
										}
										// res2 is shared across all targets, so a back link found
										// under an earlier target also lets this target's counts
										// mark the card final. Example: A has NORMAL→B and B has
										// NORMAL→A, giving checkNum 1 and foundNum 1, so A is both
										// final and god-after. If B instead had only LIMIT→C, both
										// counts stay 0, res2 stays false and A is not final.
										if (res2 == true)
										{
											if (checkNum == 0 || foundNum == 1)
											{
												res1 = true;
											}
										}
									}
								}
								break;
							}
							case EVOLUTION_TYPE.GOD:
								res3 = true;
								break;
							case EVOLUTION_TYPE.LIMIT:
								res4 = true;
								break;
						}
					}
				}
				if (tmp_num == 0)
				{
					res1 = true;
				}
				if (1 < tmp_num)
				{
					res3 = true;
				}
			}
			else
			{
				// A card with no evo data, or with an empty evo_infos list, is final and every
				// other flag stays false.
				res1 = true;
			}
		}
		else
		{
			res1 = true;
		}
		EVO_STATE checkState = state;
		switch (checkState)
		{
			case EVO_STATE.EVO_STATE_FINAL:
			{
				return res1;
			}
			case EVO_STATE.EVO_STATE_GOD_AFTER:
			{
				return res2;
			}
			case EVO_STATE.EVO_STATE_GOD_BEFORE:
			{
				return res3;
			}
			case EVO_STATE.EVO_STATE_KNIGHT:
			{
				return res5;
			}
			case EVO_STATE.EVO_STATE_LIMIT_BEFORE:
			{
				return res4;
			}
			// 上記以外
			default:
			{
				return (false);
			}
		}
	}

	/// <summary>
	/// The three wrappers below each read a single IsEvolutionState flag: god-before, god-after and
	/// limit-before.
	/// </summary>
	public static bool IsEvolutionGodType(int before_evo_cardid)
	{
		return IsEvolutionState(before_evo_cardid, EVO_STATE.EVO_STATE_GOD_BEFORE);
	}

	public static bool IsGodEvolutionCard(int cardid)
	{
		return IsEvolutionState(cardid, EVO_STATE.EVO_STATE_GOD_AFTER);
	}

	public static bool IsLimitBreakCardType(int before_limit_cardid)
	{
		return IsEvolutionState(before_limit_cardid, EVO_STATE.EVO_STATE_LIMIT_BEFORE);
	}

	/// <summary>
	/// Finality is evaluated once for the starting card and passed down, so every recursive step
	/// uses the starting card's finality, not its own.
	/// </summary>
	public static int getEvolutionMaxRarity(int cardid)
	{
		return getEvolutionMaxRarity(cardid, IsEvolutionState(cardid, EVO_STATE.EVO_STATE_FINAL));
	}
	/// <summary>
	/// Returns the highest rarity reachable from cardid. Returns 0 when cardid has no csv record,
	/// and the card's own rarity when it has no evo data.
	/// </summary>
	private static int getEvolutionMaxRarity(int cardid, bool isFinalEvolutionState)
	{
		int rarity = 0;

		CardCsvData base_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardid);
		if (base_data != null)
		{
			rarity = base_data.rarity;

			CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
			if (evo_data == null)
				return base_data.rarity;
			// Follows every evolution branch while the card is not final; rarity takes the maximum
			// over all valid branches.
			if (IsEvolutionState(cardid, EVO_STATE.EVO_STATE_FINAL) == false && isFinalEvolutionState == false)
			{
				for (int i = 0; i < evo_data.evo_infos.Length; ++i)
				{
					if (evo_data.evo_infos[i].cardid != 0)
					{
						CardCsvData data = TSingleton<CardDataContainer>.Instance.getCardCsvData(evo_data.evo_infos[i].cardid);
						if (data != null)
						{
							rarity = Mathf.Max(rarity, Mathf.Max(data.rarity, getEvolutionMaxRarity(evo_data.evo_infos[i].cardid, isFinalEvolutionState)));
						}
					}
				}
			}
			else if (IsLimitBreakCardType(cardid) && isFinalEvolutionState)
			{
				// A final card that can be limit-broken follows only LIMIT entries to higher card
				// ids, so each recursive step moves to a larger id.
				for (int i = 0; i < evo_data.evo_infos.Length; ++i)
				{
					if (evo_data.evo_infos[i].type == EVOLUTION_TYPE.LIMIT && cardid < evo_data.evo_infos[i].cardid)
					{
						CardCsvData data = TSingleton<CardDataContainer>.Instance.getCardCsvData(evo_data.evo_infos[i].cardid);
						if (data != null)
						{
							rarity = Mathf.Max(rarity, Mathf.Max(data.rarity, getEvolutionMaxRarity(evo_data.evo_infos[i].cardid, isFinalEvolutionState)));
						}
					}
				}
			}

		}
		return rarity;
	}

	/// <summary>
	/// Returns the largest limit_count among cardid and every card reachable through LIMIT links to
	/// higher ids, or 0 for an unknown cardid. The strict cardid &lt; target test means each step
	/// moves to a larger id, so the recursion ends. Each LIMIT target must have a csv record,
	/// because data.id is read directly.
	/// </summary>
	public static int getMaxLimitBreak(int cardid)
	{
		CardCsvData base_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardid);
		if (base_data == null)
			return 0;
		int limit_count = base_data.limit_count;
		CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		if (evo_data == null)
			return limit_count;

		// Recurses through limit-break links toward higher card ids and keeps the largest
		// limit_count found on the chain.
		for (int i = 0; i < evo_data.evo_infos.Length; ++i)
		{
			if (evo_data.evo_infos[i].type == EVOLUTION_TYPE.LIMIT && cardid < evo_data.evo_infos[i].cardid)
			{
				CardCsvData data = TSingleton<CardDataContainer>.Instance.getCardCsvData(evo_data.evo_infos[i].cardid);
				limit_count = Mathf.Max(limit_count,
					getMaxLimitBreak(data.id));
			}
		}

		return limit_count;
	}

	/// <summary>
	/// Returns cardid itself when its limit_count is positive and already equals the chain maximum
	/// from getMaxLimitBreak. Returns 0 for an unknown card or one without LIMIT entries, and
	/// otherwise the end of its LIMIT chain from the one-argument overload.
	/// </summary>
	public static int getLastLimitBreakCardID(int cardid, bool cmp)
	{
		int ret_cardid = 0;
		CardCsvData base_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardid);
		if (base_data == null)
			return ret_cardid;
		if (base_data.limit_count > 0 &&
			base_data.limit_count == getMaxLimitBreak(cardid))
			return cardid;
		if (IsLimitBreakCardType(cardid) == false)
			return ret_cardid;

		ret_cardid = getLastLimitBreakCardID(cardid);

		return ret_cardid;
	}

	/// <summary>
	/// Follows the first LIMIT entry, in table order, whose target id is higher than cardid and
	/// whose card has limit_count above 0. It recurses until no such entry exists and returns the
	/// last id reached. Null entries and entries without a csv record are skipped. Example: 100
	/// LIMIT→101 and 101 LIMIT→102, with nothing after 102, returns 102.
	/// </summary>
	public static int getLastLimitBreakCardID(int cardid)
	{
		int ret_cardid = cardid;
		CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		if (evo_data == null)
			return ret_cardid;
		if (evo_data.evo_infos == null)
			return ret_cardid;

		for (int i = 0; i < evo_data.evo_infos.Length; ++i)
		{
			CardEvoCsvData.EvoInfo evo_info = evo_data.evo_infos[i];
			if (evo_info == null)
				continue;
			CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(evo_info.cardid);
			if (card_data == null)
				continue;
			if (evo_info.type != EVOLUTION_TYPE.LIMIT)
				continue;

			if (cardid < evo_info.cardid &&
				card_data.limit_count > 0)
				return getLastLimitBreakCardID(evo_info.cardid);
		}

		return ret_cardid;
	}

	/// <summary>
	/// Walks the LIMIT chain with the one-argument overload and keeps its end only if that card has
	/// a csv record with rarity exactly 7. Otherwise it returns 0, including when cardid has no
	/// LIMIT links and does not have rarity 7.
	/// </summary>
	public static int getExCardID(int cardid, bool cmp)
	{
		int ret_cardid = 0;

		ret_cardid = getExCardID(cardid);

		CardCsvData base_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(ret_cardid);
		if (base_data == null)
			return 0;
		if (base_data.rarity != 7)
			return 0;
		return ret_cardid;
	}

	/// <summary>
	/// Works like getLastLimitBreakCardID but without the csv or limit_count checks: any LIMIT
	/// entry to a higher id is followed, first match in table order.
	/// </summary>
	public static int getExCardID(int cardid)
	{
		int ret_cardid = cardid;
		CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		if (evo_data == null)
			return ret_cardid;
		if (evo_data.evo_infos == null)
			return ret_cardid;

		for (int i = 0; i < evo_data.evo_infos.Length; ++i)
		{
			CardEvoCsvData.EvoInfo evo_info = evo_data.evo_infos[i];
			if (evo_info == null)
				continue;
			if (evo_info.type != EVOLUTION_TYPE.LIMIT)
				continue;

			if (cardid < evo_info.cardid)
				return getExCardID(evo_info.cardid);
		}

		return ret_cardid;
	}

	/// <summary>
	/// Finds the card at the end of cardid's evolution path. With is_ex false the target is a final
	/// card that is not god-after. With is_ex true it is a god-after card, or a final card reached
	/// through a GOD entry. Branches are tried depth first in table order and the first hit wins; 0
	/// means no branch reached such a card.
	/// </summary>
	public static int GetLastEvolutionCardID(int cardid, bool is_ex, bool recursive_call_once = true)
	{
		// recursive_call_once is true only for the outer call. There, a god-after starting card is
		// returned as is for is_ex, while cards met during recursion are judged by the per-entry
		// test below.
		if ((recursive_call_once && is_ex && IsEvolutionState(cardid, CardUtility.EVO_STATE.EVO_STATE_GOD_AFTER)) ||
			(!is_ex && IsEvolutionState(cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL) && IsEvolutionState(cardid, CardUtility.EVO_STATE.EVO_STATE_GOD_AFTER) == false))
			return cardid;

		CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(cardid);
		if (evo_data == null)
			return 0;
		for (int i = 0; i < evo_data.evo_infos.Length; ++i)
		{
			if (evo_data.evo_infos[i].cardid != 0)
			{
				if ((is_ex && IsEvolutionState(evo_data.evo_infos[i].cardid, CardUtility.EVO_STATE.EVO_STATE_GOD_AFTER)) ||
					( is_ex && IsEvolutionState(evo_data.evo_infos[i].cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL) && evo_data.evo_infos[i].type == EVOLUTION_TYPE.GOD) ||
					(!is_ex && IsEvolutionState(evo_data.evo_infos[i].cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL)))
					return evo_data.evo_infos[i].cardid;
				// The recursion passes false, so nested calls skip the is_ex shortcut at the top,
				// and a nested 0 moves the search on to the next branch.
				int ret = GetLastEvolutionCardID(evo_data.evo_infos[i].cardid, is_ex, false);
				if (ret != 0)
					return ret;
			}
		}

		return 0;
	}

	/// <summary>
	/// Counts distinct same_cardid values among regular owned cards. When exclude_uniqids is given,
	/// the cards it lists and cards with uniqid 0 are left out; when it is null, every card counts.
	/// Returns 0 if CardMgr or its card array is missing. Each counted cardid must have a csv
	/// record.
	/// </summary>
	public static int GetCardTypeNum(long[] exclude_uniqids)
	{
		CardMgr card_mng = TSingleton<CardMgr>.Instance;
		if (card_mng == null)
			return 0;
		if (card_mng.cardshow_data == null)
			return 0;
		if (card_mng.cardshow_data.card_array == null)
			return 0;

		List<int> same_card_id_list = new List<int>();

		var card_infos = card_mng.cardshow_data.card_array.Where(
		              a =>
		              {
			              if (exclude_uniqids != null)
				              return !(
					              (a.uniqid == 0) ||
					              exclude_uniqids.Contains(a.uniqid) == true
				              );
							  else
								return true;
		              }
	              );
		foreach (var card_info in card_infos)
		{
			var card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(card_info.cardid);

			if (false == same_card_id_list.Contains(card_data.same_cardid))
				same_card_id_list.Add(card_data.same_cardid);
		}

		return same_card_id_list.Count();
	}


	/// <summary>
	/// Buddy version of GetCardTypeNum over buddy_array. Buddies without csv data are skipped
	/// instead of counted, and CardMgr and its cardshow_data must exist.
	/// </summary>
	public static int GetBuddyTypeNum(long[] exclude_uniqids)
	{
		CardMgr card_mng = TSingleton<CardMgr>.Instance;
		List<int> same_card_id_list = new List<int>();

		var buddy_infos = card_mng.cardshow_data.buddy_array.Where(
						  a =>
						  {
							  if (exclude_uniqids != null)
								  return !(
									  (a.uniqid == 0) ||
									  exclude_uniqids.Contains(a.uniqid) == true
								  );
							  else
								  return true;
						  }
					  );
		foreach (var buddy_info in buddy_infos)
		{
			var buddy_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy_info.buddyid);

			if (null		!= buddy_data &&
				false == same_card_id_list.Contains(buddy_data.same_cardid))
				same_card_id_list.Add(buddy_data.same_cardid);
		}

		return same_card_id_list.Count();
	}



	/// <summary>進化マテリアルのuniqidを探す</summary>
	/// <param name="mat_infos">必要な素材カードの情報</param>
	/// <param name="exclude_uniqids">利用済かつ確認済のuniqidリスト</param>
	public static long[] GetEvoMatUniqueIDs(CardEvoCsvData.EvoInfo.MatInfo[] mat_infos, long[] exclude_uniqids)
	{
		// Returns exactly one uniqid per mat_infos entry, in order: a usable copy if there is one,
		// else the first copy skipped as unusable, locked or in use, else 0. Candidates come from
		// both the inventory and the warehouse. exclude_uniqids is searched with Contains and must
		// not be null.
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		CardWarehouseMgr warhouseMgr = TSingleton<CardWarehouseMgr>.Instance;

		List<long> resUniqids = new List<long>();

		for (int i = 0; i < mat_infos.Length; i++)
		{
			int cardid = mat_infos[i].cardid;

			// An empty recipe slot keeps its place with 0, so result indexes stay aligned with
			// mat_infos.
			if (cardid == 0)
			{
				resUniqids.Add(0);
				continue;
			}

			List<CardInfo> cardInfoList = new List<CardInfo>();

			CardInfo[] cardInfoAry = cardMgr.GetCardInfoArray(cardid);
			CardInfo[] warehouseCardInfoAry = warhouseMgr.GetCardInfoArray(cardid);
			if (cardInfoAry != null)
			{
				cardInfoList.AddRange(new List<CardInfo>(cardInfoAry));
			}
			if (warehouseCardInfoAry != null)
			{
				cardInfoList.AddRange(new List<CardInfo>(warehouseCardInfoAry));
			}

			if (cardInfoList.Count == 0)
			{
				resUniqids.Add(0);
				continue;
			}

			List<Tuple<CardInfo, int>> cardInfoPriorityList = new List<Tuple<CardInfo, int>>();

			foreach (CardInfo findedCard in cardInfoList)
			{
				// 対象のカードのふぁみくとの差
				int famePriority = 0;
				famePriority = findedCard.fame - mat_infos[i].fame;

				if (famePriority < 0)
				{
					// 対象のカードのふぁみくが最大ふぁみくより低い場合は一番低い優先度
					famePriority = 101;
				}

				// Example: with required fame 2 and copies at fame 2, 5 and 1, the priorities are
				// 0, 3 and 101, so after sorting the copies are tried as 2, 5, 1. OrderBy is
				// stable, so equal priorities keep list order, with inventory copies ahead of
				// warehouse copies.
				cardInfoPriorityList.Add(new Tuple<CardInfo, int>(findedCard, famePriority));
			}

			// 優先度の高い順に並び変える
			cardInfoPriorityList = cardInfoPriorityList.OrderBy(t => t.Item2).ToList();

			// この素材の必要枚数に対して所持数が足りる場合に使うuniqid
			int cardNum = 0;
			long lockedUniqid = 0;

			// After the duplicate and exclusion tests, every failing check records the copy as the
			// fallback only if none is recorded yet, so the first blocked copy in priority order
			// wins.
			for (cardNum = 0; cardNum < cardInfoPriorityList.Count; cardNum++)
			{
				// resUniqids holds the picks for earlier slots, so the same copy is never assigned
				// twice within one call.
				Tuple<CardInfo, int> findedCard = cardInfoPriorityList[cardNum];

				// 現素材分として確認しているもの
				if (resUniqids.Contains(findedCard.Item1.uniqid))
				{
					continue;
				}

				// 現素材分以外として使っているもの
				if (exclude_uniqids.Contains(findedCard.Item1.uniqid))
				{
					continue;
				}

				if (!fusion.FusionChecker.IsUsableEvoMaterial(mat_infos[i], findedCard.Item1.uniqid, findedCard.Item1.cardid))
				{
					if (lockedUniqid == 0)
					{
						lockedUniqid = findedCard.Item1.uniqid;
					}
					continue;
				}

				// Lock state is read from both managers because the copy may live in either one,
				// and a lock in either blocks it.
				CardInfo cardInfo		= cardMgr		.GetCardInfoFromUniqID(findedCard.Item1.uniqid);
				CardInfo warehouseCard	= warhouseMgr	.GetCardInfoFromUniqID(findedCard.Item1.uniqid);
				if ((cardInfo		!= null && cardInfo		.is_lock != 0) ||
					(warehouseCard	!= null && warehouseCard.is_lock != 0)) {
					if (lockedUniqid == 0) {
						lockedUniqid = findedCard.Item1.uniqid;
					}
					continue;
				}

				if (cardMgr.isUseCard(findedCard.Item1.uniqid, findedCard.Item1.cardid))
				{
					if (lockedUniqid == 0)
					{
						lockedUniqid = findedCard.Item1.uniqid;
					}
					continue;
				}

				// 素材として使えるもの
				resUniqids.Add(findedCard.Item1.uniqid);
				// Clearing the fallback means the code after the loop adds nothing more, since
				// this slot is already filled.
				lockedUniqid = 0;

				break;
			}

			// When no copy qualified, a recorded fallback fills the slot. Otherwise the loop ran
			// to the end with cardNum equal to the candidate count, and 0 is added. A successful
			// pick leaves lockedUniqid at 0 and cardNum below the count, so nothing is added
			// twice.
			if (lockedUniqid != 0)
			{
				resUniqids.Add(lockedUniqid);
			}
			else if (cardNum >= cardInfoList.Count)
			{
				// 必要素材枚数に対して対象のカードが足りなかった
				resUniqids.Add(0);
			}
		}

		return resUniqids.ToArray();
	}

	/// <summary>
	/// Stack-card counterpart of GetEvoMatUniqueIDs. It returns one entry per material: the cardid
	/// when an owned, stackable, usable, unlocked and unused stack can supply it, otherwise 0.
	/// </summary>
	public static int[] GetEvoMatCardIDs(CardEvoCsvData.EvoInfo.MatInfo[] mat_infos)
    {
        CardMgr cardMgr = TSingleton<CardMgr>.Instance;

        List<int> resCardIDs = new List<int>();
		for (int i = 0, max = mat_infos.Length; i < max; ++i)
		{
			int cardid = mat_infos[i].cardid;
			proto.CardInfo card_info = cardMgr.GetCardInfo(cardid);

			if (cardid == 0 || card_info == null)
			{
				resCardIDs.Add(0);
				continue;
			}

			if (!cardMgr.isStackCard(cardid))
			{
				resCardIDs.Add(0);
				continue;
			}

			// 所持数を出して、現時点で必要枚数以上なら、0で追加
			// 所持数は全種類の進化予定リストを出せばOK
			int own_num = cardMgr.GetCardNum(cardid);
			// Counts how many earlier slots already claimed this cardid. Example: with own_num 2
			// and three slots for the same id, the first two get the id, and the third sees
			// find_num 2 and gets 0.
			int find_num = resCardIDs.FindAll(n => n == cardid).Count();
			if (find_num >= own_num)
			{
				resCardIDs.Add(0);
				continue;
			}
			if (mat_infos[i].num > own_num)
			{
				// 元々の所持数をケアする
				resCardIDs.Add(0);
				continue;
			}

			// The usability, lock and in-use checks all read the single CardInfo that CardMgr
			// returns for the id, so they apply to the stack as a whole.
			if (fusion.FusionChecker.IsUsableEvoMaterial(mat_infos[i], card_info.uniqid, cardid) == false)
			{
				resCardIDs.Add(0);
				continue;
			}

			if (card_info.is_lock != 0)
			{
				resCardIDs.Add(0);
				continue;
			}

			if (cardMgr.isUseCard(card_info.uniqid, cardid))
			{
				resCardIDs.Add(0);
				continue;
			}

			resCardIDs.Add(cardid);
		}

		return resCardIDs.ToArray();
	}

	/// <summary>未ロックの球晶unqidを取得</summary>
	public static long[] GetSphereEvoMatUniqueIDs(long uniqid)
	{
		// Returns null when the Sphr record or its id's record list is missing. Otherwise it
		// returns an array with at most one uniqid, the first unlocked copy with the same sphrid
		// other than uniqid itself, or an empty array when there is none.
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		List<long> resUniqids = new List<long>();
		var sphrInfo = cardMgr.GetSphereInfo(uniqid);
		if (sphrInfo == null)
		{
			return null;
		}
		var sphrInfos = cardMgr.GetSphrInfoArray(sphrInfo.sphrid);
		if (sphrInfos == null)
		{
			return null;
		}

		for (int i = 0; i < sphrInfos.Length; i++)
		{
			if (sphrInfos[i].uniqid == uniqid)
			{
				continue;
			}
			if (sphrInfos[i].is_lock != 0)
			{
				continue;
			}
			resUniqids.Add(sphrInfos[i].uniqid);
			break;
		}

		return resUniqids.ToArray();
	}

	/// <summary>未ロックの相棒unqidを取得</summary>
	public static long[] GetBuddyEvoMatUniqueIDs(long uniqid)
	{
		// Same rule as GetSphereEvoMatUniqueIDs, except that candidates are all buddies in the
		// group returned by GetBuddyInfoArrayFromSameBuddyID.
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		List<long> resUniqids = new List<long>();
		var buddyInfo = cardMgr.GetBuddyInfo(uniqid);
		if (buddyInfo == null)
		{
			return null;
		}
		var buddyInfos = cardMgr.GetBuddyInfoArrayFromSameBuddyID(buddyInfo.buddyid);
		if (buddyInfos == null)
		{
			return null;
		}

		for (int i = 0; i < buddyInfos.Length; i++)
		{
			if (buddyInfos[i].uniqid == uniqid)
			{
				continue;
			}
			if (buddyInfos[i].is_lock != 0)
			{
				continue;
			}
			resUniqids.Add(buddyInfos[i].uniqid);
			break;
		}

		return resUniqids.ToArray();
	}

	//! CardInfoのコピー
	public static bool CopyCardInfo(CardInfo src, CardInfo dst)
	{
		// Copies field by field into an existing dst, and returns false only when either side is
		// null. skill_lv gets a fresh array, so later edits to one card's levels do not reach the
		// other.
		if (src == null || dst == null)
		{
			return false;
		}

		dst.uniqid				= src.uniqid;
		dst.cardid				= src.cardid;
		dst.lv					= src.lv;
		dst.lv_max				= src.lv_max;
		dst.exp					= src.exp;
		dst.love				= src.love;
		if (src.skill_lv != null)
		{
			dst.skill_lv = new short[src.skill_lv.Length];
			for (int i = 0; i < src.skill_lv.Length; i++)
			{
				dst.skill_lv[i] = src.skill_lv[i];
			}
		}else{
			dst.skill_lv = null;
		}

		dst.hp					= src.hp;
		dst.atkp				= src.atkp;
		dst.intp				= src.intp;
		dst.mndp				= src.mndp;
		dst.next_lv_exp 		= src.next_lv_exp;
		dst.now_lv_exp			= src.now_lv_exp;
		dst.add_exp				= src.add_exp;
		dst.base_add_price		= src.base_add_price;
		dst.is_lock				= src.is_lock;
		dst.create_time			= src.create_time;
		dst.fame				= src.fame;
		// passive entries are written into dst.passive by index, so dst.passive must already hold
		// an element at every index src.passive has. Only hp and atkp are carried over.
		if (src.passive != null)
		{
			foreach (var indexed_passive in src.passive.Select((a, i) => new { passive = a, index = i }))
			{
				dst.passive[indexed_passive.index].hp	= indexed_passive.passive.hp;
				dst.passive[indexed_passive.index].atkp	= indexed_passive.passive.atkp;
			}
		}else{
			dst.passive = null;
		}
		return true;
	}

	//! SphrInfoのコピー
	public static bool CopySphrInfo(SphrInfo src, SphrInfo dst)
	{
		// Fields are copied one by one, so a field added to SphrInfo is copied only once it is
		// listed here. The same holds for CopyBuddyInfo.
		if (src == null || dst == null)
		{
			return false;
		}
		dst.uniqid = src.uniqid;
		dst.sphrid = src.sphrid;
		dst.lv = src.lv;
		dst.exp = src.exp;
		dst.next_lv_exp = src.next_lv_exp;
		dst.now_lv_exp = src.now_lv_exp;
		dst.add_exp = src.add_exp;
		dst.base_add_price = src.base_add_price;
		dst.is_lock = src.is_lock;
		dst.create_time = src.create_time;

		return true;
	}

	//! BuddyInfoのコピー
	public static bool CopyBuddyInfo(BuddyInfo src, BuddyInfo dst)
	{
		if (src == null || dst == null)
		{
			return false;
		}
		dst.uniqid			= src.uniqid;
		dst.buddyid			= src.buddyid;
		dst.lv				= src.lv;
		dst.exp				= src.exp;
		dst.next_lv_exp		= src.next_lv_exp;
		dst.now_lv_exp		= src.now_lv_exp;
		dst.add_exp			= src.add_exp;
		dst.base_add_price	= src.base_add_price;
		dst.is_lock			= src.is_lock;
		dst.create_time		= src.create_time;

		return true;
	}


	//! CardInfoのクローン生成
	public static CardInfo CloneCardInfo(CardInfo info)
	{
		// Each clone builds an empty record and reuses the matching Copy method, so it carries
		// exactly the fields that method lists.
		if (info == null)
		{
			return null;
		}
		CardInfo clone = new CardInfo();
		CopyCardInfo(info, clone);
		return clone;
	}

	//! SphrInfoのクローン生成
	public static SphrInfo CloneSphrInfo(SphrInfo info)
	{
		if (info == null)
		{
			return null;
		}
		SphrInfo clone = new SphrInfo();
		CopySphrInfo(info, clone);
		return clone;
	}

	//! BuddyInfo のクローン生成
	public static BuddyInfo CloneBuddyInfo(BuddyInfo info)
	{
		if (info == null)
		{
			return null;
		}
		BuddyInfo clone = new BuddyInfo();
		CopyBuddyInfo(info, clone);
		return clone;
	}

	//! CardStackInfo → CardInfo
	public static CardInfo ConvCardStackInfoToCardInfo(CardStackInfo info)
	{
		// Builds a display CardInfo for a stack card. uniqid is 0, lv and lv_max take the csv
		// lv_max, love takes love_max and fame takes fame_max. Stats and price data come from the
		// stack record, and everything else is zero or null. Returns null if info or its csv
		// record is missing.
		if (info == null)
			return null;
		CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(info.cardid);
		if (card_data == null)
			return null;

		CardInfo card_info = new CardInfo();
		card_info.uniqid			= 0;
		card_info.cardid            = info.cardid;
		card_info.lv				= card_data.lv_max;
		card_info.lv_max			= card_data.lv_max;
		card_info.exp               = 0;
		card_info.love              = card_data.love_max;
		card_info.skill_lv			= null;
		card_info.hp				= info.hp;
		card_info.atkp				= info.atkp;
		card_info.intp				= info.intp;
		card_info.mndp				= info.mndp;
		card_info.next_lv_exp       = 0;
		card_info.now_lv_exp        = 0;
		card_info.add_exp			= info.add_exp;
		card_info.base_add_price	= info.base_add_price;
		card_info.is_lock           = 0;
		card_info.create_time       = 0;
		card_info.fame              = card_data.fame_max;
		card_info.passive           = null;

		return card_info;
	}

	//! PartnerCardInfo → CardInfo
	public static CardInfo ConvPartnerCardInfoToCardInfo(PartnerCardInfo partnercard)
	{
		// Returns null for null input or an unknown cardid. lv, love, fame and stats come from the
		// partner record, and lv_max comes from csv data.
		if (partnercard == null)
		{
			return null;
		}
		CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(partnercard.cardid);
		if (card_data == null)
		{
			return null;
		}

		CardInfo card_info = new CardInfo();
		card_info.uniqid			= 0;
		card_info.cardid			= partnercard.cardid;
		card_info.lv				= partnercard.lv;
		card_info.lv_max			= card_data.lv_max;					// 暫定対応
		card_info.exp               = 0;
		card_info.love              = partnercard.love;
		// The partner's skill_lv array object itself is assigned, not copied, so both records
		// share it.
		card_info.skill_lv			= partnercard.skill_lv;
		card_info.hp				= partnercard.hp;
		card_info.atkp				= partnercard.atkp;
		card_info.intp				= partnercard.intp;
		card_info.mndp				= partnercard.mndp;
		card_info.next_lv_exp       = 0;
		card_info.now_lv_exp        = 0;
		card_info.add_exp           = 0;
		card_info.base_add_price    = 0;
		card_info.is_lock           = 0;
		card_info.create_time       = 0;
		card_info.fame              = partnercard.fame;
		card_info.passive           = null;


		return card_info;
	}

	//! カードをインベントリから倉庫に移動
	public static void MoveToWarehouse(CardInfo[] cardInfoAry)
	{
		// Each card is removed from CardMgr one by one, and then the whole array is added to the
		// warehouse in one call. The reverse move below removes from the warehouse first and then
		// adds to CardMgr.
		if (cardInfoAry == null)
		{
			return;
		}

		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		CardWarehouseMgr warehouseMgr = TSingleton<CardWarehouseMgr>.Instance;

		foreach (CardInfo cardInfo in cardInfoAry)
		{
			cardMgr.removeCardData(cardInfo);
		}

		warehouseMgr.AddCardInfo(cardInfoAry);
	}
	//! カードを倉庫からインベントリに移動
	public static void MoveToInventory(CardInfo[] cardInfoAry)
	{
		if (cardInfoAry == null)
		{
			return;
		}

		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		CardWarehouseMgr warehouseMgr = TSingleton<CardWarehouseMgr>.Instance;

		warehouseMgr.RemoveCardInfo(cardInfoAry);

		cardMgr.addCardInfo(cardInfoAry);
	}

	/// <summary>
	/// Counts copies of cardid in the inventory plus the warehouse. Either manager may be absent,
	/// and an absent one adds nothing.
	/// </summary>
	public static int GetCardNumFromID(int cardid)
	{
		int total = 0;
		if (TSingleton<CardMgr>.Instance != null)
		{
			CardInfo[] temps = TSingleton<CardMgr>.Instance.GetCardInfoArray(cardid);
			if (temps != null)
				total += temps.Length;
		}
		if(TSingleton<CardWarehouseMgr>.Instance != null)
		{
			CardInfo[] temps = TSingleton<CardWarehouseMgr>.Instance.GetCardInfoArray(cardid);
			if (temps != null)
				total += temps.Length;
		}
		return total;
	}

	/// <summary>
	/// srchType 0 looks in the inventory and then the warehouse, 1 only in the inventory, and 2
	/// only in the warehouse; any other value returns null. Inventory stack cards are found by
	/// cardid and other cards by uniqid, while the warehouse is always searched by uniqid.
	/// </summary>
	public static CardInfo GetCardInfoFromID(long uniqid, int cardid, int srchType = 0)
	{
		CardInfo card_info = null;

		bool chk_card		= ((srchType == 0) || (srchType == 1)) ? true : false;
		bool chk_warehouse	= ((srchType == 0) || (srchType == 2)) ? true : false;
		if (chk_card)
		{
			if (card_info == null)
			{
				CardMgr card_mgr = TSingleton<CardMgr>.Instance;
				if (card_mgr.isStackCard(cardid))
				{
					card_info = card_mgr.GetCardInfo(cardid);
				}
				else
				{
					card_info = card_mgr.GetCardInfoFromUniqID(uniqid);
				}
			}
		}

		if (chk_warehouse)
		{
			if (card_info == null)
			{
				CardWarehouseMgr warehouse_mgr = TSingleton<CardWarehouseMgr>.Instance;
				if (warehouse_mgr != null)
				{
					card_info = warehouse_mgr.GetCardInfoFromUniqID(uniqid);
				}
			}
		}

		return card_info;
	}

	/// <summary>
	/// Returns an empty array when inventory settings are missing. Otherwise it returns the array
	/// for the current viewMode: Material maps to stack cards, Warehouse to warehouse cards, and
	/// every other mode, including Sphere and Buddy, to regular cards.
	/// </summary>
	public static proto.CardInfo[] GetCardInfoArray()
	{
		if (TSingleton<CardInventorySettings>.Instance == null)
			return new CardInfo[0];
		switch (TSingleton<CardInventorySettings>.Instance.viewMode)
		{
		case card_inve.InventoryViewMode.Material:
			return TSingleton<CardMgr>.Instance.cardshow_data.stack_card_array;
		case card_inve.InventoryViewMode.Warehouse:
			return TSingleton<CardWarehouseMgr>.Instance.cards;
		default:
			return TSingleton<CardMgr>.Instance.cardshow_data.card_array;
		}
	}

	//! CardInfoの更新
	public static void UpdateCardInfo(proto.CardInfo cardInfo)
	{
		// CardMgr is always updated, and the warehouse only when its manager exists. Both receive
		// the same record.
		TSingleton<CardMgr>.Instance.updateCardInfo(cardInfo);
		if (TSingleton<CardWarehouseMgr>.Instance == null)
			return;
		TSingleton<CardWarehouseMgr>.Instance.updateCardInfo(cardInfo);
	}

	/// <summary>
	/// Pairs the settings' sorted index list for tab with the record array it indexes, and
	/// unrecognised tabs use the regular card list. With CardMgr or the settings missing, every
	/// field stays null.
	/// </summary>
	public static CardListInfo GetCardListInfo(card_inve.InventoryViewMode tab)
	{
		CardListInfo ret = new CardListInfo();
		if (TSingleton<CardMgr>.Instance == null) return ret;
		if (TSingleton<CardInventorySettings>.Instance == null) return ret;
		switch (tab)
		{
			case card_inve.InventoryViewMode.Material:
				ret.sortedCardIndexAry = TSingleton<CardInventorySettings>.Instance.stack_list.ToArray();
				ret.cardInfoAry = TSingleton<CardMgr>.Instance.cardshow_data.stack_card_array;
				break;
			case card_inve.InventoryViewMode.Warehouse:
				ret.sortedCardIndexAry = TSingleton<CardInventorySettings>.Instance.warehouse_list.ToArray();
				ret.cardInfoAry = TSingleton<CardWarehouseMgr>.Instance.cards;
				break;
			case card_inve.InventoryViewMode.Sphere:
				ret.sortedCardIndexAry = TSingleton<CardInventorySettings>.Instance.sphere_list.ToArray();
				ret.sphrInfoAry = TSingleton<CardMgr>.Instance.cardshow_data.sphr_array;
				break;
			case card_inve.InventoryViewMode.Buddy:
				ret.sortedCardIndexAry = TSingleton<CardInventorySettings>.Instance.buddy_list.ToArray();
				ret.buddyInfoAry = TSingleton<CardMgr>.Instance.cardshow_data.buddy_array;
				break;
			default:
				ret.sortedCardIndexAry = TSingleton<CardInventorySettings>.Instance.card_list.ToArray();
				ret.cardInfoAry = TSingleton<CardMgr>.Instance.cardshow_data.card_array;
				break;
		}
		return ret;
	}

	//! 同じカードかどうかを判定
	public static int IsSameCard(CardInfo cardInfo, CardCsvData cardData, CardInfo tgtCardInfo, CardCsvData tgtCardData, bool sameofs, int srchType)
	{
		// Returns a card_inve.CardCmpType cast to int, and missing csv data gives None. Two
		// records with the same uniqid are the same instance: sameofs true reports None, and false
		// reports SameOfs. Otherwise srchType 0 needs both same_cardid and same_supportcardid to
		// match, 1 only same_cardid, and 2 only same_supportcardid.
		if (cardData == null || tgtCardData == null)
		{
			return (int)card_inve.CardCmpType.None;
		}
		if (cardInfo != null && tgtCardInfo != null && cardInfo.uniqid == tgtCardInfo.uniqid)
		{
			return (int)((sameofs == true) ? card_inve.CardCmpType.None : card_inve.CardCmpType.SameOfs);
		}

		switch (srchType)
		{
		case 0:
			if (cardData.same_cardid == tgtCardData.same_cardid &&
				cardData.same_supportcardid == tgtCardData.same_supportcardid)
			{
				return (int)card_inve.CardCmpType.Same;
			}
			break;
		case 1:
			if (cardData.same_cardid == tgtCardData.same_cardid)
			{
				return (int)card_inve.CardCmpType.Same;
			}
			break;
		case 2:
			if (cardData.same_supportcardid == tgtCardData.same_supportcardid)
			{
				return (int)card_inve.CardCmpType.Same;
			}
			break;
		}

		return (int)card_inve.CardCmpType.None;
	}

	public static int IsSameCard(CardInfo cardInfo, CardInfo tgtCardInfo, bool sameofs, int srchType)
	{
		// Looks up both csv records from cardid. A null CardInfo on either side gives None.
		if (cardInfo == null || tgtCardInfo == null)
		{
			return (int)card_inve.CardCmpType.None;
		}

		return IsSameCard(cardInfo, 
			TSingleton<CardDataContainer>.Instance.getCardCsvData(cardInfo.cardid),
			tgtCardInfo, 
			TSingleton<CardDataContainer>.Instance.getCardCsvData(tgtCardInfo.cardid),
			sameofs, srchType);
	}

	//! CardInfo配列（グループ）中に同じカードがあるかどうかを判定
	public static int IsSameCardFromGroup(CardInfo cardInfo, CardCsvData cardData, CardInfo[] tgtCardGroup, CardCsvData[] tgtCardDataGroup, bool sameofs, int srchType)
	{
		// Walks tgtCardDataGroup, not tgtCardGroup. Where the info group is shorter, the target
		// info is null, so only csv keys are compared and the SameOfs check cannot trigger. The
		// first non-None result is returned.
		if (tgtCardGroup == null) return (int)card_inve.CardCmpType.None;
		if (tgtCardDataGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < tgtCardDataGroup.Length; ++i)
		{
			CardInfo tmpCardInfo = cardInfo;
			CardCsvData tmpCardData = cardData;
			CardInfo tmpTgtCardInfo = ((i < tgtCardGroup.Length) ? tgtCardGroup[i] : null);
			CardCsvData tmpTgtCardData = tgtCardDataGroup[i];

			int res = CardUtility.IsSameCard(tmpCardInfo, tmpCardData, tmpTgtCardInfo, tmpTgtCardData, sameofs, srchType);
			if (res != (int)card_inve.CardCmpType.None)
			{
				return res;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	public static int IsSameCardFromGroup(CardInfo cardInfo, CardCsvData cardData, CardInfo[] tgtCardGroup, bool sameofs, int srchType)
	{
		if (tgtCardGroup == null) return (int)card_inve.CardCmpType.None;

		// The csv records are resolved once for the whole group before any comparison.
		CardCsvData[] tgtCardDataGroup = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray(tgtCardGroup);

		return IsSameCardFromGroup(cardInfo, cardData, tgtCardGroup, tgtCardDataGroup, sameofs, srchType);
	}

	//! uniqid配列（グループ）中に同じカードがあるかどうかを判定
	public static int IsSameCardFromGroup(CardInfo cardInfo, CardCsvData cardData, long[] tgtCardUniqIDGroup, bool sameofs, int srchType)
	{
		if (tgtCardUniqIDGroup == null) return (int)card_inve.CardCmpType.None;

		// Target uniqids are resolved to CardInfo records through CardMgr before the group
		// comparison runs.
		CardInfo[] tgtCardGroup = TSingleton<CardMgr>.Instance.GetCardInfoArrayFromUniqIDArray(tgtCardUniqIDGroup);

		return IsSameCardFromGroup(cardInfo, cardData, tgtCardGroup, sameofs, srchType);
	}

	/// <summary>
	/// Entries of 0 are skipped. A matching uniqid reports SameOfs at once; otherwise a target
	/// whose buddy csv shares same_cardid reports Same. Each non-zero uniqid must resolve to a
	/// buddy with csv data, because both lookups are dereferenced.
	/// </summary>
	public static int IsSameBuddyFromGroup(BuddyInfo buddyInfo, BuddyCsvData buddyData, long[] tgtBuddyUniqIDGroup)
	{
		if (tgtBuddyUniqIDGroup == null) return (int)card_inve.CardCmpType.None;
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		BuddyDataContainer buddyDataContainer = TSingleton<BuddyDataContainer>.Instance;

		foreach (long tgtBuddyUniqID in tgtBuddyUniqIDGroup) {
			if (tgtBuddyUniqID == 0) {
				continue;
			}

			if (buddyInfo.uniqid == tgtBuddyUniqID) {
				return (int)card_inve.CardCmpType.SameOfs;
			}

			var tgtBuddyInfo = cardMgr.GetBuddyInfo( tgtBuddyUniqID );
			var tgtBuddyCsv  = buddyDataContainer.getBuddyCsvData( tgtBuddyInfo.buddyid );
			if (tgtBuddyCsv.same_cardid == buddyData.same_cardid)
			{
				return (int)card_inve.CardCmpType.Same;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	/// <summary>
	/// Sphr counterpart of IsSameBuddyFromGroup that compares same_sphrid. Each non-zero uniqid
	/// must resolve to a Sphr record with csv data.
	/// </summary>
	public static int IsSameSphereFromGroup(SphrInfo sphrInfo, SphrCsvData sphrData, long[] tgtSphrUniqIDGroup)
	{
		if (tgtSphrUniqIDGroup == null) return (int)card_inve.CardCmpType.None;
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;
		SphrContainer sphrContainer = TSingleton<SphrContainer>.Instance;

		foreach (long tgtSphrUniqID in tgtSphrUniqIDGroup) {
			if (tgtSphrUniqID == 0) {
				continue;
			}

			if (sphrInfo.uniqid == tgtSphrUniqID) {
				return (int)card_inve.CardCmpType.SameOfs;
			}

			var tgtSphrInfo = cardMgr.GetSphereInfo( tgtSphrUniqID );
			var tgtSphrCsv  = sphrContainer.getData( tgtSphrInfo.sphrid );
			if (tgtSphrCsv.same_sphrid == sphrData.same_sphrid)
			{
				return (int)card_inve.CardCmpType.Same;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	//! CardInfo配列（グループ）の群の中に同じカードがあるかどうかを判定
	public static int IsSameCardFromGroups(CardInfo[][] CardInfoGroupGroup, CardCsvData[][] CardDataGroupGroup, int srchType, bool sameofs)
	{
		// Checks a set of groups for duplicates. With sameofs false, every pair inside one group
		// is compared first, and then each item of group i is compared against every later group
		// j. Both passes call the comparer with sameofs false, so a shared uniqid reports SameOfs.
		// Groups where both arrays are empty are skipped, and the first non-None result wins.
		if (CardInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;
		if (CardDataGroupGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < CardDataGroupGroup.Length; ++i)
		{
			CardInfo[] cardInfoGroup	= CardInfoGroupGroup[i];
			CardCsvData[] cardCsvGroup	= CardDataGroupGroup[i];

			if (cardInfoGroup.Length == 0 && cardCsvGroup.Length == 0) continue;

			if (sameofs == false) {
				// j stops one short of the end because each j is paired only with later k, so
				// every unordered pair is checked once. Example: three entries give the pairs
				// (0,1), (0,2) and (1,2).
				for (int j = 0; j < cardCsvGroup.Length - 1; ++j) {
					CardInfo info	= ((j < cardInfoGroup.Length) ? cardInfoGroup[j] : null);
					CardCsvData csv	= cardCsvGroup[j];
					for (int k = j + 1; k < cardCsvGroup.Length; ++k) {
						CardInfo tgtInfo	= ((k < cardInfoGroup.Length) ? cardInfoGroup[k] : null);
						CardCsvData tgtCsv	= cardCsvGroup[k];

						int res = CardUtility.IsSameCard(
							info,	 csv,
							tgtInfo, tgtCsv,
							false, srchType);
						if (res != (int)card_inve.CardCmpType.None) {
							return res;
						}
					}
				}
			}

			// Only later groups are visited, so each pair of groups is compared once, in one
			// direction.
			for (int j = i + 1; j < CardDataGroupGroup.Length; ++j)
			{
				CardInfo[] tgtCardInfoGroup	= CardInfoGroupGroup[j];
				CardCsvData[] tgtCardCsvGroup	= CardDataGroupGroup[j];

				if (tgtCardInfoGroup.Length == 0 && tgtCardCsvGroup.Length == 0) continue;

				for (int k = 0; k < cardCsvGroup.Length; ++k)
				{
					CardInfo cardInfo			= ((k < cardInfoGroup.Length) ? cardInfoGroup[k] : null);
					CardCsvData cardCsvData		= cardCsvGroup[k];

					int res = CardUtility.IsSameCardFromGroup(
						cardInfo, cardCsvData,
						tgtCardInfoGroup, tgtCardCsvGroup,
						false, srchType);
					if (res != (int)card_inve.CardCmpType.None)
					{
						return res;
					}
				}
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	//! CardInfo配列（グループ）の群の中に同じカードがあるかどうかを判定
	public static int IsSameCardFromGroups(CardInfo[][] CardInfoGroupGroup, int srchType, bool sameofs)
	{
		if (CardInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;

		// A null info group leaves its csv slot null, and a non-null group gets one csv record per
		// card.
		CardCsvData[][] CardDataGroupGroup = new CardCsvData[CardInfoGroupGroup.Length][];

		for (int i = 0; i < CardInfoGroupGroup.Length; ++i)
		{
			if (CardInfoGroupGroup[i] == null)
			{
				continue;
			}
			CardDataGroupGroup[i] = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray(CardInfoGroupGroup[i]);
		}
	
		return IsSameCardFromGroups(CardInfoGroupGroup, CardDataGroupGroup, srchType, sameofs);
	}

	/// <summary>
	/// Sphr version of IsSameCardFromGroup without srchType: only uniqid and same_sphrid are
	/// compared. Its logic matches IsSameSphereFromGroup.
	/// </summary>
	public static int IsSameSphrFromGroup(SphrInfo infoSphr, SphrCsvData dataSphr, SphrInfo[] tgtInfoGroup, SphrCsvData[] tgtDataGroup, bool sameofs)
	{
		if (tgtInfoGroup == null) return (int)card_inve.CardCmpType.None;
		if (tgtDataGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < tgtDataGroup.Length; ++i)
		{
			var tmpSphrInfo		= infoSphr;
			var tmpSphrData		= dataSphr;
			var tmpTgtSphrInfo	= ((i < tgtInfoGroup.Length) ? tgtInfoGroup[i] : null);
			var tmpTgtSphrData	= tgtDataGroup[i];

			int res = CardUtility.IsSameSphr(tmpSphrInfo, tmpSphrData, tmpTgtSphrInfo, tmpTgtSphrData, sameofs);
			if (res != (int)card_inve.CardCmpType.None)
			{
				return res;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	/// <summary>
	/// Buddy version of the group comparison. Iteration follows tgtDataGroup, and missing info
	/// entries are null.
	/// </summary>
	public static int IsSameBuddyFromGroup(BuddyInfo infoBuddy, BuddyCsvData dataBuddy, BuddyInfo[] tgtInfoGroup, BuddyCsvData[] tgtDataGroup, bool sameofs)
	{
		if (tgtInfoGroup == null) return (int)card_inve.CardCmpType.None;
		if (tgtDataGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < tgtDataGroup.Length; ++i)
		{
			var tmpBuddyInfo	= infoBuddy;
			var tmpBuddyData	= dataBuddy;
			var tmpTgtBuddyInfo	= ((i < tgtInfoGroup.Length) ? tgtInfoGroup[i] : null);
			var tmpTgtBuddyData	= tgtDataGroup[i];

			int res = CardUtility.IsSameBuddy(tmpBuddyInfo, tmpBuddyData, tmpTgtBuddyInfo, tmpTgtBuddyData, sameofs);
			if (res != (int)card_inve.CardCmpType.None)
			{
				return res;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	/// <summary>
	/// Applies the IsSameCard rule with a single key. The same uniqid gives SameOfs or None
	/// depending on sameofs; otherwise equal same_sphrid gives Same.
	/// </summary>
	public static int IsSameSphr(SphrInfo sphrInfo, SphrCsvData sphrData, SphrInfo tgtSphrInfo, SphrCsvData tgtSphrData, bool sameofs)
	{
		if (sphrData == null || tgtSphrData == null)
		{
			return (int)card_inve.CardCmpType.None;
		}
		if (sphrInfo != null && tgtSphrInfo != null && sphrInfo.uniqid == tgtSphrInfo.uniqid)
		{
			return (int)((sameofs == true) ? card_inve.CardCmpType.None : card_inve.CardCmpType.SameOfs);
		}

		if (sphrData.same_sphrid == tgtSphrData.same_sphrid)
		{
			return (int)card_inve.CardCmpType.Same;
		}

		return (int)card_inve.CardCmpType.None;
	}

	/// <summary>
	/// Resolves both csv records through SphrContainer by sphrid.
	/// </summary>
	public static int IsSameSphr(SphrInfo sphrInfo, SphrInfo tgtSphrInfo, bool sameofs)
	{
		if (sphrInfo == null || tgtSphrInfo == null)
		{
			return (int)card_inve.CardCmpType.None;
		}

		return IsSameSphr(sphrInfo, 
			TSingleton<SphrContainer>.Instance.getData(sphrInfo.sphrid),
			tgtSphrInfo, 
			TSingleton<SphrContainer>.Instance.getData(tgtSphrInfo.sphrid),
			sameofs);
	}

	//! SphrInfo配列（グループ）中に同じ球晶があるかどうかを判定
	public static int IsSameSphereFromGroup(SphrInfo sphrInfo, SphrCsvData sphrData, SphrInfo[] tgtSphrInfoGroup, SphrCsvData[] tgtDataGroup, bool sameofs)
	{
		if (tgtSphrInfoGroup == null) return (int)card_inve.CardCmpType.None;
		if (tgtDataGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < tgtDataGroup.Length; ++i)
		{
			SphrInfo tmpSphrInfo		= sphrInfo;
			SphrCsvData tmpSphrData		= sphrData;
			SphrInfo tmpTgtSphrInfo		= ((i < tgtSphrInfoGroup.Length) ? tgtSphrInfoGroup[i] : null);
			SphrCsvData tmpTgtSphrData	= tgtDataGroup[i];

			int res = CardUtility.IsSameSphr(tmpSphrInfo, tmpSphrData, tmpTgtSphrInfo, tmpTgtSphrData, sameofs);
			if (res != (int)card_inve.CardCmpType.None)
			{
				return res;
			}
		}

		return (int)card_inve.CardCmpType.None;
	}


	//! SphrInfo配列（グループ）の群の中に同じ球晶があるかどうかを判定
	public static int IsSameSphrFromGroups(SphrInfo[][] SphrInfoGroupGroup, SphrCsvData[][] SphrDataGroupGroup, bool sameofs)
	{
		// Applies the same two-pass scan as IsSameCardFromGroups to Sphr groups, comparing
		// same_sphrid.
		if (SphrInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;
		if (SphrDataGroupGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < SphrDataGroupGroup.Length; ++i)
		{
			SphrInfo[] sphrInfoGroup	= SphrInfoGroupGroup[i];
			SphrCsvData[] sphrCsvGroup	= SphrDataGroupGroup[i];

			if (sphrInfoGroup.Length == 0 && sphrCsvGroup.Length == 0) continue;

			if (sameofs == false) {
				for (int j = 0; j < sphrCsvGroup.Length - 1; ++j) {
					SphrInfo info	= ((j < sphrInfoGroup.Length) ? sphrInfoGroup[j] : null);
					SphrCsvData csv	= sphrCsvGroup[j];
					for (int k = j + 1; k < sphrCsvGroup.Length; ++k) {
						SphrInfo tgtInfo	= ((k < sphrInfoGroup.Length) ? sphrInfoGroup[k] : null);
						SphrCsvData tgtCsv	= sphrCsvGroup[k];

						int res = CardUtility.IsSameSphr(
							info,	 csv,
							tgtInfo, tgtCsv,
							false);
						if (res != (int)card_inve.CardCmpType.None) {
							return res;
						}
					}
				}
			}

			for (int j = i + 1; j < SphrDataGroupGroup.Length; ++j)
			{
				SphrInfo[] tgtSphrInfoGroup		= SphrInfoGroupGroup[j];
				SphrCsvData[] tgtSphrCsvGroup	= SphrDataGroupGroup[j];

				if (tgtSphrInfoGroup.Length == 0 && tgtSphrCsvGroup.Length == 0) continue;

				for (int k = 0; k < sphrCsvGroup.Length; ++k)
				{
					SphrInfo sphrInfo		= ((k < sphrInfoGroup.Length) ? sphrInfoGroup[k] : null);
					SphrCsvData sphrCsvData	= sphrCsvGroup[k];

					int res = CardUtility.IsSameSphereFromGroup(
						sphrInfo, sphrCsvData,
						tgtSphrInfoGroup, tgtSphrCsvGroup,
						false);
					if (res != (int)card_inve.CardCmpType.None)
					{
						return res;
					}
				}
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	//! SphrInfo配列（グループ）の群の中に同じ球晶があるかどうかを判定
	public static int IsSameSphrFromGroups(SphrInfo[][] SphrInfoGroupGroup, bool sameofs)
	{
		if (SphrInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;

		SphrCsvData[][] SphrDataGroupGroup = new SphrCsvData[SphrInfoGroupGroup.Length][];

		for (int i = 0; i < SphrInfoGroupGroup.Length; ++i)
		{
			if (SphrInfoGroupGroup[i] == null)
			{
				continue;
			}
			SphrDataGroupGroup[i] = TSingleton<SphrContainer>.Instance.getSphrCsvDataArray(SphrInfoGroupGroup[i]);
		}
	
		return IsSameSphrFromGroups(SphrInfoGroupGroup, SphrDataGroupGroup, sameofs);
	}

	//! BuddyInfo配列（グループ）の群の中に同じ相棒があるかどうかを判定
	public static int IsSameBuddyFromGroups(BuddyInfo[][] BuddyInfoGroupGroup, bool sameofs)
	{
		// Resolves a csv array for each group through BuddyDataContainer, leaving null groups'
		// slots null, and then runs the two-pass scan.
		if (BuddyInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;
		
		BuddyCsvData[][] BuddyDataGroupGroup = new BuddyCsvData[BuddyInfoGroupGroup.Length][];
		
		for (int i = 0; i < BuddyInfoGroupGroup.Length; ++i)
		{
			if (BuddyInfoGroupGroup[i] == null)
			{
				continue;
			}
			BuddyDataGroupGroup[i] = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvDataArray(BuddyInfoGroupGroup[i]);
		}
		
		return IsSameBuddyFromGroups(BuddyInfoGroupGroup, BuddyDataGroupGroup, sameofs);
	}

	/// <summary>
	/// Same two-pass duplicate scan as IsSameCardFromGroups, using IsSameBuddy to compare
	/// same_cardid.
	/// </summary>
	public static int IsSameBuddyFromGroups(BuddyInfo[][] BuddyInfoGroupGroup, BuddyCsvData[][] BuddyDataGroupGroup, bool sameofs)
	{
		if (BuddyInfoGroupGroup == null) return (int)card_inve.CardCmpType.None;
		if (BuddyDataGroupGroup == null) return (int)card_inve.CardCmpType.None;

		for (int i = 0; i < BuddyDataGroupGroup.Length; ++i)
		{
			BuddyInfo[] buddyInfoGroup	= BuddyInfoGroupGroup[i];
			BuddyCsvData[] buddyCsvGroup	= BuddyDataGroupGroup[i];

			if (buddyInfoGroup.Length == 0 && buddyCsvGroup.Length == 0) continue;

			if (sameofs == false) {
				for (int j = 0; j < buddyCsvGroup.Length - 1; ++j) {
					BuddyInfo info	= ((j < buddyInfoGroup.Length) ? buddyInfoGroup[j] : null);
					BuddyCsvData csv	= buddyCsvGroup[j];
					for (int k = j + 1; k < buddyCsvGroup.Length; ++k) {
						BuddyInfo tgtInfo	= ((k < buddyInfoGroup.Length) ? buddyInfoGroup[k] : null);
						BuddyCsvData tgtCsv	= buddyCsvGroup[k];

						int res = CardUtility.IsSameBuddy(
							info,	 csv,
							tgtInfo, tgtCsv,
							false);
						if (res != (int)card_inve.CardCmpType.None) {
							return res;
						}
					}
				}
			}

			for (int j = i + 1; j < BuddyDataGroupGroup.Length; ++j)
			{
				BuddyInfo[] tgtBuddyInfoGroup	= BuddyInfoGroupGroup[j];
				BuddyCsvData[] tgtBuddyCsvGroup	= BuddyDataGroupGroup[j];

				if (tgtBuddyInfoGroup.Length == 0 && tgtBuddyCsvGroup.Length == 0) continue;

				for (int k = 0; k < buddyCsvGroup.Length; ++k)
				{
					BuddyInfo buddyInfo			= ((k < buddyInfoGroup.Length) ? buddyInfoGroup[k] : null);
					BuddyCsvData buddyCsvData	= buddyCsvGroup[k];

					int res = CardUtility.IsSameBuddyFromGroup(
						buddyInfo, buddyCsvData,
						tgtBuddyInfoGroup, tgtBuddyCsvGroup,
						false);
					if (res != (int)card_inve.CardCmpType.None)
					{
						return res;
					}
				}
			}
		}

		return (int)card_inve.CardCmpType.None;
	}

	/// <summary>
	/// Buddy comparison: the same uniqid gives SameOfs or None depending on sameofs, otherwise
	/// equal same_cardid from buddy csv gives Same. Missing csv data gives None.
	/// </summary>
	public static int IsSameBuddy(BuddyInfo buddyInfo, BuddyCsvData buddyData, BuddyInfo tgtBuddyInfo, BuddyCsvData tgtBuddyData, bool sameofs)
	{
		if (buddyData == null || tgtBuddyData == null)
		{
			return (int)card_inve.CardCmpType.None;
		}
		if (buddyInfo != null && tgtBuddyInfo != null && buddyInfo.uniqid == tgtBuddyInfo.uniqid)
		{
			return (int)((sameofs == true) ? card_inve.CardCmpType.None : card_inve.CardCmpType.SameOfs);
		}
		
		if (buddyData.same_cardid == tgtBuddyData.same_cardid) {
			return (int)card_inve.CardCmpType.Same;
		}
		
		return (int)card_inve.CardCmpType.None;
	}
	
	public static int IsSameBuddy(BuddyInfo buddyInfo, BuddyInfo tgtBuddyInfo, bool sameofs)
	{
		if (buddyInfo == null || tgtBuddyInfo == null)
		{
			return (int)card_inve.CardCmpType.None;
		}
		
		return IsSameBuddy(buddyInfo, 
			TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddyInfo.buddyid),
			tgtBuddyInfo, 
			TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(tgtBuddyInfo.buddyid),
			sameofs);
	}

	//! パラメータ計算
	private static void _GetCardParam(CardCsvData cardData, ref int[] retParam, int paramScale, int cardCalcType)
	{
		// cardCalcType 1 runs each stat through the leader calculation on its own. Type 2 runs all
		// four stats through the support calculation scaled by paramScale. Any other value leaves
		// retParam as given.
		switch (cardCalcType)
		{
		// リーダー
		case 1:
			{
				for (int i = 0; i < retParam.Length; i++)
				{
					retParam[i] = TSingleton<battle.BattlePluginMgr>.Instance.LeaderCardParamCalc(retParam[i]);
				}
				break;
			}
		// サポート
		case 2:
			{
				// The support calculation reads the packed input and writes its output into
				// finalParam, which is then copied back into retParam in PARAM order.
				battle.CardParamCalcResultData supportCalcResult = new battle.CardParamCalcResultData();
				battle.CardParamCalcResultData finalParam = new battle.CardParamCalcResultData();
				supportCalcResult.hp = retParam[0];
				supportCalcResult.atkp = retParam[1];
				supportCalcResult.intp = retParam[2];
				supportCalcResult.mndp = retParam[3];
				TSingleton<battle.BattlePluginMgr>.Instance.SupportCardParamCalc(cardData, ref supportCalcResult, paramScale, ref finalParam);
				retParam[0] = finalParam.hp;
				retParam[1] = finalParam.atkp;
				retParam[2] = finalParam.intp;
				retParam[3] = finalParam.mndp;
				break;
			}
		}
	}

	/// <summary>
	/// Starts from the stats stored on the owned card and applies the leader or support adjustment.
	/// Returns four zeros when the card or its csv record is missing. paramScale is
	/// getLovePer(love) truncated to int.
	/// </summary>
	public static int[] GetCardParam(CardInfo cardInfo, int cardCalcType)
	{
		int[] ret = new int[4];
		if (cardInfo == null) {
			return ret;
		}

		CardCsvData cardData = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardInfo.cardid);
		if (cardData == null) {
			return ret;
		}

		int paramScale = (int)cardData.getLovePer(cardInfo.love);

		ret[0] = cardInfo.hp;
		ret[1] = cardInfo.atkp;
		ret[2] = cardInfo.intp;
		ret[3] = cardInfo.mndp;

		_GetCardParam(cardData, ref ret, paramScale, cardCalcType);

		return ret;
	}

	/// <summary>
	/// Computes stats from csv data instead of an owned card. When bit 0 of GameMgr.PlayFlags is
	/// set, the csv initial stats form the base and lv, love and limitBreak do not affect it;
	/// otherwise BattlePluginMgr derives the base from all three. love still feeds paramScale for
	/// the support adjustment.
	/// </summary>
	public static int[] GetCardParam(CardCsvData cardData, int lv, int love, int limitBreak, int cardCalcType)
	{
		int[] ret = new int[4];
		if (cardData == null) {
			return ret;
		}

		int paramScale = (int)cardData.getLovePer(love);

		if (((TSingleton<GameMgr>.Instance.PlayFlags & 1L) != 0))
		{
			ret[0] = cardData.param_init.hp;
			ret[1] = cardData.param_init.atkp;
			ret[2] = cardData.param_init.intp;
			ret[3] = cardData.param_init.mndp;
		}
		else
		{
			battle.CardParamCalcResultData calcedCardParam = new battle.CardParamCalcResultData();
			TSingleton<battle.BattlePluginMgr>.Instance.CardParamCalc(cardData, lv, love, limitBreak, ref calcedCardParam);
			ret[0] = calcedCardParam.hp;
			ret[1] = calcedCardParam.atkp;
			ret[2] = calcedCardParam.intp;
			ret[3] = calcedCardParam.mndp;
		}

		_GetCardParam(cardData, ref ret, paramScale, cardCalcType);

		return ret;
	}

	/// <summary>
	/// Love gained is the item's value times count, and 0 for a null item or one that is not a
	/// love-up item. Example: value 5 and count 3 give 15.
	/// </summary>
	public static int calcAddLove(ItemCsvData itemdata, int count)
	{
		if(itemdata == null) {
			return 0;
		}
		if (itemdata.IsLoveUpItem() == false) {
			return 0;
		}
		
		return itemdata.value * count;
	}

	//! 加算する親密度を取得する
	public static int calcAddLove(int itemid, int count)
	{
		// Returns 0 when the item container is missing. Otherwise it forwards the looked-up
		// record, which may be null, to the record overload.
		if(TSingleton<ItemDataContainer>.Instance == null) {
			return 0;
		}

		return calcAddLove(TSingleton<ItemDataContainer>.Instance.getItemCsvData(itemid), count);
	}

	//! 有効なサポートスキルがあるか
	public static int getActiveSupportSkill(BATTLE5_MEMBER_TYPE side, CardCsvData card_data, int eff_rank)
	{
		// Returns -1 when any of these is missing: the card, its love-based support skill, the
		// skill container, the skill record, an extend index for side, or the role record. Returns
		// 1 if any role is neither NULL nor NONE, and 0 when every role is NULL, NONE or a null
		// entry.
		if (card_data == null) {
			return -1;
		}

		int support_id = GetSupportSkillIDForLove(card_data, eff_rank);
		if (support_id == 0) {
			return -1;
		}

		if (TSingleton<SkillDataContainer>.Instance == null) {
			return -1;
		}

		SkillCsvData skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(support_id);
		if (skill_data == null) {
			return -1;
		}

		// The extend index chosen for side selects which extends entry supplies the role id.
		int extend_index = TSingleton<battle.BattlePluginMgr>.Instance.GetSkillExtendIndex(side, skill_data);
		if (extend_index < 0) {
			return -1;
		}

		SkillRoleCsvData role_csv = TSingleton<SkillDataContainer>.Instance.getPlayerSkillRoleCsvData(skill_data.extends[extend_index].roleid);
		if (role_csv == null) {
			return -1;
		}

		for (int i = 0; i != role_csv.roles.Length; i++) {
			SkillRoleCsvData.ROLE role_data = role_csv.roles[i];
			if (role_data == null) {
				continue;
			}

			switch ((int)role_data.role) {
			case (int)SKILL_ROLE.NULL:
			case (int)SKILL_ROLE.NONE:
				break;
			default:
				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Builds a bit mask with one bit per single attribute. A single attribute sets bit (int)attr,
	/// and a compound attribute ORs the bits of its two parts. The final shift then moves
	/// everything down by one. Example: an attribute with enum value 1 gives 1 &lt;&lt; 1 = 2,
	/// shifted down to 1. Values not listed give 0.
	/// </summary>
	static public int toAttrBit(ATTR attr)
	{
		int ret = 0;
		switch (attr)
		{
	// 単属性
	case ATTR.FIRE:
	case ATTR.ICE:
	case ATTR.WIND:
	case ATTR.LIGHT:
	case ATTR.DARK:
		ret = 1 << (int)attr;
		break;

	// 複合属性
	case ATTR.FIRE_ICE:
		ret = (1 << (int)ATTR.FIRE) | (1 << (int)ATTR.ICE);
		break;

	case ATTR.FIRE_WIND:
		ret = (1 << (int)ATTR.FIRE) | (1 << (int)ATTR.WIND);
		break;
	case ATTR.FIRE_LIGHT:
		ret = (1 << (int)ATTR.FIRE) | (1 << (int)ATTR.LIGHT);
		break;
	case ATTR.FIRE_DARK:
		ret = (1 << (int)ATTR.FIRE) | (1 << (int)ATTR.DARK);
		break;

	case ATTR.ICE_WIND:
		ret = (1 << (int)ATTR.ICE) | (1 << (int)ATTR.WIND);
		break;
	case ATTR.ICE_LIGHT:
		ret = (1 << (int)ATTR.ICE) | (1 << (int)ATTR.LIGHT);
		break;
	case ATTR.ICE_DARK:
		ret = (1 << (int)ATTR.ICE) | (1 << (int)ATTR.DARK);
		break;

	case ATTR.WIND_LIGHT:
		ret = (1 << (int)ATTR.WIND) | (1 << (int)ATTR.LIGHT);
		break;
	case ATTR.WIND_DARK:
		ret = (1 << (int)ATTR.WIND) | (1 << (int)ATTR.DARK);
		break;

	case ATTR.LIGHT_DARK:
		ret = (1 << (int)ATTR.LIGHT) | (1 << (int)ATTR.DARK);
		break;
		}
		ret >>= 1;

		return ret;
	}

	//! プロフィールリストを取得
	public static List<string> GetProfileList(CardInfo[] card_infos)
	{
		// Returns null for null input. Otherwise it returns the distinct, non-empty group names
		// from every card's valid profile groups, in descending order by string.Compare. Each card
		// must have a csv record.
		if (card_infos == null)
		{
			return (null);
		}

		List<string> label_list = new List<string>();
		for (int i = 0, loopEnd = card_infos.Length; i < loopEnd; ++i)
		{
			CardInfo card_info = card_infos[i];
			CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(card_info.cardid);
			int[] group_ids = card_data.profile.GetValidGroupIDs();
			for (int j = 0, loopEnd2 = group_ids.Length; j < loopEnd2; ++j)
			{
				CardGroupCsvData data = TSingleton<CardGroupDataContainer>.Instance.getGroupCsvData(group_ids[j]);

				if (data == null)
				{
					continue;
				}

				if (string.IsNullOrEmpty(data.name))
				{
					continue;
				}

				// Insertion sort step: the name goes before the first entry it compares greater
				// than, and an equal entry stops the scan with no insert. Example: list [c, a] and
				// name b: b<c moves on, then b>a inserts at 1, giving [c, b, a].
				int l = 0;
				for (int loopCnt = label_list.Count; l < loopCnt; ++l)
				{
					int compareResult = string.Compare(data.name, label_list[l]);
					if (compareResult == 0) {
						break;
					}

					if (compareResult > 0)
					{
						label_list.Insert(l, data.name);
						break;
					}
				}

				// l reaches Count only when no entry was equal or smaller, so the name goes at the
				// end. After an insert or an equal match, l stays below Count.
				if (l == label_list.Count)
				{
					label_list.Add(data.name);
				}
			}
		}

		return (label_list);
	}

	/// <summary>
	/// Returns the attribute listed as the weakness of attr. Single attributes follow
	/// FIRE→ICE→WIND→FIRE, while LIGHT and DARK map to each other. Each compound attribute maps to
	/// the compound listed in its case, and anything else gives NULL.
	/// </summary>
	public static ATTR getWeaknessAttr(ATTR attr)
	{
		switch (attr)
		{
			case ATTR.FIRE:
			{
				return (ATTR.ICE);
			}
			case ATTR.ICE:
			{
				return (ATTR.WIND);
			}
			case ATTR.WIND:
			{
				return (ATTR.FIRE);
			}
			case ATTR.DARK:
			{
				return (ATTR.LIGHT);
			}
			case ATTR.LIGHT:
			{
				return (ATTR.DARK);
			}
			case ATTR.FIRE_ICE:
			{
				return (ATTR.ICE_WIND);
			}
			case ATTR.ICE_WIND:
			{
				return (ATTR.FIRE_WIND);
			}
			case ATTR.FIRE_WIND:
			{
				return (ATTR.FIRE_ICE);
			}
			case ATTR.FIRE_DARK:
			{
				return (ATTR.ICE_LIGHT);
			}
			case ATTR.FIRE_LIGHT:
			{
				return (ATTR.ICE_DARK);
			}
			case ATTR.ICE_DARK:
			{
				return (ATTR.WIND_LIGHT);
			}
			case ATTR.ICE_LIGHT:
			{
				return (ATTR.ICE_DARK);
			}
			case ATTR.WIND_DARK:
			{
				return (ATTR.WIND_LIGHT);
			}
			case ATTR.WIND_LIGHT:
			{
				return (ATTR.WIND_DARK);
			}
			case ATTR.LIGHT_DARK:
			{
				return (ATTR.LIGHT_DARK);
			}
			// 上記以外
			default:
			{
				return (ATTR.NULL);
			}
		}
	}
}
