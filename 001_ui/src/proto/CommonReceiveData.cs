/*
 * Empty send type; the reply carries a result code and text, notifications, missions, a revision,
 * an update flag and two more int result fields.
 */
namespace proto
{
	public class CommonSendData
	{
	}
	public class CommonReceiveData
	{
		public int res_code;

		public string res_str;

		public HomeNotificationInfo[] notification;

		public MissionInfo[] missions;

		public int revision;

		public sbyte is_appupdate;

		public int res_err_action;

		public int res_is_del_savedata;
	}
}
