/*
 * Builds and parses the two requests of a sub-story session, one to start it and one to end it,
 * for ProtoGen's request layer. Each Send method packs its argument into a JSON object, serializes
 * it and hands it to SendCall along with the paired Receive method as the reply callback. Each
 * Receive method splits the reply text into a common header, a JSON body and a popup segment. It
 * lets CommonReceive and PopupReceive check the header and popup first, and only then copies the
 * JSON fields into a new receive object. Either way the result ends in a protected virtual
 * on-hook, whose return value the Receive method passes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto {
  public partial class ProtoGen {
    /// <summary>
    /// The reply is read as up to three newline-separated lines: header, JSON body, popup. For
    /// example "H\n{...}" gives a header, a body and an empty popup. A fourth or later line is
    /// ignored, so the JSON body itself must hold no line break.
    /// </summary>
    public int StorySubStartReceive(string strPostData)
    {
      string[] commonArray	= strPostData.Split(new char[]{'\n'});
      string commonString	= commonArray[0];
      // Missing segments become empty strings rather than null, so the Length check and the popup
      // handling below never see null.
      string jsonString		= (commonArray.Length>1?commonArray[1]:string.Empty);
      string popupString	= (commonArray.Length>2?commonArray[2]:string.Empty);

      StorySubStartReceiveData receive	= new StorySubStartReceiveData();

      // Short-circuit order matters here. PopupReceive runs only when CommonReceive is not
      // negative, and the body is parsed only when both pass and it is non-empty. On any of these
      // exits the hook still fires, with a receive object holding only what its constructor set.
      if(CommonReceive(commonString)<0 || PopupReceive(popupString)<0 || jsonString.Length==0) return onStorySubStart(receive);

      // MiniJSON returns objects as dictionaries and numbers as long or double. That is why every
      // numeric field below goes through Convert rather than a direct cast.
      IDictionary jsonData = (IDictionary)MiniJSON.Json.Deserialize(jsonString);

      // Convert.ToInt32 turns a null value into 0 and rounds a double to the nearest even integer
      // (2.5 becomes 2, 3.5 becomes 4). It throws OverflowException for a long beyond the Int32
      // range, and then the hook is never reached.
      receive.seed = System.Convert.ToInt32(jsonData["seed"]);
      receive.hp = System.Convert.ToInt32(jsonData["hp"]);
      receive.hp_max = System.Convert.ToInt32(jsonData["hp_max"]);
      receive.cost_initial = System.Convert.ToInt32(jsonData["cost_initial"]);
      receive.burst_gauge_initial = System.Convert.ToInt32(jsonData["burst_gauge_initial"]);
      receive.hold_max = System.Convert.ToInt32(jsonData["hold_max"]);

      return onStorySubStart(receive);
    }
    /// <summary>
    /// The default hook ignores the parsed data and returns 0. An override receives the filled
    /// object, and its return value becomes the result of StorySubStartReceive.
    /// </summary>
    protected virtual int onStorySubStart(StorySubStartReceiveData _receive) {return 0;}
    /// <summary>
    /// Builds the request body for starting a sub-story and registers StorySubStartReceive to
    /// handle the reply.
    /// </summary>
    public int StorySubStartSend(StorySubStartSendData send)
    {
      Dictionary<string, object> data	= new Dictionary<string, object>();

      string jsonString	= null;

      // A null argument is not rejected. The empty dictionary serializes to "{}" and the request
      // is still sent with the same callback.
      if(send==null)
      {
        jsonString	= MiniJSON.Json.Serialize(data);
        return SendCall(jsonString, PROTO_METHOD_DEF.STORYSUBSTART, new ProtoRecvFunc(StorySubStartReceive));
      }

      // story_subid is the only field packed into the body, so an id of 5 goes out as
      // {"story_subid":5}.
      data.Add("story_subid", send.story_subid);

      jsonString	= MiniJSON.Json.Serialize(data);
      return SendCall(jsonString, PROTO_METHOD_DEF.STORYSUBSTART, new ProtoRecvFunc(StorySubStartReceive));
    }
    /// <summary>
    /// Parses the end-of-sub-story reply, which carries the updated user record plus the reward and
    /// unlock lists. Splitting and early exit work as in StorySubStartReceive.
    /// </summary>
    public int StorySubEndReceive(string strPostData)
    {
      string[] commonArray	= strPostData.Split(new char[]{'\n'});
      string commonString	= commonArray[0];
      string jsonString		= (commonArray.Length>1?commonArray[1]:string.Empty);
      string popupString	= (commonArray.Length>2?commonArray[2]:string.Empty);

      StorySubEndReceiveData receive	= new StorySubEndReceiveData();

      // A negative header or popup result, or an empty body, hands the hook a
      // StorySubEndReceiveData with only its constructor defaults. Overrides therefore cannot
      // count on user or any list being filled.
      if(CommonReceive(commonString)<0 || PopupReceive(popupString)<0 || jsonString.Length==0) return onStorySubEnd(receive);

      IDictionary jsonData = (IDictionary)MiniJSON.Json.Deserialize(jsonString);

      //user -
      IDictionary dic1 = (IDictionary)jsonData["user"];
      // Fields are written straight into receive.user, so the receive type must already hold a
      // user object from its constructor. If the user value is missing or null, dic1 is null and
      // this first indexer throws NullReferenceException.
      receive.user.userid = System.Convert.ToInt32(dic1["userid"]);
      // String fields use a plain cast: a JSON null stays null, but a number in that slot throws
      // InvalidCastException.
      receive.user.name = (string)dic1["name"];
      // ToSByte accepts only -128 to 127. A value such as 200 throws OverflowException instead of
      // wrapping.
      receive.user.active_arthur_type = System.Convert.ToSByte(dic1["active_arthur_type"]);
      receive.user.arthur_rank = System.Convert.ToInt32(dic1["arthur_rank"]);
      receive.user.lv = System.Convert.ToInt32(dic1["lv"]);
      receive.user.exp = System.Convert.ToInt32(dic1["exp"]);
      receive.user.now_lv_exp = System.Convert.ToInt32(dic1["now_lv_exp"]);
      receive.user.next_lv_exp = System.Convert.ToInt32(dic1["next_lv_exp"]);
      receive.user.fame = System.Convert.ToInt32(dic1["fame"]);
      // Unique ids are read as Int64, which matches the long values MiniJSON produces for
      // integers.
      receive.user.leader_card_uniqid = System.Convert.ToInt64(dic1["leader_card_uniqid"]);
      receive.user.leader_cardid = System.Convert.ToInt32(dic1["leader_cardid"]);
      receive.user.comment = (string)dic1["comment"];
      receive.user.ap = System.Convert.ToInt32(dic1["ap"]);
      receive.user.ap_max = System.Convert.ToInt32(dic1["ap_max"]);
      receive.user.ap_next_sec = System.Convert.ToInt32(dic1["ap_next_sec"]);
      receive.user.ap_heal_sec = System.Convert.ToInt32(dic1["ap_heal_sec"]);
      receive.user.bp = System.Convert.ToInt32(dic1["bp"]);
      receive.user.bp_max = System.Convert.ToInt32(dic1["bp_max"]);
      receive.user.bp_next_sec = System.Convert.ToInt32(dic1["bp_next_sec"]);
      receive.user.bp_heal_sec = System.Convert.ToInt32(dic1["bp_heal_sec"]);
      receive.user.card_max_extend = System.Convert.ToInt32(dic1["card_max_extend"]);
      receive.user.card_num = System.Convert.ToInt32(dic1["card_num"]);
      receive.user.card_max = System.Convert.ToInt32(dic1["card_max"]);
      receive.user.card_extend_limit = System.Convert.ToInt32(dic1["card_extend_limit"]);
      receive.user.card_container_num = System.Convert.ToInt32(dic1["card_container_num"]);
      receive.user.card_container_max_extend = System.Convert.ToInt32(dic1["card_container_max_extend"]);
      receive.user.card_container_max = System.Convert.ToInt32(dic1["card_container_max"]);
      receive.user.card_container_extend_limit = System.Convert.ToInt32(dic1["card_container_extend_limit"]);
      receive.user.sphr_num = System.Convert.ToInt32(dic1["sphr_num"]);
      receive.user.sphr_max = System.Convert.ToInt32(dic1["sphr_max"]);
      receive.user.friend_max = System.Convert.ToInt32(dic1["friend_max"]);
      receive.user.friend_max_extend = System.Convert.ToInt32(dic1["friend_max_extend"]);
      receive.user.friend_extend_limit = System.Convert.ToInt32(dic1["friend_extend_limit"]);
      receive.user.gold = System.Convert.ToInt32(dic1["gold"]);
      receive.user.fp = System.Convert.ToInt32(dic1["fp"]);
      receive.user.coin = System.Convert.ToInt32(dic1["coin"]);
      receive.user.coin_free = System.Convert.ToInt32(dic1["coin_free"]);
      receive.user.enter_state = System.Convert.ToSByte(dic1["enter_state"]);
      receive.user.navi_type = System.Convert.ToSByte(dic1["navi_type"]);
      receive.user.inviteid = (string)dic1["inviteid"];
      // jobs is optional. When it is null or an empty array, user.jobs keeps whatever the
      // constructor set instead of becoming a zero-length array.
      IList arr3 = (IList)dic1["jobs"];
      if(arr3!=null && arr3.Count>0)
      {
        // Array length and order follow the JSON list, so jobs[i] corresponds to the i-th JSON
        // entry.
        receive.user.jobs = new JobInfo[arr3.Count];
        for(int i=0; i<arr3.Count; i++)
        {
          receive.user.jobs[i] = new JobInfo();
          IDictionary dic5 = (IDictionary)arr3[i];
          receive.user.jobs[i].hp = System.Convert.ToInt32(dic5["hp"]);
          receive.user.jobs[i].atkp = System.Convert.ToInt32(dic5["atkp"]);
          receive.user.jobs[i].intp = System.Convert.ToInt32(dic5["intp"]);
          receive.user.jobs[i].mndp = System.Convert.ToInt32(dic5["mndp"]);
        }
      }
      // These remaining user fields come from the same dic1 object and do not depend on the jobs
      // list above.
      receive.user.deck_max_per_arthur = System.Convert.ToInt32(dic1["deck_max_per_arthur"]);
      receive.user.tag_name = (string)dic1["tag_name"];
      receive.user.support_deck_set_card_num = System.Convert.ToInt32(dic1["support_deck_set_card_num"]);
      receive.user.bridgeid = (string)dic1["bridgeid"];
      receive.user.buddy_num = System.Convert.ToInt32(dic1["buddy_num"]);
      receive.user.buddy_max = System.Convert.ToInt32(dic1["buddy_max"]);

      //clear_rewards - 情報としてresultRewardで返却
      IList arr4 = (IList)jsonData["clear_rewards"];
      // Each clear reward nests a reward object, an optional uniqid list and an optional add list.
      // Every level uses the same null-or-empty guard, so an absent inner list leaves only that
      // field unset while the outer entry is still filled.
      if(arr4!=null && arr4.Count>0)
      {
        receive.clear_rewards = new ResultRewardInfo[arr4.Count];
        for(int i=0; i<arr4.Count; i++)
        {
          receive.clear_rewards[i] = new ResultRewardInfo();
          IDictionary dic6 = (IDictionary)arr4[i];
          IDictionary dic7 = (IDictionary)dic6["reward"];
          // These writes go through clear_rewards[i].reward without creating it here, so a newly
          // constructed ResultRewardInfo has to supply that member.
          receive.clear_rewards[i].reward.type = System.Convert.ToInt32(dic7["type"]);
          receive.clear_rewards[i].reward.num = System.Convert.ToInt32(dic7["num"]);
          receive.clear_rewards[i].reward.reward_typeid = System.Convert.ToInt32(dic7["reward_typeid"]);
          // card_lv and card_fame are narrowed to Int16, so a value such as 40000 throws
          // OverflowException.
          receive.clear_rewards[i].reward.card_lv = System.Convert.ToInt16(dic7["card_lv"]);
          receive.clear_rewards[i].reward.card_fame = System.Convert.ToInt16(dic7["card_fame"]);
          receive.clear_rewards[i].reward.card_love = System.Convert.ToInt32(dic7["card_love"]);
          IList arr9 = (IList)dic7["card_skill_lv"];
          if(arr9!=null && arr9.Count>0)
          {
            receive.clear_rewards[i].reward.card_skill_lv = new Int16[arr9.Count];
            for(int j=0; j<arr9.Count; j++)
              receive.clear_rewards[i].reward.card_skill_lv[j] = System.Convert.ToInt16(arr9[j]);
          }
          // uniqid sits on the outer entry beside reward, not inside it, and is read as a list of
          // Int64.
          IList arr10 = (IList)dic6["uniqid"];
          if(arr10!=null && arr10.Count>0)
          {
            receive.clear_rewards[i].uniqid = new Int64[arr10.Count];
            for(int j=0; j<arr10.Count; j++)
              receive.clear_rewards[i].uniqid[j] = System.Convert.ToInt64(arr10[j]);
          }
          receive.clear_rewards[i].is_new = System.Convert.ToSByte(dic6["is_new"]);
          receive.clear_rewards[i].auto_fusion_used = System.Convert.ToInt32(dic6["auto_fusion_used"]);
          receive.clear_rewards[i].auto_loveup_used = System.Convert.ToInt32(dic6["auto_loveup_used"]);
          // These are extra rewards attached to one clear reward. They share the reward layout but
          // add only is_new, not uniqid or the auto_* counters.
          IList arr8 = (IList)dic6["add"];
          if(arr8!=null && arr8.Count>0)
          {
            receive.clear_rewards[i].add = new AddResultRewardInfo[arr8.Count];
            for(int j=0; j<arr8.Count; j++)
            {
              receive.clear_rewards[i].add[j] = new AddResultRewardInfo();
              // This dic5 is a local of the inner loop and unrelated to the dic5 in the jobs loop,
              // whose scope has already ended.
              IDictionary dic5 = (IDictionary)arr8[j];
              IDictionary dic11 = (IDictionary)dic5["reward"];
              receive.clear_rewards[i].add[j].reward.type = System.Convert.ToInt32(dic11["type"]);
              receive.clear_rewards[i].add[j].reward.num = System.Convert.ToInt32(dic11["num"]);
              receive.clear_rewards[i].add[j].reward.reward_typeid = System.Convert.ToInt32(dic11["reward_typeid"]);
              receive.clear_rewards[i].add[j].reward.card_lv = System.Convert.ToInt16(dic11["card_lv"]);
              receive.clear_rewards[i].add[j].reward.card_fame = System.Convert.ToInt16(dic11["card_fame"]);
              receive.clear_rewards[i].add[j].reward.card_love = System.Convert.ToInt32(dic11["card_love"]);
              IList arr12 = (IList)dic11["card_skill_lv"];
              if(arr12!=null && arr12.Count>0)
              {
                receive.clear_rewards[i].add[j].reward.card_skill_lv = new Int16[arr12.Count];
                for(int k=0; k<arr12.Count; k++)
                  receive.clear_rewards[i].add[j].reward.card_skill_lv[k] = System.Convert.ToInt16(arr12[k]);
              }
              receive.clear_rewards[i].add[j].is_new = System.Convert.ToSByte(dic5["is_new"]);
            }
          }
        }
      }

      //new_cards -
      IList arr13 = (IList)jsonData["new_cards"];
      // Each new card maps a flat card object plus an optional skill_lv list and an optional
      // passive list.
      if(arr13!=null && arr13.Count>0)
      {
        receive.new_cards = new CardInfo[arr13.Count];
        for(int i=0; i<arr13.Count; i++)
        {
          receive.new_cards[i] = new CardInfo();
          IDictionary dic1f = (IDictionary)arr13[i];
          receive.new_cards[i].uniqid = System.Convert.ToInt64(dic1f["uniqid"]);
          receive.new_cards[i].cardid = System.Convert.ToInt32(dic1f["cardid"]);
          receive.new_cards[i].lv = System.Convert.ToInt32(dic1f["lv"]);
          receive.new_cards[i].lv_max = System.Convert.ToInt32(dic1f["lv_max"]);
          receive.new_cards[i].exp = System.Convert.ToInt32(dic1f["exp"]);
          receive.new_cards[i].love = System.Convert.ToInt32(dic1f["love"]);
          IList arr27 = (IList)dic1f["skill_lv"];
          if(arr27!=null && arr27.Count>0)
          {
            receive.new_cards[i].skill_lv = new Int16[arr27.Count];
            for(int j=0; j<arr27.Count; j++)
              receive.new_cards[i].skill_lv[j] = System.Convert.ToInt16(arr27[j]);
          }
          receive.new_cards[i].hp = System.Convert.ToInt32(dic1f["hp"]);
          receive.new_cards[i].atkp = System.Convert.ToInt32(dic1f["atkp"]);
          receive.new_cards[i].intp = System.Convert.ToInt32(dic1f["intp"]);
          receive.new_cards[i].mndp = System.Convert.ToInt32(dic1f["mndp"]);
          receive.new_cards[i].next_lv_exp = System.Convert.ToInt32(dic1f["next_lv_exp"]);
          receive.new_cards[i].now_lv_exp = System.Convert.ToInt32(dic1f["now_lv_exp"]);
          receive.new_cards[i].add_exp = System.Convert.ToInt32(dic1f["add_exp"]);
          receive.new_cards[i].base_add_price = System.Convert.ToInt32(dic1f["base_add_price"]);
          receive.new_cards[i].is_lock = System.Convert.ToSByte(dic1f["is_lock"]);
          receive.new_cards[i].create_time = System.Convert.ToInt32(dic1f["create_time"]);
          receive.new_cards[i].fame = System.Convert.ToInt32(dic1f["fame"]);
          receive.new_cards[i].slot = System.Convert.ToInt32(dic1f["slot"]);
          // Only hp and atkp are read for each passive entry; any other keys in that JSON object
          // are ignored.
          IList arr34 = (IList)dic1f["passive"];
          if(arr34!=null && arr34.Count>0)
          {
            receive.new_cards[i].passive = new PassiveInfo[arr34.Count];
            for(int j=0; j<arr34.Count; j++)
            {
              receive.new_cards[i].passive[j] = new PassiveInfo();
              IDictionary dic1a = (IDictionary)arr34[j];
              receive.new_cards[i].passive[j].hp = System.Convert.ToInt32(dic1a["hp"]);
              receive.new_cards[i].passive[j].atkp = System.Convert.ToInt32(dic1a["atkp"]);
            }
          }
        }
      }

      //new_stack_cards -
      IList arr43 = (IList)jsonData["new_stack_cards"];
      // Stack entries are keyed by cardid with a num count and carry no uniqid, unlike new_cards.
      if(arr43!=null && arr43.Count>0)
      {
        receive.new_stack_cards = new CardStackInfo[arr43.Count];
        for(int i=0; i<arr43.Count; i++)
        {
          receive.new_stack_cards[i] = new CardStackInfo();
          IDictionary dic44 = (IDictionary)arr43[i];
          receive.new_stack_cards[i].cardid = System.Convert.ToInt32(dic44["cardid"]);
          receive.new_stack_cards[i].num = System.Convert.ToInt32(dic44["num"]);
          receive.new_stack_cards[i].hp = System.Convert.ToInt32(dic44["hp"]);
          receive.new_stack_cards[i].atkp = System.Convert.ToInt32(dic44["atkp"]);
          receive.new_stack_cards[i].intp = System.Convert.ToInt32(dic44["intp"]);
          receive.new_stack_cards[i].mndp = System.Convert.ToInt32(dic44["mndp"]);
          receive.new_stack_cards[i].add_exp = System.Convert.ToInt32(dic44["add_exp"]);
          receive.new_stack_cards[i].base_add_price = System.Convert.ToInt32(dic44["base_add_price"]);
        }
      }

      //new_items -
      IList arr4b = (IList)jsonData["new_items"];
      // Each item nests an exchange object, which in turn nests a reward. Exchange is not optional
      // like the lists: a missing exchange makes dic4d null, and the next indexer throws.
      if(arr4b!=null && arr4b.Count>0)
      {
        receive.new_items = new ItemInfo[arr4b.Count];
        for(int i=0; i<arr4b.Count; i++)
        {
          receive.new_items[i] = new ItemInfo();
          IDictionary dic4c = (IDictionary)arr4b[i];
          receive.new_items[i].itemid = System.Convert.ToInt32(dic4c["itemid"]);
          receive.new_items[i].num = System.Convert.ToInt32(dic4c["num"]);
          receive.new_items[i].limit_time = System.Convert.ToInt32(dic4c["limit_time"]);
          IDictionary dic4d = (IDictionary)dic4c["exchange"];
          receive.new_items[i].exchange.is_appear_event = System.Convert.ToSByte(dic4d["is_appear_event"]);
          receive.new_items[i].exchange.eventid = System.Convert.ToInt32(dic4d["eventid"]);
          receive.new_items[i].exchange.need_num = System.Convert.ToInt32(dic4d["need_num"]);
          IDictionary dic4e = (IDictionary)dic4d["reward"];
          receive.new_items[i].exchange.reward.type = System.Convert.ToInt32(dic4e["type"]);
          receive.new_items[i].exchange.reward.num = System.Convert.ToInt32(dic4e["num"]);
          receive.new_items[i].exchange.reward.reward_typeid = System.Convert.ToInt32(dic4e["reward_typeid"]);
          receive.new_items[i].exchange.reward.card_lv = System.Convert.ToInt16(dic4e["card_lv"]);
          receive.new_items[i].exchange.reward.card_fame = System.Convert.ToInt16(dic4e["card_fame"]);
          receive.new_items[i].exchange.reward.card_love = System.Convert.ToInt32(dic4e["card_love"]);
          IList arr52 = (IList)dic4e["card_skill_lv"];
          if(arr52!=null && arr52.Count>0)
          {
            receive.new_items[i].exchange.reward.card_skill_lv = new Int16[arr52.Count];
            for(int j=0; j<arr52.Count; j++)
              receive.new_items[i].exchange.reward.card_skill_lv[j] = System.Convert.ToInt16(arr52[j]);
          }
        }
      } //　arr4b!=null

      //new_sphrs -
      IList arr53 = (IList)jsonData["new_sphrs"];
      // Sphrs here and buddys below share the same field set, each keyed by its own id. Both lists
      // are optional.
      if(arr53!=null && arr53.Count>0)
      {
        receive.new_sphrs = new SphrInfo[arr53.Count];
        for(int i=0; i<arr53.Count; i++)
        {
          receive.new_sphrs[i] = new SphrInfo();
          IDictionary dic54 = (IDictionary)arr53[i];
          receive.new_sphrs[i].uniqid = System.Convert.ToInt64(dic54["uniqid"]);
          receive.new_sphrs[i].sphrid = System.Convert.ToInt32(dic54["sphrid"]);
          receive.new_sphrs[i].lv = System.Convert.ToInt32(dic54["lv"]);
          receive.new_sphrs[i].exp = System.Convert.ToInt32(dic54["exp"]);
          receive.new_sphrs[i].next_lv_exp = System.Convert.ToInt32(dic54["next_lv_exp"]);
          receive.new_sphrs[i].now_lv_exp = System.Convert.ToInt32(dic54["now_lv_exp"]);
          receive.new_sphrs[i].add_exp = System.Convert.ToInt32(dic54["add_exp"]);
          receive.new_sphrs[i].base_add_price = System.Convert.ToInt32(dic54["base_add_price"]);
          receive.new_sphrs[i].is_lock = System.Convert.ToSByte(dic54["is_lock"]);
          receive.new_sphrs[i].create_time = System.Convert.ToInt32(dic54["create_time"]);
        }
      }

      //new_buddys -
      IList arr5b = (IList)jsonData["new_buddys"];
      if(arr5b!=null && arr5b.Count>0)
      {
        receive.new_buddys = new BuddyInfo[arr5b.Count];
        for(int i=0; i<arr5b.Count; i++)
        {
          receive.new_buddys[i] = new BuddyInfo();
          IDictionary dic5c = (IDictionary)arr5b[i];
          receive.new_buddys[i].uniqid = System.Convert.ToInt64(dic5c["uniqid"]);
          receive.new_buddys[i].buddyid = System.Convert.ToInt32(dic5c["buddyid"]);
          receive.new_buddys[i].lv = System.Convert.ToInt32(dic5c["lv"]);
          receive.new_buddys[i].exp = System.Convert.ToInt32(dic5c["exp"]);
          receive.new_buddys[i].next_lv_exp = System.Convert.ToInt32(dic5c["next_lv_exp"]);
          receive.new_buddys[i].now_lv_exp = System.Convert.ToInt32(dic5c["now_lv_exp"]);
          receive.new_buddys[i].add_exp = System.Convert.ToInt32(dic5c["add_exp"]);
          receive.new_buddys[i].base_add_price = System.Convert.ToInt32(dic5c["base_add_price"]);
          receive.new_buddys[i].is_lock = System.Convert.ToSByte(dic5c["is_lock"]);
          receive.new_buddys[i].create_time = System.Convert.ToInt32(dic5c["create_time"]);
        }
      }

      // A single top-level flag. A null value reads as 0, since Convert.ToSByte(null) returns 0.
      receive.is_clear_reward_in_present_box = System.Convert.ToSByte(jsonData["is_clear_reward_in_present_box"]);

      //unlock_notice - option
      IList arr64 = (IList)jsonData["unlock_notice"];
      // Each unlock notice may hold story, battle and team-battle-story lists. Each of the three
      // is guarded on its own, so any of them can be absent.
      if(arr64!=null && arr64.Count>0)
      {
        receive.unlock_notice = new UnlockNotificationInfo[arr64.Count];
        for(int i=0; i<arr64.Count; i++)
        {
          receive.unlock_notice[i] = new UnlockNotificationInfo();
          IDictionary dic65 = (IDictionary)arr64[i];

          IList arr66 = (IList)dic65["story"];
          if(arr66!=null && arr66.Count>0)
          {
            receive.unlock_notice[i].story = new UnlockStoryNotificationInfo[arr66.Count];
            for(int j=0; j<arr66.Count; j++)
            {
              receive.unlock_notice[i].story[j] = new UnlockStoryNotificationInfo();
              IDictionary dic67 = (IDictionary)arr66[j];
              receive.unlock_notice[i].story[j].story_mainid = System.Convert.ToInt32(dic67["story_mainid"]);
              receive.unlock_notice[i].story[j].title = (string)dic67["title"];
            }
          }

          IList arr68 = (IList)dic65["battle"];
          if(arr68!=null && arr68.Count>0)
          {
            receive.unlock_notice[i].battle = new UnlockBattleNotificationInfo[arr68.Count];
            for(int j=0; j<arr68.Count; j++)
            {
              receive.unlock_notice[i].battle[j] = new UnlockBattleNotificationInfo();
              IDictionary dic69 = (IDictionary)arr68[j];
              receive.unlock_notice[i].battle[j].bossid = System.Convert.ToInt32(dic69["bossid"]);
              receive.unlock_notice[i].battle[j].name = (string)dic69["name"];
              receive.unlock_notice[i].battle[j].difficulty = (string)dic69["difficulty"];
              // Enum.Parse matches member names case-sensitively. A numeric string such as "2" is
              // accepted even when no member has that value, while an unknown name throws
              // ArgumentException. A missing start_rule makes ToString throw on null.
              receive.unlock_notice[i].battle[j].start_rule = (TEAMBATTLE_START_RULE)Enum.Parse(typeof(TEAMBATTLE_START_RULE), dic69["start_rule"].ToString());
            }
          }

          IList arr6c = (IList)dic65["teambattle_story"];
          if(arr6c!=null && arr6c.Count>0)
          {
            receive.unlock_notice[i].teambattle_story = new UnlockTeamBattleStoryNotificationInfo[arr6c.Count];
            for(int j=0; j<arr6c.Count; j++)
            {
              receive.unlock_notice[i].teambattle_story[j] = new UnlockTeamBattleStoryNotificationInfo();
              IDictionary dic6d = (IDictionary)arr6c[j];
              receive.unlock_notice[i].teambattle_story[j].story_teambattleid = System.Convert.ToInt32(dic6d["story_teambattleid"]);
              receive.unlock_notice[i].teambattle_story[j].name = (string)dic6d["name"];
              receive.unlock_notice[i].teambattle_story[j].title = (string)dic6d["title"];
            }
          }
        }
      }

      // Reached only when every section parsed without throwing, so the hook here sees the fully
      // filled object.
      return onStorySubEnd(receive);
    }
    /// <summary>
    /// The default end hook ignores the data and returns 0, which becomes StorySubEndReceive's
    /// result.
    /// </summary>
    protected virtual int onStorySubEnd(StorySubEndReceiveData _receive) {return 0;}
    /// <summary>
    /// Sends the end-of-sub-story request and registers StorySubEndReceive to parse the reply.
    /// </summary>
    public int StorySubEndSend(StorySubEndSendData send)
    {
      Dictionary<string, object> data	= new Dictionary<string, object>();

      string jsonString	= null;

      // As with the start request, a null argument still sends an empty JSON object.
      if(send==null)
      {
        jsonString	= MiniJSON.Json.Serialize(data);
        return SendCall(jsonString, PROTO_METHOD_DEF.STORYSUBEND, new ProtoRecvFunc(StorySubEndReceive));
      }

      // is_clear is the only field in the body. MiniJSON serializes its value, so its C# type
      // decides the JSON form it takes.
      data.Add("is_clear", send.is_clear);

      jsonString	= MiniJSON.Json.Serialize(data);
      return SendCall(jsonString, PROTO_METHOD_DEF.STORYSUBEND, new ProtoRecvFunc(StorySubEndReceive));
    }
  }
}
