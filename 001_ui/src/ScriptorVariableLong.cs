/*
 * Holds a script number as a long integer and evaluates integer expressions with arithmetic, shift
 * and bitwise operators. A reading is the stored long plus the shake offset, whose fraction is
 * dropped. Interpolation results and float or double writes are truncated toward zero before they
 * are stored. Every write goes through setLong, which stops both interpolations. The "=" command
 * parses tokens to the end of the line and folds them by a five-level priority table in long
 * arithmetic.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// long型変数
/// </summary>
public class ScriptorVariableLong : ScriptorVariableNumber
{
    ////////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////////
    /// <summary>変数</summary>
    protected long m_val = 0;

    ////////////////////////////////////////
    // メンバ関数
    ////////////////////////////////////////
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jikken">初期値</param>
    public ScriptorVariableLong(long jikken = 0)
    {
        // setLong does not reset the shake, so it is reset here to start without an offset.
        setLong(jikken);
        m_shake.reset();
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="kaiten"></param>
    public override void update(float kaiten)
    {
        // Updates are skipped entirely while the variable is not valid.
        if(!isValid())
        {
            return;
        }

        // 補完中
        if(!m_lerp.isEnd())
        {
            m_lerp.update(kaiten);
            // Interpolated values are truncated toward zero, so 2.9 is stored as 2 and the value
            // moves in whole steps.
            m_val = (long)m_lerp.getValue();
        }

        // シェイク中
        if(m_shake.isValid())
        {
            // A finished shake is reset, which stops it from adding to getLong.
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
            // The Bezier step runs last, so its value wins over the linear step within one update.
            m_val = (long)m_bezier.getValue();
        }
    }
    
    /// <summary>
    /// 型を返す
    /// </summary>
    /// <returns></returns>
    public override TYPE getType()
    {
        return TYPE.LONG;
    }

    /// <summary>
    /// あるかないか
    /// </summary>
    /// <returns></returns>
    public override bool getBool()
    {
        // Zero counts as false, after the shake offset has been added.
        return (getLong() == 0) ? false : true;
    }

    /// <summary>
    /// 文字列で取得
    /// </summary>
    /// <returns></returns>
    public override string getString()
    {
        return this.getLong().ToString();
    }

    /// <summary>
    /// 整数で取得
    /// </summary>
    /// <returns></returns>
    public override int getInt()
    {
        // The conversion to int keeps only the low 32 bits when the long is out of int range,
        // unless overflow checking is on.
        return (int) getLong();
    }

    /// <summary>
    /// 整数で書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setInt(int value)
    {
        // Every int fits in a long, so the write is exact.
        setLong(value);
    }
    
    /// <summary>
    /// longで取得
    /// </summary>
    /// <returns></returns>
    public override long getLong()
    {
        // The shake offset is cast to long, which drops its fraction: an offset of 0.8 adds
        // nothing.
        return m_val + (long)m_shake.getValue();
    }

    /// <summary>
    /// longで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setLong(long value)
    {
        m_val = value;
        m_lerp.reset();
        m_bezier.reset();
    }

    /// <summary>
    /// floatで取得
    /// </summary>
    /// <returns></returns>
    public override float getFloat()
    {
        // The implicit conversion to float rounds longs that need more than 24 significant bits.
        return getLong();
    }

    /// <summary>
    /// floatで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setFloat(float value)
    {
        // The cast truncates toward zero: 2.9f becomes 2 and -2.9f becomes -2.
        setLong((long) value);
    }
    
    /// <summary>
    /// doubleで取得
    /// </summary>
    /// <returns></returns>
    public override double getDouble()
    {
        return getLong();
    }

    /// <summary>
    /// doubleで書き込み
    /// </summary>
    /// <param name="value"></param>
    public override void setDouble(double value)
    {
        // The double is truncated toward zero in the same way before it is stored.
        setLong((long)value);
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
            long val;
            // A failed parse leaves the stored value unchanged and returns false.
            if (!calcValue(out val, scriptor))
            {
                return false;
            }

            setLong(val);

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
        // Ten operator tokens are recognised, including % and the shift and bitwise symbols. Any
        // other token fails the whole expression.
        string operatorStr = scriptor.m_cs_script.popString();

        switch (operatorStr)
        {
            case "*":
                op = OPERATOR.MULTI;
                break;
            case "/":
                op = OPERATOR.DIV;
                break;
            case "%":
                op = OPERATOR.SURPLUS;
                break;
            case "+":
                op = OPERATOR.PLUS;
                break;
            case "-":
                op = OPERATOR.MINUS;
                break;
            case "<<":
                op = OPERATOR.L_SHIFT;
                break;
            case ">>":
                op = OPERATOR.R_SHIFT;
                break;
            case "&":
                op = OPERATOR.AND;
                break;
            case "^":
                // The "^" token is stored as OPERATOR.NOR and evaluated further down with C#'s
                // exclusive-or operator.
                op = OPERATOR.NOR;
                break;
            case "|":
                op = OPERATOR.OR;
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
    protected bool getParam(out long val, ScriptorBase scriptor)
    {
        val = 0;

        ScriptorVariableNumber number;

        // Operands are read with getLong, so a float or double operand is truncated, and 2.5
        // contributes 2.
        number = scriptor.popScriptValue<ScriptorVariableNumber>();
        if (number == null)
        {
            return false;
        }

        val = number.getLong();

        return true;
    }

    /// <summary>
    /// 演算
    /// </summary>
    /// <param name="result"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool calcValue(out long result, ScriptorBase scriptor)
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
        List<long> prameter = new List<long>();
        List<OPERATOR> operatorTable = new List<OPERATOR>();
        prameter.Add(result);
        long tmp;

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
                    // Integer division truncates toward zero (7 / 2 = 3, -7 / 2 = -3). A zero
                    // divisor throws DivideByZeroException, and so does % below.
                    tmp = prameter[index] / prameter[index + 1];
                    break;
                case OPERATOR.SURPLUS:
                    tmp = prameter[index] % prameter[index + 1];
                    break;
                case OPERATOR.PLUS:
                    tmp = prameter[index] + prameter[index + 1];
                    break;
                case OPERATOR.MINUS:
                    tmp = prameter[index] - prameter[index + 1];
                    break;
                case OPERATOR.L_SHIFT:
                    // The count is cast to int, and C# uses only its low six bits for a long, so 1
                    // << 64 gives 1.
                    tmp = prameter[index] << (int)prameter[index + 1];
                    break;
                case OPERATOR.R_SHIFT:
                    // Right shift on a signed long keeps the sign: -8 >> 1 gives -4.
                    tmp = prameter[index] >> (int)prameter[index + 1];
                    break;
                case OPERATOR.AND:
                    tmp = prameter[index] & prameter[index + 1];
                    break;
                case OPERATOR.NOR:
                    // Exclusive or: 6 ^ 3 gives 5.
                    tmp = prameter[index] ^ prameter[index + 1];
                    break;
                case OPERATOR.OR:
                    tmp = prameter[index] | prameter[index + 1];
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
        // Ranks run from 0 to 5 in the order *, / and %, then + and -, then shifts, then &, then
        // ^, and | falls to the default rank of 5 as the loosest.
        switch (op)
        {
            case OPERATOR.MULTI:
            case OPERATOR.DIV:
            case OPERATOR.SURPLUS:
                return 0;
            case OPERATOR.PLUS:
            case OPERATOR.MINUS:
                return 1;
            case OPERATOR.L_SHIFT:
            case OPERATOR.R_SHIFT:
                return 2;
            case OPERATOR.AND:
                return 3;
            case OPERATOR.NOR:
                return 4;
            default:
                return 5;
        }
    }
}
