/// <summary>
/// Abstract base for fusion scenes. Subclasses supply the in and out animations and the opening of
/// the inventory. ApplyInventorySelectInfo copies the inventory screen's selection from the
/// CardInventorySettings singleton into the CardFusionDataPool singleton, and the inventory state
/// kind decides how. A base pick for experience fusion also sets the base type and drops materials
/// that do not fit it. A material pick replaces the material list. An evolution base pick derives
/// the material slots, and an evolution material pick fills one slot. Each path then clears the
/// inventory's selection, so the selection must be applied before it is reused.
/// </summary>
public abstract class FusionSceneBase<TScene> : TSceneBaseBehaviourSingleton<TScene> where TScene : SceneBaseBehaviour
{
	protected abstract void PlayInAnimation();
	protected abstract void PlayOutAnimation(bool immediate = false);
	protected abstract void OpenInventory(card_inve.InventoryStateKind stateKind, int index, long[] uniqIds, int[] cardIds, int[] sphereIds, int[] buddyIds, int maxCount);

	/// <summary>
	/// インベントリで選択した内容を合成データに反映します
	/// </summary>
	protected void ApplyInventorySelectInfo()
	{
		CardInventorySettings settings = TSingleton<CardInventorySettings>.instance;
		fusion.CardFusionDataPool pool = TSingleton<fusion.CardFusionDataPool>.instance;

		// State kinds not listed here leave the pool untouched, but the selection is still cleared
		// at the end.
		switch (settings.stateKind)
		{
		case card_inve.InventoryStateKind.ExpBaseSelect:
			// An empty selection removes the experience base instead of setting one.
			if (settings.selectedList.Count > 0)
			{
				// BaseType is reset first so that every view mode ends with an explicit base type.
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.NONE;
				pool.ExpBaseUniqueIDArray = settings.selectUniqIDList;
				switch (settings.viewMode)
				{
				case card_inve.InventoryViewMode.Sphere:
					pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
					break;
				case card_inve.InventoryViewMode.Buddy:
					pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
					break;
				default:
					pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.CARD;
					break;
				}

				//ベースに合わない素材が含まれていたら素材をクリア
				for (int i = 0; i < pool.ExpMaterialList.Count; i++)
				{
					var material = pool.ExpMaterialList[i];
					switch (pool.BaseType)
					{
					// A sphere base keeps a material only if it is a sphere, or a card that
					// CardMgr accepts as sphere experience material; a plain card that fails that
					// check clears every material.
					case fusion.CardFusionDataPool.BASE_TYPE.SPHERE:
						if (!material.isSphere
							&& (!material.isCard || !TSingleton<CardMgr>.instance.isSphereExpMaterialCard(material.cardId)))
						{
							pool.ClearExpMaterialArray();
						}
						break;
					case fusion.CardFusionDataPool.BASE_TYPE.BUDDY:
						if (!material.isBuddy
							&& (!material.isCard || !TSingleton<CardMgr>.instance.isBuddyExpMaterialCard(material.cardId)))
						{
							pool.ClearExpMaterialArray();
						}
						break;
					// A card base rejects any sphere or buddy, and any card that is accepted as
					// sphere or buddy experience material.
					default:
						if (material.isSphere || material.isBuddy
							|| TSingleton<CardMgr>.instance.isSphereExpMaterialCard(material.cardId)
							|| TSingleton<CardMgr>.instance.isBuddyExpMaterialCard(material.cardId))
						{
							pool.ClearExpMaterialArray();
						}
						break;
					}
				}
			}
			else
			{
				pool.ClearExpBaseArray();
			}
			break;

		case card_inve.InventoryStateKind.ExpMaterialSelect:
		case card_inve.InventoryStateKind.SphereExpMaterialSelect:
		case card_inve.InventoryStateKind.BuddyExpMaterialSelect:
			// The pool copies the selected list, so ClearSelectedIDList below leaves the materials
			// in place.
			pool.ExpMaterialList = settings.selectedList;
			break;

		case card_inve.InventoryStateKind.EvoBaseSelect:
		case card_inve.InventoryStateKind.HowToGetCardSelect:
			pool.EvoBaseUniqueIDArray = settings.selectUniqIDList;
			// A zero base (nothing selected) clears the evolution materials.
			if (pool.EvoBaseUniqueID == 0L)
			{
				pool.ClearEvoMaterialArray();
			}
			else if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Sphere))
			{
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
				pool.EvoMaterialCardIDArray = new int[1];
			}
			else if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Buddy))
			{
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
				pool.EvoMaterialCardIDArray = new int[1];
			}
			else
			{
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.CARD;
				// A card base takes its material IDs from the card ID and the chosen evolution.
				pool.EvoMaterialCardIDArray = CardUtility.GetEvolutionMaterialCardIDs(
					CardUtility.GetCardIDFromUniqID(pool.EvoBaseUniqueID), pool.EvoIndex);
			}
			break;

		case card_inve.InventoryStateKind.EvoMaterialSelect:
			CardInventorySettings.SelectedData selected = settings.lastCard;
			if (selected != null)
			{
				int id = 0;
				// CurrentMaterialSlot picks the slot being edited; it must fall within both
				// EvoMaterialUniqueIDArray and EvoMaterialCardIDArray.
				pool.EvoMaterialUniqueIDArray[pool.CurrentMaterialSlot] = selected.uniqId;
				// When the selection is none of card, sphere or buddy, the slot gets the unique ID
				// but a material ID of 0.
				if (selected.isCard)
				{
					id = selected.cardId;
				}
				else if (selected.isSphere)
				{
					id = selected.sphrid;
				}
				else if (selected.isBuddy)
				{
					id = selected.buddyId;
				}
				pool.EvoMaterialCardIDArray[pool.CurrentMaterialSlot] = id;
			}
			else
			{
				// With no last selection, the current slot is emptied by zeroing both the unique
				// ID and the material ID.
				pool.EvoMaterialUniqueIDArray[pool.CurrentMaterialSlot] = 0L;
				pool.EvoMaterialCardIDArray[pool.CurrentMaterialSlot] = 0;
			}
			break;
		}

		settings.ClearSelectedIDList();
	}
}
