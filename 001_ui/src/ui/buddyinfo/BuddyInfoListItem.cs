/*
 * Image-section item that asks the scene to show the companion enlarged when a click lands on it.
 */
using UnityEngine;

namespace ui.buddyinfo
{
	public class BuddyInfoListItem : ui.common.CtrlClipItem
	{
		public override void notifyClick(bool isHit)
		{
			if (isHit) {
				TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.onClickEnlargedBuddy();
			}
		}
	}


}
