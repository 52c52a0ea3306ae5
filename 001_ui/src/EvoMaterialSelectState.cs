/*
 * Inventory state that plays the dicisionButton, backButton and moneyObject in or out before the
 * shared base animations; UpdateInventory only calls the base hook, which does nothing in
 * InventoryState.
 */
using proto;
class EvoMaterialSelectState : InventoryState {
    public override void PlayInAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
        base.PlayInAnimation();
    }
    
    public override void PlayOutAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
        base.PlayOutAnimation();
    }
    
    public override void UpdateInventory(){
        
        base.UpdateInventory();
    }
}
