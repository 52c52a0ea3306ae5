/*
 * Builds and shows the avatar shop lineup for the current AvatarShop scene and opens its purchase,
 * series, sort and complete-reward popups. setItem picks the NEW lineup or the selected series'
 * lineup from AvatarMgr, keeps parts that pass the sort window's slot and type masks, passes the
 * count to the picker and updates the empty message. Each popup is loaded on first request behind
 * a screen wall and reused afterwards. AvatarMgr's lineup-removal event and the sort window's
 * change event keep the list in step.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using chr;

public class AvatarShopList : UI_InOutObject {
	/// <summary>
	/// Returns the live list, not a copy, so callers see later changes from setItem and lineup
	/// removal.
	/// </summary>
	public List<Data> lineup_list
	{
		get { return m_lineup_list; }
	}

	protected void Start()
	{
		TSingleton<AvatarMgr>.getInstance().me_notify_remove_shop_lineup += onRemoveLineupInfo;
	}

	protected override void OnDestroy() {
		if (m_purchase_window != null) {
			Destroy(m_purchase_window);
			m_purchase_window = null;
		}
		if (m_series_window != null) {
			Destroy(m_series_window);
			m_series_window = null;
		}
		if (m_sort_window != null) {
			Destroy(m_sort_window);
			m_sort_window = null;
		}
		// The singleton is checked because it may already be gone when this object is destroyed.
		if (TSingleton<AvatarMgr>.getInstance() != null)
		{
			TSingleton<AvatarMgr>.getInstance().me_notify_remove_shop_lineup -= onRemoveLineupInfo;
		}

		base.OnDestroy();
	}

	public void setItem() {
		// Cleared first, so an early return below (no AvatarShop scene, unknown series) leaves the
		// list empty without touching the picker.
		m_lineup_list.Clear();

		List<proto.AvatarShopLineupInfo> avatarLineupInfos = null;
		AvatarMgr instance = TSingleton<AvatarMgr>.getInstance();
		AvatarShop scene_instance = TSingleton<scene.SimpleSceneMgr>.getInstance().nowScene as AvatarShop;

		if (scene_instance == null) {
			return;
		}
		if (scene_instance.showType == AvatarShop.ShowType.NEW) {
			avatarLineupInfos = instance.new_lineup_list;
		} else {
			// FindIndex gives -1 when no series matches the selected id; avatarLineupInfos then
			// stays null and setItem ends.
			int seriesLineupInfoIndex = instance.old_series_list.FindIndex((AvatarMgr.AvatarSeriesLineupInfo a_info) => {
				return a_info.series_id == scene_instance.selectedSeriesId;
			});
			if (0 <= seriesLineupInfoIndex) {
				avatarLineupInfos = instance.old_series_list[seriesLineupInfoIndex].lineup_list;
			}
		}

		if (avatarLineupInfos == null) {
			return;
		}
		// Until the sort window has been loaded both masks are All, so every part passes.
		ArthurTypeMask arthur_type_mask = (m_sort_window != null) ? m_sort_window.sort_mask : ArthurTypeMask.All;
		SlotMask slot_mask = (m_sort_window != null) ? m_sort_window.slot_mask : SlotMask.All;

		for (int i=0; i<avatarLineupInfos.Count; ++i)
		{
			var avatar_lineup_info = avatarLineupInfos[i];
			var parts_csv = TSingleton<AvatarPartsContainer>.getInstance().getData(avatar_lineup_info.partsid);
			// Lineup entries whose parts id has no CSV row are dropped.
			if (parts_csv == null) {
				continue;
			}
			var series_comp_csv_data = parts_csv.series_complete;

			// An entry is kept only if it shares at least one bit with each mask, e.g. a slot mask
			// of 0b0110 passes a part mask of 0b0100 but not 0b1000.
			if ((slot_mask & parts_csv.slot_mask) != 0
			 && (arthur_type_mask & parts_csv.arthur_mask) != 0) {
				Data data = new Data();
				data.info = avatar_lineup_info;
				data.parts_csv_data = parts_csv;
				data.series_comp_csv_data = series_comp_csv_data;
				m_lineup_list.Add(data);
			}
		}

		// The selection is reset to index 0 because the old one may lie beyond the new count.
		m_picker.setItemCount(m_lineup_list.Count, true);
		m_picker.setItemIndex(0, false);
		m_picker.updateItems();

		dispEmptyList(arthur_type_mask, slot_mask, scene_instance.showType);
	}
	public void openPurchaseWindow(Data a_data, Action<bool> a_close_callback) {
		if (m_purchase_window == null) {
			// The wall is cleared in the load callback even when the prefab fails to load or lacks
			// the window component.
			TSingleton<ScreenEffectMgr>.getInstance().createWall();
			UIMgr.create2DAsync("Avatar_Window03", Global.getAnchor(Global.ANCHOR.C).transform, (a_obj) => {
				TSingleton<ScreenEffectMgr>.getInstance().clearCreateWall();
				if (a_obj == null) {
					return;
				}
				// The window is kept, so later requests skip loading and reopen the same instance.
				m_purchase_window = a_obj.GetComponent<AvatarShopPurchaseWindow>();
				if (m_purchase_window == null) {
					Destroy(a_obj);
					return;
				}
				m_purchase_window.Initialize();
				m_purchase_window.open(a_data, a_close_callback);
			}, this);
		} else {
			m_purchase_window.open(a_data, a_close_callback);
		}
	}
	public void openSeriesWindow(Data a_data) {
		if (m_series_window == null) {
			TSingleton<ScreenEffectMgr>.getInstance().createWall();
			UIMgr.create2DAsync("Avatar_Window04", Global.getAnchor(Global.ANCHOR.C).transform, (a_obj) => {
				TSingleton<ScreenEffectMgr>.getInstance().clearCreateWall();
				if (a_obj == null) {
					return;
				}
				m_series_window = a_obj.GetComponent<AvatarShopSeriesWindow>();
				if (m_series_window == null) {
					Destroy(a_obj);
					return;
				}
				m_series_window.Initialize();
				m_series_window.admin = this;
				m_series_window.open(a_data);
			}, this);
		} else {
			m_series_window.open(a_data);
		}
	}

	public void openSortWindow() {
		if (m_sort_window == null) {
			TSingleton<ScreenEffectMgr>.getInstance().createWall();
			UIMgr.create2DAsync("Avatar_Window02", Global.getAnchor(Global.ANCHOR.C).transform, (a_obj) => {
				TSingleton<ScreenEffectMgr>.getInstance().clearCreateWall();
				if (a_obj == null) {
					return;
				}
				m_sort_window = a_obj.GetComponent<AvatarShopSortWindow>();
				if (m_sort_window == null) {
					Destroy(a_obj);
					return;
				}
				m_sort_window.Initialize();
				// Subscribed once when the window is created; each sort change then reruns setItem
				// with the window's current masks.
				m_sort_window.me_notify_change_sort += onChangeSort;
				m_sort_window.open();
			}, this);
		} else {
			m_sort_window.open();
		}
	}

	/// <summary>
	/// Sphere rewards first go through the skill parameter cache runner and the window opens from
	/// its completion callback; other rewards open straight away.
	/// </summary>
	public void openCompRewardWindow(AvatarSeriesCompleteCsvData.CompleteReward a_reward_data, System.Action a_close_callback) {
		var reward_data = a_reward_data;
		var close_callback = a_close_callback;
		CacheSkillParameterIfSphereReward(reward_data
		,()=> OpenCompRewardWindowImpl(reward_data, close_callback)
		);
	}
	private void OpenCompRewardWindowImpl(AvatarSeriesCompleteCsvData.CompleteReward a_reward_data, System.Action a_close_callback) {
		if (m_comp_reward_window == null) {
			TSingleton<ScreenEffectMgr>.getInstance().createWall();
			UIMgr.create2DAsync("Avatar_Window05", Global.getAnchor(Global.ANCHOR.C).transform, (a_obj) => {
				TSingleton<ScreenEffectMgr>.getInstance().clearCreateWall();
				if (a_obj == null) {
					return;
				}
				m_comp_reward_window = a_obj.GetComponent<AvatarShopCompRewardWindow>();
				if (m_comp_reward_window == null) {
					Destroy(a_obj);
					return;
				}
				m_comp_reward_window.Initialize();
				m_comp_reward_window.open(a_reward_data, a_close_callback);
			}, this);
		} else {
			m_comp_reward_window.open(a_reward_data, a_close_callback);
		}
	}

	private void CacheSkillParameterIfSphereReward(AvatarSeriesCompleteCsvData.CompleteReward a_reward_data, System.Action a_callback)
	{
		var callback = a_callback;
		if (a_reward_data.reward_type != REWARD_CSV_TYPE.SPHR)
		{
			// For non-sphere rewards the callback runs synchronously, before this method returns.
			callback();
			return;
		}
		var info = a_reward_data.getRewardInfo();
		battle.SkillParameterCacheRunner.Start(
			(cache) => { return battle.SkillParameterCacheRunner.ParameterCreator.CreateFromReward(cache, info); }, 
			this,
			(result) => { callback();}
		);
	}

	void dispEmptyList(ArthurTypeMask m_arthur_type_mask, SlotMask m_slot_mask, AvatarShop.ShowType show_type)
	{
		// リストが空だった場合の表示を行う
		if (0 >= m_lineup_list.Count)
		{
			m_empty_obj.SetActive(true);

			// Both masks at All means the filter hid nothing, so the text depends only on the show
			// type; otherwise the text names sorting as the cause.
			if (m_arthur_type_mask == ArthurTypeMask.All &&
				 m_slot_mask == SlotMask.All)
			{
				if(show_type == AvatarShop.ShowType.NEW)
				{
					// 1度に全て売り切れの場合
					m_empty_lbl.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 200, 0);
				}
				else
				{
					m_empty_lbl.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 200, 3);
				}
			}
			else
			{
				// ソートにより全て表示されなかった場合
				m_empty_lbl.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 200, 1);
			}
		}
		else
		{
			m_empty_obj.SetActive(false);
		}
	}

	protected void onChangeSort() {
		setItem();
	}
	/// <summary>
	/// Removes only the first entry whose partsid matches and then stops; if none matches nothing
	/// changes.
	/// </summary>
	protected void onRemoveLineupInfo(int a_avatar_id) {
		for (int i=0; i<m_lineup_list.Count; ++i) {
			if (m_lineup_list[i].info.partsid == a_avatar_id) {
				m_lineup_list.RemoveAt(i);

				// The selection is read before resizing and moved to the last item if now past the
				// end, e.g. removing one of 5 items while index 4 is selected moves it to 3; an
				// emptied list passes -1.
				int index = m_picker.item_select_index;
				m_picker.setItemCount(m_lineup_list.Count, true);
				if (m_lineup_list.Count <= index) {
					m_picker.setItemIndex(m_lineup_list.Count-1, true);
				}
				m_picker.updateItems();

				ArthurTypeMask arthur_type_mask = (m_sort_window != null) ? m_sort_window.sort_mask : ArthurTypeMask.All;
				SlotMask slot_mask = (m_sort_window != null) ? m_sort_window.slot_mask : SlotMask.All;

				// If the current scene is no longer an AvatarShop, the empty message is left as it
				// was.
				AvatarShop scene_instance = TSingleton<scene.SimpleSceneMgr>.getInstance().nowScene as AvatarShop;
				if (scene_instance == null) {
					return;
				}
				dispEmptyList(arthur_type_mask, slot_mask, scene_instance.showType);

				return;
			}
		}
	}

	/// <summary>
	/// アバターショップ一覧データ
	/// </summary>
	public class Data {
		/// <summary>
		/// parts_csv_data comes from the AvatarPartsContainer lookup in setItem, and
		/// series_comp_csv_data is taken from that parts row.
		/// </summary>
		public proto.AvatarShopLineupInfo info;
		public AvatarPartsCsvData parts_csv_data;
		public AvatarSeriesCompleteCsvData series_comp_csv_data;
	}

	[SerializeField]
	ui.common.DynamicPicker m_picker;
	[SerializeField]
	GameObject m_empty_obj;
	[SerializeField]
	UILabel m_empty_lbl;

	AvatarShopPurchaseWindow m_purchase_window;
	AvatarShopSeriesWindow m_series_window;
	AvatarShopSortWindow m_sort_window;
	AvatarShopCompRewardWindow m_comp_reward_window;

	/// <summary>
	/// Rebuilt by setItem and shrunk by onRemoveLineupInfo, which both pass its count to the
	/// picker.
	/// </summary>
	List<Data> m_lineup_list = new List<Data>();
}
