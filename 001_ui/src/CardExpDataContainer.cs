/*
 * Reads the level-up experience CSV line by line. The first cell of each row is the table id, and
 * every following cell that is neither blank nor starts with '#' is appended in order to
 * exp_table, so a row "3,10,,25" yields {10, 25}. Returns false with a warning when the text
 * cannot be set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardExpDataContainer : DataContainerBase<CardExpDataContainer, int, CardExpCsvData>
{
	static private readonly string	CARD_EXP_CSV_FILE_PATH		= "Container/card/card_lvup_exp.csv";

	public CardExpDataContainer()
	{
	}
	
	/// <summary>カードのマスターデータ取得</summary>
	public CardExpCsvData getCardExpCsvData(int _id)
	{
		if(m_datacontainer.ContainsKey(_id)){
			return m_datacontainer[_id];
		}
		return null;
	}
	
	//--------------------------------
	// 事前ロード実装
	//--------------------------------	
	
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_EXP_CSV_FILE_PATH);
	}
	
	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		CSV csv = new CSV();
		if (!csv.setData(_fileStr, ','))
		{
			Dbg.LogWarning("not found card exp csv data!! file_path" + CARD_EXP_CSV_FILE_PATH);
			return false;
		}
		
		while(!csv.isLineEnd())
		{
			var str	= csv.popString();
			if(str.CompareTo(string.Empty) != 0 && str[0] != '#'){
			CardExpCsvData data		= new CardExpCsvData();
				
			int id = Global.parseInt(str);
			data.id = id;
				
			//-----------
				
			List<int> exp_lst = new List<int>();
			
			while(!csv.isParamEnd())
			{
				// Blank or '#' cells inside a row are popped and skipped, so exp_table holds only
				// the remaining values and may be shorter than the row.
				if(csv.getString() == string.Empty || csv.getString()[0] == '#') 
				{
					csv.popString();
					continue;
				}
				exp_lst.Add(csv.popInt());
			}
				
			data.exp_table = exp_lst.ToArray();
			
			m_datacontainer.Add(id, data);
			}
			// Runs for comment and blank rows too, so those rows are passed over whole.
			csv.nextLine();
		}
		
		return true;
	}
}
