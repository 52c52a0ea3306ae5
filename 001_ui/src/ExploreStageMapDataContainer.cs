/*
 * Loads exploration stage map rows from one CSV into a table keyed by integer id and returns them
 * by id, logging a warning when an id is missing. Each row carries an id, a map type name, two map
 * image ids and a BGM id. convStringToMapType turns the map type name into the MAP_TYPE enum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExploreStageMapCsvData
{
    // マップタイプ
    public enum MAP_TYPE
    {
        GRASS,          // 草原
        MOUNTAIN,       // 山
        BEACH,          // 海岸
        FOREST,         // 森
        CAVE,           // 洞窟
        DUNE,           // 砂丘
        REMAINS,        // 遺跡
        LABYLINTH,      // 迷宮
        TEMPLE,         // 神殿
    };

    public int id;                  // ID
    public MAP_TYPE map_type;       // マップタイプ
    /// <summary>
    /// The loader fills both entries from two consecutive columns.
    /// </summary>
    public int[] map_id = new int[2];      // マップ画像
    /// <summary>
    /// The loader always overwrites this with the CSV value, so a blank BGM cell gives 0, not
    /// 10020.
    /// </summary>
    public int bgmID = 10020;		//バックグラウンドミュージックID
}


public class ExploreStageMapDataContainer
    : DataContainerBase<ExploreStageMapDataContainer, int, ExploreStageMapCsvData>
{
    private static readonly string EXPLORE_STAGE_MAP_CSV_FILE_PATH = "Container/explore/explore_stage_map.csv";

#region インタフェース

    /*----------------------------------------------------------------------*/
    /*!
        探索ステージマップデータ取得
        @param id [in] ID
        @retval 探索ステージマップデータ
    */
    public ExploreStageMapCsvData getExploreStageMapData(int id)
    {
        if (this.m_datacontainer.ContainsKey(id))
        {
            return this.m_datacontainer[id];
        }
        // A missing id is logged before null is returned, so callers see both a warning and a
        // null.
        Dbg.LogWarning("Not Found StageMapID!! " + id);
        return null;
    }
#endregion
#region ファイル内でのみ有効なオーバーライドメソッド
#endregion
#region 非公開メンバ

    /*----------------------------------------------------------------------*/
    /*!
        探索ステージマップデータ初期化
     */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(EXPLORE_STAGE_MAP_CSV_FILE_PATH);
    }

    protected override bool loadCsvData(string a_str, string a_file_path)
    {
        CSV csv = new CSV();
        if (false == csv.setData(a_str, ','))
        {
            Dbg.LogWarning("not found explore_stage_map csv data!! file_path" + EXPLORE_STAGE_MAP_CSV_FILE_PATH);
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);
            if ((s.CompareTo(string.Empty) != 0) &&
                (s[0] != '#'))
            {
                ExploreStageMapCsvData data = new ExploreStageMapCsvData();
                int id = Global.parseInt(s);
                // stageマップIDを取り込む
                data.id = id;
                // マップタイプ
                data.map_type = convStringToMapType(csv.popString(string.Empty));
                // マップID
                for (int i = 0; i < data.map_id.Length; ++i)
                {
                    data.map_id[i] = csv.popInt(0);
                }
                // BGM ID
                data.bgmID = csv.popInt(0);

                // Add throws on a repeated id, so the file must not repeat ids.
                this.m_datacontainer.Add(id, data);

            }
            // 次の行へ
            csv.nextLine();
        }


        return true;
    }

#endregion
#region 非公開静的メンバ変数

#endregion
#region 非公開静的メンバ

    /*----------------------------------------------------------------------*/
    /*!
        文字列からマップタイプへ変換
        @param    文字列
        @retval   マップタイプ
    */
    private ExploreStageMapCsvData.MAP_TYPE convStringToMapType(string s)
    {
        switch (s)
        {
            // Matching is exact and case-sensitive: "grass" does not match.
            case "GRASS": return ExploreStageMapCsvData.MAP_TYPE.GRASS;
            case "MOUNTAIN": return ExploreStageMapCsvData.MAP_TYPE.MOUNTAIN;
            case "BEACH": return ExploreStageMapCsvData.MAP_TYPE.BEACH;
            case "FOREST": return ExploreStageMapCsvData.MAP_TYPE.FOREST;
            case "CAVE": return ExploreStageMapCsvData.MAP_TYPE.CAVE;
            case "DUNE": return ExploreStageMapCsvData.MAP_TYPE.DUNE;
            case "REMAINS": return ExploreStageMapCsvData.MAP_TYPE.REMAINS;
            case "LABYLINTH": return ExploreStageMapCsvData.MAP_TYPE.LABYLINTH;
            case "TEMPLE": return ExploreStageMapCsvData.MAP_TYPE.TEMPLE;
        }
        // Any unmatched string, including an empty cell, gives 0, which is GRASS, the first enum
        // member.
        return 0;
    }
    #endregion
    #region 非公開静的メンバ変数
    // 戦闘ステージマップID
    private static Dictionary<string, int> stageMapIdDictionary;
#endregion
#region 公開メンバ変数
#endregion
#region 非公開メンバ変数

#endregion
}
