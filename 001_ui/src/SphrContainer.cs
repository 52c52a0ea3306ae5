/*
 * Loads the sphr master CSV into records keyed by id and serves lookups by a single id, by an id
 * array or by an array of proto.SphrInfo. prevLoadCsvData requests the file, and loadCsvData then
 * parses each row by reading the columns in a fixed order. Both array lookups keep the input's
 * length and order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SphrContainer : DataContainerBase<SphrContainer,int,SphrCsvData>
{
	private static readonly string CSV_FILE_PATH = "Container/sphr/sphr.csv"; //!< 読み込むcsvファイル

	public SphrCsvData getData(int sphr_id)
	{
		if (m_datacontainer.ContainsKey(sphr_id))
		{
			return m_datacontainer[sphr_id] ;
		}

		return null ;
	}

	/// <summary>
	/// Each id maps to one slot in the result, with null where no record exists. For example, ids
	/// {3, 999} with only 3 loaded give {record 3, null}. A null array gives an empty array.
	/// </summary>
	public SphrCsvData[] getSphrCsvDataArray(int[] sphr_id_array)
	{
		List<SphrCsvData> sphr_list = new List<SphrCsvData>();

		if(sphr_id_array != null)
		{
			for(int index = 0; index < sphr_id_array.Length; index++)
			{
				sphr_list.Add(this.getData(sphr_id_array[index]));
			}
		}
		return sphr_list.ToArray() ;
	}

	public SphrCsvData[] getSphrCsvDataArray(proto.SphrInfo[] sphr_id_array)
	{
		List<int> sphr_id_list = new List<int>();

		if(sphr_id_array != null)
		{
			for(int index = 0; index < sphr_id_array.Length; index++)
			{
				// A null SphrInfo entry becomes -1 so that it still takes a slot in the result;
				// that slot stays null unless -1 is itself a loaded id.
				sphr_id_list.Add(sphr_id_array[index] != null ? sphr_id_array[index].sphrid : -1);
			}
		}
		return this.getSphrCsvDataArray(sphr_id_list.ToArray());
	}

	protected override void	prevLoadCsvData()
	{
		this.prevLoadCsvData(CSV_FILE_PATH) ;
	}

	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		CSV csv = new CSV() ;
		if(!csv.setData(a_csv, ','))
		{
			Dbg.LogWarning("not found sphr csv data!! file_path=" + CSV_FILE_PATH) ;
			return false;
		}

		while(!csv.isLineEnd())
		{
			// Rows whose first cell is empty or starts with '#' are skipped, and every other cell
			// after it is consumed in the order the fields below are assigned.
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				SphrCsvData data = new SphrCsvData();
				int idx = Global.parseInt(id);
				data.id = idx;
				data.same_sphrid = csv.popInt();
				data.name = csv.popString();
				data.text = csv.popString();
				data.type = csv.popEnum<SPHR_TYPE>(SPHR_TYPE.NONE);
				data.rarity = csv.popEnum2Int<RARITY>();
				data.evo_count = csv.popInt();
				data.max_level = csv.popInt();
				data.exp_table_id = csv.popInt();
				// Reads one column per Const.ARTHUR_TYPE_MAX entry; only the value 1 sets the
				// flag, and any other number leaves it false.
				for(int index = 0; index < Const.ARTHUR_TYPE_MAX; index++)
				{
					data.is_equip_limit[index] = (csv.popInt() == 1);
				}
				data.skill_id = csv.popInt();
				data.passive_skill_id = csv.popInt();
				data.call_skill_id = csv.popInt();
				data.pict_id = csv.popInt();
				data.count = csv.popInt();
				data.play_cond.cond = csv.popEnum<SPHR_PLAY_CONDITION>(SPHR_PLAY_CONDITION.NONE);
				data.play_cond.param = csv.popInt();
				data.play_cond.wayToUseText = csv.popString();
				data.sell_gold = csv.popInt();
				data.evo_id = csv.popInt();

				m_datacontainer.Add(idx, data) ;
			}
			csv.nextLine() ;
		}

		return true;
	}
}
