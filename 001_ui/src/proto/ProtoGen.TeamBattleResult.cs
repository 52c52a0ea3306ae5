/*
 * Turns a team battle result response into a TeamBattleResultReceiveData and passes it to
 * onTeamBattleResult, returning whatever int that call returns. TeamBattleResultReceive first
 * splits the body into a common line, a JSON data line and a popup line. It runs CommonReceive and
 * then PopupReceive, and walks the JSON only when both return zero or more and the data line is
 * non-empty. The walk deserializes the data with MiniJSON and copies each known key, depth first,
 * into the matching member of info: the user record, several reward lists, cards, items, members,
 * unlock notices, stage quest, scene transition, auto fusion and love-up results, scores and
 * challenge results. Nested arrays are allocated only for present, non-empty JSON arrays, and each
 * value is narrowed with System.Convert. Both returns go through the same callback; an exception
 * raised while converting leaves the method before that callback is reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace proto {
#pragma warning disable 0108
#pragma warning disable 0114
#pragma warning disable 0219
#pragma warning disable 0618

	public partial class ProtoGen
	{
		/// <summary>
		/// Entry point for one response body. The caller passes the whole text with its sections
		/// separated by '\n' in a fixed order: common, data, popup. The return value is not
		/// computed here; it is whatever onTeamBattleResult returns for the object built below.
		/// Nothing in the method catches exceptions. A Convert overflow, a bad cast or a failed
		/// Enum.Parse therefore stops parsing partway, and onTeamBattleResult is not called for
		/// that body.
		/// </summary>
		public int TeamBattleResultReceive(string body) {
			// Split always yields at least one element, so bodys[0] exists even when the body is
			// an empty string. Only the first three pieces are read. For "c\nd\np\nx" the fourth
			// piece "x" is never looked at. Because the data section is bodys[1] alone, its JSON
			// has to sit on a single line. A pretty-printed payload containing line breaks would
			// be cut at the first one, and its second line would be taken as the popup section.
			string[] bodys = body.Split('\n');
			// The common section is always present and is the first thing handed to a handler,
			// before the popup or data sections are considered.
			string common = bodys[0];
			// With fewer than two pieces the data section becomes the empty string, which the test
			// below treats as nothing to parse. For example, the body "c" gives data == "" and
			// leads to the early return.
			string data = (bodys.Length > 1) ? bodys[1] : string.Empty;
			// A missing popup section becomes string.Empty rather than null. Since Split never
			// produces null elements, PopupReceive always receives a non-null string from this
			// method.
			string popup = (bodys.Length > 2) ? bodys[2] : string.Empty;
			// info is created before any check so that the early-exit path still has an object to
			// pass to onTeamBattleResult. On that path it holds nothing read from this body.
			TeamBattleResultReceiveData info = new TeamBattleResultReceiveData();
			// The order is significant because || short-circuits. CommonReceive runs first, and
			// PopupReceive runs only when CommonReceive returned zero or more. The data length is
			// tested last, so both handlers have already run by the time an empty data section is
			// noticed. For example, "c\n\np" with both handlers returning 0 runs
			// CommonReceive("c") and PopupReceive("p"), then exits because data is "".
			if ((CommonReceive(common) < 0) || (PopupReceive(popup) < 0) || (data.Length == 0) ) {
				// Early exit: the callback fires with info as its constructor left it, so no field
				// of it comes from this body.
				return onTeamBattleResult(info);
			}
			// From here on the top-level JSON value is indexed by key, so the data line must be a
			// JSON object. Values come back boxed as object, and their runtime numeric type need
			// not match the target field. That is why every number below goes through
			// System.Convert instead of a direct unboxing cast. A direct cast such as (int) on a
			// boxed value of another numeric type would throw.
			var data_obj = MiniJSON.Json.Deserialize(data) as System.Collections.IDictionary;
			{
			// The user object is read first and copied onto info.user. This block requires a user
			// entry that is itself a JSON object, since its keys are read with no check. Most
			// counters use Convert.ToInt32, leader_card_uniqid uses Convert.ToInt64, and the sbyte
			// fields use Convert.ToSByte. A JSON null converts to 0, and a JSON true converts to
			// 1. A value outside the target range throws OverflowException; for example,
			// active_arthur_type of 200 exceeds sbyte's 127. name, comment, inviteid, tag_name and
			// bridgeid use plain string casts, so a JSON null yields null.
			var obj = data_obj["user"] as System.Collections.IDictionary;
				//--- userid ---
				info.user.userid = Convert.ToInt32(obj["userid"]);
				//--- name ---
				info.user.name = (string) obj["name"];
				//--- active_arthur_type ---
				info.user.active_arthur_type = Convert.ToSByte(obj["active_arthur_type"]);
				//--- arthur_rank ---
				info.user.arthur_rank = Convert.ToInt32(obj["arthur_rank"]);
				//--- lv ---
				info.user.lv = Convert.ToInt32(obj["lv"]);
				//--- exp ---
				info.user.exp = Convert.ToInt32(obj["exp"]);
				//--- now_lv_exp ---
				info.user.now_lv_exp = Convert.ToInt32(obj["now_lv_exp"]);
				//--- next_lv_exp ---
				info.user.next_lv_exp = Convert.ToInt32(obj["next_lv_exp"]);
				//--- fame ---
				info.user.fame = Convert.ToInt32(obj["fame"]);
				//--- leader_card_uniqid ---
				info.user.leader_card_uniqid = Convert.ToInt64(obj["leader_card_uniqid"]);
				//--- leader_cardid ---
				info.user.leader_cardid = Convert.ToInt32(obj["leader_cardid"]);
				//--- comment ---
				info.user.comment = (string) obj["comment"];
				//--- ap ---
				info.user.ap = Convert.ToInt32(obj["ap"]);
				//--- ap_max ---
				info.user.ap_max = Convert.ToInt32(obj["ap_max"]);
				//--- ap_next_sec ---
				info.user.ap_next_sec = Convert.ToInt32(obj["ap_next_sec"]);
				//--- ap_heal_sec ---
				info.user.ap_heal_sec = Convert.ToInt32(obj["ap_heal_sec"]);
				//--- bp ---
				info.user.bp = Convert.ToInt32(obj["bp"]);
				//--- bp_max ---
				info.user.bp_max = Convert.ToInt32(obj["bp_max"]);
				//--- bp_next_sec ---
				info.user.bp_next_sec = Convert.ToInt32(obj["bp_next_sec"]);
				//--- bp_heal_sec ---
				info.user.bp_heal_sec = Convert.ToInt32(obj["bp_heal_sec"]);
				//--- card_max_extend ---
				info.user.card_max_extend = Convert.ToInt32(obj["card_max_extend"]);
				//--- card_num ---
				info.user.card_num = Convert.ToInt32(obj["card_num"]);
				//--- card_max ---
				info.user.card_max = Convert.ToInt32(obj["card_max"]);
				//--- card_extend_limit ---
				info.user.card_extend_limit = Convert.ToInt32(obj["card_extend_limit"]);
				//--- card_container_num ---
				info.user.card_container_num = Convert.ToInt32(obj["card_container_num"]);
				//--- card_container_max_extend ---
				info.user.card_container_max_extend = Convert.ToInt32(obj["card_container_max_extend"]);
				//--- card_container_max ---
				info.user.card_container_max = Convert.ToInt32(obj["card_container_max"]);
				//--- card_container_extend_limit ---
				info.user.card_container_extend_limit = Convert.ToInt32(obj["card_container_extend_limit"]);
				//--- sphr_num ---
				info.user.sphr_num = Convert.ToInt32(obj["sphr_num"]);
				//--- sphr_max ---
				info.user.sphr_max = Convert.ToInt32(obj["sphr_max"]);
				//--- friend_max ---
				info.user.friend_max = Convert.ToInt32(obj["friend_max"]);
				//--- friend_max_extend ---
				info.user.friend_max_extend = Convert.ToInt32(obj["friend_max_extend"]);
				//--- friend_extend_limit ---
				info.user.friend_extend_limit = Convert.ToInt32(obj["friend_extend_limit"]);
				//--- gold ---
				info.user.gold = Convert.ToInt32(obj["gold"]);
				//--- fp ---
				info.user.fp = Convert.ToInt32(obj["fp"]);
				//--- coin ---
				info.user.coin = Convert.ToInt32(obj["coin"]);
				//--- coin_free ---
				info.user.coin_free = Convert.ToInt32(obj["coin_free"]);
				//--- enter_state ---
				info.user.enter_state = Convert.ToSByte(obj["enter_state"]);
				//--- navi_type ---
				info.user.navi_type = Convert.ToSByte(obj["navi_type"]);
				//--- inviteid ---
				info.user.inviteid = (string) obj["inviteid"];
				//--- jobs ---
				var subobj0 = obj["jobs"] as IList;
				// jobs is optional. When the key holds no array or an empty one, info.user.jobs
				// keeps whatever value it already had and no JobInfo is created. A two-element
				// array allocates JobInfo[2] and fills hp, atkp, intp and mndp for each element.
				if ((subobj0 != null) && (subobj0.Count > 0)) {
					// The array is sized from the JSON count, so info.user.jobs[k] always
					// corresponds to the k-th element of the incoming list.
					info.user.jobs = new JobInfo[subobj0.Count];
					for (int i0 = 0;i0 < subobj0.Count;i0++){
						// Each slot gets its own new JobInfo before its fields are written, so no
						// two jobs share an instance.
						info.user.jobs[i0] = new JobInfo();
						// Each element is indexed by key as a JSON object without a type check.
						// The four stats are read with Convert.ToInt32, so a fractional number
						// such as 2.5 is rounded to the nearest even integer, giving 2.
						var subobj1 = subobj0[i0] as System.Collections.IDictionary;
						{
							//--- hp ---
							info.user.jobs[i0].hp = Convert.ToInt32(subobj1["hp"]);
							//--- atkp ---
							info.user.jobs[i0].atkp = Convert.ToInt32(subobj1["atkp"]);
							//--- intp ---
							info.user.jobs[i0].intp = Convert.ToInt32(subobj1["intp"]);
							//--- mndp ---
							info.user.jobs[i0].mndp = Convert.ToInt32(subobj1["mndp"]);
						}
					}
				}
				//--- deck_max_per_arthur ---
				info.user.deck_max_per_arthur = Convert.ToInt32(obj["deck_max_per_arthur"]);
				//--- tag_name ---
				info.user.tag_name = (string) obj["tag_name"];
				//--- support_deck_set_card_num ---
				info.user.support_deck_set_card_num = Convert.ToInt32(obj["support_deck_set_card_num"]);
				//--- bridgeid ---
				info.user.bridgeid = (string) obj["bridgeid"];
				//--- buddy_num ---
				info.user.buddy_num = Convert.ToInt32(obj["buddy_num"]);
				//--- buddy_max ---
				info.user.buddy_max = Convert.ToInt32(obj["buddy_max"]);
			}
			// result_rewards is the first of several lists that share the ResultRewardInfo shape.
			// That shape is a reward object (type, num, reward_typeid, card_lv, card_fame,
			// card_love, card_skill_lv), a uniqid array, is_new, auto_fusion_used,
			// auto_loveup_used and an add list. Like every list in this method, it is skipped when
			// the key holds no array or an empty one, and info.result_rewards then keeps its
			// previous value.
			var obj1 = data_obj["result_rewards"] as IList;
			if ((obj1 != null) && (obj1.Count > 0)) {
				// The length matches the JSON array. For example, three entries give
				// ResultRewardInfo[3], filled at indexes 0, 1 and 2 in array order.
				info.result_rewards = new ResultRewardInfo[obj1.Count];
				for (int i0 = 0;i0 < obj1.Count;i0++){
					info.result_rewards[i0] = new ResultRewardInfo();
					// obj2 is this entry's dictionary. It stays in use after the inner block for
					// uniqid, is_new, the two auto_* counters and add, which sit beside reward at
					// the same level.
					var obj2 = obj1[i0] as System.Collections.IDictionary;
					{
					// Every entry must carry a reward object. Inside it, card_lv and card_fame are
					// narrowed to short, so values above 32767 or below -32768 throw
					// OverflowException. type, num, reward_typeid and card_love are 32-bit ints.
					var obj3 = obj2["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.result_rewards[i0].reward.type = Convert.ToInt32(obj3["type"]);
						//--- num ---
						info.result_rewards[i0].reward.num = Convert.ToInt32(obj3["num"]);
						//--- reward_typeid ---
						info.result_rewards[i0].reward.reward_typeid = Convert.ToInt32(obj3["reward_typeid"]);
						//--- card_lv ---
						info.result_rewards[i0].reward.card_lv = Convert.ToInt16(obj3["card_lv"]);
						//--- card_fame ---
						info.result_rewards[i0].reward.card_fame = Convert.ToInt16(obj3["card_fame"]);
						//--- card_love ---
						info.result_rewards[i0].reward.card_love = Convert.ToInt32(obj3["card_love"]);
						//--- card_skill_lv ---
						var obj4 = obj3["card_skill_lv"] as IList;
						// card_skill_lv is copied into a short[] only when the array has at least
						// one element. For example, [3, 1] becomes short[2] holding 3 and 1, while
						// [] leaves the field untouched.
						if ((obj4 != null) && (obj4.Count > 0)) {
							info.result_rewards[i0].reward.card_skill_lv = new short[obj4.Count];
							for (int i1 = 0;i1 < obj4.Count;i1++){
								info.result_rewards[i0].reward.card_skill_lv[i1] = Convert.ToInt16(obj4[i1]);
							}
						}
					}
					//--- uniqid ---
					var obj5 = obj2["uniqid"] as IList;
					// uniqid values are converted to long, so each id may use the full 64-bit
					// range. The array is sized from the JSON count; for example, [101, 102] gives
					// long[2] holding 101 and 102.
					if ((obj5 != null) && (obj5.Count > 0)) {
						info.result_rewards[i0].uniqid = new long[obj5.Count];
						for (int i1 = 0;i1 < obj5.Count;i1++){
							info.result_rewards[i0].uniqid[i1] = Convert.ToInt64(obj5[i1]);
						}
					}
					//--- is_new ---
					info.result_rewards[i0].is_new = Convert.ToSByte(obj2["is_new"]);
					//--- auto_fusion_used ---
					info.result_rewards[i0].auto_fusion_used = Convert.ToInt32(obj2["auto_fusion_used"]);
					//--- auto_loveup_used ---
					info.result_rewards[i0].auto_loveup_used = Convert.ToInt32(obj2["auto_loveup_used"]);
					//--- add ---
					var obj6 = obj2["add"] as IList;
					// add holds AddResultRewardInfo entries, which carry only a reward object and
					// is_new. None of uniqid, auto_fusion_used or auto_loveup_used is read for
					// them.
					if ((obj6 != null) && (obj6.Count > 0)) {
						info.result_rewards[i0].add = new AddResultRewardInfo[obj6.Count];
						for (int i1 = 0;i1 < obj6.Count;i1++){
							// A new AddResultRewardInfo per element keeps each add slot
							// independent of its siblings.
							info.result_rewards[i0].add[i1] = new AddResultRewardInfo();
							var obj7 = obj6[i1] as System.Collections.IDictionary;
							{
							// The reward shape matches the parent entry's reward but is read from
							// this add element's own reward object, with card_lv and card_fame
							// again narrowed to short.
							var obj8 = obj7["reward"] as System.Collections.IDictionary;
								//--- type ---
								info.result_rewards[i0].add[i1].reward.type = Convert.ToInt32(obj8["type"]);
								//--- num ---
								info.result_rewards[i0].add[i1].reward.num = Convert.ToInt32(obj8["num"]);
								//--- reward_typeid ---
								info.result_rewards[i0].add[i1].reward.reward_typeid = Convert.ToInt32(obj8["reward_typeid"]);
								//--- card_lv ---
								info.result_rewards[i0].add[i1].reward.card_lv = Convert.ToInt16(obj8["card_lv"]);
								//--- card_fame ---
								info.result_rewards[i0].add[i1].reward.card_fame = Convert.ToInt16(obj8["card_fame"]);
								//--- card_love ---
								info.result_rewards[i0].add[i1].reward.card_love = Convert.ToInt32(obj8["card_love"]);
								//--- card_skill_lv ---
								var obj9 = obj8["card_skill_lv"] as IList;
								// Third nesting level. The counter is i2 because i0 and i1 are
								// still in scope from the enclosing loops, and C# rejects a local
								// whose name an enclosing scope already declares.
								if ((obj9 != null) && (obj9.Count > 0)) {
									info.result_rewards[i0].add[i1].reward.card_skill_lv = new short[obj9.Count];
									for (int i2 = 0;i2 < obj9.Count;i2++){
										// Each skill level is converted on its own, so a single
										// out-of-range value such as 40000 throws even when the
										// other elements would fit.
										info.result_rewards[i0].add[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj9[i2]);
									}
								}
							}
							//--- is_new ---
							info.result_rewards[i0].add[i1].is_new = Convert.ToSByte(obj7["is_new"]);
						}
					}
				}
			}
			// clear_rewards repeats the result_rewards walk key for key and writes into
			// info.clear_rewards. Any change to the ResultRewardInfo layout has to be repeated in
			// every block in this method that reads one.
			var obj10 = data_obj["clear_rewards"] as IList;
			if ((obj10 != null) && (obj10.Count > 0)) {
				info.clear_rewards = new ResultRewardInfo[obj10.Count];
				for (int i0 = 0;i0 < obj10.Count;i0++){
					info.clear_rewards[i0] = new ResultRewardInfo();
					// Entries are read strictly in array order, so info.clear_rewards[k] always
					// matches the k-th JSON entry.
					var obj11 = obj10[i0] as System.Collections.IDictionary;
					{
					// Same reward object as in result_rewards: three ints, two shorts, card_love
					// as an int, then the optional skill list.
					var obj12 = obj11["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.clear_rewards[i0].reward.type = Convert.ToInt32(obj12["type"]);
						//--- num ---
						info.clear_rewards[i0].reward.num = Convert.ToInt32(obj12["num"]);
						//--- reward_typeid ---
						info.clear_rewards[i0].reward.reward_typeid = Convert.ToInt32(obj12["reward_typeid"]);
						//--- card_lv ---
						info.clear_rewards[i0].reward.card_lv = Convert.ToInt16(obj12["card_lv"]);
						//--- card_fame ---
						info.clear_rewards[i0].reward.card_fame = Convert.ToInt16(obj12["card_fame"]);
						//--- card_love ---
						info.clear_rewards[i0].reward.card_love = Convert.ToInt32(obj12["card_love"]);
						//--- card_skill_lv ---
						var obj13 = obj12["card_skill_lv"] as IList;
						// An absent or empty card_skill_lv leaves this reward's array as it was;
						// one element, e.g. [5], gives short[1] holding 5.
						if ((obj13 != null) && (obj13.Count > 0)) {
							info.clear_rewards[i0].reward.card_skill_lv = new short[obj13.Count];
							for (int i1 = 0;i1 < obj13.Count;i1++){
								info.clear_rewards[i0].reward.card_skill_lv[i1] = Convert.ToInt16(obj13[i1]);
							}
						}
					}
					//--- uniqid ---
					var obj14 = obj11["uniqid"] as IList;
					// uniqid for a clear reward follows the same rule: 64-bit values, array
					// allocated only when the JSON array is non-empty.
					if ((obj14 != null) && (obj14.Count > 0)) {
						info.clear_rewards[i0].uniqid = new long[obj14.Count];
						for (int i1 = 0;i1 < obj14.Count;i1++){
							info.clear_rewards[i0].uniqid[i1] = Convert.ToInt64(obj14[i1]);
						}
					}
					//--- is_new ---
					info.clear_rewards[i0].is_new = Convert.ToSByte(obj11["is_new"]);
					//--- auto_fusion_used ---
					info.clear_rewards[i0].auto_fusion_used = Convert.ToInt32(obj11["auto_fusion_used"]);
					//--- auto_loveup_used ---
					info.clear_rewards[i0].auto_loveup_used = Convert.ToInt32(obj11["auto_loveup_used"]);
					//--- add ---
					var obj15 = obj11["add"] as IList;
					// The add list for a clear reward, read exactly like the one under
					// result_rewards.
					if ((obj15 != null) && (obj15.Count > 0)) {
						info.clear_rewards[i0].add = new AddResultRewardInfo[obj15.Count];
						for (int i1 = 0;i1 < obj15.Count;i1++){
							info.clear_rewards[i0].add[i1] = new AddResultRewardInfo();
							var obj16 = obj15[i1] as System.Collections.IDictionary;
							{
							// This is the add element's own reward object, not the parent entry's.
							var obj17 = obj16["reward"] as System.Collections.IDictionary;
								//--- type ---
								info.clear_rewards[i0].add[i1].reward.type = Convert.ToInt32(obj17["type"]);
								//--- num ---
								info.clear_rewards[i0].add[i1].reward.num = Convert.ToInt32(obj17["num"]);
								//--- reward_typeid ---
								info.clear_rewards[i0].add[i1].reward.reward_typeid = Convert.ToInt32(obj17["reward_typeid"]);
								//--- card_lv ---
								info.clear_rewards[i0].add[i1].reward.card_lv = Convert.ToInt16(obj17["card_lv"]);
								//--- card_fame ---
								info.clear_rewards[i0].add[i1].reward.card_fame = Convert.ToInt16(obj17["card_fame"]);
								//--- card_love ---
								info.clear_rewards[i0].add[i1].reward.card_love = Convert.ToInt32(obj17["card_love"]);
								//--- card_skill_lv ---
								var obj18 = obj17["card_skill_lv"] as IList;
								// card_skill_lv at the add level, with i2 as the counter because
								// i0 and i1 belong to the outer loops.
								if ((obj18 != null) && (obj18.Count > 0)) {
									info.clear_rewards[i0].add[i1].reward.card_skill_lv = new short[obj18.Count];
									for (int i2 = 0;i2 < obj18.Count;i2++){
										info.clear_rewards[i0].add[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj18[i2]);
									}
								}
							}
							//--- is_new ---
							info.clear_rewards[i0].add[i1].is_new = Convert.ToSByte(obj16["is_new"]);
						}
					}
				}
			}
			// fame_rewards uses ExResultRewardInfo. Each JSON entry wraps a result_reward object
			// of the ResultRewardInfo shape and adds arthur_type (sbyte) and
			// ex_teambattle_reward_type (int) at the entry level. The wrapped object is copied
			// into info.fame_rewards[i0].result_reward. The two outer fields are read last, only
			// after the whole nested reward, including its add list, has been copied.
			var obj19 = data_obj["fame_rewards"] as IList;
			if ((obj19 != null) && (obj19.Count > 0)) {
				info.fame_rewards = new ExResultRewardInfo[obj19.Count];
				for (int i0 = 0;i0 < obj19.Count;i0++){
					// Each slot gets a new ExResultRewardInfo before its result_reward member is
					// written.
					info.fame_rewards[i0] = new ExResultRewardInfo();
					var obj20 = obj19[i0] as System.Collections.IDictionary;
					// Every fame entry must contain result_reward as an object. reward, uniqid,
					// is_new, both auto_* counters and add are looked up inside it, not on the
					// outer entry held in obj20.
					var obj21 = obj20["result_reward"] as System.Collections.IDictionary;
					{
					// The reward object is one level deeper than in result_rewards: entry, then
					// result_reward, then reward.
					var obj22 = obj21["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.fame_rewards[i0].result_reward.reward.type = Convert.ToInt32(obj22["type"]);
						//--- num ---
						info.fame_rewards[i0].result_reward.reward.num = Convert.ToInt32(obj22["num"]);
						//--- reward_typeid ---
						info.fame_rewards[i0].result_reward.reward.reward_typeid = Convert.ToInt32(obj22["reward_typeid"]);
						//--- card_lv ---
						info.fame_rewards[i0].result_reward.reward.card_lv = Convert.ToInt16(obj22["card_lv"]);
						//--- card_fame ---
						info.fame_rewards[i0].result_reward.reward.card_fame = Convert.ToInt16(obj22["card_fame"]);
						//--- card_love ---
						info.fame_rewards[i0].result_reward.reward.card_love = Convert.ToInt32(obj22["card_love"]);
						//--- card_skill_lv ---
						var obj23 = obj22["card_skill_lv"] as IList;
						// An empty skill list inside the wrapped reward leaves that short[]
						// untouched, as elsewhere.
						if ((obj23 != null) && (obj23.Count > 0)) {
							info.fame_rewards[i0].result_reward.reward.card_skill_lv = new short[obj23.Count];
							for (int i1 = 0;i1 < obj23.Count;i1++){
								info.fame_rewards[i0].result_reward.reward.card_skill_lv[i1] = Convert.ToInt16(obj23[i1]);
							}
						}
					}
					//--- uniqid ---
					var obj24 = obj21["uniqid"] as IList;
					// uniqid is taken from result_reward, so ids placed on the outer entry would
					// not be read.
					if ((obj24 != null) && (obj24.Count > 0)) {
						info.fame_rewards[i0].result_reward.uniqid = new long[obj24.Count];
						for (int i1 = 0;i1 < obj24.Count;i1++){
							info.fame_rewards[i0].result_reward.uniqid[i1] = Convert.ToInt64(obj24[i1]);
						}
					}
					//--- is_new ---
					info.fame_rewards[i0].result_reward.is_new = Convert.ToSByte(obj21["is_new"]);
					//--- auto_fusion_used ---
					info.fame_rewards[i0].result_reward.auto_fusion_used = Convert.ToInt32(obj21["auto_fusion_used"]);
					//--- auto_loveup_used ---
					info.fame_rewards[i0].result_reward.auto_loveup_used = Convert.ToInt32(obj21["auto_loveup_used"]);
					//--- add ---
					var obj25 = obj21["add"] as IList;
					// The wrapped add list, read exactly like the one in result_rewards.
					if ((obj25 != null) && (obj25.Count > 0)) {
						info.fame_rewards[i0].result_reward.add = new AddResultRewardInfo[obj25.Count];
						for (int i1 = 0;i1 < obj25.Count;i1++){
							info.fame_rewards[i0].result_reward.add[i1] = new AddResultRewardInfo();
							var obj26 = obj25[i1] as System.Collections.IDictionary;
							{
							// The reward belongs to the add element; its card_lv and card_fame
							// throw OverflowException beyond the short range.
							var obj27 = obj26["reward"] as System.Collections.IDictionary;
								//--- type ---
								info.fame_rewards[i0].result_reward.add[i1].reward.type = Convert.ToInt32(obj27["type"]);
								//--- num ---
								info.fame_rewards[i0].result_reward.add[i1].reward.num = Convert.ToInt32(obj27["num"]);
								//--- reward_typeid ---
								info.fame_rewards[i0].result_reward.add[i1].reward.reward_typeid = Convert.ToInt32(obj27["reward_typeid"]);
								//--- card_lv ---
								info.fame_rewards[i0].result_reward.add[i1].reward.card_lv = Convert.ToInt16(obj27["card_lv"]);
								//--- card_fame ---
								info.fame_rewards[i0].result_reward.add[i1].reward.card_fame = Convert.ToInt16(obj27["card_fame"]);
								//--- card_love ---
								info.fame_rewards[i0].result_reward.add[i1].reward.card_love = Convert.ToInt32(obj27["card_love"]);
								//--- card_skill_lv ---
								var obj28 = obj27["card_skill_lv"] as IList;
								// The skill list of the add element's reward, sized from its JSON
								// count.
								if ((obj28 != null) && (obj28.Count > 0)) {
									info.fame_rewards[i0].result_reward.add[i1].reward.card_skill_lv = new short[obj28.Count];
									for (int i2 = 0;i2 < obj28.Count;i2++){
										info.fame_rewards[i0].result_reward.add[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj28[i2]);
									}
								}
							}
							//--- is_new ---
							info.fame_rewards[i0].result_reward.add[i1].is_new = Convert.ToSByte(obj26["is_new"]);
						}
					}
					//--- arthur_type ---
					info.fame_rewards[i0].arthur_type = Convert.ToSByte(obj20["arthur_type"]);
					//--- ex_teambattle_reward_type ---
					info.fame_rewards[i0].ex_teambattle_reward_type = Convert.ToInt32(obj20["ex_teambattle_reward_type"]);
				}
			}
			// host_rewards mirrors fame_rewards field for field, including the wrapped
			// result_reward and the outer arthur_type and ex_teambattle_reward_type, and writes
			// into info.host_rewards.
			var obj29 = data_obj["host_rewards"] as IList;
			if ((obj29 != null) && (obj29.Count > 0)) {
				info.host_rewards = new ExResultRewardInfo[obj29.Count];
				for (int i0 = 0;i0 < obj29.Count;i0++){
					info.host_rewards[i0] = new ExResultRewardInfo();
					var obj30 = obj29[i0] as System.Collections.IDictionary;
					// obj31 is the inner result_reward. obj30 stays in use afterwards for the two
					// outer fields read once the inner reward and add list are done.
					var obj31 = obj30["result_reward"] as System.Collections.IDictionary;
					{
					// The reward object inside the wrapped result_reward, with the same six scalar
					// fields as every other reward.
					var obj32 = obj31["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.host_rewards[i0].result_reward.reward.type = Convert.ToInt32(obj32["type"]);
						//--- num ---
						info.host_rewards[i0].result_reward.reward.num = Convert.ToInt32(obj32["num"]);
						//--- reward_typeid ---
						info.host_rewards[i0].result_reward.reward.reward_typeid = Convert.ToInt32(obj32["reward_typeid"]);
						//--- card_lv ---
						info.host_rewards[i0].result_reward.reward.card_lv = Convert.ToInt16(obj32["card_lv"]);
						//--- card_fame ---
						info.host_rewards[i0].result_reward.reward.card_fame = Convert.ToInt16(obj32["card_fame"]);
						//--- card_love ---
						info.host_rewards[i0].result_reward.reward.card_love = Convert.ToInt32(obj32["card_love"]);
						//--- card_skill_lv ---
						var obj33 = obj32["card_skill_lv"] as IList;
						// The skill levels of this reward, copied into a short[] only when the
						// JSON array is non-empty.
						if ((obj33 != null) && (obj33.Count > 0)) {
							info.host_rewards[i0].result_reward.reward.card_skill_lv = new short[obj33.Count];
							for (int i1 = 0;i1 < obj33.Count;i1++){
								info.host_rewards[i0].result_reward.reward.card_skill_lv[i1] = Convert.ToInt16(obj33[i1]);
							}
						}
					}
					//--- uniqid ---
					var obj34 = obj31["uniqid"] as IList;
					// 64-bit unique ids of the wrapped reward.
					if ((obj34 != null) && (obj34.Count > 0)) {
						info.host_rewards[i0].result_reward.uniqid = new long[obj34.Count];
						for (int i1 = 0;i1 < obj34.Count;i1++){
							info.host_rewards[i0].result_reward.uniqid[i1] = Convert.ToInt64(obj34[i1]);
						}
					}
					//--- is_new ---
					info.host_rewards[i0].result_reward.is_new = Convert.ToSByte(obj31["is_new"]);
					//--- auto_fusion_used ---
					info.host_rewards[i0].result_reward.auto_fusion_used = Convert.ToInt32(obj31["auto_fusion_used"]);
					//--- auto_loveup_used ---
					info.host_rewards[i0].result_reward.auto_loveup_used = Convert.ToInt32(obj31["auto_loveup_used"]);
					//--- add ---
					var obj35 = obj31["add"] as IList;
					// The add list of the wrapped reward, each element carrying only reward and
					// is_new.
					if ((obj35 != null) && (obj35.Count > 0)) {
						info.host_rewards[i0].result_reward.add = new AddResultRewardInfo[obj35.Count];
						for (int i1 = 0;i1 < obj35.Count;i1++){
							info.host_rewards[i0].result_reward.add[i1] = new AddResultRewardInfo();
							var obj36 = obj35[i1] as System.Collections.IDictionary;
							{
							var obj37 = obj36["reward"] as System.Collections.IDictionary;
								//--- type ---
								info.host_rewards[i0].result_reward.add[i1].reward.type = Convert.ToInt32(obj37["type"]);
								//--- num ---
								info.host_rewards[i0].result_reward.add[i1].reward.num = Convert.ToInt32(obj37["num"]);
								//--- reward_typeid ---
								info.host_rewards[i0].result_reward.add[i1].reward.reward_typeid = Convert.ToInt32(obj37["reward_typeid"]);
								//--- card_lv ---
								info.host_rewards[i0].result_reward.add[i1].reward.card_lv = Convert.ToInt16(obj37["card_lv"]);
								//--- card_fame ---
								info.host_rewards[i0].result_reward.add[i1].reward.card_fame = Convert.ToInt16(obj37["card_fame"]);
								//--- card_love ---
								info.host_rewards[i0].result_reward.add[i1].reward.card_love = Convert.ToInt32(obj37["card_love"]);
								//--- card_skill_lv ---
								var obj38 = obj37["card_skill_lv"] as IList;
								// Add-level skill list for host rewards, counter i2 for the third
								// level.
								if ((obj38 != null) && (obj38.Count > 0)) {
									info.host_rewards[i0].result_reward.add[i1].reward.card_skill_lv = new short[obj38.Count];
									for (int i2 = 0;i2 < obj38.Count;i2++){
										info.host_rewards[i0].result_reward.add[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj38[i2]);
									}
								}
							}
							//--- is_new ---
							info.host_rewards[i0].result_reward.add[i1].is_new = Convert.ToSByte(obj36["is_new"]);
						}
					}
					//--- arthur_type ---
					info.host_rewards[i0].arthur_type = Convert.ToSByte(obj30["arthur_type"]);
					//--- ex_teambattle_reward_type ---
					info.host_rewards[i0].ex_teambattle_reward_type = Convert.ToInt32(obj30["ex_teambattle_reward_type"]);
				}
			}
			// score_rewards returns to the plain ResultRewardInfo shape, with no result_reward
			// wrapper and no arthur_type, and writes into info.score_rewards.
			var obj39 = data_obj["score_rewards"] as IList;
			if ((obj39 != null) && (obj39.Count > 0)) {
				info.score_rewards = new ResultRewardInfo[obj39.Count];
				for (int i0 = 0;i0 < obj39.Count;i0++){
					info.score_rewards[i0] = new ResultRewardInfo();
					// Each entry is a JSON object holding reward, uniqid, is_new, the auto_*
					// counters and add directly.
					var obj40 = obj39[i0] as System.Collections.IDictionary;
					{
					// The reward object of a score reward, read with the same conversions as every
					// other reward.
					var obj41 = obj40["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.score_rewards[i0].reward.type = Convert.ToInt32(obj41["type"]);
						//--- num ---
						info.score_rewards[i0].reward.num = Convert.ToInt32(obj41["num"]);
						//--- reward_typeid ---
						info.score_rewards[i0].reward.reward_typeid = Convert.ToInt32(obj41["reward_typeid"]);
						//--- card_lv ---
						info.score_rewards[i0].reward.card_lv = Convert.ToInt16(obj41["card_lv"]);
						//--- card_fame ---
						info.score_rewards[i0].reward.card_fame = Convert.ToInt16(obj41["card_fame"]);
						//--- card_love ---
						info.score_rewards[i0].reward.card_love = Convert.ToInt32(obj41["card_love"]);
						//--- card_skill_lv ---
						var obj42 = obj41["card_skill_lv"] as IList;
						// Skill levels of the score reward; [] leaves the short[] untouched.
						if ((obj42 != null) && (obj42.Count > 0)) {
							info.score_rewards[i0].reward.card_skill_lv = new short[obj42.Count];
							for (int i1 = 0;i1 < obj42.Count;i1++){
								info.score_rewards[i0].reward.card_skill_lv[i1] = Convert.ToInt16(obj42[i1]);
							}
						}
					}
					//--- uniqid ---
					var obj43 = obj40["uniqid"] as IList;
					// Unique ids of the score reward as long values.
					if ((obj43 != null) && (obj43.Count > 0)) {
						info.score_rewards[i0].uniqid = new long[obj43.Count];
						for (int i1 = 0;i1 < obj43.Count;i1++){
							info.score_rewards[i0].uniqid[i1] = Convert.ToInt64(obj43[i1]);
						}
					}
					//--- is_new ---
					info.score_rewards[i0].is_new = Convert.ToSByte(obj40["is_new"]);
					//--- auto_fusion_used ---
					info.score_rewards[i0].auto_fusion_used = Convert.ToInt32(obj40["auto_fusion_used"]);
					//--- auto_loveup_used ---
					info.score_rewards[i0].auto_loveup_used = Convert.ToInt32(obj40["auto_loveup_used"]);
					//--- add ---
					var obj44 = obj40["add"] as IList;
					// Add list of the score reward.
					if ((obj44 != null) && (obj44.Count > 0)) {
						info.score_rewards[i0].add = new AddResultRewardInfo[obj44.Count];
						for (int i1 = 0;i1 < obj44.Count;i1++){
							info.score_rewards[i0].add[i1] = new AddResultRewardInfo();
							var obj45 = obj44[i1] as System.Collections.IDictionary;
							{
							// The add element's reward object.
							var obj46 = obj45["reward"] as System.Collections.IDictionary;
								//--- type ---
								info.score_rewards[i0].add[i1].reward.type = Convert.ToInt32(obj46["type"]);
								//--- num ---
								info.score_rewards[i0].add[i1].reward.num = Convert.ToInt32(obj46["num"]);
								//--- reward_typeid ---
								info.score_rewards[i0].add[i1].reward.reward_typeid = Convert.ToInt32(obj46["reward_typeid"]);
								//--- card_lv ---
								info.score_rewards[i0].add[i1].reward.card_lv = Convert.ToInt16(obj46["card_lv"]);
								//--- card_fame ---
								info.score_rewards[i0].add[i1].reward.card_fame = Convert.ToInt16(obj46["card_fame"]);
								//--- card_love ---
								info.score_rewards[i0].add[i1].reward.card_love = Convert.ToInt32(obj46["card_love"]);
								//--- card_skill_lv ---
								var obj47 = obj46["card_skill_lv"] as IList;
								// Add-level skill list.
								if ((obj47 != null) && (obj47.Count > 0)) {
									info.score_rewards[i0].add[i1].reward.card_skill_lv = new short[obj47.Count];
									for (int i2 = 0;i2 < obj47.Count;i2++){
										info.score_rewards[i0].add[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj47[i2]);
									}
								}
							}
							//--- is_new ---
							info.score_rewards[i0].add[i1].is_new = Convert.ToSByte(obj45["is_new"]);
						}
					}
				}
			}
			// challenge_rewards entries hold idx, message and is_in_present_box, then a list
			// stored under the key reward. Each element of that list is a full ResultRewardInfo
			// with its own inner reward object, so the key reward appears at two depths with
			// different types: an array here and an object one level down.
			var obj48 = data_obj["challenge_rewards"] as IList;
			if ((obj48 != null) && (obj48.Count > 0)) {
				info.challenge_rewards = new ChallengeResultRewardInfo[obj48.Count];
				for (int i0 = 0;i0 < obj48.Count;i0++){
					info.challenge_rewards[i0] = new ChallengeResultRewardInfo();
					// message uses a string cast rather than Convert, so a JSON null gives null
					// and a JSON number throws InvalidCastException. is_in_present_box is narrowed
					// to sbyte.
					var obj49 = obj48[i0] as System.Collections.IDictionary;
					{
						//--- idx ---
						info.challenge_rewards[i0].idx = Convert.ToInt32(obj49["idx"]);
						//--- message ---
						info.challenge_rewards[i0].message = (string) obj49["message"];
						//--- is_in_present_box ---
						info.challenge_rewards[i0].is_in_present_box = Convert.ToSByte(obj49["is_in_present_box"]);
						//--- reward ---
						var obj50 = obj49["reward"] as IList;
						// At this level reward is an array, unlike the single object inside each
						// of its elements. A missing or empty array leaves
						// challenge_rewards[i0].reward untouched.
						if ((obj50 != null) && (obj50.Count > 0)) {
							info.challenge_rewards[i0].reward = new ResultRewardInfo[obj50.Count];
							for (int i1 = 0;i1 < obj50.Count;i1++){
								// Each element becomes a separate ResultRewardInfo, indexed by i1
								// in the order of the JSON array.
								info.challenge_rewards[i0].reward[i1] = new ResultRewardInfo();
								var obj51 = obj50[i1] as System.Collections.IDictionary;
								{
								// The element's own reward object, the object-valued reward one
								// level below the array-valued one.
								var obj52 = obj51["reward"] as System.Collections.IDictionary;
									//--- type ---
									info.challenge_rewards[i0].reward[i1].reward.type = Convert.ToInt32(obj52["type"]);
									//--- num ---
									info.challenge_rewards[i0].reward[i1].reward.num = Convert.ToInt32(obj52["num"]);
									//--- reward_typeid ---
									info.challenge_rewards[i0].reward[i1].reward.reward_typeid = Convert.ToInt32(obj52["reward_typeid"]);
									//--- card_lv ---
									info.challenge_rewards[i0].reward[i1].reward.card_lv = Convert.ToInt16(obj52["card_lv"]);
									//--- card_fame ---
									info.challenge_rewards[i0].reward[i1].reward.card_fame = Convert.ToInt16(obj52["card_fame"]);
									//--- card_love ---
									info.challenge_rewards[i0].reward[i1].reward.card_love = Convert.ToInt32(obj52["card_love"]);
									//--- card_skill_lv ---
									var obj53 = obj52["card_skill_lv"] as IList;
									// Third level: skill levels of the element's reward, counter
									// i2.
									if ((obj53 != null) && (obj53.Count > 0)) {
										info.challenge_rewards[i0].reward[i1].reward.card_skill_lv = new short[obj53.Count];
										for (int i2 = 0;i2 < obj53.Count;i2++){
											info.challenge_rewards[i0].reward[i1].reward.card_skill_lv[i2] = Convert.ToInt16(obj53[i2]);
										}
									}
								}
								//--- uniqid ---
								var obj54 = obj51["uniqid"] as IList;
								// Unique ids of this challenge reward element, also at the third
								// level.
								if ((obj54 != null) && (obj54.Count > 0)) {
									info.challenge_rewards[i0].reward[i1].uniqid = new long[obj54.Count];
									for (int i2 = 0;i2 < obj54.Count;i2++){
										info.challenge_rewards[i0].reward[i1].uniqid[i2] = Convert.ToInt64(obj54[i2]);
									}
								}
								//--- is_new ---
								info.challenge_rewards[i0].reward[i1].is_new = Convert.ToSByte(obj51["is_new"]);
								//--- auto_fusion_used ---
								info.challenge_rewards[i0].reward[i1].auto_fusion_used = Convert.ToInt32(obj51["auto_fusion_used"]);
								//--- auto_loveup_used ---
								info.challenge_rewards[i0].reward[i1].auto_loveup_used = Convert.ToInt32(obj51["auto_loveup_used"]);
								//--- add ---
								var obj55 = obj51["add"] as IList;
								// The add list of a challenge reward element.
								if ((obj55 != null) && (obj55.Count > 0)) {
									info.challenge_rewards[i0].reward[i1].add = new AddResultRewardInfo[obj55.Count];
									for (int i2 = 0;i2 < obj55.Count;i2++){
										info.challenge_rewards[i0].reward[i1].add[i2] = new AddResultRewardInfo();
										var obj56 = obj55[i2] as System.Collections.IDictionary;
										{
										// The add element's reward object, four dictionaries below
										// the top-level data object.
										var obj57 = obj56["reward"] as System.Collections.IDictionary;
											//--- type ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.type = Convert.ToInt32(obj57["type"]);
											//--- num ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.num = Convert.ToInt32(obj57["num"]);
											//--- reward_typeid ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.reward_typeid = Convert.ToInt32(obj57["reward_typeid"]);
											//--- card_lv ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.card_lv = Convert.ToInt16(obj57["card_lv"]);
											//--- card_fame ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.card_fame = Convert.ToInt16(obj57["card_fame"]);
											//--- card_love ---
											info.challenge_rewards[i0].reward[i1].add[i2].reward.card_love = Convert.ToInt32(obj57["card_love"]);
											//--- card_skill_lv ---
											var obj58 = obj57["card_skill_lv"] as IList;
											// Deepest level of this section. The counter is i3
											// because i0 through i2 are taken by the enclosing
											// loops.
											if ((obj58 != null) && (obj58.Count > 0)) {
												info.challenge_rewards[i0].reward[i1].add[i2].reward.card_skill_lv = new short[obj58.Count];
												for (int i3 = 0;i3 < obj58.Count;i3++){
													info.challenge_rewards[i0].reward[i1].add[i2].reward.card_skill_lv[i3] = Convert.ToInt16(obj58[i3]);
												}
											}
										}
										//--- is_new ---
										info.challenge_rewards[i0].reward[i1].add[i2].is_new = Convert.ToSByte(obj56["is_new"]);
									}
								}
							}
						}
					}
				}
			}
			// deck_cards maps each JSON card onto CardInfo. That means a 64-bit uniqid, int level,
			// experience and stat values, an sbyte is_lock, a short[] skill_lv and a passive list.
			// create_time goes through Convert.ToInt32, so it must fit in a signed 32-bit integer,
			// up to 2147483647.
			var obj59 = data_obj["deck_cards"] as IList;
			if ((obj59 != null) && (obj59.Count > 0)) {
				info.deck_cards = new CardInfo[obj59.Count];
				for (int i0 = 0;i0 < obj59.Count;i0++){
					info.deck_cards[i0] = new CardInfo();
					// Every element is read as a JSON object, with the key order of the JSON
					// irrelevant since each field is fetched by name.
					var obj60 = obj59[i0] as System.Collections.IDictionary;
					{
						//--- uniqid ---
						info.deck_cards[i0].uniqid = Convert.ToInt64(obj60["uniqid"]);
						//--- cardid ---
						info.deck_cards[i0].cardid = Convert.ToInt32(obj60["cardid"]);
						//--- lv ---
						info.deck_cards[i0].lv = Convert.ToInt32(obj60["lv"]);
						//--- lv_max ---
						info.deck_cards[i0].lv_max = Convert.ToInt32(obj60["lv_max"]);
						//--- exp ---
						info.deck_cards[i0].exp = Convert.ToInt32(obj60["exp"]);
						//--- love ---
						info.deck_cards[i0].love = Convert.ToInt32(obj60["love"]);
						//--- skill_lv ---
						var obj61 = obj60["skill_lv"] as IList;
						// skill_lv is copied only when non-empty. For example, [1, 2, 3] gives
						// short[3] holding 1, 2 and 3 at the same indexes.
						if ((obj61 != null) && (obj61.Count > 0)) {
							info.deck_cards[i0].skill_lv = new short[obj61.Count];
							for (int i1 = 0;i1 < obj61.Count;i1++){
								info.deck_cards[i0].skill_lv[i1] = Convert.ToInt16(obj61[i1]);
							}
						}
						//--- hp ---
						info.deck_cards[i0].hp = Convert.ToInt32(obj60["hp"]);
						//--- atkp ---
						info.deck_cards[i0].atkp = Convert.ToInt32(obj60["atkp"]);
						//--- intp ---
						info.deck_cards[i0].intp = Convert.ToInt32(obj60["intp"]);
						//--- mndp ---
						info.deck_cards[i0].mndp = Convert.ToInt32(obj60["mndp"]);
						//--- next_lv_exp ---
						info.deck_cards[i0].next_lv_exp = Convert.ToInt32(obj60["next_lv_exp"]);
						//--- now_lv_exp ---
						info.deck_cards[i0].now_lv_exp = Convert.ToInt32(obj60["now_lv_exp"]);
						//--- add_exp ---
						info.deck_cards[i0].add_exp = Convert.ToInt32(obj60["add_exp"]);
						//--- base_add_price ---
						info.deck_cards[i0].base_add_price = Convert.ToInt32(obj60["base_add_price"]);
						//--- is_lock ---
						info.deck_cards[i0].is_lock = Convert.ToSByte(obj60["is_lock"]);
						//--- create_time ---
						info.deck_cards[i0].create_time = Convert.ToInt32(obj60["create_time"]);
						//--- fame ---
						info.deck_cards[i0].fame = Convert.ToInt32(obj60["fame"]);
						//--- slot ---
						info.deck_cards[i0].slot = Convert.ToInt32(obj60["slot"]);
						//--- passive ---
						var obj62 = obj60["passive"] as IList;
						// passive entries carry only hp and atkp here, and any other keys in a
						// passive object are not read. An empty passive array leaves the card's
						// passive field untouched.
						if ((obj62 != null) && (obj62.Count > 0)) {
							info.deck_cards[i0].passive = new PassiveInfo[obj62.Count];
							for (int i1 = 0;i1 < obj62.Count;i1++){
								// One PassiveInfo per JSON element, so passive[k] lines up with
								// the k-th element.
								info.deck_cards[i0].passive[i1] = new PassiveInfo();
								var obj63 = obj62[i1] as System.Collections.IDictionary;
								{
									//--- hp ---
									info.deck_cards[i0].passive[i1].hp = Convert.ToInt32(obj63["hp"]);
									//--- atkp ---
									info.deck_cards[i0].passive[i1].atkp = Convert.ToInt32(obj63["atkp"]);
								}
							}
						}
					}
				}
			}
			// new_cards reads the same CardInfo layout as deck_cards, including skill_lv and
			// passive, into info.new_cards.
			var obj64 = data_obj["new_cards"] as IList;
			if ((obj64 != null) && (obj64.Count > 0)) {
				info.new_cards = new CardInfo[obj64.Count];
				for (int i0 = 0;i0 < obj64.Count;i0++){
					info.new_cards[i0] = new CardInfo();
					// Each new card is a JSON object with the same keys as a deck card.
					var obj65 = obj64[i0] as System.Collections.IDictionary;
					{
						//--- uniqid ---
						info.new_cards[i0].uniqid = Convert.ToInt64(obj65["uniqid"]);
						//--- cardid ---
						info.new_cards[i0].cardid = Convert.ToInt32(obj65["cardid"]);
						//--- lv ---
						info.new_cards[i0].lv = Convert.ToInt32(obj65["lv"]);
						//--- lv_max ---
						info.new_cards[i0].lv_max = Convert.ToInt32(obj65["lv_max"]);
						//--- exp ---
						info.new_cards[i0].exp = Convert.ToInt32(obj65["exp"]);
						//--- love ---
						info.new_cards[i0].love = Convert.ToInt32(obj65["love"]);
						//--- skill_lv ---
						var obj66 = obj65["skill_lv"] as IList;
						// The new card's skill levels, sized from the JSON count.
						if ((obj66 != null) && (obj66.Count > 0)) {
							info.new_cards[i0].skill_lv = new short[obj66.Count];
							for (int i1 = 0;i1 < obj66.Count;i1++){
								info.new_cards[i0].skill_lv[i1] = Convert.ToInt16(obj66[i1]);
							}
						}
						//--- hp ---
						info.new_cards[i0].hp = Convert.ToInt32(obj65["hp"]);
						//--- atkp ---
						info.new_cards[i0].atkp = Convert.ToInt32(obj65["atkp"]);
						//--- intp ---
						info.new_cards[i0].intp = Convert.ToInt32(obj65["intp"]);
						//--- mndp ---
						info.new_cards[i0].mndp = Convert.ToInt32(obj65["mndp"]);
						//--- next_lv_exp ---
						info.new_cards[i0].next_lv_exp = Convert.ToInt32(obj65["next_lv_exp"]);
						//--- now_lv_exp ---
						info.new_cards[i0].now_lv_exp = Convert.ToInt32(obj65["now_lv_exp"]);
						//--- add_exp ---
						info.new_cards[i0].add_exp = Convert.ToInt32(obj65["add_exp"]);
						//--- base_add_price ---
						info.new_cards[i0].base_add_price = Convert.ToInt32(obj65["base_add_price"]);
						//--- is_lock ---
						info.new_cards[i0].is_lock = Convert.ToSByte(obj65["is_lock"]);
						//--- create_time ---
						info.new_cards[i0].create_time = Convert.ToInt32(obj65["create_time"]);
						//--- fame ---
						info.new_cards[i0].fame = Convert.ToInt32(obj65["fame"]);
						//--- slot ---
						info.new_cards[i0].slot = Convert.ToInt32(obj65["slot"]);
						//--- passive ---
						var obj67 = obj65["passive"] as IList;
						// The new card's passive list, with hp and atkp only.
						if ((obj67 != null) && (obj67.Count > 0)) {
							info.new_cards[i0].passive = new PassiveInfo[obj67.Count];
							for (int i1 = 0;i1 < obj67.Count;i1++){
								info.new_cards[i0].passive[i1] = new PassiveInfo();
								var obj68 = obj67[i1] as System.Collections.IDictionary;
								{
									//--- hp ---
									info.new_cards[i0].passive[i1].hp = Convert.ToInt32(obj68["hp"]);
									//--- atkp ---
									info.new_cards[i0].passive[i1].atkp = Convert.ToInt32(obj68["atkp"]);
								}
							}
						}
					}
				}
			}
			// new_stack_cards uses CardStackInfo: cardid and num, then hp, atkp, intp, mndp,
			// add_exp and base_add_price. No uniqid, level or skill data is read for these.
			var obj69 = data_obj["new_stack_cards"] as IList;
			if ((obj69 != null) && (obj69.Count > 0)) {
				info.new_stack_cards = new CardStackInfo[obj69.Count];
				for (int i0 = 0;i0 < obj69.Count;i0++){
					info.new_stack_cards[i0] = new CardStackInfo();
					// All eight fields are ints read with Convert.ToInt32, so a JSON null in any
					// of them becomes 0.
					var obj70 = obj69[i0] as System.Collections.IDictionary;
					{
						//--- cardid ---
						info.new_stack_cards[i0].cardid = Convert.ToInt32(obj70["cardid"]);
						//--- num ---
						info.new_stack_cards[i0].num = Convert.ToInt32(obj70["num"]);
						//--- hp ---
						info.new_stack_cards[i0].hp = Convert.ToInt32(obj70["hp"]);
						//--- atkp ---
						info.new_stack_cards[i0].atkp = Convert.ToInt32(obj70["atkp"]);
						//--- intp ---
						info.new_stack_cards[i0].intp = Convert.ToInt32(obj70["intp"]);
						//--- mndp ---
						info.new_stack_cards[i0].mndp = Convert.ToInt32(obj70["mndp"]);
						//--- add_exp ---
						info.new_stack_cards[i0].add_exp = Convert.ToInt32(obj70["add_exp"]);
						//--- base_add_price ---
						info.new_stack_cards[i0].base_add_price = Convert.ToInt32(obj70["base_add_price"]);
					}
				}
			}
			// new_items entries are ItemInfo: itemid, num and limit_time, followed by an exchange
			// object that every item must carry.
			var obj71 = data_obj["new_items"] as IList;
			if ((obj71 != null) && (obj71.Count > 0)) {
				info.new_items = new ItemInfo[obj71.Count];
				for (int i0 = 0;i0 < obj71.Count;i0++){
					info.new_items[i0] = new ItemInfo();
					// Each item element is indexed by key as a JSON object.
					var obj72 = obj71[i0] as System.Collections.IDictionary;
					{
						//--- itemid ---
						info.new_items[i0].itemid = Convert.ToInt32(obj72["itemid"]);
						//--- num ---
						info.new_items[i0].num = Convert.ToInt32(obj72["num"]);
						//--- limit_time ---
						info.new_items[i0].limit_time = Convert.ToInt32(obj72["limit_time"]);
					// exchange is read as an object without a list check. It holds is_appear_event
					// (sbyte), eventid, need_num and a nested reward object.
					var obj73 = obj72["exchange"] as System.Collections.IDictionary;
						//--- is_appear_event ---
						info.new_items[i0].exchange.is_appear_event = Convert.ToSByte(obj73["is_appear_event"]);
						//--- eventid ---
						info.new_items[i0].exchange.eventid = Convert.ToInt32(obj73["eventid"]);
						//--- need_num ---
						info.new_items[i0].exchange.need_num = Convert.ToInt32(obj73["need_num"]);
					// The exchange reward uses the same six scalar fields and optional skill list
					// as other rewards, but no uniqid, is_new or add.
					var obj74 = obj73["reward"] as System.Collections.IDictionary;
						//--- type ---
						info.new_items[i0].exchange.reward.type = Convert.ToInt32(obj74["type"]);
						//--- num ---
						info.new_items[i0].exchange.reward.num = Convert.ToInt32(obj74["num"]);
						//--- reward_typeid ---
						info.new_items[i0].exchange.reward.reward_typeid = Convert.ToInt32(obj74["reward_typeid"]);
						//--- card_lv ---
						info.new_items[i0].exchange.reward.card_lv = Convert.ToInt16(obj74["card_lv"]);
						//--- card_fame ---
						info.new_items[i0].exchange.reward.card_fame = Convert.ToInt16(obj74["card_fame"]);
						//--- card_love ---
						info.new_items[i0].exchange.reward.card_love = Convert.ToInt32(obj74["card_love"]);
						//--- card_skill_lv ---
						var obj75 = obj74["card_skill_lv"] as IList;
						// The exchange reward's skill list, kept as it was when absent or empty.
						if ((obj75 != null) && (obj75.Count > 0)) {
							info.new_items[i0].exchange.reward.card_skill_lv = new short[obj75.Count];
							for (int i1 = 0;i1 < obj75.Count;i1++){
								info.new_items[i0].exchange.reward.card_skill_lv[i1] = Convert.ToInt16(obj75[i1]);
							}
						}
					}
				}
			}
			// new_sphrs entries are SphrInfo: a 64-bit uniqid, sphrid, lv, exp, next_lv_exp,
			// now_lv_exp, add_exp, base_add_price, an sbyte is_lock and create_time. No nested
			// lists are read for them.
			var obj76 = data_obj["new_sphrs"] as IList;
			if ((obj76 != null) && (obj76.Count > 0)) {
				info.new_sphrs = new SphrInfo[obj76.Count];
				for (int i0 = 0;i0 < obj76.Count;i0++){
					info.new_sphrs[i0] = new SphrInfo();
					// Each sphr element is a flat JSON object of scalars.
					var obj77 = obj76[i0] as System.Collections.IDictionary;
					{
						//--- uniqid ---
						info.new_sphrs[i0].uniqid = Convert.ToInt64(obj77["uniqid"]);
						//--- sphrid ---
						info.new_sphrs[i0].sphrid = Convert.ToInt32(obj77["sphrid"]);
						//--- lv ---
						info.new_sphrs[i0].lv = Convert.ToInt32(obj77["lv"]);
						//--- exp ---
						info.new_sphrs[i0].exp = Convert.ToInt32(obj77["exp"]);
						//--- next_lv_exp ---
						info.new_sphrs[i0].next_lv_exp = Convert.ToInt32(obj77["next_lv_exp"]);
						//--- now_lv_exp ---
						info.new_sphrs[i0].now_lv_exp = Convert.ToInt32(obj77["now_lv_exp"]);
						//--- add_exp ---
						info.new_sphrs[i0].add_exp = Convert.ToInt32(obj77["add_exp"]);
						//--- base_add_price ---
						info.new_sphrs[i0].base_add_price = Convert.ToInt32(obj77["base_add_price"]);
						//--- is_lock ---
						info.new_sphrs[i0].is_lock = Convert.ToSByte(obj77["is_lock"]);
						//--- create_time ---
						info.new_sphrs[i0].create_time = Convert.ToInt32(obj77["create_time"]);
					}
				}
			}
			// new_buddys entries are BuddyInfo with the same layout as new_sphrs, but keyed by
			// buddyid instead of sphrid.
			var obj78 = data_obj["new_buddys"] as IList;
			if ((obj78 != null) && (obj78.Count > 0)) {
				info.new_buddys = new BuddyInfo[obj78.Count];
				for (int i0 = 0;i0 < obj78.Count;i0++){
					info.new_buddys[i0] = new BuddyInfo();
					// Each buddy element is a flat JSON object; is_lock is narrowed to sbyte and
					// uniqid widened to long.
					var obj79 = obj78[i0] as System.Collections.IDictionary;
					{
						//--- uniqid ---
						info.new_buddys[i0].uniqid = Convert.ToInt64(obj79["uniqid"]);
						//--- buddyid ---
						info.new_buddys[i0].buddyid = Convert.ToInt32(obj79["buddyid"]);
						//--- lv ---
						info.new_buddys[i0].lv = Convert.ToInt32(obj79["lv"]);
						//--- exp ---
						info.new_buddys[i0].exp = Convert.ToInt32(obj79["exp"]);
						//--- next_lv_exp ---
						info.new_buddys[i0].next_lv_exp = Convert.ToInt32(obj79["next_lv_exp"]);
						//--- now_lv_exp ---
						info.new_buddys[i0].now_lv_exp = Convert.ToInt32(obj79["now_lv_exp"]);
						//--- add_exp ---
						info.new_buddys[i0].add_exp = Convert.ToInt32(obj79["add_exp"]);
						//--- base_add_price ---
						info.new_buddys[i0].base_add_price = Convert.ToInt32(obj79["base_add_price"]);
						//--- is_lock ---
						info.new_buddys[i0].is_lock = Convert.ToSByte(obj79["is_lock"]);
						//--- create_time ---
						info.new_buddys[i0].create_time = Convert.ToInt32(obj79["create_time"]);
					}
				}
			}
			// members entries are FriendUserInfo. The scalars are userid, name, arthur_type,
			// is_burst, lv, deck_rank, state, the three leader card values, last_login_time,
			// comment, pvp_point and two sbyte flags, followed by an int[] of deck_honorids. name
			// and comment use string casts, so a JSON null leaves them null.
			var obj80 = data_obj["members"] as IList;
			if ((obj80 != null) && (obj80.Count > 0)) {
				info.members = new FriendUserInfo[obj80.Count];
				for (int i0 = 0;i0 < obj80.Count;i0++){
					info.members[i0] = new FriendUserInfo();
					// Each member is read as a JSON object; deck_rank and state are narrowed to
					// sbyte, so values above 127 throw OverflowException.
					var obj81 = obj80[i0] as System.Collections.IDictionary;
					{
						//--- userid ---
						info.members[i0].userid = Convert.ToInt32(obj81["userid"]);
						//--- name ---
						info.members[i0].name = (string) obj81["name"];
						//--- arthur_type ---
						info.members[i0].arthur_type = Convert.ToSByte(obj81["arthur_type"]);
						//--- is_burst ---
						info.members[i0].is_burst = Convert.ToSByte(obj81["is_burst"]);
						//--- lv ---
						info.members[i0].lv = Convert.ToInt32(obj81["lv"]);
						//--- deck_rank ---
						info.members[i0].deck_rank = Convert.ToSByte(obj81["deck_rank"]);
						//--- state ---
						info.members[i0].state = Convert.ToSByte(obj81["state"]);
						//--- leader_cardid ---
						info.members[i0].leader_cardid = Convert.ToInt32(obj81["leader_cardid"]);
						//--- leader_card_lv ---
						info.members[i0].leader_card_lv = Convert.ToInt32(obj81["leader_card_lv"]);
						//--- leader_card_fame ---
						info.members[i0].leader_card_fame = Convert.ToInt32(obj81["leader_card_fame"]);
						//--- last_login_time ---
						info.members[i0].last_login_time = Convert.ToInt32(obj81["last_login_time"]);
						//--- comment ---
						info.members[i0].comment = (string) obj81["comment"];
						//--- pvp_point ---
						info.members[i0].pvp_point = Convert.ToInt32(obj81["pvp_point"]);
						//--- is_first_matching ---
						info.members[i0].is_first_matching = Convert.ToSByte(obj81["is_first_matching"]);
						//--- is_rookie_bonus ---
						info.members[i0].is_rookie_bonus = Convert.ToSByte(obj81["is_rookie_bonus"]);
						//--- deck_honorids ---
						var obj82 = obj81["deck_honorids"] as IList;
						// deck_honorids becomes an int[] only when non-empty. For example, [7, 9]
						// gives int[2] holding 7 and 9.
						if ((obj82 != null) && (obj82.Count > 0)) {
							info.members[i0].deck_honorids = new int[obj82.Count];
							for (int i1 = 0;i1 < obj82.Count;i1++){
								info.members[i0].deck_honorids[i1] = Convert.ToInt32(obj82[i1]);
							}
						}
					}
				}
			}
			// members_is_online is a flat array of numbers converted to sbyte. For example, [1, 0]
			// gives {1, 0}, and a JSON true converts to 1. Its length is not compared with
			// members, so each array keeps its own JSON count. Right after it, six sbyte flags are
			// read straight from the top-level object, ending with is_rookie_bonus. Each of them
			// is 0 when the JSON gives null.
			var obj83 = data_obj["members_is_online"] as IList;
			if ((obj83 != null) && (obj83.Count > 0)) {
				info.members_is_online = new sbyte[obj83.Count];
				for (int i0 = 0;i0 < obj83.Count;i0++){
					info.members_is_online[i0] = Convert.ToSByte(obj83[i0]);
				}
			}
			//--- is_result_reward_in_present_box ---
			info.is_result_reward_in_present_box = Convert.ToSByte(data_obj["is_result_reward_in_present_box"]);
			//--- is_clear_reward_in_present_box ---
			info.is_clear_reward_in_present_box = Convert.ToSByte(data_obj["is_clear_reward_in_present_box"]);
			//--- is_fame_reward_in_present_box ---
			info.is_fame_reward_in_present_box = Convert.ToSByte(data_obj["is_fame_reward_in_present_box"]);
			//--- is_stage_reward_in_present_box ---
			info.is_stage_reward_in_present_box = Convert.ToSByte(data_obj["is_stage_reward_in_present_box"]);
			//--- is_score_reward_in_present_box ---
			info.is_score_reward_in_present_box = Convert.ToSByte(data_obj["is_score_reward_in_present_box"]);
			//--- is_rookie_bonus ---
			info.is_rookie_bonus = Convert.ToSByte(data_obj["is_rookie_bonus"]);
			// unlock_notice entries hold three optional lists: story, battle and teambattle_story.
			// Each list is allocated only when present and non-empty. Once this section is done,
			// bonus_fame_add is read from the top level with Convert.ToInt16, so it must lie
			// between -32768 and 32767.
			var obj84 = data_obj["unlock_notice"] as IList;
			if ((obj84 != null) && (obj84.Count > 0)) {
				info.unlock_notice = new UnlockNotificationInfo[obj84.Count];
				for (int i0 = 0;i0 < obj84.Count;i0++){
					info.unlock_notice[i0] = new UnlockNotificationInfo();
					var obj85 = obj84[i0] as System.Collections.IDictionary;
					{
						//--- story ---
						var obj86 = obj85["story"] as IList;
						// Story notices carry story_mainid and title. title uses a string cast, so
						// a JSON null leaves it null.
						if ((obj86 != null) && (obj86.Count > 0)) {
							info.unlock_notice[i0].story = new UnlockStoryNotificationInfo[obj86.Count];
							for (int i1 = 0;i1 < obj86.Count;i1++){
								info.unlock_notice[i0].story[i1] = new UnlockStoryNotificationInfo();
								var obj87 = obj86[i1] as System.Collections.IDictionary;
								{
									//--- story_mainid ---
									info.unlock_notice[i0].story[i1].story_mainid = Convert.ToInt32(obj87["story_mainid"]);
									//--- title ---
									info.unlock_notice[i0].story[i1].title = (string) obj87["title"];
								}
							}
						}
						//--- battle ---
						var obj88 = obj85["battle"] as IList;
						// Battle notices carry bossid, name and difficulty, all with difficulty
						// read as a string, plus start_rule. start_rule is turned into the
						// TEAMBATTLE_START_RULE enum by calling ToString on the JSON value and
						// then Enum.Parse. A name matching a member converts by name, and a
						// numeric value such as 2 becomes "2" and converts to the enum value 2.
						// Any other string throws ArgumentException.
						if ((obj88 != null) && (obj88.Count > 0)) {
							info.unlock_notice[i0].battle = new UnlockBattleNotificationInfo[obj88.Count];
							for (int i1 = 0;i1 < obj88.Count;i1++){
								info.unlock_notice[i0].battle[i1] = new UnlockBattleNotificationInfo();
								// Each battle element is indexed by key as a JSON object;
								// start_rule must be present, since ToString is called on it
								// directly.
								var obj89 = obj88[i1] as System.Collections.IDictionary;
								{
									//--- bossid ---
									info.unlock_notice[i0].battle[i1].bossid = Convert.ToInt32(obj89["bossid"]);
									//--- name ---
									info.unlock_notice[i0].battle[i1].name = (string) obj89["name"];
									//--- difficulty ---
									info.unlock_notice[i0].battle[i1].difficulty = (string) obj89["difficulty"];
									//--- start_rule ---
									info.unlock_notice[i0].battle[i1].start_rule = (TEAMBATTLE_START_RULE) Enum.Parse(typeof(TEAMBATTLE_START_RULE), obj89["start_rule"].ToString());
								}
							}
						}
						//--- teambattle_story ---
						var obj90 = obj85["teambattle_story"] as IList;
						// Team battle story notices carry story_teambattleid, name and title, with
						// both strings read by cast.
						if ((obj90 != null) && (obj90.Count > 0)) {
							info.unlock_notice[i0].teambattle_story = new UnlockTeamBattleStoryNotificationInfo[obj90.Count];
							for (int i1 = 0;i1 < obj90.Count;i1++){
								info.unlock_notice[i0].teambattle_story[i1] = new UnlockTeamBattleStoryNotificationInfo();
								var obj91 = obj90[i1] as System.Collections.IDictionary;
								{
									//--- story_teambattleid ---
									info.unlock_notice[i0].teambattle_story[i1].story_teambattleid = Convert.ToInt32(obj91["story_teambattleid"]);
									//--- name ---
									info.unlock_notice[i0].teambattle_story[i1].name = (string) obj91["name"];
									//--- title ---
									info.unlock_notice[i0].teambattle_story[i1].title = (string) obj91["title"];
								}
							}
						}
					}
				}
			}
			//--- bonus_fame_add ---
			info.bonus_fame_add = Convert.ToInt16(data_obj["bonus_fame_add"]);
			// stage_quest entries hold get_point and an attack_rewards list. Each attack reward
			// holds a point value and a rewards list of full ResultRewardInfo objects, so reward
			// data here sits four to five levels below the top-level object.
			var obj92 = data_obj["stage_quest"] as IList;
			if ((obj92 != null) && (obj92.Count > 0)) {
				info.stage_quest = new StageQuestResultInfo[obj92.Count];
				for (int i0 = 0;i0 < obj92.Count;i0++){
					info.stage_quest[i0] = new StageQuestResultInfo();
					// Each stage quest element is a JSON object; get_point is read before its
					// list.
					var obj93 = obj92[i0] as System.Collections.IDictionary;
					{
						//--- get_point ---
						info.stage_quest[i0].get_point = Convert.ToInt32(obj93["get_point"]);
						//--- attack_rewards ---
						var obj94 = obj93["attack_rewards"] as IList;
						// attack_rewards is skipped when absent or empty, leaving
						// stage_quest[i0].attack_rewards unchanged.
						if ((obj94 != null) && (obj94.Count > 0)) {
							info.stage_quest[i0].attack_rewards = new StageQuestAttackResultRewardInfo[obj94.Count];
							for (int i1 = 0;i1 < obj94.Count;i1++){
								info.stage_quest[i0].attack_rewards[i1] = new StageQuestAttackResultRewardInfo();
								// Each attack reward element supplies point and the rewards array
								// read below.
								var obj95 = obj94[i1] as System.Collections.IDictionary;
								{
									//--- point ---
									info.stage_quest[i0].attack_rewards[i1].point = Convert.ToInt32(obj95["point"]);
									//--- rewards ---
									var obj96 = obj95["rewards"] as IList;
									// Note the plural key rewards here. Each element follows the
									// ResultRewardInfo shape used throughout this method.
									if ((obj96 != null) && (obj96.Count > 0)) {
										info.stage_quest[i0].attack_rewards[i1].rewards = new ResultRewardInfo[obj96.Count];
										for (int i2 = 0;i2 < obj96.Count;i2++){
											info.stage_quest[i0].attack_rewards[i1].rewards[i2] = new ResultRewardInfo();
											var obj97 = obj96[i2] as System.Collections.IDictionary;
											{
											// The inner reward object of an attack reward entry.
											var obj98 = obj97["reward"] as System.Collections.IDictionary;
												//--- type ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.type = Convert.ToInt32(obj98["type"]);
												//--- num ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.num = Convert.ToInt32(obj98["num"]);
												//--- reward_typeid ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.reward_typeid = Convert.ToInt32(obj98["reward_typeid"]);
												//--- card_lv ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.card_lv = Convert.ToInt16(obj98["card_lv"]);
												//--- card_fame ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.card_fame = Convert.ToInt16(obj98["card_fame"]);
												//--- card_love ---
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.card_love = Convert.ToInt32(obj98["card_love"]);
												//--- card_skill_lv ---
												var obj99 = obj98["card_skill_lv"] as IList;
												// Skill levels at the fourth level, so the counter
												// is i3.
												if ((obj99 != null) && (obj99.Count > 0)) {
													info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.card_skill_lv = new short[obj99.Count];
													for (int i3 = 0;i3 < obj99.Count;i3++){
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].reward.card_skill_lv[i3] = Convert.ToInt16(obj99[i3]);
													}
												}
											}
											//--- uniqid ---
											var obj100 = obj97["uniqid"] as IList;
											// Unique ids of the attack reward entry, also at the
											// fourth level.
											if ((obj100 != null) && (obj100.Count > 0)) {
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].uniqid = new long[obj100.Count];
												for (int i3 = 0;i3 < obj100.Count;i3++){
													info.stage_quest[i0].attack_rewards[i1].rewards[i2].uniqid[i3] = Convert.ToInt64(obj100[i3]);
												}
											}
											//--- is_new ---
											info.stage_quest[i0].attack_rewards[i1].rewards[i2].is_new = Convert.ToSByte(obj97["is_new"]);
											//--- auto_fusion_used ---
											info.stage_quest[i0].attack_rewards[i1].rewards[i2].auto_fusion_used = Convert.ToInt32(obj97["auto_fusion_used"]);
											//--- auto_loveup_used ---
											info.stage_quest[i0].attack_rewards[i1].rewards[i2].auto_loveup_used = Convert.ToInt32(obj97["auto_loveup_used"]);
											//--- add ---
											var obj101 = obj97["add"] as IList;
											// The add list of an attack reward entry.
											if ((obj101 != null) && (obj101.Count > 0)) {
												info.stage_quest[i0].attack_rewards[i1].rewards[i2].add = new AddResultRewardInfo[obj101.Count];
												for (int i3 = 0;i3 < obj101.Count;i3++){
													info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3] = new AddResultRewardInfo();
													var obj102 = obj101[i3] as System.Collections.IDictionary;
													{
													// The reward object of an add element, five
													// dictionaries below the top-level data object.
													var obj103 = obj102["reward"] as System.Collections.IDictionary;
														//--- type ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.type = Convert.ToInt32(obj103["type"]);
														//--- num ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.num = Convert.ToInt32(obj103["num"]);
														//--- reward_typeid ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.reward_typeid = Convert.ToInt32(obj103["reward_typeid"]);
														//--- card_lv ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.card_lv = Convert.ToInt16(obj103["card_lv"]);
														//--- card_fame ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.card_fame = Convert.ToInt16(obj103["card_fame"]);
														//--- card_love ---
														info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.card_love = Convert.ToInt32(obj103["card_love"]);
														//--- card_skill_lv ---
														var obj104 = obj103["card_skill_lv"] as IList;
														// Deepest loop in the method. The counter is i4
														// because i0 through i3 are already in scope.
														if ((obj104 != null) && (obj104.Count > 0)) {
															info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.card_skill_lv = new short[obj104.Count];
															for (int i4 = 0;i4 < obj104.Count;i4++){
																info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].reward.card_skill_lv[i4] = Convert.ToInt16(obj104[i4]);
															}
														}
													}
													//--- is_new ---
													info.stage_quest[i0].attack_rewards[i1].rewards[i2].add[i3].is_new = Convert.ToSByte(obj102["is_new"]);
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
			//--- scene_transition ---
			var obj105 = data_obj["scene_transition"] as IList;
			// scene_transition entries are TeamBattleSceneTransitionInfo. They hold stageid,
			// stage_areaid, bossid, sbyte is_owner and is_solo, towerid and tower_floor. The
			// section is skipped entirely when the array is absent or empty.
			if ((obj105 != null) && (obj105.Count > 0)) {
				info.scene_transition = new TeamBattleSceneTransitionInfo[obj105.Count];
				for (int i0 = 0;i0 < obj105.Count;i0++){
					info.scene_transition[i0] = new TeamBattleSceneTransitionInfo();
					// Each element is a flat JSON object; the two sbyte flags throw
					// OverflowException outside -128 to 127.
					var obj106 = obj105[i0] as System.Collections.IDictionary;
					{
						//--- stageid ---
						info.scene_transition[i0].stageid = Convert.ToInt32(obj106["stageid"]);
						//--- stage_areaid ---
						info.scene_transition[i0].stage_areaid = Convert.ToInt32(obj106["stage_areaid"]);
						//--- bossid ---
						info.scene_transition[i0].bossid = Convert.ToInt32(obj106["bossid"]);
						//--- is_owner ---
						info.scene_transition[i0].is_owner = Convert.ToSByte(obj106["is_owner"]);
						//--- is_solo ---
						info.scene_transition[i0].is_solo = Convert.ToSByte(obj106["is_solo"]);
						//--- towerid ---
						info.scene_transition[i0].towerid = Convert.ToInt32(obj106["towerid"]);
						//--- tower_floor ---
						info.scene_transition[i0].tower_floor = Convert.ToInt32(obj106["tower_floor"]);
					}
				}
			}
			// auto_fusion_result entries hold notify_type, gold, an sbyte is_gold_not_enough and a
			// card list. Each card element pairs two CardInfo-shaped objects, card and old_card,
			// with success_type, exp_up, fame_up and rewards lists.
			var obj107 = data_obj["auto_fusion_result"] as IList;
			if ((obj107 != null) && (obj107.Count > 0)) {
				info.auto_fusion_result = new AutoFusionResultInfo[obj107.Count];
				for (int i0 = 0;i0 < obj107.Count;i0++){
					info.auto_fusion_result[i0] = new AutoFusionResultInfo();
					// Each fusion result element is a JSON object; its scalars are read before its
					// card list.
					var obj108 = obj107[i0] as System.Collections.IDictionary;
					{
						//--- notify_type ---
						info.auto_fusion_result[i0].notify_type = Convert.ToInt32(obj108["notify_type"]);
						//--- gold ---
						info.auto_fusion_result[i0].gold = Convert.ToInt32(obj108["gold"]);
						//--- is_gold_not_enough ---
						info.auto_fusion_result[i0].is_gold_not_enough = Convert.ToSByte(obj108["is_gold_not_enough"]);
						//--- card ---
						var obj109 = obj108["card"] as IList;
						// The card list is optional. When absent or empty,
						// auto_fusion_result[i0].card keeps its previous value.
						if ((obj109 != null) && (obj109.Count > 0)) {
							info.auto_fusion_result[i0].card = new FusionResultCardInfo[obj109.Count];
							for (int i1 = 0;i1 < obj109.Count;i1++){
								info.auto_fusion_result[i0].card[i1] = new FusionResultCardInfo();
								// Each card element must contain both a card and an old_card
								// object.
								var obj110 = obj109[i1] as System.Collections.IDictionary;
								{
								// card is read with exactly the field set of deck_cards, including
								// skill_lv and passive, into the card member of the
								// FusionResultCardInfo.
								var obj111 = obj110["card"] as System.Collections.IDictionary;
									//--- uniqid ---
									info.auto_fusion_result[i0].card[i1].card.uniqid = Convert.ToInt64(obj111["uniqid"]);
									//--- cardid ---
									info.auto_fusion_result[i0].card[i1].card.cardid = Convert.ToInt32(obj111["cardid"]);
									//--- lv ---
									info.auto_fusion_result[i0].card[i1].card.lv = Convert.ToInt32(obj111["lv"]);
									//--- lv_max ---
									info.auto_fusion_result[i0].card[i1].card.lv_max = Convert.ToInt32(obj111["lv_max"]);
									//--- exp ---
									info.auto_fusion_result[i0].card[i1].card.exp = Convert.ToInt32(obj111["exp"]);
									//--- love ---
									info.auto_fusion_result[i0].card[i1].card.love = Convert.ToInt32(obj111["love"]);
									//--- skill_lv ---
									var obj112 = obj111["skill_lv"] as IList;
									// The card's skill levels at the third level, counter i2.
									if ((obj112 != null) && (obj112.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].card.skill_lv = new short[obj112.Count];
										for (int i2 = 0;i2 < obj112.Count;i2++){
											info.auto_fusion_result[i0].card[i1].card.skill_lv[i2] = Convert.ToInt16(obj112[i2]);
										}
									}
									//--- hp ---
									info.auto_fusion_result[i0].card[i1].card.hp = Convert.ToInt32(obj111["hp"]);
									//--- atkp ---
									info.auto_fusion_result[i0].card[i1].card.atkp = Convert.ToInt32(obj111["atkp"]);
									//--- intp ---
									info.auto_fusion_result[i0].card[i1].card.intp = Convert.ToInt32(obj111["intp"]);
									//--- mndp ---
									info.auto_fusion_result[i0].card[i1].card.mndp = Convert.ToInt32(obj111["mndp"]);
									//--- next_lv_exp ---
									info.auto_fusion_result[i0].card[i1].card.next_lv_exp = Convert.ToInt32(obj111["next_lv_exp"]);
									//--- now_lv_exp ---
									info.auto_fusion_result[i0].card[i1].card.now_lv_exp = Convert.ToInt32(obj111["now_lv_exp"]);
									//--- add_exp ---
									info.auto_fusion_result[i0].card[i1].card.add_exp = Convert.ToInt32(obj111["add_exp"]);
									//--- base_add_price ---
									info.auto_fusion_result[i0].card[i1].card.base_add_price = Convert.ToInt32(obj111["base_add_price"]);
									//--- is_lock ---
									info.auto_fusion_result[i0].card[i1].card.is_lock = Convert.ToSByte(obj111["is_lock"]);
									//--- create_time ---
									info.auto_fusion_result[i0].card[i1].card.create_time = Convert.ToInt32(obj111["create_time"]);
									//--- fame ---
									info.auto_fusion_result[i0].card[i1].card.fame = Convert.ToInt32(obj111["fame"]);
									//--- slot ---
									info.auto_fusion_result[i0].card[i1].card.slot = Convert.ToInt32(obj111["slot"]);
									//--- passive ---
									var obj113 = obj111["passive"] as IList;
									// The card's passive list, with hp and atkp only.
									if ((obj113 != null) && (obj113.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].card.passive = new PassiveInfo[obj113.Count];
										for (int i2 = 0;i2 < obj113.Count;i2++){
											info.auto_fusion_result[i0].card[i1].card.passive[i2] = new PassiveInfo();
											var obj114 = obj113[i2] as System.Collections.IDictionary;
											{
												//--- hp ---
												info.auto_fusion_result[i0].card[i1].card.passive[i2].hp = Convert.ToInt32(obj114["hp"]);
												//--- atkp ---
												info.auto_fusion_result[i0].card[i1].card.passive[i2].atkp = Convert.ToInt32(obj114["atkp"]);
											}
										}
									}
								}
								{
								// old_card is read with the same layout as card, inside its own
								// block. success_type, exp_up, fame_up and rewards are read in
								// that same block, and all of them come from obj110, the card
								// element, not from old_card.
								var obj115 = obj110["old_card"] as System.Collections.IDictionary;
									//--- uniqid ---
									info.auto_fusion_result[i0].card[i1].old_card.uniqid = Convert.ToInt64(obj115["uniqid"]);
									//--- cardid ---
									info.auto_fusion_result[i0].card[i1].old_card.cardid = Convert.ToInt32(obj115["cardid"]);
									//--- lv ---
									info.auto_fusion_result[i0].card[i1].old_card.lv = Convert.ToInt32(obj115["lv"]);
									//--- lv_max ---
									info.auto_fusion_result[i0].card[i1].old_card.lv_max = Convert.ToInt32(obj115["lv_max"]);
									//--- exp ---
									info.auto_fusion_result[i0].card[i1].old_card.exp = Convert.ToInt32(obj115["exp"]);
									//--- love ---
									info.auto_fusion_result[i0].card[i1].old_card.love = Convert.ToInt32(obj115["love"]);
									//--- skill_lv ---
									var obj116 = obj115["skill_lv"] as IList;
									// old_card skill levels, copied only when the array is
									// non-empty.
									if ((obj116 != null) && (obj116.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].old_card.skill_lv = new short[obj116.Count];
										for (int i2 = 0;i2 < obj116.Count;i2++){
											info.auto_fusion_result[i0].card[i1].old_card.skill_lv[i2] = Convert.ToInt16(obj116[i2]);
										}
									}
									//--- hp ---
									info.auto_fusion_result[i0].card[i1].old_card.hp = Convert.ToInt32(obj115["hp"]);
									//--- atkp ---
									info.auto_fusion_result[i0].card[i1].old_card.atkp = Convert.ToInt32(obj115["atkp"]);
									//--- intp ---
									info.auto_fusion_result[i0].card[i1].old_card.intp = Convert.ToInt32(obj115["intp"]);
									//--- mndp ---
									info.auto_fusion_result[i0].card[i1].old_card.mndp = Convert.ToInt32(obj115["mndp"]);
									//--- next_lv_exp ---
									info.auto_fusion_result[i0].card[i1].old_card.next_lv_exp = Convert.ToInt32(obj115["next_lv_exp"]);
									//--- now_lv_exp ---
									info.auto_fusion_result[i0].card[i1].old_card.now_lv_exp = Convert.ToInt32(obj115["now_lv_exp"]);
									//--- add_exp ---
									info.auto_fusion_result[i0].card[i1].old_card.add_exp = Convert.ToInt32(obj115["add_exp"]);
									//--- base_add_price ---
									info.auto_fusion_result[i0].card[i1].old_card.base_add_price = Convert.ToInt32(obj115["base_add_price"]);
									//--- is_lock ---
									info.auto_fusion_result[i0].card[i1].old_card.is_lock = Convert.ToSByte(obj115["is_lock"]);
									//--- create_time ---
									info.auto_fusion_result[i0].card[i1].old_card.create_time = Convert.ToInt32(obj115["create_time"]);
									//--- fame ---
									info.auto_fusion_result[i0].card[i1].old_card.fame = Convert.ToInt32(obj115["fame"]);
									//--- slot ---
									info.auto_fusion_result[i0].card[i1].old_card.slot = Convert.ToInt32(obj115["slot"]);
									//--- passive ---
									var obj117 = obj115["passive"] as IList;
									// old_card passive list.
									if ((obj117 != null) && (obj117.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].old_card.passive = new PassiveInfo[obj117.Count];
										for (int i2 = 0;i2 < obj117.Count;i2++){
											info.auto_fusion_result[i0].card[i1].old_card.passive[i2] = new PassiveInfo();
											var obj118 = obj117[i2] as System.Collections.IDictionary;
											{
												//--- hp ---
												info.auto_fusion_result[i0].card[i1].old_card.passive[i2].hp = Convert.ToInt32(obj118["hp"]);
												//--- atkp ---
												info.auto_fusion_result[i0].card[i1].old_card.passive[i2].atkp = Convert.ToInt32(obj118["atkp"]);
											}
										}
									}
									//--- success_type ---
									info.auto_fusion_result[i0].card[i1].success_type = Convert.ToInt32(obj110["success_type"]);
									//--- exp_up ---
									var obj119 = obj110["exp_up"] as IList;
									// exp_up entries carry old_exp, new_exp, old_lv, new_lv and
									// is_lv_max. Here is_lv_max is an int, unlike the sbyte flags
									// elsewhere.
									if ((obj119 != null) && (obj119.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].exp_up = new CardFusionExpUpInfo[obj119.Count];
										for (int i2 = 0;i2 < obj119.Count;i2++){
											info.auto_fusion_result[i0].card[i1].exp_up[i2] = new CardFusionExpUpInfo();
											// Each exp_up element is a flat JSON object of five
											// ints.
											var obj120 = obj119[i2] as System.Collections.IDictionary;
											{
												//--- old_exp ---
												info.auto_fusion_result[i0].card[i1].exp_up[i2].old_exp = Convert.ToInt32(obj120["old_exp"]);
												//--- new_exp ---
												info.auto_fusion_result[i0].card[i1].exp_up[i2].new_exp = Convert.ToInt32(obj120["new_exp"]);
												//--- old_lv ---
												info.auto_fusion_result[i0].card[i1].exp_up[i2].old_lv = Convert.ToInt32(obj120["old_lv"]);
												//--- new_lv ---
												info.auto_fusion_result[i0].card[i1].exp_up[i2].new_lv = Convert.ToInt32(obj120["new_lv"]);
												//--- is_lv_max ---
												info.auto_fusion_result[i0].card[i1].exp_up[i2].is_lv_max = Convert.ToInt32(obj120["is_lv_max"]);
											}
										}
									}
									//--- fame_up ---
									var obj121 = obj110["fame_up"] as IList;
									// fame_up entries carry old_fame, new_fame and an sbyte
									// is_fame_max.
									if ((obj121 != null) && (obj121.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].fame_up = new CardFusionFameUpInfo[obj121.Count];
										for (int i2 = 0;i2 < obj121.Count;i2++){
											info.auto_fusion_result[i0].card[i1].fame_up[i2] = new CardFusionFameUpInfo();
											// Each fame_up element is a flat JSON object.
											var obj122 = obj121[i2] as System.Collections.IDictionary;
											{
												//--- old_fame ---
												info.auto_fusion_result[i0].card[i1].fame_up[i2].old_fame = Convert.ToInt32(obj122["old_fame"]);
												//--- new_fame ---
												info.auto_fusion_result[i0].card[i1].fame_up[i2].new_fame = Convert.ToInt32(obj122["new_fame"]);
												//--- is_fame_max ---
												info.auto_fusion_result[i0].card[i1].fame_up[i2].is_fame_max = Convert.ToSByte(obj122["is_fame_max"]);
											}
										}
									}
									//--- rewards ---
									var obj123 = obj110["rewards"] as IList;
									// The rewards list of a fusion card follows the
									// ResultRewardInfo shape.
									if ((obj123 != null) && (obj123.Count > 0)) {
										info.auto_fusion_result[i0].card[i1].rewards = new ResultRewardInfo[obj123.Count];
										for (int i2 = 0;i2 < obj123.Count;i2++){
											info.auto_fusion_result[i0].card[i1].rewards[i2] = new ResultRewardInfo();
											var obj124 = obj123[i2] as System.Collections.IDictionary;
											{
											// The inner reward object of a fusion card reward.
											var obj125 = obj124["reward"] as System.Collections.IDictionary;
												//--- type ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.type = Convert.ToInt32(obj125["type"]);
												//--- num ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.num = Convert.ToInt32(obj125["num"]);
												//--- reward_typeid ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.reward_typeid = Convert.ToInt32(obj125["reward_typeid"]);
												//--- card_lv ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.card_lv = Convert.ToInt16(obj125["card_lv"]);
												//--- card_fame ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.card_fame = Convert.ToInt16(obj125["card_fame"]);
												//--- card_love ---
												info.auto_fusion_result[i0].card[i1].rewards[i2].reward.card_love = Convert.ToInt32(obj125["card_love"]);
												//--- card_skill_lv ---
												var obj126 = obj125["card_skill_lv"] as IList;
												// Fusion reward skill levels at the fourth level,
												// counter i3.
												if ((obj126 != null) && (obj126.Count > 0)) {
													info.auto_fusion_result[i0].card[i1].rewards[i2].reward.card_skill_lv = new short[obj126.Count];
													for (int i3 = 0;i3 < obj126.Count;i3++){
														info.auto_fusion_result[i0].card[i1].rewards[i2].reward.card_skill_lv[i3] = Convert.ToInt16(obj126[i3]);
													}
												}
											}
											//--- uniqid ---
											var obj127 = obj124["uniqid"] as IList;
											// Unique ids of the fusion card reward.
											if ((obj127 != null) && (obj127.Count > 0)) {
												info.auto_fusion_result[i0].card[i1].rewards[i2].uniqid = new long[obj127.Count];
												for (int i3 = 0;i3 < obj127.Count;i3++){
													info.auto_fusion_result[i0].card[i1].rewards[i2].uniqid[i3] = Convert.ToInt64(obj127[i3]);
												}
											}
											//--- is_new ---
											info.auto_fusion_result[i0].card[i1].rewards[i2].is_new = Convert.ToSByte(obj124["is_new"]);
											//--- auto_fusion_used ---
											info.auto_fusion_result[i0].card[i1].rewards[i2].auto_fusion_used = Convert.ToInt32(obj124["auto_fusion_used"]);
											//--- auto_loveup_used ---
											info.auto_fusion_result[i0].card[i1].rewards[i2].auto_loveup_used = Convert.ToInt32(obj124["auto_loveup_used"]);
											//--- add ---
											var obj128 = obj124["add"] as IList;
											// The add list of a fusion card reward.
											if ((obj128 != null) && (obj128.Count > 0)) {
												info.auto_fusion_result[i0].card[i1].rewards[i2].add = new AddResultRewardInfo[obj128.Count];
												for (int i3 = 0;i3 < obj128.Count;i3++){
													info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3] = new AddResultRewardInfo();
													var obj129 = obj128[i3] as System.Collections.IDictionary;
													{
													// The add element's reward object.
													var obj130 = obj129["reward"] as System.Collections.IDictionary;
														//--- type ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.type = Convert.ToInt32(obj130["type"]);
														//--- num ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.num = Convert.ToInt32(obj130["num"]);
														//--- reward_typeid ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.reward_typeid = Convert.ToInt32(obj130["reward_typeid"]);
														//--- card_lv ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.card_lv = Convert.ToInt16(obj130["card_lv"]);
														//--- card_fame ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.card_fame = Convert.ToInt16(obj130["card_fame"]);
														//--- card_love ---
														info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.card_love = Convert.ToInt32(obj130["card_love"]);
														//--- card_skill_lv ---
														var obj131 = obj130["card_skill_lv"] as IList;
														// Fifth-level loop, counter i4, the same depth as
														// the stage quest add skills.
														if ((obj131 != null) && (obj131.Count > 0)) {
															info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.card_skill_lv = new short[obj131.Count];
															for (int i4 = 0;i4 < obj131.Count;i4++){
																info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].reward.card_skill_lv[i4] = Convert.ToInt16(obj131[i4]);
															}
														}
													}
													//--- is_new ---
													info.auto_fusion_result[i0].card[i1].rewards[i2].add[i3].is_new = Convert.ToSByte(obj129["is_new"]);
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
			// auto_loveup_result entries hold notify_type, a card list and an items list. Each
			// card element pairs one CardInfo-shaped card with love_up and rewards lists. Unlike
			// fusion, no old_card is read.
			var obj132 = data_obj["auto_loveup_result"] as IList;
			if ((obj132 != null) && (obj132.Count > 0)) {
				info.auto_loveup_result = new AutoLoveupResultInfo[obj132.Count];
				for (int i0 = 0;i0 < obj132.Count;i0++){
					info.auto_loveup_result[i0] = new AutoLoveupResultInfo();
					// Each love-up result element is a JSON object; notify_type is read before
					// either list.
					var obj133 = obj132[i0] as System.Collections.IDictionary;
					{
						//--- notify_type ---
						info.auto_loveup_result[i0].notify_type = Convert.ToInt32(obj133["notify_type"]);
						//--- card ---
						var obj134 = obj133["card"] as IList;
						// The card list is optional and kept as it was when absent or empty.
						if ((obj134 != null) && (obj134.Count > 0)) {
							info.auto_loveup_result[i0].card = new CardLoveupResultInfo[obj134.Count];
							for (int i1 = 0;i1 < obj134.Count;i1++){
								info.auto_loveup_result[i0].card[i1] = new CardLoveupResultInfo();
								var obj135 = obj134[i1] as System.Collections.IDictionary;
								{
								// card uses the same field set as deck_cards.
								var obj136 = obj135["card"] as System.Collections.IDictionary;
									//--- uniqid ---
									info.auto_loveup_result[i0].card[i1].card.uniqid = Convert.ToInt64(obj136["uniqid"]);
									//--- cardid ---
									info.auto_loveup_result[i0].card[i1].card.cardid = Convert.ToInt32(obj136["cardid"]);
									//--- lv ---
									info.auto_loveup_result[i0].card[i1].card.lv = Convert.ToInt32(obj136["lv"]);
									//--- lv_max ---
									info.auto_loveup_result[i0].card[i1].card.lv_max = Convert.ToInt32(obj136["lv_max"]);
									//--- exp ---
									info.auto_loveup_result[i0].card[i1].card.exp = Convert.ToInt32(obj136["exp"]);
									//--- love ---
									info.auto_loveup_result[i0].card[i1].card.love = Convert.ToInt32(obj136["love"]);
									//--- skill_lv ---
									var obj137 = obj136["skill_lv"] as IList;
									// The love-up card's skill levels.
									if ((obj137 != null) && (obj137.Count > 0)) {
										info.auto_loveup_result[i0].card[i1].card.skill_lv = new short[obj137.Count];
										for (int i2 = 0;i2 < obj137.Count;i2++){
											info.auto_loveup_result[i0].card[i1].card.skill_lv[i2] = Convert.ToInt16(obj137[i2]);
										}
									}
									//--- hp ---
									info.auto_loveup_result[i0].card[i1].card.hp = Convert.ToInt32(obj136["hp"]);
									//--- atkp ---
									info.auto_loveup_result[i0].card[i1].card.atkp = Convert.ToInt32(obj136["atkp"]);
									//--- intp ---
									info.auto_loveup_result[i0].card[i1].card.intp = Convert.ToInt32(obj136["intp"]);
									//--- mndp ---
									info.auto_loveup_result[i0].card[i1].card.mndp = Convert.ToInt32(obj136["mndp"]);
									//--- next_lv_exp ---
									info.auto_loveup_result[i0].card[i1].card.next_lv_exp = Convert.ToInt32(obj136["next_lv_exp"]);
									//--- now_lv_exp ---
									info.auto_loveup_result[i0].card[i1].card.now_lv_exp = Convert.ToInt32(obj136["now_lv_exp"]);
									//--- add_exp ---
									info.auto_loveup_result[i0].card[i1].card.add_exp = Convert.ToInt32(obj136["add_exp"]);
									//--- base_add_price ---
									info.auto_loveup_result[i0].card[i1].card.base_add_price = Convert.ToInt32(obj136["base_add_price"]);
									//--- is_lock ---
									info.auto_loveup_result[i0].card[i1].card.is_lock = Convert.ToSByte(obj136["is_lock"]);
									//--- create_time ---
									info.auto_loveup_result[i0].card[i1].card.create_time = Convert.ToInt32(obj136["create_time"]);
									//--- fame ---
									info.auto_loveup_result[i0].card[i1].card.fame = Convert.ToInt32(obj136["fame"]);
									//--- slot ---
									info.auto_loveup_result[i0].card[i1].card.slot = Convert.ToInt32(obj136["slot"]);
									//--- passive ---
									var obj138 = obj136["passive"] as IList;
									// The love-up card's passive list, with hp and atkp only.
									if ((obj138 != null) && (obj138.Count > 0)) {
										info.auto_loveup_result[i0].card[i1].card.passive = new PassiveInfo[obj138.Count];
										for (int i2 = 0;i2 < obj138.Count;i2++){
											info.auto_loveup_result[i0].card[i1].card.passive[i2] = new PassiveInfo();
											var obj139 = obj138[i2] as System.Collections.IDictionary;
											{
												//--- hp ---
												info.auto_loveup_result[i0].card[i1].card.passive[i2].hp = Convert.ToInt32(obj139["hp"]);
												//--- atkp ---
												info.auto_loveup_result[i0].card[i1].card.passive[i2].atkp = Convert.ToInt32(obj139["atkp"]);
											}
										}
									}
								}
								//--- love_up ---
								var obj140 = obj135["love_up"] as IList;
								// love_up entries carry old_love, new_love and an sbyte is_max.
								if ((obj140 != null) && (obj140.Count > 0)) {
									info.auto_loveup_result[i0].card[i1].love_up = new CardLoveupInfo[obj140.Count];
									for (int i2 = 0;i2 < obj140.Count;i2++){
										info.auto_loveup_result[i0].card[i1].love_up[i2] = new CardLoveupInfo();
										// Each love_up element is a flat JSON object.
										var obj141 = obj140[i2] as System.Collections.IDictionary;
										{
											//--- old_love ---
											info.auto_loveup_result[i0].card[i1].love_up[i2].old_love = Convert.ToInt32(obj141["old_love"]);
											//--- new_love ---
											info.auto_loveup_result[i0].card[i1].love_up[i2].new_love = Convert.ToInt32(obj141["new_love"]);
											//--- is_max ---
											info.auto_loveup_result[i0].card[i1].love_up[i2].is_max = Convert.ToSByte(obj141["is_max"]);
										}
									}
								}
								//--- rewards ---
								var obj142 = obj135["rewards"] as IList;
								// The rewards of a love-up card, in ResultRewardInfo shape.
								if ((obj142 != null) && (obj142.Count > 0)) {
									info.auto_loveup_result[i0].card[i1].rewards = new ResultRewardInfo[obj142.Count];
									for (int i2 = 0;i2 < obj142.Count;i2++){
										info.auto_loveup_result[i0].card[i1].rewards[i2] = new ResultRewardInfo();
										var obj143 = obj142[i2] as System.Collections.IDictionary;
										{
										// The inner reward object of a love-up card reward.
										var obj144 = obj143["reward"] as System.Collections.IDictionary;
											//--- type ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.type = Convert.ToInt32(obj144["type"]);
											//--- num ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.num = Convert.ToInt32(obj144["num"]);
											//--- reward_typeid ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.reward_typeid = Convert.ToInt32(obj144["reward_typeid"]);
											//--- card_lv ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.card_lv = Convert.ToInt16(obj144["card_lv"]);
											//--- card_fame ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.card_fame = Convert.ToInt16(obj144["card_fame"]);
											//--- card_love ---
											info.auto_loveup_result[i0].card[i1].rewards[i2].reward.card_love = Convert.ToInt32(obj144["card_love"]);
											//--- card_skill_lv ---
											var obj145 = obj144["card_skill_lv"] as IList;
											// Skill levels of that reward, counter i3.
											if ((obj145 != null) && (obj145.Count > 0)) {
												info.auto_loveup_result[i0].card[i1].rewards[i2].reward.card_skill_lv = new short[obj145.Count];
												for (int i3 = 0;i3 < obj145.Count;i3++){
													info.auto_loveup_result[i0].card[i1].rewards[i2].reward.card_skill_lv[i3] = Convert.ToInt16(obj145[i3]);
												}
											}
										}
										//--- uniqid ---
										var obj146 = obj143["uniqid"] as IList;
										// Unique ids of the love-up card reward.
										if ((obj146 != null) && (obj146.Count > 0)) {
											info.auto_loveup_result[i0].card[i1].rewards[i2].uniqid = new long[obj146.Count];
											for (int i3 = 0;i3 < obj146.Count;i3++){
												info.auto_loveup_result[i0].card[i1].rewards[i2].uniqid[i3] = Convert.ToInt64(obj146[i3]);
											}
										}
										//--- is_new ---
										info.auto_loveup_result[i0].card[i1].rewards[i2].is_new = Convert.ToSByte(obj143["is_new"]);
										//--- auto_fusion_used ---
										info.auto_loveup_result[i0].card[i1].rewards[i2].auto_fusion_used = Convert.ToInt32(obj143["auto_fusion_used"]);
										//--- auto_loveup_used ---
										info.auto_loveup_result[i0].card[i1].rewards[i2].auto_loveup_used = Convert.ToInt32(obj143["auto_loveup_used"]);
										//--- add ---
										var obj147 = obj143["add"] as IList;
										// The add list of a love-up card reward.
										if ((obj147 != null) && (obj147.Count > 0)) {
											info.auto_loveup_result[i0].card[i1].rewards[i2].add = new AddResultRewardInfo[obj147.Count];
											for (int i3 = 0;i3 < obj147.Count;i3++){
												info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3] = new AddResultRewardInfo();
												var obj148 = obj147[i3] as System.Collections.IDictionary;
												{
												// The add element's reward object.
												var obj149 = obj148["reward"] as System.Collections.IDictionary;
													//--- type ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.type = Convert.ToInt32(obj149["type"]);
													//--- num ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.num = Convert.ToInt32(obj149["num"]);
													//--- reward_typeid ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.reward_typeid = Convert.ToInt32(obj149["reward_typeid"]);
													//--- card_lv ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.card_lv = Convert.ToInt16(obj149["card_lv"]);
													//--- card_fame ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.card_fame = Convert.ToInt16(obj149["card_fame"]);
													//--- card_love ---
													info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.card_love = Convert.ToInt32(obj149["card_love"]);
													//--- card_skill_lv ---
													var obj150 = obj149["card_skill_lv"] as IList;
													// Fifth-level skill loop, counter i4.
													if ((obj150 != null) && (obj150.Count > 0)) {
														info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.card_skill_lv = new short[obj150.Count];
														for (int i4 = 0;i4 < obj150.Count;i4++){
															info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].reward.card_skill_lv[i4] = Convert.ToInt16(obj150[i4]);
														}
													}
												}
												//--- is_new ---
												info.auto_loveup_result[i0].card[i1].rewards[i2].add[i3].is_new = Convert.ToSByte(obj148["is_new"]);
											}
										}
									}
								}
							}
						}
						//--- items ---
						var obj151 = obj133["items"] as IList;
						// items in a love-up result are ItemInfo, read exactly like new_items,
						// including the required exchange object.
						if ((obj151 != null) && (obj151.Count > 0)) {
							info.auto_loveup_result[i0].items = new ItemInfo[obj151.Count];
							for (int i1 = 0;i1 < obj151.Count;i1++){
								info.auto_loveup_result[i0].items[i1] = new ItemInfo();
								// Each item element is a JSON object.
								var obj152 = obj151[i1] as System.Collections.IDictionary;
								{
									//--- itemid ---
									info.auto_loveup_result[i0].items[i1].itemid = Convert.ToInt32(obj152["itemid"]);
									//--- num ---
									info.auto_loveup_result[i0].items[i1].num = Convert.ToInt32(obj152["num"]);
									//--- limit_time ---
									info.auto_loveup_result[i0].items[i1].limit_time = Convert.ToInt32(obj152["limit_time"]);
								// The exchange object, read without a list check.
								var obj153 = obj152["exchange"] as System.Collections.IDictionary;
									//--- is_appear_event ---
									info.auto_loveup_result[i0].items[i1].exchange.is_appear_event = Convert.ToSByte(obj153["is_appear_event"]);
									//--- eventid ---
									info.auto_loveup_result[i0].items[i1].exchange.eventid = Convert.ToInt32(obj153["eventid"]);
									//--- need_num ---
									info.auto_loveup_result[i0].items[i1].exchange.need_num = Convert.ToInt32(obj153["need_num"]);
								// The exchange reward's six scalar fields, plus the optional skill
								// list below.
								var obj154 = obj153["reward"] as System.Collections.IDictionary;
									//--- type ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.type = Convert.ToInt32(obj154["type"]);
									//--- num ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.num = Convert.ToInt32(obj154["num"]);
									//--- reward_typeid ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.reward_typeid = Convert.ToInt32(obj154["reward_typeid"]);
									//--- card_lv ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.card_lv = Convert.ToInt16(obj154["card_lv"]);
									//--- card_fame ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.card_fame = Convert.ToInt16(obj154["card_fame"]);
									//--- card_love ---
									info.auto_loveup_result[i0].items[i1].exchange.reward.card_love = Convert.ToInt32(obj154["card_love"]);
									//--- card_skill_lv ---
									var obj155 = obj154["card_skill_lv"] as IList;
									// Skill levels of the exchange reward, counter i2.
									if ((obj155 != null) && (obj155.Count > 0)) {
										info.auto_loveup_result[i0].items[i1].exchange.reward.card_skill_lv = new short[obj155.Count];
										for (int i2 = 0;i2 < obj155.Count;i2++){
											info.auto_loveup_result[i0].items[i1].exchange.reward.card_skill_lv[i2] = Convert.ToInt16(obj155[i2]);
										}
									}
								}
							}
						}
					}
				}
			}
			// score entries are TeamBattleScoreInfo. damage and high_score use Convert.ToInt64, so
			// totals beyond 2147483647 are kept intact, while rate and grade are 32-bit ints.
			var obj156 = data_obj["score"] as IList;
			if ((obj156 != null) && (obj156.Count > 0)) {
				info.score = new TeamBattleScoreInfo[obj156.Count];
				for (int i0 = 0;i0 < obj156.Count;i0++){
					info.score[i0] = new TeamBattleScoreInfo();
					// Each score element is a flat JSON object of four numbers.
					var obj157 = obj156[i0] as System.Collections.IDictionary;
					{
						//--- damage ---
						info.score[i0].damage = Convert.ToInt64(obj157["damage"]);
						//--- rate ---
						info.score[i0].rate = Convert.ToInt32(obj157["rate"]);
						//--- grade ---
						info.score[i0].grade = Convert.ToInt32(obj157["grade"]);
						//--- high_score ---
						info.score[i0].high_score = Convert.ToInt64(obj157["high_score"]);
					}
				}
			}
			// challenge_results entries hold result_type, message and a conditions list. Each
			// condition carries an int type, a 64-bit param and an sbyte is_success.
			var obj158 = data_obj["challenge_results"] as IList;
			if ((obj158 != null) && (obj158.Count > 0)) {
				info.challenge_results = new ChallengeResultInfo[obj158.Count];
				for (int i0 = 0;i0 < obj158.Count;i0++){
					info.challenge_results[i0] = new ChallengeResultInfo();
					// message uses a string cast, so a JSON null yields null.
					var obj159 = obj158[i0] as System.Collections.IDictionary;
					{
						//--- result_type ---
						info.challenge_results[i0].result_type = Convert.ToInt32(obj159["result_type"]);
						//--- message ---
						info.challenge_results[i0].message = (string) obj159["message"];
						//--- conditions ---
						var obj160 = obj159["conditions"] as IList;
						// conditions is skipped when absent or empty, leaving the array unchanged.
						if ((obj160 != null) && (obj160.Count > 0)) {
							info.challenge_results[i0].conditions = new ChallengeCondition[obj160.Count];
							for (int i1 = 0;i1 < obj160.Count;i1++){
								info.challenge_results[i0].conditions[i1] = new ChallengeCondition();
								// Each condition element is a flat JSON object; param is widened
								// to long.
								var obj161 = obj160[i1] as System.Collections.IDictionary;
								{
									//--- type ---
									info.challenge_results[i0].conditions[i1].type = Convert.ToInt32(obj161["type"]);
									//--- param ---
									info.challenge_results[i0].conditions[i1].param = Convert.ToInt64(obj161["param"]);
									//--- is_success ---
									info.challenge_results[i0].conditions[i1].is_success = Convert.ToSByte(obj161["is_success"]);
								}
							}
						}
					}
				}
			}
			// Normal exit through the same callback as the early one. info now holds every value
			// the JSON supplied, and any list absent or empty in the JSON keeps the value it had
			// after construction.
			return onTeamBattleResult(info);

		}
	}
}
