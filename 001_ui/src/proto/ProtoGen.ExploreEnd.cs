/*
 * Sends the explore-end call and turns the server's reply to it into a typed
 * ExploreEndReceiveData. ExploreEndSend builds a request body and passes it to SendCall along with
 * ExploreEndReceive, so the reply text later comes back through ExploreEndReceive. That method
 * splits the reply into a common row, a JSON body row and a popup row. It checks the first and
 * third rows through CommonReceive and PopupReceive, then copies each listed JSON field, nested
 * lists included, into the data object. Both the early exit and the normal exit hand the object to
 * onExploreEnd, whose return value becomes the method's own result, so a subclass overrides that
 * hook to act on the data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto
{

	public partial class ProtoGen
	{
		/// <summary>
		/// Parses one reply to the explore-end call and returns whatever onExploreEnd returns for
		/// it. _body must not be null, since Split is called on it straight away. No exception
		/// raised while reading the JSON is caught here, so a single bad field stops the whole
		/// parse and onExploreEnd is never reached.
		/// </summary>
		public int ExploreEndReceive(string _body)
		{
			// Split on '\n' always yields at least one element, so rows[0] exists even for an
			// empty string. A "\r\n" line ending leaves the '\r' in place: "a\r\nb" splits into
			// "a\r" and "b".
			string[] rows = _body.Split('\n');
			string rowCommon = rows[0];
			// Missing rows fall back to empty strings. A one-line reply "x" gives rowBody "" and
			// rowPopup "", which then takes the early exit below.
			string rowBody = (rows.Length > 1) ? rows[1] : string.Empty;
			string rowPopup = (rows.Length > 2) ? rows[2] : string.Empty;

			// Created before the checks so the early exit still has an object to pass on, holding
			// only the defaults its constructor sets.
			ExploreEndReceiveData body = new ExploreEndReceiveData();
			// The || short-circuits: when CommonReceive returns a negative number, PopupReceive is
			// never called. The popup row is handled only after the common row passed, and an
			// empty JSON row skips parsing even when both checks passed.
			if(CommonReceive(rowCommon) < 0 || PopupReceive(rowPopup) < 0 || rowBody.Length == 0)
			{
				// The caller gets onExploreEnd's value here, not the negative result of the failed
				// check. With the base hook that value is 0, the same as on a full parse.
				return onExploreEnd(body);
			}

			// MiniJSON gives Dictionary<string,object> for objects, List<object> for arrays, long
			// for integers, double for numbers with a fraction, plus string, bool or null. rowBody
			// must hold a JSON object for the key lookups below to work.
			var dict = MiniJSON.Json.Deserialize(rowBody) as IDictionary;
			// user情報
			var dict_user = dict["user"] as IDictionary;
			// Through the non-generic IDictionary a missing key reads as null, and
			// Convert.ToInt32(null) gives 0, so an absent number becomes 0 rather than an error. A
			// long outside the int range throws OverflowException. A double is rounded to the
			// nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
			body.user.userid = System.Convert.ToInt32( dict_user["userid"] );
			// The (string) cast leaves null as null but throws InvalidCastException for a number
			// or bool. Every string field here must therefore arrive as a JSON string or null.
			body.user.name = (string)dict_user["name"];
			// ToSByte accepts -128 to 127. A value of 127 converts, while 128 throws
			// OverflowException and ends the parse.
			body.user.active_arthur_type = System.Convert.ToSByte( dict_user["active_arthur_type"] );
			body.user.arthur_rank = System.Convert.ToInt32( dict_user["arthur_rank"] );
			body.user.lv = System.Convert.ToInt32( dict_user["lv"] );
			body.user.exp = System.Convert.ToInt32( dict_user["exp"] );
			body.user.now_lv_exp = System.Convert.ToInt32( dict_user["now_lv_exp"] );
			body.user.next_lv_exp = System.Convert.ToInt32( dict_user["next_lv_exp"] );
			body.user.fame = System.Convert.ToInt32( dict_user["fame"] );
			// ToInt64 keeps the full range of MiniJSON's long integers, so large ids pass through
			// unchanged.
			body.user.leader_card_uniqid = System.Convert.ToInt64( dict_user["leader_card_uniqid"] );
			body.user.leader_cardid = System.Convert.ToInt32( dict_user["leader_cardid"] );
			body.user.comment = (string)dict_user["comment"];
			body.user.ap = System.Convert.ToInt32( dict_user["ap"] );
			body.user.ap_max = System.Convert.ToInt32( dict_user["ap_max"] );
			body.user.ap_next_sec = System.Convert.ToInt32( dict_user["ap_next_sec"] );
			body.user.ap_heal_sec = System.Convert.ToInt32( dict_user["ap_heal_sec"] );
			body.user.bp = System.Convert.ToInt32( dict_user["bp"] );
			body.user.bp_max = System.Convert.ToInt32( dict_user["bp_max"] );
			body.user.bp_next_sec = System.Convert.ToInt32( dict_user["bp_next_sec"] );
			body.user.bp_heal_sec = System.Convert.ToInt32( dict_user["bp_heal_sec"] );
			body.user.card_max_extend = System.Convert.ToInt32( dict_user["card_max_extend"] );
			body.user.card_num = System.Convert.ToInt32( dict_user["card_num"] );
			body.user.card_max = System.Convert.ToInt32( dict_user["card_max"] );
			body.user.card_extend_limit = System.Convert.ToInt32( dict_user["card_extend_limit"] );
			body.user.card_container_num = System.Convert.ToInt32( dict_user["card_container_num"] );
			body.user.card_container_max_extend = System.Convert.ToInt32( dict_user["card_container_max_extend"] );
			body.user.card_container_max = System.Convert.ToInt32( dict_user["card_container_max"] );
			body.user.card_container_extend_limit = System.Convert.ToInt32( dict_user["card_container_extend_limit"] );
			body.user.sphr_num = System.Convert.ToInt32( dict_user["sphr_num"] );
			body.user.sphr_max = System.Convert.ToInt32( dict_user["sphr_max"] );
			body.user.friend_max = System.Convert.ToInt32( dict_user["friend_max"] );
			body.user.friend_max_extend = System.Convert.ToInt32( dict_user["friend_max_extend"] );
			body.user.friend_extend_limit = System.Convert.ToInt32( dict_user["friend_extend_limit"] );
			body.user.gold = System.Convert.ToInt32( dict_user["gold"] );
			body.user.fp = System.Convert.ToInt32( dict_user["fp"] );
			body.user.coin = System.Convert.ToInt32( dict_user["coin"] );
			body.user.coin_free = System.Convert.ToInt32( dict_user["coin_free"] );
			body.user.enter_state = System.Convert.ToSByte( dict_user["enter_state"] );
			body.user.navi_type = System.Convert.ToSByte( dict_user["navi_type"] );
			body.user.inviteid = (string)dict_user["inviteid"];
			// ジョブ情報
			IList jobs_list = dict_user["jobs"] as IList;
			if( jobs_list != null && jobs_list.Count > 0 )
			{
				body.user.jobs = new JobInfo[ jobs_list.Count ];
				for( int i_jobs=0; i_jobs<jobs_list.Count; i_jobs++ )
				{
					body.user.jobs[i_jobs] = new JobInfo();
					// Each entry must be a JSON object. Only its hp, atkp, intp and mndp are
					// copied, and any other keys in it are ignored.
					IDictionary jobs_dict = jobs_list[i_jobs] as IDictionary;
					body.user.jobs[i_jobs].hp = System.Convert.ToInt32( jobs_dict["hp"] );
					body.user.jobs[i_jobs].atkp = System.Convert.ToInt32( jobs_dict["atkp"] );
					body.user.jobs[i_jobs].intp = System.Convert.ToInt32( jobs_dict["intp"] );
					body.user.jobs[i_jobs].mndp = System.Convert.ToInt32( jobs_dict["mndp"] );
				}
			}
			// These fields still come from dict_user, after its nested jobs list. An exception
			// inside the jobs loop would leave them at their defaults.
			body.user.deck_max_per_arthur = System.Convert.ToInt32( dict_user["deck_max_per_arthur"] );
			body.user.tag_name = (string)dict_user["tag_name"];
			body.user.support_deck_set_card_num = System.Convert.ToInt32( dict_user["support_deck_set_card_num"] );
			body.user.bridgeid = (string)dict_user["bridgeid"];
			body.user.buddy_num = System.Convert.ToInt32( dict_user["buddy_num"] );
			body.user.buddy_max = System.Convert.ToInt32( dict_user["buddy_max"] );
			// リザルト報酬
			IList result_rewards_list = dict["result_rewards"] as IList;
			if( result_rewards_list != null && result_rewards_list.Count > 0 )
			{
				body.result_rewards = new ResultRewardInfo[ result_rewards_list.Count ];
				for( int i_result_rewards=0; i_result_rewards<result_rewards_list.Count; i_result_rewards++ )
				{
					body.result_rewards[i_result_rewards] = new ResultRewardInfo();
					IDictionary result_rewards_dict = result_rewards_list[i_result_rewards] as IDictionary;
					// reward
					IDictionary reward_dict = result_rewards_dict["reward"] as IDictionary;
					body.result_rewards[i_result_rewards].reward.type = System.Convert.ToInt32( reward_dict["type"] );
					body.result_rewards[i_result_rewards].reward.num = System.Convert.ToInt32( reward_dict["num"] );
					body.result_rewards[i_result_rewards].reward.reward_typeid = System.Convert.ToInt32( reward_dict["reward_typeid"] );
					// ToInt16 accepts -32768 to 32767. A card_lv of 32767 converts, and 32768
					// throws OverflowException.
					body.result_rewards[i_result_rewards].reward.card_lv = System.Convert.ToInt16( reward_dict["card_lv"] );
					body.result_rewards[i_result_rewards].reward.card_fame = System.Convert.ToInt16( reward_dict["card_fame"] );
					body.result_rewards[i_result_rewards].reward.card_love = System.Convert.ToInt32( reward_dict["card_love"] );
					// Same allocation rule as jobs: only a non-empty list creates the short array,
					// and each value passes through the Int16 range check.
					IList card_skill_lv_list = reward_dict["card_skill_lv"] as IList;
					if( card_skill_lv_list != null && card_skill_lv_list.Count > 0 )
					{
						body.result_rewards[i_result_rewards].reward.card_skill_lv = new short[ card_skill_lv_list.Count ];
						for( int i_card_skill_lv=0; i_card_skill_lv<card_skill_lv_list.Count; i_card_skill_lv++ )
						{
							body.result_rewards[i_result_rewards].reward.card_skill_lv[i_card_skill_lv] = System.Convert.ToInt16( card_skill_lv_list[i_card_skill_lv] );
						}
					}
					// uniqid
					IList uniqid_list = result_rewards_dict["uniqid"] as IList;
					if( uniqid_list != null && uniqid_list.Count > 0 )
					{
						body.result_rewards[i_result_rewards].uniqid = new long[ uniqid_list.Count ];
						for( int i_uniqid=0; i_uniqid<uniqid_list.Count; i_uniqid++ )
						{
							body.result_rewards[i_result_rewards].uniqid[i_uniqid] = System.Convert.ToInt64( uniqid_list[i_uniqid] );
						}
					}
					body.result_rewards[i_result_rewards].is_new = System.Convert.ToSByte( result_rewards_dict["is_new"] );
					body.result_rewards[i_result_rewards].auto_fusion_used = System.Convert.ToInt32( result_rewards_dict["auto_fusion_used"] );
					body.result_rewards[i_result_rewards].auto_loveup_used = System.Convert.ToInt32( result_rewards_dict["auto_loveup_used"] );
					// Each "add" entry carries its own reward with the same shape as the outer
					// one, plus is_new. No uniqid or auto_* fields are read for these entries.
					IList add_list = result_rewards_dict["add"] as IList;
					if( add_list != null && add_list.Count > 0 )
					{
						body.result_rewards[i_result_rewards].add = new AddResultRewardInfo[ add_list.Count ];
						for( int i_add=0; i_add<add_list.Count; i_add++ )
						{
							body.result_rewards[i_result_rewards].add[i_add] = new AddResultRewardInfo();
							IDictionary add_dict = add_list[i_add] as IDictionary;
							// reward
							IDictionary reward_dict2 = add_dict["reward"] as IDictionary;
							body.result_rewards[i_result_rewards].add[i_add].reward.type = System.Convert.ToInt32( reward_dict2["type"] );
							body.result_rewards[i_result_rewards].add[i_add].reward.num = System.Convert.ToInt32( reward_dict2["num"] );
							body.result_rewards[i_result_rewards].add[i_add].reward.reward_typeid = System.Convert.ToInt32( reward_dict2["reward_typeid"] );
							body.result_rewards[i_result_rewards].add[i_add].reward.card_lv = System.Convert.ToInt16( reward_dict2["card_lv"] );
							body.result_rewards[i_result_rewards].add[i_add].reward.card_fame = System.Convert.ToInt16( reward_dict2["card_fame"] );
							body.result_rewards[i_result_rewards].add[i_add].reward.card_love = System.Convert.ToInt32( reward_dict2["card_love"] );
							IList card_skill_lv_list2 = reward_dict2["card_skill_lv"] as IList;
							if( card_skill_lv_list2 != null && card_skill_lv_list2.Count > 0 )
							{
								body.result_rewards[i_result_rewards].add[i_add].reward.card_skill_lv = new short[ card_skill_lv_list2.Count ];
								for( int i_card_skill_lv2=0; i_card_skill_lv2<card_skill_lv_list2.Count; i_card_skill_lv2++ )
								{
									body.result_rewards[i_result_rewards].add[i_add].reward.card_skill_lv[i_card_skill_lv2] = System.Convert.ToInt16( card_skill_lv_list2[i_card_skill_lv2] );
								}
							}
							body.result_rewards[i_result_rewards].add[i_add].is_new = System.Convert.ToSByte( add_dict["is_new"] );
						}
					}
				}
			}
			// カードのデータ
			IList deck_cards_list = dict["deck_cards"] as IList;
			if( deck_cards_list != null && deck_cards_list.Count > 0 )
			{
				body.deck_cards = new CardInfo[ deck_cards_list.Count ];
				for( int i_deck_cards=0; i_deck_cards<deck_cards_list.Count; i_deck_cards++ )
				{
					body.deck_cards[i_deck_cards] = new CardInfo();
					IDictionary deck_cards_dict = deck_cards_list[i_deck_cards] as IDictionary;
					body.deck_cards[i_deck_cards].uniqid = System.Convert.ToInt64( deck_cards_dict["uniqid"] );
					body.deck_cards[i_deck_cards].cardid = System.Convert.ToInt32( deck_cards_dict["cardid"] );
					body.deck_cards[i_deck_cards].lv = System.Convert.ToInt32( deck_cards_dict["lv"] );
					body.deck_cards[i_deck_cards].lv_max = System.Convert.ToInt32( deck_cards_dict["lv_max"] );
					body.deck_cards[i_deck_cards].exp = System.Convert.ToInt32( deck_cards_dict["exp"] );
					body.deck_cards[i_deck_cards].love = System.Convert.ToInt32( deck_cards_dict["love"] );
					// The per-card skill levels follow the same rule as the other lists: only a
					// non-empty list becomes a short array, and each value must fit in Int16.
					IList skill_lv_list = deck_cards_dict["skill_lv"] as IList;
					if( skill_lv_list != null && skill_lv_list.Count > 0 )
					{
						body.deck_cards[i_deck_cards].skill_lv = new short[ skill_lv_list.Count ];
						for( int i_skill_lv=0; i_skill_lv<skill_lv_list.Count; i_skill_lv++ )
						{
							body.deck_cards[i_deck_cards].skill_lv[i_skill_lv] = System.Convert.ToInt16( skill_lv_list[i_skill_lv] );
						}
					}
					body.deck_cards[i_deck_cards].hp = System.Convert.ToInt32( deck_cards_dict["hp"] );
					body.deck_cards[i_deck_cards].atkp = System.Convert.ToInt32( deck_cards_dict["atkp"] );
					body.deck_cards[i_deck_cards].intp = System.Convert.ToInt32( deck_cards_dict["intp"] );
					body.deck_cards[i_deck_cards].mndp = System.Convert.ToInt32( deck_cards_dict["mndp"] );
					body.deck_cards[i_deck_cards].next_lv_exp = System.Convert.ToInt32( deck_cards_dict["next_lv_exp"] );
					body.deck_cards[i_deck_cards].now_lv_exp = System.Convert.ToInt32( deck_cards_dict["now_lv_exp"] );
					body.deck_cards[i_deck_cards].add_exp = System.Convert.ToInt32( deck_cards_dict["add_exp"] );
					body.deck_cards[i_deck_cards].base_add_price = System.Convert.ToInt32( deck_cards_dict["base_add_price"] );
					body.deck_cards[i_deck_cards].is_lock = System.Convert.ToSByte( deck_cards_dict["is_lock"] );
					body.deck_cards[i_deck_cards].create_time = System.Convert.ToInt32( deck_cards_dict["create_time"] );
					body.deck_cards[i_deck_cards].fame = System.Convert.ToInt32( deck_cards_dict["fame"] );
					body.deck_cards[i_deck_cards].slot = System.Convert.ToInt32( deck_cards_dict["slot"] );
					// Each passive entry contributes only hp and atkp. Other keys in the entry are
					// not read.
					IList passive_list = deck_cards_dict["passive"] as IList;
					if( passive_list != null && passive_list.Count > 0 )
					{
						body.deck_cards[i_deck_cards].passive = new PassiveInfo[ passive_list.Count ];
						for( int i_passive=0; i_passive<passive_list.Count; i_passive++ )
						{
							body.deck_cards[i_deck_cards].passive[i_passive] = new PassiveInfo();
							IDictionary passive_dict = passive_list[i_passive] as IDictionary;
							body.deck_cards[i_deck_cards].passive[i_passive].hp = System.Convert.ToInt32( passive_dict["hp"] );
							body.deck_cards[i_deck_cards].passive[i_passive].atkp = System.Convert.ToInt32( passive_dict["atkp"] );
						}
					}
				}
			}
			// Same mapping as deck_cards, but from the "new_cards" key into body.new_cards. The
			// two blocks run in sibling scopes, so the loop index names can repeat.
			IList new_cards_list = dict["new_cards"] as IList;
			if( new_cards_list != null && new_cards_list.Count > 0 )
			{
				body.new_cards = new CardInfo[ new_cards_list.Count ];
				for( int i_new_cards=0; i_new_cards<new_cards_list.Count; i_new_cards++ )
				{
					body.new_cards[i_new_cards] = new CardInfo();
					IDictionary new_cards_dict = new_cards_list[i_new_cards] as IDictionary;
					body.new_cards[i_new_cards].uniqid = System.Convert.ToInt64( new_cards_dict["uniqid"] );
					body.new_cards[i_new_cards].cardid = System.Convert.ToInt32( new_cards_dict["cardid"] );
					body.new_cards[i_new_cards].lv = System.Convert.ToInt32( new_cards_dict["lv"] );
					body.new_cards[i_new_cards].lv_max = System.Convert.ToInt32( new_cards_dict["lv_max"] );
					body.new_cards[i_new_cards].exp = System.Convert.ToInt32( new_cards_dict["exp"] );
					body.new_cards[i_new_cards].love = System.Convert.ToInt32( new_cards_dict["love"] );
					IList skill_lv_list2 = new_cards_dict["skill_lv"] as IList;
					if( skill_lv_list2 != null && skill_lv_list2.Count > 0 )
					{
						body.new_cards[i_new_cards].skill_lv = new short[ skill_lv_list2.Count ];
						for( int i_skill_lv=0; i_skill_lv<skill_lv_list2.Count; i_skill_lv++ )
						{
							body.new_cards[i_new_cards].skill_lv[i_skill_lv] = System.Convert.ToInt16( skill_lv_list2[i_skill_lv] );
						}
					}
					body.new_cards[i_new_cards].hp = System.Convert.ToInt32( new_cards_dict["hp"] );
					body.new_cards[i_new_cards].atkp = System.Convert.ToInt32( new_cards_dict["atkp"] );
					body.new_cards[i_new_cards].intp = System.Convert.ToInt32( new_cards_dict["intp"] );
					body.new_cards[i_new_cards].mndp = System.Convert.ToInt32( new_cards_dict["mndp"] );
					body.new_cards[i_new_cards].next_lv_exp = System.Convert.ToInt32( new_cards_dict["next_lv_exp"] );
					body.new_cards[i_new_cards].now_lv_exp = System.Convert.ToInt32( new_cards_dict["now_lv_exp"] );
					body.new_cards[i_new_cards].add_exp = System.Convert.ToInt32( new_cards_dict["add_exp"] );
					body.new_cards[i_new_cards].base_add_price = System.Convert.ToInt32( new_cards_dict["base_add_price"] );
					body.new_cards[i_new_cards].is_lock = System.Convert.ToSByte( new_cards_dict["is_lock"] );
					body.new_cards[i_new_cards].create_time = System.Convert.ToInt32( new_cards_dict["create_time"] );
					body.new_cards[i_new_cards].fame = System.Convert.ToInt32( new_cards_dict["fame"] );
					body.new_cards[i_new_cards].slot = System.Convert.ToInt32( new_cards_dict["slot"] );
					IList passive_list2 = new_cards_dict["passive"] as IList;
					if( passive_list2 != null && passive_list2.Count > 0 )
					{
						body.new_cards[i_new_cards].passive = new PassiveInfo[ passive_list2.Count ];
						for( int i_passive=0; i_passive<passive_list2.Count; i_passive++ )
						{
							body.new_cards[i_new_cards].passive[i_passive] = new PassiveInfo();
							IDictionary passive_dict2 = passive_list2[i_passive] as IDictionary;
							body.new_cards[i_new_cards].passive[i_passive].hp = System.Convert.ToInt32( passive_dict2["hp"] );
							body.new_cards[i_new_cards].passive[i_passive].atkp = System.Convert.ToInt32( passive_dict2["atkp"] );
						}
					}
				}
			}
			// 取得カードスタック
			IList new_stack_cards_list = dict["new_stack_cards"] as IList;
			if( new_stack_cards_list != null && new_stack_cards_list.Count > 0 )
			{
				body.new_stack_cards = new CardStackInfo[ new_stack_cards_list.Count ];
				for( int i_new_stack_cards=0; i_new_stack_cards<new_stack_cards_list.Count; i_new_stack_cards++ )
				{
					body.new_stack_cards[i_new_stack_cards] = new CardStackInfo();
					IDictionary new_stack_cards_dict = new_stack_cards_list[i_new_stack_cards] as IDictionary;
					body.new_stack_cards[i_new_stack_cards].cardid = System.Convert.ToInt32( new_stack_cards_dict["cardid"] );
					body.new_stack_cards[i_new_stack_cards].num = System.Convert.ToInt32( new_stack_cards_dict["num"] );
					body.new_stack_cards[i_new_stack_cards].hp = System.Convert.ToInt32( new_stack_cards_dict["hp"] );
					body.new_stack_cards[i_new_stack_cards].atkp = System.Convert.ToInt32( new_stack_cards_dict["atkp"] );
					body.new_stack_cards[i_new_stack_cards].intp = System.Convert.ToInt32( new_stack_cards_dict["intp"] );
					body.new_stack_cards[i_new_stack_cards].mndp = System.Convert.ToInt32( new_stack_cards_dict["mndp"] );
					body.new_stack_cards[i_new_stack_cards].add_exp = System.Convert.ToInt32( new_stack_cards_dict["add_exp"] );
					body.new_stack_cards[i_new_stack_cards].base_add_price = System.Convert.ToInt32( new_stack_cards_dict["base_add_price"] );
				}
			}
			// アイテム獲得
			IList new_items_list = dict["new_items"] as IList;
			if( new_items_list != null && new_items_list.Count > 0 )
			{
				body.new_items = new ItemInfo[ new_items_list.Count ];
				for( int i_new_items=0; i_new_items<new_items_list.Count; i_new_items++ )
				{
					body.new_items[i_new_items] = new ItemInfo();
					IDictionary new_items_dict = new_items_list[i_new_items] as IDictionary;
					body.new_items[i_new_items].itemid = System.Convert.ToInt32( new_items_dict["itemid"] );
					body.new_items[i_new_items].num = System.Convert.ToInt32( new_items_dict["num"] );
					body.new_items[i_new_items].limit_time = System.Convert.ToInt32( new_items_dict["limit_time"] );
					// exchange
					IDictionary exchange_dict = new_items_dict["exchange"] as IDictionary;
					body.new_items[i_new_items].exchange.is_appear_event = System.Convert.ToSByte( exchange_dict["is_appear_event"] );
					body.new_items[i_new_items].exchange.eventid = System.Convert.ToInt32( exchange_dict["eventid"] );
					body.new_items[i_new_items].exchange.need_num = System.Convert.ToInt32( exchange_dict["need_num"] );
					// reward
					IDictionary reward_dict3 = exchange_dict["reward"] as IDictionary;
					body.new_items[i_new_items].exchange.reward.type = System.Convert.ToInt32( reward_dict3["type"] );
					body.new_items[i_new_items].exchange.reward.num = System.Convert.ToInt32( reward_dict3["num"] );
					body.new_items[i_new_items].exchange.reward.reward_typeid = System.Convert.ToInt32( reward_dict3["reward_typeid"] );
					body.new_items[i_new_items].exchange.reward.card_lv = System.Convert.ToInt16( reward_dict3["card_lv"] );
					body.new_items[i_new_items].exchange.reward.card_fame = System.Convert.ToInt16( reward_dict3["card_fame"] );
					body.new_items[i_new_items].exchange.reward.card_love = System.Convert.ToInt32( reward_dict3["card_love"] );
					IList card_skill_lv_list3 = reward_dict3["card_skill_lv"] as IList;
					if( card_skill_lv_list3 != null && card_skill_lv_list3.Count > 0 )
					{
						body.new_items[i_new_items].exchange.reward.card_skill_lv = new short[ card_skill_lv_list3.Count ];
						for( int i_card_skill_lv=0; i_card_skill_lv<card_skill_lv_list3.Count; i_card_skill_lv++ )
						{
							body.new_items[i_new_items].exchange.reward.card_skill_lv[i_card_skill_lv] = System.Convert.ToInt16( card_skill_lv_list3[i_card_skill_lv] );
						}
					}
				}
			}
			// 天導器を取得
			IList new_sphrs_list = dict["new_sphrs"] as IList;
			if( new_sphrs_list != null && new_sphrs_list.Count > 0 )
			{
				body.new_sphrs = new SphrInfo[ new_sphrs_list.Count ];
				for( int i_new_sphrs=0; i_new_sphrs<new_sphrs_list.Count; i_new_sphrs++ )
				{
					body.new_sphrs[i_new_sphrs] = new SphrInfo();
					IDictionary new_sphrs_dict = new_sphrs_list[i_new_sphrs] as IDictionary;
					body.new_sphrs[i_new_sphrs].uniqid = System.Convert.ToInt64( new_sphrs_dict["uniqid"] );
					body.new_sphrs[i_new_sphrs].sphrid = System.Convert.ToInt32( new_sphrs_dict["sphrid"] );
					body.new_sphrs[i_new_sphrs].lv = System.Convert.ToInt32( new_sphrs_dict["lv"] );
					body.new_sphrs[i_new_sphrs].exp = System.Convert.ToInt32( new_sphrs_dict["exp"] );
					body.new_sphrs[i_new_sphrs].next_lv_exp = System.Convert.ToInt32( new_sphrs_dict["next_lv_exp"] );
					body.new_sphrs[i_new_sphrs].now_lv_exp = System.Convert.ToInt32( new_sphrs_dict["now_lv_exp"] );
					body.new_sphrs[i_new_sphrs].add_exp = System.Convert.ToInt32( new_sphrs_dict["add_exp"] );
					body.new_sphrs[i_new_sphrs].base_add_price = System.Convert.ToInt32( new_sphrs_dict["base_add_price"] );
					body.new_sphrs[i_new_sphrs].is_lock = System.Convert.ToSByte( new_sphrs_dict["is_lock"] );
					body.new_sphrs[i_new_sphrs].create_time = System.Convert.ToInt32( new_sphrs_dict["create_time"] );
				}
			}
			// アーサー者の相棒を取得or生成
			IList new_buddys_list = dict["new_buddys"] as IList;
			if( new_buddys_list != null && new_buddys_list.Count > 0 )
			{
				body.new_buddys = new BuddyInfo[ new_buddys_list.Count ];
				for( int i_new_buddys=0; i_new_buddys<new_buddys_list.Count; i_new_buddys++ )
				{
					body.new_buddys[i_new_buddys] = new BuddyInfo();
					IDictionary new_buddys_dict = new_buddys_list[i_new_buddys] as IDictionary;
					body.new_buddys[i_new_buddys].uniqid = System.Convert.ToInt64( new_buddys_dict["uniqid"] );
					body.new_buddys[i_new_buddys].buddyid = System.Convert.ToInt32( new_buddys_dict["buddyid"] );
					body.new_buddys[i_new_buddys].lv = System.Convert.ToInt32( new_buddys_dict["lv"] );
					body.new_buddys[i_new_buddys].exp = System.Convert.ToInt32( new_buddys_dict["exp"] );
					body.new_buddys[i_new_buddys].next_lv_exp = System.Convert.ToInt32( new_buddys_dict["next_lv_exp"] );
					body.new_buddys[i_new_buddys].now_lv_exp = System.Convert.ToInt32( new_buddys_dict["now_lv_exp"] );
					body.new_buddys[i_new_buddys].add_exp = System.Convert.ToInt32( new_buddys_dict["add_exp"] );
					body.new_buddys[i_new_buddys].base_add_price = System.Convert.ToInt32( new_buddys_dict["base_add_price"] );
					body.new_buddys[i_new_buddys].is_lock = System.Convert.ToSByte( new_buddys_dict["is_lock"] );
					body.new_buddys[i_new_buddys].create_time = System.Convert.ToInt32( new_buddys_dict["create_time"] );
				}
			}
			// A top-level sbyte flag. If the key is absent it reads as 0, by the null-to-zero rule
			// of Convert.
			body.is_result_reward_in_present_box = System.Convert.ToSByte( dict["is_result_reward_in_present_box"] );
			// 解放通知
			IList unlock_notice_list = dict["unlock_notice"] as IList;
			if( unlock_notice_list != null && unlock_notice_list.Count > 0 )
			{
				body.unlock_notice = new UnlockNotificationInfo[ unlock_notice_list.Count ];
				for( int i_unlock_notice=0; i_unlock_notice<unlock_notice_list.Count; i_unlock_notice++ )
				{
					body.unlock_notice[i_unlock_notice] = new UnlockNotificationInfo();
					IDictionary unlock_notice_dict = unlock_notice_list[i_unlock_notice] as IDictionary;
					// story
					IList story_list = unlock_notice_dict["story"] as IList;
					if( story_list != null && story_list.Count > 0 )
					{
						body.unlock_notice[i_unlock_notice].story = new UnlockStoryNotificationInfo[ story_list.Count ];
						for( int i_story=0; i_story<story_list.Count; i_story++ )
						{
							body.unlock_notice[i_unlock_notice].story[i_story] = new UnlockStoryNotificationInfo();
							IDictionary story_dict = story_list[i_story] as IDictionary;
							body.unlock_notice[i_unlock_notice].story[i_story].story_mainid = System.Convert.ToInt32( story_dict["story_mainid"] );
							body.unlock_notice[i_unlock_notice].story[i_story].title = (string)story_dict["title"];
						}
					}
					// battle
					IList battle_list = unlock_notice_dict["battle"] as IList;
					if( battle_list != null && battle_list.Count > 0 )
					{
						body.unlock_notice[i_unlock_notice].battle = new UnlockBattleNotificationInfo[ battle_list.Count ];
						for( int i_battle=0; i_battle<battle_list.Count; i_battle++ )
						{
							body.unlock_notice[i_unlock_notice].battle[i_battle] = new UnlockBattleNotificationInfo();
							IDictionary battle_dict = battle_list[i_battle] as IDictionary;
							body.unlock_notice[i_unlock_notice].battle[i_battle].bossid = System.Convert.ToInt32( battle_dict["bossid"] );
							body.unlock_notice[i_unlock_notice].battle[i_battle].name = (string)battle_dict["name"];
							body.unlock_notice[i_unlock_notice].battle[i_battle].difficulty = (string)battle_dict["difficulty"];
							// Enum.Parse is case-sensitive and accepts a member name or a numeric
							// string. A long 2 becomes "2" and parses to the value 2 even if no
							// member has that value, while an unknown name throws
							// ArgumentException. The key must be present, because ToString is
							// called on its value.
							body.unlock_notice[i_unlock_notice].battle[i_battle].start_rule = (TEAMBATTLE_START_RULE)System.Enum.Parse(typeof( TEAMBATTLE_START_RULE ), battle_dict["start_rule"].ToString());
						}
					}
					// teambattle_story
					IList teambattle_story_list = unlock_notice_dict["teambattle_story"] as IList;
					if( teambattle_story_list != null && teambattle_story_list.Count > 0 )
					{
						body.unlock_notice[i_unlock_notice].teambattle_story = new UnlockTeamBattleStoryNotificationInfo[ teambattle_story_list.Count ];
						for( int i_teambattle_story=0; i_teambattle_story<teambattle_story_list.Count; i_teambattle_story++ )
						{
							body.unlock_notice[i_unlock_notice].teambattle_story[i_teambattle_story] = new UnlockTeamBattleStoryNotificationInfo();
							IDictionary teambattle_story_dict = teambattle_story_list[i_teambattle_story] as IDictionary;
							body.unlock_notice[i_unlock_notice].teambattle_story[i_teambattle_story].story_teambattleid = System.Convert.ToInt32( teambattle_story_dict["story_teambattleid"] );
							// name and title both go through the string cast, so they must be JSON
							// strings or null.
							body.unlock_notice[i_unlock_notice].teambattle_story[i_teambattle_story].name = (string)teambattle_story_dict["name"];
							body.unlock_notice[i_unlock_notice].teambattle_story[i_teambattle_story].title = (string)teambattle_story_dict["title"];
						}
					}
				}
			}


			// Normal exit. The fully filled object reaches the same hook as the early exit.
			return onExploreEnd(body);
		}
		
		/// <summary>
		/// The base hook ignores the data and returns 0. It receives objects from both exits, so an
		/// override must cope with one that holds only constructor defaults.
		/// </summary>
		protected virtual int onExploreEnd(ExploreEndReceiveData proto)
		{
			return 0;
		}
		
		/// <summary>
		/// Only the null-ness of proto is read, never its fields, to pick the request body. Both
		/// branches send with the EXPLOREEND method id and ExploreEndReceive as the reply handler,
		/// and return SendCall's result.
		/// </summary>
		public int ExploreEndSend(ExploreEndSendData proto)
		{
			string body;
			if( proto == null )
			{
				// Serializing an empty Dictionary produces the text "{}".
				Dictionary<string, object> dict = new Dictionary<string, object>();
				body = MiniJSON.Json.Serialize(dict);
				return SendCall(body, PROTO_METHOD_DEF.EXPLOREEND, ExploreEndReceive);
			}
			else
			{
				// A non-null proto sends an empty string, not "{}".
				body = "";
				return SendCall(body, PROTO_METHOD_DEF.EXPLOREEND, ExploreEndReceive);
			}
		}
	}

}
