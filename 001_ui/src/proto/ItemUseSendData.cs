/*
 * Declares only a send type carrying one item id.
 */
namespace proto
{
	public class ItemUseSendData
	{
		public int itemid;
	}
}
