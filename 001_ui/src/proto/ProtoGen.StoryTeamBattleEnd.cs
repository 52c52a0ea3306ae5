/*
 * Turns the server's reply at the end of a story team battle into a StoryTeamBattleEndReceiveData
 * and passes it to onStoryTeamBattleEnd, returning that handler's int result. The raw packet holds
 * up to three newline-separated parts: a common header checked by CommonReceive, a JSON body, and
 * a popup part checked by PopupReceive. MiniJSON reads the body, which is then copied section by
 * section: user state, clear rewards, new cards, stacked cards, items, sphrs and buddys, a
 * present-box flag, unlock notices, and burst-unlock results with their own rewards, buddys and
 * decks. An absent or empty list leaves its array field as the data constructor set it. Nested
 * objects and scalar values are read without checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
namespace proto
{
public partial class ProtoGen
{
	/// <summary>
	/// The result is always what onStoryTeamBattleEnd returns, on both the early exit and the full
	/// parse. A conversion error anywhere in the body throws out of this method before the handler
	/// is reached, so the handler never receives a half-filled res_data.
	/// </summary>
	public int StoryTeamBattleEndReceive( string packet )
	{
		// The split relies on none of the three parts containing a raw newline, so the JSON body
		// has to arrive on one line. Otherwise its tail would shift into the popup slot and the
		// body would fail to parse. For example, "hdr\n{...}" gives two words, so popup_packet
		// below becomes empty.
		string[] words = packet.Split('\n');
		string common_packet = words[0];
		// Missing trailing parts become empty strings instead of being indexed past the array's
		// end, so a header-only packet still reaches the checks below.
		string data_packet = 1 < words.Length ? words[1] : string.Empty;
		string popup_packet = 2 < words.Length ? words[2] : string.Empty;

		// Created before the checks so that the early exit can hand the handler an object with
		// nothing read from the server.
		StoryTeamBattleEndReceiveData res_data = new StoryTeamBattleEndReceiveData();
		// The || chain short-circuits. PopupReceive runs only when CommonReceive returned zero or
		// more, and the body length is tested last, so a popup is still processed for a reply
		// whose body is empty. Any negative result, or an empty body, returns the handler's result
		// for the freshly constructed res_data.
		if( 0 > CommonReceive( common_packet ) || 0 > PopupReceive( popup_packet ) || 0 == data_packet.Length )
			return onStoryTeamBattleEnd( res_data );

		// MiniJSON yields objects as dictionaries, arrays as lists, integers as long and numbers
		// with a fraction as double; the Convert calls below narrow these. If the body is not a
		// JSON object, dict is null and the first lookup below throws.
		IDictionary dict = Json.Deserialize( data_packet ) as IDictionary;

		{
			// ユーザー情報
			IDictionary d = dict["user"] as IDictionary;
			// The user object must be present, because d is not null-checked. A JSON null converts
			// to 0 through Convert.ToInt32, and casting it to string gives null, so null scalars
			// pass through quietly instead of failing.
			res_data.user.userid 						= Convert.ToInt32(d["userid"]);						// ユーザーID
			res_data.user.name 							= (string)d["name"];								// 名前
			// Convert.ToSByte accepts only -128 to 127. A larger value throws OverflowException
			// and abandons the whole parse, including the sections that have not been read yet.
			res_data.user.active_arthur_type 			= Convert.ToSByte(d["active_arthur_type"]);			// 装備中のアルターエゴのタイプ
            res_data.user.arthur_rank                   = Convert.ToInt32(d["arthur_rank"]);                // アルターエゴのランク
			// If the server sent a fractional number, Convert.ToInt32 on the resulting double
			// rounds half to even: 2.5 becomes 2 and 3.5 becomes 4.
			res_data.user.lv 							= Convert.ToInt32( d["lv"] );						// レベル
			res_data.user.exp 							= Convert.ToInt32( d["exp"] );						// 経験値
			res_data.user.now_lv_exp 					= Convert.ToInt32( d["now_lv_exp"] );				// 現レベルでの累計経験値
			res_data.user.next_lv_exp 					= Convert.ToInt32( d["next_lv_exp"] );				// 次レベルでの累計経験値
			res_data.user.fame							= Convert.ToInt32(d["fame"]);						// 知名度
			// Unique IDs are widened to long. A value above 2147483647 is kept intact here,
			// whereas the same value passed through Convert.ToInt32 would throw OverflowException.
			res_data.user.leader_card_uniqid 			= Convert.ToInt64( d["leader_card_uniqid"] );		// リーダーカードユニークID
			res_data.user.leader_cardid					= Convert.ToInt32( d["leader_cardid"] );			// リーダーのカードID
			res_data.user.comment 						= (string)d["comment"];								// コメント
            res_data.user.ap 							= Convert.ToInt32(d["ap"] );						// 所持AP
			res_data.user.ap_max 						= Convert.ToInt32(d["ap_max"] );					// 所持APの最大値
			// The ap and bp timers are copied exactly as the server sent them. Nothing here
			// adjusts them for the time between the server producing the reply and this parse.
			res_data.user.ap_next_sec 					= Convert.ToInt32(d["ap_next_sec"] );				// 次のAP回復までの秒
			res_data.user.ap_heal_sec 					= Convert.ToInt32(d["ap_heal_sec"] );				// AP1を回復するのに数秒かかるか
			res_data.user.bp 							= Convert.ToInt32(d["bp"] );						// 所持BP
			res_data.user.bp_max 						= Convert.ToInt32(d["bp_max"] );					// 所持BPの最大値
			res_data.user.bp_next_sec 					= Convert.ToInt32(d["bp_next_sec"] );				// 次のBP回復までの秒
			res_data.user.bp_heal_sec 					= Convert.ToInt32(d["bp_heal_sec"] );				// BP1を回復するのに数秒かかるか
			res_data.user.card_max_extend 				= Convert.ToInt32(d["card_max_extend"] );			// 拡張容量を加味したカードの最大所持数
			res_data.user.card_num 						= Convert.ToInt32(d["card_num"] );					// カードの所持数
			res_data.user.card_max 						= Convert.ToInt32(d["card_max"] );					// カードの最大所持数
			res_data.user.card_extend_limit 			= Convert.ToInt32(d["card_extend_limit"] );			// カードストック拡張の最大数
			res_data.user.card_container_num			= Convert.ToInt32(d["card_container_num"] );		// サーヴァント保管数
			res_data.user.card_container_max_extend		= Convert.ToInt32(d["card_container_max_extend"] );	// 拡張容量を加味したサーヴァント保管所の最大容量
			res_data.user.card_container_max			= Convert.ToInt32(d["card_container_max"] );		// サーヴァント保管所の最大容量
			res_data.user.card_container_extend_limit	= Convert.ToInt32(d["card_container_extend_limit"] );// サーヴァント保管所拡張の最大数
			res_data.user.sphr_num 						= Convert.ToInt32(d["sphr_num"] );					// 聖晶石所持数
			res_data.user.sphr_max 						= Convert.ToInt32(d["sphr_max"] );					// 聖晶石の最大所持数
			res_data.user.friend_max 					= Convert.ToInt32(d["friend_max"] );				// 友達最大所持数(エディット含む)
			res_data.user.friend_max_extend				= Convert.ToInt32(d["friend_max_extend"]);			// 拡張容量を加味した友達の総最大数
			res_data.user.friend_extend_limit			= Convert.ToInt32(d["friend_extend_limit"]);		// 友達拡張の最大数
			res_data.user.gold 							= Convert.ToInt32( d["gold"] );						// ゴールド所持数
			res_data.user.fp 							= Convert.ToInt32( d["fp"] );						// FP所持数
			res_data.user.coin 							= Convert.ToInt32( d["coin"] );						// 課金通貨
			res_data.user.coin_free 					= Convert.ToInt32( d["coin_free"] );				// 無料通貨
			res_data.user.enter_state 					= Convert.ToSByte(d["enter_state"]);				// ユーザーが酒場にいるかどうか(0 = 入っていない / 1 = 入っている)
			res_data.user.navi_type 					= Convert.ToSByte(d["navi_type"]);					// ナビゲーターのタイプ
			// A direct string cast, not a conversion: a JSON number under inviteid would throw
			// InvalidCastException instead of becoming its text.
			res_data.user.inviteid 						= (string)d["inviteid"];							// 招待された時にコードとして使う人固有の文字列
			// ジョブ情報
            IList l1 = d["jobs"] as IList;
            // jobs is allocated only when the list has at least one entry. For a missing key, a
            // non-list value or [], the field keeps whatever the constructor set, so readers must
            // handle that case. The same rule holds for every list section below.
            if (null != l1 && 0 < l1.Count)
            {
                // The array length follows the list count, so jobs[i] corresponds to the i-th JSON
                // element. For three job entries this allocates a JobInfo[3] filled in order.
                res_data.user.jobs = new JobInfo[l1.Count];
                for (int i = 0; i < l1.Count; ++i)
                {
                    res_data.user.jobs[i] = new JobInfo();
                    // Each element must be an object. A non-object element makes d2 null, and the
                    // hp lookup on the next line throws.
                    IDictionary d2 = l1[i] as IDictionary;
                    res_data.user.jobs[i].hp = Convert.ToInt32(d2["hp"]);				    // HP
                    res_data.user.jobs[i].atkp = Convert.ToInt32(d2["atkp"]);				// 物理攻撃力
                    res_data.user.jobs[i].intp = Convert.ToInt32(d2["intp"]);				// 魔術攻撃力
                    res_data.user.jobs[i].mndp = Convert.ToInt32(d2["mndp"]);				// 精神攻撃力
                }
            }

            // These scalars are looked up by name, so their position after the jobs list does not
            // depend on the JSON key order.
            res_data.user.deck_max_per_arthur = Convert.ToInt32(d["deck_max_per_arthur"]);  // アルターエゴ毎の編成数
            res_data.user.tag_name = (string)d["tag_name"];						            // タグ
			res_data.user.support_deck_set_card_num = Convert.ToInt32(d["support_deck_set_card_num"]); 
			// Read with a string cast like the other text fields; a null value leaves bridgeid
			// null.
			res_data.user.bridgeid = (string)d["bridgeid"];                                 // 聖晶石の虹掛けギミック

			// バディ情報
			res_data.user.buddy_num 					= Convert.ToInt32(d["buddy_num"] );	// バディ所持数
			res_data.user.buddy_max 					= Convert.ToInt32(d["buddy_max"] );	// バディの最大所持数
		}

		{
			// Each clear reward has this shape: a reward object, an optional uniqid list, flags,
			// and an optional add list of extra rewards. The same shape is read again for
			// burst_unlock rewards, so a field added to it has to be read in every copy.
			IList l1 = dict["clear_rewards"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				res_data.clear_rewards = new ResultRewardInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.clear_rewards[i] = new ResultRewardInfo();
					IDictionary d = l1[i] as IDictionary;

					// 報酬
					{
						// The reward object is required for each element. card_lv and card_fame
						// are narrowed to short, so a value beyond 32767 throws OverflowException.
						IDictionary d2 = d["reward"] as IDictionary;
						res_data.clear_rewards[i].reward.type 				    = Convert.ToInt32(d2["type"] );				// コンテンツタイプ
						res_data.clear_rewards[i].reward.num 				    = Convert.ToInt32(d2["num"] );				// 個数
						res_data.clear_rewards[i].reward.reward_typeid 		    = Convert.ToInt32(d2["reward_typeid"] );	// 報酬ID
						res_data.clear_rewards[i].reward.card_lv				= Convert.ToInt16(d2["card_lv"] );	        // カードレベル
                        res_data.clear_rewards[i].reward.card_fame			    = Convert.ToInt16(d2["card_fame"] );	    // カード知名度
                        res_data.clear_rewards[i].reward.card_love 			    = Convert.ToInt32(d2["card_love"] );	    // カードの愛
						{
							IList l2 = d2["card_skill_lv"] as IList;
							if (null != l2 && 0 < l2.Count)
							{
                                // Given card_skill_lv [1, 3, 10], this allocates a short[3]
                                // holding 1, 3 and 10 in the same order.
                                res_data.clear_rewards[i].reward.card_skill_lv = new short[l2.Count];
								for (int j = 0; j < l2.Count; ++j)
								{
									res_data.clear_rewards[i].reward.card_skill_lv[j] = Convert.ToInt16(l2[j]); // スキルレベル
								}
							}
						}
					}
					IList l5 = d["uniqid"] as IList;	// サーヴァント・聖晶石・バディのユニークIDが割り当てられていれば格納される
					// The uniqid array takes its length from its own list, not from reward.num;
					// nothing here checks the two against each other.
					if (null != l5 && 0 < l5.Count)
					{
						res_data.clear_rewards[i].uniqid = new long[l5.Count];
						for (int k = 0; k < l5.Count; ++k)
						{
							res_data.clear_rewards[i].uniqid[k] = Convert.ToInt64(l5[k] );	// ユニークID
						}
					}
					res_data.clear_rewards[i].is_new = Convert.ToSByte(d["is_new"] );		// お知らせフラグ
					// The two auto flags are ints, unlike is_new, which is an sbyte; each is
					// copied as sent.
					res_data.clear_rewards[i].auto_fusion_used = Convert.ToInt32(d["auto_fusion_used"]); // オートクラフト使用
					res_data.clear_rewards[i].auto_loveup_used = Convert.ToInt32(d["auto_loveup_used"]); // オートお絆レベルアップ使用
					// 追加報酬
					IList l3 = d["add"] as IList;
					// Extra rewards are allocated only when add has entries, so a clear reward
					// without extras keeps its add field as constructed.
					if (null != l3 && 0 < l3.Count)
					{
						res_data.clear_rewards[i].add = new AddResultRewardInfo[l3.Count];
						for (int j = 0; j < l3.Count; ++j)
						{
							res_data.clear_rewards[i].add[j] = new AddResultRewardInfo();
							IDictionary d2 = l3[j] as IDictionary;

							// 追加報酬
							{
								// Each extra reward repeats the main reward's fields, including
								// its own optional card_skill_lv list.
								IDictionary d3 = d2["reward"] as IDictionary;
								res_data.clear_rewards[i].add[j].reward.type 				    = Convert.ToInt32(d3["type"] );				// コンテンツタイプ
								res_data.clear_rewards[i].add[j].reward.num 				    = Convert.ToInt32(d3["num"] );				// 個数
								res_data.clear_rewards[i].add[j].reward.reward_typeid 		    = Convert.ToInt32(d3["reward_typeid"] );	// 報酬ID
								res_data.clear_rewards[i].add[j].reward.card_lv				    = Convert.ToInt16(d3["card_lv"] );	        // カードレベル
								res_data.clear_rewards[i].add[j].reward.card_fame			    = Convert.ToInt16(d3["card_fame"] );	    // カード知名度
								res_data.clear_rewards[i].add[j].reward.card_love 			    = Convert.ToInt32(d3["card_love"] );	    // カードの愛
								{
									IList l4 = d3["card_skill_lv"] as IList;
									if (null != l4 && 0 < l4.Count)
									{
										res_data.clear_rewards[i].add[j].reward.card_skill_lv = new short[l4.Count];
										for (int k = 0; k < l4.Count; ++k)
										{
											res_data.clear_rewards[i].add[j].reward.card_skill_lv[k] = Convert.ToInt16(l4[k]); // スキルレベル
										}
									}
								}
							}

							// Each extra reward has its own is_new flag, read separately from the
							// parent reward's flag.
							res_data.clear_rewards[i].add[j].is_new = Convert.ToSByte(d2["is_new"] );		// お知らせフラグ
						}
					}
				}
			}
		}

		{
			// 新規入手サーヴァント
			IList l1 = dict["new_cards"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// new_cards[i] follows the i-th JSON entry; each card carries its own uniqid,
				// unlike the stacked cards read further down.
				res_data.new_cards = new CardInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.new_cards[i] = new CardInfo();
					IDictionary d = l1[i] as IDictionary;

					res_data.new_cards[i].uniqid 											= Convert.ToInt64(d["uniqid"]);					// サーヴァントユニークID
					res_data.new_cards[i].cardid											= Convert.ToInt32(d["cardid"]);					// カードID
					res_data.new_cards[i].lv 												= Convert.ToInt32(d["lv"]);						// レベル
					res_data.new_cards[i].lv_max											= Convert.ToInt32(d["lv_max"]);					// レベルMax
					res_data.new_cards[i].exp 												= Convert.ToInt32(d["exp"]);					// 経験値
					res_data.new_cards[i].love 												= Convert.ToInt32(d["love"]);					// 愛
					// skill_lv is optional per card. If it is missing or empty, that card's
					// skill_lv stays as constructed while its other fields are still read.
					IList l2 = d["skill_lv"] as IList;
					if (null != l2 && 0 < l2.Count)
					{
						res_data.new_cards[i].skill_lv = new short[l2.Count];
						for (int j = 0; j < l2.Count; ++j)
						{
							res_data.new_cards[i].skill_lv[j]									= Convert.ToInt16(l2[j]);						// スキルLv
						}
					}
					res_data.new_cards[i].hp 												= Convert.ToInt32(d["hp"]);						// HP
                    res_data.new_cards[i].atkp 												= Convert.ToInt32(d["atkp"]);					// 物理攻撃力
					res_data.new_cards[i].intp 												= Convert.ToInt32(d["intp"]);					// 魔術攻撃力
					res_data.new_cards[i].mndp 												= Convert.ToInt32(d["mndp"]);					// 精神攻撃力
					res_data.new_cards[i].next_lv_exp 										= Convert.ToInt32(d["next_lv_exp"]);			// 次レベルまでの経験値
					res_data.new_cards[i].now_lv_exp 										= Convert.ToInt32(d["now_lv_exp"]);				// 今レベルでのトータル経験値
					res_data.new_cards[i].add_exp 											= Convert.ToInt32(d["add_exp"]);				// 吸収した時に手に入る経験値
					res_data.new_cards[i].base_add_price 									= Convert.ToInt32(d["base_add_price"]);			// 吸収した時に手に入る銀貨
					res_data.new_cards[i].is_lock 											= Convert.ToSByte(d["is_lock"]);				// 素材から除外するフラグ(0 = 素材にできる / 1 = 素材にできない)
					// create_time is narrowed to int, so a value above 2147483647 throws
					// OverflowException.
					res_data.new_cards[i].create_time										= Convert.ToInt32(d["create_time"]);			// 作成日時
					res_data.new_cards[i].fame												= Convert.ToInt32(d["fame"]);					// 知名度
					res_data.new_cards[i].slot												= Convert.ToInt32(d["slot"]);					// 概念礼装装備枠フラグ
					{
						// Only hp and atkp are read from each passive entry; any other keys in the
						// entry are ignored.
						IList l3 = d["passive"] as IList;
						if (null != l3 && 0 < l3.Count)
						{
							res_data.new_cards[i].passive = new PassiveInfo[l3.Count];
							for (int j = 0; j < l3.Count; ++j)
							{
								res_data.new_cards[i].passive[j] = new PassiveInfo();
								IDictionary d2 = l3[j] as IDictionary;
								res_data.new_cards[i].passive[j].hp								= Convert.ToInt32(d2["hp"]);					// HPアップ%
								res_data.new_cards[i].passive[j].atkp							= Convert.ToInt32(d2["atkp"]);					// 物理攻撃力アップ%
							}
						}
					}
				}
			}
		}

		{
			// 新規入手の積み重ねサーヴァント
			IList l1 = dict["new_stack_cards"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// Stacked cards have no uniqid. Each one is identified by cardid, with its count
				// in num.
				res_data.new_stack_cards = new CardStackInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.new_stack_cards[i] = new CardStackInfo();
					IDictionary d = l1[i] as IDictionary;

					res_data.new_stack_cards[i].cardid 											= Convert.ToInt32(d["cardid"]);					// カードID
					res_data.new_stack_cards[i].num 											= Convert.ToInt32(d["num"]);					// 個数
					res_data.new_stack_cards[i].hp						 						= Convert.ToInt32(d["hp"]);						// HP
                    res_data.new_stack_cards[i].atkp					 						= Convert.ToInt32(d["atkp"]);					// 物理攻撃力
					res_data.new_stack_cards[i].intp					 						= Convert.ToInt32(d["intp"]);					// 魔術攻撃力
					res_data.new_stack_cards[i].mndp					 						= Convert.ToInt32(d["mndp"]);					// 精神攻撃力
					res_data.new_stack_cards[i].add_exp 										= Convert.ToInt32(d["add_exp"]);				// 吸収した時に手に入る経験値
					res_data.new_stack_cards[i].base_add_price 									= Convert.ToInt32(d["base_add_price"]);			// 吸収した時に手に入る銀貨
				}
			}
		}

		{
			// 新規入手アイテム
			IList l1 = dict["new_items"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// Each new item also needs an exchange object, because the exchange lookup below
				// has no null check.
				res_data.new_items = new ItemInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.new_items[i] = new ItemInfo();
					IDictionary d = l1[i] as IDictionary;

					res_data.new_items[i].itemid											= Convert.ToInt32(d["itemid"]);					// アイテムID
					res_data.new_items[i].num 												= Convert.ToInt32(d["num"]);					// 個数
					res_data.new_items[i].limit_time										= Convert.ToInt32(d["limit_time"]);				// 期限  0以上の数値なら残り秒　-1が無期限　期限が過ぎているアイテムはデータ、表示から消えています。
					// アイテム交換情報
					{
						// exchange and its nested reward are read for every item, so a missing
						// object throws on the first lookup inside it.
						IDictionary d2 = d["exchange"] as IDictionary;
						res_data.new_items[i].exchange.is_appear_event						= Convert.ToSByte(d2["is_appear_event"]);		// 交換フラグ
						res_data.new_items[i].exchange.eventid								= Convert.ToInt32(d2["eventid"]);				// 交換に必要なイベントID
						res_data.new_items[i].exchange.need_num								= Convert.ToInt32(d2["need_num"]);				// アイテム1個交換に必要なアイテム数
						// 交換報酬
						{
							IDictionary d3 = d2["reward"] as IDictionary;

							res_data.new_items[i].exchange.reward.type				   		= Convert.ToInt32(d3["type"] );				// コンテンツタイプ
							res_data.new_items[i].exchange.reward.num 				    	= Convert.ToInt32(d3["num"] );				// 個数
							res_data.new_items[i].exchange.reward.reward_typeid 		    = Convert.ToInt32(d3["reward_typeid"] );	// 報酬ID
							res_data.new_items[i].exchange.reward.card_lv				    = Convert.ToInt16(d3["card_lv"] );	        // カードレベル
							res_data.new_items[i].exchange.reward.card_fame			    	= Convert.ToInt16(d3["card_fame"] );	    // カード知名度
							res_data.new_items[i].exchange.reward.card_love 			    = Convert.ToInt32(d3["card_love"] );	    // カードの愛
							{
								IList l2 = d3["card_skill_lv"] as IList;
								if (null != l2 && 0 < l2.Count)
								{
									// Same allocation rule as the other skill-level lists:
									// allocated only when entries exist, then sized to the list
									// count.
									res_data.new_items[i].exchange.reward.card_skill_lv = new short[l2.Count];
									for (int j = 0; j < l2.Count; ++j)
									{
										res_data.new_items[i].exchange.reward.card_skill_lv[j]			= Convert.ToInt16(l2[j]); 				// スキルレベル
									}
								}
							}
						}
					}
				}
			}
		}

		{
			// 新規入手聖晶石
			IList l1 = dict["new_sphrs"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// Sphrs are copied with the same level and experience fields as buddys, but keyed
				// by sphrid.
				res_data.new_sphrs = new SphrInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.new_sphrs[i] = new SphrInfo();
					IDictionary d = l1[i] as IDictionary;

					res_data.new_sphrs[i].uniqid 											= Convert.ToInt64(d["uniqid"]);					// サーヴァントユニークID
					res_data.new_sphrs[i].sphrid											= Convert.ToInt32(d["sphrid"]);					// カードID
					res_data.new_sphrs[i].lv 												= Convert.ToInt32(d["lv"]);						// レベル
					res_data.new_sphrs[i].exp 												= Convert.ToInt32(d["exp"]);					// 経験値
					res_data.new_sphrs[i].next_lv_exp 										= Convert.ToInt32(d["next_lv_exp"]);			// 次レベルまでの経験値
					res_data.new_sphrs[i].now_lv_exp 										= Convert.ToInt32(d["now_lv_exp"]);				// 今レベルでのトータル経験値
					res_data.new_sphrs[i].add_exp 											= Convert.ToInt32(d["add_exp"]);				// 吸収した時に手に入る経験値
					res_data.new_sphrs[i].base_add_price 									= Convert.ToInt32(d["base_add_price"]);			// 吸収した時に手に入る銀貨
					res_data.new_sphrs[i].is_lock 											= Convert.ToSByte(d["is_lock"]);				// 素材から除外するフラグ(0 = 素材にできる / 1 = 素材にできない)
					res_data.new_sphrs[i].create_time										= Convert.ToInt32(d["create_time"]);			// 作成日時
				}
			}
		}

		{
			// 新規入手バディ
			IList l1 = dict["new_buddys"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// The same BuddyInfo mapping is repeated under burst_unlock, so both copies read
				// the same ten keys and have to be changed together.
				res_data.new_buddys = new BuddyInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.new_buddys[i] = new BuddyInfo();
					IDictionary d = l1[i] as IDictionary;

					res_data.new_buddys[i].uniqid 											= Convert.ToInt64(d["uniqid"]);					// サーヴァントユニークID
					res_data.new_buddys[i].buddyid											= Convert.ToInt32(d["buddyid"]);				// カードID
					res_data.new_buddys[i].lv 												= Convert.ToInt32(d["lv"]);						// レベル
					res_data.new_buddys[i].exp 												= Convert.ToInt32(d["exp"]);					// 経験値
					res_data.new_buddys[i].next_lv_exp 										= Convert.ToInt32(d["next_lv_exp"]);			// 次レベルまでの経験値
					res_data.new_buddys[i].now_lv_exp 										= Convert.ToInt32(d["now_lv_exp"]);				// 今レベルでのトータル経験値
					res_data.new_buddys[i].add_exp 											= Convert.ToInt32(d["add_exp"]);				// 吸収した時に手に入る経験値
					res_data.new_buddys[i].base_add_price 									= Convert.ToInt32(d["base_add_price"]);			// 吸収した時に手に入る銀貨
					res_data.new_buddys[i].is_lock 											= Convert.ToSByte(d["is_lock"]);				// 素材から除外するフラグ(0 = 素材にできる / 1 = 素材にできない)
					res_data.new_buddys[i].create_time										= Convert.ToInt32(d["create_time"]);			// 作成日時
				}
			}
		}

		// Read straight from the top-level object. A JSON null gives 0, while a value outside -128
		// to 127 throws OverflowException.
		res_data.is_clear_reward_in_present_box = Convert.ToSByte(dict["is_clear_reward_in_present_box"] );	// 報酬受け取りで報酬がプレゼントBoxに行くことがあるか

		{
	        IList l1 = dict["unlock_notice"] as IList;
	        // Each notice holds three optional lists: story, battle and teambattle_story. Each is
	        // allocated only when it has entries, so a notice can end up with all three
	        // unassigned.
	        if (null != l1 && 0 < l1.Count)
	        {
	            res_data.unlock_notice = new UnlockNotificationInfo[l1.Count];
	            for (int i = 0; i < l1.Count; ++i)
	            {
	                res_data.unlock_notice[i] = new UnlockNotificationInfo();
	                IDictionary d = l1[i] as IDictionary;
	                // ストーリー
	                IList l2 = d["story"] as IList;
	                if (null != l2 && 0 < l2.Count)
	                {
	                    res_data.unlock_notice[i].story = new UnlockStoryNotificationInfo[l2.Count];
	                    for (int j = 0; j < l2.Count; ++j)
	                    {
	                        res_data.unlock_notice[i].story[j] = new UnlockStoryNotificationInfo();
	                        IDictionary d2 = l2[j] as IDictionary;
	                        res_data.unlock_notice[i].story[j].story_mainid = Convert.ToInt32(d2["story_mainid"]);    // メインストーリーの開放条件変化で使用するストーリーメインID
	                        // A direct string cast; a null title stays null.
	                        res_data.unlock_notice[i].story[j].title = (string)d2["title"];                            // ストーリータイトル
	                    }
	                }
	                // バトル
	                IList l3 = d["battle"] as IList;
	                if (null != l3 && 0 < l3.Count)
	                {
	                    res_data.unlock_notice[i].battle = new UnlockBattleNotificationInfo[l3.Count];
	                    for (int j = 0; j < l3.Count; ++j)
	                    {
	                        res_data.unlock_notice[i].battle[j] = new UnlockBattleNotificationInfo();
	                        IDictionary d3 = l3[j] as IDictionary;
	                        res_data.unlock_notice[i].battle[j].bossid = Convert.ToInt32(d3["bossid"]);               // ボスID
	                        res_data.unlock_notice[i].battle[j].name = (string)d3["name"];                            // ボス名
	                        res_data.unlock_notice[i].battle[j].difficulty = (string)d3["difficulty"];                // 難易度
	                        // start_rule goes through ToString and Enum.Parse, which accepts
	                        // either a member name or a numeric string. A JSON 2 becomes "2" and
	                        // yields the enum value 2 even if no member has that value, while an
	                        // unknown name throws ArgumentException. A null value throws on
	                        // ToString before parsing starts.
	                        res_data.unlock_notice[i].battle[j].start_rule = (TEAMBATTLE_START_RULE)Enum.Parse(typeof(TEAMBATTLE_START_RULE), d3["start_rule"].ToString());                                                      // 開始ルール
	                    }
	                }
	                // ストーリー(グランドバトル)
	                IList l5 = d["teambattle_story"] as IList;
	                if (null != l5 && 0 < l5.Count)
	                {
	                    res_data.unlock_notice[i].teambattle_story = new UnlockTeamBattleStoryNotificationInfo[l5.Count];
	                    for (int j = 0; j < l5.Count; ++j)
	                    {
	                        res_data.unlock_notice[i].teambattle_story[j] = new UnlockTeamBattleStoryNotificationInfo();
	                        IDictionary d5 = l5[j] as IDictionary;
	                        // The story_teambattleid is narrowed to int like the other IDs; name
	                        // and title are cast directly and stay null if the JSON value is null.
	                        res_data.unlock_notice[i].teambattle_story[j].story_teambattleid = Convert.ToInt32(d5["story_teambattleid"]); // ストーリー(グランドバトル)ID
	                        res_data.unlock_notice[i].teambattle_story[j].name = (string)d5["name"];                                       // ボス名
	                        res_data.unlock_notice[i].teambattle_story[j].title = (string)d5["title"];                                     // ストーリータイトル
	                    }
	                }
	            }
	        }
	    }

		{
			// アルターエゴ開放報酬
			IList l1 = dict["burst_unlock"] as IList;
			if (null != l1 && 0 < l1.Count)
			{
				// Each burst-unlock entry bundles its own rewards, new buddys and decks. These are
				// read independently, so any of the three can be absent.
				res_data.burst_unlock = new BurstUnlockResultInfo[l1.Count];
				for (int i = 0; i < l1.Count; ++i)
				{
					res_data.burst_unlock[i] = new BurstUnlockResultInfo();
					IDictionary d = l1[i] as IDictionary;
					// Parsed with Enum.Parse, as start_rule is, so the numeric-string rule applies
					// here too. decks[j].arthur_type below stays a raw sbyte instead.
					res_data.burst_unlock[i].arthur_type                            = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), d["arthur_type"].ToString()); // アルターエゴタイプ
					// 報酬
					IList l2 = d["rewards"] as IList;
					if (null != l2 && 0 < l2.Count)
					{
						res_data.burst_unlock[i].rewards = new ResultRewardInfo[l2.Count];
						for (int j = 0; j < l2.Count; ++j)
						{
							res_data.burst_unlock[i].rewards[j] = new ResultRewardInfo();
							IDictionary d2 = l2[j] as IDictionary;

							// 報酬
							{
								IDictionary d3 = d2["reward"] as IDictionary;
								res_data.burst_unlock[i].rewards[j].reward.type 				    = Convert.ToInt32(d3["type"] );				// コンテンツタイプ
								res_data.burst_unlock[i].rewards[j].reward.num 				    	= Convert.ToInt32(d3["num"] );				// 個数
								res_data.burst_unlock[i].rewards[j].reward.reward_typeid 		    = Convert.ToInt32(d3["reward_typeid"] );	// 報酬ID
								res_data.burst_unlock[i].rewards[j].reward.card_lv				    = Convert.ToInt16(d3["card_lv"] );	        // カードレベル
                                res_data.burst_unlock[i].rewards[j].reward.card_fame			    = Convert.ToInt16(d3["card_fame"] );	    // カード知名度
                                res_data.burst_unlock[i].rewards[j].reward.card_love 			    = Convert.ToInt32(d3["card_love"] );	    // カードの愛
								{
									IList l3 = d3["card_skill_lv"] as IList;
									if (null != l3 && 0 < l3.Count)
									{
										res_data.burst_unlock[i].rewards[j].reward.card_skill_lv = new short[l3.Count];
										for (int k = 0; k < l3.Count; ++k)
										{
											res_data.burst_unlock[i].rewards[j].reward.card_skill_lv[k] = Convert.ToInt16(l3[k]); // スキルレベル
										}
									}
								}
							}

							// Same optional uniqid list as in clear_rewards, sized from its own
							// count.
							IList l8 = d2["uniqid"] as IList;	// サーヴァント・聖晶石・バディのユニークIDが割り当てられていれば格納される
							if (null != l8 && 0 < l8.Count)
							{
								res_data.burst_unlock[i].rewards[j].uniqid = new long[l8.Count];
								for (int k = 0; k < l8.Count; ++k)
								{
									res_data.burst_unlock[i].rewards[j].uniqid[k] = Convert.ToInt64(l8[k] );	// ユニークID
								}
							}
							// The reward flags are read after the uniqid list but do not depend on
							// it.
							res_data.burst_unlock[i].rewards[j].is_new = Convert.ToSByte(d2["is_new"] );		// お知らせフラグ
							res_data.burst_unlock[i].rewards[j].auto_fusion_used = Convert.ToInt32(d2["auto_fusion_used"]); // オートクラフト使用
							res_data.burst_unlock[i].rewards[j].auto_loveup_used = Convert.ToInt32(d2["auto_loveup_used"]); // オートお絆レベルアップ使用
							// 追加報酬
							IList l4 = d2["add"] as IList;
							// Extra rewards are nested one level deeper here, so the element index
							// k and the inner skill index l keep the four levels of arrays apart.
							if (null != l4 && 0 < l4.Count)
							{
								res_data.burst_unlock[i].rewards[j].add = new AddResultRewardInfo[l4.Count];
								for (int k = 0; k < l4.Count; ++k)
								{
									res_data.burst_unlock[i].rewards[j].add[k] = new AddResultRewardInfo();
									IDictionary d3 = l4[k] as IDictionary;

									// 追加報酬
									{
										IDictionary d4 = d3["reward"] as IDictionary;
										res_data.burst_unlock[i].rewards[j].add[k].reward.type 				    = Convert.ToInt32(d4["type"] );				// コンテンツタイプ
										res_data.burst_unlock[i].rewards[j].add[k].reward.num 				    = Convert.ToInt32(d4["num"] );				// 個数
										res_data.burst_unlock[i].rewards[j].add[k].reward.reward_typeid 		= Convert.ToInt32(d4["reward_typeid"] );	// 報酬ID
										res_data.burst_unlock[i].rewards[j].add[k].reward.card_lv				= Convert.ToInt16(d4["card_lv"] );			// カードレベル
                                        res_data.burst_unlock[i].rewards[j].add[k].reward.card_fame			    = Convert.ToInt16(d4["card_fame"] );	    // カード知名度
										res_data.burst_unlock[i].rewards[j].add[k].reward.card_love 			= Convert.ToInt32(d4["card_love"] );		// カードの愛
										{
											IList l5 = d4["card_skill_lv"] as IList;
											if (null != l5 && 0 < l5.Count)
											{
												res_data.burst_unlock[i].rewards[j].add[k].reward.card_skill_lv = new short[l5.Count];
												for (int l = 0; l < l5.Count; ++l)
												{
													res_data.burst_unlock[i].rewards[j].add[k].reward.card_skill_lv[l] = Convert.ToInt16(l5[l]); // スキルレベル
												}
											}
										}
									}

									res_data.burst_unlock[i].rewards[j].add[k].is_new = Convert.ToSByte(d3["is_new"] );		// お知らせフラグ
								}
							}
						}
					}

					// 新規入手バディ
					IList l9 = d["new_buddys"] as IList;
					if (null != l9 && 0 < l9.Count)
					{
						// These buddys belong to a single burst-unlock entry. They are stored
						// apart from the top-level new_buddys, and nothing merges the two.
						res_data.burst_unlock[i].new_buddys = new BuddyInfo[l9.Count];
						for (int j = 0; j < l9.Count; ++j)
						{
							res_data.burst_unlock[i].new_buddys[j] = new BuddyInfo();
							IDictionary d3 = l9[j] as IDictionary;

							res_data.burst_unlock[i].new_buddys[j].uniqid 											= Convert.ToInt64(d3["uniqid"]);				// サーヴァントユニークID
							res_data.burst_unlock[i].new_buddys[j].buddyid											= Convert.ToInt32(d3["buddyid"]);				// カードID
							res_data.burst_unlock[i].new_buddys[j].lv 												= Convert.ToInt32(d3["lv"]);					// レベル
							res_data.burst_unlock[i].new_buddys[j].exp 												= Convert.ToInt32(d3["exp"]);					// 経験値
							res_data.burst_unlock[i].new_buddys[j].next_lv_exp 										= Convert.ToInt32(d3["next_lv_exp"]);			// 次レベルまでの経験値
							res_data.burst_unlock[i].new_buddys[j].now_lv_exp 										= Convert.ToInt32(d3["now_lv_exp"]);			// 今レベルでのトータル経験値
							res_data.burst_unlock[i].new_buddys[j].add_exp 											= Convert.ToInt32(d3["add_exp"]);				// 吸収した時に手に入る経験値
							res_data.burst_unlock[i].new_buddys[j].base_add_price 									= Convert.ToInt32(d3["base_add_price"]);		// 吸収した時に手に入る銀貨
							res_data.burst_unlock[i].new_buddys[j].is_lock 											= Convert.ToSByte(d3["is_lock"]);				// 素材から除外するフラグ(0 = 素材にできる / 1 = 素材にできない)
							res_data.burst_unlock[i].new_buddys[j].create_time										= Convert.ToInt32(d3["create_time"]);			// 作成日時
						}
					}

					// 編成情報
					IList l6 = d["decks"] as IList;
					if (null != l6 && 0 < l6.Count)
					{
						// Decks use the same allocation rule: allocated only when the decks list
						// has entries.
						res_data.burst_unlock[i].decks = new DeckInfo[l6.Count];
						for (int j = 0; j < l6.Count; ++j)
						{
							res_data.burst_unlock[i].decks[j] = new DeckInfo();
							IDictionary d3 = l6[j] as IDictionary;

							res_data.burst_unlock[i].decks[j].arthur_type                                 = Convert.ToSByte(d3["arthur_type"]);                 // アルターエゴタイプ
							// idx and leader_card_idx are sbytes, so the JSON values must lie
							// between -128 and 127 or the parse throws.
							res_data.burst_unlock[i].decks[j].idx                                         = Convert.ToSByte(d3["idx"] );                        // 編成番号
							res_data.burst_unlock[i].decks[j].job_type									  = Convert.ToSByte(d3["job_type"] );                   // ジョブタイプ
							res_data.burst_unlock[i].decks[j].leader_card_idx                             = Convert.ToSByte(d3["leader_card_idx"] );            // リーダーカードのバトル中の場所インデックス番号
							{
								// Each ID list of a deck is allocated from its own count.
								// card_uniqid, support_card_uniqid, sphr_uniqid and buddy_uniqid
								// need not be the same length, and any of them may stay as
								// constructed.
								IList l7 = d3["card_uniqid"] as IList;
								if (null != l7 && 0 < l7.Count)
								{
									res_data.burst_unlock[i].decks[j].card_uniqid = new long[l7.Count];
									for (int k = 0; k < l7.Count; ++k)
									{
										res_data.burst_unlock[i].decks[j].card_uniqid[k]			  = Convert.ToInt64(l7[k]);                             // カード所持ID
									}
								}
							}
							{
								IList l7 = d3["support_card_uniqid"] as IList;
								if (null != l7 && 0 < l7.Count)
								{
									res_data.burst_unlock[i].decks[j].support_card_uniqid = new long[l7.Count];
									for (int k = 0; k < l7.Count; ++k)
									{
										res_data.burst_unlock[i].decks[j].support_card_uniqid[k]	  = Convert.ToInt64(l7[k]);                             // サポートカード所持ID
									}
								}
							}
							{
								IList l7 = d3["sphr_uniqid"] as IList;
								if (null != l7 && 0 < l7.Count)
								{
									res_data.burst_unlock[i].decks[j].sphr_uniqid = new long[l7.Count];
									for (int k = 0; k < l7.Count; ++k)
									{
										res_data.burst_unlock[i].decks[j].sphr_uniqid[k]			  = Convert.ToInt64(l7[k]);                             // 聖晶石所持ID
									}
								}
							}
							{
								IList l7 = d3["buddy_uniqid"] as IList;
								if (null != l7 && 0 < l7.Count)
								{
									res_data.burst_unlock[i].decks[j].buddy_uniqid = new long[l7.Count];
									for (int k = 0; k < l7.Count; ++k)
									{
										res_data.burst_unlock[i].decks[j].buddy_uniqid[k]			  = Convert.ToInt64(l7[k]);                             // バディ所持ID
									}
								}
							}
							// A direct string cast; a null name stays null.
							res_data.burst_unlock[i].decks[j].name                                        = (string)d3["name"];                                 // 編成名
							res_data.burst_unlock[i].decks[j].is_active									  = Convert.ToSByte(d3["is_active"] );                  // 稼働フラグ
							res_data.burst_unlock[i].decks[j].is_rental                                   = Convert.ToSByte(d3["is_rental"] );                  // レンタルフラグ
							res_data.burst_unlock[i].decks[j].deck_rank									  = Convert.ToSByte(d3["deck_rank"] );					// 編成順位
						}
					}
				}
			}
		}
		// Reached only when every section converted without an exception, so the handler receives
		// the fully populated res_data.
		return onStoryTeamBattleEnd( res_data );
	}
}
} // proto
