/*
 * Reads avatar part rows from a CSV into the base container's dictionary keyed by part id. getData
 * looks a part up by id and gives null for an unknown id. Each row is read column by column in a
 * fixed order: id, name, one flag per Arthur type, one flag per slot, then icon id, new flag,
 * series id and attribute file name.
 */
using chr;
using System;

//----------------------------------------
// アバターパーツのデータコンテナ
//
// 各パーツの基礎情報を管理する
//----------------------------------------
public class AvatarPartsContainer : DataContainerBase<AvatarPartsContainer, int, AvatarPartsCsvData>
{
	//--------------------------------------------------
	// 定数
	//--------------------------------------------------
	private static readonly string CSV_FILE_PATH = "Container/avatar/avatar_parts.csv";

	//--------------------------------------------------
	// パブリック関数
	//--------------------------------------------------
	// パーツ情報の取得
	public AvatarPartsCsvData getData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
		{
			return m_datacontainer[id];
		}
		return null;
	}


	//--------------------------------------------------
	// プライベート関数
	// override
	//--------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CSV_FILE_PATH, null);
	}


	protected override bool loadCsvData(string file_path, string new_update_ex_date)
	{
		CSV csv = new CSV();

		if (!csv.setData(file_path, ',')) 
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}
		Dbg.LogWarning("Load Csv data !! file_path = " + CSV_FILE_PATH);

		while (!csv.isLineEnd())
		{
			string key_data = csv.popString("");
			if ( key_data.CompareTo("") != 0 && key_data[0] != '#' )
			{
				int id = Global.parseInt(key_data);
				// When an id appears twice, the first row wins and later rows with that id are
				// skipped.
				if (!m_datacontainer.ContainsKey(id))
				{
					AvatarPartsCsvData load_data = new AvatarPartsCsvData();

					// 共通情報
					load_data.id = id;
                    load_data.name = csv.popString(string.Empty);

					load_data.arthur_mask = 0;		// 0で初期化しておく
					// There is one 0/1 column per type, from MERCENARY up to sizeof_ARTHUR_TYPE. A
					// 1 sets the bit at the type's value, so a type whose value is 2 adds 0x4 to
					// the mask.
					for(ARTHUR_TYPE idx = ARTHUR_TYPE.MERCENARY; idx < ARTHUR_TYPE.sizeof_ARTHUR_TYPE; ++idx) {
						if(csv.popInt(0) == 1) {
							load_data.arthur_mask |= (ArthurTypeMask)(1 << (int)idx);
						}
					}

					load_data.slot_mask = 0;
					// Slot columns follow in the order Enum.GetValues returns the Slot values,
					// which is by numeric value. Each 1 adds that slot's ToBitMask bit to
					// slot_mask.
					foreach(Slot slot in Enum.GetValues(typeof(Slot))) {
						if(csv.popInt(0) == 1) {
							load_data.slot_mask |= (SlotMask)slot.ToBitMask();
						}
					}

                    load_data.icon_pict_id = csv.popInt(0);

                    load_data.is_new_list = csv.popInt(0) != 0;
				    load_data.series_id = csv.popInt(0);
				    load_data.attr = csv.popString(string.Empty);

					m_datacontainer.Add(id, load_data);
				}
			}

			csv.nextLine();
		}

		return true;
	}
}
