using System.Collections;
using Xunit;

namespace Tests
{
	public class JsonProtoTests
	{
		// Captures what the protocol code sends and what it parses, in place of the network layer.
		private class CapturingProto : proto.ProtoGen
		{
			public string sent;
			public proto.ExploreStartReceiveData received;

			protected override int SendCall(string json, proto.PROTO_METHOD_DEF def, proto.ProtoGen.ProtoRecvFunc func)
			{
				sent = json;
				return 0;
			}

			protected override int onExploreStart(proto.ExploreStartReceiveData val)
			{
				received = val;
				return 1;
			}
		}

		[Fact]
		public void ExploreStartReplyIsParsedThroughProtoGen()
		{
			// A reply is three lines: the common part, the body and the popup part.
			string reply =
				"{\"res_code\":0,\"res_str\":\"\"}\n" +
				"{\"ap\":12,\"ap_max\":80,\"ap_next_sec\":175,\"arthur_type\":2,\"leader_cardid\":100010,\"floor_rarity\":3," +
				"\"stage\":{\"explore_stageid\":5,\"stage_name\":\"森\",\"stage_mapid\":7,\"stage_type\":1,\"state_flag\":0,\"limit_sec\":3600," +
				"\"floors\":[{\"explore_floorid\":51,\"floor_name\":\"1F\"},{\"explore_floorid\":52,\"floor_name\":\"2F\"}]}," +
				"\"events\":[{\"treasureboxes\":[{\"reward\":[{\"type\":1,\"num\":2,\"reward_typeid\":30,\"card_lv\":1,\"card_fame\":0,\"card_love\":0,\"card_skill_lv\":[1,2]}],\"talk_cardid\":0,\"is_rare\":true}]}]," +
				"\"avatar\":{\"costumeid\":9,\"avatar_partsids\":[1,2,3]}}\n" +
				"{\"popup\":[]}";

			var p = new CapturingProto();
			Assert.Equal(1, p.ExploreStartReceive(reply));

			proto.ExploreStartReceiveData r = p.received;
			Assert.Equal(12, r.ap);
			Assert.Equal(175, r.ap_next_sec);
			Assert.Equal((sbyte)2, r.arthur_type);
			Assert.Equal("森", r.stage.stage_name);
			Assert.Equal(2, r.stage.floors.Length);
			Assert.Equal("2F", r.stage.floors[1].floor_name);
			Assert.Equal(30, r.events[0].treasureboxes[0].reward[0].reward_typeid);
			Assert.Equal((short)2, r.events[0].treasureboxes[0].reward[0].card_skill_lv[1]);
			Assert.Equal(1, r.events[0].treasureboxes[0].is_rare);
			Assert.Equal(new[] { 1, 2, 3 }, r.avatar.avatar_partsids);

			// The request goes out as JSON that reads back to the same values.
			p.ExploreStartSend(new proto.ExploreStartSendData { arthur_type = 2, deck_idx = 4 });
			IDictionary sent = (IDictionary)MiniJSON.Json.Deserialize(p.sent);
			Assert.Equal(2L, sent["arthur_type"]);
			Assert.Equal(4L, sent["deck_idx"]);
		}
	}
}
