/*
 * Turns a held press on a skill-list card into opening the card info window. Two button-message
 * components are added to this object on first use: one sends pressCard on press, the other
 * releaseCard on release. pressCard switches Update into a polling state that waits for a 0.3
 * second hold. releaseCard, a scroll notification, or the window opening returns it to the idle
 * state, where Update does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui.decksl
{
	public class SkillListCardControl : INSMonoBehaviour
	{
		ui.common.VariableList m_skill_list = null;
		UIButtonMessage m_btn_msg_press = null;
		UIButtonMessage m_btn_msg_release = null;

		enum UPDATE_TYPE
		{
			press = 0,
			none,
		}
		UPDATE_TYPE update_type = UPDATE_TYPE.none;

		/// <summary>
		/// Per-state update handlers; none has no entry, so Update does nothing in that state.
		/// </summary>
		Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();




		public ui.common.VariableList vl
		{
			set
			{
				m_skill_list = value;
			}

		}

		/// <summary>
		/// First access adds the component to this object, so setEnablePress or setEnableRelease is
		/// what actually creates it.
		/// </summary>
		UIButtonMessage btnMsg_press
		{
			get
			{
				if (m_btn_msg_press == null)
				{
					m_btn_msg_press = this.gameObject.AddComponent<UIButtonMessage>();
					if (m_btn_msg_press != null)
					{
						m_btn_msg_press.target = this.gameObject;
						m_btn_msg_press.trigger = UIButtonMessage.Trigger.OnPress;
						m_btn_msg_press.functionName = "pressCard";

					}
				}
				return m_btn_msg_press;
			}
		}

		UIButtonMessage btnMsg_release
		{
			get
			{
				if (m_btn_msg_release == null)
				{
					m_btn_msg_release = this.gameObject.AddComponent<UIButtonMessage>();
					if (m_btn_msg_release != null)
					{
						m_btn_msg_release.target = this.gameObject;
						m_btn_msg_release.trigger = UIButtonMessage.Trigger.OnRelease;
						m_btn_msg_release.functionName = "releaseCard";

					}
				}
				return m_btn_msg_release;
			}
		}



		//-------------------------------------------------
		//!
		//! start
		//!
		//-------------------------------------------------
		void Start()
		{
			this.setEnablePress(true);

			this.updateFunctions.Add(UPDATE_TYPE.press, UpdatePress);

		}


		//-------------------------------------------------
		//!
		//! update
		//!
		//-------------------------------------------------
		void Update()
		{

			if (this.updateFunctions.ContainsKey(this.update_type))
			{
				this.updateFunctions[this.update_type]();
			}

		}


		//-------------------------------------------------
		//!
		//! update function
		//!
		//-------------------------------------------------
		void UpdatePress()
		{
			if (TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
			{
				// While the info window is still closing, this returns and retries on the next
				// frame, because the state stays press.
				if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.isCloseEnd() == false)
				{
					return;
				}

                ui.common.CardImage l_card_img = this.gameObject.GetComponentInChildren<ui.common.CardImage>();
                // Without a card image child there is nothing to show; the state stays press and
                // this check repeats each frame.
                if (l_card_img == null)
                {
                    return;
                }

				global::decksl.DISPLAY l_display = DeckSl.I.Display;
				bool l_info_flg = DeckSl.I.IsPartnerDeckView == false;

				// Once the window has finished closing, the parent list refreshes its items.
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.close_end_cb = delegate
				{
					m_skill_list.updateItems();

				};


				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.set(l_card_img.Info, false, DeckSl.I.SelectedArthurType, DeckSl.I.SelectedJobType);
				// Support displays open the window with the support status layout, and every other
				// display uses none. The two flags passed are false only in the partner deck view.
				switch (l_display)
				{
					default:
						TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.open(
							ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.NONE,
							l_info_flg, l_info_flg, 0,
							ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK,
							ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
						break;
					case global::decksl.DISPLAY.Support:
						TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.I.open(
							ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.NONE,
							l_info_flg, l_info_flg, 0,
							ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK,
							ui.cardinfo.CardInfoStatus.DISP_TYPE.SUPPORT);
						break;

				}
				// Ends the press state so the window opens once per hold.
				this.releaseCard();
			}

		}

		void ChangeUpdate(UPDATE_TYPE type)
		{
			this.update_type = type;
		}

		void pressCard()
		{
			if (m_skill_list != null)
			{
				m_skill_list.onPress();
				this.setEnablePress(false);
				this.setEnableRelease(true);

				ChangeUpdate(UPDATE_TYPE.press);
			}
		}

		void releaseCard()
		{
			if (m_skill_list != null)
			{
				m_skill_list.onRelease();
			}
			this.setEnablePress(true);
			this.setEnableRelease(false);

			ChangeUpdate(UPDATE_TYPE.none);
		}

		void setEnablePress(bool flg)
		{
			if (this.btnMsg_press != null)
			{
				m_btn_msg_press.enabled = flg;
			}
		}

		void setEnableRelease(bool flg)
		{
			if (this.btnMsg_release != null)
			{
				m_btn_msg_release.enabled = flg;
			}
		}

		/// <summary>
		/// Scrolling re-enables both messages and drops any pending hold, so a drag does not open
		/// the window.
		/// </summary>
		public void notifyScroll()
		{
			this.setEnablePress(true);
			this.setEnableRelease(true);

			ChangeUpdate(UPDATE_TYPE.none);

		}

	}

} // namespace
