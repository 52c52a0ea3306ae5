/*
 * Converts one home-screen response string into a HomeShowReceiveData packet and passes it to
 * onHomeShow, whose return value becomes this method's result. The text is cut at line breaks into
 * a common part, a JSON result part and a popup part. CommonReceive and PopupReceive run first, in
 * that order; a negative return from either, or an empty result part, sends the packet on with
 * only what its constructor set. Otherwise MiniJSON parses the result and each value is copied by
 * hand into the packet: the user record, four login bonus lists, quests, banners, fp_reward
 * entries, rookie bonuses, home events and a few top-level numbers. Nothing is caught, so a
 * missing required object or a value of the wrong type or range throws before onHomeShow is
 * reached.
 */
using System;
using MiniJSON;

namespace proto
{
	public partial class ProtoGen {
		/// <summary>
		/// Parameter a holds up to three parts separated by '\n', and any parts after the third are
		/// ignored. On every path that does not throw, the method returns onHomeShow's result for
		/// the packet. A null a makes the Split call throw NullReferenceException before either
		/// receiver runs.
		/// </summary>
		public int HomeShowReceive(string a) {
			// Split keeps empty entries, so "C\n\nP" gives common "C", an empty result and popup
			// "P", which reaches the empty-result exit only after PopupReceive has handled "P".
			// Because the string is cut at every line break, the JSON result must fit on one line.
			// If the body is pretty-printed, only its first line becomes splitResult and its
			// second line is handed to PopupReceive as the popup part.
			string[] split = a.Split('\n');
			string splitCommon = split[0];
			// A string with no line break gives split.Length 1, so both result and popup fall back
			// to string.Empty instead of indexing past the end of the array. With exactly two
			// parts only the popup falls back.
			string splitResult = split.Length > 1 ? split[1] : string.Empty;
			string splitPopup = split.Length > 2 ? split[2] : string.Empty;
			// The packet is created before any check so that every early exit below can still hand
			// an object to onHomeShow. On those exits none of the assignments further down have
			// run.
			HomeShowReceiveData packet = new HomeShowReceiveData();
			// CommonReceive sees the first part before anything else. A negative return stops
			// here, so neither PopupReceive nor the JSON parse runs, and the unfilled packet is
			// dispatched.
			if (CommonReceive(splitCommon) < 0) { return onHomeShow(packet); }
			// PopupReceive runs even when the result part is empty, because the empty check comes
			// after it. With fewer than three parts it receives string.Empty.
			if (PopupReceive(splitPopup) < 0) { return onHomeShow(packet); }
			// An empty result part is a normal exit, not an exception. The still unfilled packet
			// goes to onHomeShow just as on the two failure exits above, so onHomeShow receives
			// the same kind of packet on all three exits.
			if (splitResult.Length == 0) { return onHomeShow(packet); }

			// MiniJSON turns JSON objects into dictionaries and arrays into lists, and it gives
			// numbers as long or double. That is why every scalar below goes through Convert
			// rather than a direct cast. If the top-level value is an array or a scalar, this cast
			// throws InvalidCastException. If the value is null, the first index on the next line
			// throws NullReferenceException.
			System.Collections.IDictionary data = (System.Collections.IDictionary)Json.Deserialize(splitResult);
			// Through the non-generic IDictionary indexer, a key missing from MiniJSON's
			// dictionary reads as null, the same as a JSON null. The user object is required: if
			// it is absent, value1 is null and the first read on the next line throws. The
			// top-level lists read later are allowed to be absent.
			System.Collections.IDictionary value1 = (System.Collections.IDictionary)data["user"];
			// Convert.ToInt32 accepts the long that MiniJSON produces and throws OverflowException
			// outside the int range. A double is rounded to the nearest even number, so 2.5
			// becomes 2 and 3.5 becomes 4. A null becomes 0, so a missing numeric key silently
			// yields 0 rather than an error.
			packet.user.userid = Convert.ToInt32(value1["userid"]);
			// String members use a plain cast rather than Convert. A JSON null or a missing key
			// gives null, but a number or a boolean in that slot throws InvalidCastException
			// instead of being turned into text.
			packet.user.name = (string)value1["name"];
			// The jobs list is fetched here but copied only after the scalar fields that follow.
			// The order has no effect on a successful result; it only decides which exception
			// surfaces first when several values are bad.
			System.Collections.IList jobsList = (System.Collections.IList)value1["jobs"];
			// Convert.ToSByte accepts only -128 to 127, so a value such as 200 throws
			// OverflowException. The same limit applies to enter_state and navi_type below and to
			// every is_new and present-box flag in the method.
			packet.user.active_arthur_type = Convert.ToSByte(value1["active_arthur_type"]);
			packet.user.arthur_rank = Convert.ToInt32(value1["arthur_rank"]);
			packet.user.lv = Convert.ToInt32(value1["lv"]);
			packet.user.exp = Convert.ToInt32(value1["exp"]);
			packet.user.now_lv_exp = Convert.ToInt32(value1["now_lv_exp"]);
			packet.user.next_lv_exp = Convert.ToInt32(value1["next_lv_exp"]);
			packet.user.fame = Convert.ToInt32(value1["fame"]);
			// This id is read as 64-bit, unlike leader_cardid on the next line, so a value above
			// 2147483647 survives intact instead of overflowing.
			packet.user.leader_card_uniqid = Convert.ToInt64(value1["leader_card_uniqid"]);
			packet.user.leader_cardid = Convert.ToInt32(value1["leader_cardid"]);
			packet.user.comment = (string)value1["comment"];
			// The ap and bp groups are copied as four independent numbers each. No relation
			// between a value, its maximum and its timers is checked, so an ap larger than ap_max
			// passes through unchanged.
			packet.user.ap = Convert.ToInt32(value1["ap"]);
			packet.user.ap_max = Convert.ToInt32(value1["ap_max"]);
			packet.user.ap_next_sec = Convert.ToInt32(value1["ap_next_sec"]);
			packet.user.ap_heal_sec = Convert.ToInt32(value1["ap_heal_sec"]);
			packet.user.bp = Convert.ToInt32(value1["bp"]);
			packet.user.bp_max = Convert.ToInt32(value1["bp_max"]);
			packet.user.bp_next_sec = Convert.ToInt32(value1["bp_next_sec"]);
			packet.user.bp_heal_sec = Convert.ToInt32(value1["bp_heal_sec"]);
			// The card, container, sphr and friend capacity figures are likewise copied one by
			// one. For example, card_num is never compared with card_max or card_extend_limit
			// here.
			packet.user.card_max_extend = Convert.ToInt32(value1["card_max_extend"]);
			packet.user.card_num = Convert.ToInt32(value1["card_num"]);
			packet.user.card_max = Convert.ToInt32(value1["card_max"]);
			packet.user.card_extend_limit = Convert.ToInt32(value1["card_extend_limit"]);
			packet.user.card_container_num = Convert.ToInt32(value1["card_container_num"]);
			packet.user.card_container_max_extend = Convert.ToInt32(value1["card_container_max_extend"]);
			packet.user.card_container_max = Convert.ToInt32(value1["card_container_max"]);
			packet.user.card_container_extend_limit = Convert.ToInt32(value1["card_container_extend_limit"]);
			packet.user.sphr_num = Convert.ToInt32(value1["sphr_num"]);
			packet.user.sphr_max = Convert.ToInt32(value1["sphr_max"]);
			packet.user.friend_max = Convert.ToInt32(value1["friend_max"]);
			packet.user.friend_max_extend = Convert.ToInt32(value1["friend_max_extend"]);
			packet.user.friend_extend_limit = Convert.ToInt32(value1["friend_extend_limit"]);
			// These counts are 32-bit, so a balance above 2147483647 throws OverflowException
			// rather than wrapping. A negative value is accepted as it is.
			packet.user.gold = Convert.ToInt32(value1["gold"]);
			packet.user.fp = Convert.ToInt32(value1["fp"]);
			packet.user.coin = Convert.ToInt32(value1["coin"]);
			packet.user.coin_free = Convert.ToInt32(value1["coin_free"]);
			packet.user.enter_state = Convert.ToSByte(value1["enter_state"]);
			packet.user.navi_type = Convert.ToSByte(value1["navi_type"]);
			packet.user.inviteid = (string)value1["inviteid"];
			// jobs is allocated only when the list is present and has at least one element. A
			// missing, null or empty list leaves packet.user.jobs as the constructor made it, so
			// code reading the packet cannot tell these three cases apart. The same
			// null-then-Count test guards every list in the method.
			if (jobsList != null)
			{
				if ((jobsList).Count > 0)
				{
					// Example: a jobs list holding two objects gives a JobInfo array of length 2,
					// with array index i1 matching list index i1. Each JobInfo is created before
					// its four stats are written.
					packet.user.jobs = new JobInfo[(jobsList).Count];
					for (int i1 = 0; i1 < (jobsList).Count; i1++)
					{
						packet.user.jobs[i1] = new JobInfo();
						// Each element must be a JSON object. A number there throws
						// InvalidCastException, and a null element makes the next line throw
						// NullReferenceException.
						System.Collections.IDictionary value3 = (System.Collections.IDictionary)jobsList[i1];
						packet.user.jobs[i1].hp = Convert.ToInt32(value3["hp"]);
						packet.user.jobs[i1].atkp = Convert.ToInt32(value3["atkp"]);
						packet.user.jobs[i1].intp = Convert.ToInt32(value3["intp"]);
						packet.user.jobs[i1].mndp = Convert.ToInt32(value3["mndp"]);
					}
				}
			}
			// These fields still come from the user object value1; they are simply read after the
			// jobs copy.
			packet.user.deck_max_per_arthur = Convert.ToInt32(value1["deck_max_per_arthur"]);
			packet.user.tag_name = (string)value1["tag_name"];
			packet.user.support_deck_set_card_num = Convert.ToInt32(value1["support_deck_set_card_num"]);
			packet.user.bridgeid = (string)value1["bridgeid"];
			packet.user.buddy_num = Convert.ToInt32(value1["buddy_num"]);
			packet.user.buddy_max = Convert.ToInt32(value1["buddy_max"]);
			// login_bonus_daily is optional at the top level. When it is present, each entry must
			// hold a reward object, and that object must hold an inner reward object, because
			// neither level is null-checked before it is indexed.
			System.Collections.IList value4 = (System.Collections.IList)data["login_bonus_daily"];
			if (value4 != null)
			{
				if ((value4).Count > 0)
				{
					// The array length always equals the JSON list length, and entries keep the
					// server's order.
					packet.login_bonus_daily = new LoginBonusDailyInfo[(value4).Count];
					for (int i3 = 0; i3 < (value4).Count; i3++)
					{
						packet.login_bonus_daily[i3] = new LoginBonusDailyInfo();
						System.Collections.IDictionary value5 = (System.Collections.IDictionary)value4[i3];
						System.Collections.IDictionary value6 = (System.Collections.IDictionary)value5["reward"];
						System.Collections.IDictionary value7 = (System.Collections.IDictionary)value6["reward"];
						System.Collections.IList card_skill_lvList = (System.Collections.IList)value7["card_skill_lv"];
						// value6 is the entry's outer reward object and value7 the record inside
						// it. uniqid, is_new, the two auto counters and add are read from the
						// outer value6, while type, num and the card fields come from value7.
						System.Collections.IList uniqidList = (System.Collections.IList)value6["uniqid"];
						// Nothing at reward or reward.reward is allocated here, so both levels
						// must already be usable after new LoginBonusDailyInfo(), either created
						// by its constructor or held as value types; otherwise this line throws
						// NullReferenceException.
						packet.login_bonus_daily[i3].reward.reward.type = Convert.ToInt32(value7["type"]);
						packet.login_bonus_daily[i3].reward.reward.num = Convert.ToInt32(value7["num"]);
						packet.login_bonus_daily[i3].reward.reward.reward_typeid = Convert.ToInt32(value7["reward_typeid"]);
						// card_lv and card_fame are narrowed to short, so a value such as 40000
						// throws OverflowException, while card_love stays 32-bit.
						packet.login_bonus_daily[i3].reward.reward.card_lv = Convert.ToInt16(value7["card_lv"]);
						packet.login_bonus_daily[i3].reward.reward.card_fame = Convert.ToInt16(value7["card_fame"]);
						packet.login_bonus_daily[i3].reward.reward.card_love = Convert.ToInt32(value7["card_love"]);
						// card_skill_lv is an optional list of numbers. For example, [3, 1, 5]
						// becomes a short array {3, 1, 5} in the same order, and each element is
						// range-checked for short as it is converted.
						if (card_skill_lvList != null)
						{
							if ((card_skill_lvList).Count > 0)
							{
								packet.login_bonus_daily[i3].reward.reward.card_skill_lv = new short[(card_skill_lvList).Count];
								for (int i4 = 0; i4 < (card_skill_lvList).Count; i4++)
								{
									packet.login_bonus_daily[i3].reward.reward.card_skill_lv[i4] = Convert.ToInt16(card_skill_lvList[i4]);
								}
							}
						}
						// uniqid values are kept as 64-bit. The array mirrors the JSON list
						// exactly, with no de-duplication, so an id sent twice appears twice.
						if (uniqidList != null)
						{
							if ((uniqidList).Count > 0)
							{
								packet.login_bonus_daily[i3].reward.uniqid = new long[(uniqidList).Count];
								for (int i5 = 0; i5 < (uniqidList).Count; i5++)
								{
									packet.login_bonus_daily[i3].reward.uniqid[i5] = Convert.ToInt64(uniqidList[i5]);
								}
							}
						}
						// is_new and the two auto counters sit on the outer object beside uniqid,
						// not inside the reward record.
						packet.login_bonus_daily[i3].reward.is_new = Convert.ToSByte(value6["is_new"]);
						packet.login_bonus_daily[i3].reward.auto_fusion_used = Convert.ToInt32(value6["auto_fusion_used"]);
						packet.login_bonus_daily[i3].reward.auto_loveup_used = Convert.ToInt32(value6["auto_loveup_used"]);
						// add is an optional list. Each element is a reward record plus is_new,
						// with no uniqid or auto counters of its own.
						System.Collections.IList addList = (System.Collections.IList)value6["add"];
						if (addList != null)
						{
							if ((addList).Count > 0)
							{
								packet.login_bonus_daily[i3].reward.add = new AddResultRewardInfo[(addList).Count];
								for (int i6 = 0; i6 < (addList).Count; i6++)
								{
									packet.login_bonus_daily[i3].reward.add[i6] = new AddResultRewardInfo();
									// Every add element needs its own reward object, because
									// value9 is indexed without a check.
									System.Collections.IDictionary value8 = (System.Collections.IDictionary)addList[i6];
									System.Collections.IDictionary value9 = (System.Collections.IDictionary)value8["reward"];
									System.Collections.IList card_skill_lvList1 = (System.Collections.IList)value9["card_skill_lv"];
									packet.login_bonus_daily[i3].reward.add[i6].reward.type = Convert.ToInt32(value9["type"]);
									packet.login_bonus_daily[i3].reward.add[i6].reward.num = Convert.ToInt32(value9["num"]);
									packet.login_bonus_daily[i3].reward.add[i6].reward.reward_typeid = Convert.ToInt32(value9["reward_typeid"]);
									packet.login_bonus_daily[i3].reward.add[i6].reward.card_lv = Convert.ToInt16(value9["card_lv"]);
									packet.login_bonus_daily[i3].reward.add[i6].reward.card_fame = Convert.ToInt16(value9["card_fame"]);
									packet.login_bonus_daily[i3].reward.add[i6].reward.card_love = Convert.ToInt32(value9["card_love"]);
									if (card_skill_lvList1 != null)
									{
										if ((card_skill_lvList1).Count > 0)
										{
											// This card_skill_lv belongs to the add element's
											// record and is independent of the outer record's list
											// copied above.
											packet.login_bonus_daily[i3].reward.add[i6].reward.card_skill_lv = new short[(card_skill_lvList1).Count];
											for (int i7 = 0; i7 < (card_skill_lvList1).Count; i7++)
											{
												packet.login_bonus_daily[i3].reward.add[i6].reward.card_skill_lv[i7] = Convert.ToInt16(card_skill_lvList1[i7]);
											}
										}
									}
									packet.login_bonus_daily[i3].reward.add[i6].is_new = Convert.ToSByte(value8["is_new"]);
								}
							}
						}
						// The entry's own day_num, comment and present-box flag are copied after
						// its nested rewards. If a reward read throws, these are never set, but
						// the whole packet is abandoned in that case anyway.
						packet.login_bonus_daily[i3].day_num = Convert.ToInt32(value5["day_num"]);
						packet.login_bonus_daily[i3].comment = (string)value5["comment"];
						packet.login_bonus_daily[i3].is_result_reward_in_present_box = Convert.ToSByte(value5["is_result_reward_in_present_box"]);
					}
				}
			}
			// Unlike the daily and total lists, each login_bonus_beginner entry carries a list of
			// reward objects rather than a single one. Its reward member is therefore an array
			// that may be missing or empty.
			System.Collections.IList value10 = (System.Collections.IList)data["login_bonus_beginner"];
			if (value10 != null)
			{
				if ((value10).Count > 0)
				{
					packet.login_bonus_beginner = new LoginBonusBeginnerInfo[(value10).Count];
					for (int i8 = 0; i8 < (value10).Count; i8++)
					{
						packet.login_bonus_beginner[i8] = new LoginBonusBeginnerInfo();
						System.Collections.IDictionary value11 = (System.Collections.IDictionary)value10[i8];
						System.Collections.IList value12 = (System.Collections.IList)value11["reward"];
						// A missing or empty reward list is allowed here: the entry's reward
						// member keeps its constructed value, and the entry's day_num, comment and
						// flag are still copied below.
						if (value12 != null)
						{
							if ((value12).Count > 0)
							{
								packet.login_bonus_beginner[i8].reward = new ResultRewardInfo[(value12).Count];
								for (int i9 = 0; i9 < (value12).Count; i9++)
								{
									// Each ResultRewardInfo is created here, but its nested reward
									// record is written in place, so ResultRewardInfo itself must
									// provide it.
									packet.login_bonus_beginner[i8].reward[i9] = new ResultRewardInfo();
									System.Collections.IDictionary value13 = (System.Collections.IDictionary)value12[i9];
									System.Collections.IDictionary value14 = (System.Collections.IDictionary)value13["reward"];
									System.Collections.IList card_skill_lvList2 = (System.Collections.IList)value14["card_skill_lv"];
									// As in the daily list, uniqid is read from the outer element
									// value13, while the card skill list comes from the inner
									// record value14.
									System.Collections.IList uniqidList1 = (System.Collections.IList)value13["uniqid"];
									packet.login_bonus_beginner[i8].reward[i9].reward.type = Convert.ToInt32(value14["type"]);
									packet.login_bonus_beginner[i8].reward[i9].reward.num = Convert.ToInt32(value14["num"]);
									packet.login_bonus_beginner[i8].reward[i9].reward.reward_typeid = Convert.ToInt32(value14["reward_typeid"]);
									packet.login_bonus_beginner[i8].reward[i9].reward.card_lv = Convert.ToInt16(value14["card_lv"]);
									packet.login_bonus_beginner[i8].reward[i9].reward.card_fame = Convert.ToInt16(value14["card_fame"]);
									packet.login_bonus_beginner[i8].reward[i9].reward.card_love = Convert.ToInt32(value14["card_love"]);
									if (card_skill_lvList2 != null)
									{
										if ((card_skill_lvList2).Count > 0)
										{
											packet.login_bonus_beginner[i8].reward[i9].reward.card_skill_lv = new short[(card_skill_lvList2).Count];
											for (int i10 = 0; i10 < (card_skill_lvList2).Count; i10++)
											{
												packet.login_bonus_beginner[i8].reward[i9].reward.card_skill_lv[i10] = Convert.ToInt16(card_skill_lvList2[i10]);
											}
										}
									}
									if (uniqidList1 != null)
									{
										if ((uniqidList1).Count > 0)
										{
											packet.login_bonus_beginner[i8].reward[i9].uniqid = new long[(uniqidList1).Count];
											for (int i11 = 0; i11 < (uniqidList1).Count; i11++)
											{
												packet.login_bonus_beginner[i8].reward[i9].uniqid[i11] = Convert.ToInt64(uniqidList1[i11]);
											}
										}
									}
									packet.login_bonus_beginner[i8].reward[i9].is_new = Convert.ToSByte(value13["is_new"]);
									packet.login_bonus_beginner[i8].reward[i9].auto_fusion_used = Convert.ToInt32(value13["auto_fusion_used"]);
									packet.login_bonus_beginner[i8].reward[i9].auto_loveup_used = Convert.ToInt32(value13["auto_loveup_used"]);
									System.Collections.IList addList1 = (System.Collections.IList)value13["add"];
									if (addList1 != null)
									{
										if ((addList1).Count > 0)
										{
											// Each beginner reward may carry its own add list, so
											// this loop runs once per add element of every reward
											// of every beginner entry.
											packet.login_bonus_beginner[i8].reward[i9].add = new AddResultRewardInfo[(addList1).Count];
											for (int i12 = 0; i12 < (addList1).Count; i12++)
											{
												packet.login_bonus_beginner[i8].reward[i9].add[i12] = new AddResultRewardInfo();
												System.Collections.IDictionary value15 = (System.Collections.IDictionary)addList1[i12];
												System.Collections.IDictionary value16 = (System.Collections.IDictionary)value15["reward"];
												System.Collections.IList card_skill_lvList3 = (System.Collections.IList)value16["card_skill_lv"];
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.type = Convert.ToInt32(value16["type"]);
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.num = Convert.ToInt32(value16["num"]);
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.reward_typeid = Convert.ToInt32(value16["reward_typeid"]);
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.card_lv = Convert.ToInt16(value16["card_lv"]);
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.card_fame = Convert.ToInt16(value16["card_fame"]);
												packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.card_love = Convert.ToInt32(value16["card_love"]);
												if (card_skill_lvList3 != null)
												{
													if ((card_skill_lvList3).Count > 0)
													{
														packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.card_skill_lv = new short[(card_skill_lvList3).Count];
														for (int i13 = 0; i13 < (card_skill_lvList3).Count; i13++)
														{
															packet.login_bonus_beginner[i8].reward[i9].add[i12].reward.card_skill_lv[i13] = Convert.ToInt16(card_skill_lvList3[i13]);
														}
													}
												}
												packet.login_bonus_beginner[i8].reward[i9].add[i12].is_new = Convert.ToSByte(value15["is_new"]);
											}
										}
									}
								}
							}
						}
						packet.login_bonus_beginner[i8].day_num = Convert.ToInt32(value11["day_num"]);
						packet.login_bonus_beginner[i8].comment = (string)value11["comment"];
						packet.login_bonus_beginner[i8].is_result_reward_in_present_box = Convert.ToSByte(value11["is_result_reward_in_present_box"]);
					}
				}
			}
			// login_bonus_total uses the same single-object shape as login_bonus_daily. Every
			// entry needs both a reward object and an inner reward object.
			System.Collections.IList value17 = (System.Collections.IList)data["login_bonus_total"];
			if (value17 != null)
			{
				if ((value17).Count > 0)
				{
					packet.login_bonus_total = new LoginBonusTotalInfo[(value17).Count];
					for (int i14 = 0; i14 < (value17).Count; i14++)
					{
						packet.login_bonus_total[i14] = new LoginBonusTotalInfo();
						System.Collections.IDictionary value18 = (System.Collections.IDictionary)value17[i14];
						System.Collections.IDictionary value19 = (System.Collections.IDictionary)value18["reward"];
						System.Collections.IDictionary value20 = (System.Collections.IDictionary)value19["reward"];
						System.Collections.IList card_skill_lvList4 = (System.Collections.IList)value20["card_skill_lv"];
						// uniqid comes from the outer object value19, and card_skill_lv from the
						// inner record value20.
						System.Collections.IList uniqidList2 = (System.Collections.IList)value19["uniqid"];
						packet.login_bonus_total[i14].reward.reward.type = Convert.ToInt32(value20["type"]);
						packet.login_bonus_total[i14].reward.reward.num = Convert.ToInt32(value20["num"]);
						packet.login_bonus_total[i14].reward.reward.reward_typeid = Convert.ToInt32(value20["reward_typeid"]);
						packet.login_bonus_total[i14].reward.reward.card_lv = Convert.ToInt16(value20["card_lv"]);
						packet.login_bonus_total[i14].reward.reward.card_fame = Convert.ToInt16(value20["card_fame"]);
						packet.login_bonus_total[i14].reward.reward.card_love = Convert.ToInt32(value20["card_love"]);
						if (card_skill_lvList4 != null)
						{
							if ((card_skill_lvList4).Count > 0)
							{
								packet.login_bonus_total[i14].reward.reward.card_skill_lv = new short[(card_skill_lvList4).Count];
								for (int i15 = 0; i15 < (card_skill_lvList4).Count; i15++)
								{
									packet.login_bonus_total[i14].reward.reward.card_skill_lv[i15] = Convert.ToInt16(card_skill_lvList4[i15]);
								}
							}
						}
						if (uniqidList2 != null)
						{
							if ((uniqidList2).Count > 0)
							{
								packet.login_bonus_total[i14].reward.uniqid = new long[(uniqidList2).Count];
								for (int i16 = 0; i16 < (uniqidList2).Count; i16++)
								{
									packet.login_bonus_total[i14].reward.uniqid[i16] = Convert.ToInt64(uniqidList2[i16]);
								}
							}
						}
						packet.login_bonus_total[i14].reward.is_new = Convert.ToSByte(value19["is_new"]);
						packet.login_bonus_total[i14].reward.auto_fusion_used = Convert.ToInt32(value19["auto_fusion_used"]);
						packet.login_bonus_total[i14].reward.auto_loveup_used = Convert.ToInt32(value19["auto_loveup_used"]);
						System.Collections.IList addList2 = (System.Collections.IList)value19["add"];
						if (addList2 != null)
						{
							if ((addList2).Count > 0)
							{
								packet.login_bonus_total[i14].reward.add = new AddResultRewardInfo[(addList2).Count];
								for (int i17 = 0; i17 < (addList2).Count; i17++)
								{
									packet.login_bonus_total[i14].reward.add[i17] = new AddResultRewardInfo();
									System.Collections.IDictionary value21 = (System.Collections.IDictionary)addList2[i17];
									System.Collections.IDictionary value22 = (System.Collections.IDictionary)value21["reward"];
									System.Collections.IList card_skill_lvList5 = (System.Collections.IList)value22["card_skill_lv"];
									packet.login_bonus_total[i14].reward.add[i17].reward.type = Convert.ToInt32(value22["type"]);
									packet.login_bonus_total[i14].reward.add[i17].reward.num = Convert.ToInt32(value22["num"]);
									packet.login_bonus_total[i14].reward.add[i17].reward.reward_typeid = Convert.ToInt32(value22["reward_typeid"]);
									packet.login_bonus_total[i14].reward.add[i17].reward.card_lv = Convert.ToInt16(value22["card_lv"]);
									packet.login_bonus_total[i14].reward.add[i17].reward.card_fame = Convert.ToInt16(value22["card_fame"]);
									packet.login_bonus_total[i14].reward.add[i17].reward.card_love = Convert.ToInt32(value22["card_love"]);
									if (card_skill_lvList5 != null)
									{
										if ((card_skill_lvList5).Count > 0)
										{
											packet.login_bonus_total[i14].reward.add[i17].reward.card_skill_lv = new short[(card_skill_lvList5).Count];
											for (int i18 = 0; i18 < (card_skill_lvList5).Count; i18++)
											{
												packet.login_bonus_total[i14].reward.add[i17].reward.card_skill_lv[i18] = Convert.ToInt16(card_skill_lvList5[i18]);
											}
										}
									}
									packet.login_bonus_total[i14].reward.add[i17].is_new = Convert.ToSByte(value21["is_new"]);
								}
							}
						}
						packet.login_bonus_total[i14].day_num = Convert.ToInt32(value18["day_num"]);
						packet.login_bonus_total[i14].comment = (string)value18["comment"];
						packet.login_bonus_total[i14].is_result_reward_in_present_box = Convert.ToSByte(value18["is_result_reward_in_present_box"]);
					}
				}
			}
			// Each login_bonus_event entry has two reward sections. view_reward is an optional
			// list of LoginRewardInfo records, each with its own day_num. get_reward is a single
			// outer reward object and is required.
			System.Collections.IList value23 = (System.Collections.IList)data["login_bonus_event"];
			if (value23 != null)
			{
				if ((value23).Count > 0)
				{
					packet.login_bonus_event = new LoginBonusAccumulateInfo[(value23).Count];
					for (int i19 = 0; i19 < (value23).Count; i19++)
					{
						packet.login_bonus_event[i19] = new LoginBonusAccumulateInfo();
						System.Collections.IDictionary value24 = (System.Collections.IDictionary)value23[i19];
						// view_reward records are flat: each holds a reward record and day_num,
						// with no uniqid, is_new or add list.
						System.Collections.IList view_rewardList = (System.Collections.IList)value24["view_reward"];
						if (view_rewardList != null)
						{
							if ((view_rewardList).Count > 0)
							{
								packet.login_bonus_event[i19].view_reward = new LoginRewardInfo[(view_rewardList).Count];
								for (int i20 = 0; i20 < (view_rewardList).Count; i20++)
								{
									packet.login_bonus_event[i19].view_reward[i20] = new LoginRewardInfo();
									System.Collections.IDictionary value25 = (System.Collections.IDictionary)view_rewardList[i20];
									System.Collections.IDictionary value26 = (System.Collections.IDictionary)value25["reward"];
									System.Collections.IList card_skill_lvList6 = (System.Collections.IList)value26["card_skill_lv"];
									packet.login_bonus_event[i19].view_reward[i20].reward.type = Convert.ToInt32(value26["type"]);
									packet.login_bonus_event[i19].view_reward[i20].reward.num = Convert.ToInt32(value26["num"]);
									packet.login_bonus_event[i19].view_reward[i20].reward.reward_typeid = Convert.ToInt32(value26["reward_typeid"]);
									packet.login_bonus_event[i19].view_reward[i20].reward.card_lv = Convert.ToInt16(value26["card_lv"]);
									packet.login_bonus_event[i19].view_reward[i20].reward.card_fame = Convert.ToInt16(value26["card_fame"]);
									packet.login_bonus_event[i19].view_reward[i20].reward.card_love = Convert.ToInt32(value26["card_love"]);
									if (card_skill_lvList6 != null)
									{
										if ((card_skill_lvList6).Count > 0)
										{
											packet.login_bonus_event[i19].view_reward[i20].reward.card_skill_lv = new short[(card_skill_lvList6).Count];
											for (int i21 = 0; i21 < (card_skill_lvList6).Count; i21++)
											{
												packet.login_bonus_event[i19].view_reward[i20].reward.card_skill_lv[i21] = Convert.ToInt16(card_skill_lvList6[i21]);
											}
										}
									}
									// This day_num belongs to one view_reward record and is
									// separate from the event entry's own day_num, which is copied
									// at the end of the loop.
									packet.login_bonus_event[i19].view_reward[i20].day_num = Convert.ToInt32(value25["day_num"]);
								}
							}
						}
						// get_reward is indexed without a null check. An event entry lacking it
						// throws NullReferenceException on the next line, even after its
						// view_reward list has been copied.
						System.Collections.IDictionary value27 = (System.Collections.IDictionary)value24["get_reward"];
						System.Collections.IDictionary value28 = (System.Collections.IDictionary)value27["reward"];
						System.Collections.IList card_skill_lvList7 = (System.Collections.IList)value28["card_skill_lv"];
						// Like the other outer reward objects, get_reward supplies uniqid, is_new,
						// the auto counters and add, while its inner record supplies the card
						// fields.
						System.Collections.IList uniqidList3 = (System.Collections.IList)value27["uniqid"];
						packet.login_bonus_event[i19].get_reward.reward.type = Convert.ToInt32(value28["type"]);
						packet.login_bonus_event[i19].get_reward.reward.num = Convert.ToInt32(value28["num"]);
						packet.login_bonus_event[i19].get_reward.reward.reward_typeid = Convert.ToInt32(value28["reward_typeid"]);
						packet.login_bonus_event[i19].get_reward.reward.card_lv = Convert.ToInt16(value28["card_lv"]);
						packet.login_bonus_event[i19].get_reward.reward.card_fame = Convert.ToInt16(value28["card_fame"]);
						packet.login_bonus_event[i19].get_reward.reward.card_love = Convert.ToInt32(value28["card_love"]);
						if (card_skill_lvList7 != null)
						{
							if ((card_skill_lvList7).Count > 0)
							{
								packet.login_bonus_event[i19].get_reward.reward.card_skill_lv = new short[(card_skill_lvList7).Count];
								for (int i22 = 0; i22 < (card_skill_lvList7).Count; i22++)
								{
									packet.login_bonus_event[i19].get_reward.reward.card_skill_lv[i22] = Convert.ToInt16(card_skill_lvList7[i22]);
								}
							}
						}
						if (uniqidList3 != null)
						{
							if ((uniqidList3).Count > 0)
							{
								packet.login_bonus_event[i19].get_reward.uniqid = new long[(uniqidList3).Count];
								for (int i23 = 0; i23 < (uniqidList3).Count; i23++)
								{
									packet.login_bonus_event[i19].get_reward.uniqid[i23] = Convert.ToInt64(uniqidList3[i23]);
								}
							}
						}
						packet.login_bonus_event[i19].get_reward.is_new = Convert.ToSByte(value27["is_new"]);
						packet.login_bonus_event[i19].get_reward.auto_fusion_used = Convert.ToInt32(value27["auto_fusion_used"]);
						packet.login_bonus_event[i19].get_reward.auto_loveup_used = Convert.ToInt32(value27["auto_loveup_used"]);
						System.Collections.IList addList3 = (System.Collections.IList)value27["add"];
						if (addList3 != null)
						{
							if ((addList3).Count > 0)
							{
								packet.login_bonus_event[i19].get_reward.add = new AddResultRewardInfo[(addList3).Count];
								for (int i24 = 0; i24 < (addList3).Count; i24++)
								{
									packet.login_bonus_event[i19].get_reward.add[i24] = new AddResultRewardInfo();
									System.Collections.IDictionary value29 = (System.Collections.IDictionary)addList3[i24];
									System.Collections.IDictionary value30 = (System.Collections.IDictionary)value29["reward"];
									System.Collections.IList card_skill_lvList8 = (System.Collections.IList)value30["card_skill_lv"];
									packet.login_bonus_event[i19].get_reward.add[i24].reward.type = Convert.ToInt32(value30["type"]);
									packet.login_bonus_event[i19].get_reward.add[i24].reward.num = Convert.ToInt32(value30["num"]);
									packet.login_bonus_event[i19].get_reward.add[i24].reward.reward_typeid = Convert.ToInt32(value30["reward_typeid"]);
									packet.login_bonus_event[i19].get_reward.add[i24].reward.card_lv = Convert.ToInt16(value30["card_lv"]);
									packet.login_bonus_event[i19].get_reward.add[i24].reward.card_fame = Convert.ToInt16(value30["card_fame"]);
									packet.login_bonus_event[i19].get_reward.add[i24].reward.card_love = Convert.ToInt32(value30["card_love"]);
									if (card_skill_lvList8 != null)
									{
										if ((card_skill_lvList8).Count > 0)
										{
											packet.login_bonus_event[i19].get_reward.add[i24].reward.card_skill_lv = new short[(card_skill_lvList8).Count];
											for (int i25 = 0; i25 < (card_skill_lvList8).Count; i25++)
											{
												packet.login_bonus_event[i19].get_reward.add[i24].reward.card_skill_lv[i25] = Convert.ToInt16(card_skill_lvList8[i25]);
											}
										}
									}
									packet.login_bonus_event[i19].get_reward.add[i24].is_new = Convert.ToSByte(value29["is_new"]);
								}
							}
						}
						packet.login_bonus_event[i19].day_num = Convert.ToInt32(value24["day_num"]);
						packet.login_bonus_event[i19].comment = (string)value24["comment"];
						packet.login_bonus_event[i19].is_result_reward_in_present_box = Convert.ToSByte(value24["is_result_reward_in_present_box"]);
					}
				}
			}
			// quests is optional. Each entry may carry three optional lists: new_quest and
			// now_quest share the QuestReceiveInfo shape with flat RewardInfo rewards, while
			// clear_quest uses QuestClearInfo with full ResultRewardInfo rewards and clear
			// comments.
			System.Collections.IList value31 = (System.Collections.IList)data["quests"];
			if (value31 != null)
			{
				if ((value31).Count > 0)
				{
					packet.quests = new QuestInfo[(value31).Count];
					for (int i26 = 0; i26 < (value31).Count; i26++)
					{
						packet.quests[i26] = new QuestInfo();
						System.Collections.IDictionary value32 = (System.Collections.IDictionary)value31[i26];
						System.Collections.IList new_questList = (System.Collections.IList)value32["new_quest"];
						if (new_questList != null)
						{
							if ((new_questList).Count > 0)
							{
								packet.quests[i26].new_quest = new QuestReceiveInfo[(new_questList).Count];
								for (int i27 = 0; i27 < (new_questList).Count; i27++)
								{
									packet.quests[i26].new_quest[i27] = new QuestReceiveInfo();
									System.Collections.IDictionary value33 = (System.Collections.IDictionary)new_questList[i27];
									// new_quest rewards are flat RewardInfo records read straight
									// from each list element, with no outer object, uniqid or add
									// list.
									System.Collections.IList rewardList = (System.Collections.IList)value33["reward"];
									if (rewardList != null)
									{
										if ((rewardList).Count > 0)
										{
											packet.quests[i26].new_quest[i27].reward = new RewardInfo[(rewardList).Count];
											for (int i28 = 0; i28 < (rewardList).Count; i28++)
											{
												packet.quests[i26].new_quest[i27].reward[i28] = new RewardInfo();
												System.Collections.IDictionary value34 = (System.Collections.IDictionary)rewardList[i28];
												System.Collections.IList card_skill_lvList9 = (System.Collections.IList)value34["card_skill_lv"];
												packet.quests[i26].new_quest[i27].reward[i28].type = Convert.ToInt32(value34["type"]);
												packet.quests[i26].new_quest[i27].reward[i28].num = Convert.ToInt32(value34["num"]);
												packet.quests[i26].new_quest[i27].reward[i28].reward_typeid = Convert.ToInt32(value34["reward_typeid"]);
												packet.quests[i26].new_quest[i27].reward[i28].card_lv = Convert.ToInt16(value34["card_lv"]);
												packet.quests[i26].new_quest[i27].reward[i28].card_fame = Convert.ToInt16(value34["card_fame"]);
												packet.quests[i26].new_quest[i27].reward[i28].card_love = Convert.ToInt32(value34["card_love"]);
												if (card_skill_lvList9 != null)
												{
													if ((card_skill_lvList9).Count > 0)
													{
														packet.quests[i26].new_quest[i27].reward[i28].card_skill_lv = new short[(card_skill_lvList9).Count];
														for (int i29 = 0; i29 < (card_skill_lvList9).Count; i29++)
														{
															packet.quests[i26].new_quest[i27].reward[i28].card_skill_lv[i29] = Convert.ToInt16(card_skill_lvList9[i29]);
														}
													}
												}
											}
										}
									}
									packet.quests[i26].new_quest[i27].questid = Convert.ToInt32(value33["questid"]);
									// feature_flag is read as 64-bit, so the full long reaches the
									// packet. Nothing in this method looks at its bits.
									packet.quests[i26].new_quest[i27].feature_flag = Convert.ToInt64(value33["feature_flag"]);
								    packet.quests[i26].new_quest[i27].title = (string)value33["title"];
							        packet.quests[i26].new_quest[i27].description = (string)value33["description"];
									// Each receive_comment element is cast to string on its own. A
									// null element stays null inside the array, and a non-string
									// element throws InvalidCastException.
									System.Collections.IList receive_commentList = (System.Collections.IList)value33["receive_comment"];
									if (receive_commentList != null)
									{
										if ((receive_commentList).Count > 0)
										{
											packet.quests[i26].new_quest[i27].receive_comment = new string[(receive_commentList).Count];
											for (int i30 = 0; i30 < (receive_commentList).Count; i30++)
											{
												packet.quests[i26].new_quest[i27].receive_comment[i30] = (string)receive_commentList[i30];
											}
										}
									}
									// Banners attached to a quest use the same HomeBannerInfo
									// shape and the same copying steps as the top-level banners
									// list.
									System.Collections.IList home_bannerList = (System.Collections.IList)value33["home_banner"];
									if (home_bannerList != null)
									{
										if ((home_bannerList).Count > 0)
										{
											packet.quests[i26].new_quest[i27].home_banner = new HomeBannerInfo[(home_bannerList).Count];
											for (int i31 = 0; i31 < (home_bannerList).Count; i31++)
											{
												packet.quests[i26].new_quest[i27].home_banner[i31] = new HomeBannerInfo();
												System.Collections.IDictionary value35 = (System.Collections.IDictionary)home_bannerList[i31];
												// The key is looked up exactly as "infomation". A
												// response using any other spelling leaves this
												// member as constructed, with no error raised.
												System.Collections.IList infomationList = (System.Collections.IList)value35["infomation"];
												packet.quests[i26].new_quest[i27].home_banner[i31].home_banner_type = Convert.ToInt32(value35["home_banner_type"]);
											    packet.quests[i26].new_quest[i27].home_banner[i31].image_url = (string)value35["image_url"];
										        packet.quests[i26].new_quest[i27].home_banner[i31].open_url = (string)value35["open_url"];
												if (infomationList != null)
												{
													if ((infomationList).Count > 0)
													{
														packet.quests[i26].new_quest[i27].home_banner[i31].infomation = new string[(infomationList).Count];
														for (int i32 = 0; i32 < (infomationList).Count; i32++)
														{
															packet.quests[i26].new_quest[i27].home_banner[i31].infomation[i32] = (string)infomationList[i32];
														}
													}
												}
												// eventid is copied for every banner whatever its
												// home_banner_type; no type-dependent fields are
												// read.
												packet.quests[i26].new_quest[i27].home_banner[i31].eventid = Convert.ToInt32(value35["eventid"]);
											}
										}
									}
								}
							}
						}
						// clear_quest is read independently of new_quest. A quest entry may have
						// either, both or neither.
						System.Collections.IList clear_questList = (System.Collections.IList)value32["clear_quest"];
						if (clear_questList != null)
						{
							if ((clear_questList).Count > 0)
							{
								packet.quests[i26].clear_quest = new QuestClearInfo[(clear_questList).Count];
								for (int i33 = 0; i33 < (clear_questList).Count; i33++)
								{
									packet.quests[i26].clear_quest[i33] = new QuestClearInfo();
									System.Collections.IDictionary value36 = (System.Collections.IDictionary)clear_questList[i33];
									// clear_quest rewards have the full outer-object shape, each
									// with a required inner reward record, unlike the flat rewards
									// of new_quest and now_quest.
									System.Collections.IList rewardList1 = (System.Collections.IList)value36["reward"];
									if (rewardList1 != null)
									{
										if ((rewardList1).Count > 0)
										{
											packet.quests[i26].clear_quest[i33].reward = new ResultRewardInfo[(rewardList1).Count];
											for (int i34 = 0; i34 < (rewardList1).Count; i34++)
											{
												packet.quests[i26].clear_quest[i33].reward[i34] = new ResultRewardInfo();
												System.Collections.IDictionary value37 = (System.Collections.IDictionary)rewardList1[i34];
												System.Collections.IDictionary value38 = (System.Collections.IDictionary)value37["reward"];
												System.Collections.IList card_skill_lvList10 = (System.Collections.IList)value38["card_skill_lv"];
												System.Collections.IList uniqidList4 = (System.Collections.IList)value37["uniqid"];
												packet.quests[i26].clear_quest[i33].reward[i34].reward.type = Convert.ToInt32(value38["type"]);
												packet.quests[i26].clear_quest[i33].reward[i34].reward.num = Convert.ToInt32(value38["num"]);
												packet.quests[i26].clear_quest[i33].reward[i34].reward.reward_typeid = Convert.ToInt32(value38["reward_typeid"]);
												packet.quests[i26].clear_quest[i33].reward[i34].reward.card_lv = Convert.ToInt16(value38["card_lv"]);
												packet.quests[i26].clear_quest[i33].reward[i34].reward.card_fame = Convert.ToInt16(value38["card_fame"]);
												packet.quests[i26].clear_quest[i33].reward[i34].reward.card_love = Convert.ToInt32(value38["card_love"]);
												if (card_skill_lvList10 != null)
												{
													if ((card_skill_lvList10).Count > 0)
													{
														packet.quests[i26].clear_quest[i33].reward[i34].reward.card_skill_lv = new short[(card_skill_lvList10).Count];
														for (int i35 = 0; i35 < (card_skill_lvList10).Count; i35++)
														{
															packet.quests[i26].clear_quest[i33].reward[i34].reward.card_skill_lv[i35] = Convert.ToInt16(card_skill_lvList10[i35]);
														}
													}
												}
												if (uniqidList4 != null)
												{
													if ((uniqidList4).Count > 0)
													{
														packet.quests[i26].clear_quest[i33].reward[i34].uniqid = new long[(uniqidList4).Count];
														for (int i36 = 0; i36 < (uniqidList4).Count; i36++)
														{
															packet.quests[i26].clear_quest[i33].reward[i34].uniqid[i36] = Convert.ToInt64(uniqidList4[i36]);
														}
													}
												}
												packet.quests[i26].clear_quest[i33].reward[i34].is_new = Convert.ToSByte(value37["is_new"]);
												packet.quests[i26].clear_quest[i33].reward[i34].auto_fusion_used = Convert.ToInt32(value37["auto_fusion_used"]);
												packet.quests[i26].clear_quest[i33].reward[i34].auto_loveup_used = Convert.ToInt32(value37["auto_loveup_used"]);
												System.Collections.IList addList4 = (System.Collections.IList)value37["add"];
												if (addList4 != null)
												{
													if ((addList4).Count > 0)
													{
														packet.quests[i26].clear_quest[i33].reward[i34].add = new AddResultRewardInfo[(addList4).Count];
														for (int i37 = 0; i37 < (addList4).Count; i37++)
														{
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37] = new AddResultRewardInfo();
															System.Collections.IDictionary value39 = (System.Collections.IDictionary)addList4[i37];
															System.Collections.IDictionary value40 = (System.Collections.IDictionary)value39["reward"];
															System.Collections.IList card_skill_lvList11 = (System.Collections.IList)value40["card_skill_lv"];
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.type = Convert.ToInt32(value40["type"]);
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.num = Convert.ToInt32(value40["num"]);
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.reward_typeid = Convert.ToInt32(value40["reward_typeid"]);
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.card_lv = Convert.ToInt16(value40["card_lv"]);
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.card_fame = Convert.ToInt16(value40["card_fame"]);
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.card_love = Convert.ToInt32(value40["card_love"]);
															if (card_skill_lvList11 != null)
															{
																if ((card_skill_lvList11).Count > 0)
																{
																	packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.card_skill_lv = new short[(card_skill_lvList11).Count];
																	for (int i38 = 0; i38 < (card_skill_lvList11).Count; i38++)
																	{
																		packet.quests[i26].clear_quest[i33].reward[i34].add[i37].reward.card_skill_lv[i38] = Convert.ToInt16(card_skill_lvList11[i38]);
																	}
																}
															}
															packet.quests[i26].clear_quest[i33].reward[i34].add[i37].is_new = Convert.ToSByte(value39["is_new"]);
														}
													}
												}
											}
										}
									}
									// questid, feature_flag, title and description follow the same
									// conversions as in new_quest, so the two quest kinds agree on
									// types.
									packet.quests[i26].clear_quest[i33].questid = Convert.ToInt32(value36["questid"]);
									packet.quests[i26].clear_quest[i33].feature_flag = Convert.ToInt64(value36["feature_flag"]);
							        packet.quests[i26].clear_quest[i33].title = (string)value36["title"];
							        packet.quests[i26].clear_quest[i33].description = (string)value36["description"];
									// clear_comment is the clear-side counterpart of
									// receive_comment, with the same per-element string cast and
									// the same null handling.
									System.Collections.IList clear_commentList = (System.Collections.IList)value36["clear_comment"];
									if (clear_commentList != null)
									{
										if ((clear_commentList).Count > 0)
										{
											packet.quests[i26].clear_quest[i33].clear_comment = new string[(clear_commentList).Count];
											for (int i39 = 0; i39 < (clear_commentList).Count; i39++)
											{
												packet.quests[i26].clear_quest[i33].clear_comment[i39] = (string)clear_commentList[i39];
											}
										}
									}
								}
							}
						}
						// now_quest is read with the same steps as new_quest into the same
						// QuestReceiveInfo type. The two are kept in separate members of the quest
						// entry.
						System.Collections.IList now_questList = (System.Collections.IList)value32["now_quest"];
						if (now_questList != null)
						{
							if ((now_questList).Count > 0)
							{
								packet.quests[i26].now_quest = new QuestReceiveInfo[(now_questList).Count];
								for (int i40 = 0; i40 < (now_questList).Count; i40++)
								{
									packet.quests[i26].now_quest[i40] = new QuestReceiveInfo();
									System.Collections.IDictionary value41 = (System.Collections.IDictionary)now_questList[i40];
									System.Collections.IList rewardList2 = (System.Collections.IList)value41["reward"];
									if (rewardList2 != null)
									{
										if ((rewardList2).Count > 0)
										{
											packet.quests[i26].now_quest[i40].reward = new RewardInfo[(rewardList2).Count];
											for (int i41 = 0; i41 < (rewardList2).Count; i41++)
											{
												packet.quests[i26].now_quest[i40].reward[i41] = new RewardInfo();
												System.Collections.IDictionary value42 = (System.Collections.IDictionary)rewardList2[i41];
												System.Collections.IList card_skill_lvList12 = (System.Collections.IList)value42["card_skill_lv"];
												packet.quests[i26].now_quest[i40].reward[i41].type = Convert.ToInt32(value42["type"]);
												packet.quests[i26].now_quest[i40].reward[i41].num = Convert.ToInt32(value42["num"]);
												packet.quests[i26].now_quest[i40].reward[i41].reward_typeid = Convert.ToInt32(value42["reward_typeid"]);
												packet.quests[i26].now_quest[i40].reward[i41].card_lv = Convert.ToInt16(value42["card_lv"]);
												packet.quests[i26].now_quest[i40].reward[i41].card_fame = Convert.ToInt16(value42["card_fame"]);
												packet.quests[i26].now_quest[i40].reward[i41].card_love = Convert.ToInt32(value42["card_love"]);
												if (card_skill_lvList12 != null)
												{
													if ((card_skill_lvList12).Count > 0)
													{
														packet.quests[i26].now_quest[i40].reward[i41].card_skill_lv = new short[(card_skill_lvList12).Count];
														for (int i42 = 0; i42 < (card_skill_lvList12).Count; i42++)
														{
															packet.quests[i26].now_quest[i40].reward[i41].card_skill_lv[i42] = Convert.ToInt16(card_skill_lvList12[i42]);
														}
													}
												}
											}
										}
									}
									packet.quests[i26].now_quest[i40].questid = Convert.ToInt32(value41["questid"]);
									packet.quests[i26].now_quest[i40].feature_flag = Convert.ToInt64(value41["feature_flag"]);
							        packet.quests[i26].now_quest[i40].title = (string)value41["title"];
							        packet.quests[i26].now_quest[i40].description = (string)value41["description"];
									System.Collections.IList receive_commentList1 = (System.Collections.IList)value41["receive_comment"];
									if (receive_commentList1 != null)
									{
										if ((receive_commentList1).Count > 0)
										{
											packet.quests[i26].now_quest[i40].receive_comment = new string[(receive_commentList1).Count];
											for (int i43 = 0; i43 < (receive_commentList1).Count; i43++)
											{
												packet.quests[i26].now_quest[i40].receive_comment[i43] = (string)receive_commentList1[i43];
											}
										}
									}
									System.Collections.IList home_bannerList1 = (System.Collections.IList)value41["home_banner"];
									if (home_bannerList1 != null)
									{
										if ((home_bannerList1).Count > 0)
										{
											packet.quests[i26].now_quest[i40].home_banner = new HomeBannerInfo[(home_bannerList1).Count];
											for (int i44 = 0; i44 < (home_bannerList1).Count; i44++)
											{
												packet.quests[i26].now_quest[i40].home_banner[i44] = new HomeBannerInfo();
												System.Collections.IDictionary value43 = (System.Collections.IDictionary)home_bannerList1[i44];
												System.Collections.IList infomationList1 = (System.Collections.IList)value43["infomation"];
												packet.quests[i26].now_quest[i40].home_banner[i44].home_banner_type = Convert.ToInt32(value43["home_banner_type"]);
											    packet.quests[i26].now_quest[i40].home_banner[i44].image_url = (string)value43["image_url"];
										        packet.quests[i26].now_quest[i40].home_banner[i44].open_url = (string)value43["open_url"];
												if (infomationList1 != null)
												{
													if ((infomationList1).Count > 0)
													{
														packet.quests[i26].now_quest[i40].home_banner[i44].infomation = new string[(infomationList1).Count];
														for (int i45 = 0; i45 < (infomationList1).Count; i45++)
														{
															packet.quests[i26].now_quest[i40].home_banner[i44].infomation[i45] = (string)infomationList1[i45];
														}
													}
												}
												packet.quests[i26].now_quest[i40].home_banner[i44].eventid = Convert.ToInt32(value43["eventid"]);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Top-level banners are optional. image_url and open_url are taken as plain strings
			// without any check of their form.
			System.Collections.IList value44 = (System.Collections.IList)data["banners"];
			if (value44 != null)
			{
				if ((value44).Count > 0)
				{
					packet.banners = new HomeBannerInfo[(value44).Count];
					for (int i46 = 0; i46 < (value44).Count; i46++)
					{
						packet.banners[i46] = new HomeBannerInfo();
						System.Collections.IDictionary value45 = (System.Collections.IDictionary)value44[i46];
						System.Collections.IList infomationList2 = (System.Collections.IList)value45["infomation"];
						packet.banners[i46].home_banner_type = Convert.ToInt32(value45["home_banner_type"]);
					    packet.banners[i46].image_url = (string)value45["image_url"];
				        packet.banners[i46].open_url = (string)value45["open_url"];
						if (infomationList2 != null)
						{
							if ((infomationList2).Count > 0)
							{
								packet.banners[i46].infomation = new string[(infomationList2).Count];
								for (int i47 = 0; i47 < (infomationList2).Count; i47++)
								{
									packet.banners[i46].infomation[i47] = (string)infomationList2[i47];
								}
							}
						}
						packet.banners[i46].eventid = Convert.ToInt32(value45["eventid"]);
					}
				}
			}
			// Each fp_reward entry holds two 32-bit counts and nothing nested. A missing count
			// becomes 0.
			System.Collections.IList value46 = (System.Collections.IList)data["fp_reward"];
			if (value46 != null)
			{
				if ((value46).Count > 0)
				{
					packet.fp_reward = new FPRewardInfo[(value46).Count];
					for (int i48 = 0; i48 < (value46).Count; i48++)
					{
						packet.fp_reward[i48] = new FPRewardInfo();
						System.Collections.IDictionary value47 = (System.Collections.IDictionary)value46[i48];
						packet.fp_reward[i48].from_user_num = Convert.ToInt32(value47["from_user_num"]);
						packet.fp_reward[i48].get_fp = Convert.ToInt32(value47["get_fp"]);
					}
				}
			}
			// These top-level numbers have no null check because Convert turns a missing key into
			// 0. A value outside the int range still throws OverflowException, and these four are
			// read only after every list above has been copied.
			packet.server_time = Convert.ToInt32(data["server_time"]);
			packet.background = Convert.ToInt32(data["background"]);
			packet.purchase_bonus_end_time = Convert.ToInt32(data["purchase_bonus_end_time"]);
			packet.purchase_present_end_time = Convert.ToInt32(data["purchase_present_end_time"]);
			// Each rookie_bonus entry has a start and end time and a clear count. It also has an
			// optional preview_rewards list, whose items each hold an optional flat reward list,
			// and an optional received_rewards list of flat rewards.
			System.Collections.IList value48 = (System.Collections.IList)data["rookie_bonus"];
			if (value48 != null)
			{
				if ((value48).Count > 0)
				{
					packet.rookie_bonus = new RookieBonusInfo[(value48).Count];
					for (int i49 = 0; i49 < (value48).Count; i49++)
					{
						packet.rookie_bonus[i49] = new RookieBonusInfo();
						System.Collections.IDictionary value49 = (System.Collections.IDictionary)value48[i49];
						packet.rookie_bonus[i49].start_time = Convert.ToInt32(value49["start_time"]);
						packet.rookie_bonus[i49].end_time = Convert.ToInt32(value49["end_time"]);
						packet.rookie_bonus[i49].multi_clear_num = Convert.ToInt32(value49["multi_clear_num"]);
						System.Collections.IList preview_rewardsList = (System.Collections.IList)value49["preview_rewards"];
						if (preview_rewardsList != null)
						{
							if ((preview_rewardsList).Count > 0)
							{
								packet.rookie_bonus[i49].preview_rewards = new RookieBonusRewardInfo[(preview_rewardsList).Count];
								for (int i50 = 0; i50 < (preview_rewardsList).Count; i50++)
								{
									packet.rookie_bonus[i49].preview_rewards[i50] = new RookieBonusRewardInfo();
									System.Collections.IDictionary value50 = (System.Collections.IDictionary)preview_rewardsList[i50];
									// The reward list is fetched before id and multi_clear_num are
									// copied but filled after them; as with jobs, this order only
									// affects which exception appears first.
									System.Collections.IList rewardList3 = (System.Collections.IList)value50["reward"];
									packet.rookie_bonus[i49].preview_rewards[i50].id = Convert.ToInt32(value50["id"]);
									packet.rookie_bonus[i49].preview_rewards[i50].multi_clear_num = Convert.ToInt32(value50["multi_clear_num"]);
									if (rewardList3 != null)
									{
										if ((rewardList3).Count > 0)
										{
											packet.rookie_bonus[i49].preview_rewards[i50].reward = new RewardInfo[(rewardList3).Count];
											for (int i51 = 0; i51 < (rewardList3).Count; i51++)
											{
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51] = new RewardInfo();
												System.Collections.IDictionary value51 = (System.Collections.IDictionary)rewardList3[i51];
												System.Collections.IList card_skill_lvList13 = (System.Collections.IList)value51["card_skill_lv"];
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].type = Convert.ToInt32(value51["type"]);
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].num = Convert.ToInt32(value51["num"]);
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].reward_typeid = Convert.ToInt32(value51["reward_typeid"]);
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].card_lv = Convert.ToInt16(value51["card_lv"]);
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].card_fame = Convert.ToInt16(value51["card_fame"]);
												packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].card_love = Convert.ToInt32(value51["card_love"]);
												if (card_skill_lvList13 != null)
												{
													if ((card_skill_lvList13).Count > 0)
													{
														packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].card_skill_lv = new short[(card_skill_lvList13).Count];
														for (int i52 = 0; i52 < (card_skill_lvList13).Count; i52++)
														{
															packet.rookie_bonus[i49].preview_rewards[i50].reward[i51].card_skill_lv[i52] = Convert.ToInt16(card_skill_lvList13[i52]);
														}
													}
												}
											}
										}
									}
								}
							}
						}
						// received_rewards is read whether or not preview_rewards was present, and
						// its records use the flat RewardInfo shape.
						System.Collections.IList received_rewardsList = (System.Collections.IList)value49["received_rewards"];
						if (received_rewardsList != null)
						{
							if ((received_rewardsList).Count > 0)
							{
								packet.rookie_bonus[i49].received_rewards = new RewardInfo[(received_rewardsList).Count];
								for (int i53 = 0; i53 < (received_rewardsList).Count; i53++)
								{
									packet.rookie_bonus[i49].received_rewards[i53] = new RewardInfo();
									System.Collections.IDictionary value52 = (System.Collections.IDictionary)received_rewardsList[i53];
									System.Collections.IList card_skill_lvList14 = (System.Collections.IList)value52["card_skill_lv"];
									packet.rookie_bonus[i49].received_rewards[i53].type = Convert.ToInt32(value52["type"]);
									packet.rookie_bonus[i49].received_rewards[i53].num = Convert.ToInt32(value52["num"]);
									packet.rookie_bonus[i49].received_rewards[i53].reward_typeid = Convert.ToInt32(value52["reward_typeid"]);
									packet.rookie_bonus[i49].received_rewards[i53].card_lv = Convert.ToInt16(value52["card_lv"]);
									packet.rookie_bonus[i49].received_rewards[i53].card_fame = Convert.ToInt16(value52["card_fame"]);
									packet.rookie_bonus[i49].received_rewards[i53].card_love = Convert.ToInt32(value52["card_love"]);
									if (card_skill_lvList14 != null)
									{
										if ((card_skill_lvList14).Count > 0)
										{
											packet.rookie_bonus[i49].received_rewards[i53].card_skill_lv = new short[(card_skill_lvList14).Count];
											for (int i54 = 0; i54 < (card_skill_lvList14).Count; i54++)
											{
												packet.rookie_bonus[i49].received_rewards[i53].card_skill_lv[i54] = Convert.ToInt16(card_skill_lvList14[i54]);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// home_event entries are optional. Each copies an eventid, a picture id and an end
			// time, all as 32-bit values.
			System.Collections.IList value53 = (System.Collections.IList)data["home_event"];
			if (value53 != null)
			{
				if ((value53).Count > 0)
				{
					packet.home_event = new HomeEventInfo[(value53).Count];
					for (int i55 = 0; i55 < (value53).Count; i55++)
					{
						packet.home_event[i55] = new HomeEventInfo();
						System.Collections.IDictionary value54 = (System.Collections.IDictionary)value53[i55];
						packet.home_event[i55].eventid = Convert.ToInt32(value54["eventid"]);
						packet.home_event[i55].button_pictid = Convert.ToInt32(value54["button_pictid"]);
						packet.home_event[i55].end_time = Convert.ToInt32(value54["end_time"]);
					}
				}
			}
			// Like the other top-level scalars, these two become 0 when absent.
			packet.appear_towerid = Convert.ToInt32(data["appear_towerid"]);
			packet.challenge = Convert.ToInt32(data["challenge"]);
			// Reached only when every read above has succeeded, so onHomeShow sees either a fully
			// copied packet here or an unfilled one from the three early exits, never one that is
			// partly filled.
			return onHomeShow(packet);
		}
	}
}
