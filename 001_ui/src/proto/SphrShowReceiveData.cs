/*
 * Empty send type; the reply holds an array of sphr records.
 */
namespace proto
{
	public class SphrShowSendData
	{
	}
	public class SphrShowReceiveData
	{
		public SphrInfo[] sphrs;
	}
}
