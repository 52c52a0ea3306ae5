/*
 * Keeps the card collection data that the server last returned and answers lookups on it: whether
 * a card is in the collection, and its page and slot. CardCollectionShowSend starts the request
 * and sets the busy flag; onCardCollectionShow clears the flag and stores or drops the data. After
 * initialize or a failed response, and until a successful one arrives, every lookup finds nothing.
 */
using proto;
using proto_cl;
using scene;

public class CardClMgr : TSingleton<CardClMgr>
{
	private CardCollectionShowReceiveData m_card_collection_data;

	/// <summary>
	/// True from the send until the response or an HTTP error.
	/// </summary>
	private bool m_is_busy;

	public CardCollectionShowReceiveData cardCollectionData => m_card_collection_data;

	/// <summary>
	/// restoration_num is -1 until a successful response arrives, and it is reset to -1 on failure.
	/// </summary>
	public int restoration_num { get; set; }

	public bool isConnecting => m_is_busy;

	// Other names callers use for the same state.
	public CardCollectionShowReceiveData m_cardcollection => m_card_collection_data;

	public bool initialize()
	{
		m_card_collection_data = null;
		restoration_num = -1;
		m_is_busy = false;
		return true;
	}

	/// <summary>
	/// False in the result and card collection scenes whatever the data holds; elsewhere true only
	/// when the card is on some page.
	/// </summary>
	public bool IsUseCardCollection(int card_id)
	{
		SCENE_ID sceneId = (SCENE_ID)TSingleton<SimpleSceneMgr>.Instance.nowSceneID;
		if (sceneId == SCENE_ID.SCENE_RESULT || sceneId == SCENE_ID.SCENE_CARDCL)
		{
			return false;
		}
		if (GetCardCollectionPage(card_id) != -1)
		{
			return true;
		}
		return false;
	}

	public string GetCardCollectionPageStr(int card_id)
	{
		if (cardCollectionData != null)
		{
			for (int i = 0; i < cardCollectionData.pages.Length; i++)
			{
				for (int j = 0; j < cardCollectionData.pages[i].cards.Length; j++)
				{
					if (cardCollectionData.pages[i].cards[j].cardid == card_id)
					{
						// Page numbers in the text are 1-based, so a card at page index 0 reads as
						// page 1.
						return StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, 4, i + 1);
					}
				}
			}
		}
		return string.Empty;
	}

	public int GetCardCollectionPos(int card_id)
	{
		if (cardCollectionData != null)
		{
			for (int i = 0; i < cardCollectionData.pages.Length; i++)
			{
				for (int j = 0; j < cardCollectionData.pages[i].cards.Length; j++)
				{
					if (cardCollectionData.pages[i].cards[j].cardid == card_id)
					{
						return j;
					}
				}
			}
		}
		// Returns 0 when nothing matches, the same value as a match in the first slot;
		// GetCardCollectionPage returning -1 tells the two apart.
		return 0;
	}

	public int GetCardCollectionPage(int card_id)
	{
		if (cardCollectionData != null)
		{
			for (int i = 0; i < cardCollectionData.pages.Length; i++)
			{
				for (int j = 0; j < cardCollectionData.pages[i].cards.Length; j++)
				{
					if (cardCollectionData.pages[i].cards[j].cardid == card_id)
					{
						// Pages are scanned in order, so a card listed twice reports its first
						// page.
						return i;
					}
				}
			}
		}
		return -1;
	}

	public void CardCollectionShowSend()
	{
		HttpMgr instance = TSingleton<HttpMgr>.Instance;
		ProtoMgr protoMgr = ProtoMgr.instance;
		CardCollectionShowSendData cardCollectionShowSendData = new CardCollectionShowSendData();
		m_is_busy = true;
		// The error callback is in place only around the send call and is removed right after it.
		instance.setTempErrorCallback(delegate
		{
			m_is_busy = false;
		});
		protoMgr.CardCollectionShowSend(cardCollectionShowSendData);
		instance.setTempErrorCallback(null);
	}

	public void onCardCollectionShow(CardCollectionShowReceiveData recv, CommonReceiveData common)
	{
		m_is_busy = false;
		// Any non-negative res_code counts as success.
		if (common.res_code >= 0)
		{
			m_card_collection_data = recv;
			restoration_num = m_card_collection_data.find_card_num;
		}
		else
		{
			m_card_collection_data = null;
			restoration_num = -1;
		}
	}
}
