/*
 * Loads enemy party rows and enemy party hint rows from four CSV files: the main files and their
 * tower variants. It keeps parties lazily parsed in m_datacontainer and hints grouped by hint id
 * in m_enemy_party_hint_list. prevLoadCsvData requests the four paths one after another, each
 * inside the callback of the previous one. loadCsvData routes each file by its path to the party
 * loader or the hint loader. A turn's hint is found by reading the party's hint_id and then
 * searching that hint id's list for the given turn.
 */
using System;
using System.Collections.Generic;
using System.Ex;

/*==========================================================================*/
/*!
    エネミーパーティヒントコンテナ
*/
[Serializable]
public class EnemyPartyHintCsvData
{
    /// <summary>
    /// The hint loader uses the row's id only as the key into m_enemy_party_hint_list.
    /// </summary>
    public int id;                                          //!< データID

    public int turn;                                        //!!< ターン
    public int char_id;                                     //!!< キャラID
    public int face_id;                                     //!!< 表情ID
    public string msg;                                      //!!< メッセージ
}


/*==========================================================================*/
/*!
    エネミーパーティデータコンテナ
*/
public class EnemyPartyDataContainer
: DataContainerBase<EnemyPartyDataContainer, int, System.Ex.Lazy<EnemyPartyCsvData>>
{
    private static readonly string ENEMY_PARTY_DATA_CSV_FILE_PATH = "Container/enemy/enemy_party.csv";
    private static readonly string ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH = "Container/enemy/enemy_party_hint.csv";
    private static readonly string TOWER_ENEMY_PARTY_DATA_CSV_FILE_PATH = "Container/enemy/tower/tower_enemy_party.csv";
    private static readonly string TOWER_ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH = "Container/enemy/tower/tower_enemy_party_hint.csv";

    public override void clear()
    {
        // The hint list is not held in m_datacontainer, so it must be emptied here alongside the
        // base clear.
        this.m_enemy_party_hint_list.Clear();
        base.clear();
    }

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
        エネミーパーティCSVデータ取得
        @param enemy_party_id [in] エネミーパーティID
        @retval エネミーパーティCSVデータ
     */
    public EnemyPartyCsvData getEnemyPartyCsvData(int a_enemy_party_id)
    {
        if (this.m_datacontainer.ContainsKey(a_enemy_party_id))
        {
            // Value parses the row on first access.
            return this.m_datacontainer[a_enemy_party_id].Value;
        }

        // Unknown ids give null. getEnemyPartyHintCsvDataForPartyID relies on this to return null
        // for a missing party.
        return null;
    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーパーティヒントCSVデータ取得
        @param enemy_party_id [in] エネミーパーティID
        @param turn [in] ヒントを表示するターン
        @retval エネミーパーティヒントCSVデータ
     */
    public EnemyPartyHintCsvData getEnemyPartyHintCsvDataForPartyID(int a_enemy_party_id, int a_turn)
    {
        EnemyPartyCsvData party_data = this.getEnemyPartyCsvData(a_enemy_party_id);
        if (null == party_data)
        {
            return null;
        }

        // The party row is parsed on this call if it had not been read yet.
        return this.getEnemyPartyHintCsvData(party_data.hint_id, a_turn);
    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーパーティヒントCSVデータリスト取得
        @param hint_id [in] ヒントID
        @retval エネミーパーティヒントCSVデータ
     */
    public List<EnemyPartyHintCsvData> getEnemyPartyHintCsvDataList(int a_hint_id)
    {
        if (false == this.m_enemy_party_hint_list.ContainsKey(a_hint_id))
        {
            return null;
        }

        // The returned list is the stored one, not a copy, so changes made by a caller alter the
        // container's data.
        return this.m_enemy_party_hint_list[a_hint_id];
    }

    /*----------------------------------------------------------------------*/
    /*!
        エネミーパーティヒントCSVデータ取得
        @param hint_id [in] ヒントID
        @param turn [in] ヒントを表示するターン
        @retval エネミーパーティヒントCSVデータ
     */
    public EnemyPartyHintCsvData getEnemyPartyHintCsvData(int a_hint_id, int a_turn)
    {
        int turn = a_turn;
        List<EnemyPartyHintCsvData> hints = this.getEnemyPartyHintCsvDataList(a_hint_id);
        if (null == hints)
        {
            return null;
        }

        // Find returns the first hint whose turn matches, in load order, or null if none matches.
        // If a hint id has two rows for the same turn, the earlier one wins.
        return hints.Find(
            delegate(EnemyPartyHintCsvData a)
            {
                return (a.turn == turn);
            }
        );
    }

#endregion
#region ファイル内でのみ有効なオーバーライドメソッド
    /*----------------------------------------------------------------------*/
    /*!
        エネミーパーティデータ初期化
     */
    protected override void prevLoadCsvData()
    {
        // The hint file is requested only from the callback given with the party file, and each
        // tower file only after the previous request, so the four files are handled in a fixed
        // sequence.
        this.prevLoadCsvData(
            ENEMY_PARTY_DATA_CSV_FILE_PATH,
            () =>
            {
                this.prevLoadCsvData(
                    ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH,
                    () =>
                    {
                        this.prevLoadCsvData(
                            TOWER_ENEMY_PARTY_DATA_CSV_FILE_PATH,
                            () =>
                            {
                                this.prevLoadCsvData(TOWER_ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH);
                            }
                        );
                    }
                );
            }
        );
    }

    protected override bool loadCsvData(string a_str, string a_file_path)
    {
        bool result = false;

        // Both the main and the tower party files share one parser and one table, and likewise the
        // two hint files share the hint list.
        if ((a_file_path.CompareTo(ENEMY_PARTY_DATA_CSV_FILE_PATH) == 0) ||
            (a_file_path.CompareTo(TOWER_ENEMY_PARTY_DATA_CSV_FILE_PATH) == 0))
        {
            result = this.loadEnemyPartyCsvData(a_str, a_file_path);
        }
        else if ((a_file_path.CompareTo(ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH) == 0) ||
            (a_file_path.CompareTo(TOWER_ENEMY_PARTY_HINT_DATA_CSV_FILE_PATH) == 0))
        {
            result = this.loadEnemyPartyHintCsvData(a_str, a_file_path);
        }

        // A path matching none of the four files leaves the result false.
        return result;
    }
#endregion
#region 非公開メンバ



    /*----------------------------------------------------------------------*/
    /*!
    非公開メンバ（エネミーパーティ）
     */
    private EnemyPartyCsvData ParseEnemyPartyCsvData(CSV csv, int id)
    {
        // データ生成
        EnemyPartyCsvData data = new EnemyPartyCsvData();

        data.id = id;
        // 配置タイプ名
        data.placement = csv.popString(string.Empty);
        // エネミーデータ
        for (int i = 0; i < data.enemy.Length; ++i)
        {
            data.enemy[i].id = csv.popInt(0);
            data.enemy[i].hp_rate = csv.popInt(0);
			// Each enemy slot takes three consecutive columns: id, HP rate and parent index.
			data.enemy[i].parent_idx = csv.popInt(0);
        }

        // A blank cell gives -1, unlike most fields here, which default to 0.
        data.bgm_id = csv.popInt(-1);

        data.map_id = csv.popInt(-1);
        if (data.map_id <= -1)
        {
            // Any value of -1 or below, including a blank cell, becomes map 1000. For example,
            // "-5" gives 1000, while "0" stays 0.
            data.map_id = 1000;
        }

        data.hint_id = csv.popInt(0);

        return data;
    }

    private System.Ex.Lazy<EnemyPartyCsvData> CreateLazyEnemyPartyCsvData(int id, string dataStr)
    {
        return new System.Ex.Lazy<EnemyPartyCsvData>(() => { CSV csv = new CSV(); csv.setData(dataStr, ','); return ParseEnemyPartyCsvData(csv, id); });
    }

    private void onEnemyPartyBisect(CSV csv)
    {
        string s = csv.popString(string.Empty);

        if (s.CompareTo(string.Empty) != 0 && s[0] != '#')
        {
            int id = Global.parseInt(s);

            // The first row for an id is kept and later ones are ignored. Because the main file is
            // handled before the tower file, a tower party with the same id does not replace the
            // main one.
            if (false == this.m_datacontainer.ContainsKey(id))
            {
                this.m_datacontainer.Add(
                    id,
                    CreateLazyEnemyPartyCsvData(id, csv.popString(string.Empty))
                );
            }
        }
    }

    protected bool loadEnemyPartyCsvData(string a_str, string a_file_path)
    {
        CSV.parserBisect(a_str, this.onEnemyPartyBisect, ',');
        // This always reports success, and rows are checked only when first parsed through Value.
        return true;
    }


    /*----------------------------------------------------------------------*/
    /*!
        非公開メンバ（ヒント）
     */
    protected bool loadEnemyPartyHintCsvData(string a_str, string a_file_path)
    {
        CSV csv = new CSV();
        if (false == csv.setData(a_str, ','))
        {
            // This message shows the path of the hint file that is loading.
            Dbg.LogWarning("not found enemy party hint csv data!! file_path=" + a_file_path);
            // If setData fails, no hint rows from this file are added, and loadCsvData passes the
            // false back.
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);

            // 空文字列，#から始まる行は読み飛ばす
            if ((s.CompareTo(string.Empty) != 0) &&
                (s[0] != '#'))
            {
                EnemyPartyHintCsvData data = new EnemyPartyHintCsvData();

                // データID
                int id = Global.parseInt(s);
                // ターン
                data.turn = csv.popInt(0);
                // キャラ
                data.char_id = csv.popInt(0);
                // 表情
                data.face_id = csv.popInt(0);
                // メッセージ
                data.msg = csv.popString(string.Empty);

                // Rows are appended rather than replaced, so every row with the same id collects
                // into one list, across both hint files, in the order read.
                if (false == this.m_enemy_party_hint_list.ContainsKey(id))
                {
                    this.m_enemy_party_hint_list.Add(id, new List<EnemyPartyHintCsvData>());
                }

                this.m_enemy_party_hint_list[id].Add(data);
            }

            // 次の行へ
            csv.nextLine();
        }

        return true;
    }
#endregion
#region 非公開メンバ変数

    /// <summary>
    /// Keyed by hint id, which is the hint_id column of a party row, not the party id.
    /// </summary>
    protected SortedList<int, List<EnemyPartyHintCsvData>> m_enemy_party_hint_list = new SortedList<int, List<EnemyPartyHintCsvData>>();

#endregion
}
