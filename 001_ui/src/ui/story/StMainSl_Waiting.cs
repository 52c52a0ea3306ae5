/*
 * Shows a navigator image with a story-wait comment. The object hides itself on wake. initialize
 * makes sure NaviDataContainer exists and is initialised, and then OnOpen plays the In animation
 * and fills the image and comment for the user's navi_type.
 */
using UnityEngine;
using ui.common;

namespace ui.story
{
	public class StMainSl_Waiting : TMonoBehaviourSingleton<StMainSl_Waiting>
	{
		/* ============
		 * SerializeFiled
		 */
		[SerializeField] private NaviImage m_navi_img;
		[SerializeField] private UILabel m_comment_lbl;


		/* =======
		 * Awake
		 */
		protected override void Awake()
		{
			base.Awake();
			
			gameObject.SetActive(false);
		}


		/* =====
		 * public
		 */
		public bool initialize()
		{
			// Returns true at once, even when opening waits for the container's asynchronous
			// initialisation or fails in it. On failure only an error is logged and OnOpen never
			// runs.
			if( TSingleton<NaviDataContainer>.instanceNoCreate == null ||
				!TSingleton<NaviDataContainer>.Instance.initialized )
			{
				TSingleton<NaviDataContainer>.Instance.initialize( (bool is_success)=>{
					if( !is_success ) {
						Dbg.LogError( "NaviDataContainer初期化失敗。StMainSl_Waitingを開くことが出来ません。" );
						return;
					}

					OnOpen();
				});
			}
			else {
				OnOpen();
			}

			return true;
		}


		/* _____／ ＯＮ＿ＯＰＥＮ ＼＿____________________________________________
		*/
		private void OnOpen()
		{
			TMonoBehaviourSingleton<StMainSl_Waiting>.Instance.GetComponent<UI_InOut>().ChangeInOut(UI_InOut.ANIMATION.In,null);

			int navi_id = TSingleton<GameMgr>.Instance.User.navi_type;

			//ナビ取得
			m_navi_img.initialize(80);
			m_navi_img.setDataFromID( navi_id );

			//コメントセット
			m_comment_lbl.text = string.Empty;
			// The comment stays empty when no navigator data was found for the id.
			if( m_navi_img.data != null ) {
				m_comment_lbl.text = StrTable.convTag( m_navi_img.data.GetCommentText( NaviCommentCsvData.COMMENT_TYPE.STORY_WAIT ) );
			}
		}
	}
}
