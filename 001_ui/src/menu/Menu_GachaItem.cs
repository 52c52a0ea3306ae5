/*
 * Drives the gacha entry: a two-bit unlock mask sets one main lock and the new badge. The main
 * click either reports the lock or, after the base handling, requests the gacha scene.
 */
using UnityEngine;

namespace menu{
public class Menu_GachaItem : Menu_Item {
	private enum NEW {
		GACHA,
	}

	private Gacha m_gacha_instance;					// ガチャ画面インスタンスキャッシュ
	[SerializeField] private Menu_Pop m_pop_sale;
	[SerializeField] private Menu_Pop m_pop_lock;
	[SerializeField] private Menu_Pop m_pop_new;

	public override void SetNotification( proto.HomeNotificationInfo n_data ) {
		// Either bit unlocks gacha; any nonzero AND with 0x00180000 counts, for example a flag
		// with only 0x80000 set.
		long l_key_gacha = 0x00180000;	// ※セレクト＋ゴールドガチャ
		
		if( ( n_data.unlock_feature_flag & l_key_gacha ) != 0 ) {
			m_pop_lock.HideMain();
			if (n_data.is_gacha_new == 1) {
				this.m_pop_new.Show( (int)NEW.GACHA, 0 );
			}
			else {
				this.m_pop_new.Hide( (int)NEW.GACHA );
			}
		}
		else {
			// The locked state uses Show(-1, 0) while the unlocked branch uses HideMain;
			// onClickMain reads the state back through IsShowMain.
			m_pop_lock.Show( -1, 0 );
			this.m_pop_new.Hide( (int)NEW.GACHA );
		}
	}

	public override void HideNotification() {
		m_pop_sale.AllHide();
		m_pop_lock.AllHide();
		m_pop_new.AllHide();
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
			// Returning here keeps the scene request below from running while locked.
			return;
		}
		else {
			base.onClickMain();
		}

		TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_GACHA );
	}
}

} // namespace menu
