/*
 * Opens and closes the story log window, which lists StoryMgr.LogList through StoryLogList. It
 * holds at most one log voice at a time in m_log_voice.
 */
using UnityEngine;
using System;

namespace ui.story
{
	public class StoryLog : TMonoBehaviourSingleton<StoryLog>
	{
		/* ============
		 * SerializeField
		 */
		[SerializeField] protected StoryLogList m_log_list;

		private SoundData2D m_log_voice = null;


		/* =====
		 * public
		 */
		public void open()
		{
			gameObject.SetActive(true);
			
			stopLogVoice();
			
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			m_log_list.setItemCount( 0 );
			m_log_list.setItemCount( story_mgr.LogList.Count );
			// Positions the list on its last entry.
			m_log_list.setItemIndex( story_mgr.LogList.Count - 1, false );
		}

		public void close()
		{
			stopLogVoice();
			gameObject.SetActive( false );
		}

		public void playLogVoice( int voice_id )
		{
			// Any voice still held is released before the new one starts.
			stopLogVoice();
			m_log_voice = Sound.onShotVoice( voice_id, 1f );
		}

		public void stopLogVoice()
		{
			// Calling this with no voice held does nothing.
			if( m_log_voice != null ) {
				m_log_voice.release();
				m_log_voice = null;
			}
		}
	}
}
