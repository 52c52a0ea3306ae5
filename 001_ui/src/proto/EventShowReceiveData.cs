/*
 * Empty request; the reply carries event ids, texts, item ids, buttons and two signed-byte new
 * flags.
 */
namespace proto
{
	public class EventShowSendData
	{
	}

	public class EventShowReceiveData
	{
		public int eventid;
		public int bg_pictid;
		public string info_url;
		public string update_info;
		public int[] itemid;
		public EventButtonInfo[] buttons;
		public sbyte is_new_solo;
		public sbyte is_new_multi;
	}
}
