/*
 * Runs the deck selection window shown before entering a team battle room, with a countdown to the
 * reserve limit. DoOpen reads the limit from TeamBtMgr, subscribes to the static deck list item
 * events, fills the list once it is active and starts the timer. DoClose removes those
 * subscriptions. Update refreshes the countdown label whenever the next update time passes, and
 * when time runs out the window raises OnRoomEntryFunc and closes. Picking a deck stores its index
 * in CardMgr and raises the same entry event, while the back action raises OnRoomCancelFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui;
using ui.common;
using ui.teamsl;

public class TeamLoDeckSelectWindow : ui.cmn.CmnWindowBase
{
	[SerializeField]
	private DynamicList m_deck_list = null;

    [SerializeField]
    private UILabel m_reserve_time_lbl = null;

	public event Action OnRoomCancelFunc;
	public event Action OnRoomEntryFunc;

    private bool isTimeOut = false;
	private int reserveLimitTime = 0;
	private DateTime limitDateTime = DateTime.MinValue;
	private DateTime nextUpdateTime = DateTime.MinValue;

    void Start()
    {
		m_deck_list.setItemCount(TSingleton<GameMgr>.Instance.User.deck_max_per_arthur);
        m_deck_list.updateItems();
    }

    private void Update()
    {
	    // The countdown runs only while the window is open and stops once isTimeOut is set, so
	    // OnForceEntry is reached once per timeout.
	    if (!isOpen)
	    {
		    return;
	    }
	    if (!isTimeOut && nextUpdateTime <= TSingleton<SVTime>.Instance.GetNow())
	    {
		    SetTimer();
	    }
    }

    private void SetTimer()
    {
	    string text = string.Empty;
	    // GetTimeLeft fills both the label text and nextUpdateTime, and returns whether the limit
	    // has passed.
	    isTimeOut = GetTimeLeft(limitDateTime, ref nextUpdateTime, ref text);

	    if (!isTimeOut)
	    {
		    this.m_reserve_time_lbl.text = text;
	    }
	    else
	    {
		    // On timeout the label keeps its last text and entry is forced.
		    this.OnForceEntry();
		}
   }

    private bool GetTimeLeft(DateTime t1, ref DateTime uptime, ref string result)
    {
        TimeSpan time = t1 - TSingleton<SVTime>.Instance.GetNow();
	    int resultId = 0;
	    int ret = -1;

	    if (0 <= time.Seconds)
	    {
		    resultId	= 3;
		    ret			= time.Seconds;
			Debug.Log(ret);
			// The next refresh is set to now plus the span's Milliseconds part, so the label
			// updates near the next whole-second boundary.
			uptime		= TSingleton<SVTime>.Instance.GetNow().AddMilliseconds(time.Milliseconds);
	    }
	    
	    if (ret != -1)
	    {
		    result = StrTable.format(100, 40, resultId, ret.ToString());
	    }
	    else
	    {
		    result = StrTable.format(100, 40, 4);
	    }

        // True means timeout: ret stayed -1 because the span's Seconds component was negative.
        return ret == -1;
    }

	protected override void DoOpen()
	{
		CardMgr cm = TSingleton<CardMgr>.Instance;
		if (null == cm)
		{
			return;
		}

        this.reserveLimitTime = TSingleton<TeamBtMgr>.Instance.mbsvReserveTime;
        // mbsvReserveTime is read as Unix seconds and converted to local time before the
        // comparisons in GetTimeLeft.
        this.limitDateTime = Global.UnixTime.FromUnixTime(this.reserveLimitTime).ToLocalTime();
        // These item events are static, so DoClose must remove the same handlers; otherwise a
        // closed window would keep receiving deck clicks and checks.
        TeamSlStDeckInfoListItem.OnClickButtonFunc += ChangeDeckIndex;
        TeamSlStDeckInfoListItem.OnDeckCheckFunc += CheckDeckInfo;
        StartCoroutine(setupDeckList());
        SetTimer();
		base.DoOpen();
	}

    private System.Collections.IEnumerator setupDeckList()
    {
        // Yields once per frame until the list is active in the hierarchy, then sets the count,
        // selects the deck index stored in CardMgr and refreshes.
        while (! m_deck_list.gameObject.activeInHierarchy )
        {
            yield return true;
        }

        int deck_index = TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx;
        m_deck_list.setItemCount(TSingleton<GameMgr>.Instance.User.deck_max_per_arthur);
        m_deck_list.setItemIndex(deck_index);
        m_deck_list.updateItems();
    }

	protected override void DoClose()
	{
		TeamSlStDeckInfoListItem.OnClickButtonFunc -= ChangeDeckIndex;
		TeamSlStDeckInfoListItem.OnDeckCheckFunc -= CheckDeckInfo;
		base.DoClose();
	}

	/// <summary>
	/// 戻るボタンが押されたら、ロビーに戻す
	/// </summary>
	protected override void DoNotifyBack()
	{
		OnCloseButton();
		base.DoNotifyBack();
	}

	private void ChangeDeckIndex(int index)
	{
		CardMgr cm = TSingleton<CardMgr>.Instance;
		if (null == cm)
		{
			return;
		}

		// 現在のデッキ番号を保持しておく
		cm.select_deck_arthur_type_idx = (sbyte)index;

		// ウィンドウクローズ
		this.Close();

		// Here Close runs before the entry event, whereas OnForceEntry raises the event first.
		if (this.OnRoomEntryFunc != null)
		{
			this.OnRoomEntryFunc.Invoke();
		}
	}

	/// <summary>
	/// 警告を出すべきかチェックを行う
	/// </summary>
	/// <param name="deck_info"></param>
	/// <returns></returns>
	private HashSet<WARNING_TYPE> CheckDeckInfo(proto.DeckInfo deck_info)
	{
		HashSet<WARNING_TYPE> hs = new HashSet<WARNING_TYPE>();
		TeamBtMgr TbtMgr = TSingleton<TeamBtMgr>.Instance;

		if (null == TbtMgr)
		{
			return hs;
		}

		// 情報自体が空
		if (deck_info == null)
		{
			// A null deck counts as unfinished.
			hs.Add(WARNING_TYPE.UNFINISH);
			return hs;
		}

		// デッキ編成の足りてないカードがあるのか
		for (int i = 0; i < deck_info.card_uniqid.Length; i++)
		{
			// Any empty card slot (uniqid 0) returns at once with UNFINISH as the only warning.
			if (deck_info.card_uniqid[i] == 0)
			{
				hs.Add(WARNING_TYPE.UNFINISH);
				return hs;
			}
		}

		var burst_enable = TSingleton<GameMgr>.Instance.IsBurstArthurChecks();
		// arthur_type is 1-based here, so type 1 reads burst_enable[0]; when its Item2 is set, the
		// deck also needs a buddy in slot 0.
		if (burst_enable[deck_info.arthur_type - 1].Item2 &&
			deck_info.buddy_uniqid[0] == 0)
		{
			hs.Add(WARNING_TYPE.UNFINISH);
			return hs;
		}

		int bossId = TSingleton<TeamBtMgr>.Instance.mbossInfo.bossid;
		ARTHUR_TYPE arthurType = (ARTHUR_TYPE)deck_info.arthur_type;
		sbyte deckIdx = deck_info.idx;
		if (TSingleton<TeamBtMgr>.Instance.isWarningDeckForDeckLimitInfo(bossId, arthurType, deckIdx))
		{
			// A deck flagged by the boss's deck limit check returns with only NOT_ARCHIVED,
			// skipping the rank, HP and fame checks.
			hs.Add(WARNING_TYPE.NOT_ARCHIVED);
			return hs;
		}

        // ランクは足りているのか
        if (deck_info.deck_rank < (int)TbtMgr.mroomNeedRank)
		{
			// From here the warnings add up; e.g. a deck short on both rank and HP gets UNDER_RANK
			// and UNDER_HP.
			hs.Add(WARNING_TYPE.UNDER_RANK);
		}

		// HPは足りているのか
		int[] hp_info = DeckUtility.GetDeckParam(deck_info);
		// Only the first value from GetDeckParam is compared with the room's HP requirement.
		if (hp_info[0] < TbtMgr.mroomNeedHp)
		{
			hs.Add(WARNING_TYPE.UNDER_HP);
		}

		// フェイム不足の確認用
		long liderCardId = deck_info.card_uniqid[deck_info.leader_card_idx];
		CardInfo liderCardInfo = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(liderCardId);
		// If the leader card is not found, fame is not checked and the warnings gathered so far
		// are returned.
		if (null == liderCardInfo)
		{
			return hs;
		}

		// フェイムは足りているのか
		if (liderCardInfo.fame < TbtMgr.mroomNeedFame)
		{
			hs.Add(WARNING_TYPE.UNDER_FAME);
		}

		return hs;
	}
	private void OnForceEntry()
	{
		if (this.OnRoomEntryFunc != null)
		{
			this.OnRoomEntryFunc.Invoke();
		}

		// ウィンドウクローズ
		this.Close();
	}

	private void OnCloseButton()
	{
		// Both the back action and the close path raise the cancel event before closing.
		if (this.OnRoomCancelFunc != null)
		{
			this.OnRoomCancelFunc.Invoke();
		}
        // ウィンドウクローズ
        Close();
    }
}
