/*
 * Drives the title-selection window. It sorts the player's collected titles into four per-slot
 * lists, lets the player pick one title per slot, and sends the chosen set to HonorMgr. OpenWindow
 * rebuilds the lists when the collection size changes, subscribes the tab handler and calls
 * SetHonor. SetHonor loads the current deck into deckHonorids and the labels, then refills the
 * scrolling lists. Tabs, the normal/special toggle and list item clicks change currentType or
 * deckHonorids, and list items reach curretLists and isSelectHonor through the static Instance.
 * onSendButton posts the ids, and OnHonorDeckSet copies them into the manager's deck once the
 * reply arrives.
 */
using ui.cmn;
using ui.common;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Profile_DetailWindow : CmnWindowBase
{
    /// <summary>
    /// True shows the normal view with its slot tabs; false shows the special view, whose only slot
    /// is HONOR_SLOT_TYPE.S.
    /// </summary>
    private bool type = true;
    [SerializeField] private DynamicList honorList;
    [SerializeField] private DynamicList specialHonorList;
    [SerializeField] private UISprite typeChangeSprite;
    /// <summary>
    /// One title list per slot, indexed by the int value of HONOR_SLOT_TYPE. A title appears in
    /// every list whose slot_flag bit is set.
    /// </summary>
    private List<honorData>[] honorLists = new List<honorData>[4];
    /// <summary>
    /// Chosen title id per slot, with the same indexing. It is edited locally and only written to
    /// the manager after the server reply.
    /// </summary>
    private int[] deckHonorids = new int[4];
    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private GameObject nomal;
    [SerializeField] private GameObject special;
    [SerializeField] private UILabel[] labels;
    private HONOR_SLOT_TYPE currentType;
    public struct honorData
    {
        public bool isNew;
        public int id;
        /// <summary>
        /// Changes this copy only, so a caller holding a list element must write it back (see
        /// NewReset).
        /// </summary>
        public void resetIsNew()
        {
            this.isNew = false;
        }
    }
    /// <summary>
    /// Collection size seen when the lists were last built. OpenWindow rebuilds only when the size
    /// differs, so otherwise the lists and their isNew flags survive a reopen.
    /// </summary>
    private int num;
    /// <summary>
    /// Set in Awake so that list items, which hold no direct reference, can reach the window.
    /// </summary>
    public static Profile_DetailWindow Instance { get; private set; }

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
    }

    public List<honorData> curretLists
    {
        // The list for the slot now shown; list items index into it with their itemIndex.
        get { return honorLists[(int)currentType]; }
    }

    public bool IsNewHonor(int honorID)
    {
        if (TSingleton<HonorMgr>.instance.honorCollect == null)
            return false;

        // Linear scan of the ids the manager flags as new.
        foreach (var id in TSingleton<HonorMgr>.instance.honorCollect.new_ids)
        {
            if (id == honorID)
                return true;
        }
        return false;
    }

    /// <summary>
    ///  称号リスト更新
    /// </summary>
    public void SetHonor()
    {
        // Does nothing unless the deck and every label exist, because slots 0 to 3 are written to
        // the labels below.
        if (TSingleton<HonorMgr>.instance.honorDeck == null)
            return;

        foreach (var label in labels)
        {
            if (label == null)
            {
                return;
            }
        }

        if (typeChangeSprite == null)
            return;
        if (honorList == null)
            return;
        if (specialHonorList == null)
            return;

        // An SP deck opens in the special view on slot S. Any other type starts on slot A, which
        // ChangeType then replaces with the selected tab index.
        if (TSingleton<HonorMgr>.instance.honorDeck.GetHonorDeckType() == honor.HONOR_DECK_TYPE.SP)
        {
            currentType = HONOR_SLOT_TYPE.S;
            type = false;
        }
        else
        {
            currentType = HONOR_SLOT_TYPE.A;
            type = true;
        }
        typeChangeSprite.spriteName = type ? "SortGroupSideBtn05" : "SortGroupSideBtn04";
        ChangeType();

        var ids = TSingleton<HonorMgr>.instance.honorDeck.ids;

        for (int i = 0; i < 4; i++)
        {
            // A zero id is an empty slot and is filled with the first title of the list now shown,
            // so that list must hold at least one entry. Example: ids {0, 12, 0, 0} give
            // deckHonorids {first, 12, first, first}.
            deckHonorids[i] = ids[i] == 0 ? curretLists[0].id : ids[i];
            labels[i].text = ids[i] == 0 ? TSingleton<HonorMgr>.instance.GetHonorName(curretLists[0].id) : TSingleton<HonorMgr>.instance.GetHonorName(ids[i]);
        }

        setEffectStyle();


        bool wasActive = gameObject.activeSelf;
        gameObject.SetActive(true);

        // Both lists are sized to the current slot's count and scrolled to the top while the
        // window is forced active.
        honorList.setItemCount(GetHonorNum());
        honorList.updateItems();
        honorList.setItemIndex(0);

        specialHonorList.setItemCount(GetHonorNum());
        specialHonorList.updateItems();
        specialHonorList.setItemIndex(0);

        // Restores the active state held before the rebuild.
        gameObject.SetActive(wasActive);
    }


    private int GetHonorNum()
    {
        return honorLists[(int)currentType].Count;
    }

    protected override void DoDestroy()
    {

        // Removes the tab handler that OpenWindow added, in case the window is destroyed while
        // open.
        toggleGroup.OnGroupStateChangeFunc -= onTabChange;
        base.DoDestroy();
    }

    public void SelectedHonor(int id)
    {
        foreach (var label in labels)
        {
            if (label == null)
            {
                return;
            }
        }

        // Stores the pick for the slot now shown only; list items then redraw their highlight from
        // isSelectHonor.
        deckHonorids[(int)currentType] = id;
        labels[(int)currentType].text = TSingleton<HonorMgr>.instance.GetHonorName(id);
    }

    private void GetHonorIdTypeList()
    {
        if (TSingleton<HonorMgr>.instance.honorCollect == null)
            return;
        if (TSingleton<HonorDataContainer>.instance == null)
            return;
        // Creates fresh lists on every rebuild, so earlier entries and isNew flags are discarded.
        for (int j = 0; j < honorLists.Length; j++)
        {
            honorLists[j] = new List<honorData>();
        }
        for (int i = 0; i < TSingleton<HonorMgr>.instance.honorCollect.ids.Length; i++)
        {
            HonorData data = TSingleton<HonorDataContainer>.instance.getHonorData(TSingleton<HonorMgr>.instance.honorCollect.ids[i]);
            // A title missing from the master data is skipped; later titles are still listed.
            if (data == null)
                continue;
            honorData set;
            set.id = TSingleton<HonorMgr>.instance.honorCollect.ids[i];
            set.isNew = IsNewHonor(TSingleton<HonorMgr>.instance.honorCollect.ids[i]);
            // Each bit of slot_flag enables one slot list: 1 is slot 0, 2 is slot 1, 4 is slot 2
            // and 8 is slot 3. A flag of 5 puts the title in lists 0 and 2.
            if ((data.slot_flag & 1) != 0)
            {
                honorLists[0].Add(set);
            }
            if ((data.slot_flag & 2) != 0)
            {
                honorLists[1].Add(set);
            }
            if ((data.slot_flag & 4) != 0)
            {
                honorLists[2].Add(set);
            }
            if ((data.slot_flag & 8) != 0)
            {
                honorLists[3].Add(set);
            }

        }

    }
    private void NewReset()
    {
        foreach (var lists in honorLists)
        {
            for (int i = 0; i < lists.Count; i++)
            {
                // honorData is a struct, so the indexer returns a copy. The cleared copy must be
                // stored back, or the flag stays set.
                var list = lists[i];
                list.resetIsNew();
                lists[i] = list;
            }
        }
    }

    public bool isSelectHonor(int honorid)
    {
        if (deckHonorids[(int)currentType] == honorid)
        {
            return true;
        }
        return false;
    }
    public void OpenWindow()
    {
        if (TSingleton<HonorMgr>.instance.honorCollect == null)
            return;

        // The lists are built before SetHonor runs, because SetHonor reads curretLists.
        if (num != TSingleton<HonorMgr>.instance.honorCollect.ids.Length)
        {
            GetHonorIdTypeList();
            num = TSingleton<HonorMgr>.instance.honorCollect.ids.Length;
        }
        toggleGroup.SetToggleState(0, ui.common.ToggleState.Selected, false);
        // Added on each open; onCloseButton, onSendButton and DoDestroy remove it again.
        toggleGroup.OnGroupStateChangeFunc += onTabChange;
        SetHonor();
        Open();
    }


    private void setEffectStyle()
    {
        // Outlines the label of the current slot and clears the effect on the others.
        foreach(var data in labels.Select((value, index) => new { value, index }))
        {
            if(data.index == (int)currentType)
            {
                data.value.effectStyle = UILabel.Effect.Outline;
            }
            else
            {
                data.value.effectStyle = UILabel.Effect.None;
            }
        }
    }

    private void onTabChange(ui.common.ToggleBase _, int __)
    {
        if (honorList == null)
            return;

        // The tab index maps straight to the slot type. Only the normal list is refreshed, because
        // the tabs belong to the normal view.
        currentType = (HONOR_SLOT_TYPE)toggleGroup.GetSelectedToggleIndex();

        honorList.setItemCount(GetHonorNum());
        honorList.updateItems();
        honorList.setItemIndex(0);
        setEffectStyle();

        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
    }

    /// <summary>
    /// クローズボタンコールバック
    /// </summary>
    private void onCloseButton()
    {
        // Clears the new marks so that reopening with an unchanged collection shows none.
        NewReset();
        toggleGroup.OnGroupStateChangeFunc -= onTabChange;
        Close();
    }

    /// <summary>
    /// 表示切替ボタンコールバック
    /// </summary>
    private void onChangeTypeButton()
    {
        if (typeChangeSprite == null)
            return;

        // Sprite 05 marks the normal view and 04 the special one, matching SetHonor.
        type = !type;
        typeChangeSprite.spriteName = type ? "SortGroupSideBtn05" : "SortGroupSideBtn04";

        ChangeType();
        setEffectStyle();
    }

    private void ChangeType()
    {
        if (nomal == null)
            return;
        if (special == null)
            return;

        if (honorList == null)
            return;
        if (specialHonorList == null)
            return;

        // Shows one panel and hides the other. The normal view takes its slot from the selected
        // tab; the special view is fixed to S.
        if (type)
        {
            nomal.SetActive(true);
            special.SetActive(false);
            currentType = (HONOR_SLOT_TYPE)toggleGroup.GetSelectedToggleIndex();
            honorList.setItemCount(GetHonorNum());
            honorList.updateItems();
            honorList.setItemIndex(0);
        }
        else
        {
            nomal.SetActive(false);
            special.SetActive(true);
            currentType = HONOR_SLOT_TYPE.S;
            specialHonorList.setItemCount(GetHonorNum());
            specialHonorList.updateItems();
            specialHonorList.setItemIndex(0);
        }
    }


    private void onResetButton()
    {
        foreach (var label in labels)
        {
            if (label == null)
            {
                return;
            }
        }

        // Resets only the slots of the current view. Any normal slot resets slots 0 to 2 together
        // to the first title of the current list; S resets its own label and deckHonorids[3].
        switch (currentType)
        {
            case HONOR_SLOT_TYPE.A:
                deckHonorids[0] = deckHonorids[1] = deckHonorids[2] = curretLists[0].id;
                labels[0].text = labels[2].text = labels[1].text = TSingleton<HonorMgr>.instance.GetHonorName(curretLists[0].id);
                break;
            case HONOR_SLOT_TYPE.B:
                deckHonorids[0] = deckHonorids[1] = deckHonorids[2] = curretLists[0].id;
                labels[0].text = labels[2].text = labels[1].text = TSingleton<HonorMgr>.instance.GetHonorName(curretLists[0].id);
                break;
            case HONOR_SLOT_TYPE.C:
                deckHonorids[0] = deckHonorids[1] = deckHonorids[2] = curretLists[0].id;
                labels[0].text = labels[2].text = labels[1].text = TSingleton<HonorMgr>.instance.GetHonorName(curretLists[0].id);
                break;
            case HONOR_SLOT_TYPE.S:
                labels[(int)currentType].text = TSingleton<HonorMgr>.instance.GetHonorName(curretLists[0].id);
                deckHonorids[3] = curretLists[0].id;
                break;
            default:
                break;
        }
    }


    private void onSendButton()
    {
        if (TSingleton<HonorMgr>.instance == null)
            return;

        // Only one view's slots are sent. In the special view the three normal slots go out as 0;
        // otherwise the special slot does.
        if (currentType == HONOR_SLOT_TYPE.S)
        {
            deckHonorids[0] = deckHonorids[1] = deckHonorids[2] = 0;
        }
        else
        {
            deckHonorids[3] = 0;
        }

        toggleGroup.OnGroupStateChangeFunc -= onTabChange;
        TSingleton<HonorMgr>.instance.HonorDeckSetSend(deckHonorids);
    }

    public void OnHonorDeckSet(proto.HonorDeckSetReceiveData data)
    {
        if (TSingleton<HonorMgr>.instance.honorDeck == null)
            return;
        if (profile.Profile.Instance == null)
            return;

        // Runs on the server reply. The local ids, including the zeros written by onSendButton,
        // become the manager's deck before the profile is refreshed and the window closes.
        System.Array.Copy(deckHonorids, TSingleton<HonorMgr>.instance.honorDeck.ids, 4);

        profile.Profile.Instance.updateHonor();
        NewReset();
        Close();
    }

}
