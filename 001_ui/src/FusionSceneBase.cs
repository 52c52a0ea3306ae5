/// <summary>
/// Base for fusion scenes that open the inventory and read the player's picks back into the fusion
/// data pool.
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
		// Reads the inventory state, writes the matching pool fields, then always clears the
		// selection list.
		CardInventorySettings settings = TSingleton<CardInventorySettings>.instance;
		fusion.CardFusionDataPool pool = TSingleton<fusion.CardFusionDataPool>.instance;

		switch (settings.stateKind)
		{
		case card_inve.InventoryStateKind.ExpBaseSelect:
			// An empty selection clears the base rather than keeping an old one.
			if (settings.selectedList.Count > 0)
			{
				// baseType is reset first so that every view mode ends with an explicit base type.
				pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.NONE;
				pool.expBaseUniqId = settings.selectedUniqId;
				switch (settings.viewMode)
				{
				case card_inve.InventoryViewMode.Sphere:
					pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
					break;
				case card_inve.InventoryViewMode.Buddy:
					pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
					break;
				default:
					pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.CARD;
					break;
				}

				//ベースに合わない素材が含まれていたら素材をクリア
				for (int i = 0; i < pool.expMaterialList.Count; i++)
				{
					var material = pool.expMaterialList[i];
					// A single mismatching material clears the whole material list. The loop keeps
					// reading Count, so it stops once the list is empty.
					switch (pool.baseType)
					{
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
					default:
						// A card base rejects spheres, buddies and cards that only level spheres
						// or buddies.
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
			// The selected list is assigned as is, so the pool and settings share one list until
			// ClearSelectedIDList runs.
			pool.expMaterialList = settings.selectedList;
			break;

		case card_inve.InventoryStateKind.EvoBaseSelect:
		case card_inve.InventoryStateKind.HowToGetCardSelect:
			pool.selectEvoBaseUniqId = settings.selectedUniqId;
			// This checks evoBaseUniqId, not the selectEvoBaseUniqId just set. A zero base clears
			// the evolution materials.
			if (pool.evoBaseUniqId == 0L)
			{
				pool.ClearEvoMaterialArray();
			}
			else if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Sphere))
			{
				pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
				// Sphere and buddy evolutions hold one material slot, left at 0.
				pool.evoMaterialCardIds = new int[1];
			}
			else if (card_inve.CardInventoryDefs.isInventoryViewMode(card_inve.InventoryViewMode.Buddy))
			{
				pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
				pool.evoMaterialCardIds = new int[1];
			}
			else
			{
				pool.baseType = fusion.CardFusionDataPool.BASE_TYPE.CARD;
				// A card base takes its material IDs from the card ID and the phantom selection.
				pool.evoMaterialCardIds = CardUtility.GetEvolutionMaterialCardIDs(
					CardUtility.GetCardIDFromUniqID(pool.evoBaseUniqId), pool.phantomSelectUniqId);
			}
			break;

		case card_inve.InventoryStateKind.EvoMaterialSelect:
			CardInventorySettings.SelectedData selected = settings.selectedData;
			if (selected != null)
			{
				int id = 0;
				// evoMaterialIndex picks the slot being edited; it must fall within both
				// evoMaterialUniqIds and evoMaterialIds.
				pool.evoMaterialUniqIds[pool.evoMaterialIndex] = selected.uniqId;
				if (selected.isCard)
				{
					id = selected.cardId;
				}
				else if (selected.isSphere)
				{
					id = selected.sphereId;
				}
				else if (selected.isBuddy)
				{
					id = selected.buddyId;
				}
				// id stays 0 when the selection is none of card, sphere or buddy.
				pool.evoMaterialIds[pool.evoMaterialIndex] = id;
			}
			else
			{
				// No selection empties the slot with 0 in both arrays.
				pool.evoMaterialUniqIds[pool.evoMaterialIndex] = 0L;
				pool.evoMaterialIds[pool.evoMaterialIndex] = 0;
			}
			break;
		}

		settings.ClearSelectedIDList();
	}
}
