/*
 * Sends and parses three request/response pairs: the tower quest screen, the tower ranking and the
 * daily clear rank list. Each Send method puts its arguments into a dictionary, serializes it with
 * MiniJSON and hands it to SendCall together with a PROTO_METHOD_DEF id and the matching Receive
 * method. Each Receive method splits the reply into a common part, a JSON parameter part and a
 * popup part, and runs CommonReceive and PopupReceive. It copies the JSON into typed data objects
 * and passes them to a virtual on... hook, whose return value becomes its own. Subclasses override
 * the hooks to act on the data; the base versions return 0.
 */
#pragma warning disable 0219
#pragma warning disable 0168

using System;
using System.Collections;
using System.Collections.Generic;


namespace proto
{
  public partial class ProtoGen
  {


    public int TowerQuestShowReceive(string data)
    {
      // Split always yields at least one element, so tmp[0] is safe; parts beyond the third are
      // ignored.
      string[] tmp = data.Split(new char[] { '\n'});
      string strCommon  = tmp[0];
      // A reply with no second or third line gets empty strings here instead of an index error; an
      // empty parameter part triggers the early return below.
      string strParam   = (tmp.Length > 1) ? tmp[1] : string.Empty;
      string strPopup   = (tmp.Length > 2) ? tmp[2] : string.Empty;


      TowerQuestShowReceiveData dat = new TowerQuestShowReceiveData();
      // The || short-circuits left to right: PopupReceive is not called when CommonReceive fails.
      // Every failure path still calls the hook, with the unfilled data object, so the hook runs
      // exactly once per reply.
      if (CommonReceive(strCommon) < 0 || PopupReceive(strPopup) < 0 || strParam.Length == 0) { return onTowerQuestShow(dat); }

      // The parameter part must be a JSON object. A key missing from it reads as null through the
      // IDictionary indexer, and Convert turns null into 0, so an absent number arrives as 0 and
      // an absent string as null.
      IDictionary d = (IDictionary)MiniJSON.Json.Deserialize(strParam);

      IList ist_arr = (IList)d["win"];
      // A missing or empty array leaves dat.win unassigned rather than holding an empty array, so
      // readers must check for that.
      if (ist_arr != null && ist_arr.Count > 0)
      {
        dat.win = new TowerQuestWinInfo[ist_arr.Count];
        for (int i = 0; i < ist_arr.Count; i++)
        {
          // Each slot gets a fresh element before its fields are filled.
          dat.win[i] = new TowerQuestWinInfo();
          IDictionary item = (IDictionary)ist_arr[i];
          // Convert throws OverflowException when the value does not fit the target type, and this
          // applies to every Convert call in the file.
          dat.win[i].is_rank_up = Convert.ToInt32(item["is_rank_up"]);
          dat.win[i].lose_count = Convert.ToInt32(item["lose_count"]);
      }
      }

      IList ist_arr1 = (IList)d["lose"];
      if (ist_arr1 != null && ist_arr1.Count > 0)
      {
        dat.lose = new TowerQuestLoseInfo[ist_arr1.Count];
        for (int i = 0; i < ist_arr1.Count; i++)
        {
          dat.lose[i] = new TowerQuestLoseInfo();
          IDictionary item = (IDictionary)ist_arr1[i];
          dat.lose[i].lose_count = Convert.ToInt32(item["lose_count"]);
      }
      }

      // Top-level scalars are read after the arrays, in no required order; for example, a missing
      // "floor" key leaves floor at 0.
      dat.floor = Convert.ToInt32(d["floor"]);

      dat.last_battle_floor = Convert.ToInt32(d["last_battle_floor"]);

      dat.lose_count_now = Convert.ToInt32(d["lose_count_now"]);

      dat.lose_count_max = Convert.ToInt32(d["lose_count_max"]);

      IList ist_arr2 = (IList)d["ranks"];
      if (ist_arr2 != null && ist_arr2.Count > 0)
      {
        dat.ranks = new TowerQuestRankInfo[ist_arr2.Count];
        for (int i = 0; i < ist_arr2.Count; i++)
        {
          dat.ranks[i] = new TowerQuestRankInfo();
          IDictionary item = (IDictionary)ist_arr2[i];
          dat.ranks[i].rank = Convert.ToInt32(item["rank"]);
          // The direct cast throws InvalidCastException if the value is not a string, for example
          // a number sent in place of a name.
          dat.ranks[i].rank_name = (string)item["rank_name"];
      }
      }

      IList ist_arr3 = (IList)d["floors"];
      if (ist_arr3 != null && ist_arr3.Count > 0)
      {
        dat.floors = new TowerQuestFloorInfo[ist_arr3.Count];
        for (int i = 0; i < ist_arr3.Count; i++)
        {
          dat.floors[i] = new TowerQuestFloorInfo();
          IDictionary item = (IDictionary)ist_arr3[i];
          dat.floors[i].rank = Convert.ToInt32(item["rank"]);
          dat.floors[i].floor = Convert.ToInt32(item["floor"]);
          // Unlike the arrays, nested objects are not null-checked: a floor without "boss" makes
          // tm null and the next line throws. boss is not created here; its fields are written
          // into whatever instance TowerQuestFloorInfo already holds.
          IDictionary tm = (IDictionary)item["boss"];
          dat.floors[i].boss.bossid = Convert.ToInt32(tm["bossid"]);
          // Flag fields are sbyte, so only -128 to 127 convert; a value such as 200 throws.
          dat.floors[i].boss.is_only_my_deck = Convert.ToSByte(tm["is_only_my_deck"]);
          dat.floors[i].boss.arthur_limit = Convert.ToSByte(tm["arthur_limit"]);
          dat.floors[i].boss.end_turn = Convert.ToInt32(tm["end_turn"]);
          dat.floors[i].boss.difficulty = (string)tm["difficulty"];
          dat.floors[i].boss.bp_use = Convert.ToInt32(tm["bp_use"]);
          dat.floors[i].boss.bp_use_half = Convert.ToInt32(tm["bp_use_half"]);
          dat.floors[i].boss.is_continue = Convert.ToSByte(tm["is_continue"]);
          dat.floors[i].boss.bg_num = Convert.ToInt32(tm["bg_num"]);
          dat.floors[i].boss.pictid = Convert.ToInt32(tm["pictid"]);
          dat.floors[i].boss.state = Convert.ToInt32(tm["state"]);
          dat.floors[i].boss.hint = (string)tm["hint"];
          // Boss rewards reuse the team battle reward element types, filled with their own index j
          // inside the floor loop.
          IList ist_arr4 = (IList)tm["reward_cardids"];
          if (ist_arr4 != null && ist_arr4.Count > 0)
          {
            dat.floors[i].boss.reward_cardids = new TeamBattleBossRewardCardIdInfo[ist_arr4.Count];
            for (int j = 0; j < ist_arr4.Count; j++)
            {
              dat.floors[i].boss.reward_cardids[j] = new TeamBattleBossRewardCardIdInfo();
              IDictionary item1 = (IDictionary)ist_arr4[j];
              dat.floors[i].boss.reward_cardids[j].cardid = Convert.ToInt32(item1["cardid"]);
              dat.floors[i].boss.reward_cardids[j].is_new = Convert.ToSByte(item1["is_new"]);
        }
      }
          IList ist_arr5 = (IList)tm["reward_sphrids"];
          if (ist_arr5 != null && ist_arr5.Count > 0)
          {
            dat.floors[i].boss.reward_sphrids = new TeamBattleBossRewardSphrIdInfo[ist_arr5.Count];
            for (int j = 0; j < ist_arr5.Count; j++)
            {
              dat.floors[i].boss.reward_sphrids[j] = new TeamBattleBossRewardSphrIdInfo();
              IDictionary item1 = (IDictionary)ist_arr5[j];
              dat.floors[i].boss.reward_sphrids[j].sphrid = Convert.ToInt32(item1["sphrid"]);
              dat.floors[i].boss.reward_sphrids[j].is_new = Convert.ToSByte(item1["is_new"]);
        }
      }
          dat.floors[i].boss.is_model = Convert.ToInt32(tm["is_model"]);
          // This list holds plain numbers rather than objects, so each element is converted
          // directly.
          IList ist_arr6 = (IList)tm["user_buff_id"];
          if (ist_arr6 != null && ist_arr6.Count > 0)
          {
            dat.floors[i].boss.user_buff_id = new int[ist_arr6.Count];
            for (int j = 0; j < ist_arr6.Count; j++)
            {
              dat.floors[i].boss.user_buff_id[j] = Convert.ToInt32(ist_arr6[j]);
        }
      }
          dat.floors[i].boss.unlock_expire_time = Convert.ToInt32(tm["unlock_expire_time"]);
          dat.floors[i].boss.is_daily_ranking = Convert.ToSByte(tm["is_daily_ranking"]);
          // The awake sub-object is also read without a null check and written into the existing
          // boss.awake instance.
          IDictionary item2 = (IDictionary)tm["awake"];
          dat.floors[i].boss.awake.is_turn = Convert.ToSByte(item2["is_turn"]);
          dat.floors[i].boss.awake.is_cost = Convert.ToSByte(item2["is_cost"]);
          dat.floors[i].boss.awake.is_buff = Convert.ToSByte(item2["is_buff"]);
          dat.floors[i].boss.awake.is_sphr_count = Convert.ToSByte(item2["is_sphr_count"]);
          dat.floors[i].boss.awake.is_deck_trash = Convert.ToSByte(item2["is_deck_trash"]);
          dat.floors[i].boss.awake.is_deal = Convert.ToSByte(item2["is_deal"]);
          // Each challenge entry keeps num, state_bit and is_new as sbyte values.
          IList ist_arr7 = (IList)tm["challenge"];
          if (ist_arr7 != null && ist_arr7.Count > 0)
          {
            dat.floors[i].boss.challenge = new ChallengeProgress[ist_arr7.Count];
            for (int j = 0; j < ist_arr7.Count; j++)
            {
              dat.floors[i].boss.challenge[j] = new ChallengeProgress();
              IDictionary item1 = (IDictionary)ist_arr7[j];
              dat.floors[i].boss.challenge[j].num = Convert.ToSByte(item1["num"]);
              dat.floors[i].boss.challenge[j].state_bit = Convert.ToSByte(item1["state_bit"]);
              dat.floors[i].boss.challenge[j].is_new = Convert.ToSByte(item1["is_new"]);
        }
      }
          dat.floors[i].boss.is_lock = Convert.ToSByte(tm["is_lock"]);
          // The unlock sub-object is read the same unchecked way as awake; its strings are null
          // where a key is absent.
          IDictionary item3 = (IDictionary)tm["unlock"];
          dat.floors[i].boss.unlock.name = (string)item3["name"];
          dat.floors[i].boss.unlock.difficulty = (string)item3["difficulty"];
          dat.floors[i].boss.unlock.story_tab_name = (string)item3["story_tab_name"];
          dat.floors[i].boss.unlock.story_sectionid = Convert.ToInt32(item3["story_sectionid"]);
          dat.floors[i].boss.unlock.story_section_title = (string)item3["story_section_title"];
          dat.floors[i].boss.unlock.story_title = (string)item3["story_title"];
          dat.floors[i].boss.unlock.story_teambattle_group_name = (string)item3["story_teambattle_group_name"];
          dat.floors[i].boss.unlock.story_teambattle_title = (string)item3["story_teambattle_title"];
          // This switches back from the boss object (tm) to the floor entry (item): clear_rewards
          // belongs to the floor, not the boss.
          IList ist_arr8 = (IList)item["clear_rewards"];
          if (ist_arr8 != null && ist_arr8.Count > 0)
          {
            dat.floors[i].clear_rewards = new RewardInfo[ist_arr8.Count];
            for (int j = 0; j < ist_arr8.Count; j++)
            {
              dat.floors[i].clear_rewards[j] = new RewardInfo();
              IDictionary item1 = (IDictionary)ist_arr8[j];
              dat.floors[i].clear_rewards[j].type = Convert.ToInt32(item1["type"]);
              dat.floors[i].clear_rewards[j].num = Convert.ToInt32(item1["num"]);
              dat.floors[i].clear_rewards[j].reward_typeid = Convert.ToInt32(item1["reward_typeid"]);
              // Level and fame are Int16 here while card_love is Int32, so each field has its own
              // range limit.
              dat.floors[i].clear_rewards[j].card_lv = Convert.ToInt16(item1["card_lv"]);
              dat.floors[i].clear_rewards[j].card_fame = Convert.ToInt16(item1["card_fame"]);
              dat.floors[i].clear_rewards[j].card_love = Convert.ToInt32(item1["card_love"]);
              // Third nesting level: floor i, reward j, skill level k, each with its own loop
              // index.
              IList ist_arr9 = (IList)item1["card_skill_lv"];
              if (ist_arr9 != null && ist_arr9.Count > 0)
              {
                dat.floors[i].clear_rewards[j].card_skill_lv = new short[ist_arr9.Count];
                for (int k = 0; k < ist_arr9.Count; k++)
                {
                  dat.floors[i].clear_rewards[j].card_skill_lv[k] = Convert.ToInt16(ist_arr9[k]);
      }
      }
    }
            }
          // itemid and item_use also come from the floor entry, after its boss and rewards are
          // filled.
          dat.floors[i].itemid = Convert.ToInt32(item["itemid"]);
          dat.floors[i].item_use = Convert.ToInt32(item["item_use"]);
          }
      }

      // A missing key leaves all_clear_text null.
      dat.all_clear_text = (string)d["all_clear_text"];





      // The hook sees the fully filled object, and its return value is returned to the caller.
      return onTowerQuestShow(dat);
    }

    /// <summary>
    /// Override point for the parsed tower quest reply; the base version ignores the data.
    /// </summary>
    protected virtual int onTowerQuestShow(TowerQuestShowReceiveData arg)
    {
      return 0;
    }

    /// <summary>
    /// A null argument still sends a request, with an empty JSON object "{}" as its parameters.
    /// </summary>
    public int TowerQuestShowSend(TowerQuestShowSendData data)
    {
      Dictionary<string, object> d = new Dictionary<string, object>();
      string strParam = null;
      if (data == null)
      {
        strParam = MiniJSON.Json.Serialize(d);
        // Both paths use the same method id and the same Receive method, so the reply is parsed
        // the same way whether or not arguments were given.
        return SendCall(strParam, PROTO_METHOD_DEF.TOWERQUESTSHOW, TowerQuestShowReceive);
      }

      // towerid is the only parameter sent; for towerid 3 the serialized parameters are
      // {"towerid":3}.
      d.Add("towerid", data.towerid);



      strParam = MiniJSON.Json.Serialize(d);

      return SendCall(strParam, PROTO_METHOD_DEF.TOWERQUESTSHOW, TowerQuestShowReceive);

    }


    /// <summary>
    /// Uses the same split-and-guard sequence as TowerQuestShowReceive, with a single array to
    /// parse.
    /// </summary>
    public int TowerRankingShowReceive(string data)
    {
      string[] tmp = data.Split(new char[] { '\n'});
      string strCommon  = tmp[0];
      string strParam   = (tmp.Length > 1) ? tmp[1] : string.Empty;
      string strPopup   = (tmp.Length > 2) ? tmp[2] : string.Empty;


      TowerRankingShowReceiveData dat = new TowerRankingShowReceiveData();
      // On any failure onTowerRankingShow still runs, with ranking left unassigned.
      if (CommonReceive(strCommon) < 0 || PopupReceive(strPopup) < 0 || strParam.Length == 0) { return onTowerRankingShow(dat); }

      IDictionary d = (IDictionary)MiniJSON.Json.Deserialize(strParam);

      IList ist_arr = (IList)d["ranking"];
      if (ist_arr != null && ist_arr.Count > 0)
      {
        // One TowerRankingUserInfo is built per ranking entry, in the order the entries arrive.
        dat.ranking = new TowerRankingUserInfo[ist_arr.Count];
        for (int i = 0; i < ist_arr.Count; i++)
        {
          dat.ranking[i] = new TowerRankingUserInfo();
          IDictionary item = (IDictionary)ist_arr[i];
          dat.ranking[i].rank_number = Convert.ToInt32(item["rank_number"]);
          dat.ranking[i].userid = Convert.ToInt32(item["userid"]);
          dat.ranking[i].lv = Convert.ToInt32(item["lv"]);
          dat.ranking[i].name = (string)item["name"];
          dat.ranking[i].rank = Convert.ToInt32(item["rank"]);
          dat.ranking[i].floor = Convert.ToInt32(item["floor"]);
          // score is the only 64-bit field here; the other numbers must fit in Int32.
          dat.ranking[i].score = Convert.ToInt64(item["score"]);
          dat.ranking[i].rank_name = (string)item["rank_name"];
          dat.ranking[i].leader_cardid = Convert.ToInt32(item["leader_cardid"]);
          dat.ranking[i].leader_card_lv = Convert.ToInt32(item["leader_card_lv"]);
          dat.ranking[i].leader_card_love = Convert.ToInt32(item["leader_card_love"]);
          // leader_card_fame is Int16, so unlike the other leader fields it fails above 32767.
          dat.ranking[i].leader_card_fame = Convert.ToInt16(item["leader_card_fame"]);
      }
      }





      return onTowerRankingShow(dat);
    }

    /// <summary>
    /// Override point for the parsed ranking; the base version returns 0 without using it.
    /// </summary>
    protected virtual int onTowerRankingShow(TowerRankingShowReceiveData arg)
    {
      return 0;
    }

    /// <summary>
    /// Same shape as TowerQuestShowSend; only the method id and the Receive method differ.
    /// </summary>
    public int TowerRankingShowSend(TowerRankingShowSendData data)
    {
      Dictionary<string, object> d = new Dictionary<string, object>();
      string strParam = null;
      if (data == null)
      {
        strParam = MiniJSON.Json.Serialize(d);
        return SendCall(strParam, PROTO_METHOD_DEF.TOWERRANKINGSHOW, TowerRankingShowReceive);
      }

      // For towerid 5 the request parameters are {"towerid":5}.
      d.Add("towerid", data.towerid);



      strParam = MiniJSON.Json.Serialize(d);

      return SendCall(strParam, PROTO_METHOD_DEF.TOWERRANKINGSHOW, TowerRankingShowReceive);

    }


    /// <summary>
    /// Parses the deepest structure in the file: deck entries hold ranks, each rank holds a partner
    /// deck, and partner decks hold card, sphr, buddy and avatar lists.
    /// </summary>
    public int DailyClearRankShowReceive(string data)
    {
      string[] tmp = data.Split(new char[] { '\n'});
      string strCommon  = tmp[0];
      string strParam   = (tmp.Length > 1) ? tmp[1] : string.Empty;
      string strPopup   = (tmp.Length > 2) ? tmp[2] : string.Empty;


      DailyClearRankShowReceiveData dat = new DailyClearRankShowReceiveData();
      // If the guard fails, deck, how_to_list and friend_state_list all stay unassigned.
      if (CommonReceive(strCommon) < 0 || PopupReceive(strPopup) < 0 || strParam.Length == 0) { return onDailyClearRankShow(dat); }

      IDictionary d = (IDictionary)MiniJSON.Json.Deserialize(strParam);

      IList ist_arr = (IList)d["deck"];
      if (ist_arr != null && ist_arr.Count > 0)
      {
        dat.deck = new DailyClearRankList[ist_arr.Count];
        for (int i = 0; i < ist_arr.Count; i++)
        {
          dat.deck[i] = new DailyClearRankList();
          IDictionary item = (IDictionary)ist_arr[i];
          // Each deck entry's ranks are parsed with index j, nested inside index i.
          IList ist_arr1 = (IList)item["ranks"];
          if (ist_arr1 != null && ist_arr1.Count > 0)
          {
            dat.deck[i].ranks = new DailyClearRank[ist_arr1.Count];
            for (int j = 0; j < ist_arr1.Count; j++)
            {
              dat.deck[i].ranks[j] = new DailyClearRank();
              IDictionary item1 = (IDictionary)ist_arr1[j];
              dat.deck[i].ranks[j].userid = Convert.ToInt32(item1["userid"]);
              dat.deck[i].ranks[j].name = (string)item1["name"];
              dat.deck[i].ranks[j].rank = Convert.ToInt32(item1["rank"]);
              // partner_deck is required: if a rank entry lacks it, tm is null and the next access
              // throws. Its fields are written into the existing partner_deck instance.
              IDictionary tm = (IDictionary)item1["partner_deck"];
              dat.deck[i].ranks[j].partner_deck.userid = Convert.ToInt32(tm["userid"]);
              dat.deck[i].ranks[j].partner_deck.arthur_type = Convert.ToSByte(tm["arthur_type"]);
              dat.deck[i].ranks[j].partner_deck.job_type = Convert.ToSByte(tm["job_type"]);
              dat.deck[i].ranks[j].partner_deck.is_burst = Convert.ToSByte(tm["is_burst"]);
              dat.deck[i].ranks[j].partner_deck.hp = Convert.ToInt32(tm["hp"]);
              dat.deck[i].ranks[j].partner_deck.atkp = Convert.ToInt32(tm["atkp"]);
              dat.deck[i].ranks[j].partner_deck.intp = Convert.ToInt32(tm["intp"]);
              dat.deck[i].ranks[j].partner_deck.mndp = Convert.ToInt32(tm["mndp"]);
              // The main deck and the support deck are both PartnerCardInfo arrays, parsed field
              // by field in the same way.
              IList ist_arr2 = (IList)tm["deck"];
              if (ist_arr2 != null && ist_arr2.Count > 0)
              {
                dat.deck[i].ranks[j].partner_deck.deck = new PartnerCardInfo[ist_arr2.Count];
                for (int k = 0; k < ist_arr2.Count; k++)
                {
                  dat.deck[i].ranks[j].partner_deck.deck[k] = new PartnerCardInfo();
                  IDictionary item2 = (IDictionary)ist_arr2[k];
                  dat.deck[i].ranks[j].partner_deck.deck[k].cardid = Convert.ToInt32(item2["cardid"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].lv = Convert.ToInt32(item2["lv"]);
                  // Per-card skill levels use a fourth loop index, o, and convert each plain
                  // number to short.
                  IList ist_arr3 = (IList)item2["skill_lv"];
                  if (ist_arr3 != null && ist_arr3.Count > 0)
                  {
                    dat.deck[i].ranks[j].partner_deck.deck[k].skill_lv = new short[ist_arr3.Count];
                    for (int o = 0; o < ist_arr3.Count; o++)
                    {
                      dat.deck[i].ranks[j].partner_deck.deck[k].skill_lv[o] = Convert.ToInt16(ist_arr3[o]);
        }
      }

                  dat.deck[i].ranks[j].partner_deck.deck[k].love = Convert.ToInt32(item2["love"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].hp = Convert.ToInt32(item2["hp"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].atkp = Convert.ToInt32(item2["atkp"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].intp = Convert.ToInt32(item2["intp"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].mndp = Convert.ToInt32(item2["mndp"]);
                  dat.deck[i].ranks[j].partner_deck.deck[k].fame = Convert.ToInt32(item2["fame"]);
      }
      }
              // Parsed separately from deck, so a partner with no support cards keeps support_deck
              // unassigned while deck is filled.
              IList ist_arr4 = (IList)tm["support_deck"];
              if (ist_arr4 != null && ist_arr4.Count > 0)
              {
                dat.deck[i].ranks[j].partner_deck.support_deck = new PartnerCardInfo[ist_arr4.Count];
                for (int k = 0; k < ist_arr4.Count; k++)
                {
                  dat.deck[i].ranks[j].partner_deck.support_deck[k] = new PartnerCardInfo();
                  IDictionary item2 = (IDictionary)ist_arr4[k];
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].cardid = Convert.ToInt32(item2["cardid"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].lv = Convert.ToInt32(item2["lv"]);
                  IList ist_arr5 = (IList)item2["skill_lv"];
                  if (ist_arr5 != null && ist_arr5.Count > 0)
                  {
                    dat.deck[i].ranks[j].partner_deck.support_deck[k].skill_lv = new short[ist_arr5.Count];
                    for (int o = 0; o < ist_arr5.Count; o++)
                    {
                      dat.deck[i].ranks[j].partner_deck.support_deck[k].skill_lv[o] = Convert.ToInt16(ist_arr5[o]);
        }
      }

                  dat.deck[i].ranks[j].partner_deck.support_deck[k].love = Convert.ToInt32(item2["love"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].hp = Convert.ToInt32(item2["hp"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].atkp = Convert.ToInt32(item2["atkp"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].intp = Convert.ToInt32(item2["intp"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].mndp = Convert.ToInt32(item2["mndp"]);
                  dat.deck[i].ranks[j].partner_deck.support_deck[k].fame = Convert.ToInt32(item2["fame"]);
      }
      }
              // The slot count is sbyte and is read independently of how many support_deck entries
              // arrived.
              dat.deck[i].ranks[j].partner_deck.support_card_unlock_slot_num = Convert.ToSByte(tm["support_card_unlock_slot_num"]);
              IList ist_arr6 = (IList)tm["sphrs"];
              if (ist_arr6 != null && ist_arr6.Count > 0)
              {
                dat.deck[i].ranks[j].partner_deck.sphrs = new DeckSphrInfo[ist_arr6.Count];
                for (int k = 0; k < ist_arr6.Count; k++)
                {
                  dat.deck[i].ranks[j].partner_deck.sphrs[k] = new DeckSphrInfo();
                  IDictionary item2 = (IDictionary)ist_arr6[k];
                  dat.deck[i].ranks[j].partner_deck.sphrs[k].sphrid = Convert.ToInt32(item2["sphrid"]);
                  dat.deck[i].ranks[j].partner_deck.sphrs[k].lv = Convert.ToInt32(item2["lv"]);
      }
      }
              // Buddy levels are Int16 here, not Int32 as in the card entries.
              IList ist_arr7 = (IList)tm["buddys"];
              if (ist_arr7 != null && ist_arr7.Count > 0)
              {
                dat.deck[i].ranks[j].partner_deck.buddys = new DeckBuddyInfo[ist_arr7.Count];
                for (int k = 0; k < ist_arr7.Count; k++)
                {
                  dat.deck[i].ranks[j].partner_deck.buddys[k] = new DeckBuddyInfo();
                  IDictionary item2 = (IDictionary)ist_arr7[k];
                  dat.deck[i].ranks[j].partner_deck.buddys[k].buddyid = Convert.ToInt32(item2["buddyid"]);
                  dat.deck[i].ranks[j].partner_deck.buddys[k].lv = Convert.ToInt16(item2["lv"]);
      }
      }
              // avatar is also required: a missing avatar object throws on the next line.
              IDictionary item3 = (IDictionary)tm["avatar"];
              dat.deck[i].ranks[j].partner_deck.avatar.costumeid = Convert.ToInt32(item3["costumeid"]);
              // Part ids are plain numbers, converted one by one.
              IList ist_arr8 = (IList)item3["avatar_partsids"];
              if (ist_arr8 != null && ist_arr8.Count > 0)
              {
                dat.deck[i].ranks[j].partner_deck.avatar.avatar_partsids = new int[ist_arr8.Count];
                for (int k = 0; k < ist_arr8.Count; k++)
                {
                  dat.deck[i].ranks[j].partner_deck.avatar.avatar_partsids[k] = Convert.ToInt32(ist_arr8[k]);
      }
      }
              // deck_rank, leader_card_idx, rental_idx and play_log_turn are sbyte and must stay
              // within -128 to 127.
              dat.deck[i].ranks[j].partner_deck.deck_rank = Convert.ToSByte(tm["deck_rank"]);
              dat.deck[i].ranks[j].partner_deck.leader_card_idx = Convert.ToSByte(tm["leader_card_idx"]);
              dat.deck[i].ranks[j].partner_deck.name = (string)tm["name"];
              dat.deck[i].ranks[j].partner_deck.rental_idx = Convert.ToSByte(tm["rental_idx"]);
              dat.deck[i].ranks[j].partner_deck.play_log_turn = Convert.ToSByte(tm["play_log_turn"]);
              // Read from the rank entry (item1), not from partner_deck (tm): honor ids belong to
              // the ranked user.
              IList ist_arr9 = (IList)item1["deck_honorids"];
              if (ist_arr9 != null && ist_arr9.Count > 0)
              {
                dat.deck[i].ranks[j].deck_honorids = new int[ist_arr9.Count];
                for (int k = 0; k < ist_arr9.Count; k++)
                {
                  dat.deck[i].ranks[j].deck_honorids[k] = Convert.ToInt32(ist_arr9[k]);
        }
      }
    }
            }
          }
      }

      // how_to_list is independent of the deck list and is filled even when deck is absent.
      IList ist_arr10 = (IList)d["how_to_list"];
      if (ist_arr10 != null && ist_arr10.Count > 0)
      {
        dat.how_to_list = new HowToGetCardList[ist_arr10.Count];
        for (int i = 0; i < ist_arr10.Count; i++)
        {
          dat.how_to_list[i] = new HowToGetCardList();
          IDictionary item = (IDictionary)ist_arr10[i];
          dat.how_to_list[i].cardid = Convert.ToInt32(item["cardid"]);
          // Each card's get_cards list is parsed inside the how_to_list loop; text is null when
          // absent.
          IList ist_arr11 = (IList)item["get_cards"];
          if (ist_arr11 != null && ist_arr11.Count > 0)
          {
            dat.how_to_list[i].get_cards = new HowToGetCard[ist_arr11.Count];
            for (int j = 0; j < ist_arr11.Count; j++)
            {
              dat.how_to_list[i].get_cards[j] = new HowToGetCard();
              IDictionary item1 = (IDictionary)ist_arr11[j];
              dat.how_to_list[i].get_cards[j].type = Convert.ToInt32(item1["type"]);
              dat.how_to_list[i].get_cards[j].subtype = Convert.ToInt32(item1["subtype"]);
              dat.how_to_list[i].get_cards[j].contentid = Convert.ToInt32(item1["contentid"]);
              dat.how_to_list[i].get_cards[j].text = (string)item1["text"];
      }
      }
        }
      }

      // Each entry pairs a userid with a friend_state number; entries are copied in the order
      // given.
      IList ist_arr12 = (IList)d["friend_state_list"];
      if (ist_arr12 != null && ist_arr12.Count > 0)
      {
        dat.friend_state_list = new FriendStateInfo[ist_arr12.Count];
        for (int i = 0; i < ist_arr12.Count; i++)
        {
          dat.friend_state_list[i] = new FriendStateInfo();
          IDictionary item = (IDictionary)ist_arr12[i];
          dat.friend_state_list[i].userid = Convert.ToInt32(item["userid"]);
          dat.friend_state_list[i].friend_state = Convert.ToInt32(item["friend_state"]);
      }
      }





      // Passes the filled object to the hook and returns its result.
      return onDailyClearRankShow(dat);
    }

    /// <summary>
    /// Override point for the parsed daily clear ranks; the base version returns 0.
    /// </summary>
    protected virtual int onDailyClearRankShow(DailyClearRankShowReceiveData arg)
    {
      return 0;
    }

    /// <summary>
    /// A null argument sends "{}" to the same method id, just as the other Send methods do.
    /// </summary>
    public int DailyClearRankShowSend(DailyClearRankShowSendData data)
    {
      Dictionary<string, object> d = new Dictionary<string, object>();
      string strParam = null;
      if (data == null)
      {
        strParam = MiniJSON.Json.Serialize(d);
        return SendCall(strParam, PROTO_METHOD_DEF.DAILYCLEARRANKSHOW, DailyClearRankShowReceive);
      }

      // Both keys are always sent together; for bossid 10 and is_multi 1 the parameters become an
      // object with "bossid":10 and "is_multi":1.
      d.Add("bossid", data.bossid);
      d.Add("is_multi", data.is_multi);



      strParam = MiniJSON.Json.Serialize(d);

      return SendCall(strParam, PROTO_METHOD_DEF.DAILYCLEARRANKSHOW, DailyClearRankShowReceive);
    }



  }
}
