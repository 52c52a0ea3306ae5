/*
 * Runs the team-battle result screen as a state machine that advances once per frame. _initialize
 * loads its windows asynchronously and primes the singleton result panels with the result data,
 * and startAnim starts the stepping. Each _update call dispatches on the main step. Each step
 * method advances its own sub-step and moves to the next main step in enum order once its window
 * closes, its direction ends or it has nothing to show. Several steps rest on a sub-step that has
 * no case until something outside moves them: onNext sets sub-step 5, and dialog, window and
 * fusion callbacks set sub-step 2. The run ends by choosing the next scene.
 */
using System;
using UnityEngine;
using ui.result;
using ui.common;

public class TeamBattleResultFunction : ResultFunctionBase
{
	/// <summary>
	/// Main steps run in declaration order, and each step method hands off to the next value.
	/// Numbering starts at 1, so a main step of 0 matches no case in _update.
	/// </summary>
	private enum STEP
	{
		LOADING_WAIT = 1,
		START,
		BONUS,
		CHALLENGE_CLEAR,
		MESSAGE,
		STAGE_BONUS,
		ARTHUR,
		FAME_BONUS,
		EX_BONUS,
		AUTO_FUSION,
		FRIEND,
		UNLOCK,
		POPUP,
		END
	}

	private ResultMgr.TeamBattleResultData m_res_data;
	private TeamBattleMemberWindow m_member_wnd;
	private TouchScreen m_touch_screen;
	private StageRewardWindow m_stage_reward_wnd;
	private ui.cmn.CmnChallengeClearWindow m_challenge_clear_wnd;
	private ChallengeResultWindow m_challenge_wnd;
	/// <summary>
	/// Each counted async load raises this before it starts, and its callback lowers it even when
	/// the load returns null. stepLoadingWait therefore moves on once every counted load has
	/// finished, whether or not it succeeded.
	/// </summary>
	private int m_load_item_count;
	/// <summary>
	/// Index of the next challenge reward to show. stepChallengeClear advances it once per opened
	/// window.
	/// </summary>
	private int m_current_challenge_idx;

	/// <summary>
	/// Destroys every window this class created that is still alive and nulls its field, then lets
	/// the base class release the rest.
	/// </summary>
	public override void release()
	{
		if( m_member_wnd != null )
		{
			GameObject.Destroy( m_member_wnd.gameObject );
			m_member_wnd = null;
		}

		if( m_touch_screen != null )
		{
			GameObject.Destroy( m_touch_screen.gameObject );
			m_touch_screen = null;
		}

		if( m_stage_reward_wnd != null )
		{
			GameObject.Destroy( m_stage_reward_wnd.gameObject );
			m_stage_reward_wnd = null;
		}

		if( m_challenge_clear_wnd != null )
		{
			GameObject.Destroy( m_challenge_clear_wnd.gameObject );
			m_challenge_clear_wnd = null;
		}

		if( m_challenge_wnd != null )
		{
			GameObject.Destroy( m_challenge_wnd.gameObject );
			m_challenge_wnd = null;
		}

		base.release();
	}

	/// <summary>
	/// Returns false when ResultMgr has no result data. Otherwise it starts the window loads and
	/// initialises the result panels right away, without waiting for the loads to finish.
	/// </summary>
	protected override bool _initialize()
	{
		ResultMgr.ResultData resData = TSingleton<ResultMgr>.Instance.res_data;
		if( resData == null ) {
			return false;
		}

		m_res_data = resData as ResultMgr.TeamBattleResultData;

		m_load_item_count++;
		UIMgr.create2DAsync(
			"Result_Window01",
			Global.ANCHOR.C,
			Global.LAYER.N,
			( GameObject a ) => {
				m_load_item_count--;
				if( a == null ) {
					return;
				}

				m_member_wnd = a.GetComponent<TeamBattleMemberWindow>();
			}
		);

		m_load_item_count++;
		UIMgr.create2DAsync(
			"Cmn_TouchScreen",
			Global.ANCHOR.RB,
			Global.LAYER.N_FX_TOP,
			(GameObject a) =>
			{
				m_load_item_count--;
				if (a == null)
				{
					return;
				}

				m_touch_screen = a.GetComponent<TouchScreen>();
			});

		// The stage bonus window is only loaded when attack rewards exist, which matches the
		// branch stepStageBonus takes for the same condition.
		if( m_res_data.stage != null && m_res_data.stage.quest_reward.attack_rewards != null ) {
			m_load_item_count++;
			UIMgr.create2DAsync(
				"Result_StageBonusWindow",
				Global.ANCHOR.C,
				Global.LAYER.N,
				( GameObject a ) => {
					m_load_item_count--;
					if( a == null ) {
						return;
					}

					m_stage_reward_wnd = a.GetComponent<StageRewardWindow>();
					// The window is initialised and then hidden, so it stays invisible until
					// stepStageBonus opens it.
					m_stage_reward_wnd.Initialize();
					m_stage_reward_wnd.gameObject.SetActive(false);
				}
			);
		}

		// チャレンジ
		m_load_item_count++;
		UIMgr.create2DAsync(
			"Cmn_WindowChallenge",
			Global.ANCHOR.C,
			Global.LAYER.N,
			( GameObject go ) => {
				m_load_item_count--;
				if( go == null ) {
					return;
				}
				
				m_challenge_clear_wnd = go.GetComponent<ui.cmn.CmnChallengeClearWindow>();
				m_challenge_clear_wnd.Initialize();
				m_challenge_clear_wnd.gameObject.SetActive( false );
			}
		);

		// This load does not touch m_load_item_count, so loading can finish before this window
		// exists. openChallengeResult handles that by returning early while the field is null.
		UIMgr.create2DAsync( "Result_ChallengeChk", Global.ANCHOR.C, Global.LAYER.N, ( GameObject go ) => {
			if( go == null ) {
				return;
			}
			
			go.SetActive( false );
			m_challenge_wnd = go.GetComponent<ChallengeResultWindow>();
			// While the challenge result window is up, the touch screen is hidden; closing the
			// window brings it back.
			m_challenge_wnd.preCloseCallback += () => m_touch_screen.show();
			m_challenge_wnd.preOpenCallback += () => m_touch_screen.close();
		}, this);


		// UI要素初期化
		TMonoBehaviourSingleton<ChallengeResultBtn>.I.click_callback += openChallengeResult;
		TMonoBehaviourSingleton<ClearInfoSet>.I.initialize( m_res_data );
		m_bonus_wnd.Initialize();
		m_bonus_wnd.setReward( m_res_data );
		m_bonus_wnd.gameObject.SetActive( false );
		TMonoBehaviourSingleton<ArthurResultSet>.I.initialize( m_res_data );
		TMonoBehaviourSingleton<FameResultSet>.I.initialize( m_res_data );
		TMonoBehaviourSingleton<ExBonusResultSet>.I.initialize( m_res_data );
		if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null ) {
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title_module.SetTitle( menu.Title.ExplorePreparation_Result, true );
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
		// Start the state machine at the loading wait, so no step runs before the counted windows
		// have arrived.
		setMainStep( ( int )STEP.LOADING_WAIT );
	}

	protected override void _update()
	{
		switch( ( STEP )getMainStep() ) {
		case STEP.LOADING_WAIT: stepLoadingWait(); break;
		case STEP.START:		stepStart();		break;
		case STEP.BONUS:        stepBonus();        break;
		case STEP.CHALLENGE_CLEAR:stepChallengeClear();break;
		case STEP.MESSAGE:      stepMessage();		break;
		case STEP.STAGE_BONUS:  stepStageBonus();	break;
		case STEP.ARTHUR:       stepArthur();       break;
		case STEP.FAME_BONUS:   stepFameBonus();   	break;
		case STEP.EX_BONUS:     stepExBonus();      break;
		case STEP.AUTO_FUSION:  stepAutoFusion();   break;
		case STEP.FRIEND:       stepFriend();       break;
		case STEP.UNLOCK:       stepUnlock();       break;
		case STEP.POPUP:		stepPopUp();		break;
		case STEP.END:          stepEnd();          break;
		}
	}


	//----------------------------------------------
	// Step :
	//--------------------------------
	private void stepLoadingWait()
	{
		switch( getSubStep() ) {
		case 0:
			// Stay here each frame while any counted load is still pending.
			if( 0 < m_load_item_count ) {
				break;
			}
			
			setSubStep( 1 );
			setMainStep( ( int )STEP.START );
			break;
		}
	}

	private void stepStart()
	{
		switch( getSubStep() ) {
		case 0: // アニメーション開始
			TMonoBehaviourSingleton<ClearInfoSet>.I.uiInOut( true );
			TMonoBehaviourSingleton<ArthurResultSet>.I.uiInOut( true );
			setSubStep( 1 );
			break;
			
		case 1: // アニメーション終了待ち
			// Only ArthurResultSet's animation is polled; the ClearInfoSet in-animation started
			// alongside it is not waited on.
			if( TMonoBehaviourSingleton<ArthurResultSet>.I.isAnimEnd() ) {
				setMainStep( ( int )STEP.BONUS );
			}
			break;
		}
	}

	private void stepBonus()
	{
		switch( getSubStep() ) {
		case 0: // OPEN_WAIT
			// Opens only if the bonus window reports valid content; otherwise the step skips
			// directly to the challenge rewards.
			if( m_bonus_wnd.isValid() ) {
				m_bonus_wnd.Open();
				setSubStep( 1 );
			}
			else {
				setMainStep( ( int )STEP.CHALLENGE_CLEAR );
			}
			break;

		case 1: // CLOSE_WAIT
			// The window counts as closed only when it is both not open and inactive.
			if( !m_bonus_wnd.isOpen
			&&  !m_bonus_wnd.gameObject.activeSelf ) {
				setSubStep( 2 );
			}
			break;

		case 2: // END_WAIT
			setMainStep( ( int )STEP.CHALLENGE_CLEAR );
			break;
		}
	}
	
	private void stepChallengeClear()
	{
		switch( getSubStep() ) {
		
		case 0: // OPEN_WAIT
		{
			// If the challenge window failed to load, the step stays at this sub-step.
			if( m_challenge_clear_wnd == null ) {
				break;
			}
			if( m_res_data.challenge != null && m_res_data.challenge.rewards != null ) {
				var rewards = m_res_data.challenge.rewards;
				var oldtime = Time.realtimeSinceStartup;
				// The rewards are shown one window at a time. With 2 rewards, the passes go: index
				// 0 opens, close; index 1 opens, close; then index 2 fails the bounds check and
				// the step moves to sub-step 2. setReward is called on that final pass as well,
				// with the index equal to the length.
				m_challenge_clear_wnd.setReward( m_res_data, m_current_challenge_idx );
				if( m_current_challenge_idx < rewards.Length )
				{
					++m_current_challenge_idx;
					// An invalid reward still moves to sub-step 1. Because the window was
					// deactivated at load, that close check passes on the next frame and the loop
					// moves on.
					if( m_challenge_clear_wnd.isValid() )
					{
						var newtime = Time.realtimeSinceStartup;
						Debug.Log( "ChallengeClearWindow open Time : " + ( newtime - oldtime ) );
						m_challenge_clear_wnd.Open();
					}
					setSubStep( 1 );
					break;
				}
			}
			setSubStep( 2 );
			break;
		}

		case 1: // CLOSE_WAIT
			if( m_challenge_clear_wnd == null ) {
				break;
			}
			if( !m_challenge_clear_wnd.isOpen
			&&  !m_challenge_clear_wnd.gameObject.activeSelf
			)
			{
				// Return to sub-step 0 to show the next reward.
				setSubStep( 0 );
			}
			break;

		case 2: // END_WAIT
			setMainStep( ( int )STEP.MESSAGE );
			break;
		}
	}

	private void stepMessage()
	{
		switch( getSubStep() ) {
		case 0: // OPEN_WAIT
			if( m_res_data.message != null && m_res_data.message.Length > 0 ){
				// The dialog's close callback moves to sub-step 2, and sub-step 1 simply idles
				// until it does.
				TSingleton<DialogMgr>.Instance.openErrorDialog( m_res_data.message,
					( GameObject a ) => {
						TSingleton<DialogMgr>.Instance.onErrorDialogClose( a );
						setSubStep( 2 );
					}, null );
				setSubStep( 1 );
				break;
			}
	
			// メッセージが空の場合、そのまま次へ
			setSubStep( 2 );
			break;

		case 1: // CLOSE_WAIT
			break;
			
		case 2: // END_WAIT
			setMainStep( ( int )STEP.STAGE_BONUS );
			break;
		}
	}
	
	private void stepStageBonus()
	{
		switch( getSubStep() ) {
		case 0: // OPEN_WAIT
			if( m_res_data.stage != null ) {
				// Sub-step 1 is set before the window or dialog is opened, so a completion
				// callback that sets sub-step 2 is not overwritten afterwards.
				setSubStep( 1 );

				if( m_res_data.stage.quest_reward.attack_rewards != null ) {
					if( m_stage_reward_wnd != null ) {
						// The close-animation handler is added with +=, and this branch runs once
						// per result.
						m_stage_reward_wnd.endedCloseAnimationFunc += () => setSubStep( 2 );
						m_stage_reward_wnd.OpenAndSetInfo();
					} else {
						setSubStep(2);
					}
				} else {
					// When there are no attack rewards, a one-button dialog shows the quest's
					// get_point instead. Closing it moves the step to sub-step 2.
					TSingleton<DialogMgr>.Instance.openOneBtnDialog(
						StrTable.format(StrTable.MAIN_ID.RESULT, 110, 0),
						StrTable.format(StrTable.MAIN_ID.RESULT, 110, 1, m_res_data.stage.quest_reward.get_point),
						StrTable.format(StrTable.MAIN_ID.COMMON, 0, 2),
						null,
						null,
						() => setSubStep(2),
						null,
						Global.LAYER.N
					);
				}
			}
			else {
				setMainStep( ( int )STEP.ARTHUR );
			}
			break;

		case 1: // CLOSE_WAIT
			break;
			
		case 2: // END_WAIT
			setMainStep( ( int )STEP.ARTHUR );
			break;
		}
	}
	
	private void stepArthur()
	{
		// Resets the title on every frame this step runs.
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title_module.SetTitle( menu.Title.ExplorePreparation_Result );
		
		switch( getSubStep() ) {
		case 0:	// OPEN_WAIT
			TSingleton<ScreenEffectMgr>.Instance.wall();
			setSubStep( 1 );
			break;
			
		case 1: // ディレクション演出
			{
				// Drives the direction one update per frame until ArthurResultSet reports it has
				// ended.
				if( TMonoBehaviourSingleton<ArthurResultSet>.I.isDirectionEnd() )
				{
					// Waits until the touch screen has loaded before revealing the Next button.
					if( m_touch_screen == null ) {
						break;
					}

					TSingleton<ScreenEffectMgr>.Instance.clearWall();
					TMonoBehaviourSingleton<NextBtn>.I.uiInOut( true );
					m_touch_screen.isEffect = false;
					m_touch_screen.show();
					// The challenge button only appears when the result carries challenge data.
					TMonoBehaviourSingleton<ChallengeResultBtn>.I.uiInOut(m_res_data.challenge != null);
					// Sub-step 2 has no case, so the step rests here until onNext sets sub-step 5.
					setSubStep( 2 );
				}
				else {
					TMonoBehaviourSingleton<ArthurResultSet>.I.updateDirection();
				}
			}
			break;

		case 4: // CLOSE_WAIT
			if( TMonoBehaviourSingleton<ArthurResultSet>.I.isAnimEnd() ) {
				setMainStep( ( int )STEP.FAME_BONUS );
			}
			break;
			
		case 5:
			// Reached through onNext. Puts the wall back up and slides every panel out, then waits
			// in sub-step 4 for the out-animation to end.
			TSingleton<ScreenEffectMgr>.Instance.wall();
			m_touch_screen.close();
			TMonoBehaviourSingleton<ChallengeResultBtn>.I.uiInOut(false);
			TMonoBehaviourSingleton<ClearInfoSet>.I.uiInOut(false);
			TMonoBehaviourSingleton<ArthurResultSet>.I.uiInOut( false );
			TMonoBehaviourSingleton<NextBtn>.I.uiInOut( false );
			setSubStep( 4 );
			break;
		}
	}

	private void stepFameBonus()
	{
		switch( getSubStep() ) {
		case 0: // OPEN_WAIT
			// ボーナス情報があるなら出現
			if( TMonoBehaviourSingleton<FameResultSet>.I.isExistsBonus() ) {
				// When a bonus exists but FameResultSet is not yet initialised, the step retries
				// on every frame. When no bonus exists, the wall put up in stepArthur stays until
				// a later step clears it.
				if( TMonoBehaviourSingleton<FameResultSet>.I.isInitialized() ) {
					TSingleton<ScreenEffectMgr>.Instance.clearWall();
					TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title_module.SetTitle( menu.Title.TeamBtFameBonus );
					TMonoBehaviourSingleton<FameResultSet>.I.open();
					setSubStep( 1 );
				}
			}
			else {
				setMainStep( ( int )STEP.EX_BONUS );
			}
			break;
			
		case 1: // ディレクション演出
			{
				if( TMonoBehaviourSingleton<FameResultSet>.I.isDirectionEnd() )
				{
					TMonoBehaviourSingleton<NextBtn>.I.uiInOut( true );
					m_touch_screen.isEffect = false;
					m_touch_screen.show();
					// Sub-step 2 has no case; onNext moves the step to 5 to close the bonus panel.
					setSubStep( 2 );
				}
			}
			break;
			
		case 5:
			m_touch_screen.close();
			TMonoBehaviourSingleton<FameResultSet>.I.close();
			TMonoBehaviourSingleton<NextBtn>.I.uiInOut( false );
			setMainStep( ( int )STEP.EX_BONUS );
			break;
		}
	}

	private void stepExBonus()
	{
		switch( getSubStep() ) {
		case 0: // OPEN_WAIT
			// Only host_rewards decides whether the EX bonus is shown; an empty array skips it
			// like null does.
			if( m_res_data.ex_bonus.host_rewards != null
			&&  m_res_data.ex_bonus.host_rewards.Length > 0 ) {
				// タイトルを変更
				if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null ) {
					TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title_module.SetTitle( menu.Title.TeamBtExBonus, true );
				}

				TSingleton<ScreenEffectMgr>.Instance.clearWall();
				TMonoBehaviourSingleton<ExBonusResultSet>.I.open();
				setSubStep( 1 );
			}
			else {
				setMainStep( ( int )STEP.AUTO_FUSION );
			}
			break;
			
		case 1: // ディレクション演出
			if( TMonoBehaviourSingleton<ExBonusResultSet>.I.IsPlayEffectEnd() ) {
				setSubStep( 2 );
			}
			break;
			
		case 2:
			TMonoBehaviourSingleton<NextBtn>.I.uiInOut( true );
			m_touch_screen.isEffect = false;
			m_touch_screen.show();
			// Sub-step 3 has no case; the step waits for onNext to set sub-step 5.
			setSubStep( 3 );
			break;
			
		case 5:
			m_touch_screen.close();
			TMonoBehaviourSingleton<ExBonusResultSet>.I.close();
			setMainStep( ( int )STEP.AUTO_FUSION );
			break;
		}
	}

	private void stepAutoFusion()
	{
		switch (getSubStep())
		{
		case 0:
			TSingleton<ScreenEffectMgr>.Instance.clearWall();
			AutoFusionResultExecutor executor = new AutoFusionResultExecutor();
			// The completion callback may run during this call. The check below only sets sub-step
			// 1 if it is still 0, so a synchronous finish that set sub-step 2 is kept.
			executor.execAutoFusionResult(
				m_res_data.auto_fusion.auto_fusion_results,
				m_res_data.auto_loveup.auto_loveup_results,
				true,
				() => { setSubStep(2); });

			if (getSubStep() == 0)
			{
				setSubStep(1);
			}
			break;
		case 1:
			// 演出によるウェイト
			break;
		case 2: // 固有演出が無く次へ
			setMainStep((int)STEP.FRIEND);
			break;
		}
	}

	private void stepFriend()
	{
		switch( getSubStep() ) {
		case 0:
			if( m_member_wnd != null ) {
				// When isAllSelf is set, the member window is skipped. A null window keeps the
				// step waiting here.
				if( m_member_wnd.isAllSelf ) {
					setSubStep(2);
					break;
				}

				TSingleton<ScreenEffectMgr>.Instance.clearWall();
				m_member_wnd.Open();
				setSubStep( 1 );
			}
			break;

		case 1 :
			// Move on once the member window reports it is closed.
			if (!m_member_wnd.isOpen)
			{ 
				setSubStep(2);
			}
			break;

		case 2:
			setMainStep( ( int )STEP.UNLOCK );
			break;
		}
	}

	private void stepUnlock()
	{
		switch( getSubStep() ) {
		case 0:
			// Runs once per entry in unlock.info_list, using m_unlock_index as the cursor. An
			// empty list goes straight to the popups.
			if(m_unlock_index >= m_res_data.unlock.info_list.Count ) {
				setMainStep( ( int )STEP.POPUP );
			}
			else {
				setSubStep( 1 );
			}
			break;

		case 1:
			// Waits until the unlock window is inactive before filling it for the next entry.
			if( m_unlock_wnd != null && !m_unlock_wnd.gameObject.activeSelf ){
				ResultMgr.ResultData.UNLOCK.INFO info = m_res_data.unlock.info_list[m_unlock_index];
				
				switch( info.type ) {
				// BATTLE and TEAMBATTLE_STORY use the same title string.
				case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
					m_unlock_wnd.SetTitleText( StrTable.format( StrTable.MAIN_ID.RESULT, 1, 3 ) );
					break;

				case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
					m_unlock_wnd.SetTitleText( StrTable.format( StrTable.MAIN_ID.RESULT, 1, 1 ) );
					break;
				case ResultMgr.ResultData.UNLOCK.TYPE.TEAMBATTLE_STORY:
					m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3));
					break;
				}

				m_unlock_wnd.SetBodyText( info.msg );
				m_unlock_wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.RESULT, 1, 0));
				// Removing the handler before adding it keeps exactly one subscription, even
				// though this runs once per unlock entry.
				m_unlock_wnd.OnCenterButtonFunc -= OnUnlockGo;
				m_unlock_wnd.OnCenterButtonFunc += OnUnlockGo;
				TSingleton<ScreenEffectMgr>.Instance.clearWall();
				m_unlock_wnd.Open();
				setSubStep( 2 );
			}
			break;

		case 2:
			if( !m_unlock_wnd.isOpen ) {
				// Advance to the next entry and go back to sub-step 0, which either shows it or
				// ends the loop.
				m_unlock_index++;
				setSubStep( 0 );
			}
			break;
		}
	}

	private void stepPopUp()
	{
		// Opens the queued popups one at a time, skipping frames while a popup is covering the
		// screen, and moves to END once the count reaches zero.
		if( ServiceLocator<PopupMgr>.Instance.popupnum > 0 ) {
			if( ServiceLocator<PopupMgr>.Instance.covering )
			{
				return;
			}
			ServiceLocator<PopupMgr>.Instance.OpenPopUpWindow();
			return;
		}
		else {
			setMainStep((int)STEP.END);
		}
	}

	private void stepEnd()
	{
		switch( getSubStep() ) {
		case 0:
			// With transition info present, the user info is handed to GameMgr and the battle
			// scene changes directly; otherwise the next scene is set to home.
			if( m_res_data.scene_transition.info != null ) {
				var next = m_res_data.scene_transition.info;
				TSingleton<GameMgr>.Instance.setUserInfo( ref m_res_data.scene_transition.user_info );
				TSingleton<GameMgr>.Instance.ChangeBattleScene( next, false );
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_HOME );
			}
			// Sub-step 1 has no case, so the scene change is only requested once.
			setSubStep( 1 );
			break;
		}
	}

	//----------------------------------------------
	// Callback :
	//--------------------------------
	public override void onNext()
	{
		base.onNext();
		// Sub-step 5 is handled only by stepArthur, stepFameBonus and stepExBonus, where it closes
		// the current panel; in other steps it matches no case.
		setSubStep( 5 );
	}

	/// <summary>
	/// Subscribed to the challenge button's click in _initialize. Reads the challenge data from
	/// ResultMgr directly and does nothing if the data, its results or the window are missing.
	/// </summary>
	private void openChallengeResult()
	{
		ResultMgr.ResultData.CHALLENGE challenge = TSingleton<ResultMgr>.Instance.res_data.challenge;
		if( challenge == null ) {
			return;
		}

		var results = challenge.results;
		if( results == null ) {
			return;
		}

		if( m_challenge_wnd == null ) {
			return;
		}
		
		m_challenge_wnd.Open();
		m_challenge_wnd.setResult( results );
	}
}
