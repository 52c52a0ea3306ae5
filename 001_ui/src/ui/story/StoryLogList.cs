/*
 * Closes the story log window after the list's base click handling.
 */
using UnityEngine;
using ui.common;

namespace ui.story
{
	public class StoryLogList : ui.common.DynamicList
	{
		public override void onClick()
		{
			base.onClick();
			TMonoBehaviourSingleton<StoryLog>.Instance.close();
		}
	}
}
