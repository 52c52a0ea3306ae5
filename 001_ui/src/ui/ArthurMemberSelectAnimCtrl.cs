/*
 * Shows a select or a decide icon beside a member panel, but only in team battles: initialize
 * stores whether the battle mode is TEAMBATTLE in m_enabled, sets the select icon on and hides the
 * object. While m_enabled is false, setVisible keeps the object inactive and setSelect keeps both
 * icons off whatever is passed; otherwise setSelect(true) shows the select icon and
 * setSelect(false) the decide icon.
 */
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		public class ArthurMemberSelectAnimCtrl : INSMonoBehaviour
		{
			[SerializeField] private UISprite m_select_icon = null;
			[SerializeField] private UISprite m_decide_icon = null;

			private bool m_enabled;

			public bool initialize() {
				m_enabled = false;
				if(TSingleton<BattleMgr>.instance != null) {
					m_enabled = TSingleton<BattleMgr>.instance.battleMode == BATTLE5_MODE.TEAMBATTLE;
				}

				if(m_enabled) {
					m_select_icon.enabled = true;
					m_decide_icon.enabled = false;
				} else {
					m_select_icon.enabled = false;
					m_decide_icon.enabled = false;
				}

				setVisible( false );

				return true;
			}

			public void setVisible( bool is_enable )
			{
				if(m_enabled) {
					this.gameObject.SetActive( is_enable );
				} else {
					this.gameObject.SetActive( false );
				}
			}

			public void setSelect( bool is_select )
			{
				if(m_enabled) {
					m_select_icon.enabled = is_select;
					m_decide_icon.enabled = !is_select;
				} else {
					m_select_icon.enabled = false;
					m_decide_icon.enabled = false;
				}
			}
		}
	}
}
