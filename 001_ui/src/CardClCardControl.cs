/*
 * Turns a press and release on a card slot into list scroll events, and opens the card detail
 * window for a tap that did not scroll. Two UIButtonMessage components are created lazily on this
 * object. One routes OnPress to pressCard and the other routes OnRelease to releaseCard, and
 * normally only one is enabled at a time. pressCard sets m_is_press, notifyScroll clears it once
 * the drag reaches m_scroll_limit, and releaseCard opens the detail window only if the flag is
 * still set.
 */
using ui.common;
using UnityEngine;

public class CardClCardControl : INSMonoBehaviour
{
	private CardClCardList m_list;

	private UIButtonMessage m_scroll1;

	private UIButtonMessage m_scroll2;

	private bool m_is_press;

	/// <summary>
	/// Minimum drag magnitude from InputMgr.getMove(0) that counts as a scroll; a drag of 5 or more
	/// cancels the pending detail open.
	/// </summary>
	private float m_scroll_limit = 5f;

	public CardClCardList csetlist
	{
		set
		{
			this.m_list = value;
		}
	}

	private UIButtonMessage scroll1
	{
		get
		{
			if (this.m_scroll1 == null)
			{
				// The field caches the component, so setEnablePress creates it on its first call
				// and reuses it afterwards.
				this.m_scroll1 = base.gameObject.AddComponent<UIButtonMessage>();
				if (this.m_scroll1 != null)
				{
					this.m_scroll1.target = base.gameObject;
					this.m_scroll1.trigger = UIButtonMessage.Trigger.OnPress;
					this.m_scroll1.functionName = "pressCard";
				}
			}
			return this.m_scroll1;
		}
	}

	private UIButtonMessage scroll2
	{
		get
		{
			if (this.m_scroll2 == null)
			{
				this.m_scroll2 = base.gameObject.AddComponent<UIButtonMessage>();
				if (this.m_scroll2 != null)
				{
					this.m_scroll2.target = base.gameObject;
					this.m_scroll2.trigger = UIButtonMessage.Trigger.OnRelease;
					this.m_scroll2.functionName = "releaseCard";
				}
			}
			return this.m_scroll2;
		}
	}

	private void Start()
	{
		this.setEnablePress(true);
	}

	private void pressCard()
	{
		if (this.m_list != null)
		{
			this.m_list.sendPressEvent();
			// The live handler is swapped so the next message is the release. m_is_press is set
			// only when a list exists, so without a list no detail window opens.
			this.setEnablePress(false);
			this.setEnableRelease(true);
			this.m_is_press = true;
		}
	}

	private void releaseCard()
	{
		if (this.m_list != null)
		{
			this.m_list.sendReleaseEvent();
		}
		if (this.m_is_press)
		{
			this.CardInfoOpen();
		}
		this.setEnablePress(true);
		this.setEnableRelease(false);
		this.m_is_press = false;
	}

	private void setEnablePress(bool a)
	{
		if (this.scroll1 != null)
		{
			this.m_scroll1.enabled = a;
		}
	}

	private void setEnableRelease(bool a)
	{
		if (this.scroll2 != null)
		{
			this.m_scroll2.enabled = a;
		}
	}

	public void notifyScroll()
	{
		InputMgr instance = TSingleton<InputMgr>.instance;
		if (instance != null && instance.getMove(0).magnitude >= this.m_scroll_limit)
		{
			this.m_is_press = false;
		}
		// Both handlers are enabled after a scroll, so a release that follows a drag still reaches
		// releaseCard and resets the state.
		this.setEnablePress(true);
		this.setEnableRelease(true);
	}

	private bool CardInfoOpen()
	{
		if (!TSceneBaseBehaviourSingleton<CardDetail>.instance.is_able_info)
		{
			return false;
		}
		CardIcon10_00 componentInChildren = base.gameObject.GetComponentInChildren<CardIcon10_00>();
		if (componentInChildren == null)
		{
			return false;
		}
		CardCsvData cardCsvData = componentInChildren.cardData;
		if (cardCsvData == null)
		{
			return false;
		}
		// Closing the detail window makes the list redraw its items through updateItems.
		TSceneBaseBehaviourSingleton<CardDetail>.instance.OnClickCloseButton = delegate
		{
			this.m_list.updateItems();
		};
		TSceneBaseBehaviourSingleton<CardDetail>.instance.setParamFromCardID(cardCsvData.id, false);
		TSceneBaseBehaviourSingleton<CardDetail>.instance.openWindow(CardDetail.DecisionButtonType.None, false, 0, CardDetail.BackButtonType.Return);
		return true;
	}
}
