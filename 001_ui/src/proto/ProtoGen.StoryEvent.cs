/*
 * Turns the newline-separated responses of four API calls into typed receive-data objects, and
 * builds the JSON request bodies for three of them. Each Send method serializes its parameters
 * with MiniJSON and passes them to SendCall with a method id and the matching Receive method as
 * the callback. Each Receive method splits the raw text into a status line, a JSON payload line
 * and a popup line. It runs CommonReceive and PopupReceive first, then walks the payload and fills
 * the receive object field by field. Whatever happens, the result goes to an overridable on…
 * handler, whose return value the Receive method passes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using proto;
using MiniJSON;

namespace proto
{
	// <summary>
	// ストーリーイベント情報取得API
	// </summary>
	public partial class ProtoGen
	{
		/// <summary>
		/// Called with the raw response text once the request from StoryEventShowSend completes. It
		/// returns whatever onStoryEventShow returns, which is 0 unless a subclass overrides it.
		/// </summary>
		public int StoryEventShowReceive(string bindata)
		{
			// For example "r\n{json}\npopup" gives three parts. Text with no newline gives one
			// part, so p and o both become empty and the early-return branch is taken.
			string[] datas = bindata.Split(new char[] { '\n' });
			// The first part always exists, because Split returns at least one element, so r is
			// never missing here.
			string r = datas[0];
			string p = (datas.Length > 1) ? datas[1] : string.Empty; // pはあるかもしれないし、ないかもしれない
			string o = (datas.Length > 2) ? datas[2] : string.Empty; // o（オプション、ポップアップ情報）はあるかもしれないし、ないかもしれない

			// The object is created before any check runs. On a failed check the handler therefore
			// gets an empty StoryEventShowReceiveData rather than null.
			StoryEventShowReceiveData resdata = new StoryEventShowReceiveData();

			// 共通&エラーチェックは、ハンドラから戻ってからにしてください
			if (CommonReceive(r) < 0 || 
			    PopupReceive(o) < 0 || 
			    (0 == p.Length)
			    ) {
				// The || chain short-circuits: if CommonReceive is negative, PopupReceive is never
				// run. An empty payload after two passing checks also lands here, with nothing
				// parsed.
				return this.onStoryEventShow(resdata);
			}

			// アプリ固有の処理
			IDictionary p_data = (IDictionary)MiniJSON.Json.Deserialize(p);
			// One list variable is reused for every top-level array read from p_data.
			IList values;
			// p_data holds the deserialized payload. A missing "events" key yields null through
			// the non-generic IDictionary indexer, and the null check below then skips the array.
			values = (IList)p_data["events"];
			// The events array is only allocated when the JSON list has at least one entry. For an
			// empty or absent list, resdata.events keeps whatever value the new object gave it.
			if (values!=null && values.Count>0)
			{
				// The array length matches the JSON list exactly, so index i lines up between the
				// JSON and the result.
				resdata.events = new StoryEventInfo[values.Count];
				for(int i=0; i<values.Count; ++i)
				{
					// Each element is created before its fields are written, because a new array
					// holds only empty slots.
					resdata.events[i] = new StoryEventInfo();

					// Each list entry must be a JSON object; any other value makes this cast throw
					// InvalidCastException.
					IDictionary item = (IDictionary)values[i];

					// Convert.ToInt32 returns 0 for a missing key, since the indexer gives null. A
					// value outside the int range throws OverflowException. A fractional value is
					// rounded to even, so 2.5 becomes 2 and 3.5 becomes 4.
					resdata.events[i].story_eventid = Convert.ToInt32(item["story_eventid"]);

					// A direct cast: a missing key gives null, but a non-string JSON value throws
					// InvalidCastException.
					resdata.events[i].name = (string)item["name"];

					resdata.events[i].pictid = Convert.ToInt32(item["pictid"]);

					IList values1;
					values1 = (IList)item["stories"];
					if (values1!=null && values1.Count>0)
					{
						// The stories array follows the same rule: it is only allocated for a
						// non-empty "stories" list.
						resdata.events[i].stories = new StorySubEventInfo[values1.Count];
						for(int i1=0; i1<values1.Count; ++i1)
						{
							resdata.events[i].stories[i1] = new StorySubEventInfo();

							IDictionary item1 = (IDictionary)values1[i1];

							// "sub" must be present as an object. If it is missing, item_sub is
							// null and the next indexer call throws NullReferenceException.
							IDictionary item_sub = (IDictionary)item1["sub"];
							// Nothing here creates sub. It must already be usable on the freshly
							// made StorySubEventInfo for these field writes to land.
							resdata.events[i].stories[i1].sub.story_subid = Convert.ToInt32(item_sub["story_subid"]);

							resdata.events[i].stories[i1].sub.state_flag = Convert.ToInt32(item_sub["state_flag"]);

							resdata.events[i].stories[i1].sub.title = (string)item_sub["title"];

							resdata.events[i].stories[i1].sub.unlock_text = (string)item_sub["unlock_text"];

							// feature_reward is read the same way as sub: it must be a JSON
							// object, and its target already exists on sub.
							IDictionary item_sub_feature_reward = (IDictionary)item_sub["feature_reward"];
							resdata.events[i].stories[i1].sub.feature_reward.type = Convert.ToInt32(item_sub_feature_reward["type"]);

							resdata.events[i].stories[i1].sub.feature_reward.num = Convert.ToInt32(item_sub_feature_reward["num"]);

							resdata.events[i].stories[i1].sub.feature_reward.reward_typeid = Convert.ToInt32(item_sub_feature_reward["reward_typeid"]);

							// Convert.ToInt16 only accepts -32768 to 32767. A card_lv of 40000
							// would throw OverflowException, and nothing here catches it, so the
							// handler would not be called.
							resdata.events[i].stories[i1].sub.feature_reward.card_lv = Convert.ToInt16(item_sub_feature_reward["card_lv"]);

							resdata.events[i].stories[i1].sub.feature_reward.card_fame = Convert.ToInt16(item_sub_feature_reward["card_fame"]);

							resdata.events[i].stories[i1].sub.feature_reward.card_love = Convert.ToInt32(item_sub_feature_reward["card_love"]);

							IList values_sub_feature_reward;
							values_sub_feature_reward = (IList)item_sub_feature_reward["card_skill_lv"];
							// A missing or empty card_skill_lv list leaves the field as it was,
							// instead of setting a zero-length array.
							if (values_sub_feature_reward!=null && values_sub_feature_reward.Count>0)
							{
								resdata.events[i].stories[i1].sub.feature_reward.card_skill_lv = new short[values_sub_feature_reward.Count];
								for(int i_sub_feature_reward=0; i_sub_feature_reward<values_sub_feature_reward.Count; ++i_sub_feature_reward)
								{
									// Each list element is converted on its own, so a single
									// out-of-range value stops the whole parse.
									resdata.events[i].stories[i1].sub.feature_reward.card_skill_lv[i_sub_feature_reward] = Convert.ToInt16(values_sub_feature_reward[i_sub_feature_reward]);
								}
							}

							IList values_sub;
							// The materials list is read from the story entry itself (item1), not
							// from its sub object.
							values_sub = (IList)item1["materials"];
							if (values_sub!=null && values_sub.Count>0)
							{
								resdata.events[i].stories[i1].materials = new StoryUnlockMaterialInfo[values_sub.Count];
								for(int i_sub=0; i_sub<values_sub.Count; ++i_sub)
								{
									resdata.events[i].stories[i1].materials[i_sub] = new StoryUnlockMaterialInfo();

									IDictionary item_sub1 = (IDictionary)values_sub[i_sub];
									// The JSON value is turned into text and parsed by Enum.Parse,
									// which accepts either a member name or a number. A numeric 3
									// becomes "3" and then the PAY_TYPE value 3, even if no member
									// is defined for it. A missing key makes ToString throw
									// NullReferenceException.
									resdata.events[i].stories[i1].materials[i_sub].pay_type = (PAY_TYPE)Enum.Parse(typeof(PAY_TYPE), item_sub1["pay_type"].ToString());

									resdata.events[i].stories[i1].materials[i_sub].pay_typeid = Convert.ToInt32(item_sub1["pay_typeid"]);

									resdata.events[i].stories[i1].materials[i_sub].price = Convert.ToInt32(item_sub1["price"]);
								}
							}
						}
					}
				}
			}


			// Reached only after every list has been walked without an exception.
			return this.onStoryEventShow(resdata);
		}
		// HTTPレスポンスが帰ってくると、このメソッドが呼ばれる。
		// プロトコル固有のレスポンス処理を実装してください。
		// respは prtotoSendでSendDataを渡した場合は、StoryEventShowReceiveData。
		// それ以外はnullが渡る可能性あり。
		// no errorは0を返す。
		protected virtual int onStoryEventShow(StoryEventShowReceiveData resp) { return 0; }
		/// <summary>
		/// Builds the request for the story-event list and registers StoryEventShowReceive to
		/// handle the reply.
		/// </summary>
		public int StoryEventShowSend(StoryEventShowSendData dat)
		{
			// データチェックはここで
			Dictionary<string, System.Object> send_params = new Dictionary<string, System.Object>();
			string jsonStr = null;
			// With a null argument, the empty dictionary is serialized, so the body sent is the
			// JSON text {}.
			if (null == dat)
			{
				jsonStr = MiniJSON.Json.Serialize(send_params);
				return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYEVENTSHOW, new ProtoGen.ProtoRecvFunc(this.StoryEventShowReceive));
			}

			// With a non-null argument, the body is an empty string rather than {}, and no field
			// of dat is sent.
			jsonStr = string.Empty;
			return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYEVENTSHOW, new ProtoGen.ProtoRecvFunc(this.StoryEventShowReceive));
			// なんらかのcallが発生したら、（同期）0または(非同期)制御IDが返る
			// errorは マイナス値が返る
		}

		// <summary>
		// ストーリーイベント解禁API
		// </summary>
		public int StoryEventUnlockReceive(string bindata)
		{
			// Uses the same three-part response layout as StoryEventShowReceive: status line,
			// optional payload, optional popup.
			string[] datas = bindata.Split(new char[] { '\n' });
			string r = datas[0];
			string p = (datas.Length > 1) ? datas[1] : string.Empty; // pはあるかもしれないし、ないかもしれない
			string o = (datas.Length > 2) ? datas[2] : string.Empty; // o（オプション、ポップアップ情報）はあるかもしれないし、ないかもしれない

			// As with the show call, a failed check passes this empty object to the handler rather
			// than null.
			StoryEventUnlockReceiveData resdata = new StoryEventUnlockReceiveData();

			// 共通&エラーチェックは、ハンドラから戻ってからにしてください
			if (CommonReceive(r) < 0 || 
			    PopupReceive(o) < 0 || 
			    (0 == p.Length)
			    ) {
				// The same short-circuit order applies: if the common check fails, PopupReceive is
				// not called.
				return this.onStoryEventUnlock(resdata);
			}

			// アプリ固有の処理
			IDictionary p_data = (IDictionary)MiniJSON.Json.Deserialize(p);
			// The user object is mandatory in this payload, unlike the arrays parsed later.
			IDictionary p_user;
			// If "user" is absent, p_user is null and the first indexer call below throws
			// NullReferenceException before the handler is reached.
			p_user = (IDictionary)p_data["user"];

			// resdata.user is never assigned here, so the new StoryEventUnlockReceiveData must
			// already provide it for these writes.
			resdata.user.userid = Convert.ToInt32(p_user["userid"]);

			resdata.user.name = (string)p_user["name"];

			// Convert.ToSByte only accepts -128 to 127. A value of 200 would throw
			// OverflowException.
			resdata.user.active_arthur_type = Convert.ToSByte(p_user["active_arthur_type"]);

			resdata.user.arthur_rank = Convert.ToInt32(p_user["arthur_rank"]);

			resdata.user.lv = Convert.ToInt32(p_user["lv"]);

			resdata.user.exp = Convert.ToInt32(p_user["exp"]);

			resdata.user.now_lv_exp = Convert.ToInt32(p_user["now_lv_exp"]);

			resdata.user.next_lv_exp = Convert.ToInt32(p_user["next_lv_exp"]);

			resdata.user.fame = Convert.ToInt32(p_user["fame"]);

			// The only 64-bit field here, read with Convert.ToInt64 so ids beyond the int range
			// still fit.
			resdata.user.leader_card_uniqid = Convert.ToInt64(p_user["leader_card_uniqid"]);

			resdata.user.leader_cardid = Convert.ToInt32(p_user["leader_cardid"]);

			resdata.user.comment = (string)p_user["comment"];

			resdata.user.ap = Convert.ToInt32(p_user["ap"]);

			resdata.user.ap_max = Convert.ToInt32(p_user["ap_max"]);

			resdata.user.ap_next_sec = Convert.ToInt32(p_user["ap_next_sec"]);

			resdata.user.ap_heal_sec = Convert.ToInt32(p_user["ap_heal_sec"]);

			resdata.user.bp = Convert.ToInt32(p_user["bp"]);

			resdata.user.bp_max = Convert.ToInt32(p_user["bp_max"]);

			resdata.user.bp_next_sec = Convert.ToInt32(p_user["bp_next_sec"]);

			resdata.user.bp_heal_sec = Convert.ToInt32(p_user["bp_heal_sec"]);

			resdata.user.card_max_extend = Convert.ToInt32(p_user["card_max_extend"]);

			resdata.user.card_num = Convert.ToInt32(p_user["card_num"]);

			resdata.user.card_max = Convert.ToInt32(p_user["card_max"]);

			resdata.user.card_extend_limit = Convert.ToInt32(p_user["card_extend_limit"]);

			resdata.user.card_container_num = Convert.ToInt32(p_user["card_container_num"]);

			resdata.user.card_container_max_extend = Convert.ToInt32(p_user["card_container_max_extend"]);

			resdata.user.card_container_max = Convert.ToInt32(p_user["card_container_max"]);

			resdata.user.card_container_extend_limit = Convert.ToInt32(p_user["card_container_extend_limit"]);

			resdata.user.sphr_num = Convert.ToInt32(p_user["sphr_num"]);

			resdata.user.sphr_max = Convert.ToInt32(p_user["sphr_max"]);

			resdata.user.friend_max = Convert.ToInt32(p_user["friend_max"]);

			resdata.user.friend_max_extend = Convert.ToInt32(p_user["friend_max_extend"]);

			resdata.user.friend_extend_limit = Convert.ToInt32(p_user["friend_extend_limit"]);

			resdata.user.gold = Convert.ToInt32(p_user["gold"]);

			resdata.user.fp = Convert.ToInt32(p_user["fp"]);

			resdata.user.coin = Convert.ToInt32(p_user["coin"]);

			resdata.user.coin_free = Convert.ToInt32(p_user["coin_free"]);

			resdata.user.enter_state = Convert.ToSByte(p_user["enter_state"]);

			resdata.user.navi_type = Convert.ToSByte(p_user["navi_type"]);

			resdata.user.inviteid = (string)p_user["inviteid"];

			IList values_user;
			// The jobs array sits inside the user object and is only allocated when the list is
			// non-empty.
			values_user = (IList)p_user["jobs"];
			if (values_user!=null && values_user.Count>0)
			{
				resdata.user.jobs = new JobInfo[values_user.Count];
				for(int i_user=0; i_user<values_user.Count; ++i_user)
				{
					resdata.user.jobs[i_user] = new JobInfo();

					IDictionary item_user = (IDictionary)values_user[i_user];
					// Each job entry must be a JSON object; its four stats are read with the same
					// null-to-0 conversion.
					resdata.user.jobs[i_user].hp = Convert.ToInt32(item_user["hp"]);

					resdata.user.jobs[i_user].atkp = Convert.ToInt32(item_user["atkp"]);

					resdata.user.jobs[i_user].intp = Convert.ToInt32(item_user["intp"]);

					resdata.user.jobs[i_user].mndp = Convert.ToInt32(item_user["mndp"]);
				}
			}

			resdata.user.deck_max_per_arthur = Convert.ToInt32(p_user["deck_max_per_arthur"]);

			resdata.user.tag_name = (string)p_user["tag_name"];

			resdata.user.support_deck_set_card_num = Convert.ToInt32(p_user["support_deck_set_card_num"]);

			resdata.user.bridgeid = (string)p_user["bridgeid"];

			resdata.user.buddy_num = Convert.ToInt32(p_user["buddy_num"]);

			resdata.user.buddy_max = Convert.ToInt32(p_user["buddy_max"]);

			// The values variable is declared once and reused, first for items and then for
			// events.
			IList values;
			// Items are optional: a missing or empty list leaves resdata.items untouched.
			values = (IList)p_data["items"];
			if (values!=null && values.Count>0)
			{
				resdata.items = new ItemInfo[values.Count];
				for(int i=0; i<values.Count; ++i)
				{
					resdata.items[i] = new ItemInfo();

					IDictionary item = (IDictionary)values[i];

					resdata.items[i].itemid = Convert.ToInt32(item["itemid"]);

					resdata.items[i].num = Convert.ToInt32(item["num"]);

					resdata.items[i].limit_time = Convert.ToInt32(item["limit_time"]);

					// exchange and its reward are required objects on every item; a missing one
					// throws on the next lookup.
					IDictionary item_exchange = (IDictionary)item["exchange"];
					resdata.items[i].exchange.is_appear_event = Convert.ToSByte(item_exchange["is_appear_event"]);

					resdata.items[i].exchange.eventid = Convert.ToInt32(item_exchange["eventid"]);

					resdata.items[i].exchange.need_num = Convert.ToInt32(item_exchange["need_num"]);

					IDictionary item_exchange_reward = (IDictionary)item_exchange["reward"];
					resdata.items[i].exchange.reward.type = Convert.ToInt32(item_exchange_reward["type"]);

					resdata.items[i].exchange.reward.num = Convert.ToInt32(item_exchange_reward["num"]);

					resdata.items[i].exchange.reward.reward_typeid = Convert.ToInt32(item_exchange_reward["reward_typeid"]);

					// card_lv and card_fame use Int16 conversion, so values outside -32768 to
					// 32767 throw OverflowException.
					resdata.items[i].exchange.reward.card_lv = Convert.ToInt16(item_exchange_reward["card_lv"]);

					resdata.items[i].exchange.reward.card_fame = Convert.ToInt16(item_exchange_reward["card_fame"]);

					resdata.items[i].exchange.reward.card_love = Convert.ToInt32(item_exchange_reward["card_love"]);

					IList values_exchange_reward;
					values_exchange_reward = (IList)item_exchange_reward["card_skill_lv"];
					// The reward's card_skill_lv array is only created for a non-empty list, as in
					// the event parsing.
					if (values_exchange_reward!=null && values_exchange_reward.Count>0)
					{
						resdata.items[i].exchange.reward.card_skill_lv = new short[values_exchange_reward.Count];
						for(int i_exchange_reward=0; i_exchange_reward<values_exchange_reward.Count; ++i_exchange_reward)
						{
							resdata.items[i].exchange.reward.card_skill_lv[i_exchange_reward] = Convert.ToInt16(values_exchange_reward[i_exchange_reward]);
						}
					}
				}
			}

			// The event list is parsed exactly as in StoryEventShowReceive, so a change to the
			// event layout must be made in both places.
			values = (IList)p_data["events"];
			if (values!=null && values.Count>0)
			{
				resdata.events = new StoryEventInfo[values.Count];
				for(int i=0; i<values.Count; ++i)
				{
					resdata.events[i] = new StoryEventInfo();

					IDictionary item = (IDictionary)values[i];

					resdata.events[i].story_eventid = Convert.ToInt32(item["story_eventid"]);

					resdata.events[i].name = (string)item["name"];

					resdata.events[i].pictid = Convert.ToInt32(item["pictid"]);

					IList values1;
					values1 = (IList)item["stories"];
					if (values1!=null && values1.Count>0)
					{
						resdata.events[i].stories = new StorySubEventInfo[values1.Count];
						for(int i1=0; i1<values1.Count; ++i1)
						{
							resdata.events[i].stories[i1] = new StorySubEventInfo();

							IDictionary item1 = (IDictionary)values1[i1];

							IDictionary item_sub = (IDictionary)item1["sub"];
							resdata.events[i].stories[i1].sub.story_subid = Convert.ToInt32(item_sub["story_subid"]);

							resdata.events[i].stories[i1].sub.state_flag = Convert.ToInt32(item_sub["state_flag"]);

							resdata.events[i].stories[i1].sub.title = (string)item_sub["title"];

							resdata.events[i].stories[i1].sub.unlock_text = (string)item_sub["unlock_text"];

							IDictionary item_sub_feature_reward = (IDictionary)item_sub["feature_reward"];
							resdata.events[i].stories[i1].sub.feature_reward.type = Convert.ToInt32(item_sub_feature_reward["type"]);

							resdata.events[i].stories[i1].sub.feature_reward.num = Convert.ToInt32(item_sub_feature_reward["num"]);

							resdata.events[i].stories[i1].sub.feature_reward.reward_typeid = Convert.ToInt32(item_sub_feature_reward["reward_typeid"]);

							resdata.events[i].stories[i1].sub.feature_reward.card_lv = Convert.ToInt16(item_sub_feature_reward["card_lv"]);

							resdata.events[i].stories[i1].sub.feature_reward.card_fame = Convert.ToInt16(item_sub_feature_reward["card_fame"]);

							resdata.events[i].stories[i1].sub.feature_reward.card_love = Convert.ToInt32(item_sub_feature_reward["card_love"]);

							IList values_sub_feature_reward;
							values_sub_feature_reward = (IList)item_sub_feature_reward["card_skill_lv"];
							if (values_sub_feature_reward!=null && values_sub_feature_reward.Count>0)
							{
								resdata.events[i].stories[i1].sub.feature_reward.card_skill_lv = new short[values_sub_feature_reward.Count];
								for(int i_sub_feature_reward=0; i_sub_feature_reward<values_sub_feature_reward.Count; ++i_sub_feature_reward)
								{
									resdata.events[i].stories[i1].sub.feature_reward.card_skill_lv[i_sub_feature_reward] = Convert.ToInt16(values_sub_feature_reward[i_sub_feature_reward]);
								}
							}

							IList values_sub;
							values_sub = (IList)item1["materials"];
							if (values_sub!=null && values_sub.Count>0)
							{
								resdata.events[i].stories[i1].materials = new StoryUnlockMaterialInfo[values_sub.Count];
								for(int i_sub=0; i_sub<values_sub.Count; ++i_sub)
								{
									resdata.events[i].stories[i1].materials[i_sub] = new StoryUnlockMaterialInfo();

									IDictionary item_sub1 = (IDictionary)values_sub[i_sub];
									// PAY_TYPE is parsed from text here as well, so numbers and
									// member names are both accepted.
									resdata.events[i].stories[i1].materials[i_sub].pay_type = (PAY_TYPE)Enum.Parse(typeof(PAY_TYPE), item_sub1["pay_type"].ToString());

									resdata.events[i].stories[i1].materials[i_sub].pay_typeid = Convert.ToInt32(item_sub1["pay_typeid"]);

									resdata.events[i].stories[i1].materials[i_sub].price = Convert.ToInt32(item_sub1["price"]);
								}
							}
						}
					}
				}
			}


			// The handler gets the user, items and events together, in one object.
			return this.onStoryEventUnlock(resdata);
		}
		// HTTPレスポンスが帰ってくると、このメソッドが呼ばれる。
		// プロトコル固有のレスポンス処理を実装してください。
		// respは prtotoSendでSendDataを渡した場合は、StoryEventUnlockReceiveData。
		// それ以外はnullが渡る可能性あり。
		// no errorは0を返す。
		protected virtual int onStoryEventUnlock(StoryEventUnlockReceiveData resp) { return 0; }
		/// <summary>
		/// Sends the unlock request; the reply is routed to StoryEventUnlockReceive.
		/// </summary>
		public int StoryEventUnlockSend(StoryEventUnlockSendData dat)
		{
			// データチェックはここで
			Dictionary<string, System.Object> send_params = new Dictionary<string, System.Object>();
			string jsonStr = null;
			if (null == dat)
			{
				// A null argument sends {}, so story_subid is left out entirely.
				jsonStr = MiniJSON.Json.Serialize(send_params);
				return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYEVENTUNLOCK, new ProtoGen.ProtoRecvFunc(this.StoryEventUnlockReceive));
			}

			// story_subid is the only parameter this call sends.
			send_params.Add("story_subid", dat.story_subid);
			jsonStr = MiniJSON.Json.Serialize(send_params);
			return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYEVENTUNLOCK, new ProtoGen.ProtoRecvFunc(this.StoryEventUnlockReceive));
			// なんらかのcallが発生したら、（同期）0または(非同期)制御IDが返る
			// errorは マイナス値が返る
		}

		// <summary>
		// ストーリーイベント　スタートAPI
		// </summary>
		public int StoryStartReceive(string bindata)
		{
			// Uses the same status, payload and popup split as the other receive methods.
			string[] datas = bindata.Split(new char[] { '\n' });
			string r = datas[0];
			string p = (datas.Length > 1) ? datas[1] : string.Empty; // pはあるかもしれないし、ないかもしれない
			string o = (datas.Length > 2) ? datas[2] : string.Empty; // o（オプション、ポップアップ情報）はあるかもしれないし、ないかもしれない

			// Unlike the other receive methods, the result starts as null and is never assigned.
			StoryStartReceiveData resdata = null;

			// 共通&エラーチェックは、ハンドラから戻ってからにしてください
			if (CommonReceive(r) < 0 || 
			    PopupReceive(o) < 0 || 
			    (0 == p.Length)
			    ) {
				// On a failed check the handler gets null, and the return that follows passes null
				// as well, because the payload p is never parsed in this method.
				return this.onStoryStart(resdata);
			}

			// アプリ固有の処理
			return this.onStoryStart(resdata);
		}
		// HTTPレスポンスが帰ってくると、このメソッドが呼ばれる。
		// プロトコル固有のレスポンス処理を実装してください。
		// respは prtotoSendでSendDataを渡した場合は、StoryStartReceiveData。
		// それ以外はnullが渡る可能性あり。
		// no errorは0を返す。
		protected virtual int onStoryStart(StoryStartReceiveData resp) { return 0; }
		/// <summary>
		/// Builds the start request from a battle id, a deck type and an optional list of indexes;
		/// StoryStartReceive handles the reply.
		/// </summary>
		public int StoryStartSend(StoryStartSendData dat)
		{
			// データチェックはここで
			Dictionary<string, System.Object> send_params = new Dictionary<string, System.Object>();
			string jsonStr = null;
			if (null == dat)
			{
				// A null argument sends {}, with none of the three parameters.
				jsonStr = MiniJSON.Json.Serialize(send_params);
				return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYSTART, new ProtoGen.ProtoRecvFunc(this.StoryStartReceive));
			}

			send_params.Add("story_battleid", dat.story_battleid);
			send_params.Add("deck_arthur_type", dat.deck_arthur_type);
			// The index list is only added for a non-null, non-empty array. An empty array
			// therefore omits the key rather than sending [].
			if ((dat.deck_arthur_type_idxs!=null)&&(dat.deck_arthur_type_idxs.Length>0))
			{
				// The list is sized to the array and added to send_params before it is filled.
				// Because the dictionary holds a reference to the list, the items added below are
				// still serialized.
				List<sbyte> sub_params_deck_arthur_type_idxs = new List<sbyte>(dat.deck_arthur_type_idxs.Length);
				send_params.Add("deck_arthur_type_idxs", sub_params_deck_arthur_type_idxs);
				for (int i_sub_params_deck_arthur_type_idxs = 0; i_sub_params_deck_arthur_type_idxs < dat.deck_arthur_type_idxs.Length; ++i_sub_params_deck_arthur_type_idxs)
				{
					sub_params_deck_arthur_type_idxs.Add(dat.deck_arthur_type_idxs[i_sub_params_deck_arthur_type_idxs]);
				}
			}

			// Serialization happens only after every parameter, including the optional list, is in
			// place.
			jsonStr = MiniJSON.Json.Serialize(send_params);
			return this.SendCall(jsonStr, PROTO_METHOD_DEF.STORYSTART, new ProtoGen.ProtoRecvFunc(this.StoryStartReceive));
			// なんらかのcallが発生したら、（同期）0または(非同期)制御IDが返る
			// errorは マイナス値が返る
		}

		// <summary>
		// IBバフ付与API
		// </summary>
		public int UserBuffExecReceive(string bindata)
		{
			// Parses the reply to the buff call; this file holds no matching Send method.
			string[] datas = bindata.Split(new char[] { '\n' });
			string r = datas[0];
			string p = (datas.Length > 1) ? datas[1] : string.Empty; // pはあるかもしれないし、ないかもしれない
			string o = (datas.Length > 2) ? datas[2] : string.Empty; // o（オプション、ポップアップ情報）はあるかもしれないし、ないかもしれない

			// As with the other receive methods, a failed check passes this empty object to the
			// handler.
			UserBuffExecReceiveData resdata = new UserBuffExecReceiveData();

			// 共通&エラーチェックは、ハンドラから戻ってからにしてください
			if (CommonReceive(r) < 0 || 
			    PopupReceive(o) < 0 || 
			    (0 == p.Length)
			    ) {
				return this.onUserBuffExec(resdata);
			}

			// アプリ固有の処理
			IDictionary p_data = (IDictionary)MiniJSON.Json.Deserialize(p);
			IList values;
			// unlock_bosses is optional: a missing or empty list leaves the field untouched.
			values = (IList)p_data["unlock_bosses"];
			if (values!=null && values.Count>0)
			{
				resdata.unlock_bosses = new TeamBattleBossInfo[values.Count];
				for(int i=0; i<values.Count; ++i)
				{
					resdata.unlock_bosses[i] = new TeamBattleBossInfo();

					IDictionary item = (IDictionary)values[i];

					resdata.unlock_bosses[i].bossid = Convert.ToInt32(item["bossid"]);

					// Flag-like fields are read as sbyte and must lie between -128 and 127.
					resdata.unlock_bosses[i].is_only_my_deck = Convert.ToSByte(item["is_only_my_deck"]);

					resdata.unlock_bosses[i].arthur_limit = Convert.ToSByte(item["arthur_limit"]);

					resdata.unlock_bosses[i].end_turn = Convert.ToInt32(item["end_turn"]);

					resdata.unlock_bosses[i].difficulty = (string)item["difficulty"];

					resdata.unlock_bosses[i].bp_use = Convert.ToInt32(item["bp_use"]);

					resdata.unlock_bosses[i].bp_use_half = Convert.ToInt32(item["bp_use_half"]);

					resdata.unlock_bosses[i].is_continue = Convert.ToSByte(item["is_continue"]);

					resdata.unlock_bosses[i].bg_num = Convert.ToInt32(item["bg_num"]);

					resdata.unlock_bosses[i].pictid = Convert.ToInt32(item["pictid"]);

					resdata.unlock_bosses[i].state = Convert.ToInt32(item["state"]);

					resdata.unlock_bosses[i].hint = (string)item["hint"];

					IList values1;
					// The reward card list is only allocated for a non-empty list. Each entry
					// needs cardid and is_new, and each missing one reads as 0.
					values1 = (IList)item["reward_cardids"];
					if (values1!=null && values1.Count>0)
					{
						resdata.unlock_bosses[i].reward_cardids = new TeamBattleBossRewardCardIdInfo[values1.Count];
						for(int i1=0; i1<values1.Count; ++i1)
						{
							resdata.unlock_bosses[i].reward_cardids[i1] = new TeamBattleBossRewardCardIdInfo();

							IDictionary item1 = (IDictionary)values1[i1];

							resdata.unlock_bosses[i].reward_cardids[i1].cardid = Convert.ToInt32(item1["cardid"]);

							resdata.unlock_bosses[i].reward_cardids[i1].is_new = Convert.ToSByte(item1["is_new"]);
						}
					}

					IList values_unlock_bosses;
					// The reward sphr list is handled the same way, under its own index variable.
					values_unlock_bosses = (IList)item["reward_sphrids"];
					if (values_unlock_bosses!=null && values_unlock_bosses.Count>0)
					{
						resdata.unlock_bosses[i].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[values_unlock_bosses.Count];
						for(int i_unlock_bosses=0; i_unlock_bosses<values_unlock_bosses.Count; ++i_unlock_bosses)
						{
							resdata.unlock_bosses[i].reward_sphrids[i_unlock_bosses] = new TeamBattleBossRewardSphrIdInfo();

							IDictionary item_unlock_bosses = (IDictionary)values_unlock_bosses[i_unlock_bosses];
							resdata.unlock_bosses[i].reward_sphrids[i_unlock_bosses].sphrid = Convert.ToInt32(item_unlock_bosses["sphrid"]);

							resdata.unlock_bosses[i].reward_sphrids[i_unlock_bosses].is_new = Convert.ToSByte(item_unlock_bosses["is_new"]);
						}
					}

					resdata.unlock_bosses[i].is_model = Convert.ToInt32(item["is_model"]);

					IList values_unlock_bosses1;
					// user_buff_id is a plain list of numbers, so each element is converted
					// directly rather than read from an object.
					values_unlock_bosses1 = (IList)item["user_buff_id"];
					if (values_unlock_bosses1!=null && values_unlock_bosses1.Count>0)
					{
						resdata.unlock_bosses[i].user_buff_id = new int[values_unlock_bosses1.Count];
						for(int i_unlock_bosses1=0; i_unlock_bosses1<values_unlock_bosses1.Count; ++i_unlock_bosses1)
						{
							resdata.unlock_bosses[i].user_buff_id[i_unlock_bosses1] = Convert.ToInt32(values_unlock_bosses1[i_unlock_bosses1]);
						}
					}

					resdata.unlock_bosses[i].unlock_expire_time = Convert.ToInt32(item["unlock_expire_time"]);

					resdata.unlock_bosses[i].is_daily_ranking = Convert.ToSByte(item["is_daily_ranking"]);

					// awake must be present as an object on every boss. Its fields are written
					// into an awake value that this code never creates.
					IDictionary item_awake = (IDictionary)item["awake"];
					resdata.unlock_bosses[i].awake.is_turn = Convert.ToSByte(item_awake["is_turn"]);

					resdata.unlock_bosses[i].awake.is_cost = Convert.ToSByte(item_awake["is_cost"]);

					resdata.unlock_bosses[i].awake.is_buff = Convert.ToSByte(item_awake["is_buff"]);

					resdata.unlock_bosses[i].awake.is_sphr_count = Convert.ToSByte(item_awake["is_sphr_count"]);

					resdata.unlock_bosses[i].awake.is_deck_trash = Convert.ToSByte(item_awake["is_deck_trash"]);

					resdata.unlock_bosses[i].awake.is_deal = Convert.ToSByte(item_awake["is_deal"]);

					IList values_unlock_bosses2;
					// challenge entries are read as sbyte, so num, state_bit and is_new must each
					// fit -128 to 127.
					values_unlock_bosses2 = (IList)item["challenge"];
					if (values_unlock_bosses2!=null && values_unlock_bosses2.Count>0)
					{
						resdata.unlock_bosses[i].challenge = new ChallengeProgress[values_unlock_bosses2.Count];
						for(int i_unlock_bosses2=0; i_unlock_bosses2<values_unlock_bosses2.Count; ++i_unlock_bosses2)
						{
							resdata.unlock_bosses[i].challenge[i_unlock_bosses2] = new ChallengeProgress();

							IDictionary item_unlock_bosses2 = (IDictionary)values_unlock_bosses2[i_unlock_bosses2];
							resdata.unlock_bosses[i].challenge[i_unlock_bosses2].num = Convert.ToSByte(item_unlock_bosses2["num"]);

							resdata.unlock_bosses[i].challenge[i_unlock_bosses2].state_bit = Convert.ToSByte(item_unlock_bosses2["state_bit"]);

							resdata.unlock_bosses[i].challenge[i_unlock_bosses2].is_new = Convert.ToSByte(item_unlock_bosses2["is_new"]);
						}
					}

					resdata.unlock_bosses[i].is_lock = Convert.ToSByte(item["is_lock"]);

					// unlock is a required object; its fields are the text and section id for the
					// story location tied to the boss.
					IDictionary item_unlock_bosses3 = (IDictionary)item["unlock"];
					resdata.unlock_bosses[i].unlock.name = (string)item_unlock_bosses3["name"];

					resdata.unlock_bosses[i].unlock.difficulty = (string)item_unlock_bosses3["difficulty"];

					resdata.unlock_bosses[i].unlock.story_tab_name = (string)item_unlock_bosses3["story_tab_name"];

					resdata.unlock_bosses[i].unlock.story_sectionid = Convert.ToInt32(item_unlock_bosses3["story_sectionid"]);

					resdata.unlock_bosses[i].unlock.story_section_title = (string)item_unlock_bosses3["story_section_title"];

					resdata.unlock_bosses[i].unlock.story_title = (string)item_unlock_bosses3["story_title"];

					resdata.unlock_bosses[i].unlock.story_teambattle_group_name = (string)item_unlock_bosses3["story_teambattle_group_name"];

					resdata.unlock_bosses[i].unlock.story_teambattle_title = (string)item_unlock_bosses3["story_teambattle_title"];
				}
			}

			// update_items uses the same item layout as the unlock response, with exchange and
			// reward required on every entry.
			values = (IList)p_data["update_items"];
			if (values!=null && values.Count>0)
			{
				resdata.update_items = new ItemInfo[values.Count];
				for(int i=0; i<values.Count; ++i)
				{
					resdata.update_items[i] = new ItemInfo();

					IDictionary item = (IDictionary)values[i];

					resdata.update_items[i].itemid = Convert.ToInt32(item["itemid"]);

					resdata.update_items[i].num = Convert.ToInt32(item["num"]);

					resdata.update_items[i].limit_time = Convert.ToInt32(item["limit_time"]);

					IDictionary item_exchange = (IDictionary)item["exchange"];
					resdata.update_items[i].exchange.is_appear_event = Convert.ToSByte(item_exchange["is_appear_event"]);

					resdata.update_items[i].exchange.eventid = Convert.ToInt32(item_exchange["eventid"]);

					resdata.update_items[i].exchange.need_num = Convert.ToInt32(item_exchange["need_num"]);

					IDictionary item_exchange_reward = (IDictionary)item_exchange["reward"];
					resdata.update_items[i].exchange.reward.type = Convert.ToInt32(item_exchange_reward["type"]);

					resdata.update_items[i].exchange.reward.num = Convert.ToInt32(item_exchange_reward["num"]);

					resdata.update_items[i].exchange.reward.reward_typeid = Convert.ToInt32(item_exchange_reward["reward_typeid"]);

					resdata.update_items[i].exchange.reward.card_lv = Convert.ToInt16(item_exchange_reward["card_lv"]);

					resdata.update_items[i].exchange.reward.card_fame = Convert.ToInt16(item_exchange_reward["card_fame"]);

					resdata.update_items[i].exchange.reward.card_love = Convert.ToInt32(item_exchange_reward["card_love"]);

					IList values_exchange_reward;
					values_exchange_reward = (IList)item_exchange_reward["card_skill_lv"];
					if (values_exchange_reward!=null && values_exchange_reward.Count>0)
					{
						resdata.update_items[i].exchange.reward.card_skill_lv = new short[values_exchange_reward.Count];
						for(int i_exchange_reward=0; i_exchange_reward<values_exchange_reward.Count; ++i_exchange_reward)
						{
							// Each skill level is converted to short, and any value out of range
							// throws OverflowException.
							resdata.update_items[i].exchange.reward.card_skill_lv[i_exchange_reward] = Convert.ToInt16(values_exchange_reward[i_exchange_reward]);
						}
					}
				}
			}


			// The handler receives the bosses and updated items parsed above; a list that was
			// missing or empty leaves its field as the new object had it.
			return this.onUserBuffExec(resdata);
		}
		// HTTPレスポンスが帰ってくると、このメソッドが呼ばれる。
		// プロトコル固有のレスポンス処理を実装してください。
		// respは prtotoSendでSendDataを渡した場合は、UserBuffExecReceiveData。
		// それ以外はnullが渡る可能性あり。
		// no errorは0を返す。
		protected virtual int onUserBuffExec(UserBuffExecReceiveData resp) { return 0; }
	}
}
