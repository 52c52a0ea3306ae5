/*
 * Runs a line-based text protocol client over TCP. Connect opens the socket and streams. Poll,
 * called repeatedly, marks the link connected, reads waiting bytes, sends periodic pings and calls
 * onThink. Received bytes collect in m_recv_buf and pass through a small state machine: a method
 * line ending in "{", then CSV lines up to a line holding only "}", after which the handler
 * registered under that name gets the CSV text. Merge writes in the same frame format. Close only
 * sets the CLOSED state, and the next Poll runs ForceClose to shut the streams and socket.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using proto;

public class TbpClient
{
	protected enum TBP_EXCEPTION
	{
		CONNECT,						//!< 一般的な接続エラー
		CONNECT_REFUSED,				//!< 接続拒否(connection refused)、試合終了に伴うサーバ側の強制切断がここだった。
		NETWORK_STREAM_WRITE,			//!< データ送信失敗
		NETWORK_STREAM_READ,			//!< データ受信失敗
		CLOSE_WRITE_STREAM,				//!< 送信ストリーム切断失敗
		CLOSE_READ_STREAM,				//!< 受信ストリーム切断失敗
		CLOSE_SOCKET,					//!< 切断時の失敗
	};

	/// <summary>
	/// METHODLINE waits for a "name{" line and CSVDATA collects body lines. ONPARSED means a
	/// message is ready for dispatch. CLOSED stops all parsing and makes the next Poll tear down.
	/// </summary>
	protected enum TBP_REQ_STAT
	{
		METHODLINE,
		CSVDATA,
		ONPARSED,
		CLOSED,
	};

	struct RequestData
	{
		public string method_name;
		public string csvdata;

		public void Clear(){
			method_name = string.Empty;
			csvdata = string.Empty;
		}
		public override string ToString(){
			return "method_name["+method_name+"], csvdata["+csvdata+"]";
		}
	}

	// 接続IP、ポート
	string m_host = string.Empty;
	int m_port;
	string m_nginxHost = string.Empty;
    int m_nginxPort;

	// サーバ管理コンポーネント
	TcpClient m_socket;
	NetworkStream m_stream;
	StreamWriter m_writer;
	StreamReader m_reader;

	// 接続状態
	bool m_is_connected;

	// 接続後の一連のタイムアウト時間[ms]。
	int m_recv_timeout_msec = 30000;
	/// <summary>
	/// Also sets the ping reply deadline, which is this value plus 1000 ms.
	/// </summary>
	int m_send_timeout_msec = 30000;

	/// <summary>
	/// Bytes received but not yet consumed; an incomplete line stays here until more data arrives.
	/// </summary>
	List<byte> m_recv_buf = new List<byte>();

	/// <summary>
	/// 汎用ログ出力。
	/// </summary>
	public Action<string> LogPrinter = UnityEngine.Debug.Log;

	/// <summary>
	/// デバッグログ出力。
	/// </summary>
	public Action<string> DebugLogPrinter;

	/// <summary>
	/// Single UTF-8 bytes compared against raw received bytes, so frames are found before anything
	/// is decoded.
	/// </summary>
	readonly byte CHAR_LF		= Encoding.UTF8.GetBytes("\n")[0];
	readonly byte CHAR_BRACKET_L= Encoding.UTF8.GetBytes("{")[0];
	readonly byte CHAR_BRACKET_R= Encoding.UTF8.GetBytes("}")[0];

	TBP_REQ_STAT m_reqstat;
	RequestData m_request;

	Dictionary<string, Func<string,int>> m_recv_method_list = new Dictionary<string, Func<string,int>>();

	/// <summary>
	/// ping を送信する間隔[s]。
	/// 0以下を渡すと送信しない。
	/// </summary>
	public int PingInterval = 5;
	DateTime m_ping_time;

	/// <summary>
	/// Ping に対する Send の送信時刻。Pongを受け取ると止める。<code>DateTime.MinValue</code> で停止。
	/// </summary>
	DateTime m_ping_time_for_timeout;

	public TbpClient ()
	{
		// Pongのハンドラを登録する。
		RegistRecvMethod("Pong",RecvPong);
	}

	public bool IsConnected ()
	{
		return m_is_connected;
	}

	void UpdateReqstat(TBP_REQ_STAT stat)
	{
		DebugLog("update reqstat. "+m_reqstat.ToString()+" => "+stat.ToString());
		m_reqstat = stat;
	}

	public int Connect (BattleSvInfo sv_info)
	{
		// m_is_connected becomes true only in Poll, once the socket reports Connected. Merge sends
		// nothing until then.
		if (m_is_connected) {
			return 0;
		}
		// 次回以降の接続試行で使用する。
		m_host = sv_info.host;
		m_port = sv_info.port;
		m_nginxHost = sv_info.nginx_host;
        m_nginxPort = sv_info.nginx_port;

		try
		{
			// 接続開始
			m_socket = new TcpClient(m_host,m_port);
			// サーバとの通信インターフェースを取得
			m_stream = m_socket.GetStream();
			// 送受信ストリーム
			m_writer = new StreamWriter(m_stream);
			m_reader = new StreamReader(m_stream);
			// False leaves Nagle's algorithm on, so small writes may be batched.
			m_socket.NoDelay = false;
			m_socket.ReceiveTimeout = m_recv_timeout_msec;
			m_socket.SendTimeout = m_send_timeout_msec;
			// 切断時に受信情報をリセットする必要性。
			// ◇　切断後 10 ～ 30 秒後にサーバーが返事を返した場合、次の接続で続きを解析せずに処理してしまい、以後の通信で処理が噛み合わなくなるというか完全に解析不能になる。
			m_recv_buf.Clear();
			m_request.Clear();
			// 次に処理する行を設定、
			UpdateReqstat(TBP_REQ_STAT.METHODLINE);
			// Ping開始のタイミング。必ず送ってほしいので今すぐ送る。
			m_ping_time = DateTime.Now.AddSeconds(-PingInterval);
			// m_ping_time, set just above, is backdated by PingInterval, so the first Poll sees
			// slightly more than the interval elapsed and pings at once. MinValue here means no
			// ping is awaiting a Pong.
			m_ping_time_for_timeout = DateTime.MinValue;
		}
		catch(SocketException e)
		{
			//切断されているので、正常な切断も異常な切断も捌いてやる
			Log("SocketException ErrorCode="+e.ErrorCode);
			if (e.ErrorCode == 10061) {
				/// ErrorCode 10061 : 通信相手が明確に拒否。
				/// 対戦の終了後、サーバ側はクライアント側の切断し忘れに備えて一定時間後に強制切断するため、
				/// クライアント側が先に切断した場合はサーバ側が強制切断した通信路に繋ごうとしたことになり、
				/// 接続が拒否されてここにくる。
				Exception(TBP_EXCEPTION.CONNECT_REFUSED,e);
				return -1;
			}
			Exception(TBP_EXCEPTION.CONNECT,e);
			return -1;
		}
		catch(Exception e)
		{
			Exception(TBP_EXCEPTION.CONNECT,e);
			return -1;
		}

		return 0;
	}

	/*
	 * 切断する
	 */
	public void ForceClose ()
	{
		if (!m_is_connected) {
			return;
		}

		//切断処理
		try {
			// Each close sits in its own try, so a failing writer does not stop the reader and
			// socket from closing.
			m_writer.Close();
		}
		catch (Exception e) {
			Exception(TBP_EXCEPTION.CLOSE_WRITE_STREAM,e);
		}

		try {
			m_reader.Close();
		}
		catch (Exception e) {
			Exception(TBP_EXCEPTION.CLOSE_READ_STREAM,e);
		}

		try {
			m_socket.Close();
		}
		catch (Exception e) {
			Exception(TBP_EXCEPTION.CLOSE_SOCKET,e);
		}

		m_writer		= null;
		m_reader		= null;
		m_socket		= null;
		m_is_connected	= false;

		onClosed();
		Log("force close.");
	}

	public void Close ()
	{
		if (!m_is_connected) {
			return ;
		}
		// Only marks the state. Recv stops parsing once it sees CLOSED, and the next Poll calls
		// ForceClose.
		UpdateReqstat(TBP_REQ_STAT.CLOSED);
		Log("close.");
	}

	void Exception(TBP_EXCEPTION code, Exception e){
		Log("Exception["+code+"]: "+e);
		onException(code, e);
	}

	public int Poll ()
	{
		// ソケットが接続済みなら接続状態にする。
		if (m_socket != null && !m_is_connected && m_socket.Connected)
		{
			// 接続状態
			m_is_connected = true;
			// The connected state and the onConnected hook come from here, not from Connect.
			onConnected();
			Log("connect success. "+m_host+":"+m_port);
		}

		if (!m_is_connected)
		{
			return 0;
		} else if(m_reqstat == TBP_REQ_STAT.CLOSED){
			ForceClose();
			return 0;
		}

		if (m_stream.DataAvailable) {
			ReadStreamData();
		}

		if(PingInterval>0){
			// Pingの定期発行。
			TimeSpan sub = DateTime.Now.Subtract(m_ping_time);
			// Strictly greater: with an interval of 5, a ping goes out once more than 5 s have
			// passed since the last one.
			if(sub.TotalSeconds > PingInterval){
				// Ping送信
				m_ping_time = DateTime.Now;
				SendPing();
			}
		}

		// 派生先の思考ルーチン
		onThink();

		return 1;
	}

	public int Merge (string method_name, string csvdata)
	{
		if (!m_is_connected){
			return 0;
		} else if(m_reqstat == TBP_REQ_STAT.CLOSED){
			return 0;
		}

		// 送信処理
		try
		{
			// Frame format: Merge("Ping","") sends "Ping{\n}\n", and Merge("X","a,b") sends
			// "X{\na,b\n}\n". A body already ending in a newline gets no extra one.
			string send_data = method_name+"{\n";
			if(csvdata.Length > 0){
				send_data += csvdata+((csvdata.EndsWith("\n"))? string.Empty : "\n");
			}
			send_data += "}\n";

			// 送信してません。メッセージを溜め込んでいるだけですぅー。
			m_writer.Write(send_data);
			// バッファを吐き出し、ソケットにメッセージを送信します。
			m_writer.Flush();

			DebugLog("*--Send: "+send_data);
		}
		catch(Exception e)
		{
			Exception(TBP_EXCEPTION.NETWORK_STREAM_WRITE,e);
			// A write failure marks the link closed and returns -1.
			Close();
			return -1;
		}

		return 0;
	}

	int ReadStreamData ()
	{
		// Reads 1024-byte chunks until DataAvailable is false; Poll calls this only when data is
		// waiting, so the first Read does not block.
		byte[] buf = new byte[256 * 4];
		try
		{
			do
			{
				int read_len = m_stream.Read(buf, 0, buf.Length);
				// A zero-length read means the server has closed the connection.
				if (read_len == 0){
					// サーバ側の切断を受けて切断時の処理を行う。
					Close();
					return -1;
				}

				for(int i=0; i<read_len; i++){
					m_recv_buf.Add(buf[i]);
				}
			}while(m_stream.DataAvailable);
		}
		catch (Exception e) {
			Exception(TBP_EXCEPTION.NETWORK_STREAM_READ,e);
			Close();
			return -1;
		}

		// Recv returns the number of leading bytes it consumed. Only those are removed, and any
		// incomplete tail stays for the next read.
		int recv_len = Recv(m_recv_buf, 0);
		if(recv_len > 0){
			m_recv_buf.RemoveRange(0, Mathf.Min(recv_len, m_recv_buf.Count));
			DebugLog("next: "+System.Text.Encoding.UTF8.GetString(m_recv_buf.ToArray()));
		}
		return 0;
	}

	int Recv (List<byte> data, int offset)
	{
		int read_size = data.Count - offset;
		string log_parse = Encoding.UTF8.GetString(data.GetRange(offset,read_size).ToArray());
		DebugLog("--*Recv: "+offset+" : "+read_size+" : "+log_parse);

		int proc_size = 0;
		switch(m_reqstat){
		case TBP_REQ_STAT.METHODLINE:
			proc_size = ParseRecvMethodName(data,offset);
			break;
		case TBP_REQ_STAT.CSVDATA:
			proc_size = ParseRecvCsvData(data,offset);
			break;
		// In these states every remaining byte counts as consumed, so buffered data is dropped.
		case TBP_REQ_STAT.ONPARSED:
		case TBP_REQ_STAT.CLOSED:
			// 解析済み、切断済みは処理しない。
			return read_size;
		}
		if(proc_size < 0){
			// 解析失敗なら切断する
			Close();
			// A parse error closes the link and discards the rest of the buffer.
			return read_size;
		} else {
			// 解析済みならメソッド呼び出しを行う
			if (m_reqstat == TBP_REQ_STAT.ONPARSED){
				if(Parsed()<0){
					// 切断済みなら抜ける。
					return read_size;
				}
			}
			// 解析を完了した上に、受信データが残っていたら続行。
			// 解析していない場合は proc_size = 0 なので実行されない。
			if(proc_size > 0 && proc_size < read_size){
				// Each step handles one state and recurses on the remainder. For the 9 bytes
				// "A{\nx\n}\nB{", the method line takes 3, the body takes 4 and handler A runs,
				// and "B{" has no LF and returns 0. The total is 7, leaving "B{" buffered.
				return proc_size + Recv(data, offset + proc_size);
			} else {
				return proc_size;
			}
		}
	}

	int ParseRecvMethodName (List<byte> recv_list, int offset)
	{
		int find_lf_idx = recv_list.IndexOf(CHAR_LF, offset);
		if (find_lf_idx < 0) {
			return 0;
		}
		// The byte just before the LF must be "{"; otherwise -1 makes Recv close the link.
		if (!recv_list[find_lf_idx-1].Equals(CHAR_BRACKET_L)) {
			// 直前の文字が [{] ではない。文法ミス。
			return -1;
		}
		int line_size = find_lf_idx - offset;
		// For "Pong{\n" at offset 0, the LF is at 5 and line_size is 5, so the name is "Pong" and
		// 6 bytes are consumed.
		m_request.method_name = Encoding.UTF8.GetString(recv_list.GetRange(offset,line_size-1).ToArray());
		UpdateReqstat(TBP_REQ_STAT.CSVDATA);
		return line_size+1;
	}

	int ParseRecvCsvData (List<byte> recv_list, int offset)
	{

		int idx = offset;
		while(idx < recv_list.Count){
			int find_lf_idx = recv_list.IndexOf(CHAR_LF,idx);
			if(find_lf_idx < 0){
				// 解析出来ないので抜ける
				break;
			}
			int line_size = find_lf_idx - idx;
			int read_size = line_size+1;
			// Only a line that is exactly "}" ends the body. Any other line, including one
			// starting with "}", is appended with its newline.
			if(recv_list[idx].Equals(CHAR_BRACKET_R)){
				if(recv_list[idx+1].Equals(CHAR_LF)){
					// [}] だけの行で解析完了。
					idx += read_size;
					UpdateReqstat(TBP_REQ_STAT.ONPARSED);
					break;
				}
			}
			// 改行まで読み込む
			m_request.csvdata += Encoding.UTF8.GetString(recv_list.GetRange(idx,read_size).ToArray());

			idx += read_size;
		}

		// If no "}" line has arrived, the state stays CSVDATA. The consumed lines are already in
		// csvdata, so the next read keeps appending.
		return idx - offset;
	}

	int Parsed()
	{
		DebugLog(m_request.ToString());

		// An unknown method name is logged and skipped, and parsing continues with the next
		// message.
		if (m_recv_method_list.ContainsKey(m_request.method_name)) {
			int func_rc = m_recv_method_list[m_request.method_name](m_request.csvdata);
			if (func_rc < 0){
				Log ("request func error. code="+func_rc);
				// 受信処理の呼び出し先がエラーを返したので切断する。
				Close ();
				return -1;
			}
		} else {
			Log("not regist method. [" + m_request.method_name +"]");
		}
		// A handler may have called Close; the CLOSED check below then makes Recv stop.
		m_request.Clear();

		if(m_reqstat == TBP_REQ_STAT.CLOSED){
			// 呼び出し先で切断済みなら抜ける。
			return -1;
		}

		UpdateReqstat(TBP_REQ_STAT.METHODLINE);

		return 0;
	}

	protected int RegistRecvMethod(string method_name, Func<string,int> func){
		// Dictionary.Add throws on a duplicate name, so each method registers once; the
		// constructor already takes "Pong".
		m_recv_method_list.Add(method_name, func);
		return 0;
	}

	public int SendPing ()
	{
		// Pingの応答タイムアウトを確認する。
		if (m_ping_time_for_timeout <= DateTime.MinValue) {
			// The first unanswered ping starts the reply timer, and later pings only check it.
			m_ping_time_for_timeout = System.DateTime.Now;
		} else {
			// Pingチェック用の計測も残っていて、かつ一定時間の経過確認
			TimeSpan sub = DateTime.Now.Subtract(m_ping_time_for_timeout);
			// With the 30000 ms default, the link is force-closed when no Pong has arrived more
			// than 31 s after the first unanswered ping, which is about seven pings at a 5 s
			// interval.
			if (sub.TotalMilliseconds > m_send_timeout_msec + 1000) {
				// 送信処理最大時間＋１秒 で Ping の返答が無い。
				DebugLog ("timeout");
				ForceClose ();
				return 0;
			}
		}
		Merge("Ping","");
		return 0;
	}


	int RecvPong (string csvdata)
	{
		DebugLog("RecvPong: "+csvdata);
		// A Pong resets the timer, so the next ping starts a new wait.
		m_ping_time_for_timeout = DateTime.MinValue;	// 停止
		onRecvPong();
		return 0;
	}

	/// <summary>
	/// Hooks for subclasses. The defaults only log the hook name, and onThink runs at the end of
	/// every Poll while connected.
	/// </summary>
	protected virtual void onConnected() { Log(MethodBase.GetCurrentMethod().Name); }
	protected virtual void onClosed() { Log(MethodBase.GetCurrentMethod().Name); }
	protected virtual void onException(TBP_EXCEPTION code, Exception e) { Log(MethodBase.GetCurrentMethod().Name); }
	protected virtual void onThink() {}
	protected virtual void onRecvPong() { Log(MethodBase.GetCurrentMethod().Name); }



	public void Log (string log)
	{
		if(LogPrinter!=null){
			LogPrinter(log);
		}
	}

	public void DebugLog (string log)
	{
		if(DebugLogPrinter!=null){
			DebugLogPrinter(log);
		}
	}

}
