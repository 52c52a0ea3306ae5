/*
 * Specializes the base message window for story conversation. The type set for each message
 * decides whether the auto and log buttons appear. _updateIdle runs on idle frames and advances
 * text by skip, auto or manual rules; in HIST mode it instead waits for the story log to close and
 * resumes any paused voice. Each message shown through _set is appended once to StoryMgr.LogList
 * for that log. _init subscribes to the skip button's state event and OnDestroy removes the
 * handler. Skip turning on turns auto off, and turning auto on stops skipping.
 */
using UnityEngine;
using ui.common;
using ui.cmn;

namespace ui.story
{
	//=========================================================
	///
	/// メッセージウィンドウ.
	///
	//=========================================================
	public class StoryMessageWindow:MessageWindowBase
	{
		///=============================================================================
		/**
		*	@brief	タイプ.
		*/
		///=============================================================================
		public enum TYPE
		{
			STORY,				///< ストーリー.
			MINISTORY,			///< ミニストーリー.
			MINISTORY_BATTLE,	///< ミニストーリー戦闘中.
		}

		///=============================================================================
		/**
		*	@brief	モード.
		*/
		///=============================================================================
		protected enum MODE
		{
			NORMAL,				///< 通常.
			HIST,				///< ログ表示中.
		}

		private const float AUTO_WAIT_TIME = 2.0f;	// 自動送りの待ち時間.

		[SerializeField]
		protected GameObject	m_auto_btn = null;			// オートボタン.
		[SerializeField]
		protected UISprite		m_auto_btn_img = null;		//!< オートボタンイメージ.
		[SerializeField]
		protected GameObject	m_log_btn = null;			//!< ログボタン.

		protected TYPE			m_type;						//!< タイプ.
		protected MODE			m_mode;						//!< モード.

		protected bool			m_is_auto = false;			//!< 自動送り.
		protected float			m_auto_wait_timer = 0;		// 自動送りの待ち時間.

	/**
	 * 削除
	 */
	protected override void OnDestroy(){
		// 親の削除.
		base.OnDestroy();
		// Removes the handler added in _init, so the singleton skip button keeps no reference to
		// this window once it is destroyed.
		if(TMonoBehaviourSingleton<StorySkipBtn>.instance!=null){
			TMonoBehaviourSingleton<StorySkipBtn>.instance.on_skip_state_change -= onSkipButtonChange;
		}

	}
	//----------------------------------------------------------------------------
	/*!
		@brief	再生タイプ.
	*/
	//----------------------------------------------------------------------------
	public void setType(TYPE a_type)
	{
		m_type = a_type;
		_applyType();
	}
	//----------------------------------------------------------------------------
	/*!
		@brief	会話設定.
	*/
	//----------------------------------------------------------------------------
	public void setTalkData(StoryMgr.TalkCsvData a_csv)
	{
		if (a_csv == null)
		{
			return;
		}

		// Story talk always switches to the STORY type, which shows the auto and log buttons.
		setType(StoryMessageWindow.TYPE.STORY);
		setMsg(a_csv.msg, a_csv.voice_id, a_csv.name);
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	会話設定.
	*/
	//----------------------------------------------------------------------------
	public void setTalkData(NPCEventMgr.TalkCsvData a_csv)
	{
		if (a_csv == null)
		{
			return;
		}

		// Only the two mini-story event types are shown; any other type leaves the window
		// unchanged.
		switch (a_csv.type)
		{
			case NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE:
			case NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST:
				setType((a_csv.type== NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE)?StoryMessageWindow.TYPE.MINISTORY_BATTLE: StoryMessageWindow.TYPE.MINISTORY);
				// param_list positions depend on sub_type: 0 takes the message, voice id and name
				// from positions 6, 7 and 5, and 1 takes them from 1, 2 and 0. They are passed to
				// setMsg in message, voice, name order, and any other sub_type only sets the type.
				switch (a_csv.sub_type)
				{
					case 0:
						setMsg((string)a_csv.param_list[6], (int)a_csv.param_list[7], (string)a_csv.param_list[5]);
						break;
					case 1:
						setMsg((string)a_csv.param_list[1], (int)a_csv.param_list[2], (string)a_csv.param_list[0]);
						break;
				}

				break;
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	自動再生設定.
	*/
	//----------------------------------------------------------------------------
	public void setAuto(bool a_enable)
	{
		m_is_auto = a_enable;
		// The sprite name's last two characters become 01 when auto is on and 00 when it is off,
		// so the name must end in a two-digit suffix.
		m_auto_btn_img.spriteName = string.Format("{0:s}{1:d2}", m_auto_btn_img.spriteName.Substring(0,m_auto_btn_img.spriteName.Length-2), (a_enable)?1:0);
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	ストーリーログ開く.
	*/
	//----------------------------------------------------------------------------
	private void onLogOpen()
	{
		// The log opens only for the STORY type and only while the window is idle. A playing voice
		// is paused, and HIST mode lets _updateIdle watch for the log to close.
		if (m_type != StoryMessageWindow.TYPE.STORY)
		{
			return;
		}

		// 操作できない状態ならばスルー.
		if (isStateIdle == false)
		{
			return;
		}

		if (TMonoBehaviourSingleton<StoryLog>.instance != null)
		{
			TMonoBehaviourSingleton<StoryLog>.instance.open();
			if( isMsgVoiceEnd() == false)
			{
				m_msg_voice.player.Pause();
			}
			m_mode = StoryMessageWindow.MODE.HIST;
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	オート送り.
	*/
	//----------------------------------------------------------------------------
	private void onAuto()
	{
		if (m_type != StoryMessageWindow.TYPE.STORY)
		{
			return;
		}

		// 操作できない状態ならばスルー.
		if (isStateIdle == false)
		{
			return;
		}

		// Turning auto on also turns skip off; setSkip does not raise on_skip_state_change, so
		// onSkipButtonChange is not called back here.
		setAuto(!m_is_auto);

		// オートを有効にした場合は、早送りを無効にする.
		if (m_is_auto && TMonoBehaviourSingleton<StorySkipBtn>.instance != null)
		{
			TMonoBehaviourSingleton<StorySkipBtn>.instance.setSkip(!m_is_auto);
		}
	}


	//----------------------------------------------------------------------------
	/*!
		@brief	ボタン押下通知.
	*/
	//----------------------------------------------------------------------------
	private void onSkipButtonChange(bool a_is_skip)
	{
		if (m_type != StoryMessageWindow.TYPE.STORY)
		{
			return;
		}

		// The skip button raises this event only when skip turns on, so here auto is switched off.
		m_is_auto = (a_is_skip==false);

		m_auto_btn_img.spriteName = string.Format("{0:s}{1:d2}", m_auto_btn_img.spriteName.Substring(0, m_auto_btn_img.spriteName.Length-2), (m_is_auto) ? 1 : 0);
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	開くアニメーション名取得.
	*/
	//----------------------------------------------------------------------------
	protected override string getOpenAnimName()
	{
		return ("Cmn_Fade_In_00");
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	閉じるアニメーション名取得.
	*/
	//----------------------------------------------------------------------------
	protected override string getCloseAnimName()
	{
		return ("Cmn_Fade_Out_00");
	}


	//----------------------------------------------------------------------------
	/*!
		@brief	初期化.
	*/
	//----------------------------------------------------------------------------
	protected override void _init()
	{
		base._init();

		m_is_autoclose = false;
		m_mode = StoryMessageWindow.MODE.NORMAL;

		// Auto starts off, and the sprite suffix is reset to 00.
		setAuto(false);

		if(TMonoBehaviourSingleton<StorySkipBtn>.instance != null)
		{
			TMonoBehaviourSingleton<StorySkipBtn>.instance.on_skip_state_change += onSkipButtonChange;
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief	待機状態時更新.
	*/
	//----------------------------------------------------------------------------
	protected override void _updateIdle()
	{
		switch(m_mode)
		{
			case StoryMessageWindow.MODE.NORMAL:
				// Skip takes precedence over auto: an unfinished message is completed at once, and
				// a finished one advances.
				if( TMonoBehaviourSingleton<StorySkipBtn>.instance != null && TMonoBehaviourSingleton<StorySkipBtn>.instance.isSkip)
				{
					if(isMsgDispEnd() == false)
					{
						_skip();
					}
					else
					{
						_next();
					}
				}else
				{
					if(m_is_auto)
					{
						if (isMsgDispEnd() == false)
						{
							_put();
						}
						else if (isMsgVoiceEnd() == true)
						{
							m_auto_wait_timer += Time.deltaTime;

							if (m_auto_wait_timer >= AUTO_WAIT_TIME)
							{
								_next();
								m_auto_wait_timer = 0.0f;
							}
						}
					}else
					{
						_put ();
					}
				}
				break;
			case StoryMessageWindow.MODE.HIST:
				// Leaves HIST once the log is gone or inactive. The voice is resumed only if it is
				// unfinished and paused.
				if(TMonoBehaviourSingleton<StoryLog>.instance == null || TMonoBehaviourSingleton<StoryLog>.instance.gameObject.activeSelf == false )
				{
					if( isMsgVoiceEnd() == false && m_msg_voice.player.IsPaused())
					{
						m_msg_voice.player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
					}
					m_mode = StoryMessageWindow.MODE.NORMAL;
				}
				break;

		}

	}

	//----------------------------------------------------------------------------
	/*!
		@brief	セット.
	*/
	//----------------------------------------------------------------------------
	protected override void _set()
	{
		base._set();

		// ストーリーログのためにメッセージを保存.
		if (m_msg != null && TSingleton<StoryMgr>.instance != null)
		{
			StoryMgr storyMgr = TSingleton<StoryMgr>.instance;
			if (storyMgr.LogList.Count > 0)
			{
				// Compared by reference with the last entry, so _set running again for the same
				// message object adds nothing; an empty list always takes the message.
				if (!object.ReferenceEquals(m_msg, storyMgr.LogList[storyMgr.LogList.Count - 1]))
				{
					storyMgr.LogList.Add(m_msg);
				}
			}else
			{
				storyMgr.LogList.Add(m_msg);
			}

		}

	}

	//----------------------------------------------------------------------------
	/*!
		@brief	タイプ適用.
	*/
	//----------------------------------------------------------------------------
	protected void _applyType()
	{
		switch (m_type)
		{
			case StoryMessageWindow.TYPE.STORY:
				m_auto_btn.SetActive(true);
				m_log_btn.SetActive(true);
				break;
			case StoryMessageWindow.TYPE.MINISTORY:
			case StoryMessageWindow.TYPE.MINISTORY_BATTLE:
				m_auto_btn.SetActive(false);
				m_log_btn.SetActive(false);
				// Mini-story types have no log, so HIST mode is cleared, and auto is on only for
				// MINISTORY_BATTLE.
				m_mode = StoryMessageWindow.MODE.NORMAL;
				setAuto((m_type == StoryMessageWindow.TYPE.MINISTORY_BATTLE));

				break;
		}
	}

	}

}
