/*
 * Builds JSON requests for the mission, user-buff and tutorial server methods and turns their
 * newline-separated replies into typed data. Each Send method fills a string-keyed dictionary and
 * serializes it with MiniJSON. It then passes the text to SendCall with a PROTO_METHOD_DEF
 * constant and a ProtoRecvFunc delegate, so the reply reaches the matching Receive method. Each
 * Receive method here runs CommonReceive and then PopupReceive before it parses any result JSON.
 * The result goes to a protected virtual on-hook, which returns 0 unless a subclass overrides it,
 * and the hook's value becomes the Receive method's return value.
 */
namespace proto
{
    public partial class ProtoGen
    {
        /// <summary>
        /// Sends the buff id under the key "user_buff_id" and routes the reply to
        /// UserBuffExecReceive through the delegate; the int returned is whatever SendCall returns.
        /// </summary>
        public int UserBuffExecSend(UserBuffExecSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            // A null argument still sends a request: the empty dictionary serializes to "{}", so
            // the same server method is called with no parameters rather than the call being
            // skipped.
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.USERBUFFEXEC, new ProtoRecvFunc(UserBuffExecReceive));
            }
            dic.Add("user_buff_id", _Data.user_buff_id);
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.USERBUFFEXEC, new ProtoRecvFunc(UserBuffExecReceive));
        }

        /// <summary>
        /// Parses the reply to MissionShowSend into a MissionShowReceiveData and hands it to
        /// onMissionShow. Every exit path calls the hook exactly once, so a subclass learns that
        /// the reply arrived even when parsing is skipped.
        /// </summary>
        public int MissionShowReceive(string _Param)
        {
            // The reply is one string whose segments are separated by '\n': index 0 is the common
            // part, 1 the JSON result and 2 the popup text. For example "C\n{\"missions\":[]}\nP"
            // splits into three parts, while a bare "C" gives one part.
            var data = _Param.Split('\n');
            var commonParam = data[0];
            // Split on a non-null string returns at least one element, so data[0] always exists.
            // The length checks make the result and popup segments fall back to the empty string
            // instead of indexing past the array.
            var resultParam = (data.Length > 1) ? data[1] : string.Empty;
            var popupStr = (data.Length > 2) ? data[2] : string.Empty;

            var receiveData = new MissionShowReceiveData();
            // Order matters here because of short-circuiting: a negative CommonReceive result
            // stops PopupReceive from running at all. An empty result segment ends here after both
            // checks have run. In every early case the hook gets a new object whose array is still
            // null, so subscribers must read null missions as "nothing parsed".
            if ((CommonReceive(commonParam) < 0) || (PopupReceive(popupStr) < 0) || (resultParam.Length == 0))
            {
                return  onMissionShow(receiveData);
            }
            // The result segment is expected to hold a JSON object; its members are read through
            // the non-generic IDictionary and IList views that these casts give.
            var receiveResult = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultParam);
            // The "missions" array is copied only when present and non-empty. An empty JSON array
            // leaves receiveData.missions null, not a zero-length array, which is the same outcome
            // as a missing key.
            var dic = (System.Collections.IList)receiveResult["missions"];
            if (dic != null && dic.Count > 0)
            {
                // The output array is sized from the JSON list, so element i of missions matches
                // element i of the server list and the order is kept.
                receiveData.missions = new MissionInfo[dic.Count];
                for (var i = 0; i < dic.Count; ++i)
                {
                    receiveData.missions[i] = new MissionInfo();
                    var dimissions = (System.Collections.IDictionary)dic[i];
                    // Numeric fields go through Convert.ToInt32, which turns a null value into 0
                    // and throws OverflowException for a number outside the int range. An
                    // exception here aborts the whole parse, so the hook is not called for that
                    // reply.
                    receiveData.missions[i].missionid = System.Convert.ToInt32(dimissions["missionid"]);
                    receiveData.missions[i].tab_type = System.Convert.ToInt32(dimissions["tab_type"]);
                    receiveData.missions[i].view_prio = System.Convert.ToInt32(dimissions["view_prio"]);
                    // Text fields are cast directly, so a JSON null stays null, while a non-string
                    // value would make the cast throw InvalidCastException.
                    receiveData.missions[i].title = (string)dimissions["title"];
                    receiveData.missions[i].description = (string)dimissions["description"];
                    var direwards = (System.Collections.IList)dimissions["rewards"];
                    // Rewards follow the same rule as missions: an absent or empty list leaves
                    // rewards null, and each RewardInfo is built in list order.
                    if (direwards != null && direwards.Count > 0)
                    {
                        receiveData.missions[i].rewards = new RewardInfo[direwards.Count];
                        for (var n1 = 0; n1 < direwards.Count; ++n1)
                        {
                            receiveData.missions[i].rewards[n1] = new RewardInfo();
                            var direward = (System.Collections.IDictionary)direwards[n1];
                            receiveData.missions[i].rewards[n1].type = System.Convert.ToInt32(direward["type"]);
                            receiveData.missions[i].rewards[n1].num = System.Convert.ToInt32(direward["num"]);
                            receiveData.missions[i].rewards[n1].reward_typeid = System.Convert.ToInt32(direward["reward_typeid"]);
                            // card_lv and card_fame are narrowed to short with Convert.ToInt16, so
                            // 32767 is the largest value that fits and 40000 throws
                            // OverflowException; card_love stays an int.
                            receiveData.missions[i].rewards[n1].card_lv = System.Convert.ToInt16(direward["card_lv"]);
                            receiveData.missions[i].rewards[n1].card_fame = System.Convert.ToInt16(direward["card_fame"]);
                            receiveData.missions[i].rewards[n1].card_love = System.Convert.ToInt32(direward["card_love"]);
                            // Skill levels become a short array with one entry per JSON element in
                            // the same order, so [1,3,2] gives {1,3,2}. An empty list again leaves
                            // the field null.
                            var dicard_skill_lv = (System.Collections.IList)direward["card_skill_lv"];
                            if (dicard_skill_lv != null && dicard_skill_lv.Count > 0)
                            {
                                receiveData.missions[i].rewards[n1].card_skill_lv = new short[dicard_skill_lv.Count];
                                for (var n2 = 0; n2 < dicard_skill_lv.Count; ++n2)
                                {
                                    receiveData.missions[i].rewards[n1].card_skill_lv[n2] = System.Convert.ToInt16(dicard_skill_lv[n2]);
                                }
                            }
                        }
                    }
                    // The remaining mission fields are read after the reward block; progress_now
                    // and progress_max are copied exactly as sent, and nothing here relates one to
                    // the other.
                    receiveData.missions[i].state = System.Convert.ToInt32(dimissions["state"]);
                    receiveData.missions[i].progress_show_type = System.Convert.ToInt32(dimissions["progress_show_type"]);
                    receiveData.missions[i].progress_now = System.Convert.ToInt32(dimissions["progress_now"]);
                    receiveData.missions[i].progress_max = System.Convert.ToInt32(dimissions["progress_max"]);
                    receiveData.missions[i].clear_limit_time = System.Convert.ToInt32(dimissions["clear_limit_time"]);
                    receiveData.missions[i].open_url = (string)dimissions["open_url"];
                }
            }
            // On the success path the hook receives the filled object, and its return value
            // becomes this method's return value.
            return onMissionShow(receiveData);
        }
        /// <summary>
        /// The default hook ignores the data and returns 0; a subclass overrides it to consume the
        /// mission list.
        /// </summary>
        protected virtual int onMissionShow(MissionShowReceiveData _Data) {return 0;}

        /// <summary>
        /// Requests the mission list, passing the is_reward value from the send data; the reply is
        /// routed to MissionShowReceive.
        /// </summary>
        public int MissionShowSend(MissionShowSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.MISSIONSHOW, new ProtoRecvFunc(MissionShowReceive));
            }
            dic.Add("is_reward", _Data.is_reward);
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.MISSIONSHOW, new ProtoRecvFunc(MissionShowReceive));
        }

        /// <summary>
        /// Parses the reply to MissionRewardSend. The result object carries two independent mission
        /// lists, reward_missions and receive_missions, and each is parsed with the same
        /// per-mission and per-reward rules as MissionShowReceive.
        /// </summary>
        public int MissionRewardReceive(string _Param)
        {
            var data = _Param.Split('\n');
            var commonParam = data[0];
            var resultParam = (data.Length > 1) ? data[1] : string.Empty;
            var popupStr = (data.Length > 2) ? data[2] : string.Empty;

            var receiveData = new MissionRewardReceiveData();
            if ((CommonReceive(commonParam) < 0) || (PopupReceive(popupStr) < 0) || (resultParam.Length == 0))
            {
                return  onMissionReward(receiveData);
            }
            var receiveResult = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultParam);
            // The first list fills reward_missions. If it is absent or empty, that array stays
            // null, while receive_missions can still be filled below because neither list depends
            // on the other.
            var dic = (System.Collections.IList)receiveResult["reward_missions"];
            if (dic != null && dic.Count > 0)
            {
                receiveData.reward_missions = new MissionInfo[dic.Count];
                for (var i = 0; i < dic.Count; ++i)
                {
                    receiveData.reward_missions[i] = new MissionInfo();
                    var direward_missions = (System.Collections.IDictionary)dic[i];
                    receiveData.reward_missions[i].missionid = System.Convert.ToInt32(direward_missions["missionid"]);
                    receiveData.reward_missions[i].tab_type = System.Convert.ToInt32(direward_missions["tab_type"]);
                    receiveData.reward_missions[i].view_prio = System.Convert.ToInt32(direward_missions["view_prio"]);
                    receiveData.reward_missions[i].title = (string)direward_missions["title"];
                    receiveData.reward_missions[i].description = (string)direward_missions["description"];
                    var direwards = (System.Collections.IList)direward_missions["rewards"];
                    if (direwards != null && direwards.Count > 0)
                    {
                        receiveData.reward_missions[i].rewards = new RewardInfo[direwards.Count];
                        for (var n1 = 0; n1 < direwards.Count; ++n1)
                        {
                            receiveData.reward_missions[i].rewards[n1] = new RewardInfo();
                            var direward = (System.Collections.IDictionary)direwards[n1];
                            receiveData.reward_missions[i].rewards[n1].type = System.Convert.ToInt32(direward["type"]);
                            receiveData.reward_missions[i].rewards[n1].num = System.Convert.ToInt32(direward["num"]);
                            receiveData.reward_missions[i].rewards[n1].reward_typeid = System.Convert.ToInt32(direward["reward_typeid"]);
                            receiveData.reward_missions[i].rewards[n1].card_lv = System.Convert.ToInt16(direward["card_lv"]);
                            receiveData.reward_missions[i].rewards[n1].card_fame = System.Convert.ToInt16(direward["card_fame"]);
                            receiveData.reward_missions[i].rewards[n1].card_love = System.Convert.ToInt32(direward["card_love"]);
                            var dicard_skill_lv = (System.Collections.IList)direward["card_skill_lv"];
                            if (dicard_skill_lv != null && dicard_skill_lv.Count > 0)
                            {
                                receiveData.reward_missions[i].rewards[n1].card_skill_lv = new short[dicard_skill_lv.Count];
                                for (var n2 = 0; n2 < dicard_skill_lv.Count; ++n2)
                                {
                                    receiveData.reward_missions[i].rewards[n1].card_skill_lv[n2] = System.Convert.ToInt16(dicard_skill_lv[n2]);
                                }
                            }
                        }
                    }
                    receiveData.reward_missions[i].state = System.Convert.ToInt32(direward_missions["state"]);
                    receiveData.reward_missions[i].progress_show_type = System.Convert.ToInt32(direward_missions["progress_show_type"]);
                    receiveData.reward_missions[i].progress_now = System.Convert.ToInt32(direward_missions["progress_now"]);
                    receiveData.reward_missions[i].progress_max = System.Convert.ToInt32(direward_missions["progress_max"]);
                    receiveData.reward_missions[i].clear_limit_time = System.Convert.ToInt32(direward_missions["clear_limit_time"]);
                    receiveData.reward_missions[i].open_url = (string)direward_missions["open_url"];
                }
            }
            // The second list is read from the same decoded object and fills receive_missions; its
            // loop index restarts at 0, independent of the loop above.
            var diclap = (System.Collections.IList)receiveResult["receive_missions"];
            if (diclap != null && diclap.Count > 0)
            {
                receiveData.receive_missions = new MissionInfo[diclap.Count];
                for (var i = 0; i < diclap.Count; ++i)
                {
                    receiveData.receive_missions[i] = new MissionInfo();
                    var direceive_missions = (System.Collections.IDictionary)diclap[i];
                    receiveData.receive_missions[i].missionid = System.Convert.ToInt32(direceive_missions["missionid"]);
                    receiveData.receive_missions[i].tab_type = System.Convert.ToInt32(direceive_missions["tab_type"]);
                    receiveData.receive_missions[i].view_prio = System.Convert.ToInt32(direceive_missions["view_prio"]);
                    receiveData.receive_missions[i].title = (string)direceive_missions["title"];
                    receiveData.receive_missions[i].description = (string)direceive_missions["description"];
                    var direwards = (System.Collections.IList)direceive_missions["rewards"];
                    if (direwards != null && direwards.Count > 0)
                    {
                        receiveData.receive_missions[i].rewards = new RewardInfo[direwards.Count];
                        for (var n1 = 0; n1 < direwards.Count; ++n1)
                        {
                            receiveData.receive_missions[i].rewards[n1] = new RewardInfo();
                            var direward = (System.Collections.IDictionary)direwards[n1];
                            receiveData.receive_missions[i].rewards[n1].type = System.Convert.ToInt32(direward["type"]);
                            receiveData.receive_missions[i].rewards[n1].num = System.Convert.ToInt32(direward["num"]);
                            receiveData.receive_missions[i].rewards[n1].reward_typeid = System.Convert.ToInt32(direward["reward_typeid"]);
                            receiveData.receive_missions[i].rewards[n1].card_lv = System.Convert.ToInt16(direward["card_lv"]);
                            receiveData.receive_missions[i].rewards[n1].card_fame = System.Convert.ToInt16(direward["card_fame"]);
                            receiveData.receive_missions[i].rewards[n1].card_love = System.Convert.ToInt32(direward["card_love"]);
                            var dicard_skill_lv = (System.Collections.IList)direward["card_skill_lv"];
                            if (dicard_skill_lv != null && dicard_skill_lv.Count > 0)
                            {
                                receiveData.receive_missions[i].rewards[n1].card_skill_lv = new short[dicard_skill_lv.Count];
                                for (var n2 = 0; n2 < dicard_skill_lv.Count; ++n2)
                                {
                                    receiveData.receive_missions[i].rewards[n1].card_skill_lv[n2] = System.Convert.ToInt16(dicard_skill_lv[n2]);
                                }
                            }
                        }
                    }
                    receiveData.receive_missions[i].state = System.Convert.ToInt32(direceive_missions["state"]);
                    receiveData.receive_missions[i].progress_show_type = System.Convert.ToInt32(direceive_missions["progress_show_type"]);
                    receiveData.receive_missions[i].progress_now = System.Convert.ToInt32(direceive_missions["progress_now"]);
                    receiveData.receive_missions[i].progress_max = System.Convert.ToInt32(direceive_missions["progress_max"]);
                    receiveData.receive_missions[i].clear_limit_time = System.Convert.ToInt32(direceive_missions["clear_limit_time"]);
                    receiveData.receive_missions[i].open_url = (string)direceive_missions["open_url"];
                }
            }
            // Both arrays may be null together, for example when the result segment is "{}", so a
            // hook cannot assume either one exists.
            return onMissionReward(receiveData);
        }
        /// <summary>
        /// The default hook returns 0 without reading the data.
        /// </summary>
        protected virtual int onMissionReward(MissionRewardReceiveData _Data) {return 0;}

        /// <summary>
        /// Sends the mission ids to claim rewards for; the reply is handled by
        /// MissionRewardReceive.
        /// </summary>
        public int MissionRewardSend(MissionRewardSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.MISSIONREWARD, new ProtoRecvFunc(MissionRewardReceive));
            }
            // The "missionids" key is added only for a non-empty array. A null array and a
            // zero-length array therefore both serialize to "{}", the same body as passing null
            // send data.
            if (_Data.missionids != null && _Data.missionids.Length > 0)
            {
                // The list goes into the dictionary before it is filled. This works because the
                // dictionary holds a reference to the list and serialization happens only after
                // the loop. For ids {3, 7} the body becomes {"missionids":[3,7]}.
                var missionids = new System.Collections.Generic.List<int>(_Data.missionids.Length);
                dic.Add("missionids", missionids);
                for (var i = 0; i < _Data.missionids.Length; ++i)
                {
                    missionids.Add(_Data.missionids[i]);
                }
            }
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.MISSIONREWARD, new ProtoRecvFunc(MissionRewardReceive));
        }

        /// <summary>
        /// Parses the reply to MissionURLOpenSend. Changed missions come back under "upd_missions"
        /// and are parsed with the same field rules as the mission list in MissionShowReceive.
        /// </summary>
        public int MissionURLOpenReceive(string _Param)
        {
            var data = _Param.Split('\n');
            var commonParam = data[0];
            var resultParam = (data.Length > 1) ? data[1] : string.Empty;
            var popupStr = (data.Length > 2) ? data[2] : string.Empty;

            var receiveData = new MissionURLOpenReceiveData();
            if ((CommonReceive(commonParam) < 0) || (PopupReceive(popupStr) < 0) || (resultParam.Length == 0))
            {
                return  onMissionURLOpen(receiveData);
            }
            var receiveResult = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultParam);
            // Only "upd_missions" is read from the result object, and any other keys in it are
            // ignored.
            var dic = (System.Collections.IList)receiveResult["upd_missions"];
            if (dic != null && dic.Count > 0)
            {
                receiveData.upd_missions = new MissionInfo[dic.Count];
                for (var i = 0; i < dic.Count; ++i)
                {
                    receiveData.upd_missions[i] = new MissionInfo();
                    var dimissions = (System.Collections.IDictionary)dic[i];
                    receiveData.upd_missions[i].missionid = System.Convert.ToInt32(dimissions["missionid"]);
                    receiveData.upd_missions[i].tab_type = System.Convert.ToInt32(dimissions["tab_type"]);
                    receiveData.upd_missions[i].view_prio = System.Convert.ToInt32(dimissions["view_prio"]);
                    receiveData.upd_missions[i].title = (string)dimissions["title"];
                    receiveData.upd_missions[i].description = (string)dimissions["description"];
                    var direwards = (System.Collections.IList)dimissions["rewards"];
                    if (direwards != null && direwards.Count > 0)
                    {
                        receiveData.upd_missions[i].rewards = new RewardInfo[direwards.Count];
                        for (var n1 = 0; n1 < direwards.Count; ++n1)
                        {
                            receiveData.upd_missions[i].rewards[n1] = new RewardInfo();
                            var direward = (System.Collections.IDictionary)direwards[n1];
                            receiveData.upd_missions[i].rewards[n1].type = System.Convert.ToInt32(direward["type"]);
                            receiveData.upd_missions[i].rewards[n1].num = System.Convert.ToInt32(direward["num"]);
                            receiveData.upd_missions[i].rewards[n1].reward_typeid = System.Convert.ToInt32(direward["reward_typeid"]);
                            receiveData.upd_missions[i].rewards[n1].card_lv = System.Convert.ToInt16(direward["card_lv"]);
                            receiveData.upd_missions[i].rewards[n1].card_fame = System.Convert.ToInt16(direward["card_fame"]);
                            receiveData.upd_missions[i].rewards[n1].card_love = System.Convert.ToInt32(direward["card_love"]);
                            var dicard_skill_lv = (System.Collections.IList)direward["card_skill_lv"];
                            if (dicard_skill_lv != null && dicard_skill_lv.Count > 0)
                            {
                                receiveData.upd_missions[i].rewards[n1].card_skill_lv = new short[dicard_skill_lv.Count];
                                for (var n2 = 0; n2 < dicard_skill_lv.Count; ++n2)
                                {
                                    receiveData.upd_missions[i].rewards[n1].card_skill_lv[n2] = System.Convert.ToInt16(dicard_skill_lv[n2]);
                                }
                            }
                        }
                    }
                    receiveData.upd_missions[i].state = System.Convert.ToInt32(dimissions["state"]);
                    receiveData.upd_missions[i].progress_show_type = System.Convert.ToInt32(dimissions["progress_show_type"]);
                    receiveData.upd_missions[i].progress_now = System.Convert.ToInt32(dimissions["progress_now"]);
                    receiveData.upd_missions[i].progress_max = System.Convert.ToInt32(dimissions["progress_max"]);
                    receiveData.upd_missions[i].clear_limit_time = System.Convert.ToInt32(dimissions["clear_limit_time"]);
                    receiveData.upd_missions[i].open_url = (string)dimissions["open_url"];
                }
            }
            return onMissionURLOpen(receiveData);
        }
        protected virtual int onMissionURLOpen(MissionURLOpenReceiveData _Data) {return 0;}

        /// <summary>
        /// Sends the opened URL under "open_url"; a null open_url in the send data is still added
        /// to the dictionary, with a null value.
        /// </summary>
        public int MissionURLOpenSend(MissionURLOpenSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.MISSIONURLOPEN, new ProtoRecvFunc(MissionURLOpenReceive));
            }
            dic.Add("open_url", _Data.open_url);
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.MISSIONURLOPEN, new ProtoRecvFunc(MissionURLOpenReceive));
        }

        /// <summary>
        /// Handles the reply to SetTutorialFlagSend. The result segment is never parsed and
        /// receiveData is never assigned, so onSetTutorialFlag receives null on every path.
        /// </summary>
        public int SetTutorialFlagReceive(string _Param)
        {
            var data = _Param.Split('\n');
            var commonParam = data[0];
            var resultParam = (data.Length > 1) ? data[1] : string.Empty;
            var popupStr = (data.Length > 2) ? data[2] : string.Empty;

            SetTutorialFlagReceiveData receiveData = null;
            // The condition still matters because evaluating it is what runs CommonReceive and
            // PopupReceive, even though both branches call the hook in the same way.
            if ((CommonReceive(commonParam) < 0) || (PopupReceive(popupStr) < 0) || (resultParam.Length == 0))
            {
                return  onSetTutorialFlag(receiveData);
            }
            return onSetTutorialFlag(receiveData);
        }
        /// <summary>
        /// This default hook returns 0, and the argument SetTutorialFlagReceive passes to it is
        /// always null.
        /// </summary>
        protected virtual int onSetTutorialFlag(SetTutorialFlagReceiveData _Data) {return 0;}

        /// <summary>
        /// Sends the tutorial flag under the key "flag"; the reply goes to SetTutorialFlagReceive.
        /// </summary>
        public int SetTutorialFlagSend(SetTutorialFlagSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.SETTUTORIALFLAG, new ProtoRecvFunc(SetTutorialFlagReceive));
            }
            dic.Add("flag", _Data.flag);
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.SETTUTORIALFLAG, new ProtoRecvFunc(SetTutorialFlagReceive));
        }

        /// <summary>
        /// Has the same shape as SetTutorialFlagReceive: the common and popup segments are
        /// processed, no result data is parsed, and onTutorialProgress always receives null.
        /// </summary>
        public int TutorialProgressReceive(string _Param)
        {
            var data = _Param.Split('\n');
            var commonParam = data[0];
            var resultParam = (data.Length > 1) ? data[1] : string.Empty;
            var popupStr = (data.Length > 2) ? data[2] : string.Empty;

            TutorialProgressReceiveData receiveData = null;
            if ((CommonReceive(commonParam) < 0) || (PopupReceive(popupStr) < 0) || (resultParam.Length == 0))
            {
                return  onTutorialProgress(receiveData);
            }
            return onTutorialProgress(receiveData);
        }
        protected virtual int onTutorialProgress(TutorialProgressReceiveData _Data) {return 0;}

        /// <summary>
        /// Reports a tutorial step by sending both stepid and model; the reply goes to
        /// TutorialProgressReceive.
        /// </summary>
        public int TutorialProgressSend(TutorialProgressSendData _Data)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string wParam = null;
            if (_Data == null)
            {
                wParam = MiniJSON.Json.Serialize(dic);
                return SendCall(wParam, PROTO_METHOD_DEF.TUTORIALPROGRESS, new ProtoRecvFunc(TutorialProgressReceive));
            }
            // With null send data neither key is present and "{}" is sent, so the request carries
            // no step value at all rather than a default of 0.
            dic.Add("stepid", _Data.stepid);
            dic.Add("model", _Data.model);
            wParam = MiniJSON.Json.Serialize(dic);
            return SendCall(wParam, PROTO_METHOD_DEF.TUTORIALPROGRESS, new ProtoRecvFunc(TutorialProgressReceive));
        }
    }
}
