/*
 * Adds CtrlClip helpers that reset the scroll target and position to the origin; calcRect runs
 * calcLength before that reset.
 */
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		/// <summary>
		/// カード詳細用のクリップ
		/// </summary>
		public class BuddyInfoCtrlClip : CtrlClip
		{
			public void initScroll()
			{
				setTarget(UnityEngine.Vector3.zero, true);
				setScrollPos(UnityEngine.Vector3.zero);
				updateScroll();
			}
			
			public void calcRect()
			{
				calcLength();
				initScroll();
			}
		}
	}
}
