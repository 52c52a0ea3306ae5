/*
 * Handles login and session setup against a login server over HTTP, plus a follow-up connect step
 * over a protocol manager. `login` or `relogin` resets state and calls `_login`, which builds a
 * JSON body with a SHA-1 hash token and sends it. The reply goes to `onLogin`, which stores the
 * session key, API and resource URLs and user id in other singletons. `connect` is meant to run
 * after that; its reply in `onConnect` marks the connection and seeds tutorial flags. `AuthCheck`,
 * `VerifyShareCode` and `PaltformSelect` are separate request/response calls to other endpoints on
 * the same host, reporting through callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using MiniJSON;
using proto;
using proto_cl;
using tutorial;

/// <summary>
/// A single shared instance holds the busy/login/connect flags, so every caller sees the state left
/// by the last request and its handler.
/// </summary>
public sealed class LoginMgr : TSingleton<LoginMgr>
{
    // ログイン完了時伝達先
    public delegate void onLoginListener(int res_code);

    // 接続完了時伝達先
    public delegate void onConnectListener(ref ConnectReceiveData recv_data, CommonReceiveData recv_data_common);

    //ログイン認証通信用
    [Serializable]
    public class AuthCheckSend
    {
        /// <summary>
        /// JsonUtility writes each public field under its own name, so these field names are the
        /// JSON keys the server receives.
        /// </summary>
        public int market;
        public int os;
        public string uuid;
        public string clver;
        public string bsid;
    }

    //認証通信結果用
    [Serializable]
    public class AuthCheckRecv
    {
        /// <summary>
        /// JsonUtility leaves fields missing from the reply at their defaults, so a body without
        /// res_code reads as 0 and takes the success branch.
        /// </summary>
        public int res_code;
        public string res_str;
        public AUTH_CHECK_RESULT check_result;
        public string user_name;
        public int lv;
        public int coin;
        public string refund_url;
        public string web_url;
        public AUTH_SELECT_PLATFORM[] platforms;
    }

    //招待を使用通信用
    [Serializable]
    public class VerifySend
    {
        public string uuid;
        public int market;
        public int os;
        public string clver;
        public string share_code;
        public string inviteid;
        public string bsid;
    }

    //招待を使用通信結果用
    [Serializable]
    public class VerifyRecv
    {
        public int res_code;
        public string res_str;
    }

    //移行可能な引き継ぎ先選択用
    [Serializable]
    public class PaltformSelectSend
    {
        public int market;
        public int os;
        public string uuid;
        public string bsid;
        public string clver;
        public AUTH_SELECT_PLATFORM selected;
    }

    //移行可能な引き継ぎ先選択通信結果用
    [Serializable]
    public class PaltformSelectRecv
    {
        public int res_code;
        public string res_str;
    }

    private onLoginListener m_onlogin = null;           // ログイン完了時伝達先
    private onConnectListener m_onconnect = null;       // 接続完了時伝達先

    private bool m_is_login = false;                    // ログイン済み
    private bool m_is_connect = false;                  // 接続済み
    /// <summary>
    /// Set when a login or connect request goes out and cleared at the top of the matching response
    /// handler; while set, login, relogin and connect return without doing anything.
    /// </summary>
    private bool m_is_busy = false;                     // 通信中
    private bool m_is_uuid = false;                     // UUID使用
    /// <summary>
    /// Differs from m_is_login, which is only true when the returned res_code is not negative.
    /// </summary>
    private bool m_is_login_success = false;            // ログイン応答を受信した(結果コードは問わない)

    // プロパティ 
    public bool is_login { get { return m_is_login == true; } }
    public bool is_connect { get { return m_is_connect == true; } }
    public bool is_busy { get { return m_is_busy == true; } }
    public bool is_uuid { get { return m_is_uuid == true; } }
    public bool is_login_success { get { return m_is_login_success == true; } }
    /// <summary>
    /// Every request body sends this empty string as bsid.
    /// </summary>
    private String bsid { get { return string.Empty; } }

    // クリア
    public void clear()
    {
        m_onlogin = null;
        m_onconnect = null;

        m_is_login = false;
        m_is_connect = false;
        m_is_busy = false;
        m_is_uuid = false;
        m_is_login_success = false;
    }

    /// <summary>
    /// ログイン
    /// </summary>
    /// <param name="listener"></param>
    public void login(onLoginListener listener = null, bool is_uuid = true)
    {
        // A second call made while a request is outstanding is dropped, and the earlier listener
        // is kept.
        if (is_busy == true)
        {
            return;
        }
        clear();
        // A fresh login also resets HttpMgr, while relogin leaves it as it is.
        TSingleton<HttpMgr>.Instance.clear();
        _login(listener, is_uuid);
    }

    /// <summary>
    /// 再ログイン
    /// </summary>
    /// <param name="listener"></param>
    public void relogin(onLoginListener listener = null)
    {
        if (is_busy == true)
        {
            return;
        }
        // Read before clear(), because clear() sets m_is_uuid back to false and the previous mode
        // would otherwise be lost.
        bool is_uuid = this.m_is_uuid;
        clear();
        _login(listener, is_uuid);
    }

    /// <summary>
    /// 接続
    /// </summary>
    /// <param name="listener"></param>
    public void connect(onConnectListener listener = null)
    {
        if (is_busy == true)
        {
            return;
        }
        ProtoMgr proto_mgr = ProtoMgr.instance;

        // 送信データ生成
        ConnectSendData send_data = new ConnectSendData();

        // Unlike _login, this does not touch the login flags, so is_login stays as the last login
        // reply left it.
        m_is_connect = false;
        m_is_busy = true;
        m_onconnect = listener;

        proto_mgr.ConnectSend(send_data);
    }

    /// <summary>
    /// ログインレスポンスハンドラ
    /// </summary>
    /// <param name="body"></param>
    /// <returns></returns>
    public int onLogin(String body)
    {
        // Cleared first so that a listener called below can start a new request right away.
        m_is_busy = false;

        SettingsMgr settings_mgr = TSingleton<SettingsMgr>.Instance;
        FileLoader file_loader = ServiceLocator<FileLoader>.instance;

        // データ展開
        IDictionary json_data = (IDictionary)Json.Deserialize(body);
        int res_code = Convert.ToInt32(json_data["res_code"]);
        // Set whatever res_code holds, since any reply means the server answered.
        m_is_login_success = true;

        // HttpMgr keeps this session key and API URL for later requests.
        TSingleton<HttpMgr>.Instance.sessKey = (String)json_data["sess_key"];
        TSingleton<HttpMgr>.Instance.apiUrl = (String)json_data["api_url"];
        settings_mgr.settings.res_patch_url = (String)json_data["res_patch_url"];
        settings_mgr.settings.res_img_url = (String)json_data["res_img_url"];
        settings_mgr.settings.res_cpk_url = (String)json_data["res_cpk_url"];
        // Must follow the assignment above, as it passes the newly stored patch URL.
        file_loader.setSourceURL(settings_mgr.settings.res_patch_url);
        settings_mgr.settings.enable_smart_beat = Convert.ToBoolean(json_data["smart_beat"]);
        settings_mgr.settings.info_url = (String)json_data["web_url"];

        TSingleton<GameMgr>.instance.UserId = Convert.ToInt32(json_data["userid"]);
        TSingleton<GameMgr>.instance.is_from_eden = false;

        // 完了伝達
        if (m_onlogin != null)
        {
            // The listener runs before m_is_login is updated, so is_login read inside it still
            // reports false, as set by _login.
            m_onlogin(res_code);
        }

        // Only negative codes count as failure: res_code -3 returns 1, while 0 or 2 return 0 and
        // mark the login done.
        if (res_code < 0)
        {
            m_is_login = false;
            return (1);
        }
        m_is_login = true;
        return (0);
    }

    /// <summary>
    /// 接続レスポンスハンドラ
    /// </summary>
    /// <param name="recv_data"></param>
    /// <param name="recv_data_common"></param>
    public void onConnect(ref ConnectReceiveData recv_data, CommonReceiveData recv_data_common)
    {
        m_is_busy = false;

        // On an error code, the listener is still told, but m_is_connect stays false and the store
        // session and tutorial setup are skipped.
        if (recv_data_common.res_code != 0)
        {
            if (m_onconnect != null)
            {
                m_onconnect(ref recv_data, recv_data_common);
            }

            return;
        }

        m_is_connect = true;

        if (m_onconnect != null)
        {
            m_onconnect(ref recv_data, recv_data_common);
        }

        // The store session starts only after a successful connect, and only if a StoreMgr is
        // registered.
        if (ServiceLocator<StoreMgr>.instance != null)
        {
            ServiceLocator<StoreMgr>.instance.SessionStart();
        }

        // Runs after the listener has returned, so the listener cannot see tutorial flags taken
        // from this reply.
        setTutorialFlag(recv_data.tutorial_flag);
    }

    private void setTutorialFlag(long flag)
    {
        // Creates and initializes the TutorialMgr only when it does not yet exist, so an existing
        // instance keeps its state.
        if (TSingleton<TutorialMgr>.instanceNoCreate == null)
        {
            TSingleton<TutorialMgr>.Instance.initialize();
        }
        TutorialMgr tutorialMgr = TSingleton<TutorialMgr>.Instance;

        // ローカルデータがあったらそれを使う。なかったらサーバーから
        if (tutorialMgr.HasPlayerPrefs())
        {
            tutorialMgr.SendFlag();
        }
        else
        {
            // In an unchecked context the cast keeps only the low 32 bits of the server value:
            // 0x100000005 becomes 5.
            tutorialMgr.flag = (UInt32)flag;
        }
    }

    private String uuid
    {
        get
        {
            var settings = TSingleton<SettingsMgr>.Instance.settings;
            // For these two market types the uuid field is sent empty; every other market sends
            // the stored login uuid.
            switch ((MARKET_TYPE)settings.market)
            {
                case MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT:
                case MARKET_TYPE.YAHOO:
                    return string.Empty;
                default:
                    return settings.login_uuid;
            }
        }
    }
    private String hash_token
    {
        get
        {
            var settings = TSingleton<SettingsMgr>.Instance.settings;
            switch ((MARKET_TYPE)settings.market)
            {
                case MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT:
                case MARKET_TYPE.YAHOO:
                    return string.Empty;
                default:
                    return settings.login_uuid;
            }
        }
    }
    private String share_code
    {
        get
        {
            var settings = TSingleton<SettingsMgr>.Instance.settings;
            switch ((MARKET_TYPE)settings.market)
            {
                case MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT:
                case MARKET_TYPE.YAHOO:
                    return string.Empty;
                default:
                    return settings.login_uuid[0].ToString();
            }
        }
    }

    /// <summary>
    /// ログイン
    /// </summary>
    /// <param name="listener"></param>
    /// <param name="is_uuid"></param>
    private void _login(onLoginListener listener, bool is_uuid)
    {
        HttpMgr.RequestData request_data = new HttpMgr.RequestData("80", false);
        Dictionary<String, object> json_param_data = new Dictionary<String, object>();
        String json_text = String.Empty;
        SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;

        // All state is reset and the busy flag is set before the request is built, so the guards
        // in login and connect apply from here on.
        m_is_login = false;
        m_is_login_success = false;
        m_is_connect = false;
        m_is_busy = true;
        m_onlogin = listener;
        m_is_uuid = is_uuid;

        // When is_uuid is false, the method returns here and no request is sent, after the flags
        // above have already been changed.
        if (is_uuid == true)
        {
            // ハッシュ用ソルト（プレースホルダー）
            int[] encData = { 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65 };

            // The hashed text is the raw login_uuid followed by twelve characters made from
            // encData. Some entries become characters directly, and others are first re-read as
            // hexadecimal from their decimal text. The UUID sent next to it comes from the
            // market-dependent uuid property, so for the two excluded markets the hash and the
            // uuid field differ.
            byte[] byteArray = Encoding.UTF8.GetBytes(
                string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
                    settings.login_uuid,
                    Convert.ToChar(Convert.ToInt32(encData[0].ToString(), 16)),
                    Convert.ToChar(encData[1]),
                    Convert.ToChar(encData[2]),
                    Convert.ToChar(Convert.ToInt32(encData[3].ToString(), 16)),
                    Convert.ToChar(encData[4]),
                    Convert.ToChar(Convert.ToInt32(encData[5].ToString(), 16)),
                    Convert.ToChar(encData[6]),
                    Convert.ToChar(encData[7]),
                    Convert.ToChar(Convert.ToInt32(encData[8].ToString(), 16)),
                    Convert.ToChar(Convert.ToInt32(encData[9].ToString(), 16)),
                    Convert.ToChar(encData[10]),
                    Convert.ToChar(Convert.ToInt32(encData[11].ToString(), 16))
                    )
            );
            SHA1 sha1 = new SHA1Managed();

            json_param_data.Add("uuid", uuid);
            // SHA-1 returns 20 bytes, so the Base64 token is always 28 characters.
            json_param_data.Add("hash_token", Convert.ToBase64String(sha1.ComputeHash(byteArray)));
        }
        else
        {
            return;
        }

        json_param_data.Add("clver", settings.login_clver);
        json_param_data.Add("os", settings.os);
        json_param_data.Add("carrier", settings.carrier);
        json_param_data.Add("market", settings.market);
        json_param_data.Add("lang", settings.lang);
        json_param_data.Add("device", settings.device);
        json_param_data.Add("token", settings.token);
        json_param_data.Add("os_ver", settings.os_ver);
        json_param_data.Add("bsid", bsid);

        json_text = Json.Serialize(json_param_data);

        // The port given to the RequestData constructor is replaced here by the configured login
        // port.
        request_data.host = settings.login_php_host;
        request_data.root = settings.login_php_root;
        request_data.port = settings.login_php_port;

        // HTTPS is only ever switched on here, and plain HTTP is kept otherwise, as set by the
        // constructor.
        if (settings.login_php_https)
        {
            request_data.https = true;
        }

        // onLogin is passed as the response handler, and its int result goes back to HttpMgr.
        TSingleton<HttpMgr>.Instance.send(json_text, null, onLogin, false, null, false, request_data);
    }

    /// <summary>
    /// 認証チェック送信
    /// </summary>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    public void AuthCheck(Action<AuthCheckRecv> onSuccess, Action<int, string> onError = null)
    {
        // The shape is the same as _login, but the path comes from settings.auth_check. This call
        // neither checks nor sets m_is_busy, so it can run alongside a login.
        HttpMgr.RequestData request_data = new HttpMgr.RequestData("80", false);
        SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
        request_data.host = settings.login_php_host;
        request_data.port = settings.login_php_port;
        request_data.root = settings.auth_check;

        if (settings.login_php_https)
        {
            request_data.https = true;
        }

        AuthCheckSend send_data = new AuthCheckSend
        {
            uuid = uuid,
            market = settings.market,
            os = settings.os,
            clver = settings.login_clver,
            bsid = bsid
        };

        // The body is built with JsonUtility from AuthCheckSend, not with the MiniJSON dictionary
        // used by _login.
        TSingleton<HttpMgr>.Instance.send(JsonUtility.ToJson(send_data), null, (body) => {
            AuthCheckRecv recv = JsonUtility.FromJson<AuthCheckRecv>(body);
            // The info URL is updated from every reply, failed ones included, before res_code is
            // checked.
            settings.info_url = recv.web_url;
            if (recv.res_code == 0)
            {
                if (onSuccess != null)
                {
                    onSuccess(recv);
                }
            }
            else
            {
                if (onError != null)
                {
                    onError(recv.res_code, recv.res_str);
                }
            }
            // The handler returns res_code to HttpMgr, just as onLogin returns its own result.
            return recv.res_code;
        }, false, null, false, request_data);
    }

    /// <summary>
    /// 招待コード使用
    /// </summary>
    /// <param name="share_code"></param>
    /// <param name="inviteid"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    public void VerifyShareCode(string share_code, string inviteid, Action<VerifyRecv> onSuccess, Action<int, string> onError = null)
    {
        HttpMgr.RequestData request_data = new HttpMgr.RequestData("80", false);
        SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
        request_data.host = settings.login_php_host;
        request_data.port = settings.login_php_port;
        // Uses the same host, port and HTTPS switch as login, with the path from
        // settings.share_code_verify.
        request_data.root = settings.share_code_verify;

        if (settings.login_php_https)
        {
            request_data.https = true;
        }

        // The share_code and inviteid arguments are sent as given; unlike uuid, they do not depend
        // on the market.
        VerifySend send_data = new VerifySend
        {
            uuid = uuid,
            market = settings.market,
            os = settings.os,
            clver = settings.login_clver,
            share_code = share_code,
            inviteid = inviteid,
            bsid = bsid
        };

        // Only res_code 0 counts as success; the optional onError callback gets any other code
        // together with the server's message.
        TSingleton<HttpMgr>.Instance.send(JsonUtility.ToJson(send_data), null, (body) => {
            VerifyRecv recv = JsonUtility.FromJson<VerifyRecv>(body);
            if (recv.res_code == 0)
            {
                if (onSuccess != null)
                {
                    onSuccess(recv);
                }
            }
            else
            {
                if (onError != null)
                {
                    onError(recv.res_code, recv.res_str);
                }
            }
            return recv.res_code;
        }, false, null, false, request_data);
    }

    /// <summary>
    /// 作品ID選択
    /// </summary>
    /// <param name="selected"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    public void PaltformSelect(AUTH_SELECT_PLATFORM selected, Action<PaltformSelectRecv> onSuccess, Action<int, string> onError = null)
    {
        HttpMgr.RequestData request_data = new HttpMgr.RequestData("80", false);
        SettingsMgr.Settings settings = TSingleton<SettingsMgr>.Instance.settings;
        request_data.host = settings.login_php_host;
        request_data.port = settings.login_php_port;
        // Uses the same host as the other calls, with the path from settings.auth_select.
        request_data.root = settings.auth_select;

        if (settings.login_php_https)
        {
            request_data.https = true;
        }

        // The selected value is serialized as part of the body, so its fields must be serializable
        // by JsonUtility to reach the server.
        PaltformSelectSend send_data = new PaltformSelectSend
        {
            market = settings.market,
            os = settings.os,
            uuid = uuid,
            bsid = bsid,
            clver = settings.login_clver,
            selected = selected
        };

        // Success and failure are split as in AuthCheck, but the stored info URL is not changed
        // here.
        TSingleton<HttpMgr>.Instance.send(JsonUtility.ToJson(send_data), null, (body) => {
            PaltformSelectRecv recv = JsonUtility.FromJson<PaltformSelectRecv>(body);
            if (recv.res_code == 0)
            {
                if (onSuccess != null)
                {
                    onSuccess(recv);
                }
            }
            else
            {
                if (onError != null)
                {
                    onError(recv.res_code, recv.res_str);
                }
            }
            return recv.res_code;
        }, false, null, false, request_data);
    }
}
