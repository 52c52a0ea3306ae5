/*
 * Drives parts of the battle presentation: it queues callbacks while effect skipping waits, walks
 * result command groups recursively, pushes buff results onto player panels or enemies, and builds
 * display text from bit masks and enum arrays through StrTable. The card draw, play, pass and
 * continue effects return a Scriptor through a ref parameter; the ones that start it add it to
 * m_direct_list and pass cbActionDirectEnd as its end callback. The methods share instance state:
 * waitCallbacks, m_extend_direction, m_rescmdgrp_list, m_direct_list and m_step. The nested
 * SkillDirection holds one skill's data and counts its hits per (result command, role index) pair
 * to decide whether a message or hit effect is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class BattleDirectionBase
{
	//=============================================================
	// 演出スキップの待機中に呼び出すコールバック関数を追加する
	// 戻り値: true:成功  false:失敗
	//=============================================================
	protected bool AddCallbackIfWait(ScriptorBase scriptor, ScriptorBase.EndFunc callback)
	{
		// Nothing is queued and false is returned when scriptor is null or the wait queue refuses
		// new entries through CanAdd.
		if (scriptor == null || !this.waitCallbacks.CanAdd())
		{
			return false;
		}

		// The lambda captures scriptor, so the stored action takes no arguments and later calls
		// callback with this same scriptor.
		this.waitCallbacks.Add(() => callback(scriptor));

		return true;
	}

	//=============================================================
	// 演出スキップの待機中に追加されたコールバック関数を
	// 全て実行し、リストから削除する
	//=============================================================
	private void ExecuteWaitCallback()
	{
		// Callbacks run only when the queue reports CanExecuteAll; otherwise this call does
		// nothing.
		if (this.waitCallbacks.CanExecuteAll())
		{
			this.waitCallbacks.ExecuteAll();
		}
	}

	/// <summary>
	/// Public hooks that mark the start and end of the wait phase on waitCallbacks; the queue
	/// itself decides what CanAdd and CanExecuteAll then report.
	/// </summary>
	public void BeginWaitEndCallback()
	{
		this.waitCallbacks.BeginWait();
	}

	public void EndWaitEndCallback()
	{
		this.waitCallbacks.EndWait();
	}

	// スキルの表示タイプ変換
	public static int SkillTypeConv(int type)
	{
		// Identity mapping: the display type equals the input, so 3 returns 3.
		return type;
	}

	/// <summary>
	/// Recursive walk. If the root command is a group kind, the group is split and each piece goes
	/// back here or to the grandson handler, and pieces of neither kind are skipped. Otherwise the
	/// root command and its remaining list go to the three-argument overload.
	/// </summary>
	protected void execResultCmdChild( ScriptorBase _owner, battle.ResultCmdGroup _resultCmdGroup )
	{
		if( _resultCmdGroup == null )
		{
			return;
		}

		// 子階層がResultCmdGroupならば
		if ( battle.BattleDefs.isResultCmdGroup( _resultCmdGroup.cmd.cmd ) )
		{
			// コマンド分解
			List<battle.ResultCmdGroup> resCmdGrpList = _resultCmdGroup.split( 1 );

			// 子階層が存在するなら
			for ( int i=0; i<resCmdGrpList.Count; i++ )
			{
				// 子階層がResultCmdGroupならば
				if ( battle.BattleDefs.isResultCmdGroupChild( resCmdGrpList[i].cmd.cmd ) )
				{
					execResultCmdChild( _owner, resCmdGrpList[i] );
				}
				// 孫階層がResultCmdGroupならば
				else if( battle.BattleDefs.isResultCmdGroupGrandson( resCmdGrpList[i].cmd.cmd ) )
				{
					// No parent command exists at this level, so null is passed and the piece's
					// whole list is treated as the children.
					execResultCmdGrandson( _owner, null, resCmdGrpList[i].res_cmd_list );
				}
			}
		}
		// 親階層がGroup以外ならば
		else
		{
			battle.ResultCmd	rootCmd		= _resultCmdGroup.cmd;
			// Copying starts at index 1 because element 0 is the root command itself. A list of 4
			// gives 3 children, and a list of 0 or 1 gives an empty list.
			List<battle.ResultCmd> resList	= new List<battle.ResultCmd>();	// 作業用リスト
			
			// []リスト内から"ROOT_CMD"の要素を取り除く
			for (int idx = 1; idx < _resultCmdGroup.res_cmd_list.Count; idx++)
			{
				resList.Add( _resultCmdGroup.res_cmd_list[idx] );
			}

			execResultCmdChild( _owner, rootCmd, resList );
		}
	}

	/// <summary>
	/// BUFF, PASSIVE_BUFF and RESUME_BUFF update the buff icon on the target and then pass the
	/// children on. BUFF_RELEASE and CARD_BUFF only pass the children on, and any other command
	/// does nothing.
	/// </summary>
	protected void applyBuff(ScriptorBase _scriptor, battle.ResultCmd _rescmd, List<battle.ResultCmd> _child_res_list)
	{
		if (_rescmd == null) {
			return;
		}

		switch (_rescmd.cmd) {
		case BATTLE5_RESULT_CMD.BUFF:
			// Layout read here: 0 member, 2 buff list type, 3 buff id, 5 param, 6 count, 7 to 10
			// four extra values. Indices 1 and 4 are not read.
			BATTLE5_MEMBER_TYPE type = battle.BattleDefs.cnvMemberType (_rescmd[0]);
			BATTLE5_BUFFLIST_TYPE buff_type = (BATTLE5_BUFFLIST_TYPE)_rescmd [2];
			BATTLE_BUFF buff_id = (BATTLE_BUFF)_rescmd [3];
			int buff_param = _rescmd [5];
			int buff_cnt = _rescmd [6];
			int p0 = _rescmd [7];
			int p1 = _rescmd [8];
			int p2 = _rescmd [9];
			int p3 = _rescmd [10];
			// Player members go to their panel and enemies to their enemy object. A member of
			// neither kind, or a lookup that returns null, gets no display, but its children are
			// still processed below.
			if (battle.BattleDefs.isUserMember (type)) {
				ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (type);
				if (panel != null) {
					panel.setBuff (buff_type, buff_id, buff_param, buff_cnt, new int[]{ p0, p1, p2, p3 }, true);
				}
			} else if (battle.BattleDefs.isEnemyMember (type)) {
				ui.battle.Enemy enemy = ui.battle.EnemySet.instance.getEnemyForMemberType (type);
				if (enemy != null) {
					enemy.setBuff (buff_type, buff_id, buff_param, buff_cnt, new int[]{ p0, p1, p2, p3 }, true);
				}
			}
			execResultCmdGrandson (_scriptor, _rescmd, _child_res_list);
			break;
		
		case BATTLE5_RESULT_CMD.BUFF_RELEASE:
			execResultCmdGrandson (_scriptor, _rescmd, _child_res_list);
			break;

		case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
			BATTLE5_MEMBER_TYPE p_type = battle.BattleDefs.cnvMemberType (_rescmd [0]);
			BATTLE5_BUFFLIST_TYPE p_buff_type = (BATTLE5_BUFFLIST_TYPE)_rescmd [2];
			BATTLE_BUFF p_buff_id = (BATTLE_BUFF)_rescmd [3];
			int p_buff_param = _rescmd [5];
			int p_buff_cnt = _rescmd [6];
			int p_0 = _rescmd [7];
			int p_1 = _rescmd [8];
			int p_2 = _rescmd [9];
			int p_3 = _rescmd [10];
			if (battle.BattleDefs.isUserMember (p_type)) {
				ui.battle.ArthurPanelBase  panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (p_type);
				if (panel != null) {
					panel.setBuff (p_buff_type, p_buff_id, p_buff_param, p_buff_cnt, new int[]{ p_0, p_1, p_2, p_3 }, true);
				}
			} else if (battle.BattleDefs.isEnemyMember (p_type)) {
				ui.battle.Enemy enemy = ui.battle.EnemySet.instance.getEnemyForMemberType (p_type);
				if (enemy != null) {
					enemy.setBuff (p_buff_type, p_buff_id, p_buff_param, p_buff_cnt, new int[]{ p_0, p_1, p_2, p_3 }, true);
				}
			}
			execResultCmdGrandson (_scriptor, _rescmd, _child_res_list);
			break;

		case BATTLE5_RESULT_CMD.CARD_BUFF:
			execResultCmdGrandson (_scriptor, _rescmd, _child_res_list);
			break;

		case BATTLE5_RESULT_CMD.RESUME_BUFF:
			BATTLE5_MEMBER_TYPE r_type = battle.BattleDefs.cnvMemberType (_rescmd [0]);
			// RESUME_BUFF reads the buff list type from index 1 and the id from index 2, one slot
			// earlier than BUFF and PASSIVE_BUFF. The values at indices 5 to 10 are read from the
			// same slots as in those cases.
			BATTLE5_BUFFLIST_TYPE r_buff_type = (BATTLE5_BUFFLIST_TYPE)_rescmd [1];
			BATTLE_BUFF r_buff_id = (BATTLE_BUFF)_rescmd [2];
			int r_buff_param = _rescmd [5];
			int r_buff_cnt = _rescmd [6];
			int r_0 = _rescmd [7];
			int r_1 = _rescmd [8];
			int r_2 = _rescmd [9];
			int r_3 = _rescmd [10];
			if (battle.BattleDefs.isUserMember (r_type)) {
				ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (r_type);
				if (panel != null) {
					panel.setBuff (r_buff_type, r_buff_id, r_buff_param, r_buff_cnt, new int[]{ r_0, r_1, r_2, r_3 }, true);
				}
			} else if (battle.BattleDefs.isEnemyMember (r_type)) {
				ui.battle.Enemy enemy = ui.battle.EnemySet.instance.getEnemyForMemberType (r_type);
				if (enemy != null) {
					enemy.setBuff (r_buff_type, r_buff_id, r_buff_param, r_buff_cnt, new int[]{ r_0, r_1, r_2, r_3 }, true);
				}
			}
			execResultCmdGrandson (_scriptor, _rescmd, _child_res_list);
			break;
		}
	}
		
	/// <summary>
	/// The sub id is 100 plus the type, so a type value of 2 reads sub id 102 in table 112.
	/// </summary>
	protected string getSysMsg(SYSMSG_TYPE type, int msg_id, params object[] arg) {
		// id = 100 から格納されている。
		return StrTable.format(112, 100 + (int)type, msg_id, arg);
	}

	// ターゲット名
	protected virtual string getTargetName(BATTLE5_MEMBER_TYPE type) {
		// Only user or enemy members resolve to a name. Other member types, or missing member
		// data, give null.
		if (battle.BattleDefs.isUserMember (type) || battle.BattleDefs.isEnemyMember (type)) {
			battle.MemberData member_data = battle.BattleParamMgr.instance.getMemberData (type);
			return member_data != null ? member_data.name : null;
		}
		return null;
	}
	/// <summary>
	/// Group targets map to fixed strings 100, 101 and 102 in table 112, and single-member kinds
	/// map to the target member's name. Unlisted kinds give null.
	/// </summary>
	protected virtual string getSkillTargetName(SKILL_TARGET	skill_role_tgt, BATTLE5_MEMBER_TYPE tgt_member_type) {
		switch (skill_role_tgt) {
		case SKILL_TARGET.USER_ALL:
		case SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
			return StrTable.getString (112, 0, 100);
		case SKILL_TARGET.ENEMY_ALL:
		case SKILL_TARGET.DEAD_ENEMY_ALL:
		case SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
			return StrTable.getString (112, 0, 101);
		case SKILL_TARGET.ALL:
			return StrTable.getString (112, 0, 102);

		case SKILL_TARGET.SELF:
		case SKILL_TARGET.USER_ONE:
		case SKILL_TARGET.ENEMY_ONE:
		case SKILL_TARGET.DEAD_ENEMY_ONE:
		case SKILL_TARGET.SELF_INVOLVE_DEAD:
		case SKILL_TARGET.USER_ONE_INVOLVE_DEAD:
		case SKILL_TARGET.ENEMY_ONE_INVOLVE_DEAD:
		case SKILL_TARGET.MERCENARY:
		case SKILL_TARGET.MILLIONAIRE:
		case SKILL_TARGET.THIEF:
		case SKILL_TARGET.SINGER:
		case SKILL_TARGET.HIGH_ATK_USER:
		case SKILL_TARGET.HIGH_INT_USER:
		case SKILL_TARGET.HIGH_DEF_USER:
		case SKILL_TARGET.HIGH_MDEF_USER:
		case SKILL_TARGET.PARENT:
		case SKILL_TARGET.HIGH_HP_ENEMY:
		case SKILL_TARGET.HIGH_DEF_ENEMY:
		case SKILL_TARGET.HIGH_MDEF_ENEMY:
		case SKILL_TARGET.LOW_HP_ENEMY:
		case SKILL_TARGET.LOW_DEF_ENEMY:
		case SKILL_TARGET.LOW_MDEF_ENEMY:
			return getTargetName (tgt_member_type);
		default:
			return null;
		}
	}
	/// <summary>
	/// The role target is checked first. SELF names the user (member_type); SELECT and the
	/// one-target team and PvP roles fall back to the skill-target overload with tgt_member_type.
	/// </summary>
	protected virtual string getSkillTargetName(SKILL_TARGET	skill_tgt, SKILL_ROLE_TARGET	role_tgt, BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE tgt_member_type) {
		switch (role_tgt) {
		case SKILL_ROLE_TARGET.FRIEND_ALL:
		case SKILL_ROLE_TARGET.TEAMBATTLE_FRIEND_ALL:
		case SKILL_ROLE_TARGET.PVP_FRIEND_ALL:
		case SKILL_ROLE_TARGET.FRIEND_ALL_INVOLVE_DEAD:
			return StrTable.getString (112, 0, 100);
		case SKILL_ROLE_TARGET.ENEMY_ALL:
		case SKILL_ROLE_TARGET.TEAMBATTLE_ENEMY_ALL:
		case SKILL_ROLE_TARGET.PVP_ENEMY_ALL:
		case SKILL_ROLE_TARGET.ENEMY_ALL_INVOLVE_DEAD:
			return StrTable.getString (112, 0, 101);
		case SKILL_ROLE_TARGET.SELF:
		case SKILL_ROLE_TARGET.SELF_INVOLVE_DEAD:
			return getTargetName (member_type);
		case SKILL_ROLE_TARGET.SELECT:
		case SKILL_ROLE_TARGET.TEAMBATTLE_FRIEND_ONE:
		case SKILL_ROLE_TARGET.TEAMBATTLE_ENEMY_ONE:
		case SKILL_ROLE_TARGET.PVP_FRIEND_ONE:
		case SKILL_ROLE_TARGET.PVP_ENEMY_ONE:
			return getSkillTargetName (skill_tgt, tgt_member_type);
		default:
			return null;
		}
	}

	// 効果パラメータ変更
	protected string getParamMsg(int param_bit) {
		// Only bits 0 to 6 are checked, so higher bits are ignored. Each set bit appends COMMON
		// 1001 entry i, with the BATTLE 0/1 string between entries; for example 5 (binary 101)
		// gives entry 0, the separator, then entry 2.
		if (param_bit == 0)
			return string.Empty;

		const int	param_end_index = 7;
		string		result			= string.Empty;
		for (int i = 0; i < param_end_index; i++) {
			if (((1 << i) & param_bit) != 0) {
				if (result != string.Empty) {
					result += StrTable.getString (StrTable.MAIN_ID.BATTLE, 0, 1);
				}
				result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1001, i);
			}
		}
		return result;
	}

	// 属性耐性変更
	protected string getAttrMsg(int attr_bit) {
		if (attr_bit == 0)
			return string.Empty;

		string	result	= string.Empty;
		// Bit 0 means every attribute and yields the single COMMON 1000/99 string. Otherwise bits
		// 1 up to ATTR_BASE_MAX-1 each add a name plus suffix 100, so 6 lists attributes 1 and 2.
		bool	is_all	= (((1 << 0) & attr_bit) != 0) ? true : false;
		if (!is_all) {
			for (int i = 0; i < Const.ATTR_BASE_MAX; i++) {
				// Index 0 is the all flag, already handled above.
				if (i == 0) {
					continue;
				}
				if (((1 << i) & attr_bit) != 0) {
					if (result != string.Empty) {
						result += StrTable.getString (StrTable.MAIN_ID.BATTLE, 0, 1);
					}
					result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1000, i) + StrTable.getString (StrTable.MAIN_ID.COMMON, 1000, 100);
				}
			}
		} else {
			result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1000, 99);
		}

		return result;
	}

	// チェイスキャラコスト変更
	protected string getCostMsg(int cost_bit) {
		// Bits 0 to BATTLE5_MEMBER_COST_MAX are read. A single bit prints one cost, and a gap-free
		// run prints a range. A run with gaps lists each cost: 28 (11100) gives range 2 to 4,
		// while 20 (10100) gives cost 2, the separator, then cost 4.
		if(cost_bit == 0)
			return string.Empty;

		string	result		= string.Empty;
		int		begin_index = -1;
		int		end_index	= -1;
		bool	is_all		= false;

		// ビット変換
		for(int i = 0; i <= Const.BATTLE5_MEMBER_COST_MAX; i++) {
			if(((1 << i) & cost_bit) != 0) {
				begin_index = i;
				break;
			}
		}
		for(int i = Const.BATTLE5_MEMBER_COST_MAX; i >= 0; i--) {
			if(((1 << i) & cost_bit) != 0) {
				end_index = i;
				break;
			}
		}
		// Reached only when every set bit lies above BATTLE5_MEMBER_COST_MAX.
		if(begin_index == -1 || end_index == -1) {
			return string.Empty;
		}

		if(begin_index == end_index) {
			result += StrTable.format(StrTable.MAIN_ID.BATTLE, 0, 110, begin_index);
		} else {
			is_all = true;
			for(int i = begin_index; i <= end_index; i++) {
				if(((1 << i) & cost_bit) == 0) {
					is_all = false;
					break;
				}
			}
			if(is_all == true) {
				result += StrTable.format(StrTable.MAIN_ID.BATTLE, 0, 111, begin_index, end_index);
			} else {
				for(int i = begin_index; i <= end_index; i++) {
					if(((1 << i) & cost_bit) != 0) {
						if(result != string.Empty) {
							result += StrTable.getString(StrTable.MAIN_ID.BATTLE, 0, 1);
						}
						result += StrTable.format(StrTable.MAIN_ID.BATTLE, 0, 110, i);
					}
				}
			}
		}

		return result;
	}

	// スキル種類変更
	protected string getSkillKindMsg(int skill_kind) {
		// Same pattern as getParamMsg, over bits 0 to 7 and COMMON 1002.
		if (skill_kind == 0)
			return string.Empty;

		const int	kind_end_index	= 8;
		string		result			= string.Empty;
		for (int i = 0; i < kind_end_index; i++) {
			if (((1 << i) & skill_kind) != 0) {
				if (result != string.Empty) {
					result += StrTable.getString (StrTable.MAIN_ID.BATTLE, 0, 1);
				}
				result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1002, i);
			}
		}
		return result;
	}

	// スキルロールタイプ強化(付与の場合)
	protected string getSkillRoleKindBuffMsg(SKILL_ROLE_KIND_BUFF[] buffs) {
		// Takes enum values, not bits. Only the first element is compared with the sizeof
		// sentinel; if it matches, the single all string 100 replaces the list.
		if (buffs == null)
			return string.Empty;
		if (buffs.Length <= 0)
			return string.Empty;

		string		result	= string.Empty;
		bool		is_all	= (buffs [0] == SKILL_ROLE_KIND_BUFF.sizeof_SKILL_ROLE_KIND_BUFF) ? true : false;
		if (!is_all) {
			for (int i = 0; i < buffs.Length; i++) {
				if (result != string.Empty) {
					result += StrTable.getString (StrTable.MAIN_ID.BATTLE, 0, 1);
				}
				result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1003, (int)buffs[i]);
			}
		} else {
			result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1003, 100);
		}

		return result;
	}

	// スキルロールタイプ弱化(付与の場合)
	protected string getSkillRoleKindDebuffMsg(SKILL_ROLE_KIND_DEBUFF[] buffs) {
		// Mirrors the buff version using COMMON 1004.
		if (buffs == null)
			return string.Empty;
		if (buffs.Length <= 0)
			return string.Empty;

		string		result	= string.Empty;
		bool		is_all	= (buffs [0] == SKILL_ROLE_KIND_DEBUFF.sizeof_SKILL_ROLE_KIND_DEBUFF) ? true : false;
		if (!is_all) {
			for (int i = 0; i < buffs.Length; i++) {
				if (result != string.Empty) {
					result += StrTable.getString (StrTable.MAIN_ID.BATTLE, 0, 1);
				}
				result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1004, (int)buffs[i]);
			}
		} else {
			result += StrTable.getString (StrTable.MAIN_ID.COMMON, 1004, 100);
		}

		return result;
	}

	/// <summary>
	/// A no-op when m_extend_direction is null.
	/// </summary>
	protected void showUI(bool is_show) {
		if (m_extend_direction != null) {
			m_extend_direction.showUI (is_show);
		}
	}

	protected void inoutUI(bool is_in) {
		// CostSet is always moved; the extended direction's UI moves only when it exists.
		ui.battle.CostSet.instance.inout (is_in);
		if (m_extend_direction != null) {
			m_extend_direction.inoutUI (is_in);
		}
	}

	/// <summary>
	/// Only the chat, speed and auto pieces move, and nothing happens without an extended
	/// direction.
	/// </summary>
	protected void fastInOutUI(bool is_in) {
		if (m_extend_direction != null) {
			m_extend_direction.inoutChatUI (is_in);
			m_extend_direction.inoutSpeedUI (is_in);
			m_extend_direction.inoutAutoUI (is_in);
		}
	}

	// 手札表示切替
	protected void showHandSet(bool is_show) {
		ui.battle.HandSlotSet hand_set = ui.battle.HandSlotSet.instance;
		hand_set.setMode (is_show ? ui.battle.HandSlotSet.MODE.SHOW : ui.battle.HandSlotSet.MODE.HIDE);
	}

	// コンティニューウィンドウを開く
	protected void openContinue() {
		// Without a continue window nothing happens. The retire and pause windows are closed first
		// so they are not left open with it, and the timer is set before Open.
		if (ui.cmn.CmnWindowContinue.instance == null) {
			return;
		}

		// リタイア・ポーズウィンドウが開いていれば閉じる
		if (ui.cmn.CmnWindowRetire.instance != null && ui.cmn.CmnWindowRetire.instance.isOpen) {
			ui.cmn.CmnWindowRetire.instance.Close ();
		}
		if (ui.cmn.CmnWindowPause.instance != null && ui.cmn.CmnWindowPause.instance.isOpen) {
			ui.cmn.CmnWindowPause.instance.Close ();
		}

		ui.cmn.CmnWindowContinue.instance.setTimer ();
		ui.cmn.CmnWindowContinue.instance.Open ();
	}

	// コンティニューウィンドウを閉じる
	protected void closeContinue() {
		// The window closes only if it is open, but the timer and wait info are hidden and NORMAL
		// popups cleared in every case.
		if (ui.cmn.CmnWindowContinue.instance == null) {
			return;
		}

		if (ui.cmn.CmnWindowContinue.instance.isOpen) {
			ui.cmn.CmnWindowContinue.instance.Close ();
		}
		ui.cmn.CmnWindowContinue.instance.timerInOut (false);
		ui.cmn.CmnWindowContinue.instance.waitinfoInOut (false);
		PopupUIMgr.instance.clear (PopupUIMgr.KIND.NORMAL);
	}

	// リザルトコマンドが存在するか
	protected bool isExistResCmd(BATTLE5_RESULT_CMD res_cmd) {
		// True when any group in m_rescmdgrp_list contains the command; a null list gives false.
		if (m_rescmdgrp_list == null) {
			return false;
		}

		for (int i = 0, count = m_rescmdgrp_list.Count; i < count; i++) {
			battle.ResultCmdGroup rescmdgrp = m_rescmdgrp_list [i];
			if (rescmdgrp.isExistResCmd (res_cmd)) {
				return true;
			}
		}
		return false;
	}

	// カードドロー演出
	protected void popActionDirectCardDeck(BATTLE5_MEMBER_TYPE member_type, int shuffle, ref Scriptor scriptor, ref bool is_direct) {
		// Runs only for a player member type that has a hand slot marked as the draw target. If
		// loading the script fails, the method returns with is_direct unchanged.
		if (battle.BattleDefs.isPlayerMemberType (member_type) && ui.battle.HandSlotSet.instance.getHandSlotFromDrawTarget () != null) {
			if (!loadScriptor (out scriptor, DIRECT_DRAWMGR_FILE_PATH, null)) {
				return;
			}
			// The script's Draw signal calls notifySignalDraw, and the shuffle value reaches the
			// script as a variable.
			scriptor.AddSignalFunc ("Draw", notifySignalDraw);
			scriptor.setValue (DIRECT_SHUFFLE_VALUE_NAME, new ScriptorVariableInt (shuffle));
			m_direct_list.Add (scriptor);
			scriptor.start (false, cbActionDirectEnd);
			is_direct = true;
		}
	}

	// カードプレイ演出
	protected virtual void popActionDirectCardPlay(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int card_id, int card_param, ref Scriptor scriptor) {
		battle.MemberData member_data = battle.BattleParamMgr.instance.getMemberData (member_type);
		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (member_type);

		// Play-log replay case: a player member replaying its log on its first play of the turn,
		// with the first result group named battle5_api_cpu_card_play. The method always returns
		// here with scriptor set to null.
		if (battle.BattleDefs.isPlayerMemberType (member_type) && member_data != null && member_data.arthur != null
			&& member_data.arthur.playlog.isPlayPlayLog () && member_data.arthur.playlog.isTurnFirstPlay ()
			&& m_rescmdgrp_list.Count > 0 && string.Compare (m_rescmdgrp_list [0].name, "battle5_api_cpu_card_play") == 0) {
			// When no CARD_PLAY or SPHR_PLAY result exists, the played flag and hand selection are
			// cleared and the hand is redrawn.
			if (m_rescmdgrp_list.Count <= 0 || (!isExistResCmd (BATTLE5_RESULT_CMD.CARD_PLAY) && !isExistResCmd (BATTLE5_RESULT_CMD.SPHR_PLAY))) {
				Dbg.LogBattle ("CARD_PLAY : PLAYLOG : member_type = " + member_type.ToString (), false);
				panel.setCardPlayedFlag (false);
				member_data.arthur.hands_data.is_selected = false;
				ui.battle.HandSlotSet.instance.updateHandSelect ();
			}
			scriptor = null;
			return;
		}

		// After the hand is reset, PLAN becomes PLAN_SHOW and PLAY becomes PLAY_SHOW; any other
		// state is kept.
		if (member_data != null && member_data.arthur != null) {
			switch (member_data.arthur.hands_data.play_state) {
			case battle.HAND_PLAY_STATE.PLAN:
				panel.resetHand ();
				member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAN_SHOW;
				break;
			case battle.HAND_PLAY_STATE.PLAY:
				panel.resetHand ();
				member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
				break;
			}
		}

		scriptor = panel.setHand (card_type, sphr_slot, card_id, card_param, false, true);
		if (scriptor == null) {
			return;
		}

		// Outside USER_PHASE_INPUTEND the hand is still shown, but the caller receives null and
		// nothing is started.
		if (m_step != BattleDirectionBase.STEP.USER_PHASE_INPUTEND) {
			scriptor = null;
			return;
		}

		// The effect is also not started when the current results already contain a card or sphere
		// play.
		if (m_rescmdgrp_list.Count > 0 && (isExistResCmd (BATTLE5_RESULT_CMD.CARD_PLAY) || isExistResCmd (BATTLE5_RESULT_CMD.SPHR_PLAY))) {
			scriptor = null;
			return;
		}

		Dbg.LogBattle ("CARD_PLAY : member_type = " + member_type.ToString (), false);
		if (battle.BattleDefs.isPlayerMemberType (member_type)) {
			// Only player members notify the manager; every started play goes into m_direct_list.
			BattleDirectionMgr.instance.notifyCardPlayDirection ();
		}
		m_direct_list.Add (scriptor);
		scriptor.start (false, cbActionDirectEnd);
	}

	// カードプレイ予定演出
	protected virtual void popActionDirectCardPlayPlan(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int card_id, int card_param) {
		// Self members are skipped. For others the same state change happens and the hand is
		// shown, but the scriptor from setHand is discarded and never started.
		if (battle.BattleDefs.isSelfMemberType (member_type)) {
			return;
		}

		battle.MemberData member_data = battle.BattleParamMgr.instance.getMemberData (member_type);
		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (member_type);
		if (member_data != null && member_data.arthur != null) {
			switch (member_data.arthur.hands_data.play_state) {
			case battle.HAND_PLAY_STATE.PLAN:
				panel.resetHand ();
				member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAN_SHOW;
				break;
			case battle.HAND_PLAY_STATE.PLAY:
				panel.resetHand ();
				member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
				break;
			}
		}
		panel.setHand (card_type, sphr_slot, card_id, card_param, false, true);
	}

	// カードパス演出
	protected virtual void popActionDirectCardPass(BATTLE5_MEMBER_TYPE member_type, ref Scriptor scriptor) {
		battle.MemberData member_data = battle.BattleParamMgr.instance.getMemberData (member_type);
		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (member_type);

		if (member_data != null && member_data.arthur != null) {
			Debug.Log (member_data.arthur.hands_data.play_state);
			// A cancelled selection goes back to PLAN and returns without showing a pass.
			if (member_data.arthur.hands_data.play_state == battle.HAND_PLAY_STATE.SELECT_CANCEL) {
				member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAN;
				return;
			}
			member_data.arthur.hands_data.play_state = battle.HAND_PLAY_STATE.PLAY_SHOW;
		}

		// Runs even when member data is missing, since only the state update above needs it.
		panel.pass ();
		Debug.Log (m_step);

		if (m_step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND) {
			if (battle.BattleDefs.isPlayerMemberType (member_type)) {
				BattleDirectionMgr.instance.notifyCardPlayDirection ();
			}
			// The card_pass dummy scriptor gives the pass an entry in m_direct_list. Outside
			// USER_PHASE_INPUTEND the scriptor ref is left untouched.
			createDummyScriptor (out scriptor, "card_pass");
			m_direct_list.Add (scriptor);
			scriptor.start (false, cbActionDirectEnd);
		}
	}

	protected virtual void popActionChaliceSphrReserve(BATTLE5_MEMBER_TYPE member_type, BATTLE5_SPHR_SLOT sphr_slot) {
		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (member_type);
		ui.battle.SphrSelectWindow.instance.setReservedSphr (panel, sphr_slot);
	}

	protected virtual void popActionChaliceSphrSkill(BATTLE5_MEMBER_TYPE member_type) {
		ui.battle.SphrSelectWindow.instance.notifySphrSkill (member_type);
	}

	// コンティニュー演出
	protected virtual void popActionDirectContinue(BATTLE5_MEMBER_TYPE member_type, ref Scriptor scriptor, ref bool is_direct) {
		// The continue window is closed first. A null panel or a null scriptor returns with
		// is_direct unchanged.
		ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.instance.getArthurPanel (member_type);
		closeContinue ();

		scriptor = (panel != null) ? panel.directExecContinue () : null;
		if (scriptor == null) {
			return;
		}
		m_direct_list.Add (scriptor);
		scriptor.start (false, cbActionDirectEnd);
		is_direct = true;
	}

	public partial class SkillDirection {
		// スキル使用者
		public BATTLE5_MEMBER_TYPE member_type;
		public BATTLE5_MEMBER_TYPE tgt_member_type;

		// スキルデータ
		public SkillCsvData skill_csvdata;
		public SkillRoleCsvData role_csvdata;

		// ターゲット
		public SKILL_TARGET tgt;
		/// <summary>
		/// Holds at most one entry per (res_cmd, role_idx) pair, as addTarget keeps it.
		/// </summary>
		public List<Target> target_list = new List<Target>();
		// パッシブスキル
		public bool is_passive;
		// 覚醒スキル
		public bool is_burst;
		// カードを引くフラグ
		public bool is_card_buff;

		// ヒットフラグ
		public bool is_play_hit_fx;
		// 攻撃ヒットフラグ
		public bool[] is_play_damage_voices;

		public SkillDirection() {
			// The size comes from the PvP or normal member maximum at construction; clear resets
			// the values but keeps the length.
			is_play_damage_voices = new bool[battle.BattleDefs.isPvPMode()? battle.BattleDefs.BATTLE_PVP_MEMBER_MAX : battle.BattleDefs.BATTLE_MEMBER_MAX];
		}

		// 初期化
		public void initialize(BATTLE5_MEMBER_TYPE use_member_type, BATTLE5_MEMBER_TYPE tgt_member_type, int skill_id, int role_id, SKILL_TARGET tgt, bool is_passive, bool is_burst, bool is_card_buff) {
			// Clears the old state, then fills it. Enemy skill tables are used only for enemies
			// outside PvP, so PvP enemies read player tables. A failed lookup leaves null and
			// makes isValid false.
			Dbg.LogBattle ("【ログ】スキル演出情報初期化: " + use_member_type + "->" + tgt_member_type + " skill_id=" + skill_id + " role_id=" + role_id + " " + tgt + " is_passive=" + is_passive + " is_burst=" + is_burst + " is_card_buff=" + is_card_buff, true);

			clear ();

			member_type = use_member_type;
			this.tgt_member_type = tgt_member_type;

			// スキルデータ取得
			if (battle.BattleDefs.isEnemyMember (use_member_type) && !battle.BattleDefs.isPvPMode ()) {
				skill_csvdata = SkillDataContainer.instance.getEnemySkillCsvData (skill_id);
				role_csvdata = SkillDataContainer.instance.getEnemySkillRoleCsvData (role_id);
			} else {
				skill_csvdata = SkillDataContainer.instance.getPlayerSkillCsvData (skill_id);
				role_csvdata = SkillDataContainer.instance.getPlayerSkillRoleCsvData (role_id);
			}

			this.tgt = tgt;
			// パッシブスキル
			this.is_passive = is_passive;
			// 覚醒スキル
			this.is_burst = is_burst;
			// カードを引くフラグ
			this.is_card_buff = is_card_buff;
		}

		public void clear() {
			member_type = BATTLE5_MEMBER_TYPE.NONE;
			tgt_member_type = BATTLE5_MEMBER_TYPE.NONE;
			skill_csvdata = null;
			role_csvdata = null;
			// SELF is the default target after clear.
			tgt = SKILL_TARGET.SELF;
			target_list.Clear();
			is_passive = false;
			is_burst = false;
			is_card_buff = false;
			is_play_hit_fx = false;

			for (int i = 0; i < is_play_damage_voices.Length; i++) {
				is_play_damage_voices [i] = false;
			}
		}

		public bool isValid() {
			return (skill_csvdata != null && role_csvdata != null)? true : false;
		}

		// ターゲット追加
		public void addTarget(BATTLE5_RESULT_CMD res_cmd, int role_idx, BATTLE5_MEMBER_TYPE tgt_member_type) {
			// Finds or creates the entry for the pair. cnt counts every call, and member_cnt
			// counts per member-type index; for example hits on members A and B give cnt 2 and 1
			// in each slot.
			var	target = getTarget (res_cmd, role_idx);

			if (target == null) {
				target = new Target ();
				target.res_cmd = res_cmd;
				target.role_idx = role_idx;
				target.cnt = 0;
				for (int i = 0; i < target.member_cnt.Length; i++) {
					target.member_cnt [i] = 0;
				}
				target_list.Add (target);
			}

			target.cnt++;
			// The member type's int value is the index, so it must be below member_cnt's length.
			target.member_cnt [(int)tgt_member_type]++;
		}

		// ターゲット取得
		public Target getTarget(BATTLE5_RESULT_CMD res_cmd, int role_idx) {
			// Linear search returning the first match, or null if the pair was never added.
			for (int i = 0; i < target_list.Count; i++) {
				var	target = target_list [i];

				if (target.res_cmd == res_cmd && target.role_idx == role_idx) {
					return target;
				}
			}
			return null;
		}

		// メッセージ表示判定
		public bool judgeDispMsg(BATTLE5_RESULT_CMD res_cmd, int role_idx) {
			// Invalid data gives false, and single-target roles always give true. An all-target
			// role gives true only when its entry exists and has at most one hit, so three hits
			// give false.
			if (!isValid ()) {
				return false;
			}

			// 全体攻撃
			if (isAllTarget (role_idx)) {
				// ターゲットが一体の場合,メッセージ出力
				var	target = getTarget (res_cmd, role_idx);

				if (target != null && target.cnt <= 1) {
					return true;
				}
			}
			// 単体
			else {
				return true;
			}
			return false;
		}

		// ヒットFXが再生されるかの判定
		public bool judgePlayHitFx() {
			// Counts entries per (res_cmd, role_idx) pair, not members, so one pair hitting three
			// members still counts as one.
			if (!isValid ()) {
				return false;
			}

			// ターゲットが一体、またはヒットフラグが立っている場合に再生
			return (target_list.Count == 1 || is_play_hit_fx)? true : false;
		}
	}
}
