/*
 * Drives the home entry of the main menu: it turns HomeNotificationInfo into lock, new and count
 * badges, and routes button clicks to scenes, dialogs or the battle menu. SetNotification sets the
 * badge state, and each click handler reads it back through m_pop_lock.IsShowSub. A lock badge
 * that is showing refuses navigation with an error dialog and the lock sound. Two pages share the
 * item: TOP uses sub-menu 1 and STORY uses sub-menu 2, and m_page decides which one OpenMenu and
 * CloseMenu animate. Click handlers first require manager input to be enabled, and sub buttons
 * also require that no animation is playing.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using proto;
using scene;
using ui.common;

namespace menu
{
public class Menu_HomeItem : Menu_Item
{
	/// <summary>
	/// Set by SetPage or onClickStory; TOP pairs with sub-menu 1 and STORY with sub-menu 2.
	/// </summary>
	private enum PAGE
	{
		TOP = 0,
		STORY,
	}

	/// <summary>
	/// Indices into m_pop_new, which SetNotification passes as raw ints, for example 3 for STORY
	/// and 4 for MISSION.
	/// </summary>
	private enum NEW
	{
		MAIN_STORY = 0,
		SUB_STORY,
		CARD_CL,
		STORY,
		MISSION,
	}

	/// <summary>
	/// Indices into m_pop_lock, used as raw ints both by SetNotification and by the click handlers
	/// that check them.
	/// </summary>
	private enum LOCK
	{
		STORY = 0,
		QUEST,
		MAIN_STORY,
		SUB_STORY,
		CARD_CL,
		PRESENT,
		ARENA,
		MISSION,
		TOWER,
		QUEST_EVENT,
		ARENA_EVENT,
	}

	/// <summary>
	/// Indices into m_pop_batch count badges; index 0 is the present count that Update polls.
	/// </summary>
	private enum BATCH
	{
		PRESENT = 0,
		MISSION,
		CHALLENGE,
		CHALLENGE_EVENT,
	}

	private enum PVP
	{
		RANK = 0,
	}

	private enum TEAMRACE
	{
		RACE = 0,
	}

	[SerializeField]
	private Menu_Pop m_pop_new;

	[SerializeField]
	private Menu_Pop m_pop_batch;

	[SerializeField]
	private Menu_Pop m_pop_lock;

	[SerializeField]
	private Menu_Pop m_pop_pvp;

	[SerializeField]
	private Menu_Pop m_pop_teamrace;

	[SerializeField]
	private UI_Animation m_present_anim;

	[SerializeField]
	private BannerList m_banner_list;

	/// <summary>
	/// Loaded lazily by onClickOption on first use and destroyed in OnDestroy.
	/// </summary>
	private OptionWindow optionWindow;

	/// <summary>
	/// True while the async option window load is in flight, so repeated clicks do not start a
	/// second load.
	/// </summary>
	private bool m_option_loading;

	private PAGE m_page;

	/// <summary>
	/// Destroys the lazily loaded option window and clears the reference before the base teardown.
	/// </summary>
	protected override void OnDestroy()
	{
		if (optionWindow != null)
		{
			UnityEngine.Object.Destroy(optionWindow.gameObject);
			optionWindow = null;
		}
		base.OnDestroy();
	}

	protected void Start()
	{
		m_pop_new.gameObject.SetActive(false);
		m_pop_batch.gameObject.SetActive(false);
		m_pop_lock.gameObject.SetActive(false);
		m_pop_pvp.gameObject.SetActive(false);
		m_pop_teamrace.gameObject.SetActive(false);
		// In event-coop mode the top page hides button 05 and moves button 04 to button 03's x
		// position, keeping button 04's own y and z.
		if (null != GameMgr.GetIns() && GameMgr.GetIns().IsEventCoop())
		{
			GameObject homeBtn05 = m_sub_menu[1].gameObject.transform.FindChild("Menu_HomeBtn05").gameObject;
			if (null != homeBtn05)
			{
				homeBtn05.SetActive(false);
			}
			GameObject homeBtn03 = m_sub_menu[1].gameObject.transform.FindChild("Menu_HomeBtn03").gameObject;
			GameObject homeBtn04 = m_sub_menu[1].gameObject.transform.FindChild("Menu_HomeBtn04").gameObject;
			if (null != homeBtn03 && null != homeBtn04)
			{
				homeBtn04.transform.position = new Vector3(homeBtn03.transform.position.x, homeBtn04.transform.position.y, homeBtn04.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Polls the present count every frame, so the animation starts or stops whenever that count
	/// changes, not only when SetNotification runs.
	/// </summary>
	protected void Update()
	{
		if (0 < m_pop_batch.GetBatchNum(0))
		{
			if (!m_present_anim.IsPlaying())
			{
				m_present_anim.PlayAnimation();
			}
		}
		else if (m_present_anim.IsPlaying())
		{
			m_present_anim.StopAnimation();
		}
	}

	/// <summary>
	/// Reads single bits of unlock_feature_flag: bits 12 and 13 for quest, bits 8, 9 and 10 for the
	/// three story entries, bit 28 for arena, bit 6 for present and bit 27 for mission. Story is
	/// new when any of the main, sub or event story values is nonzero.
	/// </summary>
	public override void SetNotification(HomeNotificationInfo _data)
	{
		bool isQuestUnlockedA = (_data.unlock_feature_flag & 4096) != 0;
		bool isQuestUnlockedB = (_data.unlock_feature_flag & 8192) != 0;
		bool isStoryUnlockedA = (_data.unlock_feature_flag & 256) != 0;
		bool isStoryUnlockedB = (_data.unlock_feature_flag & 512) != 0;
		bool isStoryUnlockedC = (_data.unlock_feature_flag & 1024) != 0;
		bool isArenaUnlocked = (_data.unlock_feature_flag & 268435456) != 0;
		bool isPresentUnlocked = (_data.unlock_feature_flag & 64) != 0;
		bool isMissionUnlocked = (_data.unlock_feature_flag & 134217728) != 0;
		// Only bit 31 unlocks the tower.
		bool isTowerUnlocked = (_data.unlock_feature_flag & 2147483648L) != 0;
		bool hasStoryNew = 0 != _data.is_story_main || 0 != _data.is_story_sub || 0 != _data.is_story_event;
		bool hasMissionNew = 0 != _data.mission_new_receive;
		int challengeCount = _data.challenge;
		// The story page button (lock 0) opens when any of the three story bits is set, and its
		// new badge (3) can show only then.
		if (isStoryUnlockedA || isStoryUnlockedB || isStoryUnlockedC)
		{
			m_pop_lock.Hide(0);
			if (hasStoryNew)
			{
				m_pop_new.Show(3);
			}
			else
			{
				m_pop_new.Hide(3);
			}
		}
		else
		{
			m_pop_lock.Show(0);
			m_pop_new.Hide(3);
		}
		// Shows the present count in batch badge 0 and starts the animation only for a positive
		// count.
		if (isPresentUnlocked)
		{
			m_pop_lock.Hide(5);
			m_pop_batch.Show(0, _data.present_num);
			if (0 < _data.present_num)
			{
				m_present_anim.PlayAnimation();
			}
			else
			{
				m_present_anim.StopAnimation();
			}
		}
		else
		{
			m_pop_lock.Show(5);
			m_pop_batch.Hide(0);
		}
		// Mission shows its clear-receive count in batch badge 1 and its new badge (4) from
		// mission_new_receive.
		if (isMissionUnlocked)
		{
			m_pop_lock.Hide(7);
			m_pop_batch.Show(1, _data.mission_clear_receive);
			if (hasMissionNew)
			{
				m_pop_new.Show(4);
			}
			else
			{
				m_pop_new.Hide(4);
			}
		}
		else
		{
			m_pop_lock.Show(7);
			m_pop_batch.Hide(1);
			m_pop_new.Hide(4);
		}
		// Quest stays locked only when both quest bits are clear.
		if (!isQuestUnlockedA && !isQuestUnlockedB)
		{
			m_pop_lock.Show(1);
		}
		else
		{
			m_pop_lock.Hide(1);
		}
		// Main story alone owns new badge 0, using the same combined story-new value as the page
		// button.
		if (isStoryUnlockedA)
		{
			m_pop_lock.Hide(2);
			if (hasStoryNew)
			{
				m_pop_new.Show(0);
			}
			else
			{
				m_pop_new.Hide(0);
			}
		}
		else
		{
			m_pop_lock.Show(2);
			m_pop_new.Hide(0);
		}
		if (isStoryUnlockedB)
		{
			m_pop_lock.Hide(3);
		}
		else
		{
			m_pop_lock.Show(3);
		}
		if (isStoryUnlockedC)
		{
			m_pop_lock.Hide(4);
		}
		else
		{
			m_pop_lock.Show(4);
		}
		// Arena unlock also clears lock 10 and shows the challenge count on both batch badges 2
		// and 3; a count of 0 hides both.
		if (isArenaUnlocked)
		{
			m_pop_lock.Hide(6);
			m_pop_lock.Hide(10);
			if (challengeCount == 0)
			{
				m_pop_batch.Hide(2);
				m_pop_batch.Hide(3);
			}
			else
			{
				m_pop_batch.Show(2, challengeCount);
				m_pop_batch.Show(3, challengeCount);
			}
		}
		else
		{
			m_pop_lock.Show(6);
			m_pop_lock.Show(10);
			m_pop_pvp.Hide(0);
			m_pop_teamrace.Hide(0);
		}
		if (isTowerUnlocked)
		{
			m_pop_lock.Hide(8);
		}
		else
		{
			m_pop_lock.Show(8);
		}
		// Once the sub badges are set, every pop hides its main-button badge.
		m_pop_batch.HideMain();
		m_pop_lock.HideMain();
		m_pop_new.HideMain();
		m_pop_pvp.HideMain();
		m_pop_teamrace.HideMain();
	}

	public override void HideNotification()
	{
		m_pop_new.AllHide();
		m_pop_batch.AllHide();
		m_pop_lock.AllHide();
		m_pop_pvp.AllHide();
		m_pop_teamrace.AllHide();
	}

	/// <summary>
	/// Banners appear only on the home scene; elsewhere the list's item count is set to 0.
	/// </summary>
	public override void SetBanner()
	{
		SCENE_ID nowSceneID = (SCENE_ID)SimpleSceneMgr.GetIns().nowSceneID;
		if (SCENE_ID.SCENE_HOME == nowSceneID)
		{
			m_banner_list.SetList(BannerCache.KIND.HOME, 0);
			m_banner_list.SetItemCount();
		}
		else
		{
			m_banner_list.setItemCount(0);
		}
	}

	/// <summary>
	/// Only stores the page, which takes effect the next time OpenMenu or CloseMenu runs; values
	/// other than 0 and 1 match neither switch case.
	/// </summary>
	public override void SetPage(int _page)
	{
		m_page = (PAGE)_page;
	}

	/// <summary>
	/// A hit opens this item, and a miss collapses its pages. Sub-menu 0 is animated out and hidden
	/// only when _item is some other item.
	/// </summary>
	protected override void SelectItem(bool _is_hit, Menu_Item _item)
	{
		SetMainMenuTex(_is_hit);
		if (_is_hit)
		{
			Open();
			return;
		}
		if (_item != this)
		{
			m_sub_menu[0].ChangeInOut(UI_InOut.ANIMATION.Out);
			m_sub_menu[0].gameObject.SetActive(false);
		}
		m_sub_menu[1].gameObject.SetActive(false);
		m_sub_menu[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// Opening the TOP page also restarts the banner timer.
	/// </summary>
	protected override void OpenMenu()
	{
		if (UI_InOut.ANIMATION.None != m_sub_menu[0].animation_state)
		{
			m_sub_menu[0].ChangeInOut(UI_InOut.ANIMATION.In);
		}
		switch (m_page)
		{
		case PAGE.TOP:
			m_sub_menu[1].ChangeInOut(UI_InOut.ANIMATION.In);
			m_banner_list.SetTimer();
			break;
		case PAGE.STORY:
			m_sub_menu[2].ChangeInOut(UI_InOut.ANIMATION.In);
			break;
		}
	}

	protected override void CloseMenu()
	{
		if (null != m_sub_menu[0] && UI_InOut.ANIMATION.None == m_sub_menu[0].animation_state)
		{
			m_sub_menu[0].ChangeInOut(UI_InOut.ANIMATION.Out);
		}
		switch (m_page)
		{
		case PAGE.TOP:
			m_sub_menu[1].ChangeInOut(UI_InOut.ANIMATION.Out);
			break;
		case PAGE.STORY:
			m_sub_menu[2].ChangeInOut(UI_InOut.ANIMATION.Out);
			break;
		}
	}

	/// <summary>
	/// Outside the home scene, the main button queues a change to the home scene and marks its
	/// texture selected instead of opening the menu.
	/// </summary>
	protected override void onClickMain()
	{
		if (!m_mgr.enable_input)
		{
			return;
		}
		if ((SCENE_ID)SimpleSceneMgr.GetIns().nowSceneID != SCENE_ID.SCENE_HOME)
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_HOME, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			SetMainMenuTex(true);
			onClickPlaySE();
		}
		else
		{
			base.onClickMain();
		}
	}

	private void onClickNotice()
	{
		if (m_mgr.enable_input && !isPlaying())
		{
			WebMgr.GetIns().openWebInfo(false, false);
		}
	}

	/// <summary>
	/// The first click loads the window asynchronously, and later clicks reopen the cached one. The
	/// callback clears the loading flag even when the load returns null, so a later click can
	/// retry. A loaded window is deactivated and then opened through OptionWindow.Open.
	/// </summary>
	private void onClickOption()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (null == optionWindow)
		{
			if (m_option_loading)
			{
				return;
			}
			m_option_loading = true;
			string path = "Option_Window";
			UIMgr.create2DAsync(path, Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject _ui)
			{
				m_option_loading = false;
				if (!(null == _ui))
				{
					optionWindow = _ui.GetComponent<OptionWindow>();
					_ui.SetActive(false);
					if (null != optionWindow)
					{
						optionWindow.Open();
					}
				}
			}, this);
		}
		else
		{
			optionWindow.Open();
		}
	}

	/// <summary>
	/// Switches in place to the STORY page: sub-menu 1 is hidden and OpenMenu animates sub-menu 2
	/// in. m_page stays STORY until SetPage changes it.
	/// </summary>
	private void onClickStory()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(0))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
			return;
		}
		m_sub_menu[1].gameObject.SetActive(false);
		m_page = PAGE.STORY;
		OpenMenu();
		onClickPlaySE();
	}

	private void onClickMission()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(7))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_MISSION, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickPresent()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(5))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_PRESENT, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickQuest()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(1))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			m_mgr.SelectItem(ITEM.Battle, 1);
			onClickPlaySE();
		}
	}

	/// <summary>
	/// The pvp reset checks run before the input check. If checkInfo fails nothing happens, and
	/// while timeDetermination holds, a dialog reports the remaining minutes.
	/// </summary>
	private void onClickArena()
	{
		if (!GameMgr.GetIns().NotificationInfo.pvp_reset.checkInfo())
		{
			return;
		}
		if (GameMgr.GetIns().NotificationInfo.pvp_reset.timeDetermination())
		{
			DialogMgr.GetIns().openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.PVP, 20, 5, GameMgr.GetIns().NotificationInfo.pvp_reset.remainingTime().Minute.ToString()), DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(6))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			// In event-coop mode, arena opens battle menu page 4 instead of the pvp scene.
			if (null != GameMgr.GetIns() && GameMgr.GetIns().IsEventCoop())
			{
				m_mgr.SelectItem(ITEM.Battle, 4);
			}
			else
			{
				SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_PVP_START_NPC, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			}
			onClickPlaySE();
		}
	}

	private void onClickTower()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(8))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_TOWER_QUEST_ENTRY, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	/// <summary>
	/// Gated by lock 2 like onClikStoryMenu, but goes to the story select scene instead of the
	/// event page.
	/// </summary>
	private void OpenMainStory()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(2))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_STORY_SELECT, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	/// <summary>
	/// The main story button goes to the event page through onClikStoryMenu.
	/// </summary>
	private void onClickMainStory()
	{
		onClikStoryMenu();
	}

	private void onClickSubStory()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(3))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_SUBSTORY_SELECT, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClickCardCl()
	{
		if (!m_mgr.enable_input || isPlaying())
		{
			return;
		}
		if (m_pop_lock.IsShowSub(4))
		{
			string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
			DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			onClickPlayLockSE();
		}
		else
		{
			SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_CARDCL, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
			onClickPlaySE();
		}
	}

	private void onClikStoryMenu()
	{
		if (m_mgr.enable_input && !isPlaying())
		{
			if (m_pop_lock.IsShowSub(2))
			{
				string title = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr.GetIns().openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				onClickPlayLockSE();
			}
			else
			{
				SimpleSceneMgr.GetIns().setNextSceneID(SCENE_ID.SCENE_EVENT_PAGE, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null);
				onClickPlaySE();
			}
		}
	}
}
}
