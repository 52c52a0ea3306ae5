/*
 * Decides whether a card, sphere or buddy can currently be powered up or evolved, and whether a
 * given material may be used. The checks combine owned items from CardMgr, master data from the
 * CSV containers, the player's gold from GameMgr and prices from FusionCalculator. The
 * evolution-material checks also read the selection state held in the CardFusionDataPool
 * singleton: the base id, evolution index, current slot and chosen ids. The ErrorType methods
 * return at the first condition that fails, in a fixed order, and return ErrorType.None when every
 * check passes.
 */
namespace fusion
{
	using System;
	using System.Linq;

	public static class FusionChecker
	{
		/// <summary>
		/// A sphere qualifies when it is owned, its data is of type CHALICE and its level is below
		/// max_level. The level comes from the owned sphere, but max_level comes from the data for
		/// base_card_id. A card qualifies only if its mat_type is NONE, and then if it is below
		/// lv_max or below the data's fame_max.
		/// </summary>
		public static bool IsPowerupPossible(long base_uniq_id, int base_card_id, bool is_sphere)
		{
			if (is_sphere)
			{
				CardMgr cardMgr = TSingleton<CardMgr>.Instance;

				proto.SphrInfo sphere = cardMgr.GetSphereInfo(base_uniq_id);

				if (sphere == null)
				{
					return false;
				}

				SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(base_card_id);

				if (data == null)
				{
					return false;
				}

				return data.type == SPHR_TYPE.CHALICE && sphere.lv < data.max_level;
			}
			else
			{
				proto.CardInfo card = CardUtility.GetCardInfoFromID(base_uniq_id, base_card_id, 1);

				if (card == null)
				{
					return false;
				}

				CardCsvData data = TSingleton<CardDataContainer>.Instance.getCardCsvData(card.cardid);

				if (data.mat_type != CARD_MATERIAL_TYPE.NONE)
				{
					return false;
				}

				return card.lv < card.lv_max || card.fame < data.fame_max;
			}
		}

		/// <summary>
		/// The owned buddy's level is compared with lv_max from the data for the buddy_id argument,
		/// not for the buddy's own id.
		/// </summary>
		public static bool IsBuddyPowerupPossible(long base_uniq_id, int buddy_id)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			proto.BuddyInfo buddy = cardMgr.GetBuddyInfo(base_uniq_id);

			if (buddy == null)
			{
				return false;
			}

			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy_id);

			if (data == null)
			{
				return false;
			}

			return buddy.lv < data.lv_max;
		}

		/// <summary>
		/// The GetCardTypeNum check runs first, so LessTenType is reported even when the base is 0
		/// or the material list is empty. Gold must cover the base price times the material count:
		/// 3 materials at 100 need 300 gold.
		/// </summary>
		public static ErrorType IsExpFusionable(long base_uniq_id, long[] mat_uniq_ids, bool is_sphere)
		{
			if (CardUtility.GetCardTypeNum(mat_uniq_ids) < 10)
			{
				return ErrorType.LessTenType;
			}

			if (base_uniq_id == 0)
			{
				return ErrorType.NoBase;
			}

			if (mat_uniq_ids.Length == 0)
			{
				return ErrorType.NoMaterial;
			}

			if (TSingleton<GameMgr>.Instance.user_info.gold < FusionCalculator.CalcExpPrice(base_uniq_id, mat_uniq_ids.Length, is_sphere))
			{
				return ErrorType.NoMoney;
			}

			return ErrorType.None;
		}

		/// <summary>
		/// Same order as IsExpFusionable, but the count threshold comes from
		/// GameMgr.GetUnlockBurstArthurNum instead of the fixed 10.
		/// </summary>
		public static ErrorType IsBuddyExpFusionable(long base_uniq_id, long[] mat_uniq_ids)
		{
			int unlockNum = TSingleton<GameMgr>.Instance.GetUnlockBurstArthurNum();
			if (CardUtility.GetBuddyTypeNum(mat_uniq_ids) < unlockNum)
			{
				return ErrorType.LessUnlockNum;
			}

			if (base_uniq_id == 0)
			{
				return ErrorType.NoBase;
			}

			if (mat_uniq_ids.Length == 0)
			{
				return ErrorType.NoMaterial;
			}

			if (TSingleton<GameMgr>.Instance.user_info.gold < FusionCalculator.CalcBuddyExpPrice(base_uniq_id, mat_uniq_ids.Length))
			{
				return ErrorType.NoMoney;
			}

			return ErrorType.None;
		}

		/// <summary>
		/// Returns true as soon as the extension data gives a positive fame for any attribute bit
		/// of the base. Only otherwise does it fall back to comparing same_cardid.
		/// </summary>
		public static bool IsFameUpCard(int base_card_id, int mat_card_id)
		{
			CardCsvData base_card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(base_card_id);
			CardFusionExtendData extend_data = TSingleton<CardFusionExtendDataContainer>.Instance.getExtendData(mat_card_id);

			if (extend_data != null)
			{
				ATTR attr = base_card_data.GetAttr(false);
				int base_attr = CardUtility.toAttrBit(attr);

				int extend_fame = 0;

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

				if (extend_fame > 0)
				{
					return true;
				}
			}

			CardCsvData mat_card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(mat_card_id);

			return base_card_data.same_cardid == mat_card_data.same_cardid;

		}

		/// <summary>
		/// True when at least one route in the card's evo_infos has a non-zero target cardid.
		/// Missing, null or empty evolution data gives false.
		/// </summary>
		public static bool IsExistFutureEvolutionCard(long base_uniq_id, int base_card_id)
		{
			proto.CardInfo base_card = CardUtility.GetCardInfoFromID(base_uniq_id, base_card_id, 0);
			if (base_card == null)
			{
				return false;
			}

			CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(base_card.cardid);
			if (evo_data == null)
			{
				return false;
			}

			if (evo_data.evo_infos == null)
			{
				return false;
			}

			if (evo_data.evo_infos.Length == 0)
			{
				return false;
			}

			return System.Linq.Enumerable.Any(evo_data.evo_infos, evo_info => evo_info.cardid != 0);
		}

		/// <summary>
		/// A sphere can evolve exactly when its master data has a non-zero evo_id.
		/// </summary>
		public static bool IsExistFutureEvolutionSphere(long base_uniq_id)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			proto.SphrInfo sphere = cardMgr.GetSphereInfo(base_uniq_id);
			if (sphere == null)
			{
				return false;
			}

			SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(sphere.sphrid);
			if (data == null)
			{
				return false;
			}

			if (data.evo_id == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A buddy can evolve through either evo_id or overlimit_item; these are the same two cases
		/// CalcBuddyEvoPrice prices.
		/// </summary>
		public static bool IsExistFutureEvolutionBuddy(long base_uniq_id)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			proto.BuddyInfo buddy = cardMgr.GetBuddyInfo(base_uniq_id);
			if (buddy == null)
			{
				return false;
			}

			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy.buddyid);
			if (data == null)
			{
				return false;
			}

			if (data.evo_id == 0 && data.overlimit_item == 0)
			{
				return false;
			}

			return true;
		}

		public static bool IsUsableEvoMaterial(long material_uniq_id, int mat_card_id)
		{
			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
			// Uses the pool's evolution base as the base id.
			return IsUsableEvoMaterial(pool.EvoBaseUniqueID, material_uniq_id, mat_card_id);
		}

		public static bool IsUsableEvoMaterial(long base_uniq_id, long material_uniq_id, int mat_card_id)
		{
			// A stack card cannot be its own material. The pool must be ready, and the slot
			// checked is pool.CurrentMaterialSlot within the material list of route pool.EvoIndex.
			if (base_uniq_id == material_uniq_id && TSingleton<CardMgr>.Instance.isStackCard(mat_card_id))
			{
				return false;
			}

			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;

			if (!pool.is_ready)
			{
				return false;
			}

			proto.CardInfo base_card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(base_uniq_id);

			CardEvoCsvData.EvoInfo.MatInfo[] material_infos = CardUtility.GetEvolutionMaterialInfos(base_card.cardid, pool.EvoIndex);
			CardEvoCsvData.EvoInfo.MatInfo mat_info = material_infos[pool.CurrentMaterialSlot];

			return IsUsableEvoMaterial(mat_info, material_uniq_id, mat_card_id);
		}

		/// <summary>
		/// A material is usable only when its resolved cardid equals the slot's required cardid;
		/// fame and lock are not checked here.
		/// </summary>
		public static bool IsUsableEvoMaterial(CardEvoCsvData.EvoInfo.MatInfo mat_info, long material_uniq_id, int mat_card_id)
		{
			proto.CardInfo mat_card = CardUtility.GetCardInfoFromID(material_uniq_id, mat_card_id, 0);
			if (mat_card == null)
			{
				return false;
			}

			if (mat_card.cardid == mat_info.cardid)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Counts the cards from GetCardInfoArray(evo_num) that fit the pool's current base and
		/// slot.
		/// </summary>
		public static int GetUsableMaterialNum(int evo_num)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			proto.CardInfo[] cards = cardMgr.GetCardInfoArray(evo_num);
			if (cards == null)
			{
				return 0;
			}

			return cards.Where(a => IsUsableEvoMaterial(a.uniqid, a.cardid)).Count();
		}

		/// <summary>
		/// A card already placed in the current slot may be chosen again. Otherwise it is allowed
		/// when more copies are owned than the slots already using it: owning 3 with 2 in use
		/// returns true.
		/// </summary>
		public static bool IsUsableEvoMaterialCardNum(int mat_card_id)
		{
			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
			int mat_idx = pool.CurrentMaterialSlot;

			if (pool.EvoMaterialCardIDArray[mat_idx] == mat_card_id)
			{
				return true;
			}

			int excluded_card_num = pool.EvoMaterialSelectCardIDArray.Count(a => a == mat_card_id);
			int use_mat_card_id_num = pool.EvoMaterialCardIDArray.Count(a => a == mat_card_id);
			int card_num = CardUtility.GetCardNumFromID(mat_card_id);

			if (card_num > use_mat_card_id_num)
			{
				return true;
			}

			// Otherwise allowed while the owned count covers the copies the evolution asks for.
			return card_num >= excluded_card_num;
		}

		/// <summary>
		/// For cards, each evolution route is tried in order, and true is returned for the first
		/// one whose materials are all present, whose GOD-type fame requirements are met and whose
		/// price the player's gold covers.
		/// </summary>
		public static bool IsEvolutionPossible(long base_uniq_id, bool is_sphere = false)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;
			proto.UserInfo userInfo = TSingleton<GameMgr>.Instance.user_info;

			if (!is_sphere)
			{
				if (!IsExistFutureEvolutionCard(base_uniq_id, 0))
				{
					return false;
				}

				proto.CardInfo card = CardUtility.GetCardInfoFromID(base_uniq_id, 0, 0);

				if (card == null)
				{
					return false;
				}

				CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(card.cardid);

				for (int evo_num = 0; evo_num < evo_data.evo_infos.Length; ++evo_num)
				{
					CardEvoCsvData.EvoInfo evo_info = evo_data.evo_infos[evo_num];
					CardEvoCsvData.EvoInfo.MatInfo[] material_infos = CardUtility.GetEvolutionMaterialInfos(card.cardid, evo_num);
					// Material ids are looked up for this route, with the base's unique id passed
					// in an array alongside the slot requirements.
					long[] mat_uniq_ids = CardUtility.GetEvoMatUniqueIDs(material_infos, new long[] { base_uniq_id });
					int[] mat_card_ids = CardUtility.GetEvoMatCardIDs(material_infos);

					//素材カードが全部あるかチェックして、素材カードがない場合はfalse
					bool is_material_filled = true;

					for (int idx = 0; idx < material_infos.Length; ++idx)
					{
						if (material_infos[idx].cardid != 0)
						{
							// A required slot counts as empty only when both its uid and its card
							// id are 0, so a card id on its own fills it.
							if (0 == mat_uniq_ids[idx] && 0 == mat_card_ids[idx])
							{
								is_material_filled = false;
							}
						}
					}

					//進化条件満たしているかチェック
					bool is_possible = true;

					if (evo_info.type == EVOLUTION_TYPE.GOD)
					{
						for (int idx = 0; idx < material_infos.Length; ++idx)
						{
							// Slots without a uid skip the fame check, so card-id-only materials
							// never block a GOD evolution here.
							if (0 == mat_uniq_ids[idx])
							{
								continue;
							}

							proto.CardInfo mat_card = cardMgr.GetCardInfoFromUniqID(mat_uniq_ids[idx]);

							if (mat_card == null)
							{
								continue;
							}

							if (mat_card.fame < material_infos[idx].fame)
							{
								is_possible = false;
							}
						}
					}

					//進化可能かチェック
					if (is_material_filled && is_possible && evo_info.price <= userInfo.gold)
					{
						return true;
					}
				}
			}
			else
			{
				if (!IsExistFutureEvolutionSphere(base_uniq_id))
				{
					return false;
				}

				proto.SphrInfo sphere = cardMgr.GetSphereInfo(base_uniq_id);
				if (sphere == null)
				{
					return false;
				}

				SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(sphere.sphrid);

				if (data == null)
				{
					return false;
				}

				if (data.evo_id == 0)
				{
					return false;
				}

				// Evolution needs either a count above 1 from GetSphrInfoArrayFromSameSphrID or at
				// least one SPHR_EVOLUTION stack card, plus enough gold. && binds tighter than ||,
				// so this is (spheres > 1) || (cards > 0).
				proto.SphrInfo[] same_spheres = cardMgr.GetSphrInfoArrayFromSameSphrID(data.id);
				proto.CardInfo[] same_cards = cardMgr.GetStackCardInfoArray(CARD_MATERIAL_TYPE.SPHR_EVOLUTION);

				if (same_spheres != null && same_spheres.Length > 1 ||
					(same_cards != null && same_cards.Length > 0))
				{
					if (FusionCalculator.CalcSphereEvoPrice(base_uniq_id) <= userInfo.gold)
					{
						return true;
					}
				}
			}

			return false;
		}

		public static bool IsBuddyEvolutionPossible(long base_uniq_id)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;
			proto.UserInfo userInfo = TSingleton<GameMgr>.Instance.user_info;


			if (!IsExistFutureEvolutionBuddy(base_uniq_id))
			{
				return false;
			}

			proto.BuddyInfo buddy = cardMgr.GetBuddyInfo(base_uniq_id);
			if (buddy == null)
			{
				return false;
			}

			BuddyCsvData data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy.buddyid);
			if (data == null)
			{
				return false;
			}

			if (data.evo_id == 0 && data.overlimit_item == 0)
			{
				return false;
			}


			// Same rule as the sphere branch of IsEvolutionPossible, using buddies and
			// BUDDY_EVOLUTION stack cards.
			proto.BuddyInfo[] same_buddys = cardMgr.GetBuddyInfoArrayFromSameBuddyID(data.id);
			proto.CardInfo[] same_cards = cardMgr.GetStackCardInfoArray(CARD_MATERIAL_TYPE.BUDDY_EVOLUTION);

			if (same_buddys != null && same_buddys.Length > 1 ||
				(same_cards != null && same_cards.Length > 0))
			{
				if (FusionCalculator.CalcBuddyEvoPrice(base_uniq_id) <= userInfo.gold)
				{
					return true;
				}
			}

			return false;
		}

		public static ErrorType IsEvoFusionable(long base_uniq_id, long[] mat_uniq_ids, int[] mat_card_ids, int evoNum, int buddy_idx = -1)
		{
			if (base_uniq_id == 0)
			{
				return ErrorType.NoBase;
			}

			// The checks depend on pool.BaseType; any base type other than CARD or SPHERE returns
			// None once the base is non-zero.
			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			if (pool.BaseType == CardFusionDataPool.BASE_TYPE.CARD)
			{
				// Checks for cards run in this order: type count, array lengths, each slot's
				// presence, fame and lock, all-empty input, level max, gold, then deck validity.
				if (CardUtility.GetCardTypeNum(mat_uniq_ids) < 10)
				{
					return ErrorType.LessTenType;
				}

				proto.CardInfo card = cardMgr.GetCardInfoFromUniqID(base_uniq_id);
				CardEvoCsvData.EvoInfo.MatInfo[] material_infos = CardUtility.GetEvolutionMaterialInfos(card.cardid, evoNum);
				EVOLUTION_TYPE evoType = CardUtility.GetEvolutionType(card.cardid, evoNum);

				// Both arrays need at least one entry per material slot, so the indexed reads
				// below stay in range.
				if (mat_uniq_ids.Length < material_infos.Length || mat_card_ids.Length < material_infos.Length)
				{
					return ErrorType.NoMaterial;
				}

				//進化素材条件満たしているかチェック
				for (int idx = 0; idx < material_infos.Length; ++idx)
				{
					CardEvoCsvData.EvoInfo.MatInfo mat_info = material_infos[idx];
					if (mat_info.cardid == 0)
					{
						continue;
					}

					proto.CardInfo mat_card = CardUtility.GetCardInfoFromID(mat_uniq_ids[idx], mat_card_ids[idx], 0);

					if (mat_card == null)
					{
						return ErrorType.NoMaterial;
					}

					if (evoType == EVOLUTION_TYPE.GOD &&
						mat_card.fame < mat_info.fame)
					{
						return ErrorType.MaterialNotCondition;
					}

					if (mat_card.is_lock != 0)
					{
						return ErrorType.MaterialLock;
					}
				}

				//ベースも素材も一枚も無い状態
				if (mat_uniq_ids.Where(a => a != 0).Count() == 0)
				{
					if (mat_card_ids.Where(a => a != 0).Count() == 0)
					{
						return ErrorType.NoMaterial;
					}
				}

				//LVMAX
				if (card.lv < card.lv_max)
				{
					return ErrorType.NoLvMax;
				}

				//ゴールド
				if (TSingleton<GameMgr>.Instance.user_info.gold < FusionCalculator.CalcEvoPrice(base_uniq_id, evoNum))
				{
					return ErrorType.NoMoney;
				}

				//同名最終進化時に最終進化枠に置いているか
				int future_evo_card_id = CardUtility.GetEvoCardIDFromUniqID(base_uniq_id, evoNum);
				CardCsvData future_card_csv = TSingleton<CardDataContainer>.Instance.getCardCsvData(future_evo_card_id);
				proto.DeckInfo[] check_decks = DeckUtility.GetDeckArrayContainUniqueID(cardMgr.cardshow_data.decks, base_uniq_id);
				// For each deck that holds the base, the evolved card's data replaces the base's
				// data in the first matching main slot and the first matching support slot. If
				// IsValidDeck then returns 0 or less, SameEvolutionCard is returned.
				foreach (proto.DeckInfo check_deck in check_decks)
				{
					proto.CardInfo[] main_cards = DeckUtility.GetDeckCardInfoArray(check_deck);
					CardCsvData[] main_card_csvs = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray(main_cards);
					proto.CardInfo[] support_cards = DeckUtility.GetDeckSupportCardInfoArray(check_deck);
					CardCsvData[] support_card_csvs = TSingleton<CardDataContainer>.Instance.getCardCsvDataArray(support_cards);
					proto.SupportCardSlotInfo slot_info = TSingleton<CardMgr>.Instance.cardshow_data.getSupportCardSlotInfo((ARTHUR_TYPE)check_deck.arthur_type);
					// When there is no slot info for the deck's type, no support slots count as
					// unlocked.
					sbyte unlock_slot_num = (slot_info != null ? slot_info.unlock_slot_num : (sbyte)0);

					for (int card_idx = 0; card_idx < main_cards.Length; ++card_idx)
					{
						proto.CardInfo main_card = main_cards[card_idx];
						if (main_card == null)
						{
							continue;
						}
						if (main_card.uniqid != base_uniq_id)
						{
							continue;
						}
						main_card_csvs[card_idx] = future_card_csv;
						break;
					}
					for (int card_idx = 0; card_idx < support_cards.Length; ++card_idx)
					{
						proto.CardInfo support_card = support_cards[card_idx];
						if (support_card == null)
						{
							continue;
						}
						if (support_card.uniqid != base_uniq_id)
						{
							continue;
						}
						support_card_csvs[card_idx] = future_card_csv;
						break;
					}

					if (DeckUtility.IsValidDeck(main_cards, main_card_csvs, support_cards, support_card_csvs, unlock_slot_num) <= 0)
					{
						return ErrorType.SameEvolutionCard;
					}
				}
			}
			else if (pool.BaseType == CardFusionDataPool.BASE_TYPE.SPHERE)
			{
				// The first material is checked when buddy_idx is 0, or when it is the default -1
				// and exactly one card id is given; mat_uniq_ids must then have an element. Gold
				// is checked only for -1 with at least one card id.
				if (buddy_idx == 0 || ((buddy_idx == -1) && mat_card_ids.Length == 1))
				{
					proto.SphrInfo mat_sphere = cardMgr.GetSphereInfo(mat_uniq_ids[0]);
					if (mat_sphere == null)
					{
						return ErrorType.NoMaterial;
					}
					else if (mat_sphere.is_lock != 0)
					{
						return ErrorType.MaterialLock;
					}
				}

				//ゴールド
				if ((buddy_idx == -1) && mat_card_ids.Length > 0 && TSingleton<GameMgr>.Instance.user_info.gold < FusionCalculator.CalcSphereEvoPrice(base_uniq_id))
				{
					return ErrorType.NoMoney;
				}
			}

			return ErrorType.None;
		}

		public static ErrorType IsBuddyEvoFusionable(long base_uniq_id, long[] mat_uniq_ids, int[] mat_card_ids, int buddy_idx = -1)
		{
			if (base_uniq_id == 0)
			{
				return ErrorType.NoBase;
			}

			CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
			CardMgr cardMgr = TSingleton<CardMgr>.Instance;

			// An empty material list is rejected before anything else is read.
			if(mat_uniq_ids.Length <= 0)
			{
				return ErrorType.NoMaterial;
			}

			// The first material's checks and the unlock-count check use the same buddy_idx
			// condition as the sphere branch of IsEvoFusionable.
			if (buddy_idx == 0 || ((buddy_idx == -1) && mat_card_ids.Length == 1))
			{
				proto.BuddyInfo buddy = cardMgr.GetBuddyInfo(mat_uniq_ids[0]);
				if (buddy == null)
				{
					return ErrorType.NoMaterial;
				}
				else if (buddy.is_lock != 0)
				{
					return ErrorType.MaterialLock;
				}

				int unlockNum = TSingleton<GameMgr>.Instance.GetUnlockBurstArthurNum();
				if (CardUtility.GetBuddyTypeNum(mat_uniq_ids) < unlockNum)
				{
					return ErrorType.LessUnlockNum;
				}
			}

		
			//ゴールド
			if (TSingleton<GameMgr>.Instance.user_info.gold < FusionCalculator.CalcBuddyEvoPrice(base_uniq_id))
			{
				return ErrorType.NoMoney;
			}

			return ErrorType.None;
		}
	}
}
