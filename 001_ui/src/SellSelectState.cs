/*
 * Inventory state that adds the moneyObject to the shared in and out animations, and on each
 * update shows the total sell price of the selected cards after running the base hook.
 */
using UnityEngine;
using proto;
using fusion;

class SellSelectState : InventoryState {
    public override void PlayInAnimation() {
        inventoryUI.moneyObject.animation.Play("Cmn_Std_In02_00");
        base.PlayInAnimation();
    }
    
    public override void PlayOutAnimation() {
        inventoryUI.moneyObject.animation.Play("Cmn_Std_Out02_00");
        base.PlayOutAnimation();
    }
    
    public override void UpdateInventory(){
        base.UpdateInventory();
        inventoryUI.moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(ServiceLocator<CardInventorySettings>.Instance.selectedCards.ToArray()));
    }
}
