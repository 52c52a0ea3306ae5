/*
 * Payloads for reading owned costume IDs and setting one costume; the set reply carries the same
 * two fields as the request.
 */
namespace proto
{
	// コスチュームの一覧取得
	public class CostumeShowSendData
	{
	}
	public class CostumeShowReceiveData
	{
		public int[] costumeids;	// 所持しているコスチュームのID配列
	}
	// コスチュームの変更
	public class CostumeSetSendData
	{
		public sbyte arthur_type;
		public int costumeid;	// 装着したいコスチュームのID
	}
	public class CostumeSetReceiveData
	{
		public sbyte arthur_type;
		public int costumeid;
	}
}
