/*
 * Wraps a swappable battle engine implementation behind a flat battle5_api_* surface, where each
 * call goes to the implementation object with a callback instead of returning engine output. When
 * a result string arrives, the matching On* handler logs it and, in most cases, splits it into
 * lines and queues it on BattleResultCmdMgr, sometimes asking the manager to update at once.
 * Public calls return false, null, -1 or 0 when the implementation is missing or reports itself
 * invalid; a true return only means the request was handed over. Construct first, then call
 * battle_api_init (with initPlugin true so impl.Init runs), then the set calls, then the start and
 * phase calls, and battle_api_final last; battleMode recorded at init is read later by
 * OnUserAttack.
 */
using System;
using System.Runtime.InteropServices;

namespace battle
{
	public class BattlePlugin
	{
		/// <summary>
		/// Passed as the isUpdate flag of AddResultCommand: NeedUpdate makes the manager run
		/// update() right after the add. Setup-style results (user, card, enemy, skill set) use
		/// NeedUpdate, while start, phase and card-play results use NoUpdate and wait for the
		/// manager to update on its own.
		/// </summary>
		private const bool NeedUpdate = true;
		private const bool NoUpdate = false;
		/// <summary>
		/// Picks the implementation: isWebMock true gives the playback-log implementation,
		/// otherwise the web one. Both constructors go through here, so impl is non-null right
		/// after construction and IsInvalid then depends only on impl.IsValid().
		/// </summary>
		private static BattlePluginImplBase CreateImpl(bool isWebMock = false)
		{
			if (isWebMock) return new BattlePluginImplPlaybackLog();
			return new BattlePluginImplWeb();
		}

		/// <summary>
		/// Receives every forwarded call; battle_api_final calls Final on it but leaves the
		/// reference in place, so later calls still reach IsInvalid rather than a null check.
		/// </summary>
		BattlePluginImplBase impl = null;
		/// <summary>
		/// Recorded by battle_api_init and read only in OnUserAttack through IsEnableWeb, so an
		/// attack result arriving before init is judged against the default mode value.
		/// </summary>
		BATTLE5_MODE battleMode = default(BATTLE5_MODE);
		public static bool IsEnableWebSkillInfo = false;
		/// <summary>
		/// Static and shared by every instance; both sizes reach the implementation only through
		/// impl.Init in battle_api_init.
		/// </summary>
		private static int RESULT_BUFF_SIZE = 100000;
		private static int INPUT_BUFF_SIZE = 100000;

		/// <summary>
		/// Parameterless form always selects the web implementation.
		/// </summary>
		public BattlePlugin()
		{
			impl = CreateImpl();
		}

		public BattlePlugin(bool isWebMock)
		{
			impl = CreateImpl(isWebMock);
		}

		/// <summary>
		/// Guard used at the top of almost every API method; true when impl is null or the
		/// implementation says it cannot take calls.
		/// </summary>
		bool IsInvalid()
		{
			return impl == null || !impl.IsValid();
		}

		//------------------------------------------------------
		// Convert
		//------------------------------------------------------

		public static string[] ConvertResultString2CommandList(string str)
		{
			// Null or empty input gives null rather than an empty array. Empty pieces are dropped,
			// so "a,,b," yields ["a","b"].
			if (string.IsNullOrEmpty(str)) return null;
			string sep = ",";
			return str.Split(sep.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		}

		public static string[] ConvertString2ResultList(string str)
		{
			if (string.IsNullOrEmpty(str)) return null;
			// Anything after the first NUL character is discarded before splitting. For example
			// "x\r\ny\0junk" becomes "x\r\ny" and then ["x","y"].
			int idx = str.IndexOf('\0');
			string resultStr = (-1 != idx)? str.Substring(0, idx): str;
			string sep = "\r\n";
			// ToCharArray splits on CR and LF separately; RemoveEmptyEntries then drops the empty
			// piece between them, so CRLF, LF and CR endings all yield one entry per line. A
			// string that starts with NUL gives an empty array, not null.
			return resultStr.Split(sep.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		}

		void Log(string strReturn, string strResult)
		{
			// Header and result go out as one entry separated by a newline; an empty result still
			// produces the header line.
			Dbg.LogBattle(strReturn + Environment.NewLine + strResult, false);
		}

		void LogDebug(CardPlayData data, string str)
		{
		}

		void AddResultCommand(string str_cmd, string strResult, bool isUpdate, bool streaming, bool force_async, bool skill_hit)
		{
			// When BattleResultCmdMgr has not been created yet (instanceNoCreate is null), the
			// result is only logged by the caller and never queued; once it exists, Instance is
			// used for both add and update.
			if (null == TSingleton<BattleResultCmdMgr>.instanceNoCreate) return;
			// The split list can be null for an empty result and is passed through as is;
			// streaming, force_async and skill_hit are forwarded unchanged.
			TSingleton<BattleResultCmdMgr>.Instance.add(str_cmd, ConvertString2ResultList(strResult), streaming, force_async, skill_hit);
			if (isUpdate) {
				TSingleton<BattleResultCmdMgr>.Instance.update();
			}
		}

		public static string ConvertIntPtr2String(IntPtr ptr)
		{
			// A zero pointer and any exception from the ANSI marshal both log an error and return
			// null, so callers must accept null for either failure.
			if (ptr == IntPtr.Zero) {
				Dbg.LogBattle("ConvertIntPtr2String: IntPtr Zero!", true);
				return null;
			}

			try {
				// Marshal.PtrToStringAnsi reads bytes until the first NUL terminator.
				return Marshal.PtrToStringAnsi(ptr);
			} catch (Exception e) {
				Dbg.LogBattle("ConvertIntPtr2String:" + e, true);
				return null;
			}
		}

		//------------------------------------------------------
		// コールバック設定
		//------------------------------------------------------

		static bool webBattleMode
		{
			get
			{
				// True only when TeamBtMgr's Instance is non-null, its mode is 0 and
				// team_data.is_solo_online is nonzero; it is evaluated on every read, not cached.
				return TSingleton<TeamBtMgr>.Instance != null && TSingleton<TeamBtMgr>.Instance.mode == 0 && TSingleton<TeamBtMgr>.Instance.team_data.is_solo_online != 0;
			}
		}

		public static bool IsEnableWeb( BATTLE5_MODE mode )
		{
			// Both conditions are required: a non-NORMAL mode returns false whatever TeamBtMgr
			// holds.
			return mode == BATTLE5_MODE.NORMAL && webBattleMode;
		}

		public void SetCallbackFinishAll( Action finishAll )
		{
			// A null callback is ignored, leaving whatever the implementation already had
			// registered.
			if (null == finishAll) return;
			impl.SetCallbackFinishAll(finishAll);
		}

		public void SetCallbackRecoverableError( Action Recoverable )
		{
			if (null == Recoverable) return;
			// Same rule as SetCallbackFinishAll: null leaves the current recoverable-error handler
			// untouched.
			impl.SetCallbackRecoverableError(Recoverable);
		}

		//------------------------------------------------------
		// API
		//------------------------------------------------------

		public bool battle_api_init(BATTLE5_MODE mode, bool initPlugin)
		{
			// Does not check IsInvalid. With initPlugin false the implementation is not
			// initialised, but the mode is still recorded and true is returned.
			if (initPlugin) impl.Init(mode, RESULT_BUFF_SIZE, INPUT_BUFF_SIZE);
			battleMode = mode;
			Log("battle_api_init: " + mode, string.Empty);
			return true;
		}

		public void battle_api_final()
		{
			// Only a null check: Final is called even if the implementation reports itself
			// invalid.
			if (null == impl) return;
			impl.Final();
			Log("battle_api_final:", string.Empty);
		}

		public bool battle5_api_user_set(BATTLE5_MEMBER_TYPE member_type, ref UserData user_data, int seed)
		{
			// Typical shape of the API below: guard, forward with a lambda, return true. The
			// lambda captures member_type and seed so the handler can log the inputs next to the
			// implementation's result and its output UserData.
			if ( IsInvalid() ){ return false; }
			impl.UserSet( member_type, ref user_data, seed, (String __result, ref UserData __out_user_data)=>
			{
				OnUserSet( __result,  member_type,  ref __out_user_data,  seed );
			});
			return true;
		}
		void OnUserSet( string __result, BATTLE5_MEMBER_TYPE member_type, ref UserData user_data, int seed)
		{
			Log("battle5_api_user_set: member_type=" + member_type + " user_id=" + user_data.userid + " user_hp=" + user_data.hp + " user_hp_max=" + user_data.hp_max + " user_atkp=" + user_data.atkp + " user_intp=" + user_data.intp + " user_mndp=" + user_data.mndp + " seed=" + seed, __result);
			// Setup results are queued with NeedUpdate, so the manager processes them as soon as
			// they are added.
			AddResultCommand("battle5_api_user_set", __result, NeedUpdate, false, false, false);
		}
		public bool battle5_api_user_card_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, ref CardData card_data)
		{
			if ( IsInvalid() ){ return false; }
			// member_type and card_type are captured only for the log line; the CardData logged is
			// the one handed back by the implementation.
			impl.UserCardSet( member_type, card_type, ref card_data, (String __result, ref CardData __out_card_data)=>
			{
				OnUserCardSet( __result,  member_type,  card_type,  ref __out_card_data );
			});
			return true;
		}
		void OnUserCardSet(string result_str, BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, ref CardData card_data)
		{
			Log("battle5_api_user_card_set: member_type=" + member_type + " card_type=" + card_type + " card_id=" + card_data.cardid, result_str);
			AddResultCommand("battle5_api_user_card_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_user_card_extra_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE skill_type, ref SkillData skill_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.UserCardExtraSkillSet( member_type, card_type, skill_type, ref skill_data, (String __result, ref SkillData __out_skill_data)=>
			{
				OnUserCardExtraSkillSet( __result,  member_type,  card_type,  skill_type,  ref __out_skill_data );
			});
			return true;
		}
		void OnUserCardExtraSkillSet(string result_str, BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE skill_type, ref SkillData skill_data)
		{
			// Logs the nested skill_base.skillid of the SkillData returned by the implementation.
			Log("battle5_api_user_card_extra_skill_set: member_type=" + member_type + " card_type=" + card_type + " skill_type=" + skill_type + " skill_id=" + skill_data.skill_base.skillid, result_str);
			AddResultCommand("battle5_api_user_card_extra_skill_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_sphr_set(BATTLE5_MEMBER_TYPE member_type, ref SphrSetData sphr_set_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.SphrSet( member_type, ref sphr_set_data, (String __result, ref SphrSetData __out_sphr_set_data)=>
			{
				OnSphrSet( __result,  member_type,  ref __out_sphr_set_data );
			});
			return true;
		}
		void OnSphrSet(string result_str, BATTLE5_MEMBER_TYPE member_type, ref SphrSetData sphr_set_data)
		{
			// Logs all three sphere slots as (id,type) pairs in slot order.
			Log("battle5_api_sphr_set: member_type=" + member_type + " sphr=(" + sphr_set_data.slot1.sphrid + "," + sphr_set_data.slot1.type + "),(" + sphr_set_data.slot2.sphrid + "," + sphr_set_data.slot2.type + "),(" + sphr_set_data.slot3.sphrid + "," + sphr_set_data.slot3.type + ")", result_str);
			AddResultCommand("battle5_api_sphr_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_buddy_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE buddy_type, ref BuddyData buddy_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.BuddySet( member_type, buddy_type, ref buddy_data, (String __result, ref BuddyData __out_buddy_data)=>
			{
				OnBuddySet( __result,  member_type,  buddy_type,  ref __out_buddy_data );
			});
			return true;
		}
		void OnBuddySet(string result_str, BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE buddy_type, ref BuddyData buddy_data)
		{
			// Logs the buddy id, the three burst skill ids in slot order, then the passive skill
			// id.
			Log("battle5_api_buddy_set: member_type=" + member_type + " buddy_type=" + buddy_type + " buddy_data_id=" + buddy_data.buddyid + " burst_skill_id(" + buddy_data.skill1.skill.skill_base.skillid + "," + buddy_data.skill2.skill.skill_base.skillid + "," + buddy_data.skill3.skill.skill_base.skillid + ") passive_skill_id=" + buddy_data.passive_skill.skill_base.skillid, result_str);
			AddResultCommand("battle5_api_buddy_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_enemy_set(BATTLE5_MEMBER_TYPE member_type, ref EnemyData enemy_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.EnemySet( member_type, ref enemy_data, (String __result, ref EnemyData __out_enemy_data)=>
			{
				OnEnemySet( __result,  member_type,  ref __out_enemy_data );
			});
			return true;
		}
		void OnEnemySet(string result_str, BATTLE5_MEMBER_TYPE member_type, ref EnemyData enemy_data)
		{
			Log("battle5_api_enemy_set: member_type=" + member_type + " enemy_id=" + enemy_data.enemyid + " enemy_hp=" + enemy_data.hp + " enemy_hp_max=" + enemy_data.hp_max + " enemy_atkp=" + enemy_data.atkp + " enemy_intp=" + enemy_data.intp + " enemy_mndp=" + enemy_data.mndp + " enemy_def=" + enemy_data.def + " enemy_mdef=" + enemy_data.mdef + " enemy_attr=" + enemy_data.attr + " enemy_default_awake=" + enemy_data.default_awake + " enemy_trance_gauge_limit=" + enemy_data.trance_gauge_limit + " enemy_over_heat_gauge_limit=" + enemy_data.over_heat_gauge_limit + " enemy_over_heat_turn=" + enemy_data.over_heat_turn + " enemy_over_heat_turn_add_resist_rate=" + enemy_data.over_heat_turn_add_resist_rate, result_str);
			AddResultCommand("battle5_api_enemy_set", result_str, NeedUpdate, false, false, false);
		}

		public bool battle5_api_enemy_clear_all()
		{
			if ( IsInvalid() ){ return false; }
			// The callback takes no result string, so OnEnemyClearAll can only log a fixed line
			// and queues nothing.
			impl.EnemyClearAll( ()=>
			{
				OnEnemyClearAll( );
			});
			return true;
		}
		void OnEnemyClearAll( )
		{
			Log("battle5_api_enemy_clear_all:", string.Empty);
		}
		public bool battle5_api_enemy_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_SKILL_TYPE skill_type, ref EnemySkillData enemy_skill_data)
		{
			if ( IsInvalid() ){ return false; }
			// A method group is passed directly because the handler needs nothing beyond what the
			// implementation hands back.
			impl.EnemySkillSet( member_type,  skill_type,  ref enemy_skill_data, OnEnemySkillSet);
			return true;
		}
		void OnEnemySkillSet(string result_str, ref EnemySkillData enemy_skill_data)
		{
			Log("battle5_api_enemy_skill_set: skill_id=" + enemy_skill_data.skill.skill_base.skillid, result_str);
			AddResultCommand("battle5_api_enemy_skill_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_enemy_call_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_CALL_SKILL_TYPE call_skill_type, ref SkillData skill_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.EnemyCallSkillSet( member_type,  call_skill_type,  ref skill_data, OnEnemyCallSkillSet);
			return true;
		}
		void OnEnemyCallSkillSet(string result_str, ref SkillData skill_data)
		{
			Log("battle5_api_enemy_call_skill_set: skill_id=" + skill_data.skill_base.skillid, result_str);
			AddResultCommand("battle5_api_enemy_call_skill_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_awake_take_over_set(ref AwakeTakeOverData awake_take_over_data)
		{
			if ( IsInvalid() ){ return false; }
			// The handler receives no result string; it logs the take-over flags and queues
			// nothing.
			impl.AwakeTakeOverSet( ref awake_take_over_data, OnAwakeTakeOverSet);
			return true;
		}
		void OnAwakeTakeOverSet(ref AwakeTakeOverData awake_take_over_data)
		{
			Log("battle5_api_awake_take_over_set: is_turn=" + awake_take_over_data.is_turn + " is_cost=" + awake_take_over_data.is_cost + " is_buff=" + awake_take_over_data.is_buff + " is_sphr_count=" + awake_take_over_data.is_sphr_count + " is_deck_trash=" + awake_take_over_data.is_deck_trash + " is_deal=" + awake_take_over_data.is_deal, string.Empty);
		}
		public bool battle5_api_trance_gauge_set(ref TranceGaugeSetData trance_gauge_set_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.TranceGaugeSet( ref trance_gauge_set_data, OnTranceGaugeSet);
			return true;
		}
		void OnTranceGaugeSet(ref TranceGaugeSetData trance_gauge_set_data)
		{
		}
		public bool battle5_api_npc_ai_add(ref NpcAIListData npc_ai_list_data)
		{
			if ( IsInvalid() ){ return false; }
			// The result is queued with NeedUpdate; the returned list data itself is not
			// inspected.
			impl.NpcAIAdd( ref npc_ai_list_data, OnNpcAIAdd);
			return true;
		}
		void OnNpcAIAdd(string result_str, ref NpcAIListData npc_ai_list_data)
		{
			Log("battle5_api_npc_ai_add:", result_str);
			AddResultCommand("battle5_api_npc_ai_add", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_start()
		{
			if ( IsInvalid() ){ return false; }
			impl.Start( (String __result)=>
			{
				OnStart( __result);
			});
			return true;
		}
		void OnStart(string result_str)
		{
			Log("battle5_api_start:", result_str);
			// Queued without update(), unlike the setup calls above.
			AddResultCommand("battle5_api_start", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_user_card_play(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type_ary, BATTLE5_MEMBER_TYPE[] target_type_ary, BATTLE5_SPHR_SLOT target_sphr_slot, BATTLE5_MEMBER_TYPE target_buddy)
		{
			if ( IsInvalid() ){ return false; }
			// Both arrays and targets go to the implementation without checks here; the handler
			// reads only the result string besides the debug hook.
			impl.UserCardPlay( member_type,  card_type_ary,  target_type_ary,  target_sphr_slot,  target_buddy, (String __result, ref CardPlayData __out_card_play_data)=>
			{
				OnUserCardPlay( __result,  ref __out_card_play_data);
			});
			return true;
		}
		void OnUserCardPlay(string result_str, ref CardPlayData card_play_data)
		{
			LogDebug(card_play_data, "battle5_api_user_card_play: in");
			Log("battle5_api_user_card_play:", result_str);
			AddResultCommand("battle5_api_user_card_play", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_cpu_card_play(BATTLE5_MEMBER_TYPE member_type)
		{
			if ( IsInvalid() ){ return false; }
			impl.CpuCardPlay( member_type, (String __result)=>
			{
				OnCpuCardPlay( __result);
			});
			return true;
		}
		void OnCpuCardPlay(string result_str)
		{
			Log("battle5_api_cpu_card_play:", result_str);
			AddResultCommand("battle5_api_cpu_card_play", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_user_attack()
		{
			if ( IsInvalid() ){ return false; }
			impl.UserAttack( (String __result)=>
			{
				OnUserAttack( __result);
			});
			return true;
		}
		void OnUserAttack(string result_str)
		{
			Log("battle5_api_user_attack", result_str);
			// データを取ってくるのに間に合わないので、同期になるようにしたい
			AddResultCommand("battle5_api_user_attack", result_str, IsEnableWeb(battleMode) && NeedUpdate, false, false, false);
		}
		public bool battle5_api_user_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.UserPhase( (String __result)=>
			{
				OnUserPhase( __result);
			});
			return true;
		}
		void OnUserPhase(string result_str)
		{
			Log("battle5_api_user_phase:", result_str);
			AddResultCommand("battle5_api_user_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_chalice_sphr_exec_user_phase()
		{
			if ( IsInvalid() ){ return false; }
			// The chalice sphere step has separate user-phase and enemy-phase calls, each with its
			// own command name in the queue.
			impl.ChaliceSphrExecUserPhase( (String __result)=>
			{
				OnChaliceSphrExecUserPhase( __result);
			});
			return true;
		}
		void OnChaliceSphrExecUserPhase(string result_str)
		{
			Log("battle5_api_chalice_sphr_exec_user_phase:", result_str);
			AddResultCommand("battle5_api_chalice_sphr_exec_user_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_enemy_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.EnemyPhase( (String __result)=>
			{
				OnEnemyPhase( __result);
			});
			return true;
		}
		void OnEnemyPhase(string result_str)
		{
			Log("battle5_api_enemy_phase:", result_str);
			AddResultCommand("battle5_api_enemy_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_chalice_sphr_exec_enemy_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.ChaliceSphrExecEnemyPhase( (String __result)=>
			{
				OnChaliceSphrExecEnemyPhase( __result);
			});
			return true;
		}
		void OnChaliceSphrExecEnemyPhase(string result_str)
		{
			Log("battle5_api_chalice_sphr_exec_enemy_phase:", result_str);
			AddResultCommand("battle5_api_chalice_sphr_exec_enemy_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_turn_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.TurnPhase( (String __result)=>
			{
				OnTurnPhase( __result);
			});
			return true;
		}
		void OnTurnPhase(string result_str)
		{
			Log("battle5_api_turn_phase:", result_str);
			AddResultCommand("battle5_api_turn_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_continue(BATTLE5_MEMBER_TYPE continue_member_type)
		{
			// The member type is copied before the guard and the copy is captured, so OnContinue
			// logs which member the continue applied to.
			var t = continue_member_type;
			if ( IsInvalid() ){ return false; }
			impl.Continue( continue_member_type, (String __result)=>
			{
				OnContinue( __result,  t);
			});
			return true;
		}
		void OnContinue(string result_str, BATTLE5_MEMBER_TYPE continue_member_type)
		{
			Log("battle5_api_continue: " + continue_member_type, result_str);
			AddResultCommand("battle5_api_continue", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_gameover(BATTLE5_MEMBER_TYPE gameover_member_type)
		{
			var t = gameover_member_type;
			if ( IsInvalid() ){ return false; }
			// Same capture pattern as battle5_api_continue; the queued command name is
			// battle5_api_gameover.
			impl.Gameover( gameover_member_type, (String __result)=>
			{
				OnGameover( __result,  t);
			});
			return true;
		}
		void OnGameover(string result_str, BATTLE5_MEMBER_TYPE gameover_member_type)
		{
			Log("battle5_api_gameover: " + gameover_member_type, result_str);
			AddResultCommand("battle5_api_gameover", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_continue_set(bool is_continue)
		{
			var t = is_continue;
			if ( IsInvalid() ){ return false; }
			// The handler logs the flag and the result but queues nothing.
			impl.ContinueSet( is_continue, (String __result)=>
			{
				OnContinueSet( __result,  t);
			});
			return true;
		}
		void OnContinueSet(string result_str, bool is_continue)
		{
			Log("battle5_api_continue_set: " + is_continue, result_str);
		}

		public string battle5_api_input_cmd_get()
		{
			// Synchronous, unlike most calls here: the input command text is returned directly, or
			// an empty string when invalid.
			if ( IsInvalid() ){ return string.Empty; }
			else{ return impl.InputCmdGet(); }
		}
		public bool battle5_api_passive_skill_set(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.PassiveSkillSet( member_type, ref skill_data, OnPassiveSkillSet);
			return true;
		}
		void OnPassiveSkillSet(string result_str, ref SkillData skill_data)
		{
			Log("battle5_api_passive_skill_set: skill_id=" + skill_data.skill_base.skillid, result_str);
			AddResultCommand("battle5_api_passive_skill_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_filed_skill_set(ref FieldSkillData field_skill_data)
		{
			if ( IsInvalid() ){ return false; }
			// Command name and handler keep the implementation's "Filed" spelling, so the queued
			// name is battle5_api_filed_skill_set.
			impl.FiledSkillSet( ref field_skill_data, OnFiledSkillSet);
			return true;
		}
		void OnFiledSkillSet(string result_str, ref FieldSkillData field_skill_data)
		{
			Log("battle5_api_filed_skill_set: field_skillid=" + field_skill_data.field_skillid, result_str);
			AddResultCommand("battle5_api_filed_skill_set", result_str, NeedUpdate, false, false, false);
		}

		public bool battle5_api_continue_data_get()
		{
			if ( IsInvalid() ){ return false; }
			impl.ContinueDataGet( (String __result)=>
			{
				OnContinueDataGet( __result);
			});
			return true;
		}
		void OnContinueDataGet(string result_str)
		{
			Log("battle5_api_continue_data_get:", result_str);
			AddResultCommand("battle5_api_continue_data_get", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_play_log_set(string play_log_str, BATTLE5_MEMBER_TYPE user_type)
		{
			var t = user_type;
			if ( IsInvalid() ){ return false; }
			// play_log_str goes to the implementation unchanged; the result is queued with
			// NeedUpdate.
			impl.PlayLogSet( play_log_str,  user_type, (String __result)=>
			{
				OnPlayLogSet( __result,  t);
			});
			return true;
		}
		void OnPlayLogSet(string result_str, BATTLE5_MEMBER_TYPE member_type)
		{
			Log("battle5_api_play_log_set: member_type=" + member_type, result_str);
			AddResultCommand("battle5_api_play_log_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_chalice_sphr_reserve(BATTLE5_MEMBER_TYPE user_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			var t = user_type;
			if ( IsInvalid() ){ return false; }
			impl.ChaliceSphrReserve( user_type,  sphr_slot, (String __result)=>
			{
				OnChaliceSphrReserve( __result,  t);
			});
			return true;
		}
		void OnChaliceSphrReserve(string result_str, BATTLE5_MEMBER_TYPE member_type)
		{
			Log("battle5_api_chalice_sphr_reserve: member_type=" + member_type, result_str);
			AddResultCommand("battle5_api_chalice_sphr_reserve", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_limit_turn_set(int turn)
		{
			if ( IsInvalid() ){ return false; }
			// This callback yields an int rather than a string; it is logged through ToString and
			// not queued.
			impl.LimitTurnSet( turn, (int __result)=>
			{
				OnLimitTurnSet( __result);
			});
			return true;
		}
		void OnLimitTurnSet(int result_limit)
		{
			Log("battle5_api_limit_turn_set:", result_limit.ToString());
		}
		public bool battle5_api_burst_skill_exec(BATTLE5_MEMBER_TYPE user_member_type, BATTLE5_MEMBER_TYPE buddy_member_type, ref InputCardData input_card_data, BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
		{
			if ( IsInvalid() ){ return false; }
			impl.BurstSkillExec( user_member_type,  buddy_member_type,  ref input_card_data,  burst_skill_slot, (String __result)=>
			{
				OnBurstSkillExec( __result);
			});
			return true;
		}
		void OnBurstSkillExec(string result_str)
		{
			Log("battle5_api_burst_skill_exec:", result_str);
			// パネル系のばーストスキルは、ばーストギアバトンを挟む必要がある
			AddResultCommand("battle5_api_burst_skill_exec", result_str, NoUpdate, false, true, true);
		}
		public bool battle5_api_burst_gauge_set(ref BurstGaugeSetData burst_gauge_set_data)
		{
			if ( IsInvalid() ){ return false; }
			impl.BurstGaugeSet( ref burst_gauge_set_data, OnBurstGaugeSet);
			return true;
		}
		void OnBurstGaugeSet(ref BurstGaugeSetData burst_gauge_set_data)
		{
			// The gauge settings themselves are passed as the second Log argument in place of a
			// result string; nothing is queued.
			Log("battle5_api_burst_gauge_set:", "gauge_max=(" + burst_gauge_set_data.burst_gauge_normal_max + "," + burst_gauge_set_data.burst_gauge_burst_max + "),break_turn=" + burst_gauge_set_data.burst_gauge_break_turn + ",receive_dmg_down_rate=" + burst_gauge_set_data.receive_dmg_down_rate + ",reaction=(" + burst_gauge_set_data.reaction.cost_rate_one_under + "," + burst_gauge_set_data.reaction.cost_rate_two + "," + burst_gauge_set_data.reaction.cost_rate_three + "," + burst_gauge_set_data.reaction.cost_rate_four + "," + burst_gauge_set_data.reaction.cost_rate_five_over + ")");
		}
		public bool battle5_api_burst_gauge_value_set(BATTLE5_MEMBER_TYPE member_type, int player_request_start_turn)
		{
			if ( IsInvalid() ){ return false; }
			impl.BurstGaugeValueSet( member_type,  player_request_start_turn, (String __result)=>
			{
				OnBurstGaugeValueSet( __result);
			});
			return true;
		}
		void OnBurstGaugeValueSet(string result_str)
		{
			Log("battle5_api_burst_gauge_value_set:", result_str);
			AddResultCommand("battle5_api_burst_gauge_value_set", result_str, NeedUpdate, false, false, false);
		}
		public bool battle5_api_story_battle_end_order(ref BattleEndOrderData battle_end_order_data)
		{
			if ( IsInvalid() ){ return false; }
			// Logged only; the end-order result never reaches the command manager.
			impl.StoryBattleEndOrder( ref battle_end_order_data, (String __result)=>
			{
				OnStoryBattleEndOrder( __result);
			});
			return true;
		}
		void OnStoryBattleEndOrder(string result_str)
		{
			Log("battle5_api_story_battle_end_order:", result_str);
		}

		public bool battle5_api_story_help_card_set(HelpCardBattleData helpcardbattle_data)
		{
			// HelpCardBattleData is passed by value; the captured copy reaches the handler, which
			// logs only the result string.
			var t = helpcardbattle_data;
			if ( IsInvalid() ){ return false; }
			impl.StoryHelpCardSet( helpcardbattle_data, (String __result)=>
			{
				OnStoryHelpCardSet( __result,  t);
			});
			return true;
		}
		void OnStoryHelpCardSet(string result_str, HelpCardBattleData helpcardbattle_data)
		{
			Log("battle5_api_story_help_card_set:", result_str);
		}
		public bool battle5_api_story_deck_shuffle_off()
		{
			if ( IsInvalid() ){ return false; }
			// Logged only; nothing is queued for the shuffle-off result.
			impl.StoryDeckShuffleOff( (String __result)=>
			{
				OnStoryDeckShuffleOff( __result);
			});
			return true;
		}
		void OnStoryDeckShuffleOff(string result_str)
		{
			Log("battle5_api_story_deck_shuffle_off:", result_str);
		}

		public bool battle5_api_pvp_start()
		{
			if ( IsInvalid() ){ return false; }
			// The PvP calls mirror the normal start, attack, phase and card-play calls under their
			// own command names, all queued with NoUpdate, including the attack, which has no
			// web-mode switch.
			impl.PvPStart( (String __result)=>
			{
				OnPvPStart( __result);
			});
			return true;
		}
		void OnPvPStart(string result_str)
		{
			Log("battle5_api_pvp_start:", result_str);
			AddResultCommand("battle5_api_pvp_start", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_pvp_user_attack()
		{
			if ( IsInvalid() ){ return false; }
			impl.PvPUserAttack( (String __result)=>
			{
				OnPvPUserAttack( __result);
			});
			return true;
		}
		void OnPvPUserAttack(string result_str)
		{
			Log("battle5_api_pvp_user_attack:", result_str);
			AddResultCommand("battle5_api_pvp_user_attack", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_pvp_user_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.PvPUserPhase( (String __result)=>
			{
				OnPvPUserPhase( __result);
			});
			return true;
		}
		void OnPvPUserPhase(string result_str)
		{
			Log("battle5_api_pvp_user_phase:", result_str);
			AddResultCommand("battle5_api_pvp_user_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_pvp_turn_phase()
		{
			if ( IsInvalid() ){ return false; }
			impl.PvPTurnPhase( (String __result)=>
			{
				OnPvPTurnPhase( __result);
			});
			return true;
		}
		void OnPvPTurnPhase(string result_str)
		{
			Log("battle5_api_pvp_turn_phase:", result_str);
			AddResultCommand("battle5_api_pvp_turn_phase", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_pvp_user_card_play(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE[] card_type_ary, BATTLE5_MEMBER_TYPE[] target_type_ary, BATTLE5_SPHR_SLOT target_sphr_slot, BATTLE5_MEMBER_TYPE target_buddy)
		{
			if ( IsInvalid() ){ return false; }
			impl.PvPUserCardPlay( member_type,  card_type_ary,  target_type_ary,  target_sphr_slot,  target_buddy, (String __result, ref CardPlayData __out_card_play_data)=>
			{
				OnPvPUserCardPlay( __result,  ref __out_card_play_data);
			});
			return true;
		}
		void OnPvPUserCardPlay(string result_str, ref CardPlayData card_play_data)
		{
			LogDebug(card_play_data, "battle5_api_pvp_user_card_play: in");
			Log("battle5_api_pvp_user_card_play:", result_str);
			AddResultCommand("battle5_api_pvp_user_card_play", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_pvp_cpu_card_play(BATTLE5_MEMBER_TYPE member_type)
		{
			if ( IsInvalid() ){ return false; }
			impl.PvPCpuCardPlay( member_type, (String __result)=>
			{
				OnPvPCpuCardPlay( __result);
			});
			return true;
		}
		void OnPvPCpuCardPlay(string result_str)
		{
			Log("battle5_api_pvp_cpu_card_play:", result_str);
			AddResultCommand("battle5_api_pvp_cpu_card_play", result_str, NoUpdate, false, false, false);
		}

		public bool battle5_api_pvp_max_turn_set(int max_turn)
		{
			if ( IsInvalid() ){ return false; }
			// Logged only; the max-turn result is not queued.
			impl.PvPMaxTurnSet( max_turn, (String __result)=>
			{
				OnPvPMaxTurnSet( __result);
			});
			return true;
		}
		void OnPvPMaxTurnSet(string result_str)
		{
			Log("battle5_api_pvp_max_turn_set:", result_str);
		}

		public bool battle5_api_pvp_member_gameover(BATTLE5_MEMBER_TYPE member)
		{
			var t = member;
			if ( IsInvalid() ){ return false; }
			// The member is captured so the log shows which side's game over was requested.
			impl.PvPMemberGameOver( member, (String __result)=>
			{
				OnPvPMemberGameOver( __result,  t);
			});
			return true;
		}
		void OnPvPMemberGameOver(string result_str, BATTLE5_MEMBER_TYPE gameover_member_type)
		{
			Log("battle5_api_pvp_member_gameover: " + gameover_member_type, result_str);
			AddResultCommand("battle5_api_pvp_member_gameover", result_str, NoUpdate, false, false, false);
		}
		public bool battle5_api_admin_cmd(string cmd)
		{
			var str_cmd = cmd;
			if ( IsInvalid() ){ return false; }
			// The command text is captured and passed to the handler, which logs and queues only
			// the result.
			impl.AdminCmd( str_cmd, (String __result)=>
			{
				OnAdminCmd( __result,  str_cmd);
			});
			return true;
		}
		void OnAdminCmd(string result_str, string str_cmd)
		{
			Log("battle5_api_admin_cmd:", result_str);
			AddResultCommand("battle5_api_admin_cmd", result_str, NoUpdate, false, false, false);
		}

		public string battle5_api_get_skill_info_param(ref SkillData skill_data)
		{
			// Synchronous; null means the implementation was unavailable, distinct from whatever
			// the implementation itself returns.
			if ( IsInvalid() ){ return null; }
			return impl.GetSkillInfoParam(ref skill_data);
		}
		public void SkillInfoAsync(Action<string[]> callback, params SkillData[] skillDatas)
		{
			// When invalid, the callback is invoked at once with null, so a non-null callback is
			// required even in that case.
			if (IsInvalid()) { callback(null); return; }
			impl.GetSkillInfoParametersAsync(callback, skillDatas);
		}

		public int battle5_api_get_skill_extend_index(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data)
		{
			// -1 signals that the implementation was unavailable; the same sentinel is used by
			// battle5_api_support_skill_index_get.
			if ( IsInvalid() ){ return -1; }
			return impl.GetSkillExtendIndex(member_type, ref skill_data);
		}

		public int battle5_api_support_skill_index_get(ref SupportSkillLvupPartitionData support_skill_partition_data, int support_skill_effect)
		{
			if ( IsInvalid() ){ return -1; }
			return impl.SupportSkillIndexGet(ref support_skill_partition_data, support_skill_effect);
		}

		public bool battle5_api_card_param_calc(int atk, int intelli, int mnd, ref CardParamBaseData card_param_base_data, int seed, ref CardParamBonusData card_bonus_data, ref CardParamCalcResultData card_param_calc_result_data)
		{
			if ( IsInvalid() ){ return false; }
			// Synchronous: results are written into the ref result struct, and true only means the
			// call was made.
			impl.CardParamCalc(atk, intelli, mnd, ref card_param_base_data, seed, ref card_bonus_data, ref card_param_calc_result_data);
			return true;
		}

		public int battle5_api_leader_card_param_calc(int param_calc_val)
		{
			// Returns 0 when invalid, which a caller cannot tell apart from a computed 0.
			if ( IsInvalid() ){ return 0; }
			return impl.LeaderCardParamCalc(param_calc_val);
		}

		public bool battle5_api_support_card_param_calc(ref CardParamCalcResultData leader_card_param_calc_result_data, ref CardParamBonusData helper_card_bonus_data, int helper_max_lv, ref CardParamCalcResultData support_card_param_calc_result_data)
		{
			if ( IsInvalid() ){ return false; }
			// Synchronous like battle5_api_card_param_calc; the support result lands in the last
			// ref argument.
			impl.SupportCardParamCalc(ref leader_card_param_calc_result_data, ref helper_card_bonus_data, helper_max_lv, ref support_card_param_calc_result_data);
			return true;
		}

		public void Comeback(Action<int, int, string> callback)
		{
			// When invalid, the callback is never invoked, unlike SkillInfoAsync, so a caller
			// waiting on it gets no reply.
			if (IsInvalid()) { return; }
			impl.Comeback(result =>
			{
				OnComeback(result, callback);
			});
		}

		private void OnComeback(string ret, Action<int, int, string> callback)
		{
			Log("battle5_api_comeback: ", ret);
			// The raw response is logged even when no callback was given.
			if (callback == null) { return; }
			int turn, ap;
			string addjson;
			if (!TryParseComebackResponse(ret, out turn, out ap, out addjson))
			{
				// Any parse failure is reported as turn -1, ap -1 and null extra data.
				callback(-1, -1, null);
			}
			else
			{
				callback(turn, ap, addjson);
			}
		}

		/// <summary>
		/// Expects "ap,turn,rest": ap comes first in the text but second in the callback. For
		/// "3,12,{\"a\":1,\"b\":2}", ap is 3, turn is 12 and addjson is "{\"a\":1,\"b\":2}"; later
		/// commas stay in addjson. "5,7," gives an empty addjson, while "5,7" fails because the
		/// second comma is missing.
		/// </summary>
		private bool TryParseComebackResponse(string ret, out int turn, out int ap, out string addjson)
		{
			// Outputs are reset first so every false return leaves 0, 0 and null.
			turn = 0;
			ap = 0;
			addjson = null;
			if (string.IsNullOrEmpty(ret))
			{
				return false;
			}
			int i1 = ret.IndexOf(',');
			if (i1 < 0)
			{
				return false;
			}
			int s2 = i1 + 1;
			// The second comma is searched from just after the first, so ",," gives an empty turn
			// field, which TryParse then rejects.
			int i2 = ret.IndexOf(',', s2);
			if (i2 < 0)
			{
				return false;
			}
			// Both fields are parsed only after both commas are found; int.TryParse also rejects
			// values outside the Int32 range.
			if (!int.TryParse(ret.Substring(0, i1), out ap))
			{
				return false;
			}
			if (!int.TryParse(ret.Substring(s2, i2 - s2), out turn))
			{
				return false;
			}
			addjson = ret.Substring(i2 + 1);
			return true;
		}

		public void InitBattle(BATTLE5_MODE mode)
		{
			if (IsInvalid())
			{
				return;
			}
			// Returns nothing, so a caller cannot tell a skipped call from a forwarded one; the
			// result is queued with NeedUpdate.
			impl.InitBattle(mode, OnInitBattle);
		}

		private void OnInitBattle(string result_str)
		{
			Log("battle5_api_init_battle:", result_str);
			AddResultCommand("battle5_api_init_battle", result_str, NeedUpdate, false, false, false);
		}

		public void InitEnemy()
		{
			if (IsInvalid())
			{
				return;
			}
			// Same shape as InitBattle: silently skipped when invalid, result queued with
			// NeedUpdate under battle5_api_init_enemy.
			impl.InitEnemy(OnInitEnemy);
		}

		private void OnInitEnemy(string result_str)
		{
			Log("battle5_api_init_enemy:", result_str);
			AddResultCommand("battle5_api_init_enemy", result_str, NeedUpdate, false, false, false);
		}
	}
}
