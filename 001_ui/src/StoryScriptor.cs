/*
 * Script interpreter for story scenes that adds story-specific function commands on top of
 * Scriptor and falls back to the base class for anything else. Handled commands return 1 and
 * failures return -1. The wait check is overridden so that an active story skip button clears the
 * pending wait time before the base class decides whether to wait.
 */
using UnityEngine;
using proto;

public class StoryScriptor : Scriptor
{
	public StoryScriptor()
	{
	}
	
	/// <summary>
	/// Zeroing m_wait_time before calling the base lets the base see no remaining wait while
	/// skipping, so the script runs through without pausing.
	/// </summary>
	public override bool isWait()
	{
		//*jp/story/ui/story_skip_btn
		//	TutorialField.cs OnQuery_SKIP
		//	を利用してスキップ判定しているため、スキップ中ならawaitを行わないよう対処。
		if( TMonoBehaviourSingleton<ui.story.StorySkipBtn>.Instance != null &&
			TMonoBehaviourSingleton<ui.story.StorySkipBtn>.Instance.isSkip )
			m_wait_time = 0;
		
		return base.isWait();
	}
	
	protected override int execFunctionCommand( string command )
	{
		if( command.CompareTo("AllChrCmd") == 0 )
		{
			string cmd = m_script.popString();
			// An empty command name is treated as a script error.
			if( cmd.Length <= 0 )
				return -1;
			
			// Each character consumes the same parameters, so the read position is saved here and
			// rewound after every character; without the rewind the second character would read
			// past the first one's arguments.
			int save_pos = m_script.param_pos;
			for( int i = 0 ; i < m_value_list.Count ; i++ )
			{
				ScriptorVariableCharacterImage character = m_value_list[i].val as ScriptorVariableCharacterImage;
				if( character == null )
					continue;
				
				// Stops at the first character that fails; characters earlier in the list have
				// already run the command.
				if( !character.execCommand( this, cmd ) )
					return -1;
				
				m_script.setParamPos( save_pos );
			}
			return 1;
		}
		else if( command.CompareTo("StoryChangePart") == 0 )
		{
			ScriptorVariableNumber value = popScriptValue<ScriptorVariableNumber>();
			if( value == null )
				return -1;
			
			StoryMgr instance = TSingleton<StoryMgr>.Instance;
			// The popped number becomes the part id before the story script is switched.
			instance.ScriptPartId = value.getInt();
			instance.changeStoryScript();
			
			return 1;
		}
		else if( command.CompareTo("StoryBattle") == 0 )
		{
			ScriptorVariableNumber value = popScriptValue<ScriptorVariableNumber>();
			if( value == null )
				return -1;
			
			StoryMgr instance = TSingleton<StoryMgr>.Instance;
			instance.startStoryBattle( value.getInt() );
			
			return 1;
		}
		else if( command.CompareTo("StoryEnd") == 0 )
		{
			StoryMgr instance = TSingleton<StoryMgr>.Instance;
			instance.endStoryScript();
			
			return 1;
		}
		
		// Unrecognised commands go to the base interpreter, which decides their result.
		return base.execFunctionCommand( command );
	}
	
}
