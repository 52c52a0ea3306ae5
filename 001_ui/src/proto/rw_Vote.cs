namespace proto
{
	// 投票先頭データ取得
	public class VoteTopSendData
	{
		public int voteid;
	}

	public class VoteTopReceiveData
	{
		public string info;			// イベント領域内Webviewで表示可能な投票詳細のHTMLデータ
		/// <summary>
		/// Only state 1 allows fetching the character list.
		/// </summary>
		public int state;			// 投票情報の状態 0:終了前/準備中 1:投票可能(キャラ一覧取得) 2:集計期間中 3:結果表示
		public CommonRes res = new CommonRes();
	}
	// 投票キャラリスト取得
	public class VoteCharaShowSendData
	{
		public int voteid;		// 投票ボードID
	}

	public class VoteCharaShowReceiveData
	{
		public int ticket_num; 			// 保持チケット数
		/// <summary>
		/// Count reported by the server; it should match chara_list.Length, so read the array
		/// itself when iterating.
		/// </summary>
		public int chara_list_len;		// キャラ情報リストのサイズ
		public VoteCharaInfo[] chara_list;
		public string info;				// イベント領域内Webviewで表示可能なHTMLデータ
		public string use_tweet_msg;
		public string use_ticket_msg;
		public CommonRes res = new CommonRes();
	}

	// 投票ボードにチケットをセットして投票する
	public class VoteUseTicketSendData
	{
		public int voteid;		// 投票ボードID
		/// <summary>
		/// Number of tickets to spend in this vote; the reply's ticket_num is what remains
		/// afterwards.
		/// </summary>
		public int ticket_num;	// 投票時のチケット数
		public int chara_id;	// 投票先のキャラID
	}

	public class VoteUseTicketReceiveData
	{
		public int ticket_num; 			// 保持チケット数
		public string result_msg;
		public string use_ticket_msg;	// ツイートメッセージ inticket.csvの「リザルトメッセージ」を使用
		/// <summary>
		/// An int flag, not a bool: 0 means no reward, 1 means a reward.
		/// </summary>
		public int is_reward;			// チケット報酬フラグ 0:無し 1:有り
		public CommonRes res = new CommonRes();
		public VoteCharaInfo upd_chara_info = new VoteCharaInfo();	// 投票後のキャラ情報
	}

	// 投票参加ボーナス受け取り
	public class VoteTweetBonusSendData
	{
		public int voteid;	// 投票ボードID
	}

	public class VoteTweetBonusReceiveData
	{
		public int ticket_num; 		// 保持チケット数
		public string result_msg;
		public string use_tweet_msg;
		public int is_reward;		// チケット報酬フラグ 0:無し 1:有り
		public CommonRes res = new CommonRes();
	}
}
