/*
 * Send type carries one user id; the reply holds an array of partner deck records.
 */
namespace proto
{
	public class TeamBattleSoloPartnerRentalDeckSendData
	{
		public int userid;
	}
	public class TeamBattleSoloPartnerRentalDeckReceiveData
	{
		public PartnerDeckInfo[] partner_deck;
	}
}
