/*
 * A room-search filter window. The player sets an optional password, a rookie toggle, and
 * cascading type, group and quest choices, all picked through one shared text picker. Each choice
 * is an index into a SearchList built from TeamBtMgr's mmultiRoomInfo; a new type rebuilds the
 * group list, and a new group rebuilds the quest list. OK marks the search active and arms a save,
 * after which callers read the criteria through getSearchData and persist them through
 * updateSearchWindow. The saved PlayerPrefs ids are restored by loadSave on the next open, and a
 * non-empty password locks every other filter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamLo_PassWindow : ui.cmn.CmnWindowBase
{
    /// <summary>
    /// Values double as indexes into m_rookie_btn and the rookie toggle group.
    /// </summary>
    private enum ROOKIE_BTN_TYPE
    {
        OFF = 0,
        ON,
    }

	/// <summary>
	/// Each value indexes m_mode_btn_list, m_mode_lbl_list and m_select_idx_list, and sizeof_MODE
	/// is the count used to size and loop over them, so any new mode must be added before it.
	/// </summary>
	private enum MODE
	{
		TYPE = 0,
		GROUP,
		QUEST,
		sizeof_MODE,
	}
	
	/// <summary>
	/// Index 0 of every list: for group and quest lists it is the id-0 'all' entry added by
	/// updateGroupList and updateQuestList, and as an array index it is also the slot of MODE.TYPE.
	/// </summary>
	private const int SELECT_ALL = 0;

    [SerializeField]
    private InputLabel m_pass;
    [SerializeField]
    private ui.common.ToggleGroup m_rookie;
    [SerializeField]
    private UIButton[] m_rookie_btn;
    [SerializeField]
    private UIButton[] m_mode_btn_list;
    [SerializeField]
    private UILabel[] m_mode_lbl_list;
	
	/// <summary>
	/// Loaded asynchronously in DoInitialize, so it stays null until that load completes; all three
	/// modes share it.
	/// </summary>
	private ui.cmn.CmnTextPickerWindow m_picker;
	private SearchList m_type_list;
	private SearchList m_group_list;
	private SearchList m_quest_list;
	/// <summary>
	/// Holds the picked position per MODE, not an id; ids are looked up from the matching
	/// SearchList whenever they are sent or saved.
	/// </summary>
	private int[] m_select_idx_list;
	/// <summary>
	/// Records which list the open picker shows, so OnDecisionButtonFunc knows where the chosen
	/// index belongs.
	/// </summary>
	private MODE m_mode;
	/// <summary>
	/// Set by onClickOK and consumed by save, so PlayerPrefs are written at most once per confirmed
	/// search.
	/// </summary>
	private bool m_is_save;
	/// <summary>
	/// True from OK until resetRoomSearch, and decides whether getSearchData sends the entered
	/// filters or empty ones.
	/// </summary>
	private bool m_is_search;
	private Color m_lbl_enable_color = Color.white;
	private Color m_lbl_disable_color = Color.gray;
	/// <summary>
	/// Read from the type label's prefab text before DoOpen overwrites that label.
	/// </summary>
	private string m_select_all_text = string.Empty;
	
	public event Action onOKButtonFunc;
	public event Action onCancelButtonFunc;
	
	/// <summary>
	/// Builds empty lists and takes the 'all' text and both label colours from the first label and
	/// button. It then wires the rookie and password events; the picker arrives later through the
	/// async callback, which does nothing if loading returned null.
	/// </summary>
	protected override bool DoInitialize()
	{
		isBackButtonAutoClose = false;
		m_type_list = new SearchList();
		m_group_list = new SearchList();
		m_quest_list = new SearchList();
		m_select_idx_list = new int[(int)MODE.sizeof_MODE];
		m_select_all_text = m_mode_lbl_list[SELECT_ALL].text;
		m_lbl_enable_color = m_mode_btn_list[SELECT_ALL].hover;
		m_lbl_disable_color = m_mode_btn_list[SELECT_ALL].disabledColor;
		m_rookie.OnGroupStateChangeFunc += OnGroupStateChangeFunc;
		m_pass.me_submit += OnSubmit;
		UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, (go) =>
		{
			if(go == null)
			{
				return;
			}
			m_picker = go.GetComponent<ui.cmn.CmnTextPickerWindow>();
			m_picker.OnDecisionButtonFunc += OnDecisionButtonFunc;
			m_picker.gameObject.SetActive(false);
		}, this);
		return true;
	}
	
	/// <summary>
	/// Unhooks each subscription made in DoInitialize and drops external listeners, then clears the
	/// manager's mmultiRoomInfo, the data all three lists are built from.
	/// </summary>
	protected override void DoDestroy()
	{
		if(m_picker != null)
		{
			m_picker.OnDecisionButtonFunc -= OnDecisionButtonFunc;
			Destroy(m_picker.gameObject);
			m_picker = null;
		}
        if(m_rookie != null)
        {
            m_rookie.OnGroupStateChangeFunc -= OnGroupStateChangeFunc;
        }
        if(m_pass != null)
        {
            m_pass.me_submit -= OnSubmit;
        }
		if(onOKButtonFunc != null)
		{
			onOKButtonFunc = null;
		}
		if(onCancelButtonFunc != null)
		{
			onCancelButtonFunc = null;
		}
		if (TSingleton<TeamBtMgr>.instance != null)
		{
			TSingleton<TeamBtMgr>.instance.mmultiRoomInfo = null;
		}
	}
	
	/// <summary>
	/// Resets every selection to index 0, enables only the type button and fills the labels from
	/// the current lists. loadSave must follow so saved values override these defaults, and
	/// inputLimitedUI comes last so a restored password disables the filters.
	/// </summary>
	protected override void DoOpen()
	{
		m_pass.Reset();
        m_rookie.SetToggleState((int)ROOKIE_BTN_TYPE.OFF, ui.common.ToggleState.Selected, false);

		for (int i = 0; i < (int)MODE.sizeof_MODE; i++)
		{
			m_select_idx_list[i] = 0;
			m_mode_btn_list[i].gameObject.SetActive(true);
			m_mode_btn_list[i].isEnabled = (i == SELECT_ALL);
            m_mode_lbl_list[i].color = (i == (int)MODE.TYPE) ? m_lbl_enable_color : m_lbl_disable_color;
            m_mode_lbl_list[i].effectStyle = (i == (int)MODE.TYPE) ? UILabel.Effect.Outline : UILabel.Effect.None;
        }

		// Before any list has been built these return empty text, since getStr falls back on an
		// index past the end.
		m_mode_lbl_list[(int)MODE.TYPE].text = m_type_list.getStr(getSelectIndex(MODE.TYPE));
        m_mode_lbl_list[(int)MODE.GROUP].text = m_group_list.getStr(getSelectIndex(MODE.GROUP));
        m_mode_lbl_list[(int)MODE.QUEST].text = m_quest_list.getStr(getSelectIndex(MODE.QUEST));

        WidgetChildColorChange widgetColor = base.gameObject.GetComponent<WidgetChildColorChange>();
        if (widgetColor != null)
        {
            widgetColor.enabled = false;
        }

        loadSave();
		inputLimitedUI(m_pass.Text);
	}
	
	protected override void DoNotifyBack() 
	{
		// Back is ignored while the picker is open, so it does not close this window underneath
		// it.
		if(m_picker.isOpen)
		{
			return;
		}
		onClickClose();
	}
	
	public void resetRoomSearch()
	{
		m_is_search = false;
	}
	
	/// <summary>
	/// Persists the last confirmed search, then rebuilds the lists only when the manager has set
	/// mbsvLimitEventInfoRunning, clearing that flag so the rebuild runs once per update.
	/// </summary>
	public void updateSearchWindow()
	{
		save();
		if(TSingleton<TeamBtMgr>.instance == null)
		{
			return;
		}
		if(!TSingleton<TeamBtMgr>.instance.mbsvLimitEventInfoRunning)
		{
			return;
		}
		TSingleton<TeamBtMgr>.instance.mbsvLimitEventInfoRunning = false;
		updateSearchList();
	}
	
	/// <summary>
	/// Copies the current UI into the request only after OK; otherwise every filter is zeroed, with
	/// searchid set to 4 when the scene's eventFocus flag is on. is_rookie is the selected toggle
	/// index, so OFF sends 0 and ON sends 1, and is_auto is 0 in both branches.
	/// </summary>
	public void getSearchData(ref proto.TeamBattleMultiRoomSearchSendData a)
	{
		if (m_is_search == true)
		{
			a.pass = m_pass.Text;
            a.is_rookie = (sbyte)m_rookie.GetSelectedToggleIndex();
            a.searchid = m_type_list.getID(getSelectIndex(MODE.TYPE));
			a.boss_groupid = m_group_list.getID(getSelectIndex(MODE.GROUP));
			a.bossid = m_quest_list.getID(getSelectIndex(MODE.QUEST));
            a.is_auto = 0;
		}
		else
		{
			a.pass = string.Empty;
            a.is_rookie = 0;
			a.searchid = 0;
			a.boss_groupid = 0;
			a.bossid = 0;
            a.is_auto = 0;
            if (TSceneBaseBehaviourSingleton<TeamLo>.instance.eventFocus)
            {
                a.searchid = 4;
            }
		}
	}
	
	/// <summary>
	/// True means invalid: a password must be empty or exactly maxChars long. With maxChars 6, ''
	/// and '123456' pass and '123' fails.
	/// </summary>
	private bool isCheckPasswordErr()
	{
		return 0 < m_pass.Text.Length && m_pass.Text.Length != m_pass.maxChars;
	}
	
	private int getSelectIndex(MODE a)
	{
		return m_select_idx_list[(int)a];
	}
	
	private void setSelectIndex(MODE a, int id)
	{
		m_select_idx_list[(int)a] = id;
	}
	
	/// <summary>
	/// Applies the picker's index to the mode that opened it. A changed type re-filters groups by
	/// the new type id and resets group and quest to 'all'; a changed group re-filters quests and
	/// resets quest. For example, moving type from 0 to 2 enables group and lists that type's
	/// groups, while quest stays disabled because group was reset to 0. Re-picking the same index
	/// only refreshes the label.
	/// </summary>
	private void OnDecisionButtonFunc(int a)
	{
		int l_before_id = getSelectIndex(m_mode);
		setSelectIndex(m_mode, a);
		switch(m_mode)
		{
			case MODE.TYPE:
				m_mode_lbl_list[(int)MODE.TYPE].text = m_type_list.getStr(a);
				if(a != l_before_id)
				{
					m_mode_btn_list[(int)MODE.GROUP].isEnabled = (a != SELECT_ALL);
					m_mode_lbl_list[(int)MODE.GROUP].color = (a != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
					m_mode_lbl_list[(int)MODE.GROUP].effectStyle = (a != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
					m_group_list.updateGroupList(m_select_all_text, m_type_list.getID(getSelectIndex(MODE.TYPE)));
					setSelectIndex(MODE.GROUP, SELECT_ALL);
					m_mode_lbl_list[(int)MODE.GROUP].text = m_group_list.getStr(SELECT_ALL);
					m_mode_btn_list[(int)MODE.QUEST].isEnabled = (getSelectIndex(MODE.GROUP) != SELECT_ALL);
					m_mode_lbl_list[(int)MODE.QUEST].color = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
					m_mode_lbl_list[(int)MODE.QUEST].effectStyle = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
					m_quest_list.updateQuestList(m_select_all_text, m_group_list.getID(getSelectIndex(MODE.GROUP)), m_group_list);
					setSelectIndex(MODE.QUEST, SELECT_ALL);
					m_mode_lbl_list[(int)MODE.QUEST].text = m_quest_list.getStr(SELECT_ALL);
				}
				break;
			
			case MODE.GROUP:
				m_mode_lbl_list[(int)MODE.GROUP].text = m_group_list.getStr(a);
				if(a != l_before_id)
				{
					m_mode_btn_list[(int)MODE.QUEST].isEnabled = (a != SELECT_ALL);
					m_mode_lbl_list[(int)MODE.QUEST].color = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
					m_mode_lbl_list[(int)MODE.QUEST].effectStyle = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
					m_quest_list.updateQuestList(m_select_all_text, m_group_list.getID(getSelectIndex(MODE.GROUP)), m_group_list);
					setSelectIndex(MODE.QUEST, SELECT_ALL);
					m_mode_lbl_list[(int)MODE.QUEST].text = m_quest_list.getStr(SELECT_ALL);
				}
				break;
			
			case MODE.QUEST:
				m_mode_lbl_list[(int)MODE.QUEST].text = m_quest_list.getStr(a);
				break;
		}
	}
	
	/// <summary>
	/// Rebuilds all three lists in dependency order but keeps the stored indexes; an index past a
	/// shorter list makes getID return 0 and getStr return empty.
	/// </summary>
	private void updateSearchList()
	{
		m_type_list.updateTypeList();
		m_group_list.updateGroupList(m_select_all_text, m_type_list.getID(getSelectIndex(MODE.TYPE)));
		m_quest_list.updateQuestList(m_select_all_text, m_group_list.getID(getSelectIndex(MODE.GROUP)), m_group_list);
	}
	
	/// <summary>
	/// Stores ids rather than picker indexes, so a restore still finds the same entries if list
	/// order changes.
	/// </summary>
	private void save()
	{
		if(!m_is_save)
		{
			return;
		}
		m_is_save = false;
		PlayerPrefs.SetString("teamlo_roomsearch_password", m_pass.Text);
        PlayerPrefs.SetInt("teamlo_roomsearch_rookie", m_rookie.GetSelectedToggleIndex());
        PlayerPrefs.SetInt("teamlo_roomsearch_type", m_type_list.getID(getSelectIndex(MODE.TYPE)));
		PlayerPrefs.SetInt("teamlo_roomsearch_group", m_group_list.getID(getSelectIndex(MODE.GROUP)));
		PlayerPrefs.SetInt("teamlo_roomsearch_quest", m_quest_list.getID(getSelectIndex(MODE.QUEST)));
	}
	
	/// <summary>
	/// Password and rookie are restored on their own, but the three filters only when all three
	/// keys exist and the saved type id is in the type list. Each child list is rebuilt from the
	/// restored parent before the child id is looked up. Saved group or quest ids no longer offered
	/// map through getNumFromID to index 0, the 'all' entry.
	/// </summary>
	private void loadSave()
	{
		if(PlayerPrefs.HasKey("teamlo_roomsearch_password"))
		{
			m_pass.Text = PlayerPrefs.GetString("teamlo_roomsearch_password");
		}
        if (PlayerPrefs.HasKey("teamlo_roomsearch_rookie"))
        {
            m_rookie.SetToggleState(PlayerPrefs.GetInt("teamlo_roomsearch_rookie"), ui.common.ToggleState.Selected, false);
        }
		if(!PlayerPrefs.HasKey("teamlo_roomsearch_type"))
		{
			return;
		}
		if(!PlayerPrefs.HasKey("teamlo_roomsearch_group"))
		{
			return;
		}
		if(!PlayerPrefs.HasKey("teamlo_roomsearch_quest"))
		{
			return;
		}
		int l_type = PlayerPrefs.GetInt("teamlo_roomsearch_type");
		int l_group = PlayerPrefs.GetInt("teamlo_roomsearch_group");
		int l_quest = PlayerPrefs.GetInt("teamlo_roomsearch_quest");
		// Checked against the type list as it stands before the rebuild below.
		if (!m_type_list.ContainsID(l_type))
		{
			return;
		}
		m_type_list.updateTypeList();
		setSelectIndex(MODE.TYPE, m_type_list.getNumFromID(l_type));
		m_mode_lbl_list[(int)MODE.TYPE].text = m_type_list.getStr(getSelectIndex(MODE.TYPE));
		m_group_list.updateGroupList(m_select_all_text, m_type_list.getID(getSelectIndex(MODE.TYPE)));
		setSelectIndex(MODE.GROUP, m_group_list.getNumFromID(l_group));
		m_mode_lbl_list[(int)MODE.GROUP].text = m_group_list.getStr(getSelectIndex(MODE.GROUP));
		m_mode_btn_list[(int)MODE.GROUP].isEnabled = (getSelectIndex(MODE.TYPE) != SELECT_ALL);
		m_mode_lbl_list[(int)MODE.GROUP].color = (getSelectIndex(MODE.TYPE) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
		m_mode_lbl_list[(int)MODE.GROUP].effectStyle = (getSelectIndex(MODE.TYPE) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
		m_quest_list.updateQuestList(m_select_all_text, m_group_list.getID(getSelectIndex(MODE.GROUP)), m_group_list);
		setSelectIndex(MODE.QUEST, m_quest_list.getNumFromID(l_quest));
		m_mode_lbl_list[(int)MODE.QUEST].text = m_quest_list.getStr(getSelectIndex(MODE.QUEST));
		m_mode_btn_list[(int)MODE.QUEST].isEnabled = (getSelectIndex(MODE.GROUP) != SELECT_ALL);
		m_mode_lbl_list[(int)MODE.QUEST].color = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
		m_mode_lbl_list[(int)MODE.QUEST].effectStyle = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
	}

    /// <summary>
    /// A non-empty password disables the rookie buttons and all filter buttons. An empty one
    /// re-enables type and the rookie buttons, while group and quest follow the same rule as
    /// OnDecisionButtonFunc: each is enabled only when its parent index is not 0.
    /// </summary>
    private void inputLimitedUI(string a)
    {
        if(string.IsNullOrEmpty(a))
        {
            foreach (var btn_type in System.Enum.GetValues(typeof(ROOKIE_BTN_TYPE)))
            {
                m_rookie_btn[(int)btn_type].isEnabled = true;
            }

            m_mode_btn_list[(int)MODE.TYPE].isEnabled = true;
            m_mode_lbl_list[(int)MODE.TYPE].color = m_lbl_enable_color;
            m_mode_lbl_list[(int)MODE.TYPE].effectStyle = UILabel.Effect.Outline;
            m_mode_btn_list[(int)MODE.GROUP].isEnabled = (getSelectIndex(MODE.TYPE) != SELECT_ALL);
            m_mode_lbl_list[(int)MODE.GROUP].color = (getSelectIndex(MODE.TYPE) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
            m_mode_lbl_list[(int)MODE.GROUP].effectStyle = (getSelectIndex(MODE.TYPE) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
            m_mode_btn_list[(int)MODE.QUEST].isEnabled = (getSelectIndex(MODE.GROUP) != SELECT_ALL);
            m_mode_lbl_list[(int)MODE.QUEST].color = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? m_lbl_enable_color : m_lbl_disable_color;
            m_mode_lbl_list[(int)MODE.QUEST].effectStyle = (getSelectIndex(MODE.GROUP) != SELECT_ALL) ? UILabel.Effect.Outline : UILabel.Effect.None;
        }
        else
        {
            foreach (var btn_type in System.Enum.GetValues(typeof(ROOKIE_BTN_TYPE)))
            {
                m_rookie_btn[(int)btn_type].isEnabled = false;
            }

            for (int i = 0, i_max = (int)MODE.sizeof_MODE; i < i_max; i++)
            {
                m_mode_btn_list[i].isEnabled = false;
                m_mode_lbl_list[i].color = m_lbl_disable_color;
                m_mode_lbl_list[i].effectStyle = UILabel.Effect.None;
            }
        }
    }

    /// <summary>
    /// An invalid password shows an error quoting maxChars and keeps the window open. Otherwise the
    /// search is marked active and the OK listener runs; saving is armed only when a listener
    /// exists.
    /// </summary>
    private void onClickOK()
    {
        if (isCheckPasswordErr())
        {
            string l_mes = string.Format(StrTable.getString((int)StrTable.MAIN_ID.TEAM_BATTLE, 20, 20), m_pass.maxChars);
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(l_mes, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }
        m_is_search = true;
        if (onOKButtonFunc != null)
        {
            onOKButtonFunc();
            m_is_save = true;
        }
        Close();
    }

	private void onClickClose()
	{
		if(onCancelButtonFunc != null)
		{
			onCancelButtonFunc();
		}
		Close();
	}
    
    /// <summary>
    /// Re-applies the pressed index as the selected toggle in the group.
    /// </summary>
    private void OnGroupStateChangeFunc(ui.common.ToggleBase toggle, int idx)
    {
        m_rookie.SetToggleState(idx, ui.common.ToggleState.Selected, false);
    }
    
    /// <summary>
    /// Re-evaluates the filter lock whenever the password field is submitted.
    /// </summary>
    private void OnSubmit(string text)
    {
        inputLimitedUI(text);
    }
	
	/// <summary>
	/// m_mode is set before opening so the picker's decision callback updates this list; the picker
	/// starts at the current index.
	/// </summary>
	private void onClickType()
	{
		m_mode = MODE.TYPE;
		m_picker.OpenWithTextsAndIndex(m_type_list.getStrAry(), getSelectIndex(m_mode));
	}

	private void onClickGroup()
	{
		m_mode = MODE.GROUP;
		m_picker.OpenWithTextsAndIndex(m_group_list.getStrAry(), getSelectIndex(m_mode));
	}

	private void onClickQuest()
	{
		m_mode = MODE.QUEST;
		m_picker.OpenWithTextsAndIndex(m_quest_list.getStrAry(), getSelectIndex(m_mode));
	}
	
	/// <summary>
	/// Parallel id and display-text lists that share one index. Reads past the end fall back to id
	/// 0 or empty text.
	/// </summary>
	private class SearchList
	{
		private List<int> m_id_list;
		private List<string> m_str_list;
		
		public SearchList()
		{
			m_id_list = new List<int>();
			m_str_list = new List<string>();
		}
		
		public int getID(int num)
		{
			if(num >= m_id_list.Count)
			{
				return 0;
			}
			return m_id_list[num];
		}
		
		/// <summary>
		/// Returns 0 for an unknown id, which for group and quest lists selects the 'all' entry.
		/// </summary>
		public int getNumFromID(int id)
		{
			if(!ContainsID(id))
			{
				return 0;
			}
			return m_id_list.FindIndex((int a) => { return a == id; });
		}
		
		public string getStr(int num)
		{
			if(num >= m_str_list.Count)
			{
				return string.Empty;
			}
			return m_str_list[num];
		}

		public string[] getStrAry()
		{
			return m_str_list.ToArray();
		}
		
		public bool ContainsID(int id)
		{
			return m_id_list.Contains(id);
		}
		
		public void updateTypeList()
		{
			if(TSingleton<TeamBtMgr>.instance == null)
			{
				return;
			}
			// The lists are cleared before the mmultiRoomInfo.search_datas check, so missing data
			// leaves an empty list and not stale entries.
			m_id_list.Clear();
			m_str_list.Clear();
			var l_type = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.search_datas;
			if(l_type == null)
			{
				return;
			}
			for(int i = 0, i_max = l_type.Length; i < i_max; i++)
			{
				var l_info = l_type[i];
				m_id_list.Add(l_info.searchid);
				m_str_list.Add(l_info.name);
			}
		}
		
		/// <summary>
		/// Index 0 is id 0 with the 'all' text, followed by groups in the order event, special,
		/// key, normal. A type_id of 0 keeps groups of every type, and groups without bosses are
		/// skipped so no listed group produces an empty quest list.
		/// </summary>
		public void updateGroupList(string all, int type_id)
		{
			if(TSingleton<TeamBtMgr>.instance == null)
			{
				return;
			}
			m_id_list.Clear();
			m_id_list.Add(0);
			m_str_list.Clear();
			m_str_list.Add(all);
			var l_normal_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.normal_groups;
			var l_special_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.special_groups;
			var l_key_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.key_groups;
			var l_event_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.event_groups;
			if (l_event_group != null)
			{
				for (int i = 0, i_max = l_event_group.Length; i < i_max; i++)
				{
					var l_info = l_event_group[i];
					if (type_id != 0 && l_info.searchid != type_id)
					{
						continue;
					}
					if (l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					m_id_list.Add(l_info.boss_groupid);
					m_str_list.Add(l_info.name);
				}
			}
			if(l_special_group != null)
			{
				for(int i = 0, i_max = l_special_group.Length; i < i_max; i++)
				{
					var l_info = l_special_group[i];
					if(type_id != 0 && l_info.searchid != type_id)
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					m_id_list.Add(l_info.boss_groupid);
					m_str_list.Add(l_info.name);
				}
			}
			if(l_key_group != null)
			{
				for(int i = 0, i_max = l_key_group.Length; i < i_max; i++)
				{
					var l_info = l_key_group[i];
					if(type_id != 0 && l_info.searchid != type_id)
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					m_id_list.Add(l_info.boss_groupid);
					m_str_list.Add(l_info.name);
				}
			}
			if(l_normal_group != null)
			{
				for(int i = 0, i_max = l_normal_group.Length; i < i_max; i++)
				{
					var l_info = l_normal_group[i];
					if(type_id != 0 && l_info.searchid != type_id)
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					m_id_list.Add(l_info.boss_groupid);
					m_str_list.Add(l_info.name);
				}
			}
		}
		
		/// <summary>
		/// Index 0 is id 0 with the 'all' text, followed by one entry per boss holding its id and
		/// difficulty text. A non-zero group_id keeps only that group's bosses, while 0 keeps
		/// bosses of every group present in parentList, the groups the type filter allows. Groups
		/// are scanned in the same order as updateGroupList.
		/// </summary>
		public void updateQuestList(string all, int group_id, SearchList parentList)
		{
			if(TSingleton<TeamBtMgr>.instance == null)
			{
				return;
			}
			m_id_list.Clear();
			m_id_list.Add(0);
			m_str_list.Clear();
			m_str_list.Add(all);
			var l_normal_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.normal_groups;
			var l_special_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.special_groups;
			var l_key_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.key_groups;
			var l_event_group = TSingleton<TeamBtMgr>.instance.mmultiRoomInfo.event_groups;
			if (l_event_group != null)
			{
				for (int i = 0, i_max = l_event_group.Length; i < i_max; i++)
				{
					var l_info = l_event_group[i];
					if (group_id != 0 && l_info.boss_groupid != group_id)
					{
						continue;
					}
					if (group_id == 0 && !parentList.ContainsID(l_info.boss_groupid))
					{
						continue;
					}
					if (l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					for (int j = 0, j_max = l_info.bosses.Length; j < j_max; j++)
					{
						m_id_list.Add(l_info.bosses[j].bossid);
						m_str_list.Add(l_info.bosses[j].difficulty);
					}
				}
			}
			if(l_special_group != null)
			{
				for(int i = 0, i_max = l_special_group.Length; i < i_max; i++)
				{
					var l_info = l_special_group[i];
					if(group_id != 0 && l_info.boss_groupid != group_id)
					{
						continue;
					}
					if (group_id == 0 && !parentList.ContainsID(l_info.boss_groupid))
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					for(int j = 0, j_max = l_info.bosses.Length; j < j_max; j++)
					{
						m_id_list.Add(l_info.bosses[j].bossid);
						m_str_list.Add(l_info.bosses[j].difficulty);
					}
				}
			}
			if(l_key_group != null)
			{
				for(int i = 0, i_max = l_key_group.Length; i < i_max; i++)
				{
					var l_info = l_key_group[i];
					if(group_id != 0 && l_info.boss_groupid != group_id)
					{
						continue;
					}
					if (group_id == 0 && !parentList.ContainsID(l_info.boss_groupid))
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					for(int j = 0, j_max = l_info.bosses.Length; j < j_max; j++)
					{
						m_id_list.Add(l_info.bosses[j].bossid);
						m_str_list.Add(l_info.bosses[j].difficulty);
					}
				}
			}
			if(l_normal_group != null)
			{
				for(int i = 0, i_max = l_normal_group.Length; i < i_max; i++)
				{
					var l_info = l_normal_group[i];
					if(group_id != 0 && l_info.boss_groupid != group_id)
					{
						continue;
					}
					if (group_id == 0 && !parentList.ContainsID(l_info.boss_groupid))
					{
						continue;
					}
					if(l_info.bosses == null || l_info.bosses.Length <= 0)
					{
						continue;
					}
					for(int j = 0, j_max = l_info.bosses.Length; j < j_max; j++)
					{
						m_id_list.Add(l_info.bosses[j].bossid);
						m_str_list.Add(l_info.bosses[j].difficulty);
					}
				}
			}
		}
	}
}
