/// <summary>
/// Inventory state that plays the dicisionButton and backButton in or out, then runs the base
/// animations, which also open or close the menu.
/// </summary>
class DeckEditState : InventoryState {
    public override void PlayInAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_In02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_In02_00");
        base.PlayInAnimation();
    }
    
    public override void PlayOutAnimation() {
        inventoryUI.dicisionButton.animation.Play("Cmn_Std_Out02_00");
        inventoryUI.backButton.animation.Play("Cmn_Std_Out02_00");
        base.PlayOutAnimation();
    }
}
