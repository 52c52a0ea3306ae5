/*
 * Loads the card master CSV into m_datacontainer keyed by card id and answers lookups by id, by
 * lists of ids or protocol card records, by shared same_cardid, and by the downloading-view flag.
 * prevLoadCsvData names the file, loadCsvData hands its text to CSV.parserFast, and onCsvParser
 * builds one CardCsvData per row by popping columns strictly in order. ParseSupportSkills and
 * ParseGloupIDs read fixed-width column blocks and use CheckEmpty to collapse a block whose cells
 * are all blank into a shared array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CardDataContainer : DataContainerBase<CardDataContainer, int, CardCsvData>
{
	static private readonly string	CARD_CSV_FILE_PATH	= "Container/card/card.csv";

	/// <summary>
	/// Shared result for every card whose support-skill columns are all blank; the same array
	/// instance is handed to each such card, so it has to be treated as read-only.
	/// </summary>
	static private readonly int[]  EmptySupportSkills	= new int[(int)Const.CARD_SUPPORT_SKILL_MAX];
	/// <summary>
	/// Shared result for an all-blank group block; it holds -1 in each slot rather than zero,
	/// matching the -1 that ParseGloupIDs passes to popInt for filled blocks.
	/// </summary>
	static private readonly int[]  EmptyGloupIDs		= new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };

	public CardDataContainer()
	{
	}
	
	/// <summary>ダウンロード中表示対象のカードを取得</summary>
	public CardCsvData[] getDownloadingViewIds()
	{
		// Scans every entry, so the cost grows with the whole table, and results follow the
		// container's enumeration order.
		return m_datacontainer.Where(elem=>{
			return elem.Value.is_downloading_view;
		}).Select(elem=>{
			return elem.Value;
		}).ToArray();
	}

	/// <summary>カードのマスターデータ取得</summary>
	public CardCsvData getCardCsvData(int _id)
	{
		if(m_datacontainer.ContainsKey(_id)){
			return m_datacontainer[_id];
		}
		return null;
	}

	/// <summary>
	/// Output is index-aligned with _ids: an unknown id yields a null slot rather than being
	/// dropped, so {5, 999} with no card 999 gives {card 5, null}. A null array gives an empty
	/// result, not null.
	/// </summary>
	public CardCsvData[] getCardCsvDataArray(int[] _ids)
	{
		List<CardCsvData> card_list = new List<CardCsvData>();
		if (_ids != null)
		{
			for (int i = 0; i < _ids.Length; i++)
			{
				card_list.Add(getCardCsvData(_ids[i]));
			}
		}
		return card_list.ToArray();
	}

	public CardCsvData[] getCardCsvDataArray(proto.CardInfo[] infos)
	{
		List<int> card_list = new List<int>();
		if (infos != null)
		{
			for (int i = 0; i < infos.Length; i++)
			{
				// A null record becomes -1 so its slot is kept; that slot resolves to null unless
				// a card with id -1 exists, which keeps the result aligned with infos.
				card_list.Add(infos[i] != null ? infos[i].cardid : -1);
			}
		}
		return getCardCsvDataArray(card_list.ToArray());
	}

	public CardCsvData[] getCardCsvDataArray(proto.PartnerCardInfo[] infos)
	{
		List<int> card_list = new List<int>();
		if (infos != null)
		{
			for (int i = 0; i < infos.Length; i++)
			{
				card_list.Add(infos[i] != null ? infos[i].cardid : -1);
			}
		}
		return getCardCsvDataArray(card_list.ToArray());
	}
	
	/// <summary>同名のカードを全取得</summary>
	public CardCsvData[] getCardCsvDataArray(int _id)
	{
		// The result includes the base card itself, since it shares its own same_cardid; an
		// unknown _id returns null rather than an empty array.
		CardCsvData base_card = getCardCsvData(_id);
		if(base_card == null){
			return null;
		}

		return m_datacontainer.Where(
			x=>x.Value.same_cardid == base_card.same_cardid
		).Select(x=>x.Value).ToArray();
	}
	
	//--------------------------------
	// 事前ロード実装
	//--------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_CSV_FILE_PATH);
	}
	
	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		CSV.parserFast(_fileStr, onCsvParser, ',');
		return true;
	}
	
	protected void onCsvParser(CSV _csv)
	{
		var str	= _csv.popString();
		// A blank first cell or one starting with '#' marks a blank or comment row; the empty test
		// runs first, so str[0] is never read on an empty string.
		if(str.CompareTo(string.Empty) == 0 || str[0] == '#'){
			return;
		}
		
		// Every pop below advances one column, so the statement order is the file's column layout;
		// adding or reordering a field without changing the CSV shifts every later value.
		CardCsvData data		= new CardCsvData();
		
		int id						= Global.parseInt(str);
		data.id						= id;
		data.base_cardid			= _csv.popInt();
		data.same_cardid			= _csv.popInt();
		data.same_supportcardid		= _csv.popInt();
		data.eponym					= _csv.popString();
		data.name					= _csv.popString();
		data.is_stack				= _csv.popInt();
		data.rarity					= _csv.popEnum2Int<RARITY>();
		data.rarity_plus			= _csv.popEnum2Int<RARITYPLUS>(); 
		data.cost					= _csv.popInt();
		data.param_init.hp			= _csv.popInt();
		data.param_max.hp			= _csv.popInt();
		data.param_bonus.hp			= _csv.popInt();
		data.param_init.atkp		= _csv.popInt();
		data.param_max.atkp			= _csv.popInt();
		data.param_bonus.atkp		= _csv.popInt();
		data.param_init.intp		= _csv.popInt();
		data.param_max.intp			= _csv.popInt();
		data.param_bonus.intp		= _csv.popInt();
		data.param_init.mndp		= _csv.popInt();
		data.param_max.mndp			= _csv.popInt();
		data.param_bonus.mndp		= _csv.popInt();
		data.limit_count			= _csv.popInt();
		data.lv_max					= _csv.popInt();
		data.love_max				= _csv.popInt(-1);
		data.fame_max				= _csv.popInt();
		data.skill_id.normal_skillid	= _csv.popInt();
		data.skill_id.arthur_skillid	= _csv.popInt();
		data.skill_id.support_skillids	= ParseSupportSkills(_csv);
		data.skill_id.call_skillid		= _csv.popInt();
		data.skill_id.passive_skillid	= _csv.popInt();
		data.skill_id.skilllv_max		= _csv.popInt();
		data.skill_id.cutin_kind		= _csv.popInt();
		data.pict_id.normal			= _csv.popInt();
		data.pict_id.normal_kind	= _csv.popInt();
		data.pict_id.max			= _csv.popInt();
		data.pict_id.max_kind		= _csv.popInt();
		data.enlarged_size			= _csv.popEnum2Int<ui.cardinfo.ENLARGED_SIZE>();
		data.exp_table_id			= _csv.popInt();
		data.sell					= _csv.popInt();
		data.mat_type				= _csv.popEnum<CARD_MATERIAL_TYPE>(CARD_MATERIAL_TYPE.NONE);
		data.flavor_text			= _csv.popString();
		data.author					= _csv.popString();
		data.voicer					= _csv.popString();
		data.profile.sex			= _csv.popEnum<SEX>(SEX.MALE);
		data.profile.bust			= _csv.popInt();
		data.profile.waist			= _csv.popInt();
		data.profile.hip			= _csv.popInt();
		data.profile.height			= _csv.popInt();
		data.profile.weight			= _csv.popInt();
		data.profile.hand			= _csv.popEnum<HAND>(HAND.RIGHT);
		data.profile.group_ids		= ParseGloupIDs(_csv);
		data.disp_profile.sex		= _csv.popString();
		data.disp_profile.three_size = _csv.popString();
		data.disp_profile.height	= _csv.popString();
		data.disp_profile.weight	= _csv.popString();
		data.disp_profile.hand		= _csv.popString();
		// The number of comment and voice columns comes from the lengths of the arrays CardCsvData
		// allocates, so resizing those arrays changes how many columns each row consumes.
		for (int i = 0; i < data.comments.Length; i ++)
		{
			data.comments[i]		= _csv.popString();
		}
		for (int i = 0; i < data.voices.Length; i++)
		{
			data.voices[i]			= _csv.popInt();
		}
		// Any nonzero value sets the flag that getDownloadingViewIds filters on.
		data.is_downloading_view	= _csv.popInt() != 0;
		
		m_datacontainer.Add(id, data);
	}

	static	bool
	CheckEmpty( CSV _csv, int _count )
	{
		// _count is reused as the exclusive end index, clamped to the row's parameter count so a
		// short row is not read past its end. For example, param_pos 40, _count 4 and 42 params
		// give end 42, so only columns 40 and 41 are checked. With no columns left, the loop is
		// skipped and the block counts as empty.
		_count	= Math.Min( _csv.param_pos + _count, _csv.getParamCount() );
		for( int i = _csv.param_pos ; i < _count ; ++i) {
			if( !string.IsNullOrEmpty( _csv.getParam( i ) ) ) {
				return	false;
			}
		}

		return	true;
	}

	static	int[]
	ParseSupportSkills( CSV _csv )
	{
		// When every support-skill column is blank, the columns are skipped rather than popped.
		// This keeps the cursor aligned for the call-skill column that follows, and the shared
		// empty array is returned.
		if( CheckEmpty( _csv, (int)Const.CARD_SUPPORT_SKILL_MAX ) ) {
			_csv.skip( (int)Const.CARD_SUPPORT_SKILL_MAX );
			return	EmptySupportSkills;	// empty.
		}

		var ids	= new int[(int)Const.CARD_SUPPORT_SKILL_MAX];
		for( var i = 0 ; i < ids.Length ; ++i ) {
			ids[i]	= _csv.popInt();
		}

		return	ids;
	}
	
	static	int[]
	ParseGloupIDs( CSV _csv )
	{
		// Same pattern as ParseSupportSkills, over CARD_PROFILE_TAG_MAX columns.
		if( CheckEmpty( _csv, (int)Const.CARD_PROFILE_TAG_MAX ) ) {
			_csv.skip( (int)Const.CARD_PROFILE_TAG_MAX );
			return	EmptyGloupIDs;	// empty.
		}

		var ids	= new int[(int)Const.CARD_PROFILE_TAG_MAX];
		for( var i = 0 ; i < ids.Length ; ++i ) {
			ids[i]	= _csv.popInt(-1);
		}

		return	ids;
	}
}
