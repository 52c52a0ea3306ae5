/*
 * Handles the solo team-battle start exchange: it builds and sends the request, then parses the
 * reply into a TeamBattleSoloStartReceiveData object. TeamBattleSoloStartSend turns the send data
 * into a JSON object and passes it to SendCall, together with the method id TEAMBATTLESOLOSTART
 * and TeamBattleSoloStartReceive as the reply handler. TeamBattleSoloStartReceive splits the reply
 * text into a common part, a JSON body and a popup part. It runs CommonReceive and PopupReceive,
 * then fills nested arrays from the MiniJSON dictionaries. Both of its paths end in
 * onTeamBattleSoloStart, a virtual hook that returns 0 unless a subclass overrides it, and
 * whatever it returns is the result of the receive call.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace proto
{
	public partial class ProtoGen
	{
		/// <summary>
		///  チームバトル(ソロ)：戦闘開始[userid: 253 接続名: TEAMBATTLESOLOSTART]
		///	 引数:TeamBattleSoloStartSendData
		///	 戻り:TeamBattleSoloStartReceiveData
		///	receive name:TeamBattleSoloStart userid<253>オプション:</summary>
		public int TeamBattleSoloStartReceive(string recv_data){
			// 共通, 内部データ, アイテムポップアップを分離
			string[] recv_data_All = recv_data.Split('\n');
			// Split always returns at least one element, so index 0 is always present; missing
			// later parts fall back to empty strings. For example, "c\n{...}" gives common "c",
			// contents "{...}" and popup "".
			string recv_data_common = recv_data_All[0];
			string recv_data_contents = (recv_data_All.Length > 1) ? recv_data_All[1] : string.Empty;
			string recv_data_popup = (recv_data_All.Length > 2) ? recv_data_All[2] : string.Empty;
			//
			TeamBattleSoloStartReceiveData d = new TeamBattleSoloStartReceiveData();
			// The || short-circuits, so PopupReceive is skipped when CommonReceive already
			// returned a negative value. On any of the three conditions, the hook still runs, but
			// it receives d with only its constructor defaults and no JSON applied.
			if(0 > this.CommonReceive(recv_data_common) || 0 > this.PopupReceive(recv_data_popup)||recv_data_contents.Length == 0){
				return onTeamBattleSoloStart(d);
			}
			// MiniJSON returns objects as dictionaries, arrays as lists and integers as long,
			// which is why every value below goes through Convert. A body that is not a JSON
			// object fails at this cast.
			IDictionary recv_data_json = (IDictionary)Json.Deserialize(recv_data_contents);
			// JSONの解析
			IDictionary recv_d_0 = (IDictionary)recv_data_json["avatar"];
			// Looking up a missing key through the non-generic IDictionary indexer yields null,
			// and Convert.ToInt32(null) is 0, so absent numeric fields quietly become 0. A value
			// that does not fit in Int32 throws OverflowException.
			d.avatar.costumeid = System.Convert.ToInt32(recv_d_0["costumeid"]);

			IList recv_d_1 = (IList)recv_d_0["avatar_partsids"];
			// Each list field is assigned only when the JSON list exists and has items. An absent
			// list and an empty list therefore both leave the field as the constructor set it.
			if(null != recv_d_1 && recv_d_1.Count > 0){
				d.avatar.avatar_partsids = new Int32[recv_d_1.Count];
				for(int recv_d_cnt_0 = 0;recv_d_cnt_0 < recv_d_1.Count;recv_d_cnt_0++){
					d.avatar.avatar_partsids[recv_d_cnt_0] =  System.Convert.ToInt32(recv_d_1[recv_d_cnt_0]);
				}
			}

			IList recv_d_2 = (IList)recv_data_json["partner_deck"];
			if(null != recv_d_2 && recv_d_2.Count > 0){
				// The array is sized to the JSON list length, and each slot gets a new
				// PartnerDeckInfo filled from the dictionary at the same index, so the output
				// order matches the reply order.
				d.partner_deck = new PartnerDeckInfo[recv_d_2.Count];
				for(int recv_d_cnt_1 = 0;recv_d_cnt_1 < recv_d_2.Count;recv_d_cnt_1++){
					d.partner_deck[recv_d_cnt_1] = new PartnerDeckInfo();
					IDictionary recv_d_3 = (IDictionary)recv_d_2[recv_d_cnt_1];
					d.partner_deck[recv_d_cnt_1].userid = System.Convert.ToInt32(recv_d_3["userid"]);
					// ToSByte accepts only -128..127; a value such as 200 throws OverflowException
					// and aborts the whole parse.
					d.partner_deck[recv_d_cnt_1].arthur_type = System.Convert.ToSByte(recv_d_3["arthur_type"]);
					d.partner_deck[recv_d_cnt_1].job_type = System.Convert.ToSByte(recv_d_3["job_type"]);
					d.partner_deck[recv_d_cnt_1].is_burst = System.Convert.ToSByte(recv_d_3["is_burst"]);
					d.partner_deck[recv_d_cnt_1].hp = System.Convert.ToInt32(recv_d_3["hp"]);
					d.partner_deck[recv_d_cnt_1].atkp = System.Convert.ToInt32(recv_d_3["atkp"]);
					d.partner_deck[recv_d_cnt_1].intp = System.Convert.ToInt32(recv_d_3["intp"]);
					d.partner_deck[recv_d_cnt_1].mndp = System.Convert.ToInt32(recv_d_3["mndp"]);

					// Main deck cards use the same PartnerCardInfo layout that support_deck parses
					// below, so a field added to one loop must be added to the other as well.
					IList recv_d_4 = (IList)recv_d_3["deck"];
					if(null != recv_d_4 && recv_d_4.Count > 0){
						d.partner_deck[recv_d_cnt_1].deck = new PartnerCardInfo[recv_d_4.Count];
						for(int recv_d_cnt_2 = 0;recv_d_cnt_2 < recv_d_4.Count;recv_d_cnt_2++){
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2] = new PartnerCardInfo();
							IDictionary recv_d_5 = (IDictionary)recv_d_4[recv_d_cnt_2];
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].cardid = System.Convert.ToInt32(recv_d_5["cardid"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].lv = System.Convert.ToInt32(recv_d_5["lv"]);

							IList recv_d_6 = (IList)recv_d_5["skill_lv"];
							if(null != recv_d_6 && recv_d_6.Count > 0){
								// Skill levels are narrowed to Int16, and any entry above 32767
								// throws instead of wrapping.
								d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].skill_lv = new Int16[recv_d_6.Count];
								for(int recv_d_cnt_3 = 0;recv_d_cnt_3 < recv_d_6.Count;recv_d_cnt_3++){
									d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].skill_lv[recv_d_cnt_3] =  System.Convert.ToInt16(recv_d_6[recv_d_cnt_3]);
								}
							}
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].love = System.Convert.ToInt32(recv_d_5["love"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].hp = System.Convert.ToInt32(recv_d_5["hp"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].atkp = System.Convert.ToInt32(recv_d_5["atkp"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].intp = System.Convert.ToInt32(recv_d_5["intp"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].mndp = System.Convert.ToInt32(recv_d_5["mndp"]);
							d.partner_deck[recv_d_cnt_1].deck[recv_d_cnt_2].fame = System.Convert.ToInt32(recv_d_5["fame"]);
						}
					}

					IList recv_d_7 = (IList)recv_d_3["support_deck"];
					if(null != recv_d_7 && recv_d_7.Count > 0){
						d.partner_deck[recv_d_cnt_1].support_deck = new PartnerCardInfo[recv_d_7.Count];
						for(int recv_d_cnt_4 = 0;recv_d_cnt_4 < recv_d_7.Count;recv_d_cnt_4++){
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4] = new PartnerCardInfo();
							IDictionary recv_d_8 = (IDictionary)recv_d_7[recv_d_cnt_4];
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].cardid = System.Convert.ToInt32(recv_d_8["cardid"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].lv = System.Convert.ToInt32(recv_d_8["lv"]);

							IList recv_d_9 = (IList)recv_d_8["skill_lv"];
							if(null != recv_d_9 && recv_d_9.Count > 0){
								d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].skill_lv = new Int16[recv_d_9.Count];
								for(int recv_d_cnt_5 = 0;recv_d_cnt_5 < recv_d_9.Count;recv_d_cnt_5++){
									d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].skill_lv[recv_d_cnt_5] =  System.Convert.ToInt16(recv_d_9[recv_d_cnt_5]);
								}
							}
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].love = System.Convert.ToInt32(recv_d_8["love"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].hp = System.Convert.ToInt32(recv_d_8["hp"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].atkp = System.Convert.ToInt32(recv_d_8["atkp"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].intp = System.Convert.ToInt32(recv_d_8["intp"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].mndp = System.Convert.ToInt32(recv_d_8["mndp"]);
							d.partner_deck[recv_d_cnt_1].support_deck[recv_d_cnt_4].fame = System.Convert.ToInt32(recv_d_8["fame"]);
						}
					}
					// The unlock slot count is read as its own field and is not checked against
					// the number of support_deck entries parsed above.
					d.partner_deck[recv_d_cnt_1].support_card_unlock_slot_num = System.Convert.ToSByte(recv_d_3["support_card_unlock_slot_num"]);

					IList recv_d_10 = (IList)recv_d_3["sphrs"];
					if(null != recv_d_10 && recv_d_10.Count > 0){
						// Each sphr entry contributes an id and a level, with the level kept as
						// Int32.
						d.partner_deck[recv_d_cnt_1].sphrs = new DeckSphrInfo[recv_d_10.Count];
						for(int recv_d_cnt_6 = 0;recv_d_cnt_6 < recv_d_10.Count;recv_d_cnt_6++){
							d.partner_deck[recv_d_cnt_1].sphrs[recv_d_cnt_6] = new DeckSphrInfo();
							IDictionary recv_d_11 = (IDictionary)recv_d_10[recv_d_cnt_6];
							d.partner_deck[recv_d_cnt_1].sphrs[recv_d_cnt_6].sphrid = System.Convert.ToInt32(recv_d_11["sphrid"]);
							d.partner_deck[recv_d_cnt_1].sphrs[recv_d_cnt_6].lv = System.Convert.ToInt32(recv_d_11["lv"]);
						}
					}

					IList recv_d_12 = (IList)recv_d_3["buddys"];
					if(null != recv_d_12 && recv_d_12.Count > 0){
						d.partner_deck[recv_d_cnt_1].buddys = new DeckBuddyInfo[recv_d_12.Count];
						for(int recv_d_cnt_7 = 0;recv_d_cnt_7 < recv_d_12.Count;recv_d_cnt_7++){
							d.partner_deck[recv_d_cnt_1].buddys[recv_d_cnt_7] = new DeckBuddyInfo();
							IDictionary recv_d_13 = (IDictionary)recv_d_12[recv_d_cnt_7];
							d.partner_deck[recv_d_cnt_1].buddys[recv_d_cnt_7].buddyid = System.Convert.ToInt32(recv_d_13["buddyid"]);
							// Buddy levels are narrowed to Int16, while sphr levels above stay
							// Int32.
							d.partner_deck[recv_d_cnt_1].buddys[recv_d_cnt_7].lv = System.Convert.ToInt16(recv_d_13["lv"]);
						}
					}

					// Unlike the lists, the avatar object is indexed without a null check, so each
					// partner entry in the payload has to carry an avatar object.
					IDictionary recv_d_14 = (IDictionary)recv_d_3["avatar"];
					d.partner_deck[recv_d_cnt_1].avatar.costumeid = System.Convert.ToInt32(recv_d_14["costumeid"]);

					IList recv_d_15 = (IList)recv_d_14["avatar_partsids"];
					if(null != recv_d_15 && recv_d_15.Count > 0){
						d.partner_deck[recv_d_cnt_1].avatar.avatar_partsids = new Int32[recv_d_15.Count];
						for(int recv_d_cnt_8 = 0;recv_d_cnt_8 < recv_d_15.Count;recv_d_cnt_8++){
							d.partner_deck[recv_d_cnt_1].avatar.avatar_partsids[recv_d_cnt_8] =  System.Convert.ToInt32(recv_d_15[recv_d_cnt_8]);
						}
					}
					d.partner_deck[recv_d_cnt_1].deck_rank = System.Convert.ToSByte(recv_d_3["deck_rank"]);
					d.partner_deck[recv_d_cnt_1].leader_card_idx = System.Convert.ToSByte(recv_d_3["leader_card_idx"]);
					// A direct string cast: JSON null gives null, while a number here throws
					// InvalidCastException rather than being converted.
					d.partner_deck[recv_d_cnt_1].name = (string)recv_d_3["name"];
					d.partner_deck[recv_d_cnt_1].rental_idx = System.Convert.ToSByte(recv_d_3["rental_idx"]);
					d.partner_deck[recv_d_cnt_1].play_log_turn = System.Convert.ToSByte(recv_d_3["play_log_turn"]);
				}
			}
			// Fields are looked up by key, so their order inside the JSON text does not matter
			// even though parsing proceeds partner_deck, seed, battles.
			d.seed = System.Convert.ToInt32(recv_data_json["seed"]);

			// Each battle carries its enemy party, per-enemy drops, special rewards, talk scripts
			// and play logs, all nested below the battle's dictionary.
			IList recv_d_16 = (IList)recv_data_json["battles"];
			if(null != recv_d_16 && recv_d_16.Count > 0){
				d.battles = new TeamBattleSoloBattleInfo[recv_d_16.Count];
				for(int recv_d_cnt_9 = 0;recv_d_cnt_9 < recv_d_16.Count;recv_d_cnt_9++){
					d.battles[recv_d_cnt_9] = new TeamBattleSoloBattleInfo();
					IDictionary recv_d_17 = (IDictionary)recv_d_16[recv_d_cnt_9];
					d.battles[recv_d_cnt_9].enemy_partyid = System.Convert.ToInt32(recv_d_17["enemy_partyid"]);
					d.battles[recv_d_cnt_9].enemy_type = System.Convert.ToSByte(recv_d_17["enemy_type"]);

					IList recv_d_18 = (IList)recv_d_17["drop"];
					if(null != recv_d_18 && recv_d_18.Count > 0){
						d.battles[recv_d_cnt_9].drop = new TeamBattleSoloDropInfo[recv_d_18.Count];
						for(int recv_d_cnt_10 = 0;recv_d_cnt_10 < recv_d_18.Count;recv_d_cnt_10++){
							d.battles[recv_d_cnt_9].drop[recv_d_cnt_10] = new TeamBattleSoloDropInfo();
							IDictionary recv_d_19 = (IDictionary)recv_d_18[recv_d_cnt_10];
							// enemy_idx ties this group of drops to one enemy of the battle; the
							// drops themselves are RewardInfo records.
							d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].enemy_idx = System.Convert.ToInt32(recv_d_19["enemy_idx"]);

							IList recv_d_20 = (IList)recv_d_19["drops"];
							if(null != recv_d_20 && recv_d_20.Count > 0){
								d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops = new RewardInfo[recv_d_20.Count];
								for(int recv_d_cnt_11 = 0;recv_d_cnt_11 < recv_d_20.Count;recv_d_cnt_11++){
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11] = new RewardInfo();
									IDictionary recv_d_21 = (IDictionary)recv_d_20[recv_d_cnt_11];
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].type = System.Convert.ToInt32(recv_d_21["type"]);
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].num = System.Convert.ToInt32(recv_d_21["num"]);
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].reward_typeid = System.Convert.ToInt32(recv_d_21["reward_typeid"]);
									// card_lv and card_fame are narrowed to Int16, while card_love
									// and the other reward numbers stay Int32.
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].card_lv = System.Convert.ToInt16(recv_d_21["card_lv"]);
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].card_fame = System.Convert.ToInt16(recv_d_21["card_fame"]);
									d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].card_love = System.Convert.ToInt32(recv_d_21["card_love"]);

									IList recv_d_22 = (IList)recv_d_21["card_skill_lv"];
									if(null != recv_d_22 && recv_d_22.Count > 0){
										d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].card_skill_lv = new Int16[recv_d_22.Count];
										for(int recv_d_cnt_12 = 0;recv_d_cnt_12 < recv_d_22.Count;recv_d_cnt_12++){
											d.battles[recv_d_cnt_9].drop[recv_d_cnt_10].drops[recv_d_cnt_11].card_skill_lv[recv_d_cnt_12] =  System.Convert.ToInt16(recv_d_22[recv_d_cnt_12]);
										}
									}
								}
							}
						}
					}

					IList recv_d_23 = (IList)recv_d_17["event_special_reward"];
					if(null != recv_d_23 && recv_d_23.Count > 0){
						// Special rewards reuse the RewardInfo parsing from drops field by field,
						// including the Int16 narrowing of card_lv, card_fame and the skill
						// levels.
						d.battles[recv_d_cnt_9].event_special_reward = new RewardInfo[recv_d_23.Count];
						for(int recv_d_cnt_13 = 0;recv_d_cnt_13 < recv_d_23.Count;recv_d_cnt_13++){
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13] = new RewardInfo();
							IDictionary recv_d_24 = (IDictionary)recv_d_23[recv_d_cnt_13];
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].type = System.Convert.ToInt32(recv_d_24["type"]);
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].num = System.Convert.ToInt32(recv_d_24["num"]);
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].reward_typeid = System.Convert.ToInt32(recv_d_24["reward_typeid"]);
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].card_lv = System.Convert.ToInt16(recv_d_24["card_lv"]);
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].card_fame = System.Convert.ToInt16(recv_d_24["card_fame"]);
							d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].card_love = System.Convert.ToInt32(recv_d_24["card_love"]);

							IList recv_d_25 = (IList)recv_d_24["card_skill_lv"];
							if(null != recv_d_25 && recv_d_25.Count > 0){
								d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].card_skill_lv = new Int16[recv_d_25.Count];
								for(int recv_d_cnt_14 = 0;recv_d_cnt_14 < recv_d_25.Count;recv_d_cnt_14++){
									d.battles[recv_d_cnt_9].event_special_reward[recv_d_cnt_13].card_skill_lv[recv_d_cnt_14] =  System.Convert.ToInt16(recv_d_25[recv_d_cnt_14]);
								}
							}
						}
					}

					IList recv_d_26 = (IList)recv_d_17["talk_infos"];
					if(null != recv_d_26 && recv_d_26.Count > 0){
						d.battles[recv_d_cnt_9].talk_infos = new MinistoryTalkInfo[recv_d_26.Count];
						for(int recv_d_cnt_15 = 0;recv_d_cnt_15 < recv_d_26.Count;recv_d_cnt_15++){
							d.battles[recv_d_cnt_9].talk_infos[recv_d_cnt_15] = new MinistoryTalkInfo();
							IDictionary recv_d_27 = (IDictionary)recv_d_26[recv_d_cnt_15];
							d.battles[recv_d_cnt_9].talk_infos[recv_d_cnt_15].talkid = System.Convert.ToInt32(recv_d_27["talkid"]);
							// The script name is taken as a string cast, with the same null and
							// type behaviour as the partner name.
							d.battles[recv_d_cnt_9].talk_infos[recv_d_cnt_15].script_name = (string)recv_d_27["script_name"];
						}
					}

					IList recv_d_28 = (IList)recv_d_17["play_logs"];
					if(null != recv_d_28 && recv_d_28.Count > 0){
						d.battles[recv_d_cnt_9].play_logs = new string[recv_d_28.Count];
						for(int recv_d_cnt_16 = 0;recv_d_cnt_16 < recv_d_28.Count;recv_d_cnt_16++){
							// Play log entries are copied as strings one by one; a non-string
							// element throws InvalidCastException.
							d.battles[recv_d_cnt_9].play_logs[recv_d_cnt_16] =  (string)recv_d_28[recv_d_cnt_16];
						}
					}
				}
			}
			// These flags are SByte and the counters Int32; each one that is missing from the body
			// ends up 0 through Convert's null handling.
			d.is_unlimited_free_continue = System.Convert.ToSByte(recv_data_json["is_unlimited_free_continue"]);
			d.unlimited_free_continue_lv = System.Convert.ToInt32(recv_data_json["unlimited_free_continue_lv"]);
			d.free_continue_remain = System.Convert.ToInt32(recv_data_json["free_continue_remain"]);
			d.cost_initial = System.Convert.ToInt32(recv_data_json["cost_initial"]);
			d.burst_gauge_initial = System.Convert.ToInt32(recv_data_json["burst_gauge_initial"]);
			d.is_active_only_burst_gauge_initial = System.Convert.ToSByte(recv_data_json["is_active_only_burst_gauge_initial"]);
			d.hold_max = System.Convert.ToInt32(recv_data_json["hold_max"]);
			d.end_turn = System.Convert.ToInt32(recv_data_json["end_turn"]);
			d.is_solo_online = System.Convert.ToInt32(recv_data_json["is_solo_online"]);

			IList recv_d_29 = (IList)recv_data_json["container"];
			if(null != recv_d_29 && recv_d_29.Count > 0){
				// Each container entry holds four independent string arrays, and each is filled
				// only when its own list is present and non-empty.
				d.container = new TeamBattleCsvContainerInfo[recv_d_29.Count];
				for(int recv_d_cnt_17 = 0;recv_d_cnt_17 < recv_d_29.Count;recv_d_cnt_17++){
					d.container[recv_d_cnt_17] = new TeamBattleCsvContainerInfo();
					IDictionary recv_d_30 = (IDictionary)recv_d_29[recv_d_cnt_17];

					IList recv_d_31 = (IList)recv_d_30["enemy"];
					if(null != recv_d_31 && recv_d_31.Count > 0){
						d.container[recv_d_cnt_17].enemy = new string[recv_d_31.Count];
						for(int recv_d_cnt_18 = 0;recv_d_cnt_18 < recv_d_31.Count;recv_d_cnt_18++){
							d.container[recv_d_cnt_17].enemy[recv_d_cnt_18] =  (string)recv_d_31[recv_d_cnt_18];
						}
					}

					IList recv_d_32 = (IList)recv_d_30["enemy_lvup"];
					if(null != recv_d_32 && recv_d_32.Count > 0){
						d.container[recv_d_cnt_17].enemy_lvup = new string[recv_d_32.Count];
						for(int recv_d_cnt_19 = 0;recv_d_cnt_19 < recv_d_32.Count;recv_d_cnt_19++){
							d.container[recv_d_cnt_17].enemy_lvup[recv_d_cnt_19] =  (string)recv_d_32[recv_d_cnt_19];
						}
					}

					IList recv_d_33 = (IList)recv_d_30["skill_enemy"];
					if(null != recv_d_33 && recv_d_33.Count > 0){
						d.container[recv_d_cnt_17].skill_enemy = new string[recv_d_33.Count];
						for(int recv_d_cnt_20 = 0;recv_d_cnt_20 < recv_d_33.Count;recv_d_cnt_20++){
							d.container[recv_d_cnt_17].skill_enemy[recv_d_cnt_20] =  (string)recv_d_33[recv_d_cnt_20];
						}
					}

					IList recv_d_34 = (IList)recv_d_30["skill_role_enemy"];
					if(null != recv_d_34 && recv_d_34.Count > 0){
						d.container[recv_d_cnt_17].skill_role_enemy = new string[recv_d_34.Count];
						for(int recv_d_cnt_21 = 0;recv_d_cnt_21 < recv_d_34.Count;recv_d_cnt_21++){
							d.container[recv_d_cnt_17].skill_role_enemy[recv_d_cnt_21] =  (string)recv_d_34[recv_d_cnt_21];
						}
					}
				}
			}
			// start_time is the last field parsed, and it is read as Int32 like the other
			// top-level numbers.
			d.start_time = System.Convert.ToInt32(recv_data_json["start_time"]);
			// 受信応答処理
			return onTeamBattleSoloStart(d);
		}
		/// <summary>
		/// Both the early-return path and the full parse end here; a subclass override receives the
		/// filled object, and its return value becomes the result of TeamBattleSoloStartReceive.
		/// </summary>
		virtual protected int onTeamBattleSoloStart(TeamBattleSoloStartReceiveData data){
			// 互換性保持
			return 0;
		}
		/// <summary>
		///  チームバトル(ソロ)：戦闘開始[userid: 253 接続名: TEAMBATTLESOLOSTART]
		///	 引数:TeamBattleSoloStartSendData
		///	 戻り:TeamBattleSoloStartReceiveData
		///	send name:TeamBattleSoloStart userid<-1>オプション:</summary>
		public int TeamBattleSoloStartSend(TeamBattleSoloStartSendData data){
			// This dictionary is what Json.Serialize turns into the JSON object of the request
			// body.
			Dictionary<string, object> send_d_0 = new Dictionary<string, object>();

			string send_data = null;
			// Even with null data, the request still goes out, as an empty JSON object "{}" with
			// the same method id and reply handler.
			if(null == data){
				// 処理失敗
				send_data = Json.Serialize(send_d_0);
				// Protoとの通信
				return this.SendCall(send_data, PROTO_METHOD_DEF.TEAMBATTLESOLOSTART, TeamBattleSoloStartReceive);
			}
			// The three scalar fields are always written; Dictionary.Add would throw on a repeated
			// key, and each key is added only once here.
			send_d_0.Add("bossid", data.bossid);
			send_d_0.Add("deck_arthur_type", data.deck_arthur_type);
			send_d_0.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);

			// When the selection array is null or empty, the key is left out of the request
			// entirely rather than being sent as an empty array.
			if(null != data.partner_deck_selects && data.partner_deck_selects.Length > 0){
				List<object> send_list_d_1 = new List<object>(data.partner_deck_selects.Length);
				// The list is attached before it is filled; because the dictionary holds a
				// reference to it, the entries added in the loop still appear in the serialized
				// output.
				send_d_0.Add("partner_deck_selects", send_list_d_1);
				for(int send_l_cnt_1 = 0;send_l_cnt_1 < data.partner_deck_selects.Length;send_l_cnt_1++){
					Dictionary<string, object> send_d_1 = new Dictionary<string, object>();
					// Each per-partner dictionary is likewise attached first and filled
					// afterwards, giving one JSON object per selection with userid, arthur_type
					// and deck_idx.
					send_list_d_1.Add(send_d_1);
					send_d_1.Add("userid", data.partner_deck_selects[send_l_cnt_1].userid);
					send_d_1.Add("arthur_type", data.partner_deck_selects[send_l_cnt_1].arthur_type);
					send_d_1.Add("deck_idx", data.partner_deck_selects[send_l_cnt_1].deck_idx);
				}
			}
			// ユーザデータ部分の送信データ作成
			send_data = Json.Serialize(send_d_0);
			// Protoとの通信
			return this.SendCall(send_data, PROTO_METHOD_DEF.TEAMBATTLESOLOSTART, TeamBattleSoloStartReceive);
		}
	}
}
