/*
 * Forwards a click on a deck-list icon to its DeckListItem with the slot id: 0 for the leader, and
 * 1 upward for equipment.
 */
using UnityEngine;

/// <summary>
/// デッキ編成 デッキリストアイテム アイコンクリックイベントクラス
/// </summary>
public class Deck_Icon : INSMonoBehaviour {
	private int m_icon_id = 0;
	private DeckListItem m_item;

	public int icon_id {
		get { return m_icon_id; }
		set { m_icon_id = value; }
	}

	public DeckListItem item {
		private get { return m_item; }
		set { m_item = value; }
	}

	public void onClickIcon(GameObject _gameobj)
	{
		item.OnClickIcon(icon_id);
	}
}
