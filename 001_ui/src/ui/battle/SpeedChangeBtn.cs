/*
 * A singleton battle speed button. onClick steps BattleMgr.self.battleSpeedMode through four
 * values in a loop. onChangeSpeedMode applies the game speed to Time.timeScale and renames both
 * sprites, replacing their last two characters with the mode number. Both it and inout do nothing
 * while the tutorial flag has its 4 bit set.
 */
using UnityEngine;
using ui;
using battle;

namespace ui.battle {
	public class SpeedChangeBtn : TMonoBehaviourSingleton<SpeedChangeBtn> {
		private static readonly string IN_ANIM_NAME = "Battle_CpBar_In_00";
		private static readonly string OUT_ANIM_NAME = "Battle_CpBar_Out_00";
		
		[SerializeField] private UISprite	m_button_sprite;				//	通常時ボタンの画像
		[SerializeField] private UISprite m_button_buddy_sprite;			//	相棒時ボタンの画像
		
		private bool					m_UIIn		= false;				//	UIインかどうか
		private string					m_sprite_name		= string.Empty;
		private string					m_sprite_name_buddy	= string.Empty;

		// 初期化
		protected void Start()
		{
			// Keeps all but the last two characters of each sprite name as a prefix, so each name
			// must be at least two characters long.
			m_sprite_name 		= m_button_sprite.spriteName.Substring( 0, m_button_sprite.spriteName.Length - 2 );				//	数字切り落とし
			m_sprite_name_buddy = m_button_buddy_sprite.spriteName.Substring( 0, m_button_buddy_sprite.spriteName.Length - 2 );			//	数字切り落とし
			
			m_UIIn = false;
		}

		public void inout( bool b) {
			if( ( TSingleton<tutorial.TutorialMgr>.Instance.flag & 4L ) != 0)
			{
				return;
			}
			
			if( b) {
				// m_UIIn keeps in and out alternating: a second in call before an out is ignored
				// even after the clip has ended.
				if (!GetComponent<Animation>().IsPlaying(IN_ANIM_NAME) && m_UIIn == false)
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play( IN_ANIM_NAME);
					m_UIIn = true;
				}
			}
			else {
				if (!GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME) && m_UIIn == true)
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play(OUT_ANIM_NAME);
					m_UIIn = false;
				}
			}
		}

		public void SetBuddy( bool isBuddy )
		{
			m_button_sprite.gameObject.SetActive( !isBuddy );
			m_button_buddy_sprite.gameObject.SetActive( isBuddy );
		}
		
		//	コールバック
		public void onChangeSpeedMode() {
			if( ( TSingleton<tutorial.TutorialMgr>.Instance.flag & 4L ) != 0)
			{
				return;
			}

			var battle_speed_mode		= BattleMgr.self.battleSpeedMode;
			var battle_speed			= BattleDefs.getBattleGameSpeed();
			// Stores speed minus one; for example, a speed of 2.0 stores 1.0.
			App.Instance.battle_timescale_game = battle_speed - 1.0f;							//	-1 大事
			Time.timeScale = battle_speed;

			//	かわる名前は後ろの二桁
			m_button_sprite.spriteName 			= m_sprite_name + string.Format( "{0:d2}" , (int)battle_speed_mode );
			m_button_buddy_sprite.spriteName	= m_sprite_name_buddy + string.Format( "{0:d2}" , (int)battle_speed_mode );
		}
		
		public void onClick() {
			// Only the mode changes here; timescale and sprites are updated by onChangeSpeedMode.
			switch( BattleMgr.self.battleSpeedMode )
			{
				case BATTLE_SPEED_MODE.SPEED_DEFAULT :
					BattleMgr.self.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_UP1;
				break;
				
				case BATTLE_SPEED_MODE.SPEED_UP1 :
					BattleMgr.self.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_UP2;
				break;
				
				case BATTLE_SPEED_MODE.SPEED_UP2 :
					BattleMgr.self.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_UP3;
				break;
				
				case BATTLE_SPEED_MODE.SPEED_UP3 :
					BattleMgr.self.battleSpeedMode = BATTLE_SPEED_MODE.SPEED_DEFAULT;
				break;		
			}
		}
	}
}
