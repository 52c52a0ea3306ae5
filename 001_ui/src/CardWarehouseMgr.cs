/*
 * Keeps a local copy of the cards stored in the warehouse and runs the two server requests that
 * read and change it. CardWarehouseShowSend asks for the list once and caches it until clear or a
 * forced update, and OnCardWarehouseShow fills it. CardMoveSend sends the moved uniqids, and
 * OnCardMove applies the move to CardMgr's cards and this list, then refreshes the counts in
 * user_info. Each send stores its callback and sets is_busy, which stays true until the matching
 * On method runs.
 */
using System;
using System.Linq;
using proto_cl;

public class CardWarehouseMgr : TSingleton<CardWarehouseMgr>
{
	/// <summary>
	/// This stays null until the list is first received or edited; the search methods treat null as
	/// not loaded.
	/// </summary>
	private System.Collections.Generic.List<proto.CardInfo> m_cards;
	/// <summary>
	/// This holds the direction of the last move request, which OnCardMove needs and does not read
	/// from the reply.
	/// </summary>
	private bool m_to_slot;

	public proto.CardInfo[] cards
	{
		get
		{
			// A fresh array is built on each read, so callers cannot change the cached list
			// through it.
			if (m_cards == null)
			{
				return null;
			}
			return m_cards.ToArray();
		}
	}

	private bool m_is_busy;
	public bool is_busy
	{
		get
		{
			return m_is_busy;
		}
		private set
		{
			m_is_busy = value;
		}
	}

	private long[] m_move_uids;
	private bool m_is_received = false;

	public bool initialize()
	{
		is_busy = false;

		return true;
	}

	public void clear()
	{
		m_is_received = false;
		m_cards = null;
	}

	public void CardWarehouseShowSend(Action<proto.CardContainerShowReceiveData> callback = null, bool force_update = false)
	{
		// With a cached list, the callback is called at once with null instead of a reply, so
		// callbacks must accept null.
		if (!force_update && m_is_received)
		{
			if (callback != null)
			{
				callback(null);
			}
			return;
		}
		if (force_update)
		{
			// Clearing the flag first means a failed refresh leaves the list marked as not
			// received.
			m_is_received = false;
		}

		is_busy = true;
		m_show_callback = callback;
		var send_data = new proto.CardContainerShowSendData();
		ProtoMgr.instance.CardContainerShowSend(send_data);

		return;
	}

	public void OnCardWarehouseShow(proto.CardContainerShowReceiveData receive, proto.CommonReceiveData common)
	{
		is_busy = false;

		// On an error the dialog opens and the method returns before the callback, so the stored
		// callback is neither called nor cleared.
		if (common.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		if (receive.cards != null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>(receive.cards);
		}
		else
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}
		TSingleton<GameMgr>.instance.user_info.card_container_num = m_cards.Count();

		m_is_received = true;
		if (m_show_callback != null)
		{
			m_show_callback(receive);
		}

		m_show_callback = null;
	}

	// コールバックが不要ならnull
	public void CardMoveSend(bool to_slot, long[] uniqids, Action<proto.CardMoveReceiveData> callback = null)
	{
		is_busy = true;
		m_move_callback = callback;
		var send_data = new proto.CardMoveSendData();
		m_to_slot = to_slot;
		send_data.to_slot = (sbyte)(to_slot ? 1 : 0);
		// to_slot is sent as 1 or 0. True moves cards into the warehouse, as OnCardMove's handling
		// shows.
		send_data.move_uniqids = m_move_uids = uniqids;
		ProtoMgr.instance.CardMoveSend(send_data);

		return;
	}

	public void OnCardMove(proto.CardMoveReceiveData receive, proto.CommonReceiveData common)
	{
		is_busy = false;

		if (common.res_code != 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		var m = TSingleton<CardMgr>.instance;
		// For a move into the warehouse, the cards are looked up in CardMgr; for a move back, they
		// come from this list, and ids not found are skipped.
		if (m_to_slot)
		{
			CardUtility.MoveToWarehouse(m.GetCardInfoArrayFromUniqIDArray(m_move_uids));
		}
		else
		{
			CardUtility.MoveToInventory(GetCardInfoArray(m_move_uids));
		}

		// 通知を更新
		TSingleton<GameMgr>.instance.user_info.card_num = m.GetAllCardNum();
		// With the list loaded, its real count is used. Without it, the count is only estimated from
		// the moved ids: added on a move to the warehouse, taken off on a move back.
		if (m_is_received)
		{
			TSingleton<GameMgr>.instance.user_info.card_container_num = m_cards.Count();
		}
		else
		{
			// For example, with a count of 10, moving three ids into the warehouse makes 13, and
			// moving three back makes 7.
			TSingleton<GameMgr>.instance.user_info.card_container_num += m_to_slot ? m_move_uids.Length : -m_move_uids.Length;
		}

		// 自動スライドしたデッキの情報を反映
		if (receive.upd_decks != null)
		{
			foreach (var kvp in receive.upd_decks)
			{
				m.SetDeckInfo(kvp);
			}
		}

		if (m_move_callback != null)
		{
			m_move_callback(receive);
		}
		m_move_callback = null;
	}

	public void AddCardInfo(proto.CardInfo card)
	{
		if (card == null)
		{
			return;
		}

		if (m_cards == null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}

		// No duplicate check is made, so adding the same card twice keeps two entries.
		m_cards.Add(card);
	}

	public void AddCardInfo(proto.CardInfo[] card_list)
	{
		if (card_list == null)
		{
			return;
		}

		if (m_cards == null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}

		foreach (var info in card_list)
		{
			AddCardInfo(info);
		}
	}

	public void RemoveCardInfo(proto.CardInfo card)
	{
		if (card == null)
		{
			return;
		}

		if (m_cards == null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}

		// Lookup is by uniqid, so a different object with the same uniqid removes the stored
		// entry.
		proto.CardInfo info = GetCardInfoFromUniqID(card.uniqid);
		if (info == null)
		{
			return;
		}

		m_cards.Remove(info);
	}

	public void RemoveCardInfo(proto.CardInfo[] card_list)
	{
		if (card_list == null)
		{
			return;
		}

		if (m_cards == null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}

		foreach (var info in card_list)
		{
			RemoveCardInfo(info);
		}
	}

	public void RemoveCardInfo(long uniqid)
	{
		// Id 0 is ignored, and an id not in the list removes nothing.
		if (uniqid == 0L)
		{
			return;
		}

		if (m_cards == null)
		{
			m_cards = new System.Collections.Generic.List<proto.CardInfo>();
		}

		m_cards.Remove(GetCardInfoFromUniqID(uniqid));
	}

	public bool updateCardInfo(proto.CardInfo card)
	{
		if (card == null)
		{
			return false;
		}

		if (m_cards == null)
		{
			return false;
		}

		proto.CardInfo info = GetCardInfoFromUniqID(card.uniqid);
		if (info == null)
		{
			return false;
		}

		CardUtility.CopyCardInfo(card, info);

		return true;
	}

	public proto.CardInfo GetCardInfoFromUniqID(long target_uniqid)
	{
		long uniqid = target_uniqid;
		if (m_cards == null)
		{
			return null;
		}

		return m_cards.FirstOrDefault(c => c.uniqid == uniqid);
	}

	public proto.CardInfo[] GetCardInfoArray(long[] uniqids)
	{
		var list = new System.Collections.Generic.List<proto.CardInfo>();

		// uniqids must not be null. Ids without an entry are left out, so the result can be
		// shorter than the input.
		foreach (long uniqid in uniqids)
		{
			var info = GetCardInfoFromUniqID(uniqid);
			if (info == null)
			{
				continue;
			}

			list.Add(info);
		}

		return list.ToArray();
	}

	public proto.CardInfo GetCardInfo(int target_cardid)
	{
		int cardid = target_cardid;
		if (m_cards != null)
		{
			// Several entries can share a cardid; only the first is returned.
			return m_cards.Find(c => c.cardid == cardid);
		}

		return null;
	}

	public proto.CardInfo[] GetCardInfoArray(int target_cardid)
	{
		int cardid = target_cardid;
		if (m_cards == null)
		{
			// Null means the list is not loaded, while an empty array means no entry has that
			// cardid.
			return null;
		}

		return m_cards.Where(c => c.cardid == cardid).ToArray();
	}

	public bool isHaveCard(long target_uniqid)
	{
		long uniqid = target_uniqid;
		if (m_cards == null)
		{
			return false;
		}

		if (m_cards.Find(c => c.uniqid == uniqid) == null)
		{
			return false;
		}

		return true;
	}

	#region コールバック関連
	private Action<proto.CardContainerShowReceiveData> m_show_callback;
	private Action<proto.CardMoveReceiveData> m_move_callback;

	#endregion
}
