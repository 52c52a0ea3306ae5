/*
 * Runs the result screen after a team battle, read as ResultMgr.TeamBattleResultData, as a
 * per-frame state machine on ResultFunctionBase. _initialize starts async loads of a member window
 * and a touch screen, and sets up the clear info, petit raid and arthur panels. startAnim picks
 * LOAD or START, and _update dispatches on the STEP main step. The flow runs START, REWARD,
 * ARTHUR, FRIEND, UNLOCK and POPUP, and ends in END, which moves on to the next battle or to home.
 * Several steps poll the asynchronously loaded objects and wait while they are still null.
 */
using System;
using proto;

public class PetitRaidResultFunction : ResultFunctionBase
{
  /// <summary>
  /// Null if the stored result is not team battle data, because _initialize uses an as cast.
  /// </summary>
  private ResultMgr.TeamBattleResultData m_res_data;

  /// <summary>
  /// Set by an async load callback in _initialize, so it may still be null when stepFriend first
  /// runs.
  /// </summary>
  private ui.result.TeamBattleMemberWindow m_member_wnd;

  /// <summary>
  /// Also set asynchronously; stepArthur waits for it before it shows the next button.
  /// </summary>
  private ui.common.TouchScreen m_touch_screen;

  public PetitRaidResultFunction()
    : base()
  {
  }

  public override void release()
  {
    // Destroys the objects this class loaded before the base destroys the shared bonus and notice
    // windows.
    if (m_member_wnd != null)
    {
      UnityEngine.Object.Destroy(m_member_wnd.gameObject);
      m_member_wnd = null;
    }
    if (m_touch_screen != null)
    {
      UnityEngine.Object.Destroy(m_touch_screen.gameObject);
      m_touch_screen = null;
    }
    base.release();
  }

  protected override bool _initialize()
  {
    ResultMgr.ResultData resultData = TSingleton<ResultMgr>.getInstance().res_data;
    if(resultData == null)
    {
      return false;
    }
    this.m_res_data = resultData as ResultMgr.TeamBattleResultData;
    // Both loads finish later. Their callbacks only store the component, and a null object leaves
    // the field null.
    UIMgr.create2DAsync("Result_Window01", Global.ANCHOR.C, Global.LAYER.N, new Action<UnityEngine.GameObject>(delegate(UnityEngine.GameObject obj)
    {
      if (obj == null)
      {
        return;
      }
      this.m_member_wnd = obj.GetComponent<ui.result.TeamBattleMemberWindow>();
    }), null);
    UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N_FX_TOP, delegate(UnityEngine.GameObject obj)
    {
      if (obj == null)
      {
        return;
      }
      this.m_touch_screen = obj.GetComponent<ui.common.TouchScreen>();
    }, null);
    TMonoBehaviourSingleton<ui.result.ClearInfoSet>.getInstance().initialize(resultData);
    TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().initialize(this.m_res_data);
    TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().initialize(this.m_res_data);
    // Hidden for this result; no step in this class opens the bonus window.
    this.m_bonus_wnd.gameObject.SetActive(false);
    if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null)
    {
      TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuTitle.SetTitle(menu.Title.RaidResult, true);
    }
    return true;
  }

  protected override bool _run()
  {
    return true;
  }

  public override void startAnim()
  {
    base.startAnim();
    int mainStep;
    // A missing PvPRankContainer sends the flow through LOAD first, which passes straight on to
    // START.
    if(TSingleton<PvPRankContainer>.getInstance() == null)
    {
      mainStep = (int)STEP.LOAD;
    }
    else
    {
      mainStep = (int)STEP.START;
    }
    this.setMainStep(mainStep);
  }

  protected override void _update()
  {
    switch (this.getMainStep())
    {
      case (int)STEP.LOAD:
        this.stepLoad();
        break;
      case (int)STEP.START:
        this.stepStart();
        break;
      case (int)STEP.REWARD:
        this.stepReward();
        break;
      case (int)STEP.ARTHUR:
        this.stepArthur();
        break;
      case (int)STEP.FRIEND:
        this.stepFriend();
        break;
      case (int)STEP.UNLOCK:
        this.stepUnlock();
        break;
      case (int)STEP.POPUP:
        this.stepPopUp();
        break;
      case (int)STEP.END:
        this.stepEnd();
        break;
    }
  }

  private void stepLoad()
  {
    // setMainStep resets the sub step to 0, so LOAD moves to START on its first update.
    if(this.getSubStep() != 0)
    {
      return;
    }
    this.setSubStep(1);
    this.setMainStep((int)STEP.START);
  }

  private void stepStart()
  {
    switch (this.getSubStep())
    {
      case 0:
        TMonoBehaviourSingleton<ui.result.ClearInfoSet>.getInstance().uiInOut(true);
        TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().uiInOut(true);
        this.setSubStep(1);
        break;
      case 1:
        if (TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().isAnimEnd())
        {
          this.setMainStep((int)STEP.REWARD);
        }
        break;
    }
  }

  private void stepReward()
  {
    switch (this.getSubStep())
    {
      case 0:
        // The wall stays up while the reward direction plays; updateDirection runs each frame
        // until isDirectionEnd.
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        this.setSubStep(1);
        break;
      case 1:
        if (TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().isDirectionEnd())
        {
          TMonoBehaviourSingleton<ui.result.NextBtn>.getInstance().uiInOut(true);
          TSingleton<ScreenEffectMgr>.getInstance().clearWall();
          // A separate touch screen instance is loaded and shown with effects; it is not stored in
          // m_touch_screen.
          UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, delegate(UnityEngine.GameObject obj)
          {
            if (obj == null)
            {
              return;
            }
            ui.common.TouchScreen touchScreen = obj.GetComponent<ui.common.TouchScreen>();
            touchScreen.isShowFx = true;
            touchScreen.show();
          }, this);
          // Sub step 2 has no case, so the flow waits until onNext moves it to 3.
          this.setSubStep(2);
        }
        else
        {
          TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().updateDirection();
        }
        break;
      case 3:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.NextBtn>.getInstance().uiInOut(false);
        this.setSubStep(4);
        break;
      case 4:
        if (TMonoBehaviourSingleton<ui.result.PetitRaidResultSet>.getInstance().isAnimEnd())
        {
          // The end of the petit raid panel's slide-out hands over to ARTHUR, which slides in
          // ArthurResultSet.
          this.setMainStep((int)STEP.ARTHUR);
        }
        break;
    }
  }

  private void stepArthur()
  {
    switch (this.getSubStep())
    {
      case 0:
        TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().uiInOut(true);
        this.setSubStep(1);
        break;
      case 1:
        if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().isAnimEnd())
        {
          this.setSubStep(2);
        }
        break;
      case 2:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        this.setSubStep(3);
        break;
      case 3:
        if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().isDirectionEnd())
        {
          // If the touch screen has not loaded yet, break keeps sub step 3, and the direction end
          // is checked again next frame.
          if (this.m_touch_screen == null)
          {
            break;
          }
          TSingleton<ScreenEffectMgr>.getInstance().clearWall();
          TMonoBehaviourSingleton<ui.result.NextBtn>.getInstance().uiInOut(true);
          // Reuses the touch screen from _initialize without effects. Sub step 4 then waits for
          // onNext to reach 5.
          this.m_touch_screen.isShowFx = false;
          this.m_touch_screen.show();
          this.setSubStep(4);
        }
        else
        {
          TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().updateDirection();
        }
        break;
      case 5:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        // m_touch_screen is non-null here because sub step 4 is only reached after the null check
        // in case 3.
        this.m_touch_screen.close();
        TMonoBehaviourSingleton<ui.result.ClearInfoSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.NextBtn>.getInstance().uiInOut(false);
        this.setSubStep(6);
        break;
      case 6:
        if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.getInstance().isAnimEnd())
        {
          this.setMainStep((int)STEP.FRIEND);
        }
        break;
    }
  }

  private void stepFriend()
  {
    switch (this.getSubStep())
    {
      case 0:
        // Stays at sub step 0 until the member window has loaded. When isAllSelf is true the
        // window is never opened.
        if (this.m_member_wnd != null)
        {
          if (this.m_member_wnd.isAllSelf)
          {
            this.setSubStep(2);
            break;
          }
          TSingleton<ScreenEffectMgr>.getInstance().clearWall();
          this.m_member_wnd.Open();
          this.setSubStep(1);
        }
        break;
      case 1:
        if (!this.m_member_wnd.isOpen)
        {
          this.setSubStep(2);
        }
        break;
      case 2:
        this.setMainStep((int)STEP.UNLOCK);
        break;
    }
  }

  private void stepUnlock()
  {
    switch (this.getSubStep())
    {
      case 0:
        // m_unlock_index counts the notices already shown; the flow goes to POPUP once it reaches
        // the list count.
        if (this.m_unlock_index >= this.m_res_data.unlock.info_list.Count)
        {
          this.setMainStep((int)STEP.POPUP);
        }
        else
        {
          this.setSubStep(1);
        }
        break;
      case 1:
        if (this.m_unlock_wnd != null && !this.m_unlock_wnd.gameObject.activeSelf)
        {
          ResultMgr.ResultData.UNLOCK.INFO info = this.m_res_data.unlock.info_list[this.m_unlock_index];
          // BATTLE and TEAMBATTLE_STORY share a title entry; any other type leaves the previous
          // title in place.
          switch (info.type)
          {
            case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
            {
              this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3, new object[0]));
              break;
            }
            case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
            {
              this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 1, new object[0]));
              break;
            }
            case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
            {
              this.m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3, new object[0]));
              break;
            }
          }
          this.m_unlock_wnd.SetBodyText(info.msg);
          this.m_unlock_wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.RESULT, 1, 0));
          // The handler from an earlier notice is removed before it is added again, so each press
          // runs OnUnlockGo once.
          this.m_unlock_wnd.OnCenterButtonFunc -= new Action<string>(this.OnUnlockGo);
          this.m_unlock_wnd.OnCenterButtonFunc += new Action<string>(this.OnUnlockGo);
          TSingleton<ScreenEffectMgr>.getInstance().clearWall();
          this.m_unlock_wnd.Open();
          this.setSubStep(2);
        }
        break;
      case 2:
        // After the window closes, the index advances and sub step 0 looks for another notice.
        if (!this.m_unlock_wnd.isOpen)
        {
          this.m_unlock_index++;
          this.setSubStep(0);
        }
        break;
    }
  }

  private void stepPopUp()
  {
    // Opens queued popups one at a time. While any remain, it waits whenever one is covering the
    // screen and otherwise asks PopupMgr to open the next. END follows only when the count reaches
    // zero.
    if (ServiceLocator<PopupMgr>.instance.popupnum > 0)
    {
      if (ServiceLocator<PopupMgr>.instance.covering)
      {
        return;
      }
      ServiceLocator<PopupMgr>.instance.OpenPopUpWindow();
      return;
    }
    else
    {
      this.setMainStep((int)STEP.END);
      return;
    }
  }

  private void stepEnd()
  {
    TeamBattleSceneTransitionInfo transitionInfo;
    int subStep = this.getSubStep();
    if(subStep != 0)
    {
      return;
    }
    // Runs at sub step 0. When transition info exists, the user info carried in the result is
    // applied before the battle scene change; otherwise the next scene is home.
    if(this.m_res_data.scene_transition.info != null)
    {
      transitionInfo = this.m_res_data.scene_transition.info;
      TSingleton<GameMgr>.getInstance().setUserInfo(ref this.m_res_data.scene_transition.user_info);
      TSingleton<GameMgr>.getInstance().ChangeBattleScene(transitionInfo, false);
    }
    else
    {
      TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
    }
    // Sub step 1 has no action, so the scene change is requested only once.
    this.setSubStep(1);
  }

  /// <summary>
  /// Values start at 1, so a non-zero main step marks the machine as running.
  /// </summary>
  private enum STEP
  {
    LOAD = 1,
    START,
    REWARD,
    ARTHUR,
    FRIEND,
    UNLOCK,
    POPUP,
    END
  }
}
