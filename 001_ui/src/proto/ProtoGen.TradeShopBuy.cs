/*
 * Builds the JSON request for trade shop purchase 1620 and turns the server's reply into a
 * TradeShopBuyReceiveData object. TradeShopBuySend serializes the request with MiniJSON and passes
 * it to SendCall, naming TradeShopBuyReceive as the handler for the reply. TradeShopBuyReceive
 * splits the reply into a common part, a body and a popup part, then copies the body field by
 * field into nested arrays and objects. Every path through the receiver ends in the virtual
 * onTradeShopBuy, which returns 0 unless a subclass overrides it, and its result becomes the
 * receiver's return value.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto {
public partial class ProtoGen {
    /// <summary>交易所購入(1620)</summary>
    public int TradeShopBuySend(TradeShopBuySendData senddata) {
        // Holds the request fields as key/value pairs for Json.Serialize; on the null path below
        // it stays empty and serializes to "{}".
        Dictionary<string, object> send = new Dictionary<string, object>();
        string str = null;

        // A null argument still sends the request to the same method with the same reply handler,
        // just with no fields.
        if (senddata == null) {
        	str = Json.Serialize(send);
        	return SendCall(str, PROTO_METHOD_DEF.TRADESHOPBUY, this.TradeShopBuyReceive);
        }

        // lineupid is always written when data is given, but the uniqids key is left out entirely
        // when the array is null or empty, so the server gets no key rather than an empty array.
        // For example, uniqids {5, 7} serializes as "uniqids":[5,7].
        send.Add("lineupid", senddata.lineupid);
        if (senddata.uniqids != null && senddata.uniqids.Length > 0) {
        	List<long> arr = new List<long>(senddata.uniqids.Length);
        	// The list goes into the dictionary before it is filled; the dictionary holds a
        	// reference, so the values added in the loop below still appear when it is serialized.
        	send.Add("uniqids", arr);
        	for (int i = 0; i < senddata.uniqids.Length; i++) {
        		arr.Add(senddata.uniqids[i]);
        	}
        }
        str = Json.Serialize(send);	
        // Returns whatever SendCall returns for this call.
        return SendCall(str, PROTO_METHOD_DEF.TRADESHOPBUY, this.TradeShopBuyReceive);
    }

    /// <summary>複合受信用のラッパー関数(1620)</summary>
    public int TradeShopBuyReceive(string json) {
        // The reply is newline-separated: for "C\nB\nP" the common part is "C", the body "B" and
        // the popup part "P". Missing parts become string.Empty, so a reply of just "C" has an
        // empty body.
        string[] splitted = json.Split('\n');
        string commond_packet = splitted[0];
        string body_packet = splitted.Length > 1 ? splitted[1] : string.Empty;
        string popup_packet = splitted.Length > 2 ? splitted[2] : string.Empty;
        var data = new TradeShopBuyReceiveData();
        // The || short-circuits, so PopupReceive runs only if CommonReceive did not fail. On any
        // failure or an empty body, the handler gets a freshly constructed data object with
        // nothing copied from the reply.
        if (CommonReceive(commond_packet) < 0 || PopupReceive(popup_packet) < 0 || body_packet.Length == 0) {
            return onTradeShopBuy(data);
        }
        // MiniJSON yields dictionaries for objects, lists for arrays, long for integers and double
        // for fractions. Reading a key that is absent through the non-generic IDictionary indexer
        // gives null, and Convert.ToInt32(null) gives 0, so a missing number becomes 0 and a
        // missing string stays null.
        IDictionary args = (IDictionary)Json.Deserialize(body_packet);

        IList arrayList;
        // arrayList is reused for use_item, shops and decks in turn. A list that is missing or
        // empty leaves the matching field as the constructor set it instead of making a
        // zero-length array.
        arrayList = (IList)args["use_item"];
        if (arrayList != null && 0 < arrayList.Count) {
            data.use_item = new ItemInfo[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++) {
                data.use_item[i] = new ItemInfo();
                IDictionary itemDict = (IDictionary)arrayList[i];
                // Convert throws OverflowException when a value does not fit the target type. For
                // example, a long of 3000000000 fails ToInt32, and 200 fails the ToSByte calls
                // used for flags, whose range is -128 to 127.
                data.use_item[i].itemid = System.Convert.ToInt32(itemDict["itemid"]);
                data.use_item[i].num = System.Convert.ToInt32(itemDict["num"]);
                data.use_item[i].limit_time = System.Convert.ToInt32(itemDict["limit_time"]);
                // exchange and its reward are indexed with no null check, so each use_item entry
                // must carry both objects. The values are written into the exchange object that
                // the new ItemInfo already holds.
                IDictionary exchangeDict = (IDictionary)itemDict["exchange"];
                data.use_item[i].exchange.is_appear_event = System.Convert.ToSByte(exchangeDict["is_appear_event"]);
                data.use_item[i].exchange.eventid = System.Convert.ToInt32(exchangeDict["eventid"]);
                data.use_item[i].exchange.need_num = System.Convert.ToInt32(exchangeDict["need_num"]);
                IDictionary itemrewardDict = (IDictionary)exchangeDict["reward"];
                data.use_item[i].exchange.reward.type = System.Convert.ToInt32(itemrewardDict["type"]);
                data.use_item[i].exchange.reward.num = System.Convert.ToInt32(itemrewardDict["num"]);
                data.use_item[i].exchange.reward.reward_typeid = System.Convert.ToInt32(itemrewardDict["reward_typeid"]);
                data.use_item[i].exchange.reward.card_lv = System.Convert.ToInt16(itemrewardDict["card_lv"]);
                data.use_item[i].exchange.reward.card_fame = System.Convert.ToInt16(itemrewardDict["card_fame"]);
                data.use_item[i].exchange.reward.card_love = System.Convert.ToInt32(itemrewardDict["card_love"]);
                // card_skill_lv is optional in the same way as the top-level lists. Each element
                // is narrowed to Int16, so a value above 32767 throws.
                IList itemreward_card_skill_lvList = (IList)itemrewardDict["card_skill_lv"];
                if (itemreward_card_skill_lvList != null && 0 < itemreward_card_skill_lvList.Count) {
                    data.use_item[i].exchange.reward.card_skill_lv = new System.Int16[itemreward_card_skill_lvList.Count];
                    for (int i1 = 0; i1 < itemreward_card_skill_lvList.Count; i1++) {
                        data.use_item[i].exchange.reward.card_skill_lv[i1] = System.Convert.ToInt16(itemreward_card_skill_lvList[i1]);
                    }
                }
            }
        }
        // A direct string cast gives null when the key is absent, but throws InvalidCastException
        // if the value is a number or any other non-string.
        data.buy_lineup_name = (string)args["buy_lineup_name"];
        arrayList = (IList)args["shops"];
        // Shops nest three levels below the top: shop, then lineup, then reward, then skill
        // levels, using the indices i, i1, i2 and i3. Each level allocates its array only when its
        // list has entries.
        if (arrayList != null && 0 < arrayList.Count) {
            data.shops = new TradeShopInfo[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++) {
                data.shops[i] = new TradeShopInfo();
                IDictionary shopsDict = (IDictionary)arrayList[i];
                data.shops[i].trade_shopid = System.Convert.ToInt32(shopsDict["trade_shopid"]);
                data.shops[i].name = (string)shopsDict["name"];
                data.shops[i].text = (string)shopsDict["text"];
                data.shops[i].shop_type = System.Convert.ToInt32(shopsDict["shop_type"]);
                data.shops[i].point_typeid = System.Convert.ToInt32(shopsDict["point_typeid"]);
                data.shops[i].point_num = System.Convert.ToInt32(shopsDict["point_num"]);
                // Each condition entry contributes only rarity_plus; a shop with no conditions
                // keeps its default point_card_condition.
                IList point_card_conditionList = (IList)shopsDict["point_card_condition"];
                if (point_card_conditionList != null && 0 < point_card_conditionList.Count) {
                    data.shops[i].point_card_condition = new TradeShopPointCardConditionInfo[point_card_conditionList.Count];
                    for (int i1 = 0; i1 < point_card_conditionList.Count; i1++) {
                        data.shops[i].point_card_condition[i1] = new TradeShopPointCardConditionInfo();
                        IDictionary point_card_conditionDict = (IDictionary)point_card_conditionList[i1];
                        data.shops[i].point_card_condition[i1].rarity_plus = System.Convert.ToInt32(point_card_conditionDict["rarity_plus"]);
                    }
                }
                data.shops[i].end_time = System.Convert.ToInt32(shopsDict["end_time"]);
                data.shops[i].is_new = System.Convert.ToInt32(shopsDict["is_new"]);
                data.shops[i].pictid = System.Convert.ToInt32(shopsDict["pictid"]);
                // The lineup fields mix widths: price and stock counts go to Int32, while the
                // three is_* flags go to SByte and so must lie in -128..127.
                IList lineupsList = (IList)shopsDict["lineups"];
                if (lineupsList != null && 0 < lineupsList.Count) {
                    data.shops[i].lineups = new TradeShopLineupInfo[lineupsList.Count];
                    for (int i1 = 0; i1 < lineupsList.Count; i1++) {
                        data.shops[i].lineups[i1] = new TradeShopLineupInfo();
                        IDictionary lineupsDict = (IDictionary)lineupsList[i1];
                        data.shops[i].lineups[i1].lineupid = System.Convert.ToInt32(lineupsDict["lineupid"]);
                        data.shops[i].lineups[i1].lineup_name = (string)lineupsDict["lineup_name"];
                        data.shops[i].lineups[i1].price = System.Convert.ToInt32(lineupsDict["price"]);
                        data.shops[i].lineups[i1].stock_num = System.Convert.ToInt32(lineupsDict["stock_num"]);
                        data.shops[i].lineups[i1].stock_remain_num = System.Convert.ToInt32(lineupsDict["stock_remain_num"]);
                        data.shops[i].lineups[i1].is_lineup_new = System.Convert.ToSByte(lineupsDict["is_lineup_new"]);
                        data.shops[i].lineups[i1].is_lineup_old = System.Convert.ToSByte(lineupsDict["is_lineup_old"]);
                        data.shops[i].lineups[i1].is_new = System.Convert.ToSByte(lineupsDict["is_new"]);
                        data.shops[i].lineups[i1].pictid = System.Convert.ToInt32(lineupsDict["pictid"]);
                        // Rewards here are filled with the same fields and types as the use_item
                        // exchange reward above. Unlike exchange, they come from a list, so a
                        // lineup may have none.
                        IList rewardList = (IList)lineupsDict["reward"];
                        if (rewardList != null && 0 < rewardList.Count) {
                            data.shops[i].lineups[i1].reward = new RewardInfo[rewardList.Count];
                            for (int i2 = 0; i2 < rewardList.Count; i2++) {
                                data.shops[i].lineups[i1].reward[i2] = new RewardInfo();
                                IDictionary rewardDict = (IDictionary)rewardList[i2];
                                data.shops[i].lineups[i1].reward[i2].type = System.Convert.ToInt32(rewardDict["type"]);
                                data.shops[i].lineups[i1].reward[i2].num = System.Convert.ToInt32(rewardDict["num"]);
                                data.shops[i].lineups[i1].reward[i2].reward_typeid = System.Convert.ToInt32(rewardDict["reward_typeid"]);
                                data.shops[i].lineups[i1].reward[i2].card_lv = System.Convert.ToInt16(rewardDict["card_lv"]);
                                data.shops[i].lineups[i1].reward[i2].card_fame = System.Convert.ToInt16(rewardDict["card_fame"]);
                                data.shops[i].lineups[i1].reward[i2].card_love = System.Convert.ToInt32(rewardDict["card_love"]);
                                IList card_skill_lvList = (IList)rewardDict["card_skill_lv"];
                                if (card_skill_lvList != null && 0 < card_skill_lvList.Count) {
                                    data.shops[i].lineups[i1].reward[i2].card_skill_lv = new System.Int16[card_skill_lvList.Count];
                                    for (int i3 = 0; i3 < card_skill_lvList.Count; i3++) {
                                        data.shops[i].lineups[i1].reward[i2].card_skill_lv[i3] = System.Convert.ToInt16(card_skill_lvList[i3]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Every byte-wide deck field goes through ToSByte. For example, deck_rank 5 arrives as
        // long 5 and is stored as sbyte 5.
        arrayList = (IList)args["decks"];
        if (arrayList != null && 0 < arrayList.Count) {
            data.decks = new DeckInfo[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++) {
                data.decks[i] = new DeckInfo();
                IDictionary decksDict = (IDictionary)arrayList[i];
                data.decks[i].arthur_type = System.Convert.ToSByte(decksDict["arthur_type"]);
                data.decks[i].idx = System.Convert.ToSByte(decksDict["idx"]);
                data.decks[i].job_type = System.Convert.ToSByte(decksDict["job_type"]);
                data.decks[i].leader_card_idx = System.Convert.ToSByte(decksDict["leader_card_idx"]);
                // The four card id lists are copied the same way as Int64. Any of them may be
                // absent or empty independently of the others.
                IList card_uniqidList = (IList)decksDict["card_uniqid"];
                if (card_uniqidList != null && 0 < card_uniqidList.Count) {
                    data.decks[i].card_uniqid = new System.Int64[card_uniqidList.Count];
                    for (int i1 = 0; i1 < card_uniqidList.Count; i1++) {
                        data.decks[i].card_uniqid[i1] = System.Convert.ToInt64(card_uniqidList[i1]);
                    }
                }
                IList support_card_uniqidList = (IList)decksDict["support_card_uniqid"];
                if (support_card_uniqidList != null && 0 < support_card_uniqidList.Count) {
                    data.decks[i].support_card_uniqid = new System.Int64[support_card_uniqidList.Count];
                    for (int i1 = 0; i1 < support_card_uniqidList.Count; i1++) {
                        data.decks[i].support_card_uniqid[i1] = System.Convert.ToInt64(support_card_uniqidList[i1]);
                    }
                }
                IList sphr_uniqidList = (IList)decksDict["sphr_uniqid"];
                if (sphr_uniqidList != null && 0 < sphr_uniqidList.Count) {
                    data.decks[i].sphr_uniqid = new System.Int64[sphr_uniqidList.Count];
                    for (int i1 = 0; i1 < sphr_uniqidList.Count; i1++) {
                        data.decks[i].sphr_uniqid[i1] = System.Convert.ToInt64(sphr_uniqidList[i1]);
                    }
                }
                IList buddy_uniqidList = (IList)decksDict["buddy_uniqid"];
                if (buddy_uniqidList != null && 0 < buddy_uniqidList.Count) {
                    data.decks[i].buddy_uniqid = new System.Int64[buddy_uniqidList.Count];
                    for (int i1 = 0; i1 < buddy_uniqidList.Count; i1++) {
                        data.decks[i].buddy_uniqid[i1] = System.Convert.ToInt64(buddy_uniqidList[i1]);
                    }
                }
                // name follows the string-cast rule: null if absent, an exception if it is not a
                // string.
                data.decks[i].name = (string)decksDict["name"];
                data.decks[i].is_active = System.Convert.ToSByte(decksDict["is_active"]);
                data.decks[i].is_rental = System.Convert.ToSByte(decksDict["is_rental"]);
                data.decks[i].deck_rank = System.Convert.ToSByte(decksDict["deck_rank"]);
            }
        }
        // user is read without a null check, so a successful body must include it. Its fields are
        // written into the user object data already holds rather than into a newly assigned one.
        IDictionary userDict = (IDictionary)args["user"];
        data.user.userid = System.Convert.ToInt32(userDict["userid"]);
        data.user.name = (string)userDict["name"];
        data.user.active_arthur_type = System.Convert.ToSByte(userDict["active_arthur_type"]);
        data.user.arthur_rank = System.Convert.ToInt32(userDict["arthur_rank"]);
        data.user.lv = System.Convert.ToInt32(userDict["lv"]);
        data.user.exp = System.Convert.ToInt32(userDict["exp"]);
        data.user.now_lv_exp = System.Convert.ToInt32(userDict["now_lv_exp"]);
        data.user.next_lv_exp = System.Convert.ToInt32(userDict["next_lv_exp"]);
        data.user.fame = System.Convert.ToInt32(userDict["fame"]);
        data.user.leader_card_uniqid = System.Convert.ToInt64(userDict["leader_card_uniqid"]);
        data.user.leader_cardid = System.Convert.ToInt32(userDict["leader_cardid"]);
        data.user.comment = (string)userDict["comment"];
        // The ap and bp groups each come as four separate Int32 values: current, max, next_sec and
        // heal_sec. The code does not relate them to each other.
        data.user.ap = System.Convert.ToInt32(userDict["ap"]);
        data.user.ap_max = System.Convert.ToInt32(userDict["ap_max"]);
        data.user.ap_next_sec = System.Convert.ToInt32(userDict["ap_next_sec"]);
        data.user.ap_heal_sec = System.Convert.ToInt32(userDict["ap_heal_sec"]);
        data.user.bp = System.Convert.ToInt32(userDict["bp"]);
        data.user.bp_max = System.Convert.ToInt32(userDict["bp_max"]);
        data.user.bp_next_sec = System.Convert.ToInt32(userDict["bp_next_sec"]);
        data.user.bp_heal_sec = System.Convert.ToInt32(userDict["bp_heal_sec"]);
        data.user.card_max_extend = System.Convert.ToInt32(userDict["card_max_extend"]);
        data.user.card_num = System.Convert.ToInt32(userDict["card_num"]);
        data.user.card_max = System.Convert.ToInt32(userDict["card_max"]);
        data.user.card_extend_limit = System.Convert.ToInt32(userDict["card_extend_limit"]);
        data.user.card_container_num = System.Convert.ToInt32(userDict["card_container_num"]);
        data.user.card_container_max_extend = System.Convert.ToInt32(userDict["card_container_max_extend"]);
        data.user.card_container_max = System.Convert.ToInt32(userDict["card_container_max"]);
        data.user.card_container_extend_limit = System.Convert.ToInt32(userDict["card_container_extend_limit"]);
        data.user.sphr_num = System.Convert.ToInt32(userDict["sphr_num"]);
        data.user.sphr_max = System.Convert.ToInt32(userDict["sphr_max"]);
        data.user.friend_max = System.Convert.ToInt32(userDict["friend_max"]);
        data.user.friend_max_extend = System.Convert.ToInt32(userDict["friend_max_extend"]);
        data.user.friend_extend_limit = System.Convert.ToInt32(userDict["friend_extend_limit"]);
        data.user.gold = System.Convert.ToInt32(userDict["gold"]);
        data.user.fp = System.Convert.ToInt32(userDict["fp"]);
        data.user.coin = System.Convert.ToInt32(userDict["coin"]);
        data.user.coin_free = System.Convert.ToInt32(userDict["coin_free"]);
        data.user.enter_state = System.Convert.ToSByte(userDict["enter_state"]);
        data.user.navi_type = System.Convert.ToSByte(userDict["navi_type"]);
        data.user.inviteid = (string)userDict["inviteid"];
        // jobs is the only list inside user. Each entry keeps just four stats, and an empty list
        // leaves jobs at its default.
        IList jobsList = (IList)userDict["jobs"];
        if (jobsList != null && 0 < jobsList.Count) {
            data.user.jobs = new JobInfo[jobsList.Count];
            for (int i = 0; i < jobsList.Count; i++) {
                data.user.jobs[i] = new JobInfo();
                IDictionary jobsDict = (IDictionary)jobsList[i];
                data.user.jobs[i].hp = System.Convert.ToInt32(jobsDict["hp"]);
                data.user.jobs[i].atkp = System.Convert.ToInt32(jobsDict["atkp"]);
                data.user.jobs[i].intp = System.Convert.ToInt32(jobsDict["intp"]);
                data.user.jobs[i].mndp = System.Convert.ToInt32(jobsDict["mndp"]);
            }
        }
        // These user fields come after jobs in the order of the code, but each one is read by key,
        // so their order in the JSON does not matter.
        data.user.deck_max_per_arthur = System.Convert.ToInt32(userDict["deck_max_per_arthur"]);
        data.user.tag_name = (string)userDict["tag_name"];
        data.user.support_deck_set_card_num = System.Convert.ToInt32(userDict["support_deck_set_card_num"]);
        data.user.bridgeid = (string)userDict["bridgeid"];
        data.user.buddy_num = System.Convert.ToInt32(userDict["buddy_num"]);
        data.user.buddy_max = System.Convert.ToInt32(userDict["buddy_max"]);
        // This success path and the early return both end here, so an override gets one call per
        // reply either way and must tell the cases apart from the data itself.
        return onTradeShopBuy(data);
    }
    /// <summary>交易所購入の受信APIプレースフォルダ(1620)</summary>
    protected virtual int onTradeShopBuy(TradeShopBuyReceiveData recvdata) {
        // The base version ignores the data and returns 0. Receiving code gets the parsed reply
        // only by overriding this method.
        return 0;
    }
}
}
