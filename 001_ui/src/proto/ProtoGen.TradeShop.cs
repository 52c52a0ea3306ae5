/*
 * Handles the client side of three trade-shop calls: two shop-listing variants and a request for
 * one shop's lineup. Each Send method builds a JSON payload and passes it to SendCall with a
 * PROTO_METHOD_DEF id and the matching Receive method. Each Receive method splits the reply on
 * '\n' into a common-status part, a JSON body and a popup part. It runs CommonReceive, then
 * PopupReceive, then decodes the body into a typed buffer. Every Receive ends by calling a
 * protected virtual on* hook and returns that hook's value. The hooks return 0 unless a subclass
 * of ProtoGen overrides them.
 */
namespace proto {
	using System;
	using System.Collections;

	public partial class ProtoGen {
		/// <summary>
		/// Decodes the first listing reply. Part 0 is the status, part 1 the JSON body and part 2
		/// the popup; missing trailing parts become empty strings, so "s\n{...}" yields an empty
		/// popup. Split always returns at least one element, so p_results[0] exists for any
		/// non-null pResult.
		/// </summary>
		public int TradeShopShowReceive(string pResult){
			string[] p_results = pResult.Split('\n');
			string p_common = p_results[0];
			string p_data = p_results.Length > 1 ? p_results[1] : string.Empty;
			string p_popup = p_results.Length > 2 ? p_results[2] : string.Empty;
			// The buffer is created before any check, so the hook gets a non-null object even when
			// decoding is skipped; its shops array then keeps its default.
			TradeShopShowReceiveData p_data_buf = new TradeShopShowReceiveData();
			// The checks stop at the first hit. A negative CommonReceive skips PopupReceive
			// entirely, a negative PopupReceive skips decoding, and an empty body skips it too.
			// The empty branches fall through to the hook call.
			if(CommonReceive(p_common) < 0) {
			} else if(PopupReceive(p_popup) < 0) {
			} else if(p_data.Length == 0) {
			} else {
				// The body must deserialize to a JSON object; any other top-level value, such as
				// an array, makes this cast throw InvalidCastException.
				IDictionary idict = (IDictionary)MiniJSON.Json.Deserialize(p_data);
				IList ilist_shops;
				p_data_buf.shops = null;
				ilist_shops = (IList)idict["shops"];
				// A null or zero-length "shops" list leaves shops null rather than empty, so
				// handlers must null-check it. The same rule applies to every nested list decoded
				// below.
				if(ilist_shops != null && ilist_shops.Count > 0){
					p_data_buf.shops = new TradeShopInfo[ilist_shops.Count];
					for(int ii_shops = 0; ii_shops < ilist_shops.Count; ++ii_shops){
						p_data_buf.shops[ii_shops] = new TradeShopInfo();
						IDictionary idict_shops = (IDictionary)ilist_shops[ii_shops];
						// Convert.ToInt32 takes the boxed JSON number and turns null into 0. A
						// value outside int range throws OverflowException, and nothing in this
						// method catches it.
						p_data_buf.shops[ii_shops].trade_shopid = Convert.ToInt32(idict_shops["trade_shopid"]);
						// A direct cast: a JSON null stays null, but a non-string value throws
						// InvalidCastException.
						p_data_buf.shops[ii_shops].name = (string)idict_shops["name"];
						p_data_buf.shops[ii_shops].text = (string)idict_shops["text"];
						p_data_buf.shops[ii_shops].shop_type = Convert.ToInt32(idict_shops["shop_type"]);
						// In this variant a shop's cost is described once per shop, by
						// point_typeid and point_num plus the optional card conditions decoded
						// next.
						p_data_buf.shops[ii_shops].point_typeid = Convert.ToInt32(idict_shops["point_typeid"]);
						p_data_buf.shops[ii_shops].point_num = Convert.ToInt32(idict_shops["point_num"]);
						IList ilist_point_card_condition;
						p_data_buf.shops[ii_shops].point_card_condition = null;
						ilist_point_card_condition = (IList)idict_shops["point_card_condition"];
						// Each condition entry carries only a rarity_plus integer.
						if(ilist_point_card_condition != null && ilist_point_card_condition.Count > 0){
							p_data_buf.shops[ii_shops].point_card_condition = new TradeShopPointCardConditionInfo[ilist_point_card_condition.Count];
							for(int ii_point_card_condition = 0; ii_point_card_condition < ilist_point_card_condition.Count; ++ii_point_card_condition){
								p_data_buf.shops[ii_shops].point_card_condition[ii_point_card_condition] = new TradeShopPointCardConditionInfo();
								IDictionary idict_point_card_condition = (IDictionary)ilist_point_card_condition[ii_point_card_condition];
								p_data_buf.shops[ii_shops].point_card_condition[ii_point_card_condition].rarity_plus = Convert.ToInt32(idict_point_card_condition["rarity_plus"]);
							}
						}
						p_data_buf.shops[ii_shops].end_time = Convert.ToInt32(idict_shops["end_time"]);
						p_data_buf.shops[ii_shops].is_new = Convert.ToInt32(idict_shops["is_new"]);
						p_data_buf.shops[ii_shops].pictid = Convert.ToInt32(idict_shops["pictid"]);
						IList ilist_lineups;
						p_data_buf.shops[ii_shops].lineups = null;
						ilist_lineups = (IList)idict_shops["lineups"];
						if(ilist_lineups != null && ilist_lineups.Count > 0){
							p_data_buf.shops[ii_shops].lineups = new TradeShopLineupInfo[ilist_lineups.Count];
							for(int ii_lineups = 0; ii_lineups < ilist_lineups.Count; ++ii_lineups){
								p_data_buf.shops[ii_shops].lineups[ii_lineups] = new TradeShopLineupInfo();
								IDictionary idict_lineups = (IDictionary)ilist_lineups[ii_lineups];
								// Each lineup has a single integer price here; the second variant
								// replaces it with a list of price entries.
								p_data_buf.shops[ii_shops].lineups[ii_lineups].lineupid = Convert.ToInt32(idict_lineups["lineupid"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].lineup_name = (string)idict_lineups["lineup_name"];
								p_data_buf.shops[ii_shops].lineups[ii_lineups].price = Convert.ToInt32(idict_lineups["price"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].stock_num = Convert.ToInt32(idict_lineups["stock_num"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].stock_remain_num = Convert.ToInt32(idict_lineups["stock_remain_num"]);
								// The three flags are narrowed to sbyte. Convert.ToSByte throws
								// OverflowException outside -128..127, so a value of 200 would
								// abort decoding.
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_lineup_new = Convert.ToSByte(idict_lineups["is_lineup_new"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_lineup_old = Convert.ToSByte(idict_lineups["is_lineup_old"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_new = Convert.ToSByte(idict_lineups["is_new"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].pictid = Convert.ToInt32(idict_lineups["pictid"]);
								IList ilist_reward;
								p_data_buf.shops[ii_shops].lineups[ii_lineups].reward = null;
								ilist_reward = (IList)idict_lineups["reward"];
								// Rewards are decoded per lineup: type, num and reward_typeid,
								// plus card stats that matter only for card rewards.
								if(ilist_reward != null && ilist_reward.Count > 0){
									p_data_buf.shops[ii_shops].lineups[ii_lineups].reward = new RewardInfo[ilist_reward.Count];
									for(int ii_reward = 0; ii_reward < ilist_reward.Count; ++ii_reward){
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward] = new RewardInfo();
										IDictionary idict_reward = (IDictionary)ilist_reward[ii_reward];
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].type = Convert.ToInt32(idict_reward["type"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].num = Convert.ToInt32(idict_reward["num"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].reward_typeid = Convert.ToInt32(idict_reward["reward_typeid"]);
										// card_lv and card_fame are narrowed to short and throw
										// OverflowException outside -32768..32767; card_love stays
										// int.
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_lv = Convert.ToInt16(idict_reward["card_lv"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_fame = Convert.ToInt16(idict_reward["card_fame"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_love = Convert.ToInt32(idict_reward["card_love"]);
										IList ilist_card_skill_lv;
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv = null;
										ilist_card_skill_lv = (IList)idict_reward["card_skill_lv"];
										if(ilist_card_skill_lv != null && ilist_card_skill_lv.Count > 0){
											// Skill levels arrive as a bare JSON array of numbers,
											// not objects. Each element is converted directly to
											// short, and a null element becomes 0.
											p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv = new short[ilist_card_skill_lv.Count];
											for(int ii_card_skill_lv = 0; ii_card_skill_lv < ilist_card_skill_lv.Count; ++ii_card_skill_lv){
												p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv[ii_card_skill_lv] = Convert.ToInt16(ilist_card_skill_lv[ii_card_skill_lv]);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The hook is reached on every path, including failed status or popup checks. Its
			// return value becomes this method's result.
			return onTradeShopShow(p_data_buf);
		}
		/// <summary>
		/// The default hook ignores the data and returns 0; a subclass overrides it to use the
		/// decoded shops.
		/// </summary>
		protected virtual int onTradeShopShow(TradeShopShowReceiveData p_data){
			return 0;
		}
		/// <summary>
		/// Requests the first listing. With null data the payload is the serialized empty
		/// Hashtable, "{}". SendCall receives the TRADESHOPSHOW id and TradeShopShowReceive, and
		/// its result is returned.
		/// </summary>
		public int TradeShopShowSend(TradeShopShowSendData data){
			Hashtable p_data = new Hashtable();
			string p_json = null;
			if(data == null){
				p_json = MiniJSON.Json.Serialize(p_data);
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPSHOW, TradeShopShowReceive);
			} else {
				p_json = string.Empty;
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPSHOW, TradeShopShowReceive);
			}
		}
		/// <summary>
		/// Uses the same reply split and check order as TradeShopShowReceive, but decodes a
		/// different shop shape. Shops gain tab_type and an "owns" list and lose the per-shop point
		/// fields. Each lineup carries a list of prices instead of one integer price.
		/// </summary>
		public int TradeShopShow2Receive(string pResult){
			string[] p_results = pResult.Split('\n');
			string p_common = p_results[0];
			string p_data = p_results.Length > 1 ? p_results[1] : string.Empty;
			string p_popup = p_results.Length > 2 ? p_results[2] : string.Empty;
			TradeShopShow2ReceiveData p_data_buf = new TradeShopShow2ReceiveData();
			if(CommonReceive(p_common) < 0) {
			} else if(PopupReceive(p_popup) < 0) {
			} else if(p_data.Length == 0) {
			} else {
				IDictionary idict = (IDictionary)MiniJSON.Json.Deserialize(p_data);
				IList ilist_shops;
				p_data_buf.shops = null;
				ilist_shops = (IList)idict["shops"];
				if(ilist_shops != null && ilist_shops.Count > 0){
					// Arrays here use the TradeShopInfo2 and TradeShopLineupInfo2 types, which are
					// separate from the first variant's types.
					p_data_buf.shops = new TradeShopInfo2[ilist_shops.Count];
					for(int ii_shops = 0; ii_shops < ilist_shops.Count; ++ii_shops){
						p_data_buf.shops[ii_shops] = new TradeShopInfo2();
						IDictionary idict_shops = (IDictionary)ilist_shops[ii_shops];
						p_data_buf.shops[ii_shops].trade_shopid = Convert.ToInt32(idict_shops["trade_shopid"]);
						p_data_buf.shops[ii_shops].name = (string)idict_shops["name"];
						p_data_buf.shops[ii_shops].text = (string)idict_shops["text"];
						p_data_buf.shops[ii_shops].shop_type = Convert.ToInt32(idict_shops["shop_type"]);
						p_data_buf.shops[ii_shops].tab_type = Convert.ToInt32(idict_shops["tab_type"]);
						p_data_buf.shops[ii_shops].end_time = Convert.ToInt32(idict_shops["end_time"]);
						p_data_buf.shops[ii_shops].is_new = Convert.ToInt32(idict_shops["is_new"]);
						p_data_buf.shops[ii_shops].pictid = Convert.ToInt32(idict_shops["pictid"]);
						IList ilist_lineups;
						p_data_buf.shops[ii_shops].lineups = null;
						ilist_lineups = (IList)idict_shops["lineups"];
						if(ilist_lineups != null && ilist_lineups.Count > 0){
							p_data_buf.shops[ii_shops].lineups = new TradeShopLineupInfo2[ilist_lineups.Count];
							for(int ii_lineups = 0; ii_lineups < ilist_lineups.Count; ++ii_lineups){
								p_data_buf.shops[ii_shops].lineups[ii_lineups] = new TradeShopLineupInfo2();
								IDictionary idict_lineups = (IDictionary)ilist_lineups[ii_lineups];
								p_data_buf.shops[ii_shops].lineups[ii_lineups].lineupid = Convert.ToInt32(idict_lineups["lineupid"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].lineup_name = (string)idict_lineups["lineup_name"];
								p_data_buf.shops[ii_shops].lineups[ii_lineups].stock_num = Convert.ToInt32(idict_lineups["stock_num"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].stock_remain_num = Convert.ToInt32(idict_lineups["stock_remain_num"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_lineup_new = Convert.ToSByte(idict_lineups["is_lineup_new"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_lineup_old = Convert.ToSByte(idict_lineups["is_lineup_old"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].is_new = Convert.ToSByte(idict_lineups["is_new"]);
								p_data_buf.shops[ii_shops].lineups[ii_lineups].pictid = Convert.ToInt32(idict_lineups["pictid"]);
								// Each price entry is a TradeShopPointInfo with type, id, num and
								// optional card conditions, so one lineup can list several price
								// entries. A null or empty list leaves prices null.
								IList ilist_prices;
								p_data_buf.shops[ii_shops].lineups[ii_lineups].prices = null;
								ilist_prices = (IList)idict_lineups["prices"];
								if(ilist_prices != null && ilist_prices.Count > 0){
									p_data_buf.shops[ii_shops].lineups[ii_lineups].prices = new TradeShopPointInfo[ilist_prices.Count];
									for(int ii_prices = 0; ii_prices < ilist_prices.Count; ++ii_prices){
										p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices] = new TradeShopPointInfo();
										IDictionary idict_prices = (IDictionary)ilist_prices[ii_prices];
										p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].type = Convert.ToInt32(idict_prices["type"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].id = Convert.ToInt32(idict_prices["id"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].num = Convert.ToInt32(idict_prices["num"]);
										IList ilist_point_card_condition;
										p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].point_card_condition = null;
										ilist_point_card_condition = (IList)idict_prices["point_card_condition"];
										// These conditions belong to a single price entry here,
										// not to the shop as in the first variant.
										if(ilist_point_card_condition != null && ilist_point_card_condition.Count > 0){
											p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].point_card_condition = new TradeShopPointCardConditionInfo[ilist_point_card_condition.Count];
											for(int ii_point_card_condition = 0; ii_point_card_condition < ilist_point_card_condition.Count; ++ii_point_card_condition){
												p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].point_card_condition[ii_point_card_condition] = new TradeShopPointCardConditionInfo();
												IDictionary idict_point_card_condition = (IDictionary)ilist_point_card_condition[ii_point_card_condition];
												p_data_buf.shops[ii_shops].lineups[ii_lineups].prices[ii_prices].point_card_condition[ii_point_card_condition].rarity_plus = Convert.ToInt32(idict_point_card_condition["rarity_plus"]);
											}
										}
									}
								}
								// Reward decoding, card stats and skill-level arrays included,
								// repeats the first variant field for field, with the same
								// overflow limits.
								IList ilist_reward;
								p_data_buf.shops[ii_shops].lineups[ii_lineups].reward = null;
								ilist_reward = (IList)idict_lineups["reward"];
								if(ilist_reward != null && ilist_reward.Count > 0){
									p_data_buf.shops[ii_shops].lineups[ii_lineups].reward = new RewardInfo[ilist_reward.Count];
									for(int ii_reward = 0; ii_reward < ilist_reward.Count; ++ii_reward){
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward] = new RewardInfo();
										IDictionary idict_reward = (IDictionary)ilist_reward[ii_reward];
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].type = Convert.ToInt32(idict_reward["type"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].num = Convert.ToInt32(idict_reward["num"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].reward_typeid = Convert.ToInt32(idict_reward["reward_typeid"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_lv = Convert.ToInt16(idict_reward["card_lv"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_fame = Convert.ToInt16(idict_reward["card_fame"]);
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_love = Convert.ToInt32(idict_reward["card_love"]);
										IList ilist_card_skill_lv;
										p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv = null;
										ilist_card_skill_lv = (IList)idict_reward["card_skill_lv"];
										if(ilist_card_skill_lv != null && ilist_card_skill_lv.Count > 0){
											p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv = new short[ilist_card_skill_lv.Count];
											for(int ii_card_skill_lv = 0; ii_card_skill_lv < ilist_card_skill_lv.Count; ++ii_card_skill_lv){
												p_data_buf.shops[ii_shops].lineups[ii_lineups].reward[ii_reward].card_skill_lv[ii_card_skill_lv] = Convert.ToInt16(ilist_card_skill_lv[ii_card_skill_lv]);
											}
										}
									}
								}
							}
						}
						// "owns" uses the same TradeShopPointInfo shape as prices, decoded
						// identically, but it hangs off the shop rather than a lineup.
						IList ilist_owns;
						p_data_buf.shops[ii_shops].owns = null;
						ilist_owns = (IList)idict_shops["owns"];
						if(ilist_owns != null && ilist_owns.Count > 0){
							p_data_buf.shops[ii_shops].owns = new TradeShopPointInfo[ilist_owns.Count];
							for(int ii_owns = 0; ii_owns < ilist_owns.Count; ++ii_owns){
								p_data_buf.shops[ii_shops].owns[ii_owns] = new TradeShopPointInfo();
								IDictionary idict_owns = (IDictionary)ilist_owns[ii_owns];
								p_data_buf.shops[ii_shops].owns[ii_owns].type = Convert.ToInt32(idict_owns["type"]);
								p_data_buf.shops[ii_shops].owns[ii_owns].id = Convert.ToInt32(idict_owns["id"]);
								p_data_buf.shops[ii_shops].owns[ii_owns].num = Convert.ToInt32(idict_owns["num"]);
								IList ilist_point_card_condition;
								p_data_buf.shops[ii_shops].owns[ii_owns].point_card_condition = null;
								ilist_point_card_condition = (IList)idict_owns["point_card_condition"];
								if(ilist_point_card_condition != null && ilist_point_card_condition.Count > 0){
									p_data_buf.shops[ii_shops].owns[ii_owns].point_card_condition = new TradeShopPointCardConditionInfo[ilist_point_card_condition.Count];
									for(int ii_point_card_condition = 0; ii_point_card_condition < ilist_point_card_condition.Count; ++ii_point_card_condition){
										p_data_buf.shops[ii_shops].owns[ii_owns].point_card_condition[ii_point_card_condition] = new TradeShopPointCardConditionInfo();
										IDictionary idict_point_card_condition = (IDictionary)ilist_point_card_condition[ii_point_card_condition];
										p_data_buf.shops[ii_shops].owns[ii_owns].point_card_condition[ii_point_card_condition].rarity_plus = Convert.ToInt32(idict_point_card_condition["rarity_plus"]);
									}
								}
							}
						}
					}
				}
			}
			// The hook runs whatever branch was taken above, and its value is returned.
			return onTradeShopShow2(p_data_buf);
		}
		/// <summary>
		/// The default hook ignores the data and returns 0 until a subclass overrides it.
		/// </summary>
		protected virtual int onTradeShopShow2(TradeShopShow2ReceiveData p_data){
			return 0;
		}
		/// <summary>
		/// Requests the second listing. With null data the payload is "{}". The TRADESHOPSHOW2 id
		/// and TradeShopShow2Receive go to SendCall.
		/// </summary>
		public int TradeShopShow2Send(TradeShopShow2SendData data){
			Hashtable p_data = new Hashtable();
			string p_json = null;
			if(data == null){
				p_json = MiniJSON.Json.Serialize(p_data);
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPSHOW2, TradeShopShow2Receive);
			} else {
				p_json = string.Empty;
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPSHOW2, TradeShopShow2Receive);
			}
		}
		/// <summary>
		/// Splits the lineup reply into the same three parts and runs the status and popup checks
		/// in the same order as the listing replies.
		/// </summary>
		public int TradeShopLineupShowReceive(string pResult){
			string[] p_results = pResult.Split('\n');
			string p_common = p_results[0];
			string p_data = p_results.Length > 1 ? p_results[1] : string.Empty;
			string p_popup = p_results.Length > 2 ? p_results[2] : string.Empty;
			TradeShopLineupShowReceiveData p_data_buf = null;
			if(CommonReceive(p_common) < 0) {
			} else if(PopupReceive(p_popup) < 0) {
			} else if(p_data.Length == 0) {
			} else {
			}
			// As with the other Receive methods, the hook is called after the checks and its
			// return value is passed back.
			return onTradeShopLineupShow(p_data_buf);
		}
		/// <summary>
		/// The default hook returns 0; override it in a subclass to react to the lineup reply.
		/// </summary>
		protected virtual int onTradeShopLineupShow(TradeShopLineupShowReceiveData p_data){
			return 0;
		}
		/// <summary>
		/// Requests one shop's lineup. With data, the payload is a one-key object, e.g.
		/// {"trade_shopid":12} for shop 12; with null data it is "{}". The TRADESHOPLINEUPSHOW id
		/// and TradeShopLineupShowReceive go to SendCall.
		/// </summary>
		public int TradeShopLineupShowSend(TradeShopLineupShowSendData data){
			Hashtable p_data = new Hashtable();
			string p_json = null;
			if(data == null){
				p_json = MiniJSON.Json.Serialize(p_data);
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPLINEUPSHOW, TradeShopLineupShowReceive);
			} else {
				p_data.Add("trade_shopid", data.trade_shopid);
				p_json = MiniJSON.Json.Serialize(p_data);
				return SendCall(p_json, PROTO_METHOD_DEF.TRADESHOPLINEUPSHOW, TradeShopLineupShowReceive);
			}
		}
	}
}
