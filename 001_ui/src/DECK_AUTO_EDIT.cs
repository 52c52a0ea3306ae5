/**
* @file	DECK_AUTO_EDIT.cs
* @afile DECK_AUTO_EDIT_MAIN.cs
* @brief デッキオート編成の大カテゴリCSV/デッキオート編成の詳細CSV/デッキオート編成の割り振りCSV
*		DECK_AUTO_EDIT.cs-大カテゴリは、攻撃と守備と回復、デッキオート編成の詳細CSVは大カテゴリの詳細種類（耐久・魔性・物理、低・中・高など）、デッキオート編成の割り振りCSVは、詳細種類が選ばれた時に編成する割り振り方の数値
*		DECK_AUTO_EDIT_MAIN.cs-DECK_AUTO_EDIT.csと同上
* @date	2015/11/06
*/

using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DeckAutoEditCsvData
{
	public ARTHUR_TYPE arthur_type;
	/// <summary>
	/// DeckAutoEditDataContainer fills this with one id per CSV row for this arthur type, in file
	/// order.
	/// </summary>
	public List<int> detail_id_list;		//デッキオート編成の詳細csv情報のid
}

/**
* @struct DeckAutoEditDetailCsvData
* @brief  デッキオート編成の大カテゴリの詳細情報
*/
[Serializable]
public class DeckAutoEditDetailCsvData
{
	public enum IMPORTANT_TYPE
	{
		SKILL_ATTACK = 0,	
		SKILL_SORCERY,		
		SKILL_RECOVERY,		
		SKILL_SUPPORT,		
		SKILL_DEFFENSE,		
		SKILL_JAMMING,		
		SKILL_SPECIAL,		
		STATUS_HP,			
		STATUS_ATK,			
		STATUS_INT,		
		STATUS_MND,

		/// <summary>
		/// sizeof_IMPORTANT_TYPE is 11, matching the 11 values the detail parser reads into
		/// card_num_ary.
		/// </summary>
		sizeof_IMPORTANT_TYPE,
	};

	public int id;							///デッキオート編成の大カテゴリの詳細id
	public string name;						///デッキオート編成の大カテゴリの詳細名称
	public int[] card_num_ary;					///デッキオート編成の割り振りcsvのid
}

/**
* @struct DeckAutoAllotmentCsvData
* @brief  デッキオート編成の割り振り（大カテゴリ内での詳細条件が選ばれた時に、参照する割り振り内容のデータ）
*/
[Serializable]
public class DeckAutoAllotmentCsvData
{
	public class FIlterNumData{
		public string filter_name;	// フィルター名.
		public int num;	// 指定枚数.
	};
	public int id;							///デッキオート編成の割り振りのid
	public string name;						///デッキオート編成の割り振りの名称
	/// <summary>
	/// Only filters with a positive count land here; filters with a negative count go to
	/// reject_filter_list instead.
	/// </summary>
	public List< FIlterNumData > filter_num_list;	//フィルターによる枚数指定
	public List< string > reject_filter_list;	//フィルター拒否
	public int weight_hp;					///HP優先度
	public int weight_atk;				///ATK優先度
	public int weight_int;				///INT優先度
	public int weight_mnd;				///MND優先度
	public int weight_target_all;		///全体対象スキル持ち優先度
	/// <summary>
	/// The allotment parser fills FILTER_MAXNUM entries of this array, so its length of 5 must not
	/// drop below that constant.
	/// </summary>
	public int[] weight_skill_value = new int[5];			//!< スキル優先度設定値.

	/// <summary>
	/// The number of filter name and count pairs read from each allotment row, and also the number
	/// of skill weights read.
	/// </summary>
	static	public	readonly	int 	FILTER_MAXNUM	   = 5 ;
}
