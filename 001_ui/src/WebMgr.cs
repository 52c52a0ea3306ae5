/*
 * Hosts a single in-game web view, passes commands from the page into game-server requests, and
 * sends the results back by calling JavaScript functions in the page. _openWeb tears down any
 * earlier view, builds a new one and loads the URL, either inside the CmnWindowWebView window or
 * inside a caller-given rectangle. CallFromJS receives the messages the page sends and dispatches
 * them by prefix: some open a URL or close the view, and some call one of the *Send methods. Each
 * *Send method records itself in m_retrydata_list so that an HTTP error can offer a retry, and the
 * matching on* handler clears that entry and reports the result back to the page. initialize must
 * run first, because it starts the asynchronous load of the list of scenes the web page may switch
 * to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using proto;
using proto_cl;
using scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using ui.cmn;

#region WebMgr

//! ウェブ管理
public class WebMgr : TSingleton<WebMgr>
{
    /// <summary>
    /// Invoked at the very end of _closeWeb, after release, so the callback sees a manager with no
    /// web view. It is not reset there, so it runs on every later close until it is replaced.
    /// </summary>
    public System.Action m_close_action = null;

    //! WebCallFunc
    private delegate void WebCallFunc( params object[] values );
    //! WebChangeSceneData
    private class WebChangeSceneData
    {
        /// <summary>
        /// Holds the first field of one non-empty CSV line that does not start with '#'.
        /// isCanWebChangeScene compares the active scene name against it, case-sensitively.
        /// </summary>
        public string   scene_name = string.Empty;
    };
    //! RetryData
    private class RetryData
    {
        /// <summary>
        /// Send method to call again when the page sends "retry". showRetryDialog also compares
        /// this delegate with the four send methods to choose which error popup to show.
        /// </summary>
        public WebCallFunc  func;
        /// <summary>
        /// The same argument array the send received, so a retry resends identical data.
        /// </summary>
        public object[]     values;

        //! ctor
        public RetryData( WebCallFunc _func, params object[] _values )
        {
            func    = _func;
            values  = _values;
        }
    };

    //! csv file pass
    static readonly string  WEB_CHANGE_SCENE_CSV_FILE_PATH  = "web/web_change_scene.csv";


    //! コマンド1つ目のプレフィックス
    static readonly string  COMMAND_PREFIX                  = "unity:";
    //! UserAgent
    static readonly string  USER_AGENT                      = "kairisei-ma-app_android";
    //! メンテナンスのパラメータ名
    static readonly string  PARAM_MAINTENANCE_NAME          = "maintenance";
    //! 招待のパラメータ名
    static readonly string  PARAM_INVITE_NAME               = "invite";
    //! ユーザーIDのパラメータ名
    static readonly string  PARAM_USERID_NAME               = "userid";
    //! ショップIDのパラメータ名
    static readonly string  PARAM_SHOPID_NAME               = "shop_id";
    //! タグ名のパラメータ名
    static readonly string  PARAM_TAGNAME_NAME              = "tag_name";
    //! セッションキーのパラメータ名
    static readonly string  PARAM_SESSKEY_NAME              = "sess_key";
    //! タイプIDのパラメータ名
    static readonly string  PARAM_TYPEID_NAME               = "type_id";


    /// <summary>
    /// Set by _openWeb before loading and overwritten by StartLoad on every page load. FinishLoad
    /// reads it to find the shop ID and to decide whether to hide the close button.
    /// </summary>
    string              m_url               = null;       //!< URL
    WebViewObject       m_webview_obj       = null;       //!< WebViewObject
    /// <summary>
    /// Becomes true only once the view has been initialised and told to load. On the default-window
    /// path that happens inside the asynchronous window callback, so isOpen stays false, and
    /// closeWeb does nothing, until the prefab arrives.
    /// </summary>
    bool                m_is_open           = false;      //!< 表示中
    CmnWindowWebView    m_webview_wnd       = null;       //!< WebViewWindow
    /// <summary>
    /// Last pause state forwarded to the page. OnApplicationPause compares against it to drop
    /// repeated notifications.
    /// </summary>
    bool                m_pause_status      = false;      //!< true:停止中

    /// <summary>
    /// Holds at most one entry: every send clears the list before adding, every receive handler
    /// clears it, and so does release.
    /// </summary>
    List<WebMgr.RetryData>  m_retrydata_list = new List<WebMgr.RetryData>();   //!< RetryDataリスト
    /// <summary>
    /// -1 means no shop. FinishLoad sets it from the shop_id query parameter, and EventShopShowSend
    /// refuses to send while it is negative.
    /// </summary>
    int                     m_shop_id = -1;                                     //!< 表示するショップID
    /// <summary>
    /// Filled by the loadAsync callback, not inside initialize itself. Until that callback runs the
    /// list is empty, so every "scene:" command is ignored.
    /// </summary>
    List<WebChangeSceneData>m_webchangescenedata_list = new List<WebChangeSceneData>();   //!< WebChangeSceneDataリスト

    //! URL
    public string   URL  { get { return m_url; } }


    //! 開いてるか
    public bool isOpen
    {
        get {
            if ( m_webview_obj == null ){
                return false;
            }
            if ( m_is_open == false ){
                return false;
            }
            return true;
        }
    }


    #region 初期化、解放、有効チェック
    //!----------------------------------------------------------------------------
    //! @brief  初期化
    //!----------------------------------------------------------------------------
    public bool initialize()
    {
        // Calls release first, so a view or window from an earlier session is destroyed and any
        // pending retry is dropped before the scene list is reloaded. The method returns true
        // whether or not the CSV later loads.
        release();
        // 遷移可能シーンリスト取得
        loadWebChangeSceneData();
        return true;
    }

    //!----------------------------------------------------------------------------
    //! @brief  再初期化
    //!----------------------------------------------------------------------------
    public bool reinitialize()
    {
        // 遷移可能シーンリスト取得
        loadWebChangeSceneData();
        // Unlike initialize, this keeps the current view and retry state and only reloads the
        // list, which loadWebChangeSceneData clears first.
        return true;
    }

    //!----------------------------------------------------------------------------
    //! @brief  生成
    //!----------------------------------------------------------------------------
    public bool create()
    {
        // Calling create again while a view exists leaves that view in place, so _openWeb can rely
        // on having a view after release followed by create.
        if ( m_webview_obj != null ){
            return true;
        }
        // WebViewObjectを生成
        GameObject webviewobj  = new GameObject( "WebViewObject" );
        m_webview_obj = webviewobj.AddComponent<WebViewObject>();   //  WebViewObjectスクリプトを追加
        // The view object survives scene loads, so only release removes it; notifyChangeScene
        // closes the page but the object lives on until the next release.
        UnityEngine.Object.DontDestroyOnLoad( m_webview_obj.gameObject );

        return true;
    }

    //!----------------------------------------------------------------------------
    //! @brief  解放
    //!----------------------------------------------------------------------------
    public void release()
    {
        // Leaves m_shop_id, m_pause_status and the scene list untouched; only the view, the
        // window, the URL, the open flag and the retry entry are reset.
        m_url = null;
        if ( m_webview_obj != null ){
            UnityEngine.Object.Destroy( m_webview_obj.gameObject );
            m_webview_obj = null;
        }
        m_is_open       = false;
        m_retrydata_list.Clear();
        if ( m_webview_wnd != null ){
            UnityEngine.Object.Destroy( m_webview_wnd.gameObject );
            m_webview_wnd   = null;
        }
    }
    #endregion


    #region Web開く、閉じる
    //!----------------------------------------------------------------------------
    //! @brief  Webを開く
    //!----------------------------------------------------------------------------
    public void openWeb( string url, bool useUserAgent, Vector4 rect )
    {
        string info_url = TSingleton<SettingsMgr>.i.settings.info_url;
        if ( !string.IsNullOrEmpty( info_url ) ){
            if ( url.Contains( info_url ) ){
                url = appendGetParam( url, getWebInfoGetParam( false, false ) );
            }
        }
        // When useUserAgent is false, a null user agent is handed to the view.
        _openWeb( url, useUserAgent ? USER_AGENT : null, rect );
    }
    public void openWeb( string url, bool useUserAgent=true )
    {
        // Vector2.zero converts to Vector4.zero, which _openWeb treats as "open inside the default
        // side window".
        openWeb( url, useUserAgent, Vector2.zero );
    }

    //!----------------------------------------------------------------------------
    //! @brief  Webを閉じる
    //!----------------------------------------------------------------------------
    public void closeWeb()
    {
        _closeWeb();
    }


    //!----------------------------------------------------------------------------
    //! @brief  Webお知らせ(URL設定されているもの)を開く
    //!----------------------------------------------------------------------------
    public void openWebInfo( bool maintenance, bool invite, Vector4 rect )
    {
        string info_url = TSingleton<SettingsMgr>.i.settings.info_url;
        // With no info URL configured, nothing is opened and no sound or screen state changes.
        if ( string.IsNullOrEmpty( info_url ) ){
            return;
        }
        // Maintenance and invite flags appear as "true" parameters only when requested, ahead of
        // the user, session and type parameters.
        _openWeb( appendGetParam( info_url, getWebInfoGetParam( maintenance, invite ) ), USER_AGENT, rect );
    }
    public void openWebInfo( bool maintenance, bool invite )
    {
        openWebInfo( maintenance, invite, Vector2.zero );
    }

    //!----------------------------------------------------------------------------
    //! @brief  Webお知らせ(URL設定されているもの)を開く
    //!----------------------------------------------------------------------------
    public void openWebInfoChild( string url,  Vector4 rect )
    {
        // Appends the relative path straight onto info_url; no slash is inserted, so the path must
        // carry its own.
        string child_url = TSingleton<SettingsMgr>.i.settings.info_url + url;
        if ( string.IsNullOrEmpty( child_url ) ){
            return;
        }
        // Child pages get the same user, session and type parameters as the info page, but never
        // the maintenance or invite flags.
        _openWeb( appendGetParam( child_url, getWebInfoGetParam( false, false ) ), USER_AGENT, rect );
    }
    public void openWebInfoChild( string url )
    {
        openWebInfoChild( url, Vector2.zero );
    }


    //!----------------------------------------------------------------------------
    //! @brief  AppStoreを開く
    //!----------------------------------------------------------------------------
    public void openAppStore()
    {
        string url = getAppStoreURL();
        // Opens outside the app through Application.OpenURL; the embedded view, if any, stays as
        // it is.
        Application.OpenURL( url );
    }

    //!----------------------------------------------------------------------------
    //! @brief  AppStoreのURLを取得する
    //!----------------------------------------------------------------------------
    public string getAppStoreURL()
    {
        // URLを取得
        string url = string.Empty;
        // Picks one of two fixed store URLs by the settings.galbelia flag; when settings is null
        // the second URL is used.
        if ( TSingleton<SettingsMgr>.instance.settings != null && TSingleton<SettingsMgr>.instance.settings.galbelia ){
            url = "http://store.example/sp/site/Page/market/kairisei/top?index";
        }else{
            url = "https://play.google.com/store/apps/details?id=com.lanritix.kairisei_MA&hl=ja";
        }

        return url;
    }
    #endregion


    #region Web->Unity
    //!----------------------------------------------------------------------------
    //! @brief  Web->Unityのシリアルコード入力送信
    //!----------------------------------------------------------------------------
    public void SerialCodeEnterSend( params object[] values )
    {
        // While HTTP is busy the request is dropped without recording a retry, so the page gets no
        // reply at all.
        if ( TSingleton<HttpMgr>.i.isBusy() ){
            return;
        }
        ProtoMgr proto = ProtoMgr.instance;
        {
            SerialCodeEnterSendData    data     = new SerialCodeEnterSendData();
            // values[0] must be a boxed int for this cast; CallFromJS always passes 0.
            data.lineupid       = ( int )values[0];
            data.serialcode     = values[1].ToString();

            proto.SerialCodeEnterSend( data );

        }

        // Recorded after the request is handed to ProtoMgr, so a later notifyHttpError can offer
        // this exact request again.
        m_retrydata_list.Clear();
        m_retrydata_list.Add( new WebMgr.RetryData( SerialCodeEnterSend, values ) );
    }
    public void onSerialCodeEnter( ref SerialCodeEnterReceiveData data, CommonReceiveData cmn )
    {
        // getStatusCode maps any non-negative code to "success" and any negative code to "error".
        string status_code  = getStatusCode( cmn.res_code );
        if ( cmn.res_code >= 0 ){
            // On success the lineup name becomes the title, and the message text is chosen by
            // whether gift_received is 0 or not; a non-zero next_gift_count is passed on as a
            // string.
            showCodeResult( status_code, data.lineup_name, StrTable.getString( StrTable.MAIN_ID.WEB, 1, data.gift_received == 0 ? 0 : 1 ), data.next_gift_count, false );
        }else{
            showCodeResult( status_code, string.Empty, cmn.res_str, 0, false );
        }

        // Clearing after any reply, success or error, means a later HTTP error does not offer to
        // resend a request that already completed.
        m_retrydata_list.Clear();
    }


    //!----------------------------------------------------------------------------
    //! @brief  Web->Unityの招待コード入力送信
    //!----------------------------------------------------------------------------
    public void InviteCodeEnterSend( params object[] values )
    {
        if ( TSingleton<HttpMgr>.i.isBusy() ){
            return;
        }
        ProtoMgr proto = ProtoMgr.instance;
        {
            InviteCodeEnterSendData    data     = new InviteCodeEnterSendData();
            data.inviteid       = values[0].ToString();

            proto.InviteCodeEnterSend( data );

        }

        m_retrydata_list.Clear();
        m_retrydata_list.Add( new WebMgr.RetryData( InviteCodeEnterSend, values ) );
    }
    public void onInviteCodeEnter( ref InviteCodeEnterReceiveData data, CommonReceiveData cmn )
    {
        string status_code  = getStatusCode( cmn.res_code );
        // Success uses a string-table message, while failure passes the server's res_str
        // unchanged.
        string message      = ( cmn.res_code >= 0 ) ? StrTable.getString( StrTable.MAIN_ID.WEB, 2, 0 ) : cmn.res_str;

        // The link flag is true only for result code -606, through isHasBridgeLink.
        showInviteResult( status_code, message, isHasBridgeLink( cmn.res_code ), false );

        m_retrydata_list.Clear();
    }


    //!----------------------------------------------------------------------------
    //! @brief  Web->Unityのイベントショップ訪問送信
    //!----------------------------------------------------------------------------
    public void EventShopShowSend( params object[] values )
    {
        // Does nothing until FinishLoad has parsed a shop ID. The event ID actually sent is
        // values[0], which the reload command fills with m_shop_id.
        if ( m_shop_id < 0 ){
            return;
        }
        if ( TSingleton<HttpMgr>.i.isBusy() ){
            return;
        }
        ProtoMgr proto = ProtoMgr.instance;
        {
            EventShopShowSendData data = new EventShopShowSendData();
            data.eventid        = ( int )values[0];

            proto.EventShopShowSend( data );
        }

        m_retrydata_list.Clear();
        m_retrydata_list.Add( new WebMgr.RetryData( EventShopShowSend, values ) );
    }
    public void onEventShopShow( ref EventShopShowReceiveData data, CommonReceiveData cmn )
    {
        // A failed visit is reported through the trade popup with the retry flag set; a successful
        // one redraws the points and items.
        if ( cmn.res_code >= 0 ){
            showEventShop( data.shops );
        }else{
            showTradeResult( getStatusCode( cmn.res_code ), cmn.res_str, true );
        }
        m_retrydata_list.Clear();
    }


    //!----------------------------------------------------------------------------
    //! @brief  Web->Unityのイベントショップ購入送信
    //!----------------------------------------------------------------------------
    public void EventShopBuySend( params object[] values )
    {
        if ( TSingleton<HttpMgr>.i.isBusy() ){
            return;
        }
        ProtoMgr proto = ProtoMgr.instance;
        {
            EventShopBuySendData    data     = new EventShopBuySendData();
            data.event_shop_lineupid = ( int )values[0];
            proto.EventShopBuySend( data );
        }

        m_retrydata_list.Clear();
        m_retrydata_list.Add( new WebMgr.RetryData( EventShopBuySend, values ) );
    }
    public void onEventShopBuy( ref EventShopBuyReceiveData data, CommonReceiveData cmn )
    {
        // Reads the result code and text from the buy payload itself rather than from cmn.
        string status_code  = getStatusCode( data.res_code );
        // On success the string-table format receives the lineup name and the price as {0} and
        // {1}.
        string message      = ( data.res_code >= 0 ) ? string.Format( StrTable.getString( StrTable.MAIN_ID.WEB, 3, 30 ), data.buy_lineup_name, data.buy_price ) : data.res_str;
        showTradeResult( status_code, message, false );

        // The shop is redrawn after both success and failure, using whatever shops the payload
        // carries.
        showEventShop( data.shops );

        m_retrydata_list.Clear();
    }
    #endregion


    #region Unity->Web
    //!----------------------------------------------------------------------------
    //! @brief  Unity->WebのリクエストAPI
    //!----------------------------------------------------------------------------
    public void onWebRequest( WebRequestReceiveData data, CommonReceiveData cmn )
    {
        // A failed page request is reported through the serial-code popup, and the page's
        // jsonCallback is not called.
        if ( cmn.res_code < 0 ){
            showCodeResult( getStatusCode( cmn.res_code ), string.Empty, cmn.res_str, 0, false );
            return;
        }
        // data.str is placed between the parentheses verbatim, so it has to be a valid JavaScript
        // expression, such as a JSON literal.
        _evaluateJS( "jsonCallback(" + data.str + ");" );
    }


    //!----------------------------------------------------------------------------
    //! @brief  Unity->Webの戦国演舞コラボ遊ぶで戻ってきたときのAPI
    //!----------------------------------------------------------------------------
    public void onSengokuEnbuCollaboPlay( SengokuEnbuCollaboPlayReceiveData data, CommonReceiveData cmn )
    {
        // リダイレクトURLを取得
        if(data == null) 
        {
            Dbg.Log("WebMgr:onSengokuEnbuCollaboPlay data is null");
            return;
        }
        // A missing or empty redirect URL is only logged; nothing is opened and the page is not
        // told.
        if(data.url == null || 0 >= data.url.Length) 
        {
            Dbg.Log("WebMgr:onSengokuEnbuCollaboPlay data.url is null");
            return;
        }

        // Webで遊ぶ場所へ　リダイレクト
        // Webを開く or アプリにリダイレクト
        Application.OpenURL(data.url);
    }


    //!----------------------------------------------------------------------------
    //! @brief  WebView-Unity間のやり取りを行うコールバック
    //!----------------------------------------------------------------------------
    public void CallFromJS( string msg )
    {
        // The "unity:" prefix is optional: "unity:code:AB12" and "code:AB12" both end up as
        // "code:AB12". Each branch below is tried in order, and the first match handles the
        // message and returns.
        if ( string.Compare( msg, 0, COMMAND_PREFIX, 0, COMMAND_PREFIX.Length ) == 0 ){
            // unity:から始まるコマンド
            msg = msg.Substring( COMMAND_PREFIX.Length );  // unity:をはずす
        }

        // クローズ
        if ( msg.CompareTo( "close" ) == 0 ){
            closeWeb();
            return;
        }

        // OSブラウザを開く
        if ( string.Compare( msg, 0, "browser:", 0, "browser:".Length ) == 0 ){
            string url  = ( msg.Substring( "browser:".Length ) );
            Application.OpenURL( url );
            return;
        }

        // シリアルコードを入力
        if ( string.Compare( msg, 0, "code:", 0, "code:".Length ) == 0 ){
            // Serial codes from the page always use lineup ID 0; only the code text after "code:"
            // is sent.
            int     lineupid    = 0;
            string  serialcode  = msg.Substring( "code:".Length );
            SerialCodeEnterSend( new object[] { lineupid, serialcode } );
            return;
        }

        // 招待コードを入力
        if ( string.Compare( msg, 0, "invite:", 0, "invite:".Length ) == 0 ){
            string  inviteid    = msg.Substring( "invite:".Length );
            InviteCodeEnterSend( new object[] { inviteid } );
            return;
        }

        // ポイントショップ訪問
        if ( string.Compare( msg, 0, "shop_item:", 0, "shop_item:".Length ) == 0 ){
            string  sub_msg  = msg.Substring( "shop_item:".Length );
            // Only "reload" is acted on; any other text after "shop_item:" is ignored.
            if ( string.Compare( sub_msg, 0, "reload", 0, "reload".Length ) == 0 ){
                // リロード
                EventShopShowSend( new object[] { m_shop_id } );
            }
            return;
        }

        // 購入
        if ( string.Compare( msg, 0, "trade:", 0, "trade:".Length ) == 0 ){
            // The text after "trade:" is parsed by Global.parseInt and sent as the lineup ID to
            // buy.
            int lineupid    = Global.parseInt( msg.Substring( "trade:".Length ), 0 );
            EventShopBuySend( new object[] { lineupid } );
            return;
        }

        // 通信失敗リトライボタン
        if ( msg.CompareTo( "retry" ) == 0 ){
            // 送信
            if ( m_retrydata_list.Count <= 0 ){
                return;
            }
            // 呼び出す
            if ( TSingleton<HttpMgr>.i.isBusy() ){
                return;
            }
            RetryData   retrydata = m_retrydata_list[0];
            // The entry is removed before the call because the send method clears the list and
            // adds a fresh entry for itself; if the send returns early, the list stays empty.
            m_retrydata_list.RemoveAt( 0 );
            if ( retrydata.func != null ){
                retrydata.func( retrydata.values );
            }
            return;
        }

        // bridge_complete
        if ( msg.CompareTo( "bridge_complete" ) == 0 ){
            // If a UUID entry is already stored under the encrypted key, nothing is written.
            // Otherwise the bridge flag is set to 1, and the login UUID, when present, is stored
            // encrypted, the pre-UUID key is removed and the title UI is updated. In every case
            // the view then closes.
            if ( !String.IsNullOrEmpty( PlayerPrefs.GetString( AES2.EncryptRJ256( Global.key_uuid ) ) ) ) {
                Dbg.Log ( "Saved uuid already!" );
            } else {
                // This flag is written even when login_uuid turns out to be empty and no UUID is
                // saved.
                PlayerPrefs.SetInt ( "iniesta_bridge", 1 );
                string uuid = TSingleton<SettingsMgr>.instance.settings.login_uuid;
                if ( !String.IsNullOrEmpty ( uuid ) ) {
                    PlayerPrefs.SetString ( AES2.EncryptRJ256( Global.key_uuid ), AES2.EncryptRJ256( TSingleton<SettingsMgr>.instance.settings.login_uuid ) );
                    PlayerPrefs.DeleteKey( AES2.EncryptRJ256( Global.key_pre_uuid ) );
                    PlayerPrefs.Save();
                    Title.is_bridge = false;
                    Title.setUIComponents( Title.is_bridge );
                    Dbg.Log ( "Saved new UUID" );
                }
            }
            // Webを閉じる
            closeWeb();
            return;
        }

        // ゲームサーバーAPIリクエストを送信
        if ( string.Compare( msg, 0, "server_request:", 0, "server_request:".Length ) == 0 ){
            // エンコードを戻す
            msg = UnityEngine.WWW.UnEscapeURL( msg );

            // リクエストを送る
            string str  = msg.Substring( "server_request:".Length );
            // The reply comes back through onWebRequest, which hands it to the page's
            // jsonCallback. No retry entry is recorded for this request.
            proto_cl.ProtoMgr.instance.WebRequestSend( new WebRequestSendData() {
                str = str
            } );
            return;
        }

        // WebView用にサウンド制御
        if ( string.Compare( msg, 0, "sound:", 0, "sound:".Length ) == 0 ){
            string  sub_msg  = msg.Substring( "sound:".Length );
            // saveEnableSound ran when the view opened. If sound was off then, both mute and
            // unmute are ignored, and _closeWeb restores the saved state later.
            if ( !Sound.isSaveEnableSound() ){
                // webを開いたときに「mute」状態のままUnityやweb側から「unmute」の要求があっても無視
                // webを閉じたときは元に戻る
                return;
            }
            if ( sub_msg == "mute" ){
                Sound.setEnableSound(false);
            }else if ( sub_msg == "unmute" ){
                Sound.setEnableSound(true);
            }
            return;
        }

        // シーン遷移
        if ( string.Compare( msg, 0, "scene:", 0, "scene:".Length ) == 0 ){
            // Switching scenes needs four things: a scene manager, an active scene listed in the
            // CSV, a name found in SCENE_NAME, and that scene unlocked. The view closes only if
            // setNextSceneID accepts the switch.
            SimpleSceneMgr sscmgr = TSingleton<SimpleSceneMgr>.i;
            if ( sscmgr != null ){
                // 遷移できるかシーンチェック
                if ( isCanWebChangeScene( SceneManager.GetActiveScene().name ) ){
                    // シーン遷移
                    string  sub_msg  = msg.Substring( "scene:".Length );
                    int     scene_id = (int)SCENE_ID.SCENE_NULL;
                    // The index of the matching SCENE_NAME entry is used directly as the scene ID;
                    // a name that is not found leaves SCENE_NULL, and nothing happens.
                    for ( int i=0; i<SimpleSceneMgr.SCENE_NAME.Length; i++ ){
                        if ( SimpleSceneMgr.SCENE_NAME[i].CompareTo( sub_msg ) == 0 ){
                            scene_id    = i;
                            break;
                        }
                    }
                    if ( scene_id != (int)SCENE_ID.SCENE_NULL ){
                        // シーンが解放されているか
                        if ( TSingleton<GameMgr>.i.isUnlockScene( (SCENE_ID)scene_id ) == true ){
                            // シーン遷移
                            if ( sscmgr.setNextSceneID( scene_id, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, false, null, true, 0L ) ){
                                // Webを閉じる
                                closeWeb();
                            }
                        }
                    }
                }
            }
            return;
        }

        // 戦国演舞コラボ
        if ( string.Compare( msg, 0, "collaboration:", 0, "collaboration:".Length ) == 0 ){
            // "collaboration:12:abc.def" splits into ["collaboration","12","abc.def"], so the
            // bundle ID is only the text between the second and third colon.
            string[] array              = msg.Split(':');
            int     collaboration_id    = Global.parseInt( array[ 1 ], 0 );
            string  bundle_id           = array[ 2 ];

            bool    is_installed        = NativeUtility.CheckInstalled( bundle_id );
            Dbg.Log("Is Installl : " + is_installed.ToString() + "(" + bundle_id + ")");

            SengokuEnbuCollaboPlaySendData data = new SengokuEnbuCollaboPlaySendData();
            data.collaboration_id   = collaboration_id;
            // The install check travels as an sbyte, 1 or 0; the server's reply reaches
            // onSengokuEnbuCollaboPlay.
            data.is_installed       = is_installed     ? (sbyte)1 : (sbyte)0;
            proto_cl.ProtoMgr.instance.SengokuEnbuCollaboPlaySend( data );

            return;
        }
    }
    #endregion


    #region webイベント
    //!----------------------------------------------------------------------------
    //! @brief  URLのロードの開始イベント
    //! @param  URL
    //!----------------------------------------------------------------------------
    public void StartLoad( string url )
    {
        // Every navigation, including redirects inside the page, replaces m_url, so FinishLoad
        // checks the latest URL.
        m_url   = url;
        if ( m_webview_wnd != null ){
            m_webview_wnd.showIndicator( true );
            // The close button is shown again at the start of every load; FinishLoad may hide it
            // once the page is known.
            m_webview_wnd.showCloseButton( true );
        }
    }

    //!----------------------------------------------------------------------------
    //! @brief  URLのロードの終了イベント
    //! @param  URL
    //!----------------------------------------------------------------------------
    public void FinishLoad( string url )
    {
        if ( m_webview_wnd != null ){
            m_webview_wnd.showIndicator( false );
        }
        if ( !string.IsNullOrEmpty( m_url ) ){
            // 情報Webからポイントショップを開くとき
            string info_url = TSingleton<SettingsMgr>.i.settings.info_url;
            if ( !string.IsNullOrEmpty( info_url ) ){
                // The shop page is recognised as info_url followed by a string-table suffix. For
                // example "…?shop_id=5" gives m_shop_id 5; a missing parameter leaves -1, so the
                // reload below sends nothing.
                if ( m_url.Contains( info_url + StrTable.getString( StrTable.MAIN_ID.WEB, 10, 0 ) ) ){
                    string shopid_str   = getGetParam( m_url, PARAM_SHOPID_NAME );
                    m_shop_id   = -1;
                    if ( !string.IsNullOrEmpty( shopid_str ) ){
                        m_shop_id    = Global.parseInt( shopid_str, 0 );
                    }
                    // Reuses the page's own reload command, so the shop request goes through the
                    // same busy check and retry recording.
                    CallFromJS( COMMAND_PREFIX + "shop_item:reload" );     // リロード
                }
            }

            // 裏アドレスから来た場合はクローズボタンを隠す
            if ( TSingleton<SettingsMgr>.i != null ){
                string weburl = TSingleton<SettingsMgr>.i.settings.info_url;
                if ( !string.IsNullOrEmpty( weburl ) ){
                    // The button is hidden when either the stored URL or the finished URL contains
                    // info_url, which covers every page opened through openWebInfo.
                    if ( m_url.Contains( weburl ) || url.Contains( weburl ) ){
                        if ( m_webview_wnd != null ){
                            m_webview_wnd.showCloseButton( false );
                        }
                    }
                }
            }
        }
    }

    //!----------------------------------------------------------------------------
    //! @brief  URLのロードエラーイベント
    //! @param  URL
    //!----------------------------------------------------------------------------
    public void ErrorLoadURL( string url )
    {
        // A load error only stops the spinner; the window and view stay open, and the page is not
        // told.
        if ( m_webview_wnd != null ){
            m_webview_wnd.showIndicator( false );
        }
    }


    //!----------------------------------------------------------------------------
    //! @brief  HTTPエラーの発生通知
    //!----------------------------------------------------------------------------
    public void notifyHttpError()
    {
        // Has an effect only when a send is still pending, that is, one whose reply handler has
        // not cleared it.
        showRetryDialog();
    }

    //!----------------------------------------------------------------------------
    //! @brief  画面遷移の発生通知
    //!----------------------------------------------------------------------------
    public void notifyChangeScene()
    {
        // Closes the page but keeps the view object, which release destroys on the next open or
        // initialize.
        closeWeb();
    }
    #endregion


    #region アプリケーションイベント
    //!----------------------------------------------------------------------------
    //! @brief  アプリケーション一時停止イベント
    //! @param  true:停止中
    //!----------------------------------------------------------------------------
    public void OnApplicationPause( bool is_pause )
    {
        // Repeated identical states are swallowed, so the page hears about each pause and each
        // resume only once.
        if ( m_pause_status == is_pause ){
            Dbg.Log( "WebMgr.OnApplication_Pause: m_pause_status == is_pause" );
            return;
        }

        m_pause_status  = is_pause; // 再開時にWebの表示が壊れるので、最後に通知した情報を保持しておき、再開イベントのみなら通知しないように変更
        // For example, is_pause true sends "OnApplicationPause(true);"; when no view exists,
        // _evaluateJS drops it.
        _evaluateJS( "OnApplicationPause(" + convValuesToJSValues( is_pause ) + ");" );
    }
    #endregion


    #region 遷移可能シーン
    //!----------------------------------------------------------------------------
    //! @brief  遷移可能シーンを読み込み
    //!----------------------------------------------------------------------------
    private void loadWebChangeSceneData()
    {
        // The list is cleared at once but refilled only when the asynchronous load completes.
        m_webchangescenedata_list.Clear();

        // ファイル読み込みを開始
        ServiceLocator<FileLoader>.instance.loadAsync( WEB_CHANGE_SCENE_CSV_FILE_PATH,
        ( string file_name, UnityEngine.Object _object )
        =>
        {
            TextAsset text_asset   = _object as TextAsset;
            if ( text_asset == null ){
                Dbg.LogError( "WebMgr::initialize: not found web change scene csv data!! file_name=" + file_name );
                return;
            }

            CSV csv_data = new CSV();
            csv_data.setData( text_asset, ',' );

            // Only the first field of each line is read. Empty lines and lines starting with '#'
            // are skipped, so "Home,x" adds "Home" and "#Home" adds nothing.
            while ( !csv_data.isLineEnd() ) {
                string word = csv_data.popString( string.Empty );
                // The empty check comes first, so word[0] is read only on a non-empty string.
                if( word.CompareTo( string.Empty ) != 0 && word[0] != '#' ) {
                    WebChangeSceneData data = new WebChangeSceneData();
                    data.scene_name = word;
                    m_webchangescenedata_list.Add( data );
                }
                csv_data.nextLine();
            }

        }, null, 0, false );
    }

    //!----------------------------------------------------------------------------
    //! @brief  遷移可能シーンかをチェックする
    //!----------------------------------------------------------------------------
    private bool isCanWebChangeScene( string scene_name )
    {
        // A null or empty scene name never matches.
        if ( string.IsNullOrEmpty ( scene_name ) == true ){
            return false;
        }

        for ( int i = 0; i < m_webchangescenedata_list.Count; i++ ){
            if ( string.Compare ( m_webchangescenedata_list[i].scene_name, scene_name ) == 0 ){
                return true;
            }
        }
        return false;
    }
    #endregion


    #region private
    //!----------------------------------------------------------------------------
    //! @brief  Webを開く
    //! @param  URL
    //! @param  User-Agent
    //! @param  開く領域
    //!----------------------------------------------------------------------------
    private void _openWeb( string url, string ua, Vector4 rect )
    {
        // Each open starts with a fresh view. A page that is already open is torn down by release
        // rather than through _closeWeb, so it gets no onWebViewClose, its sound is not restored
        // and m_close_action does not run.
        release();
        if ( !create() ){
            return;
        }

        // サウンド状態を保存
        Sound.saveEnableSound();

        // Input is blocked with the given rectangle until _closeWeb calls clearWebWall.
        TSingleton<ScreenEffectMgr>.i.webWall( rect );   // Webが開いている間は操作不能に
        // A zero rectangle means the view sits inside the CmnWindowWebView prefab; the window
        // loads asynchronously, so the view is set up only in its callback.
        if ( rect == Vector4.zero ){
            // ウィンドウを展開する場所
            // CmnWindowWebViewを開く
            UIMgr.create2DAsync( "Cmn_WindowWebView", Global.getAnchor( Global.ANCHOR.RT ).transform, ( GameObject go ) => {
                if ( go == null ){
                    return;
                }
                m_webview_wnd           = go.GetComponent<CmnWindowWebView>();
                m_webview_wnd.open();
                m_webview_wnd.showIndicator( true );
                // The window's negative width, measured from the top-right anchor, is converted to
                // screen pixels; SCREEN_W minus that x becomes the right margin of the view.
                Vector3 screen_check_size   = Global.convNGUIScreenToUnityScreen( new Vector3( ( float )-m_webview_wnd.width,   0.0f,    0.0f ), Global.ANCHOR.RT );

                m_url   = url;
                // CallFromJS, StartLoad, FinishLoad and ErrorLoadURL are passed to the view as its
                // callbacks.
                m_webview_obj.Init( new System.Action<string>[] { CallFromJS, StartLoad, FinishLoad, ErrorLoadURL }, false, ua );
                m_webview_obj.SetMargins( 0, 0, ( int )( Global.SCREEN_W - screen_check_size.x ), 0 );  // 余白の設定
                m_webview_obj.LoadURL( m_url );
                m_webview_obj.SetVisibility( true );
                // Set last, so isOpen turns true only once the view is loading.
                m_is_open   = true;
            }, null );
        }else{
            Vector3 screen_check_size;
            // 左
            screen_check_size   = Global.convNGUIScreenToUnityScreen( new Vector3( rect.x,   0.0f,       0.0f ), Global.ANCHOR.L );
            rect.x              = screen_check_size.x;
            // 上
            screen_check_size   = Global.convNGUIScreenToUnityScreen( new Vector3( 0.0f,     -rect.y,    0.0f ), Global.ANCHOR.T );
            rect.y              = Global.SCREEN_H - screen_check_size.y;
            // 右
            screen_check_size   = Global.convNGUIScreenToUnityScreen( new Vector3( -rect.w,  0.0f,       0.0f ), Global.ANCHOR.R );
            rect.w              = Global.SCREEN_W - screen_check_size.x;
            // 下
            screen_check_size   = Global.convNGUIScreenToUnityScreen( new Vector3( 0.0f,    rect.z,     0.0f ), Global.ANCHOR.B );
            rect.z              = screen_check_size.y;

            m_url   = url;
            // The same callbacks and load steps as the window path, but these run at once instead
            // of in an asynchronous callback.
            m_webview_obj.Init( new System.Action<string>[] { CallFromJS, StartLoad, FinishLoad, ErrorLoadURL }, false, ua );
            m_webview_obj.SetMargins( ( int )rect.x, ( int )rect.y, ( int )rect.w, ( int )rect.z );
            m_webview_obj.LoadURL( m_url );
            m_webview_obj.SetVisibility( true );
            m_is_open   = true;
        }
    }

    //!----------------------------------------------------------------------------
    //! @brief  Webを閉じる
    //!----------------------------------------------------------------------------
    private void _closeWeb()
    {
        // Closing a view that is not open, or one still waiting for its window, does nothing.
        if ( !isOpen ){
            return;
        }

        m_is_open   = false;
        m_webview_obj.SetVisibility( false );
        if ( m_webview_wnd != null ){
            m_webview_wnd.close();
        }

        // サウンド復帰
        Sound.applySaveEnableSound();

        // Must run before release, because _evaluateJS needs m_webview_obj; the page is told only
        // after the view has been hidden and the sound restored.
        _evaluateJS( "onWebViewClose();" );
        TSingleton<ScreenEffectMgr>.i.clearWebWall();    // Webが閉じたので操作を可能に
        // release runs after the page was notified and the input wall cleared; m_close_action runs
        // last, against a manager that has been fully reset.
        release();

        if ( m_close_action != null ) {
            m_close_action.Invoke();
        }
    }


    //!----------------------------------------------------------------------------
    //! @brief  GETパラメータを追加
    //!----------------------------------------------------------------------------
    private void addGetParam( ref string getparam, string name, string value )
    {
        // The first parameter gets '?' and later ones '&'. The value goes through
        // Uri.EscapeDataString, and null becomes empty: ("userid","12") then ("sess_key","a b")
        // gives "?userid=12&sess_key=a%20b".
        if ( string.IsNullOrEmpty( getparam ) ){
            getparam    += "?";
        }else{
            getparam    += "&";
        }
        getparam    += name + "=" + Uri.EscapeDataString( value ?? string.Empty );
    }

    //!----------------------------------------------------------------------------
    //! @brief  URLにGETパラメータを連結
    //!----------------------------------------------------------------------------
    private string appendGetParam( string url, string getparam )
    {
        // If the URL already has a query, the leading '?' becomes '&': "u?a=1" plus "?b=2" gives
        // "u?a=1&b=2". Otherwise the two strings are simply joined.
        if ( url.IndexOf( '?' ) >= 0 && getparam.StartsWith( "?" ) ){
            return url + "&" + getparam.Substring( 1 );
        }
        return url + getparam;
    }


    //!----------------------------------------------------------------------------
    //! @brief  GETパラメータを取得
    //!----------------------------------------------------------------------------
    private string getGetParam( string word, string param_name )
    {
        if ( string.IsNullOrEmpty( word ) )         { return string.Empty; }
        if ( string.IsNullOrEmpty( param_name ) )   { return string.Empty; }

        // Everything after the first '?' counts as the query, so a fragment stays attached to the
        // last value.
        int index   = word.IndexOf( '?' );
        if ( index < 0 ) { return string.Empty; }
        index ++;
        string  params_str  = word.Substring( index, word.Length - index );

        string[]    params_array    = params_str.Split( '&' );
        for(int i=0; i<params_array.Length; i++) {
            if ( string.IsNullOrEmpty( params_array[i] ) ) { continue; }
            string[]    param_value = params_array[i].Split( '=' );
            string  name    = param_value[0];
            // The first matching name wins, and its value is returned raw, not unescaped. A
            // parameter without '=' gives an empty value, and text after a second '=' is cut off:
            // "x?shop_id=5&a" gives "5" for shop_id.
            string  value   = ( param_value.Length > 1 ) ? param_value[1] : string.Empty;
            if ( name.CompareTo( param_name ) == 0 ){
                return value;
            }
        }
        return string.Empty;
    }


    //!----------------------------------------------------------------------------
    //! @brief  webInfoからgetParamを作る
    //!----------------------------------------------------------------------------
    public string getWebInfoGetParam( bool maintenance, bool invite )
    {
        // パラメータを作る
        string params_str = string.Empty;
        // Parameters come in a fixed order: maintenance, invite, userid, tag_name, sess_key, then
        // type_id.
        if ( maintenance == true )  { addGetParam( ref params_str, PARAM_MAINTENANCE_NAME  , "true" ); }
        if ( invite == true )       { addGetParam( ref params_str, PARAM_INVITE_NAME       , "true" ); }
        // userid and tag_name are added only while the GameMgr singleton exists, and sess_key only
        // while HttpMgr exists.
        if ( TSingleton<GameMgr>.i != null ){
            addGetParam( ref params_str, PARAM_USERID_NAME     , TSingleton<GameMgr>.i.UserId.ToString() );
            if ( TSingleton<SettingsMgr>.i.settings.tag_use ){
                addGetParam( ref params_str, PARAM_TAGNAME_NAME, TSingleton<GameMgr>.i.TagName );
            }else{
                addGetParam( ref params_str, PARAM_TAGNAME_NAME, TSingleton<GameMgr>.i.TagName );
            }
        }
        if ( TSingleton<HttpMgr>.i != null  ){
            addGetParam( ref params_str, PARAM_SESSKEY_NAME    , TSingleton<HttpMgr>.i.sessKey );
        }

        // タイプ
        if ( TSingleton<SettingsMgr>.i != null ){
            // The first two listed market types send type_id "2", and LANRITIX_ACCOUNT sends "3";
            // every other market falls to default and sends settings.os as text.
            switch( ( MARKET_TYPE )TSingleton<SettingsMgr>.i.settings.market ){
                case MARKET_TYPE.WEBGL:         // WEBGL
                case MARKET_TYPE.YAHOO:         // Yahoo
                    addGetParam( ref params_str, PARAM_TYPEID_NAME, "2" );
                    break;
                case MARKET_TYPE.LANRITIX_ACCOUNT:   // LanriTixアカウント
                    addGetParam( ref params_str, PARAM_TYPEID_NAME, "3" );
                    break;
                case MARKET_TYPE.GOOGLE_PLAY:   // Googleプレイ
                case MARKET_TYPE.U_MARKET:      // uマーケット
                case MARKET_TYPE.AMAZON:        // Amazon
                case MARKET_TYPE.APP_STORE:     // AppStore
                default:
                    addGetParam( ref params_str, PARAM_TYPEID_NAME, TSingleton<SettingsMgr>.i.settings.os.ToString() );
                    break;
            }
        }
        return params_str;
    }


    //!----------------------------------------------------------------------------
    //! @brief  Webに値を送信
    //! @note   evaluateJSのラップです
    //!----------------------------------------------------------------------------
    private void _evaluateJS( string js )
    {
        // Calls made with no view are dropped silently, which covers pause notifications and
        // replies that arrive after the view closed.
        if ( m_webview_obj == null ){
            return;
        }
        m_webview_obj.EvaluateJS( js );
    }


    //!----------------------------------------------------------------------------
    //! @brief  歯車リンクされているか
    //!----------------------------------------------------------------------------
    bool isHasBridgeLink( int res_code )
    {
        // Only -606 counts as having a link; every other code, including success, gives false.
        return ( res_code == -606 );
    }


    //!----------------------------------------------------------------------------
    //! @brief  ステータスコードの取得
    //!----------------------------------------------------------------------------
    private string getStatusCode( int res_code )
    {
        return ( res_code >= 0 ) ? "success" : "error";
    }


    //!----------------------------------------------------------------------------
    //! @brief  JSの値用文字列を取得
    //!----------------------------------------------------------------------------
    private string convValuesToJSValues( params object[] values )
    {
        string  ret = string.Empty;
        for ( int i = 0; i < values.Length; i ++ ) {
            if ( values[ i ].GetType() == typeof( string ) ) {
                // Strings are quoted in single quotes, with backslash, quote, CR and LF escaped,
                // so ("ok","it's") becomes 'ok','it\'s'.
                ret += "'" + values[ i ].ToString().Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" ) + "'";
            }
            else if ( values[ i ].GetType() == typeof( bool ) ) {
                // Bools are written as lowercase JavaScript literals, and other types through
                // ToString.
                ret += ( bool )values[ i ] ? "true" : "false";
            }
            else {
                ret += values[ i ].ToString();
            }
            ret += ",";
        }
        // With no values the result is empty, giving calls like "f();"; otherwise the last
        // trailing comma is removed.
        if ( ret.Length != 0 ) {
            // 最後についたカンマを削除
            ret = ret.Remove( ret.Length-1 );
        }
        return ret;
    }


    //!----------------------------------------------------------------------------
    //! @brief  シリアルコードの結果を表示
    //!----------------------------------------------------------------------------
    private void showCodeResult( string status_code, string message_title, string message, int next_gift_count, bool retry )
    {
        // A zero count is sent as an empty string rather than "0".
        if ( next_gift_count != 0 ){
            _evaluateJS( "showCodeResult(" + convValuesToJSValues( status_code, message_title, message, next_gift_count.ToString(), retry ) + ");" );
        }else{
            _evaluateJS( "showCodeResult(" + convValuesToJSValues( status_code, message_title, message              , string.Empty    , retry ) + ");" );
        }
    }


    //!----------------------------------------------------------------------------
    //! @brief  招待の結果を表示
    //!----------------------------------------------------------------------------
    private void showInviteResult( string status_code, string message, bool is_has_link, bool retry )
    {
        _evaluateJS( "showInviteResult(" + convValuesToJSValues( status_code, message, is_has_link, retry ) + ");" );
    }


    //!----------------------------------------------------------------------------
    //! @brief  所持ポイント表示
    //!----------------------------------------------------------------------------
    private void setShopPoint( int point )
    {
        _evaluateJS( "setShopPoint(" + convValuesToJSValues( point ) + ");" );
    }


    //!----------------------------------------------------------------------------
    //! @brief  ショップアイテム表示
    //!----------------------------------------------------------------------------
    private void setShopItems( EventShopLineupInfo[] lineups )
    {
        string  items_str = string.Empty;
        // A null array leaves items_str empty, which is turned into "[]" below.
        if ( lineups != null ) {
            items_str   = "[";
            for ( int i = 0; i < lineups.Length; i ++ ) {
                EventShopLineupInfo lineup = lineups[ i ];
                Dictionary<string, object>  jsondata   = new Dictionary<string, object>();
                jsondata.Add( "name"            , lineup.lineup_name                    );
                jsondata.Add( "type"            , "ITEM"                                );
                jsondata.Add( "id"              , lineup.event_shop_lineupid            );
                jsondata.Add( "image_url"       , lineup.image_url                      );
                jsondata.Add( "trade_point"     , lineup.price                          );
                jsondata.Add( "trade_cycle"     , StrTable.getString( StrTable.MAIN_ID.WEB, 3, ( int )lineup.stock_type ) );
                // 交換回数
                if ( lineup.stock_remain_num > 0 ) {
                    jsondata.Add( "trade_count"     , string.Format( StrTable.getString( StrTable.MAIN_ID.WEB, 3, 10 ), lineup.stock_remain_num ) );
                }
                else if ( lineup.stock_remain_num < 0 ) {
                    jsondata.Add( "trade_count"     , string.Empty                      );  // 0は結構あるようなので空欄
                }
                // Only a zero stock makes the item untradable and shows the button text from the
                // string table; negative stock stays tradable.
                jsondata.Add( "tradable"        , lineup.stock_remain_num != 0          );
                jsondata.Add( "button_text"     , lineup.stock_remain_num == 0 ? StrTable.getString( StrTable.MAIN_ID.WEB, 3, 20 ): string.Empty );
                jsondata.Add( "limited_layout"  , lineup.is_feature != 0                );
                // jsondataをつなげる
                items_str   += Json.Serialize( jsondata );
                // This leaves a comma before the closing ']', which JavaScript array literal
                // syntax accepts.
                items_str   += ",";
            }
            items_str   += "]";
        }
        if ( string.IsNullOrEmpty( items_str ) ) {
            items_str   = "[]";
        }
        _evaluateJS( "setShopItems(" + items_str + ");" );
    }


    //!----------------------------------------------------------------------------
    //! @brief  イベントショップを表示
    //!----------------------------------------------------------------------------
    private void showEventShop( EventShopInfo[] shops )
    {
        EventShopInfo    shop_info = null;
        // Only the first shop is shown. With no shops, 0 points and an empty item list are sent.
        if ( shops != null && shops.Length > 0 ){
            shop_info   = shops[ 0 ];
        }
        if ( shop_info != null ) {
            setShopPoint( shop_info.point_item_num );
            setShopItems( shop_info.lineups );
        }else{
            setShopPoint( 0 );
            setShopItems( null );
        }
    }


    //!----------------------------------------------------------------------------
    //! @brief  交換の結果を表示
    //!----------------------------------------------------------------------------
    private void showTradeResult( string status_code, string message, bool retry )
    {
        _evaluateJS( "showTradeResult(" + convValuesToJSValues( status_code, message, retry ) + ");" );
    }


    //!----------------------------------------------------------------------------
    //! @brief  リトライダイアログを表示
    //! @note   通信エラーの際に送信したリクエストのリトライを求める
    //!----------------------------------------------------------------------------
    private void showRetryDialog()
    {
        // The pending entry stays in the list, so the page's "retry" button can still send it
        // through CallFromJS.
        if ( m_retrydata_list.Count <= 0 ){
            return;
        }
        WebMgr.RetryData   retrydata = m_retrydata_list[0];

        // The popup is chosen by comparing the delegate with each send method. The code, invite
        // and shop-visit popups get the retry flag true, while the buy popup gets false.
        if ( retrydata.func == SerialCodeEnterSend ){
            showCodeResult( getStatusCode( -1 ), string.Empty, StaticStrTable.getString( StaticStrTable.MAIN_ID.WEB, 0, 0 ), 0, true );
        }else if ( retrydata.func == InviteCodeEnterSend ){
            showInviteResult( getStatusCode( -1 ), StaticStrTable.getString( StaticStrTable.MAIN_ID.WEB, 0, 1 ), false, true );
        }else if ( retrydata.func == EventShopShowSend ){
            showTradeResult( getStatusCode( -1 ), StaticStrTable.getString( StaticStrTable.MAIN_ID.WEB, 0, 2 ), true );
        }else if ( retrydata.func == EventShopBuySend ){
            showTradeResult( getStatusCode( -1 ), StaticStrTable.getString( StaticStrTable.MAIN_ID.WEB, 0, 3 ), false );
        }
    }
    #endregion    //  #region private
};
#endregion  // WebMgr
