/*
 * A variant of the CmnWindow06 dialog with its own prefab and component. It keeps the inherited
 * setters and button handling but replaces the creation descriptor and the initialization.
 */
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindow08 : CmnWindow06	{
	
	/// <summary>
	/// Hides the base create with new and repeats its steps; only the prefab name and the component
	/// type fetched differ.
	/// </summary>
	public static new WindowMgr.CreateData create(	
		string title,
		string text,
		string btn_text,
		System.Action btn_event,
		System.Action open_event,
		System.Action close_event,
		System.Action delete_event,
		Global.LAYER layer = Global.LAYER.N)
	{
		WindowMgr.CreateData data = new WindowMgr.CreateData();
		data.uiPrefabName = "Cmn_Window08";
		data.kind = WindowMgr.KIND.NORMAL;
		data.layer = layer;
		data.createCb = (GameObject obj) => {
			if(obj == null) return;
			CmnWindow08 wnd = obj.GetComponent<CmnWindow08>();
			wnd.SetTitleText(title);
			wnd.SetBodyText(text);
			wnd.SetCenterButtonText(btn_text);
			if(btn_event != null)
			{
				wnd.onCenterButtonFunc += btn_event;
			}
			wnd.onCenterButtonFunc += () => {
				wnd.Close();
			};
			if(open_event != null)
			{
				wnd.endedOpenAnimationFunc += open_event;
			}
			if(close_event != null)
			{
				wnd.endedCloseAnimationFunc += close_event;
			}
			if(delete_event != null)
			{
				wnd.destroyFunc += delete_event;
			}
			obj.SetActive(false);
			GameObject.DontDestroyOnLoad(obj);
		};
		return data;
	}
	
	/// <summary>
	/// Replaces the base initialization without calling it: the label and sprite are cached, but
	/// the button's UIButtonMessage is not pointed at OnCenterButton here.
	/// </summary>
	protected override bool DoInitialize()
	{
		centerButtonText = centerButton.GetComponentInChildren<UILabel>();
		centerButtonSprite = centerButton.GetComponentInChildren<UISprite>();
		return true;
	}
}
}
}
