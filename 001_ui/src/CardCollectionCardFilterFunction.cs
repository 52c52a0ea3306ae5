/*
 * Filters entries for the card collection view, working only from each card's csv data, so
 * card_info is never read. The shared stage order (preFilter, spFilter, cmnFilter, first non-FIT
 * result wins) applies here. preFilter always passes, spFilter applies the flag-driven evolution
 * and limit-break checks, and cmnFilter applies the group, plus-rarity and sex choices.
 */
using card_filtersort;

public class CardCollectionCardFilterFunction : CardFilterFunctionBase
{
	protected override FILTER_RESULT filter(CardFilterSortData data)
	{
		// Without a csv row none of the stages could run, so such entries are dropped up front.
		if (data.card_csvdata == null)
		{
			return FILTER_RESULT.EXCEPT;
		}

		FILTER_RESULT result;

		if ((result = preFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		if ((result = spFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		if ((result = cmnFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT preFilter(CardFilterSortData data)
	{
		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT spFilter(CardFilterSortData data)
	{
		// 成長限界解放可能属性
		if (Global.bit_and_long(paramter, 26) && !CardUtility.IsEvolutionType(data.card_csvdata.id, EVOLUTION_TYPE.GOD))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 神域覚醒の素材
		if (Global.bit_and_long(paramter, 28) && !TSingleton<CardEvoDataContainer>.instance.isGodMaterial(data.card_csvdata.id))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 超限突破可能属性
		if (Global.bit_and_long(paramter, 30))
		{
			// A card counts as limit-breakable when its rarity is 7, its limit_count is above
			// zero, or its base card id is a limit-break type. For example, rarity 5 with
			// limit_count 0 and a plain base type goes on to the evolution check below.
			bool is_limit_break = data.card_csvdata.rarity == 7 || data.card_csvdata.limit_count > 0 || CardUtility.IsLimitBreakCardType(data.card_csvdata.base_cardid);

			if (!is_limit_break)
			{
				// それ以外のカードは、超限進化先のIDもチェックする
				if (!CardUtility.IsEvolutionState(data.card_csvdata.base_cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL))
				{
					// Both last evolution ids of the base card are looked up, first with false and
					// then with true as the first flag, and either one being a limit-break type is
					// enough.
					int last_id = CardUtility.GetLastEvolutionCardID(data.card_csvdata.base_cardid, false, true);
					int last_id_ex = CardUtility.GetLastEvolutionCardID(data.card_csvdata.base_cardid, true, true);
					is_limit_break = CardUtility.IsLimitBreakCardType(last_id) || CardUtility.IsLimitBreakCardType(last_id_ex);
				}
			}

			if (!is_limit_break)
			{
				return FILTER_RESULT.EXCEPT;
			}
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT cmnFilter(CardFilterSortData data)
	{
		// グループ別絞り込み（フィルタリング項目）
		FILTER_RESULT result = filterGroup(data.card_csvdata.profile.GetValidGroupIDs());
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容が＋別か？
		result = filterRarityPlus(data.card_csvdata.rarity_plus);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 性別絞り込み（フィルタリング項目）
		result = filterSex((int)data.card_csvdata.profile.sex);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		return FILTER_RESULT.FIT;
	}
}
