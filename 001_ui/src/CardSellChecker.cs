/*
 * Checks a card selection for emptiness and for locked cards, and builds caution text from a list
 * of warning types.
 */
using System.Collections.Generic;
using System.Linq;

public static class CardSellChecker
{
	/// <summary>
	/// Reads Length directly, so a null list throws rather than counting as empty.
	/// </summary>
	public static bool IsEmptyCards(long[] uniqidList)
	{
		if (uniqidList.Length == 0)
			return true;

		return false;
	}

	/// <summary>
	/// Ids of 0 and ids with no card info are skipped; the first card whose is_lock is nonzero
	/// returns true.
	/// </summary>
	public static bool IsLockInCards(long[] uniqidList)
	{
		foreach (long uniqid in uniqidList)
		{
			if (uniqid == 0)
				continue;

			proto.CardInfo ci = CardUtility.GetCardInfoFromID(uniqid, 0);
			if (ci == null)
				continue;
			if (ci.is_lock != 0)
				return true;
		}

		return false;
	}

	public static string CreateCautionText(List<card.WarningType> warningList)
	{
		// Strings are appended in this fixed order whatever the list's order, a warning listed
		// twice adds its text once, and an empty list gives an empty string.
		string text =  string.Empty;
		
		if (warningList.Contains(card.WarningType.ExistSR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 1));
		if (warningList.Contains(card.WarningType.ExistUR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 2));
		if (warningList.Contains(card.WarningType.ExistMR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 3));
		if (warningList.Contains(card.WarningType.ExistMMR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 4));
		if (warningList.Contains(card.WarningType.ExistSphereR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 0));
		if (warningList.Contains(card.WarningType.ExistSphereMR))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 1));
		if (warningList.Contains(card.WarningType.Level))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 0));
		if (warningList.Contains(card.WarningType.LimitCount))
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 2, 0));

		return text;
	}
}
