/*
 * Inventory state for picking a card to exchange: changing the view mode just refreshes the
 * inventory, and material changes, moves between warehouse and inventory, and sphere or buddy
 * selection are all refused.
 */
namespace card_inve
{
	internal class CardExchangeSelectState : InventoryStateBase
	{
		public override void ChangeViewMode(InventoryViewMode a)
		{
			this.UpdateInventory(a);
		}

		public override bool IsMaterialChangeable()
		{
			return false;
		}

		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		public override bool IsCardMoveToInventory()
		{
			return false;
		}

		public override bool IsSphereSelectable()
		{
			return false;
		}

		public override bool IsBuddySelectable()
		{
			return false;
		}

		public override void SetInformationText(InventoryViewMode a)
		{
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 11);
		}
	}
}
