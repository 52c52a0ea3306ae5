/*
 * Runs the team race entry flow. After a stamp request completes, it initializes TeamRaceMgr and
 * requests the race schedule. The first successful reply wires the RaceSl and DeckSl buttons, then
 * opens the boss confirm page once fading and card loading finish. m_page tracks whether the boss
 * confirm page or the deck page is showing, and notifyBack uses it to route the back key. Pressing
 * entry sends an entry request, then connects to the battle server, then creates or enters a room
 * by play mode, and on success moves to the matching scene.
 */
using System.Collections;
using UnityEngine;

public class TeamRaceEntry : TPvPStSingleton<TeamRaceEntry>
{
	protected override void registAddScenes()
	{
		base.registAddScenes();
		// Adds the RaceSl scene to the scenes loaded alongside the base ones.
		m_addscene_list.Add(new AddScene("RaceSl", true));
	}

	public override void notifyBack()
	{
		// While TeamRaceMgr reports busy, back presses are ignored and no page changes.
		if (TSingleton<TeamRaceMgr>.instance.IsBusy)
		{
			return;
		}

		switch (m_page)
		{
			case PAGE.DeckSl:
				// On the deck page, an open card info window takes the back press first; only when
				// it is closed does back leave the deck page.
				if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.isClose())
				{
					onDeckBack();
				}
				else
				{
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.notifyBack();
				}
				break;

			case PAGE.BossConfirm:
				// An open web view takes the back press before the boss confirm page does.
				if (TSingleton<WebMgr>.instance.isOpen)
				{
					TSingleton<WebMgr>.instance.closeWeb();
				}
				else
				{
					closeBossConfirm();
					goToHome();
				}
				break;
		}
	}

	protected override IEnumerator PostStart()
	{
		// TeamRaceMgr is initialized and the schedule requested only inside the stamp request's
		// callback, so both happen after that reply arrives.
		TSingleton<ChatStampMgr>.instance.stampShowSend(() => {
			TSingleton<TeamRaceMgr>.instance.initialize();
			TSingleton<TeamRaceMgr>.instance.teamraceShowSend(onTeamRaceShowReceive);
		});
		yield return StartCoroutine(base.PostStart());
	}

	protected override void OnDestroy()
	{
		if (m_schedule_upd_coroutine != null)
		{
			StopCoroutine(m_schedule_upd_coroutine);
			m_schedule_upd_coroutine = null;
		}

		if (m_btl_setup != null)
		{
			Destroy(m_btl_setup.gameObject);
			m_btl_setup = null;
		}

		base.OnDestroy();
	}

	private IEnumerator open()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_RaceSl00/Bg_RaceSl00", this);
		// Polls each frame until the fade layer is idle and the card manager is not busy, then
		// shows the boss confirm page.
		while (TSingleton<ScreenEffectMgr>.instance.isFade(Global.LAYER.FADE) || TSingleton<CardMgr>.instance.is_busy)
		{
			yield return null;
		}
		openBossConfirm();
	}

	protected void openBossConfirm()
	{
		TSceneBaseBehaviourSingleton<menu.Menu>.instance.OpenMenuBtn();
		m_page = PAGE.BossConfirm;
		TSceneBaseBehaviourSingleton<menu.Menu>.instance.getMenuTitle.SetTitle(menu.Title.TeamRaceEntry, true);
		TSceneBaseBehaviourSingleton<RaceSl>.instance.open();
	}

	protected void closeBossConfirm()
	{
		TSceneBaseBehaviourSingleton<RaceSl>.instance.close();
	}

	protected override void openDeck()
	{
		TSceneBaseBehaviourSingleton<menu.Menu>.instance.CloseMenuBtn();
		// The setup panel loads asynchronously and is skipped if it already exists, so reopening
		// the deck page does not load a second one.
		createMatchingSettings();
		m_page = PAGE.DeckSl;
		base.openDeck();
	}

	public bool onTeamRaceShowReceive(proto.CommonReceiveData recvData)
	{
		bool isError = checkProtoStartError(recvData);
		if (!isError)
		{
			TSceneBaseBehaviourSingleton<RaceSl>.instance.setTeamRaceSchedule(TSingleton<TeamRaceMgr>.instance.TeamRaceData.race);
			// m_is_show_proto marks that first-time setup already ran. Later replies, such as
			// those from scheduleUpdateSend, only refresh the schedule and reopen RaceSl on the
			// boss confirm page, so button callbacks are not added twice.
			if (m_is_show_proto)
			{
				if (m_page == PAGE.BossConfirm)
				{
					TSceneBaseBehaviourSingleton<RaceSl>.instance.open();
				}
				return isError;
			}
			TSceneBaseBehaviourSingleton<RaceSl>.instance.on_decision_btn_callback += onBossConfirmOK;
			TSceneBaseBehaviourSingleton<RaceSl>.instance.on_back_btn_callback += onBossConfirmBack;
			TSceneBaseBehaviourSingleton<DeckSl>.instance.ok_btn.click_callback += onDeckOK;
			TSceneBaseBehaviourSingleton<DeckSl>.instance.back_btn.click_callback += onDeckBack;
			TSceneBaseBehaviourSingleton<DeckSl>.instance.SetArthurLimit(ARTHUR_TYPE.NULL);
			StartCoroutine(open());
			m_is_show_proto = true;
		}
		return isError;
	}

	public bool onTeamRaceEntryReceive(proto.CommonReceiveData recvData)
	{
		bool isError = checkProtoStartError(recvData);
		if (!isError)
		{
			TSingleton<TeamRaceMgr>.instance.connectBtlSVSend(onBtlSvConnectReceive, false);
		}
		return isError;
	}

	private void onBtlSvConnectReceive(bool isSuccess)
	{
		if (isSuccess)
		{
			// Play modes other than room create and room enter send nothing further.
			switch (TSingleton<TeamRaceMgr>.instance.PlayMode)
			{
				case TeamRaceMgr.PLAY_MODE.ROOM_CREATE:
					TSingleton<TeamRaceMgr>.instance.roomCreateBtlSVSend(onEndTransmission);
					break;
				case TeamRaceMgr.PLAY_MODE.ROOM_ENTER:
					TSingleton<TeamRaceMgr>.instance.roomEnterBtlSVSend(onEndTransmission);
					break;
			}
		}
		else
		{
			TSingleton<DialogMgr>.instance.openErrorDialog("バトルサーバー接続失敗", closeErrDialog);
		}
	}

	private void onEndTransmission(int ret, string err_str)
	{
		// A non-negative result is success; a negative one shows err_str in an error dialog.
		if (ret >= 0)
		{
			TSceneBaseBehaviourSingleton<DeckSl>.instance.Close();
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAMRACE_MATCHING);
		}
		else
		{
			TSingleton<DialogMgr>.instance.openErrorDialog(err_str, closeErrDialog);
		}
	}

	private enum PAGE
	{
		BossConfirm,
		DeckSl,
	}

	// スケジュール取得間隔（単位はsec）
	const float ScheduleGetSpan = 1f;
	// スケジュール取得最大試行回数
	const int RetryCountMax = 30;
	// スケジュール更新コルーチン
	IEnumerator m_schedule_upd_coroutine = null;

	private IEnumerator scheduleUpdateSend()
	{
		// スケジュール再取得
		yield return new WaitForSeconds(ScheduleGetSpan);

		// The counter lives on TeamRaceMgr and is pre-incremented. With RetryCountMax 30, the call
		// that brings it to 30 shows the error and goes home instead of resending.
		if (++TSingleton<TeamRaceMgr>.instance.m_retry_count >= RetryCountMax)
		{
			TSingleton<DialogMgr>.instance.openErrorDialog("スケジュールの更新に失敗しました。", (GameObject go) =>
			{
				TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
			});
			yield break;
		}

		TSingleton<TeamRaceMgr>.instance.teamraceShowSend(onTeamRaceShowReceive);
		yield break;
	}

	public void startScheduleUpdateCoroutine()
	{
		// Stops any pending wait so only one delayed request is outstanding.
		if (m_schedule_upd_coroutine != null)
		{
			StopCoroutine(m_schedule_upd_coroutine);
		}
		m_schedule_upd_coroutine = scheduleUpdateSend();
		StartCoroutine(m_schedule_upd_coroutine);
	}

	public void notifyMatchingClick()
	{
		TSingleton<TeamRaceMgr>.instance.teamRaceEntrySend(onTeamRaceEntryReceive);
	}

	// レース説明画面: OKボタン
	private void onBossConfirmOK()
	{
		closeBossConfirm();
		openDeck();
	}

	// レース説明画面: 戻るボタン
	private void onBossConfirmBack()
	{
		closeBossConfirm();
		goToHome();
	}

	// デッキ編成画面: OKボタン
	private void onDeckOK()
	{
		openMatchingSettings();
	}

	// デッキ編成画面: 戻るボタン
	private void onDeckBack()
	{
		// The panel may still be loading, so it is closed only if present.
		if (m_btl_setup != null)
		{
			m_btl_setup.Close();
		}
		closeDeck();
		openBossConfirm();
	}

	// マッチング設定画面
	private TeamRaceBattleSetup m_btl_setup = null;

	private void createMatchingSettings()
	{
		if (m_btl_setup != null)
		{
			return;
		}
		// プレハブ読み込み
		UIMgr.create2DAsync("Race_Password", Global.ANCHOR.C, Global.LAYER.N, (GameObject go) =>
		{
			if (go == null)
			{
				return;
			}

			if (m_btl_setup != null)
			{
				Destroy(go);
				return;
			}
			m_btl_setup = go.GetComponent<TeamRaceBattleSetup>();
			if (m_btl_setup == null)
			{
				return;
			}

			m_btl_setup.Close();
			m_btl_setup.gameObject.SetActive(false);
		}, this);
	}

	private void openMatchingSettings()
	{
		// If the async load has not finished, the OK press does nothing.
		if (m_btl_setup == null)
		{
			return;
		}
		m_btl_setup.Open();
	}


	/// <summary>
	/// Defaults to BossConfirm, the first enum value.
	/// </summary>
	PAGE m_page;
	bool m_is_show_proto;
}
