using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region ProfileBG
namespace profile
{
    /// <summary>
    /// Page id the profile scene is opened with: NONE is the player's own profile, any other value is
    /// a searched player's user id.
    /// </summary>
    public enum SEARCH_MODE
    {
        NONE = 0,
    }

    public class ProfileBG : SceneBaseBehaviour
    {
        protected override void registAddScenes()
        {
            base.registAddScenes();

            m_addscene_list.Add(new AddScene("Profile"));
        }

        protected override IEnumerator PostStart()
        {
            // showProfile runs as the callback of PvPRankContainer's initialize, so the profile
            // page opens only after the rank container has finished initializing.
            TSingleton<PvPRankContainer>.EnsureInstance.initialize(showProfile);

            yield return null;
        }

        void showProfile(bool result)
        {
            proto.UserInfo iUserInfo_ = TSingleton<GameMgr>.Instance.User;
            // The current page id picks whose profile opens. Zero opens the player's own profile
            // under their own user id. Any other value is passed on as the searched user's id, so
            // page id 12345 opens user 12345 through the search-menu path.
            switch ((SEARCH_MODE)TSingleton<scene.SimpleSceneMgr>.Instance.nowPageID)
            {
                case SEARCH_MODE.NONE:
                    {
                        TSceneBaseBehaviourSingleton<Profile>.Instance.Open(Profile.USER.Player, iUserInfo_.userid);
                    }
                    break;
                default:
                    {
                        int search_id = TSingleton<scene.SimpleSceneMgr>.Instance.nowPageID;
                        TSceneBaseBehaviourSingleton<Profile>.Instance.Open(Profile.USER.Others_SearchMenu, search_id);
                    }
                    break;
            }
        }

        public override void notifyBack()
        {
            // Back handling is passed straight to the Profile scene, which decides what closing or
            // returning means.
            TSceneBaseBehaviourSingleton<Profile>.Instance.onClickBack();
        }
    }

}
#endregion

public class PvPSt : SceneBaseBehaviour
{

    protected override void registAddScenes()
    {
        base.registAddScenes();

        m_addscene_list.Add(new AddScene("DeckSl"));
    }

    protected override void Awake()
    {
        // The handler is subscribed before base.Awake so it is in place before PostStart sends the
        // card request whose reply raises notify_show_recv.
        TSingleton<CardMgr>.Instance.notify_show_recv += onCardShow;
        
        base.Awake();
    }

    /// <summary>
    /// The two requests run one after the other. Each loop yields once per frame while CardMgr
    /// reports it is busy, so the category request is sent only after the card reply has been
    /// handled.
    /// </summary>
    protected override IEnumerator PostStart()
    {
        // カード情報取得
        TSingleton<CardMgr>.Instance.CardShowSend();
        while (TSingleton<CardMgr>.Instance.is_busy)
        {
            yield return true;
        }

        // カテゴリ取得
        TSingleton<CardMgr>.Instance.CardCategoryGetSend();
        while (TSingleton<CardMgr>.Instance.is_busy)
        {
            yield return true;
        }
        yield return null;
    }

    protected override void OnDestroy()
    {
        // Removing the handler again is harmless if onCardShow already unsubscribed it, since
        // removing a delegate that is not attached does nothing.
        TSingleton<CardMgr>.Instance.notify_show_recv -= onCardShow;

        var sceneManager = TSingleton<scene.SimpleSceneMgr>.Instance;
        if (sceneManager == null) return;

        if (TSingleton<PvPMgr>.Instance != null)
        {
            // PvP state is kept when moving on to battle, result or the team race's matching, which
            // still need it; any other next scene releases it.
            switch ((scene.SCENE_ID)sceneManager.nextSceneID)
            {
                case scene.SCENE_ID.SCENE_BATTLE:
                case scene.SCENE_ID.SCENE_RESULT:
                case scene.SCENE_ID.SCENE_TEAMRACE_MATCHING:
                break;
                default:
                release();
                break;
            }
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Releases the shared PvP and team-race managers. goToHome, goToTitle and OnDestroy all call
    /// it, so it can run more than once for one scene exit.
    /// </summary>
    protected void release()
    {
        // beforeRetryPlayBack lets PvPMgr survive a release called here.
        if (TSingleton<PvPMgr>.Instance != null
            && (TSingleton<PvPMgr>.Instance.beforeRetryPlayBack == false))
        {
            Debug.Log(string.Empty);

            TSingleton<PvPMgr>.Instance.release();
        }

        // TeamRaceMgr is released whenever it exists, whatever the PvPMgr flag says.
        if (TSingleton<TeamRaceMgr>.Instance != null)
        {
            TSingleton<TeamRaceMgr>.Instance.release();
        }
    }

    /// <summary>
    /// The handler removes itself, so it reacts only to the first card-show reply after each
    /// subscription. Subclasses must call this base version.
    /// </summary>
    virtual protected void onCardShow(bool ture_false)
    {
        TSingleton<CardMgr>.Instance.notify_show_recv -= onCardShow;
    }

    /// <summary>
    /// Left empty here. checkProtoStartError calls it after a shortage error, and subclasses
    /// override it to return to their first page.
    /// </summary>
    virtual protected void goToTopPage()
    {
    }

    protected void goToHome()
    {
        // State is released before the home scene is requested.
        release();

        int iSceneID = (int)scene.SCENE_ID.SCENE_HOME;
        TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(iSceneID);
    }

    protected void goToTitle()
    {
        release();

        TSingleton<DialogMgr>.Instance.onErrorDialogGotoTitle(null);
    }

    virtual protected void openDeck()
    {
        // Opens deck selection and hides the menu button while the deck list is shown. closeDeck
        // shows the menu button again.
        TSceneBaseBehaviourSingleton<DeckSl>.Instance.Open(decksl.OpenType.DeckSelect);

        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuBtn();
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(menu.Title.BattleSelectDeck);
    }

    protected void closeDeck()
    {
        TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenMenuBtn();
    }

	protected void closeErrDialog(GameObject obj)
	{
		TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
		goToHome();
	}

	/// <summary>
	/// Returns true when the reply was an error and a dialog has been opened, and false when the
	/// caller may go on. A null reply sends the player to the title, maintenance sends them home,
	/// and any other nonzero code gets the default closing dialog.
	/// </summary>
	protected bool checkProtoShowError(proto.CommonReceiveData ret)
	{
		if (ret == null)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog("Error", delegate (GameObject obj)
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				goToTitle();
			});
			return true;
		}
		if (ret.res_code != 0)
        {
            SV_ERR SV_ERR = (SV_ERR)ret.res_code;
            if (SV_ERR == SV_ERR.MAINTENANCE_READY)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialog(ref ret, delegate (GameObject obj)
                {
                    TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
                    goToHome();
                });
                return true;
            }
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref ret, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return true;
        }
		return false;
	}

	/// <summary>
	/// Same contract as checkProtoShowError, with extra cases for start and entry replies. Only a
	/// res_code of 0 returns false.
	/// </summary>
	protected bool checkProtoStartError(proto.CommonReceiveData ret)
	{
		if (ret == null)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog("Error", delegate (GameObject obj)
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				goToTitle();
			});
			return true;
		}
		if (ret.res_code != 0)
        {
            switch ((SV_ERR)ret.res_code)
            {
                // With too few items or too little BP, the player goes back to the subclass's top
                // page rather than leaving the scene.
                case SV_ERR.ITEM_NOTENOUGH:
                case SV_ERR.USER_NOTENOUGH_BP:
                    {
                        TSingleton<DialogMgr>.Instance.openErrorDialog(ref ret, delegate (GameObject obj)
                        {
                            TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
                            goToTopPage();
                        });
                    }
                    break;
                case SV_ERR.MAINTENANCE_READY:
                    {
                        TSingleton<DialogMgr>.Instance.openErrorDialog(ref ret, delegate (GameObject obj)
                        {
                            TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
                            goToHome();
                        });
                    }
                    break;
                case SV_ERR.MYDECK_SUPPORT_CARDID_DUPLICATE:
                    {
                        // The conflict dialog gets every deck taking part: the partner decks from
                        // TeamSlPl, plus the deck selected in CardMgr added last.
                        var decks = new List<proto.DeckInfo>();
                        decks.AddRange(TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_participate_deck_infos);
                        decks.Add(TSingleton<CardMgr>.Instance.select_deck_info);
                        DeckUtility.OpenDeckConfrictError(decks.ToArray());
                    }
                    break;
                default:
                    {
                        TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref ret, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                    }
                    break;
            }
			return true;
		}
		return false;
	}
}

public class TPvPStSingleton<T> : PvPSt where T : PvPSt
{
	/// <summary>
	/// Each closed generic type has its own static field, so PvPStNPC and any other subclass each
	/// keep a separate instance.
	/// </summary>
	protected static T m_instance;

	public static T Instance => TPvPStSingleton<T>.m_instance;

	protected override void Awake()
	{
		// The cast gives null when this object is not a T, in which case Instance stays null.
		TPvPStSingleton<T>.m_instance = (this as T);
		base.Awake();
	}

	protected override void OnDestroy()
	{
		// Clearing the field on destroy keeps Instance from pointing at a destroyed scene object.
		TPvPStSingleton<T>.m_instance = (null as T);
		base.OnDestroy();
	}
}

public class PvPStNPC : TPvPStSingleton<PvPStNPC>
{
	/// <summary>
	/// The page on screen: deck selection, or partner selection (TeamSlPl). It decides how back and
	/// top-page requests are handled.
	/// </summary>
	private enum PAGE
	{
		DeckSl,
		SlPl
	}

	/// <summary>
	/// State of the NPC matching that PvPMgr.npcState keeps; the schedule update resets it to NONE.
	/// </summary>
	public enum STATE_NUM
	{
		NONE
	}

	/// <summary>
	/// Set while a server request or connection is in progress. notifyBack ignores input while it
	/// is set.
	/// </summary>
	private bool m_is_busy;

	private PAGE m_page;

	/// <summary>
	/// Asks onClose to go home once the battle-server connection has closed.
	/// </summary>
	private bool m_go_home;

	/// <summary>
	/// Asks onClose to send the entry again once the connection has closed after a room deletion.
	/// </summary>
	private bool m_room_delete;

	/// <summary>
	/// Set while the out-of-schedule wait or its dialog is pending. It stops onEntry from starting
	/// a second schedule check.
	/// </summary>
	private bool m_schedule_out;

	private IEnumerator m_schedule_coroutine;

	private IEnumerator m_schedule_upd_coroutine;

	protected override void Awake()
	{
		// PvPsvMgr callbacks are registered before base.Awake, and OnDestroy removes the same
		// three.
		TSingleton<PvPsvMgr>.EnsureInstance.Initialize();
		TSingleton<PvPsvMgr>.Instance.SetConnectCb(onConnect);
		TSingleton<PvPsvMgr>.Instance.SetCloseCb(onClose);
		TSingleton<PvPsvMgr>.Instance.SetEntryCb(onEntry);
		base.Awake();
	}

	protected override void OnDestroy()
	{
		TSingleton<PvPsvMgr>.Instance.RemoveConnectCb(onConnect);
		TSingleton<PvPsvMgr>.Instance.RemoveCloseCb(onClose);
		TSingleton<PvPsvMgr>.Instance.RemoveEntry(onEntry);
		if (!TSingleton<PvPsvMgr>.Instance.IsConnected())
        {
			TSingleton<PvPsvMgr>.Instance.Close(true);
		}

		// Both coroutines are stopped so none of their delayed dialogs or sends run after the
		// scene is gone.
		if (m_schedule_coroutine != null)
		{
			StopCoroutine(m_schedule_coroutine);
			m_schedule_coroutine = null;
		}

		if (m_schedule_upd_coroutine != null)
		{
			StopCoroutine(m_schedule_upd_coroutine);
			m_schedule_upd_coroutine = null;
		}
		base.OnDestroy();
	}

	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TeamSlPl"));
	}

	public override void notifyUpdatePage()
	{
		goToTopPage();
	}

	public override void notifyBack()
	{
		if (m_is_busy)
		{
			return;
		}
		switch (m_page)
		{
		case PAGE.DeckSl:
			// On the deck page, back first closes the card info window, then the sphere info
			// scene, and only when neither is showing does it leave the deck page.
			if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isOpen())
			{
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.notifyBack();
			}
			else if (TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.IsShow)
			{
				TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.notifyBack();
			}
			else
			{
				onDeckBack();
			}
			break;
		case PAGE.SlPl:
			onPartnerBack();
			break;
		}
	}

	public void notifyMatchingClick(TeamSlPl.PartnerData[] partners)
	{
		// A matching click always sends a FREE-type online entry. onPvPEntryReceive then connects
		// to the battle server.
		entrySend(PVP_BATTLE_TYPE.FREE, ref partners);
	}

	public void goToBattle()
	{
        {
			// Online matches enter the battle scene in PVP_ONLINE mode with mission 0, one way.
			BATTLE5_MODE stackID = BATTLE5_MODE.PVP_ONLINE;
			int mission = 0;
			int next_scene_id = (int)scene.SCENE_ID.SCENE_BATTLE;
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(next_scene_id, (int)stackID, mission, scene.SimpleSceneMgr.RENDITION.ONEWAY);
		}
	}

	private IEnumerator checkSchedule(PVP_BATTLE_TYPE type, bool go_home)
	{
		// The condition comes down to a RANK battle with pvpSubFlag set and pvpFlag not set.
		// Otherwise the coroutine ends without doing anything.
		if ((type == PVP_BATTLE_TYPE.RANK) && TSingleton<PvPMgr>.Instance.pvpSubFlag && ((!TSingleton<PvPMgr>.Instance.pvpSubFlag) || (!TSingleton<PvPMgr>.Instance.pvpFlag)))
		{
			m_schedule_out = true;
			// After 10 seconds the matching window and popups are cleared and a one-button dialog
			// is shown. Confirming it closes the connection, and onClose then goes home if go_home
			// was true.
			yield return new WaitForSeconds(10f);
			if ((TSceneBaseBehaviourSingleton<TeamSlPl>.Instance != null))
			{
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.closeMatchingWindow();
			}
			TSingleton<PopupUIMgr>.Instance.clear();

			TSingleton<DialogMgr>.Instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.PVP, 0, 20),
			StrTable.getString(StrTable.MAIN_ID.PVP, 0, 22), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12),
			(Action)(delegate
			{
				m_schedule_out = false;
				m_go_home = go_home;
				TSingleton<PvPsvMgr>.Instance.Close(false);
			}), null, null, null, Global.LAYER.N);
		}
	}

	private IEnumerator scheduleUpdateSend()
	{
		yield return new WaitForSeconds(1f);
		// Each call adds one to the shared pvpParam count after a one-second wait. When the count
		// reaches 30 (29 becomes 30), sending stops, an error dialog is shown and the player is
		// sent home. Below that, the show request is sent again.
		if (++TSingleton<PvPMgr>.Instance.pvpParam >= 30)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog("スケジュールの更新に失敗しました。", delegate
			{
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
			});
		}
		else
		{
			showSend();
		}
	}

	public void startScheduleCoroutine(PVP_BATTLE_TYPE type, bool go_home)
	{
		// The old coroutine is stopped before a new one starts, so only one schedule check runs at
		// a time.
		if (m_schedule_coroutine != null)
		{
			StopCoroutine(m_schedule_coroutine);
		}
		m_schedule_coroutine = checkSchedule(type, go_home);
		StartCoroutine(m_schedule_coroutine);
	}

	public void startScheduleUpdateCoroutine()
	{
		if (m_schedule_upd_coroutine != null)
		{
			StopCoroutine(m_schedule_upd_coroutine);
		}
		m_schedule_upd_coroutine = scheduleUpdateSend();
		StartCoroutine(m_schedule_upd_coroutine);
	}

	public void onConnect(bool result)
	{
		// Busy is cleared first so the failure dialog can be reached. It is set again on success
		// while the room request is pending.
		m_is_busy = false;
		if (!result)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog("バトルサーバー接続失敗", delegate(GameObject obj)
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				goToHome();
			});
			return;
		}
		m_is_busy = true;
		// An entry reply with room id 0 means a room has to be created. A nonzero id means that
		// room is joined.
		if (TSingleton<PvPMgr>.Instance.pvpOnlineEntryData.roomid == 0)
		{
			TSingleton<PvPsvMgr>.Instance.RoomCreateSend();
		}
		else
		{
			TSingleton<PvPsvMgr>.Instance.RoomEnterSend();
		}
	}

	/// <summary>
	/// The same close event covers three cases: a retry after a room deletion, going home after an
	/// error, and a plain cancel when neither flag is set.
	/// </summary>
	public void onClose()
	{
		if (m_room_delete)
		{
			entrySendRetry();
		}
		if (m_go_home)
		{
			goToHome();
			m_go_home = false;
		}
	}

	public void onEntry(int ret, string mes)
	{
		m_is_busy = false;
		if (ret == 0)
        {
            // The schedule check starts once per matching unless an earlier check is already
            // waiting or showing its dialog.
            if (!m_schedule_out)
			{
				startScheduleCoroutine(TSingleton<PvPMgr>.Instance.battleType, go_home: false);
			}
			if ((!(TSceneBaseBehaviourSingleton<TeamSlPl>.Instance == null)))
			{
				// The matching window's callback cancels matching only while the room is not yet
				// full. It clears the pending flags and stops the schedule check before closing
				// the connection.
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.openMatchingWindow(delegate
				{
					if (!TSingleton<PvPsvMgr>.Instance.IsRoomMemberGathered())
					{
						m_schedule_out = false;
						m_go_home = false;
						if (m_schedule_coroutine != null)
						{
							StopCoroutine(m_schedule_coroutine);
							m_schedule_coroutine = null;
						}
						TSingleton<PvPsvMgr>.Instance.Close(false);
					}
				});
			}
		}
		else
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog(mes, delegate(GameObject obj)
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
				// Going home is left to onClose, so the connection has closed before the scene
				// changes.
				m_go_home = true;
				TSingleton<PvPsvMgr>.Instance.Close(false);
			});
		}
	}

	public void onRoomDelete()
	{
		// While a retry is already queued, further deletion notices are ignored.
		if (!m_room_delete)
		{
			TSingleton<PvPsvMgr>.Instance.Close(false);
			if ((TSceneBaseBehaviourSingleton<TeamSlPl>.Instance != null))
			{
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.closeMatchingWindow();
			}
			TSingleton<PopupUIMgr>.Instance.clear();
			TSingleton<DialogMgr>.Instance.openTwoBtnDialog(StrTable.getString(StrTable.MAIN_ID.PVP, 0, 20),
			StrTable.getString(StrTable.MAIN_ID.PVP, 0, 23), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10), delegate
			{
				// If the connection is still open, the retry is put off until onClose. If it is
				// already closed, the entry is sent again at once.
				if (TSingleton<PvPsvMgr>.Instance.IsConnected())
				{
					m_room_delete = true;
				}
				else
				{
					entrySendRetry();
				}
			}, null, null, null, pc: true, Global.LAYER.N);
		}
	}

    public void onRoomCountdownFinish()
	{
		goToBattle();
	}

	public void onRoomCountdownFailed(int ret, string mes)
	{
		TSingleton<DialogMgr>.Instance.openErrorDialog(mes, delegate(GameObject obj)
		{
			TSingleton<DialogMgr>.Instance.onErrorDialogClose(obj);
			m_go_home = true;
			TSingleton<PvPsvMgr>.Instance.Close(false);
		});
	}

	protected override void onCardShow(bool ture_false)
	{
		// The base call unsubscribes first, so the setup below runs at most once for each
		// subscription made in Awake.
		base.onCardShow(ture_false);
		if (!ture_false)
		{
            return;
        }

		// These callbacks wire DeckSl and TeamSlPl to this scene before the show request decides
		// which page opens.
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.click_callback += onDeckOK;
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.click_callback += onDeckBack;
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.partnerOkBtn.click_callback += OnPartnerRentalDeckOK;
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.next_callback += onPartnerOK;
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.return_callback += onPartnerBack;
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.ChangeSprite(DeckSlBackBtn.SPRITE.Home);
		
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.SetArthurPartnerInfoMyDeckOnly();
		showSend();
	}

	protected override void goToTopPage()
	{
		// Nothing changes when deck selection is already showing. From partner selection, both the
		// partner and deck scenes are closed.
		switch (m_page)
		{
		case PAGE.DeckSl:
			break;
		case PAGE.SlPl:
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
			closeDeck();
			break;
		}
	}

	public void showSend()
	{
		m_is_busy = true;
		TSingleton<PvPMgr>.EnsureInstance.pvpShow(delegate (proto.CommonReceiveData ret)
		{
			m_is_busy = false;
            if (checkProtoShowError(ret))
			{
                // When the show reply is an error, any pending schedule check is stopped, since
                // its dialog would otherwise appear over the error dialog.
                if (m_schedule_coroutine != null)
				{
					StopCoroutine(m_schedule_coroutine);
					m_schedule_coroutine = null;
				}
			}
			else
			{
				// A nonzero result only adds a message dialog. Setup goes on and a page still
				// opens. For example, result -5 shows message 5 of PVP group 10.
				if (TSingleton<PvPMgr>.EnsureInstance.pvpShowData.result != 0)
				{
					int errorMsgID = Math.Abs(TSingleton<PvPMgr>.EnsureInstance.pvpShowData.result);
					string message = StrTable.getString(StrTable.MAIN_ID.PVP, 10, errorMsgID);
					TSingleton<DialogMgr>.Instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				}
				TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.setMode(TeamSlPl.MODE.PVP);
				TSceneBaseBehaviourSingleton<DeckSl>.Instance.SetArthurLimit(ARTHUR_TYPE.NULL);
				// Page id 1 goes straight to partner selection and selects again each deck PvPMgr
				// kept from before. Any other page id opens deck selection.
				if (TSingleton<scene.SimpleSceneMgr>.Instance.nowPageID == 1)
				{
					m_page = PAGE.SlPl;
					TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open(true);
					TSingleton<scene.SimpleSceneMgr>.Instance.clearStack();
					foreach (proto.DeckInfo item in TSingleton<PvPMgr>.Instance.selectDeckList)
					{
						proto.DeckInfo deck = item;
						// arthur_type is one-based, so type 3 looks in partner list index 2.
						// FindIndex returns -1 when the deck is missing, and that deck is skipped.
						int decIdx = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[deck.arthur_type - 1].my_decks.FindIndex((TeamSlPl.PartnerData val) => val.deck.idx == deck.idx);
						if (decIdx >= 0)
						{
							TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMyDeckMembersDecision((ARTHUR_TYPE)deck.arthur_type, decIdx);
						}
					}
				}
				else
				{
					openDeck();
				}
			}
		});
	}

	private void startSend(PVP_BATTLE_TYPE type, ref TeamSlPl.PartnerData[] a_select, bool is_skip)
	{
		m_is_busy = true;
		TSingleton<PvPMgr>.EnsureInstance.pvpStartSend(type, ref a_select, delegate (proto.CommonReceiveData ret)
		{
			m_is_busy = false;
			if (!checkProtoStartError(ret))
			{
				// Skip mode creates ResultMgr when it does not exist yet and lets PvPMgr finish
				// the match without a battle scene. Otherwise the PVP battle scene is loaded.
				if (is_skip)
				{
					if (TSingleton<ResultMgr>.instanceNoCreate == null)
					{
						TSingleton<ResultMgr>.EnsureInstance.initialize();
					}
					TSingleton<PvPMgr>.Instance.PvPSkip();
				}
				else
				{
					BATTLE5_MODE stackID = BATTLE5_MODE.PVP;
					int mission = 0;
					int next_scene_id = (int)scene.SCENE_ID.SCENE_BATTLE;
					TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(next_scene_id, (int)stackID, mission, scene.SimpleSceneMgr.RENDITION.ONEWAY);
				}
			}
		});
	}

	private void entrySend(PVP_BATTLE_TYPE type, ref TeamSlPl.PartnerData[] a_select)
	{
		m_is_busy = true;
		TSingleton<PvPMgr>.EnsureInstance.pvpEntrySend(type, ref a_select, onPvPEntryReceive);
	}

	/// <summary>
	/// The room-deletion flag is cleared before resending so that a later close does not trigger
	/// another retry.
	/// </summary>
	private void entrySendRetry()
	{
		m_is_busy = true;
		m_room_delete = false;
		TSingleton<PvPMgr>.Instance.pvpEntrySendRetry(onPvPEntryReceive);
	}

	private void onPvPEntryReceive(proto.CommonReceiveData ret)
	{
		m_is_busy = false;
		if (!checkProtoStartError(ret))
		{
			if (TSingleton<PvPMgr>.EnsureInstance.pvpOnlineEntryData.result == 0)
			{
				// Busy is set again for the connection attempt, and onConnect clears it.
				m_is_busy = true;
				TSingleton<PvPsvMgr>.Instance.SetSvInfo(TSingleton<PvPMgr>.Instance.pvpOnlineEntryData.pvpsv);
				TSingleton<PvPsvMgr>.Instance.Connect();
			}
			else
			{
				// For example, result -7 shows message 7 of PVP group 20. The player stays on the
				// current page.
				int errorMsgID = Math.Abs(TSingleton<PvPMgr>.EnsureInstance.pvpOnlineEntryData.result);
				string message = StrTable.getString(StrTable.MAIN_ID.PVP, 20, errorMsgID);
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
		}
	}

	private void onDeckOK()
	{
		closeDeck();
		m_page = PAGE.SlPl;
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open(true);
	}

	private void onDeckBack()
	{
		// On the deck page, back leaves for home. When the deck list was opened from partner
		// selection, back returns to partner selection, which is reopened with false.
		switch (m_page)
		{
		case PAGE.DeckSl:
			closeDeck();
			goToHome();
			break;
		case PAGE.SlPl:
			closeDeck();
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open(false);
			break;
		}
	}
    
	private void OnPartnerRentalDeckOK()
	{
		// The chosen own deck is applied only in my-deck view. In any other view the deck list is
		// simply closed.
		if (TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsMyDeckView)
		{
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMyDeckMembersDecision(TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedDeckIndex);
		}
		closeDeck();
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open(true);
	}

	private void onPartnerOK(TeamSlPl.PartnerData[] partners, TeamSlPl.NEXT next_type)
	{
		// The window offers two starts: the left button skips the battle and the right button
		// plays it.
		UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject ポップアップ02)
		{
			if (!(ポップアップ02 == null))
			{
				ui.cmn.CmnWindow02 component = ポップアップ02.GetComponent<ui.cmn.CmnWindow02>();
				if (!(component == null))
				{
					component.SetTitleText(StrTable.format(StrTable.MAIN_ID.PVP, 60, 0));
					component.SetBodyText(StrTable.format(StrTable.MAIN_ID.PVP, 60, 1));
					component.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.PVP, 60, 2));
					component.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.PVP, 60, 3));
					component.SetAutoClose(true);
					component.notifyBackFlg = true;
					component.onLeftButtonFunc += delegate
					{
						startPvP(partners, next_type, is_skip: true);
					};
					component.onRightButtonFunc += delegate
					{
						startPvP(partners, next_type, is_skip: false);
					};
					component.onCloseButtonFunc += delegate
					{
					};
					component.Initialize();
					component.Open();
				}
			}
		}, this);
	}

    private void onPartnerBack()
	{
		// Any open battle-server connection is closed before returning to deck selection, which
		// cancels a matching in progress.
		if (TSingleton<PvPsvMgr>.Instance != null && TSingleton<PvPsvMgr>.Instance.IsConnected())
		{
			TSingleton<PvPsvMgr>.Instance.Close(false);
		}
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
		m_page = PAGE.DeckSl;
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.ChangeSprite(DeckSlBackBtn.SPRITE.Home);
		openDeck();
	}

	public void OpenDeckMyDeckView(int class_idx, int deck_idx)
	{
		// m_page stays SlPl and the back sprite is set to Back, so onDeckBack brings the player
		// back to partner selection instead of home.
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.ChangeSprite(DeckSlBackBtn.SPRITE.Back);
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.OpenMyDeckView(class_idx, deck_idx);
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuBtn();
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(menu.Title.BattleSelectPartnerDeckView);
	}

	private void startPvP(TeamSlPl.PartnerData[] partners, TeamSlPl.NEXT next_type, bool is_skip)
	{
		// Only PVP_FREE and PVP_RANK start a match. Any other NEXT value sends nothing.
		if (next_type == TeamSlPl.NEXT.PVP_FREE)
		{
			startSend(PVP_BATTLE_TYPE.FREE, ref partners, is_skip);
		}
		else if (next_type == TeamSlPl.NEXT.PVP_RANK)
		{
			startSend(PVP_BATTLE_TYPE.RANK, ref partners, is_skip);
		}
	}
}
