/*
 * Send type carries a gacha id; the reply holds one gacha record that starts as a new instance.
 */
namespace proto
{
	public class GachaBoxResetSendData
	{
		public int gachaid;
	}
	public class GachaBoxResetReceiveData
	{
		public GachaInfo gacha = new GachaInfo();
	}
}
