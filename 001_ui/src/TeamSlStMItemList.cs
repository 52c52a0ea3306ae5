/*
 * Lists the bosses and stories of the selected boss group in a picker, ordered by id from highest
 * to lowest. Open rebuilds that sorted id list, sizes the picker and scrolls to the given id.
 * setItemIndex maps a picker index back to an id and hands it to TeamBtMgr. The extension methods
 * read a boss's lock condition and unlock expiry against SVTime's GetNow.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using System;

public class TeamSlStMItemList : UI_InOutObject
{
    //スワイプ移動するピッカー
    [SerializeField] DynamicPicker m_picker;
    //リストのソート結果
    private List<int> m_sort_list = new List<int>();


    public void UpdateItemCount()
    {
        Show();
        // Sets the count to zero, which empties the picker until Open supplies the real count.
        m_picker.setItemCount(0);
        Hide();
    }

    public bool IsStory(int index)
    {
        int idx = index;
        var infos = TSingleton<TeamBtMgr>.instance.mbossGrpInfo;
        // The index maps to an id through m_sort_list, and the entry is a story when any story has
        // that id. Boss ids 3 and 7 with story id 5 give [7, 5, 3], so index 1 is a story.
        return infos.stories == null ? false : Array.Find(infos.stories, story => { return m_sort_list[idx] == story.story_teambattleid; } ) != null;
    }

    public int GetID(int index)
    {
        return m_sort_list[index];
    }

    public void setItemIndex(int index)
    {
        m_picker.setItemIndex(index, true);

        // 代入タイミングはここ以外なし
        TSingleton<TeamBtMgr>.instance.SetBossSelectBossID(GetID(index));
    }

    public void Open(int bossID)
    {
        int id = bossID;

        // ソート結果を残しておく
        var infos = TSingleton<TeamBtMgr>.instance.mbossGrpInfo;
        m_sort_list.Clear();
        if (infos.bosses != null)
        {
            foreach (var boss in infos.bosses)
            {
                m_sort_list.Add(boss.bossid);
            }
        }
        if (infos.stories != null)
        {
            foreach (var boss in infos.stories)
            {
                m_sort_list.Add(boss.story_teambattleid);
            }
        }
        m_sort_list.Sort();
        // Sort followed by Reverse gives descending ids, and every picker index is an index into
        // this list.
        m_sort_list.Reverse();
        Open(null);
        // リスト数はソート結果を元にかぞえる
        int count = 0;
        if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses != null)
        {
            count += TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses.Length;
        }
        if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.stories != null)
        {
            count += TSingleton<TeamBtMgr>.instance.mbossGrpInfo.stories.Length;
        }
        // The result is -1 when bossID is not among the group's ids, and that value is passed to
        // the picker unchanged.
        int index = m_sort_list.FindIndex(sortID => { return id == sortID; } );
        m_picker.setItemCount(count, true);
        m_picker.setItemIndex(index, false);
    }

    public void UpdateListItems()
    {
        m_picker.updateItems();
    }
}

public static class TeamBattleBossInfoExtension
{
    public static bool IsExistLockCondition(this proto.TeamBattleBossInfo info)
    {
        if (info == null ) return false;
        return info.user_buff_id != null; 
    }

    public static bool IsLock(this proto.TeamBattleBossInfo info)
    {
        if (info == null) return false;
        if (info.user_buff_id == null) return false;
        // A boss counts as locked only when a buff id exists and the unlock expiry, converted to
        // local time, is at or before GetNow.
        if (global::Global.UnixTime.FromUnixTime(info.unlock_expire_time).ToLocalTime() <= TSingleton<SVTime>.instance.GetNow()) return true;
        return false;
    }

    public static System.TimeSpan GetRemainingTimeSpan(this proto.TeamBattleBossInfo info)
    {
        int expireTime;
        // A null info uses 0, so the span is measured from FromUnixTime(0).
        if (info == null) expireTime = 0;
        else expireTime = info.unlock_expire_time;
        return global::Global.UnixTime.FromUnixTime(expireTime).ToLocalTime() - TSingleton<SVTime>.instance.GetNow();
    }
}
