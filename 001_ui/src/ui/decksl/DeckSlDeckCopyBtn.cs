/*
 * Starts a copy of the selected partner deck. It needs the scene and GameMgr to exist, the
 * team-battle multi feature to be unlocked, and at least one deck card that TeamBtMgr does not
 * report as missing. If so, it stores the deck in GameMgr.CopyDeckInfo, disables input on the
 * selection scene and pushes the deck scene; otherwise it shows an error dialog.
 */
using UnityEngine;

namespace ui.decksl
{
	public class DeckSlDeckCopyBtn : INSMonoBehaviour
	{
		public void onClick()
		{
			var deckSelScene = TSceneBaseBehaviourSingleton<DeckSl>.instance;
			var gameMgr		 = TSingleton<GameMgr>.Instance;

			if (deckSelScene == null || gameMgr == null)
			{
				return ;
			}

			// フラグによって選択画面へ遷移
			if (!gameMgr.isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_MULTI))
			{
				string message = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);	// 機能解放前メッセージ
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1.0f);
				return;
			}

			// 選択しているデッキを取得
			proto.PartnerDeckInfo deckData = deckSelScene.getPartnerDeckInfo(deckSelScene.SelectedArthurType, deckSelScene.SelectedDeckIndex);
			bool isExistCard = false;

			if (deckData == null)
			{
				return ; // これはありえない
			}

			// カード部隊がチーム倉庫に残っているか確認
			foreach ( var uniqId in deckData.deck)
			{
				// 1枚でも残っているカードがあるかどうか
				if (!TSingleton<TeamBtMgr>.instance.isNotHaveCard(uniqId.cardid))
				{
					isExistCard = true;
					break;
				}
			}

			if (isExistCard)
			{
				gameMgr.CopyDeckInfo = deckData;

				if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
				{
					// Turns off input on the selection scene before the transition, so further
					// taps have no effect on it.
					TSceneBaseBehaviourSingleton<DeckSl>.instance.IsInputEnable = false;
					TSceneBaseBehaviourSingleton<DeckSl>.instance.IsDeleteDeckCopy = false;
				}

				// シーン遷移前にチーム系データ保持
				if (TSingleton<TeamBtMgr>.instance != null)
				{
					TSingleton<TeamBtMgr>.instance.SetNowTeamBattleSceneTransitionInfo();
				}

				// デッキが有効なのでデッキコピー画面へ移行
				TSingleton<scene.SimpleSceneMgr>.instance.pushNowAndChange(
					(int)scene.SCENE_ID.SCENE_DECK,
					0,
					0,
					0,
					scene.SimpleSceneMgr.RENDITION.DEFAULT
				);
			}
			else
			{
				// チーム内に部隊が残っていないのでエラー
				string message = StrTable.getString(StrTable.MAIN_ID.DECK, 100, 6);
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
		}
	}
}
