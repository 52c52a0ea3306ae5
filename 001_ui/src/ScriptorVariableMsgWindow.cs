/*
 * Wraps a message window GameObject as a script variable and runs the script commands that create,
 * open, close and fill it. setGameObject caches the window's MessageWindowBase component, and
 * isValid requires that cached component. So every command apart from the two creation commands
 * returns false while the bound object lacks one. The creation commands bind the new object inside
 * the create2DObject callback, mark it independent and deactivate it, so a script opens it
 * afterwards. Talk commands pop a numeric id, look it up in the story, NPC or tutorial tables and
 * hand the row to a window component. Any other id or command falls through to
 * ScriptorVariableWindow.
 */
using UnityEngine;

// メッセージウィンドウスクリプター
public class ScriptorVariableMsgWindow : ScriptorVariableWindow
{
	/// <summary>
	/// MessageWindowBase found on the bound object, or null when the object has none.
	/// </summary>
	private ui.common.MessageWindowBase m_msg_window ;

	public ScriptorVariableMsgWindow() : base( null ) { }

	public override void				setGameObject( GameObject src )
	{
		base.setGameObject( src ) ;

		// The component lookup needs a bound object, so it is skipped when the base binding is not
		// valid.
		if( !base.isValid() ){ return ; }
		m_msg_window = ( m_val.GetComponent< ui.common.MessageWindowBase >() != null )? m_val.GetComponent< ui.common.MessageWindowBase >() : null ;
	}

	public override bool					isValid()						{ return base.isValid() && m_msg_window != null && true ; }

	public override ScriptorVariableBase	getValue( string id )
	{
		// Gives scripts the wait state as an int, 1 or 0, and returns null instead when no message
		// window is bound.
		if     ( id.CompareTo( "is_wait"        ) == CMP_EQ ){ return !isValid()? null : ( ScriptorVariableBase )( new ScriptorVariableInt( isWait()? 1 : 0 ) ) ; }

		return base.getValue( id ) ;
	}

	public override bool					execCommand( ScriptorBase src, string cmd )
	{
		if     ( cmd.CompareTo( "CreateStory"        ) == CMP_EQ )  
		{
			// Builds the story window under anchor B. The callback always signals creation through
			// onCreateObject, even when no object was produced.
			create2DObject
			(
				"Story_Msg",
				Global.getAnchor( Global.ANCHOR.B ).transform,
				( GameObject go ) =>
				{
					onCreateObject() ;
					if( go == null ){ return ; }
					setGameObject( go ) ;
					// The created window is owned by this variable and starts inactive, so a later
					// Open or Show is needed before it appears.
					m_independence = true ;
					go.SetActive( false ) ;
				}
			) ;
			return true ;
		}
		else if( cmd.CompareTo( "CreateNPC"        ) == CMP_EQ )  
		{
			// Same flow as CreateStory, but builds the navigator window under anchor C.
			create2DObject
			(
				"Cmn_NaviWindow", 
				Global.getAnchor( Global.ANCHOR.C ).transform,
				( GameObject go ) =>
				{
					onCreateObject() ;
					if( go == null ){ return ; }
					setGameObject( go ) ;
					m_independence = true ;
					go.SetActive( false ) ;
				}
			) ;
			return true ;
		}
		else if( cmd.CompareTo( "Open"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			m_msg_window.open() ;
			return true ;
		}
		else if( cmd.CompareTo( "Close"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			m_msg_window.close() ;
			return true ;
		}
		else if( cmd.CompareTo( "SetStoryTalk"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			// The story-talk commands need a StoryMessageWindow on the same object as the message
			// window, and they fail otherwise.
			ui.story.StoryMessageWindow smw = m_msg_window.GetComponent< ui.story.StoryMessageWindow >() ;
			if( smw == null ){ return false ; }
			ScriptorVariableNumber scr_talk_id = src.popScriptValue<ScriptorVariableNumber>() ;
			if( scr_talk_id == null ){ return false ; }
			// The popped id is read as a long for the story table. The NPC and tutorial commands
			// below read their ids as ints.
			StoryMgr.TalkCsvData data = StoryMgr.instance.getTalkCsvData( scr_talk_id.getLong() ) ;
			if( data == null ){ return false ; }
			smw.setTalkData( data ) ;
			return true ;
		}
		else if( cmd.CompareTo( "SetNPCTalk"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ui.cmn.CmnWindowNavi navi_window = m_msg_window.GetComponent< ui.cmn.CmnWindowNavi >() ;
			if( navi_window == null ){ return false ; }

			ScriptorVariableNumber scr_talk_id = src.popScriptValue<ScriptorVariableNumber>() ;
			if( scr_talk_id == null ){ return false ; }

			NPCEventMgr.TalkCsvData data = NPCEventMgr.instance.getTalkCsvData( scr_talk_id.getInt() ) ;
			if( data == null ){ return false ; }

			navi_window.setTalkData( data ) ;
			return true ;
		}
		else if( cmd.CompareTo( "SetTutorialTalk"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ui.cmn.CmnWindowNavi navi_window = m_msg_window.GetComponent< ui.cmn.CmnWindowNavi >() ;
			if( navi_window == null ){ return false ; }

			ScriptorVariableNumber scr_talk_id = src.popScriptValue<ScriptorVariableNumber>() ;
			if( scr_talk_id == null ){ return false ; }

			// The tutorial text is keyed by both the tutorial currently running in TutorialMgr and
			// the popped id, so the same id can give different text in different tutorials.
			tutorial.TutorialTextCsvData data = tutorial.TutorialTextContainer.Instance.getTutorialTextCsvData( tutorial.TutorialMgr.instance.current, scr_talk_id.getInt() ) ;
			if( data == null ){ return false ; }

			navi_window.setTalkData( data.textData ) ;
			return true ;
		}
		else if( cmd.CompareTo( "SetMiniStoryTalk"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ui.story.StoryMessageWindow smw = m_msg_window.GetComponent< ui.story.StoryMessageWindow >() ;
			if( smw == null ){ return false ; }
			ScriptorVariableNumber scr_talk_id = src.popScriptValue<ScriptorVariableNumber>() ;
			// Arguments are popped in the order talk id, left image, right image, and all three
			// must be present.
			ScriptorVariableCharacterImage sci_l = src.popScriptValue<ScriptorVariableCharacterImage>() ;
			ScriptorVariableCharacterImage sci_r = src.popScriptValue<ScriptorVariableCharacterImage>() ;
			if( scr_talk_id == null || sci_l == null || sci_r == null ){ return false ; }
			NPCEventMgr.TalkCsvData data = NPCEventMgr.instance.getTalkCsvData( scr_talk_id.getLong() ) ;
			if( data == null ){ return false ; }
			ui.story.CharacterImage ci ;
			// If the talk row's second parameter equals 10, the right image is used and shown
			// while the left one is hidden. Any other value uses and shows the left image instead.
			if( ( int )data.param_list[ 1 ] == 10 )
			{
				ci = sci_r.Image ;
				sci_r.getGameObject().SetActive( true ) ;
				sci_l.getGameObject().SetActive( false ) ;
			}
			else
			{
				ci = sci_l.Image ;
				sci_r.getGameObject().SetActive( false ) ;
				sci_l.getGameObject().SetActive( true ) ;
			}
			// The first five row parameters go to setChr as ints, so the talk row must hold at
			// least five parameters.
			ci.setChr( ( int )data.param_list[ 0 ], ( int )data.param_list[ 1 ], ( int )data.param_list[ 2 ], ( int )data.param_list[ 3 ], ( int )data.param_list[ 4 ] ) ;
			smw.setTalkData( data ) ;
			return true ;
		}
		else if( cmd.CompareTo( "SetMiniStoryUniqTalk"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ui.story.StoryMessageWindow smw = m_msg_window.GetComponent< ui.story.StoryMessageWindow >() ;
			if( smw == null ){ return false ; }
			ScriptorVariableNumber scr_talk_id = src.popScriptValue<ScriptorVariableNumber>() ;
			if( scr_talk_id == null ){ return false ; }
			NPCEventMgr.TalkCsvData data = NPCEventMgr.instance.getTalkCsvData( scr_talk_id.getLong() ) ;
			if( data == null ){ return false ; }
			smw.setTalkData( data ) ;
			return true ;
		}

		else if( cmd.CompareTo( "EnableUIEvent"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ScriptorVariableNumber enable = src.popScriptValue<ScriptorVariableNumber>() ;
			if( enable == null ){ return false ; }
			// Any nonzero argument enables UI events and 0 disables them. For example, 2 enables
			// them and 0 disables them.
			m_msg_window.setEnableUIEvent( !( enable.getInt() == 0 ) && true ) ;
			return true ;
		}

		return base.execCommand( src, cmd ) ;
	}

	/// <summary>
	/// Reports no wait when nothing valid is bound, so scripts waiting on this variable move on at
	/// once.
	/// </summary>
	public override bool					isWait()	{ return isValid() ? m_msg_window.isWait() : false ; }
}
