/*
 * Send type carries a boss id; the reply holds an array of ArthurPartnerInfo records.
 */
namespace proto
{
	public class TeamBattleSoloPartnerShowSendData
	{
		public int bossid;
	}
	public class TeamBattleSoloPartnerShowReceiveData
	{
		public ArthurPartnerInfo[] arthurs;
	}
}
