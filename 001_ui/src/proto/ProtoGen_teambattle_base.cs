/*
 * Builds JSON requests for three team-battle calls (result, schedule show, schedule update) and
 * turns the newline-separated replies for schedule show, schedule update and recommended decks
 * into typed receive-data objects. Each Send method copies fields from its send object into a
 * dictionary, serializes it, and passes SendCall the JSON, a PROTO_METHOD_DEF id and the matching
 * Receive method. Each Receive method shown here splits its reply into a status part, a payload
 * part and a report part, and checks them with CommonReceive and PopupReceive. It then walks the
 * deserialized payload with nested loops and ends in a protected virtual on… hook. Those hooks
 * return 0 here, so the parsed data reaches other code only through an override.
 */
#pragma warning disable 1591
#pragma warning disable 219

using System;
using System.Collections.Generic;
using MiniJSON;


namespace proto
{
	public partial class ProtoGen
	{
		// 対戦結果処理 Recv
		protected virtual int onTeamBattleResult(TeamBattleResultReceiveData recv_data)
		{
			// Default hook for the result reply. It ignores recv_data and returns 0, so behaviour
			// for this reply comes only from an override.
			return 0;
		}

		// 対戦結果処理 Send
		public int TeamBattleResultSend(TeamBattleResultSendData send_data)
		{
			Dictionary<string, object> dic_data = new Dictionary<string, object>();
			string json_comm = null;

			// A null send_data still issues the request. The empty dictionary serializes to an
			// empty JSON object, so the call goes out with no roomid field.
			if (send_data == null) {
				json_comm = Json.Serialize(dic_data);
				return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLERESULT, TeamBattleResultReceive);
			}

			// Dictionary keys are written verbatim into the JSON, so renaming "roomid" changes the
			// field name on the wire. It is the only field this request carries.
			dic_data.Add("roomid",send_data.roomid);


			// Serialization happens only after every field has been added. A field added after
			// this line would not be sent.
			json_comm = Json.Serialize(dic_data);
			return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLERESULT, TeamBattleResultReceive);
		}

		// チームバトルスケジュール情報 Recv
		public int TeamBattleScheduleShowReceive(string json_str)
		{
			string[] send_list = json_str.Split('\n');
			string json_split_comm = send_list[0];
			string json_split_info = send_list.Length > 1 ? send_list[1] : string.Empty;;
			string json_split_report = send_list.Length > 2 ? send_list[2] : string.Empty;;
			TeamBattleScheduleShowReceiveData recv_data = new TeamBattleScheduleShowReceiveData();
			// The || chain short-circuits: PopupReceive runs only when CommonReceive returned zero
			// or more, and the payload length is tested last. On any of these early exits the hook
			// still runs, but with a freshly constructed recv_data whose schedules is left at its
			// default.
			if(CommonReceive(json_split_comm) < 0
				|| PopupReceive(json_split_report) < 0
				|| json_split_info.Length == 0 )
			{
				return onTeamBattleScheduleShow(recv_data);
			}

			// The payload's top level must be a JSON object, or this cast throws
			// InvalidCastException. The indexer on the next line throws KeyNotFoundException when
			// "schedules" is absent, so the key must be present even when it carries no entries.
			var dic = (Dictionary<string,object>)Json.Deserialize(json_split_info);

			var temp0 = (List<object>)dic["schedules"];
			// A JSON null casts to a null list and an empty array fails the Count test; in both
			// cases recv_data.schedules is not assigned. Otherwise the array is sized to the list,
			// so index cnt0 in the result matches the entry's position in the JSON array.
			if( temp0 != null && temp0.Count > 0 ){
				recv_data.schedules = new TeamBattleBossScheduleInfo[temp0.Count];
				for(int cnt0 = 0; cnt0 < temp0.Count; ++cnt0){
					recv_data.schedules[cnt0] = new TeamBattleBossScheduleInfo();
					var temp1 = (Dictionary<string,object>)temp0[cnt0];

					// Each schedule entry holds a nested "info" object plus two top-level fields,
					// appear_schedule and valid_push. Those two are read only after everything
					// inside info has been filled.
					var temp2 = (Dictionary<string,object>)temp1["info"];

					// Fields of info are written straight after the TeamBattleBossScheduleInfo
					// constructor, so the code relies on info being usable at that point.
					// Convert.ToInt32 accepts whatever boxed number the parser produced; a
					// fractional value is rounded to even, so 2.5 becomes 2 and 3.5 becomes 4.
					recv_data.schedules[cnt0].info.boss_groupid = Convert.ToInt32(temp2["boss_groupid"]);
					// Convert.ToSByte accepts only -128 to 127. A stage_type of 3 stores 3, but
					// 200 throws OverflowException, which ends the whole parse before the hook is
					// reached.
					recv_data.schedules[cnt0].info.stage_type = Convert.ToSByte(temp2["stage_type"]);
					recv_data.schedules[cnt0].info.searchid = Convert.ToSByte(temp2["searchid"]);
					// String fields use a plain cast: a JSON null yields null, and a number in
					// that slot throws InvalidCastException.
					recv_data.schedules[cnt0].info.name = (string)temp2["name"];
					recv_data.schedules[cnt0].info.appear_end = Convert.ToInt32(temp2["appear_end"]);
					recv_data.schedules[cnt0].info.pictid = Convert.ToInt32(temp2["pictid"]);
					recv_data.schedules[cnt0].info.recommended_arthur = Convert.ToSByte(temp2["recommended_arthur"]);
					recv_data.schedules[cnt0].info.stage_quest_areaid = Convert.ToInt32(temp2["stage_quest_areaid"]);

					// bosses follows the same null-or-empty rule as schedules. Each boss object is
					// read in full, including its own nested lists and objects, before the loop
					// moves to the next boss.
					var temp3 = (List<object>)temp2["bosses"];
					if( temp3 != null && temp3.Count > 0 ){
						recv_data.schedules[cnt0].info.bosses = new TeamBattleBossInfo[temp3.Count];
						for(int cnt1 = 0; cnt1 < temp3.Count; ++cnt1){
							recv_data.schedules[cnt0].info.bosses[cnt1] = new TeamBattleBossInfo();
							var temp4 = (Dictionary<string,object>)temp3[cnt1];

							recv_data.schedules[cnt0].info.bosses[cnt1].bossid = Convert.ToInt32(temp4["bossid"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].is_only_my_deck = Convert.ToSByte(temp4["is_only_my_deck"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].arthur_limit = Convert.ToSByte(temp4["arthur_limit"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].end_turn = Convert.ToInt32(temp4["end_turn"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].difficulty = (string)temp4["difficulty"];
							recv_data.schedules[cnt0].info.bosses[cnt1].bp_use = Convert.ToInt32(temp4["bp_use"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].bp_use_half = Convert.ToInt32(temp4["bp_use_half"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].is_continue = Convert.ToSByte(temp4["is_continue"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].bg_num = Convert.ToInt32(temp4["bg_num"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].pictid = Convert.ToInt32(temp4["pictid"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].state = Convert.ToInt32(temp4["state"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].hint = (string)temp4["hint"];

							// reward_cardids, reward_sphrids and challenge are each optional per
							// boss in the same way. A null or empty list leaves that array
							// unassigned, but the key itself must exist.
							var temp5 = (List<object>)temp4["reward_cardids"];
							if( temp5 != null && temp5.Count > 0 ){
								recv_data.schedules[cnt0].info.bosses[cnt1].reward_cardids = new TeamBattleBossRewardCardIdInfo[temp5.Count];
								for(int cnt2 = 0; cnt2 < temp5.Count; ++cnt2){
									recv_data.schedules[cnt0].info.bosses[cnt1].reward_cardids[cnt2] = new TeamBattleBossRewardCardIdInfo();
									var temp6 = (Dictionary<string,object>)temp5[cnt2];

									recv_data.schedules[cnt0].info.bosses[cnt1].reward_cardids[cnt2].cardid = Convert.ToInt32(temp6["cardid"]);
									recv_data.schedules[cnt0].info.bosses[cnt1].reward_cardids[cnt2].is_new = Convert.ToSByte(temp6["is_new"]);
								}
							}
							var temp7 = (List<object>)temp4["reward_sphrids"];
							if( temp7 != null && temp7.Count > 0 ){
								recv_data.schedules[cnt0].info.bosses[cnt1].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[temp7.Count];
								for(int cnt2 = 0; cnt2 < temp7.Count; ++cnt2){
									recv_data.schedules[cnt0].info.bosses[cnt1].reward_sphrids[cnt2] = new TeamBattleBossRewardSphrIdInfo();
									var temp8 = (Dictionary<string,object>)temp7[cnt2];

									recv_data.schedules[cnt0].info.bosses[cnt1].reward_sphrids[cnt2].sphrid = Convert.ToInt32(temp8["sphrid"]);
									recv_data.schedules[cnt0].info.bosses[cnt1].reward_sphrids[cnt2].is_new = Convert.ToSByte(temp8["is_new"]);
								}
							}
							recv_data.schedules[cnt0].info.bosses[cnt1].is_model = Convert.ToInt32(temp4["is_model"]);

							// user_buff_id is a list of bare numbers rather than objects, so each
							// element is converted directly with no inner dictionary.
							var temp9 = (List<object>)temp4["user_buff_id"];
							if( temp9 != null && temp9.Count > 0 ){
								recv_data.schedules[cnt0].info.bosses[cnt1].user_buff_id = new int[temp9.Count];
								for(int cnt2 = 0; cnt2 < temp9.Count; ++cnt2){
									recv_data.schedules[cnt0].info.bosses[cnt1].user_buff_id[cnt2] = Convert.ToInt32(temp9[cnt2]);
								}
							}
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock_expire_time = Convert.ToInt32(temp4["unlock_expire_time"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].is_daily_ranking = Convert.ToSByte(temp4["is_daily_ranking"]);

							// awake and unlock are single nested objects, not lists, and they get
							// no null check. A JSON null here makes temp10 null, so the first
							// indexer on it throws NullReferenceException.
							var temp10 = (Dictionary<string,object>)temp4["awake"];

							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_turn = Convert.ToSByte(temp10["is_turn"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_cost = Convert.ToSByte(temp10["is_cost"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_buff = Convert.ToSByte(temp10["is_buff"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_sphr_count = Convert.ToSByte(temp10["is_sphr_count"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_deck_trash = Convert.ToSByte(temp10["is_deck_trash"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].awake.is_deal = Convert.ToSByte(temp10["is_deal"]);

							// Every challenge field goes through ToSByte, so num, state_bit and
							// is_new must each fit in -128 to 127.
							var temp11 = (List<object>)temp4["challenge"];
							if( temp11 != null && temp11.Count > 0 ){
								recv_data.schedules[cnt0].info.bosses[cnt1].challenge = new ChallengeProgress[temp11.Count];
								for(int cnt2 = 0; cnt2 < temp11.Count; ++cnt2){
									recv_data.schedules[cnt0].info.bosses[cnt1].challenge[cnt2] = new ChallengeProgress();
									var temp12 = (Dictionary<string,object>)temp11[cnt2];

									recv_data.schedules[cnt0].info.bosses[cnt1].challenge[cnt2].num = Convert.ToSByte(temp12["num"]);
									recv_data.schedules[cnt0].info.bosses[cnt1].challenge[cnt2].state_bit = Convert.ToSByte(temp12["state_bit"]);
									recv_data.schedules[cnt0].info.bosses[cnt1].challenge[cnt2].is_new = Convert.ToSByte(temp12["is_new"]);
								}
							}
							recv_data.schedules[cnt0].info.bosses[cnt1].is_lock = Convert.ToSByte(temp4["is_lock"]);

							// This boss-level unlock reads story_teambattle_group_name and
							// story_teambattle_title. The story-level unlock below reads
							// story_sub_title instead, so the two unlock objects do not share a
							// key set.
							var temp13 = (Dictionary<string,object>)temp4["unlock"];

							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.name = (string)temp13["name"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.difficulty = (string)temp13["difficulty"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_tab_name = (string)temp13["story_tab_name"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_sectionid = Convert.ToInt32(temp13["story_sectionid"]);
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_section_title = (string)temp13["story_section_title"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_title = (string)temp13["story_title"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_teambattle_group_name = (string)temp13["story_teambattle_group_name"];
							recv_data.schedules[cnt0].info.bosses[cnt1].unlock.story_teambattle_title = (string)temp13["story_teambattle_title"];
						}
					}
					// stories sits beside bosses inside info and follows the same null-or-empty
					// rule. Each story also carries its own unlock object, which is read without a
					// null check.
					var temp14 = (List<object>)temp2["stories"];
					if( temp14 != null && temp14.Count > 0 ){
						recv_data.schedules[cnt0].info.stories = new StoryTeamBattleInfo[temp14.Count];
						for(int cnt1 = 0; cnt1 < temp14.Count; ++cnt1){
							recv_data.schedules[cnt0].info.stories[cnt1] = new StoryTeamBattleInfo();
							var temp15 = (Dictionary<string,object>)temp14[cnt1];

							recv_data.schedules[cnt0].info.stories[cnt1].story_teambattleid = Convert.ToInt32(temp15["story_teambattleid"]);
							recv_data.schedules[cnt0].info.stories[cnt1].talkid = Convert.ToInt32(temp15["talkid"]);
							recv_data.schedules[cnt0].info.stories[cnt1].state_flag = Convert.ToInt32(temp15["state_flag"]);
							recv_data.schedules[cnt0].info.stories[cnt1].title = (string)temp15["title"];
							recv_data.schedules[cnt0].info.stories[cnt1].is_lock = Convert.ToSByte(temp15["is_lock"]);

							var temp16 = (Dictionary<string,object>)temp15["unlock"];

							recv_data.schedules[cnt0].info.stories[cnt1].unlock.name = (string)temp16["name"];
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.difficulty = (string)temp16["difficulty"];
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.story_tab_name = (string)temp16["story_tab_name"];
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.story_sectionid = Convert.ToInt32(temp16["story_sectionid"]);
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.story_section_title = (string)temp16["story_section_title"];
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.story_title = (string)temp16["story_title"];
							recv_data.schedules[cnt0].info.stories[cnt1].unlock.story_sub_title = (string)temp16["story_sub_title"];
						}
					}
					// button_str1 and button_str2 are string lists copied element by element. A
					// non-string element throws InvalidCastException.
					var temp17 = (List<object>)temp2["button_str1"];
					if( temp17 != null && temp17.Count > 0 ){
						recv_data.schedules[cnt0].info.button_str1 = new string[temp17.Count];
						for(int cnt1 = 0; cnt1 < temp17.Count; ++cnt1){
							recv_data.schedules[cnt0].info.button_str1[cnt1] = (string)temp17[cnt1];
						}
					}
					var temp18 = (List<object>)temp2["button_str2"];
					if( temp18 != null && temp18.Count > 0 ){
						recv_data.schedules[cnt0].info.button_str2 = new string[temp18.Count];
						for(int cnt1 = 0; cnt1 < temp18.Count; ++cnt1){
							recv_data.schedules[cnt0].info.button_str2[cnt1] = (string)temp18[cnt1];
						}
					}
					recv_data.schedules[cnt0].info.bonus_flag = Convert.ToInt32(temp2["bonus_flag"]);
					recv_data.schedules[cnt0].info.bonus_end_time = Convert.ToInt32(temp2["bonus_end_time"]);
					// These two values come from the outer schedule entry temp1, not from info,
					// and are the last step of each iteration.
					recv_data.schedules[cnt0].appear_schedule = Convert.ToInt32(temp1["appear_schedule"]);
					recv_data.schedules[cnt0].valid_push = Convert.ToSByte(temp1["valid_push"]);
				}
			}

			// Reached after a full parse. It calls the same hook as the early exit, so an override
			// sees both filled and default recv_data objects.
			return onTeamBattleScheduleShow(recv_data);
		}

		// チームバトルスケジュール情報 Recv
		protected virtual int onTeamBattleScheduleShow(TeamBattleScheduleShowReceiveData recv_data)
		{
			// Default hook for the schedule-show reply; it returns 0 without reading recv_data.
			return 0;
		}

		// チームバトルスケジュール情報 Send
		public int TeamBattleScheduleShowSend(TeamBattleScheduleShowSendData send_data)
		{
			Dictionary<string, object> dic_data = new Dictionary<string, object>();
			string json_comm = null;

			// Handles null the same way as the result request: an empty JSON object is sent, and
			// TeamBattleScheduleShowReceive is still passed to SendCall.
			if (send_data == null) {
				json_comm = Json.Serialize(dic_data);
				return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLESCHEDULESHOW, TeamBattleScheduleShowReceive);
			}

			// This request sends is_solo with active_arthur_type. The update request below sends
			// is_solo with boss_groupid instead.
			dic_data.Add("is_solo",send_data.is_solo);
			dic_data.Add("active_arthur_type",send_data.active_arthur_type);


			json_comm = Json.Serialize(dic_data);
			return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLESCHEDULESHOW, TeamBattleScheduleShowReceive);
		}

		// チームバトルスケジュール情報update Recv
		public int TeamBattleScheduleUpdateReceive(string json_str)
		{
			// Same three-line split and the same short-circuit gate as the schedule-show reply. On
			// an early exit, recv_data.upd_info stays at its default.
			string[] send_list = json_str.Split('\n');
			string json_split_comm = send_list[0];
			string json_split_info = send_list.Length > 1 ? send_list[1] : string.Empty;;
			string json_split_report = send_list.Length > 2 ? send_list[2] : string.Empty;;
			TeamBattleScheduleUpdateReceiveData recv_data = new TeamBattleScheduleUpdateReceiveData();
			if(CommonReceive(json_split_comm) < 0
				|| PopupReceive(json_split_report) < 0
				|| json_split_info.Length == 0 )
			{
				return onTeamBattleScheduleUpdate(recv_data);
			}

			var dic = (Dictionary<string,object>)Json.Deserialize(json_split_info);

			// This parser differs from the schedule-show parser only in the source key "upd_info"
			// and the target array recv_data.upd_info. Each entry has the same
			// TeamBattleBossScheduleInfo shape, so a field added to one parser must be mirrored in
			// the other.
			var temp0 = (List<object>)dic["upd_info"];
			if( temp0 != null && temp0.Count > 0 ){
				recv_data.upd_info = new TeamBattleBossScheduleInfo[temp0.Count];
				for(int cnt0 = 0; cnt0 < temp0.Count; ++cnt0){
					recv_data.upd_info[cnt0] = new TeamBattleBossScheduleInfo();
					var temp1 = (Dictionary<string,object>)temp0[cnt0];

					var temp2 = (Dictionary<string,object>)temp1["info"];

					recv_data.upd_info[cnt0].info.boss_groupid = Convert.ToInt32(temp2["boss_groupid"]);
					recv_data.upd_info[cnt0].info.stage_type = Convert.ToSByte(temp2["stage_type"]);
					recv_data.upd_info[cnt0].info.searchid = Convert.ToSByte(temp2["searchid"]);
					recv_data.upd_info[cnt0].info.name = (string)temp2["name"];
					recv_data.upd_info[cnt0].info.appear_end = Convert.ToInt32(temp2["appear_end"]);
					recv_data.upd_info[cnt0].info.pictid = Convert.ToInt32(temp2["pictid"]);
					recv_data.upd_info[cnt0].info.recommended_arthur = Convert.ToSByte(temp2["recommended_arthur"]);
					recv_data.upd_info[cnt0].info.stage_quest_areaid = Convert.ToInt32(temp2["stage_quest_areaid"]);

					// Boss parsing here matches TeamBattleScheduleShowReceive field for field. It
					// keeps the same sbyte range limits, the same required awake and unlock
					// objects, and the same optional-list rule.
					var temp3 = (List<object>)temp2["bosses"];
					if( temp3 != null && temp3.Count > 0 ){
						recv_data.upd_info[cnt0].info.bosses = new TeamBattleBossInfo[temp3.Count];
						for(int cnt1 = 0; cnt1 < temp3.Count; ++cnt1){
							recv_data.upd_info[cnt0].info.bosses[cnt1] = new TeamBattleBossInfo();
							var temp4 = (Dictionary<string,object>)temp3[cnt1];

							recv_data.upd_info[cnt0].info.bosses[cnt1].bossid = Convert.ToInt32(temp4["bossid"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].is_only_my_deck = Convert.ToSByte(temp4["is_only_my_deck"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].arthur_limit = Convert.ToSByte(temp4["arthur_limit"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].end_turn = Convert.ToInt32(temp4["end_turn"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].difficulty = (string)temp4["difficulty"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].bp_use = Convert.ToInt32(temp4["bp_use"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].bp_use_half = Convert.ToInt32(temp4["bp_use_half"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].is_continue = Convert.ToSByte(temp4["is_continue"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].bg_num = Convert.ToInt32(temp4["bg_num"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].pictid = Convert.ToInt32(temp4["pictid"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].state = Convert.ToInt32(temp4["state"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].hint = (string)temp4["hint"];

							var temp5 = (List<object>)temp4["reward_cardids"];
							if( temp5 != null && temp5.Count > 0 ){
								recv_data.upd_info[cnt0].info.bosses[cnt1].reward_cardids = new TeamBattleBossRewardCardIdInfo[temp5.Count];
								for(int cnt2 = 0; cnt2 < temp5.Count; ++cnt2){
									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_cardids[cnt2] = new TeamBattleBossRewardCardIdInfo();
									var temp6 = (Dictionary<string,object>)temp5[cnt2];

									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_cardids[cnt2].cardid = Convert.ToInt32(temp6["cardid"]);
									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_cardids[cnt2].is_new = Convert.ToSByte(temp6["is_new"]);
								}
							}
							var temp7 = (List<object>)temp4["reward_sphrids"];
							if( temp7 != null && temp7.Count > 0 ){
								recv_data.upd_info[cnt0].info.bosses[cnt1].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[temp7.Count];
								for(int cnt2 = 0; cnt2 < temp7.Count; ++cnt2){
									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_sphrids[cnt2] = new TeamBattleBossRewardSphrIdInfo();
									var temp8 = (Dictionary<string,object>)temp7[cnt2];

									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_sphrids[cnt2].sphrid = Convert.ToInt32(temp8["sphrid"]);
									recv_data.upd_info[cnt0].info.bosses[cnt1].reward_sphrids[cnt2].is_new = Convert.ToSByte(temp8["is_new"]);
								}
							}
							recv_data.upd_info[cnt0].info.bosses[cnt1].is_model = Convert.ToInt32(temp4["is_model"]);

							var temp9 = (List<object>)temp4["user_buff_id"];
							if( temp9 != null && temp9.Count > 0 ){
								recv_data.upd_info[cnt0].info.bosses[cnt1].user_buff_id = new int[temp9.Count];
								for(int cnt2 = 0; cnt2 < temp9.Count; ++cnt2){
									recv_data.upd_info[cnt0].info.bosses[cnt1].user_buff_id[cnt2] = Convert.ToInt32(temp9[cnt2]);
								}
							}
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock_expire_time = Convert.ToInt32(temp4["unlock_expire_time"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].is_daily_ranking = Convert.ToSByte(temp4["is_daily_ranking"]);

							var temp10 = (Dictionary<string,object>)temp4["awake"];

							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_turn = Convert.ToSByte(temp10["is_turn"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_cost = Convert.ToSByte(temp10["is_cost"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_buff = Convert.ToSByte(temp10["is_buff"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_sphr_count = Convert.ToSByte(temp10["is_sphr_count"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_deck_trash = Convert.ToSByte(temp10["is_deck_trash"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].awake.is_deal = Convert.ToSByte(temp10["is_deal"]);

							var temp11 = (List<object>)temp4["challenge"];
							if( temp11 != null && temp11.Count > 0 ){
								recv_data.upd_info[cnt0].info.bosses[cnt1].challenge = new ChallengeProgress[temp11.Count];
								for(int cnt2 = 0; cnt2 < temp11.Count; ++cnt2){
									recv_data.upd_info[cnt0].info.bosses[cnt1].challenge[cnt2] = new ChallengeProgress();
									var temp12 = (Dictionary<string,object>)temp11[cnt2];

									recv_data.upd_info[cnt0].info.bosses[cnt1].challenge[cnt2].num = Convert.ToSByte(temp12["num"]);
									recv_data.upd_info[cnt0].info.bosses[cnt1].challenge[cnt2].state_bit = Convert.ToSByte(temp12["state_bit"]);
									recv_data.upd_info[cnt0].info.bosses[cnt1].challenge[cnt2].is_new = Convert.ToSByte(temp12["is_new"]);
								}
							}
							recv_data.upd_info[cnt0].info.bosses[cnt1].is_lock = Convert.ToSByte(temp4["is_lock"]);

							var temp13 = (Dictionary<string,object>)temp4["unlock"];

							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.name = (string)temp13["name"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.difficulty = (string)temp13["difficulty"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_tab_name = (string)temp13["story_tab_name"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_sectionid = Convert.ToInt32(temp13["story_sectionid"]);
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_section_title = (string)temp13["story_section_title"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_title = (string)temp13["story_title"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_teambattle_group_name = (string)temp13["story_teambattle_group_name"];
							recv_data.upd_info[cnt0].info.bosses[cnt1].unlock.story_teambattle_title = (string)temp13["story_teambattle_title"];
						}
					}
					var temp14 = (List<object>)temp2["stories"];
					if( temp14 != null && temp14.Count > 0 ){
						recv_data.upd_info[cnt0].info.stories = new StoryTeamBattleInfo[temp14.Count];
						for(int cnt1 = 0; cnt1 < temp14.Count; ++cnt1){
							recv_data.upd_info[cnt0].info.stories[cnt1] = new StoryTeamBattleInfo();
							var temp15 = (Dictionary<string,object>)temp14[cnt1];

							recv_data.upd_info[cnt0].info.stories[cnt1].story_teambattleid = Convert.ToInt32(temp15["story_teambattleid"]);
							recv_data.upd_info[cnt0].info.stories[cnt1].talkid = Convert.ToInt32(temp15["talkid"]);
							recv_data.upd_info[cnt0].info.stories[cnt1].state_flag = Convert.ToInt32(temp15["state_flag"]);
							recv_data.upd_info[cnt0].info.stories[cnt1].title = (string)temp15["title"];
							recv_data.upd_info[cnt0].info.stories[cnt1].is_lock = Convert.ToSByte(temp15["is_lock"]);

							var temp16 = (Dictionary<string,object>)temp15["unlock"];

							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.name = (string)temp16["name"];
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.difficulty = (string)temp16["difficulty"];
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.story_tab_name = (string)temp16["story_tab_name"];
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.story_sectionid = Convert.ToInt32(temp16["story_sectionid"]);
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.story_section_title = (string)temp16["story_section_title"];
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.story_title = (string)temp16["story_title"];
							recv_data.upd_info[cnt0].info.stories[cnt1].unlock.story_sub_title = (string)temp16["story_sub_title"];
						}
					}
					var temp17 = (List<object>)temp2["button_str1"];
					if( temp17 != null && temp17.Count > 0 ){
						recv_data.upd_info[cnt0].info.button_str1 = new string[temp17.Count];
						for(int cnt1 = 0; cnt1 < temp17.Count; ++cnt1){
							recv_data.upd_info[cnt0].info.button_str1[cnt1] = (string)temp17[cnt1];
						}
					}
					var temp18 = (List<object>)temp2["button_str2"];
					if( temp18 != null && temp18.Count > 0 ){
						recv_data.upd_info[cnt0].info.button_str2 = new string[temp18.Count];
						for(int cnt1 = 0; cnt1 < temp18.Count; ++cnt1){
							recv_data.upd_info[cnt0].info.button_str2[cnt1] = (string)temp18[cnt1];
						}
					}
					recv_data.upd_info[cnt0].info.bonus_flag = Convert.ToInt32(temp2["bonus_flag"]);
					recv_data.upd_info[cnt0].info.bonus_end_time = Convert.ToInt32(temp2["bonus_end_time"]);
					// As in the show parser, appear_schedule and valid_push are read from the
					// outer entry, after info is complete.
					recv_data.upd_info[cnt0].appear_schedule = Convert.ToInt32(temp1["appear_schedule"]);
					recv_data.upd_info[cnt0].valid_push = Convert.ToSByte(temp1["valid_push"]);
				}
			}

			// Reached after a full parse; the hook receives the same object type as on the early
			// exit.
			return onTeamBattleScheduleUpdate(recv_data);
		}

		// チームバトルスケジュール情報update Recv
		protected virtual int onTeamBattleScheduleUpdate(TeamBattleScheduleUpdateReceiveData recv_data)
		{
			// Default hook for the schedule-update reply; it returns 0 without reading recv_data.
			return 0;
		}

		// チームバトルスケジュール情報update Send
		public int TeamBattleScheduleUpdateSend(TeamBattleScheduleUpdateSendData send_data)
		{
			Dictionary<string, object> dic_data = new Dictionary<string, object>();
			string json_comm = null;

			// A null send_data sends an empty JSON object, with no is_solo or boss_groupid.
			if (send_data == null) {
				json_comm = Json.Serialize(dic_data);
				return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLESCHEDULEUPDATE, TeamBattleScheduleUpdateReceive);
			}

			// boss_groupid uses the same key name that both schedule parsers read back from each
			// info object.
			dic_data.Add("is_solo",send_data.is_solo);
			dic_data.Add("boss_groupid",send_data.boss_groupid);


			json_comm = Json.Serialize(dic_data);
			return SendCall(json_comm, PROTO_METHOD_DEF.TEAMBATTLESCHEDULEUPDATE, TeamBattleScheduleUpdateReceive);
		}

		// チームバトルおすすめデッキ Recv
		public int TeamBattleRecommendDeckShowReceive(string json_str)
		{
			// Same three-line split and gate as the schedule replies. On an early exit,
			// recv_data.recommends stays at its default.
			string[] send_list = json_str.Split('\n');
			string json_split_comm = send_list[0];
			string json_split_info = send_list.Length > 1 ? send_list[1] : string.Empty;;
			string json_split_report = send_list.Length > 2 ? send_list[2] : string.Empty;;
			TeamBattleRecommendDeckShowReceiveData recv_data = new TeamBattleRecommendDeckShowReceiveData();
			if(CommonReceive(json_split_comm) < 0
				|| PopupReceive(json_split_report) < 0
				|| json_split_info.Length == 0 )
			{
				return onTeamBattleRecommendDeckShow(recv_data);
			}

			var dic = (Dictionary<string,object>)Json.Deserialize(json_split_info);

			// The "recommends" key must be present. A null or empty list leaves
			// recv_data.recommends unassigned, and each element must be a JSON object for the cast
			// below.
			var temp0 = (List<object>)dic["recommends"];
			if( temp0 != null && temp0.Count > 0 ){
				recv_data.recommends = new TeamBattleRecommendDeckInfo[temp0.Count];
				for(int cnt0 = 0; cnt0 < temp0.Count; ++cnt0){
					recv_data.recommends[cnt0] = new TeamBattleRecommendDeckInfo();
					var temp1 = (Dictionary<string,object>)temp0[cnt0];

					// Each recommendation is a flat object: bossid, name and attr are read
					// directly, with no nested object to cast first.
					recv_data.recommends[cnt0].bossid = Convert.ToInt32(temp1["bossid"]);
					recv_data.recommends[cnt0].name = (string)temp1["name"];
					recv_data.recommends[cnt0].attr = Convert.ToInt32(temp1["attr"]);

					// recommendid is a list of bare numbers, converted one by one like
					// user_buff_id. A null or empty list leaves that entry's array unassigned.
					var temp2 = (List<object>)temp1["recommendid"];
					if( temp2 != null && temp2.Count > 0 ){
						recv_data.recommends[cnt0].recommendid = new int[temp2.Count];
						for(int cnt1 = 0; cnt1 < temp2.Count; ++cnt1){
							recv_data.recommends[cnt0].recommendid[cnt1] = Convert.ToInt32(temp2[cnt1]);
						}
					}
				}
			}

			// Reached after a full parse of every recommendation.
			return onTeamBattleRecommendDeckShow(recv_data);
		}

		// チームバトルおすすめデッキ Recv
		protected virtual int onTeamBattleRecommendDeckShow(TeamBattleRecommendDeckShowReceiveData recv_data)
		{
			// Default hook for the recommended-deck reply; it returns 0 without reading recv_data.
			return 0;
		}
	}
}
