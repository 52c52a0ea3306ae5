/*
 * Computes the experience gained, gold prices, growth percentages and fame gained in card, sphere
 * and buddy fusion. Owned items are looked up by unique id through the CardMgr singleton, with the
 * card warehouse as a fallback in one case, and master data comes from the CSV data containers.
 * Most failed lookups end the calculation with 0 rather than an error. Results are plain int sums
 * and products.
 */
namespace fusion
{
	using System.Collections.Generic;

	public static class FusionCalculator
	{
		/// <summary>
		/// For each non-zero uid, card exp is added when is_card[i] is non-zero. Buddy exp is then
		/// added when is_buddy flags that index; otherwise sphere exp is added. is_card and
		/// is_buddy are indexed by the same i, so they must be at least as long as base_uniq_ids.
		/// </summary>
		public static int CalcAddExp(long[] base_uniq_ids, int[] is_card, int[] is_support = null, int[] is_buddy = null)
		{
			if (base_uniq_ids == null)
			{
				return 0;
			}

			if (is_card == null)
			{
				return 0;
			}

			CardMgr cardMgr = TSingleton<CardMgr>.Instance;
			CardWarehouseMgr wareHouseMgr = TSingleton<CardWarehouseMgr>.Instance;

			int clear_exp = 0;

			for (int i = 0; i < base_uniq_ids.Length; i++)
			{
				long uid = base_uniq_ids[i];

				if (uid == 0)
				{
					continue;
				}

				if (is_card[i] != 0)
				{
					// The card is looked up in CardMgr first and then in the warehouse. A card
					// found in neither is skipped, and the continue also skips the buddy or sphere
					// part for that index.
					proto.CardInfo card = cardMgr.GetCardInfoFromUniqID(uid);

					if (card == null)
					{
						card = wareHouseMgr.GetCardInfoFromUniqID(uid);
					}

					if (card == null)
					{
						continue;
					}

					clear_exp += card.add_exp;
				}

				// Without is_buddy, every index falls to the sphere branch; a uid that has no
				// sphere adds nothing.
				if (is_buddy != null && is_buddy[i] != 0)
				{
					proto.BuddyInfo buddy = cardMgr.GetBuddyInfo(uid);

					if (buddy == null)
					{
						continue;
					}

					clear_exp += buddy.add_exp;
				}
				else
				{
					proto.SphrInfo sphere = cardMgr.GetSphereInfo(uid);

					if (sphere == null)
					{
						continue;
					}

					clear_exp += sphere.add_exp;
				}
			}


			// This second pass reads each non-zero value in is_card as a card id and adds that
			// card's add_exp only when CardMgr reports it as a stack card.
			foreach (int card_id in is_card)
			{
				if (card_id == 0)
				{
					continue;
				}

				if (!cardMgr.isStackCard(card_id))
				{
					continue;
				}

				proto.CardInfo card = cardMgr.GetCardInfo(card_id);

				if (card == null)
				{
					continue;
				}

				clear_exp += card.add_exp;
			}

			return clear_exp;
		}

		/// <summary>
		/// Sums add_exp over both arrays. If either array is null the result is 0, even when the
		/// other holds items. Elements are dereferenced directly, so every element must be
		/// non-null.
		/// </summary>
		public static int CalcAddExp(proto.CardInfo[] cards, proto.SphrInfo[] spheres)
		{
			if (cards == null) { return 0; }
			if (spheres == null) { return 0; }

			int clear_exp = 0;

			foreach (proto.CardInfo card in cards)
			{
				clear_exp += card.add_exp;
			}

			foreach (proto.SphrInfo sphere in spheres)
			{
				clear_exp += sphere.add_exp;
			}

			return clear_exp;
		}

		/// <summary>
		/// Same summing as the sphere overload, with buddies in place of spheres.
		/// </summary>
		public static int CalcAddExp(proto.CardInfo[] cards, proto.BuddyInfo[] buddies)
		{
			if (cards == null) { return 0; }
			if (buddies == null) { return 0; }

			int clear_exp = 0;

			foreach (proto.CardInfo card in cards)
			{
				clear_exp += card.add_exp;
			}

			foreach (proto.BuddyInfo buddy in buddies)
			{
				clear_exp += buddy.add_exp;
			}

			return clear_exp;
		}

		/// <summary>
		/// The price is the base's per-material base_add_price times base_count: 50 × 8 materials
		/// gives 400. The base is looked up as a sphere or as a card depending on is_sphere.
		/// </summary>
		public static int CalcExpPrice(long base_uniq_id, int base_count, bool is_sphere)
		{
			if (base_uniq_id == 0)
			{
				return 0;
			}

			int price = 0;

			if (!is_sphere)
			{
				proto.CardInfo card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(base_uniq_id);

				if (card == null)
				{
					return 0;
				}

				price = card.base_add_price;
			}
			else
			{
				proto.SphrInfo sphere = TSingleton<CardMgr>.Instance.GetSphereInfo(base_uniq_id);

				if (sphere == null)
				{
					return 0;
				}

				price = sphere.base_add_price;
			}

			int ret = price * base_count;

			return ret;
		}

		/// <summary>
		/// Same price rule as CalcExpPrice, but the base is looked up as a buddy.
		/// </summary>
		public static int CalcBuddyExpPrice(long base_uniq_id, int base_count)
		{
			if (base_uniq_id == 0)
			{
				return 0;
			}

			int price = 0;

			proto.BuddyInfo buddy = TSingleton<CardMgr>.Instance.GetBuddyInfo(base_uniq_id);

			if (buddy == null)
			{
				return 0;
			}

			price = buddy.base_add_price;

			int ret = price * base_count;

			return ret;
		}

		/// <summary>
		/// evoNum indexes the base card's evo_infos list of evolution routes; an index at or past
		/// the end returns 0.
		/// </summary>
		public static int CalcEvoPrice(long base_uniq_id, int evoNum)
		{
			if (base_uniq_id == 0)
			{
				return 0;
			}

			proto.CardInfo card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(base_uniq_id);
			if (card == null)
			{
				return 0;
			}

			CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(card.cardid);
			if (evo_data == null)
			{
				return 0;
			}

			if (evoNum >= evo_data.evo_infos.Length)
			{
				return 0;
			}

			return evo_data.evo_infos[evoNum].price;
		}

		public static int CalcSphereEvoPrice(long base_uniq_id)
		{
			if (base_uniq_id == 0)
			{
				return 0;
			}

			proto.SphrInfo sphere = TSingleton<CardMgr>.Instance.GetSphereInfo(base_uniq_id);
			if (sphere == null)
			{
				return 0;
			}

			SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(sphere.sphrid);
			if (data == null)
			{
				return 0;
			}

			// The price is keyed on the rarity and evo_count of the evolution target
			// (data.evo_id), not of the current sphere.
			SphrCsvData evo_data = TSingleton<SphrContainer>.Instance.getData(data.evo_id);
			if (evo_data == null)
			{
				return 0;
			}

			return TSingleton<SphrEvoPriceContainer>.Instance.getPrice(evo_data.rarity, evo_data.evo_count);
		}

		public static int CalcBuddyEvoPrice(long base_uniq_id)
		{
			if (base_uniq_id == 0)
			{
				return 0;
			}

			proto.BuddyInfo buddy = TSingleton<CardMgr>.Instance.GetBuddyInfo(base_uniq_id);
			if (buddy == null)
			{
				return 0;
			}

			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy.buddyid);
			if (data == null)
			{
				return 0;
			}

			// A buddy with no evo_id but with an overlimit_item is priced at step
			// BUDDY_EVOLUTION_COUNT_MAX + 1 for its own rarity. Otherwise the target buddy's
			// rarity and limit_count choose the price.
			if (data.evo_id == 0
				&& data.overlimit_item != 0)
			{
				return TSingleton<BuddyEvoPriceContainer>.Instance.getPrice(data.rarity, Const.BUDDY_EVOLUTION_COUNT_MAX + 1);
			}else
			{
				BuddyCsvData evo_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(data.evo_id);
				if (evo_data == null)
				{
					return 0;
				}

				return TSingleton<BuddyEvoPriceContainer>.Instance.getPrice(evo_data.rarity, evo_data.limit_count);
			}
		}


		/// <summary>
		/// Growth is the level difference plus the change in progress through the current level,
		/// times 100, truncated toward zero. Before: lv 10 with 30/(30+70) = 0.3. After: lv 11 with
		/// 50/(50+50) = 0.5. The result is (1 + 0.5 − 0.3) × 100 = 120.
		/// </summary>
		public static int CalcGrowthRate(proto.CardInfo before, proto.CardInfo after)
		{
			if (before == null || after == null)
			{
				return 0;
			}

			float growth_rate = (after.lv - before.lv
									+ (float)after.now_lv_exp / (after.now_lv_exp + after.next_lv_exp)
									- (float)before.now_lv_exp / (before.now_lv_exp + before.next_lv_exp)) * 100;

			return (int)growth_rate;
		}

		/// <summary>
		/// Same growth formula applied to spheres.
		/// </summary>
		public static int CalcGrowthRate(proto.SphrInfo before, proto.SphrInfo after)
		{
			if (before == null || after == null)
			{
				return 0;
			}

			float growth_rate = (after.lv - before.lv
					+ (float)after.now_lv_exp / (after.now_lv_exp + after.next_lv_exp)
					- (float)before.now_lv_exp / (before.now_lv_exp + before.next_lv_exp)) * 100;

			return (int)growth_rate;
		}

		/// <summary>
		/// Same growth formula applied to buddies.
		/// </summary>
		public static int CalcGrowthRate(proto.BuddyInfo before, proto.BuddyInfo after)
		{
			if (before == null || after == null)
			{
				return 0;
			}

			float growth_rate = (after.lv - before.lv
									+ (float)after.now_lv_exp / (after.now_lv_exp + after.next_lv_exp)
									- (float)before.now_lv_exp / (before.now_lv_exp + before.next_lv_exp)) * 100;

			return (int)growth_rate;
		}

		/// <summary>
		/// For each material, adds the largest add_fame_ary entry among the base card's attribute
		/// bits. It also adds the material's own fame when the material shares same_cardid with the
		/// base. With entries of 5 and 8 on the base's two attributes, that material adds 8.
		/// </summary>
		public static int CalcAddFame(proto.CardInfo evo_base_card, proto.CardInfo[] mat_cards)
		{
			int add_fame = 0;

			if (evo_base_card == null
				|| mat_cards == null)
			{
				return add_fame;
			}

			if (mat_cards.Length <= 0)
			{
				return add_fame;
			}

			CardCsvData base_card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(evo_base_card.cardid);
			if (base_card_data == null)
			{
				return add_fame;
			}

			foreach (proto.CardInfo card in mat_cards)
			{
				if (card == null) continue;

				CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(card.cardid);
				CardFusionExtendData extend_data = TSingleton<CardFusionExtendDataContainer>.Instance.getExtendData(card.cardid);

				if (extend_data != null)
				{
					ATTR attr = base_card_data.GetAttr(false);
					int base_attr = CardUtility.toAttrBit(attr);

					int extend_fame = 0;

					// extend_fame starts at 0, so attribute entries that are zero or negative add
					// nothing.
					for (int base_attr_idx = 0; base_attr_idx < CardUtility.BASE_ATTR_NUM; ++base_attr_idx)
					{
						if (Global.bit_and(base_attr, base_attr_idx))
						{
							if (extend_data.add_fame_ary[base_attr_idx] > extend_fame)
							{
								extend_fame = extend_data.add_fame_ary[base_attr_idx];
							}
						}
					}
					add_fame += extend_fame;
				}

				// The same-name comparison runs for every material, whether or not it has
				// extension data, so one material can add both kinds of fame.
				if (base_card_data.same_cardid == card_data.same_cardid)
				{
					add_fame += card.fame;
				}
			}

			return add_fame;
		}

		/// <summary>
		/// Each uid/card-id pair is resolved through CardUtility.GetCardInfoFromID. Pairs that
		/// resolve to nothing are dropped before the array overload sums fame. Arrays of different
		/// lengths return 0.
		/// </summary>
		public static int CalcAddFame(proto.CardInfo evo_base_card, long[] mat_uids, int[] mat_card_ids)
		{
			if (mat_uids == null
				|| mat_card_ids == null)
			{
				return 0;
			}

			if (mat_uids.Length != mat_card_ids.Length)
			{
				return 0;
			}

			List<proto.CardInfo> mat_cards = new List<proto.CardInfo>();

			for (int i = 0; i < mat_uids.Length; ++i)
			{
				proto.CardInfo card = CardUtility.GetCardInfoFromID(mat_uids[i], mat_card_ids[i], 0);

				if (card != null)
				{
					mat_cards.Add(card);
				}
			}
			
			return CalcAddFame(evo_base_card, mat_cards.ToArray());
		}
	}
}
