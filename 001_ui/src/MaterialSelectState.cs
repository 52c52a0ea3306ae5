/*
 * Inventory state that plays the dicisionButton, backButton, moneyObject and levelChangeObject in
 * or out with the shared animations, and on each update shows the fusion price and exp for the
 * cards being selected as materials.
 */
using UnityEngine;
using proto;
using fusion;

class MaterialSelectState : InventoryState {
    public override void PlayInAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
        inventoryUI.levelChangeObject.animation.Play("Cmn_Std_In02_00");
        base.PlayInAnimation();
    }
    
    public override void PlayOutAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.levelChangeObject.animation.Play("Cmn_Std_Out02_00");
        base.PlayOutAnimation();
    }
    
    public override void UpdateInventory(){
        var cardFusionData = ServiceLocator<CardFusionDataPool>.Instance;
        // Unlike ExpBaseSelectState, the base card comes from the fusion pool and the materials
        // from the current selection.
        var tempBaseCardUniqID = cardFusionData.baseCardUniqId;

        var csi = ServiceLocator<CardInventorySettings>.Instance;
        inventoryUI.moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcExpPrice(tempBaseCardUniqID, csi.selectedCards.ToArray()));
        
        var cardMgr = ServiceLocator<CardMgr>.Instance;
        // The level display gets the base card's record and the exp the selected cards would add.
        inventoryUI.levelUpdater.UpdateLevelDisplay(cardMgr.GetCardInfoFromUniqID(tempBaseCardUniqID), FusionCalculator.CalcAddExp(csi.selectedCards.ToArray()));
        base.UpdateInventory();
    }
}
