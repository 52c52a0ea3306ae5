/*
 * Base card filter for the card inventory screens. filter rejects entries with no csv row, records
 * in m_is_stack whether the card is stackable, and then runs preFilter, spFilter and cmnFilter,
 * returning the first non-FIT result. preFilter depends on the inventory state and view mode.
 * spFilter depends on the flags in paramter and on shared singletons: the deck being edited, the
 * auto-fusion and auto-love-up settings, and the fusion pool. cmnFilter applies the user's
 * filtering choices. CardEXFilterFunction overrides the stages but inherits this order.
 */
using System.Linq;
using card_filtersort;
using card_inve;
using fusion;
using proto;
using proto_cl;

public class CardFilterFunction : CardFilterFunctionBase
{
	/// <summary>
	/// This is set at the start of each filter call and read by the stages, so it only holds a
	/// meaningful value while filter is running for the same entry.
	/// </summary>
	protected bool m_is_stack;

	protected override FILTER_RESULT filter(CardFilterSortData data)
	{
		if (data.card_csvdata == null)
		{
			return FILTER_RESULT.EXCEPT;
		}

		// Any is_stack of 1 or more counts as stackable: 0 gives false, 2 gives true.
		m_is_stack = data.card_csvdata.is_stack >= 1;

		FILTER_RESULT result;

		if ((result = preFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		if ((result = spFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		if ((result = cmnFilter(data)) != FILTER_RESULT.FIT)
		{
			return result;
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT preFilter(CardFilterSortData data)
	{
		// スタック可能判定
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.EvoMaterialSelect))
		{
			// Material view lists only stackable cards, and every other view lists only
			// non-stackable ones; a card with is_stack 2 shows in Material view and is excluded
			// elsewhere.
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material))
			{
				if (!m_is_stack)
				{
					return FILTER_RESULT.EXCEPT;
				}
			}
			else
			{
				if (m_is_stack)
				{
					return FILTER_RESULT.EXCEPT;
				}
			}
		}

		// 入手方法確認の対象カードに絞る
		if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.HowToGetCardSelect))
		{
			// A how_to_get_card_id of 0 means there is no target, and every card passes.
			if (TSingleton<GameMgr>.instance.how_to_get_card_id != 0)
			{
				if (data.card_info.cardid != TSingleton<GameMgr>.instance.how_to_get_card_id)
				{
					return FILTER_RESULT.EXCEPT;
				}
			}
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT spFilter(CardFilterSortData data)
	{
		var card = data;
		CardInventorySettings settings = TSingleton<CardInventorySettings>.instance;

		// デッキ未装備のカードのみ
		if (Global.bit_and_long(paramter, 19) && settings.nowEditingDeckInfo != null && DeckUtility.IsUseCardFromDeck(card.card_info.uniqid, settings.nowEditingDeckInfo))
		{
			return FILTER_RESULT.DECK;
		}

		// サポートデッキ未装備のカードのみ
		if (Global.bit_and_long(paramter, 20) && settings.nowEditingDeckInfo != null && DeckUtility.IsUseCardFromSupportDeck(card.card_info.uniqid, settings.nowEditingDeckInfo))
		{
			return FILTER_RESULT.DECK;
		}

		// 自動合成で編成できないカードを除外
		if (Global.bit_and_long(paramter, 21))
		{
			var auto_fusion = TSingleton<CardMgr>.instance.auto_fusion_settings;
			if (auto_fusion != null && auto_fusion.uniqids != null && Enumerable.Any(auto_fusion.uniqids, id => id == card.card_info.uniqid))
			{
				return FILTER_RESULT.DECK;
			}
		}

		// 自動ラブアップで編成できないカードを除外
		if (Global.bit_and_long(paramter, 22))
		{
			var auto_loveup = TSingleton<CardMgr>.instance.auto_loveup_settings;
			if (auto_loveup != null && auto_loveup.uniqids != null && Enumerable.Any(auto_loveup.uniqids, id => id == card.card_info.uniqid))
			{
				return FILTER_RESULT.DECK;
			}
		}

		// 限界突破で編成できないカードを除外
		if (Global.bit_and_long(paramter, 23))
		{
			var pool = TSingleton<CardFusionDataPool>.instance;
			if (pool.IsCard && !CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material) && pool.ExpBaseUniqueID != 0L && FusionChecker.IsFameUpCard(CardUtility.GetCardIDFromUniqID(pool.ExpBaseUniqueID), card.card_info.cardid))
			{
				return FILTER_RESULT.DECK;
			}
		}

		// スフィアかバディの合成素材の時
		if (Global.bit_and_long(paramter, 40))
		{
			var base_pool = TSingleton<CardFusionDataPool>.instance;
			// Only SPHERE and BUDDY bases are handled. In Material view with a nonzero
			// ExpBaseUniqueID, cards whose mat_type matches the base (SPHR_FUSION or BUDDY_FUSION)
			// are marked DECK; any other base type leaves the card in.
			switch (base_pool.BaseType)
			{
			case CardFusionDataPool.BASE_TYPE.SPHERE:
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material) && base_pool.ExpBaseUniqueID != 0L && card.card_csvdata.mat_type == CARD_MATERIAL_TYPE.SPHR_FUSION)
				{
					return FILTER_RESULT.DECK;
				}
				break;
			case CardFusionDataPool.BASE_TYPE.BUDDY:
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material) && base_pool.ExpBaseUniqueID != 0L && card.card_csvdata.mat_type == CARD_MATERIAL_TYPE.BUDDY_FUSION)
				{
					return FILTER_RESULT.DECK;
				}
				break;
			default:
				break;
			}
		}

		// 未来の進化カードを除外する
		if (Global.bit_and_long(paramter, 24) && !FusionChecker.IsExistFutureEvolutionCard(card.card_info.uniqid, card.card_info.cardid))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 進化素材として使えないカードは対象から除外
		if (Global.bit_and_long(paramter, 25) && !FusionChecker.IsUsableEvoMaterial(card.card_info.uniqid, card.card_info.cardid))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 成長限界解放可能属性
		if (Global.bit_and_long(paramter, 26) && !CardUtility.IsEvolutionType(card.card_csvdata.id, EVOLUTION_TYPE.GOD))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 神域覚醒の素材
		if (Global.bit_and_long(paramter, 28) && !TSingleton<CardEvoDataContainer>.instance.isGodMaterial(card.card_csvdata.id))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// 超限突破可能属性
		if (Global.bit_and_long(paramter, 30))
		{
			// Rarity 7, a positive limit_count or a limit-break base id qualifies directly.
			// Otherwise a base that is not in its final state is judged by its two last evolution
			// ids.
			bool is_limit_break = card.card_csvdata.rarity == 7 || card.card_csvdata.limit_count > 0 || CardUtility.IsLimitBreakCardType(card.card_csvdata.base_cardid);

			if (!is_limit_break)
			{
				// それ以外のカードは、超限進化先のIDもチェックする
				if (!CardUtility.IsEvolutionState(card.card_csvdata.base_cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL))
				{
					int last_id = CardUtility.GetLastEvolutionCardID(card.card_csvdata.base_cardid, false, true);
					int last_id_ex = CardUtility.GetLastEvolutionCardID(card.card_csvdata.base_cardid, true, true);
					is_limit_break = CardUtility.IsLimitBreakCardType(last_id) || CardUtility.IsLimitBreakCardType(last_id_ex);
				}
			}

			if (!is_limit_break)
			{
				return FILTER_RESULT.EXCEPT;
			}
		}

		// スタック不可のみ（スタック可能状態ならスタックは対象外）
		if (Global.bit_and_long(paramter, 27) && m_is_stack)
		{
			return FILTER_RESULT.EXCEPT;
		}

		if (Global.bit_and_long(paramter, 31) && card.card_csvdata.rarity_plus == 0)
		{
			return FILTER_RESULT.EXCEPT;
		}

		if (Global.bit_and_long(paramter, 32) && card.card_csvdata.rarity_plus == 1)
		{
			return FILTER_RESULT.EXCEPT;
		}

		if (Global.bit_and_long(paramter, 33) && card.card_csvdata.rarity_plus == 2)
		{
			return FILTER_RESULT.EXCEPT;
		}

		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT cmnFilter(CardFilterSortData data)
	{
		// アーサートリニティ絞り込み（フィルタリング項目）
		FILTER_RESULT result = filterArthurType(CardUtility.GetArthurType(data.card_csvdata));
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 属性絞り込み（フィルタリング項目）
		result = filterAttr(data.skill_csvdata.attr);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// スキル種別絞り込み（フィルタリング項目）
		result = filterSkillKind(data.skill_csvdata.kind);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容がLv上限になっているか
		result = filterLvMax(data.card_info.lv, data.card_info.lv_max);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容が限界突破済みか
		result = filterFameMax(data.card_info.fame, data.card_csvdata.fame_max);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容がロックか
		result = filterLock(data.card_info.is_lock);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// グループ別絞り込み（フィルタリング項目）
		result = filterGroup(data.card_csvdata.profile.GetValidGroupIDs());
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 内容が＋別か？
		result = filterRarityPlus(data.card_csvdata.rarity_plus);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 性別絞り込み（フィルタリング項目）
		result = filterSex((int)data.card_csvdata.profile.sex);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		return FILTER_RESULT.FIT;
	}
}
