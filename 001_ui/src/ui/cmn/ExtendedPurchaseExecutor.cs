/*
 * Shows a shared purchase dialog that spends coins to raise the user's card, friend or warehouse
 * capacity. Open lazily calls Initialize, which requests the Cmn_WindowBuy02 window asynchronously
 * and hooks scene changes to Release; while the window is still loading, Open only remembers the
 * extension and OnCreateWindow reopens it on arrival. Open checks the user's extension limits,
 * fills the dialog texts and records in m_coin whether the coins fall short. The centre button
 * either hands off to ShortageCrystalExecutor or sends a coin-use request through CoinCache, and
 * both buttons close the window.
 */
using UnityEngine;

namespace ui.cmn
{
	/// <summary>
	/// カード容量と友だち枠を拡張するための共通処理.
	/// </summary>
	public class ExtendedPurchaseExecutor : TSingleton<ExtendedPurchaseExecutor> {
		/// <summary>
		/// 拡張種別.
		/// </summary>
		public enum Extension {
			None,
			Card,		// カード容量.
			Friend,		// 友だち枠.
			Warehouse	// 倉庫.
		}

		private   bool           m_init;		  // 初期化完了したかどうか.
		/// <summary>
		/// Set by Open and read by OnRun: true sends the user to the crystal purchase flow instead
		/// of spending coins.
		/// </summary>
		private   bool           m_coin;          // コインが足りないかどうか.
		private   CmnWindowBuy2  m_buy_window;	  // 共通ウィンドウ.
		/// <summary>
		/// Kept both for a deferred Open made before the window loads and for OnRun to choose the
		/// coin-use type.
		/// </summary>
		private   Extension      m_extension;     // 拡張種別.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ExtendedPurchaseExecutor()
		{}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		/// <returns>true:完了 false:失敗</returns>
		public bool Initialize()
		{
			// Repeated calls return early, so the window is requested and the scene callback added
			// only once per instance.
			if (m_init) { return true; }

			// 共通ウィンドウを呼ぶ.
			UIMgr.create2DAsync("Cmn_WindowBuy02", Global.ANCHOR.C, Global.LAYER.N, OnCreateWindow, this);

			// シーンが切り替わったタイミングで消して良い.
			TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback += OnChangeScene;

			// 初期化完了.
			m_init = true;
			return true;
		}

		/// <summary>
		/// ウィンドウ作成終了時.
		/// </summary>
		/// <param name="_go">ゲームオブジェクト.</param>
		private void OnCreateWindow(GameObject _go)
		{
			if (_go == null) {
				Dbg.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + ": [Cmn_WindowBuy02] 読み込み失敗");
				return;
			}
			m_buy_window = _go.GetComponent<CmnWindowBuy2>();
			if (m_buy_window == null) {
				Dbg.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + ": [Cmn_WindowBuy02] GetComponent<CmnWindowBuy2>失敗");
				return;
			}
			// 結果ボタンのコールバックを設定する.
			m_buy_window.onCenterButtonFunc	+= this.OnRun;
			// 終了ボタンのコールバックを設定する.
			m_buy_window.onCloseButtonFunc	+= this.OnClose;
			// 表示をオフにしておく.
			m_buy_window.gameObject.SetActive(false);
			// オープン実行.
			if (m_extension != Extension.None) { Open(m_extension); }
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		public void Release()
		{
			if (m_buy_window != null) {
				GameObject.Destroy(m_buy_window.gameObject);
				m_buy_window = null;
			}
			// シーンのコールバックを削除
			if (m_init) {
				TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback -= OnChangeScene;
			}
			// Release ends by calling TSingleton delete, and it is also what runs on each scene
			// change through OnChangeScene.
			TSingleton<ExtendedPurchaseExecutor>.delete();
		}

		/// <summary>
		/// シーン切り替え時のコールバック.
		/// </summary>
		private void OnChangeScene() { this.Release(); }

		/// <summary>
		/// オープン.
		/// </summary>
		/// <param name="_extension">拡張種別.</param>
		/// <return>実行されたかどうか</return>
		public bool Open(Extension _extension)
		{
			// 初期化されていない場合はする.
			if (!m_init && !Initialize()) {
				return false;
			}
			// While the window is still loading the call reports success, though nothing is shown
			// until OnCreateWindow calls Open again with the stored extension.
			if (m_buy_window == null) {
				m_extension = _extension;
				return true;
			}

			// 現在開いているなら何もしない.
			if (m_buy_window.isOpen) { return false; }

			// 種別が指定されていないなら何もしない.
			if (_extension == Extension.None) {
				return false;
			}

			// 所持情報を取っておく.
			proto.UserInfo hold		= TSingleton<GameMgr>.Instance.user_info;	// 所持ユーザ情報.
			int            coin_num = TSingleton<GameMgr>.Instance.TotalCoin;	// 所持クリスタル数

			// 拡張できないように対策(念のため)
			bool is_extend = true;
			// Each kind may be extended only while its extension count is below its limit, e.g.
			// card_max_extend 4 against card_extend_limit 5 allows one more, while 5 against 5
			// shows the error dialog instead.
			switch (_extension) {
			case Extension.Card:      is_extend = hold.card_max_extend      < hold.card_extend_limit;           break;
			case Extension.Friend:    is_extend = hold.friend_max_extend    < hold.friend_extend_limit;         break;
			case Extension.Warehouse: is_extend = hold.card_container_max_extend < hold.card_container_extend_limit;	break;
			}
			if (!is_extend) {
				string title = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 0);
				// エラーダイアログを表示.
				TSingleton<DialogMgr>.Instance.openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return false;
			}

			// 表示するメッセージを作る.
			string title_str  = string.Empty;
			string body_str	  = string.Empty;
			string info_str	  = string.Empty;
			switch (_extension) {
			case Extension.Card:
				title_str = StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 0);
				body_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 1), Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM, Const.COIN_USE_CARD_MAX_EXTEND_NUM);
				// The info line shows the current capacity and the capacity after one purchase,
				// e.g. card_max 100 plus an extend amount of 5 shows 100 and 105.
				info_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 2), hold.card_max, hold.card_max + Const.COIN_USE_CARD_MAX_EXTEND_NUM);
				break;
			case Extension.Friend:
				title_str = StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 0);
				body_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 1), Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM, Const.COIN_USE_FRIEND_MAX_EXTEND_NUM);
				info_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 2), hold.friend_max, hold.friend_max + Const.COIN_USE_FRIEND_MAX_EXTEND_NUM);
				break;
			case Extension.Warehouse:
				title_str = StrTable.getString(StrTable.MAIN_ID.SHOP, 64, 0);
				body_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 64, 1), Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_COIN_NUM, Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_NUM);
				info_str  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 64, 2), hold.card_container_max, hold.card_container_max + Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_NUM);
				break;
			}
			// タイトルセット.
			m_buy_window.SetTitleText(title_str);
			// 本文.
			string text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 0), body_str, info_str);
			m_buy_window.SetBodyText(StrTable.convTag(text));

			// 情報.
			string info_text   = string.Empty;
			string action_text = string.Empty;
			switch (_extension) {
			// m_coin is true when the coins held are below the cost of this extension; holding
			// exactly the cost counts as enough.
			case Extension.Card:      m_coin = coin_num < Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM;      break;
			case Extension.Friend:    m_coin = coin_num < Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM;    break;
			case Extension.Warehouse: m_coin = coin_num < Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_COIN_NUM; break;
			}
			Color info_col;
			if (m_coin) {
				info_text   = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 3);
				action_text = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 4);
				// The shortage text is drawn in a red of about (0.85, 0.14, 0.14); otherwise the
				// info text is white.
				info_col    = new Color(216.0f/255.0f, 36.0f/255.0f, 36.0f/255.0f);
			} else {
				info_text   = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 1), coin_num);	// これだけ.
				action_text = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 2);
				info_col    = Color.white;
			}
			m_buy_window.SetInfoText(info_text, info_col);
			// 実行ボタン.
			m_buy_window.SetCenterButtonText(action_text);

			// 拡張種別を覚えておく.
			m_extension = _extension;

			// ウィンドウを表示させる.
			m_buy_window.Open();
			return true;
		}

		/// <summary>
		/// 実行ボタンを押した時のコールバック.
		/// </summary>
		private void OnRun()
		{
			// クリスタルが足りない場合は、クリスタル購入ウィンドウを表示.
			if (m_coin) {
				TSingleton<ShortageCrystalExecutor>.Current.ExecShortageProcess();
			}
			else {
				// 使用種別.
				COIN_USE_TYPE type = COIN_USE_TYPE.sizeof_COIN_USE_TYPE;
				switch (m_extension) {
				case Extension.Card:      type = COIN_USE_TYPE.CARD_MAX_EXTEND;           break;
				case Extension.Friend:    type = COIN_USE_TYPE.FRIEND_MAX_EXTEND;         break;
				case Extension.Warehouse: type = COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND; break;
				}
				if (type != COIN_USE_TYPE.sizeof_COIN_USE_TYPE) {
					TSingleton<CoinCache>.Current.CoinUseSend(type);
				}
			}

			// 閉じる.
			m_buy_window.Close();
		}

		/// <summary>
		/// 終了ボタンを押した時のコールバック.
		/// </summary>
		private void OnClose()
		{
			m_buy_window.Close();
		}
	}
}
