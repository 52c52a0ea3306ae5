/*
 * Picker entry for one story inside the section at StoryMgr.MainSectionIndex of part 0, showing
 * its title and a battle icon. That index must already be set, as LogMainListItem does, before
 * these entries refresh. Clicking or selecting the centred entry stores its index in
 * StoryMgr.MainStoryIndex and calls StMainSl.StoryPanelClick, and every notification redraws the
 * highlight.
 */
using UnityEngine;

namespace ui.story
{
	public class LogSubListItem : ui.common.DynamicPickerItem
	{
		/* ==========
		 * フィールド
		 */
		[SerializeField] private UILabel m_subtitle_lbl;
		[SerializeField] private UISprite m_battle_icon;
		[SerializeField] private UISprite m_panel_btn_icon;


		/* =======
		 * 継承元
		 */
		public override void notifyClick( bool is_center )
		{
			base.notifyClick( is_center );
			
			if( is_center ) {
				//효과음
				Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00,1f);

				//初期化
				TSingleton<StoryMgr>.Instance.MainStoryIndex = m_index;

				TSceneBaseBehaviourSingleton<StMainSl>.Instance.StoryPanelClick();
			}

			PanelSelect();
		}

		public override void notifySelect( bool is_center )
		{
			base.notifySelect( is_center );
			
			if( is_center ) {
				StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
				story_mgr.MainStoryIndex = m_index;

				TSceneBaseBehaviourSingleton<StMainSl>.Instance.StoryPanelClick();
			}

			PanelSelect();
		}

		protected override bool updateItem()
		{
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			int chapter_idx = story_mgr.MainSectionIndex;
			proto.StoryMainShowReceiveData story_main_data_info = story_mgr.MainShowData;

			// Returns false for indexes past the section's story count; chapter_idx must already
			// be a valid section index.
			if( m_index >= story_main_data_info.parts[0].sections[chapter_idx].stories.Length ) {
				return false;
			}

			proto.StoryMainInfo story_info = story_main_data_info.parts[0].sections[chapter_idx].stories[m_index];
			m_subtitle_lbl.text = story_info.title;

			SetBattleLavel(story_info);

			PanelSelect();

			return true;
		}


		private void PanelSelect()
		{
			// Same suffix swap as the other pickers: the last two characters become 00 when
			// unselected and 01 when selected.
			m_panel_btn_icon.spriteName = string.Format( "{0}{1:d2}", m_panel_btn_icon.spriteName.Substring(0,m_panel_btn_icon.spriteName.Length-2), isSelectItem() ? 1 : 0 );
		}

		private void SetBattleLavel( proto.StoryMainInfo story_main_info )
		{
			this.m_battle_icon.gameObject.SetActive(story_main_info.HasBattle());
		}

	}
}
