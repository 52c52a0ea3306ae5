/*
 * Same shape as the select-lineup pair: a gacha id is sent, and a gacha id and lineup records come
 * back.
 */
namespace proto
{
	public class GachaSelectedListShowSendData
	{
		public int gachaid;
	}
	public class GachaSelectedListShowReceiveData
	{
		public int gachaid;

		public GachaLineupInfo[] gacha_lineup_list;
	}
}
