/*
 * Shows the PvP rank result as a per-frame state machine on ResultFunctionBase, then routes to
 * home, a new match or a replay. _initialize reads the PvP result and the previous play-back flag,
 * then clears the shared retry and replay flags. When the rank container is missing, LOAD creates
 * it and initializes the rank panel once it is ready. After the rank direction, three button paths
 * lead through sub steps 3, 4 or 5 into waits 13, 14 or 15. Each wait sets PvPMgr and ResultMgr
 * flags and picks the END sub step that requests the next scene.
 */
using UnityEngine;

public class PvPResultFunction : ResultFunctionBase
{
  private ResultMgr.PvPResultData m_res_data;

  private bool m_before_retry_play_back;

  public PvPResultFunction()
    : base()
  {
  }

  public override void release()
  {
    // Also releases the rank container singleton when it exists.
    if (TSingleton<PvPRankContainer>.getInstance() != null)
    {
      TSingleton<PvPRankContainer>.getInstance().release();
    }
    base.release();
  }

  public override void startAnim()
  {
    base.startAnim();
    // Without the rank panel the step stays 0, so isRun stays false and update does nothing.
    if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance() == null)
    {
      return;
    }
    TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().startRankAnim();
    int mainStep;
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

  protected override bool _initialize()
  {
    ResultMgr.ResultData resultData = TSingleton<ResultMgr>.getInstance().res_data;
    if(resultData == null)
    {
      return false;
    }
    this.m_res_data = resultData as ResultMgr.PvPResultData;
    // Copied before the manager flag is cleared at the end of this method, since the stepLoad
    // callback needs the old value after that reset.
    this.m_before_retry_play_back = TSingleton<PvPMgr>.getInstance().beforeRetryPlayBack;
    if(TSingleton<PvPRankContainer>.getInstance() != null)
    {
      // With the container already present the panel is set up now; otherwise stepLoad does it
      // once the container is ready.
      TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().initialize(this.m_res_data, !TSingleton<PvPMgr>.getInstance().beforeRetryPlayBack);
    }
    this.m_bonus_wnd.gameObject.SetActive(false);
    this.m_unlock_wnd.gameObject.SetActive(false);
    if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null)
    {
      TSceneBaseBehaviourSingleton<menu.Menu>.instance.titleBar.SetTitle(menu.Title.PvPResult, true);
    }
    // The retry, play-back and replay flags are reset for this screen; waits 14 and 15 set them
    // again.
    TSingleton<ResultMgr>.getInstance().temp_info.is_retry = false;
    TSingleton<PvPMgr>.getInstance().beforeRetryPlayBack = false;
    TSingleton<PvPMgr>.getInstance().replay = false;
    return true;
  }

  protected override bool _run()
  {
    return true;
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
      case (int)STEP.PVPRANK:
        this.stepPvPRank();
        break;
      case (int)STEP.END:
        this.stepEnd();
        break;
    }
  }

  private void stepLoad()
  {
    int subStep = this.getSubStep();
    if(subStep != 0)
    {
      return;
    }
    // Moving to sub step 1 first stops the container from being created again on later frames
    // while it loads.
    this.setSubStep(1);
    TSingleton<PvPRankContainer>.createInstance().initialize(delegate(bool result)
    {
      TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().initialize(this.m_res_data, !this.m_before_retry_play_back);
      base.setMainStep((int)STEP.START);
    });
  }

  private void stepStart()
  {
    switch (this.getSubStep())
    {
      case 0:
        TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().uiInOut(true);
        this.setSubStep(1);
        break;
      case 1:
        if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().isAnimEnd())
        {
          this.setMainStep((int)STEP.PVPRANK);
        }
        break;
    }
  }

  private void stepPvPRank()
  {
    switch (this.getSubStep())
    {
      case 0:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        this.setSubStep(1);
        break;
      case 1:
        if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().isDirectionEnd())
        {
          TMonoBehaviourSingleton<ui.result.ExploreNextBtn>.getInstance().uiInOut(true);
          TMonoBehaviourSingleton<ui.result.RetryBtn>.getInstance().ButtonType = ui.result.RetryBtn.BtnType.PvP;
          TMonoBehaviourSingleton<ui.result.RetryBtn>.getInstance().uiInOut(true);
          TSingleton<ScreenEffectMgr>.getInstance().clearWall();
          this.setSubStep(2);
        }
        else
        {
          TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().updateDirection();
        }
        break;
      // Sub steps 3 to 5 come from button handlers on sub step 2: onNext gives 3, onRetry 4,
      // onReplay 5 and then 15 in the wait.
      case 3:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.ExploreNextBtn>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.RetryBtn>.getInstance().uiInOut(false);
        // The wait number records the chosen path: 13 leads to END sub step 1, 14 to sub step 2
        // and 15 to sub step 3.
        this.setSubStep(13);
        break;
      case 4:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.ExploreNextBtn>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.RetryBtn>.getInstance().uiInOut(false);
        this.setSubStep(14);
        break;
      case 5:
        TSingleton<ScreenEffectMgr>.getInstance().wall();
        TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.ExploreNextBtn>.getInstance().uiInOut(false);
        TMonoBehaviourSingleton<ui.result.RetryBtn>.getInstance().uiInOut(false);
        this.setSubStep(15);
        break;
      case 13:
        if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().isAnimEnd())
        {
          // setMainStep clears the sub step, so the END choice has to be set after it.
          this.setMainStep((int)STEP.END);
          this.setSubStep(1);
        }
        break;
      case 14:
        // Set again on every frame of the wait, not only once.
        TSingleton<PvPMgr>.getInstance().replay = true;
        if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().isAnimEnd())
        {
          this.setMainStep((int)STEP.END);
          this.setSubStep(2);
        }
        break;
      case 15:
        TSingleton<ResultMgr>.getInstance().temp_info.is_retry = true;
        TSingleton<PvPMgr>.getInstance().beforeRetryPlayBack = true;
        if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.getInstance().isAnimEnd())
        {
          this.setMainStep((int)STEP.END);
          this.setSubStep(3);
        }
        break;
    }
  }

  private void stepEnd()
  {
    switch (this.getSubStep())
    {
      // Each case requests its scene once and then sets sub step 10, which no case handles.
      case 1:
        TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
        this.setSubStep(10);
        break;
      case 2:
        TSingleton<scene.SimpleSceneMgr>.getInstance().setNextSceneID((int)scene.SCENE_ID.SCENE_PVP_START_NPC, 1, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
        this.setSubStep(10);
        break;
      case 3:
        TSingleton<PvPMgr>.getInstance().PvPReplay();
        this.setSubStep(10);
        break;
    }
  }

  /// <summary>
  /// The base adds 2 to the sub step, and setting it to 5 then runs the fade-out before the replay wait.
  /// </summary>
  public override void onReplay()
  {
    base.onReplay();
    this.setSubStep(5);
  }

  /// <summary>
  /// The base sets m_explore_retry. Sub step 4 then runs the fade-out that leads to wait 14.
  /// </summary>
  public override void onRetry()
  {
    base.onRetry();
    this.setSubStep(4);
  }

  /// <summary>
  /// Numbered from 1 like the main step values; 0 means the machine has not started.
  /// </summary>
  private enum STEP
  {
    LOAD = 1,
    START,
    PVPRANK,
    END
  }
}
