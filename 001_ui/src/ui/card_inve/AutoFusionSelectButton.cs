/*
 * Button that opens the auto-select window, loading it on first use and reusing the cached
 * instance afterwards. In the card-sell scene it relabels the window's two buttons and forwards
 * the chosen mode to the card inventory's ChangeAutoFusionState. In any other scene the choice is
 * not acted on.
 */
using UnityEngine;

namespace ui.card_inve {
	public class AutoFusionSelectButton : INSMonoBehaviour {
        AutoSelectWindow	autoSelectWindow;
		private void OnOpenAutoSelectWindow() {
			// If loading returns null, nothing is cached and the next click tries again.
			if(autoSelectWindow == null) {
                UIMgr.create2DAsync("CardInve_AutoFusionSet", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj) {
                    if( obj == null ){
                        return;
                    }
					this.autoSelectWindow = obj.GetComponent<AutoSelectWindow>();
					// Subscribed once, when the window is created, so reopening does not add
					// duplicate handlers.
					this.autoSelectWindow.m_on_decision_auto_select_func += this.OnAutoFusionSetting;
					
					scene.SCENE_ID			cur = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.i.nowSceneID;
					switch(cur){
					case scene.SCENE_ID.SCENE_CARDSELL:
						this.autoSelectWindow.setTopButtonText( StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 10) );
						this.autoSelectWindow.setBottomButtonText( StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 11) );
						break;
					}

                    this.autoSelectWindow.Open();
                }, this);
            } else {
                this.autoSelectWindow.Open();
			}
		}
		private void OnAutoFusionSetting( AutoSelectWindow.AutoSelectMode mode )
		{
			// The scene is checked again when the choice arrives instead of reusing the value read
			// at creation.
			scene.SCENE_ID	cur = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.i.nowSceneID;
			switch(cur){
			case scene.SCENE_ID.SCENE_CARDSELL:
				TSceneBaseBehaviourSingleton< global::card_inve.CardInventory >.instance.ChangeAutoFusionState( mode );
				break;
			}
		}
	};
};
