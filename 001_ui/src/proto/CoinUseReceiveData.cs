/*
 * Request sends a type; the reply returns a type with preallocated user data.
 */
namespace proto
{
	public class CoinUseSendData
	{
		public int type;
	}

	public class CoinUseReceiveData
	{
		public int type;
		public UserInfo user = new UserInfo();
	}
}
