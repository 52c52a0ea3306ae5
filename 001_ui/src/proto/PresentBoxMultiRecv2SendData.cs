/*
 * Send-only type: a coin flag and an array of receive types.
 */
namespace proto
{
	public class PresentBoxMultiRecv2SendData
	{
		public int is_coin_recv;
		public int[] receive_types;
	}
}
