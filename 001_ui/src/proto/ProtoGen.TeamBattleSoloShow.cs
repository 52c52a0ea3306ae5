/*
 * Turns a newline-separated server reply into a TeamBattleSoloShowReceiveData and hands it to
 * onTeamBattleSoloShow, whose return value becomes this method's result. The common line goes to
 * CommonReceive and the optional popup line to PopupReceive. The data line is parsed as JSON only
 * when both succeed and the line is not empty. That JSON holds four lists of boss groups (normal,
 * special, key and event) with one shared shape, where each group holds bosses and stories, plus
 * one top-level background picture id. Each list is copied into a fresh typed array in document
 * order, so output indices match JSON indices.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using proto;
namespace proto {
public partial class ProtoGen {
	#region RECEIVE
/// <summary>
/// The reply is read in a fixed order: header checks first, then normal, special, key and event
/// groups, then event_bg_pictid. On every path that does not throw, it ends in exactly one call to
/// onTeamBattleSoloShow with out_rcv.
/// </summary>
public int TeamBattleSoloShowReceive( string result ){
	// Split breaks only on '\n', so a reply using "\r\n" would leave a trailing '\r' on each line.
	// Split always returns at least one element, so lines[0] exists even for an empty string. For
	// example, "a\nb" gives two elements, data becomes "b" and popup stays empty. Any lines after
	// the third are ignored.
	string[] lines = result.Split('\n');
	string common = lines[ 0];
	// Missing lines fall back to empty strings. A one-line reply therefore reaches the check below
	// with data.Length equal to 0 and takes the early return without touching JSON.
	string data = (lines.Length > 1)? lines[ 1] : string.Empty;
	// An empty popup string is still passed to PopupReceive below, so that method receives a value
	// even when the reply has only one or two lines.
	string popup = (lines.Length > 2)? lines[ 2] : string.Empty;
	// The object is created before the checks so that the early return still hands over a non-null
	// object. On that path its group arrays and event_bg_pictid keep their default values.
	TeamBattleSoloShowReceiveData out_rcv = new TeamBattleSoloShowReceiveData();
	// The || operator short-circuits left to right. When CommonReceive returns a negative value,
	// PopupReceive is never called. The empty-data test comes last, so the common and popup lines
	// are still processed for a reply that has no data line. Any non-negative result from both
	// calls counts as success.
	if( CommonReceive( common)<0 || PopupReceive( popup)<0 || data.Length==0)
		return onTeamBattleSoloShow( out_rcv);

	// Everything below assumes the data line is a JSON object. If it is not, the cast or the first
	// key lookup throws, and onTeamBattleSoloShow is not reached from this method.
	IDictionary<string, object> TeamBattleSoloShow = (IDictionary<string, object>)Json.Deserialize( data);
			// Every key read in this method is looked up by name with the indexer, so JSON field
			// order does not matter. When a Dictionary sits behind the interface, an absent key
			// throws KeyNotFoundException. A key present with JSON null yields null, which the
			// check below treats like an empty list.
			IList<System.Object> normal_groups = (IList<System.Object>)TeamBattleSoloShow["normal_groups"];
			// For a null or empty list the field is left unassigned, so consumers see its default
			// rather than a zero-length array. Every nested list in this method follows the same
			// rule.
			if( normal_groups!=null && normal_groups.Count>0){
				// The array is sized to the JSON list, so normal_groups[nc] lines up with the
				// nc-th JSON entry. Each slot gets a new TeamBattleBossGroupInfo before any of its
				// fields are written.
				out_rcv.normal_groups = new TeamBattleBossGroupInfo[ normal_groups.Count];
			for( int nc=0; nc<normal_groups.Count; nc++){
				out_rcv.normal_groups[ nc] = new TeamBattleBossGroupInfo();
				// Each list element must itself be a JSON object. A bare number or string in the
				// list makes this cast throw InvalidCastException.
				IDictionary<string, object>normal_groupsDictionary = (IDictionary<string, object>)normal_groups[ nc];
	// Convert.ToInt32 accepts any IConvertible value. A whole number above 2147483647 throws
	// OverflowException. A floating value rounds to nearest with ties to even, so 2.5 gives 2 and
	// 3.5 gives 4. A JSON null gives 0. Every ToInt32 field in this method follows these rules.
	out_rcv.normal_groups[ nc].boss_groupid = Convert.ToInt32( normal_groupsDictionary["boss_groupid"]);
	// An sbyte holds -128 to 127, so a value such as 200 throws OverflowException here. A JSON
	// true or false converts to 1 or 0, and null converts to 0. Every ToSByte field below shares
	// this range.
	out_rcv.normal_groups[ nc].stage_type = Convert.ToSByte( normal_groupsDictionary["stage_type"]);
	out_rcv.normal_groups[ nc].searchid = Convert.ToSByte( normal_groupsDictionary["searchid"]);
	// This uses a direct cast rather than Convert. A JSON null stays null, but a number in this
	// slot throws InvalidCastException instead of being turned into text.
	out_rcv.normal_groups[ nc].name = (string)normal_groupsDictionary["name"];
	out_rcv.normal_groups[ nc].appear_end = Convert.ToInt32( normal_groupsDictionary["appear_end"]);
	out_rcv.normal_groups[ nc].pictid = Convert.ToInt32( normal_groupsDictionary["pictid"]);
	out_rcv.normal_groups[ nc].recommended_arthur = Convert.ToSByte( normal_groupsDictionary["recommended_arthur"]);
	out_rcv.normal_groups[ nc].stage_quest_areaid = Convert.ToInt32( normal_groupsDictionary["stage_quest_areaid"]);
				// Bosses sit one level below groups. The loop variable he indexes both the JSON
				// list and the output array, and every boss field below is written through
				// out_rcv.normal_groups[nc].bosses[he].
				IList<System.Object> bosses = (IList<System.Object>)normal_groupsDictionary["bosses"];
				if( bosses!=null && bosses.Count>0){
					out_rcv.normal_groups[ nc].bosses = new TeamBattleBossInfo[ bosses.Count];
				for( int he=0; he<bosses.Count; he++){
					out_rcv.normal_groups[ nc].bosses[ he] = new TeamBattleBossInfo();
					IDictionary<string, object>bossesDictionary = (IDictionary<string, object>)bosses[ he];
	out_rcv.normal_groups[ nc].bosses[ he].bossid = Convert.ToInt32( bossesDictionary["bossid"]);
	out_rcv.normal_groups[ nc].bosses[ he].is_only_my_deck = Convert.ToSByte( bossesDictionary["is_only_my_deck"]);
	out_rcv.normal_groups[ nc].bosses[ he].arthur_limit = Convert.ToSByte( bossesDictionary["arthur_limit"]);
	out_rcv.normal_groups[ nc].bosses[ he].end_turn = Convert.ToInt32( bossesDictionary["end_turn"]);
	// difficulty is stored as text through a cast, unlike the numeric boss fields around it. A
	// JSON null leaves it null.
	out_rcv.normal_groups[ nc].bosses[ he].difficulty = (string)bossesDictionary["difficulty"];
	// bp_use and bp_use_half are read as two independent values; nothing here derives one from the
	// other.
	out_rcv.normal_groups[ nc].bosses[ he].bp_use = Convert.ToInt32( bossesDictionary["bp_use"]);
	out_rcv.normal_groups[ nc].bosses[ he].bp_use_half = Convert.ToInt32( bossesDictionary["bp_use_half"]);
	out_rcv.normal_groups[ nc].bosses[ he].is_continue = Convert.ToSByte( bossesDictionary["is_continue"]);
	out_rcv.normal_groups[ nc].bosses[ he].bg_num = Convert.ToInt32( bossesDictionary["bg_num"]);
	out_rcv.normal_groups[ nc].bosses[ he].pictid = Convert.ToInt32( bossesDictionary["pictid"]);
	// state is read as Int32 rather than sbyte, so it can carry values outside -128..127 without
	// overflowing.
	out_rcv.normal_groups[ nc].bosses[ he].state = Convert.ToInt32( bossesDictionary["state"]);
	out_rcv.normal_groups[ nc].bosses[ he].hint = (string)bossesDictionary["hint"];
					// Each reward card entry is an object holding cardid and is_new. Because
					// is_new goes through ToSByte, either 0/1 or true/false is accepted.
					IList<System.Object> reward_cardids = (IList<System.Object>)bossesDictionary["reward_cardids"];
					if( reward_cardids!=null && reward_cardids.Count>0){
						out_rcv.normal_groups[ nc].bosses[ he].reward_cardids = new TeamBattleBossRewardCardIdInfo[ reward_cardids.Count];
					for( int i_d=0; i_d<reward_cardids.Count; i_d++){
						out_rcv.normal_groups[ nc].bosses[ he].reward_cardids[ i_d] = new TeamBattleBossRewardCardIdInfo();
						IDictionary<string, object>reward_cardidsDictionary = (IDictionary<string, object>)reward_cardids[ i_d];
	out_rcv.normal_groups[ nc].bosses[ he].reward_cardids[ i_d].cardid = Convert.ToInt32( reward_cardidsDictionary["cardid"]);
	out_rcv.normal_groups[ nc].bosses[ he].reward_cardids[ i_d].is_new = Convert.ToSByte( reward_cardidsDictionary["is_new"]);
					}
					}
					// reward_sphrids has the same shape as reward_cardids but uses the key sphrid.
					// The two arrays are filled independently and may differ in length. For
					// example, two card entries and an empty sphr list set reward_cardids to
					// length 2 and leave reward_sphrids unassigned.
					IList<System.Object> reward_sphrids = (IList<System.Object>)bossesDictionary["reward_sphrids"];
					if( reward_sphrids!=null && reward_sphrids.Count>0){
						out_rcv.normal_groups[ nc].bosses[ he].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[ reward_sphrids.Count];
					for( int ig=0; ig<reward_sphrids.Count; ig++){
						out_rcv.normal_groups[ nc].bosses[ he].reward_sphrids[ ig] = new TeamBattleBossRewardSphrIdInfo();
						IDictionary<string, object>reward_sphridsDictionary = (IDictionary<string, object>)reward_sphrids[ ig];
	out_rcv.normal_groups[ nc].bosses[ he].reward_sphrids[ ig].sphrid = Convert.ToInt32( reward_sphridsDictionary["sphrid"]);
	out_rcv.normal_groups[ nc].bosses[ he].reward_sphrids[ ig].is_new = Convert.ToSByte( reward_sphridsDictionary["is_new"]);
					}
					}
	// is_model is read with ToInt32, although the other is_ fields use ToSByte, so it accepts
	// values beyond the sbyte range.
	out_rcv.normal_groups[ nc].bosses[ he].is_model = Convert.ToInt32( bossesDictionary["is_model"]);
					// This list holds bare numbers, not objects, so each element goes straight
					// through ToInt32 with no dictionary step. For example, [3, 7] becomes an int
					// array {3, 7}.
					IList<System.Object> user_buff_id = (IList<System.Object>)bossesDictionary["user_buff_id"];
					if( user_buff_id!=null && user_buff_id.Count>0){
						out_rcv.normal_groups[ nc].bosses[ he].user_buff_id = new int[ user_buff_id.Count];
					for( int ji=0; ji<user_buff_id.Count; ji++)
						out_rcv.normal_groups[ nc].bosses[ he].user_buff_id[ ji] = Convert.ToInt32( user_buff_id[ ji]);
					}
	// unlock_expire_time is a plain Int32 read, so whole numbers up to 2147483647 fit and larger
	// ones throw.
	out_rcv.normal_groups[ nc].bosses[ he].unlock_expire_time = Convert.ToInt32( bossesDictionary["unlock_expire_time"]);
	out_rcv.normal_groups[ nc].bosses[ he].is_daily_ranking = Convert.ToSByte( bossesDictionary["is_daily_ranking"]);
				// awake is a single JSON object rather than a list, so no array is made. Its six
				// flags are written in place into the awake member of bosses[he]; no new awake
				// value is created in this method.
				IDictionary<string, object> awake = (IDictionary<string, object>)bossesDictionary[ "awake"];
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_turn = Convert.ToSByte( awake["is_turn"]);
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_cost = Convert.ToSByte( awake["is_cost"]);
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_buff = Convert.ToSByte( awake["is_buff"]);
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_sphr_count = Convert.ToSByte( awake["is_sphr_count"]);
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_deck_trash = Convert.ToSByte( awake["is_deck_trash"]);
	out_rcv.normal_groups[ nc].bosses[ he].awake.is_deal = Convert.ToSByte( awake["is_deal"]);
					// Each challenge entry carries num, state_bit and is_new, all read as sbyte.
					// state_bit is stored as it arrives, with no bit decoding here.
					IList<System.Object> challenge = (IList<System.Object>)bossesDictionary["challenge"];
					if( challenge!=null && challenge.Count>0){
						out_rcv.normal_groups[ nc].bosses[ he].challenge = new ChallengeProgress[ challenge.Count];
					for( int ek=0; ek<challenge.Count; ek++){
						out_rcv.normal_groups[ nc].bosses[ he].challenge[ ek] = new ChallengeProgress();
						IDictionary<string, object>challengeDictionary = (IDictionary<string, object>)challenge[ ek];
	out_rcv.normal_groups[ nc].bosses[ he].challenge[ ek].num = Convert.ToSByte( challengeDictionary["num"]);
	out_rcv.normal_groups[ nc].bosses[ he].challenge[ ek].state_bit = Convert.ToSByte( challengeDictionary["state_bit"]);
	out_rcv.normal_groups[ nc].bosses[ he].challenge[ ek].is_new = Convert.ToSByte( challengeDictionary["is_new"]);
					}
					}
	// is_lock is read on its own and is not derived from challenge or unlock.
	out_rcv.normal_groups[ nc].bosses[ he].is_lock = Convert.ToSByte( bossesDictionary["is_lock"]);
				// Like awake, unlock is one object filled in place. This boss variant reads
				// story_teambattle_group_name and story_teambattle_title. The story variant
				// further down reads story_sub_title instead, so the two share only the local
				// name.
				IDictionary<string, object> unlock = (IDictionary<string, object>)bossesDictionary[ "unlock"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.name = (string)unlock["name"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_tab_name = (string)unlock["story_tab_name"];
	// story_sectionid is the only numeric field in unlock; every other unlock field is a string
	// taken by cast.
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_title = (string)unlock["story_title"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_teambattle_group_name = (string)unlock["story_teambattle_group_name"];
	out_rcv.normal_groups[ nc].bosses[ he].unlock.story_teambattle_title = (string)unlock["story_teambattle_title"];
				}
				}
				// Stories are a sibling list of bosses within the same group. A group can
				// therefore have stories and no bosses, or the reverse, and each field is left
				// unassigned when its list is null or empty.
				IList<System.Object> stories = (IList<System.Object>)normal_groupsDictionary["stories"];
				if( stories!=null && stories.Count>0){
					out_rcv.normal_groups[ nc].stories = new StoryTeamBattleInfo[ stories.Count];
				for( int ih=0; ih<stories.Count; ih++){
					out_rcv.normal_groups[ nc].stories[ ih] = new StoryTeamBattleInfo();
					IDictionary<string, object>storiesDictionary = (IDictionary<string, object>)stories[ ih];
	out_rcv.normal_groups[ nc].stories[ ih].story_teambattleid = Convert.ToInt32( storiesDictionary["story_teambattleid"]);
	out_rcv.normal_groups[ nc].stories[ ih].talkid = Convert.ToInt32( storiesDictionary["talkid"]);
	// state_flag is read as Int32 while is_lock just below is sbyte, so only state_flag can exceed
	// 127.
	out_rcv.normal_groups[ nc].stories[ ih].state_flag = Convert.ToInt32( storiesDictionary["state_flag"]);
	out_rcv.normal_groups[ nc].stories[ ih].title = (string)storiesDictionary["title"];
	out_rcv.normal_groups[ nc].stories[ ih].is_lock = Convert.ToSByte( storiesDictionary["is_lock"]);
				// This unlock is a fresh local in the stories loop block. It does not clash with
				// the boss-loop unlock above because the two blocks do not overlap.
				IDictionary<string, object> unlock = (IDictionary<string, object>)storiesDictionary[ "unlock"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.name = (string)unlock["name"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.normal_groups[ nc].stories[ ih].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.story_title = (string)unlock["story_title"];
	out_rcv.normal_groups[ nc].stories[ ih].unlock.story_sub_title = (string)unlock["story_sub_title"];
				}
				}
				// Button labels are plain JSON strings. Each element is cast, so a non-string
				// element throws InvalidCastException, while a JSON null becomes a null entry in
				// the array.
				IList<System.Object> button_str1 = (IList<System.Object>)normal_groupsDictionary["button_str1"];
				if( button_str1!=null && button_str1.Count>0){
					out_rcv.normal_groups[ nc].button_str1 = new string[ button_str1.Count];
				for( int id=0; id<button_str1.Count; id++)
					out_rcv.normal_groups[ nc].button_str1[ id] = (string)button_str1[ id];
				}
				// button_str2 is handled independently of button_str1, and the two arrays need not
				// have equal length.
				IList<System.Object> button_str2 = (IList<System.Object>)normal_groupsDictionary["button_str2"];
				if( button_str2!=null && button_str2.Count>0){
					out_rcv.normal_groups[ nc].button_str2 = new string[ button_str2.Count];
				for( int ie=0; ie<button_str2.Count; ie++)
					out_rcv.normal_groups[ nc].button_str2[ ie] = (string)button_str2[ ie];
				}
	// bonus_flag and bonus_end_time are group-level Int32 reads made after all of the group's
	// nested lists. A failure in a nested list therefore stops before they are set.
	out_rcv.normal_groups[ nc].bonus_flag = Convert.ToInt32( normal_groupsDictionary["bonus_flag"]);
	out_rcv.normal_groups[ nc].bonus_end_time = Convert.ToInt32( normal_groupsDictionary["bonus_end_time"]);
			}
			}
			// special_groups repeats the normal_groups parsing with the same
			// TeamBattleBossGroupInfo type and the same required keys, filling its own array. Only
			// the loop variable names differ (ni, nk, a_d and so on).
			IList<System.Object> special_groups = (IList<System.Object>)TeamBattleSoloShow["special_groups"];
			if( special_groups!=null && special_groups.Count>0){
				out_rcv.special_groups = new TeamBattleBossGroupInfo[ special_groups.Count];
			for( int ni=0; ni<special_groups.Count; ni++){
				out_rcv.special_groups[ ni] = new TeamBattleBossGroupInfo();
				// As with normal groups, each special group entry must be a JSON object and its
				// scalar keys must all be present.
				IDictionary<string, object>special_groupsDictionary = (IDictionary<string, object>)special_groups[ ni];
	out_rcv.special_groups[ ni].boss_groupid = Convert.ToInt32( special_groupsDictionary["boss_groupid"]);
	out_rcv.special_groups[ ni].stage_type = Convert.ToSByte( special_groupsDictionary["stage_type"]);
	out_rcv.special_groups[ ni].searchid = Convert.ToSByte( special_groupsDictionary["searchid"]);
	out_rcv.special_groups[ ni].name = (string)special_groupsDictionary["name"];
	out_rcv.special_groups[ ni].appear_end = Convert.ToInt32( special_groupsDictionary["appear_end"]);
	out_rcv.special_groups[ ni].pictid = Convert.ToInt32( special_groupsDictionary["pictid"]);
	out_rcv.special_groups[ ni].recommended_arthur = Convert.ToSByte( special_groupsDictionary["recommended_arthur"]);
	out_rcv.special_groups[ ni].stage_quest_areaid = Convert.ToInt32( special_groupsDictionary["stage_quest_areaid"]);
				// Bosses here follow the same layout and rules as in normal_groups: required keys,
				// sbyte flags limited to -128..127, and strings taken by cast.
				IList<System.Object> bosses = (IList<System.Object>)special_groupsDictionary["bosses"];
				if( bosses!=null && bosses.Count>0){
					out_rcv.special_groups[ ni].bosses = new TeamBattleBossInfo[ bosses.Count];
				for( int nk=0; nk<bosses.Count; nk++){
					out_rcv.special_groups[ ni].bosses[ nk] = new TeamBattleBossInfo();
					IDictionary<string, object>bossesDictionary = (IDictionary<string, object>)bosses[ nk];
	out_rcv.special_groups[ ni].bosses[ nk].bossid = Convert.ToInt32( bossesDictionary["bossid"]);
	out_rcv.special_groups[ ni].bosses[ nk].is_only_my_deck = Convert.ToSByte( bossesDictionary["is_only_my_deck"]);
	out_rcv.special_groups[ ni].bosses[ nk].arthur_limit = Convert.ToSByte( bossesDictionary["arthur_limit"]);
	out_rcv.special_groups[ ni].bosses[ nk].end_turn = Convert.ToInt32( bossesDictionary["end_turn"]);
	out_rcv.special_groups[ ni].bosses[ nk].difficulty = (string)bossesDictionary["difficulty"];
	out_rcv.special_groups[ ni].bosses[ nk].bp_use = Convert.ToInt32( bossesDictionary["bp_use"]);
	out_rcv.special_groups[ ni].bosses[ nk].bp_use_half = Convert.ToInt32( bossesDictionary["bp_use_half"]);
	out_rcv.special_groups[ ni].bosses[ nk].is_continue = Convert.ToSByte( bossesDictionary["is_continue"]);
	out_rcv.special_groups[ ni].bosses[ nk].bg_num = Convert.ToInt32( bossesDictionary["bg_num"]);
	out_rcv.special_groups[ ni].bosses[ nk].pictid = Convert.ToInt32( bossesDictionary["pictid"]);
	out_rcv.special_groups[ ni].bosses[ nk].state = Convert.ToInt32( bossesDictionary["state"]);
	out_rcv.special_groups[ ni].bosses[ nk].hint = (string)bossesDictionary["hint"];
					// Reward cards for special bosses are parsed as above. An empty list leaves
					// reward_cardids unassigned on this boss only.
					IList<System.Object> reward_cardids = (IList<System.Object>)bossesDictionary["reward_cardids"];
					if( reward_cardids!=null && reward_cardids.Count>0){
						out_rcv.special_groups[ ni].bosses[ nk].reward_cardids = new TeamBattleBossRewardCardIdInfo[ reward_cardids.Count];
					for( int a_d=0; a_d<reward_cardids.Count; a_d++){
						out_rcv.special_groups[ ni].bosses[ nk].reward_cardids[ a_d] = new TeamBattleBossRewardCardIdInfo();
						IDictionary<string, object>reward_cardidsDictionary = (IDictionary<string, object>)reward_cardids[ a_d];
	out_rcv.special_groups[ ni].bosses[ nk].reward_cardids[ a_d].cardid = Convert.ToInt32( reward_cardidsDictionary["cardid"]);
	out_rcv.special_groups[ ni].bosses[ nk].reward_cardids[ a_d].is_new = Convert.ToSByte( reward_cardidsDictionary["is_new"]);
					}
					}
					IList<System.Object> reward_sphrids = (IList<System.Object>)bossesDictionary["reward_sphrids"];
					if( reward_sphrids!=null && reward_sphrids.Count>0){
						out_rcv.special_groups[ ni].bosses[ nk].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[ reward_sphrids.Count];
					for( int a_h=0; a_h<reward_sphrids.Count; a_h++){
						out_rcv.special_groups[ ni].bosses[ nk].reward_sphrids[ a_h] = new TeamBattleBossRewardSphrIdInfo();
						IDictionary<string, object>reward_sphridsDictionary = (IDictionary<string, object>)reward_sphrids[ a_h];
	out_rcv.special_groups[ ni].bosses[ nk].reward_sphrids[ a_h].sphrid = Convert.ToInt32( reward_sphridsDictionary["sphrid"]);
	out_rcv.special_groups[ ni].bosses[ nk].reward_sphrids[ a_h].is_new = Convert.ToSByte( reward_sphridsDictionary["is_new"]);
					}
					}
	// is_model is again read as Int32, matching the normal-group reading.
	out_rcv.special_groups[ ni].bosses[ nk].is_model = Convert.ToInt32( bossesDictionary["is_model"]);
					IList<System.Object> user_buff_id = (IList<System.Object>)bossesDictionary["user_buff_id"];
					if( user_buff_id!=null && user_buff_id.Count>0){
						out_rcv.special_groups[ ni].bosses[ nk].user_buff_id = new int[ user_buff_id.Count];
					for( int a_j=0; a_j<user_buff_id.Count; a_j++)
						out_rcv.special_groups[ ni].bosses[ nk].user_buff_id[ a_j] = Convert.ToInt32( user_buff_id[ a_j]);
					}
	out_rcv.special_groups[ ni].bosses[ nk].unlock_expire_time = Convert.ToInt32( bossesDictionary["unlock_expire_time"]);
	out_rcv.special_groups[ ni].bosses[ nk].is_daily_ranking = Convert.ToSByte( bossesDictionary["is_daily_ranking"]);
				// The special boss's awake flags are written in place into
				// special_groups[ni].bosses[nk].awake.
				IDictionary<string, object> awake = (IDictionary<string, object>)bossesDictionary[ "awake"];
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_turn = Convert.ToSByte( awake["is_turn"]);
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_cost = Convert.ToSByte( awake["is_cost"]);
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_buff = Convert.ToSByte( awake["is_buff"]);
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_sphr_count = Convert.ToSByte( awake["is_sphr_count"]);
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_deck_trash = Convert.ToSByte( awake["is_deck_trash"]);
	out_rcv.special_groups[ ni].bosses[ nk].awake.is_deal = Convert.ToSByte( awake["is_deal"]);
					IList<System.Object> challenge = (IList<System.Object>)bossesDictionary["challenge"];
					if( challenge!=null && challenge.Count>0){
						out_rcv.special_groups[ ni].bosses[ nk].challenge = new ChallengeProgress[ challenge.Count];
					for( int em=0; em<challenge.Count; em++){
						out_rcv.special_groups[ ni].bosses[ nk].challenge[ em] = new ChallengeProgress();
						IDictionary<string, object>challengeDictionary = (IDictionary<string, object>)challenge[ em];
	out_rcv.special_groups[ ni].bosses[ nk].challenge[ em].num = Convert.ToSByte( challengeDictionary["num"]);
	out_rcv.special_groups[ ni].bosses[ nk].challenge[ em].state_bit = Convert.ToSByte( challengeDictionary["state_bit"]);
	out_rcv.special_groups[ ni].bosses[ nk].challenge[ em].is_new = Convert.ToSByte( challengeDictionary["is_new"]);
					}
					}
	out_rcv.special_groups[ ni].bosses[ nk].is_lock = Convert.ToSByte( bossesDictionary["is_lock"]);
				// This is the boss variant of unlock, with the two story_teambattle fields.
				IDictionary<string, object> unlock = (IDictionary<string, object>)bossesDictionary[ "unlock"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.name = (string)unlock["name"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_title = (string)unlock["story_title"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_teambattle_group_name = (string)unlock["story_teambattle_group_name"];
	out_rcv.special_groups[ ni].bosses[ nk].unlock.story_teambattle_title = (string)unlock["story_teambattle_title"];
				}
				}
				// Special-group stories mirror the normal-group stories, with their own loop index
				// nm.
				IList<System.Object> stories = (IList<System.Object>)special_groupsDictionary["stories"];
				if( stories!=null && stories.Count>0){
					out_rcv.special_groups[ ni].stories = new StoryTeamBattleInfo[ stories.Count];
				for( int nm=0; nm<stories.Count; nm++){
					out_rcv.special_groups[ ni].stories[ nm] = new StoryTeamBattleInfo();
					IDictionary<string, object>storiesDictionary = (IDictionary<string, object>)stories[ nm];
	out_rcv.special_groups[ ni].stories[ nm].story_teambattleid = Convert.ToInt32( storiesDictionary["story_teambattleid"]);
	out_rcv.special_groups[ ni].stories[ nm].talkid = Convert.ToInt32( storiesDictionary["talkid"]);
	out_rcv.special_groups[ ni].stories[ nm].state_flag = Convert.ToInt32( storiesDictionary["state_flag"]);
	out_rcv.special_groups[ ni].stories[ nm].title = (string)storiesDictionary["title"];
	out_rcv.special_groups[ ni].stories[ nm].is_lock = Convert.ToSByte( storiesDictionary["is_lock"]);
				// This is the story variant of unlock, ending with story_sub_title rather than the
				// teambattle fields.
				IDictionary<string, object> unlock = (IDictionary<string, object>)storiesDictionary[ "unlock"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.name = (string)unlock["name"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.special_groups[ ni].stories[ nm].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.story_title = (string)unlock["story_title"];
	out_rcv.special_groups[ ni].stories[ nm].unlock.story_sub_title = (string)unlock["story_sub_title"];
				}
				}
				// Button label arrays for special groups follow the same null-or-empty rule as
				// above.
				IList<System.Object> button_str1 = (IList<System.Object>)special_groupsDictionary["button_str1"];
				if( button_str1!=null && button_str1.Count>0){
					out_rcv.special_groups[ ni].button_str1 = new string[ button_str1.Count];
				for( int il=0; il<button_str1.Count; il++)
					out_rcv.special_groups[ ni].button_str1[ il] = (string)button_str1[ il];
				}
				IList<System.Object> button_str2 = (IList<System.Object>)special_groupsDictionary["button_str2"];
				if( button_str2!=null && button_str2.Count>0){
					out_rcv.special_groups[ ni].button_str2 = new string[ button_str2.Count];
				for( int ip=0; ip<button_str2.Count; ip++)
					out_rcv.special_groups[ ni].button_str2[ ip] = (string)button_str2[ ip];
				}
	// The bonus fields are read last for each special group, as in normal_groups.
	out_rcv.special_groups[ ni].bonus_flag = Convert.ToInt32( special_groupsDictionary["bonus_flag"]);
	out_rcv.special_groups[ ni].bonus_end_time = Convert.ToInt32( special_groupsDictionary["bonus_end_time"]);
			}
			}
			// key_groups is parsed the same way into its own array. A null or empty key_groups
			// list leaves out_rcv.key_groups unassigned even when the other lists are filled.
			IList<System.Object> key_groups = (IList<System.Object>)TeamBattleSoloShow["key_groups"];
			if( key_groups!=null && key_groups.Count>0){
				out_rcv.key_groups = new TeamBattleBossGroupInfo[ key_groups.Count];
			for( int nr=0; nr<key_groups.Count; nr++){
				out_rcv.key_groups[ nr] = new TeamBattleBossGroupInfo();
				IDictionary<string, object>key_groupsDictionary = (IDictionary<string, object>)key_groups[ nr];
	out_rcv.key_groups[ nr].boss_groupid = Convert.ToInt32( key_groupsDictionary["boss_groupid"]);
	out_rcv.key_groups[ nr].stage_type = Convert.ToSByte( key_groupsDictionary["stage_type"]);
	out_rcv.key_groups[ nr].searchid = Convert.ToSByte( key_groupsDictionary["searchid"]);
	out_rcv.key_groups[ nr].name = (string)key_groupsDictionary["name"];
	out_rcv.key_groups[ nr].appear_end = Convert.ToInt32( key_groupsDictionary["appear_end"]);
	out_rcv.key_groups[ nr].pictid = Convert.ToInt32( key_groupsDictionary["pictid"]);
	out_rcv.key_groups[ nr].recommended_arthur = Convert.ToSByte( key_groupsDictionary["recommended_arthur"]);
	out_rcv.key_groups[ nr].stage_quest_areaid = Convert.ToInt32( key_groupsDictionary["stage_quest_areaid"]);
				// Key-group bosses use loop index no and the same per-field conversions as the
				// lists above.
				IList<System.Object> bosses = (IList<System.Object>)key_groupsDictionary["bosses"];
				if( bosses!=null && bosses.Count>0){
					out_rcv.key_groups[ nr].bosses = new TeamBattleBossInfo[ bosses.Count];
				for( int no=0; no<bosses.Count; no++){
					out_rcv.key_groups[ nr].bosses[ no] = new TeamBattleBossInfo();
					IDictionary<string, object>bossesDictionary = (IDictionary<string, object>)bosses[ no];
	out_rcv.key_groups[ nr].bosses[ no].bossid = Convert.ToInt32( bossesDictionary["bossid"]);
	out_rcv.key_groups[ nr].bosses[ no].is_only_my_deck = Convert.ToSByte( bossesDictionary["is_only_my_deck"]);
	out_rcv.key_groups[ nr].bosses[ no].arthur_limit = Convert.ToSByte( bossesDictionary["arthur_limit"]);
	out_rcv.key_groups[ nr].bosses[ no].end_turn = Convert.ToInt32( bossesDictionary["end_turn"]);
	out_rcv.key_groups[ nr].bosses[ no].difficulty = (string)bossesDictionary["difficulty"];
	out_rcv.key_groups[ nr].bosses[ no].bp_use = Convert.ToInt32( bossesDictionary["bp_use"]);
	out_rcv.key_groups[ nr].bosses[ no].bp_use_half = Convert.ToInt32( bossesDictionary["bp_use_half"]);
	out_rcv.key_groups[ nr].bosses[ no].is_continue = Convert.ToSByte( bossesDictionary["is_continue"]);
	out_rcv.key_groups[ nr].bosses[ no].bg_num = Convert.ToInt32( bossesDictionary["bg_num"]);
	out_rcv.key_groups[ nr].bosses[ no].pictid = Convert.ToInt32( bossesDictionary["pictid"]);
	out_rcv.key_groups[ nr].bosses[ no].state = Convert.ToInt32( bossesDictionary["state"]);
	out_rcv.key_groups[ nr].bosses[ no].hint = (string)bossesDictionary["hint"];
					// Card rewards for key-group bosses use index i_a; each element must be an
					// object with cardid and is_new.
					IList<System.Object> reward_cardids = (IList<System.Object>)bossesDictionary["reward_cardids"];
					if( reward_cardids!=null && reward_cardids.Count>0){
						out_rcv.key_groups[ nr].bosses[ no].reward_cardids = new TeamBattleBossRewardCardIdInfo[ reward_cardids.Count];
					for( int i_a=0; i_a<reward_cardids.Count; i_a++){
						out_rcv.key_groups[ nr].bosses[ no].reward_cardids[ i_a] = new TeamBattleBossRewardCardIdInfo();
						IDictionary<string, object>reward_cardidsDictionary = (IDictionary<string, object>)reward_cardids[ i_a];
	out_rcv.key_groups[ nr].bosses[ no].reward_cardids[ i_a].cardid = Convert.ToInt32( reward_cardidsDictionary["cardid"]);
	out_rcv.key_groups[ nr].bosses[ no].reward_cardids[ i_a].is_new = Convert.ToSByte( reward_cardidsDictionary["is_new"]);
					}
					}
					IList<System.Object> reward_sphrids = (IList<System.Object>)bossesDictionary["reward_sphrids"];
					if( reward_sphrids!=null && reward_sphrids.Count>0){
						out_rcv.key_groups[ nr].bosses[ no].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[ reward_sphrids.Count];
					for( int i_h=0; i_h<reward_sphrids.Count; i_h++){
						out_rcv.key_groups[ nr].bosses[ no].reward_sphrids[ i_h] = new TeamBattleBossRewardSphrIdInfo();
						IDictionary<string, object>reward_sphridsDictionary = (IDictionary<string, object>)reward_sphrids[ i_h];
	out_rcv.key_groups[ nr].bosses[ no].reward_sphrids[ i_h].sphrid = Convert.ToInt32( reward_sphridsDictionary["sphrid"]);
	out_rcv.key_groups[ nr].bosses[ no].reward_sphrids[ i_h].is_new = Convert.ToSByte( reward_sphridsDictionary["is_new"]);
					}
					}
	out_rcv.key_groups[ nr].bosses[ no].is_model = Convert.ToInt32( bossesDictionary["is_model"]);
					// user_buff_id again holds bare numbers converted one by one with ToInt32.
					IList<System.Object> user_buff_id = (IList<System.Object>)bossesDictionary["user_buff_id"];
					if( user_buff_id!=null && user_buff_id.Count>0){
						out_rcv.key_groups[ nr].bosses[ no].user_buff_id = new int[ user_buff_id.Count];
					for( int i_i=0; i_i<user_buff_id.Count; i_i++)
						out_rcv.key_groups[ nr].bosses[ no].user_buff_id[ i_i] = Convert.ToInt32( user_buff_id[ i_i]);
					}
	out_rcv.key_groups[ nr].bosses[ no].unlock_expire_time = Convert.ToInt32( bossesDictionary["unlock_expire_time"]);
	out_rcv.key_groups[ nr].bosses[ no].is_daily_ranking = Convert.ToSByte( bossesDictionary["is_daily_ranking"]);
				// awake for key-group bosses is filled in place, as for the other groups.
				IDictionary<string, object> awake = (IDictionary<string, object>)bossesDictionary[ "awake"];
	out_rcv.key_groups[ nr].bosses[ no].awake.is_turn = Convert.ToSByte( awake["is_turn"]);
	out_rcv.key_groups[ nr].bosses[ no].awake.is_cost = Convert.ToSByte( awake["is_cost"]);
	out_rcv.key_groups[ nr].bosses[ no].awake.is_buff = Convert.ToSByte( awake["is_buff"]);
	out_rcv.key_groups[ nr].bosses[ no].awake.is_sphr_count = Convert.ToSByte( awake["is_sphr_count"]);
	out_rcv.key_groups[ nr].bosses[ no].awake.is_deck_trash = Convert.ToSByte( awake["is_deck_trash"]);
	out_rcv.key_groups[ nr].bosses[ no].awake.is_deal = Convert.ToSByte( awake["is_deal"]);
					IList<System.Object> challenge = (IList<System.Object>)bossesDictionary["challenge"];
					if( challenge!=null && challenge.Count>0){
						out_rcv.key_groups[ nr].bosses[ no].challenge = new ChallengeProgress[ challenge.Count];
					for( int i_k=0; i_k<challenge.Count; i_k++){
						out_rcv.key_groups[ nr].bosses[ no].challenge[ i_k] = new ChallengeProgress();
						IDictionary<string, object>challengeDictionary = (IDictionary<string, object>)challenge[ i_k];
	out_rcv.key_groups[ nr].bosses[ no].challenge[ i_k].num = Convert.ToSByte( challengeDictionary["num"]);
	out_rcv.key_groups[ nr].bosses[ no].challenge[ i_k].state_bit = Convert.ToSByte( challengeDictionary["state_bit"]);
	out_rcv.key_groups[ nr].bosses[ no].challenge[ i_k].is_new = Convert.ToSByte( challengeDictionary["is_new"]);
					}
					}
	out_rcv.key_groups[ nr].bosses[ no].is_lock = Convert.ToSByte( bossesDictionary["is_lock"]);
				// This is the boss variant of unlock again, carrying story_teambattle_group_name
				// and story_teambattle_title.
				IDictionary<string, object> unlock = (IDictionary<string, object>)bossesDictionary[ "unlock"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.name = (string)unlock["name"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_title = (string)unlock["story_title"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_teambattle_group_name = (string)unlock["story_teambattle_group_name"];
	out_rcv.key_groups[ nr].bosses[ no].unlock.story_teambattle_title = (string)unlock["story_teambattle_title"];
				}
				}
				// Key-group stories use index i_m and the same story fields as before.
				IList<System.Object> stories = (IList<System.Object>)key_groupsDictionary["stories"];
				if( stories!=null && stories.Count>0){
					out_rcv.key_groups[ nr].stories = new StoryTeamBattleInfo[ stories.Count];
				for( int i_m=0; i_m<stories.Count; i_m++){
					out_rcv.key_groups[ nr].stories[ i_m] = new StoryTeamBattleInfo();
					IDictionary<string, object>storiesDictionary = (IDictionary<string, object>)stories[ i_m];
	out_rcv.key_groups[ nr].stories[ i_m].story_teambattleid = Convert.ToInt32( storiesDictionary["story_teambattleid"]);
	out_rcv.key_groups[ nr].stories[ i_m].talkid = Convert.ToInt32( storiesDictionary["talkid"]);
	out_rcv.key_groups[ nr].stories[ i_m].state_flag = Convert.ToInt32( storiesDictionary["state_flag"]);
	out_rcv.key_groups[ nr].stories[ i_m].title = (string)storiesDictionary["title"];
	out_rcv.key_groups[ nr].stories[ i_m].is_lock = Convert.ToSByte( storiesDictionary["is_lock"]);
				// This is the story variant of unlock, reading story_sub_title.
				IDictionary<string, object> unlock = (IDictionary<string, object>)storiesDictionary[ "unlock"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.name = (string)unlock["name"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.key_groups[ nr].stories[ i_m].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.story_title = (string)unlock["story_title"];
	out_rcv.key_groups[ nr].stories[ i_m].unlock.story_sub_title = (string)unlock["story_sub_title"];
				}
				}
				// Key-group button labels are cast element by element, as above.
				IList<System.Object> button_str1 = (IList<System.Object>)key_groupsDictionary["button_str1"];
				if( button_str1!=null && button_str1.Count>0){
					out_rcv.key_groups[ nr].button_str1 = new string[ button_str1.Count];
				for( int i_n=0; i_n<button_str1.Count; i_n++)
					out_rcv.key_groups[ nr].button_str1[ i_n] = (string)button_str1[ i_n];
				}
				IList<System.Object> button_str2 = (IList<System.Object>)key_groupsDictionary["button_str2"];
				if( button_str2!=null && button_str2.Count>0){
					out_rcv.key_groups[ nr].button_str2 = new string[ button_str2.Count];
				for( int i_o=0; i_o<button_str2.Count; i_o++)
					out_rcv.key_groups[ nr].button_str2[ i_o] = (string)button_str2[ i_o];
				}
	// The group-level bonus reads close each key group.
	out_rcv.key_groups[ nr].bonus_flag = Convert.ToInt32( key_groupsDictionary["bonus_flag"]);
	out_rcv.key_groups[ nr].bonus_end_time = Convert.ToInt32( key_groupsDictionary["bonus_end_time"]);
			}
			}
			// event_groups is the last of the four lists and is reached only after the normal,
			// special and key lists have parsed without throwing.
			IList<System.Object> event_groups = (IList<System.Object>)TeamBattleSoloShow["event_groups"];
			if( event_groups!=null && event_groups.Count>0){
				out_rcv.event_groups = new TeamBattleBossGroupInfo[ event_groups.Count];
			for( int nt=0; nt<event_groups.Count; nt++){
				out_rcv.event_groups[ nt] = new TeamBattleBossGroupInfo();
				IDictionary<string, object>event_groupsDictionary = (IDictionary<string, object>)event_groups[ nt];
	out_rcv.event_groups[ nt].boss_groupid = Convert.ToInt32( event_groupsDictionary["boss_groupid"]);
	out_rcv.event_groups[ nt].stage_type = Convert.ToSByte( event_groupsDictionary["stage_type"]);
	out_rcv.event_groups[ nt].searchid = Convert.ToSByte( event_groupsDictionary["searchid"]);
	out_rcv.event_groups[ nt].name = (string)event_groupsDictionary["name"];
	out_rcv.event_groups[ nt].appear_end = Convert.ToInt32( event_groupsDictionary["appear_end"]);
	out_rcv.event_groups[ nt].pictid = Convert.ToInt32( event_groupsDictionary["pictid"]);
	out_rcv.event_groups[ nt].recommended_arthur = Convert.ToSByte( event_groupsDictionary["recommended_arthur"]);
	out_rcv.event_groups[ nt].stage_quest_areaid = Convert.ToInt32( event_groupsDictionary["stage_quest_areaid"]);
				// Event-group bosses use index nv and the same required keys as the other groups'
				// bosses.
				IList<System.Object> bosses = (IList<System.Object>)event_groupsDictionary["bosses"];
				if( bosses!=null && bosses.Count>0){
					out_rcv.event_groups[ nt].bosses = new TeamBattleBossInfo[ bosses.Count];
				for( int nv=0; nv<bosses.Count; nv++){
					out_rcv.event_groups[ nt].bosses[ nv] = new TeamBattleBossInfo();
					IDictionary<string, object>bossesDictionary = (IDictionary<string, object>)bosses[ nv];
	out_rcv.event_groups[ nt].bosses[ nv].bossid = Convert.ToInt32( bossesDictionary["bossid"]);
	out_rcv.event_groups[ nt].bosses[ nv].is_only_my_deck = Convert.ToSByte( bossesDictionary["is_only_my_deck"]);
	out_rcv.event_groups[ nt].bosses[ nv].arthur_limit = Convert.ToSByte( bossesDictionary["arthur_limit"]);
	out_rcv.event_groups[ nt].bosses[ nv].end_turn = Convert.ToInt32( bossesDictionary["end_turn"]);
	out_rcv.event_groups[ nt].bosses[ nv].difficulty = (string)bossesDictionary["difficulty"];
	out_rcv.event_groups[ nt].bosses[ nv].bp_use = Convert.ToInt32( bossesDictionary["bp_use"]);
	out_rcv.event_groups[ nt].bosses[ nv].bp_use_half = Convert.ToInt32( bossesDictionary["bp_use_half"]);
	out_rcv.event_groups[ nt].bosses[ nv].is_continue = Convert.ToSByte( bossesDictionary["is_continue"]);
	out_rcv.event_groups[ nt].bosses[ nv].bg_num = Convert.ToInt32( bossesDictionary["bg_num"]);
	out_rcv.event_groups[ nt].bosses[ nv].pictid = Convert.ToInt32( bossesDictionary["pictid"]);
	out_rcv.event_groups[ nt].bosses[ nv].state = Convert.ToInt32( bossesDictionary["state"]);
	out_rcv.event_groups[ nt].bosses[ nv].hint = (string)bossesDictionary["hint"];
					// Card rewards for event bosses use index jc; a null or empty list leaves the
					// field unassigned.
					IList<System.Object> reward_cardids = (IList<System.Object>)bossesDictionary["reward_cardids"];
					if( reward_cardids!=null && reward_cardids.Count>0){
						out_rcv.event_groups[ nt].bosses[ nv].reward_cardids = new TeamBattleBossRewardCardIdInfo[ reward_cardids.Count];
					for( int jc=0; jc<reward_cardids.Count; jc++){
						out_rcv.event_groups[ nt].bosses[ nv].reward_cardids[ jc] = new TeamBattleBossRewardCardIdInfo();
						IDictionary<string, object>reward_cardidsDictionary = (IDictionary<string, object>)reward_cardids[ jc];
	out_rcv.event_groups[ nt].bosses[ nv].reward_cardids[ jc].cardid = Convert.ToInt32( reward_cardidsDictionary["cardid"]);
	out_rcv.event_groups[ nt].bosses[ nv].reward_cardids[ jc].is_new = Convert.ToSByte( reward_cardidsDictionary["is_new"]);
					}
					}
					IList<System.Object> reward_sphrids = (IList<System.Object>)bossesDictionary["reward_sphrids"];
					if( reward_sphrids!=null && reward_sphrids.Count>0){
						out_rcv.event_groups[ nt].bosses[ nv].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[ reward_sphrids.Count];
					for( int je=0; je<reward_sphrids.Count; je++){
						out_rcv.event_groups[ nt].bosses[ nv].reward_sphrids[ je] = new TeamBattleBossRewardSphrIdInfo();
						IDictionary<string, object>reward_sphridsDictionary = (IDictionary<string, object>)reward_sphrids[ je];
	out_rcv.event_groups[ nt].bosses[ nv].reward_sphrids[ je].sphrid = Convert.ToInt32( reward_sphridsDictionary["sphrid"]);
	out_rcv.event_groups[ nt].bosses[ nv].reward_sphrids[ je].is_new = Convert.ToSByte( reward_sphridsDictionary["is_new"]);
					}
					}
	out_rcv.event_groups[ nt].bosses[ nv].is_model = Convert.ToInt32( bossesDictionary["is_model"]);
					// Each event boss's user_buff_id numbers go through ToInt32, so a floating
					// value is rounded to nearest.
					IList<System.Object> user_buff_id = (IList<System.Object>)bossesDictionary["user_buff_id"];
					if( user_buff_id!=null && user_buff_id.Count>0){
						out_rcv.event_groups[ nt].bosses[ nv].user_buff_id = new int[ user_buff_id.Count];
					for( int jg=0; jg<user_buff_id.Count; jg++)
						out_rcv.event_groups[ nt].bosses[ nv].user_buff_id[ jg] = Convert.ToInt32( user_buff_id[ jg]);
					}
	out_rcv.event_groups[ nt].bosses[ nv].unlock_expire_time = Convert.ToInt32( bossesDictionary["unlock_expire_time"]);
	out_rcv.event_groups[ nt].bosses[ nv].is_daily_ranking = Convert.ToSByte( bossesDictionary["is_daily_ranking"]);
				// Event bosses' awake flags are written in place, one sbyte each.
				IDictionary<string, object> awake = (IDictionary<string, object>)bossesDictionary[ "awake"];
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_turn = Convert.ToSByte( awake["is_turn"]);
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_cost = Convert.ToSByte( awake["is_cost"]);
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_buff = Convert.ToSByte( awake["is_buff"]);
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_sphr_count = Convert.ToSByte( awake["is_sphr_count"]);
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_deck_trash = Convert.ToSByte( awake["is_deck_trash"]);
	out_rcv.event_groups[ nt].bosses[ nv].awake.is_deal = Convert.ToSByte( awake["is_deal"]);
					IList<System.Object> challenge = (IList<System.Object>)bossesDictionary["challenge"];
					if( challenge!=null && challenge.Count>0){
						out_rcv.event_groups[ nt].bosses[ nv].challenge = new ChallengeProgress[ challenge.Count];
					for( int jk=0; jk<challenge.Count; jk++){
						out_rcv.event_groups[ nt].bosses[ nv].challenge[ jk] = new ChallengeProgress();
						IDictionary<string, object>challengeDictionary = (IDictionary<string, object>)challenge[ jk];
	out_rcv.event_groups[ nt].bosses[ nv].challenge[ jk].num = Convert.ToSByte( challengeDictionary["num"]);
	out_rcv.event_groups[ nt].bosses[ nv].challenge[ jk].state_bit = Convert.ToSByte( challengeDictionary["state_bit"]);
	out_rcv.event_groups[ nt].bosses[ nv].challenge[ jk].is_new = Convert.ToSByte( challengeDictionary["is_new"]);
					}
					}
	out_rcv.event_groups[ nt].bosses[ nv].is_lock = Convert.ToSByte( bossesDictionary["is_lock"]);
				// This is the boss variant of unlock for event groups, with the story_teambattle
				// fields.
				IDictionary<string, object> unlock = (IDictionary<string, object>)bossesDictionary[ "unlock"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.name = (string)unlock["name"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_title = (string)unlock["story_title"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_teambattle_group_name = (string)unlock["story_teambattle_group_name"];
	out_rcv.event_groups[ nt].bosses[ nv].unlock.story_teambattle_title = (string)unlock["story_teambattle_title"];
				}
				}
				// Event-group stories use index jo and mirror the stories of the other groups.
				IList<System.Object> stories = (IList<System.Object>)event_groupsDictionary["stories"];
				if( stories!=null && stories.Count>0){
					out_rcv.event_groups[ nt].stories = new StoryTeamBattleInfo[ stories.Count];
				for( int jo=0; jo<stories.Count; jo++){
					out_rcv.event_groups[ nt].stories[ jo] = new StoryTeamBattleInfo();
					IDictionary<string, object>storiesDictionary = (IDictionary<string, object>)stories[ jo];
	out_rcv.event_groups[ nt].stories[ jo].story_teambattleid = Convert.ToInt32( storiesDictionary["story_teambattleid"]);
	out_rcv.event_groups[ nt].stories[ jo].talkid = Convert.ToInt32( storiesDictionary["talkid"]);
	out_rcv.event_groups[ nt].stories[ jo].state_flag = Convert.ToInt32( storiesDictionary["state_flag"]);
	out_rcv.event_groups[ nt].stories[ jo].title = (string)storiesDictionary["title"];
	out_rcv.event_groups[ nt].stories[ jo].is_lock = Convert.ToSByte( storiesDictionary["is_lock"]);
				// This is the story variant of unlock, reading story_sub_title.
				IDictionary<string, object> unlock = (IDictionary<string, object>)storiesDictionary[ "unlock"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.name = (string)unlock["name"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.difficulty = (string)unlock["difficulty"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.story_tab_name = (string)unlock["story_tab_name"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.story_sectionid = Convert.ToInt32( unlock["story_sectionid"]);
	out_rcv.event_groups[ nt].stories[ jo].unlock.story_section_title = (string)unlock["story_section_title"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.story_title = (string)unlock["story_title"];
	out_rcv.event_groups[ nt].stories[ jo].unlock.story_sub_title = (string)unlock["story_sub_title"];
				}
				}
				// Event-group button labels follow the same cast and null-or-empty rules.
				IList<System.Object> button_str1 = (IList<System.Object>)event_groupsDictionary["button_str1"];
				if( button_str1!=null && button_str1.Count>0){
					out_rcv.event_groups[ nt].button_str1 = new string[ button_str1.Count];
				for( int jq=0; jq<button_str1.Count; jq++)
					out_rcv.event_groups[ nt].button_str1[ jq] = (string)button_str1[ jq];
				}
				IList<System.Object> button_str2 = (IList<System.Object>)event_groupsDictionary["button_str2"];
				if( button_str2!=null && button_str2.Count>0){
					out_rcv.event_groups[ nt].button_str2 = new string[ button_str2.Count];
				for( int js=0; js<button_str2.Count; js++)
					out_rcv.event_groups[ nt].button_str2[ js] = (string)button_str2[ js];
				}
	// The bonus fields close each event group, as in the other three lists.
	out_rcv.event_groups[ nt].bonus_flag = Convert.ToInt32( event_groupsDictionary["bonus_flag"]);
	out_rcv.event_groups[ nt].bonus_end_time = Convert.ToInt32( event_groupsDictionary["bonus_end_time"]);
			}
			}
	// event_bg_pictid is the only top-level scalar and is read last, after all four lists. The
	// early return skips it, leaving its default. An absent key here throws only after every group
	// array has been filled.
	out_rcv.event_bg_pictid = Convert.ToInt32( TeamBattleSoloShow["event_bg_pictid"]);
	// This method returns whatever onTeamBattleSoloShow returns for the filled object. The early
	// return above goes through the same call with an unfilled one.
	return onTeamBattleSoloShow( out_rcv);
}
	#endregion
}
}
