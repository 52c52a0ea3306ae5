/*
 * Shows the first friend who joined the explore and, once per instance, a belt with the friend
 * points earned. Start fills the member view from ResultMgr's result data, makes sure a UI_InOut
 * component exists, then deactivates the object. If data are missing, Start returns before that,
 * leaving m_inout null, so Open and Close do nothing. Open plays the in animation, and its
 * callback runs FpDisp. Close plays the out animation and destroys the object when is_close_del is
 * set.
 */
using UnityEngine;

namespace ui.result {
	/// <summary>
	/// 探索時に一緒に挑んだフレンドを表示するウィンドウ
	/// </summary>
	public class ExploreMemberWindow : INSMonoBehaviour {
		private Member m_member;
		private UI_InOut m_inout;

		private bool		m_is_fp_disp;
		
		private bool		m_is_close_del;
		private bool		m_is_open;

		public bool is_close_del {
			get { return m_is_close_del; }
			set { m_is_close_del = value; }
		}
		public bool is_open {
			get { return m_is_open; }
		}

		void Start () {
			ResultMgr result_mgr = TSingleton<ResultMgr>.instance;

			m_member = GetComponentInChildren<Member>( );

			if( result_mgr.res_data == null ) {
				Debug.Log( "必要なデータが足りません" );
				return;
			}
			
			if (result_mgr.res_data.friend.members == null ||
				m_member == null ||
				result_mgr.res_data.friend.members.Length <= 0)
			{
				Debug.Log("必要なデータが足りません");
				return ;
			}

			m_member.SetData( result_mgr.res_data.friend.members[ 0 ] );

			m_inout = (UI_InOut)gameObject.GetComponent(typeof(UI_InOut));
			if (m_inout == null)
				m_inout = (UI_InOut)gameObject.AddComponent(typeof(UI_InOut));
			
			gameObject.SetActive(false);
		}
		
		public void Open () {
			// is_open turns true as soon as the in animation is requested, not when it ends.
			m_is_open = false;
			
			if (m_inout != null)
			{
				m_is_open = true;
				m_inout.ChangeInOut(UI_InOut.ANIMATION.In,delegate{
					this.onOpen();
				});
			}
		}
		private void onOpen(){
			// m_is_fp_disp stops a later Open from creating a second belt.
			if( !m_is_fp_disp ){
				m_is_fp_disp = true;
				FpDisp();
			}
		}
		
		public void Close () {
			if (m_inout == null)
				return ;
			m_inout.ChangeInOut(UI_InOut.ANIMATION.Out,delegate{
				this.onClose();
			});
		}
		private void onClose(){
			m_is_open = false;
			
			if(is_close_del)
				Destroy(this.gameObject);
		}

		private void FpDisp() {

			int fp = TSingleton<ResultMgr>.instance.res_data != null ? TSingleton<ResultMgr>.instance.res_data.friend.fp : 0;
			// With no result data, or zero or negative points, no belt is shown.
			if(fp <= 0)
				return ;
			
			// 獲得ポイント表示
			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, OnFpDisp, this);
		}
		
		void OnFpDisp(GameObject obj) {
			if( obj == null ) {
				return ;
			}
			
			ui.cmn.CmnBeltWindow windowComponent = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			// A loaded object without CmnBeltWindow is destroyed rather than left on screen.
			if(windowComponent == null)
			{
				Destroy(obj);
				return ;
			}
			
			// 位置調整
			obj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);;
			
			// 文章の設定
			int fp = TSingleton<ResultMgr>.instance.res_data != null ? TSingleton<ResultMgr>.instance.res_data.friend.fp : 0;
			// The point count is read again from ResultMgr when the belt finishes loading.
			string text = string.Format(StrTable.getString( 212, 11, 10 ),fp);
			windowComponent.SetText(text);
			// The belt removes itself when its animation ends.
			windowComponent.attr_DeletedWithAnimationEnd = true;
		}
		
		private void onClickClose()
		{
			Close();
		}
	}
}
