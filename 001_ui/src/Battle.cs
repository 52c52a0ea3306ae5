/*
 * Sets up and tears down the battle scene. Awake reads the battle mode and swap flag from the
 * scene manager, picks the 2D or 3D camera, creates the reward and result managers if needed, and
 * initializes BattleMgr. notifyBeginScene caps the frame rate for 3D battles, chooses the speed
 * mode and starts the battle. OnDestroy saves the speed for solo modes and releases the battle
 * managers and connections. It keeps ResultMgr when moving on to the result scene, and restores
 * the frame rate saved in Awake.
 */
using System;
using scene;
using UnityEngine;
using battle;

public class Battle : SceneBaseBehaviour
{
    private const int TARGET_FRAMERATE_3D = 30;

    protected override void Awake()
    {
        var mode = (BATTLE5_MODE)TSingleton<SimpleSceneMgr>.Instance.nowPageID;
        // Nonzero page data marks a swap battle. It enables the 2D camera instead of the 3D one,
        // and is also passed to BattleMgr.
        bool is_swap = TSingleton<SimpleSceneMgr>.Instance.nowPageData != 0L;
        bool is_swap_battle_3d = is_swap && true;
        m_cam_2d.gameObject.SetActive(is_swap_battle_3d);
        m_cam_3d.gameObject.SetActive(!is_swap_battle_3d);

        if (TSingleton<RewardMgr>.instanceNoCreate == null)
        {
            TSingleton<RewardMgr>.InstanceOrCreate.initialize();
        }

        if (TSingleton<ResultMgr>.instanceNoCreate == null)
        {
            TSingleton<ResultMgr>.InstanceOrCreate.initialize();
        }

        TSingleton<BattleMgr>.InstanceOrCreate.initialize(mode, is_swap);

        // Saves the frame rate before notifyBeginScene may lower it, so OnDestroy can put it back.
        m_old_target_framerate = Global.TARGET_FRAME_RATE;

        base.Awake();
    }

    protected override void OnDestroy()
    {
        // Bit 4 of the tutorial flag skips the speed reset and the speed save. A missing GameMgr counts
        // as the bit being clear.
        if (TSingleton<GameMgr>.Instance == null || (TSingleton<tutorial.TutorialMgr>.Instance.flag & 4L) == 0L)
        {
            if (TMonoBehaviourSingleton<App>.Instance != null)
            {
                TMonoBehaviourSingleton<App>.Instance.battle_timescale_game = 0f;
            }
            Time.timeScale = 1f;
            if (IsSoloBattleMode())
            {
                // The speed is saved only for EXPLORE, STORY and PVP. notifyBeginScene reads it
                // back for those same modes.
                PlayerPrefs.SetInt("BattleGameSpeed", (int)TSingleton<BattleMgr>.InstanceOrCreate.battleSpeedMode);
            }
        }

        // ResultMgr is kept when the next scene is SCENE_RESULT, so the result scene can still use
        // it.
        if (TSingleton<SimpleSceneMgr>.Instance.nextSceneID != (int)SCENE_ID.SCENE_RESULT && TSingleton<ResultMgr>.Instance != null)
        {
            TSingleton<ResultMgr>.Instance.release();
        }

        if (TSingleton<RewardMgr>.Instance != null)
        {
            TSingleton<RewardMgr>.Instance.release();
        }

        if (TSingleton<BattlesvMgr>.Instance != null)
        {
            // The disconnect is passed an empty completion callback, because nothing waits for it
            // here.
            TSingleton<BattlesvMgr>.Instance.Disconnect(true, () => { });
        }

        if (TSingleton<BattleMgr>.Instance != null)
        {
            // TeamBtMgr and StageMgr are deleted only when BattleMgr exists.
            TSingleton<TeamBtMgr>.delete();
            TSingleton<BattleMgr>.Instance.release();
            TSingleton<StageMgr>.delete();
        }

        if (TSingleton<TeamRaceMgr>.Instance != null)
        {
            TSingleton<TeamRaceMgr>.Instance.release();
        }

        if (TSingleton<PvPsvMgr>.Instance != null)
        {
            TSingleton<PvPsvMgr>.Instance.Delete();

            // The wait wall is cleared only when a PvP server manager existed.
            if (TSingleton<ScreenEffectMgr>.Instance != null)
            {
                TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();
            }
        }

        // Resets the member types to NONE, so the next battle does not start with this battle's
        // values.
        Global.TARGET_FRAME_RATE = m_old_target_framerate;
        battle.BattleDefs.setSelfMemberType(BATTLE5_MEMBER_TYPE.NONE);
        battle.BattleDefs.setPlayerMemberType(BATTLE5_MEMBER_TYPE.NONE);
        base.OnDestroy();
    }

    public override void notifyBeginScene()
    {
        if (!TSingleton<BattleMgr>.Instance.is2D)
        {
            // 3D battles are capped at 30 fps. 2D battles keep the frame rate that was saved in
            // Awake.
            Global.TARGET_FRAME_RATE = TARGET_FRAMERATE_3D;
        }

        // Unlike OnDestroy, a missing GameMgr here skips the speed setup entirely.
        if (TSingleton<GameMgr>.Instance != null && (TSingleton<tutorial.TutorialMgr>.Instance.flag & 4L) == 0L)
        {
            if (IsSoloBattleMode())
            {
                TSingleton<BattleMgr>.Instance.battleSpeedMode = (BATTLE_SPEED_MODE)PlayerPrefs.GetInt("BattleGameSpeed");
                // SPEED_UP_SV_NUM is never kept from saved settings in solo modes, and a half-dead
                // PvP battle also falls back to SPEED_DEFAULT.
                if (TSingleton<BattleMgr>.Instance.battleSpeedMode == BATTLE_SPEED_MODE.SPEED_UP_SV_NUM)
                {
                    TSingleton<BattleMgr>.Instance.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_DEFAULT;
                }
                if (TSingleton<BattleMgr>.Instance.isHalfDeadPvP)
                {
                    TSingleton<BattleMgr>.Instance.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_DEFAULT;
                }
            }
            else
            {
                // Modes other than EXPLORE, STORY and PVP always run at SPEED_UP_SV_NUM.
                TSingleton<BattleMgr>.Instance.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_UP_SV_NUM;
            }
        }

        TSingleton<BattleMgr>.Instance.battleStart();
    }

    public override void notifyUpdateDisplay()
    {
        TSingleton<BattleMgr>.Instance.notifyPreLoadEnd();
    }

    /// <summary>
    /// Reports false when the scene manager is missing. For example, TEAMBATTLE returns false and
    /// STORY returns true.
    /// </summary>
    private bool IsSoloBattleMode()
    {
        if (TSingleton<SimpleSceneMgr>.Instance == null)
        {
            return false;
        }

        var mode = (BATTLE5_MODE)TSingleton<SimpleSceneMgr>.Instance.nowPageID;
        switch (mode)
        {
            case BATTLE5_MODE.EXPLORE:
            case BATTLE5_MODE.STORY:
            case BATTLE5_MODE.PVP:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Reads BattleMgr.Instance, so BattleMgr must already be initialized, which Awake does. Party,
    /// GetItem and BattleUI are added for every mode. TEAMBATTLE and TEAMRACE also add TeamBtUI and
    /// Chat, while PVP_ONLINE adds only TeamBtUI.
    /// </summary>
    protected override void registAddScenes()
    {
        base.registAddScenes();
        m_addscene_list.Add(new AddScene("Party"));
        m_addscene_list.Add(new AddScene("GetItem"));
        m_addscene_list.Add(new AddScene("BattleUI"));

        switch (TSingleton<BattleMgr>.Instance.battleMode)
        {
            case BATTLE5_MODE.TEAMBATTLE:
            case BATTLE5_MODE.TEAMRACE:
                m_addscene_list.Add(new AddScene("TeamBtUI"));
                m_addscene_list.Add(new AddScene("Chat"));
                break;
            case BATTLE5_MODE.PVP_ONLINE:
                m_addscene_list.Add(new AddScene("TeamBtUI"));
                break;
        }
    }

    #region Scene Resource

    [SerializeField]
    private Camera m_cam_2d;
    [SerializeField]
    private Camera m_cam_3d;

    /// <summary>
    /// The initial value is replaced in Awake before it is ever used.
    /// </summary>
    private int m_old_target_framerate = TARGET_FRAMERATE_3D;

    static Action s_preload_begin_action;

    #endregion // Scene Resource
}
