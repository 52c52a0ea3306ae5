/*
 * Empty send type. The reply holds categories, gachas and a lineup cache flag, and user and bonus
 * objects that start as new instances.
 */
namespace proto
{
	public class GachaShowSendData
	{
	}
	public class GachaShowReceiveData
	{
		public GachaCategoryInfo[] gacha_category_list;

		public GachaInfo[] gacha_list;

		public sbyte is_valid_lineup_cache;

		public UserInfo user = new UserInfo();

		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}
