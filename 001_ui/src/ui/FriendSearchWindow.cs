/*
 * Window where the player enters an invite id to search for a friend. DoInitialize starts an
 * asynchronous load of the result window, creates PvPRankContainer if none exists, shows the
 * player's own invite id and hides itself. SendSearch checks the input length and sends the search
 * through FriendMgr. On a successful reply with at least one user, the window closes and passes
 * the first user to the result window. If the result window is still loading, the user is held
 * until OnCreate2DWindow.
 */
using UnityEngine;
using ui.common;
using ui.cmn;
using proto;
using static Global;
using scene;

namespace ui
{
	namespace friend
	{
		public class FriendSearchWindow : ui.cmn.CmnWindowBase
		{
			[SerializeField] private UILabel m_player_id = null;
			[SerializeField] private UILabel m_default_msg = null;
			[SerializeField] private UIInput m_input = null;

			private FriendSearchResultWindow m_result_window = null;
			private global::proto.FriendUserInfo m_search_user = null;
			private bool m_rank_container_created = false;

			protected override void DoDestroy ()
			{
				if (m_result_window != null)
				{
					GameObject.Destroy (m_result_window.gameObject);
					m_result_window = null;
				}

                if ( m_rank_container_created && TSingleton<PvPRankContainer>.Instance != null)
                {
                    // Released on destroy only when DoInitialize created the container; one another
                    // screen created stays for that screen.
                    TSingleton<PvPRankContainer>.Instance.release();
				}
			}
			
			protected override bool DoInitialize ()
			{
				// Paired with InitWaitEnd at the top of OnCreate2DWindow, which runs before the
				// null check, so the wait also ends when the load fails.
				InitWait ();

				UIMgr.create2DAsync (
					"Cmn_WindowSearch02",
					Global.ANCHOR.C,
					Global.LAYER.N,
					OnCreate2DWindow, this);

				// データプール作成
				if (TSingleton<PvPRankContainer>.instanceNoCreate == null)
				{
					TSingleton<PvPRankContainer>.instance.initialize (null);
					// Records ownership so DoDestroy releases only a container created here.
					m_rank_container_created = true;
				}

				// プレイヤーIDをセット
				global::proto.UserInfo user_info = TSingleton<GameMgr>.Instance.User;
				if (user_info != null)
				{
					// Shows the invite id as three groups of three characters; an inviteid shorter
					// than nine characters makes Substring throw.
					string id_str = string.Format ("{0},{1},{2}", 
						user_info.inviteid.Substring (0, 3),
						user_info.inviteid.Substring (3, 3),
						user_info.inviteid.Substring (6, 3));
					m_player_id.text = id_str;
				}

				gameObject.SetActive (false);

				return true;
			}

			private void OnCreate2DWindow (GameObject a)
			{
				InitWaitEnd ();

				if (a == null)
				{
					return;
				}

				// The result window stays hidden until a search result opens it.
				a.gameObject.SetActive (false);

				m_result_window = a.GetComponent< FriendSearchResultWindow > ();
				if (m_result_window == null)
				{
					return;
				}

				// Lets the result window reopen this window when it closes.
				m_result_window.owner = this;

				// A search reply arrived before this load finished, so the stored user is shown
				// now.
				if (m_search_user != null)
				{
					OnOpenResultWindow ();
				}
			}

			protected override void DoOpen ()
			{
				// Clears the input fields on every open so earlier text is not shown.
				m_input.defaultText = string.Empty;
				m_input.label.text = string.Empty;
				m_input.savedAs = string.Empty;
			}

			void Update ()
			{
				// Shows the placeholder message while the input is empty and the typed label
				// otherwise.
				bool is_input = (0 < m_input.defaultText.Length);
				m_default_msg.gameObject.SetActive (!is_input);
				m_input.label.gameObject.SetActive (is_input);
			}

			private void Error (string p_err)
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog (
					p_err,
					TSingleton<DialogMgr>.Instance.onErrorDialogClose);
			}
			
			private bool InputSearchCheck (string str)
			{
				// The length must equal USER_INVITEID_LEN exactly. Any other length opens an error
				// dialog formatted with the required length.
				if (str.Length != Const.USER_INVITEID_LEN)
				{
					string stmp = StrTable.getString (212, 0, 10);
					string msg = string.Format (stmp, Const.USER_INVITEID_LEN);
					Error (msg);
					return false;
				}

				return true;
			}
			
			private void SendSearch ()
			{
				if (!InputSearchCheck (m_input.defaultText))
				{
					return;
				}
				
				ServiceLocator< FriendMgr >.Instance.FriendSearchSend (m_input.defaultText, () =>
				                                                  {
					CommonReceiveData msg               = ServiceLocator< FriendMgr >.Instance.CommonReceiveData_data;
					FriendSearchReceiveData search_data = ServiceLocator< FriendMgr >.Instance.FriendSearch_data;


					// Missing data, a nonzero res_code or an empty user list returns silently and
					// leaves this window open.
					if (search_data == null)
					{
						return;
					}

					if (msg == null)
					{
						return;
					}

					if (msg.res_code != 0)
					{
						return;
					}

					if (search_data.user == null)
					{
						return;
					}

					if (search_data.user.Length <= 0)
					{
						return;
					}

					// close
					Close ();

					// Only the first user in the reply is used.
					m_search_user = search_data.user[0];
					if (m_result_window != null)
					{
						OnOpenResultWindow ();
					}
				});
			}

			/// <summary>
			/// Clears m_search_user afterwards so OnCreate2DWindow does not open the result a
			/// second time.
			/// </summary>
			private void OnOpenResultWindow ()
			{
				// set data
				m_result_window.SetData (m_search_user, m_input.defaultText);

				// open result window
				m_result_window.Open ();

				// null input
				m_search_user = null;
			}
			
			private void onClickClose ()
			{
				Close ();
			}
			
			private void onClickSearch ()
			{
				SendSearch ();
			}
			
			// funciton called from inspector. don't delete
			private void onSubmitIDInput (string str)
			{
				// Submitting the field only checks the length and sends no search.
				InputSearchCheck (str);
			}
		}
	}
}
