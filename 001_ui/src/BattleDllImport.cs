/*
 * Exposes a native battle library to managed code. Each private extern declaration binds one
 * exported function of the plugin named by pluginName. Each public instance method forwards its
 * arguments unchanged to one of those functions and returns whatever it returns. The wrappers add
 * no checks, conversions or state and pass no handle, and nothing here enforces an order between
 * calls such as ApiInit, the setters, Start and ApiFinal. Structs cross by reference through
 * P/Invoke marshaling, so their managed layouts must match the native ones field for field.
 */
using System;
using System.Runtime.InteropServices;
using battle;
using UnityEngine;

/// <summary>
/// Has no fields, so separate instances are interchangeable: each one forwards to the same
/// process-wide native entry points.
/// </summary>
public class BattleDllImport
{
	/// <summary>
	/// Must stay a const because DllImport needs a compile-time constant. The runtime resolves the
	/// name with platform naming rules, for example adding a lib prefix and .so suffix on Android,
	/// and every import below follows a change to it.
	/// </summary>
	public const string pluginName = "battle5-android";

	/// <summary>
	/// Enum arguments such as mode pass as their underlying integer values, so the native parameter
	/// must have the same width as the enum's underlying type.
	/// </summary>
	[DllImport(pluginName)]
	private static extern void battle5_api_init(int max_member_num, int game_version, BATTLE5_MODE mode);

	[DllImport(pluginName)]
	private static extern void battle5_api_final();
	/// <summary>
	/// The returned IntPtr is the raw native pointer; nothing here reads, copies or frees what it
	/// points to, so its meaning and lifetime come from the native side.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_set(BATTLE5_MEMBER_TYPE member_type, [In] ref UserSetData p_data);

	/// <summary>
	/// [In] ref passes the struct's address and marks it input-only, so the marshaler does not copy
	/// native changes back into the caller's struct.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_card_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, [In] ref CardData p_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_card_extra_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE skill_slot, [In] ref SkillData p_skill);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_sphr_set(BATTLE5_MEMBER_TYPE member_type, [In] ref SphrSetData p_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_buddy_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE index, [In] ref BuddyData p_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_enemy_set(BATTLE5_MEMBER_TYPE member_type, [In] ref EnemyData p_data);

	/// <summary>
	/// Returns void, so a caller gets no status back from clearing enemies, unlike most setters
	/// here.
	/// </summary>
	[DllImport(pluginName)]
	private static extern void battle5_api_enemy_clear_all();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_enemy_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_SKILL_TYPE skill_type, [In] ref EnemySkillData p_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_enemy_call_skill_set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_CALL_SKILL_TYPE call_skill_type, [In] ref SkillData p_call_skill);

	/// <summary>
	/// This and the next two imports pass only a struct reference and no member type, so each call
	/// carries all of its target information in the struct.
	/// </summary>
	[DllImport(pluginName)]
	private static extern void battle5_api_awake_take_over_set([In] ref AwakeTakeOverData p_data);
	[DllImport(pluginName)]
	private static extern void battle5_api_trance_gauge_set([In] ref TranceGaugeSetData p_data);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_npc_ai_add([In] ref NpcAIListData p_list);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_start(ENEMY_TYPE enemy_type);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_card_play(BATTLE5_MEMBER_TYPE member_type, [In] ref CardPlayData p_card_play_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_cpu_card_play(BATTLE5_MEMBER_TYPE member_type);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_attack();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_user_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_chalice_sphr_exec_user_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_enemy_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_chalice_sphr_exec_enemy_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_turn_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_continue(BATTLE5_MEMBER_TYPE member_type);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_gameover(BATTLE5_MEMBER_TYPE member_type);
	/// <summary>
	/// A bool parameter marshals by default as a 4-byte integer, so the native side must take a
	/// 32-bit value here, not a 1-byte bool.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_continue_set(bool value);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_input_cmd_get();
	[DllImport(pluginName)]
	private static extern void battle5_api_input_cmd_reset();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_passive_skill_set(BATTLE5_MEMBER_TYPE member_type, [In] ref SkillData p_skill);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_field_skill_set([In] ref FieldSkillData p_skill_list);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_field_skill_clear_all();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_continue_data_get();
	/// <summary>
	/// The string uses the default CharSet and reaches native code as a null-terminated narrow
	/// string that lives only for the duration of the call.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_play_log_set(string json, BATTLE5_MEMBER_TYPE member_type);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_chalice_sphr_reserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT sphr_slot);

	[DllImport(pluginName)]
	private static extern void battle5_api_limit_turn_set(int limit_turn);
	/// <summary>
	/// Takes two member types, one for the member using the skill and one for its target, plus the
	/// cards by reference and a burst slot.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_burst_skill_exec(BATTLE5_MEMBER_TYPE user_member_type, BATTLE5_MEMBER_TYPE target_member_type, [In] ref InputCardData cards, BATTLE5_BURST_SKILL_SLOT burst_skill_slot);
	[DllImport(pluginName)]
	private static extern void battle5_api_burst_gauge_set([In] ref BurstGaugeSetData p_data);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_burst_gauge_value_set(BATTLE5_MEMBER_TYPE member_type, int value);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_story_battle_end_order([In] ref BattleEndOrderData end_end_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_story_help_card_set([In] ref HelpCardData p_data, BATTLE5_HELP_CARD_TARGET_TYPE target_type);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_story_deck_shuffle_off();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_start();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_user_attack();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_user_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_turn_phase();
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_user_card_play(BATTLE5_MEMBER_TYPE member_type, [In] ref CardPlayData p_data);

	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_cpu_card_play(BATTLE5_MEMBER_TYPE member_type);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_max_turn_set(int max_turn);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_pvp_member_gameover(BATTLE5_MEMBER_TYPE member_type);
	/// <summary>
	/// Like the play-log import, marshals cmd_text as a temporary null-terminated string.
	/// </summary>
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_admin_cmd(string cmd_text);
	[DllImport(pluginName)]
	private static extern IntPtr battle5_api_get_skill_info_param([In] ref SkillData p_skill);

	/// <summary>
	/// Returns its result as a plain int, so no pointer has to be read afterwards.
	/// </summary>
	[DllImport(pluginName)]
	private static extern int battle5_api_get_skill_extend_index(BATTLE5_MEMBER_TYPE member_type, [In] ref SkillData p_skill);

	[DllImport(pluginName)]
	private static extern int battle5_api_support_skill_index_get([In] ref SupportSkillLvupPartitionData p_partition_data, int value);

	/// <summary>
	/// outData is ref without [In], so it is marshaled in both directions; the native results land
	/// in the caller's struct when the call returns.
	/// </summary>
	[DllImport(pluginName)]
	private static extern void battle5_api_card_param_calc(int param1, int param2, [In] ref CardParamBaseData p_base_data, int param3, [In] ref CardParamBonusData bonus_data, ref CardParamCalcResultData outData);

	[DllImport(pluginName)]
	private static extern int battle5_api_leader_card_param_calc(int value);

	/// <summary>
	/// Only leader_param_calc_result_data lacks [In], so it is the struct that carries results
	/// back; p_result_data and support_bonus_data are input-only.
	/// </summary>
	[DllImport(pluginName)]
	private static extern void battle5_api_support_card_param_calc([In] ref CardParamCalcResultData p_result_data, [In] ref CardParamBonusData support_bonus_data, int value, ref CardParamCalcResultData leader_param_calc_result_data);
	/// <summary>
	/// Forwards straight to native initialization. Its arguments are not validated here, so a
	/// member count or version the native side rejects goes unnoticed by this class.
	/// </summary>
	public void ApiInit(int max_member_num, int game_version, BATTLE5_MODE mode)
	{
		battle5_api_init(max_member_num, game_version, mode);
	}

	public void ApiFinal()
	{
		battle5_api_final();
	}
	/// <summary>
	/// The setters from here on return the native pointer as is. Callers must check it for
	/// IntPtr.Zero and read it, for example with Marshal.PtrToStructure, using a layout that
	/// matches the native result.
	/// </summary>
	public IntPtr UserSet(BATTLE5_MEMBER_TYPE member_type, ref UserSetData p_data)
	{
		return battle5_api_user_set(member_type, ref p_data);
	}

	public IntPtr UserCardSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, ref CardData p_data)
	{
		return battle5_api_user_card_set(member_type, card_type, ref p_data);
	}

	public IntPtr UserCardExtraSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_CARD_EXTRA_SKILL_TYPE skill_slot, ref SkillData p_skill)
	{
		return battle5_api_user_card_extra_skill_set(member_type, card_type, skill_slot, ref p_skill);
	}

	public IntPtr SphrSet(BATTLE5_MEMBER_TYPE member_type, ref SphrSetData p_data)
	{
		return battle5_api_sphr_set(member_type, ref p_data);
	}

	public IntPtr BuddySet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_BUDDY_TYPE index, ref BuddyData p_data)
	{
		return battle5_api_buddy_set(member_type, index, ref p_data);
	}

	public IntPtr EnemySet(BATTLE5_MEMBER_TYPE member_type, ref EnemyData p_data)
	{
		return battle5_api_enemy_set(member_type, ref p_data);
	}

	/// <summary>
	/// Has no return value, so the caller cannot tell from here whether clearing succeeded.
	/// </summary>
	public void EnemyClearAll()
	{
		battle5_api_enemy_clear_all();
	}

	public IntPtr EnemySkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_SKILL_TYPE skill_type, ref EnemySkillData p_data)
	{
		return battle5_api_enemy_skill_set(member_type, skill_type, ref p_data);
	}

	public IntPtr EnemyCallSkillSet(BATTLE5_MEMBER_TYPE member_type, BATTLE5_ENEMY_CALL_SKILL_TYPE call_skill_type, ref SkillData p_call_skill)
	{
		return battle5_api_enemy_call_skill_set(member_type, call_skill_type, ref p_call_skill);
	}

	/// <summary>
	/// This and TranceGaugeSet return void, so a caller has nothing to inspect after setting these
	/// gauges.
	/// </summary>
	public void AwakeTakeOverSet(ref AwakeTakeOverData p_data)
	{
		battle5_api_awake_take_over_set(ref p_data);
	}

	public void TranceGaugeSet(ref TranceGaugeSetData p_data)
	{
		battle5_api_trance_gauge_set(ref p_data);
	}

	public IntPtr NPCAIAdd(ref NpcAIListData p_list)
	{
		return battle5_api_npc_ai_add(ref p_list);
	}

	/// <summary>
	/// Takes an ENEMY_TYPE, unlike PvPStart, which takes no arguments.
	/// </summary>
	public IntPtr Start(ENEMY_TYPE enemy_type)
	{
		return battle5_api_start(enemy_type);
	}

	public IntPtr UserCardPlay(BATTLE5_MEMBER_TYPE member_type, ref CardPlayData p_card_play_data)
	{
		return battle5_api_user_card_play(member_type, ref p_card_play_data);
	}

	public IntPtr CPUCardPlay(BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_cpu_card_play(member_type);
	}

	public IntPtr UserAttack()
	{
		return battle5_api_user_attack();
	}

	public IntPtr UserPhase()
	{
		return battle5_api_user_phase();
	}

	public IntPtr ChaliceSphrExecUserPhase()
	{
		return battle5_api_chalice_sphr_exec_user_phase();
	}

	public IntPtr EnemyPhase()
	{
		return battle5_api_enemy_phase();
	}

	public IntPtr ChaliceSphrExecEnemyPhase()
	{
		return battle5_api_chalice_sphr_exec_enemy_phase();
	}

	public IntPtr TurnPhase()
	{
		return battle5_api_turn_phase();
	}

	public IntPtr Continue(BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_continue(member_type);
	}

	public IntPtr GameOver(BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_gameover(member_type);
	}

	/// <summary>
	/// The bool goes out as a 4-byte integer, matching the import declaration.
	/// </summary>
	public IntPtr ContinueSet(bool value)
	{
		return battle5_api_continue_set(value);
	}

	/// <summary>
	/// Returns the native pointer for the current input command; InputCmdReset is the matching void
	/// call and gives no result.
	/// </summary>
	public IntPtr InputCmdGet()
	{
		return battle5_api_input_cmd_get();
	}

	public void InputCmdReset()
	{
		battle5_api_input_cmd_reset();
	}

	public IntPtr PassiveSkillSet(BATTLE5_MEMBER_TYPE member_type, ref SkillData p_skill)
	{
		return battle5_api_passive_skill_set(member_type, ref p_skill);
	}

	public IntPtr FieldSkillSet(ref FieldSkillData p_skill_list)
	{
		return battle5_api_field_skill_set(ref p_skill_list);
	}

	public IntPtr FieldSkillClearAll()
	{
		return battle5_api_field_skill_clear_all();
	}

	public IntPtr ContinueDataGet()
	{
		return battle5_api_continue_data_get();
	}

	/// <summary>
	/// The json string is converted for the call only, so the native side must copy it if it keeps
	/// the data after returning.
	/// </summary>
	public IntPtr PlaylogSet(string json, BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_play_log_set(json, member_type);
	}

	public IntPtr ChaliceSphrReserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT sphr_slot)
	{
		return battle5_api_chalice_sphr_reserve(member_type, sphr_slot);
	}

	/// <summary>
	/// Returns void, while PvPMaxTurnSet returns a pointer, so only the PvP turn limit gives a
	/// result a caller can inspect.
	/// </summary>
	public void LimitTurnSet(int limit_turn)
	{
		battle5_api_limit_turn_set(limit_turn);
	}

	/// <summary>
	/// Forwards both member types in order, user first and target second. Swapping them here would
	/// silently change which member acts.
	/// </summary>
	public IntPtr BurstSkillExec(BATTLE5_MEMBER_TYPE user_member_type, BATTLE5_MEMBER_TYPE target_member_type, ref InputCardData cards, BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
	{
		return battle5_api_burst_skill_exec(user_member_type, target_member_type, ref cards, burst_skill_slot);
	}

	public void BurstGaugeSet(ref BurstGaugeSetData p_data)
	{
		battle5_api_burst_gauge_set(ref p_data);
	}

	public IntPtr BurstGaugeValueSet(BATTLE5_MEMBER_TYPE member_type, int value)
	{
		return battle5_api_burst_gauge_value_set(member_type, value);
	}

	public IntPtr StoryBattleEndOrder(ref BattleEndOrderData end_end_data)
	{
		return battle5_api_story_battle_end_order(ref end_end_data);
	}

	public IntPtr StoryHelpCardSet(ref HelpCardData p_data, BATTLE5_HELP_CARD_TARGET_TYPE target_type)
	{
		return battle5_api_story_help_card_set(ref p_data, target_type);
	}

	public IntPtr StoryDeckShuffleOff()
	{
		return battle5_api_story_deck_shuffle_off();
	}

	public IntPtr PvPStart()
	{
		return battle5_api_pvp_start();
	}

	public IntPtr PvPUserAttack()
	{
		return battle5_api_pvp_user_attack();
	}

	public IntPtr PvPUserPhase()
	{
		return battle5_api_pvp_user_phase();
	}

	public IntPtr PvPTurnPhase()
	{
		return battle5_api_pvp_turn_phase();
	}

	/// <summary>
	/// The [In] on this managed parameter changes nothing; the marshaling direction comes from the
	/// extern declaration it calls.
	/// </summary>
	public IntPtr PvPUserCardPlay(BATTLE5_MEMBER_TYPE member_type, [In] ref CardPlayData p_data)
	{
		return battle5_api_pvp_user_card_play(member_type, ref p_data);
	}

	public IntPtr PvPCPUCardPlay(BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_pvp_cpu_card_play(member_type);
	}

	public IntPtr PvPMaxTurnSet(int max_turn)
	{
		return battle5_api_pvp_max_turn_set(max_turn);
	}

	public IntPtr PvPMemberGameOver(BATTLE5_MEMBER_TYPE member_type)
	{
		return battle5_api_pvp_member_gameover(member_type);
	}

	/// <summary>
	/// Passes the command text through unchanged; any parsing happens on the native side.
	/// </summary>
	public IntPtr AdminCmd(string cmd_text)
	{
		return battle5_api_admin_cmd(cmd_text);
	}

	public IntPtr GetSkillInfoParam(ref SkillData p_skill)
	{
		return battle5_api_get_skill_info_param(ref p_skill);
	}

	/// <summary>
	/// Returns the native int directly with no translation of special values.
	/// </summary>
	public int GetSkillExtendIndex(BATTLE5_MEMBER_TYPE member_type, ref SkillData p_skill)
	{
		return battle5_api_get_skill_extend_index(member_type, ref p_skill);
	}

	/// <summary>
	/// Sends the partition data by reference together with a plain int and returns the native int
	/// result unchanged.
	/// </summary>
	public int SupportSkillIndexGet(ref SupportSkillLvupPartitionData p_partition_data, int value)
	{
		return battle5_api_support_skill_index_get(ref p_partition_data, value);
	}

	/// <summary>
	/// outData is both read and written by the marshaler, so pass a struct in a defined state; the
	/// results are in it after the call.
	/// </summary>
	public void CardParamCalc(int param1, int param2, ref CardParamBaseData p_base_data, int param3, ref CardParamBonusData bonus_data, ref CardParamCalcResultData outData)
	{
		battle5_api_card_param_calc(param1, param2, ref p_base_data, param3, ref bonus_data, ref outData);
	}

	/// <summary>
	/// A pure int-to-int forward with no struct marshaling.
	/// </summary>
	public int LeaderCardParamCalc(int value)
	{
		return battle5_api_leader_card_param_calc(value);
	}

	/// <summary>
	/// leader_param_calc_result_data is the only argument written back. p_result_data and
	/// support_bonus_data go in read-only, so their managed copies stay unchanged.
	/// </summary>
	public void SupportCardParamCalc(ref CardParamCalcResultData p_result_data, ref CardParamBonusData support_bonus_data, int value, ref CardParamCalcResultData leader_param_calc_result_data)
	{
		battle5_api_support_card_param_calc(ref p_result_data, ref support_bonus_data, value, ref leader_param_calc_result_data);
	}
}
