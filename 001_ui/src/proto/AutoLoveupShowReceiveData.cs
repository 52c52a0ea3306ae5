/*
 * The request has no fields; the reply mirrors the fields of AutoLoveupSetSendData.
 */
namespace proto
{
	public class AutoLoveupShowSendData
	{
	}

	public class AutoLoveupShowReceiveData
	{
		public long[] uniqids;
		public sbyte is_favorite_only;
		public int notify_type;
	}
}
