//*******************************************
// 自動生成コードです！
// # 変更禁止 #
//*******************************************

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto
{
	public partial class ProtoGen
	{
		//.カード参照２
		public int CardShow2Receive(string response)
		{
			// The response is split on '\n' into a common status line, a JSON body line and a
			// popup line, and anything past the third part is ignored. Split always returns at
			// least one element, so lines[0] exists even for an empty response. A "\r" before a
			// '\n' would stay at the end of its part.
			string[] lines = response.Split(new char[] {	
				'\n'	
			});
			string common = lines[ 0 ];
			// Missing parts default to "". For example, "S\n{...}" gives body "{...}" and popup
			// "", and a response with no newline at all gives an empty body, which takes the early
			// return below.
			string body = ((lines.Length > 1) ? lines[ 1 ] : "");
			string popup = ((lines.Length > 2) ? lines[ 2 ] : "");
			CardShow2ReceiveData data = new CardShow2ReceiveData();
			// The || chain short-circuits. A negative CommonReceive result skips PopupReceive. A
			// negative popup result or an empty body hands the still-empty data object straight to
			// the hook without parsing, so in every such case the hook sees default fields and
			// null arrays.
			if (CommonReceive(common) < 0 || PopupReceive(popup) < 0 || body.Length == 0) {
				return this.onCardShow2(data);
			}

			// The body must be a JSON object whose top-level keys are the positional strings "0"
			// to "5". Each card, stack, deck, avatar and slot entry is likewise an object keyed
			// "0", "1", ... in a fixed order, so any shift in that order on the sending side moves
			// every value read below.
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(body);
			IList cardList = (IList)root[ "0" ];
			// A missing or empty card list leaves data.cards null rather than a zero-length array.
			// The same holds for every list parsed in this method, so callers must test each array
			// for null before reading its Length.
			if (null != cardList && cardList.Count > 0) {
				data.cards = new CardInfo[cardList.Count];
				for (int i = 0; i < cardList.Count; i++) {
					data.cards[i] = new CardInfo();
					IDictionary card = (IDictionary)cardList[ i ];
					// A key the parsed dictionary lacks reads as null through the IDictionary
					// indexer. An IList cast of null yields null, and Convert turns null into 0,
					// so absent scalars become 0 instead of throwing.
					data.cards[i].uniqid = Convert.ToInt64(card[ "0" ]);
					data.cards[i].cardid = Convert.ToInt32(card[ "1" ]);
					data.cards[i].lv = Convert.ToInt32(card[ "2" ]);
					data.cards[i].lv_max = Convert.ToInt32(card[ "3" ]);
					data.cards[i].exp = Convert.ToInt32(card[ "4" ]);
					data.cards[i].love = Convert.ToInt32(card[ "5" ]);
					// Skill levels are kept in the order received. Each element must fit Int16
					// (-32768 to 32767), or Convert.ToInt16 throws OverflowException and the whole
					// parse stops before the hook is called.
					IList skillLv = (IList)card[ "6" ];
					if (null != skillLv && skillLv.Count > 0) {
						data.cards[i].skill_lv = new short[skillLv.Count];
						for (int j = 0; j < skillLv.Count; j++) {
							data.cards[i].skill_lv[j] = Convert.ToInt16(skillLv[ j ]);
						}
					}
					data.cards[i].hp = Convert.ToInt32(card[ "7" ]);
					data.cards[i].atkp = Convert.ToInt32(card[ "8" ]);
					data.cards[i].intp = Convert.ToInt32(card[ "9" ]);
					data.cards[i].mndp = Convert.ToInt32(card[ "10" ]);
					data.cards[i].next_lv_exp = Convert.ToInt32(card[ "11" ]);
					data.cards[i].now_lv_exp = Convert.ToInt32(card[ "12" ]);
					data.cards[i].add_exp = Convert.ToInt32(card[ "13" ]);
					data.cards[i].base_add_price = Convert.ToInt32(card[ "14" ]);
					// Convert.ToSByte accepts only -128 to 127. For example, 1 becomes a flag
					// value of 1, but 200 throws OverflowException and aborts the parse. The same
					// range applies to every SByte field in this file.
					data.cards[i].is_lock = Convert.ToSByte(card[ "15" ]);
					data.cards[i].create_time = Convert.ToInt32(card[ "16" ]);
					data.cards[i].fame = Convert.ToInt32(card[ "17" ]);
					data.cards[i].slot = Convert.ToInt32(card[ "18" ]);
					// Each passive entry supplies only two values, hp at "0" and atkp at "1". Any
					// other keys in the entry are ignored.
					IList passiveList = (IList)card[ "19" ];
					if (null != passiveList && passiveList.Count > 0) {
						data.cards[i].passive = new PassiveInfo[passiveList.Count];
						for (int j = 0; j < passiveList.Count; j++) {
							data.cards[i].passive[j] = new PassiveInfo();
							IDictionary passive = (IDictionary)passiveList[ j ];
							data.cards[i].passive[j].hp = Convert.ToInt32(passive[ "0" ]);
							data.cards[i].passive[j].atkp = Convert.ToInt32(passive[ "1" ]);
						}
					}
				}
			}
			// Stack entries carry a cardid and a num instead of a uniqid. They are filled
			// independently of the cards above, so the two arrays share no index relation.
			IList stackList = (IList)root[ "1" ];
			if (null != stackList && stackList.Count > 0) {
				data.stack_cards = new CardStackInfo[stackList.Count];
				for (int i = 0; i < stackList.Count; i++) {
					data.stack_cards[i] = new CardStackInfo();
					IDictionary stack = (IDictionary)stackList[ i ];
					data.stack_cards[i].cardid = Convert.ToInt32(stack[ "0" ]);
					data.stack_cards[i].num = Convert.ToInt32(stack[ "1" ]);
					data.stack_cards[i].hp = Convert.ToInt32(stack[ "2" ]);
					data.stack_cards[i].atkp = Convert.ToInt32(stack[ "3" ]);
					data.stack_cards[i].intp = Convert.ToInt32(stack[ "4" ]);
					data.stack_cards[i].mndp = Convert.ToInt32(stack[ "5" ]);
					data.stack_cards[i].add_exp = Convert.ToInt32(stack[ "6" ]);
					data.stack_cards[i].base_add_price = Convert.ToInt32(stack[ "7" ]);
				}
			}
			// Each deck carries four id lists at keys "4" to "7". Each list is copied as Int64
			// values in the order received, and an empty list leaves its field null.
			IList deckList = (IList)root[ "2" ];
			if (null != deckList && deckList.Count > 0) {
				data.decks = new DeckInfo[deckList.Count];
				for (int i = 0; i < deckList.Count; i++) {
					data.decks[i] = new DeckInfo();
					IDictionary deck = (IDictionary)deckList[ i ];
					data.decks[i].arthur_type = Convert.ToSByte(deck[ "0" ]);
					data.decks[i].idx = Convert.ToSByte(deck[ "1" ]);
					data.decks[i].job_type = Convert.ToSByte(deck[ "2" ]);
					data.decks[i].leader_card_idx = Convert.ToSByte(deck[ "3" ]);
					IList cardUniqids = (IList)deck[ "4" ];
					if (null != cardUniqids && cardUniqids.Count > 0) {
						data.decks[i].card_uniqid = new long[cardUniqids.Count];
						for (int j = 0; j < cardUniqids.Count; j++) {
							data.decks[i].card_uniqid[j] = Convert.ToInt64(cardUniqids[ j ]);
						}
					}
					IList supportUniqids = (IList)deck[ "5" ];
					if (null != supportUniqids && supportUniqids.Count > 0) {
						data.decks[i].support_card_uniqid = new long[supportUniqids.Count];
						for (int j = 0; j < supportUniqids.Count; j++) {
							data.decks[i].support_card_uniqid[j] = Convert.ToInt64(supportUniqids[ j ]);
						}
					}
					IList sphrUniqids = (IList)deck[ "6" ];
					if (null != sphrUniqids && sphrUniqids.Count > 0) {
						data.decks[i].sphr_uniqid = new long[sphrUniqids.Count];
						for (int j = 0; j < sphrUniqids.Count; j++) {
							data.decks[i].sphr_uniqid[j] = Convert.ToInt64(sphrUniqids[ j ]);
						}
					}
					IList buddyUniqids = (IList)deck[ "7" ];
					if (null != buddyUniqids && buddyUniqids.Count > 0) {
						data.decks[i].buddy_uniqid = new long[buddyUniqids.Count];
						for (int j = 0; j < buddyUniqids.Count; j++) {
							data.decks[i].buddy_uniqid[j] = Convert.ToInt64(buddyUniqids[ j ]);
						}
					}
					// The name is read with a direct cast rather than Convert, so the value must
					// be a JSON string or null. A number here would throw InvalidCastException.
					data.decks[i].name = (string)deck[ "8" ];
					data.decks[i].is_active = Convert.ToSByte(deck[ "9" ]);
					data.decks[i].is_rental = Convert.ToSByte(deck[ "10" ]);
					data.decks[i].deck_rank = Convert.ToSByte(deck[ "11" ]);
				}
			}
			IList avatarList = (IList)root[ "3" ];
			if (null != avatarList && avatarList.Count > 0) {
				data.avatars = new AvatarInfo[avatarList.Count];
				for (int i = 0; i < avatarList.Count; i++) {
					data.avatars[i] = new AvatarInfo();
					IDictionary avatar = (IDictionary)avatarList[ i ];
					data.avatars[i].costumeid = Convert.ToInt32(avatar[ "0" ]);
					// Part ids are copied per avatar in the order received, as Int32.
					IList partsList = (IList)avatar[ "1" ];
					if (null != partsList && partsList.Count > 0) {
						data.avatars[i].avatar_partsids = new int[partsList.Count];
						for (int j = 0; j < partsList.Count; j++) {
							data.avatars[i].avatar_partsids[j] = Convert.ToInt32(partsList[ j ]);
						}
					}
				}
			}
			IList slotList = (IList)root[ "4" ];
			if (null != slotList && slotList.Count > 0) {
				data.support_slots = new SupportCardSlotInfo[slotList.Count];
				for (int i = 0; i < slotList.Count; i++) {
					data.support_slots[i] = new SupportCardSlotInfo();
					IDictionary slot = (IDictionary)slotList[ i ];
					data.support_slots[i].arthur_type = Convert.ToSByte(slot[ "0" ]);
					data.support_slots[i].unlock_slot_num = Convert.ToSByte(slot[ "1" ]);
				}
			}
			// card_collection_num is a plain top-level number under "5", and it becomes 0 when
			// absent.
			data.card_collection_num = Convert.ToInt32(root[ "5" ]);
			// The hook's return value becomes this method's return value. Whatever an override
			// returns is what the caller of CardShow2Receive gets.
			return this.onCardShow2(data);
		}
		//.カード参照２
		protected virtual int onCardShow2(CardShow2ReceiveData data)
		{
			// The default hook ignores the parsed data and returns 0. A derived class overrides it
			// to use the result, and onCardFusion2 below follows the same pattern.
			return 0;
		}
		//.カード参照２
		public int CardShow2Send(CardShow2SendData data)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			string json = null;
			if (null == data)
			{
				// With null data the request body is the serialization of an empty dictionary,
				// "{}".
				json = MiniJSON.Json.Serialize(dict);
				// CardShow2Receive is handed to SendCall as the callback for CARDSHOW2, so the
				// reply's text flows into the parser above and from there into onCardShow2.
				return (SendCall(json, PROTO_METHOD_DEF.CARDSHOW2, this.CardShow2Receive));
			}
			
			json = "";
			// For non-null data no field of data is read, and the same method id and callback are
			// used as in the null branch.
			return (SendCall(json, PROTO_METHOD_DEF.CARDSHOW2, this.CardShow2Receive));
		}
		//.カード合成２
		public int CardFusion2Receive(string response)
		{
			string[] lines = response.Split(new char[] {	
				'\n'	
			});
			string common = lines[ 0 ];
			string body = ((lines.Length > 1) ? lines[ 1 ] : "");
			string popup = ((lines.Length > 2) ? lines[ 2 ] : "");
			CardFusion2ReceiveData data = new CardFusion2ReceiveData();
			// As in CardShow2Receive, any failed status or empty body delivers an unparsed data
			// object to the hook.
			if (CommonReceive(common) < 0 || PopupReceive(popup) < 0 || body.Length == 0) {
				return this.onCardFusion2(data);
			}

			// Unlike CardShow2Receive, this body uses named keys. result_card must be present and
			// must hold card and old_card objects, because those three are indexed with no null
			// test and a null there throws NullReferenceException.
			IDictionary root = (IDictionary)MiniJSON.Json.Deserialize(body);
			IDictionary resultCard = (IDictionary)root[ "result_card" ];
			IDictionary card = (IDictionary)resultCard[ "card" ];
			// This method creates no object for result_card, card or old_card. It writes straight
			// into what the newly built data object already holds.
			data.result_card.card.uniqid = Convert.ToInt64(card[ "uniqid" ]);
			data.result_card.card.cardid = Convert.ToInt32(card[ "cardid" ]);
			data.result_card.card.lv = Convert.ToInt32(card[ "lv" ]);
			data.result_card.card.lv_max = Convert.ToInt32(card[ "lv_max" ]);
			data.result_card.card.exp = Convert.ToInt32(card[ "exp" ]);
			data.result_card.card.love = Convert.ToInt32(card[ "love" ]);
			// Skill levels and passives are handled as in the positional parser, but with named
			// keys such as "skill_lv" and "passive" in place of numbered ones.
			IList cardSkillLv = (IList)card[ "skill_lv" ];
			if (null != cardSkillLv && cardSkillLv.Count > 0) {
				data.result_card.card.skill_lv = new short[cardSkillLv.Count];
				for (int i = 0; i < cardSkillLv.Count; i++) {
					data.result_card.card.skill_lv[i] = Convert.ToInt16(cardSkillLv[ i ]);
				}
			}
			data.result_card.card.hp = Convert.ToInt32(card[ "hp" ]);
			data.result_card.card.atkp = Convert.ToInt32(card[ "atkp" ]);
			data.result_card.card.intp = Convert.ToInt32(card[ "intp" ]);
			data.result_card.card.mndp = Convert.ToInt32(card[ "mndp" ]);
			data.result_card.card.next_lv_exp = Convert.ToInt32(card[ "next_lv_exp" ]);
			data.result_card.card.now_lv_exp = Convert.ToInt32(card[ "now_lv_exp" ]);
			data.result_card.card.add_exp = Convert.ToInt32(card[ "add_exp" ]);
			data.result_card.card.base_add_price = Convert.ToInt32(card[ "base_add_price" ]);
			data.result_card.card.is_lock = Convert.ToSByte(card[ "is_lock" ]);
			data.result_card.card.create_time = Convert.ToInt32(card[ "create_time" ]);
			data.result_card.card.fame = Convert.ToInt32(card[ "fame" ]);
			data.result_card.card.slot = Convert.ToInt32(card[ "slot" ]);
			IList cardPassive = (IList)card[ "passive" ];
			if (null != cardPassive && cardPassive.Count > 0) {
				data.result_card.card.passive = new PassiveInfo[cardPassive.Count];
				for (int i = 0; i < cardPassive.Count; i++) {
					data.result_card.card.passive[i] = new PassiveInfo();
					IDictionary passive = (IDictionary)cardPassive[ i ];
					data.result_card.card.passive[i].hp = Convert.ToInt32(passive[ "hp" ]);
					data.result_card.card.passive[i].atkp = Convert.ToInt32(passive[ "atkp" ]);
				}
			}
			// old_card is read with exactly the same field set as card, so a caller can compare
			// them field by field. For example, old lv 10 against new lv 12 is a gain of 2.
			IDictionary oldCard = (IDictionary)resultCard[ "old_card" ];
			data.result_card.old_card.uniqid = Convert.ToInt64(oldCard[ "uniqid" ]);
			data.result_card.old_card.cardid = Convert.ToInt32(oldCard[ "cardid" ]);
			data.result_card.old_card.lv = Convert.ToInt32(oldCard[ "lv" ]);
			data.result_card.old_card.lv_max = Convert.ToInt32(oldCard[ "lv_max" ]);
			data.result_card.old_card.exp = Convert.ToInt32(oldCard[ "exp" ]);
			data.result_card.old_card.love = Convert.ToInt32(oldCard[ "love" ]);
			IList oldSkillLv = (IList)oldCard[ "skill_lv" ];
			if (null != oldSkillLv && oldSkillLv.Count > 0) {
				data.result_card.old_card.skill_lv = new short[oldSkillLv.Count];
				for (int i = 0; i < oldSkillLv.Count; i++) {
					data.result_card.old_card.skill_lv[i] = Convert.ToInt16(oldSkillLv[ i ]);
				}
			}
			data.result_card.old_card.hp = Convert.ToInt32(oldCard[ "hp" ]);
			data.result_card.old_card.atkp = Convert.ToInt32(oldCard[ "atkp" ]);
			data.result_card.old_card.intp = Convert.ToInt32(oldCard[ "intp" ]);
			data.result_card.old_card.mndp = Convert.ToInt32(oldCard[ "mndp" ]);
			data.result_card.old_card.next_lv_exp = Convert.ToInt32(oldCard[ "next_lv_exp" ]);
			data.result_card.old_card.now_lv_exp = Convert.ToInt32(oldCard[ "now_lv_exp" ]);
			data.result_card.old_card.add_exp = Convert.ToInt32(oldCard[ "add_exp" ]);
			data.result_card.old_card.base_add_price = Convert.ToInt32(oldCard[ "base_add_price" ]);
			data.result_card.old_card.is_lock = Convert.ToSByte(oldCard[ "is_lock" ]);
			data.result_card.old_card.create_time = Convert.ToInt32(oldCard[ "create_time" ]);
			data.result_card.old_card.fame = Convert.ToInt32(oldCard[ "fame" ]);
			data.result_card.old_card.slot = Convert.ToInt32(oldCard[ "slot" ]);
			IList oldPassive = (IList)oldCard[ "passive" ];
			if (null != oldPassive && oldPassive.Count > 0) {
				data.result_card.old_card.passive = new PassiveInfo[oldPassive.Count];
				for (int i = 0; i < oldPassive.Count; i++) {
					data.result_card.old_card.passive[i] = new PassiveInfo();
					IDictionary passive = (IDictionary)oldPassive[ i ];
					data.result_card.old_card.passive[i].hp = Convert.ToInt32(passive[ "hp" ]);
					data.result_card.old_card.passive[i].atkp = Convert.ToInt32(passive[ "atkp" ]);
				}
			}
			// success_type is read as Int32 with no range check and passed through unchanged.
			data.result_card.success_type = Convert.ToInt32(resultCard[ "success_type" ]);
			// exp_up holds one entry per element received. is_lv_max is read as Int32, while
			// is_fame_max below is SByte, so only the latter throws for values above 127.
			IList expUpList = (IList)resultCard[ "exp_up" ];
			if (null != expUpList && expUpList.Count > 0) {
				data.result_card.exp_up = new CardFusionExpUpInfo[expUpList.Count];
				for (int i = 0; i < expUpList.Count; i++) {
					data.result_card.exp_up[i] = new CardFusionExpUpInfo();
					IDictionary expUp = (IDictionary)expUpList[ i ];
					data.result_card.exp_up[i].old_exp = Convert.ToInt32(expUp[ "old_exp" ]);
					data.result_card.exp_up[i].new_exp = Convert.ToInt32(expUp[ "new_exp" ]);
					data.result_card.exp_up[i].old_lv = Convert.ToInt32(expUp[ "old_lv" ]);
					data.result_card.exp_up[i].new_lv = Convert.ToInt32(expUp[ "new_lv" ]);
					data.result_card.exp_up[i].is_lv_max = Convert.ToInt32(expUp[ "is_lv_max" ]);
				}
			}
			IList fameUpList = (IList)resultCard[ "fame_up" ];
			if (null != fameUpList && fameUpList.Count > 0) {
				data.result_card.fame_up = new CardFusionFameUpInfo[fameUpList.Count];
				for (int i = 0; i < fameUpList.Count; i++) {
					data.result_card.fame_up[i] = new CardFusionFameUpInfo();
					IDictionary fameUp = (IDictionary)fameUpList[ i ];
					data.result_card.fame_up[i].old_fame = Convert.ToInt32(fameUp[ "old_fame" ]);
					data.result_card.fame_up[i].new_fame = Convert.ToInt32(fameUp[ "new_fame" ]);
					data.result_card.fame_up[i].is_fame_max = Convert.ToSByte(fameUp[ "is_fame_max" ]);
				}
			}
			// Each reward entry nests a "reward" object holding the item fields. Beside it, the
			// entry holds uniqid, is_new, the two auto_ counters and an "add" list. Only
			// rewards[i] is created here; rewards[i].reward is written into as the new entry
			// already holds it.
			IList rewardList = (IList)resultCard[ "rewards" ];
			if (null != rewardList && rewardList.Count > 0) {
				data.result_card.rewards = new ResultRewardInfo[rewardList.Count];
				for (int i = 0; i < rewardList.Count; i++) {
					data.result_card.rewards[i] = new ResultRewardInfo();
					IDictionary rewardEntry = (IDictionary)rewardList[ i ];
					IDictionary reward = (IDictionary)rewardEntry[ "reward" ];
					data.result_card.rewards[i].reward.type = Convert.ToInt32(reward[ "type" ]);
					data.result_card.rewards[i].reward.num = Convert.ToInt32(reward[ "num" ]);
					data.result_card.rewards[i].reward.reward_typeid = Convert.ToInt32(reward[ "reward_typeid" ]);
					// card_lv and card_fame are Int16, while card_love is Int32. A level or fame
					// value outside -32768 to 32767 throws OverflowException.
					data.result_card.rewards[i].reward.card_lv = Convert.ToInt16(reward[ "card_lv" ]);
					data.result_card.rewards[i].reward.card_fame = Convert.ToInt16(reward[ "card_fame" ]);
					data.result_card.rewards[i].reward.card_love = Convert.ToInt32(reward[ "card_love" ]);
					IList rewardSkillLv = (IList)reward[ "card_skill_lv" ];
					if (null != rewardSkillLv && rewardSkillLv.Count > 0) {
						data.result_card.rewards[i].reward.card_skill_lv = new short[rewardSkillLv.Count];
						for (int j = 0; j < rewardSkillLv.Count; j++) {
							data.result_card.rewards[i].reward.card_skill_lv[j] = Convert.ToInt16(rewardSkillLv[ j ]);
						}
					}
					// The entry's uniqid is a list, not a single value. It is copied as Int64 in
					// order, and an empty list leaves it null.
					IList uniqidList = (IList)rewardEntry[ "uniqid" ];
					if (null != uniqidList && uniqidList.Count > 0) {
						data.result_card.rewards[i].uniqid = new long[uniqidList.Count];
						for (int j = 0; j < uniqidList.Count; j++) {
							data.result_card.rewards[i].uniqid[j] = Convert.ToInt64(uniqidList[ j ]);
						}
					}
					data.result_card.rewards[i].is_new = Convert.ToSByte(rewardEntry[ "is_new" ]);
					data.result_card.rewards[i].auto_fusion_used = Convert.ToInt32(rewardEntry[ "auto_fusion_used" ]);
					data.result_card.rewards[i].auto_loveup_used = Convert.ToInt32(rewardEntry[ "auto_loveup_used" ]);
					// Add entries repeat the reward shape one level deeper, with only is_new
					// beside it. Index k walks the third nesting level, which holds their skill
					// levels.
					IList addList = (IList)rewardEntry[ "add" ];
					if (null != addList && addList.Count > 0) {
						data.result_card.rewards[i].add = new AddResultRewardInfo[addList.Count];
						for (int j = 0; j < addList.Count; j++) {
							data.result_card.rewards[i].add[j] = new AddResultRewardInfo();
							IDictionary addEntry = (IDictionary)addList[ j ];
							IDictionary addReward = (IDictionary)addEntry[ "reward" ];
							data.result_card.rewards[i].add[j].reward.type = Convert.ToInt32(addReward[ "type" ]);
							data.result_card.rewards[i].add[j].reward.num = Convert.ToInt32(addReward[ "num" ]);
							data.result_card.rewards[i].add[j].reward.reward_typeid = Convert.ToInt32(addReward[ "reward_typeid" ]);
							data.result_card.rewards[i].add[j].reward.card_lv = Convert.ToInt16(addReward[ "card_lv" ]);
							data.result_card.rewards[i].add[j].reward.card_fame = Convert.ToInt16(addReward[ "card_fame" ]);
							data.result_card.rewards[i].add[j].reward.card_love = Convert.ToInt32(addReward[ "card_love" ]);
							IList addSkillLv = (IList)addReward[ "card_skill_lv" ];
							if (null != addSkillLv && addSkillLv.Count > 0) {
								data.result_card.rewards[i].add[j].reward.card_skill_lv = new short[addSkillLv.Count];
								for (int k = 0; k < addSkillLv.Count; k++) {
									data.result_card.rewards[i].add[j].reward.card_skill_lv[k] = Convert.ToInt16(addSkillLv[ k ]);
								}
							}
							data.result_card.rewards[i].add[j].is_new = Convert.ToSByte(addEntry[ "is_new" ]);
						}
					}
				}
			}
			// gold and card_num are top-level fields read after the whole result_card tree. Each
			// defaults to 0 when absent.
			data.gold = Convert.ToInt32(root[ "gold" ]);
			data.card_num = Convert.ToInt32(root[ "card_num" ]);
			// Decks use the same fields and types as in CardShow2Receive, read here by name
			// instead of by position.
			IList deckList = (IList)root[ "decks" ];
			if (null != deckList && deckList.Count > 0) {
				data.decks = new DeckInfo[deckList.Count];
				for (int i = 0; i < deckList.Count; i++) {
					data.decks[i] = new DeckInfo();
					IDictionary deck = (IDictionary)deckList[ i ];
					data.decks[i].arthur_type = Convert.ToSByte(deck[ "arthur_type" ]);
					data.decks[i].idx = Convert.ToSByte(deck[ "idx" ]);
					data.decks[i].job_type = Convert.ToSByte(deck[ "job_type" ]);
					data.decks[i].leader_card_idx = Convert.ToSByte(deck[ "leader_card_idx" ]);
					IList cardUniqids = (IList)deck[ "card_uniqid" ];
					if (null != cardUniqids && cardUniqids.Count > 0) {
						data.decks[i].card_uniqid = new long[cardUniqids.Count];
						for (int j = 0; j < cardUniqids.Count; j++) {
							data.decks[i].card_uniqid[j] = Convert.ToInt64(cardUniqids[ j ]);
						}
					}
					IList supportUniqids = (IList)deck[ "support_card_uniqid" ];
					if (null != supportUniqids && supportUniqids.Count > 0) {
						data.decks[i].support_card_uniqid = new long[supportUniqids.Count];
						for (int j = 0; j < supportUniqids.Count; j++) {
							data.decks[i].support_card_uniqid[j] = Convert.ToInt64(supportUniqids[ j ]);
						}
					}
					IList sphrUniqids = (IList)deck[ "sphr_uniqid" ];
					if (null != sphrUniqids && sphrUniqids.Count > 0) {
						data.decks[i].sphr_uniqid = new long[sphrUniqids.Count];
						for (int j = 0; j < sphrUniqids.Count; j++) {
							data.decks[i].sphr_uniqid[j] = Convert.ToInt64(sphrUniqids[ j ]);
						}
					}
					IList buddyUniqids = (IList)deck[ "buddy_uniqid" ];
					if (null != buddyUniqids && buddyUniqids.Count > 0) {
						data.decks[i].buddy_uniqid = new long[buddyUniqids.Count];
						for (int j = 0; j < buddyUniqids.Count; j++) {
							data.decks[i].buddy_uniqid[j] = Convert.ToInt64(buddyUniqids[ j ]);
						}
					}
					data.decks[i].name = (string)deck[ "name" ];
					data.decks[i].is_active = Convert.ToSByte(deck[ "is_active" ]);
					data.decks[i].is_rental = Convert.ToSByte(deck[ "is_rental" ]);
					data.decks[i].deck_rank = Convert.ToSByte(deck[ "deck_rank" ]);
				}
			}
			// back_uniqids and back_container_uniqids are flat Int64 lists. An absent or empty
			// list leaves its field null.
			IList backUniqids = (IList)root[ "back_uniqids" ];
			if (null != backUniqids && backUniqids.Count > 0) {
				data.back_uniqids = new long[backUniqids.Count];
				for (int i = 0; i < backUniqids.Count; i++) {
					data.back_uniqids[i] = Convert.ToInt64(backUniqids[ i ]);
				}
			}
			IList backContainerUniqids = (IList)root[ "back_container_uniqids" ];
			if (null != backContainerUniqids && backContainerUniqids.Count > 0) {
				data.back_container_uniqids = new long[backContainerUniqids.Count];
				for (int i = 0; i < backContainerUniqids.Count; i++) {
					data.back_container_uniqids[i] = Convert.ToInt64(backContainerUniqids[ i ]);
				}
			}
			// back_stack_cards uses the same CardStackInfo fields as stack_cards in
			// CardShow2Receive, keyed by name.
			IList backStackCards = (IList)root[ "back_stack_cards" ];
			if (null != backStackCards && backStackCards.Count > 0) {
				data.back_stack_cards = new CardStackInfo[backStackCards.Count];
				for (int i = 0; i < backStackCards.Count; i++) {
					data.back_stack_cards[i] = new CardStackInfo();
					IDictionary stack = (IDictionary)backStackCards[ i ];
					data.back_stack_cards[i].cardid = Convert.ToInt32(stack[ "cardid" ]);
					data.back_stack_cards[i].num = Convert.ToInt32(stack[ "num" ]);
					data.back_stack_cards[i].hp = Convert.ToInt32(stack[ "hp" ]);
					data.back_stack_cards[i].atkp = Convert.ToInt32(stack[ "atkp" ]);
					data.back_stack_cards[i].intp = Convert.ToInt32(stack[ "intp" ]);
					data.back_stack_cards[i].mndp = Convert.ToInt32(stack[ "mndp" ]);
					data.back_stack_cards[i].add_exp = Convert.ToInt32(stack[ "add_exp" ]);
					data.back_stack_cards[i].base_add_price = Convert.ToInt32(stack[ "base_add_price" ]);
				}
			}
			// If any cast or conversion above throws, control never reaches this call. The hook
			// therefore receives either an unparsed object from the early return or a body parsed
			// to the end.
			return this.onCardFusion2(data);
		}
		//.カード合成２
		protected virtual int onCardFusion2(CardFusion2ReceiveData data)
		{
			return 0;
		}
		//.カード合成２
		public int CardFusion2Send(CardFusion2SendData data)
		{
			// Null data sends "{}". Otherwise base_uniqid is always sent, even when it is 0. Each
			// of the three lists is sent only when it is non-null and non-empty, so a null array
			// and an empty array produce the same request.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			string json = null;
			if (null == data)
			{
				json = MiniJSON.Json.Serialize(dict);
				return (SendCall(json, PROTO_METHOD_DEF.CARDFUSION2, this.CardFusion2Receive));
			}

			// Dictionary.Add throws on a repeated key, and each key here is added exactly once.
			dict.Add("base_uniqid", ((long) data.base_uniqid)); // ベースとなる素材カード.
			if (null != data.add_uniqids && data.add_uniqids.Length > 0) {
				// The list is put into the dictionary before it is filled. The dictionary holds
				// that same list object, so the items added afterwards still appear in the
				// serialized JSON.
				List<long> addUniqids = new List<long>(data.add_uniqids.Length);
				dict.Add("add_uniqids", addUniqids);
				for (int i = 0; i < data.add_uniqids.Length; i++) {
					addUniqids.Add(((long) data.add_uniqids[i])); // 素材カードIDリスト.
				}
			}
			if (null != data.add_container_uniqids && data.add_container_uniqids.Length > 0) {
				// Container uniqids follow the same rule. For example, add_container_uniqids of
				// {5, 7} serializes as "add_container_uniqids":[5,7].
				List<long> addContainerUniqids = new List<long>(data.add_container_uniqids.Length);
				dict.Add("add_container_uniqids", addContainerUniqids);
				for (int i = 0; i < data.add_container_uniqids.Length; i++) {
					addContainerUniqids.Add(((long) data.add_container_uniqids[i])); // 素材カード召喚.
				}
			}
			if (null != data.add_cardids && data.add_cardids.Length > 0) {
				// Card ids are collected as Int32, unlike the two Int64 uniqid lists above.
				List<int> addCardids = new List<int>(data.add_cardids.Length);
				dict.Add("add_cardids", addCardids);
				for (int i = 0; i < data.add_cardids.Length; i++) {
					addCardids.Add(((int) data.add_cardids[i])); // 素材カードIDリスト.
				}
			}
			// Serialization runs only after every list is filled. The JSON then goes to SendCall
			// with CardFusion2Receive as the callback, so the reply is parsed by the method above
			// and delivered to onCardFusion2.
			json = MiniJSON.Json.Serialize(dict);
			return (SendCall(json, PROTO_METHOD_DEF.CARDFUSION2, this.CardFusion2Receive));
		}
	}//class ProtoGen
}//namespace proto
