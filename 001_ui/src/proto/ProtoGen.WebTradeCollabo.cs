/*
 * Client-side request and response handling for three server calls: a trade shop purchase, a
 * collaboration status query and a collaboration play request. Each Send method puts its request
 * fields into a Dictionary, serializes it with MiniJSON and hands it to SendCall with a method
 * constant and the matching Receive method as the response callback. Each Receive method splits
 * the raw response into a common result line, a JSON payload line and a popup line. It checks the
 * first and last with CommonReceive and PopupReceive, then copies the payload field by field into
 * a receive-data object. Both the early-exit path and the full path end by passing that object to
 * a protected virtual on... hook, whose return value becomes the Receive method's result.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using System.Collections.Generic;

//---------------------------------------
// sengokuenbu
namespace proto
{
	public partial class ProtoGen
	{
        public int WebTradeShopBuyReceive(string json)
        {
            // The response is newline-separated. For example, "A\nB\nC" gives the common result A,
            // the payload B and the popup C. A response with no newline yields only split[0], so
            // result and result_popup fall back to empty strings.
            var split = json.Split('\n');
            var common_result = split[0];
            var result = split.Length > 1 ? split[1] : string.Empty;
            var result_popup = split.Length > 2 ? split[2] : string.Empty;

            WebTradeShopBuyReceiveData pkg = new WebTradeShopBuyReceiveData();
            // The || chain short-circuits. PopupReceive runs only when CommonReceive is not
            // negative, and the payload is parsed only when both checks pass and it is non-empty.
            // Otherwise the hook still runs, but with a freshly constructed pkg whose fields were
            // never filled.
            if (CommonReceive(common_result) < 0 || PopupReceive(result_popup) < 0 || result.Length == 0)
            {
                return onWebTradeShopBuy(pkg);
            }

            // MiniJSON yields JSON objects as dictionaries and arrays as lists, which is why every
            // nested value below is cast to IDictionary or IList before it is indexed. Convert.To*
            // returns 0 for a null object, so a null scalar value reads as 0.
            var __src = (IDictionary)Json.Deserialize(result);

            // A null or empty array leaves pkg.use_item as the receive-data object's default and
            // allocates nothing. Code that reads the result must therefore treat an absent array
            // the same as an empty one.
            var __src_use_item = (IList)__src["use_item"];
            if (__src_use_item != null && __src_use_item.Count > 0)
            {
                pkg.use_item = new ItemInfo[__src_use_item.Count];
                for (int i = 0; i < __src_use_item.Count; i++)
                {
                    pkg.use_item[i] = new ItemInfo();

                    var __src_5 = (IDictionary)__src_use_item[i];

                    pkg.use_item[i].itemid = Convert.ToInt32(__src_5["itemid"]);
                    pkg.use_item[i].num = Convert.ToInt32(__src_5["num"]);
                    pkg.use_item[i].limit_time = Convert.ToInt32(__src_5["limit_time"]);

                    // exchange and its inner reward are nested objects with no null check. The
                    // fields of pkg.use_item[i].exchange and exchange.reward are assigned in
                    // place, and no object is constructed for them here.
                    var __src_10 = (IDictionary)__src_5["exchange"];

                    // Convert.ToSByte is range-checked. A flag value outside -128..127 throws
                    // OverflowException instead of wrapping, while a typical 0 or 1 converts
                    // unchanged.
                    pkg.use_item[i].exchange.is_appear_event = Convert.ToSByte(__src_10["is_appear_event"]);
                    pkg.use_item[i].exchange.eventid = Convert.ToInt32(__src_10["eventid"]);
                    pkg.use_item[i].exchange.need_num = Convert.ToInt32(__src_10["need_num"]);

                    var __src_13 = (IDictionary)__src_10["reward"];

                    pkg.use_item[i].exchange.reward.type = Convert.ToInt32(__src_13["type"]);
                    pkg.use_item[i].exchange.reward.num = Convert.ToInt32(__src_13["num"]);
                    pkg.use_item[i].exchange.reward.reward_typeid = Convert.ToInt32(__src_13["reward_typeid"]);
                    // card_lv and card_fame are narrowed to short with a range check. A value such
                    // as 40000 exceeds 32767 and throws OverflowException.
                    pkg.use_item[i].exchange.reward.card_lv = Convert.ToInt16(__src_13["card_lv"]);
                    pkg.use_item[i].exchange.reward.card_fame = Convert.ToInt16(__src_13["card_fame"]);
                    pkg.use_item[i].exchange.reward.card_love = Convert.ToInt32(__src_13["card_love"]);

                    // Each element of card_skill_lv is converted to short on its own. When the
                    // list is missing or empty, the array is not allocated.
                    var __src_25 = (IList)__src_13["card_skill_lv"];
                    if (__src_25 != null && __src_25.Count > 0)
                    {
                        pkg.use_item[i].exchange.reward.card_skill_lv = new short[__src_25.Count];
                        for (int j = 0; j < __src_25.Count; j++)
                        {
                            pkg.use_item[i].exchange.reward.card_skill_lv[j] = Convert.ToInt16(__src_25[j]);
                        }
                    }
                }
            }

            // A direct string cast leaves a null value as null. A non-string JSON value such as a
            // number throws InvalidCastException.
            pkg.buy_lineup_name = (System.String)__src["buy_lineup_name"];

            // The shop list nests four levels deep: shops, then lineups, then reward, then
            // card_skill_lv. The loops use the indices i, j, k and l, so each inner array belongs
            // to the element of the level above.
            var __src_28 = (IList)__src["shops"];
            if (__src_28 != null && __src_28.Count > 0)
            {
                pkg.shops = new WebTradeShopInfo[__src_28.Count];
                for (int i = 0; i < __src_28.Count; i++)
                {
                    pkg.shops[i] = new WebTradeShopInfo();

                    var __src_34 = (IDictionary)__src_28[i];

                    pkg.shops[i].trade_shopid = Convert.ToInt32(__src_34["trade_shopid"]);
                    pkg.shops[i].name = (System.String)__src_34["name"];
                    pkg.shops[i].text = (System.String)__src_34["text"];
                    pkg.shops[i].end_time = Convert.ToInt32(__src_34["end_time"]);
                    pkg.shops[i].is_new = Convert.ToInt32(__src_34["is_new"]);
                    // At this shop level, image_url is read as an integer. The lineup entry below
                    // reads a field of the same name as a string.
                    pkg.shops[i].image_url = Convert.ToInt32(__src_34["image_url"]);

                    var __src_40 = (IList)__src_34["lineups"];
                    if (__src_40 != null && __src_40.Count > 0)
                    {
                        pkg.shops[i].lineups = new WebTradeShopLineupInfo[__src_40.Count];
                        for (int j = 0; j < __src_40.Count; j++)
                        {
                            pkg.shops[i].lineups[j] = new WebTradeShopLineupInfo();

                            var __src_41 = (IDictionary)__src_40[j];

                            pkg.shops[i].lineups[j].lineupid = Convert.ToInt32(__src_41["lineupid"]);
                            pkg.shops[i].lineups[j].lineup_name = (System.String)__src_41["lineup_name"];
                            pkg.shops[i].lineups[j].stock_num = Convert.ToInt32(__src_41["stock_num"]);
                            pkg.shops[i].lineups[j].stock_remain_num = Convert.ToInt32(__src_41["stock_remain_num"]);
                            // The three lineup flags are read as signed bytes and share the range
                            // rule of Convert.ToSByte.
                            pkg.shops[i].lineups[j].is_lineup_new = Convert.ToSByte(__src_41["is_lineup_new"]);
                            pkg.shops[i].lineups[j].is_lineup_old = Convert.ToSByte(__src_41["is_lineup_old"]);
                            pkg.shops[i].lineups[j].is_new = Convert.ToSByte(__src_41["is_new"]);
                            pkg.shops[i].lineups[j].image_url = (System.String)__src_41["image_url"];

                            var __src_50 = (IList)__src_41["reward"];
                            if (__src_50 != null && __src_50.Count > 0)
                            {
                                // Each lineup reward entry has the same field layout and
                                // conversions as exchange.reward in the use_item block above. The
                                // difference is that here it is a list rather than a single
                                // object.
                                pkg.shops[i].lineups[j].reward = new RewardInfo[__src_50.Count];
                                for (int k = 0; k < __src_50.Count; k++)
                                {
                                    pkg.shops[i].lineups[j].reward[k] = new RewardInfo();

                                    var __src_51 = (IDictionary)__src_50[k];

                                    pkg.shops[i].lineups[j].reward[k].type = Convert.ToInt32(__src_51["type"]);
                                    pkg.shops[i].lineups[j].reward[k].num = Convert.ToInt32(__src_51["num"]);
                                    pkg.shops[i].lineups[j].reward[k].reward_typeid = Convert.ToInt32(__src_51["reward_typeid"]);
                                    pkg.shops[i].lineups[j].reward[k].card_lv = Convert.ToInt16(__src_51["card_lv"]);
                                    pkg.shops[i].lineups[j].reward[k].card_fame = Convert.ToInt16(__src_51["card_fame"]);
                                    pkg.shops[i].lineups[j].reward[k].card_love = Convert.ToInt32(__src_51["card_love"]);

                                    var __src_62 = (IList)__src_51["card_skill_lv"];
                                    if (__src_62 != null && __src_62.Count > 0)
                                    {
                                        pkg.shops[i].lineups[j].reward[k].card_skill_lv = new short[__src_62.Count];
                                        for (int l = 0; l < __src_62.Count; l++)
                                        {
                                            pkg.shops[i].lineups[j].reward[k].card_skill_lv[l] = Convert.ToInt16(__src_62[l]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The deck list follows the same pattern as the other arrays: one DeckInfo per
            // element, with the fields copied in order.
            var __src_63 = (IList)__src["decks"];
            if (__src_63 != null && __src_63.Count > 0)
            {
                pkg.decks = new DeckInfo[__src_63.Count];
                for (int i = 0; i < __src_63.Count; i++)
                {
                    pkg.decks[i] = new DeckInfo();

                    var __src_64 = (IDictionary)__src_63[i];

                    pkg.decks[i].arthur_type = Convert.ToSByte(__src_64["arthur_type"]);
                    pkg.decks[i].idx = Convert.ToSByte(__src_64["idx"]);
                    pkg.decks[i].job_type = Convert.ToSByte(__src_64["job_type"]);
                    pkg.decks[i].leader_card_idx = Convert.ToSByte(__src_64["leader_card_idx"]);

                    // The four card id lists are read with Convert.ToInt64, so 64-bit ids keep
                    // their full range. Each list is allocated only when it is present and
                    // non-empty.
                    var __src_73 = (IList)__src_64["card_uniqid"];
                    if (__src_73 != null && __src_73.Count > 0)
                    {
                        pkg.decks[i].card_uniqid = new Int64[__src_73.Count];
                        for (int j = 0; j < __src_73.Count; j++)
                        {
                            pkg.decks[i].card_uniqid[j] = Convert.ToInt64(__src_73[j]);
                        }
                    }

                    var __src_74 = (IList)__src_64["support_card_uniqid"];
                    if (__src_74 != null && __src_74.Count > 0)
                    {
                        pkg.decks[i].support_card_uniqid = new Int64[__src_74.Count];
                        for (int j = 0; j < __src_74.Count; j++)
                        {
                            pkg.decks[i].support_card_uniqid[j] = Convert.ToInt64(__src_74[j]);
                        }
                    }

                    var __src_75 = (IList)__src_64["sphr_uniqid"];
                    if (__src_75 != null && __src_75.Count > 0)
                    {
                        pkg.decks[i].sphr_uniqid = new Int64[__src_75.Count];
                        for (int j = 0; j < __src_75.Count; j++)
                        {
                            pkg.decks[i].sphr_uniqid[j] = Convert.ToInt64(__src_75[j]);
                        }
                    }

                    var __src_76 = (IList)__src_64["buddy_uniqid"];
                    if (__src_76 != null && __src_76.Count > 0)
                    {
                        pkg.decks[i].buddy_uniqid = new Int64[__src_76.Count];
                        for (int j = 0; j < __src_76.Count; j++)
                        {
                            pkg.decks[i].buddy_uniqid[j] = Convert.ToInt64(__src_76[j]);
                        }
                    }

                    pkg.decks[i].name = (System.String)__src_64["name"];
                    pkg.decks[i].is_active = Convert.ToSByte(__src_64["is_active"]);
                    pkg.decks[i].is_rental = Convert.ToSByte(__src_64["is_rental"]);
                    pkg.decks[i].deck_rank = Convert.ToSByte(__src_64["deck_rank"]);
                }
            }

            // user is a single required object, not a list. Its fields are written directly into
            // pkg.user, and no object is constructed for it here.
            var __src_77 = (IDictionary)__src["user"];
            pkg.user.userid = Convert.ToInt32(__src_77["userid"]);
            pkg.user.name = (System.String)__src_77["name"];
            pkg.user.active_arthur_type = Convert.ToSByte(__src_77["active_arthur_type"]);
            pkg.user.arthur_rank = Convert.ToInt32(__src_77["arthur_rank"]);
            pkg.user.lv = Convert.ToInt32(__src_77["lv"]);
            pkg.user.exp = Convert.ToInt32(__src_77["exp"]);
            pkg.user.now_lv_exp = Convert.ToInt32(__src_77["now_lv_exp"]);
            pkg.user.next_lv_exp = Convert.ToInt32(__src_77["next_lv_exp"]);
            pkg.user.fame = Convert.ToInt32(__src_77["fame"]);
            // leader_card_uniqid is the only 64-bit user field, which matches the Int64 id arrays
            // used in the decks. leader_cardid next to it is a 32-bit value.
            pkg.user.leader_card_uniqid = Convert.ToInt64(__src_77["leader_card_uniqid"]);
            pkg.user.leader_cardid = Convert.ToInt32(__src_77["leader_cardid"]);
            pkg.user.comment = (System.String)__src_77["comment"];
            pkg.user.ap = Convert.ToInt32(__src_77["ap"]);
            pkg.user.ap_max = Convert.ToInt32(__src_77["ap_max"]);
            pkg.user.ap_next_sec = Convert.ToInt32(__src_77["ap_next_sec"]);
            pkg.user.ap_heal_sec = Convert.ToInt32(__src_77["ap_heal_sec"]);
            pkg.user.bp = Convert.ToInt32(__src_77["bp"]);
            pkg.user.bp_max = Convert.ToInt32(__src_77["bp_max"]);
            pkg.user.bp_next_sec = Convert.ToInt32(__src_77["bp_next_sec"]);
            pkg.user.bp_heal_sec = Convert.ToInt32(__src_77["bp_heal_sec"]);
            pkg.user.card_max_extend = Convert.ToInt32(__src_77["card_max_extend"]);
            pkg.user.card_num = Convert.ToInt32(__src_77["card_num"]);
            pkg.user.card_max = Convert.ToInt32(__src_77["card_max"]);
            pkg.user.card_extend_limit = Convert.ToInt32(__src_77["card_extend_limit"]);
            pkg.user.card_container_num = Convert.ToInt32(__src_77["card_container_num"]);
            pkg.user.card_container_max_extend = Convert.ToInt32(__src_77["card_container_max_extend"]);
            pkg.user.card_container_max = Convert.ToInt32(__src_77["card_container_max"]);
            pkg.user.card_container_extend_limit = Convert.ToInt32(__src_77["card_container_extend_limit"]);
            pkg.user.sphr_num = Convert.ToInt32(__src_77["sphr_num"]);
            pkg.user.sphr_max = Convert.ToInt32(__src_77["sphr_max"]);
            pkg.user.friend_max = Convert.ToInt32(__src_77["friend_max"]);
            pkg.user.friend_max_extend = Convert.ToInt32(__src_77["friend_max_extend"]);
            pkg.user.friend_extend_limit = Convert.ToInt32(__src_77["friend_extend_limit"]);
            pkg.user.gold = Convert.ToInt32(__src_77["gold"]);
            pkg.user.fp = Convert.ToInt32(__src_77["fp"]);
            pkg.user.coin = Convert.ToInt32(__src_77["coin"]);
            pkg.user.coin_free = Convert.ToInt32(__src_77["coin_free"]);
            pkg.user.enter_state = Convert.ToSByte(__src_77["enter_state"]);
            pkg.user.navi_type = Convert.ToSByte(__src_77["navi_type"]);
            pkg.user.inviteid = (System.String)__src_77["inviteid"];

            // jobs is the one array inside user. When the list is missing or empty, pkg.user.jobs
            // is not allocated and the remaining user fields are still read.
            var __src_137 = (IList)__src_77["jobs"];
            if (__src_137 != null && __src_137.Count > 0)
            {
                pkg.user.jobs = new JobInfo[__src_137.Count];
                for (int i = 0; i < __src_137.Count; i++)
                {
                    pkg.user.jobs[i] = new JobInfo();

                    var __src_143 = (IDictionary)__src_137[i];

                    pkg.user.jobs[i].hp = Convert.ToInt32(__src_143["hp"]);
                    pkg.user.jobs[i].atkp = Convert.ToInt32(__src_143["atkp"]);
                    pkg.user.jobs[i].intp = Convert.ToInt32(__src_143["intp"]);
                    pkg.user.jobs[i].mndp = Convert.ToInt32(__src_143["mndp"]);
                }
            }

            // These fields come after the jobs list, but reading them does not depend on jobs.
            // Each is looked up by key on the same user dictionary.
            pkg.user.deck_max_per_arthur = Convert.ToInt32(__src_77["deck_max_per_arthur"]);
            pkg.user.tag_name = (System.String)__src_77["tag_name"];
            pkg.user.support_deck_set_card_num = Convert.ToInt32(__src_77["support_deck_set_card_num"]);
            pkg.user.bridgeid = (System.String)__src_77["bridgeid"];
            pkg.user.buddy_num = Convert.ToInt32(__src_77["buddy_num"]);
            pkg.user.buddy_max = Convert.ToInt32(__src_77["buddy_max"]);
            return onWebTradeShopBuy(pkg);
        }

        /// <summary>
        /// The base hook ignores pkg and returns 0. An override receives either the empty pkg or
        /// the filled one, and its return value is what WebTradeShopBuyReceive returns.
        /// </summary>
        protected virtual int onWebTradeShopBuy(WebTradeShopBuyReceiveData pkg)
        {
            return 0;
        }

        /// <summary>
        /// Passing null still makes the call. It sends the serialization of an empty dictionary,
        /// with the same method constant and response callback as a normal request.
        /// </summary>
        public int WebTradeShopBuySend(WebTradeShopBuySendData data)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            string json_str = null;
            if (data == null)
            {
                json_str = Json.Serialize(json);
				return SendCall(json_str, PROTO_METHOD_DEF.WEBTRADESHOPBUY, WebTradeShopBuyReceive);
            }
            json.Add("lineupid", data.lineupid);
            // The uniqids key is added only for a non-empty array. A null or empty array omits the
            // key entirely rather than sending an empty list.
            if (data.uniqids != null && data.uniqids.Length > 0)
            {
                var __json_uniqids = new List<Int64>(data.uniqids.Length);
                // The list is added to the dictionary before it is filled. This works because the
                // dictionary holds the reference, and serialization does not happen until after
                // the loop.
                json.Add("uniqids", __json_uniqids);
                for (int i = 0; i < data.uniqids.Length; ++i)
                {
                    __json_uniqids.Add(data.uniqids[i]);
                }
            }
            json_str = Json.Serialize(json);
            return SendCall(json_str, PROTO_METHOD_DEF.WEBTRADESHOPBUY, WebTradeShopBuyReceive);
        }

        /// <summary>
        /// The collaboration status response carries two top-level values and a nested res object.
        /// They are parsed with the same split, check and early-exit steps as the shop purchase.
        /// </summary>
        public int SengokuEnbuCollaboShowReceive(string json)
        {
            var split = json.Split('\n');
            var common_result = split[0];
            var result = split.Length > 1 ? split[1] : string.Empty;
            var result_popup = split.Length > 2 ? split[2] : string.Empty;

            SengokuEnbuCollaboShowReceiveData pkg = new SengokuEnbuCollaboShowReceiveData();
            if (CommonReceive(common_result) < 0 || PopupReceive(result_popup) < 0 || result.Length == 0)
            {
                return onSengokuEnbuCollaboShow(pkg);
            }

            var __src = (IDictionary)Json.Deserialize(result);

            pkg.is_played = Convert.ToSByte(__src["is_played"]);
            pkg.user_count = Convert.ToInt32(__src["user_count"]);

            // res is required here. Its two fields are written in place into pkg.res, and indexing
            // a null res dictionary would throw.
            var __src_1 = (IDictionary)__src["res"];

            pkg.res.res_code = Convert.ToInt32(__src_1["res_code"]);
            pkg.res.res_str = (System.String)__src_1["res_str"];
            return onSengokuEnbuCollaboShow(pkg);
        }

        /// <summary>
        /// The base hook returns 0 without reading pkg. A subclass override decides what to do with
        /// the played flag, the user count and the res result.
        /// </summary>
        protected virtual int onSengokuEnbuCollaboShow(SengokuEnbuCollaboShowReceiveData pkg)
        {
            return 0;
        }

        /// <summary>
        /// The only request field is collaboration_id. A null data argument sends an empty object
        /// to the same method instead.
        /// </summary>
        public int SengokuEnbuCollaboShowSend(SengokuEnbuCollaboShowSendData data)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            string json_str = null;
            if (data == null)
            {
                json_str = Json.Serialize(json);
				return SendCall(json_str, PROTO_METHOD_DEF.SENGOKUENBUCOLLABOSHOW, SengokuEnbuCollaboShowReceive);
            }
            json.Add("collaboration_id", data.collaboration_id);
            json_str = Json.Serialize(json);
            return SendCall(json_str, PROTO_METHOD_DEF.SENGOKUENBUCOLLABOSHOW, SengokuEnbuCollaboShowReceive);
        }

        /// <summary>
        /// In this play response, res is read before url. Both res fields must come from a nested
        /// object, while url is a top-level string that may be null.
        /// </summary>
        public int SengokuEnbuCollaboPlayReceive(string json)
        {
            var split = json.Split('\n');
            var common_result = split[0];
            var result = split.Length > 1 ? split[1] : string.Empty;
            var result_popup = split.Length > 2 ? split[2] : string.Empty;

            SengokuEnbuCollaboPlayReceiveData pkg = new SengokuEnbuCollaboPlayReceiveData();
            if (CommonReceive(common_result) < 0 || PopupReceive(result_popup) < 0 || result.Length == 0)
            {
                return onSengokuEnbuCollaboPlay(pkg);
            }

            var __src = (IDictionary)Json.Deserialize(result);

            var __src_1 = (IDictionary)__src["res"];

            pkg.res.res_code = Convert.ToInt32(__src_1["res_code"]);
            pkg.res.res_str = (System.String)__src_1["res_str"];

            pkg.url = (System.String)__src["url"];
            return onSengokuEnbuCollaboPlay(pkg);
        }

        /// <summary>
        /// Override this hook to use res and url. Its return value becomes the return value of
        /// SengokuEnbuCollaboPlayReceive.
        /// </summary>
        protected virtual int onSengokuEnbuCollaboPlay(SengokuEnbuCollaboPlayReceiveData pkg)
        {
            return 0;
        }

        /// <summary>
        /// The play request sends two fields, collaboration_id and is_installed, with the values
        /// stored as they are in data. As with the other Send methods, null data sends an empty
        /// object.
        /// </summary>
        public int SengokuEnbuCollaboPlaySend(SengokuEnbuCollaboPlaySendData data)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            string json_str = null;
            if (data == null)
            {
                json_str = Json.Serialize(json);
				return SendCall(json_str, PROTO_METHOD_DEF.SENGOKUENBUCOLLABOPLAY, SengokuEnbuCollaboPlayReceive);
            }
            json.Add("collaboration_id", data.collaboration_id);
            json.Add("is_installed", data.is_installed);
            json_str = Json.Serialize(json);
            return SendCall(json_str, PROTO_METHOD_DEF.SENGOKUENBUCOLLABOPLAY, SengokuEnbuCollaboPlayReceive);
        }
	}
}
