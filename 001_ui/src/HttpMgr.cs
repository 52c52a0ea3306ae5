/*
 * Sends HTTP requests one at a time from a queue, pumped once per frame by update(), which steps a
 * hand-driven IEnumerator with MoveNext. Each queued SendData becomes a WWW whose response goes to
 * a proto callback or a texture callback. Errors and timeouts either show a default error and drop
 * the queue, or, when ignore_network_error is set, pass a made-up JSON error to the callback. The
 * server's session key is cut from the front of each response and put in front of the next API
 * body. SendSync bypasses the queue, and an idle ping fires after a long silence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using proto;
using proto_cl;

public sealed class HttpMgr : TSingleton<HttpMgr> {

	//================================================================
	// 送受信でエラーと判定する時間.
	const float	TIMEOUT_TIME = 30.0f;
	// 最終受信時間.
	const float PING_SEND_TIME = 20 * 60.0f;
	// pingの送信インターバル.
	const float	PING_INTERVAL= 3 * 60.0f;
	/// <summary>
	/// checkError reads this header first and falls back to the next key only when it is missing or
	/// empty.
	/// </summary>
	private static readonly string RESPONSEHEADER_STATUS_KEY = "STATUS";
	private static readonly string RESPONSEHEADER_STATUS_KEY2 = "NULL";

	//通信のステータス値
	const int	HTTP_STATUS_SUCCESS		= 200;
	const int	HTTP_STATUS_SESSION_ERROR= 404;

	//===============================================================
	public class RequestData{
		public	string	url;
		public	string	host;
		public	string	root;
		public	string	port;
		public	bool	https;
		//-----------------------------------------------------
		public RequestData(string p = "80",bool ssl = false){
			url = null;//httpRequestだけ使用
			host = string.Empty;
			root = string.Empty;
			port = p;
			https = ssl;
		}
	}
	/// <summary>
	/// One pending request; the copy constructor makes the retry copy used by RetryIf and SendSync.
	/// </summary>
	public class SendData{
		public	RequestData		req_data;
		public	string			method;
		public	string			send_data;
		public	bool			ignore_network_error;
		public	Action			err_cb;
		public	DialogMgr.ERROR_DIALOG_CB		err_dlg_cb;
		public	ProtoGen.ProtoRecvFunc			recv_func;
		public	TextureRecvFunc	tex_recv_func;
		/// <summary>
		/// Called once on failure; a non-null result replaces send_data, and null resends the old
		/// body.
		/// </summary>
		public	Func<string>	needRetry;

		public SendData(){}
		public SendData( SendData sndData ){
			req_data	= sndData.req_data;
			method		= sndData.method;
			send_data	= sndData.send_data;
			err_cb		= sndData.err_cb;
			ignore_network_error = sndData.ignore_network_error;
			err_dlg_cb	= sndData.err_dlg_cb;
			recv_func	= sndData.recv_func;
			tex_recv_func= sndData.tex_recv_func;
			needRetry = sndData.needRetry;
		}
	}
	public delegate void TextureRecvFunc(Texture2D a, string url);

	//================================================================
	WWW		m_www;

	string	m_sess_key;
	public string sessKey{ get{ return this.m_sess_key; } set{ this.m_sess_key = value; } }

	string	m_api_url;
	public string apiUrl{ set{ this.m_api_url = value; } }
	/// <summary>
	/// Reads m_www directly, so it is only usable while a request object exists.
	/// </summary>
	public string wwwText{ get{ return this.m_www.text; } }

	DialogMgr.ERROR_DIALOG_CB	m_err_dlg_cb;
	ProtoGen.ProtoRecvFunc		m_recv_func;
	TextureRecvFunc	m_tex_recv_func;

	// レスポンス待ちのタスク.
	IEnumerator		m_req_enumerator;
	// 送信を開始した時間.
	float			m_req_time;
	// 最後にデータを受信した時間.
	float			m_last_recv_time;
	// レスポンス待ち中のタスクからpingが投げられた時にtrueがセットされる.
	// 実際にpingを投げたタスクにフラグが移動する. trueの時に除いてpingを投げられなくする.
	bool			m_req_ping;
	// レスポンス待ちのタスクがpingを投げているかどうか.
	bool			m_is_ping;
	// アプリ停止から復帰時クライアントから自動的に
	bool			m_is_reconnect;

	/// <summary>
	/// Copied into each new SendData by send(); nothing here resets it, so it applies to every
	/// later request until replaced.
	/// </summary>
	Action			m_temp_err_cb;

	/// <summary>
	/// Reset to GOTO_TITLE after each send, so a value set here applies to the next request only.
	/// </summary>
	DialogMgr.ERROR_DIALOG_CB	m_temp_err_dlg_cb;

	//送信キュー
	List<SendData>		m_send_queue = new List<SendData>();

	bool			m_pause_status;
	//================================================================
	/**
	* 毎フレーム呼ばれる更新関数.
	*/
	public void update(){
		// While paused, neither queued requests nor idle pings advance.
		if (m_pause_status == true)
			return;

		if (isBusy()){
			// レスポンス待ち中,またはリクエスト待ちアイテムあり.
			if (m_www == null){
				// リクエストを投げていない場合（送信リクエストあり）.
				// 現在有効なリクエスト発行タスクを上書きする.
				m_req_enumerator = request();
				m_req_enumerator.MoveNext();
			}else{
				// 既存のタスクを更新する.
				m_req_enumerator.MoveNext();
			}
		}else{
			// アイドル状態.
			ping(false);
		}
	}

	//================================================================
	/**
	* 送信.
	*/
	public bool send(string send_data, string method, ProtoGen.ProtoRecvFunc recv_func, bool ignore_network_error, Func<string> needRetry, bool isSync, RequestData req_data = null)
	{
		// err_cb and err_dlg_cb are taken from the temporary values set before this call.
		var data = new SendData();
		data.req_data = req_data;
		data.method = method;
		data.send_data = send_data;
		data.ignore_network_error = ignore_network_error;
		data.err_cb = m_temp_err_cb;
		data.err_dlg_cb = m_temp_err_dlg_cb;
		data.recv_func = recv_func;
		data.needRetry = needRetry;

		// In the sync path the dialog override is reset before SendSync runs, so later sends made
		// during its callbacks get the default.
		if (isSync){
			m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
			SendSync(data);
		}else{
			this.send(data);
			m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
		}

		return true;
	}
	/// <summary>
	/// Texture fetch: because url is set, jsonStr yields an empty body and a plain GET is made.
	/// err_cb stays null here, so the temporary error callback is not used.
	/// </summary>
	public bool send(string url, TextureRecvFunc tex_recv_func){
		var req_data = new RequestData();
		req_data.url = url;

		var data = new SendData();
		data.req_data = req_data;
		data.ignore_network_error = false;
		data.err_dlg_cb = m_temp_err_dlg_cb;
		data.tex_recv_func = tex_recv_func;
		this.send(data);

		m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;

		return true;
	}

	//================================================================
	/**
	* 送信(同期通信で行う場合).
	*/
	private void SendSync(SendData sendData)
	{
		// キューを通さずにその場で送信し、応答(またはタイムアウト)まで待ってから受信処理を行う.
		// 非同期のリクエストが飛んでいる最中でも使えるよう、その状態を退避しておき最後に戻す.
		WWW							save_www			= m_www;
		// The blocking call overwrites the same fields as the queued request, so they are saved
		// here and restored afterwards. The frame loop then finds its WWW again.
		ProtoGen.ProtoRecvFunc		save_recv_func		= m_recv_func;
		TextureRecvFunc				save_tex_recv_func	= m_tex_recv_func;
		DialogMgr.ERROR_DIALOG_CB	save_err_dlg_cb		= m_err_dlg_cb;
		float						save_req_time		= m_req_time;

		var url			= wwwURL( sendData );
		var json_str	= jsonStr( sendData );
		m_err_dlg_cb	= sendData.err_dlg_cb;
		m_recv_func		= sendData.recv_func;
		m_tex_recv_func = sendData.tex_recv_func;

		if (0 < json_str.Length)
		{
			m_www = new WWW(url, System.Text.Encoding.UTF8.GetBytes( json_str ));
		}else{
			m_www = new WWW(url);
		}
		m_req_time = Time.realtimeSinceStartup;

		bool is_timeout = false;
		while (!m_www.isDone){
			// Busy-waits on the calling thread with 1 ms sleeps for up to 30 seconds.
			if (Time.realtimeSinceStartup - m_req_time >= TIMEOUT_TIME){
				is_timeout = true;
				break;
			}
			System.Threading.Thread.Sleep(1);
		}

		SendData retry = null;
		if (is_timeout || checkError()){
			if (sendData.needRetry != null){
				// 一度だけ再送する(再送分は needRetry を持たないので、次の失敗はエラー処理へ).
				ReleaseWWW();
				// The copy has needRetry cleared, so the recursive SendSync below retries at most
				// once.
				retry = new SendData(sendData);
				var retry_send_data = retry.needRetry();
				retry.needRetry = null;
				if (retry_send_data != null)
					retry.send_data = retry_send_data;
			}else{
				// Default handling here also clears the async send queue.
				if (is_timeout)
					onTimeOut(sendData.ignore_network_error);
				else
					onError(sendData.ignore_network_error);

				if (sendData.err_cb != null)
					sendData.err_cb();
			}
		}else{
			onComplete();
		}
		// The handlers may already have nulled m_www; ReleaseWWW handles both cases.
		ReleaseWWW();

		m_www			= save_www;
		m_recv_func		= save_recv_func;
		m_tex_recv_func	= save_tex_recv_func;
		m_err_dlg_cb	= save_err_dlg_cb;
		m_req_time		= save_req_time;

		// Runs after the state is restored, so the retry saves and restores it again itself.
		if (retry != null)
			SendSync(retry);
	}


	/**
	* 再開処理.
	*/
	public void reconnect()
	{
		if (LoginMgr.getInstance() != null)
		{
			// While set, ping() is blocked, and send() puts login and connect requests at the head
			// of the queue; onReConnect, onReLogin failure or default error handling clears it.
			m_is_reconnect = true;
			LoginMgr.getInstance().relogin( new LoginMgr.onLoginListener(onReLogin) );
		}
	}

	//================================================================
	/**
	* 共通のエラーコールバックを設定.
	*/
	public void setTempErrorCallback(Action cb){
		this.m_temp_err_cb = cb;
	}

	//================================================================
	/**
	* 共通のエラーダイアログへのコールバックを設定.
	*/
	public void setTempErrorDialogCallback(DialogMgr.ERROR_DIALOG_CB errDlgCb)
	{
		this.m_temp_err_dlg_cb = errDlgCb;
	}

	//================================================================
	/**
	* ビジー状態かのチェック.
	*/
	public bool isBusy(){
		return (m_www != null || m_send_queue.Count > 0) ? (true) : (false);
	}
	/**
	* 開放.
	*/
	public void forced_release(){
		// clear() drops the session key and API URL before the queue and in-flight WWW are
		// discarded. With both gone, isBusy is false and update() stops stepping the old
		// enumerator.
		clear();

		ScreenEffectMgr.getInstance().clearConnectWall();

		if (!WebMgr.getInstance().isOpen){
			if (m_tex_recv_func != null)
				m_tex_recv_func(null, null);
		}else{
			WebMgr.getInstance().notifyHttpError();
		}
		//送信キューを破棄
		m_send_queue.Clear();

		if (m_www != null)
			m_www.Dispose();

		m_www = null;
	}
	public void clear(){
		m_sess_key = null;
		m_api_url = null;

		// Setting this to now means the next ping waits a full PING_SEND_TIME.
		m_last_recv_time = Time.realtimeSinceStartup;
		this.m_req_ping = false;
		this.m_is_ping = false;

		this.m_is_reconnect = false;
		this.m_temp_err_dlg_cb = DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE;
	}
	/// <summary>
	/// Only state changes are handled. On resume with nothing pending, both timestamps are moved
	/// back 1200 seconds, so the next update's ping(false) passes both checks (1200 ≥ 1200 and 1200
	/// ≥ 180) and pings at once if logged in.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus){
		Dbg.Log("HttpMgr.OnApplicationPause: pauseStatus[" + pauseStatus + "]");
		if (m_pause_status == pauseStatus){
			Dbg.Log("HttpMgr.OnApplication_Pause: m_pause_status == pauseStatus");
			return;
		}

		m_pause_status = pauseStatus;

		if (pauseStatus == false){
			if (isBusy() == true){
				//通信中のためなにもしない
				return;
			}

			// アイドル状態なのでPingを送ってみる
			m_last_recv_time = Time.realtimeSinceStartup - PING_SEND_TIME;
			m_req_time = m_last_recv_time;
		}
	}

	//================================================================
	/**
	* 再ログイン時のコールバック.
	*/
	public void onReLogin(int res_code)
	{
		if (res_code < 0)
		{
			m_is_reconnect = false;
			// The negative code is negated to pick the message, so -3 reads entry 3.
			DialogMgr.getInstance().openErrorDialogDefault(StaticStrTable.getString(StaticStrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		LoginMgr.getInstance().connect(onReConnect);
	}
	/**
	* 再検証時のコールバック.
	*/
	public void onReConnect(ref ConnectReceiveData res_data, CommonReceiveData res)
	{
		// Cleared first, so the flag drops on success and on error alike.
		m_is_reconnect = false;

		if (res.res_code != 0)
		{
			DialogMgr.getInstance().openErrorDialogDefault(ref res, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
	}

	//================================================================
	void onComplete(){
		m_last_recv_time = Time.realtimeSinceStartup;
		if (m_recv_func != null){
			var chkIndex = m_www.text.IndexOf('{');
			if (chkIndex != -1)
			{
				m_sess_key = m_www.text.Substring(0, chkIndex); // セッションKEY
				m_recv_func(m_www.text.Substring(chkIndex));

			}else{
				Dbg.LogWarning(string.Format("{0}に'{{'が見つかりませんでした", m_www.text));
			}
		}
		if (m_tex_recv_func != null)
			m_tex_recv_func(m_www.texture, m_www.url);

		m_www.Dispose();
		m_www = null;
	}
	/// <summary>
	/// Same split on a given string, with no '{' check, so arg must contain one. m_www is not
	/// touched.
	/// </summary>
	void onComplete(string arg){
		m_last_recv_time = Time.realtimeSinceStartup;
		if (m_recv_func != null){
			int len = arg.IndexOf ('{');
			m_sess_key = arg.Substring(0,len);
			m_recv_func(arg.Substring(len));
		}
	}
	/// <summary>
	/// With ignore_network_error the queue is kept and recv_func gets {res_code, res_str}. res_code
	/// is HELLO_WORLD unless the body parses to a MULTI_LOGIN code.
	/// </summary>
	void onError(bool ignore_network_error){
		if (!ignore_network_error)
		{
			onErrorDefault();
		}else{
			if (m_recv_func != null){
				SV_ERR	err = SV_ERR.HELLO_WORLD;
				// 多重ログイン時のみResCodeを設定する
				CommonReceiveData res = null;
				if (string.IsNullOrEmpty (m_www.text) == false) {
					try {
						res = JsonUtility.FromJson<CommonReceiveData> (m_www.text);
					} catch (ArgumentException) {
						res = null;
					}
				}
				if (res != null) {
					if ((SV_ERR)res.res_code == SV_ERR.MULTI_LOGIN) {
						err = (SV_ERR)res.res_code;
					}
				}
				var dic = new Dictionary<string, object>();
				dic.Add( "res_code", (int)err);
				dic.Add( "res_str", StrTable.format( StrTable.MAIN_ID.PROTO_ERR, 0, 0 ) );
				m_recv_func(MiniJSON.Json.Serialize(dic));
			}
			if (m_tex_recv_func != null)
				m_tex_recv_func(null, null);

			m_www.Dispose();
			m_www = null;
		}
	}
	/// <summary>
	/// m_err_dlg_cb, taken from the failed request, decides what the dialog does. An open web view
	/// is notified instead.
	/// </summary>
	void onErrorDefault(){
		m_is_reconnect = false;
		if (!WebMgr.getInstance().isOpen){
			if (m_tex_recv_func != null)
				m_tex_recv_func(null, null);
			else
				DialogMgr.getInstance().openErrorDialogDefault( StrTable.format(StrTable.MAIN_ID.PROTO_ERR,0,0), m_err_dlg_cb );
		}else{
			WebMgr.getInstance().notifyHttpError();
		}
		//送信キューを破棄
		m_send_queue.Clear();

		if (m_www != null){
			m_www.Dispose();
			m_www = null;
		}
	}
	/// <summary>
	/// Same split as onError; the ignored case reports res_code -999 with the timeout message
	/// (index 1 instead of 0).
	/// </summary>
	void onTimeOut(bool ignore_network_error){
		if (!ignore_network_error)
		{
			m_is_reconnect = false;
			if (!WebMgr.getInstance().isOpen){
				if (m_tex_recv_func != null)
					m_tex_recv_func(null, null);
				else
				DialogMgr.getInstance().openErrorDialogDefault( StrTable.format(StrTable.MAIN_ID.PROTO_ERR,0,1), m_err_dlg_cb );
			}else{
				WebMgr.getInstance().notifyHttpError();
			}
			//送信キューを破棄
			m_send_queue.Clear();

			m_www.Dispose();
			m_www = null;
		}else{
			if (m_recv_func != null){
				var dic = new Dictionary<string, object>();
				dic.Add( "res_code", -999);
				dic.Add( "res_str", StrTable.format( StrTable.MAIN_ID.PROTO_ERR, 0, 1 ) );
				m_recv_func(MiniJSON.Json.Serialize(dic));
			}
			if (m_tex_recv_func != null)
				m_tex_recv_func(null, null);

			m_www.Dispose();
			m_www = null;
		}
	}

	//================================================================
	/**
	* 送信.
	*/
	void send( SendData sendData ){
		// ping(true) is called before the request joins the queue. Comparing new delegates matches
		// on target and method, so only ping responses skip the connect wall.
		if (!m_is_reconnect){
			ping(true);
			//送信キューに情報詰めておく
			m_send_queue.Add( sendData );
			if (sendData.recv_func != new ProtoGen.ProtoRecvFunc(ProtoMgr.instance.PingReceive)){		// ping以外は, 通信壁を出す.
				ScreenEffectMgr.getInstance().connectWall();
			}
		}else if ((sendData.recv_func == new ProtoGen.ProtoRecvFunc(LoginMgr.getInstance().onLogin))||
				  (sendData.recv_func == new ProtoGen.ProtoRecvFunc(ProtoMgr.instance.ConnectReceive))) {
			// リトライ再ログイン&再検証時のみ、キューの先頭に登録.
			m_send_queue.Insert(0,sendData);
		}else{
			//リトライ再ログイン&再検証以外は, キューの末尾に登録.
			m_send_queue.Add(sendData);
			ScreenEffectMgr.getInstance().connectWall();
		}
	}

	//================================================================
	/**
	* HTTP通信用URL作成.
	*/
	string wwwURL( SendData sendData )
	{
		// API calls use m_api_url + method, for example "base/" + "login" gives "base/login". A
		// null port drops the ":port" part.
		string url = string.Empty;

		if (sendData.req_data != null)
		{
			if (sendData.req_data.url != null)
			{
				url = sendData.req_data.url;
			}else{
				url = (sendData.req_data.https) ? ("https://") : ("http://");
				if (sendData.req_data.port != null)
				{
					url += sendData.req_data.host +":"+ sendData.req_data.port +"/"+ sendData.req_data.root;
				}else{
					url += sendData.req_data.host +"/"+ sendData.req_data.root;
				}
			}
		}else{
			url = this.m_api_url + sendData.method;
		}

		return url;
	}

	//================================================================
	/**
	* HTTP通信用jsonStr作成.
	*/
	string jsonStr( SendData sendData )
	{
		// External URLs get no body, custom hosts get send_data raw, and API calls get the session
		// key put in front of the data.
		string json_str = string.Empty;

		if (sendData.req_data != null)
		{
			if (sendData.req_data.url == null)
			{
				json_str = sendData.send_data;
			}
		}else{
			json_str = m_sess_key + sendData.send_data;
		}

		return json_str;
	}

	//================================================================
	/**
	* リクエスト.
	*/
	IEnumerator request(){
		SendData sendData = null;

		// If a WWW is still live, null is passed on and the returned iterator does nothing.
		if (m_www == null && m_send_queue.Count > 0){
			// リクエスト中で無い場合.
			// 対応ならリクエスト可能条件.
			sendData = m_send_queue[0];
			// 送信リクエストを削除.
			m_send_queue.RemoveAt(0);
		}

		return request(sendData);
	}
	IEnumerator request( SendData sData )
	{
		if (m_www == null && sData != null) {
			var url			= wwwURL( sData );
			var json_str	= jsonStr( sData );
			var ignoreFlag	= sData.ignore_network_error;
			var cb	 		= sData.err_cb;
			m_err_dlg_cb	= sData.err_dlg_cb;
			m_recv_func		= sData.recv_func;
			m_tex_recv_func = sData.tex_recv_func;

			var post_source = new Dictionary<string,string>();
			post_source.Add("Expect", string.Empty);
			if (0 < json_str.Length)
			{
				byte[] encodeData = System.Text.Encoding.UTF8.GetBytes( json_str );
				m_www = new WWW(url, encodeData);
			}else{
				m_www = new WWW(url);
			}
			m_req_time		= Time.realtimeSinceStartup;

			m_is_ping = (m_recv_func == new ProtoGen.ProtoRecvFunc(ProtoMgr.instance.PingReceive));
			
			while(true){

				// The timeout is tested before isDone, so a reply landing on the same frame as the
				// 30-second mark counts as a timeout.
				if (Time.realtimeSinceStartup - m_req_time >= TIMEOUT_TIME){

					// A queued retry skips both the error handlers and the error callback.
					if (RetryIf(sData))
						break;

					onTimeOut(ignoreFlag);
					
					if (cb != null)
						cb();
					break;
				}
				
				if (m_www.isDone){
					if (checkError()){

						if (RetryIf(sData))
							break;

						onError(ignoreFlag);

						if (cb != null)
							cb();

					}else{
						onComplete();
					}
					break;
				}
				
				yield return null;
			}

			// The wall stays up while more requests are queued.
			if (!isBusy())
				ScreenEffectMgr.getInstance().clearConnectWall();

			// Releases the single-ping lock set in ping() once the ping request finishes.
			if (m_is_ping)
				m_req_ping = false;
		}
	}

	/// <summary>
	/// Puts a one-time copy at the queue head so update() sends it next frame; returns false when
	/// no retry hook exists.
	/// </summary>
	bool RetryIf(SendData sData)
	{
		if (sData.needRetry == null)
			return false;

		ReleaseWWW();

		var newData = new SendData(sData);
		var newSendData = newData.needRetry();

		newData.needRetry = null;

		if (newSendData != null)
			newData.send_data = newSendData;

		m_send_queue.Insert(0, newData);

		return true;
	}

	void ReleaseWWW()
	{
		if (m_www == null)
			return;

		m_www.Dispose();
		m_www = null;
	}

	/// <summary>
	/// A header value that lacks "200" anywhere counts as failure, for example "404 Not Found". A
	/// missing header falls through to the WWW's own done and error state.
	/// </summary>
	bool checkError(){

		if (m_www == null)
			return false;

		var serverReqStatus = getResponseHeader(RESPONSEHEADER_STATUS_KEY);
		if (string.IsNullOrEmpty(serverReqStatus))
		{
			serverReqStatus = getResponseHeader(RESPONSEHEADER_STATUS_KEY2);
		}

		if (!string.IsNullOrEmpty(serverReqStatus))
		{
			if (!serverReqStatus.Contains(HTTP_STATUS_SUCCESS.ToString()))
			{
				return true;
			}
		}

		if(!m_www.isDone || !string.IsNullOrEmpty(m_www.error))
			return true;

		return false;
	}

	//================================================================
	/**
	* ping送信(CLから発送できるResはPing以外にない).
	*/
	void ping( bool force ){
		// Skipped while paused, while a ping is outstanding, during reconnect or when not logged
		// in. m_req_ping then blocks further pings until request() clears it.
		if (m_pause_status == true)
			return;

		if (m_req_ping) {
			return;
		}

		if (m_is_reconnect)
		{
			return;
		}

		if (LoginMgr.getInstance() == null)
			return;
		if (!LoginMgr.getInstance().is_login)
			return;

		float	now_time = Time.realtimeSinceStartup;
		if (now_time - m_last_recv_time < PING_SEND_TIME) {
			return;
		}

		if (!force && now_time - m_req_time < PING_INTERVAL) {
			return;
		}

		m_req_ping = true;

		var net_req = new PingSendData();
		// The stamp is whole seconds since startup, truncated.
		net_req.stamp = (int)now_time;

		ProtoMgr.instance.isSilent = true;
		ProtoMgr.instance.PingSend(net_req);
	}

	/// <summary>
	/// Returns null when there is no WWW, no header table or no such key.
	/// </summary>
	string getResponseHeader(string k){
		if (m_www == null){
			return null;
		}
		if (m_www.responseHeaders != null){
			string value = null;
			try{
				value = m_www.responseHeaders[k];
			}catch(KeyNotFoundException){
				Dbg.LogProto("■ResponseHeader: key="+k+" KeyNotFoundException!");
				return null;
			}
			return value;
		}
	
		return null;
	}
}
