// Stand-in for the game server's protocol methods (ProtoGen.PROTO_METHOD_NAME): each answers from GameState and changes it as the request asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class ProtocolReply
	{
		public int ResCode;
		public string ResStr;
		public JsonNode Body;

		public static ProtocolReply Ok(JsonNode body) { return new ProtocolReply { Body = body ?? new JsonObject() }; }
		public static ProtocolReply Error(int code, string str) { return new ProtocolReply { ResCode = code, ResStr = str }; }
	}

	public partial class ProtocolHandlers
	{
		// SV_ERR values the replies use (001_ui/src/SV_ERR.cs).
		const int ERR_GENERIC = -1;
		const int ERR_PRESENT_INVALID = -500;
		const int ERR_NAME_TOOSHORT = -1010;
		const int ERR_NAME_TOOLONG = -1011;
		const int ERR_NOTENOUGH_GOLD = -1030;
		const int ERR_NOTENOUGH_AP = -1040;
		const int ERR_NOTENOUGH_COIN = -1060;
		const int ERR_CARD_SIZE_OVER = -2900;
		const int ERR_DECK_NAME_TOOLONG = -2950;
		const int ERR_PURCHASE_INVALID_PAYMENTID = -4002;

		readonly GameState S;
		/// <summary>The server's address, that the pages the data names (an area's info_url) are under.</summary>
		public string BaseUrl = "";
		readonly Dictionary<string, Func<JsonObject, ProtocolReply>> m_methods;
		readonly BattleStandIn m_battle;

		public ProtocolHandlers(GameState state)
		{
			S = state;
			m_battle = new BattleStandIn(state);
			m_methods = new Dictionary<string, Func<JsonObject, ProtocolReply>>
			{
				["Connect"] = Connect,
				["Ping"] = r => ProtocolReply.Ok(new JsonObject { ["stamp"] = Int(r, "stamp") }),
				["HomeShow"] = HomeShow,
				["UserSetName"] = r => { string name = Str(r, "name"); if (NameTooShort(name)) return ProtocolReply.Error(ERR_NAME_TOOSHORT, "name too short"); if (NameTooLong(name)) return ProtocolReply.Error(ERR_NAME_TOOLONG, "name too long"); S.User.name = name; return ProtocolReply.Ok(null); },
				["UserSetComment"] = r => { S.User.comment = Str(r, "comment"); return ProtocolReply.Ok(null); },
				["NaviSelect"] = r => { S.User.navi_type = Int(r, "navi_type"); Note("navi_type " + S.User.navi_type); return ProtocolReply.Ok(null); },
				["SetTutorialFlag"] = r => { S.User.tutorial_flag = Long(r, "flag"); return ProtocolReply.Ok(null); },
				["TutorialProgress"] = r => ProtocolReply.Ok(null),
				["UpdGameOption"] = r => { S.User.game_option = Int(Obj(r, "game_option"), "enable_flag"); Note("game_option " + S.User.game_option); return ProtocolReply.Ok(null); },
				["UpdPushOption"] = r => { S.User.push_option = Int(Obj(r, "option"), "enable_flag"); Note("push_option " + S.User.push_option); return ProtocolReply.Ok(null); },
				["UserCreate"] = UserCreate,
				["CardShow"] = CardShow,
				["CardShow2"] = CardShow2,
				["CardSell"] = CardSell,
				["CardFusion2"] = CardFusion2,
				["CardEvolution"] = CardEvolution,
				["CardLock"] = r => CardLock(r, 1),
				["CardUnlock"] = r => CardLock(r, 0),
				["CardDeckSet"] = CardDeckSet,
				["CardDeckNameSet"] = CardDeckNameSet,
				["CardCollectionShow"] = CardCollectionShow,
				["CardCategoryGet"] = r => ProtocolReply.Ok(new JsonObject { ["categories"] = S.CardMaster.categories.DeepClone(), ["groups"] = S.CardMaster.groups.DeepClone() }),
				["SphrShow"] = r => ProtocolReply.Ok(new JsonObject { ["sphrs"] = SphrsJson() }),
				["SphrSell"] = SphrSell,
				["SphrLock"] = r => SphrLock(r, 1),
				["SphrUnlock"] = r => SphrLock(r, 0),
				["ItemShow"] = ItemShow,
				["ItemUse"] = ItemUse,
				["ItemShopShow"] = r => ProtocolReply.Ok(new JsonObject { ["tabs"] = ShopTabsJson(), ["user"] = S.UserJson(), ["bonus"] = S.PurchaseBonusJson() }),
				["ItemShopBuy"] = ItemShopBuy,
				["GachaShow"] = GachaShow,
				["GachaLineupShow2"] = GachaLineupShow2,
				["GachaPlay2"] = GachaPlay2,
				["PresentBoxShow"] = PresentBoxShow,
				["PresentBoxRecv"] = PresentBoxRecv,
				["PresentBoxMultiRecv2"] = PresentBoxMultiRecv2,
				["StoryMainShow"] = StoryMainShow,
				["StoryMainStart"] = StoryMainStart,
				["StoryMainEnd"] = StoryMainEnd,
				["StoryStart"] = StoryStart,
				["CoinUse"] = CoinUse,
				["PurchaseCheck"] = r => ProtocolReply.Ok(PurchaseInfo(null)),
				["GooglePlayPurchaseProductShow"] = r => ProtocolReply.Ok(PurchaseInfo(ProductsJson())),
				["GalbeliaPurchaseProductShow"] = r => ProtocolReply.Ok(PurchaseInfo(new JsonArray())),
				["GooglePlayPurchaseProductComplete"] = Unpaid,
				["GooglePlayPurchaseProductRestore"] = Unpaid,
				["GalbeliaPurchaseProductComplete"] = Unpaid,
				["PurchaseLimitSetBirthDate"] = PurchaseLimitSetBirthDate,
				["LibbattleParam"] = m_battle.Param,
				["LibbattleTeamBattle"] = m_battle.Command,
				["LibbattlePvp"] = m_battle.Command,
			};
			AddAccount(); AddHome(); AddStory(); AddTeam(); AddCards(); AddShop();
		}

		// Each area's methods are added by its own file (ProtocolHandlers.<Area>.cs).
		partial void AddAccount();
		partial void AddHome();
		partial void AddStory();
		partial void AddTeam();
		partial void AddCards();
		partial void AddShop();

		public ProtocolReply Handle(string method, JsonObject req)
		{
			Func<JsonObject, ProtocolReply> f;
			if (!m_methods.TryGetValue(method, out f))
				return ProtocolReply.Error(ERR_GENERIC, "method not served by the stand-in: " + method);
			S.Heal();
			return f(req);
		}

		// ---- request readers ----
		static int Int(JsonObject r, string k) { var n = r[k]; return n == null ? 0 : (int)Num(n); }
		static long Long(JsonObject r, string k) { var n = r[k]; return n == null ? 0 : (long)Num(n); }
		static double Num(JsonNode n)
		{
			var v = n.AsValue();
			double d;
			if (v.TryGetValue(out d)) return d;
			bool b;
			if (v.TryGetValue(out b)) return b ? 1 : 0;
			string s;
			return v.TryGetValue(out s) && double.TryParse(s, out d) ? d : 0;
		}
		static JsonObject Obj(JsonObject r, string k) { return r[k] as JsonObject ?? new JsonObject(); }
		static string Str(JsonObject r, string k) { var n = r[k]; return n == null ? "" : n.ToString(); }
		static List<long> Longs(JsonObject r, string k)
		{
			var a = r[k] as JsonArray;
			return a == null ? new List<long>() : a.Where(x => x != null).Select(x => (long)Num(x)).ToList();
		}

		// ---- title / home ----
		ProtocolReply Connect(JsonObject r)
		{
			return ProtocolReply.Ok(new JsonObject
			{
				["is_user"] = string.IsNullOrEmpty(S.User.name) ? 0 : 1,
				["push_option"] = new JsonObject { ["enable_flag"] = S.User.push_option },
				["game_option"] = new JsonObject { ["enable_flag"] = S.User.game_option },
				["revision"] = new JsonArray(),
				["navi_unlock_flag"] = S.User.navi_unlock_flag,
				["cl_behavior_flag"] = 0,
				["tutorial_flag"] = S.User.tutorial_flag,
				["is_multidevice_share"] = 0,
				["bonus"] = S.PurchaseBonusJson(),
			});
		}

		/// <summary>A name longer than the game's USER_NAME_MAX_LEN (Const.cs:96), that UserCreate and UserSetName refuse.</summary>
		static bool NameTooLong(string name) { return name.Length > 20; }

		/// <summary>A name shorter than the game's USER_NAME_MIN_LEN (Const.cs:92, 2 letters), that UserCreate and UserSetName refuse.</summary>
		static bool NameTooShort(string name) { return name.Length < 2; }

		/// <summary>A user is made once: the name and the Arthur type are set.</summary>
		ProtocolReply UserCreate(JsonObject r)
		{
			if (!string.IsNullOrEmpty(S.User.name)) return ProtocolReply.Error(ERR_GENERIC, "user already created");
			string name = Str(r, "name");
			if (string.IsNullOrEmpty(name)) return ProtocolReply.Error(ERR_NAME_TOOSHORT, "name missing");
			if (NameTooShort(name)) return ProtocolReply.Error(ERR_NAME_TOOSHORT, "name too short");
			if (NameTooLong(name)) return ProtocolReply.Error(ERR_NAME_TOOLONG, "name too long");
			S.User.name = name;
			S.User.active_arthur_type = Int(r, "arthur_type");
			Note("user " + S.User.userid + " created: name " + name + ", active_arthur_type " + S.User.active_arthur_type);
			return ProtocolReply.Ok(new JsonObject { ["user"] = S.UserJson(), ["push_option"] = new JsonObject { ["enable_flag"] = S.User.push_option } });
		}

		ProtocolReply HomeShow(JsonObject r)
		{
			var o = new JsonObject
			{
				["server_time"] = GameState.Now, ["background"] = 0,
				["purchase_bonus_end_time"] = 0, ["purchase_present_end_time"] = 0, ["appear_towerid"] = (int)S.TeamMaster["tower"]["towerid"], ["challenge"] = 0,
			};
			HomeShowParts(o);
			return ProtocolReply.Ok(o);
		}

		// ---- cards ----
		JsonArray CardsJson() { var a = new JsonArray(); foreach (var c in S.User.cards) a.Add(S.CardJson(c)); return a; }
		JsonArray SphrsJson() { var a = new JsonArray(); foreach (var s in S.User.sphrs) a.Add(S.SphrJson(s)); return a; }

		ProtocolReply CardShow(JsonObject r)
		{
			return ProtocolReply.Ok(new JsonObject
			{
				["cards"] = CardsJson(), ["stack_cards"] = new JsonArray(), ["decks"] = S.DecksJson(),
				["avatars"] = CardShowAvatars("costumeid", "avatar_partsids"),
				["support_slots"] = S.SupportSlotsJson(false), ["card_collection_num"] = S.User.collected_cardids.Count,
			});
		}

		/// <summary>One avatar per arthur type (ARTHUR_TYPE 1..4, read as avatars[arthur_type - 1]): its costume and its first avatar deck's parts.</summary>
		JsonArray CardShowAvatars(string costumeKey, string partsKey)
		{
			var u = S.ShopUser;
			var a = new JsonArray();
			for (int t = 1; t <= 4; t++)
			{
				var c = u.costumes.FirstOrDefault(x => x.arthur_type == t);
				var d = u.avatar_decks.FirstOrDefault(x => x.arthur_type == t);
				a.Add(new JsonObject { [costumeKey] = c != null ? c.costumeid : 0, [partsKey] = d != null ? IntArray(d.avatar_partsids) : new JsonArray() });
			}
			return a;
		}

		/// <summary>CardShow2 reads the same lists under numbered keys.</summary>
		ProtocolReply CardShow2(JsonObject r)
		{
			var cards = new JsonArray();
			foreach (var c in S.User.cards) cards.Add(S.CardJsonNumbered(c));
			var decks = new JsonArray();
			string[] dk = { "arthur_type", "idx", "job_type", "leader_card_idx", "card_uniqid", "support_card_uniqid", "sphr_uniqid", "buddy_uniqid", "name", "is_active", "is_rental", "deck_rank" };
			foreach (var d in S.User.decks)
			{
				var named = S.DeckJson(d);
				var o = new JsonObject();
				for (int i = 0; i < dk.Length; i++) o[i.ToString()] = named[dk[i]].DeepClone();
				decks.Add(o);
			}
			return ProtocolReply.Ok(new JsonObject
			{
				["0"] = cards, ["1"] = new JsonArray(), ["2"] = decks, ["3"] = CardShowAvatars("0", "1"), ["4"] = S.SupportSlotsJson(true),
				["5"] = S.User.collected_cardids.Count,
			});
		}

		/// <summary>Every card of the master in pages of 10 (Const.CARD_COLLECTION_MAX_PER_PAGE, the last's empty slots null, as CardCl skips them);
		/// state_bit has the ON bit for cards the user has owned.</summary>
		ProtocolReply CardCollectionShow(JsonObject r)
		{
			var pages = new JsonArray();
			var ids = S.CardMaster.cards.Select(m => m.cardid).ToList();
			for (int p = 0; p == 0 || p < ids.Count; p += 10)
			{
				var cards = new JsonArray();
				for (int i = p; i < p + 10; i++)
				{
					int id = i < ids.Count ? ids[i] : 0;
					cards.Add(id == 0 ? null : new JsonObject { ["cardid"] = id, ["state_bit"] = S.User.collected_cardids.Contains(id) ? 1 << S.CardMaster.collection_on_bit : 0 });
				}
				pages.Add(new JsonObject { ["cards"] = cards });
			}
			return ProtocolReply.Ok(new JsonObject
			{
				["pages"] = pages,
				["find_card_num"] = S.CardMaster.cards.Count(m => S.User.collected_cardids.Contains(m.cardid)), ["find_card_max"] = S.CardMaster.cards.Count,
			});
		}

		ProtocolReply CardSell(JsonObject r)
		{
			var ids = Longs(r, "uniqids");
			var sold = S.User.cards.Where(c => ids.Contains(c.uniqid)).ToList();
			if (sold.Count != ids.Count) return ProtocolReply.Error(ERR_GENERIC, "card not found");
			if (sold.Any(c => c.is_lock != 0)) return ProtocolReply.Error(ERR_GENERIC, "card locked");
			int gold = sold.Sum(S.CardPrice);
			S.RemoveCards(ids);
			S.User.gold += gold;
			Note("cards sold: " + string.Join(",", ids) + " (+" + gold + " gold, gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject { ["card_num"] = S.User.cards.Count, ["get_gold"] = gold, ["gold"] = S.User.gold, ["decks"] = S.DecksJson() });
		}

		ProtocolReply CardFusion2(JsonObject r)
		{
			long baseId = Long(r, "base_uniqid");
			var adds = Longs(r, "add_uniqids");
			var fromWarehouse = Longs(r, "add_container_uniqids");
			var card = S.User.cards.FirstOrDefault(c => c.uniqid == baseId);
			var mats = S.User.cards.Where(c => adds.Contains(c.uniqid) && c.uniqid != baseId).Concat(S.Box.container.Where(c => fromWarehouse.Contains(c.uniqid))).ToList();
			if (card == null || mats.Count == 0 || mats.Count != adds.Count + fromWarehouse.Count) return ProtocolReply.Error(ERR_GENERIC, "fusion cards not found");
			if (mats.Any(c => c.is_lock != 0)) return ProtocolReply.Error(ERR_GENERIC, "material locked");
			int cost = S.CardMaster.fusion_gold_per_material * mats.Count;
			if (S.User.gold < cost) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			var old = S.CardJson(card);
			int oldLv = card.lv, oldExp = card.exp;
			int lvMax = S.CardOf(card.cardid).lv_max;
			card.exp = Math.Min(card.exp + mats.Sum(m => S.CardOf(m.cardid).fusion_exp * m.lv), S.LvExp(lvMax));
			card.lv = S.LvFromExp(card.exp, lvMax);
			S.User.gold -= cost;
			S.RemoveCards(adds);
			S.Box.container.RemoveAll(mats.Contains);
			Note("card " + card.uniqid + " fused: lv " + oldLv + " -> " + card.lv + ", exp " + oldExp + " -> " + card.exp + "; materials " + string.Join(",", mats.Select(x => x.uniqid)) + " gone (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["result_card"] = new JsonObject
				{
					["card"] = S.CardJson(card), ["old_card"] = old, ["success_type"] = 0,
					["exp_up"] = new JsonArray(new JsonObject { ["old_exp"] = oldExp, ["new_exp"] = card.exp, ["old_lv"] = oldLv, ["new_lv"] = card.lv, ["is_lv_max"] = card.lv >= lvMax ? 1 : 0 }),
					["fame_up"] = new JsonArray(), ["rewards"] = new JsonArray(),
				},
				["gold"] = S.User.gold, ["card_num"] = S.User.cards.Count, ["decks"] = S.DecksJson(),
				["back_uniqids"] = new JsonArray(), ["back_container_uniqids"] = new JsonArray(), ["back_stack_cards"] = new JsonArray(),
			});
		}

		/// <summary>A card at its top level turns into the card its master names (evolve_to); the materials go.</summary>
		ProtocolReply CardEvolution(JsonObject r)
		{
			long baseId = Long(r, "base_uniqid");
			int to = Int(r, "to_cardid");
			var adds = Longs(r, "add_uniqids");
			var card = S.User.cards.FirstOrDefault(c => c.uniqid == baseId);
			if (card == null) return ProtocolReply.Error(ERR_GENERIC, "card not found");
			var m = S.CardOf(card.cardid);
			if (m.evolve_to == 0 || m.evolve_to != to) return ProtocolReply.Error(ERR_GENERIC, "card cannot evolve to that card");
			if (card.lv < m.lv_max) return ProtocolReply.Error(ERR_GENERIC, "card not at its top level");
			if (adds.Contains(baseId) || adds.Any(id => !S.User.cards.Any(c => c.uniqid == id && c.is_lock == 0))) return ProtocolReply.Error(ERR_GENERIC, "material not found or locked");
			if (S.User.gold < m.evolve_gold) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			S.User.gold -= m.evolve_gold;
			S.RemoveCards(adds);
			bool isNew = !S.User.cards.Any(c => c.cardid == to);
			card.cardid = to; card.lv = 1; card.exp = 0;
			Note("card " + card.uniqid + " evolved into " + to + " (gold " + S.User.gold + ")");
			var rw = new Reward { type = "CARD", num = 1, reward_typeid = to, card_lv = 1 };
			return ProtocolReply.Ok(new JsonObject { ["base_card"] = S.CardJson(card), ["gold"] = S.User.gold, ["card_num"] = S.User.cards.Count, ["decks"] = S.DecksJson(), ["reward"] = S.ResultRewardJson(rw, new[] { card.uniqid }, isNew) });
		}

		ProtocolReply CardLock(JsonObject r, int lockFlag)
		{
			var card = S.User.cards.FirstOrDefault(c => c.uniqid == Long(r, "uniqid"));
			if (card == null) return ProtocolReply.Error(ERR_GENERIC, "card not found");
			card.is_lock = lockFlag;
			Note("card " + card.uniqid + (lockFlag != 0 ? " locked" : " unlocked"));
			return ProtocolReply.Ok(null);
		}

		ProtocolReply CardDeckSet(JsonObject r)
		{
			var decks = r["decks"] as JsonArray;
			if (decks == null) return ProtocolReply.Error(ERR_GENERIC, "decks missing");
			var owned = new HashSet<long>(S.User.cards.Select(c => c.uniqid).Concat(S.User.sphrs.Select(s => s.uniqid)));
			foreach (JsonObject d in decks.OfType<JsonObject>())
			{
				var nd = new Deck
				{
					arthur_type = Int(d, "arthur_type"), idx = Int(d, "idx"), job_type = Int(d, "job_type"), leader_card_idx = Int(d, "leader_card_idx"),
					card_uniqid = Longs(d, "card_uniqid"), support_card_uniqid = Longs(d, "support_card_uniqid"), sphr_uniqid = Longs(d, "sphr_uniqid"),
					buddy_uniqid = Longs(d, "buddy_uniqid"), name = Str(d, "name"), is_active = Int(d, "is_active"), is_rental = Int(d, "is_rental"),
					deck_rank = Int(d, "deck_rank"),
				};
				if (nd.card_uniqid.Concat(nd.support_card_uniqid).Concat(nd.sphr_uniqid).Any(id => id != 0 && !owned.Contains(id)))
					return ProtocolReply.Error(-6502, "deck holds a card the user does not own");
				S.User.decks.RemoveAll(x => x.arthur_type == nd.arthur_type && x.idx == nd.idx);
				if (nd.is_active != 0) foreach (var x in S.User.decks.Where(x => x.arthur_type == nd.arthur_type)) x.is_active = 0;
				S.User.decks.Add(nd);
			}
			foreach (JsonObject d in decks.OfType<JsonObject>())
			{
				Note("deck " + Int(d, "arthur_type") + "-" + Int(d, "idx") + " saved: " + string.Join(",", Longs(d, "card_uniqid")) + "; spheres " + string.Join(",", Longs(d, "sphr_uniqid")) + "; buddies " + string.Join(",", Longs(d, "buddy_uniqid")));
				if (Longs(d, "support_card_uniqid").Any(x => x != 0)) Note("deck " + Int(d, "arthur_type") + "-" + Int(d, "idx") + " support: " + string.Join(",", Longs(d, "support_card_uniqid")));
			}
			return ProtocolReply.Ok(new JsonObject { ["cards"] = CardsJson(), ["decks"] = S.DecksJson() });
		}

		ProtocolReply CardDeckNameSet(JsonObject r)
		{
			// A name longer than the game's DECK_NAME_MAX_LEN (Const.cs:152, 9 letters) is refused.
			if (Str(r, "deck_name").Length > 9) return ProtocolReply.Error(ERR_DECK_NAME_TOOLONG, "deck name too long");
			var d = S.User.decks.FirstOrDefault(x => x.arthur_type == Int(r, "deck_arthur_type") && x.idx == Int(r, "deck_idx"));
			// An empty deck slot (the game sends its row index as the deck's) takes its name as an empty deck.
			if (d == null)
			{
				d = new Deck { arthur_type = Int(r, "deck_arthur_type"), idx = Int(r, "deck_idx"), job_type = Int(r, "deck_arthur_type"),
					card_uniqid = new long[10].ToList(), support_card_uniqid = new long[10].ToList(), sphr_uniqid = new long[3].ToList(), buddy_uniqid = new long[5].ToList() };
				S.User.decks.Add(d);
			}
			d.name = Str(r, "deck_name");
			Note("deck " + d.arthur_type + "-" + d.idx + " named " + d.name);
			return ProtocolReply.Ok(null);
		}

		ProtocolReply SphrLock(JsonObject r, int lockFlag)
		{
			var s = S.User.sphrs.FirstOrDefault(x => x.uniqid == Long(r, "uniqid"));
			if (s == null) return ProtocolReply.Error(ERR_GENERIC, "sphere not found");
			s.is_lock = lockFlag;
			return ProtocolReply.Ok(null);
		}

		ProtocolReply SphrSell(JsonObject r)
		{
			var ids = Longs(r, "uniqids");
			var sold = S.User.sphrs.Where(s => ids.Contains(s.uniqid)).ToList();
			if (sold.Count != ids.Count || sold.Any(s => s.is_lock != 0)) return ProtocolReply.Error(ERR_GENERIC, "sphere not found or locked");
			int gold = sold.Sum(s => S.SphrPrice(s.sphrid));
			S.User.sphrs.RemoveAll(s => ids.Contains(s.uniqid));
			foreach (var d in S.User.decks) GameState.EmptySlots(d.sphr_uniqid, ids);
			S.User.gold += gold;
			return ProtocolReply.Ok(new JsonObject { ["sphr_num"] = S.User.sphrs.Count, ["get_gold"] = gold, ["gold"] = S.User.gold, ["decks"] = S.DecksJson() });
		}

		ProtocolReply ItemShow(JsonObject r)
		{
			var a = new JsonArray();
			foreach (var it in S.User.items.Where(x => x.num > 0)) a.Add(S.ItemJson(it));
			return ProtocolReply.Ok(new JsonObject { ["items"] = a, ["gachas"] = new JsonArray() });
		}

		/// <summary>Uses one item for its effect in data/items.json (AP or BP refill).</summary>
		ProtocolReply ItemUse(JsonObject r)
		{
			int itemid = Int(r, "itemid");
			var it = S.User.items.FirstOrDefault(x => x.itemid == itemid);
			var def = S.Items["items"].AsArray().FirstOrDefault(x => (int)x["itemid"] == itemid);
			if (it == null || it.num <= 0 || def == null) return ProtocolReply.Error(ERR_GENERIC, "item not owned");
			switch ((string)def["effect"])
			{
				case "AP_FULL": S.User.ap = S.User.ap_max; break;
				case "BP_FULL": S.User.bp = S.User.bp_max; break;
				default: return ProtocolReply.Error(ERR_GENERIC, "item cannot be used");
			}
			it.num--;
			Note("item " + itemid + " used: " + it.num + " left (AP " + S.User.ap + "/" + S.User.ap_max + ", BP " + S.User.bp + "/" + S.User.bp_max + ")");
			var u = S.User;
			return ProtocolReply.Ok(new JsonObject
			{
				["item"] = S.ItemJson(it), ["ap"] = u.ap, ["ap_max"] = u.ap_max, ["ap_next_sec"] = GameState.NextSec(u.ap, u.ap_max, u.ap_heal_sec, u.ap_time),
				["bp"] = u.bp, ["bp_max"] = u.bp_max, ["bp_next_sec"] = GameState.NextSec(u.bp, u.bp_max, u.bp_heal_sec, u.bp_time),
			});
		}

		JsonArray ShopTabsJson()
		{
			var tabs = new JsonArray();
			foreach (var tab in S.Items["shop"].AsArray())
			{
				var lineup = new JsonArray();
				foreach (var l in tab["lineup"].AsArray())
				{
					// The player's buys left (ShopMgr.cs:427, 1144): a stocked lineup's remaining stock at most.
					int stock = (int)l["stock_num"], left = stock > 0 ? Math.Min((int)l["buy_num_max"], Remain("item:" + l["item_shop_lineupid"], stock)) : (int)l["buy_num_max"];
					var interiors = new JsonArray();
					foreach (var i in l["interiors"].AsArray())
					{
						var own = S.User.items.FirstOrDefault(x => x.itemid == (int)i["reward_typeid"]);
						interiors.Add(new JsonObject { ["buy_type"] = S.ShopBuyCode((string)i["type"]), ["buy_typeid"] = (int)i["reward_typeid"], ["num"] = (int)i["num"], ["own_num"] = own != null ? own.num : 0 });
					}
					lineup.Add(new JsonObject
					{
						["item_shop_lineupid"] = (int)l["item_shop_lineupid"], ["pictid"] = (int)l["pictid"], ["lineup_name"] = (string)l["lineup_name"],
						["pay_type"] = S.PayCode((string)l["pay_type"]), ["pay_typeid"] = (int)l["pay_typeid"], ["price"] = (int)l["price"],
						["stock_num"] = (int)l["stock_num"], ["stock_remain_num"] = Remain("item:" + l["item_shop_lineupid"], (int)l["stock_num"]), ["stock_type"] = (int)l["stock_num"] > 0 ? 1 : 0, ["appear_end"] = -1,
						["note"] = (string)l["note"], ["buy_num_max"] = left, ["interiors"] = interiors,
					});
				}
				tabs.Add(new JsonObject { ["tab_type"] = (int)tab["tab_type"], ["lineup"] = lineup });
			}
			return tabs;
		}

		/// <summary>Buys a shop lineup with gold or (already owned) coins; the items go straight to the user.</summary>
		ProtocolReply ItemShopBuy(JsonObject r)
		{
			int id = Int(r, "item_shop_lineupid"), n = Math.Max(1, Int(r, "buy_num"));
			var l = S.Items["shop"].AsArray().SelectMany(t => t["lineup"].AsArray()).FirstOrDefault(x => (int)x["item_shop_lineupid"] == id);
			if (l == null || n > (int)l["buy_num_max"]) return ProtocolReply.Error(ERR_GENERIC, "lineup not found");
			// A lineup with stock (stock_num, 0 none kept) sells while it lasts (ITEM_SHOP_LINEUP_BUY_LIMIT_OVER_FOR_TERM).
			if ((int)l["stock_num"] > 0 && Remain("item:" + id, (int)l["stock_num"]) < n) return ProtocolReply.Error(-3602, "sold out");
			string pay = (string)l["pay_type"];
			if (!S.Pay(pay, (int)l["pay_typeid"], (int)l["price"] * n)) return ProtocolReply.Error(pay == "COIN" ? ERR_NOTENOUGH_COIN : ERR_GENERIC, "not enough to pay");
			var items = new List<Item>();
			if ((int)l["stock_num"] > 0) S.ShopUser.bought["item:" + id] = S.ShopUser.bought.GetValueOrDefault("item:" + id) + n;
			foreach (var i in l["interiors"].AsArray())
				S.Give(new Reward { type = (string)i["type"], num = (int)i["num"] * n, reward_typeid = (int)i["reward_typeid"] }, new List<Card>(), new List<Sphr>(), items);
			var itemsJson = new JsonArray();
			foreach (var it in items.Distinct()) itemsJson.Add(S.ItemJson(it));
			Note("shop: bought " + (string)l["lineup_name"] + " x" + n + " (" + string.Join(", ", items.Distinct().Select(it => "item " + it.itemid + ": " + it.num)) + "; gold " + S.User.gold + ", coins " + (S.User.coin + S.User.coin_free) + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["items"] = itemsJson, ["new_stampids"] = new JsonArray(), ["pay_item"] = new JsonArray(), ["is_item_in_present_box"] = 0,
				["user"] = S.UserJson(), ["tabs"] = ShopTabsJson(),
			});
		}

		// ---- gacha ----
		ProtocolReply GachaShow(JsonObject r)
		{
			var cats = new JsonArray();
			foreach (var c in S.Gacha.categories) cats.Add(new JsonObject { ["category_num"] = c.category_num, ["pictid"] = c.pictid });
			return ProtocolReply.Ok(new JsonObject
			{
				["gacha_category_list"] = cats, ["gacha_list"] = S.GachaListJson(), ["is_valid_lineup_cache"] = 0, ["user"] = S.UserJson(),
				["bonus"] = S.PurchaseBonusJson(),
			});
		}

		ProtocolReply GachaLineupShow2(JsonObject r)
		{
			var ids = Longs(r, "gachaids");
			var a = new JsonArray();
			foreach (var g in S.Gacha.gachas.Where(x => ids.Count == 0 || ids.Contains(x.gachaid)))
			{
				var list = new JsonArray();
				foreach (var cardid in g.lineup)
					list.Add(new JsonObject { ["prize"] = S.RewardJson(new Reward { type = "CARD", num = 1, reward_typeid = cardid, card_lv = 1 }), ["is_new"] = S.User.cards.Any(c => c.cardid == cardid) ? 0 : 1 });
				a.Add(new JsonObject { ["gachaid"] = g.gachaid, ["gacha_lineup_list"] = list });
			}
			return ProtocolReply.Ok(new JsonObject { ["gachas"] = a });
		}

		ProtocolReply GachaPlay2(JsonObject r)
		{
			var g = S.Gacha.gachas.FirstOrDefault(x => x.gachaid == Int(r, "gachaid"));
			if (g == null) return ProtocolReply.Error(-3100, "gacha not open");
			if (S.User.cards.Count + g.card_num > S.User.card_max) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "card box full");
			// price is per play: a gacha's draws are a fixed set (card_num_max is card_num: GachaCalculator.PossibleExecutionNum gives one play).
			if (!S.Pay(g.pay_type, 0, g.price)) return ProtocolReply.Error(g.pay_type == "COIN" ? ERR_NOTENOUGH_COIN : ERR_GENERIC, "not enough to pay");
			var newCards = new List<Card>();
			var rewards = new JsonArray();
			// a lineup-pick gacha draws from the cards picked (kept for its "last time"), each of its lineup
			var lineup = g.lineup;
			if (g.user_select_max > 0)
			{
				lineup = (r["select_lineup_list"] as JsonArray ?? new JsonArray()).Select(x => (int)x["reward_typeid"]).Where(g.lineup.Contains).ToList();
				if (lineup.Count != g.user_select_max) return ProtocolReply.Error(ERR_GENERIC, "pick the lineup first");
				S.User.gacha_selected[g.gachaid] = lineup;
			}
			for (int i = 0; i < g.card_num; i++)
			{
				int cardid = lineup[S.Pick(lineup.Count)];
				bool isNew = !S.User.cards.Any(c => c.cardid == cardid);
				var c = S.AddCard(cardid, 1);
				newCards.Add(c);
				rewards.Add(S.ResultRewardJson(new Reward { type = "CARD", num = 1, reward_typeid = cardid, card_lv = 1 }, new[] { c.uniqid }, isNew));
			}
			// the fixed gifts come with the draw
			var giftItems = new List<Item>();
			var giftDirect = new JsonArray();
			foreach (var gift in g.gifts) { S.Give(gift, newCards, new List<Sphr>(), giftItems); giftDirect.Add(S.RewardJson(gift)); }
			var cards = new JsonArray();
			foreach (var c in newCards) cards.Add(S.CardJson(c));
			var items = new JsonArray();
			foreach (var it in giftItems) items.Add(S.ItemJson(it));
			return ProtocolReply.Ok(new JsonObject
			{
				["cards"] = cards, ["stack_cards"] = new JsonArray(), ["sphrs"] = new JsonArray(), ["new_items"] = items, ["buddys"] = new JsonArray(),
				["user"] = S.UserJson(), ["item"] = S.ItemJson(new Item()), ["gacha_list"] = S.GachaListJson(),
				["gift_direct"] = giftDirect, ["gift_present"] = new JsonArray(), ["rewards"] = rewards, ["reward_adds"] = new JsonArray(rewards.Select(x => (JsonNode)0).ToArray()), // 0: GACHA_RESULT_ADD_TYPE.DIRECT
				["cutin"] = new JsonArray(), ["auto_fusion_result"] = new JsonArray(), ["auto_loveup_result"] = new JsonArray(),
			});
		}

		// ---- present box ----
		ProtocolReply PresentBoxShow(JsonObject r)
		{
			var p = new JsonArray();
			foreach (var x in S.User.presents) p.Add(S.PresentJson(x));
			var h = new JsonArray();
			foreach (var x in S.User.present_history) h.Add(S.PresentJson(x));
			return ProtocolReply.Ok(new JsonObject { ["presents"] = p, ["histories"] = h });
		}

		ProtocolReply PresentBoxRecv(JsonObject r)
		{
			var p = S.User.presents.FirstOrDefault(x => x.presentid == Long(r, "presentid"));
			if (p == null) return ProtocolReply.Error(ERR_PRESENT_INVALID, "present not found");
			return ReceivePresents(new List<Present> { p }, new List<Present>());
		}

		ProtocolReply PresentBoxMultiRecv2(JsonObject r)
		{
			bool coin = Int(r, "is_coin_recv") != 0;
			var types = Longs(r, "receive_types");
			var take = new List<Present>();
			var skip = new List<Present>();
			// receive_types (PRESENT_BOX_RECV_TYPE): CARD 0, ITEM_TODAY 1 (items limited to the day), OTHER 2; none sent is all.
			foreach (var p in S.User.presents.Where(p => types.Count == 0 || types.Contains(p.reward.type == "CARD" ? 0 : S.IsDayItem(p.reward) ? 1 : 2)))
			{
				if (!coin && p.reward.type == "COIN") skip.Add(p);
				else take.Add(p);
			}
			return ReceivePresents(take, skip);
		}

		ProtocolReply ReceivePresents(List<Present> take, List<Present> failed)
		{
			var newCards = new List<Card>(); var newSphrs = new List<Sphr>(); var newItems = new List<Item>();
			var results = new JsonArray();
			var got = new List<long>();
			foreach (var p in take)
			{
				if (p.reward.type == "CARD" && S.User.cards.Count + Math.Max(1, p.reward.num) > S.User.card_max) { failed.Add(p); continue; }
				int before = newCards.Count;
				int sBefore = newSphrs.Count;
				S.Give(p.reward, newCards, newSphrs, newItems);
				var ids = newCards.Skip(before).Select(c => c.uniqid).Concat(newSphrs.Skip(sBefore).Select(s => s.uniqid));
				results.Add(S.ResultRewardJson(p.reward, ids, false));
				S.User.presents.Remove(p);
				S.User.present_history.Add(p);
				got.Add(p.presentid);
			}
			var given = newCards.ToList();
			var fused = AutoFuse(newCards);
			var gone = given.Except(newCards).Select(c => c.uniqid).ToList();
			foreach (JsonObject res in results) res["auto_fusion_used"] = res["uniqid"].AsArray().Count(id => gone.Contains((long)id));
			Note("presents received: " + string.Join(",", got) + "; left in the box: " + S.User.presents.Count + " (gold " + S.User.gold + ")");
			var cards = new JsonArray(); foreach (var c in newCards) cards.Add(S.CardJson(c));
			var sphrs = new JsonArray(); foreach (var s in newSphrs) sphrs.Add(S.SphrJson(s));
			var items = new JsonArray(); foreach (var it in newItems.Distinct()) items.Add(S.ItemJson(it));
			return ProtocolReply.Ok(new JsonObject
			{
				["user"] = S.UserJson(), ["result_rewards"] = results, ["new_cards"] = cards, ["new_stack_cards"] = new JsonArray(),
				["new_items"] = items, ["new_sphrs"] = sphrs, ["new_buddys"] = new JsonArray(), ["new_stampids"] = new JsonArray(),
				["presentid"] = GameState.LongArray(got), ["failed_presentid"] = GameState.LongArray(failed.Select(p => p.presentid)),
				["auto_fusion_result"] = fused, ["auto_loveup_result"] = new JsonArray(),
			});
		}

		// ---- story ----
		IEnumerable<JsonObject> AllStories()
		{
			foreach (var part in S.Stories["parts"].AsArray())
				foreach (var sec in part["sections"].AsArray())
					foreach (var st in sec["stories"].AsArray())
						yield return st.AsObject();
		}

		/// <summary>0 locked, 1 open, 2 cleared. A story opens when the one before it is cleared, or one with unlock_lv at that user level.</summary>
		int StoryState(int id)
		{
			if (S.User.cleared_story_mainids.Contains(id)) return 2;
			JsonObject prev = null;
			foreach (var st in AllStories())
			{
				if ((int)st["story_mainid"] == id && st["unlock_lv"] != null) return S.User.lv >= (int)st["unlock_lv"] ? 1 : 0;
				if ((int)st["story_mainid"] == id) return prev == null || S.User.cleared_story_mainids.Contains((int)prev["story_mainid"]) ? 1 : 0;
				prev = st;
			}
			return 0;
		}

		/// <summary>state_flag bits as StoryMainInfoEx reads them (bit index = STORY_STATE): NEW 0, CLEAR 1, LOCK 2, BATTLE 3.</summary>
		int StoryFlag(int id, JsonObject st)
		{
			int state = StoryState(id);
			int flag = state == 2 ? 1 << 1 : state == 1 ? 1 << 0 : 1 << 2;
			if ((bool?)st["battle"] ?? false) flag |= 1 << 3;
			return flag;
		}

		ProtocolReply StoryMainShow(JsonObject r)
		{
			var parts = new JsonArray();
			foreach (var part in S.Stories["parts"].AsArray())
			{
				var secs = new JsonArray();
				foreach (var sec in part["sections"].AsArray())
				{
					var sts = new JsonArray();
					foreach (var st in sec["stories"].AsArray())
					{
						int id = (int)st["story_mainid"];
						// a story locked until the one before is cleared is not listed (StMainSl takes the last story listed as the newest
						// one to play); one locked by level (unlock_lv) is, locked, with its unlock_text
						if (StoryState(id) == 0 && st["unlock_lv"] == null) continue;
						sts.Add(new JsonObject { ["story_mainid"] = id, ["state_flag"] = StoryFlag(id, st.AsObject()), ["title"] = (string)st["title"], ["unlock_text"] = (string)st["unlock_text"], ["reward_type_flag"] = 0 });
					}
					secs.Add(new JsonObject { ["story_main_sectionid"] = (int)sec["story_main_sectionid"], ["section_title"] = (string)sec["section_title"], ["stories"] = sts });
				}
				parts.Add(new JsonObject { ["story_main_partid"] = (int)part["story_main_partid"], ["name"] = (string)part["name"], ["sections"] = secs });
			}
			return ProtocolReply.Ok(new JsonObject { ["parts"] = parts });
		}

		ProtocolReply StoryMainStart(JsonObject r)
		{
			int id = Int(r, "story_mainid");
			var st = AllStories().FirstOrDefault(x => (int)x["story_mainid"] == id);
			if (st == null || StoryState(id) == 0) return ProtocolReply.Error(ERR_GENERIC, "story not open");
			if (S.User.cards.Count >= S.User.card_max) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "card box full");
			var err = SpendAp((int?)st["ap"] ?? 0);
			if (err != null) return err;
			S.User.playing_story_mainid = id;
			return ProtocolReply.Ok(StoryBattleStartJson());
		}

		/// <summary>StoryStart: the story's battle begins (the battle stand-in starts over).</summary>
		ProtocolReply StoryStart(JsonObject r)
		{
			if (S.User.playing_story_mainid == 0) return ProtocolReply.Error(ERR_GENERIC, "no story playing");
			m_battle.Begin();
			return ProtocolReply.Ok(new JsonObject { ["story_battleid"] = Int(r, "story_battleid") });
		}

		/// <summary>StoryMainEnd (is_clear): a first clear gives the story's rewards and opens the next story (unlock_notice: the stories it opens, none open before).</summary>
		ProtocolReply StoryMainEnd(JsonObject r)
		{
			int id = S.User.playing_story_mainid;
			var st = AllStories().FirstOrDefault(x => (int)x["story_mainid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "no story playing");
			S.User.playing_story_mainid = 0;
			JsonArray rewards = null;
			var unlocked = new JsonArray();
			if (Int(r, "is_clear") != 0 && !S.User.cleared_story_mainids.Contains(id))
			{
				var wasOpen = AllStories().Select(x => (int)x["story_mainid"]).Where(x => StoryState(x) != 0).ToList();
				S.User.cleared_story_mainids.Add(id);
				rewards = ClearRewards(st);
				foreach (var next in AllStories().Where(x => !wasOpen.Contains((int)x["story_mainid"]) && StoryState((int)x["story_mainid"]) == 1))
					unlocked.Add(new JsonObject { ["story_mainid"] = (int)next["story_mainid"], ["title"] = (string)next["title"] });
			}
			return ProtocolReply.Ok(StoryEndJson(rewards ?? new JsonArray(), unlocked));
		}

		// ---- coins and purchases ----
		/// <summary>Spends coins on one of the uses listed in data/coin_use.json (AP/BP refill, box extensions).</summary>
		ProtocolReply CoinUse(JsonObject r)
		{
			int type = Int(r, "type");
			var use = S.CoinUses["types"].AsArray().FirstOrDefault(x => (int)x["type"] == type);
			if (use == null) return ProtocolReply.Error(ERR_GENERIC, "unknown coin use");
			int price = (int)use["price"], amount = (int)use["amount"];
			if (S.User.coin + S.User.coin_free < price) return ProtocolReply.Error(ERR_NOTENOUGH_COIN, "not enough coins");
			string effect = (string)use["effect"];
			int added = effect == "CARD_MAX" ? S.User.card_max_extend : effect == "FRIEND_MAX" ? S.User.friend_max_extend : effect == "CARD_CONTAINER_MAX" ? S.User.card_container_max_extend : 0;
			if (use["limit"] != null && added + amount > (int)use["limit"]) return ProtocolReply.Error(ERR_GENERIC, "extension limit reached");
			int free = Math.Min(S.User.coin_free, price);
			S.User.coin_free -= free; S.User.coin -= price - free;
			switch (effect)
			{
				case "AP_FULL": S.User.ap = S.User.ap_max; break;
				case "BP_FULL": S.User.bp = S.User.bp_max; break;
				case "CARD_MAX": S.User.card_max += amount; S.User.card_max_extend += amount; break;
				case "FRIEND_MAX": S.User.friend_max += amount; S.User.friend_max_extend += amount; break;
				case "CARD_CONTAINER_MAX": S.User.card_container_max += amount; S.User.card_container_max_extend += amount; break;
			}
			Note("coins used on " + (string)use["name"] + " (coins " + (S.User.coin + S.User.coin_free) + "; card box " + S.User.card_max + ", warehouse " + S.User.card_container_max + ", friends " + S.User.friend_max + ")");
			return ProtocolReply.Ok(new JsonObject { ["type"] = type, ["user"] = S.UserJson() });
		}

		JsonObject PurchaseInfo(JsonArray products)
		{
			var o = new JsonObject
			{
				["monthry_purchase"] = S.MonthlyPurchaseJson(), ["limit_currency"] = S.Purchase.limit_currency, ["is_bonus"] = 0,
				["bonus"] = S.PurchaseBonusJson(),
			};
			if (products != null) o["products"] = products;
			return o;
		}

		/// <summary>The packs of data/purchase.json.</summary>
		JsonArray ProductsJson() { return new JsonArray(S.Purchase.products.Select(p => (JsonNode)p.DeepClone()).ToArray()); }

		/// <summary>The age check: the birth date (a past month) is registered once; the monthly limit of its age band is answered.</summary>
		ProtocolReply PurchaseLimitSetBirthDate(JsonObject r)
		{
			int year = Int(r, "year"), month = Int(r, "month");
			var now = DateTime.UtcNow;
			if (month < 1 || month > 12 || year < 1900 || year * 12 + month > now.Year * 12 + now.Month) return ProtocolReply.Error(ERR_GENERIC, "birth date not valid");
			if (S.User.login.birth_year != 0) return ProtocolReply.Error(ERR_GENERIC, "birth date already registered");
			S.User.login.birth_year = year; S.User.login.birth_month = month;
			var limit = S.MonthlyPurchaseJson();
			Note("birth date " + year + "/" + month + " registered: monthly limit " + limit["max_currency"]);
			return ProtocolReply.Ok(new JsonObject { ["monthry_purchase"] = limit });
		}

		/// <summary>No payment is ever taken: every purchase completion answers that the payment is not valid.</summary>
		ProtocolReply Unpaid(JsonObject r)
		{
			return ProtocolReply.Error(ERR_PURCHASE_INVALID_PAYMENTID, "not purchased");
		}
	}
}
