/*
 * Fills one row of the owned-materials list. The kind label depends on the shop type and the owned
 * entry's type, and the count comes from owns[index].num. The label's parent is then shrunk in
 * steps of 0.1 until the printed width drops below textMaxWidht. Rows past the owns array, or rows
 * with no shop, are hidden.
 */
using ui.common;
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief 所持リソースリスト
///
/////////////////////////////////////////////////
public class CardExchangePossMaterialListItem : DynamicListItem
{
    [SerializeField]
    private UILabel m_kind_label;
    [SerializeField]
    private UILabel m_num_label;
    [SerializeField]
    private float textMaxWidht;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override bool updateItem()
    {
        proto.TradeShopInfo2 shopInfo = TSceneBaseBehaviourSingleton<CardExchange>.Instance._cardExchangeInfo.trade_shop;
        // A missing shop or an index past owns hides the row and reports no update.
        if (shopInfo == null || (shopInfo != null && this.index >= shopInfo.owns.Length))
        {
            this.gameObject.SetActive(false);
            return false;
        }
        this.gameObject.SetActive(true);

        // Scale is reset to 1 before measuring, so a shrink left over from an earlier use of this
        // item does not carry into this row.
        Vector3 labelWdith = new Vector3(1f, 1f, 1f);
        m_kind_label.gameObject.transform.parent.transform.localScale = labelWdith;

        switch ((TRADE_SHOP_TYPE)shopInfo.shop_type)
        {
            case TRADE_SHOP_TYPE.CARD:
                // カードの場合は、何も表示しない
                break;

            case TRADE_SHOP_TYPE.ITEM:
                SetItemString(shopInfo.owns[this.index]);
                break;

            case TRADE_SHOP_TYPE.SECURE_COIN:
                SetCoinString();
                break;

            case TRADE_SHOP_TYPE.MULTI:
                {
                    switch (shopInfo.owns[this.index].type)
                    {
                        // For multi shops, owned types 3 and 6 are shown as coins, type 4 as an
                        // item, and other types show no label text.
                        case 3:
                            SetCoinString();
                            break;
                        case 6:
                            SetCoinString();
                            break;
                        case 4:
                            SetItemString(shopInfo.owns[this.index]);
                            break;
                        default:
                            m_kind_label.text = string.Empty;
                            break;
                    }
                }

                break;
        }

        m_num_label.text = shopInfo.owns[this.index].num.ToString();

        float labelw = GetLabelWidth(m_kind_label.text);
        int cnt = 0;
        // Example: a label 1.25 times the maximum at scale 1 shrinks to 0.9 (1.125), then 0.8
        // (1.0, still not below), then 0.7 (0.875), where it stops.
        while(labelw >= textMaxWidht)
        {
            cnt++;
            labelWdith.x = labelWdith.y = (10 - cnt) / 10f;
            m_kind_label.gameObject.transform.parent.transform.localScale = labelWdith;
            labelw = GetLabelWidth(m_kind_label.text);
        }
        
        return true;
    }

    private float GetLabelWidth(string labelText)
    {
        // Width is the printed size times the label's own x scale times its parent's x scale,
        // taken as an absolute value.
        var scale = Mathf.Abs(m_kind_label.cachedTransform.localScale.x * m_kind_label.gameObject.transform.parent.transform.localScale.x);
        var size = m_kind_label.font.CalculatePrintedSize(labelText, m_kind_label.fontSize, m_kind_label.fontStyle) * scale;
        return size.x;
    }

    private void SetItemString(proto.TradeShopPointInfo info)
    {
        proto.RewardInfo rewardInfo = new proto.RewardInfo();
        // A temporary reward of type 8 carrying the item id is built only to look up its display
        // name.
        rewardInfo.type = 8;
        rewardInfo.reward_typeid = info.id;

        m_kind_label.text = Reward.getName(rewardInfo);
    }

    private void SetCoinString()
    {
        m_kind_label.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 3);
    }
}
