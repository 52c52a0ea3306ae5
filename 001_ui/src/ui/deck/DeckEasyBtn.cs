using ui.common;
using UnityEngine;

namespace ui.deck
{
	/// <summary>
	/// T`ドのボタン.
	/// </summary>
	public class DeckEasyBtn : INSMonoBehaviour
	{
		/// <summary>
		/// コ`ルバック
		/// </summary>
		public void onClick()
		{
			DeckUtility.OpenDeckEasyWindow();
		}
	}
}
