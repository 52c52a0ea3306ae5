/*
 * Drives the explore result screen as a per-frame state machine. _initialize takes the explore
 * result from ResultMgr and prepares the ClearInfoSet panel, the ArthurResultSet panel and the
 * bonus window; startAnim enters START, and _update then dispatches on the main step each frame.
 * Steps run START, REWARD, BONUS, UNLOCK, ARTHUR, END, which is not the order the enum declares
 * them in. Each step uses inherited sub-steps (INIT, FIRST, SECOND, THIRD) to wait on animations
 * and windows, while the inherited m_unlock_index and m_explore_retry decide how many notices
 * appear and where the screen goes at the end.
 */
using System;
using UnityEngine;
using proto;

//探索結果管理クラス
public class ExploreResultFunction : ResultFunctionBase
{
    private ResultMgr.ExploreResultData m_res_data = null;

    /// <summary>
    /// Set once stepEnd has sent its retry request or scheduled the scene change, because _update
    /// keeps calling stepEnd every frame after END is reached.
    /// </summary>
    private bool endFlg = false;

    /// <summary>
    /// Values travel through setMainStep as int and are cast back in _update; START begins at 1.
    /// </summary>
    enum STEP
    {
        START = 1,
        REWARD,
        BONUS,
        ARTHUR,
        UNLOCK,
        END,
    }

    /// <summary>
    /// Returns false when ResultMgr holds no result; otherwise every panel is prepared from the
    /// same explore result.
    /// </summary>
    protected override bool _initialize()
    {
        ResultMgr.ResultData result_data = TSingleton<ResultMgr>.Instance.res_data;
        if (result_data == null)
        {
            return false;
        }
	m_res_data = result_data as ResultMgr.ExploreResultData;

	ui.result.ClearInfoSet.Instance.initialize(m_res_data);
	
	m_bonus_wnd.Initialize ();
	m_bonus_wnd.setReward ((ResultMgr.ResultData)m_res_data);
	// The bonus window starts hidden and is opened only in stepBonus, when it has something valid.
	m_bonus_wnd.gameObject.SetActive (false);

	ui.result.ArthurResultSet.Instance.initialize (m_res_data);

	endFlg = false;
	
	// The title is set only when a Menu scene singleton exists, so initialization still succeeds
	// without it.
	if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null) {
	    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuTitle.SetTitle(menu.Title.ExplorePreparation_Result, true);
	}
        return true;
    }

    protected override bool _run()
    {
        return true;
    }

    public override void startAnim()
    {
	base.startAnim ();

	this.setMainStep((int)STEP.START);
    }
    
    protected override void _update()
    {
        switch ((STEP)this.getMainStep())
        {
            case STEP.START:
                this.stepStart();
                break;
            case STEP.REWARD:
                this.stepReward();
                break;
            case STEP.BONUS:
                this.stepBonus();
                break;
            case STEP.ARTHUR:
                this.stepArthur();
                break;
	    case STEP.UNLOCK:
		this.stepUnlock ();
		break;
            case STEP.END:
                this.stepEnd();
                break;
        }
    }

    /// <summary>
    /// Shows both result panels but waits only on the ArthurResultSet animation before moving to
    /// REWARD.
    /// </summary>
    void stepStart()
    {
        switch (this.getSubStep())
        {
            case SUB_ANIM.INIT:
			ui.result.ClearInfoSet.Instance.uiInOut(true);
			ui.result.ArthurResultSet.Instance.uiInOut (true);
		
                this.setSubStep(SUB_ANIM.FIRST);
                break;

            case SUB_ANIM.FIRST:
		if (ui.result.ArthurResultSet.Instance.isAnimEnd()) {
		    this.setMainStep((int)STEP.REWARD);
		}
                break;
        }
    }

    /// <summary>
    /// Raises the screen wall, then advances the ArthurResultSet direction once per frame until it
    /// reports finished; an unexpected sub-step restarts from INIT.
    /// </summary>
    void stepReward()
    {
        switch (this.getSubStep())
        {
            case SUB_ANIM.INIT:
		TSingleton<ScreenEffectMgr>.Instance.wall ();
		this.setSubStep(SUB_ANIM.FIRST);
                break;
            case SUB_ANIM.FIRST:
		if (ui.result.ArthurResultSet.Instance.isDirectionEnd()) {
		    this.setMainStep((int)STEP.BONUS);
		} else {
		    ui.result.ArthurResultSet.Instance.updateDirection();
		}
                break;
            default:
                this.setSubStep(SUB_ANIM.INIT);
                break;
        }
    }

    /// <summary>
    /// With nothing valid in the bonus window the step goes straight to UNLOCK; otherwise it waits
    /// until the window both reports closed and has deactivated its GameObject.
    /// </summary>
    void stepBonus()
    {
	switch (this.getSubStep())
        {
            case SUB_ANIM.INIT:
                if (m_bonus_wnd.isValid()) {
		    m_bonus_wnd.Open ();
                    this.setSubStep(SUB_ANIM.FIRST);
                } else {
                    this.setMainStep((int)STEP.UNLOCK);
                }
                break;

            case SUB_ANIM.FIRST:
                if ((m_bonus_wnd.isOpen == false) && (m_bonus_wnd.gameObject.activeSelf == false))
                {
                    this.setSubStep(SUB_ANIM.SECOND);
                }
                break;

	    case SUB_ANIM.SECOND:
		this.setMainStep((int)STEP.UNLOCK);
		break;

            default:
                this.setSubStep(SUB_ANIM.INIT);
                break;
        }
    }

    /// <summary>
    /// Waits for the direction to finish, then removes the wall and shows the next buttons; the
    /// retry button appears only while the user has AP above zero, and the same check decides
    /// whether SECOND hides it.
    /// </summary>
    void stepArthur()
    {
        switch (this.getSubStep())
        {
            case SUB_ANIM.INIT:
		if (ui.result.ArthurResultSet.Instance.isDirectionEnd()) {
		    TSingleton<ScreenEffectMgr>.Instance.clearWall();
		    
		    ui.result.NextBtn.Instance.uiInOut(true);
		    ui.result.ExploreNextBtn.Instance.uiInOut(true);

		    if(0 < TSingleton<GameMgr>.Instance.user_info.ap) {
			ui.result.RetryBtn.Instance.ButtonType = ui.result.RetryBtn.BtnType.Explore;
			ui.result.RetryBtn.Instance.uiInOut(true);
		    }
		    
                    this.setSubStep(SUB_ANIM.FIRST);
		}
                break;

            // Nothing happens here; the flow stays on FIRST until the sub-step is changed outside
            // this method, after which SECOND hides everything and THIRD waits for the panel
            // animation before END.
            case SUB_ANIM.FIRST:
		break;

	    case SUB_ANIM.SECOND:
		TSingleton<ScreenEffectMgr>.Instance.wall();

		ui.result.ClearInfoSet.Instance.uiInOut(false);
		ui.result.ArthurResultSet.Instance.uiInOut(false);
		
		ui.result.NextBtn.Instance.uiInOut(false);
		ui.result.ExploreNextBtn.Instance.uiInOut(false);

		if(0 < TSingleton<GameMgr>.Instance.user_info.ap) {
		    ui.result.RetryBtn.Instance.uiInOut(false);
		}
			
		// Cleared here so that only stepEnd, on the retry path, sets it back to true.
		TSingleton<ResultMgr>.Instance.temp_info.is_retry = false;
		
                this.setSubStep(SUB_ANIM.THIRD);
		break;
	    case SUB_ANIM.THIRD:
		if (ui.result.ArthurResultSet.Instance.isAnimEnd()) {
		    this.setMainStep((int)STEP.END);
		}
                break;
            default:
                this.setSubStep(SUB_ANIM.INIT);
                break;
        }
    }

    /// <summary>
    /// Shows one notice per unlock entry, with m_unlock_index as the cursor. With two entries,
    /// index 0 is shown, closing it raises the index to 1, the second is shown, and at index 2 INIT
    /// moves on to ARTHUR. The DisableUnlock guide flag skips any remaining notices.
    /// </summary>
    void stepUnlock()
    {
        switch (this.getSubStep())
        {
	    case SUB_ANIM.INIT:

		if (m_unlock_index >= m_res_data.unlock.info_list.Count
		    || TSingleton<QuestGuideMgr>.Instance.HasFlag (QuestGuide.Flags.DisableUnlock)) {
		    this.setMainStep((int)STEP.ARTHUR);
		} else {
		    this.setSubStep (SUB_ANIM.FIRST);
		}
                
                break;

            case SUB_ANIM.FIRST:
		// The window is reused for every notice, so it is filled again only once the previous
		// notice's GameObject is inactive.
		if ((m_unlock_wnd != null) && (m_unlock_wnd.gameObject.activeSelf == false)) {

		    if (m_res_data.unlock.info_list.Count <= m_unlock_index) {
			this.setSubStep(SUB_ANIM.INIT);
			return;
		    }

		    ResultMgr.ResultData.UNLOCK.INFO info = m_res_data.unlock.info_list[m_unlock_index];

		    
		    // BATTLE and TEAMBATTLE_STORY share one title string; any other type keeps the title
		    // the window already had.
		    switch(info.type)
		    {
		    case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
			m_unlock_wnd.SetTitleText (StrTable.format (StrTable.MAIN_ID.RESULT, 1, 3));
			break;

		    case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
			m_unlock_wnd.SetTitleText (StrTable.format(StrTable.MAIN_ID.RESULT, 1, 1));
			break;
		    case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
			m_unlock_wnd.SetTitleText (StrTable.format (StrTable.MAIN_ID.RESULT, 1, 3));
			break;
		    }
		    
		    m_unlock_wnd.SetBodyText (info.msg);
		    m_unlock_wnd.SetCenterButtonText (StrTable.getString (StrTable.MAIN_ID.RESULT, 1, 0));

		    // The handler is removed before it is added on each notice, so only one stays on
		    // the shared window.
		    m_unlock_wnd.OnCenterButtonFunc -= OnUnlockGo;
		    m_unlock_wnd.OnCenterButtonFunc += OnUnlockGo;
		    
		    TSingleton<ScreenEffectMgr>.Instance.clearWall ();
		    m_unlock_wnd.Open();
                    this.setSubStep(SUB_ANIM.SECOND);
                }
                break;

	    case SUB_ANIM.SECOND:
		// The cursor moves on only after the window reports closed, so the notices appear one
		// after another.
		if(m_unlock_wnd.isOpen == false)
		{
		    m_unlock_index++;
		    this.setSubStep(SUB_ANIM.INIT);
		}
		break;

            default:
                this.setSubStep(SUB_ANIM.INIT);
                break;
        }
    }
    
    /// <summary>
    /// Retry sets is_retry and sends a new explore start request; otherwise the home scene is
    /// scheduled.
    /// </summary>
    void stepEnd()
    {
	if(!endFlg)
	{
	    if(m_explore_retry)
	    {
		TSingleton<ResultMgr>.Instance.temp_info.is_retry = true;
		ServiceLocator<ExploreMgr>.Instance.ExploreStartSend();
		
		endFlg = true;
	    }
	    else
	    {
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
		    (int)scene.SCENE_ID.SCENE_HOME,
		    0,
		    (long)0,
		    scene.SimpleSceneMgr.RENDITION.DEFAULT,
		    true
		    );
		endFlg = true;
	    }
	}
    }
}
