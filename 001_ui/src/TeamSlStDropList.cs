/*
 * A horizontal reward list whose ItemWidth lets the window decide on arrows; the left and right
 * handlers shift the scroll target by one item width.
 */
using UnityEngine;
using ui.common;

public class TeamSlStDropList : DynamicList {

	public float ItemWidth{
		get{ return m_im_w; }
	}

	private void OnLeftButton(GameObject obj)
	{
		// Left adds one item width to x, and right subtracts it.
		Vector3 target = getScrollPos() + new Vector3(m_im_w, 0.0f, 0.0f);
		setTarget(target, true);
	}

	private void OnRightButton(GameObject obj)
	{
		Vector3 target = getScrollPos() + new Vector3(-m_im_w, 0.0f, 0.0f);
		setTarget(target, true);
	}
}
