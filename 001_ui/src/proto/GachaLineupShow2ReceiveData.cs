/*
 * Send type carries gacha ids and a popup id; the reply lists lineup gacha records.
 */
namespace proto
{
	public class GachaLineupShow2SendData
	{
		public int[] gachaids;

		public int popupid;
	}
	public class GachaLineupShow2ReceiveData
	{
		public GachaLineupGachaInfo[] gachas;
	}
}
