/*
 * Runs the team battle selection screen as a stack of three pages: HOME, a LARGE_ITEM list of boss
 * groups and a MIDDLE_ITEM list of bosses or difficulties inside the chosen group. The boss type
 * filter lives in TeamBtMgr. SetType stores a new filter, refreshes every child widget and always
 * drops back to the LARGE_ITEM page; SetPage swaps the lists, the back button sprite, the
 * background zoom and the solo tutorial scripts. A selection travels through
 * NotifySelectLargeItem, then NotifySelectMiddleItem, then OnSelectMiddleItem, which checks locks,
 * boss keys and BP before raising me_next_callback. Popup windows load on first use through
 * UIMgr.create2DAsync, are cached in fields for reuse and are destroyed in OnDestroy.
 */
using System;
using UnityEngine;

/// <summary>
/// The serialized widgets are wired in the scene. The window fields below start null and are filled
/// by async loads, and this component then owns and destroys those windows.
/// </summary>
public class TeamSlSt : TSceneBaseBehaviourSingleton<TeamSlSt>
{
	[SerializeField]
	private TeamSlStBackground m_bg = new TeamSlStBackground();
	[SerializeField]
	private TeamSlStBackBtn m_back_btn;
	[SerializeField]
	private TeamSlStSwitchBtn m_siwtch_btn;
	[SerializeField]
	private TeamSLStEventChangeBtn m_eventSiwtch_btn;
	[SerializeField]
	private TeamSlStLItemList m_large_item_list;
	[SerializeField]
	private TeamSlStMItemList m_middle_item_list;
	[SerializeField]
	private TeamSlStKeyScheduleBtn m_key_schedule_btns;
	[SerializeField]
	private UI_InOutObject m_reserve_btn;
	[SerializeField]
	private TeamSlStInfoController m_info_controler;
	/// <summary>
	/// Each window field is set inside the callback of its own create2DAsync call. After that the
	/// window is reused, and OnDestroy destroys its GameObject.
	/// </summary>
	private TeamSlStDropInfoWindow m_stage_info_window;
	private TeamSlStDefeatRankingWindow m_defeat_ranking_window;
	private TeamSlStPetitRaidRewardWindow m_petit_raid_reward_window;
	private ui.cmn.CmnWindowItemUse m_item_use_window;
	private ui.cmn.CmnWindow02 m_boss_key_use_window;
	private ui.cmn.CmnWindow06 m_boss_key_not_have_window;
	private ui.cmn.CmnWindow02 m_push_set_window;
	private GachaLineupItemInfoWindow m_item_info_window;
	private TeamSlStDeckLimitCardInfoWindow m_limit_card_info_window;
	/// <summary>
	/// Index of the group whose background was last drawn. Starting at -1, and being reset to -1 by
	/// SetType, forces the next NotifySelectLargeItem to redraw even when the index is the same.
	/// </summary>
	private int m_middle_item_idx = -1;
	/// <summary>
	/// Start positions passed to the list Open calls in SetPage. Only InitializePage makes them
	/// non-zero, and it puts them back to 0 once its jump is done.
	/// </summary>
	private int m_start_large_idx;
	private int m_start_middle_id;
	/// <summary>
	/// The buff chosen by OnSelectMiddleItem for a key-locked boss. The two key windows read it,
	/// and OnUnlockButton sends its id.
	/// </summary>
	private UserBuffCsvData m_select_buff_data;
	/// <summary>
	/// Tutorial scripts that start only in solo play, one for each list page. Every page change,
	/// type change and Close resumes them, and OnDestroy releases them.
	/// </summary>
	private Scriptor m_stage_select_scriptor;
	private Scriptor m_floor_select_scriptor;

	/// <summary>
	/// Only SetPage writes this, and SetPage clamps it to the PAGE range.
	/// </summary>
	public TeamSlSt.PAGE page { get; private set; }

	/// <summary>
	/// Raised by OnSelectMiddleItem once the chosen boss is unlocked and the player has enough BP
	/// to enter it.
	/// </summary>
	public event System.Action me_next_callback;

	/// <summary>
	/// Raised by SetPage when the page steps back to HOME, which lets the owner leave this screen.
	/// </summary>
	public event System.Action me_back_callback;

	/// <summary>
	/// Tears down everything this screen created: each cached window GameObject, both tutorial
	/// scriptors and the shared challenge confirm window. The fields are nulled so that later
	/// checks see the windows as gone.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.m_stage_info_window != null)
		{
			UnityEngine.Object.Destroy(this.m_stage_info_window.gameObject);
			this.m_stage_info_window = (TeamSlStDropInfoWindow) null;
		}
		if (this.m_defeat_ranking_window != null)
		{
			UnityEngine.Object.Destroy(this.m_defeat_ranking_window.gameObject);
			this.m_defeat_ranking_window = (TeamSlStDefeatRankingWindow) null;
		}
		if (this.m_petit_raid_reward_window != null)
		{
			UnityEngine.Object.Destroy(this.m_petit_raid_reward_window.gameObject);
			this.m_petit_raid_reward_window = (TeamSlStPetitRaidRewardWindow) null;
		}
		if (this.m_item_use_window != null)
		{
			UnityEngine.Object.Destroy(this.m_item_use_window.gameObject);
			this.m_item_use_window = (ui.cmn.CmnWindowItemUse) null;
		}
		if (this.m_boss_key_use_window != null)
		{
			UnityEngine.Object.Destroy(this.m_boss_key_use_window.gameObject);
			this.m_boss_key_use_window = (ui.cmn.CmnWindow02) null;
		}
		if (this.m_boss_key_not_have_window != null)
		{
			UnityEngine.Object.Destroy(this.m_boss_key_not_have_window.gameObject);
			this.m_boss_key_not_have_window = (ui.cmn.CmnWindow06) null;
		}
		if (this.m_push_set_window != null)
		{
			UnityEngine.Object.Destroy(this.m_push_set_window.gameObject);
			this.m_push_set_window = (ui.cmn.CmnWindow02) null;
		}
		if (this.m_item_info_window != null)
		{
			// Destroys the whole GameObject, as with the other windows.
			UnityEngine.Object.Destroy(this.m_item_info_window.gameObject);
			this.m_item_info_window = (GachaLineupItemInfoWindow) null;
		}
		if (this.m_limit_card_info_window != null)
		{
			UnityEngine.Object.Destroy(this.m_limit_card_info_window.gameObject);
			this.m_limit_card_info_window = (TeamSlStDeckLimitCardInfoWindow) null;
		}
		if (this.m_stage_select_scriptor != null)
		{
			// Resumed before release, in the same way every page change resumes the scripts. The
			// field is then cleared so Close and SetPage skip it.
			this.m_stage_select_scriptor.pause(false);
			this.m_stage_select_scriptor.release();
			this.m_stage_select_scriptor = (Scriptor) null;
		}
		if (this.m_floor_select_scriptor != null)
		{
			this.m_floor_select_scriptor.pause(false);
			this.m_floor_select_scriptor.release();
			this.m_floor_select_scriptor = (Scriptor) null;
		}
		// This window is reached through its own static instance and not through a field here, but
		// it is still destroyed along with this screen.
		if (ui.cmn.CmnChallengeConfirmWindow.instance != null)
			UnityEngine.Object.Destroy(ui.cmn.CmnChallengeConfirmWindow.instance.gameObject);
		// StoryMgr is kept when the scene entered is 11 (Story). In every other case it is released with
		// this screen.
		if (TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_STORY && TSingleton<StoryMgr>.instance != null)
			TSingleton<StoryMgr>.instance.release();
		// The base cleanup runs last, after all the windows owned by this screen are gone.
		base.OnDestroy();
	}

	/// <summary>
	/// Hooks SetTutorialGuide to the end of the scene's opening rendition. SetTutorialGuide removes
	/// itself again, so the guide update runs once per Initialize call.
	/// </summary>
	public void Initialize()
	{
		TSingleton<scene.SimpleSceneMgr>.instance.rendition_end_callback += new System.Action(this.SetTutorialGuide);
	}

	private void SetTutorialGuide()
	{
		// Removing a new delegate works because delegates compare equal when they have the same
		// target and the same method.
		TSingleton<scene.SimpleSceneMgr>.instance.rendition_end_callback -= new System.Action(this.SetTutorialGuide);
		this.m_siwtch_btn.UpdateGuide();
	}

	/// <summary>
	/// A non-zero team_battle_id asks for a jump straight to an entry. It is matched as a boss
	/// group id first, then as a boss id, then as a story id. A share_state of 1 also opens the
	/// window for that entry. A zero id, or an id that matches nothing, falls through to the
	/// default page setup at the end.
	/// </summary>
	public void InitializePage(int team_battle_id, long share_state)
	{
		if (team_battle_id != 0)
		{
			if (TSingleton<TeamBtMgr>.instance.SearchBossGroupID(team_battle_id))
			{
				this.m_start_large_idx = TSingleton<TeamBtMgr>.instance.mbossGrpSelect;
				// SetType has to run first: it sets page to LARGE_ITEM, which
				// NotifySelectLargeItem requires, and it resets m_middle_item_idx so the
				// background is redrawn.
				this.SetType(TSingleton<TeamBtMgr>.instance.mbossType);
				this.NotifySelectLargeItem(this.m_start_large_idx, share_state == 1L);
			}
			else if (TSingleton<TeamBtMgr>.instance.SearchBossID(team_battle_id))
			{
				this.m_start_large_idx = TSingleton<TeamBtMgr>.instance.mbossGrpSelect;
				this.m_start_middle_id = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
				this.SetType(TSingleton<TeamBtMgr>.instance.mbossType);
				// The group page is always opened here, so that the boss can be selected on the
				// MIDDLE_ITEM page. If the group is a stage quest, the call changes scene instead,
				// the page stays LARGE_ITEM and the next call does nothing.
				this.NotifySelectLargeItem(this.m_start_large_idx, true);
				// Selects the boss by its id; the detail flow in OnSelectMiddleItem runs only when
				// share_state is 1.
				this.NotifySelectMiddleItemFromBossID(team_battle_id, share_state == 1L);
			}
			else if (TSingleton<TeamBtMgr>.instance.SearchStoryID(team_battle_id))
			{
				this.m_start_large_idx = TSingleton<TeamBtMgr>.instance.mbossGrpSelect;
				// For a story match, the start position in the middle list is the story id taken
				// from TeamBtMgr.
				this.m_start_middle_id = TSingleton<TeamBtMgr>.instance.mstoryIdNow;
				this.SetType(TSingleton<TeamBtMgr>.instance.mbossType);
				this.NotifySelectLargeItem(this.m_start_large_idx, true);
			}
			else
			{
				// The id matched nothing. If the request came through the how-to-get-card flow, an
				// error is shown. Zeroing the id sends control on to the default setup below.
				if (TSingleton<GameMgr>.instance.how_to_get_card_id != 0)
					TSingleton<GameMgr>.instance.OpenHowToGetError(HOW_TO_GET_CARD_TYPE.TEAMBATTLE);
				team_battle_id = 0;
			}
			// Cleared after the jump so that later SetPage calls open both lists at their first
			// position.
			this.m_start_large_idx = 0;
			this.m_start_middle_id = 0;
			TSingleton<GameMgr>.instance.how_to_get_card_id = 0;
		}
		// A successful jump stops here. Only the zero id case and the no-match case go on to
		// choose a default type.
		if (team_battle_id != 0)
			return;
		// SetType below calls SetPage(LARGE_ITEM) again; this earlier call makes sure the page is
		// set even before a type is chosen.
		this.SetPage(TeamSlSt.PAGE.LARGE_ITEM, true);
		// When the event page asked for focus, the event group is shown if TeamBtMgr reports one,
		// and SPECIAL is shown otherwise.
		if (TSingleton<EventPageMgr>.instance.IsFocusFlg)
		{
			if (TSingleton<TeamBtMgr>.instance.IsEventBossGroup())
				this.SetType(TeamBtMgr.BOSS_TYPE.EVENT);
			else
				this.SetType(TeamBtMgr.BOSS_TYPE.SPECIAL);
		}
		else
		{
			// KEY and SCHEDULE are overlay types. Falling back uses mbossTypePrev, and when
			// that is itself KEY or SCHEDULE, mbossTypeConfigComp chooses NORMAL over
			// SPECIAL.
			switch (TSingleton<TeamBtMgr>.instance.mbossType)
			{
			case TeamBtMgr.BOSS_TYPE.NORMAL:
				// A player who has cleared every normal group is moved on to SPECIAL instead of
				// staying on NORMAL.
				if (TSingleton<TeamBtMgr>.instance.IsAllClearNormalBossGroup())
				{
					this.SetType(TeamBtMgr.BOSS_TYPE.SPECIAL);
					break;
				}
				this.SetType(TSingleton<TeamBtMgr>.instance.mbossType);
				break;
			default:
				this.SetType(TSingleton<TeamBtMgr>.instance.mbossType);
				break;
			case TeamBtMgr.BOSS_TYPE.KEY:
			case TeamBtMgr.BOSS_TYPE.SCHEDULE:
				switch (TSingleton<TeamBtMgr>.instance.mbossTypePrev)
				{
				case TeamBtMgr.BOSS_TYPE.KEY:
				case TeamBtMgr.BOSS_TYPE.SCHEDULE:
					if (TSingleton<TeamBtMgr>.instance.mbossTypeConfigComp)
					{
						this.SetType(TeamBtMgr.BOSS_TYPE.NORMAL);
						break;
					}
					this.SetType(TeamBtMgr.BOSS_TYPE.SPECIAL);
					break;
				default:
					this.SetType(TSingleton<TeamBtMgr>.instance.mbossTypePrev);
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Swaps between NORMAL and SPECIAL. EVENT goes to SPECIAL. From KEY or SCHEDULE the swap is
	/// based on mbossTypePrev.
	/// </summary>
	public void ChangeType()
	{
		// Stays NORMAL when TeamBtMgr has no instance. Example: the current type is KEY, the
		// previous type is EVENT and mbossTypeConfigComp is true, which reaches the default branch
		// and gives SPECIAL.
		TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
		if (TSingleton<TeamBtMgr>.instance != null)
		{
			switch (TSingleton<TeamBtMgr>.instance.mbossType)
			{
			case TeamBtMgr.BOSS_TYPE.NORMAL:
			case TeamBtMgr.BOSS_TYPE.EVENT:
				bossType = TeamBtMgr.BOSS_TYPE.SPECIAL;
				break;
			case TeamBtMgr.BOSS_TYPE.SPECIAL:
				bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
				break;
			case TeamBtMgr.BOSS_TYPE.KEY:
			case TeamBtMgr.BOSS_TYPE.SCHEDULE:
				switch (TSingleton<TeamBtMgr>.instance.mbossTypePrev)
				{
				case TeamBtMgr.BOSS_TYPE.NORMAL:
					bossType = TeamBtMgr.BOSS_TYPE.SPECIAL;
					break;
				case TeamBtMgr.BOSS_TYPE.SPECIAL:
					bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
					break;
				default:
					if (TSingleton<TeamBtMgr>.instance.mbossTypeConfigComp)
					{
						bossType = TeamBtMgr.BOSS_TYPE.SPECIAL;
						break;
					}
					bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
					break;
				}
				break;
			}
		}
		this.SetType(bossType);
	}

	/// <summary>
	/// From NORMAL, SPECIAL or EVENT this enters KEY. From KEY or SCHEDULE the result is the
	/// opposite of mbossTypePrev: for example, KEY with a previous type of NORMAL gives SPECIAL.
	/// Any other previous type keeps the NORMAL default.
	/// </summary>
	public void OnChangeKeyQuest(GameObject i_object)
	{
		TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
		switch (TSingleton<TeamBtMgr>.instance.mbossType)
		{
		case TeamBtMgr.BOSS_TYPE.NORMAL:
		case TeamBtMgr.BOSS_TYPE.SPECIAL:
		case TeamBtMgr.BOSS_TYPE.EVENT:
			bossType = TeamBtMgr.BOSS_TYPE.KEY;
			break;
		case TeamBtMgr.BOSS_TYPE.KEY:
		case TeamBtMgr.BOSS_TYPE.SCHEDULE:
			switch (TSingleton<TeamBtMgr>.instance.mbossTypePrev)
			{
			case TeamBtMgr.BOSS_TYPE.NORMAL:
				bossType = TeamBtMgr.BOSS_TYPE.SPECIAL;
				break;
			case TeamBtMgr.BOSS_TYPE.SPECIAL:
				bossType = TeamBtMgr.BOSS_TYPE.NORMAL;
				break;
			}
			break;
		}
		this.SetType(bossType);
	}

	public void OnChangeEventQuest(GameObject i_object)
	{
		// Does nothing when EVENT is already selected, so a repeat tap does not reset the page and
		// the lists.
		if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.EVENT)
			return;
		this.SetType(TeamBtMgr.BOSS_TYPE.EVENT);
	}

	public void OnChangeSchedule(GameObject i_object)
	{
		// Asks the server for the schedule, passing whether the play mode is solo. The type only
		// switches to SCHEDULE once OnScheduleShow gets a successful reply.
		TSingleton<TeamBtMgr>.instance.TeamBattleScheduleShowSend(TSingleton<TeamBtMgr>.instance.mplayMode == TeamBtMgr.PLAY_MODE.SOLO, new System.Action<proto.CommonReceiveData>(this.OnScheduleShow));
	}

	private void OnScheduleShow(proto.CommonReceiveData i_recv_data)
	{
		// A negative result code opens an error dialog that returns to home. On success the large
		// list counts are refreshed before SetType, which refreshes them again along with
		// everything else.
		if (i_recv_data.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref i_recv_data, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			this.m_large_item_list.UpdateItemCount();
			this.SetType(TeamBtMgr.BOSS_TYPE.SCHEDULE);
		}
	}

	/// <summary>
	/// Sends a schedule update for the selected group, or first asks the player to allow
	/// notifications. Nothing happens while the boss list is null or empty.
	/// </summary>
	public void OnChangePushState(GameObject i_object)
	{
		GameMgr gameMgr = TSingleton<GameMgr>.instance;
		TeamBtMgr teamBtMgr = TSingleton<TeamBtMgr>.instance;
		if (teamBtMgr.mbossList == null || teamBtMgr.mbossList.Count <= 0)
			return;
		// Reads the row at mbossGrpSelect; an index past the end of
		// the list throws here, while an empty or null list has already returned.
		int isPush = teamBtMgr.mbossList[teamBtMgr.mbossGrpSelect].IsPush ? 1 : 0;
		// Either IsPush on the group or a non-zero enable_flag sends the
		// schedule update at once. Only when both are zero does the player first see the window
		// that asks to turn notifications on.
		if (isPush != 0 || gameMgr.PushOptionInfo.enable_flag != 0)
		{
			teamBtMgr.TeamBattleScheduleUpdateSend(teamBtMgr.mplayMode == TeamBtMgr.PLAY_MODE.SOLO, teamBtMgr.mbossGrpInfo.boss_groupid, new System.Action<proto.CommonReceiveData>(this.OnUpdatePushState));
		}
		else
		{
			if (isPush != 0 || gameMgr.PushOptionInfo.enable_flag != 0)
				return;
			// The two-button window is loaded once. createWall is cleared in the callback whether
			// or not the load worked, and the window stays inactive until OnOpenPushSetWindow
			// opens it.
			if (this.m_push_set_window == null)
			{
				TSingleton<ScreenEffectMgr>.instance.createWall();
				UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
				{
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					if (i_result == null)
						return;
					this.m_push_set_window = i_result.GetComponent<ui.cmn.CmnWindow02>();
					i_result.SetActive(false);
					if (this.m_push_set_window == null)
						return;
					this.OnOpenPushSetWindow();
				}), (object) this);
			}
			else
				this.OnOpenPushSetWindow();
		}
	}

	/// <summary>
	/// Shared by the direct update path and the path through OnPushOptionChange. A successful reply
	/// only refreshes the large list rows.
	/// </summary>
	public void OnUpdatePushState(proto.CommonReceiveData i_recv_data)
	{
		if (i_recv_data.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref i_recv_data, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			this.m_large_item_list.UpdateListItems();
		}
	}

	/// <summary>
	/// Shows the screen for the current page. The wall raised here is cleared by the back button's
	/// open callback, so input stays blocked until that button has finished opening.
	/// </summary>
	public void Open()
	{
		TSingleton<ScreenEffectMgr>.instance.wall();
		this.m_bg.Open();
		this.m_back_btn.Open(new System.Action(() => TSingleton<ScreenEffectMgr>.instance.clearWall()));
		// The switch button, the event button, the key and schedule buttons and the reserve button
		// are shown only when this bit of unlock_feature_flag is set.
		if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 16384L) != 0L)
		{
			this.m_siwtch_btn.Open((System.Action) null);
			this.m_eventSiwtch_btn.Open((System.Action) null);
			this.SetKeyAndReserveBtn(TSingleton<TeamBtMgr>.instance.mbossType);
			this.SetEventBtn(TSingleton<TeamBtMgr>.instance.mbossType);
		}
		// Reopens only the list for the current page. The info controller is shown only on the
		// MIDDLE_ITEM page, and only when the group's stage_type is non-zero.
		if (this.page == TeamSlSt.PAGE.LARGE_ITEM)
			this.m_large_item_list.Open((System.Action) null);
		else if (this.page == TeamSlSt.PAGE.MIDDLE_ITEM)
		{
			this.m_middle_item_list.Open((System.Action) null);
			if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.stage_type != 0 && this.m_info_controler != null)
				this.m_info_controler.Open();
		}
		// Shows the ranking window again if it still reports being open while its GameObject is
		// inactive.
		if (this.m_defeat_ranking_window != null && this.m_defeat_ranking_window.is_open && !this.m_defeat_ranking_window.gameObject.activeSelf)
			this.m_defeat_ranking_window.gameObject.SetActive(true);
		this.SetMenuTitle();
	}

	/// <summary>
	/// Closes only the widgets that report is_open. The background stays when the page is HOME, and
	/// the tutorial scripts are resumed rather than released.
	/// </summary>
	public void Close()
	{
		if (this.page != TeamSlSt.PAGE.HOME)
			this.m_bg.Close();
		if (this.m_back_btn.is_open)
			this.m_back_btn.Close((System.Action) null);
		if (this.m_siwtch_btn.is_open)
			this.m_siwtch_btn.Close((System.Action) null);
		if (this.m_eventSiwtch_btn.is_open)
			this.m_eventSiwtch_btn.Close((System.Action) null);
		if (this.m_large_item_list.is_open)
			this.m_large_item_list.Close((System.Action) null);
		if (this.m_middle_item_list.is_open)
			this.m_middle_item_list.Close((System.Action) null);
		if (this.m_key_schedule_btns.is_open)
			this.m_key_schedule_btns.Close((System.Action) null);
		if (this.m_reserve_btn.is_open)
			this.m_reserve_btn.Close((System.Action) null);
		if (this.m_info_controler != null)
			this.m_info_controler.Close();
		if (this.m_stage_select_scriptor != null)
			this.m_stage_select_scriptor.pause(false);
		if (this.m_floor_select_scriptor == null)
			return;
		this.m_floor_select_scriptor.pause(false);
	}

	/// <summary>
	/// Ignored unless the LARGE_ITEM page is showing. The index is stored in TeamBtMgr first, so
	/// mbossGrpInfo below already describes the new group.
	/// </summary>
	public void NotifySelectLargeItem(int i_idx, bool is_open_win)
	{
		if (this.page != TeamSlSt.PAGE.LARGE_ITEM)
			return;
		TSingleton<TeamBtMgr>.instance.SetBossSelectGroupIndex(i_idx);
		if (this.m_middle_item_idx != i_idx)
		{
			// NORMAL groups use the stage background number of the group's first boss, which
			// assumes bosses has at least one entry.
			if (TSingleton<TeamBtMgr>.instanceNoCreate.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
			{
				proto.TeamBattleBossInfo bossInfo = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses[0];
				this.m_bg.bgSt.SetStage(bossInfo.bg_num);
			}
			else
			{
				// Other types use the group picture. When that is 0, the group is not a stage
				// quest and bosses is non-null, the first boss's picture is used: a group pictid
				// of 0 with bosses[0].pictid of 5 draws enemy 5.
				int pictId = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.pictid;
				if (pictId == 0 && !TeamBattleBossGroupInfoEx.IsStageQuest(TSingleton<TeamBtMgr>.instance.mbossGrpInfo) && TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses != null)
				{
					proto.TeamBattleBossInfo bossInfo = TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses[0];
					pictId = bossInfo.pictid;
				}
				this.m_bg.bgEn.SetEnemy(pictId);
			}
			this.m_middle_item_idx = i_idx;
		}
		// With is_open_win false the group is only selected and its background drawn; the page
		// does not change.
		if (!is_open_win)
			return;
		// A stage quest leaves this screen. Its return parameters are stored, and the next scene
		// is set to the stage start scene. Every other group opens the MIDDLE_ITEM page.
		if (TeamBattleBossGroupInfoEx.IsStageQuest(TSingleton<TeamBtMgr>.instance.mbossGrpInfo))
		{
			TSingleton<StageMgr>.instance.SetReturnParam(TSingleton<TeamBtMgr>.instance.mbossGrpInfo);
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_STAGE_START, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
		}
		else
			this.SetPage(TeamSlSt.PAGE.MIDDLE_ITEM, true);
	}

	/// <summary>
	/// Ignored unless the MIDDLE_ITEM page is showing. The stage info window's entry callback calls
	/// this with true, which runs the full selection checks.
	/// </summary>
	public void NotifySelectMiddleItem(int i_idx, bool is_open_win)
	{
		if (this.page != TeamSlSt.PAGE.MIDDLE_ITEM)
			return;
		TSingleton<TeamBtMgr>.instance.SetBossSelectDiffIndex(i_idx);
		if (!is_open_win)
			return;
		this.OnSelectMiddleItem();
	}

	/// <summary>
	/// Same as NotifySelectMiddleItem, but it picks the boss by id. InitializePage uses it for deep
	/// links.
	/// </summary>
	public void NotifySelectMiddleItemFromBossID(int i_bossID, bool is_open_win)
	{
		if (this.page != TeamSlSt.PAGE.MIDDLE_ITEM)
			return;
		TSingleton<TeamBtMgr>.instance.SetBossSelectBossID(i_bossID);
		if (!is_open_win)
			return;
		this.OnSelectMiddleItem();
	}

	/// <summary>
	/// The checks run in a fixed order: a boss lock shows the unlock conditions, then a story lock
	/// does the same, then a key requirement offers or explains the boss key, and only then is BP
	/// checked.
	/// </summary>
	public void OnSelectMiddleItem()
	{
		proto.TeamBattleBossInfo middleItemData = TSingleton<TeamBtMgr>.instance.mbossInfo;
		if (TSingleton<TeamBtMgr>.instance.mbossInfo != null && TSingleton<TeamBtMgr>.instance.mbossInfo.is_lock == 1)
		{
			this.SetLockInfoWindow(TSingleton<TeamBtMgr>.instance.mbossInfo);
		}
		else
		{
			if (TSingleton<TeamBtMgr>.instance.mstoryInfo != null && TSingleton<TeamBtMgr>.instance.mstoryInfo.is_lock == 1)
			{
				this.SetLockInfoWindow(TSingleton<TeamBtMgr>.instance.mstoryInfo);
				return;
			}
			if (middleItemData.IsLock())
			{
				this.m_select_buff_data = (UserBuffCsvData) null;
				// Takes the first buff in user_buff_id whose item the player holds enough of.
				// Example: for ids {7, 9}, where buff 7 needs 3 items and 2 are held while buff 9
				// needs 1 and 1 is held, buff 9 is chosen and the use window opens.
				foreach (int maUserBuffId in middleItemData.user_buff_id)
				{
					UserBuffCsvData userBuffCsvData = TSingleton<UserBuffDataContainer>.instance.getUserBuffCsvData(maUserBuffId);
					if (userBuffCsvData != null)
					{
						int haveItemNumFromId = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(userBuffCsvData.itemid);
						if (haveItemNumFromId >= userBuffCsvData.require_num)
						{
							this.m_select_buff_data = userBuffCsvData;
							break;
						}
					}
				}
				if (this.m_select_buff_data == null)
				{
					// No buff is affordable, so the first one supplies the shortage text in the
					// not-have window. This assumes user_buff_id has at least one entry.
					this.m_select_buff_data = TSingleton<UserBuffDataContainer>.instance.getUserBuffCsvData(middleItemData.user_buff_id[0]);
					if (this.m_boss_key_not_have_window == null)
					{
						TSingleton<ScreenEffectMgr>.instance.createWall();
						UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
						{
							TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
							if (i_result == null)
								return;
							this.m_boss_key_not_have_window = i_result.GetComponent<ui.cmn.CmnWindow06>();
							if (this.m_boss_key_not_have_window != null)
								this.OnOpenNotHaveBossKeyWindow();
						}), (object) this);
					}
					else
						this.OnOpenNotHaveBossKeyWindow();
				}
				else if (this.m_boss_key_use_window == null)
				{
					TSingleton<ScreenEffectMgr>.instance.createWall();
					UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
					{
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
						if (i_result == null)
							return;
						this.m_boss_key_use_window = i_result.GetComponent<ui.cmn.CmnWindow02>();
						i_result.SetActive(false);
						if (this.m_boss_key_use_window == null)
							return;
						this.OnOpenLockInfoWindow();
					}), (object) this);
				}
				else
					this.OnOpenLockInfoWindow();
			}
			else
			{
				// Solo play costs bp_use, and every other mode costs bp_use_half. mbossInfo is the
				// same object as middleItemData.
				int bpCost = TSingleton<TeamBtMgr>.instance.mplayMode != TeamBtMgr.PLAY_MODE.SOLO ? TSingleton<TeamBtMgr>.instance.mbossInfo.bp_use_half : TSingleton<TeamBtMgr>.instance.mbossInfo.bp_use;
				// A cost above the BP cap can never be paid, so it is an error and no heal is
				// offered. Example: with bp_max 50, a cost of 60 gives the error, while a cost of
				// 30 with 20 BP held opens the BP heal item window.
				if (TSingleton<GameMgr>.instance.user_info.bp_max < bpCost)
				{
					TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 500, 14), DialogMgr.ERROR_DIALOG_CB.CLOSE);
				}
				else
				{
					if (bpCost <= TSingleton<GameMgr>.instance.user_info.bp)
					{
						if (this.me_next_callback == null)
							return;
						this.me_next_callback();
					}
					else if (this.m_item_use_window == null)
					{
						TSingleton<ScreenEffectMgr>.instance.createWall();
						UIMgr.create2DAsync("Cmn_WindowItemUse", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
						{
							TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
							if (i_result == null)
								return;
							this.m_item_use_window = i_result.GetComponent<ui.cmn.CmnWindowItemUse>();
							if (this.m_item_use_window == null)
								return;
							this.m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
						}), (object) this);
					}
					else
						this.m_item_use_window.Open(ITEM_TYPE.BP_HEAL);
				}
			}
		}
	}

	/// <summary>
	/// Back key handling. It is ignored while a reward window or the stage info window is open. In
	/// KEY or SCHEDULE on the LARGE_ITEM page, back leaves the overlay type, using the same
	/// fallback as InitializePage.
	/// </summary>
	public override void notifyBack()
	{
		if (this.IsOpenRewardWindow())
			return;
		if (this.m_stage_info_window != null && this.m_stage_info_window.is_open)
			return;
		switch (TSingleton<TeamBtMgr>.instance.mbossType)
		{
		case TeamBtMgr.BOSS_TYPE.KEY:
		case TeamBtMgr.BOSS_TYPE.SCHEDULE:
			if (this.page == TeamSlSt.PAGE.LARGE_ITEM)
			{
				switch (TSingleton<TeamBtMgr>.instance.mbossTypePrev)
				{
				case TeamBtMgr.BOSS_TYPE.KEY:
				case TeamBtMgr.BOSS_TYPE.SCHEDULE:
					if (TSingleton<TeamBtMgr>.instance.mbossTypeConfigComp)
					{
						this.SetType(TeamBtMgr.BOSS_TYPE.NORMAL);
						break;
					}
					this.SetType(TeamBtMgr.BOSS_TYPE.SPECIAL);
					break;
				default:
					this.SetType(TSingleton<TeamBtMgr>.instance.mbossTypePrev);
					break;
				}
			}
			else
			{
				// On the MIDDLE_ITEM page of an overlay type, back moves one page with animation.
				if (this.page <= TeamSlSt.PAGE.HOME)
					break;
				this.SetPage(this.page - 1, true);
				break;
			}
			break;
		default:
			// In the other types back moves one page without animation. From LARGE_ITEM that
			// reaches HOME, which raises me_back_callback; on HOME it does nothing.
			if (this.page <= TeamSlSt.PAGE.HOME)
				break;
			this.SetPage(this.page - 1, false);
			break;
		}
	}

	/// <summary>
	/// When the boss's state is 0, a PlayerPrefs key named after the boss id is created with the
	/// value 0 if it does not exist yet. The reward lineup is then fetched, and the window is shown
	/// only after a reply with a non-negative result code.
	/// </summary>
	public void OpenStageInfoWindow(proto.TeamBattleBossInfo boss_info, proto.TeamBattleBossGroupInfo boss_group_info, System.Action close_callback = null)
	{
		if (boss_info.state == 0 && !PlayerPrefs.HasKey(boss_info.bossid.ToString()))
			PlayerPrefs.SetInt(boss_info.bossid.ToString(), 0);
		TSingleton<TeamBtMgr>.instance.TeamBattleScoreRewardLineup(boss_info.bossid, (System.Action<proto.CommonReceiveData>) (data =>
		{
			if (data.res_code < 0)
			{
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
			else
			{
				if (this.m_stage_info_window == null)
				{
					TSingleton<ScreenEffectMgr>.instance.createWall();
					UIMgr.create2DAsync("TeamSlSt_StageInfo", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
					{
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
						if (i_result == null)
							return;
						this.m_stage_info_window = i_result.GetComponent<TeamSlStDropInfoWindow>();
						if (this.m_stage_info_window == null)
							return;
						// close_callback is attached only in this branch, where the window is
						// first created. When the cached window is reused, the argument is not
						// used.
						if (close_callback != null)
							this.m_stage_info_window.preCloseCallback += close_callback;
						this.OnOpenStageInfoWindow(boss_info, boss_group_info);
					}), (object) this);
				}
				else
					this.OnOpenStageInfoWindow(boss_info, boss_group_info);
			}
		}));
	}

	/// <summary>
	/// Loads the ranking window the first time, then reuses it. Opening it activates the GameObject
	/// and lets the window load its own data.
	/// </summary>
	public void OpenDefeatRankingWindow()
	{
		if (this.m_defeat_ranking_window == null)
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			UIMgr.create2DAsync("TeamSlSt_DefeatRanking", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
			{
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				if (i_result == null)
					return;
				this.m_defeat_ranking_window = i_result.GetComponent<TeamSlStDefeatRankingWindow>();
				if (this.m_defeat_ranking_window == null)
					return;
				this.OnOpenDefeatRankingWindow();
			}), (object) this);
		}
		else
			this.OnOpenDefeatRankingWindow();
	}

	/// <summary>
	/// Loads the reward window once behind a creation wall, then fills it with the given lineup and
	/// boss data each time it is opened.
	/// </summary>
	public void OpenPetitRaidRewardWindow(proto.TeamBattleScoreRewardLineupReceiveData lineup_data, proto.TeamBattleBossInfo boss_info, proto.TeamBattleBossGroupInfo boss_group_info)
	{
		if (this.m_petit_raid_reward_window == null)
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			UIMgr.create2DAsync("TeamSlSt_RewardWindow", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
			{
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				if (i_result == null)
					return;
				this.m_petit_raid_reward_window = i_result.GetComponent<TeamSlStPetitRaidRewardWindow>();
				if (this.m_petit_raid_reward_window == null)
					return;
				this.OnOpenPetitRaidRewardWindow(lineup_data, boss_info, boss_group_info);
			}), (object) this);
		}
		else
			this.OnOpenPetitRaidRewardWindow(lineup_data, boss_info, boss_group_info);
	}

	/// <summary>
	/// Fills the card list on every call. The callback given to Open reopens the stage info window
	/// for the boss and group currently selected in TeamBtMgr.
	/// </summary>
	public void OpenDeckLimitCardListWindow(proto.DeckLimitCardShowReceiveData data)
	{
		if (this.m_limit_card_info_window == null)
		{
			UIMgr.create2DAsync("TeamSlSt_CardInfoWindow", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
			{
				if (i_result == null)
					return;
				this.m_limit_card_info_window = i_result.GetComponent<TeamSlStDeckLimitCardInfoWindow>();
				if (this.m_limit_card_info_window == null)
					return;
				this.m_limit_card_info_window.setCardInfoList(data.cards);
				this.m_limit_card_info_window.Open((System.Action) (() => this.OpenStageInfoWindow(TSingleton<TeamBtMgr>.instance.mbossInfo, TSingleton<TeamBtMgr>.instance.mbossGrpInfo)));
			}), (object) this);
		}
		else
		{
			this.m_limit_card_info_window.setCardInfoList(data.cards);
			this.m_limit_card_info_window.Open((System.Action) (() => this.OpenStageInfoWindow(TSingleton<TeamBtMgr>.instance.mbossInfo, TSingleton<TeamBtMgr>.instance.mbossGrpInfo)));
		}
	}

	/// <summary>
	/// False while the window has never been loaded.
	/// </summary>
	public bool isOpenPetitRaidRewardWindow()
	{
		if (this.m_petit_raid_reward_window == null)
			return false;
		return this.m_petit_raid_reward_window.is_open;
	}

	/// <summary>
	/// Routes by reward type. Sphere, card and buddy rewards use their own screens and do nothing
	/// when those screens have no instance. Every other type uses the item info window, which is
	/// loaded here once.
	/// </summary>
	public void OpenRewardWindow(proto.RewardInfo reward_info)
	{
		switch ((REWARD_TYPE) reward_info.type)
		{
		case REWARD_TYPE.SPHR:
			if (TSceneBaseBehaviourSingleton<SphrInfoScene>.instance != null)
			{
				TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.OpenFromSphrID(reward_info.reward_typeid);
				break;
			}
			break;
		case REWARD_TYPE.CARD_STACK:
		case REWARD_TYPE.CARD:
			if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance != null)
			{
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.set(reward_info, false);
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				break;
			}
			break;
		case REWARD_TYPE.BUDDY:
			if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance != null)
			{
				TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.OpenFromBuddyID(reward_info.reward_typeid);
				break;
			}
			break;
		default:
			if (this.m_item_info_window == null)
			{
				TSingleton<ScreenEffectMgr>.instance.wall();
				UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, new System.Action<GameObject>((GameObject i_result) =>
				{
					TSingleton<ScreenEffectMgr>.instance.clearWall();
					if (i_result == null)
						return;
					this.m_item_info_window = i_result.GetComponent<GachaLineupItemInfoWindow>();
					if (this.m_item_info_window == null)
					{
						// A loaded object without the expected component is destroyed, so it does
						// not stay in the scene and the field stays null.
						UnityEngine.Object.Destroy(i_result);
					}
					else
					{
						this.m_item_info_window.Initialize();
						this.m_item_info_window.open(reward_info, (System.Action) null);
					}
				}), (object) this);
				break;
			}
			this.m_item_info_window.open(reward_info, (System.Action) null);
			break;
		}
	}

	/// <summary>
	/// Checks only the card info window and the item info window; notifyBack uses this to ignore
	/// back while either is open.
	/// </summary>
	public bool IsOpenRewardWindow()
	{
		if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance != null && TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.isOpen())
			return true;
		if (this.m_item_info_window != null && this.m_item_info_window.is_open)
			return true;
		return false;
	}

	/// <summary>
	/// Refreshes the middle list rows before the confirm window is shown. The window is reached
	/// through its static instance and is opened only after a non-null load result.
	/// </summary>
	public void OpenChallengeConfirmWindow(System.Action close_callback = null)
	{
		this.m_middle_item_list.UpdateListItems();
		if (ui.cmn.CmnChallengeConfirmWindow.instance == null)
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			UIMgr.create2DAsync("Cmn_ChallengeConfirmWindow", Global.ANCHOR.C, Global.LAYER.N, (System.Action<GameObject>) (i_result =>
			{
				if (i_result == null)
					return;
				this.OnOpenChallengeConfirmWindow(close_callback);
			}), (object) this);
		}
		else
			this.OnOpenChallengeConfirmWindow(close_callback);
	}

	/// <summary>
	/// True when the card info window or the challenge confirm window is open.
	/// </summary>
	public bool IsOpenChallengeConfirmWindow()
	{
		if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance != null && TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.isOpen())
			return true;
		if (ui.cmn.CmnChallengeConfirmWindow.instance != null && ui.cmn.CmnChallengeConfirmWindow.instance.is_open)
			return true;
		return false;
	}

	/// <summary>
	/// One-button dialog whose body lists the unlock conditions of a locked story entry.
	/// </summary>
	public void SetLockInfoWindow(proto.StoryTeamBattleInfo i_data)
	{
		TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.STORY, 10, 20), this.SetText(i_data.unlock), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), (System.Action) null, (System.Action) null, (System.Action) null, (System.Action) null, Global.LAYER.N);
	}

	public void SetLockInfoWindow(proto.TeamBattleBossInfo boss_info)
	{
		TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.STORY, 10, 20), this.SetText(boss_info.unlock), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), (System.Action) null, (System.Action) null, (System.Action) null, (System.Action) null, Global.LAYER.N);
	}

	/// <summary>
	/// Builds up to three lines, and each line is added only when at least one of its fields is
	/// set. A newline goes in only when an earlier line was written, so there is no leading or
	/// doubled break.
	/// </summary>
	private string SetText(proto.StoryTeamBattleUnlockInfo info)
	{
		string x = string.Empty;
		if (info.name != string.Empty || info.difficulty != string.Empty)
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 120), (object) info.name, (object) info.difficulty);
		if (info.story_tab_name != string.Empty || info.story_sectionid != 0 || info.story_title != string.Empty)
		{
			if (info.name != string.Empty || info.difficulty != string.Empty)
				x += "\n";
			// The chapter number is the section id modulo 100, so a section id of 1203 shows as 3
			// next to the tab name.
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 120), (object) (info.story_tab_name + "第" + (object) (info.story_sectionid % 100) + "章"), (object) info.story_title);
		}
		if (info.story_sub_title != string.Empty)
		{
			if (info.name != string.Empty || info.difficulty != string.Empty || (info.story_tab_name != string.Empty || info.story_sectionid != 0 || info.story_title != string.Empty))
				x += "\n";
			// The sub title uses its own format string, which takes one argument where the other
			// lines take two.
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 121), (object) info.story_sub_title);
		}
		return x;
	}

	public string SetText(proto.TeamBattleBossUnlockInfo info)
	{
		string x = string.Empty;
		if (info.name != string.Empty || info.difficulty != string.Empty)
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 120), (object) info.name, (object) info.difficulty);
		if (info.story_tab_name != string.Empty || info.story_sectionid != 0 || info.story_title != string.Empty)
		{
			if (info.name != string.Empty || info.difficulty != string.Empty)
				x += "\n";
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 120), (object) (info.story_tab_name + "第" + (object) (info.story_sectionid % 100) + "章"), (object) info.story_title);
		}
		if (info.story_teambattle_group_name != string.Empty || info.story_teambattle_title != string.Empty)
		{
			if (info.name != string.Empty || info.difficulty != string.Empty || (info.story_tab_name != string.Empty || info.story_sectionid != 0 || info.story_title != string.Empty))
				x += "\n";
			// For bosses, the third line is the team battle group name and title, in the same
			// two-argument format as the first line.
			x += string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 120), (object) info.story_teambattle_group_name, (object) info.story_teambattle_title);
		}
		return x;
	}

	/// <summary>
	/// The central reset for a type change. It clears the drawn background index and stores the
	/// type before refreshing the widgets, because they read the type from TeamBtMgr. It always
	/// ends on the LARGE_ITEM page.
	/// </summary>
	private void SetType(TeamBtMgr.BOSS_TYPE i_type)
	{
		this.m_middle_item_idx = -1;
		TSingleton<TeamBtMgr>.instance.SetBossType(i_type);
		this.m_bg.SetType();
		this.m_back_btn.SetType();
		this.m_siwtch_btn.SetType();
		this.m_large_item_list.UpdateItemCount();
		this.m_middle_item_list.UpdateItemCount();
		this.SetKeyAndReserveBtn(i_type);
		this.SetEventBtn(i_type);
		this.SetPage(TeamSlSt.PAGE.LARGE_ITEM, true);
		if (this.m_stage_select_scriptor != null)
			this.m_stage_select_scriptor.pause(false);
		if (this.m_floor_select_scriptor == null)
			return;
		this.m_floor_select_scriptor.pause(false);
	}

	/// <summary>
	/// With the feature bit clear, both button sets are hidden. SCHEDULE shows only the reserve
	/// button; NORMAL, SPECIAL, KEY and EVENT show only the key and schedule buttons. Open is
	/// called only when a button is closed or inactive, so it is not opened a second time.
	/// </summary>
	private void SetKeyAndReserveBtn(TeamBtMgr.BOSS_TYPE i_type)
	{
		if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 16384L) == 0L)
		{
			this.m_key_schedule_btns.Hide();
			this.m_reserve_btn.Hide();
		}
		else
		{
			switch (i_type)
			{
			case TeamBtMgr.BOSS_TYPE.NORMAL:
			case TeamBtMgr.BOSS_TYPE.SPECIAL:
			case TeamBtMgr.BOSS_TYPE.KEY:
			case TeamBtMgr.BOSS_TYPE.EVENT:
				if (!this.m_key_schedule_btns.is_open || !this.m_key_schedule_btns.gameObject.activeSelf)
					this.m_key_schedule_btns.Open((System.Action) null);
				this.m_key_schedule_btns.UpdateDisp();
				this.m_reserve_btn.Hide();
				break;
			case TeamBtMgr.BOSS_TYPE.SCHEDULE:
				this.m_key_schedule_btns.Hide();
				if (!this.m_reserve_btn.is_open || !this.m_reserve_btn.gameObject.activeSelf)
					this.m_reserve_btn.Open((System.Action) null);
				break;
			}
		}
	}

	/// <summary>
	/// The event button shows only when the feature bit is set and TeamBtMgr reports an event
	/// running.
	/// </summary>
	private void SetEventBtn(TeamBtMgr.BOSS_TYPE type)
	{
		if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 16384L) == 0L || !TSingleton<TeamBtMgr>.instance.eventHolding)
		{
			this.m_eventSiwtch_btn.Hide();
		}
		else
		{
			if (!this.m_eventSiwtch_btn.is_open || !this.m_eventSiwtch_btn.gameObject.activeSelf)
				this.m_eventSiwtch_btn.Open((System.Action) null);
			this.m_eventSiwtch_btn.UpdateDisp();
		}
	}

	/// <summary>
	/// Values below 0 become HOME and values above 2 become MIDDLE_ITEM. Both tutorial scripts are
	/// resumed and the info controller is closed before the new page is built.
	/// </summary>
	private void SetPage(TeamSlSt.PAGE i_page, bool is_animation)
	{
		if ((int) i_page < 0)
			i_page = TeamSlSt.PAGE.HOME;
		if ((int) i_page > 2)
			i_page = TeamSlSt.PAGE.MIDDLE_ITEM;
		this.page = i_page;
		if (this.m_stage_select_scriptor != null)
			this.m_stage_select_scriptor.pause(false);
		if (this.m_floor_select_scriptor != null)
			this.m_floor_select_scriptor.pause(false);
		if (this.m_info_controler != null)
			this.m_info_controler.Close();
		switch (i_page)
		{
		case TeamSlSt.PAGE.HOME:
			if (this.me_back_callback != null)
			{
				this.me_back_callback();
				break;
			}
			break;
		case TeamSlSt.PAGE.LARGE_ITEM:
			this.SetMenuTitle();
			switch (TSingleton<TeamBtMgr>.instance.mbossType)
			{
			case TeamBtMgr.BOSS_TYPE.KEY:
			case TeamBtMgr.BOSS_TYPE.SCHEDULE:
				// In an overlay type the button shows BACK, because back returns to the previous
				// type instead of leaving the screen.
				this.m_back_btn.SetBtnSprite(TeamSlStBackBtn.TYPE.BACK);
				break;
			default:
				this.m_back_btn.SetBtnSprite(TeamSlStBackBtn.TYPE.HOME);
				break;
			}
			this.m_large_item_list.Open(this.m_start_large_idx, is_animation);
			this.m_middle_item_list.Hide();
			if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
				this.m_bg.bgSt.ZoomOut(true);
			if (TSingleton<TeamBtMgr>.instanceNoCreate.mplayMode == TeamBtMgr.PLAY_MODE.SOLO)
			{
				// The stage select tutorial is started only once. Its ScriptPause signal lets the
				// script pause itself through OnScriptPause.
				if (this.m_stage_select_scriptor == null)
					this.m_stage_select_scriptor = TSingleton<tutorial.TutorialMgr>.instance.runScript(TUTORIAL_FLAG.TEAMBT_SINGLESTAGESELECT);
				if (this.m_stage_select_scriptor != null)
					this.m_stage_select_scriptor.AddSignalFunc("ScriptPause", new ScriptorBase.SignalFunc(this.OnScriptPause));
				if (this.m_floor_select_scriptor == null)
					break;
				this.m_floor_select_scriptor.pause(false);
				break;
			}
			break;
		case TeamSlSt.PAGE.MIDDLE_ITEM:
			this.SetMenuTitle();
			this.m_back_btn.SetBtnSprite(TeamSlStBackBtn.TYPE.BACK);
			this.m_large_item_list.Hide();
			this.m_middle_item_list.Open(this.m_start_middle_id);
			if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
				this.m_bg.bgSt.ZoomIn(true);
			if (TSingleton<TeamBtMgr>.instanceNoCreate.mplayMode == TeamBtMgr.PLAY_MODE.SOLO)
			{
				if (this.m_floor_select_scriptor == null)
					this.m_floor_select_scriptor = TSingleton<tutorial.TutorialMgr>.instance.runScript(TUTORIAL_FLAG.TEAMBT_SINGLEFLOORSELECT);
				if (this.m_floor_select_scriptor != null)
					this.m_floor_select_scriptor.AddSignalFunc("ScriptPause", new ScriptorBase.SignalFunc(this.OnScriptPause));
				if (this.m_stage_select_scriptor != null)
					this.m_stage_select_scriptor.pause(false);
			}
			// The info controller opens only for groups with a non-zero stage_type, the same rule
			// Open follows.
			if (TSingleton<TeamBtMgr>.instance.mbossGrpInfo.stage_type != 0 && this.m_info_controler != null)
				this.m_info_controler.Open();
			break;
		}
	}

	/// <summary>
	/// HOME has no title, so no call is made. NORMAL uses the stage and floor titles, and every
	/// other type uses the enemy titles.
	/// </summary>
	private void SetMenuTitle()
	{
		menu.Title title = menu.Title.None;
		switch (this.page)
		{
		case TeamSlSt.PAGE.LARGE_ITEM:
			if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
			{
				title = menu.Title.StageSelect_Normal;
				break;
			}
			title = menu.Title.TeamSelectEnemy;
			break;
		case TeamSlSt.PAGE.MIDDLE_ITEM:
			if (TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.NORMAL)
			{
				title = menu.Title.FloorSelect_Normal;
				break;
			}
			title = menu.Title.TeamSelectEnemyDiff;
			break;
		}
		if (title == menu.Title.None)
			return;
		// The last argument is false only while the current scene is the tower quest entry scene.
		TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuTitle.SetQuestTitle(title, true, TSingleton<scene.SimpleSceneMgr>.instance.currentSceneID != (int) scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY);
	}

	/// <summary>
	/// Activates the window before filling it, because a reused window may be inactive.
	/// </summary>
	private void OnOpenStageInfoWindow(proto.TeamBattleBossInfo boss_info, proto.TeamBattleBossGroupInfo boss_group_info)
	{
		this.m_stage_info_window.gameObject.SetActive(true);
		this.m_stage_info_window.SetBossInfo(boss_info, boss_group_info);
		this.m_stage_info_window.Open();
		// The handler is added each time the window opens; the window drops it on close and after
		// an entry, so one entry click runs NotifySelectMiddleItem once.
		this.m_stage_info_window.onEntryCallBack += (System.Action<int>) (idx => this.NotifySelectMiddleItem(idx, true));
	}

	private void OnOpenDefeatRankingWindow()
	{
		this.m_defeat_ranking_window.gameObject.SetActive(true);
		this.m_defeat_ranking_window.OnOpenAndSetData();
	}

	private void OnOpenPetitRaidRewardWindow(proto.TeamBattleScoreRewardLineupReceiveData data, proto.TeamBattleBossInfo boss_info, proto.TeamBattleBossGroupInfo boss_group_info)
	{
		this.m_petit_raid_reward_window.gameObject.SetActive(true);
		this.m_petit_raid_reward_window.SetData(data, boss_info, boss_group_info);
		this.m_petit_raid_reward_window.Open();
	}

	private void OnOpenChallengeConfirmWindow(System.Action close_callback = null)
	{
		ui.cmn.CmnChallengeConfirmWindow.instance.Open();
		if (close_callback == null)
			return;
		ui.cmn.CmnChallengeConfirmWindow.instance.onCloseCallback += close_callback;
	}

	/// <summary>
	/// Hides the window when there is no chosen buff or its item has no data. The body shows the
	/// buff length in whole minutes, so a buff_time_sec of 90 shows 1. The button handlers added
	/// here are removed by both button handlers, so they do not pile up over repeated opens.
	/// </summary>
	private void OnOpenLockInfoWindow()
	{
		if (this.m_select_buff_data == null)
		{
			this.m_boss_key_use_window.gameObject.SetActive(false);
		}
		else
		{
			ItemCsvData itemCsvData = TSingleton<ItemDataContainer>.instance.getItemCsvData(this.m_select_buff_data.itemid);
			if (itemCsvData == null)
			{
				this.m_boss_key_use_window.gameObject.SetActive(false);
			}
			else
			{
				this.m_boss_key_use_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 32));
				this.m_boss_key_use_window.SetBodyText(StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 33, new object[4]
				{
					(object) (this.m_select_buff_data.buff_time_sec / 60),
					(object) itemCsvData.name,
					(object) this.m_select_buff_data.require_num,
					(object) TSingleton<ItemCache>.instance.GetHaveItemNumFromID(this.m_select_buff_data.itemid)
				}));
				this.m_boss_key_use_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 34));
				this.m_boss_key_use_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11));
				this.m_boss_key_use_window.onLeftButtonFunc += new System.Action(this.OnUnlockButton);
				this.m_boss_key_use_window.onRightButtonFunc += new System.Action(this.OnCancelUnlockButton);
				this.m_boss_key_use_window.Open();
			}
		}
	}

	/// <summary>
	/// Removes the handlers, sends the buff request and closes the window at once, without waiting
	/// for the reply. A reply with a non-negative result code refreshes both lists so the boss no
	/// longer shows as locked.
	/// </summary>
	private void OnUnlockButton()
	{
		this.ClearLockInfoWindowEvents();
		TSingleton<TeamBtMgr>.instance.UserBuffExecSend(this.m_select_buff_data.id, (System.Action<proto.CommonReceiveData>) (data =>
		{
			if (data.res_code < 0)
			{
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
			else
			{
				this.m_large_item_list.UpdateListItems();
				this.m_middle_item_list.UpdateListItems();
			}
		}));
		this.m_boss_key_use_window.Close();
	}

	private void OnCancelUnlockButton()
	{
		this.ClearLockInfoWindowEvents();
		this.m_boss_key_use_window.Close();
	}

	private void ClearLockInfoWindowEvents()
	{
		this.m_boss_key_use_window.onLeftButtonFunc -= new System.Action(this.OnUnlockButton);
		this.m_boss_key_use_window.onRightButtonFunc -= new System.Action(this.OnCancelUnlockButton);
	}

	/// <summary>
	/// Hides the window when no buff was chosen; otherwise its body shows the buff's shortage text.
	/// </summary>
	private void OnOpenNotHaveBossKeyWindow()
	{
		if (this.m_select_buff_data == null)
		{
			this.m_boss_key_not_have_window.gameObject.SetActive(false);
		}
		else
		{
			this.m_boss_key_not_have_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 30));
			this.m_boss_key_not_have_window.SetBodyText(StrTable.convTag(this.m_select_buff_data.not_enough_error_text));
			this.m_boss_key_not_have_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
			this.m_boss_key_not_have_window.onCenterButtonFunc += new System.Action(this.OnDecisionNotHaveBossKey);
			this.m_boss_key_not_have_window.Open();
		}
	}

	/// <summary>
	/// Removes its own handler before closing, so the next open adds exactly one.
	/// </summary>
	private void OnDecisionNotHaveBossKey()
	{
		this.m_boss_key_not_have_window.onCenterButtonFunc -= new System.Action(this.OnDecisionNotHaveBossKey);
		this.m_boss_key_not_have_window.Close();
	}

	/// <summary>
	/// Adds both button handlers on every open; the handler for each button clears them again
	/// through ClearPushSetWindowEvents.
	/// </summary>
	private void OnOpenPushSetWindow()
	{
		this.m_push_set_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
		this.m_push_set_window.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 100)));
		this.m_push_set_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
		this.m_push_set_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
		this.m_push_set_window.onLeftButtonFunc += new System.Action(this.OnDecisionPushSet);
		this.m_push_set_window.onRightButtonFunc += new System.Action(this.OnCancelPushSet);
		this.m_push_set_window.Open();
	}

	/// <summary>
	/// Closes the window, then listens on GameMgr for the reply to the push option change. The
	/// schedule update waits for that reply.
	/// </summary>
	private void OnDecisionPushSet()
	{
		this.ClearPushSetWindowEvents();
		this.m_push_set_window.Close();
		GameMgr gameMgr = TSingleton<GameMgr>.instance;
		gameMgr.onPushOptionChangeCallback += new System.Action<proto.CommonReceiveData>(this.OnPushOptionChange);
		gameMgr.PushOptionChangeSend(-1);
	}

	private void OnCancelPushSet()
	{
		this.ClearPushSetWindowEvents();
		this.m_push_set_window.Close();
	}

	private void ClearPushSetWindowEvents()
	{
		this.m_push_set_window.onLeftButtonFunc -= new System.Action(this.OnDecisionPushSet);
		this.m_push_set_window.onRightButtonFunc -= new System.Action(this.OnCancelPushSet);
	}

	private void OnPushOptionChange(proto.CommonReceiveData i_recv_data)
	{
		// Here only a result code of exactly 0 counts as success, where the other replies accept
		// any non-negative code.
		if (i_recv_data.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref i_recv_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
		else
		{
			// A non-zero enable_flag is stored locally, so the next OnChangePushState sends the
			// update straight away without asking again.
			TSingleton<GameMgr>.instance.PushOptionInfo.enable_flag = -1;
			TeamBtMgr teamBtMgr = TSingleton<TeamBtMgr>.instance;
			teamBtMgr.TeamBattleScheduleUpdateSend(teamBtMgr.mplayMode == TeamBtMgr.PLAY_MODE.SOLO, teamBtMgr.mbossGrpInfo.boss_groupid, new System.Action<proto.CommonReceiveData>(this.OnUpdatePushState));
		}
	}

	/// <summary>
	/// Signal handler for the tutorial scripts: the script pauses itself here, and it is resumed by
	/// the pause(false) calls in SetPage, SetType and Close.
	/// </summary>
	private void OnScriptPause(ScriptorBase i_scriptor)
	{
		i_scriptor.pause(true);
	}

	/// <summary>
	/// The order matters: notifyBack steps back with page - 1, and SetPage clamps values to the
	/// range from HOME through MIDDLE_ITEM.
	/// </summary>
	public enum PAGE
	{
		HOME,
		LARGE_ITEM,
		MIDDLE_ITEM,
	}
}
