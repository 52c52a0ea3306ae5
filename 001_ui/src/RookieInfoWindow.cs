/*
 * Shows the rookie bonus window, and only for players whom GameMgr reports as rookies. open()
 * fills every label from GameMgr.RookieInfo and then starts the open animation. updateDisp writes
 * the progress count, one row per preview reward, three explanation strings and the remaining-time
 * text. updateDispTimeLeft and Update share m_update_time and m_is_timeout: updateDispTimeLeft
 * sets both, and Update reads them each frame so the countdown is redrawn only when it is due and
 * stops once time has run out.
 */
using System;
using UnityEngine;
using ui;

/// <summary>
/// ルーキー応援情報Window.
/// </summary>
public class RookieInfoWindow : ui.cmn.CmnWindowBase
{
    //----------------------------------------------------
    // public methods.
    //----------------------------------------------------    

    /// <summary>
    /// ウィンドウを開く.
    /// </summary>
    public void open()
    {
        // For a non-rookie, open returns before anything is activated, so the window stays hidden
        // and no labels are filled.
        if (TSingleton<GameMgr>.Instance.isRookie() == false)
        {
            return;
        }

        // The window's own GameObject must be active before Open() runs its animation.
        base.gameObject.SetActive(true);

        // アニメーションのため有効化
        m_scale_obj.SetActive(true);

        // 表示を更新
        updateDisp();

        // アニメーションのため無効化
        m_scale_obj.SetActive(false);

        // ウィンドウを開く
        Open();
    }


    //----------------------------------------------------
    // private methods.
    //----------------------------------------------------    
    protected void Update()
    {
        // Nothing is refreshed while the window is closed.
        if (IsOpened == false)
        {
            return;
        }

        // m_is_timeout starts true, so Update does nothing until updateDisp has run
        // updateDispTimeLeft at least once.
        if (!m_is_timeout)
        {
            // m_update_time is the next refresh moment that GetTimeLeft wrote through its ref
            // parameter. The label is rebuilt only once server time reaches it, not every frame.
            if (m_update_time <= TSingleton<SVTime>.Instance.GetNow())
            {
                updateDispTimeLeft();
            }
        }
    }

    // 表示を更新.
    private void updateDisp()
    {
        proto.RookieBonusInfo info = TSingleton<GameMgr>.Instance.RookieInfo;

        // This label shows the player's current multi_clear_num progress. Each RewardObj uses the
        // same format string to show its own threshold.
        m_quest_count_label.text = StrTable.format(StrTable.MAIN_ID.HOME, 30, 102, new object[] { info.multi_clear_num });

        // The loop runs over the serialized rows, so preview_rewards needs at least
        // m_reward_objs.Length entries. Any extra entries are not shown.
        for (int i = 0; i < m_reward_objs.Length; i++)
        {
            m_reward_objs[i].updateDisp(info.multi_clear_num, info.preview_rewards[i]);
        }

        m_explain1_label.text = StrTable.getString(StrTable.MAIN_ID.HOME, 30, 103);
        m_explain2_label.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.HOME, 30, 104));
        m_explain3_label.text = StrTable.getString(StrTable.MAIN_ID.HOME, 30, 105);

        updateDispTimeLeft();
    }

    // 残り時間表示を更新.
    private void updateDispTimeLeft()
    {
        proto.RookieBonusInfo info = TSingleton<GameMgr>.Instance.RookieInfo;

        string end_data = string.Empty;
        // GetTimeLeft fills end_data and the next refresh time. Its return value becomes the
        // timeout flag, which stops further polling in Update.
        m_is_timeout = TSingleton<SVTime>.Instance.GetTimeLeft(info.end_time, ref m_update_time, ref end_data);

        // After timeout, end_data is shown as it is. Before that, it is wrapped in the
        // remaining-time format string 101.
        m_time_left_label.text = (m_is_timeout) ? end_data : StrTable.format(StrTable.MAIN_ID.HOME, 30, 101, new object[]{end_data});
    }

    // 閉じるボタンコールバック.
    private void onCloseButton()
    {
        Close();
    }

    //----------------------------------------------------
    // serialize variables.
    //----------------------------------------------------    
    #region
    [SerializeField]GameObject      m_scale_obj         = null;
    [SerializeField]UILabel         m_time_left_label   = null;
    [SerializeField]UILabel         m_quest_count_label = null;
    [SerializeField]RewardObj[]     m_reward_objs       = null;
    [SerializeField]UILabel         m_explain1_label    = null;
    [SerializeField]UILabel         m_explain2_label    = null;
    [SerializeField]UILabel         m_explain3_label    = null;
    #endregion

    //----------------------------------------------------
    // private valiables.
    //---------------------------------------------------- 
    private DateTime        m_update_time   = new DateTime();
    private bool            m_is_timeout    = true;

    #region RewardObj
    /// <summary>
    /// One reward row. It shows the row's required clear count, the first reward in the row, and a
    /// finished marker. For example, with progress 3, a row needing 3 shows the marker and a row
    /// needing 5 hides it.
    /// </summary>
    [Serializable]public class RewardObj
    {
        //----------------------------------------------------
        // public methods.
        //----------------------------------------------------    

        // 表示を更新する.
        public void updateDisp(int progress, proto.RookieBonusRewardInfo info)
        {
            m_quest_count_label.text    = StrTable.format(StrTable.MAIN_ID.HOME, 30, 102, new object[] { info.multi_clear_num });
            // Only reward[0] is displayed, so each reward info needs at least one entry.
            m_reward_icon.setReward(info.reward[0], true, false);
            m_finish_obj.SetActive( info.multi_clear_num <= progress );
        }


        //----------------------------------------------------
        // serialize variables.
        //----------------------------------------------------    
#pragma warning disable 169
        [SerializeField]UILabel             m_quest_count_label = null;
        [SerializeField]UILabel             m_reward_num_label  = null;
        [SerializeField]GameObject          m_finish_obj        = null;
        [SerializeField]ui.common.RewardIcon m_reward_icon       = null;

    }
    #endregion
}
