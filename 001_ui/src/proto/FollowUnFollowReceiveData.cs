/*
 * Send type carries one user id; the reply type declares no fields.
 */
namespace proto
{
	public class FollowUnFollowSendData
	{
		public int userid;
	}
	public class FollowUnFollowReceiveData
	{
	}
}
