// Stand-in for the game server's sub, event and team-battle story, explore and stage quest methods: each answers from GameState (data/story_more.json) and changes it as the request asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		partial void AddStory()
		{
			m_methods["StorySubShow"] = r => ProtocolReply.Ok(new JsonObject { ["characters"] = SubCharactersJson() });
			m_methods["StoryEventShow"] = r => ProtocolReply.Ok(new JsonObject { ["events"] = EventsJson() });
			m_methods["StoryEventUnlock"] = StoryEventUnlock;
			m_methods["StorySubStart"] = StorySubStart;
			m_methods["StorySubEnd"] = StorySubEnd;
			m_methods["StoryTeamBattleStart"] = StoryTeamBattleStart;
			m_methods["StoryTeamBattleEnd"] = StoryTeamBattleEnd;
			m_methods["ExploreStart"] = ExploreStart;
			m_methods["ExploreEnd"] = ExploreEnd;
			m_methods["StageQuestShow"] = StageQuestShow;
		}

		JsonObject More { get { return S.StoryMore; } }

		// ---- sub and event stories ----
		IEnumerable<JsonObject> SubStories()
		{
			foreach (var ch in More["characters"].AsArray())
				foreach (var sec in ch["sections"].AsArray())
					foreach (var st in sec["stories"].AsArray())
						yield return st.AsObject();
		}

		IEnumerable<JsonObject> EventStories()
		{
			foreach (var ev in More["events"].AsArray())
				foreach (var st in ev["stories"].AsArray())
					yield return st.AsObject();
		}

		/// <summary>StorySubInfo: state_flag bits as StorySubInfoEx reads them: CLEAR 1, LOCK 2, BATTLE 3, EVENT LOCK 4.</summary>
		JsonObject SubInfoJson(JsonObject st, bool eventLocked)
		{
			int id = (int)st["story_subid"];
			int flag = S.ClearedSubIds.Contains(id) ? 1 << 1 : 0;
			if ((bool?)st["battle"] ?? false) flag |= 1 << 3;
			if (S.User.lv < ((int?)st["unlock_lv"] ?? 0)) flag |= 1 << 2;
			if (eventLocked) flag |= 1 << 4;
			return new JsonObject
			{
				["story_subid"] = id, ["state_flag"] = flag, ["title"] = (string)st["title"], ["unlock_text"] = (string)st["unlock_text"],
				["feature_reward"] = S.RewardJson(null),
			};
		}

		JsonArray SubCharactersJson()
		{
			var chars = new JsonArray();
			foreach (var ch in More["characters"].AsArray())
			{
				var secs = new JsonArray();
				foreach (var sec in ch["sections"].AsArray())
				{
					var sts = new JsonArray();
					foreach (var st in sec["stories"].AsArray()) sts.Add(SubInfoJson(st.AsObject(), false));
					secs.Add(new JsonObject
					{
						["story_sub_sectionid"] = (int)sec["story_sub_sectionid"], ["story_sub_section_type"] = (int)sec["story_sub_section_type"],
						["section_title"] = (string)sec["section_title"], ["pictid"] = (int)sec["pictid"], ["stories"] = sts,
					});
				}
				chars.Add(new JsonObject { ["story_main_charaid"] = (int)ch["story_main_charaid"], ["name"] = (string)ch["name"], ["pictid"] = (int)ch["pictid"], ["sections"] = secs });
			}
			return chars;
		}

		JsonArray EventsJson()
		{
			var evs = new JsonArray();
			foreach (var ev in More["events"].AsArray())
			{
				var sts = new JsonArray();
				foreach (var st in ev["stories"].AsArray())
				{
					var o = st.AsObject();
					bool locked = !S.UnlockedEventSubIds.Contains((int)o["story_subid"]);
					var mats = new JsonArray();
					foreach (var m in (o["materials"] ?? new JsonArray()).AsArray())
						mats.Add(new JsonObject { ["pay_type"] = S.PayCode((string)m["pay_type"]), ["pay_typeid"] = (int)m["pay_typeid"], ["price"] = (int)m["price"] });
					var info = new JsonObject { ["sub"] = SubInfoJson(o, locked) };
					if (locked && mats.Count > 0) info["materials"] = mats;
					sts.Add(info);
				}
				evs.Add(new JsonObject { ["story_eventid"] = (int)ev["story_eventid"], ["name"] = (string)ev["name"], ["pictid"] = (int)ev["pictid"], ["stories"] = sts });
			}
			return evs;
		}

		/// <summary>StoryEventUnlock: pays the event story's materials (gold or items) and opens it; one without materials is refused.</summary>
		ProtocolReply StoryEventUnlock(JsonObject r)
		{
			int id = Int(r, "story_subid");
			var st = EventStories().FirstOrDefault(x => (int)x["story_subid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "no such event story");
			if (S.UnlockedEventSubIds.Contains(id)) return ProtocolReply.Error(ERR_GENERIC, "event story already open");
			var mats = (st["materials"] ?? new JsonArray()).AsArray();
			if (mats.Count == 0) return ProtocolReply.Error(ERR_GENERIC, "event story without materials: it can't be unlocked");
			foreach (var m in mats)
			{
				string pay = (string)m["pay_type"];
				int price = (int)m["price"];
				bool enough = pay == "GOLD" ? S.User.gold >= price : pay == "ITEM" && S.User.items.Any(it => it.itemid == (int)m["pay_typeid"] && it.num >= price);
				if (!enough) return ProtocolReply.Error(pay == "GOLD" ? ERR_NOTENOUGH_GOLD : ERR_GENERIC, "not enough " + pay);
			}
			var items = new JsonArray();
			foreach (var m in mats)
			{
				if ((string)m["pay_type"] == "GOLD") { S.User.gold -= (int)m["price"]; continue; }
				var it = S.User.items.First(x => x.itemid == (int)m["pay_typeid"]);
				it.num -= (int)m["price"];
				items.Add(S.ItemJson(it));
			}
			S.UnlockedEventSubIds.Add(id);
			return ProtocolReply.Ok(new JsonObject { ["user"] = S.UserJson(), ["items"] = items, ["events"] = EventsJson() });
		}

		/// <summary>StorySubStart: a sub story, or an event story once unlocked, begins; its AP is spent.</summary>
		ProtocolReply StorySubStart(JsonObject r)
		{
			int id = Int(r, "story_subid");
			var st = SubStories().Concat(EventStories().Where(x => S.UnlockedEventSubIds.Contains((int)x["story_subid"])))
				.FirstOrDefault(x => (int)x["story_subid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "story not open");
			if (S.User.cards.Count >= S.User.card_max) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "card box full");
			var err = SpendAp((int?)st["ap"] ?? 0);
			if (err != null) return err;
			S.PlayingSubId = id;
			return ProtocolReply.Ok(StoryBattleStartJson());
		}

		ProtocolReply StorySubEnd(JsonObject r)
		{
			int id = S.PlayingSubId;
			var st = SubStories().Concat(EventStories()).FirstOrDefault(x => (int)x["story_subid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "no story playing");
			S.PlayingSubId = 0;
			bool first = Int(r, "is_clear") != 0 && !S.ClearedSubIds.Contains(id);
			if (first) S.ClearedSubIds.Add(id);
			return ProtocolReply.Ok(StoryEndJson(first ? ClearRewards(st) : null, new JsonArray()));
		}

		/// <summary>StoryTeamBattleInfo of the group's team-battle stories (story_more.json names each one's group); state_flag bits as
		/// StoryTeamBattleStateBit names them: DEFAULT (1) while unread, CLEARED (2) once read.</summary>
		JsonArray TeamBattleStoriesJson(int groupid)
		{
			var a = new JsonArray();
			foreach (var st in More["teambattle_stories"].AsArray().Where(x => (int?)x["boss_groupid"] == groupid))
				a.Add(new JsonObject
				{
					["story_teambattleid"] = (int)st["story_teambattleid"], ["talkid"] = (int)st["talkid"], ["title"] = (string)st["title"], ["is_lock"] = 0,
					["state_flag"] = S.ClearedTeamBattleStoryIds.Contains((int)st["story_teambattleid"]) ? 1 << 1 : 1 << 0,
					["unlock"] = new JsonObject { ["name"] = "", ["difficulty"] = "", ["story_tab_name"] = "", ["story_sectionid"] = 0, ["story_section_title"] = "", ["story_title"] = "", ["story_sub_title"] = "" },
				});
			return a;
		}

		ProtocolReply StoryTeamBattleStart(JsonObject r)
		{
			int id = Int(r, "story_teambattleid");
			var st = More["teambattle_stories"].AsArray().FirstOrDefault(x => (int)x["story_teambattleid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "no such team-battle story");
			var err = SpendAp((int?)st["ap"] ?? 0);
			if (err != null) return err;
			S.PlayingTeamBattleStoryId = id;
			return ProtocolReply.Ok(StoryBattleStartJson());
		}

		/// <summary>StoryTeamBattleEnd: the story was read to its end; a first read gives its rewards.</summary>
		ProtocolReply StoryTeamBattleEnd(JsonObject r)
		{
			int id = S.PlayingTeamBattleStoryId;
			var st = More["teambattle_stories"].AsArray().FirstOrDefault(x => (int)x["story_teambattleid"] == id);
			if (st == null) return ProtocolReply.Error(ERR_GENERIC, "no story playing");
			S.PlayingTeamBattleStoryId = 0;
			bool first = !S.ClearedTeamBattleStoryIds.Contains(id);
			if (first) S.ClearedTeamBattleStoryIds.Add(id);
			var o = StoryEndJson(first ? ClearRewards(st.AsObject()) : null, new JsonArray());
			o["burst_unlock"] = new JsonArray();
			return ProtocolReply.Ok(o);
		}

		ProtocolReply SpendAp(int ap)
		{
			if (S.User.ap < ap) return ProtocolReply.Error(ERR_NOTENOUGH_AP, "not enough AP");
			S.User.ap -= ap;
			return null;
		}

		/// <summary>The start reply of a story (main, sub, team-battle): seed and the battle's opening numbers.</summary>
		JsonObject StoryBattleStartJson()
		{
			var b = S.Stories["battle"];
			m_battle.Begin();
			return new JsonObject
			{
				["seed"] = S.Pick(1 << 30), ["hp"] = (int)b["hp"], ["hp_max"] = (int)b["hp_max"], ["cost_initial"] = (int)b["cost_initial"],
				["burst_gauge_initial"] = (int)b["burst_gauge_initial"], ["hold_max"] = (int)b["hold_max"],
			};
		}

		/// <summary>A first clear's gold and exp, and friend points where the story gives them (levels follow the exp); null rewards means none.</summary>
		JsonArray ClearRewards(JsonObject st)
		{
			var rewards = new JsonArray();
			foreach (var rw in new[] { new Reward { type = "GOLD", num = (int?)st["reward_gold"] ?? 0 }, new Reward { type = "EXP", num = (int?)st["reward_exp"] ?? 0 }, new Reward { type = "FP", num = (int?)st["reward_fp"] ?? 0 } }.Where(x => x.num > 0))
			{
				S.Give(rw, new List<Card>(), new List<Sphr>(), new List<Item>());
				rewards.Add(S.ResultRewardJson(rw, new long[0], false));
			}
			while (S.User.exp >= S.LvExp(S.User.lv + 1)) S.User.lv++;
			return rewards;
		}

		/// <summary>The end reply of a story: user, clear_rewards (absent when none, as the client tells a result is needed) and unlock_notice.</summary>
		JsonObject StoryEndJson(JsonArray rewards, JsonArray unlockedStories)
		{
			var o = new JsonObject { ["user"] = S.UserJson(), ["is_clear_reward_in_present_box"] = 0 };
			if (rewards == null) return o;
			o["clear_rewards"] = rewards;
			o["new_cards"] = new JsonArray(); o["new_stack_cards"] = new JsonArray(); o["new_items"] = new JsonArray();
			o["new_sphrs"] = new JsonArray(); o["new_buddys"] = new JsonArray();
			o["unlock_notice"] = new JsonArray(new JsonObject { ["story"] = unlockedStories, ["battle"] = new JsonArray(), ["teambattle_story"] = new JsonArray() });
			return o;
		}

		// ---- explore ----
		/// <summary>ExploreStart: AP is spent and the run's events (treasure boxes, symbols) are drawn from the data.</summary>
		ProtocolReply ExploreStart(JsonObject r)
		{
			var ex = More["explore"];
			int arthur = Int(r, "arthur_type"), idx = Int(r, "deck_idx");
			if (!S.User.decks.Any(d => d.arthur_type == arthur && d.idx == idx)) return ProtocolReply.Error(ERR_GENERIC, "no such deck");
			if (S.User.cards.Count >= S.User.card_max) return ProtocolReply.Error(ERR_CARD_SIZE_OVER, "card box full");
			var err = SpendAp((int)ex["ap"]);
			if (err != null) return err;
			Note("explore: " + (int)ex["ap"] + " AP spent (AP " + S.User.ap + "/" + S.User.ap_max + ", one back every " + S.User.ap_heal_sec + " s)");
			S.ExploreEvents = new JsonArray();
			var events = new JsonArray();
			foreach (var ev in ex["events"].AsArray())
			{
				S.ExploreEvents.Add(ev.DeepClone());
				var o = new JsonObject();
				foreach (var kind in new[] { "treasureboxes", "symbols" })
				{
					if (ev[kind] == null) continue;
					var list = new JsonArray();
					foreach (var box in ev[kind].AsArray())
					{
						var rw = new JsonArray();
						foreach (var x in box["reward"].AsArray()) rw.Add(S.RewardJson(GameState.RewardOf(x)));
						var b = new JsonObject { ["reward"] = rw, ["bonus"] = new JsonArray() };
						if (kind == "treasureboxes") { b["talk_cardid"] = (int)box["talk_cardid"]; b["is_rare"] = (int)box["is_rare"]; }
						list.Add(b);
					}
					o[kind] = list;
				}
				events.Add(o);
			}
			var leader = S.LeaderCard();
			return ProtocolReply.Ok(new JsonObject
			{
				["ap"] = S.User.ap, ["ap_max"] = S.User.ap_max, ["ap_next_sec"] = GameState.NextSec(S.User.ap, S.User.ap_max, S.User.ap_heal_sec, S.User.ap_time), ["arthur_type"] = arthur,
				["leader_cardid"] = leader != null ? leader.cardid : 0, ["floor_rarity"] = (int)ex["floor_rarity"],
				["events"] = events, ["stage"] = ex["stage"].DeepClone(),
				["avatar"] = new JsonObject { ["costumeid"] = 0, ["avatar_partsids"] = new JsonArray() },
			});
		}

		/// <summary>ExploreEnd: the run's rewards are given and listed; the deck's cards come back as they are now.</summary>
		ProtocolReply ExploreEnd(JsonObject r)
		{
			if (S.ExploreEvents == null) return ProtocolReply.Error(ERR_GENERIC, "no explore under way");
			var newCards = new List<Card>(); var newSphrs = new List<Sphr>(); var newItems = new List<Item>();
			var results = new JsonArray();
			foreach (var ev in S.ExploreEvents)
				foreach (var kind in new[] { "treasureboxes", "symbols" })
					foreach (var box in (ev[kind] ?? new JsonArray()).AsArray())
						foreach (var x in box["reward"].AsArray())
						{
							var rw = GameState.RewardOf(x);
							int before = newCards.Count;
							S.Give(rw, newCards, newSphrs, newItems);
							results.Add(S.ResultRewardJson(rw, newCards.Skip(before).Select(c => c.uniqid), false));
						}
			while (S.User.exp >= S.LvExp(S.User.lv + 1)) S.User.lv++;
			S.ExploreEvents = null;
			var deck = S.User.decks.FirstOrDefault(d => d.is_active != 0) ?? S.User.decks.FirstOrDefault();
			var deckCards = new JsonArray();
			if (deck != null) foreach (var c in S.User.cards.Where(c => deck.card_uniqid.Contains(c.uniqid))) deckCards.Add(S.CardJson(c));
			var cards = new JsonArray(); foreach (var c in newCards) cards.Add(S.CardJson(c));
			var items = new JsonArray(); foreach (var it in newItems.Distinct()) items.Add(S.ItemJson(it));
			var sphrs = new JsonArray(); foreach (var s in newSphrs) sphrs.Add(S.SphrJson(s));
			return ProtocolReply.Ok(new JsonObject
			{
				["result_rewards"] = results, ["deck_cards"] = deckCards, ["new_cards"] = cards, ["new_stack_cards"] = new JsonArray(),
				["new_items"] = items, ["new_sphrs"] = sphrs, ["new_buddys"] = new JsonArray(), ["is_result_reward_in_present_box"] = 0,
				["unlock_notice"] = new JsonArray(new JsonObject { ["story"] = new JsonArray(), ["battle"] = new JsonArray(), ["teambattle_story"] = new JsonArray() }),
				["user"] = S.UserJson(),
			});
		}

		// ---- stage quests ----
		/// <summary>StageQuestRaidBoss of a stage: its boss group of team.json, as a stage quest's (stage type 11); its HP full (hp_rate in
		/// thousandths, as StageInfoInfo and StageIcon read it) and the points the stage has earned.</summary>
		JsonObject RaidBossJson(JsonObject st, int areaid)
		{
			var g = GroupJson(TeamMaster["groups"].AsArray().First(x => (int)x["boss_groupid"] == (int)st["boss_groupid"]));
			g["stage_type"] = 11;
			g["stage_quest_areaid"] = areaid;
			int points = S.Team.stage_points.GetValueOrDefault((int)st["stageid"]);
			var clears = new JsonArray();
			foreach (var c in (st["clear_reward"] ?? new JsonArray()).AsArray())
				clears.Add(new JsonObject { ["is_already"] = points >= (int)c["need_point"] ? 1 : 0, ["need_point"] = (int)c["need_point"], ["rewards"] = RewardsJson(c["rewards"]) });
			var attacks = new JsonArray();
			foreach (var a in (st["attack_reward"] ?? new JsonArray()).AsArray())
				attacks.Add(new JsonObject { ["need_point"] = (int)a["need_point"], ["rewards"] = RewardsJson(a["rewards"]) });
			return new JsonObject { ["hp_rate"] = 1000, ["point"] = points, ["clear_reward"] = clears, ["attack_reward"] = attacks, ["boss_group"] = g };
		}

		JsonArray RewardsJson(JsonNode rewards)
		{
			var a = new JsonArray();
			foreach (var x in rewards.AsArray()) a.Add(S.RewardJson(GameState.RewardOf(x)));
			return a;
		}

		/// <summary>A stage's boss won (TeamBattleSoloEnd's stage_quest): the stage's win_point is added to its points; its attack rewards
		/// that the battle's points reach are given, and its clear rewards that its points reach for the first time.</summary>
		JsonObject StageQuestResult(JsonObject st, List<Card> cards, List<Sphr> sphrs, List<Item> items)
		{
			int id = (int)st["stageid"], got = (int?)st["win_point"] ?? 0, before = S.Team.stage_points.GetValueOrDefault(id);
			S.Team.stage_points[id] = before + got;
			var attacks = new JsonArray();
			foreach (var a in (st["attack_reward"] ?? new JsonArray()).AsArray().Where(a => (int)a["need_point"] <= got))
				attacks.Add(new JsonObject { ["point"] = got, ["rewards"] = S.GiveAll(a["rewards"], cards, sphrs, items) });
			foreach (var c in (st["clear_reward"] ?? new JsonArray()).AsArray().Where(c => (int)c["need_point"] > before && (int)c["need_point"] <= before + got))
				S.GiveAll(c["rewards"], cards, sphrs, items);
			Note("stage " + (string)st["stage_name"] + ": " + (before + got) + " points (gold " + S.User.gold + ")");
			return new JsonObject { ["get_point"] = got, ["attack_rewards"] = attacks };
		}

		/// <summary>A stage is cleared once a boss of its group is (TeamBattleSoloEnd).</summary>
		bool StageCleared(JsonNode st)
		{
			var g = TeamMaster["groups"].AsArray().First(x => (int)x["boss_groupid"] == (int)st["boss_groupid"]);
			return g["bosses"].AsArray().Any(b => S.Team.cleared_bossids.Contains((int)b["bossid"]));
		}

		/// <summary>The clear notice of each stage cleared since the last StageQuestShow: its clear reward received, or the points it needs.</summary>
		JsonArray StageClearNotices()
		{
			var a = new JsonArray();
			foreach (var st in More["stage_quest"]["stages"].AsArray().Where(x => StageCleared(x) && !S.Team.stage_clear_noticed.Contains((int)x["stageid"])))
			{
				S.Team.stage_clear_noticed.Add((int)st["stageid"]);
				var first = (st["clear_reward"] ?? new JsonArray()).AsArray().FirstOrDefault();
				int need = first != null ? (int)first["need_point"] : 0;
				a.Add(new JsonObject { ["stage_name"] = (string)st["stage_name"], ["is_break_reward_receive"] = S.Team.stage_points.GetValueOrDefault((int)st["stageid"]) >= need ? 1 : 0, ["need_point"] = need });
			}
			return a;
		}

		/// <summary>StageQuestShow: the area's stages; a stage is open when the stages it requires are cleared. The area resets at its
		/// reset_time o'clock: the next such time is sent, as the game counts down to it (StageMgr.cs:184).</summary>
		ProtocolReply StageQuestShow(JsonObject r)
		{
			var q = More["stage_quest"];
			int reset = GameState.Today * 86400 + (int)q["reset_time"] * 3600;
			if (reset <= GameState.Now) reset += 86400;
			var objs = new JsonArray();
			foreach (var st in q["stages"].AsArray())
			{
				int id = (int)st["stageid"];
				var req = st["require_stageid"].AsArray().Select(x => (int)x).ToArray();
				var stages = q["stages"].AsArray();
				objs.Add(new JsonObject
				{
					["stageid"] = id, ["require_stageid"] = new JsonArray(req.Select(x => (JsonNode)x).ToArray()), ["stage_type"] = (int)st["stage_type"],
					["posX"] = (int)st["posX"], ["posY"] = (int)st["posY"], ["is_release_now"] = req.All(x => StageCleared(stages.First(y => (int)y["stageid"] == x))) ? 1 : 0,
					["is_clear_done"] = StageCleared(st) ? 1 : 0, ["is_chance_time"] = 0,
					["raid_boss"] = new JsonArray(RaidBossJson(st.AsObject(), (int)q["areaid"])),
				});
			}
			return ProtocolReply.Ok(new JsonObject
			{
				["stage_quest"] = new JsonObject
				{
					["areaid"] = (int)q["areaid"], ["area_name"] = (string)q["area_name"], ["area_pictid"] = (int)q["area_pictid"],
					["reset_time"] = reset, ["is_reset"] = (int)q["is_reset"], ["info_url"] = (string)q["info_url"] == "" ? "" : BaseUrl + (string)q["info_url"], ["stage_object"] = objs,
				},
				["stage_clear"] = StageClearNotices(), ["new_clear_stage"] = new JsonArray(),
			});
		}
	}
}
