/*
 * Deck-editing test scene that works on a private copy of CardMgr's work deck. PostStart requests
 * the card list. notifyUpdateDisplay then copies the deck and sizes both lists. selectInventory
 * appends an inventory card to the copy. selectDeck removes a card from it. Each edit rebuilds the
 * card ID array and resizes the deck list.
 */
using System.Collections;
using System.Collections.Generic;
using ui.common;
using UnityEngine;

public class test_selectcard : TSceneBaseBehaviourSingleton<test_selectcard>
{
	private proto.DeckInfo m_deck_info;

	[SerializeField]
	private DynamicList m_inventorycard_list;

	[SerializeField]
	private DynamicList m_deckcard_list;

	public proto.DeckInfo workDeckInfo
	{
		get
		{
			return m_deck_info;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Both lists start empty until card data arrives.
		m_inventorycard_list.setItemCount(0);
		m_deckcard_list.setItemCount(0);
	}

	protected override IEnumerator PostStart()
	{
		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		// Asks CardMgr for the card list, including craft and enhance cards.
		card_mgr.CardShowSend(null, is_craftcard: true, is_enhancecard: true);
		yield return null;
	}

	public void selectInventory(int inv_index)
	{
		CardMgr instance = TSingleton<CardMgr>.instance;
		// Without a deck from notifyUpdateDisplay there is nothing to add to. A full deck, with
		// DECK_CARD_OLD_MAX cards, takes no more.
		if (m_deck_info == null || inv_index >= instance.cardShowResult.list.Length || m_deck_info.card_uniqid.Length >= Const.DECK_CARD_OLD_MAX)
		{
			return;
		}
		long uniqid = instance.cardShowResult.list[inv_index].uniqid;
		// A card already in the deck is ignored, so a unique ID appears at most once.
		for (int i = 0; i < m_deck_info.card_uniqid.Length; i++)
		{
			if (m_deck_info.card_uniqid[i] == uniqid)
			{
				return;
			}
		}
		// The array is rebuilt one longer with the new ID last, for example [a, b] becomes [a, b,
		// c].
		List<long> list = new List<long>();
		for (int j = 0; j < m_deck_info.card_uniqid.Length; j++)
		{
			list.Add(m_deck_info.card_uniqid[j]);
		}
		list.Add(uniqid);
		m_deck_info.card_uniqid = list.ToArray();
		updateDeck();
	}

	public void selectDeck(int deck_index)
	{
		if (deck_index >= m_deck_info.card_uniqid.Length)
		{
			return;
		}
		// Keeps every ID except the one at deck_index, for example [a, b, c] with index 1 becomes
		// [a, c].
		List<long> list = new List<long>();
		for (int i = 0; i < m_deck_info.card_uniqid.Length; i++)
		{
			if (i != deck_index)
			{
				list.Add(m_deck_info.card_uniqid[i]);
			}
		}
		m_deck_info.card_uniqid = list.ToArray();
		updateDeck();
	}

	public void onDecide()
	{
		if (m_deck_info != null && m_deck_info.card_uniqid.Length == Const.DECK_CARD_OLD_MAX)
		{
		}
	}

	public override void notifyUpdateDisplay()
	{
		CardMgr instance = TSingleton<CardMgr>.instance;
		proto.DeckInfo workDeckInfo = instance.workDeckInfo;
		// Cleared first, so with no work deck the scene has no deck and selectInventory returns
		// early.
		m_deck_info = null;
		if (workDeckInfo != null)
		{
			m_deck_info = new proto.DeckInfo();
			m_deck_info.name = workDeckInfo.name;
			m_deck_info.idx = workDeckInfo.idx;
			// The IDs are copied into a new array, so edits here leave CardMgr's work deck as it
			// was.
			m_deck_info.card_uniqid = new long[workDeckInfo.card_uniqid.Length];
			for (int i = 0; i < workDeckInfo.card_uniqid.Length; i++)
			{
				m_deck_info.card_uniqid[i] = workDeckInfo.card_uniqid[i];
			}
		}
		updateInventory();
		updateDeck();
	}

	private void updateInventory()
	{
		CardMgr instance = TSingleton<CardMgr>.instance;
		// Resetting to zero forces a rebuild. With a null list, the inventory stays empty.
		m_inventorycard_list.setItemCount(0);
		if (instance.cardShowResult.list != null)
		{
			m_inventorycard_list.setItemCount(instance.cardShowResult.list.Length);
		}
	}

	private void updateDeck()
	{
		if (m_deck_info != null)
		{
			m_deckcard_list.setItemCount(m_deck_info.card_uniqid.Length);
		}
	}
}
