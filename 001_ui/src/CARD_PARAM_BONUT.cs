/*
 * Holds stat bonuses for HP, ATK, INT and MND per bonus type, read from one CSV table, and turns a
 * card plus a bonus category into those numbers. A caller passes a card and a category.
 * getCardParamBonusType maps them to a bonus type, the type-keyed lookup fetches that row from the
 * sorted table filled by the row parser, and createCardParamBonusData copies the four values into
 * a battle bonus object. The table is filled only after the base class has loaded the CSV through
 * prevLoadCsvData and loadCsvData, so a lookup made earlier finds nothing.
 */
using UnityEngine;
using System;



[Serializable]
public class CardParamBonusCsvData
{
	public CARD_PARAM_BONUS_TYPE type;

	public int hp_value = 0;
	public int atkp_value = 0;
	public int intp_value = 0;
	public int mndp_value = 0;

}

public class CardParamBonusDataContainer : DataContainerBase< CardParamBonusDataContainer, CARD_PARAM_BONUS_TYPE, CardParamBonusCsvData > {

	//==============================================
	//パブリック定数.
	//==============================================

	public enum CARD_PARAM_BONUS_CATEGORY	// ボーナス計算する際のカテゴリ
		{
			FAME,	// 名声度(お気に入り
			SUPPORT,	// 絆Lv.
		};



	//==============================================
	//定数
	//==============================================
	private static readonly string CARD_PARAM_BONUS_DATA_CSV_FILE_PATH = "Container/card/card_param_bonus.csv";



	//==============================================
	//パブリックメンバ.
	//==============================================
	/**
		* @brief 渡されたパラメータから対象データのボーナス計算種類(CARD_PARAM_BONUS_TYPE)を取得します。
		* 　　　ボーナス計算ロジックをここに集約することで、あちらこちらの計算部分をここに集めます。
		*　　　 テンプレートに渡されたカテゴリーから判断してタイプを割り出して、返します。
		**/
	public CARD_PARAM_BONUS_TYPE getCardParamBonusType( CardCsvData p_cardcsvdata , CARD_PARAM_BONUS_CATEGORY p_frag ){
		// Starts at the sizeof_ sentinel, which the type-keyed lookup treats as no type. It is
		// returned unchanged for a null card or for any category the switch does not handle.
		CARD_PARAM_BONUS_TYPE t_retsult = CARD_PARAM_BONUS_TYPE.sizeof_CARD_PARAM_BONUS_TYPE ;

		if( p_cardcsvdata == null ){
			// 無効値のまま返します.
			return t_retsult;
		}

		switch( p_frag ){
			case CARD_PARAM_BONUS_CATEGORY.FAME:	// 名声度(お気に入り
				{
					// Premium-rarity cards get FAME_RARITY_PLUS and all other cards get
					// FAME_NORMAL; this is the only category where the card itself matters.
					t_retsult = p_cardcsvdata.IsPremiumRarity()? CARD_PARAM_BONUS_TYPE.FAME_RARITY_PLUS : CARD_PARAM_BONUS_TYPE.FAME_NORMAL ;
				}break;
			case CARD_PARAM_BONUS_CATEGORY.SUPPORT:	// 絆Lv.
				{
					t_retsult = CARD_PARAM_BONUS_TYPE.SUPPORT ;
				}break;
		}

		return t_retsult;
	}

	/**
		* @brief 渡されたカードパラメータ情報から、渡されたカテゴリに基づいてCsvDataを取得します。
		* 
		*　　　 無い場合は自動的にNULLを返します。
		**/
	public CardParamBonusCsvData getCardParamBonusCsvData( CardCsvData p_cardcsvdata , CARD_PARAM_BONUS_CATEGORY p_frag ){
		// Example: a null card gives the sentinel type, and the overload below turns that into
		// null.
		return getCardParamBonusCsvData( this.getCardParamBonusType( p_cardcsvdata , p_frag ) );
	}

	/**
		* @brief 渡されたタイプからボーナス計算をCsvDataを取得します。
		*　　　 無い場合は自動的にNULLを返します。
		**/
	public CardParamBonusCsvData getCardParamBonusCsvData( CARD_PARAM_BONUS_TYPE p_type ){
		// 対象タイプ無しなら.
		if( ( (int) p_type ) >= (int)CARD_PARAM_BONUS_TYPE.sizeof_CARD_PARAM_BONUS_TYPE ){
			// 無効値.
			return null;
		}

		// CSVからデータ取得.
		if( m_datacontainer.ContainsKey( p_type ) ){
			// Values at or above the sentinel were already rejected above. A valid type that has
			// no CSV row falls through to null.
			return m_datacontainer[p_type];
		}
		return null;
	}

	/**
		* @brief 渡されたカードパラメータ情報とカテゴリに基づいて、
		*　　　 createCardParamBonusDataと連動してボーナスデータを作成します。
		*　　　 戻り値は処理に成功したかどうかです。
		**/
	public bool createCardParamBonusData( out battle.CardParamBonusData p_bonus_data , 
													CardCsvData  p_cardcsvdata ,  CARD_PARAM_BONUS_CATEGORY p_frag ){

		return createCardParamBonusData( out p_bonus_data ,  this.getCardParamBonusType( p_cardcsvdata , p_frag) );
	}

	/**
		* @brief ボーナスタイプからボーナスデータを作成します。
		**/
	public bool createCardParamBonusData( out battle.CardParamBonusData p_bonus_data,  CARD_PARAM_BONUS_TYPE p_type ){
		// The out object is created before the lookup, so callers get a freshly constructed object
		// even when false is returned and nothing is copied.
		p_bonus_data = new battle.CardParamBonusData();

		// 設定データ取得.
		var t_cardparambonuscsvdata = getCardParamBonusCsvData( p_type );
		if( t_cardparambonuscsvdata == null ){
			return false;
		}

		p_bonus_data.hp_value = t_cardparambonuscsvdata.hp_value;
		p_bonus_data.atkp_value = t_cardparambonuscsvdata.atkp_value;
		p_bonus_data.intp_value = t_cardparambonuscsvdata.intp_value;
		p_bonus_data.mndp_value = t_cardparambonuscsvdata.mndp_value;

		return true;
	}

	//==============================================
	//プライベートメンバ.
	//==============================================

	/**
		* @brief CSVをパースします。
		**/
	private void onCsvParser(CSV p_csv)
	{
		// Rows whose first column is empty or starts with '#' are skipped.
		string t_id = p_csv.popString(string.Empty);
		if (t_id.CompareTo(string.Empty) != 0 && t_id[0] != '#')
		{
			CardParamBonusCsvData t_data = new CardParamBonusCsvData();

			//カテゴリ取得取得
			t_data.type = Global.parseEnum< CARD_PARAM_BONUS_TYPE >( t_id , CARD_PARAM_BONUS_TYPE.sizeof_CARD_PARAM_BONUS_TYPE);

			// After the type name, a row holds hp, atk, int and mnd in that order, each read with
			// 0 as the default. SortedList.Add below throws on a repeated type, so each type may
			// appear in only one row. A name that fails to parse takes the sentinel key, so two
			// such rows also collide.
			t_data.hp_value = p_csv.popInt(0);
			t_data.atkp_value = p_csv.popInt(0);
			t_data.intp_value = p_csv.popInt(0);
			t_data.mndp_value = p_csv.popInt(0);

			//ボーナスデータの種類ごとに分けて入れる
			m_datacontainer.Add( t_data.type , t_data );
		}
	}

	/**
		* @brief CSVロード直前.
		**/
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData( CARD_PARAM_BONUS_DATA_CSV_FILE_PATH );
	}

	/**
		* @brief CSVロード処理.
		**/
	protected override bool loadCsvData(string p_text , string p_file_path )
	{
		// Only this table's path is parsed. Any other path is accepted without parsing, because
		// true is returned in every case.
		if (p_file_path.CompareTo(CARD_PARAM_BONUS_DATA_CSV_FILE_PATH) == 0 )
		{
			CSV.parser(p_text, onCsvParser, ',');
		}

		return true;
	}
}
