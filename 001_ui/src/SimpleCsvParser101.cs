/*
 * Holds small reply records that each parse one CSV message. Most call the base CsvParse to fill
 * m_str_list, copy entries by position through a switch, and then clear the list. Entries past the
 * known positions are ignored, and a missing entry leaves that field at its earlier value.
 * PvPRoomComeback instead splits the raw text itself at the first comma.
 */
using System;

public class LimitTime : SimpleCsvParser {
	public int time;

	public LimitTime () {

	}

	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			// Only index 0 is read. int.Parse throws on non-numeric text, and an empty list leaves
			// time unchanged.
			case 0:	time = int.Parse(m_str_list[i]);	break;
			}
		}
		m_str_list.Clear();
	}
}

public class RetireResult : SimpleCsvParser {
	public int res_code;

	public RetireResult () {

	}

	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			case 0:	res_code = int.Parse(m_str_list[i]);	break;
			}
		}
		m_str_list.Clear();
	}
}

public class MatchingProgress : SimpleCsvParser {
	public int progress;
	public string message;

	public MatchingProgress () {

	}

	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			case 0:	progress = int.Parse(m_str_list[i]);	break;
			case 1:	message  = m_str_list[i];				break;
			}
		}
		m_str_list.Clear();
	}
}

public class PvPsvChange : SimpleCsvParser {
	public string host;
	/// <summary>
	/// ushort.Parse throws on text outside 0 to 65535 or on non-numeric text.
	/// </summary>
	public ushort port;
	public string nginx_host;
	public ushort nginx_port;
	public long roomid;
	public int fieldid;
	public string auth_token;
	public string signature;

	public PvPsvChange () {

	}

	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			case 0:	host		= m_str_list[i];				break;
			case 1:	port		= ushort.Parse(m_str_list[i]);	break;
			case 2:	nginx_host	= m_str_list[i];				break;
			case 3:	nginx_port	= ushort.Parse(m_str_list[i]);	break;
			case 4:	roomid		= long.Parse(m_str_list[i]);	break;
			case 5:	fieldid		= int.Parse(m_str_list[i]);		break;
			case 6:	auth_token	= m_str_list[i];				break;
			case 7:	signature	= m_str_list[i];				break;
			}
		}
		m_str_list.Clear();
	}
}

public class PvPRoomCountdownFailed : SimpleCsvParser {
	public int res_code;
	public string res_str;

	public PvPRoomCountdownFailed () {

	}

	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			case 0:	res_code		= int.Parse(m_str_list[i]);	break;
			case 1:	res_str			= m_str_list[i];			break;
			}
		}
		m_str_list.Clear();
	}
}

public class PvPRoomComeback : SimpleCsvParser {
	/// <summary>
	/// The -1 and empty defaults hold until CsvParse runs. CsvParse then sets battle_idx and
	/// progress to 0 and never reads them from the text.
	/// </summary>
	public int battle_idx = -1;
	public int progress = -1;
	public string comeback_token = string.Empty;
	public string result_cmd = string.Empty;

	public PvPRoomComeback () {

	}

	public override void CsvParse(string _csvdata){
		char[] delimiterChars = { ',' };
		int start=0;
		int end=0;
		battle_idx=0;
		progress=0;
		// The split happens at the first comma only. For "abc,x,y", comeback_token is "abc" and
		// result_cmd is "x,y". The base split is skipped, so m_str_list is cleared without being
		// filled.
		end = _csvdata.IndexOfAny(delimiterChars, start);//次の文字位置を返します。
		comeback_token = _csvdata.Substring(start, end-start);//先頭から文字数で抜きます。.
		end++;//カンマの分だけ移動.
		start = end;//前回の位置から再開.
		end = _csvdata.Length;
		result_cmd = _csvdata.Substring(start, end-start);//先頭から文字数で抜きます。.
		m_str_list.Clear();
	}
}

public class PvPRoomComebackFailed : SimpleCsvParser {
	public int res_code = -1;
	public string res_str = string.Empty;
	public PvPRoomComebackFailed () { }
	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			// When the message has no fields, the loop does not run and res_code stays -1.
			case 0:	res_code		= Global.parseInt(m_str_list[i],0);	break;
			case 1:	res_str			= m_str_list[i];		break;
			}
		}
		m_str_list.Clear();
	}
}

public class PvPComebackResult : SimpleCsvParser {
	public int res_code = -1;
	public string res_str = string.Empty;
	public PvPComebackResult () { }
	public override void CsvParse (string _csvdata) {
		base.CsvParse(_csvdata);
		for (int i = 0; i < m_str_list.Count; i++) {
			switch(i){
			case 0:	res_code		= Global.parseInt(m_str_list[i],0);	break;
			case 1:	res_str			= m_str_list[i];		break;
			}
		}
		m_str_list.Clear();
	}
}
