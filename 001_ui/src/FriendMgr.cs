/*
 * Wraps the follow and follower network requests of the friend screens and turns each reply into
 * stored data, queued belt notices, a result window or an error dialog. Each Send method stores
 * the caller's callback in the single m_recv_callback slot and sends through ProtoMgr. The
 * matching receive method keeps the reply and then hands the callback over once: either at once,
 * or after the result window or a recoverable error dialog closes. The follower list is built page
 * by page and then patched locally after add and unfollow replies. onCloseWindowFunc fires
 * whenever a belt, the result window or a recoverable error dialog finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using proto;
using ui.common;
using System;
using proto_cl;
using ui.cmn;

public class FriendMgr : INSMonoBehaviour
{
	public event System.Action onCloseWindowFunc;
	/// <summary>
	/// Only one pending callback is held, so a second Send before the first reply replaces it.
	/// Every path copies it to a local and nulls the field before invoking it, so a callback that
	/// sends again can store a fresh one.
	/// </summary>
	private System.Action m_recv_callback = null;
	private FollowoFollowShowReceiveData m_show_follow_data;
	public FollowoFollowShowReceiveData Follow_Show_data{ get { return m_show_follow_data; } }
	private FollowFollowerShowReceiveData m_show_follower_data;
	public FollowFollowerShowReceiveData Follower2_Show_data{ get { return m_show_follower_data; } }
	private FollowAddReceiveData followAddData;
	public FollowAddReceiveData FollowAdd_data{ get { return followAddData; } }
	private FollowUnFollowReceiveData followUnfollowData;
	public FollowUnFollowReceiveData FollowUnFollow_data{ get { return followUnfollowData; } }
	private FriendSearchReceiveData m_search_data = null;
	public FriendSearchReceiveData FriendSearch_data { get {return m_search_data;}}
	private CommonReceiveData m_common_data = null;
	public CommonReceiveData CommonReceiveData_data { get {return m_common_data;}}

	private ui.cmn.CmnWindow06 m_result_window = null;


	/// <summary>
	/// Number of non-zero user IDs in the last add request. The reply compares it with the IDs the
	/// server returns to choose between belt notices and the result window, and it is reset to 0
	/// after each add reply.
	/// </summary>
	private int m_request_num = 0;

	// 通知するためにお借りしてるだけなんでごみ具合に目をつぶって・・・
	private int m_unfollow_send_userid = 0;


	// ベルトUI一時表示用オブジェクト
	private GameObject beltObj = null;
	// 一時表示予定のUIを表示するアクションのリスト
	private List<System.Action> beltStackList = new List<System.Action>();

	// フォロワー一覧データ
	List<FriendUserInfo> followerList = new List<FriendUserInfo>();
	/// <summary>
	/// Returns the stored list itself, so callers see the state values the add and unfollow replies
	/// write into it.
	/// </summary>
	public List<FriendUserInfo> FollowerList
	{
		get{
			return followerList;
		}
	}

	//===========================
	//
	//	UI表示関連
	//
	//===========================
	// ベルトウィンドウ生成
	private void CreateBeltWindow(string msg)
	{
		// The belt is created asynchronously. If loading fails or the object has no CmnBeltWindow,
		// onCloseWindowFunc still fires.
		UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N,
			(obj)=>
			{
				if(obj == null){
					if(this.onCloseWindowFunc != null){
						this.onCloseWindowFunc();
					}
					return;
				}
									var uiEvoltuionNotice = obj.GetComponent<CmnBeltWindow>();
				beltObj = obj;
				if ( uiEvoltuionNotice == null ) 
				{
					GameObject.Destroy( obj );
					GameObject.Destroy(beltObj);
					if(this.onCloseWindowFunc != null){
						this.onCloseWindowFunc();
					}
					return;
				}
				uiEvoltuionNotice.SetText(msg);
				uiEvoltuionNotice.attr_DeletedWithAnimationEnd = true;
				// When a belt closes, the queue head (the action that showed it) is dropped and
				// the next queued action runs, so queued belts appear one after another. With an
				// empty queue, as after an unfollow, only onCloseWindowFunc runs.
				uiEvoltuionNotice.onCloseFunc += delegate(){
					if ( beltStackList.Count != 0 ) 
					{
						beltStackList.RemoveAt(0);
						if(beltStackList.Count != 0){
							beltStackList[0].DynamicInvoke();
						}
					}
					if(this.onCloseWindowFunc != null){
						this.onCloseWindowFunc();
					}
				};
			},
			this
			);
	}

	// 結果画面生成
	private void OpenResultWindow(string msg)
	{
		// While a result window exists it is reused: a second call only replaces the body text and
		// opens it again.
		if(m_result_window == null){
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
				(obj)=>{
					if(obj == null){
						return;
					}
					m_result_window = obj.GetComponent<CmnWindow06>();
					if(m_result_window == null){
						GameObject.Destroy(obj);
						return;
					}

					m_result_window.onCenterButtonFunc += delegate(){
						if(m_result_window != null){
							m_result_window.Close();
						}
					};
					// After the close animation the window is destroyed and the field is nulled,
					// so the next call builds a new one. The pending callback runs here, which is
					// how the mismatch path of OnRecvFollowAdd defers it until the window is gone.
					m_result_window.endedCloseAnimationFunc += delegate(){
						if(m_result_window != null){
							GameObject.Destroy(m_result_window.gameObject);
							m_result_window = null;
						}
						if(m_recv_callback != null){
							System.Action callback = m_recv_callback;
							m_recv_callback = null;
							callback();
						}

						if(this.onCloseWindowFunc != null){
							this.onCloseWindowFunc();
						}
					};
					m_result_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 0));
					m_result_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 1));
					OnOpenResultWindow(msg);
				},
				this
			);
		}
		else{
			OnOpenResultWindow(msg);
		}
	}
	private void OnOpenResultWindow(string msg)
	{
		m_result_window.SetBodyText(msg);
		m_result_window.Open();
	}

	// アクションリストクリア
	void clearBeltList()
	{
		// Empties the queue so notices from an earlier reply are not shown, and destroys any belt
		// still on screen.
		beltStackList.Clear();
		GameObject.Destroy(beltObj);
		beltObj = null;

	}
	private void OpenFollowErrorDialog(ref CommonReceiveData data)
	{
		EventCallBack.callback action = null;

		// The listed codes close the dialog and resume the screen, running the pending callback.
		// Any code not listed takes the go-to-title handler, which never runs the callback.
		switch((SV_ERR)data.res_code)
		{
			case SV_ERR.INVITECODE_ALREADY_MAX:			// 従者上限人数をすでにかけられている
			case SV_ERR.INVITECODE_ACCOUNT_BAN:			// 届かない人
			case SV_ERR.INVITECODE_NOTENOUGH_LV:		// レベルが足りない
			case SV_ERR.INVITECODE_DIFF_LENGTH:			// ID桁数が違う
			case SV_ERR.INVITECODE_ALREADY_INPUTED:		// すでに従えている相手
			case SV_ERR.INVITECODE_NOT_FOUND:			// 領主IDが見つからなかった
			case SV_ERR.INVITECODE_INPUT_SELF:			// 自分にはかけられない
			case SV_ERR.FOLLOW_TARGET_FOLLOWER_MAX:		// 相手の従者数が上限に達している
			case SV_ERR.FOLLOW_ALREADY_FOLLOW:			// 既にその配下の領主である
			case SV_ERR.FOLLOW_ALREADY_FOLLOW_MAX:		// 配下の領主数が上限に達している
				action = onCloseFollowErrorDialog_Close;
				break;
			default:
				action = onCloseFollowErrorDialog_GotoTitle;
				break;
		}
		DialogMgr.Inst.openErrorDialog(ref data,action);
	}
	private void onCloseFollowErrorDialog_Close(GameObject dialog)
	{
		DialogMgr.Inst.onErrorDialogClose(dialog);

		// The callback runs even after a recoverable error, so callers can read
		// CommonReceiveData_data.res_code to tell failure from success.
		if(m_recv_callback != null){
			System.Action callback = m_recv_callback;
			m_recv_callback = null;
			callback();
		}

		if(this.onCloseWindowFunc != null){
			this.onCloseWindowFunc();
		}
	}
	private void onCloseFollowErrorDialog_GotoTitle(GameObject dialog)
	{
		DialogMgr.Inst.onErrorDialogGotoTitle(dialog);
	}

	//===========================
	//
	//	従者一覧取得
	//
	//===========================
	public void FollowerShowSend(int page,System.Action callback)
	{
		m_recv_callback = callback;

		// Page 0 starts a fresh listing, and later pages append in onFollowerShow. The list
		// therefore holds every page received since the last page 0 request.
		if(page == 0){
			followerList.Clear();
		}

		ProtoMgr.instance.FollowFollowerShowSend(
			new FollowFollowerShowSendData() {
				page = page,
			}
		);
	}
	/// <summary>
	/// Appends this page's friends (nothing when friends is null or empty) and runs the callback;
	/// comdata is not inspected.
	/// </summary>
	public void onFollowerShow(FollowFollowerShowReceiveData data,CommonReceiveData comdata)
	{
		m_show_follower_data = data;

		if(data.friends != null && data.friends.Length > 0){
			followerList.AddRange(data.friends);
		}

		if(m_recv_callback != null)
		{
			System.Action callback = m_recv_callback;
			m_recv_callback = null;
			callback();
		}
	}
	//===========================
	//
	//	フレンド一覧取得
	//
	//===========================
	public void FollowShowSend(System.Action callback)
	{
		m_recv_callback = callback;

		ProtoMgr.instance.FollowoFollowShowSend(
			new FollowoFollowShowSendData() {
				
			}
			);
	}
	public void onFollowShow(FollowoFollowShowReceiveData data,CommonReceiveData comdata)
	{
		m_show_follow_data = data;

		if(m_recv_callback != null)
		{
			System.Action action = m_recv_callback;
			m_recv_callback = null;
			action();
		}
	}

	//===========================
	//
	//	フレンド申請
	//
	//===========================
	public void FollowAddSend(int userid,System.Action callback)
	{
		// Pads to the fixed request size. If the max were 5, userid 42 would give {42,0,0,0,0},
		// and the zeros are not counted in m_request_num.
		int[] userids = new int[Const.FRIEND_REQUEST_TOGETHER_MAX];
		userids[0] = userid;

		FollowAddSend(userids,callback);
	}
	public void FollowAddSend(int[]  userids,System.Action callback)
	{
		m_recv_callback = callback;

		ProtoMgr.instance.FollowAddSend(
			new FollowAddSendData() {
				userids = userids
			}
			);

		// Counts the non-zero slots after sending; for example, {42,0,0} gives 1.
		m_request_num = 0;
		foreach(int userid in userids){
			if(userid != 0){
				m_request_num++;
			}
		}
	}
	public void OnRecvFollowAdd(FollowAddReceiveData data,CommonReceiveData common)
	{
		this.followAddData = data;
		this.m_common_data = common;

		clearBeltList();

		if(common.res_code != 0)
		{
			OpenFollowErrorDialog(ref common);
		}
		else{

			// When request_userids is null or its length differs from the count sent, the summary
			// message goes to the result window and the callback waits until that window closes.
			// An exact match queues belt notices instead.
			if(data.request_userids == null || data.request_userids.Length != m_request_num){
				OpenResultWindow(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 3)));
			}
			else{
				beltStackList.Add(delegate(){
					CreateBeltWindow(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 4));
				});

				// A second belt is queued when is_friend_full is non-zero; it shows only after the
				// first belt closes.
				if(data.is_friend_full != 0){
					beltStackList.Add(delegate(){
						CreateBeltWindow(StrTable.format(StrTable.MAIN_ID.FRIEND, 11, 30));
					});
				}

				if(m_recv_callback != null)
				{
					System.Action callback = m_recv_callback;
					m_recv_callback = null;
					callback();
				}

				// Starts the queue after the callback has run; later entries are started from each
				// belt's close handler.
				beltStackList[0].DynamicInvoke();
			}

			// Every returned ID that matches a follower sets that follower's state to 3, skipping
			// zero IDs. A single probe object is reused to carry each ID to the comparer.
			if(data.request_userids != null && data.request_userids.Length > 0){
				FriendUserInfo wk = new FriendUserInfo();
				FollowerComparere comparere = new FollowerComparere();

				foreach(int userid in data.request_userids){
					if(userid == 0){
						continue;
					}
					wk.userid = userid;
					int offset = followerList.FindIndex(w => comparere.Compare(w, wk) == 0);
					if(offset >= 0)
					{
						followerList[offset].state = 3;
					}
				}
			}

		}

		// Reset on every path, including the error dialog path.
		m_request_num = 0;
	}

	//===========================
	//
	//	フレンド解除
	//
	//===========================
	public void FollowUnFollowSend(int userid,System.Action callback)
	{
		// The copies are captured by the confirmation delegate; nothing is sent until that
		// delegate runs.
		System.Action _callback = callback;
		int _userid = userid;
		DialogMgr.Inst.openTwoBtnDialog(
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),
			StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 6)),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
			delegate(){
				if(ServiceLocator<FriendMgr>.Instance !=null){
					m_recv_callback = _callback;
					ProtoMgr.instance.FollowUnFollowSend(
						new FollowUnFollowSendData() {
							userid = _userid
						}
					);
					// Remembered for OnRecvFollowUnFollow, which sets the matching follower's
					// state to 6 and then resets this field to 0.
					m_unfollow_send_userid = _userid;
				}
			},
			null,
			null,
			null,
			true,
			Global.LAYER.N
		);

	}
	public void OnRecvFollowUnFollow(FollowUnFollowReceiveData data,CommonReceiveData common)
	{
		this.followUnfollowData = data;
		this.m_common_data = common;

		if(common.res_code != 0){
			OpenFollowErrorDialog(ref common);
		}
		else{
			CreateBeltWindow(StrTable.getString(StrTable.MAIN_ID.FRIEND, 11, 5));

			if(m_recv_callback != null)
			{
				System.Action callback = m_recv_callback;
				m_recv_callback = null;
				callback();
			}

			// 0 means no unfollowed ID is stored, so the list is left alone.
			if(m_unfollow_send_userid != 0){
				FriendUserInfo wk = new FriendUserInfo();
				FollowerComparere comparere = new FollowerComparere();
	
				wk.userid = m_unfollow_send_userid;
				int offset = followerList.FindIndex(w => comparere.Compare(w, wk) == 0);
				if(offset >= 0)
				{
					followerList[offset].state = 6;
				}
		
			}
		}
		
		// Cleared on success and on error alike.
		m_unfollow_send_userid = 0;

	}


	//===========================
	//
	//	フレンド検索
	//
	//===========================
	public void FriendSearchSend(string inviteid,System.Action callback)
	{
		m_recv_callback = callback;

		ProtoMgr.instance.FriendSearchSend(new FriendSearchSendData { inviteid = inviteid });
	}
	public void onFriendSearch(FriendSearchReceiveData data,CommonReceiveData comdata)
	{
		m_search_data = data;
		m_common_data = comdata;

		// On error the callback waits for the error dialog to close, and it is never run on the
		// go-to-title path.
		if(comdata.res_code != 0){
			OpenFollowErrorDialog(ref comdata);
		}
		else{
			if(m_recv_callback != null)
			{
				System.Action callback = m_recv_callback;
				m_recv_callback = null;
				callback();
			}
		}
	}
	//===========================
	//
	//	フレンド用コンパレア
	//
	//===========================
	private class FollowerComparere : System.Collections.Generic.Comparer<FriendUserInfo>
	{
		public FollowerComparere()
		{
		}

		/// <summary>
		/// Serves only as an equality test with == 0 in FindIndex. It returns 0 when both items are
		/// non-null with equal userid, and a non-zero value otherwise.
		/// </summary>
		public override int Compare (FriendUserInfo x, FriendUserInfo y)
		{
			if(x == null || y == null){
				return 1;
			}

			if(x.userid != y.userid){
				return -1;
			}

			return 0;
		}

	}

	/// <summary>
	///	フレンド(フォロー申請回数)のカウント消去可否・・・
	/// </summary>
	public bool DeleteCheck()
	{
		// False only while a belt is on screen with notices still queued. True when no belt exists
		// or its queue is empty.
		if( beltObj != null && beltStackList.Count == 0 ||
		    beltObj == null )
		{
			return true;
		}

		return false;
	}

}
