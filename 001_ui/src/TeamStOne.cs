/*
 * Runs the solo team-battle selection flow as a small page state machine: stage select, deck
 * select, partner select, and a deck view opened from partner select. PostStart connects the
 * stage, deck and partner scenes' callbacks to this class, sets the battle manager to solo play
 * and sends the solo show request; when CheckProtoShowError finds no error, DeckLimitShowSend
 * follows. m_page records the current screen so notifyBack and OnDeckBack can route the back
 * action. m_is_busy is set while a server request is pending and makes notifyBack return early.
 * Tutorial scriptors for deck and partner selection pause themselves on their "ScriptPause" signal
 * and are resumed at each screen change.
 */
using System;
using System.Collections;
using UnityEngine;

public class TeamStOne : TeamSt<TeamStOne>
{
	/// <summary>
	/// DeckView is opened from partner select and returns there, while DeckSl returns to stage
	/// select.
	/// </summary>
	private enum PAGE
	{
		SlSt,
		DeckSl,
		SlPl,
		DeckView
	}

	/// <summary>
	/// Starts as SlSt, the first enum value, so back goes to stage select until a screen change
	/// sets this field.
	/// </summary>
	private PAGE m_page;

	/// <summary>
	/// Set on the first stage confirmation that gets a scriptor from runScript, then reused; stays
	/// null while runScript returns null.
	/// </summary>
	private Scriptor m_deck_select_scriptor;

	private Scriptor m_partner_select_scriptor;

	protected override void registAddScenes()
	{
		base.registAddScenes();
		base.m_addscene_list.Add(new AddScene("TeamSlSt", true));
		base.m_addscene_list.Add(new AddScene("TeamSlPl", true));
	}

	protected override IEnumerator PostStart()
	{
		// Handlers are added with += and not removed in this class, so running PostStart again
		// would attach each one a second time.
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.me_back_callback += OnSelectStageBack;
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.me_next_callback += OnSelectStageOK;
		TSceneBaseBehaviourSingleton<DeckSl>.I.ok_btn.click_callback += OnDeckOK;
		TSceneBaseBehaviourSingleton<DeckSl>.I.back_btn.click_callback += OnDeckBack;
		TSceneBaseBehaviourSingleton<DeckSl>.I.partnerOkBtn.click_callback += OnPartnerRentalDeckOK;
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.next_callback += OnPartnerOK;
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.return_callback += OnPartnerBack;
		TSingleton<TeamBtMgr>.I.Initialize(TeamBtMgr.PLAY_MODE.SOLO);
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.setMode(TeamSlPl.MODE.QUEST);
		ShowSend();
		yield return null;
	}

	public override void notifyUpdatePage()
	{
		GoToTopPage();
	}

	public override void notifyBack()
	{
		// Back input is ignored while a request is pending, so m_page cannot change before its
		// callback runs.
		if (m_is_busy)
		{
			return;
		}
		Debug.Log(m_page);
		switch (m_page)
		{
		case PAGE.SlSt:
			// The deck screen can be open while m_page is still SlSt; OnDeckBack then closes it,
			// matches no case in its switch, and only resumes the deck tutorial.
			if (TSceneBaseBehaviourSingleton<DeckSl>.I.IsOpen)
			{
				OnDeckBack();
			}
			else
			{
				TSceneBaseBehaviourSingleton<TeamSlSt>.I.notifyBack();
			}
			break;
		case PAGE.DeckSl:
		case PAGE.DeckView:
			// Innermost overlays close first: the card info window, then the sphere info window,
			// and only then the deck screen itself.
			if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.isOpen())
			{
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.notifyBack();
				break;
			}
			if (TSceneBaseBehaviourSingleton<SphrInfoScene>.I != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.I.isOpenWindow)
			{
				TSceneBaseBehaviourSingleton<SphrInfoScene>.I.notifyBack();
				break;
			}
			OnDeckBack();
			break;
		case PAGE.SlPl:
			OnPartnerBack();
			break;
		}
	}

	protected override void GoToTopPage()
	{
		// Every screen is closed and the solo info is requested again, so the flow restarts from
		// the server response.
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.Close();
		CloseDeck();
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.Close();
		ShowSend();
		if (TSceneBaseBehaviourSingleton<DeckSl>.I != null)
		{
			TSceneBaseBehaviourSingleton<DeckSl>.I.clearPartnerDeckInfo();
		}
	}

	private void ShowSend()
	{
		m_is_busy = true;
		TSingleton<TeamBtMgr>.I.TeamBattleSoloShowSend(delegate(proto.CommonReceiveData _res)
		{
			// Busy is cleared before the error check, so back input works again even when the
			// request fails.
			m_is_busy = false;
			if (!CheckProtoShowError(_res))
			{
				DeckLimitShowSend();
			}
		});
	}

	protected override void Open()
	{
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.Initialize();
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.Open();
		// Stays 0 unless both solo stage and floor tutorials are finished; only then is the scene
		// manager's current page ID used.
		int teamBattleId = 0;
		if (TSingleton<tutorial.TutorialMgr>.I.isFinished(TUTORIAL_FLAG.TEAMBT_SINGLESTAGESELECT) && TSingleton<tutorial.TutorialMgr>.I.isFinished(TUTORIAL_FLAG.TEAMBT_SINGLEFLOORSELECT))
		{
			teamBattleId = TSingleton<scene.SimpleSceneMgr>.I.nowPageID;
		}
		// A nonzero how-to-get team battle id overrides the value chosen above, and is used once.
		if (TSingleton<GameMgr>.I.how_to_get_content_id != 0)
		{
			teamBattleId = TSingleton<GameMgr>.I.how_to_get_content_id;
			TSingleton<GameMgr>.I.how_to_get_content_id = 0;
		}
		// Page data from the scene manager is passed with the battle ID to set up the stage page.
		long shareState = TSingleton<scene.SimpleSceneMgr>.I.nowPageData;
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.InitializePage(teamBattleId, shareState);
	}

	private void StartSend(ref TeamSlPl.PartnerData[] _partner_datas)
	{
		m_is_busy = true;
		TSingleton<ScreenEffectMgr>.I.waitWall();
		// The deck type and index selected in CardMgr are sent with the partner array, which is
		// passed on by ref.
		TSingleton<TeamBtMgr>.I.TeamBattleSoloStartSend(TSingleton<CardMgr>.I.select_deck_arthur_type, TSingleton<CardMgr>.I.select_deck_arthur_type_idx, ref _partner_datas, delegate(proto.CommonReceiveData _res)
		{
			m_is_busy = false;
			TSingleton<ScreenEffectMgr>.I.clearWaitWall();
			if (!CheckProtoStartError(_res))
			{
				TSingleton<TeamBtMgr>.I.GoToBattleScene();
				// Busy is set again after switching to the battle scene, so back input stays
				// ignored from then on.
				m_is_busy = true;
				int bossId = TSingleton<TeamBtMgr>.I.mbossInfo.bossid;
				// Deleting the boss-ID key means OnSelectStageOK shows the stage info window again
				// the next time this boss has state 0.
				if (PlayerPrefs.HasKey(bossId.ToString()))
				{
					PlayerPrefs.DeleteKey(bossId.ToString());
				}
			}
		});
	}

	private void OnSelectStageBack()
	{
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.Close();
		GoToHome();
	}

	private void OnSelectStageOK()
	{
		int bossId = TSingleton<TeamBtMgr>.I.mbossInfo.bossid;
		// Example: boss 1203 with state 0 and no "1203" key opens the info window and returns,
		// leaving the stage screen open; any other state, or an existing key, goes on to deck
		// select.
		if (TSingleton<TeamBtMgr>.I.mbossInfo.state == 0 && !PlayerPrefs.HasKey(bossId.ToString()))
		{
			TSceneBaseBehaviourSingleton<TeamSlSt>.I.OpenStageInfoWindow(TSingleton<TeamBtMgr>.I.mbossInfo, TSingleton<TeamBtMgr>.I.mbossGrpInfo, null);
			return;
		}
		TSceneBaseBehaviourSingleton<TeamSlSt>.I.Close();
		if (m_deck_select_scriptor == null)
		{
			m_deck_select_scriptor = TSingleton<tutorial.TutorialMgr>.I.runScript(TUTORIAL_FLAG.TEAMBT_SINGLEDECKSELECT);
		}
		if (m_deck_select_scriptor != null)
		{
			m_deck_select_scriptor.AddSignalFunc("ScriptPause", OnScriptPause);
		}
		m_page = PAGE.DeckSl;
		// The boss's arthur limit is applied only after the deck screen finishes opening.
		TSceneBaseBehaviourSingleton<DeckSl>.I.openFinishedCallback += delegate
		{
			TSceneBaseBehaviourSingleton<DeckSl>.I.SetArthurLimit((ARTHUR_TYPE)TSingleton<TeamBtMgr>.I.mbossInfo.arthur_limit);
		};
		OpenDeck();
	}

	private void OnDeckOK()
	{
		int avatargossipid = TSingleton<TeamBtMgr>.I.mbossIdSelect;
		ARTHUR_TYPE arthurType = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType;
		int arthurIndex = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex;
		proto.DeckLimitDeckInfo deckLimitDeckInfo = TSingleton<TeamBtMgr>.I.getDeckLimitDeckInfo(avatargossipid, arthurType, arthurIndex);
		// A null deck-limit entry counts as allowed. Example: is_deck_ok 1 and is_avatar_ok 0
		// opens the warning with true and false; if getDeckLimitInfo returns null, nothing opens
		// and the deck screen stays.
		if (deckLimitDeckInfo != null && (deckLimitDeckInfo.is_deck_ok == 0 || deckLimitDeckInfo.is_avatar_ok == 0))
		{
			proto.DeckLimitInfo deckLimitInfo = TSingleton<TeamBtMgr>.I.getDeckLimitInfo();
			if (deckLimitInfo != null)
			{
				TSceneBaseBehaviourSingleton<DeckSl>.I.openDeckLimitWarningWindow(deckLimitInfo.text, deckLimitDeckInfo.is_deck_ok == 1, deckLimitDeckInfo.is_avatar_ok == 1);
			}
		}
		else
		{
			// Closes the deck, starts or reuses the partner tutorial, resumes the deck tutorial,
			// and switches m_page to SlPl before opening partner select.
			Action openSelectPlayer = delegate
			{
				CloseDeck();
				if (m_partner_select_scriptor == null)
				{
					m_partner_select_scriptor = TSingleton<tutorial.TutorialMgr>.I.runScript(TUTORIAL_FLAG.TEAMBT_SINGLEPARTNERSELECT);
				}
				if (m_partner_select_scriptor != null)
				{
					m_partner_select_scriptor.AddSignalFunc("ScriptPause", OnScriptPause);
				}
				if (m_deck_select_scriptor != null)
				{
					m_deck_select_scriptor.pause(false);
				}
				m_page = PAGE.SlPl;
				TSceneBaseBehaviourSingleton<TeamSlPl>.I.Open(true);
			};
			if (!TSingleton<TeamBtMgr>.I.is_role_selected)
			{
				// Partner data is fetched when none is cached or the cache belongs to another
				// boss; the response callback opens the screen, and the return stops a second
				// open. With a matching cache, the screen opens using the partner info already
				// set.
				if (TSingleton<TeamBtMgr>.I.msoloPlInfo == null || TSingleton<TeamBtMgr>.I.msoloInfoBossId != TSingleton<TeamBtMgr>.I.mbossInfo.bossid)
				{
					TSingleton<TeamBtMgr>.I.TeamBattleSoloPartnerShowSend(delegate(proto.CommonReceiveData _res)
					{
						if (_res.res_code == 0)
						{
							TSceneBaseBehaviourSingleton<TeamSlPl>.I.SetArthurPartnerInfo(ref TSingleton<TeamBtMgr>.I.msoloPlInfo.arthurs, TSingleton<TeamBtMgr>.I.is_role_selected);
							openSelectPlayer();
						}
						else
						{
							// On failure the error dialog sends the player home and partner select
							// is not opened.
							TSingleton<DialogMgr>.I.openErrorDialogDefault(ref _res, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
						}
					});
					return;
				}
			}
			else
			{
				// With a role selected, no request is made; four entries carrying only arthur
				// types 1 through 4 are passed instead.
				proto.ArthurPartnerInfo[] arthur_partner_infos = new proto.ArthurPartnerInfo[4]
				{
					new proto.ArthurPartnerInfo
					{
						arthur_type = 1
					},
					new proto.ArthurPartnerInfo
					{
						arthur_type = 2
					},
					new proto.ArthurPartnerInfo
					{
						arthur_type = 3
					},
					new proto.ArthurPartnerInfo
					{
						arthur_type = 4
					}
				};
				TSceneBaseBehaviourSingleton<TeamSlPl>.I.SetArthurPartnerInfo(ref arthur_partner_infos, TSingleton<TeamBtMgr>.I.is_role_selected);
			}
			openSelectPlayer();
		}
	}

	private void OnDeckBack()
	{
		OnDeckBack(_is_back_keep_index: false);
	}

	/// <summary>
	/// The flag reaches TeamSlPl.Open only from DeckView; from DeckSl the stage page reopens, and
	/// other pages just close the deck.
	/// </summary>
	private void OnDeckBack(bool _is_back_keep_index)
	{
		CloseDeck();
		switch (m_page)
		{
		case PAGE.DeckSl:
			m_page = PAGE.SlSt;
			TSceneBaseBehaviourSingleton<TeamSlSt>.I.Open();
			break;
		case PAGE.DeckView:
			m_page = PAGE.SlPl;
			TSceneBaseBehaviourSingleton<TeamSlPl>.I.Open(_is_back_keep_index);
			break;
		}
		if (m_deck_select_scriptor != null)
		{
			m_deck_select_scriptor.pause(false);
		}
	}

	private void OnPartnerOK(TeamSlPl.PartnerData[] _partner_data, TeamSlPl.NEXT _next_type)
	{
		// The partner tutorial is resumed right away, not after the start response.
		StartSend(ref _partner_data);
		if (m_partner_select_scriptor != null)
		{
			m_partner_select_scriptor.pause(false);
		}
	}

	private void OnPartnerBack()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.Close();
		m_page = PAGE.DeckSl;
		TSceneBaseBehaviourSingleton<DeckSl>.I.openFinishedCallback += delegate
		{
			TSceneBaseBehaviourSingleton<DeckSl>.I.SetArthurLimit((ARTHUR_TYPE)TSingleton<TeamBtMgr>.I.mbossInfo.arthur_limit);
		};
		OpenDeck();
		if (m_partner_select_scriptor != null)
		{
			m_partner_select_scriptor.pause(false);
		}
	}

	private void OnPartnerRentalDeckOK()
	{
		// Read before the limit check; it picks the partner deck when the view is not the player's
		// own.
		int selectPartnerDeckIndex = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectDeckListIndex;
		int avatargossipid = TSingleton<TeamBtMgr>.I.mbossIdSelect;
		ARTHUR_TYPE arthurType = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType;
		int arthurIndex = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex;
		proto.DeckLimitDeckInfo deckLimitDeckInfo = TSingleton<TeamBtMgr>.I.getDeckLimitDeckInfo(avatargossipid, arthurType, arthurIndex);
		if (deckLimitDeckInfo != null && (deckLimitDeckInfo.is_deck_ok == 0 || deckLimitDeckInfo.is_avatar_ok == 0))
		{
			proto.DeckLimitInfo deckLimitInfo = TSingleton<TeamBtMgr>.I.getDeckLimitInfo();
			if (deckLimitInfo != null)
			{
				TSceneBaseBehaviourSingleton<DeckSl>.I.openDeckLimitWarningWindow(deckLimitInfo.text, deckLimitDeckInfo.is_deck_ok == 1, deckLimitDeckInfo.is_avatar_ok == 1);
			}
		}
		else
		{
			// For the player's own deck, the selected type and index are passed on. Otherwise the
			// partner deck is applied, and the member decision is made only when types match: a
			// selected member of type 2 with a deck of type 3 gets the info but no decision.
			if (TSceneBaseBehaviourSingleton<DeckSl>.I.IsMyDeckView)
			{
				TSceneBaseBehaviourSingleton<TeamSlPl>.I.onMyDeckMembersDecision(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
			}
			else
			{
				proto.PartnerDeckInfo selectPartnerDeckInfo = TSceneBaseBehaviourSingleton<DeckSl>.I.getSelectPartnerDeckInfo(selectPartnerDeckIndex);
				if (selectPartnerDeckInfo != null)
				{
					TSceneBaseBehaviourSingleton<TeamSlPl>.I.setArthurPartnerInfo(selectPartnerDeckInfo);
					TeamSlPlInfo selectMember = TSceneBaseBehaviourSingleton<TeamSlPl>.I.getTeamSlPlMember.GetSelectMember();
					if (selectMember != null && (int)selectMember.arthur_type == selectPartnerDeckInfo.arthur_type)
					{
						TSceneBaseBehaviourSingleton<TeamSlPl>.I.onMembersDecision(selectPartnerDeckInfo);
					}
				}
			}
			// Returns to partner select keeping its current index.
			OnDeckBack(_is_back_keep_index: true);
		}
	}

	public void OpenDeckView(int _arthur_type, int _partner_index)
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.Close();
		// Setting DeckView makes back run OnDeckBack, which reopens partner select.
		m_page = PAGE.DeckView;
		TSceneBaseBehaviourSingleton<DeckSl>.I.OpenDeckView(_arthur_type, _partner_index);
		TSceneBaseBehaviourSingleton<menu.Menu>.I.CloseMenuBtn();
		TSceneBaseBehaviourSingleton<menu.Menu>.I.title.SetTitle(menu.Title.BattleSelectPartnerDeckView, true);
		if (m_partner_select_scriptor != null)
		{
			m_partner_select_scriptor.pause(false);
		}
	}

	public void OpenDeckMyDeckView(int _arthur_type, int _deck_index)
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.I.Close();
		// Same as OpenDeckView, but shows one of the player's own decks by type and index.
		m_page = PAGE.DeckView;
		TSceneBaseBehaviourSingleton<DeckSl>.I.OpenMyDeckView(_arthur_type, _deck_index);
		TSceneBaseBehaviourSingleton<menu.Menu>.I.CloseMenuBtn();
		TSceneBaseBehaviourSingleton<menu.Menu>.I.title.SetTitle(menu.Title.BattleSelectPartnerDeckView, true);
		if (m_partner_select_scriptor != null)
		{
			m_partner_select_scriptor.pause(false);
		}
	}

	private void OnScriptPause(ScriptorBase _scriptor)
	{
		// Pauses whichever scriptor raised the signal; the screen changes above call pause(false)
		// to resume it.
		_scriptor.pause(true);
	}
}
