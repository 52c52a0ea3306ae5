/*
 * Send type carries a comment string; the reply type declares no fields.
 */
namespace proto
{
	public class UserSetCommentSendData
	{
		public string comment;
	}
	public class UserSetCommentReceiveData
	{
	}
}
