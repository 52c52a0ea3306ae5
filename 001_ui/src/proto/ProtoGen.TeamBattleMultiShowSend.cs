/*
 * Builds a JSON request for the team battle multi-show method and passes it to SendCall, returning
 * SendCall's result, with TeamBattleMultiShowReceive as the callback.
 */
using System.Collections.Generic;

namespace proto {
public partial class ProtoGen
{
	protected virtual int onTeamBattleMultiShow(TeamBattleMultiShowReceiveData data) { return 0; }

	/*
	 * 送信
	 *
	 */
	public int TeamBattleMultiShowSend(TeamBattleMultiShowSendData data) {
		Dictionary<string, object> rparam = new Dictionary<string, object>();
		// Null data is still sent, as an empty JSON object.
		if( data == null ){
			string json_str = MiniJSON.Json.Serialize( rparam );
			return SendCall( json_str, PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW, TeamBattleMultiShowReceive );
		}
		rparam.Add("active_arthur_type", data.active_arthur_type);
		string json_str0 = MiniJSON.Json.Serialize( rparam );
		return SendCall( json_str0, PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW, TeamBattleMultiShowReceive );
	}
}
}
