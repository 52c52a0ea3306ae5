/*
 * Coordinates the team race flow across the proto API and the battle server. teamraceShowSend
 * fetches the race data, teamRaceEntrySend gets the room and server details, connectBtlSVSend
 * opens the battle server connection, and roomCreateBtlSVSend or roomEnterBtlSVSend then joins the
 * room. Each send sets a bit in m_is_busy and raises a wait wall, and the matching receive handler
 * clears it and calls the caller back. Later steps read what earlier ones stored, the show data's
 * rating and the entry data's room id and server info, so the calls must run in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using proto_cl;

public class TeamRaceMgr : TSingleton<TeamRaceMgr>
{
	public enum MODE
	{
		QUEST,	//クエスト
		PVP,	//PvP
	}

	public enum PLAY_MODE
	{
		ROOM_CREATE,
		ROOM_ENTER
	}

	/// <summary>
	/// Result code handed to the room callback when a room request is made without a battle server
	/// connection.
	/// </summary>
	public const int BTL_SV_CONNECT_ERR  = -10000000;

	/// <summary>
	/// Bit flags for requests awaiting an answer; several can be set at once in m_is_busy, for
	/// example SHOW and ENTRY together give 3.
	/// </summary>
	public enum TRANSMISSION
	{
		NONE						= 0 << 0,
		PROTO_TM_SHOW				= 1 << 0,
		PROTO_TM_ENTRY				= 1 << 1,
		BTL_SV_CONNECT				= 1 << 2,
		BTL_SV_RM_CREATE			= 1 << 3,
		BTL_SV_RM_ENTER				= 1 << 4,
	}

	public bool IsBusy
	{
		get
		{
			return m_is_busy > 0;
		}
	}

	// The battle server connect request is still waiting for its answer.
	public bool m_is_api_game_start_wait
	{
		get { return (m_is_busy & (int)TRANSMISSION.BTL_SV_CONNECT) != 0; }
	}

	// スケジュール再取得の失敗回数 (画面をまたいで保持する)
	public int m_retry_count { get; set; }

	// レース開催中か (スケジュール表示から設定)
	public bool m_IsSession { get; set; }
	// 挑戦可能な日時か
	public bool isChallengeDateTime { get; set; }
	// スケジュール更新を続けるか
	public bool isOpenScheduleUpdate { get; set; }
	// ソロ完了状態 (スケジュール終了で 0 に戻す)
	public int updateSolo_complete_status { get; set; }

	public PLAY_MODE PlayMode
	{
		get
		{
			return m_play_mode;
		}
	}

	public long FloorId
	{
		get
		{
			return m_tm_entry_data.floorid;
		}
	}

	public long RoomId
	{
		get
		{
			return m_tm_entry_data.roomid;
		}
	}

	int m_is_busy;
	PLAY_MODE m_play_mode = PLAY_MODE.ROOM_CREATE;
	TeamRaceEntryReceiveData m_tm_entry_data;
	/// <summary>
	/// Holds the callback of whichever proto request was sent last; the show and entry requests
	/// share it.
	/// </summary>
	Func<CommonReceiveData, bool> m_proto_cb = null;
	Action<bool> m_connect_cb = null;
	Action<int, string> m_end_cb = null; // バトルサーバ以下のエラーコード
	Dictionary<int, Texture2D> m_gimmick_icon_list = new Dictionary<int, Texture2D>();

	int mTmMode;

	string mPass;
	public string Pass
	{
		get { return mPass; }
		private set { mPass = value; }
	}

	public int TmMode
	{
		get
		{
			return mTmMode;
		}
		set
		{
			mTmMode = value;
		}
	}

	public bool IsChangeRoomName
	{
	get; set;
	}

	public bool IsChangeFriend
	{
	get; set;
	}


	TeamRaceShowReceiveData mTeamRaceData = null;
	public TeamRaceShowReceiveData TeamRaceData
	{
	  get { return mTeamRaceData; }
	  private set { mTeamRaceData = value; }
	}

	/// <summary>
	/// Resets the busy mask, play mode and password; callbacks and cached icons are left as they
	/// are.
	/// </summary>
	public void initialize()
	{
		m_is_busy = 0;
		m_play_mode = PLAY_MODE.ROOM_CREATE;
		Pass = string.Empty;
	}

	/// <summary>
	/// Clears the callbacks and icons, then deletes the singleton instance itself.
	/// </summary>
	public void release()
	{
		this.clearCallBack();
		m_gimmick_icon_list.Clear();

		TSingleton<TeamRaceMgr>.delete();
	}

	public void clearCallBack()
	{
		m_proto_cb = null;
		m_connect_cb = null;
		m_end_cb = null;
	}

	bool protoCb(CommonReceiveData res)
	{
		bool res_b = false;

		if (m_proto_cb == null) return res_b;

		res_b = m_proto_cb(res);

		return res_b;
	}

	/// <summary>
	/// Every send calls this first and its receive calls endTransmission, so the wait wall stays up
	/// while the request is pending.
	/// </summary>
	void startTransmission(TRANSMISSION trans)
	{
		m_is_busy |= (int)trans;

		//	通信開始演出があるならここに
		{
			TSingleton<ScreenEffectMgr>.Instance.waitWall();
		}
	}

	void endTransmission(TRANSMISSION trans)
	{
		// Clears the bit by XOR, so it must only follow a matching startTransmission.
		m_is_busy ^= (int)trans;
		
		//	通信終了演出があるならここに
		{
			TSingleton<ScreenEffectMgr>.Instance.clearWaitWall();
		}
	}

	public void loadGimmickIcon(Action<bool> finished_cb)
	{
		// The gimmick id is read from the battle server's room countdown finish data.
		int gimmick_id = TSingleton<BattlesvMgr>.Instance.m_roomcountdown_finish.gimmickid;
		var gimmick_data = TSingleton<GimmickSkillContainer>.Instance.getData(gimmick_id);
		if (gimmick_data == null)
		{
			// エラーは外側へ
			finished_cb(false);
			return;
		}

		// アイコンリストからアイコン画像を取得する
		var data = gimmick_data.icon_data_list;
		// Keeps the first pict id for each gimmick type; later entries of the same type are
		// ignored.
		Dictionary<int, int> data_list = new Dictionary<int, int>();
		for (int i = 0; i < data.Count; i++)
		{
			var d = data[i];
			if (data_list.ContainsKey(d.gimmick_type)) continue;
			data_list.Add(d.gimmick_type, d.pict_id);
		}
		
		TextureMgr.loadGimmickIconsAsync(new List<int>(data_list.Values).ToArray(), (dict) => 
		{
			// 必要なデータを探してコンテナに登録
			foreach (var d in dict)
			{
				foreach (var pair in data_list)
				{
					if (m_gimmick_icon_list.ContainsKey(pair.Key)) continue;
					// Textures are matched by a key containing the pict id padded to five digits,
					// so pict id 42 matches a key containing "00042"; a type already cached keeps
					// its first texture.
					if (d.Key.Contains(string.Format("{0:d5}", pair.Value)))
					{
						m_gimmick_icon_list.Add(pair.Key, d.Value as Texture2D);
					}
				}
			}
			finished_cb(true);
		}, this); 
	}

	public Texture2D getGimmickIcon(int gimmickIconNum)
	{
		if (!m_gimmick_icon_list.ContainsKey(gimmickIconNum))
		{
			// An unknown icon number falls back to the icon cached under 6, or null when that is
			// missing too.
			if (m_gimmick_icon_list.ContainsKey(6)) return m_gimmick_icon_list[6];

			return null;
		}
		return m_gimmick_icon_list[gimmickIconNum];
	}

	public void goToBattleScene()
	{
		int battleID = 1;
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
			(int)scene.SCENE_ID.SCENE_BATTLE,
			5,
			battleID,
			scene.SimpleSceneMgr.RENDITION.ONEWAY,
			true);
	}

    // /proto/team_race_show
    public void teamraceShowSend(Func<CommonReceiveData, bool> proto_cb)
    {
		IsChangeFriend = false;

		startTransmission(TRANSMISSION.PROTO_TM_SHOW);

		m_proto_cb = proto_cb;

		ProtoMgr.instance.TeamRaceShowSend(new TeamRaceShowSendData());

    }

	public void onTeamRaceShowReceive(ref TeamRaceShowReceiveData team_race, CommonReceiveData res)
	{
		endTransmission(TRANSMISSION.PROTO_TM_SHOW);

		// On a negative result code the error dialog opens and the caller's callback is not
		// invoked; otherwise the data is stored for the later room requests.
		if(res.res_code < 0)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref res, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		this.TeamRaceData = team_race;

		protoCb(res);
	}

    /// /proto/team_race_entry
    public void teamRaceEntrySend(Func<CommonReceiveData, bool> proto_cb)
	{
		startTransmission(TRANSMISSION.PROTO_TM_ENTRY);

		m_proto_cb = proto_cb;

		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		// The password is kept in Pass because the room create and enter requests send it again.
		if (TSingleton<GameMgr>.Instance.TeamRaceRmData.is_password > 0)
		{
			Pass = TSingleton<GameMgr>.Instance.TeamRaceRmData.password;
		}
		else
		{
			Pass = string.Empty;
		}

		TeamRaceEntrySendData request = new TeamRaceEntrySendData()
		{
			deck_arthur_type = card_mgr.select_deck_arthur_type,
			deck_arthur_type_idx = card_mgr.select_deck_arthur_type_idx,
			pass = Pass
		};

		ProtoMgr.instance.TeamRaceEntrySend(request);
	}

	public void onTeamRaceEntryReceive(ref TeamRaceEntryReceiveData data, CommonReceiveData res)
	{
		endTransmission(TRANSMISSION.PROTO_TM_ENTRY);

		// is_create above zero means this client creates the room; the entry data kept here
		// supplies FloorId, RoomId and the race server info.
		this.m_play_mode = data.is_create > 0 ? TeamRaceMgr.PLAY_MODE.ROOM_CREATE : TeamRaceMgr.PLAY_MODE.ROOM_ENTER;
		
		m_tm_entry_data = data;

		protoCb(res);
	}

	// バトルサーバーに接続する
	public void connectBtlSVSend(Action<bool> cb, bool isNeedSimulation = false)
	{
		startTransmission(TRANSMISSION.BTL_SV_CONNECT);

		m_connect_cb = cb;

		if (TSingleton<BattlesvMgr>.instanceNoCreate == null)
		{
			TSingleton<BattlesvMgr>.instance.Initialize(BattlesvMgr.PLAY_MODE.TEAMRACE, isNeedSimulation);
		}
		
		// A -1 return from Connect takes the failure path at once, without waiting for
		// onConnectBtlSVReceive.
		if (TSingleton<BattlesvMgr>.Instance.m_btlsv_client.Connect(m_tm_entry_data.racesv) == -1)
		{
			this.connectError(false);
		}
	}

	// バトルサーバーに接続した通知を受けた
	public void onConnectBtlSVReceive(bool is_success)
	{
		endTransmission(TRANSMISSION.BTL_SV_CONNECT);

		if (!is_success)
		{
			this.connectError(false);
			return;
		}

		if (m_connect_cb != null)
		{
			m_connect_cb(true);
		}

		m_connect_cb = null;
	}

	public void onException(string funcName, Exception e)
	{
		Dbg.LogException("BattleSV ERROR : " + e.Message + " except = " + funcName);

		// 処理が終わっていない応答を待っていたら取り消して終了させる

		foreach(TRANSMISSION trans in Enum.GetValues(typeof(TRANSMISSION)))
		{
			// Each enum value is ANDed with the mask; for a set battle server bit the matching
			// receive handler runs with a failure result, which clears the bit and reaches the
			// caller's callback. Proto request bits are not cancelled here.
			switch((TRANSMISSION)(m_is_busy & (int)trans))
			{
				case TRANSMISSION.BTL_SV_CONNECT:
					onConnectBtlSVReceive(false);
					break;
				case TRANSMISSION.BTL_SV_RM_CREATE:
					onRoomCreateBtlSVReceive(-1, "例外が発生しました" + "\n" + funcName);
					break;
				case TRANSMISSION.BTL_SV_RM_ENTER:
					onRoomEnterBtlSVReceive(-3202, string.Empty);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Disconnects first and only then reports false to the connect callback, which is cleared
	/// afterwards so it fires once.
	/// </summary>
	void connectError(bool isCliError)
	{
		TSingleton<BattlesvMgr>.Instance.Disconnect(isCliError, () =>
		{
			if (m_connect_cb != null)
			{
				m_connect_cb(false);
			}

			m_connect_cb = null;
		});
	}

	/// <summary>
	/// Works like connectError for room requests, always passing true as Disconnect's first
	/// argument and forwarding the code and message.
	/// </summary>
	void endError(int res_code, string str)
	{
		TSingleton<BattlesvMgr>.Instance.Disconnect(true, () =>
		{
			if (m_end_cb != null)
			{
				m_end_cb(res_code, str);
			}

			m_end_cb = null;
		});
	}

	/// DAMY /btl_race_room_create

	public void roomCreateBtlSVSend(Action<int, string> cb)
	{
		startTransmission(TRANSMISSION.BTL_SV_RM_CREATE);

		m_end_cb = cb;
		
		// Without a connection the bit is cleared at once and the callback gets BTL_SV_CONNECT_ERR
		// after the disconnect; no request is sent.
		if (TSingleton<BattlesvMgr>.Instance.IsConnected() == false) // 未接続
		{
			endTransmission(TRANSMISSION.BTL_SV_RM_CREATE);
			this.endError(BTL_SV_CONNECT_ERR, "バトルサーバー接続失敗");
			return;
		}

		CardMgr card_mgr = TSingleton<CardMgr>.Instance;

		// Uses the rating from the show response and the room id, auth token and signature from
		// the entry response, so both must have been received.
		TSingleton<BattlesvMgr>.Instance.m_btlsv_client.SendRaceRoomCreateRequest(
						TSingleton<GameMgr>.Instance.User.userid,
						m_tm_entry_data.roomid,
						Pass,
						card_mgr.select_deck_arthur_type,
						this.TeamRaceData.rating,
						m_tm_entry_data.racesv.auth_token,
						m_tm_entry_data.racesv.signature);
	}

	// バトルサーバー /btl_race_room_create の通知を受けた
	public void onRoomCreateBtlSVReceive(int res_code, string res_str)
	{
		endTransmission(TRANSMISSION.BTL_SV_RM_CREATE);

		// A non-zero code disconnects before the callback runs; zero calls it directly, and it is
		// cleared either way.
		if (res_code != 0)
		{
			this.endError(res_code, res_str);
			return;
		}

		if (m_end_cb != null)
		{
			m_end_cb(res_code, res_str);
		}
		
		m_end_cb = null;
	}

	/// DAMY /btl_race_room_enter

	public void roomEnterBtlSVSend(Action<int, string> cb)
	{
		// Mirrors roomCreateBtlSVSend and differs only in the request it sends.
		startTransmission(TRANSMISSION.BTL_SV_RM_ENTER);

		m_end_cb = cb;
		
		if (TSingleton<BattlesvMgr>.Instance.IsConnected() == false) // 未接続
		{
			endTransmission(TRANSMISSION.BTL_SV_RM_ENTER);
			this.endError(BTL_SV_CONNECT_ERR, "バトルサーバー接続失敗");
			return;
		}
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		TSingleton<BattlesvMgr>.Instance.m_btlsv_client.SendRaceRoomEnterRequest(
						TSingleton<GameMgr>.Instance.User.userid,
						m_tm_entry_data.roomid,
						Pass,
						card_mgr.select_deck_arthur_type,
						this.TeamRaceData.rating,
						m_tm_entry_data.racesv.auth_token,
						m_tm_entry_data.racesv.signature);
	}

	public void onRoomEnterBtlSVReceive(int res_code, string res_str)
	{
		endTransmission(TRANSMISSION.BTL_SV_RM_ENTER);

		if (res_code != 0)
		{
			this.endError(res_code, res_str);
			return;
		}
		
		if (m_end_cb != null)
		{
			m_end_cb(res_code, res_str);
		}
		
		m_end_cb = null;
	}

}
