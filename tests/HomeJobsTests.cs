using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	/// <summary>Home, the present box, missions, the event page, profile and honors, friends: the server stand-in's rules.</summary>
	public class HomeJobsTests
	{
		static GameServer.ProtocolReply Call(GameServer.GameServerHost s, string method, string req)
		{
			return s.Protocol.Handle(method, (JsonObject)JsonNode.Parse(req));
		}

		static void WithServer(System.Action<GameServer.GameServerHost> f)
		{
			var s = new GameServer.GameServerHost();
			s.Start(GameServer.GameServerHost.FindFreePort());
			try { f(s); }
			finally { s.Stop(); }
		}

		// The day's first HomeShow gives the login bonus and carries its window's entry; a later one that day gives none.
		[Fact]
		public void LoginBonusOncePerDay()
		{
			WithServer(s =>
			{
				int gold = s.State.User.gold;
				var first = Call(s, "HomeShow", "{}").Body;
				Assert.Single(first["login_bonus_daily"].AsArray());
				Assert.Equal(gold + 500, s.State.User.gold);
				Assert.Empty(Call(s, "HomeShow", "{}").Body["login_bonus_daily"].AsArray());
				Assert.Equal(gold + 500, s.State.User.gold);
			});
		}

		// A mission not yet cleared can't be claimed; a cleared one gives its reward once and leaves the unclaimed list.
		[Fact]
		public void MissionClaimNeedsClearAndHappensOnce()
		{
			WithServer(s =>
			{
				Call(s, "HomeShow", "{}");
				Assert.Equal(-1, Call(s, "MissionReward", "{\"missionids\":[3]}").ResCode);
				int gold = s.State.User.gold;
				var got = Call(s, "MissionReward", "{\"missionids\":[1]}").Body;
				Assert.Equal(gold + 300, s.State.User.gold);
				Assert.DoesNotContain(got["receive_missions"].AsArray(), m => (int)m["missionid"] == 1);
				Assert.Equal(-1, Call(s, "MissionReward", "{\"missionids\":[1]}").ResCode);
				Assert.Equal(2, (int)Call(s, "MissionShow", "{\"is_reward\":1}").Body["missions"].AsArray().First(m => (int)m["missionid"] == 1)["state"]);
			});
		}

		// Following a user twice is refused (FOLLOW_ALREADY_FOLLOW); unfollowing one not followed is refused.
		[Fact]
		public void FollowTwiceOrUnfollowStrangerRefused()
		{
			WithServer(s =>
			{
				Assert.Equal(0, Call(s, "FollowAdd", "{\"userids\":[100002,0,0]}").ResCode);
				Assert.Equal((int)SV_ERR.FOLLOW_ALREADY_FOLLOW, Call(s, "FollowAdd", "{\"userids\":[100002]}").ResCode);
				Assert.Equal(0, Call(s, "FollowUnFollow", "{\"userid\":100002}").ResCode);
				Assert.NotEqual(0, Call(s, "FollowUnFollow", "{\"userid\":100002}").ResCode);
			});
		}

		// A multi claim takes only the receive types asked for: cards alone leave the gold and item presents in the box.
		[Fact]
		public void MultiClaimKeepsToReceiveTypes()
		{
			WithServer(s =>
			{
				int before = s.State.User.presents.Count;
				var cards = s.State.User.presents.Count(p => p.reward.type == "CARD");
				Assert.Equal(0, Call(s, "PresentBoxMultiRecv2", "{\"is_coin_recv\":1,\"receive_types\":[0]}").ResCode);
				Assert.Equal(before - cards, s.State.User.presents.Count);
				Assert.DoesNotContain(s.State.User.presents, p => p.reward.type == "CARD");
			});
		}
	}
}
