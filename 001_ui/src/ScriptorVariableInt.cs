/*
 * Integer script variable. It keeps an int value, animates it with the lerp, shake and bezier
 * helpers inherited from ScriptorVariableNumber, and handles "=" assignments written as a flat
 * infix expression. getInt returns the stored value plus the current shake offset, and every other
 * getter and setter is routed through getInt or setInt. As a result, conversions from long, float
 * and double truncate through int casts, and any set cancels running lerp and bezier animations.
 * update advances the lerp, then the shake, then the bezier, so when both the lerp and the bezier
 * are running, the bezier value written last wins.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScriptorVariableInt : ScriptorVariableNumber
{
	protected int m_val;

	// -------------------------------------------------
	public ScriptorVariableInt(int _val = 0)
	{
		setInt(_val);
		// setInt has already reset the lerp and the bezier; only the shake still needs resetting
		// here.
		m_shake.reset();
	}

	public override void update(float _deltaTime)
	{
		if(isValid() == false)
			return;

		if(m_lerp.isEnd() == false)
		{
			m_lerp.update(_deltaTime);
			// The cast truncates toward zero, so a lerp value of 2.9 stores 2.
			m_val = (int)m_lerp.getValue();
		}

		if(m_shake.isValid())
		{
			if(m_shake.isEnd() == false)
			{
				m_shake.update(_deltaTime);
			}
			else
			{
				// Once a valid shake has ended, it is reset here instead of being advanced.
				m_shake.reset();
			}
		}

		if(m_bezier.isEnd() == false)
		{
			m_bezier.update(_deltaTime);
			m_val = (int)m_bezier.getValue();
		}
	}
	// get / set

	public override TYPE getType()
	{
		return TYPE.INT;
	}

	public override bool getBool()
	{
		return this.getInt() != 0;
	}

	public override string getString()
	{
		return this.getInt().ToString();
	}

	public override int getInt()
	{
		// Example: a stored 10 with a shake value of -2.7 gives 10 + (-2) = 8.
		return m_val + (int)m_shake.getValue();
	}

	public override void setInt(int _val)
	{
		m_val = _val;

		m_lerp.reset();
		m_bezier.reset();
	}


	public override long getLong()
	{
		return getInt();
	}

	public override void setLong(long _val)
	{
		// The narrowing casts here and below truncate. For example, (int)3.7f is 3 and (int)-3.7f
		// is -3.
		this.setInt((int)_val);
	}

	public override float getFloat()
	{
		return getInt();
	}

	public override void setFloat(float _val)
	{
		this.setInt((int)_val);
	}

	public override double getDouble()
	{
		return this.getInt();
	}

	public override void setDouble(double _val)
	{
		this.setInt((int)_val);
	}

	public override bool execCommand(ScriptorBase _src, string _command)
	{
		// =
		if(_command.CompareTo("=") == 0)
		{
			int val;
			if(calcValue(out val, _src) == false)
				return false;

			this.setInt(val);
			return true;
		}

		return base.execCommand(_src, _command);
	}

	protected bool getOperator(out OPERATOR type, ScriptorBase _src)
	{
		type = OPERATOR.UNKNOWN;

		// Anything outside the list below, including an empty pop, makes this return false, which
		// aborts calcValue.
		string op = _src.m_cs_script.popString(string.Empty);
		switch(op)
		{
		case "*": type = OPERATOR.MULTI; break;
		case "/": type = OPERATOR.DIV; break;
		case "%": type = OPERATOR.SURPLUS; break;
		case "+": type = OPERATOR.PLUS; break;
		case "-": type = OPERATOR.MINUS; break;

		case "<<": type = OPERATOR.L_SHIFT; break;
		case ">>": type = OPERATOR.R_SHIFT; break;

		case "&": type = OPERATOR.AND; break;
		case "^": type = OPERATOR.NOR; break;
		case "|": type = OPERATOR.OR; break;

		default:
			return false;
		}

		return true;
	}

	protected bool getParam(out int _val, ScriptorBase _src)
	{
		_val = 0;

		ScriptorVariableNumber param = _src.popScriptValue<ScriptorVariableNumber>();
		if(param == null)
			return false;

		_val = param.getInt();
		return true;
	}

	/// <summary>
	/// A lower number binds tighter: * / % first, then + -, then shifts, then &amp;, then ^, then
	/// |. Any other operator gets 6.
	/// </summary>
	private static int getPrecedence(OPERATOR _op)
	{
		switch(_op)
		{
		case OPERATOR.MULTI: case OPERATOR.DIV: case OPERATOR.SURPLUS: return 0;
		case OPERATOR.PLUS: case OPERATOR.MINUS: return 1;
		case OPERATOR.L_SHIFT: case OPERATOR.R_SHIFT: return 2;
		case OPERATOR.AND: return 3;
		case OPERATOR.NOR: return 4;
		case OPERATOR.OR: return 5;
		}
		return 6;
	}
	/// <summary>
	/// Evaluates a flat list like "a op b op c" by repeatedly folding the operator of highest
	/// precedence with its two neighbours; arithmetic is in int and wraps on overflow.
	/// </summary>
	protected bool calcValue(out int _result, ScriptorBase _src)
	{
		_result = 0;

		if(getParam(out _result, _src) == false)
			return false;

		// A single operand with no operator is returned as it is.
		if(_src.m_cs_script.isParamEnd())
			return true;

		List<int> values = new List<int>();
		List<OPERATOR> operators = new List<OPERATOR>();

		values.Add(_result);

		int val;
		// Values and operators are read alternately, so values always holds exactly one more entry
		// than operators.
		while(_src.m_cs_script.isParamEnd() == false)
		{
			OPERATOR type;
			if(getOperator(out type, _src) == false)
				return false;

			operators.Add(type);

			if(getParam(out val, _src) == false)
				return false;

			values.Add(val);
		}

		// Example "2 + 3 * 4 - 1": the first pass folds * to give [2,12,1]. Then + and - tie, so +
		// folds first to give [14,1], and the result is 13.
		while(values.Count >= 2)
		{
			int targetIdx = 0;
			// The first operator of highest precedence wins ties, so equal levels fold left to right.
			// The scan stops early once MULTI is the current pick.
			for(int i = 1; i < operators.Count; i++)
			{
				if(operators[targetIdx] == OPERATOR.MULTI)
					break;				

				if(getPrecedence(operators[i]) < getPrecedence(operators[targetIdx]))
					targetIdx = i;
			}

			switch(operators[targetIdx])
			{
			case OPERATOR.MULTI: val = (values[targetIdx + 0] * values[targetIdx + 1]); break;
			// Int division and remainder truncate toward zero; a zero divisor throws
			// DivideByZeroException.
			case OPERATOR.DIV: val = (values[targetIdx + 0] / values[targetIdx + 1]); break;
			case OPERATOR.SURPLUS: val = (values[targetIdx + 0] % values[targetIdx + 1]); break;
			case OPERATOR.PLUS: val = (values[targetIdx + 0] + values[targetIdx + 1]); break;
			case OPERATOR.MINUS: val = (values[targetIdx + 0] - values[targetIdx + 1]); break;

			// C# masks an int shift count to its low five bits, so 1 << 33 evaluates to 2.
			case OPERATOR.L_SHIFT: val = (values[targetIdx + 0] << values[targetIdx + 1]); break;
			case OPERATOR.R_SHIFT: val = (values[targetIdx + 0] >> values[targetIdx + 1]); break;

			case OPERATOR.AND: val = (values[targetIdx + 0] & values[targetIdx + 1]); break;
			case OPERATOR.NOR: val = (values[targetIdx + 0] ^ values[targetIdx + 1]); break;
			case OPERATOR.OR: val = (values[targetIdx + 0] | values[targetIdx + 1]); break;

			default:
				return false;
			}

			// The right operand is removed before the left one so that targetIdx still points at
			// the left slot. The result is then inserted there and the operator is dropped,
			// shrinking both lists by one.
			values.RemoveAt(targetIdx + 1);
			values.RemoveAt(targetIdx + 0);
			values.Insert(targetIdx, val);
			operators.RemoveAt(targetIdx);
		}

		_result = values[0];
		return true;
	}
}
