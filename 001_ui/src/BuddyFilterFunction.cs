/*
 * Decides whether one buddy entry stays in a filtered list, returning FIT to keep it or another
 * FILTER_RESULT that says why not. filter runs preFilter, spFilter and cmnFilter in that order and
 * stops at the first non-FIT answer, so an earlier stage's result wins over a later one.
 */
using card_filtersort;
using card_inve;
using fusion;
using proto;

public class BuddyFilterFunction : CardFilterFunctionBase
{
	protected override FILTER_RESULT filter(CardFilterSortData data)
	{
		// Both null checks run before any stage, because the stages read buddy_info without
		// checking it.
		if (data.buddy_info == null)
		{
			return FILTER_RESULT.EXCEPT;
		}
		if (data.buddy_skill_csvdata == null)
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
		if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.EvoMaterialSelect) && CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
		{
			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.instance;
			// This check applies only while a base is chosen (a pool with a nonzero
			// EvoBaseUniqueID); otherwise every buddy passes this stage.
			if (pool != null && pool.EvoBaseUniqueID != 0L)
			{
				// 融合対象自身は融合素材にできない
				if (pool.IsBuddy)
				{
					if (data.buddy_info.uniqid == pool.EvoBaseUniqueID)
					{
						return FILTER_RESULT.EXCEPT;
					}

					// The base buddy's csv row is found through its buddyid, and a candidate
					// passes only when its same_cardid matches: with base same_cardid 5, a
					// candidate with 5 is kept and one with 6 is excluded.
					int id = TSingleton<CardMgr>.instance.GetBuddyInfo(pool.EvoBaseUniqueID).buddyid;
					BuddyCsvData base_csvdata = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(id);

					if (data.buddy_csvdata.same_cardid != base_csvdata.same_cardid)
					{
						return FILTER_RESULT.EXCEPT;
					}
				}
				// 融合対象が選択状態になっていない
				else
				{
					return FILTER_RESULT.EXCEPT;
				}
			}
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT spFilter(CardFilterSortData data)
	{
		var settings = TSingleton<CardInventorySettings>.instance;

		// バディデッキに設定中
		if (Global.bit_and_long(paramter, 19) && settings.nowEditingDeckInfo != null && DeckUtility.IsUseBuddyFromBuddyDeck(data.buddy_info.uniqid, settings.nowEditingDeckInfo))
		{
			return FILTER_RESULT.DECK;
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT cmnFilter(CardFilterSortData data)
	{
		// 内容がLv上限になっているか
		FILTER_RESULT result = filterLvMax(data.buddy_info.lv, data.buddy_csvdata.lv_max);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容がロックか
		result = filterLock(data.buddy_info.is_lock);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		return FILTER_RESULT.FIT;
	}
}
