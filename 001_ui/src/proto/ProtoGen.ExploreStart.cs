/*
 * Builds JSON requests for two server calls and turns their text replies into typed result
 * objects. Each Send method fills a string-keyed dictionary from its argument, serializes it with
 * MiniJSON and passes it to SendCall with a PROTO_METHOD_DEF id and the matching Receive method.
 * Each Receive method splits the reply into common, body and popup parts and runs CommonReceive
 * and PopupReceive on them. It then hands its result to a virtual on… hook, which returns 0 here
 * and can be overridden, and that hook's int becomes the Receive method's return value.
 */
namespace proto
{
	public partial class ProtoGen
	{
		public int SphrUnlockReceive(string buff)
		{
			// The reply is split on newlines: part 0 is common, part 1 is the JSON body and part 2
			// is popup, and any missing part becomes an empty string, so "c\nb" yields an empty
			// popup.
			string[] datas = buff.Split('\n');
            string common = datas[0];
            string body = datas.Length > 1 ? datas[1] : System.String.Empty;
            string popup = datas.Length > 2 ? datas[2] : System.String.Empty;

			SphrUnlockReceiveData ret = null;
			// CommonReceive always runs, but PopupReceive runs only when CommonReceive returned 0
			// or more, because || stops at the first true test. On both paths the hook receives
			// null, since no body field is read for this call.
			if((CommonReceive(common) < 0 || PopupReceive(popup) < 0 || body.Length == 0)) return this.onSphrUnlock(ret);

			return this.onSphrUnlock(ret);
		}
		/// <summary>
		/// The base version ignores val and returns 0, and a subclass overrides it to act on the
		/// reply.
		/// </summary>
		protected virtual int onSphrUnlock(SphrUnlockReceiveData val)
		{
			return 0;
		}
		/// <summary>
		/// A null send produces an empty JSON object. Otherwise the request carries only uniqid.
		/// </summary>
		public int SphrUnlockSend(SphrUnlockSendData send)
		{
			//リクエストデータの生成
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
		    string buff = null;
		    if(send == null)
		    {
				buff = MiniJSON.Json.Serialize(dict);
				return this.SendCall(buff, PROTO_METHOD_DEF.SPHRUNLOCK, SphrUnlockReceive);
		    }
		    dict.Add("uniqid", send.uniqid); /* uniqid */
		    buff = MiniJSON.Json.Serialize(dict);
			return this.SendCall(buff, PROTO_METHOD_DEF.SPHRUNLOCK, SphrUnlockReceive);
		}
		/// <summary>
		/// Parses the explore-start reply into an ExploreStartReceiveData and passes it to
		/// onExploreStart, whether parsing ran or was skipped.
		/// </summary>
		public int ExploreStartReceive(string buff)
		{
			string[] datas = buff.Split('\n');
            string common = datas[0];
            string body = datas.Length > 1 ? datas[1] : System.String.Empty;
            string popup = datas.Length > 2 ? datas[2] : System.String.Empty;

			// ret is created before the checks, so the hook never receives null. The later code
			// writes into ret.stage and ret.avatar without creating them, so those members must
			// come from ExploreStartReceiveData itself.
			ExploreStartReceiveData ret = new ExploreStartReceiveData();
			// An empty body skips all parsing, and the hook then gets ret with only its default
			// field values.
			if((CommonReceive(common) < 0 || PopupReceive(popup) < 0 || body.Length == 0)) return this.onExploreStart(ret);

			/* body */
			{
				// MiniJSON yields numbers as long or double, so each scalar goes through
				// System.Convert. Convert throws OverflowException when a value does not fit, so
				// an arthur_type of 200 fails ToSByte, whose range is -128 to 127.
				System.Collections.IDictionary recvData = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(body);
				ret.ap = System.Convert.ToInt32(recvData["ap"]);
				ret.ap_max = System.Convert.ToInt32(recvData["ap_max"]);
				ret.ap_next_sec = System.Convert.ToInt32(recvData["ap_next_sec"]);
				ret.arthur_type = System.Convert.ToSByte(recvData["arthur_type"]);
				ret.leader_cardid = System.Convert.ToInt32(recvData["leader_cardid"]);
				// The stage object is cast and read without a null check, so the body must contain
				// it.
				System.Collections.IDictionary data2 = (System.Collections.IDictionary)recvData["stage"];
				ret.stage.explore_stageid = System.Convert.ToInt32(data2["explore_stageid"]);
				ret.stage.stage_name = (string)data2["stage_name"];
				ret.stage.stage_mapid = System.Convert.ToInt32(data2["stage_mapid"]);
				ret.stage.stage_type = System.Convert.ToSByte(data2["stage_type"]);
				ret.stage.state_flag = System.Convert.ToInt32(data2["state_flag"]);
				ret.stage.limit_sec = System.Convert.ToInt32(data2["limit_sec"]);
				// Each list follows one rule: when it is null or empty, the target array is left
				// unassigned. Otherwise the array is sized to the list's Count and filled in list
				// order.
				System.Collections.IList data3 = (System.Collections.IList)data2["floors"];
				if(data3 != null && data3.Count > 0)
				{
					ret.stage.floors = new ExploreFloorInfo[data3.Count];
					for(int i3 = 0; i3 < data3.Count; ++i3)
					{
						ret.stage.floors[i3] = new ExploreFloorInfo();
						System.Collections.IDictionary data4 = (System.Collections.IDictionary)data3[i3];
						ret.stage.floors[i3].explore_floorid = System.Convert.ToInt32(data4["explore_floorid"]);
						ret.stage.floors[i3].floor_name = (string)data4["floor_name"];
					}
				}
				ret.floor_rarity = System.Convert.ToInt32(recvData["floor_rarity"]);
				// Each event holds two independent lists, treasureboxes and symbols. Each entry in
				// either list can carry its own reward and bonus lists.
				System.Collections.IList data5 = (System.Collections.IList)recvData["events"];
				if(data5 != null && data5.Count > 0)
				{
					ret.events = new ExploreEventInfo[data5.Count];
					for(int i5 = 0; i5 < data5.Count; ++i5)
					{
						ret.events[i5] = new ExploreEventInfo();
						System.Collections.IDictionary data8 = (System.Collections.IDictionary)data5[i5];
						System.Collections.IList data9 = (System.Collections.IList)data8["treasureboxes"];
						if(data9 != null && data9.Count > 0)
						{
							ret.events[i5].treasureboxes = new ExploreEventTreasureboxInfo[data9.Count];
							for(int i9 = 0; i9 < data9.Count; ++i9)
							{
								ret.events[i5].treasureboxes[i9] = new ExploreEventTreasureboxInfo();
								System.Collections.IDictionary data10 = (System.Collections.IDictionary)data9[i9];
								System.Collections.IList data11 = (System.Collections.IList)data10["reward"];
								if(data11 != null && data11.Count > 0)
								{
									ret.events[i5].treasureboxes[i9].reward = new RewardInfo[data11.Count];
									for(int i11 = 0; i11 < data11.Count; ++i11)
									{
										ret.events[i5].treasureboxes[i9].reward[i11] = new RewardInfo();
										System.Collections.IDictionary data12 = (System.Collections.IDictionary)data11[i11];
										// Treasure-box rewards and symbol rewards are parsed with
										// identical code, so a change to RewardInfo fields must be
										// made in both places.
										ret.events[i5].treasureboxes[i9].reward[i11].type = System.Convert.ToInt32(data12["type"]);
										ret.events[i5].treasureboxes[i9].reward[i11].num = System.Convert.ToInt32(data12["num"]);
										ret.events[i5].treasureboxes[i9].reward[i11].reward_typeid = System.Convert.ToInt32(data12["reward_typeid"]);
										// card_lv and card_fame narrow to Int16, whose range is
										// -32768 to 32767, so a value of 40000 throws. card_love
										// stays Int32.
										ret.events[i5].treasureboxes[i9].reward[i11].card_lv = System.Convert.ToInt16(data12["card_lv"]);
										ret.events[i5].treasureboxes[i9].reward[i11].card_fame = System.Convert.ToInt16(data12["card_fame"]);
										ret.events[i5].treasureboxes[i9].reward[i11].card_love = System.Convert.ToInt32(data12["card_love"]);
										System.Collections.IList data13 = (System.Collections.IList)data12["card_skill_lv"];
										if(data13 != null && data13.Count > 0)
										{
											// card_skill_lv is a flat list of numbers, each
											// converted to Int16 in its original position.
											ret.events[i5].treasureboxes[i9].reward[i11].card_skill_lv = new System.Int16[data13.Count];
											for(int i13 = 0; i13 < data13.Count; ++i13)
											{
												ret.events[i5].treasureboxes[i9].reward[i11].card_skill_lv[i13] = System.Convert.ToInt16(data13[i13]);
											}
										}
									}
								}
								System.Collections.IList data14 = (System.Collections.IList)data10["bonus"];
								if(data14 != null && data14.Count > 0)
								{
									ret.events[i5].treasureboxes[i9].bonus = new ExploreEventBonusInfo[data14.Count];
									for(int i14 = 0; i14 < data14.Count; ++i14)
									{
										ret.events[i5].treasureboxes[i9].bonus[i14] = new ExploreEventBonusInfo();
										System.Collections.IDictionary data15 = (System.Collections.IDictionary)data14[i14];
										ret.events[i5].treasureboxes[i9].bonus[i14].type = System.Convert.ToInt32(data15["type"]);
										ret.events[i5].treasureboxes[i9].bonus[i14].value = System.Convert.ToInt32(data15["value"]);
									}
								}
								// talk_cardid and is_rare are read after the box's reward and
								// bonus lists. is_rare is stored as an int rather than a bool.
								ret.events[i5].treasureboxes[i9].talk_cardid = System.Convert.ToInt32(data10["talk_cardid"]);
								ret.events[i5].treasureboxes[i9].is_rare = System.Convert.ToInt32(data10["is_rare"]);
							}
						}
						// Symbols are parsed like treasure boxes, with reward and bonus lists, but
						// have no talk_cardid or is_rare.
						System.Collections.IList data21 = (System.Collections.IList)data8["symbols"];
						if(data21 != null && data21.Count > 0)
						{
							ret.events[i5].symbols = new ExploreEventSymbolInfo[data21.Count];
							for(int i21 = 0; i21 < data21.Count; ++i21)
							{
								ret.events[i5].symbols[i21] = new ExploreEventSymbolInfo();
								System.Collections.IDictionary data22 = (System.Collections.IDictionary)data21[i21];
								System.Collections.IList data23 = (System.Collections.IList)data22["reward"];
								if(data23 != null && data23.Count > 0)
								{
									ret.events[i5].symbols[i21].reward = new RewardInfo[data23.Count];
									for(int i23 = 0; i23 < data23.Count; ++i23)
									{
										ret.events[i5].symbols[i21].reward[i23] = new RewardInfo();
										System.Collections.IDictionary data24 = (System.Collections.IDictionary)data23[i23];
										ret.events[i5].symbols[i21].reward[i23].type = System.Convert.ToInt32(data24["type"]);
										ret.events[i5].symbols[i21].reward[i23].num = System.Convert.ToInt32(data24["num"]);
										ret.events[i5].symbols[i21].reward[i23].reward_typeid = System.Convert.ToInt32(data24["reward_typeid"]);
										ret.events[i5].symbols[i21].reward[i23].card_lv = System.Convert.ToInt16(data24["card_lv"]);
										ret.events[i5].symbols[i21].reward[i23].card_fame = System.Convert.ToInt16(data24["card_fame"]);
										ret.events[i5].symbols[i21].reward[i23].card_love = System.Convert.ToInt32(data24["card_love"]);
										System.Collections.IList data25 = (System.Collections.IList)data24["card_skill_lv"];
										if(data25 != null && data25.Count > 0)
										{
											ret.events[i5].symbols[i21].reward[i23].card_skill_lv = new System.Int16[data25.Count];
											for(int i25 = 0; i25 < data25.Count; ++i25)
											{
												ret.events[i5].symbols[i21].reward[i23].card_skill_lv[i25] = System.Convert.ToInt16(data25[i25]);
											}
										}
									}
								}
								System.Collections.IList data26 = (System.Collections.IList)data22["bonus"];
								if(data26 != null && data26.Count > 0)
								{
									ret.events[i5].symbols[i21].bonus = new ExploreEventBonusInfo[data26.Count];
									for(int i26 = 0; i26 < data26.Count; ++i26)
									{
										ret.events[i5].symbols[i21].bonus[i26] = new ExploreEventBonusInfo();
										System.Collections.IDictionary data27 = (System.Collections.IDictionary)data26[i26];
										ret.events[i5].symbols[i21].bonus[i26].type = System.Convert.ToInt32(data27["type"]);
										ret.events[i5].symbols[i21].bonus[i26].value = System.Convert.ToInt32(data27["value"]);
									}
								}
							}
						}
					}
				}
				// Like stage, the avatar object is read without a null check, while its
				// avatar_partsids list follows the usual null-or-empty rule.
				System.Collections.IDictionary data30 = (System.Collections.IDictionary)recvData["avatar"];
				ret.avatar.costumeid = System.Convert.ToInt32(data30["costumeid"]);
				System.Collections.IList data31 = (System.Collections.IList)data30["avatar_partsids"];
				if(data31 != null && data31.Count > 0)
				{
					ret.avatar.avatar_partsids = new System.Int32[data31.Count];
					for(int i31 = 0; i31 < data31.Count; ++i31)
					{
						ret.avatar.avatar_partsids[i31] = System.Convert.ToInt32(data31[i31]);
					}
				}
			}

			// This is reached only after every field above parsed without an exception. An
			// exception thrown by a cast or a Convert call escapes this method and never reaches
			// the hook.
			return this.onExploreStart(ret);
		}
		/// <summary>
		/// The base hook ignores the parsed data and returns 0.
		/// </summary>
		protected virtual int onExploreStart(ExploreStartReceiveData val)
		{
			return 0;
		}
		/// <summary>
		/// A null send produces an empty JSON object. Otherwise the request carries arthur_type and
		/// deck_idx, serialized from whatever types those fields hold.
		/// </summary>
		public int ExploreStartSend(ExploreStartSendData send)
		{
			//リクエストデータの生成
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
		    string buff = null;
		    if(send == null)
		    {
				buff = MiniJSON.Json.Serialize(dict);
				return this.SendCall(buff, PROTO_METHOD_DEF.EXPLORESTART, ExploreStartReceive);
		    }
		    // The key strings here must match the names the server reads. The reply echoes
		    // arthur_type, which ExploreStartReceive narrows to sbyte.
		    dict.Add("arthur_type", send.arthur_type);
		    dict.Add("deck_idx", send.deck_idx);
		    buff = MiniJSON.Json.Serialize(dict);
			return this.SendCall(buff, PROTO_METHOD_DEF.EXPLORESTART, ExploreStartReceive);
		}
	}
}
