/*
 * Holds a script number as a float and evaluates assignment expressions for it. A reading is the
 * stored float plus the current shake offset. Interpolated values from the linear and Bezier steps
 * are narrowed to float when update stores them. Integer and double writes are converted and
 * funnelled into setFloat, which stops both interpolations. The "=" command parses operand and
 * operator tokens to the end of the line, folds them by priority in float arithmetic, and assigns
 * only on full success.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// float型変数
/// </summary>
public class ScriptorVariableFloat : ScriptorVariableNumber
{
    ////////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////////
    /// <summary>値</summary>
    protected float m_val = 0;

    ////////////////////////////////////////
    // メンバ関数
    ////////////////////////////////////////

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jikken">初期値</param>
    public ScriptorVariableFloat(float jikken = 0)
    {
        // The shake is reset separately because setFloat leaves it alone, so the variable starts
        // without an offset.
        setFloat(jikken);
        m_shake.reset();
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="kaiten"></param>
    public override void update(float kaiten)
    {
        // An invalid variable is frozen: interpolation and shake neither advance nor end.
        if (!isValid())
        {
            return;
        }

        // 補完中
        if (!m_lerp.isEnd())
        {
            m_lerp.update(kaiten);
            // The interpolated value is narrowed to float before it is stored, so precision beyond
            // about 7 digits is lost.
            m_val = (float)m_lerp.getValue();
        }

        // シェイク中
        if (m_shake.isValid())
        {
            // Once the shake has ended it is reset, which removes its offset from getFloat.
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
            m_bezier.update(kaiten);
            // This runs after the linear step, so the Bezier value overrides it when both are
            // active.
            m_val = (float)m_bezier.getValue();
        }
    }
    
    /// <summary>
    /// 型を返す
    /// </summary>
    /// <returns></returns>
    public override TYPE getType()
    {
        return TYPE.FLOAT;
    }

    /// <summary>
    /// あるかないか
    /// </summary>
    /// <returns></returns>
    public override bool getBool()
    {
        // A shake offset can make a stored zero read as true for a moment.
        return (getFloat() == 0) ? false : true;
    }

    /// <summary>
    /// 文字列で取得
    /// </summary>
    /// <returns></returns>
    public override string getString()
    {
        // Formatting follows the current culture, so the decimal separator can differ between
        // machines.
        return this.getFloat().ToString();
    }

    /// <summary>
    /// 整数で取得
    /// </summary>
    /// <returns></returns>
    public override int getInt()
    {
        // The cast truncates toward zero: 3.9f gives 3.
        return (int)getFloat();
    }

    /// <summary>
    /// 整数で書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setInt(int value)
    {
        // The int is converted implicitly to float. Values above 2^24 may round, so 16777217 is
        // stored as 16777216.
        setFloat(value);
    }
    
    /// <summary>
    /// longで取得
    /// </summary>
    /// <returns></returns>
    public override long getLong()
    {
        return (long)getFloat();
    }

    /// <summary>
    /// longで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setLong(long value)
    {
        // A long loses precision in the same way once it exceeds 24 significant bits.
        setFloat(value);
    }

    /// <summary>
    /// floatで取得
    /// </summary>
    /// <returns></returns>
    public override float getFloat()
    {
        // Every getter here funnels through this sum of the stored value and the shake offset.
        return m_val + m_shake.getValue();
    }

    /// <summary>
    /// floatで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setFloat(float value)
    {
        m_val = value;
        m_lerp.reset();
        m_bezier.reset();
    }

    /// <summary>
    /// doubleで取得
    /// </summary>
    /// <returns></returns>
    public override double getDouble()
    {
        // Widening exposes float rounding: 0.1f reads back as about 0.100000001490116.
        return getFloat();
    }

    /// <summary>
    /// doubleで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setDouble(double value)
    {
        // The double is narrowed to float before it is stored, so extra precision is dropped.
        setFloat((float)value);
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
        if (command.CompareTo("=") == 0)
        {
            float val;
            // If parsing fails, the method returns false without calling setFloat, and the old
            // value stays.
            if (!calcValue(out val, scriptor))
            {
                return false;
            }

            setFloat(val);

            return true;
        }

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
        // Only *, /, + and - are recognised, and any other token fails the expression.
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
    protected bool getParam(out float val, ScriptorBase scriptor)
    {
        val = 0;

        ScriptorVariableNumber number;

        // Operands are read with getFloat, so a double or long operand is narrowed before any
        // arithmetic.
        number = scriptor.popScriptValue<ScriptorVariableNumber>();
        if (number == null)
        {
            return false;
        }

        val = number.getFloat();

        return true;
    }

    /// <summary>
    /// 演算
    /// </summary>
    /// <param name="result"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool calcValue(out float result, ScriptorBase scriptor)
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
        List<float> prameter = new List<float>();
        List<OPERATOR> operatorTable = new List<OPERATOR>();
        prameter.Add(result);
        float tmp;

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
                    // Float division by zero gives infinity or NaN rather than throwing.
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
        // Multiplicative operators rank 0 and additive ones rank 1.
        return (op == OPERATOR.PLUS || op == OPERATOR.MINUS) ? 1 : 0;
    }
}
