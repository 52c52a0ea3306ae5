/*
 * Sends four server requests and decodes the responses to three of them into typed receive-data
 * objects. Each Send method builds a JSON body from its argument and passes it to SendCall with a
 * method id and the matching Receive method as the response callback. Each Receive method splits
 * the raw response into a common line, a data line and a popup line, and runs CommonReceive and
 * then PopupReceive. When those succeed and data is present, it walks the parsed JSON into nested
 * arrays. It always finishes by calling an overridable on-hook and returns that hook's int, so a
 * subclass consumes results by overriding the hooks, whose defaults return 0.
 */
using System;
using System.Collections.Generic;

namespace proto
{
    public partial class ProtoGen
    {
        /* Send要求 */
        public int TeamBattleRecommendDeckShowSend(TeamBattleRecommendDeckShowSendData pData)
        {
            // reqMsg gets no entries in this method and is only serialized on the null branch.
            Dictionary<String, object> reqMsg = new Dictionary<String, object>();
            /* JSONの作成 */
            /* 送信 */
            String SendMsg = null;
            // With a null pData the body is the serialized empty dictionary, an empty JSON object.
            // With any non-null pData the body is an empty string, because the send data supplies
            // no fields.
            if( pData == null )
            {
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                // The callback passed here is invoked on the response, and SendCall's int result
                // becomes this method's result.
                return SendCall(SendMsg, PROTO_METHOD_DEF.TEAMBATTLERECOMMENDDECKSHOW, TeamBattleRecommendDeckShowReceive);
            }
            else
            {
                /* 引数がなかったらbodyを生成しない */
                SendMsg = string.Empty;
                return SendCall(SendMsg, PROTO_METHOD_DEF.TEAMBATTLERECOMMENDDECKSHOW, TeamBattleRecommendDeckShowReceive);
            }
        }
        /* Splitを使ってメッセージ分割 */
        public int TeamBattleScoreRewardLineupReceive(String recvmsg)
        {
            // The response is newline-delimited: line one is the common status, line two the JSON
            // payload, line three popup data, and missing lines become empty strings. For example,
            // "S\n{...}" gives resData "{...}" and resPopup "".
            String[] dataArray = recvmsg.Split('\n');
            String resCommon = dataArray[0];
            String resData = (dataArray.Length > 1) ? dataArray[1] : String.Empty;
            String resPopup = (dataArray.Length > 2) ? dataArray[2] : String.Empty;
            // The object is created before the checks so the hook always gets an instance; on
            // failure its fields keep their defaults.
            TeamBattleScoreRewardLineupReceiveData receiveData = new TeamBattleScoreRewardLineupReceiveData();
            // The || short-circuits, so PopupReceive runs only if CommonReceive is not negative,
            // and the payload length is checked only after both pass. Any failure skips parsing
            // entirely.
            if( CommonReceive(resCommon) < 0 || PopupReceive(resPopup) < 0 || resData.Length == 0 )
            {
                return onTeamBattleScoreRewardLineup(receiveData);
            }
            else
            {
                /* Jsonのパース */
                System.Collections.IDictionary jsonParseObj = (System.Collections.IDictionary) MiniJSON.Json.Deserialize(resData);
                // Convert.ToInt64 accepts whichever numeric type the parser produced, and a null
                // value converts to 0.
                receiveData.high_score = Convert.ToInt64(jsonParseObj["high_score"]);
                System.Collections.IList rewardsData = (System.Collections.IList) jsonParseObj["rewards"];
                // An absent or empty list leaves rewards at its default instead of a zero-length
                // array, so hook code must handle that.
                if( rewardsData != null && rewardsData.Count > 0 )
                {
                    receiveData.rewards = new TeamBattleScoreRewardInfo[rewardsData.Count];
                    for(int i=0;i<rewardsData.Count;i++)
                    {
                        receiveData.rewards[i] = new TeamBattleScoreRewardInfo();
                        System.Collections.IDictionary rewardsParams = (System.Collections.IDictionary) rewardsData[i];
                        receiveData.rewards[i].grade = Convert.ToInt32(rewardsParams["grade"]);
                        receiveData.rewards[i].score = Convert.ToInt64(rewardsParams["score"]);
                        // Here "reward" is a list of entries, while inside each entry the same key
                        // holds a single object, read below as reward_rewardParams.
                        System.Collections.IList rewardData = (System.Collections.IList) rewardsParams["reward"];
                        if( rewardData != null && rewardData.Count > 0 )
                        {
                            receiveData.rewards[i].reward = new TeamBattleScoreReward[rewardData.Count];
                            for(int t=0;t<rewardData.Count;t++)
                            {
                                receiveData.rewards[i].reward[t] = new TeamBattleScoreReward();
                                System.Collections.IDictionary rewardParams = (System.Collections.IDictionary) rewardData[t];
                                // Convert.ToSByte throws OverflowException outside -128..127, so
                                // flag values like 0 or 1 convert but a larger number aborts the
                                // whole parse.
                                receiveData.rewards[i].reward[t].is_fixed = Convert.ToSByte(rewardParams["is_fixed"]);
                                receiveData.rewards[i].reward[t].is_new = Convert.ToSByte(rewardParams["is_new"]);
                                System.Collections.IDictionary reward_rewardParams = (System.Collections.IDictionary) rewardParams["reward"];
                                receiveData.rewards[i].reward[t].reward.type = Convert.ToInt32(reward_rewardParams["type"]);
                                receiveData.rewards[i].reward[t].reward.num = Convert.ToInt32(reward_rewardParams["num"]);
                                receiveData.rewards[i].reward[t].reward.reward_typeid = Convert.ToInt32(reward_rewardParams["reward_typeid"]);
                                // card_lv and card_fame are narrowed with Convert.ToInt16, which
                                // throws for values beyond -32768..32767, while card_love stays
                                // int.
                                receiveData.rewards[i].reward[t].reward.card_lv = Convert.ToInt16(reward_rewardParams["card_lv"]);
                                receiveData.rewards[i].reward[t].reward.card_fame = Convert.ToInt16(reward_rewardParams["card_fame"]);
                                receiveData.rewards[i].reward[t].reward.card_love = Convert.ToInt32(reward_rewardParams["card_love"]);
                                System.Collections.IList card_skill_lvData = (System.Collections.IList) reward_rewardParams["card_skill_lv"];
                                // The short array is sized to the list, e.g. [3,1,2] becomes
                                // short[3] holding 3, 1, 2. An empty or missing list leaves
                                // card_skill_lv at its default.
                                if( card_skill_lvData != null && card_skill_lvData.Count > 0 )
                                {
                                    receiveData.rewards[i].reward[t].reward.card_skill_lv = new short[card_skill_lvData.Count];
                                    for(int u=0;u<card_skill_lvData.Count;u++)
                                    {
                                        receiveData.rewards[i].reward[t].reward.card_skill_lv[u] = Convert.ToInt16(card_skill_lvData[u]);
                                    }
                                }
                            }
                        }
                    }
                }
                // The hook's return value is returned to whoever dispatched the response.
                return onTeamBattleScoreRewardLineup(receiveData);
            }
        }
        /* 受信時に呼ばれるメソッド */
        protected virtual int onTeamBattleScoreRewardLineup(TeamBattleScoreRewardLineupReceiveData a) { return 0; }
        /* Send要求 */
        public int TeamBattleScoreRewardLineupSend(TeamBattleScoreRewardLineupSendData pData)
        {
            Dictionary<String, object> reqMsg = new Dictionary<String, object>();
            /* JSONの作成 */
            /* 送信 */
            String SendMsg = null;
            // A null pData sends an empty JSON object with no bossid key.
            if( pData == null )
            {
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                return SendCall(SendMsg, PROTO_METHOD_DEF.TEAMBATTLESCOREREWARDLINEUP, TeamBattleScoreRewardLineupReceive);
            }
            else
            {
                // bossid is the only request field, so bossid 5 serializes to {"bossid":5}.
                reqMsg.Add("bossid", pData.bossid);
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                return SendCall(SendMsg, PROTO_METHOD_DEF.TEAMBATTLESCOREREWARDLINEUP, TeamBattleScoreRewardLineupReceive);
            }
        }
        /* Splitを使ってメッセージ分割 */
        public int StoryMainShowReceive(String recvmsg)
        {
            // The same three-line layout is assumed as in the other receive methods.
            String[] dataArray = recvmsg.Split('\n');
            String resCommon = dataArray[0];
            String resData = (dataArray.Length > 1) ? dataArray[1] : String.Empty;
            String resPopup = (dataArray.Length > 2) ? dataArray[2] : String.Empty;
            StoryMainShowReceiveData receiveData = new StoryMainShowReceiveData();
            // The same gate applies: on any failure the hook receives an object with parts at its
            // default.
            if( CommonReceive(resCommon) < 0 || PopupReceive(resPopup) < 0 || resData.Length == 0 )
            {
                return onStoryMainShow(receiveData);
            }
            else
            {
                /* Jsonのパース */
                System.Collections.IDictionary jsonParseObj = (System.Collections.IDictionary) MiniJSON.Json.Deserialize(resData);
                // The data nests three levels, parts then sections then stories, and each level's
                // array is allocated only when its list is non-null and non-empty.
                System.Collections.IList partsData = (System.Collections.IList) jsonParseObj["parts"];
                if( partsData != null && partsData.Count > 0 )
                {
                    receiveData.parts = new StoryMainPartInfo[partsData.Count];
                    for(int i=0;i<partsData.Count;i++)
                    {
                        receiveData.parts[i] = new StoryMainPartInfo();
                        System.Collections.IDictionary partsParams = (System.Collections.IDictionary) partsData[i];
                        receiveData.parts[i].story_main_partid = Convert.ToInt32(partsParams["story_main_partid"]);
                        // A direct String cast keeps a null as null but throws
                        // InvalidCastException if the value is not a string.
                        receiveData.parts[i].name = (String) partsParams["name"];
                        System.Collections.IList sectionsData = (System.Collections.IList) partsParams["sections"];
                        if( sectionsData != null && sectionsData.Count > 0 )
                        {
                            receiveData.parts[i].sections = new StoryMainSectionInfo[sectionsData.Count];
                            for(int t=0;t<sectionsData.Count;t++)
                            {
                                receiveData.parts[i].sections[t] = new StoryMainSectionInfo();
                                System.Collections.IDictionary sectionsParams = (System.Collections.IDictionary) sectionsData[t];
                                receiveData.parts[i].sections[t].story_main_sectionid = Convert.ToInt32(sectionsParams["story_main_sectionid"]);
                                receiveData.parts[i].sections[t].section_title = (String) sectionsParams["section_title"];
                                System.Collections.IList storiesData = (System.Collections.IList) sectionsParams["stories"];
                                if( storiesData != null && storiesData.Count > 0 )
                                {
                                    receiveData.parts[i].sections[t].stories = new StoryMainInfo[storiesData.Count];
                                    for(int u=0;u<storiesData.Count;u++)
                                    {
                                        receiveData.parts[i].sections[t].stories[u] = new StoryMainInfo();
                                        System.Collections.IDictionary storiesParams = (System.Collections.IDictionary) storiesData[u];
                                        receiveData.parts[i].sections[t].stories[u].story_mainid = Convert.ToInt32(storiesParams["story_mainid"]);
                                        // state_flag and reward_type_flag are copied as plain
                                        // ints; no interpretation happens here.
                                        receiveData.parts[i].sections[t].stories[u].state_flag = Convert.ToInt32(storiesParams["state_flag"]);
                                        receiveData.parts[i].sections[t].stories[u].title = (String) storiesParams["title"];
                                        receiveData.parts[i].sections[t].stories[u].unlock_text = (String) storiesParams["unlock_text"];
                                        receiveData.parts[i].sections[t].stories[u].reward_type_flag = Convert.ToInt32(storiesParams["reward_type_flag"]);
                                    }
                                }
                            }
                        }
                    }
                }
                // Parsed data goes to the overridable hook, whose result this method returns.
                return onStoryMainShow(receiveData);
            }
        }
        /* 受信時に呼ばれるメソッド */
        protected virtual int onStoryMainShow(StoryMainShowReceiveData a) { return 0; }
        /* Send要求 */
        public int StoryMainShowSend(StoryMainShowSendData pData)
        {
            Dictionary<String, object> reqMsg = new Dictionary<String, object>();
            /* JSONの作成 */
            /* 送信 */
            String SendMsg = null;
            // As in the other no-field sends, null yields an empty JSON object, and a non-null
            // argument yields an empty body.
            if( pData == null )
            {
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                return SendCall(SendMsg, PROTO_METHOD_DEF.STORYMAINSHOW, StoryMainShowReceive);
            }
            else
            {
                /* 引数がなかったらbodyを生成しない */
                SendMsg = string.Empty;
                return SendCall(SendMsg, PROTO_METHOD_DEF.STORYMAINSHOW, StoryMainShowReceive);
            }
        }
        /* Splitを使ってメッセージ分割 */
        public int StoryMainStartReceive(String recvmsg)
        {
            String[] dataArray = recvmsg.Split('\n');
            String resCommon = dataArray[0];
            String resData = (dataArray.Length > 1) ? dataArray[1] : String.Empty;
            String resPopup = (dataArray.Length > 2) ? dataArray[2] : String.Empty;
            StoryMainStartReceiveData receiveData = new StoryMainStartReceiveData();
            // On failure the hook receives an object whose six integer fields keep their defaults.
            if( CommonReceive(resCommon) < 0 || PopupReceive(resPopup) < 0 || resData.Length == 0 )
            {
                return onStoryMainStart(receiveData);
            }
            else
            {
                /* Jsonのパース */
                System.Collections.IDictionary jsonParseObj = (System.Collections.IDictionary) MiniJSON.Json.Deserialize(resData);
                // These six top-level values are flat ints; a null value converts to 0 through
                // Convert.ToInt32 instead of throwing.
                receiveData.seed = Convert.ToInt32(jsonParseObj["seed"]);
                receiveData.hp = Convert.ToInt32(jsonParseObj["hp"]);
                receiveData.hp_max = Convert.ToInt32(jsonParseObj["hp_max"]);
                receiveData.cost_initial = Convert.ToInt32(jsonParseObj["cost_initial"]);
                receiveData.burst_gauge_initial = Convert.ToInt32(jsonParseObj["burst_gauge_initial"]);
                receiveData.hold_max = Convert.ToInt32(jsonParseObj["hold_max"]);
                return onStoryMainStart(receiveData);
            }
        }
        /* 受信時に呼ばれるメソッド */
        protected virtual int onStoryMainStart(StoryMainStartReceiveData a) { return 0; }
        /* Send要求 */
        public int StoryMainStartSend(StoryMainStartSendData pData)
        {
            Dictionary<String, object> reqMsg = new Dictionary<String, object>();
            /* JSONの作成 */
            /* 送信 */
            String SendMsg = null;
            // A null pData sends an empty JSON object without story_mainid.
            if( pData == null )
            {
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                return SendCall(SendMsg, PROTO_METHOD_DEF.STORYMAINSTART, StoryMainStartReceive);
            }
            else
            {
                // story_mainid is the only request field; for example, id 12 serializes to
                // {"story_mainid":12}.
                reqMsg.Add("story_mainid", pData.story_mainid);
                SendMsg = MiniJSON.Json.Serialize(reqMsg);
                return SendCall(SendMsg, PROTO_METHOD_DEF.STORYMAINSTART, StoryMainStartReceive);
            }
        }
    }
}
