/*
 * Loads unlock requirements for support deck slots: level, card collection count and gold. The
 * data object checks a player's values against each requirement. Lookups by slot key or by
 * position return an empty default object instead of null when nothing matches.
 */
using System;
using UnityEngine;


/* ***********************************************************
 * @brief サポートデッキスロットアンロックのCSVデータ
 *************************************************************/
[Serializable]
public class SupportDeckSlotUnlockCsvData
{
	//! 解放条件の種類 (Unknown は種類の数)
	public enum RequirementType
	{
		Level,
		CardCollectionValue,
		GameMoney,
		Unknown,
	}

	public int slot_index;
	public int lv;
	public int card_collection_num;
	public int gold;

	/// <summary>
	/// Met when the required level is at most lv_num. For example, lv 10 with lv_num 12 gives true.
	/// </summary>
	public bool isClearLv( int lv_num )
	{
		return ( lv <= lv_num ) ? true : false;
	}

	public bool isClearCardCollection( int collection )
	{
		return ( card_collection_num <= collection ) ? true : false ;
	}

	/// <summary>
	/// True when the stored gold requirement is at most the value passed in.
	/// </summary>
	public bool isClearGold( int cost )
	{
		return ( gold <= cost ) ? true : false;
	}
}

/* ***********************************************************
 * @brief サポートデッキスロットアンロックコンテナ
 *************************************************************/
public class SupportDeckSlotUnlockDataContainer : DataContainerBase<SupportDeckSlotUnlockDataContainer, int, SupportDeckSlotUnlockCsvData>
{
	private static readonly string SUPPORTDECK_SLOT_UNLOCK_DATA_CSV_FILE_PATH = "Container/deck/deck_support_slot_unlock.csv" ;

	/* ***********************************************************
	 * @brief CSVデータを取得する
	 *************************************************************/
	public SupportDeckSlotUnlockCsvData getSupportDeckSlotUnlockCsvData(int a_index)
	{
		if (m_datacontainer.ContainsKey(a_index))
		{
			return m_datacontainer[a_index] ;
		}
		// The fallback object has every field at 0, so each isClear check passes for any argument
		// of zero or more.
		return new SupportDeckSlotUnlockCsvData() ;
	}

	/// <summary>
	/// Selects by position among the stored values, not by slot key; any position at or past the
	/// count returns the empty default object.
	/// </summary>
	public SupportDeckSlotUnlockCsvData getSupportDeckSlotUnlockCsvDataForIndex(int a_index)
	{
		if( a_index >= m_datacontainer.Count )
		{
			return new SupportDeckSlotUnlockCsvData() ;
		}
		else
		{
			return m_datacontainer.Values[a_index] ;
		}
	}

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData( SUPPORTDECK_SLOT_UNLOCK_DATA_CSV_FILE_PATH ) ;
	}

	/* ***********************************************************
	 * @brief CSVファイルの読み込み
	 *************************************************************/
	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		// csvファイルを見てデータを上げていこう
		CSV csv = new CSV();
		if(!csv.setData(a_csv, ','))
		{
			Dbg.LogWarning("not found buff_icon csv data!! file_path=" + SUPPORTDECK_SLOT_UNLOCK_DATA_CSV_FILE_PATH);
			return false;
		}


		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				// 読みだして・・・
				SupportDeckSlotUnlockCsvData data = new SupportDeckSlotUnlockCsvData();
				// The first column is the slot key, read with -1 passed to parseInt; the three
				// requirement columns are read with -1 passed to popInt.
				data.slot_index = Global.parseInt(id , -1 );
				data.lv = csv.popInt(-1);
				data.card_collection_num = csv.popInt(-1);
				data.gold = csv.popInt(-1);

				// データ登録
				m_datacontainer.Add(data.slot_index, data);
			}
			csv.nextLine();
        }

        return true;
	}
}
