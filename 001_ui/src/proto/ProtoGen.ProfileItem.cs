/*
 * Implements four request/reply pairs on the partial ProtoGen class: a follower list page, a user
 * profile, an item and gacha listing, and item use. Each Send method puts at most one field from
 * its send-data object into a dictionary, serializes it with MiniJSON and passes the JSON to
 * SendCall, along with a method id and the matching Receive method. Each Receive method splits the
 * raw reply into a common section, a JSON contents section and a popup section. It lets
 * CommonReceive and PopupReceive handle the first and third, then copies the JSON values into a
 * typed receive-data object. That object, filled or left unfilled when processing stops early,
 * goes to a protected virtual on-hook whose return value becomes the Receive method's result, so
 * subclasses override the hooks to act on the data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto
{
    public partial class ProtoGen
    {
        /// <summary>
        /// Parses a follower-list reply. The text holds up to three newline-separated sections:
        /// "C\n{...}\nP" gives commonRes "C", contentsRes "{...}" and popupRes "P", while a reply
        /// with no newline leaves both later sections empty.
        /// </summary>
        public int FollowFollowerShowReceive(string tmp)
        {
            // Because the split is on '\n', the JSON contents must sit on one line; a newline
            // inside it would push the rest of the JSON into the popup slot.
            string[] splitRes = tmp.Split('\n');
            string commonRes = splitRes[0];
            string contentsRes = splitRes.Length > 1 ? splitRes[1] : string.Empty;
            string popupRes = splitRes.Length > 2 ? splitRes[2] : string.Empty;
            // recvData is created before any check, so the hook always receives a non-null object,
            // even when nothing is copied into it.
            var recvData = new FollowFollowerShowReceiveData();

            // CommonReceive runs first; if it returns a negative value, PopupReceive is never
            // called and the hook gets an unfilled recvData. An empty contents section also ends
            // early, but only after both handlers have run.
            if (CommonReceive(commonRes) < 0 || PopupReceive(popupRes) < 0 || contentsRes.Length == 0)
                return onFollowFollowerShow(recvData);

            // MiniJSON turns a JSON object into a dictionary and an array into a list; this cast
            // assumes the contents section is an object. Numbers arrive boxed and are narrowed
            // with System.Convert below.
            var __result = (IDictionary)MiniJSON.Json.Deserialize(contentsRes);
            // The friends array is allocated only when the value is present and non-empty. For a
            // null or [] value, recvData.friends keeps whatever the constructor gave it, so the
            // hook must cope with that case.
            if (__result["friends"] != null && ((IList)__result["friends"]).Count > 0)
            {
                recvData.friends = new FriendUserInfo[((IList)__result["friends"]).Count];
                for (int roop = 0; roop < ((IList)__result["friends"]).Count; ++roop)
                {
                    recvData.friends[roop] = new FriendUserInfo();
                    var _friends = (IDictionary)((IList)__result["friends"])[roop];
                    // Convert.ToInt32 turns a null value into 0, and casting null to string gives
                    // null, so null fields come through as 0 or null instead of failing.
                    recvData.friends[roop].userid = System.Convert.ToInt32(_friends["userid"]);
                    recvData.friends[roop].name = (string)_friends["name"];
                    // ToSByte accepts only -128..127; a value such as 200 throws
                    // OverflowException, so these flag and rank fields must stay in that range.
                    recvData.friends[roop].arthur_type = System.Convert.ToSByte(_friends["arthur_type"]);
                    recvData.friends[roop].is_burst = System.Convert.ToSByte(_friends["is_burst"]);
                    recvData.friends[roop].lv = System.Convert.ToInt32(_friends["lv"]);
                    recvData.friends[roop].deck_rank = System.Convert.ToSByte(_friends["deck_rank"]);
                    recvData.friends[roop].state = System.Convert.ToSByte(_friends["state"]);
                    recvData.friends[roop].leader_cardid = System.Convert.ToInt32(_friends["leader_cardid"]);
                    recvData.friends[roop].leader_card_lv = System.Convert.ToInt32(_friends["leader_card_lv"]);
                    recvData.friends[roop].leader_card_fame = System.Convert.ToInt32(_friends["leader_card_fame"]);
                    recvData.friends[roop].last_login_time = System.Convert.ToInt32(_friends["last_login_time"]);
                    recvData.friends[roop].comment = (string)_friends["comment"];
                    recvData.friends[roop].pvp_point = System.Convert.ToInt32(_friends["pvp_point"]);
                    recvData.friends[roop].is_first_matching = System.Convert.ToSByte(_friends["is_first_matching"]);
                    recvData.friends[roop].is_rookie_bonus = System.Convert.ToSByte(_friends["is_rookie_bonus"]);
                    // Each friend's deck_honorids follows the same rule as friends: an array is
                    // built only from a present, non-empty list, with each element converted by
                    // ToInt32.
                    if (_friends["deck_honorids"] != null && ((IList)_friends["deck_honorids"]).Count > 0)
                    {
                        recvData.friends[roop].deck_honorids = new int[((IList)_friends["deck_honorids"]).Count];
                        for (int i = 0; i < ((IList)_friends["deck_honorids"]).Count; ++i)
                        {
                            recvData.friends[roop].deck_honorids[i] = System.Convert.ToInt32(((IList)_friends["deck_honorids"])[i]);
                        }
                    }
                }
            }
            // follower_num and page_max sit at the top level of the contents object, beside
            // friends, and are read even when the friends list was empty.
            recvData.follower_num = System.Convert.ToInt32(__result["follower_num"]);
            recvData.page_max = System.Convert.ToInt32(__result["page_max"]);

            return onFollowFollowerShow(recvData);
        }
        /// <summary>
        /// The base hook returns 0; whatever an override returns becomes the result of
        /// FollowFollowerShowReceive.
        /// </summary>
        protected virtual int onFollowFollowerShow(FollowFollowerShowReceiveData tmp)
        {
            return 0;
        }

        /// <summary>
        /// Builds the request for one follower page. A null tmp yields an empty body that
        /// serializes to "{}"; otherwise page 3 gives {"page":3}. Both paths pass
        /// FollowFollowerShowReceive to SendCall as the reply handler.
        /// </summary>
        public int FollowFollowerShowSend(FollowFollowerShowSendData tmp)
        {
            var body = new System.Collections.Generic.Dictionary<string, object>();

            string json = null;
            if (tmp == null)
            {
                json = MiniJSON.Json.Serialize(body);
                return SendCall(json, PROTO_METHOD_DEF.FOLLOWFOLLOWERSHOW, FollowFollowerShowReceive);
            }
            body.Add("page", tmp.page);
            json = MiniJSON.Json.Serialize(body);

            return SendCall(json, PROTO_METHOD_DEF.FOLLOWFOLLOWERSHOW, FollowFollowerShowReceive);

        }

        /// <summary>
        /// Parses one user profile; the three-section split and early exit work as in
        /// FollowFollowerShowReceive.
        /// </summary>
        public int UserProfileShowReceive(string tmp)
        {
            string[] splitRes = tmp.Split('\n');
            string commonRes = splitRes[0];
            string contentsRes = splitRes.Length > 1 ? splitRes[1] : string.Empty;
            string popupRes = splitRes.Length > 2 ? splitRes[2] : string.Empty;
            var recvData = new UserProfileShowReceiveData();

            if (CommonReceive(commonRes) < 0 || PopupReceive(popupRes) < 0 || contentsRes.Length == 0)
                return onUserProfileShow(recvData);

            var __result = (IDictionary)MiniJSON.Json.Deserialize(contentsRes);
            // Unlike the list replies, profile is cast and indexed with no null check. Its values
            // are written into recvData.profile and recvData.profile.deck in place, which relies
            // on those already existing once recvData is constructed.
            var _profile = (IDictionary)__result["profile"];
            recvData.profile.name = (string)_profile["name"];
            recvData.profile.lv = System.Convert.ToInt32(_profile["lv"]);
            recvData.profile.hp = System.Convert.ToInt32(_profile["hp"]);
            recvData.profile.atkp = System.Convert.ToInt32(_profile["atkp"]);
            recvData.profile.intp = System.Convert.ToInt32(_profile["intp"]);
            recvData.profile.mndp = System.Convert.ToInt32(_profile["mndp"]);
            // deck is an object nested inside profile; its rank and leader card values are copied
            // field by field into profile.deck.
            var _deck = (IDictionary)_profile["deck"];
            recvData.profile.deck.arthur_type = System.Convert.ToSByte(_deck["arthur_type"]);
            recvData.profile.deck.is_burst = System.Convert.ToSByte(_deck["is_burst"]);
            recvData.profile.deck.job_type = System.Convert.ToSByte(_deck["job_type"]);
            recvData.profile.deck.deck_rank = System.Convert.ToSByte(_deck["deck_rank"]);
            recvData.profile.deck.leader_cardid = System.Convert.ToInt32(_deck["leader_cardid"]);
            recvData.profile.deck.leader_card_lv = System.Convert.ToInt32(_deck["leader_card_lv"]);
            recvData.profile.deck.leader_card_fame = System.Convert.ToInt32(_deck["leader_card_fame"]);
            recvData.profile.comment = (string)_profile["comment"];
            recvData.profile.last_login_time = System.Convert.ToInt32(_profile["last_login_time"]);
            // friend_state is narrowed to sbyte, so only values in -128..127 convert.
            recvData.profile.friend_state = System.Convert.ToSByte(_profile["friend_state"]);
            recvData.profile.pvp_point = System.Convert.ToInt32(_profile["pvp_point"]);
            // An absent or empty deck_honorids list leaves profile.deck_honorids as constructed.
            if (_profile["deck_honorids"] != null && ((IList)_profile["deck_honorids"]).Count > 0)
            {
                recvData.profile.deck_honorids = new int[((IList)_profile["deck_honorids"]).Count];
                for (int roop = 0; roop < ((IList)_profile["deck_honorids"]).Count; ++roop)
                {
                    recvData.profile.deck_honorids[roop] = System.Convert.ToInt32(((IList)_profile["deck_honorids"])[roop]);
                }
            }

            return onUserProfileShow(recvData);
        }
        /// <summary>
        /// The base hook returns 0; an override's return value becomes the result of
        /// UserProfileShowReceive.
        /// </summary>
        protected virtual int onUserProfileShow(UserProfileShowReceiveData tmp)
        {
            return 0;
        }

        /// <summary>
        /// Requests one user's profile. A null tmp sends "{}"; otherwise userid 42 sends
        /// {"userid":42}.
        /// </summary>
        public int UserProfileShowSend(UserProfileShowSendData tmp)
        {
            var body = new System.Collections.Generic.Dictionary<string, object>();

            string json = null;
            if (tmp == null)
            {
                json = MiniJSON.Json.Serialize(body);
                return SendCall(json, PROTO_METHOD_DEF.USERPROFILESHOW, UserProfileShowReceive);
            }
            body.Add("userid", tmp.userid);
            json = MiniJSON.Json.Serialize(body);

            return SendCall(json, PROTO_METHOD_DEF.USERPROFILESHOW, UserProfileShowReceive);

        }

        /// <summary>
        /// Parses the item listing, which carries two independent top-level lists, items and
        /// gachas. Either may be absent or empty without affecting the other.
        /// </summary>
        public int ItemShowReceive(string tmp)
        {
            string[] splitRes = tmp.Split('\n');
            string commonRes = splitRes[0];
            string contentsRes = splitRes.Length > 1 ? splitRes[1] : string.Empty;
            string popupRes = splitRes.Length > 2 ? splitRes[2] : string.Empty;
            var recvData = new ItemShowReceiveData();

            if (CommonReceive(commonRes) < 0 || PopupReceive(popupRes) < 0 || contentsRes.Length == 0)
                return onItemShow(recvData);

            var __result = (IDictionary)MiniJSON.Json.Deserialize(contentsRes);
            // Each item holds a nested exchange object, which in turn holds a reward object. Both
            // are cast and indexed with no check, so every item entry needs them.
            if (__result["items"] != null && ((IList)__result["items"]).Count > 0)
            {
                recvData.items = new ItemInfo[((IList)__result["items"]).Count];
                for (int roop = 0; roop < ((IList)__result["items"]).Count; ++roop)
                {
                    recvData.items[roop] = new ItemInfo();
                    var _items = (IDictionary)((IList)__result["items"])[roop];
                    recvData.items[roop].itemid = System.Convert.ToInt32(_items["itemid"]);
                    recvData.items[roop].num = System.Convert.ToInt32(_items["num"]);
                    recvData.items[roop].limit_time = System.Convert.ToInt32(_items["limit_time"]);
                    var _exchange = (IDictionary)_items["exchange"];
                    recvData.items[roop].exchange.is_appear_event = System.Convert.ToSByte(_exchange["is_appear_event"]);
                    recvData.items[roop].exchange.eventid = System.Convert.ToInt32(_exchange["eventid"]);
                    recvData.items[roop].exchange.need_num = System.Convert.ToInt32(_exchange["need_num"]);
                    var _reward = (IDictionary)_exchange["reward"];
                    recvData.items[roop].exchange.reward.type = System.Convert.ToInt32(_reward["type"]);
                    recvData.items[roop].exchange.reward.num = System.Convert.ToInt32(_reward["num"]);
                    recvData.items[roop].exchange.reward.reward_typeid = System.Convert.ToInt32(_reward["reward_typeid"]);
                    // card_lv and card_fame are narrowed to short (-32768..32767), while card_love
                    // stays an int.
                    recvData.items[roop].exchange.reward.card_lv = System.Convert.ToInt16(_reward["card_lv"]);
                    recvData.items[roop].exchange.reward.card_fame = System.Convert.ToInt16(_reward["card_fame"]);
                    recvData.items[roop].exchange.reward.card_love = System.Convert.ToInt32(_reward["card_love"]);
                    // card_skill_lv becomes a short array only when the reward lists at least one
                    // level.
                    if (_reward["card_skill_lv"] != null && ((IList)_reward["card_skill_lv"]).Count > 0)
                    {
                        recvData.items[roop].exchange.reward.card_skill_lv = new short[((IList)_reward["card_skill_lv"]).Count];
                        for (int i = 0; i < ((IList)_reward["card_skill_lv"]).Count; ++i)
                        {
                            recvData.items[roop].exchange.reward.card_skill_lv[i] = System.Convert.ToInt16(((IList)_reward["card_skill_lv"])[i]);
                        }
                    }
                }
            }
            // Gacha entries nest three levels deep: each gacha may list gifts, each gift may list
            // rewards, and each reward entry wraps a reward object shaped like an item's exchange
            // reward.
            if (__result["gachas"] != null && ((IList)__result["gachas"]).Count > 0)
            {
                recvData.gachas = new GachaInfo[((IList)__result["gachas"]).Count];
                for (int roop = 0; roop < ((IList)__result["gachas"]).Count; ++roop)
                {
                    recvData.gachas[roop] = new GachaInfo();
                    var _gachas = (IDictionary)((IList)__result["gachas"])[roop];
                    recvData.gachas[roop].gachaid = System.Convert.ToInt32(_gachas["gachaid"]);
                    recvData.gachas[roop].gacha_name = (string)_gachas["gacha_name"];
                    recvData.gachas[roop].buymsg = (string)_gachas["buymsg"];
                    recvData.gachas[roop].submsg = (string)_gachas["submsg"];
                    recvData.gachas[roop].category_num = System.Convert.ToInt32(_gachas["category_num"]);
                    recvData.gachas[roop].order_num = System.Convert.ToInt32(_gachas["order_num"]);
                    recvData.gachas[roop].groupid = System.Convert.ToInt32(_gachas["groupid"]);
                    recvData.gachas[roop].gacha_type = System.Convert.ToSByte(_gachas["gacha_type"]);
                    recvData.gachas[roop].arthur_type = System.Convert.ToSByte(_gachas["arthur_type"]);
                    // pay_type is parsed from its string form, so either a member name matching in
                    // case or a numeric string works. A numeric value such as 2 becomes the
                    // PAY_TYPE with underlying value 2, even if no member is declared for it.
                    recvData.gachas[roop].pay_type = (PAY_TYPE)System.Enum.Parse(typeof(PAY_TYPE), _gachas["pay_type"].ToString());
                    recvData.gachas[roop].pay_typeid = System.Convert.ToInt32(_gachas["pay_typeid"]);
                    recvData.gachas[roop].price = System.Convert.ToInt32(_gachas["price"]);
                    recvData.gachas[roop].card_num = System.Convert.ToInt32(_gachas["card_num"]);
                    recvData.gachas[roop].card_num_max = System.Convert.ToInt32(_gachas["card_num_max"]);
                    recvData.gachas[roop].play_count = System.Convert.ToInt32(_gachas["play_count"]);
                    recvData.gachas[roop].play_count_priority_price = System.Convert.ToInt32(_gachas["play_count_priority_price"]);
                    recvData.gachas[roop].play_count_1day = System.Convert.ToInt32(_gachas["play_count_1day"]);
                    recvData.gachas[roop].play_count_max = System.Convert.ToInt32(_gachas["play_count_max"]);
                    recvData.gachas[roop].play_count_1day_max = System.Convert.ToInt32(_gachas["play_count_1day_max"]);
                    recvData.gachas[roop].user_select_max = System.Convert.ToInt32(_gachas["user_select_max"]);
                    recvData.gachas[roop].is_stepup_price = System.Convert.ToSByte(_gachas["is_stepup_price"]);
                    recvData.gachas[roop].is_daily_first = System.Convert.ToSByte(_gachas["is_daily_first"]);
                    recvData.gachas[roop].image_l_url = (string)_gachas["image_l_url"];
                    recvData.gachas[roop].image_s_url = (string)_gachas["image_s_url"];
                    recvData.gachas[roop].info_url = (string)_gachas["info_url"];
                    recvData.gachas[roop].end_time = System.Convert.ToInt32(_gachas["end_time"]);
                    // gifts, and the rewards within each gift, are allocated only for non-empty
                    // lists. The counters roop, i, j and roop1 index the gacha, gift, reward and
                    // skill level respectively.
                    if (_gachas["gifts"] != null && ((IList)_gachas["gifts"]).Count > 0)
                    {
                        recvData.gachas[roop].gifts = new GachaGiftInfo[((IList)_gachas["gifts"]).Count];
                        for (int i = 0; i < ((IList)_gachas["gifts"]).Count; ++i)
                        {
                            recvData.gachas[roop].gifts[i] = new GachaGiftInfo();
                            var _gachas_gifts = (IDictionary)((IList)_gachas["gifts"])[i];
                            recvData.gachas[roop].gifts[i].is_random = System.Convert.ToInt32(_gachas_gifts["is_random"]);
                            if (_gachas_gifts["rewards"] != null && ((IList)_gachas_gifts["rewards"]).Count > 0)
                            {
                                recvData.gachas[roop].gifts[i].rewards = new GachaGiftRewardInfo[((IList)_gachas_gifts["rewards"]).Count];
                                for (int j = 0; j < ((IList)_gachas_gifts["rewards"]).Count; ++j)
                                {
                                    recvData.gachas[roop].gifts[i].rewards[j] = new GachaGiftRewardInfo();
                                    var _gachas_gifts_rewards = (IDictionary)((IList)_gachas_gifts["rewards"])[j];
                                    recvData.gachas[roop].gifts[i].rewards[j].is_empty = System.Convert.ToInt32(_gachas_gifts_rewards["is_empty"]);
                                    // Each gift reward's inner reward object is read like an
                                    // item's exchange reward, including the short narrowing of
                                    // card_lv and card_fame and the optional card_skill_lv list.
                                    var _reward = (IDictionary)_gachas_gifts_rewards["reward"];
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.type = System.Convert.ToInt32(_reward["type"]);
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.num = System.Convert.ToInt32(_reward["num"]);
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.reward_typeid = System.Convert.ToInt32(_reward["reward_typeid"]);
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.card_lv = System.Convert.ToInt16(_reward["card_lv"]);
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.card_fame = System.Convert.ToInt16(_reward["card_fame"]);
                                    recvData.gachas[roop].gifts[i].rewards[j].reward.card_love = System.Convert.ToInt32(_reward["card_love"]);
                                    if (_reward["card_skill_lv"] != null && ((IList)_reward["card_skill_lv"]).Count > 0)
                                    {
                                        recvData.gachas[roop].gifts[i].rewards[j].reward.card_skill_lv = new short[((IList)_reward["card_skill_lv"]).Count];
                                        for (int roop1 = 0; roop1 < ((IList)_reward["card_skill_lv"]).Count; ++roop1)
                                        {
                                            recvData.gachas[roop].gifts[i].rewards[j].reward.card_skill_lv[roop1] = System.Convert.ToInt16(((IList)_reward["card_skill_lv"])[roop1]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // These three fields are read after the gifts block, so a gacha without gifts
                    // still gets them.
                    recvData.gachas[roop].is_odds_view = System.Convert.ToSByte(_gachas["is_odds_view"]);
                    recvData.gachas[roop].stepup_count = System.Convert.ToInt32(_gachas["stepup_count"]);
                    recvData.gachas[roop].is_last_step = System.Convert.ToSByte(_gachas["is_last_step"]);
                }
            }

            // The hook sees items and gachas as filled above; a list that was absent or empty
            // keeps the value from recvData's constructor.
            return onItemShow(recvData);
        }
        /// <summary>
        /// The base hook returns 0; override it to consume the item and gacha lists.
        /// </summary>
        protected virtual int onItemShow(ItemShowReceiveData tmp)
        {
            return 0;
        }

        /// <summary>
        /// Requests the item listing for the given item_type. A null tmp sends "{}", which carries
        /// no item_type at all.
        /// </summary>
        public int ItemShowSend(ItemShowSendData tmp)
        {
            var body = new System.Collections.Generic.Dictionary<string, object>();

            string json = null;
            if (tmp == null)
            {
                json = MiniJSON.Json.Serialize(body);
                return SendCall(json, PROTO_METHOD_DEF.ITEMSHOW, ItemShowReceive);
            }
            body.Add("item_type", tmp.item_type);
            json = MiniJSON.Json.Serialize(body);

            return SendCall(json, PROTO_METHOD_DEF.ITEMSHOW, ItemShowReceive);

        }

        /// <summary>
        /// Parses the reply to using an item: the updated item record plus the point values sent
        /// back with it.
        /// </summary>
        public int ItemUseReceive(string tmp)
        {
            string[] splitRes = tmp.Split('\n');
            string commonRes = splitRes[0];
            string contentsRes = splitRes.Length > 1 ? splitRes[1] : string.Empty;
            string popupRes = splitRes.Length > 2 ? splitRes[2] : string.Empty;
            var recvData = new ItemUseReceiveData();

            if (CommonReceive(commonRes) < 0 || PopupReceive(popupRes) < 0 || contentsRes.Length == 0)
                return onItemUse(recvData);

            var __result = (IDictionary)MiniJSON.Json.Deserialize(contentsRes);
            // item, its exchange and the exchange's reward are all cast and indexed directly, with
            // no null checks, and their values are written into recvData.item in place.
            var _item = (IDictionary)__result["item"];
            recvData.item.itemid = System.Convert.ToInt32(_item["itemid"]);
            recvData.item.num = System.Convert.ToInt32(_item["num"]);
            recvData.item.limit_time = System.Convert.ToInt32(_item["limit_time"]);
            var _exchange = (IDictionary)_item["exchange"];
            recvData.item.exchange.is_appear_event = System.Convert.ToSByte(_exchange["is_appear_event"]);
            recvData.item.exchange.eventid = System.Convert.ToInt32(_exchange["eventid"]);
            recvData.item.exchange.need_num = System.Convert.ToInt32(_exchange["need_num"]);
            var _reward = (IDictionary)_exchange["reward"];
            recvData.item.exchange.reward.type = System.Convert.ToInt32(_reward["type"]);
            recvData.item.exchange.reward.num = System.Convert.ToInt32(_reward["num"]);
            recvData.item.exchange.reward.reward_typeid = System.Convert.ToInt32(_reward["reward_typeid"]);
            recvData.item.exchange.reward.card_lv = System.Convert.ToInt16(_reward["card_lv"]);
            recvData.item.exchange.reward.card_fame = System.Convert.ToInt16(_reward["card_fame"]);
            recvData.item.exchange.reward.card_love = System.Convert.ToInt32(_reward["card_love"]);
            if (_reward["card_skill_lv"] != null && ((IList)_reward["card_skill_lv"]).Count > 0)
            {
                recvData.item.exchange.reward.card_skill_lv = new short[((IList)_reward["card_skill_lv"]).Count];
                for (int roop = 0; roop < ((IList)_reward["card_skill_lv"]).Count; ++roop)
                {
                    recvData.item.exchange.reward.card_skill_lv[roop] = System.Convert.ToInt16(((IList)_reward["card_skill_lv"])[roop]);
                }
            }
            // The ap and bp values, their maxima and their next-second counters are top-level
            // siblings of item. Convert.ToInt32 rounds a fractional JSON number to the nearest
            // integer, with a .5 going to the even one: 2.5 becomes 2.
            recvData.ap = System.Convert.ToInt32(__result["ap"]);
            recvData.ap_max = System.Convert.ToInt32(__result["ap_max"]);
            recvData.ap_next_sec = System.Convert.ToInt32(__result["ap_next_sec"]);
            recvData.bp = System.Convert.ToInt32(__result["bp"]);
            recvData.bp_max = System.Convert.ToInt32(__result["bp_max"]);
            recvData.bp_next_sec = System.Convert.ToInt32(__result["bp_next_sec"]);

            return onItemUse(recvData);
        }
        /// <summary>
        /// The base hook returns 0; an override's return value becomes the result of
        /// ItemUseReceive.
        /// </summary>
        protected virtual int onItemUse(ItemUseReceiveData tmp)
        {
            return 0;
        }

        /// <summary>
        /// Sends the id of the item to use: itemid 7 gives {"itemid":7}, and a null tmp sends an
        /// empty object.
        /// </summary>
        public int ItemUseSend(ItemUseSendData tmp)
        {
            var body = new System.Collections.Generic.Dictionary<string, object>();

            string json = null;
            if (tmp == null)
            {
                json = MiniJSON.Json.Serialize(body);
                return SendCall(json, PROTO_METHOD_DEF.ITEMUSE, ItemUseReceive);
            }
            body.Add("itemid", tmp.itemid);
            json = MiniJSON.Json.Serialize(body);

            return SendCall(json, PROTO_METHOD_DEF.ITEMUSE, ItemUseReceive);

        }

    }
}
