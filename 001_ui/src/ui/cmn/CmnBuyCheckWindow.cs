/*
 * Confirmation window for buying a shop lineup entry in a chosen quantity. SetBuyItemInfo stores
 * the entry before opening, and DoOpen fills in the name, price, payment currency, holdings and
 * icons from it. DoInitialize creates a hidden number picker and a hidden warning window
 * asynchronously, and each creation is bracketed by InitWait and InitWaitEnd. The picker lists
 * quantities from 1 up to the affordable maximum, and a decision there updates buyNum, the
 * quantity label and the total price. Buying one unit raises onBuyButtonFunc directly with the
 * count, while more units route the same handlers through the warning window, and DoClose detaches
 * them again.
 */
using UnityEngine ;
using System.Collections.Generic ;
using System.Linq ;
using System;

using proto ;
using ui.common ;

namespace ui.cmn {
	/// CmnBuyCheckWindow
	public class CmnBuyCheckWindow : CmnWindowBase {
		#region class定義用
		#endregion

		#region Eventハンドラ用
		/// <summary>
		/// Raised with the chosen quantity when the purchase is confirmed: directly for one unit,
		/// or from the warning window, which receives this event's handlers, for more.
		/// </summary>
		public event Action< int > onBuyButtonFunc ;
		/// <summary>
		/// Raised on cancel and on back navigation; its handlers are also handed to the warning
		/// window when that window is opened.
		/// </summary>
		public event Action onCancelButtonFunc ;
		#endregion

		#region UI Object
		[SerializeField]
		private	UILabel	bodyText ;

		/// <summary>
		/// Parents for the purchased item's icon. DoOpen hides both at its start, and the matching
		/// OnSet method reactivates only the one it fills.
		/// </summary>
		[SerializeField]
		private	Transform	itemIconLink ;

		[SerializeField]
		private	Transform	chatIconLink ;

		[SerializeField]
		private UILabel nameLabel ;

		/// <summary>
		/// Parent for the icon of the currency or item being paid with.
		/// </summary>
		[SerializeField]
		private	Transform	payItemIconLink ;

		[SerializeField]
		private	UILabel	priceNumLabel ;

		[SerializeField]
		private	UILabel	payItemTitleLabel ;

		[SerializeField]
		private UILabel payItemNameLabel ;

		[SerializeField]
		private UILabel payItemNumLabel ;

		[SerializeField]
		private UILabel payItemUnitLabel ;

		[SerializeField]
        private UILabel itemSetNumLabel ;

		[SerializeField]
		private UILabel itemSetLabel ;

		[SerializeField]
		private UILabel buyButtonLabel ;
		#endregion

		#region member
		/// <summary>
		/// Lineup entry on display, set through SetBuyItemInfo; DoOpen shows nothing while it is
		/// null.
		/// </summary>
		private proto.ItemShopLineupInfo buyInfo ;
		/// <summary>
		/// Picker row index; after every reset or picker decision buyNum equals currentSelectIndex
		/// + 1, so row 0 means one unit.
		/// </summary>
		private int currentSelectIndex ;
		private int buyNum = 1 ;
		/// <summary>
		/// Icons are created lazily on first open and kept, so later opens only refresh their data.
		/// </summary>
		ItemIcon10_00 payItemIcon ;
		ItemIcon10_00 itemIcon ;
		ChatSelectIcon chatIcon ;

		/// <summary>
		/// Both child windows are created hidden in DoInitialize and stay null if creation returned
		/// no object.
		/// </summary>
		CmnTextPickerWindow itemSetNumSelectWindow;
		CmnBuyCheckWarningWindow buyCheckWarningWindow ;
		#endregion

		protected override bool DoInitialize()
		{
			base.DoInitialize() ;

			// Every callback path, including a null result, calls InitWaitEnd, so each InitWait is
			// matched by exactly one end.
			InitWait() ;
			UIMgr.create2DAsync( "Cmn_WindowPicker" , Global.ANCHOR.C , Global.LAYER.N_TOP, ( gameObj ) =>
			{
				// 生成完了通知
				if( gameObj == null ) {
					InitWaitEnd() ;
					return ;
				}

				itemSetNumSelectWindow = gameObj.GetComponent<CmnTextPickerWindow>();
				// Lets picker choices update this window's quantity and price.
				itemSetNumSelectWindow.OnDecisionButtonFunc += this.OnDecisionItemSetNum ;
				// Stays hidden until OnOpenItemSetNumSelectWindow opens it with rows.
				gameObj.SetActive( false ) ;
				InitWaitEnd() ;
			}, this
			
			) ;
			
			InitWait() ;
			UIMgr.create2DAsync( "Cmn_WindowBuyChk03" , Global.ANCHOR.C , Global.LAYER.N_TOP, ( gameObj ) =>
			{
				// 生成完了通知
				if( gameObj == null ) {
					InitWaitEnd() ;
					return ;
				}

				// No handlers are attached here; OnBuyButton attaches this window's events just
				// before opening it.
				buyCheckWarningWindow = gameObj.GetComponent<CmnBuyCheckWarningWindow>();
				gameObj.SetActive( false ) ;
				InitWaitEnd() ;
			}, this
			) ;

			// Fixed labels are set once from the shop string table and do not depend on the lineup
			// entry.
			bodyText.text = StrTable.getString(StrTable.MAIN_ID.SHOP , 10 , 12 ) ;
			itemSetLabel.text = StrTable.getString(StrTable.MAIN_ID.SHOP , 10 , 13 ) ;
			buyButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.SHOP , 10 , 14 ) ;
			payItemTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.SHOP , 10 , 15 ) ; 
			return true ;

		}

		protected override void DoDestroy()
		{
			if( itemIcon != null ) {
				GameObject.Destroy( itemIcon.gameObject ) ;
				itemIcon = null ;
			}
		}

		protected override void DoClose()
		{
			if( buyCheckWarningWindow != null ) {
				buyCheckWarningWindow.onBuyButtonFunc -= onBuyButtonFunc ;
				buyCheckWarningWindow.onCancelButtonFunc -= onCancelButtonFunc ;
			}
			base.DoClose() ;
		}

		protected override void DoOpen()
		{
			if( buyInfo == null ) {
				return ;
			}

			nameLabel.text = buyInfo.lineup_name ;

			// 表示購入数と[購入上限]の購入個数を比較
			int currentHaveNum = ShopMgr.GetHaveNumFromPayType(buyInfo.pay_type, buyInfo.pay_typeid ) ;
			// Upper bound from ShopMgr based on holdings, unit price and the entry's purchase
			// limit; the same value bounds the picker rows.
			int num50 = ShopMgr.GetBuyMaxNum( currentHaveNum, buyInfo.price, buyInfo.buy_num_max ) ;

			// 購入個数が[購入上限]を超える場合、購入個数をリセット
			if( buyNum > num50 ) {
				buyNum = 1 ;
				currentSelectIndex = 0 ;
			}

			itemSetNumLabel.text = buyNum.ToString() ;
			// 価格表示更新
			UpdatePriceDisp();
			
			itemIconLink.gameObject.SetActive(false);
			chatIconLink.gameObject.SetActive(false);

			// 画像idが設定されている場合、画像idでアイコン表示
			// 画像idが設定されていない場合　購入するItemの種類で判定してどちらを表示するか切り替える
			if( buyInfo.pictid != 0 ) {
				if( itemIcon == null ) {
					InitWait();
					// The callback ends the wait and fills the icon once it exists.
					UIMgr.create2DAsync( "Item/Item10_00" , itemIconLink, ( gameObj ) =>
					{
						OnCreateItemIcon( gameObj ) ;

					}, this );
					
				} else {
					OnSetItemIcon() ;
				}
			} else {
				proto.ItemShopLineupInteriorInfo interiorInfo = buyInfo.interiors[ 0 ];
				// "STAMP"の場合はチャットアイコン
				if ( interiorInfo.buy_type == ITEM_SHOP_BUY_TYPE.STAMP )
				{
					if( chatIcon == null ) {
						InitWait();
						UIMgr.create2DAsync( "Chat/Chat_00" , chatIconLink, ( gameObj ) =>
						{
							OnCreateChatIcon( gameObj ) ;

						}, this );
						
					} else {
						OnSetChatIcon() ;
					}
				}
				else
				{
					if( itemIcon == null ) {
						InitWait();
						UIMgr.create2DAsync( "Item/Item10_00" , itemIconLink, ( gameObj ) =>
						{
							OnCreateItemIcon( gameObj ) ;

						}, this );
						
					} else {
						OnSetItemIcon() ;
					}
				
				}
			}

			// Sets the payment name and unit suffix for each payment type. ITEM reads its name
			// from the item CSV data and the other listed types use string-table entries; a type
			// not listed keeps the previous labels.
			switch( buyInfo.pay_type ) {
			case PAY_TYPE.ITEM :
				ItemCsvData csv = TSingleton<ItemDataContainer>.Instance.getItemCsvData( buyInfo.pay_typeid ) ;
				payItemNameLabel.text = csv.name ;
				payItemUnitLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP , 10 , 16 , StrTable.getString(StrTable.MAIN_ID.COMMON , 10 , 4 ) ) ;
				break ;
			case PAY_TYPE.COIN :
				payItemNameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON , 20 , 0 ) ;
				payItemUnitLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP , 10 , 16 , StrTable.getString(StrTable.MAIN_ID.COMMON , 10 , 4 ) ) ;
				break ;
			case PAY_TYPE.SECURE_COIN :
				payItemNameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON , 20 , 3 ) ;
				payItemUnitLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP , 10 , 16 , StrTable.getString(StrTable.MAIN_ID.COMMON , 10 , 4 ) ) ;
				break ;
			case PAY_TYPE.FP :
				payItemNameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON , 20 , 1 ) ;
				payItemUnitLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP , 10 , 16 , StrTable.getString(StrTable.MAIN_ID.COMMON , 10 , 3 ) ) ;
				break ;
			case PAY_TYPE.GOLD :
				payItemNameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON , 20 , 2 ) ;
				payItemUnitLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP , 10 , 16 , StrTable.getString(StrTable.MAIN_ID.COMMON , 10 , 5 ) ) ;
				break ;
			}

			// Payで保有しているOBJのカウント取得
			payItemNumLabel.text = currentHaveNum.ToString() ;

			// Itemのアイコンを表示
			if( payItemIcon == null ) {
				InitWait();
				// The pay icon is created once under payItemIconLink and reused by later opens.
				UIMgr.create2DAsync( "Item/Item10_00" , payItemIconLink, ( gameObj ) =>
				{
					OnCreatePayItemIcon( gameObj ) ;

				}, this );
				
			} else {
				OnSetPayItemIcon() ;
			}
			
		}

		/// <summary>
		/// Switching to a different lineup id resets the quantity to one, while passing the same
		/// entry again keeps the earlier choice. When buyInfo is still null, the comparison is
		/// skipped and buyNum is left as it is.
		/// </summary>
		public void SetBuyItemInfo( proto.ItemShopLineupInfo _buyInfo )
		{
			if (buyInfo != null && buyInfo.item_shop_lineupid != _buyInfo.item_shop_lineupid)
			{
				buyNum = 1;
				currentSelectIndex = 0;
			}
			buyInfo = _buyInfo ;
		}

		private void OnCreateItemIcon( GameObject gameObj )
		{
			// Ends the wait before the null check, so a failed creation still balances InitWait.
			InitWaitEnd();

			if( gameObj == null ) {
				return ;
			}
			
			itemIcon = gameObj.GetComponent<ItemIcon10_00>() ;
			OnSetItemIcon() ;
		}

		/// <summary>
		/// Uses pictid when set and otherwise the buy_typeid of the first interior, mirroring the
		/// branch in DoOpen.
		/// </summary>
		private void OnSetItemIcon()
		{
			if( itemIcon == null ){
				return ;
			}

			itemIconLink.gameObject.SetActive( true ) ;

			if( buyInfo.pictid != 0 ) {
				// 親OBJのIDを使う場合
				itemIcon.setImageFromPictID( buyInfo.pictid ) ;

			} else {

				proto.ItemShopLineupInteriorInfo interiorInfo = buyInfo.interiors[ 0 ] ;
				itemIcon.setDataFromID( interiorInfo.buy_typeid ) ;
			}
		}

		private void OnCreateChatIcon( GameObject gameObj )
		{
			InitWaitEnd();

			if( gameObj == null ) {
				return ;
			}
			
			chatIcon = gameObj.GetComponent<ChatSelectIcon>() ;
			OnSetChatIcon() ;
		}
		
		private void OnSetChatIcon()
		{
			if( chatIcon == null ){
				return ;
			}

			chatIconLink.gameObject.SetActive( true ) ;
			
			// Chat icons are only chosen when the first interior is STAMP, so its buy_typeid
			// identifies the stamp.
			proto.ItemShopLineupInteriorInfo interiorInfo = buyInfo.interiors[ 0 ] ;
			chatIcon.setDataFromID( interiorInfo.buy_typeid ) ;
		}
		
		private void OnCreatePayItemIcon( GameObject gameObj )
		{
			InitWaitEnd();

			if( gameObj == null ) {
				return ;
			}
			
			payItemIcon = gameObj.GetComponent<ItemIcon10_00>() ;
			OnSetPayItemIcon() ;
		}
		
		/// <summary>
		/// ITEM payments show the item by its id; any other type is mapped to a reward type and
		/// picture id through ShopMgr and TextureMgr.
		/// </summary>
		private void OnSetPayItemIcon()
		{
			if( payItemIcon == null ){
				return ;
			}

			switch( buyInfo.pay_type) {
			case PAY_TYPE.ITEM :
				payItemIcon.setDataFromID( buyInfo.pay_typeid ) ;
				break ;

			default :
				payItemIcon.setImageFromPictID( TextureMgr.getRewardPictID( ShopMgr.ToRewardType(buyInfo.pay_type) , buyInfo.pay_typeid) ) ;
				break ;
			}

		}
		
		/// <summary>
		/// A quantity above one goes through the warning window, which receives this window's
		/// handlers together with the count. A single unit raises onBuyButtonFunc here. If the
		/// warning window was not created, a multi-unit press does nothing.
		/// </summary>
		private void OnBuyButton()
		{
			// [購入上限]X個購入時
			if (buyNum > 1)
			{
				// 警告ウィンドウを開く
				if (buyCheckWarningWindow != null)
				{
					buyCheckWarningWindow.onBuyButtonFunc += onBuyButtonFunc;
					buyCheckWarningWindow.onCancelButtonFunc += onCancelButtonFunc;
					buyCheckWarningWindow.SetBuyItemInfo( buyInfo, buyNum);
					buyCheckWarningWindow.Open();
				}
				return;
			}
			if( this.onBuyButtonFunc != null ) {
				this.onBuyButtonFunc( buyNum ) ;
			}
		}
			
		private void OnCancelButton()
		{
			if( this.onCancelButtonFunc != null ) {
				this.onCancelButtonFunc() ;
			}
		}

		/// <summary>
		/// Rebuilds the picker rows on every open, from 1 up to num50. For example, num50 of 3
		/// gives rows "1", "2" and "3", and num50 of 0 gives an empty list.
		/// </summary>
		private void OnOpenItemSetNumSelectWindow()
		{
			var textArray = new List<string>();
			int num50 = ShopMgr.GetBuyMaxNum( ShopMgr.GetHaveNumFromPayType(buyInfo.pay_type, buyInfo.pay_typeid ), buyInfo.price, buyInfo.buy_num_max ) ;
			foreach ( var n in Enumerable.Range( 1, num50 ) ) {
                textArray.Add( n.ToString() );
 			}

            // Opens with the previous row preselected so the current quantity stays highlighted.
            itemSetNumSelectWindow.OpenWithTextsAndIndex( textArray.ToArray(), currentSelectIndex);
		}


		/// <summary>
		/// Converts the picker row to a quantity by adding one, then refreshes the quantity and
		/// total price labels.
		/// </summary>
		private void OnDecisionItemSetNum( int index ) 
		{
			currentSelectIndex = index ;
			buyNum = currentSelectIndex + 1 ;
			itemSetNumLabel.text = buyNum.ToString() ;
			UpdatePriceDisp();
		}

		private void UpdatePriceDisp()
		{
			// Total is unit price times quantity; for example, price 30 with buyNum 4 shows 120.
			priceNumLabel.text = (buyInfo.price * buyNum).ToString() ;
		}

		protected override void DoNotifyBack()
		{
			// Back navigation behaves exactly like the cancel button.
			this.OnCancelButton() ;
		}
	}
}
