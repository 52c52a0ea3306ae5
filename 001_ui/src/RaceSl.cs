/*
 * Drives a team race selection panel whose contents depend on whether the race currently accepts
 * challenges. Awake wires the decision and back buttons to the public events and the rule button
 * to the race's web page, and registers notifyUpdateSchedule on the schedule component. That
 * callback writes the challenge and open flags into TeamRaceMgr, which open and close later read
 * to pick between the race info panels and the closed notice, and it enables or disables the
 * decision button.
 */
using proto;
using System;
using UnityEngine;

public class RaceSl : TSceneBaseBehaviourSingleton<RaceSl> {

	[SerializeField]
	private UI_InOutObject m_race_info_obj;
	[SerializeField]
	private UI_InOutObject m_race_image_obj;
	[SerializeField]
	private UI_InOutObject m_close_info_obj;
	[SerializeField]
	private UI_InOutBtn m_decision_btn;
	[SerializeField]
	private UI_InOutBtn m_rule_btn;
	[SerializeField]
	private UI_InOutBtn m_back_btn;
	[SerializeField]
	private ui.pvp.RaceInfo m_race_info;
	[SerializeField]
	private TeamSlStEnImage m_race_image;
	[SerializeField]
	private RaceSlSchedule m_schedule;
	[SerializeField]
	private GameObject m_decide_btn;

	public event Action on_decision_btn_callback;      //! 決定ボタン　コールバック
	public event Action on_back_btn_callback;            //! 戻るボタン　コールバック

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake(){
		base.Awake();
		m_decision_btn.click_callback += onDecisionBtn;
		m_rule_btn.click_callback += onRuleBtn;
		m_back_btn.click_callback += onBackBtn;

		// The schedule starts with zero values; the real group id and times arrive later through
		// setTeamRaceSchedule.
		m_schedule.initialize(0,0, 0);
		m_schedule.setUpdateCB(notifyUpdateSchedule);
	}

	public void open(){

		m_back_btn.Open();
		m_decision_btn.Open();

		TeamRaceMgr raceMgr = TSingleton<TeamRaceMgr>.Instance;
		// While challenges are accepted, the race info, image and rule button open and are filled
		// from the current race; otherwise only the closed notice opens.
		if (raceMgr.isChallengeDateTime){
			m_race_info_obj.Open();
			m_race_image_obj.Open();
			m_rule_btn.Open();
			m_race_info.setInfo( raceMgr.TeamRaceData.race );
			m_race_image.SetImage( raceMgr.TeamRaceData.race.pictid );
		}else{
			m_close_info_obj.Open();
		}


	}

	public void close(){
		m_back_btn.Close();
		m_decision_btn.Close();

		TeamRaceMgr raceMgr = TSingleton<TeamRaceMgr>.Instance;
		// Chooses the panels to close from isChallengeDateTime, as open does.
		if ( raceMgr.isChallengeDateTime ){
			m_race_info_obj.Close();
			m_race_image_obj.Close();
			m_rule_btn.Close();
		}else{
			m_close_info_obj.Close();
		}
	}

	public void setTeamRaceSchedule( TeamRaceInfo raceInfo ){
		// A null race leaves the schedule unchanged.
		if ( raceInfo == null ){
			return;
		}

		m_schedule.setDateTime( raceInfo.race_groupid, raceInfo.start_time, raceInfo.end_time, true);
	}

	public TeamRaceRewardInfo getRaceReward( int rewardNum ){
		TeamRaceMgr raceMgr = TSingleton<TeamRaceMgr>.Instance;

		TeamRaceInfo raceInfo = raceMgr.TeamRaceData.race;

		// Indexes at or past the end of rewards yield null; with three rewards, 0 to 2 return an
		// entry and 3 returns null.
		if ( rewardNum >= raceInfo.rewards.Length ){
			return null;
		}

		return raceInfo.rewards[rewardNum];
	}

	private void onDecisionBtn(){
		if (on_decision_btn_callback != null){
			on_decision_btn_callback();
		}

	}

	private void onRuleBtn(){
		TeamRaceMgr raceMgr = TSingleton<TeamRaceMgr>.Instance;
		TSingleton<WebMgr>.Instance.openWeb( raceMgr.TeamRaceData.race.open_url );
	}

	private void onBackBtn(){
		if (on_back_btn_callback != null){
			on_back_btn_callback();
		}
	}

	private void notifyUpdateSchedule( bool isChallenge, bool isOpen ){
		TeamRaceMgr raceMgr = TSingleton<TeamRaceMgr>.Instance;
		TeamRaceEntry raceEntry = TPvPStSingleton<TeamRaceEntry>.Instance;

		// Returns at once when either singleton is missing, so neither the flags nor the button
		// change.
		if ( raceMgr == null || raceEntry == null ){
			return;
		}

		raceMgr.isChallengeDateTime = isChallenge;
		raceMgr.isOpenScheduleUpdate = isOpen;

		// When the schedule reports open, the entry object starts its schedule update coroutine;
		// otherwise the solo completion status is reset to 0.
		if(isOpen) {
			raceEntry.startScheduleUpdateCoroutine();
		}else {
			raceMgr.updateSolo_complete_status = 0;
		}

		// The button component and the color changer follow isChallenge; if the UIButton is
		// missing, the method returns before touching the color changer.
		UIButton a_UIButton = m_decide_btn.GetComponent<UIButton>();
		if (a_UIButton == null) {
			return;
		}
		a_UIButton.isEnabled = isChallenge;

		WidgetChildColorChange a_WidgetChildColorChange = m_decision_btn.gameObject.GetComponent<WidgetChildColorChange>();
		if (a_WidgetChildColorChange == null) {
		   return;
		}
		a_WidgetChildColorChange.enabled = isChallenge;
	}
}
