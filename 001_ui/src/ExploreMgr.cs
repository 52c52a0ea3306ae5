/*
 * Runs one explore session. ExploreStartSend makes sure a deck is known, fetching card data first
 * if needed, then sends the start request. onExploreStart either opens a dialog for the error code
 * or stores the reply in a fresh ExploreExecuteData, hands it to ResultMgr, saves and moves to the
 * stage scene. During the stage, GetEventInfo reads events at event_count and AddReward collects
 * rewards. ExploreEndSend and onExploreEnd delete the save, pass the end data on and move to the
 * result scene. m_is_busy is true from each send until its reply arrives.
 */
using proto;
using proto_cl;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExploreMgr : INSMonoBehaviour {
	/// <summary>
	/// State of one run; nothing here advances event_count, since GetEventInfo only reads it as an
	/// index into enter_data.events.
	/// </summary>
	public class ExploreExecuteData {
		public int event_count;
		public ExploreStartReceiveData enter_data;
		public List<RewardInfo> reward_list = new List<RewardInfo>();
		public string StageName
		{
			get
			{
				string result;
				if (this.enter_data != null)
				{
					result = this.enter_data.stage.stage_name;
				}
				else
				{
					result = string.Empty;
				}
				return result;
			}
		}
		public string FloorName
		{
			get
			{
				string result;
				if (this.enter_data != null)
				{
					// Only the first floor's name is used.
					result = this.enter_data.stage.floors[0].floor_name;
				}
				else
				{
					result = string.Empty;
				}
				return result;
			}
		}
		/// <summary>
		/// Gives -1 when there is no start data, and StageMapData passes that value on to the
		/// container lookup.
		/// </summary>
		public int StageMapId
		{
			get
			{
				int result;
				if (this.enter_data != null)
				{
					result = this.enter_data.stage.stage_mapid;
				}
				else
				{
					result = -1;
				}
				return result;
			}
		}
		/// <summary>
		/// -1 without start data, so GetEventInfo's comparison fails for any non-negative
		/// event_count.
		/// </summary>
		public int EventNum
		{
			get
			{
				int result;
				if (this.enter_data != null)
				{
					result = this.enter_data.events.Length;
				}
				else
				{
					result = -1;
				}
				return result;
			}
		}
	}
	private bool m_is_busy;
	private ExploreMgr.ExploreExecuteData m_exec_data;
	/// <summary> 探索中のレベルアップ通知先(ホームに戻ると解除される) </summary>
	public System.Action level_up_callback;

	public bool IsBusy
	{
		get
		{
			return this.m_is_busy;
		}
	}
	/// <summary>
	/// Lazily creates an empty instance, so this never returns null, though that instance has null
	/// enter_data.
	/// </summary>
	public ExploreMgr.ExploreExecuteData ExecData
	{
		get
		{
			if (this.m_exec_data == null)
			{
				this.m_exec_data = new ExploreMgr.ExploreExecuteData();
			}
			return this.m_exec_data;
		}
		set
		{
			this.m_exec_data = value;
		}
	}
	public ExploreStageMapCsvData StageMapData
	{
		get
		{
			// Reads the field directly so that it returns null instead of creating empty run data.
			if (this.m_exec_data == null)
			{
				return null;
			}
			return TSingleton<ExploreStageMapDataContainer>.instance.getExploreStageMapData(this.m_exec_data.StageMapId);
		}
	}
	private void Awake()
	{
		// Prepares the stage map container that StageMapData looks up.
		TSingleton<ExploreStageMapDataContainer>.instance.initialize(null);
	}
	public ExploreEventInfo GetEventInfo()
	{
		// Example: with 3 events, event_count 0 to 2 returns that event and 3 returns null.
		if (this.m_exec_data != null && this.m_exec_data.event_count < this.m_exec_data.EventNum)
		{
			return this.m_exec_data.enter_data.events[this.m_exec_data.event_count];
		}
		return null;
	}
	public void AddReward(RewardInfo reward)
	{
		// Rewards added before a run starts are ignored.
		if (this.m_exec_data != null)
		{
			this.m_exec_data.reward_list.Add(reward);
		}
	}
	public void ExploreStartSend()
	{
		CardMgr cardMgr = TSingleton<CardMgr>.instance;
		// With no deck type selected or no decks, card data is fetched first and OnCardShow
		// retries; m_is_busy stays false on this path.
		if (cardMgr.select_deck_arthur_type == 0 || cardMgr.deck_num == 0)
		{
			cardMgr.notify_show_recv += new Action<bool>(this.OnCardShow);
			cardMgr.CardShowSend(null, false, false);
			return;
		}
		this.m_is_busy = true;
		ExploreStartSendData exploreStartSendData = new ExploreStartSendData();
		// The stored deck may have become invalid; the fallback keeps the same select_deck_arthur_type and asks
		// CardMgr for a usable deck.
		if (cardMgr.isValidDeckInfo(cardMgr.select_deck_arthur_type, cardMgr.select_deck_arthur_type_idx))
		{
			exploreStartSendData.arthur_type = cardMgr.select_deck_arthur_type;
			exploreStartSendData.deck_idx = cardMgr.select_deck_arthur_type_idx;
		}
		else
		{
			DeckInfo validDeckInfo = cardMgr.GetValidDeckInfo(cardMgr.select_deck_arthur_type);
			exploreStartSendData.arthur_type = validDeckInfo.arthur_type;
			exploreStartSendData.deck_idx = validDeckInfo.idx;
		}
		ProtoMgr.instance.ExploreStartSend(exploreStartSendData);
	}
	private void OnCardShow(bool success)
	{
		CardMgr cardMgr = TSingleton<CardMgr>.instance;
		if (cardMgr != null)
		{
			// Unsubscribing before the retry means each fetch triggers one retry; on failure
			// nothing is retried.
			cardMgr.notify_show_recv -= new Action<bool>(this.OnCardShow);
		}
		if (success)
		{
			this.ExploreStartSend();
		}
	}
	public void onExploreStart(ref ExploreStartReceiveData startData, CommonReceiveData commonData)
	{
		// Busy is cleared before the result is checked, so error paths release it too.
		this.m_is_busy = false;
		// Only negative codes are errors; zero or positive codes continue to the stage.
		if (commonData.res_code < 0)
		{
			switch (commonData.res_code)
			{
			case -2900:
				TSingleton<DialogMgr>.instance.openCardLimitErrorDialog();
				return;
			case -2902:
				TSingleton<DialogMgr>.instance.openSphrLimitErrorDialog();
				return;
			case -1040:
				// Opens the item-use window asynchronously, preset to AP_HEAL, and destroys it
				// once its close animation ends.
				UIMgr.create2DAsync("Cmn_WindowItemUse", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
				{
					GameObject windowObject = obj;
					if (windowObject == null)
					{
						return;
					}
					ui.cmn.CmnWindowItemUse itemUseWindow = windowObject.GetComponent<ui.cmn.CmnWindowItemUse>();
					if (itemUseWindow != null)
					{
						itemUseWindow.endedCloseAnimationFunc += delegate
						{
							UnityEngine.Object.Destroy(windowObject.gameObject);
						};
						itemUseWindow.Open(ITEM_TYPE.AP_HEAL);
					}
				}, this);
				return;
			default:
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				return;
			}
		}
		// A fresh instance drops the rewards and event_count of any earlier run.
		this.m_exec_data = new ExploreMgr.ExploreExecuteData();
		this.ExecData.enter_data = startData;
		// ResultMgr is initialized only when no instance exists yet, so an existing one keeps its
		// state.
		if (TSingleton<ResultMgr>.instanceNoCreate == null)
		{
			TSingleton<ResultMgr>.instance.initialize();
		}
		TSingleton<ResultMgr>.instance.setTempInfoExplore(startData);
		TSingleton<SaveDataMgr>.instance.saveExplore();
		TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_STAGE, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true);
	}
	public void ExploreEndSend()
	{
		ProtoMgr protoMgr = ProtoMgr.instance;
		this.m_is_busy = true;
		ExploreEndSendData exploreEndSendData = new ExploreEndSendData();
		protoMgr.ExploreEndSend(exploreEndSendData);
	}
	public void onExploreEnd(ref ExploreEndReceiveData endData, CommonReceiveData commonData)
	{
		this.m_is_busy = false;
		// res_code is not checked here: the save is always deleted and the result scene always
		// follows.
		TSingleton<SaveDataMgr>.instance.deleteSaveData();
		if (TSingleton<ResultMgr>.instanceNoCreate == null)
		{
			TSingleton<ResultMgr>.instance.initialize();
		}
		TSingleton<ResultMgr>.instance.setExploreEndData(ref endData);
		TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true);
	}
}
