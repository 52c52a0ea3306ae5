using UnityEngine;

/// <summary>
/// I択式のスクリプタ`ウィンドウ.
/// </summary>
public class ScriptorWindowBase : INSMonoBehaviour {
	// PlayMaker のスクリプタ`ウィンドウ用グル`プ
	public GameObject	Label_Title;

	// 表示するE
	public GameObject	Label_Text;

	// I丹启ⅳ
	public GameObject	Btn01;
	public GameObject	Btn02;
	public GameObject	Btn03;
}
