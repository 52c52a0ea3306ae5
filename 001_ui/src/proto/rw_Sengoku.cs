/*
 * Payloads for a collaboration: show returns whether the user has played and the player count, and
 * play sends an install flag and receives a URL.
 */
namespace proto
{
	// 戦国演舞コラボのトップ情報取得
	public class SengokuEnbuCollaboShowSendData
	{
		public int collaboration_id;
	}
	public class SengokuEnbuCollaboShowReceiveData
	{
		public sbyte is_played;		// プレイ済み
		public int user_count;		// プレイしたユーザ数
		public CommonRes res = new CommonRes();
	}

	// 戦国演舞コラボの起動
	public class SengokuEnbuCollaboPlaySendData
	{
		public int collaboration_id;
		public sbyte is_installed;
	}
	public class SengokuEnbuCollaboPlayReceiveData
	{
		public string url;
		public CommonRes res = new CommonRes();
	}
}
