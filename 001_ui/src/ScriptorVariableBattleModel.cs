using System;
using battle;
using ui.battle;
using UnityEngine;

/// <summary>
/// Model variable for battle scenes that drives cast, direction and idle animations through
/// ModelControlBase.
/// </summary>
public class ScriptorVariableBattleModel : ScriptorVariableModel
{
	protected ModelControlBase m_mdlctrl;
	protected bool m_is_play;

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
			ScriptorVariableNumber scriptorVariableNumber = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber scriptorVariableNumber2 = parent.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber scriptorVariableNumber3 = parent.popScriptValue<ScriptorVariableNumber>();
			SKILL_CAST_TYPE cast_type = (SKILL_CAST_TYPE)((scriptorVariableNumber == null) ? 0 : scriptorVariableNumber.getInt());
			BATTLE5_MEMBER_TYPE bt5_mbr_type = (BATTLE5_MEMBER_TYPE)((scriptorVariableNumber2 == null) ? 0 : scriptorVariableNumber2.getInt());
			float time = (scriptorVariableNumber3 == null) ? 0f : scriptorVariableNumber3.getFloat();
			// In PvP, an enemy member with no active cards gets a null wait animation before the
			// cast plays.
			if (BattleDefs.isPvPMode() && BattleDefs.isEnemyMember(bt5_mbr_type))
			{
				EnemyArthur enemyArthur = (EnemyArthur)TMonoBehaviourSingleton<EnemySet>.instance.getEnemyForMemberType(bt5_mbr_type);
				if (enemyArthur != null && enemyArthur.getActiveCardNum() <= 0)
				{
					this.m_mdlctrl.ChangeWaitAnimation(null);
				}
			}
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
				ScriptorVariableNumber scriptorVariableNumber4 = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber scriptorVariableNumber5 = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableResultCmd scriptorVariableResultCmd = parent.popScriptValue<ScriptorVariableResultCmd>();
				// The member type and result command are required; the owner type and the later
				// operands are optional.
				if (scriptorVariableNumber5 == null || scriptorVariableResultCmd == null)
				{
					return false;
				}
				ModelControlBase.DirectionData directionData = new ModelControlBase.DirectionData();
				ScriptorVariableNumber scriptorVariableNumber6 = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber scriptorVariableNumber7 = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableNumber scriptorVariableNumber8 = parent.popScriptValue<ScriptorVariableNumber>();
				ScriptorVariableResultCmd scriptorVariableResultCmd2 = parent.popScriptValue<ScriptorVariableResultCmd>();
				// Set before playDirection so the start callback can correct it if playback does
				// not begin.
				this.m_is_play = true;
				directionData.owner_member_type = (BATTLE5_MEMBER_TYPE)((scriptorVariableNumber4 == null) ? 0 : scriptorVariableNumber4.getInt());
				directionData.member_type = (BATTLE5_MEMBER_TYPE)scriptorVariableNumber5.getInt();
				directionData.res_cmd_parent = ((scriptorVariableResultCmd2 == null) ? null : scriptorVariableResultCmd2.getResultCmd());
				directionData.res_cmd = scriptorVariableResultCmd.getResultCmd();
				// Missing role id defaults to -1 and missing motion number to 0; hit effects play
				// unless turned off explicitly.
				directionData.role_id = ((scriptorVariableNumber6 != null) ? scriptorVariableNumber6.getInt() : -1);
				directionData.motion_no = ((scriptorVariableNumber7 == null) ? 0 : scriptorVariableNumber7.getInt());
				directionData.is_play_hit_fx = (scriptorVariableNumber8 == null || scriptorVariableNumber8.getBool());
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
					ScriptorVariableString scriptorVariableString = parent.popScriptValue<ScriptorVariableString>();
					ScriptorVariableString scriptorVariableString2 = parent.popScriptValue<ScriptorVariableString>();
					ScriptorVariableNumber scriptorVariableNumber9 = parent.popScriptValue<ScriptorVariableNumber>();
					ModelControlBase.WaitAnimData wa = null;
					// Without an animation name a null is passed, which hands the clearing of the
					// wait animation to ChangeWaitAnimation.
					if (scriptorVariableString != null)
					{
						wa = new ModelControlBase.WaitAnimData();
						wa.anim_name = scriptorVariableString.getString();
						wa.event_anim_name = ((scriptorVariableString2 == null) ? string.Empty : scriptorVariableString2.getString());
						wa.fade_time = ((scriptorVariableNumber9 == null) ? 0f : scriptorVariableNumber9.getFloat());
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
