/*
 * Shows one player's row on the result screen and lets the local player send them a follow
 * request. SetData copies a FriendUserInfo into the rank, face sprite, labels, honor group and a
 * leader-card icon; the icon is loaded asynchronously on first use, and the callback fills it in.
 * SetFriendStat picks the button sprite and text from the friend state and switches the button's
 * collider off in every state but the requestable one. A click goes through FollowAddRequest to
 * FriendMgr, whose callback refreshes the button and sets SendFlg. SetFollowAddRequestStatus later
 * reads FriendMgr's follow-add result and either shows the requested state or greys the button
 * out.
 */
using ui;
using ui.decksl;
using ui.common;
using proto;
using honor;
using System;
using UnityEngine;

namespace ui.result {
	/**
	 * リザルト画面フレンド申請コンポーネント
	 */
	public class Member : INSMonoBehaviour {
		[SerializeField] private	 Rank          m_deck_rank;     /* デッキ状態表示       */
		[SerializeField] private	 UISprite      m_arthur_face;   /* アーサー顔表示       */
		[SerializeField] private	 UILabel       m_lv;            /* プレイヤーLv表示     */
		[SerializeField] private	 UILabel       m_name;          /* プレイヤー名表示     */
		[SerializeField] private	 UILabel       m_fame;          /* 名声値               */
		[SerializeField] private	 UISprite      m_req_btn;       /* 申請ボタンイメージ   */
		[SerializeField] private	 UILabel       m_req_btn_lbl;   /* 申請ボタンテキスト   */
		[SerializeField] private	 GameObject    m_card_link;     /* カード配置ノード     */
        [SerializeField] private GameObject        m_first_matching_icon;/* 「はじめまして」の時に表示するアイコン   */
        [Serializable]
        private struct HONOR_GROUP
        {
            public GameObject obj;
            public UILabel lbl;
        }
        [SerializeField] private HONOR_GROUP m_honor_grp;//称号表示グループ

        /* メンバーデータ */
        private	 CardIcon20_00 m_card_icon;   /* カードアイコン管理データ */
		private	 FriendUserInfo m_user_info;   /* フレンドユーザー情報      */

		/* フレンド申請処理 */
		private	 bool m_send;                 /* 申請送信済みフラグ     */

		public FriendUserInfo UserInfo
		{
			get { return m_user_info; }
		}
		/// <summary>
		/// Becomes true once the follow-add callback has run, whether or not the server returned
		/// result code 0.
		/// </summary>
		public bool SendFlg
		{
			get { return m_send; }
		}
		public bool ReqFlg
		{
			get {
				// Returns false until SetData has supplied user info; the raw state value 4 is
				// compared as stored.
				if( m_user_info !=null ) return m_user_info.state == 4;
				return false;
			}
		}

		protected override void OnDestroy()
		{
			// The icon is spawned by UIMgr under m_card_link, so it is destroyed here together
			// with this row.
			if ( m_card_icon != null )
			{
				GameObject.Destroy( m_card_icon.gameObject );
				m_card_icon = null;
			}
			base.OnDestroy();
		}
		/**
		 * データ設定
		 */
		public void	SetData( FriendUserInfo user_info ) {
			// Assigned first because SetName and OnSetCardIcon read m_user_info rather than the
			// argument.
			m_user_info = user_info;
			SetDeckRank( user_info.deck_rank );
			SetDeckGauge();
			SetArthurFace( user_info.arthur_type );
			SetLv( user_info.lv );
			SetName( user_info.name );
			SetFame( user_info.leader_card_fame );
			SetCardIcon();
			SetFriendStat(user_info.state);
            // Any nonzero is_first_matching shows the icon.
            SetFirstMatching(user_info.is_first_matching == 0 ? false : true);
            // An empty or null honor name from this lookup hides the whole honor group.
            SetHonor(HonorDefs.getHonorDeckName(user_info.deck_honorids));
        }

		/**
		 * ランク画像設定
		 */
		private	 void	SetDeckRank( int rank ) {
            /* ここはRankクラスを使っちゃう */
            m_deck_rank.SetRank( rank );
        }

		/**
		 * デッキコスト設定
		 */
		private	 void	SetDeckGauge() {
        }

		/**
		 * アーサー顔画像設定
		 */
		private	 void	SetArthurFace( int arthur_type ) {
			// The type is zero-padded to two digits, e.g. arthur_type 3 gives
			// "Result_FriendFace03_00".
			m_arthur_face.spriteName = string.Format( "Result_FriendFace{0:D2}_00", arthur_type );
		}

		/**
		 * リーダーLv設定
		 */
		private	 void	SetLv( int lv ) {
			m_lv.text = lv.ToString();
		}

		/**
		 * フレンド名設定
		 */
		private	 void	SetName( string name ) {
			// When the row is the logged-in user, a string-table entry replaces their own name.
			if( UserInfo.userid == TSingleton< GameMgr >.getInstance().User.userid ) {
				m_name.text = StrTable.getString( StrTable.MAIN_ID.DECK, 200 );
			} else {
				m_name.text = name;
			}
		}

		/**
		 * 名声値設定
		 */
		private	 void	SetFame( int fame ) {
			m_fame.text = fame.ToString();
		}

		/**
		 * 所持カードのアイコン作成
		 */
		private	 void	SetCardIcon() {
			// The first call starts an async load and the data is applied in OnCreateCardIcon;
			// once the icon exists, later calls fill it directly.
			if ( m_card_icon == null ) {
				UIMgr.create2DAsync( "Card/Card20_00", this.m_card_link.transform, new Action< GameObject >( OnCreateCardIcon ), this );
			} else {
				OnSetCardIcon();
			}
		}

		/**
		 * 所持カードのアイコンを非同期作成後に設定反映
		 */
		private void OnSetCardIcon()
		{
			// Without user info the icon is left untouched.
			if ( m_user_info == null )
			{
				return;
			}

			m_card_icon.setDataFromID( m_user_info.leader_cardid );
			m_card_icon.setLevel( m_user_info.leader_card_lv );
		}

		/**
		 * 所持カードのアイコンをコールバック用に作成
		 */
		private void OnCreateCardIcon( GameObject obj )
		{
			if ( obj == null )
			{
				return;
			}

			// The spawned icon's BoxCollider is switched off so the icon does not take input.
			obj.GetComponent< BoxCollider >().enabled = false;
			m_card_icon = obj.GetComponent< CardIcon20_00 >();
			// If the prefab lacks the CardIcon20_00 component, nothing is set and m_card_icon
			// stays null, so the next SetCardIcon starts another load.
			if ( m_card_icon == null )
			{
				return;
			}

			m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;
			OnSetCardIcon();
		}

        /**
         * フレンド状態設定
         */
        private void SetFriendStat(int state)
		{
			// States not listed in the switch keep the default 10, which leaves the button active.
			int id = 10;

			switch((FRIEND_STATE)state) {
			case FRIEND_STATE.OTHER:
			case FRIEND_STATE.FOLLOWER:
				{
					id = 10;
				}
				break;
			case FRIEND_STATE.REQUEST_SEND:
				{
					id = 11;
				}
				break;
			case FRIEND_STATE.REQUEST_RECEIVE:
				{
					id = 11;
				}
				break;
			case FRIEND_STATE.FRIEND:
			case FRIEND_STATE.FOLLOW:
				{
					id = 12;
				}
				break;
			case FRIEND_STATE.MYSELF:
				{
					id = 13;
				}
				break;
			}
			// Only id 10 uses sprite "Result_FriendBtn_00"; ids 11, 12 and 13 all use
			// "Result_FriendBtn_01". The same id selects the label text.
			m_req_btn.spriteName = string.Format("Result_FriendBtn_{0:D2}", (id == 10) ? 0 : 1);
			m_req_btn_lbl.text = StrTable.getString( StrTable.MAIN_ID.RESULT, 12, id );
			// The collider is only switched off here, never back on, so a button that has left the
			// requestable state stays disabled even if SetFriendStat runs again with state 10.
			if( id != 10 || ReqFlg == true ) {
				BoxCollider collider = m_req_btn.transform.parent.GetComponent< BoxCollider >();
				if( collider != null ) collider.enabled =  false;
			}
		}
        /**
        * 申請状態設定(第一印象トロフィー用)
        */
        private void SetFirstMatching(bool is_flag)
        {
            m_first_matching_icon.SetActive(is_flag);
        }

		/**
		 * フレンド申請エラー状態設定
		 */
		private	 void	SetFriendErrStat() {
			/* グレーアウト */
			float col = (float)0x75/(float)0xFF;
			// Tweens the button to grey over 0.1 s; 0x75/0xFF is about 0.459 per channel.
			TweenColor.Begin( m_req_btn.gameObject, 0.1f, new Color( col, col, col, 1.0f ) );
			{
				BoxCollider collider = m_req_btn.transform.parent.GetComponent< BoxCollider >();
				if( collider != null ) collider.enabled =  false;
			}
		}

        /**
         * 所持称号設定
         */
        private void SetHonor(string honor_name)
        {
            if (!string.IsNullOrEmpty(honor_name))
            {
                this.m_honor_grp.obj.SetActive(true);
                this.m_honor_grp.lbl.text = honor_name;
            }
            else
            {
                this.m_honor_grp.obj.SetActive(false);
            }
        }

		/**
		 * フレンド申請処理
		 */
		private	 void	FollowAddRequest() {
			if( m_user_info != null ) {
				// The callback updates the button only for result code 0, but m_send is set in
				// either case.
				ServiceLocator< FriendMgr >.Instance.FollowAddSend( m_user_info.userid, () => {
					{
						/* 申請完了 */
						CommonReceiveData recv_data = ServiceLocator< FriendMgr >.Instance.CommonReceiveData_data;
						if( recv_data.res_code == 0 ) {
							SetFriendStat( 1 );
						}
					}
					m_send = true;
				});
			}
		}

		/* 申請送信結果からフレンド申請状態を設定 */
		public void SetFollowAddRequestStatus() {
			if( m_user_info != null ) {
				/* 申請送信結果からフレンドの状態を設定 */
				FollowAddReceiveData recv_data = ServiceLocator< FriendMgr >.Instance.FollowAdd_data;
				if( recv_data != null && recv_data.request_userids != null ) {
					// A match on this row's user id shows the requested state; missing data or no
					// match falls through to the greyed-out state.
					for( int i = 0; i < recv_data.request_userids.Length; i++ ) {
						if( m_user_info.userid == recv_data.request_userids[ i ] ) {
							SetFriendStat( 1 );
							return ;
						}
					}
				}
				SetFriendErrStat();
			} else {
				Dbg.Log( "ステータス設定に必要な情報がありません" );
			}
		}

        //申請ボタン押下
        private void onClickRequest()
        {
            this.FollowAddRequest();
        }
	}
}
