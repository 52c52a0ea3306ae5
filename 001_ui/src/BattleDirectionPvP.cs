/*
 * Turns battle result commands into scripted PvP presentations and moves the battle step forward
 * as each presentation ends. execActionDirect takes ResultCmdGroup entries off the front of its
 * list and applies commands that need no script at once. It stops after starting a Scriptor that
 * has to finish first. That Scriptor's end callback, cbActionDirectEnd, tries queued actions, then
 * postponed actions, then an extension NPC event, and only then lets _cbActionDirectEnd advance
 * m_step. Skill scripts call back through signals such as ExecResultCmd, and battleStart clears
 * the shared lists and counters before a battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.battle;
using proto;
using battle;

//------------------------------------
//戦闘演出( PvP用　DP中に書かれているデータを演出に変換するモノ )

public class BattleDirectionPvP : BattleDirectionBase
{
	//----- field -----
	protected bool m_is_build;
	/// <summary>
	/// Set to true, together with m_is_build, when notifyBattleStartEnd begins the start
	/// presentation.
	/// </summary>
	protected bool m_is_init;
	// A cut-in is being shown.
	protected bool m_is_cutin;
	/// <summary>
	/// Number of pre-registered model actions still playing. notifySignalPlayPreRegistAction adds
	/// one, cbModelActionDirectEnd takes one away and battleStart resets it to 0. isAction reports
	/// busy while it is above 0.
	/// </summary>
	private int m_action_num;

	//----- method -----
	public BattleDirectionPvP() { }

	//固定値------------------------------------
	//文字色
	protected static readonly string PLAYER_TARGET_FONT_COLOR
												= "[f83b49]";
	/// <summary>
	/// Both colour constants are opening tags. getTargetName and getSkillTargetName put one before
	/// the text and close it with "[-]", using the player tag for user-side names and this one for
	/// enemy-side names.
	/// </summary>
	protected static readonly string ENEMY_TARGET_FONT_COLOR
												= "[00ffff]";

	//data path系
	protected static readonly string DIRECT_3D_HEAD_PATH
												= "script/battle/3d/";
	protected static readonly string DIRECT_POP_DAMAGE_FILE_PATH
												= "pop_damage";
	protected static readonly string DIRECT_POP_HEAL_FILE_PATH
												= "pop_heal";
	/// <summary>
	/// Loaded in place of the player burst entry script when a USER_BURST_GAUGE_STATE_CHANGE to
	/// BURST belongs to a non-user member.
	/// </summary>
	protected static readonly string DIRECT_ENEMY_ARTHUR_BURST_ENTRY_FILE_PATH
												= "enemy_arthur_burst_entry";
	/// <summary>
	/// Same swap as the entry script, for a change to BREAK owned by a non-user member.
	/// </summary>
	protected static readonly string DIRECT_ENEMY_ARTHUR_BURST_BREAK_FILE_PATH
												= "enemy_arthur_burst_break";

	///< プレイヤー名
	protected static readonly string DIRECT_PLAYER_NAME
												= "player_name";
	///< プレイヤーランク名
	protected static readonly string DIRECT_PLAYER_RANK_NAME
												= "player_rank";
	///< プレイヤーの使用アーサー
	protected static readonly string DIRECT_PLAYER_ARTHUR_NAME
												= "player_arthur";

	///< 自身の対象の名前
	protected static readonly string DIRECT_ENEMY_NAME
												= "enemy_name";
	///< 自身の対象のランク名
	protected static readonly string DIRECT_ENEMY_RANK_NAME
												= "enemy_rank";
	///< 自身の対象の使用アーサー 
	protected static readonly string DIRECT_ENEMY_ARTHUR_NAME
												= "enemy_arthur";

	///< 自身の対象のアイコン
	protected static readonly string DIRECT_ENEMY_ICON_VALUE_NAME
												= "enemy_icon";
	///< 自身の対象のアニメーションアイコン
	protected static readonly string DIRECT_ENEMY_ANIMICON_VALUE_NAME
												= "enemy_animicon";

	/// <summary>
	/// Scriptor variable that carries the owner's battle model. The skill cases set it only when
	/// PvPModelMgr returned a model, so scripts may find it absent.
	/// </summary>
	protected static readonly string DIRECT_MODEL_VALUE_NAME
												= "model";
	/// <summary>
	/// Scriptor variable with the name shown in skill cutins. It holds the logged-in user's name
	/// for user members, getEnemyName for enemy members, and an empty string for any other member
	/// type.
	/// </summary>
	protected static readonly string DIRECT_USER_NAME
												= "user_name";
	//--------------------------------------------


	//----------------------------------------
	//[c]演出用決定関数
	//
	public override bool initialize(BATTLE5_MODE mode)
	{
		// Base setup must succeed first; on failure nothing below runs and the 3D head path is
		// never inserted. After success the path goes to index 0 of m_head_path_list, ahead of
		// every entry already there.
		if( !base.initialize(mode) ){
			return false;
		}

		//original追加
		m_head_path_list.Insert(0, DIRECT_3D_HEAD_PATH);//最優先

		//拡張演出initialize
		if( m_extend_direction != null ){
			// When an extension exists, its own initialize result becomes the result of this
			// method, so a failing extension fails the whole setup.
			return m_extend_direction.initialize();
		}
		// With no extension, base setup alone decides success.
		return true;
	}

	//----------------------------------------
	//[c]PvP用　アクセサ 
	//
	public override GameObject getCameraObj()
	{
		// Both camera accessors return null while no CameraMgr instance exists. The skill cases
		// pass this result straight into a scriptor variable.
		if( TSingleton<CameraMgr>.instance != null ){
			return TSingleton<CameraMgr>.instance.main_camera.camera.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Same lookup as getCameraObj, but returns the Camera component instead of its GameObject.
	/// </summary>
	public override Camera getCamera()
	{
		if( TSingleton<CameraMgr>.instance != null ){
			return TSingleton<CameraMgr>.instance.main_camera.camera;
		}
		return null;
	}

	/// <summary>
	/// Enemy display name from the PvP start data. The CARD_SKILL, SPHR_SKILL, HOLD_SKILL and
	/// BURST_SKILL cases call it for enemy-side owners to fill DIRECT_USER_NAME.
	/// </summary>
	protected virtual string getEnemyName()
	{
		// Read from pvpStartData on each call, so nothing is cached here.
		return TSingleton<PvPMgr>.instance.pvpStartData.enemy_info.name;
	}

	//----------------------------------------
	//[c]戦闘の演出動作中かチェック 
	//
	public override bool isAction()
	{
		// Busy while any pre-registered model action is still counted or a cut-in is flagged;
		// either one alone is enough.
		return ( m_action_num > 0 || m_is_cutin );
	}

	//----------------------------------------
	//[r]戦闘演出終了［コールバック関数］
	//
	public override void cbActionDirectEnd( ScriptorBase end_scriptor )
	{
		// The finished scriptor leaves m_direct_list before any check, so isDirect is asked only
		// about what remains. The fallbacks then run in a fixed order: queued actions, postponed
		// actions, an extension NPC event, and finally _cbActionDirectEnd. The first one that
		// starts something ends this call.
		m_direct_list.Remove( end_scriptor );

		//アクション中の演出だった場合
		if( isDirect() ){
			//   次が残っている場合はすぐさま発動
			return;
		}
		else{
			//   演出予約中の行動があれば演出開始
			if( popActionDirect() ){
				// popActionDirect returned true, so a queued action took over, and step handling
				// waits for that presentation's own end callback.
				return;
			}
			//   演出後に遅延演出予約中の行動があれば演出開始
			if( popPostponeActionDirect() ){
				// Postponed actions are tried only after popActionDirect found nothing to start.
				return;
			}

			//   拡張演出開始チェック
			if( m_extend_direction != null ){
				// The extension may supply an NPC event script between actions. A null result
				// falls through to the end handling below.
				Scriptor scriptor = m_extend_direction.loadNPCEventScriptor();
				if( scriptor != null ){

					//キットのみ
					switch( m_step ){
					// The Input signal is wired only while the step is USER_PHASE_INPUTSTART; in
					// other steps the NPC event gets no input hook.
					case STEP.USER_PHASE_INPUTSTART  ://専用Signal追加
						scriptor.AddSignalFunc( "Input",           notifySignalInput );
						break;
					}

					//共通Variable追加
					scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ) );
					//敵位置
					EnemySet enemyset	= TMonoBehaviourSingleton<EnemySet>.instance;
					// Enemy target positions go into variables named by appending the index, so
					// enemy 0 uses DIRECT_ENEMY_TARGET_POS_VALUE_NAME plus "0". The loop is capped
					// at Const.ENEMY_BATTLE_MAX and stops early when there are fewer enemies; with
					// two enemies only suffixes 0 and 1 are set.
					for( int i=0; i<(int)Const.ENEMY_BATTLE_MAX; i++ ){
						if( i >= enemyset.enemyList.Count ){
							break;
						}
						Enemy enemy		= enemyset.enemyList[i];
						scriptor.setValue( (DIRECT_ENEMY_TARGET_POS_VALUE_NAME+i.ToString("d")), new ScriptorVariableVector3( enemy.getTargetPos() ) );
					}

					//演出リストに突っ込む
					m_direct_list.Add( scriptor );
					// The NPC event ends into _cbActionDirectEnd, not into this method, so its end
					// skips the queue and extension checks above and goes straight to step
					// handling.
					scriptor.start( false, _cbActionDirectEnd );

					// Returning here leaves step handling to the NPC event's end.
					return;
				}
			}
		}

		//演出終了
		_cbActionDirectEnd( end_scriptor );
	}

	/// <summary>
	/// Step handling runs in two passes around the extension notice. The first switch moves the
	/// step forward, and the second acts on the step as it stands after that change. For
	/// TURN_PHASE_START the first pass sets TURN_PHASE, which matches none of the second switch's
	/// cases.
	/// </summary>
	public override void _cbActionDirectEnd( ScriptorBase end_scriptor )
	{
		// Removing again covers calls that come straight from scriptors started with this
		// callback, such as the NPC event; List.Remove on an item already gone just returns false.
		m_direct_list.Remove( end_scriptor );

		switch( m_step ){
		case STEP.TURN_PHASE_START :
			m_step = STEP.TURN_PHASE;
			break;
		// Input begins once the input-start presentation ends, and the wall hiding the background
		// is cleared at the same time.
		case STEP.USER_PHASE_INPUTSTART :
			input();
			TSingleton<ScreenEffectMgr>.instance.clearWall();	//背景を隠す壁を戻す

			break;
		}

		//拡張演出終了
		if( m_extend_direction != null ){
			// The extension is told after the step has moved, so it sees TURN_PHASE instead of
			// TURN_PHASE_START.
			m_extend_direction.cbActionDirectEnd();
		}

		switch( m_step ){
		// When BP is allowed, the charge check takes over and the method returns before
		// base._cbActionDirectEnd. Only when BP is forbidden does the base end processing run for
		// this step.
		case STEP.TURN_PHASE_END :
			//演出後にBP禁止をチェック
			if( !TSingleton<battle.BattleParamMgr>.instance.is_bp_forbidden ){
				//BPチャージ確認を行う
				notifyChargeDirection();
				return;
			}
			break;
		// Every user panel is hidden. The member type is the enum value i steps after USER1: i = 0
		// gives USER1, i = 1 the next value, up to BATTLE5_USER_MAX entries.
		case STEP.USER_PHASE_ATTACK :
			//UI発動
			for( int i=0; i<(int)Const.BATTLE5_USER_MAX; i++ ){
				BATTLE5_MEMBER_TYPE member_type	= (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1+i);
				ArthurPanelBase arthur_panel	= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel(member_type);

				//パネルをオフに
				arthur_panel.setActive(false);
			}
			break;
		// The end of the user phase closes the turn through turnEnd, and the base end processing
		// runs after it.
		case STEP.USER_PHASE_END :
			//戦闘の終了
			turnEnd();
			break;
		}

		//演出終了処理
		base._cbActionDirectEnd( end_scriptor );
	}

	/// <summary>戦闘終了演出開始のお知らせ。</summary>
	protected void cbBattleWinDirectStart()
	{
		//[f40]RetireBtnを確実にOFFにする
		if( TMonoBehaviourSingleton<RetireBtn>.instance != null ){
			// The retire window is closed only when a RetireBtn instance exists, so a battle
			// without one still reaches the base end notice.
			TMonoBehaviourSingleton<RetireBtn>.instance.RetirePvPWindowClose();
		}

		//BattleDirectionBaseの戦闘終了演出に向かう
		base.notifyBattleEnd();
	}

	//ここから演出イベント通知
	//----------------------------------------
	//[g]戦闘開始（お知らせ） 
	//[c]戦闘開始演出開始 、戦闘終了（お知らせ） 
	//
	public override void notifyBattleStartEnd()
	{
		// Base start handling runs before the UI is hidden and the flags are set.
		base.notifyBattleStartEnd();
		showUI( false );

		// Both flags are raised before the script loads, so they are set even when no start script
		// exists.
		m_is_build		= true;
		m_is_init		= true;

		//戦闘演出のロード
		Scriptor scriptor = null;
		// When the start script cannot be loaded, scriptor stays null and the else branch calls
		// cbBattleStartDirectEnd(null) directly, so the battle still starts without the cut-in.
		loadScriptor( out scriptor, DIRECT_START_FILE_PATH, null );

		if( scriptor != null ){
			//戦闘開始カットインプレイヤー情報を収集
			BattleParamMgr bpm		= TSingleton<BattleParamMgr>.instance;
			// Player-side data for the cut-in: the member's arthur type, the user's name, and a
			// rank looked up from bf_pvp_point in the PvP start data.
			MemberData pmd			= bpm.getMemberData( BattleDefs.getPlayerMemberType() );
			UserInfo user_info		= TSingleton<GameMgr>.instance.User;

			//PVPランキング情報
			PvPRankCsvData my_rank_data	= TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint( TSingleton<PvPMgr>.instance.pvpStartData.bf_pvp_point );
			//プレイヤーアーサー
			ARTHUR_TYPE arthur_type			= pmd.arthur.user_data.arthur_type;

			//敵情報
			PvpEnemyInfo enemy_info			= TSingleton<PvPMgr>.instance.pvpStartData.enemy_info;
			// The enemy rank uses the same point-to-rank lookup on the enemy's pvp_point. The
			// enemy arthur is read from the first entry of pvp_enemy_deck only.
			PvPRankCsvData enemy_rank_data	= TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint( enemy_info.pvp_point );
			//敵アーサー
			ARTHUR_TYPE enemy_arthur_type	= (ARTHUR_TYPE)TSingleton<PvPMgr>.instance.pvpStartData.pvp_enemy_deck[0].arthur_type;

			//ベースのセット
			scriptor.setValue( BattleDirectionBase.DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject( m_battle_ui,false ) );
			//プレイヤー
			scriptor.setValue( DIRECT_PLAYER_NAME, new ScriptorVariableString( user_info.name ) );
			// Ranks and arthur types go to the script as ints; names go as strings.
			scriptor.setValue( DIRECT_PLAYER_RANK_NAME, new ScriptorVariableInt( my_rank_data.rank ) );
			scriptor.setValue( DIRECT_PLAYER_ARTHUR_NAME, new ScriptorVariableInt( (int)arthur_type ) );

			//敵
			scriptor.setValue( DIRECT_ENEMY_NAME, new ScriptorVariableString( enemy_info.name ) );
			scriptor.setValue( DIRECT_ENEMY_RANK_NAME, new ScriptorVariableInt( enemy_rank_data.rank ) );
			scriptor.setValue( DIRECT_ENEMY_ARTHUR_NAME, new ScriptorVariableInt( (int)enemy_arthur_type ) );

			//演出リストに突っ込む
			m_direct_list.Add( scriptor );
			// cbBattleStartDirectEnd receives the finished scriptor here, or null from the else
			// branch.
			scriptor.start( false, cbBattleStartDirectEnd );
		}
		else{
			cbBattleStartDirectEnd( null );
		}
	}
	
	///< 戦闘シーン終了。次の処理や演出などを開始する
	public override void notifyBattleEnd()
	{
		// The PvP end notice first makes sure the retire window is closed and only then enters the
		// base end presentation.
		cbBattleWinDirectStart();
	}

	//----------------------------------------
	//[s]カットイン指定シグナル 
	//
	
	///< エネミーUIを表示するシグナル
	public override void notifySignalShowEnemyUI( ScriptorBase scriptor )
	{
		//エネミーを表示にする
		//エネミーUIに対してENHP_IN00を再生
		for( int i=0; i<TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.enemyList.Count; i++ ){
			// Each enemy's model is shown. Its HP set, when present, is activated and its
			// animation is stopped before ENHP_IN00 plays, so any clip already running is halted
			// first.
			ui.battle.Enemy enemy	= TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.enemyList[i];

			//モデル表示
			enemy.gameObject.SetActive( true );

			//エネミーUI表示
			if( enemy.hpset != null ){
				enemy.hpset.gameObject.SetActive( true );
				enemy.hpset.GetComponent<Animation>().Stop();
				enemy.hpset.GetComponent<Animation>().Play( ENHP_IN00_ANIM_NAME );
			}
		}
	}


	//resultcmdデータを見てカットインするタイプ
	//カットインコールバックを待つことが大事
	public void notifySignalExecResultCmd( ScriptorBase scriptor )
	{
		// Script-side inputs: the target index and the result command name are required, while the
		// role index and the hit-fx flag are optional.
		ScriptorVariableInt target_idx_value			= scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_IDX_VALUE_NAME );
		ScriptorVariableString target_resultcmd_value	= scriptor.getValue<ScriptorVariableString>( DIRECT_TARGET_RESULTCMD_VALUE_NAME );
		ScriptorVariableInt target_role_idx_value		= scriptor.getValue<ScriptorVariableInt>( DIRECT_TARGET_ROLE_IDX_VALUE_NAME );

		ScriptorVariableInt is_play_hit_fx_value		= scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME );
		// Any value of 1 or more turns hit effects on, so 2 counts as true; a missing variable or
		// 0 turns them off. This is stored before the validity checks, so it changes even when the
		// call ends in setResultCmdNone.
		m_is_play_hit_fx								= (is_play_hit_fx_value != null && is_play_hit_fx_value.getInt() >= 1 ) ? true : false;
		
		// Without both required variables, the script gets -1 for both the result command index
		// and the target index.
		if( target_idx_value == null
		 || target_resultcmd_value == null
		){
			setResultCmdNone( scriptor );
			return;
		}

		//プラス値
		int target_idx			= target_idx_value.getInt();
		// A negative target index is handled the same way as a missing one.
		if( target_idx < 0 ){
			setResultCmdNone( scriptor );
			return;
		}

		// A name that does not parse as a result command becomes ERR.
		BATTLE5_RESULT_CMD res_cmd		= Global.parseEnum<BATTLE5_RESULT_CMD>( target_resultcmd_value.getString(), BATTLE5_RESULT_CMD.ERR );

		// count is passed by ref to getScriptorVaribleResultCmd and is written back to the script
		// as the result command index. It stays -1 when the command is neither a child nor a
		// grandson group.
		ScriptorVariableResultCmd vari_res_cmd	= null;
		//defaultで見つからなかった場合に設定される
		int count		= -1;
		//[dk]現在のPvPでは子グループと孫グループしかアクションされない
		if( BattleDefs.isResultCmdGroupChild( res_cmd ) ||
			BattleDefs.isResultCmdGroupGrandson( res_cmd ) ){
			// A missing role index is passed on as -1.
			int target_role_idx		= ((target_role_idx_value != null) ? target_role_idx_value.getInt() : -1);
			vari_res_cmd	= getScriptorVaribleResultCmd( ref count, scriptor, res_cmd, target_idx, target_role_idx );
			// No matching command for this target: both indexes are reset to -1 and nothing is
			// executed.
			if( vari_res_cmd == null ){
				setResultCmdNone( scriptor );
				return;
			}

			//子組のみ実施
			ResultCmd grandson_cmd		= vari_res_cmd.getResultCmd();
			// Child groups run only for the command kinds listed. Any other kind runs nothing but
			// still reports count back to the script.
			if( BattleDefs.isResultCmdGroupChild( res_cmd ) ){
				switch( grandson_cmd.cmd ){
				case BATTLE5_RESULT_CMD.DMG :
				case BATTLE5_RESULT_CMD.HEAL :
				case BATTLE5_RESULT_CMD.BUFF :
				case BATTLE5_RESULT_CMD.HP_CUT :
				case BATTLE5_RESULT_CMD.DEBUFF_FAILED : 
				case BATTLE5_RESULT_CMD.BUFF_RELEASE :
				case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED :
				case BATTLE5_RESULT_CMD.BUFF_VALUE_UP :
				case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED :
				case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD :
				case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE :
				case BATTLE5_RESULT_CMD.HOLD_SET :
				case BATTLE5_RESULT_CMD.HOLD_RELEASE :
				case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE :
					// The found command and its child data are handed over together with the
					// calling scriptor.
					execResultCmdChild( scriptor, grandson_cmd, vari_res_cmd.getResultCmdChild() );
					break;
				}
			}
			//孫組
			else if( BattleDefs.isResultCmdGroupGrandson( res_cmd ) ){
				// Grandson groups run the found command with no parent group.
				execResultCmdGrandson( scriptor, null, grandson_cmd );
			}
		}
		//resultcmd_idx
		scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( count ) );
	}

	//情報なし
	private void setResultCmdNone( ScriptorBase scriptor )
	{
		// Both indexes at -1 tell the script there is no result command to act on.
		scriptor.setValue( DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
		scriptor.setValue( DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt( -1 ) );
	}

	//----------------------
	//directキュー用コールバック
	///<【override】戦闘開始。
	protected override void battleStart()
	{
		// Base start runs first; the slots, enemies, lists and action counter below are reset
		// after it.
		base.battleStart();

		//HandSlotの初期化をしておく
		TMonoBehaviourSingleton<HandSlotSet>.instance.initialize();
		TMonoBehaviourSingleton<EnemySet>.instance.initialize( false );

		//演出リスト初期化
		m_direct_list.Clear();
		//
		m_rescmdgrp_list.Clear();
		//遅延リスト初期化
		m_postpone_rescmdgrp_list.Clear();

		//SkillDirectionをクリア
		m_skilldirection.clear();


		//行動数をクリア
		m_action_num	= 0;

		//スキルInfo
		if( TSingleton<ui.battle.SkillInfoPanelMgr>.instanceNoCreate == null ){
			// SkillInfoPanelMgr is created and initialized only when no instance exists yet, so an
			// existing manager is kept as it is.
			TSingleton<ui.battle.SkillInfoPanelMgr>.newInstance.initialize();
		}

		//バトルUIを消しておく
		m_battle_ui.SetActive( false );
	}

	///<【override】ターンフェイズ
	protected override void turnphase()
	{
		// After the base turn phase, the turn display shows the remaining turn count from
		// BattleParamMgr.
		base.turnphase();
		//リミットタイムを表示
		TMonoBehaviourSingleton<LimitTurnDisplay>.instance.setTurn( TSingleton<battle.BattleParamMgr>.instance.getRemainingTurnNum() );
	}

	///< 行動演出実行
	protected override void execActionDirect( List<ResultCmdGroup> res_cmd_grp_list )
	{
		// Groups are taken from the front. A group handled with no presentation leaves is_exec
		// false, and the loop moves on. Once a case starts a presentation and sets is_exec, the
		// loop stops and the remaining groups stay in res_cmd_grp_list.
		while( res_cmd_grp_list.Count > 0 ){
            //リザルトコマンド
            //------------------
            ResultCmdGroup res_cmd_grp	= res_cmd_grp_list[0];
            //descriptor ready
            Scriptor scriptor	= null;
            // Only cases that set this stop the loop. CARD_PLAY, SPHR_PLAY and BUFF_EFFECT can
            // start a scriptor without setting it, so the loop continues past them.
            bool is_exec		= false;

            //List消去
            res_cmd_grp_list.RemoveAt(0);


            //コマンドごとの演出
            switch (res_cmd_grp.res_cmd.cmd)
            {
                case BATTLE5_RESULT_CMD.TURN:
                    // The turn count presentation is skipped in the PHANTASM version; nothing
                    // starts and the loop continues.
                    if( TSingleton<battle.BattleParamMgr>.instance.ver != BATTLE5_VER.PHANTASM ){
						if( loadScriptor( out scriptor, DIRECT_TURNCOUNT_FILE_PATH, null ) ){
							// The current turn and the turn limit come from BattleParamMgr at the
							// moment this group is processed.
							scriptor.setValue( DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt( TSingleton<battle.BattleParamMgr>.instance.turn ) );
							scriptor.setValue( DIRECT_TURN_LIMIT_NUM_VALUE_NAME, new ScriptorVariableInt( TSingleton<battle.BattleParamMgr>.instance.limit_turn ) );

							//演出リストに突っ込む
							m_direct_list.Add( scriptor );
							// Like WAIT_AND_SEE, CONTINUE, COST, CHARM, STAN and ENEMY_INITIATIVE,
							// this presentation ends into cbActionDirectEnd.
							scriptor.start( false, cbActionDirectEnd );
							is_exec = true;
						}
                    }
                    break;

                //child group
                case BATTLE5_RESULT_CMD.HP :
                // Parameter updates have no presentation of their own. They are applied at once as
                // grandson commands without a scriptor, and the loop continues.
                case BATTLE5_RESULT_CMD.BASE_PARAM :
                case BATTLE5_RESULT_CMD.BATTLE_PARAM :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;

				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
					// WAIT_AND_SEE plays the wait message script and passes the command name as
					// text.
					if( loadScriptor( out scriptor, DIRECT_MSG_WAIT_FILE_PATH, null ) ){
						//テスト用
						scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( res_cmd_grp.res_cmd.cmd.ToString() ) );

						//演出リストに突っ込む
						m_direct_list.Add( scriptor );
						scriptor.start( false, cbActionDirectEnd );
						is_exec = true;
					}
					break;

                case BATTLE5_RESULT_CMD.CONTINUE:
                    {
                        // res_cmd[0] is converted to the member whose panel plays the continue
                        // presentation. The continue window is closed even when no panel is found.
                        ArthurPanelBase arthur_panel	= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel(BattleDefs.cnvMemberType(res_cmd_grp.res_cmd[0]));
                        closeContinue();
                        // With no panel, or no script from it, nothing starts and the loop goes
                        // on.
                        scriptor = (arthur_panel != null) ? arthur_panel.directExecContinue() : null;
                        if( scriptor != null ){
							//演出リストに突っ込む
							m_direct_list.Add( scriptor );
							scriptor.start( false, cbActionDirectEnd );
							is_exec = true;
						}
                    }
                    break;

                case BATTLE5_RESULT_CMD.COST:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType(res_cmd_grp.res_cmd[0]);
						// Only the player member gets a cost presentation; other members' COST
						// groups do nothing here.
						if( BattleDefs.isPlayerMemberType(member_type) ){
							if( loadScriptor( out scriptor, DIRECT_COST_FILE_PATH, null ) ){
								scriptor.AddSignalFunc( "CostHeal",		notifySignalCostHeal );
								scriptor.AddSignalFunc( "CostAdd",		notifySignalCostAdd );

								//演出リストに突っ込む
								m_direct_list.Add( scriptor );
								scriptor.start( false, cbActionDirectEnd );
								is_exec = true;
							}else{
								// If the cost script cannot be loaded, the cost display is updated
								// directly so the value still changes.
								TMonoBehaviourSingleton<CostSet>.instance.updateCost();
							}
						}
                    }
                    break;

                case BATTLE5_RESULT_CMD.CARD_DECK:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        // res_cmd[2] is the deck count. popActionDirectCardDeck receives scriptor
                        // and is_exec by ref and decides on its own whether the loop stops.
                        int deck_num						= res_cmd_grp.res_cmd[2];

                        popActionDirectCardDeck( member_type, deck_num, ref scriptor, ref is_exec );
                    }
                    break;

                case BATTLE5_RESULT_CMD.CARD_PLAY:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_CARD_TYPE card_type			= (BATTLE5_CARD_TYPE)res_cmd_grp.res_cmd[1];
                        // CARD_PLAY carries the slot and card count at indexes 3 and 4, while
                        // CARD_PLAY_PLAN below reads them from 5 and 6.
                        int slot_num						= res_cmd_grp.res_cmd[3];
                        int card_num						= res_cmd_grp.res_cmd[4];
                        // Card plays pass NONE as the sphere slot. Sphere plays below pass NONE as
                        // the card type and 0 for both counts, so one method serves both.
                        popActionDirectCardPlay( member_type, card_type, BATTLE5_SPHR_SLOT.NONE, slot_num, card_num, ref scriptor );
                    }
                    break;

                //child group
                case BATTLE5_RESULT_CMD.CARD_UPDATE2 :
                case BATTLE5_RESULT_CMD.CARD_UPDATE :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;

                case BATTLE5_RESULT_CMD.CARD_PASS :
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        popActionDirectCardPass( member_type, ref scriptor );
                    }
                    break;

                case BATTLE5_RESULT_CMD.CARD_PLAY_PLAN:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_CARD_TYPE card_type			= (BATTLE5_CARD_TYPE)res_cmd_grp.res_cmd[1];
                        int slot_num						= res_cmd_grp.res_cmd[5];
                        int card_num						= res_cmd_grp.res_cmd[6];
                        // The plan override is empty, so plan groups are only removed from the
                        // list.
                        popActionDirectCardPlayPlan( member_type, card_type, BATTLE5_SPHR_SLOT.NONE, slot_num, card_num );
                    }
                    break;



                //sphr
                //
                case BATTLE5_RESULT_CMD.SPHR_PLAY:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_SPHR_SLOT sphr_slot			= (BATTLE5_SPHR_SLOT)res_cmd_grp.res_cmd[1];
                        popActionDirectCardPlay( member_type, BATTLE5_CARD_TYPE.NONE, sphr_slot, 0, 0, ref scriptor );
                    }
                    break;

                case BATTLE5_RESULT_CMD.SPHR_PLAY_PLAN:
                    {
                        BATTLE5_MEMBER_TYPE member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_SPHR_SLOT sphr_slot			= (BATTLE5_SPHR_SLOT)res_cmd_grp.res_cmd[1];
                        popActionDirectCardPlayPlan( member_type, BATTLE5_CARD_TYPE.NONE, sphr_slot, 0, 0 );
                    }
                    break;

                //child group
                case BATTLE5_RESULT_CMD.SPHR_UPDATE :
                // Sphere updates are child-group commands applied at once without a scriptor.
                case BATTLE5_RESULT_CMD.SPHR_UPDATE2 :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;

                case BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION:
                    // The sphere button and hand slots are refreshed only when this is the last
                    // group in the list, or when isExistResCmd reports no further
                    // SPHR_PLAY_CONDITION. Earlier duplicates are skipped.
                    if( res_cmd_grp_list.Count == 0 || !isExistResCmd( BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION ) ){
                        // The warning is logged each time the refresh runs.
                        Dbg.LogWarning( "SPHR_PLAY_CONDITION" );
                        TMonoBehaviourSingleton<SphereBtn>.instance.update();
                        TMonoBehaviourSingleton<HandSlotSet>.instance.updateHandSlots( HandSlotSet.TARGET.SPHERE );
                    }
                    break;


                //holdset
                //
                case BATTLE5_RESULT_CMD.HOLD_SET:
                    // HOLD_SET is handed over as a whole group, so its child commands run with it.
                    execResultCmdChild( null, res_cmd_grp );
                    break;

                case BATTLE5_RESULT_CMD.HOLD_STORE:
                    {
                        // Unlike the other cases, res_cmd[0] is cast straight to
                        // BATTLE5_MEMBER_TYPE here, without cnvMemberType.
                        BATTLE5_MEMBER_TYPE member_type		= (BATTLE5_MEMBER_TYPE)res_cmd_grp.res_cmd[0];
                        // User members play the store from their arthur panel, and enemy members
                        // from their enemy object.
                        if( BattleDefs.isUserMember( member_type ) ){
                            ArthurPanelBase arthur_panel	= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( member_type );
                            scriptor = arthur_panel.directHoldStore();
                        }
                        else if( BattleDefs.isEnemyMember( member_type ) ){
                            Enemy enemy					= TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType( member_type );
                            scriptor = enemy.directHoldStore();
                        }

                        //演出リストに入れる
                        m_direct_list.Add( scriptor );
                        // The store script starts before the scan below, so it runs whether or not
                        // the loop stops afterwards.
                        scriptor.start( false, cbActionDirectEnd );

                        //すでに発動が含まれているかどうか
                        bool is_find_str		= false;
                        // While any later HOLD_STORE remains in the list, is_exec stays false, so
                        // the loop keeps processing groups and that store also starts in this
                        // pass. With three stores queued, the first two each find a later store
                        // and keep going; only the third sets is_exec and stops the loop.
                        for( int i=0; i<res_cmd_grp_list.Count; i++ ){
                            if( res_cmd_grp_list[i].res_cmd.cmd == BATTLE5_RESULT_CMD.HOLD_STORE ){
                                is_find_str		= true;
                                break;
                            }
                        }
                        //含まれていなかったらフラグを返しておく
                        if( is_find_str == false ){
                            is_exec = true;
                        }
                    }
                    break;

                case BATTLE5_RESULT_CMD.HOLD_LOST:
                    // HOLD_LOST is applied at once as a grandson command.
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;


                case BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION:
                    // Same once-only refresh as SPHR_PLAY_CONDITION, applied to the buddy slots.
                    if( res_cmd_grp_list.Count == 0 || !isExistResCmd( BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION ) ){
                        TMonoBehaviourSingleton<BuddySlotSet>.instance.update();
                    }
                    break;


                case BATTLE5_RESULT_CMD.CHARM:
                case BATTLE5_RESULT_CMD.STAN:
                    {
                        // CHARM and STAN share the wait message script. The target name is the
                        // owner's name wrapped in its side colour by getTargetName.
                        BATTLE5_MEMBER_TYPE owner_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        if( loadScriptor( out scriptor, DIRECT_MSG_WAIT_FILE_PATH, null ) ){
                            //テスト用
                            scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( res_cmd_grp.res_cmd.cmd.ToString() ) );
                            scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString( getTargetName( owner_member_type ) ) );

                            //演出リストに突っ込む
                            m_direct_list.Add( scriptor );
                            scriptor.start( false, cbActionDirectEnd );
                            is_exec = true;
                        }
                    }
                    break;

                //child group
                case BATTLE5_RESULT_CMD.REWRITE :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;



                //skill
                case BATTLE5_RESULT_CMD.CARD_SKILL:
                    {
                        // CARD_SKILL layout: [0] owner, [1] card type, [2] skill id, [3] target,
                        // [4] level, [5] skill target, [6] cutin kind, [7] NPC index, [8] forced
                        // target, [9] boost, [10] basic-attack flag, [11] counter flag.
                        BATTLE5_MEMBER_TYPE owner_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_CARD_TYPE card_type				= (BATTLE5_CARD_TYPE)res_cmd_grp.res_cmd[1];
                        int skill_id							= res_cmd_grp.res_cmd[2];
                        BATTLE5_MEMBER_TYPE target_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[3] );
                        int skill_lv							= res_cmd_grp.res_cmd[4];
                        SKILL_TARGET skill_target				= (SKILL_TARGET)res_cmd_grp.res_cmd[5];
                        BATTLE_CUTIN cutin_kind					= (BATTLE_CUTIN)res_cmd_grp.res_cmd[6];
                        int npc_index							= res_cmd_grp.res_cmd[7];
                        int force_target						= res_cmd_grp.res_cmd[8];
                        int skill_boost							= res_cmd_grp.res_cmd[9];
                        bool is_basic_attack					= (res_cmd_grp.res_cmd[10] != 0) ? true : false;

                        MemberData md							= TSingleton<BattleParamMgr>.instance.getMemberData( owner_member_type );
                        // Any non-zero value in [10] or [11] counts as true.
                        bool is_counter							= (res_cmd_grp.res_cmd[11] != 0) ? true : false;
                        
                        //特殊（通常攻撃を一撃目で行っていればここで行わない）
                        if( md != null && md.arthur != null && !is_basic_attack){
                            // When md or md.arthur is null, or for a basic attack, no skill is
                            // executed here, but the presentation still goes ahead.
                            md.arthur.execSkill( card_type, BATTLE5_SPHR_SLOT.NONE, 0 );
                        }

                        //生成時に終わらせたいもの
                        m_skilldirection.initialize( owner_member_type, target_member_type, skill_id, force_target, skill_target, is_basic_attack, false, is_counter );
                        // An invalid skill direction ends this case with nothing started, and the
                        // loop continues.
                        if( m_skilldirection.isValid() ){
                            string filename			= m_skilldirection.role_csvdata.direct.script2d_name;
                            //敵 置き換え
                            if( BattleDefs.isEnemyMember(owner_member_type) && filename.IndexOf( "player" ) == 0 ){
                                // Scripts named for the player are reused for enemy owners by
                                // swapping the leading "player" for "enemy". Substring(6) drops
                                // those six letters, so "player_hit" becomes "enemy_hit". Names
                                // that do not start with "player" are kept.
                                filename			= string.Format( "enemy{0}", filename.Substring( 6, filename.Length-6 ) );
                            }
                            if( loadSkillScriptor( out scriptor, filename, res_cmd_grp ) ){
                                ArthurPanelBase owner_panel			= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( owner_member_type );
                                // Both the panel and enemy lookups run for every owner. The panel
                                // branch below is tried first, and the enemy branch runs only when
                                // no panel was found; a null lookup stays null through the cast.
                                EnemyArthur enemy					= (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType( owner_member_type );

                                //各種情報
                                int card_id					= -1;
                                CardCsvData ccd				= null;
                                bool is_self				= BattleDefs.isPlayerMemberType( owner_member_type );
                                string skill_invokeword		= string.Empty;
                                int skill_invoke_voice_id	= 0;
                                int skill_type				= 0;

                                CharaModel model			= null;
                                string user_name			= string.Empty;
                                // Card id, model and display name are filled only for user and
                                // enemy members. For any other member type, card_id stays -1 going
                                // into the card data lookup.
                                if( BattleDefs.isUserMember( owner_member_type ) || BattleDefs.isEnemyMember( owner_member_type ) ){
                                    card_id                 = md.arthur.deck_data.getCardBattleData( card_type ).data.cardid;
                                    // The model comes from PvPModelMgr by owner member type.
                                    model					= TSingleton<PvPModelMgr>.instance.getPlayerModel( owner_member_type );
                                    if( BattleDefs.isUserMember( owner_member_type ) ){
                                        user_name			= TSingleton<GameMgr>.instance.User.name;
                                    }
                                    else{
                                        user_name			= getEnemyName();
                                    }
                                }
                                // The invoke word and voice id are chosen from the card by the
                                // skill's kind.
                                ccd				= TSingleton<CardDataContainer>.instance.getCardCsvData( card_id );
                                skill_invokeword		= ccd.GetSkillInvokeComment( m_skilldirection.skill_csvdata.kind ) ;
                                skill_invoke_voice_id	= ccd.GetSkillInvokeVoiceID( m_skilldirection.skill_csvdata.kind ) ;

                                //テン音とコーラス（ロゴス：なび）使い分け [g]1357 
                                if( cutin_kind == BATTLE_CUTIN.AGREE_SKILL || CardUtility.GetArthurType(ccd) == ARTHUR_TYPE.SINGER ) {
                                    // Skill type 1 applies to AGREE_SKILL cut-ins or singer-type
                                    // card arthurs, otherwise 0; either value goes through
                                    // SkillTypeConv.
                                    skill_type	= 1;
                                }


                                // These signals let the playing script refresh the hold UI, ask
                                // for a result command target, and run a result command through
                                // notifySignalExecResultCmd.
                                scriptor.AddSignalFunc( "UpdateHoldUI", notifySignalUpdateHoldUI );
                                scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                                scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                                // The owner member type is passed so the script knows who acts,
                                // and the flags below are sent as 0 or 1.
                                scriptor.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME,	new ScriptorVariableInt( (int)owner_member_type ) );
                                scriptor.setValue( DIRECT_CAMERA_VALUE_NAME,			new ScriptorVariableGameObject( getCameraObj(), false ) );
                                scriptor.setValue( DIRECT_IS_2D_VALUE_NAME,				new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME,			new ScriptorVariableInt( ( m_is_solo ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME,			new ScriptorVariableInt( ( is_self ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME,			new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME,		new ScriptorVariableInt( SkillTypeConv( skill_type ) ) );
                                // The cutin kind sent to the script comes from the card's skill
                                // data, not from res_cmd[6], which only steers skill_type.
                                scriptor.setValue( DIRECT_CUTIN_KIND_VALUE_NAME,		new ScriptorVariableInt( ccd.skill_id.cutin_kind ) );
                                scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME,			new ScriptorVariableInt( npc_index ) );//会話立ち絵を表示するために使う
                                scriptor.setValue( DIRECT_IS_BOOST_VALUE_NAME,			new ScriptorVariableInt( (skill_boost != 0) ? 1 : 0 ) );
                                // The counter flag the script sees comes from the skill data's
                                // isDelay. The is_counter value read from res_cmd[11] only goes to
                                // m_skilldirection.initialize.
                                scriptor.setValue( DIRECT_IS_COUNTER_VALUE_NAME,		new ScriptorVariableInt( m_skilldirection.skill_csvdata.isDelay() ? 1 : 0 ) );
                                // Material for hand cards is 1 with the selected card's icon, or 3
                                // with the panel's hold button when no card is selected. Enemy
                                // owners get the same codes but never a hold button, and non-hand
                                // card types set no material.
                                if( owner_panel != null && BattleDefs.isHandCard( card_type ) ){
                                    ArthurSelectCard select_card	= owner_panel.getSelectCard( card_type, BATTLE5_SPHR_SLOT.NONE );
                                    if( select_card != null ){
                                        scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + "0",			new ScriptorVariableGameObject( select_card.icon.gameObject, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                    }
                                    else{
                                        scriptor.setValue( DIRECT_HOLD_BTN_VALUE_NAME,			new ScriptorVariableGameObject( owner_panel.SwitchHoldBtn, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 3 ) );
                                    }
                                }
                                else if( enemy != null && BattleDefs.isHandCard( card_type ) ){
                                    EnemyArthurCard select_card		= enemy.getSelectCard( card_type, BATTLE5_SPHR_SLOT.NONE );
                                    if( select_card != null ){
                                        scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + "0",			new ScriptorVariableGameObject( select_card.gameObject, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                    }
                                    else{
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 3 ) );
                                    }
                                }

                                // The card id is -1 when the owner was neither a user nor an enemy
                                // member.
                                scriptor.setValue( DIRECT_CARD_ID_VALUE_NAME,			new ScriptorVariableInt( card_id ) );
                                scriptor.setValue( DIRECT_CARD_NAME_VALUE_NAME,			new ScriptorVariableString( ccd.name ) );
                                scriptor.setValue( DIRECT_CARD_TYPE_VALUE_NAME,			new ScriptorVariableInt( (int)card_type ) );
                                // The sphere slot is 0 for card skills; SPHR_SKILL sends the real
                                // slot and card type 0 instead.
                                scriptor.setValue( DIRECT_SPHR_SLOT_VALUE_NAME,			new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_SKILL_ID_VALUE_NAME,			new ScriptorVariableInt( m_skilldirection.skill_csvdata.id ) );
                                scriptor.setValue( DIRECT_SKILL_INVOKEWORD_VALUE_NAME,	new ScriptorVariableString( skill_invokeword ) );
                                scriptor.setValue( DIRECT_SKILL_INVOKEVOICE_ID_VALUE_NAME,	new ScriptorVariableInt( skill_invoke_voice_id ) );
                                scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
                                scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
                                scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME,			new ScriptorVariableInt( skill_lv ) );
                                scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME,		new ScriptorVariableInt( (int)skill_target ) );
                                scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME,		new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
                                scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME,new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
                                // The target name is built from the skill direction's resolved
                                // target and target member, using the colour overrides below.
                                scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME,		new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );
                                if( model != null ){
                                    scriptor.setValue( DIRECT_MODEL_VALUE_NAME,				new ScriptorVariableBattleModel( model.ModelObject, false ) );
                                }
                                scriptor.setValue( DIRECT_USER_NAME,	new ScriptorVariableString( user_name ) );

                                // Result command values are set last, just before the scriptor is
                                // listed and started with cbActionDirectEnd.
                                setResultCmdValue( ref scriptor, res_cmd_grp );
                                m_direct_list.Add( scriptor );
                                scriptor.start( false, cbActionDirectEnd );
                                is_exec = true;
                            }
                        }
                    }
                    break;


                case BATTLE5_RESULT_CMD.BUFF_EFFECT :
                    {
                        //探索用にチームを探す
                        bool		is_target_user		= BattleDefs.isUserMember( BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] ) );
                        // The member in [0] picks the player or enemy buff script, and the skill
                        // id in [2] fills the file name format.
                        int			skill_id			= res_cmd_grp.res_cmd[2];

                        //clear for finding buff effect
                        m_skilldirection.clear();

                        //----------------------------------------------------
                        //同一スキル効果をまとめる
                        for( int i=0; i<m_postpone_rescmdgrp_list.Count; ){
                            // Postponed BUFF_EFFECT groups with the same skill id are folded into
                            // this one: their child commands move over in order and each emptied
                            // group is removed. i is not advanced after a removal because the next
                            // entry shifts into i. Other commands are stepped over, and the first
                            // BUFF_EFFECT with a different id ends the scan. For X, B5, B5, B7, B5
                            // with skill 5, both B5 before B7 merge and the last B5 stays.
                            ResultCmdGroup temp_cmd_grp	= m_postpone_rescmdgrp_list[i];
                            if( temp_cmd_grp.res_cmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT ){
                                int	temp_skill_id			= temp_cmd_grp.res_cmd[2];
                                if( temp_skill_id == skill_id ){//スキルidが一緒だったらまとめていいよね
                                    while( temp_cmd_grp.res_cmd_list.Count > 0 ){
                                        res_cmd_grp.res_cmd_list.Add( temp_cmd_grp.res_cmd_list[0] );
                                        temp_cmd_grp.res_cmd_list.RemoveAt( 0 );
                                    }

                                    //使ったものは排除
                                    m_postpone_rescmdgrp_list.RemoveAt( i );
                                }
                                else{
                                    break;
                                }
                            }
                            else{
                                ++i;
                            }
                        }
                        //----------------------------------------------------

                        //データセット
                        string filename;
                        if( is_target_user ){
                            // The file name is the format with the skill id filled in, taken from
                            // the player set when the target is a user member and from the enemy
                            // set otherwise.
                            filename = string.Format( DIRECT_PLAYER_BUFFEFFECT_FILE_PATH_FMT, skill_id );
                        }
                        else{
                            filename = string.Format( DIRECT_ENEMY_BUFFEFFECT_FILE_PATH_FMT, skill_id );
                        }

                        // Buff effect scripts get IS_2D 1, IS_SELF 0 and IS_SKILL 0. is_exec is
                        // left unset, so the loop keeps going after this one starts.
                        if( loadSkillScriptor( out scriptor, filename, res_cmd_grp ) ){
                            scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                            scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                            scriptor.setValue( DIRECT_IS_2D_VALUE_NAME,		new ScriptorVariableInt( 1 ) );
                            scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME,	new ScriptorVariableInt( 0 ) );
                            scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME,	new ScriptorVariableInt( 0 ) );
                            setResultCmdValue( ref scriptor, res_cmd_grp );
                            m_direct_list.Add( scriptor );
                            scriptor.start( false, cbActionDirectEnd );
                        }
                    }
                    break;

                case BATTLE5_RESULT_CMD.SPHR_SKILL:
                    {
                        // SPHR_SKILL uses the CARD_SKILL layout except that [1] is the sphere slot
                        // and there is no counter flag; the counter argument to
                        // m_skilldirection.initialize is false.
                        BATTLE5_MEMBER_TYPE owner_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_SPHR_SLOT sphr_slot				= (BATTLE5_SPHR_SLOT)res_cmd_grp.res_cmd[1];
                        int skill_id							= res_cmd_grp.res_cmd[2];
                        BATTLE5_MEMBER_TYPE target_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[3] );
                        int skill_lv							= res_cmd_grp.res_cmd[4];
                        SKILL_TARGET skill_target				= (SKILL_TARGET)res_cmd_grp.res_cmd[5];
                        BATTLE_CUTIN cutin_kind					= (BATTLE_CUTIN)res_cmd_grp.res_cmd[6];
                        int npc_index							= res_cmd_grp.res_cmd[7];
                        int force_target						= res_cmd_grp.res_cmd[8];
                        int skill_boost							= res_cmd_grp.res_cmd[9];
                        bool is_basic_attack					= (res_cmd_grp.res_cmd[10] != 0) ? true : false;

                        //生成時に終わらせたいもの
                        MemberData md							= TSingleton<BattleParamMgr>.instance.getMemberData( owner_member_type );
                        if( md != null && md.arthur != null && !is_basic_attack){
                            // The sphere skill is executed with no card type and the sphere slot.
                            md.arthur.execSkill( BATTLE5_CARD_TYPE.NONE, sphr_slot, 0 );
                        }

                        //スキルdirection
                        m_skilldirection.initialize( owner_member_type, target_member_type, skill_id, force_target, skill_target, is_basic_attack, false, false );
                        if( m_skilldirection.isValid() ){
                            string filename			= m_skilldirection.role_csvdata.direct.script2d_name;
                            if( BattleDefs.isEnemyMember(owner_member_type) && filename.IndexOf( "player" ) == 0 ){
                                filename			= string.Format( "enemy{0}", filename.Substring( 6, filename.Length-6 ) );
                            }
                            if( loadSkillScriptor( out scriptor, filename, res_cmd_grp ) ){
                                ArthurPanelBase owner_panel			= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( owner_member_type );
                                EnemyArthur enemy					= (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType( owner_member_type );

                                //各種情報
                                int sphr_id					= -1;
                                SphrCsvData scd				= null;
                                bool is_self				= BattleDefs.isPlayerMemberType( owner_member_type );
                                int skill_type				= 0;

                                CharaModel model			= null;
                                string user_name			= string.Empty;
                                if( BattleDefs.isUserMember( owner_member_type ) || BattleDefs.isEnemyMember( owner_member_type ) ){
                                    // The sphere id comes from the owner's deck for that slot; for
                                    // other member types it stays -1.
                                    sphr_id                 = md.arthur.deck_data.getSphrBattleData( sphr_slot ).info.sphrid;
                                    model					= TSingleton<PvPModelMgr>.instance.getPlayerModel( owner_member_type );
                                    if( BattleDefs.isUserMember( owner_member_type ) ){
                                        user_name			= TSingleton<GameMgr>.instance.User.name;
                                    }
                                    else{
                                        user_name			= getEnemyName();
                                    }
                                }

                                // A missing sphere entry leaves scd null, and the script then gets
                                // an empty sphere name.
                                scd				= TSingleton<SphrContainer>.instance.getData( sphr_id );

                                //テン音とコーラス（ロゴス：なび）使い分け [g]1357
                                if( cutin_kind == BATTLE_CUTIN.AGREE_SKILL ) {
                                    //ｺｰﾗｽ
                                    skill_type	= 1;
                                }

                                scriptor.AddSignalFunc( "UpdateHoldUI", notifySignalUpdateHoldUI );
                                scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                                scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                                scriptor.setValue( DIRECT_CAMERA_VALUE_NAME,			new ScriptorVariableGameObject( getCameraObj(), false ) );
                                scriptor.setValue( DIRECT_IS_2D_VALUE_NAME,				new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME,			new ScriptorVariableInt( ( m_is_solo ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME,			new ScriptorVariableInt( ( is_self ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME,			new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME,		new ScriptorVariableInt( SkillTypeConv( skill_type ) ) );
                                scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME,			new ScriptorVariableInt( npc_index ) );//会話立ち絵を表示するために使う
                                scriptor.setValue( DIRECT_IS_BOOST_VALUE_NAME,			new ScriptorVariableInt( (skill_boost != 0) ? 1 : 0 ) );
                                scriptor.setValue( DIRECT_IS_COUNTER_VALUE_NAME,		new ScriptorVariableInt( m_skilldirection.skill_csvdata.isDelay() ? 1 : 0 ) );
                                // Sphere material codes are 2 with the selected sphere's icon and
                                // 4 without one, with the panel's hold button in the user case.
                                // Unlike card skills, there is no hand-card check.
                                if( owner_panel != null ){
                                    ArthurSelectCard select_card	= owner_panel.getSelectCard( BATTLE5_CARD_TYPE.NONE, sphr_slot );
                                    if( select_card != null ){
                                        scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + "0",			new ScriptorVariableGameObject( select_card.icon.gameObject, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 2 ) );
                                    }
                                    else{
                                        scriptor.setValue( DIRECT_HOLD_BTN_VALUE_NAME,			new ScriptorVariableGameObject( owner_panel.SwitchHoldBtn, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 4 ) );
                                    }
                                }
                                else if( enemy != null ){
                                    EnemyArthurCard select_card		= enemy.getSelectCard( BATTLE5_CARD_TYPE.NONE, sphr_slot );
                                    if( select_card != null ){
                                        scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME + "0",			new ScriptorVariableGameObject( select_card.gameObject, false ) );
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 2 ) );
                                    }
                                    else{
                                        scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 4 ) );
                                    }
                                }

                                scriptor.setValue( DIRECT_SPHR_ID_VALUE_NAME,			new ScriptorVariableInt( sphr_id ) );
                                scriptor.setValue( DIRECT_SPHR_NAME_VALUE_NAME,			new ScriptorVariableString( ( scd != null) ? scd.name : string.Empty ) );
                                // Card type 0 together with the real slot marks this as a sphere
                                // skill to the script.
                                scriptor.setValue( DIRECT_CARD_TYPE_VALUE_NAME,			new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_SPHR_SLOT_VALUE_NAME,			new ScriptorVariableInt( (int)sphr_slot ) );
                                scriptor.setValue( DIRECT_SKILL_ID_VALUE_NAME,			new ScriptorVariableInt( m_skilldirection.skill_csvdata.id ) );
                                scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
                                scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
                                scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME,			new ScriptorVariableInt( skill_lv ) );
                                scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME,		new ScriptorVariableInt( (int)skill_target ) );
                                scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME,		new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
                                scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME,new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
                                scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME,		new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );
                                if( model != null ){
                                    scriptor.setValue( DIRECT_MODEL_VALUE_NAME,				new ScriptorVariableBattleModel( model.ModelObject, false ) );
                                }
                                scriptor.setValue( DIRECT_USER_NAME,	new ScriptorVariableString( user_name ) );

                                setResultCmdValue( ref scriptor, res_cmd_grp );
                                m_direct_list.Add( scriptor );
                                scriptor.start( false, cbActionDirectEnd );

                                is_exec = true;
                            }
                        }
                    }
                    break;


                //hold用
                case BATTLE5_RESULT_CMD.HOLD_SKILL:
                    {
                        // HOLD_SKILL layout is shifted by one from CARD_SKILL: [1] hand type, [2]
                        // hold index, [3] skill id, [4] target, [5] level, [6] skill target, then
                        // NPC index, forced target, boost and basic-attack flag at 7 to 10. There
                        // is no cutin kind.
                        BATTLE5_MEMBER_TYPE owner_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_CARD_TYPE hand_type				= (BATTLE5_CARD_TYPE)res_cmd_grp.res_cmd[1];
                        int hold_idx							= res_cmd_grp.res_cmd[2];
                        int skill_id							= res_cmd_grp.res_cmd[3];
                        BATTLE5_MEMBER_TYPE target_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[4] );
                        int skill_lv							= res_cmd_grp.res_cmd[5];
                        SKILL_TARGET skill_target				=(SKILL_TARGET)res_cmd_grp.res_cmd[6];
                        int npc_index							= res_cmd_grp.res_cmd[7];
                        int force_target						= res_cmd_grp.res_cmd[8];
                        int skill_boost							= res_cmd_grp.res_cmd[9];
                        bool is_basic_attack					= (res_cmd_grp.res_cmd[10] != 0) ? true : false;

                        MemberData target_md					= TSingleton<BattleParamMgr>.instance.getMemberData( target_member_type );
                        m_skilldirection.initialize( owner_member_type, target_member_type, skill_id, force_target, skill_target, is_basic_attack, false, false );
                        // The skill direction's member is replaced by the target. The panel,
                        // enemy, model, display name and script-name swap below all use the target
                        // member, while is_self still comes from the owner.
                        m_skilldirection.member_type			= target_member_type;
                        if( m_skilldirection.isValid() ){
                            string filename			= m_skilldirection.role_csvdata.direct.script2d_name;
                            // The player-to-enemy name swap checks the target member here, not the
                            // owner.
                            if( BattleDefs.isEnemyMember(target_member_type) && filename.IndexOf( "player" ) == 0 ){
                                filename			= string.Format( "enemy{0}", filename.Substring( 6, filename.Length-6 ) );
                            }
                            if( loadSkillScriptor( out scriptor, filename, res_cmd_grp ) ){
                                ArthurPanelBase owner_panel			= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( target_member_type );
                                // The hold comes from the target arthur's territory at the given
                                // hand type and hold index. Without an arthur it is null, and
                                // DIRECT_POWER then gets -1.
                                TerritoryData.Hold hold				= (target_md.arthur != null) ? target_md.arthur.territory_data.getHold( hand_type, BATTLE5_SPHR_SLOT.NONE, hold_idx ) : null;
                                EnemyArthur enemy					= (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType( target_member_type );
                                bool is_self						= BattleDefs.isPlayerMemberType( owner_member_type );
                                // skill_type stays 0 for held skills.
                                int skill_type						= 0;

                                //model id
                                CharaModel model					= null;
                                string user_name					= string.Empty;
                                if( BattleDefs.isUserMember( target_member_type ) || BattleDefs.isEnemyMember( target_member_type ) ){
                                    model      						= TSingleton<PvPModelMgr>.instance.getPlayerModel( target_member_type );
                                    if( BattleDefs.isUserMember( target_member_type ) ){
                                        user_name			= TSingleton<GameMgr>.instance.User.name;
                                    }
                                    else{
                                        user_name			= getEnemyName();
                                    }
                                }

                                scriptor.AddSignalFunc( "UpdateHoldUI", notifySignalUpdateHoldUI );
                                scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                                scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                                scriptor.setValue( DIRECT_CAMERA_VALUE_NAME,		new ScriptorVariableGameObject( getCameraObj(), false ) );
                                scriptor.setValue( DIRECT_IS_2D_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME,		new ScriptorVariableInt( ( m_is_solo ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME,		new ScriptorVariableInt( ( is_self ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME,		new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME,		new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME,	new ScriptorVariableInt( SkillTypeConv( skill_type ) ) );
                                scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME,		new ScriptorVariableInt( npc_index ) );
                                scriptor.setValue( DIRECT_IS_BOOST_VALUE_NAME,		new ScriptorVariableInt( (skill_boost != 0) ? 1 : 0 ) );
                                scriptor.setValue( DIRECT_IS_COUNTER_VALUE_NAME,	new ScriptorVariableInt( m_skilldirection.skill_csvdata.isDelay() ? 1 : 0 ) );
                                // Held skills use material 5 on both sides; only the user side
                                // also gets the hold button.
                                if( owner_panel != null ){
                                    scriptor.setValue( DIRECT_HOLD_BTN_VALUE_NAME,			new ScriptorVariableGameObject( owner_panel.SwitchHoldBtn, false ) );
                                    scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 5 ) );
                                }
                                else if( enemy != null ){
                                    scriptor.setValue( DIRECT_SKILL_MAT_VALUE_NAME,			new ScriptorVariableInt( 5 ) );
                                }

                                scriptor.setValue( DIRECT_CARD_TYPE_VALUE_NAME,		new ScriptorVariableInt( (int)hand_type ) );
                                scriptor.setValue( DIRECT_SPHR_SLOT_VALUE_NAME,		new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_SKILL_ID_VALUE_NAME,		new ScriptorVariableInt( m_skilldirection.skill_csvdata.id ) );
                                scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME,	new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
                                scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME,	new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
                                scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME,		new ScriptorVariableInt( skill_lv ) );
                                scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME,	new ScriptorVariableInt( (int)skill_target ) );
                                scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME,	new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
                                scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
                                // Power is the hold's power, or -1 when no hold was found.
                                scriptor.setValue( DIRECT_POWER_VALUE_NAME,			new ScriptorVariableInt( (hold != null) ? hold.power : -1 ) );
                                scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME,	new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );
                                if( model != null ){
                                    scriptor.setValue( DIRECT_MODEL_VALUE_NAME,			new ScriptorVariableBattleModel( model.ModelObject, false ) );
                                }
                                scriptor.setValue( DIRECT_USER_NAME,	new ScriptorVariableString( user_name ) );

                                setResultCmdValue( ref scriptor, res_cmd_grp );
                                m_direct_list.Add( scriptor );
                                scriptor.start( false, cbActionDirectEnd );
                                is_exec = true;
                            }
                        }
                    }
                    break;


                case BATTLE5_RESULT_CMD.BURST_SKILL:
                    {
                        BATTLE5_MEMBER_TYPE owner_member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        BATTLE5_BURST_SKILL_SLOT skill_slot			= (BATTLE5_BURST_SKILL_SLOT)res_cmd_grp.res_cmd[1];
                        int skill_id								= res_cmd_grp.res_cmd[2];
                        BATTLE5_MEMBER_TYPE target_member_type		= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[3] );
                        int skill_lv								= res_cmd_grp.res_cmd[4];
                        SKILL_TARGET skill_target					= (SKILL_TARGET)res_cmd_grp.res_cmd[5];
                        BATTLE_CUTIN cutin_kind						= (BATTLE_CUTIN)res_cmd_grp.res_cmd[6];
                        int npc_index								= res_cmd_grp.res_cmd[7];
                        int force_target							= res_cmd_grp.res_cmd[8];
                        int skill_boost								= res_cmd_grp.res_cmd[9];
                        bool is_basic_attack						= (res_cmd_grp.res_cmd[10] != 0) ? true : false;

                        MemberData md								= TSingleton<BattleParamMgr>.instance.getMemberData( owner_member_type );
                        string user_name							= string.Empty;
                        // initialize receives true for its seventh argument here; the card, sphere
                        // and hold cases pass false.
                        m_skilldirection.initialize( owner_member_type, target_member_type, skill_id, force_target, skill_target, is_basic_attack, true, false );//CSVを読み込むために使用
                        if( m_skilldirection.isValid() ){
                            string filename			= m_skilldirection.role_csvdata.direct.script2d_name;
                            if( BattleDefs.isEnemyMember(owner_member_type) && filename.IndexOf( "player" ) == 0 ){
                                filename			= string.Format( "enemy{0}", filename.Substring( 6, filename.Length-6 ) );
                            }

                            string arthur_burstskill_filename;
                            // The script loaded depends on is_basic_attack: the shared player
                            // burst-skill script for a normal burst, and string.Empty otherwise.
                            if( !is_basic_attack ){
                                arthur_burstskill_filename = DIRECT_PLAYER_BURST_SKILL_FILE_PATH;
                            }
                            else{
                                arthur_burstskill_filename = string.Empty;
                            }

                            if( loadSkillScriptor( out scriptor, arthur_burstskill_filename, res_cmd_grp ) ){
                                if( BattleDefs.isUserMember( owner_member_type ) || BattleDefs.isEnemyMember( owner_member_type ) ){
                                    if( BattleDefs.isUserMember( owner_member_type ) ){
                                        user_name			= TSingleton<GameMgr>.instance.User.name;
                                    }
                                    else{
                                        user_name			= getEnemyName();
                                    }
                                }
                                ArthurPanelBase owner_panel	= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( owner_member_type );
                                bool is_self				= BattleDefs.isPlayerMemberType( owner_member_type );
                                int skill_type				= 0;
                                int buddy_id				= 0;
                                // The buddy id is read only for non-self owners with arthur data,
                                // from the BUDDY1 slot. The player side and missing data give 0.
                                if( !is_self && md != null && md.arthur != null ){
                                    DeckData.BuddyBattleData buddy_battle_data = md.arthur.deck_data.getBuddyBattleData( BATTLE5_BUDDY_TYPE.BUDDY1 );
                                    if( buddy_battle_data != null ){
                                        buddy_id = buddy_battle_data.data.buddyid;
                                    }
                                }

                                scriptor.AddSignalFunc( "UpdateHoldUI", notifySignalUpdateHoldUI );
                                scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                                scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                                // Burst skills pass the owner member type as card skills do; the
                                // sphere and hold cases do not.
                                scriptor.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)owner_member_type ) );
                                scriptor.setValue( DIRECT_CAMERA_VALUE_NAME,			new ScriptorVariableGameObject( getCameraObj(), false ) );
                                scriptor.setValue( DIRECT_IS_2D_VALUE_NAME,				new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_IS_SOLO_VALUE_NAME,			new ScriptorVariableInt( ( m_is_solo ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_SELF_VALUE_NAME,			new ScriptorVariableInt( ( is_self ? 1 : 0 ) ) );
                                scriptor.setValue( DIRECT_IS_HELP_VALUE_NAME,			new ScriptorVariableInt( 0 ) );
                                scriptor.setValue( DIRECT_IS_SKILL_VALUE_NAME,			new ScriptorVariableInt( 1 ) );
                                scriptor.setValue( DIRECT_SKILL_TYPE_VALUE_NAME,		new ScriptorVariableInt( SkillTypeConv( skill_type ) ) );
                                scriptor.setValue( DIRECT_CHAIN_NUM_VALUE_NAME,			new ScriptorVariableInt( npc_index ) );
                                scriptor.setValue( DIRECT_IS_BOOST_VALUE_NAME,			new ScriptorVariableInt( (skill_boost != 0) ? 1 : 0 ) );
                                scriptor.setValue( DIRECT_IS_COUNTER_VALUE_NAME,		new ScriptorVariableInt( m_skilldirection.skill_csvdata.isDelay() ? 1 : 0 ) );
                                scriptor.setValue( DIRECT_SKILL_ID_VALUE_NAME,			new ScriptorVariableInt( m_skilldirection.skill_csvdata.id ) );
                                scriptor.setValue( DIRECT_SKILL_NAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.name ) );
                                scriptor.setValue( DIRECT_SKILL_SUBNAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.skill_csvdata.sub_name ) );
                                scriptor.setValue( DIRECT_SKILL_LV_VALUE_NAME,			new ScriptorVariableInt( skill_lv ) );
                                scriptor.setValue( DIRECT_SKILL_TARGET_VALUE_NAME,		new ScriptorVariableInt( (int)skill_target ) );
                                scriptor.setValue( DIRECT_SKILL_ATTR_VALUE_NAME,		new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.attr ) );
                                scriptor.setValue( DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME,new ScriptorVariableInt( (int)m_skilldirection.skill_csvdata.physics_type ) );
                                scriptor.setValue( DIRECT_TARGET_NAME_VALUE_NAME,		new ScriptorVariableString( getSkillTargetName( m_skilldirection.tgt, m_skilldirection.tgt_member_type ) ) );
                                // Burst skills also send the movie name from the role data, the
                                // owner's panel when there is one, the buddy id and a burst flag
                                // of 1.
                                scriptor.setValue( DIRECT_MOVIE_NAME_VALUE_NAME,		new ScriptorVariableString( m_skilldirection.role_csvdata.direct.movie_name ) );
                                // The player panel is set only when the owner has an arthur panel.
                                if( owner_panel != null ){
                                    scriptor.setValue( DIRECT_PLAYER_PANEL_VALUE_NAME,		new ScriptorVariableGameObject( owner_panel.gameObject, false ) );
                                }
                                scriptor.setValue( DIRECT_BUDDY_ID_VALUE_NAME,			new ScriptorVariableInt( buddy_id ) );
                                scriptor.setValue( DIRECT_IS_BURST_SKILL_VALUE_NAME,	new ScriptorVariableInt( 1 ) );

                                setResultCmdValue( ref scriptor, res_cmd_grp );
                                m_direct_list.Add( scriptor );
                                scriptor.start( false, cbActionDirectEnd );
                                is_exec = true;
                            }
                        }
                    }
                    break;

				//子グループ
                case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;

				//子グループ:バフ消去です
                case BATTLE5_RESULT_CMD.BUFF_LOST :
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;

				//子グループ:charge開始
                case BATTLE5_RESULT_CMD.CHARGE_START :
                    {
                        // CHARGE_START shows nothing. It sets the enemy's charge turn to 1, and
                        // the loop moves on.
                        BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.getEnemyForMemberType( member_type );
                        enemy.status.charge.turn = 1;
                    }
                    break;


                //キャラからのイニシアチブ表示
                case BATTLE5_RESULT_CMD.ENEMY_INITIATIVE:
                    // Initiative plays its script with the command name as text.
                    if( loadScriptor( out scriptor, DIRECT_INITIATIVE_FILE_PATH, null ) ){
                        scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( res_cmd_grp.res_cmd.cmd.ToString() ) );

                        m_direct_list.Add( scriptor );
                        scriptor.start( false, cbActionDirectEnd );
                        is_exec = true;
                    }
                    break;


                //子グループ　ゲームオーバー
                case BATTLE5_RESULT_CMD.GAME_OVER :
                    // GAME_OVER and the group of cases below are passed whole to
                    // execResultCmdChild with no scriptor, so the loop continues.
                    execResultCmdChild( null, res_cmd_grp );
                    break;


                //子グループ　リストア
                case BATTLE5_RESULT_CMD.RESUME_BUFF :		//消すだけ
                case BATTLE5_RESULT_CMD.RESUME_ENEMY :		//復活だけ
                case BATTLE5_RESULT_CMD.RESUME_GAME_OVER :	//戦闘終了だけ
                case BATTLE5_RESULT_CMD.RESUME_HOLD :		//アクション前に戻すだけ
                case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE :
                    execResultCmdChild( null, res_cmd_grp );
                    break;

                case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE :
                    {
						//バーストにした人が敵の場合は、敵のgenerate→敵entryへ

						//{1}Entry{2}Change=>個人Entry演出->個人Change演出->個人Changeシグナルで変身
						//{1}Entry   Change=>個人Entry演出->個人Changeで変身

                        BATTLE5_MEMBER_TYPE owner_member_type	= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                        // [0] is the owner and [1] the new gauge state.
                        USER_BURST_GAUGE_STATE state			= (USER_BURST_GAUGE_STATE)res_cmd_grp.res_cmd[1];


                        //リザルトコマンド強制変更[1]
                        bool is_user								= true;
                        int count									= 0;
                        // Unless this change is a BREAK, the run of state changes right after it
                        // is searched for a BURST. The first one found becomes the current group,
                        // and the original goes back to the list front; another command ends the
                        // search. For a user NORMAL followed by enemy BURST and DMG, the enemy
                        // BURST becomes current and the NORMAL is reinserted first.
                        if( state != USER_BURST_GAUGE_STATE.BREAK ){
                            for( ; count<res_cmd_grp_list.Count; count++ ){
                                ResultCmdGroup temp_res_cmd_grp	= res_cmd_grp_list[count];

                                if( temp_res_cmd_grp.res_cmd.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE ){
                                    if( temp_res_cmd_grp.res_cmd[1] == (int)USER_BURST_GAUGE_STATE.BURST ){
                                        ResultCmdGroup tmp_one	= res_cmd_grp;
                                        res_cmd_grp				= temp_res_cmd_grp;

                                        owner_member_type				= BattleDefs.cnvMemberType( res_cmd_grp.res_cmd[0] );
                                        state							= (USER_BURST_GAUGE_STATE)res_cmd_grp.res_cmd[1];

                                        res_cmd_grp_list.RemoveAt( count ); 
                                        res_cmd_grp_list.Insert( 0, tmp_one );

                                        break;
                                    }
                                }
                                else{
                                    break;
                                }
                            }
                        }

                        // is_user is taken after any swap, so it describes the group now being
                        // presented.
                        is_user									= BattleDefs.isUserMember(owner_member_type);
                        count									= 0;
                        // Every later state change in the whole list with the same state and the
                        // same user or enemy side is merged: its child commands are appended in
                        // order and the group is removed, and count stays in place after a
                        // removal. For a user BURST with NORMAL(user), BURST(user), DMG,
                        // BURST(enemy) queued, only the second user BURST is merged.
                        for( ; count<res_cmd_grp_list.Count; ){
                            ResultCmdGroup temp_res_cmd_grp		= res_cmd_grp_list[count];

                            if( temp_res_cmd_grp.res_cmd.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE ){
                                BATTLE5_MEMBER_TYPE temp_owner_member_type	= BattleDefs.cnvMemberType( temp_res_cmd_grp.res_cmd[0] );
                                if( temp_res_cmd_grp.res_cmd[1] == (int)state &&
                                    BattleDefs.isUserMember(temp_owner_member_type) == is_user ){//敵側は敵攻撃中に変身することがあり、ターンフェイズの変身演出と一緒になると敵攻撃とターンフェイズがスキップされるので、敵と他を分けています

                                    while( temp_res_cmd_grp.res_cmd_list.Count > 0 ){
                                        res_cmd_grp.res_cmd_list.Add( temp_res_cmd_grp.res_cmd_list[0] );
                                        temp_res_cmd_grp.res_cmd_list.RemoveAt( 0 );
                                    }

                                    //使ったものは排除
                                    res_cmd_grp_list.RemoveAt( count );  
                                }
                                else{
                                    ++count;
                                }
                            }
                            else{
                                ++count;
                            }
                        }

                        //[1]リザルトコマンド強制変更ここまで


                        //リザルトコマンド変更以下から変更する演出を指示
                        //------------------------
                        bool is_do_action_key		= false;
                        // Each state picks its script by side, and a failed load sets scriptor to
                        // null so nothing starts. Only BURST and BREAK set is_do_action_key;
                        // NORMAL uses the player normal script for both sides.
                        switch( state ){
                        case USER_BURST_GAUGE_STATE.BURST :
                            if( is_user ){
                                if( loadScriptor( out scriptor, DIRECT_PLAYER_BURST_ENTRY_FILE_PATH, null ) ){
                                    is_do_action_key		= true;
                                    break;
                                }
                            }
                            else{
                                if( loadScriptor( out scriptor, DIRECT_ENEMY_ARTHUR_BURST_ENTRY_FILE_PATH, null ) ){
                                    is_do_action_key		= true;
                                    break;
                                }
                            }
                            scriptor	= null;
                            break;

                        case USER_BURST_GAUGE_STATE.BREAK :
                            if( is_user ){
                                if( loadScriptor( out scriptor, DIRECT_PLAYER_BURST_BREAK_FILE_PATH, null ) ){
                                    is_do_action_key	= true;
                                    break;
                                }
                            }
                            else{
                                if( loadScriptor( out scriptor, DIRECT_ENEMY_ARTHUR_BURST_BREAK_FILE_PATH, null ) ){
                                    is_do_action_key	= true;
                                    break;
                                }
                            }
                            scriptor	= null;
                            break;

                        case USER_BURST_GAUGE_STATE.NORMAL :
                            if( loadScriptor( out scriptor, DIRECT_PLAYER_BURST_NORMAL_FILE_PATH, null ) ){
                                break;
                            }
                            scriptor	= null;
                            break;
                        }

                        //
                        if( scriptor != null){
                            // Only an enemy-side BURST or BREAK pre-registers a Burst model
                            // action, ending in cbModelActionDirectEnd. The PlayPreRegistAction
                            // signal makes notifySignalPlayPreRegistAction add one to m_action_num
                            // and play it. When the model ends, cbModelActionDirectEnd subtracts
                            // one and calls cbActionDirectEnd(null), so isAction stays true until
                            // then.
                            if( is_do_action_key && !is_user ){
                                TSingleton<BattleActionMgr>.instance.preregistAction( BattleActionMgr.ACTION_TYPE.Burst, res_cmd_grp, cbModelActionDirectEnd );
                                scriptor.AddSignalFunc( "PlayPreRegistAction", notifySignalPlayPreRegistAction );
                            }

                            // The cutin and model-change signals let the script drive the
                            // transformation; the result command signals work as in the skill
                            // cases.
                            scriptor.AddSignalFunc( "BurstCutin", notifySignalBurstCutin );
                            scriptor.AddSignalFunc( "BurstChangeModel", notifySignalBurstChangeModel );
                            scriptor.AddSignalFunc( "GetResultCmdTarget", notifySignalGetResultCmdTarget );
                            scriptor.AddSignalFunc( "ExecResultCmd", notifySignalExecResultCmd );

                            //テスト用
                            scriptor.setValue( DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString( res_cmd_grp.res_cmd.cmd.ToString() ) );

                            // A merged group carries the child commands of every change folded
                            // into it, and all of them go to the script here.
                            setResultCmdValue( ref scriptor, res_cmd_grp );
                            m_direct_list.Add( scriptor );
                            scriptor.start( false, cbActionDirectEnd );
                            is_exec = true;
                        }
                    }
                    break;


                //バースト貯まってる時にシグナルとするためにチャイルドにする
                //ユーザー側
                case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION :
                    // Applied at once with no scriptor of its own, so the loop continues.
                    execResultCmdGrandson( null, null, res_cmd_grp.res_cmd );
                    break;


                }
            //このフラグが立ったら演出開始
            if( is_exec ){
                // The loop is left once a presentation is running, and its end callback carries on
                // from there.
                break;
            }
		}
	}

	//----------------------
	//csv用　文字列変換用
	/// <summary>文字列変換用。</summary>
	protected override string getTargetName( BATTLE5_MEMBER_TYPE owner_type )
	{
		// Member names are wrapped in their side colour, so a user member named X becomes
		// "[f83b49]X[-]". Members with no data, or on neither side, get the base name.
		MemberData md = TSingleton<BattleParamMgr>.instance.getMemberData( owner_type );
		if( md != null ){
			if( BattleDefs.isUserMember(owner_type) ){
				return string.Format( "{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, md.name );
			}
			else if( BattleDefs.isEnemyMember(owner_type) ){
				return string.Format( "{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, md.name );
			}
		}
		return base.getTargetName( owner_type );
	}

	protected override string getSkillTargetName( SKILL_TARGET skill_target, BATTLE5_MEMBER_TYPE owner_member_type )
	{
		//SkillType
		switch( skill_target )
		{
		// Target kinds not listed here fall through to the base wording.
		default :
			return base.getSkillTargetName( skill_target, owner_member_type );

		case SKILL_TARGET.USER_ALL :
		case SKILL_TARGET.ENEMY_ALL :
		case SKILL_TARGET.DEAD_ENEMY_ALL :
		case SKILL_TARGET.USER_ALL_INVOLVE_DEAD :
		case SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD :
			// All-target kinds use a table string chosen by the owner's side and coloured the same
			// way. When the owner is on neither side, the break leads to the base wording.
			if( BattleDefs.isUserMember( owner_member_type ) ){
				return string.Format( "{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, StrTable.getString( 112, 0, 100 ) );
			}
			else if( BattleDefs.isEnemyMember( owner_member_type ) ){
				return string.Format( "{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, StrTable.getString( 112, 0, 101 ) );
			}
			break;

		case SKILL_TARGET.ALL :
			// SKILL_TARGET.ALL returns its table string with no colour tag.
			return StrTable.getString( 112, 0, 102 );
		}

		return base.getSkillTargetName( skill_target, owner_member_type );
	}

	protected override string getSkillTargetName( SKILL_TARGET skill_target, SKILL_ROLE_TARGET skill_role_target, BATTLE5_MEMBER_TYPE owner_member_type, BATTLE5_MEMBER_TYPE target_member_type )
	{
		//SkillTarget
		switch( skill_role_target )
		{
		default :
			return base.getSkillTargetName( skill_target, skill_role_target, owner_member_type, target_member_type );

		case SKILL_ROLE_TARGET.FRIEND_ALL :
		case SKILL_ROLE_TARGET.ENEMY_ALL :
		case SKILL_ROLE_TARGET.TEAMBATTLE_FRIEND_ALL :
		case SKILL_ROLE_TARGET.TEAMBATTLE_ENEMY_ALL :
		case SKILL_ROLE_TARGET.PVP_FRIEND_ALL :
		case SKILL_ROLE_TARGET.PVP_ENEMY_ALL :
		case SKILL_ROLE_TARGET.FRIEND_ALL_INVOLVE_DEAD :
		case SKILL_ROLE_TARGET.ENEMY_ALL_INVOLVE_DEAD :
			// Here the colour and wording follow the target member's side, not the owner's as in
			// the two-argument overload.
			if( BattleDefs.isUserMember( target_member_type ) ){
				return string.Format( "{0}{1}[-]", PLAYER_TARGET_FONT_COLOR, StrTable.getString( 112, 0, 100 ) );
			}
			else if( BattleDefs.isEnemyMember( target_member_type ) ){
				return string.Format( "{0}{1}[-]", ENEMY_TARGET_FONT_COLOR, StrTable.getString( 112, 0, 101 ) );
			}
			// Neither side: the code falls through to the base wording.
			break;
		}

		return base.getSkillTargetName( skill_target, skill_role_target, owner_member_type, target_member_type );
	}

	//----------------------
	//行動成功時専用関数

	//オーバーライド
	//card
	protected override void popActionDirectCardPlay( BATTLE5_MEMBER_TYPE owner_member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int card_deck_idx, int card_num, ref Scriptor scriptor )
	{
		MemberData md			= TSingleton<BattleParamMgr>.instance.getMemberData( owner_member_type );
		// For user owners, a pending PLAN or PLAY animation is cancelled and the state moves to
		// the matching _SHOW value, then setHand returns the script to play. In other states only
		// setHand is called.
		if( BattleDefs.isUserMember(owner_member_type) ){
			ArthurPanelBase arthur_panel	= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel( owner_member_type );
			if( arthur_panel != null ){
				if( md != null && md.arthur != null ){
					switch( md.arthur.hands_data.play_state )	{
						case battle.HAND_PLAY_STATE.PLAN:
							arthur_panel.resetHand();//プランニングアニメーションをキャンセルし、シーケンスハンドをもとに戻す
							md.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAN_SHOW;
							break;

						case battle.HAND_PLAY_STATE.PLAY:
							arthur_panel.resetHand();//プレイアニメーションをキャンセルし、シーケンスハンドをもとに戻す
							md.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
							break;
					}
				}
				scriptor = arthur_panel.setHand( card_type, sphr_slot, card_deck_idx, card_num, true, true );
			}
		}
		else if( BattleDefs.isEnemyMember(owner_member_type) ){
			// Enemy owners get the same state handling, but enemy.setHand returns nothing, so
			// scriptor keeps the value the caller passed, which is null from execActionDirect.
			EnemyArthur enemy					= (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType( owner_member_type );
			if( enemy != null ){
				if( md != null && md.arthur != null ){
					switch(md.arthur.hands_data.play_state)	{
						case battle.HAND_PLAY_STATE.PLAN:
							enemy.resetHand();//プランニングアニメーションをキャンセルし、シーケンスハンドをもとに戻す
							md.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAN_SHOW;
							break;

						case battle.HAND_PLAY_STATE.PLAY:
							enemy.resetHand();//プレイアニメーションをキャンセルし、シーケンスハンドをもとに戻す
							md.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
							break;
					}
				}
				enemy.setHand( card_type, sphr_slot );
			}
		}

		// A script is started only in USER_PHASE_INPUTEND. In any other step it is set to null and
		// never started, although the hand has already been set.
		if( scriptor != null ){
			switch( m_step )
			{
			case BattleDirectionBase.STEP.USER_PHASE_INPUTEND :
				if( m_rescmdgrp_list.Count > 0 ){
					// While more CARD_PLAY or SPHR_PLAY commands are still pending, this script is
					// dropped and nothing starts.
					if( isExistResCmd( BATTLE5_RESULT_CMD.CARD_PLAY ) || isExistResCmd( BATTLE5_RESULT_CMD.SPHR_PLAY ) ){
						scriptor	= null;//つまり無効化
						break;
					}
				}

				Dbg.LogBattle( "CARD_PLAY : member_type = " + owner_member_type.ToString(), false );

                //自分側も　演出開始
                if( BattleDefs.isPlayerMemberType(owner_member_type) ){
                    // Only the player side tells BattleDirectionMgr that the card play
                    // presentation has begun.
                    TSingleton<BattleDirectionMgr>.instance.notifyCardPlayDirection();
                }

                m_direct_list.Add( scriptor );
				// The started script ends into cbActionDirectEnd, like the other action
				// presentations.
				scriptor.start( false, cbActionDirectEnd );
				break;

			default :
				scriptor = null;
				break;
			}
		}
	}

	//card
	protected override void popActionDirectCardPlayPlan( BATTLE5_MEMBER_TYPE owner_member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int card_deck_idx, int card_num )
	{
		//プランニングは基本演出せず
	}

	//card pass
	protected override void popActionDirectCardPass( BATTLE5_MEMBER_TYPE owner_member_type, ref Scriptor scriptor )
	{
		// Passing sets the play state to PLAY_SHOW whenever arthur data exists, without the
		// PLAN/PLAY check used for card plays.
		BATTLE5_MEMBER_TYPE member_type = owner_member_type;
		MemberData md					= TSingleton<BattleParamMgr>.instance.getMemberData( member_type );

		//アーサーの描写をPLAY描写に変更
		ArthurPanelBase arthur_panel			= TMonoBehaviourSingleton<ArthurPanelSet>.instance.getArthurPanel(member_type);
		if( md != null && md.arthur != null ){
			md.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
		}

		// A member with an arthur panel passes through the panel. Otherwise the enemy with the
		// same member type is searched in the enemy list, and nothing happens when none matches.
		if( arthur_panel != null ){
			arthur_panel.pass();
		}else{
			EnemyArthur enemy					= (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.enemyList.Find( ( ui.battle.Enemy x ) => { return x.member_type == member_type; } );
			if( enemy != null ){
				enemy.pass();
			}
		}

		// Only in USER_PHASE_INPUTEND does a pass produce a scriptor, a dummy named card_pass. In
		// other steps scriptor keeps the caller's value.
		switch( m_step )
        {
        case BattleDirectionBase.STEP.USER_PHASE_INPUTEND :
            //自分側も　演出開始
            if( BattleDefs.isPlayerMemberType(owner_member_type) ){
                TSingleton<BattleDirectionMgr>.instance.notifyCardPlayDirection();
            }

            createDummyScriptor( out scriptor,  "card_pass" );
            break;
        }
    }


	//signal
	/// <summary>→Entry→Loopに移る前のモデル演出再生：モデル再生を行ったらactionキーでキットから進行</summary>
	protected void cbModelActionDirectEnd()
	{
		//余計にTipCL等を行わないために呼ばれた数を数える
		m_action_num--;

		//余計なことはしないので形だけ呼ぶ
		cbActionDirectEnd( null );
	}

	/// <summary>→予備動作中にキットから次の演出へモデルだけ予備動作に移行時にシグナルから呼ばれる</summary>
	protected void notifySignalPlayPreRegistAction( ScriptorBase scriptor )
	{
		//余計にTipCL等を行わないために呼ばれた数を数える
		m_action_num++;

		//この演出で待つものを作り演出を進める
		TSingleton<battle.BattleActionMgr>.instance.playPreRegistAction();
	}
}
