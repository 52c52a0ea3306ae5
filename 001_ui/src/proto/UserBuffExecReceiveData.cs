/*
 * Sends one user buff id; the reply lists unlocked bosses and updated items.
 */
namespace proto
{
	public class UserBuffExecSendData
	{
		public int user_buff_id;
	}

	public class UserBuffExecReceiveData
	{
		public TeamBattleBossInfo[] unlock_bosses;
		public ItemInfo[] update_items;
	}
}
