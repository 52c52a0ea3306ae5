// Stand-in for the game server's card-area methods: buddies, the card warehouse, love-up, sphere and buddy fusion and evolution, auto-fusion settings, deck recommendations and deck-limit filters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		partial void AddCards()
		{
			m_methods["BuddyShow"] = r => ProtocolReply.Ok(new JsonObject { ["buddys"] = S.BuddysJson() });
			m_methods["BuddyLock"] = r => SetLock(Long(r, "uniqid"), S.User.buddies.FirstOrDefault(b => b.uniqid == Long(r, "uniqid")), (x, v) => x.is_lock = v, 1);
			m_methods["BuddyUnlock"] = r => SetLock(Long(r, "uniqid"), S.User.buddies.FirstOrDefault(b => b.uniqid == Long(r, "uniqid")), (x, v) => x.is_lock = v, 0);
			m_methods["BuddySell"] = BuddySell;
			m_methods["BuddyFusion"] = BuddyFusion;
			m_methods["BuddyEvolution"] = BuddyEvolution;
			m_methods["SphrFusion2"] = SphrFusion2;
			m_methods["SphrEvolution"] = SphrEvolution;
			m_methods["CardLoveUp"] = CardLoveUp;
			m_methods["CardContainerShow"] = r => ProtocolReply.Ok(new JsonObject { ["0"] = new JsonArray(S.Box.container.Select(c => (JsonNode)S.CardJsonNumbered(c)).ToArray()) });
			m_methods["CardContainerLock"] = r => SetLock(Long(r, "uniqid"), S.Box.container.FirstOrDefault(c => c.uniqid == Long(r, "uniqid")), (x, v) => x.is_lock = v, 1);
			m_methods["CardContainerUnlock"] = r => SetLock(Long(r, "uniqid"), S.Box.container.FirstOrDefault(c => c.uniqid == Long(r, "uniqid")), (x, v) => x.is_lock = v, 0);
			m_methods["CardContainerSell"] = CardContainerSell;
			m_methods["CardMove"] = CardMove;
			m_methods["AutoFusionShow"] = r => ProtocolReply.Ok(AutoJson(S.Box.auto_fusion, true));
			m_methods["AutoLoveupShow"] = r => ProtocolReply.Ok(AutoJson(S.Box.auto_loveup, false));
			m_methods["AutoFusionSet"] = r => AutoSet(r, S.Box.auto_fusion, true);
			m_methods["AutoLoveupSet"] = r => AutoSet(r, S.Box.auto_loveup, false);
			m_methods["TeamBattleRecommendDeckShow"] = r => ProtocolReply.Ok(new JsonObject { ["recommends"] = S.Box.recommends.DeepClone() });
			m_methods["DeckLimitCardFilter"] = DeckLimitCardFilter;
			m_methods["HowToGetCardShow"] = r => ProtocolReply.Ok(new JsonObject { ["how_to_list"] = new JsonArray(Longs(r, "cardids").Select(id => (JsonNode)HowToGetJson((int)id)).ToArray()) });
			m_methods["SupportCardSlotUnlock"] = SupportCardSlotUnlock;
		}

		// HOW_TO_GET_CARD_TYPE values (GlobalDefineEnum.cs).
		const int HOWTO_UNAVAILABLE = 0, HOWTO_HAVE_NORMAL_EVOLUTION = 1, HOWTO_NORMAL_EVOLUTION = 4, HOWTO_GACHA = 7, HOWTO_TRADE_SHOP = 8, HOWTO_MISSION = 9, HOWTO_TEAMBATTLE = 10, HOWTO_HAVE = 13;

		/// <summary>HowToGetCardList: how the card is got: owned (and its evolution), else the gachas, trade shops, bosses, missions whose
		/// rewards hold it and the cards that evolve into it; none, unavailable.</summary>
		JsonObject HowToGetJson(int cardid)
		{
			var ways = new JsonArray();
			Action<int, int, string> add = (type, id, text) => ways.Add(new JsonObject { ["type"] = type, ["subtype"] = 0, ["contentid"] = id, ["text"] = text });
			var m = S.CardMaster.cards.FirstOrDefault(c => c.cardid == cardid);
			if (S.User.cards.Any(c => c.cardid == cardid))
			{
				add(HOWTO_HAVE, cardid, "");
				if (m != null && m.evolve_to != 0) add(HOWTO_HAVE_NORMAL_EVOLUTION, m.evolve_to, "");
			}
			else
			{
				foreach (var g in S.Gacha.gachas.Where(g => g.lineup.Contains(cardid))) add(HOWTO_GACHA, g.gachaid, g.gacha_name);
				foreach (var t in S.Shop["trade_shops"].AsArray().Where(t => t["lineups"].AsArray().Any(l => l["reward"].AsArray().Any(x => (string)x["type"] == "CARD" && (int?)x["reward_typeid"] == cardid))))
					add(HOWTO_TRADE_SHOP, (int)t["trade_shopid"], (string)t["name"]);
				foreach (var g in TeamMaster["groups"].AsArray())
					foreach (var b in g["bosses"].AsArray().Where(b => b["rewards"].AsArray().Any(x => (string)x["type"] == "CARD" && (int?)x["reward_typeid"] == cardid)))
						add(HOWTO_TEAMBATTLE, (int)b["bossid"], (string)g["name"] + " " + (string)b["difficulty"]);
				foreach (var x in S.HomeMaster.missions.Where(x => x.rewards.Any(rw => rw.type == "CARD" && rw.reward_typeid == cardid))) add(HOWTO_MISSION, x.missionid, x.title);
				foreach (var from in S.CardMaster.cards.Where(c => c.evolve_to == cardid)) add(HOWTO_NORMAL_EVOLUTION, from.cardid, "");
				if (ways.Count == 0) add(HOWTO_UNAVAILABLE, 0, "");
			}
			return new JsonObject { ["cardid"] = cardid, ["get_cards"] = ways };
		}

		/// <summary>Unlocks an arthur type's next support slot (of the deck's support_deck_set_card_num), as cards.json's
		/// support_slot_unlock asks of it (level, collection, gold paid).</summary>
		ProtocolReply SupportCardSlotUnlock(JsonObject r)
		{
			var slot = S.User.support_slots.FirstOrDefault(x => x.arthur_type == Int(r, "arthur_type"));
			if (slot == null) return ProtocolReply.Error(ERR_GENERIC, "no such arthur type");
			int next = slot.unlock_slot_num + 1;
			var need = S.CardMaster.support_slot_unlock.FirstOrDefault(x => x.slot_index == next);
			if (next > S.User.support_deck_set_card_num || need == null) return ProtocolReply.Error(ERR_GENERIC, "every support slot is unlocked");
			if (S.User.lv < need.lv || S.User.collected_cardids.Count < need.card_collection_num) return ProtocolReply.Error(ERR_GENERIC, "support slot not yet unlockable");
			if (S.User.gold < need.gold) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			S.User.gold -= need.gold;
			slot.unlock_slot_num = next;
			Note("support slot " + next + " of arthur type " + slot.arthur_type + " unlocked (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject { ["support_card_slots"] = S.SupportSlotsJson(false), ["gold"] = S.User.gold });
		}

		static ProtocolReply SetLock<T>(long id, T owned, Action<T, int> set, int locked) where T : class
		{
			if (owned == null) return ProtocolReply.Error(ERR_GENERIC, "not found");
			set(owned, locked);
			Note(typeof(T).Name.ToLowerInvariant() + " " + id + (locked != 0 ? " locked" : " unlocked"));
			return ProtocolReply.Ok(null);
		}

		/// <summary>Adds exp up to the top level's exp and gives the level it reaches.</summary>
		int Grow(ref int exp, int add, int lvMax)
		{
			exp = Math.Min(exp + add, S.LvExp(lvMax));
			return S.LvFromExp(exp, lvMax);
		}

		/// <summary>Spends the gold a fusion or evolution costs; false when there is not enough.</summary>
		bool Spend(int gold)
		{
			if (S.User.gold < gold) return false;
			S.User.gold -= gold;
			return true;
		}

		static List<JsonObject> Inputs(JsonObject r)
		{
			return (r["add_inputs"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
		}

		static List<long> InputIds(List<JsonObject> inputs, int type)
		{
			return inputs.Where(i => Int(i, "input_type") == type).Select(i => Long(i, "id")).ToList();
		}

		ProtocolReply BuddySell(JsonObject r)
		{
			var ids = Longs(r, "uniqids");
			var sold = S.User.buddies.Where(b => ids.Contains(b.uniqid)).ToList();
			if (ids.Count == 0 || sold.Count != ids.Count || sold.Any(b => b.is_lock != 0)) return ProtocolReply.Error(ERR_GENERIC, "buddy not found or locked");
			int gold = sold.Sum(b => S.BuddyOf(b.buddyid).sell_price);
			S.RemoveBuddys(ids);
			S.User.gold += gold;
			Note("buddies sold: " + string.Join(",", ids) + " (+" + gold + " gold, gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject { ["buddy_num"] = S.User.buddies.Count, ["get_gold"] = gold, ["gold"] = S.User.gold, ["decks"] = S.DecksJson() });
		}

		/// <summary>BuddyFusion: inputs are cards (type 0) or buddies (type 2); stack cards (1) are not held by the user.</summary>
		ProtocolReply BuddyFusion(JsonObject r)
		{
			var b = S.User.buddies.FirstOrDefault(x => x.uniqid == Long(r, "base_uniqid"));
			var inputs = Inputs(r);
			var cardIds = InputIds(inputs, 0);
			var buddyIds = InputIds(inputs, 2);
			var cards = S.User.cards.Where(c => cardIds.Contains(c.uniqid) && c.is_lock == 0).ToList();
			var buddys = S.User.buddies.Where(x => buddyIds.Contains(x.uniqid) && x.is_lock == 0 && x != b).ToList();
			if (b == null || inputs.Count == 0 || cards.Count + buddys.Count != inputs.Count) return ProtocolReply.Error(ERR_GENERIC, "fusion materials not found or locked");
			var m = S.BuddyOf(b.buddyid);
			if (!Spend(m.sell_price * inputs.Count)) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			b.lv = Grow(ref b.exp, cards.Sum(c => S.CardOf(c.cardid).fusion_exp * c.lv) + buddys.Sum(x => S.BuddyOf(x.buddyid).fusion_exp * x.lv), m.lv_max);
			S.RemoveCards(cardIds);
			S.RemoveBuddys(buddyIds);
			Note("buddy " + b.uniqid + " fused: lv " + b.lv + ", exp " + b.exp + " (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["success_type"] = 0, ["base_buddy"] = S.BuddyJson(b), ["gold"] = S.User.gold, ["buddy_num"] = S.User.buddies.Count, ["decks"] = S.DecksJson(),
				["back_buddy_uniqids"] = new JsonArray(), ["back_stack_cards"] = new JsonArray(),
			});
		}

		/// <summary>SphrFusion2: inputs are spheres (type 0); stack cards (1) are not held by the user.</summary>
		ProtocolReply SphrFusion2(JsonObject r)
		{
			var s = S.User.sphrs.FirstOrDefault(x => x.uniqid == Long(r, "base_uniqid"));
			var inputs = Inputs(r);
			var ids = InputIds(inputs, 0);
			var mats = S.User.sphrs.Where(x => ids.Contains(x.uniqid) && x.is_lock == 0 && x != s).ToList();
			if (s == null || inputs.Count == 0 || mats.Count != inputs.Count) return ProtocolReply.Error(ERR_GENERIC, "fusion materials not found or locked");
			if (!Spend(S.SphrPrice(s.sphrid) * inputs.Count)) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			s.lv = Grow(ref s.exp, mats.Sum(x => S.SphrOf(x.sphrid).fusion_exp * x.lv), S.SphrOf(s.sphrid).lv_max);
			S.RemoveSphrs(ids);
			Note("sphere " + s.uniqid + " fused: lv " + s.lv + ", exp " + s.exp + " (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["success_type"] = 0, ["base_sphr"] = S.SphrJson(s), ["gold"] = S.User.gold, ["sphr_num"] = S.User.sphrs.Count, ["decks"] = S.DecksJson(),
				["back_uniqids"] = new JsonArray(), ["back_stack_cards"] = new JsonArray(),
			});
		}

		/// <summary>
		/// Evolution of a buddy or sphere at any level (the top-level rule is the cards' alone: FusionChecker) into the part
		/// its master names; the material (a part of the same kind by uniqid, or a card by cardid) goes. evolve turns the
		/// base into the given id and gives the reply's part fields.
		/// </summary>
		ProtocolReply EvolvePart<T>(List<T> parts, Func<T, bool> usable, PartMaster m, long baseId, long addId, int addCardid, string key, Func<int, JsonObject> evolve)
		{
			if (m.evolve_to == 0) return ProtocolReply.Error(ERR_GENERIC, "cannot evolve");
			var card = S.User.cards.FirstOrDefault(c => c.cardid == addCardid && c.is_lock == 0);
			var part = parts.FirstOrDefault(usable);
			if (addId == baseId || (addId != 0 ? part == null : card == null)) return ProtocolReply.Error(ERR_GENERIC, "material not found or locked");
			if (!Spend(m.evolve_gold)) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			if (addId == 0) S.RemoveCards(new[] { card.uniqid });
			else parts.Remove(part);
			var body = evolve(m.evolve_to);
			Note(key + " " + baseId + " evolved into " + m.evolve_to + " (gold " + S.User.gold + ")");
			body["gold"] = S.User.gold;
			body["decks"] = S.DecksJson();
			body["reward"] = S.ResultRewardJson(new Reward { type = key, num = 1, reward_typeid = m.evolve_to }, new[] { baseId }, true);
			return ProtocolReply.Ok(body);
		}

		ProtocolReply BuddyEvolution(JsonObject r)
		{
			var b = S.User.buddies.FirstOrDefault(x => x.uniqid == Long(r, "base_uniqid"));
			long add = Long(r, "add_buddy_uniqid");
			return b == null ? ProtocolReply.Error(ERR_GENERIC, "buddy not found") : EvolvePart(S.User.buddies, x => x.uniqid == add && x.is_lock == 0, S.BuddyOf(b.buddyid), b.uniqid, add, Int(r, "add_cardid"), "BUDDY",
				to => { b.buddyid = to; b.lv = 1; b.exp = 0; return new JsonObject { ["base_buddy"] = S.BuddyJson(b), ["buddy_num"] = S.User.buddies.Count }; });
		}

		ProtocolReply SphrEvolution(JsonObject r)
		{
			var s = S.User.sphrs.FirstOrDefault(x => x.uniqid == Long(r, "base_uniqid"));
			long add = Long(r, "add_uniqid");
			return s == null ? ProtocolReply.Error(ERR_GENERIC, "sphere not found") : EvolvePart(S.User.sphrs, x => x.uniqid == add && x.is_lock == 0, S.SphrOf(s.sphrid), s.uniqid, add, Int(r, "add_cardid"), "SPHR",
				to => { s.sphrid = to; s.lv = 1; s.exp = 0; return new JsonObject { ["base_sphr"] = S.SphrJson(s), ["sphr_num"] = S.User.sphrs.Count }; });
		}

		/// <summary>CardLoveUp: each love-up item adds its love (up to the top) and costs its gold; the items are spent.</summary>
		ProtocolReply CardLoveUp(JsonObject r)
		{
			var card = S.User.cards.FirstOrDefault(c => c.uniqid == Long(r, "base_uniqid"));
			var uses = (r["use_items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(u => new { def = S.Box.loveup_items.FirstOrDefault(x => x.itemid == Int(u, "itemid")), own = S.User.items.FirstOrDefault(x => x.itemid == Int(u, "itemid")), num = Int(u, "num") }).ToList();
			if (card == null || uses.Count == 0 || uses.Any(u => u.def == null || u.own == null || u.num <= 0 || u.own.num < u.num)) return ProtocolReply.Error(ERR_GENERIC, "card or love-up items not held");
			if (!Spend(uses.Sum(u => u.def.gold * u.num))) return ProtocolReply.Error(ERR_NOTENOUGH_GOLD, "not enough gold");
			int oldLove = card.love;
			card.love = Math.Min(card.love + uses.Sum(u => u.def.love * u.num), S.Box.love_max);
			var items = new JsonArray();
			foreach (var u in uses) { u.own.num -= u.num; items.Add(S.ItemJson(u.own)); }
			Note("card " + card.uniqid + " love " + oldLove + " -> " + card.love + " (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["base_card"] = S.CardJson(card), ["item"] = items, ["gold"] = S.User.gold,
				["result_card"] = new JsonObject
				{
					["card"] = S.CardJson(card), ["rewards"] = new JsonArray(),
					["love_up"] = new JsonArray(new JsonObject { ["old_love"] = oldLove, ["new_love"] = card.love, ["is_max"] = card.love >= S.Box.love_max ? 1 : 0 }),
				},
			});
		}

		ProtocolReply CardContainerSell(JsonObject r)
		{
			var ids = Longs(r, "uniqids");
			var sold = S.Box.container.Where(c => ids.Contains(c.uniqid)).ToList();
			if (ids.Count == 0 || sold.Count != ids.Count || sold.Any(c => c.is_lock != 0)) return ProtocolReply.Error(ERR_GENERIC, "card not found or locked");
			int gold = sold.Sum(S.CardPrice);
			S.Box.container.RemoveAll(sold.Contains);
			S.User.gold += gold;
			Note("warehouse cards sold: " + string.Join(",", ids) + " (+" + gold + " gold, gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject { ["card_container_num"] = S.Box.container.Count, ["get_gold"] = gold, ["gold"] = S.User.gold });
		}

		/// <summary>CardMove: to_slot 1 moves cards into the warehouse (out of every deck), 0 back into the card box; each side has its room.</summary>
		ProtocolReply CardMove(JsonObject r)
		{
			bool toWarehouse = Int(r, "to_slot") != 0;
			var ids = Longs(r, "move_uniqids");
			var from = toWarehouse ? S.User.cards : S.Box.container;
			var to = toWarehouse ? S.Box.container : S.User.cards;
			var moving = from.Where(c => ids.Contains(c.uniqid)).ToList();
			if (ids.Count == 0 || moving.Count != ids.Count) return ProtocolReply.Error(ERR_GENERIC, "card not found");
			if (to.Count + moving.Count > (toWarehouse ? S.User.card_container_max : S.User.card_max)) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "no room");
			if (toWarehouse) S.RemoveCards(ids);
			else S.Box.container.RemoveAll(moving.Contains);
			to.AddRange(moving);
			Note("cards moved " + (toWarehouse ? "to the warehouse" : "to the card box") + ": " + string.Join(",", ids) + " (warehouse " + S.Box.container.Count + ", box " + S.User.cards.Count + ")");
			return ProtocolReply.Ok(new JsonObject { ["upd_cards"] = new JsonArray(moving.Select(c => (JsonNode)S.CardJson(c)).ToArray()), ["upd_decks"] = S.DecksJson() });
		}

		static JsonObject AutoJson(AutoFusionSettings a, bool fusion)
		{
			var o = new JsonObject { ["uniqids"] = GameState.LongArray(a.uniqids), ["notify_type"] = a.notify_type };
			if (fusion)
			{
				o["rarity_less_equal"] = a.rarity_less_equal; o["is_prefer_same_card"] = a.is_prefer_same_card; o["is_lv1only"] = a.is_lv1only;
				o["is_ignore_evolution_material"] = a.is_ignore_evolution_material; o["is_fusion_material_only"] = a.is_fusion_material_only;
			}
			else o["is_favorite_only"] = a.is_favorite_only;
			return o;
		}

		/// <summary>AutoFusionSet / AutoLoveupSet: the settings are kept as sent; the cards named must be the user's.</summary>
		ProtocolReply AutoSet(JsonObject r, AutoFusionSettings a, bool fusion)
		{
			var ids = Longs(r, "uniqids");
			if (ids.Any(id => !S.User.cards.Any(c => c.uniqid == id))) return ProtocolReply.Error(ERR_GENERIC, "card not found");
			a.uniqids = ids; a.notify_type = Int(r, "notify_type"); a.is_favorite_only = Int(r, "is_favorite_only");
			if (fusion)
			{
				a.rarity_less_equal = Int(r, "rarity_less_equal"); a.is_prefer_same_card = Int(r, "is_prefer_same_card"); a.is_lv1only = Int(r, "is_lv1only");
				a.is_ignore_evolution_material = Int(r, "is_ignore_evolution_material"); a.is_fusion_material_only = Int(r, "is_fusion_material_only");
			}
			Note((fusion ? "auto fusion" : "auto love-up") + " cards: " + string.Join(",", ids) + ", notify " + a.notify_type + (fusion ? ", rarity up to " + a.rarity_less_equal : ""));
			return ProtocolReply.Ok(null);
		}

		/// <summary>Auto fusion of the cards received: those the kept settings take (rarity at most rarity_less_equal, level 1 when
		/// is_lv1only) go into the first of its cards the user holds, as a fusion does; they leave got. The AutoFusionResultInfo list.</summary>
		JsonArray AutoFuse(List<Card> got)
		{
			var a = S.Box.auto_fusion;
			var card = S.User.cards.FirstOrDefault(c => a.uniqids.Contains(c.uniqid));
			var mats = got.Where(c => c != card && S.CardOf(c.cardid).rarity <= a.rarity_less_equal && (a.is_lv1only == 0 || c.lv == 1)).ToList();
			int cost = S.CardMaster.fusion_gold_per_material * mats.Count;
			if (card == null || mats.Count == 0) return new JsonArray();
			if (!Spend(cost)) return new JsonArray(new JsonObject { ["notify_type"] = a.notify_type, ["gold"] = S.User.gold, ["is_gold_not_enough"] = 1, ["card"] = new JsonArray() });
			var old = S.CardJson(card);
			int oldLv = card.lv, oldExp = card.exp, lvMax = S.CardOf(card.cardid).lv_max;
			card.lv = Grow(ref card.exp, mats.Sum(m => S.CardOf(m.cardid).fusion_exp * m.lv), lvMax);
			S.RemoveCards(mats.Select(m => m.uniqid));
			got.RemoveAll(mats.Contains);
			Note("auto fusion: card " + card.uniqid + " lv " + oldLv + " -> " + card.lv + ", exp " + oldExp + " -> " + card.exp + "; materials " + string.Join(",", mats.Select(m => m.uniqid)) + " (gold " + S.User.gold + ")");
			var exp = new JsonObject { ["old_exp"] = oldExp, ["new_exp"] = card.exp, ["old_lv"] = oldLv, ["new_lv"] = card.lv, ["is_lv_max"] = card.lv >= lvMax ? 1 : 0 };
			var result = new JsonObject { ["card"] = S.CardJson(card), ["old_card"] = old, ["success_type"] = 0, ["exp_up"] = new JsonArray(exp), ["fame_up"] = new JsonArray(), ["rewards"] = new JsonArray() };
			return new JsonArray(new JsonObject { ["notify_type"] = a.notify_type, ["gold"] = S.User.gold, ["is_gold_not_enough"] = 0, ["card"] = new JsonArray(result) });
		}

		/// <summary>The stand-in knows no boss's deck limit: every card the user holds passes each boss asked about.</summary>
		ProtocolReply DeckLimitCardFilter(JsonObject r)
		{
			var filters = new JsonArray();
			foreach (long boss in Longs(r, "bossids"))
				filters.Add(new JsonObject
				{
					["bossid"] = boss, ["is_failed_all"] = 0,
					["cardids"] = new JsonArray(S.User.cards.Select(c => c.cardid).Distinct().Select(x => (JsonNode)x).ToArray()),
					["uniqids"] = GameState.LongArray(S.User.cards.Select(c => c.uniqid)),
				});
			return ProtocolReply.Ok(new JsonObject { ["filters"] = filters });
		}
	}
}
