/*
 * Send type carries one navi_type value; the reply type declares no fields.
 */
namespace proto
{
	public class NaviSelectSendData
	{
		public sbyte navi_type;
	}
	public class NaviSelectReceiveData
	{
	}
}
