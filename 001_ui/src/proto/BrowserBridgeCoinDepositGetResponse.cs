/*
 * Shape of a coin deposit query result: a status plus a paged list of deposit entries. Both
 * top-level fields start as new instances, so they are non-null unless reassigned, while the entry
 * array stays null until filled.
 */
namespace proto
{
	public class BrowserBridgeCoinDepositInfo
	{
		public string createAt;

		public int coin;

		public int yen;

		public string typeName;

		public string expireAt;

		public string unitOfCoin;

		public int typeId;

		public string itemName;

		public int leftoverCoin;
	}
	public class BrowserBridgeCoinDepositList
	{
		public BrowserBridgeCoinDepositInfo[] entry;

		public int startIndex;

		public int itemsPerPage;

		/// <summary>
		/// Held as a string, unlike the integer paging fields, so it must be parsed before any
		/// arithmetic.
		/// </summary>
		public string totalResults;
	}
	public class BrowserBridgeCoinDepositGetResponse
	{
		public ApiResponseStatus status = new ApiResponseStatus();

		public BrowserBridgeCoinDepositList deposit_list = new BrowserBridgeCoinDepositList();
	}
}
