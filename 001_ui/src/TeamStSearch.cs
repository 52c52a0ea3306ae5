/*
 * Runs the team-battle room-entry flow from deck selection, through the TeamLo room lobby,
 * reservation and entry, and the battle-server connection, ending in a switch to the team room
 * scene. PostStart defers setup until the chat-stamp callback fires. PretreatScene then waits for
 * card data, builds the deck-select window asynchronously, binds the button callbacks and sends
 * the first show request. m_page decides where back presses go, and m_is_busy blocks back input
 * and timer-driven requests while a request is in flight. Entry failures handled by OpenReEnter
 * can open an auto-matching window, whose OnUpdate countdowns retry reservation until a room is
 * got, the user cancels or time runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui;
using ui.cmn;
using ui.cardinfo;
using ui.common;
using ui.decksl;
using scene;
using tutorial;

/// スカウトページ.
public class TeamStSearch : TeamSt<TeamStSearch> {

	//! ページ enum
	private enum PAGE {
		DeckSl,						//!< デッキ選択
		Lo,							//!< ロビー
	}

	/// <summary>
	/// Picks the branch notifyBack takes. It starts as DeckSl (the enum default), becomes Lo in
	/// OnDeckOK, and returns to DeckSl in OnSelectRoomBack.
	/// </summary>
	private PAGE			m_page;					//!< ページ.
	/// <summary>
	/// Created at most once, thanks to the null check in Open. It is resumed when the user leaves
	/// the deck page by either button.
	/// </summary>
	private Scriptor		m_deck_select_scriptor;	//!< デッキ選択変更あいさつ.
	/// <summary>
	/// Created at most once, in OnDeckOK. It is resumed when the lobby is left by back or by a room
	/// choice.
	/// </summary>
	private Scriptor		m_member_scriptor;		//!< メンバーあいさつ.

	//! デッキ選択ウィンドウ
	private TeamLoDeckSelectWindow m_deckSelectWindow;

	//-------------------------
	// 部屋の自動検索用
	//-------------------------
	private CmnWindow06 windowAutoMatching;				//! マッチング中のUI
	/// <summary>
	/// Seconds left before auto-matching gives up. It is loaded from auto_search_time and is only
	/// decremented while non-negative, so it drops below zero once and stays there.
	/// </summary>
	private float		timerCloseAutoMatching;			//! ウィンドウ閉じるタイマー
	/// <summary>
	/// Seconds until the next AutoRoomReserve, derived as retry_interval / 1000; for example, 2500
	/// gives 2.5 seconds.
	/// </summary>
	private float		timerReSendAutoMatching;		//! 再度検索タイマー
	/// <summary>
	/// Set by the window's cancel button. OnUpdate only acts on it when no request is in flight, so
	/// a press during a request takes effect after the reply.
	/// </summary>
	private bool		isCancelAutoMatching = false;	//! 検索キャンセルボタンが押された

	public TeamStSearch() {
		return;
	}

	/// <summary>
	/// 追加シーン登録.
	/// </summary>
	protected override void registAddScenes() {
		base.registAddScenes();
		// Adds TeamLo after the base class's scenes; PretreatScene and later handlers reach it
		// through TeamLo.instance.
		m_addscene_list.Add( new AddScene( "TeamLo", true ) );
		return;
	}

	//! @override
	protected override void Awake() {
		base.Awake();
		return;
	}


	/// <summary>
	/// Start後処理
	/// </summary>
	protected override IEnumerator PostStart() {
		// チャットスタンプ初期表示をさせる.
		TSingleton<ChatStampMgr>.instance.stampShowSend(() => {
															// Scene preparation starts only when stampShowSend
															// calls back, not when PostStart finishes.
															StartCoroutine( PretreatScene() );
														});

		yield return null;	// stamp表示まち.
		yield break;
	}
	/// <summary>
	/// 各種準備.
	/// </summary>
	private IEnumerator PretreatScene() {

		// カードデータ読込待ち
		var card_mgr = TSingleton<CardMgr>.instance;
		// Polls once per frame until CardMgr is idle, so the deck UI opened later sees loaded card
		// data.
		while( card_mgr.is_busy ) {
			yield return null;
		}

		//　ルームでデッキ選択している時のウィンドウ
		UIMgr.create2DAsync( "TeamLo_DeckSelectWindow", Global.ANCHOR.C,  Global.LAYER.N, obj => {
			// If creation fails, m_deckSelectWindow stays null and every path that would open it
			// skips the call.
			if( obj == null ) { return;	}

			m_deckSelectWindow = obj.GetComponent<TeamLoDeckSelectWindow>();
			// Kept hidden until a reservation succeeds, either through RoomReserveSend or through
			// an auto-reserve in OnUpdate.
			obj.SetActive( false );

			if( m_deckSelectWindow == null ) { return; }

			// The window's OK enters the reserved room; its cancel withdraws the reservation.
			m_deckSelectWindow.OnRoomEntryFunc += OnSelectRoomOK;
			m_deckSelectWindow.OnRoomCancelFunc += OnRoomReserveCansel;


		}, this );



		TSingleton<TeamBtMgr>.instance.Initialize( TeamBtMgr.PLAY_MODE.ROOM_ENTER );
		// Gives TeamLo a back-reference to this page.
		TeamLo.instance.search = this;

		// コールバックバインド.
		DeckSl.instance.back_btn.click_callback += OnDeckBack;
		DeckSl.instance.ok_btn.click_callback += OnDeckOK;
		TeamLo.instance.me_back_callback += OnSelectRoomBack;
		// Bit 16 of ClBehaviorFlag skips the reservation step: the next button enters the room
		// directly instead of reserving first.
		if( ( TSingleton<GameMgr>.instance.ClBehaviorFlag & 16L ) != 0L ) {
			TeamLo.instance.me_next_callback += OnSelectRoomOK;
		} else {
			TeamLo.instance.me_next_callback += OnRoomReserve;
		}


		// 表示送信.
		ShowSend();

	}
	/// <summary>
	/// 表示送信.
	/// </summary>
	private void ShowSend() {
		// ロードなし.
		m_is_busy = true;

		// m_is_busy is cleared in the callback before the error check, so back input resumes even
		// after a failed show.
		TSingleton<TeamBtMgr>.instance.TeamBattleMultiShowSend(
			( CommonReceiveData cd ) => {
				m_is_busy = false;
				// On error, DeckLimitShowSend is not sent.
				if( CheckProtoShowError( cd ) ) { return; }	// Show送信が失敗した.
				// message: ID2718 [メモ]こちらのルームに表示するエラー
				DeckLimitShowSend();

			});
	}

	/// <summary>
	/// シーン開始時処理.
	/// </summary>
	protected override void Open() {
		DeckSl.instance.back_btn.ChangeSprite( DeckSlBackBtn.SPRITE.Home );
		OpenDeck();



		// message: ID2730 メモ
		// タイトル：＜チーム戦　ルーム入室＞デッキ選択時の解説(ScriptNo.229)
		// 本文：ルーム入室のデッキ選択画面	
		//デッキを選択してください。
		//「バトル開始」を押すと選択したデッキで
		//ルーム内の他プレイヤーとバトルを開始します。
		// 【Scripter挙動】
		// ハードのタイミング。デッキが確定する前のタイミング。
		// Next
		if( m_deck_select_scriptor == null ) {
			// runScript can return null; in that case no ScriptPause handler is attached.
			m_deck_select_scriptor = TSingleton<TutorialMgr>.instance.runScript( TUTORIAL_FLAG.TEAMBT_MULTIDECKSELECT );
		}
		if( m_deck_select_scriptor != null ) {
			// The script's ScriptPause signal pauses it through OnScriptPause; OnDeckBack and
			// OnDeckOK resume it.
			m_deck_select_scriptor.AddSignalFunc( "ScriptPause",	OnScriptPause );
		}

		return;
	}

	/// <summary>
	/// 破棄時処理.
	/// </summary>
	protected override void OnDestroy() {
		// Releases the auto-matching window before base cleanup, so no dangling reference remains.
		if( windowAutoMatching != null ) {
			GameObject.Destroy( windowAutoMatching );
			windowAutoMatching = null;
		}


		base.OnDestroy();

		return;
	}

	// @Override
	protected override void OnUpdate() {

		// マッチングウィンドウ処理
		if( IsOpenAutoMatchingWindow() ) {
			// 閉じる時間のタイマー処理
			if( timerCloseAutoMatching >= 0.0f ) {
				// The >= 0 guard stops the countdown once expired, so the expiry branch runs on
				// the frames that follow.
				timerCloseAutoMatching -= Time.deltaTime;
			}

			// Expiry waits until no request is in flight. It then closes the window and shows a
			// one-button dialog whose button restarts the room search.
			if( timerCloseAutoMatching < 0.0f ) {
				// マッチングを終了して検索を終了する
				if( m_is_busy == false ) {
					CloseAutoMatchingWindow();


					// 空のルームを見つけたのでルーム検索を開始する。
					TSingleton<DialogMgr>.instance.openOneBtnDialog(
						StrTable.getString( StrTable.MAIN_ID.PVP, 0, 20 ),
						StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 66 ),
						StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 2 ),
						null, null, null,
						() => {
							if( TeamLo.instance != null ) {
								TeamLo.instance.RoomSearch();
							}
						},
						Global.LAYER.N);
				}
			} else {
				// 検索実行
				if( m_is_busy == false ) {

					// キャンセルボタンが押された
					if( isCancelAutoMatching ) {
						// Cancel is checked before the resend timer, so a cancel wins over a retry
						// due in the same frame.
						CloseAutoMatchingWindow();
						isCancelAutoMatching = false;

						if( TeamLo.instance != null ) {
							TeamLo.instance.RoomSearch();
						}

						return;
					}



					if( timerReSendAutoMatching >= 0.0f ) {
						timerReSendAutoMatching -= Time.deltaTime;
					}

					if( timerReSendAutoMatching < 0.0f ) {
						if( TeamLo.instance != null ) {
							// 時間をリセット
							timerReSendAutoMatching = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.auto_search_time;
							m_is_busy = true;

							TeamLo.instance.AutoRoomReserve( ( bool isGetRoom ) => {

								// A true result means a room was reserved, so the window closes
								// and deck selection opens for that room.
								if( isGetRoom ) {
									// 予約入室成功
									CloseAutoMatchingWindow();

									// デッキ選択を開く
									if( m_deckSelectWindow != null ) {
										m_deckSelectWindow.Open();
									}

									isCancelAutoMatching = false;
								}

								// Runs on success and failure alike. After success the window is
								// closed, so OnUpdate stops retrying even though the timer is
								// rescheduled.
								m_is_busy = false;
								// For example, a retry_interval of 3000 schedules the next attempt
								// 3.0 seconds later.
								timerReSendAutoMatching = ( (float)TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.retry_interval / 1000.0f );

							} );

						}
					}
				}

			}
		}
	}

	/// <summary>
	/// 戻るボタン通知
	/// </summary>
	public override void notifyBack() {
		// Back input is ignored while a request is in flight.
		if( m_is_busy ) { return; }	// proto送信中.
		switch( m_page ) {
		case PAGE.DeckSl:
			// Open card or sphere info windows take the back press before the deck page does.
			if( CardInfoWindow.instance.isOpen() ) {
				CardInfoWindow.instance.notifyBack();
			} else if( SphrInfoScene.instance != null && SphrInfoScene.instance.isOpen ) {
				SphrInfoScene.instance.notifyBack();
			} else {
				OnDeckBack();
			}
			break;
		case PAGE.Lo:
			TeamLo.instance.notifyBack();
			break;
		}

		return;
	}

	/// <summary>
	/// 入室要求送信
	/// </summary>
	/// <param name="s">ルームのpassword指定.</param>
	/// <param name="evt_id">event ID指定.</param>
	/// <param name="difficulty">バトル難易度.</param>
	/// <param name="max_player">ユーザ人数指定.</param>
	/// <param name="winning_per">勝利率.</param>
	/// <param name="cb">コールバック.</param>
	public void RoomShowSend(
		string s,
		int evt_id,
		int difficulty,
		int max_player,
		int winning_per,
		bool isSendSort,
		Action cb )
	{
		Action callback = cb;

		TSingleton<TeamBtMgr>.instance.TeamBattleMultiRoomSearchSend(
			s,
			evt_id,
			difficulty,
			max_player,
			winning_per,
			isSendSort,
			( CommonReceiveData cd ) => {
				// On a show error the caller's callback is never invoked.
				if( CheckProtoShowError( cd ) ) { return; }	// Show送信が失敗した.
				callback();
			});
	}

	/// <summary>
	/// 最初のメニューに戻る処理.
	/// </summary>
	protected override void GoToTopPage() {

		// Closes the lobby only if open, then returns to deck selection.
		if( TeamLo.instance.isOpen ) {
			TeamLo.instance.Close();
		}

		OpenDeck();
	}


	/// <summary>
	/// 4. use event/multi /room/reserve
	/// </summary>
	private void RoomReserveSend() {
		TSingleton<TeamBtMgr>.instance.TeamBattleMultiRoomReserveSend((CommonReceiveData cd) => {

			// A non-zero code means the deck window stays closed. -3208 leads to the re-enter
			// dialog; any other code goes to the generic start-error handling.
			if( cd.res_code != 0 ) {
				if( cd.res_code == -3208 ) {
					// 自分はルーム参加中.
					OpenReEnter();
				} else {
					CheckProtoStartError( cd );
				}
				return;
			}

			if(m_deckSelectWindow != null) { m_deckSelectWindow.Open(); }

		});
	}

	/// <summary>
	/// 入室要求の取り消し。
	/// </summary>
	private void RoomReserveCancelSend() {
		TSingleton<TeamBtMgr>.instance.TeamBattleMultiRoomReserveCancelSend((CommonReceiveData cd) => {

			if( cd.res_code != 0 ) {
				CheckProtoStartError( cd );
				return;
			}

		});
	}

	/// <summary>
	/// 5. use event/multi /room/enter
	/// </summary>
	private void RoomEnterSend() {
		// Entry runs in three chained stages: the enter request, the battle-server connect, and
		// the battle-server room-enter request. Each stage pairs waitWall with clearWaitWall, and
		// m_is_busy is held across stages.
		m_is_busy = true;
		TSingleton<ScreenEffectMgr>.instance.waitWall();	// 画面タッチ抑制.
		TSingleton<TeamBtMgr>.instance.TeamBattleMultiRoomEnterSend((CommonReceiveData cd) => {
			m_is_busy = false;
			TSingleton<ScreenEffectMgr>.instance.clearWaitWall();	// 画面タッチ抑制解除.

			if( cd.res_code != 0 ) {
				if( cd.res_code == -3202 ) {
					// ルームの人数満員.
					OpenReEnter();
				} else if( cd.res_code == -3208 ) {
					// 自分はルーム参加中.
					OpenReEnter();
				} else {
					CheckProtoStartError( cd );
				}
				return;
			}
			// Busy is set again for the connect stage. It remains true on success because the
			// scene changes.
			m_is_busy = true;
			TSingleton<ScreenEffectMgr>.instance.waitWall();	// 画面タッチ抑制.

			TSingleton<TeamBtMgr>.instance.BattleSvConnect( ( bool b ) => {
				TSingleton<ScreenEffectMgr>.instance.clearWaitWall();	// 画面タッチ抑制解除.
				if( b ) {
					TSingleton<ScreenEffectMgr>.instance.waitWall();	// 画面タッチ抑制.
					TSingleton<TeamBtMgr>.instance.BattleSvRoomEnterRequest( delegate( int res_code, string res_str ) {
						TSingleton<ScreenEffectMgr>.instance.clearWaitWall();	// 画面タッチ抑制解除.
						if( res_code != 0 ) {
							// On rejection, the code disconnects first; busy is cleared and the
							// dialog chosen only inside the disconnect callback.
							TSingleton<BattlesvMgr>.instance.Disconnect( true, delegate() {
								m_is_busy = false;
								if( res_code == -3202 || res_code == -3208 ) {
									// ルームの人数満員、または自分はルーム参加中.
									OpenReEnter();
								} else {
									// Other codes show the server's message, and closing that
									// dialog restarts the room search.
									TSingleton<DialogMgr>.instance.openErrorDialog( res_str, delegate( GameObject caller ) {
										TSingleton<DialogMgr>.instance.onErrorDialogClose( caller );
										if( TeamLo.instance != null ) {
											TeamLo.instance.RoomSearch();
										}
									}, null );
								}
							} );
						} else {
							// Success closes the lobby and schedules the team room scene, with
							// m_is_busy left true so no further back input is handled.
							TeamLo.instance.Close();
							TSingleton<SimpleSceneMgr>.instance.setNextSceneID( (int)SCENE_ID.SCENE_TEAMROOM, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT );
						}
					} );
				} else {
					// A failed connect goes straight to the re-enter dialog, with no disconnect
					// step.
					m_is_busy = false;
					OpenReEnter();
				}
			}, false /* ルーム参加直後は、マルチ画面状態に居ない為、最新化できない。 */ );
		});
	}

	/// <summary>
	/// プロトコルエラーのダイアログを作成.
	/// </summary>
	private void OpenReEnter() {
		// TeamBt用テキスト取得
		string text = StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 61 );	// 「満員」
		// Lines are joined with <br> tags, and the joined text passes through StrTable.convTag
		// before display.
		text += "<br>";
		// The room name and difficulty come from TeamBtMgr's current boss group and boss info.
		text += string.Format( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 62 ), TSingleton<TeamBtMgr>.instance.mbossGrpInfo.name );	// 「ルーム：{0}」
		text += "<br>";
		text += string.Format( StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 63 ), TSingleton<TeamBtMgr>.instance.mbossInfo.difficulty );	// 「レベル：{0}」

		TSingleton<DialogMgr>.instance.openTwoBtnScrollDialog(
			StrTable.getString( StrTable.MAIN_ID.TEAM_BATTLE, 20, 60 ),			// 「部屋に入室できません。」
			StrTable.convTag( text ),
			StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 0 ),				// 「戻る」
			StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 10 ),				// 「再検索」
			delegate() {															// 「戻る」callback
				// The first button starts auto-matching; the second restarts the room search.
				OpenAutoMatchingWindow();
			},
			delegate() {															// 「再検索」callback
				if( TeamLo.instance != null ) {
					TeamLo.instance.RoomSearch();
				}
			},
			null, null,
			Global.LAYER.N );
	}

	//! デッキ選択キャンセルボタン
	private void OnDeckBack() {
		// Resumes the deck tutorial script, which may have been paused by its ScriptPause signal.
		CloseDeck();
		GoToHome();	// マルチ画面へ戻る.
		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}
	}
	//! デッキ選択OKボタン
	private void OnDeckOK() {
		CloseDeck();

		// m_page switches before TeamLo opens, so the next back press routes to TeamLo.
		m_page = PAGE.Lo;
		TeamLo.instance.Open();

		// message: ID3139 メモ.
		// タイトル：チーム戦_ルーム入室
		// 本文：もともとスカウトされていたプレイヤーのメンバー選択画面開いた時
		// ＜ようこそ　明日野タマキから さんへ＞
		// あいさつを受けたら「閉じる」でゲーム再開！

		// 【Scripter挙動】
		// ハードのタイミング
		// Next
		if( m_member_scriptor == null ) {
			m_member_scriptor = TSingleton<TutorialMgr>.instance.runScript( TUTORIAL_FLAG.TEAMBT_MULTIMEMBER );
		}
		if( m_member_scriptor != null ) {
			m_member_scriptor.AddSignalFunc( "ScriptPause",	OnScriptPause );
		}



		// The deck script is resumed because the deck page is being left.
		if( m_deck_select_scriptor != null ) {
			m_deck_select_scriptor.pause( false );
		}

	}

	//! 入室部屋選択キャンセルボタン
	private void OnSelectRoomBack() {
		TeamLo.instance.Close();
		m_page = PAGE.DeckSl;
		OpenDeck();

		if( m_member_scriptor != null ) {
			m_member_scriptor.pause( false );
		}
	}
	//! 入室部屋選択OKボタン
	private void OnSelectRoomOK() {
		// The member script is resumed at once, before the entry result is known.
		RoomEnterSend();

		if( m_member_scriptor != null ) {
			m_member_scriptor.pause( false );
		}
	}

	// 入室予約を送信する
	private void OnRoomReserve() {
		RoomReserveSend();
	}

	// 入室予約を取り消す
	private void OnRoomReserveCansel() {
		RoomReserveCancelSend();
	}

	//----------------------
	// 他


	private void OnScriptPause( ScriptorBase a_cScriptor ) {
		// Pauses whichever script raised the signal; the page handlers later resume it with
		// pause(false).
		a_cScriptor.pause( true );
	}

	// 自動マッチングウィンドウを開く
	private void OpenAutoMatchingWindow() {
		// This guard prevents a second open from resetting running timers.
		if( IsOpenAutoMatchingWindow() ) {
			return;
		}

		// Both countdowns and the cancel flag are reset on every real open.
		timerCloseAutoMatching	= TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.auto_search_time;
		timerReSendAutoMatching = ( (float)TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.retry_interval / 1000.0f );
		isCancelAutoMatching	= false;

		// Reuse restores the body text and cancel button, which the cancel handler may have
		// changed.
		if( windowAutoMatching != null ) {
			windowAutoMatching.SetBodyText( StrTable.getString( 200, 20, 64 ) );
			windowAutoMatching.SetActiveCenterButton( true );
			windowAutoMatching.Open();

			return;
		}

		// The wall is cleared before the null checks in the callback, so it lifts even if creation
		// fails.
		TSingleton<ScreenEffectMgr>.instance.createWall();	// オブジェクト生成中にタップすると沢山生成されてしまうのを防ぐ
		UIMgr.create2DAsync( "Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, obj => {
			TSingleton<ScreenEffectMgr>.instance.clearCreateWall();	// 作成しおわったので、生成防止を解除

			if( obj == null ) { return; }

			windowAutoMatching = obj.GetComponent<CmnWindow06>();
			if( windowAutoMatching == null ) { return; }

			windowAutoMatching.SetActiveCenterButton( true );
			// The handler is attached only at creation; reopening through the reuse branch does
			// not add it again.
			windowAutoMatching.onCenterButtonFunc += () =>
			{
				isCancelAutoMatching = true;

				// 通信started状態
				if( m_is_busy ) {
					// When a request is in flight the cancel waits for the reply, so the body text
					// changes and the button hides to prevent repeat presses.
					windowAutoMatching.SetBodyText( StrTable.getString( 200, 20, 67 ) );
					windowAutoMatching.SetActiveCenterButton( false );
				}
			};

			windowAutoMatching.SetTitleText( StrTable.getString( 240, 0, 20 ) );												// 「チーム戦」
			windowAutoMatching.SetBodyText( StrTable.getString( 200, 20, 64 ) );												// アニメーションの後に表示する文字
			windowAutoMatching.SetCenterButtonText( StrTable.getString( 100, 0, 11 ) );											// 「キャンセル」

			windowAutoMatching.SetAutoClose( false );

			windowAutoMatching.Open();

		}, this );
	}

	// 自動マッチングウィンドウをしまう
	public void CloseAutoMatchingWindow() {
		if( IsOpenAutoMatchingWindow() ) {
			windowAutoMatching.Close();
		}
	}

	// 自動マッチングウィンドウが開いているかどうかを取得
	public bool IsOpenAutoMatchingWindow() {
		// Counts as closed while the window is still being created asynchronously.
		return ( windowAutoMatching != null && windowAutoMatching.isOpen );
	}

	// 7369: [不具合]スキルレベル上限値を超えたカードの解放制限値を超えた場合の「デッキ編集」表示を追加
	public void openDeckLimitWarningWindow( string text, bool isOpenDeckSl, bool isOpenPartsPP ) {
		// Does nothing when DeckSl has no instance.
		if( DeckSl.instance == null ) { return; }
		DeckSl.instance.openDeckLimitWarningWindow( text, isOpenDeckSl, isOpenPartsPP );
	}


}
