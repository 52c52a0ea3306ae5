/*
 * Collects a card's acquisition entries into groups and feeds them to a dynamic list whose rows
 * read each group back by index. OpenSingleCard requests the data from CardMgr and builds the
 * groups in the callback; OpenClearDeck builds them at once from lists TeamBtMgr already holds.
 * Both clear the groups first, then set the list's item count, refresh it, reset it to index 0 and
 * open the window. Rows call GetHowToGetCardGetTypeInfoToIndex during that refresh, so the groups
 * must be complete before the list is updated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ui.cardinfo
{
	public class CardInfoHowToGetCardWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField]
		private CardInfoHowToGetCardList howToGetList;

		/// <summary>
		/// Keyed by group id, so Values[index] follows ascending key order: the owned group under
		/// key -1 comes before the evolution group under key 1 and any other type keyed by its own
		/// value.
		/// </summary>
		private SortedList<int, HowToGetCardGetTypeInfo> howToGetCardInfoList = new SortedList<int, HowToGetCardGetTypeInfo>();

		protected override void Awake()
		{
			base.Awake();
			// Starts hidden; the Open calls at the end of OpenSingleCard and OpenClearDeck show
			// it.
			base.gameObject.SetActive(false);
		}

		protected override void DoOpen()
		{
		}

		/// <summary>
		/// An index at or past the group count returns null, which the list row treats as nothing
		/// to show.
		/// </summary>
		public HowToGetCardGetTypeInfo GetHowToGetCardGetTypeInfoToIndex(int index)
		{
			if (index >= this.howToGetCardInfoList.Count)
			{
				return null;
			}
			return this.howToGetCardInfoList.Values[index];
		}

		public HowToGetCardGetTypeInfo GetHowToGetCardGetTypeInfo(int key)
		{
			if (this.howToGetCardInfoList.ContainsKey(key))
			{
				return this.howToGetCardInfoList[key];
			}
			return null;
		}

		public void OpenSingleCard()
		{
			if (TMonoBehaviourSingleton<CardInfoWindow>.instance == null)
			{
				return;
			}
			int cardid = TMonoBehaviourSingleton<CardInfoWindow>.instance.cardID;
			this.howToGetCardInfoList.Clear();
			// The groups were just cleared, so until this callback runs the list has no groups to
			// read.
			TSingleton<CardMgr>.instance.SendHowToGetCard(cardid, delegate
			{
				proto.HowToGetCardList m_how_to_get_card_list_data = TSingleton<CardMgr>.instance.m_how_to_get_card_list_data;
				// A reply for another card, or no reply data, leaves the groups empty, yet the
				// list is still reset and the window still opens with zero rows.
				if (m_how_to_get_card_list_data != null && cardid == m_how_to_get_card_list_data.cardid)
				{
					foreach (proto.HowToGetCard current in m_how_to_get_card_list_data.get_cards)
					{
						// HAVE gets its own group under -1, all eight evolution types share the
						// group under 1, and any other type uses its type value as the key, so
						// equal types collect together.
						int groupKey = current.type;
						switch ((HOW_TO_GET_CARD_TYPE)groupKey)
						{
						case HOW_TO_GET_CARD_TYPE.HAVE:
							groupKey = -1;
							break;
						case HOW_TO_GET_CARD_TYPE.HAVE_NORMAL_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_GOD_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_KNIGHT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.GOD_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.KNIGHT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_LIMIT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.LIMIT_EVOLUTION:
							groupKey = 1;
							break;
						}
						HowToGetCardGetTypeInfo howToGetCardGetTypeInfo = this.GetHowToGetCardGetTypeInfo(groupKey);
						if (howToGetCardGetTypeInfo == null)
						{
							HowToGetCardGetTypeInfo howToGetCardGetTypeInfo2 = new HowToGetCardGetTypeInfo();
							howToGetCardGetTypeInfo2.getCardTypeList.Add(current);
							this.howToGetCardInfoList.Add(groupKey, howToGetCardGetTypeInfo2);
						}
						else
						{
							howToGetCardGetTypeInfo.getCardTypeList.Add(current);
						}
					}
				}
				this.howToGetList.setItemCount(this.howToGetCardInfoList.Count);
				this.howToGetList.updateItems();
				this.howToGetList.setItemIndex(0, false);
				this.howToGetList.UpdateList();
				this.Open();
			});
		}

		public void OpenClearDeck()
		{
			if (TMonoBehaviourSingleton<CardInfoWindow>.instance == null)
			{
				return;
			}
			int cardid = TMonoBehaviourSingleton<CardInfoWindow>.instance.cardID;
			this.howToGetCardInfoList.Clear();
			// Every stored list with a matching cardid is merged into the same groups, so entries
			// from several matching lists accumulate.
			foreach (proto.HowToGetCardList current in TSingleton<TeamBtMgr>.instance.mhowToGetCardList)
			{
				if (cardid == current.cardid)
				{
					foreach (proto.HowToGetCard getCard in current.get_cards)
					{
						int groupKey = getCard.type;
						switch ((HOW_TO_GET_CARD_TYPE)groupKey)
						{
						case HOW_TO_GET_CARD_TYPE.HAVE:
							groupKey = -1;
							break;
						case HOW_TO_GET_CARD_TYPE.HAVE_NORMAL_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_GOD_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_KNIGHT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.NORMAL_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.GOD_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.KNIGHT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.HAVE_LIMIT_EVOLUTION:
						case HOW_TO_GET_CARD_TYPE.LIMIT_EVOLUTION:
							groupKey = 1;
							break;
						}
						HowToGetCardGetTypeInfo howToGetCardGetTypeInfo = this.GetHowToGetCardGetTypeInfo(groupKey);
						if (howToGetCardGetTypeInfo == null)
						{
							HowToGetCardGetTypeInfo howToGetCardGetTypeInfo2 = new HowToGetCardGetTypeInfo();
							howToGetCardGetTypeInfo2.getCardTypeList.Add(getCard);
							this.howToGetCardInfoList.Add(groupKey, howToGetCardGetTypeInfo2);
						}
						else
						{
							howToGetCardGetTypeInfo.getCardTypeList.Add(getCard);
						}
					}
				}
			}
			this.howToGetList.setItemCount(this.howToGetCardInfoList.Count);
			this.howToGetList.updateItems();
			this.howToGetList.setItemIndex(0, false);
			this.howToGetList.UpdateList();
			this.Open();
		}

		public void DefeatRankingDeck()
		{
		}

		private void OnCloseButton()
		{
			this.Close();
		}

		protected override void DoNotifyBack()
		{
			this.OnCloseButton();
		}
	}
}
