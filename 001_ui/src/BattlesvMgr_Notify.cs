/*
 * Receives the battle server's callbacks and sends the player's requests. Room and game-close
 * notices are forwarded to m_notify_mode, so Initialize must have installed a mode first.
 * Comeback, next-game, continue, gimmick and race-message notices are handled here: they are
 * stored in the singleton's fields or handed to the battle, direction and dialog managers. The
 * Send methods check the player's member data or host status and then call the matching
 * BattlesvClient request. Mute flags are kept as one bit per arthur type in a single integer.
 */
using UnityEngine;
using System;

//=============================================================================
/**
 *	BattlesvMgr 通知の処理を行うファイル.
 */
//=============================================================================
public partial class BattlesvMgr
{
	//--------------------------------------------
	/// ベースの通知.
	//--------------------------------------------
	#region 雛型用の通知.

	//----
	public void OnConnected()
	{
		// Clearing this allows a later connection loss to be reported again by Update.
		m_disconnect_notify = false;

		m_notify_mode.OnConnect();
	}

	//----
	public void OnClosed()
	{
		if( m_disconnect_callback != null )
		{
			// The callback is cleared after it runs, so a single Disconnect call triggers it only
			// once.
			m_disconnect_callback();
			m_disconnect_callback = null;
		}

		m_notify_mode.OnClose();

		if( m_disconnect_delete ){
			// The singleton is deleted last, after the mode has handled the close.
			TSingleton<BattlesvMgr>.delete();
		}
	}

	// 通信失敗系.
	public void OnException( string msg, System.Exception error )
	{
		m_notify_mode.OnException( msg, error );
	}

	// ルーム作成リクエスト結果
	public void OnRoomCreateRequestResult( string csv_str )
	{
		m_notify_mode.OnRoomCreateRequestResult( csv_str );
	}

	// ルーム参加リクエスト結果
	public void OnRoomEnterRequestResult( string csv_str )
	{
		m_notify_mode.OnRoomEnterRequestResult( csv_str );
	}

	// ルームメンバー入室更新通知
	public void OnRoomMember( string csv_str )
	{
		m_notify_mode.OnRoomMember( csv_str );
	}

	// メンバー予約更新通知
	public void OnRoomMemberReserve( string csv_str )
	{
		m_notify_mode.OnRoomMemberReserve( csv_str );
	}

	// チャット情報更新通知
	public void OnMemberChat( string csv_str )
	{
		m_notify_mode.OnMemberChat( csv_str );
	}

	// ルーム解散の通知
	public void OnRoomDelete( string csv_str )
	{
		m_notify_mode.OnRoomDelete( csv_str );
	}

	// ルームカウントダウンスタートリクエストの結果
	public void OnRoomCountdownStartRequestRes( string csv_str )
	{
		m_notify_mode.OnRoomCountdownStartRequestRes( csv_str );
	}

	// ルームカウントダウン開始の通知
	public void OnRoomCountdownStart( string csv_str )
	{
		m_notify_mode.OnRoomCountdownStart( csv_str );
	}

	// ルームカウントダウン終了の通知
	public void OnRoomCountdownFinish( string csv_str )
	{
		m_notify_mode.OnRoomCountdownFinish( csv_str );
	}

	// ルームカウントダウン終了失敗の通知
	public void OnRoomCountdownFailed( string csv_str )
	{
		m_notify_mode.OnRoomCountdownFailed( csv_str );
	}

	// ルームカウントダウンキャンセルの通知
	public void OnRoomCountdownCancel( string csv_str )
	{
		m_notify_mode.OnRoomCountdownCancel( csv_str );
	}

	// ルームプレイヤーマッチング条件のリセットの通知
	public void OnRoomMatchingConditionReset( string csv_str )
	{
		m_notify_mode.OnRoomMatchingConditionReset( csv_str );
	}

	//----
	/**
	概要	通信遮断を行う
	*/
	public void retire()
	{
		m_retire_flag = true;
		// Resetting the comeback state makes IsComeback false before the disconnect starts. The
		// delete request passed to Disconnect removes the singleton once the close completes.
		m_comeback_state = COMEBACK_STATE.NONE;
		Disconnect( true, null );
	}

	/**
	概要	バトル開始用セットアップ完了リクエストの送信
	*/
	public bool SendGameStartSetupFinish()
	{
		// Nothing is sent unless the battle is in its ready wait.
		if(!TSingleton<battle.BattleMgr>.Instance.m_is_ready_wait) return false;
		
		// The first battle always reports loading finished. Later battles report only after both
		// the loading finish and OnGameNextStart have happened; both flags are then cleared, so
		// each next battle is reported once.
		if( TSingleton<battle.BattleMgr>.Instance.battleFunction.BattleCount == 0 ){
			m_btlsv_client.SendLoadingFinish();
			return true;
		} else {
			if( m_loading_finish && m_game_continue ){
				m_loading_finish = false;
				m_game_continue = false;
				m_btlsv_client.SendGameNextFinish();
				return true;
			}
		}

		return false;
	}

	/**
	概要	現在入力中のカードプレイリクエスト
	*/
	public bool SendCardPlay()
	{
		battle.MemberData player_member_data = TSingleton<battle.BattleParamMgr>.Instance.getPlayerMemberData();
		if( player_member_data == null ){
			Dbg.LogBattle("SendCardPlay: error! hand_data null", true);
			return false;
		}
		
		if( player_member_data.arthur == null ){
			Dbg.LogBattle("SendCardPlay: error! hand_data null", true);
			return false;
		}
		
		BATTLE5_CARD_TYPE[]			card_type;
		BATTLE5_MEMBER_TYPE[]		member_type;
		BATTLE5_SPHR_SLOT			czs_slot;
		BATTLE5_MEMBER_TYPE			czs_member_type;
		// The hand's getter fills five card and member pairs plus the selected slot and its
		// member. The request reads indices 0 to 4, so each array must hold at least five entries.
		player_member_data.arthur.hands_data.getCardPlay( out card_type, out member_type, out czs_slot, out czs_member_type );

		m_btlsv_client.SendCardPlay
		(
			(int)card_type[0],
			(int)member_type[0],
			
			(int)card_type[1],
			(int)member_type[1],
			
			(int)card_type[2],
			(int)member_type[2],
			
			(int)card_type[3],
			(int)member_type[3],
			
			(int)card_type[4],
			(int)member_type[4],
			
			(int)czs_slot,
			(int)czs_member_type
		);

		return true;
	}

	/**
	概要	現在入力中のカードプレイリクエスト(時間切れ自動送信用)
	*/
	public bool SendCardPlayTimeup()
	{
		battle.MemberData player_member_data = TSingleton<battle.BattleParamMgr>.Instance.getPlayerMemberData();
		if( player_member_data == null ){
			Dbg.LogBattle("SendCardPlayTimeup: error! hand_data null", true);
			return false;
		}
		
		if( player_member_data.arthur == null ){
			Dbg.LogBattle("SendCardPlayTimeup: error! hand_data null", true);
			return false;
		}
		
		BATTLE5_CARD_TYPE[]			card_type;
		BATTLE5_MEMBER_TYPE[]		member_type;
		BATTLE5_SPHR_SLOT			czs_slot;
		BATTLE5_MEMBER_TYPE			czs_member_type;
		// Same data as SendCardPlay; only the client request differs, so the server can tell a
		// time-up submission apart.
		player_member_data.arthur.hands_data.getCardPlay( out card_type, out member_type, out czs_slot, out czs_member_type );

		m_btlsv_client.SendCardPlayTimeup
		(
			(int)card_type[0],
			(int)member_type[0],
			
			(int)card_type[1],
			(int)member_type[1],
			
			(int)card_type[2],
			(int)member_type[2],
			
			(int)card_type[3],
			(int)member_type[3],
			
			(int)card_type[4],
			(int)member_type[4],
			
			(int)czs_slot,
			(int)czs_member_type
		);

		return true;
	}

	/**
	概要	現在入力中のカードプレイ案リクエスト
	*/
	public bool SendCardPlayPlan()
	{
		battle.MemberData player_member_data = TSingleton<battle.BattleParamMgr>.Instance.getPlayerMemberData();
		if( player_member_data == null ){
			Dbg.LogBattle("SendCardPlayPlan: error! hand_data null", true);
			return false;
		}
		
		if( player_member_data.arthur == null ){
			Dbg.LogBattle("SendCardPlayPlan: error! hand_data null", true);
			return false;
		}
		
		BATTLE5_CARD_TYPE[]			card_type;
		BATTLE5_MEMBER_TYPE[]		member_type;
		BATTLE5_SPHR_SLOT			czs_slot;
		BATTLE5_MEMBER_TYPE			czs_member_type;
		// Takes the planned cards from getCardPlayPlan instead of the confirmed play.
		player_member_data.arthur.hands_data.getCardPlayPlan( out card_type, out member_type, out czs_slot, out czs_member_type );

		m_btlsv_client.SendCardPlayPlan
		(
			(int)card_type[0],
			(int)member_type[0],
			
			(int)card_type[1],
			(int)member_type[1],
			
			(int)card_type[2],
			(int)member_type[2],
			
			(int)card_type[3],
			(int)member_type[3],
			
			(int)card_type[4],
			(int)member_type[4],
			
			(int)czs_slot,
			(int)czs_member_type
		);

		return true;
	}

	/**
	概要	転送リクエストの送信
	*/
	public bool SendComeback()
	{
		// The mode's request reads the room id and comeback token from m_room_info, so it must be
		// present.
		if( m_room_info == null ){
			Dbg.LogBattle("SendComeback: error! room_info null", true);
			return false;
		}

		m_notify_mode.SendComeback();

		return true;
	}
	
	/**
	概要	蒼の術式スキップ指示リクエストの送信
	*/
	public bool SendAwakeSkip()
	{
		// Only the room host may send this skip; others get false and nothing is sent.
		if( !IsHostSelf() ){
			Dbg.LogBattle("SendAwakeSkip: error! not host", true);
			return false;
		}

		m_btlsv_client.SendAwakeSkip();

		return true;
	}

	/**
	概要	聖杯術式セレクト予約リクエストの送信
	*/
	public bool SendChaliceSphrReserve( BATTLE5_SPHR_SLOT sphr_slot = BATTLE5_SPHR_SLOT.NONE )
	{
		// With the default argument, NONE is sent as the slot.
		m_btlsv_client.SendChaliceSphrReserve( (int)sphr_slot );

		return true;
	}

	/**
	概要	聖杯術式スキップ指示リクエストの送信
	*/
	public bool SendChaliceSphrSkip()
	{
		if( !IsHostSelf() ){
			Dbg.LogBattle("SendChaliceSphrSkip: error! not host", true);
			return false;
		}

		m_btlsv_client.SendChaliceSphrSkip();

		return true;
	}

	/**
	概要	バーストスキル発動予約
	*/
	public bool SendBurstSkillExecReserve()
	{
		battle.MemberData player_member_data = TSingleton<battle.BattleParamMgr>.Instance.getPlayerMemberData();
		if( player_member_data == null ){
			Dbg.LogBattle("SendBurstSkillExecReserve: error!", true);
			return false;
		}
		
		if( player_member_data.arthur == null ){
			Dbg.LogBattle("SendBurstSkillExecReserve: error!", true);
			return false;
		}
		
		BATTLE5_MEMBER_TYPE	  		mtype;
		battle.InputCardData		cdata;
		BATTLE5_BURST_SKILL_SLOT	slot;
		// The burst skill selection is read from the hand; the five cards are sent together with
		// the member type and the skill slot.
		player_member_data.arthur.hands_data.getBurstSkillExec( out mtype, out cdata, out slot );

		m_btlsv_client.SendBurstSkillExec( (int)mtype, (int)cdata.card0, (int)cdata.card1, (int)cdata.card2, (int)cdata.card3, (int)cdata.card4, (int)slot );

		return true;
	}

	/*!@desc ゲーム開始要請 */
	public void OnApiGameStart( int direction )
	{
		TSingleton<TeamBtMgr>.Instance.m_game_direction = direction;

		// A new game start clears any earlier retire flag, so disconnect detection in Update works
		// again.
		m_retire_flag = false;
	}

	/*!@desc ゲーム継続開始を受け取ったので、読み込みと進行を行う */
	public void OnGameNextStart( string csv )
	{
		GameNextStart recv_data = new GameNextStart();
		recv_data.CsvParse( csv );

		// Negative fields mean the server left them unchanged, so only non-negative values are
		// applied.
		if( 0 <= recv_data.nextbattle_idx ){
			TSingleton<battle.BattleMgr>.Instance.battleFunction.setNextBattleIndex( recv_data.nextbattle_idx );
		}
		if( 0 <= recv_data.progress ){
			TSingleton<battle.BattleMgr>.Instance.battleFunction.setProgress( recv_data.progress );
		}

		// Read by SendGameStartSetupFinish and by isFinalGame.
		m_game_continue = true;
	}

	/**
	概要	ゲームクローズ通知
	*/
	public void OnGameClose( string csv )
	{
		m_notify_mode.OnGameClose( csv );
	}
	
	/**
	概要	転送受付通知
	*/
	public void OnComebackResult( string csv )
	{
		// WAIT is set before the result is checked. On failure an error dialog whose Close button
		// retires the battle is shown, and the disconnect notice is suppressed.
		m_comeback_state = COMEBACK_STATE.WAIT;
		
		ComebackResult recv_data = new ComebackResult();
		recv_data.CsvParse( csv );
		if( recv_data.res_code != 0 ){
			TSingleton<DialogMgr>.Instance.openErrorDialog(
				recv_data.res_str,
				(GameObject obj)=>{ // Closeボタン.
					TSingleton<battle.BattleMgr>.Instance.retire();
				},
				null// Backキーのコールバックは指定しない
			);
			m_disconnect_notify = true;
			return;
		}
		
		TSingleton<BattleDirectionMgr>.Instance.notifyComebackResult();
	}

	/**
	概要	バトル転送通知
	*/
	public void OnRoomComeback( string csv )
	{
		m_comeback_state = COMEBACK_STATE.NONE;

		RoomComeback recv_data = new RoomComeback();
		recv_data.CsvParse( csv );

		// The new comeback token replaces the old one, so a later comeback uses the current token.
		m_room_info.comeback_token = recv_data.comeback_token;
		TSingleton<battle.BattleMgr>.Instance.battleFunction.BattleIdx = recv_data.battle_idx;
		TSingleton<battle.BattleMgr>.Instance.battleFunction.setProgress( recv_data.progress );
		
		// The result commands in the notice are queued after the result command manager has been
		// told about the comeback.
		TSingleton<battle.BattleResultCmdMgr>.Instance.notifyRoomComeback();
		TSingleton<battle.BattleResultCmdMgr>.Instance.onRecvAdd( "RecvRoomComeback", recv_data.result_cmd, false, false, false );
		TSingleton<BattleDirectionMgr>.Instance.notifyRoomComeback();
	}

	/**
	概要	転送失敗通知
	*/
	public void OnRoomComebackFailed( string csv )
	{
		// FAILED keeps IsComeback true until the state is reset.
		m_comeback_state = COMEBACK_STATE.FAILED;
		
		RoomComebackFailed recv_data = new RoomComebackFailed();
		recv_data.CsvParse( csv );
		
		// 再転送失敗通知はバトル中に来る
		TSingleton<BattleDirectionMgr>.Instance.notifyComebackFailed();
		TSingleton<DialogMgr>.Instance.openErrorDialog(
			recv_data.res_str,
			(GameObject obj)=>{ // Closeボタン.
				TSingleton<battle.BattleMgr>.Instance.retire();
			},
			null// Backキーのコールバックは指定しない
		);
		m_disconnect_notify = true;
	}

	/**
	概要	コンティニュー結果通知.
	*/
	public void OnContinueResult( string csv )
	{
		ContinueResult recv_data = new ContinueResult();
		recv_data.CsvParse( csv );
		
		// Coins, free continues and the continue mode are updated only when the server accepts the
		// continue.
		if( recv_data.is_continue ){
			TSingleton<GameMgr>.Instance.setUserInfoCoin( recv_data.coin, recv_data.coin_free );
			TSingleton<TeamBtMgr>.Instance.mbsvFreeContinueCnt = recv_data.free_continue_remain;
			TSingleton<battle.BattleMgr>.Instance.battleFunction.updateContinueMode();
		}
	}

	/**
	概要	コンティニュー失敗通知.
	*/
	public void OnContinueFailed( string csv )
	{
		ContinueFailed recv_data = new ContinueFailed();
		recv_data.CsvParse( csv );
		
		TSingleton<DialogMgr>.Instance.openErrorDialogDefault(
			recv_data.res_str,
			DialogMgr.ERROR_DIALOG_CB.CLOSE
		);
	}

	/**
	概要	選択時間切れ通知
	*/
	public void OnUserPhaseLimitTime( string csv )
	{
		TimeupResult recv_data = new TimeupResult();
		recv_data.CsvParse( csv );
		
		// A value of 0 or less makes is_timer_end true.
		m_select_limit_time = recv_data.select_time;
	}

	/*!@desc ギミック予告の通知 */
	public void OnGimmickPreview( string csv )
	{
		// Each gimmick notice replaces the stored one; the matching end method clears it.
		m_gimmick_preview = new GimmickPreview();
		m_gimmick_preview.CsvParse( csv );
	}

	/*!@desc ギミック強制効果付与の通知 */
	public void OnGimmickFix( string csv )
	{
		m_gimmick_fix = new GimmickFix();
		m_gimmick_fix.CsvParse( csv );
	}

	/*!@desc ギミック効果発動の通知 */
	public void OnGimmickAction( string csv )
	{
		m_gimmick_action = new GimmickAction();
		m_gimmick_action.CsvParse( csv );
	}

	/*!@desc ギミックで解除された時の通知 */
	public void OnGimmickComeback( string csv )
	{
		m_gimmick_comeback = new GimmickComeback();
		m_gimmick_comeback.CsvParse( csv );
	}

	/*!@desc 天候(ギミック)の進行状況が変わったという通知 */
	public void OnRaceMessage( string csv )
	{
		RaceMessage parse = new RaceMessage();
		parse.CsvParse( csv );
		// Queued in arrival order; popRaceMessage takes them out from the front.
		m_race_msg_list.Add( parse );
	}

	// 切断通知を受け取りました.
	public void OnDisconnect( string errmsg )
	{
		// The error flag stops Update from raising its own disconnect notice on top of this
		// dialog.
		m_error_flag = true;
		TSingleton<DialogMgr>.Instance.openErrorDialogDefault(
			StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 10, 21 ),
			DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE
		);
	}

	/// 蒼の術式消費時のスキップ指示の通知.
	public void OnAwakeSkipExec( string csv )
	{
		if( TSingleton<battle.BattleActionMgr>.Instance == null ){ return; }
		
		// A skip applies only while an action playlist whose name contains the enemy awake
		// playlist name is running; in every other case the notice is ignored.
		string action_name = TSingleton<battle.BattleActionMgr>.Instance.ActionPlayListName;
		// みなし判定用の文字列が入っていない場合
		if( string.IsNullOrEmpty( action_name ) ){ return; }
		// 敵の蒼再生中のみ
		if( !action_name.Contains( battle.BattleDefs.ENEMY_AWAKE_PLAYLIST_NAME ) ){ return; }
		
		TSingleton<battle.BattleActionMgr>.Instance.SkipAction();
	}

	/// 聖杯術式スキップ結果の通知.
	public void OnChaliceSphrSkipExec( string csv )
	{
		TSingleton<battle.BattleMgr>.Instance.skipMovie();
	}

	/// ミュート設定.
	public bool GetMuteState( ARTHUR_TYPE arthur_type )
	{
		// Bit n holds the mute state of arthur type n; for example, type 2 uses mask 4.
		return ( m_mute_bit_flags & ( 1 << (int)arthur_type ) ) != 0;
	}
	/// ミュート設定.
	public void SetMuteState( ARTHUR_TYPE arthur_type, bool on_off )
	{
		int mask = ( 1 << (int)arthur_type );
		if( on_off ){
			m_mute_bit_flags |= mask;
		} else {
			// Clears the bit with XOR, and only when it is set, so turning off an already-off type
			// leaves the flags unchanged.
			if( ( m_mute_bit_flags & mask ) != 0 ){
				m_mute_bit_flags ^= mask;
			}
		}
	}

	#endregion 雛型用の通知.
}
