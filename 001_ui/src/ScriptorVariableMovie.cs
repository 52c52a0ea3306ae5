/*
 * Script variable that starts and controls a movie player. "Play" pops a file name and an optional
 * play-type string. DEFAULT releases any current player and asks MovieMgr to play the file, while
 * BATTLE asks BattleMgr and leaves m_movie unchanged when no BattleMgr exists. Stop, Pause and
 * SetSpeed return false unless a player was obtained earlier. "Skip" only sets a flag, which
 * isWait reads while the script is waiting.
 */
using UnityEngine;

public class ScriptorVariableMovie : ScriptorVariableGameObject
{
	private enum PLAY_TYPE
	{
		DEFAULT,
		BATTLE
	};


	private MoviePlayer_forMana m_movie;	// 動画

	private bool m_is_skip;					// 動画をスキップするかどうか

	// -------------------------------------------------
	
	public ScriptorVariableMovie(GameObject _value = null, bool _independence = true)
		: base(null, false)
	{
		setGameObject(_value);

		m_independence = _independence;
	}

	/// <summary>
	/// Releases the player before the base class releases the GameObject.
	/// </summary>
	public override void release()
	{
		if(m_movie != null)
		{
			m_movie.release();
			m_movie = null;
		}

		base.release();
	}

	public override TYPE getType()
	{
		return TYPE.MOVIE;
	}

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		// 再生
		if(_command.CompareTo("Play") == 0)
		{
			// ファイル名
			ScriptorVariableString file_name = _src.popScriptValue<ScriptorVariableString>();
			if(file_name == null)
				return false;

			// 再生タイプ
			ScriptorVariableString play_type_str = _src.popScriptValue<ScriptorVariableString>();
			// A missing type string gives DEFAULT; otherwise Global.parseEnum is given DEFAULT as
			// its fallback.
			PLAY_TYPE play_type = play_type_str != null ? Global.parseEnum<PLAY_TYPE>(play_type_str.getString(), PLAY_TYPE.DEFAULT) : PLAY_TYPE.DEFAULT;
			switch(play_type)
			{
			// デフォルト
			case PLAY_TYPE.DEFAULT:
				if(m_movie != null)
					m_movie.release();
				m_movie = MovieMgr.instance.play(file_name.getString());
				break;
			// バトル
			case PLAY_TYPE.BATTLE:
				if(battle.BattleMgr.instance != null)
					m_movie = battle.BattleMgr.instance.playMovie(file_name.getString());
				break;
			}

			return true;
		}
		// 停止
		else if(_command.CompareTo("Stop") == 0)
		{
			if(m_movie == null)
				return false;

			m_movie.stop();

			return true;
		}
		// ポーズ
		else if(_command.CompareTo("Pause") == 0)
		{
			if(m_movie == null)
				return false;

			ScriptorVariableInt is_pause = _src.popScriptValue<ScriptorVariableInt>();
			if(is_pause == null)
				return false;

			m_movie.pause(is_pause.getBool());

			return true;
		}
		// 再生速度設定
		else if(_command.CompareTo("SetSpeed") == 0)
		{
			if(m_movie == null)
				return false;

			ScriptorVariableFloat speed = _src.popScriptValue<ScriptorVariableFloat>();
			if(speed == null)
				return false;

			m_movie.setSpeed(speed.getFloat());

			return true;
		}
		// スキップ設定
		else if(_command.CompareTo("Skip") == 0)
		{
			ScriptorVariableString is_skip = _src.popScriptValue<ScriptorVariableString>();
			if(is_skip == null)
				return false;

			// The comparison is case-insensitive, so "ON" and "On" enable skipping and any other
			// string disables it.
			m_is_skip = (is_skip.getString().ToLower() == "on");

			return true;
		}

		return base.execCommand(_src, _command);
	}

	/// <summary>
	/// Without a player this never blocks. Otherwise it blocks until the player reports its end.
	/// With skip on, the first press stops the movie and clears the flag, so skipping happens only
	/// once.
	/// </summary>
	public override bool isWait()
	{
		if(m_movie == null)
			return false;

		// スキップする設定の場合、タッチしたら終了
		if(m_is_skip && InputMgr.instance.isPress())
		{
			m_movie.stop();
			m_is_skip = false;
		}

		return m_movie.isEnd() == false;
	}
}
