using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Each key loaded from the effect CSV carries exactly one parameter, and unknown type text becomes
/// SE_PLAY.
/// </summary>
public class KeyEvent
{
	/// <summary>
	/// キータイプ.
	/// </summary>
	public enum TYPE {
		SE_PLAY, SE_STOP
	}

    /// <summary>
    /// キー発動時間.
    /// </summary>
    public float time;
	/// <summary>
	/// キータイプ.
	/// </summary>
	public TYPE type;
	/// <summary>
	/// キーパラメータリスト.
	/// </summary>
	public List<int> param_list = new List<int>();
}
