/*
 * Shows and switches the group filter of the card collection. A click goes to
 * CardCl.OnGroupFilter, and setMode updates the button sprite to match.
 */
using UnityEngine;


namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// 図鑑表示モードボタンのシーンクラス
		/// </summary>
		public class CardClGroupFilterBtn : TMonoBehaviourSingleton<CardClGroupFilterBtn>
		{
			[SerializeField]
			private UISprite m_img;


			protected override void Awake()
			{
				base.Awake();

				setMode(false);
			}

			/// <summary>
			/// 表示モードの設定
			/// </summary>
			/// <param name="is_fillter">グループで絞り込むか</param>
			public void setMode(bool is_fillter)
			{
				// Replaces the sprite name's last two characters with 01 when filtering and with
				// 00 when not, so the name must be at least two characters long.
				m_img.spriteName = string.Format("{0}{1:D2}", m_img.spriteName.Substring(0, m_img.spriteName.Length-2), is_fillter?1:0);
			}

			/// <summary>
			/// ボタンを押した時のグループ絞り込みを切り替えるスクリプト
			/// </summary>
			private void onClick()
			{
				TSceneBaseBehaviourSingleton<CardCl>.inst.OnGroupFilter();
			}
		}
	}
}
