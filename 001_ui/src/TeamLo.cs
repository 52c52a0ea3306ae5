/*
 * Runs a team battle lobby screen that searches for rooms and lists them. Open raises an input
 * wall, opens the side, back and update components and sends a first search. RoomSearch only
 * raises a request flag; OnUpdate sends the real search once enough time has passed since the last
 * update, using the side component's search data. RoomSearchSend can stop early with a deck limit
 * warning; otherwise it marks the screen busy and refills the list when the response arrives. Menu
 * callbacks are registered in PostStart and cleared on destroy or on a menu scene change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TeamLo : TSceneBaseBehaviourSingleton<TeamLo> {
	/// <summary>
	/// Raised by notifySelectRoom, and only after TeamBtMgr accepts the room index;
	/// me_back_callback is raised by notifyBack.
	/// </summary>
	public event Action me_next_callback;
	public event Action me_back_callback;

	#region publicプロパティ

	public bool isOpen {
		get { return this.isOpen_; }
	}
	public TeamStSearch search {
		get { return this.search_; }
		set { this.search_ = value; }
	}
	public int searchDeckId {
		get {
			return this.searchDeckId_;
		}
		private set {
			this.searchDeckId_ = value;
		}
	}

	public bool eventFocus;

	#endregion // publicプロパティ

	#region Private MonoBehavior Properties

	[SerializeField] private TeamLoRoomList m_list;
	[SerializeField] private TeamLoSideBtn m_side_btn;
	[SerializeField] private TeamLoBackBtn m_back_btn;
	[SerializeField] private TeamLoUpdateBtn m_update_btn;

	#endregion
	
	#region Private Field

	/// <summary>
	/// True while a RoomShowSend response is outstanding; while it is set, notifyBack does nothing.
	/// </summary>
	private bool m_is_busy;							// 動作中
	/// <summary>
	/// Starts at construction time, so a request made right after the screen is created still waits
	/// out the full interval.
	/// </summary>
	private DateTime m_last_update_time = DateTime.Now;	// 最終更新時間
	private bool m_update_request;					// 更新リクエスト
	/// <summary>
	/// Seconds, compared with TimeSpan.TotalSeconds in OnUpdate.
	/// </summary>
	private readonly float SEARCH_UPDATE_TIME = 3.0f;	// 検索の更新時間
	private bool isOpen_;							// 開かれているか
	private TeamStSearch search_;					// 検索
	private int searchDeckId_;						// 検索デッキID

	#endregion

	#region event callback
	
	// シーン破棄
	protected override void OnDestroy() {
		// Menu callbacks are cleared first so the menu no longer calls into this destroyed screen.
		this.ResetMenuCallback();
		base.OnDestroy();
	}
	
	#endregion

	#region public Method
	// スタート関数
	protected override IEnumerator PostStart() {
		this.SetMenuCallback();

		if(  TSingleton<EventPageMgr>.instanceNoCreate != null ) {
			this.eventFocus = TSingleton<EventPageMgr>.instanceNoCreate.IsFocusFlg;
		}
		
		TextureMgr.loadAsyncSceneBg(
			"05_Image_Assets/bg/Bg_Cmn01",
			"Bg_Deck00/Bg_Deck00",
			this
		);

		yield return null;
	}

	// 更新
	protected override void OnUpdate() {
		if( this.m_update_request ) {
			// 最終更新から指定時間すぎているか
			TimeSpan span = DateTime.Now - this.m_last_update_time;
			// Example: if the last update was at 10.0 s and RoomSearch runs at 11.0 s, the search
			// goes out on the first frame at or after 13.0 s. The wait wall stays up until then.
			if( this.SEARCH_UPDATE_TIME <= span.TotalSeconds ) {
				// 送信データ作成
				proto.TeamBattleMultiRoomSearchSendData send_data = this.m_side_btn.getSearchData();

				// 検索（情報更新）
				this.RoomSearchSend(send_data.pass, send_data.is_rookie, send_data.searchid, send_data.boss_groupid, send_data.bossid, false);

				// フラグ初期化
				this.m_update_request = false;

				// 最終更新日設定
				this.m_last_update_time = DateTime.Now;

				// 更新中表示クリア
				TSingleton<ScreenEffectMgr>.instance.clearWaitWall();
			}
		}
	}
	#endregion // publicメソッド

	#region public Overrideメソッド

	// 戻るが選択されました
	public override void notifyBack() {
		// 動作中だったら倒す
		if( this.m_is_busy ) { return; }
		// Back is also ignored while a throttled search is still waiting for OnUpdate to send it.
		if( this.m_update_request ) { return; }

		// コールバックフック
		if( this.me_back_callback != null ) {
			this.me_back_callback();
		}
	}

	#endregion // public Overrideメソッド

	#region public
	
	// ルーム選択
	public void notifySelectRoom(int idx) {
		// インデックス設定
		if( !TSingleton<TeamBtMgr>.instance.SetRoomIdx(idx) ) {
			// 起こり得ない、部屋一覧の更新が入っているはず
			return;
		}

		// コールバックフック
		if( this.me_next_callback != null ) {
			this.me_next_callback();
		}
	}

	// 入室開始
	public void Open() {
		//排他処理開始
		TSingleton<ScreenEffectMgr>.instance.wall();

		// 開かれているフラグON
		this.isOpen_ = true;

		//Menu:タイトルを切り替える
		TSceneBaseBehaviourSingleton<menu.Menu>.singleton.header.SetTitle( menu.Title.TeamLobbyFriendSearch , true);		

		// 子クラスの入室開始
		// 各コンポーネントを開始
		this.m_side_btn.Open(null);
		this.m_back_btn.Open(null);
		// Only the update button gets a completion callback; it clears the wall raised at the
		// start of Open.
		this.m_update_btn.Open(delegate {
			TSingleton<ScreenEffectMgr>.instance.clearWall();
		});

		// 自動更新
		// 入室要求ではルーム情報、部屋割り当てを送らないようにしているので
		// 今回はサーバに保持されているルーム情報を取得するために単体の検索を送ります

		if( this.eventFocus ){
			// eventFocus changes only searchid (4 instead of 0). Deck id and boss group are both
			// 0, so RoomSearchSend skips its deck-limit checks.
			RoomSearchSend(string.Empty, 0, 4, 0, 0, false);
		} else {
			RoomSearchSend(string.Empty, 0, 0, 0, 0, false);
		}
	}

	// 退室開始
	public void Close() {
		// 開かれているフラグOFF
		this.isOpen_ = false;
		
		//無条件で止める
		
		if(this.m_list.isOpen){
			// Each component is closed only if it reports itself open, and none is given a
			// completion callback.
			this.m_list.Close(null);
		}
		if(this.m_side_btn.isOpen){
			this.m_side_btn.Close(null);
		}

		if(this.m_back_btn.isOpen){
			this.m_back_btn.Close(null);
		}

		if(this.m_update_btn.isOpen){
			this.m_update_btn.Close(null);
		}
	}

	// 部屋検索
	public void RoomSearchSend(string pass, int is_rookie, int searchid, int boss_groupid, int deckId, bool is_auto) {
		// Recorded before any check, so searchDeckId keeps the requested deck even when the search
		// is refused.
		this.searchDeckId = deckId;

		// 部屋情報を全て削除する
		sbyte charId = TSingleton<CardMgr>.instance.select_deck_arthur_type;
		sbyte deckIndex = TSingleton<CardMgr>.instance.select_deck_arthur_type_idx;

		// The list is emptied and hidden up front. Each warning path reopens it with zero items; a
		// successful search refills it in the response callback.
		this.m_list.SetItemCount(0, false);
		this.m_list.Hide();

		proto.DeckLimitDeckInfo deckLimitDeckInfo;

		// A non-zero deckId takes precedence: the boss group check runs only when deckId is 0.
		if(deckId != 0) {
			deckLimitDeckInfo = TSingleton<TeamBtMgr>.instance.getDeckLimitDeckInfo(deckId, (ARTHUR_TYPE)charId, deckIndex);
			// Missing deck info lets the search continue. A warning is shown when either flag is
			// 0, and the flags are passed to the window as "== 1" booleans.
			if(deckLimitDeckInfo != null && (deckLimitDeckInfo.is_deck_ok == 0 || deckLimitDeckInfo.is_avatar_ok == 0)) {
				// 許可されていないデッキ
				proto.DeckLimitInfo deckLimitInfo = TSingleton<TeamBtMgr>.instance.getDeckLimitInfo(deckId);
				if(deckLimitInfo == null) {
					return;
				}

				this.search_.openDeckLimitWarningWindow(deckLimitInfo.text, deckLimitDeckInfo.is_deck_ok == 1, deckLimitDeckInfo.is_avatar_ok == 1);

				// リストをOpenし、クリアしないと表示されなくなってしまうため
				m_list.Open(null);
				m_list.SetItemCount(0);
				return;
			}
		} else if(boss_groupid != 0) {
			// This warning carries empty text and reports both deck and avatar as not allowed.
			if(TSingleton<TeamBtMgr>.instance.isWarningDeckForDeckLimitBossGroup(boss_groupid, (ARTHUR_TYPE)charId, deckIndex)) {
				// 許可されていないデッキ
				this.search_.openDeckLimitWarningWindow(string.Empty, false, false);

				// リストをOpenし、クリアしないと表示されなくなってしまうため
				m_list.Open(null);
				m_list.SetItemCount(0);
				return;
			}
		}
		
		// 排他フラグON
		this.m_is_busy = true;

		// The callback clears busy, restarts the update timer, opens and fills the list, and
		// refreshes the side window if that component still exists.
		this.search_.RoomShowSend(pass, is_rookie, searchid, boss_groupid, deckId, is_auto, delegate {
			// 排他処理フラグOFF
			this.m_is_busy = false;

			// 時刻更新
			this.m_last_update_time = DateTime.Now;

			// 開始
			this.m_list.Open(null);
			this.m_list.SetItem();

			if( this.m_side_btn != null ) { this.m_side_btn.updateSearchWindow(); }
		});
	}

	// 検索リクエストの発行
	public void RoomSearch() {
		// 更新リクエストフラグが立っていたら下す
		if( this.m_update_request ) { return; }

		// 更新リクエストON
		this.m_update_request = true;

		// 更新中に表示
		TSingleton<ScreenEffectMgr>.instance.waitWall();
	}

	// 自動部屋割り当て
	public void AutoRoomReserve(Action<bool> res_callback) {
		// 排他フラグON
		this.m_is_busy = true;

		// 送信データ作成
		proto.TeamBattleMultiRoomSearchSendData send_data = this.m_side_btn.getSearchData();

		// 通信開始
		this.search_.RoomShowSend(send_data.pass, send_data.is_rookie, send_data.searchid, send_data.boss_groupid, TSingleton<TeamBtMgr>.instance.mbossInfo.bossid, true, delegate {
			// 排他処理フラグOFF
			this.m_is_busy = false;

			// 割り当てられた部屋があるか
			bool is_exist = false;

			// 取得した値が存在するかチェック
			var roomData = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo;
			// is_exist becomes true only when the response holds a non-empty rooms array; index 0
			// is then selected before res_callback receives the result.
			if( roomData != null ) {
				if( roomData.rooms != null ) {
					// 自動割り当ての場合は非ストーリーなので既存ルームのインデックス「０」に割り当てられる
					is_exist = 0 < roomData.rooms.Length; 
				}
			}

			// 部屋が見つかったか
			if( is_exist ) {
				// 選択するルーム設定
				TSingleton<TeamBtMgr>.instance.SetRoomIdx(0);
			}

			// コールバック
			if( res_callback != null ) {
				res_callback(is_exist);
			}
		});
	}
	#endregion // publicメソッド

	#region メニュー用コールバック

	// Menuがタップされた時
	private void OnMenuOpen() {
		// 更新ボタンを閉じる
		this.m_update_btn.Close(null);
	}

	// Menuがタップされて閉じられた時
	private void OnMenuClose() {
		// Reverses OnMenuOpen: the update button closes while the menu is open and reopens here
		// without a callback.
		this.m_update_btn.Open(null);
	}

	// Menuのシーンが切り替わる時
	private void OnMenuSceneChg() {
		this.ResetMenuCallback();
	}

	/// <summary>
	/// Overwrites the menu's three callbacks with this screen's handlers, and does nothing if no
	/// Menu singleton exists.
	/// </summary>
	private void SetMenuCallback() {
		if( TSceneBaseBehaviourSingleton<menu.Menu>.singleton != null ) {
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuOpenCallback = this.OnMenuOpen;
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuCloseCallback = this.OnMenuClose;
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuChanegSceneCallback = this.OnMenuSceneChg;
		}
	}

	private void ResetMenuCallback() {
		if( TSceneBaseBehaviourSingleton<menu.Menu>.singleton != null ) {
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuOpenCallback = null;
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuCloseCallback = null;
			TSceneBaseBehaviourSingleton<menu.Menu>.singleton.onMenuChanegSceneCallback = null;
		}
	}

	#endregion
}
