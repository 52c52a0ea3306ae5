/*
 * Inventory state that adds the dicisionButton, backButton and moneyObject to the shared in and
 * out animations, starting them before the base class plays its own and opens or closes the menu.
 */
using proto;
class EvoBaseSelectState : InventoryState {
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
}
