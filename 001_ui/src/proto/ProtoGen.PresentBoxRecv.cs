/*
 * Turns a newline-separated server reply into a PresentBoxRecvReceiveData object and passes it to
 * onPresentBoxRecv, whose int result is returned. The first line goes to CommonReceive and the
 * third to PopupReceive. Only when both succeed and a second line is present is that line parsed
 * as JSON with MiniJSON. The JSON tree is then copied field by field: first the user object, then
 * each top-level list in a fixed order, with nested blocks that follow the JSON nesting. Every
 * path ends in onPresentBoxRecv, unless a cast or conversion throws, in which case the exception
 * leaves the method.
 */
using System;
using System.Collections;

using MiniJSON;

namespace proto {

public partial class ProtoGen {
	/// <summary>
	/// Returns whatever onPresentBoxRecv returns, both for the early exit and for the fully parsed
	/// case. Nothing here catches exceptions, so a malformed body propagates to the caller without
	/// onPresentBoxRecv being called.
	/// </summary>
	public int PresentBoxRecvReceive(string response) {
		// Split on '\n' alone, so a trailing '\r' from CRLF input stays on each part. Split always
		// yields at least one element, so buf[0] exists even for an empty response. For example,
		// "H\n{...}" gives two parts, and popup falls back to an empty string.
		string[] buf = response.Split('\n');
		string commn = buf[0];
		// Missing second and third lines become empty strings rather than null, so the length
		// check and PopupReceive below always get a string.
		var body = buf.Length > 1 ? buf[1] : string.Empty;
		var popup = buf.Length > 2 ? buf[2] : string.Empty;
		PresentBoxRecvReceiveData data = new PresentBoxRecvReceiveData();
		// The || operators short-circuit. A negative CommonReceive result skips PopupReceive
		// entirely. PopupReceive still runs when the header succeeds but the body is empty, so
		// popup handling happens before the body check.
		if(CommonReceive(commn) < 0 || PopupReceive(popup) < 0 || body.Length == 0){
			// On this exit, data is only freshly constructed, so the handler gets an object with
			// no fields filled from the response.
			return onPresentBoxRecv(data);
		}

		// The cast requires the top-level JSON value to be an object. An array or a bare scalar
		// body throws InvalidCastException here.
		var json = (IDictionary)Json.Deserialize(body);

		// user is indexed without a null check, so a body without a "user" object fails with
		// NullReferenceException on the next line. data.user itself is written field by field, so
		// it must already exist once data is constructed.
		var user = (IDictionary)json["user"];
		// MiniJSON yields whole numbers as long and fractional ones as double. Convert.ToInt32
		// narrows the long and throws OverflowException outside the int range. A fractional value
		// such as 2.5 rounds to even, giving 2. A key absent from the object reads as null through
		// the IDictionary indexer, and Convert maps null to 0.
		data.user.userid = Convert.ToInt32(user["userid"]);
		// A plain string cast, not Convert: a missing key or JSON null gives null. A number in
		// this slot throws InvalidCastException instead of being turned into text.
		data.user.name = (string)user["name"];
		// ToSByte accepts only -128 to 127. A value of 127 passes, but 128 or 200 throws
		// OverflowException and aborts the whole parse.
		data.user.active_arthur_type = Convert.ToSByte(user["active_arthur_type"]);
		data.user.arthur_rank = Convert.ToInt32(user["arthur_rank"]);
		data.user.lv = Convert.ToInt32(user["lv"]);
		data.user.exp = Convert.ToInt32(user["exp"]);
		data.user.now_lv_exp = Convert.ToInt32(user["now_lv_exp"]);
		data.user.next_lv_exp = Convert.ToInt32(user["next_lv_exp"]);
		data.user.fame = Convert.ToInt32(user["fame"]);
		// Read as Int64 so identifiers beyond the int range, such as 3000000000, keep their full
		// value. ToInt32 would throw on these.
		data.user.leader_card_uniqid = Convert.ToInt64(user["leader_card_uniqid"]);
		data.user.leader_cardid = Convert.ToInt32(user["leader_cardid"]);
		data.user.comment = (string)user["comment"];
		data.user.ap = Convert.ToInt32(user["ap"]);
		data.user.ap_max = Convert.ToInt32(user["ap_max"]);
		data.user.ap_next_sec = Convert.ToInt32(user["ap_next_sec"]);
		data.user.ap_heal_sec = Convert.ToInt32(user["ap_heal_sec"]);
		data.user.bp = Convert.ToInt32(user["bp"]);
		data.user.bp_max = Convert.ToInt32(user["bp_max"]);
		data.user.bp_next_sec = Convert.ToInt32(user["bp_next_sec"]);
		data.user.bp_heal_sec = Convert.ToInt32(user["bp_heal_sec"]);
		data.user.card_max_extend = Convert.ToInt32(user["card_max_extend"]);
		data.user.card_num = Convert.ToInt32(user["card_num"]);
		data.user.card_max = Convert.ToInt32(user["card_max"]);
		data.user.card_extend_limit = Convert.ToInt32(user["card_extend_limit"]);
		data.user.card_container_num = Convert.ToInt32(user["card_container_num"]);
		data.user.card_container_max_extend = Convert.ToInt32(user["card_container_max_extend"]);
		data.user.card_container_max = Convert.ToInt32(user["card_container_max"]);
		data.user.card_container_extend_limit = Convert.ToInt32(user["card_container_extend_limit"]);
		data.user.sphr_num = Convert.ToInt32(user["sphr_num"]);
		data.user.sphr_max = Convert.ToInt32(user["sphr_max"]);
		data.user.friend_max = Convert.ToInt32(user["friend_max"]);
		data.user.friend_max_extend = Convert.ToInt32(user["friend_max_extend"]);
		data.user.friend_extend_limit = Convert.ToInt32(user["friend_extend_limit"]);
		data.user.gold = Convert.ToInt32(user["gold"]);
		data.user.fp = Convert.ToInt32(user["fp"]);
		data.user.coin = Convert.ToInt32(user["coin"]);
		data.user.coin_free = Convert.ToInt32(user["coin_free"]);
		// enter_state and navi_type share the sbyte limit of -128 to 127 described above.
		data.user.enter_state = Convert.ToSByte(user["enter_state"]);
		data.user.navi_type = Convert.ToSByte(user["navi_type"]);
		// inviteid is copied with a string cast, so a JSON number here throws.
		data.user.inviteid = (string)user["inviteid"];
		{IList buf5 = (IList)user["jobs"];if(buf5 != null && buf5.Count > 0){

			// The array is created only for a non-null list with at least one element. For an
			// empty or missing "jobs", data.user.jobs is not assigned at all. The surrounding
			// brace block scopes buf5, so the same name can be reused in later blocks.
			data.user.jobs = new JobInfo[buf5.Count];
			for(int I=0;I<buf5.Count;I++){

			// A newly allocated array holds only default entries, so each slot gets a fresh
			// JobInfo before its fields are written. Each list element must itself be a JSON
			// object, or the IDictionary cast throws.
			data.user.jobs[I] = new JobInfo();
			IDictionary inf6 = (IDictionary)buf5[I];
			data.user.jobs[I].hp = Convert.ToInt32(inf6["hp"]);
			data.user.jobs[I].atkp = Convert.ToInt32(inf6["atkp"]);
			data.user.jobs[I].intp = Convert.ToInt32(inf6["intp"]);
			data.user.jobs[I].mndp = Convert.ToInt32(inf6["mndp"]);
			}}}
		// Scalar user fields resume after the jobs block. The order of reads does not matter,
		// because each value is looked up by key.
		data.user.deck_max_per_arthur = Convert.ToInt32(user["deck_max_per_arthur"]);
		data.user.tag_name = (string)user["tag_name"];
		data.user.support_deck_set_card_num = Convert.ToInt32(user["support_deck_set_card_num"]);
		data.user.bridgeid = (string)user["bridgeid"];
		data.user.buddy_num = Convert.ToInt32(user["buddy_num"]);
		data.user.buddy_max = Convert.ToInt32(user["buddy_max"]);
		{IList buf3 = (IList)json["result_rewards"];if(buf3 != null && buf3.Count > 0){

		// Each entry of result_rewards becomes a ResultRewardInfo. For example, a list of three
		// objects gives an array of length 3 with indexes 0 to 2, in JSON order.
		data.result_rewards = new ResultRewardInfo[buf3.Count];
		for(int I=0;I<buf3.Count;I++){

		data.result_rewards[I] = new ResultRewardInfo();
		IDictionary inf4 = (IDictionary)buf3[I];
		{IDictionary buf7 = (IDictionary)inf4["reward"];
		// The nested "reward" object is cast without a null check. Each result_rewards entry must
		// therefore carry one, or this line throws NullReferenceException.
		data.result_rewards[I].reward.type = Convert.ToInt32(buf7["type"]);
		data.result_rewards[I].reward.num = Convert.ToInt32(buf7["num"]);
		data.result_rewards[I].reward.reward_typeid = Convert.ToInt32(buf7["reward_typeid"]);
		// card_lv and card_fame go through ToInt16, range -32768 to 32767. A value of 40000 throws
		// OverflowException, while card_love on the next lines accepts the full int range.
		data.result_rewards[I].reward.card_lv = Convert.ToInt16(buf7["card_lv"]);
		data.result_rewards[I].reward.card_fame = Convert.ToInt16(buf7["card_fame"]);
		data.result_rewards[I].reward.card_love = Convert.ToInt32(buf7["card_love"]);
		{IList buf8 = (IList)buf7["card_skill_lv"];if(buf8 != null && buf8.Count > 0){

			// The card_skill_lv elements are read positionally as shorts. A non-empty list of two
			// values, such as [3, 5], yields a two-element short array.
			data.result_rewards[I].reward.card_skill_lv = new short[buf8.Count];
			for(int P=0;P<buf8.Count;P++){

			data.result_rewards[I].reward.card_skill_lv[P] = Convert.ToInt16(buf8[P]);
			}}}}
		{IList buf9 = (IList)inf4["uniqid"];if(buf9 != null && buf9.Count > 0){

			// uniqid is a list of longs beside the reward object, not inside it. Its length is
			// independent of reward.num or any other count.
			data.result_rewards[I].uniqid = new long[buf9.Count];
			for(int P=0;P<buf9.Count;P++){

			data.result_rewards[I].uniqid[P] = Convert.ToInt64(buf9[P]);
			}}}
		// is_new and the two counters are read from the entry itself, not from its reward object.
		data.result_rewards[I].is_new = Convert.ToSByte(inf4["is_new"]);
		data.result_rewards[I].auto_fusion_used = Convert.ToInt32(inf4["auto_fusion_used"]);
		data.result_rewards[I].auto_loveup_used = Convert.ToInt32(inf4["auto_loveup_used"]);
		{IList buf9 = (IList)inf4["add"];if(buf9 != null && buf9.Count > 0){

			// add entries each hold their own reward object and an is_new flag, but no uniqid list
			// or counters. This buf9 is a new variable, because the earlier buf9 block has already
			// closed.
			data.result_rewards[I].add = new AddResultRewardInfo[buf9.Count];
			for(int P=0;P<buf9.Count;P++){

			data.result_rewards[I].add[P] = new AddResultRewardInfo();
			IDictionary inf10 = (IDictionary)buf9[P];
			{IDictionary buf11 = (IDictionary)inf10["reward"];
			// buf11 must be a JSON object. A missing "reward" inside an add entry throws, just as
			// at the top level.
			data.result_rewards[I].add[P].reward.type = Convert.ToInt32(buf11["type"]);
			data.result_rewards[I].add[P].reward.num = Convert.ToInt32(buf11["num"]);
			data.result_rewards[I].add[P].reward.reward_typeid = Convert.ToInt32(buf11["reward_typeid"]);
			data.result_rewards[I].add[P].reward.card_lv = Convert.ToInt16(buf11["card_lv"]);
			data.result_rewards[I].add[P].reward.card_fame = Convert.ToInt16(buf11["card_fame"]);
			data.result_rewards[I].add[P].reward.card_love = Convert.ToInt32(buf11["card_love"]);
			{IList buf12 = (IList)buf11["card_skill_lv"];if(buf12 != null && buf12.Count > 0){

				data.result_rewards[I].add[P].reward.card_skill_lv = new short[buf12.Count];
				for(int P2=0;P2<buf12.Count;P2++){

				data.result_rewards[I].add[P].reward.card_skill_lv[P2] = Convert.ToInt16(buf12[P2]);
				}}}}
			// is_new comes from the add entry, at the same level as its reward object.
			data.result_rewards[I].add[P].is_new = Convert.ToSByte(inf10["is_new"]);
			}}}}}}
		{IList buf3 = (IList)json["new_cards"];if(buf3 != null && buf3.Count > 0){

			// new_cards elements carry the full card field set. The same set is parsed again later
			// for fusion and loveup cards, each time from a separate JSON object.
			data.new_cards = new CardInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_cards[I] = new CardInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.new_cards[I].uniqid = Convert.ToInt64(inf4["uniqid"]);
			data.new_cards[I].cardid = Convert.ToInt32(inf4["cardid"]);
			data.new_cards[I].lv = Convert.ToInt32(inf4["lv"]);
			data.new_cards[I].lv_max = Convert.ToInt32(inf4["lv_max"]);
			data.new_cards[I].exp = Convert.ToInt32(inf4["exp"]);
			data.new_cards[I].love = Convert.ToInt32(inf4["love"]);
			{IList buf5 = (IList)inf4["skill_lv"];if(buf5 != null && buf5.Count > 0){

			// skill_lv here is keyed "skill_lv", whereas reward objects use "card_skill_lv".
			// Renaming either key on one side only would leave the array unassigned, with no
			// error.
			data.new_cards[I].skill_lv = new short[buf5.Count];
			for(int P=0;P<buf5.Count;P++){

			data.new_cards[I].skill_lv[P] = Convert.ToInt16(buf5[P]);
			}}}
			// The stats are read independently of the skill_lv list above, so an empty skill list
			// still leaves hp and the other stats filled.
			data.new_cards[I].hp = Convert.ToInt32(inf4["hp"]);
			data.new_cards[I].atkp = Convert.ToInt32(inf4["atkp"]);
			data.new_cards[I].intp = Convert.ToInt32(inf4["intp"]);
			data.new_cards[I].mndp = Convert.ToInt32(inf4["mndp"]);
			data.new_cards[I].next_lv_exp = Convert.ToInt32(inf4["next_lv_exp"]);
			data.new_cards[I].now_lv_exp = Convert.ToInt32(inf4["now_lv_exp"]);
			data.new_cards[I].add_exp = Convert.ToInt32(inf4["add_exp"]);
			data.new_cards[I].base_add_price = Convert.ToInt32(inf4["base_add_price"]);
			// is_lock uses the sbyte conversion, so it is limited to -128 to 127.
			data.new_cards[I].is_lock = Convert.ToSByte(inf4["is_lock"]);
			// create_time is converted to int like the other counters, so a value above 2147483647
			// throws OverflowException.
			data.new_cards[I].create_time = Convert.ToInt32(inf4["create_time"]);
			data.new_cards[I].fame = Convert.ToInt32(inf4["fame"]);
			data.new_cards[I].slot = Convert.ToInt32(inf4["slot"]);
			{IList buf5 = (IList)inf4["passive"];if(buf5 != null && buf5.Count > 0){

			// Only hp and atkp are read from each passive entry. Any other keys in those objects
			// are ignored.
			data.new_cards[I].passive = new PassiveInfo[buf5.Count];
			for(int P=0;P<buf5.Count;P++){

			data.new_cards[I].passive[P] = new PassiveInfo();
			IDictionary inf6 = (IDictionary)buf5[P];
			data.new_cards[I].passive[P].hp = Convert.ToInt32(inf6["hp"]);
			data.new_cards[I].passive[P].atkp = Convert.ToInt32(inf6["atkp"]);
			}}}}}}
		{IList buf3 = (IList)json["new_stack_cards"];if(buf3 != null && buf3.Count > 0){

			// Stack entries have no uniqid and no nested objects, so every field is a flat number
			// read from inf4.
			data.new_stack_cards = new CardStackInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_stack_cards[I] = new CardStackInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.new_stack_cards[I].cardid = Convert.ToInt32(inf4["cardid"]);
			data.new_stack_cards[I].num = Convert.ToInt32(inf4["num"]);
			data.new_stack_cards[I].hp = Convert.ToInt32(inf4["hp"]);
			data.new_stack_cards[I].atkp = Convert.ToInt32(inf4["atkp"]);
			data.new_stack_cards[I].intp = Convert.ToInt32(inf4["intp"]);
			data.new_stack_cards[I].mndp = Convert.ToInt32(inf4["mndp"]);
			data.new_stack_cards[I].add_exp = Convert.ToInt32(inf4["add_exp"]);
			data.new_stack_cards[I].base_add_price = Convert.ToInt32(inf4["base_add_price"]);
			}}}
		{IList buf3 = (IList)json["new_items"];if(buf3 != null && buf3.Count > 0){

			// Items are the only top-level list here whose elements contain a required nested
			// object, "exchange", which in turn must contain "reward".
			data.new_items = new ItemInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_items[I] = new ItemInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.new_items[I].itemid = Convert.ToInt32(inf4["itemid"]);
			data.new_items[I].num = Convert.ToInt32(inf4["num"]);
			data.new_items[I].limit_time = Convert.ToInt32(inf4["limit_time"]);
			{IDictionary buf5 = (IDictionary)inf4["exchange"];
			// buf5 is not null-checked, so every item must carry an "exchange" object, even one
			// whose fields are all zero.
			data.new_items[I].exchange.is_appear_event = Convert.ToSByte(buf5["is_appear_event"]);
			data.new_items[I].exchange.eventid = Convert.ToInt32(buf5["eventid"]);
			data.new_items[I].exchange.need_num = Convert.ToInt32(buf5["need_num"]);
			{IDictionary buf6 = (IDictionary)buf5["reward"];
			// The reward inside exchange follows the same type, num, reward_typeid and card_*
			// layout as every other reward in this reply.
			data.new_items[I].exchange.reward.type = Convert.ToInt32(buf6["type"]);
			data.new_items[I].exchange.reward.num = Convert.ToInt32(buf6["num"]);
			data.new_items[I].exchange.reward.reward_typeid = Convert.ToInt32(buf6["reward_typeid"]);
			data.new_items[I].exchange.reward.card_lv = Convert.ToInt16(buf6["card_lv"]);
			data.new_items[I].exchange.reward.card_fame = Convert.ToInt16(buf6["card_fame"]);
			data.new_items[I].exchange.reward.card_love = Convert.ToInt32(buf6["card_love"]);
			{IList buf7 = (IList)buf6["card_skill_lv"];if(buf7 != null && buf7.Count > 0){

				data.new_items[I].exchange.reward.card_skill_lv = new short[buf7.Count];
				for(int P=0;P<buf7.Count;P++){

				// The closing braces end the skill list, the reward block, the exchange block, the
				// item loop and the new_items block together.
				data.new_items[I].exchange.reward.card_skill_lv[P] = Convert.ToInt16(buf7[P]);
				}}}}}}}}
		{IList buf3 = (IList)json["new_sphrs"];if(buf3 != null && buf3.Count > 0){

			// Sphrs share the level and experience fields of cards, but have no stats, skills or
			// passives.
			data.new_sphrs = new SphrInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_sphrs[I] = new SphrInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.new_sphrs[I].uniqid = Convert.ToInt64(inf4["uniqid"]);
			data.new_sphrs[I].sphrid = Convert.ToInt32(inf4["sphrid"]);
			data.new_sphrs[I].lv = Convert.ToInt32(inf4["lv"]);
			data.new_sphrs[I].exp = Convert.ToInt32(inf4["exp"]);
			data.new_sphrs[I].next_lv_exp = Convert.ToInt32(inf4["next_lv_exp"]);
			data.new_sphrs[I].now_lv_exp = Convert.ToInt32(inf4["now_lv_exp"]);
			data.new_sphrs[I].add_exp = Convert.ToInt32(inf4["add_exp"]);
			data.new_sphrs[I].base_add_price = Convert.ToInt32(inf4["base_add_price"]);
			data.new_sphrs[I].is_lock = Convert.ToSByte(inf4["is_lock"]);
			data.new_sphrs[I].create_time = Convert.ToInt32(inf4["create_time"]);
			}}}
		{IList buf3 = (IList)json["new_buddys"];if(buf3 != null && buf3.Count > 0){

			// Buddys are parsed with exactly the same key set as sphrs, only with buddyid in place
			// of sphrid.
			data.new_buddys = new BuddyInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_buddys[I] = new BuddyInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.new_buddys[I].uniqid = Convert.ToInt64(inf4["uniqid"]);
			data.new_buddys[I].buddyid = Convert.ToInt32(inf4["buddyid"]);
			data.new_buddys[I].lv = Convert.ToInt32(inf4["lv"]);
			data.new_buddys[I].exp = Convert.ToInt32(inf4["exp"]);
			data.new_buddys[I].next_lv_exp = Convert.ToInt32(inf4["next_lv_exp"]);
			data.new_buddys[I].now_lv_exp = Convert.ToInt32(inf4["now_lv_exp"]);
			data.new_buddys[I].add_exp = Convert.ToInt32(inf4["add_exp"]);
			data.new_buddys[I].base_add_price = Convert.ToInt32(inf4["base_add_price"]);
			data.new_buddys[I].is_lock = Convert.ToSByte(inf4["is_lock"]);
			data.new_buddys[I].create_time = Convert.ToInt32(inf4["create_time"]);
			}}}
		{IList buf3 = (IList)json["new_stampids"];if(buf3 != null && buf3.Count > 0){

			// The elements are bare numbers, not objects, so they are converted directly. A
			// numeric string would be parsed by Convert, while other strings throw
			// FormatException.
			data.new_stampids = new int[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.new_stampids[I] = Convert.ToInt32(buf3[I]);
			}}}
		{IList buf3 = (IList)json["presentid"];if(buf3 != null && buf3.Count > 0){

			// presentid and failed_presentid are copied as two separate long arrays. Nothing here
			// checks whether an id appears in both, or more than once.
			data.presentid = new long[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.presentid[I] = Convert.ToInt64(buf3[I]);
			}}}
		{IList buf3 = (IList)json["failed_presentid"];if(buf3 != null && buf3.Count > 0){

			data.failed_presentid = new long[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.failed_presentid[I] = Convert.ToInt64(buf3[I]);
			}}}
		{IList buf3 = (IList)json["auto_fusion_result"];if(buf3 != null && buf3.Count > 0){

			// auto_fusion_result is the deepest block: result, then card, then rewards, then add,
			// then card_skill_lv. The index names I, P, P2, P3 and P4 follow those levels in
			// order.
			data.auto_fusion_result = new AutoFusionResultInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.auto_fusion_result[I] = new AutoFusionResultInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.auto_fusion_result[I].notify_type = Convert.ToInt32(inf4["notify_type"]);
			data.auto_fusion_result[I].gold = Convert.ToInt32(inf4["gold"]);
			// is_gold_not_enough goes through ToSByte, while the gold amount on the previous line
			// uses the int range.
			data.auto_fusion_result[I].is_gold_not_enough = Convert.ToSByte(inf4["is_gold_not_enough"]);
			{IList buf5 = (IList)inf4["card"];if(buf5 != null && buf5.Count > 0){

				// Each card entry is an object holding two full card objects, "card" and
				// "old_card", plus success_type and three lists.
				data.auto_fusion_result[I].card = new FusionResultCardInfo[buf5.Count];
				for(int P=0;P<buf5.Count;P++){

				data.auto_fusion_result[I].card[P] = new FusionResultCardInfo();
				IDictionary inf6 = (IDictionary)buf5[P];
				{IDictionary buf7 = (IDictionary)inf6["card"];
				// The nested "card" object must be present. Its fields are copied into
				// card[P].card with the same keys as new_cards.
				data.auto_fusion_result[I].card[P].card.uniqid = Convert.ToInt64(buf7["uniqid"]);
				data.auto_fusion_result[I].card[P].card.cardid = Convert.ToInt32(buf7["cardid"]);
				data.auto_fusion_result[I].card[P].card.lv = Convert.ToInt32(buf7["lv"]);
				data.auto_fusion_result[I].card[P].card.lv_max = Convert.ToInt32(buf7["lv_max"]);
				data.auto_fusion_result[I].card[P].card.exp = Convert.ToInt32(buf7["exp"]);
				data.auto_fusion_result[I].card[P].card.love = Convert.ToInt32(buf7["love"]);
				{IList buf8 = (IList)buf7["skill_lv"];if(buf8 != null && buf8.Count > 0){

					data.auto_fusion_result[I].card[P].card.skill_lv = new short[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_fusion_result[I].card[P].card.skill_lv[P2] = Convert.ToInt16(buf8[P2]);
					}}}
				data.auto_fusion_result[I].card[P].card.hp = Convert.ToInt32(buf7["hp"]);
				data.auto_fusion_result[I].card[P].card.atkp = Convert.ToInt32(buf7["atkp"]);
				data.auto_fusion_result[I].card[P].card.intp = Convert.ToInt32(buf7["intp"]);
				data.auto_fusion_result[I].card[P].card.mndp = Convert.ToInt32(buf7["mndp"]);
				data.auto_fusion_result[I].card[P].card.next_lv_exp = Convert.ToInt32(buf7["next_lv_exp"]);
				data.auto_fusion_result[I].card[P].card.now_lv_exp = Convert.ToInt32(buf7["now_lv_exp"]);
				data.auto_fusion_result[I].card[P].card.add_exp = Convert.ToInt32(buf7["add_exp"]);
				data.auto_fusion_result[I].card[P].card.base_add_price = Convert.ToInt32(buf7["base_add_price"]);
				data.auto_fusion_result[I].card[P].card.is_lock = Convert.ToSByte(buf7["is_lock"]);
				data.auto_fusion_result[I].card[P].card.create_time = Convert.ToInt32(buf7["create_time"]);
				data.auto_fusion_result[I].card[P].card.fame = Convert.ToInt32(buf7["fame"]);
				data.auto_fusion_result[I].card[P].card.slot = Convert.ToInt32(buf7["slot"]);
				{IList buf8 = (IList)buf7["passive"];if(buf8 != null && buf8.Count > 0){

					data.auto_fusion_result[I].card[P].card.passive = new PassiveInfo[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_fusion_result[I].card[P].card.passive[P2] = new PassiveInfo();
					IDictionary inf9 = (IDictionary)buf8[P2];
					data.auto_fusion_result[I].card[P].card.passive[P2].hp = Convert.ToInt32(inf9["hp"]);
					data.auto_fusion_result[I].card[P].card.passive[P2].atkp = Convert.ToInt32(inf9["atkp"]);
					}}}}
				{IDictionary buf7 = (IDictionary)inf6["old_card"];
				// old_card is read from its own JSON object into a separate field. The values of
				// card and old_card are never compared or combined here.
				data.auto_fusion_result[I].card[P].old_card.uniqid = Convert.ToInt64(buf7["uniqid"]);
				data.auto_fusion_result[I].card[P].old_card.cardid = Convert.ToInt32(buf7["cardid"]);
				data.auto_fusion_result[I].card[P].old_card.lv = Convert.ToInt32(buf7["lv"]);
				data.auto_fusion_result[I].card[P].old_card.lv_max = Convert.ToInt32(buf7["lv_max"]);
				data.auto_fusion_result[I].card[P].old_card.exp = Convert.ToInt32(buf7["exp"]);
				data.auto_fusion_result[I].card[P].old_card.love = Convert.ToInt32(buf7["love"]);
				{IList buf8 = (IList)buf7["skill_lv"];if(buf8 != null && buf8.Count > 0){

					data.auto_fusion_result[I].card[P].old_card.skill_lv = new short[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_fusion_result[I].card[P].old_card.skill_lv[P2] = Convert.ToInt16(buf8[P2]);
					}}}
				data.auto_fusion_result[I].card[P].old_card.hp = Convert.ToInt32(buf7["hp"]);
				data.auto_fusion_result[I].card[P].old_card.atkp = Convert.ToInt32(buf7["atkp"]);
				data.auto_fusion_result[I].card[P].old_card.intp = Convert.ToInt32(buf7["intp"]);
				data.auto_fusion_result[I].card[P].old_card.mndp = Convert.ToInt32(buf7["mndp"]);
				data.auto_fusion_result[I].card[P].old_card.next_lv_exp = Convert.ToInt32(buf7["next_lv_exp"]);
				data.auto_fusion_result[I].card[P].old_card.now_lv_exp = Convert.ToInt32(buf7["now_lv_exp"]);
				data.auto_fusion_result[I].card[P].old_card.add_exp = Convert.ToInt32(buf7["add_exp"]);
				data.auto_fusion_result[I].card[P].old_card.base_add_price = Convert.ToInt32(buf7["base_add_price"]);
				data.auto_fusion_result[I].card[P].old_card.is_lock = Convert.ToSByte(buf7["is_lock"]);
				data.auto_fusion_result[I].card[P].old_card.create_time = Convert.ToInt32(buf7["create_time"]);
				data.auto_fusion_result[I].card[P].old_card.fame = Convert.ToInt32(buf7["fame"]);
				data.auto_fusion_result[I].card[P].old_card.slot = Convert.ToInt32(buf7["slot"]);
				{IList buf8 = (IList)buf7["passive"];if(buf8 != null && buf8.Count > 0){

					data.auto_fusion_result[I].card[P].old_card.passive = new PassiveInfo[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_fusion_result[I].card[P].old_card.passive[P2] = new PassiveInfo();
					IDictionary inf9 = (IDictionary)buf8[P2];
					data.auto_fusion_result[I].card[P].old_card.passive[P2].hp = Convert.ToInt32(inf9["hp"]);
					data.auto_fusion_result[I].card[P].old_card.passive[P2].atkp = Convert.ToInt32(inf9["atkp"]);
					}}}}
				// success_type sits on the fusion entry, next to card and old_card, not inside
				// either card object.
				data.auto_fusion_result[I].card[P].success_type = Convert.ToInt32(inf6["success_type"]);
				{IList buf7 = (IList)inf6["exp_up"];if(buf7 != null && buf7.Count > 0){

					// Each exp_up element gives an old and a new exp and level pair. The length of
					// the list is whatever the server sends.
					data.auto_fusion_result[I].card[P].exp_up = new CardFusionExpUpInfo[buf7.Count];
					for(int P2=0;P2<buf7.Count;P2++){

					data.auto_fusion_result[I].card[P].exp_up[P2] = new CardFusionExpUpInfo();
					IDictionary inf8 = (IDictionary)buf7[P2];
					data.auto_fusion_result[I].card[P].exp_up[P2].old_exp = Convert.ToInt32(inf8["old_exp"]);
					data.auto_fusion_result[I].card[P].exp_up[P2].new_exp = Convert.ToInt32(inf8["new_exp"]);
					data.auto_fusion_result[I].card[P].exp_up[P2].old_lv = Convert.ToInt32(inf8["old_lv"]);
					data.auto_fusion_result[I].card[P].exp_up[P2].new_lv = Convert.ToInt32(inf8["new_lv"]);
					// is_lv_max is converted with ToInt32, while is_fame_max below uses ToSByte. A
					// value of 200 therefore passes here but would throw there.
					data.auto_fusion_result[I].card[P].exp_up[P2].is_lv_max = Convert.ToInt32(inf8["is_lv_max"]);
					}}}
				{IList buf7 = (IList)inf6["fame_up"];if(buf7 != null && buf7.Count > 0){

					data.auto_fusion_result[I].card[P].fame_up = new CardFusionFameUpInfo[buf7.Count];
					for(int P2=0;P2<buf7.Count;P2++){

					data.auto_fusion_result[I].card[P].fame_up[P2] = new CardFusionFameUpInfo();
					IDictionary inf8 = (IDictionary)buf7[P2];
					data.auto_fusion_result[I].card[P].fame_up[P2].old_fame = Convert.ToInt32(inf8["old_fame"]);
					data.auto_fusion_result[I].card[P].fame_up[P2].new_fame = Convert.ToInt32(inf8["new_fame"]);
					data.auto_fusion_result[I].card[P].fame_up[P2].is_fame_max = Convert.ToSByte(inf8["is_fame_max"]);
					}}}
				{IList buf7 = (IList)inf6["rewards"];if(buf7 != null && buf7.Count > 0){

					// The fusion rewards reuse the ResultRewardInfo parsing of the top-level
					// result_rewards, including the uniqid list, counters and add entries.
					data.auto_fusion_result[I].card[P].rewards = new ResultRewardInfo[buf7.Count];
					for(int P2=0;P2<buf7.Count;P2++){

					data.auto_fusion_result[I].card[P].rewards[P2] = new ResultRewardInfo();
					IDictionary inf8 = (IDictionary)buf7[P2];
					{IDictionary buf9 = (IDictionary)inf8["reward"];
					data.auto_fusion_result[I].card[P].rewards[P2].reward.type = Convert.ToInt32(buf9["type"]);
					data.auto_fusion_result[I].card[P].rewards[P2].reward.num = Convert.ToInt32(buf9["num"]);
					data.auto_fusion_result[I].card[P].rewards[P2].reward.reward_typeid = Convert.ToInt32(buf9["reward_typeid"]);
					data.auto_fusion_result[I].card[P].rewards[P2].reward.card_lv = Convert.ToInt16(buf9["card_lv"]);
					data.auto_fusion_result[I].card[P].rewards[P2].reward.card_fame = Convert.ToInt16(buf9["card_fame"]);
					data.auto_fusion_result[I].card[P].rewards[P2].reward.card_love = Convert.ToInt32(buf9["card_love"]);
					{IList buf10 = (IList)buf9["card_skill_lv"];if(buf10 != null && buf10.Count > 0){

						data.auto_fusion_result[I].card[P].rewards[P2].reward.card_skill_lv = new short[buf10.Count];
						for(int P3=0;P3<buf10.Count;P3++){

						data.auto_fusion_result[I].card[P].rewards[P2].reward.card_skill_lv[P3] = Convert.ToInt16(buf10[P3]);
						}}}}
					{IList buf9 = (IList)inf8["uniqid"];if(buf9 != null && buf9.Count > 0){

						data.auto_fusion_result[I].card[P].rewards[P2].uniqid = new long[buf9.Count];
						for(int P3=0;P3<buf9.Count;P3++){

						data.auto_fusion_result[I].card[P].rewards[P2].uniqid[P3] = Convert.ToInt64(buf9[P3]);
						}}}
					// These three fields come from inf8, the reward entry, not from buf9, its
					// reward object.
					data.auto_fusion_result[I].card[P].rewards[P2].is_new = Convert.ToSByte(inf8["is_new"]);
					data.auto_fusion_result[I].card[P].rewards[P2].auto_fusion_used = Convert.ToInt32(inf8["auto_fusion_used"]);
					data.auto_fusion_result[I].card[P].rewards[P2].auto_loveup_used = Convert.ToInt32(inf8["auto_loveup_used"]);
					{IList buf9 = (IList)inf8["add"];if(buf9 != null && buf9.Count > 0){

						// This buf9 reuses the name from the closed uniqid block above and now
						// holds the add list.
						data.auto_fusion_result[I].card[P].rewards[P2].add = new AddResultRewardInfo[buf9.Count];
						for(int P3=0;P3<buf9.Count;P3++){

						data.auto_fusion_result[I].card[P].rewards[P2].add[P3] = new AddResultRewardInfo();
						IDictionary inf10 = (IDictionary)buf9[P3];
						{IDictionary buf11 = (IDictionary)inf10["reward"];
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.type = Convert.ToInt32(buf11["type"]);
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.num = Convert.ToInt32(buf11["num"]);
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.reward_typeid = Convert.ToInt32(buf11["reward_typeid"]);
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.card_lv = Convert.ToInt16(buf11["card_lv"]);
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.card_fame = Convert.ToInt16(buf11["card_fame"]);
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.card_love = Convert.ToInt32(buf11["card_love"]);
						{IList buf12 = (IList)buf11["card_skill_lv"];if(buf12 != null && buf12.Count > 0){

							data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.card_skill_lv = new short[buf12.Count];
							for(int P4=0;P4<buf12.Count;P4++){

							data.auto_fusion_result[I].card[P].rewards[P2].add[P3].reward.card_skill_lv[P4] = Convert.ToInt16(buf12[P4]);
							}}}}
						// The long run of closing braces ends add, rewards, the card entry, the
						// card list, the result entry and the auto_fusion_result block.
						data.auto_fusion_result[I].card[P].rewards[P2].add[P3].is_new = Convert.ToSByte(inf10["is_new"]);
						}}}}}}}}}}}}
		{IList buf3 = (IList)json["auto_loveup_result"];if(buf3 != null && buf3.Count > 0){

			// auto_loveup_result parallels auto_fusion_result. It has only a notify_type scalar, a
			// card list with love_up instead of old_card and the exp and fame lists, plus an items
			// list.
			data.auto_loveup_result = new AutoLoveupResultInfo[buf3.Count];
			for(int I=0;I<buf3.Count;I++){

			data.auto_loveup_result[I] = new AutoLoveupResultInfo();
			IDictionary inf4 = (IDictionary)buf3[I];
			data.auto_loveup_result[I].notify_type = Convert.ToInt32(inf4["notify_type"]);
			{IList buf5 = (IList)inf4["card"];if(buf5 != null && buf5.Count > 0){

				// Unlike the fusion card entries, each loveup card entry carries only the current
				// card object, with no old_card.
				data.auto_loveup_result[I].card = new CardLoveupResultInfo[buf5.Count];
				for(int P=0;P<buf5.Count;P++){

				data.auto_loveup_result[I].card[P] = new CardLoveupResultInfo();
				IDictionary inf6 = (IDictionary)buf5[P];
				{IDictionary buf7 = (IDictionary)inf6["card"];
				data.auto_loveup_result[I].card[P].card.uniqid = Convert.ToInt64(buf7["uniqid"]);
				data.auto_loveup_result[I].card[P].card.cardid = Convert.ToInt32(buf7["cardid"]);
				data.auto_loveup_result[I].card[P].card.lv = Convert.ToInt32(buf7["lv"]);
				data.auto_loveup_result[I].card[P].card.lv_max = Convert.ToInt32(buf7["lv_max"]);
				data.auto_loveup_result[I].card[P].card.exp = Convert.ToInt32(buf7["exp"]);
				data.auto_loveup_result[I].card[P].card.love = Convert.ToInt32(buf7["love"]);
				{IList buf8 = (IList)buf7["skill_lv"];if(buf8 != null && buf8.Count > 0){

					data.auto_loveup_result[I].card[P].card.skill_lv = new short[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_loveup_result[I].card[P].card.skill_lv[P2] = Convert.ToInt16(buf8[P2]);
					}}}
				data.auto_loveup_result[I].card[P].card.hp = Convert.ToInt32(buf7["hp"]);
				data.auto_loveup_result[I].card[P].card.atkp = Convert.ToInt32(buf7["atkp"]);
				data.auto_loveup_result[I].card[P].card.intp = Convert.ToInt32(buf7["intp"]);
				data.auto_loveup_result[I].card[P].card.mndp = Convert.ToInt32(buf7["mndp"]);
				data.auto_loveup_result[I].card[P].card.next_lv_exp = Convert.ToInt32(buf7["next_lv_exp"]);
				data.auto_loveup_result[I].card[P].card.now_lv_exp = Convert.ToInt32(buf7["now_lv_exp"]);
				data.auto_loveup_result[I].card[P].card.add_exp = Convert.ToInt32(buf7["add_exp"]);
				data.auto_loveup_result[I].card[P].card.base_add_price = Convert.ToInt32(buf7["base_add_price"]);
				data.auto_loveup_result[I].card[P].card.is_lock = Convert.ToSByte(buf7["is_lock"]);
				data.auto_loveup_result[I].card[P].card.create_time = Convert.ToInt32(buf7["create_time"]);
				data.auto_loveup_result[I].card[P].card.fame = Convert.ToInt32(buf7["fame"]);
				data.auto_loveup_result[I].card[P].card.slot = Convert.ToInt32(buf7["slot"]);
				{IList buf8 = (IList)buf7["passive"];if(buf8 != null && buf8.Count > 0){

					data.auto_loveup_result[I].card[P].card.passive = new PassiveInfo[buf8.Count];
					for(int P2=0;P2<buf8.Count;P2++){

					data.auto_loveup_result[I].card[P].card.passive[P2] = new PassiveInfo();
					IDictionary inf9 = (IDictionary)buf8[P2];
					data.auto_loveup_result[I].card[P].card.passive[P2].hp = Convert.ToInt32(inf9["hp"]);
					data.auto_loveup_result[I].card[P].card.passive[P2].atkp = Convert.ToInt32(inf9["atkp"]);
					}}}}
				{IList buf7 = (IList)inf6["love_up"];if(buf7 != null && buf7.Count > 0){

					// is_max uses the sbyte conversion, like is_fame_max.
					data.auto_loveup_result[I].card[P].love_up = new CardLoveupInfo[buf7.Count];
					for(int P2=0;P2<buf7.Count;P2++){

					data.auto_loveup_result[I].card[P].love_up[P2] = new CardLoveupInfo();
					IDictionary inf8 = (IDictionary)buf7[P2];
					data.auto_loveup_result[I].card[P].love_up[P2].old_love = Convert.ToInt32(inf8["old_love"]);
					data.auto_loveup_result[I].card[P].love_up[P2].new_love = Convert.ToInt32(inf8["new_love"]);
					data.auto_loveup_result[I].card[P].love_up[P2].is_max = Convert.ToSByte(inf8["is_max"]);
					}}}
				{IList buf7 = (IList)inf6["rewards"];if(buf7 != null && buf7.Count > 0){

					// The rewards list of each loveup card is parsed exactly like the fusion
					// rewards, so a format change to ResultRewardInfo has to be made in every copy
					// of this block.
					data.auto_loveup_result[I].card[P].rewards = new ResultRewardInfo[buf7.Count];
					for(int P2=0;P2<buf7.Count;P2++){

					data.auto_loveup_result[I].card[P].rewards[P2] = new ResultRewardInfo();
					IDictionary inf8 = (IDictionary)buf7[P2];
					{IDictionary buf9 = (IDictionary)inf8["reward"];
					data.auto_loveup_result[I].card[P].rewards[P2].reward.type = Convert.ToInt32(buf9["type"]);
					data.auto_loveup_result[I].card[P].rewards[P2].reward.num = Convert.ToInt32(buf9["num"]);
					data.auto_loveup_result[I].card[P].rewards[P2].reward.reward_typeid = Convert.ToInt32(buf9["reward_typeid"]);
					data.auto_loveup_result[I].card[P].rewards[P2].reward.card_lv = Convert.ToInt16(buf9["card_lv"]);
					data.auto_loveup_result[I].card[P].rewards[P2].reward.card_fame = Convert.ToInt16(buf9["card_fame"]);
					data.auto_loveup_result[I].card[P].rewards[P2].reward.card_love = Convert.ToInt32(buf9["card_love"]);
					{IList buf10 = (IList)buf9["card_skill_lv"];if(buf10 != null && buf10.Count > 0){

						data.auto_loveup_result[I].card[P].rewards[P2].reward.card_skill_lv = new short[buf10.Count];
						for(int P3=0;P3<buf10.Count;P3++){

						data.auto_loveup_result[I].card[P].rewards[P2].reward.card_skill_lv[P3] = Convert.ToInt16(buf10[P3]);
						}}}}
					{IList buf9 = (IList)inf8["uniqid"];if(buf9 != null && buf9.Count > 0){

						data.auto_loveup_result[I].card[P].rewards[P2].uniqid = new long[buf9.Count];
						for(int P3=0;P3<buf9.Count;P3++){

						data.auto_loveup_result[I].card[P].rewards[P2].uniqid[P3] = Convert.ToInt64(buf9[P3]);
						}}}
					data.auto_loveup_result[I].card[P].rewards[P2].is_new = Convert.ToSByte(inf8["is_new"]);
					data.auto_loveup_result[I].card[P].rewards[P2].auto_fusion_used = Convert.ToInt32(inf8["auto_fusion_used"]);
					data.auto_loveup_result[I].card[P].rewards[P2].auto_loveup_used = Convert.ToInt32(inf8["auto_loveup_used"]);
					{IList buf9 = (IList)inf8["add"];if(buf9 != null && buf9.Count > 0){

						data.auto_loveup_result[I].card[P].rewards[P2].add = new AddResultRewardInfo[buf9.Count];
						for(int P3=0;P3<buf9.Count;P3++){

						data.auto_loveup_result[I].card[P].rewards[P2].add[P3] = new AddResultRewardInfo();
						IDictionary inf10 = (IDictionary)buf9[P3];
						{IDictionary buf11 = (IDictionary)inf10["reward"];
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.type = Convert.ToInt32(buf11["type"]);
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.num = Convert.ToInt32(buf11["num"]);
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.reward_typeid = Convert.ToInt32(buf11["reward_typeid"]);
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.card_lv = Convert.ToInt16(buf11["card_lv"]);
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.card_fame = Convert.ToInt16(buf11["card_fame"]);
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.card_love = Convert.ToInt32(buf11["card_love"]);
						{IList buf12 = (IList)buf11["card_skill_lv"];if(buf12 != null && buf12.Count > 0){

							data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.card_skill_lv = new short[buf12.Count];
							for(int P4=0;P4<buf12.Count;P4++){

							data.auto_loveup_result[I].card[P].rewards[P2].add[P3].reward.card_skill_lv[P4] = Convert.ToInt16(buf12[P4]);
							}}}}
						data.auto_loveup_result[I].card[P].rewards[P2].add[P3].is_new = Convert.ToSByte(inf10["is_new"]);
						}}}}}}}}}
			{IList buf5 = (IList)inf4["items"];if(buf5 != null && buf5.Count > 0){

				// items belongs to the loveup result entry (index I), not to a card entry, so it
				// is parsed after the card loop closes.
				data.auto_loveup_result[I].items = new ItemInfo[buf5.Count];
				for(int P=0;P<buf5.Count;P++){

				data.auto_loveup_result[I].items[P] = new ItemInfo();
				IDictionary inf6 = (IDictionary)buf5[P];
				data.auto_loveup_result[I].items[P].itemid = Convert.ToInt32(inf6["itemid"]);
				data.auto_loveup_result[I].items[P].num = Convert.ToInt32(inf6["num"]);
				data.auto_loveup_result[I].items[P].limit_time = Convert.ToInt32(inf6["limit_time"]);
				{IDictionary buf7 = (IDictionary)inf6["exchange"];
				// The exchange object is required here too, so an item without one throws, just as
				// in new_items.
				data.auto_loveup_result[I].items[P].exchange.is_appear_event = Convert.ToSByte(buf7["is_appear_event"]);
				data.auto_loveup_result[I].items[P].exchange.eventid = Convert.ToInt32(buf7["eventid"]);
				data.auto_loveup_result[I].items[P].exchange.need_num = Convert.ToInt32(buf7["need_num"]);
				{IDictionary buf8 = (IDictionary)buf7["reward"];
				data.auto_loveup_result[I].items[P].exchange.reward.type = Convert.ToInt32(buf8["type"]);
				data.auto_loveup_result[I].items[P].exchange.reward.num = Convert.ToInt32(buf8["num"]);
				data.auto_loveup_result[I].items[P].exchange.reward.reward_typeid = Convert.ToInt32(buf8["reward_typeid"]);
				data.auto_loveup_result[I].items[P].exchange.reward.card_lv = Convert.ToInt16(buf8["card_lv"]);
				data.auto_loveup_result[I].items[P].exchange.reward.card_fame = Convert.ToInt16(buf8["card_fame"]);
				data.auto_loveup_result[I].items[P].exchange.reward.card_love = Convert.ToInt32(buf8["card_love"]);
				{IList buf9 = (IList)buf8["card_skill_lv"];if(buf9 != null && buf9.Count > 0){

					data.auto_loveup_result[I].items[P].exchange.reward.card_skill_lv = new short[buf9.Count];
					for(int P2=0;P2<buf9.Count;P2++){

					// These braces close the skill list, the reward, the exchange, the item loop,
					// the items block, the result loop and the auto_loveup_result block.
					data.auto_loveup_result[I].items[P].exchange.reward.card_skill_lv[P2] = Convert.ToInt16(buf9[P2]);
					}}}}}}}}}}}
		// Reached after all list blocks. Any list that was absent or empty leaves its field
		// unassigned, so the handler sees the same state in both cases.
		return onPresentBoxRecv(data);
	}
}

}
