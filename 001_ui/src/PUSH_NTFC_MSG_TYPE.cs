/// <summary>
/// Message kinds numbered from NONE at 0; each TYPE_n holds n+1, so TYPE_5 is 6 and
/// sizeof_PUSH_NTFC_MSG_TYPE is 20.
/// </summary>
public enum PUSH_NTFC_MSG_TYPE
{
	NONE,
	SYSTEM,
	FRIEND_EVENT_CLEAR,
	FRIEND_EVENT_FIRST_REWARD,
	FRIEND_REQUEST,
	TEAMBATTLE_SCHEDULE,
	TYPE_5,
	TYPE_6,
	TYPE_7,
	TYPE_8,
	TYPE_9,
	TYPE_10,
	TYPE_11,
	TYPE_12,
	TYPE_13,
	TYPE_14,
	TYPE_15,
	TYPE_16,
	TYPE_17,
	TYPE_18,
	sizeof_PUSH_NTFC_MSG_TYPE
}
