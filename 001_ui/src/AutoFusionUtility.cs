/*
 * Extension helpers on the auto fusion and auto love-up results, which the result executor uses to
 * decide whether anything reached a max and which cards to list. Each check looks only at the
 * first entry of a card's exp_up, fame_up or love_up array, and skips cards where that array is
 * null or empty.
 */
using System.Collections.Generic;
using proto;

public static class AutoFusionUtility
{
	/// <summary>
	/// Returns true as soon as one card's first exp_up entry has a nonzero is_lv_max; an empty card
	/// array gives false.
	/// </summary>
	public static bool hasLvMaxCard(this AutoFusionResultInfo self)
	{
		FusionResultCardInfo[] card = self.card;
		foreach (FusionResultCardInfo fusionResultCardInfo in card)
		{
			if (Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.exp_up))
			{
				continue;
			}
			if (fusionResultCardInfo.exp_up[0].is_lv_max != 0)
			{
				return true;
			}
		}
		return false;
	}

	public static bool hasFameMaxCard(this AutoFusionResultInfo self)
	{
		FusionResultCardInfo[] card = self.card;
		foreach (FusionResultCardInfo fusionResultCardInfo in card)
		{
			if (Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.fame_up))
			{
				continue;
			}
			if (fusionResultCardInfo.fame_up[0].is_fame_max != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Without is_max_only, the card array itself is returned, not a copy. Otherwise a new array
	/// holds the cards with a level-max or fame-max flag, in their original order; it may be empty.
	/// </summary>
	public static FusionResultCardInfo[] GetFusionResultCardInfo(this AutoFusionResultInfo self, bool is_max_only)
	{
		if (!is_max_only)
		{
			return self.card;
		}
		List<FusionResultCardInfo> list = new List<FusionResultCardInfo>();
		FusionResultCardInfo[] card = self.card;
		foreach (FusionResultCardInfo fusionResultCardInfo in card)
		{
			if ((!Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.exp_up) && fusionResultCardInfo.exp_up[0].is_lv_max != 0) || (!Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.fame_up) && fusionResultCardInfo.fame_up[0].is_fame_max != 0))
			{
				list.Add(fusionResultCardInfo);
			}
		}
		return list.ToArray();
	}

	public static bool hasLoveMaxCard(this AutoLoveupResultInfo self)
	{
		CardLoveupResultInfo[] card = self.card;
		foreach (CardLoveupResultInfo cardLoveupResultInfo in card)
		{
			if (Utility.ArrayUtility.isNullOrEmpty(cardLoveupResultInfo.love_up))
			{
				continue;
			}
			if (cardLoveupResultInfo.love_up[0].is_max != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same pattern as GetFusionResultCardInfo, keeping the cards whose first love_up entry has
	/// is_max set.
	/// </summary>
	public static CardLoveupResultInfo[] GetCardLoveupResultInfo(this AutoLoveupResultInfo self, bool is_max_only)
	{
		if (!is_max_only)
		{
			return self.card;
		}
		List<CardLoveupResultInfo> list = new List<CardLoveupResultInfo>();
		CardLoveupResultInfo[] card = self.card;
		foreach (CardLoveupResultInfo cardLoveupResultInfo in card)
		{
			if (!Utility.ArrayUtility.isNullOrEmpty(cardLoveupResultInfo.love_up) && cardLoveupResultInfo.love_up[0].is_max != 0)
			{
				list.Add(cardLoveupResultInfo);
			}
		}
		return list.ToArray();
	}
}
