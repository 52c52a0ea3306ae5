/*
 * Drives the side buttons of the TeamSlPl screen. setMode shows the quest or PvP set, setSchedule
 * passes the PvP online window to the schedule display, and the click handlers forward to the
 * TeamSlPl scene instance. The PvP handlers first check PvPMgr's reset info; once its time has
 * passed, they show an error dialog whose callback moves to the home scene instead of proceeding.
 * notifyUpdateSchedule stores the schedule's session and change flags in PvPMgr, starts the NPC
 * schedule coroutines on a change, and enables the ranked button and a color component only during
 * a session.
 */
using System;
using UnityEngine;
using ui.common;
using menu;

public class TeamSlPlSideBtn : UI_InOutObject
{
    // 次へボタン
    [SerializeField]
    private GameObject m_next_battle_btn;
    [SerializeField]
    private GameObject m_next_pvp_rank_btn;
    [SerializeField]
    private GameObject m_next_pvp_free_btn;
    [SerializeField]
    private GameObject m_next_recommended_btn;
    //  オフラインではないが配布直後は白紙で貼っておく。
    [SerializeField]
    private GameObject m_next_offline_btn;

    // ランキング:次のランクラベル
    [SerializeField]
    private UILabel m_next_pvp_rank_label;

    [SerializeField]
    private TeamSlPlSchedule m_schedule;

    public void setMode(TeamSlPl.MODE mode)
    {
        // The offline button is hidden in every mode, so onClickOffline runs only if something
        // else activates it.
        m_next_offline_btn.SetActive(false);

        // Modes other than QUEST and PVP change no button except the offline one.
        switch (mode)
        {
            case TeamSlPl.MODE.QUEST:
                m_next_battle_btn.SetActive(true);
                m_next_pvp_rank_btn.SetActive(false);
                m_next_pvp_free_btn.SetActive(false);
                m_next_recommended_btn.SetActive(true);
                break;

            case TeamSlPl.MODE.PVP:
                m_next_battle_btn.SetActive(false);
                m_next_pvp_rank_btn.SetActive(true);
                m_next_pvp_free_btn.SetActive(true);
                m_next_recommended_btn.SetActive(false);

                // PvP情報があるので、とりあえず次の順位を表示 
                PvPMgr pvpmgr = TSingleton<PvPMgr>.instance;
                // Without PvP show data, the label keeps its old text and the schedule keeps its
                // current active state.
                if (pvpmgr != null && pvpmgr.pvpShowData != null)
                {
                    proto.PvpShowReceiveData evt = pvpmgr.pvpShowData;
                    // The label is a format string from the PvP string table, filled with the
                    // challenge value.
                    m_next_pvp_rank_label.text = String.Format(StrTable.getString(StrTable.MAIN_ID.PVP, 0, 0), evt.challenge);

                    // 情報解釈しないモードなので絶対表示はしない
                    m_schedule.gameObject.SetActive(false);
                }
                break;
        }
    }

    public void setSchedule(proto.PvpOnlineInfo evt)
    {
        // A null evt leaves the schedule display as it was.
        if (evt == null)
        {
            return;
        }
        m_schedule.setDateTime(evt.onlineid, evt.start_time, evt.end_time, true);
    }

#region Callback

    private void onClickBattle()
    {
        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onNext(TeamSlPl.NEXT.QUEST);
        }
    }

    private void onClickPvPRank()
    {
        //情報が送られてくるまで無視
        if (!TimeDeterminationExtensions.checkInfo(TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset))
        {
            return;
        }

        //送られた時刻が現在の指定の時刻をすぎているかどうか
        bool isTimeOut = TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset.timeDetermination();

        //タイムアウトがtrue(既に指定時間過ぎてるぜ)の場合はhome画面に遷移させて処理を抜ける
        if (isTimeOut)
        {
            // The dialog text is filled with the minute part of remainingTime(). The home scene
            // change happens in the dialog callback, and the click returns without opening the PvP
            // page.
            TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.PVP, 20, 5, new object[]{TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset.remainingTime().Minute.ToString()}),
                                                     delegate(GameObject go)
                                                     {
                                                         TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true,0);
                                                     },
                                                     null);
            return;
        }

        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onNext(TeamSlPl.NEXT.PVP_RANK);
        }
    }

    private void onClickPvPFree()
    {
        //情報が送られてくるまで無視
        if (!TimeDeterminationExtensions.checkInfo(TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset))
        {
            return;
        }
        
        //送られた時刻が現在の指定の時刻をすぎているかどうか
        bool isTimeOut = TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset.timeDetermination();

        //タイムアウトがtrue(既に指定時間過ぎてるぜ)の場合はhome画面に遷移させて処理を抜ける
        if (isTimeOut)
        {
            TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.PVP, 20, 5, new object[]{TSingleton<PvPMgr>.instance.pvpShowData.pvp_reset.remainingTime().Minute.ToString()}),
                                                     delegate(GameObject go)
                                                     {
                                                         TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true,0);
                                                     },
                                                     null);
            return;
        }

        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onNext(TeamSlPl.NEXT.PVP_FREE);
        }
    }

    private void onClickRecommended()
    {
        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onRecommended();
        }
    }

    private void onClickReload()
    {
    }

    private void onClickSwitch()
    {
        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onDisplaySwitch();
        }
    }

    private void onClickOffline()
    {
        if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
        {
            TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onNext(TeamSlPl.NEXT.PVP_OFFLINE);
        }
    }

    private void notifyUpdateSchedule(bool isSession, bool isChange)
    {
        PvPMgr pvpMgr = TSingleton<PvPMgr>.instance;
        PvPStNPC pvpNpc = TPvPStSingleton<PvPStNPC>.Instance;

        if (pvpMgr == null || pvpNpc == null)
        {
            return;
        }

        pvpMgr.pvpFlag = isSession;
        // pvpSubFlag records whether the session has just started or ended on this update.
        pvpMgr.pvpSubFlag = isChange;
        
        if ((pvpMgr).pvpSubFlag == true)
        {
            // On a change, the schedule coroutine restarts only if the matching window is open,
            // while the update coroutine always starts. The TeamSlPl instance is used here without
            // a null check.
            if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance.isOpenMatchingWindow() == true)
            {
                pvpNpc.startScheduleCoroutine(pvpMgr.battleType, false);
            }
            pvpNpc.startScheduleUpdateCoroutine();
        }
        else
        {
            // With no change, the NPC state is reset to NONE on every update.
            pvpMgr.npcState = PvPStNPC.STATE_NUM.NONE;
        }
        
        UIButton btn = m_next_pvp_rank_btn.GetComponent<UIButton>();
        
        if (btn == null)
        {
            return;
        }
        
        // The ranked battle button is usable only while a session is running.
        btn.isEnabled = isSession;

        // 明るさリセット
        WidgetChildColorChange comp = gameObject.GetComponent<WidgetChildColorChange>();
        if (comp == null)
        {
            return;
        }
        
        // The color component on this object is on during a session and off otherwise.
        comp.enabled = isSession;
    } 
#endregion

} // 終了
