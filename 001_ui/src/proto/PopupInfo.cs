/*
 * One popup record holding an id, type, priority, flags, banner and open URLs, and title, body and
 * button texts with a destination. It also holds arrays of shop lineups, gachas, missions and item
 * icons, which stay null unless assigned.
 */
namespace proto
{
	public class PopupInfo
	{
		public int popupid;

		public sbyte popup_type;

		public int priority;

		public sbyte is_spview;

		public string banner_url;

		public string open_url;

		public string title_text;

		public string body_text;

		public string button_text;

		public string destination;

		public sbyte is_system;

		public ItemShopLineupInfo[] item_lineup;

		public GachaInfo[] gacha;

		public MissionInfo[] mission;

		public RewardInfo[] item_icon;
	}
}
