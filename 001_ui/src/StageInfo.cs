/*
 * Runs a stage detail screen: it shows and hides its child panels behind a screen wall, loads
 * popup windows asynchronously on first use and reuses them afterwards, and, when a difficulty is
 * picked, either advances the stage flow, shows an error, or offers a stamina item. The isOpened
 * flag makes repeated Open or Close calls do nothing. Loaded popups and the tutorial script are
 * kept in fields and released in OnDestroy. SelectDifficulty is reached both directly and through
 * the entry callback of the drop info window.
 */
using UnityEngine;
using System;
using proto;

public class StageInfo : TSceneBaseBehaviourSingleton<StageInfo>
{
  [SerializeField]
  UI_InOutBtn                    m_back_btn;
  [SerializeField]
  StageInfoDifficulty            m_difficulty_list;
  [SerializeField]
  StageInfoInfo                  m_info;
  [SerializeField]
  StageInfoLockInfo              m_lock_info;
  TeamSlStDropInfoWindow         m_stage_info_window = null;
  ui.cmn.CmnWindowItemUse        m_item_use_window = null;
  Scriptor tutorialScript = null;

  public bool isOpened { get; protected set; }

  /// <summary>
  /// Destroys the lazily loaded popups and releases the tutorial script, so none of them outlive
  /// this screen.
  /// </summary>
  protected override void OnDestroy()
  {
    if (m_stage_info_window != null)
    {
      UnityEngine.GameObject.Destroy(m_stage_info_window.gameObject);
      m_stage_info_window = null;
    }
    if (m_item_use_window != null)
    {
      UnityEngine.GameObject.Destroy(m_item_use_window.gameObject);
      m_item_use_window = null;
    }
    if (tutorialScript != null)
    {
      tutorialScript.release();
      tutorialScript = null;
    }

    base.OnDestroy();
  }

  /// <summary>
  /// Subscribes OnBack to the back button, so it must run before the button can usefully be
  /// clicked.
  /// </summary>
  public void Initialize()
  {
    m_lock_info.gameObject.SetActive(false);

    m_back_btn.click_callback += OnBack;
  }

  public void Open()
  {
    if (isOpened)
      return;

    isOpened = true;
    if (tutorialScript == null)
    {
      // The tutorial script is requested only while none is held; runScript may return null, and
      // then no pause signal is hooked.
      tutorialScript = TSingleton<tutorial.TutorialMgr>.instance.runScript(TUTORIAL_FLAG.STAGE_QUEST_DETAIL);
    }
    if (tutorialScript != null)
    {
      tutorialScript.AddSignalFunc("ScriptPause", OnScriptPause);
    }

    TSingleton<ScreenEffectMgr>.instance.wall();
    // The wall is raised before the back button opens and is cleared in the button's completion
    // callback.
    m_back_btn.Open(() => { TSingleton<ScreenEffectMgr>.instance.clearWall(); });

    m_difficulty_list.Open();
    m_info.Open();
    
  }

  public void Close()
  {
    if( !isOpened )
      return;

    isOpened = false;

    TSingleton<ScreenEffectMgr>.instance.wall();
    m_back_btn.Close(() => { TSingleton<ScreenEffectMgr>.instance.clearWall(); });

    m_difficulty_list.Close();
    m_info.Close();
    m_lock_info.gameObject.SetActive(false);
  }

  /// <summary>
  /// Refreshes the data of all three child panels, and is separate from Open.
  /// </summary>
  public void SetData()
  {
    m_difficulty_list.SetData();
    m_info.SetData();
    m_lock_info.SetData();
  }

  public void OpenStageInfoWindow(TeamBattleBossInfo boss_info)
  {
    // Writes the boss id key with value 0 only when the boss state is 0 and no such key exists
    // yet, so an existing value is never overwritten.
    if (boss_info.state == 0 && !PlayerPrefs.HasKey(boss_info.bossid.ToString()))
    {
      PlayerPrefs.SetInt(boss_info.bossid.ToString(), 0);
    }

    if (m_stage_info_window == null)
    {
      TSingleton<ScreenEffectMgr>.instance.createWall();
      // The create wall is cleared before the null checks, so a failed load does not leave the
      // screen blocked; if the component is missing, the field stays null and the next call loads
      // again.
      UIMgr.create2DAsync("TeamSlSt_StageInfo", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
      {
        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
        if (prefab == null)
          return;

        m_stage_info_window = prefab.GetComponent<TeamSlStDropInfoWindow>();
        if (m_stage_info_window == null)
          return;

        OnOpenStageInfoWindow(boss_info);
      }, this);
    }
    else
    {
      OnOpenStageInfoWindow(boss_info);
    }
  }

  public void OpenChallengeConfirmWindow(System.Action close_callback = null)
  {
    m_difficulty_list.updateListItem();
    if (ui.cmn.CmnChallengeConfirmWindow.instance == null)
    {
      TSingleton<ScreenEffectMgr>.instance.createWall();
      // Unlike the other async loads, this callback leaves the create wall to the window, whose
      // open clears it once its animation ends.
      UIMgr.create2DAsync("Cmn_ChallengeConfirmWindow", Global.ANCHOR.C, Global.LAYER.N, (UnityEngine.GameObject confirmWin) =>
      {
        if (confirmWin == null)
          return;

        OnOpenChallengeConfirmWindow(close_callback);

      }, this);
    }
    else
    {
      OnOpenChallengeConfirmWindow(close_callback);
    }
  }

  /// <summary>
  /// Each call appends the given action to onCloseCallback.
  /// </summary>
  void OnOpenChallengeConfirmWindow(System.Action a = null)
  {
    ui.cmn.CmnChallengeConfirmWindow.instance.Open();

    // 닫기 버튼에 액션 등록
    if (a != null)
      ui.cmn.CmnChallengeConfirmWindow.instance.onCloseCallback += a;
  }

  public void SelectDifficulty(int bossId, bool selectDifficulty)
  {
    TSingleton<StageMgr>.instance.SelectBossFromID(bossId);
    if( !selectDifficulty )
      return;

    // Solo play costs bp_use and other modes cost bp_use_half; for example, with costs of 10 and
    // 5, a player with 6 bp can enter only outside solo mode.
    var useBp = (TSingleton<TeamBtMgr>.instance.mplayMode == TeamBtMgr.PLAY_MODE.SOLO) ? TSingleton<StageMgr>.instance.select_boss.bp_use : TSingleton<StageMgr>.instance.select_boss.bp_use_half;

    // 입장에 필요한 스태미너가 최대보다 크면 입장할 수 없음
    if (TSingleton<GameMgr>.instance.user_info.bp_max < useBp)
    {
      TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.getString(215, 500, 14), DialogMgr.ERROR_DIALOG_CB.CLOSE);
      return;
    }

    if ( TSingleton<GameMgr>.instance.user_info.bp < useBp )
    {
      // bp 부족
      if (m_item_use_window == null)
      {
        TSingleton<ScreenEffectMgr>.instance.createWall();
        UIMgr.create2DAsync("Cmn_WindowItemUse", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
        {
          TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
          if (prefab == null)
            return;

          m_item_use_window = prefab.GetComponent<ui.cmn.CmnWindowItemUse>();
          if (m_item_use_window != null)
            m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
        }, this);
      }
      else
      {
        m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
      }
    }
    else
    {
      // Only reached when current bp covers the cost.
      TSceneBaseBehaviourSingleton<StageSt>.instance.notifyNext();
    }
  }

  void OnBack()
  {
    // Ignored once closed, so a click arriving during closing does not send the flow back.
    if( !isOpened )
      return;

    // 스테이지 리스트로
    TSceneBaseBehaviourSingleton<StageSt>.instance.notifyBack();
  }

  void OnOpenStageInfoWindow(TeamBattleBossInfo boss_info)
  {
    m_stage_info_window.gameObject.SetActive(true);
    m_stage_info_window.SetBossInfo(boss_info, null);
    m_stage_info_window.Open();
    // This handler is added on every open of the reused window; the window drops it on close and
    // after an entry, so one entry click runs SelectDifficulty once.
    m_stage_info_window.onEntryCallBack += (int id) =>
    {
      if (boss_info != null)
        SelectDifficulty(boss_info.bossid, true);
    };
  }

  private void OnScriptPause(ScriptorBase scriptorBase)
  {
    // Pauses the tutorial script whenever it sends the ScriptPause signal.
    scriptorBase.pause(true);
  }
}
