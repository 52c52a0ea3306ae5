/*
 * Holds the card inventory screens' shared state as one singleton: the selected entries (cards,
 * spheres or buddies) and how many may be chosen, the deck slot being edited, the display index
 * lists, and one filter/sort config per view mode. CardSelectProcess handles a tap. It first
 * decides from invenKind whether the tap releases an existing selection, then releases, adds,
 * replaces or swaps entries. The level and fame cap checks it calls estimate the fusion result
 * through FusionCalculator. SaveSettingsData and RestoreSettingsData carry selection and deck
 * state across a screen change, and the restore uses up the snapshot. Filter, sort, group and
 * view-mode choices are kept in PlayerPrefs under keys built from the state group, view mode and
 * save mode, with filter lists packed into a 64-bit flag.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using card_inve;
using card_filtersort;
using fusion;
using battle;
using decksl;
using ui.common;

//============================================================
// カードインベントリー設定
//============================================================
public class CardInventorySettings : TSingleton<CardInventorySettings>
{
	/// <summary>
	/// Tags which kind of id the single _serialID of a SelectedData holds. None means no serial id
	/// has been written yet, so any of the three setters may claim the slot.
	/// </summary>
	public enum SerialIDType
	{
		None = 0,
		Card = 1,       // カードID
		Sphere = 2,     // スフィアID
		Buddy = 3,      // バディーID
	}
	// The kind a sale reads from a selected entry: a sphere, a buddy, or None for any other entry.
	public enum SelectedType { None = 0, Sphere }
	/// <summary>
	/// Buddy when the entry holds a buddy id, otherwise None; read through buddyType.
	/// </summary>
	public enum SelectedBuddyType { None = 0, Buddy }

	/// <summary>
	/// One selected entry: a unique id plus a single serial id whose kind is fixed by the first
	/// setter that writes it, until Clear resets it. Reading the serial id of any other kind
	/// returns 0.
	/// </summary>
	public class SelectedData
	{
		private long	_uniqID;
		private int		_serialID;
		private SerialIDType idType;        // _serialIDのタイプ。

		public bool isDifferentElement { get; set; }	// ベースと異なる属性の素材
		public bool isObstacle { get; set; }			// 合成の妨げになる素材

		public SelectedData()
		{
			Clear();
		}

		/// <summary>
		/// Copies values instead of sharing the instance, so the lastSelectCard setter keeps a
		/// snapshot that survives later clears or edits of the list entry it came from.
		/// </summary>
		public SelectedData(SelectedData a)
		{
			_uniqID = a.uniqID;
			_serialID = a._serialID;
			isDifferentElement = a.isDifferentElement;
			isObstacle = a.isObstacle;

			// The kind is rebuilt from the source's flags, which gives the same SerialIDType as
			// the source.
			if (a.isCardSerialID) idType = SerialIDType.Card;
			else if (a.isSphereSerialID) idType = SerialIDType.Sphere;
			else if (a.isBuddySerialID) idType = SerialIDType.Buddy;
			else idType = SerialIDType.None;
		}

		public long uniqID
		{
			get { return _uniqID; }
			set
			{
				_uniqID = value;
			}
		}

		/// <summary>
		/// The setter ignores the write when the entry already holds a sphere or buddy id. For
		/// example, after sphereSerialID = 5, setting cardSerialID = 7 leaves sphere 5 in place,
		/// and cardSerialID still reads 0.
		/// </summary>
		public int cardSerialID
		{
			get
			{
				return idType != SerialIDType.Card ? 0 : _serialID;
			}
			set
			{
				if (idType != SerialIDType.None && idType != SerialIDType.Card)
					return;

				idType = SerialIDType.Card;
				_serialID = value;
			}
		}

		/// <summary>
		/// Same rule as cardSerialID: only an entry of kind None or Sphere accepts the value, and
		/// other kinds read 0.
		/// </summary>
		public int sphereSerialID
		{
			get
			{
				return idType != SerialIDType.Sphere ? 0 : _serialID;
			}
			set
			{
				if (idType != SerialIDType.None && idType != SerialIDType.Sphere)
					return;

				idType = SerialIDType.Sphere;
				_serialID = value;
			}
		}

		/// <summary>
		/// Same rule for buddies: the first write on a None entry fixes the kind to Buddy.
		/// </summary>
		public int buddySerialID
		{
			get
			{
				return idType != SerialIDType.Buddy ? 0 : _serialID;
			}
			set
			{
				if (idType != SerialIDType.None && idType != SerialIDType.Buddy)
					return;

				idType = SerialIDType.Buddy;
				_serialID = value;
			}
		}

		// Other names callers read the same ids under.
		public long uniqId { get { return uniqID; } set { uniqID = value; } }
		public int cardId { get { return cardSerialID; } set { cardSerialID = value; } }
		public int sphrId { get { return sphereSerialID; } set { sphereSerialID = value; } }
		public int buddyId { get { return buddySerialID; } set { buddySerialID = value; } }
		public long uniqid { get { return uniqID; } set { uniqID = value; } }
		public long UniqId { get { return uniqID; } set { uniqID = value; } }
		public int cardid { get { return cardSerialID; } set { cardSerialID = value; } }
		public int sphrid { get { return sphereSerialID; } set { sphereSerialID = value; } }
		public bool isCard { get { return isCardSerialID; } }
		public bool isSphere { get { return isSphereSerialID; } }
		public bool isBuddy { get { return isBuddySerialID; } }
		// A card base takes no sphere or buddy (the card info's powerup clears such materials); a card entry is the card itself.
		public bool limit_flg { get { return isSphereSerialID; } }
		/// <summary>
		/// True only for buddy entries; synthesis_sakura_flg below is true only for card entries.
		/// </summary>
		public bool synthesis_limit_flg { get { return isBuddySerialID; } }
		public bool synthesis_sakura_flg { get { return isCardSerialID; } }
		// A stack card's copies share one card id and have no unique id of their own; any other card is fixed to its uid.
		public bool IsStack { get { return isCardSerialID && CardMgr.instance.isStackCard(cardSerialID); } }
		/// <summary>
		/// True for a card entry whose card id is not a stack card, so the entry stands for exactly
		/// one owned card by uid.
		/// </summary>
		public bool isCardStackFixed { get { return isCardSerialID && !IsStack; } }
		public int Id { get { return cardSerialID; } }
		public long uid { get { return uniqID; } }
		public SelectedType type { get { return isSphereSerialID ? SelectedType.Sphere : SelectedType.None; } }
		public SelectedBuddyType buddyType { get { return isBuddySerialID ? SelectedBuddyType.Buddy : SelectedBuddyType.None; } }

		public bool isCardSerialID
		{
			get { return idType == SerialIDType.Card; }
		}

		public bool isSphereSerialID
		{
			get { return idType == SerialIDType.Sphere; }
		}

		public bool isBuddySerialID
		{
			get { return idType == SerialIDType.Buddy; }
		}

		/// <summary>
		/// Also resets idType, so the next setter of any kind may claim the entry;
		/// isDifferentElement and isObstacle keep their values. The deck edit paths clear entries
		/// in place with this method, so slot positions don't shift.
		/// </summary>
		public void Clear()
		{
			_uniqID = 0;
			_serialID = 0;
			idType = SerialIDType.None;
		}

		/// <summary>
		/// An entry with no serial id matches on unique id alone. Otherwise the unique id and all
		/// three serial ids must agree, and getters of other kinds read 0. So a card entry {uid 10,
		/// card 7} matches the pair {10, 7, 0, 0} but not {10, 7, 3, 0}.
		/// </summary>
		public bool IsEquals(CardIDPair cardIDPair)
		{
			if (_serialID == 0)
				return uniqID == cardIDPair.uniqid;

			return (uniqID == cardIDPair.uniqid)
				&& (cardSerialID == cardIDPair.cardid)
				&& (sphereSerialID == cardIDPair.sphrid)
				&& (buddySerialID == cardIDPair.buddyid);
		}

		/// <summary>
		/// Sets the kind directly instead of through the setters, so it can overwrite an entry that
		/// already holds another kind. Priority is card, then sphere, then buddy. The pair {card 0,
		/// sphr 4, buddy 9} becomes Sphere 4, and an all-zero pair becomes Buddy with serial 0.
		/// </summary>
		public void setData(CardIDPair cardIDPair)
		{
			uniqID = cardIDPair.uniqid;
			_serialID = cardIDPair.cardid != 0
				? cardIDPair.cardid
				: cardIDPair.sphrid != 0
					? cardIDPair.sphrid
					: cardIDPair.buddyid;

			idType = cardIDPair.cardid != 0
				? SerialIDType.Card
				: cardIDPair.sphrid != 0
					? SerialIDType.Sphere
					: SerialIDType.Buddy;
		}
	}

	/// <summary>
	/// Snapshot written by SaveSettingsData and consumed by RestoreSettingsData.
	/// </summary>
	private class SettingsStorageData
	{
		public int selectableNum;

		public List<SelectedData> selectedList;

		public int nowSelectedDeckIndex;
		public long nowSelectedDeckCardUniqueID;
		public long originSelectedDeckCardUniqueID;		//編成カードリストが変更保存されえた場合復元用として保存
		public int currentSelectedDeckCardIndex;
		public proto.DeckInfo nowEditingDeckInfo;

		public SettingsStorageData()
		{}
	}

	/// <summary>
	/// Number of skill filter type slots that load reads, each saved under
	/// FilterSortSaveMode.filter_type + i.
	/// </summary>
	public const int FILTER_TYPE_LENGTH = 2;
	/// <summary>
	/// Number of Ex skill filter type slots, each saved under FilterSortSaveMode.ex_filter_type +
	/// i.
	/// </summary>
	public const int EX_FILTER_TYPE_LENGTH = 1;

	/// <summary>
	/// These suffixes are appended to the createSaveKey() prefix, so each state group keeps its own
	/// card and buddy view mode.
	/// </summary>
	public readonly string CARD_VIEW_SAVE_KEY = "CardViewMode";
	public readonly string BUDDY_VIEW_SAVE_KEY = "BuddyViewMode";
	/// <summary>
	/// While this key exists, CheckFilterVersion deletes the saved Material-view filters and then
	/// the key itself.
	/// </summary>
	public readonly string VERSION_KEY = "CardInventoryFilterVersionKey";

	/// <summary>
	/// Null when no snapshot is pending.
	/// </summary>
	private SettingsStorageData settingsStorageData = null;

	/// <summary>
	/// Filled by loadViewMode and written back by saveViewMode.
	/// </summary>
	public CardIcon20_00.ViewMode cardViewMode;
	public CardIcon20_00.ViewMode buddyViewMode;

	private InventoryStateKind m_invenKind;
	private InventoryViewMode m_viewMode;
	private List<int> m_filter_list;
	private List<int> m_sort_group_list;
	private List<int> m_filterMaterial_list;
	private List<int> m_filterMaterial_sort;
	private List<int> m_filterWarehouse_list;
	private FilterSortConfig m_filterSortConfig;
	private FilterSortConfig m_filterSortMaterialConfig;
	private FilterSortConfig m_filterSortWarehouseConfig;
	private FilterSortConfig m_filterSortSphereConfig;
	private FilterSortConfig m_filterSortBuddyConfig;
	private FilterSortConfig m_filterSortSupportConfig;
	private FilterSortConfig m_filterSortSupportMaterialConfig;
	private FilterSortConfig m_filterSortSupportWarehouseConfig;
	private int[] m_filter_type;
	private int[] m_ex_filter_type;
	private int m_nowSelectedDeckIndex;
	private long m_nowSelectedDeckCardUniqueID;
	private long m_originSelectedDeckCardUniqueID;
	private int m_currentSelectedDeckCardIndex;
	private proto.DeckInfo m_nowEditingDeckInfo;
	private Vector3 m_baseScale;
	private Vector3 m_moveScale;
	private long m_cardDetailShowTime;
	private bool isAttrlockSortConvert;

	/// <summary>
	/// Starts at 1; the selectableNum setter clamps negative values to 0.
	/// </summary>
	private int _selectableNum = 1;
	/// <summary>
	/// Every selection alias below returns this object. The selectedList setter replaces it with a
	/// new list, so a reference read earlier through an alias then points at the old list.
	/// </summary>
	private List<SelectedData> _selectedList = new List<SelectedData>();
	/// <summary>
	/// Copy of the last entry kept by ClearSelectedIDList before it empties the list.
	/// </summary>
	private SelectedData _lastSelectData = new SelectedData();

	public InventoryStateKind invenKind         // カードインベントリー状態
	{
		get { return m_invenKind ; }
		set { m_invenKind = value ; }
	}
	public InventoryViewMode viewMode           // カードインベントリー表示モード
	{
		get { return m_viewMode ; }
		set { m_viewMode = value ; }
	}
	// Other names callers use for the same state.
	public InventoryViewMode currentViewMode { get { return m_viewMode; } set { m_viewMode = value; } }
	public InventoryViewMode ViewMode { get { return m_viewMode; } set { m_viewMode = value; } }
	public InventoryStateKind stateKind { get { return m_invenKind; } set { m_invenKind = value; } }
	/// <summary>
	/// SelectedList, selectedDataList and inventorySelectedDataList return the same list object, so
	/// a change through one shows through all.
	/// </summary>
	public List<SelectedData> SelectedList { get { return _selectedList; } }
	public List<SelectedData> selectedDataList { get { return _selectedList; } }
	public List<SelectedData> inventorySelectedDataList { get { return _selectedList; } }
	public InventoryViewMode inventoryMode { get { return m_viewMode; } set { m_viewMode = value; } }
	public InventoryStateKind StateKind { get { return m_invenKind; } set { m_invenKind = value; } }
	public InventoryStateKind currentStateKind { get { return m_invenKind; } set { m_invenKind = value; } }
	/// <summary>
	/// Second name for the sphere config; it reads and writes the same field as
	/// filterSortSphereConfig.
	/// </summary>
	public FilterSortConfig filterSortSphrConfig { get { return m_filterSortSphereConfig; } set { m_filterSortSphereConfig = value; } }

	//---------------------------------------------
	// 表示リスト（絞り込み・ソート済みのインデックス）
	//---------------------------------------------
	public List<int> card_list = new List<int>();			// 所持カード
	public List<int> stack_list = new List<int>();			// 素材（スタックカード）
	public List<int> warehouse_list = new List<int>();		// 倉庫
	public List<int> sphere_list = new List<int>();			// スフィア
	public List<int> buddy_list = new List<int>();			// バディー
	public int[] active_uniqids = new int[0];				// 絞り込みに合うもの（デッキ分を含む）
	public int[] non_active_uniqids = new int[0];			// 絞り込みに合わないもの

	public bool isOpenExDeckEquip { get; set; }				// 各デッキでの装備状況を表示するか
	public Vector3 listScrollPos { get; set; }				// 前回表示時のリストのスクロール位置

	//---------------------------------------------
	// ベース
	//---------------------------------------------
	public List<int> filter_list			// カードインベントリー表示フィルター
	{
		get { return m_filter_list ; }
		set { m_filter_list = value ; }
	}
	public List<int> sort_group_list        // カードインベントリー表示ソート・グループフィルター
	{
		get { return m_sort_group_list; }
		set { m_sort_group_list = value; }
	}

	//---------------------------------------------
	// 素材
	//---------------------------------------------
	public List<int>    filterMaterial_list			// カードインベントリー表示フィルター
	{
		get { return m_filterMaterial_list ; }
		set { m_filterMaterial_list = value ; }
	}
	public List<int>    filterMaterial_sort			// カードインベントリー表示フィルター
	{
		get { return m_filterMaterial_sort; }
		set { m_filterMaterial_sort = value; }
	}

	//---------------------------------------------
	// 倉庫
	//---------------------------------------------
	public List<int>    filterWarehouse_list			// カードインベントリー表示フィルター
	{
		get { return m_filterWarehouse_list ; }
		set { m_filterWarehouse_list = value ; }
	}

	//-----------------------------------------
	public FilterSortConfig filterSortConfig
	{
		get { return m_filterSortConfig ; }
		set { m_filterSortConfig = value ; }
	}

	public FilterSortConfig filterSortMaterialConfig
	{
		get { return m_filterSortMaterialConfig ; }
		set { m_filterSortMaterialConfig = value ; }
	}

	public FilterSortConfig filterSortWarehouseConfig
	{
		get { return m_filterSortWarehouseConfig ; }
		set { m_filterSortWarehouseConfig = value ; }
	}

	public FilterSortConfig filterSortSphereConfig
	{
		get { return m_filterSortSphereConfig ; }
		set { m_filterSortSphereConfig = value ; }
	}

	public FilterSortConfig filterSortBuddyConfig
	{
		get { return m_filterSortBuddyConfig; }
		set { m_filterSortBuddyConfig = value; }
	}

	//-----------------------------------------
	// サポートカード専用
	//-----------------------------------------
	public FilterSortConfig filterSortSupportConfig
	{
		get { return m_filterSortSupportConfig ; }
		set { m_filterSortSupportConfig = value ; }
	}

	public FilterSortConfig filterSortSupportMaterialConfig
	{
		get { return m_filterSortSupportMaterialConfig ; }
		set { m_filterSortSupportMaterialConfig = value ; }
	}

	public FilterSortConfig filterSortSupportWarehouseConfig
	{
		get { return m_filterSortSupportWarehouseConfig ; }
		set { m_filterSortSupportWarehouseConfig = value ; }
	}

	public int[] filter_type
	{
		get { return m_filter_type; }
		set { m_filter_type = value; }
	}
	public int[] ex_filter_type
	{
		get { return m_ex_filter_type; }
		set { m_ex_filter_type = value; }
	}

	//---------------------------------------------
	// 画面間で持参する
	//

	// 素材・合成素材を選択できる数（最大数）
	public int		selectableNum			// 合成素材を選択できる数
	{
		get{ return _selectableNum; }
		// A negative value is stored as 0. For example, -3 becomes 0, and then IsSelectedMaximum
		// is true even with an empty list, because 0 >= 0.
		set{ _selectableNum = value; if (_selectableNum < 0){ _selectableNum = 0; }}
	}

	/// <summary>
	/// The setter copies the incoming list, but the entries are shared. RestoreSettingsData assigns
	/// through here, so restored entries are the same objects that were saved.
	/// </summary>
	public List<SelectedData> selectedList
	{
		get { return _selectedList; }
		set { _selectedList = new List<SelectedData>(value); }
	}

	/// <summary>
	/// Each of these four arrays is rebuilt on every read in list order, cleared entries included.
	/// Index i describes the same entry in each array, and a serial array holds 0 wherever the
	/// entry is of another kind.
	/// </summary>
	public long[] selectUniqIDList
	{
		get
		{
			return selectedList.Select(a=>a.uniqID).ToArray();
		}
	}

	public int[] selectCardIDList
	{
		get
		{
			return selectedList.Select(a=>a.cardSerialID).ToArray();
		}
	}

	public int[] selectSphereIDList
	{
		get
		{
			return selectedList.Select(a=>a.sphereSerialID).ToArray();
		}
	}

	public int[] selectBuddyIDList
	{
		get
		{
			return selectedList.Select(a=>a.buddySerialID).ToArray();
		}
	}

	/// <summary>
	/// The entry at CardFusionDataPool's current material slot. It is null when the pool is missing
	/// or the slot index is outside the list; for example, slot 2 with two entries gives null.
	/// </summary>
	public SelectedData lastCard
	{
		get
		{
			var slot = CardFusionDataPool.instance;
			if (slot == null) return null;
			if (slot.CurrentMaterialSlot < 0) return null;
			if (slot.CurrentMaterialSlot >= _selectedList.Count) return null;
			return _selectedList[slot.CurrentMaterialSlot];
		}
	}

	// デッキ・データ
	public int	nowSelectedDeckIndex
	{
		get { return m_nowSelectedDeckIndex; }            // 現在選択状態になっているデッキのインデックス
		set { m_nowSelectedDeckIndex = value; }
	}
	public long nowSelectedDeckCardUniqueID
	{
		get { return m_nowSelectedDeckCardUniqueID; }     // 現在選択状態になっているデッキカードのユニークID
		set { m_nowSelectedDeckCardUniqueID = value; }
	}
	public long originSelectedDeckCardUniqueID
	{
		get { return m_originSelectedDeckCardUniqueID; }     // 現在選択状態になっているデッキカードのユニークID
		set { m_originSelectedDeckCardUniqueID = value; }
	}

	public int	currentSelectedDeckCardIndex
	{
		get { return m_currentSelectedDeckCardIndex; }
		set { m_currentSelectedDeckCardIndex = value; }
	}
	public proto.DeckInfo nowEditingDeckInfo
	{
		get { return m_nowEditingDeckInfo; }
		set { m_nowEditingDeckInfo = value; }
	}
	// Other names the card box's rows read the same state under.
	public proto.DeckInfo EditDeckInfo { get { return m_nowEditingDeckInfo; } }
	public long KeeperUniqId { get { return m_nowSelectedDeckCardUniqueID; } }
	public int EditSlotIndex { get { return m_currentSelectedDeckCardIndex; } }
	/// <summary>
	/// A fresh array of the selected unique ids on each read.
	/// </summary>
	public long[] GroupUniqIdAry { get { return selectUniqIDList; } }
	/// <summary>
	/// Returns the non_active_uniqids array itself, not a copy.
	/// </summary>
	public int[] ColorFilterIndexes { get { return non_active_uniqids; } }
	public long EditTargetUniqId { get; set; }		// 一枚編集で入れ替える対象 (行のクリックが書く: キーパーか、なければ押したカード)
	public Vector3	baseScale								// 基本スケール
	{
		get { return m_baseScale; }
		set { m_baseScale = value; }
	}
	public Vector3	moveScale								// 移動先スケール
	{
		get { return m_moveScale; }
		set { m_moveScale = value; }
	}
	public SelectedData lastSelectCard				// 前回表示したカード
	{
		get { return _lastSelectData; }
		// The setter stores a copy, so the kept entry doesn't follow later changes to the value it
		// was given.
		set { _lastSelectData = new SelectedData(value); }
	}

	public long cardDetailShowTime
	{
		get { return m_cardDetailShowTime; }
		set { m_cardDetailShowTime = value; }
	}

	public bool IsAttrlockSortConvert                // 属性限定スキルソートからの変換かどうか
	{
		get { return isAttrlockSortConvert; }
		set { isAttrlockSortConvert = value; }
	}

	//=============================================================================
	/**
	 * カードを選択したときの動作 
	*/
	public void CardSelectProcess(CardIDPair id_pair)
	{
		// Two passes: first decide from invenKind whether this tap releases something, then run
		// the release or the add branch, each switched again on invenKind.
		bool is_remove = false;

		switch (invenKind){
				// デッキ設定
			case InventoryStateKind.DeckOneEdit:
			case InventoryStateKind.SupportDeckOneEdit:
			case InventoryStateKind.SphereDeckOneEdit:
			case InventoryStateKind.BuddyDeckOneEdit:
				// In the one-edit deck states, only a tap on the card currently held as the edited
				// slot's card counts as a release.
				is_remove = m_nowSelectedDeckCardUniqueID == id_pair.uniqid;
				break;
			case InventoryStateKind.EvoMaterialSelect :
				// Evolution materials are judged against the current material slot; see
				// isRemoveCardEvoMaterial.
				is_remove = isRemoveCardEvoMaterial(id_pair);
				break;
			default:
				// Besides a plain re-tap, this is true for a stack card whose selectable copies
				// are used up. The release branch then removes every selected copy; with 3 owned
				// and 3 selected, the next tap removes all 3.
				is_remove = isRemoveCard(id_pair);
				break;
		}

		if( is_remove ){
			switch( invenKind ){
				// デッキ設定
				case InventoryStateKind.DeckOneEdit:
				case InventoryStateKind.SupportDeckOneEdit:
				case InventoryStateKind.SphereDeckOneEdit:
				case InventoryStateKind.BuddyDeckOneEdit :
					// The current card's slot is cleared in place, leaving an empty slot at the
					// same index so the later deck positions keep their order.
					int remove_index1 = selectedList.FindIndex( ( SelectedData s ) => { return s.uniqID == m_nowSelectedDeckCardUniqueID; } );
                	// Zero means "no current card", so the next tap in this state takes the
                	// unselected path of the add branch.
                	m_nowSelectedDeckCardUniqueID = 0 ;
                	selectedList[remove_index1].Clear() ;
                	break ;
				case InventoryStateKind.DeckEdit:
				case InventoryStateKind.SupportDeckEdit:
				case InventoryStateKind.SphereDeckEdit:
				case InventoryStateKind.BuddyDeckEdit:
                	// 削除できるかを考える
                	int remove_index2 = selectedList.FindIndex( ( SelectedData s ) => { return s.uniqID == id_pair.uniqid; } );
                	// In full deck edit a tapped card's slot is cleared in place, not removed; a
                	// later add in this state refills the first empty slot (see the add branch).
                	if (remove_index2 != -1) {
						selectedList[remove_index2].Clear () ;
					}
                	break ;

				// 進化
				case InventoryStateKind.EvoMaterialSelect :
					// Only the entry at the current material slot is touched. Each check clears it
					// when its own id matches the tap, so a card entry with card id 7 is cleared
					// by any pair whose cardid is 7, even with a different unique id.
					SelectedData card = lastCard;
					if (card == null) break;
					
					// ユニークID指定で絞る
					if (card.uniqID == id_pair.uniqid) card.Clear();
					
					// カードID指定で絞る
					if (card.isCardSerialID && card.cardSerialID == id_pair.cardid) card.Clear();
					
					// スフィアID指定で絞る
					if (card.isSphereSerialID && card.sphereSerialID == id_pair.sphrid) card.Clear();
					
					// バディーID指定で絞る
					if (card.isBuddySerialID && card.buddySerialID == id_pair.buddyid) card.Clear();
					
					break;
				default :
					// 解除
					removeSelectCard(id_pair) ;
					break ;
			}
		}else{
			// Add branch: what a tap that does not release does in each state.
			switch( invenKind ){
				case InventoryStateKind.ExpBaseSelect :
					// 所持数
					if( CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse) ) return;

					// 現在の素材を保存
					ClearSelectedIDList();

					// 既に素材になっている場合は解除
					CardFusionDataPool slot = CardFusionDataPool.instance;
					// A card already queued as an experience material is taken out of the pool, so
					// it cannot be both base and material.
					int remove_index = slot.ExpMaterialList.FindIndex(a=>a.IsEquals(id_pair));
					if (remove_index >= 0) slot.RemoveExpMaterial(remove_index);

					// 選択状態
					AddSelectedID( id_pair ) ;
					break ;
				case InventoryStateKind.ExpMaterialSelect :
					// Materials stop at selectableNum before the cap checks run.
					if( IsSelectedMaximum() ) return ;
					// レベル最大判定
					if( IsBaseCardLvMax() && IsBaseCardFameMax(id_pair.cardid) || (IsBaseSphrLvMax() || IsBaseBuddyLvMax())){ return ; }

					// && binds before ||, so the add is refused when the base would reach both its
					// level cap and its fame cap, or when the sphere or buddy level cap holds. The
					// sphere and buddy checks return false outside their own states. A base at its
					// level cap but still short of its fame cap can take more.
					AddSelectedID( id_pair ) ;
					break ;
				case InventoryStateKind.SphereExpMaterialSelect :
					if( IsSelectedMaximum() ) return ;
					// In the sphere experience state, the add stops once the selected materials
					// would take the base sphere to its maximum level.
					if( IsBaseSphrLvMax() ){ return ; }

					AddSelectedID( id_pair ) ;
					break ;
				case InventoryStateKind.BuddyExpMaterialSelect :
					if( IsSelectedMaximum() ) return ;
					// In the buddy experience state, the add stops once the selected materials
					// would take the base buddy to its maximum level.
					if( IsBaseBuddyLvMax() ){ return ; }

					AddSelectedID( id_pair ) ;
					break ;

				// Evolution base and how-to-get selection also keep a single entry, replacing the
				// previous one, and the warehouse view is ignored.
				case InventoryStateKind.EvoBaseSelect :
				case InventoryStateKind.HowToGetCardSelect :
					// 所持数
					if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse)) return;

					// 現在の素材を保存
					ClearSelectedIDList();
					AddSelectedID( id_pair ) ;		// 選択状態にる
					break ;

				// 進化
				case InventoryStateKind.EvoMaterialSelect :
					// The tapped ids are written into the current slot entry with setData,
					// overwriting whatever kind it held; no entry is added.
					SelectedData card = lastCard;
					if (card == null) break;
					
					card.setData(id_pair);

					break ;

				// デッキ編成画面
                case InventoryStateKind.DeckOneEdit:
                case InventoryStateKind.SupportDeckOneEdit:
                    // Warehouse cards cannot enter a deck.
                    if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
                        return;

                    //選択インデックスが未選択状態の場合
                    if (m_nowSelectedDeckCardUniqueID == 0)
                    {
                        // With no current card: a card not yet in the deck goes into the slot at
                        // currentSelectedDeckCardIndex and becomes current. A card already in
                        // another slot moves there, and its old slot gets the current uid, which
                        // is 0 here. Deck [A, 0, C] at index 1, tapping C, gives [A, C, 0], and
                        // the current card stays 0.
                        int selectedIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == id_pair.uniqid; });
                        if (selectedIndex == -1)
                        {
                            m_nowSelectedDeckCardUniqueID = selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
                        }
                        else
                        {
                            selectedList[selectedIndex].uniqID = m_nowSelectedDeckCardUniqueID;
                            selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
                        }
                    }
                    else
                    {
                        // With a current card, its slot is looked up first. If that uid is no
                        // longer in the list, the tapped card is appended and becomes current.
                        int NowIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == m_nowSelectedDeckCardUniqueID; });
                        if (NowIndex == -1)
                        {
                            AddSelectedID(id_pair);
                            m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
                        }
                        else
                        {
                            // A tapped card outside the deck replaces the current card in its
                            // slot. A tapped card already in the deck swaps slots with it: [A, B,
                            // C] with current B, tapping C, gives [A, C, B] with current C.
                            int TargetIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == id_pair.uniqid; });

                            //デッキカードを選択時選択済みのカードが来た場合の処理
                            if (TargetIndex == -1)
                            {
                                selectedList[NowIndex].uniqID = id_pair.uniqid;
                                m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
                            }
                            else
                            {
                                long id = selectedList[NowIndex].uniqID;
                                selectedList[NowIndex].uniqID = selectedList[TargetIndex].uniqID;
                                selectedList[TargetIndex].uniqID = id;

                                m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
                            }
                        }
                    }
                    break;

				case InventoryStateKind.BuddyDeckOneEdit :
					// Same slot logic as the card one-edit above, but the tap is only taken in the
					// Buddy view.
					if( !CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy) ) return;

					//選択インデックスが未選択状態の場合
					if( m_nowSelectedDeckCardUniqueID == 0 ) {
						int selectedIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == id_pair.uniqid; });
						if( selectedIndex == -1 ) {
							m_nowSelectedDeckCardUniqueID = selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
						}else{
							selectedList[selectedIndex].uniqID = m_nowSelectedDeckCardUniqueID;
							selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
						}
					}
					else
					{
						//デッキカードを選択時未選択状態　かつ　非選択状態のカードが来た場合の処理
						int NowIndex = selectedList.FindIndex((SelectedData a) => { return a.uniqID == m_nowSelectedDeckCardUniqueID; });
						if( NowIndex == -1 ) {
							AddSelectedID( id_pair );
							m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
						}else{
							//デッキカードを選択時選択済みのカードが来た場合の処理
							int TargetIndex = selectedList.FindIndex((SelectedData a) => {return a.uniqID == id_pair.uniqid;});
							if( TargetIndex == -1 ) {
								m_nowSelectedDeckCardUniqueID = selectedList[NowIndex].uniqID = id_pair.uniqid;
							}else{
								long id = selectedList[NowIndex].uniqID;
								selectedList[NowIndex].uniqID = selectedList[TargetIndex].uniqID;
								selectedList[TargetIndex].uniqID = id;

								m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
							}
						}
					}
					break;

				case InventoryStateKind.SphereDeckOneEdit :
					// Same slot logic again, taken only in the Sphere view.
					if( !CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere) ) return;

					//選択インデックスが未選択状態の場合
					if( m_nowSelectedDeckCardUniqueID == 0 ) {
						int selectedIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == id_pair.uniqid; });
						if( selectedIndex == -1 ) {
							m_nowSelectedDeckCardUniqueID = selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
						}else{
							selectedList[selectedIndex].uniqID = m_nowSelectedDeckCardUniqueID;
							selectedList[currentSelectedDeckCardIndex].uniqID = id_pair.uniqid;
						}
					}
					else
					{
						//デッキカードを選択時未選択状態　かつ　非選択状態のカードが来た場合の処理
						int NowIndex = selectedList.FindIndex((SelectedData s) => { return s.uniqID == m_nowSelectedDeckCardUniqueID; });
						if( NowIndex == -1 ) {
							AddSelectedID( id_pair );
							m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
						}else{
							//デッキカードを選択時選択済みのカードが来た場合の処理
							int TargetIndex = selectedList.FindIndex( (SelectedData s) => { return s.uniqID == id_pair.uniqid; });
							if( TargetIndex == -1 ) {
								m_nowSelectedDeckCardUniqueID = selectedList[NowIndex].uniqID = id_pair.uniqid;
							}else{
								long id = selectedList[NowIndex].uniqID;
								selectedList[NowIndex].uniqID = selectedList[TargetIndex].uniqID;
								selectedList[TargetIndex].uniqID = id;

								m_nowSelectedDeckCardUniqueID = id_pair.uniqid;
							}
						}
					}
					break;

				case InventoryStateKind.DeckEdit:
				case InventoryStateKind.SupportDeckEdit:
				case InventoryStateKind.SphereDeckEdit:
				case InventoryStateKind.BuddyDeckEdit:
                    // Warehouse cards cannot be added in full deck edit either.
                    if( CardInventoryDefs.isInventoryViewMode( InventoryViewMode.Warehouse ) ) return ;

					// デッキ所属の数量制限
					if( IsSelectedDeckCardMaximum() ) return ;

					// The first empty slot (uniqID 0) is reused before anything is appended, so
					// the deck keeps its slot count; only uniqID is written into the reused entry.
					// The cap check counts only non-zero slots.
					int index = selectedList.FindIndex((SelectedData a) => { return a.uniqID == 0; });
					if (index != -1) selectedList[index].uniqID = id_pair.uniqid;
					else AddSelectedID(id_pair);
					break ;

				// 合成素材画面
				case InventoryStateKind.SellSelect :
				// Sale, move, exchange and the auto selections take up to selectableNum entries,
				// with no other checks.
				case InventoryStateKind.CardMoveSelect :
				case InventoryStateKind.Exchange :
				case InventoryStateKind.AutoFusionSelect :
				case InventoryStateKind.AutoLoveUpSelect :
					if (IsSelectedMaximum()) return;
					AddSelectedID(id_pair);
					break ;

				// 通常インベントリーは無し
				case InventoryStateKind.Inventory :
					// The plain inventory keeps no selection.
					break ;
			}
		}
	}   //CardSelectProcess()

    /// <summary>
    /// 指定数だけ一気に　カードを選択したときの動作
    /// </summary>
	public void CardSelectProcess(CardIDPair id_pair, int select_num)
	{
		// Repeats the single-tap path up to select_num times. It stops at the selection cap, at
		// the level and fame caps, or when the selected count of this card reaches the owned
		// count; for a stack card FindCardIndex gives that count. With 5 owned, 3 selected and
		// select_num 4 in a material state, two copies are added and the third pass stops.
		for (int i = 0; i < select_num; i++)
		{
			if (IsSelectedMaximum()) return;
			if (IsBaseCardLvMax() && IsBaseCardFameMax(id_pair.cardid) || (IsBaseSphrLvMax() || IsBaseBuddyLvMax())) return;
			if (CardMgr.instance.GetCardNum(id_pair.cardid) <= FindCardIndex(id_pair.uniqid, id_pair.cardid)) return;			// 所持数分選択したら終了
			CardSelectProcess(id_pair);
		}
	}

	//=============================================================================
	/**
	 * 選択中のカードか判定し、選択中なら番号を返却する 
	*/
	public int FindCardIndex(long uniq_id, int card_id)
	{
		// For a stack card the result is the number of selected copies, not a position, e.g. 2
		// when two copies of card 7 are selected. For any other card it is the list index of the
		// unique id; -1 means not selected.
		int return_index = -1;

		// カードタイプ別での判定処理
		if (CardMgr.instance.isStackCard(card_id))
		{
			// スタックカードの場合はカードIDが一致した数を返却
			if (selectedList.Exists(( SelectedData a ) => { return a.cardSerialID == card_id; }))
			{
				return_index = selectedList.FindAll((SelectedData a) => { return a.cardSerialID == card_id; }).Count;
			}
		}
		else
		{
			// 通常カードはユニークIDが一致するか判定
			int index = selectedList.FindIndex((SelectedData a) => { return a.uniqID == uniq_id; });
			if (index > -1)
			{
				return_index = index;
			}
		}

		return return_index;
	}   //FindCardIndex()

	//=============================================================================
	/**
	 * 選択中のスフィアか判定し、選択中なら番号を返却する 
	*/
	public int FindSphereIndex(long uniq_id, int sphr_id)
	{
		// Matches on unique id alone; sphr_id takes no part in the match.
		int return_index = -1;

		// 通常スフィアはユニークIDが一致するか判定
		int index = selectedList.FindIndex((SelectedData a) => { return a.uniqID == uniq_id; });
		if (index > -1)
		{
			return_index = index;
		}

		return return_index;
	}   //FindSphereIndex()

	//=============================================================================
	/**
	 * 選択中のバディーか判定し、選択中なら番号を返却する 
	*/
	public int FindBuddyIndex(long uniq_id, int buddy_id)
	{
		int return_index = -1;

		// 通常バディーはユニークIDが一致するか判定
		int index = selectedList.FindIndex((SelectedData a) => { return a.uniqID == uniq_id && a.buddySerialID == buddy_id; });
		if (index > -1)
		{
			return_index = index;
		}

		return return_index;
	}   //FindBuddyIndex()

	//=============================================================================
	/**
	 * 所持数量以上を選択できるか判定 
	*/
	public bool IsSelectedMaximum()
	{
		// Counts every entry, cleared ones included; the deck edit states use
		// IsSelectedDeckCardMaximum instead.
		if( selectedList.Count >= selectableNum ) return true ;
		return false ;
	}   //IsSelectedMaximum

	//=============================================================================
	/**
	 * デッキ編成で0以外の領域をすべて選択したときの判定 
	*/
	public bool IsSelectedDeckCardMaximum()
	{
		// Counts only entries with a non-zero uid, so slots emptied by Clear leave room. With
		// selectableNum 5 and the list [A, 0, C, D, E], the count is 4, which is not yet the
		// maximum.
		var p = from selected in selectedList where selected.uniqID != 0 select selected;
		if (p.Count() >= selectableNum) return true;
		return false;
	}   //IsSelectedDeckCardMaximum

	//=============================================================================
	/**
	 * 選択されているカードの個数を返却する 
	 */
	public int GetSelectedUniqueIDNum()
	{
		// Cleared entries are counted too, since this is the raw list length.
		return selectedList.Count;
	}   //GetSelectedUniqueIDNum()

	//=============================================================================
	/// <summary>
	/// カードレベルの限界値に達しているかを判定する
	/// </summary>
	/// <returns></returns>
	public bool IsBaseCardLvMax()
	{
		// Outside ExpMaterialSelect this returns false, so the combined cap checks in
		// CardSelectProcess never block other states. A missing base card or CSV row also gives
		// false.
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.ExpMaterialSelect))
		{
			return false;
		}

		// レベルを修行先のプレビューに合わせる
		long unique_id = CardFusionDataPool.instance.ExpBaseUniqueID;
		proto.CardInfo base_card_data = CardMgr.instance.GetCardInfoFromUniqID(unique_id);
		if (base_card_data == null)
			return false;

		CardCsvData base_data = CardDataContainer.instance.getCardCsvData(base_card_data.cardid);
		if (base_data == null)
			return false;

		// Both arrays follow list order, so index i of each describes the same selected entry.
		long[] uniq_id_list    = selectedList.Select(a => a.uniqID).ToArray();
		int[] cs_id_list      = selectedList.Select(a => a.cardSerialID).ToArray();

		// 合成素材から加算経験値を算出する
		int add_all_exp = FusionCalculator.CalcAddExp(
			uniq_id_list,
			cs_id_list,
			null,
			null
		);

		// 経験値を加算する
		int set_level;
		// Estimated total is the base's current exp plus the exp from all selected materials. For
		// example, 900 + 300 = 1200; if GetLevelFromTotalExp maps 1200 to lv_max on this table,
		// the base counts as capped.
		int total_exp = base_card_data.exp + add_all_exp;
		int modify_exp = total_exp;

		// The two flags are false here, while the sphere check passes true first and the buddy
		// check passes true second.
		set_level = CardUtility.GetLevelFromTotalExp( base_data.exp_table_id, modify_exp, base_card_data.lv_max, false, false );

		if (set_level < base_card_data.lv_max) return false;

		return true;
	}   //IsBaseCardLvMax()

	//=============================================================================
	/// <summary>
	/// カードフレームの限界値に達しているかを判定する
	/// </summary>
	/// <returns></returns>
	public bool IsBaseCardFameMax(int target_CardID)
	{
		// Only in ExpMaterialSelect; elsewhere, or without base data, this is false. The total is
		// the base's fame plus CalcAddFame over the selected materials, and it counts as capped
		// once it reaches fame_max from the card CSV.
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.ExpMaterialSelect))
			return false;

		// フレームを修行先のプレビューに合わせる
		long unique_id = CardFusionDataPool.instance.ExpBaseUniqueID;
		proto.CardInfo base_card_data = CardMgr.instance.GetCardInfoFromUniqID(unique_id);
		if (base_card_data == null)
			return false;

		CardCsvData base_data = CardDataContainer.instance.getCardCsvData(base_card_data.cardid);
		if (base_data == null)
			return false;

		// A target card that FusionChecker says can't raise this base's fame counts as capped, so
		// for such a card only the level cap decides the combined check.
		if (!FusionChecker.IsFameUpCard(base_card_data.cardid, target_CardID))
			return true;

		long[] uniq_id_list    = selectedList.Select(a => a.uniqID).ToArray();
		int[] cs_id_list      = selectedList.Select(a => a.cardSerialID).ToArray();

		// 合成素材から加算経験値を算出する
		var add_all_exp = FusionCalculator.CalcAddFame
		(
			base_card_data,
			uniq_id_list,
			cs_id_list
		);

		int total_fame = base_card_data.fame + add_all_exp;

		if (total_fame < base_data.fame_max) return false;

		return true;
	}   //IsBaseCardFameMax()

	//=============================================================================
	/// <summary>
	/// スフィアレベルの限界値に達しているかを判定する
	/// </summary>
	/// <returns></returns>
	public bool IsBaseSphrLvMax()
	{
		// Same estimate for a sphere base in SphereExpMaterialSelect. The sphere id list is passed
		// so sphere materials add their exp, and the cap is max_level from the sphere CSV.
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.SphereExpMaterialSelect))
		{
			return false;
		}

		// レベルを修行先のプレビューに合わせる
		long unique_id = CardFusionDataPool.instance.ExpBaseUniqueID;
		proto.SphrInfo base_card_data = CardMgr.instance.GetSphereInfo(unique_id);
		if (base_card_data == null) return false;

		SphrCsvData base_data = SphrContainer.instance.getData(base_card_data.sphrid);
		if (base_data == null) return false;

		long[] uniq_id_list    = selectedList.Select(a => a.uniqID).ToArray();
		int[] cs_id_list      = selectedList.Select(a => a.cardSerialID).ToArray();
		int[] sphr_id_list    = selectedList.Select(a => a.sphereSerialID).ToArray();

		// 合成素材から加算経験値を算出する
		int add_all_exp = FusionCalculator.CalcAddExp(
			uniq_id_list,
			cs_id_list,
			sphr_id_list,
			null
		);

		int set_level;
		int total_exp = base_card_data.exp + add_all_exp;
		int modify_exp = total_exp;

		set_level = CardUtility.GetLevelFromTotalExp(base_data.exp_table_id, modify_exp, base_data.max_level, true, false);

		if (set_level < base_data.max_level) return false;

		return true;
	}   //IsBaseSphrLvMax()

	//=============================================================================
	/// <summary>
	/// バディーレベルの限界値に達しているかを判定する
	/// </summary>
	/// <returns></returns>
	public bool IsBaseBuddyLvMax()
	{
		// Same estimate for a buddy base in BuddyExpMaterialSelect. The buddy id list is passed
		// instead of spheres, and the cap is lv_max from the buddy CSV.
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.BuddyExpMaterialSelect))
		{
			return false;
		}

		// レベルを修行先のプレビューに合わせる
		long unique_id = CardFusionDataPool.instance.ExpBaseUniqueID;
		proto.BuddyInfo base_card_data = CardMgr.instance.GetBuddyInfo(unique_id);
		if (base_card_data == null) return false;

		BuddyCsvData base_data = BuddyDataContainer.instance.getBuddyCsvData(base_card_data.buddyid);
		if (base_data == null) return false;

		long[] uniq_id_list    = selectedList.Select(a => a.uniqID).ToArray();
		int[] cs_id_list      = selectedList.Select(a => a.cardSerialID).ToArray();
		int[] buddy_id_list    = selectedList.Select(a => a.buddySerialID).ToArray();

		// 合成素材から加算経験値を算出する
		int add_all_exp = FusionCalculator.CalcAddExp(
			uniq_id_list,
			cs_id_list,
			null,
			buddy_id_list
		);

		int set_level;
		int total_exp = base_card_data.exp + add_all_exp;
		int modify_exp = total_exp;

		set_level = CardUtility.GetLevelFromTotalExp(base_data.exp_table_id, modify_exp, base_data.lv_max, false, true);

		if (set_level < base_data.lv_max) return false;

		return true;
	}   //IsBaseBuddyLvMax()
	//=============================================================================
	/**
	 * 選択カードリストに選択したカードを加える 
	*/
	public void AddSelectedID( CardIDPair id_pair )
	{
		// The kind is chosen card first, then buddy, then sphere, which differs from setData's
		// card, sphere, buddy order. A pair with every serial id zero becomes a Sphere entry with
		// id 0.
		if (id_pair.cardid != 0)
		{
			selectedList.Add(new SelectedData(){ uniqID = id_pair.uniqid, cardSerialID = id_pair.cardid });
		}
		else if (id_pair.buddyid != 0)
		{
			selectedList.Add(new SelectedData(){ uniqID = id_pair.uniqid, buddySerialID = id_pair.buddyid });
		}
		else
		{
			selectedList.Add(new SelectedData(){ uniqID = id_pair.uniqid, sphereSerialID = id_pair.sphrid });
		}
	}   //AddSelectedID()

	//=============================================================================
	/**
	 * 選択したカードの状態を指定されたデータで上書く
	*/
	public void SetCardSelectedID(long[] uniq_list, int[] card_serial_list)
	{
		// The list is emptied first, so a null argument leaves no selection.
		selectedList.Clear();

		if (uniq_list == null || card_serial_list == null)
			return;

		// Runs to the longer array, and missing values stay at 0. With 3 uids and 2 card ids, the
		// third entry has a uid only and kind None.
		int count = Mathf.Max(uniq_list.Length, card_serial_list.Length);
		for (int i = 0; i < count; i++)
		{
			SelectedData d = new SelectedData();
			if (uniq_list.Length > i) d.uniqID = uniq_list[i];
			if (card_serial_list.Length > i) d.cardSerialID = card_serial_list[i];
			
			selectedList.Add(d);
		}
	}   //SetCardSelectedID()

	//=============================================================================
	/**
	 * 選択したカードの状態を指定されたデータで上書く
	*/
	public void SetSelectedID(long[] uniq_list, int[] card_serial_list, int[] sphr_serial_list, int[] buddy_serial_list)
	{
		// Emptied first; if any of the four arrays is null, the selection stays empty.
		selectedList.Clear();

		if (uniq_list == null || card_serial_list == null || sphr_serial_list == null || buddy_serial_list == null)
		{
			return;
		}

		// For each index, the first non-zero of card, sphere and buddy fixes the entry's kind; if
		// all are zero the kind stays None while the uid is still set.
		int count = Mathf.Max(uniq_list.Length, sphr_serial_list.Length);
		for (int i = 0; i < count; i++)
		{
			SelectedData d = new SelectedData();
			if (uniq_list.Length > i) d.uniqID = uniq_list[i];
			if (card_serial_list.Length > i && card_serial_list[i] != 0) d.cardSerialID = card_serial_list[i];
			else if (sphr_serial_list.Length > i && sphr_serial_list[i] != 0) d.sphereSerialID = sphr_serial_list[i];
			else if (buddy_serial_list.Length > i && buddy_serial_list[i] != 0) d.buddySerialID = buddy_serial_list[i];

			selectedList.Add(d);
		}
	}   //SetSelectedID()

	//=============================================================================
	/**
	 * 選択しているカードIDをすべて解除する
	*/
	public void ClearSelectedIDList()
	{
		// カードリストを保存しておく
		lastSelectCard.Clear();
		// Keeps a copy of the last entry in lastSelectCard before the list is emptied. With an
		// empty list, the snapshot stays as it was cleared on the line above.
		if (selectedList.Count () != 0) {
			lastSelectCard = selectedList [selectedList.Count () - 1];
		}

		selectedList.Clear();
	}   //ClearSelectedIDList()

	//=============================================================================
	/**
	 * 指定したカードを解除する
	 */
	private void removeSelectCard(CardIDPair id_pair)
	{
		// With no unique id, every entry with this card id is removed, walking backwards so
		// RemoveAt does not skip entries. A card id of 0 removes nothing. With a unique id, only
		// the first entry that IsEquals the pair is removed.
		if (id_pair.uniqid == 0)
		{
			for (int i = selectedList.Count - 1; i >= 0; i--)
			{
				if (id_pair.cardid != 0 && id_pair.cardid == selectedList[i].cardSerialID)
				{
					selectedList.RemoveAt(i);
				}
			}
		}
		else
		{
			int index = -1;
			if((index = selectedList.FindIndex( (SelectedData a) => { return a.IsEquals(id_pair); } )) >= 0)
			{
				selectedList.RemoveAt(index);
			}
		}
	}   //removeSelectCard()

	/// <summary>
	/// カードが解除可能かどうか
	/// </summary>
	/// <param name="id_pair"></param>
	/// <returns></returns>
	private bool isRemoveCard(CardIDPair id_pair)
	{
		// With no unique id, this holds only when the card id is already selected, and then the
		// caps are checked. The result is true when the base caps are reached, the selection is
		// full, or the selected copies reach the owned count. With a unique id, the result is
		// simply whether that uid is selected.
		bool result = false;
		if (id_pair.uniqid == 0)
		{
			if (selectedList.Exists(( SelectedData a ) => { return a.cardSerialID == id_pair.cardid; }))
			{
				// カードレベルの限界値に到達している場合、解除不可能とする
				if (IsBaseCardLvMax() && IsBaseCardFameMax(id_pair.cardid) || (IsBaseSphrLvMax() || IsBaseBuddyLvMax()))
				{
					return true;
				}
				
				int total = CardMgr.instance.GetCardNum(id_pair.cardid);
				if (IsSelectedMaximum() || (selectedList.FindAll((SelectedData a) => { return a.cardSerialID == id_pair.cardid; }).Count >= total))
				{
					result = true;
				}
			}
		}
		else
		{
			result = selectUniqIDList.Contains(id_pair.uniqid);
		}

		return result;
	}   //isRemoveCard()

	/// <summary>
	/// 合成素材カードの解除判定
	/// </summary>
	/// <param name="id_pair"></param>
	/// <returns></returns>
	private bool isRemoveCardEvoMaterial(CardIDPair id_pair)
	{
		bool result = false;
		// With no unique id, only the entry at the current material slot is compared, by card or
		// sphere id; a buddy or None entry gives false. With a unique id, any entry that IsEquals
		// the pair counts.
		int slotIndex = CardFusionDataPool.instance.CurrentMaterialSlot;
		if (id_pair.uniqid == 0)
		{
			if (selectedList[slotIndex].isCardSerialID)
			{
				result = selectedList[slotIndex].cardSerialID == id_pair.cardid;
			}
			else if(selectedList[slotIndex].isSphereSerialID)
			{
				result = selectedList[slotIndex].sphereSerialID == id_pair.sphrid;
			}
		}
		else
		{
			result = selectedList.Exists((s) => { return s.IsEquals(id_pair); });
		}

		return result;
	}   //isRemoveCardEvoMaterial

	//=============================================================================
	/**
	 * 選択状態を保存する
	 */
	public void SaveSettingsData()
	{
		// Overwrites any earlier snapshot. The list is copied but its entries are shared, and the
		// deck info is cloned through DeckUtility, so edits to the live deck don't reach the
		// snapshot.
		settingsStorageData = new SettingsStorageData()
		{
			selectableNum = selectableNum,
			selectedList = new List<SelectedData>(selectedList),
			nowSelectedDeckIndex = nowSelectedDeckIndex,
			nowSelectedDeckCardUniqueID = nowSelectedDeckCardUniqueID,
			originSelectedDeckCardUniqueID = originSelectedDeckCardUniqueID,
			currentSelectedDeckCardIndex = currentSelectedDeckCardIndex,
			nowEditingDeckInfo = DeckUtility.CloneDeckInfo(nowEditingDeckInfo),
		};
	}   //SaveSettingsData()

	//=============================================================================
	/**
	 * 設定の復元
	 */
	public bool RestoreSettingsData()
	{
		// Returns false when nothing was saved. Values go through the property setters, so the
		// selectableNum clamp and the list copy apply. The snapshot is then dropped, so a second
		// restore returns false.
		if (settingsStorageData == null) return false;

		selectableNum = settingsStorageData.selectableNum;
		selectedList = settingsStorageData.selectedList;
		nowSelectedDeckIndex = settingsStorageData.nowSelectedDeckIndex;						//現在編集状態になっているデッキのインデックス
		nowSelectedDeckCardUniqueID = settingsStorageData.nowSelectedDeckCardUniqueID;			//現在編集状態になっているデッキカードのユニークID
		originSelectedDeckCardUniqueID = settingsStorageData.originSelectedDeckCardUniqueID;    //現在編集状態になっているデッキカードのユニークID
		currentSelectedDeckCardIndex = settingsStorageData.currentSelectedDeckCardIndex;		//現在選択状態になっているデッキのインデックス
		nowEditingDeckInfo = settingsStorageData.nowEditingDeckInfo;							//現在選択状態になっているデッキのデータ

		settingsStorageData = null;

		return true;
	}   //RestoreSettingsData()

	//=============================================================================
	/// <summary>
	/// FilterSortConfig 取得処理（カードインベントリー状態に応じて処理の分岐を行う）
	/// </summary>
	/// <returns></returns>
	public FilterSortConfig GetFilterSortConfig(InventoryViewMode viewMode)
	{
		// In the Support display, the Normal, Material and Warehouse views use the support
		// configs, while Sphere and Buddy share the configs of the normal display. Normal and any
		// unlisted view fall to the default branch.
		if (DeckSlDefs.isDisplay(DISPLAY.Support) == true)
		{
			switch (viewMode)
			{
				case InventoryViewMode.Material: return m_filterSortSupportMaterialConfig;
				case InventoryViewMode.Warehouse: return m_filterSortSupportWarehouseConfig;
				case InventoryViewMode.Sphere: return m_filterSortSphereConfig;
				case InventoryViewMode.Buddy: return m_filterSortBuddyConfig;
				default: return m_filterSortSupportConfig;
			}
		}

		switch (viewMode)
		{
			case InventoryViewMode.Material: return m_filterSortMaterialConfig;
			case InventoryViewMode.Warehouse: return m_filterSortWarehouseConfig;
			case InventoryViewMode.Sphere: return m_filterSortSphereConfig;
			case InventoryViewMode.Buddy: return m_filterSortBuddyConfig;
			default: return m_filterSortConfig;
		}
	}
	
	//=============================================================================
	/// <summary>
	/// 初期化するフィルター取得
	/// </summary>
	/// <param name="viewMode"></param>
	public List<FILTER_CONFIG> getInitFilterList(InventoryViewMode viewMode)
	{
		// Default filter set used when nothing is saved; load packs it with convFilterListToFlag
		// into the default flag. The sphere list adds CHECK_EX and drops CHECK_FAME_MAX, and the
		// buddy list has only the two check filters.
		List<FILTER_CONFIG> init_list = null;

		switch (viewMode)
		{
			case InventoryViewMode.Sphere:
				init_list = new List<FILTER_CONFIG>
				{
					FILTER_CONFIG.ARTHUR_MERCENARY,
					FILTER_CONFIG.ARTHUR_MILLIONAIRE,
					FILTER_CONFIG.ARTHUR_THIEF,
					FILTER_CONFIG.ARTHUR_SINGER,
					FILTER_CONFIG.ARTHUR_OTHER,
					
					FILTER_CONFIG.ATTR_FIRE,
					FILTER_CONFIG.ATTR_ICE,
					FILTER_CONFIG.ATTR_WIND,
					FILTER_CONFIG.ATTR_LIGHT,
					FILTER_CONFIG.ATTR_DARK,
					FILTER_CONFIG.ATTR_NEUTRAL,
					
					FILTER_CONFIG.SKILL_ATTACK,
					FILTER_CONFIG.SKILL_SORCERY,
					FILTER_CONFIG.SKILL_RECOVERY,
					FILTER_CONFIG.SKILL_SUPPORT,
					FILTER_CONFIG.SKILL_DEFENCE,
					FILTER_CONFIG.SKILL_JAMMING,
					
					FILTER_CONFIG.CHECK_LEVEL_MAX,
					FILTER_CONFIG.CHECK_ROCK,
					FILTER_CONFIG.CHECK_EX,
				};
				break;
			case InventoryViewMode.Buddy:
				init_list = new List<FILTER_CONFIG>
				{
					FILTER_CONFIG.CHECK_LEVEL_MAX,
					FILTER_CONFIG.CHECK_ROCK,
				};
				break;
			default:
				init_list = new List<FILTER_CONFIG>
				{
					FILTER_CONFIG.ARTHUR_MERCENARY, 
					FILTER_CONFIG.ARTHUR_MILLIONAIRE, 
					FILTER_CONFIG.ARTHUR_THIEF, 
					FILTER_CONFIG.ARTHUR_SINGER, 
					FILTER_CONFIG.ARTHUR_OTHER, 
	                                                
					FILTER_CONFIG.ATTR_FIRE, 
					FILTER_CONFIG.ATTR_ICE, 
					FILTER_CONFIG.ATTR_WIND, 
					FILTER_CONFIG.ATTR_LIGHT, 
					FILTER_CONFIG.ATTR_DARK, 
					FILTER_CONFIG.ATTR_NEUTRAL,

					FILTER_CONFIG.SKILL_ATTACK,
					FILTER_CONFIG.SKILL_SORCERY,
					FILTER_CONFIG.SKILL_RECOVERY,
					FILTER_CONFIG.SKILL_SUPPORT,
					FILTER_CONFIG.SKILL_DEFENCE,
					FILTER_CONFIG.SKILL_JAMMING,

					FILTER_CONFIG.CHECK_LEVEL_MAX, 
					FILTER_CONFIG.CHECK_FAME_MAX, 
					FILTER_CONFIG.CHECK_ROCK, 
				};
			break;
		}
		
		return init_list;
	}   //getInitFilterList()
	
	//=============================================================================
	/// <summary>
	/// 初期化するフィルター取得(Ex)
	/// </summary>
	/// <param name="viewMode"></param>
	public List<FILTER_CONFIG> getExInitFilterList(InventoryViewMode viewMode)
	{
		// The Ex defaults are the same for every viewMode.
		return new List<FILTER_CONFIG>
		{
			FILTER_CONFIG.ARTHUR_MERCENARY,
			FILTER_CONFIG.ARTHUR_MILLIONAIRE,
			FILTER_CONFIG.ARTHUR_THIEF,
			FILTER_CONFIG.ARTHUR_SINGER,
			FILTER_CONFIG.ARTHUR_OTHER, 
			
			FILTER_CONFIG.ATTR_FIRE, 
			FILTER_CONFIG.ATTR_ICE, 
			FILTER_CONFIG.ATTR_WIND, 
			FILTER_CONFIG.ATTR_LIGHT, 
			FILTER_CONFIG.ATTR_DARK, 
			FILTER_CONFIG.ATTR_NEUTRAL,

			FILTER_CONFIG.CHECK_LEVEL_MAX
		};
	}   //getExInitFilterList()

	//=============================================================================
	public List<FILTER_CONFIG> getEnableFilterList()
	{
		// Unlike the Ex list below, this one has no ATTR_NEUTRAL and no check filters.
		var normal = new List<FILTER_CONFIG>
		{
			FILTER_CONFIG.ARTHUR_MERCENARY,
			FILTER_CONFIG.ARTHUR_MILLIONAIRE,
			FILTER_CONFIG.ARTHUR_THIEF,
			FILTER_CONFIG.ARTHUR_SINGER,
			FILTER_CONFIG.ARTHUR_OTHER,
			
			FILTER_CONFIG.ATTR_FIRE,
			FILTER_CONFIG.ATTR_ICE,
			FILTER_CONFIG.ATTR_WIND,
			FILTER_CONFIG.ATTR_LIGHT,
			FILTER_CONFIG.ATTR_DARK,
			
			FILTER_CONFIG.SKILL_ATTACK,
			FILTER_CONFIG.SKILL_SORCERY,
			FILTER_CONFIG.SKILL_RECOVERY,
			FILTER_CONFIG.SKILL_SUPPORT,
			FILTER_CONFIG.SKILL_DEFENCE,
			FILTER_CONFIG.SKILL_JAMMING,
		};
		return normal;
	}

	//=============================================================================
	public List<FILTER_CONFIG> getExEnableFilterList()
	{
		var ex = new List<FILTER_CONFIG>
		{
			FILTER_CONFIG.ARTHUR_MERCENARY,
			FILTER_CONFIG.ARTHUR_MILLIONAIRE,
			FILTER_CONFIG.ARTHUR_THIEF,
			FILTER_CONFIG.ARTHUR_SINGER,
			FILTER_CONFIG.ARTHUR_OTHER,
			
			FILTER_CONFIG.ATTR_FIRE,
			FILTER_CONFIG.ATTR_ICE,
			FILTER_CONFIG.ATTR_WIND,
			FILTER_CONFIG.ATTR_LIGHT,
			FILTER_CONFIG.ATTR_DARK,
			FILTER_CONFIG.ATTR_NEUTRAL,

			FILTER_CONFIG.CHECK_LEVEL_MAX
		};
		return ex;
	}   //getExEnableFilterList()

	//=============================================================================
	public proto.CardInfo[] getViewModeByCardList()
	{
		// Uses the current viewMode.
		return getViewModeByCardList( viewMode );
	}

	//=============================================================================
	public proto.CardInfo[] getViewModeByCardList( InventoryViewMode inven_viewMode )
	{
		proto.CardInfo[] target_list = null;
		// Sphere, Buddy and any other view return null, and so does a missing manager.
		switch( inven_viewMode ){
			// 通常（フィルター、ソート、グループ）
			case InventoryViewMode.Normal :
				if( CardMgr.instance != null ){
					target_list = CardMgr.instance.cardshow_data.card_array ;
				}
				break ;

			// 素材（フィルター、ソート、グループ）
			case InventoryViewMode.Material :
				if( CardMgr.instance != null ){
					target_list = CardMgr.instance.cardshow_data.stack_card_array ;
				}
				break ;

			// 倉庫（フィルター、ソート、グループ）
			case InventoryViewMode.Warehouse :
				if( CardWarehouseMgr.instance != null ){
					target_list = CardWarehouseMgr.instance.cards ;
				}
				break ;
		}
		return target_list ;
	}   //getViewModeByCardList()

	//=============================================================================
	/// <summary>
	/// 新しいフィルターの保存機能のため、新しいバージョンの際は改めて初期化していく
	/// </summary>
	public void CheckFilterVersion()
	{
		// Runs on every load. While the version key exists, it deletes the Material-view filter
		// key of every state, with and without the Ex suffix, and then deletes the key, so this
		// happens once until the key is written again.
		if (PlayerPrefs.HasKey(VERSION_KEY) == true)
		{
			foreach (var value in Enum.GetValues(typeof(InventoryStateKind)))
			{
				PlayerPrefs.DeleteKey(createFilterSortSaveKey((InventoryStateKind)value, InventoryViewMode.Material, FilterSortSaveMode.Filter, true));
				PlayerPrefs.DeleteKey(createFilterSortSaveKey((InventoryStateKind)value, InventoryViewMode.Material, FilterSortSaveMode.Filter, false));
			}

			PlayerPrefs.DeleteKey(VERSION_KEY);
		}
	}

	//=============================================================================
	/// <summary>
	/// フィルター、ソート、グループの各種保存データ取得
	/// </summary>
	/// <returns></returns>
	public FilterSortConfig loadFilterSortSaveData(InventoryViewMode viewMode)
	{
		// Ex mode (Support display) switches three things: the Ex default list, the support skill
		// filter list, and the "_EX" key suffix.
		bool isExMode = DeckSlDefs.isDisplay(DISPLAY.Support);
		var init_list = isExMode == true ? getExInitFilterList(viewMode) : getInitFilterList(viewMode);

		CheckFilterVersion();

		long initFlag = convFilterListToFlag(init_list);
		// The flag is stored as a decimal string, and the packed default list is used when no
		// value is saved.
		long filter_flag = Convert.ToInt64(PlayerPrefs.GetString(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Filter, isExMode), initFlag.ToString()));
		string group_filter = PlayerPrefs.GetString(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Group, isExMode), string.Empty);
		// -1 when unsaved; it is then replaced by the RARITY_DOWN fallback below.
		int sort_type = PlayerPrefs.GetInt(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Sort, isExMode), -1);

		List<FilterCsvData> type_list = null;
		type_list = isExMode == true ? SkillFilterContainer.instance.support_skill_filter_list : SkillFilterContainer.instance.skill_filter_list;

		var type_array = new int[FILTER_TYPE_LENGTH];

		for (int i = 0; i < FILTER_TYPE_LENGTH; i++)
		{
			string filter_name = PlayerPrefs.GetString(createFilterSortSaveKey(viewMode, (FilterSortSaveMode)((int)FilterSortSaveMode.filter_type + i), isExMode), string.Empty);
			// Saved filter types are names looked up in type_list, so the choice still resolves if
			// the list order changes. A missing or unknown name gives -1, which is clamped to 0,
			// the first entry.
			int index = Math.Max(0, type_list.FindIndex(a => a.name == filter_name));
			type_array[i] = index;
		}

		var ex_type_array = new int[EX_FILTER_TYPE_LENGTH];
		
		for (int i = 0; i < EX_FILTER_TYPE_LENGTH; i++)
		{
			string filter_name = PlayerPrefs.GetString(createFilterSortSaveKey(viewMode, (FilterSortSaveMode)((int)FilterSortSaveMode.ex_filter_type + i), isExMode), string.Empty);
			int index = Math.Max(0, type_list.FindIndex(a => a.name == filter_name));
			ex_type_array[i] = index;
		}

		// A saved sort value outside the SORT enum, or the -1 default when nothing was saved,
		// falls back to SORT.RARITY_DOWN.
		if (Enum.IsDefined(typeof(SORT), sort_type) == false)
		{
			sort_type = (int)SORT.RARITY_DOWN;
		}
		// An empty group string leaves the detail cleared; otherwise the comma-separated ids are
		// parsed into the group filter.
		var detail = new FILTER_DETAIL();
		
		detail.clear ();
		if(!string.IsNullOrEmpty(group_filter)) {
			detail.set(convSaveStringToGroupFilter(group_filter));
		}
		
		// Decoding the flag drops the entries that are never restored from storage.
		return new FilterSortConfig()
		{
			filter_list = convFilterFlagToList(filter_flag), 
			filter_detail = detail, 
			sort_type = (SORT)sort_type,
			filter_type = type_array.ToList(),
			ex_filter_type = ex_type_array.ToList()
		};
	}   //loadFilterSortSaveData()

	//=============================================================================
	/// <summary>
	/// フィルター、ソート、グループの各種保存データ保存
	/// </summary>
	/// <returns></returns>
	public void saveFilterSortSaveData(FilterSortConfig config)
	{
		// Choices made during how-to-get selection are never saved, so they can't overwrite the
		// stored settings.
		if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.HowToGetCardSelect))
		{
			return;
		}

		bool isExMode = DeckSlDefs.isDisplay(DISPLAY.Support);

		// Keys use the current viewMode property and invenKind, so the config must belong to the
		// view currently shown.
		PlayerPrefs.SetString(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Filter, isExMode), convFilterListToFlag(config.filter_list).ToString());
		PlayerPrefs.SetString(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Group, isExMode), convGroupFilterToSaveString(config.filter_detail.group_id_list));
		PlayerPrefs.SetInt(createFilterSortSaveKey(viewMode, FilterSortSaveMode.Sort, isExMode), (int)config.sort_type);

		List<FilterCsvData> type_list = null;
		type_list = isExMode == true ? SkillFilterContainer.instance.support_skill_filter_list : SkillFilterContainer.instance.skill_filter_list;
		
		for (int i = 0; i < config.filter_type.Count; i++)
		{
			int index = config.filter_type[i];
			// filter_type holds indexes into type_list; the name at that index is stored, which is
			// the reverse of the lookup in load.
			var filter_name = type_list[index].name;
			PlayerPrefs.SetString(createFilterSortSaveKey(viewMode, (FilterSortSaveMode)((int)FilterSortSaveMode.filter_type + i), isExMode), filter_name);
		}
		
		for (int i = 0; i < config.ex_filter_type.Count; i++)
		{
			int index = config.ex_filter_type[i];
			var filter_name = type_list[index].name;
			PlayerPrefs.SetString(createFilterSortSaveKey(viewMode, (FilterSortSaveMode)((int)FilterSortSaveMode.ex_filter_type + i), isExMode), filter_name);
		}

		// Flushes all the writes above to storage at once.
		PlayerPrefs.Save();
	}   //saveFilterSortSaveData()

	//=========================================================================
	/// <summary>
	/// 表示モードの保存
	/// </summary>
	public void saveViewMode()
	{
		saveCardViewMode(cardViewMode);
		saveBuddyViewMode(buddyViewMode);
	}   //saveViewMode()

	//=========================================================================
	public void saveCardViewMode(CardIcon20_00.ViewMode mode)
	{
		// The prefix comes from the state group. In ExpMaterialSelect the key is
		// "ExpMaterialSelectCardViewMode", while DeckOneEdit and SupportDeckEdit share
		// "DeckEditCardViewMode".
		PlayerPrefs.SetInt(this.createSaveKey() + CARD_VIEW_SAVE_KEY, (int)mode);
		PlayerPrefs.Save();
	}   //saveCardViewMode()
	
	//=========================================================================
	public void saveBuddyViewMode(CardIcon20_00.ViewMode mode)
	{
		PlayerPrefs.SetInt(this.createSaveKey() + BUDDY_VIEW_SAVE_KEY, (int)mode);
		PlayerPrefs.Save();
	}   //saveBuddyViewMode()
		
	//=========================================================================
	/// <summary>
	/// 表示モードの取得
	/// </summary>
	public CardIcon20_00.ViewMode loadCardViewMode()
	{
		// Level when nothing is saved for the current state group.
		return (CardIcon20_00.ViewMode)PlayerPrefs.GetInt(this.createSaveKey() + CARD_VIEW_SAVE_KEY, (int)CardIcon20_00.ViewMode.Level);
	}   //loadCardViewMode()

	//=========================================================================
	public CardIcon20_00.ViewMode loadCardViewMode(InventoryStateKind invenKind, CardIcon20_00.ViewMode defaultMode = CardIcon20_00.ViewMode.Level)
	{
		// Reads the value for any state, not just the current one; IsSelectingSkillViewInventory
		// relies on this overload.
		return (CardIcon20_00.ViewMode)PlayerPrefs.GetInt(createSaveKey(invenKind) + CARD_VIEW_SAVE_KEY, (int)defaultMode);
	}   //loadCardViewMode()

	//=========================================================================
	public void loadViewMode()
	{
		cardViewMode = loadCardViewMode();
		buddyViewMode = loadBuddyViewMode();
	}   //loadViewMode()
	
	//=========================================================================
	/// <summary>
	/// 表示モードの取得
	/// </summary>
	public CardIcon20_00.ViewMode loadBuddyViewMode()
	{
		return (CardIcon20_00.ViewMode)PlayerPrefs.GetInt(this.createSaveKey() + BUDDY_VIEW_SAVE_KEY, (int)CardIcon20_00.ViewMode.Level);
	}   //loadBuddyViewMode()

	//=========================================================================
	public CardIcon20_00.ViewMode loadBuddyViewMode(InventoryStateKind invenKind, CardIcon20_00.ViewMode defaultMode = CardIcon20_00.ViewMode.Level)
	{
		return (CardIcon20_00.ViewMode)PlayerPrefs.GetInt(createSaveKey(invenKind) + BUDDY_VIEW_SAVE_KEY, (int)defaultMode);
	}   //loadBuddyViewMode()	
	//=============================================================================
	/// <summary>
	/// 保存されているフィルター情報（ビット演算済み数値）を
	/// フィルターリストに変換
	/// </summary>
	/// <param name="flag"></param>
	/// <returns></returns>
	public List<FILTER_CONFIG> convFilterFlagToList(long flag)
	{
		// Walks every FILTER_CONFIG value and keeps those whose bit 1 << value is set. The listed
		// cases are never restored from a flag. A flag of 40 (bits 3 and 5) gives back the values
		// 3 and 5, unless one of them is skipped.
		var return_list = new List<FILTER_CONFIG>();
		
		foreach (FILTER_CONFIG type in Enum.GetValues(typeof(FILTER_CONFIG)))
		{
			switch (type)
			{
				// キャラセレ画面から渡されるフィルター
				case FILTER_CONFIG.SKILL_SPECIAL:
				case FILTER_CONFIG.FRONT_DECK:
				case FILTER_CONFIG.FRONT_SUPPORTDECK:
				case FILTER_CONFIG.EXCEPT_NOT_EVO:
				case FILTER_CONFIG.EXCEPT_NOT_EVO_MAT:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_NONE:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_PURPLE:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_WHITE:
					continue;
				default: 
					if ((flag & (1L << (int)type)) == 0)
					{
						continue;
					}
					
					return_list.Add(type);
					break;
			}
		}
		
		return return_list;
	}   //convFilterFlagToList()
	
	//=============================================================================
	/// <summary>
	/// フィルターリストに入っている値をビットに変換
	/// </summary>
	/// <param name="filter_list"></param>
	/// <returns></returns>
	public long convFilterListToFlag(List<FILTER_CONFIG> filter_list)
	{
		// ORs one bit per value, and & 63 keeps the shift within a long. Values 0 and 2 give 1 | 4
		// = 5. SKILL_SPECIAL is encoded here but dropped again on decode.
		long flag = 0;
		
		foreach (var value in filter_list)
		{
			switch (value)
			{
				case FILTER_CONFIG.FRONT_DECK:
				case FILTER_CONFIG.FRONT_SUPPORTDECK:
				case FILTER_CONFIG.EXCEPT_NOT_EVO:
				case FILTER_CONFIG.EXCEPT_NOT_EVO_MAT:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_NONE:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_PURPLE:
				case FILTER_CONFIG.EXCEPT_NOT_RARITYPLUS_WHITE:
					continue;
					default: flag |= (1L << ((int)value & 63)) ;                      // 64固定
					break;
			}
		}
		return flag;
	}   //convFilterListToFlag()
	
	//=============================================================================
	/// <summary>
	/// 保存用のキー作成
	/// </summary>
	/// <param name="viewMode"></param>
	/// <param name="saveMode"></param>
	/// <param name="isExMode"></param>
	/// <returns></returns>
	private string createFilterSortSaveKey(InventoryViewMode viewMode, FilterSortSaveMode saveMode, bool isExMode = false)
	{
		// Key = state group + view mode name + save mode name + optional "_EX". For example,
		// SupportDeckOneEdit in the Support display gives "DeckEditMaterialFilter_EX" for the
		// Material filter.
		string mainKey = createSaveKey();
		string invenViewMode = viewMode.ToString();
		string saveKeyName = saveMode.ToString();
		string exID = isExMode == true ? "_EX" : string.Empty;
		
		return mainKey + invenViewMode + saveKeyName + exID;
	}   //createFilterSortSaveKey()
	
	//=============================================================================
	/// <summary>
	/// 保存用のキー作成
	/// </summary>
	/// <param name="inventoryState"></param>
	/// <param name="viewMode"></param>
	/// <param name="saveMode"></param>
	/// <param name="isExMode"></param>
	/// <returns></returns>
	private string createFilterSortSaveKey(InventoryStateKind inventoryState, InventoryViewMode viewMode, FilterSortSaveMode saveMode, bool isExMode = false)
	{
		// Same format with an explicit state; CheckFilterVersion uses it to build keys for states
		// other than the current one.
		string mainKey = createSaveKey(inventoryState);
		string invenViewMode = viewMode.ToString();
		string saveKeyName = saveMode.ToString();
		string exID = isExMode == true ? "_EX" : string.Empty;
		
		return mainKey + invenViewMode + saveKeyName + exID;
	}   //createFilterSortSaveKey()
	
	//=============================================================================
	/// <summary>
	/// セーブキーを生成
	/// </summary>
	/// <returns></returns>
	private string createSaveKey()
	{
		return createSaveKey(invenKind);
	}   //createSaveKey()
	
	//=============================================================================
	private static string createSaveKey(InventoryStateKind inven_state)
	{
		var key = string.Empty;
		
		// Experience, evolution and exchange states keep their own name. The card deck states
		// share DeckEdit, the sphere deck states share SphereDeckEdit, and the buddy deck states
		// share BuddyDeckEdit. Every other state, sale and move included, shares Inventory, so all
		// of them read and write one set of settings.
		switch (inven_state)
		{
			case InventoryStateKind.ExpBaseSelect:
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			case InventoryStateKind.EvoBaseSelect:
			case InventoryStateKind.EvoMaterialSelect:
			case InventoryStateKind.Exchange:
				key = inven_state.ToString(); 
				break;
			case InventoryStateKind.DeckEdit:
			case InventoryStateKind.DeckOneEdit:
			case InventoryStateKind.SupportDeckEdit:
			case InventoryStateKind.SupportDeckOneEdit:
				key = InventoryStateKind.DeckEdit.ToString();
				break;
			case InventoryStateKind.SphereDeckOneEdit:
			case InventoryStateKind.SphereDeckEdit:
				key = InventoryStateKind.SphereDeckEdit.ToString();
				break;
			case InventoryStateKind.BuddyDeckOneEdit:
			case InventoryStateKind.BuddyDeckEdit:
				key = InventoryStateKind.BuddyDeckEdit.ToString();
				break;
			default:
				key = InventoryStateKind.Inventory.ToString();
				break;
		}
		
		return key;
	}   //createSaveKey()

	//=============================================================================
	/// <summary>
	/// グループフィルターの保存用の文字列変換
	/// </summary>
	/// <param name="group_list"></param>
	/// <returns></returns>
	private string convGroupFilterToSaveString(List<int> group_list)
	{
		// Joins the ids with commas: [3, 12] gives "3,12". A null or empty list gives "", which
		// load treats as no group filter.
		string string_result = string.Empty;
		
		if (group_list != null)
		{
			for (int i = 0; i < group_list.Count; i++)
			{
				if (i > 0)
				{
					string_result += ",";
				}
				
				string_result += group_list[i];
			}
		}
		
		return string_result;
	}   //convGroupFilterToSaveString()
	
	//=============================================================================
	/// <summary>
	/// 保存データをグループフィルターに変換
	/// </summary>
	/// <param name="save_string"></param>
	/// <returns></returns>
	private List<int> convSaveStringToGroupFilter(string save_string)
	{
		// Splits on commas and skips every token for which Global.parseInt returns -1, so "3,x,12"
		// yields [3, 12] if "x" parses to -1.
		var group_list = new List<int>();
		
		string[] string_list = save_string.Split(',');
		
		for (int i = 0; i < string_list.Length; i++)
		{
			int group_id = Global.parseInt(string_list[i], -1);
			
			if (group_id == -1)
			{
				continue;
			}
			
			group_list.Add(group_id);
		}
		
		return group_list;
	}   //convSaveStringToGroupFilter()

	/// <summary>
	/// Unless the saved card view mode for this state is Skill, the callback runs at once.
	/// Otherwise SkillParameterCacheRunner.StartAllCard runs on runner and the callback fires from
	/// its completion, ignoring the finish value. A null callback is allowed on both paths.
	/// </summary>
	public static void CacheSkillParameterIfIsSelectingSkillView(InventoryStateKind invenKind, MonoBehaviour runner, Action callback)
	{
		if(!IsSelectingSkillViewInventory(invenKind)){
			if(callback != null){
				callback();
			}
			return;
		}

		var callbackRunner = new SkillParameterCacheRunner.Callback(finish=>{
			if(callback != null){
				callback();
			}
		});

		SkillParameterCacheRunner.StartAllCard(runner, callbackRunner);
	}

	private static bool IsSelectingSkillViewInventory(InventoryStateKind invenKind, bool defaultValue=false)
	{
		// Without a singleton instance this returns defaultValue (false), so the caller invokes
		// its callback immediately.
		if(TSingleton<CardInventorySettings>.instance == null)
			return defaultValue;

		return TSingleton<CardInventorySettings>.instance.loadCardViewMode(invenKind) == CardIcon20_00.ViewMode.Skill;
	}
}   //CardInventorySettings
