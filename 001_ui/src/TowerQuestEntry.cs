/*
 * Runs the tower quest entry scene as a page state machine. It adds the deck, partner, quest
 * select and ranking scenes, and PostStart waits for item data, reward icons and card fetches
 * before it wires their buttons to OpenPage. The card notification triggers OnCardShow, which
 * requests the tower quest info and, on success, opens quest selection. OpenPage closes the page
 * named by statusTowerQuest, opens the requested one and then records it, while notifyBack and
 * notifyNext step through the enum order. Confirming partners leads to an item-use dialog, the
 * start request and the battle scene.
 */
using UnityEngine;

using proto;
using scene;
using tower_quest;
using System.Collections;

public class TowerQuestEntry : TSceneBaseBehaviourSingleton<TowerQuestEntry> {
	[SerializeField]
	private UITexture bgTexture;

	/// <summary>
	/// Order matters: notifyBack subtracts one and notifyNext adds one to the current value, so
	/// SelectQuest, SelectDeck and SelectPartner must stay consecutive. Opening Err or
	/// PAGE_STAGE_DECK_VIEW only closes the current page and records the status, since OpenPage has
	/// no opening case for them.
	/// </summary>
	public enum TowerQuestStatus {
		None = 0,
		SelectQuest,
		SelectDeck,
		SelectPartner,	//!< マイデッキ編成
		PartnerView,	//!< パートナーデッキ閲覧
		ShowRanking,	//!< ランクキング表示
		ClearDeckView,	//!< クリア編成表示
		PAGE_STAGE_DECK_VIEW,
		Err,
		sizeof_TowerQuestStatus,
	};
	/// <summary>
	/// None is both the state before any page has opened and a target: OpenPage(None) sends the
	/// scene back to home.
	/// </summary>
	private TowerQuestStatus statusTowerQuest = TowerQuestStatus.None;
	private bool isConnectiong = false;
	private bool isLoading = false;
	private bool isError = false;
	/// <summary>
	/// Starts true and is cleared only by the CardShowSend callback in PostStart, so the Err page
	/// opens unless that callback has run.
	/// </summary>
	private bool isCardError = true;

	/// <summary>
	/// Tutorial script started in OnCardShow; its "ScriptPause" signal pauses it, and every page
	/// change in OpenPage resumes it with pause(false).
	/// </summary>
	private Scriptor towerEntryScriptor = null;

	// アドシーン追加.
	protected override void registAddScenes() {
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("DeckSl",  true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TeamSlPl",   true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TowerQuestSelect", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TowerQuestRanking", true));
	}
	protected override void Awake(){
		// OnCardShow unsubscribes itself on its first call, so the tower show request goes out
		// once; OnDestroy removes it too in case it never fired.
		CardMgr.Inst.notify_show_recv += OnCardShow;
		isError = false;
		isCardError = true;
		base.Awake();
	}

	protected override IEnumerator PreStart() {
		TeamBtMgr.Inst.Initialize( TeamBtMgr.PLAY_MODE.SOLO);
		TeamBtMgr.Inst.SetBossType(TeamBtMgr.BOSS_TYPE.TOWER);

		// Each flag is set before its request and cleared by its own callback, so the waits in
		// PostStart cannot pass before the responses arrive.
		isConnectiong = true;
		ItemCache.Inst.OnGetItemFunc += (data) => { 
			isConnectiong = false; 
		};
		ItemCache.Inst.GetItemDataSend();

		isLoading = true;
		ui.common.RewardIcon rIcon = new ui.common.RewardIcon();
		rIcon.initialize(() => {
			isLoading = false;
		});

		yield return null;
	}
	
	// パートナーレンタルで来た
	private void OnPartnerRentalDeckOK()
	{
		if( DeckSl.Inst.IsMyDeckView ){		// 確定したときのみリストへ情報書き戻し
			TeamSlPl.Inst.onMyDeckMembersDecision( DeckSl.Inst.SelectedArthurType, DeckSl.Inst.SelectedDeckIndex );
		}
		OpenPage(TowerQuestStatus.SelectPartner);
	}

	public void OpenDeckMyDeckView( int Deck,int Formation )
	{
		OpenPage( TowerQuestStatus.PartnerView );
		TeamSlPl.Inst.Close();
		DeckSl.Inst.OpenMyDeckView( Deck,Formation );
		menu.Menu.Inst.CloseMenuBtn();
		menu.Menu.Inst.headerInfo.SetTitle(menu.Title.BattleSelectPartnerDeckView,true);
	}

	protected override IEnumerator PostStart(){

		// 通信待ち.
		while(isConnectiong) yield return null;

		// まだロード中.
		while(isLoading) yield return null;

			// Card list first, then card categories, with a poll on is_busy after each so the two
			// requests do not overlap.
			CardMgr.Inst.CardShowSend(()=>{
				isCardError = false;
			}, true, true);
			while (CardMgr.Inst.is_busy) yield return true;

			// カードカテゴリー読み込み
			CardMgr.Inst.CardCategoryGetSend();
			while (CardMgr.Inst.is_busy) yield return true;

		// Button handlers are attached only after all loading above has finished.
		DeckSl.Inst.back_btn. click_callback += notifyBack;
		DeckSl.Inst.ok_btn.   click_callback += () => { OpenPage(TowerQuestStatus.SelectPartner); };
		DeckSl.Inst.partnerOkBtn.click_callback += OnPartnerRentalDeckOK;

		TeamSlPl.Inst.next_callback   += (a, b) => { OnPartnerOK(a, b);};
		TeamSlPl.Inst.return_callback += () => { OnPartnerBack(); };
		TeamSlPl.Inst.setMode( TeamSlPl.MODE.QUEST );

		TowerQuestSelect.Inst.Initialize(OnFirstInitialize);

		// isError is set in OnCardShow when the tower show response carries a nonzero res_code.
		if (isError || isCardError)
			TowerQuestEntry.Inst.OpenPage(TowerQuestStatus.Err);

		// The background loads disabled; OpenPage enables it for the quest, deck and partner
		// pages.
		TextureMgr.loadAsyncSceneBg ("05_Image_Assets/bg/Bg_Cmn01", bgTexture, this);
		bgTexture.enabled = false;

		yield return null;
	}

	protected override void OnDestroy() {
		CardMgr.Inst.notify_show_recv -= OnCardShow;

		if (TowerQuestMgr.Inst != null ) {
			TowerQuestMgr.Inst.release();
		}

		base.OnDestroy();
	}

	/// <summary>
	/// 最初の初期化.
	/// </summary>
	protected void OnFirstInitialize() {
		// Example: winInfo with is_rank_up 0 and no loseInfo goes to the else branch and turns off
		// the start effect. When both infos exist, the win effect is chosen, and with is_rank_up 0
		// it takes the no-rank-up path.
		if(TowerQuestMgr.Inst == null) {
			return;
		}

		TowerQuestWinInfo winInfo = TowerQuestMgr.Inst.GetWinInfo();

		TowerQuestLoseInfo loseInfo = TowerQuestMgr.Inst.GetLoseInfo();

		if ((winInfo != null && winInfo.is_rank_up != 0) || loseInfo != null) {
			// 演出再生
			ScreenEffectMgr.Inst.wall();

			if (winInfo != null)
				// 勝利演出
				OnPlayEffectQuestWin(winInfo);
			else if (loseInfo != null)
				// 敗北演出
				OnPlayEffectQuestLose(loseInfo);
		} else {
			// 無し
			TowerQuestSelect.Inst.IsAlwaysPlayStartEffect = false;
		}
	}

	/// <summary>
	/// Removes itself from endedEffectFunc, so each registration clears the wall only once.
	/// </summary>
	protected void OnFinishFirstInitialize() {
		ScreenEffectMgr.Inst.clearWall();

		TowerQuestSelect.Inst.endedEffectFunc -= OnFinishFirstInitialize;
	}

	/// <summary>
	/// Registered before the effect starts; the no-rank-up branch calls the finisher directly,
	/// which also drops this registration.
	/// </summary>
	protected void OnPlayEffectQuestWin(proto.TowerQuestWinInfo winInfo) {
		TowerQuestSelect.Inst.endedEffectFunc += OnFinishFirstInitialize;

		if (winInfo.is_rank_up != 0)
			TowerQuestSelect.Inst.SetPlayRankUpEffect();
		else {
			TowerQuestSelect.Inst.OnStartShowQuestAfterEffect();

			OnFinishFirstInitialize();
		}
	}

	protected void OnPlayEffectQuestLose(proto.TowerQuestLoseInfo loseInfo) {
		if (TowerQuestMgr.Inst == null) {
			return;
		}

		TowerQuestSelect.Inst.endedEffectFunc += OnFinishFirstInitialize;

		TowerQuestSelect.Inst.SetPlayFailedEffect(loseInfo.lose_count);
	}
#region UI_VIEW_CHANGE
	/// <summary>
	/// 戻るボタンが押された時の処理.
	/// </summary>
	public override void notifyBack() {
		// Back is resolved in order: card info window, skill settings, a block while connecting,
		// then a step back through the page enum.
		if(ui.cardinfo.CardInfoWindow.Inst.isOpen()) {
			ui.cardinfo.CardInfoWindow.Inst.notifyBack();
			return;
		}

		// スキル覚醒開いていれば、それを閉じる
		if(SphrInfoScene.Inst != null && SphrInfoScene.Inst.isSettingUIVisible()) {
			SphrInfoScene.Inst.notifyBack();
			return;
		}

		// 通信中は戻れないとする.
		if (isConnectiong) {
			return;
		}

		// Example: SelectDeck (2) goes to SelectQuest (1); SelectQuest goes to None, which returns
		// to home; PartnerView (4) goes to SelectPartner (3).
		TowerQuestStatus target = (TowerQuestStatus)((int)statusTowerQuest - 1);
		// 違う所にいる可能性があるので指定してやる
		if((target >= TowerQuestStatus.sizeof_TowerQuestStatus) || (target <= TowerQuestStatus.None)){
			target = TowerQuestStatus.None;
		}

		// ランキングもしくは編成確認から戻る場合は協力者以前に戻す
		if( statusTowerQuest == TowerQuestStatus.ShowRanking ||
			statusTowerQuest == TowerQuestStatus.ClearDeckView )
		{
			target = TowerQuestStatus.SelectQuest;
		}

		OpenPage(target);
	}

	/// <summary>
	/// 次のボタンが押された時の処理.
	/// </summary>
	public void notifyNext() {
		// 通信中は戻れないとする.
		if (isConnectiong) {
			return;
		}

		// Only SelectQuest through SelectPartner are reachable. From SelectPartner (3), adding one
		// gives PartnerView (4), which is rejected, so nothing happens.
		TowerQuestStatus target = (TowerQuestStatus)((int)statusTowerQuest + 1);
		if((target < TowerQuestStatus.SelectQuest) || (target > TowerQuestStatus.SelectPartner)){
			return;
		}

		OpenPage(target);
	}

	/// <summary>
	/// ランキングボタン押された時.
	/// </summary>
	public void onClickRanking() {
		OpenPage(TowerQuestStatus.ShowRanking);
	}

	/// <summary>
	/// クリア状態の編成を見るボタン押された時.
	/// </summary>
	public void OpenClearDeckView() {
		OpenPage(TowerQuestStatus.ClearDeckView);
	}

	/// <summary>
	/// ページ開ける.
	/// </summary>
	public void OpenPage(TowerQuestStatus nextStatus) {
		// A repeat request is ignored unless it is SelectQuest while isOpenEquipCannotView is
		// true; in that case the page is reopened.
		if (statusTowerQuest == nextStatus) {
			if (nextStatus == TowerQuestStatus.SelectQuest &&
				TowerQuestSelect.Inst.isOpenEquipCannotView())
				// 表示は省きたいが、表示出来ない状態であればスルーしない
				;
			else
				return;
		}

		if (towerEntryScriptor != null) {
			towerEntryScriptor.pause(false);
		}

		// The current page closes before the next one opens; leaving quest, deck or clear-deck
		// views restores the menu button.
		switch (statusTowerQuest) {
			// 何か選ぶ前.
			case TowerQuestStatus.SelectQuest:
				TowerQuestSelect.Inst.Close();
				menu.Menu.Inst.OpenMenuBtn();
				break;

			case TowerQuestStatus.SelectDeck:
				DeckSl     .Inst.Close();
				menu.Menu.Inst.OpenMenuBtn();
				break;

			case TowerQuestStatus.SelectPartner:
				TeamSlPl   .Inst.Close();
				break;

			case TowerQuestStatus.PartnerView:
				DeckSl.Inst.Close();
				break;

			case TowerQuestStatus.ShowRanking:
				TowerQuestRanking.Inst.Close();
				break;

			case TowerQuestStatus.ClearDeckView:
				DeckSl.Inst.Close();
				menu.Menu.Inst.OpenMenuBtn();
				break;
		}

		// ここからタイトルへ
		switch (nextStatus) {
			case TowerQuestStatus.None:
				TSingleton<SimpleSceneMgr>.Inst.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0);
				break;

			case TowerQuestStatus.SelectQuest:
				// 背景を戻す.
				bgTexture.enabled = true;

				TowerQuestSelect.Inst.Open();
				menu.Menu.Inst.headerInfo.SetTitle(menu.Title.TowerQuest, true);
				break;

			case TowerQuestStatus.SelectDeck:
				TowerQuestMgr questMgr = TowerQuestMgr.Inst;
				// An early return here leaves the previous page closed and statusTowerQuest
				// unchanged.
				if (questMgr == null) {
					return;
				}

				TowerQuestFloorInfo questData = questMgr.GetQuest(questMgr.questFloor);
				if (questData == null) {
					return;
				}

				TeamSlPl   .Inst.SetArthurPartnerInfoMyDeckOnly();
				// Deck choice is limited by arthur_limit on the boss of the current floor.
				DeckSl     .Inst.SetArthurLimit((ARTHUR_TYPE)questData.boss.arthur_limit);
				DeckSl     .Inst.Open(decksl.OpenType.DeckSelect);

				menu.Menu.Inst.CloseMenuBtn();
				menu.Menu.Inst.headerInfo.SetTitle(menu.Title.BattleSelectDeck,true);

				bgTexture.enabled = true;
				break;

			case TowerQuestStatus.SelectPartner:
				TeamSlPl   .Inst.Open(true);
				// 背景を戻す.
				bgTexture.enabled = true;

				break;

			// Nothing opens here, because OpenDeckMyDeckView opens DeckSl itself after calling
			// OpenPage.
			case TowerQuestStatus.PartnerView:
				break;

			case TowerQuestStatus.ClearDeckView:
				DeckSl.Inst.OpenClearDeckView( TeamBtMgr.Inst.mcrearDeckShowInfo.partner_deck, 0, 0);
				menu.Menu.Inst.CloseMenuBtn();
				menu.Menu.Inst.headerInfo.SetTitle(menu.Title.BattleSelectPartnerDeckView,true);
				if( StageSl.Inst != null )
				{
					StageSl.Inst.SetBackTextureEnable( false );
				}
				break;

			case TowerQuestStatus.ShowRanking:
				TowerQuestRanking.Inst.Open();

				// ここは、ランキング表示時.
				menu.Menu.Inst.headerInfo.SetTitle(menu.Title.TowerQuestRanking, true);

				break;
		}

		// The status is stored last, because the first switch needs the old value to close the
		// previous page.
		statusTowerQuest = nextStatus;
	}


	/// <summary>
	/// とおーりゃんくえすと開始
	/// </summary>
	protected bool CheckProtoStartError(CommonReceiveData cmnData) {
		// エラー
		if (cmnData.res_code != 0) {
			switch ((SV_ERR)cmnData.res_code) {
				// ぷれいにっき期間が終了したので単純にトップに戻したい
				case SV_ERR.TEAMBATTLE_TOWER_STATE_INVALID:
				case SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED:
				case SV_ERR.MAINTENANCE_READY:
					DialogMgr.Inst.openErrorDialog(ref cmnData, (obj) => {
						DialogMgr.Inst.onErrorDialogClose(obj);
						// トップに戻る
						TSingleton<SimpleSceneMgr>.Inst.setNextSceneID((int)SCENE_ID.SCENE_HOME,0);
					});
				break;

				// カード所持制限数オーバーのエラーサフィックスがあるときはそちらを表示する
				case SV_ERR.CARD_SIZE_OVER:
					DialogMgr.Inst.openCardLimitErrorDialog () ;
					break;

				// スキル覚醒所持制限数オーバーのエラーサフィックスがあるときはそちらを表示する
				case SV_ERR.SPHR_SIZE_OVER:
					DialogMgr.Inst.openCardLimitErrorDialog();
					break;

				default:
					DialogMgr.Inst.openErrorDialog(ref cmnData, (obj) => {
						DialogMgr.Inst.onErrorDialogClose(obj);
					});
				break;
			}
			return true;
		}
		return false;
	}


	/// <summary>
	/// カード取得
	/// </summary>
	protected void OnCardShow(bool is_soft_reset) {
		// Unsubscribing first keeps later card notifications from resending the tower show
		// request.
		CardMgr.Inst.notify_show_recv -= OnCardShow;

		// 通信中.
		isConnectiong = true;

		TowerQuestMgr.Inst.TowerQuestShowSend(GameMgr.Inst.TowerId, (cmnData) => {
			isConnectiong = false;
			
			if (CheckProtoStartError(cmnData)) {
				isError = true;
				return;
			}
			
			// Tutorialのあれこれ
			towerEntryScriptor = tutorial.TutorialMgr.Inst.runScript(TUTORIAL_FLAG.TOWERQUEST_ENTRY);
			if(towerEntryScriptor != null) {
				towerEntryScriptor.AddSignalFunc("ScriptPause", (s) =>{
					s.pause(true);
				});
			}
			
			OnStartQuestSelect();
		});
	}

	/// <summary>
	/// 開始・あれこれ
	/// </summary>
	private void OnStartQuestSelect() {
		TowerQuestMgr questMgr = TowerQuestMgr.Inst;
		if(questMgr == null) {
			return;
		}

		// 初期化する
		// カード情報壊れるので特に_userCardに返却するとか無い方が良いとの判断
		TowerQuestMgr.Inst.SetTowerQuestShowInfo();
		TowerQuestSelect.Inst.SetTowerQuestShowInfo();
		OpenPage(TowerQuestStatus.SelectQuest);
	}
#endregion

#region Partner

	private void OnPartnerOK(TeamSlPl.PartnerData[] partnaers, TeamSlPl.NEXT next) {
		// The two-button dialog below receives this callback. The callback re-checks the item
		// count: with item_use 1 and 0 owned, a one-button dialog appears and no start request is
		// sent.
		System.Action callback = () => {
			TowerQuestMgr questMgr = TowerQuestMgr.Inst;
			if (questMgr == null) {
				return;
			}
			
			// ここでアイテムが有るか無いか確認して、無かったらはじく
			TowerQuestFloorInfo selectQuest = questMgr.GetQuest (questMgr.questFloor);
			if (selectQuest == null) {
				return;
			}
			
			if (ItemCache.Inst.GetHaveItemNumFromID (selectQuest.itemid) < selectQuest.item_use) {
				//アイテムがないよ
				DialogMgr.Inst.openOneBtnDialog (
					StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST,  0, 10), 
					StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST,  0, 12), 
					StrTable.getString(StrTable.MAIN_ID.COMMON ,      0,  2)
					);
				return;
			}
			
			// マイデッキ編成
			isConnectiong = true;
			
			// 通信と一緒にやるようにしておく
			ScreenEffectMgr.Inst.waitWall();
			
			if (TowerQuestMgr.Inst != null) {
				TowerQuestMgr.Inst.TowerQuestStartSend(CardMgr.Inst.select_deck_arthur_type, CardMgr.Inst.select_deck_arthur_type_idx, ref partnaers, (cmnData) => {
					isConnectiong = false;
					
					ScreenEffectMgr.Inst.clearWaitWall();
					
					if (CheckProtoStartError(cmnData) == true)
						return;
					
					TeamBtMgr.Inst.GoToBattleScene();
					isConnectiong = true;
				});
			}
		};

		// The confirmation message shows the item name, the amount used and the amount owned.
		TowerQuestFloorInfo data = TowerQuestMgr.Inst.GetQuest(TowerQuestMgr.Inst.questFloor);
		if (data == null)
			return;

		ItemCsvData csvItemData = ItemDataContainer.Inst.getItemCsvData(data.itemid);

		//アイテム消費を確認します
		DialogMgr.Inst.openTwoBtnDialog(
			StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST,  0, 10),
			StrTable.convTag(StrTable.format(StrTable.MAIN_ID.TOWER_QUEST, 0, 11, csvItemData.name, data.item_use, ItemCache.Inst.GetHaveItemNumFromID(data.itemid))),
			StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST,  0,  1),
			StrTable.getString(StrTable.MAIN_ID.COMMON,       0, 11),
			callback,
			null, null, null, true, Global.LAYER.N_NUM
			);
	}

	private void OnPartnerBack() {
    	// The partner screen's return button goes through the same back logic as the scene.
    	notifyBack ();
	}
#endregion

	
}
