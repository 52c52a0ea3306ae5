/*
 * Builds the lobby's room list. SetItem copies the rooms from TeamBtMgr, drops each room whose
 * boss isWarningDeckForDeckLimitInfo flags for the current deck, writes the filtered array back to
 * TeamBtMgr, and passes the count to SetItemCount. SetItemCount resets the picker to the first
 * item and shows a blank-state message when nothing remains. It chooses a different message when
 * rooms were removed because of the deck.
 */
using System.Collections.Generic;
using UnityEngine;
using picker = ui.common.DynamicPicker;
using proto;

/// <summary>
/// チーム戦ロビーシーンのバトルルーム一覧データ
/// </summary>
public class TeamLoRoomList : UI_InOutObject
{
	/// <summary>
	/// 一覧描画用ピッカー
	/// </summary>
	[SerializeField]
	private picker m_picker = null;

	/// <summary>
	/// このクエストではバトルルーム,無バナーのGameObject
	/// </summary>
	[SerializeField]
	private GameObject m_brank_obj = null;

	/// <summary>
	/// このクエストではバトルルーム,無バナーのラベル
	/// </summary>
	[SerializeField]
	private UILabel m_brank_lbl = null;

	public void SetItem()
	{
		int itemCount = 0;

		bool isWarningDeck = false;
		List<TeamBattleRoomInfo> items = new List<TeamBattleRoomInfo>();
		if(null != TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo	&&
			null != TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms)
		{
			items.AddRange(TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms);
		}

		// アイテム数
		itemCount = items.Count;

		ARTHUR_TYPE arthurType = (ARTHUR_TYPE)TSingleton<CardMgr>.Instance.select_deck_arthur_type;
		int deckIdx = TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx;
		int setBossId = TSceneBaseBehaviourSingleton<TeamLo>.Instance.searchDeckId;

		for (int i = 0; i < items.Count; i++)
		{
			TeamBattleRoomInfo room = items[i];
			setBossId = room.bossid;
			if (TSingleton<TeamBtMgr>.Instance.isWarningDeckForDeckLimitInfo(setBossId, arthurType, deckIdx))
			{
				isWarningDeck = true;
				// Removing shifts the next room into position i, so i steps back to check it; e.g.
				// with rooms A, B, C and A removed, B is checked at index 0 next.
				items.Remove(room);
				i--;
			}
		}

		if(null != TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo	&&
			null != TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms)
		{
			// Writing the filtered array back means list items, which index mmultiRoomInfo.rooms
			// by m_index, see only the kept rooms.
			TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms = items.ToArray();
		}

		// アイテム数
		itemCount = items.Count;

		this.SetItemCount(itemCount, isWarningDeck);
	}

	/// <summary>
	/// リストの数を更新する
	/// </summary>
	/// <param name="_num">リストの数</param>
	public void SetItemCount(int _num, bool _isDeck = false)
	{
		this.m_picker.setItemCount(_num, true);
		this.m_picker.setItemIndex(0);

		// The label text is set even when rooms exist; it is only visible while the count is zero.
		this.m_brank_lbl.text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, _isDeck ? 111 : 110);
		this.m_brank_obj.gameObject.SetActive(_num == 0);
	}
}
