/*
 * Runs the buddy (burst) skill area of the battle UI: one buddy slot, a row of burst skill slots,
 * a message shown when burst skills cannot be used, and an optional confirmation dialog. The usual
 * flow is selectDecide to choose a skill, then selectTarget until the target count is full, then
 * confirmBurstSkill, which either opens the dialog or calls onExecBurstSkill right away. Execution
 * notifies BattleDirectionMgr, clears the selection, and tells the slots, the hand slot set and
 * Arthur's panel. notifyInput and notifyInputEnd unlock and lock the buddy and skill slots. The
 * dialog loads asynchronously, and until it exists every open or close call does nothing.
 */
using battle;
using menu;
using ui.cmn;
using UnityEngine;

namespace ui.battle
{
	public class BuddySlotSet : TMonoBehaviourSingleton<BuddySlotSet>
	{
		//===========================================================
		// <T>バディースキル確認ダイアログを返す.</T> 
		//===========================================================
		public ui.cmn.CmnWindow02 burstSkillConfirmDialog
		{
			get { return m_burstskillconfirm_dialog; }
		}





		//===========================================================
		// 
		// MonoBehaviourBased variable.
		// 
		//===========================================================
		// バディスキルスロット.
		[SerializeField]
		private BuddySlot m_buddyslot = null;
		// バースト系スキルスロット.
		[SerializeField]
		private BurstSkillSlot[] m_burstskillslots;
		// メッセージグループ.
		[SerializeField]
		private MSG_GROUP m_msg_grp;





		//===========================================================
		// 
		// Non-MonoBehaviourBased variable.
		// 
		//===========================================================
		// バディースキル確認ダイアログ.
		private CmnWindow02 m_burstskillconfirm_dialog = null;
		// バディースキルを確認するかどうかのフラグ.
		private bool m_is_confirm_burstskill;
		




		//===========================================================
		/// <summary>
		/// 初期化を行う.
		/// </summary>
		/// <returns>TRUEが返った場合は正常に終了、FALSEが返った場合は異常終了.</returns>
		//===========================================================
		public bool initialize()
		{
			release();

			// An unset preference reads as 1, so confirmation is on by default; any nonzero value
			// turns it on.
			m_is_confirm_burstskill = (PlayerPrefs.GetInt(OptionWindow.SAVE_IS_CONFIRM_BURSTSKILL_VALUE_NAME, 1) != 0);

			// The tutorial always asks for confirmation, whatever the saved option says.
			if (TSingleton<BattleMgr>.Instance.isTutorial == true)
			{
				m_is_confirm_burstskill = true;
			}

			// There is one buddy slot, at index 0; burst skill slots take their array positions as
			// indexes.
			m_buddyslot.initialize(0);
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].initialize(i);
			}

			// 確認が必要かつ、ダイアログが作られていないなら.
			if (m_is_confirm_burstskill == true && m_burstskillconfirm_dialog == null)
			{
				// ダイアログ生成.
				UIMgr.create2DAsync("Party_BurstSkillConfirm", Global.getAnchor(Global.ANCHOR.C).transform, (GameObject obj) =>
				{
					// The dialog is created at most once per component and only while confirmation
					// is on; if loading yields no object, the field stays null and the dialog
					// calls do nothing.
					if (obj == null) { return; }
					m_burstskillconfirm_dialog = obj.GetComponent<CmnWindow02>();
					m_burstskillconfirm_dialog.gameObject.SetActive(false);
					// Only z is changed, to -191, and the dialog starts hidden.
					m_burstskillconfirm_dialog.transform.localPosition = new Vector3(m_burstskillconfirm_dialog.transform.localPosition.x, m_burstskillconfirm_dialog.transform.localPosition.y, -191.0f);

					// Auto close is turned off, so the dialog is closed explicitly by the handlers
					// below.
					m_burstskillconfirm_dialog.SetAutoClose(false);
					m_burstskillconfirm_dialog.SetLeftButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 0));
					m_burstskillconfirm_dialog.SetRightButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 10));
					m_burstskillconfirm_dialog.SetBodyText(StrTable.format(StrTable.MAIN_ID.BATTLE, 12, 0));

					// 左ボタン(はい).
					m_burstskillconfirm_dialog.onLeftButtonFunc += onExecBurstSkill;
					// 右ボタン(いいえ).
					m_burstskillconfirm_dialog.onRightButtonFunc += onCancelBurstSkill;
					// バックキー.
					m_burstskillconfirm_dialog.notifyBackFunc += onCancelBurstSkill;
				}, null);
			}

			return true;
		}

		//===========================================================
		/// <summary>
		/// リリースを行う.
		/// </summary>
		//===========================================================
		public void release()
		{
			m_buddyslot.release();
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].release();
			}
		}

		//===========================================================
		/// <summary>
		/// 設定を行う.
		/// </summary>
		//===========================================================
		public void set()
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();

			// 通常スキルが使用できないなら.
			bool isUseBurstSkill = data.arthur.isUseBurstSkill();
			// The message group is visible only while burst skills are unusable.
			m_msg_grp.obj.SetActive(!isUseBurstSkill);
			if (!isUseBurstSkill)
			{
				bool isSelf = data.arthur.isSelf();
				bool isBurst = data.arthur.isBurst();

				// Not being self takes precedence over not being in burst; if both checks pass but
				// skills are still unusable, the label keeps its previous text.
				if (!isSelf)
				{
					m_msg_grp.lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 13, 0);
				}
				else if (!isBurst)
				{
					m_msg_grp.lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 13, 1);
				}
			}

			m_buddyslot.set();
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].set();
			}
			
			// set ends with update, so slots and message position are refreshed right after new
			// data is applied.
			update();
		}

		//===========================================================
		/// <summary>
		/// 更新を行う.
		/// </summary>
		//===========================================================
		public void update()
		{
			m_buddyslot.update();
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].update();
			}

			bool isRecharge = false;

			// 再チャージになっているか.
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Checks the first buddy's burst skill slot values 0 through 3 and stops at the first
			// one that is present, not empty and recharging.
			for (int i = 0; i < 4; i++)
			{
				HandsData.BuddySlot.BUDDY.Skill skillSlot = data.arthur.hands_data.getBurstSkill(BATTLE5_BUDDY_TYPE.BUDDY1, (BATTLE5_BURST_SKILL_SLOT)i);

				if (skillSlot == null) continue;
				if (skillSlot.isEmpty() == true) continue;
				if (skillSlot.isReCharge() == false) continue;

				// A single recharging skill is enough to move the message to recharge_pos.
				isRecharge = true;
				break;
			}

			// RECHARGEなら文字の表示を下にさげる
			m_msg_grp.obj.transform.localPosition = isRecharge ? m_msg_grp.recharge_pos : m_msg_grp.pos;
		}

		//===========================================================
		/// <summary>
		/// バディースロットの選択更新.
		/// </summary>
		//===========================================================
		public void updateBuddySelect()
		{
			// バディスロットの選択を更新.
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].updateSelect();
			}

			// This component is told through its own singleton reference, which closes the
			// confirmation dialog.
			TMonoBehaviourSingleton<HandSlotSet>.Ref.notifySelectCancel();
			TMonoBehaviourSingleton<ArthurPanelSet>.Ref.notifySelectCancel();
			TMonoBehaviourSingleton<BuddySlotSet>.Ref.notifySelectCancel();
		}

		//===========================================================
		/// <summary>
		/// バーストスキルを返す.
		/// </summary>
		/// <param name="slot">バーストスキルスロットのインデックス.</param>
		/// <returns>バーストスキルを返す.</returns>
		//===========================================================
		public BurstSkill getBurstSkill(BATTLE5_BURST_SKILL_SLOT slot)
		{
			// Linear search by skill slot; returns null when no slot matches.
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				if (m_burstskillslots[i].burstskill.skill_slot == slot)
				{
					return m_burstskillslots[i].burstskill;
				}
			}

			return null;
		}

		//===========================================================
		/// <summary>
		/// バーストスキルを決定を指定する.
		/// </summary>
		/// <param name="burstskill">バーストスキル.</param>
		//===========================================================
		public void selectDecide(BurstSkill burstskill)
		{
			// A null skill, unusable burst skills, or a missing or empty data slot ends the call
			// with no sound and no change.
			if (burstskill == null) { return; }

			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			if (!data.arthur.isUseBurstSkill()) { return; }
			var burstskillslotdata = data.arthur.hands_data.getBurstSkill(BATTLE5_BUDDY_TYPE.BUDDY1, burstskill.skill_slot);
			if (burstskillslotdata == null) { return; }
			if (burstskillslotdata.isEmpty()) { return; }

			// A previously selected skill is cancelled even when the new one turns out to be
			// unusable below.
			var prev_burstskill = data.arthur.hands_data.getLastSelectBurstSkill();
			if (prev_burstskill != null)
			{
				// ひとつ前のスキルはキャンセル.
				selectCancel(getBurstSkill(BattleDefs.cnvIndex2BurstSkillSlot(data.arthur.hands_data.last_burstskill_idx)));
			}

			// 使用可能?
			if (burstskillslotdata.isUse(data.arthur.burst_gauge) == true)
			{
				//----------------------------------------------
				// 初期化.
				//----------------------------------------------
				var csvdata = burstskill.skill_csvdata;

				// 通知.
				burstskill.decide();

				// Decide data is filled before the hand and Arthur panels are notified, so they
				// can read the target kind and count from it.
				data.arthur.hands_data.burstskill_decide.initialize(burstskill.skill_slot, csvdata);
				TMonoBehaviourSingleton<HandSlotSet>.Ref.notifySelectDecide(csvdata.target);
				TMonoBehaviourSingleton<ArthurPanelSet>.Ref.notifySelectDecide(csvdata.target);

				switch (csvdata.target)
				{
					// For hand selection the target count is capped by what the hand offers; for
					// example, a skill allowing 3 targets with only 2 available gets target_num 2,
					// so isTargetMax can be reached.
					case SKILL_TARGET.HAND_SELECT:
						// 最大数が守護獣の数よりも多い場合は最大数に修正.
						if (data.arthur.hands_data.burstskill_decide.target_num > TMonoBehaviourSingleton<HandSlotSet>.Ref.getTargetNum())
						{
							data.arthur.hands_data.burstskill_decide.target_num = TMonoBehaviourSingleton<HandSlotSet>.Ref.getTargetNum();
						}
						break;

					default:
						break;
				}
			}
			// 使用不可能なら.
			else
			{
				// Not enough burst gauge gives only an error sound; the earlier selection has
				// already been cancelled.
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR);
			}
		}

		//===========================================================
		/// <summary>
		/// BurstSkill選択キャンセル処理.
		/// </summary>
		/// <param name="burstskill">BurstSkill情報クラス.</param>
		//===========================================================
		public void selectCancel(BurstSkill burstskill)
		{
			if( burstskill == null){ return; }

			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();

			// The skill view is cancelled and the decide data cleared before the three panels are
			// told, so they see an empty selection.
			burstskill.cancel();
			data.arthur.hands_data.burstskill_decide.clear();
			TMonoBehaviourSingleton<HandSlotSet>.Ref.notifySelectCancel();
			TMonoBehaviourSingleton<ArthurPanelSet>.Ref.notifySelectCancel();
			TMonoBehaviourSingleton<BuddySlotSet>.Ref.notifySelectCancel();
		}

		//===========================================================
		/// <summary>
		/// 全BurstSkill選択キャンセル処理.
		/// </summary>
		//===========================================================
		public void selectCancelAll()
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Clears all buddy selections in the data, then refreshes every slot and notifies the
			// panels.
			data.arthur.hands_data.clearSelectBuddy();
			updateBuddySelect();
		}

		//===========================================================
		/// <summary>
		/// ターゲット選択処理.
		/// </summary>
		/// <param name="target">ターゲットタイプ.</param>
		//===========================================================
		public void selectTarget(BATTLE5_MEMBER_TYPE target)
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Once the count is full, further taps are ignored; the target index is stored as an
			// int.
			if (data.arthur.hands_data.burstskill_decide.isTargetMax()) { return; }
			data.arthur.hands_data.setBurstSkillTarget((int)target);

			Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);

			TMonoBehaviourSingleton<ArthurPanelSet>.Ref.notifyUpdateTarget();

			// 全部選んだ.
			if (data.arthur.hands_data.burstskill_decide.isTargetMax())
			{
				// Reaching the maximum with this tap moves straight on to confirmation or
				// execution.
				confirmBurstSkill();
			}
		}

		//===========================================================
		/// <summary>
		/// ターゲット選択処理.
		/// </summary>
		/// <param name="target">ターゲットタイプ.</param>
		//===========================================================
		public void selectTarget(BATTLE5_CARD_TYPE target)
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			if (data.arthur.hands_data.burstskill_decide.isTargetMax()) { return; }
			data.arthur.hands_data.setBurstSkillTarget((int)target);

			Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);

			// Card targets refresh the hand slot set, while member targets in the other overload
			// refresh Arthur's panel.
			TMonoBehaviourSingleton<HandSlotSet>.Ref.notifyUpdateTarget();

			// 全部選んだ.
			if (data.arthur.hands_data.burstskill_decide.isTargetMax())
			{
				confirmBurstSkill();
			}
		}

		//===========================================================
		/// <summary>
		/// ターゲットから削除.
		/// </summary>
		/// <returns>なし.</returns>
		/// <param name="target">ターゲットタイプ.</param>
		//===========================================================
		public void removeTarget(BATTLE5_CARD_TYPE target)
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Removal is also refused once the count is full, so a completed selection can only be
			// undone by cancelling.
			if (data.arthur.hands_data.burstskill_decide.isTargetMax()) { return; }
			data.arthur.hands_data.burstskill_decide.removeTarget((int)target);

			Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);

			TMonoBehaviourSingleton<HandSlotSet>.Ref.notifyUpdateTarget();
		}

		

		//===========================================================
		/// <summary>
		/// バディースキルを選択したときに確認する最大数になっているか確認する.
		/// </summary>
		//===========================================================
		private void confirmBurstSkill()
		{
			// バディースキル確認をする。
			if (m_is_confirm_burstskill == true)
			{
				// 確認ダイアログを開く.
				opencloseBurstSkillConfirmDialog(true);
			}
			// バディースキル確認をしない。
			else
			{
				// 即バディースキルを発動する.
				onExecBurstSkill();
			}
		}

		//===========================================================
		/// <summary>
		/// バディースキルを発動する.
		/// </summary>
		//===========================================================
		private void onExecBurstSkill()
		{
			// ダイアログが開いてたなら.
			if (m_is_confirm_burstskill == true && !isOpenBurstSkillConfirmDialog()) { return; }

			// バディースキル発動通知を先にする.
			TSingleton<BattleDirectionMgr>.Instance.notifyBurstSkillExec();

			// ダイアログを閉じる.
			opencloseBurstSkillConfirmDialog(false);

			// 選択状態を解除.
			selectCancelAll();
			
			// Slots are notified only after the selection has been cleared above.
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].notifyBurstSkillExec();
			}

			// The hand slot set, Arthur's panel and this set each get the burst skill decide
			// notice; for this set, that closes the dialog.
			TMonoBehaviourSingleton<HandSlotSet>.Ref.notifyTargetDecide(SELECT_KIND.BURST_SKILL);
			TMonoBehaviourSingleton<ArthurPanelSet>.Ref.notifyTargetDecide(SELECT_KIND.BURST_SKILL);
			TMonoBehaviourSingleton<BuddySlotSet>.Ref.notifyTargetDecide(SELECT_KIND.BURST_SKILL);

			// 疑似的に演出が始まったのを知らせる.
			TSingleton<ScreenEffectMgr>.Instance.wall();
		}

		//===========================================================
		/// <summary>
		/// キャンセルを行なう.
		/// </summary>
		//===========================================================
		private void onCancelBurstSkill()
		{
			// ボタンが開いてたなら.
			if (m_is_confirm_burstskill == true && !isOpenBurstSkillConfirmDialog()) { return; }

			// ダイアログを閉じる.
			opencloseBurstSkillConfirmDialog(false);

			// 選択状態を解除.
			selectCancelAll();
		}

		//===========================================================
		/// <summary>
		/// 入力の開始を知らせる.
		/// </summary>
		//===========================================================
		public void notifyInputStart()
		{
			update();

			// バディスキルスロットにも状態を伝える.
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].notifyInputStart();
			}
		}

		//===========================================================
		/// <summary>
		/// 入力の知らせる.
		/// </summary>
		//===========================================================
		public void notifyInput()
		{
			// Unlocks the buddy and every burst skill slot; notifyInputStart only refreshes them
			// and does not unlock.
			setLockBuddy(false);
		}

		//===========================================================
		/// <summary>
		/// 入力の終了を知らせる.
		/// </summary>
		//===========================================================
		public void notifyInputEnd()
		{
			// At input end the slots are locked before the selection is cleared and the dialog is
			// closed.
			setLockBuddy(true);

			// スキルの選択状態解除.
			selectCancelAll();

			// バディースキルが開いていたら閉じる.
			opencloseBurstSkillConfirmDialog(false);
		}

		//===========================================================
		/// <summary>
		/// 選択のキャンセルを知らせる.
		/// </summary>
		//===========================================================
		public void notifySelectCancel()
		{
			// バディースキルが開いていたら閉じる.
			opencloseBurstSkillConfirmDialog(false);
		}

		//===========================================================
		/// <summary>
		/// 選択の決定を知らせる.
		/// </summary>
		/// <param name="kind">入力シーンの種類.</param>
		//===========================================================
		public void notifyTargetDecide(SELECT_KIND kind)
		{
			// バディースキルが開いていたら閉じる.
			opencloseBurstSkillConfirmDialog(false);
		}

		//===========================================================
		/// <summary>
		/// 切断を知らせる.
		/// </summary>
		//===========================================================
		public void notifyDisconnect()
		{
			// バディースキルが開いていたら閉じる.
			opencloseBurstSkillConfirmDialog(false);
		}

		//===========================================================
		/// <summary>
		/// 部屋復帰を知らせる.
		/// </summary>
		//===========================================================
		public void notifyRoomComeback()
		{
			// Returning to the room clears the buddy slot and every burst skill slot without
			// reloading data; a later set fills them again.
			m_buddyslot.clear();
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].clear();
			}
		}





		//===========================================================
		/// <summary>
		/// バディの選択ロック中か設定する.
		/// </summary>
		//===========================================================
		private void setLockBuddy(bool isLock)
		{
			// The same lock value goes to the buddy and to every burst skill.
			m_buddyslot.buddy.setLock(isLock);
			for (int i = 0; i < m_burstskillslots.Length; ++i)
			{
				m_burstskillslots[i].burstskill.setLock(isLock);
			}
		}

		//===========================================================
		/// <summary>
		/// バディースキル確認ダイアログを開閉する.
		/// </summary>
		//===========================================================
		private void opencloseBurstSkillConfirmDialog(bool isOpen)
		{
			// Before the async load finishes, the field is null and opening or closing does
			// nothing.
			if (m_burstskillconfirm_dialog == null) { return; }
			if (isOpen)
			{
				m_burstskillconfirm_dialog.Open();
			}
			else
			{
				m_burstskillconfirm_dialog.Close();
			}
		}

		//===========================================================
		/// <summary>
		/// バディースキル確認ダイアログが開いているか判定する.
		/// </summary>
		/// <returns>trueで開いている.</returns>
		//===========================================================
		private bool isOpenBurstSkillConfirmDialog()
		{
			if (m_burstskillconfirm_dialog == null) { return false; }
			// The window's IsOpened is used as the open state; a dialog that has not loaded yet counts
			// as closed.
			return m_burstskillconfirm_dialog.IsOpened == true;
		}





		/// <summary>
		/// Serializable, so the object, label and both positions are set in the inspector; update
		/// picks between pos and recharge_pos.
		/// </summary>
		[System.Serializable]
		private struct MSG_GROUP
		{
			public GameObject obj;
			public UILabel lbl;
			public Vector3 pos;
			public Vector3 recharge_pos;
		};
	}
}
