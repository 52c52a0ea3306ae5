/*
 * Maps each arthur type to its seven default avatar part ids, one CSV row per type, stored in the
 * base class's sorted table. getData returns null for a type that has no row.
 */
using UnityEngine;
using System;


/// <summary>
/// 主人公の初期パーツコンテナ
/// </summary>
[Serializable]
public class DefaultPartsCsvData
{
	/// <summary>アーサーの構成パーツのID</summary>
	public int[] parts_ids = new int[7];
}

/// <summary>
/// アーサーの初期構成物を取得します。
/// </summary>
public class DefaultPartsContainer : DataContainerBase<DefaultPartsContainer, ARTHUR_TYPE, DefaultPartsCsvData>{
		
	/// <summary>CSVファイルのパス</summary>
	private static readonly string CSV_FILE_PATH = "Container/avatar/default_parts.csv";
	
	/// <summary>
	/// 初期構成データを取得
	/// </summary>
	public DefaultPartsCsvData getData(ARTHUR_TYPE arthur_type)
	{
		if( m_datacontainer.ContainsKey( arthur_type ) ){
			return m_datacontainer[ arthur_type ];
		}
		return null;
	}
	
	/// <summary>
	/// CSVロード直前.
	/// </summary>
	protected override void prevLoadCsvData(){
		prevLoadCsvData( CSV_FILE_PATH );
	}



	/// <summary>
	/// CSVロード処理.
	/// </summary>
	protected override bool loadCsvData(string p_text, string p_file_path)
	{
		// 初期パーツのCSVをロード
		CSV csv = new CSV();
		if( csv.setData( p_text , ',' ) == false ){
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH );
			return false;
		}
		Dbg.LogWarning("Load Csv data !! file_path = " + CSV_FILE_PATH );

		// 全行.
		while( csv.isLineEnd() == false ){

			string arthur_param = csv.popString( string.Empty ); // パラメータにコメントアウトしていないなら

			// 未追加.

			if( arthur_param.CompareTo(string.Empty) != 0 && arthur_param[0] != '#') {
				
				// リストに追加.
				DefaultPartsCsvData t_partscsv = new DefaultPartsCsvData();
				// ARTHUR_TYPE.NULL is passed as the fallback, so a type name that does not parse
				// is stored under that key.
				ARTHUR_TYPE key = Global.parseEnum<ARTHUR_TYPE>( arthur_param , ARTHUR_TYPE.NULL );

				for(int i = 0; i < t_partscsv.parts_ids.Length; ++i){
					// Reads exactly parts_ids.Length values (7) after the type column.
					t_partscsv.parts_ids[i] = csv.popInt( 0 );
				}

				// Uses indexer assignment rather than Add, so a repeated type replaces the earlier
				// row instead of throwing.
				m_datacontainer[ key ] = t_partscsv;
				
			}
			// Runs even for skipped blank or '#' rows, so the loop always moves forward.
			csv.nextLine();
		}
		
		return true;
	}
}
