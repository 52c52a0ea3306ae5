/*
 * Queues and plays the on-screen reaction to one actor's battle results. setDamageData stores the
 * actor's result command groups as a pending list. Each public trigger, such as Damage or Heal,
 * moves the groups of its kinds to an executed list, bundles them into ExecData entries at the end
 * of a queue, and starts the entry at the head. Starting an entry plays model directions for the
 * commands it shows and reports to BattleDirectionMgr. notifyUIDirectEnd then starts the next
 * entry or, once queue and pending list are both empty, clears all state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// ダメージ制御計算
	/// </summary>
	public class BattleDamageMgr : TSingleton<BattleDamageMgr>
	{
		// ダメージデータ
		private DamageData m_damage_data = new DamageData();
		// 遅延実行待ちのデータリスト
		private List<ExecData> m_execdata_list = new List<ExecData>();
		// 実行中か？
		private bool m_is_exec;
		// システムメッセージ表示中か？
		private bool m_is_disp_sysmsg;

		// アニメ開始コールバック
		private Action<bool> m_anim_start_callback;
		// アニメ終了コールバック
		private Action m_anim_end_callback;
		// ダミー実行
		public bool m_is_dummy;
		// ヒットエフェクトを再生する
		private bool m_is_play_hit_fx = true;

		// アニメ開始コールバック
		public Action<bool> SetAnimStartCallback { set { m_anim_start_callback = value; } }
		// アニメ終了コールバック
		public Action SetAnimEndCallback { set { m_anim_end_callback = value; } }


		/// <summary>
		/// 初期化処理
		/// </summary>
		public bool initialize()
		{
			// ダメージ表示処理の初期化
			clearDamageData();

			// Both animation callbacks are dropped here, unlike clearDamageData, which keeps them,
			// so callers must set SetAnimStartCallback and SetAnimEndCallback again after each
			// initialize.
			m_anim_start_callback = null;
			m_anim_end_callback = null;

			return true;
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		public void release()
		{
			// ゴミ掃除
			TSingleton<BattleDamageMgr>.delete();
		}

		/// <summary>
		/// ダメージデータのクリア
		/// </summary>
		public void clearDamageData()
		{
			// Resets everything a setDamageData run builds: pending and executed groups go, queued
			// entries are discarded without playing, the system-message gate and dummy flag drop,
			// and hit effects are re-enabled for the next first hit; the animation callbacks
			// survive.
			m_damage_data.clear();
			m_execdata_list.Clear();
			m_is_exec = false;
			m_is_disp_sysmsg = false;
			m_is_dummy = false;
			m_is_play_hit_fx = true;
		}

		// ダメージ表示対象の先頭のメンバーを取得する
		public BATTLE5_MEMBER_TYPE getTargetTop()
		{
			// Only the pending list is scanned, so a group a trigger has already moved no longer
			// counts. The result is the member decoded from the first argument of the first group
			// BattleDefs.isResultCmdGroupChild accepts, or NONE when no data is set or nothing
			// qualifies.
			if (m_damage_data.isValid())
			{
				for (int i = 0; i < m_damage_data.rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

					if (!BattleDefs.isResultCmdGroupChild(rescmdgrp.cmd_data.cmd)) continue;

					BATTLE5_MEMBER_TYPE target = BattleDefs.cnvMemberType(rescmdgrp.cmd_data[0]);
					return target;
				}
			}

			return BATTLE5_MEMBER_TYPE.NONE;
		}

		// ダメージ表示対象のメンバーを取得する
		public List<BATTLE5_MEMBER_TYPE> getTargetList()
		{
			// Same scan as getTargetTop over the whole pending list, keeping first-seen order and
			// dropping repeats: groups aimed at ENEMY2, USER1, ENEMY2 give [ENEMY2, USER1]; with
			// no data the list is empty, never null.
			List<BATTLE5_MEMBER_TYPE> target_list = new List<BATTLE5_MEMBER_TYPE>();

			if (m_damage_data.isValid())
			{
				for (int i = 0; i < m_damage_data.rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

					if (!BattleDefs.isResultCmdGroupChild(rescmdgrp.cmd_data.cmd)) continue;

					BATTLE5_MEMBER_TYPE target = BattleDefs.cnvMemberType(rescmdgrp.cmd_data[0]);

					if (!target_list.Contains(target))
					{
						target_list.Add(target);
					}
				}
			}

			return target_list;
		}

		// 指定結果コマンド参照
		// 一致するものがあれば、先頭のものを返す
		// なければnullを返す
		public ResultCmdGroup getResultCmdGroupTop(BATTLE5_RESULT_CMD cmd)
		{
			// Pending groups are searched before executed ones, so a match still waiting wins over
			// one already played; null comes back when nothing matches or no data is set.
			if (m_damage_data.isValid())
			{
				// 「まだ実行していない結果コマンド」から検出
				for (int i = 0; i < m_damage_data.rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

					if (rescmdgrp.cmd_data.cmd == cmd)
					{
						return rescmdgrp;
					}
				}

				// 「もう実行し終えた結果コマンド」から検出
				for (int i = 0; i < m_damage_data.old_rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.old_rescmdgrp_list[i];

					if (rescmdgrp.cmd_data.cmd == cmd)
					{
						return rescmdgrp;
					}
				}
			}

			return null;
		}

		// 指定結果コマンド参照
		// 一致するものがあれば、リストを作って返す
		// なければ空のリストを返す
		public List<ResultCmdGroup> getResultCmdGroupList(BATTLE5_RESULT_CMD cmd)
		{
			// Collects every match, pending ones first and then executed ones in the order
			// triggers moved them; the list is new per call but holds the stored group objects.
			List<ResultCmdGroup> ret = new List<ResultCmdGroup>();

			if (m_damage_data.isValid())
			{
				// 「まだ実行していない結果コマンド」から検出
				for (int i = 0; i < m_damage_data.rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

					if (rescmdgrp.cmd_data.cmd == cmd)
					{
						ret.Add(rescmdgrp);
					}
				}

				// 「もう実行し終えた結果コマンド」から検出
				for (int i = 0; i < m_damage_data.old_rescmdgrp_list.Count; ++i)
				{
					ResultCmdGroup rescmdgrp = m_damage_data.old_rescmdgrp_list[i];

					if (rescmdgrp.cmd_data.cmd == cmd)
					{
						ret.Add(rescmdgrp);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// ダメージ表示データのセット
		/// </summary>
		public void setDamageData(BATTLE5_MEMBER_TYPE member_type, int role_id, ResultCmdGroup rescmdgrp)
		{
			// A null group returns at once and leaves earlier data, queue and flags as they were;
			// otherwise clearDamageData runs first, so new results drop whatever was still queued.
			if (rescmdgrp == null) return;

			// クリア
			clearDamageData();

			// キャラ
			m_damage_data.member_type = member_type;
			// ロールID
			m_damage_data.role_id = role_id;
			// 結果コマンドのコピー
			m_damage_data.rescmdgrp_list = rescmdgrp.split(1);
		}

		// ダメージ表示データの判定
		public bool isEmptyDamageData()
		{
			return true;
		}

		/// <summary>
		/// Reports the is_dummy flag of the entry execResultCommand started last; clearDamageData
		/// resets it to false.
		/// </summary>
		public bool isDummy()
		{
			return m_is_dummy && true;
		}

		/// <summary>
		/// 表示演出完了通知
		/// </summary>
		public void notifyUIDirectEnd()
		{
			// With no data set, before setDamageData or after a clear, the notice is ignored and
			// nothing restarts.
			if (!m_damage_data.isValid())
			{
				return;
			}

			// 「実行中」終了
			m_is_exec = false;
			// Dropping the gate here is what lets a held BREAK, BUFF, BUFFRELEASE or TRANCE entry
			// start on the next execResultCommand.
			m_is_disp_sysmsg = false;

			// 未実行のリストがあれば、先に実行する
			if (m_execdata_list.Count > 0)
			{
				// Only the head entry starts, so queued entries play one per completion notice.
				// With the queue empty but pending groups left, state is kept for a later trigger;
				// only when both are empty is the data cleared.
				execResultCommand();
			}
			// 未処理の結果コマンドが残っていれば、処理を抜ける
			else if (!m_damage_data.isEmpty())
			{
			}
			// 処理を抜ける時
			else
			{
				// ダメージ表示処理の初期化
				clearDamageData();
			}
		}

		// ダミー攻撃
		public void DummyAttack(DAMAGE_TYPE damage_type)
		{
			// Dummy entries are built from pending and executed groups alike and move nothing, so
			// a dummy attack can still play after the real results have played.
			addExecDataTheDummyAttack(damage_type);
			execResultCommand();
		}

		// ダメージ処理
		public void Damage(DAMAGE_TYPE damage_type)
		{
			addExecDataTheDamage(damage_type);
			// execResultCommand does not wait for a running entry except through the
			// system-message gate, so a trigger made while an earlier entry plays starts the queue
			// head at once.
			execResultCommand();
		}

		// 回復処理
		public void Heal(DAMAGE_TYPE damage_type)
		{
			addExecDataTheHeal(damage_type);
			execResultCommand();
		}

		// バフ処理
		public void Buff(DAMAGE_TYPE damage_type)
		{
			addExecDataTheBuff(damage_type);
			execResultCommand();
		}

		// HP割合ダメージ
		public void HpCut(DAMAGE_TYPE damage_type)
		{
			addExecDataTheHpCut(damage_type);
			execResultCommand();
		}

		// バフ解除
		public void BuffRelease(DAMAGE_TYPE damage_type)
		{
			addExecDataTheBuffRelease(damage_type);
			// BASE_PARAM, BATTLE_PARAM and REWRITE groups are taken by both Buff and BuffRelease;
			// whichever trigger runs first moves them, and the other finds none.
			execResultCommand();
		}

		// BATTLE5_RESULT_CMD.BUFF_EFFECT
		public void BuffEffect(DAMAGE_TYPE damage_type)
		{
			// Queue order is BUFF_EFFECT entries, then damage and break entries, then heal
			// entries, so the effect plays first and each later entry waits for a completion
			// notice.
			addExecDataTheBuffEffect(damage_type);
			addExecDataTheDamage(damage_type);
			addExecDataTheHeal(damage_type);
			execResultCommand();
		}

		// トランス系
		public void Trance(DAMAGE_TYPE damage_type)
		{
			// Each ENEMY_TRANCE_GAUGE_STATE_CHANGE group gets its own entry, and TRANCE entries
			// share the system-message gate with breaks and buffs.
			addExecDataTheTrance(damage_type);
			execResultCommand();
		}

		/// <summary>
		/// ダメージ表示実行
		/// </summary>
		private void execResultCommand()
		{
			// An empty queue is a no-op, which lets notifyUIDirectEnd and every trigger call this
			// unconditionally.
			if(m_execdata_list.Count <= 0)
			{
				return;
			}

			ExecData execdata = m_execdata_list[0];
			switch(execdata.type)
			{
				// These four types show a system message; while one is showing, another returns
				// before anything is removed and stays at the head until notifyUIDirectEnd clears
				// the gate. DUMMYATTACK, DAMAGE, HEAL, HPCUT and BUFFEFFECT skip the gate.
				case ExecData.TYPE.BREAK:
				case ExecData.TYPE.BUFF:
				case ExecData.TYPE.BUFFRELEASE:
				case ExecData.TYPE.TRANCE:
					if(m_is_disp_sysmsg)
					{
						// 同時実行ダメ
						return;
					}
					m_is_disp_sysmsg = true;
					break;
			}

			// 実行中
			m_is_exec = true;
			// Set before any direction starts, so isDummy already reflects this entry while its
			// directions are being started.
			m_is_dummy = execdata.is_dummy;
			// リストから取り除く
			m_execdata_list.RemoveAt(0);

			// Records whether this entry started at least one direction; only then are hit effects
			// switched off.
			bool is_hit = false;

			// 実行
			for (int i = 0; i < execdata.rescmdgrp_list.Count; ++i)
			{
				ResultCmdGroup rescmdgrp = execdata.rescmdgrp_list[i];
				for (int j = 0; j < rescmdgrp.res_cmd_list.Count; j++)
				{
					ResultCmd rescmd = rescmdgrp.res_cmd_list[j];

					// 表示対象の結果コマンドならアクション再生
					if (rescmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT ||
						rescmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT ||
						rescmd.cmd == BATTLE5_RESULT_CMD.HP ||
						BattleDefs.isResultCmdGroupChild(rescmd.cmd))
					{
						is_hit = true;

						BATTLE5_MEMBER_TYPE target = BattleDefs.cnvMemberType(rescmd[0]);
						// A group's first command gets no parent and later ones get the group's
						// own command data as parent: a group with commands X then Y plays X with
						// null and Y with the group command.
						playAction(target, j==0 ? null : rescmdgrp.cmd_data, rescmd, execdata.role_id, execdata.damage_type, execdata.is_dummy);
					}

					// A dummy entry looks only at the first command of each group, so it starts at
					// most one direction per group, whether or not that command was a shown kind.
					if (execdata.is_dummy) break;
				}

				// 通知
				if (!execdata.is_dummy)
				{
					// Groupは通知しない
					if (!BattleDefs.isResultCmdGroup(rescmdgrp.cmd_data.cmd))
					{
						// Each group of a non-dummy entry is reported after its directions start,
						// except those BattleDefs.isResultCmdGroup marks as a group.
						TSingleton<BattleDirectionMgr>.Instance.notifyBtlActResultCmd(rescmdgrp);
					}
				}
			}
			if(is_hit)
			{
				// Cleared after the loop, so every direction of this entry still sees true and
				// every later entry sees false until clearDamageData.
				m_is_play_hit_fx = false;
			}

			// 通知
			if (!execdata.is_dummy)
			{
				// A real entry ends by notifying BattleDirectionMgr and waits for
				// notifyUIDirectEnd from outside. A dummy entry calls it itself, so queued entries
				// keep starting in this same call until a real one is reached or the queue
				// empties; if no pending groups remain, that call clears all data.
				TSingleton<BattleDirectionMgr>.Instance.notifyBtlActResultCmdEnd();
			}
			else
			{
				notifyUIDirectEnd();
			}
		}

		//--------------------------------------------------
		private void _addExecData(ref List<ExecData> execdata_list, ref ResultCmdGroup rescmdgrp,
			DAMAGE_TYPE damage_type, bool is_dummy)
		{
			// Each call makes a separate one-group entry, so these commands never merge, and
			// is_dummy is set false here.
			ExecData execdata = new ExecData();
			execdata.role_id = m_damage_data.role_id;
			execdata.damage_type = damage_type;
			execdata.is_dummy = false;
			execdata.rescmdgrp_list.Add(rescmdgrp);

			execdata_list.Add(execdata);
		}

		/// <summary>
		/// Puts rescmdgrp into the first entry whose first group has the same command and second
		/// argument, or starts a new entry. Only the list the current add call is building is
		/// searched, so groups from an earlier trigger never merge. DMG groups with second
		/// arguments 3, 3, 5 give two entries: both 3s, then the 5.
		/// </summary>
		private void _addExecDataGroup(ref List<ExecData> execdata_list, ref ResultCmdGroup rescmdgrp,
			DAMAGE_TYPE damage_type, bool is_dummy)
		{
			ExecData execdata = null;

			// 追加
			for (int i = 0; i < execdata_list.Count; ++i)
			{
				execdata = execdata_list[i];

				if (execdata.rescmdgrp_list[0].cmd_data.cmd == rescmdgrp.cmd_data.cmd
					&& execdata.rescmdgrp_list[0].cmd_data[1] == rescmdgrp.cmd_data[1])
				{
					break;
				}
				// Reset so that leaving the loop without a match leaves null and a new entry is
				// made.
				execdata = null;
			}
			if (execdata != null)
			{
				execdata.rescmdgrp_list.Add(rescmdgrp);
			}
			// 新規作成
			else
			{
				execdata = new ExecData();
				execdata.role_id = m_damage_data.role_id;
				execdata.damage_type = damage_type;
				execdata.is_dummy = is_dummy;
				execdata.rescmdgrp_list.Add(rescmdgrp);

				execdata_list.Add(execdata);
			}
		}

		/// <summary>
		/// ダメージ表示データの追加：dummy
		/// </summary>
		private void addExecDataTheDummyAttack(DAMAGE_TYPE damage_type)
		{
			// Nothing is queued without data set; each add method below checks the same way.
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			// Pending groups come before executed ones, and neither list is changed, so dummy
			// entries can be built repeatedly.
			List<ResultCmdGroup> proc_rescmdgrp_list = new List<ResultCmdGroup>();
			proc_rescmdgrp_list.AddRange(m_damage_data.rescmdgrp_list);
			proc_rescmdgrp_list.AddRange(m_damage_data.old_rescmdgrp_list);

			for (int i = 0; i < proc_rescmdgrp_list.Count; ++i)
			{
				ResultCmdGroup rescmdgrp = proc_rescmdgrp_list[i];
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.DMG:
					case BATTLE5_RESULT_CMD.HP_CUT:
						ExecData execdata = null;

						// 追加
						for (int j = 0; j < execdata_list.Count; ++j)
						{
							execdata = execdata_list[j];

							// 属性が同じ
							if (execdata.rescmdgrp_list[0].cmd_data.cmd == rescmdgrp.cmd_data.cmd
								&& execdata.rescmdgrp_list[0].cmd_data[1] == rescmdgrp.cmd_data[1])
							{
								// 被弾位置が重複したらNG
								bool is_overlap = false;
								// A matching entry still refuses the group if one of its groups
								// has the same first argument, the value getTargetTop decodes as
								// the target. For DMG groups A (ENEMY1, 2), B (ENEMY2, 2), C
								// (ENEMY1, 2): A and B share an entry, and C clashes with A and
								// starts a second one.
								for (int k = 0; k < execdata.rescmdgrp_list.Count; ++k)
								{
									ResultCmdGroup tmp_rescmdgrp = execdata.rescmdgrp_list[k];

									if (tmp_rescmdgrp.cmd_data[0] == rescmdgrp.cmd_data[0])
									{
										is_overlap = true;
										break;
									}
								}
								if (!is_overlap)
								{
									break;
								}
							}

							// Reset so an overlap or mismatch keeps searching later entries, and
							// no fit leaves null.
							execdata = null;
						}
						if (execdata != null)
						{
							execdata.rescmdgrp_list.Add(rescmdgrp);
						}
						// 新規作成
						else
						{
							execdata = new ExecData();
							execdata.role_id = m_damage_data.role_id;
							execdata.damage_type = damage_type;
							execdata.is_dummy = true;
							execdata.rescmdgrp_list.Add(rescmdgrp);

							execdata_list.Add(execdata);
						}
						break;
				}
			}

			// アクティブ用に新規作成する
			for (int i = 0; i < execdata_list.Count; ++i)
			{
				// Types are stamped after grouping, since DMG and HP_CUT entries both become
				// DUMMYATTACK.
				execdata_list[i].type = ExecData.TYPE.DUMMYATTACK;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheDamage(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i=0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.DMG:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
					case BATTLE5_RESULT_CMD.PARTS_BREAK:
					case BATTLE5_RESULT_CMD.ENEMY_BREAK:
						isRemove = true;
						_addExecData(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					// RemoveAt shifts the next group into slot i, which is why the index advances
					// only when a group stays; moved groups are never queued again by a later
					// trigger but remain visible to the lookups.
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				ExecData execdata = execdata_list[i];
				// The type follows an entry's first group. Break groups always get one entry each
				// and become BREAK, and merged DMG entries become DAMAGE.
				switch (execdata.rescmdgrp_list[0].cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.PARTS_BREAK:
					case BATTLE5_RESULT_CMD.ENEMY_BREAK:
						execdata.type = ExecData.TYPE.BREAK;
						break;
					default:
						execdata.type = ExecData.TYPE.DAMAGE;
						break;
				}
			}

			// Entries keep the order their first groups had in the pending list, so a break listed
			// before a damage group plays first.
			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheHeal(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					// Merging needs equal commands, so a HEAL and a SKILL_REVIVE group never share
					// an entry.
					case BATTLE5_RESULT_CMD.HEAL:
					case BATTLE5_RESULT_CMD.SKILL_REVIVE:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.HEAL;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheBuff(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					// These kinds merge by command and second argument; the kinds in the next case
					// list get one entry per group.
					case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
					case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD:
					case BATTLE5_RESULT_CMD.TRANCE_GAUGE_ADD:
					case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD:
					case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE:
					case BATTLE5_RESULT_CMD.BUFF:
					case BATTLE5_RESULT_CMD.HOLD_SET:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;

					case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED:
					case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD_FAILED:
					case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
					case BATTLE5_RESULT_CMD.BASE_PARAM:
					case BATTLE5_RESULT_CMD.BATTLE_PARAM:
					case BATTLE5_RESULT_CMD.REWRITE:
					case BATTLE5_RESULT_CMD.BUFF_LOST:
					case BATTLE5_RESULT_CMD.HOLD_LOST:
						isRemove = true;
						_addExecData(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.BUFF;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheBuffRelease(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.BUFF_RELEASE:
					case BATTLE5_RESULT_CMD.HOLD_RELEASE:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;

					case BATTLE5_RESULT_CMD.BASE_PARAM:
					case BATTLE5_RESULT_CMD.BATTLE_PARAM:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
					case BATTLE5_RESULT_CMD.REWRITE:
						isRemove = true;
						_addExecData(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.BUFFRELEASE;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheBuffEffect(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.BUFF_EFFECT:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.BUFFEFFECT;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheHpCut(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.HP_CUT:
						isRemove = true;
						_addExecDataGroup(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.HPCUT;
			}

			m_execdata_list.AddRange(execdata_list);
		}

		/// <summary>
		/// ダメージ表示データの追加
		/// </summary>
		private void addExecDataTheTrance(DAMAGE_TYPE damage_type)
		{
			if (!m_damage_data.isValid()) return;

			List<ExecData> execdata_list = new List<ExecData>();

			int i = 0;
			while (i < m_damage_data.rescmdgrp_list.Count)
			{
				ResultCmdGroup rescmdgrp = m_damage_data.rescmdgrp_list[i];

				bool isRemove = false;
				switch (rescmdgrp.cmd_data.cmd)
				{
					case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:
						isRemove = true;
						_addExecData(ref execdata_list, ref rescmdgrp, damage_type, false);
						break;
				}

				// リストから取り除く
				if (isRemove)
				{
					m_damage_data.rescmdgrp_list.RemoveAt(i);
					m_damage_data.old_rescmdgrp_list.Add(rescmdgrp);
				}
				else
				{
					++i;
				}
			}

			// アクティブ用に新規作成する
			for (i = 0; i < execdata_list.Count; ++i)
			{
				execdata_list[i].type = ExecData.TYPE.TRANCE;
			}

			m_execdata_list.AddRange(execdata_list);
		}
		//--------------------------------------------------

		/// <summary>
		/// アクション再生
		/// </summary>
		private void playAction(BATTLE5_MEMBER_TYPE target,
			ResultCmd rescmd_parent,
			ResultCmd rescmd,
			int role_id, DAMAGE_TYPE damage_type, bool is_dummy)
		{
			// モデルダメ
			if(BattleModelManage.Instance == null)
			{
				// Without a model manager nothing plays, and this code fires neither animation
				// callback.
				return;
			}

			// Targets other than USER1 to USER4 and ENEMY1 to ENEMY4, such as NONE, fall through
			// without a direction.
			switch(target)
			{
				// ユーザー
				case BATTLE5_MEMBER_TYPE.USER1:
				case BATTLE5_MEMBER_TYPE.USER2:
				case BATTLE5_MEMBER_TYPE.USER3:
				case BATTLE5_MEMBER_TYPE.USER4:
				{
					BattleModelManage.ModelInfo modelinfo = BattleModelManage.Instance.GetModelInfo(target);
					if (modelinfo == null) return;

					ModelControlBase.DirectionData direction_data = new ModelControlBase.DirectionData();
					direction_data.owner_member_type = m_damage_data.member_type;
					direction_data.member_type = target;
					direction_data.res_cmd_parent = rescmd_parent;
					direction_data.res_cmd = rescmd;
					direction_data.role_id = role_id;
					// For a user target the motion number is the DAMAGE_TYPE value itself.
					direction_data.motion_no = (int)damage_type;
					direction_data.is_play_hit_fx = m_is_play_hit_fx;
					direction_data.is_dummy = is_dummy;

					// The start callback is wrapped, so the field is read and null-checked when
					// the animation starts; the end callback is passed as it stands now, so a
					// later change to it does not reach this direction.
					modelinfo.modelControl.playDirection(direction_data,
						_is_loop => {
							if(m_anim_start_callback != null)
							{
								m_anim_start_callback(_is_loop);
							}
						},
						m_anim_end_callback);
				}
					break;

				// 敵
				case BATTLE5_MEMBER_TYPE.ENEMY1:
				case BATTLE5_MEMBER_TYPE.ENEMY2:
				case BATTLE5_MEMBER_TYPE.ENEMY3:
				case BATTLE5_MEMBER_TYPE.ENEMY4:
				{
					// ENEMY1にまとめる
					BattleModelManage.ModelInfo modelinfo = BattleModelManage.Instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
					// Every enemy target is played on the ENEMY1 model, so a missing ENEMY1 model
					// skips the direction for all enemies.
					if (modelinfo == null) return;

					ModelControlBase.DirectionData direction_data = new ModelControlBase.DirectionData();
					direction_data.owner_member_type = m_damage_data.member_type;
					direction_data.member_type = BATTLE5_MEMBER_TYPE.ENEMY1;
					direction_data.res_cmd_parent = rescmd_parent;
					direction_data.res_cmd = rescmd;
					direction_data.role_id = role_id;
					// The actual enemy is passed only through this index from
					// BattleDefs.getEnemyMemberTypeIndex; damage_type does not reach enemy
					// directions.
					direction_data.motion_no = BattleDefs.getEnemyMemberTypeIndex(target);
					direction_data.is_play_hit_fx = m_is_play_hit_fx;
					direction_data.is_dummy = is_dummy;

					modelinfo.modelControl.playDirection(direction_data,
						_is_loop => {
							if(m_anim_start_callback != null)
							{
								m_anim_start_callback(_is_loop);
							}
						},
						m_anim_end_callback);
				}
					break;
			}
		}

		// 文字列からDAMAGE_TYPEに変換
		static public DAMAGE_TYPE cnvDamageType(string chara_hit_type)
		{
			// Tries values 0 up to the name count minus one in order and returns the first whose
			// name occurs anywhere in the input, so when several names occur the lowest value
			// wins; with no match Upper comes back. An input containing "Lower" and no earlier
			// name gives Lower.
			for(int i=0; i<System.Enum.GetNames(typeof(DAMAGE_TYPE)).Length; ++i)
			{
				DAMAGE_TYPE tmp = (DAMAGE_TYPE)i;
				if(chara_hit_type.Contains(tmp.ToString()))
				{
					// 該当するものあり
					return tmp;
				}
			}

			// 該当するものなし
			return DAMAGE_TYPE.Upper;
		}

		//------------------------------------------------------------
		// キャラ毎のダメージ情報
		//------------------------------------------------------------
		private class DamageData
		{
			// キャラ種別
			public BATTLE5_MEMBER_TYPE member_type;
			// ロールID
			public int role_id = -1;
			// 獲得・被弾命令
			public List<ResultCmdGroup> rescmdgrp_list;
			// 実行済みの獲得・被弾命令
			public List<ResultCmdGroup> old_rescmdgrp_list = new List<ResultCmdGroup>();

			// クリア
			public void clear()
			{
				// The pending list is nulled rather than emptied, which makes isValid false; the
				// executed list object is kept and emptied.
				member_type = BATTLE5_MEMBER_TYPE.NONE;
				role_id = -1;
				rescmdgrp_list = null;
				old_rescmdgrp_list.Clear();
			}

			// 判定
			public bool isValid()
			{
				// True only between setDamageData and the next clear; every lookup, add method and
				// notifyUIDirectEnd checks it first.
				return rescmdgrp_list != null;
			}

			public bool isEmpty()
			{
				// No data counts as empty, and executed groups are ignored, so this turns true
				// once triggers have moved every pending group.
				if (!isValid()) return true;

				if (rescmdgrp_list.Count > 0)
					return false;

				return true;
			}
		}

		//--------------------------------------------------
		private class ExecData
		{
			// 種別
			public enum TYPE
			{
				NONE,
				DUMMYATTACK,
				DAMAGE,
				BREAK,
				HEAL,
				BUFF,
				HPCUT,
				BUFFRELEASE,
				BUFFEFFECT,
				TRANCE
			}
			/// <summary>
			/// Stamped by the add method after grouping; execResultCommand reads it only to decide
			/// whether the system-message gate applies.
			/// </summary>
			public TYPE type;

			// ダミー
			public bool is_dummy;
			// ロールID
			public int role_id = -1;
			// ダメージ種別
			public DAMAGE_TYPE damage_type = DAMAGE_TYPE.Lower;
			/// <summary>
			/// Groups played together as one step; the first group's command and second argument
			/// decide what may merge into it.
			/// </summary>
			public List<ResultCmdGroup> rescmdgrp_list = new List<ResultCmdGroup>();
		}
	}
}
