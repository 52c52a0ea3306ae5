/*
 * Binds a script variable to a NumberTipSpriteLong counter so story scripts can read its value,
 * set it and query a pivot position. setGameObject looks up the component, and every command and
 * value below needs it bound.
 */
using UnityEngine;

using ui.common;

public class ScriptorVariableCounter : ScriptorVariableGameObject
{
	private NumberTipSpriteLong m_counter;

	public ScriptorVariableCounter(GameObject obj = null, bool independence = false)
		: base()
	{
		setGameObject(obj);
		m_independence = independence;
	}

	public override bool isValid()
	{
		return base.isValid() && m_counter != null;
	}

	public override TYPE getType()
	{
		return TYPE.COUNTER;
	}

	public override void setGameObject(GameObject obj)
	{
		m_counter = null;
		
		if(obj != null) {
			m_counter = obj.GetComponent<NumberTipSpriteLong>();
		}
		
		base.setGameObject(obj);
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("num")==0)
		{
			if(!isValid()){
				return null;
			}
			
			// A new variable is made on each call, so it is a snapshot: changing it does not
			// change the counter.
			return new ScriptorVariableInt(m_counter.num);
		}
		else
		{
			return base.getValue(name);
		}
	}

	public override bool execCommand(ScriptorBase sb, string cmd)
	{
		if(cmd.CompareTo("Set")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableNumber num = sb.popScriptValue<ScriptorVariableNumber>();

			if(num == null) {
				return false;
			}

			// Any numeric value is accepted and truncated through getInt.
			m_counter.num = num.getInt();

			return true;
		}else if(cmd.CompareTo("GetPos")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableString pos_type_str = sb.popScriptValue<ScriptorVariableString>();

			if(pos_type_str == null) {
				return false;
			}

			// Only "R" and "L" pick a side; any other string, empty included, gives Center. The
			// position is stored in the script variable counter_pos, not returned.
			UIWidget.Pivot pivot_type = UIWidget.Pivot.Center;
			if(pos_type_str.getString() == "R") {
				pivot_type = UIWidget.Pivot.Right;
			}else if(pos_type_str.getString() == "L") {
				pivot_type = UIWidget.Pivot.Left;
			}

			Vector3 pos = m_counter.getLocalPositionFromPivot(pivot_type);

			sb.setValue("counter_pos", new ScriptorVariableVector3(pos));

			return true;
		}

		return base.execCommand(sb, cmd);
	}
}
