/*
 * Holds avatar series data loaded from two CSV files: series-complete reward rows keyed by id in
 * the base container, and series names in a sorted list. prevLoadCsvData queues both files, and
 * loadCsvData sends each file's text to its own parser by comparing the path. Lookups return null
 * instead of throwing when nothing matches. clear empties the sorted list as well as the base
 * data, so a reload starts from nothing.
 */
using System.Collections.Generic;

/// <summary>
/// アバターのシリーズデータコンテナクラス
/// </summary>
public class AvatarSeriesContainer : DataContainerBase< AvatarSeriesContainer, int, AvatarSeriesCompleteCsvData >
{
	/// <summary>
	/// Series id to name entries, filled only from SERIES_CSV_FILE_PATH and kept apart from the
	/// complete-reward rows in m_datacontainer.
	/// </summary>
	protected SortedList< int, AvatarSeriesCsvData > m_series_data_list = new SortedList< int, AvatarSeriesCsvData >();

    private static readonly string CSV_FILE_PATH = "Container/avatar/series_complete_reward.csv";
	private static readonly string SERIES_CSV_FILE_PATH = "Container/avatar/series.csv";


	/// <summary>
	/// クリア
	/// </summary>
	public override void clear()
	{
		m_series_data_list.Clear();
		base.clear();
	}

	/// <summary>
	/// パーツIDから取得
	/// </summary>
	public AvatarSeriesCompleteCsvData getSeriesCompleteByPartId( int part_id )
	{
		// Linear scan over every series and every part slot. It returns the first series in
		// container order that lists part_id, so a part listed in two series resolves to only one
		// of them.
		foreach( KeyValuePair< int, AvatarSeriesCompleteCsvData > pair in m_datacontainer ) {
			foreach( int id in pair.Value.parts_ids ) {
				if( id == part_id ) {
					return pair.Value;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// シリーズコンプリートデータ取得
	/// </summary>
	public AvatarSeriesCompleteCsvData getData( int id )
	{
		if( m_datacontainer.ContainsKey( id ) ) {
			return m_datacontainer[ id ];
		}

		return null;
	}

	/// <summary>
	/// シリーズ情報取得
	/// </summary>
	public AvatarSeriesCsvData getSeriesCsvData( int id )
	{
		if( m_series_data_list.ContainsKey( id ) ) {
			return m_series_data_list[ id ];
		}

		return null;
	}


	#region データ

	/// <summary>
	/// データcsv読み込み開始
	/// </summary>
	protected override void prevLoadCsvData()
    {
        // Both files go through the same loadCsvData override, which tells them apart by path.
        prevLoadCsvData( CSV_FILE_PATH, null );
		prevLoadCsvData( SERIES_CSV_FILE_PATH, null );
	}

	/// <summary>
	/// データcsv読み込み
	/// </summary>
	protected override bool loadCsvData( string csv_data, string file_path )
    {
		if( file_path == CSV_FILE_PATH ) {
			return loadCompleteData( csv_data );
		}
		else if( file_path == SERIES_CSV_FILE_PATH ) {
			return loadSeriesData( csv_data );
		}

		// A path other than the two queued files is reported as a failed load.
		return false;
    }

	/// <summary>
	/// シリーズコンプリートデータの読み込み
	/// </summary>
	private bool loadCompleteData( string csv_data )
	{
		CSV csv = new CSV();
		if( !csv.setData( csv_data, ',' ) ) {
			Dbg.LogWarning( "not found avatar complete csv data!! file_path=" + CSV_FILE_PATH );
			return false;
		}
		// Row layout: id, name, AVATAR_PARTS_SERIES_PARTSID_MAX part ids, then up to
		// AVATAR_PARTS_SERIES_COMP_REWARD_MAX reward groups of type, num and id. An empty first
		// cell or a leading '#' skips the row.
		while( !csv.isLineEnd() ) {
			string s			= csv.popString( string.Empty );
			if( s.CompareTo( string.Empty ) == 0 || s[ 0 ] == '#') {
				csv.nextLine();
				continue;
			}

			AvatarSeriesCompleteCsvData param	= new AvatarSeriesCompleteCsvData();
			int id				= Global.parseInt( s );
			param.id			= id;
			param.name			= csv.popString( string.Empty );

			// 内包パーツ
			for( int i=0; i<Const.AVATAR_PARTS_SERIES_PARTSID_MAX; ++i ) {
				// An empty part cell becomes 0 through the popInt default.
				param.parts_ids[ i ]	= csv.popInt( 0 );
			}

			// 報酬
			for( int i=0; i<Const.AVATAR_PARTS_SERIES_COMP_REWARD_MAX; ++i ) {
				s					= csv.popString( string.Empty );
				// An empty reward-type cell leaves that reward slot unset and does not pop its num
				// and id cells. The next reward's type is therefore read from the very next
				// column.
				if( 0 < s.Length ) {
					param.rewards[ i ] = new AvatarSeriesCompleteCsvData.CompleteReward();
					// A type string that does not parse falls back to REWARD_CSV_TYPE.ITEM.
					param.rewards[ i ].reward_type	= Global.parseEnum( s, REWARD_CSV_TYPE.ITEM );
					param.rewards[ i ].num			= csv.popInt( 0 );
					param.rewards[ i ].id			= csv.popInt( 0 );
				}
			}

			m_datacontainer.Add( id, param );

			csv.nextLine();
		}

		return true;
	}

	/// <summary>
	/// シリーズデータの読み込み
	/// </summary>
	private bool loadSeriesData( string csv_data )
	{
		CSV csv = new CSV();
		if( !csv.setData( csv_data, ',' ) ) {
			Dbg.LogWarning( "not found series csv data!! file_path=" + SERIES_CSV_FILE_PATH );
			return false;
		}
		while( !csv.isLineEnd() ) {
			string s			= csv.popString( string.Empty );
			if( s.CompareTo( string.Empty ) == 0 || s[ 0 ] == '#') {
				csv.nextLine();
				continue;
			}

			int id				= Global.parseInt( s );
			// Repeated series ids keep the first row's name; later duplicates are skipped without
			// error.
			if( !m_series_data_list.ContainsKey( id ) ) {
				AvatarSeriesCsvData param	= new AvatarSeriesCsvData();
				param.id					= id;
				param.name					= csv.popString( string.Empty );

				m_series_data_list.Add( id, param );
			}

			csv.nextLine();
		}

		return true;
	}
	#endregion
}
