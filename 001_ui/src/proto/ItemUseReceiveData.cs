/*
 * Reply only: a preallocated item record plus ap and bp values.
 */
namespace proto
{
	public class ItemUseReceiveData
	{
		public ItemInfo item = new ItemInfo();
		public int ap;
		public int ap_max;
		public int ap_next_sec;
		public int bp;
		public int bp_max;
		public int bp_next_sec;
	}
}
