/*
 * Parses and sends three server protocols (common, connect and ping) for the partial ProtoGen
 * class. Each Send method builds a request string with MiniJSON and passes it to SendCall,
 * together with the method id and the matching Receive method as the response handler. Connect and
 * ping responses arrive as newline-separated parts. The first part goes through CommonReceive, the
 * third through PopupReceive, and the second holds the call's own JSON body. Each Receive method
 * fills a fresh data object field by field and hands it to an overridable on-method, whose return
 * value becomes the method's result; the base versions return 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace proto
{
    public partial class ProtoGen
    {
        // 共通部分を受信しただけか、一連の処理が成功したか失敗したかの結果を返す.
        // - 呼出時のデータ.
        //   @ in_message       : レスポンスメッセージ文字列
        // - 戻り値.
        //   @ 0 以上.         : 内容に従った結果.
        //   @ neg             : 受信エラー.
        public int CommonReceive(string in_message)
        {
            // Here the whole string is the common part; ConnectReceive and PingReceive pass in
            // only the first newline-separated part of their responses.
            string params_json_str = in_message;
            CommonReceiveData params_json = new CommonReceiveData();

            // onCommon is still called in this case, so a subclass sees every call, but it gets an
            // object none of whose fields were read from JSON.
            if (params_json_str.Length == 0)
            {
                // No common message received (not an error)
                return onCommon(params_json);
            }

            //  json文字列を解析.
            System.Collections.IDictionary json_data;
            // The cast expects the top-level JSON value to be an object. Nothing in this method
            // returns a negative value itself, so any error code has to come from onCommon.
            json_data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(params_json_str);

            // struct CommonReceiveData

            params_json.res_code = System.Convert.ToInt32(json_data["res_code"]);

            // Numeric fields go through System.Convert, which maps a null value to 0. String
            // fields are plain casts and stay null when the value is null.
            params_json.res_str = (string)json_data["res_str"];

            // struct JSON_notification

            System.Collections.IList JSON_notification;
            // Lists are optional. When notification is null or empty, params_json.notification
            // keeps whatever the constructor gave it, so readers should not assume an array
            // exists.
            JSON_notification = (System.Collections.IList)json_data["notification"];
            if ((JSON_notification != null) && (JSON_notification.Count > 0))
            {
                // The output array is sized from the JSON count, so entry i of the result matches
                // entry i of the response.
                params_json.notification = new HomeNotificationInfo[JSON_notification.Count];

                for (int i = 0; i < JSON_notification.Count; i++)
                {
                    params_json.notification[i] = new HomeNotificationInfo();
                    System.Collections.IDictionary json_notification;
                    // Each list element is cast straight to IDictionary, so every notification
                    // entry must be a JSON object.
                    json_notification = (System.Collections.IDictionary)JSON_notification[i];

                    // struct HomeNotificationInfo

                    params_json.notification[i].is_story_main = System.Convert.ToSByte(json_notification["is_story_main"]);

                    // Flag-like fields are narrowed with ToSByte. A value outside -128..127, such
                    // as 200, makes Convert throw an OverflowException instead of wrapping.
                    params_json.notification[i].is_story_sub = System.Convert.ToSByte(json_notification["is_story_sub"]);

                    params_json.notification[i].is_story_event = System.Convert.ToSByte(json_notification["is_story_event"]);

                    params_json.notification[i].is_boss_solo = System.Convert.ToSByte(json_notification["is_boss_solo"]);

                    params_json.notification[i].is_boss_multi = System.Convert.ToSByte(json_notification["is_boss_multi"]);

                    // Read as Int16, so a count above 32767 throws during conversion rather than
                    // being stored.
                    params_json.notification[i].present_num = System.Convert.ToInt16(json_notification["present_num"]);

                    params_json.notification[i].is_present_limit = System.Convert.ToSByte(json_notification["is_present_limit"]);

                    params_json.notification[i].friend_request_num = System.Convert.ToInt16(json_notification["friend_request_num"]);

                    params_json.notification[i].friend_gacha_num = System.Convert.ToInt32(json_notification["friend_gacha_num"]);

                    // struct json_notification_JSON_events

                    System.Collections.IList JSON_notification_events;
                    // events is a nested list of plain integers, copied one by one into an int
                    // array; an absent or empty list leaves events unset.
                    JSON_notification_events = (System.Collections.IList)json_notification["events"];
                    if ((JSON_notification_events != null) && (JSON_notification_events.Count > 0))
                    {
                        params_json.notification[i].events = new int[JSON_notification_events.Count];

                        for (int j = 0; j < JSON_notification_events.Count; j++)
                        {
                            params_json.notification[i].events[j] = System.Convert.ToInt32(JSON_notification_events[j]);
                        }
                    }

                    // Read with ToInt64, so values beyond the Int32 range are kept intact.
                    params_json.notification[i].unlock_feature_flag = System.Convert.ToInt64(json_notification["unlock_feature_flag"]);

                    params_json.notification[i].is_invitecode_input = System.Convert.ToSByte(json_notification["is_invitecode_input"]);

                    params_json.notification[i].mission_new_receive = System.Convert.ToSByte(json_notification["mission_new_receive"]);

                    params_json.notification[i].mission_clear_receive = System.Convert.ToSByte(json_notification["mission_clear_receive"]);

                    params_json.notification[i].is_avatar_shop_new = System.Convert.ToSByte(json_notification["is_avatar_shop_new"]);

                    params_json.notification[i].is_gacha_new = System.Convert.ToSByte(json_notification["is_gacha_new"]);

                    params_json.notification[i].race_groupid = System.Convert.ToInt32(json_notification["race_groupid"]);

                    params_json.notification[i].is_trade_shop_new = System.Convert.ToSByte(json_notification["is_trade_shop_new"]);

                    // struct json_notification_JSON_quest_progress

                    System.Collections.IList JSON_notification_quest_progress;
                    // Each quest_progress entry is an object with questid and progress, turned
                    // into a new QuestProgress; the inner loop reuses the name j, which is scoped
                    // to this block.
                    JSON_notification_quest_progress = (System.Collections.IList)json_notification["quest_progress"];
                    if ((JSON_notification_quest_progress != null) && (JSON_notification_quest_progress.Count > 0))
                    {
                        params_json.notification[i].quest_progress = new QuestProgress[JSON_notification_quest_progress.Count];

                        for (int j = 0; j < JSON_notification_quest_progress.Count; j++)
                        {
                            params_json.notification[i].quest_progress[j] = new QuestProgress();
                            System.Collections.IDictionary json_notification_quest_progress;
                            json_notification_quest_progress = (System.Collections.IDictionary)JSON_notification_quest_progress[j];

                            // struct json_notification_quest_progress

                            params_json.notification[i].quest_progress[j].questid = System.Convert.ToInt32(json_notification_quest_progress["questid"]);

                            params_json.notification[i].quest_progress[j].progress = System.Convert.ToInt32(json_notification_quest_progress["progress"]);
                        }
                    }

                    params_json.notification[i].is_tower_new = System.Convert.ToSByte(json_notification["is_tower_new"]);

                    params_json.notification[i].challenge = System.Convert.ToInt32(json_notification["challenge"]);


                    // struct HomeNotificationInfo::JSON_PVP_RESET

                    System.Collections.IDictionary JSON_PVP_RESET;
                    // pvp_reset is indexed without a null check, so every notification entry is
                    // expected to carry a pvp_reset object for the two reads below to succeed.
                    JSON_PVP_RESET = (System.Collections.IDictionary)json_notification["pvp_reset"];

                    params_json.notification[i].pvp_reset.start_time = System.Convert.ToInt32(JSON_PVP_RESET["start_time"]);

                    params_json.notification[i].pvp_reset.end_time = System.Convert.ToInt32(JSON_PVP_RESET["end_time"]);
                }
            }

            // struct JSON_missions

            System.Collections.IList JSON_missions;
            // Missions follow the same optional-list rule as notification: null or empty leaves
            // params_json.missions unset.
            JSON_missions = (System.Collections.IList)json_data["missions"];
            if ((JSON_missions != null) && (JSON_missions.Count > 0))
            {
                params_json.missions = new MissionInfo[JSON_missions.Count];

                for (int i = 0; i < JSON_missions.Count; i++)
                {
                    params_json.missions[i] = new MissionInfo();
                    System.Collections.IDictionary json_missions;
                    json_missions = (System.Collections.IDictionary)JSON_missions[i];

                    // struct MissionInfo

                    params_json.missions[i].missionid = System.Convert.ToInt32(json_missions["missionid"]);

                    params_json.missions[i].tab_type = System.Convert.ToInt32(json_missions["tab_type"]);

                    params_json.missions[i].view_prio = System.Convert.ToInt32(json_missions["view_prio"]);

                    params_json.missions[i].title = (string)json_missions["title"];

                    params_json.missions[i].description = (string)json_missions["description"];

                    // struct json_missions_JSON_rewards

                    System.Collections.IList json_missions_rewards;
                    // Rewards are a second level of nesting inside each mission, and each reward
                    // may carry a third level, card_skill_lv.
                    json_missions_rewards = (System.Collections.IList)json_missions["rewards"];
                    if ((json_missions_rewards != null) && (json_missions_rewards.Count > 0))
                    {
                        params_json.missions[i].rewards = new RewardInfo[json_missions_rewards.Count];

                        for (int j = 0; j < json_missions_rewards.Count; j++)
                        {
                            params_json.missions[i].rewards[j] = new RewardInfo();
                            System.Collections.IDictionary json_missions_rewards2;
                            json_missions_rewards2 = (System.Collections.IDictionary)json_missions_rewards[j];

                            // struct json_missions_rewards2
                            
                            params_json.missions[i].rewards[j].type = System.Convert.ToInt32(json_missions_rewards2["type"]);
                            params_json.missions[i].rewards[j].num = System.Convert.ToInt32(json_missions_rewards2["num"]);
                            params_json.missions[i].rewards[j].reward_typeid = System.Convert.ToInt32(json_missions_rewards2["reward_typeid"]);
                            // card_lv and card_fame are narrowed to Int16, so values above 32767
                            // throw; card_love is read as Int32.
                            params_json.missions[i].rewards[j].card_lv = System.Convert.ToInt16(json_missions_rewards2["card_lv"]);
                            params_json.missions[i].rewards[j].card_fame = System.Convert.ToInt16(json_missions_rewards2["card_fame"]);
                            params_json.missions[i].rewards[j].card_love = System.Convert.ToInt32(json_missions_rewards2["card_love"]);

                            // struct json_missions_rewards2_card_skill_lv

                            System.Collections.IList json_missions_rewards2_card_skill_lv;
                            json_missions_rewards2_card_skill_lv = (System.Collections.IList)json_missions_rewards2["card_skill_lv"];
                            if ((json_missions_rewards2_card_skill_lv != null) && (json_missions_rewards2_card_skill_lv.Count > 0))
                            {
                                // Skill levels become a short array with one entry per JSON
                                // element, in order; the loop variable j2 keeps the reward index j
                                // untouched.
                                params_json.missions[i].rewards[j].card_skill_lv = new short[json_missions_rewards2_card_skill_lv.Count];

                                for (int j2 = 0; j2 < json_missions_rewards2_card_skill_lv.Count; j2++)
                                {
                                    params_json.missions[i].rewards[j].card_skill_lv[j2] = System.Convert.ToInt16(json_missions_rewards2_card_skill_lv[j2]);
                                }
                            }
                        }
                    }

                    params_json.missions[i].state = System.Convert.ToInt32(json_missions["state"]);

                    params_json.missions[i].progress_show_type = System.Convert.ToInt32(json_missions["progress_show_type"]);

                    params_json.missions[i].progress_now = System.Convert.ToInt32(json_missions["progress_now"]);

                    params_json.missions[i].progress_max = System.Convert.ToInt32(json_missions["progress_max"]);

                    params_json.missions[i].clear_limit_time = System.Convert.ToInt32(json_missions["clear_limit_time"]);

                    params_json.missions[i].open_url = (string)json_missions["open_url"];
                }
            }

            // In the common part, revision is a single integer, while ConnectReceive reads a list
            // of objects under the same key.
            params_json.revision = System.Convert.ToInt32(json_data["revision"]);

            params_json.is_appupdate = System.Convert.ToSByte(json_data["is_appupdate"]);


            params_json.res_err_action = System.Convert.ToInt32(json_data["res_err_action"]);


            params_json.res_is_del_savedata = System.Convert.ToInt32(json_data["res_is_del_savedata"]);


            // The result is whatever onCommon returns; ConnectReceive and PingReceive treat a
            // negative value as a receive error.
            return onCommon(params_json);
        }

        // 成否の結果え操作を返す継承者用メソッド.
        protected virtual int onCommon(CommonReceiveData params_json) { return 0; }

        // 共通部分を送信したか、送信失敗したかの結果を返す.
        public int CommonSend(CommonSendData params_json)
        {
            // The dictionary is only serialized in the null case below, where it yields an empty
            // JSON object.
            Dictionary<string, object> test = new Dictionary<string, object>();
            string sendStr = null;

            if (params_json == null)
            {
                //データなし
                sendStr = MiniJSON.Json.Serialize(test);
                // CommonReceive is registered as the handler for the COMMON method's response.
                return SendCall(sendStr, PROTO_METHOD_DEF.COMMON, CommonReceive);
            }

            sendStr = string.Empty;
            // When data is supplied, none of its fields are serialized and the request body is an
            // empty string.
            return SendCall(sendStr, PROTO_METHOD_DEF.COMMON, CommonReceive);
        }

        // 直では呼び出さない. ConnectSendでコールバック指定する.
        // 各レスポンスの受信処理だけを行い、サーバー接続後の共通処理や画面分岐などは行わない.
        public int ConnectReceive(string in_message)
        {


            // The response is split on newlines into common, body and popup parts. For example,
            // "C\nB" gives common "C", body "B" and an empty popup. Split always returns at least
            // one element, so buff[0] exists even for an empty message.
            string[] buff = in_message.Split('\n');
            string common_message = buff[0];
            string json_message = buff.Length > 1 ? buff[1] : string.Empty;
            string popup_message = buff.Length > 2 ? buff[2] : string.Empty;

            ConnectReceiveData params_json = new ConnectReceiveData();
            // The || chain short-circuits. CommonReceive runs first, and a negative result skips
            // PopupReceive. An empty body also ends here, after both handlers have run. In every
            // such case onConnect still receives the default object.
            if ((CommonReceive(common_message) < 0)
                || (PopupReceive(popup_message) < 0)
                || (json_message.Length == 0))
            {
                return onConnect(params_json);
            }

            // json文字列を解析.
            System.Collections.IDictionary json_data;
            // The connect body is parsed separately from the common part, so its keys never mix
            // with the common fields.
            json_data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(json_message);

            // struct ConnectReceiveData

            params_json.is_user = System.Convert.ToSByte(json_data["is_user"]);

            // struct ConnectReceiveData::push_option

            System.Collections.IDictionary JSON_push_option;
            // push_option, game_option and bonus are nested objects indexed without null checks,
            // so the body must contain all three.
            JSON_push_option = (System.Collections.IDictionary)json_data["push_option"];

            params_json.push_option.enable_flag = System.Convert.ToInt32(JSON_push_option["enable_flag"]);

            // struct ConnectReceiveData::game_option

            System.Collections.IDictionary JSON_game_option;
            JSON_game_option = (System.Collections.IDictionary)json_data["game_option"];

            params_json.game_option.enable_flag = System.Convert.ToInt32(JSON_game_option["enable_flag"]);

            // struct JSON_revision

            System.Collections.IList JSON_revision;
            // Each revision entry is an object holding a revision number and a branches string. An
            // absent or empty list leaves params_json.revision unset.
            JSON_revision = (System.Collections.IList)json_data["revision"];
            if ((JSON_revision != null) && (JSON_revision.Count > 0))
            {
                params_json.revision = new RevisionInfo[JSON_revision.Count];

                for (int i = 0; i < JSON_revision.Count; i++)
                {
                    params_json.revision[i] = new RevisionInfo();
                    System.Collections.IDictionary json_revision;
                    json_revision = (System.Collections.IDictionary)JSON_revision[i];

                    // struct json_revision

                    params_json.revision[i].revision = System.Convert.ToInt32(json_revision["revision"]);

                    params_json.revision[i].branches = (string)json_revision["branches"];
                }
            }

            // These values are read as Int64, keeping anything beyond the Int32 range.
            params_json.navi_unlock_flag = System.Convert.ToInt64(json_data["navi_unlock_flag"]);

            params_json.cl_behavior_flag = System.Convert.ToInt64(json_data["cl_behavior_flag"]);

            params_json.tutorial_flag = System.Convert.ToInt64(json_data["tutorial_flag"]);

            params_json.is_multidevice_share = System.Convert.ToSByte(json_data["is_multidevice_share"]);

            // struct ConnectReceiveData::bonus

            System.Collections.IDictionary JSON_bonus;
            JSON_bonus = (System.Collections.IDictionary)json_data["bonus"];

            params_json.bonus.bonus_end_time = System.Convert.ToInt32(JSON_bonus["bonus_end_time"]);

            params_json.bonus.present_end_time = System.Convert.ToInt32(JSON_bonus["present_end_time"]);

            // info_url is a plain cast, so it stays null when the value is null.
            params_json.bonus.info_url = (string)JSON_bonus["info_url"];


            // Both the full parse and the early exit above end in onConnect, so an override sees
            // every connect response.
            return onConnect(params_json);
        }

        // 成否の結果え操作を返す継承者用メソッド.
        protected virtual int onConnect(ConnectReceiveData params_json) { return 0; }

        /// <summary>
        /// Sends the CONNECT request with ConnectReceive as the response handler. As in CommonSend,
        /// null sends an empty JSON object, and a non-null argument contributes no fields, leaving
        /// an empty string as the body.
        /// </summary>
        public int ConnectSend(ConnectSendData params_json)
        {
            Dictionary<string, object> test = new Dictionary<string, object>();
            string sendStr = null;

            if (params_json == null)
            {
                //データなし
                sendStr = MiniJSON.Json.Serialize(test);
                return SendCall(sendStr, PROTO_METHOD_DEF.CONNECT, ConnectReceive);
            }

            sendStr = string.Empty;
            return SendCall(sendStr, PROTO_METHOD_DEF.CONNECT, ConnectReceive);
        }

        // 直では呼び出さない. PingSendでコールバック指定する.
        // 各レスポンスの受信処理だけを行い、サーバー接続後の共通処理や画面分岐などは行わない.
        public int PingReceive(string in_message)
        {


            // Ping responses use the same three-part newline layout as connect, with the same
            // defaults when the body or popup part is missing.
            string[] buff = in_message.Split('\n');
            string common_message = buff[0];
            string json_message = buff.Length > 1 ? buff[1] : string.Empty;
            string popup_message = buff.Length > 2 ? buff[2] : string.Empty;

            PingReceiveData params_json = new PingReceiveData();
            // A negative common or popup result, or an empty body, ends in onPing with stamp left
            // at its default value.
            if ((CommonReceive(common_message) < 0)
                || (PopupReceive(popup_message) < 0)
                || (json_message.Length == 0))
            {
                return onPing(params_json);
            }

            // json文字列を解析.
            System.Collections.IDictionary json_data;
            // The ping body is expected to be a JSON object whose only field read here is stamp.
            json_data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(json_message);

            // struct PingReceiveData

            params_json.stamp = System.Convert.ToInt32(json_data["stamp"]);

            // onPing's return value becomes the result of PingReceive for every response, parsed
            // or not.
            return onPing(params_json);
        }

        // 成否の結果え操作を返す継承者用メソッド.
        protected virtual int onPing(PingReceiveData params_json) { return 0; }

        /// <summary>
        /// Unlike CommonSend and ConnectSend, PingSend puts the argument's content into the
        /// request.
        /// </summary>
        public int PingSend(PingSendData params_json)
        {
            Dictionary<string, object> test = new Dictionary<string, object>();
            string sendStr = null;

            if (params_json == null)
            {
                //データなし
                sendStr = MiniJSON.Json.Serialize(test);
                // Null still produces a request, with an empty JSON object as the body and
                // PingReceive as the handler.
                return SendCall(sendStr, PROTO_METHOD_DEF.PING, PingReceive);
            }

            // For a stamp of 5, the serialized body below becomes {"stamp":5}.
            test.Add("stamp", params_json.stamp);



            // MiniJSON turns the one-entry dictionary into the JSON object that SendCall sends for
            // the PING method.
            sendStr = MiniJSON.Json.Serialize(test);
            return SendCall(sendStr, PROTO_METHOD_DEF.PING, PingReceive);
        }
    }
}
