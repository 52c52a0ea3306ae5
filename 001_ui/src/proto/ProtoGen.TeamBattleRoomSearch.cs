/*
 * Turns a team battle room search response into a TeamBattleMultiRoomSearchReceiveData and hands
 * it to onTeamBattleMultiRoomSearch, returning that handler's int result. The body is split on
 * newlines into a common part, a JSON contents part and a popup part. The first and last go to
 * CommonReceive and PopupReceive, and the JSON is read with MiniJSON. The contents fill, in order,
 * the rooms list, the search entries, four boss group lists with one shared field layout, and four
 * top level numbers. An absent or empty list leaves its field as the new object set it, and a
 * failed check skips parsing but still calls the handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

namespace proto
{
	public partial class ProtoGen
    {
		/// <summary>
		/// Reads one response body and returns whatever onTeamBattleMultiRoomSearch returns for the
		/// data it built. Values are written straight into receiveData as they are read, with no
		/// second pass. An exception partway, such as InvalidCastException from a JSON value of the
		/// wrong kind, OverflowException from a number too big for its field, or
		/// NullReferenceException from a missing nested object, leaves the method without calling
		/// the handler at all.
		/// </summary>
		public int TeamBattleMultiRoomSearchReceive( string body )
        {
			// Only '\n' separates the parts, so any '\r' stays at the end of a piece, and text
			// after a third newline is never read. For the body "C\nJ" the array has two entries:
			// C is the common part, J is the contents, and the popup part falls back to an empty
			// string. A null body throws NullReferenceException here, before any handler runs.
			string[] data = body.Split( '\n' );
			// Split returns at least one element for any non null string, so data[0] exists even
			// for an empty body. An empty body gives an empty common part and empty contents, and
			// then takes the early return below.
			string commonMessage = data[ 0 ];
			// The Length guard turns a missing second piece into string.Empty instead of an
			// IndexOutOfRangeException. A body with no newline at all therefore has empty
			// contents, and no JSON is parsed for it.
			string contentsMessage = data.Length > 1 ? data[ 1 ] : string.Empty;
			// Same guard for the third piece. PopupReceive is therefore called with an empty
			// string whenever the body has fewer than three parts, as long as CommonReceive has
			// not already failed.
			string popupMessage = data.Length > 2 ? data[ 2 ] : string.Empty;
            // Created before the checks so the early return still passes a real object to the
            // handler. Every field the parse does not reach keeps the value this constructor gives
            // it.
            TeamBattleMultiRoomSearchReceiveData receiveData = new TeamBattleMultiRoomSearchReceiveData();
			// The || operators stop at the first true test. A negative CommonReceive result means
			// PopupReceive is never called, and both calls run before the contents length is
			// looked at. So with common and popup accepted but contents empty, both side handlers
			// have already run and the handler gets an unfilled receiveData. A result of 0 from
			// either call counts as success; only values below 0 stop the parse.
			if( ( CommonReceive( commonMessage ) < 0 ) || ( PopupReceive( popupMessage ) < 0 ) || ( contentsMessage.Length <= 0 ) )
            {
                // The handler is called on this path too, so it must cope with a receiveData whose
                // arrays and numbers were never set from JSON.
                return onTeamBattleMultiRoomSearch( receiveData );
            }
            // The cast assumes the contents is a JSON object. A top level JSON array makes the
            // cast throw InvalidCastException, and if Json.Deserialize gives null, the first
            // indexer below throws NullReferenceException.
            var obj = (IDictionary)Json.Deserialize( contentsMessage );
            // Lists and objects are read through the non generic IList and IDictionary views, so
            // element kinds are checked only by these casts. A rooms key holding an object or a
            // number instead of an array throws InvalidCastException here.
            var __tmp_rooms = (IList)obj[ "rooms" ];
            // A missing list and an empty one both skip the block, so receiveData.rooms keeps its
            // constructor value rather than becoming a zero length array. Code that reads rooms
            // has to handle that starting value, not just Length == 0.
            if ( __tmp_rooms != null && __tmp_rooms.Count > 0 )
            {
                 // The array is sized from the JSON count, so index __j0 in rooms matches index
                 // __j0 in the JSON list. For a list of three rooms, slots 0, 1 and 2 are filled
                 // in that order and none is skipped.
                 receiveData.rooms = new TeamBattleRoomInfo[__tmp_rooms.Count];
                 for ( int __j0 = 0 ; __j0 < __tmp_rooms.Count ; ++__j0 )
                 {
                     // Each slot is created before its nested parts are written. owner and
                     // boss_group are not created here, so the writes below go into the owner and
                     // boss_group that TeamBattleRoomInfo already provides, either as value type
                     // fields or as objects its constructor sets up; without that the first write
                     // would throw.
                     receiveData.rooms[__j0] = new TeamBattleRoomInfo();
                     // A room entry that is JSON null casts to null, and the next indexer throws
                     // NullReferenceException. An entry that is not an object throws
                     // InvalidCastException.
                     var __receiveDataTmp00 = (IDictionary)__tmp_rooms[__j0];
                     // roomid is read as Int64 while most ids here are Int32, so room ids above
                     // 2147483647 fit. Convert rounds non integral numbers half to even, so 7.5
                     // becomes 8 and 6.5 becomes 6.
                     receiveData.rooms[__j0].roomid = Convert.ToInt64( __receiveDataTmp00[ "roomid" ] );
                     // When the dictionary yields null for an absent key, Convert.ToInt32 turns
                     // that null into 0. A room without bossid can therefore read as bossid 0
                     // rather than failing.
                     receiveData.rooms[__j0].bossid = Convert.ToInt32( __receiveDataTmp00[ "bossid" ] );
                     // owner is a nested JSON object with no null check. A missing or null owner
                     // makes the first owner read below throw NullReferenceException, unlike a
                     // missing number, which can come through as 0.
                     var __receiveDataTmp01 = (IDictionary)__receiveDataTmp00[ "owner" ];
                     // Owner fields are copied one by one from this dictionary. No field depends
                     // on another, so the order of these reads does not change the result.
                     receiveData.rooms[__j0].owner.userid = Convert.ToInt32( __receiveDataTmp01[ "userid" ] );
                     // Strings are taken with a direct cast, not Convert. A JSON number in name
                     // throws InvalidCastException, while JSON null gives a null name.
                     receiveData.rooms[__j0].owner.name = (string)__receiveDataTmp01[ "name" ];
                     receiveData.rooms[__j0].owner.lv = Convert.ToInt32( __receiveDataTmp01[ "lv" ] );
                     // The SByte fields hold -128 to 127. A JSON value of 200 makes
                     // Convert.ToSByte throw OverflowException and stops the whole parse. A JSON
                     // true or false arrives as a bool and converts to 1 or 0.
                     receiveData.rooms[__j0].owner.arthur_type = Convert.ToSByte( __receiveDataTmp01[ "arthur_type" ] );
                     receiveData.rooms[__j0].owner.is_burst = Convert.ToSByte( __receiveDataTmp01[ "is_burst" ] );
                     receiveData.rooms[__j0].owner.job_type = Convert.ToSByte( __receiveDataTmp01[ "job_type" ] );
                     // hp, atkp, intp and mndp are read as Int32. A numeric string such as "1200"
                     // is accepted too, because Convert.ToInt32 parses a string it is given; a non
                     // numeric string throws FormatException.
                     receiveData.rooms[__j0].owner.hp = Convert.ToInt32( __receiveDataTmp01[ "hp" ] );
                     receiveData.rooms[__j0].owner.atkp = Convert.ToInt32( __receiveDataTmp01[ "atkp" ] );
                     receiveData.rooms[__j0].owner.intp = Convert.ToInt32( __receiveDataTmp01[ "intp" ] );
                     receiveData.rooms[__j0].owner.mndp = Convert.ToInt32( __receiveDataTmp01[ "mndp" ] );
                     // deck_rank shares the SByte range of the other small owner values, so a rank
                     // outside -128 to 127 ends parsing with OverflowException.
                     receiveData.rooms[__j0].owner.deck_rank = Convert.ToSByte( __receiveDataTmp01[ "deck_rank" ] );
                     // leader_card is a second level of nesting inside owner and gets the same
                     // treatment. It must be a JSON object, and its values are written into the
                     // leader_card the owner already holds, never into a new one.
                     var __receiveDataTmp02 = (IDictionary)__receiveDataTmp01[ "leader_card" ];
                     receiveData.rooms[__j0].owner.leader_card.cardid = Convert.ToInt32( __receiveDataTmp02[ "cardid" ] );
                     receiveData.rooms[__j0].owner.leader_card.lv = Convert.ToInt32( __receiveDataTmp02[ "lv" ] );
                     // skill_lv is the only list in this response converted to Int16, so each
                     // entry must lie between -32768 and 32767.
                     var __tmp_skill_lv = (IList)__receiveDataTmp02[ "skill_lv" ];
                     if ( __tmp_skill_lv != null && __tmp_skill_lv.Count > 0 )
                     {
                          // For "skill_lv": [3, 1, 2] this makes a short[3] holding 3, 1 and 2.
                          // For [] or a missing key no array is made, and the field keeps its
                          // starting value.
                          receiveData.rooms[__j0].owner.leader_card.skill_lv = new short[__tmp_skill_lv.Count];
                          for ( int __j1 = 0 ; __j1 < __tmp_skill_lv.Count ; ++__j1 )
                          {
                               receiveData.rooms[__j0].owner.leader_card.skill_lv[__j1] = Convert.ToInt16( __tmp_skill_lv[__j1] );
                          }
                     }
                     // Reading resumes on leader_card after the skill list. All leader_card values
                     // come from the same dictionary even though the list is read between them.
                     receiveData.rooms[__j0].owner.leader_card.love = Convert.ToInt32( __receiveDataTmp02[ "love" ] );
                     receiveData.rooms[__j0].owner.leader_card.hp = Convert.ToInt32( __receiveDataTmp02[ "hp" ] );
                     receiveData.rooms[__j0].owner.leader_card.atkp = Convert.ToInt32( __receiveDataTmp02[ "atkp" ] );
                     receiveData.rooms[__j0].owner.leader_card.intp = Convert.ToInt32( __receiveDataTmp02[ "intp" ] );
                     receiveData.rooms[__j0].owner.leader_card.mndp = Convert.ToInt32( __receiveDataTmp02[ "mndp" ] );
                     // fame on the leader card is Int32; the room level owner_leader_card_fame
                     // read later is Int16, so the two limits differ.
                     receiveData.rooms[__j0].owner.leader_card.fame = Convert.ToInt32( __receiveDataTmp02[ "fame" ] );
                     // These reads go back to the owner dictionary. leader_card is finished, and
                     // get_fp, comment and the values after it belong to owner itself.
                     receiveData.rooms[__j0].owner.get_fp = Convert.ToInt32( __receiveDataTmp01[ "get_fp" ] );
                     receiveData.rooms[__j0].owner.comment = (string)__receiveDataTmp01[ "comment" ];
                     // friend_state and is_rookie_bonus are Int32, so unlike the SByte flags they
                     // accept any value in the Int32 range.
                     receiveData.rooms[__j0].owner.friend_state = Convert.ToInt32( __receiveDataTmp01[ "friend_state" ] );
                     receiveData.rooms[__j0].owner.is_rookie_bonus = Convert.ToInt32( __receiveDataTmp01[ "is_rookie_bonus" ] );
                     receiveData.rooms[__j0].owner.deck_name = (string)__receiveDataTmp01[ "deck_name" ];
                     // rental_idx and play_log_turn are SByte, so each must lie in -128 to 127.
                     receiveData.rooms[__j0].owner.rental_idx = Convert.ToSByte( __receiveDataTmp01[ "rental_idx" ] );
                     receiveData.rooms[__j0].owner.play_log_turn = Convert.ToSByte( __receiveDataTmp01[ "play_log_turn" ] );
                     // attr_nums, kind_nums and deck_honorids use the same guard as every other
                     // list. Each is built only when present and non empty, and their lengths are
                     // independent of one another.
                     var __tmp_attr_nums = (IList)__receiveDataTmp01[ "attr_nums" ];
                     if ( __tmp_attr_nums != null && __tmp_attr_nums.Count > 0 )
                     {
                          receiveData.rooms[__j0].owner.attr_nums = new int[__tmp_attr_nums.Count];
                          for ( int __j2 = 0 ; __j2 < __tmp_attr_nums.Count ; ++__j2 )
                          {
                               // Elements are plain numbers, not objects. A nested object inside
                               // attr_nums is not convertible, so Convert.ToInt32 throws
                               // InvalidCastException for it.
                               receiveData.rooms[__j0].owner.attr_nums[__j2] = Convert.ToInt32( __tmp_attr_nums[__j2] );
                          }
                     }
                     var __tmp_kind_nums = (IList)__receiveDataTmp01[ "kind_nums" ];
                     if ( __tmp_kind_nums != null && __tmp_kind_nums.Count > 0 )
                     {
                          receiveData.rooms[__j0].owner.kind_nums = new int[__tmp_kind_nums.Count];
                          for ( int __j3 = 0 ; __j3 < __tmp_kind_nums.Count ; ++__j3 )
                          {
                               receiveData.rooms[__j0].owner.kind_nums[__j3] = Convert.ToInt32( __tmp_kind_nums[__j3] );
                          }
                     }
                     // A deck_honorids of [10, 20] gives an int[2] holding 10 and 20. The JSON
                     // order is kept, and duplicate ids are copied as they are.
                     var __tmp_deck_honorids = (IList)__receiveDataTmp01[ "deck_honorids" ];
                     if ( __tmp_deck_honorids != null && __tmp_deck_honorids.Count > 0 )
                     {
                          receiveData.rooms[__j0].owner.deck_honorids = new int[__tmp_deck_honorids.Count];
                          for ( int __j4 = 0 ; __j4 < __tmp_deck_honorids.Count ; ++__j4 )
                          {
                               receiveData.rooms[__j0].owner.deck_honorids[__j4] = Convert.ToInt32( __tmp_deck_honorids[__j4] );
                          }
                     }
                     // This reads from the room dictionary again. owner_leader_card_fame is Int16,
                     // although leader_card.fame is Int32, so a value over 32767 in this key
                     // throws OverflowException even when the same number fits on the owner's
                     // card.
                     receiveData.rooms[__j0].owner_leader_card_fame = Convert.ToInt16( __receiveDataTmp00[ "owner_leader_card_fame" ] );
                     // need_deck_rank and need_hp are Int32 while need_fame is Int16, so the three
                     // requirement values have different limits.
                     receiveData.rooms[__j0].need_deck_rank = Convert.ToInt32( __receiveDataTmp00[ "need_deck_rank" ] );
                     receiveData.rooms[__j0].need_hp = Convert.ToInt32( __receiveDataTmp00[ "need_hp" ] );
                     receiveData.rooms[__j0].need_fame = Convert.ToInt16( __receiveDataTmp00[ "need_fame" ] );
                     // The room comment is separate from owner.comment read earlier; each comes
                     // from its own dictionary.
                     receiveData.rooms[__j0].comment = (string)__receiveDataTmp00[ "comment" ];
                     // boss_group is the room's single boss group object. Its layout matches each
                     // entry of normal_groups, special_groups, key_groups and event_groups parsed
                     // later, so a key added to one copy has to be added to all five to keep them
                     // in step.
                     var __receiveDataTmp05 = (IDictionary)__receiveDataTmp00[ "boss_group" ];
                     receiveData.rooms[__j0].boss_group.boss_groupid = Convert.ToInt32( __receiveDataTmp05[ "boss_groupid" ] );
                     // stage_type, searchid and recommended_arthur are SByte here, whereas
                     // search_datas entries read searchid as Int32. A searchid above 127 fits in
                     // search_datas but throws OverflowException in a group.
                     receiveData.rooms[__j0].boss_group.stage_type = Convert.ToSByte( __receiveDataTmp05[ "stage_type" ] );
                     receiveData.rooms[__j0].boss_group.searchid = Convert.ToSByte( __receiveDataTmp05[ "searchid" ] );
                     receiveData.rooms[__j0].boss_group.name = (string)__receiveDataTmp05[ "name" ];
                     // appear_end and pictid are Int32, so values above 2147483647 throw
                     // OverflowException.
                     receiveData.rooms[__j0].boss_group.appear_end = Convert.ToInt32( __receiveDataTmp05[ "appear_end" ] );
                     receiveData.rooms[__j0].boss_group.pictid = Convert.ToInt32( __receiveDataTmp05[ "pictid" ] );
                     receiveData.rooms[__j0].boss_group.recommended_arthur = Convert.ToSByte( __receiveDataTmp05[ "recommended_arthur" ] );
                     receiveData.rooms[__j0].boss_group.stage_quest_areaid = Convert.ToInt32( __receiveDataTmp05[ "stage_quest_areaid" ] );
                     // bosses is a list nested two levels inside the room, and each boss carries
                     // its own lists and sub objects. One malformed boss stops the parse for the
                     // whole response, not just for its room.
                     var __tmp_bosses = (IList)__receiveDataTmp05[ "bosses" ];
                     if ( __tmp_bosses != null && __tmp_bosses.Count > 0 )
                     {
                          // The boss array length equals the JSON count. A group with no bosses
                          // keeps its starting bosses value.
                          receiveData.rooms[__j0].boss_group.bosses = new TeamBattleBossInfo[__tmp_bosses.Count];
                          for ( int __j6 = 0 ; __j6 < __tmp_bosses.Count ; ++__j6 )
                          {
                               // Each TeamBattleBossInfo is created fresh. Its awake and unlock
                               // members are written into further down, not assigned.
                               receiveData.rooms[__j0].boss_group.bosses[__j6] = new TeamBattleBossInfo();
                               var __receiveDataTmp07 = (IDictionary)__tmp_bosses[__j6];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].bossid = Convert.ToInt32( __receiveDataTmp07[ "bossid" ] );
                               // is_only_my_deck and arthur_limit are SByte; JSON booleans in them
                               // come through as 1 and 0.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].is_only_my_deck = Convert.ToSByte( __receiveDataTmp07[ "is_only_my_deck" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].arthur_limit = Convert.ToSByte( __receiveDataTmp07[ "arthur_limit" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].end_turn = Convert.ToInt32( __receiveDataTmp07[ "end_turn" ] );
                               // difficulty is a string, so a numeric difficulty in the JSON
                               // throws InvalidCastException instead of being converted.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].difficulty = (string)__receiveDataTmp07[ "difficulty" ];
                               // bp_use and bp_use_half are two separate Int32 values taken as
                               // given. No relation between them is computed or checked here.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].bp_use = Convert.ToInt32( __receiveDataTmp07[ "bp_use" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].bp_use_half = Convert.ToInt32( __receiveDataTmp07[ "bp_use_half" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].is_continue = Convert.ToSByte( __receiveDataTmp07[ "is_continue" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].bg_num = Convert.ToInt32( __receiveDataTmp07[ "bg_num" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].pictid = Convert.ToInt32( __receiveDataTmp07[ "pictid" ] );
                               // state on a boss is a plain Int32 copied as given; nothing here
                               // interprets it.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].state = Convert.ToInt32( __receiveDataTmp07[ "state" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].hint = (string)__receiveDataTmp07[ "hint" ];
                               // reward_cardids is a list of objects, each giving a cardid and an
                               // is_new flag. The index __j8 keeps the JSON order.
                               var __tmp_reward_cardids = (IList)__receiveDataTmp07[ "reward_cardids" ];
                               if ( __tmp_reward_cardids != null && __tmp_reward_cardids.Count > 0 )
                               {
                                    receiveData.rooms[__j0].boss_group.bosses[__j6].reward_cardids = new TeamBattleBossRewardCardIdInfo[__tmp_reward_cardids.Count];
                                    for ( int __j8 = 0 ; __j8 < __tmp_reward_cardids.Count ; ++__j8 )
                                    {
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_cardids[__j8] = new TeamBattleBossRewardCardIdInfo();
                                         var __receiveDataTmp09 = (IDictionary)__tmp_reward_cardids[__j8];
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_cardids[__j8].cardid = Convert.ToInt32( __receiveDataTmp09[ "cardid" ] );
                                         // is_new is SByte like the other flags; a value of 1 or
                                         // true gives 1, and false gives 0.
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_cardids[__j8].is_new = Convert.ToSByte( __receiveDataTmp09[ "is_new" ] );
                                    }
                               }
                               // reward_sphrids mirrors reward_cardids, with sphrid in place of
                               // cardid. It is built or left alone independently of the card
                               // rewards, so a boss can have one list and not the other.
                               var __tmp_reward_sphrids = (IList)__receiveDataTmp07[ "reward_sphrids" ];
                               if ( __tmp_reward_sphrids != null && __tmp_reward_sphrids.Count > 0 )
                               {
                                    receiveData.rooms[__j0].boss_group.bosses[__j6].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[__tmp_reward_sphrids.Count];
                                    for ( int __j10 = 0 ; __j10 < __tmp_reward_sphrids.Count ; ++__j10 )
                                    {
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_sphrids[__j10] = new TeamBattleBossRewardSphrIdInfo();
                                         var __receiveDataTmp11 = (IDictionary)__tmp_reward_sphrids[__j10];
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_sphrids[__j10].sphrid = Convert.ToInt32( __receiveDataTmp11[ "sphrid" ] );
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].reward_sphrids[__j10].is_new = Convert.ToSByte( __receiveDataTmp11[ "is_new" ] );
                                    }
                               }
                               // is_model is read between the reward lists and user_buff_id but is
                               // a plain Int32 on the boss.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].is_model = Convert.ToInt32( __receiveDataTmp07[ "is_model" ] );
                               // user_buff_id is a list of plain numbers. Each element is
                               // converted directly, so a nested object in it makes
                               // Convert.ToInt32 throw InvalidCastException.
                               var __tmp_user_buff_id = (IList)__receiveDataTmp07[ "user_buff_id" ];
                               if ( __tmp_user_buff_id != null && __tmp_user_buff_id.Count > 0 )
                               {
                                    receiveData.rooms[__j0].boss_group.bosses[__j6].user_buff_id = new int[__tmp_user_buff_id.Count];
                                    for ( int __j12 = 0 ; __j12 < __tmp_user_buff_id.Count ; ++__j12 )
                                    {
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].user_buff_id[__j12] = Convert.ToInt32( __tmp_user_buff_id[__j12] );
                                    }
                               }
                               // unlock_expire_time and is_daily_ranking come from the boss
                               // dictionary again after the list.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock_expire_time = Convert.ToInt32( __receiveDataTmp07[ "unlock_expire_time" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].is_daily_ranking = Convert.ToSByte( __receiveDataTmp07[ "is_daily_ranking" ] );
                               // awake must be a JSON object on every boss. Unlike the lists it
                               // has no null check, so a boss without awake throws
                               // NullReferenceException on the first flag.
                               var __receiveDataTmp13 = (IDictionary)__receiveDataTmp07[ "awake" ];
                               // The six awake values are all SByte and are copied one to one;
                               // none is derived from another.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_turn = Convert.ToSByte( __receiveDataTmp13[ "is_turn" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_cost = Convert.ToSByte( __receiveDataTmp13[ "is_cost" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_buff = Convert.ToSByte( __receiveDataTmp13[ "is_buff" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_sphr_count = Convert.ToSByte( __receiveDataTmp13[ "is_sphr_count" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_deck_trash = Convert.ToSByte( __receiveDataTmp13[ "is_deck_trash" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].awake.is_deal = Convert.ToSByte( __receiveDataTmp13[ "is_deal" ] );
                               // challenge holds progress entries of num, state_bit and is_new,
                               // each read as SByte.
                               var __tmp_challenge = (IList)__receiveDataTmp07[ "challenge" ];
                               if ( __tmp_challenge != null && __tmp_challenge.Count > 0 )
                               {
                                    receiveData.rooms[__j0].boss_group.bosses[__j6].challenge = new ChallengeProgress[__tmp_challenge.Count];
                                    for ( int __j14 = 0 ; __j14 < __tmp_challenge.Count ; ++__j14 )
                                    {
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].challenge[__j14] = new ChallengeProgress();
                                         var __receiveDataTmp15 = (IDictionary)__tmp_challenge[__j14];
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].challenge[__j14].num = Convert.ToSByte( __receiveDataTmp15[ "num" ] );
                                         // state_bit is stored as SByte, so the JSON value must
                                         // stay within -128 to 127. A value of 128 throws
                                         // OverflowException rather than wrapping to -128.
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].challenge[__j14].state_bit = Convert.ToSByte( __receiveDataTmp15[ "state_bit" ] );
                                         receiveData.rooms[__j0].boss_group.bosses[__j6].challenge[__j14].is_new = Convert.ToSByte( __receiveDataTmp15[ "is_new" ] );
                                    }
                               }
                               // is_lock is read before the unlock object, and both are read
                               // whatever the lock value is. A boss with is_lock 0 still needs an
                               // unlock object in the JSON, or the reads below throw.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].is_lock = Convert.ToSByte( __receiveDataTmp07[ "is_lock" ] );
                               // The boss unlock object has eight keys, ending with
                               // story_teambattle_group_name and story_teambattle_title. The story
                               // unlock further down ends with story_sub_title instead, so the two
                               // layouts are not interchangeable.
                               var __receiveDataTmp16 = (IDictionary)__receiveDataTmp07[ "unlock" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.name = (string)__receiveDataTmp16[ "name" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.difficulty = (string)__receiveDataTmp16[ "difficulty" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_tab_name = (string)__receiveDataTmp16[ "story_tab_name" ];
                               // story_sectionid is the only number in this unlock; the other
                               // seven values are strings cast directly.
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp16[ "story_sectionid" ] );
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_section_title = (string)__receiveDataTmp16[ "story_section_title" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_title = (string)__receiveDataTmp16[ "story_title" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_teambattle_group_name = (string)__receiveDataTmp16[ "story_teambattle_group_name" ];
                               receiveData.rooms[__j0].boss_group.bosses[__j6].unlock.story_teambattle_title = (string)__receiveDataTmp16[ "story_teambattle_title" ];
                          }
                     }
                     // stories is read from the group dictionary after the whole bosses loop, so
                     // its length does not depend on the boss count.
                     var __tmp_stories = (IList)__receiveDataTmp05[ "stories" ];
                     if ( __tmp_stories != null && __tmp_stories.Count > 0 )
                     {
                          // Each group gets a StoryTeamBattleInfo array the size of its JSON list;
                          // an empty stories list keeps the starting value.
                          receiveData.rooms[__j0].boss_group.stories = new StoryTeamBattleInfo[__tmp_stories.Count];
                          for ( int __j17 = 0 ; __j17 < __tmp_stories.Count ; ++__j17 )
                          {
                               receiveData.rooms[__j0].boss_group.stories[__j17] = new StoryTeamBattleInfo();
                               // Each story entry is an object with its own is_lock and unlock.
                               // state_flag is an Int32 kept as given.
                               var __receiveDataTmp18 = (IDictionary)__tmp_stories[__j17];
                               receiveData.rooms[__j0].boss_group.stories[__j17].story_teambattleid = Convert.ToInt32( __receiveDataTmp18[ "story_teambattleid" ] );
                               receiveData.rooms[__j0].boss_group.stories[__j17].talkid = Convert.ToInt32( __receiveDataTmp18[ "talkid" ] );
                               receiveData.rooms[__j0].boss_group.stories[__j17].state_flag = Convert.ToInt32( __receiveDataTmp18[ "state_flag" ] );
                               receiveData.rooms[__j0].boss_group.stories[__j17].title = (string)__receiveDataTmp18[ "title" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].is_lock = Convert.ToSByte( __receiveDataTmp18[ "is_lock" ] );
                               // This unlock reads seven keys. The first six match the boss
                               // unlock, and story_sub_title takes the place of the two team
                               // battle keys.
                               var __receiveDataTmp19 = (IDictionary)__receiveDataTmp18[ "unlock" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.name = (string)__receiveDataTmp19[ "name" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.difficulty = (string)__receiveDataTmp19[ "difficulty" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.story_tab_name = (string)__receiveDataTmp19[ "story_tab_name" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp19[ "story_sectionid" ] );
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.story_section_title = (string)__receiveDataTmp19[ "story_section_title" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.story_title = (string)__receiveDataTmp19[ "story_title" ];
                               receiveData.rooms[__j0].boss_group.stories[__j17].unlock.story_sub_title = (string)__receiveDataTmp19[ "story_sub_title" ];
                          }
                     }
                     // button_str1 and button_str2 are lists of strings. Each element is cast, so
                     // a number inside either list throws InvalidCastException, while a JSON null
                     // element is kept as null.
                     var __tmp_button_str10 = (IList)__receiveDataTmp05[ "button_str1" ];
                     if ( __tmp_button_str10 != null && __tmp_button_str10.Count > 0 )
                     {
                          receiveData.rooms[__j0].boss_group.button_str1 = new string[__tmp_button_str10.Count];
                          for ( int __j20 = 0 ; __j20 < __tmp_button_str10.Count ; ++__j20 )
                          {
                               receiveData.rooms[__j0].boss_group.button_str1[__j20] = (string)__tmp_button_str10[__j20];
                          }
                     }
                     // button_str2 is built independently of button_str1, so the two arrays can
                     // differ in length or one can be missing.
                     var __tmp_button_str21 = (IList)__receiveDataTmp05[ "button_str2" ];
                     if ( __tmp_button_str21 != null && __tmp_button_str21.Count > 0 )
                     {
                          receiveData.rooms[__j0].boss_group.button_str2 = new string[__tmp_button_str21.Count];
                          for ( int __j21 = 0 ; __j21 < __tmp_button_str21.Count ; ++__j21 )
                          {
                               receiveData.rooms[__j0].boss_group.button_str2[__j21] = (string)__tmp_button_str21[__j21];
                          }
                     }
                     // bonus_flag and bonus_end_time close the group and are read after all its
                     // lists.
                     receiveData.rooms[__j0].boss_group.bonus_flag = Convert.ToInt32( __receiveDataTmp05[ "bonus_flag" ] );
                     receiveData.rooms[__j0].boss_group.bonus_end_time = Convert.ToInt32( __receiveDataTmp05[ "bonus_end_time" ] );
                     // entry_users is read from the room dictionary once the boss group is
                     // finished.
                     var __tmp_entry_users = (IList)__receiveDataTmp00[ "entry_users" ];
                     if ( __tmp_entry_users != null && __tmp_entry_users.Count > 0 )
                     {
                          // One TeamBattleRoomMemberInfo per JSON entry. A room with an empty
                          // member list keeps its starting entry_users value.
                          receiveData.rooms[__j0].entry_users = new TeamBattleRoomMemberInfo[__tmp_entry_users.Count];
                          for ( int __j22 = 0 ; __j22 < __tmp_entry_users.Count ; ++__j22 )
                          {
                               receiveData.rooms[__j0].entry_users[__j22] = new TeamBattleRoomMemberInfo();
                               // A member entry must be an object; a null member throws
                               // NullReferenceException at the next read.
                               var __receiveDataTmp23 = (IDictionary)__tmp_entry_users[__j22];
                               // Each member supplies only userid and is_burst; any other keys in
                               // the member object are ignored.
                               receiveData.rooms[__j0].entry_users[__j22].userid = Convert.ToInt32( __receiveDataTmp23[ "userid" ] );
                               receiveData.rooms[__j0].entry_users[__j22].is_burst = Convert.ToSByte( __receiveDataTmp23[ "is_burst" ] );
                          }
                     }
                 }
            }
            // Starts the second top level section. It is read whether or not rooms was present, so
            // a response with no rooms can still carry search_datas.
            var __tmp_search_datas = (IList)obj[ "search_datas" ];
            if ( __tmp_search_datas != null && __tmp_search_datas.Count > 0 )
            {
                 // The array holds one TeamBattleBossSearchInfo per JSON entry, in JSON order.
                 receiveData.search_datas = new TeamBattleBossSearchInfo[__tmp_search_datas.Count];
                 for ( int __j24 = 0 ; __j24 < __tmp_search_datas.Count ; ++__j24 )
                 {
                     receiveData.search_datas[__j24] = new TeamBattleBossSearchInfo();
                     var __receiveDataTmp25 = (IDictionary)__tmp_search_datas[__j24];
                     // searchid is Int32 here, so values beyond the SByte range used for searchid
                     // in group entries are kept.
                     receiveData.search_datas[__j24].searchid = Convert.ToInt32( __receiveDataTmp25[ "searchid" ] );
                     receiveData.search_datas[__j24].name = (string)__receiveDataTmp25[ "name" ];
                 }
            }
            // normal_groups, special_groups, key_groups and event_groups are four separate lists,
            // each producing a TeamBattleBossGroupInfo array with the same field layout as the
            // room's boss_group. They share no state, so one being missing does not affect the
            // others.
            var __tmp_normal_groups = (IList)obj[ "normal_groups" ];
            if ( __tmp_normal_groups != null && __tmp_normal_groups.Count > 0 )
            {
                 // The array matches the JSON length; two normal groups give slots 0 and 1, filled
                 // in that order.
                 receiveData.normal_groups = new TeamBattleBossGroupInfo[__tmp_normal_groups.Count];
                 for ( int __j26 = 0 ; __j26 < __tmp_normal_groups.Count ; ++__j26 )
                 {
                     receiveData.normal_groups[__j26] = new TeamBattleBossGroupInfo();
                     // A group entry must be an object; a null entry throws NullReferenceException
                     // at the first key.
                     var __receiveDataTmp27 = (IDictionary)__tmp_normal_groups[__j26];
                     receiveData.normal_groups[__j26].boss_groupid = Convert.ToInt32( __receiveDataTmp27[ "boss_groupid" ] );
                     receiveData.normal_groups[__j26].stage_type = Convert.ToSByte( __receiveDataTmp27[ "stage_type" ] );
                     receiveData.normal_groups[__j26].searchid = Convert.ToSByte( __receiveDataTmp27[ "searchid" ] );
                     receiveData.normal_groups[__j26].name = (string)__receiveDataTmp27[ "name" ];
                     receiveData.normal_groups[__j26].appear_end = Convert.ToInt32( __receiveDataTmp27[ "appear_end" ] );
                     receiveData.normal_groups[__j26].pictid = Convert.ToInt32( __receiveDataTmp27[ "pictid" ] );
                     receiveData.normal_groups[__j26].recommended_arthur = Convert.ToSByte( __receiveDataTmp27[ "recommended_arthur" ] );
                     receiveData.normal_groups[__j26].stage_quest_areaid = Convert.ToInt32( __receiveDataTmp27[ "stage_quest_areaid" ] );
                     // The bosses inside each normal group go through the same steps as a room's
                     // bosses, with __j28 as the index into this group's own array.
                     var __tmp_bosses = (IList)__receiveDataTmp27[ "bosses" ];
                     if ( __tmp_bosses != null && __tmp_bosses.Count > 0 )
                     {
                          receiveData.normal_groups[__j26].bosses = new TeamBattleBossInfo[__tmp_bosses.Count];
                          for ( int __j28 = 0 ; __j28 < __tmp_bosses.Count ; ++__j28 )
                          {
                               receiveData.normal_groups[__j26].bosses[__j28] = new TeamBattleBossInfo();
                               var __receiveDataTmp29 = (IDictionary)__tmp_bosses[__j28];
                               receiveData.normal_groups[__j26].bosses[__j28].bossid = Convert.ToInt32( __receiveDataTmp29[ "bossid" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].is_only_my_deck = Convert.ToSByte( __receiveDataTmp29[ "is_only_my_deck" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].arthur_limit = Convert.ToSByte( __receiveDataTmp29[ "arthur_limit" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].end_turn = Convert.ToInt32( __receiveDataTmp29[ "end_turn" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].difficulty = (string)__receiveDataTmp29[ "difficulty" ];
                               receiveData.normal_groups[__j26].bosses[__j28].bp_use = Convert.ToInt32( __receiveDataTmp29[ "bp_use" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].bp_use_half = Convert.ToInt32( __receiveDataTmp29[ "bp_use_half" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].is_continue = Convert.ToSByte( __receiveDataTmp29[ "is_continue" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].bg_num = Convert.ToInt32( __receiveDataTmp29[ "bg_num" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].pictid = Convert.ToInt32( __receiveDataTmp29[ "pictid" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].state = Convert.ToInt32( __receiveDataTmp29[ "state" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].hint = (string)__receiveDataTmp29[ "hint" ];
                               // Reward card entries are built per boss. Two bosses in one group
                               // each get their own array, even when their JSON lists are
                               // identical.
                               var __tmp_reward_cardids = (IList)__receiveDataTmp29[ "reward_cardids" ];
                               if ( __tmp_reward_cardids != null && __tmp_reward_cardids.Count > 0 )
                               {
                                    receiveData.normal_groups[__j26].bosses[__j28].reward_cardids = new TeamBattleBossRewardCardIdInfo[__tmp_reward_cardids.Count];
                                    for ( int __j30 = 0 ; __j30 < __tmp_reward_cardids.Count ; ++__j30 )
                                    {
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_cardids[__j30] = new TeamBattleBossRewardCardIdInfo();
                                         var __receiveDataTmp31 = (IDictionary)__tmp_reward_cardids[__j30];
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_cardids[__j30].cardid = Convert.ToInt32( __receiveDataTmp31[ "cardid" ] );
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_cardids[__j30].is_new = Convert.ToSByte( __receiveDataTmp31[ "is_new" ] );
                                    }
                               }
                               var __tmp_reward_sphrids = (IList)__receiveDataTmp29[ "reward_sphrids" ];
                               if ( __tmp_reward_sphrids != null && __tmp_reward_sphrids.Count > 0 )
                               {
                                    receiveData.normal_groups[__j26].bosses[__j28].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[__tmp_reward_sphrids.Count];
                                    for ( int __j32 = 0 ; __j32 < __tmp_reward_sphrids.Count ; ++__j32 )
                                    {
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_sphrids[__j32] = new TeamBattleBossRewardSphrIdInfo();
                                         var __receiveDataTmp33 = (IDictionary)__tmp_reward_sphrids[__j32];
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_sphrids[__j32].sphrid = Convert.ToInt32( __receiveDataTmp33[ "sphrid" ] );
                                         receiveData.normal_groups[__j26].bosses[__j28].reward_sphrids[__j32].is_new = Convert.ToSByte( __receiveDataTmp33[ "is_new" ] );
                                    }
                               }
                               // is_model and user_buff_id use the same conversions as in a room's
                               // boss: Int32 for the flag and an int array for the buff ids.
                               receiveData.normal_groups[__j26].bosses[__j28].is_model = Convert.ToInt32( __receiveDataTmp29[ "is_model" ] );
                               var __tmp_user_buff_id = (IList)__receiveDataTmp29[ "user_buff_id" ];
                               if ( __tmp_user_buff_id != null && __tmp_user_buff_id.Count > 0 )
                               {
                                    receiveData.normal_groups[__j26].bosses[__j28].user_buff_id = new int[__tmp_user_buff_id.Count];
                                    for ( int __j34 = 0 ; __j34 < __tmp_user_buff_id.Count ; ++__j34 )
                                    {
                                         receiveData.normal_groups[__j26].bosses[__j28].user_buff_id[__j34] = Convert.ToInt32( __tmp_user_buff_id[__j34] );
                                    }
                               }
                               receiveData.normal_groups[__j26].bosses[__j28].unlock_expire_time = Convert.ToInt32( __receiveDataTmp29[ "unlock_expire_time" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].is_daily_ranking = Convert.ToSByte( __receiveDataTmp29[ "is_daily_ranking" ] );
                               // awake has no null guard here either; a boss in normal_groups
                               // without awake stops the parse.
                               var __receiveDataTmp35 = (IDictionary)__receiveDataTmp29[ "awake" ];
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_turn = Convert.ToSByte( __receiveDataTmp35[ "is_turn" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_cost = Convert.ToSByte( __receiveDataTmp35[ "is_cost" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_buff = Convert.ToSByte( __receiveDataTmp35[ "is_buff" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_sphr_count = Convert.ToSByte( __receiveDataTmp35[ "is_sphr_count" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_deck_trash = Convert.ToSByte( __receiveDataTmp35[ "is_deck_trash" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].awake.is_deal = Convert.ToSByte( __receiveDataTmp35[ "is_deal" ] );
                               // Challenge entries here keep the SByte limits of num, state_bit
                               // and is_new.
                               var __tmp_challenge = (IList)__receiveDataTmp29[ "challenge" ];
                               if ( __tmp_challenge != null && __tmp_challenge.Count > 0 )
                               {
                                    receiveData.normal_groups[__j26].bosses[__j28].challenge = new ChallengeProgress[__tmp_challenge.Count];
                                    for ( int __j36 = 0 ; __j36 < __tmp_challenge.Count ; ++__j36 )
                                    {
                                         receiveData.normal_groups[__j26].bosses[__j28].challenge[__j36] = new ChallengeProgress();
                                         var __receiveDataTmp37 = (IDictionary)__tmp_challenge[__j36];
                                         receiveData.normal_groups[__j26].bosses[__j28].challenge[__j36].num = Convert.ToSByte( __receiveDataTmp37[ "num" ] );
                                         receiveData.normal_groups[__j26].bosses[__j28].challenge[__j36].state_bit = Convert.ToSByte( __receiveDataTmp37[ "state_bit" ] );
                                         receiveData.normal_groups[__j26].bosses[__j28].challenge[__j36].is_new = Convert.ToSByte( __receiveDataTmp37[ "is_new" ] );
                                    }
                               }
                               receiveData.normal_groups[__j26].bosses[__j28].is_lock = Convert.ToSByte( __receiveDataTmp29[ "is_lock" ] );
                               // Boss unlock in a normal group uses the eight key layout with the
                               // two team battle keys.
                               var __receiveDataTmp38 = (IDictionary)__receiveDataTmp29[ "unlock" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.name = (string)__receiveDataTmp38[ "name" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.difficulty = (string)__receiveDataTmp38[ "difficulty" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_tab_name = (string)__receiveDataTmp38[ "story_tab_name" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp38[ "story_sectionid" ] );
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_section_title = (string)__receiveDataTmp38[ "story_section_title" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_title = (string)__receiveDataTmp38[ "story_title" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_teambattle_group_name = (string)__receiveDataTmp38[ "story_teambattle_group_name" ];
                               receiveData.normal_groups[__j26].bosses[__j28].unlock.story_teambattle_title = (string)__receiveDataTmp38[ "story_teambattle_title" ];
                          }
                     }
                     // Normal group stories use the seven key unlock layout ending with
                     // story_sub_title.
                     var __tmp_stories = (IList)__receiveDataTmp27[ "stories" ];
                     if ( __tmp_stories != null && __tmp_stories.Count > 0 )
                     {
                          receiveData.normal_groups[__j26].stories = new StoryTeamBattleInfo[__tmp_stories.Count];
                          for ( int __j39 = 0 ; __j39 < __tmp_stories.Count ; ++__j39 )
                          {
                               receiveData.normal_groups[__j26].stories[__j39] = new StoryTeamBattleInfo();
                               var __receiveDataTmp40 = (IDictionary)__tmp_stories[__j39];
                               receiveData.normal_groups[__j26].stories[__j39].story_teambattleid = Convert.ToInt32( __receiveDataTmp40[ "story_teambattleid" ] );
                               receiveData.normal_groups[__j26].stories[__j39].talkid = Convert.ToInt32( __receiveDataTmp40[ "talkid" ] );
                               receiveData.normal_groups[__j26].stories[__j39].state_flag = Convert.ToInt32( __receiveDataTmp40[ "state_flag" ] );
                               receiveData.normal_groups[__j26].stories[__j39].title = (string)__receiveDataTmp40[ "title" ];
                               receiveData.normal_groups[__j26].stories[__j39].is_lock = Convert.ToSByte( __receiveDataTmp40[ "is_lock" ] );
                               var __receiveDataTmp41 = (IDictionary)__receiveDataTmp40[ "unlock" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.name = (string)__receiveDataTmp41[ "name" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.difficulty = (string)__receiveDataTmp41[ "difficulty" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.story_tab_name = (string)__receiveDataTmp41[ "story_tab_name" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp41[ "story_sectionid" ] );
                               receiveData.normal_groups[__j26].stories[__j39].unlock.story_section_title = (string)__receiveDataTmp41[ "story_section_title" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.story_title = (string)__receiveDataTmp41[ "story_title" ];
                               receiveData.normal_groups[__j26].stories[__j39].unlock.story_sub_title = (string)__receiveDataTmp41[ "story_sub_title" ];
                          }
                     }
                     // Button strings of a normal group follow the same cast rules: strings only,
                     // nulls kept.
                     var __tmp_button_str42 = (IList)__receiveDataTmp27[ "button_str1" ];
                     if ( __tmp_button_str42 != null && __tmp_button_str42.Count > 0 )
                     {
                          receiveData.normal_groups[__j26].button_str1 = new string[__tmp_button_str42.Count];
                          for ( int __j42 = 0 ; __j42 < __tmp_button_str42.Count ; ++__j42 )
                          {
                               receiveData.normal_groups[__j26].button_str1[__j42] = (string)__tmp_button_str42[__j42];
                          }
                     }
                     var __tmp_button_str43 = (IList)__receiveDataTmp27[ "button_str2" ];
                     if ( __tmp_button_str43 != null && __tmp_button_str43.Count > 0 )
                     {
                          receiveData.normal_groups[__j26].button_str2 = new string[__tmp_button_str43.Count];
                          for ( int __j43 = 0 ; __j43 < __tmp_button_str43.Count ; ++__j43 )
                          {
                               receiveData.normal_groups[__j26].button_str2[__j43] = (string)__tmp_button_str43[__j43];
                          }
                     }
                     // The last two values of a normal group; after these the loop moves to the
                     // next normal group.
                     receiveData.normal_groups[__j26].bonus_flag = Convert.ToInt32( __receiveDataTmp27[ "bonus_flag" ] );
                     receiveData.normal_groups[__j26].bonus_end_time = Convert.ToInt32( __receiveDataTmp27[ "bonus_end_time" ] );
                 }
            }
            // special_groups is parsed with the same steps as normal_groups, into its own array.
            var __tmp_special_groups = (IList)obj[ "special_groups" ];
            if ( __tmp_special_groups != null && __tmp_special_groups.Count > 0 )
            {
                 // Its length comes from the special_groups list only, so
                 // receiveData.special_groups and normal_groups can differ in length.
                 receiveData.special_groups = new TeamBattleBossGroupInfo[__tmp_special_groups.Count];
                 for ( int __j44 = 0 ; __j44 < __tmp_special_groups.Count ; ++__j44 )
                 {
                     receiveData.special_groups[__j44] = new TeamBattleBossGroupInfo();
                     var __receiveDataTmp45 = (IDictionary)__tmp_special_groups[__j44];
                     receiveData.special_groups[__j44].boss_groupid = Convert.ToInt32( __receiveDataTmp45[ "boss_groupid" ] );
                     receiveData.special_groups[__j44].stage_type = Convert.ToSByte( __receiveDataTmp45[ "stage_type" ] );
                     receiveData.special_groups[__j44].searchid = Convert.ToSByte( __receiveDataTmp45[ "searchid" ] );
                     receiveData.special_groups[__j44].name = (string)__receiveDataTmp45[ "name" ];
                     receiveData.special_groups[__j44].appear_end = Convert.ToInt32( __receiveDataTmp45[ "appear_end" ] );
                     receiveData.special_groups[__j44].pictid = Convert.ToInt32( __receiveDataTmp45[ "pictid" ] );
                     receiveData.special_groups[__j44].recommended_arthur = Convert.ToSByte( __receiveDataTmp45[ "recommended_arthur" ] );
                     receiveData.special_groups[__j44].stage_quest_areaid = Convert.ToInt32( __receiveDataTmp45[ "stage_quest_areaid" ] );
                     // Bosses of a special group use the same conversions and ranges as in normal
                     // groups.
                     var __tmp_bosses = (IList)__receiveDataTmp45[ "bosses" ];
                     if ( __tmp_bosses != null && __tmp_bosses.Count > 0 )
                     {
                          receiveData.special_groups[__j44].bosses = new TeamBattleBossInfo[__tmp_bosses.Count];
                          for ( int __j46 = 0 ; __j46 < __tmp_bosses.Count ; ++__j46 )
                          {
                               receiveData.special_groups[__j44].bosses[__j46] = new TeamBattleBossInfo();
                               var __receiveDataTmp47 = (IDictionary)__tmp_bosses[__j46];
                               receiveData.special_groups[__j44].bosses[__j46].bossid = Convert.ToInt32( __receiveDataTmp47[ "bossid" ] );
                               receiveData.special_groups[__j44].bosses[__j46].is_only_my_deck = Convert.ToSByte( __receiveDataTmp47[ "is_only_my_deck" ] );
                               receiveData.special_groups[__j44].bosses[__j46].arthur_limit = Convert.ToSByte( __receiveDataTmp47[ "arthur_limit" ] );
                               receiveData.special_groups[__j44].bosses[__j46].end_turn = Convert.ToInt32( __receiveDataTmp47[ "end_turn" ] );
                               receiveData.special_groups[__j44].bosses[__j46].difficulty = (string)__receiveDataTmp47[ "difficulty" ];
                               receiveData.special_groups[__j44].bosses[__j46].bp_use = Convert.ToInt32( __receiveDataTmp47[ "bp_use" ] );
                               receiveData.special_groups[__j44].bosses[__j46].bp_use_half = Convert.ToInt32( __receiveDataTmp47[ "bp_use_half" ] );
                               receiveData.special_groups[__j44].bosses[__j46].is_continue = Convert.ToSByte( __receiveDataTmp47[ "is_continue" ] );
                               receiveData.special_groups[__j44].bosses[__j46].bg_num = Convert.ToInt32( __receiveDataTmp47[ "bg_num" ] );
                               receiveData.special_groups[__j44].bosses[__j46].pictid = Convert.ToInt32( __receiveDataTmp47[ "pictid" ] );
                               receiveData.special_groups[__j44].bosses[__j46].state = Convert.ToInt32( __receiveDataTmp47[ "state" ] );
                               receiveData.special_groups[__j44].bosses[__j46].hint = (string)__receiveDataTmp47[ "hint" ];
                               // Each special group boss builds its own reward card array, sized
                               // from its own list.
                               var __tmp_reward_cardids = (IList)__receiveDataTmp47[ "reward_cardids" ];
                               if ( __tmp_reward_cardids != null && __tmp_reward_cardids.Count > 0 )
                               {
                                    receiveData.special_groups[__j44].bosses[__j46].reward_cardids = new TeamBattleBossRewardCardIdInfo[__tmp_reward_cardids.Count];
                                    for ( int __j48 = 0 ; __j48 < __tmp_reward_cardids.Count ; ++__j48 )
                                    {
                                         receiveData.special_groups[__j44].bosses[__j46].reward_cardids[__j48] = new TeamBattleBossRewardCardIdInfo();
                                         var __receiveDataTmp49 = (IDictionary)__tmp_reward_cardids[__j48];
                                         receiveData.special_groups[__j44].bosses[__j46].reward_cardids[__j48].cardid = Convert.ToInt32( __receiveDataTmp49[ "cardid" ] );
                                         receiveData.special_groups[__j44].bosses[__j46].reward_cardids[__j48].is_new = Convert.ToSByte( __receiveDataTmp49[ "is_new" ] );
                                    }
                               }
                               var __tmp_reward_sphrids = (IList)__receiveDataTmp47[ "reward_sphrids" ];
                               if ( __tmp_reward_sphrids != null && __tmp_reward_sphrids.Count > 0 )
                               {
                                    receiveData.special_groups[__j44].bosses[__j46].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[__tmp_reward_sphrids.Count];
                                    for ( int __j50 = 0 ; __j50 < __tmp_reward_sphrids.Count ; ++__j50 )
                                    {
                                         receiveData.special_groups[__j44].bosses[__j46].reward_sphrids[__j50] = new TeamBattleBossRewardSphrIdInfo();
                                         var __receiveDataTmp51 = (IDictionary)__tmp_reward_sphrids[__j50];
                                         receiveData.special_groups[__j44].bosses[__j46].reward_sphrids[__j50].sphrid = Convert.ToInt32( __receiveDataTmp51[ "sphrid" ] );
                                         receiveData.special_groups[__j44].bosses[__j46].reward_sphrids[__j50].is_new = Convert.ToSByte( __receiveDataTmp51[ "is_new" ] );
                                    }
                               }
                               receiveData.special_groups[__j44].bosses[__j46].is_model = Convert.ToInt32( __receiveDataTmp47[ "is_model" ] );
                               var __tmp_user_buff_id = (IList)__receiveDataTmp47[ "user_buff_id" ];
                               if ( __tmp_user_buff_id != null && __tmp_user_buff_id.Count > 0 )
                               {
                                    receiveData.special_groups[__j44].bosses[__j46].user_buff_id = new int[__tmp_user_buff_id.Count];
                                    for ( int __j52 = 0 ; __j52 < __tmp_user_buff_id.Count ; ++__j52 )
                                    {
                                         receiveData.special_groups[__j44].bosses[__j46].user_buff_id[__j52] = Convert.ToInt32( __tmp_user_buff_id[__j52] );
                                    }
                               }
                               receiveData.special_groups[__j44].bosses[__j46].unlock_expire_time = Convert.ToInt32( __receiveDataTmp47[ "unlock_expire_time" ] );
                               receiveData.special_groups[__j44].bosses[__j46].is_daily_ranking = Convert.ToSByte( __receiveDataTmp47[ "is_daily_ranking" ] );
                               var __receiveDataTmp53 = (IDictionary)__receiveDataTmp47[ "awake" ];
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_turn = Convert.ToSByte( __receiveDataTmp53[ "is_turn" ] );
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_cost = Convert.ToSByte( __receiveDataTmp53[ "is_cost" ] );
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_buff = Convert.ToSByte( __receiveDataTmp53[ "is_buff" ] );
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_sphr_count = Convert.ToSByte( __receiveDataTmp53[ "is_sphr_count" ] );
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_deck_trash = Convert.ToSByte( __receiveDataTmp53[ "is_deck_trash" ] );
                               receiveData.special_groups[__j44].bosses[__j46].awake.is_deal = Convert.ToSByte( __receiveDataTmp53[ "is_deal" ] );
                               // Challenge progress for a special group boss keeps the SByte
                               // limits of num, state_bit and is_new.
                               var __tmp_challenge = (IList)__receiveDataTmp47[ "challenge" ];
                               if ( __tmp_challenge != null && __tmp_challenge.Count > 0 )
                               {
                                    receiveData.special_groups[__j44].bosses[__j46].challenge = new ChallengeProgress[__tmp_challenge.Count];
                                    for ( int __j54 = 0 ; __j54 < __tmp_challenge.Count ; ++__j54 )
                                    {
                                         receiveData.special_groups[__j44].bosses[__j46].challenge[__j54] = new ChallengeProgress();
                                         var __receiveDataTmp55 = (IDictionary)__tmp_challenge[__j54];
                                         receiveData.special_groups[__j44].bosses[__j46].challenge[__j54].num = Convert.ToSByte( __receiveDataTmp55[ "num" ] );
                                         receiveData.special_groups[__j44].bosses[__j46].challenge[__j54].state_bit = Convert.ToSByte( __receiveDataTmp55[ "state_bit" ] );
                                         receiveData.special_groups[__j44].bosses[__j46].challenge[__j54].is_new = Convert.ToSByte( __receiveDataTmp55[ "is_new" ] );
                                    }
                               }
                               receiveData.special_groups[__j44].bosses[__j46].is_lock = Convert.ToSByte( __receiveDataTmp47[ "is_lock" ] );
                               // The unlock object of a special group boss is required even when
                               // is_lock says the boss is open.
                               var __receiveDataTmp56 = (IDictionary)__receiveDataTmp47[ "unlock" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.name = (string)__receiveDataTmp56[ "name" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.difficulty = (string)__receiveDataTmp56[ "difficulty" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_tab_name = (string)__receiveDataTmp56[ "story_tab_name" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp56[ "story_sectionid" ] );
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_section_title = (string)__receiveDataTmp56[ "story_section_title" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_title = (string)__receiveDataTmp56[ "story_title" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_teambattle_group_name = (string)__receiveDataTmp56[ "story_teambattle_group_name" ];
                               receiveData.special_groups[__j44].bosses[__j46].unlock.story_teambattle_title = (string)__receiveDataTmp56[ "story_teambattle_title" ];
                          }
                     }
                     // Stories of a special group use the seven key unlock layout.
                     var __tmp_stories = (IList)__receiveDataTmp45[ "stories" ];
                     if ( __tmp_stories != null && __tmp_stories.Count > 0 )
                     {
                          receiveData.special_groups[__j44].stories = new StoryTeamBattleInfo[__tmp_stories.Count];
                          for ( int __j57 = 0 ; __j57 < __tmp_stories.Count ; ++__j57 )
                          {
                               receiveData.special_groups[__j44].stories[__j57] = new StoryTeamBattleInfo();
                               var __receiveDataTmp58 = (IDictionary)__tmp_stories[__j57];
                               receiveData.special_groups[__j44].stories[__j57].story_teambattleid = Convert.ToInt32( __receiveDataTmp58[ "story_teambattleid" ] );
                               receiveData.special_groups[__j44].stories[__j57].talkid = Convert.ToInt32( __receiveDataTmp58[ "talkid" ] );
                               receiveData.special_groups[__j44].stories[__j57].state_flag = Convert.ToInt32( __receiveDataTmp58[ "state_flag" ] );
                               receiveData.special_groups[__j44].stories[__j57].title = (string)__receiveDataTmp58[ "title" ];
                               receiveData.special_groups[__j44].stories[__j57].is_lock = Convert.ToSByte( __receiveDataTmp58[ "is_lock" ] );
                               var __receiveDataTmp59 = (IDictionary)__receiveDataTmp58[ "unlock" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.name = (string)__receiveDataTmp59[ "name" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.difficulty = (string)__receiveDataTmp59[ "difficulty" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.story_tab_name = (string)__receiveDataTmp59[ "story_tab_name" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp59[ "story_sectionid" ] );
                               receiveData.special_groups[__j44].stories[__j57].unlock.story_section_title = (string)__receiveDataTmp59[ "story_section_title" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.story_title = (string)__receiveDataTmp59[ "story_title" ];
                               receiveData.special_groups[__j44].stories[__j57].unlock.story_sub_title = (string)__receiveDataTmp59[ "story_sub_title" ];
                          }
                     }
                     // Button strings of a special group; an empty list leaves button_str1 at its
                     // starting value.
                     var __tmp_button_str60 = (IList)__receiveDataTmp45[ "button_str1" ];
                     if ( __tmp_button_str60 != null && __tmp_button_str60.Count > 0 )
                     {
                          receiveData.special_groups[__j44].button_str1 = new string[__tmp_button_str60.Count];
                          for ( int __j60 = 0 ; __j60 < __tmp_button_str60.Count ; ++__j60 )
                          {
                               receiveData.special_groups[__j44].button_str1[__j60] = (string)__tmp_button_str60[__j60];
                          }
                     }
                     var __tmp_button_str61 = (IList)__receiveDataTmp45[ "button_str2" ];
                     if ( __tmp_button_str61 != null && __tmp_button_str61.Count > 0 )
                     {
                          receiveData.special_groups[__j44].button_str2 = new string[__tmp_button_str61.Count];
                          for ( int __j61 = 0 ; __j61 < __tmp_button_str61.Count ; ++__j61 )
                          {
                               receiveData.special_groups[__j44].button_str2[__j61] = (string)__tmp_button_str61[__j61];
                          }
                     }
                     receiveData.special_groups[__j44].bonus_flag = Convert.ToInt32( __receiveDataTmp45[ "bonus_flag" ] );
                     receiveData.special_groups[__j44].bonus_end_time = Convert.ToInt32( __receiveDataTmp45[ "bonus_end_time" ] );
                 }
            }
            // key_groups follows the same layout again. A missing key_groups list leaves that
            // field at its starting value and does not touch the groups already parsed.
            var __tmp_key_groups = (IList)obj[ "key_groups" ];
            if ( __tmp_key_groups != null && __tmp_key_groups.Count > 0 )
            {
                 // One TeamBattleBossGroupInfo per key group, in JSON order.
                 receiveData.key_groups = new TeamBattleBossGroupInfo[__tmp_key_groups.Count];
                 for ( int __j62 = 0 ; __j62 < __tmp_key_groups.Count ; ++__j62 )
                 {
                     receiveData.key_groups[__j62] = new TeamBattleBossGroupInfo();
                     var __receiveDataTmp63 = (IDictionary)__tmp_key_groups[__j62];
                     receiveData.key_groups[__j62].boss_groupid = Convert.ToInt32( __receiveDataTmp63[ "boss_groupid" ] );
                     receiveData.key_groups[__j62].stage_type = Convert.ToSByte( __receiveDataTmp63[ "stage_type" ] );
                     receiveData.key_groups[__j62].searchid = Convert.ToSByte( __receiveDataTmp63[ "searchid" ] );
                     receiveData.key_groups[__j62].name = (string)__receiveDataTmp63[ "name" ];
                     receiveData.key_groups[__j62].appear_end = Convert.ToInt32( __receiveDataTmp63[ "appear_end" ] );
                     receiveData.key_groups[__j62].pictid = Convert.ToInt32( __receiveDataTmp63[ "pictid" ] );
                     receiveData.key_groups[__j62].recommended_arthur = Convert.ToSByte( __receiveDataTmp63[ "recommended_arthur" ] );
                     receiveData.key_groups[__j62].stage_quest_areaid = Convert.ToInt32( __receiveDataTmp63[ "stage_quest_areaid" ] );
                     // Bosses of a key group go through the same boss steps, indexed by __j64.
                     var __tmp_bosses = (IList)__receiveDataTmp63[ "bosses" ];
                     if ( __tmp_bosses != null && __tmp_bosses.Count > 0 )
                     {
                          receiveData.key_groups[__j62].bosses = new TeamBattleBossInfo[__tmp_bosses.Count];
                          for ( int __j64 = 0 ; __j64 < __tmp_bosses.Count ; ++__j64 )
                          {
                               receiveData.key_groups[__j62].bosses[__j64] = new TeamBattleBossInfo();
                               var __receiveDataTmp65 = (IDictionary)__tmp_bosses[__j64];
                               receiveData.key_groups[__j62].bosses[__j64].bossid = Convert.ToInt32( __receiveDataTmp65[ "bossid" ] );
                               receiveData.key_groups[__j62].bosses[__j64].is_only_my_deck = Convert.ToSByte( __receiveDataTmp65[ "is_only_my_deck" ] );
                               receiveData.key_groups[__j62].bosses[__j64].arthur_limit = Convert.ToSByte( __receiveDataTmp65[ "arthur_limit" ] );
                               receiveData.key_groups[__j62].bosses[__j64].end_turn = Convert.ToInt32( __receiveDataTmp65[ "end_turn" ] );
                               receiveData.key_groups[__j62].bosses[__j64].difficulty = (string)__receiveDataTmp65[ "difficulty" ];
                               receiveData.key_groups[__j62].bosses[__j64].bp_use = Convert.ToInt32( __receiveDataTmp65[ "bp_use" ] );
                               receiveData.key_groups[__j62].bosses[__j64].bp_use_half = Convert.ToInt32( __receiveDataTmp65[ "bp_use_half" ] );
                               receiveData.key_groups[__j62].bosses[__j64].is_continue = Convert.ToSByte( __receiveDataTmp65[ "is_continue" ] );
                               receiveData.key_groups[__j62].bosses[__j64].bg_num = Convert.ToInt32( __receiveDataTmp65[ "bg_num" ] );
                               receiveData.key_groups[__j62].bosses[__j64].pictid = Convert.ToInt32( __receiveDataTmp65[ "pictid" ] );
                               receiveData.key_groups[__j62].bosses[__j64].state = Convert.ToInt32( __receiveDataTmp65[ "state" ] );
                               receiveData.key_groups[__j62].bosses[__j64].hint = (string)__receiveDataTmp65[ "hint" ];
                               // Reward card lists for key group bosses are optional per boss,
                               // like everywhere else.
                               var __tmp_reward_cardids = (IList)__receiveDataTmp65[ "reward_cardids" ];
                               if ( __tmp_reward_cardids != null && __tmp_reward_cardids.Count > 0 )
                               {
                                    receiveData.key_groups[__j62].bosses[__j64].reward_cardids = new TeamBattleBossRewardCardIdInfo[__tmp_reward_cardids.Count];
                                    for ( int __j66 = 0 ; __j66 < __tmp_reward_cardids.Count ; ++__j66 )
                                    {
                                         receiveData.key_groups[__j62].bosses[__j64].reward_cardids[__j66] = new TeamBattleBossRewardCardIdInfo();
                                         var __receiveDataTmp67 = (IDictionary)__tmp_reward_cardids[__j66];
                                         receiveData.key_groups[__j62].bosses[__j64].reward_cardids[__j66].cardid = Convert.ToInt32( __receiveDataTmp67[ "cardid" ] );
                                         receiveData.key_groups[__j62].bosses[__j64].reward_cardids[__j66].is_new = Convert.ToSByte( __receiveDataTmp67[ "is_new" ] );
                                    }
                               }
                               var __tmp_reward_sphrids = (IList)__receiveDataTmp65[ "reward_sphrids" ];
                               if ( __tmp_reward_sphrids != null && __tmp_reward_sphrids.Count > 0 )
                               {
                                    receiveData.key_groups[__j62].bosses[__j64].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[__tmp_reward_sphrids.Count];
                                    for ( int __j68 = 0 ; __j68 < __tmp_reward_sphrids.Count ; ++__j68 )
                                    {
                                         receiveData.key_groups[__j62].bosses[__j64].reward_sphrids[__j68] = new TeamBattleBossRewardSphrIdInfo();
                                         var __receiveDataTmp69 = (IDictionary)__tmp_reward_sphrids[__j68];
                                         receiveData.key_groups[__j62].bosses[__j64].reward_sphrids[__j68].sphrid = Convert.ToInt32( __receiveDataTmp69[ "sphrid" ] );
                                         receiveData.key_groups[__j62].bosses[__j64].reward_sphrids[__j68].is_new = Convert.ToSByte( __receiveDataTmp69[ "is_new" ] );
                                    }
                               }
                               receiveData.key_groups[__j62].bosses[__j64].is_model = Convert.ToInt32( __receiveDataTmp65[ "is_model" ] );
                               var __tmp_user_buff_id = (IList)__receiveDataTmp65[ "user_buff_id" ];
                               if ( __tmp_user_buff_id != null && __tmp_user_buff_id.Count > 0 )
                               {
                                    receiveData.key_groups[__j62].bosses[__j64].user_buff_id = new int[__tmp_user_buff_id.Count];
                                    for ( int __j70 = 0 ; __j70 < __tmp_user_buff_id.Count ; ++__j70 )
                                    {
                                         receiveData.key_groups[__j62].bosses[__j64].user_buff_id[__j70] = Convert.ToInt32( __tmp_user_buff_id[__j70] );
                                    }
                               }
                               receiveData.key_groups[__j62].bosses[__j64].unlock_expire_time = Convert.ToInt32( __receiveDataTmp65[ "unlock_expire_time" ] );
                               receiveData.key_groups[__j62].bosses[__j64].is_daily_ranking = Convert.ToSByte( __receiveDataTmp65[ "is_daily_ranking" ] );
                               var __receiveDataTmp71 = (IDictionary)__receiveDataTmp65[ "awake" ];
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_turn = Convert.ToSByte( __receiveDataTmp71[ "is_turn" ] );
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_cost = Convert.ToSByte( __receiveDataTmp71[ "is_cost" ] );
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_buff = Convert.ToSByte( __receiveDataTmp71[ "is_buff" ] );
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_sphr_count = Convert.ToSByte( __receiveDataTmp71[ "is_sphr_count" ] );
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_deck_trash = Convert.ToSByte( __receiveDataTmp71[ "is_deck_trash" ] );
                               receiveData.key_groups[__j62].bosses[__j64].awake.is_deal = Convert.ToSByte( __receiveDataTmp71[ "is_deal" ] );
                               // Challenge lists are optional per boss; an empty one leaves
                               // challenge at its starting value.
                               var __tmp_challenge = (IList)__receiveDataTmp65[ "challenge" ];
                               if ( __tmp_challenge != null && __tmp_challenge.Count > 0 )
                               {
                                    receiveData.key_groups[__j62].bosses[__j64].challenge = new ChallengeProgress[__tmp_challenge.Count];
                                    for ( int __j72 = 0 ; __j72 < __tmp_challenge.Count ; ++__j72 )
                                    {
                                         receiveData.key_groups[__j62].bosses[__j64].challenge[__j72] = new ChallengeProgress();
                                         var __receiveDataTmp73 = (IDictionary)__tmp_challenge[__j72];
                                         receiveData.key_groups[__j62].bosses[__j64].challenge[__j72].num = Convert.ToSByte( __receiveDataTmp73[ "num" ] );
                                         receiveData.key_groups[__j62].bosses[__j64].challenge[__j72].state_bit = Convert.ToSByte( __receiveDataTmp73[ "state_bit" ] );
                                         receiveData.key_groups[__j62].bosses[__j64].challenge[__j72].is_new = Convert.ToSByte( __receiveDataTmp73[ "is_new" ] );
                                    }
                               }
                               receiveData.key_groups[__j62].bosses[__j64].is_lock = Convert.ToSByte( __receiveDataTmp65[ "is_lock" ] );
                               // The eight key boss unlock layout applies to key groups too.
                               var __receiveDataTmp74 = (IDictionary)__receiveDataTmp65[ "unlock" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.name = (string)__receiveDataTmp74[ "name" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.difficulty = (string)__receiveDataTmp74[ "difficulty" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_tab_name = (string)__receiveDataTmp74[ "story_tab_name" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp74[ "story_sectionid" ] );
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_section_title = (string)__receiveDataTmp74[ "story_section_title" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_title = (string)__receiveDataTmp74[ "story_title" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_teambattle_group_name = (string)__receiveDataTmp74[ "story_teambattle_group_name" ];
                               receiveData.key_groups[__j62].bosses[__j64].unlock.story_teambattle_title = (string)__receiveDataTmp74[ "story_teambattle_title" ];
                          }
                     }
                     // Stories of a key group use the seven key unlock layout.
                     var __tmp_stories = (IList)__receiveDataTmp63[ "stories" ];
                     if ( __tmp_stories != null && __tmp_stories.Count > 0 )
                     {
                          receiveData.key_groups[__j62].stories = new StoryTeamBattleInfo[__tmp_stories.Count];
                          for ( int __j75 = 0 ; __j75 < __tmp_stories.Count ; ++__j75 )
                          {
                               receiveData.key_groups[__j62].stories[__j75] = new StoryTeamBattleInfo();
                               var __receiveDataTmp76 = (IDictionary)__tmp_stories[__j75];
                               receiveData.key_groups[__j62].stories[__j75].story_teambattleid = Convert.ToInt32( __receiveDataTmp76[ "story_teambattleid" ] );
                               receiveData.key_groups[__j62].stories[__j75].talkid = Convert.ToInt32( __receiveDataTmp76[ "talkid" ] );
                               receiveData.key_groups[__j62].stories[__j75].state_flag = Convert.ToInt32( __receiveDataTmp76[ "state_flag" ] );
                               receiveData.key_groups[__j62].stories[__j75].title = (string)__receiveDataTmp76[ "title" ];
                               receiveData.key_groups[__j62].stories[__j75].is_lock = Convert.ToSByte( __receiveDataTmp76[ "is_lock" ] );
                               var __receiveDataTmp77 = (IDictionary)__receiveDataTmp76[ "unlock" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.name = (string)__receiveDataTmp77[ "name" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.difficulty = (string)__receiveDataTmp77[ "difficulty" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.story_tab_name = (string)__receiveDataTmp77[ "story_tab_name" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp77[ "story_sectionid" ] );
                               receiveData.key_groups[__j62].stories[__j75].unlock.story_section_title = (string)__receiveDataTmp77[ "story_section_title" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.story_title = (string)__receiveDataTmp77[ "story_title" ];
                               receiveData.key_groups[__j62].stories[__j75].unlock.story_sub_title = (string)__receiveDataTmp77[ "story_sub_title" ];
                          }
                     }
                     // Button strings of a key group, cast element by element.
                     var __tmp_button_str78 = (IList)__receiveDataTmp63[ "button_str1" ];
                     if ( __tmp_button_str78 != null && __tmp_button_str78.Count > 0 )
                     {
                          receiveData.key_groups[__j62].button_str1 = new string[__tmp_button_str78.Count];
                          for ( int __j78 = 0 ; __j78 < __tmp_button_str78.Count ; ++__j78 )
                          {
                               receiveData.key_groups[__j62].button_str1[__j78] = (string)__tmp_button_str78[__j78];
                          }
                     }
                     var __tmp_button_str79 = (IList)__receiveDataTmp63[ "button_str2" ];
                     if ( __tmp_button_str79 != null && __tmp_button_str79.Count > 0 )
                     {
                          receiveData.key_groups[__j62].button_str2 = new string[__tmp_button_str79.Count];
                          for ( int __j79 = 0 ; __j79 < __tmp_button_str79.Count ; ++__j79 )
                          {
                               receiveData.key_groups[__j62].button_str2[__j79] = (string)__tmp_button_str79[__j79];
                          }
                     }
                     // The last values of a key group before the loop moves on.
                     receiveData.key_groups[__j62].bonus_flag = Convert.ToInt32( __receiveDataTmp63[ "bonus_flag" ] );
                     receiveData.key_groups[__j62].bonus_end_time = Convert.ToInt32( __receiveDataTmp63[ "bonus_end_time" ] );
                 }
            }
            // event_groups is the fourth and last group list and uses the same layout.
            var __tmp_event_groups = (IList)obj[ "event_groups" ];
            if ( __tmp_event_groups != null && __tmp_event_groups.Count > 0 )
            {
                 // Sized from the event_groups list alone, so its length does not depend on any
                 // other group list.
                 receiveData.event_groups = new TeamBattleBossGroupInfo[__tmp_event_groups.Count];
                 for ( int __j80 = 0 ; __j80 < __tmp_event_groups.Count ; ++__j80 )
                 {
                     receiveData.event_groups[__j80] = new TeamBattleBossGroupInfo();
                     var __receiveDataTmp81 = (IDictionary)__tmp_event_groups[__j80];
                     receiveData.event_groups[__j80].boss_groupid = Convert.ToInt32( __receiveDataTmp81[ "boss_groupid" ] );
                     receiveData.event_groups[__j80].stage_type = Convert.ToSByte( __receiveDataTmp81[ "stage_type" ] );
                     receiveData.event_groups[__j80].searchid = Convert.ToSByte( __receiveDataTmp81[ "searchid" ] );
                     receiveData.event_groups[__j80].name = (string)__receiveDataTmp81[ "name" ];
                     receiveData.event_groups[__j80].appear_end = Convert.ToInt32( __receiveDataTmp81[ "appear_end" ] );
                     receiveData.event_groups[__j80].pictid = Convert.ToInt32( __receiveDataTmp81[ "pictid" ] );
                     receiveData.event_groups[__j80].recommended_arthur = Convert.ToSByte( __receiveDataTmp81[ "recommended_arthur" ] );
                     receiveData.event_groups[__j80].stage_quest_areaid = Convert.ToInt32( __receiveDataTmp81[ "stage_quest_areaid" ] );
                     // Bosses of an event group, with the same nested lists and objects as the
                     // other groups.
                     var __tmp_bosses = (IList)__receiveDataTmp81[ "bosses" ];
                     if ( __tmp_bosses != null && __tmp_bosses.Count > 0 )
                     {
                          receiveData.event_groups[__j80].bosses = new TeamBattleBossInfo[__tmp_bosses.Count];
                          for ( int __j82 = 0 ; __j82 < __tmp_bosses.Count ; ++__j82 )
                          {
                               receiveData.event_groups[__j80].bosses[__j82] = new TeamBattleBossInfo();
                               var __receiveDataTmp83 = (IDictionary)__tmp_bosses[__j82];
                               receiveData.event_groups[__j80].bosses[__j82].bossid = Convert.ToInt32( __receiveDataTmp83[ "bossid" ] );
                               receiveData.event_groups[__j80].bosses[__j82].is_only_my_deck = Convert.ToSByte( __receiveDataTmp83[ "is_only_my_deck" ] );
                               receiveData.event_groups[__j80].bosses[__j82].arthur_limit = Convert.ToSByte( __receiveDataTmp83[ "arthur_limit" ] );
                               receiveData.event_groups[__j80].bosses[__j82].end_turn = Convert.ToInt32( __receiveDataTmp83[ "end_turn" ] );
                               receiveData.event_groups[__j80].bosses[__j82].difficulty = (string)__receiveDataTmp83[ "difficulty" ];
                               receiveData.event_groups[__j80].bosses[__j82].bp_use = Convert.ToInt32( __receiveDataTmp83[ "bp_use" ] );
                               receiveData.event_groups[__j80].bosses[__j82].bp_use_half = Convert.ToInt32( __receiveDataTmp83[ "bp_use_half" ] );
                               receiveData.event_groups[__j80].bosses[__j82].is_continue = Convert.ToSByte( __receiveDataTmp83[ "is_continue" ] );
                               receiveData.event_groups[__j80].bosses[__j82].bg_num = Convert.ToInt32( __receiveDataTmp83[ "bg_num" ] );
                               receiveData.event_groups[__j80].bosses[__j82].pictid = Convert.ToInt32( __receiveDataTmp83[ "pictid" ] );
                               receiveData.event_groups[__j80].bosses[__j82].state = Convert.ToInt32( __receiveDataTmp83[ "state" ] );
                               receiveData.event_groups[__j80].bosses[__j82].hint = (string)__receiveDataTmp83[ "hint" ];
                               // Reward cards for event group bosses, one entry object per card.
                               var __tmp_reward_cardids = (IList)__receiveDataTmp83[ "reward_cardids" ];
                               if ( __tmp_reward_cardids != null && __tmp_reward_cardids.Count > 0 )
                               {
                                    receiveData.event_groups[__j80].bosses[__j82].reward_cardids = new TeamBattleBossRewardCardIdInfo[__tmp_reward_cardids.Count];
                                    for ( int __j84 = 0 ; __j84 < __tmp_reward_cardids.Count ; ++__j84 )
                                    {
                                         receiveData.event_groups[__j80].bosses[__j82].reward_cardids[__j84] = new TeamBattleBossRewardCardIdInfo();
                                         var __receiveDataTmp85 = (IDictionary)__tmp_reward_cardids[__j84];
                                         receiveData.event_groups[__j80].bosses[__j82].reward_cardids[__j84].cardid = Convert.ToInt32( __receiveDataTmp85[ "cardid" ] );
                                         receiveData.event_groups[__j80].bosses[__j82].reward_cardids[__j84].is_new = Convert.ToSByte( __receiveDataTmp85[ "is_new" ] );
                                    }
                               }
                               var __tmp_reward_sphrids = (IList)__receiveDataTmp83[ "reward_sphrids" ];
                               if ( __tmp_reward_sphrids != null && __tmp_reward_sphrids.Count > 0 )
                               {
                                    receiveData.event_groups[__j80].bosses[__j82].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[__tmp_reward_sphrids.Count];
                                    for ( int __j86 = 0 ; __j86 < __tmp_reward_sphrids.Count ; ++__j86 )
                                    {
                                         receiveData.event_groups[__j80].bosses[__j82].reward_sphrids[__j86] = new TeamBattleBossRewardSphrIdInfo();
                                         var __receiveDataTmp87 = (IDictionary)__tmp_reward_sphrids[__j86];
                                         receiveData.event_groups[__j80].bosses[__j82].reward_sphrids[__j86].sphrid = Convert.ToInt32( __receiveDataTmp87[ "sphrid" ] );
                                         receiveData.event_groups[__j80].bosses[__j82].reward_sphrids[__j86].is_new = Convert.ToSByte( __receiveDataTmp87[ "is_new" ] );
                                    }
                               }
                               receiveData.event_groups[__j80].bosses[__j82].is_model = Convert.ToInt32( __receiveDataTmp83[ "is_model" ] );
                               var __tmp_user_buff_id = (IList)__receiveDataTmp83[ "user_buff_id" ];
                               if ( __tmp_user_buff_id != null && __tmp_user_buff_id.Count > 0 )
                               {
                                    receiveData.event_groups[__j80].bosses[__j82].user_buff_id = new int[__tmp_user_buff_id.Count];
                                    for ( int __j88 = 0 ; __j88 < __tmp_user_buff_id.Count ; ++__j88 )
                                    {
                                         receiveData.event_groups[__j80].bosses[__j82].user_buff_id[__j88] = Convert.ToInt32( __tmp_user_buff_id[__j88] );
                                    }
                               }
                               receiveData.event_groups[__j80].bosses[__j82].unlock_expire_time = Convert.ToInt32( __receiveDataTmp83[ "unlock_expire_time" ] );
                               receiveData.event_groups[__j80].bosses[__j82].is_daily_ranking = Convert.ToSByte( __receiveDataTmp83[ "is_daily_ranking" ] );
                               // awake is required on every event group boss as well.
                               var __receiveDataTmp89 = (IDictionary)__receiveDataTmp83[ "awake" ];
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_turn = Convert.ToSByte( __receiveDataTmp89[ "is_turn" ] );
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_cost = Convert.ToSByte( __receiveDataTmp89[ "is_cost" ] );
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_buff = Convert.ToSByte( __receiveDataTmp89[ "is_buff" ] );
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_sphr_count = Convert.ToSByte( __receiveDataTmp89[ "is_sphr_count" ] );
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_deck_trash = Convert.ToSByte( __receiveDataTmp89[ "is_deck_trash" ] );
                               receiveData.event_groups[__j80].bosses[__j82].awake.is_deal = Convert.ToSByte( __receiveDataTmp89[ "is_deal" ] );
                               // Challenge entries of an event group boss, each an object of three
                               // SByte values.
                               var __tmp_challenge = (IList)__receiveDataTmp83[ "challenge" ];
                               if ( __tmp_challenge != null && __tmp_challenge.Count > 0 )
                               {
                                    receiveData.event_groups[__j80].bosses[__j82].challenge = new ChallengeProgress[__tmp_challenge.Count];
                                    for ( int __j90 = 0 ; __j90 < __tmp_challenge.Count ; ++__j90 )
                                    {
                                         receiveData.event_groups[__j80].bosses[__j82].challenge[__j90] = new ChallengeProgress();
                                         var __receiveDataTmp91 = (IDictionary)__tmp_challenge[__j90];
                                         receiveData.event_groups[__j80].bosses[__j82].challenge[__j90].num = Convert.ToSByte( __receiveDataTmp91[ "num" ] );
                                         receiveData.event_groups[__j80].bosses[__j82].challenge[__j90].state_bit = Convert.ToSByte( __receiveDataTmp91[ "state_bit" ] );
                                         receiveData.event_groups[__j80].bosses[__j82].challenge[__j90].is_new = Convert.ToSByte( __receiveDataTmp91[ "is_new" ] );
                                    }
                               }
                               receiveData.event_groups[__j80].bosses[__j82].is_lock = Convert.ToSByte( __receiveDataTmp83[ "is_lock" ] );
                               // Event group bosses use the eight key unlock layout.
                               var __receiveDataTmp92 = (IDictionary)__receiveDataTmp83[ "unlock" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.name = (string)__receiveDataTmp92[ "name" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.difficulty = (string)__receiveDataTmp92[ "difficulty" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_tab_name = (string)__receiveDataTmp92[ "story_tab_name" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp92[ "story_sectionid" ] );
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_section_title = (string)__receiveDataTmp92[ "story_section_title" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_title = (string)__receiveDataTmp92[ "story_title" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_teambattle_group_name = (string)__receiveDataTmp92[ "story_teambattle_group_name" ];
                               receiveData.event_groups[__j80].bosses[__j82].unlock.story_teambattle_title = (string)__receiveDataTmp92[ "story_teambattle_title" ];
                          }
                     }
                     // Stories of an event group use the seven key unlock layout.
                     var __tmp_stories = (IList)__receiveDataTmp81[ "stories" ];
                     if ( __tmp_stories != null && __tmp_stories.Count > 0 )
                     {
                          receiveData.event_groups[__j80].stories = new StoryTeamBattleInfo[__tmp_stories.Count];
                          for ( int __j93 = 0 ; __j93 < __tmp_stories.Count ; ++__j93 )
                          {
                               receiveData.event_groups[__j80].stories[__j93] = new StoryTeamBattleInfo();
                               var __receiveDataTmp94 = (IDictionary)__tmp_stories[__j93];
                               receiveData.event_groups[__j80].stories[__j93].story_teambattleid = Convert.ToInt32( __receiveDataTmp94[ "story_teambattleid" ] );
                               receiveData.event_groups[__j80].stories[__j93].talkid = Convert.ToInt32( __receiveDataTmp94[ "talkid" ] );
                               receiveData.event_groups[__j80].stories[__j93].state_flag = Convert.ToInt32( __receiveDataTmp94[ "state_flag" ] );
                               receiveData.event_groups[__j80].stories[__j93].title = (string)__receiveDataTmp94[ "title" ];
                               receiveData.event_groups[__j80].stories[__j93].is_lock = Convert.ToSByte( __receiveDataTmp94[ "is_lock" ] );
                               var __receiveDataTmp95 = (IDictionary)__receiveDataTmp94[ "unlock" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.name = (string)__receiveDataTmp95[ "name" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.difficulty = (string)__receiveDataTmp95[ "difficulty" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.story_tab_name = (string)__receiveDataTmp95[ "story_tab_name" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.story_sectionid = Convert.ToInt32( __receiveDataTmp95[ "story_sectionid" ] );
                               receiveData.event_groups[__j80].stories[__j93].unlock.story_section_title = (string)__receiveDataTmp95[ "story_section_title" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.story_title = (string)__receiveDataTmp95[ "story_title" ];
                               receiveData.event_groups[__j80].stories[__j93].unlock.story_sub_title = (string)__receiveDataTmp95[ "story_sub_title" ];
                          }
                     }
                     // Button strings of an event group.
                     var __tmp_button_str96 = (IList)__receiveDataTmp81[ "button_str1" ];
                     if ( __tmp_button_str96 != null && __tmp_button_str96.Count > 0 )
                     {
                          receiveData.event_groups[__j80].button_str1 = new string[__tmp_button_str96.Count];
                          for ( int __j96 = 0 ; __j96 < __tmp_button_str96.Count ; ++__j96 )
                          {
                               receiveData.event_groups[__j80].button_str1[__j96] = (string)__tmp_button_str96[__j96];
                          }
                     }
                     var __tmp_button_str97 = (IList)__receiveDataTmp81[ "button_str2" ];
                     if ( __tmp_button_str97 != null && __tmp_button_str97.Count > 0 )
                     {
                          receiveData.event_groups[__j80].button_str2 = new string[__tmp_button_str97.Count];
                          for ( int __j97 = 0 ; __j97 < __tmp_button_str97.Count ; ++__j97 )
                          {
                               receiveData.event_groups[__j80].button_str2[__j97] = (string)__tmp_button_str97[__j97];
                          }
                     }
                     // The event group values end here; after the loop only the four top level
                     // numbers remain.
                     receiveData.event_groups[__j80].bonus_flag = Convert.ToInt32( __receiveDataTmp81[ "bonus_flag" ] );
                     receiveData.event_groups[__j80].bonus_end_time = Convert.ToInt32( __receiveDataTmp81[ "bonus_end_time" ] );
                 }
            }
            // reserve_roomid is Int64 like roomid in each room, so both can carry the same range
            // of ids.
            receiveData.reserve_roomid = Convert.ToInt64( obj[ "reserve_roomid" ] );
            // These values are Int32. When the dictionary yields null for an absent key, Convert
            // returns 0, so a response without them reads as zeros.
            receiveData.reserve_limit_time = Convert.ToInt32( obj[ "reserve_limit_time" ] );
            receiveData.retry_interval = Convert.ToInt32( obj[ "retry_interval" ] );
            receiveData.auto_search_time = Convert.ToInt32( obj[ "auto_search_time" ] );
            // The handler's return value becomes this method's result; this is the only return
            // reached after a full parse.
            return onTeamBattleMultiRoomSearch( receiveData );
        }
    }
}
