/**
* @file	DECK_AUTO_EDIT.cs
* @afile DECK_AUTO_EDIT_MAIN.cs
* @brief デッキオート編成の大カテゴリCSV/デッキオート編成の詳細CSV/デッキオート編成の割り振りCSV
*		DECK_AUTO_EDIT_MAIN.cs-DECK_AUTO_EDIT.csと同上
* @date	2015/11/06
*/

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/**
* @class DeckAutoEditDataContainer
* @brief  デッキオート編成の大カテゴリをコンテナとして、csvから読み出してくる
*/
public class DeckAutoEditDataContainer : DataContainerBase< DeckAutoEditDataContainer , ARTHUR_TYPE , DeckAutoEditCsvData >{
	/// <summary>デッキオート編成の大カテゴリcsvファイルのパス</summary>
	static private readonly string DECK_AUTO_EDIT_CSV_FILE_PATH = "Container/deck/deck_important.csv";
	/// <summary>デッキオート編成の詳細情報csvファイルのパス</summary>
	static private readonly string DECK_AUTO_EDIT_DETAIL_FILE_PATH = "Container/deck/deck_important_detail.csv";
	/// <summary>デッキオート編成の割り振りcsvファイルのパス</summary>
	static private readonly string DECK_AUTO_ALLOTMENT_FILE_PATH = "Container/deck/deck_auto_allotment.csv";
	/// <summary>デッキオート編成の詳細情報データ</summary>
	protected System.Collections.Generic.SortedList< int , DeckAutoEditDetailCsvData > m_auto_edit_detail_datacontainer = 
		new System.Collections.Generic.SortedList< int , DeckAutoEditDetailCsvData >();
	/// <summary>デッキオート編成の割り振りデータ</summary>
	protected System.Collections.Generic.SortedList< int , DeckAutoAllotmentCsvData > m_auto_allotment_datacontainer = 
		new System.Collections.Generic.SortedList< int , DeckAutoAllotmentCsvData >();

	/// <summary>
	///	デッキオート編成の大分類のデッキオート編成の詳細情報を取得
	/// @param arthur_type // もとのアーサー
	///	@return データ.
	/// </summary>
	public DeckAutoEditCsvData getAutoEditCsvData( ARTHUR_TYPE arthur_type ) {
		if( m_datacontainer.ContainsKey( arthur_type ) ){
			return m_datacontainer[arthur_type];
		}
		return null;
	}

	/// <summary>
	///	デッキオート編成の詳細情報を取得
	/// @param auto_edit_id // デッキオート編成の詳細情報の種類id
	///	@return データ.
	/// </summary>
	public DeckAutoEditDetailCsvData getAutoEditDetailCsvData( int auto_edit_id ) {
		if( m_auto_edit_detail_datacontainer.ContainsKey( auto_edit_id ) ){
			return m_auto_edit_detail_datacontainer[ auto_edit_id ];
		}
		return null;
	}

	/// <summary>
	/// デッキオート編成の割り振りを取得
	/// @param auto_allotment_id // デッキオート編成の割り振りid
	///	@return データ.
	/// </summary>
	public DeckAutoAllotmentCsvData getDeckAutoAllotmentCsvData( int auto_allotment_id ) {
		if( m_auto_allotment_datacontainer.ContainsKey( auto_allotment_id ) ){
			return m_auto_allotment_datacontainer[auto_allotment_id];
		}
		return null ;
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	public override void clear()
	{
		m_auto_edit_detail_datacontainer.Clear();
		m_auto_allotment_datacontainer.Clear();

		base.clear();
	}

	/// <summary>
	/// CSVロード直前.
	/// </summary>
	protected override void prevLoadCsvData() {
		// Loads three files in a chain: the important table, then the detail table, then the
		// allotment table. Each step passes the next load as its end callback, so only the
		// allotment load finishes initialization. A failure at any step reports false and stops
		// the chain.
		prevLoadCsvData( DECK_AUTO_EDIT_CSV_FILE_PATH , delegate {
			prevLoadCsvData( DECK_AUTO_EDIT_DETAIL_FILE_PATH , delegate {
				prevLoadCsvData( DECK_AUTO_ALLOTMENT_FILE_PATH );	// 参照側で順番を違えてもいいように.
			} );
		} );
	}

	/// <summary>
	/// CSVロード処理.
	/// </summary>
	protected override bool loadCsvData(string p_text, string p_file_path){
		// Returns false for a path that matches none of the three files, which the base class
		// reports as a failed initialization.
		bool t_result = false;
		if (p_file_path.CompareTo(DECK_AUTO_EDIT_CSV_FILE_PATH) == 0)
		{
			CSV.parser( p_text , onAutoEditImportantCsvParse , ',' );
			t_result = true;
		}
		else if (p_file_path.CompareTo(DECK_AUTO_EDIT_DETAIL_FILE_PATH) == 0)
		{
			CSV.parser( p_text , onAutoEditImportantDetailCsvParse , ',' );
			t_result = true;
		}
		else if (p_file_path.CompareTo(DECK_AUTO_ALLOTMENT_FILE_PATH) == 0)
		{
			CSV.parser(p_text, onAutoEditAllotmentCsvParse, ',');
			t_result = true;
		}

		return t_result;
	}


	/// <summary>
	/// デッキオート編成の大カテゴリ
	/// また、CSVのパラメータを解析します。
	/// </summary>
	private void onAutoEditImportantCsvParse(CSV p_csv)
	{
		// Rows with an empty first column, or one starting with '#', are ignored.
		string t_important_csv_char = p_csv.popString(string.Empty);
		if (t_important_csv_char.CompareTo(string.Empty) != 0 && t_important_csv_char[0] != '#')
		{			
			// ARTHUR_TYPE.NULL is passed as the fallback for a type name that does not parse.
			// Several rows may name the same type, and each row adds its second column to that
			// type's detail id list.
			ARTHUR_TYPE t_arthur = Global.parseEnum< ARTHUR_TYPE >( t_important_csv_char , ARTHUR_TYPE.NULL );
			// Example: two rows for one type with detail ids 3 and 7 give detail_id_list [3, 7].
			// The first row creates the entry and the second takes the else branch.
			DeckAutoEditCsvData t_data = getAutoEditCsvData( t_arthur );
			if( t_data == null ){				
				t_data = new DeckAutoEditCsvData();
				t_data.arthur_type = t_arthur;
				
				// リストデータ作成.
				t_data.detail_id_list = new List<int>();
				t_data.detail_id_list.Add( p_csv.popInt( 0 ) );	// 関連づくIDをここでも蓄えておく.
				
				// 登録.
				m_datacontainer.Add( t_arthur , t_data );
			}else{
				// リストにデータ追加.
				t_data.detail_id_list.Add( p_csv.popInt( 0 ) );
			}
		}
	}
	
	/**
	 * @brief デッキオート編成の詳細情報
	 * また、CSVのパラメータを解析します。
	*/
	private void onAutoEditImportantDetailCsvParse(CSV p_csv)
	{
		string t_enem_party_csv_char = p_csv.popString(string.Empty);
		// The row layout is id, name, then 11 counts. An id that does not parse becomes 0, and
		// SortedList.Add below throws if an id repeats.
		if (t_enem_party_csv_char.CompareTo(string.Empty) != 0 && t_enem_party_csv_char[0] != '#'){
			DeckAutoEditDetailCsvData t_data = new DeckAutoEditDetailCsvData();
			int t_id = Global.parseInt( t_enem_party_csv_char , 0 );
			t_data.id = t_id;
			t_data.name = p_csv.popString( string.Empty );		//文字の取得 

			// 11 matches sizeof_IMPORTANT_TYPE; each count is read with 0 as popInt's default.
			t_data.card_num_ary = new int[11];
			for(int ii = 0; ii < t_data.card_num_ary.Length; ii++){
				t_data.card_num_ary[ii] = p_csv.popInt(0);		//該当割り振り数(攻撃、補助、回復)
			}
			m_auto_edit_detail_datacontainer.Add(t_id, t_data);
		}
	}
	
	/**
	 * @brief デッキオート編成の割り振り
	 * また、CSVのパラメータを解析します。
	*/
	private void onAutoEditAllotmentCsvParse(CSV p_csv)
	{
		string t_enem_party_csv_char = p_csv.popString(string.Empty);
		// The row layout is id, name, five filter name and count pairs, the hp, atk, int and mnd
		// weights, five skill weights, then the target-all weight last. This differs from the
		// field order in the class.
		if (t_enem_party_csv_char.CompareTo(string.Empty) != 0 && t_enem_party_csv_char[0] != '#'){
			DeckAutoAllotmentCsvData t_data = new DeckAutoAllotmentCsvData();
			
			t_data.filter_num_list = new List< DeckAutoAllotmentCsvData.FIlterNumData >();
			t_data.reject_filter_list = new List< string >();
			
			int t_id = Global.parseInt( t_enem_party_csv_char , 0 );
			t_data.id = t_id;
			
			t_data.name = p_csv.popString( string.Empty );
			
			// 指定フィルターと枚数指定.
			for( int i = 0 ; i < DeckAutoAllotmentCsvData.FILTER_MAXNUM ; i++ ){
				string filter_name = p_csv.popString( string.Empty );	// フィルター名.
				int count = p_csv.popInt(0);	// 枚数.
				// Both columns of a pair are always consumed, so an empty or zero pair is dropped
				// without shifting later columns. Example: x,3 adds filter x with num 3; y,-1 puts
				// y on the reject list; ,2 and x,0 are both ignored.
				if( filter_name.Length > 0 && count != 0 ){
					// 枚数指定?
					if( count > 0 ){
						DeckAutoAllotmentCsvData.FIlterNumData filterNum = new DeckAutoAllotmentCsvData.FIlterNumData();
						filterNum.filter_name = filter_name;
						filterNum.num = count;
						t_data.filter_num_list.Add( filterNum );	// 指定フィルター.
					}else{
						// 拒否フィルター.
						t_data.reject_filter_list.Add( filter_name );
					}
				}
			}
			
			
			t_data.weight_hp = p_csv.popInt(0);
			t_data.weight_atk = p_csv.popInt(0);
			t_data.weight_int = p_csv.popInt(0);
			t_data.weight_mnd = p_csv.popInt(0);
			// スキル優先度.
			for (int j = 0; j < DeckAutoAllotmentCsvData.FILTER_MAXNUM; j++) {
				// FILTER_MAXNUM also serves as the skill weight count here, filling all five slots
				// of weight_skill_value.
				t_data.weight_skill_value[j] = p_csv.popInt (0);
			}
			t_data.weight_target_all = p_csv.popInt(0);
			// SortedList.Add throws if an allotment id repeats.
			m_auto_allotment_datacontainer.Add(t_id, t_data);
		}
	}
}
