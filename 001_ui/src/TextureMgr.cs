/*
 * Builds resource paths and names for the game's pictures and loads them as Texture2D through the
 * FileLoader service. Covered pictures include cards, card backgrounds and frames, buddies,
 * spheres, items, avatars, chat stamps, gimmicks and event pages. Public get...Name and
 * load...Async methods take an id, a CSV row or a proto info object, turn ids into CSV rows
 * through the TSingleton data containers, and pass a picture id to private _get...Name builders.
 * Those builders prefix IMAGE_ASSETS_PATH and split the id's digits into folder names. Some public
 * getters return only a bare name with no folder. All members are static and the class holds no
 * state besides constants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// テクスチャマネージャー
/// </summary>
public class TextureMgr
{
	//最低カードIDの値.10000000未満の値は規格外のもの扱いにする
	const int VALID_CARD_ID = 10000000;

	public TextureMgr() {}

	/// <summary>
	/// テクスチャパス
	/// </summary>
	static readonly string IMAGE_ASSETS_PATH = "05_Image_Assets/";

	/// <summary>
	/// Pose numbers of a character picture (the fourth part of its name, see _getCharIconName);
	/// 0 is the plain pose.
	/// </summary>
	public static class TEXTURE_TYPE
	{
		public const int HENSHIN01 = 1;	// 変身ポーズ1
	}

	/// <summary>
	/// Size and category of a character picture (the first and second parts of its name, see
	/// _getCharIconName), as the navi window loads its character.
	/// </summary>
	public static class ResourceIconSize
	{
		public const int KNOB_L = 71;
	}
	public static class ResourceImageCategory
	{
		public const int NONE = 40;
	}

	/// <summary>
	/// Picture sizes of a card icon (its charaId argument); HALF is the card info's status picture.
	/// </summary>
	public static class KIND
	{
		public const int HALF = 20;
	}

	/// <summary>
	/// カードIcon名
	/// </summary>
	public static string getCardIconName(int cardId, int charaId, bool is_max_image = false)
	{
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		// Looks the card up in the card data container; an unknown id yields a null row, which the
		// overload below turns into a null name.
		return getCardIconName(cdc.getCardCsvData(cardId), charaId, is_max_image);
	}
	public static string getCardIconName(CardCsvData cd, int charaId, bool is_max_image = false)
	{
		// A null row gives null, whereas a picture id below VALID_CARD_ID gives string.Empty from
		// _getCardIconName, so callers can see either value when an icon is missing.
		if(cd == null)	{	return null; }
		if(is_max_image)	{	return _getCardIconName(charaId, cd.pict_id.max);		}
		else				{	return _getCardIconName(charaId, cd.pict_id.normal);	}
	}
	public static string getCardIconName(proto.CardInfo ci, int charaId)
	{
		if(ci == null)	{	return null; }
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		CardCsvData cd = cdc.getCardCsvData(ci.cardid);
		if(cd == null) { return null; }

		// The max picture is used only when both the level and the love value are at their
		// maximum; if either falls short, the normal picture is used.
		if(CardMgr.isLvMax(ci) && CardMgr.isLoveMax(ci, cd)) {
			return getCardIconName(cd, charaId, true);
		}
		else {
			return getCardIconName(cd, charaId, false);
		}
	}
	public static string getCardIconPictIDName(int picuture_id, int charaId, bool is_max_image = false)
	{
		// Builds straight from a picture id, with no card data lookup.
		return _getCardIconName(charaId, picuture_id);
	}

	/// <summary>
	/// カード背景名
	/// </summary>
	public static string getCardBGName(RARITY rarity, int charaId)
	{
		// The enum value itself is the rarity number; _getCardBGName turns 8 into 7 before
		// formatting.
		return _getCardBGName(charaId, (int)rarity);
	}
	public static string getCardBGName(CardCsvData cd, int charaId)
	{
		return getCardBGName((RARITY)cd.rarity, charaId);
	}

	/// <summary>
	/// カードのフレーム画像名
	/// </summary>
	public static string getCardFrameIconName(RARITY rarity, int charaId, bool maxImage = false)
	{
		// LEGEND always uses frame 07, whatever maxImage is. The _01 variant exists only for
		// MILLIONRARE and ULTRARARE with maxImage set. Every other case formats the rarity value,
		// e.g. charaId 1 and a rarity of value 3 give Card01_Frame_03.
		if(rarity == RARITY.LEGEND)
		{
			return string.Format("Card{0:d2}_Frame_{1:d2}", charaId, 7);
		}
		if(maxImage)
		{
			if(rarity == RARITY.MILLIONRARE || rarity == RARITY.ULTRARARE)
			{
				return string.Format("Card{0:d2}_Frame_{1:d2}_01", charaId, (int)rarity);
			}
		}
		return string.Format("Card{0:d2}_Frame_{1:d2}", charaId, (int)rarity);
	}

	/// <summary>
	/// 象徴系統画像名
	/// </summary>
	public static string getEmblemIconName(ATTR attr, int charaId)
	{
		return string.Format("Card{0:d2}_Emblem_{1:d2}", charaId, (int)attr);
	}

	/// <summary>
	/// タイプ画像名
	/// </summary>
	public static string getTypeIconName(ATTR type, int ver)
	{
		//0_999_0 の番号と ATTR の番号が 0 origin と 1 origin で一致している
		return string.Format("type{0:d1}0_{1:d3}_0", ver, (int)type - 1);
	}

	public static string getSphrEmblemIconName(ATTR type)
	{
		// No chara id is used here: the two digits after Sphere are always 20, e.g. an ATTR of
		// value 2 gives Sphere20_Emblem_02.
		return string.Format("Sphere20_Emblem_{0:d2}", (int)type);
	}

	/// <summary>
	/// レアリティ画像名
	/// </summary>
	public static string getCardRarityIconName(RARITY rarity, RARITYPLUS rarity_plus, int charaId, bool is_max = false)
	{
		// Only rarity_plus picks the icon: NONE gives 08 and anything else gives 09. The rarity
		// and is_max arguments do not change the name.
		if(rarity_plus == RARITYPLUS.NONE)
		{
			return string.Format("Card{0:d2}_Rarity_{1:d2}", charaId, 8);
		}
		return string.Format("Card{0:d2}_Rarity_{1:d2}", charaId, 9);
	}

	/// <summary>
	/// 珠画像名
	/// </summary>
	public static string getSphereIconName(int sphereId)
	{
		return _getSphereIconName(sphereId);
	}

	public static string getSphereFrameIconName(int charaId)
	{
		return string.Format("Sphere{0:d2}_Frame_00", charaId);
	}

	public static string getSphereBaseIconName(SPHR_TYPE plus, RARITY rarity, int charaId)
	{
		// A NORMAL sphere always gets the 00 base. Any other SPHR_TYPE picks 01, 02 or 03 for
		// NORMAL, RARE and MILLIONRARE, and every other rarity keeps the starting 1. For example,
		// a plus sphere of RARITY.RARE with charaId 3 gives Sphere03_Base_02.
		if(plus == SPHR_TYPE.NORMAL)
		{
			return string.Format("Sphere{0:d2}_Base_00", charaId);
		}
		else
		{
			int no = 1;
			switch(rarity)
			{
			case RARITY.NORMAL:		no = 1;		break;
			case RARITY.RARE:		no = 2;		break;
			case RARITY.MILLIONRARE:	no = 3;		break;
			default: break;
			}
			return string.Format("Sphere{0:d2}_Base_{1:d2}", charaId, no);
		}
	}

	/// <summary>
	/// Uses the same rarity mapping as getSphereBaseIconName; it shares its name with the
	/// one-argument overload, which always returns the 00 frame.
	/// </summary>
	public static string getSphereFrameIconName(SPHR_TYPE plus, RARITY rarity, int charaId)
	{
		if(plus == SPHR_TYPE.NORMAL)
		{
			return string.Format("Sphere{0:d2}_Frame_00", charaId);
		}
		else
		{
			int no = 1;
			switch(rarity)
			{
			case RARITY.NORMAL:		no = 1;		break;
			case RARITY.RARE:		no = 2;		break;
			case RARITY.MILLIONRARE:	no = 3;		break;
			default: break;
			}
			return string.Format("Sphere{0:d2}_Frame_{1:d2}", charaId, no);
		}
	}

	/// <summary>
	/// Same mapping again, but the number follows PlusBase with no underscore, e.g.
	/// Sphere03_PlusBase00 for a NORMAL sphere.
	/// </summary>
	public static string getSpherePlusBaseIconName(SPHR_TYPE plus, RARITY rarity, int charaId)
	{
		if(plus == SPHR_TYPE.NORMAL)
		{
			return string.Format("Sphere{0:d2}_PlusBase00", charaId);
		}
		else
		{
			int no = 1;
			switch(rarity)
			{
			case RARITY.NORMAL:		no = 1;		break;
			case RARITY.RARE:		no = 2;		break;
			case RARITY.MILLIONRARE:	no = 3;		break;
			default: break;
			}
			return string.Format("Sphere{0:d2}_PlusBase{1:d2}", charaId, no);
		}
	}

	/// <summary>
	/// スキル種別画像名
	/// </summary>
	public static string getSkillKindIconName(SKILL_KIND kind, int charaId)
	{
		return string.Format("Card{0:d2}_Skill_{1:d2}", charaId, (int)kind);
	}

	/// <summary>
	/// 聖杯戦争種別画像名
	/// </summary>
	public static string getSkillArthurIconName(ARTHUR_TYPE type, int charaId)
	{
		// ALL is written as 99 rather than its enum value; any other type is formatted as its
		// numeric value with two digits.
		if(type == ARTHUR_TYPE.ALL) {
			return string.Format("Card{0:d2}_Job_{1:d2}", charaId, 99);
		}
		else {
			return string.Format("Card{0:d2}_Job_{1:d2}", charaId, (int)type);
		}
	}

	/// <summary>
	/// アーサーランク画像名
	/// </summary>
	public static string getArthurRankIconName(int rank, int charaId)
	{
		return string.Format("Card{0:d2}_ArthurRank_{1:d2}", charaId, rank);
	}

	/// <summary>
	/// バディのIcon名
	/// </summary>
	public static string getBuddyIconName(int buddyId, int charaId)
	{
		BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
		// A missing buddy id gives a null row, which the overload returns as a null name.
		return getBuddyIconName(bdc.getBuddyCsvData(buddyId), charaId);
	}
	public static string getBuddyIconName(BuddyCsvData bcd, int charaId)
	{
		if(bcd == null) { return null; }
		return _getBuddyIconName(charaId, bcd.pict_id.normal);
	}
	public static string getBuddyIconName(proto.BuddyInfo bi, int charaId)
	{
		if(bi == null) { return null; }
		BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
		BuddyCsvData bcd = bdc.getBuddyCsvData(bi.buddyid);
		if(bcd == null) { return null; }
		return getBuddyIconName(bcd, charaId);
	}

	/// <summary>
	/// スキルのIcon名
	/// </summary>
	public static string getBurstSkillIconName(BURST_SKILL_GENRE genre)
	{
		// NONE returns an empty string, not null, and builds no burstskill path.
		if(genre == BURST_SKILL_GENRE.NONE) { return string.Empty; }
		return _getBurstSkillIconName(genre);
	}

	/// <summary>
	///  カード分解素材タイプ画像名
	/// </summary>
	public static string getMatTypeIconName(CARD_MATERIAL_TYPE matType, int charaId)
	{
		// Buddy and sphere materials switch the prefix to Buddy or Sphere and use a fixed 01 for
		// fusion and 02 for evolution. Every other material type falls through to a Card name
		// carrying its enum value.
		switch(matType) {
			case CARD_MATERIAL_TYPE.BUDDY_FUSION:	return string.Format("Buddy{0:d2}_Element_01", charaId);
			case CARD_MATERIAL_TYPE.BUDDY_EVOLUTION:return string.Format("Buddy{0:d2}_Element_02", charaId);
			case CARD_MATERIAL_TYPE.SPHR_FUSION:	return string.Format("Sphere{0:d2}_Element_01", charaId);
			case CARD_MATERIAL_TYPE.SPHR_EVOLUTION:return string.Format("Sphere{0:d2}_Element_02", charaId);
		}
		return string.Format("Card{0:d2}_Element_{1:d2}", charaId, (int)matType);
	}

	/// <summary>
	/// アイテムのIcon名
	/// </summary>
	public static string getItemIconName(int itemId, int type1, int type2)
	{
		ItemDataContainer idc = TSingleton<ItemDataContainer>.Instance;
		return getItemIconName(idc.getItemCsvData(itemId), type1, type2);
	}
	public static string getItemIconName(ItemCsvData icd, int type1, int type2)
	{
		// A null row returns null; otherwise the row's pict_id becomes the five-digit number in
		// the file name.
		if(icd == null) { return null; }
		return _getItemIconName(type1, type2, icd.pict_id);
	}

	public static string getItemIconNamePictID(int picture_id, int type1, int type2)
	{
		return _getItemIconName(type1, type2, picture_id);
	}


	/// <summary>
	/// アバターパーツのIcon名
	/// </summary>
	public static string getAvatarPartsIconName(int avatarId)
	{
		return _getAvatarPartsIconName(avatarId);
	}

	public static string getCurseFrameIconName(int charaId)
	{
		return string.Format("Curse{0:d2}_Frame_00", charaId);
	}

	public static string getBlessFrameIconName(int charaId)
	{
		return string.Format("Bless{0:d2}_Frame_00", charaId);
	}

	public static string getCardFrameBlankIconName(int charaId)
	{
		return string.Format("Card{0:d2}_FrameBlank", charaId);
	}

	public static string getChatStampIconName(int charaId, int expression)
	{
		return _getChatStampIconName(charaId, expression);
	}

	public static string getChatCmnName(string ext)
	{
		return _getChatCmnName(ext);
	}

    /// <summary>
    /// チャットスタンプの拡張子付き
    /// </summary>
    public static string getChatStampCategoryIconName(int iconId)
    {
        return _getChatStampCategoryIconName(iconId);
    }

    /// <summary>
    /// チャットスタンプの拡張子付き
    /// </summary>
    public static string getChatStampCategoryFilterName(int iconId, bool hit)
    {
        return _getChatStampCategoryFilterName(iconId, hit);
    }

	/// <summary>
	/// Fixed picture ids returned by getRewardPictID; the enum is private, so callers only see the
	/// int values.
	/// </summary>
	enum PICT_ID
	{
		//カードランク用
		CARD_RARERITYRANK_BRONZE = 10040,
		CARD_RARERITYRANK_SILVER = 10041,
		CARD_RARERITYRANK_GOLD   = 10042,

		REWARD_ITEM	= 10010,
		REWARD_GOLD	= 10030,
		REWARD_POINT   = 10050,
	}

	/// <summary>
	/// リワードの画像IDを取得する
	/// </summary>
	public static int getRewardPictID(REWARD_TYPE rewardType, int baseID)
	{
		// Returns a picture id, not a name, and -1 means none was found. That happens for an
		// unlisted reward type, a card rarity whose rank is not bronze, silver or gold, a missing
		// navi row, or a missing costume container or row.
		switch(rewardType) {
		case REWARD_TYPE.CARD:
		case REWARD_TYPE.CARD_STACK:
			// For card rewards baseID is read as a RARITY and reduced to a rank, so several
			// rarities can share one picture.
			CARD_RARITYRANK rank = CardMgr.convRarity2RarityRank((RARITY)baseID);
			switch(rank) {
			case CARD_RARITYRANK.BRONZE:	return (int)PICT_ID.CARD_RARERITYRANK_BRONZE;
			case CARD_RARITYRANK.SILVER:	return (int)PICT_ID.CARD_RARERITYRANK_SILVER;
			case CARD_RARITYRANK.GOLD:		return (int)PICT_ID.CARD_RARERITYRANK_GOLD;
			}
			break;
		case REWARD_TYPE.ITEM:
			return (int)PICT_ID.REWARD_ITEM;
		case REWARD_TYPE.GOLD:
		case REWARD_TYPE.COMPLETE_ITEM:
			return (int)PICT_ID.REWARD_GOLD;
		case REWARD_TYPE.FP:
		case REWARD_TYPE.COIN:
			return (int)PICT_ID.REWARD_POINT;
		case REWARD_TYPE.NAVI_CHARACTER:
			// Navi and costume rewards read the picture id from their own CSV rows, using baseID
			// as the row id.
			NaviDataContainer ndc = TSingleton<NaviDataContainer>.Instance;
			NaviCsvData ndcD = ndc.getNaviCsvData(baseID);
			if(ndcD != null) {
				return ndcD.item_pict_id;
			}
			break;
		case REWARD_TYPE.COSTUME:
			// The costume container is checked for null before use, which the navi branch above
			// does not do.
			if(TSingleton<CostumeContainer>.Instance != null)
			{
				CostumeCsvData ccd = TSingleton<CostumeContainer>.Instance.getData(baseID);
				if(ccd != null)
				{
					return ccd.pict_id;
				}
			}
			break;
		}
		return -1;
	}

	/// <summary>
	/// ギミックアイコン画像名を取得する
	/// </summary>
	public static string getGimmickIconName(int id)
	{
		return _getGimmickIconName(id);
	}

	/// <summary>
	/// フリーページの背景リソース名
	/// </summary>
	public static string getEventPageBgTexName(int event_page_bgpict_id, int type)
	{
		// Type 0 forces the id to 0, so every type-0 page maps to one picture: id 12345 with type
		// 0 gives eventpage_bg_00000000_00.
		if(type == 0)
		{
			event_page_bgpict_id = 0;
		}
		return _getEventPageBgTexName(event_page_bgpict_id, type);
	}
	/// <summary>
	/// フリーページの背景リソース名
	/// </summary>
	public static string getEventPageBannerTexName(int id_2, int type)
	{
		// Same rule as the background: any id with type 0 gives event_banner_00000000_00.
		if(type == 0)
		{
			id_2 = 0;
		}
		return _getEventPageBannerTexName(id_2, type);
	}

	/// <summary>
	/// ロード
	/// </summary>
	public static Texture2D load(string path)
	{
		UnityEngine.Object _tex_obj = null;
		// The result is whatever the callback stored before load returns; if the loader calls back
		// later, this returns null. The as cast also gives null for an asset that is not a
		// Texture2D.
		ServiceLocator<FileLoader>.Instance.load(path, (_data_name, _value) =>
			{
				_tex_obj = _value;
			}
		);

		return _tex_obj as Texture2D;
	}

	//エフェクト用(テクスチャ非圧縮)
	public static Texture2D load_EffectImage(string path)
	{
		UnityEngine.Object _tex_obj = null;
		// Same flow as load apart from the extra false argument passed to the loader, so the same
		// null cases apply.
		ServiceLocator<FileLoader>.Instance.load(path, (_data_name, _value) =>
			{
				_tex_obj = _value;
			},false
		);

		return _tex_obj as Texture2D;
	}

	/// <summary>
	/// 非同期ロード
	/// </summary>
	public static void loadAsync(string path, Action<Texture2D> _on_load_func, object _obj)
	{
		Action<Texture2D> on_load_func = _on_load_func;

		// The callback is checked inside the lambda, so passing null just discards the result; an
		// asset that is not a Texture2D reaches the callback as null through the as cast.
		ServiceLocator<FileLoader>.Instance.loadAsync(path, (_data_name, _value) =>
			{
				if(on_load_func != null)
				{
					on_load_func(_value as Texture2D);
				}
			}, _obj
		);
	}
	public static void loadFilesAsync(string[] _pathArray, Action<Dictionary<string, UnityEngine.Object>> _success, object _caller)
	{
		// Sends several paths in one request; the result arrives as a dictionary of raw objects,
		// with no Texture2D cast.
		ServiceLocator<FileLoader>.Instance.loadAsync(_pathArray, _success, _caller);
	}

	public static void loadCardIconPictIDAsync(int picture_id, int charaId, int bug_ver, Action<Texture2D> success, object caller)
	{
		// bug_ver is passed through; -1 leaves the _NN suffix off the name.
		loadAsync(_getCardIconName(charaId, picture_id, bug_ver), success, caller);
	}

	/// <summary>
	/// カードアイコンの非同期取得
	/// </summary>
	public static void loadCardIconAsync(CardCsvData cd, int charaId, bool is_max_image, Action<Texture2D> success, object caller)
	{
		// A missing row is reported by calling success with null at once instead of starting a
		// load, so the caller's callback still runs.
		if(cd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		// Both branches pass -1, so icons loaded through this overload never get the _NN suffix.
		if(is_max_image)	{ loadCardIconPictIDAsync(cd.pict_id.max, charaId, -1, success, caller); }
		else				{ loadCardIconPictIDAsync(cd.pict_id.normal, charaId, -1, success, caller); }
	}
	public static void loadCardIconAsync(int cardId, int charaId, bool is_max_image, Action<Texture2D> success, object caller)
	{
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		loadCardIconAsync(cdc.getCardCsvData(cardId), charaId, is_max_image, success, caller);
	}
	public static void loadCardIconAsync(proto.CardInfo ci, int charaId, Action<Texture2D> success, object caller)
	{
		if(ci == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		CardCsvData cd = cdc.getCardCsvData(ci.cardid);
		if(cd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}

		// Uses the same level-and-love rule as getCardIconName(proto.CardInfo, int).
		if(CardMgr.isLvMax(ci) && CardMgr.isLoveMax(ci, cd)) {
			loadCardIconAsync(cd, charaId, true, success, caller);
		}
		else {
			loadCardIconAsync(cd, charaId, false, success, caller);
		}
	}

	/// <summary>
	/// カード背景の非同期取得
	/// </summary>
	public static void loadCardBGAsync(int charaId, int rarity, Action<Texture2D> success, object caller)
	{
		// The rarity is a plain int here; _getCardBGName maps 8 to 7.
		loadAsync(_getCardBGName(charaId, rarity), success, caller);
	}
	public static void loadCardBGAsync(CardCsvData cd, int charaId, Action<Texture2D> success, object caller)
	{
		if(cd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadCardBGAsync(charaId, cd.rarity, success, caller);
	}
	public static void loadCardBGAsync(proto.CardInfo ci, int charaId, Action<Texture2D> success, object caller)
	{
		if(ci == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		loadCardBGAsync(cdc.getCardCsvData(ci.cardid), charaId, success, caller);
	}


	/// <summary>
	/// カードフレームの非同期取得
	/// </summary>
	public static void loadCardFrameAsync(int charaId, int rarity, Action<Texture2D> success, object caller)
	{
		// Builds a full path under chrframeNN/, while getCardFrameIconName returns only a bare
		// name and has its own LEGEND and max rules.
		loadAsync(_getCardFrameName(charaId, rarity), success, caller);
	}
	public static void loadCardFrameAsync(CardCsvData cd, int charaId, Action<Texture2D> success, object caller)
	{
		if(cd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadCardFrameAsync(charaId, cd.rarity, success, caller);
	}
	public static void loadCardFrameAsync(proto.CardInfo ci, int charaId, Action<Texture2D> success, object caller)
	{
		if(ci == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		CardDataContainer cdc = TSingleton<CardDataContainer>.Instance;
		loadCardFrameAsync(cdc.getCardCsvData(ci.cardid), charaId, success, caller);
	}


	/// <summary>
	/// キャラIconの非同期取得
	/// </summary>
	public static void loadCharIconAsync(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver, Action<Texture2D> success, object caller)
	{
		loadAsync(_getCharIconName(image_id, part1_id, part2_id, part3_id, bug_ver), success, caller);
	}
	/// <summary>
	/// Returns the same path that loadCharIconAsync loads, without loading anything.
	/// </summary>
	public static string loadCharIconName(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver)
	{
		return  _getCharIconName(image_id, part1_id, part2_id, part3_id, bug_ver);
	}

	/// <summary>
	/// バディIcon(イラスト)の非同期取得
	/// </summary>
	public static void loadBuddyIconPictIDAsync(int picture_id, int charaId, Action<Texture2D> success, object caller)
	{
		// The picture id fills the buddyId parameter of _getBuddyIconName, so it must have at
		// least five digits.
		loadAsync(_getBuddyIconName(charaId, picture_id), success, caller);
	}
	public static void loadBuddyIconAsync(BuddyCsvData bcd, int charaId, Action<Texture2D> success, object caller)
	{
		if(bcd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadBuddyIconPictIDAsync(bcd.pict_id.normal, charaId, success, caller);
	}
	public static void loadBuddyIconAsync(int buddyId, int charaId, Action<Texture2D> success, object caller)
	{
		BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
		loadBuddyIconAsync(bdc.getBuddyCsvData(buddyId), charaId, success, caller);
	}
	public static void loadBuddyIconAsync(proto.BuddyInfo bi, int charaId, Action<Texture2D> success, object caller)
	{
		if(bi == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
		BuddyCsvData bcd = bdc.getBuddyCsvData(bi.buddyid);
		if(bcd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadBuddyIconAsync(bcd, charaId, success, caller);
	}


	/// <summary>
	/// バディ背景(XLパネル)の非同期取得
	/// </summary>
	public static void loadBuddyBGAsync(int charaId, Action<Texture2D> success, object caller)
	{
		// Only charaId affects the path, so every buddy of one chara shares the _01 background.
		loadAsync(_getBuddyBGName(charaId), success, caller);
	}
	public static void loadBuddyBGAsync(BuddyCsvData bcd, int charaId, Action<Texture2D> success, object caller)
	{
		if(bcd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		// The row serves only as a null check; its contents do not change the path.
		loadBuddyBGAsync(charaId, success, caller);
	}
	public static void loadBuddyBGAsync(proto.BuddyInfo ci, int charaId, Action<Texture2D> success, object caller)
	{
		if(ci == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
		loadBuddyBGAsync(bdc.getBuddyCsvData(ci.buddyid), charaId, success, caller);
	}


	/// <summary>
	/// ナビキャラIconの非同期取得
	/// </summary>
	public static void loadAsyncNaviIcon(NaviCsvData ncd, int charaId, Action<Texture2D> success, object caller)
	{
		if(ncd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		// Navi icons always pass -1, so they never get a version suffix.
		loadAsync(_getNaviIconName(charaId, ncd.pict_id, -1), success, caller);
	}
	public static void loadAsyncNaviIcon(int naviId, int charaId, Action<Texture2D> success, object caller)
	{
		NaviDataContainer ndc = TSingleton<NaviDataContainer>.Instance;
		loadAsyncNaviIcon(ndc.getNaviCsvData(naviId), charaId, success, caller);
	}


	/// <summary>
	/// 敵Iconの非同期取得
	/// </summary>
	public static void loadEnemyIconAsync(int charaId, int part1_id, int part2_id, int part3_id, Action<Texture2D> success, object caller)
	{
		// The three parts are joined into one id and then split again for the folder names.
		loadAsync(_getEnemyIconName(charaId, part1_id, part2_id, part3_id), success, caller);
	}
	public static void loadEnemyIconAsync(EnemyCsvData ecd, int charaId, Action<Texture2D> success, object caller)
	{
		if(ecd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		// The row's image_id is used as the enemy id.
		loadAsync(_getEnemyIconName(charaId, ecd.image_id), success, caller);
	}

	/// <summary>
	/// アイテムIconの非同期取得
	/// </summary>
	public static void loadItemIconAsync(ItemCsvData icd, int type1, int type2, Action<Texture2D> success, object caller)
	{
		if(icd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadAsync(_getItemIconName(type1, type2, icd.pict_id), success, caller);
	}
	public static void loadItemIconAsyncFromPictID(int picture_id, int type1, int type2, Action<Texture2D> success, object caller)
	{
		loadAsync(_getItemIconName(type1, type2, picture_id), success, caller);
	}

	/// <summary>
	/// アバターIconの非同期取得
	/// </summary>
	public static void loadAvatarIconAsync(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver, Action<Texture2D> success, object caller)
	{
		loadAsync(_getAvatarIconName(image_id, part1_id, part2_id, part3_id, bug_ver), success, caller);
	}
	/// <summary>
	/// Returns the same path that loadAvatarIconAsync loads, without loading anything.
	/// </summary>
	public static string loadAvatarIconName(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver)
	{
		return  _getAvatarIconName(image_id, part1_id, part2_id, part3_id, bug_ver);
	}

	/// <summary>
	/// アバターパーツIconの非同期取得
	/// </summary>
	public static void loadAvatarPartsIconAsync(int avatarId, Action<Texture2D> success, object caller)
	{
		loadAsync(_getAvatarPartsIconName(avatarId), success, caller);
	}

	/// <summary>
	/// 共通画像の非同期取得
	/// </summary>
	public static void loadCmnAsync(string ext, Action<Texture2D> success, object caller)
	{
		// ext is inserted unchanged after cmn_.
		loadAsync(_getCmnName(ext), success, caller);
	}

	/// <summary>
	/// ガシャに表示されるボタン画像
	/// </summary>
	public static void loadGachaBtnAsync(int id, Action<Texture2D> success, object caller)
	{
		loadAsync(_getGachaBtnName(id), success, caller);
	}

	/// <summary>
	/// 珠画像の非同期取得
	/// </summary>
	public static void loadSphereIconAsync(int sphereId, Action<Texture2D> success, object caller)
	{
		loadAsync(_getSphereIconName(sphereId), success, caller);
	}
	public static void loadSphereBGAsync(int charaId, int rarity, Action<Texture2D> success, object caller)
	{
		loadAsync(_getSphereBGName(charaId, rarity), success, caller);
	}
	public static void loadSphereBGAsync(SphrCsvData scd, int charaId, Action<Texture2D> success, object caller)
	{
		if(scd == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		loadSphereBGAsync(charaId, scd.rarity, success, caller);
	}
	public static void loadSphereBGAsync(proto.SphrInfo si, int charaId, Action<Texture2D> success, object caller)
	{
		if(si == null) {
			//success に null 流したらオブジェクト消された可能性あり
			if(null != success) { success(null); }
			return;
		}
		SphrContainer sphrData = TSingleton<SphrContainer>.Instance;
		// Sphere rows come from SphrContainer.getData; a missing row reaches the overload above as
		// null.
		loadSphereBGAsync(sphrData.getData(si.sphrid), charaId, success, caller);
	}

	/// <summary>
	/// ギミックアイコンの非同期取得
	/// </summary>
	public static void loadGimmickIconAsync(int id, Action<Texture2D> success, object caller)
	{
		loadAsync(_getGimmickIconName(id), success, caller);
	}

	/// <summary>
	/// ギミックアイコンの非同期取得(複数まとめ)
	/// </summary>
	public static void loadGimmickIconsAsync(int[] ids, Action<Dictionary<string, UnityEngine.Object>> success, object caller)
	{
		// ids must not be null, or the foreach throws. Every id is turned into a gimmick path, and
		// all of them go out in one request.
		List<string> files = new List<string>();
		foreach(int _id in ids)
		{
			files.Add(_getGimmickIconName(_id));
		}
		loadFilesAsync(files.ToArray(), success, caller);
	}

	/// <summary>
	/// scene非同期ロードして指定objのTextureを変更する
	/// </summary>
	public static void loadAsyncSceneBg(string path, string _object_name, object caller)
	{
		// GameObject.Find only finds active objects. If nothing matches, or the match has no
		// UITexture, the method returns without loading.
		GameObject targetBgGameObject = GameObject.Find(_object_name);
		if(targetBgGameObject == null) {
			return;
		}
		UITexture targetBgTexture = targetBgGameObject.GetComponent<UITexture>();

		loadAsyncSceneBg(path, targetBgTexture, caller);
	}

	public static void loadAsyncSceneBg(string path, UITexture targetBgTexture, object caller)
	{
		UITexture bg_texture = targetBgTexture;
		if(bg_texture == null) {
			return;
		}

		// Nothing is assigned when the load yields null, so the current texture stays in place.
		loadAsync(path, (Texture2D _tex) => {
			if(_tex == null) {
				return;
			}

			// Main Loop中の非同期Textureのキャッシュ外し対応
			// HideAndDontSave のフラグを外してアンロード対象にする
			bg_texture.mainTexture = _tex;
			bg_texture.mainTexture.hideFlags &= ~HideFlags.HideAndDontSave;
			
		}, caller);
	}


	static string _getCardIconName(int charaId, int cardId, int bug_ver = -1)
	{
		// The lower bound also ensures the id string has at least eight digits, so both Substring
		// calls below stay in range.
		if ( cardId < VALID_CARD_ID ) {
			return string.Empty;//cardidが規定値以下なら無視する
		}
		//01_012_02_1002012_02
		//[キャラ][ひもづいたキャラ][立ち位置][カードバージョン固有番号][バグ対策ver]
		string cardstr = cardId.ToString();
		// The first two digits and the next three become folders: cardId 10120201 with charaId 1
		// and bug_ver 2 gives 05_Image_Assets/chr01/10/120/chr01_10120201_02.
		int cardIndex1 = Global.parseInt((cardstr).Substring(0, 2), 0);
		int cardIndex2 = Global.parseInt((cardstr).Substring(2, 3), 0);
		string path = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", charaId, cardIndex1, cardIndex2);
		// d8 pads to eight digits; since ids here are at least 10000000, the number prints in
		// full.
		string name = string.Format("chr{0:d2}_{1:d8}", charaId, cardId);
		name += ( bug_ver != -1 ) ? string.Format("_{0:d2}", bug_ver) : string.Empty;
		return path + name;
	}

	static string _getCardBGName(int charaId, int rarity)
	{
		string path = IMAGE_ASSETS_PATH + string.Format("chrbg/{0:d2}/", charaId);
		// Rarity 8 shares picture 07, e.g. charaId 2 with rarity 8 gives
		// 05_Image_Assets/chrbg/02/chrbg02_07.
		string name = string.Format("chrbg{0:d2}_{1:d2}", charaId, ((int)rarity == 8 ? 7 : (int)rarity));
		return path + name;
	}

	static string _getCardFrameName(int charaId, int rarity)
	{
		string path = IMAGE_ASSETS_PATH + string.Format("chrframe{0:d2}/", charaId);
		// Uses the same 8-to-7 mapping as _getCardBGName.
		string name = string.Format("Card{0:d2}_Frame_{1:d2}", charaId, ((int)rarity == 8 ? 7 : (int)rarity));
		return path + name;
	}

	static string _getCharIconName(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver = -1)
	{
		//01_020_20_0000101_01
		//[キャラ][スタミナ作成時における運命力][カードバージョン固有番号]
		//[プレビュー時におけるカードバージョン固有番号][バグ対策ver]
		string path = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", image_id, part1_id, part2_id);
		// The parts are concatenated without separators: image 1, part1 20, part2 20, part3 101
		// and bug_ver 1 give chr01/20/020/ and chr01_20020101_01.
		string name = string.Format("chr{0:d2}_{1:d2}{2:d3}{3:d3}", image_id, part1_id, part2_id, part3_id);
		name += (bug_ver != -1) ? string.Format("_{0:d2}", bug_ver) : string.Empty;
		return path + name;
	}

	static string _getBuddyIconName(int charaId, int buddyId)
	{
		//18_180101_0   PictId
		string buddystr = buddyId.ToString();
		// The picture id needs at least five digits, or Substring throws
		// ArgumentOutOfRangeException. For example, 18018010 with charaId 3 gives
		// buddy03/18/018/buddy03_18018010.
		int buddyIndex1 = Global.parseInt((buddystr).Substring(0, 2), 0);
		int buddyIndex2 = Global.parseInt((buddystr).Substring(2, 3), 0);
		string path = IMAGE_ASSETS_PATH + string.Format("buddy{0:d2}/{1:d2}/{2:d3}/", charaId, buddyIndex1, buddyIndex2);
		string name = string.Format("buddy{0:d2}_{1:d8}", charaId, buddyId);
		return path + name;
	}

	static string _getBurstSkillIconName(BURST_SKILL_GENRE genre)
	{
		string path = IMAGE_ASSETS_PATH + "burstskill/";
		string name = string.Format("burstskill_{0:d3}", (int)genre);
		return path + name;
	}

	static string _getNaviIconName(int charaId, int naviId, int bug_ver = -1)
	{
		string naviStr = naviId.ToString();
		// Like cards, the navi id needs at least five digits for these Substring calls.
		int naviIndex1 = Global.parseInt((naviStr).Substring(0, 2), 0);
		int naviIndex2 = Global.parseInt((naviStr).Substring(2, 3), 0);
		string path = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", charaId, naviIndex1, naviIndex2);
		// The name pads to seven digits, not eight as for cards: naviId 1234567 with charaId 5
		// gives chr05/12/345/chr05_1234567.
		string name = string.Format("chr{0:d2}_{1:d7}", charaId, naviId);
		name += (bug_ver != -1) ? string.Format("_{0:d2}", bug_ver) : string.Empty;
		return path + name;
	}

	static string _getEnemyIconName(int charaId, int enemyId)
	{
		string enemystr = enemyId.ToString();
		// Short ids fall back to folder 0. For example, enemyId 123 has three digits, so index1 is
		// 12 and index2 is 0, giving chr01/12/000/chr01_00000123 for charaId 1.
		int enemyIndex1 = (enemystr.Length >= 2) ? Global.parseInt((enemystr).Substring(0, 2), 0) : 0;
		int enemyIndex2 = (enemystr.Length >= 5) ? Global.parseInt((enemystr).Substring(2, 3), 0) : 0;
		string path = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", charaId, enemyIndex1, enemyIndex2);
		string name = string.Format("chr{0:d2}_{1:d8}", charaId, enemyId);
		return path + name;
	}
	static string _getEnemyIconName(int charaId, int part1_id, int part2_id, int part3_id)
	{
		// The parts are joined as 2, 3 and 3 digits and parsed back: 12, 34 and 5 give 12034005,
		// which splits into folders 12 and 034.
		return _getEnemyIconName(charaId, Global.parseInt(string.Format("{0:d2}{1:d3}{2:d3}", part1_id, part2_id, part3_id), 0));
	}

	static string _getItemIconName(int type1, int type2, int itemId)
	{
		//071_00.jpg
		string path = IMAGE_ASSETS_PATH + string.Format("item{0:d1}{1:d1}/", type1, type2);
		// d1 is only a minimum width, so type values of 10 or more add digits; type1 7, type2 1
		// and itemId 23 give item71/item71_00023.
		string name = string.Format("item{0:d1}{1:d1}_{2:d5}", type1, type2, itemId);
		return path + name;
	}

	static string _getAvatarIconName(int image_id, int part1_id, int part2_id, int part3_id, int bug_ver = -1)
	{
		string path = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", image_id, part1_id, part2_id);
		string name = string.Format("chr{0:d2}_{1:d2}{2:d3}{3:d3}", image_id, part1_id, part2_id, part3_id);
		name += ( bug_ver != -1 ) ? string.Format("_{0:d2}", bug_ver) : string.Empty;
		return path + name;
	}

	static string _getAvatarPartsIconName(int avatarId)
	{
		string path = IMAGE_ASSETS_PATH + "avatar/parts/";
		string name = string.Format("avatar_parts_{0:d5}", avatarId);
		return path + name;
	}

	static string _getCmnName(string ext)
	{
		return IMAGE_ASSETS_PATH + string.Format("cmn/cmn_{0}", ext);
	}

	/// <summary>
	/// ガシャに表示されるボタン画像
	/// </summary>
	static string _getGachaBtnName(int id)
	{
		return IMAGE_ASSETS_PATH + string.Format("Gacha/Btn/Gacha_SideBtn{0:D2}", id);
	}

	static string _getSphereIconName(int sphereId)
	{
		string path = IMAGE_ASSETS_PATH + "sphere/";
		string name = string.Format("sphere_{0:d5}", sphereId);
		return path + name;
	}

	static string _getSphereBGName(int charaId, int rarity)
	{
		// Any rarity other than NORMAL, RARE and MILLIONRARE gives 00 here, whereas the sphere
		// base, frame and plus-base names fall back to 01.
		int rarity_save = 0;
		switch((RARITY)rarity)
		{
		case RARITY.NORMAL:			rarity_save = 1;		break;
		case RARITY.RARE:			rarity_save = 2;		break;
		case RARITY.MILLIONRARE:	rarity_save = 3;		break;
		default: break;
		}

		string path = IMAGE_ASSETS_PATH + string.Format("spherebg/{0:d2}/", charaId);
		string name = string.Format("Spherebg{0:d2}_{1:d2}", charaId, rarity_save);
		return path + name;
	}

	static string _getBuddyIconName(int buddyId)
	{
		string path = IMAGE_ASSETS_PATH + "buddy/";
		string name = string.Format("buddy_{0:d5}", buddyId);
		return path + name;
	}

	static string _getBuddyBGName(int charaId)
	{
		string path = IMAGE_ASSETS_PATH + string.Format("buddybg/{0:d2}/", charaId);
		string name = string.Format("Buddybg{0:d2}_{1:d2}", charaId, 1);
		return path + name;
	}

	static string _getChatStampIconName(int charaId, int expression)
	{
		// The chara id is padded to five digits and its first three become the folder: charaId
		// 1203 with expression 4 gives chat/stamp/04/012/chat_stamp_04_01203.
		string charaIdStr = string.Format("{0:D5}", charaId).Substring(0, 3);
		string path = IMAGE_ASSETS_PATH + "chat/stamp/";
		string subPath = string.Format("{0:D2}/{1}/", expression, charaIdStr);
		string name = string.Format("chat_stamp_{0:D2}_{1:D5}", expression, charaId);
		return path + subPath + name;
	}
	static string _getChatCmnName(string ext)
	{
		string path = IMAGE_ASSETS_PATH + "chat/cmn/";
		// ext is appended as is, with no prefix or padding.
		return path + ext;
	}

    /// <summary>
    /// チャットスタンプジャンル
    /// </summary>
    static string _getChatStampCategoryIconName(int iconId)
    {
        string path = IMAGE_ASSETS_PATH + "chat/category/";
        string name = string.Format("chat_category_{0:D3}", iconId);
        return path + name;
    }

    /// <summary>
    /// チャットスタンプジャンルフィルター
    /// </summary>
    static string _getChatStampCategoryFilterName(int iconId, bool hit)
    {
        string path = IMAGE_ASSETS_PATH + "chat/category/";
        // hit selects suffix 01, otherwise 00, e.g. iconId 7 with hit gives
        // chat_category_filter_007_01.
        string name = string.Format("chat_category_filter_{0:D3}_{1:D2}", iconId, hit ? 1 : 0);
        return path + name;
    }

	/// <summary>
	/// ギミックアイコン
	/// </summary>
	static string _getGimmickIconName(int id)
	{
		string path = IMAGE_ASSETS_PATH + "Race/Gimmick/";
		string name = string.Format("gimmick_icon_{0:d5}", id);
		return path + name;
	}

	/// <summary>
	/// フリーページの背景リソース名
	/// </summary>
	static string _getEventPageBgTexName(int event_page_bgpict_id, int type)
	{
		string path = IMAGE_ASSETS_PATH + "eventpage/bg/";
		string name = string.Format("eventpage_bg_{0:d8}_{1:d2}", event_page_bgpict_id, type);
		return path + name;
	}
	/// <summary>
	/// フリーページの背景リソース名
	/// </summary>
	static string _getEventPageBannerTexName(int id_2, int type)
	{
		string path = IMAGE_ASSETS_PATH + "eventpage/banner/";
		string name = string.Format("event_banner_{0:d8}_{1:d2}", id_2, type);
		return path + name;
	}
}
