/*
 * Lock toggle button: shows the lock or unlock sprite for m_mode and, on click, raises
 * onChangeLock with true while in LOCK mode.
 */
using System;
using UnityEngine;

namespace ui.buddyinfo
{
	public class BuddyInfoProtectBtn : INSMonoBehaviour
	{
		public enum MODE
		{
			LOCK,
			UNLOCK
		}

		[SerializeField]
		private	UISprite	m_img;
		private	MODE		m_mode	= MODE.LOCK;

		private	static	readonly	string	LOCK_SPRITE_NAME 	= "SideBtn_Lock_00";
		private	static	readonly	string	UNLOCK_SPRITE_NAME 	= "SideBtn_Lock_01";

		/// <summary>
		/// onClick does not change m_mode; a listener must call setMode to switch the sprite.
		/// </summary>
		public	event	Action<bool>	onChangeLock;

		private	
		void	Awake()
		{
			this.setMode(BuddyInfoProtectBtn.MODE.LOCK);
		}



		public	void	setMode(MODE mode)
		{
			m_mode	= mode;
			switch (m_mode) {
			case MODE.LOCK:		m_img.spriteName	= LOCK_SPRITE_NAME;		break;
			case MODE.UNLOCK:	m_img.spriteName	= UNLOCK_SPRITE_NAME;	break;
			}
		}


		public	void	onClick()
		{
			if (onChangeLock != null) {
				onChangeLock(m_mode == MODE.LOCK);
			}
		}
	}
}
