/*
 * Sends a push option object that is created non-null; the reply class is empty.
 */
namespace proto
{
	public class UpdPushOptionSendData
	{
		public PushOption option = new PushOption();
	}

	public class UpdPushOptionReceiveData
	{
	}
}
