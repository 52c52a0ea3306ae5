/*
 * Keeps the player's honor deck and honor collection, builds honor display names, picks newly
 * granted honor ids out of reward results, and shows the honor belt window for them. To show
 * several honors, OpenGetHonorWindow(int[]) stores the ids and opens the first one. Each window's
 * close callback bumps count and sets isUpdate, and the next update() call opens the following id,
 * so the chain advances only while update() runs. When the ids run out, the caller's callback
 * fires through onAllCloseWindowFunc. Each Send method sets isApiSending, and its matching On
 * handler clears it and then either copies the server lists into the deck and collection or opens
 * an error dialog.
 */
using proto;
using proto_cl;
using System;
using UnityEngine;
using honor;

public class HonorMgr : TSingleton<HonorMgr>
{
	/// <summary>
	/// Reward type value that marks a reward entry as an honor; the honor's id is then read from
	/// reward_typeid.
	/// </summary>
	private const int REWARD_TYPE_HONOR_COLLECTION = 17;

	private honor.HonorDeck m_honor_deck = new honor.HonorDeck();
	private honor.HonorCollect m_honor_collect = new honor.HonorCollect();
	/// <summary>
	/// These three fields are the state of the current honor chain: the ids to show, the index of
	/// the one on screen, and a flag that each window close sets so update() moves on.
	/// </summary>
	private int[] successionIDs = null;
	private int count = 0;
	private bool isUpdate;

	/// <summary>
	/// True from a Send call until its response handler runs, whether that response succeeds or
	/// fails.
	/// </summary>
	private bool m_api_sending = false;
	public bool isApiSending { get { return m_api_sending; } private set { m_api_sending = value; } }

	//	ウィンドウ終了時のコールバック
	public event Action onCloseWindowFunc = null;
	public event Action onAllCloseWindowFunc = null;

	public honor.HonorDeck honorDeck { get { return m_honor_deck; } }
	public honor.HonorCollect honorCollect { get { return m_honor_collect; } }

	public bool initialize()
	{
		isApiSending = false;
		return true;
	}

	public void update()
	{
		if(isUpdate)
		{
			// The flag is cleared first, so one window close advances the chain by exactly one
			// window.
			isUpdate = false;

			// For example, with ids {5, 8}: after the first close count is 1, so id 8 opens; after
			// the second close count is 2, so the all-done callback runs.
			if(this.successionIDs.Length > this.count)
			{
				OpenGetHonorWindow(this.successionIDs[this.count],OnCloseGetHonorWindowCallback);
			}
			else
			{
				if(onAllCloseWindowFunc != null)
				{
					onAllCloseWindowFunc();
				}
			}
		}
	}

	//	称号名取得
	public string GetHonorName(int id)
	{
		HonorData data = TSingleton<HonorDataContainer>.instance.getHonorData(id);
		return (data != null) ? data.name : string.Empty;
	}

	//	称号付与文言での称号名
	public string GetRewardHonorName(int id)
	{
		HonorData data = TSingleton<HonorDataContainer>.instance.getHonorData(id);
		if(data != null)
		{
			const StrTable.MAIN_ID str_id_main_id = StrTable.MAIN_ID.HONOR;
			const int str_id_sub_id = 0;

			// Slot type S selects string entry 4 and every other honor selects entry 3; both
			// entries format the honor name into the grant text.
			int str_id_no =
				data.IsTargetSlotType(HONOR_SLOT_TYPE.S) ?
				4 :
				3;

			return StrTable.format
			(
				str_id_main_id,
				str_id_sub_id,
				str_id_no,
				data.name
			);
		}

		return string.Empty;
	}

	//	称号名取得
	public string GetHonorDeckName(int honor_id)
	{
		return (GetHonorName(honor_id));
	}

	//	称号名取得
	public string GetHonorDeckName(int honor_id1, int honor_id2, int honor_id3)
	{
		// The three normal-slot names are joined with no separator, and an unknown id adds an
		// empty string.
		string name = string.Empty;

		name  = GetHonorName(honor_id1);
		name += GetHonorName(honor_id2);
		name += GetHonorName(honor_id3);

		return name;
	}

	//	処理
	public bool IsHonorNewHonor(ResultRewardInfo rewardinfo)
	{
		// Only the add entries are checked here; the main reward of rewardinfo is not.
		if(rewardinfo.add != null)
		{
			for(int i = 0;i < rewardinfo.add.Length; ++i)
			{
				if(rewardinfo.add[i].is_new != 0 && rewardinfo.add[i].reward.type == REWARD_TYPE_HONOR_COLLECTION)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// With the default is_additional = true, only the add entries count; with false, the main
	/// reward is checked first. Only entries flagged new are collected, in array order, and
	/// duplicates are kept.
	/// </summary>
	public int[] GetHonorNewHonorIDs(ResultRewardInfo rewardinfo, bool is_additional = true)
	{
		System.Collections.Generic.List<int> honor_ids = new System.Collections.Generic.List<int>();

		if(rewardinfo != null)
		{
			if(!is_additional)
			{
				if(rewardinfo.is_new != 0 && rewardinfo.reward.type == REWARD_TYPE_HONOR_COLLECTION)
				{
					honor_ids.Add(rewardinfo.reward.reward_typeid);
				}
			}

			if(rewardinfo.add != null)
			{
				for(int i = 0;i < rewardinfo.add.Length; ++i)
				{
					if(rewardinfo.add[i].is_new != 0 && rewardinfo.add[i].reward.type == REWARD_TYPE_HONOR_COLLECTION)
					{
						honor_ids.Add(rewardinfo.add[i].reward.reward_typeid);
					}
				}
			}
		}

		return honor_ids.ToArray();
	}
	/// <summary>
	/// Array form of the same search; when is_check_new is false, every honor reward is collected
	/// whether or not it is flagged new.
	/// </summary>
	public int[] GetHonorNewHonorIDs(ResultRewardInfo[] rewardinfo, bool is_check_new = true, bool is_additional = true)
	{
		System.Collections.Generic.List<int> honor_ids = new System.Collections.Generic.List<int>();

		if(rewardinfo != null)
		{
			for(int i = 0;i < rewardinfo.Length; ++i)
			{
				if(!is_additional)
				{
					if((is_check_new && rewardinfo[i].is_new != 0) || !is_check_new)
					{
						if(rewardinfo[i].reward.type == REWARD_TYPE_HONOR_COLLECTION)
						{
							honor_ids.Add(rewardinfo[i].reward.reward_typeid);
						}
					}
				}

				if(rewardinfo[i].add != null)
				{
					for(int j = 0;j < rewardinfo[i].add.Length; ++j)
					{
						if((is_check_new && rewardinfo[i].add[j].is_new != 0) || !is_check_new)
						{
							if(rewardinfo[i].add[j].reward.type == REWARD_TYPE_HONOR_COLLECTION)
							{
								honor_ids.Add(rewardinfo[i].add[j].reward.reward_typeid);
							}
						}
					}
				}
			}
		}

		return honor_ids.ToArray();
	}

	public void OpenGetHonorWindow(int[] ids, System.Action closeFunc = null)
	{
		// Null or empty ids run closeFunc at once, so the caller still gets its completion
		// callback.
		if(ids == null || ids.Length == 0)
		{
			if(closeFunc != null)
			{
				closeFunc();
			}

			return;
		}

		// Stores the callback and ids and resets the index, which starts a new chain at the first
		// id.
		this.onAllCloseWindowFunc = closeFunc;
		count = 0;
		this.successionIDs = ids;
		OpenGetHonorWindow(ids[count],OnCloseGetHonorWindowCallback);
	}

	//	称号付与演出
	public void OpenGetHonorWindow(int honorid, System.Action closeFunc = null)
	{
		HonorData data = TSingleton<HonorDataContainer>.instance.getHonorData(honorid);

		// The callback is kept in a field so that every exit path (unknown id, prefab load
		// failure, missing component, or window destruction) runs it once and then clears it.
		this.onCloseWindowFunc = closeFunc;
		if(data != null)
		{
			const StrTable.MAIN_ID str_id_main_id = StrTable.MAIN_ID.HONOR;
			const int str_id_sub_id = 0;

			// Slot type S uses string entry 1 and other honors use entry 0, each formatted with
			// the honor name.
			string msg =
				StrTable.format
				(
					str_id_main_id,
					str_id_sub_id,

					data.IsTargetSlotType(HONOR_SLOT_TYPE.S) ?
					1 :
					0,

					data.name
				);

			UIMgr.create2DAsync("Honor_BeltWindow", Global.ANCHOR.C, Global.LAYER.N,
				(urlGameObj) => {
					if(urlGameObj == null) {
						Dbg.LogWarning("failed read Honor_BeltWindow.prefab");
						if(onCloseWindowFunc != null)
						{
							onCloseWindowFunc();
							onCloseWindowFunc = null;
						}
						return;
					}

					var window = urlGameObj.GetComponent<ui.cmn.HonorBeltWindow>();
					if(window == null) {
						Dbg.LogWarning("failed read Honor_BeltWindow Component");
						GameObject.Destroy(urlGameObj);
						if(onCloseWindowFunc != null)
						{
							onCloseWindowFunc();
							onCloseWindowFunc = null;
						}
						return;
					}

					window.Open(msg);
					// The window removes itself after its closing animation, and onDestroyFunc
					// then fires the stored callback.
					window.attr_DeletedWithAnimationEnd = true;
					window.onDestroyFunc += () => {
						if(onCloseWindowFunc != null)
						{
							onCloseWindowFunc();
							onCloseWindowFunc = null;
						}
					};
				},
				this
				);
		}
		else
		{
			if(onCloseWindowFunc != null)
			{
				onCloseWindowFunc();
				onCloseWindowFunc = null;
			}
		}
	}

	//	api
	public void HonorDeckShowSend()
	{
		isApiSending = true;

		ProtoMgr api = ProtoMgr.instance;

		var sendData = new HonorDeckShowSendData();

		api.HonorDeckShowSend(sendData);
	}
	public void OnHonorDeckShow(HonorDeckShowReceiveData recvData, CommonReceiveData commonResData)
	{
		isApiSending = false;

		// A negative res_code means failure: the error dialog's callback leads to the title
		// screen, and no local state is changed.
		if(commonResData.res_code < 0)
		{
			DialogMgr.instance.openErrorDialogDefault(ref commonResData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		}
		else
		{
			// Missing deck ids fall back to four zero slots, which HonorDeck.IsSetHonor reads as
			// no honor set.
			honorDeck.ids = recvData.deck_honorids != null ? recvData.deck_honorids : new int[4];
		}
	}

	//	api
	public void HonorShowSend()
	{
		isApiSending = true;

		ProtoMgr api = ProtoMgr.instance;

		var sendData = new HonorShowSendData();

		api.HonorShowSend(sendData);
	}
	public void OnHonorShow(HonorShowReceiveData recvData, CommonReceiveData commonResData)
	{
		isApiSending = false;

		if(commonResData.res_code < 0)
		{
			DialogMgr.instance.openErrorDialogDefault(ref commonResData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		}
		else
		{
			honorDeck.ids = recvData.deck_honorids != null ? recvData.deck_honorids : new int[4];
			honorCollect.ids = recvData.honorids != null ? recvData.honorids : new int[0];
			honorCollect.new_ids = recvData.new_honorids != null ? recvData.new_honorids : new int[0];
		}
	}

	//	api
	public void HonorDeckSetSend(int[] deck_honorids)
	{
		isApiSending = true;

		var sendData = new HonorDeckSetSendData();
		sendData.deck_honorids = deck_honorids;

		ProtoMgr.instance.HonorDeckSetSend(sendData);
	}
	public void OnHonorDeckSet(HonorDeckSetReceiveData recvData, CommonReceiveData commonResData)
	{
		isApiSending = false;

		if(commonResData.res_code < 0)
		{
			DialogMgr.instance.openErrorDialogDefault(ref commonResData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		}
		else
		{
			// The result is passed on only when the profile detail window exists; the local deck
			// is not updated here.
			if(Profile_DetailWindow.Instance != null)
			{
				Profile_DetailWindow.Instance.OnHonorDeckSet(recvData);
			}
		}
	}

	/// <summary>
	/// Used as the per-window callback in a chain; it only records progress, and the next window is
	/// then opened from update().
	/// </summary>
	private void OnCloseGetHonorWindowCallback()
	{
		this.count++;
		this.isUpdate = true;
	}
}
