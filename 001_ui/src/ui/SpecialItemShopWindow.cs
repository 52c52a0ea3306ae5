/*
 * Item-shop popup: Open queues creation data whose callback wires the buy and banner clicks to the
 * PopupModel and lets the model refresh or close the window. From DoInitialize the window also
 * listens on ShopMgr's item_buy_callback until the first purchase notice, which unsubscribes it
 * and closes the window. DoDestroy removes the handler as well, for windows destroyed before any
 * purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class SpecialItemShopWindow : PopupWindowBase
	{
		[SerializeField] private GameObject m_item_list_root;
		[SerializeField] private UILabel m_item_list;
		public Action clickBuybuttonEvent = () => {};

		static public void Open(Dictionary<string, string> param_)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param_));
		}

		protected override bool DoInitialize ()
		{
			//Windowの生成と subscriberへの参照追加の間に、処理を挟むのでインスタンシエイト中のMgrを使っています
			var mgr = ServiceLocator<ShopMgr>.instanceNoCreate;
			mgr.item_buy_callback += OnBuyItem;
			return base.DoInitialize ();
		}

		static private WindowMgr.CreateData create(Dictionary<string, string> param_, int index = 0)
		{
			return new WindowMgr.CreateData()
			{ 
				uiPrefabName = "Popup_WindowItemShop",
				kind = WindowMgr.KIND.POPUP,
				createCb = (GameObject popup_) =>
				{
					if(popup_ == null)
					{
						return;
					}
					
					var window = popup_.GetComponent<SpecialItemShopWindow>();
					var model = popup_.GetComponent<PopupModel>();
					var popupMgr = ServiceLocator<PopupMgr>.Instance;
					model.Init(popupMgr.currentPopupInfo);
					window.clickBuybuttonEvent = () =>
					{
						// Purchase is refused with an error dialog when the 33554432 bit of
						// unlock_feature_flag is clear.
						if((TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 33554432L) == 0)
						{
							string err = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
							TSingleton<DialogMgr>.Instance.openErrorDialogDefault(err , DialogMgr.ERROR_DIALOG_CB.CLOSE);
							return;
						}
						model.BuyItem();
					};
					// Closes the window when the model reports that its process has ended, apart
					// from the ShopMgr notice.
					model.processEndEvent = () =>
					{
						window.Close();
					};
					window.clickBannerButtonEvent = () =>
					{
						model.OpenWebView();
					};
					model.updateUIEvent = (Dictionary<string, string> dic) =>
					{
						window.UpdateUI(dic);
					};
					window.UpdateUI(param_);
					popup_.SetActive(false);
					DontDestroyOnLoad (popup_);
				}
			};
		}
		protected override void UpdateUIOverride(Dictionary<string, string> param_)
		{
			// A BannerUrl hides the item list and returns before the Title check; otherwise the
			// list shows, and its label is set from Title when that key is present.
			if(param_.ContainsKey(PopupModel.UpdateParam.BannerUrl))
			{
				m_item_list_root.SetActive(false);
				return;
			}
			else
			{
				m_item_list_root.SetActive(true);
			}
			
			if(param_.ContainsKey(PopupModel.UpdateParam.Title))
			{
				m_item_list.text = param_[PopupModel.UpdateParam.Title];
			}
		}

		private void OnBuyButton(GameObject go)
		{
			if(!this.isBtnEnabled())
			{
				return;
			}
			Dbg.Log ("buy button" + go.name);
			clickBuybuttonEvent();
		}

		private void OnBuyItem()
		{
			Dbg.Log("購入完了");
			var mgr = ServiceLocator<ShopMgr>.instanceNoCreate;
			// Unsubscribing first means later purchase notices no longer reach a closed window.
			mgr.item_buy_callback -= OnBuyItem;
			Close();
		}

		protected override void DoDestroy ()
		{
			clickBuybuttonEvent = null;
			var mgr = ServiceLocator<ShopMgr>.instanceNoCreate;
			// instanceNoCreate can return null here, so the removal is guarded.
			if(mgr != null)
			{
				mgr.item_buy_callback -= OnBuyItem;
			}
			base.DoDestroy ();
		}
	}
}
