using UnityEngine;

public class ReviewMgr : TSingleton<ReviewMgr>
{
	public ReviewMgr () { }

	/// <summary>
	/// ゲーム起動最初に実行
	/// </summary>
	public bool initialize()
	{
		// Needs no setup, so it always reports success.
		return true;
	}
	
	/// <summary>
	/// 解放
	/// </summary>
	public void release()
	{
		
	}

	/// <summary>
	/// レビュー画面を開く
	/// </summary>
	public void openReview()
	{

		// Does nothing when WebMgr has no instance yet, so no store page opens.
		if(TSingleton<WebMgr>.Instance != null)
		{
			TSingleton<WebMgr>.Instance.openAppStore();
		}
	}
}
