/*
 * Loads one picture id per EVENT_BUTTON_TYPE from a CSV and returns either the whole row or just
 * the picture id for a button type. The first column is parsed as an enum name and the second as
 * the picture id. A later row for the same type replaces an earlier one.
 */
using System;
using UnityEngine;


/*==========================================================================*/
/*!
    @brief  2D無料教具最初のページの画像情報
*/
[Serializable]
public class Event2DefPictCsvData
{
    /// <summary>
    /// Parsed from the first column's enum name, and also used as the container key.
    /// </summary>
    public EVENT_BUTTON_TYPE    type;               //!< ボタンタイプ
    public int                  pict_id;            //!< 画像ID
}

/*==========================================================================*/
/*!
    @brief  初期表示画像情報データコンテナ
*/
public class Event2DefPictDataContainer
    : DataContainerBase<Event2DefPictDataContainer, EVENT_BUTTON_TYPE, Event2DefPictCsvData>
{
    /*----------------------------------------------------------------------*/
    //! @name ファイルパス定義
    //@{
    /*! 無料教具の初期表示画像 */
    private static readonly string CSV_FILE_PATH = "Container/event2/event2defpict.csv";
    //@}

    /*----------------------------------------------------------------------*/
    /*!
        無料教具の初期表示画像情報を取得

        @param  type   ボタンタイプ

        @retval 初期表示画像情報
    */
    public Event2DefPictCsvData getData(EVENT_BUTTON_TYPE type)
    {
        if (this.m_datacontainer.ContainsKey(type))
        {
            return this.m_datacontainer[type];
        }
        // A type with no row gives null, while getPictID gives 0.
        return null;
    }


    public int getPictID(EVENT_BUTTON_TYPE type)
    {
        if (this.m_datacontainer.ContainsKey(type))
        {
            // Gives only the picture id, avoiding a null check in the caller. A missing type gives
            // 0.
            return this.m_datacontainer[type].pict_id;
        }
        return 0;
    }

    /*----------------------------------------------------------------------*/
    /*!
        データ初期化
    */
    protected override void prevLoadCsvData()
    {
        this.prevLoadCsvData(CSV_FILE_PATH);
    }

    /*----------------------------------------------------------------------*/
    /*!
        CSV読み込み

        @param  a_str       読み込んだ文字列
        @param  a_file_path CSVファイル名（＋パス）

        @retval true  読み込んだ
        @retval false 読み込みに失敗
    */
    protected override bool loadCsvData(string a_str, string a_file_path)
    {
        CSV csv = new CSV();
        if (false == csv.setData(a_str, ','))
        {
            // A parse failure leaves the table unchanged and reports false.
            Dbg.LogWarning("not found navi time message csv data!! file_path" + CSV_FILE_PATH);
            return false;
        }

        while (false == csv.isLineEnd())
        {
            string s = csv.popString(string.Empty);

            // 空文字列，#から始まる行は読み飛ばす
            if ((s.CompareTo(string.Empty) != 0)  &&
                (s[0] != '#'))
            {
                // A name that does not parse falls back to EVENT_BUTTON_TYPE.NONE, so bad names
                // all land on the NONE key and overwrite one another.
                EVENT_BUTTON_TYPE type = Global.parseEnum<EVENT_BUTTON_TYPE>(s, EVENT_BUTTON_TYPE.NONE);

                Event2DefPictCsvData data = new Event2DefPictCsvData();
                data.type = type;
                data.pict_id = csv.popInt(0);


                // 既にあれば上書きする
                if (this.m_datacontainer.ContainsKey(type))
                {
                    // Unlike the enemy containers, the last row for a type wins.
                    this.m_datacontainer[type] = data;
                }
                else
                {
                    this.m_datacontainer.Add(type, data);
                }
            }

            // 次の行へ
            csv.nextLine();
        }

        return true;
    }
}
