/*
 * Wraps a picker of large list items, sized to TeamBtMgr's boss list, and tracks which item is
 * currently selected.
 */
using System;
using UnityEngine;
using proto;
using ui.common;

public class TeamSlStLItemList : UI_InOutObject
{
    [SerializeField]
    DynamicPicker m_picker;

    TeamSlStLItemPickerItem m_select_item;

    public void UpdateItemCount()
    {
        Show();
        m_picker.setItemCount(TSingleton<TeamBtMgr>.instance.mbossList.Count, true);
        Hide();
    }

    public void Open(int index, bool setIndex )
    {
        Open(null);
        if (setIndex)
        {
            m_picker.setItemIndex(index, false);
        }
    }

    public void NotifySelectItem(TeamSlStLItemPickerItem item)
    {
        if (m_select_item == item) { return; }
        // The previous item is told to scroll before the field changes. If its notifyScroll calls
        // back here, the equality check above returns early because that item is still the stored
        // one.
        if (m_select_item != null) { m_select_item.notifyScroll(); }
        m_select_item = item;
    }

    public void UpdateListItems()
    {
        m_picker.updateItems();
    }
}
