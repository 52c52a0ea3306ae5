/*
 * Extends the GameObject variable with model commands: changing animation playback rate through an
 * AnimationRateControl, and starting an action playlist through the shared BattleActionMgr. Both
 * components are cached again whenever the bound object changes. Starting a playlist sets
 * m_is_play_playlist, which isWait reports until the manager's callbacks clear it, and a second
 * playlist is refused meanwhile.
 */
using System;
using battle;
using UnityEngine;

public class ScriptorVariableModel : ScriptorVariableGameObject
{
	protected ModelCmnData m_mdlcmn_data;
	protected AnimationRateControl m_animationratectrl;
	protected bool m_is_play_playlist;

	/// <summary>
	/// The base is built with no object, so this setGameObject call is what caches the components
	/// for val.
	/// </summary>
	public ScriptorVariableModel(GameObject val = null, bool independence = false) : base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
	}

	public override TYPE getType()
	{
		return TYPE.MODEL;
	}

	public override void setGameObject(GameObject go)
	{
		base.setGameObject(go);
		if (!isValid())
		{
			return;
		}
		// Either component may be missing, and the command that needs it then returns false.
		m_mdlcmn_data = m_val.GetComponent<ModelCmnData>();
		m_animationratectrl = m_val.GetComponent<AnimationRateControl>();
	}

	public override bool execCommand(ScriptorBase parent, string command)
	{
		if (command.CompareTo("=") == 0)
		{
			GameObject val = null;
			if (!calcValue(out val, parent))
			{
				return false;
			}
			setGameObject(val);
			return true;
		}
		if (command.CompareTo("SetAnimRate") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (m_animationratectrl == null)
			{
				return false;
			}
			ScriptorVariableNumber rate_arg = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber time_arg = parent.popScriptValue<ScriptorVariableNumber>();
			// Rate and duration default to 0 when omitted.
			float rate = (rate_arg != null) ? rate_arg.getFloat() : 0f;
			float time = (time_arg != null) ? time_arg.getFloat() : 0f;
			m_animationratectrl.ChangeRate(rate, time, null);
			return true;
		}
		if (command.CompareTo("PlayPlayList") == 0)
		{
			if (!isValid())
			{
				return false;
			}
			if (m_mdlcmn_data == null)
			{
				return false;
			}
			// Only one playlist can run at a time for this variable.
			if (m_is_play_playlist)
			{
				return false;
			}
			if (TSingleton<BattleActionMgr>.get() == null)
			{
				return false;
			}
			ScriptorVariableString playlist_name_arg = parent.popScriptValue<ScriptorVariableString>();
			ScriptorVariableString target_type_arg = parent.popScriptValue<ScriptorVariableString>();
			ScriptorVariableString target_type_support_arg = parent.popScriptValue<ScriptorVariableString>();
			if (playlist_name_arg == null)
			{
				return false;
			}
			m_is_play_playlist = true;
			// Target member types are written to the manager before the playlist starts. Names
			// that are missing or cannot be parsed become NONE.
			TSingleton<BattleActionMgr>.get().TargetType = (target_type_arg == null) ? BATTLE5_MEMBER_TYPE.NONE : Global.parseEnum<BATTLE5_MEMBER_TYPE>(target_type_arg.getString(), BATTLE5_MEMBER_TYPE.NONE);
			TSingleton<BattleActionMgr>.get().TargetTypeSupport = (target_type_support_arg == null) ? BATTLE5_MEMBER_TYPE.NONE : Global.parseEnum<BATTLE5_MEMBER_TYPE>(target_type_support_arg.getString(), BATTLE5_MEMBER_TYPE.NONE);
			// The playlist is chosen by the model's ActionTag. cbStartPlayList can clear the flag
			// right away if the manager reports that nothing is playing.
			TSingleton<BattleActionMgr>.get().ChangeActionPlayList(m_mdlcmn_data.ActionTag, playlist_name_arg.getString(), new Action(cbEndPlayList), new Action<bool>(cbStartPlayList));
			return true;
		}
		return base.execCommand(parent, command);
	}

	public override bool isWait()
	{
		return isValid() && (base.isWait() || m_is_play_playlist);
	}

	private void cbStartPlayList(bool isPlaying)
	{
		m_is_play_playlist = isPlaying;
	}

	private void cbEndPlayList()
	{
		m_is_play_playlist = false;
	}
}
