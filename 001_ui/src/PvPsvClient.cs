/// <summary>
/// Connects the client to the PvP battle server. Game actions are turned into comma-joined text
/// payloads, and each is passed to Merge under a request tag. Incoming server messages are logged
/// and routed to the PvPsvMgr singleton, and the game-start message also goes to
/// BattleResultCmdMgr. Connection lifecycle callbacks are forwarded to the same manager. A refused
/// connection during a comeback opens an error dialog that sends the player home. Several receive
/// handlers only log.
/// </summary>
public class PvPsvClient : BattlesvClient
{
	public PvPsvClient()
	{
		// These three handlers are not base-class overrides, so they are hooked up here by tag
		// name; a handler missing from this list would never be called for its tag.
		RegistRecvMethod("RetireResult", RecvRetireResult);
		RegistRecvMethod("MatchingProgress", RecvMatchingProgress);
		RegistRecvMethod("PvpsvChange", RecvPvpsvChange);
	}

	//=========================================
	// 本サーバー通知
	//=========================================
	protected override void onConnected()
	{
		Log("onConnected");
		// Connection state lives in PvPsvMgr, so this client only relays the event.
		TSingleton<PvPsvMgr>.instance.OnConnect();
	}

	protected override void onClosed()
	{
		Log("onClosed");
		TSingleton<PvPsvMgr>.instance.OnClose();
	}

	protected override void onException(TbpClient.TBP_EXCEPTION ecode, System.Exception ex)
	{
		Log("onException");
		// The manager hears of every exception code first, as a string; only the cases in the
		// switch below get extra handling here.
		TSingleton<PvPsvMgr>.instance.OnException(ecode.ToString(), ex);
		switch (ecode)
		{
			case TbpClient.TBP_EXCEPTION.CONNECT_REFUSED:
				// A refused connection gets a dialog only while a comeback is in progress; outside
				// a comeback, and for every other exception code, nothing more happens in this
				// method.
				if (TSingleton<PvPsvMgr>.instance.IsComeback())
				{
					// When the dialog's callback runs, it hides the dialog object and queues the
					// home scene as the next scene.
					TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 10),
										(go => { go.SetActive(false); TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME); }));
				}
				break;
		}
	}

	/// <summary>
	/// Left empty, so the base class's per-tick hook does nothing for this client.
	/// </summary>
	protected override void onThink()
	{
	}

	//=========================================
	// pong通知
	//=========================================
	protected override void onRecvPong()
	{
		Log("onRecvPong");
	}

	//=========================================
	//   本サーバー送信（Queue用）
	//=========================================
	public void SendRoomCreateRequestPvP(
		int areaid,
		int member_max,
		string room_keyword,
		int auto_start,
		int gamesetting_base_pvp,
		int allow_free_grade,
		string enemy_list,
		string room_name)
	{
		// Fields are joined with commas in this fixed order, for example areaid 3, member_max 2,
		// keyword "ab" giving "3,2,ab,...". The string fields are appended as they are, so any
		// comma inside room_keyword, enemy_list or room_name becomes an extra field boundary.
		string tag = "RoomCreateRequest";
		string val = areaid.ToString();
		val += "," + member_max.ToString();
		val += "," + room_keyword;
		val += "," + auto_start.ToString();
		val += "," + gamesetting_base_pvp.ToString();
		val += "," + allow_free_grade.ToString();
		val += "," + enemy_list;
		val += "," + room_name;
		Log(tag + ": " + val);
		// Merge receives the tag and the joined value as separate arguments; the tag names the
		// request kind.
		Merge(tag, val);
	}

	public void SendRoomEnterRequestPvP(
		int member_id,
		long room_id,
		string room_identifiar,
		int areaid,
		int enemy_flg,
		string room_password,
		string enemy_list)
	{
		string tag = "RoomEnterRequest";
		// Same joining scheme: seven fields, with room_id formatted from a long.
		string val = member_id.ToString();
		val += "," + room_id.ToString();
		val += "," + room_identifiar;
		val += "," + areaid.ToString();
		val += "," + enemy_flg.ToString();
		val += "," + room_password;
		val += "," + enemy_list;
		Log(tag + ": " + val);
		Merge(tag, val);
	}

	public void SendCardPlayPvP(
		int member_id,
		int r,
		int c,
		int place,
		int card_type,
		int card_dir_type,
		int assist_flg,
		int enemy_card_x,
		int enemy_card_y,
		int enemy_card_type,
		int enemy_card_num,
		int card_num,
		int history_index)
	{
		string tag = "CardPlay";
		// Thirteen fields, led by member_id. Unlike most senders, this one does not log its
		// payload.
		string val = member_id.ToString();
		val += "," + r.ToString();
		val += "," + c.ToString();
		val += "," + place.ToString();
		val += "," + card_type.ToString();
		val += "," + card_dir_type.ToString();
		val += "," + assist_flg.ToString();
		val += "," + enemy_card_x.ToString();
		val += "," + enemy_card_y.ToString();
		val += "," + enemy_card_type.ToString();
		val += "," + enemy_card_num.ToString();
		val += "," + card_num.ToString();
		val += "," + history_index.ToString();
		Merge(tag, val);
	}

	public void SendCardPlayTimeupPvP(
		int r,
		int c,
		int place,
		int card_type,
		int card_dir_type,
		int attribute_bg,
		int assist_flg,
		int enemy_card_x,
		int enemy_card_y,
		int enemy_card_type,
		int enemy_card_num,
		int card_num,
		int history_index)
	{
		string tag = "CardPlayTimeup";
		// The time-up variant has no member_id and inserts attribute_bg after card_dir_type, so
		// its layout differs from CardPlay even though the field count is the same.
		string val = r.ToString();
		val += "," + c.ToString();
		val += "," + place.ToString();
		val += "," + card_type.ToString();
		val += "," + card_dir_type.ToString();
		val += "," + attribute_bg.ToString();
		val += "," + assist_flg.ToString();
		val += "," + enemy_card_x.ToString();
		val += "," + enemy_card_y.ToString();
		val += "," + enemy_card_type.ToString();
		val += "," + enemy_card_num.ToString();
		val += "," + card_num.ToString();
		val += "," + history_index.ToString();
		Merge(tag, val);
	}

	public void SendCardPlayPlanPvP(
		int r,
		int c,
		int place,
		int card_type,
		int card_dir_type,
		int attribute_bg,
		int assist_flg)
	{
		string tag = "CardPlayPlan";
		// The plan payload is the first seven fields of the time-up layout, with nothing from the
		// enemy, card count or history parts.
		string val = r.ToString();
		val += "," + c.ToString();
		val += "," + place.ToString();
		val += "," + card_type.ToString();
		val += "," + card_dir_type.ToString();
		val += "," + attribute_bg.ToString();
		val += "," + assist_flg.ToString();
		Merge(tag, val);
	}

	public void SendCardPlayAutoPvP(int auto_flg)
	{
		string tag = "CardPlayAuto";
		string val = auto_flg.ToString();
		Log(tag + ": " + val);
		Merge(tag, val);
	}

	public void SendCardPlayFinishPvP()
	{
		string tag = "CardPlayFinish";
		// The finish request carries no data, so the value sent is empty and the log line ends
		// after the colon.
		string val = string.Empty;
		Log(tag + ": " + val);
		Merge(tag, val);
	}

	//=========================================
	//   本サーバー返信
	//=========================================
	protected override int RecvRoomCreateRequestResult(string message)
	{
		// Every receive handler returns 0 whatever the message holds; parsing of the text is left
		// to PvPsvMgr.
		Log("RecvRoomCreateRequestResult: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomCreateRequestResult(message);
		return 0;
	}

	protected override int RecvRoomEnterRequestResult(string message)
	{
		Log("RecvRoomEnterRequestResult: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomEnterRequestResult(message);
		return 0;
	}

	protected override int RecvRoomMember(string message)
	{
		Log("RecvRoomMember: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomMember(message);
		return 0;
	}

	protected override int RecvRoomDelete(string message)
	{
		Log("RecvRoomDelete: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomDelete(message);
		return 0;
	}

	protected override int RecvRoomCountdownStart(string message)
	{
		Log("RecvRoomCountdownStart: " + message);
		// The countdown start is only logged. The finish and failed countdown messages are the
		// ones forwarded.
		return 0;
	}

	protected override int RecvRoomCountdownFinish(string message)
	{
		Log("RecvRoomCountdownFinish: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomCountdownFinish(message);
		return 0;
	}

	protected override int RecvRoomCountdownFailed(string message)
	{
		Log("RecvRoomCountdownFailed: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomCountdownFailed(message);
		return 0;
	}

	protected override int RecvRoomCountdownCancel(string message)
	{
		Log("RecvRoomCountdownCancel: " + message);
		return 0;
	}

	protected override int RecvRoomMatchingConditionReset(string message)
	{
		Log("RecvRoomMatchingConditionReset: " + message);
		return 0;
	}

	protected override int RecvMemberChat(string message)
	{
		Log("RecvMemberChat: " + message);
		return 0;
	}

	protected override int RecvApiGameStart(string message)
	{
		Log("RecvApiGameStart: " + message);
		// The first comma splits the phase from the rest. For example, "2,abc,def" gives n = 1,
		// phase 2 and val "abc,def". With no comma, n is -1 and Substring throws; a non-numeric
		// prefix makes int.Parse throw.
		int n = message.IndexOf(",");
		int phase = int.Parse(message.Substring(0, n));
		string val = message.Substring(n + 1);
		TSingleton<PvPsvMgr>.instance.RecvApiGameStart(phase);
		// The manager learns the phase before the remaining text is queued into the battle result
		// commands, with all three flags false.
		TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiGameStart", val, false, false, false);
		return 0;
	}

	protected override int RecvGameNextStart(string message)
	{
		Log("RecvGameNextStart: " + message);
		return 0;
	}

	protected override int RecvGameClose(string message)
	{
		Log("RecvGameClose: " + message);
		TSingleton<PvPsvMgr>.instance.RecvGameClose(message);
		return 0;
	}

	protected override int RecvRoomComeback(string message)
	{
		Log("RecvRoomComeback: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomComeback(message);
		return 0;
	}

	protected override int RecvRoomComebackFailed(string message)
	{
		Log("RecvRoomComebackFailed: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRoomComebackFailed(message);
		return 0;
	}

	protected override int RecvComebackResult(string message)
	{
		Log("RecvComebackResult: " + message);
		TSingleton<PvPsvMgr>.instance.RecvComebackResult(message);
		return 0;
	}

	protected override int RecvContinueResult(string message)
	{
		Log("RecvContinueResult: " + message);
		return 0;
	}

	/// <summary>
	/// Reached through the constructor's registration rather than through an override.
	/// </summary>
	protected int RecvMatchingProgress(string message)
	{
		Log("RecvMatchingProgress: " + message);
		TSingleton<PvPsvMgr>.instance.RecvMatchingProgress(message);
		return 0;
	}

	protected int RecvPvpsvChange(string message)
	{
		Log("RecvPvpsvChange: " + message);
		TSingleton<PvPsvMgr>.instance.RecvPvpsvChange(message);
		return 0;
	}

	protected override int RecvUserPhaseLimitTime(string message)
	{
		Log("RecvUserPhaseLimitTime: " + message);
		TSingleton<PvPsvMgr>.instance.RecvUserPhaseLimitTime(message);
		return 0;
	}

	protected int RecvRetireResult(string message)
	{
		Log("RecvRetireResult: " + message);
		TSingleton<PvPsvMgr>.instance.RecvRetireResult(message);
		return 0;
	}

	protected override int RecvDisconnect(string message)
	{
		Log("RecvDisconnect: " + message);
		// This is a disconnect message sent by the server, handled apart from onClosed, which
		// reports the socket closing.
		TSingleton<PvPsvMgr>.instance.OnDisconnect(message);
		return 0;
	}
}
