/*
 * Runs the team-race result screen as a small state machine stepped each frame: it plays the race
 * result panel's in-animation and direction, waits for the player to go on, shows the member
 * window, and then sends the player home.
 */
using UnityEngine;
using ui.common;

public class TeamRaceResultFunction : ResultFunctionBase
{
	/// <summary>
	/// Main steps run in declaration order; numbering starts at 1.
	/// </summary>
	private enum STEP
	{
		START = 1,
		RESULT,
		FRIEND,
		END
	}

	private ResultMgr.TeamRaceResultData m_res_data;
	private ui.result.TeamBattleMemberWindow m_member_wnd;

	protected override bool _initialize()
	{
		ResultMgr.ResultData resData = TSingleton<ResultMgr>.Instance.res_data;
		if( resData == null ) {
			return false;
		}

		m_res_data = resData as ResultMgr.TeamRaceResultData;
		TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.initialize( m_res_data );

		// This load is not awaited, so stepFriend stays at sub-step 0 until the member window has
		// arrived.
		UIMgr.create2DAsync(
			"Result_Window01",
			Global.ANCHOR.C,
			Global.LAYER.N,
			( GameObject a ) => {
				if( a == null ) {
					return;
				}

				m_member_wnd = a.GetComponent<ui.result.TeamBattleMemberWindow>();
			}
		);
		
		// 全帯同ボーナスはチャレンジ側にあるのでスキップ
		m_bonus_wnd.gameObject.SetActive( false );
		m_unlock_wnd.gameObject.SetActive( false );

		if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null ) {
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title_module.SetTitle( menu.Title.ExplorePreparation_Result, true );
		}
		
		return true;
	}

	public override void release()
	{
		if( m_member_wnd != null ) {
			GameObject.Destroy( m_member_wnd.gameObject );
			m_member_wnd = null;
		}

		base.release();
	}

	protected override bool _run()
	{
		return true;
	}

	public override void startAnim()
	{
		base.startAnim();
		setMainStep( ( int )STEP.START );
	}

	protected override void _update()
	{
		switch( ( STEP )getMainStep() ) {
		case STEP.START:    stepStart();    break;
		case STEP.RESULT:   stepResult();   break;
		case STEP.FRIEND:   stepFriend();   break;
		case STEP.END:      stepEnd();      break;
		}
	}

	//----------------------------------------------
	// Step :
	//--------------------------------
	private void stepStart()
	{
		switch( getSubStep() ) {
		case 0: // アニメーション開始
			TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.uiInOut( true );
			setSubStep( 1 );
			break;
			
		case 1: // アニメーション終了待ち
			if( TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.isAnimEnd() ) {
				setMainStep( ( int )STEP.RESULT );
			}
			break;
		}
	}

	private void stepResult()
	{
		switch( getSubStep() ) {
		case 0:	// OPEN_WAIT
			TSingleton<ScreenEffectMgr>.Instance.wall();
			setSubStep( 1 );
			break;
			
		case 1: // ディレクション演出
			if( TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.isDirectionEnd() ) {
				TMonoBehaviourSingleton<ui.result.NextBtn>.I.uiInOut( true );
				TSingleton<ScreenEffectMgr>.Instance.clearWall();

				// The touch screen is created here, after the direction ends, and is not kept in a
				// field.
				UIMgr.create2DAsync(
					"Cmn_TouchScreen",
					Global.ANCHOR.RB,
					Global.LAYER.N,
					( GameObject a ) => {
						if( a == null ) {
							return;
						}

						TouchScreen touch_screen = a.GetComponent<TouchScreen>();
						touch_screen.isLoopEffect = true;
						touch_screen.show();
					},
					this
				);

				setSubStep( 2 );
			} else {
				TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.updateDirection();
			}
			break;

		// No step in this class sets sub-step 3; this case runs when sub-step 3 is set from
		// outside these methods. It slides the panels out and waits in sub-step 4.
		case 3:
			TSingleton<ScreenEffectMgr>.Instance.wall();
			TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.uiInOut( false );
			TMonoBehaviourSingleton<ui.result.NextBtn>.I.uiInOut( false );
			setSubStep( 4 );
			break;

		case 4: // CLOSE_WAIT
			if( TMonoBehaviourSingleton<ui.result.TeamRaceResultSet>.I.isAnimEnd() ) {
				setMainStep( ( int )STEP.FRIEND );
			}
			break;
		}
	}	

	private void stepFriend()
	{
		switch( getSubStep() ) {
		case 0:
			if( m_member_wnd != null ) {

				TSingleton<ScreenEffectMgr>.Instance.clearWall();
				m_member_wnd.Open();
				setSubStep( 1 );
			}
			break;

		case 1:

			// Move on once the member window reports it is closed.
			if (!m_member_wnd.isOpen)
			{ 
				setSubStep(2);
			}
			break;
		case 2:
			setMainStep( ( int )STEP.END );
			break;
		}
	}

	private void stepEnd()
	{
		switch( getSubStep() ) {
		case 0:
			// Sub-step 1 has no case, so the home scene is requested once.
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_HOME );
			setSubStep( 1 );
			break;
		}
	}
}
