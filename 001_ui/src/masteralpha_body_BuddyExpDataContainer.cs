/*
 * Loads level-up experience tables from a CSV, one row per table id, and returns them by id. After
 * each row's id cell comes a variable number of experience values, which become exp_table in
 * column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/** リアルタイムCSV読み込みが必要ない欄 */
[Serializable]
public class BuddyExpCsvData
{
    public int id;
    /// <summary>
    /// Holds only the non-blank, non-'#' cells after the id, so its length can differ from row to
    /// row.
    /// </summary>
    public int[] exp_table;
}

/** リアルタイムCSV読み込みが必要な欄 */
public class BuddyExpDataContainer
    : DataContainerBase<BuddyExpDataContainer, int, BuddyExpCsvData>
{
    static readonly string BUDDY_EXP_CSV_FILE_PATH = "Container/buddy/buddy_lvup_exp.csv";

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public BuddyExpCsvData getBuddyExpCsvData(int _id)
    {
        if (m_datacontainer.ContainsKey(_id))
        {
            return m_datacontainer[_id];
        }
        else
        {
            return null;
        }
    }


    /** CSV読み込み前の処理 */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(BuddyExpDataContainer.BUDDY_EXP_CSV_FILE_PATH, null);
        return;
    }

    /** CSVデータ読み込み */
    protected override bool loadCsvData(string _data, string _name)
    {
        CSV csv = new CSV();
        if (csv.setData(_data, ',') == false)
        {
            Dbg.LogWarning("not found card exp csv data!! file_path" + BuddyExpDataContainer.BUDDY_EXP_CSV_FILE_PATH);
            return false;
        }

        while (csv.isLineEnd() == false)
        {
            string id_str = csv.popString(string.Empty);
            if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
            {
                BuddyExpCsvData data = new BuddyExpCsvData();

                int id = Global.parseInt(id_str);
                data.id = id;
                List<int> exp_table = new List<int>();
                while (csv.isParamEnd() == false)
                {
                    // The cell is inspected before it is consumed. Values are popped as integers,
                    // while blank cells or ones starting with '#' are popped and dropped. Every
                    // branch pops one cell, which lets isParamEnd end the loop.
                    string idx_str = csv.getString(string.Empty);
                    if (idx_str.CompareTo(string.Empty) != 0 && idx_str[0] != '#')
                    {
                        exp_table.Add(csv.popInt(0));
                    }
                    else
                    {
                        csv.popString(string.Empty);
                    }
                }
                data.exp_table = exp_table.ToArray();

                m_datacontainer.Add(id, data);
            }
            csv.nextLine();
        }

        return true;
    }
}
