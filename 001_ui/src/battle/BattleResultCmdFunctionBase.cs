/*
 * Queues battle result commands that arrive as strings, applies each one to the battle state held
 * by BattleParamMgr and related singletons, and passes the applied commands to BattleDirectionMgr
 * for playback. add() parses the strings into named groups and appends them to a queue, or runs a
 * direct batch at once without queueing it. Each update() call either waits, closes an emptied
 * head group, or opens the next group, and then runs one segment of the head group through _exec,
 * which stops at single or partition commands. A segment sent for normal playback sets
 * m_wait_direction, so the queue stalls until notifyDirectionEnd; notifyRoomComeback stalls it the
 * same way until execComeback. Subclasses hook in through the virtual start, end, direction-end,
 * wait and command handlers.
 */
namespace battle
{
	using System.Collections.Generic;
	using ui.battle;

	public class BattleResultCmdFunctionBase
	{
		/// <summary>
		/// Set when _exec hands a segment to BattleDirectionMgr for normal playback;
		/// notifyDirectionEnd and execComeback clear it, and isWait reads it to stall update.
		/// </summary>
		protected bool m_wait_direction;
		/// <summary>
		/// When true, a pending direction blocks update only if the head group forces waiting;
		/// within this class it is only ever reset to false.
		/// </summary>
		protected bool m_ignore_wait_direction;
		/// <summary>
		/// Set by notifyRoomComeback; while true, isWait returns true whatever the other flags are,
		/// and execPreComeback and execComeback act only in this state.
		/// </summary>
		protected bool m_wait_comeback;
		/// <summary>
		/// Pending groups in arrival order; index 0 is the group being played, and add appends to
		/// or merges into the last entry.
		/// </summary>
		protected List<ResultCmdGroup> m_res_cmd_grp_list = new List<ResultCmdGroup>();
		/// <summary>
		/// Name of the head group once it has been started; an empty value means no group is open,
		/// which is how update chooses between starting a group and finishing one.
		/// </summary>
		protected string m_res_cmd_grp_name = string.Empty;
		/// <summary>
		/// Receives the name of the group most recently finished; nothing in this class reads it
		/// back.
		/// </summary>
		protected string m_last_res_cmd_grp_name = string.Empty;

		/// <summary>
		/// Reset to true by initialize, clear and each group end; DisableCanDoNextPhase sets it
		/// false only when the web mode is enabled for the current battle mode.
		/// </summary>
		private bool canDoNextPhase = true;

		public BattleResultCmdFunctionBase()
		{
		}

		/// <summary>
		/// Performs the same full reset as clear, but is virtual for subclasses and reports success
		/// by returning true.
		/// </summary>
		public virtual bool initialize()
		{
			this.m_res_cmd_grp_list.Clear();
			this.m_res_cmd_grp_name = string.Empty;
			this.m_last_res_cmd_grp_name = string.Empty;
			this.m_wait_direction = false;
			this.m_ignore_wait_direction = false;
			this.m_wait_comeback = false;
			this.canDoNextPhase = true;

			return true;
		}

		public virtual void release()
		{
		}

		/// <summary>
		/// Drops every queued group without applying its commands and resets all flags, including a
		/// pending comeback wait.
		/// </summary>
		public void clear()
		{
			this.m_res_cmd_grp_list.Clear();
			this.m_res_cmd_grp_name = string.Empty;
			this.m_last_res_cmd_grp_name = string.Empty;
			this.m_wait_direction = false;
			this.m_ignore_wait_direction = false;
			this.m_wait_comeback = false;
			this.canDoNextPhase = true;
		}

		/// <summary>
		/// Advances the queue by at most one group boundary on each side plus one segment per call:
		/// finish the emptied head group, start the next one, then execute one segment of it.
		/// </summary>
		public virtual void update()
		{
			// While a direction or comeback wait is pending, the queue does not move at all.
			if (this.isWait())
			{
				return;
			}
			// A non-empty group name means the head group was started on an earlier call, so once
			// all its commands have been consumed it is finished here.
			if (this.m_res_cmd_grp_list.Count > 0 && !string.IsNullOrEmpty(this.m_res_cmd_grp_name))
			{
				ResultCmdGroup resCmdGrp = this.m_res_cmd_grp_list[0];

				if (resCmdGrp.isEmpty())
				{
					// Forced-wait groups raised a screen wall when they started; the same
					// self-only condition is tested again here before the wall is cleared.
					if (resCmdGrp.is_force_wait_direction)
					{
						if (!resCmdGrp.is_self_only || resCmdGrp.is_self)
						{
							TSingleton<ScreenEffectMgr>.Inst.clearWall();
						}
					}
					// The end hook runs while the finished group is still at index 0, and only
					// then is the group removed.
					this.execResultCmdGrpEnd();
					this.m_res_cmd_grp_list.RemoveAt(0);
					// Checked again because the end hook is virtual and can change the wait state
					// before the next group is started.
					if (this.isWait())
					{
						return;
					}
				}
			}
			// Opens the next group when none is open, which can happen in the same call that just
			// finished the previous one.
			if (this.m_res_cmd_grp_list.Count > 0 && string.IsNullOrEmpty(this.m_res_cmd_grp_name))
			{
				ResultCmdGroup resCmdGrp = this.m_res_cmd_grp_list[0];

				if (resCmdGrp.is_force_wait_direction)
				{
					if (!resCmdGrp.is_self_only || resCmdGrp.is_self)
					{
						// A wall goes up for forced-wait groups unless the group is self-only and
						// was not marked as belonging to the player.
						TSingleton<ScreenEffectMgr>.Inst.wall();
					}
				}
				// Records the head group's name, which marks it as open for later calls.
				this.execResultCmdGrpStart();
				if (this.isWait())
				{
					return;
				}
			}
			// Runs one segment of the head group for normal playback; with an empty queue exec
			// returns at once.
			this.exec();
		}

		/// <summary>
		/// Queues parsed commands for timed playback, or, when is_direct is true, applies and sends
		/// them right away as immediate notifications without touching the queue.
		/// </summary>
		public void add(string name, string[] resCmdStrAry, bool is_direct, bool is_force_wait_direction, bool is_self_only)
		{
			ResultCmdGroup dstResCmdGrp = null;

			if (!is_direct)
			{
				// Only the last queued group is a candidate for merging; an empty queue means a
				// new group is always created.
				ResultCmdGroup srcResCmdGrp = (this.m_res_cmd_grp_list.Count > 0) ? this.m_res_cmd_grp_list[this.m_res_cmd_grp_list.Count - 1] : null;
				if (srcResCmdGrp != null)
				{
					// The new commands extend the last group only when that group is a combo group
					// and its name compares equal to the given name.
					if (srcResCmdGrp.isCombo() && srcResCmdGrp.name.CompareTo(name) == 0)
					{
						dstResCmdGrp = srcResCmdGrp;
					}
				}
				if (dstResCmdGrp == null)
				{
					dstResCmdGrp = new ResultCmdGroup();
					dstResCmdGrp.name = name;
					dstResCmdGrp.res_cmd_list.Clear();
					this.m_res_cmd_grp_list.Add(dstResCmdGrp);
				}
				// On a merged group these flags are overwritten by the latest call's values, not
				// combined with earlier ones.
				dstResCmdGrp.is_force_wait_direction = is_force_wait_direction;
				dstResCmdGrp.is_self_only = is_self_only;
				if (resCmdStrAry != null)
				{
					for (int i = 0; i < resCmdStrAry.Length; ++i)
					{
						// Strings that fail to parse are skipped, so a call with no valid strings
						// can still leave an empty group in the queue.
						ResultCmd srcResCmd = this.convResCmdStr2ResCmd(resCmdStrAry[i]);
						if (srcResCmd == null)
						{
							continue;
						}
						dstResCmdGrp.res_cmd_list.Add(srcResCmd);
					}
				}
				// For self-only groups, the first command accepted by isResultCmdGroup decides
				// ownership; its first argument is read as a member type, and a player member type
				// marks the group as the player's. Example: with commands [A, B, C] where only B
				// qualifies, the loop stops at index 1 and B's args[0] is checked.
				if (dstResCmdGrp.is_self_only && dstResCmdGrp.res_cmd_list.Count > 0)
				{
					ResultCmd resCmd = null;
					// The loop ends either on a match, keeping resCmd, or after the last index,
					// leaving resCmd null so is_self keeps its previous value.
					for (int i = 0; true; ++i)
					{
						resCmd = dstResCmdGrp.res_cmd_list[i];
						if (BattleDefs.isResultCmdGroup(resCmd.cmd))
						{
							break;
						}
						resCmd = null;
						if (i + 1 >= dstResCmdGrp.res_cmd_list.Count)
						{
							break;
						}
					}
					if (resCmd != null)
					{
						// This assumes the matching command has at least one argument.
						BATTLE5_MEMBER_TYPE memberType = (BATTLE5_MEMBER_TYPE)resCmd.args[0];
						if (BattleDefs.isPlayerMemberType(memberType))
						{
							dstResCmdGrp.is_self = true;
						}
					}
				}
			}
			else
			{
				// The direct group is never queued, so the force-wait and self-only arguments have
				// no effect on this path.
				dstResCmdGrp = new ResultCmdGroup();
				dstResCmdGrp.name = name;
				dstResCmdGrp.res_cmd_list.Clear();
				if (resCmdStrAry != null)
				{
					for (int i = 0; i < resCmdStrAry.Length; ++i)
					{
						ResultCmd srcResCmd = this.convResCmdStr2ResCmd(resCmdStrAry[i]);
						if (srcResCmd == null)
						{
							continue;
						}
						dstResCmdGrp.res_cmd_list.Add(srcResCmd);
					}
				}
				// Each _exec call consumes one segment and sends it as an immediate notification;
				// the loop repeats until every command has been consumed.
				while (!dstResCmdGrp.isEmpty())
				{
					this._exec(dstResCmdGrp, true, true);
				}
			}
		}

		/// <summary>
		/// Returns true whenever any group is queued, whether or not it has been started; a null
		/// list reads as false.
		/// </summary>
		public bool isDirect()
		{
			if (this.m_res_cmd_grp_list == null)
			{
				return false;
			}
			return this.m_res_cmd_grp_list.Count > 0;
		}

		/// <summary>
		/// Only the head group is searched, so commands in later queued groups are not found.
		/// </summary>
		public bool isExistResCmd(BATTLE5_RESULT_CMD result_cmd)
		{
			if (this.m_res_cmd_grp_list.Count <= 0)
			{
				return false;
			}
			ResultCmdGroup res_cmd_grp = this.m_res_cmd_grp_list[0];
			return res_cmd_grp.isExistResCmd(result_cmd);
		}

		/// <summary>
		/// Clears the wait set by _exec before calling the hook, so the next update resumes the
		/// queue.
		/// </summary>
		public void notifyDirectionEnd()
		{
			this.m_wait_direction = false;
			this.execDirectionEnd();
		}

		/// <summary>
		/// Discards all queued work and stalls update until execComeback clears the flag; add does
		/// not check this flag, so groups added in the meantime stay queued.
		/// </summary>
		public void notifyRoomComeback()
		{
			this.clear();
			this.m_wait_comeback = true;
		}

		/// <summary>
		/// Turns one result string into a command id plus numeric arguments, returning null for an
		/// empty string, an empty or null token list, or a first token that is negative or
		/// unparseable (the parse default of -1 counts as a failure).
		/// </summary>
		protected ResultCmd convResCmdStr2ResCmd(string result_string)
		{
			if (string.IsNullOrEmpty(result_string))
			{
				return null;
			}
			string[] result_string_ary = BattlePlugin.ConvertResultString2CommandList(result_string);

			if (result_string_ary == null)
			{
				return null;
			}
			if (result_string_ary.Length <= 0)
			{
				return null;
			}
			long pcmd = Global.parseLong(result_string_ary[0], -1);
			if (pcmd < 0)
			{
				return null;
			}
			ResultCmd res_cmd = new ResultCmd();
			res_cmd.cmd = (BATTLE5_RESULT_CMD)pcmd;
			// The argument array is one shorter than the token list. Example: tokens ["7","2","9"]
			// give command 7 and a two-element argument array.
			res_cmd.args = new long[result_string_ary.Length - 1];
			for (int i = 0; i < res_cmd.Length; ++i)
			{
				// An unparseable argument token becomes 0; this does not reject the command.
				res_cmd.args[i] = Global.parseLong(result_string_ary[i + 1], (long)0);
			}

			return res_cmd;
		}

		/// <summary>
		/// Consumes commands from the front of res_cmd_grp up to a segment boundary. Non-debug
		/// commands are applied at once and copied into a separate segment group, while debug
		/// commands are removed without being applied or copied. The segment ends after a single
		/// command or just before a partition command.
		/// </summary>
		protected void _exec(ResultCmdGroup res_cmd_grp, bool is_direct, bool is_num)
		{
			if (res_cmd_grp == null)
			{
				return;
			}

			// The segment group carries the source group's name, so the direction side sees the
			// same name.
			ResultCmdGroup res_cmd_grp_direct = new ResultCmdGroup();
			BATTLE5_RESULT_CMD combo_cmd = BATTLE5_RESULT_CMD.ERR;
			bool combo_flag = false;

			res_cmd_grp_direct.name = res_cmd_grp.name;

			while (!res_cmd_grp.isEmpty())
			{
				ResultCmd cmd = res_cmd_grp.res_cmd_list[0];
				bool is_bypass = false;

				// Removal happens before the command is applied, so the source group shrinks even
				// when the command is a debug one.
				res_cmd_grp.res_cmd_list.RemoveAt(0);
				if (!BattleDefs.isResultCmdDebug(cmd.cmd))
				{
					this.execResultCmd(cmd);
					res_cmd_grp_direct.res_cmd_list.Add(cmd);

					// combo_cmd tracks the id of the latest combo command seen in this call.
					if (cmd.isCombo())
					{
						combo_flag = true;
						combo_cmd = cmd.cmd;
					}
					// After a combo command, a following command with the same id skips both stop
					// checks, so a run of identical combo commands stays in one segment. Example:
					// [C, C, P], where both C are the same combo and P is a partition; after the
					// first C the next is C, so it is bypassed; after the second C the next is P,
					// so the segment ends as [C, C].
					if (combo_flag && res_cmd_grp.res_cmd_list.Count > 0)
					{
						ResultCmd next_cmd = res_cmd_grp.res_cmd_list[0];
						if (next_cmd.cmd == combo_cmd)
						{
							is_bypass = true;
						}
					}
				}
				// Debug commands never set is_bypass, so the stop rules still apply after them.
				if (!is_bypass)
				{
					if (BattleDefs.isResultCmdSingle(cmd.cmd))
					{
						break;
					}
					else if (!res_cmd_grp.isEmpty())
					{
						ResultCmd next_cmd = res_cmd_grp.res_cmd_list[0];
						if (BattleDefs.isResultCmdPartition(next_cmd.cmd))
						{
							break;
						}
					}
				}
			}
			// With is_direct false the commands only change state and nothing is sent. With is_num
			// true the segment is sent as an immediate notification with no wait. Otherwise it is
			// sent for normal playback, followed by an end notification, and update waits.
			if (is_direct)
			{
				// An empty segment, for example one made only of debug commands, sends nothing and
				// sets no wait.
				if (!res_cmd_grp_direct.isEmpty())
				{
					if (is_num)
					{
						TSingleton<BattleDirectionMgr>.Inst.notifyResultCmdImmediate(res_cmd_grp_direct);
					}
					else
					{
						// The flag is set before the notifications and stays set until
						// notifyDirectionEnd or execComeback clears it.
						this.m_wait_direction = true;
						TSingleton<BattleDirectionMgr>.Inst.notifyResultCmd(res_cmd_grp_direct);
						TSingleton<BattleDirectionMgr>.Inst.notifyResultCmdEnd();
					}
				}
			}
		}

		/// <summary>
		/// Plays one segment of the head group with a direction wait; the group stays in the queue
		/// until update finds it empty.
		/// </summary>
		protected void exec()
		{
			if (this.m_res_cmd_grp_list.Count <= 0)
			{
				return;
			}

			ResultCmdGroup res_cmd_grp = this.m_res_cmd_grp_list[0];

			this._exec(res_cmd_grp, true, false);
		}

		/// <summary>
		/// Pulls the commands with the given id out of the head group and drains them through
		/// _exec. The is_num argument is passed as _exec's is_direct, and is_num there is always
		/// true, so false applies the commands to state only, while true also sends each segment as
		/// an immediate notification.
		/// </summary>
		protected void execExtract(BATTLE5_RESULT_CMD resCmdID, bool is_delete = false, bool is_num = false)
		{
			if (this.m_res_cmd_grp_list.Count <= 0)
			{
				return;
			}

			ResultCmdGroup res_cmd_grp = this.m_res_cmd_grp_list[0];
			// Whether the extracted commands are also removed from the head group depends on
			// is_delete.
			List<ResultCmd> list = res_cmd_grp.extract(resCmdID, is_delete);
			ResultCmdGroup extract_group = new ResultCmdGroup();

			extract_group.res_cmd_list = list;
			// The temporary group has no name, and the loop ends only when every extracted command
			// has been consumed.
			while (!extract_group.isEmpty())
			{
				this._exec(extract_group, is_num, true);
			}
		}

		/// <summary>
		/// Finds the first queued group whose name compares equal, at any position, and drains all
		/// of it through _exec with the same argument mapping as execExtract.
		/// </summary>
		protected void execExtractGroup(string name, bool is_delete, bool is_num)
		{
			if (this.m_res_cmd_grp_list.Count <= 0)
			{
				return;
			}

			ResultCmdGroup result_group = null;

			for (int i = 0; i < this.m_res_cmd_grp_list.Count; ++i)
			{
				if (string.Compare(this.m_res_cmd_grp_list[i].name, name) == 0)
				{
					result_group = this.m_res_cmd_grp_list[i];
					// Removing the group takes it out of the queue before it is drained, so update
					// never sees it; without removal the drained, now empty group stays queued.
					if (is_delete)
					{
						this.m_res_cmd_grp_list.RemoveAt(i);
					}
					break;
				}
			}
			if (result_group == null)
			{
				return;
			}
			// Draining empties the group itself, so a group left in the queue will be found empty
			// by a later update.
			while (!result_group.isEmpty())
			{
				this._exec(result_group, is_num, true);
			}
		}

		/// <summary>
		/// Comeback always blocks. Otherwise a pending direction blocks unless the ignore flag is
		/// set and the head group does not force waiting. Example: wait_direction true, ignore true
		/// and no forced head gives no wait; the same with a forced head gives a wait.
		/// </summary>
		protected virtual bool isWait()
		{
			if (this.m_wait_comeback)
			{
				return true;
			}

			bool is_force_wait_direction = this.m_res_cmd_grp_list.Count > 0 && this.m_res_cmd_grp_list[0].is_force_wait_direction;

			if ((is_force_wait_direction
			     || !this.m_ignore_wait_direction)
			    && this.m_wait_direction)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies one command's effect to battle state; ids not listed here fall through the
		/// switch unchanged, and member-type commands do nothing when getMemberData returns null.
		/// </summary>
		protected virtual void execResultCmd(ResultCmd res_cmd)
		{
			if (res_cmd == null)
			{
				return;
			}

			switch (res_cmd.cmd)
			{
			case BATTLE5_RESULT_CMD.TURN:
				// RESUME_TURN below writes the same two values.
				TSingleton<BattleParamMgr>.Inst.turn = res_cmd[0];
				TSingleton<BattleParamMgr>.Inst.turn_side = (BATTLE_SIDE)res_cmd[1];
				break;
			case BATTLE5_RESULT_CMD.END:
				// The raw argument goes through the virtual convBattleEndType, so subclasses can
				// remap end codes.
				TSingleton<BattleParamMgr>.Inst.setBattleEnd(this.convBattleEndType(res_cmd[0]));
				break;
			case BATTLE5_RESULT_CMD.HP:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// The argument order is member, max HP, current HP, so index 2 is written
						// to hp and index 1 to hp_max.
						md.battle_param.hp = res_cmd[2];
						md.battle_param.hp_max.param = res_cmd[1];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BASE_PARAM:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.battle_param.set(res_cmd[1], res_cmd[2], res_cmd[3], res_cmd[4], res_cmd[5], res_cmd[6], res_cmd[7], res_cmd[8], res_cmd[9]);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BATTLE_PARAM:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// Index 1 is current HP; indexes 2 to 7 and 8 to 10 go to the two battle
						// setters in order.
						md.battle_param.hp = res_cmd[1];
						md.battle_param.setBattle(res_cmd[2], res_cmd[3], res_cmd[4], res_cmd[5], res_cmd[6], res_cmd[7]);
						md.battle_param.setLimitBattle(res_cmd[8], res_cmd[9], res_cmd[10]);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.STORY_END:
				TSingleton<BattleParamMgr>.Inst.setBattleEndType(BATTLE_END_TYPE.EVENT_END);
				break;
			case BATTLE5_RESULT_CMD.CONTINUE_PHASE:
				TSingleton<BattleParamMgr>.Inst.is_continue_phase = true;
				break;
			case BATTLE5_RESULT_CMD.RIVIVE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					TSingleton<BattleParamMgr>.Inst.notifyRevive(type);
					break;
				}
			case BATTLE5_RESULT_CMD.COST:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.cost.cost = res_cmd[1];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.ENABLE_TARGET:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					bool enable = (res_cmd[1] != 0);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.enable_target = enable;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.COST_BLOCK:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.cost.block_cost = res_cmd[1];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.ESCAPE_TURN:
				{
					int param = res_cmd[0];
					// A turn value of zero or less is stored as -1. Example: 0 becomes -1, while 5
					// stays 5. LIMIT_TURN applies the same rule.
					if (param <= 0)
					{
						param = -1;
					}
					TSingleton<BattleParamMgr>.Inst.limit_turn = param;
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_DEAL:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.addHand(card_type, BATTLE5_SPHR_SLOT.NONE);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_PLAY:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						// The play is executed first, and then the played card is marked as
						// selected and given the target member decoded from index 2.
						md.arthur.hands_data.execCardPlay();
						md.arthur.hands_data.setHandSelect(true, card_type, BATTLE5_SPHR_SLOT.NONE);
						md.arthur.hands_data.setHandTarget(BattleDefs.cnvMemberType(res_cmd[2]), card_type, BATTLE5_SPHR_SLOT.NONE);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD:
				{
					BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					int card_id = res_cmd[2];
					int card_index = res_cmd[3];

					// Card, sphr, buddy and play-plan data are taken from these commands only for
					// members that isSelfMemberType rejects.
					if (!BattleDefs.isSelfMemberType(member_type))
					{
						TSingleton<BattleParamMgr>.Inst.setCardBattleData(member_type, card_type, card_id, card_index);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_WEAK:
				break;
			case BATTLE5_RESULT_CMD.CARD_UPDATE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						// Index 7 feeds both the hand power and the territory hold power; index 9
						// is passed as the passive state, and the full argument array goes to
						// setHandUpdate.
						int next_id = res_cmd[7];
						int pissive_state = res_cmd[9];
						md.arthur.hands_data.setHandUpdate(res_cmd.args, card_type, BATTLE5_SPHR_SLOT.NONE);
						md.arthur.hands_data.setHandPower(next_id, card_type, BATTLE5_SPHR_SLOT.NONE);
						md.arthur.territory_data.setHoldPower(next_id, card_type, BATTLE5_SPHR_SLOT.NONE, pissive_state);
					}
					// The end button is refreshed even when no member data is found.
					TMonoBehaviourSingleton<EndBtn>.Inst.update();
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_COST:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandCost(res_cmd[2], card_type, BATTLE5_SPHR_SLOT.NONE, res_cmd[3]);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_STATE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandState(res_cmd[2], res_cmd[3], card_type, BATTLE5_SPHR_SLOT.NONE);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR:
				{
					BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					int sphr_id = res_cmd[2];

					if (!BattleDefs.isSelfMemberType(member_type))
					{
						TSingleton<BattleParamMgr>.Inst.setSphrBattleData(member_type, sphr_slot, sphr_id);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_COUNT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandCount(res_cmd[2], BATTLE5_CARD_TYPE.NONE, sphr_slot);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_COST:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandCost(res_cmd[2], BATTLE5_CARD_TYPE.NONE, sphr_slot, 0);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_PLAY_PLAN:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					if (!BattleDefs.isSelfMemberType(type))
					{
						BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
						MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
						if (md != null && md.arthur != null)
						{
							md.arthur.hands_data.execCardPlayPlan();
							// A card type of 0 marks the plan as having no selection;
							// SPHR_PLAY_PLAN tests its slot value the same way.
							md.arthur.hands_data.setHandSelect(card_type != 0 ? true : false, card_type, BATTLE5_SPHR_SLOT.NONE);
							md.arthur.hands_data.setHandTarget(BattleDefs.cnvMemberType(res_cmd[2]), card_type, BATTLE5_SPHR_SLOT.NONE);
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_PLAY:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.execCardPlay();
						md.arthur.hands_data.setHandSelect(true, BATTLE5_CARD_TYPE.NONE, sphr_slot);
						md.arthur.hands_data.setHandTarget(BattleDefs.cnvMemberType(res_cmd[2]), BATTLE5_CARD_TYPE.NONE, sphr_slot);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_PLAY_PLAN:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					if (!BattleDefs.isSelfMemberType(type))
					{
						BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
						MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
						if (md != null && md.arthur != null)
						{
							md.arthur.hands_data.execCardPlayPlan();
							md.arthur.hands_data.setHandSelect(sphr_slot != 0 ? true : false, BATTLE5_CARD_TYPE.NONE, sphr_slot);
							md.arthur.hands_data.setHandTarget(BattleDefs.cnvMemberType(res_cmd[2]), BATTLE5_CARD_TYPE.NONE, sphr_slot);
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CARD_HAND_SLOT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_HAND_SLOT hand_index = (BATTLE5_CARD_HAND_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandSlotState(res_cmd[2], hand_index);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_UPDATE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						int next_id = res_cmd[7];
						md.arthur.hands_data.setHandUpdate(res_cmd.args, BATTLE5_CARD_TYPE.NONE, sphr_slot);
						md.arthur.hands_data.setHandPower(next_id, BATTLE5_CARD_TYPE.NONE, sphr_slot);
						md.arthur.territory_data.setHoldPower(next_id, BATTLE5_CARD_TYPE.NONE, sphr_slot, 0);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_HAND:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					// Only the first three entries are filled from arguments 1 to 3; both loops
					// run to DECK_SPHR_MAX.
					BATTLE5_SPHR_SLOT[] sphr_slot_ary = new BATTLE5_SPHR_SLOT[Const.DECK_SPHR_MAX];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					sphr_slot_ary[0] = (BATTLE5_SPHR_SLOT)res_cmd[1];
					sphr_slot_ary[1] = (BATTLE5_SPHR_SLOT)res_cmd[2];
					sphr_slot_ary[2] = (BATTLE5_SPHR_SLOT)res_cmd[3];
					if (md != null && md.arthur != null)
					{
						for (int i = 0; i < Const.DECK_SPHR_MAX; ++i)
						{
							md.arthur.hands_data.addHand(BATTLE5_CARD_TYPE.NONE, sphr_slot_ary[i]);
						}
						// After all slots are added, the hand entry for any slot whose deck sphr
						// data is not valid is cleared again.
						for (int j = 0; j < Const.DECK_SPHR_MAX; ++j)
						{
							DeckData.SphrBattleData sphr_battle_data = md.arthur.deck_data.getSphrBattleData(sphr_slot_ary[j]);
							if (!sphr_battle_data.isValid())
							{
								HandsData.HandSlot hand_slot = md.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, sphr_slot_ary[j]);
								if (hand_slot != null)
								{
									hand_slot.hand.clear();
								}
							}
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.hands_data.setHandPlayCondition((SPHR_PLAY_CONDITION)res_cmd[2], res_cmd[3] != 0 ? true : false, res_cmd[4], BATTLE5_CARD_TYPE.NONE, sphr_slot);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.HOLD_SET:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[2];
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[3];
					int player_matching_id = res_cmd[4];
					int card_index = res_cmd[5];
					int max_value = res_cmd[6];
					int pissive_state = res_cmd[7];
					int skill_id = res_cmd[8];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						md.arthur.territory_data.addHoldSet(card_type, sphr_slot, card_index, md.arthur.user_data.arthur_type, player_matching_id, pissive_state, skill_id, max_value);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.HOLD_REMAINDER:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[2];
					int turn = res_cmd[3];
					int card_index = res_cmd[4];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						md.arthur.territory_data.addHoldRemaind(card_type, sphr_slot, card_index);
						md.arthur.territory_data.setHoldTurn(turn, card_type, sphr_slot, card_index);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.HOLD_MAX:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					int max_value = res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						md.arthur.territory_data.hold_max = max_value;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CHALICE_SPHR_PLAYABLE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					// Slot values are 1-based here: slot n sets flag n-1, and NONE is skipped so
					// that no index is taken from it.
					if (md != null && md.arthur != null && sphr_slot != BATTLE5_SPHR_SLOT.NONE)
					{
						md.arthur.hands_data.is_use_grailsphr[(int)sphr_slot - 1] = true;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_BURST_SKILL_SLOT burst_skill_slot = (BATTLE5_BURST_SKILL_SLOT)res_cmd[1];
					bool enable = (res_cmd[2] != 0);
					int turn = res_cmd[3];
					int value = res_cmd[4];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						// Cost and turn are written only for the BUDDY1 buddy.
						md.arthur.hands_data.setBurstSkillGaugeCost(value, burst_skill_slot, BATTLE5_BUDDY_TYPE.BUDDY1);
						md.arthur.hands_data.setBurstSkillTurn(turn, burst_skill_slot, BATTLE5_BUDDY_TYPE.BUDDY1);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BUDDY:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_BUDDY_TYPE buddy_type = (BATTLE5_BUDDY_TYPE)res_cmd[1];
					int buddy_id = res_cmd[2];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (!BattleDefs.isSelfMemberType(type))
					{
						// After opponent buddy data changes, the member's panel is rebuilt from
						// the updated data.
						TSingleton<BattleParamMgr>.Inst.setBuddyBattleData(type, buddy_type, buddy_id, 1);
						ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Inst.getArthurPanel(type);
						if (arthur_panel != null)
						{
							arthur_panel.setArthur(md.arthur);
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BUDDY_SLOT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					// Arguments are laid out as the member, then DECK_BUDDY_MAX buddy types, then
					// BURST_SKILL_MAX flags. Example: with two buddy slots, the types are at
					// indexes 1 and 2 and the flags start at index 3.
					BATTLE5_BUDDY_TYPE[] buddy_type_ary = new BATTLE5_BUDDY_TYPE[(int)Const.DECK_BUDDY_MAX];
					bool[] sp_skill_ary = new bool[(int)Const.BURST_SKILL_MAX];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					for (int i = 0; i < buddy_type_ary.Length; ++i)
					{
						buddy_type_ary[i] = (BATTLE5_BUDDY_TYPE)res_cmd[i + 1];
					}
					for (int j = 0; j < sp_skill_ary.Length; ++j)
					{
						sp_skill_ary[j] = (res_cmd[j + 1 + buddy_type_ary.Length] != 0) ? true : false;
					}
					if (md != null && md.arthur != null)
					{
						for (int i = 0; i < buddy_type_ary.Length; ++i)
						{
							BATTLE5_BUDDY_TYPE buddy_type = buddy_type_ary[i];
							md.arthur.hands_data.addBuddy(buddy_type_ary[i]);
							// Burst skill flags are attached only to the BUDDY1 entry; other
							// buddies are just added.
							if (buddy_type == BATTLE5_BUDDY_TYPE.BUDDY1)
							{
								for (int j = 0; j < sp_skill_ary.Length; ++j)
								{
									md.arthur.hands_data.setBurstSkill(sp_skill_ary[j], BattleDefs.cnvIndex2BurstSkillSlot(j), buddy_type);
								}
							}
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.ADD_CARD_BUFF:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					int percent = res_cmd[2];
					int duration = res_cmd[3];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);

					if (md != null && md.arthur != null)
					{
						md.arthur.cardbuff_data.SetCardBuff(card_type, percent, duration);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.REWRITE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					ATTR attr_type = (ATTR)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.attr = attr_type;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SKILL:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					Enemy target = (TMonoBehaviourSingleton<EnemySet>.Inst != null) ? TMonoBehaviourSingleton<EnemySet>.Inst.getEnemyForMemberType(type) : null;
					if (target != null)
					{
						// SKILL resets the charge role to -1, while CHARGE_START below sets it
						// from index 2.
						target.status.charge.role_id = -1;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.DMG:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// DMG, HEAL and HP_CUT all take the resulting HP from index 3, not a
						// delta.
						md.battle_param.hp = res_cmd[3];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.HEAL:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.battle_param.hp = res_cmd[3];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BUFF:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_BUFFLIST_TYPE buff_group = (BATTLE5_BUFFLIST_TYPE)res_cmd[2];
					BATTLE_BUFF ident = (BATTLE_BUFF)res_cmd[3];
					int status = res_cmd[5];
					int burden = res_cmd[6];
					int turn = res_cmd[7];
					int player_matching_id = res_cmd[8];
					int skill_id = res_cmd[9];
					int skill_lv = res_cmd[10];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// The trailing array packs turn, matching id, skill id and skill level;
						// BUFF_LOST passes -1 in every position and false.
						md.setBuff(buff_group, ident, status, burden, new int[] { turn, player_matching_id, skill_id, skill_lv }, true);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.HP_CUT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.battle_param.hp = res_cmd[3];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.SKILL_REVIVE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.battle_param.hp = res_cmd[3];
						// Unlike the other HP updates, this also clears the member's game-over
						// state.
						md.is_gameover = false;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_BUFFLIST_TYPE buff_group = (BATTLE5_BUFFLIST_TYPE)res_cmd[2];
					BATTLE_BUFF ident = (BATTLE_BUFF)res_cmd[3];
					int status = res_cmd[5];
					int burden = res_cmd[6];
					int turn = res_cmd[7];
					int player_matching_id = res_cmd[8];
					int skill_id = res_cmd[9];
					int skill_lv = res_cmd[10];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.setBuff(buff_group, ident, status, burden, new int[] { turn, player_matching_id, skill_id, skill_lv }, true);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE_BUFF ident = (BATTLE_BUFF)res_cmd[1];
					int value = res_cmd[2];
					ATTR idx = (ATTR)res_cmd[3];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// The attribute becomes a single bit in the mask. Example: attribute value
						// 3 gives 1 << 3 = 8.
						md.setBuffCount(BATTLE5_BUFFLIST_TYPE.NORMAL, ident, 0, 1 << (int)idx, new int[] { -1, -1, -1, -1 }, value);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.BUFF_LOST:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_BUFFLIST_TYPE buff_group = (BATTLE5_BUFFLIST_TYPE)res_cmd[1];
					BATTLE_BUFF ident = (BATTLE_BUFF)res_cmd[2];
					int status = res_cmd[3];
					int burden = res_cmd[4];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.setBuff(buff_group, ident, status, burden, new int[] { -1, -1, -1, -1 }, false);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.CHARGE_START:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					Enemy target = (TMonoBehaviourSingleton<EnemySet>.Inst != null) ? TMonoBehaviourSingleton<EnemySet>.Inst.getEnemyForMemberType(type) : null;
					if (target != null)
					{
						target.status.charge.role_id = res_cmd[2];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.PARTS_BREAK:
			case BATTLE5_RESULT_CMD.ENEMY_BREAK:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					bool is_valid_dead_bit = (res_cmd[4] != 0) ? true : false;
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// Breaking a parent enemy also marks every child member as game over;
						// children without member data are skipped.
						md.is_gameover = true;
						if (md.enemy.isParent())
						{
							for (int i = 0; i < md.enemy.child_member_type_list.Count; ++i)
							{
								MemberData child_md = TSingleton<BattleParamMgr>.Inst.getMemberData(md.enemy.child_member_type_list[i]);
								if (child_md == null)
								{
									continue;
								}
								child_md.is_gameover = true;
							}
						}
						md.enemy.is_valid_dead_bit = is_valid_dead_bit;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.GAME_OVER:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					TSingleton<BattleParamMgr>.Inst.notifyGameOver(type);
					break;
				}
			case BATTLE5_RESULT_CMD.PARTS_BREAK_DROP:
			case BATTLE5_RESULT_CMD.ENEMY_BREAK_DROP:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					REWARD_TYPE reward_type = (REWARD_TYPE)res_cmd[2];
					int amount = res_cmd[3];
					int rare = res_cmd[4];
					// An SPHR reward is recorded as a CARD reward with a fixed rarity value;
					// RESUME_ENEMY_DROP below keeps the type as received.
					if (reward_type == REWARD_TYPE.SPHR)
					{
						rare = 6;
						reward_type = REWARD_TYPE.CARD;
					}
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.enemy.addDropData(reward_type, rare, amount);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.LIMIT_TURN:
				{
					int param = res_cmd[0];
					if (param <= 0)
					{
						param = -1;
					}
					TSingleton<BattleParamMgr>.Inst.limit_turn = param;
					break;
				}
			case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					USER_BURST_GAUGE_STATE user_state = (USER_BURST_GAUGE_STATE)res_cmd[1];
					int gauge = res_cmd[2];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.burst_state = user_state;
						md.arthur.burst_gauge = gauge;
						ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Inst.getArthurPanel(type);
						if (arthur_panel != null)
						{
							arthur_panel.SetBuddy();
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					USER_BURST_GAUGE_STATE user_state = (USER_BURST_GAUGE_STATE)res_cmd[1];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.burst_state = user_state;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.burst_gauge = res_cmd[1];
					}
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_TURN:
				TSingleton<BattleParamMgr>.Inst.turn = res_cmd[0];
				TSingleton<BattleParamMgr>.Inst.turn_side = (BATTLE_SIDE)res_cmd[1];
				break;
			case BATTLE5_RESULT_CMD.RESUME_CARD_HAND:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i)
						{
							// Hand entries come in pairs. Example: hand index 2 reads its card
							// type from argument 5 and its power from argument 6.
							int res_cmd_index = i * 2;
							BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[res_cmd_index + 1];
							int power = res_cmd[res_cmd_index + 2];
							md.arthur.hands_data.setHand(i, card_type, BATTLE5_SPHR_SLOT.NONE);
							md.arthur.hands_data.setHandPower(power, card_type, BATTLE5_SPHR_SLOT.NONE);
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_BUFF:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					// Unlike BUFF, the group and id are read from indexes 1 and 2, while the
					// remaining fields use the same indexes.
					BATTLE5_BUFFLIST_TYPE buff_group = (BATTLE5_BUFFLIST_TYPE)res_cmd[1];
					BATTLE_BUFF ident = (BATTLE_BUFF)res_cmd[2];
					int status = res_cmd[5];
					int burden = res_cmd[6];
					int turn = res_cmd[7];
					int player_matching_id = res_cmd[8];
					int skill_id = res_cmd[9];
					int skill_lv = res_cmd[10];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.setBuff(buff_group, ident, status, burden, new int[] { turn, player_matching_id, skill_id, skill_lv }, true);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_ENEMY:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					// Only an exact value of 1 counts as game over; any other value clears the
					// state.
					bool is_gameover = (res_cmd[2] == 1) ? true : false;
					bool is_valid_dead_bit = (res_cmd[6] != 0) ? true : false;
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						md.is_gameover = is_gameover ? true : false;
						md.enemy.is_valid_dead_bit = is_valid_dead_bit;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_GAME_OVER:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					TSingleton<BattleParamMgr>.Inst.notifyGameOver(type);
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_ENEMY_DROP:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					REWARD_TYPE reward_type = (REWARD_TYPE)res_cmd[2];
					int amount = res_cmd[3];
					int rare = res_cmd[4];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null)
					{
						// The drop is added and then closed at once through endDropDataDirect.
						md.enemy.addDropData(reward_type, rare, amount);
						md.enemy.endDropDataDirect(reward_type, rare, amount);
					}
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_HAVE_DROP:
				{
					int reward_category = res_cmd[0];
					int reward_amount = res_cmd[1];
					int reward_category_id = res_cmd[2];

					proto.RewardInfo reward_info = new proto.RewardInfo();
					reward_info.type = reward_category;
					reward_info.reward_typeid = reward_category_id;
					reward_info.num = reward_amount;
					TSingleton<RewardMgr>.Inst.addRewardInfo(reward_info);
					break;
				}
			case BATTLE5_RESULT_CMD.RESUME_HOLD:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)res_cmd[1];
					BATTLE5_SPHR_SLOT sphr_slot = (BATTLE5_SPHR_SLOT)res_cmd[2];
					bool is_remove = (res_cmd[3] != 0) ? true : false;
					int remove_turn = res_cmd[4];
					int card_index = res_cmd[5];
					int player_matching_id = res_cmd[6];
					int pissive_state = res_cmd[7];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.territory_data.addHoldSet(card_type, sphr_slot, player_matching_id, md.arthur.user_data.arthur_type, card_index, pissive_state, -1, remove_turn);
						// A remainder is registered only when the hold has not been removed.
						if (!is_remove)
						{
							md.arthur.territory_data.addHoldRemaind(card_type, sphr_slot, player_matching_id);
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.PLAY_LOG_RECALL_RESULT:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					bool result = (res_cmd[1] != 0) ? true : false;
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.playlog.result = result;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.PLAY_LOG_PLAN:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					int[] card_slot_ary = new int[] { res_cmd[1], res_cmd[2], res_cmd[3], res_cmd[4], res_cmd[5], res_cmd[6] };
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						for (int i = 0; i < card_slot_ary.Length; ++i)
						{
							HandsData.HandSlot hand_slot = null;
							BATTLE5_CARD_TYPE card_type = BATTLE5_CARD_TYPE.NONE;
							BATTLE5_SPHR_SLOT sphr_slot = BATTLE5_SPHR_SLOT.NONE;
							// The first five values are card types and the sixth is a sphr slot;
							// the unused key stays NONE for each lookup.
							if (i < 5)
							{
								card_type = (BATTLE5_CARD_TYPE)card_slot_ary[i];
							}
							else
							{
								sphr_slot = (BATTLE5_SPHR_SLOT)card_slot_ary[i];
							}
							hand_slot = md.arthur.hands_data.getHandSlot(card_type, sphr_slot);
							if (hand_slot != null)
							{
								hand_slot.hand.is_playlog = true;
							}
						}
					}
					break;
				}
			case BATTLE5_RESULT_CMD.PLAY_LOG_STATE:
				{
					BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(res_cmd[0]);
					int total_turn = res_cmd[1];
					int play_turn = res_cmd[2];
					MemberData md = TSingleton<BattleParamMgr>.Inst.getMemberData(type);
					if (md != null && md.arthur != null)
					{
						md.arthur.playlog.total_turn = total_turn;
						md.arthur.playlog.play_turn = play_turn;
					}
					break;
				}
			case BATTLE5_RESULT_CMD.ERR:
				break;
			}
		}

		/// <summary>
		/// Marks the head group as open by copying its name; update calls this only when the queue
		/// is non-empty.
		/// </summary>
		protected virtual void execResultCmdGrpStart()
		{
			this.m_res_cmd_grp_name = this.m_res_cmd_grp_list[0].name;
		}

		/// <summary>
		/// Closing clears the open name, so the next update starts the following group, and the
		/// next-phase flag is set back to true.
		/// </summary>
		protected virtual void execResultCmdGrpEnd()
		{
			this.m_last_res_cmd_grp_name = this.m_res_cmd_grp_name;
			this.m_res_cmd_grp_name = string.Empty;
			this.EnableCanDoNextPhase();
		}

		/// <summary>
		/// Called by notifyDirectionEnd after the wait flag is cleared; the base class does nothing
		/// here.
		/// </summary>
		protected virtual void execDirectionEnd()
		{
		}

		/// <summary>
		/// During a comeback wait, applies the head group's BUDDY and USER_BURST_GAUGE_STATE
		/// commands to state without sending or removing them, before the queue resumes.
		/// </summary>
		public virtual void execPreComeback()
		{
			if (!this.m_wait_comeback)
			{
				return;
			}
			this.execExtract(BATTLE5_RESULT_CMD.BUDDY, false, false);
			this.execExtract(BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE, false, false);
		}

		/// <summary>
		/// Clears all three wait flags, letting the next update resume the queue; it does nothing
		/// unless a comeback is pending.
		/// </summary>
		public virtual void execComeback()
		{
			if (!this.m_wait_comeback)
			{
				return;
			}

			this.m_wait_direction = false;
			this.m_ignore_wait_direction = false;
			this.m_wait_comeback = false;
		}

		/// <summary>
		/// The base mapping casts the raw value directly to BATTLE_END.
		/// </summary>
		protected virtual BATTLE_END convBattleEndType(int function_index)
		{
			return (BATTLE_END)function_index;
		}

		protected bool CanDoNextPhase()
		{
			return this.canDoNextPhase;
		}

		protected void EnableCanDoNextPhase()
		{
			this.canDoNextPhase = true;
		}

		/// <summary>
		/// Outside web-enabled battle modes the flag stays unchanged, so CanDoNextPhase keeps
		/// returning its current value.
		/// </summary>
		protected void DisableCanDoNextPhase()
		{
			if (BattlePlugin.IsEnableWeb(TSingleton<BattleMgr>.Inst.battleMode))
			{
				this.canDoNextPhase = false;
			}
		}
	}
}
