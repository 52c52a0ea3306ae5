/*
 * Keeps the client's gacha state and pairs each request sent through ProtoMgr with the handler
 * that takes its reply. Show, play and reset requests hold the busy flag until their reply
 * arrives. Lineup, select-lineup, selected-list and odds requests park a one-shot callback in
 * m_notify_show_cb, which the matching handler runs. Lineup replies are cached so repeat requests
 * are answered locally; a play request, or a show reply without a valid cache flag, empties that
 * cache. InitGachaGift turns a GachaInfo into grouped reward lists for box gacha display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using proto;
using gacha;
using proto_cl;

// ガチャ
public class GachaMgr : INSMonoBehaviour
{
	//---------------------------------------------

	// ボックスガチャのランダム景品リスト表示アイコンのID(マスターデータに登録されている)
	public const int GachaRandomGiftListIconID = 6032;
	/// <summary>
	/// InitGachaGift shows this icon, with num 0, for a reward whose is_empty flag is set.
	/// </summary>
	public const int GachaRandomGiftEmptyIconID = 6033;

	// ガチャハッシュ生成用の元データ
	private const string GachaHashSource = "<GACHA_HASH_SOURCE>";

	//---------------------------------------------
	// ガチャ結果受け取りコールバック
	public event Action<GachaPlay2ReceiveData, CommonReceiveData> onGachaPlayFunc;

	// リセットボックスガチャの受け取りコールバック
	public event Action<GachaBoxResetReceiveData, CommonReceiveData> onResetBoxGachaFunc;

	// ガチャメイン処理応答のデータ
	public GachaPlay2ReceiveData m_GachaPlay {
		get { return m_GachaPlay_; }
		private set { m_GachaPlay_ = value; }
	}

	// 選択したガチャ設定
	public GachaInfo SelectedGachaInfo {
		get { return m_SelectedGachaInfo; }
		set { m_SelectedGachaInfo = value; }
	}

	/// <summary>
	/// Aliases over the same backing fields; gacha_play_data has no setter, so only onGachaPlay
	/// changes the play result.
	/// </summary>
	public GachaPlay2ReceiveData gacha_play_data { get { return m_GachaPlay; } }
	public GACHA_PLAY_TYPE gacha_play_type { get { return PlayType; } set { PlayType = value; } }
	public GachaInfo gacha_play_info { get { return SelectedGachaInfo; } set { SelectedGachaInfo = value; } }

	// 受け取ったガチャ結果の設定
	public GachaInfo ReceivedGachaInfo {
		get { return m_ReceivedGachaInfo; }
		set { m_ReceivedGachaInfo = value; }
	}

	// ガチャ機能初期化時に受け取るデータ
	public GachaShowReceiveData m_GachaShow { get { return m_GachaShow_; } }

	// 操作ロックフラグ取得
	public bool IsBusy { get { return m_is_busy_; } }

	// ガチャ画面プレイタイプ
	public GACHA_PLAY_TYPE PlayType {
		get { return m_play_type; }
		set { m_play_type = value; }
	}

	// ガチャプレイ開始時刻
	public DateTime PlayUTime {
		// Set from SVTime when a show or play reply is handled, not when the request is sent.
		get { return m_play_utime; }
		private set { m_play_utime = value; }
	}

	// ボックスガチャの受け取れる景品リスト
	public List<List<RewardInfo>> BoxGachaGiftList {
		// After InitGachaGift, index 0 holds the fixed rewards plus one marker icon per random
		// gift, and each later index holds the rewards of one random gift.
		get { return m_GachaGiftList; }
		private set { m_GachaGiftList = value; }
	}

	// エピソードガチャの説明データ
	public GachaOddsShowReceiveData EpisodeGachaInfo {
		get { return m_EpisodeGachaInfo; }
		private set { m_EpisodeGachaInfo = value; }
	}

	//---------------------------------------------

	// ガチャラインナップ応答の一時データ
	private List<GachaLineupShow2ReceiveData> m_lineup_list = new List<GachaLineupShow2ReceiveData>();

	// ガチャ選択ラインナップ応答の一時データ
	private List<GachaSelectLineupShowReceiveData> m_select_lineup_list = new List<GachaSelectLineupShowReceiveData>();

	// ガチャ選択済みリスト応答の一時データ
	private GachaSelectedListShowReceiveData m_selected_list = new GachaSelectedListShowReceiveData();

	// ガチャ機能初期化時に受け取るデータ
	private GachaShowReceiveData m_GachaShow_;

	// 操作ロックフラグ
	private bool m_is_busy_;

	// 通知待ち受け終了時コールバック ※終了時に消去されるデータなので注意
	private Action m_notify_show_cb = null;
	/// <summary>
	/// Last hits of the two lineup lookups, checked before the lists are scanned; ClearGachaLineup
	/// nulls them along with the lists.
	/// </summary>
	private GachaLineupShow2ReceiveData m_last_lineup = null;
	private GachaSelectLineupShowReceiveData m_last_select_lineup = null;

	// ガチャメイン処理応答のデータ
	private GachaPlay2ReceiveData m_GachaPlay_;

	// 選択したガチャ設定
	private GachaInfo m_SelectedGachaInfo;

	// 受け取ったガチャ結果の設定
	private GachaInfo m_ReceivedGachaInfo;

	// ガチャ画面プレイタイプ
	private GACHA_PLAY_TYPE m_play_type;

	// ガチャプレイ開始時刻
	private DateTime m_play_utime;

	// ボックスガチャの受け取れる景品リスト
	private List<List<RewardInfo>> m_GachaGiftList;

	// エピソードガチャの説明データ
	private GachaOddsShowReceiveData m_EpisodeGachaInfo;

	//---------------------------------------------
	// Use this for initialization
	void Awake()
	{
		Init();
	}

	//---------------------------------------------
	/**
	 * ガチャ機能初期化
	 */
	public void Init()
	{
		// ボックスガチャのラインナップリスト初期化
		BoxGachaGiftList = new List<List<RewardInfo>>();

		// エピソードガチャの説明データ初期化
		EpisodeGachaInfo = new GachaOddsShowReceiveData();
	}

	//=============================================
	public void GachaShowSend()
	{
		ProtoMgr proto_mgr = ProtoMgr.instance;

		GachaShowSendData send = new GachaShowSendData();
		m_is_busy_ = true;
		proto_mgr.GachaShowSend(send);
	}

	public void onGachaShow(ref GachaShowReceiveData data, CommonReceiveData common)
	{
		m_is_busy_ = false;

		// 受け取った値を保存
		m_GachaShow_ = data;

		PlayUTime = TSingleton<SVTime>.I.GetNow();

		// ガチャ情報の再送が必要な場合はキャッシュを削除
		if (data.is_valid_lineup_cache != (int)HAVE_CACHE_FLAG.HAVE_CACHE)
		{
			// Any flag other than HAVE_CACHE drops both lineup caches, so the next lineup request
			// goes to the server.
			ClearGachaLineup();
		}

		// Passes the user field of the stored reply by reference rather than a copy.
		TSingleton<GameMgr>.I.setUserInfo(ref m_GachaShow_.user);
	}

	//=============================================
	/**
	 * メインプレイ送信
	 */
	public void GachaPlaySend(proto.GachaPlay2SendData gachaPlay2SendData, GACHA_TYPE eGachaType)
	{
		ProtoMgr mgr = ProtoMgr.instance;
		SHA1 sha1 = new SHA1Managed();
		string hash_source = GachaHashSource;
		// The hashed text is the user id in decimal followed by twelve characters, each coded by
		// one slice of GachaHashSource: four slices of two hex digits, four decimal slices and
		// four octal slices (one of three digits in each of the last two sets), so codes reach at
		// most 255, 999 and 511.
		string source = string.Format(
			"{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
			TSingleton<GameMgr>.I.User.userid.ToString(),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(0, 2), 16)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(2, 2), 16)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(4, 2), 16)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(6, 2), 16)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(8, 2), 10)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(10, 2), 10)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(12, 3), 10)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(15, 2), 10)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(17, 2), 8)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(19, 2), 8)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(21, 2), 8)),
			Convert.ToChar(Convert.ToInt32(hash_source.Substring(23, 3), 8))
		);
		byte[] b = Encoding.UTF8.GetBytes(source);
		// The 20-byte SHA-1 digest goes out as Base64; it depends only on the user id and the
		// constant, so it is the same for every play by that user.
		gachaPlay2SendData.gacha_hash = Convert.ToBase64String(sha1.ComputeHash(b));

		// A draw drops the cached lineups before sending, so lineups are fetched again afterwards.
		ClearGachaLineup();
		m_is_busy_ = true;
		mgr.GachaPlay2Send(gachaPlay2SendData);
	}

	public void onGachaPlay(GachaPlay2ReceiveData data, CommonReceiveData common)
	{
		m_is_busy_ = false;

		// ガチャ結果を受信する。
		m_GachaPlay = data;

		PlayUTime = TSingleton<SVTime>.I.GetNow();

		// Copies the play reply's gacha_list into the stored show data so readers of m_GachaShow
		// see the list returned with the result; skipped if no show reply has arrived.
		if (m_GachaPlay != null && m_GachaShow != null)
		{
			// 獲得したキャラクターが新しいキャラクターならば、ガチャ表示内容を更新しておく
			m_GachaShow.gacha_list = m_GachaPlay.gacha_list;
		}

		// Subscribers run once, because the event is nulled after the call; callers must subscribe
		// again before each play.
		if (onGachaPlayFunc != null)
		{
			// 外部へ通知する。
			onGachaPlayFunc(data, common);
		}

		// 一度実行したら消去
		onGachaPlayFunc = null;
	}

	public void ResetBoxGachaSend(int gachaid)
	{
		ProtoMgr proto_mgr = ProtoMgr.instance;
		GachaBoxResetSendData send = new GachaBoxResetSendData();
		{
			send.gachaid = gachaid;
		}
		proto_mgr.GachaBoxResetSend(send);
		m_is_busy_ = true;
	}

	public void OnResetBoxGacha(GachaBoxResetReceiveData data, CommonReceiveData common)
	{
		m_is_busy_ = false;
		// Same one-shot rule as onGachaPlayFunc: handlers are dropped after the first reset reply.
		if (onResetBoxGachaFunc != null)
		{
			// 外部へ通知する。
			onResetBoxGachaFunc(data, common);
		}

		// 一度実行したら消去
		onResetBoxGachaFunc = null;
	}

	public void GachaLineupShow2Send(int[] gachaids, Action cb, int popupid = 0)
	{
		// Only gachaids[0] is checked: if any cached reply lists it, the callback runs at once and
		// nothing is sent, even when other ids are uncached; an empty array throws
		// IndexOutOfRangeException.
		GachaLineupShow2ReceiveData cache = GetGachaLineup(gachaids[0]);
		if (cache != null)
		{
			if (cb != null)
			{
				cb();
			}
			return;
		}

		// One slot serves the lineup, select-lineup, selected-list and odds requests, so a second
		// request before the first reply overwrites it.
		m_notify_show_cb = cb;

		GachaLineupShow2SendData send = new GachaLineupShow2SendData();
		send.gachaids = gachaids;
		send.popupid = popupid;
		ProtoMgr.instance.GachaLineupShow2Send(send);
	}

	public void OnGachaLineupShow2Send(ref GachaLineupShow2ReceiveData recv, CommonReceiveData common)
	{
		// A negative res_code opens the error dialog that returns home and stores nothing, yet the
		// pending callback still runs below.
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			m_lineup_list.Add(recv);
		}

		if(m_notify_show_cb != null)
		{
			// Cleared before the call so a callback that starts another request keeps its own new
			// callback.
			var cb = m_notify_show_cb;
			m_notify_show_cb = null;
			cb();
		}
	}

	public void GachaSelectLineupShowSend(int gachaid, Action cb)
	{
		// Cache-first like GachaLineupShow2Send, but keyed by the single gachaid each
		// select-lineup reply carries.
		GachaSelectLineupShowReceiveData cache = GetGachaSelectLineup(gachaid);
		if (cache != null)
		{
			if (cb != null)
			{
				cb();
			}
			return;
		}

		m_notify_show_cb = cb;

		GachaSelectLineupShowSendData send = new GachaSelectLineupShowSendData();
		send.gachaid = gachaid;
		ProtoMgr.instance.GachaSelectLineupShowSend(send);
	}

	public void OnGachaSelectLineupShowSend(ref GachaSelectLineupShowReceiveData recv, CommonReceiveData common)
	{
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			m_select_lineup_list.Add(recv);
		}

		if (m_notify_show_cb != null)
		{
			var cb = m_notify_show_cb;
			m_notify_show_cb = null;
			cb();
		}
	}

	public GachaLineupShow2ReceiveData GetGachaLineup(int gachaid)
	{
		// One lineup reply covers several gachas, so a hit is any entry in its gachas array.
		if (m_last_lineup != null)
		{
			foreach (GachaLineupGachaInfo gacha in m_last_lineup.gachas)
			{
				if (gacha.gachaid == gachaid)
				{
					return m_last_lineup;
				}
			}
		}

		foreach (var lineup in m_lineup_list)
		{
			foreach (GachaLineupGachaInfo gacha in lineup.gachas)
			{
				if (gacha.gachaid == gachaid)
				{
					m_last_lineup = lineup;
					return lineup;
				}
			}
		}
		return null;
	}

	public GachaSelectLineupShowReceiveData GetGachaSelectLineup(int gachaid)
	{
		if (m_last_select_lineup != null && m_last_select_lineup.gachaid == gachaid)
		{
			return m_last_select_lineup;
		}

		foreach (var lineup in m_select_lineup_list)
		{
			if (lineup.gachaid == gachaid)
			{
				m_last_select_lineup = lineup;
				return lineup;
			}
		}
		return null;
	}

	//=============================================
	public void GachaSelectedListShowSend(int gachaid, Action cb)
	{
		var send = new GachaSelectedListShowSendData();
		send.gachaid = gachaid;
		m_notify_show_cb = cb;
		ProtoMgr.instance.GachaSelectedListShowSend(send);
	}

	public void OnGachaSelectedListShowSend(ref GachaSelectedListShowReceiveData recv, CommonReceiveData common)
	{
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			m_selected_list = recv;
		}

		if (m_notify_show_cb != null)
		{
			var cb = m_notify_show_cb;
			m_notify_show_cb = null;
			cb();
		}
	}

	public GachaSelectedListShowReceiveData GetGachaSelectedList(int gachaid)
	{
		// Only the latest selected-list reply is kept, so asking for any other gachaid returns
		// null.
		if (m_selected_list.gachaid == gachaid)
		{
			return m_selected_list;
		}
		return null;
	}
	//=============================================
	/**
	 * 保有しているガチャラインナップ情報を初期化する。
	 */
	private void ClearGachaLineup()
	{
		m_last_select_lineup = null;
		m_last_lineup = null;
		m_lineup_list.Clear();
		m_select_lineup_list.Clear();
	}

	/**
	 * ボックスガチャの受け取れる景品のリストを空にする
	 */
	public void ClearGachaGift()
	{
		BoxGachaGiftList.Clear();
	}
	/**
	 * ボックスガチャの受け取れる景品のリストを作る
	 */
	public void InitGachaGift(GachaInfo gachaInfo)
	{
		// 受け取れるリストを初期化
		ClearGachaGift();

		//---------------------------------------------------
		// 固定景品ガチャは受け取りが常に1セットのみなので
		// 1つのグループのみ作る
		BoxGachaGiftList.Add(new List<RewardInfo>());
		// Example: gifts [fixed A, random R1 with reward x and one empty slot, random R2 with
		// reward y] give group 0 = [A, marker num 1, marker num 2], group 1 = [x, empty icon],
		// group 2 = [y].
		foreach (GachaGiftInfo giftInfo in gachaInfo.gifts)
		{
			//---------------------------------------------------
			// ランダム景品の場合は、
			// 他と独立した別グループを作る。
			// ボックスガチャで
			// すでに選ばれたものはグレーアウトさせるため、
			// 他のグループと分ける必要がある。
			int GiftGroup = 0;
			if (giftInfo.is_random != 0)
			{
				// Read before the Add, so it equals the index the new list receives, and the
				// marker's num points at that group.
				GiftGroup = BoxGachaGiftList.Count;
				// ランダム景品の隕鉄のみのアイコンをこのリストのヘッドに表示させるため
				// グループを作る前に挿入して置く
				BoxGachaGiftList.Add(new List<RewardInfo>());
				// ダミーのRewardInfoをつくる
				RewardInfo anRewardInfo = new RewardInfo();
				anRewardInfo.type = (int)RewardInfo.TYPE.ETC_ICON;
				anRewardInfo.reward_typeid = GachaRandomGiftListIconID;
				anRewardInfo.num = GiftGroup;
				BoxGachaGiftList[0].Add(anRewardInfo);
			}

			//---------------------------------------------------
			// ガチャの景品の数だけアイテムを格納
			foreach (GachaGiftRewardInfo giftRewardInfo in giftInfo.rewards)
			{
				// 景品が隕鉄のみではない
				if (giftRewardInfo.is_empty == 0)
				{
					BoxGachaGiftList[GiftGroup].Add(giftRewardInfo.reward);
				}
				else
				{
					// An empty slot still takes a place in its group, so each group has one entry
					// per reward.
					RewardInfo anRewardInfo = new RewardInfo();
					anRewardInfo.type = (int)RewardInfo.TYPE.ETC_ICON;
					anRewardInfo.reward_typeid = GachaRandomGiftEmptyIconID;
					anRewardInfo.num = 0;
					BoxGachaGiftList[GiftGroup].Add(anRewardInfo);
				}
			}
		}
	}

	/**
	 * エピソードガチャの説明データ取得を要求
	 */
	public void GachaOddsShowSend(int gachaid, int popupid, Action cb)
	{
		GachaOddsShowSendData data = new GachaOddsShowSendData();
		data.gachaid = gachaid;
		data.popupid = popupid;

		m_notify_show_cb = cb;

		proto_cl.ProtoMgr.instance.GachaOddsShowSend(data);
	}

	/**
	 * エピソードガチャの説明データ取得のレスポンスを受け取る
	 */
	public void OnGachaOddsShowSend(ref GachaOddsShowReceiveData recvData, CommonReceiveData common)
	{
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.I.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
		}
		else
		{
			EpisodeGachaInfo = recvData;
		}

		if (m_notify_show_cb != null)
		{
			var cb = m_notify_show_cb;
			m_notify_show_cb = null;
			cb();
		}
	}
}
