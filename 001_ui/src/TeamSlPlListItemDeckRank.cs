using UnityEngine;

using ui.decksl;
using proto;

/// <summary>
/// TeamSlPlListItemDeckRank.
/// </summary>
public class TeamSlPlListItemDeckRank : INSMonoBehaviour
{
	[SerializeField] private Rank m_rank;
	[SerializeField] private UISprite m_dackRankUI;

	/// <summary>
	/// Sets the info.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetInfo(TeamSlPl.PartnerData data)
	{
		// Partner rows take the rank from partner info; own decks take it from the row data.
		if (data.partner != null)
		{
			SetRank(data.partner.deck_rank);
		}
		else
		{
			SetRank(data.deck_rank);
		}
	}

	/// <summary>
	/// Sets the info.
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetInfo(proto.PartnerDeckInfo info)
	{
		SetRank(info.deck_rank);
	}

	public void ChangeActive(bool on)
	{
		m_rank.gameObject.SetActive(on);
		m_dackRankUI.gameObject.SetActive(on);
	}

	/// <summary>
	/// Sets the rank.
	/// </summary>
	/// <param name="rank">Rank.</param>
	private void SetRank(int rank)
	{
		m_rank.SetRank(rank);
		// Always shown again here, which undoes any earlier ChangeActive(false).
		m_dackRankUI.gameObject.SetActive(true);
	}
}
