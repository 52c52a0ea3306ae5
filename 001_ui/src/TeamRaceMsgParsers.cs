/*
 * Turns comma- or newline-separated server messages for team battles and the team race into typed
 * fields. SimpleCsvParser splits a message into a token list. Each subclass overrides CsvParse to
 * run that split, copy tokens into public fields by position, then clear the list. Several classes
 * do the copying in a virtual setData, so race variants such as TmRaceRoomMemberInfo,
 * TmRaceMemberChat and TeamRaceRoomCountdownFinish reuse the parent's fields while reading a
 * different column order. RoomComeback alone splits the text itself so that its last field can
 * hold commas. Fields the message does not reach keep whatever an earlier parse on the same
 * instance left in them.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Shared tokenizer: CsvParse fills m_str_list, and each subclass reads that list by index before
/// clearing it. The list only holds meaningful data between the base split and the subclass copy.
/// </summary>
public class SimpleCsvParser
{
	//=============================================
	// 属性
	//=============================================
	protected List<string> m_str_list = new List<string>();


	//=============================================
	// パブリック メソッド
	//=============================================
	public virtual void CsvParse(string msg)
	{
		// Commas and newlines are treated alike, so a newline both ends a field and ends a record.
		// There is no quoting, so a field can never contain either character.
		char[] parse = { ',', '\n' };
		int start = 0;
		int	end = 0;
		
		// Start from an empty list so that tokens from a previous message on the same instance
		// never leak into this one.
		m_str_list.Clear();

		while(true)
		{
			// Each pass finds the next delimiter at or after start. Only text followed by a
			// delimiter becomes a token: "5,abc\n" yields ["5", "abc"], while "5,abc" yields only
			// ["5"]. The last field therefore needs a trailing delimiter to be read.
			end = msg.IndexOfAny(parse, start);
			if(end == -1)
				break;
			
			// Adjacent delimiters give an empty token, so "1,,3\n" keeps three positions and later
			// fields stay at their indices.
			m_str_list.Add(msg.Substring(start, end-start));
			// Step past the delimiter; otherwise the next search would find the same one and never
			// advance.
			end++;
			start = end;
		}
	}
}

//入室成功通知
public class SvEnterResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	
	public string host;
	public short port;
	public long roomid;
	public string auth_token;

	/// <summary>
	/// Copies tokens by position: 0 result code, 1 result text, 2 host, 3 port, 4 room id, 5 auth
	/// token. Positions the message does not reach are not assigned, so those fields keep values
	/// from any earlier parse.
	/// </summary>
	public override void CsvParse(string str)
	{
		base.CsvParse(str);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			case 2:
				host = m_str_list[i];
				break;
			case 3:
				// The port goes through the short helper, so the field holds a 16-bit signed
				// value.
				port = Global.parseShort(m_str_list[i], 0);
				break;
			case 4:
				roomid = Global.parseLong(m_str_list[i], 0);
				break;
			case 5:
				auth_token = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		// Release the tokens once copied; the next base parse clears the list again in any case.
		m_str_list.Clear();
	}
}

/// <summary>
/// Plain holder for room data, filled in place by RoomCreateRequestResult and
/// RoomEnterRequestResult.
/// </summary>
public class RoomInfo
{
	public long roomid;
	public int bossid;
	public BATTLE5_MEMBER_TYPE owner_member_type;
	public TEAMBATTLE_ROOM_TYPE room_type;
	public int game_speed;
	public string comeback_token;
	public int game_start_member_num;
}

//部屋新規作成通知
public class RoomCreateRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;

	/// <summary>
	/// Created once per result object and refilled in place, so a caller holding this reference
	/// sees the values of the next parse.
	/// </summary>
	public RoomInfo room_info = new RoomInfo();

	public override void CsvParse(string str)
	{
		base.CsvParse(str);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			case 2:
				room_info.roomid = Global.parseLong(m_str_list[i], 0);
				break;
			case 3:
				room_info.bossid = Global.parseInt(m_str_list[i], 0);
				break;
			case 4:
				room_info.owner_member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 5:
				room_info.game_speed = Global.parseInt(m_str_list[i], 0);
				break;
			case 6:
				room_info.comeback_token = m_str_list[i];
				break;
			// Only the create result reads a position 7; the enter result's layout stops at 6.
			case 7:
				room_info.game_start_member_num = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//部屋入室通知
public class RoomEnterRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	
	public RoomInfo room_info = new RoomInfo();

	/// <summary>
	/// Same layout as the create result for positions 0 to 6. Position 7 is never read, so
	/// room_info.game_start_member_num keeps whatever it held before.
	/// </summary>
	public override void CsvParse(string str)
	{
		base.CsvParse(str);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			case 2:
				room_info.roomid = Global.parseLong(m_str_list[i], 0);
				break;
			case 3:
				room_info.bossid = Global.parseInt(m_str_list[i], 0);
				break;
			case 4:
				room_info.owner_member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 5:
				room_info.game_speed = Global.parseInt(m_str_list[i], 0);
				break;
			case 6:
				room_info.comeback_token = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

/// <summary>
/// Parses one member record. CsvParse handles the layout-independent steps (roomid reset,
/// is_player, is_temp_data) around a virtual setData that reads the columns, so a subclass can
/// change the column order without repeating those steps.
/// </summary>
public class RoomMemberInfo : SimpleCsvParser
{
	//=============================================
	// 属性
	//=============================================
	public long roomid;

	public BATTLE5_MEMBER_TYPE member_type;
	public int userid;
	public int lv;
	public int arthur_type;
	public int job_type;
	public int hp_max;
	public int atkp;
	public int intp;
	public int mndp;
	public int is_cpu;
	public string name;
	public int leader_cardid;
	public int leader_fame;
	public int leader_lv;
	public DECK_RANK deck_rank;

	/// <summary>
	/// Filled from positions 18 to 24 in the base layout, one slot per position.
	/// </summary>
	public int[] parts_ids = new int[7];

	public int is_room_loading;
	public bool is_first_matching;
	public int costume_id = 0;
	public bool is_rookie = false;
	/// <summary>
	/// Filled from positions 26 to 29; the race layout never writes these.
	/// </summary>
	public int[] deck_honorids = new int[4];
	public bool is_buddy = false;

	//=============================================
	// ローカル制御用
	//=============================================
	public bool is_player = false;
	public bool is_temp_data = false;//一時的にロビー上など、データがパーティではない場合


	//=============================================
	// パブリック メソッド
	//=============================================
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);

		// The base column order carries no room id, so it is zeroed before setData runs;
		// TmRaceRoomMemberInfo's setData then overwrites it from position 0.
		this.roomid = 0;
		
		setData ();

		proto.UserInfo userinfo = TSingleton<GameMgr>.Instance.user_info;
		// A record counts as the local player only when user info exists, its userid equals the
		// parsed userid and is_cpu is 0. For example, a record with the player's own userid but
		// is_cpu 1 gives false.
		if (userinfo != null && userinfo.userid == userid && is_cpu == 0)
		{
			is_player = true;
		}
		else
		{
			is_player = false;
		}

		// Every fresh parse marks the data as coming from a server message, undoing any earlier
		// marking by other code.
		this.is_temp_data = false;

		m_str_list.Clear();
	}

	protected virtual void setData()
	{
		// Column order: 0 member type, 1 userid, 2 to 9 the numeric columns up to is_cpu, 10 name,
		// 11 to 14 leader and deck rank, 15 loading, 16 first matching, 17 costume, 18 to 24
		// parts, 25 rookie, 26 to 29 honor ids, 30 buddy.
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				userid = Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				lv = Global.parseInt(m_str_list[i], 0);
				break;
			case 3:
				arthur_type = Global.parseInt(m_str_list[i], 0);
				break;
			case 4:
				job_type = Global.parseInt(m_str_list[i], 0);
				break;
			case 5:
				hp_max = Global.parseInt(m_str_list[i], 0);
				break;
			case 6:
				atkp = Global.parseInt(m_str_list[i], 0);
				break;
			case 7:
				intp = Global.parseInt(m_str_list[i], 0);
				break;
			case 8:
				mndp = Global.parseInt(m_str_list[i], 0);
				break;
			case 9:
				is_cpu = Global.parseInt(m_str_list[i], 0);
				break;
			case 10:
				name = m_str_list[i];
				break;
			case 11:
				leader_cardid = Global.parseInt(m_str_list[i], 0);
				break;
			case 12:
				leader_fame = Global.parseInt(m_str_list[i], 0);
				break;
			case 13:
				leader_lv = Global.parseInt(m_str_list[i], 0);
				break;
			case 14:
				deck_rank = (DECK_RANK)Global.parseInt(m_str_list[i], 0);
				break;
			case 15:
				is_room_loading = Global.parseInt(m_str_list[i], 0);
				break;
			case 16:
				// Any nonzero value counts as true, so 2 or -1 give true, the same as 1.
				is_first_matching = Global.parseInt(m_str_list[i], 0) == 0 ? false: true;
				break;
			case 17:
				costume_id = Global.parseInt(m_str_list[i], 0);
				break;
			case 18:
				parts_ids[0] = Global.parseInt(m_str_list[i], 0);
				break;
			case 19:
				parts_ids[1] = Global.parseInt(m_str_list[i], 0);
				break;
			case 20:
				parts_ids[2] = Global.parseInt(m_str_list[i], 0);
				break;
			case 21:
				parts_ids[3] = Global.parseInt(m_str_list[i], 0);
				break;
			case 22:
				parts_ids[4] = Global.parseInt(m_str_list[i], 0);
				break;
			case 23:
				parts_ids[5] = Global.parseInt(m_str_list[i], 0);
				break;
			case 24:
				parts_ids[6] = Global.parseInt(m_str_list[i], 0);
				break;
			case 25:
				is_rookie = Global.parseInt(m_str_list[i], 0) == 0 ? false: true;
				break;
			case 26:
				deck_honorids[0] = Global.parseInt(m_str_list[i], 0);
				break;
			case 27:
				deck_honorids[1] = Global.parseInt(m_str_list[i], 0);
				break;
			case 28:
				deck_honorids[2] = Global.parseInt(m_str_list[i], 0);
				break;
			case 29:
				deck_honorids[3] = Global.parseInt(m_str_list[i], 0);
				break;
			case 30:
				is_buddy = Global.parseInt(m_str_list[i], 0) == 0 ? false: true;
				break;
			default:
				break;
			}
		}
	}
}

//大レース
public class TmRaceRoomMemberInfo : RoomMemberInfo
{
	//=============================================
	// パブリック メソッド
	//=============================================
	protected override void setData()
	{
		// Race layout: the base columns shifted up by one, with the room id at position 0 and the
		// parts ids at 19 to 25. is_rookie, deck_honorids and is_buddy are never written here, so
		// they keep their previous values.
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				roomid = Global.parseLong(m_str_list[i], 0);
				break;
			case 1:
				member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				userid = Global.parseInt(m_str_list[i], 0);
				break;
			case 3:
				lv = Global.parseInt(m_str_list[i], 0);
				break;
			case 4:
				arthur_type = Global.parseInt(m_str_list[i], 0);
				break;
			case 5:
				job_type = Global.parseInt(m_str_list[i], 0);
				break;
			case 6:
				hp_max = Global.parseInt(m_str_list[i], 0);
				break;
			case 7:
				atkp = Global.parseInt(m_str_list[i], 0);
				break;
			case 8:
				intp = Global.parseInt(m_str_list[i], 0);
				break;
			case 9:
				mndp = Global.parseInt(m_str_list[i], 0);
				break;
			case 10:
				is_cpu = Global.parseInt(m_str_list[i], 0);
				break;
			case 11:
				name = m_str_list[i];
				break;
			case 12:
				leader_cardid = Global.parseInt(m_str_list[i], 0);
				break;
			case 13:
				leader_fame = Global.parseInt(m_str_list[i], 0);
				break;
			case 14:
				leader_lv = Global.parseInt(m_str_list[i], 0);
				break;
			case 15:
				deck_rank = (DECK_RANK)Global.parseInt(m_str_list[i], 0);
				break;
			case 16:
				is_room_loading = Global.parseInt(m_str_list[i], 0);
				break;
			case 17:
				is_first_matching = Global.parseInt(m_str_list[i], 0) == 0 ? false: true;
				break;
			case 18:
				costume_id = Global.parseInt(m_str_list[i], 0);
				break;
			case 19:
				parts_ids[0] = Global.parseInt(m_str_list[i], 0);
				break;
			case 20:
				parts_ids[1] = Global.parseInt(m_str_list[i], 0);
				break;
			case 21:
				parts_ids[2] = Global.parseInt(m_str_list[i], 0);
				break;
			case 22:
				parts_ids[3] = Global.parseInt(m_str_list[i], 0);
				break;
			case 23:
				parts_ids[4] = Global.parseInt(m_str_list[i], 0);
				break;
			case 24:
				parts_ids[5] = Global.parseInt(m_str_list[i], 0);
				break;
			case 25:
				parts_ids[6] = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
	}
}

//メンバー予約通知
public class RoomMemberReserveInfo : SimpleCsvParser
{
	public BATTLE5_MEMBER_TYPE member_type;
	public bool isReserve = false;

	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		setData ();
		
		m_str_list.Clear();
	}
	
	protected virtual void setData()
	{
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				// Unlike most flags in this file, only exactly 1 means reserved; 0 or 2 both give
				// false.
				isReserve = (Global.parseInt(m_str_list[i], 0) == 1 ? true: false);
				break;
			default:
				break;
			}
		}
	}
}

//メンバーチャット通知
public class MemberChat : SimpleCsvParser
{
	//=============================================
	// 属性
	//=============================================
	public long roomid;

	public BATTLE5_MEMBER_TYPE member_type;
	public int msg_id;

	
	//=============================================
	// パブリック メソッド
	//=============================================
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);

		// Reset because the base column order has no room id; the race subclass sets it from
		// position 0.
		this.roomid = 0;

		setData ();

		m_str_list.Clear();
	}

	protected virtual void setData()
	{
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				msg_id = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		// Clearing here empties the token list as soon as the base reading ends. The race override
		// does not clear, and leaves that to CsvParse.
		m_str_list.Clear();
	}
}

//大レース
public class TmRaceMemberChat : MemberChat
{
	//=============================================
	// パブリック メソッド
	//=============================================
	protected override void setData()
	{
		// Race layout: room id at position 0, then member type and msg_id each one position later
		// than in the base.
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				roomid = Global.parseLong(m_str_list[i], 0);
				break;
			case 1:
				member_type = (BATTLE5_MEMBER_TYPE)Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				msg_id = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
	}
}

//コンティニュー許可
public class ContinueResult : SimpleCsvParser
{
	public bool is_continue;
	public int coin;
	public int coin_free;
	public int free_continue_remain;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				// Any nonzero value allows the continue.
				is_continue = (Global.parseInt(m_str_list[i], 0) == 0 ? false: true);
				break;
			case 1:
				coin = Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				coin_free = Global.parseInt(m_str_list[i], 0);
				break;
			case 3:
				free_continue_remain = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//コンティニューエラー
public class ContinueFailed : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//部屋カウントダウン開始通知
public class RoomCountdownStart : SimpleCsvParser
{
	public int count;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				count = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//カウントダウン開始 提案
public class RoomCountDownStartRequest : SimpleCsvParser
{
	public int flag;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				flag = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//部屋カウントダウン完了通知
public class RoomCountdownFinish : SimpleCsvParser
{
	public int battle_num;
	public int gimmickid;
	public int tmrc_clear_pt;
	/// <summary>
	/// One slot per battle, sized by TEAMBATTLE_BATTLE_MAX. Both countdown parsers write into these
	/// arrays, and each fills only the arrays its own layout covers.
	/// </summary>
	public int[] enemy_partyid = new int[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public int[] enemy_type = new int[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public int[] start_talkid = new int[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public string[] start_talkscript = new string[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public int[] end_talkid = new int[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public string[] end_talkscript = new string[(int)Const.TEAMBATTLE_BATTLE_MAX];
	public int[] enemy_pt = new int[(int)Const.TEAMBATTLE_BATTLE_MAX];
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		setData();
		
		m_str_list.Clear();
	}
	
	protected virtual void setData()
	{
		// Each battle takes six consecutive tokens after the header: party id, enemy type, start
		// talk id, start talk script, end talk id, end talk script.
		int parse_num = 6;
		
		// The header token is removed so that record tokens start at index 0 and i / parse_num
		// gives the battle index directly.
		if(m_str_list.Count > 0)
		{
			battle_num = Global.parseInt(m_str_list[0], 0);
			m_str_list.RemoveAt(0);
		}
		
		for(int i = 0; i < m_str_list.Count; ++i)
		{
			// For example, once the header is removed, token 7 gives index 7 / 6 = 1 and field 7 %
			// 6 = 1, so it goes to enemy_type[1].
			int index = i / parse_num;
			
			// Tokens past the last battle slot are ignored rather than indexing past the arrays.
			// An incomplete final record fills only the fields it reaches.
			if((int)Const.TEAMBATTLE_BATTLE_MAX <= index)
			{
				break;
			}
			
			switch(i % parse_num)
			{
			case 0:
				enemy_partyid[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				enemy_type[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				start_talkid[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 3:
				start_talkscript[index] = m_str_list[i];
				break;
			case 4:
				end_talkid[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 5:
				end_talkscript[index] = m_str_list[i];
				break;
			}
		}
	}
}

//大レース
public class TeamRaceRoomCountdownFinish : RoomCountdownFinish
{
	protected override void setData()
	{
		// Race records are three tokens each: party id, enemy type and enemy points. The talk
		// arrays are left as they were.
		int parse_num = 3;
		
		// Three header tokens are read and removed in turn, each read at index 0 after the
		// previous removal. Once the list is non-empty all three reads happen, so a non-empty
		// message needs at least three tokens.
		if(m_str_list.Count > 0)
		{
			battle_num = Global.parseInt(m_str_list[0], 0);
			m_str_list.RemoveAt(0);
			gimmickid = Global.parseInt(m_str_list[0], 0);
			m_str_list.RemoveAt(0);
			tmrc_clear_pt = Global.parseInt(m_str_list[0], 0);
			m_str_list.RemoveAt(0);
		}
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			// For example, with three header tokens and six record tokens, tokens 0 to 2 fill
			// battle 0 and tokens 3 to 5 fill battle 1. Token 3 gives 3 / 3 = 1 and 3 % 3 = 0, so
			// it goes to enemy_partyid[1].
			int index = i / parse_num;
			
			if((int)Const.TEAMBATTLE_BATTLE_MAX <= index)
			{
				break;
			}
			
			switch(i % parse_num)
			{
			case 0:
				enemy_partyid[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				enemy_type[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				enemy_pt[index] = Global.parseInt(m_str_list[i], 0);
				break;
			}
		}
	}
}

//カウントダウン失敗
public class RoomCountdownFailed : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//部屋カムバック通知
public class RoomComeback : SimpleCsvParser
{
	/// <summary>
	/// These defaults are only visible before the first parse; every parse overwrites all four
	/// fields.
	/// </summary>
	public int battle_idx = -1;
	public int progress = -1;
	public string comeback_token = string.Empty;
	public string result_cmd = string.Empty;

	public override void CsvParse(string msg)
	{
		// Splits by hand on commas only, instead of calling the base, so that the final field
		// keeps its commas and newlines.
		char[] parse = { ',' };
		int start = 0;
		int	end = 0;

		// 強制接続中
		end = msg.IndexOfAny(parse, start);
		// Each of the first three fields must be followed by a comma. For "2,5,tok,a,b" this gives
		// battle_idx 2, progress 5, comeback_token "tok" and result_cmd "a,b". If a comma is
		// missing, IndexOfAny returns -1 and Substring gets a negative length and throws.
		battle_idx = Global.parseInt(msg.Substring(start, end-start), 0);
		end++;
		start = end;

		end = msg.IndexOfAny(parse, start);
		progress = Global.parseInt(msg.Substring(start, end-start), 0);
		end++;
		start = end;
		
		end = msg.IndexOfAny(parse, start);
		comeback_token = msg.Substring(start, end-start);
		end++;
		start = end;

		// Everything after the third comma, up to the end of the message, becomes result_cmd
		// unchanged.
		end = msg.Length;
		result_cmd = msg.Substring(start, end-start);

		m_str_list.Clear();
	}
}

//部屋カムバックエラー
public class RoomComebackFailed : SimpleCsvParser
{
	/// <summary>
	/// If a message carries fewer than two tokens, the missing field keeps this default or a value
	/// from an earlier parse.
	/// </summary>
	public int res_code = -1;
	public string res_str = string.Empty;

	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//戻り通知
public class ComebackResult : SimpleCsvParser
{
	public int res_code = -1;
	public string res_str = string.Empty;

	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				res_code = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				res_str = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//次ゲームスタート
public class GameNextStart : SimpleCsvParser
{
	/// <summary>
	/// -1 remains until a message supplies the field.
	/// </summary>
	public int nextbattle_idx = -1;
	public int progress = -1;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);

		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				nextbattle_idx = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				progress = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

// 退室投票通知
public class TimeupResult : SimpleCsvParser
{
	public float select_time;
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);

		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				// Like the Global helpers, text that cannot be read falls back to 0. The number is
				// read in the invariant format, whatever the current culture is.
				float.TryParse(m_str_list[i], NumberStyles.Float, CultureInfo.InvariantCulture, out select_time);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//大レース：ギミック（プレビュー）
public class GimmickPreview : SimpleCsvParser
{
	/// <summary>
	/// Tokens come in pairs, gimmick type then number, with one pair per slot.
	/// </summary>
	private const int PARSE_NUM = 2;
	
	/// <summary>
	/// Both arrays are sized by TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX and are not reset
	/// between parses, so slots beyond the pairs in a message keep earlier values.
	/// </summary>
	public int[] gimmick_type_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	public int[] num_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		int index = 0;
		
		for(int i = 0; i < m_str_list.Count; ++i)
		{
			// For example, "3,10,4,20\n" maps tokens 0 and 1 to index 0 and tokens 2 and 3 to
			// index 1: type 3 with number 10, then type 4 with number 20.
			index = i / PARSE_NUM;
			
			// Pairs beyond the array size are dropped.
			if(Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX <= index)
			{
				break;
			}
			
			switch(i % PARSE_NUM)
			{
			case 0:
				gimmick_type_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				num_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//大レース：ギミック強制（メッセージ）
public class GimmickFix : SimpleCsvParser
{
	/// <summary>
	/// Triples of gimmick type, number and message text. The text cannot contain a comma or
	/// newline, because the base split would cut it there.
	/// </summary>
	private const int PARSE_NUM = 3;
	
	public int[] gimmick_type_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	public int[] num_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	public string[] msg_list = new string[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];

	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		int index = 0;
		
		for(int i = 0; i < m_str_list.Count; ++i)
		{
			// Token 4 gives index 4 / 3 = 1 and field 4 % 3 = 1, so it becomes num_list[1].
			index = i / PARSE_NUM;
			
			if(Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX <= index)
			{
				break;
			}
			
			switch(i % PARSE_NUM)
			{
			case 0:
				gimmick_type_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				num_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 2:
				msg_list[index] = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//大レース：ギミック（アクション時）
public class GimmickAction : SimpleCsvParser
{
	/// <summary>
	/// Same pair layout and slot limit as GimmickPreview.
	/// </summary>
	private const int PARSE_NUM = 2;
	
	public int[] gimmick_type_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	public int[] num_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		int index = 0;
		
		for(int i = 0; i < m_str_list.Count; ++i)
		{
			index = i / PARSE_NUM;
			
			if(Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX <= index)
			{
				break;
			}
			
			switch(i % PARSE_NUM)
			{
			case 0:
				gimmick_type_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				num_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//大レース：カムバック
public class GimmickComeback : SimpleCsvParser
{
	/// <summary>
	/// Same pair layout and slot limit as GimmickPreview.
	/// </summary>
	private const int PARSE_NUM = 2;
	
	public int[] gimmick_type_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	public int[] num_list = new int[Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX];
	
	
	public override void CsvParse(string msg)
	{
		base.CsvParse(msg);
		
		int index = 0;
		
		for(int i = 0; i < m_str_list.Count; ++i)
		{
			index = i / PARSE_NUM;
			
			if(Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX <= index)
			{
				break;
			}
			
			switch(i % PARSE_NUM)
			{
			case 0:
				gimmick_type_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				num_list[index] = Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

//結果ペイロード
public class RaceMessage : SimpleCsvParser
{
	public int type;
	/// <summary>
	/// Starts empty; a message that carries only a type leaves this unchanged.
	/// </summary>
	public string msg = string.Empty;

	public override void CsvParse(string str)
	{
		base.CsvParse(str);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				type = Global.parseInt(m_str_list[i], 0);
				break;
			case 1:
				// Only the text up to the next comma or newline arrives here, because the base
				// split has no quoting. Any further pieces of a longer text land at higher
				// positions and are ignored.
				msg = m_str_list[i];
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}

// レース終了パレット
public class GameEndResult : SimpleCsvParser
{
	public BATTLE_END end_type;

	public override void CsvParse(string str)
	{
		base.CsvParse(str);
		
		for(int i=0; i<m_str_list.Count; ++i)
		{
			switch(i)
			{
			case 0:
				// The integer is cast to BATTLE_END without a range check, so a number with no
				// named member is stored as it is.
				end_type = (BATTLE_END)Global.parseInt(m_str_list[i], 0);
				break;
			default:
				break;
			}
		}
		
		m_str_list.Clear();
	}
}
