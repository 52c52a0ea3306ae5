/*
 * Maps a card id to exactly five add_fame values read from the fusion-extend CSV; getExtendData
 * returns that entry, or null when the card has none.
 */
using UnityEngine;

[System.Serializable]
public class CardFusionExtendData
{
	public int id;
	public int[] add_fame_ary;
}

public class CardFusionExtendDataContainer : DataContainerBase<CardFusionExtendDataContainer, int, CardFusionExtendData>
{
	static private readonly string CARD_FUSION_EXTEND_CSV_FILE_PATH = "Container/card/card_fusion_extend.csv";

	public CardFusionExtendDataContainer()
	{

	}

	public CardFusionExtendData getExtendData(int cardid)
	{
		if (m_datacontainer.ContainsKey(cardid))
		{
			return m_datacontainer[cardid];
		}
		return null;
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_FUSION_EXTEND_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		var csv	= new CSV();
		if( !csv.setData( _fileStr, ',' ) )
		{
			Dbg.LogWarning("not found card_fusion_extend csv data!! file_path=" + CARD_FUSION_EXTEND_CSV_FILE_PATH );
			return	false;
		}
				
		while( !csv.isLineEnd() )
		{
			// cardidのparse.
			var str	= csv.popString();
			if( str.CompareTo(string.Empty) != 0 && str[0] != '#' ){

				CardFusionExtendData data	= new CardFusionExtendData();

				int cardid				= Global.parseInt( str );
				data.id					= cardid;

				// The width is fixed at five: each non-comment row must supply five value columns
				// after the card id, read in order into indices 0 to 4.
				data.add_fame_ary		= new int[5];
				for (int i = 0; i < 5; i++)
				{
					data.add_fame_ary[i]= csv.popInt();
				}

				m_datacontainer.Add( cardid, data );
			}
			// Also reached for comment and blank rows, so those rows are skipped whole.
			csv.nextLine();
		}
		
		return	true;			
	}
}
