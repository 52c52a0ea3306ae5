/*
 * Extends the script runner with battle-tutorial wait commands. execFunctionCommand sets one wait
 * flag and returns 2 to suspend the script, or -1 when no battle is running. isWait is then
 * polled: it clears each flag when its battle UI condition holds, or when the battle is no longer
 * running, so the script cannot stay stuck. The confirm-dialog flag is different: only the
 * dialog's left-button callback clears it, and that callback subscribes and unsubscribes itself.
 */
using UnityEngine;
using battle;
using ui.battle;

//=================================================
// NPCイベント用メインスクリプター
//=================================================
public class NPCEventScriptor : Scriptor
{
	//-------------------------------------------------
	// メンバ変数
	//-------------------------------------------------
	protected bool	m_wait_battleselecthand = false;
	protected bool	m_wait_battledecidehand = false;
	protected bool	m_wait_battledecideact = false;
	protected bool	m_wait_battletranswnd = false;
	protected bool	m_wait_battletransselect = false;
    protected bool  m_wait_battletranstargetselect = false;
	/// <summary>
	/// Not evaluated in isWait; only onCloseBurstSkillConfirmDlg sets it back to false.
	/// </summary>
	protected bool	m_wait_battletransconfirm = false;

	//-------------------------------------------------
	// イベント用
	//-------------------------------------------------
	
	// 待ち状態かどうか
	public override bool	isWait()
	{
		// A base wait returns early, so the battle flags below are re-evaluated only once the base
		// runner is no longer waiting.
		if(base.isWait() == true)return true;

		if( m_wait_battleselecthand ){
			// バトル開始しているかチェック
			if( isBattleStart() ){
				// アーサーのカードが選択済みかを調べる
				MemberData	member_data = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
				HandsData.HandSlot[]	select_handslot = member_data.arthur.hands_data.getSelectHandSlots();
				if( select_handslot != null && select_handslot.Length > 0 ){
					m_wait_battleselecthand = false;
				}
			}
			else{
				// Outside a battle the condition can never be met, so the wait is dropped rather
				// than left pending.
				m_wait_battleselecthand = false;
			}
		}
		
		if( m_wait_battledecidehand ){
			// バトル開始しているかチェック
			if( isBattleStart() ){
				// 決定されているかを調べる
				MemberData	member_data = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
				HandsData.HandSlot[]	decide_handslot = member_data.arthur.hands_data.getDecideHandSlots();
				// Met as soon as at least one hand slot has been decided.
				if( decide_handslot.Length > 0 ){
					m_wait_battledecidehand = false;
				}
			}
			else{
				m_wait_battledecidehand = false;
			}
		}

		if( m_wait_battledecideact ){
			// バトル開始しているかチェック
			if( isBattleStart() ){
				// ブーストが完了するかを調べる
				ArthurPanelBase	arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.instance.getSelfArthurPanel();

				// Cleared once the panel reports that its card has been played.
				if(arthur_panel.isCardPlayed){
					m_wait_battledecideact = false;
				}
			}
			else{
				m_wait_battledecideact = false;
			}
		}

		if( m_wait_battletranswnd ){
			BuddySlotSet	slot_set = TMonoBehaviourSingleton<BuddySlotSet>.instance;
			// バトル開始しているかチェック
			if( isBattleStart() ){
				// 指定のウインドウが開かれたのを調べる
				if( slot_set != null && slot_set.gameObject.activeSelf ){
					m_wait_battletranswnd = false;
				}
			}
			else{
				m_wait_battletranswnd = false;
			}
		}
		
		if( m_wait_battletransselect ){
			MemberData	member_data = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
			// With no member data the wait is dropped and false is returned at once, skipping
			// every later flag check for this call.
			if( member_data == null ){
				m_wait_battletransselect = false;
				return false;
			}

			// バーストスキルのボタンが押されたら解除
			if( isBattleStart() ){
                // バーストスキル決定で抜ける(抜けた後に、ターゲット選択)
				if( member_data.arthur.hands_data.burstskill_decide.isSelect() == true ){
					m_wait_battletransselect = false;
					
				}
			}
			else{
				m_wait_battletransselect = false;
			}
		}
        if (m_wait_battletranstargetselect)
        {
            MemberData member_data = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            if (member_data == null)
            {
                m_wait_battletranstargetselect = false;
                return false;
            }

            // バーストスキルのボタンが押されたら解除
            if (isBattleStart())
            {
                // ターゲット選択で抜ける
                if (member_data.arthur.hands_data.burstskill_decide.isTargetMax()==true)
                {
                    m_wait_battletranstargetselect = false;

                }
            }
            else
            {
                m_wait_battletranstargetselect = false;
            }
        }
		// Any flag still set, including the confirm flag, keeps the script waiting.
		return (m_wait_battleselecthand || m_wait_battledecidehand || m_wait_battledecideact || m_wait_battletranswnd || m_wait_battletransselect || m_wait_battletranstargetselect || m_wait_battletransconfirm)? true : false;
	}

	//-------------------------------------------------
	// override 定義
	//-------------------------------------------------
	//コマンドの実行
	//返り値
	// -1			... 失敗
	//  0			... コマンドを実行した
	//  1			... コマンド終了
	//  2			... 実行を待つ必要あり
	//  3			... コマンド終了後即抜ける
	//  4			... goto命令によりコマンドを実行しなかった
	protected override int execFunctionCommand(string token_str)
	{
		// Each Wait command fails with -1 outside a battle. Otherwise it arms its flag and returns
		// 2, so the runner keeps polling isWait.
		if (token_str.CompareTo("WaitBattleSelectCard") == 0) {
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}

			m_wait_battleselecthand = true;

			return 2;
		}
		if (token_str.CompareTo("WaitBattleDecideCard") == 0) {
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}

			m_wait_battledecidehand = true;

			return 2;
		}
		if (token_str.CompareTo("WaitBattleDecideAct") == 0) {
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}

			m_wait_battledecideact = true;

			return 2;
		}
		if( token_str.CompareTo( "WaitBattleTransSkillWndOpen" ) == 0 ){
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}
			
			m_wait_battletranswnd	= true;

			return 2;
		}
		if( token_str.CompareTo( "WaitBattleTransSkillSelect" ) == 0 ){
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}
			
			m_wait_battletransselect	= true;

			return 2;
		}
        if (token_str.CompareTo("WaitBattleTransSkillTargetSelect") == 0)
        {
            // バトルが開始しているか
            if (isBattleStart() == false)
            {
                return -1;
            }

            m_wait_battletranstargetselect = true;

            return 2;
        }
		if( token_str.CompareTo( "WaitBattleTransConfirm" ) == 0 ){
			// バトルが開始しているか
			if( isBattleStart() == false ){
				return -1;
			}
			
			// 遷移確認ダイアログ
			m_wait_battletransconfirm = true;
			
			BuddySlotSet	slot_set = TMonoBehaviourSingleton<BuddySlotSet>.instance;
			// The handler is attached here and removes itself when called, so the confirm wait
			// lasts until the dialog's left button fires.
			slot_set.burstSkillConfirmDialog.onLeftButtonFunc += onCloseBurstSkillConfirmDlg;

			return 2;
		}
		// Tokens not handled here go to the base command set.
		return base.execFunctionCommand( token_str );
	}
	
	// バトル開始しているか
	protected bool	isBattleStart()
	{
		// When no BattleMgr instance is returned, the battle counts as not started.
		if(TSingleton<BattleMgr>.instance != null){
			return TSingleton<BattleMgr>.instance.isBattle;
		}
		return false;
	}

	protected void	onCloseBurstSkillConfirmDlg()
	{
		// 遷移確認ダイアログ
		m_wait_battletransconfirm = false;

		BuddySlotSet	slot_set = TMonoBehaviourSingleton<BuddySlotSet>.instance;
		// Unsubscribing after one call keeps later dialog uses from touching this scriptor.
		slot_set.burstSkillConfirmDialog.onLeftButtonFunc -= onCloseBurstSkillConfirmDlg;
	}
}
