/*
 * Builds the stage-quest show request and turns its reply into a StageQuestShowReceiveData tree.
 * StageQuestShowSend puts areaid and is_solo into a dictionary and serializes it with MiniJSON. It
 * passes the JSON to SendCall under PROTO_METHOD_DEF.STAGEQUESTSHOW and registers
 * StageQuestShowReceive as the reply callback. StageQuestShowReceive splits the reply into a
 * header line, a JSON body line and a third line for PopupReceive. It then walks the body: area
 * fields, stage objects with their talks and raid bosses, nested boss and reward data, then
 * stage_clear and new_clear_stage. Both of its return statements go through the virtual
 * onStageQuestShow, which returns 0 here, so a derived class receives the data and decides the
 * status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using proto;

namespace proto {
	public partial class ProtoGen {
		public int StageQuestShowReceive(string msg) {
			/** 受信データの分割( HEADER / Envelope.body / Envelope.header_infos ) */
			string[] mdiv			= msg.Split('\n');
			// Split on a non-null string always returns at least one element, so index 0 exists
			// even when msg holds no newline; a null msg throws here instead.
			string   header			= mdiv[0];
			// Missing parts become empty strings rather than nulls. For "H\n{...}", Split gives
			// two parts, so bodyJson is "{...}" and dropOffJson below is empty.
			string   bodyJson		= mdiv.Length > 1 ? mdiv[1] : string.Empty;
			// With exactly two lines, as in the example above, this is string.Empty, which is
			// still passed to PopupReceive.
			string   dropOffJson	= mdiv.Length > 2 ? mdiv[2] : string.Empty;

			/** 受信データの生成 */
			StageQuestShowReceiveData protoData = new StageQuestShowReceiveData();

			/** 失敗時の処理は中断しステータスのみ返す */
			if (CommonReceive(header) < 0 || PopupReceive(dropOffJson) < 0 || bodyJson.Length == 0) {
				// The || conditions short-circuit left to right. PopupReceive runs only when
				// CommonReceive is not negative, and the body-length test comes last, so popup
				// data is still handled when the body is empty. On this path the handler gets
				// protoData exactly as its constructor left it.
				return onStageQuestShow(protoData);
			}

			/** 受信データを Dictionary 形式に変換 */
			IDictionary decodedJson	= ( IDictionary )MiniJSON.Json.Deserialize(bodyJson);

			/** 各フィールドの取得 */
			IDictionary data_headers = ( IDictionary )decodedJson[ "stage_quest" ];
			// A key missing from a MiniJSON object reads as null, and Convert.ToInt32(null) gives
			// 0. A number outside the int range throws OverflowException. If "stage_quest" itself
			// is absent, data_headers is null and this first access throws.
			protoData.stage_quest.areaid = Convert.ToInt32( data_headers[ "areaid" ] );
			// A plain cast keeps null as null but throws InvalidCastException if the JSON value is
			// not a string, for example a number.
			protoData.stage_quest.area_name = ( string )data_headers[ "area_name" ];
			protoData.stage_quest.area_pictid = Convert.ToInt32( data_headers[ "area_pictid" ] );
			protoData.stage_quest.reset_time = Convert.ToInt32( data_headers[ "reset_time" ] );
			protoData.stage_quest.is_reset = Convert.ToInt32( data_headers[ "is_reset" ] );
			protoData.stage_quest.info_url = ( string )data_headers[ "info_url" ];
			// The cast yields null when "stage_object" is absent or JSON null, and the guard below
			// handles that case.
			IList data_field1 = (IList)data_headers[ "stage_object" ];

			// When the list is null or empty, nothing is assigned, and stage_object keeps whatever
			// value the StageQuestObject container's constructor gave it. The same rule applies to
			// every list guard in this method.
			if (data_field1 != null && data_field1.Count > 0) {
			// The array is sized to the JSON list, so element idx matches the idx-th JSON entry in
			// order. For a list of 3 stages, indexes 0 to 2 are filled.
			protoData.stage_quest.stage_object = new StageQuestObject[data_field1.Count];
			for (int idx = 0; idx < data_field1.Count; idx++) {
			protoData.stage_quest.stage_object[idx] = new StageQuestObject();
			// Each list entry must be a JSON object. Any other value makes this cast throw.
			IDictionary data_headers1 = (IDictionary)data_field1[idx];
			protoData.stage_quest.stage_object[idx].stageid = Convert.ToInt32( data_headers1[ "stageid" ] );
			// require_stageid is a flat JSON array of numbers, copied element by element into an
			// int array of the same length.
			IList data_fields1 = (IList)data_headers1[ "require_stageid" ];

			if (data_fields1 != null && data_fields1.Count > 0) {
			protoData.stage_quest.stage_object[idx].require_stageid = new int[data_fields1.Count];
			for (int idx1 = 0; idx1 < data_fields1.Count; idx1++) {
			protoData.stage_quest.stage_object[idx].require_stageid[idx1] = Convert.ToInt32( data_fields1[ idx1 ] );
			}
			}
			// Scalar fields of a stage are read after its require_stageid list and before its
			// talk_info list. The order only follows the JSON layout and does not change the
			// result.
			protoData.stage_quest.stage_object[idx].stage_type = Convert.ToInt32( data_headers1[ "stage_type" ] );
			protoData.stage_quest.stage_object[idx].posX = Convert.ToInt32( data_headers1[ "posX" ] );
			protoData.stage_quest.stage_object[idx].posY = Convert.ToInt32( data_headers1[ "posY" ] );
			// Convert.ToSByte accepts -128 to 127 and throws OverflowException outside that range.
			// A JSON 1 becomes 1, and a missing key becomes 0.
			protoData.stage_quest.stage_object[idx].is_release_now = Convert.ToSByte( data_headers1[ "is_release_now" ] );
			protoData.stage_quest.stage_object[idx].is_clear_done = Convert.ToSByte( data_headers1[ "is_clear_done" ] );
			protoData.stage_quest.stage_object[idx].is_chance_time = Convert.ToSByte( data_headers1[ "is_chance_time" ] );
			// talk_info entries are objects holding a talk id and a script name, mapped into
			// MinistoryTalkInfo.
			IList data_fields2 = (IList)data_headers1[ "talk_info" ];

			if (data_fields2 != null && data_fields2.Count > 0) {
			protoData.stage_quest.stage_object[idx].talk_info = new MinistoryTalkInfo[data_fields2.Count];
			for (int idx2 = 0; idx2 < data_fields2.Count; idx2++) {
			protoData.stage_quest.stage_object[idx].talk_info[idx2] = new MinistoryTalkInfo();
			// A talk entry that is not a JSON object makes this cast throw.
			IDictionary data_fields3 = (IDictionary)data_fields2[idx2];
			protoData.stage_quest.stage_object[idx].talk_info[idx2].talkid = Convert.ToInt32( data_fields3[ "talkid" ] );
			protoData.stage_quest.stage_object[idx].talk_info[idx2].script_name = ( string )data_fields3[ "script_name" ];
			}
			}
			// Each raid_boss entry wraps a boss_group object, hp_rate, point and two reward lists.
			// This loop has the deepest nesting in the method.
			IList data_fields5 = (IList)data_headers1[ "raid_boss" ];

			if (data_fields5 != null && data_fields5.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss = new StageQuestRaidBoss[data_fields5.Count];
			for (int idx4 = 0; idx4 < data_fields5.Count; idx4++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4] = new StageQuestRaidBoss();
			IDictionary data_fieldsArray1 = (IDictionary)data_fields5[idx4];
			// No boss_group object is created here. The following lines write into the one that
			// the new StageQuestRaidBoss already holds. Unlike the lists, boss_group has no null
			// check, so every raid_boss entry must contain it.
			IDictionary data_headers2 = (IDictionary)data_fieldsArray1[ "boss_group" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.boss_groupid = Convert.ToInt32( data_headers2[ "boss_groupid" ] );
			// stage_type is read as a signed byte here, while the stage's own stage_type at the
			// stage level is read as an int.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stage_type = Convert.ToSByte( data_headers2[ "stage_type" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.searchid = Convert.ToSByte( data_headers2[ "searchid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.name = ( string )data_headers2[ "name" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.appear_end = Convert.ToInt32( data_headers2[ "appear_end" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.pictid = Convert.ToInt32( data_headers2[ "pictid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.recommended_arthur = Convert.ToSByte( data_headers2[ "recommended_arthur" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stage_quest_areaid = Convert.ToInt32( data_headers2[ "stage_quest_areaid" ] );
			// bosses holds the individual fights of the group, each mapped into a
			// TeamBattleBossInfo.
			IList data_fields6 = (IList)data_headers2[ "bosses" ];

			if (data_fields6 != null && data_fields6.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses = new TeamBattleBossInfo[data_fields6.Count];
			for (int idx5 = 0; idx5 < data_fields6.Count; idx5++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5] = new TeamBattleBossInfo();
			IDictionary data_fieldsArray2 = (IDictionary)data_fields6[idx5];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].bossid = Convert.ToInt32( data_fieldsArray2[ "bossid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].is_only_my_deck = Convert.ToSByte( data_fieldsArray2[ "is_only_my_deck" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].arthur_limit = Convert.ToSByte( data_fieldsArray2[ "arthur_limit" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].end_turn = Convert.ToInt32( data_fieldsArray2[ "end_turn" ] );
			// difficulty is kept as text rather than converted to a number.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].difficulty = ( string )data_fieldsArray2[ "difficulty" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].bp_use = Convert.ToInt32( data_fieldsArray2[ "bp_use" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].bp_use_half = Convert.ToInt32( data_fieldsArray2[ "bp_use_half" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].is_continue = Convert.ToSByte( data_fieldsArray2[ "is_continue" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].bg_num = Convert.ToInt32( data_fieldsArray2[ "bg_num" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].pictid = Convert.ToInt32( data_fieldsArray2[ "pictid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].state = Convert.ToInt32( data_fieldsArray2[ "state" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].hint = ( string )data_fieldsArray2[ "hint" ];
			// Card rewards are objects holding a card id and an is_new flag, not bare ids.
			IList data_fields7 = (IList)data_fieldsArray2[ "reward_cardids" ];

			if (data_fields7 != null && data_fields7.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_cardids = new TeamBattleBossRewardCardIdInfo[data_fields7.Count];
			for (int idx6 = 0; idx6 < data_fields7.Count; idx6++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_cardids[idx6] = new TeamBattleBossRewardCardIdInfo();
			IDictionary data_fieldsArray4 = (IDictionary)data_fields7[idx6];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_cardids[idx6].cardid = Convert.ToInt32( data_fieldsArray4[ "cardid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_cardids[idx6].is_new = Convert.ToSByte( data_fieldsArray4[ "is_new" ] );
			}
			}
			// Sphr rewards have the same shape as card rewards, an id plus is_new, mapped into
			// TeamBattleBossRewardSphrIdInfo.
			IList data_fields9 = (IList)data_fieldsArray2[ "reward_sphrids" ];

			if (data_fields9 != null && data_fields9.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[data_fields9.Count];
			for (int idx8 = 0; idx8 < data_fields9.Count; idx8++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_sphrids[idx8] = new TeamBattleBossRewardSphrIdInfo();
			IDictionary data_fieldsArray6 = (IDictionary)data_fields9[idx8];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_sphrids[idx8].sphrid = Convert.ToInt32( data_fieldsArray6[ "sphrid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].reward_sphrids[idx8].is_new = Convert.ToSByte( data_fieldsArray6[ "is_new" ] );
			}
			}
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].is_model = Convert.ToInt32( data_fieldsArray2[ "is_model" ] );
			// user_buff_id is a flat number list, copied into an int array of the same length.
			IList data_fields11 = (IList)data_fieldsArray2[ "user_buff_id" ];

			if (data_fields11 != null && data_fields11.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].user_buff_id = new int[data_fields11.Count];
			for (int idx10 = 0; idx10 < data_fields11.Count; idx10++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].user_buff_id[idx10] = Convert.ToInt32( data_fields11[ idx10 ] );
			}
			}
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock_expire_time = Convert.ToInt32( data_fieldsArray2[ "unlock_expire_time" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].is_daily_ranking = Convert.ToSByte( data_fieldsArray2[ "is_daily_ranking" ] );
			// awake is a single nested object read without a null check, so every boss entry must
			// include it or the next line throws. Its flags are written into the awake member that
			// already exists on the boss.
			IDictionary data_fields12 = (IDictionary)data_fieldsArray2[ "awake" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_turn = Convert.ToSByte( data_fields12[ "is_turn" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_cost = Convert.ToSByte( data_fields12[ "is_cost" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_buff = Convert.ToSByte( data_fields12[ "is_buff" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_sphr_count = Convert.ToSByte( data_fields12[ "is_sphr_count" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_deck_trash = Convert.ToSByte( data_fields12[ "is_deck_trash" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].awake.is_deal = Convert.ToSByte( data_fields12[ "is_deal" ] );
			// challenge lists per-boss progress entries, each holding num, state_bit and is_new as
			// signed bytes.
			IList data_fields13 = (IList)data_fieldsArray2[ "challenge" ];

			if (data_fields13 != null && data_fields13.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].challenge = new ChallengeProgress[data_fields13.Count];
			for (int idx12 = 0; idx12 < data_fields13.Count; idx12++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].challenge[idx12] = new ChallengeProgress();
			IDictionary data_fieldsArray8 = (IDictionary)data_fields13[idx12];
			// state_bit is still range-checked as a signed byte, so a JSON value above 127 throws
			// OverflowException.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].challenge[idx12].num = Convert.ToSByte( data_fieldsArray8[ "num" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].challenge[idx12].state_bit = Convert.ToSByte( data_fieldsArray8[ "state_bit" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].challenge[idx12].is_new = Convert.ToSByte( data_fieldsArray8[ "is_new" ] );
			}
			}
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].is_lock = Convert.ToSByte( data_fieldsArray2[ "is_lock" ] );
			// unlock is another required nested object with no null check. Its fields go into the
			// boss's existing unlock member.
			IDictionary data_fields14 = (IDictionary)data_fieldsArray2[ "unlock" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.name = ( string )data_fields14[ "name" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.difficulty = ( string )data_fields14[ "difficulty" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_tab_name = ( string )data_fields14[ "story_tab_name" ];
			// story_sectionid is the only numeric field in unlock. The other unlock fields are
			// read as strings.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_sectionid = Convert.ToInt32( data_fields14[ "story_sectionid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_section_title = ( string )data_fields14[ "story_section_title" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_title = ( string )data_fields14[ "story_title" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_teambattle_group_name = ( string )data_fields14[ "story_teambattle_group_name" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bosses[idx5].unlock.story_teambattle_title = ( string )data_fields14[ "story_teambattle_title" ];
			}
			}
			// stories belong to the boss group, beside bosses, and are read after the whole bosses
			// loop ends.
			IList data_fields15 = (IList)data_headers2[ "stories" ];

			if (data_fields15 != null && data_fields15.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories = new StoryTeamBattleInfo[data_fields15.Count];
			for (int idx14 = 0; idx14 < data_fields15.Count; idx14++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14] = new StoryTeamBattleInfo();
			IDictionary data_fieldsArray10 = (IDictionary)data_fields15[idx14];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].story_teambattleid = Convert.ToInt32( data_fieldsArray10[ "story_teambattleid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].talkid = Convert.ToInt32( data_fieldsArray10[ "talkid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].state_flag = Convert.ToInt32( data_fieldsArray10[ "state_flag" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].title = ( string )data_fieldsArray10[ "title" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].is_lock = Convert.ToSByte( data_fieldsArray10[ "is_lock" ] );
			// Each story also needs an unlock object. This one carries story_sub_title where the
			// boss unlock carries the two teambattle fields.
			IDictionary data_fields16 = (IDictionary)data_fieldsArray10[ "unlock" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.name = ( string )data_fields16[ "name" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.difficulty = ( string )data_fields16[ "difficulty" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.story_tab_name = ( string )data_fields16[ "story_tab_name" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.story_sectionid = Convert.ToInt32( data_fields16[ "story_sectionid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.story_section_title = ( string )data_fields16[ "story_section_title" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.story_title = ( string )data_fields16[ "story_title" ];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.stories[idx14].unlock.story_sub_title = ( string )data_fields16[ "story_sub_title" ];
			}
			}
			// button_str1 and button_str2 are plain string lists. Each element is cast with
			// (string), so a non-string element throws.
			IList data_fields17 = (IList)data_headers2[ "button_str1" ];

			if (data_fields17 != null && data_fields17.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.button_str1 = new string[data_fields17.Count];
			for (int idx16 = 0; idx16 < data_fields17.Count; idx16++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.button_str1[idx16] = ( string )data_fields17[ idx16 ];
			}
			}
			IList data_fields18 = (IList)data_headers2[ "button_str2" ];

			if (data_fields18 != null && data_fields18.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.button_str2 = new string[data_fields18.Count];
			for (int idx17 = 0; idx17 < data_fields18.Count; idx17++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.button_str2[idx17] = ( string )data_fields18[ idx17 ];
			}
			}
			// bonus_flag and bonus_end_time close out the boss_group object.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bonus_flag = Convert.ToInt32( data_headers2[ "bonus_flag" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].boss_group.bonus_end_time = Convert.ToInt32( data_headers2[ "bonus_end_time" ] );
			// This line returns to the raid_boss entry level: hp_rate and point come from
			// data_fieldsArray1, not from boss_group.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].hp_rate = Convert.ToInt32( data_fieldsArray1[ "hp_rate" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].point = Convert.ToInt32( data_fieldsArray1[ "point" ] );
			// clear_reward tiers hold an is_already flag, a need_point threshold and a list of
			// rewards.
			IList data_fields19 = (IList)data_fieldsArray1[ "clear_reward" ];

			if (data_fields19 != null && data_fields19.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward = new StageQuestRaidBossClearRewardInfo[data_fields19.Count];
			for (int idx18 = 0; idx18 < data_fields19.Count; idx18++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18] = new StageQuestRaidBossClearRewardInfo();
			IDictionary data_fieldsArray12 = (IDictionary)data_fields19[idx18];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].is_already = Convert.ToSByte( data_fieldsArray12[ "is_already" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].need_point = Convert.ToInt32( data_fieldsArray12[ "need_point" ] );
			// Each tier's rewards map into RewardInfo. attack_reward below reads the same field
			// set into the same type.
			IList data_fields20 = (IList)data_fieldsArray12[ "rewards" ];

			if (data_fields20 != null && data_fields20.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards = new RewardInfo[data_fields20.Count];
			for (int idx19 = 0; idx19 < data_fields20.Count; idx19++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19] = new RewardInfo();
			IDictionary data_fieldsArray14 = (IDictionary)data_fields20[idx19];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].type = Convert.ToInt32( data_fieldsArray14[ "type" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].num = Convert.ToInt32( data_fieldsArray14[ "num" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].reward_typeid = Convert.ToInt32( data_fieldsArray14[ "reward_typeid" ] );
			// card_lv and card_fame are shorts, so values must fit in -32768 to 32767. card_love
			// on the following line stays an int.
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].card_lv = Convert.ToInt16( data_fieldsArray14[ "card_lv" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].card_fame = Convert.ToInt16( data_fieldsArray14[ "card_fame" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].card_love = Convert.ToInt32( data_fieldsArray14[ "card_love" ] );
			// card_skill_lv is a number list stored as a short array, one element per JSON entry.
			IList data_fields21 = (IList)data_fieldsArray14[ "card_skill_lv" ];

			if (data_fields21 != null && data_fields21.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].card_skill_lv = new short[data_fields21.Count];
			for (int idx20 = 0; idx20 < data_fields21.Count; idx20++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].clear_reward[idx18].rewards[idx19].card_skill_lv[idx20] = Convert.ToInt16( data_fields21[ idx20 ] );
			}
			}
			}
			}
			}
			}
			// This is read inside the raid_boss loop, after clear_reward is finished. Attack tiers
			// carry need_point and rewards but no is_already flag.
			IList data_fields22 = (IList)data_fieldsArray1[ "attack_reward" ];

			if (data_fields22 != null && data_fields22.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward = new StageQuestRaidBossAttackRewardInfo[data_fields22.Count];
			for (int idx21 = 0; idx21 < data_fields22.Count; idx21++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21] = new StageQuestRaidBossAttackRewardInfo();
			IDictionary data_fieldsArray16 = (IDictionary)data_fields22[idx21];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].need_point = Convert.ToInt32( data_fieldsArray16[ "need_point" ] );
			IList data_fields23 = (IList)data_fieldsArray16[ "rewards" ];

			if (data_fields23 != null && data_fields23.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards = new RewardInfo[data_fields23.Count];
			for (int idx22 = 0; idx22 < data_fields23.Count; idx22++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22] = new RewardInfo();
			IDictionary data_fieldsArray18 = (IDictionary)data_fields23[idx22];
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].type = Convert.ToInt32( data_fieldsArray18[ "type" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].num = Convert.ToInt32( data_fieldsArray18[ "num" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].reward_typeid = Convert.ToInt32( data_fieldsArray18[ "reward_typeid" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].card_lv = Convert.ToInt16( data_fieldsArray18[ "card_lv" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].card_fame = Convert.ToInt16( data_fieldsArray18[ "card_fame" ] );
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].card_love = Convert.ToInt32( data_fieldsArray18[ "card_love" ] );
			// This follows the same short-array conversion as the clear_reward card_skill_lv,
			// applied to attack-reward entries.
			IList data_fields24 = (IList)data_fieldsArray18[ "card_skill_lv" ];

			if (data_fields24 != null && data_fields24.Count > 0) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].card_skill_lv = new short[data_fields24.Count];
			for (int idx23 = 0; idx23 < data_fields24.Count; idx23++) {
			protoData.stage_quest.stage_object[idx].raid_boss[idx4].attack_reward[idx21].rewards[idx22].card_skill_lv[idx23] = Convert.ToInt16( data_fields24[ idx23 ] );
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			// This is back at the top level of the body, beside stage_quest, after all stage
			// objects are done.
			IList data_fields25 = (IList)decodedJson[ "stage_clear" ];

			if (data_fields25 != null && data_fields25.Count > 0) {
			protoData.stage_clear = new StageQuestClearNotificationInfo[data_fields25.Count];
			for (int idx24 = 0; idx24 < data_fields25.Count; idx24++) {
			protoData.stage_clear[idx24] = new StageQuestClearNotificationInfo();
			IDictionary data_fieldsArray20 = (IDictionary)data_fields25[idx24];
			protoData.stage_clear[idx24].is_break_reward_receive = Convert.ToSByte( data_fieldsArray20[ "is_break_reward_receive" ] );
			// need_point is read with Convert.ToInt64, unlike the int need_point fields in the
			// raid rewards, so a value above the int range is kept here.
			protoData.stage_clear[idx24].need_point = Convert.ToInt64( data_fieldsArray20[ "need_point" ] );
			protoData.stage_clear[idx24].stage_name = ( string )data_fieldsArray20[ "stage_name" ];
			}
			}
			// new_clear_stage is a flat number list of stage ids, stored as an int array.
			IList data_fields26 = (IList)decodedJson[ "new_clear_stage" ];

			if (data_fields26 != null && data_fields26.Count > 0) {
			protoData.new_clear_stage = new int[data_fields26.Count];
			for (int idx25 = 0; idx25 < data_fields26.Count; idx25++) {
			protoData.new_clear_stage[idx25] = Convert.ToInt32( data_fields26[ idx25 ] );
			}
			}

			/** 受信データを引数に指定の関数を呼ぶ。 */
			return onStageQuestShow(protoData);
			}

		/** 受信データを扱うI/F */
		protected virtual int onStageQuestShow(StageQuestShowReceiveData msg) { return 0; }

		/// <summary>
		/// Returns SendCall's result. The reply later arrives at StageQuestShowReceive through the
		/// ProtoRecvFunc registered here.
		/// </summary>
		public int StageQuestShowSend(StageQuestShowSendData msg) {
			Dictionary<string, object> data
			= new Dictionary<string, object>();

			// The string is filled by whichever branch below runs.
			String sendMsg = null;

			// A null msg still sends a request: the empty dictionary serializes to "{}", with no
			// areaid or is_solo.
			if (msg == null) {
			sendMsg = MiniJSON.Json.Serialize(data);
			// Both branches register the same receive handler, so the two requests differ only in
			// the JSON body.
			return SendCall(sendMsg, PROTO_METHOD_DEF.STAGEQUESTSHOW,
				new ProtoRecvFunc(	this.StageQuestShowReceive ));
			}

			// The dictionary is new, so Add cannot hit a duplicate key. These two entries are the
			// whole request body.
			data.Add( "areaid", msg.areaid );
			data.Add( "is_solo", msg.is_solo );

			// For areaid 5 and is_solo 1, the body has keys "areaid" and "is_solo" with those
			// values.
			sendMsg = MiniJSON.Json.Serialize(data);
			return SendCall(sendMsg, PROTO_METHOD_DEF.STAGEQUESTSHOW,
				new ProtoRecvFunc(	this.StageQuestShowReceive ));
		}
	}
}
