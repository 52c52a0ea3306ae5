/*
 * Holds the parameters of one battle in a singleton: turn counters, the side to move, the end
 * result, assorted flags, and a fixed array of MemberData slots with users first and enemies
 * after, plus one help card slot. initialize must run first, since it creates the slots that
 * clear, the lookups and every notifier dereference. setupUserMemberdata fills the user slots, and
 * battleStart resets turn state and rebuilds the enemy and help card data. Both pick their source
 * by battle mode: the team battle, story, PvP, room server or card managers, reached through
 * setupArthur, setUserData and the deck card, sphere and buddy getters. The rest of the battle
 * reads and sets flags through the properties and relays phase events to every slot through the
 * notify methods.
 */
using UnityEngine;
using System.Collections.Generic;

namespace battle{
    public class BattleParamMgr :
		TSingleton<BattleParamMgr>
	{

		/// <summary>
		/// Chosen by initialize and read-only afterwards; every setup, deck and data-source switch
		/// below branches on it.
		/// </summary>
		private BATTLE5_MODE m_battle_mode;
		/// <summary>
		/// Copy of the player member's hands taken by savePrevArthurDeck. Null means there is no
		/// snapshot, which makes returnPrevArthurDeck do nothing; every turn phase drops it.
		/// </summary>
		private HandsData m_prev_user_hands_data;
		private bool m_is_practice;
		private int m_turn;
		/// <summary>
		/// -1 unless setupMaxTurn finds a PvP turn cap; getRemainingTurnNum measures against it.
		/// </summary>
		private int m_max_turn;
		/// <summary>
		/// setupLimitTurn resets this to -1 on each battleStart; other code can still set it
		/// through limit_turn.
		/// </summary>
		private int m_limit_turn;
		private BATTLE_SIDE m_turn_side;
		/// <summary>
		/// Only exposed through fever_turn_count; neither clear nor battleStart resets it, so it
		/// keeps its value across those calls.
		/// </summary>
		private int m_fever_turn_count;
		private bool m_is_turn_pause;
		/// <summary>
		/// Set from the end type by setBattleEndType and cleared by clear and battleStart; the
		/// battle_end_type setter changes only the type, not this flag.
		/// </summary>
		private bool m_is_sequence_end;
		private BATTLE_END_TYPE m_battle_end_type;
		/// <summary>
		/// One slot per user and enemy: slot i belongs to member type USER1 + i, so enemy slots
		/// start at index BATTLE5_USER_MAX. Entries stay null until initialize fills them.
		/// </summary>
		private MemberData[] m_member_datas = new MemberData[Const.BATTLE5_USER_MAX + Const.BATTLE5_ENEMY_MAX];
		/// <summary>
		/// Holds one help card; getHelpCardBattleData indexes it by offset from HELP_CARD, so only
		/// HELP_CARD itself resolves to it.
		/// </summary>
		private HelpCardBattleData[] m_helpcardbattle_datas = new HelpCardBattleData[1];

		//-----------------------
		// public

		public
		bool is_practice
		{
			get { return m_is_practice; }
			set { m_is_practice = value; }
		}

		public
		int turn
		{
			get { return m_turn; }
			set { m_turn = value; }
		}

		public
		int max_turn
		{
			get { return m_max_turn; }
			set { m_max_turn = value; }
		}

		public
		int limit_turn
		{
			get { return m_limit_turn; }
			set { m_limit_turn = value; }
		}

		public
		BATTLE_SIDE turn_side
		{
			get { return m_turn_side; }
			set { m_turn_side = value; }
		}

		public
		int fever_turn_count
		{
			get { return m_fever_turn_count; }
			set { m_fever_turn_count = value; }
		}

		public
		bool is_turn_pause
		{
			get { return m_is_turn_pause; }
			set { m_is_turn_pause = value; }
		}

		public
		bool is_sequence_end
		{
			get { return m_is_sequence_end; }
			// Private: outside code changes this flag only through setBattleEndType.
			private set { m_is_sequence_end = value; }
		}

		// Set when a CONTINUE_PHASE result arrives; cleared once the continue is taken or refused.
		private bool m_is_continue_phase;
		public
		bool is_continue_phase
		{
			get { return m_is_continue_phase; }
			set { m_is_continue_phase = value; }
		}

		// Random seed of this battle, set by the battle function and handed to the plugin.
		private int m_seed;
		public
		int seed
		{
			get { return m_seed; }
			set { m_seed = value; }
		}

		public
		BATTLE_END_TYPE battle_end_type
		{
			get { return m_battle_end_type; }
			set { m_battle_end_type = value; }
		}

		public
		BATTLE5_MODE battle_mode
		{
			// No setter: the mode changes only when initialize runs again, which also rebuilds
			// every member slot.
			get { return m_battle_mode; }
		}

		// The first turn has passed: set at the end of a turn, cleared again for a comeback.
		private bool m_game_start;
		public
		bool gameStart
		{
			get { return m_game_start; }
			set { m_game_start = value; }
		}

		// Set while the direction sets the battle up, cleared when the first turn phase begins.
		private bool m_battle_init;
		public
		bool battle_init
		{
			get { return m_battle_init; }
			set { m_battle_init = value; }
		}

		// Cost is taken from a turn group only when steps are in use.
		private bool m_enabled_use_step = true;
		public
		bool enabled_use_step
		{
			get { return m_enabled_use_step; }
			set { m_enabled_use_step = value; }
		}

		// BP charge is skipped while it is forbidden.
		private bool m_is_bp_forbidden;
		public
		bool is_bp_forbidden
		{
			get { return m_is_bp_forbidden; }
			set { m_is_bp_forbidden = value; }
		}

		private BATTLE5_VER m_ver = BATTLE5_VER.NONE;
		public
		BATTLE5_VER ver
		{
			get { return m_ver; }
			set { m_ver = value; }
		}

		/// <summary>
		/// The turn handed to the event lookup (events are keyed by turn).
		/// </summary>
		public
		int battle_result_param
		{
			get { return m_turn; }
		}

		public
		int directParam
		{
			// Same value as battle_result_param: the current turn.
			get { return m_turn; }
		}

		/// <summary>
		/// The battle is decided, so the direction ends it at once.
		/// </summary>
		public
		bool force_battle_end
		{
			get { return m_battle_end_type != BATTLE_END_TYPE.STAY; }
		}

		public
		bool one_more
		{
			// True whenever the end type is not STAY, the same test as force_battle_end.
			get { return m_battle_end_type != BATTLE_END_TYPE.STAY; }
		}

		public
		bool is_retire
		{
			// Only an ESCAPE end counts as a retire; other decided ends leave this false.
			get { return m_battle_end_type == BATTLE_END_TYPE.ESCAPE; }
		}

		/// <summary>
		/// The direction is in a chalice sphere execution phase.
		/// </summary>
		public
		bool isChaliceSphrExecuting
		{
			get
			{
				// Outside a battle scene, with no direction manager or no active direction, the
				// answer is false rather than an exception.
				if( TSingleton<BattleDirectionMgr>.instance == null || TSingleton<BattleDirectionMgr>.instance.direction == null ) return false;
				BattleDirectionBase.STEP step = TSingleton<BattleDirectionMgr>.instance.direction.step;
				// Both ranges are inclusive comparisons on STEP enum values, so every step
				// declared between a START and its END marker counts as part of that phase. Adding
				// a step inside those bounds adds it to the phase.
				return ( step >= BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_USER_PHASE_START && step <= BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_USER_PHASE_END )
					|| ( step >= BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_START && step <= BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_END );
			}
		}



		public
		bool initialize(
			BATTLE5_MODE in_battle_mode)
		{
			// The mode is stored before the slots are built because MemberData.initialize receives
			// it.
			m_battle_mode = in_battle_mode;
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				// Slot 0 becomes USER1 and later slots take the following enum values, so the
				// enemy slots rely on the enemy member types directly following the user ones.
				// getMemberData inverts this by subtracting USER1.
				BATTLE5_MEMBER_TYPE member_type =
					(BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + member_index);
				// Fresh MemberData objects replace any from an earlier initialize, so references
				// held elsewhere to old slots no longer point at the battle's data.
				MemberData member_data = new MemberData();
				member_data.initialize( member_type, m_battle_mode );
				m_member_datas[member_index] = member_data;
			}
			for( int helpcard_battle_index=0; helpcard_battle_index<m_helpcardbattle_datas.Length; ++helpcard_battle_index )
			{
				m_helpcardbattle_datas[helpcard_battle_index] = new HelpCardBattleData();
			}
			// The reset runs after every slot exists, since clear calls clear on each one. The
			// method returns true in every case.
			clear();
			return true;
		}

		public
		void release()
		{
			// Deletes the singleton instance through TSingleton, not just this object's data.
			TSingleton<BattleParamMgr>.delete();
		}

		public
		void clear()
		{
			// clear resets the per-slot data, the help card, practice, turn, side, pause and end
			// state; the mode, max and limit turns, fever count, seed and the other flags keep
			// their values.
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				m_member_datas[member_index].clear();
			}
			clearHelpCardBattleData();
			m_is_practice = false;
			m_turn = 0;
			m_turn_side = BATTLE_SIDE.USER;
			m_is_sequence_end = false;
			m_is_turn_pause = false;
			m_battle_end_type = BATTLE_END_TYPE.STAY;
		}

		public
		void clearUserMemberData()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				// Slots are picked by BattleDefs.isUserMember on their stored type, not by index
				// range.
				if( ! BattleDefs.isUserMember( member_data.member_type ) ) continue;
				member_data.clear();
			}
		}

		public
		void clearEnemyMemberData()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				// Same filter as clearUserMemberData, but for enemy types; user slots keep their
				// data.
				if( ! BattleDefs.isEnemyMember( member_data.member_type ) ) continue;
				member_data.clear();
			}
		}

		public
		void clearHelpCardBattleData()
		{
			for( int helpcard_battle_index=0; helpcard_battle_index<m_helpcardbattle_datas.Length; ++helpcard_battle_index )
			{
				m_helpcardbattle_datas[helpcard_battle_index].clear();
			}
		}

		public
		void battleStart()
		{
			// Resets turn state for a new battle; the max and limit turns are recomputed from the
			// mode's start data before the enemies are set up.
			m_turn = 0;
			setupMaxTurn();
			setupLimitTurn();
			m_turn_side = BATTLE_SIDE.USER;
			m_is_sequence_end = false;
			m_is_turn_pause = false;
			m_battle_end_type = BATTLE_END_TYPE.STAY;

			// User slots are not touched here; they come from setupUserMemberdata, which
			// notifyRoomComeback runs before this.
			setupEnemyMemberdata();

			// HelpCardによる、援護カード効果の設定！
			setupHelpCardBattleData();

		}

		public
		void battleEnd()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				// Slots whose arthur is null are skipped, so only members that carry an arthur
				// hear of the battle end.
				if( member_data.arthur == null ) continue;
				member_data.arthur.battleEnd();
			}
		}

		public
		void setupUserMemberdata()
		{
			// Clears every user slot first, so a member whose source has no data ends up cleared
			// rather than keeping the previous battle's values.
			clearUserMemberData();

			// -1 marks "no value" and is passed on as is when the mode's start data is missing.
			int base_continue_num_for_team = -1;
			int hold_continue_num_max = -1;
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					var start_data =
						TSingleton<TeamBtMgr>.instance != null ?
							TSingleton<TeamBtMgr>.instance.msoloStart :
							null;
					if( start_data != null )
					{
						// EXPLORE takes both values from the team battle solo start data without
						// the >= 0 checks that STORY applies.
						base_continue_num_for_team = start_data.cost_initial;
						hold_continue_num_max = start_data.hold_max;
					}
				}
				break;
			case BATTLE5_MODE.STORY:
				{
					var story_mode =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.CurrentMode :
							StoryMgr.MODE.NONE;
					var story_battle_data =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.BattleCsvData :
							null;
					// STORY layers its sources: the battle CSV sets each value first, then the
					// start data of the current story mode overrides it, and each source only
					// counts when its value is >= 0. Example: CSV cost_initial 3 with main story
					// start data cost_initial -1 leaves 3; start data 5 gives 5.
					if( story_battle_data != null )
					{
						if( story_battle_data.cost_initial >= 0 )
						{
							base_continue_num_for_team = story_battle_data.cost_initial;
						}
						if( story_battle_data.hold_max >= 0 )
						{
							hold_continue_num_max = story_battle_data.hold_max;
						}
					}

					// CurrentMode is NONE when StoryMgr is missing, so none of the cases below
					// runs and only the CSV values apply.
					switch( story_mode )
					{
					case StoryMgr.MODE.MAIN_STORY:
						{
							proto.StoryMainStartReceiveData story_data =
								TSingleton<StoryMgr>.instance.MainStartData;
							if( story_data != null )
							{
								if( story_data.cost_initial >= 0 )
								{
									base_continue_num_for_team = story_data.cost_initial;
								}
								if( story_data.hold_max >= 0 )
								{
									hold_continue_num_max = story_data.hold_max;
								}
							}
						}
						break;
					case StoryMgr.MODE.SUB_STORY:
						{
							proto.StorySubStartReceiveData story_data =
								TSingleton<StoryMgr>.instance.SubStartData;
							if( story_data != null )
							{
								if( story_data.cost_initial >= 0 )
								{
									base_continue_num_for_team = story_data.cost_initial;
								}
								if( story_data.hold_max >= 0 )
								{
									hold_continue_num_max = story_data.hold_max;
								}
							}
						}
						break;
					case StoryMgr.MODE.TEAMBATTLE_STORY:
						{
							proto.StoryTeamBattleStartReceiveData story_data =
								TSingleton<StoryMgr>.instance.TeamBattleStartData;
							if( story_data != null )
							{
								if( story_data.cost_initial >= 0 )
								{
									base_continue_num_for_team = story_data.cost_initial;
								}
								if( story_data.hold_max >= 0 )
								{
									hold_continue_num_max = story_data.hold_max;
								}
							}
						}
						break;
					}
				}
				break;
			case BATTLE5_MODE.PVP:
				{
					var pvp_data =
						TSingleton<PvPMgr>.instance != null ?
							TSingleton<PvPMgr>.instance.pvpStartData :
							null;
					if( pvp_data != null )
					{
						base_continue_num_for_team = pvp_data.cost_initial;
						hold_continue_num_max = pvp_data.hold_max;
					}
				}
				break;
			default:
				break;
			}

			// Every user slot is set up even when no source has data; setupArthur's false result
			// is not checked, and such a slot stays cleared.
			for( int user_member_index=0; user_member_index < Const.BATTLE5_USER_MAX; ++user_member_index )
			{
				setupArthur( user_member_index, base_continue_num_for_team, hold_continue_num_max );
			}
		}

		public
		void setupEnemyMemberdata()
		{
			clearEnemyMemberData();

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMRACE:
			{
				// Party-based modes read the enemy party CSV by the battle function's party id;
				// this path expects the EnemyPartyDataContainer and BattleMgr instances to exist.
				EnemyPartyCsvData enemy_party_data =
					TSingleton<EnemyPartyDataContainer>.instance.getEnemyPartyCsvData( TSingleton<BattleMgr>.instance.battleFunction.getEnemyPartyID() );
				if( enemy_party_data != null )
				{
					// Each of the ENEMY_BATTLE_MAX party positions maps to ENEMY1 + position; a
					// position whose CSV data is missing stays cleared.
					for( int battle_index=0; battle_index < Const.ENEMY_BATTLE_MAX; ++battle_index )
					{
						setupEnemyBattleData( enemy_party_data, battle_index );
					}
				}

				// The boss flag is set from the battle function's enemy type even when the party
				// CSV lookup returned null.
				TSingleton<BattleMgr>.instance.battleFunction.IsBoss = BattleDefs.isBoss( TSingleton<BattleMgr>.instance.battleFunction.getEnemyType() );
			}
				break;
			case BATTLE5_MODE.PVP:
			{
				// PvP opponents use the same start-data continue values that setupUserMemberdata
				// gives the user side.
				int base_continue_num_for_team = -1;
				int hold_continue_num_max = -1;
				var pvp_data =
					TSingleton<PvPMgr>.instance != null ?
						TSingleton<PvPMgr>.instance.pvpStartData :
						null;
				if( pvp_data != null )
				{
					base_continue_num_for_team = pvp_data.cost_initial;
					hold_continue_num_max = pvp_data.hold_max;
				}

				for( int enemy_member_index=0; enemy_member_index < Const.BATTLE5_ENEMY_MAX; ++enemy_member_index )
				{
					// setupArthur takes an index into the whole slot array, so adding
					// BATTLE5_USER_MAX reaches the enemy slots; with four user slots, enemy 0 is
					// slot 4.
					setupArthur( Const.BATTLE5_USER_MAX + enemy_member_index, base_continue_num_for_team, hold_continue_num_max );
				}
			}
				break;
			case BATTLE5_MODE.PVP_ONLINE:
			{
				for( int enemy_member_index=0; enemy_member_index < Const.BATTLE5_ENEMY_MAX; ++enemy_member_index )
				{
					// Online PvP passes -1 for both continue values.
					setupArthur( Const.BATTLE5_USER_MAX + enemy_member_index, -1, -1 );
				}
			}
				break;
			default:
				break;
			}
		}

		private
		bool setupHelpCardBattleData()
		{
			// Clears first, so any mode other than STORY, or STORY without battle CSV data, leaves
			// the help card empty and returns false.
			clearHelpCardBattleData();

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.STORY:
				{
					var story_battle_data =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.BattleCsvData :
							null;
					if( story_battle_data != null )
					{
						for( int helpcard_battle_index=0; helpcard_battle_index<m_helpcardbattle_datas.Length; ++helpcard_battle_index )
						{
							HelpCardBattleData helpcard_data = m_helpcardbattle_datas[helpcard_battle_index];
							// Each help card slot gets the same card from the story battle CSV;
							// the array has one slot, so this fills it once.
							BattleDefs.cnvCardCsvData2CardData(
								ref helpcard_data.data.card,
								story_battle_data.helpcard_info.card_id,
								story_battle_data.helpcard_info.card_lv,
								1, 1, 0 );
							// The ten per-turn booleans at array positions 0 to 9 become 1 or 0 in
							// fields turn1 to turn10, so the CSV array must hold at least ten
							// entries.
							helpcard_data.data.is_skill_exec_turn1 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[0] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn2 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[1] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn3 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[2] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn4 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[3] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn5 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[4] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn6 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[5] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn7 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[6] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn8 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[7] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn9 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[8] ? 1 : 0 );
							helpcard_data.data.is_skill_exec_turn10 = (short)( story_battle_data.helpcard_info.is_skill_exec_turn[9] ? 1 : 0 );
							helpcard_data.target_type = story_battle_data.helpcard_info.target;
						}
						return true;
					}
				}
				break;
			default:
				break;
			}

			return false;
		}

		public
		MemberData getMemberData(
			BATTLE5_MEMBER_TYPE member_type )
		{
			// The index is the type's offset from USER1, so USER1 gives 0. Types below USER1 or
			// past the last slot give null instead of throwing.
			int member_index = (int)member_type - (int)BATTLE5_MEMBER_TYPE.USER1;
			if( member_index < 0 ) return null;
			if( member_index >= m_member_datas.Length ) return null;
			return m_member_datas[member_index];
		}

		public
		MemberData getMemberData(
			ARTHUR_TYPE arthur_type )
		{
			// Linear scan returning the first slot whose arthur has this arthur type; slots
			// without an arthur are skipped, and no match yields null.
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				if( member_data.arthur == null ) continue;
				if( arthur_type == member_data.arthur.user_data.arthur_type )
				{
					return member_data;
				}
			}
			return null;
		}

		public
		MemberData getSelfMemberData()
		{
			return getMemberData( BattleDefs.getSelfMemberType() );
		}

		public
		MemberData getPlayerMemberData()
		{
			return getMemberData( BattleDefs.getPlayerMemberType() );
		}

		public
		HelpCardBattleData getHelpCardBattleData(
			BATTLE5_MEMBER_TYPE helpcard_member_type )
		{
			// Offset from HELP_CARD; with one slot, only HELP_CARD itself returns data and
			// anything else gives null.
			int helpcard_battle_index = (int)helpcard_member_type - (int)BATTLE5_MEMBER_TYPE.HELP_CARD;
			if( helpcard_battle_index < 0 ) return null;
			if( helpcard_battle_index >= m_helpcardbattle_datas.Length ) return null;
			return m_helpcardbattle_datas[helpcard_battle_index];
		}

		public
		int getEnemyID(
			BATTLE5_MEMBER_TYPE enemy_member_type )
		{
			// Callers pass a type that maps to a slot. Returns -1 when that slot has no enemy part
			// or no battle data.
			MemberData member_data = getMemberData(enemy_member_type);
			if( member_data.enemy == null ) return -1;
			if( member_data.enemy.battle_data == null ) return -1;
			return member_data.enemy.battle_data.data.enemyid;
		}

		public
		int getContinueWaitNum()
		{
			int wait_num = 0;
			// Counts only the user slots, USER1 upward for BATTLE5_USER_MAX members; enemy slots
			// are not checked.
			for( sbyte member_index=0; member_index < Const.BATTLE5_USER_MAX; ++member_index )
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + member_index);
				MemberData member_data = getMemberData( member_type );
				if( member_data.isContinueWait() )
				{
					++wait_num;
				}
			}
			return wait_num;
		}

		public
		BATTLE5_MEMBER_TYPE[] getContinueWaitList()
		{
			// Same scan as getContinueWaitNum, returning the waiting types in USER1 order; the
			// array is empty when none wait.
			List<BATTLE5_MEMBER_TYPE> member_list = new List<BATTLE5_MEMBER_TYPE>();
			for( sbyte member_index=0; member_index < Const.BATTLE5_USER_MAX; ++member_index )
			{
				BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + member_index);
				MemberData member_data = getMemberData( member_type );
				if( member_data.isContinueWait() )
				{
					member_list.Add( member_type );
				}
			}
			return member_list.ToArray();
		}

		public
		int getGameOverWaitNum(
			int side = -1 )
		{
			int wait_num = 0;
			// side selects users (0), enemies (1) or both (-1, the default); any other value
			// matches neither branch and gives 0.
			if( side == 0 || side == -1 )
			{
				for( sbyte member_index=0; member_index < Const.BATTLE5_USER_MAX; ++member_index )
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + member_index);
					MemberData member_data = getMemberData( member_type );
					if( member_data.isGameOverWait() )
					{
						++wait_num;
					}
				}
			}
			if( side == 1 || side == -1 )
			{
				for( sbyte member_index=0; member_index < Const.BATTLE5_ENEMY_MAX; ++member_index )
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 + member_index);
					MemberData member_data = getMemberData( member_type );
					if( member_data.isGameOverWait() )
					{
						++wait_num;
					}
				}
			}
			return wait_num;
		}

		public
		BATTLE5_MEMBER_TYPE[] getGameOverWaitList(
			int side = -1 )
		{
			List<BATTLE5_MEMBER_TYPE> member_list = new List<BATTLE5_MEMBER_TYPE>();
			// Users are listed before enemies, each in ascending member order; side works as in
			// getGameOverWaitNum.
			if( side == 0 || side == -1 )
			{
				for( sbyte member_index=0; member_index < Const.BATTLE5_USER_MAX; ++member_index )
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + member_index);
					MemberData member_data = getMemberData( member_type );
					if( member_data.isGameOverWait() )
					{
						member_list.Add( member_type );
					}
				}
			}
			if( side == 1 || side == -1 )
			{
				for( sbyte member_index=0; member_index < Const.BATTLE5_ENEMY_MAX; ++member_index )
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 + member_index);
					MemberData member_data = getMemberData( member_type );
					if( member_data.isGameOverWait() )
					{
						member_list.Add( member_type );
					}
				}
			}
			return member_list.ToArray();
		}

		public
		proto.RewardInfo[] getDropRewardInfos(
			bool is_direct_only )
		{
			List<proto.RewardInfo> info_list = new List<proto.RewardInfo>();
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				// Only slots with enemy data whose dead bit is valid contribute, and with
				// is_direct_only, drops not marked direct are skipped. Rewards follow slot order,
				// then drop list order.
				if( member_data.enemy == null ) continue;
				if( ! member_data.enemy.is_valid_dead_bit ) continue;
				for( int drop_data_index=0; drop_data_index < member_data.enemy.drop_data_list.Count; ++drop_data_index )
				{
					DropData drop_data = member_data.enemy.drop_data_list[drop_data_index];
					if( is_direct_only && ! drop_data.is_direct ) continue;
					info_list.Add( drop_data.reward_info );
				}
			}
			return info_list.ToArray();
		}

		public
		bool getBattleEndOrder(
			ref BattleEndOrderData out_battle_end_order )
		{
			// Only STORY supplies an end order, from the battle CSV's end condition, with turn and
			// enemy HP percent narrowed to short. Other modes, or STORY without CSV data, return
			// false and leave the ref argument as it was.
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.STORY:
				{
					StoryBattleCsvData story_battle_data =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.BattleCsvData :
							null;
					if( story_battle_data != null )
					{
						out_battle_end_order.turn = (short)story_battle_data.endcondition.turn;
						out_battle_end_order.enemy_hp_per = (short)story_battle_data.endcondition.enemy_hp_per;
						out_battle_end_order.is_user_hp_zero = story_battle_data.endcondition.is_user_hp_zero;
						return true;
					}
				}
				break;
			default:
				break;
			}
			return false;
		}

		public
		void setCardBattleData(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, int cardid, int lv)
		{
			// Overrides one deck card of a member with a bare card: level and max level both equal
			// lv, with one skill level entry and one default passive. INVALID card types and
			// members without arthur data are ignored.
			if( card_type == BATTLE5_CARD_TYPE.INVALID ) return;
			MemberData member_data = getMemberData( member_type );
			if(member_data==null)return;
			if(member_data.arthur==null)return;
			proto.CardInfo cardinfo=new proto.CardInfo();
			int card_type_index=BattleDefs.getCardTypeIndex(card_type);
			cardinfo.cardid=cardid;
			cardinfo.lv=lv;
			cardinfo.lv_max=lv;
			cardinfo.skill_lv=new short[1];
			cardinfo.passive=new proto.PassiveInfo[1];
			for(int passive_index=0;passive_index<cardinfo.passive.Length;passive_index++)
			{
				cardinfo.passive[passive_index]=new proto.PassiveInfo();
			}
			member_data.arthur.deck_data.setCardBattleData(card_type_index,cardinfo);
		}
		public
		void setSphrBattleData(
			BATTLE5_MEMBER_TYPE member_type,
			BATTLE5_SPHR_SLOT sphr_slot,
			int sphr_id)
		{
			// Sphere override with uniqid 0; an INVALID slot or a member without arthur data is
			// ignored.
			if( sphr_slot == BATTLE5_SPHR_SLOT.INVALID ) return;
			MemberData member_data = getMemberData( member_type );
			if(member_data==null)return;
			if(member_data.arthur==null)return;
			proto.SphrInfo sphrinfo=new proto.SphrInfo();
			int sphr_slot_index=BattleDefs.getSphrSlotIndex(sphr_slot);
			sphrinfo.sphrid=sphr_id;
			sphrinfo.uniqid=0;
			member_data.arthur.deck_data.setSphrBattleData(sphr_slot_index,sphrinfo);
		}
		public
		void setBuddyBattleData(
			BATTLE5_MEMBER_TYPE member_type,
			BATTLE5_BUDDY_TYPE buddy_type,
			int buddy_id,
			int buddy_lv)
		{
			if(buddy_type==BATTLE5_BUDDY_TYPE.INVALID)return;
			// Ids of zero or below are ignored, so this cannot clear a buddy slot.
			if(buddy_id<=0)return;
			MemberData member_data=getMemberData(member_type);
			if(member_data==null)return;
			if(member_data.arthur==null)return;
			proto.BuddyInfo buddyinfo=new proto.BuddyInfo();
			int buddy_type_index=BattleDefs.getBuddyTypeIndex(buddy_type);
			buddyinfo.buddyid=buddy_id;
			buddyinfo.uniqid=0;
			buddyinfo.lv=buddy_lv;
			member_data.arthur.deck_data.setBuddyBattleData(buddy_type_index,buddyinfo);
			// After each change the burst ability is recomputed from the whole deck, and the buddy
			// change model data for the arthur type is loaded only while a buddy is set.
			member_data.arthur.is_can_burst=member_data.arthur.deck_data.isSetBuddy();
			if(member_data.arthur.is_can_burst)
			{
				member_data.arthur.buddymodel_csvdata=TSingleton<BuddyChangeModelDataContainer>.instance.GetCsvData(member_data.arthur.user_data.arthur_type);
			}
		}

		public
		void setBattleEnd(
			BATTLE_END end )
		{
			// Maps BATTLE_END onto BATTLE_END_TYPE one to one; any value without a case becomes
			// EVENT_END.
			switch( end )
			{
			case BATTLE_END.STAY:		setBattleEndType( BATTLE_END_TYPE.STAY ); break;
			case BATTLE_END.USER_WIN:	setBattleEndType( BATTLE_END_TYPE.USER_WIN ); break;
			case BATTLE_END.ENEMY_WIN:	setBattleEndType( BATTLE_END_TYPE.ENEMY_WIN ); break;
			case BATTLE_END.DRAW:		setBattleEndType( BATTLE_END_TYPE.DRAW ); break;
			case BATTLE_END.AWAKE:		setBattleEndType( BATTLE_END_TYPE.AWAKE ); break;
			case BATTLE_END.ESCAPE:		setBattleEndType( BATTLE_END_TYPE.ESCAPE ); break;
			default:	setBattleEndType( BATTLE_END_TYPE.EVENT_END ); break;
			}
		}

		public
		void setBattleEndType(
			BATTLE_END_TYPE type )
		{
			m_battle_end_type = type;
			// Keeps the sequence-end flag in step with the type: any end type but STAY ends the
			// sequence.
			m_is_sequence_end = ( type != BATTLE_END_TYPE.STAY );
		}

		public
		bool isHandSelectedMember()
		{
			// Walks USER1 to USER4 by enum value, mapping each to its slot through
			// BattleDefs.getUserMemberTypeIndex.
			for( BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.USER1;
				member_type <= BATTLE5_MEMBER_TYPE.USER4;
				++member_type )
			{
				MemberData member_data =
					m_member_datas[
						BattleDefs.getUserMemberTypeIndex( member_type )];
				// The player's own member and dead members don't block; the first living other
				// member whose hand is not yet selected makes the answer false. With no such
				// member the answer is true.
				if( BattleDefs.isPlayerMemberType( member_type ) ) continue;
				if( member_data.isDead() ) continue;
				if( ! member_data.arthur.hands_data.is_selected ) return false;
			}
			return true;
		}

		public
		int getRemainingTurnNum()
		{
			// max_turn minus turn, floored at 0. Example: max 10, turn 12 gives -2 and returns 0.
			// With max_turn at -1, as outside PvP, any turn of 0 or more returns 0.
			int turn_num = getRemainingNegativeTurnNum();
			if( turn_num < 0 )
			{
				turn_num = 0;
			}
			return turn_num;
		}

		public
		int getRemainingNegativeTurnNum()
		{
			// Goes negative once turn passes max_turn, and whenever max_turn is -1.
			return m_max_turn - m_turn;
		}

		public
		void savePrevArthurDeck()
		{
			// Takes a snapshot only when BattleDefs allows changing arthur; otherwise any earlier
			// snapshot stays.
			if( ! BattleDefs.isCanChangeArthur(false) ) return;
			MemberData member_data = getPlayerMemberData();
			// Cloned so that later play on the live hands doesn't alter the snapshot.
			m_prev_user_hands_data = member_data.arthur.hands_data.clone();
		}

		public
		void returnPrevArthurDeck()
		{
			if( m_prev_user_hands_data == null ) return;
			MemberData member_data = getPlayerMemberData();
			// Saves the current slots' cost, cost reduction, power and state before the hands are
			// replaced, so the restore brings back the earlier cards but keeps their current
			// modifiers.
			HandsData.HandSlot[] cost_down_reset_hand_slots = new HandsData.HandSlot[(int)Const.BATTLE5_CARD_HAND_MAX];
			for( int hand_index=0; hand_index<Const.BATTLE5_CARD_HAND_MAX; ++hand_index )
			{
				HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot( hand_index );
				if( hand_slot == null ) continue;
				cost_down_reset_hand_slots[hand_index] = hand_slot.clone();
			}
			// A clone is assigned, so the snapshot object itself is not handed to the arthur.
			member_data.arthur.hands_data = m_prev_user_hands_data.clone();
			for( int hand_index=0; hand_index<Const.BATTLE5_CARD_HAND_MAX; ++hand_index )
			{
				HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot( hand_index );
				HandsData.HandSlot cost_down_reset_hand_slot = cost_down_reset_hand_slots[hand_index];
				// Slots missing on either side keep whatever the snapshot had.
				if( hand_slot == null ) continue;
				if( cost_down_reset_hand_slot == null ) continue;
				hand_slot.hand.cost = cost_down_reset_hand_slot.hand.cost;
				hand_slot.hand.cost_down = cost_down_reset_hand_slot.hand.cost_down;
				hand_slot.hand.power = cost_down_reset_hand_slot.hand.power;
				hand_slot.hand.state.flags = cost_down_reset_hand_slot.hand.state.flags;
				// Turn counters are copied up to the saved slot's array length, so the restored
				// slot's array must be at least that long.
				for( int turn_index=0; turn_index<cost_down_reset_hand_slot.hand.state.turns.Length; ++turn_index )
				{
					hand_slot.hand.state.turns[turn_index] = cost_down_reset_hand_slot.hand.state.turns[turn_index];
				}
			}
			// The snapshot is single-use: a second call without a new save does nothing.
			resetPrevArthurDeck();
		}

		public
		void resetPrevArthurDeck()
		{
			m_prev_user_hands_data = null;
		}



		public
		void notifyTurnPhase()
		{
			// A new turn phase discards the snapshot, so returnPrevArthurDeck only undoes changes
			// made within the same phase.
			resetPrevArthurDeck();
		}

		public
		void notifyUserPhase()
		{
			// Forwarded to every slot, users and enemies alike, in slot order; the other
			// per-member notifiers below do the same.
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				member_data.notifyUserPhase();
			}
		}

		public
		void notifyInputStart()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				member_data.notifyInputStart();
			}
		}

		public
		void notifyCardPlayPlan()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				member_data.notifyCardPlayPlan();
			}
		}

		public
		void notifyHandDiscardExec()
		{
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				member_data.notifyCardPlayPlan();
			}
		}

		public
		void notifyTurnEnd()
		{
			// Marks that at least one turn has ended before the members are told.
			m_game_start = true;
			for( int member_index=0; member_index < m_member_datas.Length; ++member_index )
			{
				MemberData member_data = m_member_datas[member_index];
				member_data.notifyTurnEnd();
			}
		}

		public
		void notifyRevive( BATTLE5_MEMBER_TYPE member_type )
		{
			// Data and model are updated independently: a missing slot doesn't stop the model
			// notice, and a missing model manager doesn't stop the data update.
			MemberData member_data = getMemberData( member_type );
			if( member_data != null )
			{
				member_data.notifyRevive();
			}
			if( BattleManageBase<BattleModelManage>.instance != null )
			{
				BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( member_type );
				if( info != null && info.modelControl != null )
				{
					info.modelControl.notifyRevive();
				}
			}
		}

		public
		void notifyGameOver( BATTLE5_MEMBER_TYPE member_type )
		{
			MemberData member_data = getMemberData( member_type );
			if( member_data != null )
			{
				member_data.notifyGameOver();
			}
			if( BattleManageBase<BattleModelManage>.instance != null )
			{
				BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( member_type );
				if( info != null && info.modelControl != null )
				{
					info.modelControl.notifyGameOver( true );
				}
			}
			// PVP用の特殊対応と考えられる。
			if( TSingleton<PvPModelMgr>.instance != null )
			{
				CharaModel cg = TSingleton<PvPModelMgr>.instance.getPlayerModel(member_type);
				if(cg!=null && cg.Control != null)
				{
					cg.Control.notifyGameOver(true);
				}
			}
		}

		public
		void notifyRoomComeback()
		{
			// Rebuilds the user slots from the current sources first; battleStart then resets turn
			// and end state and rebuilds the enemies and the help card.
			setupUserMemberdata();

			battleStart();
		}



		//-----------------------
		// private

		private
		proto.DeckInfo getDeckInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			// Finds the player-owned deck for a user-side member; returns null without CardMgr,
			// for enemy types, and in modes with no case. The self member uses STORY's active deck
			// for the selected arthur type, or CardMgr's selected deck elsewhere.
			CardMgr cardmgr = TSingleton<CardMgr>.instance;
			if( cardmgr != null )
			{
				if( BattleDefs.isSelfMemberType( member_type ) )
				{
					switch( m_battle_mode )
					{
					case BATTLE5_MODE.STORY:	return GetActiveDeckInfo( cardmgr.select_deck_arthur_type );
					default:	return cardmgr.select_deck_info;
					}
				}
				else if( BattleDefs.isUserMember( member_type ) )
				{
					switch( m_battle_mode )
					{
					case BATTLE5_MODE.EXPLORE:
					case BATTLE5_MODE.STORY:
					case BATTLE5_MODE.PVP_ONLINE:
						{
							int user_member_index = BattleDefs.getUserMemberTypeIndex(member_type);
							// Other members get deck indices that skip the self member and the
							// player's own arthur type. Example, with selected arthur type 2, self
							// USER1 and getUserMemberTypeIndex counting from 0: USER2 gives 1,
							// minus 1 for following self, plus 1 makes deck 1; USER3 gives 2,
							// which reaches 2 and becomes 3.
							if( member_type > BattleDefs.getSelfMemberType() )
							{
								--user_member_index;
							}
							sbyte user_deck_index = (sbyte)( 1 + user_member_index );
							if( user_deck_index >= cardmgr.select_deck_arthur_type )
							{
								++user_deck_index;
							}
							// The deck index then selects a valid deck in EXPLORE or an active
							// deck in STORY; in PVP_ONLINE it picks the first PvP deck whose
							// arthur type equals it. A lookup that finds nothing ends in null.
							switch( m_battle_mode )
							{
							case BATTLE5_MODE.EXPLORE:	return cardmgr.GetValidDeckInfo( user_deck_index );
							case BATTLE5_MODE.STORY:	return GetActiveDeckInfo( user_deck_index );
							case BATTLE5_MODE.PVP:
							case BATTLE5_MODE.PVP_ONLINE:
								{
									List<proto.DeckInfo> enemy_decks;
									if( TSingleton<PvPMgr>.instance != null)
									{
										enemy_decks = TSingleton<PvPMgr>.instance.selectDeckList;
									} 
									else 
									{
										enemy_decks = null;
									}
									if( enemy_decks != null )
									{
										for( int enemy_index=0; enemy_index<enemy_decks.Count; ++enemy_index )
										{
											proto.DeckInfo info = enemy_decks[enemy_index];
											if( info.arthur_type == user_deck_index )
											{
												return info;
											}
										}
									}
								}
								break;
							}
						}
						break;
					case BATTLE5_MODE.PVP:
						{
							// Offline PvP indexes the selected deck list directly by offset from
							// USER1.
							if( member_type < BATTLE5_MEMBER_TYPE.USER1 ) break;
							if( TSingleton<PvPMgr>.instance == null || TSingleton<PvPMgr>.instance.selectDeckList.Count < (int)member_type ) break;
							return TSingleton<PvPMgr>.instance.selectDeckList[(int)member_type - (int)BATTLE5_MEMBER_TYPE.USER1];
						}
					default:
						break;
					}
				}
			}
			return null;
		}

		private
		proto.DeckInfo GetActiveDeckInfo(
			sbyte arthur_type )
		{
			// Assumes CardMgr exists; getDeckInfo only calls this after checking it.
			var cardmgr = TSingleton<CardMgr>.instance;
			var deck = cardmgr.GetActiveDeckInfo( arthur_type );
			return deck;
		}

		private
		proto.PartnerInfo getPartnerInfo(
			BATTLE5_MEMBER_TYPE member_type )
		{
			// Only EXPLORE has partners: USER2 and later map into the team battle partner list by
			// offset from USER2, so USER2 is entry 0 and USER3 entry 1. Other members and modes
			// give null.
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					if( BattleDefs.isUserMember( member_type ) && member_type >= BATTLE5_MEMBER_TYPE.USER2 )
					{
						int partner_index = (int)member_type - (int)BATTLE5_MEMBER_TYPE.USER2;
						return
							TSingleton<TeamBtMgr>.instance != null ?
								TSingleton<TeamBtMgr>.instance.mpartnerList[partner_index] : null;
					}
				}
				break;
			default:
				break;
			}
			return null;
		}

		private
		proto.PartnerDeckInfo getPartnerDeckInfo(
			BATTLE5_MEMBER_TYPE member_type )
		{
			// Same USER2-based offset as getPartnerInfo, into the solo start data's partner decks;
			// null when that data is absent or outside EXPLORE.
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					if( BattleDefs.isUserMember( member_type ) && member_type >= BATTLE5_MEMBER_TYPE.USER2 )
					{
						var start_data =
							TSingleton<TeamBtMgr>.instance != null ?
								TSingleton<TeamBtMgr>.instance.msoloStart :
								null;
						if( start_data != null )
						{
							int partner_index = (int)member_type - (int)BATTLE5_MEMBER_TYPE.USER2;
							return start_data.partner_deck[partner_index];
						}
					}
				}
				break;
			default:
				break;
			}
			return null;
		}

		private
		proto.PvpEnemyDeckInfo getPvpEnemyDeckInfo(
			BATTLE5_MEMBER_TYPE member_type)
		{
			// Offline PvP only: enemy members index the start data's enemy decks by
			// BattleDefs.getEnemyMemberTypeIndex.
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.PVP:
				{
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						var start_data =
							TSingleton<PvPMgr>.instance != null ?
								TSingleton<PvPMgr>.instance.pvpStartData :
								null;
						if( start_data != null )
						{
							return start_data.pvp_enemy_deck[ BattleDefs.getEnemyMemberTypeIndex(member_type) ];
						}
					}
				}
				break;
			default:
				break;
			}
			return null;
		}

		private
		proto.CardInfo[] getDeckCardInfos(
			BATTLE5_MEMBER_TYPE member_type )
		{
			// Builds DECK_CARD_MAX main cards followed by SUPPORT_DECK_CARD_MAX support cards.
			// EXPLORE partners and PvP enemies copy from their start data, and STORY reads the
			// deck CSV. In TEAMBATTLE, PVP_ONLINE and TEAMRACE only the self member gets cards. A
			// member its mode case doesn't serve, such as the player in EXPLORE, falls through to
			// the CardMgr deck from getDeckInfo.
			proto.CardInfo[] card_infos = null;

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					proto.PartnerDeckInfo partner_deck = getPartnerDeckInfo(member_type);
					if( partner_deck != null )
					{
						card_infos = new proto.CardInfo[ Const.DECK_CARD_MAX + Const.SUPPORT_DECK_CARD_MAX ];
						for( int card_index=0; card_index < Const.DECK_CARD_MAX; ++card_index )
						{
							proto.PartnerCardInfo partner_card = partner_deck.deck[card_index];
							proto.CardInfo card_info = new proto.CardInfo();
							card_info.cardid = partner_card.cardid;
							card_info.lv = partner_card.lv;
							card_info.fame = partner_card.fame;
							card_info.love = partner_card.love;
							card_info.skill_lv = partner_card.skill_lv;
							card_infos[card_index] = card_info;
						}
						for( int support_card_index=0; support_card_index < Const.SUPPORT_DECK_CARD_MAX; ++support_card_index )
						{
							proto.CardInfo card_info = new proto.CardInfo();
							card_infos[ Const.DECK_CARD_MAX + support_card_index ] = card_info;
							// Each support slot gets an object; missing or short support data
							// leaves it default-constructed.
							if( partner_deck.support_deck != null && partner_deck.support_deck.Length > support_card_index && partner_deck.support_deck[support_card_index] != null )
							{
								proto.PartnerCardInfo partner_support_card = partner_deck.support_deck[support_card_index];
								card_info.cardid = partner_support_card.cardid;
								card_info.lv = partner_support_card.lv;
								card_info.fame = partner_support_card.fame;
								card_info.love = partner_support_card.love;
							}
						}
						return card_infos;
					}
				}
				break;
			case BATTLE5_MODE.STORY:
				{
					StoryMgr.DeckCsvData deck =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.getDeckCsvData(member_type) :
							null;
					if( deck != null )
					{
						card_infos = new proto.CardInfo[ Const.DECK_CARD_MAX + Const.SUPPORT_DECK_CARD_MAX ];
						for( int card_index=0; card_index < Const.DECK_CARD_MAX; ++card_index )
						{
							// STORY main cards are the CSV deck's own CardInfo objects, not
							// copies, and its support slots are zeroed.
							card_infos[card_index] = deck.card_infos[card_index];
						}
						for( int support_card_index=0; support_card_index < Const.SUPPORT_DECK_CARD_MAX; ++support_card_index )
						{
							proto.CardInfo card_info = new proto.CardInfo();
							card_info.cardid = 0;
							card_info.lv = 0;
							card_info.fame = 0;
							card_info.love = 0;
							card_infos[ Const.DECK_CARD_MAX + support_card_index ] = card_info;
						}
						return card_infos;
					}
				}
				break;
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.PVP_ONLINE:
			case BATTLE5_MODE.TEAMRACE:
				{
					// Non-self members return null, so no deck is built from the player's own
					// cards; the self member falls through to getDeckInfo.
					if( ! BattleDefs.isSelfMemberType( member_type ) ) return null;
				}
				break;
			case BATTLE5_MODE.PVP:
				{
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						proto.PvpEnemyDeckInfo deck =
							getPvpEnemyDeckInfo(member_type);
						if( deck != null )
						{
							card_infos = new proto.CardInfo[ Const.DECK_CARD_MAX + Const.SUPPORT_DECK_CARD_MAX ];
							for( int card_index=0; card_index < Const.DECK_CARD_MAX; ++card_index )
							{
								proto.PvpEnemyCardInfo partner_card = deck.cards[card_index];
								proto.CardInfo card_info = new proto.CardInfo();
								card_info.cardid = partner_card.cardid;
								card_info.lv = partner_card.lv;
								card_info.fame = partner_card.fame;
								card_info.love = partner_card.love;
								card_infos[card_index] = card_info;
							}
							for( int support_card_index=0; support_card_index < Const.SUPPORT_DECK_CARD_MAX; ++support_card_index )
							{
								proto.CardInfo card_info = new proto.CardInfo();
								card_infos[ Const.DECK_CARD_MAX + support_card_index ] = card_info;
								if( deck.support_cards != null && deck.support_cards.Length > support_card_index && deck.support_cards[support_card_index] != null )
								{
									proto.PvpEnemyCardInfo partner_support_card = deck.support_cards[support_card_index];
									card_info.cardid = partner_support_card.cardid;
									card_info.lv = partner_support_card.lv;
									card_info.fame = partner_support_card.fame;
									card_info.love = partner_support_card.love;
								}
							}
							return card_infos;
						}
						// A PvP enemy without deck data gets null instead of the player-deck
						// fallback.
						return null;
					}
				}
				break;
			default:
				break;
			}

			if( card_infos == null )
			{
				proto.DeckInfo deck_info = getDeckInfo(member_type);
				if( deck_info != null )
				{
					CardMgr cardmgr = TSingleton<CardMgr>.instance;
					card_infos = new proto.CardInfo[ Const.DECK_CARD_MAX + Const.SUPPORT_DECK_CARD_MAX ];
					for( int card_index=0; card_index < Const.DECK_CARD_MAX; ++card_index )
					{
						card_infos[card_index] = cardmgr.GetCardInfoFromUniqID( deck_info.card_uniqid[card_index] );
					}
					for( int support_card_index=0; support_card_index < Const.SUPPORT_DECK_CARD_MAX; ++support_card_index )
					{
						// Support ids beyond the deck's support array, or ids CardMgr can't
						// resolve to a card, become zeroed cards, so every support slot is filled.
						if( support_card_index < deck_info.support_card_uniqid.Length )
						{
							card_infos[ Const.DECK_CARD_MAX + support_card_index ] = cardmgr.GetCardInfoFromUniqID( deck_info.support_card_uniqid[support_card_index] );
						}
						if( card_infos[ Const.DECK_CARD_MAX + support_card_index ] == null )
						{
							proto.CardInfo card_info = new proto.CardInfo();
							card_info.cardid = 0;
							card_info.lv = 0;
							card_info.fame = 0;
							card_info.love = 0;
							card_infos[ Const.DECK_CARD_MAX + support_card_index ] = card_info;
						}
					}
				}
			}

			return card_infos;
		}

		private
		proto.SphrInfo[] getDeckSphrInfos(
			BATTLE5_MEMBER_TYPE member_type)
		{
			// Same source order as getDeckCardInfos for DECK_SPHR_MAX sphere slots. STORY decks
			// get empty spheres with id 0 whatever the CSV holds, and unresolved CardMgr spheres
			// also become id 0.
			proto.SphrInfo[] sphr_infos = null;

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					proto.PartnerDeckInfo partner_deck = getPartnerDeckInfo(member_type);
					if( partner_deck != null )
					{
						sphr_infos = new proto.SphrInfo[ Const.DECK_SPHR_MAX ];
						for( int sphr_index=0; sphr_index < Const.DECK_SPHR_MAX; ++sphr_index )
						{
							proto.SphrInfo sphr_info = new proto.SphrInfo();
							sphr_infos[sphr_index] = sphr_info;
							// Missing or short sphere data leaves the default-constructed sphere
							// in that slot.
							if( partner_deck.sphrs != null && partner_deck.sphrs.Length > sphr_index )
							{
								sphr_info.sphrid = partner_deck.sphrs[sphr_index].sphrid;
								sphr_info.lv = partner_deck.sphrs[sphr_index].lv;
							}
						}
						return sphr_infos;
					}
				}
				break;
			case BATTLE5_MODE.STORY:
				{
					StoryMgr.DeckCsvData deck =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.getDeckCsvData(member_type) :
							null;
					if( deck != null )
					{
						sphr_infos = new proto.SphrInfo[ Const.DECK_SPHR_MAX ];
						for( int sphr_index=0; sphr_index < Const.DECK_SPHR_MAX; ++sphr_index )
						{
							proto.SphrInfo sphr_info = new proto.SphrInfo();
							sphr_info.sphrid = 0;
							sphr_infos[sphr_index] = sphr_info;
						}
						return sphr_infos;
					}
				}
				break;
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.PVP_ONLINE:
			case BATTLE5_MODE.TEAMRACE:
				{
					if( ! BattleDefs.isSelfMemberType( member_type ) ) return null;
				}
				break;
			case BATTLE5_MODE.PVP:
				{
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						proto.PvpEnemyDeckInfo deck = getPvpEnemyDeckInfo(member_type);
						if( deck != null )
						{
							sphr_infos = new proto.SphrInfo[ Const.DECK_SPHR_MAX ];
							for( int sphr_index=0; sphr_index < Const.DECK_SPHR_MAX; ++sphr_index )
							{
								proto.SphrInfo sphr_info = new proto.SphrInfo();
								sphr_infos[sphr_index] = sphr_info;
								if( deck.sphrs != null && deck.sphrs.Length > sphr_index )
								{
									sphr_info.sphrid = deck.sphrs[sphr_index].sphrid;
									sphr_info.lv = deck.sphrs[sphr_index].lv;
								}
							}
							return sphr_infos;
						}
						return null;
					}
				}
				break;
			default:
				break;
			}

			if( sphr_infos == null )
			{
				proto.DeckInfo deck_info = getDeckInfo(member_type);
				if( deck_info != null )
				{
					CardMgr cardmgr = TSingleton<CardMgr>.instance;
					sphr_infos = new proto.SphrInfo[ Const.DECK_SPHR_MAX ];
					for( int sphr_index=0; sphr_index < Const.DECK_SPHR_MAX; ++sphr_index )
					{
						sphr_infos[sphr_index] = cardmgr.GetSphereInfo( deck_info.sphr_uniqid[sphr_index] );
						if( sphr_infos[sphr_index] == null )
						{
							proto.SphrInfo sphr_info = new proto.SphrInfo();
							sphr_info.sphrid = 0;
							sphr_infos[sphr_index] = sphr_info;
						}
					}
				}
			}

			return sphr_infos;
		}

		private
		proto.BuddyInfo[] getDeckBuddyInfos(
			BATTLE5_MEMBER_TYPE member_type )
		{
			// Same source order as the card and sphere getters, for DECK_BUDDY_MAX buddies. When
			// the team battle manager has boss info, a fixed deck for that boss and the member's
			// arthur type, if one exists, replaces the member's own buddies, both for EXPLORE
			// partners and on the getDeckInfo fallback in any mode.
			proto.BuddyInfo[] buddy_infos = null;

			DeckFixCsvData.Deck deckfix = null;

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					proto.PartnerDeckInfo partner_deck = getPartnerDeckInfo(member_type);
					if( partner_deck != null ) {
						if( TSingleton<TeamBtMgr>.instance != null && TSingleton<TeamBtMgr>.instance.mbossInfo != null ) {
							deckfix = TSingleton<DeckFixDataContainer>.instance.getDeckFixCsvData( TSingleton<TeamBtMgr>.instance.mbossInfo.bossid, (ARTHUR_TYPE)partner_deck.arthur_type );
						}
						buddy_infos = new proto.BuddyInfo[ Const.DECK_BUDDY_MAX ];

						if( deckfix == null ) {
							// 通常
							for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
							{
								proto.DeckBuddyInfo deck_buddy = partner_deck.buddys[buddy_index];
								proto.BuddyInfo buddy_info = new proto.BuddyInfo();
								buddy_info.buddyid = deck_buddy.buddyid;
								buddy_info.lv = deck_buddy.lv;
								buddy_infos[buddy_index] = buddy_info;
							}
						} else {
							// 固定編成データ
							for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
							{
								proto.BuddyInfo buddy_info = new proto.BuddyInfo();
								buddy_info.buddyid = deckfix.buddy_deck[buddy_index].id;
								buddy_info.lv = deckfix.buddy_deck[buddy_index].lv;
								buddy_infos[buddy_index] = buddy_info;
							}
						}
						return buddy_infos;
					}
				}
				break;
			case BATTLE5_MODE.STORY:
				{
					StoryMgr.DeckCsvData deck =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.getDeckCsvData(member_type) :
							null;
					if( deck != null )
					{
						buddy_infos = new proto.BuddyInfo[ Const.DECK_BUDDY_MAX ];
						for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
						{
							proto.BuddyInfo buddy_info = new proto.BuddyInfo();
							buddy_info.buddyid = deck.buddyInfos[buddy_index].buddyid;
							buddy_info.lv = deck.buddyInfos[buddy_index].lv;
							buddy_infos[buddy_index] = buddy_info;
						}
						return buddy_infos;
					}
				}
				break;
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.PVP_ONLINE:
			case BATTLE5_MODE.TEAMRACE:
				{
					if( ! BattleDefs.isSelfMemberType( member_type ) ) return null;
				}
				break;
			case BATTLE5_MODE.PVP:
				{
					if( BattleDefs.isEnemyMember( member_type ) )
					{
						proto.PvpEnemyDeckInfo deck = getPvpEnemyDeckInfo(member_type);
						if( deck != null )
						{
							buddy_infos = new proto.BuddyInfo[ Const.DECK_BUDDY_MAX ];
							for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
							{
								proto.BuddyInfo buddy_info = new proto.BuddyInfo();
								// PvP enemies missing buddy entries get default BuddyInfo objects.
								if( deck.buddys != null && deck.buddys.Length > buddy_index )
								{
									buddy_info.buddyid = deck.buddys[buddy_index].buddyid;
									buddy_info.lv = deck.buddys[buddy_index].lv;
								}
								buddy_infos[buddy_index] = buddy_info;
							}
							return buddy_infos;
						}
						return null;
					}
				}
				break;
			default:
				break;
			}

			if( buddy_infos == null )
			{
				proto.DeckInfo deck_info = getDeckInfo(member_type);
				if( deck_info != null )
				{
					if( TSingleton<TeamBtMgr>.instance != null && TSingleton<TeamBtMgr>.instance.mbossInfo != null ) {
						deckfix = TSingleton<DeckFixDataContainer>.instance.getDeckFixCsvData( TSingleton<TeamBtMgr>.instance.mbossInfo.bossid, (ARTHUR_TYPE)deck_info.arthur_type );
					}

					buddy_infos = new proto.BuddyInfo[ Const.DECK_BUDDY_MAX ];
					if( deckfix == null ) {
						CardMgr cardmgr = TSingleton<CardMgr>.instance;
						for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
						{
							// Player buddies come straight from CardMgr by uniq id; unlike cards
							// and spheres, no empty placeholder replaces an unresolved one.
							buddy_infos[buddy_index] = cardmgr.GetBuddyInfoFromUniqID( deck_info.buddy_uniqid[buddy_index] );
						}
					} else {
						for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
						{
							proto.BuddyInfo buddy_info = new proto.BuddyInfo();
							buddy_info.buddyid = deckfix.buddy_deck[buddy_index].id;
							buddy_info.lv = deckfix.buddy_deck[buddy_index].lv;

							buddy_infos[buddy_index] = buddy_info;
						}
					}
				}
			}

			return buddy_infos;
		}

		private
		void setEnemySkillData(
			ref EnemySkillData out_enemy_skill_data,
			EnemyLevelupCsvData.SKILL skill )
		{
			// Fills one enemy skill entry from its levelup CSV row: the skill itself, targeting,
			// action cost and execution limits, then its AI order looked up in
			// EnemyAIOrderDataContainer by ai_id.
			BattleDefs.cnvSkillCsvData2SkillData( ref out_enemy_skill_data.skill, skill.id, skill.lv );
			out_enemy_skill_data.priority = skill.priority;
			out_enemy_skill_data.target_type = skill.target.target_type;
			out_enemy_skill_data.target_param0 = skill.target.target_param[0];
			out_enemy_skill_data.target_param1 = skill.target.target_param[1];
			out_enemy_skill_data.target_param2 = skill.target.target_param[2];
			out_enemy_skill_data.target_param3 = skill.target.target_param[3];
			out_enemy_skill_data.target_param4 = skill.target.target_param[4];
			out_enemy_skill_data.consume_action_num = skill.consume_action_num;
			out_enemy_skill_data.exec_max = skill.exec_max;
			out_enemy_skill_data.exec_rate = skill.exec_rate;
			out_enemy_skill_data.is_rate_failed_add_flag = skill.is_rate_failed_add_flag;

			var ai_data =
				TSingleton<EnemyAIOrderDataContainer>.instance != null ?
					TSingleton<EnemyAIOrderDataContainer>.instance.getEnemyAIOrderCsvData( skill.ai_id ) :
					null;
			if( ai_data != null )
			{
				out_enemy_skill_data.order.party = ai_data.party;
				out_enemy_skill_data.order.trance_gauge = ai_data.trance_gauge;
				out_enemy_skill_data.order.hp_low = ai_data.hp.low;
				out_enemy_skill_data.order.hp_high = ai_data.hp.high;
				out_enemy_skill_data.order.parent_hp_low = ai_data.hp.parent_low;
				out_enemy_skill_data.order.parent_hp_high = ai_data.hp.parent_high;
				// Order fields turn0 to turn10 take TURN_1 to TURN_11, eleven flags, each as 1 or
				// 0; the loop flags below are numbered from 1 and take TURN_1 to TURN_10.
				out_enemy_skill_data.order.turn0 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_1]  ? 1 : 0);
				out_enemy_skill_data.order.turn1 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_2]  ? 1 : 0);
				out_enemy_skill_data.order.turn2 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_3]  ? 1 : 0);
				out_enemy_skill_data.order.turn3 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_4]  ? 1 : 0);
				out_enemy_skill_data.order.turn4 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_5]  ? 1 : 0);
				out_enemy_skill_data.order.turn5 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_6]  ? 1 : 0);
				out_enemy_skill_data.order.turn6 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_7]  ? 1 : 0);
				out_enemy_skill_data.order.turn7 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_8]  ? 1 : 0);
				out_enemy_skill_data.order.turn8 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_9]  ? 1 : 0);
				out_enemy_skill_data.order.turn9 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_10] ? 1 : 0);
				out_enemy_skill_data.order.turn10 = (short)(ai_data.turn.turn[(int)BATTLE_TURN.TURN_11] ? 1 : 0);
				out_enemy_skill_data.order.loop_turn1 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_1]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn2 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_2]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn3 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_3]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn4 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_4]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn5 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_5]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn6 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_6]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn7 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_7]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn8 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_8]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn9 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_9]  ? 1 : 0);
				out_enemy_skill_data.order.loop_turn10 = (short)(ai_data.turn.loop_turn[(int)BATTLE_TURN.TURN_10] ? 1 : 0);
				out_enemy_skill_data.order.loop_turn_turn = ai_data.turn.loop_turn_turn;
				out_enemy_skill_data.order.trigger = ai_data.trigger.trigger;
				out_enemy_skill_data.order.trigger_param0 = ai_data.trigger.param[0];
				out_enemy_skill_data.order.trigger_param1 = ai_data.trigger.param[1];
				out_enemy_skill_data.order.trigger_param2 = ai_data.trigger.param[2];
				out_enemy_skill_data.order.trigger_param3 = ai_data.trigger.param[3];
				out_enemy_skill_data.order.trigger_param4 = ai_data.trigger.param[4];
				out_enemy_skill_data.order.trigger_param5 = ai_data.trigger.param[5];
				out_enemy_skill_data.order.trigger_param6 = ai_data.trigger.param[6];
				out_enemy_skill_data.order.trigger_param7 = ai_data.trigger.param[7];
			}
			else
			{
				// Without AI data, or without the container, the order fields listed here are
				// reset to NULL and zero values.
				out_enemy_skill_data.order.party = ENEMY_AI_ORDER_PARTY.NULL;
				out_enemy_skill_data.order.trance_gauge = ENEMY_AI_ORDER_TRANCE_GAUGE.NULL;
				out_enemy_skill_data.order.hp_low = 0;
				out_enemy_skill_data.order.hp_high = 0;
				out_enemy_skill_data.order.parent_hp_low = 0;
				out_enemy_skill_data.order.parent_hp_high = 0;
				out_enemy_skill_data.order.turn0 = 0;
				out_enemy_skill_data.order.turn1 = 0;
				out_enemy_skill_data.order.turn2 = 0;
				out_enemy_skill_data.order.turn3 = 0;
				out_enemy_skill_data.order.turn4 = 0;
				out_enemy_skill_data.order.turn5 = 0;
				out_enemy_skill_data.order.turn6 = 0;
				out_enemy_skill_data.order.turn7 = 0;
				out_enemy_skill_data.order.turn8 = 0;
				out_enemy_skill_data.order.turn9 = 0;
				out_enemy_skill_data.order.turn10 = 0;
				out_enemy_skill_data.order.loop_turn1 = 0;
				out_enemy_skill_data.order.loop_turn2 = 0;
				out_enemy_skill_data.order.loop_turn3 = 0;
				out_enemy_skill_data.order.loop_turn4 = 0;
				out_enemy_skill_data.order.loop_turn5 = 0;
				out_enemy_skill_data.order.loop_turn6 = 0;
				out_enemy_skill_data.order.loop_turn7 = 0;
				out_enemy_skill_data.order.loop_turn8 = 0;
				out_enemy_skill_data.order.loop_turn9 = 0;
				out_enemy_skill_data.order.loop_turn10 = 0;
				out_enemy_skill_data.order.loop_turn_turn = 0;
				out_enemy_skill_data.order.trigger = ENEMY_AI_ORDER_TRIGGER.NULL;
				out_enemy_skill_data.order.trigger_param0 = 0;
				out_enemy_skill_data.order.trigger_param1 = 0;
				out_enemy_skill_data.order.trigger_param2 = 0;
			}
		}

		private
		bool setUserData(
			MemberData member_data,
			BATTLE5_MEMBER_TYPE member_type,
			int continue_num_for_team,
			int hold_continue_num_max )
		{
			// Fills the arthur's user data and the member name from the mode's source and returns
			// whether a source was found. EXPLORE partners read partner decks, STORY its deck CSV,
			// TEAMRACE and TEAMBATTLE room member info, PvP the decks, PVP_ONLINE the PvP server
			// room. EXPLORE and STORY members without their own data, and PvP types that are
			// neither user nor enemy, fall through to the player's CardMgr deck.
			proto.UserInfo user_info =
				TSingleton<GameMgr>.instance != null ?
					TSingleton<GameMgr>.instance.user_info : null;
			proto.AvatarInfo avatar_info = null;
			if( user_info != null )
			{
				member_data.arthur.user_data.userid = user_info.userid;
				member_data.arthur.user_data.costume_id = 0;
			} else {
				// Without GameMgr user info the userid is 1 and the costume id is left as it was.
				member_data.arthur.user_data.userid = 1;
			}

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					proto.PartnerInfo partner_info = getPartnerInfo(member_type);
					proto.PartnerDeckInfo partner_deck_info = getPartnerDeckInfo(member_type);
					if( partner_info != null && partner_deck_info != null )
					{
						// 固定編成データ
						proto.TeamBattleBossInfo deffix = TSingleton<TeamBtMgr>.instance.mbossInfo;
						BattleDefs.cnvPartnerDeckInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, partner_deck_info );
						// When the boss is marked for own deck only, the name comes from the
						// string table by arthur type minus 1 instead of the partner's name.
						if( deffix != null && deffix.is_only_my_deck != 0 ) {
							// 専用部隊の場合
							member_data.name = StrTable.getString( StrTable.MAIN_ID.STORY, 1, partner_deck_info.arthur_type -1  );
						} else {
							// 通常の部隊の場合
							member_data.name = partner_info.name;
						}
						return true;
					}
					// Reached when the member has no partner data, for example USER1 in EXPLORE;
					// the solo start avatar is kept for the CardMgr fallback.
					var start_data =
						TSingleton<TeamBtMgr>.instance != null ?
							TSingleton<TeamBtMgr>.instance.msoloStart :
							null;
					if( start_data != null )
					{
						avatar_info = start_data.avatar;
					}
				}
				break;
			case BATTLE5_MODE.STORY:
				{
					StoryMgr.DeckCsvData deck =
						TSingleton<StoryMgr>.instance != null ?
							TSingleton<StoryMgr>.instance.getDeckCsvData(member_type) :
							null;
					if( deck != null )
					{
						BattleDefs.cnvStoryDeckCsvData2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, deck );
						member_data.name = deck.name;
						return true;
					}
				}
				break;
			case BATTLE5_MODE.TEAMRACE:
				{
					TeamRaceMgr team_race_mgr = TSingleton<TeamRaceMgr>.instance;
					BattlesvMgr battlesv_mgr = TSingleton<BattlesvMgr>.instance;
					// Team race and team battle don't fall back to the card manager; missing room
					// data returns false.
					if (team_race_mgr == null || battlesv_mgr == null) {
						return false;
					}
					RoomMemberInfo roommember_info = TSingleton<BattlesvMgr>.instance.GetRaceRoomMemberInfo( member_type, team_race_mgr.RoomId );
					if( roommember_info != null )
					{
						BattleDefs.cnvRoomMemberInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, roommember_info );
						member_data.name = roommember_info.name;
						return true;
					}
				}
				return false;
			case BATTLE5_MODE.TEAMBATTLE:
				{
					if( TSingleton<BattlesvMgr>.instance != null )
					{
						RoomMemberInfo roommember_info = TSingleton<BattlesvMgr>.instance.GetRoomMemberInfo(member_type);
						if( roommember_info != null )
						{
							BattleDefs.cnvRoomMemberInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, roommember_info );
							member_data.name = roommember_info.name;
							return true;
						}
					}
				}
				return false;
			case BATTLE5_MODE.PVP:
				{
					if( BattleDefs.isUserMember( member_type ) )
					{
						proto.DeckInfo deck_info = getDeckInfo(member_type);
						if( deck_info != null )
						{
							BattleDefs.cnvDeckInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, deck_info, null, true );
							// PvP names come from the string table by arthur type minus 1, not
							// from an account name.
							member_data.name = StrTable.getString( StrTable.MAIN_ID.STORY, 1, (int)member_data.arthur.user_data.arthur_type-1  );
							return true;
						}
						return false;
					}
					else if( BattleDefs.isEnemyMember( member_type ) )
					{
						var start_data =
							TSingleton<PvPMgr>.instance != null ?
								TSingleton<PvPMgr>.instance.pvpStartData :
								null;
						proto.PvpEnemyDeckInfo deck_info = getPvpEnemyDeckInfo(member_type);
						if( start_data != null )
						{
							// The opponent's userid is taken from the start data even when deck
							// data is missing and false is returned.
							member_data.arthur.user_data.userid = start_data.enemy_info.userid;
						}
						if( deck_info != null )
						{
							BattleDefs.cnvPvpEnemyDeckInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, deck_info );
							member_data.name = StrTable.getString( StrTable.MAIN_ID.STORY, 1, (int)member_data.arthur.user_data.arthur_type-1  );
							return true;
						}
						return false;
					}
				}
				break;
			case BATTLE5_MODE.PVP_ONLINE:
				{
					if( BattleDefs.isUserMember( member_type ) || BattleDefs.isEnemyMember( member_type ) )
					{
						RoomMemberInfo roommember_info = TSingleton<PvPsvMgr>.instance.getRoomMemberInfo( member_type );
						if( roommember_info != null )
						{
							BattleDefs.cnvRoomMemberInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, roommember_info );
							member_data.name = StrTable.getString( StrTable.MAIN_ID.STORY, 1, (int)member_data.arthur.user_data.arthur_type-1  );
							return true;
						}
						return false;
					}
				}
				break;
			default:
				break;
			}

			CardMgr cardmgr = TSingleton<CardMgr>.instance;
			if( cardmgr != null )
			{
				proto.DeckInfo deck_info = getDeckInfo(member_type);
				if( deck_info != null )
				{
					BattleDefs.cnvDeckInfo2UserData( ref member_data.arthur.user_data, continue_num_for_team, hold_continue_num_max, deck_info, avatar_info, false );
					// This fallback takes the name from GameMgr's user info, so it expects that
					// info to be present.
					member_data.name = TSingleton<GameMgr>.instance.user_info.name;
					return true;
				}
			}

			return false;
		}

		private
		bool setupArthur(
			int user_member_index,
			int continue_num_for_team,
			int hold_continue_num_max )
		{
			// The index covers the whole slot array: 0 to BATTLE5_USER_MAX-1 for users, higher
			// values for enemies in PvP modes. Returns false only when the slot, its arthur part
			// or the user data is missing; a member whose deck data can't be built still returns
			// true.
			BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + user_member_index );
			MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( member_type );
			if( member_data == null ) return false;
			if( member_data.arthur == null ) return false;

			if( ! setUserData( member_data, member_type, continue_num_for_team, hold_continue_num_max ) ) return false;

			// Base and battle stats both start from the user data; defence values are passed as 0
			// here, while enemy slots pass their def and mdef.
			member_data.battle_param.hp = member_data.arthur.user_data.hp;
			member_data.battle_param.setBase(
				member_data.arthur.user_data.hp_max,
				member_data.arthur.user_data.atkp,
				member_data.arthur.user_data.intp,
				member_data.arthur.user_data.mndp,
				0, 0 );
			member_data.battle_param.setBattle(
				member_data.arthur.user_data.hp_max,
				member_data.arthur.user_data.atkp,
				member_data.arthur.user_data.intp,
				member_data.arthur.user_data.mndp,
				0, 0 );

			proto.CardInfo[] card_infos = null;
			proto.SphrInfo[] sphr_infos = null;
			proto.BuddyInfo[] buddy_infos = null;
			USER_BURST_GAUGE_STATE burst_gauge_state = USER_BURST_GAUGE_STATE.NONE;
			// Solo and PvP modes build full decks for every member. TEAMBATTLE and TEAMRACE build
			// decks only for the self member; for the others the room info alone decides the burst
			// gauge, NORMAL when is_buddy is set.
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.PVP:
			case BATTLE5_MODE.PVP_ONLINE:
				{
					card_infos = getDeckCardInfos( member_type );
					sphr_infos = getDeckSphrInfos( member_type );
					buddy_infos = getDeckBuddyInfos( member_type );
				}
				break;
			case BATTLE5_MODE.TEAMBATTLE:
				{
					RoomMemberInfo memberInfo =
						TSingleton<BattlesvMgr>.instance.GetRoomMemberInfo( member_type );

					if( TSingleton<BattlesvMgr>.instance != null && memberInfo != null )
					{
						if( BattleDefs.isSelfMemberType( member_type ) )
						{
							card_infos = getDeckCardInfos( member_type );
							sphr_infos = getDeckSphrInfos( member_type );
							buddy_infos = getDeckBuddyInfos( member_type );
						}
						if( memberInfo.is_buddy )
						{
							burst_gauge_state = USER_BURST_GAUGE_STATE.NORMAL;
						}
					}
				}
				break;
			case BATTLE5_MODE.TEAMRACE:
				{
					RoomMemberInfo memberInfo = TSingleton<BattlesvMgr>.instance.GetRaceRoomMemberInfo( member_type, TSingleton<TeamRaceMgr>.instance.RoomId );
					if( TSingleton<BattlesvMgr>.instance != null && TSingleton<TeamRaceMgr>.instance!=null && memberInfo != null ) {
						if( BattleDefs.isSelfMemberType( member_type ) ) {
							card_infos = getDeckCardInfos( member_type );
							sphr_infos = getDeckSphrInfos( member_type );
							buddy_infos = getDeckBuddyInfos( member_type );
							
						}
						
						if (memberInfo.is_buddy) {
							burst_gauge_state = USER_BURST_GAUGE_STATE.NORMAL;
						}

					}

				}
				break;
			default:
				break;
			}

			// Deck data is written only when all three arrays exist; otherwise none of it is
			// written here.
			if( card_infos != null && sphr_infos != null && buddy_infos != null )
			{
				// The loop count uses BATTLE5_CARD_DECK_MAX + BATTLE5_CARD_SUPPORT_DECK_MAX while
				// the getters size their arrays with DECK_CARD_MAX + SUPPORT_DECK_CARD_MAX, so
				// these sums must be equal.
				for( int card_index=0, card_max=Const.BATTLE5_CARD_DECK_MAX+Const.BATTLE5_CARD_SUPPORT_DECK_MAX; card_index < card_max; ++card_index )
				{
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)((int)BATTLE5_CARD_TYPE.HAND1 + card_index);
					member_data.arthur.deck_data.setCardBattleData(
						BattleDefs.getCardTypeIndex( card_type ),
						card_infos[card_index] );
				}
				for( int sphr_index=0; sphr_index < Const.DECK_SPHR_MAX; ++sphr_index )
				{
					member_data.arthur.deck_data.setSphrBattleData(
						sphr_index,
						sphr_infos[sphr_index] );
				}
				for( int buddy_index=0; buddy_index < Const.DECK_BUDDY_MAX; ++buddy_index )
				{
					BATTLE5_BUDDY_TYPE buddy_type = (BATTLE5_BUDDY_TYPE)((int)BATTLE5_BUDDY_TYPE.BUDDY1 + buddy_index);
					member_data.arthur.deck_data.setBuddyBattleData(
						BattleDefs.getBuddyTypeIndex( buddy_type ),
						buddy_infos[buddy_index] );
					// Burst is recomputed after each buddy, so the final value reflects the whole
					// buddy set; model data is loaded as soon as any buddy so far is set.
					member_data.arthur.is_can_burst = member_data.arthur.deck_data.isSetBuddy();
					if(member_data.arthur.is_can_burst)
					{
						member_data.arthur.buddymodel_csvdata = TSingleton<BuddyChangeModelDataContainer>.instance.GetCsvData(member_data.arthur.user_data.arthur_type);
					}
				}
				if( member_data.arthur.isSetBuddy() )
				{
					burst_gauge_state = USER_BURST_GAUGE_STATE.NORMAL;
				}
			}
			// Assigned on every successful setup, so a member with no deck buddies and no room
			// buddy flag ends with NONE.
			member_data.arthur.burst_state = burst_gauge_state;

			return true;
		}

		private
		bool setupEnemyBattleData(
			EnemyPartyCsvData enemy_party_data,
			int battle_index )
		{
			// 敵ModelInfo情報。
			BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 + battle_index);
			// Fills enemy slot ENEMY1 + battle_index from party position battle_index. Returns
			// false, leaving the slot as cleared, when the slot, its enemy part, or the enemy or
			// levelup CSV for the party entry's id is missing.
			MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( member_type );
			if( member_data == null ) return false;
			if( member_data.enemy == null ) return false;

			// パーティレベル情報。
			EnemyPartyCsvData.ENEMY enemy_info = enemy_party_data.enemy[battle_index];

			// 敵キャラ情報。
			EnemyCsvData enemy_data =
				TSingleton<EnemyDataContainer>.instance.getEnemyCsvData( enemy_info.id );
			if( enemy_data == null ) return false;

			// 敵レベル情報
			EnemyLevelupCsvData enemy_levelup_data =
				TSingleton<EnemyLevelupDataContainer>.instance.getEnemyLevelupCsvData( enemy_info.id );
			if( enemy_levelup_data == null ) return false;

			// ドロップ情報
			List<proto.TeamBattleSoloDropInfo> drop_list = new List<proto.TeamBattleSoloDropInfo>();
			switch( m_battle_mode )
			{
			case BATTLE5_MODE.EXPLORE:
				{
					proto.TeamBattleSoloStartReceiveData start_data =
						TSingleton<TeamBtMgr>.instance != null ?
							TSingleton<TeamBtMgr>.instance.msoloStart : null;
					if( start_data != null )
					{
						// EXPLORE drops come from the solo start data battle at the battle
						// function's BattleIdx, keeping only entries whose enemy_idx equals this
						// party position; an index past the battle array gives no drops.
						if( TSingleton<BattleMgr>.instance.battleFunction.BattleIdx < start_data.battles.Length )
						{
							proto.TeamBattleSoloBattleInfo battle = start_data.battles[ TSingleton<BattleMgr>.instance.battleFunction.BattleIdx ];
							if( battle.drop != null )
							{
								for( int drop_index=0; drop_index < battle.drop.Length; ++drop_index )
								{
									proto.TeamBattleSoloDropInfo drop = battle.drop[drop_index];
									if( battle_index != drop.enemy_idx ) continue;
									drop_list.Add( drop );
								}
							}
						}
					}
				}
				break;
			default:
				break;
			}

			// 個別の情報
			EnemyBattleData enemy_battle_data = member_data.enemy.battle_data;
			enemy_battle_data.model_id = enemy_data.model_id;
			BattleDefs.cnvEnemyCsvData2EnemyData( ref enemy_battle_data.data, enemy_data, enemy_levelup_data, ref enemy_info );
			// The battle data's arrays set the skill and call skill counts, so the levelup CSV
			// must hold at least as many skills and call skills.
			for( int skill_index=0; skill_index < enemy_battle_data.skill_datas.Length; ++skill_index )
			{
				setEnemySkillData(
					ref enemy_battle_data.skill_datas[skill_index],
					enemy_levelup_data.skills[skill_index] );
			}
			BattleDefs.cnvSkillCsvData2SkillData(
				ref enemy_battle_data.passive_skill_data,
				enemy_levelup_data.passive_skill.id,
				enemy_levelup_data.passive_skill.lv );
			for( int call_skill_index=0; call_skill_index < enemy_battle_data.call_skill_datas.Length; ++call_skill_index )
			{
				BattleDefs.cnvSkillCsvData2SkillData(
					ref enemy_battle_data.call_skill_datas[call_skill_index],
					enemy_levelup_data.call_skills[call_skill_index].id,
					enemy_levelup_data.call_skills[call_skill_index].lv );
			}
			// Each matching drop entry is applied in turn, a null drops array resetting the drop
			// info; with no matching entry the drop info is reset.
			if( drop_list.Count > 0 )
			{
				for( int drop_index=0; drop_index < drop_list.Count; ++drop_index )
				{
					proto.TeamBattleSoloDropInfo drop_info = drop_list[drop_index];
					if( drop_info.drops == null )
					{
						enemy_battle_data.resetDropInfo();
					}
					else
					{
						enemy_battle_data.setDropNum( drop_info.drops.Length );
						for( int drop_info_index=0; drop_info_index < drop_info.drops.Length; ++drop_info_index )
						{
							enemy_battle_data.setDropInfo( drop_info_index, drop_info.drops[drop_info_index] );
						}
					}
				}
			}
			else
			{
				enemy_battle_data.resetDropInfo();
			}

			member_data.name = enemy_data.name;
			member_data.enemy.is_boss = enemy_data.isBoss();
			member_data.attr = enemy_battle_data.data.attr;
			member_data.effect_scale = enemy_data.effect_scale;
			// HP starts full at hp_max.
			member_data.battle_param.hp = enemy_battle_data.data.hp_max;
			member_data.enemy.hp_bar_num = enemy_levelup_data.hp_bar_num;
			member_data.enemy.trance_gauge_limit = enemy_data.trance_gauge_limit;
			member_data.enemy.over_heat_gauge_limit = enemy_data.over_heat_gauge_limit;
			member_data.enemy.over_heat_turn = enemy_data.over_heat_turn;
			member_data.battle_param.setBase(
				enemy_battle_data.data.hp_max,
				enemy_battle_data.data.atkp,
				enemy_battle_data.data.intp,
				enemy_battle_data.data.mndp,
				enemy_battle_data.data.def,
				enemy_battle_data.data.mdef );
			member_data.battle_param.setBattle(
				enemy_battle_data.data.hp_max,
				enemy_battle_data.data.atkp,
				enemy_battle_data.data.intp,
				enemy_battle_data.data.mndp,
				enemy_battle_data.data.def,
				enemy_battle_data.data.mdef );
			// parent_idx is 1-based: 1 names ENEMY1, 2 names ENEMY2. Entries that are parents
			// themselves get INVALID.
			member_data.enemy.parent_member_type =
				( enemy_info.isParent() ?
					BATTLE5_MEMBER_TYPE.INVALID :
					BATTLE5_MEMBER_TYPE.ENEMY1 +  (enemy_info.parent_idx-1) );
			member_data.enemy.tribal_id = enemy_data.tribalid;
			if( member_data.enemy.isParent() )
			{
				// A parent collects as children every non-parent party entry whose parent_idx
				// points back at this slot, skipping entries with the same enemy id as this one.
				// Example: A as parent at position 0, with B and C at positions 1 and 2 both
				// having parent_idx 1, gives ENEMY1 the children ENEMY2 and ENEMY3.
				for( int enemy_info_index=0; enemy_info_index < enemy_party_data.enemy.Length; ++enemy_info_index )
				{
					if( enemy_party_data.enemy[enemy_info_index].id == enemy_info.id ) continue;
					if( enemy_party_data.enemy[enemy_info_index].isParent() ) continue;
					BATTLE5_MEMBER_TYPE parent_member_type =
						(BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 +  (enemy_party_data.enemy[enemy_info_index].parent_idx-1));
					if( parent_member_type != member_type ) continue;
					BATTLE5_MEMBER_TYPE child_member_type =
						(BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 + enemy_info_index);
					member_data.enemy.child_member_type_list.Add( child_member_type );
				}
			}

			return true;
		}

		private
		void setupMaxTurn()
		{
			// -1 means no cap; only the PvP modes read a turn_max, and they expect PvPMgr and its
			// start or entry data to exist.
			m_max_turn = -1;

			switch( m_battle_mode )
			{
			case BATTLE5_MODE.PVP:
				m_max_turn = TSingleton<PvPMgr>.instance.pvpStartData.turn_max;
				break;
			case BATTLE5_MODE.PVP_ONLINE:
				m_max_turn = TSingleton<PvPMgr>.instance.pvpOnlineEntryData.turn_max;
				break;
			default:
				break;
			}
		}

		private
		void setupLimitTurn()
		{
			// Set to -1 here for every mode.
			m_limit_turn = -1;
		}

		/// <summary>
		/// Reports every skill the user members carry, for the skill info panel. For each of USER1
		/// to USER4 with arthur data it passes the bonus and normal skill of each card from HAND1
		/// to SUPPORT1, then the skill of each of the three sphere slots. The callback runs once
		/// per skill, duplicates included.
		/// </summary>
		public void GetSkillDataAllForSkillInfoPanel(System.Action<SkillData> onSkillData)
		{
			EnumerateUserMember(member_type =>
			{
				var member = getMemberData(member_type);
				if (member == null || member.arthur == null) return;

				var db = member.arthur.deck_data;

				EnumerateCard(card_type =>
				{
					var i = BattleDefs.getCardTypeIndex(card_type);

					onSkillData(db.cardbattle_datas[i].data.bonus_skill);
					onSkillData(db.cardbattle_datas[i].data.normal_skill);
				});

				EnumerateSphere(ref db.sphrset_data, sphr =>
				{
					onSkillData(sphr.skill);
				});
			});
		}

		void EnumerateUserMember(System.Action<BATTLE5_MEMBER_TYPE> action)
		{
			// Fixed to USER1 through USER4 by enum value, not driven by BATTLE5_USER_MAX.
			for(var member_type = BATTLE5_MEMBER_TYPE.USER1; member_type <= BATTLE5_MEMBER_TYPE.USER4; member_type++)
			{
				action(member_type);
			}
		}

		void EnumerateCard(System.Action<BATTLE5_CARD_TYPE> action)
		{
			// The range runs from HAND1 to SUPPORT1, so the support card must directly follow
			// the main cards in the enum.
			for(var card_type = BATTLE5_CARD_TYPE.HAND1; card_type <= BATTLE5_CARD_TYPE.SUPPORT1; card_type++)
			{
				action(card_type);
			}
		}

		void EnumerateSphere(ref SphrSetData sphrset, System.Action<SphrData> action)
		{
			// Exactly three sphere slots, in slot order.
			action(sphrset.slot1);
			action(sphrset.slot2);
			action(sphrset.slot3);
		}

	}
}
