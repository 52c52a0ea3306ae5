using System.Collections.Generic;
using card_filtersort;

/// <summary>
/// カード交換所シーン。表示中の交換所の情報と、交換に使うカードの選択を持つ。
/// シーンが読み込まれていない間は instance が null のままになる。
/// </summary>
public class CardExchange : TSceneBaseBehaviourSingleton<CardExchange>
{
	/// <summary>
	/// 交換に使うカードの選択（ユニークID）
	/// </summary>
	public class WorkCardExchange
	{
		private List<long> m_select_uniqids = new List<long>();

		public List<long> selectUniqueIDs
		{
			get { return m_select_uniqids; }
		}

		// 選択から外す（ロックされたカードなど）
		public void RemoveSelectUniqueID(long uniqid)
		{
			m_select_uniqids.RemoveAll(a => a == uniqid);
		}
	}

	/// <summary>
	/// 表示中の交換所の基本データ
	/// </summary>
	public class ShopBaseData
	{
		public List<FILTER_CONFIG> m_all_str_filter_flg = new List<FILTER_CONFIG>();	// 交換所のカード一覧に掛けるフィルター
	}

	/// <summary>
	/// 表示中の交換所
	/// </summary>
	public class CardExchangeInfo
	{
		public proto.TradeShopInfo2 trade_shop;
	}

	/// <summary> バナーからイベント限定の交換所として開かれたか (CommandExecutor が設定する) </summary>
	public static bool is_event;

	public WorkCardExchange workCardExchange = new WorkCardExchange();

	public ShopBaseData shopBaseData_ = new ShopBaseData();
	public CardExchangeInfo _cardExchangeInfo = new CardExchangeInfo();

	/// <summary>
	/// 入手方法から誘導された交換所 (GameMgr.how_to_get_content_id) のラインナップを取り直す
	/// </summary>
	public void OpenProduct()
	{
		TSingleton<CardExchangeMgr>.instance.TradeShopLineupShowSend(TSingleton<GameMgr>.instance.how_to_get_content_id);
	}
}
