/*
 * Drives one row of a sub-story section picker. Each row reads its section from
 * StoryMgr.SubShowData at SubCharaIndex and m_index, then shows the section title, up to ten story
 * clear slots and a new or read-through badge. When the host supports sound, it also shows a voice
 * download or delete button. Awake looks up the object named Instance and wraps either a StSubSl
 * or a StoryMenu in an ISubStoryInstance, which supplies the picker and receives click and select
 * events. Click and scroll handlers write StoryMgr.SubSectionIndex before calling the host.
 * PanelSelect swaps the row's base sprite by comparing m_index with the picker's selected index.
 */
using UnityEngine;
using ui.common;

public class StSubSl_ChrListItem : ui.common.DynamicPickerItem 
{
	public GameObject m_new_icon;
	public GameObject m_clear_icon;
	public GameObject m_story_slot;
	public GameObject m_sound;
	public UILabel m_soundLabel;
	[SerializeField]
	private GameObject decoration;
	/// <summary>
	/// Voice archive name for this row's section, built by formatting the section id into
	/// SoundMgr.CHARACTER_VOICE_FILE_NAME_FORMAT, and empty when the host reports no sound. It
	/// reads SubShowData without a null check, so it needs the sub-story data to be loaded.
	/// </summary>
	private string m_cpk_name
	{
		get 
		{ 
			if(!m_instance.hasSound())
			{
				return string.Empty;
			}
			
			StoryMgr storyMgr = TSingleton<StoryMgr>.instance;
			proto.StorySubSectionInfo[] chara = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex].sections;
			return string.Format(SoundMgr.CHARACTER_VOICE_FILE_NAME_FORMAT, chara[m_index].story_sub_sectionid); 
		}
	}
	/// <summary>
	/// Section id of this row, read the same way as m_cpk_name; onDownloadBtnClick packs it into
	/// the download scene parameter.
	/// </summary>
	private int m_story_id
	{
		get{
			StoryMgr storyMgr = TSingleton<StoryMgr>.instance;
			proto.StorySubSectionInfo[] chara = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex].sections;
			return chara[m_index].story_sub_sectionid;
		}
	}

	/// <summary>
	/// Host adapter chosen in Awake; every host call from this row goes through it.
	/// </summary>
	private StSubSl_ChrListItem.ISubStoryInstance m_instance = null;
	private UISprite m_btn_sprite = null;
	/// <summary>
	/// Only fetched for the StoryMenu host; UpdateSoundInfo touches it only when hasSound is true,
	/// which only StoryMenuStoryInstance returns.
	/// </summary>
	private UISprite m_sound_sprite =null;
	private UILabel m_chara_name_label = null;
	private DynamicPicker m_chara_story_list = null;
	/// <summary>
	/// Clear-state sprites in the order they were found under m_story_slot; updateItem uses entry i
	/// for story i.
	/// </summary>
	private System.Collections.Generic.List<UISprite> m_sprite_list = new System.Collections.Generic.List<UISprite>();
	/// <summary>
	/// Two base sprite names: index 0 for an unselected row, index 1 for the selected one.
	/// </summary>
	private System.Collections.Generic.List<string> m_panel_list = new System.Collections.Generic.List<string>();

	protected override void Awake()
	{
		base.Awake();

		// インスタンス生成.
		GameObject instanceObj = GameObject.Find("Instance");
		StSubSl instance = instanceObj.GetComponent<StSubSl>();
		// When the Instance object carries no StSubSl, it is taken to carry a StoryMenu, and the
		// sound-capable adapter is used.
		if(instance != null)
		{
			m_instance = new Detail.StSubStoryInstance(instance);
		}else
		{
			var menu = instanceObj.GetComponent<StoryMenu>();
			m_instance = new Detail.StoryMenuStoryInstance(menu);
			m_sound_sprite = m_sound.GetComponentInChildren<UISprite>();
		}

		Transform obj = null;
		
		// キャラ名.
		obj = gameObject.transform.FindChild("Label_ChrName");
		if(obj != null)
		{
			m_chara_name_label = obj.GetComponent<UILabel>();
			obj = null;
		}
		
		// ベース.
		obj = gameObject.transform.FindChild("Base");
		if(obj != null)
		{
			m_btn_sprite = obj.GetComponent<UISprite>();
			obj = null;
		}
		
		// クリア状況スプライト取得.
		for(int i = 1; i <= 10; i++)
		{
			obj = m_story_slot.transform.FindChild(string.Format("Slot{0:d2}", i));
			if (obj == null)
			{
				continue;
			}
			
			m_sprite_list.Add(obj.GetComponent<UISprite>());
			obj = null;
		}


		// Needs m_instance set above; PanelSelect reads item_select_index from this picker.
		m_chara_story_list = m_instance.GetPicker();
		
		// ベース差分追加.
		m_panel_list.Add("ListBase11_00");
		m_panel_list.Add("ListBase11_01");
	}

	public override void notifyClick(bool a)
	{
		// The decide sound plays on every click, whatever the argument.
		base.notifyClick(a);
		
		// 決定音.
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
		
		// 選択決定.
		if(a)
		{
			// SubSectionIndex is written before notifying the host so that the host reads this
			// row's section.
			TSingleton<StoryMgr>.instance.SubSectionIndex = m_index;
			m_instance.SubStoryChrPanelClick();
		}
		
		PanelSelect();
	}

	public override void notifyScroll()
	{
		base.notifyScroll();
		
		if(isSelectItem() && m_instance != null)
		{
			TSingleton<StoryMgr>.instance.SubSectionIndex = m_index;
			// StoryMenuStoryInstance.SubStoryChrPanelSelect reads SubSectionIndex to pick the
			// character image, so the index must be set first.
			m_instance.SubStoryChrPanelSelect();
		}
		
		PanelSelect();
	}
	
	/// <summary>
	/// Returns false when the data is missing or m_index is past the character's sections;
	/// otherwise it fills the row and returns true.
	/// </summary>
	protected override bool updateItem()
	{
		StoryMgr storyMgr = TSingleton<StoryMgr>.instance;
		proto.StorySubSectionInfo[] chara = null;
		if(storyMgr.SubShowData != null)
		{
			chara = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex].sections;
			if(m_index >= chara.Length)
			{
				return false;
			}
		}
		else
		{
			// Reached only when SubShowData was null above, so this branch returns false unless
			// the data has appeared in between.
			proto.StorySubShowReceiveData oStorySubShowReceiveData = TSingleton<StoryMgr>.instance.SubShowData;
			
			if(oStorySubShowReceiveData == null)
			{
				return false;
			}
			
			if(m_index >= oStorySubShowReceiveData.characters[storyMgr.SubCharaIndex].sections.Length)
			{
				return false;
			}
			
			chara = oStorySubShowReceiveData.characters[storyMgr.SubCharaIndex].sections;
		}

		// NORMAL hides the decoration and BUDDY shows it; any other section type leaves it as it
		// was.
		switch(chara[m_index].story_sub_section_type)
		{
		case (int)STORY_SUB_SECTION_TYPE.NORMAL:
			m_btn_sprite.spriteName = m_panel_list[1];
			if(decoration != null)
			{
				decoration.SetActive(false);
			}
			break;
		case (int)STORY_SUB_SECTION_TYPE.BUDDY:
			if(decoration != null)
			{
				decoration.SetActive(true);
			}
			break;
		default:
			break;
		}

		string title = chara[m_index].section_title;
		m_chara_name_label.text = title;

		// Every slot is hidden first, so slots beyond this section's story count stay hidden.
		for(int i=0;i < m_sprite_list.Count;i++)
		{
			m_sprite_list[i].gameObject.SetActive(false);
		}

		// ストーリーSlot設定.
		for(int i = 0; i < chara[m_index].stories.Length; i++)
		{
			proto.StorySubInfo story = chara[m_index].stories[i];
			if (StorySubInfoEx.IsClear(story) == true)
			{
				m_sprite_list[i].gameObject.SetActive(true);
				m_sprite_list[i].spriteName = "StSubSl_Clear_01";
			}else
			{
				m_sprite_list[i].gameObject.SetActive(true);
				m_sprite_list[i].spriteName = "StSubSl_Clear_00";
			}
		}

		UpdateSoundInfo(m_cpk_name);
		// UNREAD shows only the new icon and READTHROUGH only the clear icon; any other state
		// hides both.
		switch(storyMgr.subStoryChrState(chara[m_index]))
		{
		case StoryMgr.SubStoryChrState.UNREAD:
			m_new_icon.SetActive(true);
			m_clear_icon.SetActive(false);
			break;
		case StoryMgr.SubStoryChrState.READTHROUGH:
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

	/// <summary>
	/// Returns at once for hosts without sound. DOWNLOADED shows the delete sprite with an empty
	/// label. UN_DOWNLOAD shows the download sprite and a label built from the download size.
	/// UNKNOWN_FILE hides the sound object, and any other status leaves the display unchanged.
	/// </summary>
	void UpdateSoundInfo(string cpk_name)
	{
		if(!m_instance.hasSound())
		{
			return;
		}
		switch(TSingleton<CPKMgr>.instance.getCpkFileStatus(cpk_name))
		{
		case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
			m_sound.SetActive(true);
			m_soundLabel.text = string.Empty;
			m_sound_sprite.spriteName = "SideBtn_VoiceDel3_00";
			break;
		case CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD:
			m_sound.SetActive(true);
			m_soundLabel.text = StrTable.format(StrTable.MAIN_ID.STORY, 20, 4, TSingleton<CPKMgr>.instance.getDownloadFileSize(cpk_name) );
			m_sound_sprite.spriteName = "SideBtn_VoiceDl3_00";
			break;
		case CPKMgr.DOWNLOAD_STATUS.UNKNOWN_FILE:
			m_sound.SetActive(false);
			m_soundLabel.text = string.Empty;
			break;
		}
	}
	
	/// <summary>
	/// A downloaded archive is deleted and the row refreshed. A missing one becomes the only entry
	/// of SoundMgr.downloadSoundCpkList; then the current scene is pushed and the download scene
	/// entered, with a parameter that Utility.Param.Make packs from 3 and the section id. Unknown
	/// files are ignored.
	/// </summary>
	private void onDownloadBtnClick()
	{
		string cpk_name = m_cpk_name;

		switch(TSingleton<CPKMgr>.instance.getCpkFileStatus(cpk_name))
		{
		case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
			{
				// 削除.
				TSingleton<CPKMgr>.instance.deleteCpkFile(cpk_name);
				// 表示更新.
				UpdateSoundInfo(cpk_name);
			}
			break;
		case CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD:
			{
				ServiceLocator<SoundMgr>.instance.downloadSoundCpkList = new System.Collections.Generic.List<string>() { cpk_name };
				long data = Utility.Param.Make(3,m_story_id);
				TSingleton<scene.SimpleSceneMgr>.instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, data, 1);
			}
			break;
		case CPKMgr.DOWNLOAD_STATUS.UNKNOWN_FILE:
			{
				// ファイルが取得できない.
			}
			break;
		}

	}
	
	/// <summary>
	/// The row is selected when m_index equals the picker's item_select_index; with
	/// item_select_index 2, only the row with m_index 2 gets ListBase11_01 and every other row gets
	/// ListBase11_00.
	/// </summary>
	private void PanelSelect()
	{
		if(m_index == m_chara_story_list.item_select_index)
		{
			m_btn_sprite.spriteName = m_panel_list[1];
		}else
		{
			m_btn_sprite.spriteName = m_panel_list[0];
		}
	}


	// インスタンス切り分けようのインターフェース.
	public interface ISubStoryInstance
	{
		/// <summary>
		/// Host adapter: picker lookup, click and select forwarding, and whether voice controls are
		/// shown.
		/// </summary>
		ui.common.DynamicPicker GetPicker();
		void SubStoryChrPanelClick();
		void SubStoryChrPanelSelect();
		bool hasSound();
	}
}

namespace Detail
{
	// サブストーリー本来のインスタンス.
	class StSubStoryInstance : StSubSl_ChrListItem.ISubStoryInstance
	{
		private StSubSl instance = null;

		public StSubStoryInstance(StSubSl a_instance)
		{
			instance = a_instance;
		}

		public ui.common.DynamicPicker GetPicker()
		{
			// Returns null when the StSubSl character list has no child named DynamicPicker.
			Transform trans = instance.StSubSlChrList.transform.Find("DynamicPicker");
			if(trans == null)
			{
				return null;
			}
			return trans.GetComponent<ui.common.DynamicPicker>();
		}

		public void SubStoryChrPanelClick()
		{
			instance.SubStoryChrPanelClick();
		}

		public void SubStoryChrPanelSelect()
		{
			instance.SubStoryChrPanelSelect();
		}

		// サウンド情報があるかないか.
		public bool hasSound()
		{
			// The StSubSl host never shows voice controls, which also keeps m_cpk_name empty.
			return false;
		}
	}

	// メインストーリーから引っ張ってきた時のために作ったインスタンス.
	class StoryMenuStoryInstance : StSubSl_ChrListItem.ISubStoryInstance
	{
		private StoryMenu instance = null;

		public StoryMenuStoryInstance(StoryMenu a_instance)
		{
			instance = a_instance;
		}
		
		public ui.common.DynamicPicker GetPicker()
		{
			// Looks up SubStory_ChrList by name on each call, with no null checks along the chain.
			return GameObject.Find("SubStory_ChrList").transform.Find("DynamicPicker").GetComponent<ui.common.DynamicPicker>();
		}
		
		public void SubStoryChrPanelClick()
		{
			instance.SubStoryChrPanelClick();
		}
		
		public void SubStoryChrPanelSelect()
		{
			// Shows the image of the section at SubSectionIndex, which the calling row sets just
			// before this call.
			StoryMgr storyMgr = TSingleton<StoryMgr>.instance;
			proto.StorySubCharaInfo chara = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex];
			proto.StorySubSectionInfo data = chara.sections[TSingleton<StoryMgr>.instance.SubSectionIndex];
			instance.SetCharaImage(data.pictid);
		}
		
		// サウンド情報があるかないか.
		public bool hasSound()
		{
			return true;
		}
	}
}
