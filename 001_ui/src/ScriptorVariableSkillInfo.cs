/*
 * Script variable that builds a skill info panel and a card icon for an append card, and shows or
 * hides them together. "CreateAppendCard" pops card type, skill id, level, power and turn, then
 * starts two asynchronous prefab creations under the center anchor. Each callback hides its new
 * object, checks for the expected component, destroys any previous instance and configures the new
 * one. Only the panel becomes this variable's own GameObject; the icon is tracked separately.
 * isValid needs both components, so Show and Close fail until both callbacks have succeeded.
 */
using UnityEngine;

public class ScriptorVariableSkillInfo : ScriptorVariableGameObject
{
	private ui.battle.HoldSkillInfoPanel m_skillinfopanel;
	private ui.common.BattleCardIcon m_card_icon;



	// -------------------------------------------------
	
	public ScriptorVariableSkillInfo(GameObject _value = null, bool _independence = false)
		: base(null, false)
	{
		setGameObject(_value);

		m_independence = _independence;
	}

	public override void release()
	{
		base.release();

		// The panel reference is only dropped here. The icon is destroyed explicitly because it
		// was never passed to setGameObject.
		m_skillinfopanel = null;
		if(m_card_icon != null)
		{
			UnityEngine.Object.Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}
	}

	public override bool isValid()
	{
		return base.isValid() && m_skillinfopanel != null && m_card_icon != null;
	}

	public override TYPE getType()
	{
		return TYPE.UI;
	}

	public override ScriptorVariableBase getValue(string _name)
	{
		if(_name.CompareTo("skillinfopanel") == 0)
		{
			if(isValid() == false)
				return null;

			// Each property returns a new wrapper around the component's GameObject, or null until
			// both components exist.
			return new ScriptorVariableGameObject(m_skillinfopanel.gameObject, false);
		}
		else if(_name.CompareTo("card_icon") == 0)
		{
			if(isValid() == false)
				return null;

			return new ScriptorVariableGameObject(m_card_icon.gameObject, false);
		}

		return base.getValue(_name);
	}

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		if(_command.CompareTo("CreateAppendCard") == 0)
		{
			ScriptorVariableInt card_type = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt skill_id = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt skill_lv = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt power = _src.popScriptValue<ScriptorVariableInt>();
			ScriptorVariableInt turn = _src.popScriptValue<ScriptorVariableInt>();

			// Level, power and turn are optional: the level defaults to 1, and power and turn
			// default to -1.
			if(card_type == null || skill_id == null)
				return false;

			create2DObject
			("Party_SkillInfoPanel02", Global.getAnchor(Global.ANCHOR.C).transform, (_newobj)=>{
				onCreateObject();
				if(_newobj == null)
					return;

				setGameObject(_newobj);
				m_independence = true;
				// The object stays hidden until the Show command.
				_newobj.SetActive(false);

				ui.battle.HoldSkillInfoPanel comp = _newobj.GetComponent<ui.battle.HoldSkillInfoPanel>();
				if(comp == null)
				{
					UnityEngine.Object.Destroy(_newobj);
					return;
				}

				// A repeated CreateAppendCard destroys the earlier panel object before keeping the
				// new one.
				if(m_skillinfopanel != null)
				{
					UnityEngine.Object.Destroy(m_skillinfopanel.gameObject);
					m_skillinfopanel = null;
				}
				m_skillinfopanel = comp;
				m_skillinfopanel.set((BATTLE5_CARD_TYPE)card_type.getInt(),
									 skill_id.getInt(),
									 skill_lv != null ? skill_lv.getInt() : 1);
				// The panel sits at y -120 and the icon at y 130 in the anchor's local space,
				// keeping their x and z.
				m_skillinfopanel.transform.localPosition = new Vector3(m_skillinfopanel.transform.localPosition.x, -120.0f, m_skillinfopanel.transform.localPosition.z);
			});

			create2DObject
			("Party_BattleCardIcon", Global.getAnchor(Global.ANCHOR.C).transform, (_newobj)=>{
				onCreateObject();
				if(_newobj == null)
					return;

				_newobj.SetActive(false);

				ui.common.BattleCardIcon comp = _newobj.GetComponent<ui.common.BattleCardIcon>();
				if(comp == null)
				{
					UnityEngine.Object.Destroy(_newobj);
					return;
				}

				if(m_card_icon != null)
				{
					UnityEngine.Object.Destroy(m_card_icon.gameObject);
					m_card_icon = null;
				}
				m_card_icon = comp;
				m_card_icon.setAppendCard
				  (
				  	(BATTLE5_CARD_TYPE)card_type.getInt(),
					skill_id.getInt(),
					skill_lv != null ? skill_lv.getInt() : 1,
					power != null ? power.getInt() : -1,
					turn != null ? turn.getInt() : -1
				  );
				m_card_icon.transform.localPosition = new Vector3(m_card_icon.transform.localPosition.x, 130.0f, m_card_icon.transform.localPosition.z);
			});

			// Returns true before either callback has run.
			return true;
		}
		// 表示
		else if(_command.CompareTo("Show") == 0)
		{
			if(isValid() == false)
				return false;

			m_skillinfopanel.show(true);
			m_card_icon.gameObject.SetActive(true);

			return true;
		}
		// 終了
		else if(_command.CompareTo("Close") == 0)
		{
			if(isValid() == false)
				return false;

			m_skillinfopanel.show(false);
			m_card_icon.gameObject.SetActive(false);

			return true;
		}

		return base.execCommand(_src, _command);
	}
}
