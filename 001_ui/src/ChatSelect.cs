/*
 * Builds and edits the chat stamp deck. initialize copies ChatStampMgr's stamp categories into
 * StampInfoList entries and puts the current deck into a fixed-size edit array. It then removes
 * those deck stamps from their categories so each shows once, at the front of the display list.
 * Taps toggle display entries in or out of the edit deck, tracking each slot in deck_idx and the
 * free count in remaining_num. The filter menu changes pending category flags, and UpdateFilter
 * applies them and rebuilds the list. Enter hands the deck to ChatEdit.
 */
using System.Collections.Generic;
using UnityEngine;
using scene;

/// <summary>
/// Singleton scene.
/// チャット
/// </summary>
public class ChatSelect : TSceneBaseBehaviourSingleton<ChatSelect>
{
#region Open, Close
	/** Openフラグ */
	public bool open_flag
	{
		get{ return m_open_flag;}
		private set{ m_open_flag = value;}
	}
	/** 装備中数 */
	public int remaining_num
	{
		get{ return m_remaining_num;}
		private set{ m_remaining_num = value;}
	}
	/** スタンプ一覧リスト */
	public List<StampInfoList> stamp_list
	{
		get{ return m_stamp_list;}
	}
	/** 表示スタンプ一覧リスト */
	public List<StampInfo> display_stamp_list
	{
		get{ return m_display_stamp_list;}
	}
#endregion Open, Close

#region SerializeField
	[SerializeField]
	private ChatSelectInfo m_info = null;
	[SerializeField]
	private ChatSelectFilter m_filter_menu = null;
	[SerializeField]
	private UI_InOutBtn m_filter = null;
	[SerializeField]
	private UI_InOutBtn m_enter_btn = null;
	[SerializeField]
	private UI_InOutBtn m_shop_btn = null;
	[SerializeField]
	private UI_InOutBtn m_back_btn = null;
#endregion SerializeField

	/// <summary>
	/// One stamp entry, shared by reference between a category list, the display list and the edit
	/// deck; deck_idx is its edit deck slot, or -1 when not equipped.
	/// </summary>
	public class StampInfo{
		public StampCsvData csv_data = null;
		public int list_idx = 0;
		public int deck_idx = -1;

		public StampInfo clone()
		{
			// Field copy: the clone points at the same csv_data object.
			return new StampInfo()
			{
				csv_data = this.csv_data,
				list_idx = this.list_idx,
				deck_idx = this.deck_idx
			};
		}
	};
	/// <summary>
	/// One category's stamps with two visibility flags: valid is the applied value read by
	/// MakeStampList, edit_valid is the pending value toggled in the filter menu.
	/// </summary>
	public class StampInfoList{
		public StampDisplayOrderCsvData display_order = null;
		public List<StampInfo> stamp_info_list = new List<StampInfo>();
		private bool valid = true;
		private bool edit_valid = true;
		public bool is_valid
		{
			get{ return valid;}
		}
		public bool is_edit_valid
		{
			get{ return edit_valid;}
		}

		public StampInfo Get(int id)
		{
			// Returns the first entry with a matching id, or null; every entry needs a non-null
			// csv_data.
			return stamp_info_list.Find((x) => { return x.csv_data.id == id; });
		}

		public bool Remove(StampCsvData csv_data)
		{
			// Only removes from the stamp's own category, so a caller can try each list until one
			// returns true.
			if (csv_data.category != display_order.category)
			{
				return false;
			}

			StampInfo stamp_info = Get(csv_data.id);
			if (stamp_info != null)
			{
				stamp_info_list.Remove(stamp_info);
				return true;
			}

			return false;
		}

		public void InitEditValid()
		{
			edit_valid = valid;
		}

		public void SwitchEditValid()
		{
			edit_valid = (edit_valid == false);
		}

		public bool UpdateValid()
		{
			// 変化があるか返す。
			bool update_flag = !(valid == edit_valid);
			valid = edit_valid;
			return update_flag;
		}
	}

	private List<StampInfoList> m_stamp_list = new List<StampInfoList>();
	private List<StampInfo> m_display_stamp_list = new List<StampInfo>();
	private List<StampInfo> m_default_deck_list = new List<StampInfo>();

	private StampInfo[] m_edit_stamp_deck;
	private bool m_open_flag;
	private int m_remaining_num;

	/**
	 * 開始処理 1.
	 * Behaviourのルートの直下にあるGameObject達に対して行われる。
	 */
	protected override void Awake ()
	{
		base.Awake();

		m_enter_btn.click_callback += () =>{
			if (m_enter_btn.is_open == false){
				return;
			}
			// Slots are copied by position and empty slots stay null, so the array keeps the deck
			// layout.
			StampCsvData[] list = new StampCsvData[Const.STAMP_DECK_STAMP_MAX];
			for (int i = 0; i < list.Length; ++i){
				if (m_edit_stamp_deck[i] != null)
				{
					list[i] = m_edit_stamp_deck[i].csv_data;
				}
			}
			TSceneBaseBehaviourSingleton<ChatEdit>.Get().notifyEditEnd(list);
		};

		m_shop_btn.click_callback += () => {
			if (m_shop_btn.is_open == false){
				return;
			}

			// スタック
			TSingleton<SimpleSceneMgr>.instance.pushNowAndChange((int)SCENE_ID.SCENE_SHOP, 0, 0, (long)ITEM_SHOP_TAB_TYPE.STAMP, SimpleSceneMgr.RENDITION.DEFAULT);	// ショップシーンに遷移する

			close();
		};

		m_filter.click_callback += () =>{
			if (m_filter.is_open == false){
				return;
			}

			// スクリーン移行
			m_filter_menu.Switch();

			// Opening the menu resets pending flags to the applied ones, so toggles from an
			// earlier session that was closed without UpdateFilter are dropped.
			if (m_filter_menu.is_open == true){
				// 変更確認用フラグを最新情報に書き換え
				for (int i = 0; i < m_stamp_list.Count; ++i)
				{
					m_stamp_list[i].InitEditValid();
				}

				m_filter_menu.UpdateDisplay();
			}
		};

		m_back_btn.click_callback += () => {
			if (m_back_btn.is_open == false){
				return;
			}
			notifyBack();
		};
	}

	/**
	 初期化処理.
	*/
	public void initialize(StampCsvData[] stamp_list, ARTHUR_TYPE arthur_type)
	{
		m_display_stamp_list.Clear();
		m_default_deck_list.Clear();
		m_stamp_list.Clear();

		// 一時的にメニューボタン処理を悪用して、folder_notifyのかわりをする。
		TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuOpenCallback = () =>
		{
			if (m_open_flag && m_filter.is_open)
			{
				m_filter.Close();
			}
		};
		TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuCloseCallback = () =>
		{
			if (m_open_flag && m_filter.is_open == false)
			{
				m_filter.Open();
			}
		};
		TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuChanegSceneCallback = () =>
		{
			if (TSceneBaseBehaviourSingleton<menu.Menu>.Get() == null)
			{
				return;
			}
			// 参照を切る
			TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuOpenCallback = null;
			TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuCloseCallback = null;
			TSceneBaseBehaviourSingleton<menu.Menu>.Get().onMenuChanegSceneCallback = null;
		};

		// Fresh StampInfo objects are built on each call, so deck_idx values from a previous
		// initialize are not carried over.
		for (int i = 0; i < TSingleton<ChatStampMgr>.instance.stamp_list.Count; ++i)
		{
			StampData data = TSingleton<ChatStampMgr>.instance.stamp_list[i];
			StampInfoList info_list = new StampInfoList();
			info_list.display_order = data.display_order;

			// リストを作成。
			for (int j = 0; j < data.data_list.Count; ++j)
			{
				StampInfo info = new StampInfo();
				info.csv_data = data.data_list[j];
				info_list.stamp_info_list.Add(info);
			}
			m_stamp_list.Add(info_list);
		}

		m_edit_stamp_deck = new StampInfo[Const.STAMP_DECK_STAMP_MAX];

		// 現状のデッキスタンプを入れる
		for (int i = 0; i < Const.STAMP_DECK_STAMP_MAX; ++i)
		{
			// A shorter input array leaves the remaining slots null; entries past
			// STAMP_DECK_STAMP_MAX are ignored.
			if (stamp_list.Length <= i){
				break;
			}

			// GetStampInfo returns null for ids of 0 or less or for unknown ids, so such slots
			// stay empty.
			m_edit_stamp_deck[i] = stamp_list[i] != null ? GetStampInfo(stamp_list[i].id) : null;
			if (m_edit_stamp_deck[i] != null)
			{
				// デッキインデックス反映
				m_edit_stamp_deck[i].deck_idx = i;

				m_default_deck_list.Add(m_edit_stamp_deck[i]);
			}
		}

		// 残数加味
		remaining_num = GetRemainingNum();

		// デフォルト装備タイプ除外
		for (int i = 0; i < m_default_deck_list.Count; ++i)
		{
			StampInfo info = m_default_deck_list[i];
			for (int j = 0; j < m_stamp_list.Count; ++j)
			{
				if (m_stamp_list[j].Remove(info.csv_data)){
					break;
				}
			}
		}

		// swf更新
		m_info.setArthur(arthur_type);

		// フィルター初期化
		m_filter_menu.Initialize();
		MakeStampList();
	}

	public void UpdateDisp()
	{
		m_info.updateDisp();
	}

	public void UpdateFilter()
	{
		// The display is rebuilt only when at least one category's applied visibility changed.
		int update_count = 0;
		for (int i = 0; i < m_stamp_list.Count; ++i)
		{
			if (m_stamp_list[i].UpdateValid())
			{
				update_count += 1;
			}
		}

		if (0 < update_count)
		{
			MakeStampList();
			UpdateDisp();
		}
	}

	public void open()
	{
		// Set before the buttons open so the menu hooks in initialize see the screen as open.
		m_open_flag = true;

		// ボタン処理群
		if (m_info.is_open == false)
		{
			m_info.Open();
		}

		// ボタン処理系
		if (m_filter.is_open == false)
		{
			m_filter.Open();
		}

		if (m_enter_btn.is_open == false)
		{
			m_enter_btn.Open();
		}
		
		if (m_shop_btn.is_open == false)
		{
			m_shop_btn.Open();
		}

		if (m_back_btn.is_open == false)
		{
			m_back_btn.Open();
		}

		// リソースアイコンを閉じる
		TSceneBaseBehaviourSingleton<menu.Menu>.Get().CloseStatus();


		UpdateDisp();
	}

	public void close(){
		m_open_flag = false;

		if (m_info.is_open){
			m_info.Close();
		}

		// ボタン処理系
		if (m_filter.is_open)
		{
			m_filter.Close();
		}

		if (m_enter_btn.is_open)
		{
			m_enter_btn.Close();
		}
		
		if (m_shop_btn.is_open)
		{
			m_shop_btn.Close();
		}

		if (m_back_btn.is_open)
		{
			m_back_btn.Close();
		}

		// リソースアイコンを開く
		TSceneBaseBehaviourSingleton<menu.Menu>.Get().OpenStatus();
		
	}

	protected StampInfo GetStampInfo(int id)
	{
		if (0 < id)
		{
			for (int i = 0; i < m_stamp_list.Count; ++i)
			{
				StampInfo info = m_stamp_list[i].Get(id);
				if (info != null)
				{
					return info;
				}
			}
		}
		return null;
	}

	protected void MakeStampList()
	{
		// Order: the initial deck stamps first, then the stamps of each visible category in
		// ChatStampMgr's order. Indices into this list are the page_idx values used by
		// notifySelect and notifyPlayChat.
		m_display_stamp_list.Clear();
		m_display_stamp_list.AddRange(m_default_deck_list);
		for (int i = 0; i < m_stamp_list.Count; ++i)
		{
			if (m_stamp_list[i].is_valid)
			{
				m_display_stamp_list.AddRange(m_stamp_list[i].stamp_info_list);
			}
		}
	}

	protected int GetRemainingNum()
	{
		int available = Const.STAMP_DECK_STAMP_MAX;
		for (int i = 0; i < m_edit_stamp_deck.Length; ++i)
		{
			if (m_edit_stamp_deck[i] != null)
			{
				available -= 1;
			}
		}

		return available;
	}

#region Callback
	/**
	 * スクリプトの外部からシステム的に「戻る」が要求された際のコールバック
	 */
	public override void notifyBack()
	{
		TSceneBaseBehaviourSingleton<ChatEdit>.Get().notifyBack();
	}

	/** スタンプ選択した */
	public void notifySelect(int page_idx)
	{
		StampInfo info = m_display_stamp_list[page_idx];

		// An equipped stamp is removed from its slot. Otherwise it takes the first empty slot.
		// Example: slots 0 and 1 filled gives deck_idx 2. When every slot is full, the loop finds
		// none and deck_idx stays -1.
		if (0 <= info.deck_idx)
		{
			m_edit_stamp_deck[info.deck_idx] = null;
			info.deck_idx = -1;
		}
		else
		{
			for (int i = 0; i < m_edit_stamp_deck.Length; ++i)
			{
				if (m_edit_stamp_deck[i] == null)
				{
					m_edit_stamp_deck[i] = info;
					info.deck_idx = i;
					break;
				}
			}
		}

		remaining_num = GetRemainingNum();

		UpdateDisp();
	}

	public void notifyPlayChat(int page_idx)
	{
		// page_idx must be a valid index into the current display list.
		m_info.playChat (m_display_stamp_list [page_idx].csv_data);
	}
#endregion Callback
}
