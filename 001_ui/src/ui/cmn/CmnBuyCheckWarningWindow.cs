/*
 * Purchase confirmation window for a shop lineup entry. SetBuyItemInfo stores the entry and the
 * quantity. DoOpen then fills in the name, the total price, the payment currency name, unit and
 * held amount, and the quantity text. Icons for the purchased item, a chat stamp and the payment
 * item are created asynchronously the first time they are needed and reused on later opens; each
 * creation is wrapped in InitWait and the callback's InitWaitEnd. The buy button passes the
 * quantity to onBuyButtonFunc and closes, while cancel and back raise onCancelButtonFunc and
 * close.
 */
using System;
using UnityEngine;

namespace ui.cmn
{
	public class CmnBuyCheckWarningWindow : CmnWindowBase
	{
		//-------------------------------------------------------------
		// public メンバ変数
		public event Action<int> onBuyButtonFunc;
		public event Action onCancelButtonFunc;

		//-------------------------------------------------------------
		// private メンバ変数
		[SerializeField] Transform itemIconLink;
		[SerializeField] Transform chatIconLink;
		[SerializeField] UILabel nameLabel;
		[SerializeField] Transform payItemIconLink;
		[SerializeField] UILabel priceNumLabel;
		[SerializeField] UILabel payItemTitleLabel;
		[SerializeField] UILabel payItemNameLabel;
		[SerializeField] UILabel payItemNumLabel;
		[SerializeField] UILabel payItemUnitLabel;
		[SerializeField] UILabel buyNumLabel;

		//--------------------
		// 購入するアイテムの情報
		proto.ItemShopLineupInfo buyInfo;
		// 支払いアイテムの画像
		ui.common.ItemIcon10_00 payItemIcon;
		// 購入するアイテムの画像
		ui.common.ItemIcon10_00 itemIcon;
		// チャットスタンプ
		ui.common.ChatSelectIcon chatIcon;
		// 個数
		int buyNum = 1;

		//-------------------------------------------------------------
		// public メンバ関数

		public CmnBuyCheckWarningWindow() { }

		protected override bool DoInitialize()
		{
			base.DoInitialize();
			payItemTitleLabel.text = StrTable.getString( StrTable.MAIN_ID.SHOP,10,15 );
			return true;
		}

		protected override void DoDestroy()
		{
			// Destroys the item icon's object and clears the field.
			if( itemIcon != null )
			{
				UnityEngine.Object.Destroy( itemIcon.gameObject );
				itemIcon = null;
			}
		}

		protected override void DoOpen()
		{
			// If SetBuyItemInfo was not called, nothing is filled in.
			if( buyInfo == null ) return;
			nameLabel.text = buyInfo.lineup_name;
			UpdatePriceDisp();

			// Both icon slots are hidden first; each icon's set routine activates its own slot
			// once the icon exists.
			itemIconLink.gameObject.SetActive( false );
			chatIconLink.gameObject.SetActive( false );

			// A nonzero pictid means the entry has its own picture, shown as an item icon.
			// Otherwise the first interior entry decides between a chat stamp and an item icon, so
			// interiors must then have at least one element.
			if( buyInfo.pictid != 0 )
			{
				if( itemIcon == null )
				{
					// Created only once; on later opens the existing icon is just refreshed.
					InitWait();
					UIMgr.create2DAsync( "Item/Item10_00",itemIconLink,OnCreateItemIcon,this );
				}
				else
				{
					OnSetItemIcon();
				}
			}
			else
			{
				proto.ItemShopLineupInteriorInfo interior = buyInfo.interiors[0];
				switch( interior.buy_type )
				{
					case ITEM_SHOP_BUY_TYPE.STAMP:
					{
						if( chatIcon == null )
						{
							InitWait();
							UIMgr.create2DAsync( "Chat/Chat_00",chatIconLink,OnCreateChatIcon,this );
						}
						else
						{
							OnSetChatIcon();
						}
					}
					break;
					default:
					{
						if( itemIcon == null )
						{
							InitWait();
							UIMgr.create2DAsync( "Item/Item10_00",itemIconLink,OnCreateItemIcon,this );
						}
						else
						{
							OnSetItemIcon();
						}
					}
					break;
				}
			}

			// Picks the currency name and unit text for the payment type; ITEM takes its name from
			// the item CSV data for pay_typeid. A payment type not listed here leaves the previous
			// texts in place.
			switch( buyInfo.pay_type )
			{
				case PAY_TYPE.ITEM:
				{
					var itemData = TSingleton<ItemDataContainer>.instance.getItemCsvData( buyInfo.pay_typeid );
					payItemNameLabel.text = itemData.name;
					payItemUnitLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,10,16,StrTable.getString( StrTable.MAIN_ID.COMMON,10,4 ) );
				}
				break;
				case PAY_TYPE.COIN:
				{
					payItemNameLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON,20,0 );
					payItemUnitLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,10,16,StrTable.getString( StrTable.MAIN_ID.COMMON,10,4 ) );
				}
				break;
				case PAY_TYPE.SECURE_COIN:
				{
					payItemNameLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON, 20, 3 );
					payItemUnitLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,10,16,StrTable.getString( StrTable.MAIN_ID.COMMON,10,4 ) );
				}
				break;
				case PAY_TYPE.FP:
				{
					payItemNameLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON,20,1 );
					payItemUnitLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,10,16,StrTable.getString( StrTable.MAIN_ID.COMMON,10,3 ) );
				}
				break;
				case PAY_TYPE.GOLD:
				{
					payItemNameLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON,20,2 );
					payItemUnitLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,10,16,StrTable.getString( StrTable.MAIN_ID.COMMON,10,5 ) );
				}
				break;
			}
			// Shows how much of the payment currency the player holds, looked up by type and id.
			payItemNumLabel.text = ShopMgr.GetHaveNumFromPayType( buyInfo.pay_type,buyInfo.pay_typeid ).ToString();

			buyNumLabel.text = StrTable.format( StrTable.MAIN_ID.SHOP,90,0,buyNum );

			if( payItemIcon == null )
			{
				InitWait();
				UIMgr.create2DAsync( "Item/Item10_00",payItemIconLink,OnCreatePayItemIcon,this );
			}
			else
			{
				OnSetPayItemIcon();
			}
		}

		// ウィンドウを開く前にアイテム情報を格納しておく
		public void SetBuyItemInfo( proto.ItemShopLineupInfo info,int num )
		{
			// Must be called before Open, since DoOpen reads both values.
			buyInfo = info;
			buyNum = num;
		}

		#region UIオブジェクト生成
		void OnCreateItemIcon( GameObject obj )
		{
			// The wait is ended before the null check, so a failed creation does not leave
			// initialization waiting.
			InitWaitEnd();
			if( obj == null ) return;
			itemIcon = obj.GetComponent<ui.common.ItemIcon10_00>();
			OnSetItemIcon();
		}

		void OnSetItemIcon()
		{
			if( itemIcon == null ) return;
			itemIconLink.gameObject.SetActive( true );
			// Follows the same rule as DoOpen: the picture id if set, otherwise the first
			// interior's buy_typeid.
			if( buyInfo.pictid != 0 )
			{
				itemIcon.setImageFromPictID( buyInfo.pictid );
			}
			else
			{
				proto.ItemShopLineupInteriorInfo interior = buyInfo.interiors[0];
				itemIcon.setDataFromID( interior.buy_typeid );
			}
		}

		void OnCreateChatIcon( GameObject obj )
		{
			InitWaitEnd();
			if( obj == null ) return;
			chatIcon = obj.GetComponent<ui.common.ChatSelectIcon>();
			OnSetChatIcon();
		}

		void OnSetChatIcon()
		{
			if( chatIcon == null ) return;
			chatIconLink.gameObject.SetActive( true );
			proto.ItemShopLineupInteriorInfo interior = buyInfo.interiors[0];
			chatIcon.setDataFromID( interior.buy_typeid );
		}

		void OnCreatePayItemIcon(GameObject obj)
		{
			InitWaitEnd();
			if( obj == null ) return;
			payItemIcon = obj.GetComponent<ui.common.ItemIcon10_00>();
			OnSetPayItemIcon();
		}

		void OnSetPayItemIcon()
		{
			if( payItemIcon == null ) return;
			switch( buyInfo.pay_type )
			{
				case PAY_TYPE.ITEM:
				{
					payItemIcon.setDataFromID( buyInfo.pay_typeid );
				}
				break;
				default:
				{
					PAY_TYPE cnvPayType = buyInfo.pay_type;
					// For payment types other than ITEM, the pay type is converted to a reward
					// type and its picture id is looked up with pay_typeid.
					payItemIcon.setImageFromPictID( TextureMgr.getRewardPictID( ShopMgr.ToRewardType( cnvPayType ),buyInfo.pay_typeid ) );
				}
				break;
			}
		}
		#endregion // UIオブジェクト生成

		void OnBuyButton()
		{
			// OKを押したらウィンドウを閉じる
			if( onBuyButtonFunc != null )
			{
				// The callback runs before Close and receives the chosen quantity.
				onBuyButtonFunc( buyNum );
			}
			Close();
		}

		void OnCancelButton()
		{
			if( onCancelButtonFunc != null )
			{
				onCancelButtonFunc();
			}
			Close();
		}
		
		void UpdatePriceDisp()
		{
			// Total cost is unit price times quantity, e.g. 120 × 3 shows 360.
			priceNumLabel.text = (buyInfo.price * buyNum).ToString();
		}

		protected override void DoNotifyBack()
		{
			OnCancelButton();
		}
	}
}
