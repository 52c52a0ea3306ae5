/*
 * Loads enemy target positions from a main CSV and a tower CSV into one table keyed by integer id.
 * Each row fills every slot of poss with two points, e and s. The z value of each point is a fixed
 * constant rather than a CSV column. The tower file is requested inside the callback of the main
 * file's request, and the first row seen for an id is kept.
 */
using System;
using UnityEngine;

/*==========================================================================*/
/*!
    エネミーターゲットデータコンテナ
*/
public class EnemyTargetDataContainer
: DataContainerBase<EnemyTargetDataContainer, int, EnemyTargetCsvData>
{

    /// <summary>
    /// Fixed z depth given to every e and s point, since the CSV provides only x and y.
    /// </summary>
    private const float TARGET_EZ = -1f;
    private const float TARGET_SZ = -1f;

    private static readonly string ENEMY_TARGET_DATA_CSV_FILE_PATH = "Container/enemy/enemy_target.csv";
    private static readonly string TOWER_ENEMY_TARGET_DATA_CSV_FILE_PATH = "Container/enemy/tower/tower_enemy_target.csv";

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
        エネミー2Dターゲットデータ取得
        @param id [in] ID
        @retval 2Dターゲットデータ
    **/
    public EnemyTargetCsvData getEnemyTargetCsvData(int id)
    {
        if (this.m_datacontainer.ContainsKey(id))
        {
            return this.m_datacontainer[id];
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
        エネミー2Dターゲットデータ初期化
     */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(
            ENEMY_TARGET_DATA_CSV_FILE_PATH,
            () =>
            {
                this.prevLoadCsvData(TOWER_ENEMY_TARGET_DATA_CSV_FILE_PATH);
            }
        );
    }

    protected override bool loadCsvData(string a_str, string a_file_path)
    {
        CSV csv = new CSV();
        if (false == csv.setData(a_str, ','))
        {
            Dbg.LogWarning("not found enemy 2d target csv data!! file_path=" + a_file_path);
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);
            // The id is parsed before the empty and '#' checks, but it is used only after those
            // checks pass.
            int id = Global.parseInt(s);

            // An id already present, whether from earlier in this file or from the main file, is
            // skipped, so the first row for an id wins.
            if ((this.m_datacontainer.ContainsKey(id) == false) &&
                (s.CompareTo(string.Empty) != 0) &&
                (s[0] != '#'))
            {
                EnemyTargetCsvData data = new EnemyTargetCsvData();
                data.id = id;

                for (int i = 0; i < data.poss.Length; i++)
                {
                    // Each slot takes four float columns in the order e.x, e.y, s.x, s.y, with 0
                    // for a blank cell.
                    data.poss[i].e = new Vector3(csv.popFloat(0), csv.popFloat(0), TARGET_EZ);
                    data.poss[i].s = new Vector3(csv.popFloat(0), csv.popFloat(0), TARGET_SZ);
                }

                this.m_datacontainer.Add(id, data);
            }

            // 次の行へ
            csv.nextLine();
        }

        return true;
    }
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
