/*
 * A single-button dialog. DoInitialize points the center button's UIButtonMessage at
 * OnCenterButton and caches the button's label and sprite from its children. create builds a
 * NORMAL descriptor on the requested layer. Its callback chains the caller's action before a close
 * action and hooks the open, close and destroy callbacks. OnCenterButton raises the event and
 * closes again only when auto-close is set; the back key goes through DoNotifyBack to the same
 * handler.
 */
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindow06 : CmnWindowBase	{
	public enum BtnSprite
	{
		Rad,
		Blue
	}

	public event System.Action onCenterButtonFunc;
	[SerializeField] protected GameObject centerButton;
	[SerializeField] protected UILabel titleText;
	[SerializeField] protected UILabel bodyText;
	/// <summary>
	/// Not serialized: these are found among the button's children in DoInitialize, so every setter
	/// that uses them depends on that having run.
	/// </summary>
	protected UILabel centerButtonText;
	protected UISprite centerButtonSprite;

	/// <summary>
	/// Defaults to false, so OnCenterButton closes only after SetAutoClose(true); windows from
	/// create still close through the lambda added to the event.
	/// </summary>
	protected bool m_is_close;

	public static WindowMgr.CreateData create(	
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
		data.uiPrefabName = "Cmn_Window06";
		data.kind = WindowMgr.KIND.NORMAL;
		data.layer = layer;
		data.createCb = (GameObject obj) => {
			if(obj == null) return;
			CmnWindow06 wnd = obj.GetComponent<CmnWindow06>();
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
	protected override bool DoInitialize()
	{
		// Links the button to this object's private OnCenterButton by name, so renaming that
		// method would break the link.
		UIButtonMessage message = centerButton.GetComponent<UIButtonMessage>();
		message.target = this.gameObject;
		message.functionName = "OnCenterButton";
		centerButtonText = centerButton.GetComponentInChildren<UILabel>();
		centerButtonSprite = centerButton.GetComponentInChildren<UISprite>();
		return true;
	}
	
	public void SetTitleText( string text )
	{
		titleText.text = text;
	}

	public void SetBodyText( string text )
	{
		bodyText.text = StrTable.convTag(text);
	}
	
	public void SetCenterButtonText( string text )
	{
		centerButtonText.text = text;
	}

	public void SetCenterButtonSprite(BtnSprite btn_sprite)
	{
		// Each case pairs a sprite with a matching label color.
		switch(btn_sprite)
		{
			case BtnSprite.Rad:
			centerButtonSprite.spriteName = "Cmn_Btn21_00";
			centerButtonText.color = new Color(0.48235294f,0.12156863f,0.050980393f);
			break;

			case BtnSprite.Blue:
			centerButtonSprite.spriteName = "Cmn_Btn22_00";
			centerButtonText.color = new Color(0.08235294f,0.22745098f,0.3882353f);
			break;
		}
	}

	public void SetActiveCenterButton(bool flag)
	{
		centerButton.SetActive(flag);
	}

	public void SetAutoClose(bool flag)
	{
		m_is_close = flag;
	}
	
	private void OnCenterButton(GameObject obj)
	{
		if(this.onCenterButtonFunc != null)
		{
			this.onCenterButtonFunc();
		}
		if(m_is_close)
		{
			Close();
		}
	}
	/// <summary>
	/// The back key acts like a center-button press, including the subscribed handlers and the
	/// auto-close.
	/// </summary>
	protected override void DoNotifyBack()
	{
		OnCenterButton( null );
	}
}
}
}
