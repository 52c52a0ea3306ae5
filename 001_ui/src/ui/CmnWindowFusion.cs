/*
 * Shows a two-choice dialog whose labels come from a string table group picked by the mode, and
 * locks either button when the game's unlock bit masks say so. The caller sets mode, isXlca and
 * the two callbacks before the window opens. DoOpen then fills every label and may call
 * SetExpBtnActive or SetEvoBtnActive with false. The click handlers read the same active flags
 * those setters write, so a disabled button ignores clicks while still being shown. DoOpen only
 * ever disables; a reused instance needs an explicit SetExpBtnActive(true) or
 * SetEvoBtnActive(true) to re-enable.
 */
using UnityEngine;

namespace ui
{
    namespace cmn
    {
        public class CmnWindowFusion : CmnWindowBase
        {
            //--------------------------------------------------
            // inspector
            //--------------------------------------------------
            [SerializeField]
            private UILabel      m_title_lbl        = null;
            [SerializeField]
            private UILabel      m_exp_message_lbl  = null;
            [SerializeField]
            private UILabel      m_exp_btn_lbl      = null;
            [SerializeField]
            private UILabel      m_warning_exp_lbl  = null;
            [SerializeField]
            private WidgetChildColorChange      m_exp_btn_color  = null;
            [SerializeField]
            private UILabel      m_evo_message_lbl  = null;
            [SerializeField]
            private UILabel      m_evo_btn_lbl      = null;
            [SerializeField]
            private UILabel      m_warning_evo_lbl  = null;
            [SerializeField]
            private WidgetChildColorChange      m_evo_btn_color  = null;
            //--------------------------------------------------
            // data
            //--------------------------------------------------
            public enum MODE
            {
                /// <summary>
                /// DoOpen maps each value to a string table group: CARD to 20, SPHERE to 140, BUDDY
                /// to 160.
                /// </summary>
                CARD,
                SPHERE,
                BUDDY
            }

            private MODE    m_mode;
            /// <summary>
            /// When true, DoOpen takes the evo message from index 9 of the group instead of index
            /// 3; the evo button text stays at index 4.
            /// </summary>
            private bool    m_is_xlca;

            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            public System.Action        exp_btn_func = null;
            /// <summary>
            /// Each callback runs only while its button's active flag is true; a null callback
            /// makes the click a no-op.
            /// </summary>
            public System.Action        evo_btn_func = null;
            //--------------------------------------------------		
			// property
			//--------------------------------------------------
			public MODE mode {
				get { return m_mode; }
				set { m_mode = value; }
			}

			public bool isXlca {
				get { return m_is_xlca; }
				set { m_is_xlca = value; }
			}

	        //--------------------------------------------------
            // data
            //--------------------------------------------------
            Color enable_color = Color.white;
            Color disable_color = Color.gray;

            /// <summary>
            /// Written only by the two setters and read by the click handlers; both start true, so
            /// the buttons work until something disables them.
            /// </summary>
            private bool    exp_btn_active = true;
            private bool    evo_btn_active = true;
            //--------------------------------------------------
            // public
            //--------------------------------------------------
            public void SetExpBtnActive(bool is_active)
            {
                // The grey tint and the visible warning label go together: the warning shows
                // exactly when the button is inactive.
                m_exp_btn_color.color = is_active ? enable_color : disable_color;
                m_warning_exp_lbl.gameObject.SetActive((is_active) ? false : true);
                exp_btn_active = is_active;
            }

            public void SetEvoBtnActive(bool is_active)
            {
                m_evo_btn_color.color = is_active ? enable_color : disable_color;
                m_warning_evo_lbl.gameObject.SetActive((is_active) ? false : true);
                evo_btn_active = is_active;
            }

            //--------------------------------------------------
            // override
            //--------------------------------------------------
            protected override void DoOpen()
			{
				// 20 is the CARD group and the fallback for any other value; for example, mode
				// SPHERE sets 140, so the title below reads entry (140, 0).
				int type = 20;
				switch (m_mode)
				{
				case MODE.SPHERE:
					type = 140;
					break;
				case MODE.BUDDY:
					type = 160;
					break;
				}
				m_title_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 0);
				m_exp_message_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 1);
				m_exp_btn_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 2);
				
				m_evo_message_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, type, m_is_xlca ? 9 : 3);
				m_evo_btn_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 4);

                //level
				if( m_mode == MODE.SPHERE && ((TSingleton<GameMgr>.instance.featureFlags & 128L) != 0))
				{
					// Reached in SPHERE mode with bit 128L of featureFlags set: either of two
					// unlock bits keeps the exp button usable, while every other case, in the else
					// branch below, checks only the 65536 bit.
					if((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 32768) != 0 || (TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 65536) != 0)
					{
						m_warning_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 5);
					}
					else
					{
						// The locked warning always comes from group 20, index 7, whatever the
						// mode; the unlocked warning uses the mode's own group at index 5.
						m_warning_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 20, 7);
						SetExpBtnActive(false);
					}
				}
				else
				{
					if((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 65536) != 0)
					{
						m_warning_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 5);
					}
					else
					{
						m_warning_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 20, 7);
						SetExpBtnActive(false);
					}
				}

				//limitcount
				if((TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag & 131072) != 0)
				{
					// The evo button depends on a single unlock bit for all modes: locked text is
					// group 20, index 8, and unlocked text is the mode group at index 6.
					m_warning_evo_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, type, 6);
				}
				else
				{
					m_warning_evo_lbl.text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 20, 8);
					SetEvoBtnActive(false);
				}
			}
	        //--------------------------------------------------
            // callback
            //--------------------------------------------------
            void OnCloseBtn()
            {
                // Closing does not touch the exp or evo callbacks; it goes through the base
                // window's back handling.
                NotifyBack();
            }

            void OnClickExpBtn()
            {
                if(!exp_btn_active)
                {
                    return;
                }
                if(exp_btn_func != null)
                {
                    exp_btn_func();
                }
            }

            void OnClickEvoBtn()
            {
                if(!evo_btn_active)
                {
                    return;
                }
                if(evo_btn_func != null)
                {
                    evo_btn_func();
                }
            }
        }
    }
}
