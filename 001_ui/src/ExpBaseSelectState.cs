/*
 * Inventory state that plays the backButton, moneyObject and levelChangeObject in or out with the
 * shared animations. On each update it refreshes the money display with the exp fusion price and
 * the level display with the exp that the fusion pool's material cards would add to the selected
 * base card.
 */
using proto;
using fusion;
class ExpBaseSelectState : InventoryState {
    
    public override void PlayInAnimation() {
        inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
        inventoryUI.levelChangeObject.animation.Play("Cmn_Std_In02_00");
        base.PlayInAnimation();
    }
    
    public override void PlayOutAnimation() {
        inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.levelChangeObject.animation.Play("Cmn_Std_Out02_00");
        base.PlayOutAnimation();
    }
    
    public override void UpdateInventory(){
        var fusionPool = ServiceLocator<CardFusionDataPool>.Instance;
        var cardInventorySettings = ServiceLocator<CardInventorySettings>.Instance;
        // The first selected card is the base; with none selected the ID is 0.
        var currentBaseCardUniqID = cardInventorySettings.selectedCards.Count == 0 ? 0 : cardInventorySettings.selectedCards[0];
        
        inventoryUI.moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcExpPrice(currentBaseCardUniqID, fusionPool.materialCardUniqIds));
        
        var cardMgr = ServiceLocator<CardMgr>.Instance;
        // The level display gets the base card's record and the exp the materials would add.
        inventoryUI.levelUpdater.UpdateLevelDisplay(cardMgr.GetCardInfoFromUniqID(currentBaseCardUniqID), FusionCalculator.CalcAddExp(fusionPool.materialCardUniqIds));
        base.UpdateInventory();
    }
}
