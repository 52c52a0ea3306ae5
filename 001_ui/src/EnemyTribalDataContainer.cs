/*
 * Loads enemy tribe names from one CSV into a table keyed by integer id and returns them by id.
 * Each row has two columns, an id and a name. Empty rows and rows starting with '#' are skipped,
 * and the first row for an id is kept.
 */
using System;

/*==========================================================================*/
/*!
    エネミー種族情報CSVデータ
*/
public class EnemyTribalCsvData
{
    /// <summary>
    /// Set from the first column, which is also the key in the container.
    /// </summary>
    public int id;          //!< ID
    public string name;     //!< 名前
}


/*==========================================================================*/
/*!
    エネミー種族情報データコンテナ
*/
public class EnemyTribalDataContainer
: DataContainerBase<EnemyTribalDataContainer, int, EnemyTribalCsvData>
{
    private static readonly string ENEMY_TRIBAL_DATA_CSV_FILE_PATH = "Container/enemy/enemy_tribal.csv";

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
    エネミー種族情報取得
        @param id [in] ID
        @retval エネミー種族情報
    **/
    public EnemyTribalCsvData getEnemyTribalCsvData(int a_id)
    {
        if (this.m_datacontainer.ContainsKey(a_id))
        {
            return this.m_datacontainer[a_id];
        }

        // Unknown ids give null.
        return null;
    }
#endregion
#region ファイル内でのみ有効なオーバーライドメソッド
#endregion
#region 非公開メンバ

    /*----------------------------------------------------------------------*/
    /*!
        エネミー種族情報データ初期化
     */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(ENEMY_TRIBAL_DATA_CSV_FILE_PATH);
    }


    protected override bool loadCsvData(string a_data, string a_file_path)
    {
        CSV csv = new CSV();
        // If setData fails, a warning is logged with the given path and the table is left
        // unchanged.
        if (false == csv.setData(a_data, ','))
        {
            Dbg.LogWarning("not found enemy tribal csv data!! file_path=" + a_file_path);
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);
            int id = Global.parseInt(s);

            // An id already loaded is ignored, so a later duplicate row cannot replace the first
            // name.
            if ((this.m_datacontainer.ContainsKey(id) == false) &&
                (s.CompareTo(string.Empty) != 0) &&
                (s[0] != '#'))
            {
                // データ生成
                EnemyTribalCsvData data = new EnemyTribalCsvData();

                data.id = id;
                // A blank name cell gives an empty string, not null.
                data.name = csv.popString(string.Empty);

                this.m_datacontainer.Add(id, data);
            }

            // 次の行へ
            csv.nextLine();
        }

        return true;
    }
#endregion

}
