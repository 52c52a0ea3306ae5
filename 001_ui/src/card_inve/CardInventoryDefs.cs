/*
 * Helpers that test the current card inventory view mode and state, both of which read as false
 * while no CardInventorySettings instance exists, and that pack the mode and state into one int.
 */
namespace card_inve
{
	public sealed class CardInventoryDefs
	{
		public static int CARD_MOVE_MAX = 100;

		public static bool isInventoryViewMode(InventoryViewMode viewMode)
		{
			if (TSingleton<CardInventorySettings>.instanceNoCreate == null)
			{
				return false;
			}
			if (viewMode != TSingleton<CardInventorySettings>.Instance.viewMode)
			{
				return false;
			}
			return true;
		}

		public static bool isInventoryStateKind(InventoryStateKind state)
		{
			if (TSingleton<CardInventorySettings>.instanceNoCreate == null)
			{
				return false;
			}
			if (state != TSingleton<CardInventorySettings>.Instance.invenKind)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The view mode sits in the low 8 bits and the state above them: mode 1 with state 3 gives
		/// 1 | 768 = 769.
		/// </summary>
		public static int getInventoryViewKindBit(InventoryViewMode viewMode, InventoryStateKind state)
		{
			int viewKindBit = 0;
			viewKindBit |= (int)viewMode;
			return viewKindBit | ((int)state << 8);
		}

		public static InventoryStateKind getInventoryStateKindForBit(int viewKindBit)
		{
			// The XOR changes only bit 2, which the shift then drops, so 769 becomes 773 and then
			// 3.
			int state = viewKindBit ^ 4;
			state >>= 8;
			return (InventoryStateKind)state;
		}
	}
}
