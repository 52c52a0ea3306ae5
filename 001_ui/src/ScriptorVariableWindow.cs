/*
 * Binds a window GameObject to a script variable and runs the window commands. Creation commands
 * build a prefab under a screen anchor, either from a path given by the script or from a fixed
 * name. In the callback they bind the new object, mark it independent and deactivate it, so Show
 * is needed later. SetTitle and SetText first look for labels on a ScriptorWindowBase, then fall
 * back to MessageWindowBase. Unmatched commands go to ScriptorVariableGameObject.
 */
using UnityEngine;

// ウィンドウスクリプター
public class ScriptorVariableWindow : ScriptorVariableGameObject
{
	public int		m_result = 0 ;

	/// <summary>
	/// The object is bound first and independence is set after it. This keeps the caller's flag in
	/// place in case setGameObject changes it.
	/// </summary>
	public ScriptorVariableWindow( GameObject go = null, bool independence = false ) : base( null ) { setGameObject( go ) ; m_independence = independence ; }

	public override TYPE				getType(){ return TYPE.WINDOW ; }

	public override bool				execCommand( ScriptorBase src, string cmd )
	{
		if     ( cmd.CompareTo( "Create"        ) == CMP_EQ )
		{
			// The prefab path comes from the script and must be a string variable.
			ScriptorVariableString src_path = src.popScriptValue<ScriptorVariableString>() ;
			if( src_path == null ){ return false ; }

			// Generic Create places the window under anchor B, while the fixed-name variants below
			// use anchor C.
			create2DObject
			(
				src_path.getString(),
				Global.getAnchor( Global.ANCHOR.B ).transform,
				( GameObject go ) =>
				{
					// onCreateObject runs before the null check, so the creation signal fires even
					// when no object was produced.
					onCreateObject() ;
					if( go == null ){ return ; }
					setGameObject( go ) ;
					m_independence = true ;
					go.SetActive( false ) ;
				}
			) ;

			return true ;
		}
		else if( cmd.CompareTo( "CreateBonus"        ) == CMP_EQ )
		{
			create2DObject
			(
				"Cmn_WindowBonus",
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
		else if( cmd.CompareTo( "CreateInput"        ) == CMP_EQ )
		{
			create2DObject
			(
				"Cmn_WindowInput",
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
		else if( cmd.CompareTo( "CreateBelt"        ) == CMP_EQ )
		{
			create2DObject
			(
				"Cmn_Belt",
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
		else if( cmd.CompareTo( "Show"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			m_val.SetActive( true ) ;
			return true ;
		}
		else if( cmd.CompareTo( "Hide"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			m_val.SetActive( false ) ;
			return true ;
		}
		else if( cmd.CompareTo( "SetTitle"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ScriptorVariableString svs = src.popScriptValue<ScriptorVariableString>() ;
			if( svs == null ){ return false ; }
			ScriptorWindowBase sg = m_val.GetComponent< ScriptorWindowBase >() ;
			if( sg != null ){
				// A missing title label means nothing changes, yet the command still reports
				// success.
				UILabel uil = ( sg.Label_Title != null )? sg.Label_Title.GetComponent<UILabel>() : null ;
				if( uil != null )
				{
					// The script text goes through StrTable.convTag before display.
					uil.text = StrTable.convTag( svs.getString() );
				}
			}
			else
			{
				ui.common.MessageWindowBase mwb = m_val.GetComponent< ui.common.MessageWindowBase >() ;
				if( mwb != null )
				{
					mwb.setName( StrTable.convTag( svs.getString() ) ) ;
				}
			}
			// Success is reported whenever a string argument was popped, even if neither window
			// component was found.
			return true ;
		}
		else if( cmd.CompareTo( "SetText"        ) == CMP_EQ )
		{
			if( !isValid() ){ return false ; }
			ScriptorVariableString svs = src.popScriptValue<ScriptorVariableString>() ;
			if( svs == null ){ return false ; }
			ScriptorWindowBase sg = m_val.GetComponent< ScriptorWindowBase >() ;
			if( sg != null ){
				// SetText follows the same lookup order as SetTitle but writes to the body text
				// label, or to the message of MessageWindowBase.
				UILabel uil = ( sg.Label_Text != null )? sg.Label_Text.GetComponent< UILabel >() : null ;
				if( uil != null )
				{
					uil.text = StrTable.convTag( svs.getString() );
				}
			}
			else
			{
				ui.common.MessageWindowBase mwb = m_val.GetComponent<ui.common.MessageWindowBase>() ;
				if( mwb != null )
				{
					mwb.setMsg( StrTable.convTag( svs.getString() ) ) ;
				}
			}
			return true ;
		}

		return base.execCommand( src, cmd ) ;
	}
}
