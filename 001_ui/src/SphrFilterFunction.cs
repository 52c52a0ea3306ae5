/*
 * Decides whether a sphere appears in the card inventory list. filter runs three stages in order,
 * preFilter, spFilter and cmnFilter, and returns the first result other than FIT, so an earlier
 * stage's EXCEPT or DECK wins. preFilter applies the evolution selection rules, spFilter marks
 * spheres that are already in use as DECK, and cmnFilter applies the user's filter settings
 * through the base class checks.
 */
using System.Linq;

public class SphrFilterFunction : CardFilterFunctionBase
{
	protected override FILTER_RESULT filter(card_filtersort.CardFilterSortData card)
	{
		// Spheres missing either master record are excluded before any stage runs, since later
		// stages read both records.
		if (card.sphr_csvdata == null)
		{
			return FILTER_RESULT.EXCEPT;
		}
		if (card.skill_csvdata == null)
		{
			return FILTER_RESULT.EXCEPT;
		}
		FILTER_RESULT result = preFilter(card);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = spFilter(card);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = cmnFilter(card);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT preFilter(card_filtersort.CardFilterSortData card)
	{
		// While an evolution base or material is being selected in sphere view, only CHALICE
		// spheres pass.
		if (card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoBaseSelect) || card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoMaterialSelect))
		{
			if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Sphere) && card.sphr_csvdata.type != SPHR_TYPE.CHALICE)
			{
				return FILTER_RESULT.EXCEPT;
			}
		}
		// When material is chosen for a sphere base, the base itself is hidden, and every other
		// sphere must share the base's same_sphrid.
		if (card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoMaterialSelect) && card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Sphere))
		{
			fusion.CardFusionDataPool instance = TSingleton<fusion.CardFusionDataPool>.Instance;
			if (instance != null && instance.EvoBaseUniqueID != 0)
			{
				if (instance.IsSphere)
				{
					if (card.sphr_info.uniqid == instance.EvoBaseUniqueID)
					{
						return FILTER_RESULT.EXCEPT;
					}
					// Looks up the base's master data through its unique id; expects CardMgr to
					// know that sphere.
					int sphrid = TSingleton<CardMgr>.Instance.GetSphereInfo(instance.EvoBaseUniqueID).sphrid;
					SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(sphrid);
					if (card.sphr_csvdata.same_sphrid != data.same_sphrid)
					{
						return FILTER_RESULT.EXCEPT;
					}
				}
				else
				{
					// A base id is set but the base is not a sphere, so every candidate is hidden.
					return FILTER_RESULT.EXCEPT;
				}
			}
		}
		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT spFilter(card_filtersort.CardFilterSortData card)
	{
		CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;
		// Bits 19 and 20 of paramter both enable the editing-deck check, bit 21 the auto fusion
		// settings list and bit 22 the auto love-up settings list. A hit returns DECK, not EXCEPT.
		if (Global.bit_and_long(base.paramter, 19) || Global.bit_and_long(base.paramter, 20))
		{
			if (instance.nowEditingDeckInfo != null && DeckUtility.IsUseSphereFromSphererDeck(card.sphr_info.uniqid, instance.nowEditingDeckInfo))
			{
				return FILTER_RESULT.DECK;
			}
		}
		if (Global.bit_and_long(base.paramter, 21))
		{
			proto.AutoFusionShowReceiveData autoFusionShowReceiveData = TSingleton<CardMgr>.Instance.auto_fusion_settings;
			if (autoFusionShowReceiveData != null && autoFusionShowReceiveData.uniqids != null && Enumerable.Any(autoFusionShowReceiveData.uniqids, (long uniqid) => uniqid == card.sphr_info.uniqid))
			{
				return FILTER_RESULT.DECK;
			}
		}
		if (Global.bit_and_long(base.paramter, 22))
		{
			proto.AutoLoveupShowReceiveData autoLoveupShowReceiveData = TSingleton<CardMgr>.Instance.auto_loveup_settings;
			if (autoLoveupShowReceiveData != null && autoLoveupShowReceiveData.uniqids != null && Enumerable.Any(autoLoveupShowReceiveData.uniqids, (long uniqid) => uniqid == card.sphr_info.uniqid))
			{
				return FILTER_RESULT.DECK;
			}
		}
		return FILTER_RESULT.FIT;
	}

	protected override FILTER_RESULT cmnFilter(card_filtersort.CardFilterSortData card)
	{
		int fitCount = 0;
		// Tries each ARTHUR_TYPE from MERCENARY up to the value below 5, and stops at the first
		// one for which isEquipLimit is true and filterArthurType gives FIT.
		for (ARTHUR_TYPE arthurType = ARTHUR_TYPE.MERCENARY; (int)arthurType < 5; arthurType++)
		{
			if (card.sphr_csvdata.isEquipLimit(arthurType))
			{
				FILTER_RESULT arthurResult = filterArthurType(arthurType);
				if (arthurResult == FILTER_RESULT.FIT)
				{
					fitCount++;
				}
			}
			if (0 < fitCount)
			{
				break;
			}
		}
		FILTER_RESULT result;
		// If no type is accepted, the sphere is excluded.
		if (fitCount == 0)
		{
			return FILTER_RESULT.EXCEPT;
		}
		// The remaining checks run in a fixed order, and the first result other than FIT is
		// returned.
		result = filterAttr(card.skill_csvdata.attr);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = filterSkillKind(card.skill_csvdata.kind);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = filterLvMax(card.sphr_info.lv, card.sphr_csvdata.max_level);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = filterLock(card.sphr_info.is_lock);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		result = filterSkillEX(card.exSkill_csvdata);
		if (result != FILTER_RESULT.FIT)
		{
			return result;
		}
		return FILTER_RESULT.FIT;
	}
}
