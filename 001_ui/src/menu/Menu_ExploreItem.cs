/*
 * Drives the explore entry on the home menu: SetNotification shows lock badges for explore,
 * profile and avatar from unlock bits, and each click handler checks its badge before acting.
 * Unlike the battle item, a set bit means unlocked. Exploring starts only with AP above zero. At
 * zero AP an item-use window is created once, cached in m_item_use_window and reopened on later
 * clicks until OnDestroy removes it.
 */
using UnityEngine;

namespace menu {
public class Menu_ExploreItem : Menu_Item {
	private enum LOCK{ EXPLORE, PROFILE, AVATAR }
	
	private enum NEW {
		AVATAR,
	}
	
	[SerializeField] private Menu_Pop m_pop_lock;
	[SerializeField] private Menu_Pop m_pop_new;

	// AP回復コンポーネントキャッシュ
	private ui.cmn.CmnWindowItemUse m_item_use_window;

	/// <summary>
	/// Destroys the GameObject of the item-use window that onClickExplore created, before the base
	/// cleanup runs.
	/// </summary>
	protected override void OnDestroy()
	{
		// AP回復用の選択ウィンドウの消去
		if( this.m_item_use_window != null ) {
			UnityEngine.GameObject.Destroy( this.m_item_use_window.gameObject );
			this.m_item_use_window = null;
		}

		base.OnDestroy();
	}

	public override void SetNotification( proto.HomeNotificationInfo n_data ) {
		if( ( n_data.unlock_feature_flag & 0x800L ) != 0 ) {
			m_pop_lock.Hide( (int)LOCK.EXPLORE );
		}
        else {
			m_pop_lock.Show( (int)LOCK.EXPLORE, 0 );
		}
		
		if( ( n_data.unlock_feature_flag & 0x200000L ) != 0 ) {
			m_pop_lock.Hide( (int)LOCK.PROFILE );
		}
		else {
			m_pop_lock.Show( (int)LOCK.PROFILE, 0 );
		}
		
		// The avatar new badge is only updated while avatar is unlocked; while locked it keeps its
		// previous state.
		if( ( n_data.unlock_feature_flag & 0x40000000L ) != 0 ) {
			m_pop_lock.Hide( (int)LOCK.AVATAR );
			if (n_data.is_avatar_shop_new != 0) {
				this.m_pop_new.Show( (int)NEW.AVATAR, 0 );
			}
			else {
				this.m_pop_new.Hide( (int)NEW.AVATAR );
			}
		}
		else {
			m_pop_lock.Show( (int)LOCK.AVATAR, 0 );
		}
	}
	
	public override void HideNotification() {
		m_pop_lock.AllHide();
		this.m_pop_new.AllHide();		
	}
	
	
	// Event system receiving part
	protected override void onClickMain() {
		if( !m_mgr.enable_input ) {
			return;
		}
		
		if( m_pop_lock.IsShowMain() ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 11 );	// ※ロックで使用しているのでIDに注意
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			base.onClickMain();
		}
	}

	private void onClickExplore() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.EXPLORE) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// AP of 0 or less falls through to the item-use window branch.
			if( 0 < GameMgr.instance.User.ap ) {
				// 探索中ならデッキが書き変わっていないか確認する
				if(Deck.instance != null) {
					// With a Deck present, the start is sent only when the callback reports that
					// an update is needed, and IsCardSizeCheck is not applied on this path.
					Deck.instance.OnEditDeckDataSend((isNeedUpdate) => {
						if (isNeedUpdate) {
							ServiceLocator<ExploreMgr>.instance.ExploreStartSend();
							return;
						}
					});
				} else {
					if(GameMgr.instance.IsCardSizeCheck()) {
						// スタート送信
						ServiceLocator<ExploreMgr>.instance.ExploreStartSend();
					}
				}
			}
			// AP未回復時は使用アイテム選択ウィンドウを開く
			else if( this.m_item_use_window == null ) {
				// 操作可能になるまでのウォール設定
				ScreenEffectMgr.instance.createWall();

				// アイテムの使用画面
				UIMgr.create2DAsync( "Cmn_WindowItemUse",  Global.ANCHOR.C, Global.LAYER.N,  ( GameObject a ) => {
					// 操作可能になるまでのウォール解除
					ScreenEffectMgr.instance.clearCreateWall();

					// 生成失敗
					if( a == null ){
						// If creation fails nothing is cached, so the next click tries to create
						// the window again.
						return;
					}
					
					// コンポーネント取得
					var key = a.GetComponent< ui.cmn.CmnWindowItemUse >();
					// If the component is missing, m_item_use_window stays null and the next click
					// creates another window.
					this.m_item_use_window = key;
					if( this.m_item_use_window != null  ) {
						// 開く（回復したいアイテムを選択させる）
						this.m_item_use_window.Open( ITEM_TYPE.AP_HEAL );
					}
					return;
				},this);
			}
			else {
				// 開く（回復したいアイテムを選択させる）
				this.m_item_use_window.Open( ITEM_TYPE.AP_HEAL );
			}

			// The click sound plays on every unlocked path, including zero AP and the case where
			// no start is sent.
			onClickPlaySE();
		}
	}
	
	private void onClickProfile() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}
		
		if( m_pop_lock.IsShowSub( (int)LOCK.PROFILE) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// 探索入口からプロフィールボタンを要求された時自分のプロフィールを開くようにする
			if (TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene.SCENE_ID.SCENE_PROFILE_BG){
				// Outside the profile scene, this switches to it. Inside it, the profile is closed
				// and reopened on the player's own userid, or the scene is requested again when no
				// Profile instance exists.
				TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_PROFILE_BG );
				onClickPlaySE();
			}
			else {
				// 自分のプロフィールを開く
				if (profile.Profile.instance != null) {
					profile.Profile.instance.Close();
					profile.Profile.instance.Open( profile.Profile.USER.Player, GameMgr.instance.User.userid );
				}
				else {
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_PROFILE_BG );
				}
				onClickPlaySE();
			}
		}
	}
        
	private void onClickAvatar() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.AVATAR) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_AVATAR );
			onClickPlaySE();
		}
	}
}

} // namespace menu
