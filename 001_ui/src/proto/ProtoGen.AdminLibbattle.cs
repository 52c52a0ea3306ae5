// Auto Generated
using UnityEngine;
using System;
namespace proto
{
	public partial class ProtoGen
	{
		/// <summary>
		/// Pairs each server method with a Send that builds a JSON request and a Receive that turns
		/// the reply into a typed object. Each Send fills a string-keyed dictionary from its
		/// request object, serializes it with MiniJSON, and hands SendCall the JSON, a
		/// PROTO_METHOD_DEF id and the matching Receive method. Each Receive splits the raw reply
		/// on newlines into a common line, a JSON body line and a popup line, and runs
		/// CommonReceive and then PopupReceive. It then copies the body fields into a new receive
		/// object and returns the result of an overridable on-handler, whose base version ignores
		/// its data and returns 0.
		/// </summary>
		public int AdminCmdReceive(string string_value)
		{
			// Split always yields at least one element, so rawdatas[0] exists even for a reply
			// with no newline, and any lines after the third are ignored.
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			// Missing lines become empty strings. For "c\n{...}" the body is the JSON and
			// popup_data is empty, but it is still passed to PopupReceive.
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			// The object is created before the checks so the handler always gets one.
			// CommonReceive runs first and PopupReceive runs only if it returned 0 or more. A
			// negative result from either, or an empty body, skips parsing and hands over an
			// object with default field values.
			AdminCmdReceiveData recvobj = new AdminCmdReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onAdminCmd(recvobj);


			// The body line must be a JSON object, because its fields are read by key from the
			// resulting dictionary.
			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

recvobj.msg = (string)dsrlzObj["msg"];

			return this.onAdminCmd(recvobj);
		}

		/// <summary>
		/// Whatever this handler returns becomes AdminCmdReceive's return value; the base version
		/// returns 0.
		/// </summary>
		protected virtual int onAdminCmd(AdminCmdReceiveData recvdata){ return 0; }

		public int AdminCmdSend(AdminCmdSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			// With null data the empty dictionary is serialized, so the request body is "{}" and
			// no fields are sent.
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.ADMINCMD , AdminCmdReceive );
			}
// cmd is the only field this request carries.
dict.Add("cmd", data.cmd);
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.ADMINCMD , AdminCmdReceive );
		}
		public int TestReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			TestReceiveData recvobj = new TestReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onTest(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// The array stays null, not an empty array, when test_data is null or an empty list, so handlers
// must check for null.
var myarray = (System.Collections.IList)dsrlzObj["test_data"];
if(myarray != null && myarray.Count > 0)
{
	// The array is sized to the list count and filled by index, so the server's element order is
	// kept.
	recvobj.test_data = new TestInfo[myarray.Count];
	for(int i=0;i < myarray.Count ;i++){
		recvobj.test_data[i] = new TestInfo();
		System.Collections.IDictionary innerData = (System.Collections.IDictionary)myarray[i];

		// MiniJSON produces integers as long, and Convert.ToInt32 narrows them, throwing for
		// values outside int range.
		recvobj.test_data[i].test_int = Convert.ToInt32(innerData["test_int"]);
		recvobj.test_data[i].test_string = (string)innerData["test_string"];
	}
}
			return this.onTest(recvobj);
		}

		protected virtual int onTest(TestReceiveData recvdata){ return 0; }

		/// <summary>
		/// Unlike the other Send methods this parameter has no default, so callers must pass an
		/// argument; null still sends "{}".
		/// </summary>
		public int TestSend(TestSendData data )
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.TEST , TestReceive );
			}

// The test_data key is left out entirely when the array is null or empty, so the server then
// receives no test_data field.
if(data.test_data != null && data.test_data.Length > 0){
	var myarray = new System.Collections.Generic.List<object>(data.test_data.Length);

	// The list is stored in dict before it is filled, which works because dict holds the reference
	// and serialization happens only after the loop.
	dict.Add("test_data", myarray);
	for(int i = 0 ; i < data.test_data.Length ;i++){
		var innerDict = new System.Collections.Generic.Dictionary<string,object>();
		myarray.Add(innerDict);
		// Each element becomes an object such as {"test_int":3,"test_string":"a"}, in array order.
		innerDict.Add("test_int",data.test_data[i].test_int);
		innerDict.Add("test_string",data.test_data[i].test_string);
	}
}
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.TEST , TestReceive );
		}
		public int LibbattleParamReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			LibbattleParamReceiveData recvobj = new LibbattleParamReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onLibbattleParam(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// result_cmd is the only body field read for this reply.
recvobj.result_cmd = (string)dsrlzObj["result_cmd"];

			return this.onLibbattleParam(recvobj);
		}

		protected virtual int onLibbattleParam(LibbattleParamReceiveData recvdata){ return 0; }

		public int LibbattleParamSend(LibbattleParamSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLEPARAM , LibbattleParamReceive );
			}
// cmd and mode are both sent from the request object, even when they hold default values.
dict.Add("cmd", data.cmd);
dict.Add("mode", data.mode);
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLEPARAM , LibbattleParamReceive );
		}
		public int LibbattleTeamBattleReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			LibbattleTeamBattleReceiveData recvobj = new LibbattleTeamBattleReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onLibbattleTeamBattle(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// Convert.ToSByte accepts only -128 to 127 and throws outside that range. For example, a JSON 1
// arrives as long 1 and is stored as 1.
recvobj.disappear_cache = Convert.ToSByte(dsrlzObj["disappear_cache"]);
// Both fields are read only after the common, popup and empty-body checks pass, so on an early
// return they keep their defaults.
recvobj.result_cmd = (string)dsrlzObj["result_cmd"];

			return this.onLibbattleTeamBattle(recvobj);
		}

		protected virtual int onLibbattleTeamBattle(LibbattleTeamBattleReceiveData recvdata){ return 0; }

		public int LibbattleTeamBattleSend(LibbattleTeamBattleSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLETEAMBATTLE , LibbattleTeamBattleReceive );
			}
dict.Add("cmd", data.cmd);
// is_retry goes out as whatever value the request object holds, so a retry and a first attempt
// differ only in this field.
dict.Add("is_retry", data.is_retry);
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLETEAMBATTLE , LibbattleTeamBattleReceive );
		}
		public int LibbattlePvpReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			LibbattlePvpReceiveData recvobj = new LibbattlePvpReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onLibbattlePvp(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// Only result_cmd is read, the same shape as the LibbattleParam reply.
recvobj.result_cmd = (string)dsrlzObj["result_cmd"];

			return this.onLibbattlePvp(recvobj);
		}

		protected virtual int onLibbattlePvp(LibbattlePvpReceiveData recvdata){ return 0; }

		public int LibbattlePvpSend(LibbattlePvpSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLEPVP , LibbattlePvpReceive );
			}
dict.Add("cmd", data.cmd);
// This sends the same two keys as LibbattleTeamBattleSend, and only the method id and reply parser
// differ.
dict.Add("is_retry", data.is_retry);
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.LIBBATTLEPVP , LibbattlePvpReceive );
		}
		public int HowToGetCardShowReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			HowToGetCardShowReceiveData recvobj = new HowToGetCardShowReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onHowToGetCardShow(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// The reply nests two levels: each how_to_list entry has a cardid and its own get_cards list.
var myarray = (System.Collections.IList)dsrlzObj["how_to_list"];
if(myarray != null && myarray.Count > 0)
{
	recvobj.how_to_list = new HowToGetCardList[myarray.Count];
	for(int i=0;i < myarray.Count ;i++){
		recvobj.how_to_list[i] = new HowToGetCardList();
		System.Collections.IDictionary innerData = (System.Collections.IDictionary)myarray[i];

		recvobj.how_to_list[i].cardid = Convert.ToInt32(innerData["cardid"]);
		var innerarray = (System.Collections.IList)innerData["get_cards"];
		// get_cards is decided separately for each entry. With two entries, where the first has
		// three get_cards and the second an empty list, the first gets an array of three and the
		// second's get_cards stays null.
		if(innerarray != null && innerarray.Count > 0)
		{
			recvobj.how_to_list[i].get_cards = new HowToGetCard[innerarray.Count];
			for(int j=0;j < innerarray.Count ;j++){
				recvobj.how_to_list[i].get_cards[j] = new HowToGetCard();
				// Inner objects are read by key from the nested dictionary, so missing keys give
				// the same defaults as at the top level.
				System.Collections.IDictionary innerData2 = (System.Collections.IDictionary)innerarray[j];

				recvobj.how_to_list[i].get_cards[j].type = Convert.ToInt32(innerData2["type"]);
				recvobj.how_to_list[i].get_cards[j].subtype = Convert.ToInt32(innerData2["subtype"]);
				recvobj.how_to_list[i].get_cards[j].contentid = Convert.ToInt32(innerData2["contentid"]);
				recvobj.how_to_list[i].get_cards[j].text = (string)innerData2["text"];
			}
		}
	}
}
			return this.onHowToGetCardShow(recvobj);
		}

		protected virtual int onHowToGetCardShow(HowToGetCardShowReceiveData recvdata){ return 0; }

		public int HowToGetCardShowSend(HowToGetCardShowSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.HOWTOGETCARDSHOW , HowToGetCardShowReceive );
			}

if(data.cardids != null && data.cardids.Length > 0){
	// cardids is sent as a flat JSON list of ints, such as [101,102], and is omitted when the
	// array is null or empty.
	var myarray = new System.Collections.Generic.List<int>(data.cardids.Length);

	dict.Add("cardids", myarray);
	for(int i = 0 ; i < data.cardids.Length ;i++){
		myarray.Add(data.cardids[i]);
	}
}
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.HOWTOGETCARDSHOW , HowToGetCardShowReceive );
		}
		public int StoryTeamBattleStartReceive(string string_value)
		{
			string[] rawdatas = string_value.Split('\n');

			string common_data = rawdatas[0];
			string __data      = (rawdatas.Length > 1) ? rawdatas[1] : string.Empty;	string popup_data  = (rawdatas.Length > 2) ? rawdatas[2] : string.Empty;

			StoryTeamBattleStartReceiveData recvobj = new StoryTeamBattleStartReceiveData();

			// common or popup is error or __data is empty.
			if( this.CommonReceive(common_data) < 0 ||
			    this.PopupReceive(popup_data) < 0   ||
			    __data.Length == 0                    ) return this.onStoryTeamBattleStart(recvobj);


			var dsrlzObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(__data);

// Six int fields are read from the top level, and a JSON null converts to 0 through
// Convert.ToInt32.
recvobj.seed = Convert.ToInt32(dsrlzObj["seed"]);
recvobj.hp = Convert.ToInt32(dsrlzObj["hp"]);
recvobj.hp_max = Convert.ToInt32(dsrlzObj["hp_max"]);
recvobj.cost_initial = Convert.ToInt32(dsrlzObj["cost_initial"]);
recvobj.burst_gauge_initial = Convert.ToInt32(dsrlzObj["burst_gauge_initial"]);
// hold_max is read last, but the order has no effect because each field is independent.
recvobj.hold_max = Convert.ToInt32(dsrlzObj["hold_max"]);

			return this.onStoryTeamBattleStart(recvobj);
		}

		/// <summary>
		/// The handler gets the start values only after all six conversions succeed; a failed
		/// conversion throws before it is called.
		/// </summary>
		protected virtual int onStoryTeamBattleStart(StoryTeamBattleStartReceiveData recvdata){ return 0; }

		public int StoryTeamBattleStartSend(StoryTeamBattleStartSendData data = null)
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			string json_string = null;
			if(data == null) {
				json_string = MiniJSON.Json.Serialize(dict);
				return this.SendCall(json_string, PROTO_METHOD_DEF.STORYTEAMBATTLESTART , StoryTeamBattleStartReceive );
			}
// story_teambattleid is the only request field, so null data sends a request with no id at all.
dict.Add("story_teambattleid", data.story_teambattleid);
			json_string = MiniJSON.Json.Serialize(dict);
			return this.SendCall(json_string, PROTO_METHOD_DEF.STORYTEAMBATTLESTART , StoryTeamBattleStartReceive );
		}
	}
}
