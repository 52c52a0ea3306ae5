/*
 * Shows the deck name and an optional honor label. Partner rows take their deck name and honor
 * text built from deck_honorids. Own-deck rows show their deck name with the honor hidden. Rows
 * with neither leave the previous text in place.
 */
using System;
using UnityEngine;

using honor;

/// <summary>
/// TeamSlPlListItemDeck.
/// </summary>
public class TeamSlPlListItemDeck : INSMonoBehaviour
{
	[System.Serializable]
	private struct HONOR_GROUP
	{
		public GameObject obj;
		public UILabel lbl;
	}

	[SerializeField] private UILabel m_name;
	[SerializeField] private HONOR_GROUP m_honor_grp;

	/// <summary>
	/// Sets the info.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetInfo(TeamSlPl.PartnerData data)
	{
		if (data.partner != null)
		{
			SetDeckName(data.partner.deck_name);
			SetHonor(HonorDefs.getHonorDeckName(data.partner.deck_honorids));
		}
		else if (data.deck != null)
		{
			SetDeckName(data.deck.name);
			SetHonor(string.Empty);
		}
	}

	/// <summary>
	/// Sets the name of the deck.
	/// </summary>
	/// <param name="deckname">Deckname.</param>
	private void SetDeckName(string deckname)
	{
		m_name.text = deckname;
	}

	private void SetHonor(string honorname)
	{
		// A null or empty honor string hides the whole honor group.
		if (!string.IsNullOrEmpty(honorname))
		{
			m_honor_grp.obj.SetActive(true);
			m_honor_grp.lbl.text = honorname;
		}
		else
		{
			m_honor_grp.obj.SetActive(false);
		}
	}
}
