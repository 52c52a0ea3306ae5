/// <summary>
/// A player's relation to the user as the server sends it (friend_state); OTHER (0) is no relation.
/// </summary>
public enum FRIEND_STATE
{
	OTHER,
	FOLLOW,
	FOLLOWER,
	FRIEND,
	FRIEND_FOLLOW,
	REQUEST_SEND,
	REQUEST_RECEIVE,
	MYSELF,
	SUPPORT,
}
