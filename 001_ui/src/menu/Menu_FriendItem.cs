/*
 * Drives the friend entry on the home menu: two unlock bits decide the friend list and friend
 * search locks, and the list entry also shows the pending friend request count. Each click either
 * shows a lock dialog or opens the friend scene or the search window.
 */
using UnityEngine;

namespace menu {
public class Menu_FriendItem : Menu_Item {
	private enum LOCK{ FRIEND_LIST, FRIEND_SEARCH }
	private enum BATCH{ FRIEND_LIST }

	[SerializeField] private Menu_Pop m_pop_batch;
	[SerializeField] private Menu_Pop m_pop_lock;

	// Home通知情報設定.
	public override void SetNotification( proto.HomeNotificationInfo n_data ) {
		if( ( n_data.unlock_feature_flag & 0x400000L ) != 0 ) {
			m_pop_lock.Hide( (int)LOCK.FRIEND_LIST );
			// The request count badge is only set while the list is unlocked; while locked it is
			// not touched.
			m_pop_batch.Show( (int)BATCH.FRIEND_LIST, n_data.friend_request_num );
		}
		else {
			m_pop_lock.Show( (int)LOCK.FRIEND_LIST, 0 );
		}
		
		if( ( n_data.unlock_feature_flag & 0x800000L ) != 0 ) {
			m_pop_lock.Hide( (int)LOCK.FRIEND_SEARCH );
		}
		else {
			m_pop_lock.Show( (int)LOCK.FRIEND_SEARCH, 0 );
		}
	}
	
	// Home通知情報隠蔽.
	public override void HideNotification() {
		m_pop_batch.AllHide();
		m_pop_lock.AllHide();
	}
	
	
	// Event system receiving part
	protected override void onClickMain() {
		if( !m_mgr.enable_input ) {
			return;
		}

		// Message 11 is used for the main lock, and 10 for the sub-button locks below.
		if( m_pop_lock.IsShowMain() ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 11 );	// ※ロックで使用しているのでIDに注意
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			base.onClickMain();
		}		
	}
	
	private void onClickFriend() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.FRIEND_LIST) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_FRIEND );
			
			onClickPlaySE();
		}
	}
	
	private void onClickFriendSearch() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.FRIEND_SEARCH) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// Search opens a window on the Menu scene singleton instead of changing scene.
			TSceneBaseBehaviourSingleton<Menu>.instance.OpenFriendSearchWindow();

			onClickPlaySE();
		}
	}
}

} // namespace menu
