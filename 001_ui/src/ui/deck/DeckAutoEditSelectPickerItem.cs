/*
 * Picker row that fills its label by asking the assigned DeckAutoEditSelectPicker for the text at
 * this row's index. It returns false when no picker is assigned.
 */
using UnityEngine;
using ui.common;

namespace ui.deck
{
	/// <summary>
	/// DynamicPickerのアイテム
	/// </summary>
	public class DeckAutoEditSelectPickerItem : DynamicPickerItem
	{
		[SerializeField]	private DeckAutoEditSelectPicker	m_root_picker;
		[SerializeField]	private UILabel						m_item_label;
		// ------------------------------------------------------------------------------
		// protected method
		// ------------------------------------------------------------------------------
		/// <summary>
		/// アイテムの表示内容を更Bする
		/// </summary>
		protected override bool updateItem()
		{
			// ルトのPickerがnullだったらalse.
			if( m_root_picker == null )		return( false );

			// アイテムテキスト更T
			m_item_label.text = m_root_picker.getItemText(index);
			// The label text comes from the owning window's callback, such as onGetAttrText or
			// onGetImportantText.
			return( true );
		}
	}
}
