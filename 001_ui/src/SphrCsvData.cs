using System;

/// <summary>
/// スフィアコンテナクラス.
/// </summary>
[Serializable]
public class SphrCsvData
{
	/// スフィア情報.
	public int			id;			// ID.
	public int			same_sphrid;// 同名情報 基準ID
	public string		name;		// 名前.
	public string		text;		// 説明文.
	public SPHR_TYPE	type;		// スフィアタイプ.
	public int			rarity;		// レアリティ.
	public int			evo_count;	// 進化可能回数.
	public int			max_level;	// 最大レベル.
	public int			exp_table_id;	// 経験値テーブルID.
	public int			skill_id;	// 装備ブースト.
	public int			passive_skill_id;	// スキル.
	public int			call_skill_id;	// コールスキル.
	public bool[] is_equip_limit = new bool[Const.ARTHUR_TYPE_MAX]; // 装備制限.
	public int			pict_id;	// 画像ID.
	public int			count;		// 最大所持数.
	public PLAY_CONDITION play_cond; // 遊び方条件
	public int sell_gold;	// 売却ゴールド
	public int			evo_id;		// 進化前ID.

	public SphrCsvData() { }

	/// <summary>
	/// スフィア情報.
	/// </summary>
	[Serializable]
	public struct PLAY_CONDITION
	{
		public SPHR_PLAY_CONDITION cond;
		public int param;
		public string wayToUseText;
	}

	/// <summary>
	/// 遊び方条件テキスト種類
	/// </summary>
	public enum PLAY_CONDITION_TEXT_TYPE
	{
		NORMAL	= 0,	// 通常スフィア様の表示
		BATTLE	// バトル用（特殊な指定無かったらデフォルト）
	};

	/// <summary>
	/// 装備武将データを取得.
	/// </summary>
	public bool isEquipLimit(ARTHUR_TYPE arthur_type){
		if (arthur_type == ARTHUR_TYPE.NONE){
			return(false);
		}

		// ARTHUR_TYPE values start at 1 after NONE, so type 1 reads slot 0. The array holds
		// Const.ARTHUR_TYPE_MAX slots, so a value above that throws.
		int index = (int)arthur_type - 1;
		return(is_equip_limit[index]);
	}

	/// <summary>
	/// 聖杯かどうか
	/// </summary>
	/// <returns></returns>
	public bool isChalice()
	{
		switch(this.type) {
			case SPHR_TYPE.CHALICE:
				return true;
		}
		return false;
	}

	/// <summary>
	/// 進化聖杯かどうか
	/// </summary>
	/// <returns></returns>
	public bool isGrail()
	{
		// Unlike isChalice, this is also true for EVOLUTION.
		switch(this.type) {
		case SPHR_TYPE.CHALICE:
		case SPHR_TYPE.EVOLUTION:
			return true;
		}
		return false;
	}

	/// <summary>
	/// 遊び方をテキストとして取得
	/// </summary>
	/// <returns></returns>
	public string getPlayCondText(PLAY_CONDITION_TEXT_TYPE type)
	{
		string ret = string.Empty;

		switch (this.play_cond.cond) {
		//指定の無いスフィアの場合は「通常のスフィア様の 常に」を取るように
		case SPHR_PLAY_CONDITION.NONE:
			// This reads Length directly, so a null wayToUseText throws here, while the BATTLE
			// branch uses IsNullOrEmpty.
			if (this.play_cond.wayToUseText.Length > 0) {
				ret = this.play_cond.wayToUseText;
			} else {
				ret = StrTable.format(StrTable.MAIN_ID.DECK, 310, 0);//常に
			}
			break;
		//通常のスフィア様はカスタム文言を使わないように
		default:
			switch (type) {
			case PLAY_CONDITION_TEXT_TYPE.NORMAL:
				// The condition enum value picks the sub entry of string 310, with param passed
				// for formatting; sub entry 0 is the ALWAYS text.
				ret = StrTable.format(StrTable.MAIN_ID.DECK, 310, (int)this.play_cond.cond, this.play_cond.param);

				if (this.play_cond.wayToUseText.Length > 0) {
					ret += Environment.NewLine;	//改行
					ret += this.play_cond.wayToUseText;
				}
				break;
			//バトル画面の表示に使われる場合を考慮してバトル時のテキストはTSVを無視してカスタム文言を使うように
			case PLAY_CONDITION_TEXT_TYPE.BATTLE:
			// Any text type other than NORMAL takes the battle path and shows only the custom
			// text, falling back to the ALWAYS text.
			default:
				if (!string.IsNullOrEmpty (this.play_cond.wayToUseText)) {
					ret = this.play_cond.wayToUseText;
				} else {
					ret = StrTable.format(StrTable.MAIN_ID.DECK, 310, 0);//常に
				}
				break;
			}
			break;
		}

		return ret;
	}
}
