/*
 * Send type carries a deck type, index and name; the reply type is empty.
 */
namespace proto
{
	public class CardDeckNameSetSendData
	{
		public sbyte deck_arthur_type;

		public sbyte deck_idx;

		public string deck_name;
	}
	public class CardDeckNameSetReceiveData
	{
	}
}
