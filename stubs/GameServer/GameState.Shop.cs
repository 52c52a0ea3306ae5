// Stand-in for the game server's store, shop area: item exchanges and item gachas, event and trade shops, the avatar shop, and the user's stamps, avatar parts and costumes (data/shop.json).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class AvatarDeck
	{
		public int arthur_type;
		public int idx;
		public List<int> avatar_partsids = new List<int>();
	}

	public class CostumeSetting
	{
		public int arthur_type;
		public int costumeid;
	}

	public class ShopUserState
	{
		public List<int> stampids = new List<int>();
		public List<int> stamp_deck = new List<int>();
		public List<int> avatar_partsids = new List<int>();
		public List<AvatarDeck> avatar_decks = new List<AvatarDeck>();
		public List<int> costumeids = new List<int>();
		public List<CostumeSetting> costumes = new List<CostumeSetting>();
		/// <summary>Bought count per trade/event lineup ("trade:1", "event:1").</summary>
		public Dictionary<string, int> bought = new Dictionary<string, int>();
	}

	public partial class GameState
	{
		JsonObject m_shop;
		ShopUserState m_shop_user;

		/// <summary>data/shop.json, read on first use.</summary>
		public JsonObject Shop
		{
			get { return m_shop ?? (m_shop = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "shop.json")))); }
		}

		/// <summary>The server's web pages' address (the login reply's web_url), set when the server starts.</summary>
		public string WebUrl = "";

		/// <summary>The purchase bonus the replies carry: its info_url the page data/shop.json's purchase_bonus names, under WebUrl ("" when it names none).</summary>
		public JsonObject PurchaseBonusJson()
		{
			string page = (string)Shop["purchase_bonus"]["info_page"];
			return new JsonObject { ["bonus_end_time"] = 0, ["present_end_time"] = 0, ["info_url"] = page.Length > 0 ? WebUrl + page : "" };
		}

		public ShopUserState ShopUser
		{
			get { return m_shop_user ?? (m_shop_user = Shop["user"].Deserialize<ShopUserState>(Opt)); }
		}

		public int ItemNum(int itemid)
		{
			var it = User.items.FirstOrDefault(x => x.itemid == itemid);
			return it != null ? it.num : 0;
		}

		/// <summary>The exchange an item offers (data/shop.json item_exchanges), or none.</summary>
		public JsonObject ItemExchangeJson(int itemid)
		{
			var x = Shop["item_exchanges"].AsArray().FirstOrDefault(e => (int)e["itemid"] == itemid);
			return new JsonObject
			{
				["is_appear_event"] = 0, ["eventid"] = x != null ? (int)x["eventid"] : 0, ["need_num"] = x != null ? (int)x["need_num"] : 0,
				["reward"] = RewardJson(x != null ? RewardOf(x["reward"]) : null),
			};
		}

		/// <summary>Spends a price of a PAY_TYPE: gold, coins (free ones first) or items. False when the user lacks it.</summary>
		public bool Pay(string payType, int payTypeid, int price)
		{
			switch (payType)
			{
				case "GOLD":
					if (User.gold < price) return false;
					User.gold -= price; return true;
				case "FP":
					if (User.fp < price) return false;
					User.fp -= price; return true;
				case "COIN":
					if (User.coin + User.coin_free < price) return false;
					int free = System.Math.Min(User.coin_free, price);
					User.coin_free -= free; User.coin -= price - free; return true;
				case "ITEM":
					if (ItemNum(payTypeid) < price) return false;
					AddItem(payTypeid, -price); return true;
				default: return false;
			}
		}
	}
}
