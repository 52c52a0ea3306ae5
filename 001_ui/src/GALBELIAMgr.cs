#if UNITY_ANDROID

using UnityEngine;
using System;

public class GALBELIAMgr : TMonoBehaviourSingleton<GALBELIAMgr>
{
	// イベントハンドラ --------------------------------------------------
	public event Action me_monthry_purchase_callback;
	public event Action<proto.GalbeliaPurchaseProductCompleteReceiveData> me_purchase_callback;
	public event Action me_reload_callback;
	//---------------------------------------------------------------------

	/// <summary>
	/// LantalixAdaptorBehaviourPlugin
	/// </summary>
	public DalriVio.LantalixAdaptorBehaviour _galbelia_plugin
	{
		get { return m_galbelia_plugin; }
	}

	/// <summary>
	/// 商品情報
	/// </summary>
	public proto.PurchaseProductGalbeliaInfo[] _products
	{
		get
		{
			if (null != m_show_data && null != m_show_data.products) {
				return m_show_data.products;
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// 所持ポイント
	/// </summary>
	public int _point
	{
		get { return m_user_galbelia_coin; }
		private set { m_user_galbelia_coin = value; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_galbelia_local_plugin = this.gameObject.AddComponent<GALBELIALocal>();

		m_galbelia_plugin = this.gameObject.AddComponent<DalriVio.LantalixAdaptorBehaviour>();
	}

	/// <summary>
	/// SQ機能が有効かどうか
	/// </summary>
	public bool IsEnable()
	{
		string session = GetLv1Sesstion();
		if (null == session) { return false; }
		if (string.Empty == session) { return false; }

		return true;
	}

	/// <summary>
	/// Sesseionの取得
	/// </summary>
	public string GetLv1Sesstion()
	{
		if (null == m_galbelia_local_plugin) {
			return string.Empty;
		}

		string session = m_galbelia_local_plugin.GetLv1Sesstion();
		if (null == session) {
			return string.Empty;
		}

		if (0 == session.Length) {
				return string.Empty;
		}

		int startpint = session.IndexOf ('=');
		if (-1 == startpint) {
				return string.Empty;
		}
		startpint++;

		return session.Substring (startpint, session.Length - startpint);
	}

	// SQコンテンツ--------------------------------------------------

	/// <summary>
	/// SQコンテンツを開く
	/// </summary>
	public void OpenUrlContent()
	{
		Application.OpenURL("http://an.market.example/apprecommend");
	}

	/// <summary>
	/// SQコンテンツを開く（上位）
	/// </summary>
	public void OpenUrlContentTop()
	{
		if (null == m_galbelia_local_plugin) {
			return;
		}
		string url = m_galbelia_local_plugin.GetUrlContentTop();
		if (null == url) {
			return;
		}
		if (string.Empty == url) {
			return;
		}

		Application.OpenURL(url);
	}

	/// <summary>
	/// ポイントを購入
	/// </summary>
	public void OpenUrlBuyPoint()
	{
		if (null == m_galbelia_local_plugin) {
			return;
		}
		string url = m_galbelia_local_plugin.GetUrlBuyPoint();
		if (null == url) {
			return;
		}
		if (string.Empty == url) {
			return;
		}

		Application.OpenURL(url);
	}

	/// <summary>
	/// ログイン
	/// </summary>
	public void OpenUrlLogin()
	{
		if (null == m_galbelia_local_plugin) {
			return;
		}
		string url = m_galbelia_local_plugin.GetUrlLogin();
		if (null == url) {
			return;
		}
		if (string.Empty == url) {
			return;
		}

		Application.OpenURL(url);
	}

	// --------------------------------------------------

	/// <summary>
	/// 月締めメッセージ
	/// </summary>
	/// <param name="__info"></param>
	public void SetMonthryPurchase(proto.MonthryPurchaseInfo __info)
	{
		m_monthry_purchase = __info;

		if (null != me_monthry_purchase_callback) {
			me_monthry_purchase_callback();
		}
	}

	/// <summary>
	/// 月締めメッセージ
	/// </summary>
	/// <param name="price"></param>
	public bool IsMonthryPurchase(int price)
	{
		if (null == m_monthry_purchase) { return false; }		// nullは制約無し
		if (m_monthry_purchase.max_currency < 0) { return false; }		// -1は登録していない
		if (m_monthry_purchase.max_currency == 0) { return true; }		// 0は無制限
		else {
			return m_monthry_purchase.now_currency + price <= m_monthry_purchase.max_currency;
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="__callback"></param>
	public void Show(Action<bool> __callback)
	{
		m_show_callback = __callback;

		proto.GalbeliaPurchaseProductShowSendData send_data = new proto.GalbeliaPurchaseProductShowSendData();

		send_data.sitesessionid = GetLv1Sesstion();
		send_data.purchase_hash = GetSesstionKey();

		proto_cl.ProtoMgr.instance.GalbeliaPurchaseProductShowSend(send_data);
	}

	/// <summary>
	/// 購入依頼
	/// </summary>
	/// <param name="__selectIndex"></param>
	public bool Purchase(int __selectIndex)
	{
		if (null == _products) {
			return false;
		}
		if (_products.Length <= __selectIndex) {
			return false;
		}

		m_selected_info = _products [__selectIndex];

		if (null == m_selected_info) {
			return false;
		}

		if (_point < m_selected_info.product_base.price) {
			DialogManager.Instance.SetLabel (
				StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 0),
				StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 10),
				StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 12));

			DialogManager.Instance.ShowSelectDialog (
				StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 0),
				StrTable.convTag(StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 11)),
				((bool __is_buy) => {
					if (__is_buy) {
						m_show_request = true;
						OpenUrlBuyPoint ();
					}
				}));
		} else {
			DialogManager.Instance.SetLabel (
				StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 2),
				StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 3),
				StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 12));

			DialogManager.Instance.ShowSelectDialog (
				StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 0),
				string.Format (StrTable.getString (StrTable.MAIN_ID.SHOP, 70, 1),
					m_selected_info.product_name,
					m_selected_info.product_base.price.ToString() + "P"),
				((bool __is_buy) => {
					if (__is_buy) {
						m_is_prev_bonus = TSingleton<GameMgr>.Instance.IsBonusPeriod;
						proto.PurchaseCheckSendData send_data = new proto.PurchaseCheckSendData();
						proto_cl.ProtoMgr.instance.PurchaseCheckSend(send_data);
					}
				}));
		}

		return true;
	}

	/// <summary>
	/// 復帰
	/// </summary>
	/// <param name="pauseStatus"></param>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && m_show_request) {
			Show(((bool __result) => {
				m_show_request = false;
				if (null != me_reload_callback) {
					me_reload_callback();
				}
			}));
		}
	}

	// MKサーバーのイベント ----------------------------

	/// <summary>
	/// 商品情報の受信
	/// </summary>
	/// <param name="__data"></param>
	/// <param name="__cmn_data"></param>
	public void onGalbeliaPurchaseProductShow(proto.GalbeliaPurchaseProductShowReceiveData __data, proto.CommonReceiveData __cmn_data)
	{
		// データ
		m_show_data = __data;

		if (__cmn_data.res_code != 0) {
			TSingleton<DialogMgr>.Instance.openErrorDialog (ref __cmn_data, (GameObject obj) => {
				TSingleton<DialogMgr>.Instance.onErrorDialogClose (obj);
				if (null != m_show_callback) {
					m_show_callback (false);
				}
			});

			return;
		}

		// アプリ内通貨、更新
		_point = __data.galbelia_coin;
		SetMonthryPurchase(__data.monthry_purchase);

		// 通常のコイン数を更新
		TSingleton<GameMgr>.Instance.setUserInfoCoin ( __data.coin, __data.coin_free );

		// ボーナス回数
		TSingleton<GameMgr>.Instance.setPurchaseBonusInfo ( __data.bonus );

		if (null == __data.monthry_purchase || __data.monthry_purchase.max_currency < 0) {
			// 年齢登録・一度だけ登録する
			OpenAgeRegisterWindow ();
		} else {
			// 開始の通知
			if (null != m_show_callback) {
				m_show_callback (true);
			}
		}
	}

	/// <summary>
	/// 購入可能チェック
	/// </summary>
	/// <param name="__data"></param>
	/// <param name="__cmn_data"></param>
	public void onPurchaseCheck(proto.PurchaseCheckReceiveData __data, proto.CommonReceiveData __cmn_data)
	{
		if (0 > __cmn_data.res_code)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault ( ref __cmn_data, DialogMgr.ERROR_DIALOG_CB.CLOSE );
		} else {
			// ボーナス回数
			TSingleton<GameMgr>.Instance.setPurchaseBonusInfo ( __data.bonus );

			if (m_is_prev_bonus && 0 == __data.is_bonus) {
				TSingleton<DialogMgr>.Instance.openOneBtnDialog (
					StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 30),
					StrTable.convTag (StrTable.getString (StrTable.MAIN_ID.SHOP, 80, 10)),
					StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 2),
					OnBuyCancel, null, null, null, Global.LAYER.N_NUM);
			} else if (!m_is_prev_bonus && 0 != __data.is_bonus) {
				// ボーナスを表示する
				TSingleton<DialogMgr>.Instance.openTwoBtnDialog (
					StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 13),
					StrTable.convTag (StrTable.getString (StrTable.MAIN_ID.SHOP, 80, 11)),
					StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 0),
					StrTable.getString (StrTable.MAIN_ID.COMMON, 0, 10),
					OnBuyContinue, OnBuyCancel, null, null, true, Global.LAYER.N_NUM);
			} else {
				GalbeliaPurchaseProductCompleteSend ();
			}
		}
	}

	/// <summary>
	/// 送信完了
	/// </summary>
	/// <param name="__data"></param>
	/// <param name="__cmn_data"></param>
	public void onGalbeliaPurchaseProductComplete(proto.GalbeliaPurchaseProductCompleteReceiveData __data, proto.CommonReceiveData __cmn_data)
	{
		proto.CommonReceiveData cmndata = __cmn_data;

		if (cmndata.res_code != 0) {
			TSingleton<DialogMgr>.Instance.openErrorDialog (ref cmndata, (
				GameObject obj) => {
				TSingleton<DialogMgr>.Instance.onErrorDialogClose (obj);
				if (cmndata.res_code == -5102)
				{
					Show((bool __result)=>{
						if(null != me_reload_callback)
						{
							me_reload_callback();
						}
					});
				}
			});

			return;
		}

		// アプリ内通貨、更新
		_point = __data.galbelia_coin;
		SetMonthryPurchase(__data.monthry_purchase);

		// 通常のコイン数を更新
		TSingleton<GameMgr>.Instance.setUserInfoCoin ( __data.coin, __data.coin_free );

		// ボーナス回数
		TSingleton<GameMgr>.Instance.setPurchaseBonusInfo ( __data.bonus );

		if (null != me_purchase_callback) {
			me_purchase_callback (__data);
		}

		// 広告トラッキング ==========================================
		if (null != __data.reward) {
			advertise.sdk.Advertise.TrackRevenue ( ((REWARD_TYPE) __data.reward [0].type).ToString (), ((int) __data.reward [0].num).ToString (), string.Empty);
		}
		// -----------------------------------------------------------
	}

	// ---------------------------------------------------------
	/// <summary>
	/// 年齢登録を開く
	/// </summary>
	void OpenAgeRegisterWindow()
	{
		if (null == m_age_win) {
			m_age_win = new ui.cmn.AgeRegisterExecutor ();
			m_age_win.OnCompleteAgeRegisterFunc += OnCompleteAgeRegisterFunc;
			m_age_win.OnCancelAgeRegisterFunc += OnCancelAgeRegisterFunc;
			m_age_win.Initialize ();
		}

		m_age_win.ExecAgeRegisterProcess ();
	}

	/// <summary>
	/// 年齢登録を終了
	/// </summary>
	void OnCompleteAgeRegisterFunc()
	{
		if (null != m_age_win) {
			m_age_win.Release ();
			m_age_win = null;
		}

	}

	/// <summary>
	/// 年齢登録をキャンセル
	/// </summary>
	void OnCancelAgeRegisterFunc()
	{
		if (null != m_show_callback) {
			m_show_callback (false);
		}
	}

	/// <summary>
	/// セッションキーを取得
	/// </summary>
	string GetSesstionKey()
	{
		GameMgr game_mgr = TSingleton<GameMgr>.Instance;
		if (null != game_mgr && null != game_mgr.userInfo) {
			string original_hash = game_mgr.userInfo.userid.ToString() + GetLv1Sesstion ();

			byte[] original_buffer = System.Text.Encoding.UTF8.GetBytes (original_hash);

			var sha1 = new System.Security.Cryptography.SHA1Managed ();

			return System.Convert.ToBase64String (sha1.ComputeHash (original_buffer));
		}
		return string.Empty;
	}

	/// <summary>
	/// SQMKサーバへリクエストを飛ばします
	/// </summary>
	void GalbeliaPurchaseProductCompleteSend()
	{
		proto.GalbeliaPurchaseProductCompleteSendData sendData = new proto.GalbeliaPurchaseProductCompleteSendData ();

		sendData.sitesessionid = GetLv1Sesstion();
		sendData.purchase_hash = GetSesstionKey();
		sendData.product_id = m_selected_info.product_base.productid;

		proto_cl.ProtoMgr.instance.GalbeliaPurchaseProductCompleteSend (sendData);
	}

	/// <summary>
	/// 買う
	/// </summary>
	void OnBuyContinue()
	{
		GalbeliaPurchaseProductCompleteSend ();
	}

	/// <summary>
	/// 衝動買い阻止
	/// </summary>
	void OnBuyCancel()
	{
		
	}

	/// <summary>
	/// SQMKデータローダ
	/// </summary>
	GALBELIALocal m_galbelia_local_plugin = null;
	/// <summary>
	/// SQMKライブラリプラグイン
	/// </summary>
	DalriVio.LantalixAdaptorBehaviour m_galbelia_plugin = null;
	/// <summary>
	/// 商品情報
	/// </summary>
	proto.GalbeliaPurchaseProductShowReceiveData m_show_data = null;
	/// <summary>
	/// 完了コールバック
	/// </summary>
	Action<bool> m_show_callback = null;
	/// <summary>
	/// リクエストを送っている
	/// </summary>
	bool m_show_request = false;
	/// <summary>
	/// 月締め
	/// </summary>
	proto.MonthryPurchaseInfo m_monthry_purchase = null;
	/// <summary>
	/// 年齢登録
	/// </summary>
	ui.cmn.AgeRegisterExecutor m_age_win = null;
	/// <summary>
	/// 選択した商品
	/// </summary>
	proto.PurchaseProductGalbeliaInfo m_selected_info = null;
	/// <summary>
	/// ボーナスの有無
	/// </summary>
	bool m_is_prev_bonus = false;

	Action onDaltalorAccountProduccReceiveCallback = null;

	public ui.cmn.ShortageCrystalExecutor.CrystalInfo[] _crystal_info = null;

	int m_user_galbelia_coin = 0;
}

#endif
