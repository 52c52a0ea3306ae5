/*
 * Shows the trade shops currently on display from CardExchangeMgr's show data, with a blank marker
 * when there are none. SetData can select a row by index. When GameMgr holds a shop id to open
 * with, SetData uses it up, scrolls to the matching shop, or shows the how-to-get error if no shop
 * matches.
 */
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief プロダクトリスト
///
/////////////////////////////////////////////////
public class CardExchangeProductList : UI_InOutObject
{
    [SerializeField]
    private GameObject m_brank_obj;
    [SerializeField]
    private ui.common.DynamicList m_list;

    public void OpenAndSetData()
    {
        if (this.isOpen)
        {
            return;
        }

        this.SetData();
        this.Open();
    }

    public void SetData(int? select_idx = null)
    {
        bool activeSelf = gameObject.activeSelf;
        gameObject.SetActive(true);

        var product = TradeShopShow2ReceiveDataEx.GetCurrentShowInfos(TSingleton<CardExchangeMgr>.Instance.tradeShopShowData);
        int num = 0;
        if (product != null)
            num = product.Length;
        this.m_list.setItemCount(num);
        this.m_list.updateItems();
        // select_idx is applied first; a pending shop id found below replaces that selection.
        if (select_idx != null)
        {
            this.m_list.setItemIndex(select_idx.Value);
        }
        this.m_brank_obj.SetActive(num == 0);

        int select_trade_shopid = TSingleton<GameMgr>.Instance.TradeShopidWhenOpening;
        if (select_trade_shopid != 0)
        {
            // The id is reset before searching, so the request is handled once whether or not a
            // match is found.
            TSingleton<GameMgr>.Instance.TradeShopidWhenOpening = 0;

            bool is_find = false;

            for (int i = 0; i < num; ++i)
            {
                proto.TradeShopInfo2 p = product[i];
                if (p.trade_shopid == select_trade_shopid)
                {
                    this.m_list.setItemIndex(i);
                    is_find = true;
                    break;
                }
            }

            if (!is_find)
            {
                TSingleton<GameMgr>.Instance.OpenHowToGetError(HOW_TO_GET_CARD_TYPE.TRADE_SHOP);
            }
        }

        gameObject.SetActive(activeSelf);
    }
}
