/*
 * Runs a team battle start screen. The generic base adds the deck select scene, requests card,
 * item and category data on Awake, and sends failed server replies to error dialogs that may leave
 * for home or reload the top page. The room make subclass also adds the stage select scene. After
 * the stamp reply it wires the stage and deck callbacks and starts a chain of show request, deck
 * limit request and Open. Picking a stage opens the deck page. Confirming a deck checks its
 * limits, creates the room, connects to the battle server and asks it for the room before moving
 * to the team room scene. m_is_busy is set while a request is pending, and back input is ignored
 * while it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using proto;
using decksl;
using ui.common;
using ui.cardinfo;
using menu;
using scene;
using tutorial;

/// <summary>
/// Shared base for start screens; TScene is the concrete subclass, so the singleton base resolves
/// to that type (TeamStMake passes itself).
/// </summary>
public class TeamSt<TScene> : TSceneBaseBehaviourSingleton<TScene>
    where TScene : SceneBaseBehaviour
{
    /// <summary>
    /// Set to true when ShowSend, DeckLimitShowSend or RoomCreateSend sends a request and cleared
    /// in its reply callback; TeamStMake.notifyBack returns early while it is true.
    /// </summary>
    protected bool m_is_busy;

    protected override void registAddScenes()
    {
        base.registAddScenes();
        // Every start screen loads DeckSl, which OpenDeck and CloseDeck later drive.
        m_addscene_list.Add(new SceneBaseBehaviour.AddScene("DeckSl", true));
    }

    protected override void Awake()
    {
        // The item request is sent only inside the card show reply callback, so it waits for that
        // reply; the category request goes out at once, and base.Awake runs after both sends.
        TSingleton<CardMgr>.getInstance().CardShowSend(delegate ()
        {
            TSingleton<ItemCache>.getInstance().GetItemDataSend();
        }, true, true);
        TSingleton<CardMgr>.getInstance().CardCategoryGetSend();
        base.Awake();
    }


    protected override IEnumerator PostStart()
    {
        yield return null;
    }
    protected override void OnDestroy()
    {
        // The null check means clearing is skipped when no TeamBtMgr exists, as after Release has
        // deleted it.
        if (TSingleton<TeamBtMgr>.getInstance() != null)
        {
            TSingleton<TeamBtMgr>.getInstance().clearDeckLimitInfo();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// On reply the busy flag is cleared first; a failed reply shows a dialog and skips Open,
    /// otherwise the subclass Open builds its page.
    /// </summary>
    protected void DeckLimitShowSend()
    {
        m_is_busy = true;
        TSingleton<TeamBtMgr>.getInstance().DeckLimitShowSend(delegate (CommonReceiveData data)
        {
            m_is_busy = false;
            if (CheckProtoShowError(data))
            {
                return;
            }
            Open();
        });
    }

    protected virtual void Open()
    {

    }

    /// <summary>
    /// Called by GoToHome before the scene switch; the successful room creation path does not call
    /// it, so the manager and battle server connection are not torn down when moving to the team
    /// room.
    /// </summary>
    protected void Release()
    {
        if (TSingleton<TeamBtMgr>.getInstance() != null)
        {
            TSingleton<TeamBtMgr>.delete();
        }
        if (TSingleton<BattlesvMgr>.getInstance() != null)
        {
            TSingleton<BattlesvMgr>.getInstance().Disconnect(true, null);
        }
    }

    protected virtual void GoToTopPage()
    {

    }

    protected void GoToHome()
    {
        Release();
        SimpleSceneMgr.getInstance().setNextSceneID((int)SCENE_ID.SCENE_HOME);
    }

    protected void OpenDeck()
    {
        DeckSl.getInstance().Open(OpenType.DeckSelect);
        Menu.getInstance().CloseMenuBtn();
        // The last flag is false only in the solo start scene.
        Menu.getInstance().header.SetQuestTitle(menu.Title.BattleSelectDeck, true, !(SimpleSceneMgr.getInstance().nowSceneID == (int)SCENE_ID.SCENE_TEAM_START_ONE));
    }

    protected void CloseDeck()
    {
        DeckSl.getInstance().Close();
        Menu.getInstance().OpenMenuBtn();
    }

    /// <summary>
    /// Returns true for any res_code other than NONE, after opening a dialog, and callers return at
    /// once on true; boss not appearing, battle server unavailable and maintenance go home when the
    /// dialog closes, and any other code only closes the dialog.
    /// </summary>
    protected bool CheckProtoShowError(CommonReceiveData data)
    {
        if (data.res_code != (int)SV_ERR.NONE)
        {
            switch (data.res_code)
            {
                case (int)SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR:
                case (int)SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE:
                case (int)SV_ERR.MAINTENANCE_READY:
                    TSingleton<DialogMgr>.getInstance().openErrorDialog(ref data, delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                        GoToHome();
                    });
                    break;
                default:
                    TSingleton<DialogMgr>.getInstance().openErrorDialog(ref data, delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                    });
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Used for the room create reply; room not found, item shortage and BP shortage also go to
    /// GoToTopPage, which reloads the data; an expired solo partner goes home; card and sphr size
    /// over open their own limit dialogs with no follow-up.
    /// </summary>
    protected bool CheckProtoStartError(CommonReceiveData data)
    {
        if (data.res_code != (int)SV_ERR.NONE)
        {
            switch (data.res_code)
            {
                case (int)SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR:
                case (int)SV_ERR.TEAMBATTLE_BATTLESV_UNAVAILABLE:
                case (int)SV_ERR.TEAMBATTLE_ROOM_NOT_FOUND:
                case (int)SV_ERR.ITEM_NOTENOUGH:
                case (int)SV_ERR.USER_NOTENOUGH_BP:
                    TSingleton<DialogMgr>.getInstance().openErrorDialog(ref data, delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                        GoToTopPage();
                    });
                    break;
                case (int)SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED:
                case (int)SV_ERR.MAINTENANCE_READY:
                    TSingleton<DialogMgr>.getInstance().openErrorDialog(ref data, delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                        GoToHome();
                    });
                    break;
                case (int)SV_ERR.CARD_SIZE_OVER:
                    TSingleton<DialogMgr>.getInstance().openCardLimitErrorDialog();
                    break;
                case (int)SV_ERR.SPHR_SIZE_OVER:
                    TSingleton<DialogMgr>.getInstance().openSphrLimitErrorDialog();
                    break;
                // The conflict check covers the party decks from TeamSlPl (when that scene is loaded:
                // room make and search have none) plus the support card deck, because a duplicate can
                // occur between any of them.
                case (int)SV_ERR.MYDECK_SUPPORT_CARDID_DUPLICATE:
                    List<DeckInfo> decks = new List<DeckInfo>();
                    if (TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance() != null)
                    {
                        decks.AddRange(TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance().get_participate_deck_infos);
                    }
                    // The selected deck is appended after any party decks, so the list is never
                    // empty.
                    decks.Add(TSingleton<CardMgr>.getInstance().select_deck_info);
                    DeckUtility.OpenDeckConfrictError(decks.ToArray());
                    break;
                default:
                    TSingleton<DialogMgr>.getInstance().openErrorDialog(ref data, delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                    });
                    break;
            }
            return true;
        }
        return false;
    }

}

public class TeamStMake : TeamSt<TeamStMake>
{
    /// <summary>
    /// Chooses what the back button does: SlSt is stage select and DeckSl is deck select; m_page
    /// starts at SlSt as the default enum value.
    /// </summary>
    private enum PAGE
    {
        SlSt,
        DeckSl,
    }

    PAGE m_page;
    /// <summary>
    /// Tutorial script for the multi host flag, requested when a stage is confirmed and kept so it
    /// is run only once and can be resumed on deck OK or back.
    /// </summary>
    private Scriptor m_host_scriptor;

    protected override void registAddScenes()
    {
        base.registAddScenes();
        m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TeamSlSt", true));
    }


    protected override IEnumerator PostStart()
    {
        // Callbacks and the TeamBtMgr mode are set only after the stamp reply arrives, so ShowSend
        // cannot start before the handlers exist.
        TSingleton<ChatStampMgr>.getInstance().stampShowSend(() =>
        {
            TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().me_back_callback += OnSelectStageBack;
            TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().me_next_callback += OnSelectStageOK;
            TSceneBaseBehaviourSingleton<DeckSl>.getInstance().ok_btn.click_callback += OnDeckOK;
            TSceneBaseBehaviourSingleton<DeckSl>.getInstance().back_btn.click_callback += OnDeckBack;
            TSingleton<TeamBtMgr>.getInstance().Initialize(TeamBtMgr.PLAY_MODE.ROOM_CREATE);
            ShowSend();
        });
        yield return null;
    }

    public override void notifyUpdatePage()
    {
        GoToTopPage();
    }

    /// <summary>
    /// In the SlSt page an open DeckSl is still closed through OnDeckBack; in the DeckSl page the
    /// card info window wins, then the sphr info scene (checked for null because it may not be
    /// loaded), else the screen returns to stage select.
    /// </summary>
    public override void notifyBack()
    {
        if (m_is_busy)
        {
            return;
        }
        switch (m_page)
        {
            case PAGE.SlSt:
                if (TSceneBaseBehaviourSingleton<DeckSl>.getInstance().IsOpen)
                {
                    OnDeckBack();
                }
                else
                {
                    TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().notifyBack();
                }
                break;
            case PAGE.DeckSl:
                if (TMonoBehaviourSingleton<CardInfoWindow>.getInstance().isOpen())
                {
                    TMonoBehaviourSingleton<CardInfoWindow>.getInstance().notifyBack();
                }
                else if (TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance() != null
                   && TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance().is_open)
                {
                    TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance().notifyBack();
                }
                else
                {
                    OnDeckBack();
                }
                break;
        }
    }

    /// <summary>
    /// Closes both pages and calls ShowSend again, so the data is fetched anew and Open
    /// re-initializes stage select.
    /// </summary>
    protected override void GoToTopPage()
    {
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Close();
        CloseDeck();
        ShowSend();
    }
    private void ShowSend()
    {
        m_is_busy = true;
        // First link of the chain ShowSend, DeckLimitShowSend, Open; a failed reply stops it with
        // a dialog.
        TSingleton<TeamBtMgr>.getInstance().TeamBattleMultiShowSend(delegate (CommonReceiveData data)
        {
            m_is_busy = false;
            if (CheckProtoShowError(data))
            {
                return;
            }
            DeckLimitShowSend();
        });
    }

    protected override void Open()
    {
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Initialize();
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Open();
        int select_floor_id = 0;
        // The stored page id is used as the floor only after both stage and floor select tutorials
        // are done; otherwise it stays 0.
        if (TSingleton<TutorialMgr>.getInstance().isFinished(TUTORIAL_FLAG.TEAMBT_SINGLESTAGESELECT) == true
            && TSingleton<TutorialMgr>.getInstance().isFinished(TUTORIAL_FLAG.TEAMBT_SINGLEFLOORSELECT) == true)
        {
            select_floor_id = TSingleton<SimpleSceneMgr>.getInstance().nowPageID;
        }
        // A nonzero how-to-get id from GameMgr takes priority over the stored scene stage, even during the
        // tutorial.
        if (TSingleton<GameMgr>.getInstance().how_to_get_content_id != 0)
        {
            select_floor_id = TSingleton<GameMgr>.getInstance().how_to_get_content_id;
            // The id is reset to 0 so a later Open, such as after GoToTopPage, falls back to the
            // stored page. Example: page id 12 and how-to-get id 5 give 5, and the next Open gives
            // 12.
            TSingleton<GameMgr>.getInstance().how_to_get_content_id = 0;
        }
        // The page data is passed on unchanged to InitializePage.
        long unLimitID = TSingleton<SimpleSceneMgr>.getInstance().nowPageData;
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().InitializePage(select_floor_id, unLimitID);
    }

    /// <summary>
    /// Three steps, each wrapped in waitWall and clearWaitWall: the room create request, the battle
    /// server connect, and the room request to the battle server.
    /// </summary>
    private void RoomCreateSend()
    {
        m_is_busy = true;
        TSingleton<ScreenEffectMgr>.getInstance().waitWall();
        TSingleton<TeamBtMgr>.getInstance().TeamBattleMultiRoomCreateSend(TSingleton<CardMgr>.getInstance().select_deck_arthur_type, TSingleton<CardMgr>.getInstance().select_deck_arthur_type_idx, delegate (CommonReceiveData data)
        {
            m_is_busy = false;
            TSingleton<ScreenEffectMgr>.getInstance().clearWaitWall();
            if (CheckProtoStartError(data))
            {
                return;
            }
            // The flag is set again before connecting, because the API step's reply already
            // cleared it.
            m_is_busy = true;
            TSingleton<ScreenEffectMgr>.getInstance().waitWall();
            TSingleton<TeamBtMgr>.getInstance().BattleSvConnect(delegate (bool connected)
            {
                TSingleton<ScreenEffectMgr>.getInstance().clearWaitWall();
                if (connected)
                {
                    TSingleton<ScreenEffectMgr>.getInstance().waitWall();
                    TSingleton<TeamBtMgr>.getInstance().BattleSvRoomCreateRequest(delegate (int res_code, string res_text)
                    {
                        TSingleton<ScreenEffectMgr>.getInstance().clearWaitWall();
                        // A failed battle server room request shows the server's res_text and goes
                        // home on close.
                        if (res_code != (int)SV_ERR.NONE)
                        {
                            TSingleton<DialogMgr>.getInstance().openErrorDialog(res_text, delegate (GameObject dialog)
                            {
                                TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                                GoToHome();
                            });
                            return;
                        }
                        // DeckSl is closed before switching to the team room so the added deck scene is
                        // not left open over the next scene.
                        DeckSl.getInstance().Close();
                        SimpleSceneMgr.getInstance().setNextSceneID((int)SCENE_ID.SCENE_TEAMROOM);
                    });
                }
                else
                {
                    // A failed connect also goes home on close.
                    TSingleton<DialogMgr>.getInstance().openErrorDialog("バトルサーバー接続失敗", delegate (GameObject dialog)
                    {
                        TSingleton<DialogMgr>.getInstance().onErrorDialogClose(dialog);
                        GoToHome();
                    });
                }
            }, false);
        });
    }

    private void OnSelectStageBack()
    {
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Close();
        // GoToHome calls Release, so leaving from stage select deletes TeamBtMgr and disconnects.
        GoToHome();
    }
    private void OnSelectStageOK()
    {
        m_page = PAGE.DeckSl;
        OpenDeck();
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Close();
        // runScript is only asked while no script is held; when one exists, its ScriptPause signal
        // is routed to OnScriptPause.
        if (m_host_scriptor == null)
        {
            m_host_scriptor = TSingleton<TutorialMgr>.getInstance().runScript(TUTORIAL_FLAG.TEAMBT_MULTIHOST);
        }
        if (m_host_scriptor != null)
        {
            m_host_scriptor.AddSignalFunc("ScriptPause", OnScriptPause);
        }
    }
    private void OnDeckOK()
    {
        // The selected boss id is used as the stage for the limit lookup.
        int stage_id = TSingleton<TeamBtMgr>.getInstance().mbossIdSelect;
        ARTHUR_TYPE am_use_costume_id = TSceneBaseBehaviourSingleton<DeckSl>.getInstance().SelectedArthurType;
        int selectDeckIndex = TSceneBaseBehaviourSingleton<DeckSl>.getInstance().SelectedDeckIndex;
        DeckLimitDeckInfo deckLimitDeckInfo = TSingleton<TeamBtMgr>.getInstance().getDeckLimitDeckInfo(stage_id, am_use_costume_id, selectDeckIndex);
        // With no per-deck info the room is created at once. Example: is_deck_ok 1 and
        // is_avatar_ok 0 open the warning with true and false and no room is created; if the
        // overall limit info is missing, the method returns silently.
        if (deckLimitDeckInfo != null && (deckLimitDeckInfo.is_deck_ok == 0 || deckLimitDeckInfo.is_avatar_ok == 0))
        {
            DeckLimitInfo deckLimitInfo = TSingleton<TeamBtMgr>.getInstance().getDeckLimitInfo();
            if (deckLimitInfo == null)
            {
                return;
            }
            TSceneBaseBehaviourSingleton<DeckSl>.getInstance().openDeckLimitWarningWindow(deckLimitInfo.text, deckLimitDeckInfo.is_deck_ok == 1, deckLimitDeckInfo.is_avatar_ok == 1);
            return;
        }
        // The room create request is sent before the paused tutorial script resumes.
        RoomCreateSend();
        if (m_host_scriptor != null)
        {
            m_host_scriptor.pause(false);
        }
    }
    /// <summary>
    /// Goes back to stage select and resumes any paused tutorial script.
    /// </summary>
    private void OnDeckBack()
    {
        m_page = PAGE.SlSt;
        CloseDeck();
        TSceneBaseBehaviourSingleton<TeamSlSt>.getInstance().Open();
        if (m_host_scriptor != null)
        {
            m_host_scriptor.pause(false);
        }
    }

    /// <summary>
    /// Handler for the script's ScriptPause signal; it pauses the script, and OnDeckOK or
    /// OnDeckBack resumes it.
    /// </summary>
    private void OnScriptPause(ScriptorBase scriptor)
    {
        scriptor.pause(true);
    }
}
