/*
 * Maps cards to story sub-section ids from a CSV. Every lookup first converts the card id to its
 * same_cardid through CardDataContainer, so the CSV keys must be same-card ids and
 * CardDataContainer must already be loaded when lookups run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorySubSectionDataContainer : DataContainerBase<StorySubSectionDataContainer>
{
	private static readonly string CSV_FILE_PATH = "Container/story/story_sub_section.csv";

	/// <summary>
	/// Keyed by same-card id, with the section id as the value; clear also empties it.
	/// </summary>
	private Dictionary<int, int> sections = new Dictionary<int, int>() ;

	/* ***********************************************************
	 * @brief コンテナのクリア
	 *************************************************************/
	public override void clear()
	{
		base.clear();

		sections.Clear();
	}

	// Section取得
	public int GetSectionId(int cardId)
	{
		// Returns 0 when nothing is loaded, when the card has no entry, or when the same-card id
		// has no section.
		if (sections.Count > 0)
		{
			// 同じカードを数えるためSameCardIdに変換
			cardId = GetSameCardId(cardId);

			if (sections.ContainsKey(cardId))
			{
				return sections[cardId];
			}
		}

		return 0;
	}

	public bool HasSection(int cardId)
	{
		if (sections.Count <= 0) return false;

		return sections.ContainsKey(GetSameCardId(cardId));
	}

	// CSV読み込む前の処理
	protected override void	prevLoadCsvData()
	{
		this.prevLoadCsvData(CSV_FILE_PATH);
	}

	// 読み込んだ直後のCSV分析
	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		CSV.parser(a_csv, OnCsvParse);

		return true;
	}

	// CSV分析
	private void	OnCsvParse(CSV a_csv)
	{
		{
			// getString checks the first cell without consuming it, and popInt then reads that
			// same cell as the card id, followed by the section id.
			string id = a_csv.getString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				int card_id = a_csv.popInt();
				int section_id = a_csv.popInt();

				// Dictionary.Add throws if a card id appears twice.
				sections.Add(card_id, section_id);
			}
		}
	}

	int GetSameCardId(int base_id)
	{
		CardCsvData data = CardDataContainer.Instance.getCardCsvData(base_id);
		// An unknown card maps to 0, which matches only if the CSV holds a row for card id 0.
		if (data == null) return 0;

		return data.same_cardid;
	}
}
