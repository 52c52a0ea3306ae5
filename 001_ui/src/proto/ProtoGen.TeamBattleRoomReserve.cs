/*
 * Builds the JSON requests and parses the replies for the team battle multi-room calls: search,
 * search by arthur type, a stress search, reserve, reserve cancel and enter. Each Send method
 * copies fields from its send data into a dictionary, serializes it with MiniJSON and passes it to
 * SendCall along with a method constant and a Receive method to call back. The shown Receive
 * methods split the reply into head, body and popup lines and check the head and popup through
 * CommonReceive and PopupReceive. They then call a virtual on-handler, which subclasses override,
 * and return its value.
 */
using System.Collections;
using System.Collections.Generic;

namespace proto
{
	public partial class ProtoGen
	{
		
		/// <summary>
		/// Default handler for search replies returns 0 without doing anything; override it to act
		/// on the parsed search result.
		/// </summary>
		protected virtual int onTeamBattleMultiRoomSearch( TeamBattleMultiRoomSearchReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomSearchSend( TeamBattleMultiRoomSearchSendData data )
		{
			// The keys of headCnt become the keys of the JSON object. When data is null the
			// dictionary stays empty and serializes to "{}".
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			// A null argument still sends a request, with an empty JSON object in place of the
			// fields.
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH, TeamBattleMultiRoomSearchReceive );
			}
			
			// Dictionary.Add throws on a duplicate key, so each key name may be added only once.
			headCnt.Add( "deck_arthur_type", data.deck_arthur_type );
			headCnt.Add( "deck_arthur_type_idx", data.deck_arthur_type_idx );
			headCnt.Add( "pass", data.pass );
			headCnt.Add( "is_rookie", data.is_rookie );
			headCnt.Add( "bossid", data.bossid );
			headCnt.Add( "boss_groupid", data.boss_groupid );
			headCnt.Add( "searchid", data.searchid );
			headCnt.Add( "quest_get_time", data.quest_get_time );
			headCnt.Add( "is_auto", data.is_auto );
			
			json = MiniJSON.Json.Serialize( headCnt );
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH, TeamBattleMultiRoomSearchReceive );
		}

		public int TeamBattleMultiRoomSearchArthurTypeReceive(string json)
		{
			var ar = json.Split( '\n' );
			var head = ar[0];
			var bodyData = ( 1 < ar.Length ) ? ar[1] : string.Empty;
			var pupup = ( 2 < ar.Length ) ? ar[2] : string.Empty;
			
			TeamBattleMultiRoomSearchArthurTypeReceiveData data = new TeamBattleMultiRoomSearchArthurTypeReceiveData();
			// The || short-circuits, so a negative CommonReceive result skips PopupReceive. On
			// either failure the handler gets data that still holds its default field values.
			if( CommonReceive(head) < 0 || PopupReceive(pupup) < 0 ) {
				return onTeamBattleMultiRoomSearchArthurType( data );
			}
			// An empty body also reaches the handler with default values, so the data alone does
			// not tell a failed reply from an empty one.
			if( bodyData.Length == 0 ) {
				return onTeamBattleMultiRoomSearchArthurType( data );
			}

			var dic = MiniJSON.Json.Deserialize( bodyData ) as IDictionary;
			// Convert.ToSByte throws OverflowException for values outside -128..127.
			data.arthur_type = System.Convert.ToSByte( dic["arthur_type"] );
			data.matching_room_num = System.Convert.ToSByte( dic["matching_room_num"] );

			return onTeamBattleMultiRoomSearchArthurType( data );
		}
		/// <summary>
		/// Its return value becomes the return value of TeamBattleMultiRoomSearchArthurTypeReceive.
		/// </summary>
		protected virtual int onTeamBattleMultiRoomSearchArthurType( TeamBattleMultiRoomSearchArthurTypeReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomSearchArthurTypeSend( TeamBattleMultiRoomSearchArthurTypeSendData data )
		{
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			// A null argument sends "{}".
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE, TeamBattleMultiRoomSearchArthurTypeReceive );
			}
			
			// A non-null argument sends an empty string instead, and no field of data is read.
			json = string.Empty;
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE, TeamBattleMultiRoomSearchArthurTypeReceive );
		}

		public int TeamBattleMultiRoomSearchForStressReceive(string json)
		{
			var ar = json.Split( '\n' );
			var head = ar[0];
			var bodyData = ( 1 < ar.Length ) ? ar[1] : string.Empty;
			var pupup = ( 2 < ar.Length ) ? ar[2] : string.Empty;
			
			TeamBattleMultiRoomSearchForStressReceiveData data = new TeamBattleMultiRoomSearchForStressReceiveData();
			if( CommonReceive(head) < 0 || PopupReceive(pupup) < 0 ) {
				return onTeamBattleMultiRoomSearchForStress( data );
			}
			if( bodyData.Length == 0 ) {
				return onTeamBattleMultiRoomSearchForStress( data );
			}

			var dic = MiniJSON.Json.Deserialize( bodyData ) as IDictionary;
			// roomid is read as a 64-bit integer, and arthur_type as a signed byte like in the
			// arthur type reply.
			data.roomid = System.Convert.ToInt64( dic["roomid"] );
			data.arthur_type = System.Convert.ToSByte( dic["arthur_type"] );

			return onTeamBattleMultiRoomSearchForStress( data );
		}
		protected virtual int onTeamBattleMultiRoomSearchForStress( TeamBattleMultiRoomSearchForStressReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomSearchForStressSend( TeamBattleMultiRoomSearchForStressSendData data )
		{
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			// Like the arthur type call, null data sends "{}" while non-null data sends an empty
			// string.
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS, TeamBattleMultiRoomSearchForStressReceive );
			}
			
			json = string.Empty;
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS, TeamBattleMultiRoomSearchForStressReceive );
		}

		
		// @brief ルーム予約
		// @return 
		public int TeamBattleMultiRoomReserveReceive(string json)
		{
			var ar = json.Split( '\n' );
			var head = ar[0];
			var bodyData = ( 1 < ar.Length ) ? ar[1] : string.Empty;
			var pupup = ( 2 < ar.Length ) ? ar[2] : string.Empty;
			
			TeamBattleMultiRoomReserveReceiveData data = new TeamBattleMultiRoomReserveReceiveData();
			if( CommonReceive(head) < 0 || PopupReceive(pupup) < 0 ) {
				return onTeamBattleMultiRoomReserve( data );
			}
			if( bodyData.Length == 0 ) {
				return onTeamBattleMultiRoomReserve( data );
			}

			var dic = MiniJSON.Json.Deserialize( bodyData ) as IDictionary;
			// reserve_limit_time is the only field read from the reserve reply body.
			data.reserve_limit_time = System.Convert.ToInt32( dic["reserve_limit_time"] );

			return onTeamBattleMultiRoomReserve( data );
		}
		protected virtual int onTeamBattleMultiRoomReserve( TeamBattleMultiRoomReserveReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomReserveSend( TeamBattleMultiRoomReserveSendData data )
		{
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVE, TeamBattleMultiRoomReserveReceive );
			}
			
			// The reserve request carries only roomid and deck_arthur_type.
			headCnt.Add( "roomid", data.roomid );
			headCnt.Add( "deck_arthur_type", data.deck_arthur_type );
			
			json = MiniJSON.Json.Serialize( headCnt );
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVE, TeamBattleMultiRoomReserveReceive );
		}

		
		// @brief ルーム予約キャンセル
		// @return 
		public int TeamBattleMultiRoomReserveCancelReceive(string json)
		{
			var ar = json.Split( '\n' );
			var head = ar[0];
			var bodyData = ( 1 < ar.Length ) ? ar[1] : string.Empty;
			var pupup = ( 2 < ar.Length ) ? ar[2] : string.Empty;
			
			// data starts as null and stays null on every path, so
			// onTeamBattleMultiRoomReserveCancel always receives null and overrides must not
			// dereference it.
			TeamBattleMultiRoomReserveCancelReceiveData data = null;
			if( CommonReceive(head) < 0 || PopupReceive(pupup) < 0 ) {
				return onTeamBattleMultiRoomReserveCancel( data );
			}
			if( bodyData.Length == 0 ) {
				return onTeamBattleMultiRoomReserveCancel( data );
			}

			// The body is never parsed, so any content in it is ignored and only the head and
			// popup checks matter.
			return onTeamBattleMultiRoomReserveCancel( data );
		}
		/// <summary>
		/// Its return value becomes the result of TeamBattleMultiRoomReserveCancelReceive.
		/// </summary>
		protected virtual int onTeamBattleMultiRoomReserveCancel( TeamBattleMultiRoomReserveCancelReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomReserveCancelSend( TeamBattleMultiRoomReserveCancelSendData data )
		{
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVECANCEL, TeamBattleMultiRoomReserveCancelReceive );
			}
			
			// The cancel request sends the same two keys as the reserve request.
			headCnt.Add( "roomid", data.roomid );
			headCnt.Add( "deck_arthur_type", data.deck_arthur_type );
			
			json = MiniJSON.Json.Serialize( headCnt );
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMRESERVECANCEL, TeamBattleMultiRoomReserveCancelReceive );
		}

		
		// @brief ルーム参加
		// @return 
		public int TeamBattleMultiRoomEnterReceive(string json)
		{
			var ar = json.Split( '\n' );
			var head = ar[0];
			var bodyData = ( 1 < ar.Length ) ? ar[1] : string.Empty;
			var pupup = ( 2 < ar.Length ) ? ar[2] : string.Empty;
			
			TeamBattleMultiRoomEnterReceiveData data = new TeamBattleMultiRoomEnterReceiveData();
			if( CommonReceive(head) < 0 || PopupReceive(pupup) < 0 ) {
				return onTeamBattleMultiRoomEnter( data );
			}
			if( bodyData.Length == 0 ) {
				return onTeamBattleMultiRoomEnter( data );
			}

			var dic = MiniJSON.Json.Deserialize( bodyData ) as IDictionary;
			// The direct cast throws InvalidCastException if "battlesv" holds something other than
			// a dictionary.
			IDictionary arr_battlesv = (IDictionary)dic["battlesv"];
			data.battlesv.host = (string)arr_battlesv["host"];
			// Ports are converted to UInt16, so values outside 0..65535 throw OverflowException.
			data.battlesv.port = System.Convert.ToUInt16( arr_battlesv["port"] );
			data.battlesv.nginx_host = (string)arr_battlesv["nginx_host"];
			data.battlesv.nginx_port = System.Convert.ToUInt16( arr_battlesv["nginx_port"] );
			data.battlesv.auth_token = (string)arr_battlesv["auth_token"];
			data.battlesv.signature = (string)arr_battlesv["signature"];
			// The free-continue flag is stored as a signed byte, while the level and remaining
			// count are 32-bit integers.
			data.is_unlimited_free_continue = System.Convert.ToSByte( dic["is_unlimited_free_continue"] );
			data.unlimited_free_continue_lv = System.Convert.ToInt32( dic["unlimited_free_continue_lv"] );
			data.free_continue_remain = System.Convert.ToInt32( dic["free_continue_remain"] );

			return onTeamBattleMultiRoomEnter( data );
		}
		protected virtual int onTeamBattleMultiRoomEnter( TeamBattleMultiRoomEnterReceiveData data ){ return 0; }
		public int TeamBattleMultiRoomEnterSend( TeamBattleMultiRoomEnterSendData data )
		{
			Dictionary<string, object> headCnt = new Dictionary<string, object>();
			string json = null;
			if( data == null ) {
				json = MiniJSON.Json.Serialize( headCnt );
				return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER, TeamBattleMultiRoomEnterReceive );
			}
			
			// The enter request adds deck_arthur_type_idx to the roomid and deck_arthur_type that
			// the reserve request sends.
			headCnt.Add( "roomid", data.roomid );
			headCnt.Add( "deck_arthur_type", data.deck_arthur_type );
			headCnt.Add( "deck_arthur_type_idx", data.deck_arthur_type_idx );
			
			json = MiniJSON.Json.Serialize( headCnt );
			return SendCall( json, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER, TeamBattleMultiRoomEnterReceive );
		}

	}
}
