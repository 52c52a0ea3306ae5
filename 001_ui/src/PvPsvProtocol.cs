// 対戦ルーム情報
public class PvPRoomInfo
{
	public long roomid;
	public BATTLE5_MEMBER_TYPE owner_member_type;
	public TEAMBATTLE_ROOM_TYPE room_type;
	/// <summary>
	/// Hundredths; GetBattleGameSpeed multiplies it by 0.01.
	/// </summary>
	public int game_speed;
	/// <summary>
	/// Replaced by RecvRoomComeback after each rejoin.
	/// </summary>
	public string comeback_token;
}

// 部屋作成応答
public class PvPRoomCreateRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public PvPRoomInfo room_info = new PvPRoomInfo();

	/// <summary>
	/// Fields are read by position 0 to 5; missing ones keep their defaults, extra ones are
	/// ignored, and bad numbers throw.
	/// </summary>
	override public void CsvParse(string csv)
	{
		base.CsvParse( csv );

		for(int i = 0; i < m_str_list.Count; i++){
			switch(i){
			case 0:	res_code					= int.Parse(m_str_list[i]);					break;
			case 1:	res_str						= m_str_list[i];							break;
			case 2:	room_info.roomid			= long.Parse(m_str_list[i]);				break;
			case 3:	room_info.owner_member_type	= (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]);break;
			case 4:	room_info.game_speed		= int.Parse(m_str_list[i]);					break;
			case 5:	room_info.comeback_token	= m_str_list[i];							break;
			}
		}

		m_str_list.Clear();
	}
}

// 入室応答
public class PvPRoomEnterRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public PvPRoomInfo room_info = new PvPRoomInfo();

	/// <summary>
	/// Same field layout as the create reply.
	/// </summary>
	override public void CsvParse(string csv)
	{
		base.CsvParse( csv );

		for(int i = 0; i < m_str_list.Count; i++){
			switch(i){
			case 0:	res_code					= int.Parse(m_str_list[i]);					break;
			case 1:	res_str						= m_str_list[i];							break;
			case 2:	room_info.roomid			= long.Parse(m_str_list[i]);				break;
			case 3:	room_info.owner_member_type	= (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]);break;
			case 4:	room_info.game_speed		= int.Parse(m_str_list[i]);					break;
			case 5:	room_info.comeback_token	= m_str_list[i];							break;
			}
		}

		m_str_list.Clear();
	}
}
