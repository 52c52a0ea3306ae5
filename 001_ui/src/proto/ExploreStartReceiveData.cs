/*
 * Send type picks a type and deck index. The reply returns ap, ap_max and ap_next_sec, a type,
 * leader card and floor values, and events. Its stage and avatar start as new instances.
 */
namespace proto
{
	public class ExploreStartSendData
	{
		public sbyte arthur_type;

		public sbyte deck_idx;
	}
	public class ExploreStartReceiveData
	{
		public int ap;

		public int ap_max;

		public int ap_next_sec;

		public sbyte arthur_type;

		public int leader_cardid;

		public int floor_rarity;

		public ExploreEventInfo[] events;

		public ExploreStageInfo stage = new ExploreStageInfo();

		public AvatarInfo avatar = new AvatarInfo();
	}
}
