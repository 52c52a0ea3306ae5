/*
 * Empty send type; the reply holds sbyte flags, revision records and three long flag fields.
 * push_option, game_option and bonus start as new instances, so they are non-null before any
 * assignment.
 */
namespace proto
{
	public class ConnectSendData
	{
	}
	public class ConnectReceiveData
	{
		public sbyte is_user;

		public RevisionInfo[] revision;

		public long navi_unlock_flag;

		public long cl_behavior_flag;

		public long tutorial_flag;

		public sbyte is_multidevice_share;

		public PushOption push_option = new PushOption();

		public GameOption game_option = new GameOption();

		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}
