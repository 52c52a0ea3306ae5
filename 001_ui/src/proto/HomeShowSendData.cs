/*
 * Declares only an empty send type with no fields.
 */
namespace proto
{
	public class HomeShowSendData
	{
	}
}
