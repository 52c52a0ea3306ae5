/*
 * Groups evolution rows by base card id: each CSV row becomes one EvoInfo appended to that card's
 * evo_infos array, so a card with three rows gets three entries in file order. While rows are
 * parsed, every material card id is added to m_mat_list, and also to m_god_mat_list when the row's
 * type is GOD. isMaterial and isGodMaterial answer only from these sets, so they reflect loaded
 * data and are emptied by clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CardEvoDataContainer : DataContainerBase<CardEvoDataContainer, int, CardEvoCsvData>
{
	static private readonly string	CARD_EVO_CSV_FILE_PATH	= "Container/card/card_evolution.csv";

	// 素材IDリスト.
	private HashSet<int>	m_mat_list		= new HashSet<int>();
	private HashSet<int>	m_god_mat_list	= new HashSet<int>();

	public CardEvoDataContainer()
	{
	}

	public override void clear()
	{
		// The sets are filled only during parsing, so they are emptied along with the base data;
		// otherwise stale material ids would survive a reload.
		m_mat_list.Clear();
		m_god_mat_list.Clear();
		base.clear();
	}

	/** cardハンドリング.
	 */
	public	CardEvoCsvData
	getCardEvoCsvData( int _cardbaseid )
	{
		CardEvoCsvData	data;
		if( m_datacontainer.TryGetValue( _cardbaseid, out data ) ) {
			return	data;
		} else {
			return null;// not found.
		}
	}
	
	/**
	 * 指定カードIDが素材になるかどうか.
	 */
	
	public bool isMaterial( int _cardid )
	{
		return this.m_mat_list.Contains( _cardid );
	}
	
	public bool isGodMaterial( int _cardid )
	{
		return this.m_god_mat_list.Contains( _cardid );
	}
	
	//--------------------------------
	// 事前ロード実装
	//--------------------------------	
	
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_EVO_CSV_FILE_PATH);
	}
	
	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		CSV.parserFast(_fileStr, onCsvParser, ',');
		return true;
	}
	
	protected void onCsvParser(CSV _csv)
	{
		var str	= _csv.popString();
		if(str.CompareTo(string.Empty) == 0 || str[0] == '#'){
			return;
		}

		int base_cardid = Global.parseInt(str);

		CardEvoCsvData evo_data = getCardEvoCsvData(base_cardid);
		if (evo_data == null)
		{
			evo_data = new CardEvoCsvData();
			evo_data.base_cardid = base_cardid;
			evo_data.evo_infos = new CardEvoCsvData.EvoInfo[] {loadEvoInfoParam(_csv)};
			m_datacontainer.Add(base_cardid, evo_data);
		}
		else
		{
			// Grows the array with one copy per extra row; for example, a second row for the same
			// id resizes length 1 to 2 and writes index 1.
			int evo_len = evo_data.evo_infos.Length;
			Array.Resize<CardEvoCsvData.EvoInfo>(ref evo_data.evo_infos, evo_len + 1);
			evo_data.evo_infos[evo_len] = loadEvoInfoParam(_csv);
		}
	}

	private CardEvoCsvData.EvoInfo loadEvoInfoParam(CSV _csv)
	{
		CardEvoCsvData.EvoInfo evo_data;
		string evo_type = _csv.popString();
		if (string.IsNullOrEmpty(evo_type))
		{
			// A blank type column yields the shared Empty entry and leaves the rest of the row
			// unread, so none of its materials are recorded in either set.
			evo_data = CardEvoCsvData.EvoInfo.Empty;
		}
		else
		{
			evo_data = new CardEvoCsvData.EvoInfo();
			evo_data.type	= Global.parseEnum(evo_type, EVOLUTION_TYPE.NORMAL);
			evo_data.is_lv_takeover	= _csv.popInt() >= 1;	// 進化でレベルを受け継ぐ.
			evo_data.price	= _csv.popInt();

			evo_data.cardid	= _csv.popInt();

			for (int i = 0; i < evo_data.mat_infos.Length; ++i)
			{
				evo_data.mat_infos[i].cardid	= _csv.popInt();
				evo_data.mat_infos[i].fame		= _csv.popInt();
				evo_data.mat_infos[i].num		= _csv.popInt();
				
				this.m_mat_list.Add( evo_data.mat_infos[i].cardid );
				if( evo_data.type == EVOLUTION_TYPE.GOD ){
					this.m_god_mat_list.Add( evo_data.mat_infos[i].cardid );
				}
			}
		}
		return evo_data;		
	}
}
