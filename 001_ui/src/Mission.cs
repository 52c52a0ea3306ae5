/*
 * Drives the mission list screen. Once the mission manager finishes loading, it picks a tab from a
 * page parameter, the event flag or the last saved index. It then fills a picker with that tab's
 * missions, taken from either the unreceived or the received array. Tab changes and the
 * received/unreceived toggle both rebuild the list through UpdateDisplay, which reads the current
 * tab and list type from fields. Row actions either claim rewards or run a mission's open_url
 * after a server check, and each request subscribes a handler on MissionMgr that removes itself
 * when the reply arrives. On destroy the selected tab index is saved to PlayerPrefs and the
 * manager is deleted.
 */
using System;
using System.Collections;
using System.Linq;
using proto;
using UnityEngine;
using scene;
using ui.common;

public class Mission : SceneBaseBehaviour
{
	/// <summary>
	/// Read once by PretreatScene to force the event tab and show the event button, then reset to
	/// false, so a later visit without it set starts normally.
	/// </summary>
	public static bool is_event;

	/// <summary>
	/// PlayerPrefs key for the last selected tab index, written in OnDestroy and read back in
	/// PretreatScene.
	/// </summary>
	private const string MISSION_TAB_INDEX_KEY = "MISSION_TAB_INDEX";
	private enum ListType { NotReceive = 0, Received }
	/// <summary>
	/// Row actions dispatched by OnMissionAction; None matches no case and does nothing.
	/// </summary>
	public enum ActionType { None = 0, Challenge, Receive }
	/// <summary>
	/// Read from the high part of the page data in PretreatScene; the low part then holds a mission
	/// id or a tab index.
	/// </summary>
	public enum ParamType{
		None		=	0,
		MissionId	=	1,		// ミッションID付き
		Tab			=	2,		// タブ付き
	}

	[SerializeField] private DynamicPicker			missionList;
	[SerializeField] private ToggleGroup			missionTypeToggleGroup;
	[SerializeField] private UILabel				blankLabel;
	[SerializeField] private GameObject				blankObject;
	[SerializeField] private ToggleSprite			listStateChangeToggle;
	[SerializeField] private GameObject				allReceiveButton;
	[SerializeField] private UI_InOut				listGroup;
	[SerializeField] private UI_InOut				backBtn;
	[SerializeField] private UI_InOut				homeBtn;
	[SerializeField] private UI_InOut				allGetBtn;
	[SerializeField] private UI_InOut				presentBtn;
	[SerializeField] private UI_InOut				historyBtn;
	[SerializeField] private UI_InOut				eventBtn;

	private MissionMgr					missionMgr;
	private MissionDetailWindow			missionDetailWindow;

	/// <summary>
	/// Chooses which of the manager's two arrays GetMissionInfos filters; it changes only once
	/// OnListStateChange's coroutine sees loading finish.
	/// </summary>
	private ListType					currentListType = ListType.NotReceive;
	private MISSION_TAB_TYPE			currentTabType;

	/// <summary>
	/// Mission whose open_url is run when the URL-open check replies.
	/// </summary>
	private MissionInfo					sendMissionInfo;
	/// <summary>
	/// Mission id to scroll to on the next UpdateDisplay; set only when a MissionId page parameter
	/// matched, and cleared once used.
	/// </summary>
	private int							selectMissionID = 0;

	protected override void Awake()
	{
		base.Awake();
		missionMgr = MissionMgr.Instance;
	}

	protected override IEnumerator PreStart()
	{
		blankLabel.text = StrTable.getString( StrTable.MAIN_ID.MISSION, 0, 0 );
		missionTypeToggleGroup.OnGroupStateChangeFunc += OnChangeToggleState;
		listStateChangeToggle.OnStateChangedFunc += OnListStateChange;
		// The detail window loads asynchronously, so missionDetailWindow stays null until this
		// callback runs; notifyBack treats null as closed.
		UIMgr.create2DAsync("Mission_InfoWindow", Global.ANCHOR.C, Global.LAYER.N, (a) => {
			if (a == null) return; 
			missionDetailWindow = a.GetComponent<MissionDetailWindow>();
			a.SetActive(false);
		}, this );
		yield return null;
	}

	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_Mission00/Bg_Mission00", this );
		// Starts the list request that PretreatScene waits for through isDataLoading.
		missionMgr.MissionListShowSend( false );
		StartCoroutine( PretreatScene() );

		// Each info sub-scene registered in registAddScenes is moved to local position (0, 0,
		// -250) when present.
		AddScene cardinfoScene = m_addscene_list.FirstOrDefault (a => a.name.CompareTo("CardInfo") == 0);
		if(cardinfoScene != null)
			cardinfoScene.connect_obj.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);

		AddScene sphrinfoScene = m_addscene_list.FirstOrDefault (a => a.name.CompareTo("SphereInfo") == 0);
		if(sphrinfoScene != null)
			sphrinfoScene.connect_obj.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);

		AddScene buddyinfoScene = m_addscene_list.FirstOrDefault (a => a.name.CompareTo("BuddyInfo") == 0);
		if(buddyinfoScene != null)
			buddyinfoScene.connect_obj.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);

		yield return null;
	}

	// シーンの登録
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInfo", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("SphereInfo", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("BuddyInfo", true));
	}

	public override void notifyBack()
	{
		// While the detail window is open, back does nothing here; otherwise it acts like the
		// home/back button.
		if( missionDetailWindow == null || !missionDetailWindow.isOpen )
			OnHomeBackButton( null );
	}

	protected override void OnDestroy()
	{
		MissionMgr.delete();
		missionMgr = null;
		// The selected tab index saved here is restored by PretreatScene on the next visit.
		PlayerPrefs.SetInt( MISSION_TAB_INDEX_KEY, missionTypeToggleGroup.GetSelectedToggleIndex() );
		base.OnDestroy();
	}

	private IEnumerator PretreatScene(){

		// Waits for the list request from PostStart, since selecting a tab below calls
		// UpdateDisplay, which reads the manager's arrays.
		while( missionMgr.isDataLoading ) {
			yield return null;
		}
		PlayUIAnimation(UI_InOut.ANIMATION.In);
		int mission_tab_index = PlayerPrefs.GetInt( MISSION_TAB_INDEX_KEY, 0 );
		// A stored index outside 0 to NUM-1 falls back to the daily tab; for example, if NUM were
		// 4, a saved 4 or -1 becomes DAILY.
		if( mission_tab_index < 0 || mission_tab_index >= (int)MISSION_TAB_TYPE.NUM ){
			mission_tab_index = (int)MISSION_TAB_TYPE.DAILY;
		}
		// エベントから来た場合はエベントタグ表示
		if( is_event ) {
			mission_tab_index = (int)MISSION_TAB_TYPE.EVENT;
			eventBtn.gameObject.SetActive(true);
		}
		else {
			eventBtn.gameObject.SetActive(false);
		}
		is_event = false;

		// The page data packs a ParamType in its high part and a value in its low part, split by
		// Utility.Param.High and Low.
		ParamType paramType = (ParamType)Utility.Param.High(SimpleSceneMgr.Instance.nowPageData);
		if( paramType == ParamType.MissionId ){
			// ミッションリストからミッションIDを取り出す
			int missonid = Utility.Param.Low(SimpleSceneMgr.Instance.nowPageData);
			// Searches whichever array currentListType selects. A match sets the tab to the
			// mission's own tab_type and remembers the id so that UpdateDisplay scrolls to it.
			MissionInfo[] mission_infos = (currentListType == ListType.Received) ? missionMgr.MissionData_recive : missionMgr.MissionData_NO_recive;
			if (missonid != 0) {
				bool is_hound = false;
				for( int i = 0; i < mission_infos.Length; ++i ){
					if( missonid == mission_infos[i].missionid ){
						mission_tab_index = mission_infos[i].tab_type;
						selectMissionID = missonid;
						is_hound = true;
						break;
					}
				}
				// An id of 0 skips the search; a nonzero id that is not found opens the how-to-get
				// error, and the tab chosen above is kept.
				if (!is_hound) {
					GameMgr.Instance.OpenHowToGetError(HOW_TO_GET_CARD_TYPE.MISSION);
				}
			}
			// Selecting a toggle fires OnChangeToggleState, which is what first builds the list.
			missionTypeToggleGroup.SetToggleState( mission_tab_index, ToggleState.Selected, true );
		}
		else if( paramType == ParamType.Tab ){
			// The tab index is taken directly from the low part of the page data.
			mission_tab_index = Utility.Param.Low(SimpleSceneMgr.Instance.nowPageData);
			missionTypeToggleGroup.SetToggleState( mission_tab_index, ToggleState.Selected, true );
		}
		else{
			missionTypeToggleGroup.SetToggleState( mission_tab_index, ToggleState.Selected, true );
		}

		// Popups are opened only after the first list is shown.
		ServiceLocator<PopupMgr>.Instance.OpenPopUpWindow();
		yield break;
	}

	private void OnPresentButton( GameObject go )
	{
		PlayUIAnimation(UI_InOut.ANIMATION.Out);
		SimpleSceneMgr.Instance.setNextSceneID( (int)SCENE_ID.SCENE_PRESENT, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true );
	}

	private void OnHomeBackButton( GameObject go )
	{
		PlayUIAnimation(UI_InOut.ANIMATION.Out);
		if( SimpleSceneMgr.Instance.isStack() ) {
			SimpleSceneMgr.Instance.pop( true );
		} else {
			SimpleSceneMgr.Instance.setNextSceneID( (int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true );
		}
	}

	private void OnEventButton( GameObject go ) {
		SimpleSceneMgr.Instance.setNextSceneID( (int)SCENE_ID.SCENE_TOWER_QUEST_ENTRY, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true );
	}

	private void PlayUIAnimation(UI_InOut.ANIMATION anim)
	{
		listGroup.ChangeInOut(anim);
		allGetBtn.ChangeInOut(anim);
		presentBtn.ChangeInOut(anim);
		historyBtn.ChangeInOut(anim);
		eventBtn.ChangeInOut(anim);
		// Only one of back and home is animated: back when there is a scene stack to pop, matching
		// the choice in OnHomeBackButton.
		if( SimpleSceneMgr.Instance.isStack() ) {
			backBtn.ChangeInOut(anim);
		}
		else {
			homeBtn.ChangeInOut(anim);
		}
	}

	private void OnChangeToggleState( ToggleBase select_toggle, int select_index )
	{
		// The group reports deselection too; only the newly selected toggle rebuilds the list.
		if( select_toggle.selectedState != ToggleState.Selected ) return;
		currentTabType = (MISSION_TAB_TYPE)select_index;
		UpdateDisplay( (MISSION_TAB_TYPE)select_index, currentListType == ListType.Received );
	}

	private void UpdateDisplay(MISSION_TAB_TYPE tabType, bool isReceived)
	{
		// The list is built from currentTabType and currentListType through GetMissionInfos, not
		// from the arguments.
		MissionInfo[] missionInfos = GetMissionInfos();
		if( missionInfos == null || missionInfos.Length <= 0 ) {
			blankObject.SetActive(true);
			missionList.setItemCount( 0 );
		}
		else {
			blankObject.SetActive(false);
			missionList.setItemCount( missionInfos.Length );
			missionList.updateItems();
			int itemIndex = 0;
			// Scrolls to the remembered mission if it is in this tab, otherwise to the first row;
			// for example, an id found at position 2 gives index 2. The id is cleared either way,
			// so later refreshes start at the top.
			if( selectMissionID != 0 ) {
				for( int i = 0; i < missionInfos.Length; ++i ) {
					if( selectMissionID == missionInfos[i].missionid ) {
						itemIndex = i;
						break;
					}
				}
				selectMissionID = 0;
			}
			missionList.setItemIndex( itemIndex, false );
		}

		if(missionMgr.MissionData_NO_recive == null) return;

		//　未受け取りタブのときに受け取れるものがあったらフラグを立てる
		if( currentListType == ListType.NotReceive && missionMgr.MissionData_NO_recive.Any( f => f.state == 1 ) ) {
			allReceiveButton.SetActive(true);
		}
		else {
			allReceiveButton.SetActive(false);
		}
	}

	public MissionInfo GetMissionInfo(int index)
	{
		// The index is relative to the current tab's filtered array, the same array the picker was
		// sized from; past its end, null is returned.
		MissionInfo[] info = GetMissionInfos();
		if(info == null) return null;
		if(index >= info.Length) return null;

		return info[index];
	}

	private MissionInfo[] GetMissionInfos()
	{
		// Builds a new filtered array on each call, so an index stays meaningful only while the
		// tab, the list type and the manager data are unchanged.
		MissionInfo[] missionInfos = (currentListType == ListType.Received) ? missionMgr.MissionData_recive : missionMgr.MissionData_NO_recive;
		if( missionInfos != null ) {
			// 一個あたりはタブごと
			return missionInfos.Where( a => a.tab_type == (int)currentTabType ).ToArray( );
		}
		return null;
	}

	/// <summary>
	/// リストの受け取り済み／受け取り前への切り替えで呼ばれる
	/// </summary>
	/// <param name="toggle">Toggle.</param>
	private void OnListStateChange( ToggleBase toggle ) {

		// ミッションリストを未受け取りと受け取り済みの２つ分切り替えて要求対象としているがリスト内を１つ減らし
		// Receiveした物は未受領から削除されてしまうため受領済みの物が何かしら返ってくる様にfixをソンリサ内部側に行う
		if( missionMgr.MissionData_recive == null || missionMgr.MissionData_recive.Length <= 0 ) {
			missionMgr.MissionListShowSend( true );
		}
		StartCoroutine(OnListStateChange(toggle.selectedState));
	}

	private IEnumerator OnListStateChange(ToggleState toggleState)
	{
		while(missionMgr.isDataLoading)
		{
			yield return null;
		}

		// Selected means the received list.
		currentListType = (toggleState == ToggleState.Selected) ? ListType.Received : ListType.NotReceive;
		UpdateDisplay(currentTabType, toggleState != ToggleState.Selected);

		yield break;
	}

	public void OpenMissionDetailWindow( int index )
	{
		MissionInfo info = GetMissionInfo(index);
		if(info == null) return;
		missionDetailWindow.Open( info );
	}

	public void OnMissionAction( ActionType action, int index )
	{
		switch( action ) {
		case ActionType.Receive :
			SendMissionRewardReceive( index );
			break;
		case ActionType.Challenge :
			SendChallengeURL( index );
			break;
		}
	}

	private void SendChallengeURL( int index )
	{
		MissionInfo info = GetMissionInfo(index);
		if(info == null) return;
		// Subscribes after the index check, so an invalid index leaves no handler attached.
		missionMgr.OnURLOpenCheckReceiveFunc += OnURLOpenCheckReceive;
		sendMissionInfo = info;
		// The URL is run only after the check replies, in OnURLOpenCheckReceive.
		missionMgr.SendURLOpenCheck( info.open_url );
	}

	private void OnURLOpenCheckReceive( MissionURLOpenReceiveData data )
	{
		// Unsubscribes first, so a single subscription handles a single reply.
		missionMgr.OnURLOpenCheckReceiveFunc -= OnURLOpenCheckReceive;

		// Refreshes the list only when the reply lists updated missions.
		if( data.upd_missions != null && data.upd_missions.Length > 0 ){
			UpdateDisplay( currentTabType, currentListType == ListType.Received );
		}

		if( sendMissionInfo == null ) return;
		CommandExecutor.ExecCommand( sendMissionInfo.open_url );
	}

	private void SendMissionRewardReceive( int index )
	{
		// Shares its handler with the all-receive path; that handler unsubscribes itself and
		// refreshes the list on reply.
		missionMgr.OnMissionRewardReceiveFunc += OnMissionRewardReceive;

		MissionInfo info = GetMissionInfo(index);
		if(info == null) return;
		missionMgr.MissionRewardReceiveSend(new int[]{ info.missionid, });
		return;
	}


	private void OnMissionRewardAllReceiveSend()
	{
		missionMgr.OnMissionRewardReceiveFunc += OnMissionRewardReceive;
		MissionInfo[] uncollected = missionMgr.MissionData_NO_recive;
		if(uncollected == null) return;

		// Takes at most MISSION_REWARD_MULTI_RECV_MAX claimable missions in array order; with a
		// limit of 10 and 13 claimable, the first 10 are sent and the other 3 stay for another
		// press.
		var targetIds = uncollected.Where(f => f.state == 1).Take(Const.MISSION_REWARD_MULTI_RECV_MAX);
		if(targetIds.Count() <= 0) return;

		var ids = targetIds.Select(info => info.missionid);
		missionMgr.MissionRewardReceiveSend(ids.ToArray());
	}

	private void OnMissionRewardReceive(MissionRewardReceiveData data)
	{
		missionMgr.OnMissionRewardReceiveFunc -= OnMissionRewardReceive;
		// The list is rebuilt before the belt message, and the popup window opens from the belt's
		// callback.
		UpdateDisplay(currentTabType, currentListType == ListType.Received);

		// "報酬を受け取りました"
		// "ダイアログの中ではなく、あくまでベルトのみ表示				"
		DialogMgr.Instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.MISSION, 0, 1), ServiceLocator<PopupMgr>.Instance.OpenPopUpWindow);

		return;
	}

}
