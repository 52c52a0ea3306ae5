/*
 * Send type carries a gacha id; the reply holds a gacha id and lineup records.
 */
namespace proto
{
	public class GachaSelectLineupShowSendData
	{
		public int gachaid;
	}
	public class GachaSelectLineupShowReceiveData
	{
		public int gachaid;

		public GachaLineupInfo[] gacha_lineup_list;
	}
}
