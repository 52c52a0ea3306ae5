/*
 * A window with three operate-mode buttons, each reporting its mode through
 * m_on_change_operate_callback; the window does not store the mode itself. While it is open, any
 * input release closes it, and Close raises m_on_close_callback after the base close.
 */
using UnityEngine;
using battle;

namespace ui.teamsl{
	/// <summary>
	/// オートウィンドウ.
	/// </summary>
	public class TeamSlPlAutoBtnWindow : UI_InOutObject
	{


		/// <summary>
		/// 操作モードが変更されたコールバック
		/// </summary>
		public event System.Action<ARTHUR_OPERATE_MODE> m_on_change_operate_callback;
		

		/// <summary>
		/// ウィンドウが閉じられたコールバック
		/// </summary>
		public event System.Action m_on_close_callback;


		protected virtual void Update ()
		{
			// Any release reported by InputMgr closes the window while it is open.
			if (TSingleton<InputMgr>.getInstance ().isRelease () && this.isOpen) {
				this.Close ();
			}
		}

		public override void Close (System.Action a = null)
		{
			base.Close (a);
			if (m_on_close_callback != null) m_on_close_callback();
		}


		private void onManualBtn()
		{
			// The manual button reports ALL_MANUAL, the NPC-auto button ONE_MANUAL and the
			// all-auto button ALL_AUTO.
			if (m_on_change_operate_callback != null) m_on_change_operate_callback ( ARTHUR_OPERATE_MODE.ALL_MANUAL );
		}

		private void onNPCAutoBtn()
		{
			if (m_on_change_operate_callback != null) m_on_change_operate_callback ( ARTHUR_OPERATE_MODE.ONE_MANUAL );
		}

		private void onAllAutoBtn()
		{
			if (m_on_change_operate_callback != null) m_on_change_operate_callback ( ARTHUR_OPERATE_MODE.ALL_AUTO );
		}
	}
}
