/*
 * A room setup button shown only in the team make scene or in a stage start scene that is not a
 * solo battle. Its first click loads the room setup window asynchronously behind an input wall and
 * opens it. Later clicks reopen the same window, which is destroyed together with this component.
 */
using UnityEngine;
using scene;

namespace ui.decksl
{
	//! ルーム設定ボタン.
	public class DeckSlRmSetupBtn : INSMonoBehaviour
	{
		private TeamSlStRmSetup m_room_setup = null;

		//! 初期化
		protected void Awake()
		{
			bool isShown = false;

			switch ((SCENE_ID)(TSingleton<SimpleSceneMgr>.instance.nowSceneID))
			{
				case SCENE_ID.SCENE_TEAM_START_MAKE:
					isShown = true;
					break;
				case SCENE_ID.SCENE_STAGE_START:
					// In stage start, the button is shown only when the stage is not a solo
					// battle.
					if (TSingleton<StageMgr>.instance.IsSoloBattle() == false)
					{
						isShown = true;
					}
					break;
				default:
					break;
			}

			// 対象シーン以外では表示しない.
			gameObject.SetActive(isShown);
		}

		//! 破棄時.
		protected override void OnDestroy()
		{
			if (m_room_setup != null)
			{
				Destroy(m_room_setup.gameObject);
				m_room_setup = null;
			}

			base.OnDestroy();
		}

		private void onClick()
		{
			if (m_room_setup == null)
			{
				//ロード中は操作できないように
				TSingleton<ScreenEffectMgr>.instance.createWall();

				//ルーム設定ウインドウ
				UIMgr.create2DAsync
				(
					"TeamSlSt_RoomSetup",
					Global.ANCHOR.C,
					Global.LAYER.N,
					(UnityEngine.GameObject obj) =>
					{
						//演出中もInputが有効なように
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();

						// The wall is already cleared at this point, so a failed load leaves
						// m_room_setup null and the next click tries again.
						if (obj == null)
						{
							return;
						}

						m_room_setup = obj.GetComponent<TeamSlStRmSetup>();
						m_room_setup.Open();
					},
					this
				);
			}
			else
			{
				m_room_setup.Open();
			}
		}
	}
}
