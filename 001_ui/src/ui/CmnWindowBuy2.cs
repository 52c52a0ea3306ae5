/*
 * A single-button purchase dialog with an extra colored info line. DoInitialize points the center
 * button's UIButtonMessage at OnCenterButton and caches its label. Both handlers only raise
 * events, so closing is left to subscribers; the back key is routed to the close event.
 */
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindowBuy2 : CmnWindowBase	{
	public event System.Action onCenterButtonFunc;
	public event System.Action onCloseButtonFunc;
	[SerializeField] private GameObject centerButton;
	[SerializeField] private UILabel titleText;
	[SerializeField] private UILabel bodyText;
	[SerializeField] private UILabel infoText;
	private UILabel centerButtonText;
	protected override bool DoInitialize()
	{
		UIButtonMessage message = centerButton.GetComponent<UIButtonMessage>();
		message.target = this.gameObject;
		message.functionName = "OnCenterButton";
		centerButtonText = centerButton.GetComponentInChildren<UILabel>();
		return true;
	}
	
	public void SetTitleText(string text)
	{
		this.titleText.text = text;
	}
	
	public void SetBodyText(string text)
	{
		// Unlike the other dialogs, the body is set without StrTable.convTag.
		this.bodyText.text = text;
	}
	
	public void SetInfoText(string text, Color color)
	{
		this.infoText.text = text;
		this.infoText.color = color;
	}
	
	public void SetCenterButtonText(string text)
	{
		this.centerButtonText.text = text;
	}
	
	/// <summary>
	/// Neither handler closes the window.
	/// </summary>
	private void OnCenterButton(GameObject obj)
	{
		if(this.onCenterButtonFunc != null)
		{
			this.onCenterButtonFunc();
		}
	}
	
	private void OnCloseButton(GameObject obj)
	{
		if(this.onCloseButtonFunc != null)
		{
			this.onCloseButtonFunc();
		}
	}
	/// <summary>
	/// The back key is handled as a close-button press.
	/// </summary>
	protected override void DoNotifyBack()
	{
		OnCloseButton(null);
	}
}
}
}
