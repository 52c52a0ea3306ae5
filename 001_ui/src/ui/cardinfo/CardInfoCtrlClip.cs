using ui.common;

namespace ui
{
	namespace cardinfo
	{
		/// <summary>
		/// カード詳細用のクリップ
		/// </summary>
		public class CardInfoCtrlClip : CtrlClip
		{
			/// <summary>
			/// Resets target and position to zero before refreshing so the view opens at the top.
			/// </summary>
			public void initScroll()
			{
				setTarget(UnityEngine.Vector3.zero, true);
				setScrollPos(UnityEngine.Vector3.zero);
				updateScroll();
			}

			/// <summary>
			/// Recalculates the content length for the current sections, then opens at the top.
			/// </summary>
			public void calcRect()
			{
				calcLength();
				initScroll();
			}
		}
	}
}
