/*
 * Shows and switches the "owned cards only" display mode of the card collection. A click goes to
 * CardCl.OnGetOnly, and setMode updates the button sprite to match.
 */
using UnityEngine;


namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// 図鑑表示モードボタンの処理クラス
		/// </summary>
		public class CardClGetOnlyBtn : TMonoBehaviourSingleton<CardClGetOnlyBtn>
		{
			[SerializeField]
			private UISprite m_img;

			protected override void Awake()
			{
				base.Awake();

				setMode( /* getOnly = */ false );
			}

			/// <summary>
			/// 表示モードの設定
			/// </summary>
			/// <param name="getOnly">取得済みのカードのみ表示するか</param>
			public void setMode( bool getOnly )
			{
				// The last two characters of the sprite name become 01 when getOnly is true and 00
				// otherwise, so the name must end in two digits.
				m_img.spriteName = string.Format("{0}{1:D2}", m_img.spriteName.Substring(0, m_img.spriteName.Length-2), getOnly?1:0);
			}

			/// <summary>
			/// ボタンを押した時の得たカードのみ表示するモードに切り変えるスクリプト
			/// </summary>
			private void onClick()
			{
				TSceneBaseBehaviourSingleton<CardCl>.inst.OnGetOnly();
			}
		}
	}
}
