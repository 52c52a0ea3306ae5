using UnityEngine;

namespace ui.sphrinfo
{
	/// <summary>
	/// SphereInfo メモリーのページで右上に出てる
	/// レモンケーキが入ったプレゼントボックスで設定してあるLOCK判定を変更できるもの
	/// </summary>
	public class SphrInfoProtectBtn : INSMonoBehaviour
	{
		/// <summary>
		/// レモンケーキが入れられることを防止できるフラグが立っている場合のSipriteName
		/// </summary>
		static readonly string LOCK_SPRITE_NAME = "SideBtn_Lock_00";
		/// <summary>
		/// レモンケーキが入れられることを防止できるフラグが立っていない場合のSipriteName
		/// </summary>
		static readonly string UNLOCK_SPRITE_NAME = "SideBtn_Lock_01";

		[SerializeField] private UISprite m_img;//! ボタン演出のSprite部分
		public event System.Action<bool> onChangeLock;//! 入れられることを防止しますか?を切り替えた時のノーティファイアを教えてくれるイベント
		/// <summary>
		/// このボタンの現在の状態
		/// </summary>
		private MODE m_mode;

		/// <summary>
		/// このボタンの状態
		/// </summary>
		public enum MODE
		{
			LOCK,	//! 保護するモード
			UNLOCK	//! 保護解除するモード
		}

		// @breif 初期化
		private void Awake()
		{
			// Every button starts in LOCK until the owner calls setMode with the stored state.
			setMode(MODE.LOCK);
		}

		/// <summary>
		/// このボタンの保護OFF/ONフラグを切り替えるメソッド
		/// SphrInfoWindowからこの状態の保存のために呼び出されます
		/// </summary>
		/// <param name="mode"></param>
		public void setMode(MODE mode)
		{
			m_mode = mode;

			switch(m_mode)
			{
				case MODE.LOCK:		m_img.spriteName = LOCK_SPRITE_NAME;	break;
				case MODE.UNLOCK:	m_img.spriteName = UNLOCK_SPRITE_NAME;	break;
			}
		}

		/// <summary>
		/// このボタンがタッチされた時に自動的に呼び出されるメソッド
		/// </summary>
		public void onClick()
		{
			if(onChangeLock != null)
			{
				// Reports m_mode == LOCK, the current state and not the new one, so a listener
				// gets true while the button still shows LOCK. The button never changes its own
				// sprite; the owner must call setMode to show the new state.
				onChangeLock( m_mode==MODE.LOCK );
			}
		}
	}
}
