/*
 * Static checks on deck contents: duplicate detection over card ids or their shared character id
 * from the card CSV data, full-deck and rental-deck completeness, a field-by-field DeckInfo
 * comparison, and sphere validation. Null card entries and zero unique ids are treated as empty
 * slots and skipped. The array-level checks reuse HasCardOfAll for each deck they select.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using proto;

public static class DeckChecker
{
	/// <summary>
	/// Returns true when a card id repeats among the non-null entries; for example, ids {5,5,7}
	/// give 3 in total against 2 distinct.
	/// </summary>
	public static bool IsSameCardIDInCards(CardInfo[] cards) {
		CardInfo[] valid = cards.Where(a => a != null).ToArray();
		int total = valid.Length;
		int distinct = valid.Select(f => f.cardid).Distinct().Count();
		if (total != distinct) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like the id check, but compares each card's same_cardid from the card CSV data, so different
	/// cards that share one character still count as a duplicate.
	/// </summary>
	public static bool IsCharaCardIDInCards(CardInfo[] cards) {
		CardInfo[] valid = cards.Where(a => a != null).ToArray();
		int total = valid.Length;
		int distinct = valid.Select(a => TSingleton<CardDataContainer>.instance.getCardCsvData(a.cardid).same_cardid).Distinct().Count();
		if (total != distinct) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True if any non-null card maps to the given value through its same_cardid.
	/// </summary>
	public static bool IsCharaCardIDFromCharaID(CardInfo[] cards, int charaId) {
		int char_id = charaId;
		CardInfo[] valid = cards.Where(a => a != null).ToArray();
		return valid.Any(a => TSingleton<CardDataContainer>.instance.getCardCsvData(a.cardid).same_cardid == char_id);
	}
	
	/// <summary>
	/// A slot holding 0 is empty, and the deck counts as full only when its non-zero ids reach
	/// Const.DECK_CARD_MAX.
	/// </summary>
	public static bool HasCardOfAll(DeckInfo deck) {
		long[] ids = deck.card_uniqid.Where(id => id != 0).ToArray();
		if (ids.Length < Const.DECK_CARD_MAX) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only decks with a non-zero is_active are checked, so an empty array or one with no active
	/// deck yields true.
	/// </summary>
	public static bool HasCardOfAllArray(DeckInfo[] a) {
		foreach (DeckInfo deck in a.Where(d => d.is_active != 0)) {
			if (!HasCardOfAll(deck)) {
				return false;
			}
		}
		return true;
	}

	public static bool IsCorrectRentalDeck(DeckInfo[] decks) {
		foreach (DeckInfo deck in decks.Where(d => d.is_rental != 0)) {
			if (!HasCardOfAll(deck)) {
				return false;
			}
		}
		return true;
	}

	public static bool IsCorrectRentalBuddyDeck(DeckInfo[] a) {
		foreach (DeckInfo deck in a.Where(d => d.is_rental != 0)) {
			
			if (TSingleton<GameMgr>.instance == null) {
				return false;
			}
			List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> d = TSingleton<GameMgr>.instance.IsBurstArthurChecks();
			// arthur_type is 1-based, so type 1 reads entry 0 of the burst list; a rental deck
			// fails when its type is flagged there and its first buddy slot is empty.
			if (d[deck.arthur_type-1].item2 == true && (deck.buddy_uniqid[0] == 0)) {
				return false;
			}
		}
		return true;
	}

	public static bool IsEqualDeckInfo(DeckInfo a, DeckInfo other) {
		if (a.arthur_type != other.arthur_type) {
			return false;
		}
		if (a.idx != other.idx) {
			return false;
		}
		if (a.job_type != other.job_type) {
			return false;
		}
		if (a.leader_card_idx != other.leader_card_idx) {
			return false;
		}
		// Null arrays match only when both are null; otherwise the lengths and each element must
		// match.
		if (a.card_uniqid == null || other.card_uniqid == null) {
			if (a.card_uniqid != other.card_uniqid) {
				return false;
			}
		} else {
			if (a.card_uniqid.Length != other.card_uniqid.Length) {
				return false;
			}
			for (int i = 0; i < a.card_uniqid.Length; i++) {
				if (a.card_uniqid[i] != other.card_uniqid[i]) {
					return false;
				}
			}
		}
		if (a.support_card_uniqid == null || other.support_card_uniqid == null) {
			if (a.support_card_uniqid != other.support_card_uniqid) {
				return false;
			}
		} else {
			if (a.support_card_uniqid.Length != other.support_card_uniqid.Length) {
				return false;
			}
			for (int i = 0; i < a.support_card_uniqid.Length; i++) {
				if (a.support_card_uniqid[i] != other.support_card_uniqid[i]) {
					return false;
				}
			}
		}
		if (a.sphr_uniqid == null || other.sphr_uniqid == null) {
			if (a.sphr_uniqid != other.sphr_uniqid) {
				return false;
			}
		} else {
			if (a.sphr_uniqid.Length != other.sphr_uniqid.Length) {
				return false;
			}
			for (int i = 0; i < a.sphr_uniqid.Length; i++) {
				if (a.sphr_uniqid[i] != other.sphr_uniqid[i]) {
					return false;
				}
			}
		}
		if (a.buddy_uniqid == null || other.buddy_uniqid == null) {
			if (a.buddy_uniqid != other.buddy_uniqid) {
				return false;
			}
		} else {
			if (a.buddy_uniqid.Length != other.buddy_uniqid.Length) {
				return false;
			}
			for (int i = 0; i < a.buddy_uniqid.Length; i++) {
				if (a.buddy_uniqid[i] != other.buddy_uniqid[i]) {
					return false;
				}
			}
		}
		if (a.name != other.name) {
			return false;
		}
		if (a.is_active != other.is_active) {
			return false;
		}
		if (a.is_rental != other.is_rental) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns 0 for a null array, -2 as soon as a sphere's data has a count of 0 or less, -3 when
	/// two spheres share a same_sphrid, and 1 otherwise, including when every slot is empty.
	/// </summary>
	public static int IsSphereDeckCompatible(SphrInfo[] a) {
		if (a == null) {
			return 0;
		}
		List<SphrCsvData> b = new List<SphrCsvData>();
		for (int i = 0; i < a.Length; i++) {
			SphrInfo info = a[i];
			if (info == null || info.uniqid == 0 || info.sphrid == 0) {
				continue;
			}
			SphrCsvData data = TSingleton<SphrContainer>.instance.getData(info.sphrid);
			if (data.count <= 0) {
				return -2;
			}
			
			b.Add(data);
		}
		int distinct = b.Select(s => s.same_sphrid).Distinct().Count();
		if (b.Count != distinct) {
			return -3;
		}
		return 1;
	}

	public static bool IsBuddyDeckThereLeader(DeckInfo a) {
		if (a.buddy_uniqid[0] == 0) {
			return false;
		}
		return true;
	}
}
