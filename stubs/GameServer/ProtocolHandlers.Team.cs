// Stand-in for the game server's team battle, tower, PvP and team race methods: each answers from GameState (data/team.json and the user's progress) and changes it as the request asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		const int ERR_NOTENOUGH_BP = -1041;
		const int ERR_TOWER_STATE_INVALID = -3211;
		/// <summary>The battle server stand-in whose address the room, PvP and race replies hand out; it runs while the game server runs.</summary>
		public BattleServerStandIn BattleServer { get; private set; }

		partial void AddTeam()
		{
			BattleServer = new BattleServerStandIn(S);
			BattleServer.Start();
			m_methods["TeamBattleSoloShow"] = r => ProtocolReply.Ok(GroupsJson(new JsonObject()));
			m_methods["TeamBattleMultiShow"] = r => ProtocolReply.Ok(GroupsJson(new JsonObject()));
			m_methods["DeckLimitShow"] = DeckLimitShow;
			m_methods["DeckLimitCardShow"] = DeckLimitCardShow;
			m_methods["TeamBattleScoreRewardLineup"] = TeamBattleScoreRewardLineup;
			m_methods["ChallengeShow"] = ChallengeShow;
			m_methods["TeamBattleScheduleShow"] = r => ProtocolReply.Ok(new JsonObject { ["schedules"] = Schedules(0) });
			m_methods["TeamBattleScheduleUpdate"] = TeamBattleScheduleUpdate;
			m_methods["UserBuffExec"] = UserBuffExec;
			m_methods["TeamBattleSoloPartnerShow"] = TeamBattleSoloPartnerShow;
			m_methods["TeamBattleSoloStart"] = TeamBattleSoloStart;
			m_methods["TeamBattleSoloEnd"] = r => TeamBattleEnd(Int(r, "bossid"), Int(r, "is_clear") != 0, r);
			m_methods["TeamBattleSoloContinue"] = TeamBattleSoloContinue;
			m_methods["TeamBattleMultiRoomCreate"] = r => RoomJoin(r, true);
			m_methods["TeamBattleMultiRoomSearch"] = TeamBattleMultiRoomSearch;
			m_methods["TeamBattleMultiRoomReserve"] = r => RoomReserve(r, true);
			m_methods["TeamBattleMultiRoomReserveCancel"] = r => RoomReserve(r, false);
			m_methods["TeamBattleMultiRoomEnter"] = r => RoomJoin(r, false);
			m_methods["TeamBattleResult"] = r => Long(r, "roomid") != S.Team.roomid ? ProtocolReply.Error(ERR_GENERIC, "room not played")
				: RoomMembers(TeamBattleEnd(S.Team.playing_bossid, BattleServer.Won(S.Team.roomid), null));
			m_methods["TowerQuestShow"] = TowerQuestShow;
			m_methods["TowerRankingShow"] = TowerRankingShow;
			m_methods["PvpShow"] = r => ProtocolReply.Ok(new JsonObject { ["result"] = 0, ["pvp_point"] = S.Team.pvp_point, ["challenge"] = 0, ["pvp_reset"] = new JsonObject { ["start_time"] = 0, ["end_time"] = 0 } });
			m_methods["PvpStart2"] = PvpStart2;
			// A battle's end sent again (Comeback after the app closed in it): PvpStart2 has settled it, so its result is answered once.
			m_methods["PvpEnd"] = r =>
			{
				var played = S.Team.pvp_played;
				S.Team.pvp_played = null;
				return played == null ? ProtocolReply.Error(ERR_GENERIC, "no pvp battle under way") : ProtocolReply.Ok(played);
			};
			m_methods["PvpOnlineEntry"] = PvpOnlineEntry;
			m_methods["PvpOnlineResult"] = r => Long(r, "roomid") != S.Team.roomid ? ProtocolReply.Error(ERR_GENERIC, "room not played") : PvpResult(BattleServer.Won(S.Team.roomid));
			m_methods["TeamRaceShow"] = TeamRaceShow;
			m_methods["TeamRaceEntry"] = TeamRaceEntry;
			m_methods["TeamRaceResult"] = TeamRaceResult;
			m_methods["DailyClearRankShow"] = DailyClearRankShow;
			m_methods["TeamBattleClearDeckShow"] = TeamBattleClearDeckShow;
			m_methods["TeamBattleSoloPartnerRentalDeck"] = TeamBattleSoloPartnerRentalDeck;
		}

		JsonObject TeamMaster { get { return S.TeamMaster; } }

		// ---- shapes ----
		static JsonArray Empty() { return new JsonArray(); }

		/// <summary>TeamBattleBossInfo. state (TEAMBATTLE_BOSS_STATE): 0 not yet cleared (NEW), 2 cleared (CLEAR).</summary>
		JsonObject BossJson(JsonNode b)
		{
			int id = (int)b["bossid"];
			var cards = new JsonArray();
			foreach (var rw in b["rewards"].AsArray().Where(x => (string)x["type"] == "CARD"))
				cards.Add(new JsonObject { ["cardid"] = (int)rw["reward_typeid"], ["is_new"] = S.User.cards.Any(c => c.cardid == (int)rw["reward_typeid"]) ? 0 : 1 });
			return new JsonObject
			{
				["bossid"] = id, ["is_only_my_deck"] = 0, ["arthur_limit"] = (int?)b["arthur_limit"] ?? 0, ["end_turn"] = (int?)b["end_turn"] ?? 20,
				["difficulty"] = (string)b["difficulty"], ["bp_use"] = (int?)b["bp_use"] ?? 0, ["bp_use_half"] = (int?)b["bp_use_half"] ?? 0, ["is_continue"] = 1, ["bg_num"] = 1,
				["pictid"] = id, ["state"] = S.Team.cleared_bossids.Contains(id) ? 2 : 0, ["hint"] = (string)b["hint"] ?? "", ["reward_cardids"] = cards, ["reward_sphrids"] = Empty(),
				["is_model"] = (int?)b["is_model"] ?? 0, ["user_buff_id"] = (b["user_buff_id"] ?? Empty()).DeepClone(), ["unlock_expire_time"] = S.Team.unlock_expire_time.GetValueOrDefault(id), ["is_daily_ranking"] = b["clears"] != null ? 1 : 0,
				["awake"] = new JsonObject { ["is_turn"] = 0, ["is_cost"] = 0, ["is_buff"] = 0, ["is_sphr_count"] = 0, ["is_deck_trash"] = 0, ["is_deal"] = 0 },
				["challenge"] = ChallengeProgressJson(b), ["is_lock"] = 0,
				["unlock"] = new JsonObject
				{
					["name"] = "", ["difficulty"] = "", ["story_tab_name"] = "", ["story_sectionid"] = 0, ["story_section_title"] = "", ["story_title"] = "",
					["story_teambattle_group_name"] = "", ["story_teambattle_title"] = "",
				},
			};
		}

		/// <summary>ChallengeProgress of a boss with challenges (team.json): their number (the stars shown) and the bits of the ones done (won battles met them); none without.</summary>
		JsonArray ChallengeProgressJson(JsonNode b)
		{
			if ((b["challenges"] ?? Empty()).AsArray().Count == 0) return Empty();
			int bits = S.Team.challenge_bits.GetValueOrDefault((int)b["bossid"]);
			return new JsonArray(new JsonObject { ["num"] = b["challenges"].AsArray().Count, ["state_bit"] = bits, ["is_new"] = bits == 0 ? 1 : 0 });
		}

		/// <summary>The boss's challenges that a won battle's end request shows met, kept done: the turns (CLEAR_TURN_WITHIN) and
		/// continues (CONTINUE_COUNT_WITHIN) are the TURN_PHASE and CONTINUE commands of its input log, the enemies defeated
		/// (DEFEAT_COUNT_OVER) the bits of its enemy_dead_bit. Returns each one's ChallengeResultInfo (result_type: CHALLENGE_TYPE_RESULT,
		/// CLEARED where an earlier battle met it), as Result's challenge button lists them.</summary>
		JsonArray MeetChallenges(JsonNode boss, JsonObject end)
		{
			var list = (boss["challenges"] ?? Empty()).AsArray();
			var results = Empty();
			if (list.Count == 0) return results;
			var apis = (end["input_cmd"] as JsonArray ?? Empty()).SelectMany(c => ((string)c ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries))
				.Select(l => l.Split(',')).Where(f => f.Length > 1).Select(f => f[1].Trim()).ToList();
			int turns = apis.Count(a => a == m_battle.Api("TURN_PHASE").ToString()), continues = apis.Count(a => a == m_battle.Api("CONTINUE").ToString());
			int defeated = (end["enemy_dead_bit"] as JsonArray ?? Empty()).Sum(b => System.Numerics.BitOperations.PopCount((uint)(long)Num(b)));
			int id = (int)boss["bossid"], bits = S.Team.challenge_bits.GetValueOrDefault(id);
			var said = new List<string>();
			for (int i = 0; i < list.Count; i++)
			{
				int p = (int)list[i]["param"];
				string type = (string)list[i]["type"];
				bool met = type == "CLEAR_TURN_WITHIN" ? turns <= p : type == "CONTINUE_COUNT_WITHIN" ? continues <= p : type == "DEFEAT_COUNT_OVER" && defeated >= p;
				results.Add(new JsonObject { ["result_type"] = (bits >> i & 1) != 0 ? 2 : met ? 1 : 0, ["message"] = (string)list[i]["message"],
					["conditions"] = new JsonArray(new JsonObject { ["type"] = S.ChallengeCode(type), ["param"] = p, ["is_success"] = met ? 1 : 0 }) });
				if (met) bits |= 1 << i;
				said.Add((string)list[i]["message"] + (met ? " met" : " missed"));
			}
			S.Team.challenge_bits[id] = bits;
			Note("challenges of boss " + id + ": " + string.Join(", ", said) + " (turns " + turns + ", continues " + continues + ", enemies defeated " + defeated + ")");
			return results;
		}

		JsonObject GroupJson(JsonNode g)
		{
			var bosses = new JsonArray();
			foreach (var b in g["bosses"].AsArray()) bosses.Add(BossJson(b));
			return new JsonObject
			{
				["boss_groupid"] = (int)g["boss_groupid"], ["stage_type"] = (int)g["stage_type"], ["searchid"] = (int)g["searchid"], ["name"] = (string)g["name"],
				["appear_end"] = 0, ["pictid"] = (int)g["pictid"], ["recommended_arthur"] = 0, ["stage_quest_areaid"] = (int?)g["stage_quest_areaid"] ?? 0, ["bosses"] = bosses,
				["stories"] = TeamBattleStoriesJson((int)g["boss_groupid"]), ["button_str1"] = (g["button_str1"] ?? Empty()).DeepClone(), ["button_str2"] = (g["button_str2"] ?? Empty()).DeepClone(), ["bonus_flag"] = 0, ["bonus_end_time"] = 0,
			};
		}

		/// <summary>The boss groups as the show and search replies list them: each in normal_groups or the list it names.</summary>
		JsonObject GroupsJson(JsonObject o)
		{
			o["normal_groups"] = Empty(); o["special_groups"] = Empty(); o["key_groups"] = Empty(); o["event_groups"] = Empty(); o["event_bg_pictid"] = 0;
			foreach (var g in TeamMaster["groups"].AsArray()) o[(string)g["list"] ?? "normal_groups"].AsArray().Add(GroupJson(g));
			return o;
		}

		/// <summary>The groups' schedules (or the one group's): each with the push notice the user set for it.</summary>
		JsonArray Schedules(int groupid)
		{
			var a = new JsonArray();
			foreach (var g in TeamMaster["groups"].AsArray().Where(x => groupid == 0 || (int)x["boss_groupid"] == groupid))
				a.Add(new JsonObject { ["info"] = GroupJson(g), ["appear_schedule"] = (int?)g["appear_schedule"] ?? 0, ["valid_push"] = S.Team.push_groupids.Contains((int)g["boss_groupid"]) ? 1 : 0 });
			return a;
		}

		/// <summary>Turns the push notice of a group's schedule on or off.</summary>
		ProtocolReply TeamBattleScheduleUpdate(JsonObject r)
		{
			int id = Int(r, "boss_groupid");
			if (!TeamMaster["groups"].AsArray().Any(g => (int)g["boss_groupid"] == id)) return ProtocolReply.Error(-3210, "no schedule of that boss group"); // TEAMBATTLE_BOSS_NOT_FOUND_SCHEDULE
			if (!S.Team.push_groupids.Remove(id)) S.Team.push_groupids.Add(id);
			Note("boss group " + id + " schedule push " + (S.Team.push_groupids.Contains(id) ? "on" : "off"));
			return ProtocolReply.Ok(new JsonObject { ["upd_info"] = Schedules(id) });
		}

		/// <summary>A key: the buff's items (user_buffs of team.json) are spent and the bosses that name the buff open for its time.</summary>
		ProtocolReply UserBuffExec(JsonObject r)
		{
			int id = Int(r, "user_buff_id");
			var buff = TeamMaster["user_buffs"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			var bosses = TeamMaster["groups"].AsArray().SelectMany(g => g["bosses"].AsArray()).Where(b => (b["user_buff_id"] ?? Empty()).AsArray().Any(x => (int)x == id)).ToList();
			if (buff == null || bosses.Count == 0) return ProtocolReply.Error(-3209, "no boss opens with that key"); // TEAMBATTLE_BOSS_NOT_FOUND_UNLOCK_KEY
			var key = S.User.items.FirstOrDefault(x => x.itemid == (int)buff["itemid"]);
			if (key == null || key.num < (int)buff["require_num"]) return ProtocolReply.Error(-3212, "not enough keys"); // TEAMBATTLE_USER_NOTENOUGH_ITEM
			key.num -= (int)buff["require_num"];
			foreach (var b in bosses) S.Team.unlock_expire_time[(int)b["bossid"]] = GameState.Now + (int)buff["buff_time_sec"];
			Note("key " + id + " used: bosses " + string.Join(",", bosses.Select(b => (int)b["bossid"])) + " open (item " + key.itemid + ": " + key.num + " left)");
			return ProtocolReply.Ok(new JsonObject { ["unlock_bosses"] = new JsonArray(bosses.Select(b => (JsonNode)BossJson(b)).ToArray()), ["update_items"] = new JsonArray(S.ItemJson(key)) });
		}

		/// <summary>The bosses' deck limits (deck_limit of team.json): for each, whether each of the user's decks holds only the cards it allows.</summary>
		ProtocolReply DeckLimitShow(JsonObject r)
		{
			var infos = new JsonArray();
			foreach (var b in TeamMaster["groups"].AsArray().SelectMany(g => g["bosses"].AsArray()).Where(b => b["deck_limit"] != null))
			{
				var allowed = b["deck_limit"]["cardids"].AsArray().Select(x => (int)x).ToList();
				var decks = new JsonArray();
				foreach (var d in S.User.decks)
				{
					bool ok = S.User.cards.Where(c => d.card_uniqid.Contains(c.uniqid)).All(c => allowed.Contains(c.cardid));
					decks.Add(new JsonObject { ["arthur_type"] = d.arthur_type, ["idx"] = d.idx, ["is_deck_ok"] = ok ? 1 : 0, ["is_avatar_ok"] = 1 });
				}
				infos.Add(new JsonObject { ["bossid"] = (int)b["bossid"], ["decks"] = decks, ["text"] = (string)b["deck_limit"]["text"] });
			}
			return ProtocolReply.Ok(new JsonObject { ["infos"] = infos });
		}

		/// <summary>The cards a boss's deck limit allows.</summary>
		ProtocolReply DeckLimitCardShow(JsonObject r)
		{
			var limit = S.TeamBoss(Int(r, "bossid"))?["deck_limit"];
			if (limit == null) return ProtocolReply.Error(ERR_GENERIC, "the boss has no deck limit");
			var cards = new JsonArray();
			foreach (int id in limit["cardids"].AsArray().Select(x => (int)x))
				cards.Add(new JsonObject { ["reward"] = S.RewardJson(new Reward { type = "CARD", num = 1, reward_typeid = id, card_lv = 1 }), ["is_new"] = S.User.cards.Any(c => c.cardid == id) ? 0 : 1 });
			return ProtocolReply.Ok(new JsonObject { ["cards"] = cards });
		}

		/// <summary>A boss's score rewards (score_rewards of team.json) by grade; a card the user has none of is new.</summary>
		ProtocolReply TeamBattleScoreRewardLineup(JsonObject r)
		{
			var boss = S.TeamBoss(Int(r, "bossid"));
			if (boss == null) return ProtocolReply.Error(ERR_GENERIC, "boss not found");
			var a = new JsonArray();
			foreach (var g in (boss["score_rewards"] ?? Empty()).AsArray())
				a.Add(new JsonObject
				{
					["grade"] = (int)g["grade"], ["score"] = (long)g["score"],
					["reward"] = new JsonArray(g["rewards"].AsArray().Select(x => GameState.RewardOf(x)).Select(rw => (JsonNode)new JsonObject
					{
						["is_fixed"] = 0, ["is_new"] = rw.type == "CARD" && !S.User.cards.Any(c => c.cardid == rw.reward_typeid) ? 1 : 0, ["reward"] = S.RewardJson(rw),
					}).ToArray()),
				});
			return ProtocolReply.Ok(new JsonObject { ["high_score"] = 0, ["rewards"] = a });
		}

		/// <summary>A boss's challenges (challenges of team.json): each cleared once a won battle met it.</summary>
		ProtocolReply ChallengeShow(JsonObject r)
		{
			var boss = S.TeamBoss(Int(r, "bossid"));
			if (boss == null) return ProtocolReply.Error(ERR_GENERIC, "boss not found");
			var a = new JsonArray();
			foreach (var c in (boss["challenges"] ?? Empty()).AsArray())
			{
				var rewards = new JsonArray();
				foreach (var rw in c["rewards"].AsArray()) rewards.Add(S.RewardJson(GameState.RewardOf(rw)));
				a.Add(new JsonObject { ["limit_time"] = 0, ["is_clear"] = (S.Team.challenge_bits.GetValueOrDefault((int)boss["bossid"]) >> a.Count) & 1, ["message"] = (string)c["message"], ["rewards"] = rewards });
			}
			return ProtocolReply.Ok(new JsonObject { ["infos"] = a });
		}

		static JsonObject PartnerCardJson(JsonNode p, int cardid)
		{
			return new JsonObject
			{
				["cardid"] = cardid, ["lv"] = 1, ["skill_lv"] = new JsonArray(1), ["love"] = 0,
				["hp"] = (int)p["hp"], ["atkp"] = (int)p["atkp"], ["intp"] = (int)p["intp"], ["mndp"] = (int)p["mndp"], ["fame"] = 0,
			};
		}

		/// <summary>PartnerInfo: a partner as the partner list and the room search show it (friend_state 1, FOLLOW, once the user follows him).</summary>
		JsonObject PartnerJson(JsonNode p)
		{
			return new JsonObject
			{
				["userid"] = (int)p["userid"], ["name"] = (string)p["name"], ["lv"] = (int)p["lv"], ["arthur_type"] = (int)p["arthur_type"], ["is_burst"] = 0,
				["job_type"] = (int)p["job_type"], ["hp"] = (int)p["hp"], ["atkp"] = (int)p["atkp"], ["intp"] = (int)p["intp"], ["mndp"] = (int)p["mndp"],
				["deck_rank"] = (int)p["deck_rank"], ["leader_card"] = PartnerCardJson(p, (int)p["deck"][0]), ["get_fp"] = 10, ["comment"] = "",
				["friend_state"] = S.Home.follow_userids.Contains((int)p["userid"]) ? 1 : 0, ["is_rookie_bonus"] = 0, ["deck_name"] = "", ["rental_idx"] = 0, ["play_log_turn"] = 0,
				["attr_nums"] = Empty(), ["kind_nums"] = Empty(), ["deck_honorids"] = Empty(),
			};
		}

		/// <summary>PartnerDeckInfo: a partner's deck for the battle.</summary>
		static JsonObject PartnerDeckJson(JsonNode p)
		{
			var deck = new JsonArray();
			foreach (var c in p["deck"].AsArray()) deck.Add(PartnerCardJson(p, (int)c));
			return new JsonObject
			{
				["userid"] = (int)p["userid"], ["arthur_type"] = (int)p["arthur_type"], ["job_type"] = (int)p["job_type"], ["is_burst"] = 0,
				["hp"] = (int)p["hp"], ["atkp"] = (int)p["atkp"], ["intp"] = (int)p["intp"], ["mndp"] = (int)p["mndp"], ["deck"] = deck, ["support_deck"] = Empty(),
				["support_card_unlock_slot_num"] = 0, ["sphrs"] = Empty(), ["buddys"] = NoBuddies(), ["avatar"] = AvatarJson(), ["deck_rank"] = (int)p["deck_rank"],
				["leader_card_idx"] = 0, ["name"] = (string)p["name"], ["rental_idx"] = 0, ["play_log_turn"] = 0,
			};
		}

		/// <summary>A deck's buddy slots (Const.DECK_BUDDY_MAX), empty: a battle reads each.</summary>
		static JsonArray NoBuddies() { return new JsonArray(Enumerable.Range(0, 5).Select(i => (JsonNode)new JsonObject { ["buddyid"] = 0, ["lv"] = 0 }).ToArray()); }

		/// <summary>An avatar in its seven parts (head, upper, lower, weapon, three accessories: the master's default parts), as a battle reads it.</summary>
		static JsonObject AvatarJson() { return new JsonObject { ["costumeid"] = 0, ["avatar_partsids"] = new JsonArray(7001, 7002, 7003, 7004, 0, 0, 0) }; }

		/// <summary>The user's avatar in a battle of the arthur type (the user's active one for 0): its avatar deck's parts (the default part in
		/// an empty slot) and its costume.</summary>
		JsonObject UserAvatarJson(int arthurType)
		{
			if (arthurType == 0) arthurType = S.User.active_arthur_type;
			var o = AvatarJson();
			var parts = o["avatar_partsids"].AsArray();
			var d = S.ShopUser.avatar_decks.FirstOrDefault(x => x.arthur_type == arthurType);
			for (int i = 0; d != null && i < parts.Count && i < d.avatar_partsids.Count; i++) if (d.avatar_partsids[i] != 0) parts[i] = d.avatar_partsids[i];
			o["costumeid"] = S.ShopUser.costumes.FirstOrDefault(x => x.arthur_type == arthurType)?.costumeid ?? 0;
			return o;
		}

		JsonObject BattleStartJson(JsonObject o, int bossid, int arthurType)
		{
			var b = TeamMaster["battle"];
			o["seed"] = (int)b["seed"]; o["cost_initial"] = (int)b["cost_initial"]; o["burst_gauge_initial"] = (int)b["burst_gauge_initial"];
			o["hold_max"] = (int)b["hold_max"]; o["is_unlimited_free_continue"] = 0; o["unlimited_free_continue_lv"] = 0;
			o["free_continue_remain"] = (int)b["free_continue_remain"]; o["is_active_only_burst_gauge_initial"] = 0;
			o["end_turn"] = (int?)S.TeamBoss(bossid)["end_turn"] ?? 20; o["is_solo_online"] = 0; o["start_time"] = GameState.Now;
			o["battles"] = new JsonArray(new JsonObject { ["enemy_partyid"] = bossid, ["enemy_type"] = 0, ["drop"] = Empty(), ["event_special_reward"] = Empty(), ["talk_infos"] = Empty(), ["play_logs"] = Empty() });
			o["container"] = Empty(); o["avatar"] = UserAvatarJson(arthurType);
			return o;
		}

		// ---- a boss's clears (team.json's clears: who cleared it today, in order, and the party of four decks) ----
		JsonNode Partner(int userid) { return TeamMaster["partners"].AsArray().FirstOrDefault(p => (int)p["userid"] == userid); }

		/// <summary>The cards of the decks shown the user does not own: how each is got (HowToGetCardList).</summary>
		JsonArray HowToListJson(IEnumerable<JsonNode> partners)
		{
			var ids = partners.SelectMany(p => p["deck"].AsArray().Select(c => (int)c)).Distinct().Where(id => !S.User.cards.Any(c => c.cardid == id));
			return new JsonArray(ids.Select(id => (JsonNode)HowToGetJson(id)).ToArray());
		}

		/// <summary>FriendStateInfo of each user shown: 1 followed by the user.</summary>
		JsonArray FriendStatesJson(IEnumerable<int> userids)
		{
			return new JsonArray(userids.Distinct().Select(id => (JsonNode)new JsonObject { ["userid"] = id, ["friend_state"] = S.Home.follow_userids.Contains(id) ? 1 : 0 }).ToArray());
		}

		/// <summary>A partner's deck as a deck view and its copy read it: its support (Const.SUPPORT_DECK_CARD_MAX) and sphere slots (Const.DECK_SPHR_MAX) there, empty.</summary>
		static JsonObject PartnerDeckViewJson(JsonNode p)
		{
			var o = PartnerDeckJson(p);
			o["support_deck"] = new JsonArray(Enumerable.Range(0, 10).Select(i => (JsonNode)new JsonObject { ["cardid"] = 0, ["lv"] = 0, ["skill_lv"] = Empty(), ["love"] = 0, ["hp"] = 0, ["atkp"] = 0, ["intp"] = 0, ["mndp"] = 0, ["fame"] = 0 }).ToArray());
			o["sphrs"] = new JsonArray(Enumerable.Range(0, 3).Select(i => (JsonNode)new JsonObject { ["sphrid"] = 0, ["lv"] = 0 }).ToArray());
			return o;
		}

		/// <summary>The day's clear ranking of a boss: list k holds each rank's k-th party deck (DefeatRanking reads a rank's party across the lists).</summary>
		ProtocolReply DailyClearRankShow(JsonObject r)
		{
			var boss = S.TeamBoss(Int(r, "bossid"));
			if (boss == null || boss["clears"] == null) return ProtocolReply.Error(ERR_GENERIC, "boss has no ranking");
			var clears = boss["clears"].AsArray();
			var lists = new JsonArray();
			for (int k = 0; k < 4; k++)
			{
				var ranks = new JsonArray();
				int rank = 0;
				foreach (var c in clears)
				{
					var leader = Partner((int)c["userid"]);
					ranks.Add(new JsonObject
					{
						["userid"] = (int)leader["userid"], ["name"] = (string)leader["name"], ["rank"] = ++rank,
						["partner_deck"] = PartnerDeckViewJson(Partner((int)c["party"][k])), ["deck_honorids"] = Empty(),
					});
				}
				lists.Add(new JsonObject { ["ranks"] = ranks });
			}
			var shown = clears.SelectMany(c => c["party"].AsArray().Select(id => Partner((int)id))).ToList();
			return ProtocolReply.Ok(new JsonObject { ["deck"] = lists, ["how_to_list"] = HowToListJson(shown), ["friend_state_list"] = FriendStatesJson(shown.Select(p => (int)p["userid"])) });
		}

		/// <summary>The party of the boss's first clear (its decks, one per arthur type); none for a boss no one has cleared.</summary>
		ProtocolReply TeamBattleClearDeckShow(JsonObject r)
		{
			var boss = S.TeamBoss(Int(r, "bossid"));
			if (boss == null) return ProtocolReply.Error(ERR_GENERIC, "boss not found");
			if (boss["clears"] == null) return ProtocolReply.Ok(new JsonObject { ["partner_deck"] = Empty(), ["how_to_list"] = Empty(), ["friend_state_list"] = Empty() });
			var party = boss["clears"][0]["party"].AsArray().Select(id => Partner((int)id)).ToList();
			return ProtocolReply.Ok(new JsonObject
			{
				["partner_deck"] = new JsonArray(party.Select(p => (JsonNode)PartnerDeckViewJson(p)).ToArray()), ["how_to_list"] = HowToListJson(party),
				["friend_state_list"] = FriendStatesJson(party.Select(p => (int)p["userid"])),
			});
		}

		/// <summary>A partner's rental deck (the partner list's deck view).</summary>
		ProtocolReply TeamBattleSoloPartnerRentalDeck(JsonObject r)
		{
			var p = Partner(Int(r, "userid"));
			if (p == null) return ProtocolReply.Error(ERR_GENERIC, "partner not found");
			return ProtocolReply.Ok(new JsonObject { ["partner_deck"] = new JsonArray(PartnerDeckViewJson(p)) });
		}

		// ---- team battle ----
		/// <summary>One list of partners per arthur type; each lists the partners of that type.</summary>
		ProtocolReply TeamBattleSoloPartnerShow(JsonObject r)
		{
			if (S.TeamBoss(Int(r, "bossid")) == null) return ProtocolReply.Error(ERR_GENERIC, "boss not found");
			var arthurs = new JsonArray();
			for (int t = 1; t <= 4; t++)
			{
				var ps = new JsonArray();
				foreach (var p in TeamMaster["partners"].AsArray().Where(x => (int)x["arthur_type"] == t)) ps.Add(PartnerJson(p));
				arthurs.Add(new JsonObject { ["arthur_type"] = t, ["partners"] = ps });
			}
			return ProtocolReply.Ok(new JsonObject { ["arthurs"] = arthurs });
		}

		/// <summary>A boss battle begins: the boss's BP (half of it in a room) and a tower floor's item are spent. Answers the refusal, or null.</summary>
		ProtocolReply BossStart(int bossid, bool room)
		{
			var boss = S.TeamBoss(bossid);
			if (boss == null) return ProtocolReply.Error(ERR_GENERIC, "boss not found");
			int bp = (int?)boss[room ? "bp_use_half" : "bp_use"] ?? 0;
			if (S.User.bp < bp) return ProtocolReply.Error(ERR_NOTENOUGH_BP, "not enough BP");
			// A tower floor is entered with its item (item_use of itemid), while the losses allowed (lose_count_max) are not used up.
			var tower = TeamMaster["tower"];
			if (tower["floors"].AsArray().Any(f => (int)f["bossid"] == bossid) && S.Team.tower_lose_count >= (int)tower["lose_count_max"])
				return ProtocolReply.Error(ERR_TOWER_STATE_INVALID, "You have lost as many times as the tower allows.");
			int use = (int?)boss["item_use"] ?? 0;
			var key = S.User.items.FirstOrDefault(x => x.itemid == ((int?)boss["itemid"] ?? 0));
			if (use > 0 && (key == null || key.num < use)) return ProtocolReply.Error(ERR_GENERIC, "not enough items to enter the floor");
			if (use > 0) key.num -= use;
			S.User.bp -= bp;
			S.Team.playing_bossid = bossid;
			return null;
		}

		/// <summary>Starts a boss (or tower floor) battle: spends the boss's BP; the partners chosen come back as decks.</summary>
		ProtocolReply TeamBattleSoloStart(JsonObject r)
		{
			int bossid = Int(r, "bossid");
			var refused = BossStart(bossid, false);
			if (refused != null) return refused;
			S.Team.roomid = 0;
			m_battle.Begin();
			var picks = (r["partner_deck_selects"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(x => Int(x, "userid")).ToList();
			var decks = new JsonArray();
			foreach (var p in TeamMaster["partners"].AsArray().Where(x => picks.Count == 0 || picks.Contains((int)x["userid"]))) decks.Add(PartnerDeckJson(p));
			if (decks.Count == 0) foreach (var p in TeamMaster["partners"].AsArray()) decks.Add(PartnerDeckJson(p));
			return ProtocolReply.Ok(BattleStartJson(new JsonObject { ["partner_deck"] = decks, ["how_to_list"] = Empty(), ["friend_state_list"] = Empty() }, bossid, Int(r, "deck_arthur_type")));
		}

		/// <summary>The end of a boss battle (solo or room): a clear gives the boss's rewards and meets the challenges its end
		/// request (a solo's; a room's result carries none) shows; a tower floor cleared opens the next floor, a loss adds a lose mark.</summary>
		ProtocolReply TeamBattleEnd(int bossid, bool clear, JsonObject end)
		{
			if (bossid == 0 || bossid != S.Team.playing_bossid) return ProtocolReply.Error(ERR_GENERIC, "boss not playing");
			var boss = S.TeamBoss(bossid);
			S.Team.playing_bossid = 0;
			var cards = new List<Card>(); var sphrs = new List<Sphr>(); var items = new List<Item>();
			var rewards = new JsonArray(); var challenges = Empty();
			var floor = TeamMaster["tower"]["floors"].AsArray().FirstOrDefault(f => (int)f["bossid"] == bossid);
			if (clear)
			{
				rewards = S.GiveAll(boss["rewards"], cards, sphrs, items);
				if (!S.Team.cleared_bossids.Contains(bossid)) S.Team.cleared_bossids.Add(bossid);
				if (end != null) challenges = MeetChallenges(boss, end);
			}
			if (floor != null)
			{
				S.Team.tower_last_battle_floor = (int)floor["floor"];
				S.Team.tower_history.Add(clear ? 1 : 0);
				if (clear && (int)floor["floor"] == S.Team.tower_floor) S.Team.tower_floor++;
				if (!clear) S.Team.tower_lose_count++;
			}
			var stage = clear ? StageOfBoss(bossid) : null;
			var stageQuest = stage != null ? new JsonArray(StageQuestResult(stage, cards, sphrs, items)) : Empty();
			var deck = S.User.decks.FirstOrDefault(d => d.is_active != 0) ?? S.User.decks.FirstOrDefault();
			var deckCards = new JsonArray();
			if (deck != null) foreach (var c in S.User.cards.Where(c => deck.card_uniqid.Contains(c.uniqid))) deckCards.Add(S.CardJson(c));
			var newCards = new JsonArray(); foreach (var c in cards) newCards.Add(S.CardJson(c));
			var newSphrs = new JsonArray(); foreach (var s in sphrs) newSphrs.Add(S.SphrJson(s));
			var newItems = new JsonArray(); foreach (var it in items.Distinct()) newItems.Add(S.ItemJson(it));
			return ProtocolReply.Ok(new JsonObject
			{
				["is_clear"] = clear ? 1 : 0, ["user"] = S.UserJson(), ["result_rewards"] = rewards, ["clear_rewards"] = Empty(), ["fame_rewards"] = Empty(),
				["host_rewards"] = Empty(), ["score_rewards"] = Empty(), ["challenge_rewards"] = Empty(), ["deck_cards"] = deckCards, ["new_cards"] = newCards,
				["new_stack_cards"] = Empty(), ["new_items"] = newItems, ["new_sphrs"] = newSphrs, ["new_buddys"] = Empty(), ["members"] = Empty(),
				["members_is_online"] = Empty(), ["is_rookie_bonus"] = 0, ["unlock_notice"] = Empty(), ["bonus_fame_add"] = 0, ["stage_quest"] = stageQuest,
				["scene_transition"] = clear ? StageTransition(bossid) : Empty(), ["auto_fusion_result"] = Empty(), ["auto_loveup_result"] = Empty(), ["challenge_results"] = challenges,
			});
		}

		/// <summary>The stage (of the stage quest) whose stage-quest group holds the boss; null for others.</summary>
		JsonObject StageOfBoss(int bossid)
		{
			var st = More["stage_quest"]["stages"].AsArray().FirstOrDefault(x => TeamMaster["groups"].AsArray().Any(g => (int)g["boss_groupid"] == (int)x["boss_groupid"]
				&& (int)g["stage_type"] == 11 && g["bosses"].AsArray().Any(b => (int)b["bossid"] == bossid)));
			return st != null ? st.AsObject() : null;
		}

		/// <summary>A room battle's result names the room's members (the user, MYSELF 7, and the partners who filled it, as
		/// the battle server seated them), each with the user's follow of him (FOLLOW 1 or OTHER 0).</summary>
		ProtocolReply RoomMembers(ProtocolReply end)
		{
			if (end.ResCode != 0) return end;
			var leader = S.LeaderCard();
			var members = new JsonArray(new JsonObject
			{
				["userid"] = S.User.userid, ["name"] = S.User.name, ["arthur_type"] = S.User.active_arthur_type, ["is_burst"] = 0, ["lv"] = S.User.lv, ["deck_rank"] = 0,
				["state"] = 7, ["leader_cardid"] = leader != null ? leader.cardid : 0, ["leader_card_lv"] = leader != null ? leader.lv : 0, ["leader_card_fame"] = 0,
				["last_login_time"] = GameState.Now, ["comment"] = S.User.comment, ["pvp_point"] = 0, ["is_first_matching"] = 0, ["is_rookie_bonus"] = 0, ["deck_honorids"] = Empty(),
			});
			foreach (var p in S.TeamMaster["partners"].AsArray().Take(BattleServerStandIn.ROOM_MEMBER_MAX - 1))
				members.Add(new JsonObject
				{
					["userid"] = (int)p["userid"], ["name"] = (string)p["name"], ["arthur_type"] = (int)p["arthur_type"], ["is_burst"] = 0, ["lv"] = (int)p["lv"],
					["deck_rank"] = (int)p["deck_rank"], ["state"] = S.Home.follow_userids.Contains((int)p["userid"]) ? 1 : 0, ["leader_cardid"] = (int)p["deck"][0],
					["leader_card_lv"] = 1, ["leader_card_fame"] = 0, ["last_login_time"] = GameState.Now, ["comment"] = "", ["pvp_point"] = 0,
					["is_first_matching"] = 0, ["is_rookie_bonus"] = 0, ["deck_honorids"] = Empty(),
				});
			end.Body["members"] = members;
			return end;
		}

		/// <summary>A stage boss won leads back to its stage (the stage quest whose stage-quest group holds the boss); others to no scene.</summary>
		JsonArray StageTransition(int bossid)
		{
			var q = More["stage_quest"];
			var st = StageOfBoss(bossid);
			if (st == null) return Empty();
			return new JsonArray(new JsonObject { ["stageid"] = (int)st["stageid"], ["stage_areaid"] = (int)q["areaid"], ["bossid"] = bossid, ["is_owner"] = 1, ["is_solo"] = 1, ["towerid"] = 0, ["tower_floor"] = 0 });
		}

		/// <summary>A paid continue: spends coins (free ones first).</summary>
		ProtocolReply TeamBattleSoloContinue(JsonObject r)
		{
			if (S.Team.playing_bossid == 0) return ProtocolReply.Error(ERR_GENERIC, "no battle playing");
			int price = (int)TeamMaster["battle"]["continue_coin"];
			if (S.User.coin + S.User.coin_free < price) return ProtocolReply.Error(ERR_NOTENOUGH_COIN, "not enough coins");
			int free = Math.Min(S.User.coin_free, price);
			S.User.coin_free -= free; S.User.coin -= price - free;
			Note("battle continued for " + price + " coins (coins " + (S.User.coin + S.User.coin_free) + ")");
			m_battle.Begin();
			return ProtocolReply.Ok(new JsonObject { ["coin"] = S.User.coin, ["coin_free"] = S.User.coin_free, ["free_continue_remain"] = 0 });
		}

		/// <summary>Creating a room (create) or entering the one found (enter): half the BP spent; the reply hands out the battle server and its pass.</summary>
		ProtocolReply RoomJoin(JsonObject r, bool create)
		{
			int bossid = create ? Int(r, "bossid") : S.Team.search_bossid;
			if (!create && Long(r, "roomid") != S.Team.next_roomid) return ProtocolReply.Error(ERR_GENERIC, "room not found");
			var refused = BossStart(bossid, true);
			if (refused != null) return refused;
			S.Team.roomid = create ? ++S.Team.next_roomid : Long(r, "roomid");
			return ProtocolReply.Ok(BattleStartJson(new JsonObject { ["roomid"] = S.Team.roomid, ["battlesv"] = BattleServer.Pass(S.Team.roomid, S.User.userid, RoomKind.Team, S.DeckOf(Int(r, "deck_arthur_type"), Int(r, "deck_arthur_type_idx"))) }, bossid, Int(r, "deck_arthur_type")));
		}

		/// <summary>One room waits, made by the first partner (in his arthur type's slot of the four), on the boss asked for (or the first boss of
		/// the group asked for, or of the first group of the search asked for, or of the first group); its group holds that boss alone (a room's row
		/// and a guest's room read the first boss of it, TeamLoListItem.cs:244, TeamRoom.cs:420). It has no password: a search with one finds no room.</summary>
		ProtocolReply TeamBattleMultiRoomSearch(JsonObject r)
		{
			var groups = TeamMaster["groups"].AsArray();
			var g = groups.FirstOrDefault(x => x["bosses"].AsArray().Any(b => (int)b["bossid"] == Int(r, "bossid"))) ?? groups.FirstOrDefault(x => (int)x["boss_groupid"] == Int(r, "boss_groupid"))
				?? groups.FirstOrDefault(x => (int)x["searchid"] == Int(r, "searchid")) ?? groups[0];
			var boss = g["bosses"].AsArray().FirstOrDefault(b => (int)b["bossid"] == Int(r, "bossid")) ?? g["bosses"][0];
			S.Team.search_bossid = (int)boss["bossid"];
			var owner = TeamMaster["partners"][0];
			var group = GroupJson(g);
			group["bosses"] = new JsonArray(BossJson(boss));
			var room = new JsonObject
			{
				["roomid"] = S.Team.next_roomid, ["bossid"] = S.Team.search_bossid, ["owner"] = PartnerJson(owner), ["owner_leader_card_fame"] = 0,
				["need_deck_rank"] = 0, ["need_hp"] = 0, ["need_fame"] = 0, ["comment"] = "", ["boss_group"] = group,
				["entry_users"] = new JsonArray(Enumerable.Range(1, 4).Select(t => (JsonNode)new JsonObject { ["userid"] = t == (int)owner["arthur_type"] ? (int)owner["userid"] : 0, ["is_burst"] = 0 }).ToArray()),
			};
			var search = new JsonArray();
			foreach (var s in TeamMaster["search_datas"].AsArray()) search.Add(s.DeepClone());
			return ProtocolReply.Ok(GroupsJson(new JsonObject { ["rooms"] = Str(r, "pass") == "" ? new JsonArray(room) : new JsonArray(), ["search_datas"] = search }));
		}

		/// <summary>The room found is held for the user while it decides (reserve), or let go (cancel).</summary>
		ProtocolReply RoomReserve(JsonObject r, bool reserve)
		{
			long id = Long(r, "roomid");
			if (id != (reserve ? S.Team.next_roomid : S.Team.reserved_roomid) || id == 0) return ProtocolReply.Error(-3208, "room not found"); // TEAMBATTLE_ROOM_NOT_FOUND
			S.Team.reserved_roomid = reserve ? id : 0;
			return ProtocolReply.Ok(reserve ? new JsonObject { ["reserve_limit_time"] = GameState.Now + 60 } : null);
		}

		// ---- tower ----
		/// <summary>The tower's floors with their bosses; the floor to challenge (0 once every floor is cleared), the last one fought and the lose marks.</summary>
		ProtocolReply TowerQuestShow(JsonObject r)
		{
			var t = TeamMaster["tower"];
			if (Int(r, "towerid") != (int)t["towerid"]) return ProtocolReply.Error(ERR_GENERIC, "tower not open");
			var floors = new JsonArray();
			foreach (var f in t["floors"].AsArray())
			{
				var clear = new JsonArray();
				foreach (var rw in f["rewards"].AsArray()) clear.Add(S.RewardJson(GameState.RewardOf(rw)));
				floors.Add(new JsonObject { ["rank"] = (int)f["rank"], ["floor"] = (int)f["floor"], ["boss"] = BossJson(f), ["clear_rewards"] = clear, ["itemid"] = (int)f["itemid"], ["item_use"] = (int)f["item_use"] });
			}
			// the ranks reached: those of the floors up to the floor to challenge (the game lists each but the current one as past)
			var ranks = new JsonArray();
			foreach (var k in t["ranks"].AsArray())
				if (t["floors"].AsArray().Any(f => (int)f["rank"] == (int)k["rank"] && (int)f["floor"] <= S.Team.tower_floor)) ranks.Add(k.DeepClone());
			var win = new JsonArray(); var lose = new JsonArray();
			// the last battle's outcome (the tower plays a win's or a loss's effect for it); a loss's count is the losses
			// before it (the tower draws those, then the cross of the mark it adds)
			int n = S.Team.tower_history.Count;
			if (n > 0 && S.Team.tower_history[n - 1] == 1) win.Add(new JsonObject { ["is_rank_up"] = 0, ["lose_count"] = S.Team.tower_lose_count });
			else if (n > 0) lose.Add(new JsonObject { ["lose_count"] = S.Team.tower_lose_count - 1 });
			return ProtocolReply.Ok(new JsonObject
			{
				["win"] = win, ["lose"] = lose, ["floor"] = t["floors"].AsArray().Any(f => (int)f["floor"] == S.Team.tower_floor) ? S.Team.tower_floor : 0, ["last_battle_floor"] = S.Team.tower_last_battle_floor,
				["lose_count_now"] = S.Team.tower_lose_count, ["lose_count_max"] = (int)t["lose_count_max"], ["ranks"] = ranks, ["floors"] = floors,
				["all_clear_text"] = (string)t["all_clear_text"],
			});
		}

		ProtocolReply TowerRankingShow(JsonObject r)
		{
			var t = TeamMaster["tower"];
			if (Int(r, "towerid") != (int)t["towerid"]) return ProtocolReply.Error(ERR_GENERIC, "tower not open");
			var a = new JsonArray();
			int n = 0;
			foreach (var k in t["ranking"].AsArray())
			{
				var rank = t["ranks"].AsArray().FirstOrDefault(x => (int)x["rank"] == (int)k["rank"]);
				a.Add(new JsonObject
				{
					["rank_number"] = ++n, ["userid"] = (int)k["userid"], ["lv"] = (int)k["lv"], ["name"] = (string)k["name"], ["rank"] = (int)k["rank"],
					["floor"] = (int)k["floor"], ["score"] = (int)k["score"], ["rank_name"] = rank != null ? (string)rank["rank_name"] : "",
					["leader_cardid"] = (int)k["leader_cardid"], ["leader_card_lv"] = 1, ["leader_card_love"] = 0, ["leader_card_fame"] = 0,
				});
			}
			return ProtocolReply.Ok(new JsonObject { ["ranking"] = a });
		}

		// ---- PvP ----
		/// <summary>A battle against the NPC rival (its attack is its atkp), played out here: the reply carries its result commands, turn by turn, and the points before and after.</summary>
		ProtocolReply PvpStart2(JsonObject r)
		{
			// The decks sent (one an arthur type) hold the user's cards only, and one is the selected arthur's (PVP_VERIFY).
			var mine = (r["pvp_my_deck"] as JsonArray ?? Empty()).OfType<JsonObject>().ToList();
			if (!mine.Any(d => Int(d, "arthur_type") == Int(r, "select_arthur_type")) || mine.SelectMany(d => Longs(d, "card_uniqid")).Any(id => id != 0 && !S.User.cards.Any(c => c.uniqid == id)))
				return ProtocolReply.Error(-3800, "pvp decks not the user's");
			var pvp = TeamMaster["pvp"];
			var cmds = new JsonArray();
			string[] turn = { "PVP_TURN_PHASE", "PVP_USER_PHASE", "CPU_CARD_PLAY", "PVP_USER_ATTACK" };
			string end = m_battle.Play("PVP_INIT");
			cmds.Add(new JsonObject { ["input_api"] = m_battle.Api("PVP_INIT"), ["result_cmd"] = end });
			m_battle.EnemyAttack = (int)pvp["enemy"]["atkp"];
			for (int i = 0; i < (int)pvp["turn_max"] && !m_battle.Over; i++)
				foreach (var api in turn)
					if (api != "CPU_CARD_PLAY") cmds.Add(new JsonObject { ["input_api"] = m_battle.Api(api), ["result_cmd"] = m_battle.Play(api) });
					// Each member's card play (the game's replay waits for one of each): a pass; the rival's first member hits.
					else for (int m = 1; m <= 8; m++) cmds.Add(new JsonObject { ["input_api"] = m_battle.Api(api), ["result_cmd"] = m_battle.Pass(m) + (m == 5 ? m_battle.Play(api) : "") });
			bool win = m_battle.UserWon;
			var reply = PvpResult(win);
			var o = (JsonObject)reply.Body;
			S.Team.pvp_played = (JsonObject)o.DeepClone();
			var e = pvp["enemy"];
			var cards = new JsonArray();
			foreach (var c in e["deck"].AsArray()) cards.Add(new JsonObject { ["cardid"] = (int)c, ["lv"] = 1, ["fame"] = 0, ["love"] = 0 });
			o["btluid"] = 1; o["fieldid"] = (int)pvp["fieldid"]; o["gimmickid"] = 0; o["cost_initial"] = (int)TeamMaster["battle"]["cost_initial"];
			o["turn_max"] = (int)pvp["turn_max"]; o["seed"] = (int)TeamMaster["battle"]["seed"]; o["hold_max"] = (int)TeamMaster["battle"]["hold_max"];
			o["enemy_info"] = new JsonObject { ["userid"] = (int)e["userid"], ["name"] = (string)e["name"], ["pvp_point"] = (int)pvp["pvp_point"], ["state"] = 0, ["last_login_time"] = 0, ["comment"] = "" };
			// The rival's four arthurs (one deck each, ENEMY1..4, each of its arthur type's job as the game sets a deck's: DeckUtility.cs:25, PvPMgr.cs:499), as the battle server's rival has.
			var decks = new JsonArray();
			for (int t = 1; t <= 4; t++)
				decks.Add(new JsonObject
				{
					["arthur_type"] = t, ["job_type"] = t, ["is_burst"] = 0, ["lv"] = (int)e["lv"], ["hp"] = (int)e["hp"],
					["atkp"] = (int)e["atkp"], ["intp"] = (int)e["intp"], ["mndp"] = (int)e["mndp"], ["leader_card_idx"] = 0, ["cards"] = cards.DeepClone(),
					["support_cards"] = Empty(), ["sphrs"] = Empty(), ["avatars"] = AvatarJson(), ["buddys"] = NoBuddies(),
				});
			o["pvp_enemy_deck"] = decks;
			o["pvp_my_costumeid"] = new JsonArray(Enumerable.Range(1, 4).Select(t => (JsonNode)((int?)UserAvatarJson(t)["costumeid"])).ToArray()); o["result_cmds"] = cmds; o["deck_honorids"] = Empty(); o["enemy_deck_honorids"] = Empty();
			return reply;
		}

		/// <summary>Points move by the win or lose amount; a win gives the PvP rewards.</summary>
		ProtocolReply PvpResult(bool win)
		{
			var pvp = TeamMaster["pvp"];
			int before = S.Team.pvp_point;
			S.Team.pvp_point = Math.Max(0, before + (win ? (int)pvp["win_point"] : -(int)pvp["lose_point"]));
			Note("pvp " + (win ? "won" : "lost") + ": points " + before + " -> " + S.Team.pvp_point);
			if (win) S.GiveAll(pvp["rewards"], new List<Card>(), new List<Sphr>(), new List<Item>());
			S.Team.roomid = 0;
			return ProtocolReply.Ok(new JsonObject { ["result"] = win ? 1 : 0, ["bf_pvp_point"] = before, ["af_pvp_point"] = S.Team.pvp_point, ["challenge"] = 0 });
		}

		/// <summary>Online PvP: a room on the battle server, where the rival is the NPC; roomid 0 has the game make it (its host, the side the battle server plays).</summary>
		ProtocolReply PvpOnlineEntry(JsonObject r)
		{
			int t = Int(r, "arthur_type");
			var idx = Longs(r, "deck_idx");
			if (t < 1 || t > idx.Count || !S.User.decks.Any(d => d.arthur_type == t && d.idx == idx[t - 1])) return ProtocolReply.Error(-3800, "no such deck"); // PVP_VERIFY
			S.Team.roomid = ++S.Team.next_roomid;
			return ProtocolReply.Ok(new JsonObject
			{
				["result"] = 0, ["fieldid"] = (int)TeamMaster["pvp"]["fieldid"], ["turn_max"] = (int)TeamMaster["pvp"]["turn_max"],
				["pvpsv"] = BattleServer.Pass(S.Team.roomid, S.User.userid, RoomKind.PvP, idx.Select((x, i) => S.DeckOf(i + 1, (int)x)).ToArray()), ["roomid"] = 0,
			});
		}

		// ---- team race ----
		ProtocolReply TeamRaceShow(JsonObject r)
		{
			var race = TeamMaster["race"];
			var rewards = new JsonArray();
			foreach (var rw in race["rewards"].AsArray()) rewards.Add(new JsonObject { ["type"] = 0, ["reward"] = S.RewardJson(GameState.RewardOf(rw)) });
			return ProtocolReply.Ok(new JsonObject
			{
				["rating"] = S.Team.race_rating,
				["race"] = new JsonObject
				{
					["race_groupid"] = (int)race["race_groupid"], ["name"] = (string)race["name"], ["rating"] = S.Team.race_rating, ["rating_name"] = (string)race["rating_names"][S.Team.race_rating],
					["pictid"] = (int)race["pictid"], ["open_url"] = BaseUrl + (string)race["open_url"], ["rewards"] = rewards, ["start_time"] = GameState.Now - 3600, ["end_time"] = GameState.Now + 86400,
				},
			});
		}

		/// <summary>Entering the race: a room is made on the battle server (is_create 1) for the floor.</summary>
		ProtocolReply TeamRaceEntry(JsonObject r)
		{
			if (!S.User.decks.Any(d => d.arthur_type == Int(r, "deck_arthur_type") && d.idx == Int(r, "deck_arthur_type_idx"))) return ProtocolReply.Error(ERR_GENERIC, "no such deck");
			S.Team.roomid = ++S.Team.next_roomid;
			return ProtocolReply.Ok(new JsonObject
			{
				["is_create"] = 1, ["floorid"] = (int)TeamMaster["race"]["floorid"], ["roomid"] = S.Team.roomid,
				["racesv"] = BattleServer.Pass(S.Team.roomid, S.User.userid, RoomKind.Race, S.DeckOf(Int(r, "deck_arthur_type"), Int(r, "deck_arthur_type_idx"))),
			});
		}

		/// <summary>The race's end: the rating moves by the win or lose amount, a win to a better (lower) one, within the ratings named; a win gives the race rewards.</summary>
		ProtocolReply TeamRaceResult(JsonObject r)
		{
			var race = TeamMaster["race"];
			if (Long(r, "floorid") != (int)race["floorid"] || S.Team.roomid == 0) return ProtocolReply.Error(ERR_GENERIC, "race not played");
			bool win = BattleServer.Won(S.Team.roomid);
			long room = S.Team.roomid;
			int before = S.Team.race_rating;
			S.Team.race_rating = Math.Min(race["rating_names"].AsArray().Count - 1, Math.Max(0, before + (win ? -(int)race["win_rating"] : (int)race["lose_rating"])));
			Note("race " + (win ? "won" : "lost") + ": rating " + before + " -> " + S.Team.race_rating);
			var rewards = new JsonArray();
			if (win)
			{
				S.GiveAll(race["rewards"], new List<Card>(), new List<Sphr>(), new List<Item>());
				// each given for the win (TEAMRACE_RESULT_REWARD_TYPE WIN 1: Result names a reward's condition by it)
				foreach (var rw in race["rewards"].AsArray()) rewards.Add(new JsonObject { ["type"] = 1, ["reward"] = S.RewardJson(GameState.RewardOf(rw)) });
			}
			S.Team.roomid = 0;
			return ProtocolReply.Ok(new JsonObject
			{
				["my_roomid"] = room, ["old_rating"] = before, ["new_rating"] = S.Team.race_rating, ["user"] = S.UserJson(), ["members"] = Empty(), ["rewards"] = rewards,
			});
		}
	}
}
