/*
 * Fills Scriptor variables that battle direction scripts read: buff and debuff message text, buff
 * parameters, attribute flags and their text, and card types, each stored under shared value-name
 * constants. Buff and debuff lists are built from enum arrays or bit flags and then either
 * summarised or joined with a separator string from StrTable. The pop methods move queued result
 * command groups into m_rescmdgrp_list and start playback. getScriptorVaribleResultCmd scans
 * numbered script variables for a chosen occurrence of one result command.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract partial class BattleDirectionBase
{
	/// <summary>
	/// The counts checked below are taken after dropping NULL and ENDURE entries. For example, 2
	/// buffs and 1 debuff total 3 and pick the combined string (100, 13), and 3 buffs with no
	/// debuffs pick (100, 11).
	/// </summary>
	protected void setBuffReleaseMsgValue(ref Scriptor script, SKILL_ROLE_KIND_BUFF[] buff_array, SKILL_ROLE_KIND_DEBUFF[] debuff_array)
	{
		List<SKILL_ROLE_KIND_BUFF>   list_buff   = new List<SKILL_ROLE_KIND_BUFF>();
		List<SKILL_ROLE_KIND_DEBUFF> list_debuff = new List<SKILL_ROLE_KIND_DEBUFF>();
		string msg = "";

		// 有効な要素のみをリストへ
		for (int i = 0; i < buff_array.Length; ++i)
		{
			if (buff_array[i] == SKILL_ROLE_KIND_BUFF.NULL) continue;
			if (buff_array[i] == SKILL_ROLE_KIND_BUFF.ENDURE) continue;	// BUFF側にしか存在しないので、ENDUREが存在したらENDURE_*に読み替えローカライズ
			list_buff.Add(buff_array[i]);
		}
		for (int i = 0; i < debuff_array.Length; ++i)
		{
			if (debuff_array[i] == SKILL_ROLE_KIND_DEBUFF.NULL) continue;
			list_debuff.Add(debuff_array[i]);
		}

		// The mixed case is tested first, so 3 buffs with 1 debuff give the combined string rather
		// than the buff-only one.
		if (list_buff.Count >= 1 && list_debuff.Count >= 1 && (list_buff.Count + list_debuff.Count) >= 3)
		{
			// Buff3 AND Debuff1以上→「バフ･デバフ 多数」
			msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 100, 13);
		}
		else if (list_buff.Count >= 1 && list_debuff.Count >= 1 && list_buff[0] == SKILL_ROLE_KIND_BUFF.CT_DOWN && list_debuff[0] == SKILL_ROLE_KIND_DEBUFF.CT_HALF)
		{
			// Buff[0] == CT_DOWNAND Debuff[0] == CT_HALF→「バフ･デバフ 多数」
			msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 100, 13);
		}
		else if (list_buff.Count >= 3)
		{
			// Buff3→「恩恵 多数」
			msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 100, 11);
		}
		else if (list_debuff.Count >= 3)
		{
			// Debuff3→「ペナルティ 多数」
			msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 100, 12);
		}
		else
		{
			// 観点無しの場合は個別表示
			if (list_buff.Count > 0)
			{
				// 恩恵
				msg += getSkillRoleKindBuffMsg(list_buff.ToArray());
			}
			// The separator is added only when buff text came before, so a debuff-only list has no
			// leading separator.
			if (list_debuff.Count > 0)
			{
				// ペナルティ
				if (msg != "")
				{
					msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 0, 1);	// 「、」
				}
				msg += getSkillRoleKindDebuffMsg(list_debuff.ToArray());
			}
		}
		script.setValue(DIRECT_SKILL_ROLE_KIND_MSG_VALUE_NAME, new ScriptorVariableString(msg));
	}

	/// <summary>
	/// Bit i of each flag word maps to enum value i, so buff_flags 0b101 yields values 0 and 2. The
	/// buff loop is capped at 32, the width of int.
	/// </summary>
	protected void setBuffValueUpMsgValue(ref Scriptor script, int buff_flags, int debuff_flags, params int[] buff_param_array)
	{
		List<SKILL_ROLE_KIND_BUFF> list_buff = new List<SKILL_ROLE_KIND_BUFF>();
		List<SKILL_ROLE_KIND_DEBUFF> list_debuff = new List<SKILL_ROLE_KIND_DEBUFF>();
		string msg = "";

		// 有効な要素のみをリストへ
		for (int i = 0; i < (int)SKILL_ROLE_KIND_BUFF.sizeof_SKILL_ROLE_KIND_BUFF && i < 32; ++i)
		{
			if ((1 << i & buff_flags) != 0)
			{
				list_buff.Add((SKILL_ROLE_KIND_BUFF)i);
			}
		}
		for (int i = 0; i < (int)SKILL_ROLE_KIND_DEBUFF.sizeof_SKILL_ROLE_KIND_DEBUFF; ++i)
		{
			if ((1 << i & debuff_flags) != 0)
			{
				list_debuff.Add((SKILL_ROLE_KIND_DEBUFF)i);
			}
		}

		if (list_buff.Count > 0)
		{
			// 恩恵
			msg += getSkillRoleKindBuffMsg(list_buff.ToArray());
		}
		if (list_debuff.Count > 0)
		{
			// ペナルティ
			if (msg != "")
			{
				msg += StrTable.getString(StrTable.MAIN_ID.BATTLE, 0, 1);	// 「、」
			}
			msg += getSkillRoleKindDebuffMsg(list_debuff.ToArray());
		}

		script.setValue(DIRECT_SKILL_ROLE_KIND_MSG_VALUE_NAME, new ScriptorVariableString(msg));
		// buff_param_array must hold at least three values, or these reads throw
		// IndexOutOfRangeException.
		script.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, 0), new ScriptorVariableInt(buff_param_array[0]));
		script.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, 1), new ScriptorVariableInt(buff_param_array[1]));
		script.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, 2), new ScriptorVariableInt(buff_param_array[2]));
	}

	protected void setHoldReleaseMsgValue(ref Scriptor script, BATTLE5_CARD_TYPE card_type, int buff_attr_flags)
	{
		// The raw flags and their text from getAttrMsg are both stored, so a script can use
		// either.
		script.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)card_type));
		script.setValue(DIRECT_BUFF_ATTR_FLAGS_VALUE_NAME, new ScriptorVariableInt(buff_attr_flags));
		script.setValue(DIRECT_BUFF_ATTR_MSG_VALUE_NAME, new ScriptorVariableString(getAttrMsg(buff_attr_flags)));
	}

	protected void setAppendCardMsgValue(ref Scriptor script, BATTLE_APPEND_CARD_TYPE card_type, ATTR attr_type, int param1)
	{
		// A single attribute becomes a one-bit mask, so attr_type 3 gives 8, the same form
		// getAttrMsg takes in setHoldReleaseMsgValue. Param slot 0 then holds the card type and
		// slot 1 holds param1.
		int buff_attr_flags = 1 << (int)attr_type;

		script.setValue(DIRECT_BUFF_ATTR_FLAGS_VALUE_NAME, new ScriptorVariableInt(buff_attr_flags));
		script.setValue(DIRECT_BUFF_ATTR_MSG_VALUE_NAME, new ScriptorVariableString(getAttrMsg(buff_attr_flags)));
		script.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, 0), new ScriptorVariableInt((int)card_type));
		script.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, 1), new ScriptorVariableInt(param1));
	}

	protected bool popActionDirect()
	{
		// 演出が残っていない場合はアクション演出終了通知
		if( m_rescmdgrp_list.Count <= 0 ) return false;
		// If nothing is running after execActionDirect, cbActionDirectEnd is called at once,
		// because no direction would otherwise report its end.
		execActionDirect(m_rescmdgrp_list);
		if( !isDirect() ) cbActionDirectEnd(null);				// 今回実行した部分が演出を持たない、あるいは最初から演出が動作していない場合はここでアクション演出終了
		return true;
	}

	protected bool popPostponeActionDirect()
	{
		// 後回し演出が残っていない場合はfalse
		if (m_postpone_rescmdgrp_list.Count <= 0) return false;

		// 後回し演出を処理へ送る
		while (m_postpone_rescmdgrp_list.Count > 0)
		{
			// Groups move front to back and stop right after the first one that is a result
			// command group. Only that stretch plays now, and the rest waits for the next call.
			battle.ResultCmdGroup rscg = m_postpone_rescmdgrp_list[0];
			m_postpone_rescmdgrp_list.RemoveAt(0);
			m_rescmdgrp_list.Add(rscg);

			// リザルトコマンドグループの場合は演出再生終了
			if (battle.BattleDefs.isResultCmdGroup(rscg.cmd.cmd)) break;
		}

		// 演出開始
		return popActionDirect();
	}

	/// <summary>
	/// Returns null with no set to -1 when match_cmd is neither a child nor a grandson command.
	/// Otherwise no ends as the index of the returned variable, or as the first unset index when
	/// nothing matches. match_cnt counts from zero, so 1 returns the second match.
	/// </summary>
	protected ScriptorVariableResultCmd getScriptorVaribleResultCmd(ref int no, ScriptorBase script, BATTLE5_RESULT_CMD match_cmd, int match_cnt = 0, int match_sub_cmd = -1)
	{
		no = -1;
		ScriptorVariableResultCmd result_cmd = null;

		if( battle.BattleDefs.isResultCmdGroupChild(match_cmd) || battle.BattleDefs.isResultCmdGroupGrandson(match_cmd) )
		{
			int cnt = 0;
			int i = 0;

			while( true )
			{
				no = i;
				result_cmd = script.getValue<ScriptorVariableResultCmd>(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, i++));

				// Variables are numbered from 0 with no gaps, so the first missing index ends the
				// scan.
				if( result_cmd == null ) break;

				battle.ResultCmd rc = result_cmd.getResultCmd();

				if( rc.cmd != match_cmd ) continue;

				switch( match_cmd )
				{
				case BATTLE5_RESULT_CMD.DMG:
				case BATTLE5_RESULT_CMD.HEAL:
				case BATTLE5_RESULT_CMD.BUFF:
				case BATTLE5_RESULT_CMD.HP_CUT:
				case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
				case BATTLE5_RESULT_CMD.BUFF_RELEASE:
				case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
				case BATTLE5_RESULT_CMD.SKILL_REVIVE:
				case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
				case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED:
				case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD:
				case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD_FAILED:
				case BATTLE5_RESULT_CMD.TRANCE_GAUGE_ADD:
				case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD:
				case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE:
				case BATTLE5_RESULT_CMD.HOLD_SET:
				case BATTLE5_RESULT_CMD.HOLD_RELEASE:
					// ここまできたらサブコマンド付き
					if( match_sub_cmd != -1 && rc[1] != match_sub_cmd )
					{
						continue;
					}
					// This break leaves only the switch; the loop goes on to the count check.
					break;
				}

				if( cnt != match_cnt )
				{
					cnt++;
					continue;
				}
				// ここまできたら見つけた
				break;
			}
		}

		return result_cmd;
	}
}
