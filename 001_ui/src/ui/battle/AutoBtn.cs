/*
 * Drives the battle's auto-operate button, which shows the current operate mode as a two-digit
 * suffix on its sprites. A click saves the current mode in modeBuf, opens an AutoBtnWindow, forces
 * ALL_MANUAL and hides the button. A mode change from the window is saved to PlayerPrefs and
 * applied at once. Closing the window may restore modeBuf, notify the other battle UI and then
 * show the button again. Start subscribes to the window's callbacks, so it must run before the
 * window raises them.
 */
namespace ui.battle
{
	using global::battle;
	using UnityEngine;

	public class AutoBtn : TMonoBehaviourSingleton<AutoBtn>
	{
		[SerializeField]
		private UISprite m_btn_img;

		[SerializeField]
		private UISprite m_btn_buddy_img;

		[SerializeField]
		private AutoBtnWindow m_auto_btn_window;

		/// <summary>
		/// Records which animation was last started, so inout plays In or Out only when the state
		/// actually changes.
		/// </summary>
		private bool isIn;

		private int modeBuf;

		private static readonly string IN_ANIM_NAME = "Battle_AutoBtn_In_00";

		private static readonly string OUT_ANIM_NAME = "Battle_AutoBtn_Out_00";

		private void Start()
		{
			// Also seeds modeBuf with the starting mode through updateBtnIcon.
			this.updateBtnIcon(TSingleton<BattleMgr>.self.arthur_operate_mode);
			this.m_auto_btn_window.m_on_change_operate_callback += this.onChangeOperateMode;
			this.m_auto_btn_window.m_on_close_callback += this.onCloseAutoWindow;
			this.isIn = false;
		}

		public void inout(bool isIn)
		{
			if (isIn)
			{
				if (!base.GetComponent<Animation>().IsPlaying(AutoBtn.IN_ANIM_NAME) && !this.isIn)
				{
					this.isIn = true;
					base.GetComponent<Animation>().Stop();
					base.GetComponent<Animation>().Play(AutoBtn.IN_ANIM_NAME);
				}
			}
			else if (!base.GetComponent<Animation>().IsPlaying(AutoBtn.OUT_ANIM_NAME) && this.isIn)
			{
				this.isIn = false;
				base.GetComponent<Animation>().Stop();
				base.GetComponent<Animation>().Play(AutoBtn.OUT_ANIM_NAME);
			}
		}

		/// <summary>
		/// Returns the mode saved when the window was opened, or the mode chosen since then.
		/// </summary>
		public ARTHUR_OPERATE_MODE getModeBuf()
		{
			return (ARTHUR_OPERATE_MODE)this.modeBuf;
		}

		public void SetBuddy(bool isBuddy)
		{
			this.m_btn_img.gameObject.SetActive(!isBuddy);
			this.m_btn_buddy_img.gameObject.SetActive(isBuddy);
			this.m_auto_btn_window.SetBuddy(isBuddy);
		}

		public void onClick()
		{
			this.modeBuf = (int)TSingleton<BattleMgr>.self.arthur_operate_mode;
			this.m_auto_btn_window.Open(null);
			TSingleton<BattleMgr>.self.arthur_operate_mode = ARTHUR_OPERATE_MODE.ALL_MANUAL;
			base.gameObject.SetActive(false);
		}

		private void onChangeOperateMode(ARTHUR_OPERATE_MODE operate_mode)
		{
			PlayerPrefs.SetInt(BattleDefs.ARTHUR_OPERATE_MODE_NAME, (int)operate_mode);
			TSingleton<BattleMgr>.self.arthur_operate_mode = operate_mode;
			this.updateBtnIcon(TSingleton<BattleMgr>.self.arthur_operate_mode);
		}

		private void onCloseAutoWindow()
		{
			// Restores the mode and notifies the other UI only when modeBuf equals the stored
			// preference, read with default 1 when none is saved. onChangeOperateMode makes them
			// equal by saving first and then updating modeBuf.
			if (this.modeBuf == PlayerPrefs.GetInt(BattleDefs.ARTHUR_OPERATE_MODE_NAME, 1))
			{
				TSingleton<BattleMgr>.self.arthur_operate_mode = (ARTHUR_OPERATE_MODE)this.modeBuf;
				TSingleton<BattleDirectionMgr>.self.notifyOperateModeChange();
				TMonoBehaviourSingleton<HandSlotSet>.self.notifySelectAuto();
				TMonoBehaviourSingleton<ArthurPanelSet>.self.notifySelectAuto();
				TMonoBehaviourSingleton<EndBtn>.self.update();
			}
			// Shown again whether or not the mode was restored.
			base.gameObject.SetActive(true);
		}

		private void updateBtnIcon(ARTHUR_OPERATE_MODE operate_mode)
		{
			this.modeBuf = (int)operate_mode;
			// Replaces the last two characters of each sprite name with the mode as two digits,
			// e.g. a name ending in "01" with mode 3 ends in "03". Each sprite name needs at least
			// two characters.
			this.m_btn_img.spriteName = string.Format("{0}{1:d2}", this.m_btn_img.spriteName.Substring(0, this.m_btn_img.spriteName.Length - 2), (int)operate_mode);
			this.m_btn_buddy_img.spriteName = string.Format("{0}{1:d2}", this.m_btn_buddy_img.spriteName.Substring(0, this.m_btn_buddy_img.spriteName.Length - 2), (int)operate_mode);
		}
	}
}
