/*
 * Loads two stamp CSVs and groups stamps by category for display. The display order file, read
 * first, creates one empty StampData per category number. The stamp file then fills a flat id
 * lookup and appends each stamp to its category's group. Groups live in a SortedList, so callers
 * see categories in ascending category number rather than file order, and stamps within a category
 * in stamp file order. clear empties both the flat records and the groups.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// スタンプCSVデータ
[Serializable]
public class StampCsvData
{
	public int		id;				// ID
	public int		category;		// カテゴリ
	public string	name;			// 名前
	public int		pict_id;		// 画像ID
	public string	message;		// メッセージ
	public int		se_id;			// SE ID
	public int		voice_id;		// ボイスID
	public string	arthur_voice_id;// アーサーボイスID

	//! 音声を再生するか
	public bool isPlaySound()
	{
		// Returns true when any sound is set: a positive SE id, a positive voice id, or a
		// non-empty arthur voice id string.
		return (0 < this.se_id || 0 < this.voice_id || 0 < this.arthur_voice_id.Length);
	}
}

// スタンプ表示順CSVデータ
[Serializable]
public class StampDisplayOrderCsvData
{
	public int		category;	// カテゴリ
}

// スタンプデータ
[Serializable]
public class StampData
{
	/// <summary>
	/// Must be set before Add is called, because Add compares each stamp's category against it.
	/// </summary>
	public StampDisplayOrderCsvData display_order;		// カテゴリ
	public List<StampCsvData> data_list = new List<StampCsvData>();

	//! 初期化
	public void Clear()
	{
		this.data_list.Clear();
	}
	//! 登録
	public bool Add(StampCsvData data)
	{
		if( null == data ) {
			return false;
		}

		// カテゴリーチェック
		if( data.category != this.display_order.category ) {
			return false;
		}

		// 既に登録済みのIDであるかチェック
		StampCsvData find_data = this.Get(data.id);
		if( null == find_data ) {
			this.data_list.Add(data);
		}
		return true;
	}
	//! 取得
	public StampCsvData Get(int stamp_id)
	{
		// Linear search that returns the first stamp with the id, or null.
		return this.data_list.Find (
			delegate (StampCsvData data) {
				return data.id == stamp_id;
			}
		);
	}
}

/* ***********************************************************
 * @brief スタンプのコンテナ   スタンプデータの取得やらなんやら…
 *************************************************************/
public class StampContainer : DataContainerBase<StampContainer,int,StampCsvData>
{
	private static readonly string STAMP_CSV_FILE_PATH = "Container/stamp/stamp.csv"; //!< 読み込むcsvファイル
	private static readonly string DISPLAY_ORDER_CSV_FILE_PATH = "Container/stamp/display_order.csv"; //!< 読み込むcsvファイル

	private SortedList<int, StampData> m_display_order_stamp_list = new SortedList<int, StampData>() ; //!< 表示順番でソートされたスタンプリスト

	//! ソート済みの登録済みスタンプリスト取得
	public List<StampData> sorted_regist_stamp_list
	{
		get
		{
			// Builds a new list on every call, so changing that list does not affect the
			// container; the StampData objects inside it are still shared.
			return this.m_display_order_stamp_list.Values.ToList() ;
		}
	} // property end

	/* ***********************************************************
	 * @brief コンテナのクリア
	 *************************************************************/
	public override void clear()
	{
		base.clear();
		this.m_display_order_stamp_list.Clear();
	}

	/* ***********************************************************
	 * @brief CSVデータを取得する
	 *************************************************************/
	public StampCsvData getStampData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
		{
			return m_datacontainer[id] ;
		}
		return null ;
	}

	/* ***********************************************************
	 * @brief 指定したカテゴリの指定したスタンプのデータを取得する
	 *************************************************************/
	public StampCsvData GetStampData(int category, int index)
	{
		StampData data = this.GetDisplayOrderStamp(category);
		if (null != data && index < data.data_list.Count)
		{
			return data.data_list[index];
		}
		return null;
	}

	//! 指定したカテゴリの登録スタンプ数取得
	public int GetStampDataNum(int category)
	{
		// Returns 0 for an unknown category or one that is zero or negative.
		StampData data = this.GetDisplayOrderStamp(category);
		return (data != null)? data.data_list.Count :  0;
	}

	#region 読み込まれた際の処理

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void	prevLoadCsvData()
	{
		// 表示順CSVファイルを読み込む
		this.prevLoadCsvData(DISPLAY_ORDER_CSV_FILE_PATH, () => {
			// スタンプCSVファイルを読み込む
			this.prevLoadCsvData(STAMP_CSV_FILE_PATH);
		});
	}

	/* ***********************************************************
	 * @brief CSVファイルの読み込み
	 *************************************************************/
	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		CSV csv = new CSV() ;
		if(!csv.setData(a_csv, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + a_filename) ;
			return false;
		}

		// Both files arrive through this method, and a_filename selects the parser. Any other name
		// returns false.
		if(a_filename == DISPLAY_ORDER_CSV_FILE_PATH)
		{
			this.loadDisplayOrderCsvData(csv);
			return true;
		}

		if(a_filename == STAMP_CSV_FILE_PATH)
		{
			this.loadStampCsvData(csv);
			return true;
		}

		return false;
	}

	/* ***********************************************************
	 * @brief 表示順CSVファイルの読み込み
	 *************************************************************/
	protected void	loadDisplayOrderCsvData(CSV csv)
	{
		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				StampDisplayOrderCsvData data = new StampDisplayOrderCsvData();
				// Only the first column is used, as the category number; int.Parse throws on text
				// that is not numeric.
				int idx = int.Parse(id);
				data.category = idx;

				StampData stamp_data = new StampData();
				stamp_data.display_order = data;

				// データの登録
				m_display_order_stamp_list.Add(idx, stamp_data);
			}
			csv.nextLine();
        }
	}

	/* ***********************************************************
	 * @brief スタンプCSVファイルの読み込み
	 *************************************************************/
	protected void	loadStampCsvData(CSV csv)
	{
		// csvファイルから読み込んだ情報をオブジェクトに入れて、リストに入れて行く
		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				StampCsvData data = new StampCsvData();
				int idx = int.Parse(id);
				data.id = idx;
				data.category = csv.popInt();
				data.name = csv.popString();
				data.pict_id = csv.popInt();
				data.message = csv.popString();
				data.se_id = csv.popInt();
				data.voice_id = csv.popInt();
				data.arthur_voice_id = csv.popString();

				// 登録処理
				m_datacontainer.Add(idx, data);

				// カテゴリごとに分ける
				this.AddStampCsvData(data);
			}
			csv.nextLine();
        }
	}

	/* ***********************************************************
	 * @brief 格納処理
	 *************************************************************/
	protected void	AddStampCsvData(StampCsvData data)
	{
		if( null == data ) {
			return;
		}
		StampData stamp_data = this.GetDisplayOrderStamp(data.category);
		if( null != stamp_data ) {
			stamp_data.Add(data);
		}
	}

	#endregion // 読み込まれた際の処理

	//! 表示順番でソートされたスタンプリスト取得
	protected StampData GetDisplayOrderStamp(int category)
	{
		// Categories zero or below are treated as absent, so stamps with such a category can never
		// be grouped or looked up by category.
		if( category <= 0 ) {
			return null;
		}
		if (this.m_display_order_stamp_list.ContainsKey(category)) {
			return this.m_display_order_stamp_list[category];
		}
		return null;
	}
}
