/*
 * Edits a card filter and sort setup: main filter toggles, special check toggles, a group list,
 * two skill filter slots, one ex skill filter slot and a sort type. updateView takes a snapshot of
 * the current setup into saveFilterSortConfig and refreshes the labels. DoClose puts that snapshot
 * back unless OnClickChange ran first. OnClickChange hands the setup to OnChangeDecisionFunc,
 * saves it when isSave is set, and closes. Picker windows are opened through the CardInventory
 * scene singleton and report back through OnDecisionButtonFunc or OnSelectSortTypeFunc. When the
 * deck screen shows Support, skill lookups use ex skill filter data and only the first special
 * toggle is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ui.card
{
	public class FilterSortMenuWindow : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Picks the special toggle layout: SPHR maps three toggles to LEVEL_MAX, ROCK and EX,
		/// while CARD and EX use an offset of 34 from the enum value.
		/// </summary>
		public enum SORT_TYPE
		{
			CARD,
			EX,
			SPHR
		}

		/// <summary>
		/// Records which picker was opened last, so OnDecisionButtonFunc writes the chosen index to
		/// the right slot array and label.
		/// </summary>
		private enum OPEN_SELECT_MODE
		{
			SKILL_FILTER,
			EX_SKILL_FILTER
		}

		[SerializeField]
		private string inAnimationName = "Cmn_Std_In01_00";

		[SerializeField]
		private string outAnimationName = "Cmn_Std_Out01_00";

		[SerializeField]
		private FilterSortMenuWindow.SORT_TYPE m_sort_type;

		[SerializeField]
		private GameObject anmObject;

		[SerializeField]
		private common.ToggleBase[] filterToggles;

		[SerializeField]
		private UILabel groupLbl;

		[SerializeField]
		private UILabel sortLbl;

		[SerializeField]
		private UILabel[] skillFilterLbl = new UILabel[2];

		[SerializeField]
		private UIButton[] skillFilterBtn = new UIButton[2];

		[SerializeField]
		private UIButton[] skillFilterResetBtn = new UIButton[2];

		[SerializeField]
		private UILabel[] exSkillFilterLbl = new UILabel[1];

		[SerializeField]
		private UIButton[] exSkillFilterBtn = new UIButton[1];

		[SerializeField]
		private UIButton[] exSkillFilterResetBtn = new UIButton[1];

		[SerializeField]
		private common.ToggleBase[] filterSpecialToggles;

		[SerializeField]
		private UILabel[] filterSpecialLbl;

		/// <summary>
		/// Sort labels from string group 110, indexed by the SORT value cast to int. Entry 24 of
		/// that group is read separately in Material view mode.
		/// </summary>
		private string[] sortList = new string[24];

		private card_filtersort.FILTER_DETAIL filter_detail;

		/// <summary>
		/// Restore point for DoClose. updateView overwrites it each time it runs, including at the
		/// end of reset.
		/// </summary>
		private card_filtersort.FilterSortConfig saveFilterSortConfig;

		/// <summary>
		/// Filter ids for the two skill filter slots. updateView reads labels by the same slot
		/// index, so the label array must not be longer than this one.
		/// </summary>
		private int[] selectFilterType = new int[2];

		private int[] selectExFilterType = new int[1];

		private card_filtersort.SORT selectSortType;

		private bool isSave = true;

		/// <summary>
		/// Set only by OnClickChange and cleared by updateView. While it is false, DoClose discards
		/// edits.
		/// </summary>
		private bool isChange;

		/// <summary>
		/// Slot of the skill picker button pressed last. If no button matches, it keeps its
		/// previous value, which starts at 0.
		/// </summary>
		private int openFilterIdx;

		private int openExFilterIdx;

		private FilterSortMenuWindow.OPEN_SELECT_MODE m_open_picker_mode;

		public event Action<card_filtersort.FilterSortConfig> OnChangeDecisionFunc;

		public event Action OnChangeActiveOpenFunc;

		public override string InAnimationName()
		{
			return this.inAnimationName;
		}

		public override string OutAnimationName()
		{
			return this.outAnimationName;
		}

		public bool isDestroyOnSceneChange()
		{
			return false;
		}

		protected override bool DoInitialize()
		{
			// Turns off the base class's automatic close on back. DoNotifyBack closes the window
			// instead.
			this.isBackButtonAutoClose = false;
			for (int i = 0; i < this.sortList.Length; i++)
			{
				this.sortList[i] = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 110, i);
			}
			return true;
		}

		protected override void DoOpen()
		{
			// Support mode labels only the first special toggle. SPHR uses strings 0, 2 and 4 to
			// match the LEVEL_MAX, ROCK and EX toggles.
			if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
			{
				this.filterSpecialLbl[0].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 3);
			}
			else if (this.m_sort_type == FilterSortMenuWindow.SORT_TYPE.SPHR)
			{
				this.filterSpecialLbl[0].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 0);
				this.filterSpecialLbl[1].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 2);
				this.filterSpecialLbl[2].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 4);
			}
			else
			{
				for (int i = 0; i < this.filterSpecialLbl.Length; i++)
				{
					this.filterSpecialLbl[i].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, i);
				}
			}
			// Starting the coroutine by name needs the iterator method to keep the name
			// OpenWindow.
			base.StartCoroutine("OpenWindow");
		}

		private IEnumerator OpenWindow()
		{
			// Waits frame by frame until the animated object is active, so subscribers run against
			// a visible window.
			while (!this.anmObject.activeInHierarchy)
			{
				yield return null;
			}
			if (this.OnChangeActiveOpenFunc != null)
			{
				this.OnChangeActiveOpenFunc();
			}
			yield break;
		}

		/// <summary>
		/// Closing without Change reapplies every part of the snapshot to the toggles and selection
		/// fields, which throws away edits made since the last updateView.
		/// </summary>
		protected override void DoClose()
		{
			if (!this.isChange)
			{
				this.SetActiveFilter(this.saveFilterSortConfig.filter_list);
				this.SetActiveSort(this.saveFilterSortConfig.sort_type);
				this.SetActiveGroup(this.saveFilterSortConfig.filter_detail.group_id_list);
				this.SetActiveFilterType(this.saveFilterSortConfig.filter_type.ToArray<int>());
				this.SetActiveExFilterType(this.saveFilterSortConfig.ex_filter_type.ToArray<int>());
			}
		}

		protected override void DoDestroy()
		{
			// Drops all decision subscribers so a destroyed window calls back into nothing.
			if (this.OnChangeDecisionFunc != null)
			{
				this.OnChangeDecisionFunc = null;
			}
		}

		protected override void DoNotifyBack()
		{
			base.Close();
		}

		public void updateView()
		{
			this.saveFilterSortConfig = this.GetFilterSortConfig();
			this.isChange = false;
			if (this.groupLbl != null)
			{
				// A count of 0 shows string 100,0 and a count above 1 shows the count through
				// format 120,0, so 3 groups reads as that format with 3. One group shows its CSV
				// name, and falls back to the count format when the lookup returns null.
				if (this.saveFilterSortConfig.filter_detail.group_id_list.Count <= 0)
				{
					this.groupLbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 100, 0);
				}
				else if (this.saveFilterSortConfig.filter_detail.group_id_list.Count == 1)
				{
					CardGroupCsvData groupCsvData = TSingleton<CardGroupDataContainer>.instance.getGroupCsvData(this.saveFilterSortConfig.filter_detail.group_id_list[0]);
					UILabel uilabel = this.groupLbl;
					string text;
					if (groupCsvData != null)
					{
						text = groupCsvData.name;
					}
					else
					{
						text = StrTable.format(StrTable.MAIN_ID.CARD_INVENTORY, 120, 0, new object[]
						{
							this.saveFilterSortConfig.filter_detail.group_id_list.Count
						});
					}
					uilabel.text = text;
				}
				else if (this.saveFilterSortConfig.filter_detail.group_id_list.Count > 1)
				{
					this.groupLbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INVENTORY, 120, 0, new object[]
					{
						this.saveFilterSortConfig.filter_detail.group_id_list.Count
					});
				}
			}
			if (this.sortLbl != null)
			{
				// In Material view mode the sort label always shows string 110,24, whatever the
				// stored sort type is.
				this.sortLbl.text = ((!global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Material)) ? this.sortList[(int)this.saveFilterSortConfig.sort_type] : StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 110, 24));
			}
			for (int i = 0; i < this.skillFilterLbl.Length; i++)
			{
				if (!(this.skillFilterLbl[i] == null))
				{
					int filterId = this.saveFilterSortConfig.filter_type[i];
					FilterCsvData filterCsvData;
					if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
					{
						filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(filterId);
					}
					else
					{
						filterCsvData = TSingleton<SkillFilterContainer>.instance.getFilterCsvData(filterId);
					}
					// When the id has no CSV data, the label keeps its previous text.
					if (filterCsvData != null)
					{
						this.skillFilterLbl[i].text = filterCsvData.name;
					}
				}
			}
			for (int j = 0; j < this.exSkillFilterLbl.Length; j++)
			{
				if (!(this.exSkillFilterLbl[j] == null))
				{
					int exFilterId = this.saveFilterSortConfig.ex_filter_type[j];
					FilterCsvData exSkillFilterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(exFilterId);
					if (exSkillFilterCsvData != null)
					{
						this.exSkillFilterLbl[j].text = exSkillFilterCsvData.name;
					}
				}
			}
		}

		/// <summary>
		/// Clears every main and special toggle first, so the given list fully replaces the
		/// previous selection.
		/// </summary>
		public void SetActiveFilter(List<card_filtersort.FILTER_CONFIG> InITFilter)
		{
			foreach (common.ToggleBase toggleBase in this.filterToggles)
			{
				toggleBase.selectedState = ui.common.ToggleState.Unselected;
			}
			foreach (common.ToggleBase toggleBase2 in this.filterSpecialToggles)
			{
				toggleBase2.selectedState = ui.common.ToggleState.Unselected;
			}
			foreach (card_filtersort.FILTER_CONFIG filter_CONFIG in InITFilter)
			{
				// Values outside the enum are skipped instead of being used as indexes.
				if (Enum.IsDefined(typeof(card_filtersort.FILTER_CONFIG), filter_CONFIG))
				{
					switch (filter_CONFIG)
					{
					// These flags have no toggle in this window and are ignored.
					case card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_EVO_GOD:
					case card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_EVO_GOD_MAT:
					case card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_LIMIT_BREAK:
					case card_filtersort.FILTER_CONFIG.RARITYPLUS:
					case card_filtersort.FILTER_CONFIG.SEX:
					case card_filtersort.FILTER_CONFIG.GROUP:
						continue;
					case card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX:
					case card_filtersort.FILTER_CONFIG.CHECK_FAME_MAX:
					case card_filtersort.FILTER_CONFIG.CHECK_ROCK:
					case card_filtersort.FILTER_CONFIG.CHECK_EX:
						if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
						{
							if (filter_CONFIG == card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX)
							{
								this.filterSpecialToggles[0].selectedState = ui.common.ToggleState.Selected;
							}
							continue;
						}
						if (this.m_sort_type == FilterSortMenuWindow.SORT_TYPE.SPHR)
						{
							switch (filter_CONFIG)
							{
							case card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX:
								this.filterSpecialToggles[0].selectedState = ui.common.ToggleState.Selected;
								break;
							case card_filtersort.FILTER_CONFIG.CHECK_ROCK:
								this.filterSpecialToggles[1].selectedState = ui.common.ToggleState.Selected;
								break;
							case card_filtersort.FILTER_CONFIG.CHECK_EX:
								this.filterSpecialToggles[2].selectedState = ui.common.ToggleState.Selected;
								break;
							}
						}
						else
						{
							switch (filter_CONFIG)
							{
							case card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX:
							case card_filtersort.FILTER_CONFIG.CHECK_FAME_MAX:
							case card_filtersort.FILTER_CONFIG.CHECK_ROCK:
								// The enum value minus 34 is the special toggle index, so a value
								// of 35 selects toggle 1. CreateFilterList adds 34 to turn it
								// back.
								this.filterSpecialToggles[(int)filter_CONFIG - 34].selectedState = ui.common.ToggleState.Selected;
								break;
							}
							continue;
						}
						break;
					}
					// Any other defined value selects the main toggle at its own enum value.
					// Values past the end of the array are ignored.
					if (this.filterToggles.Length <= (int)filter_CONFIG)
					{
						continue;
					}
					this.filterToggles[(int)filter_CONFIG].selectedState = ui.common.ToggleState.Selected;
				}
			}
		}

		public void SetActiveSort(card_filtersort.SORT type)
		{
			// An undefined sort falls back to RARITY_DOWN, so sortList is never indexed by an
			// unknown value from here.
			if (!Enum.IsDefined(typeof(card_filtersort.SORT), type))
			{
				type = card_filtersort.SORT.RARITY_DOWN;
			}
			this.selectSortType = type;
		}

		public void SetActiveGroup(List<int> grouplist)
		{
			this.filter_detail.set(grouplist);
		}

		public void SetActiveFilterType(int[] type)
		{
			// Copies as many entries as both arrays share. A one-element input updates only slot 0
			// and leaves slot 1 as it was, and extra input entries are ignored.
			for (int i = 0; i < this.selectFilterType.Length; i++)
			{
				if (type.Length <= i)
				{
					break;
				}
				this.selectFilterType[i] = type[i];
			}
		}

		public void SetActiveExFilterType(int[] type)
		{
			for (int i = 0; i < this.selectExFilterType.Length; i++)
			{
				if (type.Length <= i)
				{
					break;
				}
				this.selectExFilterType[i] = type[i];
			}
		}

		public void SetSave(bool isSave)
		{
			this.isSave = isSave;
		}

		/// <summary>
		/// Disables every main toggle's collider, then enables only the listed values below 18.
		/// toggleBatchSettings skips toggles whose colliders are disabled.
		/// </summary>
		public void EnableFilterBtn(List<card_filtersort.FILTER_CONFIG> list)
		{
			foreach (common.ToggleBase toggleBase in this.filterToggles)
			{
				toggleBase.GetComponent<BoxCollider>().enabled = false;
			}
			foreach (card_filtersort.FILTER_CONFIG filter_CONFIG in list)
			{
				if (Enum.IsDefined(typeof(card_filtersort.FILTER_CONFIG), filter_CONFIG))
				{
					if ((int)filter_CONFIG < 18)
					{
						this.filterToggles[(int)filter_CONFIG].GetComponent<BoxCollider>().enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Picks the initial filter list and default skill id by Support mode and the current view
		/// mode. It clears the group list and sets both skill slots to that default and the ex slot
		/// to ExDefaultFilter. The sort type is left as it is. Because updateView runs at the end,
		/// the reset state becomes the new restore point, so closing afterwards keeps it.
		/// </summary>
		public void reset()
		{
			int defaultFilter = 0;
			if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
			{
				this.SetActiveFilter(TSingleton<CardInventorySettings>.instance.getExInitFilterList(TSingleton<CardInventorySettings>.instance.viewMode));
				defaultFilter = TSingleton<SkillFilterContainer>.instance.ExDefaultFilter;
			}
			else
			{
				this.SetActiveFilter(TSingleton<CardInventorySettings>.instance.getInitFilterList(TSingleton<CardInventorySettings>.instance.viewMode));
				defaultFilter = TSingleton<SkillFilterContainer>.instance.DefaultFilter;
			}
			this.SetActiveGroup(null);
			this.SetActiveFilterType(new int[]
			{
				defaultFilter,
				defaultFilter
			});
			this.SetActiveExFilterType(new int[]
			{
				TSingleton<SkillFilterContainer>.instance.ExDefaultFilter
			});
			this.updateView();
		}

		public void saveFilterSort()
		{
			if (this.isSave)
			{
				TSingleton<CardInventorySettings>.instance.saveFilterSortSaveData(this.GetFilterSortConfig());
			}
		}

		private void OnCloseButton()
		{
			base.Close();
		}

		private void OnClickChange(GameObject go)
		{
			// Set before Close, because Close leads to DoClose, which would otherwise restore the
			// snapshot over the confirmed setup.
			this.isChange = true;
			if (this.OnChangeDecisionFunc != null)
			{
				this.OnChangeDecisionFunc(this.GetFilterSortConfig());
			}
			this.saveFilterSort();
			base.Close();
		}

		private void OnOpenGroupFilterWindow()
		{
			// Group filtering is unavailable in Material view mode.
			if (!global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Material))
			{
				// The wall is raised before the async load and cleared first in the callback,
				// whether or not the window loaded.
				TSingleton<ScreenEffectMgr>.instance.createWall();
				UIMgr.create2DAsync("CardInve_FilterMenu05", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject go)
				{
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					if (go == null)
					{
						return;
					}
					CardGroupFilterWindow groupWindow = go.GetComponent<CardGroupFilterWindow>();
					if (groupWindow == null)
					{
						return;
					}
					// Confirm and cancel both apply the list that the group window passes back,
					// then refresh the labels and the snapshot.
					groupWindow.setDecideCB(delegate(List<int> group_id_list)
					{
						this.SetActiveGroup(group_id_list);
						this.updateView();
					});
					groupWindow.setCancelCB(delegate(List<int> group_id_list)
					{
						this.SetActiveGroup(group_id_list);
						this.updateView();
					});
					// Opens with the current group ids, so the group window starts from the
					// present selection.
					groupWindow.Open(this.filter_detail.group_id_list);
				}, this);
			}
		}

		private void OnOpenSkillFilterWindow(GameObject go)
		{
			if (!global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Material))
			{
				for (int i = 0; i < this.skillFilterBtn.Length; i++)
				{
					if (this.skillFilterBtn[i].gameObject == go)
					{
						this.openFilterIdx = i;
					}
				}
				// The current id is passed as the picker's selected index, which treats filter ids
				// and list positions as the same.
				int selSkill = this.selectFilterType[this.openFilterIdx];
				List<string> list = new List<string>();
				// Both modes size the list from skill_filter_list, and null entries are dropped,
				// so the picker index can differ from the CSV id when gaps exist.
				int count = TSingleton<SkillFilterContainer>.instance.skill_filter_list.Count;
				for (int j = 0; j < count; j++)
				{
					FilterCsvData filterCsvData;
					if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
					{
						filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(j);
					}
					else
					{
						filterCsvData = TSingleton<SkillFilterContainer>.instance.getFilterCsvData(j);
					}
					if (filterCsvData != null)
					{
						list.Add(filterCsvData.name);
					}
				}
				TSceneBaseBehaviourSingleton<global::card_inve.CardInventory>.instance.OpenFilterSelectWindow(list.ToArray(), selSkill);
				// Tells OnDecisionButtonFunc that the next chosen index belongs to skill slot
				// openFilterIdx.
				this.m_open_picker_mode = FilterSortMenuWindow.OPEN_SELECT_MODE.SKILL_FILTER;
			}
		}

		private void OnOpenExSkillFilterWindow(GameObject go)
		{
			if (!global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Material))
			{
				for (int i = 0; i < this.exSkillFilterBtn.Length; i++)
				{
					if (this.exSkillFilterBtn[i].gameObject == go)
					{
						this.openExFilterIdx = i;
					}
				}
				int selectedFilter = this.selectExFilterType[this.openExFilterIdx];
				List<string> list = new List<string>();
				// The ex list is also sized by skill_filter_list, and ids without ex data are left
				// out.
				int count = TSingleton<SkillFilterContainer>.instance.skill_filter_list.Count;
				for (int j = 0; j < count; j++)
				{
					FilterCsvData exSkillFilterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(j);
					if (exSkillFilterCsvData != null)
					{
						list.Add(exSkillFilterCsvData.name);
					}
				}
				TSceneBaseBehaviourSingleton<global::card_inve.CardInventory>.instance.OpenFilterSelectWindow(list.ToArray(), selectedFilter);
				this.m_open_picker_mode = FilterSortMenuWindow.OPEN_SELECT_MODE.EX_SKILL_FILTER;
			}
		}

		private void OnClickSort()
		{
			if (!global::card_inve.CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Material))
			{
				TSceneBaseBehaviourSingleton<global::card_inve.CardInventory>.instance.OpenSortSelectWindow(this.selectSortType);
			}
		}

		/// <summary>
		/// The chosen idx is stored directly as the filter id for the open slot. If that id has no
		/// CSV data, nothing changes.
		/// </summary>
		public void OnDecisionButtonFunc(int idx)
		{
			FilterCsvData filterCsvData = null;
			if (this.m_open_picker_mode != FilterSortMenuWindow.OPEN_SELECT_MODE.SKILL_FILTER)
			{
				if (this.m_open_picker_mode == FilterSortMenuWindow.OPEN_SELECT_MODE.EX_SKILL_FILTER)
				{
					filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(idx);
					if (filterCsvData == null)
					{
						return;
					}
					if (this.openExFilterIdx >= 0)
					{
						this.selectExFilterType[this.openExFilterIdx] = idx;
						this.exSkillFilterLbl[this.openExFilterIdx].text = filterCsvData.name;
					}
				}
			}
			else
			{
				if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
				{
					filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(idx);
				}
				else
				{
					filterCsvData = TSingleton<SkillFilterContainer>.instance.getFilterCsvData(idx);
				}
				if (filterCsvData == null)
				{
					return;
				}
				if (this.openFilterIdx >= 0)
				{
					this.selectFilterType[this.openFilterIdx] = idx;
					this.skillFilterLbl[this.openFilterIdx].text = filterCsvData.name;
				}
			}
		}

		public void OnSelectSortTypeFunc(card_filtersort.SORT sortSel)
		{
			this.selectSortType = sortSel;
			// sortSel cast to int must be below 24, the length of sortList.
			this.sortLbl.text = this.sortList[(int)sortSel];
		}

		private void OnClickArthurType()
		{
			// Main toggles 0 to 4 form the first batch group.
			this.toggleBatchSettings(0, 5);
		}

		private void OnClickAttrType()
		{
			if (!global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
			{
				// Support mode widens the attribute group to toggle 10, so the array must then
				// hold at least 11 toggles.
				this.toggleBatchSettings(5, 10);
			}
			else
			{
				this.toggleBatchSettings(5, 11);
			}
		}

		private void OnClickSkillType()
		{
			this.toggleBatchSettings(11, 17);
		}

		/// <summary>
		/// A reset button for one skill slot: the slot is found by matching the pressed object, and
		/// falls back to 0 when none match. The slot goes back to the default id for the current
		/// mode, and its label goes blank when that id has no CSV data.
		/// </summary>
		private void OnClickSkillFilter(GameObject go)
		{
			int slot = 0;
			for (int i = 0; i < this.skillFilterResetBtn.Length; i++)
			{
				if (this.skillFilterResetBtn[i].gameObject == go)
				{
					slot = i;
				}
			}
			FilterCsvData filterCsvData;
			if (global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
			{
				this.selectFilterType[slot] = TSingleton<SkillFilterContainer>.instance.ExDefaultFilter;
				filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(TSingleton<SkillFilterContainer>.instance.ExDefaultFilter);
			}
			else
			{
				this.selectFilterType[slot] = TSingleton<SkillFilterContainer>.instance.DefaultFilter;
				filterCsvData = TSingleton<SkillFilterContainer>.instance.getFilterCsvData(TSingleton<SkillFilterContainer>.instance.DefaultFilter);
			}
			UILabel uilabel = this.skillFilterLbl[slot];
			string text;
			if (filterCsvData != null)
			{
				text = filterCsvData.name;
			}
			else
			{
				text = string.Empty;
			}
			uilabel.text = text;
		}

		/// <summary>
		/// Clears the group list and the group label at once, without taking a new snapshot.
		/// </summary>
		private void OnClickGroup()
		{
			this.groupLbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 100, 0);
			this.SetActiveGroup(null);
		}

		private void OnClickExSkillFilter()
		{
			// Resets the ex slot recorded by the last ex picker opening to filter id 0, but only
			// when id 0 has CSV data.
			FilterCsvData filterCsvData = TSingleton<SkillFilterContainer>.instance.getExSkillFilterCsvData(0);
			if (filterCsvData != null)
			{
				if (this.openExFilterIdx >= 0)
				{
					this.selectExFilterType[this.openExFilterIdx] = 0;
					this.exSkillFilterLbl[this.openExFilterIdx].text = filterCsvData.name;
				}
			}
		}

		private void toggleBatchSettings(int InStart, int InEnd)
		{
			// Does nothing if the array is shorter than InEnd, which keeps the loops below in
			// range.
			if (this.filterToggles.Length < InEnd)
			{
				return;
			}
			bool anyUnselected = false;
			// The new state depends on whether any toggle in [InStart, InEnd) is Unselected,
			// including toggles with disabled colliders. Only toggles whose collider is enabled
			// are changed.
			for (int i = InStart; i < InEnd; i++)
			{
				if (this.filterToggles[i].selectedState == ui.common.ToggleState.Unselected)
				{
					anyUnselected = true;
					break;
				}
			}
			for (int j = InStart; j < InEnd; j++)
			{
				if (this.filterToggles[j].GetComponent<BoxCollider>().enabled)
				{
					common.ToggleBase toggleBase = this.filterToggles[j];
					int state;
					if (anyUnselected)
					{
						state = 0;
					}
					else
					{
						state = 1;
					}
					toggleBase.selectedState = (ui.common.ToggleState)state;
				}
			}
		}

		private void OnClickReset()
		{
			this.reset();
		}

		private List<card_filtersort.FILTER_CONFIG> CreateFilterList(common.ToggleBase[] toggle)
		{
			List<card_filtersort.FILTER_CONFIG> list = new List<card_filtersort.FILTER_CONFIG>();
			foreach (var item in from t in toggle.Select((common.ToggleBase tog, int i) => new
			{
				tog,
				idx = i
			})
			where t.tog.selectedState == ui.common.ToggleState.Selected
			select t)
			{
				// A selected main toggle's position is its FILTER_CONFIG value, the inverse of how
				// SetActiveFilter selects toggles.
				list.Add((card_filtersort.FILTER_CONFIG)item.idx);
			}
			if (!global::decksl.DeckSlDefs.isDisplay(global::decksl.DISPLAY.Support))
			{
				switch (this.m_sort_type)
				{
				case FilterSortMenuWindow.SORT_TYPE.CARD:
				case FilterSortMenuWindow.SORT_TYPE.EX:
				{
					List<CardGroupCsvData> groupDatas = new List<CardGroupCsvData>();
					groupDatas.AddRange(TSingleton<CardGroupDataContainer>.instance.getGroupCsvDatas(this.filter_detail.group_id_list.ToArray()));
					for (int i = 0; i < groupDatas.Count; i++)
					{
						CardGroupCsvData cardGroupCsvData = groupDatas[i];
						// Each chosen group adds its own filter flag once, even if a main toggle
						// already added it.
						if (!list.Contains(cardGroupCsvData.filter_config))
						{
							list.Add(cardGroupCsvData.filter_config);
						}
					}
					foreach (var specialItem in from t in this.filterSpecialToggles.Select((common.ToggleBase tog, int i) => new
					{
						tog,
						idx = i
					})
					where t.tog.selectedState == ui.common.ToggleState.Selected
					select t)
					{
						// Special toggle index plus 34 gives the flag, so toggle 2 becomes value
						// 36.
						list.Add((card_filtersort.FILTER_CONFIG)(specialItem.idx + 34));
					}
					break;
				}
				case FilterSortMenuWindow.SORT_TYPE.SPHR:
				{
					// SPHR reads exactly three special toggles and maps them to LEVEL_MAX, ROCK
					// and EX, mirroring SetActiveFilter.
					for (int j = 0; j < 3; j++)
					{
						if (this.filterSpecialToggles[j].selectedState == ui.common.ToggleState.Selected)
						{
							switch (j)
							{
							case 0:
								list.Add(card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX);
								break;
							case 1:
								list.Add(card_filtersort.FILTER_CONFIG.CHECK_ROCK);
								break;
							case 2:
								list.Add(card_filtersort.FILTER_CONFIG.CHECK_EX);
								break;
							}
						}
					}
					break;
				}
				}
			}
			else
			{
				// In Support mode every selected special toggle adds CHECK_LEVEL_MAX.
				foreach (common.ToggleBase toggleBase in this.filterSpecialToggles)
				{
					if (toggleBase.selectedState == ui.common.ToggleState.Selected)
					{
						list.Add(card_filtersort.FILTER_CONFIG.CHECK_LEVEL_MAX);
						Dbg.Log("CHECK_LEVEL_MAX");
					}
				}
			}
			return list;
		}

		private card_filtersort.FilterSortConfig GetFilterSortConfig()
		{
			// ToList builds new lists from the slot arrays, so later slot changes do not alter a
			// config that was already returned or taken as a snapshot.
			return new card_filtersort.FilterSortConfig
			{
				filter_list = this.CreateFilterList(this.filterToggles),
				filter_detail = new card_filtersort.FILTER_DETAIL(this.filter_detail),
				sort_type = this.selectSortType,
				filter_type = this.selectFilterType.ToList<int>(),
				ex_filter_type = this.selectExFilterType.ToList<int>()
			};
		}
	}
}
