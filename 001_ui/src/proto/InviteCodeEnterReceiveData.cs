/*
 * Request sends one invite id string; the reply carries no fields.
 */
namespace proto
{
	public class InviteCodeEnterSendData
	{
		public string inviteid;
	}

	public class InviteCodeEnterReceiveData
	{
	}
}
