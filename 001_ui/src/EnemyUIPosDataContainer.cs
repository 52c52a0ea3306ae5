/*
 * Loads enemy on-screen positions from one CSV into a table keyed by the raw text of the first
 * column. Each entry holds one POS per enemy slot, sized by Const.ENEMY_BATTLE_MAX. Each POS
 * contains two battle-object points whose z is fixed at 0, plus two HP bar vectors that take all
 * three components from the CSV.
 */
using System;
using UnityEngine;

/*==========================================================================*/
/*!
    エネミー座標情報CSVデータ
*/
[Serializable]
public class EnemyUIPosCsvData
{
    [Serializable]
    public struct POS
    {
        // バトルオブジェクト
        public Vector3 obj_2d;                  // 2d
        public Vector3 obj_3d;                  // 3d
        // エネミーHP
        public Vector3 hpset;                   // HPバーの位置・大きさ
        /// <summary>
        /// Same layout as hpset: three CSV values for its x, y and z.
        /// </summary>
        public Vector3 hpset_trance;            // HPバー移行時
    }

    public string id;
    /// <summary>
    /// One entry per enemy slot. The loader fills every slot, so each row must carry ten float
    /// columns per slot.
    /// </summary>
    public POS[] poss = new POS[Const.ENEMY_BATTLE_MAX];
}


/*==========================================================================*/
/*!
    エネミー座標情報データコンテナ
*/
public class EnemyUIPosDataContainer
: DataContainerBase<EnemyUIPosDataContainer, string, EnemyUIPosCsvData>
{
    private static readonly string ENEMY_UIPOS_DATA_CSV_FILE_PATH = "Container/enemy/enemy_uipos.csv";

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
    エネミー座標情報取得
        @param id [in] ID
        @retval データ
    **/
    public EnemyUIPosCsvData getEnemyUIPosCsvData(string a_id)
    {
        if (this.m_datacontainer.ContainsKey(a_id))
        {
            // Keys are compared as strings, so "01" and "1" are different entries.
            return this.m_datacontainer[a_id];
        }

        return null;
    }

#endregion
#region ファイル内でのみ有効なオーバーライドメソッド
#endregion
#region 非公開メンバ

    /*----------------------------------------------------------------------*/
    /*!
        エネミー座標情報データ初期化
     */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(ENEMY_UIPOS_DATA_CSV_FILE_PATH);
    }


    protected override bool loadCsvData(string a_data, string a_file_path)
    {
        CSV csv = new CSV();
        if (false == csv.setData(a_data, ','))
        {
            Dbg.LogWarning("not found enemy 2dpos csv data!! file_path=" + ENEMY_UIPOS_DATA_CSV_FILE_PATH);
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);

            // 空文字列，#から始まる行は読み飛ばす
            if ((s.CompareTo(string.Empty) != 0) &&
                (s[0] != '#'))
            {
                // データ生成
                EnemyUIPosCsvData data = new EnemyUIPosCsvData();

                // The id is kept as text and is not parsed as a number, unlike the other enemy
                // containers.
                data.id = s;
                for (int i = 0; i < data.poss.Length; i++)
                {
                    // Per slot, the column order is obj_2d x,y, then obj_3d x,y, then hpset x,y,z,
                    // then hpset_trance x,y,z: ten floats, each 0 when blank.
                    data.poss[i].obj_2d = new Vector3(csv.popFloat(0), csv.popFloat(0), 0);
                    data.poss[i].obj_3d = new Vector3(csv.popFloat(0), csv.popFloat(0), 0);
                    data.poss[i].hpset = new Vector3(csv.popFloat(0), csv.popFloat(0), csv.popFloat(0));
                    data.poss[i].hpset_trance = new Vector3(csv.popFloat(0), csv.popFloat(0), csv.popFloat(0));
                }

                // Add throws on a repeated id, so each id may appear only once in the file.
                this.m_datacontainer.Add(s, data);
            }

            csv.nextLine();
        }

        return true;
    }
#endregion
#region 非公開静的メンバ変数

#endregion
#region 非公開静的メンバ

#endregion
#region 公開静的メンバ変数
#endregion
#region 非公開静的メンバ変数
#endregion
#region 公開メンバ変数
#endregion
#region 非公開メンバ変数

#endregion
}
