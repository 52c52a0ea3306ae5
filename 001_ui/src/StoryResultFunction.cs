/*
 * Runs the story clear result screen as a step machine driven each frame by _update. _initialize
 * takes the story result data from ResultMgr and hands it to the clear info, bonus window and
 * Arthur result parts. Once startAnim sets the START step, the screen slides the panels in, shows
 * the bonus window if it has content, plays the Arthur direction, waits for the next/touch input,
 * shows one unlock notice per entry and finally returns to the story scene. Each step moves on
 * only when its animation or window reports it is done, so the order of the steps is fixed.
 */
using System;
using UnityEngine;

public class StoryResultFunction : ResultFunctionBase
{
    /// <summary>
    /// Numbering starts at 1, so any main step below START matches no case in _update and the
    /// screen stays idle until startAnim runs.
    /// </summary>
    private enum STEP : int
    {
        START = 1,
        BONUS,
        ARTHUR,
        UNLOCK,
        END,
    }

    private ResultMgr.StoryResultData m_res_data;

    //-- rmemberメソッド ----------------------

    protected override bool _initialize()
    {
        ResultMgr.ResultData res_data = TSingleton<ResultMgr>.Instance.res_data;
        // With no result data, initialization fails.
        if( res_data == null )
        {
            return false;
        }
        // The as cast gives null when the result data is not story data, and that null is what the
        // parts below receive.
        m_res_data = res_data as ResultMgr.StoryResultData;

        TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.initialize( m_res_data );
        m_bonus_wnd.Initialize();
        m_bonus_wnd.setReward( m_res_data );
        // The bonus window is filled now but kept hidden until stepBonus opens it.
        m_bonus_wnd.gameObject.SetActive( false );
        TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.initialize( m_res_data );

        // ストーリータイトル表示
        if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null ) {
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuTitle.SetTitle(
                menu.Title.ExplorePreparation_Result,
                true
            );
        }

        return true;
    }

    protected override bool _run()
    {
        return true;
    }

    // アニメ開始
    override public void startAnim()
    {
        base.startAnim();
        setMainStep((int)STEP.START);
    }

    protected override void _update()
    {
        switch( (STEP)getMainStep() )
        {
        case STEP.START:
            stepStart();
            break;
        case STEP.BONUS:
            stepBonus();
            break;
        case STEP.ARTHUR:
            stepArthur();
            break;
        case STEP.UNLOCK:
            stepUnlock();
            break;
        case STEP.END:
            stepEnd();
            break;
        }
    }

    /// <summary>
    /// Sub-step 0 slides both panels in once; sub-step 1 waits on the Arthur panel's animation
    /// alone before going on.
    /// </summary>
    private void stepStart()
    {
        switch( getSubStep() )
        {
        case 0:
            TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.uiInOut( true );
            TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.uiInOut( true );
            setSubStep( 1 );
            break;
        case 1:
            if( TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isAnimEnd() )
            {
                setMainStep( (int)STEP.BONUS );
            }
            break;
        }
    }

    private void stepBonus()
    {
        switch( getSubStep() )
        {
        case 0:
            // When isValid is false, the bonus window is never opened and the flow goes straight
            // to the Arthur step.
            if( m_bonus_wnd.isValid() )
            {
                m_bonus_wnd.Open();
                setSubStep( 1 );
            } else {
                setMainStep( (int)STEP.ARTHUR );
            }
            break;
        case 1:
            // Both the closed flag and the inactive GameObject are required, so the flow waits for
            // the close animation to finish as well.
            if( !m_bonus_wnd.isOpen &&
                m_bonus_wnd.gameObject.activeSelf == false )
            {
                setSubStep( 2 );
            }
            break;
        case 2:
            setMainStep( (int)STEP.ARTHUR );
            break;
        }
    }

    private void stepArthur()
    {
        switch( getSubStep() )
        {
        case 0:
            TSingleton<ScreenEffectMgr>.Instance.wall();
            setSubStep( 1 );
            break;
        // Until the direction ends, updateDirection advances it once per frame; once it has ended,
        // the next button and touch screen are shown and the wall is cleared.
        case 1:
            if( TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isDirectionEnd() )
            {
                // 『次へ』ボタン表示
                TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut( true );
                // 画面タッチ
                TSingleton<ScreenEffectMgr>.Instance.clearWall();
                UIMgr.create2DAsync( "Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (result_obj) => {
                    // The async creation callback can get null, and then the touch screen is just
                    // not shown.
                    if( result_obj == null ) {
                        return;
                    }
                    var tchs = result_obj.GetComponent<ui.common.TouchScreen>();
                    tchs.is_disp_off_child_when_hidden = true;
                    tchs.show();
                }, this );
                // This switch has no case for sub-step 2, so the step waits here until the
                // sub-step is set to 3.
                setSubStep( 2 );
            } else {
                TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.updateDirection();
            }
            break;
        // The wall is put back up and every panel slides out; the Arthur panel's animation then
        // decides when the unlock step begins.
        case 3:
            TSingleton<ScreenEffectMgr>.Instance.wall();
            TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.uiInOut( false );
            TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.uiInOut( false );
            TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut( false );
            setSubStep( 4 );
            break;
        case 4:
            if( TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isAnimEnd() )
            {
                setMainStep( (int)STEP.UNLOCK );
            }
            break;
        }
    }

    private void stepUnlock()
    {
        switch( getSubStep() )
        {
        case 0:
            // m_unlock_index walks through info_list one notice at a time; an empty list goes
            // straight to END.
            if( m_unlock_index >= m_res_data.unlock.info_list.Count ) {
                setMainStep( (int)STEP.END );
            } else {
                setSubStep( 1 );
            }
            break;
        case 1:
            // A new notice is set up only once the shared window is inactive again, so the notices
            // never overlap.
            if( m_unlock_wnd != null && !m_unlock_wnd.gameObject.activeSelf )
            {
                ResultMgr.ResultData.UNLOCK.INFO info = m_res_data.unlock.info_list[m_unlock_index];
                switch(info.type )
                {
                case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
                    // BATTLE and TEAMBATTLE_STORY use the same title string; other types leave the
                    // title text unchanged.
                    m_unlock_wnd.SetTitleText( StrTable.format( StrTable.MAIN_ID.RESULT, 1, 3 ) );
                    break;
                case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
                    m_unlock_wnd.SetTitleText( StrTable.format( StrTable.MAIN_ID.RESULT, 1, 1 ) );
                    break;
                case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
                    m_unlock_wnd.SetTitleText( StrTable.format( StrTable.MAIN_ID.RESULT, 1, 3 ) );
                    break;
                }
                m_unlock_wnd.SetBodyText( info.msg );
                m_unlock_wnd.SetCenterButtonText( StrTable.getString( StrTable.MAIN_ID.RESULT, 1, 0 ) );
                // The handler is removed before it is added on each notice, so only one stays on
                // the shared window.
                m_unlock_wnd.OnCenterButtonFunc -= OnUnlockGo;
                m_unlock_wnd.OnCenterButtonFunc += OnUnlockGo;

                TSingleton<ScreenEffectMgr>.Instance.clearWall();
                m_unlock_wnd.Open();
                setSubStep( 2 );
            }
            break;
        case 2:
            // After the window closes, the index moves on and sub-step 0 checks again whether any
            // notices remain.
            if( !m_unlock_wnd.isOpen )
            {
                m_unlock_index++;
                setSubStep( 0 );
            }
            break;
        }
    }
    
    private void stepEnd()
    {
        switch( getSubStep() )
        {
        case 0:
            // Moving to sub-step 1, which has no case, makes backStoryScene run only once.
            TSingleton<StoryMgr>.Instance.backStoryScene();
            setSubStep( 1 );
            break;
        }
    }
}
