/*
 * Loads per-picture offset and scale values for character art from a CSV, keyed by picture id, and
 * returns the entry for an id or null.
 */
using System;
using UnityEngine;

[Serializable]
public class StoryChr10OffsetCsvData
{
	public int pict_id;
	public float offset_x;
	public float offset_y;
	public float scale;
}

/* ***********************************************************
 * @brief パートナーの人物絵の調整をするための情報コンテナ
 *************************************************************/
public class StoryChr10OffsetDataContainer : DataContainerBase<StoryChr10OffsetDataContainer,int,StoryChr10OffsetCsvData>
{
	private static readonly string CSV_FILE_PATH = "Container/story/story_chr10offset.csv" ; //!< 読み込むcsvファイル

	public StoryChr10OffsetCsvData getData(int picture_id)
	{
		if (m_datacontainer.ContainsKey(picture_id))
		{
			return m_datacontainer[picture_id];
		}
		return null;
	}

	protected override void prevLoadCsvData()
	{
		this.prevLoadCsvData(CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string a_csv, string a_filename)
	{
		// csvファイルを見てデータを上げていこう
		CSV csv = new CSV();
		if (!csv.setData(a_csv, ',')) {
			Dbg.LogWarning("not found navi time message csv data!! file_path" + CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#') {
				// The first column is the picture id and becomes the key; exactly three float
				// columns follow: x offset, y offset and scale.
				int idx = Global.parseInt(id);
				StoryChr10OffsetCsvData data = new StoryChr10OffsetCsvData();
				data.pict_id = idx;
				data.offset_x = csv.popFloat();
				data.offset_y = csv.popFloat();
				data.scale = csv.popFloat();

				m_datacontainer.Add(idx, data);
			}
			csv.nextLine();
        }

        return true;
	}
}
//EOF
