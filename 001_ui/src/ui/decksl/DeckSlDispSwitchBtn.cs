/*
 * A button that cycles the DeckSl scene's display through the four DISPLAY values and labels
 * itself to match. onClick advances the display by one, modulo four, and skips Buddy when buddy
 * formation is not enabled. setBtnSprite rewrites the number in the sprite name according to the
 * current display. ChangeArthur picks a starting display for a newly selected arthur type: Buddy
 * if enabled, otherwise Sphere if enabled, otherwise Deck.
 */
using UnityEngine;

namespace ui.decksl
{
	//! デッキ編成表示向けボタン.
    public class DeckSlDispSwitchBtn : INSMonoBehaviour
    {
        [SerializeField] UISprite m_btn_sprite;

		//! セットアップ.
		public void initialize()
		{
			setBtnSprite();
        }

// OnClick.
		void onClick()
		{
			if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
			{
				//進める
				global::decksl.DISPLAY forward = TSceneBaseBehaviourSingleton<DeckSl>.instance.Display;

				while (true) {
					// Wraps from the last value back to zero. Buddy is the only value that can be
					// skipped, so the loop ends within two steps.
					forward = (global::decksl.DISPLAY)(((int)forward + 1) % 4);

					global::decksl.DISPLAY current = forward;
					if (current == global::decksl.DISPLAY.Buddy)
					{
						//バディー編成が有効ならばループ終わり
						if (isEnableBuddy())
						{
							break;
						}
						else
						{  //# バディー編成が無効ならば次の表示へ
							continue;
						}
					}
					else
					{  //# バディー編成でなければbreakでループ終り、デッキを進める
						break;
					}
				}

				//進める実行
				TSceneBaseBehaviourSingleton<DeckSl>.instance.ChangeDisplay(forward);
			}
		}

        /**
         * ボタンのスプライト更新.
         */
        public void setBtnSprite()
        {
			if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
			{
				// Sphere maps to 4 only when Buddy is enabled, and otherwise to 1, the same as
				// Buddy.
				int mark = 1;
				string lowerSpriteName = m_btn_sprite.spriteName;
				switch (TSceneBaseBehaviourSingleton<DeckSl>.instance.Display)
				{
				case global::decksl.DISPLAY.Deck:
					mark = 3;
					break;
				case global::decksl.DISPLAY.Support:
					mark = 2;
					break;
				case global::decksl.DISPLAY.Sphere:
					if (isEnableBuddy())
					{
						mark = 4;
					}
					else
					{
						mark = 1;
					}
					break;
				case global::decksl.DISPLAY.Buddy:
					mark = 1;
					break;
				}
				// Replaces the last five characters of the current name with a two-digit mark and
				// "_00". Example: a name ending "02_00" with mark 4 becomes the same prefix
				// followed by "04_00".
				m_btn_sprite.spriteName = string.Format("{0}{1:D2}_00", lowerSpriteName.Substring(0, lowerSpriteName.Length - 5), mark);
			}
        }

        /**
         * アーサータイプの変更.
         **/
        public void ChangeArthur(ARTHUR_TYPE arthurType)
        {
            if (TSceneBaseBehaviourSingleton<DeckSl>.instance == null)
            {
                return;
            }
			if (TSingleton<GameMgr>.instance == null)
			{
				return;
			}

			System.Collections.Generic.List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> GameMgr_IsBurstArthurChecks = TSingleton<GameMgr>.instance.IsBurstArthurChecks();

            if (isEnableBuddy())
            {
                TSceneBaseBehaviourSingleton<DeckSl>.instance.ChangeDisplay(global::decksl.DISPLAY.Buddy);
            }
            else if (isEnableSphere())
            {
                TSceneBaseBehaviourSingleton<DeckSl>.instance.ChangeDisplay(global::decksl.DISPLAY.Sphere);
            }
            else
            {
                TSceneBaseBehaviourSingleton<DeckSl>.instance.ChangeDisplay(global::decksl.DISPLAY.Deck);
            }

            setBtnSprite();
        }

        /**
		 * バディーが編成可能か
		 */
        private bool isEnableBuddy()
        {
			// The ClearDeckView open type enables buddy formation with no further checks.
			if (global::decksl.DeckSlDefs.isOpenType(global::decksl.OpenType.ClearDeckView))
			{
				return true;
			}
			
			if (TSceneBaseBehaviourSingleton<DeckSl>.instance == null)
			{
				return false;
			}

			// In DeckView the answer comes from the selected partner deck's is_burst value, and
			// having no partner deck means disabled.
			if (global::decksl.DeckSlDefs.isOpenType(global::decksl.OpenType.DeckView))
			{
				//パートナー設定してなかったら
				if (TSceneBaseBehaviourSingleton<DeckSl>.instance.getSelectPartnerDeckInfo() == null)
				{
					//falseなる
					return false;
				}

				//バディ有効チェック
				return (0 < TSceneBaseBehaviourSingleton<DeckSl>.instance.getSelectPartnerDeckInfo().is_burst);
			}

			if (TSingleton<GameMgr>.instance == null)
			{
				return false;
			}

			System.Collections.Generic.List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> GameMgr_IsBurstArthurChecks = TSingleton<GameMgr>.instance.IsBurstArthurChecks();

            // Otherwise GameMgr's per-arthur list is indexed by the selected arthur type minus
            // one, and its item2 flag decides the result.
            if (GameMgr_IsBurstArthurChecks[(int)TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType-1].item2)
            {
				return true;
            }

			return false;

        }

        /**
         * スフィアタブのディスプレイがあるか.
         **/
        private bool isEnableSphere()
        {
			//デッキ画面はすべて表示する.
			if (global::decksl.DeckSlDefs.isOpenType(global::decksl.OpenType.DeckView))
			{
				return true;
			}

            // Outside DeckView the sphere tab requires a non-null, non-empty sphr_array in the
            // card show data.
            CardMgr CardMgr_Instance = TSingleton<CardMgr>.instance;

            if (CardMgr_Instance.cardshow_data.sphr_array == null)
            {
                return false;
            }
            else if (CardMgr_Instance.cardshow_data.sphr_array.Length <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
