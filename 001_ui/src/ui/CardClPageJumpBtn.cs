/*
 * Sends a click on this button to CardCl.OnPageJump, the page-jump action of the card collection.
 */
namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// 図鑑先送りボタンの処理クラス
		/// </summary>
		public class CardClPageJumpBtn : TMonoBehaviourSingleton<CardClPageJumpBtn>
		{
			private void onClick()
			{
				TSceneBaseBehaviourSingleton<CardCl>.inst.OnPageJump();
			}
		}
	}
}
