/*
 * Binds a battle character GameObject to the script system and lets scripts trigger cast,
 * direction and wait animations through its ModelControlBase component. Each play command pops its
 * arguments from the parent script, sets m_is_play, and hands cbStartAnimation and cbEndAnimation
 * to the controller so it can update that flag later. isWait reports the flag, so a script blocks
 * until playback ends. Commands not handled here fall through to the playlist and transform
 * commands of the base classes.
 */
using System;
using battle;
using ui.battle;
using UnityEngine;

public class ScriptorVariableBattleModel : ScriptorVariableModel
{
	/// <summary>
	/// Cached from the bound object in setGameObject. It is null when the object has no
	/// ModelControlBase, and every animation command here then returns false.
	/// </summary>
	protected ModelControlBase m_mdlctrl;
	/// <summary>
	/// True from the moment a cast or direction is started until the controller reports its end.
	/// PlayAnimWait clears it directly.
	/// </summary>
	protected bool m_is_play;

	/// <summary>
	/// The base chain is built with no object, so this setGameObject call is what fills m_mdlctrl
	/// for val.
	/// </summary>
	public ScriptorVariableBattleModel(GameObject val = null, bool independence = false) : base(null, false)
	{
		setGameObject(val);
		m_independence = independence;
		m_is_play = false;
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
		this.m_mdlctrl = this.m_val.GetComponent<ModelControlBase>();
	}

	public override bool execCommand(ScriptorBase parent, string command)
	{
		if (command.CompareTo("PlayAnimCast") == 0)
		{
			if (!isValid() || this.m_mdlctrl == null)
			{
				return false;
			}
			// Arguments are popped in the order cast type, member type, time, and any missing one
			// defaults to 0.
			ScriptorVariableNumber cast_type_arg = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber member_type_arg = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber time_arg = parent.popScriptValue<ScriptorVariableNumber>();
			SKILL_CAST_TYPE cast_type = (SKILL_CAST_TYPE)((cast_type_arg == null) ? 0 : cast_type_arg.getInt());
			BATTLE5_MEMBER_TYPE bt5_mbr_type = (BATTLE5_MEMBER_TYPE)((member_type_arg == null) ? 0 : member_type_arg.getInt());
			float time = (time_arg == null) ? 0f : time_arg.getFloat();
			// In PvP, an enemy member with no active cards has its wait animation cleared before
			// the cast starts.
			if (BattleDefs.isPvPMode() && BattleDefs.isEnemyMember(bt5_mbr_type))
			{
				EnemyArthur enemyArthur = (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType(bt5_mbr_type);
				if (enemyArthur != null && enemyArthur.getActiveCardNum() <= 0)
				{
					this.m_mdlctrl.ChangeWaitAnimation(null);
				}
			}
			// The flag is set before the call so isWait blocks at once, even before the controller
			// calls back.
			m_is_play = true;
			m_mdlctrl.playCastAnimation(cast_type, time, new Action<bool>(cbStartAnimation), new Action(cbEndAnimation));
			return true;
		}
		else
		{
			if (command.CompareTo("PlayAnimDirection") == 0)
			{
				if (!isValid() || this.m_mdlctrl == null)
				{
					return false;
				}
				ScriptorVariableNumber owner_type_arg = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber member_type_arg = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableResultCmd res_cmd_arg = parent.popScriptValue<ScriptorVariableResultCmd>();
				// Only the member type and the result command are required. The remaining
				// arguments are popped only after this check passes.
				if (member_type_arg == null || res_cmd_arg == null)
				{
					return false;
				}
				ModelControlBase.DirectionData directionData = new ModelControlBase.DirectionData();
				ScriptorVariableNumber role_id_arg = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber motion_no_arg = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber hit_fx_arg = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableResultCmd res_cmd_parent_arg = parent.popScriptValue<ScriptorVariableResultCmd>();
				this.m_is_play = true;
				directionData.owner_member_type = (BATTLE5_MEMBER_TYPE)((owner_type_arg == null) ? 0 : owner_type_arg.getInt());
				directionData.member_type = (BATTLE5_MEMBER_TYPE)member_type_arg.getInt();
				directionData.res_cmd_parent = ((res_cmd_parent_arg == null) ? null : res_cmd_parent_arg.getResultCmd());
				directionData.res_cmd = res_cmd_arg.getResultCmd();
				// The optional values get defaults: role id -1, motion number 0, and hit effects
				// on unless the flag is explicitly false.
				directionData.role_id = ((role_id_arg != null) ? role_id_arg.getInt() : -1);
				directionData.motion_no = ((motion_no_arg == null) ? 0 : motion_no_arg.getInt());
				directionData.is_play_hit_fx = (hit_fx_arg == null || hit_fx_arg.getBool());
				m_mdlctrl.playDirection(directionData, new Action<bool>(cbStartAnimation), new Action(cbEndAnimation));
				return true;
			}
			if (command.CompareTo("PlayAnimWait") == 0)
			{
				if (!isValid() || this.m_mdlctrl == null)
				{
					return false;
				}
				m_is_play = false;
				m_mdlctrl.playWaitAnimation(true, false);
				return true;
			}
			else
			{
				if (command.CompareTo("SetAnimWait") == 0)
				{
					if (!isValid() || this.m_mdlctrl == null)
					{
						return false;
					}
					ScriptorVariableString anim_name_arg = parent.popScriptValue<ScriptorVariableString>();
					ScriptorVariableString event_anim_name_arg = parent.popScriptValue<ScriptorVariableString>();
					ScriptorVariableNumber fade_time_arg = parent.popScriptValue<ScriptorVariableNumber>();
					// With no animation name, null is passed to the controller. The event name and
					// fade time are read only when a name is present, and a missing fade time
					// becomes 0.
					ModelControlBase.WaitAnimData wa = null;
					if (anim_name_arg != null)
					{
						wa = new ModelControlBase.WaitAnimData();
						wa.anim_name = anim_name_arg.getString();
						wa.event_anim_name = ((event_anim_name_arg == null) ? string.Empty : event_anim_name_arg.getString());
						wa.fade_time = ((fade_time_arg == null) ? 0f : fade_time_arg.getFloat());
					}
					m_mdlctrl.ChangeWaitAnimation(wa);
					return true;
				}
				return base.execCommand(parent, command);
			}
		}
	}

	public override bool isWait()
	{
		// In addition to the parent class wait, a cast or direction that is still playing
		// (m_is_play) also blocks the script.
		return isValid() && (base.isWait() || m_is_play);
	}

	private void cbStartAnimation(bool isPlaying)
	{
		m_is_play = isPlaying;
	}

	private void cbEndAnimation()
	{
		m_is_play = false;
	}
}
