/*
 * Send type carries an sbyte pay type, progress, input commands and enemy_dead_bit ints. The reply
 * returns two coin values and remaining free continues.
 */
namespace proto
{
	public class TeamBattleSoloContinueSendData
	{
		public sbyte pay_type;

		public int progress;

		public string[] input_cmd;

		public int[] enemy_dead_bit;
	}
	public class TeamBattleSoloContinueReceiveData
	{
		public int coin;

		public int coin_free;

		public int free_continue_remain;
	}
}
