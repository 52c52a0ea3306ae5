/*
 * A button that leads from deck selection to chat editing. While the team-battle multi feature is
 * locked, it copies the disabled colour into the normal, hover and pressed colours. A click then
 * either shows a locked-feature error or saves the selected arthur type and deck index before
 * pushing the chat edit scene.
 */
using UnityEngine;

namespace ui.decksl
{
	public class DeckSlChatBtn : INSMonoBehaviour
	{
		[SerializeField]
		private UISprite m_sprite;
		[SerializeField]
		private UIButton deckSelectButton;

		private Color defaultColor;
		private Color disabledColor;

		/// <summary>
		/// Caches the colours set in the inspector, because SetActive overwrites the button's
		/// colours and needs the originals to switch back.
		/// </summary>
		private void Awake()
		{
			defaultColor = deckSelectButton.defaultColor;
			disabledColor = deckSelectButton.disabledColor;
		}

		public void SetActive(bool isActive)
		{
			this.gameObject.SetActive(isActive);

			// フラグによってボタンを押下可否制御
			if (TSingleton<GameMgr>.instance == null || TSingleton<GameMgr>.instance.isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_MULTI))
			{
				deckSelectButton.defaultColor = defaultColor;
				deckSelectButton.hover = defaultColor;
				deckSelectButton.pressed = defaultColor;
			}
			else
			{
				deckSelectButton.defaultColor = disabledColor;
				deckSelectButton.hover = disabledColor;
				deckSelectButton.pressed = disabledColor;
			}
			// Applies the swapped colours to the button.
			deckSelectButton.UpdateColor(true);
		}

		/// <summary>
		/// ボタンが押されたときの処理。
		/// </summary>
		void onClick()
		{
			if (TSingleton<GameMgr>.instance != null && !TSingleton<GameMgr>.instance.isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_MULTI))
			{
				string message = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);	// 機能解放前メッセージ
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1.0f);
				return;
			}

			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);

			// チャット画面へ
			moveChatEdit();
		}

		/// <summary>
		/// チャット編集へ遷移
		/// </summary>
		void moveChatEdit()
		{
			// 遷移前にチーム系データ保持
			if (TSingleton<TeamBtMgr>.instance != null)
			{
				TSingleton<TeamBtMgr>.instance.SetNowTeamBattleSceneTransitionInfo();
			}

			// The selection is stored on CardMgr and also passed as scene arguments; the casts
			// narrow both values to sbyte.
			TSingleton<CardMgr>.instance.select_deck_arthur_type = (sbyte)TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType;
			TSingleton<CardMgr>.instance.select_deck_arthur_type_idx = (sbyte)TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedDeckIndex;

			TSingleton<scene.SimpleSceneMgr>.instance.pushNowAndChange(
				(int)scene.SCENE_ID.SCENE_CHAT_EDIT,
				(int)TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType,
				0,
				TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedDeckIndex,
				scene.SimpleSceneMgr.RENDITION.DEFAULT
			);
		}

	}
}
