/*
 * Shows a price label and the player's gold. Type chooses whether the price is titled as a fusion
 * cost or as a sell value. Start shows a price of 0 once. Each price update also refreshes the
 * gold label. Nothing is updated while GameMgr has no User.
 */
using ui.common;
using UnityEngine;

/// お金表示をアップデートするクラス
public class MoneyDisplayUpdater : INSMonoBehaviour
{
    /// お金表示タイプ列挙
    public enum PriceType
    {
        Fusion,
        Sell,
    }

    /// お金表示のタイトルラベル
    [SerializeField] private UILabel priceTitleLabel;

    /// お金表示ラベル
    [SerializeField] private UILabel priceLabel;

    /// プレイヤーのお金表示のタイトルラベル
    [SerializeField] private UILabel playerMoneyTitleLabel;

    /// プレイヤーのお金表示ラベル
    [SerializeField] private UILabel playerMoneyLabel;

    /// お金表示タイププロパティ
    public PriceType Type { get; set; }

    private void Start()
    {
        UpdateMoneyDisp(0);
    }

    /// <summary>
    /// お金表示を更新する
    /// </summary>
    /// <param name="price">更新する値</param>
    public void UpdateMoneyDisp(int price)
    {
        // This guard also covers UpdatePlayerMoneyDisp at the end of this method, which reads
        // User.gold without a check of its own.
        if (TSingleton<GameMgr>.getInstance().User == null) return;

        // A Type other than Fusion or Sell leaves both price labels unchanged but still refreshes
        // the gold.
        switch (Type)
        {
            case PriceType.Fusion:
                // A fusion price above current gold uses format entry 21. For example, price 500
                // with 300 gold gives the formatted text, while a price of 300 with 300 gold shows
                // the plain number.
                if (price > TSingleton<GameMgr>.getInstance().User.gold)
                {
                    priceLabel.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 1, 21, price);
                }
                else
                {
                    priceLabel.text = price.ToString();
                }

                priceTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 20);
                break;
            case PriceType.Sell:
                priceLabel.text = price.ToString();
                priceTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 20);
                break;
        }
        UpdatePlayerMoneyDisp();
    }

    /// <summary>
    /// プレイヤーのお金表示を更新する
    /// </summary>
    public void UpdatePlayerMoneyDisp()
    {
        playerMoneyLabel.text = TSingleton<GameMgr>.getInstance().User.gold.ToString();
    }
}
