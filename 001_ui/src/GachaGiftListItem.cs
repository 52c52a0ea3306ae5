/*
 * Draws one box gacha gift icon per list index from the first list in GachaMgr.BoxGachaGiftList,
 * and opens a detail window on a long press. notifyPress and notifyMouseOver raise two flags, and
 * Update waits until both are set and the press has lasted 0.3 seconds. It then opens the window
 * for the same index and clears the flags. Mouse-out and release clear the hover flag, and a drift
 * of 10 units or more while scrolling without the finger down clears both. Card rewards go to
 * CardInfoWindow, coin and gold open nothing, and other rewards close the parent check window and
 * reopen it from the detail window's callback.
 */
using System;
using UnityEngine;
using ui.common;
using ui.cardinfo;

/// <summary>
/// ガチャアイテム特典情報
/// </summary>
public class GachaGiftListItem : ui.common.DynamicListItem
{
	[SerializeField]
	private ui.gacha.GachaCheckWindow windowParent;
	//-- Field ----
	[SerializeField]
	private GiftInfo iconGachaGift = new GiftInfo();

	//--  プレス時の判別処理用 -- 

	private bool isTouchPress = false;
	private bool isMouseOver = false;
	/// <summary>
	/// Pointer position captured on mouse-over; notifyScroll measures the drift from here.
	/// </summary>
	private Vector3 posTouchPress = Vector3.zero;

	[Serializable]
	public class GiftInfo
	{
		//-- Field ----
		[SerializeField]
		private RewardIcon iconGift;
		[SerializeField]
		private NumberSetting labelNumber;

		//-- Public Method --
		public void SetGiftInfo(proto.RewardInfo reward)
		{
			bool isRandom = ( reward.type == (int)REWARD_TYPE.UNI_CONVERT && reward.reward_typeid == (int)USECON_SPECIAL.RANDOM_GIFT_CHOICE);

			// ランダムチョイス　特別表示処理（数量はランダム不明につき非表示に固定）
			this.iconGift.setReward( reward, !isRandom, false );
		}

		//表示変更
		public void SetVisible(bool visible)
		{
			this.iconGift.gameObject.SetActive(visible);
		}
	}

	// Update
	protected void Update()
	{
		//プレスチェック
		if (!isTouchPress)
		{
			return;
		}

		//位置重なりチェック
		if (!isMouseOver)
		{
			return;
		}

		// Fires once the press time reaches 0.3 s, and both flags are cleared afterwards, so one
		// press opens at most one window.
		bool check = TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f;
		if (check)
		{
			//山札情報を取り出す
			var gachaMgr = ServiceLocator<GachaMgr>.instance;
			if (null != gachaMgr && null != gachaMgr.BoxGachaGiftList[0])
			{
				if (itemIndex < gachaMgr.BoxGachaGiftList[0].Count)
				{
					OnOpenItemInfoWindow(gachaMgr.BoxGachaGiftList[0][itemIndex]);
				}
			}
			isTouchPress = false;
			isMouseOver = false;
		}
	}

	// 項目が更新された
	protected override bool updateItem()
	{
		//山札情報を取り出す
		var gachaMgr = ServiceLocator<GachaMgr>.instance;
		if (null == gachaMgr)
		{
			// Every path still calls base.updateItem, so the base refresh runs even when this
			// index has no gift and the icon is left as it was.
			return base.updateItem();
		}

		if (null == gachaMgr.BoxGachaGiftList[0])
		{
			return base.updateItem();
		}

		if (itemIndex >= gachaMgr.BoxGachaGiftList[0].Count)
		{
			return base.updateItem();
		}

		SetGiftIcon(gachaMgr.BoxGachaGiftList[0][itemIndex]);

		return base.updateItem();
	}

	//アイテム情報ウィンドウ
	void OnOpenItemInfoWindow(proto.RewardInfo info)
	{
		if (info == null)
		{
			return;
		}

		switch ((REWARD_TYPE)info.type)
		{
		case REWARD_TYPE.CARD_STACK:
		case REWARD_TYPE.CARD:
			{
				//カード
				if (CardInfoWindow.i != null)
				{
					CardInfoWindow.i.set(info, false);
					CardInfoWindow.i.open(CardInfoWindow.DECIDEBTN_TYPE.NONE, false, true, 0, CardInfoWindow.BACKBTN_TYPE.BACK, CardInfoStatus.DISP_TYPE.NONE);
				}
			}
			return;
			
		case REWARD_TYPE.COIN:
		case REWARD_TYPE.GOLD:
			{
				//コイン・ゴールド
			}
			return;

		default:
			{
				// The parent window is closed here and is reopened only through the callback
				// handed to the detail window.
				windowParent.Close();
				if (info.type == (int)REWARD_TYPE.UNI_CONVERT && info.reward_typeid == (int)USECON_SPECIAL.RANDOM_GIFT_CHOICE)
				{
					// ランダムな景品を選択
					windowParent.OpenRandomGiftWindow(info, () => {
						windowParent.Open();
					});
				}
				else
				{
					windowParent.OpenItemInfoWindow( info, ()=>{
						windowParent.Open();
					} );
				}
			}
			return;
		}
	}

	//ギフトアイコン設定
	private void SetGiftIcon(proto.RewardInfo info)
	{
		iconGachaGift.SetVisible(true);
		iconGachaGift.SetGiftInfo(info);
	}
	
	//-- Event --
	public override void notifyPress(bool on) {
		isTouchPress = true;
	}

	public override void notifyMouseOver() {
		isMouseOver = true;
		posTouchPress = TSingleton<InputMgr>.Instance.getLastPos(0);
	}

	public override void notifyMouseOut() {
		isMouseOver = false;
	}

	public override void notifyRelease(bool isCancel) {
		isMouseOver = false;
	}

	public override void notifyScroll() {
		base.notifyScroll();

		if (isMouseOver) {
			if (TSingleton<InputMgr>.Instance.isPush()) {
				//押している最中はドラッグ可能
			}
			else {
				//離れた指から一定の距離以上離れていたらアウトだと判定
				float	len	= (TSingleton<InputMgr>.Instance.getLastPos(0) - posTouchPress).sqrMagnitude;
				// Compares squared lengths, so 10 units becomes 100; a drift of (6, 8) already
				// reaches it and cancels the long press.
				if (len >= 10.0f * 10.0f) {
					isMouseOver = false;
					isTouchPress = false;
				}
			}
		}
	}
}
