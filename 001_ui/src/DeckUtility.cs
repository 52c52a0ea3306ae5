/*
 * Static helpers for player decks held as proto.DeckInfo records, where each slot stores an owned
 * item's unique id and 0 marks an empty slot. Callers build and deep-copy decks, test whether
 * slots are empty or hold an item, and check placements against duplicate rules and unlocked slot
 * counts. Ids are resolved through the CardMgr singleton and the CSV data containers, and the
 * resulting pairs are handed to CardUtility comparisons. Validation returns int codes: 1 or 2 to
 * accept, 0 for missing input, and negatives for specific failures. Other methods sum stats, rate
 * decks, fill recommended slots, and open error windows; only the static isOpenWindow flag is
 * state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;

//=====================================================================
//! ゲーム用	静的なユーティリティ
//=====================================================================
public static class DeckUtility
{
	// アーサー一致のスキル補正
	const int ArthurTypeMatchBonus = 100;

	//! エラーウィンドウを表示中かどうか
	static bool isOpenWindow = false;

	//! 新規デッキ情報を作成する
	public static DeckInfo CreateNewDeckInfo(ARTHUR_TYPE arthur, int deckIndex)
	{
		// Every slot array is allocated at its Const size and zero-filled, so each IsEmpty* helper
		// reports the new deck as empty. job_type receives the same value as arthur_type, and
		// leader_card_idx keeps its default.
		proto.DeckInfo res = new proto.DeckInfo();

		res.arthur_type = (sbyte)arthur;
		res.idx = (sbyte)deckIndex;
		res.job_type = (sbyte)arthur;
		res.card_uniqid = new long[Const.DECK_CARD_MAX];
		res.support_card_uniqid = new long[Const.SUPPORT_DECK_CARD_MAX];
		res.sphr_uniqid = new long[Const.DECK_SPHR_MAX];
		res.buddy_uniqid = new long[Const.DECK_BUDDY_MAX];
		// The arthur value is shifted down by one and the deck index up by one before formatting,
		// so arthur 2 with deckIndex 0 passes 1 and 1 to the DECK string entry.
		res.name = StrTable.format( StrTable.MAIN_ID.DECK, 0, (int)(arthur-1), deckIndex+1 );
		res.is_active = 0;
		res.is_rental = 0;

		return res;
	}

	//! デッキ情報を複製する
	public static DeckInfo CloneDeckInfo(DeckInfo source)
	{
		// Produces a deep copy: each slot array is copied element by element, so later edits to
		// the clone's slots leave the source untouched. A null array in the source stays null in
		// the clone rather than becoming empty. A null source returns null.
		if (source == null)
			return null;

		proto.DeckInfo res = new proto.DeckInfo();

		res.arthur_type = source.arthur_type;
		res.idx = source.idx;
		res.job_type = source.job_type;
		res.leader_card_idx = source.leader_card_idx;

		if (source.card_uniqid == null)
		{
			res.card_uniqid = null;
		}
		else
		{
			res.card_uniqid = new long[source.card_uniqid.Length];
			for (int i = 0; i < source.card_uniqid.Length; ++i)
				res.card_uniqid[i] = source.card_uniqid[i];
		}

		if (source.support_card_uniqid == null)
		{
			res.support_card_uniqid = null;
		}
		else
		{
			res.support_card_uniqid = new long[source.support_card_uniqid.Length];
			for (int i = 0; i < source.support_card_uniqid.Length; ++i)
				res.support_card_uniqid[i] = source.support_card_uniqid[i];
		}

		if (source.sphr_uniqid == null)
		{
			res.sphr_uniqid = null;
		}
		else
		{
			res.sphr_uniqid = new long[source.sphr_uniqid.Length];
			for (int i = 0; i < source.sphr_uniqid.Length; ++i)
				res.sphr_uniqid[i] = source.sphr_uniqid[i];
		}

		if (source.buddy_uniqid == null)
		{
			res.buddy_uniqid = null;
		}
		else
		{
			res.buddy_uniqid = new long[source.buddy_uniqid.Length];
			for (int i = 0; i < source.buddy_uniqid.Length; ++i)
				res.buddy_uniqid[i] = source.buddy_uniqid[i];
		}

		res.name = source.name;
		res.is_active = source.is_active;
		res.is_rental = source.is_rental;

		return res;
	}

	/// <summary>
	/// Returns false for a null deck but true when the slot array itself is null. Otherwise it is
	/// true only when every uniq id is 0. The four other DeckInfo IsEmpty* methods follow the same
	/// pattern on their own arrays.
	/// </summary>
	public static bool IsEmptyDeck(proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.card_uniqid != null)
		{
			if( deckInfo.card_uniqid.Any( x => x != 0   ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptySupportDeck(proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.support_card_uniqid != null)
		{
			if( deckInfo.support_card_uniqid.Any( x => x != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptyDeckSphere(proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.sphr_uniqid != null)
		{
			if( deckInfo.sphr_uniqid.Any( x => x != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptyDeckBuddyLeader(proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		// Only slot 0 is examined, so a deck whose other buddy slots are filled still counts as
		// having no leader. A non-null array must hold at least one element because index 0 is
		// read directly.
		if (deckInfo.buddy_uniqid != null && deckInfo.buddy_uniqid[0] != 0)
		{
			return false;
		}

		return true;
	}

	public static bool IsEmptyDeckBuddy(proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.buddy_uniqid != null)
		{
			if (deckInfo.buddy_uniqid.Any( x => x != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Partner decks store entry objects rather than ids, so emptiness is judged by each entry's
	/// cardid being 0. The entries themselves must be non-null, since every one is dereferenced.
	/// </summary>
	public static bool IsEmptyDeck(proto.PartnerDeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.deck != null)
		{
			if (deckInfo.deck.Any( x => x.cardid != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptySupportDeck(proto.PartnerDeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.support_deck != null)
		{
			if (deckInfo.support_deck.Any( x => x.cardid != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptyDeckSphere(proto.PartnerDeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.sphrs != null)
		{
			if (deckInfo.sphrs.Any( x => x.sphrid != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsEmptyDeckBuddyLeader(proto.PartnerDeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		// Partner counterpart of the leader check: only buddys[0].buddyid is tested, and a
		// non-null array must have a first element.
		if (deckInfo.buddys != null && deckInfo.buddys[0].buddyid != 0)
		{
			return false;
		}

		return true;
	}

	public static bool IsEmptyDeckBuddy(proto.PartnerDeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		if (deckInfo.buddys != null)
		{
			if (deckInfo.buddys.Any( x => x.buddyid != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	//デッキの構成状態を返す 
	public static int IsValidDeck( proto.CardInfo[] mainDecks, CardCsvData[] mainCsvs, proto.CardInfo[] supportDecks, CardCsvData[] supportCsvs, sbyte unlock_support_deck_max )
	{
		// Result codes come out in this order: 0 for a null array; -2 when the main CSV count
		// differs from DECK_CARD_MAX or two main cards clash; -3 for a support count mismatch, a
		// card in a locked support slot, or a clash inside the unlocked support slots; -1 when a
		// support card clashes with the main group; 1 otherwise. Main checks run first, so a deck
		// with both main and support problems reports -2.
		if (mainDecks == null || mainCsvs == null) 
			return 0;

		if (supportDecks == null || supportCsvs == null)
			return 0;

		if (mainCsvs.Length != Const.DECK_CARD_MAX)
			return -2;

		// 重複禁止確認
		for( int i = 0; i < mainCsvs.Length; ++i )
		{
			var left_main_card = mainDecks[ i ];
			var left_main_csv = mainCsvs[ i ];

			for( int j = i + 1; j < mainCsvs.Length; ++j )
			{
				var right_main_card = mainDecks[ j ];
				var right_main_csv = mainCsvs[ j ];

				if( CardUtility.IsSameCard( left_main_card, left_main_csv, right_main_card, right_main_csv, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.MAIN ) != (int)card_inve.CardCmpType.None )
				{
					return -2;
				}
			}
		}

		if (supportCsvs.Length != Const.SUPPORT_DECK_CARD_MAX)
			return -3;

		// Slots at or beyond the unlocked count must resolve to no CSV. For example, with
		// unlock_support_deck_max 2, a CSV present at index 2 or later gives -3.
		for (int i = (int)unlock_support_deck_max; i < supportCsvs.Length; i++)
		{
			if (supportCsvs[i] != null)
				return -3;
		}

		// 重複禁止確認
		for( int i = 0; i < supportCsvs.Length; ++i )
		{
			if( i >= unlock_support_deck_max )
				break;

			var left_main_card = supportDecks[ i ];
			var left_main_csv = supportCsvs[ i ];

			for( int j = i + 1; j < supportCsvs.Length; ++j )
			{
				var right_main_card = supportDecks[ j ];
				var right_main_csv = supportCsvs[ j ];

				if( CardUtility.IsSameCard( left_main_card, left_main_csv, right_main_card, right_main_csv, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT ) != (int)card_inve.CardCmpType.None )
				{
					return -3;
				}
			}
		}

		//メインとサポートの重複確認
		for( int i = 0; i < supportCsvs.Length; ++i )
		{
			var support_card = supportDecks[ i ];
			var support_csv = supportCsvs[ i ];

			if( CardUtility.IsSameCardFromGroup( support_card, support_csv, mainDecks, mainCsvs, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.MAIN_AND_SUPPORT ) != (int)card_inve.CardCmpType.None )
			{
				return -1;
			}
		}

		return 1;
	}
	//デッキの構成状態を返す
	public static int IsValidDeck( long[] mainDeck, long[] supportDeck, sbyte unlock_support_deck_max)
	{
		if( mainDeck == null || supportDeck == null )
			return 0;


		// Resolves both id arrays into CardInfo and CardCsvData arrays through the singletons. It
		// then reuses the array overload, so the result codes are identical.
		proto.CardInfo[] main = TSingleton<CardMgr>.Instance.GetCardInfoArrayFromUniqIDArray( mainDeck );
		CardCsvData[] main_csv = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray( main );
		proto.CardInfo[] support = TSingleton<CardMgr>.Instance.GetCardInfoArrayFromUniqIDArray( supportDeck );
		CardCsvData[] support_csv = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray( support );

		return IsValidDeck( main, main_csv, support, support_csv, unlock_support_deck_max );
	}

	public static int IsValidDeck( proto.DeckInfo deckInfo )
	{
		if( deckInfo == null )
			return 0;

		// The unlocked support slot count is looked up per arthur type. When no slot info exists
		// it falls back to 0, so any resolved support card then yields -3.
		var slot = TSingleton<CardMgr>.Instance.cardshow_data.getSupportCardSlotInfo( ( ARTHUR_TYPE )deckInfo.arthur_type );
		sbyte max = slot != null ? slot.unlock_slot_num : ( sbyte )0;
		return IsValidDeck( deckInfo.card_uniqid, deckInfo.support_card_uniqid, max );
	}

	// デッキに編成できるかどうかを確認
	public static int IsSetMainDeck( proto.CardInfo cardInfo, CardCsvData cardCsvData, long[] mainDeck, long[] supportDeck )
	{
		// Codes are checked in this order: 0 for null input; -1 for a stackable card; against the
		// main group, a comparison result of 2 is returned as 2 and any other non-zero result as
		// -3; against the support group, 2 becomes -5 and any other non-zero result -4; -2 when
		// the main deck already holds DECK_CARD_MAX non-zero ids; otherwise 1. Because the
		// capacity check comes last, a card already in a full deck reports a clash code rather
		// than -2.
		if( cardInfo == null || cardCsvData == null )
			return 0;

		if( mainDeck == null || supportDeck == null )
			return 0;

		if( TSingleton<CardMgr>.Instance.isStackCard( cardCsvData ) )//スタック可能カード
			return -1;

		switch( CardUtility.IsSameCardFromGroup( cardInfo, cardCsvData, mainDeck, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.MAIN ) )
		{
		case 0:
			break;
		case 2:
			return 2;
		default:
			return -3;
		}
		switch( CardUtility.IsSameCardFromGroup( cardInfo, cardCsvData, supportDeck, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT ) )
		{
		case 0:
			break;
		case 2:
			return -5;
		default:
			return -4;
		}

		// Capacity counts non-zero ids, not array length. A deck with DECK_CARD_MAX non-zero
		// entries rejects any further card.
		if( mainDeck.Where( x => x != 0 ).Count() >= (int)Const.DECK_CARD_MAX )
			return -2;

		return 1;
	}

	// デッキに編成できるかどうかを確認
	public static int IsSetMainDeck( proto.CardInfo cardInfo, CardCsvData cardCsvData, proto.DeckInfo deckInfo )
	{
		if( cardInfo == null || cardCsvData == null )
			return 0;

		if( deckInfo == null )
			return 0;

		// Thin wrapper that forwards the deck's two id arrays. It adds only a null check on
		// deckInfo.
		return IsSetMainDeck( cardInfo, cardCsvData, deckInfo.card_uniqid, deckInfo.support_card_uniqid );
	}

	// デッキを編成できるかどうかを確認
	public static int IsSetSupportDeck(proto.CardInfo cardInfo, CardCsvData cardCsvData, long[] mainDeck, long[] supportDeck, sbyte unlock_support_deck_max)
	{
		// Mirrors IsSetMainDeck with the groups swapped: the support group is checked first and
		// the main group second, and both comparisons use the SUPPORT category. The capacity limit
		// is the unlocked slot count rather than the array length.
		if( cardInfo == null || cardCsvData == null )
			return 0;

		if( mainDeck == null || supportDeck == null )
			return 0;

		if( TSingleton<CardMgr>.Instance.isStackCard( cardCsvData ) )//スタック可能カード
			return -1;

		switch( CardUtility.IsSameCardFromGroup( cardInfo, cardCsvData, supportDeck, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT ) )
		{
		case 0:
			break;
		case 2:
			return 2;
		default:
			return -3;
		}
		switch( CardUtility.IsSameCardFromGroup( cardInfo, cardCsvData, mainDeck, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT ) )
		{
		case 0:
			break;
		case 2:
			return -5;
		default:
			return -4;
		}

		// For example, with 3 unlocked slots and 3 non-zero support ids, the card is rejected with
		// -2 even if the array has further zero slots.
		if( supportDeck.Where( x => x != 0 ).Count() >= unlock_support_deck_max )
			return -2;

		return 1;
	}

	// デッキに編成できるかどうかを確認
	public static int IsSetSupportDeck( proto.CardInfo cardInfo, CardCsvData cardCsvData, proto.DeckInfo deckInfo)
	{
		if( cardInfo == null || cardCsvData == null )
			return 0;

		if( deckInfo == null )
			return 0;

		// Derives the unlocked limit the same way as IsValidDeck(DeckInfo). A missing slot record
		// means a limit of 0, so every card is rejected with -2 unless an earlier check returns
		// first.
		var slot = TSingleton<CardMgr>.Instance.cardshow_data.getSupportCardSlotInfo( ( ARTHUR_TYPE )deckInfo.arthur_type );
		sbyte max = slot != null ? slot.unlock_slot_num : ( sbyte )0;

		return IsSetSupportDeck( cardInfo, cardCsvData, deckInfo.card_uniqid, deckInfo.support_card_uniqid, max );
	}

	// デッキに編成されているかどうか確認
	public static bool IsSetSphereDeck(proto.SphrInfo sphereInfo, SphrCsvData sphereCsvData, long[] sphereDeck)
	{
		// Matching is by uniqid alone; sphereCsvData is only null-checked. A sphere whose uniqid
		// is 0, such as one built by CreatePartnerSphereInfo, equals any empty slot and returns
		// true.
		if (sphereInfo == null || sphereCsvData == null)
			return false;

		if (sphereDeck == null)
			return false;

		foreach(long uniqID in sphereDeck)
		{
			if (sphereInfo.uniqid == uniqID)
				return true;
		}

		return false;
	}

	// デッキに編成されているかどうか確認
	public static bool IsSetBuddyDeck(proto.BuddyInfo buddyInfo, BuddyCsvData buddyCsvData, long[] buddyDeck)
	{
		// Same id scan as the sphere version, over buddy slots. buddyCsvData is only null-checked.
		if (buddyInfo == null || buddyCsvData == null)
			return false;

		if (buddyDeck == null)
			return false;

		foreach (long uniqID in buddyDeck)
		{
			if (buddyInfo.uniqid == uniqID)
				return true;
		}

		return false;
	}
	/// <summary>
	/// Linear scan of the main slots. A null deck returns false, but card_uniqid must be non-null
	/// because its Length is read. The three methods that follow apply the same rule to their own
	/// arrays.
	/// </summary>
	public static bool IsUseCardFromDeck( long uniqueID, proto.DeckInfo source )
	{
		if( source == null )
			return false;

		for( int i = 0 ; i < source.card_uniqid.Length ; i++ )
		{
			if( uniqueID == source.card_uniqid[ i ] )
			{
				return true;
			}
		}

		return false;

	}
	public static bool IsUseCardFromSupportDeck( long uniqueID, proto.DeckInfo source )
	{
		if( source == null )
			return false;

		for( int i = 0 ; i < source.support_card_uniqid.Length ; i++ )
		{
			if( uniqueID == source.support_card_uniqid[ i ] )
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsUseSphereFromSphererDeck( long uniqueID, proto.DeckInfo deckInfo)
	{
		if( deckInfo == null )
			return false;

		for( int i = 0 ; i < deckInfo.sphr_uniqid.Length ; i++ )
		{
			if( uniqueID == deckInfo.sphr_uniqid[ i ] )
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsUseBuddyFromBuddyDeck(long uniqueID, proto.DeckInfo deckInfo)
	{
		if (deckInfo == null)
			return false;

		for (int i = 0; i < deckInfo.buddy_uniqid.Length; i++)
		{
			if (uniqueID == deckInfo.buddy_uniqid[i])
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 同系統のスフィアを装備している場合はtrue
	/// </summary>
	public static bool IsUseSameSphereFromSphererDeck(int sphereID, proto.DeckInfo deckInfo)
	{
		// Compares the candidate's same_sphrid with that of every equipped sphere whose uniq id
		// resolves through CardMgr. Slots that do not resolve are skipped. A sphere that is itself
		// equipped also matches, because it shares its own same_sphrid.
		var sphereCvs = TSingleton<SphrContainer>.Instance.getData(sphereID);
		if (sphereCvs == null || deckInfo == null)
			return false;

		for (int i = 0; i < deckInfo.sphr_uniqid.Length; i++)
		{
			var sphere = TSingleton<CardMgr>.Instance.GetSphereInfo(deckInfo.sphr_uniqid[i]);
			if (sphere == null)
				continue;

			SphrCsvData cvs = TSingleton<SphrContainer>.Instance.getData(sphere.sphrid);
			if (sphereCvs.same_sphrid == cvs.same_sphrid)
				return true;
		}

		return false;
	}

	/// <summary>
	/// 聖杯を使用しているかどうか（infoがnullの場合は除く）
	/// </summary>
	public static bool isUseChaliceSphere(long[] uniqIDs)
	{
		// Returns true as soon as one id resolves to a sphere whose CSV type is CHALICE. Ids that
		// do not resolve, including empty 0 slots if CardMgr returns null for them, are skipped.
		if (uniqIDs == null)
			return false;

		foreach (long uniqID in uniqIDs)
		{
			var sphere = TSingleton<CardMgr>.Instance.GetSphereInfo(uniqID);
			if (sphere == null)
				continue;

			SphrCsvData csvData = TSingleton<SphrContainer>.Instance.getData(sphere.sphrid);
			if (csvData.type == SPHR_TYPE.CHALICE)
				return true;
		}

		return false;
	}

	/// <summary>
	/// 同系統のバディを装備している場合はtrue
	/// </summary>
	public static bool IsUseSameBuddyFromBuddyDeck(int buddyID, proto.DeckInfo deck_info)
	{
		// Buddy counterpart of the same-group test, using same_cardid from the buddy CSV. An
		// unknown buddyID or a null deck returns false.
		var buddyCvs = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddyID);
		if (buddyCvs == null || deck_info == null)
			return false;

		for (int i = 0; i < deck_info.buddy_uniqid.Length; i++)
		{
			var buddy = TSingleton<CardMgr>.Instance.GetBuddyInfo(deck_info.buddy_uniqid[i]);
			if (buddy == null)
				continue;

			BuddyCsvData cvs = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy.buddyid);
			if (buddyCvs.same_cardid == cvs.same_cardid)
				return true;
		}

		return false;
	}

	/// <summary>
	/// 重複するスフィアを装備している場合はtrue
	/// </summary>
	public static bool IsUseSphererFromSphererDeck(proto.SphrInfo info, proto.DeckInfo deckInfo)
	{
		// Uses CardUtility.IsSameSphr with its flag set to false. Any result other than None
		// counts as a duplicate, and the first one found ends the scan.
		if (info == null)
			return false;

		if (deckInfo == null)
			return false;

		var mgr = TSingleton<CardMgr>.Instance;
		var cn = TSingleton<SphrContainer>.Instance;
		var sphereCvs = cn.getData(info.sphrid);
		for (int i = 0; i < deckInfo.sphr_uniqid.Length; i++)
		{
			var uniqId = deckInfo.sphr_uniqid[i];
			var sphere = mgr.GetSphereInfo(uniqId);
			if (sphere == null)
				continue;

			var cvs = cn.getData(sphere.sphrid);
			if (CardUtility.IsSameSphr(info, sphereCvs, sphere, cvs, false) != (int)card_inve.CardCmpType.None )
				return true;
		}

		return false;
	}

	/// <summary>
	/// 重複するバディを装備している場合はtrue
	/// </summary>
	public static bool IsUseBuddyFromBuddyDeck(proto.BuddyInfo info, proto.DeckInfo deckInfo)
	{
		// Same structure as the sphere duplicate test, delegating to CardUtility.IsSameBuddy.
		if (info == null)
			return false;

		if (deckInfo == null)
			return false;

		var mgr = TSingleton<CardMgr>.Instance;
		var cn = TSingleton<BuddyDataContainer>.Instance;
		var buddyCvs = cn.getBuddyCsvData(info.buddyid);
		for (int i = 0; i < deckInfo.buddy_uniqid.Length; i++)
		{
			var uniqId = deckInfo.buddy_uniqid[i];
			var buddy = mgr.GetBuddyInfo(uniqId);
			if (buddy == null)
				continue;

			var cvs = cn.getBuddyCsvData(buddy.buddyid);
			if (CardUtility.IsSameBuddy(info, buddyCvs, buddy, cvs, false) != (int)card_inve.CardCmpType.None)
				return true;
		}

		return false;
	}

	/// <summary>
	/// サポートスロットに同じカードを指定していた場合はtrue
	/// </summary>
	public static bool IsUseSupportCardFromSupportDeck( proto.CardInfo cardInfo, proto.DeckInfo deckInfo)
	{
		// Compares the given card with each resolvable support slot using the SUPPORT category.
		// Unresolvable slots are skipped, and the first clash returns true.
		if (cardInfo == null)
			return false;

		if (deckInfo == null)
			return false;

		var mgr = TSingleton<CardMgr>.Instance;
		var tb = TSingleton<CardDataContainer>.Instance;
		var cardCsv = tb.getCardCsvData( cardInfo.cardid );
		for( int i = 0 ; i < deckInfo.support_card_uniqid.Length ; i++ )
		{
			var uniqId = deckInfo.support_card_uniqid[ i ];
			var card = mgr.GetCardInfoFromUniqID( uniqId );
			if (card == null)
				continue;

			var cvs = tb.getCardCsvData( card.cardid );
			if( CardUtility.IsSameCard( cardInfo, cardCsv, card, cvs, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT ) != (int)card_inve.CardCmpType.None )
				return true;
		}

		return false;
	}

	//デッキ編成で戦闘が開始できるかどうかを確認
	//戦闘開始時に呼び出すように
	public static bool IsCanBattleStart(proto.DeckInfo[] deckInfos)
	{
		// Collects each deck's support cards, spheres and buddies into lists whose index matches
		// the deck's index. It compares them across decks with the group functions, passing true.
		// Main cards are not part of this cross-deck check. On any clash it opens the conflict
		// window for all decks as a side effect and returns false.
		if (deckInfos == null)
			return false;
		//サポートカード・スフィア・バディの重複を確認する
		List<proto.CardInfo[]> cardInfos = new List<proto.CardInfo[]>();
		List<proto.SphrInfo[]> sphrInfos = new List<proto.SphrInfo[]>();
		List<proto.BuddyInfo[]> buddyInfos = new List<proto.BuddyInfo[]>();
		for (int i = 0; i < deckInfos.Length; i++)
		{
			cardInfos.Add(GetDeckSupportCardInfoArray(deckInfos[i]));
			sphrInfos.Add(GetDeckSphereInfoArray(deckInfos[i]));
			buddyInfos.Add(GetDeckBuddyInfoArray(deckInfos[i]));
		}
		int res1 = CardUtility.IsSameCardFromGroups( cardInfos.ToArray(), (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT, true );
		int res2 = CardUtility.IsSameSphrFromGroups(sphrInfos.ToArray(), true);
		int res3 = CardUtility.IsSameBuddyFromGroups(buddyInfos.ToArray(), true);
		if (res1 != (int)card_inve.CardCmpType.None || res2 != (int)card_inve.CardCmpType.None || res3 != (int)card_inve.CardCmpType.None)
		{
			//編成エラー
			OpenDeckConfrictError(deckInfos);
			return false;
		}

		return true;
	} 

	//! デッキ編成情報からユーザーの持つカード情報配列を返す
	public static proto.CardInfo[] GetDeckCardInfoArray( proto.DeckInfo deckInfo )
	{
		// Produces one entry per slot, holding whatever GetCardInfoFromUniqID returns for that id,
		// including for 0. Positions therefore line up with slot indexes and leader_card_idx. A
		// null deck or array yields an empty array.
		List<proto.CardInfo> res = new List<proto.CardInfo>();
		if (deckInfo != null && deckInfo.card_uniqid != null && deckInfo.card_uniqid.Length > 0)
		{
			CardMgr mgr = TSingleton<CardMgr>.Instance;
			foreach (long uniqID in deckInfo.card_uniqid)
				res.Add(mgr.GetCardInfoFromUniqID(uniqID));
		}

		return res.ToArray();
	}

	//! デッキ編成情報からデッキに編成しているサポートカード情報配列を返す
	public static proto.CardInfo[] GetDeckSupportCardInfoArray(proto.DeckInfo deckInfo)
	{
		List<proto.CardInfo> res = new List<proto.CardInfo>();
		if (deckInfo != null && deckInfo.support_card_uniqid != null && deckInfo.support_card_uniqid.Length > 0)
		{
			CardMgr mgr = TSingleton<CardMgr>.Instance;
			foreach (long uniqID in deckInfo.support_card_uniqid)
				res.Add(mgr.GetCardInfoFromUniqID(uniqID));
		}

		return res.ToArray();
	}

	//! デッキ編成情報からデッキに編成したスフィア情報配列を返す
	public static proto.SphrInfo[] GetDeckSphereInfoArray(proto.DeckInfo deckInfo)
	{
		var res = new List<proto.SphrInfo>();
		if (deckInfo != null && deckInfo.sphr_uniqid != null && deckInfo.sphr_uniqid.Length > 0)
		{
			CardMgr mgr = TSingleton<CardMgr>.Instance;
			foreach (long uniqID in deckInfo.sphr_uniqid)
				res.Add(mgr.GetSphereInfo(uniqID));
		}

		return res.ToArray();
	}

	//! デッキ編成情報からデッキに編成したバディ情報配列を返す
	public static proto.BuddyInfo[] GetDeckBuddyInfoArray(proto.DeckInfo deckInfo)
	{
		var res = new List<proto.BuddyInfo>();
		if (deckInfo != null && deckInfo.buddy_uniqid != null && deckInfo.buddy_uniqid.Length > 0)
		{
			CardMgr mgr = TSingleton<CardMgr>.Instance;
			foreach (long uniqID in deckInfo.buddy_uniqid)
				res.Add(mgr.GetBuddyInfo(uniqID));
		}

		return res.ToArray();
	}

	//! パートナーさんのデッキ編成情報からユーザーの持つカード情報配列を返す
	public static proto.CardInfo[] GetDeckCardInfoArray( proto.PartnerDeckInfo deckInfo )
	{
		// Partner entries are converted one by one with ConvPartnerCardInfoToCardInfo, keeping
		// their positions.
		var res = new List<proto.CardInfo>();
		if (deckInfo != null && deckInfo.deck != null && deckInfo.deck.Length > 0)
		{				
			foreach( var card in deckInfo.deck )
				res.Add( CardUtility.ConvPartnerCardInfoToCardInfo( card ) );
		}

		return res.ToArray();
	}

	//! パートナーさんのデッキ編成情報からデッキに編成しているサポートカード情報配列を返す
	public static proto.CardInfo[] GetDeckSupportCardInfoArray(proto.PartnerDeckInfo deckInfo)
	{
		var res = new List<proto.CardInfo>();
		if (deckInfo != null && deckInfo.support_deck != null && deckInfo.support_deck.Length > 0)
		{
			foreach (var card in deckInfo.support_deck)
				res.Add(CardUtility.ConvPartnerCardInfoToCardInfo(card));
		}

		return res.ToArray();
	}

	//! パートナーさんのデッキ編成情報からデッキに編成したスフィア情報配列を返す
	public static proto.SphrInfo[] GetDeckSphereInfoArray(proto.PartnerDeckInfo deckInfo)
	{
		var res = new List<proto.SphrInfo>();
		if (deckInfo != null && deckInfo.sphrs != null && deckInfo.sphrs.Length > 0)
		{
			// Each partner slot becomes a synthetic SphrInfo; slots with sphrid 0 become null
			// entries, so positions are preserved.
			foreach (var sphrs in deckInfo.sphrs)
				res.Add(CreatePartnerSphereInfo(sphrs.sphrid));
		}

		return res.ToArray();
	}

	//! パートナーさんのデッキ編成情報からデッキに編成したバディ情報配列を返す
	public static proto.BuddyInfo[] GetDeckBuddyInfoArray(proto.PartnerDeckInfo deckInfo)
	{
		var res = new List<proto.BuddyInfo>();
		if (deckInfo != null && deckInfo.buddys != null && deckInfo.buddys.Length > 0)
		{
			CardMgr mgr = TSingleton<CardMgr>.Instance;
			foreach (var buddys in deckInfo.buddys)
				res.Add(CreatePartnerBuddyInfo(buddys.buddyid));
		}

		return res.ToArray();
	}

	/// <summary>
	/// Builds a record from the master id alone with uniqid 0, because partner data carries no
	/// owned uniq ids. An id of 0 returns null to mark an empty slot.
	/// </summary>
	private static proto.SphrInfo CreatePartnerSphereInfo(int sphereID)
	{
		if (sphereID == 0)
			return null;

		var res = new proto.SphrInfo();
		res.uniqid = 0;
		res.sphrid = sphereID;

		return res;
	}

	private static proto.BuddyInfo CreatePartnerBuddyInfo(int buddyID)
	{
		if (buddyID == 0)
			return null;

		var res = new proto.BuddyInfo();
		res.uniqid = 0;
		res.buddyid = buddyID;

		return res;
	}

	private static int[] _GetDeckParam(proto.DeckInfo deckInfo)
	{
		// Sums the main and support stat arrays in the order HP, ATK, INT, MND, without job stats.
		// Both helper arrays must have at least four elements, since indexes 0 to 3 are read.
		int[] res = new int[4];

		int[] mainParams = GetMainDeckParam(deckInfo);
		for (int i = 0; i < res.Length; ++i)
			res[i] += mainParams[i];

		int[] supporParams = GetSupportDeckParam(deckInfo);
		for (int i = 0; i < res.Length; ++i)
			res[i] += supporParams[i];

		return res;
	}

	//! デッキ配置の総HP・総ATK・総INT・総MND (ジョブ分は含まない)
	public static int GetSumHp(proto.DeckInfo deckInfo) { return _GetDeckParam(deckInfo)[0]; }
	public static int GetSumAtk(proto.DeckInfo deckInfo) { return _GetDeckParam(deckInfo)[1]; }
	public static int GetSumInt(proto.DeckInfo deckInfo) { return _GetDeckParam(deckInfo)[2]; }
	public static int GetSumMnd(proto.DeckInfo deckInfo) { return _GetDeckParam(deckInfo)[3]; }

	//! デッキ配置ステータスを返す
	public static int[] GetDeckParam(proto.DeckInfo deckInfo)
	{
		// Adds the stats of the job selected by job_type to the card totals. deckInfo must be
		// non-null and job_type a valid index into userInfo.jobs, since both are used directly.
		proto.UserInfo userInfo = TSingleton<GameMgr>.Instance.userInfo;
		proto.JobInfo jobInfo = userInfo.jobs[deckInfo.job_type];
		int[] res = _GetDeckParam(deckInfo);

		res[0] += jobInfo.hp;
		res[1] += jobInfo.atkp;
		res[2] += jobInfo.intp;
		res[3] += jobInfo.mndp;

		return res;
	}


	//! デッキ配置ステータスを返す
	public static int[] GetMainDeckParam(proto.DeckInfo deckInfo)
	{
		int[] res = new int[4];

		proto.CardInfo[] cardInfos = DeckUtility.GetDeckCardInfoArray(deckInfo);

		for (int i = 0; i < cardInfos.Length; ++i)
		{
			proto.CardInfo mainInfo = cardInfos[i];
			// The second GetCardParam argument is 1 for the slot at leader_card_idx and 0 for the
			// others; support cards use 2. This works because GetDeckCardInfoArray keeps slot
			// positions.
			int[] param = CardUtility.GetCardParam(mainInfo, (i == deckInfo.leader_card_idx) ? 1 : 0 );
			for (int j = 0; j < param.Length; ++j)
				res[j] += param[j];
		}

		return res;
	}

	//! デッキ配置ステータスを返す
	public static int[] GetSupportDeckParam(proto.DeckInfo deckInfo)
	{
		int[] res = new int[4];

		proto.CardInfo[] cardInfos = DeckUtility.GetDeckSupportCardInfoArray(deckInfo);

		for( int i = 0; i < cardInfos.Length; ++i )
		{
			proto.CardInfo info = cardInfos[i];
			int[] param = CardUtility.GetCardParam( info, 2 );
			for( int j = 0; j < param.Length; ++j )
				res[ j ] += param[ j ];
		}

		return res;
	}

	// 属性の種類ごとの編成数を返す
	public static int[] getAttrNums( proto.DeckInfo deckInfo )
	{	
		// One counter per base attribute. A card is counted under every attribute j from 0 to
		// BASE_ATTR_NUM-1 for which Global.bit_and reports its normal skill's bit set. A skill
		// with two attribute bits therefore adds to two counters. Cards or skills that fail to
		// resolve are skipped.
		int[] arrList = Enumerable.ToArray( Enumerable.Repeat( 0, Const.ATTR_BASE_MAX ) );

		if( deckInfo == null )
		{
			return arrList;
		}

		for( int i = 0; i < deckInfo.card_uniqid.Length; ++i )
		{
			long uniqueId = deckInfo.card_uniqid[i];
			
			var card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID( uniqueId );
			if( card == null ){
				continue;
			}

			var cardCsv = TSingleton<CardDataContainer>.Instance.getCardCsvData( card.cardid );
			if( cardCsv == null ){
				continue;
			}
			
			int skillId = CardUtility.GetNormalSkillID( cardCsv );

			var skillCsv = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( skillId );
			if( skillCsv == null ){
				continue;
			}		

			int bit_list = CardUtility.toAttrBit( skillCsv.attr );

			for( int j = 0; j < CardUtility.BASE_ATTR_NUM; ++j )
			{
				if( Global.bit_and( bit_list, j ) )
				{
					arrList[ j ]++;
				}
			}
		}

		return arrList;
	}

	public static int[] getSkillKindNums( proto.DeckInfo deckInfo )
	{	
		// Eight counters indexed by the normal skill's kind cast to int, so every kind value must
		// fall below 8. card_uniqid must be non-null once deckInfo is.
		int[] arrList = Enumerable.ToArray( Enumerable.Repeat( 0, 8 ) );

		if( deckInfo == null )
		{
			return arrList;
		}

		if( deckInfo != null )
		{
			for( int i = 0; i < deckInfo.card_uniqid.Length; ++i )
			{
				long uniqueId = deckInfo.card_uniqid[ i ];

				var card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID( uniqueId );
				if( card == null ){
					continue;
				}

				var cardCsv = TSingleton<CardDataContainer>.Instance.getCardCsvData( card.cardid );
				if( cardCsv == null ){
					continue;
				}

				int skillId = CardUtility.GetNormalSkillID( cardCsv );

				var skillCsv = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( skillId );
				if( skillCsv == null ){
					continue;
				}		

				arrList[ (int)skillCsv.kind ]++;
			}
		}

		return arrList;
	}

	//! 指定したユニークIDを保持しているデッキの配列を返す
	public static proto.DeckInfo[] GetDeckArrayContainUniqueID(proto.DeckInfo[] deckInfos, long uniqueID)
	{
		// deckInfos must be non-null. Each deck is added at most once, when the id appears in
		// either its main or support slots.
		var res = new List<proto.DeckInfo>();
		foreach (proto.DeckInfo di in deckInfos)
		{
			if (DeckUtility.IsUseCardFromDeck(uniqueID, di) || DeckUtility.IsUseCardFromSupportDeck(uniqueID, di))
			{
				res.Add(di);
			}
		}

		return res.ToArray();
	}

	//! デッキランクを返す
	public static DECK_RANK CalcDeckRank(proto.DeckInfo deckInfo, proto.JobInfo jobInfo, CardDataContainer cardCon, SkillDataContainer skillCon, ArthurStatusRankContainer arthurCon, SkillRankContainer skillRankCon)
	{
		return CalcDeckRank((ARTHUR_TYPE)deckInfo.arthur_type, jobInfo, DeckUtility.GetDeckCardInfoArray(deckInfo), deckInfo.leader_card_idx, cardCon, skillCon, arthurCon, skillRankCon);
	}

	//! デッキランクを返す
	//! デッキに設定されているカード枚数分の要素数持った配列であることに注意
	public static DECK_RANK CalcDeckRank(ARTHUR_TYPE arthur, proto.JobInfo jobInfo, proto.CardInfo[] cards, int leaderCardIdx, CardDataContainer cardCon, SkillDataContainer skillCon, ArthurStatusRankContainer arthurCon, SkillRankContainer skillRankCon)
	{
		// Ranks status and skills separately through the two rank tables, then returns whichever
		// rank has the smaller enum value. For example, ranks with values 2 and 4 give 2.
		DECK_RANK statusRank = arthurCon.GetStatusRank(CalcArthurStatusEvaluation(jobInfo, cards, leaderCardIdx));
		DECK_RANK skillRank = skillRankCon.GetSkillRank(CalcCardSkillTotalEvaluation(arthur, cards, cardCon, skillCon));

		return (statusRank < skillRank) ? statusRank : skillRank;
	}

	//! アーサーの総合ステータス評価を計算し整数値を返す
	public static int CalcArthurStatusEvaluation(proto.JobInfo jobInfo, proto.CardInfo[] cards, int leaderCardIdx)
	{
		// Starts from the job stats and adds every non-null card, then counts HP at one sixth with
		// integer division. For example, a total HP of 720 with ATK 150, INT 80 and MND 70 gives
		// 150 + 80 + 70 + 120 = 420.
		int hp = jobInfo.hp;
		int phy = jobInfo.atkp;
		int mag = jobInfo.intp;
		int tec = jobInfo.mndp;

		for (int i = 0; i < cards.Length; i++)
		{
			proto.CardInfo card = cards[i];
			if (card ==  null)
				continue;

			hp += card.hp;
			phy += card.atkp;
			mag += card.intp;
			tec += card.mndp;
		}

		if (hp == 0)
			return phy + mag + tec;
		else
			return phy + mag + tec + hp / 6;
	}

	//! カードの総合ステータス評価を計算し整数値を返す
	public static  int CalcCardParameterEvaluation(proto.CardInfo card)
	{
		// Same scoring for a single card, which must be non-null. HP 125 with stats of 40, 30 and
		// 20 gives 90 + 20 = 110.
		if (card.hp == 0)
			return (card.atkp + card.intp + card.mndp);
		else
			return (card.atkp + card.intp + card.mndp + card.hp / 6);
	}

	//! カードのスキル評価を計算し整数値を返す
	public static int CalcCardSkillEvaluation(ARTHUR_TYPE deckArthur, proto.CardInfo cardInfo, CardDataContainer cardCon, SkillDataContainer skillCon)
	{
		// Picks the bonus skill plus ArthurTypeMatchBonus when the card's arthur type matches the
		// deck, otherwise the normal skill, then adds the skill's rank_point and the card level. A
		// missing card, CSV or skill yields 0, which also discards the match bonus.
		if (cardInfo == null)
			return 0;

		//カード情報を取得
		CardCsvData cardCsvData = cardCon.getCardCsvData(cardInfo.cardid);
		if (cardCsvData == null)
			return 0;

        ARTHUR_TYPE eCardArthur = CardUtility.GetArthurType(cardCsvData, skillCon);
        SkillCsvData skillCsvData = null;
		int total = 0;

        if (deckArthur == eCardArthur)
        {
            skillCsvData = skillCon.getPlayerSkillCsvData(cardCsvData.GetBonusSkillID()); // 専用スキル
            total += ArthurTypeMatchBonus;
        }
        else
        {
            skillCsvData = skillCon.getPlayerSkillCsvData(cardCsvData.skill_id.normal_skillid); // 通常スキル
        }

        if (skillCsvData == null)
            return 0;

        total += (int)skillCsvData.rank_point + cardInfo.lv;

		return total;
	}

	//! カードセットのスキル評価を計算し整数値を返す
	public static int CalcCardSkillTotalEvaluation(ARTHUR_TYPE arthur, proto.CardInfo[] cards, CardDataContainer cardCon, SkillDataContainer skillCon)
	{
		int total = 0;

		// Null entries in cards contribute 0, but the array itself must be non-null.
		foreach (proto.CardInfo card in cards)
			total += CalcCardSkillEvaluation(arthur, card, cardCon, skillCon);

		return total;
	}

	//! スフィアのスキル評価を計算し整数値を返す
	public static int CalcSphereSkillEvaluation(SphrCsvData sphrCsv, SkillDataContainer skillCon)
	{
		if (sphrCsv == null)
			return 0;

		// A sphere's score is just its skill's rank_point, or 0 when the sphere or skill is
		// missing. This lets CalcSphereSkillEvaluation(null) act as the starting score when no
		// chalice has been chosen yet.
		SkillCsvData skillCsvData = skillCon.getPlayerSkillCsvData(sphrCsv.skill_id);

		return (skillCsvData == null) ? 0 : (int)skillCsvData.rank_point;
	}

	//! カードのサポートスキル評価を計算し整数値を返す
	public static int CalcCardSupportSkillEvaluation(proto.CardInfo cardInfo, CardDataContainer cardCon, SkillDataContainer skillCon)
	{
		if (cardInfo == null)
			return 0;

		//カード情報を取得
		CardCsvData cardCsvData = cardCon.getCardCsvData(cardInfo.cardid);

		// Scores 0 unless the support skill for the card's love value is ACTIVE as judged for
		// USER1. Otherwise it returns the rank_point of the skill chosen for that love value.
		if (CardUtility.getActiveSupportSkill(BATTLE5_MEMBER_TYPE.USER1, cardCsvData, cardInfo.love) != (int)SRT_SKILL_ACTIVE.ACTIVE)
			return 0;

		SkillCsvData skillCsvData = skillCon.getPlayerSkillCsvData( CardUtility.GetSupportSkillIDForLove( cardCsvData, cardInfo.love ) );

		return (skillCsvData == null) ? 0 : (int)skillCsvData.rank_point;
	}


	//! カード配列を受け取りおすすめのデッキ編成リストを作り返す
	public static long[] CreateRecommendDeckUniqueIDArray(
		ARTHUR_TYPE arthur, 
		ATTR attr, 
		int table_id, 
		proto.CardInfo[] cards, 
		CardDataContainer cardCon, 
		SkillDataContainer skillCon,
		DeckAutoEditDataContainer deckAutoEditCon,
		long[] supportCardUniqueIDs)
	{  
		// Selection is done entirely by DeckCardSelector, which receives the arthur, attribute and
		// table id, the fixed argument 10, and the support ids to keep out of the main deck.
		return DeckCardSelector.CreateRecommendDeckUniqueIDArray( new DeckCardSelector.Desc() { arthur = arthur, attr = attr, table_id = table_id }, 10, supportCardUniqueIDs );
	}

	//! カード配列を受け取りおすすめのサポートデッキ編成リストを作り返す
	public static long[] CreateRecommendSupportDeckUniqueIDArray(ARTHUR_TYPE arthur, proto.CardInfo[] cards, CardDataContainer cardCon, long[] notUseSupportUniqueIDs)
	{
		// Scores every non-stack card, sorts the list, then adds cards in order while they fit the
		// unlocked slot count and pass IsSetSupportDeck. The result is padded to
		// SUPPORT_DECK_CARD_MAX. Each entry in cards must resolve to a CSV, since csv.is_stack is
		// read unguarded.
		ARTHUR_TYPE arth = arthur;

		//評価値を計算してソート用に格納する
		List<CSharpExtension.Tuple<proto.CardInfo, int, int>> cardSortDataList = new List<CSharpExtension.Tuple<proto.CardInfo, int, int>>();
		for( int i = 0 ; i < cards.Length ; ++i )
		{
			var card = cards[i];
			CardCsvData csv = cardCon.getCardCsvData( card.cardid );

			//スタックカードはのぞく
			if( csv.is_stack >= 1 )
				continue;

			cardSortDataList.Add( new CSharpExtension.Tuple<proto.CardInfo, int, int>( card, CalcCardParameterEvaluation( card ), CalcCardSupportSkillEvaluation( card, cardCon, TSingleton<SkillDataContainer>.Instance ) ) );
		}
		// The sort is descending by support skill score, then parameter score, then the stat tied
		// to the arthur type, then cardid. For example, two cards both scoring 40 and 300 under
		// MERCENARY are ordered by higher atkp first. For other arthur types the stat step is
		// skipped, because order stays 0.
		cardSortDataList.Sort((t,n) =>
			{
				int order = n.Item3 - t.Item3;
				if( order != 0 )
					return order;

				order = n.Item2 - t.Item2;
				if( order != 0 )
					return order;

				switch( arth )
				{
				case ARTHUR_TYPE.MERCENARY:
					order = n.Item1.atkp - t.Item1.atkp;
					break;
				case ARTHUR_TYPE.MILLIONAIRE:
					order = n.Item1.hp - t.Item1.hp;
					break;
				case ARTHUR_TYPE.THIEF:
					order = n.Item1.intp - t.Item1.intp;
					break;
				case ARTHUR_TYPE.SINGER:
					order = n.Item1.mndp - t.Item1.mndp;
					break;
				}
				if( order != 0 )
					return order;

				//並びが決まらない場合はカードIDで決める
				return n.Item1.cardid - t.Item1.cardid;
			} );

		List<proto.CardInfo> supports= new List<proto.CardInfo>();
		List<long> uniqueIDs = new List<long>();

		// The number of picks is capped by the arthur's unlocked support slots. With no slot info
		// the cap is 0 and every slot comes back 0.
		var info = TSingleton<CardMgr>.Instance.cardshow_data.getSupportCardSlotInfo( arth );
		sbyte max = info != null ? info.unlock_slot_num : ( sbyte )0;
		foreach( var param in cardSortDataList )
		{
			//おさまるだけでサポートカードに入れる
			if( supports.Count() >= max )
				break;

			var card = param.Item1;
			var cardCsv = TSingleton<CardDataContainer>.Instance.getCardCsvData( card.cardid );
			//編成できるかどうか
			if( IsSetSupportDeck(card, cardCsv, ( notUseSupportUniqueIDs != null ) ? notUseSupportUniqueIDs : new long[]{}, uniqueIDs.ToArray(), max ) <= 0 )
				continue;
			
			supports.Add( card );
			uniqueIDs.Add(card.uniqid);
		}

		List<long> supportIds = new List<long>();
		foreach (proto.CardInfo card in supports)
		{
			supportIds.Add(card.uniqid);
		}
		// Pads with 0 up to the full array size, so, for example, two picks in a larger array
		// leave the remaining slots empty.
		while (supportIds.Count < (int)Const.SUPPORT_DECK_CARD_MAX)
			supportIds.Add(0);

		return supportIds.ToArray();
	}

	//! おすすめのスフィア編成リストを作り返す
	public static long[] CreateRecommendSphereUniqueIDArray(ARTHUR_TYPE arthur, proto.SphrInfo[] sphereInfos, SphrContainer sphereCon, SkillDataContainer skillCon)
	{
		// A null list or ARTHUR_TYPE.NONE returns an all-empty array of DECK_SPHR_MAX zeros.
		if (sphereInfos == null)
			return Enumerable.ToArray(Enumerable.Repeat(0L, (int)Const.DECK_SPHR_MAX));

		if (arthur == ARTHUR_TYPE.NONE)
			return Enumerable.ToArray(Enumerable.Repeat(0L, (int)Const.DECK_SPHR_MAX));

		List<long> selectedSphereList = new List<long>();
		// The arthur value is shifted down by one to index is_equip_limit. Only spheres whose flag
		// is true for that index are considered, so arthur 1 reads index 0.
		int arthurIdx = (int)arthur - 1;

		// 聖杯はスキルポイントが高いものを１つ選ぶ
		List<SphereSortData> selectedSphereSortList = new List<SphereSortData>();
		SphrCsvData culSphereCsv = null;
		long culSphereUniqId = -1;

		for( int i = 0 ; i < sphereInfos.Length ; ++i )
		{
			var sphere = sphereInfos[i];
			var sphereCsv = sphereCon.getData(sphere.sphrid);
			if (sphereCsv.is_equip_limit[arthurIdx])
			{
				bool check = false;
				// Drops a sphere whose master id is already queued or equals the current chalice.
				// The first uniqid seen for a master id is therefore the one kept.
				foreach( var a in selectedSphereSortList )
				{
					if( a.sphr_info.sphrid == sphere.sphrid )
					{
						check = true;
						break;
					}
				}
				if (!check && culSphereCsv != null && culSphereCsv.id == sphere.sphrid)
				{
					// 選択中の聖杯と同じ物は選ばない
					check = true;
				}
				if( check )
					continue;

				switch( sphereCsv.type )
				{
				case SPHR_TYPE.CHALICE:
					int cul = CalcSphereSkillEvaluation(culSphereCsv, skillCon);
					int then = CalcSphereSkillEvaluation(sphereCsv, skillCon);
					// A later chalice replaces the current one when it has a higher score, or an
					// equal score and a higher id. So the final pick depends only on score and id,
					// not on input order.
					if( culSphereCsv == null || cul < then || ( cul == then && culSphereCsv.id < sphereCsv.id ) )
					{
						culSphereCsv = sphereCsv;
						culSphereUniqId = sphere.uniqid;
					}
					break;
				default:
					var data = new SphereSortData();
					data.sphr_info = sphere;
					data.sphr_csv = sphereCsv;
					data.skill_point = CalcSphereSkillEvaluation( sphereCsv, skillCon );
					selectedSphereSortList.Add( data );
					break;
				}
			}
			else
			{
				continue;
			}	
		}

		// Highest skill_point first; ties go to the higher sphrid. The order therefore does not
		// depend on the input order.
		selectedSphereSortList.Sort(
			(a, b) =>
			{
				int ret = b.skill_point - a.skill_point;
				if( ret == 0 )
				{
					ret = b.sphr_info.sphrid - a.sphr_info.sphrid;
				}
				return ret;
			});

		// culSphereUniqId starts at -1, so a chalice is placed in the first slot only when one was
		// found with a positive uniqid.
		if( culSphereUniqId > 0 )
		{
			selectedSphereList.Add( culSphereUniqId );
		}

		// 聖杯以外のスフィアを評価順に選択する
		foreach( var a in selectedSphereSortList )
		{
			var sphr = a;
			if( sphr.sphr_csv.type != SPHR_TYPE.CHALICE )
			{
				selectedSphereList.Add( sphr.sphr_info.uniqid );
			}
			// The chalice counts toward the limit. With a limit of N, a chosen chalice leaves room
			// for N-1 other spheres.
			if( Const.DECK_SPHR_MAX <= selectedSphereList.Count() )
				break;
		}

		// 足りない分は空で埋める
		if( Const.DECK_SPHR_MAX > selectedSphereList.Count )
			return Enumerable.ToArray( selectedSphereList
										.Concat( Enumerable.Repeat( 0L, Const.DECK_SPHR_MAX - selectedSphereList.Count ) ) );
		else return selectedSphereList.ToArray();
	}


	//! おすすめデッキ配列作成
	public static void CreateRecommendDeck(ref proto.DeckInfo deckInfo, DECK_KIND kind, ARTHUR_TYPE arthur, AutoEditDesc desc)
	{
		// Overwrites one slot array of the given deck in place. MAIN changes nothing unless the
		// arthur has auto-edit data with a detail list. SUPPORT excludes the current main ids.
		// SPHERE ranks all owned spheres. Other kinds, such as BUDDY, change nothing. Because MAIN
		// and SUPPORT each read the other's current array, the order of calls changes the outcome.
		switch (kind)
		{
			case DECK_KIND.MAIN:
			{
				var autoEditCon = TSingleton<DeckAutoEditDataContainer>.Instance;
				if( desc == null )
				{
					// A missing desc is replaced by a default instance, so attr and important_id
					// fall back to their type defaults.
					desc = new AutoEditDesc();
				}
				DeckAutoEditCsvData autoEditCsv = autoEditCon.getAutoEditCsvData(arthur);
				if( autoEditCsv != null && autoEditCsv.detail_id_list != null )
				{
					deckInfo.card_uniqid = DeckUtility.CreateRecommendDeckUniqueIDArray(
						arthur, 
						desc.attr,
						desc.important_id,
						TSingleton<CardMgr>.Instance.cardshow_data.card_array,
						TSingleton<CardDataContainer>.Instance,
						TSingleton<SkillDataContainer>.Instance, 
						autoEditCon, 
						deckInfo.support_card_uniqid/* サポートカードに含まれているメインカードを除く*/);
				}
				break;
			}
			case DECK_KIND.SUPPORT:
				deckInfo.support_card_uniqid = DeckUtility.CreateRecommendSupportDeckUniqueIDArray(arthur, TSingleton<CardMgr>.Instance.cardshow_data.card_array, TSingleton<CardDataContainer>.Instance, deckInfo.card_uniqid/* メインカードに含まれているサポートカードを除く*/);
				break;
			case DECK_KIND.SPHERE:
				deckInfo.sphr_uniqid = DeckUtility.CreateRecommendSphereUniqueIDArray(arthur, TSingleton<CardMgr>.Instance.cardshow_data.sphr_array, TSingleton<SphrContainer>.Instance, TSingleton<SkillDataContainer>.Instance);
				break;
		}
	}

	//! ユーザーが簡単に編成できるよう画面を開く
	public static void OpenDeckEasyWindow()
	{
		// Loads the prefab asynchronously and does nothing if the load returns null. The window is
		// deactivated before Open and destroyed once its close animation ends, so each call
		// creates a fresh instance.
		UIMgr.create2DAsync("Deck_WindowEasy", Global.ANCHOR.C, Global.LAYER.N, 
			(GameObject obj) =>{
				if( obj == null )
				{
					return;
				}

				var wnd = obj.GetComponent<ui.deck.DeckEasyWindow>();
				wnd.endedCloseAnimationFunc += () =>{
					GameObject.Destroy( obj );
				};
				wnd.gameObject.SetActive(false);
				wnd.Open();
			}
		);
	}

	//! ユーザーが簡単に編成できるよう画面を開く
	public static void OpenDeckEasyWindow2()
	{
		// Identical flow to OpenDeckEasyWindow, loading a different prefab.
		UIMgr.create2DAsync("Deck_WindowEasy2", Global.ANCHOR.C, Global.LAYER.N, 
			(GameObject obj) =>{
				if( obj == null )
				{
					return;
				}

				var wnd = obj.GetComponent<ui.deck.DeckEasyWindow>();
				wnd.endedCloseAnimationFunc += () =>{
					GameObject.Destroy( obj );
				};
				wnd.gameObject.SetActive(false);
				wnd.Open();
			}
		);
	}

	//! ユーザーが簡単に編成できるようAutoEdit画面を開く
	public static void OpenDeckAutoEditWindow( ARTHUR_TYPE arthur, DECK_KIND kind, int deck_idx, Action<DECK_KIND, int, AutoEditDesc> decision_cb, AutoEditDesc desc )
	{
		// For MAIN it waits for DeckRecommendMgr.Request to call back before loading the picker,
		// then forwards the picker's chosen desc together with kind and deck_idx. Other kinds show
		// a two-button dialog whose delegate reports the choice with a null desc. decision_cb may
		// be null; both paths check it.
		switch( kind )
		{
		case DECK_KIND.MAIN:
			if( desc == null )
			{
				desc = new AutoEditDesc();
			}
			TSingleton<DeckRecommendMgr>.Instance.Request( () => {
				UIMgr.create2DAsync("Deck_WindowPickerMain", Global.ANCHOR.C, Global.LAYER.N, 
					delegate( GameObject obj ){
						if( obj == null )
						{
							return;
						}

						var wnd = obj.GetComponent<ui.deck.DeckAutoEditSelectWindow>();
						wnd.m_on_decision_callback += delegate( AutoEditDesc edit ) {
							if( decision_cb != null ){
								decision_cb( kind, deck_idx, edit );
							}
						};
						wnd.gameObject.SetActive(false);
						wnd.endedCloseAnimationFunc += () =>{
							GameObject.Destroy( obj );
						};
						// The picker opens preset with the incoming (or default) attribute and
						// important id.
						wnd.open( arthur, desc.attr, desc.important_id );
					}
				);
			} );
			break;
		default:
			TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
				StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 13 ),
				StrTable.getString( StrTable.MAIN_ID.DECK, 10, 0 ),
				StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 0 ),
				StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 10 ),
				delegate(){
					if( decision_cb != null ){
						decision_cb( kind, deck_idx, null );
					}
				}, null, null, null, true);
			break;
		}
	}

	//! デッキの種類
	public enum DECK_KIND
	{
		/// <summary>
		/// CreateRecommendDeck handles MAIN, SUPPORT and SPHERE. BUDDY has no case there.
		/// </summary>
		MAIN = 0,
		SUPPORT = 1,
		BUDDY = 2,
		SPHERE = 3
	}

	//! カードのソート用データ
	public class CardSortData
	{
		public proto.CardInfo card_info;
		public CardCsvData card_data;
		public ARTHUR_TYPE arthur_type;
		public SKILL_KIND skill_kind;
		public ATTR attr;
		public int skill_eval;
		public int status_eval;
	}

	//! スフィアのソート用データ
	private class SphereSortData
	{
		/// <summary>
		/// skill_point is computed once when the entry is built, so the sort comparator does not
		/// look up skills again.
		/// </summary>
		public proto.SphrInfo sphr_info;
		public SphrCsvData sphr_csv;
		public int skill_point;
	}

	//! バディのソート用データ
	private class BuddySortData
	{
		public proto.BuddyInfo buddy_info;
		public BuddyCsvData buddy_csv;
	}

	//! おすすめ編成詳細引数
	public class AutoEditDesc
	{
		/// <summary>
		/// Passed on as the attribute and table id for the main-deck selector, and returned from
		/// the auto-edit picker to decision_cb.
		/// </summary>
		public ATTR attr;
		public int important_id;
	}

	//! 装備できないエラー
	public static void OpenCopyingError()
	{
		// Each Cmn_Window06 error method follows this pattern. On a failed load it calls
		// clearCreateWall so the wall is not left up with no window shown. On success it wires the
		// centre button to Close and the close animation to Destroy, then sets the texts and opens
		// the window.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
		delegate(GameObject obj)
		{
			if (obj == null)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				return;
			}

			var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
			wnd.onCenterButtonFunc += () =>
			{
				wnd.Close();
			};
			wnd.endedCloseAnimationFunc += () =>
			{
				GameObject.Destroy(obj);
			};

			wnd.gameObject.SetActive(false);
			wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
			wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 5));
			wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
			wnd.Open();
		});
	}


	//! デッキ間の重複エラー画面を開く
	public static void OpenDeckConfrictError( proto.DeckInfo[] deck_infos )
	{
		// Hands the whole deck array to the conflict window. A failed load clears the wall just as
		// the single-message errors do.
		UIMgr.create2DAsync("Cmn_WindowDeckConflict", Global.ANCHOR.C, Global.LAYER.N,
		delegate(GameObject obj)
		{
			if (obj == null)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				return;
			}

			var wnd = obj.GetComponent<ui.cmn.CmnWindowDeckConflict>();
			wnd.endedCloseAnimationFunc += () =>
			{
				GameObject.Destroy(obj);
			};

			wnd.gameObject.SetActive(false);
			wnd.@set( deck_infos );
			wnd.Open();
		} );


	}

	//! レンタルデッキ内容が指定の内容ではありませんエラー
	public static void OpenNotCorrectRentalDeckError()
	{
		// Same single-button error flow as OpenCopyingError; only the body string entry differs.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 4));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}

	//! レンタルバディデッキ内容が指定の内容ではありませんエラー
	public static void OpenNotCorrectRentalBuddyDeckError()
	{
		// Same single-button flow again, with its own body string entry.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 9));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}

	//! カードが揃っていないエラー
	public static void OpenNotCardOfAllError()
	{
		// The isOpenWindow flag lets only one of these two shared error windows open at a time. It
		// is cleared in the close callback, or straight away if the window fails to load, so
		// later calls can open it again.
		if (isOpenWindow)
			return;

		isOpenWindow = true;

		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					isOpenWindow = false;
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
					isOpenWindow = false;
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 0));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}


	//! バディデッキのリーダー不在エラー
	public static void OpenNotBuddyDeckThereLeaderError()
	{
		// Shares isOpenWindow with OpenNotCardOfAllError, so while either window is up, calls to
		// both methods are ignored.
		if (isOpenWindow)
			return;

		isOpenWindow = true;

		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					isOpenWindow = false;
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
					isOpenWindow = false;
				};

				wnd.gameObject.SetActive(false);

				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 7));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}

	//! カードリストの中に同じカードが存在するエラー
	public static void OpenSameCardIDInCardsError()
	{
		// Ignores isOpenWindow, so repeated calls can stack several copies of this window.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 1));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}

	//! スフィア編成エラー
	public static void OpenSphereDeckError(int error)
	{
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				// The negated error code selects the string row, so -3 selects entry 3. The
				// negative codes used by callers must therefore have matching rows.
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 101, error * -1));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}

	//! アーサーがロックされているエラー
	public static void OpenLockArthurError()
	{
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
			delegate(GameObject obj)
			{
				if (obj == null)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					return;
				}

				var wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
				wnd.onCenterButtonFunc += () =>
				{
					wnd.Close();
				};
				// Unlike the other error windows, this one also clears the wall when its open
				// animation ends, not only on a failed load.
				wnd.endedOpenAnimationFunc += () =>
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				};
				wnd.endedCloseAnimationFunc += () =>
				{
					GameObject.Destroy(obj);
				};

				wnd.gameObject.SetActive(false);
				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				wnd.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 2));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				wnd.Open();
			});
	}
}
