/*
 * Payloads for the faction contest: reading its top screen, joining a side, and claiming the tweet
 * bonus.
 */
namespace proto
{
	// 陣営対抗戦のトップ画面情報を取得します
	public class FesTopSendData
	{
	}

	public class FesTopReceiveData
	{
		public string info;			// 陣営対抗戦のポップアップ詳細
		public int state;          	// 陣営対抗戦の状態を表すID
		public int side_idx;		// 参加中の陣営idx
		public FesSideInfo[] sides;
		public int is_fes_open;		// 陣営対抗戦の開催状態	0:開催中 -1:終了
		public int is_get_tweet_bonus;	// ツイートボーナスの受取済みフラグ 0:未取得 1:取得済み
		public string use_tweet_msg;
		/// <summary>
		/// This field is created at construction, so it is non-null until something assigns null;
		/// the same holds for every res field in this file.
		/// </summary>
		public CommonRes res = new CommonRes();
	}
	// 陣営対抗戦の参加
	public class FesEntrySendData
	{
		public int side_id;		// 陣営id
	}

	public class FesEntryReceiveData
	{
		public int is_reward;		// チケット報酬フラグ 0:無し 1:有り
		public CommonRes res = new CommonRes();
	}
	// 陣営対抗戦ツイートボーナスの受取
	public class FesTweetBonusSendData
	{
	}
	public class FesTweetBonusReceiveData
	{
		public string result_msg;
		public string use_tweet_msg;
		public int is_reward;
		public CommonRes res = new CommonRes();
	}
}
