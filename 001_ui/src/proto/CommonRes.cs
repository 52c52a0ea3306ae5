/*
 * Holds only a result code and result text, the first two fields of CommonReceiveData.
 */
namespace proto
{
	public class CommonRes
	{
		public int res_code;

		public string res_str;
	}
}
