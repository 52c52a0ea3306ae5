/*
 * Shows one reward from a box gacha's random gift list inside a scrolling list and opens its
 * detail on a long press. Each item finds its list in GachaMgr.BoxGachaGiftList by the parent
 * window's gachaId and picks its entry by its own index, so the parent must set gachaId before
 * items update. Touch callbacks set press and hover flags, and Update checks them each frame.
 * Scrolling far enough clears both flags. Card rewards open CardInfoWindow, while most other
 * rewards close the parent window and reopen it when the item detail window finishes.
 */
using UnityEngine;
using proto;
using ui.cardinfo;
using System;

public class GachaRandomGiftListItem : ui.common.DynamicListItem {
	[SerializeField]
	private ui.gacha.GachaRandomGiftWindow		windowParent	= null;

	[SerializeField]
	private GiftInfo						iconGachaGift	= new GiftInfo();

	private bool							isTouchPress	= false;
	private bool							isMouseOver		= false;
	private Vector3							posTouchPress	= Vector3.zero;


	/// <summary>
	/// Opens the detail once per press. Both flags must be set and the press must have lasted 0.3
	/// seconds or more. Both flags are then cleared so later frames don't open it again.
	/// </summary>
	protected void Update(){
		//報酬ボタンが押されていないので対象外。
		if(isTouchPress == false){ return; }
		//マウスオーバーしていないのであれば処理を行う必要はない。
		if(isMouseOver == false ){
			return;
		}

		if( TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f )
		{
			//報酬詳細ウィンドウを開く
			var gacha = ServiceLocator<GachaMgr>.InstanceOrNull;
			if(gacha != null){
				var gacchaGiftList = gacha.BoxGachaGiftList[windowParent.gachaId];
				if((gacchaGiftList!=null) && index < gacchaGiftList.Count){
					OnOpenItemInfoWindow( gacchaGiftList[index] );
				}
			}
			isTouchPress = false;
			isMouseOver		= false;
		}
	}

	protected override bool updateItem(){
		var gacha = ServiceLocator<GachaMgr>.InstanceOrNull;
		if(gacha == null){
			return base.updateItem();
		}
		var gacchaGiftList = gacha.BoxGachaGiftList[windowParent.gachaId];
		if(gacchaGiftList == null){
			return base.updateItem();
		}
		if(index >= gacchaGiftList.Count){
			return base.updateItem();
		}

		//報酬情報を設定する
		SetGiftIcon( gacchaGiftList[index] );

		return base.updateItem();
	}

	//アイテム詳細ウィンドウオープン
	private void OnOpenItemInfoWindow( RewardInfo a_info ){
		if( a_info == null ){
			return;
		}
		switch(a_info.type){
			case (int)REWARD_TYPE.CARD_STACK:
			case (int)REWARD_TYPE.CARD:{
				if(CardInfoWindow.Instance != null) {
					CardInfoWindow.Instance.set( a_info, false );
					CardInfoWindow.Instance.open(
						CardInfoWindow.DECIDEBTN_TYPE.NONE,
						false,
						true );
				}
			}break;
			// Coin and gold rewards have no detail view, so nothing opens for them.
			case (int)REWARD_TYPE.COIN:
			case (int)REWARD_TYPE.GOLD:{
			}break;
			default:{
				//スカルくんは対象外。
				if( (a_info.type == (int)REWARD_TYPE.BUDDY) && (a_info.reward_typeid == 6033) ){

					//何もしない
				}else{

					// The parent is closed first and the detail window gets a callback that calls
					// Open on it again, so the gift list is hidden while the detail is shown and
					// returns when it ends.
					var window = windowParent;
					window.Close();
					window.OpenItemInfoWindow( a_info,
						() => {
							window.Open();
						}
					);
				}
			}break;
		}
	}


	//報酬情報を設定する
	private void SetGiftIcon( RewardInfo a_info ){
		iconGachaGift.SetVisible(true);
		iconGachaGift.SetGiftInfo( a_info );
	}


	#region touch_mouse_event関連関数
	public override void notifyPress(bool isPress){
		//報酬ボタンが押されたと記録する
		isTouchPress = true;
	}

	public override void notifyMouseOver(){
		isMouseOver  = true;
		posTouchPress   = TSingleton<InputMgr>.Instance.getLastPos( 0 );
	}
	
	public override void notifyMouseOut(){
		isMouseOver  = false;
	}

	public override void notifyRelease( bool a_is_continue ){
		isMouseOver  = false;
		//スクロール対応は、スクロールビューで対応しているのでいらない
	}

	public override void notifyScroll(){
		base.notifyScroll();

		if(isMouseOver && (TSingleton<InputMgr>.Instance.isPush()==false)){
			// Cancels a pending long press once the pointer is no longer pushed and has moved 10
			// units or more from where hover began. Squared lengths are compared: a move of (6, 8)
			// gives 100, which meets 10 × 10.
			if( (TSingleton<InputMgr>.Instance.getLastPos( 0 ) - posTouchPress).sqrMagnitude >= 10.0f * 10.0f ){
				isMouseOver  = false;
				isTouchPress = false;
			}
		}
	}
	#endregion



	[Serializable]
	public class GiftInfo{
		[SerializeField]
		private ui.common.RewardIcon			iconGift		= null;

		public void SetGiftInfo(RewardInfo _info){
			iconGift.setReward( _info, true, false );
		}
		public void SetVisible(bool _bool){
			iconGift.gameObject.SetActive(_bool);
		}
	}
}
