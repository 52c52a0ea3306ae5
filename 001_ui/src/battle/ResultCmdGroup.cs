/*
 * Groups battle result commands in order under a name, with accessors for the first and last
 * command that return null when the list is empty. split cuts the list into new groups by one of
 * two rules built on BattleDefs' group, child and grandson classes. extract collects commands of
 * one kind and can remove them. isExistResCmd tests whether a kind is present. isCombo decides
 * from the group name alone, and for one name also from the BattleMgr singleton's battle mode.
 */
using System;
using System.Collections.Generic;

namespace battle
{
	public class ResultCmdGroup
	{
		
		public ResultCmd 先頭
		{
			get
			{
				bool empty = this.isEmpty();
				ResultCmd result;
				if (empty)
				{
					result = null;
				}
				else
				{
					result = this.res_cmd_list[0];
				}
				return result;
			}
		}

		
		// Other names callers read the group's head command under.
		public ResultCmd cmd { get { return this.先頭; } }
		public ResultCmd m_root { get { return this.先頭; } }
		public ResultCmd res_cmd { get { return this.先頭; } }
		public ResultCmd result_cmd { get { return this.先頭; } }
		public ResultCmd cmd_data { get { return this.先頭; } }

		/// <summary>
		/// Returns the last command, or null when the list is empty.
		/// </summary>
		public ResultCmd 終端
		{
			get
			{
				bool empty = this.isEmpty();
				ResultCmd result;
				if (empty)
				{
					result = null;
				}
				else
				{
					result = this.res_cmd_list[this.res_cmd_list.Count - 1];
				}
				return result;
			}
		}

		
		/// <summary>
		/// Mode 0 starts a new group at each command, and a command that BattleDefs classes as a
		/// group head also takes the child or grandson commands that follow it. For example, [G, C,
		/// X] gives [G, C] and [X] when G is a head, C a child and X neither. Mode 1 is explained
		/// below. Any other mode returns an empty list, and every new group copies this group's
		/// name.
		/// </summary>
		public List<ResultCmdGroup> split(int mode)
		{
			List<ResultCmdGroup> resultCmdGroups = new List<ResultCmdGroup>();
			switch (mode)
			{
			case 0:
			{
				int i = 0;
				while (i < this.res_cmd_list.Count)
				{
					ResultCmd resultCmd = this.res_cmd_list[i];
					ResultCmdGroup resultCmdGroup = new ResultCmdGroup();
					resultCmdGroups.Add(resultCmdGroup);
					resultCmdGroup.name = this.name;
					resultCmdGroup.res_cmd_list.Add(resultCmd);
					i++;
					bool isGroupHead = BattleDefs.isResultCmdGroup(resultCmd.cmd);
					if (isGroupHead)
					{
						while (i < this.res_cmd_list.Count)
						{
							resultCmd = this.res_cmd_list[i];
							bool endsUnit = !BattleDefs.isResultCmdGroupChild(resultCmd.cmd) && !BattleDefs.isResultCmdGroupGrandson(resultCmd.cmd);
							if (endsUnit)
							{
								break;
							}
							resultCmdGroup.res_cmd_list.Add(resultCmd);
							i++;
						}
					}
				}
				break;
			}
			case 1:
			{
				int i = 0;
				while (i < this.res_cmd_list.Count)
				{
					ResultCmd resultCmd = this.res_cmd_list[i];
					// In mode 1, these skill-like kinds are skipped and appear in no output group.
					bool isSkipped = resultCmd.cmd == BATTLE5_RESULT_CMD.SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.CARD_SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.FIELD_SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.SPHR_SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.GIMMICK_SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.HOLD_SKILL || resultCmd.cmd == BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT || resultCmd.cmd == BATTLE5_RESULT_CMD.BURST_SKILL;
					if (!isSkipped)
					{
						ResultCmdGroup resultCmdGroup = new ResultCmdGroup();
						resultCmdGroups.Add(resultCmdGroup);
						resultCmdGroup.name = this.name;
						resultCmdGroup.res_cmd_list.Add(resultCmd);
						i++;
						// A grandson stays alone in its group. Any other kind takes the commands
						// that follow it until it meets a child or a group head.
						bool isGrandson = BattleDefs.isResultCmdGroupGrandson(resultCmd.cmd);
						if (!isGrandson)
						{
							while (i < this.res_cmd_list.Count)
							{
								resultCmd = this.res_cmd_list[i];
								bool endsUnit = BattleDefs.isResultCmdGroupChild(resultCmd.cmd) || BattleDefs.isResultCmdGroup(resultCmd.cmd);
								if (endsUnit)
								{
									break;
								}
								resultCmdGroup.res_cmd_list.Add(resultCmd);
								i++;
							}
						}
					}
					else
					{
						i++;
					}
				}
				break;
			}
			}
			return resultCmdGroups;
		}

		
		/// <summary>
		/// Returns matches in list order. When remove is set, each match is also taken out of this
		/// group.
		/// </summary>
		public List<ResultCmd> extract(BATTLE5_RESULT_CMD cmd, bool remove)
		{
			List<ResultCmd> extracted = new List<ResultCmd>();
			int index = 0;
			while (index < this.res_cmd_list.Count)
			{
				ResultCmd resultCmd = this.res_cmd_list[index];
				bool isMatch = resultCmd.cmd == cmd;
				if (isMatch)
				{
					extracted.Add(resultCmd);
					if (remove)
					{
						this.res_cmd_list.RemoveAt(index);
						// RemoveAt shifts the next element into the same index, so the index is
						// not advanced here.
						continue;
					}
				}
				index++;
			}
			return extracted;
		}

		
		public bool isEmpty()
		{
			return this.res_cmd_list.Count <= 0;
		}

		
		/// <summary>
		/// Only the two names below can give true. RecvApiCardPlayR is true only when a BattleMgr
		/// instance exists and its mode is PVP_ONLINE.
		/// </summary>
		public bool isCombo()
		{
			switch (this.name)
			{
			case "battle5_api_pvp_cpu_card_play":
				return true;
			case "RecvApiCardPlayR":
			{
				bool noBattleMgr = TSingleton<BattleMgr>.instance == null;
				if (noBattleMgr)
				{
					return false;
				}
				BATTLE5_MODE mode = TSingleton<BattleMgr>.instance.battleMode;
				bool isPvpOnline = mode == BATTLE5_MODE.PVP_ONLINE;
				if (isPvpOnline)
				{
					return true;
				}
				break;
			}
			}
			return false;
		}

		
		/// <summary>
		/// Returns false for a null list. Otherwise it stops at the first command whose kind
		/// matches.
		/// </summary>
		public bool isExistResCmd(BATTLE5_RESULT_CMD resultCmd)
		{
			bool noList = this.res_cmd_list == null;
			bool result;
			if (noList)
			{
				result = false;
			}
			else
			{
				int i = 0;
				int count = this.res_cmd_list.Count;
				while (i < count)
				{
					ResultCmd entry = this.res_cmd_list[i];
					bool isMatch = entry.cmd == resultCmd;
					if (isMatch)
					{
						return true;
					}
					i++;
				}
				result = false;
			}
			return result;
		}

		
		/// <summary>
		/// Copied into every group that split creates.
		/// </summary>
		public string name = string.Empty;

		
		public List<ResultCmd> res_cmd_list = new List<ResultCmd>();

		
		public bool is_force_wait_direction;

		
		public bool is_self_only;

		
		public bool is_self;
	}
}
