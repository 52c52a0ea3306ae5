/*
 * Builds request bodies for popup and share-code server calls and decodes the replies into data
 * objects passed to overridable hooks. Each *Send method serializes its fields with MiniJSON and
 * passes the body, a PROTO_METHOD_DEF value and its matching *Receive method to SendCall. Most
 * receive methods split a newline-separated response and route the common part to CommonReceive
 * and the popup part to PopupReceive before touching the body. PopupReceive is therefore both the
 * handler for popup replies and a shared decoder for popup lists attached to other replies, and
 * every path ends in a protected virtual on* hook.
 */
namespace proto
{
	using System;
	using System.Collections.Generic;
	
	
	public partial class ProtoGen
	{
		/// <summary>
		/// Decodes a JSON object whose "popup" list describes popups. Each popup may carry item
		/// shop lineups, gacha entries, missions and item icons. The result goes to onPopup, and
		/// the method returns onPopup's value. The other receive methods also call it on the third
		/// newline part of their responses, so its return value gates them: a negative result from
		/// an onPopup override sends them down their failure branch.
		/// </summary>
		public int PopupReceive(string json)
		{
			string text = json;
			PopupReceiveData data = new PopupReceiveData();
			// An empty string yields a PopupReceiveData whose popup array is left unassigned; this
			// is the path taken when a response has fewer than three newline parts.
			if (text.Length == 0)
			{
				return onPopup(data);
			}
			// Numbers below go through System.Convert, so a null value becomes 0, including an
			// absent key, for which the non-generic dictionary indexer yields null. A value
			// outside the target range throws OverflowException, for example 200 for an sbyte
			// field, and that aborts the parse before onPopup runs.
			System.Collections.IDictionary root = ((System.Collections.IDictionary)(MiniJSON.Json.Deserialize(text)));
			System.Collections.IList popupList = ((System.Collections.IList)(root[((string)("popup"))]));
			// A null or empty list leaves data.popup unassigned rather than making a zero-length
			// array, so consumers must check for null; every nested list below follows the same
			// pattern.
			if (((popupList != null) 
						&& (((System.Collections.ICollection)(popupList)).Count > 0)))
			{
				// The array is sized to the list count and filled by index, so entry i matches
				// JSON element i; three popup objects give PopupInfo[3].
				data.popup = new PopupInfo[((System.Collections.ICollection)(popupList)).Count];
				for (int popupIndex = 0; (popupIndex < ((System.Collections.ICollection)(popupList)).Count); popupIndex = (popupIndex + 1))
				{
					data.popup[popupIndex] = new PopupInfo();
					// Each list element must be a JSON object; any other element makes this cast
					// throw.
					System.Collections.IDictionary popupDict = ((System.Collections.IDictionary)(popupList[popupIndex]));
					data.popup[popupIndex].popupid = System.Convert.ToInt32(popupDict[((string)("popupid"))]);
					// Type and flag fields are narrowed to sbyte, so only values from -128 to 127
					// fit.
					data.popup[popupIndex].popup_type = System.Convert.ToSByte(popupDict[((string)("popup_type"))]);
					data.popup[popupIndex].priority = System.Convert.ToInt32(popupDict[((string)("priority"))]);
					data.popup[popupIndex].is_spview = System.Convert.ToSByte(popupDict[((string)("is_spview"))]);
					// String fields are plain casts: a missing key or JSON null gives null, and a
					// non-string value such as a number throws InvalidCastException.
					data.popup[popupIndex].banner_url = ((string)(popupDict[((string)("banner_url"))]));
					data.popup[popupIndex].open_url = ((string)(popupDict[((string)("open_url"))]));
					data.popup[popupIndex].title_text = ((string)(popupDict[((string)("title_text"))]));
					data.popup[popupIndex].body_text = ((string)(popupDict[((string)("body_text"))]));
					data.popup[popupIndex].button_text = ((string)(popupDict[((string)("button_text"))]));
					data.popup[popupIndex].destination = ((string)(popupDict[((string)("destination"))]));
					data.popup[popupIndex].is_system = System.Convert.ToSByte(popupDict[((string)("is_system"))]);
					// Item lineups: each entry becomes an ItemShopLineupInfo, optionally with its
					// own interiors list decoded one level deeper.
					System.Collections.IList lineupList = ((System.Collections.IList)(popupDict[((string)("item_lineup"))]));
					if (((lineupList != null) 
								&& (((System.Collections.ICollection)(lineupList)).Count > 0)))
					{
						data.popup[popupIndex].item_lineup = new ItemShopLineupInfo[((System.Collections.ICollection)(lineupList)).Count];
						for (int lineupIndex = 0; (lineupIndex < ((System.Collections.ICollection)(lineupList)).Count); lineupIndex = (lineupIndex + 1))
						{
							data.popup[popupIndex].item_lineup[lineupIndex] = new ItemShopLineupInfo();
							System.Collections.IDictionary lineupDict = ((System.Collections.IDictionary)(lineupList[lineupIndex]));
							data.popup[popupIndex].item_lineup[lineupIndex].item_shop_lineupid = System.Convert.ToInt32(lineupDict[((string)("item_shop_lineupid"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].pictid = System.Convert.ToInt32(lineupDict[((string)("pictid"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].lineup_name = ((string)(lineupDict[((string)("lineup_name"))]));
							// The enum is read by turning the raw value into text and parsing it,
							// so either a member name or a number is accepted. A numeric 3 becomes
							// "3" and then PAY_TYPE value 3, even if no member has that value.
							// Unlike the Convert fields, this key must be present, because
							// ToString is called on the looked-up value.
							data.popup[popupIndex].item_lineup[lineupIndex].pay_type = ((PAY_TYPE)(((int)(System.Enum.Parse(typeof(PAY_TYPE), lineupDict[((string)("pay_type"))].ToString())))));
							data.popup[popupIndex].item_lineup[lineupIndex].pay_typeid = System.Convert.ToInt32(lineupDict[((string)("pay_typeid"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].price = System.Convert.ToInt32(lineupDict[((string)("price"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].stock_num = System.Convert.ToInt32(lineupDict[((string)("stock_num"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].stock_remain_num = System.Convert.ToInt32(lineupDict[((string)("stock_remain_num"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].stock_type = System.Convert.ToSByte(lineupDict[((string)("stock_type"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].appear_end = System.Convert.ToInt32(lineupDict[((string)("appear_end"))]);
							data.popup[popupIndex].item_lineup[lineupIndex].note = ((string)(lineupDict[((string)("note"))]));
							data.popup[popupIndex].item_lineup[lineupIndex].buy_num_max = System.Convert.ToInt32(lineupDict[((string)("buy_num_max"))]);
							// Interiors belong to the current lineup; an absent list leaves
							// interiors null on that lineup only.
							System.Collections.IList interiorList = ((System.Collections.IList)(lineupDict[((string)("interiors"))]));
							if (((interiorList != null) 
										&& (((System.Collections.ICollection)(interiorList)).Count > 0)))
							{
								data.popup[popupIndex].item_lineup[lineupIndex].interiors = new ItemShopLineupInteriorInfo[((System.Collections.ICollection)(interiorList)).Count];
								for (int interiorIndex = 0; (interiorIndex < ((System.Collections.ICollection)(interiorList)).Count); interiorIndex = (interiorIndex + 1))
								{
									data.popup[popupIndex].item_lineup[lineupIndex].interiors[interiorIndex] = new ItemShopLineupInteriorInfo();
									System.Collections.IDictionary interiorDict = ((System.Collections.IDictionary)(interiorList[interiorIndex]));
									// Same name-or-number parsing as pay_type, against
									// ITEM_SHOP_BUY_TYPE.
									data.popup[popupIndex].item_lineup[lineupIndex].interiors[interiorIndex].buy_type = ((ITEM_SHOP_BUY_TYPE)(((int)(System.Enum.Parse(typeof(ITEM_SHOP_BUY_TYPE), interiorDict[((string)("buy_type"))].ToString())))));
									data.popup[popupIndex].item_lineup[lineupIndex].interiors[interiorIndex].buy_typeid = System.Convert.ToInt32(interiorDict[((string)("buy_typeid"))]);
									data.popup[popupIndex].item_lineup[lineupIndex].interiors[interiorIndex].num = System.Convert.ToInt32(interiorDict[((string)("num"))]);
									data.popup[popupIndex].item_lineup[lineupIndex].interiors[interiorIndex].own_num = System.Convert.ToInt32(interiorDict[((string)("own_num"))]);
								}
							}
						}
					}
					// Gacha entries are decoded independently of the lineups above; a popup may
					// carry both, either or neither.
					System.Collections.IList gachaList = ((System.Collections.IList)(popupDict[((string)("gacha"))]));
					if (((gachaList != null) 
								&& (((System.Collections.ICollection)(gachaList)).Count > 0)))
					{
						data.popup[popupIndex].gacha = new GachaInfo[((System.Collections.ICollection)(gachaList)).Count];
						for (int gachaIndex = 0; (gachaIndex < ((System.Collections.ICollection)(gachaList)).Count); gachaIndex = (gachaIndex + 1))
						{
							data.popup[popupIndex].gacha[gachaIndex] = new GachaInfo();
							System.Collections.IDictionary gachaDict = ((System.Collections.IDictionary)(gachaList[gachaIndex]));
							data.popup[popupIndex].gacha[gachaIndex].gachaid = System.Convert.ToInt32(gachaDict[((string)("gachaid"))]);
							data.popup[popupIndex].gacha[gachaIndex].gacha_name = ((string)(gachaDict[((string)("gacha_name"))]));
							data.popup[popupIndex].gacha[gachaIndex].buymsg = ((string)(gachaDict[((string)("buymsg"))]));
							data.popup[popupIndex].gacha[gachaIndex].submsg = ((string)(gachaDict[((string)("submsg"))]));
							data.popup[popupIndex].gacha[gachaIndex].category_num = System.Convert.ToInt32(gachaDict[((string)("category_num"))]);
							data.popup[popupIndex].gacha[gachaIndex].order_num = System.Convert.ToInt32(gachaDict[((string)("order_num"))]);
							data.popup[popupIndex].gacha[gachaIndex].groupid = System.Convert.ToInt32(gachaDict[((string)("groupid"))]);
							data.popup[popupIndex].gacha[gachaIndex].gacha_type = System.Convert.ToSByte(gachaDict[((string)("gacha_type"))]);
							data.popup[popupIndex].gacha[gachaIndex].arthur_type = System.Convert.ToSByte(gachaDict[((string)("arthur_type"))]);
							data.popup[popupIndex].gacha[gachaIndex].pay_type = ((PAY_TYPE)(((int)(System.Enum.Parse(typeof(PAY_TYPE), gachaDict[((string)("pay_type"))].ToString())))));
							data.popup[popupIndex].gacha[gachaIndex].pay_typeid = System.Convert.ToInt32(gachaDict[((string)("pay_typeid"))]);
							data.popup[popupIndex].gacha[gachaIndex].price = System.Convert.ToInt32(gachaDict[((string)("price"))]);
							data.popup[popupIndex].gacha[gachaIndex].card_num = System.Convert.ToInt32(gachaDict[((string)("card_num"))]);
							data.popup[popupIndex].gacha[gachaIndex].card_num_max = System.Convert.ToInt32(gachaDict[((string)("card_num_max"))]);
							data.popup[popupIndex].gacha[gachaIndex].play_count = System.Convert.ToInt32(gachaDict[((string)("play_count"))]);
							data.popup[popupIndex].gacha[gachaIndex].play_count_priority_price = System.Convert.ToInt32(gachaDict[((string)("play_count_priority_price"))]);
							data.popup[popupIndex].gacha[gachaIndex].play_count_1day = System.Convert.ToInt32(gachaDict[((string)("play_count_1day"))]);
							data.popup[popupIndex].gacha[gachaIndex].play_count_max = System.Convert.ToInt32(gachaDict[((string)("play_count_max"))]);
							data.popup[popupIndex].gacha[gachaIndex].play_count_1day_max = System.Convert.ToInt32(gachaDict[((string)("play_count_1day_max"))]);
							data.popup[popupIndex].gacha[gachaIndex].user_select_max = System.Convert.ToInt32(gachaDict[((string)("user_select_max"))]);
							data.popup[popupIndex].gacha[gachaIndex].is_stepup_price = System.Convert.ToSByte(gachaDict[((string)("is_stepup_price"))]);
							data.popup[popupIndex].gacha[gachaIndex].is_daily_first = System.Convert.ToSByte(gachaDict[((string)("is_daily_first"))]);
							data.popup[popupIndex].gacha[gachaIndex].image_l_url = ((string)(gachaDict[((string)("image_l_url"))]));
							data.popup[popupIndex].gacha[gachaIndex].image_s_url = ((string)(gachaDict[((string)("image_s_url"))]));
							data.popup[popupIndex].gacha[gachaIndex].info_url = ((string)(gachaDict[((string)("info_url"))]));
							data.popup[popupIndex].gacha[gachaIndex].end_time = System.Convert.ToInt32(gachaDict[((string)("end_time"))]);
							// Gifts nest three levels: each gift holds rewards, each reward wraps
							// one reward object, and that object may list card skill levels.
							System.Collections.IList giftList = ((System.Collections.IList)(gachaDict[((string)("gifts"))]));
							if (((giftList != null) 
										&& (((System.Collections.ICollection)(giftList)).Count > 0)))
							{
								data.popup[popupIndex].gacha[gachaIndex].gifts = new GachaGiftInfo[((System.Collections.ICollection)(giftList)).Count];
								for (int giftIndex = 0; (giftIndex < ((System.Collections.ICollection)(giftList)).Count); giftIndex = (giftIndex + 1))
								{
									data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex] = new GachaGiftInfo();
									System.Collections.IDictionary giftDict = ((System.Collections.IDictionary)(giftList[giftIndex]));
									// is_random is read as a full int, not narrowed like the sbyte
									// flags above.
									data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].is_random = System.Convert.ToInt32(giftDict[((string)("is_random"))]);
									System.Collections.IList giftRewardList = ((System.Collections.IList)(giftDict[((string)("rewards"))]));
									if (((giftRewardList != null) 
												&& (((System.Collections.ICollection)(giftRewardList)).Count > 0)))
									{
										data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards = new GachaGiftRewardInfo[((System.Collections.ICollection)(giftRewardList)).Count];
										for (int giftRewardIndex = 0; (giftRewardIndex < ((System.Collections.ICollection)(giftRewardList)).Count); giftRewardIndex = (giftRewardIndex + 1))
										{
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex] = new GachaGiftRewardInfo();
											System.Collections.IDictionary giftRewardDict = ((System.Collections.IDictionary)(giftRewardList[giftRewardIndex]));
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].is_empty = System.Convert.ToInt32(giftRewardDict[((string)("is_empty"))]);
											// No reward object is created here; its fields are
											// written into the reward member of the
											// GachaGiftRewardInfo built just above.
											System.Collections.IDictionary rewardDict = ((System.Collections.IDictionary)(giftRewardDict[((string)("reward"))]));
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.type = System.Convert.ToInt32(rewardDict[((string)("type"))]);
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.num = System.Convert.ToInt32(rewardDict[((string)("num"))]);
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.reward_typeid = System.Convert.ToInt32(rewardDict[((string)("reward_typeid"))]);
											// Card level and fame are narrowed to short, so values
											// beyond the Int16 range throw.
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.card_lv = System.Convert.ToInt16(rewardDict[((string)("card_lv"))]);
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.card_fame = System.Convert.ToInt16(rewardDict[((string)("card_fame"))]);
											data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.card_love = System.Convert.ToInt32(rewardDict[((string)("card_love"))]);
											System.Collections.IList rewardSkillList = ((System.Collections.IList)(rewardDict[((string)("card_skill_lv"))]));
											if (((rewardSkillList != null) 
														&& (((System.Collections.ICollection)(rewardSkillList)).Count > 0)))
											{
												// Skill levels are stored one short per list
												// element, in list order.
												data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.card_skill_lv = new short[((System.Collections.ICollection)(rewardSkillList)).Count];
												for (int skillIndex = 0; (skillIndex < ((System.Collections.ICollection)(rewardSkillList)).Count); skillIndex = (skillIndex + 1))
												{
													data.popup[popupIndex].gacha[gachaIndex].gifts[giftIndex].rewards[giftRewardIndex].reward.card_skill_lv[skillIndex] = System.Convert.ToInt16(rewardSkillList[skillIndex]);
												}
											}
										}
									}
								}
							}
							// These gacha fields follow the gifts block but are read from the same
							// gacha dictionary, so their position does not change the result.
							data.popup[popupIndex].gacha[gachaIndex].is_odds_view = System.Convert.ToSByte(gachaDict[((string)("is_odds_view"))]);
							data.popup[popupIndex].gacha[gachaIndex].stepup_count = System.Convert.ToInt32(gachaDict[((string)("stepup_count"))]);
							data.popup[popupIndex].gacha[gachaIndex].is_last_step = System.Convert.ToSByte(gachaDict[((string)("is_last_step"))]);
						}
					}
					// Missions: each carries a RewardInfo list whose entries have the same shape
					// as the gift reward objects above, including optional skill levels.
					System.Collections.IList missionList = ((System.Collections.IList)(popupDict[((string)("mission"))]));
					if (((missionList != null) 
								&& (((System.Collections.ICollection)(missionList)).Count > 0)))
					{
						data.popup[popupIndex].mission = new MissionInfo[((System.Collections.ICollection)(missionList)).Count];
						for (int missionIndex = 0; (missionIndex < ((System.Collections.ICollection)(missionList)).Count); missionIndex = (missionIndex + 1))
						{
							data.popup[popupIndex].mission[missionIndex] = new MissionInfo();
							System.Collections.IDictionary missionDict = ((System.Collections.IDictionary)(missionList[missionIndex]));
							data.popup[popupIndex].mission[missionIndex].missionid = System.Convert.ToInt32(missionDict[((string)("missionid"))]);
							data.popup[popupIndex].mission[missionIndex].tab_type = System.Convert.ToInt32(missionDict[((string)("tab_type"))]);
							data.popup[popupIndex].mission[missionIndex].view_prio = System.Convert.ToInt32(missionDict[((string)("view_prio"))]);
							data.popup[popupIndex].mission[missionIndex].title = ((string)(missionDict[((string)("title"))]));
							data.popup[popupIndex].mission[missionIndex].description = ((string)(missionDict[((string)("description"))]));
							System.Collections.IList missionRewardList = ((System.Collections.IList)(missionDict[((string)("rewards"))]));
							if (((missionRewardList != null) 
										&& (((System.Collections.ICollection)(missionRewardList)).Count > 0)))
							{
								data.popup[popupIndex].mission[missionIndex].rewards = new RewardInfo[((System.Collections.ICollection)(missionRewardList)).Count];
								for (int missionRewardIndex = 0; (missionRewardIndex < ((System.Collections.ICollection)(missionRewardList)).Count); missionRewardIndex = (missionRewardIndex + 1))
								{
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex] = new RewardInfo();
									System.Collections.IDictionary missionRewardDict = ((System.Collections.IDictionary)(missionRewardList[missionRewardIndex]));
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].type = System.Convert.ToInt32(missionRewardDict[((string)("type"))]);
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].num = System.Convert.ToInt32(missionRewardDict[((string)("num"))]);
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].reward_typeid = System.Convert.ToInt32(missionRewardDict[((string)("reward_typeid"))]);
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].card_lv = System.Convert.ToInt16(missionRewardDict[((string)("card_lv"))]);
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].card_fame = System.Convert.ToInt16(missionRewardDict[((string)("card_fame"))]);
									data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].card_love = System.Convert.ToInt32(missionRewardDict[((string)("card_love"))]);
									System.Collections.IList missionSkillList = ((System.Collections.IList)(missionRewardDict[((string)("card_skill_lv"))]));
									if (((missionSkillList != null) 
												&& (((System.Collections.ICollection)(missionSkillList)).Count > 0)))
									{
										data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].card_skill_lv = new short[((System.Collections.ICollection)(missionSkillList)).Count];
										for (int missionSkillIndex = 0; (missionSkillIndex < ((System.Collections.ICollection)(missionSkillList)).Count); missionSkillIndex = (missionSkillIndex + 1))
										{
											data.popup[popupIndex].mission[missionIndex].rewards[missionRewardIndex].card_skill_lv[missionSkillIndex] = System.Convert.ToInt16(missionSkillList[missionSkillIndex]);
										}
									}
								}
							}
							// The remaining mission fields are read after the rewards, from the
							// same mission dictionary.
							data.popup[popupIndex].mission[missionIndex].state = System.Convert.ToInt32(missionDict[((string)("state"))]);
							data.popup[popupIndex].mission[missionIndex].progress_show_type = System.Convert.ToInt32(missionDict[((string)("progress_show_type"))]);
							data.popup[popupIndex].mission[missionIndex].progress_now = System.Convert.ToInt32(missionDict[((string)("progress_now"))]);
							data.popup[popupIndex].mission[missionIndex].progress_max = System.Convert.ToInt32(missionDict[((string)("progress_max"))]);
							data.popup[popupIndex].mission[missionIndex].clear_limit_time = System.Convert.ToInt32(missionDict[((string)("clear_limit_time"))]);
							data.popup[popupIndex].mission[missionIndex].open_url = ((string)(missionDict[((string)("open_url"))]));
						}
					}
					// Item icons reuse RewardInfo and are decoded exactly like mission rewards.
					System.Collections.IList iconList = ((System.Collections.IList)(popupDict[((string)("item_icon"))]));
					if (((iconList != null) 
								&& (((System.Collections.ICollection)(iconList)).Count > 0)))
					{
						data.popup[popupIndex].item_icon = new RewardInfo[((System.Collections.ICollection)(iconList)).Count];
						for (int iconIndex = 0; (iconIndex < ((System.Collections.ICollection)(iconList)).Count); iconIndex = (iconIndex + 1))
						{
							data.popup[popupIndex].item_icon[iconIndex] = new RewardInfo();
							System.Collections.IDictionary iconDict = ((System.Collections.IDictionary)(iconList[iconIndex]));
							data.popup[popupIndex].item_icon[iconIndex].type = System.Convert.ToInt32(iconDict[((string)("type"))]);
							data.popup[popupIndex].item_icon[iconIndex].num = System.Convert.ToInt32(iconDict[((string)("num"))]);
							data.popup[popupIndex].item_icon[iconIndex].reward_typeid = System.Convert.ToInt32(iconDict[((string)("reward_typeid"))]);
							data.popup[popupIndex].item_icon[iconIndex].card_lv = System.Convert.ToInt16(iconDict[((string)("card_lv"))]);
							data.popup[popupIndex].item_icon[iconIndex].card_fame = System.Convert.ToInt16(iconDict[((string)("card_fame"))]);
							data.popup[popupIndex].item_icon[iconIndex].card_love = System.Convert.ToInt32(iconDict[((string)("card_love"))]);
							System.Collections.IList iconSkillList = ((System.Collections.IList)(iconDict[((string)("card_skill_lv"))]));
							if (((iconSkillList != null) 
										&& (((System.Collections.ICollection)(iconSkillList)).Count > 0)))
							{
								data.popup[popupIndex].item_icon[iconIndex].card_skill_lv = new short[((System.Collections.ICollection)(iconSkillList)).Count];
								for (int iconSkillIndex = 0; (iconSkillIndex < ((System.Collections.ICollection)(iconSkillList)).Count); iconSkillIndex = (iconSkillIndex + 1))
								{
									data.popup[popupIndex].item_icon[iconIndex].card_skill_lv[iconSkillIndex] = System.Convert.ToInt16(iconSkillList[iconSkillIndex]);
								}
							}
						}
					}
				}
			}
			// Reached whether or not any popups were found, so onPopup runs once for every call
			// that does not throw.
			return onPopup(data);
		}
		
		/// <summary>
		/// Hook for decoded popup data; this class ignores it and returns 0. An override returning
		/// a negative value makes PopupReceive report failure to the receive methods that call it.
		/// </summary>
		protected virtual int onPopup(PopupReceiveData data)
		{
			return 0;
		}
		
		/// <summary>
		/// Requests popups with PopupReceive as the reply handler, so the whole reply is decoded as
		/// popup JSON with no common part. No field of sendData is read: a null sendData sends the
		/// serialized empty dictionary, and any other value sends an empty body.
		/// </summary>
		public int PopupSend(PopupSendData sendData)
		{
			System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
			string body = null;
			if ((sendData == null))
			{
				body = ((string)(MiniJSON.Json.Serialize(fields)));
				return SendCall(body, PROTO_METHOD_DEF.POPUP, PopupReceive);
			}
			body = string.Empty;
			return SendCall(body, PROTO_METHOD_DEF.POPUP, PopupReceive);
		}
		
		public int PopupExecReceive(string response)
		{
			// The response is newline-separated: part 0 is the common section, part 1 the body and
			// part 2 a popup list, and missing parts become empty strings.
			string[] parts = response.Split('\n');
			string commonPart = parts[0];
			string bodyPart = ((parts.Length > 1) ? parts[1] : string.Empty);
			string popupPart = ((parts.Length > 2) ? parts[2] : string.Empty);
			PopupExecReceiveData data = null;
			// The checks short-circuit in order: if CommonReceive fails, PopupReceive is not
			// called and onPopup does not fire. The body length is tested only after both succeed.
			if (((CommonReceive(commonPart) < 0) 
						|| ((PopupReceive(popupPart) < 0) 
						|| (bodyPart.Length == 0))))
			{
				// data is never assigned in this method, so onPopupExec receives null on both
				// paths and overrides must accept null.
				return onPopupExec(data);
			}
			return onPopupExec(data);
		}
		
		/// <summary>
		/// Hook for the popup-exec reply; returns 0 here.
		/// </summary>
		protected virtual int onPopupExec(PopupExecReceiveData data)
		{
			return 0;
		}
		
		/// <summary>
		/// Sends the chosen popup's popupid and is_system values to the server, with
		/// PopupExecReceive handling the reply; a null sendData sends an empty JSON object instead.
		/// </summary>
		public int PopupExecSend(PopupExecSendData sendData)
		{
			System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
			string body = null;
			if ((sendData == null))
			{
				body = ((string)(MiniJSON.Json.Serialize(fields)));
				return SendCall(body, PROTO_METHOD_DEF.POPUPEXEC, PopupExecReceive);
			}
			fields.Add("popupid", sendData.popupid);
			fields.Add("is_system", sendData.is_system);
			body = ((string)(MiniJSON.Json.Serialize(fields)));
			return SendCall(body, PROTO_METHOD_DEF.POPUPEXEC, PopupExecReceive);
		}
		
		public int ShareCodeVerifyReceive(string response)
		{
			// Same three-part split as PopupExecReceive; an attached popup list is decoded through
			// PopupReceive before onShareCodeVerify runs.
			string[] parts = response.Split('\n');
			string commonPart = parts[0];
			string bodyPart = ((parts.Length > 1) ? parts[1] : string.Empty);
			string popupPart = ((parts.Length > 2) ? parts[2] : string.Empty);
			// Left null, so onShareCodeVerify is called with null whatever the checks find.
			ShareCodeVerifyReceiveData data = null;
			if (((CommonReceive(commonPart) < 0) 
						|| ((PopupReceive(popupPart) < 0) 
						|| (bodyPart.Length == 0))))
			{
				return onShareCodeVerify(data);
			}
			return onShareCodeVerify(data);
		}
		
		/// <summary>
		/// Hook for the share-code verify reply; returns 0 here.
		/// </summary>
		protected virtual int onShareCodeVerify(ShareCodeVerifyReceiveData data)
		{
			return 0;
		}
		
		/// <summary>
		/// Sends the share code under the key "code", with ShareCodeVerifyReceive handling the
		/// reply; a null sendData sends an empty JSON object.
		/// </summary>
		public int ShareCodeVerifySend(ShareCodeVerifySendData sendData)
		{
			System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
			string body = null;
			if ((sendData == null))
			{
				body = ((string)(MiniJSON.Json.Serialize(fields)));
				return SendCall(body, PROTO_METHOD_DEF.SHARECODEVERIFY, ShareCodeVerifyReceive);
			}
			fields.Add("code", sendData.code);
			body = ((string)(MiniJSON.Json.Serialize(fields)));
			return SendCall(body, PROTO_METHOD_DEF.SHARECODEVERIFY, ShareCodeVerifyReceive);
		}
		
		public int ShareCodePublishReceive(string response)
		{
			string[] parts = response.Split('\n');
			string commonPart = parts[0];
			string bodyPart = ((parts.Length > 1) ? parts[1] : string.Empty);
			string popupPart = ((parts.Length > 2) ? parts[2] : string.Empty);
			// Created up front so the failure path still hands onShareCodePublish a non-null
			// object, with its fields at their defaults.
			ShareCodePublishReceiveData data = new ShareCodePublishReceiveData();
			// Any failure, including an empty body part, skips decoding and passes the hook the
			// default-valued data.
			if (((CommonReceive(commonPart) < 0) 
						|| ((PopupReceive(popupPart) < 0) 
						|| (bodyPart.Length == 0))))
			{
				return onShareCodePublish(data);
			}
			// Decoded only after the common and popup parts succeed and the body is non-empty. The
			// strings are cast directly and the two times go through Convert.ToInt32, so a missing
			// time reads as 0 and one beyond the int range throws.
			System.Collections.IDictionary bodyDict = ((System.Collections.IDictionary)(MiniJSON.Json.Deserialize(bodyPart)));
			data.inviteid = ((string)(bodyDict[((string)("inviteid"))]));
			data.code = ((string)(bodyDict[((string)("code"))]));
			data.expire_time = System.Convert.ToInt32(bodyDict[((string)("expire_time"))]);
			data.now_time = System.Convert.ToInt32(bodyDict[((string)("now_time"))]);
			return onShareCodePublish(data);
		}
		
		/// <summary>
		/// Hook for the published share code; returns 0 here.
		/// </summary>
		protected virtual int onShareCodePublish(ShareCodePublishReceiveData data)
		{
			return 0;
		}
		
		/// <summary>
		/// Asks the server to publish a share code, with ShareCodePublishReceive handling the
		/// reply. No field of sendData is read: a null sendData sends an empty JSON object,
		/// otherwise the body is empty.
		/// </summary>
		public int ShareCodePublishSend(ShareCodePublishSendData sendData)
		{
			System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
			string body = null;
			if ((sendData == null))
			{
				body = ((string)(MiniJSON.Json.Serialize(fields)));
				return SendCall(body, PROTO_METHOD_DEF.SHARECODEPUBLISH, ShareCodePublishReceive);
			}
			body = string.Empty;
			return SendCall(body, PROTO_METHOD_DEF.SHARECODEPUBLISH, ShareCodePublishReceive);
		}
		
		public int ShareCodeQuitReceive(string response)
		{
			// Same split and checks as the other receive methods; the body part is tested for
			// length but never decoded.
			string[] parts = response.Split('\n');
			string commonPart = parts[0];
			string bodyPart = ((parts.Length > 1) ? parts[1] : string.Empty);
			string popupPart = ((parts.Length > 2) ? parts[2] : string.Empty);
			// Never assigned, so onShareCodeQuit receives null on every path.
			ShareCodeQuitReceiveData data = null;
			if (((CommonReceive(commonPart) < 0) 
						|| ((PopupReceive(popupPart) < 0) 
						|| (bodyPart.Length == 0))))
			{
				return onShareCodeQuit(data);
			}
			return onShareCodeQuit(data);
		}
		
		/// <summary>
		/// Hook for the share-code quit reply; returns 0 here.
		/// </summary>
		protected virtual int onShareCodeQuit(ShareCodeQuitReceiveData data)
		{
			return 0;
		}
		
		/// <summary>
		/// Same body rule as ShareCodePublishSend, routed to SHARECODEQUIT with
		/// ShareCodeQuitReceive as the reply handler.
		/// </summary>
		public int ShareCodeQuitSend(ShareCodeQuitSendData sendData)
		{
			System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>();
			string body = null;
			if ((sendData == null))
			{
				body = ((string)(MiniJSON.Json.Serialize(fields)));
				return SendCall(body, PROTO_METHOD_DEF.SHARECODEQUIT, ShareCodeQuitReceive);
			}
			body = string.Empty;
			return SendCall(body, PROTO_METHOD_DEF.SHARECODEQUIT, ShareCodeQuitReceive);
		}
		
		/// <summary>
		/// Shape shared by every *Receive method here: the raw response text goes in, and the
		/// hook's int result comes out.
		/// </summary>
		public delegate int ProtoRecvFunc(string response);
	}
}
