/*
 * Picks a buff icon by matching a battle buff and its parameters against rows from a CSV.
 * loadCsvData reads each row into a BuffIconCsvData kept in file order. getBuffIconCsvData scans
 * that list and returns the first row that isEqual accepts. In matching, -1 on either side acts as
 * a wildcard.
 */
using System.Collections.Generic;

/** リアルタイムCSV読み込みが必要ない欄 */
[System.Serializable]
public class BuffIconCsvData
{
	public BATTLE_BUFF battle_buff;
	/// <summary>
	/// Holds a bit mask, not the raw enum value: a SKILL_ROLE_BATTLE_PARAM index of 3 is stored as
	/// 1 &lt;&lt; 3 = 8, and -1 means any.
	/// </summary>
	public int param_flag;
	public int attr_flag;
	public int[] buff_params = new int[4];
	public int icon_id = -1;

	/// <summary>
	/// The buff type must match exactly; every other field matches when the values are equal or
	/// when either side is -1. The loop length comes from the caller's _buff_params.
	/// </summary>
	public bool isEqual(BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params)
	{
		if( _battle_buff != battle_buff ) return false;

		if( _param_flag != -1 && param_flag != -1 && _param_flag != param_flag ) return false;

		if( _attr_flag != -1 && attr_flag != -1 && _attr_flag != attr_flag ) return false;

		for( int i = 0; i < _buff_params.Length; ++i ) {
			if( _buff_params[i] != -1 && buff_params[i] != -1 && _buff_params[i] != buff_params[i] ) {
				return false;
			}
		}

		return true;
	}
}

/** リアルタイムCSV読み込みが必要な欄 */
public class BuffIconDataContainer
	: DataContainerBase<BuffIconDataContainer>
{
	static readonly string BUFF_ICON_DATA_CSV_FILE_PATH = "Container/icon/buff_icon.csv";

	//CSVデータ
	private List<BuffIconCsvData> m_buff_icon_list = new List<BuffIconCsvData>();

	/** クリア */
	public override void clear()
	{
		// Empties the icon list, which this class keeps outside the base container, then runs the
		// base clear.
		this.m_buff_icon_list.Clear();

		base.clear();
		return;
	}

	public BuffIconCsvData getBuffIconCsvData(BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params)
	{
		// A linear scan in CSV order where the first match wins, so row order decides between rows
		// that overlap through wildcards; returns null when no row matches.
		for (int i = 0; i < m_buff_icon_list.Count; i++)
		{
			BuffIconCsvData data = m_buff_icon_list[i];

			if (data.isEqual(_battle_buff, _param_flag, _attr_flag, _buff_params)) return data;
		}

		return null;
	}

	/** CSV読み込み前の処理 */
	protected override void prevLoadCsvData()
	{
		this.prevLoadCsvData(BuffIconDataContainer.BUFF_ICON_DATA_CSV_FILE_PATH, null);
		return;
	}

	/** CSVデータ読み込み */
	protected override bool loadCsvData( string _data, string _name )
	{
		CSV csv = new CSV();
		if( csv.setData(_data, ',') == false )
		{
			Dbg.LogWarning("not found buff_icon csv data!! file_path=" + BuffIconDataContainer.BUFF_ICON_DATA_CSV_FILE_PATH);
			return false;
		}

		while( csv.isLineEnd() == false )
		{
			string id_str = csv.popString( string.Empty );
			if( id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#' )
			{
				BuffIconCsvData data = new BuffIconCsvData();

				data.battle_buff = Global.parseEnum<BATTLE_BUFF>(id_str, BATTLE_BUFF.sizeof_BATTLE_BUFF);

				data.param_flag = csv.popEnum2Int<SKILL_ROLE_BATTLE_PARAM>(-1);
				// Converts the enum index to a single-bit mask and keeps -1 for a blank cell.
				data.param_flag = data.param_flag != -1 ? 1 << data.param_flag : -1;

				data.attr_flag = csv.popEnum2Int<ATTR>(-1);
				data.attr_flag = data.attr_flag != -1 ? 1 << data.attr_flag : -1;

				for (int i = 0; i < data.buff_params.Length; i++)
				{
					// Blank parameter cells default to -1, which makes them wildcards.
					data.buff_params[i] = csv.popInt(-1);
				}

				// Set to -1 when the icon cell is blank.
				data.icon_id = csv.popInt(-1);

				m_buff_icon_list.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}
