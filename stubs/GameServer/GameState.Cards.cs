// Stand-in for the game server's store of the card area: the card warehouse (container), the auto-fusion and auto-love-up settings, love-up items, sphere and buddy masters, loaded from data/card_box.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>A buddy or a sphere of the master: its price, top level, exp as a material and what it evolves into.</summary>
	public class PartMaster
	{
		public int id;
		public int sell_price;
		public int lv_max = 1;
		public int fusion_exp;
		public int evolve_to;
		public int evolve_gold;
	}

	public class LoveUpItem
	{
		public int itemid;
		public int love;
		public int gold;
	}

	public class AutoFusionSettings
	{
		public List<long> uniqids = new List<long>();
		public int rarity_less_equal;
		public int is_prefer_same_card;
		public int is_lv1only;
		public int is_ignore_evolution_material;
		public int is_fusion_material_only;
		public int notify_type;
		public int is_favorite_only;
	}

	public class CardBoxFile
	{
		public List<Card> container = new List<Card>();
		public int love_max;
		public List<PartMaster> buddy_master = new List<PartMaster>();
		public List<PartMaster> sphr_master = new List<PartMaster>();
		public List<LoveUpItem> loveup_items = new List<LoveUpItem>();
		public AutoFusionSettings auto_fusion = new AutoFusionSettings();
		public AutoFusionSettings auto_loveup = new AutoFusionSettings();
		public JsonArray recommends = new JsonArray();
	}

	public partial class GameState
	{
		CardBoxFile m_box;

		/// <summary>The card area's state, read from data/card_box.json on first use.</summary>
		public CardBoxFile Box
		{
			get
			{
				if (m_box == null) m_box = Load<CardBoxFile>(DataDir, "card_box.json");
				return m_box;
			}
		}

		public PartMaster BuddyOf(int buddyid) { return Box.buddy_master.FirstOrDefault(x => x.id == buddyid) ?? new PartMaster { id = buddyid }; }
		public PartMaster SphrOf(int sphrid) { return Box.sphr_master.FirstOrDefault(x => x.id == sphrid) ?? new PartMaster { id = sphrid }; }

		/// <summary>Gold a card fetches when sold: its master price (card.csv's sell, as the sale shows it).</summary>
		public int CardPrice(Card c) { return CardOf(c.cardid).sell_price; }

		public JsonObject BuddyJson(Buddy b)
		{
			var m = BuddyOf(b.buddyid);
			return new JsonObject
			{
				["uniqid"] = b.uniqid, ["buddyid"] = b.buddyid, ["lv"] = b.lv, ["exp"] = b.exp, ["next_lv_exp"] = LvExp(b.lv + 1) - b.exp,
				["now_lv_exp"] = b.exp - LvExp(b.lv), ["add_exp"] = m.fusion_exp * b.lv, ["base_add_price"] = m.sell_price, ["is_lock"] = b.is_lock,
				["create_time"] = b.create_time,
			};
		}

		public JsonArray BuddysJson()
		{
			var a = new JsonArray();
			foreach (var b in User.buddies) a.Add(BuddyJson(b));
			return a;
		}

		/// <summary>Takes buddies away, and out of every deck.</summary>
		public void RemoveBuddys(ICollection<long> uniqids)
		{
			User.buddies.RemoveAll(b => uniqids.Contains(b.uniqid));
			foreach (var d in User.decks) EmptySlots(d.buddy_uniqid, uniqids);
		}

		/// <summary>Takes spheres away, and out of every deck.</summary>
		public void RemoveSphrs(ICollection<long> uniqids)
		{
			User.sphrs.RemoveAll(s => uniqids.Contains(s.uniqid));
			foreach (var d in User.decks) EmptySlots(d.sphr_uniqid, uniqids);
		}
	}
}
