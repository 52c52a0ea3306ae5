// Stand-in for the game server's protocol methods of the shop area: item exchange and item gacha, gacha lineups and odds, event and trade shops, avatar parts and shop, costumes, stamps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		partial void AddShop()
		{
			m_methods["ItemExchange"] = ItemExchange;
			m_methods["GachaItemPlay"] = GachaItemPlay;
			m_methods["GachaSelectLineupShow"] = r => GachaLineupReply(Int(r, "gachaid"), false);
			m_methods["GachaSelectedListShow"] = r => GachaLineupReply(Int(r, "gachaid"), true);
			m_methods["GachaOddsShow"] = GachaOddsShow;
			m_methods["EventShopShow"] = r => ProtocolReply.Ok(new JsonObject { ["shops"] = EventShopsJson(Int(r, "eventid")) });
			m_methods["EventShopBuy"] = EventShopBuy;
			m_methods["TradeShopShow2"] = r => ProtocolReply.Ok(new JsonObject { ["shops"] = TradeShopsJson() });
			m_methods["TradeShopLineupShow"] = r => ProtocolReply.Ok(null);
			m_methods["TradeShopBuy2"] = TradeShopBuy2;
			m_methods["AvatarPartsShow"] = r => ProtocolReply.Ok(AvatarPartsJson());
			m_methods["AvatarPartsDeckSet"] = AvatarPartsDeckSet;
			m_methods["AvatarShopShow"] = r => ProtocolReply.Ok(new JsonObject { ["lineup"] = AvatarShopJson(), ["user"] = S.UserJson(), ["bonus"] = S.PurchaseBonusJson() });
			m_methods["AvatarShopBuy"] = AvatarShopBuy;
			m_methods["CostumeShow"] = r => ProtocolReply.Ok(new JsonObject { ["costumeids"] = IntArray(S.ShopUser.costumeids) });
			m_methods["CostumeSet"] = CostumeSet;
			m_methods["StampShow"] = r => ProtocolReply.Ok(new JsonObject { ["stampids"] = IntArray(S.ShopUser.stampids), ["deck"] = new JsonObject { ["stampids"] = IntArray(S.ShopUser.stamp_deck) } });
			m_methods["StampDeckSet"] = StampDeckSet;
		}

		static JsonArray IntArray(IEnumerable<int> v) { var a = new JsonArray(); foreach (var x in v) a.Add(x); return a; }

		JsonArray ItemsJson(IEnumerable<Item> items) { var a = new JsonArray(); foreach (var it in items.Distinct()) a.Add(S.ItemJson(it)); return a; }

		// ---- items ----
		/// <summary>ItemExchange: change_sets times need_num of the item become change_sets times its exchange reward.</summary>
		ProtocolReply ItemExchange(JsonObject r)
		{
			int itemid = Int(r, "itemid"), sets = Int(r, "change_sets");
			var x = S.Shop["item_exchanges"].AsArray().FirstOrDefault(e => (int)e["itemid"] == itemid);
			if (x == null || sets <= 0) return ProtocolReply.Error(ERR_GENERIC, "item has no exchange");
			if (S.ItemNum(itemid) < (int)x["need_num"] * sets) return ProtocolReply.Error(ERR_GENERIC, "not enough items");
			var use = S.AddItem(itemid, -(int)x["need_num"] * sets);
			var rw = GameState.RewardOf(x["reward"]);
			rw.num *= sets;
			var cards = new List<Card>(); var sphrs = new List<Sphr>(); var items = new List<Item>();
			S.Give(rw, cards, sphrs, items);
			Note("item " + itemid + " exchanged x" + sets + ": " + use.num + " left, got " + rw.type + " " + rw.reward_typeid + " x" + rw.num);
			return ProtocolReply.Ok(new JsonObject
			{
				["result_rewards"] = new JsonArray(S.ResultRewardJson(rw, cards.Select(c => c.uniqid), false)),
				["new_cards"] = new JsonArray(cards.Select(c => (JsonNode)S.CardJson(c)).ToArray()), ["new_stack_cards"] = new JsonArray(),
				["new_items"] = ItemsJson(items.Select(it => new Item { itemid = it.itemid, num = rw.num })), ["new_sphrs"] = new JsonArray(sphrs.Select(s => (JsonNode)S.SphrJson(s)).ToArray()), ["new_buddys"] = new JsonArray(),
				["is_reward_in_present_box"] = 0, ["user"] = S.UserJson(), ["use_item"] = S.ItemJson(use),
			});
		}

		/// <summary>GachaItemPlay: play_count gacha items are used, each drawing one card of the item's lineup.</summary>
		ProtocolReply GachaItemPlay(JsonObject r)
		{
			int itemid = Int(r, "itemid"), n = Int(r, "play_count");
			var g = S.Shop["item_gachas"].AsArray().FirstOrDefault(e => (int)e["itemid"] == itemid);
			if (g == null || n <= 0) return ProtocolReply.Error(ERR_GENERIC, "item is not a gacha item");
			if (S.ItemNum(itemid) < n) return ProtocolReply.Error(ERR_GENERIC, "not enough items");
			if (S.User.cards.Count + n > S.User.card_max) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "card box full");
			var lineup = g["lineup"].AsArray().Select(x => (int)x).ToList();
			var item = S.AddItem(itemid, -n);
			var cards = new JsonArray();
			var rewards = new JsonArray();
			for (int i = 0; i < n; i++)
			{
				int cardid = lineup[S.Pick(lineup.Count)];
				bool isNew = !S.User.cards.Any(c => c.cardid == cardid);
				var c = S.AddCard(cardid, 1);
				cards.Add(S.CardJson(c));
				rewards.Add(S.ResultRewardJson(new Reward { type = "CARD", num = 1, reward_typeid = cardid, card_lv = 1 }, new[] { c.uniqid }, isNew));
			}
			Note("gacha item " + itemid + " played x" + n + ": " + item.num + " left, cards " + string.Join(",", cards.Select(c => (int)c["cardid"])));
			return ProtocolReply.Ok(new JsonObject
			{
				["cards"] = cards, ["stack_cards"] = new JsonArray(), ["sphrs"] = new JsonArray(), ["new_items"] = new JsonArray(), ["buddys"] = new JsonArray(),
				["gacha_list"] = S.GachaListJson(), ["gift_present"] = new JsonArray(), ["rewards"] = rewards.DeepClone(), ["present_box_cards"] = rewards,
				["user"] = S.UserJson(), ["item"] = S.ItemJson(item),
			});
		}

		// ---- gacha lineups and odds ----
		JsonArray GachaPrizes(GachaMaster g, Func<int, JsonObject> extra)
		{
			var list = new JsonArray();
			foreach (var cardid in g.lineup)
			{
				var o = extra(cardid);
				o["prize"] = S.RewardJson(new Reward { type = "CARD", num = 1, reward_typeid = cardid, card_lv = 1 });
				o["is_new"] = S.User.cards.Any(c => c.cardid == cardid) ? 0 : 1;
				list.Add(o);
			}
			return list;
		}

		/// <summary>The lineup a pickup gacha offers to choose from; the chosen list is the cards picked at its last play, empty before one.</summary>
		ProtocolReply GachaLineupReply(int gachaid, bool selected)
		{
			var g = S.Gacha.gachas.FirstOrDefault(x => x.gachaid == gachaid);
			if (g == null) return ProtocolReply.Error(-3100, "gacha not open");
			var picked = S.User.gacha_selected.TryGetValue(gachaid, out var last) ? last : new List<int>();
			var lineup = GachaPrizes(g, id => new JsonObject());
			return ProtocolReply.Ok(new JsonObject { ["gachaid"] = gachaid, ["gacha_lineup_list"] = selected ? new JsonArray(lineup.Where(x => picked.Contains((int)x["prize"]["reward_typeid"])).Select(x => x.DeepClone()).ToArray()) : lineup });
		}

		/// <summary>GachaOddsShow: one lineup, each card of the gacha with an equal share (odds in 100000ths of a percent, as GachaUnitRatioListItem reads them).</summary>
		ProtocolReply GachaOddsShow(JsonObject r)
		{
			var g = S.Gacha.gachas.FirstOrDefault(x => x.gachaid == Int(r, "gachaid"));
			if (g == null) return ProtocolReply.Error(-3100, "gacha not open");
			int odds = 10000000 / Math.Max(1, g.lineup.Count);
			var lineup = new JsonObject { ["lineup_name"] = g.gacha_name, ["select_num"] = g.card_num, ["prize_list"] = GachaPrizes(g, id => new JsonObject { ["odds"] = odds }) };
			return ProtocolReply.Ok(new JsonObject { ["odds_msg"] = "", ["lineup_infos"] = new JsonArray(lineup) });
		}

		// ---- event shops ----
		int Remain(string key, int stock)
		{
			int bought;
			S.ShopUser.bought.TryGetValue(key, out bought);
			return stock - bought;
		}

		JsonArray EventShopsJson(int eventid)
		{
			var shops = new JsonArray();
			foreach (var shop in S.Shop["event_shops"].AsArray().Where(x => eventid == 0 || (int)x["eventid"] == eventid))
			{
				var lineups = new JsonArray();
				foreach (var l in shop["lineups"].AsArray())
					lineups.Add(new JsonObject
					{
						["event_shop_lineupid"] = (int)l["event_shop_lineupid"], ["lineup_name"] = (string)l["lineup_name"], ["image_url"] = "", ["price"] = (int)l["price"],
						["stock_num"] = (int)l["stock_num"], ["stock_remain_num"] = Remain("event:" + l["event_shop_lineupid"], (int)l["stock_num"]), ["stock_type"] = 1, ["is_feature"] = 0,
					});
				shops.Add(new JsonObject { ["eventid"] = (int)shop["eventid"], ["point_itemid"] = (int)shop["point_itemid"], ["point_item_num"] = S.ItemNum((int)shop["point_itemid"]), ["lineups"] = lineups });
			}
			return shops;
		}

		/// <summary>EventShopBuy: the lineup's price in the event's point item buys its reward while stock remains.</summary>
		ProtocolReply EventShopBuy(JsonObject r)
		{
			int id = Int(r, "event_shop_lineupid");
			var shop = S.Shop["event_shops"].AsArray().FirstOrDefault(s => s["lineups"].AsArray().Any(l => (int)l["event_shop_lineupid"] == id));
			if (shop == null) return EventShopReply(null, null, "lineup not found");
			var l = shop["lineups"].AsArray().First(x => (int)x["event_shop_lineupid"] == id);
			string key = "event:" + id;
			if (Remain(key, (int)l["stock_num"]) <= 0) return EventShopReply(shop, l, "sold out");
			int point = (int)shop["point_itemid"];
			if (!S.Pay("ITEM", point, (int)l["price"])) return EventShopReply(shop, l, "not enough points");
			S.ShopUser.bought[key] = S.ShopUser.bought.GetValueOrDefault(key) + 1;
			S.Give(GameState.RewardOf(l["reward"]), new List<Card>(), new List<Sphr>(), new List<Item>());
			Note("event shop: bought " + (string)l["lineup_name"] + " (item " + point + ": " + S.ItemNum(point) + " left)");
			return EventShopReply(shop, l, null);
		}

		/// <summary>EventShopBuy's reply: a refusal too is answered in its own res_code/res_str (WebMgr.onEventShopBuy reads them), beside the point item and the shops.</summary>
		ProtocolReply EventShopReply(JsonNode shop, JsonNode l, string refusal)
		{
			int point = shop != null ? (int)shop["point_itemid"] : 0;
			return ProtocolReply.Ok(new JsonObject
			{
				["res_code"] = refusal == null ? 0 : ERR_GENERIC, ["res_str"] = refusal ?? "", ["use_item"] = S.ItemJson(new Item { itemid = point, num = S.ItemNum(point) }),
				["buy_lineup_name"] = l != null ? (string)l["lineup_name"] : "", ["buy_price"] = l != null ? (int)l["price"] : 0, ["shops"] = EventShopsJson(shop != null ? (int)shop["eventid"] : 0),
			});
		}

		// ---- trade shops (card exchange) ----
		/// <summary>How much of a price the user owns: cards of a cardid (not locked, not in a deck), items, gold or coins.</summary>
		int Owned(string type, int id)
		{
			switch (type)
			{
				case "CARD": return TradeCards(id).Count();
				case "ITEM": return S.ItemNum(id);
				case "GOLD": return S.User.gold;
				case "COIN": return S.User.coin + S.User.coin_free;
				default: return 0;
			}
		}

		IEnumerable<Card> TradeCards(int cardid)
		{
			var inDeck = new HashSet<long>(S.User.decks.SelectMany(d => d.card_uniqid.Concat(d.support_card_uniqid)));
			return S.User.cards.Where(c => c.cardid == cardid && c.is_lock == 0 && !inDeck.Contains(c.uniqid));
		}

		JsonArray TradeShopsJson()
		{
			var shops = new JsonArray();
			foreach (var shop in S.Shop["trade_shops"].AsArray())
			{
				var lineups = new JsonArray();
				var owns = new JsonArray();
				foreach (var l in shop["lineups"].AsArray())
				{
					var prices = new JsonArray();
					foreach (var p in l["prices"].AsArray())
					{
						string type = (string)p["type"];
						prices.Add(new JsonObject { ["type"] = S.PayCode(type), ["id"] = (int)p["id"], ["num"] = (int)p["num"], ["point_card_condition"] = new JsonArray() });
						if (!owns.Any(o => (int)o["type"] == S.PayCode(type) && (int)o["id"] == (int)p["id"]))
							owns.Add(new JsonObject { ["type"] = S.PayCode(type), ["id"] = (int)p["id"], ["num"] = Owned(type, (int)p["id"]), ["point_card_condition"] = new JsonArray() });
					}
					var rewards = new JsonArray();
					foreach (var rw in l["reward"].AsArray()) rewards.Add(S.RewardJson(GameState.RewardOf(rw)));
					int stock = (int)l["stock_num"];
					lineups.Add(new JsonObject
					{
						["lineupid"] = (int)l["lineupid"], ["lineup_name"] = (string)l["lineup_name"], ["stock_num"] = stock,
						["stock_remain_num"] = stock <= 0 ? 0 : Remain("trade:" + l["lineupid"], stock), ["is_lineup_new"] = 0, ["is_lineup_old"] = 0, ["is_new"] = 0,
						["pictid"] = (int)l["pictid"], ["prices"] = prices, ["reward"] = rewards,
					});
				}
				shops.Add(new JsonObject
				{
					["trade_shopid"] = (int)shop["trade_shopid"], ["name"] = (string)shop["name"], ["text"] = (string)shop["text"], ["shop_type"] = (int)shop["shop_type"],
					["tab_type"] = (int)shop["tab_type"], ["end_time"] = -1, ["is_new"] = 0, ["pictid"] = (int)shop["pictid"], ["lineups"] = lineups, ["owns"] = owns,
				});
			}
			return shops;
		}

		/// <summary>TradeShopBuy2: num trades of a lineup; card prices are paid with the cards given (uniqids), others from the user's stock.</summary>
		ProtocolReply TradeShopBuy2(JsonObject r)
		{
			int id = Int(r, "lineupid"), n = Math.Max(1, Int(r, "num"));
			var l = S.Shop["trade_shops"].AsArray().SelectMany(s => s["lineups"].AsArray()).FirstOrDefault(x => (int)x["lineupid"] == id);
			if (l == null) return ProtocolReply.Error(ERR_GENERIC, "lineup not found");
			string key = "trade:" + id;
			int stock = (int)l["stock_num"];
			if (stock > 0 && Remain(key, stock) < n) return ProtocolReply.Error(ERR_GENERIC, "sold out");
			var given = Longs(r, "uniqids");
			var spend = new List<long>();
			foreach (var p in l["prices"].AsArray())
			{
				string type = (string)p["type"];
				int need = (int)p["num"] * n;
				if (type == "CARD")
				{
					var ok = TradeCards((int)p["id"]).Where(c => given.Contains(c.uniqid)).Select(c => c.uniqid).ToList();
					if (ok.Count < need) return ProtocolReply.Error(ERR_GENERIC, "material cards missing");
					spend.AddRange(ok.Take(need));
				}
				else if (Owned(type, (int)p["id"]) < need) return ProtocolReply.Error(ERR_GENERIC, "not enough materials");
			}
			foreach (var p in l["prices"].AsArray().Where(p => (string)p["type"] != "CARD"))
				S.Pay((string)p["type"], (int)p["id"], (int)p["num"] * n);
			S.RemoveCards(spend);
			for (int i = 0; i < n; i++)
				foreach (var rw in l["reward"].AsArray()) S.Give(GameState.RewardOf(rw), new List<Card>(), new List<Sphr>(), new List<Item>());
			S.ShopUser.bought[key] = S.ShopUser.bought.GetValueOrDefault(key) + n;
			string paid = string.Join(", ", l["prices"].AsArray().Select(p => (string)p["type"] == "CARD" ? "cards " + string.Join(",", spend) : (string)p["type"] + " " + (int)p["id"] + " x" + (int)p["num"] * n));
			Note("trade: " + (string)l["lineup_name"] + " x" + n + " for " + paid + " (stock left " + (stock > 0 ? Remain(key, stock).ToString() : "-") + ")");
			return ProtocolReply.Ok(new JsonObject { ["buy_lineup_name"] = (string)l["lineup_name"], ["shops"] = TradeShopsJson(), ["decks"] = S.DecksJson(), ["user"] = S.UserJson() });
		}

		// ---- avatar ----
		JsonObject AvatarPartsJson()
		{
			var u = S.ShopUser;
			var parts = new JsonArray(); foreach (var p in u.avatar_partsids) parts.Add(new JsonObject { ["0"] = p });
			var decks = new JsonArray(); foreach (var d in u.avatar_decks) decks.Add(new JsonObject { ["0"] = d.arthur_type, ["1"] = d.idx, ["2"] = IntArray(d.avatar_partsids) });
			var avatars = new JsonArray();
			foreach (var d in u.avatar_decks)
			{
				var c = u.costumes.FirstOrDefault(x => x.arthur_type == d.arthur_type);
				avatars.Add(new JsonObject { ["0"] = c != null ? c.costumeid : 0, ["1"] = IntArray(d.avatar_partsids) });
			}
			return new JsonObject { ["0"] = parts, ["1"] = decks, ["2"] = avatars };
		}

		/// <summary>AvatarPartsDeckSet: each deck given replaces the arthur's deck; only owned parts (or 0) may be set.</summary>
		ProtocolReply AvatarPartsDeckSet(JsonObject r)
		{
			var decks = (r["avatar_parts_decks"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
				.Select(d => new AvatarDeck { arthur_type = Int(d, "arthur_type"), idx = Int(d, "idx"), avatar_partsids = Longs(d, "avatar_partsids").Select(x => (int)x).ToList() }).ToList();
			if (decks.Any(d => d.avatar_partsids.Any(p => p != 0 && !S.ShopUser.avatar_partsids.Contains(p)))) return ProtocolReply.Error(ERR_GENERIC, "part not owned");
			foreach (var d in decks)
			{
				S.ShopUser.avatar_decks.RemoveAll(x => x.arthur_type == d.arthur_type && x.idx == d.idx);
				S.ShopUser.avatar_decks.Add(d);
				Note("avatar parts deck of arthur " + d.arthur_type + ": " + string.Join(",", d.avatar_partsids));
			}
			return ProtocolReply.Ok(null);
		}

		JsonArray AvatarShopJson()
		{
			var a = new JsonArray();
			foreach (var l in S.Shop["avatar_shop"].AsArray().Where(x => !S.ShopUser.avatar_partsids.Contains((int)x["partsid"])))
			{
				// each price is a payment set of its own (sales_list; the buy's sales_index names it)
				var sets = new JsonArray();
				foreach (var s in l["sales"].AsArray())
					sets.Add(new JsonObject { ["sales"] = new JsonArray(new JsonObject { ["pay_type"] = S.PayCode((string)s["pay_type"]), ["pay_typeid"] = (int)s["pay_typeid"], ["price"] = (int)s["price"] }) });
				a.Add(new JsonObject { ["partsid"] = (int)l["partsid"], ["appear_end"] = -1, ["new_appear_end"] = 0, ["sales_list"] = sets });
			}
			return a;
		}

		/// <summary>AvatarShopBuy: the part (avatar_shop_lineupid is its partsid) is bought at the price sales_index names.</summary>
		ProtocolReply AvatarShopBuy(JsonObject r)
		{
			int partsid = Int(r, "avatar_shop_lineupid"), idx = Int(r, "sales_index");
			var l = S.Shop["avatar_shop"].AsArray().FirstOrDefault(x => (int)x["partsid"] == partsid);
			if (l == null || S.ShopUser.avatar_partsids.Contains(partsid)) return ProtocolReply.Error(ERR_GENERIC, "part not on sale");
			var sales = l["sales"].AsArray();
			if (idx < 0 || idx >= sales.Count) return ProtocolReply.Error(ERR_GENERIC, "price not found");
			var s = sales[idx];
			string pay = (string)s["pay_type"];
			if (!S.Pay(pay, (int)s["pay_typeid"], (int)s["price"])) return ProtocolReply.Error(pay == "COIN" ? ERR_NOTENOUGH_COIN : ERR_GENERIC, "not enough to pay");
			S.ShopUser.avatar_partsids.Add(partsid);
			Note("avatar part " + partsid + " bought for " + pay + " " + (int)s["price"] + " (parts " + string.Join(",", S.ShopUser.avatar_partsids) + ")");
			var items = new JsonArray();
			if (pay == "ITEM") items.Add(S.ItemJson(S.User.items.First(x => x.itemid == (int)s["pay_typeid"])));
			// A buy that completes a series (avatar_series) sends its reward to the present box: the buy's result rewards.
			var rewards = new JsonArray();
			foreach (var set in S.Shop["avatar_series"].AsArray().Where(x => x["partsids"].AsArray().Any(p => (int)p == partsid) && x["partsids"].AsArray().All(p => S.ShopUser.avatar_partsids.Contains((int)p))))
			{
				var rw = GameState.RewardOf(set["reward"]);
				S.User.presents.Add(new Present { presentid = S.User.presents.Select(p => p.presentid).DefaultIfEmpty(0).Max() + 1, comment = (string)set["name"], reward = rw, add_time = GameState.Now });
				rewards.Add(S.ResultRewardJson(rw, new long[0], false));
				Note("avatar series " + (int)set["series_id"] + " complete: " + rw.type + " " + rw.reward_typeid + " x" + rw.num + " to the present box");
			}
			return ProtocolReply.Ok(new JsonObject { ["user"] = S.UserJson(), ["items"] = items, ["result_rewards"] = rewards });
		}

		/// <summary>CostumeSet: an owned costume is set on the arthur.</summary>
		ProtocolReply CostumeSet(JsonObject r)
		{
			int arthur = Int(r, "arthur_type"), id = Int(r, "costumeid");
			if (id != 0 && !S.ShopUser.costumeids.Contains(id)) return ProtocolReply.Error(ERR_GENERIC, "costume not owned");
			S.ShopUser.costumes.RemoveAll(x => x.arthur_type == arthur);
			S.ShopUser.costumes.Add(new CostumeSetting { arthur_type = arthur, costumeid = id });
			Note("costume of arthur " + arthur + ": " + id);
			return ProtocolReply.Ok(new JsonObject { ["arthur_type"] = arthur, ["costumeid"] = id });
		}

		// ---- stamps ----
		/// <summary>StampDeckSet: the deck's slots (-1 empty) hold owned stamps only.</summary>
		ProtocolReply StampDeckSet(JsonObject r)
		{
			var ids = Longs(Obj(r, "deck"), "stampids").Select(x => (int)x).ToList();
			if (ids.Count != S.ShopUser.stamp_deck.Count || ids.Any(x => x > 0 && !S.ShopUser.stampids.Contains(x))) return ProtocolReply.Error(ERR_GENERIC, "stamp not owned");
			S.ShopUser.stamp_deck = ids;
			Note("stamp deck: " + string.Join(",", ids));
			return ProtocolReply.Ok(null);
		}
	}
}
