/**
 * @date	2015/10/23
 */
/**
 * @brief 手動編成情報.
 * @details csv情報から作成されるのでサーバのDeckInfoとは別で扱われます。
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DeckFixCsvData
{
	public int id;	//!< デッキ番号.
	/// <summary>
	/// Four slots indexed by arthur type minus one. Every slot starts null until setDeck fills it.
	/// </summary>
	public Deck[] decks = new Deck[4];	//!< デッキ構成.

	public class Deck
	{
		/// <summary>
		/// BUDDY is a struct, so every slot exists zeroed from the start and the parser writes id
		/// and lv straight into the array elements.
		/// </summary>
		public BUDDY[] buddy_deck = new BUDDY[Const.DECK_BUDDY_MAX];	//!< 使用するバディカード

		public struct BUDDY
		{
			public int id;
			public int lv;
		}
	}

	/// <summary>
	/// ArthurTypeに対応するDeckを取得します。
	/// </summary>
	/// <returns>対応するデッキ。無い場合はnull</returns>
	public Deck getDeck(ARTHUR_TYPE arthort_type)
	{
		// Example: an arthur type with value 1 maps to decks[0] and value 4 maps to decks[3].
		// Values below 1 or above 4 return null.
		int index = (int)arthort_type - 1;
		if (index < 0)
		{
			return null;
		}
		if (index >= decks.Length )
		{
			return null;
		}

		return decks[index];
	}

	/// <summary>
	/// ArthurTypeに対応するDeckを入れます。
	/// </summary>
	public void setDeck(ARTHUR_TYPE arthort_type, Deck deck)
	{
		// Uses the same mapping as getDeck; an out-of-range type is ignored without any error.
		int index = (int)arthort_type - 1;
		if (index < 0)
		{
			return;
		}
		if (index >= decks.Length)
		{
			return;
		}

		decks[index] = deck;
	}
}

/**
 * @brief 手動編成コンテナ.
 */
public class DeckFixDataContainer : DataContainerBase<DeckFixDataContainer>
{
	//==============================================
	//定数.
	//==============================================
	/// <summary>デッキ編成情報のパス</summary>
	static private readonly string DECK_FIX_DATA_CSV_FILE_PATH = "Container/deck/deck_fix.csv";

	//==============================================
	//プライベートメンバ.
	//==============================================
	/// <summary>デッキ編成Listツールによる手動編成情報. </summary>
	private List<DeckFixCsvData> m_datacontainer = new List<DeckFixCsvData>();

	/// <summary>
	/// 破棄.
	/// </summary>
	public override void clear()
	{
		m_datacontainer.Clear();

		base.clear();
	}

	/// <summary>
	/// IDに対応する手動編成情報を取得します。無い場合はnull
	/// </summary>
	public DeckFixCsvData getDeckFixCsvData(int p_id)
	{
		int t_id = p_id;
		// Linear search over the list. The first entry with a matching id wins, and no match gives
		// null.
		return m_datacontainer.Find((o) => {return ( t_id == o.id ) && true;} );
	}

	public DeckFixCsvData.Deck getDeckFixCsvData( int p_id , ARTHUR_TYPE p_arthurtype ){
		// Returns null both when the id is unknown and when that id has no deck for the arthur
		// type.
		DeckFixCsvData t_fix = getDeckFixCsvData( p_id );
		if( t_fix != null ){
			return t_fix.getDeck( p_arthurtype );
		}else{
			return null;
		}
	}

	/// <summary>
	/// CSVのパラメータを解析します。
	/// </summary>
	private void onParser(CSV p_csv)
	{
		string t_action_csv_char = p_csv.popString(string.Empty);
		// Rows that share an id build one entry: the first row creates it and later rows add decks
		// for other arthur types. The row layout is id, arthur type, then buddy id and level
		// pairs.
		if (t_action_csv_char.CompareTo(string.Empty) != 0 &&  t_action_csv_char[0] != '#')
		{

			int t_id = Global.parseInt( t_action_csv_char , 0 );

			// 該当情報検索.
			DeckFixCsvData t_data = getDeckFixCsvData( t_id );
			if( t_data == null ){

				t_data = new DeckFixCsvData();
				t_data.id = t_id;
				
				// For a new id whose row has a NULL arthur type, the row is dropped and no entry
				// is created.
				ARTHUR_TYPE t_arthur_type = p_csv.popEnum<ARTHUR_TYPE>( ARTHUR_TYPE.NULL );
				Dbg.Log( "DeckFixDataContainer: new id=" + t_id + " arthur_type=" + t_arthur_type    );

				if( t_arthur_type != ARTHUR_TYPE.NULL){

					DeckFixCsvData.Deck t_deck = new DeckFixCsvData.Deck();

					// buddy
					parserBuddyDeck( p_csv , t_deck );

					t_data.setDeck( t_arthur_type , t_deck );
				}else{
					return;
				}

				// 要素追加。
				m_datacontainer.Add( t_data );
				
			}else{
				ARTHUR_TYPE t_arthur_type = p_csv.popEnum<ARTHUR_TYPE>( ARTHUR_TYPE.NULL );
				Dbg.Log( "DeckFixDataContainer: add id=" + t_id + " arthur_type=" + t_arthur_type    );

				if( t_arthur_type != ARTHUR_TYPE.NULL ){
					// A later row for an arthur type that already has a deck is skipped, so the
					// first such row wins.
					if( t_data.getDeck( t_arthur_type ) == null ){
						
						DeckFixCsvData.Deck t_deck = new DeckFixCsvData.Deck();

						// buddy
						parserBuddyDeck( p_csv , t_deck );
						
						t_data.setDeck( t_arthur_type , t_deck );
					}else{
						return;
					}
				}else{
					return;
				}

			}

		}
	}

	/// <summary>
	/// CSVロード直前.
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData( DECK_FIX_DATA_CSV_FILE_PATH );
	}


	/// <summary>
	/// csv情報取り込み処理.
	/// </summary>
	protected override bool loadCsvData(string p_text, string p_file_path)
	{	
		// The path is not checked, and true is returned whatever the rows contain.
		CSV.parser( p_text, onParser, ',');
		
		return true;
	}

	/// <summary>
	/// CSVからバディデッキ編成を追加
	/// </summary>
	/// <param name="p_deck">デッキ</param>
	/// <param name="p_csv">CSV</param>
	private void parserBuddyDeck( CSV p_csv , DeckFixCsvData.Deck p_deck )
	{
		// Reads Const.DECK_BUDDY_MAX pairs, passing 0 as popInt's default for each value.
		for( int i = 0 ; i < p_deck.buddy_deck.Length ; i++ )
		{
			p_deck.buddy_deck[i].id = p_csv.popInt(0);
			p_deck.buddy_deck[i].lv = p_csv.popInt(0);
		}
	}
}
