/*
 * Front end for the battle system. It picks one mode-specific battle function on initialize and
 * forwards lifecycle calls and state queries to it. Every forwarded property and method falls back
 * to a fixed default when no function exists. Between initialize and release, automatic file-cache
 * clearing is turned off. The manager also handles retiring from a battle and playing movies once
 * per battle, keeping a list of movie names already played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui.battle;
using chr;
using scene;

namespace battle
{
	/// <summary>
	/// 戦闘システムのマネージャクラス.
	/// </summary>
	public class BattleMgr : TSingleton< BattleMgr >
	{
		/// <summary>
		/// Null before initialize, after release, and after initialize with a mode that has no case
		/// in the switch.
		/// </summary>
		private BattleFunctionBase m_function = null;
		private MoviePlayer_forMana m_movie = null;
		private bool m_is_movie_skip = false;
		private List< string > m_movie_played_list = new List< string >();

		/// <summary>
		/// The properties below read or write through this object. When it is null, getters return
		/// a default (for example -1 for IDs and counts, false for most flags, true for
		/// isRetireEnable and isSkipEnable), and setters do nothing.
		/// </summary>
		public BattleFunctionBase battleFunction{ get{ return m_function; } }

		public BATTLE5_MODE battleMode{
			get{
				if( battleFunction == null ){
					return BATTLE5_MODE.EXPLORE;
				}
				return battleFunction.BattleMode;
			}
		}

		public bool is2D{
			get{
				if( battleFunction == null ){
					return false;
				}
				return battleFunction.Is2D;
			}
		}

		public bool isBattle{
			get{
				if( battleFunction == null ){
					return false;
				}
				return battleFunction.IsBattle;
			}
		}

		public CONTINUE_MODE continueMode{
			get{
				if( battleFunction == null ){
					return CONTINUE_MODE.NONE;
				}
				return battleFunction.ContinueMode;
			}
		}

		public bool isRetireEnable{
			get{
				if( battleFunction == null ){
					return true;
				}
				return battleFunction.isRetireEnable;
			}
		}

		public bool isSkipEnable{
			get{
				if( battleFunction == null ){
					return true;
				}
				return battleFunction.isSkipEnable;
			}
		}

		public bool isTutorial{
			get{
				if( battleFunction == null ){
					return false;
				}
				return battleFunction.IsTutorial;
			}
		}

		public bool isClear{
			get{
				if( battleFunction == null ){
					return false;
				}
				return battleFunction.isClear;
			}
		}

		public bool isPause{
			get{
				if( battleFunction == null ){
					return false;
				}
				return battleFunction.isPause;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				battleFunction.isPause = value;
			}
		}

		public int stageID{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.stageID;
			}
		}
		
		public int questID{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.questID;
			}
		}

		public int floorID{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.floorID;
			}
		}

		public int waveNo{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.BattleIdx;
			}
		}

		public int waveMax{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.BattleMax;
			}
		}

		public int turnNo{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.turnNo;
			}
		}

		public NEXTBATTLE_TYPE nextBattleType{
			get{
				if( battleFunction == null ){
					return NEXTBATTLE_TYPE.NONE;
				}
				return battleFunction.NextBattleType;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				battleFunction.NextBattleType = value;
			}
		}

		public int continueCount{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.continueCount;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				battleFunction.continueCount = value;
			}
		}

		public int retryCount{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.retryCount;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				battleFunction.retryCount = value;
			}
		}

		public ARTHUR_OPERATE_MODE arthur_operate_mode{
			get{
				if( battleFunction == null ){
					return ARTHUR_OPERATE_MODE.ALL_MANUAL;
				}
				return battleFunction.arthur_operate_mode;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				// After the mode changes, the end button is told to refresh, if one exists.
				battleFunction.arthur_operate_mode = value;
				if( TMonoBehaviourSingleton< EndBtn >.instance != null ) {
					TMonoBehaviourSingleton< EndBtn >.instance.onChangeAction();
				}
			}
		}

		public BATTLE_SPEED_MODE battleSpeedMode{
			get{
				if( battleFunction == null ){
					return BATTLE_SPEED_MODE.SPEED_DEFAULT;
				}
				return battleFunction.BattleSpeedMode;
			}
			set{
				if( battleFunction == null ){
					return;
				}
				// The speed button is notified so its display follows the new mode.
				battleFunction.BattleSpeedMode = value;
				if( TMonoBehaviourSingleton< SpeedChangeBtn >.instance != null ) {
					TMonoBehaviourSingleton< SpeedChangeBtn >.instance.onChangeSpeedMode();
				}
			}
		}

		public bool isMovieSkip{
			get{ return m_is_movie_skip; }
			set{ m_is_movie_skip = value; }
		}

		// Flags that the direction and the plugin set during a fight.
		private bool m_is_resurrect_timing = false;
		private bool m_setup_player = false;
		private bool m_is_force_chg_model = false;
		private bool m_is_debug_guest_on = false;
		private bool m_is_story_deck_shuffle_off = false;
		private bool m_is_skip_story_sv_idx = false;
		private int m_area_id_default = 0;
		private int m_battle_kill_cnt = 0;

		public bool isResurrectTiming{ get{ return m_is_resurrect_timing; } set{ m_is_resurrect_timing = value; } }
		public bool setupPlayer{ get{ return m_setup_player; } set{ m_setup_player = value; } }
		public bool isForceChgModel{ get{ return m_is_force_chg_model; } set{ m_is_force_chg_model = value; } }
		public bool isDebugGuestOn{ get{ return m_is_debug_guest_on; } set{ m_is_debug_guest_on = value; } }
		public bool is_story_deck_shuffle_off{ get{ return m_is_story_deck_shuffle_off; } set{ m_is_story_deck_shuffle_off = value; } }
		public int area_id_default{ get{ return m_area_id_default; } set{ m_area_id_default = value; } }
		public int battle_kill_cnt{ get{ return m_battle_kill_cnt; } set{ m_battle_kill_cnt = value; } }

		public bool isSkipStorySvIdx(){
			return m_is_skip_story_sv_idx;
		}

		/// <summary>
		/// Arena battles are the PvP modes.
		/// </summary>
		public bool is_arena{
			// Derived from battleMode, so with no function it reads EXPLORE and is false.
			get{ return battleMode == BATTLE5_MODE.PVP || battleMode == BATTLE5_MODE.PVP_ONLINE; }
		}
		public bool isOnline{ get{ return BattleDefs.isOnlineBattle(); } }

		/// <summary>
		/// The fight is set up and running, so the server may be waited on and results played.
		/// </summary>
		public bool m_is_ready_wait{ get{ return isBattle; } }
		public bool m_is_sequence_finish_battle{ get{ return isBattle; } }
		public bool isRun(){
			return isBattle;
		}

		/// <summary>
		/// The fight the results are pushed for (the current battle index).
		/// </summary>
		public int battle_result_push_index{ get{ return waveNo; } }

		/// <summary>
		/// The battle is decided once the end type leaves STAY.
		/// </summary>
		public bool battle_done{
			get{
				if( TSingleton< BattleParamMgr >.instance == null ){
					return false;
				}
				// False while there is no BattleParamMgr instance.
				return TSingleton< BattleParamMgr >.instance.battle_end_type != BATTLE_END_TYPE.STAY;
			}
		}

		/// <summary>
		/// Fights won so far and the fights needed to win the game.
		/// </summary>
		public int now_member_win_num{
			get{
				if( battleFunction == null ){
					return 0;
				}
				return battleFunction.BattleCount;
			}
		}
		public int max_member_win_num{
			get{
				if( battleFunction == null ){
					return 0;
				}
				return battleFunction.BattleMax;
			}
		}

		public int comebackBattleIdx{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.ComebackBattleIdx;
			}
		}
		public int comebackBattleProgress{
			get{
				if( battleFunction == null ){
					return -1;
				}
				return battleFunction.ComebackProgress;
			}
		}

		/// <summary>
		/// Burst can be used when a user member has a buddy set.
		/// </summary>
		public bool isBurstEnable{
			get{
				if( TSingleton< BattleParamMgr >.instance == null ){
					return false;
				}
				// Returns true at the first user slot whose member has a buddy set. Empty slots
				// are skipped.
				for( int i = 0; i < Const.BATTLE5_USER_MAX; i++ ){
					MemberData member = TSingleton< BattleParamMgr >.instance.getMemberData( BattleDefs.cnvIndex2UserMemberType( i ) );
					if( member != null && member.arthur != null && member.arthur.isSetBuddy() ){
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// A PvP fight in which at least half of the user members are dead.
		/// </summary>
		public bool isHalfDeadPvP{
			get{
				if( !is_arena || TSingleton< BattleParamMgr >.instance == null ){
					return false;
				}
				int member_num = 0;
				int dead_num = 0;
				for( int i = 0; i < Const.BATTLE5_USER_MAX; i++ ){
					MemberData member = TSingleton< BattleParamMgr >.instance.getMemberData( BattleDefs.cnvIndex2UserMemberType( i ) );
					if( member == null ){
						continue;
					}
					member_num++;
					if( member.isDead() ){
						dead_num++;
					}
				}
				// Empty slots are not counted. Example: 3 members with 2 dead gives 4 >= 3, true;
				// with 1 dead, 2 >= 3 is false. With no members the result is false.
				return member_num > 0 && dead_num * 2 >= member_num;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public bool initialize( BATTLE5_MODE battle_mode, bool is_continue ){
			// Cache auto-clearing stays off for the whole battle; release turns it back on.
			if( ServiceLocator< FileLoader >.instance != null ) {
				ServiceLocator< FileLoader >.instance.autoClearCache = false;
			}

			// Any previous function is released first, so calling initialize again replaces the
			// battle state instead of stacking it.
			if( m_function != null ) {
				m_function.release();
				m_function = null;
			}
			switch( battle_mode )
			{
				case( BATTLE5_MODE.EXPLORE ):
				case( BATTLE5_MODE.STORY ):
					m_function = new BattleSoloFunction();
					break;
				case( BATTLE5_MODE.TEAMBATTLE ):
					m_function = new BattleTeamFunction();
					break;
				case( BATTLE5_MODE.PVP ):
					m_function = new BattlePvPFunction();
					break;
				case( BATTLE5_MODE.PVP_ONLINE ):
					m_function = new BattlePvPOnlineFunction();
					break;
				case( BATTLE5_MODE.TEAMRACE ):
					m_function = new BattleTeamRaceFunction();
					break;
			}
			if( m_function != null ) {
				return m_function.initialize( battle_mode, is_continue );
			}
			// Reached for modes without a case, such as TUTORIAL, which leaves m_function null.
			return false;
		}

		/// <summary>
		/// 開放処理.
		/// </summary>
		public void release() {
			// Order: the battle function, then the file cache setting, then the current movie, and
			// finally the singleton itself.
			if( m_function != null ) {
				m_function.release();
				m_function = null;
			}
			if( ServiceLocator< FileLoader >.instance != null ) {
				ServiceLocator< FileLoader >.instance.autoClearCache = true;
			}
			if( m_movie != null ) {
				m_movie.release();
				m_movie = null;
			}
			TSingleton< BattleMgr >.delete();
		}

		/// <summary>
		/// 更新処理.
		/// </summary>
		/// <param name="delta_time">waitを無視した間隔.</param>
		/// <param name="delta_time_with_wait">waitを含めた間隔.</param>
		public void update( float delta_time, float delta_time_with_wait ) {
			if( m_function == null ) {
				return;
			}
			m_function.update( delta_time, delta_time_with_wait );
		}

		public void battleStart() {
			if( m_function == null ) {
				return;
			}
			m_function.battleStart();
		}

		public void battleEnd() {
			if( m_function == null ) {
				return;
			}
			m_function.battleEnd();
		}

		/// <summary>
		/// リタイヤ処理.
		/// </summary>
		public void retire() {
			// TUTORIAL is handed to the direction manager and does not change scene. Other modes
			// take the route matching the battle type and then go home. The exceptions are when a
			// PvP server manager or PvPMgr handles the exit and returns early.
			switch( battleMode )
			{
				case( BATTLE5_MODE.TUTORIAL ):
					TSingleton<BattleDirectionMgr>.instance.onExecRetire();
					break;
				default:
					if( BattleDefs.isOnlineBattle() ) {
						// The battle server is sent a retire and also retires locally. If no PvP
						// server manager exists, execution falls through to the home scene change.
						if( TSingleton< BattlesvMgr >.instanceNoCreate != null ) {
							TSingleton< BattlesvMgr >.instance.m_btlsv_client.SendRetire();
							TSingleton< BattlesvMgr >.instance.retire();
						}
						if( TSingleton< PvPsvMgr >.instanceNoCreate != null ) {
							TSingleton< PvPsvMgr >.instance.SendRetire();
							return;
						}
					} else if( battleMode == BATTLE5_MODE.PVP ) {
						if( TSingleton< PvPMgr >.instance != null ) {
							TSingleton< PvPMgr >.instance.PvPSkip();
							return;
						}
					} else {
						// ロード画面を挟まないようにしたのでここでハイスコア送信.
						TSingleton< ResultMgr >.instance.setTempInfoBattle( false );
						TSingleton< ResultMgr >.instance.TeamBattleSoloEndSend( false );
					}
					
					// TOPに移動.
					TSingleton<SimpleSceneMgr>.instance.setNextSceneID( (int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0 );
					break;
			}
		}

		public void skipPvP() {
			retire();
		}

		/// <summary>
		/// The callback receives true only when a movie actually plays to its end. A missing CSV
		/// entry, a non-SPHR_MOVIE file, skip mode, high speed or an already-played movie all call
		/// it with false and return null.
		/// </summary>
		public MoviePlayer_forMana playMovie( string movie_name, Action< bool > callback = null ) {
			Action< bool > end_callback = callback;

			string cpk_name = movie_name;
			CpkFileCsvData csv_data = TSingleton< CPKMgr >.instance.getCsvData( cpk_name );
			if( csv_data == null ) {
				// 再生に失敗.
				if( end_callback != null ) {
					end_callback( false );
				}
				return null;
			}

			if( csv_data.type == CPK_FILE_TYPE.SPHR_MOVIE ) {
				if( !isMovieSkip ) {
					bool is_play = true;
					switch( battleMode )
					{
						case( BATTLE5_MODE.EXPLORE ):
						case( BATTLE5_MODE.STORY ):
							// In EXPLORE and STORY at game speed 5 or more, the movie is not
							// played. It is still marked as played below.
							if( BattleDefs.getBattleGameSpeed() >= 5.0f ) {
								is_play = false;
							}
							break;
					}
					if( is_play && !isMoviePlayed( csv_data ) ) {
						addMoviePlayedList( csv_data );
						// Only one player is kept. A movie still held is released before the new
						// one replaces it.
						if( m_movie != null ) {
							m_movie.release();
						}
						m_movie = TSingleton< MovieMgr >.instance.play( csv_data, BattleDefs.getBattleGameSpeed(),
							delegate(){
								if( end_callback != null ) {
									end_callback( true );
								}
							}, onClickMovie, onNotPlayedMovie
						);
						return m_movie;
					}
				}
				// A movie that was skipped or suppressed is recorded too, so it will not play
				// later in the same battle.
				addMoviePlayedList( csv_data );
				if( end_callback != null ) {
					end_callback( false );
				}
				return null;
			}
			
			// 再生に失敗.
			if( end_callback != null ) {
				end_callback( false );
			}
			return null;
		}

		public void skipMovie() {
			// The skip flag stays set after this call, so later SPHR movies in playMovie are also
			// suppressed.
			isMovieSkip = true;
			if( m_movie != null && m_movie.isPlaying() ){
				m_movie.stop();
			}
		}

		/// <summary>
		/// 次の戦闘かどうか.
		/// </summary>
		/// <returns>trueで次に戦闘シーンをロードする</returns>
		public bool isNextBattle() {
			if( m_function == null ) {
				return false;
			}
			return m_function.isNextBattle();
		}

		/// <summary>
		/// 戦闘処理が全て終了したかどうか.
		/// </summary>
		/// <returns></returns>
		public bool isGameEnd() {
			if( m_function == null ) {
				return false;
			}
			return m_function.isGameEnd();
		}

		/// <summary>
		/// ゲームが続行されるかどうか.
		/// </summary>
		/// <returns></returns>
		public bool isGameNextStart() {
			if( m_function == null ) {
				return false;
			}
			return m_function.isGameNextStart();
		}

		public void clearMemory() {
			if( ServiceLocator< FileLoader >.instance != null ) {
				ServiceLocator< FileLoader >.instance.clearCache( false );
				Resources.UnloadUnusedAssets();
			}
		}

		public void notifyPreLoadEnd() {
			if( m_function == null ) {
				return;
			}
			m_function.notifyPreLoadEnd();
		}

		/// <summary>
		/// In an online battle, only the host may skip. The skip is then sent to the server. If
		/// there is no battle server manager, the skip happens locally without sending.
		/// </summary>
		public void onClickMovie() {
			if( BattleDefs.isOnlineBattle() ) {
				if( TSingleton< BattlesvMgr >.instance != null ) {
					if( !TSingleton< BattlesvMgr >.instance.IsHostSelf() ) {
						return;
					}
				}
				skipMovie();
				if( TSingleton< BattlesvMgr >.instance != null ) {
					TSingleton< BattlesvMgr >.instance.SendChaliceSphrSkip();
				}
			} else {
				skipMovie();
			}
		}

		/// <summary>
		/// Handled the same as a click: skipped, and in online battles sent by the host.
		/// </summary>
		public void onNotPlayedMovie() {
			onClickMovie();
		}

		/// <summary>
		/// チェイン映像を再生済みリストに追加.
		/// </summary>
		/// <param name="csv_data"></param>
		void addMoviePlayedList( CpkFileCsvData csv_data ) {
			// Only SPHR_MOVIE entries with a name are recorded, once each.
			if( csv_data == null ) {
				return;
			}
			if( String.IsNullOrEmpty( csv_data.cpk_name ) ) {
				return;
			}
			//CSVでファイルタイプを確認.
			if( csv_data.type != CPK_FILE_TYPE.SPHR_MOVIE ) {
				return;
			}
			if( isMoviePlayed( csv_data ) ) {
				return;
			}
			m_movie_played_list.Add( csv_data.cpk_name );
		}

		/// <summary>
		/// チェイン映像を既に見ているかどうか.
		/// </summary>
		/// <param name="csv_data"></param>
		/// <returns></returns>
		bool isMoviePlayed( CpkFileCsvData csv_data ) {
			if( csv_data == null ) {
				return false;
			}
			if( String.IsNullOrEmpty( csv_data.cpk_name ) ) {
				return false;
			}
			//CSVでファイルタイプを確認.
			if( csv_data.type != CPK_FILE_TYPE.SPHR_MOVIE ) {
				return false;
			}
			// Names are matched exactly, with a linear search of the list.
			if( m_movie_played_list.IndexOf( csv_data.cpk_name ) >= 0 ) {
				return true;
			}
			return false;
		}
	}
}
