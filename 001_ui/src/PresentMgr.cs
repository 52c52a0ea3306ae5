/*
 * Keeps the client's copy of the present box: a list of unclaimed presents and a newest-first list
 * of received ones, filled by a show request and updated as single or bulk receive requests are
 * answered. Each Send method raises the busy flag, stores a one-shot callback and passes a request
 * to ProtoMgr. The matching on… handler clears the flag, applies the server result, moves the
 * claimed presents into history, and then runs and clears the callback. Before a receive request
 * is built, RecvConfirm may ask the user about a coin receipt in a two-button dialog, so the
 * request is only sent from its continuation. A result holding a reward of type 10 makes the next
 * Update run one purchase-info sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using proto;
using proto_cl;

// プレゼント箱
public class PresentMgr : INSMonoBehaviour
{
    /// <summary>
    /// Result of ShowGetCoinConfirm, which RecvConfirm turns into its answer: NotNeedConfirm gives
    /// null, Confirmed gives true, and NeedConfirm gives the dialog's yes or no.
    /// </summary>
    private enum CoinConfirmStatus
    {
        NotNeedConfirm = 0,
        NeedConfirm    = 1,
        Confirmed      = 2,
    }

    /// <summary>
    /// Bit flags that pick which categories GetPresentList returns and which receive types the bulk
    /// receive requests; All sets every bit, so each Limit, Card or Other test passes.
    /// </summary>
    [Flags]
    public enum Filter
    {
        None = 0x0,

        Limit = 0x01,
        Card  = 0x02,
        Other = 0x04,

        All   = 0xFF,
    }

    /// <summary>
    /// Stays null until the first show response arrives, which is what isInit and present_num test;
    /// each show response replaces it with a new list.
    /// </summary>
    List<proto.PresentBoxInfo>  present_list;
    /// <summary>
    /// Newest first, because MovePresent2History inserts at index 0.
    /// </summary>
    List<proto.PresentBoxInfo>  history_list = new List<PresentBoxInfo>();

    ProtoMgr  protoMgr { get { return ProtoMgr.instance; } }
    /// <summary>
    /// True from a send until its response handler runs, and also while the purchase-info sync
    /// started by Update is running.
    /// </summary>
    bool      m_is_busy=false;              public  bool is_busy { get { return m_is_busy; } }

    /// <summary>
    /// Each callback has a single slot, so a second send made before the response replaces the
    /// stored callback.
    /// </summary>
    System.Action presentBoxShowCallback;
    System.Action<PresentBoxRecvReceiveData> presentBoxRecvCallback;
    System.Action<PresentBoxMultiRecv2ReceiveData> presentBoxMultiRecvCallback;

    /// <summary>
    /// Set from each receive response and consumed by the next Update.
    /// </summary>
    bool    reqReloadStateReload=false;		// 他のデータは後でいいので、現在持ってるデータにした直後にリロードするための処理

    /// <summary>
    /// The bulk receive reads this when its confirmation continuation runs, not when it is called,
    /// so a change made while the coin dialog is open changes the receive types sent.
    /// </summary>
    Filter m_filter = Filter.All; public Filter filter { get { return m_filter; } set { m_filter = value; } }

    //_________________________________________________________________________________________________________________	

    // プレゼント一覧を一度でも受け取ったか
    public bool isInit { get { return present_list != null; } }

    public int present_num
    {
        get
        {
            if (present_list == null)
            {
                return 0;
            }

            return present_list.Count;
        }
    }

    /// <summary>
    /// Returns null both before the first show response and when the filter leaves nothing, so
    /// callers cannot tell those cases apart.
    /// </summary>
    public PresentBoxInfo[] GetPresentList()
    {
        if (present_list == null)
        {
            return null;
        }

        List<PresentBoxInfo> data = present_list.FindAll((PresentBoxInfo info) =>
        {
            // The tests run in order, so each present falls into exactly one category: a limited
            // item counts only as Limit, even when the filter is Card|Other, in which case it is
            // dropped.
            if (info.OnThatDayOnly())
            {
                return (m_filter & Filter.Limit) == Filter.Limit;
            }

            // Reward type 6 is the only type that counts toward the Card filter.
            if (info.reward.type == 6)
            {
                return (m_filter & Filter.Card) == Filter.Card;
            }

            return (m_filter & Filter.Other) == Filter.Other;
        });

        if (data.Count <= 0)
        {
            return null;
        }

        return data.ToArray();
    }

    /// <summary>
    /// Returns a copy of the list, or null instead of an empty array.
    /// </summary>
    public PresentBoxInfo[] GetHistoryList()
    {
        if (history_list.Count > 0)
        {
            return history_list.ToArray();
        }

        return null;
    }

    //___________

	void Update()
	{
        // The flag is cleared before the sync starts, so one request produces one sync, and the
        // busy flag stays up until the sync's callback runs.
        if (reqReloadStateReload)
        {
            reqReloadStateReload = false;
            m_is_busy = true;
            GameMgr.instance.PurchaseInfoSyncSend(()=> {
                m_is_busy = false;
            });
        }
    }
	

	//_________________________________________________________________________________________________________________	

	public bool PresentBoxShowSend( System.Action callback)
    {
        // Returns false without sending anything when there is no ProtoMgr; otherwise it raises
        // the busy flag and keeps the callback for onPresentBoxShowSend.
        if (this.protoMgr == null)
        {
            return false;
        }

        PresentBoxShowSendData snd = new PresentBoxShowSendData();
        m_is_busy = true;
        this.protoMgr.PresentBoxShowSend(snd);
        presentBoxShowCallback = callback;
        return true;
    }
    /// <summary>
    /// Rebuilds both lists from the response. Null arrays give empty lists, so isInit becomes true
    /// even when the box is empty.
    /// </summary>
    public void onPresentBoxShowSend(PresentBoxShowReceiveData rcv_data, CommonReceiveData src)
    {
        m_is_busy = false;

        // プレゼント箱データを記録
        present_list = new List<PresentBoxInfo>();
        if (rcv_data.presents != null)
        {
            foreach (PresentBoxInfo info in rcv_data.presents)
            {
                present_list.Add(info);
            }
        }

        // 既プレゼント箱データを記録
        history_list.Clear();
        if (rcv_data.histories != null)
        {
            foreach (PresentBoxInfo info in rcv_data.histories)
            {
                history_list.Add(info);
            }
        }

        //---------------------------------------
        if (presentBoxShowCallback != null)
        {
            // The slot is cleared before the call, so a callback that sends again can register its
            // own callback.
            System.Action show_cb = presentBoxShowCallback;
            presentBoxShowCallback = null;
            show_cb();
        }
    }
	

    //_________________________________________________________________________________________________________________	

    public bool PresentBoxRecvSend(long present_id, System.Action<PresentBoxRecvReceiveData> callback=null)
    {
        // A true result means only that the request was sent or is waiting on the coin dialog; if
        // the user answers no, nothing is sent and the callback never runs.
        if (this.protoMgr == null)
        {
            return false;
        }

        // The present has to be visible under the current filter; otherwise this returns false.
        PresentBoxInfo[] data = this.GetPresentList();
        if (data == null)
        {
            return false;
        }

        // Holds zero or one match. An id that is not found leaves an empty array, which the coin
        // check treats as NotNeedConfirm, and the request is still sent with that id.
        PresentBoxInfo[] present_info = data.Where(info => info.presentid == present_id).ToArray();

        RecvConfirm(present_info, (bool? flag) => {
            //---------------------------------------

            // コイン受取時の消費チェック
            if (flag != null)
            {
                // A yes is remembered in autoCoinConfirmed, so later checks return Confirmed and
                // skip the dialog; a no abandons the request.
                if ((bool)flag)
                {
                    GameMgr.instance.autoCoinConfirmed = true;
                }
                else
                {
                    return;
                }
            }

            //---------------------------------------

            PresentBoxRecvSendData snd = new PresentBoxRecvSendData();
            snd.presentid = present_id;
            m_is_busy = true;
            this.protoMgr.PresentBoxRecvSend(snd);
            presentBoxRecvCallback = callback;
        });

        return true;
    }
    /// <summary>
    /// On a non-zero res_code this only shows the error dialog, leaving both lists and the stored
    /// callback untouched. Only the first result reward is checked for a navi unlock and for auto
    /// fusion.
    /// </summary>
    public void onPresentBoxRecvSend(PresentBoxRecvReceiveData recv, CommonReceiveData src)
    {
        m_is_busy = false;

        if (src.res_code != 0)
        {
            DialogMgr.instance.openErrorDialogDefault(ref src, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }
        TSingleton<GameMgr>.I.setUserInfo(ref recv.user);

        // ナビキャラ受取時は解放する
        if (recv.result_rewards != null && recv.result_rewards.Length >= 1)
        {
            REWARD_TYPE reward_type = (REWARD_TYPE)recv.result_rewards[0].reward.type;
            switch (reward_type)
            {
                case (REWARD_TYPE.NAVI_CHARACTER):
                    {
                        GameMgr.instance.unlockNaviCharacter(recv.result_rewards[0].reward);
                    }
                    break;
            }
        }

        if (recv.result_rewards != null && recv.result_rewards.Length >= 1)
        {
            if (recv.result_rewards[0].auto_fusion_used != 0)
            {
                // Marks every id in recv.presentid as used by auto fusion before
                // MovePresent2History runs, so the history entries keep the mark.
                updateMatUseInfo(recv.presentid);
            }
        }

        MovePresent2History(recv.presentid);

        System.Action<PresentBoxRecvReceiveData> recv_cb;
        if (presentBoxRecvCallback != null)
        {
            recv_cb = presentBoxRecvCallback;
            presentBoxRecvCallback = null;
            recv_cb(recv);
        }

        // execAutoFusionResultは非同期処理のためrecv_cbが呼ばれた後になってしまう
        // 同じ処理を行いたいならrecv_cbの中に書くこと
        AutoFusionResultExecutor executer = new AutoFusionResultExecutor();
        executer.execAutoFusionResult(recv.auto_fusion_result, recv.auto_loveup_result, false);

        //----------------
        if (recv.result_rewards != null)
        {
            // Replaces the pending flag instead of adding to it: true only when some result reward
            // has type 10.
            reqReloadStateReload = System.Array.Exists(recv.result_rewards, result => result.reward.type == 10);
        }
    }

    //_________________________________________________________________________________________________________________	

    //フィルターのプレゼントを全部受け取る
    public bool PresentBoxRecvMultiSend(System.Action<PresentBoxMultiRecv2ReceiveData> callback=null)
    {
        if (this.protoMgr == null)
        {
            return false;
        }

        // The filtered list is used only to decide whether there is anything to receive and for
        // the coin check. The request itself carries receive types, not ids.
        PresentBoxInfo[] presents = GetPresentList();
        if (presents == null)
        {
            return false;
        }

        // フィルタリングしたプレゼントから、最大件数までを対象にする
        PresentBoxInfo[] present_info = presents.Take(Const.PRESENT_BOX_MULTI_RECV_MAX)
                    .ToArray();

        // Only the first PRESENT_BOX_MULTI_RECV_MAX filtered presents are checked for coins.
        RecvConfirm(present_info, (bool? flag)=> {
            //---------------------------------------

            PresentBoxMultiRecv2SendData snd = new PresentBoxMultiRecv2SendData();

            // コイン受取時の消費チェック
            if (flag != null)
            {
                if ((bool)flag)
                {
                    GameMgr.instance.autoCoinConfirmed = true;
                }

                // Unlike a single receive, a no from the dialog does not cancel anything; the
                // request goes out with is_coin_recv 0.
                snd.is_coin_recv = ((bool)flag) ? (sbyte)1 : (sbyte)0;
            }
            else
            {
                // No dialog was needed here, so is_coin_recv is 1 when autoCoinConfirm is off and
                // 0 when it is on, the latter meaning no coin was in the checked set.
                snd.is_coin_recv = GameMgr.instance.autoCoinConfirm ? (sbyte)0 : (sbyte)1;
            }

            //---------------------------------------

            List<PRESENT_BOX_RECV_TYPE> receive = new List<PRESENT_BOX_RECV_TYPE>();
            // Each set filter bit adds one receive type, so All sends all three.
            if ((m_filter & Filter.Limit) == Filter.Limit)
            {
                receive.Add(PRESENT_BOX_RECV_TYPE.ITEM_TODAY);
            }
            if ((m_filter & Filter.Card) == Filter.Card)
            {
                receive.Add(PRESENT_BOX_RECV_TYPE.CARD);
            }
            if ((m_filter & Filter.Other) == Filter.Other)
            {
                receive.Add(PRESENT_BOX_RECV_TYPE.OTHER);
            }
            snd.receive_types = receive.Select(recv_type => (int)recv_type).ToArray();

            m_is_busy = true;
            this.protoMgr.PresentBoxMultiRecv2Send(snd);
            presentBoxMultiRecvCallback = callback;
        });

        return true;
    }
    /// <summary>
    /// Unlike the single-receive handler, this checks every result reward for a navi unlock.
    /// </summary>
    public void onPresentBoxRecvMultiSend(PresentBoxMultiRecv2ReceiveData recv, CommonReceiveData src)
    {
        m_is_busy = false;

        if (src.res_code != 0)
        {
            DialogMgr.instance.openErrorDialogDefault(ref src, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }
        TSingleton<GameMgr>.I.setUserInfo(ref recv.user);

        // ナビキャラ受取時は解放する
        if (recv.result_rewards != null && recv.result_rewards.Length >= 1)
        {
            foreach (ResultRewardInfo reward in recv.result_rewards)
            {
                REWARD_TYPE reward_type = (REWARD_TYPE)reward.reward.type;
                switch (reward_type)
                {
                    case (REWARD_TYPE.NAVI_CHARACTER):
                        {
                            GameMgr.instance.unlockNaviCharacter(reward.reward);
                        }
                        break;
                }
            }
        }

        if (recv.result_rewards != null && recv.result_rewards.Length >= 1)
        {
            // Each pass hands over the whole presentid array, so a single result with
            // auto_fusion_used set marks every listed present; further passes set the same flag
            // again.
            foreach (ResultRewardInfo rew in recv.result_rewards)
            {
                if (rew.auto_fusion_used == 0)
                {
                    continue;
                }

                updateMatUseInfo(recv.presentid);
            }
        }

        MovePresent2History(recv.presentid);

        System.Action<PresentBoxMultiRecv2ReceiveData> recv_cb;
        if (presentBoxMultiRecvCallback != null)
        {
            recv_cb = presentBoxMultiRecvCallback;
            presentBoxMultiRecvCallback = null;
            recv_cb(recv);
        }

        // execAutoFusionResultは非同期処理のためrecv_cbが呼ばれた後になってしまう
        // 同じ処理を行いたいならrecv_cbの中に書くこと
        AutoFusionResultExecutor executer = new AutoFusionResultExecutor();
        executer.execAutoFusionResult(recv.auto_fusion_result, recv.auto_loveup_result, false);

        //--------------------------
        if (recv.result_rewards != null)
        {
            reqReloadStateReload = System.Array.Exists(recv.result_rewards, result => result.reward.type == 10);
        }
    }

    //_________________________________________________________________________________________________________________	

    private void MovePresent2History(long[] unlock_present)
    {
        // Ids that are not in present_list are skipped.
        if (unlock_present == null)
        {
            return;
        }

        foreach (long present_id in unlock_present)
        {
            PresentBoxInfo info = GetPresent(present_id);
            if (info == null)
            {
                continue;
            }

            present_list.Remove(info);
            // Because each present goes to the front, ids [5, 7] leave history starting with 7 and
            // then 5.
            history_list.Insert(0, info);
        }
    }

    /// <summary>
    /// Linear scan that returns the first present with a matching id, or null.
    /// </summary>
    private PresentBoxInfo GetPresent(long tagat_present_id)
    {
        foreach (PresentBoxInfo info in present_list)
        {
            if (info.presentid == tagat_present_id)
            {
                return info;
            }
        }

        return null;
    }

    // 素材が使用された結果の表示を行わせるためのパラメータを更新
    private void updateMatUseInfo(long[] presentids)
    {
        if (presentids == null)
        {
            return;
        }

        foreach (long presentid in presentids)
        {
            PresentBoxInfo present = GetPresent(presentid);
            if (present == null)
            {
                continue;
            }
            // Changes the stored object itself, so the arrays later returned by GetPresentList and
            // GetHistoryList show the mark.
            present.auto_fusion_used = (sbyte)1;
        }
    }

    //_________________________________________________________________________________________________________________	

    private CoinConfirmStatus ShowGetCoinConfirm(PresentBoxInfo[] presents)
    {
        // An earlier yes overrides the setting; a coin is looked for only when autoCoinConfirm is
        // on and no yes has been given yet.
        if (GameMgr.instance.autoCoinConfirmed)
        {
            return CoinConfirmStatus.Confirmed;
        }

        if (!GameMgr.instance.autoCoinConfirm)
        {
            return CoinConfirmStatus.NotNeedConfirm;
        }

        // コインかどうか判断
        bool find_coin = System.Array.Exists(presents, present => present.reward.type == 10);

        // Reward type 10 is what counts as a coin here and in the reload check.
        return find_coin ? CoinConfirmStatus.NeedConfirm : CoinConfirmStatus.NotNeedConfirm;
    }

    //_________________________________________________________________________________________________________________	

    private void RecvConfirm(PresentBoxInfo[] present_info, System.Action<bool?> cb)
    {
        if (cb == null)
        {
            return;
        }

        // cb runs right away in two of the three cases, and only later from a button in the third.
        switch (ShowGetCoinConfirm(present_info))
        {
            case (CoinConfirmStatus.NotNeedConfirm):
                {
                    cb(null);
                }
                break;

            case (CoinConfirmStatus.Confirmed):
                {
                    cb(true);
                }
                break;

            // The answer arrives from the dialog buttons after the Send method has already
            // returned true.
            case (CoinConfirmStatus.NeedConfirm):
                {
                    // ダイアログ表示
                    DialogMgr.instance.openTwoBtnDialog(
                                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),
                                StrTable.format(StrTable.MAIN_ID.PRESENT_BOX, 100, 12, SettingsMgr.instance.settings.coin_name),
                                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
                                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 11),
                                //------------------------------------------
                                ()=> {
                                    // はいを選択
                                    cb(true);
                                },
                                ()=> {
                                    // いいえを選択
                                    cb(false);
                                },
                                null,
                                null,
                                true
                                );

                }
                break;
        }
    }
}

internal static class PresentBoxInfoEx
{
    /// <summary>
    /// True only for ITEM rewards whose item CSV row exists and has limit set; other reward types
    /// and missing rows give false.
    /// </summary>
    public static Boolean OnThatDayOnly(this PresentBoxInfo that)
    {
        REWARD_TYPE reward_type = (REWARD_TYPE)that.reward.type;
        switch (reward_type)
        {
            case REWARD_TYPE.ITEM:
                ItemCsvData item_data = ItemDataContainer.instance.getItemCsvData(that.reward.reward_typeid);
                return item_data != null && item_data.limit;
        }
        return false;
    }
}
