/*
 * Lists deck-limit cards, filtered through a toggle group into one of four types or all cards. The
 * caller fills the cards with setCardInfoList and opens the window with a close callback; DoOpen
 * then selects the MIX toggle. Toggle changes resize and redraw the DynamicList. Each list item
 * fetches its entry through a static delegate installed here, which runs the filter again for the
 * selected toggle. Long presses on items come back to OnOpenRewardInfoWindow, which opens the
 * detail screen for the reward type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ui.common;
using ui.cardinfo;
using UnityEngine;
using ui.cmn;

public class TeamSlStDeckLimitCardInfoWindow : CmnWindowBase
{
    #region Field

    /// <summary>
    /// Invoked once in DoClose, then dropped.
    /// </summary>
    private event Action m_closeCallback;

    private List<proto.DeckLimitCardInfo> m_cardInfoList = new List<proto.DeckLimitCardInfo>();

    /// <summary>
    /// 絞り込み種別
    /// </summary>
    private enum ARTHUR_SELECT_TYPE
    {
        /// <summary>
        /// Values are one above the toggle indices, so toggle 0 is MERCENARY and toggle 4 is MIX.
        /// Filtering compares them by number against ARTHUR_TYPE.
        /// </summary>
        NULL = 0,
        MERCENARY = 1, // 傭兵 1
        MILLIONAIRE = 2, // 富豪 2
        THIEF = 3, // 盗賊 3
        SINGER = 4, // 歌姫 4
        MIX = 5, // 全員    5
    }
    #endregion Field

    #region Outlet

    [SerializeField]
    private DynamicList m_lineupList;

    [SerializeField]
    private ToggleGroup m_toggleGroup;

    [SerializeField]
    private UILabel m_infoLabel;

    #endregion Outlet

    #region UnityMethod

    protected override void Awake()
    {
        // Both hooks are static and set only when null, so the first window to wake binds them.
        // The card hook is cleared again when a list item is destroyed.
        if (TeamSlStDeckLimitCardInfoListItem.OnGetCardInfoFunc == null)
        {
            TeamSlStDeckLimitCardInfoListItem.OnGetCardInfoFunc = delegate(int index)
            {
                int selectToggleIndex = m_toggleGroup.GetSelectedToggleIndex();
                // Example: toggle index 2 gives THIEF. An index past the end of the filtered list
                // yields null.
                ARTHUR_SELECT_TYPE arthurType = (ARTHUR_SELECT_TYPE)(selectToggleIndex + 1);
                List<proto.DeckLimitCardInfo> cardInfoList = this.getSelectArthurCardInfoList(arthurType);
                if (cardInfoList == null || cardInfoList.Count <= index)
                {
                    return null;
                }
                return cardInfoList[index];
            };
        }

        if (TeamSlStDeckLimitCardInfoListItem.OnOpenRewardInfoFunc == null)
        {
            TeamSlStDeckLimitCardInfoListItem.OnOpenRewardInfoFunc += new Action<proto.RewardInfo>(OnOpenRewardInfoWindow);
        }

        base.Awake();
    }

    /// <summary>
    /// 窓開く直前.
    /// </summary>
    protected override void DoOpen()
    {
        // Added on each open and removed in DoClose, so reopening does not stack the handler; MIX
        // sits at toggle index 4.
        m_toggleGroup.OnGroupStateChangeFunc += this.onToggleChangeFunc;

        // リストトグルの選択
        m_toggleGroup.SetToggleState((int)(TeamSlStDeckLimitCardInfoWindow.ARTHUR_SELECT_TYPE.MIX - 1), ui.common.ToggleState.Selected, true);
        base.DoOpen();
    }

    /// <summary>
    /// 窓閉じた後.
    /// </summary>
    protected override void DoClose()
    {
        m_toggleGroup.OnGroupStateChangeFunc -= this.onToggleChangeFunc;

        // Runs and then clears the callback, so it fires once per Open.
        if (m_closeCallback != null)
        {
            m_closeCallback();
        }
        m_closeCallback = null;

        base.DoClose();
    }

    /// <summary>
    /// 報酬リストを表示
    /// </summary>
    /// <param name="callback"></param>
    public void Open(Action callback)
    {
        // The callback is added after Open. The info label is written only when both boss info and
        // boss group info exist; otherwise it keeps its previous text.
        Open();
        m_closeCallback += callback;
        proto.TeamBattleBossInfo battleInfo = TSingleton<TeamBtMgr>.instance.mbossInfo;

        if (battleInfo == null)
        {
            return;
        }

        proto.TeamBattleBossGroupInfo bossInfo = TSingleton<TeamBtMgr>.instance.mbossGrpInfo;

        if (bossInfo == null)
        {
            return;
        }

        m_infoLabel.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 110, 0, battleInfo.difficulty);
    }

    /// <summary>
    /// 報酬リストをセット
    /// </summary>
    /// <param name="cardInfoList"></param>
    public void setCardInfoList(proto.DeckLimitCardInfo[] cardInfoList)
    {
        // Replaces the contents, and null leaves the list empty. Visible rows change only when
        // onChangeArthurSelectType sets the item count.
        m_cardInfoList.Clear();

        if (cardInfoList != null)
        {
            m_cardInfoList.AddRange(cardInfoList);
        }
    }

    /// <summary>
    /// 選択中種別のリストを返します.
    /// </summary>
    /// <returns></returns>
    private List<proto.DeckLimitCardInfo> getSelectArthurCardInfoList(ARTHUR_SELECT_TYPE selectArthurType)
    {
        // ミックス場合は全部表示.
        if (selectArthurType == ARTHUR_SELECT_TYPE.MIX)
        {
            // MIX returns the backing list itself rather than a copy.
            return m_cardInfoList;
        }

        //選択タイプの物を絞り込んで返す.
        List<proto.DeckLimitCardInfo> sortList = new List<proto.DeckLimitCardInfo>();
        for (int i = 0; i < m_cardInfoList.Count; i++)
        {
            proto.DeckLimitCardInfo cardInfo = m_cardInfoList[i];
            int cardId = cardInfo.reward.reward_typeid;
            CardCsvData csvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardId);
            // Cards without CSV data are left out of every filtered list, and the order of
            // m_cardInfoList is kept.
            if (csvData == null)
            {
                continue;
            }
            ARTHUR_TYPE cardType = csvData.GetArthurType();
            // 同じ種別.
            if (cardType == (ARTHUR_TYPE)selectArthurType)
            {
                sortList.Add(cardInfo);
            }
        }
        return sortList;
    }

    #endregion UnityMethod

    #region ユーザインターフェース

    /// <summary>
    /// トグルボタンが切り替わった時のコールバック
    /// </summary>
    private void onToggleChangeFunc(ToggleBase toggle, int index)
    {
        onChangeArthurSelectType((ARTHUR_SELECT_TYPE)(index + 1));
    }

    /// <summary>
    /// 種別の切替時.
    /// </summary>
    /// <param name="selectArthurType"></param>
    private void onChangeArthurSelectType(ARTHUR_SELECT_TYPE selectArthurType)
    {
        List<proto.DeckLimitCardInfo> cardInfoList = getSelectArthurCardInfoList(selectArthurType);
        // Jumps to the first row and redraws. Each item then pulls its entry through
        // OnGetCardInfoFunc, which filters again for every item.
        this.m_lineupList.setItemCount(cardInfoList != null ? cardInfoList.Count : 0);
        this.m_lineupList.setItemIndex(0, false);
        this.m_lineupList.updateItems();
    }

    /// <summary>
    /// Notify back.
    /// </summary>
    protected override void DoNotifyBack()
    {
        OnClickClose();
        base.DoNotifyBack();
    }

    /// <summary>
    /// クローズボタン押した時.
    /// </summary>
    private void OnClickClose()
    {
        Close();
    }

    #endregion ユーザインターフェース

    #region TeamSlStDeckLimitCardInfoListItemからのイベント

    /// <summary>
    /// 詳細ボタン押下時の処理
    /// </summary>
    /// <param name="rewardInfo"></param>
    private void OnOpenRewardInfoWindow(proto.RewardInfo rewardInfo)
    {
        if (rewardInfo == null)
        {
            return;
        }

        // Only CARD, CARD_STACK, SPHR and BUDDY open a screen. Other types, or a missing target
        // instance, do nothing.
        switch ((REWARD_TYPE)rewardInfo.type)
        {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
                if (TMonoBehaviourSingleton<CardInfoWindow>.instance == null)
                {
                    return;
                }

                TMonoBehaviourSingleton<CardInfoWindow>.instance.set(rewardInfo, true);
                TMonoBehaviourSingleton<CardInfoWindow>.instance.open(CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0, CardInfoWindow.BACKBTN_TYPE.BACK, CardInfoStatus.DISP_TYPE.NONE);
                break;

            case REWARD_TYPE.SPHR:
                if (TSceneBaseBehaviourSingleton<SphrInfoScene>.instance == null)
                {
                    return;
                }

                TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.Open(rewardInfo, false, true);
                break;

            case REWARD_TYPE.BUDDY:
                if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance == null)
                {
                    return;
                }

                TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.Open(rewardInfo, false, true);
                break;
        }
    }

    #endregion TeamSlStDeckLimitCardInfoListItemからのイベント
}
