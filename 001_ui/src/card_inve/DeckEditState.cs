/*
 * Inventory state for deck editing: opening or closing the UI also shows or hides the decision and
 * back buttons, and the decision button is hidden while the warehouse view is active. Material
 * changes, warehouse moves and sphere or buddy selection are refused.
 */
namespace card_inve
{
	internal class DeckEditState : InventoryStateBase
	{
		public override void OpenUI(InventoryViewMode a)
		{
			base.OpenUI(a);
			base.Open(this.inventoryUI.decisionButton);
			base.Open(this.inventoryUI.backButton);
		}

		public override void CloseUI(InventoryViewMode a)
		{
			base.CloseUI(a);
			base.Close(this.inventoryUI.decisionButton);
			base.Close(this.inventoryUI.backButton);
		}

		public override void ChangeViewMode(InventoryViewMode a)
		{
			base.ChangeViewMode(a);
			// Deciding is offered in every view except the warehouse.
			if (a != InventoryViewMode.Warehouse)
			{
				base.Open(this.inventoryUI.decisionButton);
			}
			else
			{
				base.Close(this.inventoryUI.decisionButton);
			}
		}

		public override bool IsMaterialChangeable()
		{
			return false;
		}

		public override bool IsCardMoveToWarehouse()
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
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 5);
		}
	}
}
