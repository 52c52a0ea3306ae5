/*
 * Sends auto-loveup settings (unique ids, one sbyte flag, a notify type); the reply is empty.
 */
namespace proto
{
	public class AutoLoveupSetSendData
	{
		public long[] uniqids;
		public sbyte is_favorite_only;
		public int notify_type;
	}

	public class AutoLoveupSetReceiveData
	{
	}
}
