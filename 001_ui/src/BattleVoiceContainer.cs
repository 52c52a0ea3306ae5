/// <summary>
/// バトルのボイスCSVデータ
/// </summary>
public class BattleVoiceCsvData
{
	public string id		= string.Empty;
	/// <summary>
	/// -1 stays when the event column is empty.
	/// </summary>
	public int event_id		= -1;
	/// <summary>
	/// Composite format string; getBattleVoiceID puts an attribute value into its {0} placeholder.
	/// </summary>
	public string format	= string.Empty;
}

/// <summary>
/// バトルのボイスデータContainer
/// </summary>
public class BattleVoiceCsvDataContainer : DataContainerBase< BattleVoiceCsvDataContainer, string, BattleVoiceCsvData >
{
    #region constant
    private static readonly string BATTLE_VOICE_CSV_FILE_PATH	= "Container/sound/battle_voice.csv";
    #endregion

	#region データ
	/// <summary>
	/// データcsv読み込み開始
	/// </summary>
	protected override void prevLoadCsvData()
	{
        prevLoadCsvData( BATTLE_VOICE_CSV_FILE_PATH, null );
    }

	/// <summary>
	/// データcsv読み込み
	/// </summary>
	protected override bool loadCsvData( string csv_data, string file_path )
    {
		CSV csv = new CSV();
		if( !csv.setData( csv_data, ',' ) ) {
			Dbg.LogWarning( "not found card csv data!! file_path=" + BATTLE_VOICE_CSV_FILE_PATH );
			return false;
		}
		while( !csv.isLineEnd() ) {
			string s      = csv.popString( string.Empty );
			// Rows with an empty first cell or a leading '#' are skipped. The first cell becomes
			// both the id and the lookup key.
			if( s.CompareTo(string.Empty) != 0 && s[0] != '#') {
				BattleVoiceCsvData param           = new BattleVoiceCsvData();
				param.id         = s;
				param.event_id   = csv.popInt(-1);
				param.format     = csv.popString(string.Empty);
                
				m_datacontainer.Add( s, param );
			}
            csv.nextLine();
        }
        return true;
    }
	#endregion

    /// <summary>
    /// Builds a numeric voice id from the row's format, using the arthur type or a costume voice id
    /// as {0}. Returns 0 for an empty tag or a tag with no row.
    /// </summary>
    public int getBattleVoiceID(string tag, ARTHUR_TYPE type, int costume_id)
    {
        if (string.IsNullOrEmpty(tag))
            return 0;

        int attr = (int)type;

        // 着せ替えしていたら ID をもらう
        if (costume_id != 0 && TSingleton<CostumeContainer>.instance != null)
        {
            CostumeCsvData costume_data = TSingleton<CostumeContainer>.instance.getData(costume_id);
            if (costume_data != null)
                attr = costume_data.voice_id;
        }

        if (m_datacontainer.ContainsKey(tag))
        {
            // Example: a format of "1{0}0" with attr 2 gives "120", which parses to 120.
            return Global.parseInt(string.Format(m_datacontainer[tag].format, attr));
        }

        return 0;
    }
}
