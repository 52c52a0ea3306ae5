/*
 * Builds JSON requests for card evolution, card sale, lock, unlock, collection listing and
 * container listing, and turns the matching replies into typed receive-data objects. Each Send
 * method packs its argument into a string-keyed dictionary, serializes it with MiniJSON, and hands
 * the string to SendCall along with a PROTO_METHOD_DEF value and the Receive method of the same
 * API. Each Receive method splits the reply on newlines into a common part, a result part and a
 * popup part, and runs CommonReceive and then PopupReceive. Where the reply carries data, it
 * decodes the result part field by field and returns whatever its virtual on-handler returns. The
 * base handlers all return 0, so a subclass must override them to use the results.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Runtime;
using System.Runtime.Serialization.Formatters;
using System.Runtime.CompilerServices;
using UnityEngine;
using MiniJSON;

namespace proto {
	// ■□■□■□■□■□■□■□ カードエボリューションAPIの結果 ■□■□■□■□■□■□■□■□■□■□
	public partial class ProtoGen {
		/// <summary>
		/// Decodes an evolution reply: the evolved base card, gold, card count, all decks and the
		/// reward block. Whether decoding succeeds or the early checks fail, the result is whatever
		/// onCardEvolution returns.
		/// </summary>
		public int CardEvolutionReceive(string recvJson) {
			// The reply is newline-separated, for example "c\nr\np" gives common "c", result "r"
			// and popup "p"; any further lines are ignored.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			// A reply with no newline leaves the result and popup parts as empty strings instead
			// of throwing on a missing index.
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			CardEvolutionReceiveData recvData = new CardEvolutionReceiveData();
			// The || short-circuits, so PopupReceive runs only when CommonReceive is not negative,
			// and the empty-result test comes last. On any failure the handler gets a freshly
			// constructed object with nothing decoded.
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardEvolution(recvData);
			}

			// JSON->オブジェクトのデコード
			IDictionary recvJsonData = (IDictionary)Json.Deserialize (recvResultData);
			// The result part must be a JSON object holding a "base_card" object; if that key is
			// absent the cast yields null and the next line throws NullReferenceException. A
			// missing scalar key reads as null, which Convert turns into 0.
			IDictionary recvJson_base_card = (IDictionary)recvJsonData["base_card"];
			recvData.base_card.uniqid = System.Convert.ToInt64 (recvJson_base_card["uniqid"]);
			recvData.base_card.cardid = System.Convert.ToInt32 (recvJson_base_card["cardid"]);
			recvData.base_card.lv = System.Convert.ToInt32 (recvJson_base_card["lv"]);
			recvData.base_card.lv_max = System.Convert.ToInt32 (recvJson_base_card["lv_max"]);
			recvData.base_card.exp = System.Convert.ToInt32 (recvJson_base_card["exp"]);
			recvData.base_card.love = System.Convert.ToInt32 (recvJson_base_card["love"]);
			// Skill levels arrive as a JSON array of numbers; each becomes a short, and a value
			// outside the Int16 range makes Convert throw OverflowException.
			IList recvJson_base_card_skill_lv = (IList)recvJson_base_card["skill_lv"];
			// When the array is absent or empty the skill_lv field is left as the constructor set
			// it, so consumers cannot assume a non-empty array.
			if (recvJson_base_card_skill_lv != null && recvJson_base_card_skill_lv.Count > 0) {
				recvData.base_card.skill_lv = new short[recvJson_base_card_skill_lv.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_base_card_skill_lv.Count; recvDataIndex++) {
					recvData.base_card.skill_lv[recvDataIndex] = System.Convert.ToInt16 (recvJson_base_card_skill_lv[recvDataIndex]);
				}
			}
			recvData.base_card.hp = System.Convert.ToInt32 (recvJson_base_card["hp"]);
			recvData.base_card.atkp = System.Convert.ToInt32 (recvJson_base_card["atkp"]);
			recvData.base_card.intp = System.Convert.ToInt32 (recvJson_base_card["intp"]);
			recvData.base_card.mndp = System.Convert.ToInt32 (recvJson_base_card["mndp"]);
			recvData.base_card.next_lv_exp = System.Convert.ToInt32 (recvJson_base_card["next_lv_exp"]);
			recvData.base_card.now_lv_exp = System.Convert.ToInt32 (recvJson_base_card["now_lv_exp"]);
			recvData.base_card.add_exp = System.Convert.ToInt32 (recvJson_base_card["add_exp"]);
			recvData.base_card.base_add_price = System.Convert.ToInt32 (recvJson_base_card["base_add_price"]);
			// Flag-like fields are narrowed to sbyte, so only values from -128 to 127 convert;
			// anything else throws OverflowException.
			recvData.base_card.is_lock = System.Convert.ToSByte (recvJson_base_card["is_lock"]);
			recvData.base_card.create_time = System.Convert.ToInt32 (recvJson_base_card["create_time"]);
			recvData.base_card.fame = System.Convert.ToInt32 (recvJson_base_card["fame"]);
			recvData.base_card.slot = System.Convert.ToInt32 (recvJson_base_card["slot"]);
			// Each passive entry is a JSON object from which only hp and atkp are read; every
			// array slot gets a new PassiveInfo before its fields are set.
			IList recvJson_base_card_passive = (IList)recvJson_base_card["passive"];
			if (recvJson_base_card_passive != null && recvJson_base_card_passive.Count > 0) {
				recvData.base_card.passive = new PassiveInfo[recvJson_base_card_passive.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_base_card_passive.Count; recvDataIndex++) {
					recvData.base_card.passive[recvDataIndex] = new PassiveInfo();
					IDictionary recvJsonData_passive = (IDictionary)recvJson_base_card_passive[recvDataIndex];
					recvData.base_card.passive[recvDataIndex].hp = System.Convert.ToInt32 (recvJsonData_passive["hp"]);
					recvData.base_card.passive[recvDataIndex].atkp = System.Convert.ToInt32 (recvJsonData_passive["atkp"]);
				}
			}
			// gold and card_num sit at the top level of the result, beside base_card, not inside
			// it.
			recvData.gold = System.Convert.ToInt32 (recvJsonData["gold"]);
			recvData.card_num = System.Convert.ToInt32 (recvJsonData["card_num"]);
			// The deck list has the same layout here as in the sale reply; a null or empty list
			// leaves decks untouched.
			IList recvJson_decks = (IList)recvJsonData["decks"];
			if (recvJson_decks != null && recvJson_decks.Count > 0) {
				recvData.decks = new DeckInfo[recvJson_decks.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_decks.Count; recvDataIndex++) {
					recvData.decks[recvDataIndex] = new DeckInfo();
					IDictionary recvJsonData_decks = (IDictionary)recvJson_decks[recvDataIndex];
					recvData.decks[recvDataIndex].arthur_type = System.Convert.ToSByte (recvJsonData_decks["arthur_type"]);
					recvData.decks[recvDataIndex].idx = System.Convert.ToSByte (recvJsonData_decks["idx"]);
					recvData.decks[recvDataIndex].job_type = System.Convert.ToSByte (recvJsonData_decks["job_type"]);
					recvData.decks[recvDataIndex].leader_card_idx = System.Convert.ToSByte (recvJsonData_decks["leader_card_idx"]);
					// The four id arrays of a deck each follow the same rule: allocated to the
					// JSON length and filled as longs only when the array is present and
					// non-empty.
					IList recvJsonData_decks_card_uniqid = (IList)recvJsonData_decks["card_uniqid"];
					if (recvJsonData_decks_card_uniqid != null && recvJsonData_decks_card_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].card_uniqid = new long[recvJsonData_decks_card_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_card_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].card_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_card_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_support_card_uniqid = (IList)recvJsonData_decks["support_card_uniqid"];
					if (recvJsonData_decks_support_card_uniqid != null && recvJsonData_decks_support_card_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].support_card_uniqid = new long[recvJsonData_decks_support_card_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_support_card_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].support_card_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_support_card_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_sphr_uniqid = (IList)recvJsonData_decks["sphr_uniqid"];
					if (recvJsonData_decks_sphr_uniqid != null && recvJsonData_decks_sphr_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].sphr_uniqid = new long[recvJsonData_decks_sphr_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_sphr_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].sphr_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_sphr_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_buddy_uniqid = (IList)recvJsonData_decks["buddy_uniqid"];
					if (recvJsonData_decks_buddy_uniqid != null && recvJsonData_decks_buddy_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].buddy_uniqid = new long[recvJsonData_decks_buddy_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_buddy_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].buddy_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_buddy_uniqid[recvDataIndex2]);
						}
					}
					// The name is cast directly, so a missing or null name stays null, while a
					// non-string value throws InvalidCastException.
					recvData.decks[recvDataIndex].name = (string)recvJsonData_decks["name"];
					recvData.decks[recvDataIndex].is_active = System.Convert.ToSByte (recvJsonData_decks["is_active"]);
					recvData.decks[recvDataIndex].is_rental = System.Convert.ToSByte (recvJsonData_decks["is_rental"]);
					recvData.decks[recvDataIndex].deck_rank = System.Convert.ToSByte (recvJsonData_decks["deck_rank"]);
				}
			}
			// The reward object holds a nested "reward" object with type, num, reward_typeid and
			// card details. It also carries a uniqid list, is_new, two auto-use counts and an
			// "add" list. Both the outer and the nested object must be present or the field reads
			// below throw.
			IDictionary recvJson_reward = (IDictionary)recvJsonData["reward"];
			IDictionary recvJson_reward_reward = (IDictionary)recvJson_reward["reward"];
			recvData.reward.reward.type = System.Convert.ToInt32 (recvJson_reward_reward["type"]);
			recvData.reward.reward.num = System.Convert.ToInt32 (recvJson_reward_reward["num"]);
			recvData.reward.reward.reward_typeid = System.Convert.ToInt32 (recvJson_reward_reward["reward_typeid"]);
			recvData.reward.reward.card_lv = System.Convert.ToInt16 (recvJson_reward_reward["card_lv"]);
			recvData.reward.reward.card_fame = System.Convert.ToInt16 (recvJson_reward_reward["card_fame"]);
			recvData.reward.reward.card_love = System.Convert.ToInt32 (recvJson_reward_reward["card_love"]);
			IList recvJson_reward_reward_card_skill_lv = (IList)recvJson_reward_reward["card_skill_lv"];
			if (recvJson_reward_reward_card_skill_lv != null && recvJson_reward_reward_card_skill_lv.Count > 0) {
				recvData.reward.reward.card_skill_lv = new short[recvJson_reward_reward_card_skill_lv.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_reward_reward_card_skill_lv.Count; recvDataIndex++) {
					recvData.reward.reward.card_skill_lv[recvDataIndex] = System.Convert.ToInt16 (recvJson_reward_reward_card_skill_lv[recvDataIndex]);
				}
			}
			// uniqid is a list of longs beside the nested reward; with none it stays as
			// constructed.
			IList recvJson_reward_uniqid = (IList)recvJson_reward["uniqid"];
			if (recvJson_reward_uniqid != null && recvJson_reward_uniqid.Count > 0) {
				recvData.reward.uniqid = new long[recvJson_reward_uniqid.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_reward_uniqid.Count; recvDataIndex++) {
					recvData.reward.uniqid[recvDataIndex] = System.Convert.ToInt64 (recvJson_reward_uniqid[recvDataIndex]);
				}
			}
			recvData.reward.is_new = System.Convert.ToSByte (recvJson_reward["is_new"]);
			recvData.reward.auto_fusion_used = System.Convert.ToInt32 (recvJson_reward["auto_fusion_used"]);
			recvData.reward.auto_loveup_used = System.Convert.ToInt32 (recvJson_reward["auto_loveup_used"]);
			// Each "add" entry has its own nested "reward" object decoded the same way as the main
			// one, plus its own is_new flag.
			IList recvJson_reward_add = (IList)recvJson_reward["add"];
			if (recvJson_reward_add != null && recvJson_reward_add.Count > 0) {
				recvData.reward.add = new AddResultRewardInfo[recvJson_reward_add.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_reward_add.Count; recvDataIndex++) {
					recvData.reward.add[recvDataIndex] = new AddResultRewardInfo();
					IDictionary recvJsonData_add = (IDictionary)recvJson_reward_add[recvDataIndex];
					IDictionary recvJsonData_add_reward = (IDictionary)recvJsonData_add["reward"];
					recvData.reward.add[recvDataIndex].reward.type = System.Convert.ToInt32 (recvJsonData_add_reward["type"]);
					recvData.reward.add[recvDataIndex].reward.num = System.Convert.ToInt32 (recvJsonData_add_reward["num"]);
					recvData.reward.add[recvDataIndex].reward.reward_typeid = System.Convert.ToInt32 (recvJsonData_add_reward["reward_typeid"]);
					recvData.reward.add[recvDataIndex].reward.card_lv = System.Convert.ToInt16 (recvJsonData_add_reward["card_lv"]);
					recvData.reward.add[recvDataIndex].reward.card_fame = System.Convert.ToInt16 (recvJsonData_add_reward["card_fame"]);
					recvData.reward.add[recvDataIndex].reward.card_love = System.Convert.ToInt32 (recvJsonData_add_reward["card_love"]);
					IList recvJsonData_add_reward_card_skill_lv = (IList)recvJsonData_add_reward["card_skill_lv"];
					if (recvJsonData_add_reward_card_skill_lv != null && recvJsonData_add_reward_card_skill_lv.Count > 0) {
						recvData.reward.add[recvDataIndex].reward.card_skill_lv = new short[recvJsonData_add_reward_card_skill_lv.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_add_reward_card_skill_lv.Count; recvDataIndex2++) {
							recvData.reward.add[recvDataIndex].reward.card_skill_lv[recvDataIndex2] = System.Convert.ToInt16 (recvJsonData_add_reward_card_skill_lv[recvDataIndex2]);
						}
					}
					recvData.reward.add[recvDataIndex].is_new = System.Convert.ToSByte (recvJsonData_add["is_new"]);
				}
			}
			// Reached only after every field above converted without an exception.
			return onCardEvolution (recvData);
		}

		/// <summary>
		/// The default does nothing with the data and reports 0; CardEvolutionReceive returns this
		/// value, so an override decides what the caller sees.
		/// </summary>
		protected virtual int onCardEvolution(CardEvolutionReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カードエボリューションAPIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardEvolutionSend(CardEvolutionSendData data) {
			// Sends base_uniqid and to_cardid plus up to three optional id lists, naming
			// CardEvolutionReceive as the method for the reply.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			// A null argument still sends a request, namely the serialized empty dictionary.
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// These two keys are added whenever data is non-null, with no check on their
				// values.
				sendJson.Add ("base_uniqid", data.base_uniqid);
				sendJson.Add ("to_cardid", data.to_cardid);
				// A list key is added only for a non-empty array. For example, add_uniqids {5, 9}
				// becomes "add_uniqids":[5,9], while a null or empty array omits the key
				// altogether. add_container_uniqids and add_cardids follow the same rule.
				if (data.add_uniqids != null && data.add_uniqids.Length > 0) {
					List<long> sendJson_add_uniqids = new List<long> (data.add_uniqids.Length);
					sendJson.Add ("add_uniqids", sendJson_add_uniqids);
					for (int dataIndex=0; dataIndex<data.add_uniqids.Length; dataIndex++) {
						sendJson_add_uniqids.Add (data.add_uniqids [dataIndex]);
					}
				}
				if (data.add_container_uniqids != null && data.add_container_uniqids.Length > 0) {
					List<long> sendJson_add_container_uniqids = new List<long> (data.add_container_uniqids.Length);
					sendJson.Add ("add_container_uniqids", sendJson_add_container_uniqids);
					for (int dataIndex=0; dataIndex<data.add_container_uniqids.Length; dataIndex++) {
						sendJson_add_container_uniqids.Add (data.add_container_uniqids [dataIndex]);
					}
				}
				if (data.add_cardids != null && data.add_cardids.Length > 0) {
					List<Int32> sendJson_add_cardids = new List<Int32> (data.add_cardids.Length);
					sendJson.Add ("add_cardids", sendJson_add_cardids);
					for (int dataIndex=0; dataIndex<data.add_cardids.Length; dataIndex++) {
						sendJson_add_cardids.Add (data.add_cardids [dataIndex]);
					}
				}
				sendJsonString = Json.Serialize (sendJson);
			}
			// The return value is whatever SendCall returns; the reply is routed to
			// CardEvolutionReceive.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDEVOLUTION, CardEvolutionReceive);
		}

		// ■□■□■□■□■□■□■□ カードSELLAPIの結果 ■□■□■□■□■□■□■□■□■□■□
		public int CardSellReceive(string recvJson) {
			// Decodes a sale reply: the card count, the gold gained, the gold total and the deck
			// list, using the same newline split as the evolution reply.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			CardSellReceiveData recvData = new CardSellReceiveData();
			// On failure onCardSell receives a new CardSellReceiveData with none of its fields set
			// from the reply.
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardSell(recvData);
			}

			// JSON->オブジェクトのデコード
			IDictionary recvJsonData = (IDictionary)Json.Deserialize (recvResultData);
			// All three counters are top-level keys; a missing key reads as null and becomes 0.
			recvData.card_num = System.Convert.ToInt32 (recvJsonData["card_num"]);
			recvData.get_gold = System.Convert.ToInt32 (recvJsonData["get_gold"]);
			recvData.gold = System.Convert.ToInt32 (recvJsonData["gold"]);
			// Each deck is decoded exactly as in CardEvolutionReceive, including the four id
			// arrays that are filled only when present and non-empty.
			IList recvJson_decks = (IList)recvJsonData["decks"];
			if (recvJson_decks != null && recvJson_decks.Count > 0) {
				recvData.decks = new DeckInfo[recvJson_decks.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_decks.Count; recvDataIndex++) {
					recvData.decks[recvDataIndex] = new DeckInfo();
					IDictionary recvJsonData_decks = (IDictionary)recvJson_decks[recvDataIndex];
					recvData.decks[recvDataIndex].arthur_type = System.Convert.ToSByte (recvJsonData_decks["arthur_type"]);
					recvData.decks[recvDataIndex].idx = System.Convert.ToSByte (recvJsonData_decks["idx"]);
					recvData.decks[recvDataIndex].job_type = System.Convert.ToSByte (recvJsonData_decks["job_type"]);
					recvData.decks[recvDataIndex].leader_card_idx = System.Convert.ToSByte (recvJsonData_decks["leader_card_idx"]);
					IList recvJsonData_decks_card_uniqid = (IList)recvJsonData_decks["card_uniqid"];
					if (recvJsonData_decks_card_uniqid != null && recvJsonData_decks_card_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].card_uniqid = new long[recvJsonData_decks_card_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_card_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].card_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_card_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_support_card_uniqid = (IList)recvJsonData_decks["support_card_uniqid"];
					if (recvJsonData_decks_support_card_uniqid != null && recvJsonData_decks_support_card_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].support_card_uniqid = new long[recvJsonData_decks_support_card_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_support_card_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].support_card_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_support_card_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_sphr_uniqid = (IList)recvJsonData_decks["sphr_uniqid"];
					if (recvJsonData_decks_sphr_uniqid != null && recvJsonData_decks_sphr_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].sphr_uniqid = new long[recvJsonData_decks_sphr_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_sphr_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].sphr_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_sphr_uniqid[recvDataIndex2]);
						}
					}
					IList recvJsonData_decks_buddy_uniqid = (IList)recvJsonData_decks["buddy_uniqid"];
					if (recvJsonData_decks_buddy_uniqid != null && recvJsonData_decks_buddy_uniqid.Count > 0) {
						recvData.decks[recvDataIndex].buddy_uniqid = new long[recvJsonData_decks_buddy_uniqid.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_decks_buddy_uniqid.Count; recvDataIndex2++) {
							recvData.decks[recvDataIndex].buddy_uniqid[recvDataIndex2] = System.Convert.ToInt64 (recvJsonData_decks_buddy_uniqid[recvDataIndex2]);
						}
					}
					recvData.decks[recvDataIndex].name = (string)recvJsonData_decks["name"];
					recvData.decks[recvDataIndex].is_active = System.Convert.ToSByte (recvJsonData_decks["is_active"]);
					recvData.decks[recvDataIndex].is_rental = System.Convert.ToSByte (recvJsonData_decks["is_rental"]);
					recvData.decks[recvDataIndex].deck_rank = System.Convert.ToSByte (recvJsonData_decks["deck_rank"]);
				}
			}
			// The handler's return value becomes this method's return value.
			return onCardSell (recvData);
		}

		/// <summary>
		/// Base handler for sale results; it returns 0 without reading data.
		/// </summary>
		protected virtual int onCardSell(CardSellReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カードSELLAPIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardSellSend(CardSellSendData data) {
			// Sends the cards to sell as up to two optional lists: unique ids as longs and card
			// ids as Int32.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// The key is sent only when the array has elements, so selling with both arrays
				// empty sends an empty object.
				if (data.uniqids != null && data.uniqids.Length > 0) {
					List<long> sendJson_uniqids = new List<long> (data.uniqids.Length);
					sendJson.Add ("uniqids", sendJson_uniqids);
					for (int dataIndex=0; dataIndex<data.uniqids.Length; dataIndex++) {
						sendJson_uniqids.Add (data.uniqids [dataIndex]);
					}
				}
				// cardids follows the same rule as uniqids; the two lists are independent and
				// either one may be omitted.
				if (data.cardids != null && data.cardids.Length > 0) {
					List<Int32> sendJson_cardids = new List<Int32> (data.cardids.Length);
					sendJson.Add ("cardids", sendJson_cardids);
					for (int dataIndex=0; dataIndex<data.cardids.Length; dataIndex++) {
						sendJson_cardids.Add (data.cardids [dataIndex]);
					}
				}
				sendJsonString = Json.Serialize (sendJson);
			}
			// Routes the reply to CardSellReceive through SendCall.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDSELL, CardSellReceive);
		}

		// ■□■□■□■□■□■□■□ カードLOCKAPIの結果 ■□■□■□■□■□■□■□■□■□■□
		public int CardLockReceive(string recvJson) {
			// The lock reply is split and checked like the others, but no result fields are read
			// from it.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			// The data stays null on every path, so onCardLock always receives null and only the
			// CommonReceive and PopupReceive side of the reply is processed.
			CardLockReceiveData recvData = null;
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardLock(recvData);
			}
			// Reached when all checks pass; it still passes null, the same as the failure branch.
			return onCardLock (recvData);
		}

		/// <summary>
		/// Base handler for lock results; overrides must accept a null argument.
		/// </summary>
		protected virtual int onCardLock(CardLockReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カードLOCKAPIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardLockSend(CardLockSendData data) {
			// Sends the single card uniqid to lock; a null argument sends the serialized empty
			// dictionary.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// uniqid is always included when data is non-null.
				sendJson.Add ("uniqid", data.uniqid);
				sendJsonString = Json.Serialize (sendJson);
			}
			// Routes the reply to CardLockReceive.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDLOCK, CardLockReceive);
		}

		// ■□■□■□■□■□■□■□ カードUNLOCKAPIの結果 ■□■□■□■□■□■□■□■□■□■□
		public int CardUnlockReceive(string recvJson) {
			// Mirrors CardLockReceive: the reply is split and checked, but no payload is decoded.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			// Left null on both paths, so onCardUnlock always receives null.
			CardUnlockReceiveData recvData = null;
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardUnlock(recvData);
			}
			return onCardUnlock (recvData);
		}

		/// <summary>
		/// Base handler for unlock results; it returns 0 and must tolerate null.
		/// </summary>
		protected virtual int onCardUnlock(CardUnlockReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カードUNLOCKAPIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardUnlockSend(CardUnlockSendData data) {
			// Sends the single card uniqid to unlock, in the same shape as the lock request.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// The key is the same as in CardLockSend; only the PROTO_METHOD_DEF value below
				// tells the two requests apart.
				sendJson.Add ("uniqid", data.uniqid);
				sendJsonString = Json.Serialize (sendJson);
			}
			// Routes the reply to CardUnlockReceive.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDUNLOCK, CardUnlockReceive);
		}

		// ■□■□■□■□■□■□■□ カード図鑑一覧取得APIの結果 ■□■□■□■□■□■□■□■□■□■□
		public int CardCollectionShowReceive(string recvJson) {
			// Decodes the collection reply: a list of pages, each holding card slots, plus found
			// and maximum card counts.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			CardCollectionShowReceiveData recvData = new CardCollectionShowReceiveData();
			// On failure the handler receives a new CardCollectionShowReceiveData with no pages
			// decoded.
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardCollectionShow(recvData);
			}

			// JSON->オブジェクトのデコード
			IDictionary recvJsonData = (IDictionary)Json.Deserialize (recvResultData);
			// pages is left untouched when the list is absent or empty; each page gets a new
			// CardCollectionPageInfo before its cards are read.
			IList recvJson_pages = (IList)recvJsonData["pages"];
			if (recvJson_pages != null && recvJson_pages.Count > 0) {
				recvData.pages = new CardCollectionPageInfo[recvJson_pages.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_pages.Count; recvDataIndex++) {
					recvData.pages[recvDataIndex] = new CardCollectionPageInfo();
					IDictionary recvJsonData_pages = (IDictionary)recvJson_pages[recvDataIndex];
					// The cards array is sized to the JSON list, including null entries, so slot
					// positions in the array match positions in the reply.
					IList recvJsonData_pages_cards = (IList)recvJsonData_pages["cards"];
					if (recvJsonData_pages_cards != null && recvJsonData_pages_cards.Count > 0) {
						recvData.pages[recvDataIndex].cards = new CardCollectionCardInfo[recvJsonData_pages_cards.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_pages_cards.Count; recvDataIndex2++) {
							if (recvJsonData_pages_cards[recvDataIndex2] == null) continue;	// an empty slot stays null
							recvData.pages[recvDataIndex].cards[recvDataIndex2] = new CardCollectionCardInfo();
							IDictionary recvJsonData_cards = (IDictionary)recvJsonData_pages_cards[recvDataIndex2];
							// Each present slot supplies cardid and state_bit; state_bit is kept
							// as a raw Int32 and not split into flags here.
							recvData.pages[recvDataIndex].cards[recvDataIndex2].cardid = System.Convert.ToInt32 (recvJsonData_cards["cardid"]);
							recvData.pages[recvDataIndex].cards[recvDataIndex2].state_bit = System.Convert.ToInt32 (recvJsonData_cards["state_bit"]);
						}
					}
				}
			}
			// Both counters are read even when pages is empty, since they sit at the top level of
			// the result.
			recvData.find_card_num = System.Convert.ToInt32 (recvJsonData["find_card_num"]);
			recvData.find_card_max = System.Convert.ToInt32 (recvJsonData["find_card_max"]);
			return onCardCollectionShow (recvData);
		}

		/// <summary>
		/// Base handler for collection results; it returns 0 without reading data.
		/// </summary>
		protected virtual int onCardCollectionShow(CardCollectionShowReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カード図鑑一覧取得APIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardCollectionShowSend(CardCollectionShowSendData data) {
			// This API takes no parameters; the argument only chooses the request body.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			// A null argument sends the serialized empty dictionary.
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// A non-null argument sends an empty string rather than a JSON object.
				sendJsonString = string.Empty; 				// データ部なし
			}
			// Routes the reply to CardCollectionShowReceive.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDCOLLECTIONSHOW, CardCollectionShowReceive);
		}

		// ■□■□■□■□■□■□■□ カードコンテナを確認するAPIの結果 ■□■□■□■□■□■□■□■□■□■□
		public int CardContainerShowReceive(string recvJson) {
			// Decodes the container reply, where each card is a JSON object keyed by position
			// strings "0" to "19" rather than by field names.
			string[] recvSplitData = recvJson.Split ('\n');
			string recvCommonData = recvSplitData[0];
			string recvResultData = ((recvSplitData.Length > 1) ? recvSplitData[1] : string.Empty);
			string recvPopupData = ((recvSplitData.Length > 2) ? recvSplitData[2] : string.Empty);

			CardContainerShowReceiveData recvData = new CardContainerShowReceiveData();
			// On failure onCardContainerShow receives a new object with cards not set from the
			// reply.
			if (CommonReceive(recvCommonData) < 0 || PopupReceive(recvPopupData) < 0 || recvResultData.Length == 0) {
				return onCardContainerShow(recvData);
			}

			// JSON->オブジェクトのデコード
			IDictionary recvJsonData = (IDictionary)Json.Deserialize (recvResultData);
			// The card list itself sits under the key "0" of the result object; when it is absent
			// or empty, cards is left untouched.
			IList recvJson_0 = (IList)recvJsonData["0"];
			if (recvJson_0 != null && recvJson_0.Count > 0) {
				recvData.cards = new CardInfo[recvJson_0.Count];
				for (int recvDataIndex=0; recvDataIndex<recvJson_0.Count; recvDataIndex++) {
					recvData.cards[recvDataIndex] = new CardInfo();
					IDictionary recvJsonData_0 = (IDictionary)recvJson_0[recvDataIndex];
					// The keys run in CardInfo field order: "0" is uniqid, "1" cardid, "2" lv, and
					// so on up to "18" slot. The same fields are decoded by name for base_card in
					// the evolution reply.
					recvData.cards[recvDataIndex].uniqid = System.Convert.ToInt64 (recvJsonData_0["0"]);
					recvData.cards[recvDataIndex].cardid = System.Convert.ToInt32 (recvJsonData_0["1"]);
					recvData.cards[recvDataIndex].lv = System.Convert.ToInt32 (recvJsonData_0["2"]);
					recvData.cards[recvDataIndex].lv_max = System.Convert.ToInt32 (recvJsonData_0["3"]);
					recvData.cards[recvDataIndex].exp = System.Convert.ToInt32 (recvJsonData_0["4"]);
					recvData.cards[recvDataIndex].love = System.Convert.ToInt32 (recvJsonData_0["5"]);
					// Key "6" holds the skill level array, converted to shorts only when present
					// and non-empty.
					IList recvJsonData_0_6 = (IList)recvJsonData_0["6"];
					if (recvJsonData_0_6 != null && recvJsonData_0_6.Count > 0) {
						recvData.cards[recvDataIndex].skill_lv = new short[recvJsonData_0_6.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_0_6.Count; recvDataIndex2++) {
							recvData.cards[recvDataIndex].skill_lv[recvDataIndex2] = System.Convert.ToInt16 (recvJsonData_0_6[recvDataIndex2]);
						}
					}
					recvData.cards[recvDataIndex].hp = System.Convert.ToInt32 (recvJsonData_0["7"]);
					recvData.cards[recvDataIndex].atkp = System.Convert.ToInt32 (recvJsonData_0["8"]);
					recvData.cards[recvDataIndex].intp = System.Convert.ToInt32 (recvJsonData_0["9"]);
					recvData.cards[recvDataIndex].mndp = System.Convert.ToInt32 (recvJsonData_0["10"]);
					recvData.cards[recvDataIndex].next_lv_exp = System.Convert.ToInt32 (recvJsonData_0["11"]);
					recvData.cards[recvDataIndex].now_lv_exp = System.Convert.ToInt32 (recvJsonData_0["12"]);
					recvData.cards[recvDataIndex].add_exp = System.Convert.ToInt32 (recvJsonData_0["13"]);
					recvData.cards[recvDataIndex].base_add_price = System.Convert.ToInt32 (recvJsonData_0["14"]);
					recvData.cards[recvDataIndex].is_lock = System.Convert.ToSByte (recvJsonData_0["15"]);
					recvData.cards[recvDataIndex].create_time = System.Convert.ToInt32 (recvJsonData_0["16"]);
					recvData.cards[recvDataIndex].fame = System.Convert.ToInt32 (recvJsonData_0["17"]);
					recvData.cards[recvDataIndex].slot = System.Convert.ToInt32 (recvJsonData_0["18"]);
					// Key "19" holds the passive list; each passive is also keyed by position, "0"
					// for hp and "1" for atkp.
					IList recvJsonData_0_19 = (IList)recvJsonData_0["19"];
					if (recvJsonData_0_19 != null && recvJsonData_0_19.Count > 0) {
						recvData.cards[recvDataIndex].passive = new PassiveInfo[recvJsonData_0_19.Count];
						for (int recvDataIndex2=0; recvDataIndex2<recvJsonData_0_19.Count; recvDataIndex2++) {
							recvData.cards[recvDataIndex].passive[recvDataIndex2] = new PassiveInfo();
							IDictionary recvJsonData_passive = (IDictionary)recvJsonData_0_19[recvDataIndex2];
							recvData.cards[recvDataIndex].passive[recvDataIndex2].hp = System.Convert.ToInt32 (recvJsonData_passive["0"]);
							recvData.cards[recvDataIndex].passive[recvDataIndex2].atkp = System.Convert.ToInt32 (recvJsonData_passive["1"]);
						}
					}
				}
			}
			// The handler's return value becomes this method's return value.
			return onCardContainerShow (recvData);
		}

		/// <summary>
		/// Base handler for container results; it returns 0 without reading data.
		/// </summary>
		protected virtual int onCardContainerShow(CardContainerShowReceiveData data) {
			return 0;
		}

		// ■□■□■□■□■□■□■□ カードコンテナを確認するAPIの送信 ■□■□■□■□■□■□■□■□■□■□
		public int CardContainerShowSend(CardContainerShowSendData data) {
			// Like CardCollectionShowSend, this request has no fields, and the argument only picks
			// between two bodies.
			IDictionary<string, object> sendJson = new Dictionary<string, object> ();
			string sendJsonString = null;
			if(data == null ) {
				sendJsonString = Json.Serialize (sendJson);
			}
			else {
				// A non-null argument gives an empty string, while null gives the serialized empty
				// dictionary.
				sendJsonString = string.Empty; 				// データ部なし
			}
			// Routes the reply to CardContainerShowReceive.
			return SendCall(sendJsonString, PROTO_METHOD_DEF.CARDCONTAINERSHOW, CardContainerShowReceive);
		}

	}
}
