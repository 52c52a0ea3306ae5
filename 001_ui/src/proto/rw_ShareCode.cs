/*
 * Payloads for verifying, publishing and quitting share codes and groups.
 */
namespace proto
{
	// シェア開始コードの検証
	public class ShareCodeVerifySendData
	{
		public string code;		// シェアコード、空文字の時はバリデートせずグループ作成する
	}

	public class ShareCodeVerifyReceiveData
	{
	}

	// シェアコードの発行
	public class ShareCodePublishSendData
	{
	}

	public class ShareCodePublishReceiveData
	{
		public string inviteid;		// シェア招待のId
		public string code;			// シェアコード(文字列)
		public int expire_time;		// 有効期間(秒)
		/// <summary>
		/// Since expire_time is a duration in seconds, a code sent with now_time 1000 and
		/// expire_time 600 lapses at 1600.
		/// </summary>
		public int now_time;		// 現在時刻(intでおくる)
	}

	// シェアグループから脱退
	public class ShareCodeQuitSendData
	{
	}

	public class ShareCodeQuitReceiveData
	{
	}
}
