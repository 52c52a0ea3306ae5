/*
 * Inventory state for choosing items to sell. Opening the menu hides the warehouse navigation,
 * extension and view-change controls and shows the money display, offering batch selection outside
 * the material and buddy views. UpdateInventory then prices the current selection for that
 * display. The money display also follows OpenUI and CloseUI, and the warehouse extension button
 * is kept hidden.
 */
namespace card_inve
{
	internal class SellSelectState : InventoryStateBase
	{
		public override void OpenInventoryMenu(InventoryViewMode a)
		{
			base.OpenInventoryMenu(a);
			base.Close(this.inventoryUI.toWarehouseButton);
			base.Close(this.inventoryUI.toInventoryButton);
			base.Close(this.inventoryUI.warehouseExtensionButton);
			base.Close(this.inventoryUI.viewChangeGroup);
			base.Open(this.inventoryUI.moneyObject);
			switch (a)
			{
			case InventoryViewMode.Material:
				base.Close(this.inventoryUI.batchSelectButton);
				// The material view also hides the count label.
				base.Close(this.inventoryUI.numLabelObject);
				break;
			case InventoryViewMode.Buddy:
				base.Close(this.inventoryUI.batchSelectButton);
				break;
			default:
				base.Open(this.inventoryUI.batchSelectButton);
				break;
			}
		}

		public override void CloseInventoryMenu(InventoryViewMode a)
		{
			base.CloseInventoryMenu(a);
			// Batch selection is hidden on close in every view, whether or not opening showed it.
			base.Close(this.inventoryUI.moneyObject);
			base.Close(this.inventoryUI.batchSelectButton);
		}

		public override void OpenUI(InventoryViewMode a)
		{
			base.OpenUI(a);
			base.Open(this.inventoryUI.moneyObject);
		}

		public override void CloseUI(InventoryViewMode a)
		{
			base.CloseUI(a);
			base.Close(this.inventoryUI.moneyObject);
		}

		public override void UpdateInventory(InventoryViewMode a)
		{
			base.UpdateInventory(a);
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;
			// Sphere and buddy selections are priced as such (as CardInventory.OnClickInventoryItem prices them), every other
			// view prices the selection as cards.
			if (a == InventoryViewMode.Buddy)
			{
				// All three prices share the same uniq ID list; only the ID list and the list type
				// differ.
				this.inventoryUI.moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(instance.selectUniqIDList, instance.selectBuddyIDList, CardSellCalculator.ListType.Buddy));
			}
			else if (a != InventoryViewMode.Sphere)
			{
				this.inventoryUI.moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(instance.selectUniqIDList, instance.selectCardIDList, CardSellCalculator.ListType.Card));
			}
			else
			{
				this.inventoryUI.moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(instance.selectUniqIDList, instance.selectSphereIDList, CardSellCalculator.ListType.Sphere));
			}
		}

		public override void ChangeViewMode(InventoryViewMode a)
		{
			base.ChangeViewMode(a);
			// Hidden after the base view change, so each mode switch in this state ends with
			// warehouse navigation closed.
			base.Close(this.inventoryUI.toWarehouseButton);
			base.Close(this.inventoryUI.toInventoryButton);
			base.Close(this.inventoryUI.warehouseExtensionButton);
		}

		/// <summary>
		/// Moving to the warehouse is refused while selling.
		/// </summary>
		public override bool IsCardMoveToWarehouse()
		{
			return false;
		}

		public override void SetInformationText(InventoryViewMode a)
		{
			// Tag 3 covers every view not listed below, e.g. Normal and Warehouse.
			int tagId = 3;
			switch (a)
			{
			case InventoryViewMode.Material:
				tagId = 6;
				break;
			case InventoryViewMode.Sphere:
				tagId = 14;
				break;
			case InventoryViewMode.Buddy:
				tagId = 16;
				break;
			}
			this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, tagId);
		}

		public override bool IsShowWarehouseExtensionButton()
		{
			return false;
		}
	}
}
