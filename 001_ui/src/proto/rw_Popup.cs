/*
 * Payloads for fetching the home-screen popup list and reporting that one popup was run.
 */
namespace proto
{
	// ホーム画面ポップアップ一覧取得
	public class PopupSendData
	{
	}

	public class PopupReceiveData
	{
		public PopupInfo[] popup;
	}
	// ポップアップ実行
	public class PopupExecSendData
	{
		public int popupid;
		public sbyte is_system;
	}

	public class PopupExecReceiveData
	{
	}
}
