/*
 * Keeps the client-side state of one battle-server session and routes the server's notices to a
 * per-mode handler. Initialize creates a new BattlesvClient and installs either TeamBattleMode or
 * TeamRaceMode as m_notify_mode. The public On* entry points forward CSV payloads to that mode.
 * The mode parses them, stores results in this singleton's fields and informs whichever room or
 * matching screen is open. Update has to run every frame: it polls the client, runs the mode's
 * DoUpdate while the battle is waiting, and moves the comeback and disconnect states along. Member
 * data is kept in a 12-slot array for team battle and in one RoomMemberInfoList per room for team
 * race.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================
/**
 *	BattlesvMgr.
 */
//=============================================================================
public partial class BattlesvMgr : TSingleton<BattlesvMgr>
{
	//! プレイモード.
	public enum PLAY_MODE
	{
		TEAMBATTLE = 0,		//!< バトル.
		TEAMRACE,			//!< レース.
	}

	//! 転送状態.
	public enum COMEBACK_STATE
	{
		/// <summary>
		/// Only NONE counts as no comeback; IsComeback returns true for EXEC, WAIT, READY and
		/// FAILED alike.
		/// </summary>
		NONE = 0,			//!< 無し.
		/// <summary>
		/// Entered from Update when the connection drops while the battle is in its ready wait.
		/// </summary>
		EXEC,				//!< 転送実行中.
		/// <summary>
		/// Entered from OnComebackResult. Update moves it to READY once no battle direction, result
		/// command or NPC event is playing.
		/// </summary>
		WAIT,				//!< 転送待機.
		READY,				//!< 再開準備完了.
		/// <summary>
		/// Entered from OnRoomComebackFailed. Because it is not NONE, OnGameClose keeps returning
		/// early until retire, Initialize or OnRoomComeback resets the state.
		/// </summary>
		FAILED,				//!< 再開失敗.
	}

	/// 通知モードの基底クラス.
	public class NotifyModeBase
	{
		/// <summary>
		/// Filled in by Initialize. A mode must be initialized before any of its callbacks can use
		/// the manager.
		/// </summary>
		protected BattlesvMgr m_btlsv_mgr;

		public NotifyModeBase()
		{
		}

		/// <summary>
		/// BattlesvMgr.Initialize calls this right after constructing the mode. The singleton is
		/// cached first so that DoInitialize overrides can already reach it.
		/// </summary>
		public void Initialize()
		{
			m_btlsv_mgr = TSingleton<BattlesvMgr>.Instance;

			DoInitialize();
		}

		protected virtual void DoInitialize()
		{
		}

		/// <summary>
		/// Update calls this only while the client is connected and either the battle is in its
		/// ready wait or IsWaitBattleEnd is true.
		/// </summary>
		public virtual void DoUpdate()
		{
		}

		/// <summary>
		/// The base mode never waits; TeamRaceMode returns true while it holds back a game-end
		/// notice.
		/// </summary>
		public virtual bool IsWaitBattleEnd()
		{
			return false;
		}

		public virtual void SendComeback()
		{
		}

		public virtual void OnConnect(){}
		public virtual void OnClose(){}
		public virtual void OnException( string msg, System.Exception error ){}
		public virtual void OnGameClose( string csv ){}

		public virtual void OnRoomCreateRequestResult( string csv_str ){}
		public virtual void OnRoomEnterRequestResult( string csv_str ){}
		public virtual void OnRoomMember( string csv_str ){}
		public virtual void OnRoomMemberReserve( string csv_str ){}
		public virtual void OnMemberChat( string csv_str ){}
		public virtual void OnRoomDelete( string csv_str ){}
		public virtual void OnRoomCountdownStart( string csv_str ){}
		public virtual void OnRoomCountdownFinish( string csv_str ){}
		public virtual void OnRoomCountdownFailed( string csv_str ){}
		public virtual void OnRoomCountdownCancel( string csv_str ){}
		public virtual void OnRoomCountdownStartRequestRes( string csv_str ){}
		public virtual void OnRoomMatchingConditionReset( string csv_str ){}
	}

	/// バトルモード通知クラス.
	public class TeamBattleMode : NotifyModeBase
	{
		private TeamBtMgr m_teambt_mgr;

		public TeamBattleMode() : base()
		{
		}

		protected override void DoInitialize()
		{
			m_teambt_mgr = TSingleton<TeamBtMgr>.Instance;
		}

		/// <summary>
		/// Sends the comeback request with the user id, the stored room's id and comeback token,
		/// and the battle result push index. m_room_info must be set, and SendComeback in the
		/// notify file checks this before calling here.
		/// </summary>
		public override void SendComeback()
		{
			proto.UserInfo uinfo = TSingleton<GameMgr>.Instance.User;
			RoomInfo room_info = m_btlsv_mgr.m_room_info;

			m_btlsv_mgr.m_btlsv_client
				.SendComeback
				(
					uinfo.userid,
					room_info.roomid,
					room_info.comeback_token,
					TSingleton<battle.BattleMgr>.Instance.battle_result_push_index
				);
		}

		public override void OnConnect()
		{
			// A connect is reported to the team battle manager only while that manager is in its
			// connecting step.
			if( !m_teambt_mgr.mbsvConnecting ){ return; }

			m_teambt_mgr.onBattleSvConnect();
		}

		public override void OnClose()
		{
			// The room screen may already be gone; in that case the close is not passed on.
			if( TeamRoom.Instance == null ){ return; }

			TeamRoom.Instance.OnBattlesvClosed();
		}

		public override void OnException( string msg, System.Exception error )
		{
			// Guards against an exception reported before DoInitialize cached the manager.
			if( m_teambt_mgr == null ){ return; }

			// Each pending step of the team battle manager gets its own failure answer, so one
			// exception can trigger several callbacks. The connecting step is answered through the
			// same callback that a successful connect uses.
			if( m_teambt_mgr.mbsvConnecting ){
				m_teambt_mgr.onBattleSvConnect();
			}
			if( m_teambt_mgr.mbsvRoomEntering ){
				// Room entering is answered with an empty receive data and a common data whose
				// result code is -3202. The enter request below is given the same code.
				proto.TeamBattleMultiRoomEnterReceiveData recv_data = new proto.TeamBattleMultiRoomEnterReceiveData();
				proto.CommonReceiveData cmn_data = new proto.CommonReceiveData();
				cmn_data.res_code = -3202;
				m_teambt_mgr.onTeamBattleMultiRoomEnter( ref recv_data, cmn_data );
			}
			if( m_teambt_mgr.mbsvRoomEnterRequesting ){
				m_teambt_mgr.onBattleSvRoomEnterRequest(
					-3202,
					String.Empty
				);
			}
			// Room creation is failed with -1 and a message that carries the exception text.
			if( m_teambt_mgr.mbsvRoomCreating ){
				m_teambt_mgr.onBattleSvRoomCreateRequest(
					-1,
					string.Format("例外が発生しました\n{0}",msg)
				);
			}
		}

		public override void OnGameClose( string csv )
		{
			// The retire flag is set before the comeback check, so it also holds during a
			// comeback. It keeps Update from raising a disconnect notice when the connection later
			// ends.
			m_btlsv_mgr.m_retire_flag = true;

			// During a comeback the connection is left open.
			if( m_btlsv_mgr.IsComeback() ) { return; }

			m_btlsv_mgr.m_btlsv_client.Close();
		}

		public override void OnRoomCreateRequestResult( string csv_str )
		{
			RoomCreateRequestResult recv_data = new RoomCreateRequestResult();
			recv_data.CsvParse( csv_str );

			// Room info and room id are stored only when the result code is 0, but the manager's
			// callback runs for every result code.
			if( recv_data.res_code == 0 ){
				m_btlsv_mgr.m_room_info = recv_data.room_info;
				m_teambt_mgr.m_btsv_room_id = recv_data.room_info.roomid;
			}

			m_teambt_mgr.onBattleSvRoomCreateRequest( recv_data.res_code, recv_data.res_str );
		}

		public override void OnRoomEnterRequestResult( string csv_str )
		{
			RoomEnterRequestResult recv_data = new RoomEnterRequestResult();
			recv_data.CsvParse( csv_str );

			if( recv_data.res_code == 0 ){
				m_btlsv_mgr.m_room_info = recv_data.room_info;
				m_teambt_mgr.m_btsv_room_id = recv_data.room_info.roomid;
			}

			m_teambt_mgr.onBattleSvRoomEnterRequest( recv_data.res_code, recv_data.res_str );
		}

		public override void OnRoomMember( string csv_str )
		{
			RoomMemberInfo recv_data = new RoomMemberInfo();
			recv_data.CsvParse( csv_str );

			// The member type's integer value indexes the 12-slot array directly. The reserve
			// entry of the same slot is cleared because the slot is now filled.
			m_btlsv_mgr.m_member_info_list[(int)recv_data.member_type] = recv_data;
			m_btlsv_mgr.m_member_reserve_list[(int)recv_data.member_type] = null;
			// Remembers which slot is the local player; GetRoomMemberInfoPlayer and IsHostSelf
			// read it.
			if( recv_data.is_player ){
				m_btlsv_mgr.m_player_member_type = recv_data.member_type;
			}

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnMembersEntry(
					recv_data
				);
			}
		}

		public override void OnRoomMemberReserve( string csv_str )
		{
			RoomMemberReserveInfo recv_data = new RoomMemberReserveInfo();
			recv_data.CsvParse( csv_str );

			// A reserve replaces any earlier reserve for the same slot; OnRoomMember clears it
			// when the member actually arrives.
			m_btlsv_mgr.m_member_reserve_list[(int)recv_data.member_type] = recv_data;

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnMembersReserve(
					recv_data
				);
			}
		}

		public override void OnMemberChat( string csv_str )
		{
			if( Chat.Instance != null ){
				MemberChat recv_data = new MemberChat();
				recv_data.CsvParse( csv_str );

				Chat.Instance.RecvChat(
					recv_data.member_type,
					recv_data.msg_id
				);
			}
		}

		public override void OnRoomDelete( string csv_str )
		{
			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomDelete();
			}
		}

		public override void OnRoomCountdownStart( string csv_str )
		{
			RoomCountdownStart recv_data = new RoomCountdownStart();
			recv_data.CsvParse( csv_str );

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomCountdownStart(
					recv_data.count
				);
			}
		}

		public override void OnRoomCountdownFinish( string csv_str )
		{
			// Kept on the singleton so that later reads such as getWinTeamRacePt can use it after
			// the screen has handled the notice.
			m_btlsv_mgr.m_roomcountdown_finish = new RoomCountdownFinish();
			m_btlsv_mgr.m_roomcountdown_finish.CsvParse( csv_str );

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomCountdownFinish();
			}
		}

		public override void OnRoomCountdownFailed( string csv_str )
		{
			RoomCountdownFailed recv_data = new RoomCountdownFailed();
			recv_data.CsvParse( csv_str );

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomCountdownFailed(
					recv_data.res_code,
					recv_data.res_str
				);
			}
		}

		public override void OnRoomCountdownCancel( string csv_str )
		{
			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomCountdownCancel();
			}
		}

		public override void OnRoomCountdownStartRequestRes( string csv_str )
		{
			RoomCountDownStartRequest recv_data = new RoomCountDownStartRequest();
			recv_data.CsvParse( csv_str );

			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomCountdownStartRequest(
					recv_data.flag
				);
			}
		}

		public override void OnRoomMatchingConditionReset( string csv_str )
		{
			if( TeamRoom.Instance != null ){
				TeamRoom.Instance.OnRoomMatchingConditionReset();
			}
		}
	}

	/// チームレースモード通知クラス.
	public class TeamRaceMode : NotifyModeBase
	{
		private TeamRaceMgr m_teamrc_mgr;
		/// <summary>
		/// A game-end notice held until no battle direction is playing. While it is non-null,
		/// IsWaitBattleEnd is true, and that keeps Update calling DoUpdate.
		/// </summary>
		private GameEndResult m_game_end;

		public TeamRaceMode() : base()
		{
		}

		protected override void DoInitialize()
		{
			m_teamrc_mgr = TSingleton<TeamRaceMgr>.Instance;
		}

		public override void DoUpdate()
		{
			// The held game end is applied only when no direction is playing, so the end sequence
			// never starts in the middle of one. Applying it sets retire, marks the battle end,
			// notifies the direction manager and closes the client.
			if( !TSingleton<BattleDirectionMgr>.Instance.isDirect() ){
				if( m_game_end != null ){
					m_btlsv_mgr.m_retire_flag = true;
					TSingleton<battle.BattleParamMgr>.Instance.setBattleEnd( m_game_end.end_type );
					m_game_end = null;
					TSingleton<BattleDirectionMgr>.Instance.notifyBattleEnd();
					m_btlsv_mgr.m_btlsv_client.Close();
					return;
				}
			}
			// Once an end is pending or the player has retired, no further race message is
			// announced.
			if( m_game_end != null ||
				m_btlsv_mgr.m_retire_flag ){
				return;
			}
			// A message is announced only when the queue has one and none is current.
			// popRaceMessage sets m_race_message and endRaceMessage clears it, so messages play
			// one at a time in arrival order.
			if( m_btlsv_mgr.isStackRaceMessage() &&
				m_btlsv_mgr.m_race_message == null ){
				TSingleton<BattleDirectionMgr>.Instance.notifyRaceMessage();
			}
		}

		public override bool IsWaitBattleEnd()
		{
			return (m_game_end != null);
		}

		/// <summary>
		/// Same arguments as the team battle request, but sent through SendComeback2.
		/// </summary>
		public override void SendComeback()
		{
			proto.UserInfo uinfo = TSingleton<GameMgr>.Instance.User;
			RoomInfo room_info = m_btlsv_mgr.m_room_info;

			m_btlsv_mgr.m_btlsv_client
				.SendComeback2(
					uinfo.userid,
					room_info.roomid,
					room_info.comeback_token,
					TSingleton<battle.BattleMgr>.Instance.battle_result_push_index
				);
		}

		public override void OnConnect()
		{
			// A connect is reported to the race manager only while it is waiting for the API game
			// start, and the call passes the client's actual connected state.
			if( !m_teamrc_mgr.m_is_api_game_start_wait ){ return; }

			m_teamrc_mgr.onConnectBtlSVReceive(
				m_btlsv_mgr.m_btlsv_client.IsConnected()
			);
		}

		public override void OnClose()
		{
			if( TeamRaceMatching.Instance == null ){ return; }

			TeamRaceMatching.Instance.OnBattlesvClosed();
		}

		public override void OnException( string msg, System.Exception error )
		{
			m_teamrc_mgr.onException( msg.ToString(), error );
		}

		public override void OnGameClose( string csv )
		{
			// The payload is parsed before the comeback check but is dropped if a comeback is in
			// progress.
			GameEndResult parse = new GameEndResult();
			parse.CsvParse( csv );

			if( m_btlsv_mgr.IsComeback() ) { return; }

			TSingleton<BattleDirectionMgr>.Instance.notifyCloseSynchroWait();

			// Only stored here; DoUpdate applies it later.
			m_game_end = parse;
		}

		public override void OnRoomCreateRequestResult( string csv_str )
		{
			RoomCreateRequestResult recv_data = new RoomCreateRequestResult();
			recv_data.CsvParse( csv_str );

			// Unlike team battle, race mode stores only the room info and no room id on the race
			// manager.
			if( recv_data.res_code == 0 ){
				m_btlsv_mgr.m_room_info = recv_data.room_info;
			}

			m_teamrc_mgr.onRoomCreateBtlSVReceive( recv_data.res_code, recv_data.res_str );
		}

		public override void OnRoomEnterRequestResult( string csv_str )
		{
			RoomEnterRequestResult recv_data = new RoomEnterRequestResult();
			recv_data.CsvParse( csv_str );

			if( recv_data.res_code == 0 ){
				m_btlsv_mgr.m_room_info = recv_data.room_info;
			}

			m_teamrc_mgr.onRoomEnterBtlSVReceive( recv_data.res_code, recv_data.res_str );
		}

		public override void OnRoomMember( string csv_str )
		{
			TmRaceRoomMemberInfo recv_data = new TmRaceRoomMemberInfo();
			recv_data.CsvParse( csv_str );

			// The room list is looked up by room id. A room not seen before gets a fresh list of
			// placeholders and is appended.
			RoomMemberInfoList tinfo
				= m_btlsv_mgr.m_tm_member_info_list.Find( (a) => (a.getRoomID() == recv_data.roomid) );

			if( tinfo == null ){
				tinfo = new RoomMemberInfoList( recv_data.roomid );
				m_btlsv_mgr.m_tm_member_info_list.Add( tinfo );
			}

			// Every member notice is followed by the re-sort below, so a newly added room moves to
			// its place by id.
			tinfo.addMember( recv_data );

			// Rooms are kept sorted by room id so that the list index is the display order. The
			// ids are compared directly, so any two ids order correctly.
			m_btlsv_mgr.m_tm_member_info_list.Sort( (a,b) => a.getRoomID().CompareTo( b.getRoomID() ) );

			if( recv_data.is_player ){
				m_btlsv_mgr.m_player_member_type = recv_data.member_type;
			}

			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnMembersEntry(
					recv_data
				);
			}
		}

		public override void OnMemberChat( string csv_str )
		{
			if( Chat.Instance != null ){
				TmRaceMemberChat recv_data = new TmRaceMemberChat();
				recv_data.CsvParse( csv_str );

				// Chats from any room other than the player's own, as TeamRaceMgr knows it, are
				// dropped.
				if( recv_data.roomid != TSingleton<TeamRaceMgr>.Instance.RoomId ){ return; }

				Chat.Instance.RecvChat(
					recv_data.member_type,
					recv_data.msg_id
				);
			}
		}

		public override void OnRoomDelete( string csv_str )
		{
			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomDelete();
			}
		}

		public override void OnRoomCountdownStart( string csv_str )
		{
			RoomCountdownStart recv_data = new RoomCountdownStart();
			recv_data.CsvParse( csv_str );

			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomCountdownStart(
					recv_data.count
				);
			}
		}

		public override void OnRoomCountdownFinish( string csv_str )
		{
			// The race finish data is stored in the RoomCountdownFinish property. Its clear points
			// are added to the running total, which sumTeamRacePt keeps at zero or above.
			m_btlsv_mgr.m_roomcountdown_finish = new TeamRaceRoomCountdownFinish();
			m_btlsv_mgr.m_roomcountdown_finish.CsvParse( csv_str );

			m_btlsv_mgr.sumTeamRacePt(
				m_btlsv_mgr.m_roomcountdown_finish.tmrc_clear_pt
			);

			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomCountdownFinish();
			}
		}

		public override void OnRoomCountdownFailed( string csv_str )
		{
			RoomCountdownFailed recv_data = new RoomCountdownFailed();
			recv_data.CsvParse( csv_str );

			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomCountdownFailed(
					recv_data.res_code,
					recv_data.res_str
				);
			}
		}

		public override void OnRoomCountdownCancel( string csv_str )
		{
			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomCountdownCancel();
			}
		}

		public override void OnRoomMatchingConditionReset( string csv_str )
		{
			if( TeamRaceMatching.Instance != null ){
				TeamRaceMatching.Instance.OnRoomMatchingConditionReset();
			}
		}
	}

	/// <summary>
	/// One race room's members, stored in a fixed array of Const.BATTLE5_USER_MAX slots that is
	/// indexed through BattleDefs.getUserMemberTypeIndex.
	/// </summary>
	public class RoomMemberInfoList
	{
		private long m_roomid;
		private RoomMemberInfo[] m_list = new RoomMemberInfo[Const.BATTLE5_USER_MAX];

		public RoomMemberInfoList( long roomid )
		{
			m_roomid = roomid;
			// Each slot starts as a temporary CPU placeholder with member type i+1. getMember
			// therefore returns non-null for a valid type until removeMember clears that slot.
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i ){
				m_list[i] = new RoomMemberInfo {
					roomid = roomid,
					member_type = (BATTLE5_MEMBER_TYPE)(i+1),
					userid = -1,
					lv = 0,
					arthur_type = i+1,
					job_type = i+1,
					hp_max = 0,
					atkp = 0,
					intp = 0,
					mndp = 0,
					is_cpu = 1,
					name = String.Empty,
					leader_cardid = -1,
					leader_fame = 0,
					leader_lv = 0,
					deck_rank = DECK_RANK.F,
					is_room_loading = 1,
					is_first_matching = false,
					costume_id = 0,
					is_player = false,
					is_temp_data = true,
				};
				// Zeroes the first seven parts ids of each placeholder.
				for( int j = 0; j < 7; ++j ){
					m_list[i].parts_ids[j] = 0;
				}
			}
		}

		public void setRoomID( long id )
		{
			// Changing the id does not re-sort m_tm_member_info_list; only OnRoomMember sorts it.
			m_roomid = id;
		}

		public long getRoomID()
		{
			return m_roomid;
		}

		public void addMember( RoomMemberInfo member )
		{
			if( member == null ){ return; }

			int type_idx = battle.BattleDefs.getUserMemberTypeIndex( member.member_type );
			// Member types that map outside the array are ignored without notice.
			if( type_idx < 0 || m_list.Length <= type_idx ){ return; }
			// When the slot still holds temporary data and the incoming member has no positive
			// user id, the incoming member is marked temporary too. With a positive user id, the
			// object is stored as received.
			if( m_list[type_idx].is_temp_data && member.userid <= 0 ){
				member.is_temp_data = true;
			}
			m_list[type_idx] = member;
		}

		public void removeMember( BATTLE5_MEMBER_TYPE member_type )
		{
			int type_idx = battle.BattleDefs.getUserMemberTypeIndex( member_type );
			if( type_idx < 0 || m_list.Length <= type_idx ){ return; }

			// Leaves the slot null, which makes IsRaceRoomMemberGathered report false for this
			// room.
			m_list[type_idx] = null;
		}

		public RoomMemberInfo getMember( BATTLE5_MEMBER_TYPE member_type )
		{
			int type_idx = battle.BattleDefs.getUserMemberTypeIndex( member_type );
			if( type_idx < 0 || m_list.Length <= type_idx ){ return null; }

			return m_list[type_idx];
		}
	}

	/// <summary>
	/// Initialize resets the selection time to this value; OnUserPhaseLimitTime later overwrites it
	/// with the server's value.
	/// </summary>
	private const float		CARD_SELECT_INIT_TIME		= 30f;		//!< カード選択初期時間(s).
	private const int		TEAMRACE_MAX_TEAM_NUM		= 2;		//!< レース最大チーム参加数.

	/// <summary>
	/// Indexed by the member type's integer value. The gathered, minimum and reserve checks read
	/// only slots 1 through USER4.
	/// </summary>
	private RoomMemberInfo[]								m_member_info_list = new RoomMemberInfo[ 12 ];
	private RoomMemberReserveInfo[]							m_member_reserve_list = new RoomMemberReserveInfo[ 12 ];
	/// <summary>
	/// Created only by Initialize in race mode. Team battle leaves it unset, so the race lookups
	/// depend on race mode.
	/// </summary>
	private List<RoomMemberInfoList>						m_tm_member_info_list;
	/// <summary>
	/// Set by Disconnect while connected. OnClosed runs it once and then clears it.
	/// </summary>
	private System.Action									m_disconnect_callback = null;
	private bool											m_disconnect_delete = false;
	/// <summary>
	/// Keeps Update from raising the disconnect notice more than once. OnConnected clears it, and a
	/// failed comeback sets it.
	/// </summary>
	private bool											m_disconnect_notify = false;
	private NotifyModeBase									m_notify_mode;
	/// <summary>
	/// Running team race point total, never below zero; Initialize does not reset it.
	/// </summary>
	private int												m_teamrace_pt;

	// ギミック系.
	private List<RaceMessage>								m_race_msg_list = new List<RaceMessage>();

	/// プロパティ.
	public BattlesvClient m_btlsv_client
	{
		get;
		private set;
	}
	// Other names callers use for the battle server client.
	public BattlesvClient Client { get { return m_btlsv_client; } }
	public BattlesvClient connection { get { return m_btlsv_client; } }
	public BattlesvClient sendMgr { get { return m_btlsv_client; } }
	public BattlesvClient server { get { return m_btlsv_client; } }
	public BattlesvClient getConnection() { return m_btlsv_client; }
	public BattlesvClient getBattleRoom() { return m_btlsv_client; }
	public RoomInfo m_room_info
	{
		get;
		set;
	}

	public BATTLE5_MEMBER_TYPE m_player_member_type
	{
		get;
		private set;
	}

	public RoomCountdownFinish m_roomcountdown_finish
	{
		get;
		private set;
	}

	public bool m_retire_flag
	{
		get;
		set;
	}

	public bool m_error_flag
	{
		get;
		set;
	}

	public bool m_loading_finish
	{
		get;
		set;
	}

	public bool m_game_continue
	{
		get;
		set;
	}

	// Set by the battle function: from the second battle on this client only observes.
	public bool m_observer
	{
		get;
		set;
	}

	// Server flag: every member of the game is dead; cleared on comeback.
	public bool isAllGameMemberDead
	{
		get;
		set;
	}

	// No next battle was started by the server, so this game is the last one.
	public bool isFinalGame
	{
		get{ return !m_game_continue; }
	}

	// The server has started a further battle of this game.
	public bool m_is_battle
	{
		get{ return m_game_continue; }
	}

	// The selection time has run out.
	public bool is_timer_end
	{
		get{ return m_select_limit_time <= 0f; }
	}

	// Area the battle was restored into (0 when none).
	public int area_id
	{
		get{ return TSingleton<battle.BattleMgr>.Instance != null ? TSingleton<battle.BattleMgr>.Instance.area_id_default : 0; }
	}

	// The game end has already been received from the server.
	public bool AlreadyCheckAllFinish()
	{
		return m_is_wait_battle_end;
	}

	public COMEBACK_STATE m_comeback_state
	{
		get;
		set;
	}

	public float m_select_limit_time
	{
		get;
		private set;
	}

	public PLAY_MODE m_play_mode
	{
		get;
		private set;
	}

	public int m_tmrace_member_info_num
	{
		// Reads the race room list, so it is valid only in race mode.
		get{ return m_tm_member_info_list.Count; }
	}

	public List<RoomMemberInfoList> m_tmrace_member_info_list
	{
		get{ return m_tm_member_info_list; }
	}

	public GimmickPreview m_gimmick_preview
	{
		get;
		private set;
	}

	public GimmickFix m_gimmick_fix
	{
		get;
		private set;
	}

	public GimmickAction m_gimmick_action
	{
		get;
		private set;
	}

	public GimmickComeback m_gimmick_comeback
	{
		get;
		private set;
	}

	public RaceMessage m_race_message
	{
		get;
		private set;
	}

	public bool m_is_wait_battle_end
	{
		// Delegates to the current mode, so Initialize must have run.
		get{ return m_notify_mode.IsWaitBattleEnd(); }
	}

	// ミュート設定.
	public int m_mute_bit_flags
	{
		get;
		private set;
	}

	// 初期化処理.
	public BattlesvMgr Initialize( PLAY_MODE play_mode, bool frist_battle )
	{
		// Every Initialize starts with a new client object.
		m_btlsv_client = new BattlesvClient();
		if( frist_battle ){ // [Error]First-chance exception in ... で死ぬ対策
			m_player_member_type = m_player_member_type;
		} else {
			m_player_member_type = BATTLE5_MEMBER_TYPE.NONE;
		}

		m_comeback_state = COMEBACK_STATE.NONE;

		m_select_limit_time = CARD_SELECT_INIT_TIME;
		m_play_mode = play_mode;

		m_retire_flag = false;
		m_loading_finish = false;
		m_game_continue = false;

		m_gimmick_preview = null;
		m_gimmick_fix = null;
		m_gimmick_action = null;
		m_gimmick_comeback = null;
		m_race_message = null;

		// The mode is chosen here, and its Initialize runs after the switch so that DoInitialize
		// can cache the matching manager singleton.
		switch( m_play_mode ){
		case PLAY_MODE.TEAMBATTLE:
			m_notify_mode = new TeamBattleMode();
			break;
		case PLAY_MODE.TEAMRACE:
			m_notify_mode = new TeamRaceMode();
			// The room lists are seeded with the player's room id for the first slot and 0 for the
			// second, one list per slot up to Const.TEAMRACE_ROOM_MAX.
			long[] max_room_id = { TSingleton<TeamRaceMgr>.Instance.RoomId, 0 };
			m_tm_member_info_list = new List<RoomMemberInfoList>();
			for( int i = 0; i < Const.TEAMRACE_ROOM_MAX; ++i ){
				m_tm_member_info_list.Add( new RoomMemberInfoList( max_room_id[i] ) );
			}
			break;
		}

		m_notify_mode.Initialize();

		// Returns the singleton so the call can be chained.
		return this;
	}

	//メッセージポーリング.
	public void Update()
	{
		// Nothing is polled before Initialize has created a client.
		if( m_btlsv_client == null ){ return; }

		// Poll runs first, so any callbacks it triggers update state before the checks below read
		// it.
		m_btlsv_client.Poll();

		if( m_btlsv_client.IsConnected() ) {
			if( TSingleton<battle.BattleMgr>.Instance != null ){
				if( TSingleton<battle.BattleMgr>.Instance.m_is_ready_wait
				||  m_notify_mode.IsWaitBattleEnd() ){
					m_notify_mode.DoUpdate();
				}
			}

			// Only WAIT is acted on; the other comeback states are advanced by notices from the
			// server or by Update's disconnect branch.
			switch( m_comeback_state ){
			default:break;
			case COMEBACK_STATE.WAIT:
				if( TSingleton<BattleDirectionMgr>.Instance.isDirect()
				||  TSingleton<battle.BattleResultCmdMgr>.Instance.isDirect()
				||  TSingleton<NPCEventMgr>.Instance.isEvent()
				){break;}

				m_comeback_state = COMEBACK_STATE.READY;
				TSingleton<BattleDirectionMgr>.Instance.notifyReadyToComeback();
				break;
			}
		} else {
			// A lost connection counts as a disconnect only if the player has not retired, no
			// error notice has arrived, the battle is in its ready wait, and no disconnect has
			// been reported yet. The state then becomes EXEC and the direction manager is told.
			if( !m_retire_flag
			&&	!m_error_flag
			&&	TSingleton<battle.BattleMgr>.Instance != null
			&&  TSingleton<battle.BattleMgr>.Instance.m_is_ready_wait
			&&	!m_disconnect_notify
			){
				m_disconnect_notify = true;
				m_comeback_state = COMEBACK_STATE.EXEC;
				TSingleton<BattleDirectionMgr>.Instance.notifyDisconnect();
			}
		}
	}

	/// 切断.
	public void Disconnect( bool is_deleteOn, System.Action disconnect_callback )
	{
		// While connected, the callback and delete request are stored and the client is closed;
		// OnClosed runs them when the close is reported. Otherwise both happen immediately.
		if( IsConnected() ){
			m_disconnect_callback = disconnect_callback;
			m_disconnect_delete = is_deleteOn;
			m_btlsv_client.Close();
		} else {
			if( disconnect_callback != null ){
				disconnect_callback();
			}
			if( is_deleteOn ){
				TSingleton<BattlesvMgr>.delete();
			}
		}
	}

	/// 接続状態を取得します.
	public bool IsConnected()
	{
		if( m_btlsv_client == null ){ return false; }

		return m_btlsv_client.IsConnected();
	}

	/// 転送中か?.
	public bool IsComeback()
	{
		return m_comeback_state != COMEBACK_STATE.NONE;
	}

	/// ルームメンバ情報取得.
	public RoomMemberInfo GetRoomMemberInfo( BATTLE5_MEMBER_TYPE member_type )
	{
		int index = (int)member_type;
		// Accepts member types 0 through 11, the range of the 12-slot array, and returns null
		// outside it.
		if( index < 0 || 12 <= index ){ return null; }
		return m_member_info_list[index];
	}

	/// プレイヤーのメンバ情報取得.
	public RoomMemberInfo GetRoomMemberInfoPlayer()
	{
		return GetRoomMemberInfo( m_player_member_type );
	}

	/// 最低プレイ人数以上にそろっているかを確認する.
	public bool IsRoomMemberMinimum()
	{
		// Example: if game_start_member_num is 2 and slots 1 to USER4 hold two human members and
		// one CPU, user_num is 2 and the result is true.
		int user_num = 0;

		// プレイヤー以外の人数をカウントする
		for( int i = 1; i <= (int)BATTLE5_MEMBER_TYPE.USER4; ++i ){
			if( m_member_info_list[i] == null ){ continue; }
			if( m_member_info_list[i].is_cpu == 1 ){ continue; }
			
			user_num++;
		}

		// m_room_info must be set; the count covers non-CPU members in slots 1 through USER4.
		return (m_room_info.game_start_member_num <= user_num);
	}

	/// 全員がそろったか？.
	public bool IsRoomMemberGathered()
	{
		// Any empty slot or CPU slot between 1 and USER4 means the room is not full.
		for( int i = 1; i <= (int)BATTLE5_MEMBER_TYPE.USER4; ++i ){
			if( m_member_info_list[i] == null ){ return false; }
			if( m_member_info_list[i].is_cpu == 1 ){ return false; }
		}

		return true;
	}

	/// 予約メンバ情報取得.
	public BATTLE5_MEMBER_TYPE IsRoomMemberReserve()
	{
		// Returns the first reserved slot in ascending order, or NONE if there is none.
		for( int i = 1; i <= (int)BATTLE5_MEMBER_TYPE.USER4; ++i ){
			if( m_member_reserve_list[i] == null ){ continue; }
			if( m_member_reserve_list[i].isReserve ){
				return m_member_reserve_list[i].member_type;
			}
		}
		return BATTLE5_MEMBER_TYPE.NONE;
	}

	/// 該当メンバがホストかを確認する.
	public bool IsHostMember( BATTLE5_MEMBER_TYPE member_type )
	{
		// Requires m_room_info to be set.
		return (member_type == m_room_info.owner_member_type);
	}

	/// プレイヤーのメンバがホストかを確認する.
	public bool IsHostSelf()
	{
		return IsHostMember( m_player_member_type );
	}

	/// バトルゲーム速度取得.
	public float GetBattleGameSpeed()
	{
		// game_speed is a percentage; for example, 150 becomes 1.5.
		return m_room_info.game_speed * 0.01f;
	}

	/// ルームメンバ情報取得.
	public RoomMemberInfo GetRaceRoomMemberInfo( BATTLE5_MEMBER_TYPE member_type, long roomid )
	{
		// Only member types 0 through 4 are looked up; any other value returns null.
		if( (int)member_type < 0 || 4 < (int)member_type ){
			return null;
		}

		RoomMemberInfoList tinfo
			= m_tm_member_info_list.Find( a => (a.getRoomID() == roomid) );

		if( tinfo == null ){ return null; }

		return tinfo.getMember( member_type );
	}

	/// プレイヤーのメンバ情報取得.
	public RoomMemberInfo GetRaceRoomMemberInfoPlayer()
	{
		return GetRaceRoomMemberInfo(
			m_player_member_type,
			TSingleton<TeamRaceMgr>.Instance.RoomId
		);
	}

	/// 表示順に応じたのRoomIdを返す
	public long getOrderOfRaceRoomID( int order_index )
	{
		// An index past the end of the list returns 0 instead of a room id.
		if( m_tmrace_member_info_num <= order_index ){ return 0; }
		return m_tm_member_info_list[order_index].getRoomID();
	}

	/// 表示順に応じたのRoomIdを返す
	public int getOrderOfRaceIndex( long roomid )
	{
		// Returns -1 when no list has the room id, as List.FindIndex does.
		return m_tm_member_info_list.FindIndex( a => (a.getRoomID() == roomid) );
	}

	/// 全員がそろったか？.
	public bool IsRaceRoomMemberGathered()
	{
		// Every room must have human members in types 1 to 4. Placeholders carry is_cpu 1, so a
		// room that is not yet filled counts as not gathered.
		foreach( RoomMemberInfoList tinfo in m_tm_member_info_list ){
			if( tinfo == null ){ return false; }
			for( int i = 1; i < 5; ++i ){
				RoomMemberInfo info = tinfo.getMember( (BATTLE5_MEMBER_TYPE)i );
				if( info == null ){ return false; }
				if( info.is_cpu == 1 ){ return false; }
			}
		}

		return true;
	}

	/// 該当メンバがホストかを確認する.
	public bool IsRaceHostMember( BATTLE5_MEMBER_TYPE member_type, long roomid )
	{
		// Only the player's own room has its owner in m_room_info, so every other room answers
		// false.
		if( roomid != TSingleton<TeamRaceMgr>.Instance.RoomId ){ return false; }
		return (member_type == m_room_info.owner_member_type);
	}

	/// プレイヤーのメンバがホストかを確認する.
	public bool IsRaceHostSelf()
	{
		return IsRaceHostMember(
			m_player_member_type,
			TSingleton<TeamRaceMgr>.Instance.RoomId
		);
	}

	/// ギミック予告の終了.
	public void endGimmickPreview()
	{
		// The end methods each clear the notice stored by the matching On handler, leaving null
		// until the next notice arrives.
		m_gimmick_preview = null;
	}

	/// ギミック強制効果付与の終了.
	public void endGimmickFix()
	{
		m_gimmick_fix = null;
	}

	/// ギミック効果発動の終了.
	public void endGimmickAction()
	{
		m_gimmick_action = null;
	}

	/// ギミック解除の終了.
	public void endGimmickComeback()
	{
		m_gimmick_comeback = null;
	}

	/// レースメッセージの終了.
	public void endRaceMessage()
	{
		m_race_message = null;
	}

	/// 未処理のレースメッセージがあるか?.
	public bool isStackRaceMessage()
	{
		return 0 < m_race_msg_list.Count;
	}

	/// 先頭のレースメッセージを取り出す.
	public RaceMessage popRaceMessage()
	{
		// Removes the oldest queued message and makes it current, which blocks
		// TeamRaceMode.DoUpdate from announcing another one.
		if( m_race_msg_list.Count <= 0 ){ return null; }

		RaceMessage msg = m_race_msg_list[0];
		m_race_msg_list.RemoveAt( 0 );
		m_race_message = msg;
		return msg;
	}

	/// チームレースポイント取得.
	public int getTeamRacePt()
	{
		return m_teamrace_pt;
	}

	/// チームレースポイント加算.
	public void sumTeamRacePt( int pt )
	{
		// Example: with a total of 30, adding -50 gives -20, which is clamped to 0.
		m_teamrace_pt += pt;
		if( m_teamrace_pt <= 0 ){
			m_teamrace_pt = 0;
		}
	}

	/// 勝利時のチームレースポイント取得.
	public int getWinTeamRacePt()
	{
		// The enemy points are indexed by the battle result push index; an index past the array
		// returns 0.
		int index = TSingleton<battle.BattleMgr>.Instance.battle_result_push_index;
		if( m_roomcountdown_finish.enemy_pt.Length <= index ){ return 0; }
		return m_roomcountdown_finish.enemy_pt[index];
	}
}
