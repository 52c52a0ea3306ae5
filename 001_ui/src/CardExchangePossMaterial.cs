/*
 * Panel listing the player's owned trade materials for the current shop. OpenAndSetData does
 * nothing for card shops; otherwise it sizes the dynamic list to shopInfo.owns, scrolls to the
 * first entry and opens the panel.
 */
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief 所持リソースリスト
///
/////////////////////////////////////////////////
public class CardExchangePossMaterial : UI_InOutObject
{
    [SerializeField]
    private UILabel m_kind_label;
    [SerializeField]
    private UILabel m_num_label;
    [SerializeField]
    private ui.common.DynamicList materialList;

    private Transform firstListTransform = null;

    public void OpenAndSetData()
    {
        if (this.isOpen)
        {
            return;
        }

        // カードの場合は、表示しない
        var shop_type = (TRADE_SHOP_TYPE)TSceneBaseBehaviourSingleton<CardExchange>.Instance._cardExchangeInfo.trade_shop.shop_type;
        switch (shop_type)
        {
            case TRADE_SHOP_TYPE.CARD:
                return;
            default:
                break;
        }

        this.SetData();
        this.Open();
    }

    public void SetData()
    {
        // The object is activated for a moment so the list can lay out while hidden, and its
        // previous state is restored afterwards.
        bool activeSelf = this.gameObject.activeSelf;
        this.gameObject.SetActive(true);

        proto.TradeShopInfo2 shopInfo = TSceneBaseBehaviourSingleton<CardExchange>.Instance._cardExchangeInfo.trade_shop;
        this.materialList.setItemCount(shopInfo.owns.Length, true);
        this.materialList.updateItems();
        this.materialList.setItemIndex(0, true);

        this.gameObject.SetActive(activeSelf);
    }
}
