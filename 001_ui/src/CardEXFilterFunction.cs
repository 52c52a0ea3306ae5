/*
 * Card filter variant that inherits filter from CardFilterFunction, so m_is_stack is set from the
 * csv row before these overrides run. preFilter keeps only the stack rule, without the how-to-get
 * narrowing. spFilter repeats the deck and auto-setting checks, has no sphere or buddy material
 * branch, and tests limit-break on the card's own id alone. cmnFilter reads the attribute from the
 * EX skill when there is one and can require an EX skill.
 */
using System.Linq;
using card_filtersort;
using card_inve;
using fusion;
using proto;
using proto_cl;

public class CardEXFilterFunction : CardFilterFunction
{
	protected override FILTER_RESULT preFilter(CardFilterSortData data)
	{
		// スタック可能判定
		if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.EvoMaterialSelect))
		{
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
			// A null settings object or a null id list leaves the card in; any matching uniqid
			// marks it DECK.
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
			// This applies only when the fusion pool holds a card base with a nonzero
			// ExpBaseUniqueID outside Material view; the base's card id is derived from that
			// uniqid before IsFameUpCard compares it with this card.
			if (pool.IsCard && !CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Material) && pool.ExpBaseUniqueID != 0L && FusionChecker.IsFameUpCard(CardUtility.GetCardIDFromUniqID(pool.ExpBaseUniqueID), card.card_info.cardid))
			{
				return FILTER_RESULT.DECK;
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

		// 超限解放素材可能属性
		if (Global.bit_and_long(paramter, 30) && !CardUtility.IsLimitBreakCardType(card.card_csvdata.id))
		{
			return FILTER_RESULT.EXCEPT;
		}

		// スタック不可のみ（スタック可能状態ならスタックは対象外）
		if (Global.bit_and_long(paramter, 27) && m_is_stack)
		{
			return FILTER_RESULT.EXCEPT;
		}

		// Flags 31, 32 and 33 each drop one rarity_plus value (0, 1 and 2 respectively), so all
		// three together exclude every card with those values.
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
		FILTER_RESULT result;

		// アーサートリニティ絞り込み（フィルタリング項目）
		result = filterArthurType(CardUtility.GetArthurType(data.card_csvdata));
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// 属性絞り込み（フィルタリング項目）
		ATTR attr = data.exSkill_csvdata != null ? data.exSkill_csvdata.attr : data.skill_csvdata.attr;
		result = filterAttr(attr);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}

		// EXスキルの有無
		if (!Global.bit_and_long(paramter, 34))
		{
			if (data.exSkill_csvdata == null || data.exSkill_csvdata.id == 0)
			{
				return FILTER_RESULT.EXCEPT;
			}
		}

		return FILTER_RESULT.FIT;
	}
}
