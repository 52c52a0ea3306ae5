/*
 * Picker whose item texts come from the handler subscribed to m_on_get_item_string; with no
 * subscriber, every item text is empty.
 */
using UnityEngine;
using ui.common;

namespace ui.deck
{
	public class DeckAutoEditSelectPicker : DynamicPicker
	{

		public event System.Func<int, string> m_on_get_item_string;
		/// <summary>
		/// 指定したインデックスの要素を取得
		/// </summary>
		/// <param name="_idx">取得してぁ攻丹</param>
		/// <returns>指定したせ胸Τ</returns>
		public string getItemText( int _idx )
		{
			if( m_on_get_item_string != null )
			{
				return m_on_get_item_string( _idx );
			}
			return string.Empty;
		}
	}
}
