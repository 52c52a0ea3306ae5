/*
 * Shows a limit icon for one arthur type: SetArthur swaps the sprite's two-digit suffix for the
 * type number, and Open shows the icon only once a nonzero type is set.
 */
using UnityEngine;
using System;

namespace ui.decksl
{
    public class DeckSlArthurLimitIcon : UI_InOutObject
    {
		[SerializeField] private
			UISprite

			m_icon_sprite	//!< アーサー制限アイコン
		;

		private   ARTHUR_TYPE	m_arthur_type;	//!< アーサーの種類。

		public void SetArthur(ARTHUR_TYPE arthur_type)
		{
			if (m_arthur_type == arthur_type) 
			{
				return ;
			}
			m_arthur_type = arthur_type;

			// 種類が無ければリターン
			if (arthur_type == 0)
			{
				return ;
			}

			// アーサーのタイプに応じて表示を変更
			m_icon_sprite.spriteName = string.Format("{0}{1:D2}", m_icon_sprite.spriteName.Substring( 0, m_icon_sprite.spriteName.Length - 2 ), (int)arthur_type);
		}

		public override void Open(Action a_cb = null)
		{
			// 種類が無ければ出さない
			if (m_arthur_type != 0)
			{
				base.Open(a_cb);
			}
		}
	}
}
