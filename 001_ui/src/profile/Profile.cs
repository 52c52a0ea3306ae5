/*
 * Profile screen for the player or another user. Open records whose profile is shown and sends a
 * profile request. onUserProfileShow stores the reply, fills the side and back buttons, the info
 * and status panels and the card image, then plays the in animation, and m_open is set once the
 * card has opened. The side button sends follow or unfollow requests, and these set a flag that
 * Close passes on to Friend. Name and comment edits share m_send_string and m_isBusy between their
 * send and reply handlers, and each reply writes the sent text into the label and the cached
 * profile.
 */
using System.Collections;
using UnityEngine;
using proto;
using ANIMATION = UI_InOut.ANIMATION;

namespace profile {
	public class Profile : TSceneBaseBehaviourSingleton<Profile> {

		public enum USER {
			Player,
			Friend,
			Others_NoticeFriend,
			Others_SearchFriend,
			Others_SearchMenu,
			Follow,
			Follower,
		};

		#region UI
		[SerializeField]
		private Profile_Image			m_card;
		[SerializeField]
		private UI_InOut				m_bg;
		[SerializeField]
		private UI_InOut				m_status;
		[SerializeField]
		private UI_InOut				m_info;
		[SerializeField]
		private UI_InOut				m_name_edit_btn;
		[SerializeField]
		private UI_InOut				m_side_btn;
		[SerializeField]
		private UI_InOut				m_back_btn;
		[SerializeField]
		private UI_InOut				m_tower;
		[SerializeField]
		private UIButtonMessage			m_btn_msg;

		[SerializeField]
		private UILabel					m_name;
		/** ひとこと.*/
		[SerializeField]
		private UILabel					m_comment;

		[SerializeField]
		private GameObject				m_rankingBase;

		[SerializeField]
		private ui.common.NumberTipSpriteLong		m_ranking;

		[SerializeField]
		private ui.common.NumberTipSpriteLong		m_Tidemark;

		#endregion

		#region メンバ変数

		/// <summary>
		/// m_user and m_userid are set by Open and decide which buttons and actions are used until
		/// the next Open.
		/// </summary>
		private USER					m_user;

		private int						m_userid;
		private Profile_Info			m_player_info;
		private Profile_Status			m_player_status;

		private BoxCollider				m_bg_box;
		private UITexture				m_bg_texture;
		private UISprite				m_side_btn_sprite;

		/// <summary>
		/// m_show_data holds the last profile reply; the edit and side-button handlers read its
		/// profile.
		/// </summary>
		private UserProfileShowReceiveData	m_show_data	= null;

		/// <summary>
		/// m_notify_send is set after a follow or unfollow request and is consumed once by Close.
		/// </summary>
		private bool					m_notify_send	= false;
		private bool					m_open			= false;

		private bool					m_isBusy		= false;	/**!< ネットのやりとり中. */

		private Profile_DetailWindow	honorEditWindow;
		/// <summary>
		/// Name and comment edits both store their text here, so a reply writes whichever text was
		/// sent last.
		/// </summary>
		private string					m_send_string	= string.Empty;
		#endregion


		#region フレンド通知関連
		private Friend					m_friend_instance;

		/** @property isOpen
		 * プロフィール画面が開いているかどうか
		 * @return m_open
		 */
		public bool isOpen {
			get {
				return m_open;
			}
		}

		/** @property _Friend
		 * Friendクラスのインスタンスに短くアクセスするためのプロパティ.
		 */
		private Friend _Friend {
			get {
				if( m_friend_instance == null ) {
					// The Friend component is found on a GameObject named "Instance" the first
					// time it is needed.
					m_friend_instance = GameObject.Find( "Instance" ).GetComponent<Friend>();
				}
				return m_friend_instance;
			}
		}
		#endregion

		protected override IEnumerator PreStart(){
			// 初期化
			m_player_info = m_info.GetComponent<Profile_Info>();
			m_player_status = m_status.GetComponent<Profile_Status>();
            m_bg_box = m_bg.GetComponentInChildren<BoxCollider>();
            m_bg_texture = m_bg.GetComponentInChildren<UITexture>();
			m_side_btn_sprite = m_side_btn.GetComponentInChildren<UISprite>();
			// The background collider stays off until Open turns it on.
			m_bg_box.enabled = false;

			// The honor editor window loads asynchronously and is kept inactive; honorEditWindow
			// stays null until the load finishes.
			UIMgr.create2DAsync(
				"Profile_HonorEditorWindow",
				Global.ANCHOR.C,
				Global.LAYER.N,
				( GameObject go ) => {
					if( go == null ) {
						return;
					}
				
					honorEditWindow = go.GetComponent<Profile_DetailWindow>();
					go.SetActive( false );
				},
				this );
			yield return null;
		}

		protected override IEnumerator PostStart(){
			// 背景テクスチャ
			TextureMgr.loadAsyncSceneBg(
				"05_Image_Assets/bg/Bg_Result00",
				m_bg_texture,
				this );

			// 称号情報取得
			TSingleton<HonorMgr>.Instance.HonorShowSend();

			// Startup waits frame by frame until the honor request is no longer sending, then
			// yields one more frame.
			while( TSingleton<HonorMgr>.Instance.isApiSending == true ) {
				yield return null;
			}
			yield return null;
		}

        #region UI

		/** @method InOut
		* @brief プロフィール画像のイン/アウトメソッド
		* UIを引数に受け取り、コンポーネントのchangeInOutを実行する
		*/
		private void InOut( ANIMATION _mode ) {
			if (_mode == ANIMATION.In ){
				m_card.Open(onOpenCard);
			}
			else{
				m_card.Close();
			}

			m_status.ChangeInOut(_mode);
			m_info.ChangeInOut(_mode);
			m_back_btn.ChangeInOut(_mode);
			m_tower.ChangeInOut(_mode);
			// The ranking block is hidden whenever profile data has been received.
			if (m_show_data != null) {
				m_rankingBase.SetActive(false);
			}

			if (_mode == ANIMATION.Out) {
				// When leaving for the profile background scene, the background is not animated
				// out.
				if (TSingleton<scene.SimpleSceneMgr>.Instance.nextSceneID != (int)scene.SCENE_ID.SCENE_PROFILE_BG) {
					m_bg.ChangeInOut(_mode);
				}
			}
			else {
				m_bg.ChangeInOut(_mode);
			}
			// Only the player's own profile animates the name edit button.
			if (m_user == USER.Player) {
				m_name_edit_btn.ChangeInOut(_mode);
			}

			// Player and Others_NoticeFriend get no side button animation.
			switch(m_user) {
			case USER.Friend:
			case USER.Others_SearchFriend:
			case USER.Others_SearchMenu:
			case USER.Follow:
			case USER.Follower:
				m_side_btn.ChangeInOut(_mode);
				break;
			}
		}

		/** @method Open
		* @brief プロフィールを開く
		* @param user 誰を表示するか
		*/
		public void Open(USER user, int userid) {
			m_user = user;
			m_userid = userid;
			// The collider is enabled before the request is sent; nothing is shown until
			// onUserProfileShow runs.
			m_bg_box.enabled = true;
			m_bg.gameObject.SetActive(true);
			UserProfileShowSend();
		}

		/** @method onOpen
		* @brief プロフィールを開く
		*/
		private void onOpen() {
			InOut(ANIMATION.In);
			if( !TSceneBaseBehaviourSingleton<menu.Menu>.Instance.isOpening ) {
				TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle( menu.Title.Profile, true );
			}
		}

		/** @method onOpenCard
		* @brief カードを開いたときのコールバック
		*/
		private void onOpenCard() {
			m_open = true;
		}

		/** @method Close
		* @brief プロフィールを閉じる
		*/
		public void Close() {
			// m_open is cleared before the out animation starts.
			m_open = false;
			m_bg_box.enabled = false;
			InOut(ANIMATION.Out);
			if( _Friend != null ) {
				// Friend is told to refresh its notices only when a follow or unfollow request was
				// sent while the profile was open.
				if( m_notify_send ) {
					_Friend.onNotifyShow();
					m_notify_send = false;
				}
				_Friend.onProfileClose();
			}
		}
		#endregion

		#region エラー(仮)
		/** @method Error
			* @brief エラーウィンドウを開く
			* @param msg ウィンドウに書き込むメッセージ
			*/
		private void Error(string msg) {
			UIMgr.create2DAsync(
				"Cmn_Belt",
				Global.ANCHOR.C,
				Global.LAYER.N,
				( GameObject go ) => {
					if( go == null ) {
						return;
					}
					// The belt window removes itself when its animation ends.
					ui.cmn.CmnBeltWindow m_msg_window = go.GetComponent<ui.cmn.CmnBeltWindow>();
					if( m_msg_window == null ) {
						return;
					}
					m_msg_window.SetText(msg);
					m_msg_window.attr_DeletedWithAnimationEnd = true;
				},
				this );
		}
		#endregion

		#region UserProfileShow
		/** @method Setup
		* @brief UIの更新.
		* onUserProfileShow()関数からしか呼ばれないので、private.
		*/
		private void Setup() {
			// レスポンスが無い場合は何もしない.
			if( m_show_data == null ) {
				return;
			}

			// プロフィール情報がなにもないなら起こり得ないので、表示しない.
			if( m_show_data.profile == null ) {
				return;
			}

			// Case by case: Player gets the comment sprite but stays inactive; searched users and
			// followers get apply when no request exists, apply but disabled while a request is
			// pending, and cancel once they are a friend or followed; Friend and Follow get
			// cancel; Others_NoticeFriend matches no case and stays hidden.
			if( m_side_btn_sprite != null ) {
				string spriteName = string.Empty;
				bool isActive = false;
				switch( m_user ) {
				case USER.Player:
					spriteName = "SideBtn_Comment_00";
					break;
				case USER.Others_SearchFriend:
				case USER.Others_SearchMenu:
				case USER.Follower:
					switch( (FRIEND_STATE)m_show_data.profile.friend_state ) {
					case FRIEND_STATE.REQUEST_SEND:
					case FRIEND_STATE.REQUEST_RECEIVE:
						spriteName = "SideBtn_FriendApply_00";
						isActive = false;
						break;
					case FRIEND_STATE.FRIEND:
					case FRIEND_STATE.FOLLOW:
						spriteName = "SideBtn_FrCancel_00";
						isActive = true;
						break;
					default:
						spriteName = "SideBtn_FriendApply_00";
						isActive = true;
						break;
					}
					break;
				case USER.Friend:
				case USER.Follow:
					spriteName = "SideBtn_FrCancel_00";
					isActive = true;
					break;
				}
				// The button is activated before SetSideBtnActive so that its component lookups
				// find the children, and it is hidden afterwards if it is inactive.
				m_side_btn.gameObject.SetActive( true );
				m_side_btn_sprite.spriteName = spriteName;
				SetSideBtnActive( isActive );

				m_side_btn.gameObject.SetActive( isActive );
			}

			UISprite backSprite = m_back_btn.GetComponentInChildren<UISprite>();
			if( backSprite != null ) {
				string spriteName = string.Empty;
				// Player and Others_SearchMenu show a home icon, matching onClickBack, which sends
				// those two users home.
				switch( m_user ) {
				case USER.Player:
				case USER.Others_SearchMenu:
					spriteName = "SideBtn_Home_00";
					break;
				default:
					spriteName = "SideBtn_Back_00";
					break;
				}
				backSprite.spriteName = spriteName;
			}

			// The panels receive the same user type and profile, and the card image is updated
			// last.
			m_player_info.Setup( m_user, m_show_data.profile );
			m_player_status.Setup( m_user, m_show_data.profile );
			SetCardTex();
		}

		/** @method SetCardTex
		* @brief カードピクチャを変更する
		*/
		private void SetCardTex() {
			if( m_show_data == null ) {
				return;
			}
			if( m_show_data.profile.deck == null ) {
				return;
			}

			UserProfileDeckInfo deck = m_show_data.profile.deck;
			if( deck == null ) {
				return;
			}
			
			// The card image comes from the deck leader's card data; an unknown card id leaves the
			// image unchanged.
			CardCsvData card_csv = TSingleton<CardDataContainer>.Instance.getCardCsvData( deck.leader_cardid );
			if( card_csv == null ) {
				return;
			}

			m_card.SetImage( card_csv.pict_id.normal );
		}

		/** @method ReturnHome
		 * @brief ホームに戻る
		 */
		private void ReturnHome() {
			// Going home is ignored while a name or comment edit is waiting for its reply.
			if( m_isBusy ) {
				return;
			}

			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_HOME );
			Close();
		}

		/** @method SetSideBtnActive
		 * @brief サイドボタンを有効にする
		 */
		private void SetSideBtnActive( bool _isActive ) {
			// Each part of the button is toggled on its own, including its collider, so an
			// inactive button takes no taps.
			UIButton button = m_side_btn.GetComponentInChildren<UIButton>();
			if( button != null ) {
				button.enabled = _isActive;
			}

			UIButtonScale button_scale = m_side_btn.GetComponentInChildren<UIButtonScale>();
			if( button_scale != null ) {
				button_scale.enabled = _isActive;
			}

			WidgetChildColorChange button_down = m_side_btn.GetComponent<WidgetChildColorChange>();
			if( button_down != null ) {
				button_down.enabled = _isActive;
			}

			BoxCollider box_collider = m_side_btn.GetComponentInChildren<BoxCollider>();
			if( box_collider != null ) {
				box_collider.enabled = _isActive;
			}

			UISprite sprite = m_side_btn.GetComponentInChildren<UISprite>();
			if( sprite != null ) {
				const float normal_value = 1f;
				// An inactive button is tinted to 117/255, about 0.46 grey, and an active one to
				// white, over 0.1 seconds.
				const float darken_value = 117f / 255f;
				float value = _isActive ? normal_value : darken_value;
				TweenColor.Begin( sprite.gameObject, 0.1f, new Color( value, value, value, 1f ) );
			}
		}

		/** @method UserProfileShowSend
		 * @brief プロフィール情報を申請する
		 */
		private void UserProfileShowSend() {
			UserProfileShowSendData param = new UserProfileShowSendData();
			param.userid = m_userid;
			proto_cl.ProtoMgr.instance.UserProfileShowSend( param );
		}

		/** @method onUserProfileShow
		 * @brief プロフィール情報を受け取る
		 * ユーザプロフィール情報とそれに付随するデータが含まれている
		 * ユーザ情報レスポンスデータクラス
		 * @return profile ユーザプロフィール情報
		 */
		public void onUserProfileShow( UserProfileShowReceiveData _profile, CommonReceiveData common ){
			m_show_data = _profile;
			// The reply is stored before the result code is checked; on an error a dialog opens
			// and the screen is not set up or opened.
			if( common.res_code != 0 ) {
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
				return;
			}
			Setup();
			onOpen();
		}
		#endregion

		#region UserSetName
		private void UserSetNameSend( string _name ) {
			m_isBusy = true;
			UserSetNameSendData param = new UserSetNameSendData();
			// The text is stored before sending so the reply handler can apply it.
			m_send_string = param.name = _name;
			proto_cl.ProtoMgr.instance.UserSetNameSend( param );
		}

		public void onUserSetName( UserSetNameReceiveData Res, CommonReceiveData common ){
			// The busy flag is cleared before the result check, so a failed edit also unlocks
			// going home.
			m_isBusy = false;

			if( common.res_code != 0 ) {
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				return;
			}
			if( ( TSingleton<GameMgr>.Instance != null ) && ( TSingleton<GameMgr>.Instance.User != null ) ) {
				TSingleton<GameMgr>.Instance.User.name = m_send_string;
			}

			// The new name is written to the label and to the cached profile; GameMgr's user name
			// is updated only when both objects exist.
			UserProfileInfo profile = m_show_data.profile;
			string name = m_name.text = m_send_string;
			profile.name = name;
		}
		#endregion

		#region UserSetComment
		private void UserSetCommentSend( string _comment ) {
			// The length is counted in UTF-16 bytes: 30 characters of the Basic Multilingual Plane
			// count as 60 bytes against Const.USER_COMMENT_MAX_BLEN.
			int comment_byte_length = System.Text.Encoding.Unicode.GetByteCount( _comment );
			if( Const.USER_COMMENT_MAX_BLEN < comment_byte_length ){
				Error( string.Format( "入力文字数が最大数を超えています" ) );
				return;
			}

			m_isBusy = true;
			UserSetCommentSendData param = new UserSetCommentSendData();
			m_send_string = param.comment = _comment;
			proto_cl.ProtoMgr.instance.UserSetCommentSend( param );
		}

		public void onUserSetComment( UserSetCommentReceiveData Res, CommonReceiveData common ){
			m_isBusy = false;

			if( common.res_code != 0 ) {
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				return;
			}

			UserProfileInfo profile = m_show_data.profile;
			string comment = m_comment.text = m_send_string;
			profile.comment = comment;
		}
		#endregion

		#region GameBtn関数
		/** @method RequestSend
		 * @brief フレンドリクエスト申請する
		 */
		private void RequestSend() {
			ServiceLocator<FriendMgr>.Instance.FollowAddSend( m_userid, () => {
				// ボタンを無効化する
				SetSideBtnActive( false );

				CommonReceiveData recv	= ServiceLocator<FriendMgr>.Instance.CommonReceiveData_data;
				if( recv.res_code != 0 ) {
					// For these errors the button is enabled again; any other error leaves it
					// disabled.
					switch( (SV_ERR)recv.res_code ) {
					case SV_ERR.FRIEND_REQUEST_RECEIVE_MAX:
					case SV_ERR.FOLLOW_ALREADY_FOLLOW_MAX:
					case SV_ERR.FOLLOW_ALREADY_FOLLOW:
					case SV_ERR.FRIEND_ALREADY_FRIEND:
						// フレンドリクエスト拒否.フレンド数上限超え.済み.フレンド中.
						SetSideBtnActive( true );
						break;
					}
				} else {
					// 申請通知を更新する
					m_notify_send = true;
				}
			} );
		}

		/** @method Remove
		 * @brief フレンド解除申請する
		 */
		private void RemoveSend() {
			ServiceLocator<FriendMgr>.Instance.FollowUnFollowSend( m_userid, () => {
				// ボタンを無効化する
				SetSideBtnActive( false );

				// フレンドが削除したことを通知する
				m_notify_send = true;
			} );
		}
		#endregion

		#region GameOriginal関数
		/** @method onClickBack
		 * @brief onClickBack
		 */
		public void onClickBack() {
			switch( m_user ) {
			case USER.Player:
			case USER.Others_SearchMenu:
				ReturnHome();
				break;
			default:
				Close();
				break;
			}
		}

		/** @method onClickSide
		 * @brief onClickSide
		 */
		private void onClickSide() {
			switch( m_user ) {
			case USER.Player:
				break;
			case USER.Others_SearchFriend:
			case USER.Others_SearchMenu:
			case USER.Follower:
				// A pending sent request does nothing; REQUEST_RECEIVE has no case of its own and
				// falls to the default, which sends a follow request.
				switch( (FRIEND_STATE)m_show_data.profile.friend_state ) {
				case FRIEND_STATE.REQUEST_SEND:
					break;
				case FRIEND_STATE.FRIEND:
				case FRIEND_STATE.FOLLOW:
					RemoveSend();
					break;
				default:
					RequestSend();
					break;
				}
				break;
			case USER.Friend:
			case USER.Follow:
				RemoveSend();
				break;
			}
		}

		/** @method onSubmitComment
		 * @brief onSubmitComment
		 */
		private void onSubmitComment( string _value ) {
			// Empty input is ignored, so an empty name or comment is never sent.
			if( 0 < _value.Length ) {
				UserSetCommentSend( _value );
			}
		}

		/** @method onSubmitEdit
		 * @brief onSubmitEdit
		 */
		private void onSubmitEdit( string _value ) {
			if( 0 < _value.Length ) {
				UserSetNameSend( _value );
			}
		}
		#endregion

		private void openHonorEditWindow() {
			// This needs honorEditWindow, which is set only once the async load in PreStart has
			// finished.
			honorEditWindow.OpenWindow();
		}

		public void updateHonor() {
			m_player_info.UpdateHonor();
		}
	}
}
