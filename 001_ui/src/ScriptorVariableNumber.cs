/*
 * Base class for numeric script variables. It defines virtual int, long, float and double
 * accessors that return zero and ignore sets, and builds math properties, animation commands and
 * comparisons on top of them. Subclasses hold the actual value. This class starts three animators:
 * "To" and "ToAdd" start a lerp, "Curve" starts a bezier, and "Shake" starts a shake. A zero or
 * missing duration sets the target value immediately instead of animating. isAnim and isWait
 * report on the animators, and calcBool compares this value with a popped operand and returns a
 * new integer variable holding 1 or 0.
 */
using UnityEngine;


public class ScriptorVariableNumber : ScriptorVariableBase
{
	/// <summary>
	/// These animators are started here. ScriptorVariableInt advances them in update and writes the
	/// lerp and bezier values into its stored value, and it adds the shake value on read.
	/// </summary>
	protected Lerp m_lerp;
	protected Shake m_shake;
	protected Bezier m_bezier;

	// -------------------------------------------------
	public ScriptorVariableNumber()
	{
	}

	/// <summary>
	/// At this level a number is always valid, so the isValid checks in getValue matter only for
	/// subclasses that override this method.
	/// </summary>
	public override bool isValid()
	{
		return true;
	}

	/// <summary>
	/// A subclass that does not override getDouble feeds 0 into the math properties and the
	/// comparisons.
	/// </summary>
	public virtual int getInt()			{ return 0; }

	public virtual void setInt(int _val)								{}

	public virtual long getLong()		{ return 0L; }

	public virtual void setLong(long _val)								{}

	public virtual float getFloat()		{ return 0.0f; }

	public virtual void setFloat(float _val)							{}

	public virtual double getDouble()	{ return 0.0; }

	public virtual void setDouble(double _val)							{}


	public override bool isAnim()
	{
		// The shake counts only while it is valid; lerp and bezier count whenever they have not
		// ended.
		if(m_lerp.isEnd() == false) return true;;
		if(m_shake.isValid() && m_shake.isEnd() == false) return true;;
		if(m_bezier.isEnd() == false) return true;

		return false;
	}

	/// <summary>
	/// Looping animations never block. A looping lerp keeps isAnim true, but isWait stays false
	/// unless a one-shot animation is also running.
	/// </summary>
	public override bool isWait()
	{
		if(isAnim())
		{
			if(m_lerp.isLoop() == false && m_lerp.isEnd() == false)	return true;
			if(m_shake.isLoop() == false && m_shake.isEnd() == false)	return true;
			if(m_bezier.isLoop() == false && m_bezier.isEnd() == false)	return true;
		}

		return false;
	}

	public override ScriptorVariableBase getValue(string _name)
	{
		if(_name.CompareTo("sqrt") == 0)
		{
			if(isValid() == false)
				return null;
			// Each property returns a new double variable. sin, cos and tan take radians, and sqrt
			// of a negative value gives NaN.
			return new ScriptorVariableDouble( System.Math.Sqrt(getDouble()) );
		}
		else if(_name.CompareTo("sin") == 0)
		{
			if(isValid() == false)
				return null;
			return new ScriptorVariableDouble( System.Math.Sin(getDouble()) );
		}
		else if(_name.CompareTo("cos") == 0)
		{
			if(isValid() == false)
				return null;
			return new ScriptorVariableDouble( System.Math.Cos(getDouble()) );
		}
		else if(_name.CompareTo("tan") == 0)
		{
			if(isValid() == false)
				return null;
			return new ScriptorVariableDouble( System.Math.Tan(getDouble()) );
		}
		else if(_name.CompareTo("inv") == 0)
		{
			if(isValid() == false)
				return null;
			// "inv" negates the value, so 3 becomes -3.0.
			return new ScriptorVariableDouble( -getDouble() );
		}
		else if(_name.CompareTo("abs") == 0)
		{
			if(isValid() == false)
				return null;
			return new ScriptorVariableDouble( System.Math.Abs(getDouble()) );
		}

		return base.getValue(_name);
	}

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		// To
		if(_command.CompareTo("To") == 0)
		{
			// Arguments are popped as target, duration, mode; only the target is required.
			ScriptorVariableNumber param1 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param2 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString param3 = _src.popScriptValue<ScriptorVariableString>();

			if(param1 == null)
				return false;

			double val = param1.getDouble();
			float total = param2 != null ? param2.getFloat() : 0.0f;
			Lerp.MODE mode = param3 != null ? Global.parseEnum<Lerp.MODE>(param3.getString(), Lerp.MODE.ONCE) : Lerp.MODE.ONCE;

			this.to(val, total, mode);
			return true;
		}
		// ToAdd
		else if(_command.CompareTo("ToAdd") == 0)
		{
			ScriptorVariableNumber param1 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param2 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString param3 = _src.popScriptValue<ScriptorVariableString>();

			if(param1 == null)
				return false;

			// The target is relative to the current value, which for an int includes any shake
			// offset. Example: current 10 with ToAdd 5 over 1.0 lerps from 10 to 15.
			double val = this.getDouble() + param1.getDouble();
			float total = param2 != null ? param2.getFloat() : 0.0f;
			Lerp.MODE mode = param3 != null ? Global.parseEnum<Lerp.MODE>(param3.getString(), Lerp.MODE.ONCE) : Lerp.MODE.ONCE;

			this.to(val, total, mode);
			return true;
		}
		// Shake
		else if(_command.CompareTo("Shake") == 0)
		{
			ScriptorVariableNumber param1 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param2 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param3 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString param4 = _src.popScriptValue<ScriptorVariableString>();

			// Amplitude, time and delay are required; the mode defaults to ONCE. The shake does
			// not change the stored value.
			if(param1 == null || param2 == null || param3 == null)
				return false;

			float scaler = param1.getFloat();
			float time = param2.getFloat();
			float delay = param3.getFloat();
			Shake.MODE mode = param4 != null ? Global.parseEnum<Shake.MODE>(param4.getString(), Shake.MODE.ONCE) : Shake.MODE.ONCE;

			m_shake.init(scaler, time, delay, 0.0f, mode);
			return true;
		}
		// Curve
		else if(_command.CompareTo("Curve") == 0)
		{
			ScriptorVariableNumber param1 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param2 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param3 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber param4 = _src.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString param5 = _src.popScriptValue<ScriptorVariableString>();

			// Both control values and the target are required; the duration and mode are optional.
			if(param1 == null || param2 == null || param3 == null)
				return false;

			float ctrl1 = param1.getFloat();
			float ctrl2 = param2.getFloat();
			double val = param3.getDouble();
			float total = param4 != null ? param4.getFloat() : 0.0f;
			Bezier.MODE mode = param5 != null ? Global.parseEnum<Bezier.MODE>(param5.getString(), Bezier.MODE.ONCE) : Bezier.MODE.ONCE;

			this.curve(ctrl1, ctrl2, val, total, mode);
			return true;
		}

		return base.execCommand(_src, _command);
	}
	/// <summary>
	/// The lerp starts from the current getDouble. A zero or negative duration calls setDouble
	/// instead, which for ScriptorVariableInt also cancels any running lerp and bezier.
	/// </summary>
	public void to(double _val, float _total, Lerp.MODE _mode = Lerp.MODE.ONCE)
	{
		if(_total > 0.0f)
			m_lerp.init(this.getDouble(), _val, _total, 0.0f, _mode);
		else					
			setDouble(_val);
	}

	public void curve(float _ctrl1, float _ctrl2, double _val, float _total, Bezier.MODE _mode = Bezier.MODE.ONCE)
	{
		if(_total > 0.0f)
			m_bezier.init(this.getDouble(), _ctrl1, _ctrl2, _val, _total, 0.0f, _mode);
		else					
			setDouble(_val);
	}

	public override ScriptorVariableBase calcBool(out bool _result, ScriptorBase _src)
	{
		_result = false;

		OPERATOR operator_type;
		if(getBoolOperator(out operator_type, _src) == false)
			return null;

		// The untyped pop accepts any variable, so the type checks below decide which operators
		// apply.
		ScriptorVariableBase param = _src.popScriptValue();
		if(param == null)
			return null;

		// Numeric operands compare as double, and the bitwise operators work on long. For example,
		// 6 & 3 = 2 gives true, while 4 & 3 = 0 gives false. A non-numeric operand supports only
		// && and ||; any other operator leaves the result false.
		if(param.getType() == TYPE.INT ||
		   param.getType() == TYPE.LONG ||
		   param.getType() == TYPE.FLOAT ||
		   param.getType() == TYPE.DOUBLE)
		{
			switch(operator_type)
			{
			case OPERATOR.LESS: _result = this.getDouble() < ((ScriptorVariableNumber)param).getDouble(); break;
			case OPERATOR.GREATER: _result = this.getDouble() > ((ScriptorVariableNumber)param).getDouble(); break;
			case OPERATOR.LESS_EQUAL: _result = this.getDouble() <= ((ScriptorVariableNumber)param).getDouble(); break;
			case OPERATOR.GREATER_EQUAL: _result = this.getDouble() >= ((ScriptorVariableNumber)param).getDouble(); break;
			case OPERATOR.EQUAL: _result = this.getDouble() == ((ScriptorVariableNumber)param).getDouble(); break;
			case OPERATOR.NOT_EQUAL: _result = this.getDouble() != ((ScriptorVariableNumber)param).getDouble(); break;

			case OPERATOR.AND: _result = (this.getLong() & ((ScriptorVariableNumber)param).getLong()) != 0; break;
			case OPERATOR.NOR: _result = (this.getLong() ^ ((ScriptorVariableNumber)param).getLong()) != 0; break;
			case OPERATOR.OR: _result = (this.getLong() | ((ScriptorVariableNumber)param).getLong()) != 0; break;

			case OPERATOR.LOGIC_AND: _result = (this.getBool() && param.getBool()); break;
			case OPERATOR.LOGIC_OR: _result = (this.getBool() || param.getBool()); break;
			}
		}
		else
		{
			switch(operator_type)
			{
			case OPERATOR.LOGIC_AND: _result = (this.getBool() && param.getBool()); break;
			case OPERATOR.LOGIC_OR: _result = (this.getBool() || param.getBool()); break;
			}
		}

		// null is returned only when the operator or the operand is missing; otherwise the result
		// is a new integer variable holding 1 or 0.
		return new ScriptorVariableInt(_result ? 1 : 0);
	}

	protected bool getBoolOperator(out OPERATOR _type, ScriptorBase _src)
	{
		_type = OPERATOR.UNKNOWN;

		string op = _src.m_cs_script.popString(string.Empty);
		switch(op)
		{
		case "<": _type = OPERATOR.LESS; break;
		case ">": _type = OPERATOR.GREATER; break;
		case "<=": _type = OPERATOR.LESS_EQUAL; break;
		case ">=": _type = OPERATOR.GREATER_EQUAL; break;
		case "==": _type = OPERATOR.EQUAL; break;
		case "!=": _type = OPERATOR.NOT_EQUAL; break;

		case "&": _type = OPERATOR.AND; break;
		case "^": _type = OPERATOR.NOR; break;
		case "|": _type = OPERATOR.OR; break;

		case "&&": _type = OPERATOR.LOGIC_AND; break;
		case "||": _type = OPERATOR.LOGIC_OR; break;

		default:
			return false;
		}

		return true;
	}
}
