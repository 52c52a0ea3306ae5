/*
 * Keeps the client's list of owned items and sends item show, use, exchange and gacha requests
 * through ProtoMgr, then merges each response back into that list. Each Send method builds one
 * request, and the matching On handler takes the response. On a nonzero res_code the handler opens
 * an error dialog. Otherwise it updates this cache, and also CardMgr or GameMgr when the response
 * carries cards or user data, before invoking the matching event. The list stays null until
 * OnGetItemData succeeds; until then the query and Update/Add helpers return empty results or do
 * nothing.
 */
using UnityEngine;
using proto_cl;
using proto;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;

/* ---------------------------------------------- */
// ItemInfo
/* ---------------------------------------------- */

public class ItemCache : TSingleton<ItemCache>
{
	public ItemCache()
	{
	}

	/// <summary>
	/// The On handlers normally set these events to null after invoking them, so a subscriber has
	/// to register again before the next request.
	/// </summary>
	public event Action<ItemShowReceiveData> OnGetItemFunc;
	public event Action<ItemUseReceiveData> OnUseItemFunc;
	public event Action<ItemExchangeReceiveData> OnExchangeItemFunc;
	public event Action<GachaItemPlayReceiveData> OnGachaResultFunc;

	/// <summary>
	/// The update methods look up an existing entry by itemid before adding one, so each of them
	/// keeps at most one entry per id.
	/// </summary>
	List<ItemInfo> cache_item_info_list;					// アイテム情報キャッシュリストデータ
	/// <summary>
	/// Holds the play count of the latest GachaItemPlaySend call, so it can still be read after the
	/// response arrives.
	/// </summary>
	int play_count;											// Gachaプレイ回数
	/// <summary>
	/// Holds the latest successful gacha response, as stored by onGachaItemPlay.
	/// </summary>
	GachaItemPlayReceiveData gacha_play_receive_data;		// Gachaプレイレスポンスデータ

	public List<ItemInfo> item_info_list 
	{
		get { return cache_item_info_list; }
		private set { cache_item_info_list = value; }
	}

	public int get_play_count
	{
		get { return play_count; }
		private set { play_count = value; }
	}

	public GachaItemPlayReceiveData get_gacha_play_receive_data
	{
		get { return gacha_play_receive_data; }
		private set { gacha_play_receive_data = value; }
	}

	/// <summary>
	/// Removes every subscriber of the four response events at once; the null checks only skip
	/// assignments that would change nothing.
	/// </summary>
	public void ClearCallbackFunc()
	{
		if (OnGetItemFunc != null) {
			OnGetItemFunc = null;
		}
		if (OnUseItemFunc != null) {
			OnUseItemFunc = null;
		}
		if (OnExchangeItemFunc != null) {
			OnExchangeItemFunc = null;
		}
		if (OnGachaResultFunc != null) {
			OnGachaResultFunc = null;
		}
	}

	/// <summary>
	/// アイテムデータの検索
	/// </summary>
	/// <param name="item_id"></param>
	/// <returns></returns>
	public ItemInfo GetItemInfo(int item_id)
	{
		// キャッシュデータがあったら検索
		if (item_info_list == null) {
			// Returns null both before the list is loaded and when the id isn't owned, so callers
			// can't tell these two cases apart.
			return null;
		}

		// This is a linear search, and the first match wins if an id appears more than once.
		return item_info_list.FirstOrDefault( item => item.itemid == item_id);
	}

	/// <summary>
	/// 指定のタイプ等の一覧をソートして取得.
	/// </summary>
	/// <param name="item_types"></param>
	/// <returns></returns>
	public List<ItemInfo> GetItemInfoList(ITEM_TYPE[] item_types)
	{
		// The returned list is always new, but its entries are the cached ItemInfo objects, so
		// changing an entry's num also changes the cache.
		List<ItemInfo> ret_list = new List<ItemInfo>();		// return用リスト

		// アイテムが取得できていない場合
		if (item_info_list == null) {
			return ret_list;
		}
		// types指定が無い場合
		if (item_types == null || item_types.Length <= 0) {
			return ret_list;
		}

		//検索
		for (int i = 0; i < item_info_list.Count; i++) {
			ItemInfo my_item = item_info_list[i];
			// The item type comes from the CSV master data rather than from ItemInfo, so an owned
			// item missing from that data is skipped.
			ItemCsvData item_csv_data = TSingleton<ItemDataContainer>.I.getItemCsvData(my_item.itemid);
			if (item_csv_data == null) {
				continue;
			}

			// The break adds an item once, even if item_types lists the same type twice.
			for (int j = 0; j < item_types.Length; j++) {
				if (item_types[j] == item_csv_data.item_type) {
					ret_list.Add(my_item);
					break;
				}
			}
		}

		// The result is sorted by ascending itemid, so ids 30, 10 and 20 come back as 10, 20 and
		// 30.
		ret_list.Sort((a, b) => (a.itemid - b.itemid));
		return ret_list;
	}

	/// <summary>
	/// アイテム情報を1件キャッシュ更新する。
	/// 数が0ならキャッシュから削除。
	/// </summary>
	public void UpdateItemCacheInfo(ItemInfo update_item)
	{
		if (item_info_list == null) {
			return;
		}
		if (update_item == null) {
			return;
		}

		// The whole cached entry is replaced rather than num being adjusted, so update_item must
		// carry the absolute count. For example, cached 5 with an update of 3 leaves 3.
		int number = item_info_list.FindIndex( a => a.itemid == update_item.itemid);
		if (number == -1) {
			// An id that isn't cached yet is appended, even when its num is 0.
			item_info_list.Add(update_item);
		}
		else {
			// 数が0だったら削除
			if (update_item.num == 0) {
				item_info_list.RemoveAt(number);
			}
			else {
				item_info_list[number] = update_item;
			}
		}
	}

	/// <summary>
	/// アイテム情報の配列でキャッシュを更新する
	/// </summary>
	/// <param name="item_info_array"></param>
	public void UpdateItemInfoCacheFromArray(ItemInfo[] item_info_array)
	{
		if (item_info_list == null) {
			return;
		}
		if (item_info_array == null) {
			return;
		}
		Dbg.LogWarning("UpdateItemInfoCacheFromArray");
		// Items are applied in array order. If the same itemid appears twice, the later entry
		// wins, and a later num of 0 removes it.
		foreach (ItemInfo item in item_info_array) {
			UpdateItemCacheInfo(item);
		}
	}

	/// <summary>
	/// アイテムの保持情報を増減。
	/// </summary>
	/// <param name="item_info_array"></param>
	public void AddItemCache(ItemInfo[] item_info_array)
	{
		if (item_info_list == null) {
			return;
		}
		if (item_info_array == null) {
			return;
		}

		// Unlike UpdateItemCacheInfo, this adds num as a delta: cached 5 plus incoming 3 gives 8.
		// A negative num lowers the count, and an entry that reaches 0 stays in the list.
		foreach ( ItemInfo item_info in item_info_array) {
			int item_number = item_info_list.FindIndex(item => item.itemid == item_info.itemid);
			if (item_number == -1) {
				item_info_list.Add(item_info);
			}
			else {
				item_info_list[item_number].num += item_info.num;
			}
		}
	}

	/// <summary>
	/// 報酬からアイテムの数を増減
	/// </summary>
	/// <param name="reward_info_array"></param>
	public void AddItemCache(RewardInfo[] reward_info_array)
	{
		if (item_info_list == null) {
			return;
		}
		if (reward_info_array == null) {
			return;
		}

		// Only REWARD_TYPE.ITEM rewards change the cache. Their reward_typeid is used as the
		// itemid, and their num is added as a delta, just as in the ItemInfo overload.
		foreach (RewardInfo reward in reward_info_array) {
			// アイテム以外の場合
			if (reward.type != (int)REWARD_TYPE.ITEM) {
				continue;
			}

			int item_number = item_info_list.FindIndex(i => i.itemid == reward.reward_typeid);
			if (item_number == -1) {
				// A new entry gets only itemid and num set from the reward.
				ItemInfo item_info = new ItemInfo();
				item_info.itemid = reward.reward_typeid;
				item_info.num = reward.num;
				item_info_list.Add(item_info);
			}
			else {
					item_info_list[item_number].num += reward.num;
			}
		}
	}

	public bool IsHaveItemFromID(int item_id)
	{
		if (item_info_list == null) {
			return false;
		}

		// This checks presence only, so an entry kept with num 0 still counts as held.
		ItemInfo item_info = item_info_list.FirstOrDefault( item => item.itemid == item_id );
		return item_info != null;
	}

	public int GetHaveItemNumFromID( int item_id )
	{
		if( item_info_list == null ) {
			return 0;
		}

		ItemInfo item_info = item_info_list.FirstOrDefault( item => item.itemid == item_id );
		// Returns 0 both before the list is loaded and for an id that isn't cached.
		return item_info != null? item_info.num : 0;
	}

	/* ---------------------------------------------- */
	// ItemShow
	/* ---------------------------------------------- */

	public void GetItemDataSend()
	{
		// Sends an ItemShow request with item_type 0. OnGetItemData takes its ItemShowReceiveData
		// response and rebuilds the cache from it.
		var itemData = new ItemShowSendData();
		itemData.item_type = 0;
		ProtoMgr.instance.ItemShowSend(itemData);
	}

	public void OnGetItemData(ItemShowReceiveData receiveData, CommonReceiveData ret2)
	{
		// On an error the cache keeps its earlier contents. Unlike the other handlers, the
		// subscriber still gets receiveData rather than null.
		if (ret2.res_code != 0) {
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref ret2, DialogMgr.ERROR_DIALOG_CB.CLOSE);

			if (OnGetItemFunc != null) {
				OnGetItemFunc(receiveData);
			}
			OnGetItemFunc = null;
			return;
		}

		if (receiveData.items != null) {
			// The server array replaces the whole list, discarding any local changes. A null array
			// gives an empty list, so the cache still counts as loaded.
			item_info_list = receiveData.items.ToList();
		}
		else {
			item_info_list = new List<ItemInfo>();
		}
		if (OnGetItemFunc != null) {
			OnGetItemFunc(receiveData);
		}
		OnGetItemFunc = null;
	}

	/* ---------------------------------------------- */
	// ItemUse
	/* ---------------------------------------------- */
	public void UseItemSend(int itemid)
	{
		var itemList = new ItemUseSendData() {
			itemid = itemid,
		};
		ProtoMgr.instance.ItemUseSend(itemList);
	}

	public void OnUseItem(ItemUseReceiveData receive_data, CommonReceiveData ret2)
	{
		// An error passes null to the subscriber and leaves the cache unchanged.
		if (ret2.res_code != 0) {
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref ret2, DialogMgr.ERROR_DIALOG_CB.CLOSE);

			if (OnUseItemFunc != null) {
				OnUseItemFunc(null);
			}
			OnUseItemFunc = null;
			return;
		}

		// receive_data.item carries the used item's new absolute state: the entry is replaced, or
		// removed when num is 0.
		int number = item_info_list.FindIndex(a => a.itemid == receive_data.item.itemid);
		if (number == -1) {
			// If the item isn't cached, the error is only logged. The subscriber is dropped
			// without being called, and AP and BP are not updated.
			Dbg.LogError("Not Caching Item Id : " + receive_data.item.itemid);
			OnUseItemFunc = null;
			return;
		}
		else {
			// 数が0だったら削除
			if (receive_data.item.num == 0) {
				item_info_list.RemoveAt(number);
			}
			else {
				item_info_list[number] = receive_data.item;
			}
		}
		// AP and BP from the response reach GameMgr before the subscriber runs, so the subscriber
		// sees the new values.
		TSingleton<GameMgr>.I.setUserInfoAp(receive_data.ap, receive_data.ap_max, receive_data.ap_next_sec);
		TSingleton<GameMgr>.I.setUserInfoBp(receive_data.bp, receive_data.bp_max, receive_data.bp_next_sec);

		if (OnUseItemFunc != null) {
			OnUseItemFunc(receive_data);
		}
		OnUseItemFunc = null;
	}

	/// <summary>
	/// アバター購入レスポンス時にキャッシュアイテム情報を更新する
	/// </summary>
	/// <param name="receive_data">アバターショップ購入結果受信データ</param>
	public void OnUseItem(AvatarShopBuyReceiveData receive_data)
	{
		// Only items already in the cache are replaced or removed at 0; unknown ids are skipped
		// rather than added. No event fires here.
		if (receive_data == null) {
			return;
		}
		if (receive_data.items == null) {
			return;
		}
		for (int i = 0; i < receive_data.items.Length; ++i) {
			int number = item_info_list.FindIndex(a => a.itemid == receive_data.items[i].itemid);
			if (number == -1) {
				continue;
			}

			// 数が0だったら削除
			if (receive_data.items[i].num == 0) {
				item_info_list.RemoveAt(number);
			}
			else {
				item_info_list[number] = receive_data.items[i];
			}
		}
	}

	/* ---------------------------------------------- */
	// ItemExchange
	/* ---------------------------------------------- */
	public void ExchangeItemSend(int exchange_id, int set_num)
	{
		// The exchange id travels in the itemid field, and change_sets carries how many sets to
		// exchange.
		var itemList = new ItemExchangeSendData() {
			itemid = exchange_id,
			change_sets = set_num,
		};
		ProtoMgr.instance.ItemExchangeSend(itemList);
	}

	/// <summary>
	/// アイテム交換
	/// </summary>
	/// <param name="receive_data"></param>
	/// <param name="ret2"></param>
	public void OnExchangeItem(ItemExchangeReceiveData receive_data, CommonReceiveData ret2)
	{
		// An error opens a dialog and passes null to the subscriber.
		if (ret2.res_code != 0) {
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref ret2, DialogMgr.ERROR_DIALOG_CB.CLOSE);

			if (OnExchangeItemFunc != null) {
				OnExchangeItemFunc(null);
			}
			OnExchangeItemFunc = null;
			return;
		}
		// A null payload returns here without invoking or clearing OnExchangeItemFunc.
		if (receive_data == null) {
			return;
		}
		// カードを取得した場合
		if (receive_data.new_cards != null) {
			// Cards, card stacks, sphrs and buddys go to CardMgr. new_items are added to this
			// cache as count deltas through AddItemCache.
			TSingleton<CardMgr>.I.addCardInfo(receive_data.new_cards);
		}

		// カードスタックを取得した場合
		if (receive_data.new_stack_cards != null) {
			TSingleton<CardMgr>.I.addCardStackInfo(receive_data.new_stack_cards);
		}

		// アイテムを取得した場合
		if (receive_data.new_items != null) {
			// アイテム取得
				AddItemCache(receive_data.new_items);
		}

		// てのひらを取得した場合
		if (receive_data.new_sphrs != null) {
			TSingleton<CardMgr>.I.addSphrInfo(receive_data.new_sphrs);
		}

		// サポートカードを取得した場合
		if (receive_data.new_buddys != null) {
			TSingleton<CardMgr>.I.addBuddyInfo(receive_data.new_buddys);
		}

		// ナビゲーターキャラクターが解放された場合
		if (receive_data.result_rewards != null && receive_data.result_rewards.Length >= 1) {
			foreach (ResultRewardInfo result in receive_data.result_rewards) {
				switch ((REWARD_TYPE)result.reward.type) {
				case REWARD_TYPE.NAVI_CHARACTER:	// ナビゲーターキャラクター
					TSingleton<GameMgr>.I.unlockNaviCharacter(result.reward);
					break;
				}
			}
		}

		// 使用アイテム更新
		UpdateItemCacheInfo(receive_data.use_item);

		// By this point the consumed use_item has been set to the server's count (removed at 0,
		// ignored if null), so the subscriber reads updated data.
		if (OnExchangeItemFunc != null) {
			OnExchangeItemFunc(receive_data);
		}
		OnExchangeItemFunc = null;
	}

	//---------------------------------------------------------------------------
	/** @brief  Gachaのプレイリクエスト送信
	@param  itemID      Gachaのアイテム番号
	@param  playCount   ガチャをプレイする回数
	*/
	//---------------------------------------------------------------------------
	public void GachaItemPlaySend( int itemID, int playCount)
	{
		GachaItemPlaySendData sendData = new GachaItemPlaySendData ();

		sendData.itemid = itemID;
		sendData.play_count = playCount;
		// Saved before sending so get_play_count reports the requested count while the response is
		// pending.
		get_play_count = playCount;

		/////////////////////////////////////////////
		// ハッシュ値

		const string hashId = "00000000000000000000000000";
		// gacha_hash is the Base64 SHA-1 of the UTF-8 bytes of the user id text, followed by
		// twelve characters. Each character is a fixed slice of hashId parsed in base 16, 10 or 8
		// and used as a char code, so changing any slice, base or order changes the digest.
		byte[] hashData;
		
		// ユーザIDを付与
		string hashSource = GameMgr.I.User.userid.ToString();

		// コード生成用の文字列
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(0,2),16));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(2,2),16));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(4,2),16));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(6,2),16));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(8,2),10));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(10,2),10));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(12,3),10));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(15,2),10));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(17,2),8));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(19,2),8));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(21,2),8));
		hashSource += Convert.ToChar(Convert.ToInt32(hashId.Substring(23,3),8));
			
		hashData = Encoding.UTF8.GetBytes(hashSource);

		// ハッシュオブジェクト生成
		var SHA1 =  new SHA1Managed();
		sendData.gacha_hash = Convert.ToBase64String(SHA1.ComputeHash(hashData));

		ProtoMgr.instance.GachaItemPlaySend(sendData);
	}

	//---------------------------------------------------------------------------
	/** @brief  Gachaのプレイのレスポンス受信
	@param  recieveData 受信データ
	@param  ret2        受信共通データ
	*/
	//---------------------------------------------------------------------------
	public void onGachaItemPlay(ref GachaItemPlayReceiveData recieveData, CommonReceiveData ret2)
	{
		if (ret2.res_code != 0) {
			Debug.Log(ret2.res_str);
			// An error logs res_str, opens a dialog and passes null to the subscriber without
			// touching any cache.
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref ret2, DialogMgr.ERROR_DIALOG_CB.CLOSE);

			if (OnGachaResultFunc != null) {
				OnGachaResultFunc(null);
			}
			OnGachaResultFunc = null;
			return;
		}

		// Cards, stacks, sphrs and buddys are cached in CardMgr, the user record goes to GameMgr
		// by ref, and the gacha item's absolute count goes through UpdateItemCacheInfo.
		CardMgr cmgr = TSingleton<CardMgr>.I;

		// 各データのキャッシュ
		if(TSingleton<CardMgr>.I != null){
			cmgr.addCardInfo(recieveData.cards);
			cmgr.addCardStackInfo(recieveData.stack_cards);
			cmgr.addSphrInfo(recieveData.sphrs);
			cmgr.addBuddyInfo(recieveData.buddys);
		}
		// ユーザ情報のキャッシュ
		TSingleton<GameMgr>.I.setUserInfo(ref recieveData.user);
		// アイテム情報のキャッシュ
		UpdateItemCacheInfo(recieveData.item);

		// Stored before the callback, so get_gacha_play_receive_data already returns this response
		// inside the subscriber.
		this.get_gacha_play_receive_data = recieveData;
		if (OnGachaResultFunc != null) {
			OnGachaResultFunc(recieveData);
		}
		OnGachaResultFunc = null;
	}
}
