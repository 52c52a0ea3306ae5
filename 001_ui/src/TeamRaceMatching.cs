/*
 * Runs the waiting room before a team race battle: the own room's members fill the arthur panels,
 * other rooms fill a list of panel sets, and 3D models for one chosen room stand on a field loaded
 * in PostStart. Server notices arrive through the public On methods, which add members, run the
 * start countdown, reset matching conditions or leave the scene. SetState applies each state
 * change once, and Exit disconnects and returns to the entry scene. Model entries and exits are
 * delayed by queued ModelInOut records that UpdateMember handles each frame, and Ready reports
 * loading finished only when that queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using proto;


public class TeamRaceMatching : TSceneBaseBehaviourSingleton<TeamRaceMatching>
{
	private enum STATE
	{
		None,
		Enter,
		Exit,
		Normal,
		Wait,
		Battle
	}
	/// <summary>
	/// Stays None until the map has loaded; Enter is set from PostStart, Battle when the countdown
	/// finishes, and Exit on failure, room deletion or the player quitting.
	/// </summary>
	private STATE m_state = STATE.None;

	/// <summary>
	/// Set on the first room deletion so the error dialog opens only once.
	/// </summary>
	private bool m_room_delete = false;

	/// <summary>
	/// Counter passed to SettingPlayer, raised for each player model created and reset to 0 in
	/// Awake and when another room is selected.
	/// </summary>
	private int m_number = 0;

	/// <summary>
	/// Countdown state: whole seconds still to show and the wall-clock time of the next one-second
	/// step.
	/// </summary>
	private bool m_count_active = false;
	private int m_count_num = 0;
	private DateTime m_count_next_time;

	[SerializeField] private TeamRaceMatchingQuitBtn m_quit_btn;
	[SerializeField] private TeamRaceMatchingPartyInfo m_party_info;
	[SerializeField] private TeamRaceMatchingInfoBelt m_info_belt;
	[SerializeField] private List<ui.battle.TeamRaceMatchingPanelSet> m_panel_set_list = new List<ui.battle.TeamRaceMatchingPanelSet>();

	private ui.cmn.CmnWindow02 m_confirmation_window = null;

	/// <summary>
	/// A delayed model change: when timter passes, In shows the hidden model and starts its wait
	/// animation, Out deletes the model.
	/// </summary>
	private class ModelInOut
	{
		public BATTLE5_MEMBER_TYPE member_type;
		public enum IN_OUT
		{
			In = 0,
			Out,
		}
		public IN_OUT inout = IN_OUT.In;
		public DateTime timter;
	}
	private List<ModelInOut> m_model_anim_list = new List<ModelInOut>();

	/// <summary>
	/// Room whose models are shown; below 0 means none was picked and only the own room's members
	/// get models.
	/// </summary>
	private long m_select_roomid = -1L;

	protected override void OnDestroy()
	{
		if (m_confirmation_window != null)
		{
			Destroy(m_confirmation_window.gameObject);
			m_confirmation_window = null;
		}

		if (TSingleton<chr.ChrLoader>.Instance != null)
		{
			TSingleton<chr.ChrLoader>.Instance.Release();
		}

		if (TSingleton<battle.MapLoader>.Instance != null)
		{
			TSingleton<battle.MapLoader>.Instance.Release();
		}

		for (int i = 0, max = m_panel_set_list.Count; i < max; ++i)
		{
			Destroy(m_panel_set_list[i]);
		}
		m_panel_set_list.Clear();

		// Unbinds the card and battle voice packages bound in Awake.
		if (ServiceLocator<SoundMgr>.instance)
		{
			foreach (string cpkName in CPKMgr.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE))
			{
				ServiceLocator<SoundMgr>.instance.unbindCpk(cpkName);
			}
			
			foreach (string cpkName in CPKMgr.Instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE))
			{
				ServiceLocator<SoundMgr>.instance.unbindCpk(cpkName);
			}
		}
		base.OnDestroy();
	}

	protected override void Awake()
	{
		if (ServiceLocator<SoundMgr>.instance != null)
		{
			ServiceLocator<SoundMgr>.instance.bindCpks(CPKMgr.Instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE));
			ServiceLocator<SoundMgr>.instance.bindCpks(CPKMgr.Instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE));
		}

		m_number = 0;
		base.Awake();
	}

	protected override void registAddScenes()
	{
		base.registAddScenes();

		m_addscene_list.Add(new AddScene("Party", true));
	}

	protected override IEnumerator PostStart()
	{
		gameObject.AddComponent<battle.BattleFieldSetter>();
		battle.BattleFieldSetter btl_field = battle.BattleFieldSetter.Instance;
		if (btl_field == null)
			yield break;

		// A failed placement load leaves the scene; after placement and map load, Enter is set
		// only if the state is still None, so an Exit set meanwhile is not overridden.
		btl_field.SettingPlacement("placement_race_room", (_) =>
			{
				if (!_)
				{
					SetState(STATE.Exit);
					return;
				}

				if (m_state == STATE.None)
				{
					btl_field.SettingCamera(battle.BattleCameraManage.CAMERA_TYPE.Matching, 0.0f);

					btl_field.SettingMap(-1, () =>
						{
							if (m_state == STATE.None)
							{
								SetState(STATE.Enter);
							}
						});
				}
			});

		yield return null;
	}

	protected override void OnUpdate()
	{
		UpdateCountdown();

		UpdateMember();
	}

	override public void notifyBack()
	{
		// Back only toggles the quit confirmation window, and only in Enter or Normal; in the
		// other states it does nothing.
		switch (m_state)
		{
		case STATE.None:
		case STATE.Exit:
		case STATE.Wait:
		case STATE.Battle:
			break;

		default:
			{
				if (IsOpenConfirmationWindow())
				{
					CloseConfirmationWindow();
				}
				else
				{
					OpenConfirmationWindow();
				}
			}
			break;
		}
	}

	public void OnMembersEntry(RoomMemberInfo member_info)
	{
		// Member notices are ignored before the field is ready and after leaving has started.
		if (m_state == STATE.None)
			return;

		if (m_state == STATE.Exit)
			return;

		SetupMember(member_info);

		Ready();
	}

	public void OnRoomDelete()
	{
		if (m_room_delete)
			return;

		m_room_delete = true;

		TSingleton<DialogMgr>.Instance.openErrorDialog(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 10, 20), (_) =>
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogClose(_);
				SetState(STATE.Exit);
			});
	}

	/// <summary>
	/// A closed battle server connection is handled like a room deletion unless the scene is
	/// already exiting.
	/// </summary>
	public void OnBattlesvClosed()
	{
		if (m_state == STATE.Exit)
			return;

		OnRoomDelete();
	}

	public void OnRoomCountdownStart(int countdown)
	{
		// Splits the millisecond countdown into the delay to the first step and the whole seconds
		// left; 3500 gives a 0.5 s delay and 3 seconds, while 3000 has no fraction, so the delay
		// becomes a full second and the count 2.
		float next = (countdown % 1000) / 1000.0f;
		float sec = countdown / 1000.0f;

		if (next == 0.0f)
		{
			next = 1.0f;
			--sec;
		}

		m_count_active = true;
		m_count_next_time = DateTime.Now.AddSeconds(next);
		m_count_num = (int)sec;

		if (m_count_num <= 0)
			return;

		m_info_belt.setMessage(TeamRaceMatchingInfoBelt.TYPE.WaitingStart, 0 < m_count_num ? m_count_num : 0);
	}

	public void OnRoomCountdownCancel()
	{
		m_count_active = false;
		m_info_belt.setMessage(TeamRaceMatchingInfoBelt.TYPE.PlayerWaiting, 0);
	}

	public void OnRoomCountdownFinish()
	{
		SetState(STATE.Battle);
	}

	public void OnRoomCountdownFailed(int result_code, string dispMessage)
	{
		// Closing the error dialog hides it and leaves the room.
		TSingleton<DialogMgr>.Instance.openErrorDialog(dispMessage, (go) =>
			{
				go.SetActive(false);
				SetState(STATE.Exit);
			});
	}

	public void OnSendRoomMatchingConditionReset()
	{
		// Offered only in Enter or Normal, and only while the party info is open.
		switch (m_state)
		{
		case STATE.None:
		case STATE.Exit:
		case STATE.Wait:
		case STATE.Battle:
			return;
		}

		if (!m_party_info.isOpen)
			return;

		TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
			StrTable.getString(200, 10, 11), 
			StrTable.getString(200, 10, 12), 
			StrTable.getString(100, 0, 0), 
			StrTable.getString(100, 0, 10), 
			() => 
			{
				TSingleton<BattlesvMgr>.Instance.m_btlsv_client.SendRoomMatchingConditionResetRequest();
				if (m_party_info.isOpen)
				{
					m_party_info.Close();
				}
			}, null, null, null, true);
	}

	public void OnRoomMatchingConditionReset()
	{
		if (m_party_info.isOpen)
		{
			m_party_info.Close();
		}
	}

	private void Close()
	{
		if (m_quit_btn.isOpen)
		{
			m_quit_btn.Close();
		}
	}

	private void SetState(STATE state)
	{
		// Repeated calls with the current state are ignored, so each state's entry actions run
		// once per change; m_state is written only after the actions, so they still see the old
		// state.
		if (m_state == state)
			return;

		switch (state)
		{
		case STATE.Enter:
			{
				m_quit_btn.Open();
				m_info_belt.Close();

				// The party info with the password opens only when TeamRaceMgr holds a non-empty
				// password.
				if (0 < TSingleton<TeamRaceMgr>.Instance.Pass.Length)
				{
					m_party_info.Open();
					m_party_info.SetPassword(TSingleton<TeamRaceMgr>.Instance.Pass);
				}
				SetupMember();

				Ready();
			}
			break;

		case STATE.Exit:
			{
				Close();
				// The switch to the team race entry scene waits until the disconnect callback
				// runs.
				TSingleton<BattlesvMgr>.Instance.Disconnect(true, () => 
				{ 
					TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAMRACE_ENTRY); 
				});
			}
			break;

		case STATE.Normal:
			if (!m_quit_btn.isOpen)
				m_quit_btn.Open();
			break;

		case STATE.Wait:
			CloseConfirmationWindow();

			if (m_quit_btn.isOpen)
				m_quit_btn.Close();
			break;

		case STATE.Battle:
			{
				Sound.onShotSE(Sound.SE_ID.ONLINE_BATTLE_START);
				TSingleton<TeamRaceMgr>.Instance.goToBattleScene();
			}
			break;
		}

		m_state = state;
	}

	private void SetupMember()
	{
		// Moves the own member type to slot 0 by swapping, so the own player takes the first
		// arthur panel; for USER3 the order becomes USER3, USER2, USER1, USER4.
		BATTLE5_MEMBER_TYPE[] user_type = { 
			BATTLE5_MEMBER_TYPE.USER1 , 
			BATTLE5_MEMBER_TYPE.USER2 , 
			BATTLE5_MEMBER_TYPE.USER3 , 
			BATTLE5_MEMBER_TYPE.USER4 
		};

		BATTLE5_MEMBER_TYPE no_type = TSingleton<BattlesvMgr>.Instance.m_player_member_type;
		for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; ++i)
		{
			if (user_type[i] == no_type)
			{
				user_type[i] = user_type[0];
				user_type[0] = no_type;
				break;
			}
		}

		// Each arthur panel gets the matching member of the own room or, when none exists, an
		// empty mercenary placeholder.
		int arthur_count = ui.battle.ArthurPanelSet.Instance.arthurpanels.Length;
		for (int i = 0; i < arthur_count; ++i)
		{
			RoomMemberInfo member_info = TSingleton<BattlesvMgr>.Instance.GetRaceRoomMemberInfo(user_type[i], TSingleton<TeamRaceMgr>.Instance.RoomId);
			if (member_info != null)
			{
				ui.battle.ArthurPanelSet.Instance.arthurpanels[i].initialize(user_type[i], member_info);
			}
			else
			{
				ui.battle.ArthurPanelSet.Instance.arthurpanels[i].initialize(user_type[i], ARTHUR_TYPE.MERCENARY, string.Empty, 0, 0, false);
			}
			ui.battle.ArthurPanelSet.Instance.setDisplay(ui.battle.ArthurPanelSet.DISPLAY.NORMAL);
		}

		// Fills the panel sets in order with every other room's index, skipping the own room and
		// any index once the panel sets run out.
		int idx = 0;
		int rr_max = TSingleton<BattlesvMgr>.Instance.m_tmrace_member_info_num;
		for (int i = 0; i < rr_max; ++i)
		{
			if (idx >= m_panel_set_list.Count)
				continue;

			if (TSingleton<TeamRaceMgr>.Instance.RoomId == TSingleton<BattlesvMgr>.Instance.getOrderOfRaceRoomID(i))
				continue;

			m_panel_set_list[idx++].initialize(i);
		}

		BATTLE5_MEMBER_TYPE min_user = BATTLE5_MEMBER_TYPE.USER1;
		BATTLE5_MEMBER_TYPE max_user = BATTLE5_MEMBER_TYPE.ENEMY1;
		// Replays every known member of every room through SetupMember, walking member types from
		// USER1 up to, not including, ENEMY1; the first missing member returns from the method.
		foreach (BattlesvMgr.RoomMemberInfoList member_list in TSingleton<BattlesvMgr>.Instance.m_tmrace_member_info_list)
		{
			long roomid = member_list.getRoomID();
			for (BATTLE5_MEMBER_TYPE user = min_user; user < max_user; ++user)
			{
				RoomMemberInfo member_info = TSingleton<BattlesvMgr>.Instance.GetRaceRoomMemberInfo(user, roomid);
				if (member_info == null)
					return;

				SetupMember(member_info);
			}
		}
	}

	private void SetupMember(RoomMemberInfo member_info)
	{
		if (m_state == STATE.Exit)
			return;

		// Another room's member goes to the panel set already holding that room, or else to the
		// first unused one (room id 0 or below), which is initialized for it first; if neither
		// exists, no panel changes.
		if (member_info.roomid != TSingleton<TeamRaceMgr>.Instance.RoomId)
		{
			ui.battle.TeamRaceMatchingPanelSet target = m_panel_set_list.Find((ui.battle.TeamRaceMatchingPanelSet _) =>
			{
				return _.getRoomID() == member_info.roomid; 
			});
			if (target == null)
			{
				target = m_panel_set_list.Find((ui.battle.TeamRaceMatchingPanelSet _) =>
				{
					return _.getRoomID() <= 0;
				});
				if (target != null)
					target.initialize(member_info);
			}
			if (target != null)
				target.RoomIn(member_info);

		}
		else
		{
			ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(member_info.member_type);
			if (panel != null)
			{
				panel.RoomIn(member_info);
			}
		}

		// Models are made only for the selected room, or for the own room while no room is
		// selected.
		if (m_select_roomid < 0 && member_info.roomid != TSingleton<TeamRaceMgr>.Instance.RoomId)
			return;
		if (m_select_roomid >= 0 && m_select_roomid != member_info.roomid)
			return;

		createModel(member_info);
	}

	private void createModel(RoomMemberInfo member_info)
	{
		// A player member (is_cpu 0) gets a hidden model plus an entry effect and is revealed 0.4
		// s later by UpdateMember; any other value removes the slot's model, through an exit
		// effect and a queued Out when a model exists, or at once otherwise.
		if (member_info.is_cpu == 0)
		{
			battle.BattleFieldSetter.Instance.SettingPlayer(++m_number, member_info.member_type, (ARTHUR_TYPE)member_info.arthur_type, member_info.costume_id, member_info.parts_ids, true, (_) =>
				{
					if (!_)
						return;

					TSingleton<EffectMgr>.EnsuredInstance.create3DAsync("ef_Btl_3D_MatchingIn", battle.BattleFieldSetter.Instance.GetPlayerPosition(member_info.member_type), Quaternion.identity, null, 0.0f, (fx_go) =>
						{
							if (fx_go == null)
								return;

							battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo(member_info.member_type);
							model_info.chara_model.ModelObject.gameObject.SetActive(false);

							ModelInOut anim = new ModelInOut();
							anim.member_type = member_info.member_type;
							anim.inout = ModelInOut.IN_OUT.In;
							anim.timter = DateTime.Now.AddSeconds(0.4f);
							m_model_anim_list.Add(anim);
						});
				});
		}
		else
		{
			battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo(member_info.member_type);
			if (model_info == null)
			{
				battle.BattleFieldSetter.Instance.DeleteModel(member_info.member_type);
			}
			else
			{
				TSingleton<EffectMgr>.EnsuredInstance.create3DAsync("ef_Btl_3D_MatchingOut", battle.BattleFieldSetter.Instance.GetPlayerPosition(member_info.member_type), Quaternion.identity, null, 0.0f, (_) =>
					{
						// If the exit effect cannot be created, the model is deleted immediately
						// instead of waiting.
						if (_ != null)
						{
							ModelInOut anim = new ModelInOut();
							anim.member_type = member_info.member_type;
							anim.inout = ModelInOut.IN_OUT.Out;
							anim.timter = DateTime.Now.AddSeconds(0.4f);
							m_model_anim_list.Add(anim);
						}
						else
						{
							battle.BattleFieldSetter.Instance.DeleteModel(member_info.member_type);
						}
					});
			}
		}
	}

	private void UpdateCountdown()
	{
		if (!m_count_active)
			return;

		DateTime now = DateTime.Now;
		if (m_count_next_time <= now)
		{
			// diff.Seconds counts whole seconds the step was missed by, so one frame can consume
			// several: 1.3 s late gives sec 2, moving both the next time and the count on by 2.
			TimeSpan diff = now - m_count_next_time;
			int sec = 1 + diff.Seconds;
			m_count_next_time = m_count_next_time.AddSeconds(sec);
			m_count_num -= sec;

			m_info_belt.setMessage(TeamRaceMatchingInfoBelt.TYPE.WaitingStart, 0 < m_count_num ? m_count_num : 0);

			// At a count of 0 the message shows 0 and the timer stays active once more; it turns
			// off when the count drops below 0.
			if (m_count_num < 0)
			{
				m_count_active = false;
			}
		}
	}

	private void UpdateMember()
	{
		if (0 < m_model_anim_list.Count)
		{
			DateTime now = DateTime.Now;
			// Walks backwards so RemoveAt does not skip the following entry.
			for (int i = m_model_anim_list.Count - 1; 0 <= i; --i)
			{
				if (m_model_anim_list[i].timter <= now)
				{
					BATTLE5_MEMBER_TYPE member_type = m_model_anim_list[i].member_type;
					switch (m_model_anim_list[i].inout)
					{
					case ModelInOut.IN_OUT.In:
						{
							battle.BattleModelManage.ModelInfo model_info = battle.BattleModelManage.Instance.GetModelInfo(member_type);
							model_info.chara_model.ModelObject.gameObject.SetActive(true);
							model_info.modelControl.playWaitAnimation(true, true);
						}
						break;

					case ModelInOut.IN_OUT.Out:
						battle.BattleFieldSetter.Instance.DeleteModel(member_type);
						break;
					}

					m_model_anim_list.RemoveAt(i);
				}
			}

			// Called on each frame the queue had entries; it only reports once the last queued
			// change has been removed.
			Ready();
		}
	}

	private void Ready()
	{
		// Loading is reported only when no model change is pending, and never while exiting.
		if (m_state == STATE.Exit)
			return;

		if (0 < m_model_anim_list.Count)
			return;

		TSingleton<BattlesvMgr>.Instance.m_btlsv_client.SendRoomLoadingFinish();
	}

	private bool IsOpenConfirmationWindow()
	{
		return m_confirmation_window != null && m_confirmation_window.isOpen;
	}

	private void OpenConfirmationWindow()
	{
		// The window is created once asynchronously and then reused; its left button leaves the
		// room.
		if (m_confirmation_window == null)
		{
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (_) =>
			{
				if (_ == null)
					return;

				m_confirmation_window = _.GetComponent<ui.cmn.CmnWindow02>();

				if (m_confirmation_window == null)
					return;

				m_confirmation_window.onLeftButtonFunc += () => { SetState(STATE.Exit); };
				m_confirmation_window.SetTitleText(StrTable.getString(200, 10, 11));
				m_confirmation_window.SetBodyText(StrTable.convTag(StrTable.getString(200, 10, 10)));
				m_confirmation_window.SetLeftButtonText(StrTable.getString(100, 0, 0));
				m_confirmation_window.SetRightButtonText(StrTable.getString(100, 0, 10));
				m_confirmation_window.SetAutoClose(true);
				m_confirmation_window.Open();
			}, this);
		}
		else
		{
			m_confirmation_window.Open();
		}
	}

	private void CloseConfirmationWindow()
	{
		if (IsOpenConfirmationWindow())
		{
			m_confirmation_window.Close();
		}
	}

	public void onClickTeamInfo(long roomid)
	{
		switch (m_state)
		{
		case STATE.Exit:
		case STATE.Wait:
		case STATE.Battle:
			return;
		}
		// Ignored while model changes are pending, so the previous room's animations finish first.
		if (0 < m_model_anim_list.Count)
			return;

		m_select_roomid = roomid;

		m_number = 0;
		BATTLE5_MEMBER_TYPE user_min = BATTLE5_MEMBER_TYPE.USER1;
		BATTLE5_MEMBER_TYPE user_max = BATTLE5_MEMBER_TYPE.ENEMY1;

		// First deletes the model in each member slot the selected room fills, then creates models
		// for the same members; both loops stop at the first missing member.
		for (BATTLE5_MEMBER_TYPE user = user_min; user < user_max; ++user)
		{
			RoomMemberInfo member_info = TSingleton<BattlesvMgr>.Instance.GetRaceRoomMemberInfo(user, roomid);
			if (member_info == null)
				return;

			battle.BattleFieldSetter.Instance.DeleteModel(member_info.member_type);
		}

		for (BATTLE5_MEMBER_TYPE user = user_min; user < user_max; ++user)
		{
			RoomMemberInfo member_info = TSingleton<BattlesvMgr>.Instance.GetRaceRoomMemberInfo(user, roomid);
			if (member_info == null)
				return;

			createModel(member_info);
		}
	}
}
