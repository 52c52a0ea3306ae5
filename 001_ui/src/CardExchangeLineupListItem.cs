/*
 * Draws one lineup row from CardExchangeLineupList.GetLineupInfo(index) and handles taps and long
 * presses on it. updateItem fills the icon, owned mark, name, voice label, new badge, stock text,
 * button sprite and price label. A tap is passed to UIMgr.OnSelectLineup when the row is in stock
 * and no tutorial or popup is in the way. Holding over the row for 0.3 seconds or more starts a
 * skill-parameter cache run, which opens the info window when it finishes. While that runner is
 * set, Update does nothing.
 */
using System;
using UnityEngine;
using ui.common;
using battle;

/////////////////////////////////////////////////
///
///@brief ラインナップのアイテム
///
/////////////////////////////////////////////////
public class CardExchangeLineupListItem : DynamicListItem
{
    [SerializeField]
    private RewardIcon m_reward_icon;
    [SerializeField]
    private UILabel m_btn_label;
    [SerializeField]
    private UILabel m_stock_num_label;
    [SerializeField]
    private UILabel m_name_label;
    [SerializeField]
    private UISprite m_get_sprite;
    [SerializeField]
    private UISprite m_new_sprite;
    [SerializeField]
    private UISprite m_btn_sprite;
    [SerializeField]
    private GameObject m_cv;
    [SerializeField]
    private UILabel m_cv_label;

    /// <summary>
    /// m_is_over tracks a possible long press: it is set on pointer over and cleared on out,
    /// release, drag or once the long press fires. m_is_stock is false when stock has run out; it
    /// blocks taps and selects the "01" button sprite.
    /// </summary>
    private bool m_is_over = false;
    private bool m_is_stock = true;

    private Vector3 m_press_pos;
    /// <summary>
    /// Set while a cache run started by this row is pending; the run's completion callback sets it
    /// back to null.
    /// </summary>
    private SkillParameterCacheRunner.RunnerImpl cacheRunner;

    protected void Update()
    {
        // 召喚演出用のパラメータ生成中は更新しない
        if (this.cacheRunner != null) return;
        
        if (!this.IsValid())
        {
            return;
        }
        // Clearing m_is_over right away makes the long press fire once per press.
        if (this.m_is_over && TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
        {
            this.OpenInfoAsync();
            this.m_is_over = false;
        }

        // The voice badge shows only in the revival-possession-only mode with a non-empty label;
        // SetActive is called only when the state changes.
        var is_show = ShowCV() && !string.IsNullOrEmpty(this.m_cv_label.text);
        if (is_show != this.m_cv.activeSelf)
        {
            this.m_cv.SetActive(is_show);
        }
    }
    private bool ShowCV()
    {
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance == null)
        {
            return false;
        }

        return TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.IsRevivalPossessionOnly;
    }

    protected override bool updateItem()
    {
        if (!this.IsValid())
        {
            return false;
        }

        var item_info = TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.GetLineupInfo(this.index);

        // A positive pictid replaces the reward icon with a picture.
        if (0 < item_info.pictid)
        {
            this.m_reward_icon.SetPictID(item_info.pictid, false);
        }
        else
        {
            this.m_reward_icon.setReward(item_info.reward[0], true);

            this.m_reward_icon.SetCardIconViewMode(ui.common.CardIcon20_00.ViewMode.Rarity);
        }

        var is_get = false;
        // The owned mark appears only for entries with a single card, card-stack, sphr or buddy
        // reward.
        if (1 == item_info.reward.Length)
        {
            switch ((REWARD_TYPE)item_info.reward[0].type)
            {
                case REWARD_TYPE.CARD_STACK:
                case REWARD_TYPE.SPHR:
                case REWARD_TYPE.BUDDY:
                case REWARD_TYPE.CARD:
                    is_get = (item_info.is_new == 0);   // is_new == 0の時. 所持済み
                    break;
            }
        }
        this.m_get_sprite.enabled = is_get;

        this.m_name_label.text = item_info.lineup_name;
        this.m_cv_label.text = item_info.GetCV();

        this.m_new_sprite.gameObject.SetActive(item_info.is_lineup_new == 1);

        this.m_is_stock = true;
        // The stock label shows only when stock_num is positive. A positive remaining count shows
        // that count; zero or less shows the sold-out text and marks the row as out of stock.
        this.m_stock_num_label.enabled = (0 < item_info.stock_num);
        if (this.m_stock_num_label.enabled)
        {
            if (0 < item_info.stock_remain_num)
            {
                this.m_stock_num_label.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 21, 0, item_info.stock_remain_num);
            }
            else
            {
                this.m_stock_num_label.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 21, 1);
                this.m_is_stock = false;
            }
        }

        // Drops the last two characters of the sprite name and appends 00 or 01, for example
        // "xx00" becomes "xx01" when out of stock. The name must end in two such characters.
        var sprite_name = this.m_btn_sprite.spriteName.Substring(0, this.m_btn_sprite.spriteName.Length - 2);
        this.m_btn_sprite.spriteName = string.Format("{0}{1:D2}", sprite_name, this.m_is_stock ? 0 : 1);

        // CARD shops show the first price's num with text 20,0, MULTI shops show text 20,2 with no
        // number, and other shops show the first price's num with text 20,1.
        switch ((TRADE_SHOP_TYPE)TSceneBaseBehaviourSingleton<CardExchange>.Instance._cardExchangeInfo.trade_shop.shop_type)
        {
            case TRADE_SHOP_TYPE.CARD:
                this.m_btn_label.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 20, 0, item_info.prices[0].num);
                break;

            case TRADE_SHOP_TYPE.MULTI:
                this.m_btn_label.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 20, 2);
                break;

            default:
                this.m_btn_label.text = StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 20, 1, item_info.prices[0].num);
                break;
        }

        return true;
    }

    protected bool IsValid()
    {
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance == null)
        {
            return false;
        }
        // A row whose index is past the current bucket's count is treated as empty.
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.GetLineupNum() <= this.index)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The checks run in order: hit, valid row, in stock, no tutorial trigger, no popup. Only then
    /// is the entry selected and the decide sound played.
    /// </summary>
    public override void notifyClick(bool is_hit)
    {
        if (!is_hit)
        {
            return;
        }
        if (!this.IsValid())
        {
            return;
        }

        if (!m_is_stock)
        {
            return;
        }

        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance.IsTutorialTrigger)
        {
            return;
        }

        if (TSingleton<PopupUIMgr>.Instance != null && TSingleton<PopupUIMgr>.Instance.isCreatedPopup())
        {
            // ポップアップ系が表示されていたら、無処理
            return;
        }

        var lineup_info = TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.GetLineupInfo(this.index);
        TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.OnSelectLineup(lineup_info);
        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
    }

    /// <summary>
    /// The press position is stored so notifyScroll can measure how far the pointer has moved.
    /// </summary>
    public override void notifyMouseOver()
    {
        this.m_is_over = true;
        m_press_pos = TSingleton<InputMgr>.Instance.getLastPos();
    }

    public override void notifyMouseOut()
    {
        this.m_is_over = false;
    }

    public override void notifyRelease(bool is_out)
    {
        this.m_is_over = false;
    }

    public override void notifyScroll()
    {
        base.notifyScroll();

        // When the row is pressed and isPush is false, a squared move of 100 or more (10 units)
        // from the stored position cancels the long press.
        if (this.m_is_over && !TSingleton<InputMgr>.Instance.isPush())
        {
            var length = Vector3.SqrMagnitude(TSingleton<InputMgr>.Instance.getLastPos() - m_press_pos);
            if (length >= 100)
            {
                this.m_is_over = false;
            }
        }
    }

    private void OpenInfoAsync()
    {
        var info = TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.GetLineupInfo(this.index);

        // 共通処理へ
        OpenInfoAsyncInternal(info, this, (x) => this.cacheRunner = x);
    }

    // リスト以外でもインフォ展開 & キャッシュ処理を表示するため
    public static void OpenInfoAsyncInternal(proto.TradeShopLineupInfo2 info, MonoBehaviour runMB, System.Action<SkillParameterCacheRunner.RunnerImpl> runnerSetFunc)
    {
        // Static so code outside the list can reuse it. Parameters are built from the lineup entry
        // on runMB. The runner is handed to the caller after Start returns, and the completion
        // callback clears it before opening the info window.
        var runner = SkillParameterCacheRunner.Start(
        (cache) => SkillParameterCacheRunner.ParameterCreator.CreateFromTrade(cache, info),
        runMB,
        (ret) =>{
                    // 実行管理へのリンク解除
                    runnerSetFunc(null);

                    TSceneBaseBehaviourSingleton<CardExchange>.Instance.OnOpenInfoWindow(info);
        });

        // 実行管理クラスへのリンク登録
        runnerSetFunc(runner);
    }
}
