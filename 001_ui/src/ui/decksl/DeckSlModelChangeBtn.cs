/*
 * Opens the 3D model change window for the arthur type selected in DeckSl. The first click loads
 * the window asynchronously behind a wall from ScreenEffectMgr and opens it once loaded. Later
 * clicks reopen the same instance, and the window is destroyed together with this component.
 */
using UnityEngine;

namespace ui.decksl
{
    //! 3Dモデル変更.
    public class DeckSlModelChangeBtn : INSMonoBehaviour
    {
		protected ui.cmn.CmnModelChangeWindow m_model_change_window = null;

		protected override void OnDestroy()
		{
			// Destroys the window's GameObject together with the component.
			if (m_model_change_window != null)
			{
				Destroy(m_model_change_window.gameObject);

				m_model_change_window = null;
			}

			base.OnDestroy();
		}

        /*
	    * 表示/非表示.
	    */
        public void setVisible(bool visible)
        {
            base.gameObject.SetActive(visible);
        }

        void onClick()
        {
			// The field stays null while the load is pending. The wall is cleared at the very
			// start of the callback, before the null checks, so it is removed even if loading
			// fails.
			if (m_model_change_window == null)
			{
				//ロード中は操作できないように
				TSingleton<ScreenEffectMgr>.instance.createWall();

				//モデル変更ウインドウの新規生成
				UIMgr.create2DAsync
				(
					"Cmn_WindowModelChange",
					Global.getAnchor(Global.ANCHOR.C).transform,
					(GameObject obj)=>
					{
						//演出中もInputが有効なように
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();

						if(obj == null)
						{
							return;
						}

						// Kept inactive until open is called on it.
						obj.SetActive(false);

						m_model_change_window = obj.GetComponent<ui.cmn.CmnModelChangeWindow>();

						if(m_model_change_window == null)
						{
							// An object without the window component is destroyed and the field
							// reset to null, so the next click tries to load again.
							Destroy(obj);
							return;
						}

						m_model_change_window.Initialize();

						m_model_change_window.open(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType);
					},
					this
				);
			}
			else
			{
				m_model_change_window.open(TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType);
			}
        }
    }
}
