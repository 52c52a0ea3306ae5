/*
 * Loads the buddy model replacement table, a CSV of an id and an enable flag for each row. Each
 * row is keyed by arthur type. The key is not read from the file; the loader counts non-comment
 * rows starting at ARTHUR_TYPE.MERCENARY. Row order therefore decides which arthur type a row
 * belongs to. initialize marks the data as needing download before the base load runs, and
 * GetCsvData returns null with a warning when a type has no row.
 */
using UnityEngine;

[System.Serializable]
public class BuddyChangeModelCsvData
{
    public int id
    {
        get;
        private set;
    }

    public bool enable
    {
        get;
        private set;
    }

    /// <summary>
    /// The only way to set id and enable, because both setters are private.
    /// </summary>
    public void Initialize(int id, bool enable)
    {
        this.id = id;
        this.enable = enable;
    }
}

/// <summary>
/// バディ差し替え用データ
/// </summary>
public class BuddyChangeModelDataContainer : DataContainerBase< BuddyChangeModelDataContainer, int, BuddyChangeModelCsvData >
{
    private static readonly string CSV_FILE_PATH = "Container/buddy/buddy_change_model.csv";


    /// <summary>
    /// データのダウンロード
    /// </summary>
    public override bool initialize(System.Action<bool> callback = null)
    {
        // Must be set before base.initialize so the base load sees that a download is needed.
        m_need_download = true;
        return base.initialize(callback);
    }

    /// <summary>
    ///     アーサータイプからCsvDataを取得する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public BuddyChangeModelCsvData GetCsvData(ARTHUR_TYPE type)
    {
        if(m_datacontainer.ContainsKey((int)type))
        {
            return m_datacontainer[(int)type];
        }
        Dbg.LogWarning("Not Found ARTHUR_TYPE!! "+type);
        return null;
    }

    /// <summary>
    /// データcsv読み込み開始
    /// </summary>
    protected override void prevLoadCsvData()
    {
        prevLoadCsvData(CSV_FILE_PATH,null);
    }

    /// <summary>
    /// データcsv読み込み
    /// </summary>
    /// <param name="csv_data"></param>
    /// <param name="file_path"></param>
    /// <returns></returns>
    protected override bool loadCsvData(string csv_data, string file_path)
    {
        //  バディ差し替え用csv読み込み
        CSV csv = new CSV();
        if( !csv.setData(csv_data, ',') )
        {
            Dbg.LogWarning("not found csv data!! file_path"+CSV_FILE_PATH);
            return false;
        }
		
		ARTHUR_TYPE arthur_type = ARTHUR_TYPE.MERCENARY;
		while(!csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);
			
			if( s.CompareTo(string.Empty) != 0 && s[0] != '#' )
            {
                BuddyChangeModelCsvData param = new BuddyChangeModelCsvData();
				
                // id
				int id = Global.parseInt(s);
				// An empty enable cell defaults to true. The id is kept only inside the row data
				// and is not used as the key.
				param.Initialize(id, csv.popBool (true));
				
                // Example: the third data row is stored under MERCENARY + 2. Comment rows do not
                // advance the counter.
                m_datacontainer.Add((int)arthur_type, param);
                ++arthur_type;
            }
            csv.nextLine();
        }
        return true;
    }
}
