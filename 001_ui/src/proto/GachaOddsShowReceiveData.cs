/*
 * Send type carries a gacha id and a popup id; the reply holds odds text and lineup odds records.
 */
namespace proto
{
	public class GachaOddsShowSendData
	{
		public int gachaid;

		public int popupid;
	}
	public class GachaOddsShowReceiveData
	{
		public string odds_msg;

		public GachaLineupOddsInfo[] lineup_infos;
	}
}
