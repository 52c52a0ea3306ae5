/*
 * Empty request; the reply returns present and history arrays of PresentBoxInfo.
 */
namespace proto
{
	public class PresentBoxShowSendData
	{
	}

	public class PresentBoxShowReceiveData
	{
		public PresentBoxInfo[] presents;
		public PresentBoxInfo[] histories;
	}
}
