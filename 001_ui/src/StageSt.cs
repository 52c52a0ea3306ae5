/*
 * Drives the stage flow of this scene: stage select, stage info and deck select, plus, in solo
 * battle, a partner pick and deck views. It ends in a solo battle start or a multi-player room
 * creation. Awake subscribes to the card manager's show notification, PostStart loads card and
 * category data, initializes the sub-scenes and wires their buttons, and OnCardShow opens the
 * stage select page. Every page change goes through OpenPage, which closes the current page's
 * sub-scene, opens the target's and records it in m_page. Server requests set m_is_busy, so
 * notifyBack and notifyNext ignore input while a reply is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ui.common;
using ui;
using proto;
using menu;
using scene;


public class StageSt : TSceneBaseBehaviourSingleton<StageSt>
{
	/// <summary>
	/// Order matters: notifyNext steps by +1 and notifyBack by -1 only through NONE(0) to DECK(3),
	/// while the members after sizeof_PAGE are reached only by explicit OpenPage calls.
	/// </summary>
	protected enum PAGE
	{
		PAGE_STAGE_NONE,
		PAGE_STAGE_SELECT,
		PAGE_STAGE_INFO,
		PAGE_STAGE_DECK,
		/// <summary>
		/// Value 4 bounds the linear next/back sequence; PARTNER and the view pages start at 5, so
		/// they sit outside it.
		/// </summary>
		sizeof_PAGE,
		PAGE_STAGE_PARTNER,
		PAGE_STAGE_DECK_VIEW,
		PAGE_STAGE_MY_DECK_VIEW,
		PAGE_CLEAR_DECK_VIEW
	}

	[SerializeField]
	private UITexture m_bg_tex;

	/// <summary>
	/// Starts as PAGE_STAGE_NONE, so the first OpenPage(PAGE_STAGE_SELECT) has no sub-scene to
	/// close.
	/// </summary>
	private PAGE m_page;
	/// <summary>
	/// While true, notifyBack and notifyNext return at once; set around server requests and left
	/// true after a successful battle start so no page change races the scene change.
	/// </summary>
	private bool m_is_busy;

	/// <summary>
	/// Selection fields are stored by OpenDeckView and OpenDeckMyDeckView before OpenPage, because
	/// the open step of the view pages reads them rather than taking parameters.
	/// </summary>
	private int m_select_user_id;
	private int m_select_my_deck_arthur_type;
	private int m_select_deck_idx;

	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new AddScene("DeckSl", true));
		m_addscene_list.Add(new AddScene("StageSl", true));
		m_addscene_list.Add(new AddScene("StageInfo", true));

		// TeamSlPl is loaded only for solo battle, matching PostStart, which wires TeamSlPl
		// callbacks only in that case.
		if (TSingleton<StageMgr>.Instance.IsSoloBattle()) {
			m_addscene_list.Add(new AddScene("TeamSlPl", true));
		}
	}

	protected override void Awake()
	{
		// Subscribed before base.Awake, so the handler is attached before PostStart issues
		// CardShowSend.
		TSingleton<CardMgr>.Instance.notify_show_recv += OnCardShow;
		base.Awake();
	}

	protected override IEnumerator PostStart()
	{
		TSingleton<CardMgr>.Instance.CardShowSend(null, true, true);
		// Each wait loop yields one frame while the card manager is busy, so the category request
		// starts only after the show request ends.
		while (TSingleton<CardMgr>.Instance.is_busy)
		{
			yield return true;
		}

		TSingleton<CardMgr>.Instance.CardCategoryGetSend();
		while (TSingleton<CardMgr>.Instance.is_busy)
		{
			yield return true;
		}

		TSceneBaseBehaviourSingleton<StageSl>.Instance.Initialize();
		TSceneBaseBehaviourSingleton<StageInfo>.Instance.Initialize();

		// Back from the deck page goes through notifyBack, so m_is_busy also blocks it.
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.click_callback += notifyBack;

		// Solo battle routes deck OK to the partner flow; otherwise deck OK creates a multi-player
		// room.
		if (TSingleton<StageMgr>.Instance.IsSoloBattle()) {
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.click_callback += OnArthurDeckOK;
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.partnerOkBtn.click_callback += OnPartnerRentalDeckOK;

			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.next_callback += OnPartnerOK;
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.return_callback += notifyBack;
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.setMode(TeamSlPl.MODE.QUEST);
		} else {
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.click_callback += OnRoomCreate;
		}

		//Load texture to the Ui
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", m_bg_tex,this);
        // Hidden until a page other than stage select enables it.
        m_bg_tex.enabled = false;
		yield return null;
	}

    protected override void OnDestroy()
    {
		TSingleton<CardMgr>.Instance.notify_show_recv -= OnCardShow;

		// Stage and team battle managers are kept only when the next scene is battle or team room;
		// any other destination deletes them.
		var scene_id = (SCENE_ID)TSingleton<SimpleSceneMgr>.Instance.nextSceneID;
		switch (scene_id)
		{
		case SCENE_ID.SCENE_BATTLE:
		case SCENE_ID.SCENE_TEAMROOM:
			break;
		default:
			TSingleton<StageMgr>.delete();
			TSingleton<TeamBtMgr>.delete();
			break;
		}

		// StoryMgr is released unless the next scene is story and an instance exists.
		if (TSingleton<SimpleSceneMgr>.Instance.nextSceneID != (int)SCENE_ID.SCENE_STORY &&
				TSingleton<StoryMgr>.Instance != null) {
			TSingleton<StoryMgr>.Instance.release();
		}
        base.OnDestroy();
    }

	public override void notifyBack()
	{
		notifyBack(false);
	}

	public void notifyBack(bool a)
	{
		if (m_is_busy)
		{
			return;
		}

		// Pages below 5 go back by one, e.g. DECK(3) to INFO(2); PARTNER(5) maps to DECK; the view
		// pages are then overridden below.
		var page = (int)m_page < 5 ? (PAGE)((int)m_page - 1) : PAGE.PAGE_STAGE_DECK;

		if (m_page == PAGE.PAGE_STAGE_DECK_VIEW || m_page == PAGE.PAGE_STAGE_MY_DECK_VIEW) {
			page = PAGE.PAGE_STAGE_PARTNER;
		}

		if (m_page == PAGE.PAGE_CLEAR_DECK_VIEW) {
			page = PAGE.PAGE_STAGE_INFO;
		}

		// From NONE, 0 - 1 gives -1, clamped back to NONE; OpenPage then returns because the page
		// is unchanged.
		if (page < 0)
		{
			page = PAGE.PAGE_STAGE_NONE;
		}

		OpenPage(page, a);
	}

	public void notifyNext()
	{
		if (m_is_busy)
		{
			return;
		}

		// From DECK(3) the result is 4 (sizeof_PAGE), so page stays DECK and OpenPage does
		// nothing; the same holds for every page from DECK up.
		var page = (PAGE)((int)m_page + 1);

		if (page >= PAGE.sizeof_PAGE)
		{
			page = m_page;
		}

		OpenPage(page);
	}

	/// <summary>
	/// Stores the partner's user and deck index, which PAGE_STAGE_DECK_VIEW passes to DeckSl.
	/// </summary>
	public void OpenDeckView(int user_id, int deck_idx)
	{
		m_select_user_id = user_id;
		m_select_deck_idx = deck_idx;

		OpenPage(PAGE.PAGE_STAGE_DECK_VIEW);
	}

	public void OpenDeckMyDeckView(int arthur_type, int deck_idx)
	{
		m_select_my_deck_arthur_type = arthur_type;
		m_select_deck_idx = deck_idx;

		OpenPage(PAGE.PAGE_STAGE_MY_DECK_VIEW);
	}

	public void OpenClearDeckView()
	{
		OpenPage(PAGE.PAGE_CLEAR_DECK_VIEW);
	}

	protected void OpenPage(PAGE page, bool b = false)
	{
		// Reopening the current page is a no-op, so neither switch runs twice.
		if (m_page == page)
		{
			return;
		}

		// Closes the current page's sub-scene; a return here leaves m_page unchanged and skips the
		// open step.
		switch (m_page)
		{
		case PAGE.PAGE_STAGE_NONE:
			break;
		case PAGE.PAGE_STAGE_SELECT:
			if (TSceneBaseBehaviourSingleton<StageSl>.Instance.IsBusy())
			{
				return;
			}

			TSceneBaseBehaviourSingleton<StageSl>.Instance.Close(null);
			// StageSl is hidden only when staying in the scene; PAGE_STAGE_NONE leaves the scene
			// instead.
			if (page != 0)
			{
				TSceneBaseBehaviourSingleton<StageSl>.Instance.Hide();
			}
			break;
		case PAGE.PAGE_STAGE_INFO:
			// Solo INFO to DECK is blocked when the boss has state 0 and no PlayerPrefs key named
			// by its bossid; the stage info window opens instead and the page stays INFO.
			if (TSingleton<StageMgr>.Instance.IsSoloBattle() && page == PAGE.PAGE_STAGE_DECK) {
				var stage = TSingleton<StageMgr>.Instance.select_boss;
				var key = stage.bossid;
				var has_new_team_member = stage.state == 0 && !PlayerPrefs.HasKey(key.ToString());

				if (has_new_team_member) {
					TSceneBaseBehaviourSingleton<StageInfo>.Instance.OpenStageInfoWindow(TSingleton<StageMgr>.Instance.select_boss);
					return;
				}
			}

			TSceneBaseBehaviourSingleton<StageInfo>.Instance.Close();
			break;
		case PAGE.PAGE_STAGE_DECK:
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
			TSceneBaseBehaviourSingleton<Menu>.Instance.OpenMenuBtn();
			break;
		case PAGE.PAGE_STAGE_PARTNER:
			if (TSingleton<StageMgr>.Instance.IsSoloBattle()) {
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
            }
			break;
		case PAGE.PAGE_STAGE_DECK_VIEW:
		case PAGE.PAGE_STAGE_MY_DECK_VIEW:
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
			TSceneBaseBehaviourSingleton<Menu>.Instance.OpenMenuBtn();
			break;
		case PAGE.PAGE_CLEAR_DECK_VIEW:
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
			TSceneBaseBehaviourSingleton<Menu>.Instance.OpenMenuBtn();
			break;
		}

		// Opens the target page; each page except select enables the background texture and turns
		// off StageSl's back texture.
		switch (page)
		{
		case PAGE.PAGE_STAGE_NONE:
			// Leaving to PAGE_STAGE_NONE changes scene to the return background types held by the
			// stage manager.
			TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(TSingleton<StageMgr>.Current.return_bg_type, TSingleton<StageMgr>.Current.return_raidbossbg_type, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
			break;
		case PAGE.PAGE_STAGE_SELECT:
			// The third argument is true only outside solo battle.
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetQuestTitle(menu.Title.TeamSelectEnemy, true, !TSingleton<StageMgr>.Instance.IsSoloBattle());
            m_bg_tex.enabled = false;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(true);
            }
            TSceneBaseBehaviourSingleton<StageSl>.Instance.Open();
            TSceneBaseBehaviourSingleton<StageSl>.Instance.Show();
            break;
		case PAGE.PAGE_STAGE_INFO:
			TSceneBaseBehaviourSingleton<StageInfo>.Instance.Open();
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetQuestTitle(menu.Title.TeamSelectEnemyDiff, true, !TSingleton<StageMgr>.Instance.IsSoloBattle());
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
            break;
		case PAGE.PAGE_STAGE_DECK:
			// The deck list is limited to the selected boss's arthur_limit before opening.
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.SetArthurLimit((ARTHUR_TYPE)TSingleton<StageMgr>.Instance.select_boss.arthur_limit);
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.Open(decksl.OpenType.DeckSelect);
			TSceneBaseBehaviourSingleton<Menu>.Instance.CloseMenuBtn();
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetQuestTitle(menu.Title.BattleSelectDeck, true, !TSingleton<StageMgr>.Instance.IsSoloBattle());
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
			break;
		case PAGE.PAGE_STAGE_PARTNER:
			if (TSingleton<StageMgr>.Instance.IsSoloBattle()) {
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open(b);
			}
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
            break;
		case PAGE.PAGE_STAGE_DECK_VIEW:
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenDeckView(m_select_user_id, m_select_deck_idx);
			TSceneBaseBehaviourSingleton<Menu>.Instance.CloseMenuBtn();
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetTitle(menu.Title.BattleSelectPartnerDeckView);
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
            break;
		case PAGE.PAGE_STAGE_MY_DECK_VIEW:
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenMyDeckView(m_select_my_deck_arthur_type, m_select_deck_idx);
			TSceneBaseBehaviourSingleton<Menu>.Instance.CloseMenuBtn();
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetTitle(menu.Title.BattleSelectPartnerDeckView);
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
            break;
		case PAGE.PAGE_CLEAR_DECK_VIEW:
			// Shows the partner deck taken from the team battle manager's clear deck info.
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenClearDeckView(TSingleton<TeamBtMgr>.Instance.mcrearDeckShowInfo.partner_deck);
			TSceneBaseBehaviourSingleton<Menu>.Instance.CloseMenuBtn();
			TSceneBaseBehaviourSingleton<Menu>.Instance.header.SetTitle(menu.Title.BattleSelectPartnerDeckView);
            m_bg_tex.enabled = true;
            if (TSceneBaseBehaviourSingleton<StageSl>.Instance != null) {
				TSceneBaseBehaviourSingleton<StageSl>.Instance.SetBackTextureEnable(false);
            }
            break;
		}
		// Assigned last, so an early return in the close step keeps the old page.
		m_page = page;
	}

	/// <summary>
	/// Returns true when res_code is nonzero, after opening a dialog; callers stop on true and go
	/// on only with res_code 0.
	/// </summary>
	protected bool CheckProtoStartError(CommonReceiveData a)
	{
		if (a.res_code != 0)
		{
			switch ((SV_ERR)a.res_code)
			{
			case SV_ERR.CARD_SIZE_OVER:
				TSingleton<DialogMgr>.Instance.openCardLimitErrorDialog();
				break;
			case SV_ERR.SPHR_SIZE_OVER:
				TSingleton<DialogMgr>.Instance.openSphrLimitErrorDialog();
				break;
			// The conflict dialog gets the participating partner decks plus the player's selected
			// deck.
			case SV_ERR.MYDECK_SUPPORT_CARDID_DUPLICATE:
				var decks = new List<DeckInfo>();
				decks.AddRange(TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_participate_deck_infos);
				decks.Add(TSingleton<CardMgr>.Instance.select_deck_info);
				DeckUtility.OpenDeckConfrictError(decks.ToArray());
				break;
			// These two errors send the player home when the dialog closes; the default case only
			// closes it.
			case SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED:
			case SV_ERR.MAINTENANCE_READY:
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref a, (GameObject _dum) => {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(_dum);
					TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
				});
				break;
			default:
				TSingleton<DialogMgr>.Instance.openErrorDialog(ref a, (GameObject _dum) => {
					TSingleton<DialogMgr>.Instance.onErrorDialogClose(_dum);
				});
				break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends the solo start with the selected arthur type and index and the chosen partners; the
	/// wait wall and m_is_busy cover the request until its callback.
	/// </summary>
	private void StartSend(ref TeamSlPl.PartnerData[] a)
	{
		m_is_busy = true;

		TSingleton<ScreenEffectMgr>.Instance.waitWall();
		TSingleton<TeamBtMgr>.Instance.TeamBattleSoloStartSend(TSingleton<CardMgr>.Instance.select_deck_arthur_type, TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx, ref a, delegate(CommonReceiveData request) {
			m_is_busy = false;
			TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();

			if (CheckProtoStartError(request))
			{
				return;
			}

			TSingleton<TeamBtMgr>.Instance.GoToBattleScene();
			// Set again after GoToBattleScene so input stays blocked during the transition.
			m_is_busy = true;

			var stage = TSingleton<StageMgr>.Instance.select_boss;
			var key = stage.bossid;
			// The PlayerPrefs key checked in OpenPage for this boss is removed once a battle has
			// started.
			if (PlayerPrefs.HasKey(key.ToString())) {
				PlayerPrefs.DeleteKey(key.ToString());
			}
		});
	}

	protected void OnCardShow(bool bLoadArthurPartner)
	{
		// Unsubscribes itself, so the stage start runs only once per scene.
		TSingleton<CardMgr>.Instance.notify_show_recv -= OnCardShow;

		// Stage quest data is requested only when absent; both paths end in OnStageStart.
		if (TSingleton<StageMgr>.Current.data == null)
		{
			TSingleton<StageMgr>.Current.StageQuestShowSend(true, delegate
			{
				OnStageStart();
			});
		}
		else
		{
			OnStageStart();
		}
	}

	private void OnStageStart()
	{
		// Stage info is set on StageSl before the select page opens.
		TSceneBaseBehaviourSingleton<StageSl>.Instance.SetStageInfo();
		OpenPage(PAGE.PAGE_STAGE_SELECT);
	}

	private void OnPartnerOK(TeamSlPl.PartnerData[] partner_data, TeamSlPl.NEXT next)
	{
		TSingleton<TeamBtMgr>.Instance.SetStageBossSelect();
		StartSend(ref partner_data);
	}

	private void OnArthurDeckOK()
	{

		// With a role selected, the partner list is four fixed entries, arthur types 1 to 4.
		if (TSingleton<TeamBtMgr>.Instance.is_role_selected)
		{
			var arthurs = new ArthurPartnerInfo[]{
				new ArthurPartnerInfo {
					arthur_type = 1
				},
				new ArthurPartnerInfo {
					arthur_type = 2
				},
				new ArthurPartnerInfo {
					arthur_type = 3
				},
				new ArthurPartnerInfo {
					arthur_type = 4
				}};
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.SetArthurPartnerInfo(ref arthurs, TSingleton<TeamBtMgr>.Instance.is_role_selected);

		}
		else
		{
			// Cached solo partner info for the current boss is reused; the empty branch falls
			// through to opening the partner page.
			if (TSingleton<TeamBtMgr>.Instance.msoloPlInfo != null && TSingleton<TeamBtMgr>.Instance.msoloInfoBossId == TSingleton<TeamBtMgr>.Instance.mbossInfo.bossid)
			{
			}
			else
			{
				// On success the partner page opens from the callback; on failure an error dialog
				// sends the player home.
				TSingleton<TeamBtMgr>.Instance.TeamBattleSoloPartnerShowSend(delegate(CommonReceiveData _res)
				{
					if (_res.res_code == 0)
					{
						TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.SetArthurPartnerInfo(ref TSingleton<TeamBtMgr>.Instance.msoloPlInfo.arthurs, TSingleton<TeamBtMgr>.Instance.is_role_selected);
						OpenPage(PAGE.PAGE_STAGE_PARTNER, true);
					}
					else
					{
						TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref _res, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
					}
				});
				// Returns so the partner page is not opened before the reply arrives.
				return;
			}
		}
		OpenPage(PAGE.PAGE_STAGE_PARTNER, true);
	}

	private void OnPartnerRentalDeckOK()
	{
		// The list index is read before branching, though only the partner deck branch uses it.
		var idx = TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectDeckListIndex;
		if (TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsMyDeckView)
		{
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMyDeckMembersDecision(TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedDeckIndex);
		}
		else
		{
			var deck_info = TSceneBaseBehaviourSingleton<DeckSl>.Instance.getSelectPartnerDeckInfo(idx);
			if (deck_info != null)
			{
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.setArthurPartnerInfo(deck_info);
				var arthur_cell = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.getTeamSlPlMember.GetSelectMember();
				// The partner is fixed as a member only when the selected cell's arthur type
				// matches the deck's.
				if (arthur_cell != null && (int)arthur_cell.arthur_type == deck_info.arthur_type)
				{
					TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMembersDecision(deck_info);
				}
			}
		}

		// Passing true goes back from the deck view pages to the partner page and forwards true to
		// TeamSlPl.Open.
		notifyBack(true);
	}

	// チームバトル(マルチ)部屋作り
	private void OnRoomCreate()
	{
		// Chain: create room, check error, connect to battle server, request room, then go to team
		// room; each failure shows a dialog, and a connection or room failure returns home.
		m_is_busy = true;
		TSingleton<TeamBtMgr>.Instance.SetStageBossSelect();

		TSingleton<ScreenEffectMgr>.Instance.waitWall();
		TSingleton<TeamBtMgr>.Instance.TeamBattleMultiRoomCreateSend(TSingleton<CardMgr>.Instance.select_deck_arthur_type, TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx, delegate(CommonReceiveData _res)
		{
			m_is_busy = false;
			TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();
			if (CheckProtoStartError(_res))
			{
				return;
			}
			m_is_busy = true;

			TSingleton<ScreenEffectMgr>.Instance.waitWall();
			TSingleton<TeamBtMgr>.Instance.BattleSvConnect(delegate(bool conn)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();
				if (conn)
				{
					TSingleton<ScreenEffectMgr>.Instance.waitWall();
					// The wait wall is cleared at each callback and raised again before the next
					// request.
					TSingleton<TeamBtMgr>.Instance.BattleSvRoomCreateRequest(delegate(int _res_code, string _response)
					{
						TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();
						if (_res_code != 0)
						{
							TSingleton<DialogMgr>.Instance.openErrorDialog(_response, delegate(GameObject _dum)
							{
								TSingleton<DialogMgr>.Instance.onErrorDialogClose(_dum);
								TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
							}, null);
						}
						else
						{
							// DeckSl is closed before switching to the team room scene.
							TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
							TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_TEAMROOM, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
						}
					});
				}
				else
				{
					TSingleton<DialogMgr>.Instance.openErrorDialog("バトルサーバー接続失敗", delegate(GameObject _dum)
					{
						TSingleton<DialogMgr>.Instance.onErrorDialogClose(_dum);
						TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
					}, null);
				}
			});
		});
	}
}
