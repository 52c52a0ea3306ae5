/*
 * Plays the win animation on each user model that is present and not in the game-over state,
 * counting them in end_win_callback_num. Each animation receives EndCallback. If no model
 * qualifies, EndCallback is called directly so the action still ends.
 */
using UnityEngine;

namespace battle{
	public class BattleActionWin : BattleActionBase {
		private int end_win_callback_num;
		
		public BattleActionWin() {
		}
		
		public override void Init(){
			base.Init();
			OnInitWait();
		}
		
		protected override void OnActionStart() {
			m_entry_end_callback_num = 0;
			ChangePlayer();
		}
		
		protected bool ChangePlayer(){
			BattleModelManage mng = BattleModelManage.Instance;
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
			BattleModelManage.ModelInfo m_info = null;
			
			if( mng == null ){
				return false;
			}
			
			end_win_callback_num = 0;
			//-- プレイヤーオブジェの状態をチェンジ --//
			for( int user_idx=0; user_idx<Const.BATTLE5_USER_MAX; user_idx++ ){
				member_type = (BATTLE5_MEMBER_TYPE)(((int)BATTLE5_MEMBER_TYPE.USER1) + user_idx);
				m_info = mng.GetModelInfo( member_type );
				
				if( m_info == null || m_info.modelControl == null ){
					continue;
				}
				
				m_info.modelControl.SetActive( true );
               // 既に死んでいるものはやらない
               if( !m_info.modelControl.isGameOverState())
               {
                   end_win_callback_num++;
                   m_info.modelControl.playWinAnimation(
                       (bool a) =>
                       {
                           // A false result from the first callback takes that model back out of
                           // the count.
                           if (!a)
                               --end_win_callback_num;
                       },
                       EndCallback);
               }
			}
			
			// A count of zero means no win animation was started, so nothing else would call
			// EndCallback.
			if( end_win_callback_num <= 0 ){
				EndCallback();
			}
			
			return true;
		}
	}
}
