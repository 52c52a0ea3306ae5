/*
 * Holds a script number as a double and evaluates assignment expressions for it. The value a
 * caller reads is the stored value plus the current shake offset. update advances the linear
 * interpolation, then the shake, then the Bezier interpolation, and both interpolations overwrite
 * the stored value. Every typed setter goes through setDouble, which stops both interpolations but
 * leaves the shake running. The "=" command pops one operand and then alternating operator and
 * operand tokens until the end of the line. It folds them by priority and stores the result only
 * if every token was accepted.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// double型変数
/// </summary>
public class ScriptorVariableDouble : ScriptorVariableNumber
{
    ////////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////////
    /// <summary>変数</summary>
    protected double m_val = 0;

    ////////////////////////////////////////
    // メンバ関数
    ////////////////////////////////////////
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jikken">初期値</param>
    public ScriptorVariableDouble(double jikken = 0)
    {
        // setDouble stops the interpolations but does not touch the shake, so the shake is reset
        // here as well. A new variable therefore starts with no offset.
        setDouble(jikken);
        m_shake.reset();
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="kaiten"></param>
    public override void update(float kaiten)
    {
        // Nothing advances while the variable is not valid, so any running interpolation or shake
        // pauses instead of ending.
        if(!isValid())
        {
            return;
        }

        // 補完中
        if(!m_lerp.isEnd())
        {
            // While the linear interpolation runs, it replaces m_val on each update, so a direct
            // write only holds once setDouble has reset it.
            m_lerp.update(kaiten);
            m_val = m_lerp.getValue();
        }

        // シェイク中
        if(m_shake.isValid())
        {
            // A running shake is stepped by kaiten. Once it ends it is reset, so getDouble stops
            // adding its offset.
            if(!m_shake.isEnd())
            {
                m_shake.update(kaiten);
            }
            else
            {
                m_shake.reset();
            }
        }

        // ベジェ補完中
        if(!m_bezier.isEnd())
        {
            // The Bezier step comes after the linear step. If both are running, the Bezier value
            // is what m_val holds after this update.
            m_bezier.update(kaiten);
            m_val = m_bezier.getValue();
        }
    }
    
    /// <summary>
    /// 型を返す
    /// </summary>
    /// <returns></returns>
    public override TYPE getType()
    {
        return TYPE.DOUBLE;
    }

    /// <summary>
    /// あるかないか
    /// </summary>
    /// <returns></returns>
    public override bool getBool()
    {
        // The test reads through getDouble, so a shake offset can make a stored zero count as
        // true. NaN is not equal to 0, so NaN also gives true.
        return (getDouble() == 0) ? false : true;
    }

    /// <summary>
    /// 文字列で取得
    /// </summary>
    /// <returns></returns>
    public override string getString()
    {
        // double.ToString uses the current culture, so 1.5 can come out as "1,5".
        return this.getDouble().ToString();
    }

    /// <summary>
    /// 整数で取得
    /// </summary>
    /// <returns></returns>
    public override int getInt()
    {
        // The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
        return (int) getDouble();
    }

    /// <summary>
    /// 整数で書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setInt(int value)
    {
        // Every int is represented exactly in double.
        setDouble((double)value);
    }
    
    /// <summary>
    /// longで取得
    /// </summary>
    /// <returns></returns>
    public override long getLong()
    {
        return (long)getDouble();
    }

    /// <summary>
    /// longで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setLong(long value)
    {
        // The value is converted to double, so longs keep about 15 significant digits.
        setDouble((double)value);
    }

    /// <summary>
    /// floatで取得
    /// </summary>
    /// <returns></returns>
    public override float getFloat()
    {
        // The value is rounded to the nearest float, so only about 7 significant digits survive.
        return (float)getDouble();
    }

    /// <summary>
    /// floatで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setFloat(float value)
    {
        setDouble((double) value);
    }
    
    /// <summary>
    /// doubleで取得
    /// </summary>
    /// <returns></returns>
    public override double getDouble()
    {
        // Every getter in this class ends here, so each reading includes the shake offset that is
        // current at that moment.
        return m_val + m_shake.getValue();
    }

    /// <summary>
    /// doubleで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setDouble(double value)
    {
        // Resetting both interpolations stops update from overwriting the written value. The shake
        // keeps running on top of it.
        m_val = value;
        m_lerp.reset();
        m_bezier.reset();
    }

    /// <summary>
    /// コマンドをサポートする
    /// </summary>
    /// <param name="scriptor"></param>
    /// <param name="command"></param>
    /// <returns></returns>
    public override bool execCommand(ScriptorBase scriptor, string command)
    {
        // 代入
        if(command.CompareTo("=") == 0)
        {
            double val;
            // If any token fails, this returns false before setDouble, so the variable keeps its
            // old value.
            if (!calcValue(out val, scriptor))
            {
                return false;
            }

            setDouble(val);

            return true;
        }
        
        // Any command other than "=" is left to the base class.
        return base.execCommand(scriptor, command);
    }

    /// <summary>
    /// オペレータ取得
    /// </summary>
    /// <param name="op"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool getOperator(out OPERATOR op, ScriptorBase scriptor)
    {
        op = OPERATOR.UNKNOWN;
        // Exactly one token is read. Only *, /, + and - are accepted, and any other text fails the
        // whole expression.
        string operatorStr = scriptor.m_cs_script.popString();

        switch (operatorStr)
        {
            case "*":
                op = OPERATOR.MULTI;
                break;
            case "/":
                op = OPERATOR.DIV;
                break;
            case "+":
                op = OPERATOR.PLUS;
                break;
            case "-":
                op = OPERATOR.MINUS;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// パラメーター取得
    /// </summary>
    /// <param name="val"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool getParam(out double val, ScriptorBase scriptor)
    {
        val = 0;

        ScriptorVariableNumber number;

        // The operand is read through getDouble, so a long or float operand is widened and
        // includes its own shake offset.
        number = scriptor.popScriptValue<ScriptorVariableNumber>();
        if (number == null)
        {
            return false;
        }

        val = number.getDouble();

        return true;
    }

    /// <summary>
    /// 演算
    /// </summary>
    /// <param name="result"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool calcValue(out double result, ScriptorBase scriptor)
    {
        result = 0;

        // 左辺取得
        if (!getParam(out result, scriptor))
        {
            return false;
        }

        // 改行まで来ていたらこれで終了
        if (scriptor.m_cs_script.isParamEnd())
        {
            return true;
        }

        // 改行まで計算を行う
        List<double> prameter = new List<double>();
        List<OPERATOR> operatorTable = new List<OPERATOR>();
        prameter.Add(result);
        double tmp;

        // 全部の数値と演算子を取得
        while (!scriptor.m_cs_script.isParamEnd())
        {
            OPERATOR op;

            // オペレータ取得
            if (!getOperator(out op, scriptor))
            {
                return false;
            }
            operatorTable.Add(op);

            // パラメータ取得
            if (!getParam(out tmp, scriptor))
            {
                return false;
            }
            prameter.Add(tmp);
        }

        // 実際に計算する
        while (prameter.Count >= 2)
        {
            int index = 0;

            // 演算子のもっとも優先されるindex取得
            for (int i = 1; i < operatorTable.Count; i++)
            {
                if (operatorTable[index] == OPERATOR.MULTI)
                {
                    break;
                }
                else if (getPriority(operatorTable[i]) < getPriority(operatorTable[index]))
                {
                    index = i;
                }
            }

            // 演算子ごとに式を立てる
            switch (operatorTable[index])
            {
                case OPERATOR.MULTI:
                    tmp = prameter[index] * prameter[index + 1];
                    break;
                case OPERATOR.DIV:
                    // Double division by zero raises no exception and yields infinity or NaN.
                    tmp = prameter[index] / prameter[index + 1];
                    break;
                case OPERATOR.PLUS:
                    tmp = prameter[index] + prameter[index + 1];
                    break;
                case OPERATOR.MINUS:
                    tmp = prameter[index] - prameter[index + 1];
                    break;
                default:
                    return false;
            }

            // 計算に使ったパラメータを削除する
            prameter.RemoveAt(index + 1);
            prameter.RemoveAt(index);
            prameter.Insert(index, tmp);

            // 計算に使った演算子を削除する
            operatorTable.RemoveAt(index);
        }

        // パラメータとオペレータのリストは
        // パラメータもオペレータも１つになっているのが理想
        // 全てを処理しきれていなければ正しく演算が行われていない
        result = prameter[0];
        return true;
    }

    /// <summary>
    /// 演算子の優先順位取得（小さいほど優先）
    /// </summary>
    /// <param name="op"></param>
    /// <returns></returns>
    private static int getPriority(OPERATOR op)
    {
        // * and / rank 0 and + and - rank 1, so multiplication and division are folded first.
        return (op == OPERATOR.PLUS || op == OPERATOR.MINUS) ? 1 : 0;
    }
}
