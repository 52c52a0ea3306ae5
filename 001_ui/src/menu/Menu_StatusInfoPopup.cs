/*
 * Small status popup that shows when AP and BP next recover, or a full message, plus the
 * experience needed for the next level. While open it follows the last input's horizontal position
 * every frame and closes as soon as there is no input; Menu_Status feeds it data through SetParam,
 * UpdateAP and UpdateBP.
 */
using UnityEngine;

namespace menu
{
	/// <summary>
	/// ステータスインフォポップアップ.
	/// </summary>
	public class Menu_StatusInfoPopup :INSMonoBehaviour
	{
		/// <summary>
		/// ポップアップ.
		/// </summary>
		[SerializeField]
		private UI_InOutObject m_popup;
		/// <summary>
		/// AP.
		/// </summary>
		[SerializeField]
		private UILabel m_ap_label;
		/// <summary>
		/// BP.
		/// </summary>
		[SerializeField]
		private UILabel m_bp_label;
		/// <summary>
		/// 必要経験値.
		/// </summary>
		[SerializeField]
		private UILabel m_exp_label;

		/// <summary>
		/// ベース.
		/// </summary>
		[SerializeField]
		private Transform m_base_trans;

		public UI_InOutObject inout{
			get{ 
				return m_popup;
			}
		}

		/// <summary>
		/// 終端処理.
		/// </summary>
		protected void	Update () {

			if (m_popup.isOpened ) {
				InputMgr input_mgr = TSingleton<InputMgr>.instance;

				if( input_mgr.isNotInput() ){
					m_popup.Close();
					return;
				}

				//ここから位置調整
				Vector3 input_pos = input_mgr.getLastPos();
				
				Vector3 _localpos = transform.localPosition;
				// Places the popup left of the input by the base's x scale, falling back to the
				// input x itself when that would go negative; e.g. input x 100 with scale 300
				// gives -200, so 100 is used.
				float pos_x = input_pos.x - m_base_trans.localScale.x;
				if( pos_x < 0 )
				{
					pos_x = input_pos.x;
				}
				_localpos.x = pos_x;
				transform.localPosition = _localpos;
			}
		}

		/// <summary>
		/// パラメータ反映.
		/// </summary>
		/// <param name="_user_info">ユーザ情報.</param>
		public void SetParam(proto.UserInfo _user_info){
			// The popup is shown while its labels are written and hidden again afterwards unless
			// it is currently open, so a closed popup stays hidden after the refresh.
			m_popup.Show();

			//必要経験値
			m_exp_label.text = StrTable.convTag( string.Format( StrTable.getString(StrTable.MAIN_ID.MENU ,100 , 0), _user_info.next_lv_exp) );
			
			//AP更新
			SetAP();
			
			//時計更新
			SetBP();


			if(!m_popup.isOpened) {
				m_popup.Hide();
			}
		}

		public void UpdateAP(){
			m_popup.Show();
			
			//AP更新
			SetAP();
			
			if(!m_popup.isOpened) {
				m_popup.Hide();
			}
		}
		
		public void UpdateBP(){
			m_popup.Show();
			
			//時計更新
			SetBP();
			
			if(!m_popup.isOpened) {
				m_popup.Hide();
			}
		}
		
		/// <summary>
		/// AP設定.
		/// </summary>
		private void SetAP() {
			APTimer _ap_timer = ServiceLocator<APTimer>.instance;
			if(_ap_timer != null){
				// At full AP a fixed string is shown; otherwise the next recovery time's month,
				// day, hour, minute and second fill a format string.
				if(_ap_timer.now == _ap_timer.max) {
					m_ap_label.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.MENU ,100 , 10));
				} else {
					m_ap_label.text = StrTable.convTag( string.Format(
											StrTable.getString(StrTable.MAIN_ID.MENU ,100 , 11),
											_ap_timer.next_time.Month,
											_ap_timer.next_time.Day,
											_ap_timer.next_time.Hour,
											_ap_timer.next_time.Minute,
											_ap_timer.next_time.Second));
				}
			}
		}
		/// <summary>
		/// BP設定.
		/// </summary>
		private void SetBP() {
			BPTimer _bp_timer = ServiceLocator<BPTimer>.instance;
			if(_bp_timer != null){
				// The test is the reverse of the AP one: any BP not below the maximum, including
				// an over-maximum value, shows the full string.
				if(_bp_timer.now < _bp_timer.max) {
					m_bp_label.text = StrTable.convTag( string.Format(
											StrTable.getString(StrTable.MAIN_ID.MENU ,100 , 11),
											_bp_timer.next_time.Month,
											_bp_timer.next_time.Day,
											_bp_timer.next_time.Hour,
											_bp_timer.next_time.Minute,
											_bp_timer.next_time.Second));
				} else {
					m_bp_label.text = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.MENU ,100 , 10));
				}
			}	
		}
	}
}
