/*
 * Drives the battle entry on the home menu: SetNotification turns the server's unlock bits and
 * new-content counters into lock, new, challenge and team race badges. The click handlers read
 * those same lock badges back to choose between an error dialog with the lock sound and moving on.
 * The selected PAGE picks which sub-menu in m_sub_menu slides in. FirstStart reads it from
 * GameMgr's LastSelectedItem and every OpenMenu writes it back, so the last page is restored the
 * next time the item opens. Quest and arena buttons change page inside this menu through
 * OpenSubMenu; the others hand a scene id to SimpleSceneMgr.
 */
using UnityEngine;

namespace menu {
public class Menu_BattleItem : Menu_Item {
	/// <summary>
	/// Index order into m_sub_menu. Slot 0 is the banner, so each page sits one slot higher than
	/// its PAGE value: PAGE.TOP, 0, maps to slot 1.
	/// </summary>
	private enum SUB_MENU
	{
		BANNER,
		TOP,
		QUEST_TOP,
		QUEST_MULTI,
		ARENA_RACE_TOP,
		ARENA_TOWER_TOP,
	}
	/// <summary>
	/// Saved in GameMgr's LastSelectedItem and cast from SetPage's int, so reordering these values
	/// changes which page a saved or passed index opens.
	/// </summary>
	public enum PAGE {
		TOP,
		QUEST_TOP,
		QUEST_MULTI,
		ARENA_RACE_TOP,
		ARENA_TOWER_TOP,
	}

	/// <summary>
	/// The same enum value must be used when SetNotification shows a badge and when a click handler
	/// tests it with IsShowSub.
	/// </summary>
	private enum NEW{ QUEST, QUEST_SOLO, QUEST_ONLINE, ARENA, TOWER, ARENA_PVP, TEAMRACE }
	private enum LOCK{ QUEST, QUEST_SOLO, QUEST_ONLINE, ARENA, RACE_ARENA_PVP, TEAMRACE, TOWER_ARENA_PVP, TOWER }
	private enum PVP { BATTLE, RACE_ARENA, TOWER_ARENA }
	private enum TEAMRACE { BATTLE, ARENA }
	private enum BATCH { CHALLENGE }

	[SerializeField] private Menu_Pop m_pop_new;
	[SerializeField] private Menu_Pop m_pop_emergency;
	[SerializeField] private Menu_Pop m_pop_lock;		// 中央の鍵ボタン：
	[SerializeField] private Menu_Pop m_pop_pvp;
	[SerializeField] private Menu_Pop m_pop_teamrace;
	[SerializeField] private ui.common.BannerList m_banner_list;
	[SerializeField] private Menu_Pop popBatch;
	
	/// <summary>
	/// Sub-menu currently shown for m_page; null until OpenMenu runs, or when m_page matches no
	/// case there.
	/// </summary>
	protected UI_InOut m_open_menu = null;
	protected PAGE m_page = PAGE.TOP;

	/// <summary>
	/// Hides the pvp, team race and challenge pops until SetNotification decides them, then
	/// refreshes the tower button. The Length &lt;= 4 guard makes sure index 4 exists before its
	/// Btn03 child is switched off; index 4 is the ARENA_RACE_TOP slot in SUB_MENU order.
	/// </summary>
	protected void Start(){
		m_pop_pvp.gameObject.SetActive(false);
		m_pop_teamrace.gameObject.SetActive(false);
		popBatch.gameObject.SetActive(false);

		UpdateTowerBtn();
		if(m_sub_menu == null || m_sub_menu.Length <= 4){
			return;
		}
		GameObject towerTop = m_sub_menu[4].gameObject;
		if(towerTop == null){
			return;
		}
		Transform l_target = towerTop.transform.FindChild("Btn03");
		if(l_target == null){
			return;
		}
		l_target.gameObject.SetActive(false);
	}

	/// <summary>
	/// Restores the page saved by the last OpenMenu, so reopening returns to the same sub-menu.
	/// </summary>
	public override void FirstStart() {
		m_page = GameMgr.instance.LastSelectedItem.battle_page;
	}

	/// <summary>
	/// Re-evaluates the tower button whenever the tower id is set.
	/// </summary>
	public override void SetTowerID(){
		UpdateTowerBtn();
	}

	// Home通知情報設定.
	public override void SetNotification(proto.HomeNotificationInfo n_data) {
		// Here a cleared bit means locked: each flag is true when its bit is 0. For example,
		// unlock_feature_flag = 0x1000 leaves l_quest_solo false and l_quest_online true.
		bool l_quest      = (n_data.unlock_feature_flag & 0x10000000L) == 0L;	// クエスト.
		bool l_quest_solo = (n_data.unlock_feature_flag & 0x1000L) == 0L;		// 主観クエスト.
		bool l_quest_online = (n_data.unlock_feature_flag & 0x2000L) == 0L;		// 客観クエスト.
		// Only bit 31 counts toward the arena lock.
		bool l_arena      = (n_data.unlock_feature_flag & 0x80000000L) == 0L;	// アリーナ.
		// Quest as a whole is locked only when both solo and online are locked. With only 0x1000
		// set, l_multi is false, so the quest lock is hidden and the quest new badge follows
		// l_new_quest.
		bool l_multi   = (l_quest_solo && l_quest_online);					// マルチ.
		bool l_new_solo = n_data.is_boss_solo != 0;
		bool l_new_online = n_data.is_boss_multi != 0;
		bool l_new_tower = n_data.is_tower_new != 0;
		bool l_new_quest   = l_new_solo || l_new_online;
		// Count shown on the challenge badge; zero hides it.
		int l_challenge	= n_data.challenge;
		bool l_teamrace = false;

		// While quest is locked, every pvp and team race lock is shown and their pops are hidden.
		// Otherwise those locks are lifted and the challenge badge is updated.
		if( l_quest ) {
			m_pop_lock.Show( (int)LOCK.TOWER_ARENA_PVP ,0 );
			m_pop_lock.Show( (int)LOCK.RACE_ARENA_PVP ,0 );
			m_pop_lock.Show( (int)LOCK.TEAMRACE ,0 );
			m_pop_pvp.Hide( (int)PVP.BATTLE );
			m_pop_pvp.Hide( (int)PVP.RACE_ARENA );
			m_pop_pvp.Hide( (int)PVP.TOWER_ARENA );
			m_pop_teamrace.Hide( (int)TEAMRACE.BATTLE );
			m_pop_teamrace.Hide( (int)TEAMRACE.ARENA );
		}else{
			m_pop_lock.Hide( (int)LOCK.RACE_ARENA_PVP );
			m_pop_lock.Hide( (int)LOCK.TOWER_ARENA_PVP );
			m_pop_lock.Hide( (int)LOCK.TEAMRACE );
			if(l_challenge != 0 ){
				popBatch.Show((int)BATCH.CHALLENGE,l_challenge);
			}else{
				popBatch.Hide((int)BATCH.CHALLENGE);
			}
			if(l_teamrace){
				m_pop_teamrace.Show( (int)TEAMRACE.BATTLE, 0 );
				m_pop_teamrace.Show( (int)TEAMRACE.ARENA, 0 );
			}
		}

		if( l_multi ){
			m_pop_lock.Show( (int)LOCK.QUEST ,0 );
		}else{
			m_pop_lock.Hide( (int)LOCK.QUEST );
			// A new badge is only touched when its matching lock is hidden, so a locked entry
			// keeps whatever new state it had before.
			if ( l_new_quest ){
				m_pop_new.Show( (int)NEW.QUEST ,0 );
			}else{
				m_pop_new.Hide( (int)NEW.QUEST );
			}
		}
		if( l_arena ) {
			m_pop_lock.Show( (int)LOCK.TOWER ,0 );
		}else{
			
			m_pop_lock.Hide( (int)LOCK.TOWER );
			// The single tower flag drives both the tower and the arena new badges.
			if (l_new_tower){
				m_pop_new.Show( (int)NEW.TOWER ,0 );
				m_pop_new.Show( (int)NEW.ARENA ,0 );
			}else{
				m_pop_new.Hide( (int)NEW.TOWER );
				m_pop_new.Hide( (int)NEW.ARENA );
			}
		}
		if( l_quest_solo ){
			m_pop_lock.Show( (int)LOCK.QUEST_SOLO ,0 );
		}else{
			m_pop_lock.Hide( (int)LOCK.QUEST_SOLO );
			if (l_new_solo){
				m_pop_new.Show( (int)NEW.QUEST_SOLO ,0 );
			}else{
				m_pop_new.Hide( (int)NEW.QUEST_SOLO );
			}
		}		
		if ( l_quest_online  ){
			m_pop_lock.Show( (int)LOCK.QUEST_ONLINE ,0 );
		}else{

			m_pop_lock.Hide( (int)LOCK.QUEST_ONLINE );
			if (l_new_online ){
				m_pop_new.Show( (int)NEW.QUEST_ONLINE ,0 );
			}else{
				m_pop_new.Hide( (int)NEW.QUEST_ONLINE );
			}
		}

		//pvp
		m_pop_pvp.HideMain();
		m_pop_teamrace.HideMain();
		popBatch.HideMain();
	}
	
	// Home通知情報隠蔽.
	public override void HideNotification() {
		// Clears every badge on all six pops, including m_pop_emergency, which SetNotification
		// never sets.
		m_pop_new.AllHide();
		m_pop_emergency.AllHide();
		m_pop_lock.AllHide();
		m_pop_pvp.AllHide();
		m_pop_teamrace.AllHide();
		popBatch.AllHide();
	}

	/// <summary>
	/// OpenMenu starts this list's timer only on the TOP page.
	/// </summary>
	public override void SetBanner() {
		// チーム戦のバナー設定
		m_banner_list.SetList(BannerCache.KIND.TEAM_BATTLE, 0);
		// バナー数設定
		m_banner_list.SetItemCount();
	}
	
	/// <summary>
	/// No range check. A value outside PAGE matches no case in OpenMenu, which leaves m_open_menu
	/// null, yet the value is still saved to LastSelectedItem.
	/// </summary>
	public override void SetPage( int n_idx ) {
		m_page = (PAGE)n_idx;
	}
	
	/// <summary>
	/// On deselect, the banner is only animated out and deactivated when the newly selected item is
	/// not this one. The open sub-menu is deactivated in both cases.
	/// </summary>
	protected override void SelectItem(bool b, Menu_Item before ) {
		SetMainMenuTex(b);
		if( b ) {
			Open();
		}
		else {
			if( before != this ) {
				m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut( UI_InOut.ANIMATION.Out );
				m_sub_menu[(int)SUB_MENU.BANNER].gameObject.SetActive( false );
			}
			if( m_open_menu != null ) {
				m_open_menu.gameObject.SetActive( false );
			}
		}
	}

	protected override void OpenMenu() {
		// Only restarts the banner's In animation when it is not already In, so reopening does not
		// replay it.
		if( m_sub_menu[(int)SUB_MENU.BANNER].animation_state != UI_InOut.ANIMATION.In ) {
			m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut( UI_InOut.ANIMATION.In );
		}

		// Cleared first, so a page with no case leaves nothing to animate here or to close later.
		m_open_menu = null;

		// Explicit mapping rather than a cast, because SUB_MENU has the extra BANNER slot at 0.
		switch( m_page ) {
		case PAGE.TOP:
			m_open_menu = m_sub_menu[(int)SUB_MENU.TOP];
			break;

		case PAGE.QUEST_TOP:
			m_open_menu = m_sub_menu[(int)SUB_MENU.QUEST_TOP];
			break;

		case PAGE.QUEST_MULTI:
			m_open_menu = m_sub_menu[(int)SUB_MENU.QUEST_MULTI];
			break;

		case PAGE.ARENA_RACE_TOP:
			m_open_menu = m_sub_menu[(int)SUB_MENU.ARENA_RACE_TOP];
			break;

		case PAGE.ARENA_TOWER_TOP:
			m_open_menu = m_sub_menu[(int)SUB_MENU.ARENA_TOWER_TOP];
			break;
		}

		if( m_open_menu != null ) {
			m_open_menu.ChangeInOut( UI_InOut.ANIMATION.In );
		}

		if( this.m_page == PAGE.TOP ) {
			// チーム戦の表示開始
			this.m_banner_list.SetTimer();
		}
		
		GameMgr.instance.LastSelectedItem.battle_page = m_page;
	}
	
	/// <summary>
	/// Only animates out elements that are currently In; unlike SelectItem, it leaves them active.
	/// </summary>
	protected override void CloseMenu() {
		if( this.m_sub_menu[(int)SUB_MENU.BANNER] != null ) {
			if( this.m_sub_menu[(int)SUB_MENU.BANNER].animation_state == UI_InOut.ANIMATION.In ) {
				this.m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut( UI_InOut.ANIMATION.Out );
			}
		}
		
		if( m_open_menu != null ) {
			if( m_open_menu.animation_state == UI_InOut.ANIMATION.In ) {
				m_open_menu.ChangeInOut( UI_InOut.ANIMATION.Out );
			}
		}
	}
	
	/// <summary>
	/// The current sub-menu is deactivated at once, without an Out animation, before OpenMenu
	/// animates the new page in; otherwise the old page stays active alongside the new one.
	/// </summary>
	protected void OpenSubMenu( PAGE page ) {
		if( m_open_menu != null ) {
			m_open_menu.gameObject.SetActive( false );
		}

		m_page = page;
		OpenMenu();
	}

	/// <summary>
	/// Btn03 under ARENA_TOWER_TOP is active only when a tower id is set; for example, TowerId 0
	/// hides it.
	/// </summary>
	protected void UpdateTowerBtn(){
		bool l_flg = (GameMgr.instance.TowerId != 0) ;

		if( GameMgr.instance != null) {
			// While bit 0x20 of the client behaviour flags is set, the tower button stays hidden even when a tower id
			// exists.
			if( (GameMgr.instance.ClBehaviorFlag & 0x20L) != 0 ) {
				l_flg = false;
			}
		}
		GameObject l_obj = this.m_sub_menu[(int)SUB_MENU.ARENA_TOWER_TOP].gameObject.transform.FindChild("Btn03").gameObject;
		if( l_obj != null ) {
			l_obj.SetActive(l_flg);
		}
	}


	// Event system receiving part	
	protected override void onClickMain() {
		// The main button's lock uses message 11 of the MENU table, while most sub buttons below
		// use 10.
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
	
	private void onClickQuest() {
		if( !m_mgr.enable_input ) {
			return;
		}
		// Clicks are dropped with no sound while input is disabled or isPlaying() is true.
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.QUEST) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// When IsCardSizeCheck fails the page stays as it is, but the click sound still plays.
			if( GameMgr.instance.IsCardSizeCheck() ) {
				OpenSubMenu(PAGE.QUEST_TOP);
			}
			
			onClickPlaySE();
		}
	}
	
	private void onClickOne() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.QUEST_SOLO) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			if( GameMgr.instance.IsCardSizeCheck() ) {
				TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TEAM_START_ONE );
			}
			
			onClickPlaySE();
		}
	}
	
	private void onClickEveryone() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.QUEST_ONLINE) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			if( GameMgr.instance.IsCardSizeCheck() ) {
				OpenSubMenu(PAGE.QUEST_MULTI);
			}
			
			onClickPlaySE();
		}
	}

	private void onClickRoomMake() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}
		
		// Room make and room search have no lock check of their own; only the card size check
		// gates them.
		if( GameMgr.instance.IsCardSizeCheck() ) {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE );
		}
		
		onClickPlaySE();
	}
	
	private void onClickRoomSearch() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( GameMgr.instance.IsCardSizeCheck() ) {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH );
		}
		
		onClickPlaySE();
	}

	private void onClickArena() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.ARENA ) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// The arena button opens ARENA_TOWER_TOP, not ARENA_RACE_TOP.
			OpenSubMenu(PAGE.ARENA_TOWER_TOP);

			onClickPlaySE();
		}
	}
	
	private void onClickPvP() {
		// 残り時間表示
		if(!TimeDeterminationExtensions.checkInfo(GameMgr.instance.NotificationInfo.pvp_reset)) {
			return;
		}
		// While the reset window is active, the Minute value of the remaining time is passed as
		// the format argument, and the click ends there.
		if(TimeDeterminationExtensions.timeDetermination(GameMgr.instance.NotificationInfo.pvp_reset)) {
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.PVP, 20, 5, new object[] {
				TimeDeterminationExtensions.remainingTime(GameMgr.instance.NotificationInfo.pvp_reset).Minute.ToString()
			} ), DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}
	
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.RACE_ARENA_PVP ) || m_pop_lock.IsShowSub( (int)LOCK.RACE_ARENA_PVP) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			// Unlike the quest buttons, pvp, team race and tower move on without IsCardSizeCheck.
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_PVP_START_NPC );
			onClickPlaySE();
		}
	}

	private void onClickTeamRace() {
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		if( m_pop_lock.IsShowSub( (int)LOCK.TEAMRACE ) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 10 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}
		else {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TEAMRACE_ENTRY );
			onClickPlaySE();
		}
	}


	private void onClickTower() {
		
		if( !m_mgr.enable_input ) {
			return;
		}
		if( isPlaying() ) {
			return;
		}

		// The tower lock uses message 11, the same id as the main lock.
		if( m_pop_lock.IsShowSub( (int)LOCK.TOWER ) ) {
			var lock_str = StrTable.getString( StrTable.MAIN_ID.MENU, 11 );
			TSingleton<DialogMgr>.instance.openErrorDialogDefault( lock_str, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			
			onClickPlayLockSE();	// ロック失敗時のSE
		}else {
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY );
			onClickPlaySE();
		}
	}
}

} // namespace menu
