/*
 * Two inventory states derived from InventoryStateBase that differ only in the info label text.
 * Opening runs the base behaviour, then shows the decision button, the cancel button and the
 * view-change group, and hides batch select. Closing hides only the two buttons. Every capability
 * query answers false, so neither state allows material changes, card moves or the warehouse
 * extension button.
 */
using UnityEngine;

namespace card_inve
{
	class AutoFusionSelectState : InventoryStateBase
	{
		public
		AutoFusionSelectState ()
		{
		}
		public
		override void OpenInventoryMenu (InventoryViewMode mode)
		{
			// The base call comes first, so the Open and Close calls below apply after whatever
			// the base sets.
			base.OpenInventoryMenu (mode);
			Open (inventoryUI.decisionButton);
			Open (inventoryUI.moveCancelButton);
			Open (inventoryUI.viewChangeGroup);
			Close (inventoryUI.batchSelectButton);
		}
		public
		override void CloseInventoryMenu (InventoryViewMode mode)
		{
			base.CloseInventoryMenu (mode);
			Close (inventoryUI.decisionButton);
			// The viewChangeGroup opened above is not closed here.
			Close (inventoryUI.moveCancelButton);
		}
		public
		override bool IsMaterialChangeable ()
		{
			return false;
		}
		public
		override bool IsCardMoveToWarehouse ()
		{
			return false;
		}
		public
		override bool IsCardMoveToInventory ()
		{
			return false;
		}
		public
		override bool IsShowWarehouseExtensionButton ()
		{
			return false;
		}
		public
		override void SetInformationText (InventoryViewMode mode)
		{
			// The label reads from the AUTO_FUSION table with indices 0, 0.
			inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.AUTO_FUSION, 0, 0);
		}
	}
	class AutoLoveUpSelectState : InventoryStateBase
	{
		public
		AutoLoveUpSelectState ()
		{
		}
		public
		override void OpenInventoryMenu (InventoryViewMode mode)
		{
			base.OpenInventoryMenu (mode);
			Open (inventoryUI.decisionButton);
			Open (inventoryUI.moveCancelButton);
			Open (inventoryUI.viewChangeGroup);
			Close (inventoryUI.batchSelectButton);
		}
		public
		override void CloseInventoryMenu (InventoryViewMode mode)
		{
			base.CloseInventoryMenu (mode);
			Close (inventoryUI.decisionButton);
			Close (inventoryUI.moveCancelButton);
		}
		public
		override bool IsMaterialChangeable ()
		{
			return false;
		}
		public
		override bool IsCardMoveToWarehouse ()
		{
			return false;
		}
		public
		override bool IsCardMoveToInventory ()
		{
			return false;
		}
		public
		override bool IsShowWarehouseExtensionButton ()
		{
			return false;
		}
		public
		override void SetInformationText (InventoryViewMode mode)
		{
			// The table and first index match the fusion state; only the last index (1 versus 0)
			// gives this state its own text.
			inventoryUI.infoLabel.text = StrTable.getString (StrTable.MAIN_ID.AUTO_FUSION, 0, 1);
		}
	}
}
