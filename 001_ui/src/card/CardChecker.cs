/*
 * Builds the list of warnings to show before cards, spheres or buddies are used up as material, by
 * running each requested check over parallel arrays of unique IDs, deck slot numbers and per-item
 * kind flags. CheckCardUseWarning sends each CheckType to a private check that returns zero or
 * more WarningType values, and joins them in request order. Several checks read shared state from
 * the CardMgr, CardWarehouseMgr and CardFusionDataPool singletons, so the pool's base unique IDs,
 * base type and evolution index must be set before calling. The arrays are indexed together, so
 * deck_index and any flag array must be at least as long as unique_ids.
 */
using UnityEngine;
using System.Collections.Generic;
using proto;
using fusion;

namespace card {
	public static class CardChecker {

		/// <summary>
		/// Each value selects one private check; Rarity can add several warnings per call, every
		/// other check adds at most one.
		/// </summary>
		public enum CheckType {
			Rarity,
			Level,
			ExpOverFame,
			EvoOverFame,
			OverExp,
			UseDeck,
			LimitCount
		}

		/// <summary>
		/// カード使用時の警告チェック用
		/// </summary>
		/// <param name="a">チェックするタイプ</param>
		/// <param name="unique_ids">拡張データを見る場合は食材、進化の場合はベースになるカード</param>
		/// <param name="deck_index">それぞれのカードのデッキインデックス</param>
		/// <param name="is_fusion_arrey">それぞれのカードが拡張データの食材か</param>
		/// <param name="is_evo_arrey">それぞれのカードが進化の食材か</param>
		public static List<WarningType> CheckCardUseWarning (CheckType[] a, long[] unique_ids, int[] deck_index,
			bool[] is_fusion_arrey = null, bool[] is_evo_arrey = null) {

			// Output order follows the order of the request array, and a CheckType listed twice
			// runs twice and can add its warnings twice.
			List<WarningType> wt_list = new List<WarningType> ();
			foreach (CheckType check_type in a) {
				switch (check_type) {
				case CheckType.Rarity:
					wt_list.AddRange (RarityCheck (unique_ids, deck_index, is_fusion_arrey));
					break;
				case CheckType.Level:
					wt_list.AddRange (LevelCheck (unique_ids, deck_index, is_fusion_arrey, is_evo_arrey));
					break;
				case CheckType.EvoOverFame:
					wt_list.AddRange (EvoFameCheck (unique_ids, deck_index));
					break;
				case CheckType.ExpOverFame:
					wt_list.AddRange (ExpFameCheck (unique_ids, deck_index));
					break;
				case CheckType.UseDeck:
					wt_list.AddRange (UseDeckCheck (unique_ids, deck_index, is_fusion_arrey, is_evo_arrey));
					break;
				case CheckType.OverExp:
					wt_list.AddRange (ExpCheck (unique_ids, deck_index, is_fusion_arrey, is_evo_arrey));
					break;
				case CheckType.LimitCount:
					wt_list.AddRange (LimitCountCheck (unique_ids, deck_index, is_fusion_arrey, is_evo_arrey));
					break;
				default:
					break;
				}
			}

			return wt_list;
		}

		#region Rarity Check

		/// <summary>
		/// レアリティチェック
		/// </summary>
		/// <param name="unique_ids">拡張データを見る場合は食材、進化の場合はベースになるカード</param>
		/// <param name="deck_index">デッキスロットNo</param>
		/// <param name="is_fusion_array">それぞれのカードが拡張データの食材か</param>
		static List<WarningType> RarityCheck (long[] unique_ids, int[] deck_index, bool[] is_fusion_array) {
			List<WarningType> wt_list = new List<WarningType> ();

			// The outer loop walks rarities in this order, so all warnings for one rarity come
			// before those for the next.
			RARITY[] rarity = {
				RARITY.RARE,
				RARITY.SUPERRARE,
				RARITY.ULTRARARE,
				RARITY.MILLIONRARE,
				RARITY.EXRARE
			};
			// Plain cards warn only for these four rarities; a RARE card matches in
			// RarityEqualCheckFunc but adds nothing because RARE has no entry here.
			Dictionary<RARITY,WarningType> warning_card = new Dictionary<RARITY, WarningType> {
				{RARITY.SUPERRARE,WarningType.ExistSR},
				{RARITY.ULTRARARE,WarningType.ExistUR},
				{RARITY.MILLIONRARE,WarningType.ExistMR},
				{RARITY.EXRARE,WarningType.ExistMMR}
			};
			// Spheres warn only for RARE and MILLIONRARE; for example, an ULTRARARE sphere matches
			// its rarity but adds no warning.
			Dictionary<RARITY, WarningType> warning_sphere = new Dictionary<RARITY, WarningType> {
				{RARITY.RARE,WarningType.ExistSphereR},
				{RARITY.MILLIONRARE,WarningType.ExistSphereMR}
			};

			// A warning is added per matching item, so two SUPERRARE cards give ExistSR twice in
			// the result.
			foreach (RARITY r in rarity) {
				for (int i = 0; i < unique_ids.Length; i++) {
					// A slot number of 0 marks an empty entry and is skipped before any lookup.
					if (deck_index [i] == 0) {
						continue;
					}

					bool is_rarity_equal_check = false;
					// With a null flag array every item is treated as a card, never as a sphere.
					if (is_fusion_array != null && is_fusion_array [i]) {
						is_rarity_equal_check = SphereRarityEqualCheckFunc (unique_ids [i], deck_index [i], r);
					} else {
						is_rarity_equal_check = RarityEqualCheckFunc (unique_ids [i], deck_index [i], r);
					}

					if (is_rarity_equal_check) {
						if (is_fusion_array != null && is_fusion_array [i]) {
							if (warning_sphere.ContainsKey (r)) {
								wt_list.Add (warning_sphere [r]);
							}
						} else {
							if (warning_card.ContainsKey (r)) {
								wt_list.Add (warning_card [r]);
							}
						}
					}
				}
			}

			return wt_list;
		}

		/// <summary>
		/// レアリティ等しいかチェック
		/// </summary>
		static bool RarityEqualCheckFunc (long unique_id, int deck_index, RARITY check_rarity) {

			CardDataContainer cdc = CardDataContainer.instance;

			CardInfo ci = CardUtility.GetCardInfoFromID (unique_id, deck_index);
			if (ci == null) {
				return false;
			}
				
			// Items in a stacked deck slot never count for rarity, even when the card info lookup
			// succeeds.
			if (CardMgr.instance.isStackCard (deck_index)) {
				return false;
			}

			CardCsvData data = cdc.getCardCsvData (ci.cardid);
			if (data.rarity == (int)check_rarity) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// スフィアレアリティ等しいかチェック
		/// </summary>
		static bool SphereRarityEqualCheckFunc (long unique_id, int deck_index, RARITY check_rarity) {
			SphrContainer sc = SphrContainer.instance;

			SphrInfo si = CardMgr.instance.GetSphereInfo (unique_id);
			if (si == null) {
				return false;
			}

			SphrCsvData csv = sc.getData (si.sphrid);
			if (csv.rarity == (int)check_rarity) {
				return true;
			}
			return false;
		}

		#endregion

		#region Level Check

		/// <summary>
		/// レベルチェック
		/// </summary>
		static List<WarningType> LevelCheck (long[] unique_ids, int[] deck_index, bool[] is_fusion_array, bool[] is_buddy_array) {
			// Adds a single Level warning as soon as any item is above level 1, then stops
			// scanning.
			List<WarningType> wt_list = new List<WarningType> ();
			WarningType wt = WarningType.Level;

			for (int i = 0; i < unique_ids.Length; i++) {
				if (deck_index [i] == 0)
					continue;

				bool is_level_check = false;
				// The fusion flag wins over the buddy flag; an item with neither is looked up as a
				// card.
				if (is_fusion_array != null && is_fusion_array [i]) {
					is_level_check = SphereLevelCheckFunc (unique_ids [i], deck_index [i]);
				} else if (is_buddy_array != null && is_buddy_array [i]) {
					is_level_check = BuddyLevelCheckFunc (unique_ids [i], deck_index [i]);
				} else {
					is_level_check = LevelCheckFunc (unique_ids [i], deck_index [i]);
				}
				
				if (is_level_check) {
					wt_list.Add (wt);
					break;
				}
			}
			return wt_list;
		}

		/// <summary>
		/// レベルチェック族
		/// </summary>
		static bool LevelCheckFunc (long unique_id, int deck_index) {
			CardInfo ci = CardUtility.GetCardInfoFromID (unique_id, deck_index);
			if (ci == null) {
				return false;
			}

			// Level 1 is treated as untouched; anything higher means invested growth would be
			// lost.
			if (ci.lv > 1) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// スフィア
		/// </summary>
		static bool SphereLevelCheckFunc (long unique_id, int deck_index) {

			SphrInfo si = CardMgr.instance.GetSphereInfo (unique_id);
			if (si == null) {
				return false;
			}

			if (si.lv > 1) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// バディ
		/// </summary>
		static bool BuddyLevelCheckFunc (long unique_id, int type) {

			BuddyInfo bi = CardMgr.instance.GetBuddyInfo (unique_id);
			if (bi == null) {
				return false;
			}

			if (bi.lv > 1) {
				return true;
			}
			return false;
		}

		#endregion

		#region Exp Fame Check

		/// <summary>
		/// 名声オーバー
		/// </summary>
		static List<WarningType> ExpFameCheck (long[] unique_ids, int[] deck_index) {
			// Wraps the boolean result so it can be appended like the list-returning checks.
			List<WarningType> wt_list = new List<WarningType> ();
			if (ExpFameCheckFunc (unique_ids, deck_index)) {
				wt_list.Add (WarningType.ExpOverFame);
			}
			return wt_list;
		}

		/// <summary>
		/// 名声オーバーチェック
		/// </summary>
		static bool ExpFameCheckFunc (long[] unique_ids, int[] deck_index) {
			CardMgr cm = CardMgr.instance;
			CardWarehouseMgr cwm = CardWarehouseMgr.instance;
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;

			// Only applies when the fusion pool's base is a card; otherwise no fame warning is
			// produced.
			if (!card_fusion_data_pool.IsCard) {
				return false;
			}

			CardInfo base_ci = cm.GetCardInfoFromUniqID (card_fusion_data_pool.ExpBaseUniqueID);
			CardCsvData base_ccd = CardDataContainer.instance.getCardCsvData (base_ci.cardid);

			// base_fame starts at the base card's current fame and gains the fame each qualifying
			// material would add; it is compared with the master data limit at the end.
			int base_fame = base_ci.fame;
			int base_csv_fame = base_ccd.fame_max;

			for (int i = 0; i < unique_ids.Length; i++) {
				long unique_id = unique_ids [i];
				// A unique ID of 0 is an empty entry; the card is looked up in CardMgr first and
				// then in the warehouse, and entries found in neither are skipped.
				if (unique_id == 0) {
					continue;
				}

				CardInfo ci = cm.GetCardInfoFromUniqID (unique_id);
				if (ci == null) {
					ci = cwm.GetCardInfoFromUniqID (unique_id);
					if (ci == null) {
						continue;
					}
				}

				// Only materials that FusionChecker accepts as fame-up for this base add their own
				// fame.
				if (FusionChecker.IsFameUpCard(base_ci.cardid,ci.cardid)) {
					base_fame += ci.fame;
				}
			}

			// Stacked deck slots are read by slot number rather than by unique ID, and only
			// stacked slots are counted in this loop.
			for (int i = 0; i < deck_index.Length; i++) {
				int deck_slot_num = deck_index [i];
				if (deck_slot_num == 0) {
					continue;
				}
				if (!cm.isStackCard (deck_slot_num)) {
					continue;
				}
				CardInfo ci = cm.GetCardInfo (deck_slot_num);
				if (ci == null) {
					continue;
				}
				if (FusionChecker.IsFameUpCard(base_ci.cardid,ci.cardid)) {
					CardFusionExtendData d = CardFusionExtendDataContainer.instance.getExtendData (ci.cardid);
					if (d != null) {
						ATTR a = base_ccd.GetAttr ();
						int attr = CardUtility.toAttrBit (a);//ベース
						int fame = 0;
						// Takes the largest add_fame_ary entry over the attribute indices that
						// Global.bit_and accepts against the base's attribute bits; for example,
						// if indices 0 and 2 pass with entries 5 and 8, fame becomes 8.
						for (int j = 0; j < CardUtility.BASE_ATTR_NUM; j++) {
							if (Global.bit_and (attr, j) && d.add_fame_ary [j] > fame) {
								fame = d.add_fame_ary [j];
							}
						}

						if (fame > 0) {
							base_fame += fame;
						}
					}
				}
			}

			// The limit itself is allowed: with fame_max 100, a base at 90 plus a material adding
			// 10 reaches exactly 100 and gives no warning, while one adding 15 gives 105 and
			// warns.
			if (base_fame > base_csv_fame) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 名声オーバー(進化版)
		/// </summary>
		static List<WarningType> EvoFameCheck (long[] unique_ids, int[] deck_index) {
			// Stops at the first material whose fame is over the limit, so at most one EvoOverFame
			// is returned.
			List<WarningType> wt_list = new List<WarningType> ();

			for (int i = 0; i < unique_ids.Length; i++) {
				if (deck_index [i] == 0) {
					continue;
				}
				// The array position i is passed on as the material slot, so item i is compared
				// with the i-th evolution material requirement.
				if (EvoFameCheckFunc (unique_ids [i], deck_index [i], i)) {
					wt_list.Add (WarningType.EvoOverFame);
					break;
				}
			}
			return wt_list;
		}
		
		/// <summary>
		/// 名声オーバーチェック(進化版)
		/// </summary>
		static bool EvoFameCheckFunc (long unique_id, int deck_index, int base_deck_index) {
			CardMgr cm = CardMgr.instance;
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;
			// Runs only when the fusion pool's base is a card and the chosen evolution of the
			// evolution base is of GOD type.
			if (!card_fusion_data_pool.IsCard) {
				return false;
			}

			CardInfo base_ci = cm.GetCardInfoFromUniqID (card_fusion_data_pool.EvoBaseUniqueID);
			if (CardUtility.GetEvolutionType (base_ci.cardid, card_fusion_data_pool.EvoIndex) != EVOLUTION_TYPE.GOD) {
				return false;
			}

			CardInfo ci = CardUtility.GetCardInfoFromID (unique_id, deck_index);
			if (ci == null) {
				return false;
			}
			CardEvoCsvData.EvoInfo.MatInfo[] mats = CardUtility.GetEvolutionMaterialInfos (base_ci.cardid, card_fusion_data_pool.EvoIndex);
			// Warns when the material's fame is above the fame this evolution slot asks for; equal
			// fame does not warn.
			if (ci.fame > mats [base_deck_index].fame) {
				return true;
			}
			return false;
		}


		#endregion

		#region Use Deck Check

		/// <summary>
		/// デッキ使用中チェック
		/// </summary>
		static List<WarningType> UseDeckCheck (long[] unique_ids, int[] deck_index, bool[] is_fusion_array, bool[] is_buddy_array) {
			// Adds one UseDeck warning if any item is placed in a deck, using the same flag
			// routing as LevelCheck.
			List<WarningType> wt_list = new List<WarningType> ();
			WarningType wt = WarningType.UseDeck;

			for (int i = 0; i < unique_ids.Length; i++) {
				if (deck_index [i] == 0)
					continue;

				bool is_use_check = false;
				if (is_fusion_array != null && is_fusion_array [i]) {
					is_use_check = SphereUseDeckCheckFunc (unique_ids [i], deck_index [i]);
				} else if (is_buddy_array != null && is_buddy_array [i]) {
					is_use_check = BuddyUseDeckCheckFunc (unique_ids [i], deck_index [i]);
				} else {
					is_use_check = UseDeckCheckFunc (unique_ids [i], deck_index [i]);
				}

				if (is_use_check) {
					wt_list.Add (wt);
					break;
				}
			}
			return wt_list;
		}

		/// <summary>
		/// カードがデッキで使用中かチェック
		/// </summary>
		static bool UseDeckCheckFunc (long unique_id, int deck_index) {
			// The deck slot number is passed through with the unique ID; how it is used is up to
			// CardMgr.
			return CardMgr.instance.isUseCard (unique_id, deck_index);
		}

		/// <summary>
		/// スフィアがデッキで使用中かチェック
		/// </summary>
		static bool SphereUseDeckCheckFunc (long unique_id, int deck_index) {
			return CardMgr.instance.isUseSphereDeck (unique_id, deck_index);
		}

		/// <summary>
		/// バディがデッキで使用中かチェック
		/// </summary>
		static bool BuddyUseDeckCheckFunc (long unique_id, int deck_index) {
			return CardMgr.instance.isUseBuddyDeck (unique_id, deck_index);
		}

		#endregion

		#region Exp Check

		/// <summary>
		/// 経験値オーバー or カードが邪魔になるかチェック
		/// </summary>
		static List<WarningType> ExpCheck (long[] unique_ids, int[] deck_index, bool[] is_fusion_arrey, bool[] is_evo_arrey) {
			// Wraps the boolean result of ExpCheckFunc so it can be appended like the other
			// checks.
			List<WarningType> wt_list = new List<WarningType> ();
			if (ExpCheckFunc (unique_ids, deck_index, is_fusion_arrey, is_evo_arrey)) {
				wt_list.Add (WarningType.OverExp);
			}
			return wt_list;
		}

		/// <summary>
		/// 経験値チェック
		/// </summary>
		static bool ExpCheckFunc (long[] unique_ids, int[] deck_index, bool[] is_fusion_arrey, bool[] is_evo_arrey) {
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;
			// The pool's base type chooses the calculation: spheres use the fusion flags, buddies
			// use the evolution flags, and any other base type is handled as a card.
			switch (card_fusion_data_pool.BaseType) {
			case CardFusionDataPool.BASE_TYPE.SPHERE:
				return SphereExpCheckFunc (unique_ids, deck_index, is_fusion_arrey);
			case CardFusionDataPool.BASE_TYPE.BUDDY:
				return BuddyExpCheckFunc (unique_ids, deck_index, is_evo_arrey);
			default:
				return CardExpCheckFunc (unique_ids, deck_index);
			}
		}

		/// <summary>
		/// カード経験値チェック
		/// </summary>
		static bool CardExpCheckFunc (long[] unique_ids, int[] deck_index) {
			CardMgr cm = CardMgr.instance;
			CardWarehouseMgr cwm = CardWarehouseMgr.instance;
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;

			CardInfo base_ci = cm.GetCardInfoFromUniqID (card_fusion_data_pool.ExpBaseUniqueID);

			CardCsvData base_ccd = CardDataContainer.instance.getCardCsvData (base_ci.cardid);

			// Materials are gathered into three lists and joined as owned cards, then warehouse
			// cards, then stacked deck slots; this order decides when the max-level test below
			// triggers.
			List<CardInfo> info_list = new List<CardInfo> ();
			List<CardInfo> use_list = new List<CardInfo> ();
			List<CardInfo> stack_list = new List<CardInfo> ();
			List<CardInfo> uninstall_list = new List<CardInfo> ();

			for (int i = 0; i < unique_ids.Length; i++) {
				long unique_id = unique_ids [i];
				if (unique_id == 0) {
					continue;
				}

				CardInfo ci = cm.GetCardInfoFromUniqID (unique_id);
				if (ci == null) {
					ci = cwm.GetCardInfoFromUniqID (unique_id);
					if (ci == null) {
						continue;
					}
					uninstall_list.Add (ci);
				} else {
					use_list.Add (ci);
				}
			}

			for (int i = 0; i < deck_index.Length; i++) {
				int deck_slot_num = deck_index [i];
				if (deck_slot_num == 0) {
					continue;
				}
				if (!cm.isStackCard (deck_slot_num)) {
					continue;
				}
				CardInfo ci = cm.GetCardInfo (deck_slot_num);
				if (ci == null) {
					continue;
				}
				stack_list.Add (ci);
			}

			info_list.AddRange (use_list);
			info_list.AddRange (uninstall_list);
			info_list.AddRange (stack_list);

			int base_max_lv = base_ci.lv_max;
            int base_exp_table_id =  base_ccd.exp_table_id;
			int fame_offset = 0;
			int exp_offset = 0;
			// Before each material is added, the level reached by the base's exp plus everything
			// gathered so far is tested; if it already reaches the base's max level, this material
			// would be wasted and the method returns true.
			for (int i = 0; i < info_list.Count; i++) {
                
				if (FusionChecker.IsFameUpCard (base_ci.cardid, info_list [i].cardid)) {
					// Fame-up materials are tested and counted only while the base is not at max
					// level; once it is, they are skipped without a warning.
					if (!CardMgr.isLvMax (base_ci)) {
						if (base_max_lv <= CardUtility.GetLevelFromTotalExp (base_exp_table_id, base_ci.exp + fame_offset + exp_offset, base_max_lv, false)) {
							return true;
						}
						// Both offsets are summed into the same total, so keeping them apart only
						// affects which branch adds exp.
						exp_offset += info_list [i].add_exp;
					}
				} else {
					// Other materials are always tested; for example, a base already at max level
					// warns at the first such material because the total already reaches
					// base_max_lv.
					if (base_max_lv <= CardUtility.GetLevelFromTotalExp (base_exp_table_id, base_ci.exp + fame_offset + exp_offset, base_max_lv, false)) {
						return true;
					}
					fame_offset += info_list [i].add_exp;
				}
			}

			// Since each test comes before adding, the last material's exp is counted but never
			// tested, so a single material warns only if the base is already at max level.
			return false;
		}

		/// <summary>
		/// スフィア経験値チェック
		/// </summary>
		static bool SphereExpCheckFunc (long[] unique_ids, int[] deck_index, bool[] is_fusion_arrey) {
			CardMgr cm = CardMgr.instance;
			CardWarehouseMgr cwm = CardWarehouseMgr.instance;
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;

			SphrInfo base_si = cm.GetSphereInfo (card_fusion_data_pool.ExpBaseUniqueID);
			SphrCsvData base_csv = SphrContainer.instance.getData (base_si.sphrid);

			// Sphere materials come from unique IDs flagged as fusion items, and card materials
			// come from unflagged stacked deck slots; unflagged unique IDs are ignored.
			List<CardInfo> card_list = new List<CardInfo> ();
			List<SphrInfo> sphere_list = new List<SphrInfo> ();

			for (int i = 0; i < unique_ids.Length; i++) {
				long unique_id = unique_ids [i];
				if (unique_id == 0) {
					continue;
				}
				if (is_fusion_arrey != null && is_fusion_arrey [i]) {
					SphrInfo si = cm.GetSphereInfo (unique_id);
					if (si == null) {
						continue;
					}
					sphere_list.Add (si);
				}
			}

			for (int i = 0; i < deck_index.Length; i++) {
				int deck_slot_num = deck_index [i];
				if (deck_slot_num == 0) {
					continue;
				}
				if (is_fusion_arrey != null && is_fusion_arrey [i]) {
					continue;
				}
				if (!cm.isStackCard (deck_slot_num)) {
					continue;
				}
				CardInfo ci = cm.GetCardInfo (deck_slot_num);
				if (ci == null) {
					continue;
				}
				card_list.Add (ci);
			}

			int base_max_lv = base_csv.max_level;
		    int base_exp_table_id = base_csv.exp_table_id;
			int exp_offset = 0;
			// Spheres are tested and added first, then cards, with one running offset; each test
			// comes before that material's exp is added.
			for (int i = 0; i < sphere_list.Count; i++) {
                if (base_max_lv <= CardUtility.GetLevelFromTotalExp(base_exp_table_id, base_si.exp + exp_offset, base_max_lv, true))
                {
					return true;
				}
				exp_offset += sphere_list [i].add_exp;
			}

			for (int i = 0; i < card_list.Count; i++) {
                if (base_max_lv <= CardUtility.GetLevelFromTotalExp(base_exp_table_id, base_si.exp + exp_offset, base_max_lv, true))
                {
					return true;
				}
				exp_offset += card_list[i].add_exp;
			}

			return false;
		}

		/// <summary>
		/// バディ経験値チェック
		/// </summary>
		static bool BuddyExpCheckFunc (long[] unique_ids, int[] deck_index, bool[] is_buddy_array) {
			CardMgr cm = CardMgr.instance;
			CardWarehouseMgr cwm = CardWarehouseMgr.instance;
			CardFusionDataPool card_fusion_data_pool = CardFusionDataPool.instance;

			BuddyInfo base_si = cm.GetBuddyInfo (card_fusion_data_pool.ExpBaseUniqueID);
			BuddyCsvData base_csv = BuddyDataContainer.instance.getBuddyCsvData (base_si.buddyid);

			// Same plan as the sphere check, with the evolution flags marking buddy materials and
			// buddy master data giving max level and exp table.
			List<CardInfo> card_list = new List<CardInfo> ();
			List<BuddyInfo> buddy_list = new List<BuddyInfo> ();

			for (int i = 0; i < unique_ids.Length; i++) {
				long unique_id = unique_ids [i];
				if (unique_id == 0) {
					continue;
				}
				if (is_buddy_array != null && is_buddy_array [i]) {
					BuddyInfo bi = cm.GetBuddyInfo (unique_id);
					if (bi == null) {
						continue;
					}
					buddy_list.Add (bi);
				}
			}

			for (int i = 0; i < deck_index.Length; i++) {
				int deck_slot_num = deck_index [i];
				if (deck_slot_num == 0) {
					continue;
				}
				if (is_buddy_array != null && is_buddy_array [i]) {
					continue;
				}
				if (!cm.isStackCard (deck_slot_num)) {
					continue;
				}
				CardInfo ci = cm.GetCardInfo (deck_slot_num);
				if (ci == null) {
					continue;
				}
				card_list.Add (ci);
			}

			int base_max_lv = base_csv.lv_max;
            int base_exp_table_id = base_csv.exp_table_id;
			int exp_offset = 0;
			for (int i = 0; i < buddy_list.Count; i++) {
                if (base_max_lv <= CardUtility.GetLevelFromTotalExp(base_exp_table_id, base_si.exp + exp_offset, base_max_lv, true))
                {
					return true;
				}
				exp_offset += buddy_list [i].add_exp;
			}

			for (int i = 0; i < card_list.Count; i++) {
                if (base_max_lv <= CardUtility.GetLevelFromTotalExp(base_exp_table_id, base_si.exp + exp_offset, base_max_lv, true))
                {
					return true;
				}
				exp_offset += card_list [i].add_exp;
			}

			return false;
		}

		#endregion

		#region Limit Count Check

		/// <summary>
		/// 限界突破数がい以上チェック
		/// </summary>
		static List<WarningType> LimitCountCheck (long[] unique_ids, int[] deck_index, bool[] is_fusion_arrey, bool[] is_evo_arrey) {
			// Only sphere or buddy items are tested; an item with neither flag leaves
			// is_level_check false and never warns.
			List<WarningType> wt_list = new List<WarningType> ();
			WarningType wt = WarningType.LimitCount;

			for (int i = 0; i < unique_ids.Length; i++) {
				if (deck_index [i] == 0)
					continue;

				bool is_level_check = false;
				if (is_fusion_arrey != null && is_fusion_arrey [i]) {
					is_level_check = SphereLimitCountCheckFunc (unique_ids [i], deck_index [i]);
				} else if (is_evo_arrey != null && is_evo_arrey [i]) {
					is_level_check = BuddyLimitCountCheckFunc (unique_ids [i], deck_index [i]);
				}

				if (is_level_check) {
					wt_list.Add (wt);
					// One LimitCount warning is enough; scanning stops at the first hit.
					break;
				}
			}
			return wt_list;
		}

		/// <summary>
		/// 拡張を確認中のスロットのスフィアの限界突破数が０以上かチェック
		/// </summary>
		static bool SphereLimitCountCheckFunc (long unique_id, int deck_index) {
			SphrContainer sc = SphrContainer.instance;

			SphrInfo si = CardMgr.instance.GetSphereInfo (unique_id);
			if (si == null) {
				return false;
			}

			// Reads evo_count from the sphere's master data row found through its sphrid, not from
			// the owned SphrInfo.
			SphrCsvData csv = sc.getData (si.sphrid);
			if (csv.evo_count > 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 進化を確認中のスロットのバディの限界突破数が０以上かチェック
		/// </summary>
		static bool BuddyLimitCountCheckFunc (long unique_id, int deck_index) {
			BuddyDataContainer bdc = BuddyDataContainer.instance;

			BuddyInfo bi = CardMgr.instance.GetBuddyInfo (unique_id);
			if (bi == null) {
				return false;
			}

			BuddyCsvData csv = bdc.getBuddyCsvData (bi.buddyid);
			// Reads limit_count from the buddy's master data row found through its buddyid; any
			// value above 0 warns.
			if (csv.limit_count > 0) {
				return true;
			}
			return false;
		}

		#endregion

	}
}
