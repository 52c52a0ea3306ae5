/*
 * Inventory state for choosing cards to move between the inventory and the warehouse. Opening the
 * menu swaps the warehouse and inventory toggle buttons and the view-change group for decision,
 * cancel and batch-select buttons, and closing it hides those three again. UpdateInventory fills
 * the count title and retention label from user info or the card manager, then refreshes the info
 * text for the mode.
 */
namespace card_inve
{
	internal class CardMoveSelectState : InventoryStateBase
	{
		public override void CloseUI(InventoryViewMode a)
		{
			base.Close(this.inventoryUI.backButton);
			base.CloseUI(a);
		}

		public override void OpenInventoryMenu(InventoryViewMode a)
		{
			base.OpenInventoryMenu(a);
			base.Close(this.inventoryUI.toWarehouseButton);
			base.Close(this.inventoryUI.toInventoryButton);
			base.Close(this.inventoryUI.viewChangeGroup);
			base.Open(this.inventoryUI.decisionButton);
			base.Open(this.inventoryUI.moveCancelButton);
			base.Open(this.inventoryUI.batchSelectButton);
		}

		public override void CloseInventoryMenu(InventoryViewMode a)
		{
			base.CloseInventoryMenu(a);
			base.Close(this.inventoryUI.decisionButton);
			base.Close(this.inventoryUI.moveCancelButton);
			base.Close(this.inventoryUI.batchSelectButton);
		}

		public override void UpdateInventory(InventoryViewMode a)
		{
			proto.UserInfo userInfo = TSingleton<GameMgr>.Instance.userInfo;
			// Any other view mode leaves both counts at zero, so the label reads 0 of 0 and takes
			// the at-capacity format below.
			int cardNum = 0;
			int cardMax = 0;
			switch (a)
			{
			case InventoryViewMode.Normal:
				cardNum = userInfo.card_container_num;
				cardMax = userInfo.card_container_max;
				this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 31);
				break;
			case InventoryViewMode.Warehouse:
				cardNum = TSingleton<CardMgr>.Instance.GetAllCardNum();
				cardMax = userInfo.card_max;
				this.inventoryUI.numTitleLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 30);
				break;
			}
			// A full container, e.g. 100 of 100, uses tag 11 instead of tag 10.
			if (cardNum < cardMax)
			{
				this.inventoryUI.retentionLabel.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 50, 10, new object[]
				{
					cardNum,
					cardMax
				});
			}
			else
			{
				this.inventoryUI.retentionLabel.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 50, 11, new object[]
				{
					cardNum,
					cardMax
				});
			}
			this.SetInformationText(a);
		}

		/// <summary>
		/// Moving to the warehouse is refused here, while IsCardMoveToInventory keeps the base
		/// class answer.
		/// </summary>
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
			if (a != InventoryViewMode.Warehouse)
			{
				this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 9);
			}
			else
			{
				this.inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 40, 10);
			}
		}
	}
}
