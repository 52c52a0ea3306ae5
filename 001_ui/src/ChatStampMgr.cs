/*
 * Keeps the player's chat stamps grouped by category, a most-recent-first use history saved in
 * PlayerPrefs, and a fixed-size favourite deck kept in step with the server. stampShowSend starts
 * the fetch, and onStampPartsShow rebuilds the category list and deck from the reply before
 * running the stored callback. getStampInfo searches only the built category list, so history
 * loading and deck updates resolve ids only after that reply has been handled. stampDeckSetSend
 * sends a deck only when it differs, and onStampDeckSet commits it on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スタンプ管理クラス
/// </summary>
public class ChatStampMgr : TSingleton<ChatStampMgr> {

	// スタンプの表示データ一覧	
	private List<StampData> m_stamp_list  = new List<StampData>();
	public List<StampData> stamp_list { get { return m_stamp_list; } }
	
	// スタンプを使った履歴リスト
	private List<StampCsvData> m_stamp_use_history = new List<StampCsvData>();
	
	// デッキ情報
	private List<StampCsvData> m_stamp_deck = new List<StampCsvData>();

	// 通信時のコールバック関数
	private Action			   m_callback;

	// 送信したデッキ情報
	private proto.StampDeckInfo	m_send_stamp_deck;		

	// 返答を受け取るコールバック関数
	private System.Action<bool> m_ret_callback;

	// 通信中フラグ
	private bool			m_isBusy;

	const string SAVE_STAMP_USE_HISTORY_KEY = "SaveStampUseHistoryKey";
	const char   SAVE_VALUE_SEPARATOR       = ',';		

	public enum KIND {
		HISTORY,		// 使用履歴
		MY_FAVORITE,	// ユーザーお気に入り設定
		CATEGORY,		// カテゴリインデックス. ここからカテゴリIdを指定する
	};

	//=================================================
	// 関数
	//=================================================
	public bool busy {						// プロパティ
		get { return m_isBusy; }
		private set { m_isBusy = value; }
	}

	// MyFavorite設定のチェック用
	public StampCsvData[] CloneMyFavoriteArray() {
		return m_stamp_deck.ToArray();
	}

	// KINDに対応した対象指定取得
	// [NOTE]同時に使用する場合はCloneすること
	public List<StampCsvData> GetStampCsvList(KIND kind) {
		// Returns the live list, not a copy. Values from CATEGORY upward index the built category
		// list, so (KIND)((int)KIND.CATEGORY + 1) gives the second non-empty category. An index
		// past the end gives null.
		if ( kind == KIND.HISTORY ) {
			return m_stamp_use_history;
		} else if ( kind == KIND.MY_FAVORITE ) {
			return m_stamp_deck;
		} else if ( (int)kind >= (int)KIND.CATEGORY ) {
			int idx = (int)kind - (int)KIND.CATEGORY;
			if ( idx < m_stamp_list.Count ) {
				return m_stamp_list[idx].data_list;
			}
		}
		
		return null;		// 指定が異常
	}

	// カテゴリ指定だと遅いので、順番配列に依存するなと怒られそう
	// [NOTE]同時に使用する場合はCloneすること
	public List<StampCsvData> GetStampCsvList(int category) {
		for ( int i = 0; i < m_stamp_list.Count; ++i ) {
			if ( m_stamp_list[i].display_order.category == category ) {
				return m_stamp_list[i].data_list;
			}
		}
		return null;
	}

	// StampIdを使用履歴に追加する
	public void addUsedStampToHistory(int stamp_id) {
		// An id that is not found resolves to null, and that null is moved to the front just like
		// a stamp. Remove followed by Insert(0) keeps each stamp in the list once, at the front.
		StampCsvData csv = this.getStampInfo(stamp_id);

        // 存在していたら削除
        m_stamp_use_history.Remove(csv);
		// 先頭に追加
        m_stamp_use_history.Insert(0, csv);

        // 使用履歴が最大数を超えていたら、溢れた最後尾を削除
        if (m_stamp_use_history.Count > Const.STAMP_DECK_STAMP_MAX) {
            // Only one entry is added per call, so removing the entry at index
            // STAMP_DECK_STAMP_MAX, the oldest, restores the cap.
            m_stamp_use_history.RemoveAt(Const.STAMP_DECK_STAMP_MAX);
        }
	}

	// スタンプの使用履歴を保存する
	public void onSaveStampHistory() {
		// スタンプID群をセットで保存するので、1行で扱う
		string value_str = string.Empty;
		// Writes the ids as "id,id," with a trailing separator, and stops at the first null entry.
		for ( int i = 0; i < m_stamp_use_history.Count; ++i ) {			
			StampCsvData csv = m_stamp_use_history[i];
			if ( csv == null) {
				break;
			}
			// 使用履歴にnullが入るタイミングで最後と思っていいのかな。。
			value_str += csv.id;
			value_str += SAVE_VALUE_SEPARATOR;
		}

		PlayerPrefs.SetString(SAVE_STAMP_USE_HISTORY_KEY, value_str);
        PlayerPrefs.Save();
    }

	// スタンプ使用履歴を読み込む
	public void onLoadStampHistory() {

		// クリア
		m_stamp_use_history.Clear();

		string value_str = PlayerPrefs.GetString(SAVE_STAMP_USE_HISTORY_KEY);

		string[]   split_strs  = Global.splitString(value_str, SAVE_VALUE_SEPARATOR, '"');
		for ( int i = 0; i < split_strs.Length; ++i ) {
			// The trailing separator leaves an empty last piece, which ends the loop. int.Parse
			// throws on any other piece that is not a number.
			if ( split_strs[i].Length <= 0 ) {
				// 終了条件
				break;
			}
			int stamp_id = int.Parse(split_strs[i]);
			StampCsvData csv = this.getStampInfo(stamp_id);
			// An id missing from the current category list ends loading, dropping it and every
			// later id. Every id is dropped if the list has not been built yet.
			if ( csv == null ) {
				// サーバーのstamp.csvtsvで対象のIDが出力されていない、ありえない状態
				break;
			}
			m_stamp_use_history.Add(csv);
		}
	}

	// 指定したStampCsvDataを返却する
	private StampCsvData getStampInfo(int stamp_id) {
		// Ids of 0 or below mean an empty deck slot and give null without a search.
		if ( stamp_id <= 0 ) {
			return null;
		}
		for ( int j = 0; j < m_stamp_list.Count; ++j ) {
			StampCsvData data = m_stamp_list[j].Get(stamp_id);
			if ( data != null ) {
				return data;
			}
		}
		return null;
	}

	// 通信用
	public void stampShowSend(System.Action callback) {
		this.busy = true;
		m_callback = callback;
		proto.StampShowSendData snd_data = new proto.StampShowSendData();
		proto_cl.ProtoMgr.instance.StampShowSend(snd_data);
	}

	// 返信後の処理 (内部でリストデータを作成する)
	public void onStampPartsShow(ref proto.StampShowReceiveData rcv_data, proto.CommonReceiveData common_rcv_data) {

		// Both lists are cleared before the result code is checked, so an error reply leaves them
		// empty and the deck with no slots.
		m_stamp_list.Clear();
		m_stamp_deck.Clear();

		if( 0 > common_rcv_data.res_code ) {
			TSingleton<DialogMgr>.hasInstance().openErrorDialogDefault(ref common_rcv_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
		else {
			// 取得情報からスタンプ内のスタンプ情報を作成			
			{
				if ( rcv_data.stampids != null ) {
					List<StampData> dispList = TSingleton<StampContainer>.hasInstance().sorted_regist_stamp_list;
					for ( int i = 0; i < dispList.Count; ++i ) {
						StampData data = new StampData();
						data.display_order = dispList[i].display_order;
						m_stamp_list.Add(data);
					}

					foreach ( int id in rcv_data.stampids ) {
						StampCsvData csv = TSingleton<StampContainer>.hasInstance().getStampData(id);
						if ( csv == null ) {
							continue;
						}
						// 一つだけ追加できる想定データなのでブレイクする
						for ( int cntr = 0; cntr < m_stamp_list.Count; ++cntr ) {
							// Each owned id goes to the first category whose Add accepts it. Ids
							// that StampContainer does not know are skipped.
							if ( m_stamp_list[cntr].Add(csv) ) {
								break;
							}
						}
					}

					// 要素数が0の場合は削除する
					for ( int i = m_stamp_list.Count-1; 0 <= i; --i ) {
						// Walking backwards keeps the indices of unvisited entries valid while
						// empty categories are removed.
						if ( 0 == m_stamp_list[i].data_list.Count ) {
							m_stamp_list.RemoveAt(i);
						}
					}
				}
			}

			// 初回とか無いかもしれないが nullデータの可能性があるので強制生成
			proto.StampDeckInfo DeckInfo = null;
			if (rcv_data.deck != null) {
				DeckInfo = rcv_data.deck;
			}
			if ( DeckInfo == null ) {
				// With no deck in the reply, an array of zero ids is used, and each zero resolves
				// to null through getStampInfo.
				DeckInfo = new proto.StampDeckInfo();
				// deck情報が nullでクライアントに通知される可能性がある
				DeckInfo.stampids = new int[Const.STAMP_DECK_STAMP_MAX];
			}
			// On this path the deck gets exactly STAMP_DECK_STAMP_MAX entries, null for empty or
			// unknown ids. stampDeckSetSend and onStampDeckSet index it slot by slot.
			for ( int i = 0; i < Const.STAMP_DECK_STAMP_MAX; ++i ) {
				var data = this.getStampInfo(DeckInfo.stampids[i]);

                // マイデッキにnull要素を追加することを許す
                m_stamp_deck.Add(data);
			}

			this.busy = false;
		}

		// The callback is cleared before it runs, so a callback that starts a new fetch can store
		// its own without it being wiped.
		var tmp = m_callback;
		m_callback = null;
		if ( tmp != null ) {
			tmp();
		}
	}

	// 通信用
	// 通信対象が存在しない場合は 通信問題になるので結果として成功した扱いにして通す
	// 対応部分増えると対応するほど BOOL返したい出してしまうなぁ
	public bool stampDeckSetSend(StampCsvData[] deck_arr, System.Action<bool> callBack) {
		
		if ( deck_arr == null ) {
			return false;
		}

		// 送信情報を先に組むのは、内部のデータと見比べたいから・・・
		m_send_stamp_deck = null;

		// まずはチェック
		for ( int i = 0; i < Const.STAMP_DECK_STAMP_MAX; ++i ) {
			// Compares slot by slot, with null read as 0. deck_arr and the current deck must each
			// hold at least STAMP_DECK_STAMP_MAX entries. For a current deck 3,0 and a new deck
			// 3,5, slot 1 differs, so the whole new deck 3,5 is sent.
			int new_id = (deck_arr[i] != null)?(deck_arr[i].id):0;
			int org = (m_stamp_deck[i] != null)?(m_stamp_deck[i].id):0;
			if ( new_id != org ) {
				// 変更箇所があるので送信リストデータを作成する
				proto.StampDeckInfo data = new proto.StampDeckInfo();
				data.stampids = new int[Const.STAMP_DECK_STAMP_MAX];
				for ( int j = 0; j < Const.STAMP_DECK_STAMP_MAX; ++j ) {
					data.stampids[j] = (deck_arr[j] != null)?(deck_arr[j].id):0;
				}
				m_send_stamp_deck = data;
				break;
			}
		}

		// false means nothing was sent and the callback will not run.
		if ( m_send_stamp_deck == null ) {
			// 送信情報は無い;
			return false;
		}

		m_ret_callback = callBack;
		proto.StampDeckSetSendData snd_data = new proto.StampDeckSetSendData();
		snd_data.deck = m_send_stamp_deck;
		proto_cl.ProtoMgr.instance.StampDeckSetSend(snd_data);
		return true;
	}


	// 返信のハンドリング デッキ情報を書き換える
	public void onStampDeckSet(ref proto.StampDeckSetReceiveData rcv_data, proto.CommonReceiveData common_rcv_data) {
		bool bSucc = false;
		if( 0 <= common_rcv_data.res_code ) {
			bSucc = true;
			// データのキャッシュ
			if ( m_send_stamp_deck != null ) {
				// The sent snapshot becomes the deck only after the server accepts it; on failure
				// the old deck stays.
				for ( int i = 0; i < Const.STAMP_DECK_STAMP_MAX; ++i ) {
					m_stamp_deck[i] = this.getStampInfo(m_send_stamp_deck.stampids[i]);
				}
				m_send_stamp_deck = null;
			}
		} else {
			TSingleton<DialogMgr>.hasInstance().openErrorDialogDefault(ref common_rcv_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
		// The callback is taken and cleared before the call, then given whether the update
		// succeeded.
		var tmp = m_ret_callback;
		m_ret_callback = null;
		if ( tmp != null ) {
			tmp(bSucc);
		}
	}

}
