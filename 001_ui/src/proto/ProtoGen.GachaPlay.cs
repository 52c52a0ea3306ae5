/*
 * Turns one gacha-play server response into a GachaPlay2ReceiveData buffer and hands it to
 * onGachaPlay2, whose int result becomes the return value. The raw text is split on newlines into
 * a result code, a JSON body and a popup message. The code and message go to CommonReceive and
 * PopupReceive, and a negative result from either, or an empty body, sends the still-empty buffer
 * straight to the callback. Otherwise MiniJSON parses the body, and the keys read here are copied
 * field by field into the matching buffer members, descending through nested objects and arrays
 * with the loop counters ii, jj, kk, mm and nn. The same card, reward and item layouts recur at
 * several depths and are copied with the same field lists each time.
 */
namespace proto {
	using System;
	using System.Collections.Generic;
	
	public partial class ProtoGen
	{
		/// <summary>
		/// Both the failure branch and the success path end in onGachaPlay2, so a response handled
		/// without an exception reaches the callback exactly once. An exception thrown while
		/// filling the buffer leaves the method before the callback runs. The buffer is a new
		/// object on every call, and nothing outside jsonData is read while filling it.
		/// </summary>
		public int GachaPlay2Receive(string jsonData)
		{
			// Only '\n' separates the parts, so the JSON body must sit on a single line; a raw
			// newline inside it would push the rest into sep[2] and beyond. With CRLF text, a '\r'
			// stays at the end of result_code and jsonStr. Parts after the third are ignored.
			// Example: text "0", newline, a JSON object, newline, "ok" gives result_code "0", that
			// object as jsonStr and "ok" as retMsg.
			string[] sep = jsonData.Split ('\n');
			string result_code = sep [0];
			// A response with no newline yields one part, so jsonStr and retMsg both become empty.
			// The empty body then takes the failure branch. If CommonReceive returns zero or more,
			// PopupReceive("") still runs first; if CommonReceive returns a negative value, the ||
			// stops before PopupReceive is called at all.
			string jsonStr = (sep.Length>1)?sep[1]:string.Empty;
			// retMsg is only passed to PopupReceive; nothing from it is stored in the receive
			// buffer.
			string retMsg = (sep.Length>2)?sep[2]:string.Empty;

			// ----------------
			// 受信バッファ生成
			// ----------------
			GachaPlay2ReceiveData receiveBuff = new GachaPlay2ReceiveData();
			
			// ----------------
			// データ解析処理
			// ----------------
			if(CommonReceive (result_code) < 0 || PopupReceive (retMsg) < 0 || jsonStr.Length == 0)
			{
				// 失敗
				return onGachaPlay2(receiveBuff);
			}
			
			// Reached only when CommonReceive and PopupReceive both returned zero or more and the
			// body is non-empty. The cast assumes the JSON root is an object: an array root throws
			// InvalidCastException. If Deserialize yields null, the cast gives null and the first
			// lookup below throws NullReferenceException. Either way the method exits without
			// calling onGachaPlay2.
			var info = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(jsonStr);
			// Every array key in this method follows one pattern. The value is cast to IList and
			// skipped when null or empty. Otherwise an array of exactly Count entries is allocated
			// and slot ii is filled from element ii, so the order matches the JSON. A value that
			// is present but not an array throws InvalidCastException.
			var work_cards = (System.Collections.IList)info["cards"];
			// Skipping a null or empty list leaves receiveBuff.cards as the new buffer holds it,
			// so an absent key and an empty array look the same to the callback.
			if(work_cards != null && work_cards.Count>0)
			{
				// The array is sized before any element is read. If a conversion throws partway
				// through, later slots stay null, but that half-filled buffer is never passed on
				// because the exception escapes first.
				receiveBuff.cards = new CardInfo[work_cards.Count];
				for(int ii=0;ii<work_cards.Count;ii++)
				{
					// Each slot gets its own CardInfo before its fields are written. The element
					// itself must be a JSON object, or the IDictionary cast on the next line
					// throws.
					receiveBuff.cards[ii] = new CardInfo();
					var child = (System.Collections.IDictionary)work_cards[ii];
					// Convert.ToInt64 and Convert.ToInt32 turn a null value into 0; a missing key
					// also reads as null through IDictionary. They accept numeric strings such as
					// "12" and round fractions to the nearest even integer, so 2.5 becomes 2. They
					// throw OverflowException outside the target range, for example 3000000000
					// passed to ToInt32.
					receiveBuff.cards[ii].uniqid = Convert.ToInt64(child["uniqid"]);
					receiveBuff.cards[ii].cardid = Convert.ToInt32(child["cardid"]);
					receiveBuff.cards[ii].lv = Convert.ToInt32(child["lv"]);
					receiveBuff.cards[ii].lv_max = Convert.ToInt32(child["lv_max"]);
					receiveBuff.cards[ii].exp = Convert.ToInt32(child["exp"]);
					receiveBuff.cards[ii].love = Convert.ToInt32(child["love"]);
					// skill_lv is a number list nested inside the card object. The jj loop
					// converts each entry to Int16, so every value must lie in -32768..32767.
					var work_skill_lv = (System.Collections.IList)child["skill_lv"];
					if(work_skill_lv != null && work_skill_lv.Count>0)
					{
						// The Int16 array keeps the JSON order and length; for example, [1,3,2]
						// gives skill_lv {1,3,2}.
						receiveBuff.cards[ii].skill_lv = new Int16[work_skill_lv.Count];
						for(int jj=0;jj<work_skill_lv.Count;jj++)
						{
							receiveBuff.cards[ii].skill_lv[jj] = Convert.ToInt16(work_skill_lv[jj]);
						}
					}
					// The fields after skill_lv still come from the same card object, child. Keys
					// are looked up by name, so their position in the JSON text does not matter.
					receiveBuff.cards[ii].hp = Convert.ToInt32(child["hp"]);
					receiveBuff.cards[ii].atkp = Convert.ToInt32(child["atkp"]);
					receiveBuff.cards[ii].intp = Convert.ToInt32(child["intp"]);
					receiveBuff.cards[ii].mndp = Convert.ToInt32(child["mndp"]);
					receiveBuff.cards[ii].next_lv_exp = Convert.ToInt32(child["next_lv_exp"]);
					receiveBuff.cards[ii].now_lv_exp = Convert.ToInt32(child["now_lv_exp"]);
					receiveBuff.cards[ii].add_exp = Convert.ToInt32(child["add_exp"]);
					receiveBuff.cards[ii].base_add_price = Convert.ToInt32(child["base_add_price"]);
					// is_lock goes through Convert.ToSByte, which accepts only -128..127; a value
					// of 200 would throw OverflowException.
					receiveBuff.cards[ii].is_lock = Convert.ToSByte(child["is_lock"]);
					receiveBuff.cards[ii].create_time = Convert.ToInt32(child["create_time"]);
					receiveBuff.cards[ii].fame = Convert.ToInt32(child["fame"]);
					receiveBuff.cards[ii].slot = Convert.ToInt32(child["slot"]);
					// Only hp and atkp are read from each passive entry; any other keys in those
					// objects are ignored.
					var work_passive = (System.Collections.IList)child["passive"];
					if(work_passive != null && work_passive.Count>0)
					{
						receiveBuff.cards[ii].passive = new PassiveInfo[work_passive.Count];
						for(int jj=0;jj<work_passive.Count;jj++)
						{
							receiveBuff.cards[ii].passive[jj] = new PassiveInfo();
							var info1 = (System.Collections.IDictionary)work_passive[jj];
							receiveBuff.cards[ii].passive[jj].hp = Convert.ToInt32(info1["hp"]);
							receiveBuff.cards[ii].passive[jj].atkp = Convert.ToInt32(info1["atkp"]);
						}
					}
				}
			}
			// stack_cards is a flat list with no nested arrays, so one loop level is enough. The
			// names ii and child are reused safely because each is scoped to its own for-block.
			var work_stack_cards = (System.Collections.IList)info["stack_cards"];
			if(work_stack_cards != null && work_stack_cards.Count>0)
			{
				receiveBuff.stack_cards = new CardStackInfo[work_stack_cards.Count];
				for(int ii=0;ii<work_stack_cards.Count;ii++)
				{
					receiveBuff.stack_cards[ii] = new CardStackInfo();
					var child = (System.Collections.IDictionary)work_stack_cards[ii];
					// No uniqid is read for stack entries; cardid is the only identifier copied
					// into CardStackInfo.
					receiveBuff.stack_cards[ii].cardid = Convert.ToInt32(child["cardid"]);
					receiveBuff.stack_cards[ii].num = Convert.ToInt32(child["num"]);
					receiveBuff.stack_cards[ii].hp = Convert.ToInt32(child["hp"]);
					receiveBuff.stack_cards[ii].atkp = Convert.ToInt32(child["atkp"]);
					receiveBuff.stack_cards[ii].intp = Convert.ToInt32(child["intp"]);
					receiveBuff.stack_cards[ii].mndp = Convert.ToInt32(child["mndp"]);
					receiveBuff.stack_cards[ii].add_exp = Convert.ToInt32(child["add_exp"]);
					receiveBuff.stack_cards[ii].base_add_price = Convert.ToInt32(child["base_add_price"]);
				}
			}
			// sphrs entries carry level, experience, price, lock and creation-time fields. They
			// have no skill, stat or passive lists, so there is no inner loop.
			var work_sphrs = (System.Collections.IList)info["sphrs"];
			if(work_sphrs != null && work_sphrs.Count>0)
			{
				receiveBuff.sphrs = new SphrInfo[work_sphrs.Count];
				for(int ii=0;ii<work_sphrs.Count;ii++)
				{
					receiveBuff.sphrs[ii] = new SphrInfo();
					var child = (System.Collections.IDictionary)work_sphrs[ii];
					receiveBuff.sphrs[ii].uniqid = Convert.ToInt64(child["uniqid"]);
					receiveBuff.sphrs[ii].sphrid = Convert.ToInt32(child["sphrid"]);
					receiveBuff.sphrs[ii].lv = Convert.ToInt32(child["lv"]);
					receiveBuff.sphrs[ii].exp = Convert.ToInt32(child["exp"]);
					receiveBuff.sphrs[ii].next_lv_exp = Convert.ToInt32(child["next_lv_exp"]);
					receiveBuff.sphrs[ii].now_lv_exp = Convert.ToInt32(child["now_lv_exp"]);
					receiveBuff.sphrs[ii].add_exp = Convert.ToInt32(child["add_exp"]);
					receiveBuff.sphrs[ii].base_add_price = Convert.ToInt32(child["base_add_price"]);
					receiveBuff.sphrs[ii].is_lock = Convert.ToSByte(child["is_lock"]);
					receiveBuff.sphrs[ii].create_time = Convert.ToInt32(child["create_time"]);
				}
			}
			// Each new_items entry contains a required exchange object, which in turn contains a
			// required reward object. Only the innermost card_skill_lv list is optional.
			var work_new_items = (System.Collections.IList)info["new_items"];
			if(work_new_items != null && work_new_items.Count>0)
			{
				receiveBuff.new_items = new ItemInfo[work_new_items.Count];
				for(int ii=0;ii<work_new_items.Count;ii++)
				{
					receiveBuff.new_items[ii] = new ItemInfo();
					var child = (System.Collections.IDictionary)work_new_items[ii];
					receiveBuff.new_items[ii].itemid = Convert.ToInt32(child["itemid"]);
					receiveBuff.new_items[ii].num = Convert.ToInt32(child["num"]);
					receiveBuff.new_items[ii].limit_time = Convert.ToInt32(child["limit_time"]);
					// The exchange and reward objects must be present. Unlike the lists, they are
					// not null-checked, so if an item lacks either key, work1 or work2 is null and
					// the next lookup throws NullReferenceException.
					var work1 = (System.Collections.IDictionary)child["exchange"];
					// exchange is not constructed here; the assignments write into whatever the
					// new ItemInfo already holds in that member.
					receiveBuff.new_items[ii].exchange.is_appear_event = Convert.ToSByte(work1["is_appear_event"]);
					receiveBuff.new_items[ii].exchange.eventid = Convert.ToInt32(work1["eventid"]);
					receiveBuff.new_items[ii].exchange.need_num = Convert.ToInt32(work1["need_num"]);
					var work2 = (System.Collections.IDictionary)work1["reward"];
					receiveBuff.new_items[ii].exchange.reward.type = Convert.ToInt32(work2["type"]);
					receiveBuff.new_items[ii].exchange.reward.num = Convert.ToInt32(work2["num"]);
					receiveBuff.new_items[ii].exchange.reward.reward_typeid = Convert.ToInt32(work2["reward_typeid"]);
					// card_lv and card_fame are narrowed to Int16 while card_love stays Int32, so
					// only the first two overflow above 32767.
					receiveBuff.new_items[ii].exchange.reward.card_lv = Convert.ToInt16(work2["card_lv"]);
					receiveBuff.new_items[ii].exchange.reward.card_fame = Convert.ToInt16(work2["card_fame"]);
					receiveBuff.new_items[ii].exchange.reward.card_love = Convert.ToInt32(work2["card_love"]);
					// card_skill_lv is optional; an empty or missing list leaves the reward's
					// array unset.
					var work3 = (System.Collections.IList)work2["card_skill_lv"];
					if(work3 != null && work3.Count>0)
					{
						receiveBuff.new_items[ii].exchange.reward.card_skill_lv = new Int16[work3.Count];
						for(int jj=0;jj<work3.Count;jj++)
						{
							receiveBuff.new_items[ii].exchange.reward.card_skill_lv[jj] = Convert.ToInt16(work3[jj]);
						}
					}
				}
			}
			// buddys uses the same flat layout as sphrs, with buddyid in place of sphrid.
			var work_buddys = (System.Collections.IList)info["buddys"];
			if(work_buddys != null && work_buddys.Count>0)
			{
				receiveBuff.buddys = new BuddyInfo[work_buddys.Count];
				for(int ii=0;ii<work_buddys.Count;ii++)
				{
					receiveBuff.buddys[ii] = new BuddyInfo();
					var child = (System.Collections.IDictionary)work_buddys[ii];
					receiveBuff.buddys[ii].uniqid = Convert.ToInt64(child["uniqid"]);
					receiveBuff.buddys[ii].buddyid = Convert.ToInt32(child["buddyid"]);
					receiveBuff.buddys[ii].lv = Convert.ToInt32(child["lv"]);
					receiveBuff.buddys[ii].exp = Convert.ToInt32(child["exp"]);
					receiveBuff.buddys[ii].next_lv_exp = Convert.ToInt32(child["next_lv_exp"]);
					receiveBuff.buddys[ii].now_lv_exp = Convert.ToInt32(child["now_lv_exp"]);
					receiveBuff.buddys[ii].add_exp = Convert.ToInt32(child["add_exp"]);
					receiveBuff.buddys[ii].base_add_price = Convert.ToInt32(child["base_add_price"]);
					receiveBuff.buddys[ii].is_lock = Convert.ToSByte(child["is_lock"]);
					receiveBuff.buddys[ii].create_time = Convert.ToInt32(child["create_time"]);
				}
			}
			// user is a single required object, not a list. If the key is missing, work_user is
			// null and the first lookup throws. Its fields are written into receiveBuff.user
			// without constructing it here.
			var work_user = (System.Collections.IDictionary)info["user"];
			receiveBuff.user.userid = Convert.ToInt32(work_user["userid"]);
			// String fields use a direct cast. A null or missing value stays null, but a
			// non-string JSON value such as a number throws InvalidCastException instead of being
			// converted.
			receiveBuff.user.name = (string)(work_user["name"]);
			receiveBuff.user.active_arthur_type = Convert.ToSByte(work_user["active_arthur_type"]);
			receiveBuff.user.arthur_rank = Convert.ToInt32(work_user["arthur_rank"]);
			receiveBuff.user.lv = Convert.ToInt32(work_user["lv"]);
			receiveBuff.user.exp = Convert.ToInt32(work_user["exp"]);
			receiveBuff.user.now_lv_exp = Convert.ToInt32(work_user["now_lv_exp"]);
			receiveBuff.user.next_lv_exp = Convert.ToInt32(work_user["next_lv_exp"]);
			receiveBuff.user.fame = Convert.ToInt32(work_user["fame"]);
			// leader_card_uniqid is read as Int64, like the card uniqid fields, while
			// leader_cardid stays Int32.
			receiveBuff.user.leader_card_uniqid = Convert.ToInt64(work_user["leader_card_uniqid"]);
			receiveBuff.user.leader_cardid = Convert.ToInt32(work_user["leader_cardid"]);
			receiveBuff.user.comment = (string)(work_user["comment"]);
			receiveBuff.user.ap = Convert.ToInt32(work_user["ap"]);
			receiveBuff.user.ap_max = Convert.ToInt32(work_user["ap_max"]);
			receiveBuff.user.ap_next_sec = Convert.ToInt32(work_user["ap_next_sec"]);
			receiveBuff.user.ap_heal_sec = Convert.ToInt32(work_user["ap_heal_sec"]);
			receiveBuff.user.bp = Convert.ToInt32(work_user["bp"]);
			receiveBuff.user.bp_max = Convert.ToInt32(work_user["bp_max"]);
			receiveBuff.user.bp_next_sec = Convert.ToInt32(work_user["bp_next_sec"]);
			receiveBuff.user.bp_heal_sec = Convert.ToInt32(work_user["bp_heal_sec"]);
			receiveBuff.user.card_max_extend = Convert.ToInt32(work_user["card_max_extend"]);
			receiveBuff.user.card_num = Convert.ToInt32(work_user["card_num"]);
			receiveBuff.user.card_max = Convert.ToInt32(work_user["card_max"]);
			receiveBuff.user.card_extend_limit = Convert.ToInt32(work_user["card_extend_limit"]);
			receiveBuff.user.card_container_num = Convert.ToInt32(work_user["card_container_num"]);
			receiveBuff.user.card_container_max_extend = Convert.ToInt32(work_user["card_container_max_extend"]);
			receiveBuff.user.card_container_max = Convert.ToInt32(work_user["card_container_max"]);
			receiveBuff.user.card_container_extend_limit = Convert.ToInt32(work_user["card_container_extend_limit"]);
			receiveBuff.user.sphr_num = Convert.ToInt32(work_user["sphr_num"]);
			receiveBuff.user.sphr_max = Convert.ToInt32(work_user["sphr_max"]);
			receiveBuff.user.friend_max = Convert.ToInt32(work_user["friend_max"]);
			receiveBuff.user.friend_max_extend = Convert.ToInt32(work_user["friend_max_extend"]);
			receiveBuff.user.friend_extend_limit = Convert.ToInt32(work_user["friend_extend_limit"]);
			// gold, fp, coin and coin_free are Int32, so a value above 2147483647 throws
			// OverflowException.
			receiveBuff.user.gold = Convert.ToInt32(work_user["gold"]);
			receiveBuff.user.fp = Convert.ToInt32(work_user["fp"]);
			receiveBuff.user.coin = Convert.ToInt32(work_user["coin"]);
			receiveBuff.user.coin_free = Convert.ToInt32(work_user["coin_free"]);
			// enter_state and navi_type are SByte and limited to -128..127.
			receiveBuff.user.enter_state = Convert.ToSByte(work_user["enter_state"]);
			receiveBuff.user.navi_type = Convert.ToSByte(work_user["navi_type"]);
			receiveBuff.user.inviteid = (string)(work_user["inviteid"]);
			// jobs is the only list inside user. The user fields after this loop are still read
			// from work_user, so reading them does not depend on whether jobs was present.
			var work_user_jobs = (System.Collections.IList)work_user["jobs"];
			if(work_user_jobs != null && work_user_jobs.Count>0)
			{
				receiveBuff.user.jobs = new JobInfo[work_user_jobs.Count];
				for(int ii=0;ii<work_user_jobs.Count;ii++)
				{
					receiveBuff.user.jobs[ii] = new JobInfo();
					var work = (System.Collections.IDictionary)work_user_jobs[ii];
					// Each job entry supplies only hp, atkp, intp and mndp; other keys in the
					// entry are ignored.
					receiveBuff.user.jobs[ii].hp = Convert.ToInt32(work["hp"]);
					receiveBuff.user.jobs[ii].atkp = Convert.ToInt32(work["atkp"]);
					receiveBuff.user.jobs[ii].intp = Convert.ToInt32(work["intp"]);
					receiveBuff.user.jobs[ii].mndp = Convert.ToInt32(work["mndp"]);
				}
			}
			receiveBuff.user.deck_max_per_arthur = Convert.ToInt32(work_user["deck_max_per_arthur"]);
			receiveBuff.user.tag_name = (string)(work_user["tag_name"]);
			receiveBuff.user.support_deck_set_card_num = Convert.ToInt32(work_user["support_deck_set_card_num"]);
			receiveBuff.user.bridgeid = (string)(work_user["bridgeid"]);
			receiveBuff.user.buddy_num = Convert.ToInt32(work_user["buddy_num"]);
			receiveBuff.user.buddy_max = Convert.ToInt32(work_user["buddy_max"]);
			// item is a second required single object, with the same layout as a new_items entry:
			// itemid, num, limit_time, then a required exchange holding a required reward. The
			// _use suffixes are needed because a method-level local named work1, work2 or work3
			// would clash with the locals of those names declared inside the loops, which C#
			// forbids.
			var work_use = (System.Collections.IDictionary)info["item"];
			receiveBuff.item.itemid = Convert.ToInt32(work_use["itemid"]);
			receiveBuff.item.num = Convert.ToInt32(work_use["num"]);
			receiveBuff.item.limit_time = Convert.ToInt32(work_use["limit_time"]);
			var work1_use = (System.Collections.IDictionary)work_use["exchange"];
			receiveBuff.item.exchange.is_appear_event = Convert.ToSByte(work1_use["is_appear_event"]);
			receiveBuff.item.exchange.eventid = Convert.ToInt32(work1_use["eventid"]);
			receiveBuff.item.exchange.need_num = Convert.ToInt32(work1_use["need_num"]);
			var work2_use = (System.Collections.IDictionary)work1_use["reward"];
			receiveBuff.item.exchange.reward.type = Convert.ToInt32(work2_use["type"]);
			receiveBuff.item.exchange.reward.num = Convert.ToInt32(work2_use["num"]);
			receiveBuff.item.exchange.reward.reward_typeid = Convert.ToInt32(work2_use["reward_typeid"]);
			receiveBuff.item.exchange.reward.card_lv = Convert.ToInt16(work2_use["card_lv"]);
			receiveBuff.item.exchange.reward.card_fame = Convert.ToInt16(work2_use["card_fame"]);
			receiveBuff.item.exchange.reward.card_love = Convert.ToInt32(work2_use["card_love"]);
			// As in new_items, only this skill list is optional inside the item; the exchange and
			// reward objects above must exist.
			var work3_use = (System.Collections.IList)work2_use["card_skill_lv"];
			if(work3_use != null && work3_use.Count>0)
			{
				receiveBuff.item.exchange.reward.card_skill_lv = new Int16[work3_use.Count];
				for(int jj=0;jj<work3_use.Count;jj++)
				{
					receiveBuff.item.exchange.reward.card_skill_lv[jj] = Convert.ToInt16(work3_use[jj]);
				}
			}
			// gacha_list has the deepest nesting outside the auto results. Each gacha holds gifts,
			// each gift holds rewards, and each reward holds a reward object with its own
			// card_skill_lv list. These levels are walked with ii, jj, kk and mm.
			var work_gacha_list = (System.Collections.IList)info["gacha_list"];
			if(work_gacha_list != null && work_gacha_list.Count>0)
			{
				receiveBuff.gacha_list = new GachaInfo[work_gacha_list.Count];
				for(int ii=0;ii<work_gacha_list.Count;ii++)
				{
					receiveBuff.gacha_list[ii] = new GachaInfo();
					var child = (System.Collections.IDictionary)work_gacha_list[ii];
					// The scalar fields of the gacha are read from child before its gifts list. A
					// missing scalar key becomes 0 or null rather than failing.
					receiveBuff.gacha_list[ii].gachaid = Convert.ToInt32(child["gachaid"]);
					receiveBuff.gacha_list[ii].gacha_name = (string)(child["gacha_name"]);
					receiveBuff.gacha_list[ii].buymsg = (string)(child["buymsg"]);
					receiveBuff.gacha_list[ii].submsg = (string)(child["submsg"]);
					receiveBuff.gacha_list[ii].category_num = Convert.ToInt32(child["category_num"]);
					receiveBuff.gacha_list[ii].order_num = Convert.ToInt32(child["order_num"]);
					receiveBuff.gacha_list[ii].groupid = Convert.ToInt32(child["groupid"]);
					receiveBuff.gacha_list[ii].gacha_type = Convert.ToSByte(child["gacha_type"]);
					receiveBuff.gacha_list[ii].arthur_type = Convert.ToSByte(child["arthur_type"]);
					// pay_type goes through Enum.Parse on the value's text, so either a member
					// name or a number is accepted. A number such as 2 gives the PAY_TYPE with
					// that value even if no member defines it. A name that matches no member
					// throws ArgumentException, and a missing or null value throws
					// NullReferenceException on ToString.
					receiveBuff.gacha_list[ii].pay_type = ((PAY_TYPE)Enum.Parse(typeof(PAY_TYPE),child["pay_type"].ToString()));
					receiveBuff.gacha_list[ii].pay_typeid = Convert.ToInt32(child["pay_typeid"]);
					receiveBuff.gacha_list[ii].price = Convert.ToInt32(child["price"]);
					receiveBuff.gacha_list[ii].card_num = Convert.ToInt32(child["card_num"]);
					receiveBuff.gacha_list[ii].card_num_max = Convert.ToInt32(child["card_num_max"]);
					receiveBuff.gacha_list[ii].play_count = Convert.ToInt32(child["play_count"]);
					receiveBuff.gacha_list[ii].play_count_priority_price = Convert.ToInt32(child["play_count_priority_price"]);
					receiveBuff.gacha_list[ii].play_count_1day = Convert.ToInt32(child["play_count_1day"]);
					receiveBuff.gacha_list[ii].play_count_max = Convert.ToInt32(child["play_count_max"]);
					receiveBuff.gacha_list[ii].play_count_1day_max = Convert.ToInt32(child["play_count_1day_max"]);
					receiveBuff.gacha_list[ii].user_select_max = Convert.ToInt32(child["user_select_max"]);
					// is_stepup_price and is_daily_first are SByte flags limited to -128..127.
					receiveBuff.gacha_list[ii].is_stepup_price = Convert.ToSByte(child["is_stepup_price"]);
					receiveBuff.gacha_list[ii].is_daily_first = Convert.ToSByte(child["is_daily_first"]);
					receiveBuff.gacha_list[ii].image_l_url = (string)(child["image_l_url"]);
					receiveBuff.gacha_list[ii].image_s_url = (string)(child["image_s_url"]);
					receiveBuff.gacha_list[ii].info_url = (string)(child["info_url"]);
					receiveBuff.gacha_list[ii].end_time = Convert.ToInt32(child["end_time"]);
					// gifts may be absent or empty, which leaves the gacha's gifts unset. The
					// fields after this block, from is_odds_view on, are read either way.
					var work_buff = (System.Collections.IList)child["gifts"];
					if(work_buff != null && work_buff.Count>0)
					{
						receiveBuff.gacha_list[ii].gifts = new GachaGiftInfo[work_buff.Count];
						for(int jj=0;jj<work_buff.Count;jj++)
						{
							receiveBuff.gacha_list[ii].gifts[jj] = new GachaGiftInfo();
							var info1 = (System.Collections.IDictionary)work_buff[jj];
							receiveBuff.gacha_list[ii].gifts[jj].is_random = Convert.ToInt32(info1["is_random"]);
							// Each gift has its own optional rewards list, read from the gift
							// object info1; is_random is taken from that same object just above.
							var work1_buff = (System.Collections.IList)info1["rewards"];
							if(work1_buff != null && work1_buff.Count>0)
							{
								receiveBuff.gacha_list[ii].gifts[jj].rewards = new GachaGiftRewardInfo[work1_buff.Count];
								for(int kk=0;kk<work1_buff.Count;kk++)
								{
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk] = new GachaGiftRewardInfo();
									var info2 = (System.Collections.IDictionary)work1_buff[kk];
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].is_empty = Convert.ToInt32(info2["is_empty"]);
									// Each gift reward wraps a required reward object. An entry
									// without it makes work2_buff null, and the next lookup
									// throws.
									var work2_buff = (System.Collections.IDictionary)info2["reward"];
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.type = Convert.ToInt32(work2_buff["type"]);
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.num = Convert.ToInt32(work2_buff["num"]);
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.reward_typeid = Convert.ToInt32(work2_buff["reward_typeid"]);
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.card_lv = Convert.ToInt16(work2_buff["card_lv"]);
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.card_fame = Convert.ToInt16(work2_buff["card_fame"]);
									receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.card_love = Convert.ToInt32(work2_buff["card_love"]);
									var work3_buff = (System.Collections.IList)work2_buff["card_skill_lv"];
									if(work3_buff != null && work3_buff.Count>0)
									{
										receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.card_skill_lv = new Int16[work3_buff.Count];
										for(int mm=0;mm<work3_buff.Count;mm++)
										{
											receiveBuff.gacha_list[ii].gifts[jj].rewards[kk].reward.card_skill_lv[mm] = Convert.ToInt16(work3_buff[mm]);
										}
									}
								}
							}
						}
					}
					// These three fields belong to the gacha object child, not to a gift. They are
					// read after the gifts block only because the code reads in that order.
					receiveBuff.gacha_list[ii].is_odds_view = Convert.ToSByte(child["is_odds_view"]);
					receiveBuff.gacha_list[ii].stepup_count = Convert.ToInt32(child["stepup_count"]);
					receiveBuff.gacha_list[ii].is_last_step = Convert.ToSByte(child["is_last_step"]);
				}
			}
			// gift_direct and gift_present share the RewardInfo layout: type, num, reward_typeid,
			// the Int16 fields card_lv and card_fame, card_love, and an optional card_skill_lv
			// list. They are filled into separate arrays and never merged.
			var work_gift_direct = (System.Collections.IList)info["gift_direct"];
			if(work_gift_direct != null && work_gift_direct.Count>0)
			{
				receiveBuff.gift_direct = new RewardInfo[work_gift_direct.Count];
				for(int ii=0;ii<work_gift_direct.Count;ii++)
				{
					receiveBuff.gift_direct[ii] = new RewardInfo();
					var work = (System.Collections.IDictionary)work_gift_direct[ii];
					receiveBuff.gift_direct[ii].type = Convert.ToInt32(work["type"]);
					receiveBuff.gift_direct[ii].num = Convert.ToInt32(work["num"]);
					receiveBuff.gift_direct[ii].reward_typeid = Convert.ToInt32(work["reward_typeid"]);
					receiveBuff.gift_direct[ii].card_lv = Convert.ToInt16(work["card_lv"]);
					receiveBuff.gift_direct[ii].card_fame = Convert.ToInt16(work["card_fame"]);
					receiveBuff.gift_direct[ii].card_love = Convert.ToInt32(work["card_love"]);
					var work1 = (System.Collections.IList)work["card_skill_lv"];
					if(work1 != null && work1.Count>0)
					{
						receiveBuff.gift_direct[ii].card_skill_lv = new Int16[work1.Count];
						for(int jj=0;jj<work1.Count;jj++)
						{
							receiveBuff.gift_direct[ii].card_skill_lv[jj] = Convert.ToInt16(work1[jj]);
						}
					}
				}
			}
			// Same shape and copy steps as gift_direct. The locals work and work1 can be reused
			// because each is scoped to its own loop body.
			var work_gift_present = (System.Collections.IList)info["gift_present"];
			if(work_gift_present != null && work_gift_present.Count>0)
			{
				receiveBuff.gift_present = new RewardInfo[work_gift_present.Count];
				for(int ii=0;ii<work_gift_present.Count;ii++)
				{
					receiveBuff.gift_present[ii] = new RewardInfo();
					var work = (System.Collections.IDictionary)work_gift_present[ii];
					receiveBuff.gift_present[ii].type = Convert.ToInt32(work["type"]);
					receiveBuff.gift_present[ii].num = Convert.ToInt32(work["num"]);
					receiveBuff.gift_present[ii].reward_typeid = Convert.ToInt32(work["reward_typeid"]);
					receiveBuff.gift_present[ii].card_lv = Convert.ToInt16(work["card_lv"]);
					receiveBuff.gift_present[ii].card_fame = Convert.ToInt16(work["card_fame"]);
					receiveBuff.gift_present[ii].card_love = Convert.ToInt32(work["card_love"]);
					var work1 = (System.Collections.IList)work["card_skill_lv"];
					if(work1 != null && work1.Count>0)
					{
						receiveBuff.gift_present[ii].card_skill_lv = new Int16[work1.Count];
						for(int jj=0;jj<work1.Count;jj++)
						{
							receiveBuff.gift_present[ii].card_skill_lv[jj] = Convert.ToInt16(work1[jj]);
						}
					}
				}
			}
			// rewards entries are ResultRewardInfo: a required reward object, an optional uniqid
			// list, is_new and two Int32 counters, and an optional add list of extra rewards. The
			// same shape is copied again inside auto_fusion_result and auto_loveup_result, so a
			// layout change must be made in all three places.
			var work_rewards = (System.Collections.IList)info["rewards"];
			if(work_rewards != null && work_rewards.Count>0)
			{
				receiveBuff.rewards = new ResultRewardInfo[work_rewards.Count];
				for(int ii=0;ii<work_rewards.Count;ii++)
				{
					receiveBuff.rewards[ii] = new ResultRewardInfo();
					var child = (System.Collections.IDictionary)work_rewards[ii];
					var work = (System.Collections.IDictionary)child["reward"];
					receiveBuff.rewards[ii].reward.type = Convert.ToInt32(work["type"]);
					receiveBuff.rewards[ii].reward.num = Convert.ToInt32(work["num"]);
					receiveBuff.rewards[ii].reward.reward_typeid = Convert.ToInt32(work["reward_typeid"]);
					receiveBuff.rewards[ii].reward.card_lv = Convert.ToInt16(work["card_lv"]);
					receiveBuff.rewards[ii].reward.card_fame = Convert.ToInt16(work["card_fame"]);
					receiveBuff.rewards[ii].reward.card_love = Convert.ToInt32(work["card_love"]);
					var work1 = (System.Collections.IList)work["card_skill_lv"];
					if(work1 != null && work1.Count>0)
					{
						receiveBuff.rewards[ii].reward.card_skill_lv = new Int16[work1.Count];
						for(int jj=0;jj<work1.Count;jj++)
						{
							receiveBuff.rewards[ii].reward.card_skill_lv[jj] = Convert.ToInt16(work1[jj]);
						}
					}
					// uniqid here is a list of Int64 values, one per element of the JSON array,
					// rather than a single id; an empty array leaves the field unset.
					var work2 = (System.Collections.IList)child["uniqid"];
					if(work2 != null && work2.Count>0)
					{
						receiveBuff.rewards[ii].uniqid = new Int64[work2.Count];
						for(int jj=0;jj<work2.Count;jj++)
						{
							receiveBuff.rewards[ii].uniqid[jj] = Convert.ToInt64(work2[jj]);
						}
					}
					receiveBuff.rewards[ii].is_new = Convert.ToSByte(child["is_new"]);
					receiveBuff.rewards[ii].auto_fusion_used = Convert.ToInt32(child["auto_fusion_used"]);
					receiveBuff.rewards[ii].auto_loveup_used = Convert.ToInt32(child["auto_loveup_used"]);
					// Each add entry wraps its own required reward object plus an is_new flag; the
					// kk loop handles that reward's skill list.
					var work3 = (System.Collections.IList)child["add"];
					if(work3 != null && work3.Count>0)
					{
						receiveBuff.rewards[ii].add = new AddResultRewardInfo[work3.Count];
						for(int jj=0;jj<work3.Count;jj++)
						{
							receiveBuff.rewards[ii].add[jj] = new AddResultRewardInfo();
							var info1 = (System.Collections.IDictionary)work3[jj];
							var work4 = (System.Collections.IDictionary)info1["reward"];
							receiveBuff.rewards[ii].add[jj].reward.type = Convert.ToInt32(work4["type"]);
							receiveBuff.rewards[ii].add[jj].reward.num = Convert.ToInt32(work4["num"]);
							receiveBuff.rewards[ii].add[jj].reward.reward_typeid = Convert.ToInt32(work4["reward_typeid"]);
							receiveBuff.rewards[ii].add[jj].reward.card_lv = Convert.ToInt16(work4["card_lv"]);
							receiveBuff.rewards[ii].add[jj].reward.card_fame = Convert.ToInt16(work4["card_fame"]);
							receiveBuff.rewards[ii].add[jj].reward.card_love = Convert.ToInt32(work4["card_love"]);
							var work5 = (System.Collections.IList)work4["card_skill_lv"];
							if(work5 != null && work5.Count>0)
							{
								receiveBuff.rewards[ii].add[jj].reward.card_skill_lv = new Int16[work5.Count];
								for(int kk=0;kk<work5.Count;kk++)
								{
									receiveBuff.rewards[ii].add[jj].reward.card_skill_lv[kk] = Convert.ToInt16(work5[kk]);
								}
							}
							receiveBuff.rewards[ii].add[jj].is_new = Convert.ToSByte(info1["is_new"]);
						}
					}
				}
			}
			// reward_adds is a plain number list, so each element is converted directly without an
			// IDictionary cast. For example, [5,7] gives {5,7}.
			var work_reward_adds = (System.Collections.IList)info["reward_adds"];
			if(work_reward_adds != null && work_reward_adds.Count>0)
			{
				receiveBuff.reward_adds = new Int32[work_reward_adds.Count];
				for(int ii=0;ii<work_reward_adds.Count;ii++)
				{
					receiveBuff.reward_adds[ii] = Convert.ToInt32(work_reward_adds[ii]);
				}
			}
			// expectancy is a single top-level SByte: a missing key gives 0, and a value above 127
			// throws.
			receiveBuff.expectancy = Convert.ToSByte(info["expectancy"]);
			// cutin entries are flat objects with two ids, a voice id and a text string, so they
			// need no inner loop.
			var work_cutin = (System.Collections.IList)info["cutin"];
			if(work_cutin != null && work_cutin.Count>0)
			{
				receiveBuff.cutin = new GachaCutinInfo[work_cutin.Count];
				for(int ii=0;ii<work_cutin.Count;ii++)
				{
					receiveBuff.cutin[ii] = new GachaCutinInfo();
					var child = (System.Collections.IDictionary)work_cutin[ii];
					// uniqid is read with Convert.ToInt32 here, so cutin ids must fit in Int32.
					receiveBuff.cutin[ii].uniqid = Convert.ToInt32(child["uniqid"]);
					receiveBuff.cutin[ii].pictid = Convert.ToInt32(child["pictid"]);
					receiveBuff.cutin[ii].voiceid = Convert.ToInt32(child["voiceid"]);
					receiveBuff.cutin[ii].text = (string)(child["text"]);
				}
			}
			// auto_fusion_result has the deepest nesting in the method. Result, card entry,
			// reward, add entry and skill list nest five loops deep, with the counters ii, jj, kk,
			// mm and nn.
			var work_auto_fusion_result = (System.Collections.IList)info["auto_fusion_result"];
			if(work_auto_fusion_result != null && work_auto_fusion_result.Count>0)
			{
				// Like every list here, the result array is sized from Count before any entry is
				// read.
				receiveBuff.auto_fusion_result = new AutoFusionResultInfo[work_auto_fusion_result.Count];
				for(int ii=0;ii<work_auto_fusion_result.Count;ii++)
				{
					receiveBuff.auto_fusion_result[ii] = new AutoFusionResultInfo();
					var child = (System.Collections.IDictionary)work_auto_fusion_result[ii];
					receiveBuff.auto_fusion_result[ii].notify_type = Convert.ToInt32(child["notify_type"]);
					receiveBuff.auto_fusion_result[ii].gold = Convert.ToInt32(child["gold"]);
					receiveBuff.auto_fusion_result[ii].is_gold_not_enough = Convert.ToSByte(child["is_gold_not_enough"]);
					// The list named card is an array of entries. Each entry holds two required
					// CardInfo objects, card and old_card, copied with the same field list as the
					// top-level cards loop.
					var work = (System.Collections.IList)child["card"];
					if(work != null && work.Count>0)
					{
						receiveBuff.auto_fusion_result[ii].card = new FusionResultCardInfo[work.Count];
						for(int jj=0;jj<work.Count;jj++)
						{
							receiveBuff.auto_fusion_result[ii].card[jj] = new FusionResultCardInfo();
							var info1 = (System.Collections.IDictionary)work[jj];
							var work1 = (System.Collections.IDictionary)info1["card"];
							// card must be present in each entry; a missing key makes work1 null
							// and the next lookup throws.
							receiveBuff.auto_fusion_result[ii].card[jj].card.uniqid = Convert.ToInt64(work1["uniqid"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.cardid = Convert.ToInt32(work1["cardid"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.lv = Convert.ToInt32(work1["lv"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.lv_max = Convert.ToInt32(work1["lv_max"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.exp = Convert.ToInt32(work1["exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.love = Convert.ToInt32(work1["love"]);
							var work2 = (System.Collections.IList)work1["skill_lv"];
							if(work2 != null && work2.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].card.skill_lv = new Int16[work2.Count];
								for(int kk=0;kk<work2.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].card.skill_lv[kk] = Convert.ToInt16(work2[kk]);
								}
							}
							receiveBuff.auto_fusion_result[ii].card[jj].card.hp = Convert.ToInt32(work1["hp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.atkp = Convert.ToInt32(work1["atkp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.intp = Convert.ToInt32(work1["intp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.mndp = Convert.ToInt32(work1["mndp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.next_lv_exp = Convert.ToInt32(work1["next_lv_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.now_lv_exp = Convert.ToInt32(work1["now_lv_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.add_exp = Convert.ToInt32(work1["add_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.base_add_price = Convert.ToInt32(work1["base_add_price"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.is_lock = Convert.ToSByte(work1["is_lock"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.create_time = Convert.ToInt32(work1["create_time"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.fame = Convert.ToInt32(work1["fame"]);
							receiveBuff.auto_fusion_result[ii].card[jj].card.slot = Convert.ToInt32(work1["slot"]);
							var work3 = (System.Collections.IList)work1["passive"];
							if(work3 != null && work3.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].card.passive = new PassiveInfo[work3.Count];
								for(int kk=0;kk<work3.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].card.passive[kk] = new PassiveInfo();
									var info2 = (System.Collections.IDictionary)work3[kk];
									receiveBuff.auto_fusion_result[ii].card[jj].card.passive[kk].hp = Convert.ToInt32(info2["hp"]);
									receiveBuff.auto_fusion_result[ii].card[jj].card.passive[kk].atkp = Convert.ToInt32(info2["atkp"]);
								}
							}
							// old_card is copied exactly like card. CardInfo is filled by hand in
							// four places: the top-level cards loop, both snapshots here and the
							// auto_loveup_result card. A change to its fields must be repeated in
							// each one.
							var work4 = (System.Collections.IDictionary)info1["old_card"];
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.uniqid = Convert.ToInt64(work4["uniqid"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.cardid = Convert.ToInt32(work4["cardid"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.lv = Convert.ToInt32(work4["lv"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.lv_max = Convert.ToInt32(work4["lv_max"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.exp = Convert.ToInt32(work4["exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.love = Convert.ToInt32(work4["love"]);
							var work5 = (System.Collections.IList)work4["skill_lv"];
							if(work5 != null && work5.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].old_card.skill_lv = new Int16[work5.Count];
								for(int kk=0;kk<work5.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].old_card.skill_lv[kk] = Convert.ToInt16(work5[kk]);
								}
							}
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.hp = Convert.ToInt32(work4["hp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.atkp = Convert.ToInt32(work4["atkp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.intp = Convert.ToInt32(work4["intp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.mndp = Convert.ToInt32(work4["mndp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.next_lv_exp = Convert.ToInt32(work4["next_lv_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.now_lv_exp = Convert.ToInt32(work4["now_lv_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.add_exp = Convert.ToInt32(work4["add_exp"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.base_add_price = Convert.ToInt32(work4["base_add_price"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.is_lock = Convert.ToSByte(work4["is_lock"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.create_time = Convert.ToInt32(work4["create_time"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.fame = Convert.ToInt32(work4["fame"]);
							receiveBuff.auto_fusion_result[ii].card[jj].old_card.slot = Convert.ToInt32(work4["slot"]);
							var work6 = (System.Collections.IList)work4["passive"];
							if(work6 != null && work6.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].old_card.passive = new PassiveInfo[work6.Count];
								for(int kk=0;kk<work6.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].old_card.passive[kk] = new PassiveInfo();
									var info2 = (System.Collections.IDictionary)work6[kk];
									receiveBuff.auto_fusion_result[ii].card[jj].old_card.passive[kk].hp = Convert.ToInt32(info2["hp"]);
									receiveBuff.auto_fusion_result[ii].card[jj].old_card.passive[kk].atkp = Convert.ToInt32(info2["atkp"]);
								}
							}
							// success_type and the lists below are read from the entry info1, not
							// from the card snapshot work1.
							receiveBuff.auto_fusion_result[ii].card[jj].success_type = Convert.ToInt32(info1["success_type"]);
							// exp_up and fame_up are optional lists of before-and-after values.
							// Every exp_up field is Int32, while fame_up's is_fame_max is SByte.
							var work7 = (System.Collections.IList)info1["exp_up"];
							if(work7 != null && work7.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].exp_up = new CardFusionExpUpInfo[work7.Count];
								for(int kk=0;kk<work7.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk] = new CardFusionExpUpInfo();
									var info2 = (System.Collections.IDictionary)work7[kk];
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk].old_exp = Convert.ToInt32(info2["old_exp"]);
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk].new_exp = Convert.ToInt32(info2["new_exp"]);
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk].old_lv = Convert.ToInt32(info2["old_lv"]);
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk].new_lv = Convert.ToInt32(info2["new_lv"]);
									receiveBuff.auto_fusion_result[ii].card[jj].exp_up[kk].is_lv_max = Convert.ToInt32(info2["is_lv_max"]);
								}
							}
							var work8 = (System.Collections.IList)info1["fame_up"];
							if(work8 != null && work8.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].fame_up = new CardFusionFameUpInfo[work8.Count];
								for(int kk=0;kk<work8.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].fame_up[kk] = new CardFusionFameUpInfo();
									var info2 = (System.Collections.IDictionary)work8[kk];
									receiveBuff.auto_fusion_result[ii].card[jj].fame_up[kk].old_fame = Convert.ToInt32(info2["old_fame"]);
									receiveBuff.auto_fusion_result[ii].card[jj].fame_up[kk].new_fame = Convert.ToInt32(info2["new_fame"]);
									receiveBuff.auto_fusion_result[ii].card[jj].fame_up[kk].is_fame_max = Convert.ToSByte(info2["is_fame_max"]);
								}
							}
							// These rewards repeat the top-level ResultRewardInfo copy one card
							// entry deeper, including the optional uniqid and add lists.
							var work9 = (System.Collections.IList)info1["rewards"];
							if(work9 != null && work9.Count>0)
							{
								receiveBuff.auto_fusion_result[ii].card[jj].rewards = new ResultRewardInfo[work9.Count];
								for(int kk=0;kk<work9.Count;kk++)
								{
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk] = new ResultRewardInfo();
									var info2 = (System.Collections.IDictionary)work9[kk];
									var work10 = (System.Collections.IDictionary)info2["reward"];
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.type = Convert.ToInt32(work10["type"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.num = Convert.ToInt32(work10["num"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.reward_typeid = Convert.ToInt32(work10["reward_typeid"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.card_lv = Convert.ToInt16(work10["card_lv"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.card_fame = Convert.ToInt16(work10["card_fame"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.card_love = Convert.ToInt32(work10["card_love"]);
									var work11 = (System.Collections.IList)work10["card_skill_lv"];
									if(work11 != null && work11.Count>0)
									{
										receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.card_skill_lv = new Int16[work11.Count];
										for(int mm=0;mm<work11.Count;mm++)
										{
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].reward.card_skill_lv[mm] = Convert.ToInt16(work11[mm]);
										}
									}
									var work12 = (System.Collections.IList)info2["uniqid"];
									if(work12 != null && work12.Count>0)
									{
										receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].uniqid = new Int64[work12.Count];
										for(int mm=0;mm<work12.Count;mm++)
										{
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].uniqid[mm] = Convert.ToInt64(work12[mm]);
										}
									}
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].is_new = Convert.ToSByte(info2["is_new"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].auto_fusion_used = Convert.ToInt32(info2["auto_fusion_used"]);
									receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].auto_loveup_used = Convert.ToInt32(info2["auto_loveup_used"]);
									var work13 = (System.Collections.IList)info2["add"];
									if(work13 != null && work13.Count>0)
									{
										receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add = new AddResultRewardInfo[work13.Count];
										for(int mm=0;mm<work13.Count;mm++)
										{
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm] = new AddResultRewardInfo();
											var info3 = (System.Collections.IDictionary)work13[mm];
											var work14 = (System.Collections.IDictionary)info3["reward"];
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.type = Convert.ToInt32(work14["type"]);
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.num = Convert.ToInt32(work14["num"]);
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.reward_typeid = Convert.ToInt32(work14["reward_typeid"]);
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.card_lv = Convert.ToInt16(work14["card_lv"]);
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.card_fame = Convert.ToInt16(work14["card_fame"]);
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.card_love = Convert.ToInt32(work14["card_love"]);
											var work15 = (System.Collections.IList)work14["card_skill_lv"];
											if(work15 != null && work15.Count>0)
											{
												receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.card_skill_lv = new Int16[work15.Count];
												// nn is the fifth counter, used here and in the
												// matching skill-list loop under auto_loveup_result.
												for(int nn=0;nn<work15.Count;nn++)
												{
													receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].reward.card_skill_lv[nn] = Convert.ToInt16(work15[nn]);
												}
											}
											receiveBuff.auto_fusion_result[ii].card[jj].rewards[kk].add[mm].is_new = Convert.ToSByte(info3["is_new"]);
										}
									}
								}
							}
						}
					}
				}
			}
			// Each auto_loveup_result entry has a notify_type, an optional card list and an
			// optional items list. Both lists are read from the same result object, child.
			var work_auto_loveup_result = (System.Collections.IList)info["auto_loveup_result"];
			if(work_auto_loveup_result != null && work_auto_loveup_result.Count>0)
			{
				receiveBuff.auto_loveup_result = new AutoLoveupResultInfo[work_auto_loveup_result.Count];
				for(int ii=0;ii<work_auto_loveup_result.Count;ii++)
				{
					receiveBuff.auto_loveup_result[ii] = new AutoLoveupResultInfo();
					var child = (System.Collections.IDictionary)work_auto_loveup_result[ii];
					receiveBuff.auto_loveup_result[ii].notify_type = Convert.ToInt32(child["notify_type"]);
					var work = (System.Collections.IList)child["card"];
					if(work != null && work.Count>0)
					{
						receiveBuff.auto_loveup_result[ii].card = new CardLoveupResultInfo[work.Count];
						for(int jj=0;jj<work.Count;jj++)
						{
							receiveBuff.auto_loveup_result[ii].card[jj] = new CardLoveupResultInfo();
							var info1 = (System.Collections.IDictionary)work[jj];
							// The card snapshot is a required object, copied with the same
							// CardInfo field list as above. Unlike auto_fusion_result, there is no
							// old_card here.
							var work1 = (System.Collections.IDictionary)info1["card"];
							receiveBuff.auto_loveup_result[ii].card[jj].card.uniqid = Convert.ToInt64(work1["uniqid"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.cardid = Convert.ToInt32(work1["cardid"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.lv = Convert.ToInt32(work1["lv"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.lv_max = Convert.ToInt32(work1["lv_max"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.exp = Convert.ToInt32(work1["exp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.love = Convert.ToInt32(work1["love"]);
							var work2 = (System.Collections.IList)work1["skill_lv"];
							if(work2 != null && work2.Count>0)
							{
								receiveBuff.auto_loveup_result[ii].card[jj].card.skill_lv = new Int16[work2.Count];
								for(int kk=0;kk<work2.Count;kk++)
								{
									receiveBuff.auto_loveup_result[ii].card[jj].card.skill_lv[kk] = Convert.ToInt16(work2[kk]);
								}
							}
							receiveBuff.auto_loveup_result[ii].card[jj].card.hp = Convert.ToInt32(work1["hp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.atkp = Convert.ToInt32(work1["atkp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.intp = Convert.ToInt32(work1["intp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.mndp = Convert.ToInt32(work1["mndp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.next_lv_exp = Convert.ToInt32(work1["next_lv_exp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.now_lv_exp = Convert.ToInt32(work1["now_lv_exp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.add_exp = Convert.ToInt32(work1["add_exp"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.base_add_price = Convert.ToInt32(work1["base_add_price"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.is_lock = Convert.ToSByte(work1["is_lock"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.create_time = Convert.ToInt32(work1["create_time"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.fame = Convert.ToInt32(work1["fame"]);
							receiveBuff.auto_loveup_result[ii].card[jj].card.slot = Convert.ToInt32(work1["slot"]);
							var work3 = (System.Collections.IList)work1["passive"];
							if(work3 != null && work3.Count>0)
							{
								receiveBuff.auto_loveup_result[ii].card[jj].card.passive = new PassiveInfo[work3.Count];
								for(int kk=0;kk<work3.Count;kk++)
								{
									receiveBuff.auto_loveup_result[ii].card[jj].card.passive[kk] = new PassiveInfo();
									var info2 = (System.Collections.IDictionary)work3[kk];
									receiveBuff.auto_loveup_result[ii].card[jj].card.passive[kk].hp = Convert.ToInt32(info2["hp"]);
									receiveBuff.auto_loveup_result[ii].card[jj].card.passive[kk].atkp = Convert.ToInt32(info2["atkp"]);
								}
							}
							// love_up is an optional list of old and new love values with an SByte
							// is_max flag.
							var work4 = (System.Collections.IList)info1["love_up"];
							if(work4 != null && work4.Count>0)
							{
								receiveBuff.auto_loveup_result[ii].card[jj].love_up = new CardLoveupInfo[work4.Count];
								for(int kk=0;kk<work4.Count;kk++)
								{
									receiveBuff.auto_loveup_result[ii].card[jj].love_up[kk] = new CardLoveupInfo();
									var info2 = (System.Collections.IDictionary)work4[kk];
									receiveBuff.auto_loveup_result[ii].card[jj].love_up[kk].old_love = Convert.ToInt32(info2["old_love"]);
									receiveBuff.auto_loveup_result[ii].card[jj].love_up[kk].new_love = Convert.ToInt32(info2["new_love"]);
									receiveBuff.auto_loveup_result[ii].card[jj].love_up[kk].is_max = Convert.ToSByte(info2["is_max"]);
								}
							}
							// These rewards repeat the ResultRewardInfo copy used by the top-level
							// rewards and auto_fusion_result.
							var work5 = (System.Collections.IList)info1["rewards"];
							if(work5 != null && work5.Count>0)
							{
								receiveBuff.auto_loveup_result[ii].card[jj].rewards = new ResultRewardInfo[work5.Count];
								for(int kk=0;kk<work5.Count;kk++)
								{
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk] = new ResultRewardInfo();
									var info2 = (System.Collections.IDictionary)work5[kk];
									var work6 = (System.Collections.IDictionary)info2["reward"];
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.type = Convert.ToInt32(work6["type"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.num = Convert.ToInt32(work6["num"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.reward_typeid = Convert.ToInt32(work6["reward_typeid"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.card_lv = Convert.ToInt16(work6["card_lv"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.card_fame = Convert.ToInt16(work6["card_fame"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.card_love = Convert.ToInt32(work6["card_love"]);
									var work7 = (System.Collections.IList)work6["card_skill_lv"];
									if(work7 != null && work7.Count>0)
									{
										receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.card_skill_lv = new Int16[work7.Count];
										for(int mm=0;mm<work7.Count;mm++)
										{
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].reward.card_skill_lv[mm] = Convert.ToInt16(work7[mm]);
										}
									}
									var work8 = (System.Collections.IList)info2["uniqid"];
									if(work8 != null && work8.Count>0)
									{
										receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].uniqid = new Int64[work8.Count];
										for(int mm=0;mm<work8.Count;mm++)
										{
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].uniqid[mm] = Convert.ToInt64(work8[mm]);
										}
									}
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].is_new = Convert.ToSByte(info2["is_new"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].auto_fusion_used = Convert.ToInt32(info2["auto_fusion_used"]);
									receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].auto_loveup_used = Convert.ToInt32(info2["auto_loveup_used"]);
									var work9 = (System.Collections.IList)info2["add"];
									if(work9 != null && work9.Count>0)
									{
										receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add = new AddResultRewardInfo[work9.Count];
										for(int mm=0;mm<work9.Count;mm++)
										{
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm] = new AddResultRewardInfo();
											var info3 = (System.Collections.IDictionary)work9[mm];
											var work10 = (System.Collections.IDictionary)info3["reward"];
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.type = Convert.ToInt32(work10["type"]);
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.num = Convert.ToInt32(work10["num"]);
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.reward_typeid = Convert.ToInt32(work10["reward_typeid"]);
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.card_lv = Convert.ToInt16(work10["card_lv"]);
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.card_fame = Convert.ToInt16(work10["card_fame"]);
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.card_love = Convert.ToInt32(work10["card_love"]);
											var work11 = (System.Collections.IList)work10["card_skill_lv"];
											if(work11 != null && work11.Count>0)
											{
												receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.card_skill_lv = new Int16[work11.Count];
												for(int nn=0;nn<work11.Count;nn++)
												{
													receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].reward.card_skill_lv[nn] = Convert.ToInt16(work11[nn]);
												}
											}
											receiveBuff.auto_loveup_result[ii].card[jj].rewards[kk].add[mm].is_new = Convert.ToSByte(info3["is_new"]);
										}
									}
								}
							}
						}
					}
					// items belong to the loveup result, not to a card entry, and use the ItemInfo
					// layout of new_items and item. After this block the filled buffer goes to
					// onGachaPlay2, and its result is returned.
					var work_items = (System.Collections.IList)child["items"];
					if(work_items != null && work_items.Count>0)
					{
						receiveBuff.auto_loveup_result[ii].items = new ItemInfo[work_items.Count];
						for(int jj=0;jj<work_items.Count;jj++)
						{
							receiveBuff.auto_loveup_result[ii].items[jj] = new ItemInfo();
							var info1 = (System.Collections.IDictionary)work_items[jj];
							receiveBuff.auto_loveup_result[ii].items[jj].itemid = Convert.ToInt32(info1["itemid"]);
							receiveBuff.auto_loveup_result[ii].items[jj].num = Convert.ToInt32(info1["num"]);
							receiveBuff.auto_loveup_result[ii].items[jj].limit_time = Convert.ToInt32(info1["limit_time"]);
							// exchange and its reward are required objects here too; a missing key
							// leaves work2 or work3 null, and the next lookup throws.
							var work2 = (System.Collections.IDictionary)info1["exchange"];
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.is_appear_event = Convert.ToSByte(work2["is_appear_event"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.eventid = Convert.ToInt32(work2["eventid"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.need_num = Convert.ToInt32(work2["need_num"]);
							var work3 = (System.Collections.IDictionary)work2["reward"];
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.type = Convert.ToInt32(work3["type"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.num = Convert.ToInt32(work3["num"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.reward_typeid = Convert.ToInt32(work3["reward_typeid"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.card_lv = Convert.ToInt16(work3["card_lv"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.card_fame = Convert.ToInt16(work3["card_fame"]);
							receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.card_love = Convert.ToInt32(work3["card_love"]);
							var work4 = (System.Collections.IList)work3["card_skill_lv"];
							if(work4 != null && work4.Count>0)
							{
								receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.card_skill_lv = new Int16[work4.Count];
								for(int kk=0;kk<work4.Count;kk++)
								{
									receiveBuff.auto_loveup_result[ii].items[jj].exchange.reward.card_skill_lv[kk] = Convert.ToInt16(work4[kk]);
								}
							}
						}
					}
				}
			}
			
			// ----------------
			// 受信バッファ返却
			// ----------------
			return onGachaPlay2(receiveBuff);
		}
	}
}
