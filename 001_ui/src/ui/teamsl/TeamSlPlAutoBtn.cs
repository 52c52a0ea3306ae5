/*
 * A button showing the current arthur operate mode; the last two digits of its sprite name are the
 * mode's number. The mode is loaded from PlayerPrefs in Awake, with 1 as the default, and saved by
 * setArthurOperateMode. Clicks only raise m_on_click_callback. When setMode has set PVP, Open
 * hides the button instead of opening it.
 */
using UnityEngine;
using battle;

namespace ui.teamsl{
	/// <summary>
	/// オートボタン.
	/// </summary>
	public class TeamSlPlAutoBtn : UI_InOutObject
	{
		[SerializeField]
		private UISprite m_btn_img;
		private TeamSlPl.MODE mode;//モード種別(PVP or Area or Infinity)

		private ARTHUR_OPERATE_MODE m_operate_mode = ARTHUR_OPERATE_MODE.ONE_MANUAL;
		public ARTHUR_OPERATE_MODE operate_mode {
			get{
				return this.m_operate_mode;	
			}
			// Every assignment refreshes the sprite, including the one in Awake.
			private set {
				this.m_operate_mode = value;
				this.update ();
			}
		}

		protected override void Awake ()
		{
			base.Awake ();

			this.operate_mode = (ARTHUR_OPERATE_MODE)PlayerPrefs.GetInt (BattleDefs.ARTHUR_OPERATE_MODE_NAME, 1);
		}

		/// <summary>
		/// 操作モードを設定する
		/// </summary>
		/// <param name="mode">Operate mode.</param>
		public void setArthurOperateMode(ARTHUR_OPERATE_MODE mode){
			this.operate_mode = mode;
			PlayerPrefs.SetInt (BattleDefs.ARTHUR_OPERATE_MODE_NAME, (int)this.operate_mode);
		}

		/// <summary>
		/// クリックコールバック
		/// </summary>
		public event System.Action m_on_click_callback;
		public void onClick()
		{
			if (m_on_click_callback != null) m_on_click_callback();
		}

		public void setMode(TeamSlPl.MODE _Mode){
			this.mode = _Mode;
		}

		public override void Open (System.Action a = null)
		{
			// setMode must be called before Open for this check to see PVP.
			if (this.mode == TeamSlPl.MODE.PVP) {
				this.Hide();
				return;
			}
			base.Open (a);
		}


		/// <summary>
		/// 更新
		/// </summary>
		private void update()
		{
            // A mode with value 2 turns 'Btn_01' into 'Btn_02'.
            this.m_btn_img.spriteName = string.Format ("{0}{1:d2}", this.m_btn_img.spriteName.Substring(0, this.m_btn_img.spriteName.Length-2), (int)this.m_operate_mode);
		}
	}
}
