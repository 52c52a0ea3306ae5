/// <summary>
/// Base type for values held by the script system, tagged with TYPE so callers can tell which
/// subclass they have. Every virtual here returns a neutral result: invalid, type NONE, an empty
/// string, a null lookup, a command not handled, a false calculation, and no animation or wait.
/// Subclasses override only what they support.
/// </summary>
public class ScriptorVariableBase {

	public enum TYPE {
		NONE		= 0,
		INT,
		LONG,
		FLOAT,
		DOUBLE,
		STRING,
		VECTOR2,
		VECTOR3,
		VECTOR4,
		GAMEOBJECT,
		MODEL,
		FX,
		IMAGE,
		LABEL,
		COUNTER,
		WINDOW,
		TOUCH_SCREEN,
		CHARCTER,
		MOVIE,
		UI,
		EXPLORE_TALK,
		EXPLORE_TREASURE,
		EXPLORE_CARDGET,
		EXPLORE_SPHEREGET,
		EXPLORE_CRYSTAL,
		EXPLORE_ITEMGET,
		EXPLORE_ITEMGETNUM,
		EXPLORE_MEETWINDOW,
		EXPLORE_LOVE,
		RESULTCMD
	}

    /// <summary>
    /// Binary operators that subclasses can match in their own calculations; the symbol beside each
    /// entry is the one it stands for.
    /// </summary>
    protected enum OPERATOR {
        UNKNOWN = 0,

        MULTI,  // *
        DIV,    // /
        SURPLUS,    // %
        PLUS,   // +
        MINUS,  // -

        L_SHIFT,    // <<
        R_SHIFT,    // >>

        LESS,       // <
        GREATER,    // >
        LESS_EQUAL,     // <=
        GREATER_EQUAL,  // >=
        EQUAL,      // ==
        NOT_EQUAL,  // !=

        AND,    // &
        NOR,    // ^
        OR,     // |

        LOGIC_AND,      // &&
        LOGIC_OR,       // ||
    }

    // string.CompareTo の一致結果.
    protected const int CMP_EQ = 0;

    // コンストラクタ
    public ScriptorVariableBase() {
    }
    // リリース
    public virtual void	release() {
    }
    // 状態の取得
    public virtual bool isValid() {
        // getBool is built on isValid, so for the base class it also returns false.
        return false;
    }
    // 更新
    public virtual void	update(float deltaTime) {
    }
    // 種別の取得
    public virtual TYPE	getType() {
        return TYPE.NONE;
    }
    // 値の取得
    public virtual bool  getBool()	{ return ( isValid() ) ? true : false; }

    public virtual string getString() {
        return string.Empty;
    }
    // 参照した値を返す
    public virtual ScriptorVariableBase	getValue(string name) {
        return null;
    }
    // コマンドの実行
    public virtual bool	execCommand(ScriptorBase scriptor, string cmd) {
        // False means the command was not recognized. Subclasses pass unknown command names down
        // to here, so false reaches the caller.
        return false;
    }
    // 計算をしてしまう（&&などの計算できないものは実行しない）
    public virtual ScriptorVariableBase	calcBool(out bool result, ScriptorBase scriptor) {
        // The out value must be set on every path; the base leaves it false and returns no result
        // variable.
        result = false;
        return null;
    }
    // 演出
    public virtual bool	isAnim() {
        return false;
    }
    // ウェイト
    public virtual bool	isWait() {
        return false;
    }
    /// <summary>
    /// Separate from isWait; ScriptorMgr keeps an invalid scriptor alive while its isWaitAsyncLoad
    /// reports true.
    /// </summary>
    public virtual bool isWaitAsync() {
        return false;
    }
};
