/*
 * Runs the home-screen quest windows. ExecQuest with home data shows a clear window for each quest
 * in turn, and ExecQuest with receive info shows a single order window. Each window is created
 * async, hidden and filled in, then opened once its component reports it is initialized. When the
 * close animation ends, the window is destroyed and the run either moves to the next quest through
 * EndQuestProcessOnce or ends. questProcessCount indexes questInfos and is reset on each home-data
 * run. OnEndedQuestProcessFunc signals the end, and Release destroys any windows still held.
 */
using UnityEngine;
using System;
using CSharpExtension;

public class QuestExecutor
{
	/// <summary>
	/// Each event starts as an empty delegate, so it can be invoked without a null check.
	/// </summary>
	public event Action OnStartOrderQuestProcessFunc = () => { };
	public event Action OnStartClearQuestProcessFunc = () => { };
	public event Action OnEndedQuestProcessFunc = () => { };

	private GameObject receiveWindow;
	private GameObject clearWindow;

	private proto.QuestInfo[] questInfos;
	private int questProcessCount;

	public void Release()
	{
		if(receiveWindow != null) {
			GameObject.Destroy(receiveWindow);
			receiveWindow = null;
		}

		if(clearWindow != null) {
			GameObject.Destroy(clearWindow);
			clearWindow = null;
		}
	}

	public void ExecQuest(proto.HomeShowReceiveData homeShowData)
	{
		questProcessCount = 0;
		questInfos = homeShowData.quests;

		// A null or empty quest list ends the process at once.
		if(questInfos == null || questInfos.Length == 0) {
			OnEndedQuestProcessFunc();
			return;
		}

		OpenClearQuestWindow(questInfos[questProcessCount]);
	}

	// 発注画面のボタンからきたイベント時に呼ばれる
	public void ExecQuest(proto.QuestReceiveInfo questReceiveInfo)
	{
		if(questReceiveInfo == null) {
			OnEndedQuestProcessFunc();
			return;
		}

		OpenReceiveQuestWindow(questReceiveInfo);
	}

	private void OpenReceiveQuestWindow(proto.QuestReceiveInfo quest_info)
	{
		OnStartOrderQuestProcessFunc();

		UIMgr.create2DAsync(
				"Home_TutorialWindow",
				Global.ANCHOR.C,
				Global.LAYER.N,
				(urlGameObj) => {
					receiveWindow = urlGameObj;
					if(urlGameObj == null) {
						return;
					}

					receiveWindow.SetActive(false);

					var window = receiveWindow.GetComponent<ui.home.TutorialWindow>();
					// When the window is not yet initialized, the reward info and Open wait for
					// OnCompleteInitializeCallback, while the texts and the close handler are set
					// right away.
					if(window.isInitialize) {
						window.SetRewardInfo(quest_info.reward != null ? quest_info.reward[0] : null, quest_info.feature_flag);
						window.SetTutorialText(quest_info.description);
						window.SetCommentTexts(quest_info.receive_comment);
						window.endedCloseAnimationFunc += () => {
							GameObject.Destroy(receiveWindow);
							FinishQuestProcess();
						};
						window.Open();
					}
					else {
						window.OnCompleteInitializeCallback += () => {
							window.SetRewardInfo(quest_info.reward != null ? quest_info.reward[0] : null, quest_info.feature_flag);
							window.Open();
						};
						window.SetTutorialText(quest_info.description);
						window.SetCommentTexts(quest_info.receive_comment);
						window.endedCloseAnimationFunc += () => {
							GameObject.Destroy(receiveWindow);
							FinishQuestProcess();
						};
					}
				},
				null
				);
	}

	private void OpenClearQuestWindow(proto.QuestInfo quest_info)
	{
		// A quest without clear data is skipped, and the run moves on to the next quest.
		if(quest_info.clear_quest == null) {
			EndQuestProcessOnce();
			return;
		}

		var clear_quest_info = quest_info.clear_quest[0];

		QuestData quest_data = TSingleton<QuestDataContainer>.instance.getQuestData(clear_quest_info.questid);
		if(quest_data != null) {
			// A tracking event is sent only when the quest's data names a tracking type.
			if(quest_data.tracking_type != advertise.sdk.Advertise.TrackingType.NONE) {
				advertise.sdk.Advertise.trackEvent(quest_data.tracking_type);
			}
		}

		OnStartClearQuestProcessFunc();

		UIMgr.create2DAsync(
				"Home_TutorialWindow",
				Global.ANCHOR.C,
				Global.LAYER.N,
				(UnityEngine.GameObject new_obj) => {
					clearWindow = new_obj;
					if(new_obj == null) {
						return;
					}
					clearWindow.SetActive(false);

					var window = clearWindow.GetComponent<ui.home.TutorialWindow>();
					if(window.isInitialize) {
						window.SetRewardInfo(
								clear_quest_info.reward != null ? clear_quest_info.reward[0].reward : null,
								clear_quest_info.feature_flag
								);
						window.SetTutorialText(clear_quest_info.description);
						window.SetCommentTexts(clear_quest_info.clear_comment);
						// The clear effect plays after the opening animation has finished.
						window.endedOpenAnimationFunc += window.PlayClearEffect;
						window.endedCloseAnimationFunc += () => {
							GameObject.Destroy(clearWindow);
							EndQuestProcessOnce();
						};
						window.Open();
					}
					else {
						window.OnCompleteInitializeCallback += () => {
							window.SetRewardInfo(
								clear_quest_info.reward != null ? clear_quest_info.reward[0].reward : null,
									clear_quest_info.feature_flag
									);
							window.Open();
						};
						window.SetTutorialText(clear_quest_info.description);
						window.SetCommentTexts(clear_quest_info.clear_comment);
						window.endedOpenAnimationFunc += window.PlayClearEffect;
						window.endedCloseAnimationFunc += () => {
							GameObject.Destroy(clearWindow);
							EndQuestProcessOnce();
						};
					}
				},
				null
				);

		// Card data is requested right after the window request, not after the window closes. It
		// is requested when the feature flag matches no feature or matches one of the three listed
		// features.
		var type = QuestUtility.GetFeatureType(quest_info.clear_quest[0].feature_flag);
		if(type.Item1 == false
				|| type.Item2 == FEATURE_TYPE.ARTHUR_MILLIONAIRE
				|| type.Item2 == FEATURE_TYPE.ARTHUR_THIEF
				|| type.Item2 == FEATURE_TYPE.ARTHUR_SINGER
		  ) {
			TSingleton<CardMgr>.instance.CardShowSend();
		}
	}

	public void EndQuestProcessOnce()
	{
		// With three quests, counts 1 and 2 open the second and third quests, and count 3 ends the
		// process.
		++questProcessCount;
		if(questProcessCount >= questInfos.Length) {
			FinishQuestProcess();
			return;
		}

		OpenClearQuestWindow(questInfos[questProcessCount]);
	}

	private void FinishQuestProcess()
	{
		OnEndedQuestProcessFunc();
	}
}
