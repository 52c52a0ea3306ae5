/*
 * Holds a script string and handles the commands that build it. "=" concatenates operands joined
 * by "+", turning any variable into text. "Table" pops three numeric indices plus replacement
 * values and asks StrTable.format for the text. "Fmt" pops a format string plus values and applies
 * string.Format. Replacement values keep their type as long, double or string, so numeric format
 * specifiers still work. calcBool pops an operator and a right-hand value. It compares strings
 * with the six relational operators and applies && and || to any type, returning the outcome as a
 * new int variable.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 文字列変数
/// </summary>
public class ScriptorVariableString : ScriptorVariableBase
{
    ////////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////////
    /// <summary>値</summary>
    protected string m_val = "";

    ////////////////////////////////////////
    // メンバ関数
    ////////////////////////////////////////
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jikken">初期値</param>
    public ScriptorVariableString(string jikken = "")
    {
        // Default construction stores the empty string given as the parameter default.
        setString(jikken);
    }

    /// <summary>
    /// 動くかどうか
    /// </summary>
    /// <returns></returns>
    public override bool isValid()
    {
        // A string variable always reports itself as valid.
        return true;
    }

    /// <summary>
    /// 型を返す
    /// </summary>
    /// <returns></returns>
    public override TYPE getType()
    {
        return TYPE.STRING;
    }

    /// <summary>
    /// あるかないか
    /// </summary>
    /// <returns></returns>
    public override bool getBool()
    {
        // bool.TryParse accepts "True" or "False", ignoring case and surrounding whitespace. Any
        // other text counts as present when it is not empty.
        bool parsed;
        if (bool.TryParse(m_val, out parsed))
        {
            return parsed;
        }
        return !string.IsNullOrEmpty(m_val);
    }

    /// <summary>
    /// 文字列で取得
    /// </summary>
    /// <returns></returns>
    public override string getString()
    {
        // This returns the stored text unchanged, with no shake or interpolation involved.
        return m_val;
    }

    /// <summary>
    /// 書き込み
    /// </summary>
    /// <param name="value"></param>
    public void setString(string value)
    {
        m_val = value;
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
            string val;
            // When parsing fails, the method returns false and the old text is kept.
            if(!calcValue(out val, scriptor))
            {
                return false;
            }

            setString(val);

            return true;
        }
        // 世界観のフォーマットで文字列取得
        else if(command.CompareTo("Table") == 0)
        {
            // The first three popped values must be numbers and are taken in order as totalDoc,
            // blockIndex and index. If any of them is null, the command fails.
            ScriptorVariableNumber totalDoc = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableNumber blockIndex = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableNumber index = scriptor.popScriptValue<ScriptorVariableNumber>();
            if (totalDoc == null || blockIndex == null || index == null)
            {
                return false;
            }

            List<object> replaceList = new List<object>();
            // All remaining values are popped until popScriptValue returns null, and they become
            // replacements in pop order.
            for(;;)
            {
                ScriptorVariableBase param = scriptor.popScriptValue();
                if(param == null)
                {
                    break;
                }

                // Integer types are passed as long and floating types as double, so the formatter
                // can apply numeric formatting. Anything else is passed as its text.
                if(param.getType() == TYPE.INT || param.getType() == TYPE.LONG)
                {
                    replaceList.Add(((ScriptorVariableNumber)param).getLong());
                }
                else if(param.getType() == TYPE.FLOAT || param.getType() == TYPE.DOUBLE)
                {
                    replaceList.Add(((ScriptorVariableNumber)param).getDouble());
                }
                else
                {
                    replaceList.Add(param.getString());
                }
            }

            // Each index is passed through the variable's getInt, so a fractional index is
            // truncated toward zero.
            setString(StrTable.format(
                totalDoc.getInt(),
                blockIndex.getInt(),
                index.getInt(),
                replaceList.ToArray()));

            return true;
        }
        // フォーマット付き文字列
        else if (command.CompareTo("Fmt") == 0)
        {
            // The format must be a string variable. A missing one or another type fails before any
            // replacements are popped.
            ScriptorVariableString formatStr = scriptor.popScriptValue<ScriptorVariableString>();
            if (formatStr == null)
            {
                return false;
            }

            List<object> replaceList = new List<object>();
            for(;;)
            {
                ScriptorVariableBase param = scriptor.popScriptValue();
                if(param == null)
                {
                    break;
                }

                if(param.getType() == TYPE.INT || param.getType() == TYPE.LONG)
                {
                    replaceList.Add(((ScriptorVariableNumber)param).getLong());
                }
                else if(param.getType() == TYPE.FLOAT || param.getType() == TYPE.DOUBLE)
                {
                    replaceList.Add(((ScriptorVariableNumber)param).getDouble());
                }
                else
                {
                    replaceList.Add(param.getString());
                }
            }

            // string.Format throws FormatException when a placeholder index is not below the
            // number of replacements. Format "{0}+{1}" with 3 and 2.5 gives "3+2.5" in a culture
            // that uses a dot.
            setString(string.Format(formatStr.getString(), replaceList.ToArray()));
            return true;
        }

        return base.execCommand(scriptor, command);
    }

    /// <summary>
    /// 論理演算
    /// </summary>
    /// <param name="result"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    public override ScriptorVariableBase calcBool(out bool result, ScriptorBase scriptor)
    {
        // The result is false until an operator below sets it. Failure returns null instead of a
        // value.
        result = false;
        OPERATOR op;

        // オペレーター取得
        if (!getBoolOperator(out op, scriptor))
        {
            return null;
        }

        // 右辺取得
        ScriptorVariableBase param = scriptor.popScriptValue();
        // The right-hand side may be of any type, but the type decides which operators take
        // effect.
        if(param == null)
        {
            return null;
        }

        // 右辺と左辺の型が同じでないといけない
        if(param.getType() == TYPE.STRING)
        {
            switch(op)
            {
            case OPERATOR.LESS:
                // string.CompareTo uses a culture-aware comparison, so "apple" < "banana" is true.
                // The order of letters follows the current culture rather than raw character
                // codes.
                result = ((getString().CompareTo(param.getString()) < 0) ? true : false);
                break;
            case OPERATOR.GREATER:
                result = ((getString().CompareTo(param.getString()) > 0) ? true : false);
                break;
            case OPERATOR.LESS_EQUAL:
                result = ((getString().CompareTo(param.getString()) <= 0) ? true : false);
                break;
            case OPERATOR.GREATER_EQUAL:
                result = ((getString().CompareTo(param.getString()) >= 0) ? true : false);
                break;
            case OPERATOR.EQUAL:
                result = ((getString().CompareTo(param.getString()) == 0) ? true : false);
                break;
            case OPERATOR.NOT_EQUAL:
                result = ((getString().CompareTo(param.getString()) != 0) ? true : false);
                break;
            case OPERATOR.LOGIC_AND:
                // Both sides go through getBool. For strings, true or false text is read as such
                // and any other non-empty text counts as true.
                result = ((getBool() && param.getBool()) ? true : false);
                break;
            case OPERATOR.LOGIC_OR:
                result = ((getBool() || param.getBool()) ? true : false);
                break;
            }
        }
        else
        {
            // With a non-string right-hand side, only && and || are evaluated. A relational
            // operator leaves the result false.
            switch(op)
            {
            case OPERATOR.LOGIC_AND:
                result = ((getBool() && param.getBool()) ? true : false);
                break;
            case OPERATOR.LOGIC_OR:
                result = ((getBool() || param.getBool()) ? true : false);
                break;
            }
        }

        // The outcome is returned as a new int variable holding 1 or 0, and this variable is left
        // unchanged.
        return new ScriptorVariableInt((result) ? 1 : 0);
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
        // Only "+" is accepted between string operands, and any other token fails the assignment.
        string operatorStr = scriptor.m_cs_script.popString();

        switch (operatorStr)
        {
            case "+":
                op = OPERATOR.PLUS;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// 論理演算子を取得
    /// </summary>
    /// <param name="op"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool getBoolOperator(out OPERATOR op, ScriptorBase scriptor)
    {
        op = OPERATOR.UNKNOWN;
        // Eight comparison and logic tokens are recognised, and any other token makes calcBool
        // return null.
        string operatorStr = scriptor.m_cs_script.popString();

        switch (operatorStr)
        {
            case "<":
                op = OPERATOR.LESS;
                break;
            case ">":
                op = OPERATOR.GREATER;
                break;
            case "<=":
                op = OPERATOR.LESS_EQUAL;
                break;
            case ">=":
                op = OPERATOR.GREATER_EQUAL;
                break;
            case "==":
                op = OPERATOR.EQUAL;
                break;
            case "!=":
                op = OPERATOR.NOT_EQUAL;
                break;
            case "&&":
                op = OPERATOR.LOGIC_AND;
                break;
            case "||":
                op = OPERATOR.LOGIC_OR;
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
    protected bool getParam(out string val, ScriptorBase scriptor)
    {
        val = "";

        ScriptorVariableBase param;

        // Any variable type is accepted and converted with its own getString, so a number joins
        // the text in its formatted form.
        param = scriptor.popScriptValue();
        if (param == null)
        {
            return false;
        }

        val = param.getString();

        return true;
    }

    /// <summary>
    /// 演算
    /// </summary>
    /// <param name="result"></param>
    /// <param name="scriptor"></param>
    /// <returns></returns>
    protected bool calcValue(out string result, ScriptorBase scriptor)
    {
        result = "";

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
        List<string> prameter = new List<string>();
        List<OPERATOR> operatorTable = new List<OPERATOR>();
        prameter.Add(result);
        string tmp;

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
                else if (operatorTable[i] < operatorTable[index])
                {
                    index = i;
                }
            }

            // 演算子ごとに式を立てる
            switch (operatorTable[index])
            {
                case OPERATOR.PLUS:
                    // Concatenation: "Score:" + 10 gives "Score:10".
                    tmp = prameter[index] + prameter[index + 1];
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
}
