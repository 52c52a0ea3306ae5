/// <summary>
/// ユーザーバフCSVの各カラムに対応したデータクラス.
/// </summary>
[System.SerializableAttribute]
public class UserBuffCsvData
{
	/// <summary>バフID.</summary>
	public int id;
	/// <summary>アイテムID.</summary>
	public int itemid;
	/// <summary>必要数.</summary>
	public int require_num;
	/// <summary>アイテムないよエラー</summary>
	public string not_enough_error_text;
    /// <summary>バフの効果時間秒</summary>
    public int buff_time_sec;
}
/// <summary>
/// ユーザーバフ用データ管理クラス.
/// </summary>
public class UserBuffDataContainer : DataContainerBase<UserBuffDataContainer, int, UserBuffCsvData>
{
	/// <summary>ユーザーバフCSVファイルのパス.</summary>
	private static readonly string USER_BUFF_CSV_FILE_PATH = "Container/user/user_buff.csv";
	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public UserBuffCsvData getUserBuffCsvData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
		{
			return m_datacontainer[id];
		}
		return null;
	}
	protected override void prevLoadCsvData()
	{
		this.prevLoadCsvData(USER_BUFF_CSV_FILE_PATH);
	}
	/// <summary>
	/// Reads one buff row per line; the first column is the id and the dictionary key, followed in
	/// order by item id, required count, error text and duration in seconds.
	/// </summary>
	protected override bool loadCsvData(string a_csv_text, string a_file_path)
	{
		CSV csv = new CSV();
		// The warning names the fixed path rather than a_file_path; either way, loading stops with
		// false.
		if (!csv.setData(a_csv_text, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + USER_BUFF_CSV_FILE_PATH);
				return false;
		}

		while (!csv.isLineEnd())
		{
			string inputText = csv.popString(string.Empty);
			// Empty lines and lines whose first column starts with '#' are skipped.
			if (inputText.CompareTo(string.Empty) != 0 && inputText[0] != '#')
			{
				UserBuffCsvData data = new UserBuffCsvData();
				int index = Global.parseInt(inputText);
				data.id = index;
				data.itemid = csv.popInt();
				data.require_num = csv.popInt();
				data.not_enough_error_text = csv.popString(string.Empty);
                data.buff_time_sec = csv.popInt();

				// The parsed id is used as the key, so lookups in getUserBuffCsvData use the CSV's
				// first column.
				m_datacontainer.Add(index, data);
			}
			csv.nextLine();
		}
		return true;
	}
}
