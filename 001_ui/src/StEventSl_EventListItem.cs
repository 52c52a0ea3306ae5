/*
 * Drives one row of the event picker, showing the event at position m_index in StoryMgr's
 * EventShowData.events: its name, one clear or not-clear marker per sub story, a new or clear
 * badge, and a normal or selected background. Clicking or scrolling onto the row writes the
 * event's position into StoryMgr.EventIndex and its story_eventid into EventMenuIndex before
 * telling StoryMenu, so the rest of the story menu reads the choice from StoryMgr. The download
 * handler reads the voice file's status from CPKMgr. It either deletes the file or queues it in
 * SoundMgr and switches to the download scene.
 */
using UnityEngine;
using proto;
using System.Collections.Generic;
using ui.common;

/// <summary>
/// Picker row whose content is rebuilt in updateItem each time the picker assigns it a new m_index.
/// </summary>
public class StEventSl_EventListItem : ui.common.DynamicPickerItem {
	 
	[SerializeField] public GameObject m_new_icon;
	[SerializeField] public GameObject m_clear_icon;
	[SerializeField] public GameObject m_story_slot;
	[SerializeField] public GameObject m_sound;
	[SerializeField] public UILabel m_soundLabel;
	[SerializeField] private UISprite m_btn_sprite;
    [SerializeField] private UISprite m_sound_sprite;
	[SerializeField] private UILabel m_chara_name_label;
	[SerializeField] private UISprite[] m_sprite_list;
	[SerializeField] private ui.common.DynamicPicker m_chara_story_list;

	/// <summary>
	/// Background sprite names: entry 0 is used when the row is not selected, entry 1 when it is.
	/// </summary>
	List<string> m_panel_list = new List<string>();
    /// <summary>
    /// Guards Awake so the base setup and the two panel names are added once, even when updateItem
    /// calls Awake early.
    /// </summary>
    bool is_init = false;
    
    protected override void Awake()
    {
		if (is_init)
		{
			return;
		}
		base.Awake();
		m_panel_list.Add("ListBase11_00");
		m_panel_list.Add("ListBase11_01");
		is_init = true;
	}

    string ChrVoiceCode
    {
        get 
        {
            // Builds the voice file name by putting this row's story_eventid into SoundMgr's name
            // format.
            StoryMgr mgr = TSingleton<StoryMgr>.Instance;
            proto.StoryEventInfo[] sections = mgr.EventShowData.events;
            return string.Format(SoundMgr.CHARACTER_VOICE_FILE_NAME_FORMAT, sections[m_index].story_eventid);
        }
    }
    
    int settingsss {

        get 
        {
			StoryMgr mgr = TSingleton<StoryMgr>.Instance;
            proto.StoryEventInfo[] sections = mgr.EventShowData.events;
            
            return sections[m_index].story_eventid;
        }
    }
    
    /// <summary>
    /// On selection the picker index is stored as EventIndex and the event's id as EventMenuIndex
    /// before StoryMenu is told, because that handler reads them from StoryMgr.
    /// </summary>
    public override void notifyClick(bool bSelect) {
		base.notifyClick(bSelect);
		if (bSelect) {
			StoryMgr mgr = TSingleton<StoryMgr>.Instance;
			mgr.EventIndex = index;
            StoryMgr.Instance.EventMenuIndex = (StoryMgr.Instance.EventShowData.events[index]).story_eventid;
            
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1);
            TSceneBaseBehaviourSingleton<StoryMenu>.I.EventStoryPanelClick();
		}
		PanelSelect();
	}
	
	public override void notifyScroll() {
		base.notifyScroll();
		// Only the row the picker now has selected updates StoryMgr and the character picture;
		// every row still refreshes its background.
		if (isSelectItem()) {
			StoryMgr mgr = TSingleton<StoryMgr>.Instance;
			mgr.EventIndex = index;
			
			StoryMgr storymgr = TSingleton<StoryMgr>.Instance;
			proto.StoryEventInfo _section = storymgr.EventShowData.events[TSingleton<StoryMgr>.Instance.EventIndex];

            StoryMgr.Instance.EventMenuIndex = (StoryMgr.Instance.EventShowData.events[index]).story_eventid;
            TSceneBaseBehaviourSingleton<StoryMenu>.I.SetCharaImage(_section.pictid);
		}
		PanelSelect();
	}
	
	protected override bool updateItem() {
		// updateItem can run before Unity calls Awake, and PanelSelect would then find an empty
		// m_panel_list.
		if( false == is_init ){
			Awake();
		}

		StoryMgr storymgr = TSingleton<StoryMgr>.Instance;
		proto.StoryEventInfo[] sections = storymgr.EventShowData.events;
		
		string name = sections[m_index].name;
		
		m_chara_name_label.text = name;

		// All markers are hidden first, so slots beyond this event's story count stay hidden;
		// m_sprite_list needs at least as many entries as the event has stories.
		for (int i = 0; i < m_sprite_list.Length; i++) {
			m_sprite_list[i].gameObject.SetActive(false);
		}

		
		for (int i = 0; i < sections[m_index].stories.Length; i++) {
			proto.StorySubEventInfo _section = sections[m_index].stories[i];
			if (StorySubInfoEx.IsClear(_section.sub)) {
				m_sprite_list[i].gameObject.SetActive(true);
				m_sprite_list[i].spriteName = "StSubSl_Clear_01";
			} else {
				m_sprite_list[i].gameObject.SetActive(true);
				m_sprite_list[i].spriteName = "StSubSl_Clear_00";
			}
		}
		
		UpdateSoundInfo(ChrVoiceCode);
		
		// State 0 shows the new badge, 1 shows the clear badge, and any other value shows neither.
		switch (storymgr.eventStoryChrState(sections[m_index])) {
		case 0:
			m_new_icon.SetActive(true);
			m_clear_icon.SetActive(false);
			break;
		case 1:
			m_new_icon.SetActive(false);
			m_clear_icon.SetActive(true);
			break;
		default:
			m_new_icon.SetActive(false);
			m_clear_icon.SetActive(false);
			break;
		}
		
		PanelSelect();
		
		return true;
	}

	void UpdateSoundInfo(string filename)
	{
        // Hides the sound indicator and clears its label.
        m_sound.SetActive(false);
        m_soundLabel.text = string.Empty;
	}

	void onDownloadBtnClick()
	{
        string filename = ChrVoiceCode;
        CPKMgr.DOWNLOAD_STATUS status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(filename);
        switch (status)
        {
            // DLボタン 押された時
            case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
                TSingleton<CPKMgr>.Instance.deleteCpkFile(filename);
                UpdateSoundInfo(filename);
                break;
            case CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD:
                SoundMgr sndMgr = ServiceLocator<SoundMgr>.instance;
                sndMgr.downloadSoundCpkList = new List<string>() { filename };
                long param = Utility.Param.Make(5, settingsss);
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(
                    (int)scene.SCENE_ID.SCENE_DOWNLOAD,
                    0,
                    param);
                break;
            case CPKMgr.DOWNLOAD_STATUS.UNKNOWN_FILE:
                break;
        }
	}
	
	void PanelSelect() {
		// The row counts as selected when its index matches the picker's item_select_index.
		if (m_index == m_chara_story_list.item_select_index) {
			m_btn_sprite.spriteName = m_panel_list[1];
		} else {
			m_btn_sprite.spriteName = m_panel_list[0];
		}
	}
	}
