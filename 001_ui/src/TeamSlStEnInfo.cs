/*
 * Shows the current team-battle boss's enemy hint, or a fixed story string when only story info
 * exists; OnUpdate does nothing while closed, and Open ignores calls made while already open.
 */
using UnityEngine;


public class TeamSlStEnInfo : UI_InOutObject {

	[SerializeField] UILabel	labelEnemyInfo;
	[SerializeField] GameObject baseObject;

	
	// Use this for initialization
	void Start () {
	}

	public void OnUpdate()
	{
		if( !isOpen ) {
			return;
		}

		TeamBtMgr tbMgr = TeamBtMgr.Instance;
		if( tbMgr == null ) return;

		// If neither boss nor story info exists, the label and base object keep their previous
		// state.
		if( tbMgr.mbossInfo != null )
		{
			baseObject.SetActive(true);

			// 敵ヒントを表示.
			labelEnemyInfo.text = StrTable.convTag( tbMgr.mbossInfo.hint );
		}else if( tbMgr.mstoryInfo != null )
		{
			//ラッセルイベント対応クエストのカードなしの場合敵ヒントがnullで叩き落とされる
			labelEnemyInfo.text = StrTable.getString(StrTable.MAIN_ID.STORY,70,0);
			baseObject.SetActive(true);
		}		
	}	

	// 在開用.
	public override void Open( System.Action close_finish = null )
	{
		if( isOpen ) {
			return;
		}

		base.Open(close_finish);
	}

	public override void Close( System.Action close_finish = null )
	{
		base.Close(close_finish);
	}
}
