/*
 * Empty send type; the reply holds an array of partner deck records.
 */
namespace proto
{
	public class TeamBattleSoloPartnerInfoSendData
	{
	}
	public class TeamBattleSoloPartnerInfoReceiveData
	{
		public PartnerDeckInfo[] partner_deck;
	}
}
