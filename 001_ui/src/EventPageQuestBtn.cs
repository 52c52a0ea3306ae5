/*
 * Drives a two-page quest menu for the event. Page 1 offers solo or multi and shows new badges;
 * page 2 offers room create or room search. Switching pages calls Open again.
 */
using UnityEngine;

public class EventPageQuestBtn : UI_InOutObject
{
	[System.Serializable]
	public class Page01
	{
		[SerializeField] private GameObject mainObj;
		[SerializeField] private Transform linkSoloPop;
		[SerializeField] private Transform linkMultiPop;

		public void Initialize()
		{
			var info = TSingleton<EventPageMgr>.Instance.EventShowData;

			// A missing event shows no badges; any nonzero flag shows one.
			bool isSolo = info != null && info.is_new_solo != 0;
			bool isMulti = info != null && info.is_new_multi != 0;
			linkSoloPop.gameObject.SetActive(isSolo);
			linkMultiPop.gameObject.SetActive(isMulti);
		}

		public void Show()
		{
			mainObj.SetActive(true);
		}

		public void Hide()
		{
			mainObj.SetActive(false);
		}
	}

	[System.Serializable]
	public class Page02
	{
		[SerializeField] private GameObject mainObj;

		public void Show()
		{
			mainObj.SetActive(true);
		}

		public void Hide()
		{
			mainObj.SetActive(false);
		}
	}

	[SerializeField] private Page01 page01;
	[SerializeField] private Page02 page02;

	public void Initialize()
	{
		// Always starts on page 1, whatever page was shown before.
		page01.Initialize();
		page01.Show();
		page02.Hide();
	}

	private void OnClikSolo()
	{
		// Solo, room create and room search only move on when IsCardSizeCheck passes, and they set
		// the focus flag before choosing the next scene.
		if (TSingleton<GameMgr>.Instance.IsCardSizeCheck())
		{
			TSingleton<EventPageMgr>.instance.SetFocusFlg();
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_ONE);
		}
	}

	private void OnClikMulti()
	{
		// Multi only swaps pages; no scene is chosen here.
		page01.Hide();
		page02.Show();
		Open();
	}

	private void OnClikRoomCreate()
	{
		if (TSingleton<GameMgr>.Instance.IsCardSizeCheck())
		{
			TSingleton<EventPageMgr>.instance.SetFocusFlg();
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_MAKE);
		}
	}

	private void OnClikRoomSearch()
	{
		if (TSingleton<GameMgr>.Instance.IsCardSizeCheck())
		{
			TSingleton<EventPageMgr>.instance.SetFocusFlg();
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH);
		}
	}

	private void OnClikReturn()
	{
		page01.Show();
		page02.Hide();
		Open();
	}
}
