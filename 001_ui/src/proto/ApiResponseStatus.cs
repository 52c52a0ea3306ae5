namespace proto
{
	/// <summary>
	/// Status part of a browser bridge API response (see BrowserBridgeCoinDepositGetResponse).
	/// Nothing in the game reads its fields, so it carries none.
	/// </summary>
	public class ApiResponseStatus
	{
	}
}
