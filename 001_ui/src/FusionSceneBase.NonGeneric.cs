/*
 * Base for fusion scenes: subclasses supply in/out animations and a way to open the card inventory
 * in a mode, with a limit and an array of excluded ids. After a selection,
 * ApplyInventorySelectInfo copies SelectedUniqueIds into the shared CardFusionDataPool field that
 * matches the inventory mode, then clears the selection. It must therefore run before anything
 * else clears the selection.
 */
using System.Linq;
using UnityEngine;
using fusion;

/// <summary>
/// 強化合成 or 進化合成以下のシーンのベースクラス
/// </summary>
public abstract class FusionSceneBase : SceneBaseBehaviour {
	protected abstract void PlayInAnimation();
	protected abstract void PlayOutAnimation();
	protected abstract void OpenInventory( CardInventorySettings.InventoryMode mode, int limit, long[] exception );

	/// <summary>
	/// カードインベントリで選択したカード情報の反映処理
	/// </summary>
	protected void ApplyInventorySelectInfo() {
		var fusionData = ServiceLocator<CardFusionDataPool>.Instance;
		var invenSettings = ServiceLocator<CardInventorySettings>.Instance;

		switch (invenSettings.InvenMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			//カードリストで選択したパラメータをパラメータ表示部に反映
            fusionData.selectedExpBaseUids = invenSettings.SelectedUniqueIds.ToArray();
			break;
		case CardInventorySettings.InventoryMode.MaterialSelect:
			//カードリストで選択したパラメータをパラメータ表示部に反映
            fusionData.selectedMaterialUids = invenSettings.SelectedUniqueIds.ToArray();
			break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
            CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;

			//カードリストで選択したパラメータをパラメータ表示部に反映
            fusionData.selectedEvoBaseUids = invenSettings.SelectedUniqueIds.ToArray();
            // A zero EvoBaseUid clears the material list. Otherwise the required material card ids
            // are derived from the base card's id and the chosen evolution index.
            if ( dataPool.EvoBaseUid == 0 ) {
                dataPool.ClearEvoMaterialArray();
            } else {
                // ベースIDから、進化素材のIDを割り出し
                dataPool.selectedEvoMaterialIds = CardUtility.GetEvolutionMaterialCardIDs(
                    CardUtility.GetCardIDFromUniqID( dataPool.EvoBaseUid ), dataPool.selectedEvolutionIDIndex );
            }
			break;
		// Writes to the slot at selectedEvoMaterialIndex, and an empty selection writes 0 there.
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			//カードリストで選択したパラメータをパラメータ表示部に反映
			if (invenSettings.SelectedUniqueIds.Count != 0)
			{
                // Uses the first id in the selected list for the current slot.
                fusionData.selectedEvoMaterialUids[fusionData.selectedEvoMaterialIndex] = invenSettings.SelectedUniqueIds[0];
			}
			else
			{
                fusionData.selectedEvoMaterialUids[fusionData.selectedEvoMaterialIndex] = 0;
			}
			break;
		
		}
		// Runs in every mode, including ones with no case above, so the next inventory session
		// starts empty.
		invenSettings.ClearSelectedUniqueID();
	}

}
