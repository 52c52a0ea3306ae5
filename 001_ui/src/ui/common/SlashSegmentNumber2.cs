/*
 * Writes a pair of values, as integers or strings, into a left and a right label; both label
 * references must be assigned.
 */
namespace ui.common
{
	using UnityEngine;

	/*=============================================================================
	 * クラス定義
	=============================================================================*/
	/** @class SlashSegmentNumber2
	 * @brief スラッシュ付きのスコアの管理クラス
	 */
	public class SlashSegmentNumber2 : INSMonoBehaviour
	{
		/// 左の値を表示するコンポーネント
		[SerializeField] private UILabel leftNumber  = null;
		/// 右の値を表示するコンポーネント
		[SerializeField] private UILabel rightNumber = null;
		

		/** @brief 値を設定する */
		public void SetNumbers(int leftValue, int rightValue){
			// int.ToString writes no group separators, so 1200 shows as 1200.
			leftNumber.text  = leftValue.ToString();
			rightNumber.text = rightValue.ToString();
		}
		public void SetNumbersString(string leftValue, string rightValue){
			leftNumber.text  = leftValue;
			rightNumber.text = rightValue;
		}
	}
}
