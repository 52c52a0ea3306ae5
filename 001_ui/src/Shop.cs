//----------------------------------------------
// Shop
//----------------------------------------------
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui.cmn;
using ui.common;

/// <summary>
/// Shop scene. PreStart wires up the buttons, shows the crystal total and starts creating the
/// quantity window; PostStart loads the background, subscribes to the ShopMgr and GameMgr
/// callbacks, then calls Setup to request the lineup. The panels open when the shop list callback
/// arrives.
/// </summary>
public class Shop : SceneBaseBehaviour
{
	//----------------------------------------------
	// Serialize Field

	[SerializeField] private ShopItem m_item_list;
	[SerializeField] private ShopSideBtn m_side_btn;
	[SerializeField] private ShopHomeBtn m_home_btn;
	[SerializeField] private ShopInfo02 m_info02;
	[SerializeField] private ToggleGroup m_tab_toggles;
	[SerializeField] private DynamicPicker m_lineup_list;
	[SerializeField] private GameObject m_empty_obj;
	[SerializeField] private UILabel m_empty_lbl;

	//----------------------------------------------
	// Field
	private bool m_open;
	/// <summary>
	/// Stays null until the window creation started in initialize completes, and the open methods
	/// do nothing before then.
	/// </summary>
	private ShopSetItemDetailWindow m_set_detail_window;

	//----------------------------------------------
	// Monobehaviour methods

	protected override void Awake()
	{
		base.Awake();
	}

	protected override System.Collections.IEnumerator PreStart()
	{
		initialize();

		yield return null;
	}

	protected override System.Collections.IEnumerator PostStart()
	{
		//3Dテクスチャを下部で使用しているので先に行う
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_Shop00/Bg_Shop00", this);

		//コールバック登録
		ShopMgr shop_mgr = ServiceLocator<ShopMgr>.Instance;
		// Every handler added here is removed in OnDestroy, and both GameMgr events go to the same
		// crystal handler.
		shop_mgr.shop_list_callback += onShopList;
		shop_mgr.item_buy_callback += onItemBuy;
		GameMgr game_mgr = TSingleton<GameMgr>.Instance;
		game_mgr.onUserInfoReceiveCallback += onUserInfoCoinReceiveCallback;
		game_mgr.onUserInfoCoinReceiveCallback += onUserInfoCoinReceiveCallback;

		// Setup runs after the subscriptions, so any shop list or buy callback raised during it is
		// received.
		Setup();

		yield return null;
	}

	protected override void OnDestroy()
	{
		//コールバック解除
		ShopMgr shop_mgr = ServiceLocator<ShopMgr>.InstanceOrNull;
		if (shop_mgr != null)
		{
			shop_mgr.shop_list_callback -= onShopList;
			shop_mgr.item_buy_callback -= onItemBuy;
		}
		GameMgr gameMgr = TSingleton<GameMgr>.Instance;
		if (gameMgr != null)
		{
			gameMgr.onUserInfoReceiveCallback -= onUserInfoCoinReceiveCallback;
			gameMgr.onUserInfoCoinReceiveCallback -= onUserInfoCoinReceiveCallback;
		}

		base.OnDestroy();
	}

	public override void notifyBack()
	{
		//Homeボタン押下
		ReturnHome();
	}

	//----------------------------------------------
	// Other methods

	void Open()
	{
		// The flag keeps repeated shop list callbacks from opening the panels again, and Close
		// resets it.
		if (m_open == true)
		{
			return;
		}
		m_open = true;

		m_info02.Open(null);
		m_side_btn.Open(null);
		m_home_btn.Open(null);
		m_item_list.Open(null);
	}

	void Close()
	{
		if (m_open == false)
		{
			return;
		}
		m_open = false;

		m_info02.Close(null);

		m_side_btn.Close(null);
		m_home_btn.Close(null);

		m_item_list.Close(null);
	}

	void initialize()
	{
		m_side_btn.shop = this;
		m_home_btn.instance = this;
		// Shows the crystal count from the user info GameMgr already holds, before any server
		// reply arrives.
		onUserInfoCoinReceiveCallback(TSingleton<GameMgr>.Instance.userInfo);

		//ダミーを入れておかないと動くとき初期化するので
		//先に空のリストを入れておく
		m_item_list.list.setItemCount(0);

		//アイテム個数変更確認ウィンドウ読み込み
		if (m_set_detail_window == null)
		{
			// A wall effect covers the screen while the window is created; the callback clears it
			// whether or not creation succeeded.
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			UIMgr.create2DAsync("Shop_WindowSetChk", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
			{
				//生成終了したら黒背景を解除する
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

				if (obj == null)
				{
					return;
				}

				//既に処理待ちの間にウィンドウが作られていた場合
				if (m_set_detail_window != null)
				{
					//新しく作った方を削除
					UnityEngine.Object.Destroy(obj);
					return;
				}
				m_set_detail_window = obj.GetComponent<ShopSetItemDetailWindow>();
				//とりあえず表示はしておかない
				obj.SetActive(false);
			}, this);
		}
	}

	void Setup()
	{
		menu.Menu menu_obj = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
		menu_obj.titleBar.SetTitle(menu.Title.Shop_Item, true);

		//サーバからアイテムを取得しにいく
		TSingleton<ItemCache>.EnsuredInstance.GetItemDataSend();

		// 商品一覧取得、表示
		ShopMgr shopMgr = ServiceLocator<ShopMgr>.Instance;
		//前回の開いていた表示タブ表示
		shopMgr.CurrentTabType = (ITEM_SHOP_TAB_TYPE)TSingleton<scene.SimpleSceneMgr>.Instance.nowPageData;
		// The tab type is restored from the scene manager's page data and its toggle selected
		// before the change handler is attached.
		m_tab_toggles.SetToggleState((int)shopMgr.CurrentTabType, ToggleState.Selected, false);
		m_tab_toggles.OnGroupStateChangeFunc += onTabChange;
		//リスト表示
		shopMgr.InitializeShop();
	}

	void updateLineupList()
	{
		ShopMgr shop_mgr = ServiceLocator<ShopMgr>.InstanceOrNull;

		// Reads the lineup of the currently selected tab, so callers such as onTabChange set
		// CurrentTabType first.
		List<ShopMgr.ItemShopData> lineup_list = shop_mgr.GetItemShopDataList(shop_mgr.CurrentTabType);
		int cnt = lineup_list.Count;
		// An empty lineup shows the empty message from the SHOP string table and clears the list;
		// otherwise the list is sized to the item count and the picker refreshed.
		if (cnt <= 0)
		{
			m_empty_obj.SetActive(true);
			m_empty_lbl.text = StrTable.format(StrTable.MAIN_ID.SHOP, 0, 10);
			m_item_list.list.setItemCount(0);
		}
		else
		{
			m_empty_obj.SetActive(false);
			m_item_list.list.setItemCount(cnt);
			m_lineup_list.updateItems();
		}
	}

	//----------------------------------------------
	// receive server data methods

	void onUserInfoCoinReceiveCallback(proto.UserInfo _userInfo)
	{
		// ユーザー情報取得結果コールバック

		if (_userInfo != null)
		{
			//クリスタル枚数は無償と合算
			m_info02.SetCrystalNum(_userInfo.coin + _userInfo.coin_free);
		}
	}

	void onShopList()
	{
		// 商品一覧取得成功時コールバック

		// リスト更新
		updateLineupList();

		// 開く
		Open();
	}

	void onItemBuy()
	{
		// アイテム購入成功時コールバック

		// リスト更新
		updateLineupList();
	}

	void onTabChange(ToggleBase s, int _state)
	{
		//切り替えられたタブの情報でリストを再構成する
		ShopMgr _shopMgr = ServiceLocator<ShopMgr>.InstanceOrNull;
		// The toggle state is cast straight to the tab type, so toggle order must match the
		// ITEM_SHOP_TAB_TYPE values; after rebuilding, the list scrolls back to its first item.
		_shopMgr.CurrentTabType = (ITEM_SHOP_TAB_TYPE)_state;
		updateLineupList();
		m_lineup_list.setItemIndex(0, false);
	}

	//アイテム個数変更ウィンドウを開く
	public void onOpenDetailWindow(int _idx)
	{
		if (m_set_detail_window == null)
		{
			return;
		}
		OpenSetDetailWindow(_idx);
	}

	private void OpenSetDetailWindow(int _idx)
	{
		if (m_set_detail_window == null)
		{
			return;
		}
		ShopMgr shopMgr = ServiceLocator<ShopMgr>.InstanceOrNull;
		List<ShopMgr.ItemShopData> lineupList = shopMgr.GetItemShopDataList(shopMgr.CurrentTabType);
		// _idx is used directly as an index into the current tab's lineup, and the window gets
		// that entry's interior list.
		m_set_detail_window.SetLineupInteriorInfos(lineupList[_idx].info.interiors);
		m_set_detail_window.Open();
	}

	public void PurchaseCrystal()
	{
		//足りないクリスタルを課金購入で補う
		TSingleton<ShortageCrystalExecutor>.EnsuredInstance.ExecShortageProcess();
	}

	public void ReturnHome()
	{
		// Requests the home scene and then closes the panels; notifyBack also ends up here.
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
		Close();
	}
}
