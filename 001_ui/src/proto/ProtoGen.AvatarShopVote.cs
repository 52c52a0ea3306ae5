/*
 * Client-side request and response handling for an avatar shop, a generic web request, a templated
 * web request, and a vote screen, as part of the ProtoGen partial class. Each Send method builds a
 * string-keyed dictionary from its send-data object and serializes it with MiniJSON. It then hands
 * the text, a PROTO_METHOD_DEF value and the matching Receive method to SendCall. Each Receive
 * method splits the response text into a header line, a JSON data line and a popup line, and
 * checks the first and third with CommonReceive and PopupReceive. It then fills a receive-data
 * object and passes it to a virtual on… handler, whose return value becomes the Receive result.
 * Subclasses override those handlers to consume the parsed data.
 */
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace proto{
public partial class ProtoGen{

/*EOS*/
  public int AvatarShopShowReceive(string src){
    // The separator is the single char '\n' taken from the string literal; "A\nB\nC" yields
    // ["A","B","C"], while "A" alone yields a one-element array. src must be non-null because
    // Split is called on it directly.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    // Missing second or third lines become empty strings instead of throwing, so a header-only
    // response reaches the checks below with an empty data line.
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    AvatarShopShowReceiveData recv = new AvatarShopShowReceiveData();
    // The || short-circuits left to right: PopupReceive runs only when CommonReceive returned zero
    // or more, and the length test only when both passed. On this early exit the handler gets recv
    // with only its constructor defaults.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onAvatarShopShow(recv);
    }

    // The data line must be a JSON object, since the result is cast to IDictionary. Looking up a
    // key that is absent from a MiniJSON dictionary through IDictionary gives null, so later
    // Convert calls turn missing numbers into 0 and string casts turn them into null.
    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
    // When lineup is absent or an empty array, recv.lineup is never assigned and keeps its
    // default.
    IList lineup = (IList)resJson["lineup"];
    if(lineup != null && lineup.Count > 0) {
      // The array is sized from the JSON list, so a three-entry lineup produces
      // AvatarShopLineupInfo[3] filled by index in list order.
      recv.lineup = new AvatarShopLineupInfo[lineup.Count];
      for (int lineup_i = 0; lineup_i < lineup.Count; lineup_i++) {
        recv.lineup[lineup_i] = new AvatarShopLineupInfo();
        IDictionary lineup_json = (IDictionary)lineup[lineup_i];
            // MiniJSON yields long or double for numbers; Convert.ToInt32 narrows them, throwing
            // OverflowException above int range and rounding doubles to even (12.5 becomes 12,
            // 13.5 becomes 14).
            recv.lineup[lineup_i].partsid = System.Convert.ToInt32(lineup_json["partsid"]);
            recv.lineup[lineup_i].appear_end = System.Convert.ToInt32(lineup_json["appear_end"]);
            recv.lineup[lineup_i].new_appear_end = System.Convert.ToInt32(lineup_json["new_appear_end"]);
        // Each lineup entry holds a list of sales groups, and each group holds a list of sales,
        // giving the three nested loops below.
        IList sales_list = (IList)lineup_json["sales_list"];
        if(sales_list != null && sales_list.Count > 0) {
          recv.lineup[lineup_i].sales_list = new AvatarShopLineupSalesInfoList[sales_list.Count];
          for (int sales_list_i = 0; sales_list_i < sales_list.Count; sales_list_i++) {
            recv.lineup[lineup_i].sales_list[sales_list_i] = new AvatarShopLineupSalesInfoList();
            IDictionary sales_list_json = (IDictionary)sales_list[sales_list_i];
        IList sales = (IList)sales_list_json["sales"];
        if(sales != null && sales.Count > 0) {
          recv.lineup[lineup_i].sales_list[sales_list_i].sales = new AvatarShopLineupSalesInfo[sales.Count];
          for (int sales_i = 0; sales_i < sales.Count; sales_i++) {
            recv.lineup[lineup_i].sales_list[sales_list_i].sales[sales_i] = new AvatarShopLineupSalesInfo();
            IDictionary sales_json = (IDictionary)sales[sales_i];
                // pay_type goes through its string form, so a JSON 2 becomes "2" and Enum.Parse
                // yields the PAY_TYPE with value 2, even if no named member has it. A member name
                // also parses. A missing key throws here, because ToString is called on null.
                recv.lineup[lineup_i].sales_list[sales_list_i].sales[sales_i].pay_type = (PAY_TYPE)(int)System.Enum.Parse(typeof(PAY_TYPE), sales_json["pay_type"].ToString());
                recv.lineup[lineup_i].sales_list[sales_list_i].sales[sales_i].pay_typeid = System.Convert.ToInt32(sales_json["pay_typeid"]);
                recv.lineup[lineup_i].sales_list[sales_list_i].sales[sales_i].price = System.Convert.ToInt32(sales_json["price"]);
            }
          }
        }
      }
    }
    }
    // user must be a JSON object; if it is absent, user_json is null and the first index below
    // throws. Fields are written into the existing recv.user without creating it, so the
    // receive-data type must supply that instance.
    IDictionary user_json = (IDictionary)resJson["user"];
        recv.user.userid = System.Convert.ToInt32(user_json["userid"]);
        recv.user.name = (string)user_json["name"];
        // ToSByte accepts only -128 to 127; a value such as 200 throws OverflowException.
        recv.user.active_arthur_type = System.Convert.ToSByte(user_json["active_arthur_type"]);
        recv.user.arthur_rank = System.Convert.ToInt32(user_json["arthur_rank"]);
        recv.user.lv = System.Convert.ToInt32(user_json["lv"]);
        recv.user.exp = System.Convert.ToInt32(user_json["exp"]);
        recv.user.now_lv_exp = System.Convert.ToInt32(user_json["now_lv_exp"]);
        recv.user.next_lv_exp = System.Convert.ToInt32(user_json["next_lv_exp"]);
        recv.user.fame = System.Convert.ToInt32(user_json["fame"]);
        // leader_card_uniqid is read as 64-bit, so values above 2147483647 survive, unlike the
        // Int32 fields around it.
        recv.user.leader_card_uniqid = System.Convert.ToInt64(user_json["leader_card_uniqid"]);
        recv.user.leader_cardid = System.Convert.ToInt32(user_json["leader_cardid"]);
        recv.user.comment = (string)user_json["comment"];
        recv.user.ap = System.Convert.ToInt32(user_json["ap"]);
        recv.user.ap_max = System.Convert.ToInt32(user_json["ap_max"]);
        recv.user.ap_next_sec = System.Convert.ToInt32(user_json["ap_next_sec"]);
        recv.user.ap_heal_sec = System.Convert.ToInt32(user_json["ap_heal_sec"]);
        recv.user.bp = System.Convert.ToInt32(user_json["bp"]);
        recv.user.bp_max = System.Convert.ToInt32(user_json["bp_max"]);
        recv.user.bp_next_sec = System.Convert.ToInt32(user_json["bp_next_sec"]);
        recv.user.bp_heal_sec = System.Convert.ToInt32(user_json["bp_heal_sec"]);
        recv.user.card_max_extend = System.Convert.ToInt32(user_json["card_max_extend"]);
        recv.user.card_num = System.Convert.ToInt32(user_json["card_num"]);
        recv.user.card_max = System.Convert.ToInt32(user_json["card_max"]);
        recv.user.card_extend_limit = System.Convert.ToInt32(user_json["card_extend_limit"]);
        recv.user.card_container_num = System.Convert.ToInt32(user_json["card_container_num"]);
        recv.user.card_container_max_extend = System.Convert.ToInt32(user_json["card_container_max_extend"]);
        recv.user.card_container_max = System.Convert.ToInt32(user_json["card_container_max"]);
        recv.user.card_container_extend_limit = System.Convert.ToInt32(user_json["card_container_extend_limit"]);
        recv.user.sphr_num = System.Convert.ToInt32(user_json["sphr_num"]);
        recv.user.sphr_max = System.Convert.ToInt32(user_json["sphr_max"]);
        recv.user.friend_max = System.Convert.ToInt32(user_json["friend_max"]);
        recv.user.friend_max_extend = System.Convert.ToInt32(user_json["friend_max_extend"]);
        recv.user.friend_extend_limit = System.Convert.ToInt32(user_json["friend_extend_limit"]);
        recv.user.gold = System.Convert.ToInt32(user_json["gold"]);
        recv.user.fp = System.Convert.ToInt32(user_json["fp"]);
        recv.user.coin = System.Convert.ToInt32(user_json["coin"]);
        recv.user.coin_free = System.Convert.ToInt32(user_json["coin_free"]);
        recv.user.enter_state = System.Convert.ToSByte(user_json["enter_state"]);
        recv.user.navi_type = System.Convert.ToSByte(user_json["navi_type"]);
        recv.user.inviteid = (string)user_json["inviteid"];
    // jobs is optional: absent or empty leaves recv.user.jobs unassigned, otherwise one JobInfo is
    // built per element.
    IList jobs = (IList)user_json["jobs"];
    if(jobs != null && jobs.Count > 0) {
      recv.user.jobs = new JobInfo[jobs.Count];
      for (int jobs_i = 0; jobs_i < jobs.Count; jobs_i++) {
        recv.user.jobs[jobs_i] = new JobInfo();
        IDictionary jobs_json = (IDictionary)jobs[jobs_i];
            recv.user.jobs[jobs_i].hp = System.Convert.ToInt32(jobs_json["hp"]);
            recv.user.jobs[jobs_i].atkp = System.Convert.ToInt32(jobs_json["atkp"]);
            recv.user.jobs[jobs_i].intp = System.Convert.ToInt32(jobs_json["intp"]);
            recv.user.jobs[jobs_i].mndp = System.Convert.ToInt32(jobs_json["mndp"]);
      }
    }
        recv.user.deck_max_per_arthur = System.Convert.ToInt32(user_json["deck_max_per_arthur"]);
        recv.user.tag_name = (string)user_json["tag_name"];
        recv.user.support_deck_set_card_num = System.Convert.ToInt32(user_json["support_deck_set_card_num"]);
        recv.user.bridgeid = (string)user_json["bridgeid"];
        recv.user.buddy_num = System.Convert.ToInt32(user_json["buddy_num"]);
        recv.user.buddy_max = System.Convert.ToInt32(user_json["buddy_max"]);
    // bonus must be present as a JSON object for the same reason as user; its three fields go into
    // the existing recv.bonus.
    IDictionary bonus_json = (IDictionary)resJson["bonus"];
        recv.bonus.bonus_end_time = System.Convert.ToInt32(bonus_json["bonus_end_time"]);
        recv.bonus.present_end_time = System.Convert.ToInt32(bonus_json["present_end_time"]);
        recv.bonus.info_url = (string)bonus_json["info_url"];
    // The handler runs only after every section has been parsed, so any exception above skips it
    // entirely.
    return onAvatarShopShow(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onAvatarShopShow(AvatarShopShowReceiveData recv){

    // The base handler ignores the data and returns 0; an override decides both what is done with
    // recv and what the Receive method returns.
    return 0;

  }


  /*BOS*/
  public int AvatarShopShowSend(
    AvatarShopShowSendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // With no data object, the empty dictionary serializes to "{}" and is sent as the request
    // body.
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.AVATARSHOPSHOW, AvatarShopShowReceive);
    }

    // With a non-null data object, no field of data is read and an empty string is sent instead of
    // "{}", so the body differs depending only on whether data was null.
    jsondata = string.Empty;
    return SendCall(jsondata, PROTO_METHOD_DEF.AVATARSHOPSHOW, AvatarShopShowReceive);

/*BOS*/
  }


/*EOS*/
  public int AvatarShopBuyReceive(string src){
    // Same three-line split and defaults as the other Receive methods: header, JSON data, popup.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    AvatarShopBuyReceiveData recv = new AvatarShopBuyReceiveData();
    // Same guard order as elsewhere: a negative CommonReceive or PopupReceive result, or an empty
    // data line, hands the unfilled recv to onAvatarShopBuy.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onAvatarShopBuy(recv);
    }

    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
    // The buy response parses user exactly like the show response, field for field, and then adds
    // items and result_rewards instead of lineup and bonus.
    IDictionary user_json = (IDictionary)resJson["user"];
        recv.user.userid = System.Convert.ToInt32(user_json["userid"]);
        recv.user.name = (string)user_json["name"];
        recv.user.active_arthur_type = System.Convert.ToSByte(user_json["active_arthur_type"]);
        recv.user.arthur_rank = System.Convert.ToInt32(user_json["arthur_rank"]);
        recv.user.lv = System.Convert.ToInt32(user_json["lv"]);
        recv.user.exp = System.Convert.ToInt32(user_json["exp"]);
        recv.user.now_lv_exp = System.Convert.ToInt32(user_json["now_lv_exp"]);
        recv.user.next_lv_exp = System.Convert.ToInt32(user_json["next_lv_exp"]);
        recv.user.fame = System.Convert.ToInt32(user_json["fame"]);
        recv.user.leader_card_uniqid = System.Convert.ToInt64(user_json["leader_card_uniqid"]);
        recv.user.leader_cardid = System.Convert.ToInt32(user_json["leader_cardid"]);
        recv.user.comment = (string)user_json["comment"];
        recv.user.ap = System.Convert.ToInt32(user_json["ap"]);
        recv.user.ap_max = System.Convert.ToInt32(user_json["ap_max"]);
        recv.user.ap_next_sec = System.Convert.ToInt32(user_json["ap_next_sec"]);
        recv.user.ap_heal_sec = System.Convert.ToInt32(user_json["ap_heal_sec"]);
        recv.user.bp = System.Convert.ToInt32(user_json["bp"]);
        recv.user.bp_max = System.Convert.ToInt32(user_json["bp_max"]);
        recv.user.bp_next_sec = System.Convert.ToInt32(user_json["bp_next_sec"]);
        recv.user.bp_heal_sec = System.Convert.ToInt32(user_json["bp_heal_sec"]);
        recv.user.card_max_extend = System.Convert.ToInt32(user_json["card_max_extend"]);
        recv.user.card_num = System.Convert.ToInt32(user_json["card_num"]);
        recv.user.card_max = System.Convert.ToInt32(user_json["card_max"]);
        recv.user.card_extend_limit = System.Convert.ToInt32(user_json["card_extend_limit"]);
        recv.user.card_container_num = System.Convert.ToInt32(user_json["card_container_num"]);
        recv.user.card_container_max_extend = System.Convert.ToInt32(user_json["card_container_max_extend"]);
        recv.user.card_container_max = System.Convert.ToInt32(user_json["card_container_max"]);
        recv.user.card_container_extend_limit = System.Convert.ToInt32(user_json["card_container_extend_limit"]);
        recv.user.sphr_num = System.Convert.ToInt32(user_json["sphr_num"]);
        recv.user.sphr_max = System.Convert.ToInt32(user_json["sphr_max"]);
        recv.user.friend_max = System.Convert.ToInt32(user_json["friend_max"]);
        recv.user.friend_max_extend = System.Convert.ToInt32(user_json["friend_max_extend"]);
        recv.user.friend_extend_limit = System.Convert.ToInt32(user_json["friend_extend_limit"]);
        recv.user.gold = System.Convert.ToInt32(user_json["gold"]);
        recv.user.fp = System.Convert.ToInt32(user_json["fp"]);
        recv.user.coin = System.Convert.ToInt32(user_json["coin"]);
        recv.user.coin_free = System.Convert.ToInt32(user_json["coin_free"]);
        recv.user.enter_state = System.Convert.ToSByte(user_json["enter_state"]);
        recv.user.navi_type = System.Convert.ToSByte(user_json["navi_type"]);
        recv.user.inviteid = (string)user_json["inviteid"];
    // Same optional jobs handling as in the show response.
    IList jobs = (IList)user_json["jobs"];
    if(jobs != null && jobs.Count > 0) {
      recv.user.jobs = new JobInfo[jobs.Count];
      for (int jobs_i = 0; jobs_i < jobs.Count; jobs_i++) {
        recv.user.jobs[jobs_i] = new JobInfo();
        IDictionary jobs_json = (IDictionary)jobs[jobs_i];
            recv.user.jobs[jobs_i].hp = System.Convert.ToInt32(jobs_json["hp"]);
            recv.user.jobs[jobs_i].atkp = System.Convert.ToInt32(jobs_json["atkp"]);
            recv.user.jobs[jobs_i].intp = System.Convert.ToInt32(jobs_json["intp"]);
            recv.user.jobs[jobs_i].mndp = System.Convert.ToInt32(jobs_json["mndp"]);
      }
    }
        recv.user.deck_max_per_arthur = System.Convert.ToInt32(user_json["deck_max_per_arthur"]);
        recv.user.tag_name = (string)user_json["tag_name"];
        recv.user.support_deck_set_card_num = System.Convert.ToInt32(user_json["support_deck_set_card_num"]);
        recv.user.bridgeid = (string)user_json["bridgeid"];
        recv.user.buddy_num = System.Convert.ToInt32(user_json["buddy_num"]);
        recv.user.buddy_max = System.Convert.ToInt32(user_json["buddy_max"]);
    // items is optional, but within each item the exchange object and its reward object must both
    // be present, because their dictionaries are indexed without a null check.
    IList items = (IList)resJson["items"];
    if(items != null && items.Count > 0) {
      recv.items = new ItemInfo[items.Count];
      for (int items_i = 0; items_i < items.Count; items_i++) {
        recv.items[items_i] = new ItemInfo();
        IDictionary items_json = (IDictionary)items[items_i];
            recv.items[items_i].itemid = System.Convert.ToInt32(items_json["itemid"]);
            recv.items[items_i].num = System.Convert.ToInt32(items_json["num"]);
            recv.items[items_i].limit_time = System.Convert.ToInt32(items_json["limit_time"]);
    // exchange is a nested object written into recv.items[i].exchange, which must already exist on
    // each new ItemInfo.
    IDictionary exchange_json = (IDictionary)items_json["exchange"];
            recv.items[items_i].exchange.is_appear_event = System.Convert.ToSByte(exchange_json["is_appear_event"]);
            recv.items[items_i].exchange.eventid = System.Convert.ToInt32(exchange_json["eventid"]);
            recv.items[items_i].exchange.need_num = System.Convert.ToInt32(exchange_json["need_num"]);
    IDictionary reward_json = (IDictionary)exchange_json["reward"];
            recv.items[items_i].exchange.reward.type = System.Convert.ToInt32(reward_json["type"]);
            recv.items[items_i].exchange.reward.num = System.Convert.ToInt32(reward_json["num"]);
            recv.items[items_i].exchange.reward.reward_typeid = System.Convert.ToInt32(reward_json["reward_typeid"]);
            // card_lv and card_fame are Int16, so values outside -32768 to 32767 throw
            // OverflowException.
            recv.items[items_i].exchange.reward.card_lv = System.Convert.ToInt16(reward_json["card_lv"]);
            recv.items[items_i].exchange.reward.card_fame = System.Convert.ToInt16(reward_json["card_fame"]);
            recv.items[items_i].exchange.reward.card_love = System.Convert.ToInt32(reward_json["card_love"]);
        // card_skill_lv becomes a short[] of the same length as the JSON array, for example
        // [1,3,2] gives {1,3,2}; absent or empty leaves it unassigned.
        IList card_skill_lv = (IList)reward_json["card_skill_lv"];
        if(card_skill_lv != null && card_skill_lv.Count > 0) {
          recv.items[items_i].exchange.reward.card_skill_lv = new short[card_skill_lv.Count];
          for (int card_skill_lv_i = 0; card_skill_lv_i < card_skill_lv.Count; card_skill_lv_i++) {
              recv.items[items_i].exchange.reward.card_skill_lv[card_skill_lv_i] = System.Convert.ToInt16(card_skill_lv[card_skill_lv_i]);
          }
        }
      }
    }
        // Each result reward needs a reward object, while its uniqid and add lists are optional.
        IList result_rewards = (IList)resJson["result_rewards"];
    if(result_rewards != null && result_rewards.Count > 0) {
      recv.result_rewards = new ResultRewardInfo[result_rewards.Count];
      for (int result_rewards_i = 0; result_rewards_i < result_rewards.Count; result_rewards_i++) {
        recv.result_rewards[result_rewards_i] = new ResultRewardInfo();
        IDictionary result_rewards_json = (IDictionary)result_rewards[result_rewards_i];
    IDictionary reward_json = (IDictionary)result_rewards_json["reward"];
            recv.result_rewards[result_rewards_i].reward.type = System.Convert.ToInt32(reward_json["type"]);
            recv.result_rewards[result_rewards_i].reward.num = System.Convert.ToInt32(reward_json["num"]);
            recv.result_rewards[result_rewards_i].reward.reward_typeid = System.Convert.ToInt32(reward_json["reward_typeid"]);
            recv.result_rewards[result_rewards_i].reward.card_lv = System.Convert.ToInt16(reward_json["card_lv"]);
            recv.result_rewards[result_rewards_i].reward.card_fame = System.Convert.ToInt16(reward_json["card_fame"]);
            recv.result_rewards[result_rewards_i].reward.card_love = System.Convert.ToInt32(reward_json["card_love"]);
        IList card_skill_lv = (IList)reward_json["card_skill_lv"];
        if(card_skill_lv != null && card_skill_lv.Count > 0) {
          recv.result_rewards[result_rewards_i].reward.card_skill_lv = new short[card_skill_lv.Count];
          for (int card_skill_lv_i = 0; card_skill_lv_i < card_skill_lv.Count; card_skill_lv_i++) {
              recv.result_rewards[result_rewards_i].reward.card_skill_lv[card_skill_lv_i] = System.Convert.ToInt16(card_skill_lv[card_skill_lv_i]);
          }
        }
        // uniqid is a list of 64-bit ids, so [10,11] yields long[2] {10,11}; absent or empty
        // leaves the field unassigned.
        IList uniqid = (IList)result_rewards_json["uniqid"];
        if(uniqid != null && uniqid.Count > 0) {
          recv.result_rewards[result_rewards_i].uniqid = new long[uniqid.Count];
          for (int uniqid_i = 0; uniqid_i < uniqid.Count; uniqid_i++) {
              recv.result_rewards[result_rewards_i].uniqid[uniqid_i] = System.Convert.ToInt64(uniqid[uniqid_i]);
          }
        }
            recv.result_rewards[result_rewards_i].is_new = System.Convert.ToSByte(result_rewards_json["is_new"]);
            recv.result_rewards[result_rewards_i].auto_fusion_used = System.Convert.ToInt32(result_rewards_json["auto_fusion_used"]);
            recv.result_rewards[result_rewards_i].auto_loveup_used = System.Convert.ToInt32(result_rewards_json["auto_loveup_used"]);
        // Each add entry carries its own reward object, parsed with the same six fields and
        // skill-level list as the parent reward, plus its own is_new flag.
        IList add = (IList)result_rewards_json["add"];
        if(add != null && add.Count > 0) {
          recv.result_rewards[result_rewards_i].add = new AddResultRewardInfo[add.Count];
          for (int add_i = 0; add_i < add.Count; add_i++) {
            recv.result_rewards[result_rewards_i].add[add_i] = new AddResultRewardInfo();
            IDictionary add_json = (IDictionary)add[add_i];
    IDictionary add_reward_json = (IDictionary)add_json["reward"];
            recv.result_rewards[result_rewards_i].add[add_i].reward.type = System.Convert.ToInt32(add_reward_json["type"]);
            recv.result_rewards[result_rewards_i].add[add_i].reward.num = System.Convert.ToInt32(add_reward_json["num"]);
            recv.result_rewards[result_rewards_i].add[add_i].reward.reward_typeid = System.Convert.ToInt32(add_reward_json["reward_typeid"]);
            recv.result_rewards[result_rewards_i].add[add_i].reward.card_lv = System.Convert.ToInt16(add_reward_json["card_lv"]);
            recv.result_rewards[result_rewards_i].add[add_i].reward.card_fame = System.Convert.ToInt16(add_reward_json["card_fame"]);
            recv.result_rewards[result_rewards_i].add[add_i].reward.card_love = System.Convert.ToInt32(add_reward_json["card_love"]);
        IList add_card_skill_lv = (IList)add_reward_json["card_skill_lv"];
        if(add_card_skill_lv != null && add_card_skill_lv.Count > 0) {
          recv.result_rewards[result_rewards_i].add[add_i].reward.card_skill_lv = new short[add_card_skill_lv.Count];
          // The loop counter reuses the parent's name but iterates add_card_skill_lv, the add
          // entry's own list.
          for (int card_skill_lv_i = 0; card_skill_lv_i < add_card_skill_lv.Count; card_skill_lv_i++) {
              recv.result_rewards[result_rewards_i].add[add_i].reward.card_skill_lv[card_skill_lv_i] = System.Convert.ToInt16(add_card_skill_lv[card_skill_lv_i]);
          }
        }
            recv.result_rewards[result_rewards_i].add[add_i].is_new = System.Convert.ToSByte(add_json["is_new"]);
          }
        }
      }
    }
    // The handler receives user, items and result_rewards after all three sections are parsed.
    return onAvatarShopBuy(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onAvatarShopBuy(AvatarShopBuyReceiveData recv){

    // The base handler returns 0; overrides provide the real reaction to a purchase.
    return 0;

  }


  /*BOS*/
  public int AvatarShopBuySend(
    AvatarShopBuySendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // A null data object sends "{}" with no lineup or sales index.
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.AVATARSHOPBUY, AvatarShopBuyReceive);
    }

    // The body carries exactly two keys taken from data, for example
    // {"avatar_shop_lineupid":5,"sales_index":0}.
    json.Add("avatar_shop_lineupid", data.avatar_shop_lineupid);
    json.Add("sales_index", data.sales_index);
    jsondata = MiniJSON.Json.Serialize(json);
    return SendCall(jsondata, PROTO_METHOD_DEF.AVATARSHOPBUY, AvatarShopBuyReceive);

/*BOS*/
  }


/*EOS*/
  public int WebRequestReceive(string src){
    // Same three-line split as the other Receive methods.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    WebRequestReceiveData recv = new WebRequestReceiveData();
    // An early exit leaves recv.str at its default.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onWebRequest(recv);
    }

    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
        // If "str" is absent, null is stored; a non-string JSON value makes the cast throw
        // InvalidCastException.
        recv.str = (string)resJson["str"];
    return onWebRequest(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onWebRequest(WebRequestReceiveData recv){

    // The base handler returns 0 and does nothing with the string.
    return 0;

  }


  /*BOS*/
  public int WebRequestSend(
    WebRequestSendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // A null data object sends "{}".
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.WEBREQUEST, WebRequestReceive);
    }

    // A null data.str is serialized as the JSON null.
    json.Add("str", data.str);
    jsondata = MiniJSON.Json.Serialize(json);
    return SendCall(jsondata, PROTO_METHOD_DEF.WEBREQUEST, WebRequestReceive);

/*BOS*/
  }


/*EOS*/
  public int WebRequestTemplateReceive(string src){
    // Same three-line split as the other Receive methods.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    WebRequestTemplateReceiveData recv = new WebRequestTemplateReceiveData();
    // An early exit leaves proto and data at their defaults.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onWebRequestTemplate(recv);
    }

    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
        // Both values are read as plain strings; any structure they encode is left for the handler
        // to interpret.
        recv.proto = (string)resJson["proto"];
        recv.data = (string)resJson["data"];
    return onWebRequestTemplate(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onWebRequestTemplate(WebRequestTemplateReceiveData recv){

    // The base handler returns 0.
    return 0;

  }


  /*BOS*/
  public int WebRequestTemplateSend(
    WebRequestTemplateSendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // A null data object sends "{}".
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.WEBREQUESTTEMPLATE, WebRequestTemplateReceive);
    }

    // proto and data are sent as two string fields in one flat JSON object.
    json.Add("proto", data.proto);
    json.Add("data", data.data);
    jsondata = MiniJSON.Json.Serialize(json);
    return SendCall(jsondata, PROTO_METHOD_DEF.WEBREQUESTTEMPLATE, WebRequestTemplateReceive);

/*BOS*/
  }


/*EOS*/
  public int VoteTopReceive(string src){
    // Same three-line split as the other Receive methods.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    VoteTopReceiveData recv = new VoteTopReceiveData();
    // An early exit leaves res, info and state at their defaults.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onVoteTop(recv);
    }

    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
    // res must be a JSON object carrying a result code and string; if it is absent, res_json is
    // null and indexing it throws.
    IDictionary res_json = (IDictionary)resJson["res"];
            recv.res.res_code = System.Convert.ToInt32(res_json["res_code"]);
            recv.res.res_str = (string)res_json["res_str"];
        recv.info = (string)resJson["info"];
        // state is read straight from the top level; a missing key gives 0.
        recv.state = System.Convert.ToInt32(resJson["state"]);
    return onVoteTop(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onVoteTop(VoteTopReceiveData recv){

    // The base handler returns 0.
    return 0;

  }


  /*BOS*/
  public int VoteTopSend(
    VoteTopSendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // A null data object sends "{}" with no voteid.
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.VOTETOP, VoteTopReceive);
    }

    // voteid is the only field sent.
    json.Add("voteid", data.voteid);
    jsondata = MiniJSON.Json.Serialize(json);
    return SendCall(jsondata, PROTO_METHOD_DEF.VOTETOP, VoteTopReceive);

/*BOS*/
  }


/*EOS*/
  public int VoteCharaShowReceive(string src){
    // Same three-line split as the other Receive methods.
    string[] datalines = src.Split("\n"[0]);
    string datapkt = datalines[0];
    string datadat = datalines.Length > 1 ? datalines[1] : string.Empty;
    string datapop = datalines.Length > 2 ? datalines[2] : string.Empty;
    VoteCharaShowReceiveData recv = new VoteCharaShowReceiveData();
    // An early exit leaves every field, including chara_list, at its defaults.
    if(CommonReceive(datapkt)<0 || PopupReceive(datapop)<0 || datadat.Length == 0){
      return onVoteCharaShow(recv);
    }

    IDictionary resJson = (IDictionary)MiniJSON.Json.Deserialize(datadat);
    // The res object is required here, as in the vote top response.
    IDictionary res_json = (IDictionary)resJson["res"];
            recv.res.res_code = System.Convert.ToInt32(res_json["res_code"]);
            recv.res.res_str = (string)res_json["res_str"];
        recv.ticket_num = System.Convert.ToInt32(resJson["ticket_num"]);
        // chara_list_len is stored as sent and never compared with the real list; recv.chara_list
        // is sized from the JSON array itself.
        recv.chara_list_len = System.Convert.ToInt32(resJson["chara_list_len"]);
    // Absent or empty chara_list leaves recv.chara_list unassigned, so a handler may see a nonzero
    // chara_list_len with no array.
    IList chara_list = (IList)resJson["chara_list"];
    if(chara_list != null && chara_list.Count > 0) {
      recv.chara_list = new VoteCharaInfo[chara_list.Count];
      for (int chara_list_i = 0; chara_list_i < chara_list.Count; chara_list_i++) {
        recv.chara_list[chara_list_i] = new VoteCharaInfo();
        IDictionary chara_list_json = (IDictionary)chara_list[chara_list_i];
            recv.chara_list[chara_list_i].chara_id = System.Convert.ToInt32(chara_list_json["chara_id"]);
            recv.chara_list[chara_list_i].icon_id = System.Convert.ToInt32(chara_list_json["icon_id"]);
            recv.chara_list[chara_list_i].vote_count = System.Convert.ToInt32(chara_list_json["vote_count"]);
            recv.chara_list[chara_list_i].name = (string)chara_list_json["name"];
      }
    }
        // The three message strings come after the list and become null when absent.
        recv.info = (string)resJson["info"];
        recv.use_tweet_msg = (string)resJson["use_tweet_msg"];
        recv.use_ticket_msg = (string)resJson["use_ticket_msg"];
    return onVoteCharaShow(recv);

  }

  /// 値返却イベントハンドラ
  protected virtual int onVoteCharaShow(VoteCharaShowReceiveData recv){

    // The base handler returns 0.
    return 0;

  }


  /*BOS*/
  public int VoteCharaShowSend(
    VoteCharaShowSendData data
  ){


/*EOS*/
    var json = new Dictionary<string, object>();
    // A null data object sends "{}".
    string jsondata = null;
    if(data==null){
      jsondata = MiniJSON.Json.Serialize(json);
      return SendCall(jsondata, PROTO_METHOD_DEF.VOTECHARASHOW, VoteCharaShowReceive);
    }

    // voteid is the only field sent, the same shape as the vote top request.
    json.Add("voteid", data.voteid);
    jsondata = MiniJSON.Json.Serialize(json);
    return SendCall(jsondata, PROTO_METHOD_DEF.VOTECHARASHOW, VoteCharaShowReceive);

/*BOS*/
  }


/*EOS*/

}}
/*BOS*/
