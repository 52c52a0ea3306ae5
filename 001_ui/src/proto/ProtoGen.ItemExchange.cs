using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto {
	public partial class ProtoGen {
		/// <summary>
		/// Splits the raw response into a header line, a JSON body and a third line, runs the
		/// shared header and popup checks, then copies the JSON into a fresh
		/// ItemExchangeReceiveData field by field. Whether it returns early or parses fully, it
		/// ends by handing the object to onItemExchange and returning that hook's value.
		/// </summary>
		public int ItemExchangeReceive(string recvString) {
			// Splitting on newline gives at least one element even for an empty string. For
			// example, "h\n{...}" gives two parts: comm is "h", cnt is the JSON, and crc falls
			// back to empty below.
			string[] strArray = recvString.Split('\n');
			string comm = strArray[ 0 ];
			string cnt;
			// A missing second line leaves cnt empty, which the check below turns into an early
			// return.
			if(( strArray.Length > 1 )) {
				cnt = strArray[ 1 ];
			} else {
				cnt = String.Empty;
			}
			string crc;
			// A missing third line still reaches PopupReceive, which is then called with an empty
			// string.
			if(( strArray.Length > 2 )) {
				crc = strArray[ 2 ];
			} else {
				crc = String.Empty;
			}
			// Created before any check, so onItemExchange gets an object even on the early-return
			// path.
			ItemExchangeReceiveData ret = new ItemExchangeReceiveData();
			// The checks short-circuit left to right. PopupReceive runs only if CommonReceive
			// returned zero or more, and the empty-body test comes last, so "h\n\nc" still runs
			// both handlers before returning the unfilled object.
			if(( CommonReceive(comm) < 0 ) || ( PopupReceive(crc) < 0 ) || ( cnt.Length == 0 )) {
				return onItemExchange(ret);
			}
			// The cast requires the top-level JSON value to be an object. Missing keys then index
			// to null rather than throwing, which the list checks below rely on.
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(cnt);
			IList jList;
			// A missing, null or empty list leaves result_rewards unassigned here, so it keeps
			// whatever the constructor gave it. Consumers must allow for that rather than expect a
			// zero-length array.
			if((jList = (IList)root[ "result_rewards" ] ) != null && jList.Count > 0 ) {
				// Output index matches JSON index, so entry order from the server is kept.
				ret.result_rewards = new ResultRewardInfo[ jList.Count ];
				for( int loop = 0 ; loop < jList.Count ; loop++ ) {
					ret.result_rewards[ loop ] = new ResultRewardInfo();
					IDictionary idl1 = (IDictionary)jList[ loop ];
					// Class
					IDictionary idl2 = (IDictionary)idl1[ "reward" ];
					// Writes straight through reward without creating it. The "reward" object must
					// be present in each entry, because idl2 is indexed with no null check.
					ret.result_rewards[ loop ].reward.type = Convert.ToInt32(idl2[ "type" ]);
					ret.result_rewards[ loop ].reward.num = Convert.ToInt32(idl2[ "num" ]);
					ret.result_rewards[ loop ].reward.reward_typeid = Convert.ToInt32(idl2[ "reward_typeid" ]);
					// ToInt16 throws OverflowException outside -32768..32767. If a number arrives
					// as a double, Convert rounds to nearest with ties to even, so 2.5 becomes 2.
					ret.result_rewards[ loop ].reward.card_lv = Convert.ToInt16(idl2[ "card_lv" ]);
					ret.result_rewards[ loop ].reward.card_fame = Convert.ToInt16(idl2[ "card_fame" ]);
					ret.result_rewards[ loop ].reward.card_love = Convert.ToInt32(idl2[ "card_love" ]);
					IList jl6;
					// Same rule as the outer lists: the skill-level array is only built when the
					// JSON list has at least one element.
					if((jl6 = (IList)idl2[ "card_skill_lv" ])  != null && jl6.Count > 0 ) {
						ret.result_rewards[ loop ].reward.card_skill_lv = new short[ jl6.Count ];
						for( int loop2 = 0 ; loop2 < jl6.Count ; loop2++ ) {
							ret.result_rewards[ loop ].reward.card_skill_lv[ loop2 ] = Convert.ToInt16(jl6[ loop2 ]);
						}
					}
					IList jl7;
					// uniqid is read from the result entry idl1, not from its reward object, so
					// one reward can carry several ids.
					if((jl7 = (IList)idl1[ "uniqid" ])  != null && jl7.Count > 0 ) {
						ret.result_rewards[ loop ].uniqid = new long[ jl7.Count ];
						for( int loop2 = 0 ; loop2 < jl7.Count ; loop2++ ) {
							ret.result_rewards[ loop ].uniqid[ loop2 ] = Convert.ToInt64(jl7[ loop2 ]);
						}
					}
					// ToSByte accepts only -128..127. A value of 200 throws OverflowException and
					// aborts the whole parse before onItemExchange is reached.
					ret.result_rewards[ loop ].is_new = Convert.ToSByte(idl1[ "is_new" ]);
					ret.result_rewards[ loop ].auto_fusion_used = Convert.ToInt32(idl1[ "auto_fusion_used" ]);
					ret.result_rewards[ loop ].auto_loveup_used = Convert.ToInt32(idl1[ "auto_loveup_used" ]);
					IList jl8;
					// Extra rewards nested in a result entry have the same reward shape plus
					// is_new, but no uniqid or auto-use counters.
					if((jl8 = (IList)idl1[ "add" ])  != null && jl8.Count > 0 ) {
						ret.result_rewards[ loop ].add = new AddResultRewardInfo[ jl8.Count ];
						for( int loop2 = 0 ; loop2 < jl8.Count ; loop2++ ) {
							ret.result_rewards[ loop ].add[ loop2 ] = new AddResultRewardInfo();
							IDictionary idl9 = (IDictionary)jl8[ loop2 ];
							// Class
							IDictionary idl10 = (IDictionary)idl9[ "reward" ];
							ret.result_rewards[ loop ].add[ loop2 ].reward.type = Convert.ToInt32(idl10[ "type" ]);
							ret.result_rewards[ loop ].add[ loop2 ].reward.num = Convert.ToInt32(idl10[ "num" ]);
							ret.result_rewards[ loop ].add[ loop2 ].reward.reward_typeid = Convert.ToInt32(idl10[ "reward_typeid" ]);
							ret.result_rewards[ loop ].add[ loop2 ].reward.card_lv = Convert.ToInt16(idl10[ "card_lv" ]);
							ret.result_rewards[ loop ].add[ loop2 ].reward.card_fame = Convert.ToInt16(idl10[ "card_fame" ]);
							ret.result_rewards[ loop ].add[ loop2 ].reward.card_love = Convert.ToInt32(idl10[ "card_love" ]);
							IList jl14;
							if((jl14 = (IList)idl10[ "card_skill_lv" ])  != null && jl14.Count > 0 ) {
								ret.result_rewards[ loop ].add[ loop2 ].reward.card_skill_lv = new short[ jl14.Count ];
								for( int loop3 = 0 ; loop3 < jl14.Count ; loop3++ ) {
									ret.result_rewards[ loop ].add[ loop2 ].reward.card_skill_lv[ loop3 ] = Convert.ToInt16(jl14[ loop3 ]);
								}
							}
							// is_new comes from the add entry idl9, alongside its reward, not from
							// inside it.
							ret.result_rewards[ loop ].add[ loop2 ].is_new = Convert.ToSByte(idl9[ "is_new" ]);
						}
					}
				}
			}
			// Class
			IDictionary idl17 = (IDictionary)root[ "user" ];
			// The "user" object is read without a null check, so the body must contain it whenever
			// the header checks pass. A missing scalar key becomes 0, since Convert.ToInt32(null)
			// returns 0.
			ret.user.userid = Convert.ToInt32(idl17[ "userid" ]);
			// A direct cast: a missing key yields null, but a non-string JSON value throws
			// InvalidCastException.
			ret.user.name = (string)idl17[ "name" ];
			ret.user.active_arthur_type = Convert.ToSByte(idl17[ "active_arthur_type" ]);
			ret.user.arthur_rank = Convert.ToInt32(idl17[ "arthur_rank" ]);
			ret.user.lv = Convert.ToInt32(idl17[ "lv" ]);
			ret.user.exp = Convert.ToInt32(idl17[ "exp" ]);
			ret.user.now_lv_exp = Convert.ToInt32(idl17[ "now_lv_exp" ]);
			ret.user.next_lv_exp = Convert.ToInt32(idl17[ "next_lv_exp" ]);
			ret.user.fame = Convert.ToInt32(idl17[ "fame" ]);
			// Read as Int64 so ids past the int range are kept whole.
			ret.user.leader_card_uniqid = Convert.ToInt64(idl17[ "leader_card_uniqid" ]);
			ret.user.leader_cardid = Convert.ToInt32(idl17[ "leader_cardid" ]);
			ret.user.comment = (string)idl17[ "comment" ];
			ret.user.ap = Convert.ToInt32(idl17[ "ap" ]);
			ret.user.ap_max = Convert.ToInt32(idl17[ "ap_max" ]);
			ret.user.ap_next_sec = Convert.ToInt32(idl17[ "ap_next_sec" ]);
			ret.user.ap_heal_sec = Convert.ToInt32(idl17[ "ap_heal_sec" ]);
			ret.user.bp = Convert.ToInt32(idl17[ "bp" ]);
			ret.user.bp_max = Convert.ToInt32(idl17[ "bp_max" ]);
			ret.user.bp_next_sec = Convert.ToInt32(idl17[ "bp_next_sec" ]);
			ret.user.bp_heal_sec = Convert.ToInt32(idl17[ "bp_heal_sec" ]);
			ret.user.card_max_extend = Convert.ToInt32(idl17[ "card_max_extend" ]);
			ret.user.card_num = Convert.ToInt32(idl17[ "card_num" ]);
			ret.user.card_max = Convert.ToInt32(idl17[ "card_max" ]);
			ret.user.card_extend_limit = Convert.ToInt32(idl17[ "card_extend_limit" ]);
			ret.user.card_container_num = Convert.ToInt32(idl17[ "card_container_num" ]);
			ret.user.card_container_max_extend = Convert.ToInt32(idl17[ "card_container_max_extend" ]);
			ret.user.card_container_max = Convert.ToInt32(idl17[ "card_container_max" ]);
			ret.user.card_container_extend_limit = Convert.ToInt32(idl17[ "card_container_extend_limit" ]);
			ret.user.sphr_num = Convert.ToInt32(idl17[ "sphr_num" ]);
			ret.user.sphr_max = Convert.ToInt32(idl17[ "sphr_max" ]);
			ret.user.friend_max = Convert.ToInt32(idl17[ "friend_max" ]);
			ret.user.friend_max_extend = Convert.ToInt32(idl17[ "friend_max_extend" ]);
			ret.user.friend_extend_limit = Convert.ToInt32(idl17[ "friend_extend_limit" ]);
			ret.user.gold = Convert.ToInt32(idl17[ "gold" ]);
			ret.user.fp = Convert.ToInt32(idl17[ "fp" ]);
			ret.user.coin = Convert.ToInt32(idl17[ "coin" ]);
			ret.user.coin_free = Convert.ToInt32(idl17[ "coin_free" ]);
			ret.user.enter_state = Convert.ToSByte(idl17[ "enter_state" ]);
			ret.user.navi_type = Convert.ToSByte(idl17[ "navi_type" ]);
			ret.user.inviteid = (string)idl17[ "inviteid" ];
			IList jl22;
			// jobs is nested in user, and each element gets only the four stat values.
			if((jl22 = (IList)idl17[ "jobs" ])  != null && jl22.Count > 0 ) {
				ret.user.jobs = new JobInfo[ jl22.Count ];
				for( int loop = 0 ; loop < jl22.Count ; loop++ ) {
					ret.user.jobs[ loop ] = new JobInfo();
					IDictionary idl23 = (IDictionary)jl22[ loop ];
					// Class
					ret.user.jobs[ loop ].hp = Convert.ToInt32(idl23[ "hp" ]);
					ret.user.jobs[ loop ].atkp = Convert.ToInt32(idl23[ "atkp" ]);
					ret.user.jobs[ loop ].intp = Convert.ToInt32(idl23[ "intp" ]);
					ret.user.jobs[ loop ].mndp = Convert.ToInt32(idl23[ "mndp" ]);
				}
			}
			// Reading goes back to the user object after the jobs loop, so field order here
			// mirrors the data class rather than any grouping.
			ret.user.deck_max_per_arthur = Convert.ToInt32(idl17[ "deck_max_per_arthur" ]);
			ret.user.tag_name = (string)idl17[ "tag_name" ];
			ret.user.support_deck_set_card_num = Convert.ToInt32(idl17[ "support_deck_set_card_num" ]);
			ret.user.bridgeid = (string)idl17[ "bridgeid" ];
			ret.user.buddy_num = Convert.ToInt32(idl17[ "buddy_num" ]);
			ret.user.buddy_max = Convert.ToInt32(idl17[ "buddy_max" ]);
			IList jl27;
			// Each new card is built in full here, including its nested skill levels and passive
			// list.
			if((jl27 = (IList)root[ "new_cards" ])  != null && jl27.Count > 0 ) {
				ret.new_cards = new CardInfo[ jl27.Count ];
				for( int loop = 0 ; loop < jl27.Count ; loop++ ) {
					ret.new_cards[ loop ] = new CardInfo();
					IDictionary idl28 = (IDictionary)jl27[ loop ];
					// Class
					ret.new_cards[ loop ].uniqid = Convert.ToInt64(idl28[ "uniqid" ]);
					ret.new_cards[ loop ].cardid = Convert.ToInt32(idl28[ "cardid" ]);
					ret.new_cards[ loop ].lv = Convert.ToInt32(idl28[ "lv" ]);
					ret.new_cards[ loop ].lv_max = Convert.ToInt32(idl28[ "lv_max" ]);
					ret.new_cards[ loop ].exp = Convert.ToInt32(idl28[ "exp" ]);
					ret.new_cards[ loop ].love = Convert.ToInt32(idl28[ "love" ]);
					IList jl35;
					// Missing or empty skill_lv leaves this card's array unassigned while the rest
					// of the card is still filled.
					if((jl35 = (IList)idl28[ "skill_lv" ])  != null && jl35.Count > 0 ) {
						ret.new_cards[ loop ].skill_lv = new short[ jl35.Count ];
						for( int loop2 = 0 ; loop2 < jl35.Count ; loop2++ ) {
							ret.new_cards[ loop ].skill_lv[ loop2 ] = Convert.ToInt16(jl35[ loop2 ]);
						}
					}
					ret.new_cards[ loop ].hp = Convert.ToInt32(idl28[ "hp" ]);
					ret.new_cards[ loop ].atkp = Convert.ToInt32(idl28[ "atkp" ]);
					ret.new_cards[ loop ].intp = Convert.ToInt32(idl28[ "intp" ]);
					ret.new_cards[ loop ].mndp = Convert.ToInt32(idl28[ "mndp" ]);
					ret.new_cards[ loop ].next_lv_exp = Convert.ToInt32(idl28[ "next_lv_exp" ]);
					ret.new_cards[ loop ].now_lv_exp = Convert.ToInt32(idl28[ "now_lv_exp" ]);
					ret.new_cards[ loop ].add_exp = Convert.ToInt32(idl28[ "add_exp" ]);
					ret.new_cards[ loop ].base_add_price = Convert.ToInt32(idl28[ "base_add_price" ]);
					ret.new_cards[ loop ].is_lock = Convert.ToSByte(idl28[ "is_lock" ]);
					ret.new_cards[ loop ].create_time = Convert.ToInt32(idl28[ "create_time" ]);
					ret.new_cards[ loop ].fame = Convert.ToInt32(idl28[ "fame" ]);
					ret.new_cards[ loop ].slot = Convert.ToInt32(idl28[ "slot" ]);
					IList jl45;
					// Each passive entry contributes only hp and atkp.
					if((jl45 = (IList)idl28[ "passive" ])  != null && jl45.Count > 0 ) {
						ret.new_cards[ loop ].passive = new PassiveInfo[ jl45.Count ];
						for( int loop2 = 0 ; loop2 < jl45.Count ; loop2++ ) {
							ret.new_cards[ loop ].passive[ loop2 ] = new PassiveInfo();
							IDictionary idl46 = (IDictionary)jl45[ loop2 ];
							// Class
							ret.new_cards[ loop ].passive[ loop2 ].hp = Convert.ToInt32(idl46[ "hp" ]);
							ret.new_cards[ loop ].passive[ loop2 ].atkp = Convert.ToInt32(idl46[ "atkp" ]);
						}
					}
				}
			}
			IList jl49;
			// Stacked cards carry a cardid and count instead of a uniqid, with flat stats and no
			// nested lists.
			if((jl49 = (IList)root[ "new_stack_cards" ])  != null && jl49.Count > 0 ) {
				ret.new_stack_cards = new CardStackInfo[ jl49.Count ];
				for( int loop = 0 ; loop < jl49.Count ; loop++ ) {
					ret.new_stack_cards[ loop ] = new CardStackInfo();
					IDictionary idl50 = (IDictionary)jl49[ loop ];
					// Class
					ret.new_stack_cards[ loop ].cardid = Convert.ToInt32(idl50[ "cardid" ]);
					ret.new_stack_cards[ loop ].num = Convert.ToInt32(idl50[ "num" ]);
					ret.new_stack_cards[ loop ].hp = Convert.ToInt32(idl50[ "hp" ]);
					ret.new_stack_cards[ loop ].atkp = Convert.ToInt32(idl50[ "atkp" ]);
					ret.new_stack_cards[ loop ].intp = Convert.ToInt32(idl50[ "intp" ]);
					ret.new_stack_cards[ loop ].mndp = Convert.ToInt32(idl50[ "mndp" ]);
					ret.new_stack_cards[ loop ].add_exp = Convert.ToInt32(idl50[ "add_exp" ]);
					ret.new_stack_cards[ loop ].base_add_price = Convert.ToInt32(idl50[ "base_add_price" ]);
				}
			}
			IList jl57;
			// Each item needs an "exchange" object holding a "reward" object. Both are indexed
			// without null checks, unlike the item list itself.
			if((jl57 = (IList)root[ "new_items" ])  != null && jl57.Count > 0 ) {
				ret.new_items = new ItemInfo[ jl57.Count ];
				for( int loop = 0 ; loop < jl57.Count ; loop++ ) {
					ret.new_items[ loop ] = new ItemInfo();
					IDictionary idl58 = (IDictionary)jl57[ loop ];
					// Class
					ret.new_items[ loop ].itemid = Convert.ToInt32(idl58[ "itemid" ]);
					ret.new_items[ loop ].num = Convert.ToInt32(idl58[ "num" ]);
					ret.new_items[ loop ].limit_time = Convert.ToInt32(idl58[ "limit_time" ]);
					// Class
					IDictionary idl61 = (IDictionary)idl58[ "exchange" ];
					// The exchange fields are written into the item's existing exchange member
					// rather than a newly allocated one.
					ret.new_items[ loop ].exchange.is_appear_event = Convert.ToSByte(idl61[ "is_appear_event" ]);
					ret.new_items[ loop ].exchange.eventid = Convert.ToInt32(idl61[ "eventid" ]);
					ret.new_items[ loop ].exchange.need_num = Convert.ToInt32(idl61[ "need_num" ]);
					// Class
					IDictionary idl63 = (IDictionary)idl61[ "reward" ];
					// Same reward layout as in result_rewards, decoded with the same integer
					// widths.
					ret.new_items[ loop ].exchange.reward.type = Convert.ToInt32(idl63[ "type" ]);
					ret.new_items[ loop ].exchange.reward.num = Convert.ToInt32(idl63[ "num" ]);
					ret.new_items[ loop ].exchange.reward.reward_typeid = Convert.ToInt32(idl63[ "reward_typeid" ]);
					ret.new_items[ loop ].exchange.reward.card_lv = Convert.ToInt16(idl63[ "card_lv" ]);
					ret.new_items[ loop ].exchange.reward.card_fame = Convert.ToInt16(idl63[ "card_fame" ]);
					ret.new_items[ loop ].exchange.reward.card_love = Convert.ToInt32(idl63[ "card_love" ]);
					IList jl68;
					if((jl68 = (IList)idl63[ "card_skill_lv" ])  != null && jl68.Count > 0 ) {
						ret.new_items[ loop ].exchange.reward.card_skill_lv = new short[ jl68.Count ];
						for( int loop2 = 0 ; loop2 < jl68.Count ; loop2++ ) {
							ret.new_items[ loop ].exchange.reward.card_skill_lv[ loop2 ] = Convert.ToInt16(jl68[ loop2 ]);
						}
					}
				}
			}
			IList jl69;
			// Sphrs and buddys below share one flat layout of id, level, experience, price, lock
			// flag and creation time.
			if((jl69 = (IList)root[ "new_sphrs" ])  != null && jl69.Count > 0 ) {
				ret.new_sphrs = new SphrInfo[ jl69.Count ];
				for( int loop = 0 ; loop < jl69.Count ; loop++ ) {
					ret.new_sphrs[ loop ] = new SphrInfo();
					IDictionary idl70 = (IDictionary)jl69[ loop ];
					// Class
					ret.new_sphrs[ loop ].uniqid = Convert.ToInt64(idl70[ "uniqid" ]);
					ret.new_sphrs[ loop ].sphrid = Convert.ToInt32(idl70[ "sphrid" ]);
					ret.new_sphrs[ loop ].lv = Convert.ToInt32(idl70[ "lv" ]);
					ret.new_sphrs[ loop ].exp = Convert.ToInt32(idl70[ "exp" ]);
					ret.new_sphrs[ loop ].next_lv_exp = Convert.ToInt32(idl70[ "next_lv_exp" ]);
					ret.new_sphrs[ loop ].now_lv_exp = Convert.ToInt32(idl70[ "now_lv_exp" ]);
					ret.new_sphrs[ loop ].add_exp = Convert.ToInt32(idl70[ "add_exp" ]);
					ret.new_sphrs[ loop ].base_add_price = Convert.ToInt32(idl70[ "base_add_price" ]);
					ret.new_sphrs[ loop ].is_lock = Convert.ToSByte(idl70[ "is_lock" ]);
					ret.new_sphrs[ loop ].create_time = Convert.ToInt32(idl70[ "create_time" ]);
				}
			}
			IList jl80;
			// Missing or empty new_buddys leaves the array unassigned, like every other optional
			// list here.
			if((jl80 = (IList)root[ "new_buddys" ])  != null && jl80.Count > 0 ) {
				ret.new_buddys = new BuddyInfo[ jl80.Count ];
				for( int loop = 0 ; loop < jl80.Count ; loop++ ) {
					ret.new_buddys[ loop ] = new BuddyInfo();
					IDictionary idl81 = (IDictionary)jl80[ loop ];
					// Class
					ret.new_buddys[ loop ].uniqid = Convert.ToInt64(idl81[ "uniqid" ]);
					ret.new_buddys[ loop ].buddyid = Convert.ToInt32(idl81[ "buddyid" ]);
					ret.new_buddys[ loop ].lv = Convert.ToInt32(idl81[ "lv" ]);
					ret.new_buddys[ loop ].exp = Convert.ToInt32(idl81[ "exp" ]);
					ret.new_buddys[ loop ].next_lv_exp = Convert.ToInt32(idl81[ "next_lv_exp" ]);
					ret.new_buddys[ loop ].now_lv_exp = Convert.ToInt32(idl81[ "now_lv_exp" ]);
					ret.new_buddys[ loop ].add_exp = Convert.ToInt32(idl81[ "add_exp" ]);
					ret.new_buddys[ loop ].base_add_price = Convert.ToInt32(idl81[ "base_add_price" ]);
					ret.new_buddys[ loop ].is_lock = Convert.ToSByte(idl81[ "is_lock" ]);
					ret.new_buddys[ loop ].create_time = Convert.ToInt32(idl81[ "create_time" ]);
				}
			}
			// Class
			IDictionary idl89 = (IDictionary)root[ "use_item" ];
			// use_item is a single object, not a list, and is read unconditionally along with its
			// nested exchange and reward objects.
			ret.use_item.itemid = Convert.ToInt32(idl89[ "itemid" ]);
			ret.use_item.num = Convert.ToInt32(idl89[ "num" ]);
			ret.use_item.limit_time = Convert.ToInt32(idl89[ "limit_time" ]);
			// Class
			IDictionary idl92 = (IDictionary)idl89[ "exchange" ];
			ret.use_item.exchange.is_appear_event = Convert.ToSByte(idl92[ "is_appear_event" ]);
			ret.use_item.exchange.eventid = Convert.ToInt32(idl92[ "eventid" ]);
			ret.use_item.exchange.need_num = Convert.ToInt32(idl92[ "need_num" ]);
			// Class
			IDictionary idl94 = (IDictionary)idl92[ "reward" ];
			ret.use_item.exchange.reward.type = Convert.ToInt32(idl94[ "type" ]);
			ret.use_item.exchange.reward.num = Convert.ToInt32(idl94[ "num" ]);
			ret.use_item.exchange.reward.reward_typeid = Convert.ToInt32(idl94[ "reward_typeid" ]);
			ret.use_item.exchange.reward.card_lv = Convert.ToInt16(idl94[ "card_lv" ]);
			ret.use_item.exchange.reward.card_fame = Convert.ToInt16(idl94[ "card_fame" ]);
			ret.use_item.exchange.reward.card_love = Convert.ToInt32(idl94[ "card_love" ]);
			IList jl99;
			// The only optional part of use_item: its skill-level list may be absent or empty.
			if((jl99 = (IList)idl94[ "card_skill_lv" ])  != null && jl99.Count > 0 ) {
				ret.use_item.exchange.reward.card_skill_lv = new short[ jl99.Count ];
				for( int loop = 0 ; loop < jl99.Count ; loop++ ) {
					ret.use_item.exchange.reward.card_skill_lv[ loop ] = Convert.ToInt16(jl99[ loop ]);
				}
			}
			// A root-level flag. If the key is missing, Convert.ToSByte(null) gives 0.
			ret.is_reward_in_present_box = Convert.ToSByte(root[ "is_reward_in_present_box" ]);
			// Whatever the override returns becomes the result of this receive call.
			return onItemExchange(ret);
		}
		/// <summary>
		/// Hook for subclasses to consume the parsed data. The base version ignores it and reports
		/// 0.
		/// </summary>
		protected virtual int onItemExchange(ItemExchangeReceiveData result) {
			return (0);
		}
		/// <summary>
		/// Builds the JSON request and passes ItemExchangeReceive to SendCall as the receive
		/// function for this method id.
		/// </summary>
		public int ItemExchangeSend(ItemExchangeSendData send) {
			string parameter = null;
			Dictionary<string, System.Object> dictionary = new Dictionary<string, System.Object>();
			// A null request still sends, with an empty JSON object "{}" as the parameter.
			if(send == null) {
				parameter = MiniJSON.Json.Serialize(dictionary);
				return( SendCall(parameter, PROTO_METHOD_DEF.ITEMEXCHANGE, new ProtoRecvFunc(ItemExchangeReceive)) );
			}
			// The keys are fixed wire names. change_sets is handed to MiniJSON as is, so its type
			// must be one the serializer can write.
			dictionary.Add("itemid", send.itemid);
			dictionary.Add("change_sets", send.change_sets);
			parameter = MiniJSON.Json.Serialize(dictionary);
			// Same method id and receive function as the null path, so only the parameter string
			// differs.
			return( SendCall(parameter, PROTO_METHOD_DEF.ITEMEXCHANGE, new ProtoRecvFunc(ItemExchangeReceive)) );
		}
	} // class
} // namespace proto
