/*
 * The OK button of the deck selection screen. It validates the selected deck and, only if every
 * check passes, applies the selection and raises click_callback. Awake loads a shared error window
 * asynchronously and keeps it hidden. Each failed check sets the window's body text and opens it,
 * but until the load finishes, failed checks return without showing anything.
 */
using System;
using System.Collections.Generic;

namespace ui.decksl
{
    public class DeckSlOkBtn : INSMonoBehaviour
    {
		ui.cmn.CmnWindow06 error_window;

        public event Action click_callback;

		protected void Awake()
		{
			UIMgr.create2DAsync
			(
				"Cmn_Window06",
				Global.ANCHOR.C,
				Global.LAYER.N,
				(UnityEngine.GameObject obj) =>
				{
					if(obj == null)
					{
						return;
					}

					error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
					if (error_window != null)
					{
						error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
						error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
						// The center button only closes the error window.
						error_window.onCenterButtonFunc += () =>
						{
							error_window.Close();
						};
					}

					obj.SetActive(false);
				},
				this
			);
		}

		protected override void OnDestroy()
		{
			if(error_window != null)
			{
				Destroy(error_window.gameObject);

				error_window = null;
			}

			base.OnDestroy();
		}

        /** OKボタンをクリックした時の処理
			 **/
        public void onClick()
        {
            var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.instance;

            // Checks run in order and stop at the first failure: locked arthur, then a missing
            // deck or missing cards, then the buddy leader rule.
            if( !deckSl.IsUnlockArthur( deckSl.SelectedArthurType ) )
            {
                if( error_window != null )
                {
                    error_window.SetBodyText( StrTable.getString( StrTable.MAIN_ID.DECK, 100, 2 ) );
                    error_window.Open();
                }
                return;
            }

            var deckInfo = deckSl.GetDeckInfoProxy(deckSl.SelectedArthurType, deckSl.SelectedDeckIndex);
            if( deckInfo == null || !DeckChecker.HasCardOfAll( deckInfo ) )
            {
                //組めないときはワーニングを出す
                if( error_window != null )
                {
                    error_window.SetBodyText( StrTable.getString( StrTable.MAIN_ID.DECK, 100, 3 ) );
                    error_window.Open();
                }
                return;
            }

			// バーストアーサー系の育成条件
            System.Collections.Generic.List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> burstArthurChecks = TSingleton<GameMgr>.instance.IsBurstArthurChecks();
            // The GameMgr list is indexed by arthur_type minus one. When its item2 flag is set,
            // DeckChecker must find a buddy leader in the deck.
            if ( burstArthurChecks[deckInfo.arthur_type - 1].item2 && !DeckChecker.IsBuddyDeckThereLeader( deckInfo ) )
            {
                if( error_window != null )
                {
                    error_window.SetBodyText( StrTable.getString( StrTable.MAIN_ID.DECK, 100, 8 ) );
                    error_window.Open();
                }
                return;
            }

            // Reached only when all three checks pass.
            deckSl.ApplySelectData();

            if (click_callback != null)
            {
                click_callback();
            }
        }
    }
}
