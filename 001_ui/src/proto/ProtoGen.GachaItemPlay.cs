/*
 * Turns one newline-separated server reply into a filled GachaItemPlayReceiveData and passes it to
 * onGachaItemPlay, whose return value becomes the result. The first line goes to CommonReceive and
 * the third to PopupReceive. Only when both return a non-negative value and the second line is
 * non-empty is that second line parsed as JSON with MiniJSON. Each JSON section is then copied
 * field by field, in a fixed order, into typed arrays and nested objects before a single hand-off.
 * The early exit and the normal exit reach the same onGachaItemPlay call, so unless a conversion
 * throws first, the callback gets a data object whether or not it was filled.
 */
using System;			// Enum
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto
{

	public partial class ProtoGen
	{
		/// <summary>
		/// The result is onGachaItemPlay's return value on both exit paths, and this method
		/// produces no status of its own. An exception from a cast, a Convert call or Enum.Parse
		/// leaves the method before onGachaItemPlay is reached, because nothing here catches it.
		/// </summary>
		public int GachaItemPlayReceive(string sRecvMsg)
		{
			// Only the first three pieces are read, so the JSON body must fit on a single line. A
			// body with embedded newlines would be cut at its first newline, and its second line
			// would be handed to PopupReceive as the popup. Any fourth or later piece is ignored.
			string[] recvBuf  = sRecvMsg.Split('\n');
			string sRecvHead = recvBuf[0];
			// Splitting always yields at least one piece, so recvBuf[0] exists. Example:
			// "H\n{...}" gives two pieces, so the body is the JSON and the popup is string.Empty.
			// A message with no '\n' leaves both the body and the popup empty, and the empty body
			// later takes the early return.
			string sRecvBody = (recvBuf.Length > 1) ? recvBuf[1] : string.Empty;
			string sRecvPopup = (recvBuf.Length > 2) ? recvBuf[2] : string.Empty;

			// Created before the checks so the early-return path can still hand onGachaItemPlay an
			// object. On that path nothing below fills it, and it holds only what its constructor
			// sets.
			GachaItemPlayReceiveData recvData = new GachaItemPlayReceiveData();

			// The || short-circuits from left to right. PopupReceive runs only when CommonReceive
			// returned 0 or more, and the body length is tested only after both have passed. The
			// popup is therefore processed even when the body is empty, as long as the header was
			// accepted.
			if(CommonReceive(sRecvHead) < 0 ||
			   PopupReceive(sRecvPopup) < 0 ||
			   sRecvBody.Length == 0)
			{
				// Failure and empty-body cases share the normal callback instead of returning a
				// code directly, so the callback must handle a data object that nothing has
				// filled.
				return onGachaItemPlay(recvData);
			}

			//	応答はJSONのみの応答
			var json 				= (IDictionary)Json.Deserialize(sRecvBody);

			//- cards -//
			var cards 				= (IList)json["cards"];
			// Every list section follows the same rule: the array is allocated only when the JSON
			// list is non-null and has at least one element. Both an empty list and a null entry
			// leave the field unassigned by this method. Example: "cards": [] leaves
			// recvData.cards untouched, while two entries give an array of length 2 in the
			// server's order.
			if(cards != null && cards.Count > 0){
				recvData.cards = new CardInfo[cards.Count];
				for(int i = 0 ; i < cards.Count ; i++)
				{
					// Each element gets a fresh CardInfo before its fields are written. The JSON
					// element must be an object, because the IDictionary cast throws
					// InvalidCastException for anything else.
					recvData.cards[i] = new CardInfo();
					var dictionary	= (IDictionary)cards[i];
					// uniqid uses ToInt64 while most counters use ToInt32. Convert throws
					// OverflowException on an out-of-range number instead of wrapping.
					// Convert.ToInt32 of a null value gives 0, and a fractional value rounds half
					// to even, so 2.5 becomes 2 and 3.5 becomes 4.
					recvData.cards[i].uniqid 				= Convert.ToInt64(dictionary["uniqid"]);
					recvData.cards[i].cardid				= Convert.ToInt32(dictionary["cardid"]);
					recvData.cards[i].lv 				= Convert.ToInt32(dictionary["lv"]);
					recvData.cards[i].lv_max 				= Convert.ToInt32(dictionary["lv_max"]);
					recvData.cards[i].exp 				= Convert.ToInt32(dictionary["exp"]);
					recvData.cards[i].love 				= Convert.ToInt32(dictionary["love"]);
					// Skill levels are narrowed to short. A value such as 40000 exceeds Int16's
					// maximum of 32767 and throws OverflowException, which aborts the whole parse.
					var loop_json_skill_lv 	= (IList)dictionary["skill_lv"];
					if(loop_json_skill_lv != null && loop_json_skill_lv.Count > 0){
						recvData.cards[i].skill_lv = new short[loop_json_skill_lv.Count];
						for(int index = 0 ; index < loop_json_skill_lv.Count ; index++)
						{
							recvData.cards[i].skill_lv[index]	= Convert.ToInt16( loop_json_skill_lv[index] );
						}
					}
					recvData.cards[i].hp 				= Convert.ToInt32(dictionary["hp"]);
					recvData.cards[i].atkp 				= Convert.ToInt32(dictionary["atkp"]);
					recvData.cards[i].intp 				= Convert.ToInt32(dictionary["intp"]);
					recvData.cards[i].mndp 				= Convert.ToInt32(dictionary["mndp"]);
					recvData.cards[i].next_lv_exp 				= Convert.ToInt32(dictionary["next_lv_exp"]);
					recvData.cards[i].now_lv_exp 				= Convert.ToInt32(dictionary["now_lv_exp"]);
					recvData.cards[i].add_exp 				= Convert.ToInt32(dictionary["add_exp"]);
					recvData.cards[i].base_add_price 				= Convert.ToInt32(dictionary["base_add_price"]);
					// is_lock goes through ToSByte, whose range is -128 to 127. 0 and 1 convert
					// unchanged, while 200 would throw OverflowException.
					recvData.cards[i].is_lock 				= Convert.ToSByte(dictionary["is_lock"]);
					recvData.cards[i].create_time 				= Convert.ToInt32(dictionary["create_time"]);
					recvData.cards[i].fame 				= Convert.ToInt32(dictionary["fame"]);
					recvData.cards[i].slot 				= Convert.ToInt32(dictionary["slot"]);
					// Each passive entry yields only hp and atkp, and any other keys in its JSON
					// object are not read.
					var loop_json_passive 	= (IList)dictionary["passive"];
					if(loop_json_passive != null && loop_json_passive.Count > 0){
						recvData.cards[i].passive = new PassiveInfo[loop_json_passive.Count];
						for(int index = 0 ; index < loop_json_passive.Count ; index++)
						{
							recvData.cards[i].passive[index] = new PassiveInfo();
							var loop_dictionary	= (IDictionary)loop_json_passive[index];
							recvData.cards[i].passive[index].hp 				= Convert.ToInt32(loop_dictionary["hp"]);
							recvData.cards[i].passive[index].atkp 				= Convert.ToInt32(loop_dictionary["atkp"]);
						}
					}
				}
			}
			//- stack_cards -//
			var stack_cards 				= (IList)json["stack_cards"];
			// Stack entries become CardStackInfo objects, which carry a cardid and a num count but
			// no uniqid, unlike the entries of cards.
			if(stack_cards != null && stack_cards.Count > 0){
				recvData.stack_cards = new CardStackInfo[stack_cards.Count];
				for(int i = 0 ; i < stack_cards.Count ; i++)
				{
					recvData.stack_cards[i] = new CardStackInfo();
					var dictionary	= (IDictionary)stack_cards[i];
					recvData.stack_cards[i].cardid				= Convert.ToInt32(dictionary["cardid"]);
					recvData.stack_cards[i].num 				= Convert.ToInt32(dictionary["num"]);
					recvData.stack_cards[i].hp 				= Convert.ToInt32(dictionary["hp"]);
					recvData.stack_cards[i].atkp 				= Convert.ToInt32(dictionary["atkp"]);
					recvData.stack_cards[i].intp 				= Convert.ToInt32(dictionary["intp"]);
					recvData.stack_cards[i].mndp 				= Convert.ToInt32(dictionary["mndp"]);
					recvData.stack_cards[i].add_exp 				= Convert.ToInt32(dictionary["add_exp"]);
					recvData.stack_cards[i].base_add_price 				= Convert.ToInt32(dictionary["base_add_price"]);
				}
			}
			//- sphrs -//
			var sphrs 				= (IList)json["sphrs"];
			// Sphr entries mirror the card shape without its stat and skill fields, and they
			// follow the same allocation rule.
			if(sphrs != null && sphrs.Count > 0){
				recvData.sphrs = new SphrInfo[sphrs.Count];
				for(int i = 0 ; i < sphrs.Count ; i++)
				{
					recvData.sphrs[i] = new SphrInfo();
					var dictionary	= (IDictionary)sphrs[i];
					recvData.sphrs[i].uniqid 				= Convert.ToInt64(dictionary["uniqid"]);
					recvData.sphrs[i].sphrid				= Convert.ToInt32(dictionary["sphrid"]);
					recvData.sphrs[i].lv 				= Convert.ToInt32(dictionary["lv"]);
					recvData.sphrs[i].exp 				= Convert.ToInt32(dictionary["exp"]);
					recvData.sphrs[i].next_lv_exp 				= Convert.ToInt32(dictionary["next_lv_exp"]);
					recvData.sphrs[i].now_lv_exp 				= Convert.ToInt32(dictionary["now_lv_exp"]);
					recvData.sphrs[i].add_exp 				= Convert.ToInt32(dictionary["add_exp"]);
					recvData.sphrs[i].base_add_price 				= Convert.ToInt32(dictionary["base_add_price"]);
					recvData.sphrs[i].is_lock 				= Convert.ToSByte(dictionary["is_lock"]);
					recvData.sphrs[i].create_time 				= Convert.ToInt32(dictionary["create_time"]);
				}
			}
			//- new_items -//
			var new_items 				= (IList)json["new_items"];
			// new_items follow the allocation rule, but inside each element the exchange object
			// and its reward are read with no null test, so every element must carry both.
			if(new_items != null && new_items.Count > 0){
				recvData.new_items = new ItemInfo[new_items.Count];
				for(int i = 0 ; i < new_items.Count ; i++)
				{
					recvData.new_items[i] = new ItemInfo();
					var dictionary	= (IDictionary)new_items[i];
					recvData.new_items[i].itemid				= Convert.ToInt32(dictionary["itemid"]);
					recvData.new_items[i].num 				= Convert.ToInt32(dictionary["num"]);
					recvData.new_items[i].limit_time 				= Convert.ToInt32(dictionary["limit_time"]);
					// exchange and its nested reward are written in place on the ItemInfo and are
					// not created here. If the JSON exchange object is null, indexing it throws
					// NullReferenceException.
					var loop_json_exchange_3 = (IDictionary)dictionary["exchange"];
					recvData.new_items[i].exchange.is_appear_event				= Convert.ToSByte(loop_json_exchange_3["is_appear_event"]);
					recvData.new_items[i].exchange.eventid				= Convert.ToInt32(loop_json_exchange_3["eventid"]);
					recvData.new_items[i].exchange.need_num				= Convert.ToInt32(loop_json_exchange_3["need_num"]);
					var loop_json_reward_4 = (IDictionary)loop_json_exchange_3["reward"];
					recvData.new_items[i].exchange.reward.type				= Convert.ToInt32(loop_json_reward_4["type"]);
					recvData.new_items[i].exchange.reward.num				= Convert.ToInt32(loop_json_reward_4["num"]);
					recvData.new_items[i].exchange.reward.reward_typeid				= Convert.ToInt32(loop_json_reward_4["reward_typeid"]);
					// card_lv and card_fame are narrowed to short while card_love stays int. Every
					// reward block below uses this same split.
					recvData.new_items[i].exchange.reward.card_lv				= Convert.ToInt16(loop_json_reward_4["card_lv"]);
					recvData.new_items[i].exchange.reward.card_fame				= Convert.ToInt16(loop_json_reward_4["card_fame"]);
					recvData.new_items[i].exchange.reward.card_love				= Convert.ToInt32(loop_json_reward_4["card_love"]);
					var loop_json_card_skill_lv_5 	= (IList)loop_json_reward_4["card_skill_lv"];
					if(loop_json_card_skill_lv_5 != null && loop_json_card_skill_lv_5.Count > 0){
						recvData.new_items[i].exchange.reward.card_skill_lv = new short[loop_json_card_skill_lv_5.Count];
						for(int index = 0 ; index < loop_json_card_skill_lv_5.Count ; index++)
						{
							recvData.new_items[i].exchange.reward.card_skill_lv[index]	= Convert.ToInt16( loop_json_card_skill_lv_5[index] );
						}
					}
				}
			}
			//- buddys -//
			var buddys 				= (IList)json["buddys"];
			// Buddy entries use the same layout as sphrs, with buddyid in place of sphrid.
			if(buddys != null && buddys.Count > 0){
				recvData.buddys = new BuddyInfo[buddys.Count];
				for(int i = 0 ; i < buddys.Count ; i++)
				{
					recvData.buddys[i] = new BuddyInfo();
					var dictionary	= (IDictionary)buddys[i];
					recvData.buddys[i].uniqid 				= Convert.ToInt64(dictionary["uniqid"]);
					recvData.buddys[i].buddyid 				= Convert.ToInt32(dictionary["buddyid"]);
					recvData.buddys[i].lv 				= Convert.ToInt32(dictionary["lv"]);
					recvData.buddys[i].exp 				= Convert.ToInt32(dictionary["exp"]);
					recvData.buddys[i].next_lv_exp 				= Convert.ToInt32(dictionary["next_lv_exp"]);
					recvData.buddys[i].now_lv_exp 				= Convert.ToInt32(dictionary["now_lv_exp"]);
					recvData.buddys[i].add_exp 				= Convert.ToInt32(dictionary["add_exp"]);
					recvData.buddys[i].base_add_price 				= Convert.ToInt32(dictionary["base_add_price"]);
					recvData.buddys[i].is_lock 				= Convert.ToSByte(dictionary["is_lock"]);
					recvData.buddys[i].create_time 				= Convert.ToInt32(dictionary["create_time"]);
				}
			}
			//- user -//
			{
					// Unlike the list sections, user is a single object read without a presence
					// test, so the body must contain it. A null here makes the first index throw.
					// Its fields are written in place on recvData.user, which this method does not
					// create.
					var dictionary	= (IDictionary)json["user"];
					recvData.user.userid				= Convert.ToInt32(dictionary["userid"]);
					// String fields use a direct cast, so a JSON null stays null, but a number in
					// that slot throws InvalidCastException.
					recvData.user.name 				= (System.String)dictionary["name"];
					recvData.user.active_arthur_type 				= Convert.ToSByte(dictionary["active_arthur_type"]);
					recvData.user.arthur_rank 				= Convert.ToInt32(dictionary["arthur_rank"]);
					recvData.user.lv 				= Convert.ToInt32(dictionary["lv"]);
					recvData.user.exp 				= Convert.ToInt32(dictionary["exp"]);
					recvData.user.now_lv_exp 				= Convert.ToInt32(dictionary["now_lv_exp"]);
					recvData.user.next_lv_exp 				= Convert.ToInt32(dictionary["next_lv_exp"]);
					recvData.user.fame				= Convert.ToInt32(dictionary["fame"]);
					recvData.user.leader_card_uniqid 				= Convert.ToInt64(dictionary["leader_card_uniqid"]);
					recvData.user.leader_cardid 				= Convert.ToInt32(dictionary["leader_cardid"]);
					recvData.user.comment 				= (System.String)dictionary["comment"];
					recvData.user.ap 				= Convert.ToInt32(dictionary["ap"]);
					recvData.user.ap_max 				= Convert.ToInt32(dictionary["ap_max"]);
					recvData.user.ap_next_sec 				= Convert.ToInt32(dictionary["ap_next_sec"]);
					recvData.user.ap_heal_sec 				= Convert.ToInt32(dictionary["ap_heal_sec"]);
					recvData.user.bp 				= Convert.ToInt32(dictionary["bp"]);
					recvData.user.bp_max 				= Convert.ToInt32(dictionary["bp_max"]);
					recvData.user.bp_next_sec 				= Convert.ToInt32(dictionary["bp_next_sec"]);
					recvData.user.bp_heal_sec 				= Convert.ToInt32(dictionary["bp_heal_sec"]);
					recvData.user.card_max_extend 				= Convert.ToInt32(dictionary["card_max_extend"]);
					recvData.user.card_num 				= Convert.ToInt32(dictionary["card_num"]);
					recvData.user.card_max 				= Convert.ToInt32(dictionary["card_max"]);
					recvData.user.card_extend_limit 				= Convert.ToInt32(dictionary["card_extend_limit"]);
					recvData.user.card_container_num 				= Convert.ToInt32(dictionary["card_container_num"]);
					recvData.user.card_container_max_extend 				= Convert.ToInt32(dictionary["card_container_max_extend"]);
					recvData.user.card_container_max 				= Convert.ToInt32(dictionary["card_container_max"]);
					recvData.user.card_container_extend_limit 				= Convert.ToInt32(dictionary["card_container_extend_limit"]);
					recvData.user.sphr_num 				= Convert.ToInt32(dictionary["sphr_num"]);
					recvData.user.sphr_max 				= Convert.ToInt32(dictionary["sphr_max"]);
					recvData.user.friend_max 				= Convert.ToInt32(dictionary["friend_max"]);
					recvData.user.friend_max_extend				= Convert.ToInt32(dictionary["friend_max_extend"]);
					recvData.user.friend_extend_limit 				= Convert.ToInt32(dictionary["friend_extend_limit"]);
					recvData.user.gold 				= Convert.ToInt32(dictionary["gold"]);
					recvData.user.fp 				= Convert.ToInt32(dictionary["fp"]);
					recvData.user.coin 				= Convert.ToInt32(dictionary["coin"]);
					recvData.user.coin_free 				= Convert.ToInt32(dictionary["coin_free"]);
					recvData.user.enter_state 				= Convert.ToSByte(dictionary["enter_state"]);
					recvData.user.navi_type 				= Convert.ToSByte(dictionary["navi_type"]);
					recvData.user.inviteid 				= (System.String)dictionary["inviteid"];
					// jobs is the only nested list inside user, and it follows the same non-null,
					// non-empty allocation rule as the top-level lists.
					var loop_json_jobs 	= (IList)dictionary["jobs"];
					if(loop_json_jobs != null && loop_json_jobs.Count > 0){
						recvData.user.jobs = new JobInfo[loop_json_jobs.Count];
						for(int i = 0 ; i < loop_json_jobs.Count ; i++)
						{
							recvData.user.jobs[i] = new JobInfo();
							var loop_dictionary	= (IDictionary)loop_json_jobs[i];
							recvData.user.jobs[i].hp 				= Convert.ToInt32(loop_dictionary["hp"]);
							recvData.user.jobs[i].atkp 				= Convert.ToInt32(loop_dictionary["atkp"]);
							recvData.user.jobs[i].intp 				= Convert.ToInt32(loop_dictionary["intp"]);
							recvData.user.jobs[i].mndp 				= Convert.ToInt32(loop_dictionary["mndp"]);
						}
					}
					// These reads resume on the outer user dictionary after the jobs loop, so
					// their position after the loop does not change the result.
					recvData.user.deck_max_per_arthur 				= Convert.ToInt32(dictionary["deck_max_per_arthur"]);
					recvData.user.tag_name 				= (System.String)dictionary["tag_name"];
					recvData.user.support_deck_set_card_num 				= Convert.ToInt32(dictionary["support_deck_set_card_num"]);
					recvData.user.bridgeid 				= (System.String)dictionary["bridgeid"];
					recvData.user.buddy_num	= Convert.ToInt32(dictionary["buddy_num"]);
					recvData.user.buddy_max	= Convert.ToInt32(dictionary["buddy_max"]);
			}
			//- item -//
			var serialize 				= (IDictionary)json["item"];
			// Like user, item is a single object read with no presence test. Its exchange and
			// reward are then read the same way as for each entry of new_items.
			recvData.item.itemid				= Convert.ToInt32(serialize["itemid"]);
			recvData.item.num 				= Convert.ToInt32(serialize["num"]);
			recvData.item.limit_time 				= Convert.ToInt32(serialize["limit_time"]);
			// The casts run in a chain: item, then item.exchange, then exchange.reward. Each level
			// must be a JSON object, and the last one also supplies the card_skill_lv list.
			var loop_json_exchange = (IDictionary)serialize["exchange"];
			recvData.item.exchange.is_appear_event				= Convert.ToSByte(loop_json_exchange["is_appear_event"]);
			recvData.item.exchange.eventid				= Convert.ToInt32(loop_json_exchange["eventid"]);
			recvData.item.exchange.need_num				= Convert.ToInt32(loop_json_exchange["need_num"]);
			var loop_json_exchange_reward = (IDictionary)loop_json_exchange["reward"];
			recvData.item.exchange.reward.type				= Convert.ToInt32(loop_json_exchange_reward["type"]);
			recvData.item.exchange.reward.num				= Convert.ToInt32(loop_json_exchange_reward["num"]);
			recvData.item.exchange.reward.reward_typeid				= Convert.ToInt32(loop_json_exchange_reward["reward_typeid"]);
			recvData.item.exchange.reward.card_lv				= Convert.ToInt16(loop_json_exchange_reward["card_lv"]);
			recvData.item.exchange.reward.card_fame				= Convert.ToInt16(loop_json_exchange_reward["card_fame"]);
			recvData.item.exchange.reward.card_love				= Convert.ToInt32(loop_json_exchange_reward["card_love"]);
			var loop_json_exchange_card_skill_lv 	= (IList)loop_json_exchange_reward["card_skill_lv"];
			// When card_skill_lv is null or empty, the reward's array is left unassigned, so
			// readers must allow for that field not having been filled.
			if(loop_json_exchange_card_skill_lv != null && loop_json_exchange_card_skill_lv.Count > 0){
				recvData.item.exchange.reward.card_skill_lv = new short[loop_json_exchange_card_skill_lv.Count];
				for(int i = 0 ; i < loop_json_exchange_card_skill_lv.Count ; i++)
				{
					recvData.item.exchange.reward.card_skill_lv[i]	= Convert.ToInt16( loop_json_exchange_card_skill_lv[i] );
				}
			}
			//- gacha_list -//
			var gacha_list 				= (IList)json["gacha_list"];
			// gacha_list nests four levels: gachas, each gacha's gifts, each gift's rewards and
			// each reward's card_skill_lv, indexed by i, j, k and l in turn.
			if(gacha_list != null && gacha_list.Count > 0){
				recvData.gacha_list = new GachaInfo[gacha_list.Count];
				for(int i = 0 ; i < gacha_list.Count ; i++)
				{
					recvData.gacha_list[i] = new GachaInfo();
					var dictionary	= (IDictionary)gacha_list[i];
					recvData.gacha_list[i].gachaid				= Convert.ToInt32(dictionary["gachaid"]);
					recvData.gacha_list[i].gacha_name 				= (System.String)dictionary["gacha_name"];
					recvData.gacha_list[i].buymsg 				= (System.String)dictionary["buymsg"];
					recvData.gacha_list[i].submsg 				= (System.String)dictionary["submsg"];
					recvData.gacha_list[i].category_num 				= Convert.ToInt32(dictionary["category_num"]);
					recvData.gacha_list[i].order_num 				= Convert.ToInt32(dictionary["order_num"]);
					recvData.gacha_list[i].groupid 				= Convert.ToInt32(dictionary["groupid"]);
					recvData.gacha_list[i].gacha_type 				= Convert.ToSByte(dictionary["gacha_type"]);
					recvData.gacha_list[i].arthur_type 				= Convert.ToSByte(dictionary["arthur_type"]);
					// pay_type is turned into a string and passed to Enum.Parse, which accepts
					// either a member name or a number. "2" yields the value 2 whether or not
					// PAY_TYPE names it, while an unknown name throws ArgumentException. A null
					// pay_type throws on ToString.
					recvData.gacha_list[i].pay_type = (PAY_TYPE)Enum.Parse(typeof(PAY_TYPE), dictionary["pay_type"].ToString());
					recvData.gacha_list[i].pay_typeid 				= Convert.ToInt32(dictionary["pay_typeid"]);
					recvData.gacha_list[i].price 				= Convert.ToInt32(dictionary["price"]);
					recvData.gacha_list[i].card_num 				= Convert.ToInt32(dictionary["card_num"]);
					recvData.gacha_list[i].card_num_max 				= Convert.ToInt32(dictionary["card_num_max"]);
					recvData.gacha_list[i].play_count 				= Convert.ToInt32(dictionary["play_count"]);
					recvData.gacha_list[i].play_count_priority_price 				= Convert.ToInt32(dictionary["play_count_priority_price"]);
					recvData.gacha_list[i].play_count_1day 				= Convert.ToInt32(dictionary["play_count_1day"]);
					recvData.gacha_list[i].play_count_max 				= Convert.ToInt32(dictionary["play_count_max"]);
					recvData.gacha_list[i].play_count_1day_max 				= Convert.ToInt32(dictionary["play_count_1day_max"]);
					recvData.gacha_list[i].user_select_max 				= Convert.ToInt32(dictionary["user_select_max"]);
					recvData.gacha_list[i].is_stepup_price 				= Convert.ToSByte(dictionary["is_stepup_price"]);
					recvData.gacha_list[i].is_daily_first 				= Convert.ToSByte(dictionary["is_daily_first"]);
					recvData.gacha_list[i].image_l_url 				= (System.String)dictionary["image_l_url"];
					recvData.gacha_list[i].image_s_url 				= (System.String)dictionary["image_s_url"];
					recvData.gacha_list[i].info_url 				= (System.String)dictionary["info_url"];
					recvData.gacha_list[i].end_time 				= Convert.ToInt32(dictionary["end_time"]);
					// gifts and their rewards apply the allocation rule independently at each
					// level, so a gift can exist while its rewards array stays unassigned.
					var loop_json_gifts = (IList)dictionary["gifts"];
					if(loop_json_gifts != null && loop_json_gifts.Count > 0){
						recvData.gacha_list[i].gifts = new GachaGiftInfo[loop_json_gifts.Count];
						for(int j = 0 ; j < loop_json_gifts.Count ; j++)
						{
							recvData.gacha_list[i].gifts[j] = new GachaGiftInfo();
							var loop_dictionary	= (IDictionary)loop_json_gifts[j];
							// is_random, and is_empty below, are read as int, not as sbyte like
							// this entry's other flags, so they accept values outside -128 to 127.
							recvData.gacha_list[i].gifts[j].is_random 				= Convert.ToInt32(loop_dictionary["is_random"]);
							var loop_json_rewards = (IList)loop_dictionary["rewards"];
							if(loop_json_rewards != null && loop_json_rewards.Count > 0){
								recvData.gacha_list[i].gifts[j].rewards = new GachaGiftRewardInfo[loop_json_rewards.Count];
								for(int k = 0 ; k < loop_json_rewards.Count ; k++)
								{
									recvData.gacha_list[i].gifts[j].rewards[k] = new GachaGiftRewardInfo();
									var loop2_dictionary	= (IDictionary)loop_json_rewards[k];
									recvData.gacha_list[i].gifts[j].rewards[k].is_empty				= Convert.ToInt32(loop2_dictionary["is_empty"]);
									// Each gift reward holds one nested reward object, read
									// without a null test, so every rewards element must carry it.
									var loop2_json_reward = (IDictionary)loop2_dictionary["reward"];
									recvData.gacha_list[i].gifts[j].rewards[k].reward.type				= Convert.ToInt32(loop2_json_reward["type"]);
									recvData.gacha_list[i].gifts[j].rewards[k].reward.num				= Convert.ToInt32(loop2_json_reward["num"]);
									recvData.gacha_list[i].gifts[j].rewards[k].reward.reward_typeid				= Convert.ToInt32(loop2_json_reward["reward_typeid"]);
									recvData.gacha_list[i].gifts[j].rewards[k].reward.card_lv				= Convert.ToInt16(loop2_json_reward["card_lv"]);
									recvData.gacha_list[i].gifts[j].rewards[k].reward.card_fame				= Convert.ToInt16(loop2_json_reward["card_fame"]);
									recvData.gacha_list[i].gifts[j].rewards[k].reward.card_love				= Convert.ToInt32(loop2_json_reward["card_love"]);
									var loop2_json_card_skill_lv 	= (IList)loop2_json_reward["card_skill_lv"];
									if(loop2_json_card_skill_lv != null && loop2_json_card_skill_lv.Count > 0){
										recvData.gacha_list[i].gifts[j].rewards[k].reward.card_skill_lv = new short[loop2_json_card_skill_lv.Count];
										for(int l = 0 ; l < loop2_json_card_skill_lv.Count ; l++)
										{
											recvData.gacha_list[i].gifts[j].rewards[k].reward.card_skill_lv[l]	= Convert.ToInt16( loop2_json_card_skill_lv[l] );
										}
									}
								}
							}
						}
					}
					// is_odds_view and is_last_step are sbyte flags read from the gacha dictionary
					// after its gifts loop, so values outside -128 to 127 throw here.
					recvData.gacha_list[i].is_odds_view 				= Convert.ToSByte(dictionary["is_odds_view"]);
					recvData.gacha_list[i].stepup_count				= Convert.ToInt32(dictionary["stepup_count"]);
					recvData.gacha_list[i].is_last_step 				= Convert.ToSByte(dictionary["is_last_step"]);
				}
			}
			//- gift_present -//
			var gift_present 				= (IList)json["gift_present"];
			// gift_present is a flat list of RewardInfo objects, so its reward fields sit directly
			// on each element instead of under a nested "reward" key as in rewards.
			if(gift_present != null && gift_present.Count > 0){
				recvData.gift_present = new RewardInfo[gift_present.Count];
				for(int i = 0 ; i < gift_present.Count ; i++)
				{
					recvData.gift_present[i] = new RewardInfo();
					var dictionary	= (IDictionary)gift_present[i];
					recvData.gift_present[i].type				= Convert.ToInt32(dictionary["type"]);
					recvData.gift_present[i].num 				= Convert.ToInt32(dictionary["num"]);
					recvData.gift_present[i].reward_typeid 				= Convert.ToInt32(dictionary["reward_typeid"]);
					recvData.gift_present[i].card_lv 				= Convert.ToInt16(dictionary["card_lv"]);
					recvData.gift_present[i].card_fame 				= Convert.ToInt16(dictionary["card_fame"]);
					recvData.gift_present[i].card_love 				= Convert.ToInt32(dictionary["card_love"]);
					var loop_json_card_skill_lv 	= (IList)dictionary["card_skill_lv"];
					if(loop_json_card_skill_lv != null && loop_json_card_skill_lv.Count > 0){
						recvData.gift_present[i].card_skill_lv = new short[loop_json_card_skill_lv.Count];
						for(int j = 0 ; j < loop_json_card_skill_lv.Count ; j++)
						{
							recvData.gift_present[i].card_skill_lv[j]	= Convert.ToInt16( loop_json_card_skill_lv[j] );
						}
					}
				}
			}
			//- rewards -//
			var rewards 				= (IList)json["rewards"];
			// Each rewards element wraps its reward under a "reward" key and adds a uniqid list,
			// an is_new flag, two auto_*_used counters and an optional add list. present_box_cards
			// below use the same shape.
			if(rewards != null && rewards.Count > 0){
				recvData.rewards = new ResultRewardInfo[rewards.Count];
				for(int i = 0 ; i < rewards.Count ; i++)
				{
					recvData.rewards[i] = new ResultRewardInfo();
					var dictionary	= (IDictionary)rewards[i];
					var loop_json_reward = (IDictionary)dictionary["reward"];
					recvData.rewards[i].reward.type				= Convert.ToInt32(loop_json_reward["type"]);
					recvData.rewards[i].reward.num				= Convert.ToInt32(loop_json_reward["num"]);
					recvData.rewards[i].reward.reward_typeid				= Convert.ToInt32(loop_json_reward["reward_typeid"]);
					recvData.rewards[i].reward.card_lv				= Convert.ToInt16(loop_json_reward["card_lv"]);
					recvData.rewards[i].reward.card_fame				= Convert.ToInt16(loop_json_reward["card_fame"]);
					recvData.rewards[i].reward.card_love				= Convert.ToInt32(loop_json_reward["card_love"]);
					var loop_json_card_skill_lv 	= (IList)loop_json_reward["card_skill_lv"];
					if(loop_json_card_skill_lv != null && loop_json_card_skill_lv.Count > 0){
						recvData.rewards[i].reward.card_skill_lv = new short[loop_json_card_skill_lv.Count];
						for(int j = 0 ; j < loop_json_card_skill_lv.Count ; j++)
						{
							recvData.rewards[i].reward.card_skill_lv[j]	= Convert.ToInt16( loop_json_card_skill_lv[j] );
						}
					}
					// Here uniqid is a list of 64-bit ids, not the single id found on cards, and
					// each entry goes through ToInt64. Example: [10, 11] gives a two-element Int64
					// array.
					var uniqid 	= (IList)dictionary["uniqid"];
					if(uniqid != null && uniqid.Count > 0){
						recvData.rewards[i].uniqid = new Int64[uniqid.Count];
						for(int j = 0 ; j < uniqid.Count ; j++)
						{
							recvData.rewards[i].uniqid[j]	= Convert.ToInt64( uniqid[j] );
						}
					}
					recvData.rewards[i].is_new 				= Convert.ToSByte(dictionary["is_new"]);
					recvData.rewards[i].auto_fusion_used 				= Convert.ToInt32(dictionary["auto_fusion_used"]);
					recvData.rewards[i].auto_loveup_used 				= Convert.ToInt32(dictionary["auto_loveup_used"]);
					// add entries are AddResultRewardInfo objects that repeat the reward block
					// with its own card_skill_lv list one level deeper and add their own is_new
					// flag.
					var add_json = (IList)dictionary["add"];
					if(add_json != null && add_json.Count > 0){
						recvData.rewards[i].add = new AddResultRewardInfo[add_json.Count];
						for(int j = 0 ; j < add_json.Count ; j++)
						{
							recvData.rewards[i].add[j] = new AddResultRewardInfo();
							var loop_dictionary	= (IDictionary)add_json[j];
							var add_json_reward = (IDictionary)loop_dictionary["reward"];
							recvData.rewards[i].add[j].reward.type				= Convert.ToInt32(add_json_reward["type"]);
							recvData.rewards[i].add[j].reward.num				= Convert.ToInt32(add_json_reward["num"]);
							recvData.rewards[i].add[j].reward.reward_typeid				= Convert.ToInt32(add_json_reward["reward_typeid"]);
							recvData.rewards[i].add[j].reward.card_lv				= Convert.ToInt16(add_json_reward["card_lv"]);
							recvData.rewards[i].add[j].reward.card_fame				= Convert.ToInt16(add_json_reward["card_fame"]);
							recvData.rewards[i].add[j].reward.card_love				= Convert.ToInt32(add_json_reward["card_love"]);
							var add_json_card_skill_lv 	= (IList)add_json_reward["card_skill_lv"];
							if(add_json_card_skill_lv != null && add_json_card_skill_lv.Count > 0){
								recvData.rewards[i].add[j].reward.card_skill_lv = new short[add_json_card_skill_lv.Count];
								for(int k = 0 ; k < add_json_card_skill_lv.Count ; k++)
								{
									recvData.rewards[i].add[j].reward.card_skill_lv[k]	= Convert.ToInt16( add_json_card_skill_lv[k] );
								}
							}
							recvData.rewards[i].add[j].is_new 				= Convert.ToSByte(loop_dictionary["is_new"]);
						}
					}
				}
			}
			// Parsed exactly like rewards but into a separate ResultRewardInfo array, and the two
			// arrays are filled independently of each other.
			var present_box_cards = (IList)json["present_box_cards"];
			if(present_box_cards != null && present_box_cards.Count > 0){
				recvData.present_box_cards = new ResultRewardInfo[present_box_cards.Count];
				for(int i = 0 ; i < present_box_cards.Count ; i++)
				{
					recvData.present_box_cards[i] = new ResultRewardInfo();
					var dictionary	= (IDictionary)present_box_cards[i];
					var loop_json_reward = (IDictionary)dictionary["reward"];
					recvData.present_box_cards[i].reward.type				= Convert.ToInt32(loop_json_reward["type"]);
					recvData.present_box_cards[i].reward.num				= Convert.ToInt32(loop_json_reward["num"]);
					recvData.present_box_cards[i].reward.reward_typeid				= Convert.ToInt32(loop_json_reward["reward_typeid"]);
					recvData.present_box_cards[i].reward.card_lv				= Convert.ToInt16(loop_json_reward["card_lv"]);
					recvData.present_box_cards[i].reward.card_fame				= Convert.ToInt16(loop_json_reward["card_fame"]);
					recvData.present_box_cards[i].reward.card_love				= Convert.ToInt32(loop_json_reward["card_love"]);
					var loop_json_card_skill_lv 	= (IList)loop_json_reward["card_skill_lv"];
					if(loop_json_card_skill_lv != null && loop_json_card_skill_lv.Count > 0){
						recvData.present_box_cards[i].reward.card_skill_lv = new short[loop_json_card_skill_lv.Count];
						for(int j = 0 ; j < loop_json_card_skill_lv.Count ; j++)
						{
							recvData.present_box_cards[i].reward.card_skill_lv[j]	= Convert.ToInt16( loop_json_card_skill_lv[j] );
						}
					}
					var uniqid 	= (IList)dictionary["uniqid"];
					if(uniqid != null && uniqid.Count > 0){
						recvData.present_box_cards[i].uniqid = new Int64[uniqid.Count];
						for(int j = 0 ; j < uniqid.Count ; j++)
						{
							recvData.present_box_cards[i].uniqid[j]	= Convert.ToInt64( uniqid[j] );
						}
					}
					// As in rewards, is_new is an sbyte while auto_fusion_used and
					// auto_loveup_used are ints.
					recvData.present_box_cards[i].is_new 				= Convert.ToSByte(dictionary["is_new"]);
					recvData.present_box_cards[i].auto_fusion_used 				= Convert.ToInt32(dictionary["auto_fusion_used"]);
					recvData.present_box_cards[i].auto_loveup_used 				= Convert.ToInt32(dictionary["auto_loveup_used"]);
					var add_json = (IList)dictionary["add"];
					if(add_json != null && add_json.Count > 0){
						recvData.present_box_cards[i].add = new AddResultRewardInfo[add_json.Count];
						for(int j = 0 ; j < add_json.Count ; j++)
						{
							recvData.present_box_cards[i].add[j] = new AddResultRewardInfo();
							var loop_dictionary	= (IDictionary)add_json[j];
							var add_json_reward = (IDictionary)loop_dictionary["reward"];
							recvData.present_box_cards[i].add[j].reward.type				= Convert.ToInt32(add_json_reward["type"]);
							recvData.present_box_cards[i].add[j].reward.num				= Convert.ToInt32(add_json_reward["num"]);
							recvData.present_box_cards[i].add[j].reward.reward_typeid				= Convert.ToInt32(add_json_reward["reward_typeid"]);
							recvData.present_box_cards[i].add[j].reward.card_lv				= Convert.ToInt16(add_json_reward["card_lv"]);
							recvData.present_box_cards[i].add[j].reward.card_fame				= Convert.ToInt16(add_json_reward["card_fame"]);
							recvData.present_box_cards[i].add[j].reward.card_love				= Convert.ToInt32(add_json_reward["card_love"]);
							var add_json_card_skill_lv 	= (IList)add_json_reward["card_skill_lv"];
							if(add_json_card_skill_lv != null && add_json_card_skill_lv.Count > 0){
								recvData.present_box_cards[i].add[j].reward.card_skill_lv = new short[add_json_card_skill_lv.Count];
								for(int k = 0 ; k < add_json_card_skill_lv.Count ; k++)
								{
									recvData.present_box_cards[i].add[j].reward.card_skill_lv[k]	= Convert.ToInt16( add_json_card_skill_lv[k] );
								}
							}
							recvData.present_box_cards[i].add[j].is_new 				= Convert.ToSByte(loop_dictionary["is_new"]);
						}
					}
				}
			}

			// Reached only when every section converted without throwing. The filled object goes
			// to the same callback that the early-exit path uses.
			return onGachaItemPlay(recvData);
		}
	}
}
