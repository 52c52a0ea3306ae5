// Stand-in for the game server's store: the one user's state (user, cards, spheres, decks, items, presents, story progress) and the master data beside it, loaded from data/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Card
	{
		public long uniqid;
		public int cardid;
		public int lv = 1;
		public int exp;
		public int love;
		public int is_lock;
		public int create_time;
		public int fame;
		public int slot;
	}

	public class Sphr
	{
		public long uniqid;
		public int sphrid;
		public int lv = 1;
		public int exp;
		public int is_lock;
		public int create_time;
	}

	public class Buddy
	{
		public long uniqid;
		public int buddyid;
		public int lv = 1;
		public int exp;
		public int is_lock;
		public int create_time;
	}

	public class Job
	{
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
	}

	public class Deck
	{
		public int arthur_type;
		public int idx;
		public int job_type;
		public int leader_card_idx;
		public List<long> card_uniqid = new List<long>();
		public List<long> support_card_uniqid = new List<long>();
		public List<long> sphr_uniqid = new List<long>();
		public List<long> buddy_uniqid = new List<long>();
		public string name = "";
		public int is_active;
		public int is_rental;
		public int deck_rank;
	}

	public class Item
	{
		public int itemid;
		public int num;
	}

	public class Reward
	{
		public string type;
		public int num;
		public int reward_typeid;
		public int card_lv;
	}

	public class Present
	{
		public long presentid;
		public string comment = "";
		public Reward reward;
		public int add_time;
	}

	public class SupportSlot
	{
		public int arthur_type;
		public int unlock_slot_num;
	}

	public class UserState
	{
		public int userid;
		public string name;
		public string comment = "";
		public int active_arthur_type;
		public int arthur_rank;
		public int lv;
		public int exp;
		public int fame;
		public int ap;
		public int ap_max;
		public int bp;
		public int bp_max;
		public int ap_heal_sec;	// the seconds one AP (BP) takes to come back
		public int bp_heal_sec;
		public int ap_time;	// when the AP (BP) point now coming back started counting
		public int bp_time;
		public int card_max;
		public int sphr_max;
		public int friend_max;
		public int card_container_max;
		public int buddy_max;
		public int support_deck_set_card_num;	// the support slots a deck has
		public List<SupportSlot> support_slots = new List<SupportSlot>();	// of those, the ones open for each arthur
		public int card_max_extend;	// what the coin extensions (data/coin_use.json) have added
		public int friend_max_extend;
		public int card_container_max_extend;
		public long unlock_feature_flag;
		public int gold;
		public int fp;
		public int coin;
		public int coin_free;
		public int navi_type;
		public long tutorial_flag;
		public long navi_unlock_flag;
		public int game_option;
		public int push_option;
		public long next_uniqid;
		public List<Card> cards = new List<Card>();
		public List<Sphr> sphrs = new List<Sphr>();
		public List<Buddy> buddies = new List<Buddy>();
		public List<Job> jobs = new List<Job>();
		public List<Deck> decks = new List<Deck>();
		public List<Item> items = new List<Item>();
		public Dictionary<int, List<int>> gacha_selected = new Dictionary<int, List<int>>();	// a lineup-pick gacha's cards picked at its last play
		public List<Present> presents = new List<Present>();
		public List<Present> present_history = new List<Present>();
		public List<int> cleared_story_mainids = new List<int>();
		public List<int> collected_cardids = new List<int>();
		public int playing_story_mainid;
		public LoginState login = new LoginState();
	}

	public class CardMaster
	{
		public int cardid;
		public int lv_max;
		public int rarity;	// RARITY: NORMAL 1, HIGHNORMAL 2, RARE 3, SUPERRARE 4, ULTRARARE 5 (card.csv)
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
		public int sell_price;
		public int fusion_exp;
		public int evolve_to;
		public int evolve_gold;
	}

	public class SphrMaster
	{
		public int sphrid;
		public int sell_price;
	}

	public class CardMasterFile
	{
		public List<CardMaster> cards = new List<CardMaster>();
		public List<SphrMaster> sphrs = new List<SphrMaster>();
		public int lv_exp_step;
		public int hp_per_lv;
		public int atkp_per_lv;
		public int intp_per_lv;
		public int mndp_per_lv;
		public int fusion_gold_per_material;
		public int collection_on_bit;
		public JsonArray categories = new JsonArray();
		public JsonArray groups = new JsonArray();
		/// <summary>What each support slot asks before it unlocks (the client's deck_support_slot_unlock.csv agrees).</summary>
		public List<SupportSlotUnlock> support_slot_unlock = new List<SupportSlotUnlock>();
	}

	public class SupportSlotUnlock
	{
		public int slot_index;
		public int lv;
		public int card_collection_num;
		public int gold;
	}

	public class GachaMaster
	{
		public int gachaid;
		public string gacha_name;
		public string buymsg;
		public string submsg;
		public int category_num;
		public int order_num;
		public int groupid;
		public string pay_type;
		public int price;
		public int card_num;
		public List<int> lineup = new List<int>();
		/// <summary>Fixed gifts each play gives besides its cards.</summary>
		public List<Reward> gifts = new List<Reward>();
		/// <summary>Its info page under the server's web pages (info_url), or none.</summary>
		public string info_page = "";
		/// <summary>The Arthur an arthur pickup gacha picks (ARTHUR_TYPE), 0 for none.</summary>
		public int arthur_type;
		/// <summary>How many cards of its lineup the player picks before a play (the play draws from them), 0 for none.</summary>
		public int user_select_max;
	}

	public class GachaCategory
	{
		public int category_num;
		public int pictid;
	}

	public class GachaFile
	{
		public List<GachaMaster> gachas = new List<GachaMaster>();
		public List<GachaCategory> categories = new List<GachaCategory>();
	}

	public class TypeCodes
	{
		public Dictionary<string, int> reward_type = new Dictionary<string, int>();
		public Dictionary<string, int> pay_type = new Dictionary<string, int>();
		public Dictionary<string, int> shop_buy_type = new Dictionary<string, int>();
		public Dictionary<string, int> challenge_type = new Dictionary<string, int>();
	}

	/// <summary>The state of the one user and the master data, with the changes the requests make.</summary>
	public partial class GameState
	{
		static readonly JsonSerializerOptions Opt = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		public UserState User;
		public CardMasterFile CardMaster;
		public GachaFile Gacha;
		public JsonObject Stories;
		public JsonObject CoinUses;
		public JsonObject Items;
		public TypeCodes Codes;
		readonly Random m_rand = new Random(12345);

		public static string DefaultDataDir
		{
			get { return Path.Combine(AppContext.BaseDirectory, "data"); }
		}

		public readonly string DataDir;

		public GameState(string dataDir)
		{
			DataDir = dataDir;
			User = Load<UserState>(dataDir, "user.json");
			CardMaster = Load<CardMasterFile>(dataDir, "cards.json");
			Gacha = Load<GachaFile>(dataDir, "gachas.json");
			Codes = Load<TypeCodes>(dataDir, "reward_types.json");
			Stories = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "stories.json")));
			CoinUses = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "coin_use.json")));
			Items = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "items.json")));
			Prepare(User);
		}

		/// <summary>A user read from the data files: its things dated now, its cards in its collection.</summary>
		static void Prepare(UserState u)
		{
			int now = Now;
			u.ap_time = u.bp_time = now;
			foreach (var c in u.cards)
			{
				if (c.create_time == 0) c.create_time = now;
				if (!u.collected_cardids.Contains(c.cardid)) u.collected_cardids.Add(c.cardid);
			}
			foreach (var s in u.sphrs) if (s.create_time == 0) s.create_time = now;
			foreach (var b in u.buddies) if (b.create_time == 0) b.create_time = now;
			foreach (var p in u.presents) if (p.add_time == 0) p.add_time = now;
		}

		static T Load<T>(string dir, string file)
		{
			return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dir, file)), Opt);
		}

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public int RewardCode(string name) { int v; return Codes.reward_type.TryGetValue(name ?? "", out v) ? v : 0; }
		public int PayCode(string name) { int v; return Codes.pay_type.TryGetValue(name ?? "", out v) ? v : 0; }
		// An item shop lineup's contents are typed by ITEM_SHOP_BUY_TYPE, not REWARD_TYPE (ShopSetItemDetailListItem.cs:71).
		public int ShopBuyCode(string name) { int v; return Codes.shop_buy_type.TryGetValue(name ?? "", out v) ? v : 0; }
		public int ChallengeCode(string name) { int v; return Codes.challenge_type.TryGetValue(name ?? "", out v) ? v : 0; }

		public CardMaster CardOf(int cardid)
		{
			var m = CardMaster.cards.FirstOrDefault(x => x.cardid == cardid);
			return m ?? new CardMaster { cardid = cardid, lv_max = 1 };
		}

		// ---- levels ----
		public int LvExp(int lv) { return (lv - 1) * lv / 2 * CardMaster.lv_exp_step; }
		public int LvFromExp(int exp, int lvMax)
		{
			int lv = 1;
			while (lv < lvMax && LvExp(lv + 1) <= exp) lv++;
			return lv;
		}

		// ---- changes ----
		public Card AddCard(int cardid, int lv)
		{
			var c = new Card { uniqid = User.next_uniqid++, cardid = cardid, lv = Math.Max(1, lv), create_time = Now };
			c.exp = LvExp(c.lv);
			User.cards.Add(c);
			if (!User.collected_cardids.Contains(cardid)) User.collected_cardids.Add(cardid);
			return c;
		}

		public Sphr AddSphr(int sphrid)
		{
			var s = new Sphr { uniqid = User.next_uniqid++, sphrid = sphrid, create_time = Now };
			User.sphrs.Add(s);
			return s;
		}

		public Item AddItem(int itemid, int num)
		{
			var it = User.items.FirstOrDefault(x => x.itemid == itemid);
			if (it == null) { it = new Item { itemid = itemid }; User.items.Add(it); }
			it.num += num;
			return it;
		}

		public void RemoveCards(IEnumerable<long> uniqids)
		{
			var set = new HashSet<long>(uniqids);
			User.cards.RemoveAll(c => set.Contains(c.uniqid));
			foreach (var d in User.decks)
			{
				EmptySlots(d.card_uniqid, set);
				EmptySlots(d.support_card_uniqid, set);
			}
		}

		// A deck keeps its number of slots; 0 marks an empty one (DeckInfo).
		public static void EmptySlots(List<long> slots, ICollection<long> uniqids)
		{
			for (int i = 0; i < slots.Count; i++) if (uniqids.Contains(slots[i])) slots[i] = 0;
		}

		public int Pick(int count) { return m_rand.Next(count); }

		/// <summary>Gives a reward to the user; the new card/sphere/item lands in the lists given.</summary>
		public void Give(Reward r, List<Card> newCards, List<Sphr> newSphrs, List<Item> newItems)
		{
			switch (r.type)
			{
				case "GOLD": User.gold += r.num; break;
				case "FP": User.fp += r.num; break;
				case "COIN": User.coin_free += r.num; break;
				case "EXP": User.exp += r.num; break;
				case "ITEM": newItems.Add(AddItem(r.reward_typeid, r.num)); break;
				case "SPHR": for (int i = 0; i < Math.Max(1, r.num); i++) newSphrs.Add(AddSphr(r.reward_typeid)); break;
				case "CARD": for (int i = 0; i < Math.Max(1, r.num); i++) newCards.Add(AddCard(r.reward_typeid, r.card_lv)); break;
			}
		}

		/// <summary>The most the coin use of that effect may add (data/coin_use.json's limit).</summary>
		public int ExtendLimit(string effect)
		{
			var use = CoinUses["types"].AsArray().FirstOrDefault(x => (string)x["effect"] == effect);
			return use != null ? (int?)use["limit"] ?? 0 : 0;
		}

		// ---- AP and BP ----
		/// <summary>Adds the AP and BP points that time has brought back, one each heal interval, up to the maximum; a full one starts counting now.</summary>
		public void Heal()
		{
			HealPoints(ref User.ap, User.ap_max, User.ap_heal_sec, ref User.ap_time);
			HealPoints(ref User.bp, User.bp_max, User.bp_heal_sec, ref User.bp_time);
		}

		static void HealPoints(ref int points, int max, int healSec, ref int since)
		{
			int now = Now;
			if (points >= max || healSec <= 0) { since = now; return; }
			int n = (now - since) / healSec;
			points = Math.Min(max, points + n);
			since = points >= max ? now : since + n * healSec;
		}

		/// <summary>The seconds to the next point coming back; 0 when full.</summary>
		public static int NextSec(int points, int max, int healSec, int since)
		{
			return points < max && healSec > 0 ? Math.Max(1, healSec - (Now - since)) : 0;
		}

		// ---- JSON shapes the client's receive methods read ----
		public JsonObject UserJson()
		{
			var u = User;
			var leader = LeaderCard();
			return new JsonObject
			{
				["userid"] = u.userid, ["name"] = u.name, ["active_arthur_type"] = u.active_arthur_type, ["arthur_rank"] = u.arthur_rank,
				["lv"] = u.lv, ["exp"] = u.exp, ["now_lv_exp"] = u.exp - LvExp(u.lv), ["next_lv_exp"] = LvExp(u.lv + 1) - u.exp, ["fame"] = u.fame,
				["leader_card_uniqid"] = leader != null ? leader.uniqid : 0, ["leader_cardid"] = leader != null ? leader.cardid : 0,
				["comment"] = u.comment,
				["ap"] = u.ap, ["ap_max"] = u.ap_max, ["ap_next_sec"] = NextSec(u.ap, u.ap_max, u.ap_heal_sec, u.ap_time), ["ap_heal_sec"] = u.ap_heal_sec,
				["bp"] = u.bp, ["bp_max"] = u.bp_max, ["bp_next_sec"] = NextSec(u.bp, u.bp_max, u.bp_heal_sec, u.bp_time), ["bp_heal_sec"] = u.bp_heal_sec,
				["card_max_extend"] = u.card_max_extend, ["card_num"] = u.cards.Count, ["card_max"] = u.card_max, ["card_extend_limit"] = ExtendLimit("CARD_MAX"),
				["card_container_num"] = Box.container.Count, ["card_container_max_extend"] = u.card_container_max_extend, ["card_container_max"] = u.card_container_max, ["card_container_extend_limit"] = ExtendLimit("CARD_CONTAINER_MAX"),
				["sphr_num"] = u.sphrs.Count, ["sphr_max"] = u.sphr_max,
				["friend_max"] = u.friend_max, ["friend_max_extend"] = u.friend_max_extend, ["friend_extend_limit"] = ExtendLimit("FRIEND_MAX"),
				["gold"] = u.gold, ["fp"] = u.fp, ["coin"] = u.coin, ["coin_free"] = u.coin_free,
				["enter_state"] = 0, ["navi_type"] = u.navi_type, ["inviteid"] = InviteId(u.userid),
				["jobs"] = new JsonArray(u.jobs.Select(j => (JsonNode)new JsonObject { ["hp"] = j.hp, ["atkp"] = j.atkp, ["intp"] = j.intp, ["mndp"] = j.mndp }).ToArray()),
				["deck_max_per_arthur"] = 5, ["tag_name"] = "", ["support_deck_set_card_num"] = u.support_deck_set_card_num, ["bridgeid"] = "",
				["buddy_num"] = u.buddies.Count, ["buddy_max"] = u.buddy_max,
			};
		}

		public Card LeaderCard()
		{
			var d = User.decks.FirstOrDefault(x => x.is_active != 0) ?? User.decks.FirstOrDefault();
			if (d == null || d.card_uniqid.Count == 0) return User.cards.FirstOrDefault();
			long id = d.card_uniqid[Math.Min(Math.Max(d.leader_card_idx, 0), d.card_uniqid.Count - 1)];
			return User.cards.FirstOrDefault(c => c.uniqid == id);
		}

		public JsonObject CardJson(Card c)
		{
			var m = CardOf(c.cardid);
			int up = c.lv - 1;
			return new JsonObject
			{
				["uniqid"] = c.uniqid, ["cardid"] = c.cardid, ["lv"] = c.lv, ["lv_max"] = m.lv_max, ["exp"] = c.exp, ["love"] = c.love,
				["skill_lv"] = new JsonArray(1),
				["hp"] = m.hp + up * CardMaster.hp_per_lv, ["atkp"] = m.atkp + up * CardMaster.atkp_per_lv,
				["intp"] = m.intp + up * CardMaster.intp_per_lv, ["mndp"] = m.mndp + up * CardMaster.mndp_per_lv,
				["next_lv_exp"] = LvExp(c.lv + 1) - c.exp, ["now_lv_exp"] = c.exp - LvExp(c.lv), ["add_exp"] = m.fusion_exp * c.lv,
				["base_add_price"] = CardMaster.fusion_gold_per_material, ["is_lock"] = c.is_lock, ["create_time"] = c.create_time, ["fame"] = c.fame,
				["slot"] = c.slot, ["passive"] = new JsonArray(),
			};
		}

		/// <summary>The numbered form of a card that CardShow2 reads ("0".."19").</summary>
		public JsonObject CardJsonNumbered(Card c)
		{
			var named = CardJson(c);
			string[] keys = { "uniqid", "cardid", "lv", "lv_max", "exp", "love", "skill_lv", "hp", "atkp", "intp", "mndp", "next_lv_exp", "now_lv_exp", "add_exp", "base_add_price", "is_lock", "create_time", "fame", "slot", "passive" };
			var o = new JsonObject();
			for (int i = 0; i < keys.Length; i++) o[i.ToString()] = named[keys[i]].DeepClone();
			return o;
		}

		public JsonObject SphrJson(Sphr s)
		{
			return new JsonObject
			{
				["uniqid"] = s.uniqid, ["sphrid"] = s.sphrid, ["lv"] = s.lv, ["exp"] = s.exp, ["next_lv_exp"] = LvExp(s.lv + 1) - s.exp,
				["now_lv_exp"] = s.exp - LvExp(s.lv), ["add_exp"] = SphrOf(s.sphrid).fusion_exp * s.lv, ["base_add_price"] = SphrPrice(s.sphrid), ["is_lock"] = s.is_lock,
				["create_time"] = s.create_time,
			};
		}

		public int SphrPrice(int sphrid)
		{
			var m = CardMaster.sphrs.FirstOrDefault(x => x.sphrid == sphrid);
			return m != null ? m.sell_price : 0;
		}

		public JsonObject ItemJson(Item it)
		{
			return new JsonObject
			{
				["itemid"] = it.itemid, ["num"] = it.num, ["limit_time"] = 0,
				["exchange"] = ItemExchangeJson(it.itemid),
			};
		}

		/// <summary>A reward as the data files write it: type, num, reward_typeid and card_lv (missing ones 0).</summary>
		public static Reward RewardOf(JsonNode n)
		{
			return new Reward { type = (string)n["type"], num = (int?)n["num"] ?? 0, reward_typeid = (int?)n["reward_typeid"] ?? 0, card_lv = (int?)n["card_lv"] ?? 0 };
		}

		public JsonObject RewardJson(Reward r)
		{
			return new JsonObject
			{
				["type"] = r != null ? RewardCode(r.type) : 0, ["num"] = r != null ? r.num : 0, ["reward_typeid"] = r != null ? r.reward_typeid : 0,
				["card_lv"] = r != null ? r.card_lv : 0, ["card_fame"] = 0, ["card_love"] = 0, ["card_skill_lv"] = new JsonArray(),
			};
		}

		/// <summary>ResultRewardInfo: a reward that was given, with the uniqids it made.</summary>
		public JsonObject ResultRewardJson(Reward r, IEnumerable<long> uniqids, bool isNew)
		{
			var ids = new JsonArray();
			foreach (var id in uniqids) ids.Add(id);
			return new JsonObject
			{
				["reward"] = RewardJson(r), ["uniqid"] = ids, ["is_new"] = isNew ? 1 : 0, ["auto_fusion_used"] = 0, ["auto_loveup_used"] = 0,
				["add"] = new JsonArray(),
			};
		}

		public JsonObject DeckJson(Deck d)
		{
			return new JsonObject
			{
				["arthur_type"] = d.arthur_type, ["idx"] = d.idx, ["job_type"] = d.job_type, ["leader_card_idx"] = d.leader_card_idx,
				["card_uniqid"] = LongArray(d.card_uniqid), ["support_card_uniqid"] = LongArray(d.support_card_uniqid),
				["sphr_uniqid"] = LongArray(d.sphr_uniqid), ["buddy_uniqid"] = LongArray(d.buddy_uniqid),
				["name"] = d.name, ["is_active"] = d.is_active, ["is_rental"] = d.is_rental, ["deck_rank"] = d.deck_rank,
			};
		}

		/// <summary>The support slots open for each arthur (CardShow2 reads the keys numbered: "0", "1").</summary>
		public JsonArray SupportSlotsJson(bool numbered)
		{
			var a = new JsonArray();
			foreach (var x in User.support_slots) a.Add(new JsonObject { [numbered ? "0" : "arthur_type"] = x.arthur_type, [numbered ? "1" : "unlock_slot_num"] = x.unlock_slot_num });
			return a;
		}

		public JsonArray DecksJson()
		{
			var a = new JsonArray();
			foreach (var d in User.decks) a.Add(DeckJson(d));
			return a;
		}

		public static JsonArray LongArray(IEnumerable<long> v)
		{
			var a = new JsonArray();
			foreach (var x in v) a.Add(x);
			return a;
		}

		public JsonObject PresentJson(Present p)
		{
			return new JsonObject
			{
				["presentid"] = p.presentid, ["add_elapsed_sec"] = Math.Max(0, Now - p.add_time), ["limit_tm"] = 0,
				["reward"] = RewardJson(p.reward), ["comment"] = p.comment, ["auto_fusion_used"] = 0, ["auto_loveup_used"] = 0,
			};
		}

		public JsonObject GachaJson(GachaMaster g)
		{
			var rewards = new JsonArray();
			foreach (var cardid in g.lineup)
				rewards.Add(new JsonObject { ["is_empty"] = 0, ["reward"] = RewardJson(new Reward { type = "CARD", num = 1, reward_typeid = cardid, card_lv = 1 }) });
			var gifts = new JsonArray();
			foreach (var gift in g.gifts) gifts.Add(new JsonObject { ["is_empty"] = 0, ["reward"] = RewardJson(gift) });
			return new JsonObject
			{
				["gachaid"] = g.gachaid, ["gacha_name"] = g.gacha_name, ["buymsg"] = g.buymsg, ["submsg"] = g.submsg,
				["category_num"] = g.category_num, ["order_num"] = g.order_num, ["groupid"] = g.groupid, ["gacha_type"] = 0, ["arthur_type"] = g.arthur_type,
				["pay_type"] = PayCode(g.pay_type), ["pay_typeid"] = 0, ["price"] = g.price,
				["card_num"] = g.card_num, ["card_num_max"] = g.card_num,
				["play_count"] = g.card_num, ["play_count_priority_price"] = 0, ["play_count_1day"] = 0, ["play_count_max"] = 0,
				["play_count_1day_max"] = 0, ["user_select_max"] = g.user_select_max, ["is_stepup_price"] = 0, ["is_daily_first"] = 0,
				["image_l_url"] = "", ["image_s_url"] = "", ["info_url"] = g.info_page.Length > 0 ? WebUrl + g.info_page : "", ["end_time"] = -1,
				["gifts"] = g.gifts.Count > 0 ? new JsonArray(new JsonObject { ["is_random"] = 0, ["rewards"] = gifts }, new JsonObject { ["is_random"] = 1, ["rewards"] = rewards })
					: new JsonArray(new JsonObject { ["is_random"] = 1, ["rewards"] = rewards }),
				["is_odds_view"] = 1, ["stepup_count"] = 0, ["is_last_step"] = 0,
			};
		}

		public JsonArray GachaListJson()
		{
			var a = new JsonArray();
			foreach (var g in Gacha.gachas) a.Add(GachaJson(g));
			return a;
		}

		public JsonObject NotificationJson()
		{
			return new JsonObject
			{
				["is_story_main"] = 0, ["is_story_sub"] = 0, ["is_story_event"] = 0, ["is_boss_solo"] = 0, ["is_boss_multi"] = 0,
				["present_num"] = User.presents.Count, ["is_present_limit"] = 0, ["friend_request_num"] = 0,
				// (the friend-point gacha's draws the points pay for: the gacha screen's badge, Gacha.cs:152)
				["friend_gacha_num"] = Gacha.gachas.Where(g => g.pay_type == "FP" && g.price > 0).Select(g => User.fp / g.price).DefaultIfEmpty(0).Max(),
				["events"] = new JsonArray(), ["unlock_feature_flag"] = User.unlock_feature_flag, ["is_invitecode_input"] = 0, ["mission_new_receive"] = 0,
				["mission_clear_receive"] = HomeMaster.missions.Count(m => MissionState(m) == 1), ["is_avatar_shop_new"] = 0, ["is_gacha_new"] = 0, ["race_groupid"] = 0,
				["is_trade_shop_new"] = 0, ["quest_progress"] = new JsonArray(), ["is_tower_new"] = 0, ["challenge"] = 0,
				["pvp_reset"] = new JsonObject { ["start_time"] = 0, ["end_time"] = 0 },
			};
		}
	}
}
