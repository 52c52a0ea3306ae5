/*
 * Implements the client side of several request and reply calls in the partial ProtoGen class.
 * Each XxxSend builds a JSON body from its send data and passes it to SendCall, together with a
 * method id from PROTO_METHOD_DEF and the matching XxxReceive method. Each XxxReceive splits the
 * raw reply into a result line, a JSON info line and a popup line, checks the first and third with
 * CommonReceive and PopupReceive, then deserializes the info line with MiniJSON into a typed
 * receive-data object. The result is handed to a protected virtual onXxx hook, and the Receive
 * method returns whatever that hook returns. Nested JSON lists become typed arrays, and a list
 * that is null or empty leaves its array field unset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto
{
	public partial class ProtoGen
	{
		/// <summary>
		/// Base version ignores the data and returns 0; an override is where the story team battle
		/// end reply gets handled.
		/// </summary>
		protected virtual int onStoryTeamBattleEnd(StoryTeamBattleEndReceiveData data) { return 0; }
	    /// <summary>
	    /// Writes no fields from data: a null data is sent as the serialized empty dictionary, any
	    /// other data as an empty string, and SendCall's result is returned.
	    /// </summary>
	    public int StoryTeamBattleEndSend(StoryTeamBattleEndSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                // MiniJSON serializes the empty dictionary to the text {}.
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.STORYTEAMBATTLEEND, StoryTeamBattleEndReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.STORYTEAMBATTLEEND, StoryTeamBattleEndReceive);	            
	        }
	    }
	    /// <summary>
	    /// Parses the reply to ChallengeShowSend. The reply is split on '\n': part 0 is the result,
	    /// part 1 the JSON body and part 2 the popup, and any missing part reads as String.Empty,
	    /// so a reply with one newline has no popup.
	    /// </summary>
	    public int ChallengeShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            ChallengeShowReceiveData data = new ChallengeShowReceiveData();
	        // The || short-circuits, so PopupReceive runs only when CommonReceive returns zero or
	        // more. The body is parsed only when both checks are non-negative and info is
	        // non-empty; otherwise the hook gets the fresh data with no fields filled.
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onChallengeShow(data);
	        }
	        // MiniJSON yields objects as IDictionary and arrays as IList. These casts throw
	        // InvalidCastException if the body has another shape, such as a top-level JSON array,
	        // and any exception during parsing leaves the method before the hook is called.
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<ChallengeInfo>
			IList infos_list = (IList)args["infos"];
			// A null or empty infos list leaves data.infos unset; otherwise one ChallengeInfo is
			// built for each element, in the order the server sent them.
			if(infos_list != null) {
				if(infos_list.Count > 0) {
					data.infos = new ChallengeInfo[infos_list.Count];
					for(int infos_list_cnt = 0; infos_list_cnt < infos_list.Count; infos_list_cnt++) {
						data.infos[infos_list_cnt] = new ChallengeInfo();
						IDictionary infos_dic = (IDictionary)infos_list[infos_list_cnt];
						// Convert.ToInt32 and Convert.ToSByte accept the long or double that
						// MiniJSON produces for JSON numbers. They turn null into 0 and throw
						// OverflowException when a value does not fit, so is_clear must lie in
						// -128..127.
						data.infos[infos_list_cnt].limit_time = Convert.ToInt32( infos_dic["limit_time"] );
						data.infos[infos_list_cnt].is_clear = Convert.ToSByte( infos_dic["is_clear"] );
						// The direct string cast throws InvalidCastException for a number or other
						// non-string value, while a JSON null gives null.
						data.infos[infos_list_cnt].message = (string)infos_dic["message"];
						// member: List<RewardInfo>
						IList rewards_list = (IList)infos_dic["rewards"];
						// Rewards belong to each info separately: an info whose rewards list is
						// null or empty keeps rewards unset, while its siblings can still get
						// arrays.
						if(rewards_list != null) {
							if(rewards_list.Count > 0) {
								data.infos[infos_list_cnt].rewards = new RewardInfo[rewards_list.Count];
								for(int rewards_list_cnt = 0; rewards_list_cnt < rewards_list.Count; rewards_list_cnt++) {
									data.infos[infos_list_cnt].rewards[rewards_list_cnt] = new RewardInfo();
									IDictionary rewards_dic = (IDictionary)rewards_list[rewards_list_cnt];
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].type = Convert.ToInt32( rewards_dic["type"] );
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].num = Convert.ToInt32( rewards_dic["num"] );
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].reward_typeid = Convert.ToInt32( rewards_dic["reward_typeid"] );
									// card_lv and card_fame are narrowed to short, so values
									// outside -32768..32767 throw OverflowException; card_love
									// stays int.
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].card_lv = Convert.ToInt16( rewards_dic["card_lv"] );
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].card_fame = Convert.ToInt16( rewards_dic["card_fame"] );
									data.infos[infos_list_cnt].rewards[rewards_list_cnt].card_love = Convert.ToInt32( rewards_dic["card_love"] );
									// member: Array<short>
									IList card_skill_lv_list = (IList)rewards_dic["card_skill_lv"];
									// card_skill_lv holds bare numbers rather than objects, so
									// each element is converted directly; for example [3,1,2]
									// becomes short[] {3,1,2}.
									if(card_skill_lv_list != null) {
										if(card_skill_lv_list.Count > 0) {
											data.infos[infos_list_cnt].rewards[rewards_list_cnt].card_skill_lv = new short[card_skill_lv_list.Count];
											for(int card_skill_lv_list_cnt = 0; card_skill_lv_list_cnt < card_skill_lv_list.Count; card_skill_lv_list_cnt++) {
												data.infos[infos_list_cnt].rewards[rewards_list_cnt].card_skill_lv[card_skill_lv_list_cnt] = Convert.ToInt16( card_skill_lv_list[card_skill_lv_list_cnt] );
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Reached only after a full parse, so the hook sees every list the body supplied.
			return onChallengeShow(data);
		}
		/// <summary>
		/// Base version returns 0 without reading data; an override receives either the parsed
		/// reply or the empty data from a failed check.
		/// </summary>
		protected virtual int onChallengeShow(ChallengeShowReceiveData data) { return 0; }
	    /// <summary>
	    /// Builds {"bossid":…,"target_time":…} from data; a null data sends {} with neither key.
	    /// </summary>
	    public int ChallengeShowSend(ChallengeShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.CHALLENGESHOW, ChallengeShowReceive);
	        }
            // Values go in unconverted, and MiniJSON writes each one according to its runtime
            // type.
            h.Add("bossid", data.bossid);
            h.Add("target_time", data.target_time);
	        
            json = MiniJSON.Json.Serialize(h);
            return SendCall(json, PROTO_METHOD_DEF.CHALLENGESHOW, ChallengeShowReceive);
	    }
	    /// <summary>
	    /// Parses two independent lists, categories and groups, from the same body; either one may
	    /// be null or empty without affecting the other.
	    /// </summary>
	    public int CardCategoryGetReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            CardCategoryGetReceiveData data = new CardCategoryGetReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onCardCategoryGet(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<CardCategory>
			IList categories_list = (IList)args["categories"];
			if(categories_list != null) {
				if(categories_list.Count > 0) {
					data.categories = new CardCategory[categories_list.Count];
					for(int categories_list_cnt = 0; categories_list_cnt < categories_list.Count; categories_list_cnt++) {
						data.categories[categories_list_cnt] = new CardCategory();
						IDictionary categories_dic = (IDictionary)categories_list[categories_list_cnt];
						data.categories[categories_list_cnt].categoryid = Convert.ToInt32( categories_dic["categoryid"] );
						data.categories[categories_list_cnt].name = (string)categories_dic["name"];
						data.categories[categories_list_cnt].order = Convert.ToInt32( categories_dic["order"] );
						// view_type goes through ToString and Enum.Parse, so the server may send
						// either the member name or its number. A number such as 2 parses to the
						// value 2 even if CARD_CATEGORY_VIEW_TYPE defines no member with that
						// value, and a null view_type throws on ToString.
						data.categories[categories_list_cnt].view_type = (CARD_CATEGORY_VIEW_TYPE)Enum.Parse(typeof(CARD_CATEGORY_VIEW_TYPE), categories_dic["view_type"].ToString());
					}
				}
			}
			// member: List<CardGroup>
			IList groups_list = (IList)args["groups"];
			if(groups_list != null) {
				if(groups_list.Count > 0) {
					data.groups = new CardGroup[groups_list.Count];
					for(int groups_list_cnt = 0; groups_list_cnt < groups_list.Count; groups_list_cnt++) {
						data.groups[groups_list_cnt] = new CardGroup();
						IDictionary groups_dic = (IDictionary)groups_list[groups_list_cnt];
						data.groups[groups_list_cnt].groupid = Convert.ToInt32( groups_dic["groupid"] );
						data.groups[groups_list_cnt].categoryid = Convert.ToInt32( groups_dic["categoryid"] );
						data.groups[groups_list_cnt].name = (string)groups_dic["name"];
						data.groups[groups_list_cnt].order = Convert.ToInt32( groups_dic["order"] );
						// deck_limit_bossid is read as a plain int, and a JSON null becomes 0
						// through Convert.ToInt32.
						data.groups[groups_list_cnt].deck_limit_bossid = Convert.ToInt32( groups_dic["deck_limit_bossid"] );
					}
				}
			}
			return onCardCategoryGet(data);
		}
		protected virtual int onCardCategoryGet(CardCategoryGetReceiveData data) { return 0; }
	    /// <summary>
	    /// Same request shape as the other sends that write no fields: a null data sends {},
	    /// anything else an empty string.
	    /// </summary>
	    public int CardCategoryGetSend(CardCategoryGetSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.CARDCATEGORYGET, CardCategoryGetReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.CARDCATEGORYGET, CardCategoryGetReceive);	            
	        }
	    }
	    /// <summary>
	    /// Reads four scalar fields straight from the top-level object, then the itemid and buttons
	    /// lists, then two flags. The scalar conversions run whether or not the lists are present.
	    /// </summary>
	    public int EventShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            EventShowReceiveData data = new EventShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onEventShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: int
			data.eventid = Convert.ToInt32( args["eventid"] );
			// member: int
			data.bg_pictid = Convert.ToInt32( args["bg_pictid"] );
			// member: string
			data.info_url = (string)args["info_url"];
			// member: string
			data.update_info = (string)args["update_info"];
			// member: List<int>
			IList itemid_list = (IList)args["itemid"];
			if(itemid_list != null) {
				if(itemid_list.Count > 0) {
					data.itemid = new int[itemid_list.Count];
					for(int itemid_list_cnt = 0; itemid_list_cnt < itemid_list.Count; itemid_list_cnt++) {
						// itemid holds bare numbers, converted one by one into an int array of the
						// same length.
						data.itemid[itemid_list_cnt] = Convert.ToInt32( itemid_list[itemid_list_cnt] );
					}
				}
			}
			// member: List<EventButtonInfo>
			IList buttons_list = (IList)args["buttons"];
			if(buttons_list != null) {
				if(buttons_list.Count > 0) {
					data.buttons = new EventButtonInfo[buttons_list.Count];
					for(int buttons_list_cnt = 0; buttons_list_cnt < buttons_list.Count; buttons_list_cnt++) {
						data.buttons[buttons_list_cnt] = new EventButtonInfo();
						IDictionary buttons_dic = (IDictionary)buttons_list[buttons_list_cnt];
						// As with other enum fields, type is parsed from its string form, so a
						// number that EVENT_BUTTON_TYPE does not define still produces a value.
						data.buttons[buttons_list_cnt].type = (EVENT_BUTTON_TYPE)Enum.Parse(typeof(EVENT_BUTTON_TYPE), buttons_dic["type"].ToString());
						data.buttons[buttons_list_cnt].pictid = Convert.ToInt32( buttons_dic["pictid"] );
						data.buttons[buttons_list_cnt].moveto = (string)buttons_dic["moveto"];
						data.buttons[buttons_list_cnt].is_new = Convert.ToSByte( buttons_dic["is_new"] );
					}
				}
			}
			// The two flags are read whether or not itemid or buttons were present; a missing flag
			// becomes 0.
			data.is_new_solo = Convert.ToSByte( args["is_new_solo"] );
			data.is_new_multi = Convert.ToSByte( args["is_new_multi"] );
			return onEventShow(data);
		}
		protected virtual int onEventShow(EventShowReceiveData data) { return 0; }
	    /// <summary>
	    /// A null data sends {}; otherwise an empty string is sent, with no fields taken from data.
	    /// </summary>
	    public int EventShowSend(EventShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.EVENTSHOW, EventShowReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.EVENTSHOW, EventShowReceive);	            
	        }
	    }
	    /// <summary>
	    /// Builds one DeckLimitInfo for each element of infos, each with its own bossid, decks
	    /// array and text.
	    /// </summary>
	    public int DeckLimitShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            DeckLimitShowReceiveData data = new DeckLimitShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onDeckLimitShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<DeckLimitInfo>
			IList infos_list = (IList)args["infos"];
			if(infos_list != null) {
				if(infos_list.Count > 0) {
					data.infos = new DeckLimitInfo[infos_list.Count];
					for(int infos_list_cnt = 0; infos_list_cnt < infos_list.Count; infos_list_cnt++) {
						data.infos[infos_list_cnt] = new DeckLimitInfo();
						IDictionary infos_dic = (IDictionary)infos_list[infos_list_cnt];
						data.infos[infos_list_cnt].bossid = Convert.ToInt32( infos_dic["bossid"] );
						// member: List<DeckLimitDeckInfo>
						IList decks_list = (IList)infos_dic["decks"];
						if(decks_list != null) {
							if(decks_list.Count > 0) {
								data.infos[infos_list_cnt].decks = new DeckLimitDeckInfo[decks_list.Count];
								for(int decks_list_cnt = 0; decks_list_cnt < decks_list.Count; decks_list_cnt++) {
									data.infos[infos_list_cnt].decks[decks_list_cnt] = new DeckLimitDeckInfo();
									IDictionary decks_dic = (IDictionary)decks_list[decks_list_cnt];
									// arthur_type uses Enum.Parse on its string form, while idx
									// and both ok flags are narrowed to sbyte, so each must lie
									// within -128..127.
									data.infos[infos_list_cnt].decks[decks_list_cnt].arthur_type = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), decks_dic["arthur_type"].ToString());
									data.infos[infos_list_cnt].decks[decks_list_cnt].idx = Convert.ToSByte( decks_dic["idx"] );
									data.infos[infos_list_cnt].decks[decks_list_cnt].is_deck_ok = Convert.ToSByte( decks_dic["is_deck_ok"] );
									data.infos[infos_list_cnt].decks[decks_list_cnt].is_avatar_ok = Convert.ToSByte( decks_dic["is_avatar_ok"] );
								}
							}
						}
						// text is read from the same info object as bossid, after that info's
						// decks have been built.
						data.infos[infos_list_cnt].text = (string)infos_dic["text"];
					}
				}
			}
			return onDeckLimitShow(data);
		}
		protected virtual int onDeckLimitShow(DeckLimitShowReceiveData data) { return 0; }
	    /// <summary>
	    /// A null data sends {}; otherwise an empty string is sent, with no fields taken from data.
	    /// </summary>
	    public int DeckLimitShowSend(DeckLimitShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.DECKLIMITSHOW, DeckLimitShowReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.DECKLIMITSHOW, DeckLimitShowReceive);	            
	        }
	    }
	    /// <summary>
	    /// Unlike the challenge parser, each card carries a single nested reward object rather than
	    /// a list of rewards.
	    /// </summary>
	    public int DeckLimitCardShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            DeckLimitCardShowReceiveData data = new DeckLimitCardShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onDeckLimitCardShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<DeckLimitCardInfo>
			IList cards_list = (IList)args["cards"];
			if(cards_list != null) {
				if(cards_list.Count > 0) {
					data.cards = new DeckLimitCardInfo[cards_list.Count];
					for(int cards_list_cnt = 0; cards_list_cnt < cards_list.Count; cards_list_cnt++) {
						data.cards[cards_list_cnt] = new DeckLimitCardInfo();
						IDictionary cards_dic = (IDictionary)cards_list[cards_list_cnt];
						// reward is not created here. The assignments below write straight into
						// data.cards[i].reward, so that member must already exist after new
						// DeckLimitCardInfo(), or must be a value-type field. A null reward_dic
						// throws on its first lookup.
						IDictionary reward_dic = (IDictionary)cards_dic["reward"];
						data.cards[cards_list_cnt].reward.type = Convert.ToInt32( reward_dic["type"] );
						data.cards[cards_list_cnt].reward.num = Convert.ToInt32( reward_dic["num"] );
						data.cards[cards_list_cnt].reward.reward_typeid = Convert.ToInt32( reward_dic["reward_typeid"] );
						data.cards[cards_list_cnt].reward.card_lv = Convert.ToInt16( reward_dic["card_lv"] );
						data.cards[cards_list_cnt].reward.card_fame = Convert.ToInt16( reward_dic["card_fame"] );
						data.cards[cards_list_cnt].reward.card_love = Convert.ToInt32( reward_dic["card_love"] );
						// member: Array<short>
						IList card_skill_lv_list = (IList)reward_dic["card_skill_lv"];
						if(card_skill_lv_list != null) {
							if(card_skill_lv_list.Count > 0) {
								// The skill levels go into the nested reward, sized to the list; a
								// null or empty list leaves card_skill_lv unset.
								data.cards[cards_list_cnt].reward.card_skill_lv = new short[card_skill_lv_list.Count];
								for(int card_skill_lv_list_cnt = 0; card_skill_lv_list_cnt < card_skill_lv_list.Count; card_skill_lv_list_cnt++) {
									data.cards[cards_list_cnt].reward.card_skill_lv[card_skill_lv_list_cnt] = Convert.ToInt16( card_skill_lv_list[card_skill_lv_list_cnt] );
								}
							}
						}
						// is_new is read from the card object itself, not from its reward.
						data.cards[cards_list_cnt].is_new = Convert.ToSByte( cards_dic["is_new"] );
					}
				}
			}
			return onDeckLimitCardShow(data);
		}
		protected virtual int onDeckLimitCardShow(DeckLimitCardShowReceiveData data) { return 0; }
	    /// <summary>
	    /// Sends only bossid; a null data sends {} with no bossid key.
	    /// </summary>
	    public int DeckLimitCardShowSend(DeckLimitCardShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.DECKLIMITCARDSHOW, DeckLimitCardShowReceive);
	        }
            h.Add("bossid", data.bossid);
	        
            json = MiniJSON.Json.Serialize(h);
            return SendCall(json, PROTO_METHOD_DEF.DECKLIMITCARDSHOW, DeckLimitCardShowReceive);
	    }
	    /// <summary>
	    /// Each filter carries a bossid, an is_failed_all flag and two id arrays, cardids as int
	    /// and uniqids as long. Either array stays unset when its list is null or empty.
	    /// </summary>
	    public int DeckLimitCardFilterReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            DeckLimitCardFilterReceiveData data = new DeckLimitCardFilterReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onDeckLimitCardFilter(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<DeckLimitCardFilterInfo>
			IList filters_list = (IList)args["filters"];
			if(filters_list != null) {
				if(filters_list.Count > 0) {
					data.filters = new DeckLimitCardFilterInfo[filters_list.Count];
					for(int filters_list_cnt = 0; filters_list_cnt < filters_list.Count; filters_list_cnt++) {
						data.filters[filters_list_cnt] = new DeckLimitCardFilterInfo();
						IDictionary filters_dic = (IDictionary)filters_list[filters_list_cnt];
						data.filters[filters_list_cnt].bossid = Convert.ToInt32( filters_dic["bossid"] );
						data.filters[filters_list_cnt].is_failed_all = Convert.ToSByte( filters_dic["is_failed_all"] );
						// member: Array<int>
						IList cardids_list = (IList)filters_dic["cardids"];
						if(cardids_list != null) {
							if(cardids_list.Count > 0) {
								data.filters[filters_list_cnt].cardids = new int[cardids_list.Count];
								for(int cardids_list_cnt = 0; cardids_list_cnt < cardids_list.Count; cardids_list_cnt++) {
									data.filters[filters_list_cnt].cardids[cardids_list_cnt] = Convert.ToInt32( cardids_list[cardids_list_cnt] );
								}
							}
						}
						// member: Array<long>
						IList uniqids_list = (IList)filters_dic["uniqids"];
						if(uniqids_list != null) {
							if(uniqids_list.Count > 0) {
								data.filters[filters_list_cnt].uniqids = new long[uniqids_list.Count];
								for(int uniqids_list_cnt = 0; uniqids_list_cnt < uniqids_list.Count; uniqids_list_cnt++) {
									// uniqids use Convert.ToInt64, so values beyond the int range
									// fit, in line with the long that MiniJSON produces for
									// integers.
									data.filters[filters_list_cnt].uniqids[uniqids_list_cnt] = Convert.ToInt64( uniqids_list[uniqids_list_cnt] );
								}
							}
						}
					}
				}
			}
			return onDeckLimitCardFilter(data);
		}
		protected virtual int onDeckLimitCardFilter(DeckLimitCardFilterReceiveData data) { return 0; }
	    /// <summary>
	    /// is_card_collection is always sent, but bossids only when non-empty. For example, bossids
	    /// {3,7} serializes to "bossids":[3,7], while a null or zero-length array leaves the key
	    /// out.
	    /// </summary>
	    public int DeckLimitCardFilterSend(DeckLimitCardFilterSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.DECKLIMITCARDFILTER, DeckLimitCardFilterReceive);
	        }
            h.Add("is_card_collection", data.is_card_collection);
			// custom serializer: array<int>
			if(data.bossids != null) {
				if(data.bossids.Length > 0) {
					// The list is added to h before it is filled. This works because h holds a
					// reference to the list and serialization happens only after the loop; the
					// capacity is preset to the array length.
					List<int> _list = new List<int>(data.bossids.Length);
					h.Add( "bossids", _list );
					for(int bossids_cnt = 0; bossids_cnt < data.bossids.Length; bossids_cnt++) {
						_list.Add(data.bossids[bossids_cnt]);
					}
				}
			}
	        
            json = MiniJSON.Json.Serialize(h);
            return SendCall(json, PROTO_METHOD_DEF.DECKLIMITCARDFILTER, DeckLimitCardFilterReceive);
	    }
	    /// <summary>
	    /// Fills three int arrays, deck_honorids, honorids and new_honorids, each on its own; a
	    /// null or empty list leaves only that array unset.
	    /// </summary>
	    public int HonorShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            HonorShowReceiveData data = new HonorShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onHonorShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: Array<int>
			IList deck_honorids_list = (IList)args["deck_honorids"];
			if(deck_honorids_list != null) {
				if(deck_honorids_list.Count > 0) {
					data.deck_honorids = new int[deck_honorids_list.Count];
					for(int deck_honorids_list_cnt = 0; deck_honorids_list_cnt < deck_honorids_list.Count; deck_honorids_list_cnt++) {
						data.deck_honorids[deck_honorids_list_cnt] = Convert.ToInt32( deck_honorids_list[deck_honorids_list_cnt] );
					}
				}
			}
			// member: Array<int>
			IList honorids_list = (IList)args["honorids"];
			if(honorids_list != null) {
				if(honorids_list.Count > 0) {
					data.honorids = new int[honorids_list.Count];
					for(int honorids_list_cnt = 0; honorids_list_cnt < honorids_list.Count; honorids_list_cnt++) {
						data.honorids[honorids_list_cnt] = Convert.ToInt32( honorids_list[honorids_list_cnt] );
					}
				}
			}
			// member: Array<int>
			IList new_honorids_list = (IList)args["new_honorids"];
			if(new_honorids_list != null) {
				if(new_honorids_list.Count > 0) {
					data.new_honorids = new int[new_honorids_list.Count];
					for(int new_honorids_list_cnt = 0; new_honorids_list_cnt < new_honorids_list.Count; new_honorids_list_cnt++) {
						data.new_honorids[new_honorids_list_cnt] = Convert.ToInt32( new_honorids_list[new_honorids_list_cnt] );
					}
				}
			}
			return onHonorShow(data);
		}
		protected virtual int onHonorShow(HonorShowReceiveData data) { return 0; }
	    /// <summary>
	    /// A null data sends {}; otherwise an empty string is sent, with no fields taken from data.
	    /// </summary>
	    public int HonorShowSend(HonorShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.HONORSHOW, HonorShowReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.HONORSHOW, HonorShowReceive);	            
	        }
	    }
	    /// <summary>
	    /// Parses only deck_honorids, with the same conversion as the deck_honorids list in
	    /// HonorShowReceive.
	    /// </summary>
	    public int HonorDeckShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            HonorDeckShowReceiveData data = new HonorDeckShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onHonorDeckShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: Array<int>
			IList deck_honorids_list = (IList)args["deck_honorids"];
			if(deck_honorids_list != null) {
				if(deck_honorids_list.Count > 0) {
					data.deck_honorids = new int[deck_honorids_list.Count];
					for(int deck_honorids_list_cnt = 0; deck_honorids_list_cnt < deck_honorids_list.Count; deck_honorids_list_cnt++) {
						data.deck_honorids[deck_honorids_list_cnt] = Convert.ToInt32( deck_honorids_list[deck_honorids_list_cnt] );
					}
				}
			}
			return onHonorDeckShow(data);
		}
		protected virtual int onHonorDeckShow(HonorDeckShowReceiveData data) { return 0; }
	    /// <summary>
	    /// A null data sends {}; otherwise an empty string is sent, with no fields taken from data.
	    /// </summary>
	    public int HonorDeckShowSend(HonorDeckShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.HONORDECKSHOW, HonorDeckShowReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.HONORDECKSHOW, HonorDeckShowReceive);	            
	        }
	    }
	    /// <summary>
	    /// The body is never parsed and data stays null, so onHonorDeckSet always receives null.
	    /// The check only decides, through short-circuiting, whether PopupReceive runs, and both
	    /// outcomes make the same hook call.
	    /// </summary>
	    public int HonorDeckSetReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            HonorDeckSetReceiveData data = null;
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onHonorDeckSet(data);
	        }
			return onHonorDeckSet(data);
		}
		protected virtual int onHonorDeckSet(HonorDeckSetReceiveData data) { return 0; }
	    /// <summary>
	    /// Sends deck_honorids as a JSON array. A null or empty array leaves the key out, so the
	    /// body becomes {}, exactly as for a null data.
	    /// </summary>
	    public int HonorDeckSetSend(HonorDeckSetSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.HONORDECKSET, HonorDeckSetReceive);
	        }
			// custom serializer: array<int>
			if(data.deck_honorids != null) {
				if(data.deck_honorids.Length > 0) {
					// Copies the ids into a List<int> in their original order; for example {5,9}
					// gives {"deck_honorids":[5,9]}.
					List<int> _list = new List<int>(data.deck_honorids.Length);
					h.Add( "deck_honorids", _list );
					for(int deck_honorids_cnt = 0; deck_honorids_cnt < data.deck_honorids.Length; deck_honorids_cnt++) {
						_list.Add(data.deck_honorids[deck_honorids_cnt]);
					}
				}
			}
	        
            json = MiniJSON.Json.Serialize(h);
            return SendCall(json, PROTO_METHOD_DEF.HONORDECKSET, HonorDeckSetReceive);
	    }
	    /// <summary>
	    /// Builds one BuddyInfo for each element of buddys. uniqid is read as long, the other
	    /// numbers as int, and is_lock is narrowed to sbyte.
	    /// </summary>
	    public int BuddyShowReceive(string recv)
	    {
	        string[] split = recv.Split(new char[] {'\n'});
	        string result = split[0];
	        string info = (split.Length > 1)? split[1]: String.Empty;
	        string popup = (split.Length > 2)? split[2]: String.Empty;
            BuddyShowReceiveData data = new BuddyShowReceiveData();
	        if(CommonReceive(result) < 0 || PopupReceive(popup) < 0 || info.Length == 0)
	        {
				return onBuddyShow(data);
	        }
	        IDictionary args = (IDictionary)MiniJSON.Json.Deserialize(info);
			// member: List<BuddyInfo>
			IList buddys_list = (IList)args["buddys"];
			if(buddys_list != null) {
				if(buddys_list.Count > 0) {
					data.buddys = new BuddyInfo[buddys_list.Count];
					for(int buddys_list_cnt = 0; buddys_list_cnt < buddys_list.Count; buddys_list_cnt++) {
						data.buddys[buddys_list_cnt] = new BuddyInfo();
						IDictionary buddys_dic = (IDictionary)buddys_list[buddys_list_cnt];
						data.buddys[buddys_list_cnt].uniqid = Convert.ToInt64( buddys_dic["uniqid"] );
						data.buddys[buddys_list_cnt].buddyid = Convert.ToInt32( buddys_dic["buddyid"] );
						data.buddys[buddys_list_cnt].lv = Convert.ToInt32( buddys_dic["lv"] );
						data.buddys[buddys_list_cnt].exp = Convert.ToInt32( buddys_dic["exp"] );
						data.buddys[buddys_list_cnt].next_lv_exp = Convert.ToInt32( buddys_dic["next_lv_exp"] );
						data.buddys[buddys_list_cnt].now_lv_exp = Convert.ToInt32( buddys_dic["now_lv_exp"] );
						data.buddys[buddys_list_cnt].add_exp = Convert.ToInt32( buddys_dic["add_exp"] );
						data.buddys[buddys_list_cnt].base_add_price = Convert.ToInt32( buddys_dic["base_add_price"] );
						data.buddys[buddys_list_cnt].is_lock = Convert.ToSByte( buddys_dic["is_lock"] );
						// create_time is converted to int, so a value above Int32.MaxValue throws
						// OverflowException and the hook is not called.
						data.buddys[buddys_list_cnt].create_time = Convert.ToInt32( buddys_dic["create_time"] );
					}
				}
			}
			return onBuddyShow(data);
		}
		protected virtual int onBuddyShow(BuddyShowReceiveData data) { return 0; }
	    /// <summary>
	    /// A null data sends {}; otherwise an empty string is sent, with no fields taken from data.
	    /// </summary>
	    public int BuddyShowSend(BuddyShowSendData data)
	    {
	        Dictionary<string, object> h = new Dictionary<string, object>();
	        string json = null;
	        
	        if (data == null)
	        {
                json = MiniJSON.Json.Serialize(h);
                return SendCall(json, PROTO_METHOD_DEF.BUDDYSHOW, BuddyShowReceive);
	        }
	        else
	        {
	            json = String.Empty;
	            return SendCall(json, PROTO_METHOD_DEF.BUDDYSHOW, BuddyShowReceive);	            
	        }
	    }
	}
}
