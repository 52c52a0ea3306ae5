// Stand-in for the game server's home-area protocol methods: Home's login bonus, banners and event, missions, the event page, profile and honors, follows and friend search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		const int ERR_FOLLOW_ALREADY_FOLLOW_MAX = -3410;
		const int ERR_FOLLOW_ALREADY_FOLLOW = -3411;

		partial void AddHome()
		{
			m_methods["MissionShow"] = MissionShow;
			m_methods["MissionReward"] = MissionReward;
			m_methods["MissionURLOpen"] = r => ProtocolReply.Ok(new JsonObject { ["open_url"] = Str(r, "open_url"), ["upd_missions"] = new JsonArray() });
			m_methods["EventShow"] = EventShow;
			m_methods["UserProfileShow"] = UserProfileShow;
			m_methods["HonorShow"] = r => ProtocolReply.Ok(new JsonObject { ["deck_honorids"] = Ints(S.Home.deck_honorids), ["honorids"] = Ints(S.Home.honorids), ["new_honorids"] = new JsonArray() });
			m_methods["HonorDeckShow"] = r => ProtocolReply.Ok(new JsonObject { ["deck_honorids"] = Ints(S.Home.deck_honorids) });
			m_methods["HonorDeckSet"] = HonorDeckSet;
			m_methods["FriendSearch"] = FriendSearch;
			m_methods["FollowoFollowShow"] = r => ProtocolReply.Ok(new JsonObject { ["follow_max"] = S.User.friend_max, ["friends"] = FriendsJson(u => S.Home.follow_userids.Contains(u.userid)) });
			m_methods["FollowFollowerShow"] = r =>
			{
				var f = FriendsJson(u => u.follows_you);
				return ProtocolReply.Ok(new JsonObject { ["friends"] = f, ["follower_num"] = f.Count, ["page_max"] = 1 });
			};
			m_methods["FollowAdd"] = FollowAdd;
			m_methods["FollowUnFollow"] = FollowUnFollow;
			m_methods["SerialCodeEnter"] = SerialCodeEnter;
			m_methods["InviteCodeEnter"] = InviteCodeEnter;
			m_methods["PopupExec"] = PopupExec;
			m_methods["WebRequest"] = WebRequest;
			m_methods["SengokuEnbuCollaboPlay"] = SengokuEnbuCollaboPlay;
		}

		/// <summary>What a request changed, printed as it is served (before its "GameServer: api/X" line).</summary>
		static void Note(string what) { Console.WriteLine("GameServer:   " + what); }

		static JsonArray Ints(IEnumerable<int> v) { var a = new JsonArray(); foreach (var x in v) a.Add(x); return a; }

		/// <summary>HomeShow's home part: the day's first login bonuses (given here: daily, a new account's beginner day (sent with
		/// the whole schedule, a reward a day), the total
		/// login day, the running event's day), the friend points friends sent, the quests cleared since (all given before the
		/// user is written), a new account's rookie period, banners, the running event.</summary>
		void HomeShowParts(JsonObject o)
		{
			var daily = new JsonArray();
			var beginner = new List<LoginBonusEntry>(); var total = new List<LoginBonusEntry>(); var evBonus = new List<LoginBonusEntry>();
			var day = S.TakeLoginBonus();
			if (day != null)
			{
				Note("login bonus day " + day.day_num + ": " + day.reward.type + " " + day.reward.num + " (gold " + S.User.gold + ", coins " + (S.User.coin + S.User.coin_free) + ")");
				S.TakeLoginDayBonuses(beginner, total, evBonus);
				// day_num: the days logged in all told, that the game's window shows ("Logged in {0} days in all", LoginBonusWindow.cs:200)
				daily.Add(new JsonObject { ["reward"] = S.ResultRewardJson(day.reward, new long[0], false), ["day_num"] = S.User.login.total_days, ["comment"] = day.comment, ["is_result_reward_in_present_box"] = 0 });
				foreach (var b in beginner.Concat(total).Concat(evBonus)) Note("login bonus " + b.comment + ": " + b.reward.type + " " + b.reward.num);
			}
			var friends = S.TakeFriendPoints();
			if (friends.Count > 0) Note("friend points from " + string.Join(", ", friends.Select(u => u.name)) + ": " + friends.Sum(u => u.fp_gift) + " (fp " + S.User.fp + ")");
			var quests = QuestsJson();
			o["user"] = S.UserJson();
			o["login_bonus_daily"] = daily;
			o["login_bonus_beginner"] = new JsonArray(beginner.Select(b => (JsonNode)new JsonObject
			{
				["reward"] = new JsonArray(S.HomeMaster.login_bonus_beginner.Select(x => (JsonNode)S.ResultRewardJson(x.reward, new long[0], false)).ToArray()), ["day_num"] = b.day_num, ["comment"] = b.comment, ["is_result_reward_in_present_box"] = 0,
			}).ToArray());
			o["login_bonus_total"] = new JsonArray(total.Select(b => (JsonNode)new JsonObject
			{
				["reward"] = S.ResultRewardJson(b.reward, new long[0], false), ["day_num"] = b.day_num, ["comment"] = b.comment, ["is_result_reward_in_present_box"] = 0,
			}).ToArray());
			o["login_bonus_event"] = new JsonArray(evBonus.Select(b => (JsonNode)new JsonObject
			{
				["view_reward"] = new JsonArray(S.HomeMaster.login_bonus_event.Select(x => (JsonNode)new JsonObject { ["reward"] = S.RewardJson(x.reward), ["day_num"] = x.day_num }).ToArray()),
				["get_reward"] = S.ResultRewardJson(b.reward, new long[0], false), ["day_num"] = b.day_num, ["comment"] = b.comment, ["is_result_reward_in_present_box"] = 0,
			}).ToArray());
			o["quests"] = quests;
			o["fp_reward"] = friends.Count == 0 ? new JsonArray() : new JsonArray(new JsonObject { ["from_user_num"] = friends.Count, ["get_fp"] = friends.Sum(u => u.fp_gift) });
			o["rookie_bonus"] = RookieJson();
			o["banners"] = new JsonArray(S.HomeMaster.banners.Select(b => (JsonNode)b.DeepClone()).ToArray());
			var ev = S.HomeMaster.@event;
			o["home_event"] = ev == null ? new JsonArray() : new JsonArray(new JsonObject
			{
				["eventid"] = (int)ev["eventid"], ["button_pictid"] = (int)ev["button_pictid"], ["end_time"] = GameState.Now + (int)ev["days_left"] * 86400,
			});
		}

		/// <summary>QuestInfo: one per quest cleared now (its clear window; its rewards given), then the quests still under way.</summary>
		JsonArray QuestsJson()
		{
			var a = new JsonArray();
			foreach (var q in S.ClearQuests())
			{
				Note("quest " + q.questid + " cleared: " + q.title);
				a.Add(new JsonObject { ["clear_quest"] = new JsonArray(new JsonObject
				{
					["questid"] = q.questid, ["feature_flag"] = 0, ["title"] = q.title, ["description"] = q.description, ["clear_comment"] = Strs(q.clear_comment),
					["reward"] = new JsonArray(q.rewards.Select(x => (JsonNode)S.ResultRewardJson(x, new long[0], false)).ToArray()),
				}) });
			}
			var now = S.HomeMaster.quests.Where(q => !S.User.login.cleared_questids.Contains(q.questid)).ToList();
			if (now.Count > 0)
				a.Add(new JsonObject { ["now_quest"] = new JsonArray(now.Select(q => (JsonNode)new JsonObject
				{
					["questid"] = q.questid, ["feature_flag"] = 0, ["title"] = q.title, ["description"] = q.description, ["receive_comment"] = Strs(q.receive_comment),
					["reward"] = new JsonArray(q.rewards.Select(x => (JsonNode)S.RewardJson(x)).ToArray()),
				}).ToArray()) });
			return a;
		}

		static JsonArray Strs(IEnumerable<string> v) { return new JsonArray(v.Select(x => (JsonNode)x).ToArray()); }

		/// <summary>A new account's rookie period (its first day on, home.json's days) and the rewards its room battles bring.</summary>
		JsonArray RookieJson()
		{
			var m = S.HomeMaster.rookie_bonus;
			if (S.User.login.begun_day == 0 || m.days == 0) return new JsonArray();
			int start = S.User.login.begun_day * 86400;
			return new JsonArray(new JsonObject
			{
				["start_time"] = start, ["end_time"] = start + m.days * 86400, ["multi_clear_num"] = 0, ["received_rewards"] = new JsonArray(),
				["preview_rewards"] = new JsonArray(m.rewards.Select(x => (JsonNode)new JsonObject
				{
					["id"] = x.id, ["multi_clear_num"] = x.multi_clear_num, ["reward"] = new JsonArray(x.rewards.Select(y => (JsonNode)S.RewardJson(y)).ToArray()),
				}).ToArray()),
			});
		}

		/// <summary>The popup part of a reply: the notices the user has not read (PopupInfo; home.json's popups), each in every reply,
		/// or one with `on` in that method's only; a gift's item_icon, a gacha's and a mission's info from their data, a banner's
		/// picture and page under this server's res/img/ and web/.</summary>
		public string PopupJson(string method)
		{
			var a = new JsonArray();
			foreach (var p in S.UnreadPopups().Where(x => x["on"] == null || (string)x["on"] == method))
			{
				var o = new JsonObject
				{
					["popupid"] = 0, ["popup_type"] = 0, ["priority"] = 0, ["is_spview"] = 0, ["banner_url"] = "", ["open_url"] = "", ["title_text"] = "",
					["body_text"] = "", ["button_text"] = "", ["destination"] = "", ["is_system"] = 0,
				};
				foreach (var kv in p.Where(kv => kv.Key != "on" && kv.Key != "gachaid" && kv.Key != "missionid")) o[kv.Key] = kv.Value?.DeepClone();
				if (p["item_icon"] is JsonObject r)
					o["item_icon"] = new JsonArray(S.RewardJson(new Reward { type = (string)r["type"], num = (int)r["num"], reward_typeid = (int?)r["reward_typeid"] ?? 0, card_lv = (int?)r["card_lv"] ?? 0 }));
				var gacha = S.Gacha.gachas.FirstOrDefault(g => g.gachaid == ((int?)p["gachaid"] ?? 0));
				if (gacha != null) o["gacha"] = new JsonArray(S.GachaJson(gacha));
				var mission = S.HomeMaster.missions.FirstOrDefault(m => m.missionid == ((int?)p["missionid"] ?? 0));
				if (mission != null) o["mission"] = new JsonArray(MissionJson(mission));
				if ((string)o["banner_url"] != "") o["banner_url"] = BaseUrl + "res/img/" + (string)o["banner_url"];
				if ((string)o["open_url"] != "") o["open_url"] = BaseUrl + "web/" + (string)o["open_url"];
				a.Add(o);
			}
			return a.Count == 0 ? "" : GameServerHost.Write(new JsonObject { ["popup"] = a });
		}

		/// <summary>PopupExec: the notice shown is read; it leaves the popup part.</summary>
		ProtocolReply PopupExec(JsonObject r)
		{
			int id = Int(r, "popupid");
			if (!S.UnreadPopups().Any(p => (int)p["popupid"] == id)) return ProtocolReply.Error(ERR_GENERIC, "notice not found");
			S.User.login.read_popupids.Add(id);
			Note("notice " + id + " read");
			return ProtocolReply.Ok(null);
		}

		/// <summary>WebRequest: the web page's server request (`server_request:`), a JSON object naming a method of this server and
		/// its request; the method's reply (or its res_code and res_str) goes back to the page as text.</summary>
		ProtocolReply WebRequest(JsonObject r)
		{
			JsonObject req = null;
			try { req = JsonNode.Parse(Str(r, "str")) as JsonObject; } catch (System.Text.Json.JsonException) { }
			string method = req == null ? "" : Str(req, "method");
			if (method == "" || method == "WebRequest") return ProtocolReply.Error(ERR_GENERIC, "web request names no method");
			var reply = Handle(method, req);
			var body = reply.ResCode == 0 ? reply.Body : new JsonObject { ["res_code"] = reply.ResCode, ["res_str"] = reply.ResStr };
			Note("web request " + method + ": " + reply.ResCode);
			return ProtocolReply.Ok(new JsonObject { ["str"] = GameServerHost.Write(body) });
		}

		/// <summary>SengokuEnbuCollaboPlay: the collaboration's page (home.json's collaborations): its app's when installed, else its store page.</summary>
		ProtocolReply SengokuEnbuCollaboPlay(JsonObject r)
		{
			var c = S.HomeMaster.collaborations.FirstOrDefault(x => (int)x["collaboration_id"] == Int(r, "collaboration_id"));
			if (c == null) return ProtocolReply.Error(ERR_GENERIC, "collaboration not found");
			string url = (string)c[Int(r, "is_installed") != 0 ? "app_url" : "store_url"];
			Note("collaboration " + Int(r, "collaboration_id") + ": " + url);
			return ProtocolReply.Ok(new JsonObject { ["res"] = new JsonObject { ["res_code"] = 0, ["res_str"] = "" }, ["url"] = url });
		}

		// ---- missions ----
		JsonObject MissionJson(MissionMaster m)
		{
			var rw = new JsonArray();
			foreach (var x in m.rewards) rw.Add(S.RewardJson(x));
			return new JsonObject
			{
				["missionid"] = m.missionid, ["tab_type"] = m.tab_type, ["view_prio"] = m.view_prio, ["title"] = m.title, ["description"] = m.description,
				["rewards"] = rw, ["state"] = S.MissionState(m), ["progress_show_type"] = 1, ["progress_now"] = Math.Min(S.MissionProgress(m), m.progress_max),
				["progress_max"] = m.progress_max, ["open_url"] = m.open_url,
				// (an event mission's, tab_type 1, the running event's end)
				["clear_limit_time"] = m.tab_type == 1 && S.HomeMaster.@event != null ? GameState.Now + (int)S.HomeMaster.@event["days_left"] * 86400 : -1,
			};
		}

		JsonArray MissionsJson(Func<MissionMaster, bool> which)
		{
			var a = new JsonArray();
			foreach (var m in S.HomeMaster.missions.Where(which)) a.Add(MissionJson(m));
			return a;
		}

		/// <summary>is_reward 0: the missions not yet claimed; 1: every mission, the claimed ones too.</summary>
		ProtocolReply MissionShow(JsonObject r)
		{
			bool all = Int(r, "is_reward") != 0;
			return ProtocolReply.Ok(new JsonObject { ["is_reward"] = all ? 1 : 0, ["missions"] = MissionsJson(m => all || S.MissionState(m) != 2) });
		}

		/// <summary>Claims cleared missions: their rewards are given; the reply lists them and the missions still unclaimed.</summary>
		ProtocolReply MissionReward(JsonObject r)
		{
			var ids = Longs(r, "missionids").Select(x => (int)x).ToList();
			var ms = S.HomeMaster.missions.Where(m => ids.Contains(m.missionid)).ToList();
			if (ms.Count == 0 || ms.Count != ids.Distinct().Count()) return ProtocolReply.Error(ERR_GENERIC, "mission not found");
			if (ms.Any(m => S.MissionState(m) != 1)) return ProtocolReply.Error(ERR_GENERIC, "mission not cleared or already claimed");
			foreach (var m in ms)
			{
				foreach (var x in m.rewards) S.Give(x, new List<Card>(), new List<Sphr>(), new List<Item>());
				S.Home.claimed_missionids.Add(m.missionid);
			}
			Note("missions claimed: " + string.Join(",", ids) + " (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject
			{
				["missionids"] = Ints(ids), ["reward_missions"] = MissionsJson(m => ids.Contains(m.missionid)),
				["receive_missions"] = MissionsJson(m => S.MissionState(m) != 2),
			});
		}

		// ---- event page ----
		ProtocolReply EventShow(JsonObject r)
		{
			var ev = S.HomeMaster.@event;
			if (ev == null) return ProtocolReply.Error(ERR_GENERIC, "no event running");
			return ProtocolReply.Ok(new JsonObject
			{
				["eventid"] = (int)ev["eventid"], ["bg_pictid"] = (int)ev["bg_pictid"], ["info_url"] = (string)ev["info_url"] == "" ? "" : BaseUrl + (string)ev["info_url"], ["update_info"] = (string)ev["update_info"],
				["itemid"] = ev["itemid"].DeepClone(), ["buttons"] = ev["buttons"].DeepClone(), ["is_new_solo"] = 0, ["is_new_multi"] = 0,
			});
		}

		// ---- profile and honors ----
		/// <summary>FRIEND_STATE: FOLLOW 1, FOLLOWER 2, FRIEND 3 (both), OTHER 0.</summary>
		int FriendState(OtherUser u)
		{
			bool follow = S.Home.follow_userids.Contains(u.userid);
			return follow && u.follows_you ? 3 : follow ? 1 : u.follows_you ? 2 : 0;
		}

		ProtocolReply UserProfileShow(JsonObject r)
		{
			int id = Int(r, "userid");
			JsonObject p;
			if (id == 0 || id == S.User.userid)
			{
				var leader = S.LeaderCard();
				// (the active arthur's deck and its status, as its deck screen shows them)
				var deck = S.User.decks.Where(d => d.arthur_type == S.User.active_arthur_type).OrderByDescending(d => d.is_active).FirstOrDefault() ?? new Deck();
				var v = S.DeckValues(deck);
				p = new JsonObject
				{
					["name"] = S.User.name, ["lv"] = S.User.lv, ["hp"] = v[1], ["atkp"] = v[2], ["intp"] = v[3], ["mndp"] = v[4],
					["deck"] = new JsonObject
					{
						["arthur_type"] = S.User.active_arthur_type, ["is_burst"] = 0, ["job_type"] = deck.job_type, ["deck_rank"] = deck.deck_rank,
						["leader_cardid"] = leader != null ? leader.cardid : 0, ["leader_card_lv"] = leader != null ? leader.lv : 0, ["leader_card_fame"] = leader != null ? leader.fame : 0,
					},
					["comment"] = S.User.comment, ["last_login_time"] = GameState.Now, ["friend_state"] = 7, ["pvp_point"] = S.Team.pvp_point, ["deck_honorids"] = Ints(S.Home.deck_honorids),
				};
			}
			else
			{
				var u = S.HomeMaster.users.FirstOrDefault(x => x.userid == id);
				if (u == null) return ProtocolReply.Error(ERR_GENERIC, "user not found");
				p = new JsonObject
				{
					["name"] = u.name, ["lv"] = u.lv, ["hp"] = u.hp, ["atkp"] = u.atkp, ["intp"] = u.intp, ["mndp"] = u.mndp,
					["deck"] = new JsonObject { ["arthur_type"] = u.arthur_type, ["is_burst"] = 0, ["job_type"] = u.job_type, ["deck_rank"] = 0, ["leader_cardid"] = u.leader_cardid, ["leader_card_lv"] = u.leader_card_lv, ["leader_card_fame"] = 0 },
					["comment"] = u.comment, ["last_login_time"] = GameState.Now, ["friend_state"] = FriendState(u), ["pvp_point"] = 0, ["deck_honorids"] = Ints(u.deck_honorids),
				};
			}
			return ProtocolReply.Ok(new JsonObject { ["userid"] = id == 0 ? S.User.userid : id, ["profile"] = p });
		}

		/// <summary>Sets the honor deck (4 slots) from honors the user owns; 0 is an empty slot.</summary>
		ProtocolReply HonorDeckSet(JsonObject r)
		{
			var ids = Longs(r, "deck_honorids").Select(x => (int)x).ToList();
			if (ids.Count > S.Home.deck_honorids.Length || ids.Any(x => x != 0 && !S.Home.honorids.Contains(x))) return ProtocolReply.Error(ERR_GENERIC, "honor not owned");
			for (int i = 0; i < S.Home.deck_honorids.Length; i++) S.Home.deck_honorids[i] = i < ids.Count ? ids[i] : 0;
			Note("honor deck: " + string.Join(",", S.Home.deck_honorids));
			return ProtocolReply.Ok(new JsonObject { ["deck_honorids"] = Ints(S.Home.deck_honorids) });
		}

		// ---- friends ----
		JsonObject FriendJson(OtherUser u)
		{
			return new JsonObject
			{
				["userid"] = u.userid, ["name"] = u.name, ["arthur_type"] = u.arthur_type, ["is_burst"] = 0, ["lv"] = u.lv, ["deck_rank"] = 0, ["state"] = FriendState(u),
				["leader_cardid"] = u.leader_cardid, ["leader_card_lv"] = u.leader_card_lv, ["leader_card_fame"] = 0, ["last_login_time"] = GameState.Now,
				["comment"] = u.comment, ["pvp_point"] = 0, ["is_first_matching"] = 0, ["is_rookie_bonus"] = 0, ["deck_honorids"] = Ints(u.deck_honorids),
			};
		}

		JsonArray FriendsJson(Func<OtherUser, bool> which)
		{
			var a = new JsonArray();
			foreach (var u in S.HomeMaster.users.Where(which)) a.Add(FriendJson(u));
			return a;
		}

		/// <summary>Finds the other user whose invite id (GameState.InviteId) is the one given; one's own or an unknown id is refused (SV_ERR INVITECODE_INPUT_SELF, INVITECODE_NOT_FOUND).</summary>
		ProtocolReply FriendSearch(JsonObject r)
		{
			string id = Str(r, "inviteid");
			if (id == GameState.InviteId(S.User.userid)) return ProtocolReply.Error(-600, "own invite id");
			if (!S.HomeMaster.users.Any(u => GameState.InviteId(u.userid) == id)) return ProtocolReply.Error(-601, "invite code not found");
			return ProtocolReply.Ok(new JsonObject { ["inviteid"] = id, ["user"] = FriendsJson(u => GameState.InviteId(u.userid) == id) });
		}

		/// <summary>Follows the users given (0 slots are unused), the user's own id and those followed already skipped (a room's
		/// follow all sends every member's); refused when one is unknown, all are followed already or the follow list is full.</summary>
		ProtocolReply FollowAdd(JsonObject r)
		{
			var given = Longs(r, "userids").Select(x => (int)x).Where(x => x != 0 && x != S.User.userid).Distinct().ToList();
			// the other users, or the partners met in a room (team.json)
			if (given.Count == 0 || given.Any(x => !S.HomeMaster.users.Any(u => u.userid == x) && !S.TeamMaster["partners"].AsArray().Any(p => (int)p["userid"] == x)))
				return ProtocolReply.Error(ERR_GENERIC, "user not found");
			var ids = given.Where(x => !S.Home.follow_userids.Contains(x)).ToList();
			if (ids.Count == 0) return ProtocolReply.Error(ERR_FOLLOW_ALREADY_FOLLOW, "already followed");
			if (S.Home.follow_userids.Count + ids.Count > S.User.friend_max) return ProtocolReply.Error(ERR_FOLLOW_ALREADY_FOLLOW_MAX, "follow list full");
			S.Home.follow_userids.AddRange(ids);
			Note("follows: " + string.Join(",", S.Home.follow_userids));
			return ProtocolReply.Ok(new JsonObject { ["userids"] = Ints(ids), ["request_userids"] = Ints(ids), ["is_friend_full"] = S.Home.follow_userids.Count >= S.User.friend_max ? 1 : 0 });
		}

		// ---- the web page's codes ----
		/// <summary>A serial code of data/home.json gives its rewards once (SV_ERR SERIALCODE_NOT_EXIST_CODE, SERIALCODE_USED_SELF).</summary>
		ProtocolReply SerialCodeEnter(JsonObject r)
		{
			string code = Str(r, "serialcode");
			var c = S.HomeMaster.serial_codes.FirstOrDefault(x => x.code == code);
			if (c == null) return ProtocolReply.Error(-1601, "serial code not found");
			if (S.Home.used_serialcodes.Contains(code)) return ProtocolReply.Error(-1605, "serial code already used");
			S.Home.used_serialcodes.Add(code);
			foreach (var rw in c.rewards) S.Give(rw, new List<Card>(), new List<Sphr>(), new List<Item>());
			Note("serial code " + code + ": " + c.lineup_name + " given (gold " + S.User.gold + ")");
			return ProtocolReply.Ok(new JsonObject { ["gift_received"] = 1, ["next_gift_count"] = 0, ["lineup_name"] = c.lineup_name });
		}

		/// <summary>Another user's invite id is taken once (SV_ERR INVITECODE_INPUT_SELF, INVITECODE_NOT_FOUND, INVITECODE_ALREADY_INPUTED).</summary>
		ProtocolReply InviteCodeEnter(JsonObject r)
		{
			string id = Str(r, "inviteid");
			if (id == GameState.InviteId(S.User.userid)) return ProtocolReply.Error(-600, "own invite id");
			var u = S.HomeMaster.users.FirstOrDefault(x => GameState.InviteId(x.userid) == id);
			if (u == null) return ProtocolReply.Error(-601, "invite code not found");
			if (S.Home.invited_by != 0) return ProtocolReply.Error(-602, "an invite code was entered already");
			S.Home.invited_by = u.userid;
			Note("invited by " + u.name + " (invite id " + id + ")");
			return ProtocolReply.Ok(null);
		}

		ProtocolReply FollowUnFollow(JsonObject r)
		{
			int id = Int(r, "userid");
			if (!S.Home.follow_userids.Remove(id)) return ProtocolReply.Error(ERR_GENERIC, "user not followed");
			Note("follows: " + (S.Home.follow_userids.Count == 0 ? "none" : string.Join(",", S.Home.follow_userids)));
			return ProtocolReply.Ok(new JsonObject { ["userid"] = id });
		}
	}
}
