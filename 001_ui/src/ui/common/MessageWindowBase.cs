/*
 * Queues speaker lines and types each one into a label a few characters per frame, inside an open
 * and close state machine driven by an Animation component. open() activates the object and loads
 * the head of the queue through _set, then plays the open animation. Update waits for that
 * animation to stop before calling _open_fin, and while IDLE it advances the text through _put.
 * Clicks arrive at onClick through the UIButtonMessage that _init adds. A click either reveals the
 * whole line or drops the head of the queue and loads the next one, closing when the queue runs
 * out if auto-close is on. _close_fin hides the object and clears the queue, text and voice.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.common
{
public class MessageWindowBase : INSMonoBehaviour
{
	//--------------------------------------------------------------------------
	// typedef
	//--------------------------------------------------------------------------
	public class MsgData
	{
		public string	name;
		public string	msg;
		public int		voice_id;

		public MsgData( string _name, string _msg, int _vid )
		{
			name		= _name;
			msg			= _msg;
			voice_id	= _vid;
		}
	};

	/// <summary>
	/// Seconds per revealed character. For example, a frame delta of 0.1 s reveals 2 characters in
	/// _put and carries about 0.0167 s into the next frame.
	/// </summary>
	const float MSG_SPEED = ( 1.0f/24.0f );

	//--------------------------------------------------------------------------
	// typedef
	//--------------------------------------------------------------------------
	protected enum STATE
	{
		/// <summary>
		/// NONE means closed and hidden, IDLE means open and typing, and the WAIT states last while
		/// the open or close animation plays.
		/// </summary>
		NONE,
		IDLE,
		WAIT_OPEN,
		WAIT_CLOSE,
	};

	//--------------------------------------------------------------------------
	// member variable.
	//--------------------------------------------------------------------------
	[SerializeField] protected GameObject	m_wnd_obj;
	[SerializeField] protected GameObject	m_next_icon_obj;
	[SerializeField] protected UILabel		m_name_lbl;
	[SerializeField] protected UILabel		m_msg_lbl;

	/// <summary>
	/// True only from _open_fin until _close_fin.
	/// </summary>
	protected bool								m_is_open;
	protected bool								m_is_autoclose = true;
	protected STATE								m_state;
	/// <summary>
	/// Queue of pending lines. Index 0 is the line on screen; only _next removes it, and _clear
	/// empties the queue.
	/// </summary>
	protected List<MsgData>						m_msg_list = new List<MsgData>();
	protected MsgData							m_msg;
	/// <summary>
	/// Number of characters of m_msg.msg currently shown.
	/// </summary>
	protected int								m_msg_idx;
	protected SoundData2D						m_msg_voice;
	/// <summary>
	/// Elapsed time not yet turned into revealed characters.
	/// </summary>
	protected float								m_msg_time;


	public bool isOpen	{ get { return( m_is_open==true ); } }
	/// <summary>
	/// During WAIT_OPEN m_is_open is still false but the object is active, so this stays false
	/// until _close_fin has hidden the object.
	/// </summary>
	public bool isClose	{ get { return( m_is_open==false && gameObject.activeSelf == false ); } }
	public bool isAutoClose{ get { return( m_is_autoclose == true ); } set { m_is_autoclose = value; } }
	public bool isStateIdle	{ get { return( m_state == STATE.IDLE ); } }
	//--------------------------------------------------------------------------
	// method.
	//--------------------------------------------------------------------------
	/// <summary>
	//	Unityメッセージハ[ドキ
	/// </summary>
	protected void Awake()
	{
		// _init hides the GameObject, so the window starts closed.
		_init();
	}
	/// <summary>
	//	Unityメッセージハ[ドキ
	/// </summary>
	protected void Update()
	{
		switch( m_state )
		{
			case STATE.IDLE:
				_updateIdle();
				break;
			case STATE.WAIT_OPEN:
				// [U面ーf
				if( GetComponent<Animation>() != null && GetComponent<Animation>().isPlaying == false )
				{
					_open_fin();
				}
				break;
			case STATE.WAIT_CLOSE:
				if( GetComponent<Animation>() != null && GetComponent<Animation>().isPlaying == false )
				{
					_close_fin();
				}
				break;
		}
	}
	/// <summary>
	//	Unityメッセージハ[ドキ
	/// </summary>
	protected override void OnDestroy()
	{
		_clear();
		base.OnDestroy();
	}

	/// <summary>
	/// 开启窗口
	/// </summary>
	public void open()
	{
		// ]まってると@ならreturn.
		if( m_state == STATE.WAIT_OPEN )		return;
		// PようなーfてるときLわr.
		if( m_state == STATE.WAIT_CLOSE )
		{
			// Opening during a close stops the close animation and finishes it at once. That also
			// clears any queued lines, so the open below starts from a closed, empty state.
			if( GetComponent<Animation>() != null )
			{
				GetComponent<Animation>().Stop();
			}
			_close_fin();
		}

		// openしてるならreturn.
		if( isOpen ){	return;	}


		// r点でwindowのparts[ルkぁ@し更tんでいく．
		// delay要素はpartsが担うのでActive更tにdelay要素は

		// 始める.
		m_state = STATE.WAIT_OPEN;

		// The object is activated before _set so the first queued line is loaded into the labels
		// as the open animation starts.
		gameObject.SetActive( true );
		_set();

		// 再生.
		openAnimation();

	}
	/// <summary>
	/// P镠奔演
	/// </summary>
	public void close()
	{
		// ]まってると@ならreturn.
		if( m_state == STATE.WAIT_CLOSE )	return;
		// open中なら
		if( m_state == STATE.WAIT_OPEN )
		{
			// Closing during an open stops the animation and marks the window open, so the isOpen
			// check below does not return early.
			if( GetComponent<Animation>() != null )
			{
				GetComponent<Animation>().Stop();
			}
			// 入共啶皮螗氕丐胜い趣辘长韦螭埂
			_open_fin();
		}

		// closeしてるならreturn.
		if( isOpen == false )	return;

		// 始める.
		m_state = STATE.WAIT_CLOSE;
		// closeAnimation either plays the clip for Update to finish, or calls _close_fin directly
		// when no clip name is given.
		closeAnimation();
	}

	/// <summary>
	/// すぐにclose.
	/// </summary>
	public void immediateClose()
	{
		// Hides and clears the window in any state, with no animation.
		_close_fin();
	}


	/// <summary>
	/// セ`ツ
	/// </summary>
	public void setName( string _name )
	{
		if( m_name_lbl == null )	return;

		m_name_lbl.text	= _name;
	}
	/// <summary>
	/// セ`ツ
	/// </summary>
	public void setMsg( string _msg )
	{
		// Voice id 0 plays nothing, because _set only starts a voice when the id is above 0. A
		// null name leaves the name label as it is.
		setMsg( _msg, 0, null );
	}
	/// <summary>
	/// セ`ツ
	/// </summary>
	public void setMsg( string _msg, int _vid, string _name )
	{
		// The emptiness check runs before Add, so a line is shown at once only when the queue was
		// empty and the window is not closed. Otherwise it waits until _next or open() reaches it.
		bool is_empty = isMsgEmpty();	// 呼び出しd

		m_msg_list.Add( new MsgData( _name, _msg, _vid ) );

		//	Cbr点でb空だったにまだ空のままならセツ`り
		if( isClose == false && is_empty ==true )
		{
			_set();
		}
	}

	/// <summary>
	/// 配置完了したぁMessageWindowを入力可能な状B\にします
	/// </summary>
	/// <param name="_enable">入力状态</param>
	public void setEnableUIEvent( bool _enable )
	{
		// Toggles the collider on m_wnd_obj, which is where the UIButtonMessage from _init listens
		// for clicks.
		Collider col = m_wnd_obj.GetComponent<Collider>();
		if( col == null ){ return; }
		col.enabled = _enable;
	}

	/// <summary>
	/// メッセ`Jから取りいだしてない吐Yがあるか?
	/// </summary>
	public bool isMsgEmpty()
	{
		return( m_msg_list.Count <= 0 );
	}
	/// <summary>
	/// 表示o`了か?
	/// </summary>
	public bool isMsgDispEnd()
	{
		if( m_msg == null )		return true;
		// True once every character is shown. No current line also counts as done.
		return( m_msg_idx >= m_msg.msg.Length );
	}
	/// <summary>
	/// 音声l洹互氟筏??
	/// </summary>
	public bool isMsgVoiceEnd()
	{
		if( m_msg_voice == null )		return( true );
		return( m_msg_voice.isEnd() );
	}
	/// <summary>
	/// ]まる面を抇
	/// </summary>
	public virtual bool isWait()
	{
		// With auto-close, the caller waits until the window is fully hidden. Without it, the
		// caller waits until the queue is empty.
		if( isAutoClose == true )
		{
			return( isClose == false );	//	ーfKすgか否か
		}
		return( isMsgEmpty() == false );
	}

	protected virtual void openAnimation()
	{
		if( GetComponent<Animation>() != null )
		{
			GetComponent<Animation>().Stop();
		}
		// An empty clip name finishes opening immediately; otherwise Update finishes it when the
		// clip stops.
		if (!System.String.IsNullOrEmpty(getOpenAnimName()))
		{
			if( GetComponent<Animation>() != null )
			{
				GetComponent<Animation>().Play( getOpenAnimName() );
			}
		}
		else
		{
			_open_fin();
		}
	}
	protected virtual void closeAnimation()
	{
		if( GetComponent<Animation>() != null )
		{
			GetComponent<Animation>().Stop();
		}
		if (!System.String.IsNullOrEmpty(getCloseAnimName()))
		{
			if( GetComponent<Animation>() != null )
			{
				GetComponent<Animation>().Play( getCloseAnimName() );
			}
		}
		else
		{
			_close_fin();
		}
	}


	////////////////
	// event function
	////////////////
	/// <summary>
	/// TouchしたらCall
	/// </summary>
	public virtual void onClick()
	{
		// The first click completes the line being typed, and the next click advances.
		if( isMsgDispEnd() == false )	_skip();	//	スキップ
		else							_next();	//	次へ
	}

	/// <summary>
	/// ウィンドA[プン浃幛い摔Bata先脓畏证椴栅楗筏搿
	/// </summary>
	protected virtual string getOpenAnimName()
	{
		return( string.Empty );
	}
	/// <summary>
	/// ウィンドwQアニメ螗ufa先脓畏证椴栅楗筏搿
	/// </summary>
	protected virtual string getCloseAnimName()
	{
		return( string.Empty );
	}
	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void _init()
	{
		m_is_open		= false;
		m_is_autoclose	= true;
		m_state			= STATE.NONE;

		_clear();

		// Starts hidden; open() activates it.
		gameObject.SetActive( false );

		//	入力イベントg
		if( m_wnd_obj != null )
		{
			// Sends clicks on m_wnd_obj to this object's onClick by method name.
			UIButtonMessage um	= m_wnd_obj.AddComponent<UIButtonMessage>();
			um.target			= gameObject;
			um.trigger			= UIButtonMessage.Trigger.OnClick;
			um.functionName		= "onClick";
		}
	}
	/// <summary>
	/// クリア
	/// </summary>
	protected virtual void _clear()
	{
		if( m_name_lbl != null )
		{
			m_name_lbl.text = string.Empty;
		}

		m_msg_list.Clear();
		m_msg_idx	= 0;
		m_msg		= null;
		m_msg_lbl.text	= string.Empty;

		// A voice still playing is released before the reference is dropped.
		if( isMsgVoiceEnd() == false )		m_msg_voice.release();
		m_msg_voice	= null;
	}
	/// <summary>
	/// Idle稚悉subclassでOverride更tĉ工更
	/// </summary>
	protected virtual void _updateIdle()
	{
		// Overrides should keep calling _put, because it is what advances the text each frame.
		_put();
	}
	protected virtual void _open_fin()
	{
		m_is_open	= true;
		m_state		= STATE.IDLE;
	}
	/// <summary>
	/// closeórこん椤これがドでん.
	/// </summary>
	protected virtual void _close_fin()
	{
		// Hides the object first, then resets open state and clears the queue, labels and voice.
		gameObject.SetActive( false );

		m_is_open	= false;
		m_state		= STATE.NONE;

		_clear();
	}
	/// <summary>
	/// 次のメッセ`Jをセ`ツする
	/// </summary>
	protected virtual void _set()
	{
		// Peeks at the head of the queue without removing it; _next does the removal.
		m_msg	= (isMsgEmpty()==false) ? m_msg_list[0] : null;
		// A null name keeps whatever speaker name is already shown.
		if( m_msg != null && m_msg.name != null )
		{
			setName( m_msg.name );
		}
		m_msg_idx	= 0;
		m_msg_time	= 0;

		// テキストのクリア
		if( m_msg_lbl != null )
			m_msg_lbl.text = string.Empty;
		// The next icon starts visible only when there is nothing to type, that is, no line or an
		// empty string.
		if( m_next_icon_obj != null )		m_next_icon_obj.SetActive( (isMsgDispEnd()==true) );

		// Stops the previous line's voice before the new line's voice starts.
		if( isMsgVoiceEnd() == false )		m_msg_voice.release();
		m_msg_voice	= null;
		if( m_msg != null && m_msg.voice_id > 0 )
		{
			m_msg_voice = Sound.onShotVoice( m_msg.voice_id );
		}
	}

	/// <summary>
	/// メッセ`Jを1文字表示させていく
	/// </summary>
	protected void _put()
	{
		if( isMsgDispEnd() == true )		return;

		int add_idx = 0;
		m_msg_time += Time.deltaTime;
		// Turns the accumulated time into whole characters and keeps the remainder for the next
		// frame.
		while( m_msg_time > MSG_SPEED )
		{
			m_msg_time -= MSG_SPEED;
			m_msg_idx++;
			add_idx++;
		}
		if( isMsgDispEnd() == false )
		{
			int idx = m_msg_idx;
			bool is_found = false;
			// Looks back over the characters revealed this frame, plus the current one, for '['.
			// If one is found, m_msg_idx jumps past the matching ']' so the bracketed tag appears
			// whole. For "ab[ff0000]c" with m_msg_idx 3 and add_idx 2, '[' is found at index 2,
			// ']' at index 9, and m_msg_idx becomes 10, showing "ab[ff0000]".
			for( int i=0; i<(add_idx+1); i++ )
			{
				if( m_msg.msg[(idx-i)] == '[' )
				{
					is_found	= true;
					idx -= i;
					break;
				}
			}
			if( is_found == true )
			{
				idx++;
				for( ; idx<m_msg.msg.Length; idx++ )
				{
					if( m_msg.msg[idx] == ']' )
					{
						idx++;
						m_msg_idx	= idx;
						break;
					}
				}
			}
		}

		if( isMsgDispEnd() == false )
		{
			m_msg_lbl.text = m_msg.msg.Substring(0,m_msg_idx);
		}
		else
		{
			// The time loop can overshoot the string length, so the index is clamped before the
			// full text and the next icon are shown.
			m_msg_idx = m_msg.msg.Length;
			m_msg_lbl.text = m_msg.msg;

			// 次へ矢印をonにする.
			if( m_next_icon_obj != null && m_next_icon_obj.activeSelf == false )
			{
				m_next_icon_obj.SetActive( true );
			}
		}
	}

	/// <summary>
	/// スキップ
	/// </summary>
	protected void _skip()
	{
		if( isMsgDispEnd() == true )		return;

		// スキップ.
		m_msg_idx = m_msg.msg.Length;
		m_msg_lbl.text = m_msg.msg;

		// 次へ矢印をonにする.
		if( m_next_icon_obj != null && m_next_icon_obj.activeSelf == false )
		{
			m_next_icon_obj.SetActive( true );
		}
	}

	/// <summary>
	/// 次のメッセ`Jへ
	/// </summary>
	protected void _next()
	{
		if( isMsgEmpty() == true )		return;

		//	次のメッセ`Jへ
		m_msg_list.RemoveAt(0);

		//	仍婴趣└幛幛瑜氓
		if( isMsgEmpty() == false )
		{
			_set();
		}
		//	ないから~じる世タスクかゑ铯瑜k行する
		else if( m_is_autoclose == true )
		{
			// With auto-close off, the last line stays on screen after the queue empties.
			close();
		}
	}
};

}
