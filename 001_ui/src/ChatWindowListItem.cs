/*
 * One page of the chat window's stamp pager, holding a fixed row of stamp icons. Awake reuses
 * icons already under each link transform and loads the rest asynchronously, counting pending
 * loads in m_load_icon_count. An updateItem call made while loads are pending only sets
 * m_is_update_icon, and OnLoadIcon runs it again when the last load finishes. updateItem fills the
 * icons from the selected category's list, starting at dataIndex times STAMP_DECK_STAMP_MAX. Touch
 * controls report clicks by slot index, and the click sends that slot's stamp and records it in
 * history.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatWindowListItem : ui.common.DynamicListItem
{
	[SerializeField]
	private MultiItemList m_owner_list;
	[SerializeField]
	private MultiItemListTouchControl[] m_touch_control;
	[SerializeField]
	private Transform[]	m_link_chat_stamp;
	private ui.common.ChatSelectIcon[] m_chat_stamps;
	private List<StampCsvData> m_disp_list = new List<StampCsvData>();
	private int m_load_icon_count;
	private bool m_is_update_icon;

	protected override void Awake()
	{
		base.Awake();

		m_load_icon_count = 0;
		m_chat_stamps = new ui.common.ChatSelectIcon[m_link_chat_stamp.Length];
		for(int i = 0; i < m_chat_stamps.Length; i++)
		{
			// Copying the loop variable gives each callback its own slot index.
			int idx = i;
			m_chat_stamps[idx] = m_link_chat_stamp[idx].GetComponentInChildren<ui.common.ChatSelectIcon>();
			if(m_chat_stamps[idx] == null) {
				m_load_icon_count++;
				UIMgr.create2DAsync("Chat/Chat_00", m_link_chat_stamp[idx], (obj) => {
					// The counter drops on every outcome, failure included, so OnLoadIcon can tell
					// when the last load is done.
					m_load_icon_count--;
					if(obj == null) {
						OnLoadIcon();
						return;
					}
					if(m_chat_stamps[idx] != null) {
						Destroy(obj);
						OnLoadIcon();
						return;
					}
					m_chat_stamps[idx] = obj.GetComponent<ui.common.ChatSelectIcon>();
					if(m_chat_stamps[idx] == null) {
						Destroy(obj);
						OnLoadIcon();
						return;
					}
					m_chat_stamps[idx].initialize();
					m_chat_stamps[idx].setData(null);
					OnLoadIcon();
				}, this);
			}
		}
	}

	protected void Start()
	{
		for(int i = 0; i < m_touch_control.Length; i++)
		{
			m_touch_control[i].initialize(m_owner_list, i, OnClickItem, OnLongPress);
		}
	}

	protected override void OnDestroy()
	{
		if(m_chat_stamps != null)
		{
			for(int i = 0; i < m_chat_stamps.Length; i++)
			{
				if(m_chat_stamps[i] != null)
				{
					Destroy(m_chat_stamps[i]);
					m_chat_stamps[i] = null;
				}
			}
			m_chat_stamps = null;
		}
		base.OnDestroy();
	}

	protected override bool updateItem()
	{
		// The request is deferred rather than dropped; OnLoadIcon replays it.
		if(0 < m_load_icon_count)
		{
			m_is_update_icon = true;
			return true;
		}

		m_disp_list.Clear();

		ChatStampMgr.KIND stamptype =  (ChatStampMgr.KIND)TSceneBaseBehaviourSingleton<Chat>.I.select_category_id;
		List<StampCsvData> list = TSingleton<ChatStampMgr>.I.GetStampCsvList(stamptype);
		if(list == null) {
			for(int i = 0; i < m_chat_stamps.Length; i++)
				if(m_chat_stamps[i] != null) m_chat_stamps[i].gameObject.SetActive(false);
			return true;
		}

		for( int i = 0; i < m_chat_stamps.Length;i++)
		{
			// With STAMP_DECK_STAMP_MAX at 8, page 2 reads entries from index 16, for as many
			// slots as there are icons.
			int idx = i + Const.STAMP_DECK_STAMP_MAX * dataIndex;
			// Out-of-range, null or unnamed entries are skipped. m_disp_list therefore has no
			// gaps, and later stamps move into the freed slots.
			if(list.Count <= idx) continue;
			if(list[idx] == null) continue;
			if(list[idx].name == null) continue;
			m_disp_list.Add(list[idx]);
		}

		// Slot i shows m_disp_list[i], so a click's slot index matches the stamp on screen.
		for(int i = 0; i < m_disp_list.Count; i++)
		{
			if(m_chat_stamps[i] == null) continue;
			m_chat_stamps[i].gameObject.SetActive(true);
			m_chat_stamps[i].setData(m_disp_list[i]);
		}
		// Slots beyond the shown stamps are hidden.
		for(int i = m_disp_list.Count; i < m_chat_stamps.Length; i++)
		{
			if(m_chat_stamps[i] == null) continue;
			m_chat_stamps[i].gameObject.SetActive(false);
		}

		return true;
	}

	private void OnLoadIcon()
	{
		if(0 < m_load_icon_count) return;
		if(m_is_update_icon == false) return;
		m_is_update_icon = false;
		updateItem();
	}

	private void OnClickItem(int aIndex)
	{
		// Clicks on slots past the shown stamps are ignored.
		if(m_disp_list.Count <= aIndex) return;
		StampCsvData stamp = m_disp_list[aIndex];
		if(stamp == null) return;
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
		TSceneBaseBehaviourSingleton<Chat>.I.SendChat(stamp.id);
		
		// Stamps sent from the favorites category are not added to the history.
		ChatStampMgr.KIND stamptype =  (ChatStampMgr.KIND)TSceneBaseBehaviourSingleton<Chat>.I.select_category_id;
		if(stamptype != ChatStampMgr.KIND.MY_FAVORITE)
			TSingleton<ChatStampMgr>.I.addUsedStampToHistory(stamp.id);
	}

	private void OnLongPress(int a)
	{
	}
}
