/*
 * Request and reply payload pairs for listing avatar parts, saving parts decks, reading the avatar
 * shop and buying from it, with each Send class matched to the Receive class of the same action.
 */
namespace proto
{
	// アバターパーツの一覧取得
	public class AvatarPartsShowSendData
	{
	}
	public class AvatarPartsShowReceiveData
	{
		public AvatarPartsInfo[] partsids;
		public AvatarPartsDeckInfo[] decks;
		public AvatarInfo[] avatars;
	}
	// アバターパーツの変更
	public class AvatarPartsDeckSetSendData
	{
		public AvatarPartsDeckInfo[] avatar_parts_decks;
	}
	public class AvatarPartsDeckSetReceiveData
	{
	}
	// アバターショップデータの取得
	public class AvatarShopShowSendData
	{
	}
	public class AvatarShopShowReceiveData
	{
		public AvatarShopLineupInfo[] lineup;
		/// <summary>
		/// This field starts as an empty object rather than null, like bonus and the purchase
		/// reply's user, while every array field here starts null.
		/// </summary>
		public UserInfo user = new UserInfo();
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
	// 商品の購入
	public class AvatarShopBuySendData
	{
		public int avatar_shop_lineupid;
		public int sales_index;
	}
	public class AvatarShopBuyReceiveData
	{
		public ItemInfo[] items;
		public ResultRewardInfo[] result_rewards;
		public UserInfo user = new UserInfo();
	}
}
