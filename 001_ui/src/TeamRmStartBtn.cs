/*
 * A two-state room button that starts or cancels a countdown. In START it sends a countdown-start
 * request when BattlesvMgr reports enough room members, and it switches itself to CANCEL only if
 * SetCountDown has set the countdown flag. In CANCEL it sends a cancel request. OnCancel puts the
 * button back to START while the flag is set. A disabled button ignores both clicks and OnCancel.
 */
using UnityEngine;

/// <summary>
/// スタートボタン.
/// </summary>
public class TeamRmStartBtn : UI_InOutObject
{
		public enum TYPE : int
		{
				START,
				CANCEL,
		};
				
    [SerializeField]
    private UISprite m_btn_sprite;
    
    private TYPE m_type = TYPE.START;

		private bool m_countdown = false;

		private bool m_is_disable = false;
		/// <summary>
		/// 非活性
		/// </summary>
		public bool IsDisable
		{
				get { return m_is_disable; }
				set
				{
						m_is_disable = value;
						// Expects a WidgetChildColorChange on the same object; a disabled button
						// tints its children with m_disable_color and an enabled one goes back to
						// white.
						this.GetComponent<WidgetChildColorChange> ().color = (m_is_disable) ? m_disable_color : Color.white;
						
				}
		}
		[SerializeField]
		private Color m_disable_color = Color.gray;

		/// <summary>
		/// カウントダウンセット.
		/// </summary>
		public void SetCountDown(bool b)
		{
				m_countdown = b;
		}

    /// <summary>
    /// キャンセル.
    /// </summary>
    public void OnCancel()
    {
			if( m_is_disable){
				return;
			}
			// With no countdown running, Open is called instead of resetting the type.
			if (m_countdown == true  ){
				//開始状態に
				this.SetType (TeamRmStartBtn.TYPE.START);
			}else{

			Open();
			}
    }
				

	/// <summary>
	/// 開始 or キャンセル に変更
	/// </summary>
		private void SetType(TeamRmStartBtn.TYPE type)
		{
				// Setting the type it already has does nothing, so the sprite name changes only on
				// a real switch.
				if (type == m_type) {
						return;
				}
				m_type = type;
				if (type == TYPE.START) {
						m_btn_sprite.spriteName = "SideBtn_Start_00";
				} else if (type == TYPE.CANCEL) {
						m_btn_sprite.spriteName = "SideBtn_Cancel_00";
				}

		}

    private void OnClick() 
    {

		if( m_is_disable){
			return;
		}
			if (m_type == TYPE.START) {

				if (TSingleton<BattlesvMgr>.getInstance ().IsRoomMemberMinimum ( )) {
						//２人以上ならカウントダウン

						TSingleton<BattlesvMgr>.getInstance ().getBattleRoom ().SendRoomCountdownStartRequest ();
						if (m_countdown) {
								this.SetType (TYPE.CANCEL);
						}
				}
			} else if (m_type == TYPE.CANCEL) {
				//自身でキャンセル
				TSingleton<BattlesvMgr>.getInstance ().getBattleRoom ().SendRoomCountdownCancelRequest ();
			}
    }
}
