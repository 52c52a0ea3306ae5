/*
 * Runs the team battle waiting room scene. Awake binds the voice CPKs, and PostStart builds the
 * room stage. After that, a small state machine reacts to server callbacks: it moves from None to
 * Enter, between Normal and Wait during the countdown, and ends in Battle or Exit. Each member
 * arrival or departure refreshes that member's panel and queues a 3D model to appear or vanish in
 * m_model_anim_list. UpdateMember finishes each queued entry once its asset load has reported back
 * and 0.4 seconds have passed, then refreshes the host's start button and reports loading finished
 * to the server. OnDestroy undoes the CPK bindings and releases the loaders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using proto;

public class TeamRoom : TSceneBaseBehaviourSingleton<TeamRoom> {

	/// <summary>
	/// Panels placed in the scene. SetState and Close check IsOpen on each one before calling Open
	/// or Close.
	/// </summary>
	[SerializeField] private TeamRmStageInfoBelt m_stage_info_belt;
	[SerializeField] private TeamRmComment m_comment;
	[SerializeField] private TeamRmPartyInfo m_party_info;
	[SerializeField] private TeamRmStartBtn m_start_btn;
	[SerializeField] private TeamRmQuitBtn m_quit_btn;
	[SerializeField] private TeamRmSetupBtn m_setup_btn;
	[SerializeField] private UI_InOutObject m_challenge_btn;

	/// <summary>
	/// SetState ignores a request for the current state, so each state's entry actions run once per
	/// transition. None lasts until the room map has loaded. Wait holds the room during the
	/// countdown.
	/// </summary>
	enum STATE {
		None = 0,
		Enter,
		Exit,
		Normal,
		Wait,
		Battle,
	}

	private STATE m_state = STATE.None;
	private bool m_ready = false;
	/// <summary>
	/// Latch so that the room-deleted dialog opens only once, even when both OnRoomDelete and
	/// OnBattlesvClosed fire.
	/// </summary>
	private bool m_room_delete = false;
	/// <summary>
	/// True while a recruited member is still pending. OnUpdate polls the server each frame until
	/// the reservation clears.
	/// </summary>
	private bool m_is_member_reserve = false;
	/// <summary>
	/// Created on the first back press and reused after that.
	/// </summary>
	private ui.cmn.CmnWindow02 m_confirmation_window = null;
	
	/// <summary>
	/// One pending appear or vanish of a member's model. active is set by the asset-load callbacks.
	/// timter is the earliest time UpdateMember may finish the entry.
	/// </summary>
	private class ModelInOut {
		public bool					active;
		public BATTLE5_MEMBER_TYPE	member_type;
		public enum IN_OUT {
			In = 0,
			Out,
		}
		public IN_OUT				inout;
		public System.DateTime		timter;
	}

	/// <summary>
	/// While this list holds any entry, Ready does not report loading finished.
	/// </summary>
	private List<ModelInOut> m_model_anim_list = new List<ModelInOut>();

	//戦闘情報パネル
	protected ui.battle.InfoBelt m_infobelt = null;

	protected override void OnDestroy() {
		if( m_confirmation_window != null ) {
			GameObject.Destroy( m_confirmation_window.gameObject );
			m_confirmation_window = null;
		}
		if( m_infobelt != null ) {
			GameObject.Destroy( m_infobelt.gameObject );
			m_infobelt = null;
		}
		if( ui.cmn.CmnChallengeConfirmWindow.Instance != null ) {
			GameObject.Destroy( ui.cmn.CmnChallengeConfirmWindow.Instance.gameObject );
		}
		if( TSingleton<chr.ChrLoader>.Instance != null ) {
			TSingleton<chr.ChrLoader>.Instance.Release();
		}
		if( TSingleton<battle.MapLoader>.Instance != null ) {
			TSingleton<battle.MapLoader>.Instance.Release();
		}
		// Unbinds the same three voice CPK lists that Awake bound.
		if( ServiceLocator<SoundMgr>.Instance ) {
			foreach( string cpk_name in TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CARD_VOICE ) ) {
				ServiceLocator<SoundMgr>.Instance.unbindCpk( cpk_name );
			}
			foreach( string cpk_name in TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.BATTLE_VOICE ) ) {
				ServiceLocator<SoundMgr>.Instance.unbindCpk( cpk_name );
			}
			foreach( string cpk_name in TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CHAT_VOICE ) ) {
				ServiceLocator<SoundMgr>.Instance.unbindCpk( cpk_name );
			}
		}

		// The managers are kept only when the next scene continues the team or battle flow, such
		// as the make or search scene chosen on Exit, or the battle itself. Any other destination
		// deletes StageMgr and TeamBtMgr.
		switch ( (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.nextSceneID ) {
		case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
		case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
		case scene.SCENE_ID.SCENE_BATTLE:
		case scene.SCENE_ID.SCENE_STAGE_START:
			break;
		default:
			TSingleton<StageMgr>.delete();
			TSingleton<TeamBtMgr>.delete();
			break;
		}

		base.OnDestroy();
	}

	protected override void registAddScenes() {
		// Chat is one of these added scenes; SetupMember opens Chat.Instance for the local player
		// and Close closes it.
		m_addscene_list.Add( new AddScene( "Party", true ) );
		m_addscene_list.Add( new AddScene( "GetItem", true ) );
		m_addscene_list.Add( new AddScene( "Chat", true ) );
	}

	/// <summary>
	/// Number passed to SettingPlayer. It is pre-incremented before each human model spawn, so the
	/// first spawn after Awake gets 1.
	/// </summary>
	private int m_number = 0;

	protected override void Awake() {
		if( ServiceLocator<SoundMgr>.Instance != null ) {
			ServiceLocator<SoundMgr>.Instance.bindCpks( TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CARD_VOICE ) );
			ServiceLocator<SoundMgr>.Instance.bindCpks( TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.BATTLE_VOICE ) );
			ServiceLocator<SoundMgr>.Instance.bindCpks( TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CHAT_VOICE ) );
		}

		m_number = 0;
		base.Awake();
	}

	/// <summary>
	/// Loads the room placement, then the camera and map. Enter is set only if the state is still
	/// None or Wait, because a server callback may have moved to Exit while the asynchronous loads
	/// were running. A placement failure or a missing BattleFieldSetter leads straight to Exit.
	/// </summary>
	protected override IEnumerator PostStart() {
		m_start_btn.SetCountDown( false );
		m_comment.gameObject.SetActive( false );

		gameObject.AddComponent<battle.BattlePlacementManage>();
		gameObject.AddComponent<battle.BattleFieldSetter>();

		battle.BattleFieldSetter btl_field = battle.BattleFieldSetter.Instance;
		if( btl_field != null ) {
			btl_field.SettingPlacement( "placement_room", ( bool success ) => {
				if( !success ) {
					SetState( STATE.Exit );
					return;
				}
				if( m_state == STATE.None || m_state == STATE.Wait ) {
					btl_field.SettingCamera( battle.BattleCameraManage.CAMERA_TYPE.Matching );
					btl_field.SettingMap( -1, () => {
						if( m_state == STATE.None || m_state == STATE.Wait ) {
							SetState( STATE.Enter );
						}
					} );
				}
			} );
		}else {
			SetState( STATE.Exit );
		}

		yield return null;
	}

	protected override void OnUpdate() {
		UpdateMember();

		//募集中の仲間待ち
		if( ! m_is_member_reserve ) {
			return;
		}
		// The reservation counts as cleared when BattlesvMgr is gone or reports NONE. Clearing it
		// hides the waiting belt and re-enables the start button that OnMembersReserve disabled.
		if( TSingleton<BattlesvMgr>.Instance == null || TSingleton<BattlesvMgr>.Instance.IsRoomMemberReserve() == BATTLE5_MEMBER_TYPE.NONE ) {
			if( m_infobelt != null ) {
				m_infobelt.Close();
			}
			m_start_btn.IsDisable = false;
			m_is_member_reserve = false;
		}
	}

	//仲間情報窓を開く
	private void openWaitMemberWindow() {
		if( m_infobelt == null ) {
			UIMgr.create2DAsync( "Battle_InfoBelt", Global.getAnchor( Global.ANCHOR.C ).transform, ( GameObject a) => {
				if( a == null ) {
					return;
				}
				m_infobelt = a.GetComponent<ui.battle.InfoBelt>();
				m_infobelt.gameObject.SetActive( false );
				m_infobelt.setMsg( StrTable.format( StrTable.MAIN_ID.BATTLE, 2, 0 ) );
				m_infobelt.Open();
			}, null );
		}else {
			m_infobelt.Open();
		}
	}

	/// <summary>
	/// The back key does nothing while loading, leaving, counting down or entering battle.
	/// Otherwise one press closes the challenge window if it is open, or else toggles the leave
	/// confirmation window.
	/// </summary>
	public override void notifyBack() {
		switch( m_state ) {
			case STATE.None:
			case STATE.Exit:
			case STATE.Wait:
			case STATE.Battle:
			return;
		}
		if( IsOpenChallengeConfirmWindow() ) {
			ui.cmn.CmnChallengeConfirmWindow.Instance.Close();
		}else if( IsOpenConfirmationWindow() ) {
			CloseConfirmationWindow();
		}else {
			OpenConfirmationWindow();
		}
	}

	/// <summary>
	/// Acts only while the setup button is shown, which SetState allows only for the host.
	/// Confirming the dialog sends the reset request and hides the button. The server's reply
	/// arrives in OnRoomMatchingConditionReset.
	/// </summary>
	public void OnSendRoomMatchingConditionReset() {
		switch( m_state ) {
			case STATE.None:
			case STATE.Exit:
			case STATE.Wait:
			case STATE.Battle:
			return;
		}
		if( ! m_setup_btn.IsOpen ) {
			return;
		}

		TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
			StrTable.getString( 200, 10, 11 ),
			StrTable.getString( 200, 10, 12 ),
			StrTable.getString( 100, 0, 0 ),
			StrTable.getString( 100, 0, 10 ),
			() => {
				TSingleton<BattlesvMgr>.Instance.Client.SendRoomMatchingConditionResetRequest();
				if( m_setup_btn.IsOpen ) {
					m_setup_btn.Close();
				}
			}, null, null, null, true );
	}

	public void OnRoomMatchingConditionReset() {
		// After a reset the password panel is hidden.
		if( m_party_info.IsOpen ) {
			m_party_info.Close();
		}
	}

	/// <summary>
	/// Entries are ignored before the stage has loaded (None) and while leaving (Exit).
	/// SetState(Enter) later builds every panel from BattlesvMgr anyway.
	/// </summary>
	public void OnMembersEntry( RoomMemberInfo member_info ) {
		if( m_state == STATE.None ) {
			return;
		}
		if( m_state == STATE.Exit ) {
			return;
		}

		//遠隔仲間追加(メンバー情報)
		SetupMember( member_info );
	}

	/// <summary>
	/// Locks the start button and shows the waiting belt until OnUpdate sees the reservation clear.
	/// </summary>
	public void OnMembersReserve( RoomMemberReserveInfo reserve_info ) {
		if( m_state == STATE.None ) {
			return;
		}
		if( m_state == STATE.Exit ) {
			return;
		}

		//募集中の遠隔仲間
		m_start_btn.IsDisable = true;
		m_is_member_reserve = true;
		openWaitMemberWindow();
		SetupMember( reserve_info );
	}

	public void OnRoomDelete() {
		if( m_room_delete ) {
			return;
		}

		m_room_delete = true;
		// Closing the dialog leaves the room through Exit.
		TSingleton<DialogMgr>.Instance.openErrorDialog( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 10, 20 ), ( GameObject dialog ) => {
			TSingleton<DialogMgr>.Instance.onErrorDialogClose(dialog);
			SetState( STATE.Exit );
		} );
	}

	public void OnBattlesvClosed() {
		// Once the room is already exiting, a server close needs no dialog.
		if( m_state == STATE.Exit ) {
			return;
		}

		OnRoomDelete();
	}

	public void OnRoomCountdownStart( int count ) {
	}

	//カウントダウン開始
	public void OnRoomCountdownStartRequest( int result ) {
		if( result == 0 ) {
			SetState( STATE.Wait );	//カウント中は固定
		}
	}

	//リーダーがカウントダウンキャンセルした
	public void OnRoomCountdownCancel() {
		m_start_btn.OnCancel();
		// Normal reopens the quit button that Wait closed.
		SetState( STATE.Normal );	//通常部屋にもどす
	}

	public void OnRoomCountdownFinish() {
		SetState( STATE.Battle );
	}

	/// <summary>
	/// Every countdown failure ends in leaving the room after the error dialog is hidden.
	/// </summary>
	public void OnRoomCountdownFailed( int error_code, string message ) {
		TSingleton<DialogMgr>.Instance.openErrorDialog( message, ( GameObject dialog ) => {
			dialog.SetActive( false );
			SetState( STATE.Exit );
		} );
	}

	private void OnClickChallengeBtn() {
		// The host reads the boss id from its own boss info, and a guest reads it from the room
		// info. A missing record gives 0. A negative res_code shows the error dialog and the
		// window stays closed.
		int boss_id = 0;
		if( TSingleton<BattlesvMgr>.Instance.IsHostSelf() ) {
			boss_id = TSingleton<TeamBtMgr>.Instance.mbossInfo?.bossid ?? 0;
		}else {
			boss_id = TSingleton<TeamBtMgr>.Instance.mroomInfo?.bossid ?? 0;
		}

		TSingleton<TeamBtMgr>.Instance.ChallengeShowSend( boss_id, ( CommonReceiveData response ) => {
			if( response.res_code < 0 ) {
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref response, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				return;
			}
			OpenChallengeConfirmWindow();
		} );
	}

	/// <summary>
	/// The creation callback reaches the window through its singleton Instance rather than the
	/// returned object.
	/// </summary>
	public void OpenChallengeConfirmWindow() {
		if( ui.cmn.CmnChallengeConfirmWindow.Instance == null ) {
			UIMgr.create2DAsync( "Cmn_ChallengeConfirmWindow", Global.getAnchor( Global.ANCHOR.C ).gameObject.transform, ( GameObject obj ) => {
				if( obj == null ) {
					return;
				}
				OnOpenChallengeConfirmWindow();
			}, this );
		}else {
			OnOpenChallengeConfirmWindow();
		}
	}

	private void OnOpenChallengeConfirmWindow() {
		ui.cmn.CmnChallengeConfirmWindow.Instance.gameObject.SetActive( true );
		ui.cmn.CmnChallengeConfirmWindow.Instance.Open();
	}

	/// <summary>
	/// Closes every open panel and the chat. Used when leaving the room.
	/// </summary>
	private void Close() {
		if( m_stage_info_belt.IsOpen ) {
			m_stage_info_belt.Close();
		}
		if( m_comment.IsOpen ) {
			m_comment.Close();
		}
		if( m_party_info.IsOpen ) {
			m_party_info.Close();
		}
		if( m_start_btn.IsOpen ) {
			m_start_btn.Close();
		}
		if( m_quit_btn.IsOpen ) {
			m_quit_btn.Close();
		}
		if( m_setup_btn.IsOpen ) {
			m_setup_btn.Close();
		}
		if( m_challenge_btn.IsOpen ) {
			m_challenge_btn.Close();
		}
		if( Chat.Instance != null ) {
			Chat.Instance.Close();
		}
	}

	/// <summary>
	/// m_state is assigned only after the entry actions. An early return for a missing TeamBtMgr or
	/// BattlesvMgr therefore leaves the previous state in place, and the same request can be
	/// retried later.
	/// </summary>
	private void SetState( STATE state ) {
		if( m_state == state ) {
			return;
		}
		if( TSingleton<TeamBtMgr>.Instance == null ) {
			return;
		}
		if( TSingleton<BattlesvMgr>.Instance == null ) {
			return;
		}

		switch( state ) {
			case STATE.Enter:
			HostDisplaySettings();

			m_stage_info_belt.Open();
			m_quit_btn.Open();

			// The password panel is shown only when the room has a non-empty password.
			if( (0 < TSingleton<TeamBtMgr>.Instance.mroomPass.Length) ) {
				m_party_info.Open();
				m_party_info.SetPassword( TSingleton<TeamBtMgr>.Instance.mroomPass );
			}

			if( 0 < TSingleton<TeamBtMgr>.Instance.mroomComment.Length ) {
				m_comment.Open();
				m_comment.SetComment( TSingleton<TeamBtMgr>.Instance.mroomComment );
			}

			// The host gets the setup button only when entry is limited or a password is set,
			// since only those conditions can be reset.
			if( TSingleton<BattlesvMgr>.Instance.IsHostSelf() && ! m_setup_btn.IsOpen ) {
				if( TeamBtMgr.MAKE_IN_LIMIT.NO_LIMIT != TSingleton<TeamBtMgr>.Instance.MakeInLimit || ( 0 < TSingleton<TeamBtMgr>.Instance.mroomPass.Length ) ) {
					m_setup_btn.Open();
				}
			}

			// The challenge button appears when challenge progress exists. A guest takes it from
			// the first boss of the room's boss group, and an empty group counts as none.
			proto.ChallengeProgress[] challenge_progress = null;
			if( TSingleton<BattlesvMgr>.Instance.IsHostSelf() ) {
				challenge_progress = TSingleton<TeamBtMgr>.Instance.mbossInfo?.challenge;
			}else {
				proto.TeamBattleBossGroupInfo boss_group_info = TSingleton<TeamBtMgr>.Instance.mroomInfo?.boss_group;
				TeamBattleBossInfo boss_info = ( ( boss_group_info == null || boss_group_info.bosses.Length <= 0 ) ? null : boss_group_info.bosses[ 0 ] );
				challenge_progress = boss_info?.challenge;
			}
			if( challenge_progress != null && ! m_challenge_btn.IsOpen ) {
				m_challenge_btn.Open();
			}
			
			// Builds every member panel and model from the server's current member list.
			SetupMember();
			break;

			case STATE.Exit:
			Close();

			// After disconnecting, the next scene depends on what exists. With a StageMgr
			// (instanceNoCreate avoids creating one) the game goes to stage start. Otherwise it
			// returns to room making or room search according to the play mode. With neither
			// manager it goes home.
			TSingleton<BattlesvMgr>.Instance.Disconnect( true, ()=>{
				if( TSingleton<StageMgr>.instanceNoCreate != null ) {
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_STAGE_START, 0 );
				}else if( TSingleton<TeamBtMgr>.Instance != null ) {
					switch( TSingleton<TeamBtMgr>.Instance.mplayMode ) {
						case TeamBtMgr.PLAY_MODE.ROOM_CREATE:
						TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE, 0 );
						break;
						case TeamBtMgr.PLAY_MODE.ROOM_ENTER:
						TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH, 0 );
						break;
					}
				}else {
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_HOME, 0 );
				}
			});
			break;

			case STATE.Normal:
			if( ! m_quit_btn.IsOpen ) {
				m_quit_btn.Open();
			}
			break;

			case STATE.Wait:
			// The leave dialog, quit button and start button are all removed so that no one can
			// leave or restart during the countdown.
			CloseConfirmationWindow();
			if( m_quit_btn.IsOpen ) {
				m_quit_btn.Close();
			}
			if( m_start_btn.IsOpen ) {
				m_start_btn.Close();
			}
			break;

			case STATE.Battle:
			TSingleton<TeamBtMgr>.Instance.GoToBattleScene();
			break;
		}

		m_state = state;
	}

	/// <summary>
	/// Only the host sees the start button, and only while the server reports the minimum member
	/// count. It runs on Enter and on every frame that has queued model changes.
	/// </summary>
	private void HostDisplaySettings() {
		if( TSingleton<BattlesvMgr>.Instance == null ) {
			return;
		}
		if( ! TSingleton<BattlesvMgr>.Instance.IsHostSelf() ) {
			return;
		}

		//カウントダウンスタートボタンはホストのもののみ
		if( TSingleton<BattlesvMgr>.Instance.IsRoomMemberMinimum() ) {
			if( ! m_start_btn.IsOpen ) {
				m_start_btn.Open();
			}
		}else {
			if( m_start_btn.IsOpen ) {
				m_start_btn.Close();
			}
		}
	}

	/// <summary>
	/// Rotates the local player into panel 0 by swapping. For example, if the player is USER3, the
	/// order USER1, USER2, USER3, USER4 becomes USER3, USER2, USER1, USER4. Empty slots get a
	/// mercenary placeholder.
	/// </summary>
	private void SetupMember() {
		if( TSingleton<BattlesvMgr>.Instance == null ) {
			return;
		}

		//自分を一番前に
		BATTLE5_MEMBER_TYPE[] arthur_order_tbl = new BATTLE5_MEMBER_TYPE[] {
			BATTLE5_MEMBER_TYPE.USER1,
			BATTLE5_MEMBER_TYPE.USER2,
			BATTLE5_MEMBER_TYPE.USER3,
			BATTLE5_MEMBER_TYPE.USER4
		};
		BATTLE5_MEMBER_TYPE my_member_type = TSingleton<BattlesvMgr>.Instance.m_player_member_type;
		for( int i = 0; i < 4; ++i ) {
			if( arthur_order_tbl[ i ] == my_member_type ) {
				arthur_order_tbl[ i ] = arthur_order_tbl[ 0 ];
				arthur_order_tbl[ 0 ] = my_member_type;
				break;
			}
		}

		for( int i = 0, max = ui.battle.ArthurPanelSet.Instance.arthurpanels.Length; i < max; i++ ) {
			RoomMemberInfo member = TSingleton<BattlesvMgr>.Instance.GetRoomMemberInfo( arthur_order_tbl[ i ] );
			if( member != null ) {
				ui.battle.ArthurPanelSet.Instance.arthurpanels[ i ].initialize( arthur_order_tbl[ i ], member );
			}else {
				ui.battle.ArthurPanelSet.Instance.arthurpanels[ i ].initialize( arthur_order_tbl[ i ], ARTHUR_TYPE.MERCENARY, "", 0, 0, false );
			}
		}
		ui.battle.ArthurPanelSet.Instance.setDisplay( ui.battle.ArthurPanelSet.DISPLAY.NORMAL );

		// Relies on USER1 through USER4 preceding ENEMY1 in the enum. Each member found spawns its
		// model through the RoomMemberInfo overload.
		for( BATTLE5_MEMBER_TYPE i = BATTLE5_MEMBER_TYPE.USER1, max = BATTLE5_MEMBER_TYPE.ENEMY1; i < max; ++i ) {
			SetupMember( i );
		}
	}

	private void SetupMember( BATTLE5_MEMBER_TYPE member_type ) {
		if( TSingleton<BattlesvMgr>.Instance == null ) {
			return;
		}

		// A slot with no member is skipped here; its placeholder panel was already set up.
		RoomMemberInfo member = TSingleton<BattlesvMgr>.Instance.GetRoomMemberInfo( member_type );
		if( member == null ) {
			return;
		}

		SetupMember( member );
	}

	private void SetupMember( RoomMemberReserveInfo reserve_info ) {
		if( m_state == STATE.Exit ) {
			return;
		}
		if( reserve_info == null ) {
			return;
		}

		// Marks the reserved slot's panel as waiting for a recruited member.
		ui.battle.ArthurPanelBase member_panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel( reserve_info.member_type );
		if( member_panel != null ) {
			member_panel.RoomReserve( reserve_info );
		}
	}

	private void SetupMember( RoomMemberInfo member_info ) {
		if( m_state == STATE.Exit ) {
			return;
		}
		if( member_info == null ) {
			return;
		}

		ui.battle.ArthurPanelBase member_panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel( member_info.member_type );
		if( member_panel != null ) {
			member_panel.RoomIn( member_info );
		}

		// Chat is opened when the member is the local player.
		if( member_info.is_player ) {
			Chat.Instance.Open();
		}

		// is_cpu equal to 0 spawns the member's model. Any other value removes an existing model
		// from that slot.
		if( member_info.is_cpu == 0 ) {
			// The In entry is queued before the spawn starts. It stays inactive until loading
			// reports back, so UpdateMember and Ready wait for it.
			ModelInOut model_inout = new ModelInOut();
			model_inout.member_type = member_info.member_type;
			model_inout.inout	    = ModelInOut.IN_OUT.In;
			model_inout.timter      = System.DateTime.Now.AddSeconds( 0.4f );
			m_model_anim_list.Add( model_inout );

			battle.BattleFieldSetter.Instance.SettingPlayer( ++m_number, member_info.member_type, (ARTHUR_TYPE)member_info.arthur_type, member_info.costume_id, member_info.parts_ids, true, ( bool f ) => {
				// On spawn failure the entry is activated at once, so the queue still drains.
				if( ! f ) {
					model_inout.active = true;
					return;
				}
				// The model is hidden while the arrival effect plays. UpdateMember shows it once
				// the entry is active and 0.4 seconds after queueing have passed.
				TSingleton<EffectMgr>.Instance.create3DAsync( "ef_Btl_3D_MatchingIn", battle.BattleFieldSetter.Instance.GetPlayerPosition( member_info.member_type ), Quaternion.identity, null, 0.0f, ( GameObject b ) => {
					model_inout.active = true;

					if( b == null ) {
						return;
					}

					battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo( member_info.member_type );
					if( model_info == null ) {
						return;
					}

					model_info.chara_model.ModelObject.gameObject.SetActive( false );
				} );
			} );

		}else {
			battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo( member_info.member_type );
			if( model_info == null ) {
				// With no model to animate, it is deleted at once and nothing is queued.
				battle.BattleFieldSetter.Instance.DeleteModel( member_info.member_type );
			}else {
				ModelInOut model_inout = new ModelInOut();
				model_inout.member_type = member_info.member_type;
				model_inout.inout       = ModelInOut.IN_OUT.Out;
				model_inout.timter      = System.DateTime.Now.AddSeconds( 0.4f );
				m_model_anim_list.Add( model_inout );

				TSingleton<EffectMgr>.SafeInstance.create3DAsync( "ef_Btl_3D_MatchingOut", battle.BattleFieldSetter.Instance.GetPlayerPosition( member_info.member_type ), Quaternion.identity, null, 0.0f, ( GameObject effect ) => {
					model_inout.active = true;
					if( effect == null ) {
						// If the departure effect fails to load, the model is deleted immediately.
						// UpdateMember still calls DeleteModel when the entry comes due.
						battle.BattleFieldSetter.Instance.DeleteModel( member_info.member_type );
					}
				} );
			}
		}
	}

	private void UpdateMember() {
		if( 0 < m_model_anim_list.Count ) {
			System.DateTime now = System.DateTime.Now;
			// Walks from the end so that RemoveAt does not shift entries that are still to be
			// visited. An entry is finished only when it is active and its timter has passed.
			for( int i = m_model_anim_list.Count - 1; 0 <= i; i-- ) {
				if( !m_model_anim_list[i].active ) continue;
				if( now < m_model_anim_list[i].timter ) continue;

				BATTLE5_MEMBER_TYPE member_type = m_model_anim_list[i].member_type;
				switch( m_model_anim_list[i].inout ) {
					case ModelInOut.IN_OUT.In:
					battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo( member_type );
					if( model_info != null ) {
						model_info.chara_model.ModelObject.gameObject.SetActive( true );
						model_info.chara_model.Control.playWaitAnimation( true, true );
					}
					break;

					case ModelInOut.IN_OUT.Out:
					battle.BattleFieldSetter.Instance.DeleteModel( member_type );
					break;
				}

				m_model_anim_list.RemoveAt( i );
			}

			// These calls run every frame while the list is non-empty at the start of the frame,
			// even if nothing was finished.
			HostDisplaySettings();

			Ready();
		}
	}

	/// <summary>
	/// Reports loading finished only once the model queue is empty and the room is not exiting. The
	/// start sound plays first if the server says everyone has gathered.
	/// </summary>
	private void Ready() {
		if( m_state == STATE.Exit ) {
			return;
		}
		if( 0 < m_model_anim_list.Count ) {
			return;
		}
		bool is_gathered = TSingleton<BattlesvMgr>.Instance.IsRoomMemberGathered();
		if( is_gathered ) {
			Sound.onShotSE( Sound.SE_ID.ONLINE_BATTLE_START );
		}

		TSingleton<BattlesvMgr>.Instance.Client.SendRoomLoadingFinish();
	}

	private bool IsOpenConfirmationWindow() {
		return m_confirmation_window != null && m_confirmation_window.IsOpened;
	}

	private bool IsOpenChallengeConfirmWindow() {
		return ui.cmn.CmnChallengeConfirmWindow.Instance != null && ui.cmn.CmnChallengeConfirmWindow.Instance.IsOpened;
	}

	/// <summary>
	/// The left button's exit handler is attached once, when the window is created. Later calls
	/// only reopen the same window.
	/// </summary>
	private void OpenConfirmationWindow() {
		if( m_confirmation_window == null ) {
			UIMgr.create2DAsync( "Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, ( GameObject a ) => {
				if( a == null ) {
					return;
				}

				m_confirmation_window = a.GetComponent<ui.cmn.CmnWindow02>();
				if( m_confirmation_window == null ) {
					return;
				}
				m_confirmation_window.onLeftButtonFunc += () => {
					SetState( STATE.Exit );
				};
				m_confirmation_window.SetTitleText( StrTable.getString( 200, 10, 11 ) );
				m_confirmation_window.SetBodyText( StrTable.convTag( StrTable.getString( 200, 10, 10 ) ) );
				m_confirmation_window.SetLeftButtonText( StrTable.getString( 100, 0, 0 ) );
				m_confirmation_window.SetRightButtonText( StrTable.getString( 100, 0, 10 ) );
				// Auto close means either button also closes the window.
				m_confirmation_window.SetAutoClose( true );
				m_confirmation_window.Open();
			}, this );
		}else {
			m_confirmation_window.Open();
		}
	}

	private void CloseConfirmationWindow() {
		if( IsOpenConfirmationWindow() ) {
			m_confirmation_window.Close();
		}
	}
}
