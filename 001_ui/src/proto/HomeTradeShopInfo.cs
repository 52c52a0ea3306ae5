/*
 * Three trade-shop records, where a shop holds lineups and each lineup holds rewards plus total
 * and remaining stock counts. The price record, with its point card conditions, stands apart; no
 * field in this file refers to it.
 */
namespace proto
{
	public class WebTradeShopPrice
	{
		public int price_type;

		public int point_typeid;

		public int val;

		public TradeShopPointCardConditionInfo[] point_card_condition;
	}
	public class WebTradeShopLineupInfo
	{
		public int lineupid;

		public string lineup_name;

		public int stock_num;

		public int stock_remain_num;

		public sbyte is_lineup_new;

		public sbyte is_lineup_old;

		public sbyte is_new;

		public string image_url;

		public RewardInfo[] reward;
	}
	public class WebTradeShopInfo
	{
		public int trade_shopid;

		public string name;

		public string text;

		public int end_time;

		public int is_new;

		/// <summary>
		/// Declared as an int, whereas the lineup's image_url is a string.
		/// </summary>
		public int image_url;

		public WebTradeShopLineupInfo[] lineups;
	}
}
