/*
 * Holds the per-run battle state for one battle mode and drives the shared battle manager
 * singletons through a battle's life. initialize resets the counters, creates any missing
 * managers, binds the card voice archives for the whole run and picks the continue and operate
 * modes. battleStart rebinds the member voice archives and passes cbBattleSetup as the bind
 * callback. _battleStart sets m_is_battle only once both the preload and setup flags are true.
 * battleEnd moves BattleIdx to the index chosen by calcNextBattleIndex or setNextBattleIndex.
 * Per-battle lookups read server or story data chosen by BattleMode, and progress counts leave out
 * battles whose enemy type is AWAKE.
 */
using System;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// Derived mode classes override the virtual members; the base versions of the report and input
	/// hooks do nothing or return null, and isGameEnd returns true.
	/// </summary>
	public class BattleFunctionBase
	{
		/// <summary>
		/// Indexed by arthur type in addSoundList to pick the costume whose voice is bound as a
		/// second voice, so valid arthur types here are 0 to 4.
		/// </summary>
		protected static int[] m_burst_arthur_id = new int[5] { 0, 24, 25, 26, 27 };

		protected bool m_is_2d = true;

		/// <summary>
		/// Private and written only by initialize; derived classes read it through BattleMode.
		/// </summary>
		private BATTLE5_MODE m_battle_mode;

		protected CONTINUE_MODE m_continue_mode;

		protected bool m_is_tutorial;

		/// <summary>
		/// Index, next index, totals and progress hold -1 until initialize sets the index and
		/// progress to 0 and the totals to 1; progress values leave out AWAKE battles.
		/// </summary>
		protected int m_battle_idx = -1;

		protected int m_nextbattle_idx = -1;

		protected int m_battle_max = -1;

		protected int m_progress = -1;

		protected int m_progress_max = -1;

		protected int m_battle_count = -1;

		protected bool m_is_battle;

		protected bool m_is_boss;

		/// <summary>
		/// Both flags must be true before _battleStart marks the battle as running; this class only
		/// ever clears m_is_battle_setup_end.
		/// </summary>
		protected bool m_is_preload_end;

		protected bool m_is_battle_setup_end;

		protected NEXTBATTLE_TYPE m_nextbattle_type;

		protected ARTHUR_OPERATE_MODE m_arthur_operate_mode;

		protected BATTLE_SPEED_MODE m_battle_speed_mode;

		private int m_search_window_close_id;

		private int m_ad_episode_count;

		/// <summary>
		/// Member voice archives: unbound and rebuilt on every battleStart and comeback, then
		/// unbound again in release.
		/// </summary>
		protected global::System.Collections.Generic.List<string> m_sound_bind_list = new global::System.Collections.Generic.List<string>();

		/// <summary>
		/// Card voice archives, bound once in initialize and kept until release.
		/// </summary>
		protected global::System.Collections.Generic.List<string> m_always_sound_bind_list = new global::System.Collections.Generic.List<string>();

		/// <summary>
		/// End callback stored by _comeback; it is invoked at most once and cleared right after.
		/// </summary>
		protected global::System.Action m_comeback_e_cb;

		public BATTLE5_MODE BattleMode
		{
			get
			{
				return m_battle_mode;
			}
		}

		public CONTINUE_MODE ContinueMode
		{
			get
			{
				return m_continue_mode;
			}
		}

		public bool Is2D
		{
			get
			{
				return m_is_2d;
			}
		}

		public bool IsTutorial
		{
			get
			{
				return m_is_tutorial;
			}
		}

		public bool IsBattle
		{
			get
			{
				return m_is_battle;
			}
		}

		public bool IsBoss
		{
			get
			{
				return m_is_boss;
			}
			set
			{
				m_is_boss = value;
			}
		}

		public int BattleIdx
		{
			get
			{
				return m_battle_idx;
			}
			set
			{
				m_battle_idx = value;
			}
		}

		public int NextBattleIdx
		{
			get
			{
				return m_nextbattle_idx;
			}
		}

		public int BattleMax
		{
			get
			{
				return m_battle_max;
			}
		}

		public int Progress
		{
			get
			{
				return m_progress;
			}
		}

		public int ProgressMax
		{
			get
			{
				return m_progress_max;
			}
		}

		public int BattleCount
		{
			get
			{
				return m_battle_count;
			}
		}

		public NEXTBATTLE_TYPE NextBattleType
		{
			get
			{
				return m_nextbattle_type;
			}
			set
			{
				m_nextbattle_type = value;
			}
		}

		public int SearchWindowCloseId
		{
			get
			{
				return m_search_window_close_id;
			}
			set
			{
				m_search_window_close_id = value;
			}
		}

		public int AdEpisodeCount
		{
			get
			{
				return m_ad_episode_count;
			}
			set
			{
				m_ad_episode_count = value;
			}
		}

		public virtual ARTHUR_OPERATE_MODE arthur_operate_mode
		{
			get
			{
				return m_arthur_operate_mode;
			}
			set
			{
				m_arthur_operate_mode = value;
			}
		}

		public BATTLE_SPEED_MODE BattleSpeedMode
		{
			get
			{
				return m_battle_speed_mode;
			}
			set
			{
				m_battle_speed_mode = value;
			}
		}

		// Battle state that BattleMgr reads through; the mode functions set it while the battle
		// runs. Ids and the turn start at -1 (unknown), retire and skip start allowed.
		protected bool m_is_retire_enable = true;
		protected bool m_is_skip_enable = true;
		protected bool m_is_clear;
		protected bool m_is_pause;
		protected int m_stage_id = -1;
		protected int m_quest_id = -1;
		protected int m_floor_id = -1;
		protected int m_turn_no = -1;
		protected int m_continue_count;
		protected int m_retry_count;

		public bool isRetireEnable { get { return m_is_retire_enable; } set { m_is_retire_enable = value; } }
		public bool isSkipEnable { get { return m_is_skip_enable; } set { m_is_skip_enable = value; } }
		public bool isClear { get { return m_is_clear; } set { m_is_clear = value; } }
		public bool isPause { get { return m_is_pause; } set { m_is_pause = value; } }
		public int stageID { get { return m_stage_id; } set { m_stage_id = value; } }
		public int questID { get { return m_quest_id; } set { m_quest_id = value; } }
		public int floorID { get { return m_floor_id; } set { m_floor_id = value; } }
		public int turnNo { get { return m_turn_no; } set { m_turn_no = value; } }
		public int continueCount { get { return m_continue_count; } set { m_continue_count = value; } }
		public int retryCount { get { return m_retry_count; } set { m_retry_count = value; } }

		/// <summary>
		/// Resets all run state for battle_mode, then creates managers and binds sounds. It returns
		/// false if createMgrInstance or the plugin manager setup fails; in that case the state is
		/// already reset but no card voices are bound.
		/// </summary>
		public virtual bool initialize(BATTLE5_MODE battle_mode, bool is_2d)
		{
			m_battle_mode = battle_mode;
			m_continue_mode = CONTINUE_MODE.NONE;
			m_is_2d = is_2d;
			m_is_tutorial = false;
			m_battle_idx = 0;
			m_nextbattle_idx = -1;
			m_battle_max = 1;
			m_progress = 0;
			m_progress_max = 1;
			m_battle_count = 0;
			m_sound_bind_list.Clear();
			m_always_sound_bind_list.Clear();
			m_is_preload_end = false;
			m_is_battle_setup_end = false;
			m_nextbattle_type = NEXTBATTLE_TYPE.NONE;
			BattleDefs.setSelfMemberType(BATTLE5_MEMBER_TYPE.NONE);
			BattleDefs.setPlayerMemberType(BattleDefs.getSelfMemberType());
			switch (battle_mode)
			{
			case BATTLE5_MODE.STORY:
				// If StoryMgr or its battle data is missing, the null-conditional chain falls back
				// to false, so the run is not treated as a tutorial.
				m_is_tutorial = TSingleton<StoryMgr>._instance?.BattleCsvData?.is_tutorial ?? false;
				if (m_is_tutorial)
				{
					m_arthur_operate_mode = ARTHUR_OPERATE_MODE.ONE_MANUAL;
				}
				break;
			}
			if (!createMgrInstance())
			{
				return false;
			}
			// Cleared even when the manager survived an earlier run, because createMgrInstance
			// only creates managers that are missing.
			TSingleton<BattleParamMgr>._instance.clear();
			if (!TSingleton<BattlePluginMgr>.Instance.initialize(battle_mode))
			{
				return false;
			}
			updateContinueMode();
			addSoundListCard(ref m_always_sound_bind_list);
			ServiceLocator<SoundMgr>.Instance.bindCpks(m_always_sound_bind_list);
			// When isCanChangeArthur(false) returns true, the saved preference is used, with 1 as
			// the default if nothing is saved; otherwise the mode is 1.
			m_arthur_operate_mode = (ARTHUR_OPERATE_MODE)(BattleDefs.isCanChangeArthur(false) ? PlayerPrefs.GetInt(BattleDefs.ARTHUR_OPERATE_MODE_NAME, 1) : 1);
			return true;
		}

		/// <summary>
		/// Each manager is released only if its singleton exists. Both sound lists are unbound only
		/// while SoundMgr is available, but they are cleared in either case.
		/// </summary>
		public virtual void release()
		{
			if (TSingleton<BattleActionMgr>._instance != null)
			{
				TSingleton<BattleActionMgr>._instance.release();
			}
			if (TSingleton<chr.ChrLoader>._instance != null)
			{
				TSingleton<chr.ChrLoader>._instance.Release();
			}
			if (TSingleton<MapLoader>._instance != null)
			{
				TSingleton<MapLoader>._instance.Release();
			}
			if (TSingleton<BattleHintMgr>._instance != null)
			{
				TSingleton<BattleHintMgr>._instance.release();
			}
			if (TSingleton<BattlePluginMgr>._instance != null)
			{
				TSingleton<BattlePluginMgr>._instance.release();
			}
			if (TSingleton<BattleResultCmdMgr>._instance != null)
			{
				TSingleton<BattleResultCmdMgr>._instance.release();
			}
			if (TSingleton<BattleParamMgr>._instance != null)
			{
				TSingleton<BattleParamMgr>._instance.release();
			}
			if (TSingleton<BattleDamageMgr>._instance != null)
			{
				TSingleton<BattleDamageMgr>._instance.release();
			}
			if (TSingleton<BattleDirectionMgr>._instance != null)
			{
				TSingleton<BattleDirectionMgr>._instance.release();
			}
			ServiceLocator<BattleMgrWork>.delete();
			if (ServiceLocator<SoundMgr>.Instance != null)
			{
				ServiceLocator<SoundMgr>.Instance.unbindCpks(m_sound_bind_list);
				ServiceLocator<SoundMgr>.Instance.unbindCpks(m_always_sound_bind_list);
			}
			m_sound_bind_list.Clear();
			m_always_sound_bind_list.Clear();
		}

		/// <summary>
		/// Ticks the existing managers in a fixed order: actions, result commands, direction,
		/// hints, then the skill info panel.
		/// </summary>
		public void update(float delta_sec, float game_delta_sec)
		{
			if (TSingleton<BattleActionMgr>._instance != null)
			{
				TSingleton<BattleActionMgr>._instance.update();
			}
			if (TSingleton<BattleResultCmdMgr>._instance != null)
			{
				TSingleton<BattleResultCmdMgr>._instance.update();
			}
			if (TSingleton<BattleDirectionMgr>._instance != null)
			{
				TSingleton<BattleDirectionMgr>._instance.update();
			}
			if (TSingleton<BattleHintMgr>._instance != null)
			{
				TSingleton<BattleHintMgr>._instance.update();
			}
			if (TSingleton<ui.battle.SkillInfoPanelMgr>._instance != null)
			{
				TSingleton<ui.battle.SkillInfoPanelMgr>._instance.update();
			}
		}

		/// <summary>
		/// Does nothing while a battle is already running. It does not set m_is_battle itself; that
		/// happens later in _battleStart.
		/// </summary>
		public virtual void battleStart()
		{
			if (IsBattle)
			{
				return;
			}
			m_is_battle_setup_end = false;
			if (ServiceLocator<SoundMgr>.Instance != null)
			{
				ServiceLocator<SoundMgr>.Instance.unbindCpks(m_sound_bind_list);
			}
			m_sound_bind_list.Clear();
			// The list that addSoundListMember builds next comes from BattleParamMgr member data,
			// so this call has to run first.
			TSingleton<BattleParamMgr>._instance.battleStart();
			addSoundListMember(ref m_sound_bind_list);
			// cbBattleSetup is passed as the callback for this bind.
			ServiceLocator<SoundMgr>.Instance.bindCpks(m_sound_bind_list, cbBattleSetup);
		}

		/// <summary>
		/// The next index must be set beforehand, through calcNextBattleIndex or
		/// setNextBattleIndex, or BattleIdx becomes -1. For example, with a next index of 3,
		/// BattleIdx and BattleCount both become 3 and progress is recalculated; TEAMRACE instead
		/// fixes the count at 1.
		/// </summary>
		public virtual void battleEnd()
		{
			if (!IsBattle)
			{
				return;
			}
			m_is_battle = false;
			TSingleton<BattleParamMgr>._instance.battleEnd();
			m_battle_idx = NextBattleIdx;
			m_nextbattle_idx = -1;
			switch (BattleMode)
			{
			case BATTLE5_MODE.TEAMRACE:
				m_battle_count = 1;
				break;
			default:
				m_battle_count = BattleIdx;
				calcProgress();
				break;
			}
		}

		/// <summary>
		/// Walks forward from BattleIdx and skips AWAKE entries unless the battle ended with an
		/// AWAKE end type. Example: BattleIdx 1, BattleMax 4, entry 2 AWAKE, entry 3 MOB, end type
		/// not AWAKE gives 3. An AWAKE end type stops at 2. Running past the last entry leaves the
		/// value at BattleMax, which isNextBattle rejects.
		/// </summary>
		public void calcNextBattleIndex()
		{
			m_nextbattle_idx = BattleIdx;
			while (true)
			{
				m_nextbattle_idx++;
				if (NextBattleIdx >= BattleMax)
				{
					break;
				}
				if (getEnemyType(NextBattleIdx) != ENEMY_TYPE.AWAKE || TSingleton<BattleParamMgr>._instance.battle_end_type == BATTLE_END_TYPE.AWAKE)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Progress is BattleIdx minus the number of AWAKE entries at indices 0 through BattleIdx.
		/// Example: BattleIdx 3 with entry 2 AWAKE gives 2.
		/// </summary>
		public void calcProgress()
		{
			m_progress = BattleIdx;
			// The bound is captured before the loop, so decrementing m_progress inside the loop
			// does not shorten it.
			for (int i = 0, count = Progress + 1; i < count; i++)
			{
				if (getEnemyType(i) == ENEMY_TYPE.AWAKE)
				{
					m_progress--;
				}
			}
		}

		/// <summary>
		/// Same count over indices 0 to BattleMax-1. Example: BattleMax 5 with one AWAKE entry
		/// gives ProgressMax 4; STORY never reports AWAKE, so its count stays at BattleMax.
		/// </summary>
		public void calcProgressCount()
		{
			m_progress_max = BattleMax;
			for (int i = 0, count = ProgressMax; i < count; i++)
			{
				if (getEnemyType(i) == ENEMY_TYPE.AWAKE)
				{
					m_progress_max--;
				}
			}
		}

		public void setNextBattleIndex(int next_battle_idx)
		{
			m_nextbattle_idx = next_battle_idx;
		}

		public void setProgress(int progress)
		{
			m_progress = progress;
		}

		public void createBattleObject(global::System.Action end_callback)
		{
			_createBattleObject(end_callback);
		}

		private int m_comeback_battle_idx = -1;

		private int m_comeback_progress = -1;

		public int ComebackBattleIdx
		{
			get
			{
				return m_comeback_battle_idx;
			}
		}

		public int ComebackProgress
		{
			get
			{
				return m_comeback_progress;
			}
		}

		/// <summary>
		/// The Comeback getters keep the values that were requested here, even when _comeback
		/// clamps or ignores them.
		/// </summary>
		public void comeback(int battle_idx, int progress_count, global::System.Action end_callback)
		{
			m_comeback_battle_idx = battle_idx;
			m_comeback_progress = progress_count;
			_comeback(battle_idx, progress_count, end_callback);
		}

		/// <summary>
		/// NONE when there is no TeamBtMgr. When boss info allows continuing, the mode is FREE if a
		/// free continue is available and COIN otherwise. The plugin is told continuing is enabled
		/// whenever the mode's value is not 0.
		/// </summary>
		public virtual void updateContinueMode()
		{
			m_continue_mode = CONTINUE_MODE.NONE;
			TeamBtMgr team_bt = TSingleton<TeamBtMgr>._instance;
			if (team_bt == null)
			{
				TSingleton<BattlePluginMgr>._instance?.ContinueSet(is_enable: false);
				return;
			}
			if (team_bt.mbossInfo != null && team_bt.mbossInfo.is_continue != 0)
			{
				bool is_first = team_bt.mbsvFreeContinuable;
				m_continue_mode = CONTINUE_MODE.COIN;
				if (is_first)
				{
					m_continue_mode = CONTINUE_MODE.FREE;
				}
			}
			TSingleton<BattlePluginMgr>._instance?.ContinueSet(ContinueMode != 0);
		}

		public virtual void setFirstInputCmd(string cmd)
		{
		}

		public virtual void setReport(string cmd, int val)
		{
		}

		public virtual void updateReport()
		{
		}

		public virtual string[] getInputCmds()
		{
			return null;
		}

		public virtual int[] getEnemyDeadBits()
		{
			return null;
		}

		/// <summary>
		/// Only these four modes have a map id, taken from the current battle's enemy party data; a
		/// missing party or any other mode gives -1.
		/// </summary>
		public int getMapID()
		{
			switch (BattleMode)
			{
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMRACE:
			{
				EnemyPartyCsvData enemyPartyCsvData2 = TSingleton<EnemyPartyDataContainer>._instance.getEnemyPartyCsvData(getEnemyPartyID());
				if (enemyPartyCsvData2 != null)
				{
					return enemyPartyCsvData2.map_id;
				}
				break;
			}
			}
			return -1;
		}

		/// <summary>
		/// Takes the party id from the explore solo start data, the story battle data (falling back
		/// to the simulator parameters), or the room countdown data. An index at or past the array
		/// length, missing data or another mode logs an error and returns -1.
		/// </summary>
		public int getEnemyPartyID(int battle_idx)
		{
			switch (BattleMode)
			{
			case BATTLE5_MODE.EXPLORE:
			{
				proto.TeamBattleSoloStartReceiveData battleSoloStartReceiveData2 = TSingleton<TeamBtMgr>._instance?.msoloStart;
				if (battleSoloStartReceiveData2 != null && battle_idx < battleSoloStartReceiveData2.battles.Length)
				{
					proto.TeamBattleSoloBattleInfo teamBattleSoloBattleInfo2 = battleSoloStartReceiveData2.battles[battle_idx];
					return teamBattleSoloBattleInfo2.enemy_partyid;
				}
				break;
			}
			case BATTLE5_MODE.STORY:
			{
				StoryBattleCsvData story_battleData2 = TSingleton<StoryMgr>._instance?.BattleCsvData;
				if (story_battleData2 != null)
				{
					return story_battleData2.enemyparty_id;
				}
				if (BattleSimulatorParameter.Instance != null)
				{
					return BattleSimulatorParameter.Instance.enemy_partyid;
				}
				break;
			}
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.TEAMRACE:
			{
				RoomCountdownFinish resEnd2 = TSingleton<BattlesvMgr>._instance?.m_roomcountdown_finish;
				if (resEnd2 != null && battle_idx < resEnd2.enemy_partyid.Length)
				{
					return resEnd2.enemy_partyid[battle_idx];
				}
				break;
			}
			}
			Dbg.LogBattle(string.Concat((object)global::System.Reflection.MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + BattleMode));
			return -1;
		}

		public int getEnemyPartyID()
		{
			return getEnemyPartyID(BattleIdx);
		}

		/// <summary>
		/// STORY always reports BOSS. Failed lookups log and return MOB, which the progress
		/// counters treat as a normal battle.
		/// </summary>
		public ENEMY_TYPE getEnemyType(int battle_idx)
		{
			switch (BattleMode)
			{
			case BATTLE5_MODE.EXPLORE:
			{
				proto.TeamBattleSoloStartReceiveData battleSoloStartReceiveData2 = TSingleton<TeamBtMgr>._instance?.msoloStart;
				if (battleSoloStartReceiveData2 != null && battle_idx < battleSoloStartReceiveData2.battles.Length)
				{
					proto.TeamBattleSoloBattleInfo teamBattleSoloBattleInfo2 = battleSoloStartReceiveData2.battles[battle_idx];
					return (ENEMY_TYPE)teamBattleSoloBattleInfo2.enemy_type;
				}
				break;
			}
			case BATTLE5_MODE.STORY:
				return ENEMY_TYPE.BOSS;
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.TEAMRACE:
			{
				RoomCountdownFinish resEnd2 = TSingleton<BattlesvMgr>._instance?.m_roomcountdown_finish;
				if (resEnd2 != null && battle_idx < resEnd2.enemy_type.Length)
				{
					return (ENEMY_TYPE)resEnd2.enemy_type[battle_idx];
				}
				break;
			}
			}
			Dbg.LogBattle(string.Concat((object)global::System.Reflection.MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + BattleMode));
			return ENEMY_TYPE.MOB;
		}

		public ENEMY_TYPE getEnemyType()
		{
			return getEnemyType(BattleIdx);
		}

		/// <summary>
		/// EXPLORE indexes talk_infos by the enum value of type. TEAMBATTLE returns the start
		/// script for BATTLE_START and the end script for any other type, with the bound taken from
		/// enemy_type's length. STORY and TEAMRACE return empty without logging.
		/// </summary>
		public string getEventScriptName(int battle_idx, TEAMBATTLE_MINISTORY type)
		{
			switch (BattleMode)
			{
			case BATTLE5_MODE.EXPLORE:
			{
				proto.TeamBattleSoloStartReceiveData battleSoloStartReceiveData2 = TSingleton<TeamBtMgr>._instance?.msoloStart;
				if (battleSoloStartReceiveData2 != null && battle_idx < battleSoloStartReceiveData2.battles.Length)
				{
					proto.TeamBattleSoloBattleInfo teamBattleSoloBattleInfo2 = battleSoloStartReceiveData2.battles[battle_idx];
					return teamBattleSoloBattleInfo2.talk_infos[(int)type].script_name;
				}
				break;
			}
			case BATTLE5_MODE.TEAMBATTLE:
			{
				RoomCountdownFinish resEnd2 = TSingleton<BattlesvMgr>._instance?.m_roomcountdown_finish;
				if (resEnd2 != null && battle_idx < resEnd2.enemy_type.Length)
				{
					return type switch
					{
						TEAMBATTLE_MINISTORY.BATTLE_START => resEnd2.start_talkscript[battle_idx], 
						_ => resEnd2.end_talkscript[battle_idx], 
					};
				}
				break;
			}
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMRACE:
				return string.Empty;
			}
			Dbg.LogBattle(string.Concat((object)global::System.Reflection.MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + BattleMode));
			return string.Empty;
		}

		public string getEventScriptName(TEAMBATTLE_MINISTORY type)
		{
			return getEventScriptName(BattleIdx, type);
		}

		/// <summary>
		/// Mirrors getEventScriptName but returns talk ids, with 0 instead of an empty string.
		/// </summary>
		public int getEventTalkID(int battle_idx, TEAMBATTLE_MINISTORY type)
		{
			switch (BattleMode)
			{
			case BATTLE5_MODE.EXPLORE:
			{
				proto.TeamBattleSoloStartReceiveData battleSoloStartReceiveData2 = TSingleton<TeamBtMgr>._instance?.msoloStart;
				if (battleSoloStartReceiveData2 != null && battle_idx < battleSoloStartReceiveData2.battles.Length)
				{
					proto.TeamBattleSoloBattleInfo teamBattleSoloBattleInfo2 = battleSoloStartReceiveData2.battles[battle_idx];
					return teamBattleSoloBattleInfo2.talk_infos[(int)type].talkid;
				}
				break;
			}
			case BATTLE5_MODE.TEAMBATTLE:
			{
				RoomCountdownFinish resEnd2 = TSingleton<BattlesvMgr>._instance?.m_roomcountdown_finish;
				if (resEnd2 != null && battle_idx < resEnd2.enemy_type.Length)
				{
					return type switch
					{
						TEAMBATTLE_MINISTORY.BATTLE_START => resEnd2.start_talkid[battle_idx], 
						_ => resEnd2.end_talkid[battle_idx], 
					};
				}
				break;
			}
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMRACE:
				return 0;
			}
			Dbg.LogBattle(string.Concat((object)global::System.Reflection.MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + BattleMode));
			return 0;
		}

		public int getEventTalkID(TEAMBATTLE_MINISTORY type)
		{
			return getEventTalkID(BattleIdx, type);
		}

		/// <summary>
		/// True only when 0 &lt;= BattleIdx &lt; BattleMax. After calcNextBattleIndex runs past the
		/// end and battleEnd is called, BattleIdx equals BattleMax and this returns false.
		/// </summary>
		public virtual bool isNextBattle()
		{
			if (BattleIdx < 0)
			{
				return false;
			}
			if (BattleIdx >= BattleMax)
			{
				return false;
			}
			return true;
		}

		public virtual bool isGameEnd()
		{
			return true;
		}

		public virtual bool isGameNextStart()
		{
			return isGameEnd();
		}

		/// <summary>
		/// This is one of the two flags _battleStart needs; the battle starts only if setup has
		/// already ended too.
		/// </summary>
		public void notifyPreLoadEnd()
		{
			m_is_preload_end = true;
			_battleStart();
		}

		protected virtual void cbBattleSetup()
		{
		}

		/// <summary>
		/// Invoked when the comeback sound bind completes; it runs the stored end callback once.
		/// </summary>
		protected virtual void cbRoomComeback()
		{
			if (m_comeback_e_cb != null)
			{
				m_comeback_e_cb();
				m_comeback_e_cb = null;
			}
		}

		/// <summary>
		/// Creates each manager only if it is missing. The damage manager, field setter and action
		/// manager exist only in 3D mode. The field setter is added as a component on the
		/// BattleMgrWork object, and the method returns false if it still cannot be found after
		/// that.
		/// </summary>
		protected virtual bool createMgrInstance()
		{
			GameObject mgrWorkObject = ((Component)ServiceLocator<BattleMgrWork>.instance).gameObject;
			if (mgrWorkObject == null)
			{
				return false;
			}
			if (TSingleton<BattleHintMgr>._instance == null)
			{
				TSingleton<BattleHintMgr>.Instance.initialize(BattleMode);
			}
			if (TSingleton<BattleParamMgr>._instance == null)
			{
				TSingleton<BattleParamMgr>.Instance.initialize(BattleMode);
			}
			if (TSingleton<BattleResultCmdMgr>._instance == null)
			{
				TSingleton<BattleResultCmdMgr>.Instance.initialize(BattleMode, Is2D);
			}
			if (!Is2D)
			{
				if (TSingleton<BattleDamageMgr>._instance == null)
				{
					TSingleton<BattleDamageMgr>.Instance.initialize();
				}
				if (BattleManageBase<BattleFieldSetter>.instance == null)
				{
					mgrWorkObject.AddComponent<BattleFieldSetter>();
					if (BattleManageBase<BattleFieldSetter>.instance == null)
					{
						return false;
					}
				}
				if (TSingleton<BattleActionMgr>._instance == null)
				{
					TSingleton<BattleActionMgr>.Instance.initialize();
				}
			}
			if (TSingleton<BattleDirectionMgr>._instance == null)
			{
				TSingleton<BattleDirectionMgr>.Instance.initialize(BattleMode, Is2D);
			}
			return true;
		}

		/// <summary>
		/// For an arthur, the voice ids start as {arthurType, -1}. A nonzero costume replaces the
		/// first id with that costume's voice. With no costume and a buddy set, the second id comes
		/// from costume m_burst_arthur_id[arthurType]. Negative ids are skipped and names are added
		/// only if not already listed. An enemy adds its voice archive name with no duplicate
		/// check.
		/// </summary>
		protected virtual void addSoundList(ref global::System.Collections.Generic.List<string> a_list, MemberData member)
		{
			if (member.arthur != null)
			{
				int arthurType = (int)member.arthur.user_data.arthur_type;
				int costume_id = member.arthur.user_data.costume_id;
				int[] voiceIds = new int[2] { arthurType, -1 };
				// Without a CostumeContainer only the base arthur-type voice is added.
				if (TSingleton<CostumeContainer>._instance != null)
				{
					if (costume_id != 0)
					{
						CostumeCsvData data = TSingleton<CostumeContainer>._instance.getData(costume_id);
						if (data != null)
						{
							voiceIds[0] = data.voice_id;
						}
					}
					else if (member.arthur.isSetBuddy())
					{
						CostumeCsvData data2 = TSingleton<CostumeContainer>._instance.getData(m_burst_arthur_id[arthurType]);
						if (data2 != null)
						{
							voiceIds[1] = data2.voice_id;
						}
					}
				}
				foreach (int voiceId in voiceIds)
				{
					if (voiceId < 0)
					{
						continue;
					}
					string cpk_fname = string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, voiceId);
					if (!a_list.Exists((string n) => string.Compare(n, cpk_fname) == 0))
					{
						a_list.Add(cpk_fname);
					}
				}
			}
			else if (member.enemy != null && member.enemy.battle_data != null)
			{
				int enemyid = member.enemy.battle_data.data.enemyid;
				EnemyCsvData enemyCsvData = TSingleton<EnemyDataContainer>._instance.getEnemyCsvData(enemyid);
				if (enemyCsvData != null)
				{
					EnemyVoiceCsvData enemyVoiceCsvData = TSingleton<EnemyDataContainer>._instance.getEnemyVoiceCsvData(enemyCsvData.voice_csv_id);
					if (enemyVoiceCsvData != null && !string.IsNullOrEmpty(enemyVoiceCsvData.cpk_file_name))
					{
						a_list.Add(enemyVoiceCsvData.cpk_file_name);
					}
				}
			}
		}

		/// <summary>
		/// Member types are built from integers: 1 up to ARTHUR_TYPE_MAX for arthurs and 5 upward
		/// for enemies; slots with no member are skipped.
		/// </summary>
		protected void addSoundListMember(ref global::System.Collections.Generic.List<string> a_list)
		{
			for (int i = 0; i < Const.ARTHUR_TYPE_MAX; i++)
			{
				MemberData memberData = TSingleton<BattleParamMgr>._instance.getMemberData((BATTLE5_MEMBER_TYPE)(1 + i));
				if (memberData != null)
				{
					addSoundList(ref a_list, memberData);
				}
			}
			for (int j = 0; j < Const.ENEMY_BATTLE_MAX; j++)
			{
				MemberData memberData2 = TSingleton<BattleParamMgr>._instance.getMemberData((BATTLE5_MEMBER_TYPE)(5 + j));
				if (memberData2 != null)
				{
					addSoundList(ref a_list, memberData2);
				}
			}
		}

		/// <summary>
		/// Adds every card voice archive name without checking for duplicates.
		/// </summary>
		protected void addSoundListCard(ref global::System.Collections.Generic.List<string> a_list)
		{
			a_list.AddRange(TSingleton<CPKMgr>._instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE));
		}

		protected void addSoundListChat(ref global::System.Collections.Generic.List<string> a_list)
		{
			a_list.AddRange(TSingleton<CPKMgr>._instance.getCpkFileNameList(CPK_FILE_TYPE.CHAT_VOICE));
		}

		/// <summary>
		/// Every path calls end_callback and then hides the loading UI exactly once. If the map
		/// model is already loaded, it finishes at once; otherwise it drops all map models and
		/// loads the field map asynchronously.
		/// </summary>
		private void create2DBattleObject(global::System.Action end_callback)
		{
			LoadingUIMgr.show();
			int mapID = getMapID();
			MapModel mapModel = TSingleton<MapLoader>.Instance.GetMapModel(mapID);
			if (mapModel != null)
			{
				end_callback();
				LoadingUIMgr.hide();
				return;
			}
			TSingleton<MapLoader>.Instance.ReleaseAllMapModels();
			TSingleton<MapLoader>.Instance.LoadFieldMapModelAsync(mapID, delegate(FieldMapModel model)
			{
				// A failed load still completes, so the caller is never left waiting.
				if (model == null)
				{
					end_callback();
					LoadingUIMgr.hide();
				}
				else
				{
					if (model.AnimRateControl != null)
					{
						model.AnimRateControl.ChangeRate(BattleDefs.getBattleGameSpeed(), 0f, null);
					}
					GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
					if (mainCamera != null)
					{
						Explore.Explore_Camera exploreCamera = mainCamera.GetComponent<Explore.Explore_Camera>();
						if (exploreCamera == null)
						{
							exploreCamera = mainCamera.AddComponent<Explore.Explore_Camera>();
						}
					}
					// Assumes every user slot has member data with an arthur. A bursting arthur
					// that changes model shows the buddy model id as its costume on the panel.
					for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
					{
						BATTLE5_MEMBER_TYPE btype = (BATTLE5_MEMBER_TYPE)(i + 1);
						MemberData memberData = TSingleton<BattleParamMgr>._instance.getMemberData(btype);
						int costumeId = memberData.arthur.user_data.costume_id;
						if (memberData.arthur.isBurst() && memberData.arthur.isBurstChangeModel())
						{
							costumeId = memberData.arthur.buddymodel_csvdata.id;
						}
						ui.battle.ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel(btype);
						if (arthurPanel != null)
						{
							arthurPanel.setCostume(costumeId);
						}
					}
					end_callback();
					LoadingUIMgr.hide();
				}
			});
		}

		/// <summary>
		/// Loads the placement first. load_model_count starts at the user count plus one for the
		/// map and gets one more if ENEMY1 exists; each finished load decrements it. Because the
		/// count includes loads not yet started, it reaches 0 only after every load has finished.
		/// Example: 4 users with an enemy start at 6.
		/// </summary>
		private void create3DBattleObject(global::System.Action end_callback)
		{
			LoadingUIMgr.show();
			BattleFieldSetter fieldSetter = BattleManageBase<BattleFieldSetter>.instance;
			EnemyPartyCsvData enemyPartyCsvData = TSingleton<EnemyPartyDataContainer>._instance.getEnemyPartyCsvData(getEnemyPartyID());
			fieldSetter.SettingPlacement(enemyPartyCsvData?.placement ?? string.Empty, delegate(bool success)
			{
				// Placement failure ends the load without loading the map or any models.
				if (!success)
				{
					end_callback();
					LoadingUIMgr.hide();
				}
				else
				{
					int load_model_count = Const.BATTLE5_USER_MAX + 1;
					fieldSetter.SettingCamera(BattleCameraManage.CAMERA_TYPE.All);
					fieldSetter.SettingMap(getMapID(), delegate
					{
						if (--load_model_count <= 0)
						{
							end_callback();
							LoadingUIMgr.hide();
						}
					});
					MemberData memberData = TSingleton<BattleParamMgr>._instance.getMemberData(BATTLE5_MEMBER_TYPE.ENEMY1);
					if (memberData != null && memberData.enemy != null)
					{
						load_model_count++;
						fieldSetter.SettingEnemy(0, BATTLE5_MEMBER_TYPE.ENEMY1, memberData.enemy.battle_data.model_id, memberData.enemy.battle_data.data.enemyid, delegate
						{
							if (--load_model_count <= 0)
							{
								end_callback();
								LoadingUIMgr.hide();
							}
						});
					}
					for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
					{
						BATTLE5_MEMBER_TYPE memberType = (BATTLE5_MEMBER_TYPE)(i + 1);
						MemberData memberData2 = TSingleton<BattleParamMgr>._instance.getMemberData(memberType);
						int[] avatarPartsIds = new int[7];
						int costume_id = memberData2.arthur.user_data.costume_id;
						avatarPartsIds[0] = memberData2.arthur.user_data.avatar_parts0_id;
						avatarPartsIds[1] = memberData2.arthur.user_data.avatar_parts1_id;
						avatarPartsIds[2] = memberData2.arthur.user_data.avatar_parts2_id;
						avatarPartsIds[3] = memberData2.arthur.user_data.avatar_parts3_id;
						avatarPartsIds[4] = memberData2.arthur.user_data.avatar_parts4_id;
						avatarPartsIds[5] = memberData2.arthur.user_data.avatar_parts5_id;
						avatarPartsIds[6] = memberData2.arthur.user_data.avatar_parts6_id;
						// The buddy effect is removed from the current model before the player is
						// reloaded. After loading, the model info is read again instead of reusing
						// this lookup.
						BattleModelManage.ModelInfo modelInfo = BattleManageBase<BattleModelManage>.instance.GetModelInfo(memberType);
						if (modelInfo != null)
						{
							modelInfo.modelAnimation.EventCall.DeleteBuddyEffect();
						}
						if (memberData2.arthur.isBurst() && memberData2.arthur.isBurstChangeModel())
						{
							costume_id = memberData2.arthur.buddymodel_csvdata.id;
						}
						fieldSetter.SettingPlayer(0, memberType, memberData2.arthur.user_data.arthur_type, costume_id, avatarPartsIds, false, delegate
						{
							ui.battle.ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel(memberType);
							if (arthurPanel != null)
							{
								arthurPanel.setCostume(costume_id);
							}
							if (memberData2.arthur.isBurst())
							{
								modelInfo = BattleManageBase<BattleModelManage>.instance.GetModelInfo(memberType);
								modelInfo?.modelControl.playTranceEffectAnimation();
							}
							if (--load_model_count <= 0)
							{
								end_callback();
								LoadingUIMgr.hide();
							}
						});
					}
				}
			});
		}

		/// <summary>
		/// Resets the arthur panels to their initial display before loading the 2D or 3D objects.
		/// </summary>
		protected void _createBattleObject(global::System.Action end_callback)
		{
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.setDisplay(ui.battle.ArthurPanelSet.DISPLAY.INIT);
			if (Is2D)
			{
				create2DBattleObject(end_callback);
			}
			else
			{
				create3DBattleObject(end_callback);
			}
		}

		protected virtual void _battleStart()
		{
			if (m_is_preload_end && m_is_battle_setup_end)
			{
				m_is_battle = true;
			}
		}

		/// <summary>
		/// Any member voices from a running battle are unbound first. Outside TEAMRACE,
		/// calcProgress overwrites the progress_cnt just stored. An out-of-range request is clamped
		/// to the last battle for TEAMBATTLE; any other mode ends through the result command path
		/// and runs the callback at once. Otherwise the voices are rebound and cbRoomComeback
		/// finishes the comeback.
		/// </summary>
		protected virtual void _comeback(int battle_idx, int progress_cnt, global::System.Action end_callback)
		{
			m_comeback_e_cb = end_callback;
			if (m_is_battle)
			{
				if (ServiceLocator<SoundMgr>.Instance != null)
				{
					ServiceLocator<SoundMgr>.Instance.unbindCpks(m_sound_bind_list);
				}
				m_sound_bind_list.Clear();
			}
			m_is_battle_setup_end = false;
			m_battle_idx = battle_idx;
			m_progress = progress_cnt;
			switch (BattleMode)
			{
			case BATTLE5_MODE.TEAMRACE:
				break;
			default:
				m_battle_count = BattleIdx;
				calcProgress();
				break;
			}
			if (battle_idx >= BattleMax || battle_idx < 0 || progress_cnt < 0)
			{
				switch (BattleMode)
				{
				case BATTLE5_MODE.TEAMBATTLE:
					// Clamps to the last battle, or to 0 when BattleMax is not positive, then
					// continues with the normal comeback path below.
					m_battle_idx = ((BattleMax > 0) ? (BattleMax - 1) : 0);
					m_battle_count = BattleIdx;
					calcProgress();
					break;
				default:
					TSingleton<BattleParamMgr>._instance.setBattleEndType(BATTLE_END_TYPE.STAY);
					TSingleton<BattleResultCmdMgr>._instance.execComeback();
					// Checks the end type that remains after execComeback; a value of 0 means no
					// follow-up is needed. Otherwise the PVP_ONLINE mode of BattleMgr ends its
					// result direction, and any other mode queues the home scene.
					if (TSingleton<BattleParamMgr>._instance.battle_end_type != 0)
					{
						switch (TSingleton<BattleMgr>._instance.battleMode)
						{
						case BATTLE5_MODE.PVP_ONLINE:
							TSingleton<BattleDirectionMgr>._instance.resultDirection.cbBattleEndDirectEnd();
							break;
						default:
							TSingleton<scene.SimpleSceneMgr>._instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
							break;
						}
					}
					if (m_comeback_e_cb != null)
					{
						m_comeback_e_cb();
						m_comeback_e_cb = null;
					}
					return;
				}
			}
			TSingleton<RewardMgr>._instance.clear();
			TSingleton<BattleParamMgr>._instance.notifyRoomComeback();
			addSoundListMember(ref m_sound_bind_list);
			ServiceLocator<SoundMgr>.Instance.bindCpks(m_sound_bind_list, cbRoomComeback);
		}
	}
}
