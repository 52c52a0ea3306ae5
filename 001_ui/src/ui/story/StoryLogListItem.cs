/*
 * Shows one StoryMgr.LogList message with its speaker name and text, plus a voice button that
 * replays the line through StoryLog.
 */
using UnityEngine;
using System;
using ui.common;

namespace ui.story
{
	public class StoryLogListItem : ui.common.DynamicListItem
	{
		/* ============
		 * SerializeField
		 */
		[SerializeField] protected UILabel m_title_lbl;
		[SerializeField] protected UILabel m_body_lbl;
		[SerializeField] protected GameObject m_voice_btn;


		protected override bool updateItem()
		{
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			// Indexes past the log count return false without touching the labels.
			if( m_index >= story_mgr.LogList.Count ) {
				return false;
			}

			MessageWindowBase.MsgData msgData = story_mgr.LogList[m_index];

			m_title_lbl.text = msgData.name;
			m_body_lbl.text  = msgData.msg;

			// The voice button shows only for a nonzero voice_id that Sound reports as playable.
			if( msgData.voice_id != 0 && Sound.isPlayableSound( msgData.voice_id ) ) {
				m_voice_btn.SetActive(true);
			}
			else {
				m_voice_btn.SetActive(false);
			}

			return true;
		}


		/*===============
		 * ON_CLICKS	*
		 * ==============*/
		public void onPlayVoice()
		{
			// Returns without playing when no StoryLog instance exists or m_index is past the log
			// count.
			StoryLog sl = TMonoBehaviourSingleton<StoryLog>.Instance;
			if( sl == null ) {
				return;
			}

			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			if( m_index >= story_mgr.LogList.Count ) {
				return;
			}

			MessageWindowBase.MsgData msgData = story_mgr.LogList[m_index];
			sl.playLogVoice( msgData.voice_id );
		}
	}
}
