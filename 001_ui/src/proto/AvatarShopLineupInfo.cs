/*
 * Nests shop pricing in three levels: each lineup entry holds a part id, two end values and an
 * array of sale lists. Each sale list holds price options, and each option pairs a pay type and id
 * with a price.
 */
namespace proto
{
	public class AvatarShopLineupSalesInfo
	{
		public PAY_TYPE pay_type;

		public int pay_typeid;

		public int price;
	}
	public class AvatarShopLineupSalesInfoList
	{
		public AvatarShopLineupSalesInfo[] sales;
	}
	public class AvatarShopLineupInfo
	{
		public int partsid;

		public int appear_end;

		public int new_appear_end;

		public AvatarShopLineupSalesInfoList[] sales_list;
	}
}
