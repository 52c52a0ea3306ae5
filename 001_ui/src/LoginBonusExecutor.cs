/*
 * Shows the home-screen login bonuses as a chain of async windows: beginner, daily and total
 * bonuses, then one window per event bonus entry, then an expiry dialog for the rookie bonus. A
 * stage whose data array is null is skipped, and the chain moves to the next stage. Otherwise the
 * first three stages raise their start event, and every stage creates its window. When that
 * window's close animation ends, the window is destroyed and the next stage opens. bonusWindow
 * holds only the current window, and homeShowData is saved by ExecLoginBonus so the callbacks can
 * read it. OnEndedLoginBonusProcessFunc fires when the chain completes.
 */
using UnityEngine;
using System;



internal class LoginBonusExecutor
{
	/// <summary>
	/// Each event starts as an empty delegate, so it can be invoked without a null check.
	/// </summary>
	public event Action OnStartBeginnerLoginBonus = () => { };
	public event Action OnStartDailyLoginBonus = () => { };
	public event Action OnStartTotalLoginBonus = () => { };
	public event Action OnEndedLoginBonusProcessFunc = () => { };

	private proto.HomeShowReceiveData homeShowData;
	private GameObject bonusWindow;
	/// <summary>
	/// Index into login_bonus_event of the event bonus now shown; nothing here resets it, so it
	/// starts at 0 only for a new executor.
	/// </summary>
	private int currentAccumulateIndex;





	public void ExecLoginBonus(proto.HomeShowReceiveData a_homeShowData)
	{
		homeShowData = a_homeShowData;
		OpenBeginnerBonus(a_homeShowData);
	}

	private void OpenBeginnerBonus(proto.HomeShowReceiveData homeShowData)
	{
		if(homeShowData.login_bonus_beginner == null) {
			OpenDailyBonus(homeShowData);
			return;
		}

		OnStartBeginnerLoginBonus();

		UIMgr.create2DAsync("Home_FtLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateBeginnerLoginBonusWindow);
	}

	private void OnCreateBeginnerLoginBonusWindow(GameObject window)
	{
		bonusWindow = window;

		var window_script = bonusWindow.GetComponent<ui.home.BeginnerLoginBonusWindow>();
		// When the window's icons are ready it opens at once; otherwise it is hidden and opens
		// from OnLoadedIconCallback. Only the first beginner entry is shown.
		if(window_script.IsValid) {
			window_script.endedCloseAnimationFunc += OnBeginnerBonusClose;
			window_script.Open();
			window_script.SetLoginBonusInfo(homeShowData.login_bonus_beginner[0]);
		}
		else {
			window_script.OnLoadedIconCallback += () => {
				window_script.Open();
				window_script.SetLoginBonusInfo(homeShowData.login_bonus_beginner[0]);
			};
			bonusWindow.SetActive(false);
			window_script.endedCloseAnimationFunc += OnBeginnerBonusClose;
		}
	}

	private void OnBeginnerBonusClose()
	{
		// The finished window is destroyed before the next stage opens, so only one bonus window
		// exists at a time.
		UnityEngine.Object.Destroy(bonusWindow);

		OpenDailyBonus(homeShowData);
	}

	private void OpenDailyBonus(proto.HomeShowReceiveData homeShowData)
	{
		if(homeShowData.login_bonus_daily == null) {
			OpenTotalBonus(homeShowData);
			return;
		}

		OnStartDailyLoginBonus();

		UIMgr.create2DAsync("Home_SeLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateDailyBonusWindow);
	}

	private void OnCreateDailyBonusWindow(GameObject window)
	{
		bonusWindow = window;

		var window_script = bonusWindow.GetComponent<ui.home.LoginBonusWindow>();
		// The daily stage shows only the first daily entry, with the same ready or deferred
		// opening as the beginner stage.
		if(window_script.IsValid) {
			window_script.endedCloseAnimationFunc += OnDailyBonusClose;
			window_script.Open();
			window_script.SetLoginBonusInfo(homeShowData.login_bonus_daily[0]);
		}
		else {
			window_script.OnLoadedIconCallback += () => {
				window_script.Open();
				window_script.SetLoginBonusInfo(homeShowData.login_bonus_daily[0]);
			};
			bonusWindow.SetActive(false);
			window_script.endedCloseAnimationFunc += OnDailyBonusClose;
		}
	}

	private void OnDailyBonusClose()
	{
		UnityEngine.Object.Destroy(bonusWindow);

		OpenTotalBonus(homeShowData);
	}

	private void OpenTotalBonus(proto.HomeShowReceiveData homeShowData)
	{
		if(homeShowData.login_bonus_total == null) {
			OpenEventBonus(homeShowData);
			return;
		}

		OnStartTotalLoginBonus();

		UIMgr.create2DAsync("Home_SeLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateTotalLoginBonusWindow);
	}

	private void OnCreateTotalLoginBonusWindow(GameObject window)
	{
		bonusWindow = window;

		var window_script = bonusWindow.GetComponent<ui.home.LoginBonusWindow>();
		if(window_script.IsValid) {
			// In the ready case, this stage sets the info and hides the object before it calls
			// Open.
			window_script.SetLoginBonusInfo(homeShowData.login_bonus_total[0]);
			bonusWindow.SetActive(false);
			window_script.endedCloseAnimationFunc += OnTotalBonusClose;
			window_script.Open();
		}
		else {
			window_script.OnLoadedIconCallback += () => {
				window_script.SetLoginBonusInfo(homeShowData.login_bonus_total[0]);
				window_script.Open();
			};
			bonusWindow.SetActive(false);
			window_script.endedCloseAnimationFunc += OnTotalBonusClose;
		}
	}

	private void OnTotalBonusClose()
	{
		UnityEngine.Object.Destroy(bonusWindow);

		OpenEventBonus(homeShowData);
	}

	private void OpenEventBonus(proto.HomeShowReceiveData homeShowData)
	{
		if(homeShowData.login_bonus_event == null) {
			OpenRookieBonus(homeShowData);
			return;
		}

		// A null view_reward picks the standard window prefab and a non-null one picks the
		// beginner-style prefab; OnCreateEventLoginBonusWindow makes the same test to pick the
		// matching component.
		var prefab_name = homeShowData.login_bonus_event[currentAccumulateIndex].view_reward == null
			? "Home_SeLoginWindow"
			: "Home_FtLoginWindow";

		UIMgr.create2DAsync(prefab_name, Global.ANCHOR.C, Global.LAYER.N, OnCreateEventLoginBonusWindow);
	}

	private void OnCreateEventLoginBonusWindow(GameObject window)
	{
		Dbg.Log("OnCreateEventLoginBonusWindow : " + window.name);
		bonusWindow = window;

		var current_bonus_info = homeShowData.login_bonus_event[currentAccumulateIndex];

		ui.home.LoginBonusWindowBase window_script = null;
		if(current_bonus_info.view_reward == null) {
			window_script = bonusWindow.GetComponent<ui.home.LoginBonusWindow>();
		}
		else {
			window_script = bonusWindow.GetComponent<ui.home.BeginnerLoginBonusWindow>();
		}

		if(window_script.IsValid) {
			window_script.endedCloseAnimationFunc += OnEventBonusClose;
			window_script.Open();
			window_script.SetLoginBonusInfo(current_bonus_info);
		}
		else {
			window_script.OnLoadedIconCallback += () => {
				window_script.Open();
				window_script.SetLoginBonusInfo(current_bonus_info);
			};
			window_script.gameObject.SetActive(false);
			window_script.endedCloseAnimationFunc += OnEventBonusClose;
		}
	}

	private void OnEventBonusClose()
	{
		UnityEngine.Object.Destroy(bonusWindow);

		// For example, with two event entries: after the first closes the index is 1, so the
		// second opens; after it closes the index is 2, so the rookie stage runs.
		++currentAccumulateIndex;
		if(currentAccumulateIndex >= homeShowData.login_bonus_event.Length) {
			OpenRookieBonus(homeShowData);
			return;
		}

		OpenEventBonus(homeShowData);
	}

	private void OpenRookieBonus(proto.HomeShowReceiveData homeShowData)
	{
		var is_over = false;
		// Only the first rookie entry is checked. Its end_time is a Unix time converted to local
		// time and compared with SVTime's current time.
		var rookie_bonus = homeShowData.rookie_bonus != null ? homeShowData.rookie_bonus[0] : null;
		if(rookie_bonus != null) {
			var end_time = Global.UnixTime.FromUnixTime(rookie_bonus.end_time).ToLocalTime();
			is_over = (end_time < TSingleton<SVTime>.instance.GetNow());
		}

		// The dialog appears only when a rookie bonus exists and has already ended; no rookie
		// data, or an end time still ahead, finishes the chain at once.
		if(!is_over) {
			FinishLoginBonusProcess();
			return;
		}

		TSingleton<DialogMgr>.instance.openOneBtnDialog(
				StrTable.getString(StrTable.MAIN_ID.HOME, 30, 0),
				StrTable.format(StrTable.MAIN_ID.HOME, 30, 1),
				StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
				null,
				null,
				OnRookieClose,
				null,
				Global.LAYER.N
				);
	}

	private void OnRookieClose()
	{
		FinishLoginBonusProcess();
	}

	private void FinishLoginBonusProcess()
	{
		OnEndedLoginBonusProcessFunc();
	}
}
