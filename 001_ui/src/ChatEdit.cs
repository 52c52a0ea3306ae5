/*
 * Runs the chat stamp deck edit scene. It adds ChatSelect as a sub-scene and keeps the card,
 * battle and chat voice banks bound while it lives. After the stamp list request it opens
 * ChatSelect with the favorite array and the current page ID. ChatSelect returns the edited deck
 * through notifyEditEnd, which stores it and goes back. The before-scene-change callback sends
 * that deck to the server and pops or changes scene only after a successful reply, registering
 * itself again on failure.
 */
using System.Collections;
using UnityEngine;
using scene;

/// <summary>
/// チャット
/// </summary>
public class ChatEdit : TSceneBaseBehaviourSingleton<ChatEdit>
{
	// ---------------------------------------
	// private
	StampCsvData[] m_stamp_deck = null;					// デッキスタンプ
	// ---------------------------------------

	protected override void registAddScenes ()
	{
		base.registAddScenes();
		// PostStart reaches ChatSelect through Get(), so it must be loaded with this scene.
		m_addscene_list.Add(new AddScene("ChatSelect", true));
	}

	protected override void Awake()
	{
		base.Awake();

		// チャット音声はカードボイスとチャットボイスで遷移し近ため、常に読み込んでおく
		// 再生しているとUnloadBundle警告が出る。ほかにUnload制御するには大きい決定が必要のため、保留
		if (ServiceLocator<SoundMgr>.instance != null)
		{
			// The same three bank lists are unbound one by one in OnDestroy, so both places must
			// name the same CPK file types.
			ServiceLocator<SoundMgr>.instance.bindCpks (
				TSingleton<CPKMgr>.instance.getCpkFileNameList (CPK_FILE_TYPE.CARD_VOICE),
				null);
			ServiceLocator<SoundMgr>.instance.bindCpks (
				TSingleton<CPKMgr>.instance.getCpkFileNameList (CPK_FILE_TYPE.BATTLE_VOICE),
				null);
			ServiceLocator<SoundMgr>.instance.bindCpks(
				TSingleton<CPKMgr>.instance.getCpkFileNameList(CPK_FILE_TYPE.CHAT_VOICE),
				null);
		}

	}

	/**
	 * 開始処理 1.
	 * Behaviourのルートの直下にあるGameObject達に対して行われる。
	 */
	protected override IEnumerator PostStart ()
	{

		// チャットスタンプ一覧未取得ならだす
		TSingleton<ChatStampMgr>.instance.stampShowSend(() => {
			// The current page ID is cast to ARTHUR_TYPE, so this scene must be entered with a
			// page ID that holds an Arthur type.
			TSceneBaseBehaviourSingleton<ChatSelect>.Get().initialize(
				TSingleton<ChatStampMgr>.instance.CloneMyFavoriteArray(),
				(ARTHUR_TYPE)TSingleton<SimpleSceneMgr>.instance.nowPageID
			);
			TSceneBaseBehaviourSingleton<ChatSelect>.Get().open();

			// シーン遷移直前処理
			TSingleton<scene.SimpleSceneMgr>.instance.before_change_scene_callback += onBeforeSceneChange;
		});

		yield return null;
	}

	protected override void OnDestroy()
	{
		// チャット音声はカードボイスとチャットボイスで遷移も近ため、
		// この画面にいないときは次の画面で再登録されて解除し忘れるのでここで解除しておく
		if (ServiceLocator<SoundMgr>.instance)
		{
			foreach (var cpk in TSingleton<CPKMgr>.instance.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE))
			{
				ServiceLocator<SoundMgr>.instance.unbindCpk(cpk);
			}
		
			foreach (var cpk in TSingleton<CPKMgr>.instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE))
			{
				ServiceLocator<SoundMgr>.instance.unbindCpk(cpk);
			}

			foreach (var cpk in TSingleton<CPKMgr>.instance.getCpkFileNameList(CPK_FILE_TYPE.CHAT_VOICE))
			{
				ServiceLocator<SoundMgr>.instance.unbindCpk(cpk);
			}
		
		}
		
		base.OnDestroy();
	}

	private void close()
	{
		if (TSceneBaseBehaviourSingleton<ChatSelect>.Get().open_flag)
		{
			TSceneBaseBehaviourSingleton<ChatSelect>.Get().close();
		}
	}

	public override void notifyBack()
	{
		// peekStack gives the scene ID below this one; only when it is the deck scene does control
		// fall through to the final save-and-pop path.
		int call_scene_id = TSingleton<SimpleSceneMgr>.instance.peekStack();
		if (call_scene_id != (int)SCENE_ID.SCENE_DECK)
		{
			// During a team battle transition the deck is not sent: the explore scene left on the
			// stack is popped and control returns to battle.
			if (TSingleton<GameMgr>.instance.TeamBattleSceneTransition != null)
			{
				// データロス途中なら
				// 画面遷移スタックに残っている探索シーンから戻る
				TSingleton<SimpleSceneMgr>.instance.pop(false);
				// データロスからバトルに戻る
				TSingleton<GameMgr>.instance.ChangeBattleScene(true);
			}
			else if (onBeforeSceneChange((int)SCENE_ID.SCENE_DECK, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT))
			{
				// 一つ前のシーンがスタック画面ではなかったので終了処理
				close();
				// This pop runs right after the send starts, without waiting for its reply.
				TSingleton<SimpleSceneMgr>.instance.pop(true);
			}
			return;
		}

		// すでに選択画面が存在しており、設定画面のスタック処理を行う
		if (onBeforeSceneChange((int)SCENE_ID.SCENE_DECK, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT))
		{
			close();
			TSingleton<SimpleSceneMgr>.instance.pop(true);
		}
	}

	public void notifyEditEnd(StampCsvData[] stamp_list_)
	{
		// Back pressed through ChatSelect instead sends whatever deck was stored before, which
		// starts as null.
		m_stamp_deck = stamp_list_;
		notifyBack();
	}

	/**
	 シーン遷移開始前コールバック.<br>
	 シーン遷移開始前に呼ばれる.
	*/
	private bool onBeforeSceneChange(int next_scene_id, int next_page_id, long next_page_data, SimpleSceneMgr.RENDITION next_scene_rendition)
	{
		// 一度のみ呼ばれるイベント
		TSingleton<scene.SimpleSceneMgr>.instance.before_change_scene_callback -= onBeforeSceneChange;

		// cancel処理のみ
		if (next_scene_id == 0)
		{
			return true;
		}

		bool block = TSingleton<ChatStampMgr>.instance.stampDeckSetSend (m_stamp_deck, (is_success_) => {

			if (is_success_) {
				close ();
				// isStack picks between popping back to a pushed screen and moving to the scene
				// that was requested.
				if (TSingleton<SimpleSceneMgr>.instance.isStack ()) {
			 		// スタック画面に描画オブジェクトpushしているのでそこから戻る
					TSingleton<SimpleSceneMgr>.instance.pop (true);
				} else {
			 		// シーン遷移
					TSingleton<SimpleSceneMgr>.instance.setNextSceneID (next_scene_id, next_page_id, next_page_data, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
				}
			} else {
				TSingleton<scene.SimpleSceneMgr>.instance.before_change_scene_callback += onBeforeSceneChange;
			}
		});

		// !blockはシーン遷移中は操作IDかかるため、一旦trueとする
		return block == false;
	}
}
