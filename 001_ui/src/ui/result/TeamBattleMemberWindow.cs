/*
 * A team battle result window listing teammates, with a bulk follow-request button. Update runs a
 * one-way step machine. Wait polls for child Member components. Init runs once: it copies
 * ResultMgr's friend members onto them by position, sets up UI_InOut, subscribes to FriendMgr's
 * window-close event and hides itself. Run handles a deferred open and forces a close once every
 * followable member has been sent a request. Open may be called before Run is reached; the request
 * is then stored in m_is_open_req. Closing plays the Out animation and destroys the object only
 * when isCloseDelete is set.
 */
using UnityEngine;

namespace ui.result
{
	public class TeamBattleMemberWindow : INSMonoBehaviour
	{
		//------------------------------------------------------------------------------
		// enum.
		//--------------------------------------------------------------------------
		protected enum Step
		{
			Wait, // 待機.
			Init, // データ初期化.
			Run,  // 実行.
		}


		//------------------------------------------------------------------------------
		// serialize variables.
		//--------------------------------------------------------------------------
		[SerializeField] private GameObject m_post_btn;


		//------------------------------------------------------------------------------
		// private variables.
		//--------------------------------------------------------------------------
		private Member[]	 m_member;
		private UI_InOut     m_inout;
		/// <summary>
		/// The step only ever moves Wait to Init to Run, and never goes back.
		/// </summary>
		private Step         m_step = Step.Wait;
		/// <summary>
		/// Ensures the friend-point belt is shown only on the first completed open.
		/// </summary>
		private bool		 m_is_fp_disp		= false;
		private bool         m_is_close_del     = false;
		private bool		 m_is_open			= false;
		private bool		 m_is_open_req	    = false;
		private bool         m_is_init          = false;
		/// <summary>
		/// Set once all requests are sent or the bulk button is used. It stops Run's counting and
		/// makes onCloseFriendWindow close the window.
		/// </summary>
		private bool         m_is_close_forc    = false;
		/// <summary>
		/// Stays true unless Init finds a member whose state is not MYSELF, so it is also true when
		/// Init failed.
		/// </summary>
		private bool         m_is_all_self      = true;



		//------------------------------------------------------------------------------
		// accesser.
		//--------------------------------------------------------------------------
		public bool isCloseDelete
		{ 
			get { return m_is_close_del; } 
			set { m_is_close_del = value; } 
		}
		public bool isOpen
		{
			get { return m_is_open; }
		}
		public bool isAllSelf
		{
			get { return m_is_all_self; }
		}

		//------------------------------------------------------------------------------
		// private methods.
		//--------------------------------------------------------------------------
		void Wait()
		{
			// Searched every frame until at least one Member child exists.
			m_member = GetComponentsInChildren<Member>();

			if(m_member != null && 0 < m_member.Length)
			{
				m_step = Step.Init;
			}	
		}
		void Init()
		{
			// The step is set to Run before the data checks, so Init runs only once even if it
			// fails. On failure m_inout stays null and m_is_init stays false.
			m_step = Step.Run;

			var resultMgr = TSingleton<ResultMgr>.Instance;

			// The counts must match because the data is mapped onto the Member components by
			// position.
			if( resultMgr.res_data != null
			 && resultMgr.res_data.friend.members != null 
			 && resultMgr.res_data.friend.members.Length == m_member.Length)
			{
				bool is_try_set_follow_add = false;
				for(int i =0; i < m_member.Length; i++)
				{
					m_member[i].SetData(resultMgr.res_data.friend.members[i]);
					// The bulk button stays enabled only when at least one member is in the OTHER
					// state.
					if(resultMgr.res_data.friend.members[i].state == (int)FRIEND_STATE.OTHER)
					{
						is_try_set_follow_add = true;
					}

					if(resultMgr.res_data.friend.members[i].state != (int)FRIEND_STATE.MYSELF)
					{
						m_is_all_self = false;
					}
				}

				if(!is_try_set_follow_add)
				{
					InvalidFollowAddRequestBtn();
				}
				
				// 表示制御関連.
				m_inout = (UI_InOut)gameObject.GetComponent(typeof(UI_InOut));
				if (m_inout == null)
				{
					m_inout = (UI_InOut)gameObject.AddComponent(typeof(UI_InOut));
				}

				// フレンドウィンドウイベント設定.
				ServiceLocator<FriendMgr>.Instance.onCloseWindowFunc += this.onCloseFriendWindow;

				// 初期状態は非表示.
				gameObject.SetActive(false);

				// 初期化完了.
				m_is_init = true;
			}
			else
			{
				Debug.Log("必要なデータが足りません");
				InvalidFollowAddRequestBtn();
			}
		}

		void Run()
		{
			// An Open made before the Run step is carried out here.
			if (m_is_open_req) runOpen();
			if (m_is_open && !m_is_close_forc)
			{
				// Only OTHER and FOLLOWER members count. For example, with two OTHER members that
				// both have SendFlg set and one FRIEND, total and success are both 2, and a close
				// is forced if FriendMgr allows it.
				int total = 0;
				int success = 0;
				foreach(Member mem in m_member)
				{
					if(mem.UserInfo != null)
					{
						switch((FRIEND_STATE)mem.UserInfo.state)
						{
						case FRIEND_STATE.OTHER:
						case FRIEND_STATE.FOLLOWER:
							{
								++total;
								if(mem.SendFlg)
								{
									++success;
								}
							}break;
						case FRIEND_STATE.REQUEST_SEND:
						case FRIEND_STATE.REQUEST_RECEIVE:
						case FRIEND_STATE.FRIEND:
						case FRIEND_STATE.FOLLOW:
							break;
						}
					}
				}
				// Requiring 0 < total stops a forced close when no member could be followed.
				if(0<total && total == success)
				{
					//ウインドウを消せる状態かどうか
					if(ServiceLocator<FriendMgr>.Instance.DeleteCheck())
					{
						m_is_close_forc = true;
						InvalidFollowAddRequestBtn();
					}
				}
			}
		}
				
		void Update()
		{
			switch (m_step)
			{
			case Step.Wait: Wait();break;
			case Step.Init: Init();break;
			case Step.Run:  Run();break;
			}

			return;
		}
		
		protected override void OnDestroy()
		{
			// The handler was subscribed only in a successful Init. instanceNoCreate keeps
			// teardown from creating a FriendMgr.
			if(m_is_init && ServiceLocator<FriendMgr>.instanceNoCreate != null)
			{
				ServiceLocator<FriendMgr>.instanceNoCreate.onCloseWindowFunc -= this.onCloseFriendWindow;
			}

			base.OnDestroy();
		}

		//------------------------------------------------------------------------------
		// public methods.
		//--------------------------------------------------------------------------

		// 開く.
		public void Open()
		{
			// m_is_open stays false until runOpen actually starts the In animation.
			m_is_open = false;

			if(m_step == Step.Run)
			{
				runOpen();
			}
			else
			{ 
				m_is_open_req = true;
			}
		}

		void runOpen()
		{
			m_is_open_req = false;
			// After a failed Init, m_inout is null: the request is cleared but nothing opens, and
			// m_is_open remains false.
			if(m_inout != null)
			{ 
				m_is_open = true;
				m_inout.ChangeInOut(UI_InOut.ANIMATION.In, this.onOpen);
			}
		}
		void onOpen()
		{
			if(!m_is_fp_disp)
			{
				m_is_fp_disp = true;
				FpDisp();
			}
		}
		// 閉じる.
		public void Close()
		{
			// m_inout is null when Init failed, so the close is then completed without animation.
			if (m_inout == null)
			{
				onClose();
				return;
			}
			m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, this.onClose);
		}
		void onClose()
		{
			// Reset only after the Out animation's callback.
			m_is_open = false;

			// panel.csでの削除を許可していたら
			if (isCloseDelete)
			{
				GameObject.Destroy(this.gameObject);
			}
		}
		
		void FpDisp()
		{
			// 1Pだけ表示
			int fp = TSingleton<ResultMgr>.Instance.res_data != null?  TSingleton<ResultMgr>.Instance.res_data.friend.fp : 0;
			// No belt is created when there is no result data or the friend points are zero or
			// below.
			if(fp<=0)
				return;

			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C ,Global.LAYER.N
				, new System.Action<GameObject>(this.OnFpDisp)
				, this
				);
		}
		
		void OnFpDisp(GameObject obj)
		{
			if(obj == null)
				return;
			// A loaded object without CmnBeltWindow is destroyed rather than left in the scene.
			ui.cmn.CmnBeltWindow belt = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			if(belt == null)
			{
				GameObject.Destroy(obj);
				return;
			}
			
			obj.transform.localPosition = new Vector3(0, 0, -1);

			// The points are read again here because the belt arrives asynchronously.
			int fp = TSingleton<ResultMgr>.Instance.res_data != null?  TSingleton<ResultMgr>.Instance.res_data.friend.fp : 0;
		
			string str = string.Format( StrTable.getString(212, 10, 10)
			                           ,fp
			                           );
			belt.SetText( str );
			// The belt removes itself when its animation ends.
			belt.attr_DeletedWithAnimationEnd = true;

		}

		void FollowAddRequest()
		{
			if(m_member != null && 0 < m_member.Length)
			{
				// The array size comes from Const.FRIEND_REQUEST_TOGETHER_MAX, and j advances once
				// per member with UserInfo. Members already sent are written as 0, and unused
				// slots stay 0. For example, with A sent and B not sent, the array is [0,
				// B.userid, 0, …].
				int[] user_ids = new int[Const.FRIEND_REQUEST_TOGETHER_MAX];
				for(int i=0, j=0; i < m_member.Length; ++i)
				{
					if(m_member[i].UserInfo != null)
					{
						user_ids[j++] = m_member[i].SendFlg ? 0 : m_member[i].UserInfo.userid;
					}
				}

				// Set before sending so that Run stops counting. The callback then refreshes every
				// member's request status.
				m_is_close_forc = true;

				ServiceLocator<FriendMgr>.Instance.FollowAddSend(user_ids, ()=>
					{
						foreach(var mem in m_member)
						{
							mem.SetFollowAddRequestStatus();
						}
					});
			}

			// The button is greyed out even when there were no members to send to.
			InvalidFollowAddRequestBtn();
		}


		void InvalidFollowAddRequestBtn()
		{
			// Tints the button grey over 0.1 s and disables only the parent's BoxCollider, which
			// is the bulk-send hit area.
			float gray = 0.45882353f;
			TweenColor.Begin(m_post_btn, 0.1f
			                 ,new Color(gray, gray, gray, 1f)
			                 );
			var post_collider = m_post_btn.transform.parent.GetComponent<BoxCollider>();
			if(post_collider != null)
			{
				post_collider.enabled = false; // 送る一括の判定だけ消す
			}
		}

		//------------------------------------------------------------------------------
		// callbacks to edit.
		//--------------------------------------------------------------------------
		// 閉じるボタン押下時のコールバック.
		void onClickClose()
		{
			Close();
		}
		void onClickBulkPost()
		{
			FollowAddRequest();
		}

		void onCloseFriendWindow()
		{
			// Re-counts right away when a friend window closes, then closes this window if a close
			// was forced.
			Run();
			if(m_is_close_forc)
			{
				Close();
			}
		}
	}
}
