/*
 * Sends one unsigned flag value; the matching receive class declares no fields.
 */
namespace proto
{
	public class SetTutorialFlagSendData
	{
		public uint flag;
	}

	public class SetTutorialFlagReceiveData
	{
	}
}
