using UnityEngine;

/// <summary>
/// アイテム個数設定
/// </summary>
public enum ITEM_CONSUME_TARGET
{
	/// <summary>
	/// Zero means unset, the default for a fresh or missing value.
	/// </summary>
	NONE = 0,	// 個数未設定
	HOST,		// アイテムの個数をホストだけ消費する("私を消費アイテムで消費する"とか)
	ALL,		// パーティに参加している全員が、それぞれ設定されているアイテムを消費する。("パーティ全員"の消費アイテムで消費する)	
	/// <summary>
	/// Count sentinel; add targets above it.
	/// </summary>
	sizeof_ITEM_CONSUME_TARGET,
};

/// <summary>
/// アイテムショップ種別
/// </summary>
public enum ITEM_SHOP_TAB_TYPE
{
	ITEM = 0,
	BOSS_KEY,
	STAMP,
	PRESENT,
	EXTEND,

	sizeof_ITEM_SHOP_TAB_TYPE
};

/// <summary>
/// アイテムショップ
/// 買う種類
/// </summary>
public enum ITEM_SHOP_BUY_TYPE
{	
	/// <summary>
	/// Zero is the default, so an unset buy type reads as NONE.
	/// </summary>
	NONE				= 0,
	ITEM,
	STAMP,
	CARD_CONTAINER_MAX_EXTEND,
	CARD_MAX_EXTEND,
}

/// <summary>
/// 販売タイプ
/// </summary>
public enum ITEM_SHOP_STOCK_TYPE
{
	NONE	= 0,
	DAILY,
	TERM,

	/// <summary>
	/// Count sentinel, equal to 3.
	/// </summary>
	sizeof_ITEM_SHOP_STOCK_TYPE,
}
