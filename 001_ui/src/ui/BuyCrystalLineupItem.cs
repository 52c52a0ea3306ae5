/*
 * One row of the crystal purchase list. updateItem takes the product at itemIndex from the parent
 * buyCrystalWindow and fills in the name, price, quantity and bonus text; it returns false when
 * that index has no data. In DEVICE mode the row also tracks a monthly purchase state. Start
 * subscribes OnMonthryPurchase to the GALBELIAMgr or the StoreMgr callback, chosen by the galbelia
 * setting, and OnDestroy removes it again. The buy button passes the row index to the parent
 * window by message.
 */
using UnityEngine;

namespace ui
{
    namespace cmn
    {
		//--------------------------------------------------------
		// 魔法石がないウィンドウのリストのアイテム
		// 原石リストのアイテムと同じ見た目のリストになる
		//--------------------------------------------------------
		public class BuyCrystalLineupItem : ui.common.DynamicListItem
		{
			[SerializeField] UILabel nameLabel;				// 名前
			[SerializeField] UILabel priceNumLabel;			// 金額の数値部分
			[SerializeField] UILabel numLabel;				// 数量
			[SerializeField] GameObject bonusCommentObject;	// ボーナスコメントのあるオブジェクト
			[SerializeField] UILabel bonusCommentLabel;		// ボーナスコメント
			[SerializeField] UISprite purchaseBtn;			// 購入ボタン(購入済みかどうかで見た目を変更)
			[SerializeField] BoxCollider purchaseBtnBox;	// ↑の当たり判定
			[SerializeField] UILabel[] purchaseBtnLabel;	// 購入可能/購入済みのラベル
			/// <summary>
			/// Parent window that supplies the row data through GetTestCrystalInfo and the current
			/// mode. Every method here reads it, so it must be assigned in the inspector.
			/// </summary>
			[SerializeField] CmnBuyCrystalWindow buyCrystalWindow;	// 親の購入ウィンドウ

			//--------------------------------------------------------
			// function
			//--------------------------------------------------------
			// 生成時処理
			protected void Start()
			{
				// Subscription depends on mode and the galbelia setting at Start; OnDestroy must
				// see the same values or the handler is left registered on the singleton.
				if( buyCrystalWindow.currentMode == CmnBuyCrystalWindow.Mode.DEVICE )
				{
					if( TSingleton<SettingsMgr>.instance.settings.galbelia )
					{
						TMonoBehaviourSingleton<GALBELIAMgr>.instance.me_monthry_purchase_callback += this.OnMonthryPurchase;
					}
					else
					{
						ServiceLocator<StoreMgr>.instance.monthry_purchase_callback += this.OnMonthryPurchase;
					}
				}
			}

			// 破棄時処理
			protected override void OnDestroy()
			{
				// Uses the same condition as Start, so the handler is removed from the same source
				// it was added to.
				if( buyCrystalWindow.currentMode == CmnBuyCrystalWindow.Mode.DEVICE )
				{
					if( TSingleton<SettingsMgr>.instance.settings.galbelia )
					{
						TMonoBehaviourSingleton<GALBELIAMgr>.instance.me_monthry_purchase_callback -= this.OnMonthryPurchase;
					}
					else
					{
						ServiceLocator<StoreMgr>.instance.monthry_purchase_callback -= this.OnMonthryPurchase;
					}
				}
				base.OnDestroy();
			}

			// データの更新を行ってもよいかの問い合わせ
			protected override bool updateItem()
			{
				//-------------------
				// データ取得
				var buyData = buyCrystalWindow.GetTestCrystalInfo( itemIndex );
				// No product for this index, so the labels are not filled and false is reported
				// back to the list.
				if( buyData == null )
				{
					return false;
				}

				//-------------------
				// 表示更新
				GameMgr gm = TSingleton<GameMgr>.instance;

				// The two branches differ only in the price text and the button refresh. DEVICE
				// mode shows the store-formatted string and also refreshes the buy button state;
				// the other mode shows the raw number.
				if( buyCrystalWindow.currentMode == CmnBuyCrystalWindow.Mode.DEVICE )
				{
					// 名前
					nameLabel.text = buyData.name;
					// 金額
					priceNumLabel.text = buyData.formattedPrice;
					// 数量
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), buyData.productNum, buyData.freeProductNum);
					// ボーナスコメント
					if( gm.IsBonusPeriod )
					{
						bonusCommentObject.SetActive( true );
						bonusCommentLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 12, buyData.freeBonusProductNum);
					}
					else
					{
						bonusCommentObject.SetActive( false );
					}
					
					// Applies the monthly purchase state to the button when the row is filled, as
					// well as from the subscribed callback.
					OnMonthryPurchase();
				}
				else
				{
					// 名前
					nameLabel.text = buyData.name;
					// 金額
					priceNumLabel.text = buyData.price.ToString();
					// 数量
					numLabel.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 1, 0), buyData.productNum, buyData.freeProductNum);
					// ボーナスコメント
					if( gm.IsBonusPeriod )
					{
						bonusCommentObject.SetActive( true );
						bonusCommentLabel.text = StrTable.format(StrTable.MAIN_ID.SHOP, 80, 12, buyData.freeBonusProductNum);
					}
					else
					{
						bonusCommentObject.SetActive( false );
					}
				}					
				return true;
			}

			// 購入ボタン押下
			void OnBuyButton( GameObject go )
			{
				// DontRequireReceiver keeps SendMessage from reporting an error if the parent has
				// no OnBuyButton method. The row index is the only argument.
				buyCrystalWindow.SendMessage( "OnBuyButton", itemIndex, SendMessageOptions.DontRequireReceiver );
			}

			// 月額一度購入したら購入ボタンの表示を変更する
			void OnMonthryPurchase()
			{
				// Stays true when no product is found, so the button is left enabled.
				bool visible = true;
				var buyData = buyCrystalWindow.GetTestCrystalInfo( itemIndex );
				if( buyData != null )
				{
					if( TSingleton<SettingsMgr>.instance.settings.galbelia )
					{
						visible = TMonoBehaviourSingleton<GALBELIAMgr>.instance.IsMonthryPurchase( buyData.price );
					}
					else
					{
						visible = ServiceLocator<StoreMgr>.instance.IsMonthryPurchase( buyData.price );
					}
				}

				// Replaces the last two characters of the current sprite name with 00 when visible
				// and 02 otherwise. For example, a name ending in 00 becomes the same prefix
				// ending in 02. The name must be at least two characters long.
				purchaseBtn.spriteName = string.Format( "{0}{1:D2}",purchaseBtn.spriteName.Substring( 0,purchaseBtn.spriteName.Length-2 ),visible ? 0 : 2  );
				purchaseBtnBox.enabled = visible;
				// Index 0 is the label shown while the button is usable and index 1 the one shown
				// otherwise, so the array needs at least two entries.
				purchaseBtnLabel[0].gameObject.SetActive( visible );
				purchaseBtnLabel[1].gameObject.SetActive( !visible );
			}
		}
    }
}
