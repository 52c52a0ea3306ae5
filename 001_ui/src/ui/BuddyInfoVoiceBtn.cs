/*
 * Plays or stops the creature's voice when clicked. The choice follows a mode that starts as PLAY.
 * Clicking does not change the mode; only setMode changes it.
 */
namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoVoiceBtn : TMonoBehaviourSingleton<BuddyInfoVoiceBtn>
		{
			public enum MODE
			{
				PLAY,
				STOP,
			}

			private MODE m_mode;

			protected override void Awake()
			{
				base.Awake();

				setMode(MODE.PLAY);
			}

			public void setMode(MODE mode)
			{
				m_mode = mode;
			}

			public void onClick()
			{
				switch (m_mode)
				{
					case MODE.PLAY:
						TSceneBaseBehaviourSingleton<BuddyInfoScene>.inst.onClickPlayVoice();
						break;
					case MODE.STOP:
						TSceneBaseBehaviourSingleton<BuddyInfoScene>.inst.onClickStopVoice();
						break;
				}
			}
		}
	}
}
