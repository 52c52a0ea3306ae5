/*
 * A button for automatic deck formation. It opens only when a feature flag is unlocked and the
 * deck screen is in an edit or select mode reached from one of a fixed set of start scenes. Clicks
 * are ignored while it is closed, and a click while open shows the easy deck formation window.
 */
using System;

namespace ui.decksl
{
    //! AUTO編成向けボタン.
    public class DeckSlEasyBtn : UI_InOutObject
    {
        public override void Open(Action callback = null)
        {
            // オートで編成ボタン解放.
            if ((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 32768L) != 0)
            {
                // Reached only when the tested bit of unlock_feature_flag is set. The open type
                // and the current scene must both match for base.Open to run; any other
                // combination leaves the button closed.
                switch (TSceneBaseBehaviourSingleton<DeckSl>.instance.CurrentOpenType)
                {
                    case global::decksl.OpenType.DeckEdit:
                    case global::decksl.OpenType.DeckSelect:
                        switch ((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID)
                        {
                        case scene.SCENE_ID.SCENE_TEAM_START_ONE:
                        case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
                        case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
                        case scene.SCENE_ID.SCENE_PVP_START_NPC:
                        case scene.SCENE_ID.SCENE_TEAMRACE_ENTRY:
                        case scene.SCENE_ID.SCENE_STAGE_START:
                        case scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY:

                            base.Open(callback);

                            break;
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        public override void Close(Action callback = null)
        {
            // Returns early when already closed, so in that case the callback is neither passed on
            // nor invoked.
            if (isOpen == false)
            {
                return;
            }

            base.Close(callback);
        }

        void onClick()
        {
            if (isOpen == false)
            {
                return;
            }

            // デッキ簡易編成ウィンドウを表示.
            DeckUtility.OpenDeckEasyWindow2();
        }
    }
}
