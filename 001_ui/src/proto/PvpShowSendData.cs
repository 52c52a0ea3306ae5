/*
 * Send data class with no fields, so an instance carries no values.
 */
namespace proto
{
	public class PvpShowSendData
	{
	}
}
