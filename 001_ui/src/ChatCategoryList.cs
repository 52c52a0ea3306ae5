/*
 * Shifts the category list's scroll target by one item width, right or left.
 */
using UnityEngine;

public class ChatCategoryList : ui.common.DynamicList
{
	private void onScrollRight()
	{
		var v = getScrollPos() + new Vector3(-m_im_w, 0.0f);
		setTarget(v, true);
	}
	
	private void onScrollLeft()
	{
		var v = getScrollPos() + new Vector3(m_im_w, 0.0f);
		setTarget(v, true);
	}
}
