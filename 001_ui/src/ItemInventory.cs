/*
 * Shows the player's owned items split across three tabs and drives using, exchanging and
 * gacha-playing them. PreStart builds the per-tab lists and hidden popup windows, and PostStart
 * requests the item list from ItemCache. The reply runs OnGetItemInfo, which sorts items into
 * tabs, refreshes the picker and plays the intro animation. Each later action sends a request
 * through ItemCache, and its callback rebuilds every tab from the cache before redrawing.
 * m_selected_index carries the chosen row from the button handlers to the confirm callbacks, which
 * read the current tab's list at that index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ui.common;

/// <summary>
/// アイテム一覧
/// </summary>
public class ItemInventory : SceneBaseBehaviour {
	/// <summary>
	/// プレゼントタブのシートデータ
	/// </summary>
	public enum TabType
	{
		/// <summary>
		/// The order sets the array slot for each tab and must match the toggle index order,
		/// because OnTabChange casts the toggle index straight to this enum.
		/// </summary>
		ITEM,
		BOSS_KEY,
		PRESENT,

		/// <summary>
		/// Not a tab; its value (3) sizes the per-tab list array and bounds the loops over it.
		/// </summary>
		sizeof_TabType
	};

	public class ItemListData
	{
		public TabType type;			//!< タイプ
		public proto.ItemInfo item_info;	//!< アイテム情報

	};

	[SerializeField] UnityEngine.Animation m_back_btn_anim = null;
	[SerializeField] UnityEngine.Animation m_item_list_anim = null;
	[SerializeField] UnityEngine.Animation m_crystal_view_anim = null;

	[SerializeField] ToggleGroup m_item_tab_group = null;
	[SerializeField] DynamicPicker m_item_list = null;
	[SerializeField] UILabel m_crystal_num_label = null;
	[SerializeField] UnityEngine.GameObject m_empty_view_obj = null;

	private int m_selected_index = 0;


	private ui.cmn.CmnItemExchangePickerWindow m_exchange_window = null;	//交換ウインドウ
	private ui.cmn.CmnWindowGachaCheck m_gacha_check_window = null;			//ガチャ確認ウィンドウ
	private ui.cmn.CmnWindowGachaResult m_gacha_result_window = null;			//ガチャ結果ウィンドウ

	private TabType m_current_tab_type = TabType.ITEM;

	/// <summary>
	/// One list per tab, indexed by TabType; the lists are created in PreStart and reused, since
	/// UpdateItemListData clears them rather than replacing them.
	/// </summary>
	private List<ItemListData>[] m_item_tab_data_list = new List<ItemListData>[(int)TabType.sizeof_TabType];
	public List<ItemListData> current_item_tab_data_list { get { return m_item_tab_data_list[(int)m_current_tab_type]; } }

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator PreStart()
	{

		// Static event, so it holds a reference to this instance until OnDestroy removes it.
		ui.item.ItemInventoryListItem.OnGetItemDataFunc += this.GetItemData;

		//タブの設定
		m_item_tab_group.OnGroupStateChangeFunc += OnTabChange;


		//交換ウインドウの作成
		UIMgr.create2DAsync("Cmn_WindowChgChk01", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
			if (obj == null)
			{
				return;
			}

			m_exchange_window = obj.GetComponent<ui.cmn.CmnItemExchangePickerWindow>();
			obj.SetActive(false);
		}, this);


		//ガチャ確認ウィンドウの作成
		UIMgr.create2DAsync("Cmn_WindowGachaChk01", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
			if (obj == null)
			{
				return;
			}

			m_gacha_check_window = obj.GetComponent<ui.cmn.CmnWindowGachaCheck>();
			obj.SetActive(false);
		}, this);


		//ガチャ結果ウィンドウの作成
		UIMgr.create2DAsync("Cmn_WindowGachaChk02", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
			if (obj == null)
			{
				return;
			}

			m_gacha_result_window = obj.GetComponent<ui.cmn.CmnWindowGachaResult>();
			obj.SetActive(false);
		}, this);


		//リストの作成
		for (int tab_idx = 0 ; tab_idx < (int)TabType.sizeof_TabType ; ++tab_idx)
		{
			m_item_tab_data_list[tab_idx] = new List<ItemListData>();
		}


		yield return null;
	}



	protected override IEnumerator PostStart()
	{
		// Subscribe before sending so the reply cannot arrive with no handler attached.
		TSingleton<ItemCache>.Instance.OnGetItemFunc += this.OnGetItemInfo;
		TSingleton<ItemCache>.Instance.GetItemDataSend();


		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_ItemInve00/Bg_ItemInve00", this);

		// Selects the first toggle, which maps to TabType.ITEM.
		m_item_tab_group.SetToggleState(0, ToggleState.Selected, false);


		yield return null;
	}



	private void PlayInAnimation()
	{

		m_back_btn_anim.Play("Cmn_Std_In02_00");
		m_item_list_anim.Play("Cmn_Std_In04_01");
		m_crystal_view_anim.Play("Cmn_Std_In02_00");

		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenMenuBtn();
		// Detaches itself from rendition_end_callback, if it was registered there, so a later
		// rendition end does not replay the intro.
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback -= this.PlayInAnimation;
	}



	private void PlayOutAnimation()
	{
		m_back_btn_anim.Play("Cmn_Std_Out02_00");
		m_item_list_anim.Play("Cmn_Std_Out04_01");
		m_crystal_view_anim.Play("Cmn_Std_Out02_00");


		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuBtn();
	}



	private void UpdateDisplay()
	{
		UpdateList();
		m_crystal_num_label.text = TSingleton<GameMgr>.Instance.TotalCoin.ToString();

	}


	private void UpdateList()
	{
		// An empty tab shows the empty view with zero rows instead of the picker contents.
		if (current_item_tab_data_list == null || current_item_tab_data_list.Count <= 0)
		{
			m_item_list.setItemCount(0);
			m_empty_view_obj.SetActive(true);
			return;
		}

		m_item_list.setItemCount(current_item_tab_data_list.Count);
		m_item_list.updateItems();
		// Reapplies the picker's existing item_index after the row count changes.
		m_item_list.setItemIndex(m_item_list.item_index, false);

		m_empty_view_obj.SetActive(false);

	}




	private void UpdateItemListData(proto.ItemInfo[] item_list)
	{
		// All three tabs are cleared first, so a null item_list leaves every tab empty.
		foreach (var item_tab_data in m_item_tab_data_list)
		{
			item_tab_data.Clear();
		}

		if(item_list == null){
			return;
		}

		foreach (var item in item_list)
		{
			ItemCsvData csv_data = TSingleton<ItemDataContainer>.Instance.getItemCsvData(item.itemid);
			// BOSS_KEY items go to the BOSS_KEY tab, LOVE_UP to PRESENT, and every other type to
			// ITEM; CreateItemListData applies the same mapping.
			switch(csv_data.item_type)
			{
			case ITEM_TYPE.BOSS_KEY:
				m_item_tab_data_list[(int)TabType.BOSS_KEY].Add(CreateItemListData(csv_data.item_type, item));
				break;

			case ITEM_TYPE.LOVE_UP:
				m_item_tab_data_list[(int)TabType.PRESENT].Add(CreateItemListData(csv_data.item_type, item));
				break;

			default:
				m_item_tab_data_list[(int)TabType.ITEM].Add(CreateItemListData(csv_data.item_type, item));
				break;
			}
		}

		for (int i = 0; i < m_item_tab_data_list.Length; i++)
		{
			// Descending by itemid: ids 10, 30, 20 come out as 30, 20, 10.
			m_item_tab_data_list[i].Sort((a,b)=>{
				return b.item_info.itemid - a.item_info.itemid;
			});
		}
	}

	private void OnHomeBackButton(UnityEngine.GameObject obj)
	{
		PlayOutAnimation();

		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
	}



	private void OnUseButton(int index)
	{
		// Only the upper bound is checked here.
		if (index >= current_item_tab_data_list.Count)
		{
			return;
		}

		TSingleton<ScreenEffectMgr>.Instance.createWall();

		// Stored for OnUseDecisionButton and OnGachaItemPlay, which run later and read the row at
		// this index.
		m_selected_index = index;

		ItemCsvData itemdata = TSingleton<ItemDataContainer>.Instance.getItemCsvData(current_item_tab_data_list[m_selected_index].item_info.itemid);

		// 使用できるか確認
		var error_type = ItemChecker.IsUsable(itemdata);
		// When IsUsable reports an error, a popup may appear and the method returns without using
		// the item.
		if(error_type != item.ErrorType.None)
		{
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
				if (obj == null)
				{
					return;
				}

				var error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
				if (error_window == null)
				{
					return;
				}

				// Only BpMax and ApMax get a message; any other error type destroys the window at
				// once, so nothing is shown.
				switch(error_type)
				{
					case item.ErrorType.BpMax:
					case item.ErrorType.ApMax:
						error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
						if(error_type == item.ErrorType.BpMax)
						{
							error_window.SetBodyText( StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 100, 0)));
						}
						else
						{
							error_window.SetBodyText( StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 100, 1)));
						}
						error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
						error_window.onCenterButtonFunc += ()=>
						{
							error_window.Close();		
						};
						error_window.notifyBackFunc += ()=>{
							error_window.Close();		//!< 戻る
						};

						// The popup object is destroyed only after its close animation ends,
						// whether closed by the center button or by back.
						error_window.endedCloseAnimationFunc += () =>
						{
							UnityEngine.MonoBehaviour.Destroy(obj);
						};
						error_window.Open();
						break;
					default:
						UnityEngine.MonoBehaviour.Destroy(obj);
						break;
				}
			}, this);

			return;
		}

		// アイテム使用
		switch(itemdata.item_type)
		{
		// Gacha items go through the gacha check window; all other types get a two-button confirm
		// whose decision runs OnUseDecisionButton.
		case ITEM_TYPE.GACHA:
			OnOpenGachaWindow(current_item_tab_data_list[m_selected_index].item_info);
			break;
		default:
			TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
				StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 0),
				StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 1, itemdata.name),
				StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 2),
				StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 3),
				OnUseDecisionButton);

			break;
		}

	}


	private void OnExchangeButton(int index)
	{
		if (index >= current_item_tab_data_list.Count)
		{
			return;
		}

		var item_data = current_item_tab_data_list[index];

		//交換確認
		var error_type = ItemChecker.IsExchange(item_data.item_info);
		bool is_error = false;
		// An error still opens the window, passing is_error so it shows the message; only
		// EnoughItem and ItemMax set a message.
		if(error_type != item.ExchangeErrorType.None)
		{
			is_error = true;

			switch(error_type)
			{
			case item.ExchangeErrorType.EnoughItem:
				m_exchange_window.SetErrorMessage(StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 110, 0));
				break;
			case item.ExchangeErrorType.ItemMax:
				m_exchange_window.SetErrorMessage(StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 110, 1));
				break;
			}
		}

		m_selected_index = index;

		//ウィンドウに情報を入れる
		var exchange_item_info = current_item_tab_data_list[index].item_info;
		m_exchange_window.SetExchangeItemInfo(exchange_item_info, is_error);

		//コールバックを登録
		m_exchange_window.OnExchangeButtonFunc += this.OnExchangeDecisionButton;	//決定
		m_exchange_window.OnCloseButtonFunc += this.OnExchangeCancelButton;		//戻る


		//表示
		m_exchange_window.Open();

	}


	/// <summary>
	/// アイテム使用決定
	/// </summary>
	private void OnUseDecisionButton()
	{
		// A new handler is added on every confirm and is not removed here; OnDestroy clears
		// ItemCache callbacks. A null reply re-requests the item data instead of rebuilding from
		// the cache.
		TSingleton<ItemCache>.Instance.OnUseItemFunc += (use) =>
		{
			if (use == null)
			{
				TSingleton<ItemCache>.Instance.GetItemDataSend();
				return;
			}

			UpdateItemListData(TSingleton<ItemCache>.Instance.item_info_list.ToArray());

			UpdateDisplay();
		};

		TSingleton<ItemCache>.Instance.UseItemSend(current_item_tab_data_list[m_selected_index].item_info.itemid);
	}



	/// <summary>
	/// 交換決定
	/// </summary>
	/// <param name="num">個数.</param>
	private void OnExchangeDecisionButton(int num)
	{

		//個数チェック
		if (num <= 0)
		{
			// A count of zero or less shows an error and leaves the exchange window open with its
			// handlers attached.
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 110, 3), DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		TSingleton<ItemCache>.Instance.OnExchangeItemFunc += this.OnExchangeItem;

		TSingleton<ItemCache>.Instance.ExchangeItemSend(current_item_tab_data_list[m_selected_index].item_info.itemid, num);


		// The window closes right after sending; the list refresh happens later in OnExchangeItem.
		CloseExchangeWindow();
	}


	/// <summary>
	/// 交換キャンセル
	/// </summary>
	private void OnExchangeCancelButton()
	{
		CloseExchangeWindow();
	}


	/// <summary>
	/// 交換ウインドウを閉じる
	/// </summary>
	private void CloseExchangeWindow()
	{
		m_exchange_window.OnExchangeButtonFunc -= this.OnExchangeDecisionButton;	//決定
		m_exchange_window.OnCloseButtonFunc -= this.OnExchangeCancelButton;		//戻る

		m_exchange_window.Close();
	}



	/// <summary>
	/// アイテム交換
	/// </summary>
	/// <param name="recv">Recv.</param>
	private void OnExchangeItem(proto.ItemExchangeReceiveData recv)
	{

		if (recv == null)
		{
			return;
		}


		// On success a belt message is shown, then every tab is rebuilt from ItemCache's item
		// list.
		TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 12), null, null, null);

		UpdateItemListData(TSingleton<ItemCache>.Instance.item_info_list.ToArray());

		UpdateDisplay();
	}

	/// <summary>
	/// アイテム
	/// </summary>
	/// <param name="num"></param>
	private void OnGachaItemPlay(int num)
	{
		//index
		if(current_item_tab_data_list.Count <= m_selected_index)
			return;

		//生成
		var item = current_item_tab_data_list[m_selected_index].item_info;

		if(item == null)
		{
			return;
		}

		// On a non-null result the tabs are rebuilt and the result window is opened; on null the
		// item data is requested again.
		TSingleton<ItemCache>.Instance.OnGachaResultFunc += (gacha_result) =>
		{
			if (gacha_result == null)
			{
				TSingleton<ItemCache>.Instance.GetItemDataSend();
				return;
			}

			UpdateItemListData(TSingleton<ItemCache>.Instance.item_info_list.ToArray());

			UpdateDisplay();

			//ガチャ結果ウィンドウを作成
			OnGachaResult();
		};
		TSingleton<ItemCache>.Instance.GachaItemPlaySend(item.itemid, num);
	}

	//ーーーーーー　ガチャ確認ウィンドウ　ーーーーーー
	/// <summary>
	/// ガチャアイテム選択
	/// </summary>
	/// <param name="selected_item"></param>
	private void OnOpenGachaWindow(proto.ItemInfo selected_item)
	{
		// These handlers are removed only in OnGachaCancelButton.
		m_gacha_check_window.OnCloseButtonFunc += this.OnGachaCancelButton;
		m_gacha_check_window.OnGachaDecisionButton += this.OnGachaItemPlay;
		m_gacha_check_window.Open(selected_item);
	}

	/// <summary>
	/// ガチャ認ウィンドウの閉じるボタンコールバック
	/// </summary>
	private void OnGachaCancelButton()
	{
		m_gacha_check_window.OnCloseButtonFunc -= this.OnGachaCancelButton;
        m_gacha_check_window.OnGachaDecisionButton -= this.OnGachaItemPlay;
		m_gacha_check_window.Close();
	}


	/// <summary>
	/// ガチャ結果を作成
	/// </summary>
	private void OnGachaResult()
	{
		// These handlers are removed only in OnGachaResultCloseButton.
		m_gacha_result_window.OnCloseButtonFunc += this.OnGachaResultCloseButton;
		m_gacha_result_window.OnReUseItemFunc += this.OnGachaItemPlay;
		m_gacha_result_window.Open();
	}

	/// <summary>
	/// ガチャ結果ウィンドウの閉じるボタンコールバック
	/// </summary>
	private void OnGachaResultCloseButton()
	{
		m_gacha_result_window.OnCloseButtonFunc -= this.OnGachaResultCloseButton;
		m_gacha_result_window.OnReUseItemFunc -= this.OnGachaItemPlay;
		m_gacha_result_window.Close();
	}



	private void OnGetItemInfo(proto.ItemShowReceiveData recv)
	{
		// Unsubscribes first, so later item-data replies do not replay the intro animation.
		TSingleton<ItemCache>.Instance.OnGetItemFunc -= this.OnGetItemInfo;

		// A null items array leaves all tabs empty.
		UpdateItemListData(recv.items);

		UpdateDisplay();

		this.PlayInAnimation();
	}

	private void OnTabChange(ToggleBase toggle, int index)
	{
		m_current_tab_type = (TabType)index;
		UpdateList();        
		// Resets the picker to the first row after UpdateList has reapplied the old index.
		m_item_list.setItemIndex(0, false);
	}

	private ItemListData GetItemData(int index)
	{
		// Returns null for an index past the end of the current tab, so list rows can detect that
		// no data is present.
		if (index >= current_item_tab_data_list.Count)
		{
			return null;
		}

		return current_item_tab_data_list[index];
	}

	//戻るボタン(端末上)
	public override void notifyBack()
	{
		// OnHomeBackButton ignores its argument, so passing null is enough here.
		OnHomeBackButton(null);
	}

	protected override void OnDestroy()
	{
		if (m_exchange_window != null)
		{
			UnityEngine.MonoBehaviour.Destroy(m_exchange_window.gameObject);
			m_exchange_window = null;
		}

		//ガチャ認ウィンドウを破棄
		if (m_gacha_check_window != null)
		{
			UnityEngine.MonoBehaviour.Destroy(m_gacha_check_window.gameObject);
			m_gacha_check_window = null;
		}

		//ガチャ結果ウィンドウを破棄
		if (m_gacha_result_window != null)
		{
			UnityEngine.MonoBehaviour.Destroy(m_gacha_result_window.gameObject);
			m_gacha_result_window = null;
		}

		if (TSingleton<ItemCache>.Instance != null)
		{
			// Clears the ItemCache callbacks, including the handlers added in OnUseDecisionButton
			// and OnGachaItemPlay.
			TSingleton<ItemCache>.Instance.ClearCallbackFunc();
		}

		// Removing this instance from the static event stops it from being called after
		// destruction.
		ui.item.ItemInventoryListItem.OnGetItemDataFunc -= this.GetItemData;
		base.OnDestroy();

	}

	private ItemListData CreateItemListData(ITEM_TYPE type, proto.ItemInfo info)
	{
		switch(type)
		{
		case ITEM_TYPE.BOSS_KEY:
			return new ItemListData(){ type = TabType.BOSS_KEY, item_info = info };
		case ITEM_TYPE.LOVE_UP:
			return new ItemListData(){ type = TabType.PRESENT, item_info = info };
		default:
			var item_list_data = new ItemListData();
			item_list_data.type = TabType.ITEM;
			item_list_data.item_info = info;
            return item_list_data;
		}
	}
}
