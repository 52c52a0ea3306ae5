/*
 * Spends coins on full AP or BP heals and on raising the card, friend or card container limits.
 * CoinUseSend checks the extension limit, the cost and the balance locally. When a check fails it
 * shows an error dialog and returns false; otherwise it sends the request. OnUseCoin handles the
 * reply: it applies the returned user data, shows a result window and raises OnUseCoinFunc. The
 * result window is built asynchronously on first use, reused afterwards, and destroyed on scene
 * change by a handler registered once.
 */
using System;
using proto_cl;
using UnityEngine;
using ui.cmn;
using scene;


public class CoinCache : TSingleton<CoinCache>
{
	/// <summary>
	/// Set once the scene-change handler has been added, so the handler is not added twice.
	/// </summary>
	bool			m_scene_chg;						// シーン変更コールバックを登録したか
	CmnWindow06		m_res_window;						// 結果を表示するウィンドウ
	proto.CoinUseReceiveData m_receive_data;			// 結果で受け取った情報

	public event System.Action<proto.CoinUseReceiveData,proto.CommonReceiveData> OnUseCoinFunc;		// 通知用

	///----------------------------------------------------
	/// <summary>
	/// コイン使用リクエスト
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	///----------------------------------------------------
	public bool CoinUseSend(COIN_USE_TYPE type)
	{
		proto.UserInfo info = TSingleton<GameMgr>.hasInstance().User;

        // 各項目毎に、拡張上限に達していないか
        bool reached_upper_limit = true;
        // The flag is true when the purchase may go on. For the three extension types it stays
        // true only while the current count is below its limit; other types skip this check.
        switch (type)
        {
            case COIN_USE_TYPE.CARD_MAX_EXTEND:
                reached_upper_limit = info.card_max_extend < info.card_extend_limit;
                break;
            case COIN_USE_TYPE.FRIEND_MAX_EXTEND:
                reached_upper_limit = info.friend_max_extend < info.friend_extend_limit;
                break;
            case COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND:
                reached_upper_limit = info.card_container_max_extend < info.card_container_extend_limit;
                break;
        }

        // 拡張上限に達したら警告メッセージを表示
        if (!reached_upper_limit)
        {
            string msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 0);
            TSingleton<DialogMgr>.hasInstance().openErrorDialogDefault(msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return false;
        }


		// 消費するコインの数を先に取得
		int use_coin_num = 0;
		// Any type outside these five is logged and refused before anything is sent.
		switch( type ) {
		case COIN_USE_TYPE.AP_HEAL_FULL:		use_coin_num = Const.COIN_USE_AP_COIN_NUM;		break;
		case COIN_USE_TYPE.BP_HEAL_FULL:		use_coin_num = Const.COIN_USE_BP_COIN_NUM;		break;
        case COIN_USE_TYPE.CARD_MAX_EXTEND: use_coin_num = Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM; break;
        case COIN_USE_TYPE.FRIEND_MAX_EXTEND: use_coin_num = Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM; break;
        case COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND: use_coin_num = Const.COIN_USE_CARD_CONTAINER_MAX_EXTEND_COIN_NUM; break;
		default:
			UnityEngine.Debug.Log("設定されていないCoinUseSendを送信しようとした");
			return false;
		}

		// コイン不足
		if( TSingleton<GameMgr>.hasInstance().TotalCoin < use_coin_num )
		{
			// 各項目用のパラーメータを指定
			int strtable_no = -1;
			// Picks the SHOP message row for the shortfall: one each for AP and BP, and a shared
			// row for the three extensions.
			switch( type ) {
			case COIN_USE_TYPE.AP_HEAL_FULL:		strtable_no = 12;	break;
			case COIN_USE_TYPE.BP_HEAL_FULL:		strtable_no = 11;	break;
                case COIN_USE_TYPE.CARD_MAX_EXTEND: strtable_no = 10; break;
                case COIN_USE_TYPE.FRIEND_MAX_EXTEND: strtable_no = 10; break;
                case COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND: strtable_no = 10; break;
            }
            // エラー表示
            if( strtable_no != -1 ) {
				string msg = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, strtable_no);
				TSingleton<DialogMgr>.hasInstance().openErrorDialogDefault(msg, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}

			return false;
		}

		// true only means the request was sent; the outcome arrives in OnUseCoin.
		proto.CoinUseSendData data = new proto.CoinUseSendData();
		data.type = (int)type;
		proto_cl.ProtoMgr.instance.CoinUseSend(data);
		return true;
	}

    /// <summary>
    /// スタッツ拡張リクエスト
    /// </summary>
    public void CardMaxExtendSend()
    {


    }

	///----------------------------------------------------
	/// <summary>
	/// CorinUse受信データ
	/// </summary>
	/// <param name="data"></param>
	/// <param name="common"></param>
	///----------------------------------------------------
	public void OnUseCoin( proto.CoinUseReceiveData data, proto.CommonReceiveData common )
	{

		// A null reply is ignored. Any non-zero result code shows the server error and stops
		// before the user data is touched.
		if( data == null ) {
			return;
		}

		if( common.res_code != 0 ) {
			TSingleton<DialogMgr>.hasInstance().openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		// The user data is applied before the window opens and the event fires, so both run after
		// GameMgr holds the new values.
		TSingleton<GameMgr>.I.setUserInfo(ref data.user);

		// 結果
		OpenResultWindow(data);

		if ( OnUseCoinFunc != null )
		{
			OnUseCoinFunc( data, common );
		}
	}

	///----------------------------------------------------
	/// <summary>
	/// 結果ウィンドウを開く
	/// </summary>
	/// <param name="data"></param>
	///----------------------------------------------------
	void OpenResultWindow( proto.CoinUseReceiveData data )
	{
		// データを保存しておく
		m_receive_data = data;

		// 未生成
		if( m_res_window == null ) {
			// m_receive_data is stored before this point because the asynchronous creation
			// callback reads it later. The window is created only while none exists.
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, OnCreateResultWindow );
		} else {
			OnOpenResultWindow();	// 開く
		}
	}

	///----------------------------------------------------
	/// <summary>
	/// 結果ウィンドウ生成完了
	/// </summary>
	/// <param name="go"></param>
	///----------------------------------------------------
	void OnCreateResultWindow( GameObject go ) {

		// If creation or the component lookup fails, nothing is shown and m_res_window stays null,
		// so the next result tries to create it again.
		if( go == null ) {
			return;
		}

		m_res_window = go.GetComponent<CmnWindow06>();
		if( m_res_window == null ) {
			return;
		}

		// The OK handler is added once per created window, since this code runs only on creation.
		m_res_window.onCenterButtonFunc += () => { m_res_window.Close(); };		// OKで閉じる

		m_res_window.SetCenterButtonText( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 2 ) );	// OK

		// The window is hidden right after creation; OnOpenResultWindow calls Open when there is
		// text to show.
		go.SetActive(false);

		// 捨てるのでシーン変更時のコールバック登録
		if( !m_scene_chg ) {
			TSingleton<SimpleSceneMgr>.hasInstance().rendition_s_start_callback += OnChangeScene;
			m_scene_chg = true;
		}

		OnOpenResultWindow();	// すぐに開く
	}

	///----------------------------------------------------
	/// <summary>
	/// 結果ウィンドウを開く
	/// </summary>
	///----------------------------------------------------
	void OnOpenResultWindow() {
		
		// 各種項目用のパラメータ設定
		int strtable_no = -1;
		string str = string.Empty;
		// Only the three extension types have window text. AP and BP heals leave strtable_no at
		// -1, so nothing opens. Each text is formatted with the new maximum from the reply, such
		// as card_max.
		switch( (COIN_USE_TYPE)m_receive_data.type) {
            case COIN_USE_TYPE.CARD_MAX_EXTEND:
                strtable_no = 60;
                str = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 63, 0), m_receive_data.user.card_max);
                break;
            case COIN_USE_TYPE.FRIEND_MAX_EXTEND:
                strtable_no = 61;
                str = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 63, 1), m_receive_data.user.friend_max);
                break;
        case COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND:
            strtable_no = 64;
            str = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 63, 2), m_receive_data.user.card_container_max);
            break;
        }
		if( strtable_no != -1 ) {
			m_res_window.SetTitleText( StrTable.getString( StrTable.MAIN_ID.SHOP, strtable_no, 0 ) );
			m_res_window.SetBodyText( StrTable.convTag( str ) );
			m_res_window.Open();
		}
	}

	///----------------------------------------------------
	/// <summary>
	/// もし次のシーンも使用するかもしれないという変更
	/// </summary>
	///----------------------------------------------------
	void OnChangeScene() {
		// After the window is destroyed, the next result builds a new one. m_scene_chg stays set,
		// so the handler is not added again.
		if( m_res_window != null ) {
			GameObject.Destroy(m_res_window.gameObject);
			m_res_window = null;
		}
	}
}
