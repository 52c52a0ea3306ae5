/*
 * A confirmation window for exchanging a shop lineup entry for a chosen number of sets. The caller
 * sets the entry with SetTradeInfo before opening. DoOpen resets the count to 1, and
 * UpdateTradeInfo checks each price times the count against the owned amounts in CardExchange's
 * trade shop data, refreshes the material list and body text, and enables or greys the controls.
 * The count changes through the picker loaded in DoInitialize or through the max button, and each
 * change reruns UpdateTradeInfo. The exchange button raises OnExchangeButtonFunc with the count,
 * and list rows read SelectTradeShopLinupInfo and BuyNum back.
 */
using UnityEngine;
using ui.common;
using System;

namespace ui.cmn
{
	public class CmnExchangeConfirmWindow : CmnWindowBase
	{
		[SerializeField] private GameObject exchangeButton;

		[SerializeField] private UILabel titleText;

		[SerializeField] private DynamicList materialText;

		[SerializeField] private UILabel bodyText;

		[SerializeField] private UILabel itemSetNumLabel;

		[SerializeField] private UILabel itemSetLabel;

		[SerializeField] private UILabel maxLabel;

		[SerializeField] private UISprite maxButton;

		[SerializeField] private UISprite listButton;

		[SerializeField] private GameObject exchangeNumPicker;

		[SerializeField] private UILabel exchangeButtonText;

		[SerializeField] private UILabel itemShortageText;

		/// <summary>
		/// The picker is loaded asynchronously in DoInitialize. It stays null if loading fails, and
		/// InitWaitEnd runs in either case.
		/// </summary>
		private CmnTextPickerWindow itemSetNumSelectWindow;

		/// <summary>
		/// Zero-based picker position. Both places that set the count keep it equal to buyNum - 1.
		/// </summary>
		private int currentSelectIndex;

		private proto.TradeShopLineupInfo2 selectTradeShopLinupInfo;

		private int buyNum = 1;

		/// <summary>
		/// False when any price cannot be covered at the current buyNum. It gates the max button,
		/// the picker and the exchange button.
		/// </summary>
		private bool can_exchange = true;

		public event Action<int> OnExchangeButtonFunc;

		public proto.TradeShopLineupInfo2 SelectTradeShopLinupInfo
		{
			get
			{
				return selectTradeShopLinupInfo;
			}
		}

		public int BuyNum
		{
			get
			{
				return buyNum;
			}
		}

		protected override bool DoInitialize()
		{
			UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, delegate(GameObject prefab_obj)
			{
				if (prefab_obj == null)
				{
					InitWaitEnd();
				}
				else
				{
					itemSetNumSelectWindow = prefab_obj.GetComponent<CmnTextPickerWindow>();
					itemSetNumSelectWindow.OnDecisionButtonFunc += OnDecisionItemSetNum;
					prefab_obj.SetActive(false);
					InitWaitEnd();
				}
			}, this);
			titleText.text = StrTable.format(StrTable.MAIN_ID.COMMON, 0, 13);
			exchangeButtonText.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 20, 2);
			return true;
		}

		protected override void DoOpen()
		{
			// Index 0 means a count of 1, so every open starts from one set. This call already
			// runs UpdateTradeInfo, which then runs again on the next line.
			OnDecisionItemSetNum(0);
			UpdateTradeInfo();
		}

		public void SetTradeInfo(proto.TradeShopLineupInfo2 info)
		{
			selectTradeShopLinupInfo = info;
		}

		private void UpdateTradeInfo()
		{
			if (selectTradeShopLinupInfo == null)
			{
				return;
			}
			proto.TradeShopInfo2 trade_shop = TSceneBaseBehaviourSingleton<CardExchange>.manager._cardExchangeInfo.trade_shop;
			can_exchange = true;
			// A price with no matching owned entry never clears can_exchange. For example, a price
			// of 5 with 12 owned and buyNum 3 needs 15, so the exchange is blocked.
			for (int i = 0; i < selectTradeShopLinupInfo.prices.Length; i++)
			{
				for (int j = 0; j < trade_shop.owns.Length; j++)
				{
					if (selectTradeShopLinupInfo.prices[i].type == trade_shop.owns[j].type && selectTradeShopLinupInfo.prices[i].id == trade_shop.owns[j].id && trade_shop.owns[j].num < selectTradeShopLinupInfo.prices[i].num * buyNum)
					{
						can_exchange = false;
					}
				}
			}
			// Sets one list row per price, and each row reads this window's data in its
			// updateItem.
			materialText.setItemCount(selectTradeShopLinupInfo.prices.Length);
			materialText.updateItems();
			SetBodyText(StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, 0, selectTradeShopLinupInfo.lineup_name));
			UpdateExchangeState();
		}

		private void SetBodyText(string message)
		{
			bodyText.text = StrTable.convTag(message);
		}

		private void UpdateExchangeState()
		{
			if (can_exchange)
			{
				itemShortageText.text = " ";
				listButton.spriteName = "Cmn_ListBtn";
				itemSetLabel.color = Color.white;
				maxButton.spriteName = "Cmn_Btn21_00";
				maxLabel.color = Color.white;
			}
			else
			{
				itemShortageText.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, 1);
				listButton.spriteName = "Cmn_ListBtn_01";
				itemSetLabel.color = Color.gray;
				maxButton.spriteName = "Cmn_Btn21_01";
				maxLabel.color = Color.gray;
			}
			// The exchange button is hidden rather than greyed when the prices are not covered.
			exchangeButton.SetActive(can_exchange);
		}

		private void OnExchangeButton(GameObject obj)
		{
			if (this.OnExchangeButtonFunc != null)
			{
				this.OnExchangeButtonFunc(buyNum);
			}
		}

		private void OnCloseButton()
		{
			Close();
		}

		private void OnMaxButton()
		{
			if (can_exchange)
			{
				// The maximum comes from CardExchangeMgr. When buyNum already equals it, nothing
				// is refreshed.
				int canExchangeMaxNum = TSingleton<CardExchangeMgr>.instance.GetCanExchangeMaxNum(selectTradeShopLinupInfo.lineupid);
				if (buyNum != canExchangeMaxNum)
				{
					buyNum = canExchangeMaxNum;
					currentSelectIndex = buyNum - 1;
					itemSetNumLabel.text = buyNum.ToString();
					UpdateTradeInfo();
				}
			}
		}

		private void OnOpenItemSetNumSelectWindow()
		{
			if (can_exchange && selectTradeShopLinupInfo != null)
			{
				System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
				int canExchangeMaxNum = TSingleton<CardExchangeMgr>.instance.GetCanExchangeMaxNum(selectTradeShopLinupInfo.lineupid);
				// The options run from 1 to the maximum count, so a maximum of 0 gives an empty
				// list. The picker opens at currentSelectIndex.
				foreach (int num in System.Linq.Enumerable.Range(1, canExchangeMaxNum))
				{
					list.Add(num.ToString());
				}
				itemSetNumSelectWindow.OpenWithTextsAndIndex(list.ToArray(), currentSelectIndex);
			}
		}

		private void OnDecisionItemSetNum(int selectIndex)
		{
			currentSelectIndex = selectIndex;
			buyNum = currentSelectIndex + 1;
			itemSetNumLabel.text = buyNum.ToString();
			UpdateTradeInfo();
		}
	}
}
