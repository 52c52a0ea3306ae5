/*
 * Loads card ids from the how-to blacklist CSV, using only the first column of each row;
 * IsExcludeCard reports whether an id appears in it.
 */
using UnityEngine;

[System.Serializable]
public class CardHowToBlackListCsvData
{
	public int cardid;
}

public class CardHowToBlackListDataContainer : DataContainerBase<CardHowToBlackListDataContainer, int, CardHowToBlackListCsvData>
{
	static private readonly string	CARD_HOW_TO_BLACK_LIST_CSV_FILE_PATH = "Container/card/card_how_to_blacklist.csv";

	public CardHowToBlackListDataContainer()
	{
	}

	/// <summary>
	/// Only key presence matters; the stored record carries nothing beyond the id.
	/// </summary>
	public bool IsExcludeCard(int a_id)
	{
		return m_datacontainer.ContainsKey(a_id);
	}

	//--------------------------------
	// 事前ロード実装
	//--------------------------------

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_HOW_TO_BLACK_LIST_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		CSV csv = new CSV();
		if (!csv.setData(_fileStr, ','))
		{
			Dbg.LogWarning("not found card exp csv data!! file_path" + CARD_HOW_TO_BLACK_LIST_CSV_FILE_PATH);
			return false;
		}

		// Rows that are blank or start with '#' are skipped but still advance through nextLine.
		while (!csv.isLineEnd())
		{
			var str = csv.popString();
			if (str.CompareTo(string.Empty) != 0 && str[0] != '#')
			{
				CardHowToBlackListCsvData data = new CardHowToBlackListCsvData();

				int id = Global.parseInt(str);
				data.cardid = id;
				m_datacontainer.Add(id, data);
			}
			csv.nextLine();
		}
		return true;
	}
}
