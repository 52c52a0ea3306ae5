/*
 * Send type carries one type value; the reply returns support card slots and gold.
 */
namespace proto
{
	public class SupportCardSlotUnlockSendData
	{
		public sbyte arthur_type;
	}
	public class SupportCardSlotUnlockReceiveData
	{
		public SupportCardSlotInfo[] support_card_slots;

		public int gold;
	}
}
