/*
 * Holds per-rarity buddy evolution prices loaded from a CSV, one row per rarity, and returns the
 * price for a given evolution step. loadCsvData fills the table keyed by the rarity enum's integer
 * value, and getPrice reads from it.
 */
using UnityEngine;
using System;

/** リアルタイムCSV読み込みが必要ない欄 */
[Serializable]
public class BuddyEvoPriceCsvData
{
    /// <summary>
    /// Integer value of the RARITY name in the row's first cell; it is also the table key.
    /// </summary>
    public int rarity;
    public int evo1_price;
    public int evo2_price;
    public int evo3_price;
    public int evo4_price;
    /// <summary>
    /// Returned for evolution step 5.
    /// </summary>
    public int evo_overlimit_price;
}

/** リアルタイムCSV読み込みが必要な欄 */
public class BuddyEvoPriceContainer
    : DataContainerBase<BuddyEvoPriceContainer, int, BuddyEvoPriceCsvData>
{
    static readonly string CSV_FILE_PATH = "Container/buddy/buddy_evolution_price.csv";

    //evo_num: 何段階目の進化か
    public int getPrice( int _rarity, int _evo_num )
    {
        // Steps 1 to 4 map to evo1_price through evo4_price and step 5 maps to
        // evo_overlimit_price; any other step, or a rarity with no row, gives 0. For example,
        // getPrice(r, 5) returns the overlimit price of rarity r.
        if( m_datacontainer.ContainsKey(_rarity) )
        {
            switch( _evo_num ) {
                case 1:
                    return m_datacontainer[_rarity].evo1_price;
                case 2:
                    return m_datacontainer[_rarity].evo2_price;
                case 3:
                    return m_datacontainer[_rarity].evo3_price;
                case 4:
                    return m_datacontainer[_rarity].evo4_price;
                case 5:
                    return m_datacontainer[_rarity].evo_overlimit_price;
                default:
                    return 0;
            }
        }
        return 0;
    }

    /** CSV読み込み前の処理 */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData( BuddyEvoPriceContainer.CSV_FILE_PATH, null );
        return;
    }

    /** CSVデータ読み込み */
    protected override bool loadCsvData( string _data, string _name )
    {
        CSV csv = new CSV();
        // A failed setData logs a warning and reports failure, leaving the table empty.
        if( csv.setData(_data, ',') == false )
        {
            Dbg.LogWarning("not found buddy csv data!! file_path=" + BuddyEvoPriceContainer.CSV_FILE_PATH);
            return false;
        }

        while( csv.isLineEnd() == false )
        {
            string id_str = csv.popString( string.Empty );
            if( id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#' )
            {
                BuddyEvoPriceCsvData data = new BuddyEvoPriceCsvData();

                // The first cell is a RARITY name, not a number, and is converted to its integer
                // value.
                int id = Global.parseEnum2Int<RARITY>(id_str);
                data.rarity = id;
                data.evo1_price = csv.popInt(0);
                data.evo2_price = csv.popInt(0);
                data.evo3_price = csv.popInt(0);
                data.evo4_price = csv.popInt(0);
                data.evo_overlimit_price = csv.popInt(0);

                m_datacontainer.Add( id, data );
            }
            // Runs for every row, skipped ones included, so the loop always moves forward.
            csv.nextLine();
        }
        
        return true;
    }

}
