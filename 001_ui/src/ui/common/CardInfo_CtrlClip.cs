/*
 * Extends CtrlClip with a recalculation that refreshes scroll limits before updating the scroll,
 * and a reset that forces the target and scroll position to zero.
 */
using UnityEngine;

namespace ui.common
{
	public class CardInfo_CtrlClip : CtrlClip
	{
		/// <summary>
		/// 再計算を行い表示位置と制限するスクロールじかんを求める.
		/// </summary>
		public void reCalc()
		{
			// 表示位置と制限するスクロールじかんを求める.
			calcLength();
			updateScroll();
		}

		/// <summary>
		/// 最初の位置に戻します.
		/// </summary>
		public void resetPosition()
		{
			// 基本値を設定して強制更新.
			this.setTarget(Vector3.zero, true);
			this.setScrollPos(Vector3.zero);
			this.updateScroll();
		}
	}
}
