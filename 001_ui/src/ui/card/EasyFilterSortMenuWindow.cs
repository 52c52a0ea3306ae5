/*
 * Holds the card inventory's quick filter and sort choices: two special check toggles, two skill
 * filter slots, one passive skill filter slot, a group filter and a sort key. Filter and sort
 * pickers are opened on the CardInventory scene object, and OnDecisionButtonFunc and
 * OnSelectSortTypeFunc apply a picked filter or sort. updateView snapshots the live state into
 * saveFilterSortConfig and clears isChange. Closing without the Change button restores that
 * snapshot through the SetActive methods. OnClickChange instead hands a FilterSortConfig to
 * OnChangeDecisionFunc and persists it while saving is on. DoClose therefore relies on a snapshot
 * taken by an earlier updateView.
 */
namespace ui.card
{
    using card_filtersort;
    using global::card_inve;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ui.cmn;
    using UnityEngine;

    public class EasyFilterSortMenuWindow : CmnWindowBase
    {
        [SerializeField]
        private GameObject anmObject;
        [SerializeField]
        private UILabel sortLbl;
        [SerializeField]
        private string inAnimationName = "Cmn_Std_In01_00";
        [SerializeField]
        private string outAnimationName = "Cmn_Std_Out01_00";
        /// <summary>
        /// These are the two skill filter slots. The label, picker button and reset button arrays
        /// are matched by index with selectFilterType, so they must keep the same length.
        /// </summary>
        [SerializeField]
        private UILabel[] skillFilterLbl = new UILabel[2];
        [SerializeField]
        private UIButton[] skillFilterBtn = new UIButton[2];
        [SerializeField]
        private UIButton[] skillFilterResetBtn = new UIButton[2];
        /// <summary>
        /// The single passive skill filter slot, matched by index with selectExFilterType.
        /// </summary>
        [SerializeField]
        private UILabel[] exSkillFilterLbl = new UILabel[1];
        [SerializeField]
        private UIButton[] exSkillFilterBtn = new UIButton[1];
        [SerializeField]
        private UIButton[] exSkillFilterResetBtn = new UIButton[1];
        /// <summary>
        /// Position 0 is the CHECK_LEVEL_MAX toggle and position 1 the CHECK_ROCK toggle.
        /// CreateFilterList and SetActiveFilter both rely on this mapping.
        /// </summary>
        [SerializeField]
        private ui.common.ToggleBase[] filterSpecialToggles;
        [SerializeField]
        private UILabel[] filterSpecialLbl;
        /// <summary>
        /// Display names of the sort keys, indexed by the integer value of SORT and filled once in
        /// DoInitialize.
        /// </summary>
        private string[] sortList = new string[0x18];
        private FILTER_DETAIL filter_detail;
        /// <summary>
        /// State captured by the last updateView. DoClose restores it unless Change was pressed.
        /// </summary>
        private FilterSortConfig saveFilterSortConfig;
        private SORT selectSortType;
        private int[] selectFilterType = new int[2];
        private int[] selectExFilterType = new int[1];
        private bool isSave = true;
        /// <summary>
        /// Set by OnClickChange so that DoClose keeps the new choices instead of restoring the
        /// snapshot. updateView clears it.
        /// </summary>
        private bool isChange;
        /// <summary>
        /// Slot whose picker was last opened. OnDecisionButtonFunc writes the picked filter into
        /// this slot.
        /// </summary>
        private int openFilterIdx;
        private int openExFilterIdx;
        /// <summary>
        /// Tells OnDecisionButtonFunc which slot list the shared picker result belongs to.
        /// </summary>
        private OPEN_SELECT_MODE m_open_picker_mode;

        public EasyFilterSortMenuWindow()
        {
        }

        /// <summary>
        /// Turns the selected special toggles into filter entries. Position 0 adds CHECK_LEVEL_MAX
        /// and position 1 adds CHECK_ROCK. Toggles at any other position add nothing.
        /// </summary>
        private List<FILTER_CONFIG> CreateFilterList()
        {
            List<FILTER_CONFIG> list = new List<FILTER_CONFIG>();
            for (int i = 0; i < this.filterSpecialToggles.Length; i++)
            {
                if (this.filterSpecialToggles[i].selectedState == ui.common.ToggleState.Selected)
                {
                    switch (i)
                    {
                        case 0:
                            list.Add(FILTER_CONFIG.CHECK_LEVEL_MAX);
                            break;

                        case 1:
                            list.Add(FILTER_CONFIG.CHECK_ROCK);
                            break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Back presses go to DoNotifyBack instead of closing automatically. The sort names are
        /// entries 0 to 23 of one string group, one per sortList slot.
        /// </summary>
        protected override bool DoInitialize()
        {
            base.isBackButtonAutoClose = false;
            int index = 0;
            int length = this.sortList.Length;
            while (index < length)
            {
                this.sortList[index] = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 110, index);
                index++;
            }
            return true;
        }

        /// <summary>
        /// Without Change, every value from the last updateView snapshot is put back, so edits made
        /// while open are dropped. Labels are only refreshed by the next updateView.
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

        /// <summary>
        /// Drops decision listeners so the destroyed window holds no delegates to them.
        /// </summary>
        protected override void DoDestroy()
        {
            if (this.OnChangeDecisionFunc != null)
            {
                this.OnChangeDecisionFunc = null;
            }
        }

        public void SetActiveGroup(List<int> groupIdList)
        {
            this.filter_detail.set(groupIdList);
        }

        /// <summary>
        /// Builds a fresh config from the live state. The filter arrays go through ToList, so later
        /// edits to selectFilterType or selectExFilterType do not alter a config already handed
        /// out.
        /// </summary>
        private FilterSortConfig GetFilterSortConfig()
        {
            return new FilterSortConfig { 
                filter_list = this.CreateFilterList(), 
                filter_detail = new FILTER_DETAIL(this.filter_detail), 
                sort_type = this.selectSortType, 
                filter_type = this.selectFilterType.ToList<int>(), 
                ex_filter_type = this.selectExFilterType.ToList<int>() 
            };
        }

        public override string InAnimationName()
        {
            return this.inAnimationName;
        }

        public bool isDestroyOnSceneChange()
        {
            return false;
        }

        public override string OutAnimationName()
        {
            return this.outAnimationName;
        }

        private void OnCloseButton()
        {
            base.Close();
        }

        /// <summary>
        /// isChange is set first so DoClose keeps the new state instead of restoring the snapshot.
        /// Listeners get the config and the settings are saved before the window closes.
        /// </summary>
        private void OnClickChange(GameObject _obj)
        {
            this.isChange = true;
            if (this.OnChangeDecisionFunc != null)
            {
                this.OnChangeDecisionFunc(this.GetFilterSortConfig());
            }
            this.saveFilterSort();
            base.Close();
        }

        /// <summary>
        /// Resets the passive slot last opened by a picker to filter id 0, rather than a slot found
        /// from the clicked object. It only does so when id 0 has data.
        /// </summary>
        private void OnClickExSkillFilter()
        {
            FilterCsvData buddyPassiveSkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddyPassiveSkillFilterCsvData(0);
            if ((buddyPassiveSkillFilterCsvData != null) && (this.openExFilterIdx >= 0))
            {
                this.selectExFilterType[this.openExFilterIdx] = 0;
                this.exSkillFilterLbl[this.openExFilterIdx].text = buddyPassiveSkillFilterCsvData.name;
            }
        }

        private void OnClickReset()
        {
            this.reset();
        }

        /// <summary>
        /// Finds the slot by matching the clicked object against the reset buttons, and resets slot
        /// 0 if nothing matches. The slot goes back to DefaultFilter, and its label is emptied when
        /// that filter has no data.
        /// </summary>
        private void OnClickSkillFilter(GameObject _obj)
        {
            int slot = 0;
            for (int i = 0; i < this.skillFilterResetBtn.Length; i++)
            {
                if (this.skillFilterResetBtn[i].gameObject == _obj)
                {
                    slot = i;
                }
            }
            this.selectFilterType[slot] = TSingleton<SkillFilterContainer>.Instance.DefaultFilter;
            FilterCsvData buddySkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddySkillFilterCsvData(TSingleton<SkillFilterContainer>.Instance.DefaultFilter);
            this.skillFilterLbl[slot].text = (buddySkillFilterCsvData != null) ? buddySkillFilterCsvData.name : string.Empty;
        }

        /// <summary>
        /// Sorting is disabled in Material view. Otherwise the scene's sort picker opens on the
        /// current key.
        /// </summary>
        private void OnClickSort()
        {
            if (!CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material))
            {
                TSceneBaseBehaviourSingleton<CardInventory>.Instance.OpenSortSelectWindow(this.selectSortType);
            }
        }

        /// <summary>
        /// Applies a picked index to the slot recorded when the picker opened, choosing the skill
        /// or passive list by m_open_picker_mode. The index is used directly as the filter id, and
        /// an index with no data leaves the slot and its label unchanged.
        /// </summary>
        public void OnDecisionButtonFunc(int _index)
        {
            switch (this.m_open_picker_mode)
            {
                case OPEN_SELECT_MODE.BUDDY_SKILL_FILTER:
                {
                    FilterCsvData buddySkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddySkillFilterCsvData(_index);
                    if ((buddySkillFilterCsvData != null) && (this.openFilterIdx >= 0))
                    {
                        this.selectFilterType[this.openFilterIdx] = _index;
                        this.skillFilterLbl[this.openFilterIdx].text = buddySkillFilterCsvData.name;
                    }
                    return;
                }
                case OPEN_SELECT_MODE.BUDDY_PASSIVE_SKILL_FILTER:
                    {
                        FilterCsvData buddyPassiveSkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddyPassiveSkillFilterCsvData(_index);
                        if ((buddyPassiveSkillFilterCsvData != null) && (this.openExFilterIdx >= 0))
                        {
                            this.selectExFilterType[this.openExFilterIdx] = _index;
                            this.exSkillFilterLbl[this.openExFilterIdx].text = buddyPassiveSkillFilterCsvData.name;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Records which passive slot was clicked; an unmatched object keeps the previous slot. It
        /// then lists the passive filter names for the picker, with the slot's current id
        /// preselected. Names with no data are left out, while the returned index is later used as
        /// a filter id. The mode is set so OnDecisionButtonFunc writes to the passive list.
        /// </summary>
        private void OnOpenExSkillFilterWindow(GameObject _obj)
        {
            if (!CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material))
            {
                for (int i = 0; i < this.exSkillFilterBtn.Length; i++)
                {
                    if (this.exSkillFilterBtn[i].gameObject == _obj)
                    {
                        this.openExFilterIdx = i;
                    }
                }
                int selectIndex = this.selectExFilterType[this.openExFilterIdx];
                List<string> items = new List<string>();
                int count = TSingleton<SkillFilterContainer>.Instance.buddy_passive_skill_filter_list.Count;
                for (int j = 0; j < count; j++)
                {
                    FilterCsvData buddyPassiveSkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddyPassiveSkillFilterCsvData(j);
                    if (buddyPassiveSkillFilterCsvData != null)
                    {
                        items.Add(buddyPassiveSkillFilterCsvData.name);
                    }
                }
                TSceneBaseBehaviourSingleton<CardInventory>.Instance.OpenFilterSelectWindow(items.ToArray(), selectIndex);
                this.m_open_picker_mode = OPEN_SELECT_MODE.BUDDY_PASSIVE_SKILL_FILTER;
            }
        }

        /// <summary>
        /// Same flow as OnOpenExSkillFilterWindow, applied to the two skill slots and the skill
        /// filter list.
        /// </summary>
        private void OnOpenSkillFilterWindow(GameObject _obj)
        {
            if (!CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material))
            {
                for (int i = 0; i < this.skillFilterBtn.Length; i++)
                {
                    if (this.skillFilterBtn[i].gameObject == _obj)
                    {
                        this.openFilterIdx = i;
                    }
                }
                int selectIndex = this.selectFilterType[this.openFilterIdx];
                List<string> items = new List<string>();
                int count = TSingleton<SkillFilterContainer>.Instance.buddy_skill_filter_list.Count;
                for (int j = 0; j < count; j++)
                {
                    FilterCsvData buddySkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddySkillFilterCsvData(j);
                    if (buddySkillFilterCsvData != null)
                    {
                        items.Add(buddySkillFilterCsvData.name);
                    }
                }
                TSceneBaseBehaviourSingleton<CardInventory>.Instance.OpenFilterSelectWindow(items.ToArray(), selectIndex);
                this.m_open_picker_mode = OPEN_SELECT_MODE.BUDDY_SKILL_FILTER;
            }
        }

        /// <summary>
        /// Back goes through the normal Close path, since automatic back closing is off.
        /// </summary>
        protected override void DoNotifyBack()
        {
            base.Close();
        }

        /// <summary>
        /// The label texts need at least two special labels and use entries 0 and 2 of the string
        /// group. The coroutine is started by name, so the string must match the OpenWindow method.
        /// </summary>
        protected override void DoOpen()
        {
            if ((this.filterSpecialLbl != null) && (this.filterSpecialLbl.Length >= 2))
            {
                this.filterSpecialLbl[0].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 0);
                this.filterSpecialLbl[1].text = StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 130, 2);
            }
            base.StartCoroutine("OpenWindow");
        }

        /// <summary>
        /// Waits one frame at a time until the animated object is active in the hierarchy, then
        /// notifies OnChangeActiveOpenFunc once.
        /// </summary>
        private IEnumerator OpenWindow()
        {
            while (!this.anmObject.activeInHierarchy)
            {
                yield return null;
            }
            if (this.OnChangeActiveOpenFunc != null)
            {
                this.OnChangeActiveOpenFunc();
            }
        }

        /// <summary>
        /// Puts filters back to the Buddy view defaults, clears the group filter, sets both skill
        /// slots to DefaultFilter and sets the passive slot to ExDefaultFilter. The sort key is
        /// kept. Because updateView runs last, the reset state becomes the snapshot, so closing
        /// without Change keeps it.
        /// </summary>
        public void reset()
        {
            int defaultId = TSingleton<SkillFilterContainer>.Instance.DefaultFilter;
            this.SetActiveFilter(TSingleton<CardInventorySettings>.Instance.getInitFilterList(InventoryViewMode.Buddy));
            this.SetActiveGroup(null);
            this.SetActiveFilterType(new int[] { defaultId, defaultId });
            this.SetActiveExFilterType(new int[] { TSingleton<SkillFilterContainer>.Instance.ExDefaultFilter });
            this.updateView();
        }

        /// <summary>
        /// Writes to the saved settings only while SetSave has not turned saving off.
        /// </summary>
        public void saveFilterSort()
        {
            if (this.isSave)
            {
                TSingleton<CardInventorySettings>.Instance.saveFilterSortSaveData(this.GetFilterSortConfig());
            }
        }

        /// <summary>
        /// Copies as many ids as both arrays hold. For example, a one-element array sets slot 0 and
        /// leaves the rest as they were, and extra elements are ignored.
        /// </summary>
        public void SetActiveExFilterType(int[] _type)
        {
            for (int i = 0; i < this.selectExFilterType.Length; i++)
            {
                if (_type.Length <= i)
                {
                    break;
                }
                this.selectExFilterType[i] = _type[i];
            }
        }

        /// <summary>
        /// Clears every special toggle first, so the list fully replaces the previous state.
        /// Undefined values are skipped, and CHECK_FAME_MAX and CHECK_EX set no toggle. A null list
        /// throws at the foreach.
        /// </summary>
        public void SetActiveFilter(List<FILTER_CONFIG> filterSortConfigList)
        {
            foreach (ui.common.ToggleBase base2 in this.filterSpecialToggles)
            {
                base2.selectedState = ui.common.ToggleState.Unselected;
            }
            foreach (FILTER_CONFIG filter_config in filterSortConfigList)
            {
                if (Enum.IsDefined(typeof(FILTER_CONFIG), filter_config))
                {
                    switch (filter_config)
                    {
                        case FILTER_CONFIG.CHECK_LEVEL_MAX:
                        case FILTER_CONFIG.CHECK_FAME_MAX:
                        case FILTER_CONFIG.CHECK_ROCK:
                        case FILTER_CONFIG.CHECK_EX:
                            switch (filter_config)
                            {
                                case FILTER_CONFIG.CHECK_LEVEL_MAX:
                                    this.filterSpecialToggles[0].selectedState = ui.common.ToggleState.Selected;
                                    break;

                                case FILTER_CONFIG.CHECK_ROCK:
                                    this.filterSpecialToggles[1].selectedState = ui.common.ToggleState.Selected;
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the key and its label together. The value is not checked, so it must be below
        /// sortList's 24 entries.
        /// </summary>
        public void OnSelectSortTypeFunc(SORT _type)
        {
            this.selectSortType = _type;
            this.sortLbl.text = this.sortList[(int) _type];
        }

        /// <summary>
        /// An undefined value falls back to RARITY_DOWN. The label stays as it is until updateView.
        /// </summary>
        public void SetActiveSort(SORT sort)
        {
            if (!Enum.IsDefined(typeof(SORT), sort))
            {
                sort = SORT.RARITY_DOWN;
            }
            this.selectSortType = sort;
        }

        /// <summary>
        /// Same bounded copy as SetActiveExFilterType, applied to the two skill slots.
        /// </summary>
        public void SetActiveFilterType(int[] _type)
        {
            for (int i = 0; i < this.selectFilterType.Length; i++)
            {
                if (_type.Length <= i)
                {
                    break;
                }
                this.selectFilterType[i] = _type[i];
            }
        }

        public void SetSave(bool _b)
        {
            this.isSave = _b;
        }

        /// <summary>
        /// Takes the snapshot that DoClose restores and clears isChange. In Material view the sort
        /// label shows string 24 of the group, one past the sortList entries. Each label reads the
        /// id at its own index, so the snapshot lists must be at least as long as the label arrays.
        /// An id with no data leaves the label's old text.
        /// </summary>
        public void updateView()
        {
            this.saveFilterSortConfig = this.GetFilterSortConfig();
            this.isChange = false;
            if (this.sortLbl != null)
            {
                this.sortLbl.text = CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material) ? StrTable.getString(StrTable.MAIN_ID.CARD_INVENTORY, 110, 0x18) : this.sortList[(int) this.saveFilterSortConfig.sort_type];
            }
            for (int i = 0; i < this.skillFilterLbl.Length; i++)
            {
                if (this.skillFilterLbl[i] != null)
                {
                    int filterId = this.saveFilterSortConfig.filter_type[i];
                    FilterCsvData buddySkillFilterCsvData = null;
                    buddySkillFilterCsvData = TSingleton<SkillFilterContainer>.Instance.getBuddySkillFilterCsvData(filterId);
                    if (buddySkillFilterCsvData != null)
                    {
                        this.skillFilterLbl[i].text = buddySkillFilterCsvData.name;
                    }
                }
            }
            for (int j = 0; j < this.exSkillFilterLbl.Length; j++)
            {
                if (this.exSkillFilterLbl[j] != null)
                {
                    int exFilterId = this.saveFilterSortConfig.ex_filter_type[j];
                    FilterCsvData exFilterData = TSingleton<SkillFilterContainer>.Instance.getBuddyPassiveSkillFilterCsvData(exFilterId);
                    if (exFilterData != null)
                    {
                        this.exSkillFilterLbl[j].text = exFilterData.name;
                    }
                }
            }
        }

        public event Action OnChangeActiveOpenFunc;

        public event Action<FilterSortConfig> OnChangeDecisionFunc;

        public enum SORT_TYPE
        {
            CARD = 0,
            EX = 1,
            SPHR = 2
        }

        /// <summary>
        /// Which slot list the shared picker was last opened for.
        /// </summary>
        private enum OPEN_SELECT_MODE
        {
            BUDDY_SKILL_FILTER,
            BUDDY_PASSIVE_SKILL_FILTER
        }
    }
}
