/*
 * Holds a Unity Vector3 as a script variable backed by three ScriptorVariableFloat axes, letting
 * scripts assign, scale, normalize and animate it and read its parts. execCommand dispatches on
 * the command name and pops its arguments from the ScriptorBase. Assignment runs calcValue, which
 * parses an operand-operator chain and folds it by operator precedence. Linear and Bezier
 * animations are handed to each axis separately and only progress when update is called with a
 * delta. getValue exposes components and derived values, and calcBool evaluates comparisons into a
 * 1 or 0 int variable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScriptorVariableVector3 : ScriptorVariableBase
{
	static Dictionary<String, int> m_varIdMap;
	static Dictionary<String, int> m_funcIdMap;

	/// <summary>
	/// Three independent float variables, all starting at 0; the Vector3 form exists only as the
	/// value getVector assembles from them.
	/// </summary>
	protected ScriptorVariableFloat	m_x = new ScriptorVariableFloat(0);
	protected ScriptorVariableFloat	m_y = new ScriptorVariableFloat(0);
	protected ScriptorVariableFloat	m_z = new ScriptorVariableFloat(0);

	// コンストラクタ
	public ScriptorVariableVector3()
	{
		setVector(Vector3.zero);
	}

	// コンストラクタ
	public ScriptorVariableVector3(
		Vector3 value
		)
	{
		setVector(value);
	}


	/// <summary>
	/// Requires all three axes to be valid; the getValue branches and update check this first.
	/// </summary>
	public override bool isValid()
	{
		return	(m_x.isValid() && m_y.isValid() && m_z.isValid() && true);
	}


	//------------------------------------------------------------------------------
	// 更新
	//------------------------------------------------------------------------------
	public override void update(
		float delta
		)
	{
		if (!isValid()){	return;}

		// Advances x, y and z by the same delta; nothing moves while the vector is invalid.
		m_x.update(delta);
		m_y.update(delta);
		m_z.update(delta);
	}




	//------------------------------------------------------------------------------
	// 型取得
	//------------------------------------------------------------------------------
	public override TYPE getType(
		)
	{
		return	(TYPE.VECTOR3);
	}

	//------------------------------------------------------------------------------
	// bool取得
	//------------------------------------------------------------------------------
	public override bool getBool(
		)
	{
		// True when any of the three components is non-zero, e.g. (0,0,1) is true.
		return	(getVector() != Vector3.zero && true);
	}

	//------------------------------------------------------------------------------
	// 文字列取得
	//------------------------------------------------------------------------------
	public override String getString(
		)
	{
		// Produces "(x,y,z)" from each axis's getString.
		return	"(" + m_x.getString() + "," + m_y.getString() + "," + m_z.getString() + ")";
	}


	// ベクトル型取得
	public Vector3 getVector()
	{
		// Reads the current value of each axis into a new Vector3 on every call.
		return new Vector3(m_x.getFloat(), m_y.getFloat(),m_z.getFloat());
	}

	public void setVector(Vector3 vector)
	{
		setVector(vector.x, vector.y,vector.z);
	}

	public void setVector(
		float x,
		float y,
		float z
		)
	{
		// The single place where the axes are written; the constructors and the Vector3 overload
		// go through here.
		m_x.setFloat(x);
		m_y.setFloat(y);
		m_z.setFloat(z);
	}

	//------------------------------------------------------------------------------
	// 値を取得 ⇒指定したプロパティの値取得
	//------------------------------------------------------------------------------
	public override ScriptorVariableBase getValue(String varName)
	{
		// x, y and z return the live axis objects, so edits made through them act on this vector.
		if(varName.CompareTo("x") == 0)
		{
		    if(!isValid()){	return	null;}
	    	return m_x;
		}
        if(varName.CompareTo("y") == 0)
		{
			
			if(!isValid()){	return	null;}
			return m_y;	
		}
		if(varName.CompareTo("z") == 0)
		{
			if(!isValid()){	return	null;}
			return m_z;	
		}
		// mag, sqrmag, inv and normalize return new variables built from a snapshot; e.g. (3,0,4)
		// gives mag 5 and sqrmag 25.
		if(varName.CompareTo("mag") == 0)
		{
			if(!isValid()){	return	null;}
			return new ScriptorVariableFloat(getVector().magnitude);
		}
		if(varName.CompareTo("sqrmag") == 0)
		{
			if(!isValid()){	return	null;}
			return new ScriptorVariableFloat(getVector().sqrMagnitude);
		}
		if(varName.CompareTo("inv") == 0)
		{
			if(!isValid()){	return	null;}
			return new ScriptorVariableVector3(-getVector());
		}
		if(varName.CompareTo("normalize") == 0)
		{
			if(!isValid()){	return	null;}
			return new ScriptorVariableVector3(getVector().normalized);
		}

		// Any other name is resolved by the base class.
		return base.getValue(varName);
	}

	//------------------------------------------------------------------------------
	// メンバ関数の実行
	//------------------------------------------------------------------------------
	public override bool execCommand(
		ScriptorBase	scriptor,	// スクリプト参照
		String				macName
		)
	{
		// Evaluates the expression after "=" and assigns it only if the whole expression parsed;
		// otherwise the old value is kept.
		if(macName.CompareTo("=") == 0){
			Vector3 value;
			if (!calcValue(out value, scriptor)){return false;}
			setVector(value);
			return true;
		}

		// Uniform scale by one popped number, e.g. (1,2,3) scaled by 3 gives (3,6,9); with no
		// number the command fails and nothing changes.
		if(macName.CompareTo("Scale") == 0){
			ScriptorVariableNumber sf = scriptor.popScriptValue<ScriptorVariableNumber>();
			if(sf == null){	return	false;}
			setVector(getVector() * sf.getFloat());
			return true;
		}

		// In-place normalize; a zero vector stays zero.
		if(macName.CompareTo("Normalize") == 0){
			setVector(getVector().normalized);
			return true;
		}

		// Pops target, optional duration (default 0) and optional mode name (default ONCE, also
		// used when the name does not parse); only a missing target fails the command.
		if(macName.CompareTo("To") == 0){
			ScriptorVariableVector3 svs = scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber			sf	= scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString			ss	= scriptor.popScriptValue<ScriptorVariableString>();
			if(svs == null)
			{
				return false;
			}
			// データ取得
			Vector3 to_v = svs.getVector();
			float time = (sf != null) ? sf.getFloat() : 0;
			Lerp.MODE lerp_mode = Global.parseEnum<Lerp.MODE>((ss != null) ? ss.getString() : "ONCE", Lerp.MODE.ONCE);
			to(to_v, time, lerp_mode);
			return true;
		}

		// Target is the current value plus the popped offset, fixed at call time: (1,1,1) with
		// (0,2,0) animates toward (1,3,1).
		if(macName.CompareTo("ToAdd") == 0){
			ScriptorVariableVector3 svs = scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber			sf	= scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString			ss	= scriptor.popScriptValue<ScriptorVariableString>();
			if(svs == null)
			{
				return false;
			}
			Vector3 to_v = getVector() + svs.getVector();
			float time = (sf != null) ? sf.getFloat() : 0;
			Lerp.MODE lerp_mode = Global.parseEnum<Lerp.MODE>((ss != null) ? ss.getString() : "ONCE", Lerp.MODE.ONCE);
			to(to_v, time, lerp_mode);
			return true;
		}

		// Points are popped end, control, start, in that order, followed by optional duration and
		// mode; all three points must be present.
		if(macName.CompareTo("Curve") == 0){
			ScriptorVariableVector3 to_svs = scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableVector3 standard_svs = scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableVector3 from_svs = scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber sf = scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString ss = scriptor.popScriptValue<ScriptorVariableString>();
			if(to_svs == null || standard_svs == null || from_svs == null)
			{
				return false;
			}
			// データ取得
			Vector3 to_v = to_svs.getVector();
			Vector3 standard_v = standard_svs.getVector();
			Vector3 from_v = from_svs.getVector();
			float time = (sf != null) ? sf.getFloat() : 0;
			Bezier.MODE curve_mode = Global.parseEnum<Bezier.MODE>((ss != null) ? ss.getString() : "ONCE", Bezier.MODE.ONCE);
			curve(to_v, standard_v, from_v, time, curve_mode);
			return true;
		}

		return	base.execCommand(scriptor,	macName);
	}

	/// <summary>
	/// True if any of the three axes is animating.
	/// </summary>
	public override bool isAnim()
	{
		return	(m_x.isAnim() || m_y.isAnim() || m_z.isAnim() || false);
	}
	/// <summary>
	/// True if any axis reports waiting.
	/// </summary>
	public override bool isWait()
	{
		return	(m_x.isWait() || m_y.isWait() || m_z.isWait() || false);
	}

	// 補間
	public void to(
		Vector3					to,				// 最終的な値
		float							t,				// 補間時間
		Lerp.MODE mode = Lerp.MODE.ONCE	// 補間タイプ
		)
	{
		// Each axis receives its own target component with the shared duration and mode.
		m_x.to(to.x, t, mode);
		m_y.to(to.y, t, mode);
		m_z.to(to.z, t, mode);
	}

	// ベジェ接続
	public void curve(
		Vector3							to,				// 終了地点
		Vector3							standard,	// 制御地点
		Vector3							from,			// 開始地点
		float									t,				// 補間時間
		Bezier.MODE mode = Bezier.MODE.ONCE			// ベジェタイプ
		)
	{
		// Splits the Bezier into three one-dimensional curves, one per axis, sharing duration and
		// mode.
		m_x.curve(to.x, standard.x, from.x, t, mode);
		m_y.curve(to.y, standard.y, from.y, t, mode);
		m_z.curve(to.z, standard.z, from.z, t, mode);
	}

	//------------------------------------------------------------------------------
	// スクリーンスクリプト用コマンド処理
	//------------------------------------------------------------------------------
	public override ScriptorVariableBase calcBool(
		out bool								result,		// 結果出力変数
		ScriptorBase	scriptor	// スクリプト参照
		)
	{
		// Starts false, so operators that do not apply to the operand type give false rather than
		// failing.
		result = false;
		
		OPERATOR op;
		if (!getBoolOperator(out op, scriptor)){	return	null;}

		ScriptorVariableBase prm = scriptor.popScriptValue();
		if (prm == null){	return	null;}

		// Only another Vector3 allows == and !=; with any other type only && and || combine the
		// two truth values.
		switch (prm.getType())
		{
		case	TYPE.VECTOR3 :
			switch (op)
			{
			case	OPERATOR.EQUAL :		result = (getVector() == ((ScriptorVariableVector3)prm).getVector() && true);break;
			case	OPERATOR.NOT_EQUAL :	result = (getVector() != ((ScriptorVariableVector3)prm).getVector() && true);break;
			case	OPERATOR.LOGIC_AND :	result = (getBool() && prm.getBool() && true);	break;
			// Because && binds tighter than ||, the extra && true attaches to prm.getBool() and
			// has no effect.
			case	OPERATOR.LOGIC_OR :		result = (getBool() || prm.getBool() && true);	break;
			}
			break;
		default :
			switch (op)
			{
			default :
				switch (op)
				{
				case	OPERATOR.LOGIC_AND :	result = (getBool() && prm.getBool() && true);	break;
				case	OPERATOR.LOGIC_OR :		result = (getBool() || prm.getBool() && true);	break;
				}
				break;
			}
			break;
		}

		return	new ScriptorVariableInt((result) ? 1 : 0);
	}

	// スクリーンスクリプト用演算子処理
	protected bool getOperator(
		out ScriptorVariableBase.OPERATOR	oper,		// オペレーター
		ScriptorBase	scriptor	// スクリプト参照
		)
	{
		oper = OPERATOR.UNKNOWN;

		// Accepts *, / , + and -; any other token leaves UNKNOWN and returns false.
		String	op = scriptor.m_cs_script.popString(string.Empty);
		switch (op)
		{
		case	"*" :	oper = OPERATOR.MULTI;	break;
		case	"/" :	oper = OPERATOR.DIV;	break;
		case	"+" :	oper = OPERATOR.PLUS;	break;
		case	"-" :	oper = OPERATOR.MINUS;	break;
		default :
			return false;
		}
		return true;
	}

	// スクリーンスクリプト用論理演算子処理
	protected bool getBoolOperator(
		out ScriptorVariableBase.OPERATOR	oper,		// オペレーター
		ScriptorBase	scriptor	// スクリプト参照
		)
	{
		oper = OPERATOR.UNKNOWN;

		// Accepts ==, !=, && and || for calcBool; any other token fails.
		String	op = scriptor.m_cs_script.popString(string.Empty);
		switch (op)
		{
		case	"==" :	oper = OPERATOR.EQUAL;		break;
		case	"!=" :	oper = OPERATOR.NOT_EQUAL;	break;
		case	"&&" :	oper = OPERATOR.LOGIC_AND;	break;
		case	"||" :	oper = OPERATOR.LOGIC_OR;	break;
		default :
			return false;
		}
		return true;
	}

	// 値取得
	protected bool getParam(
		out Vector3							value,		// 値格納
		ScriptorBase	scriptor	// スクリプト参照
		)
	{
		value = Vector3.zero;
		// Each operand must be a Vector3 variable; a missing one fails the parse with value left
		// at zero.
		ScriptorVariableVector3 to = scriptor.popScriptValue<ScriptorVariableVector3>();
		if (to == null){	return	false;}
		value = to.getVector();
		return true;
	}

	// 値計算
	protected bool calcValue(
		out Vector3							ret,		// 値格納
		ScriptorBase	scriptor	// スクリプト参照
		)
	{
		ret = Vector3.zero;

		if (!getParam(out ret, scriptor)){	return	false;}
		// A lone operand is the whole expression and is returned as is.
		if (scriptor.m_cs_script.isParamEnd())
		{
			return	true;
		}

		// Collects operands and operators alternately until isParamEnd; a bad token anywhere
		// aborts and returns false.
		List<Vector3>	prmList = new List<Vector3>();
		List<OPERATOR>	opList = new List<OPERATOR>();
		Vector3							tmp;
		
		prmList.Add(ret);
		
		while (!scriptor.m_cs_script.isParamEnd())
		{
			OPERATOR op;
			if (!getOperator(out op, scriptor)){	return false;}
			opList.Add(op);

			if (!getParam(out tmp, scriptor)){	return	false;}
			prmList.Add(tmp);
		}

	    // 演算子優先度通りに計算
		while (prmList.Count >= 2)
		{
			// プライオリティ処理
			int proc_index = 0;
			// Chooses the leftmost operator with the smallest OPERATOR value and stops early once
			// the choice is MULTI, so precedence follows the enum's declared order.
			for (int loop = 1; loop < opList.Count; loop++)
			{
				if (opList[proc_index] == OPERATOR.MULTI)	{	break;}
				if (opList[loop] < opList[proc_index])
				{
					proc_index = loop;
				}
			}

			// 演算子毎の処理
			switch(opList[proc_index])
			{
			// * and / act component by component, e.g. (2,4,6)/(2,2,3) gives (1,2,2); a zero
			// divisor component gives infinity or NaN rather than throwing.
			case	OPERATOR.MULTI :	tmp = new Vector3(prmList[proc_index].x * prmList[proc_index+1].x, prmList[proc_index].y * prmList[proc_index+1].y, prmList[proc_index].z * prmList[proc_index+1].z);			break;
			case	OPERATOR.DIV :		tmp = new Vector3(prmList[proc_index].x / prmList[proc_index+1].x, prmList[proc_index].y / prmList[proc_index+1].y, prmList[proc_index].z / prmList[proc_index+1].z);			break;
			case	OPERATOR.PLUS :		tmp = prmList[proc_index] + prmList[proc_index+1];			break;
			case	OPERATOR.MINUS :	tmp = prmList[proc_index] - prmList[proc_index+1];			break;
			default :
				return	false;
			}

			// 計算終了した箇所を削除して値をセットして処理終了
			prmList.RemoveAt(proc_index+1);
			// proc_index+1 is already removed, so this drops the left operand at the same index;
			// the result is then inserted there and the used operator removed, keeping both lists
			// aligned.
			prmList.RemoveAt(proc_index);
			prmList.Insert(proc_index, tmp);
			opList.RemoveAt(proc_index);
		}
		// After n operators have been folded, exactly one operand remains and becomes the result.
		ret = prmList[0];
		
		return	true;
	}
}
