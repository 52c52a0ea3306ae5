/*
 * Builds and parses the vote, festival and web-trade requests on the partial ProtoGen class. Each
 * Send method builds a dictionary of request fields, serializes it with MiniJSON and passes it to
 * SendCall together with a method identifier and the matching Receive method as the callback. Each
 * Receive method splits the response into a status line, a JSON result line and a popup line, and
 * runs CommonReceive and then PopupReceive. It parses the result into a typed data object and
 * hands that to a protected virtual on... hook, whose return value it returns. The hook is called
 * on every path that does not throw, so subclasses override these hooks to consume responses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using proto;

namespace proto {
	public partial class ProtoGen {
		public int VoteUseTicketReceive(string src)
		{
			// The response holds up to three newline-separated parts: status, JSON result and
			// popup. Split always yields at least one element, so tbls[0] is safe, and missing
			// later parts become empty strings; for example "ok\n{...}" gives two parts and an
			// empty popup.
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			VoteUseTicketReceiveData ProtoGenReceiveData = new VoteUseTicketReceiveData();
			// The || short-circuits, so PopupReceive runs only when CommonReceive is not negative.
			// On any failure, or when the result part is empty, the hook still runs, but it gets
			// the object with only its constructor defaults.
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onVoteUseTicket(ProtoGenReceiveData);
			}
			// MiniJSON yields a Dictionary<string,object> for a JSON object. Reading a missing
			// scalar key through IDictionary gives null, which Convert.ToInt32 turns into 0 and
			// the string cast leaves as null.
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				// The values are written into the res instance that the data object already holds,
				// so its class must create res before this runs.
				IDictionary tmp = (IDictionary)resultData["res"];
				// MiniJSON parses JSON integers as long, so Convert narrows them to int and throws
				// OverflowException outside the int range.
				ProtoGenReceiveData.res.res_code = System.Convert.ToInt32(tmp["res_code"]);
				ProtoGenReceiveData.res.res_str = (string)tmp["res_str"];
			}
			{
				// upd_chara_info is filled the same way as res. It carries the character's updated
				// vote_count after the tickets are spent.
				IDictionary tmp = (IDictionary)resultData["upd_chara_info"];
				ProtoGenReceiveData.upd_chara_info.chara_id = System.Convert.ToInt32(tmp["chara_id"]);
				ProtoGenReceiveData.upd_chara_info.icon_id = System.Convert.ToInt32(tmp["icon_id"]);
				ProtoGenReceiveData.upd_chara_info.vote_count = System.Convert.ToInt32(tmp["vote_count"]);
				ProtoGenReceiveData.upd_chara_info.name = (string)tmp["name"];
			}
			ProtoGenReceiveData.ticket_num = System.Convert.ToInt32(resultData["ticket_num"]);
			ProtoGenReceiveData.result_msg = (string)resultData["result_msg"];
			ProtoGenReceiveData.use_ticket_msg = (string)resultData["use_ticket_msg"];
			ProtoGenReceiveData.is_reward = System.Convert.ToInt32(resultData["is_reward"]);
			return onVoteUseTicket(ProtoGenReceiveData);
		}

		/// <summary>
		/// The default hook ignores the data and returns 0. Whatever an override returns becomes
		/// the return value of VoteUseTicketReceive.
		/// </summary>
		protected virtual int onVoteUseTicket(VoteUseTicketReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// A null argument still sends the request, with the body "{}". Otherwise the body holds
		/// voteid, ticket_num and chara_id. The return value is whatever SendCall returns.
		/// </summary>
		public int VoteUseTicketSend(VoteUseTicketSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.VOTEUSETICKET, VoteUseTicketReceive);
			}
			originalData.Add( "voteid", send_data.voteid );
			originalData.Add( "ticket_num", send_data.ticket_num );
			originalData.Add( "chara_id", send_data.chara_id );
			sendText = Json.Serialize(originalData);
			return SendCall(sendText, PROTO_METHOD_DEF.VOTEUSETICKET, VoteUseTicketReceive);
		}
		/// <summary>
		/// Parses like VoteUseTicketReceive but without upd_chara_info, and it reads use_tweet_msg
		/// in place of use_ticket_msg.
		/// </summary>
		public int VoteTweetBonusReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			VoteTweetBonusReceiveData ProtoGenReceiveData = new VoteTweetBonusReceiveData();
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onVoteTweetBonus(ProtoGenReceiveData);
			}
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				IDictionary tmp = (IDictionary)resultData["res"];
				ProtoGenReceiveData.res.res_code = System.Convert.ToInt32(tmp["res_code"]);
				ProtoGenReceiveData.res.res_str = (string)tmp["res_str"];
			}
			ProtoGenReceiveData.ticket_num = System.Convert.ToInt32(resultData["ticket_num"]);
			ProtoGenReceiveData.result_msg = (string)resultData["result_msg"];
			ProtoGenReceiveData.use_tweet_msg = (string)resultData["use_tweet_msg"];
			ProtoGenReceiveData.is_reward = System.Convert.ToInt32(resultData["is_reward"]);
			return onVoteTweetBonus(ProtoGenReceiveData);
		}

		protected virtual int onVoteTweetBonus(VoteTweetBonusReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// Sends only voteid, or "{}" when the argument is null.
		/// </summary>
		public int VoteTweetBonusSend(VoteTweetBonusSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.VOTETWEETBONUS, VoteTweetBonusReceive);
			}
			originalData.Add( "voteid", send_data.voteid );
			sendText = Json.Serialize(originalData);
			return SendCall(sendText, PROTO_METHOD_DEF.VOTETWEETBONUS, VoteTweetBonusReceive);
		}
		/// <summary>
		/// Besides res, this reads the festival state, the player's side index, a list of sides and
		/// the flags for whether the festival is open and whether the tweet bonus is already
		/// collected.
		/// </summary>
		public int FesTopReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			FesTopReceiveData ProtoGenReceiveData = new FesTopReceiveData();
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onFesTop(ProtoGenReceiveData);
			}
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				IDictionary tmp = (IDictionary)resultData["res"];
				ProtoGenReceiveData.res.res_code = System.Convert.ToInt32(tmp["res_code"]);
				ProtoGenReceiveData.res.res_str = (string)tmp["res_str"];
			}
			ProtoGenReceiveData.info = (string)resultData["info"];
			ProtoGenReceiveData.state = System.Convert.ToInt32(resultData["state"]);
			ProtoGenReceiveData.side_idx = System.Convert.ToInt32(resultData["side_idx"]);
			{
				// The array is allocated only when the list exists and is non-empty. An absent
				// list and an empty list therefore look the same to the hook: sides keeps its
				// default value.
				IList tmp = (IList)resultData["sides"];
				if( tmp != null && tmp.Count > 0 ) {
					ProtoGenReceiveData.sides = new FesSideInfo[tmp.Count];
					for( int i = 0; i < tmp.Count; ++i ) {
						ProtoGenReceiveData.sides[i] = new FesSideInfo();
						// Each list element is cast to IDictionary, so every entry must be a JSON
						// object.
						IDictionary tmp02 = (IDictionary)tmp[i];
						ProtoGenReceiveData.sides[i].side_id = System.Convert.ToInt32(tmp02["side_id"]);
						ProtoGenReceiveData.sides[i].icon_id = System.Convert.ToInt32(tmp02["icon_id"]);
						ProtoGenReceiveData.sides[i].side_name = (string)tmp02["side_name"];
						ProtoGenReceiveData.sides[i].chara_name = (string)tmp02["chara_name"];
						ProtoGenReceiveData.sides[i].info = (string)tmp02["info"];
						// point_per is taken as a string, not converted to a number, so whatever
						// text the server sends is shown as is.
						ProtoGenReceiveData.sides[i].point_per = (string)tmp02["point_per"];
						ProtoGenReceiveData.sides[i].my_medal = System.Convert.ToInt32(tmp02["my_medal"]);
						ProtoGenReceiveData.sides[i].entry_reward_str = (string)tmp02["entry_reward_str"];
					}
				}
			}
			ProtoGenReceiveData.is_fes_open = System.Convert.ToInt32(resultData["is_fes_open"]);
			ProtoGenReceiveData.is_get_tweet_bonus = System.Convert.ToInt32(resultData["is_get_tweet_bonus"]);
			ProtoGenReceiveData.use_tweet_msg = (string)resultData["use_tweet_msg"];
			return onFesTop(ProtoGenReceiveData);
		}

		protected virtual int onFesTop(FesTopReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// A null argument sends "{}". A non-null argument sends an empty string as the body, and
		/// none of its fields are read.
		/// </summary>
		public int FesTopSend(FesTopSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.FESTOP, FesTopReceive);
			}
			sendText = string.Empty;
			return SendCall(sendText, PROTO_METHOD_DEF.FESTOP, FesTopReceive);
		}
		/// <summary>
		/// Apart from res, only is_reward is read from the result.
		/// </summary>
		public int FesEntryReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			FesEntryReceiveData ProtoGenReceiveData = new FesEntryReceiveData();
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onFesEntry(ProtoGenReceiveData);
			}
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				IDictionary tmp = (IDictionary)resultData["res"];
				ProtoGenReceiveData.res.res_code = System.Convert.ToInt32(tmp["res_code"]);
				ProtoGenReceiveData.res.res_str = (string)tmp["res_str"];
			}
			ProtoGenReceiveData.is_reward = System.Convert.ToInt32(resultData["is_reward"]);
			return onFesEntry(ProtoGenReceiveData);
		}

		protected virtual int onFesEntry(FesEntryReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// Sends the chosen side_id, or "{}" for a null argument.
		/// </summary>
		public int FesEntrySend(FesEntrySendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.FESENTRY, FesEntryReceive);
			}
			originalData.Add( "side_id", send_data.side_id );
			sendText = Json.Serialize(originalData);
			return SendCall(sendText, PROTO_METHOD_DEF.FESENTRY, FesEntryReceive);
		}
		/// <summary>
		/// Reads res, result_msg, use_tweet_msg and is_reward, the same fields as the vote tweet
		/// bonus except ticket_num.
		/// </summary>
		public int FesTweetBonusReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			FesTweetBonusReceiveData ProtoGenReceiveData = new FesTweetBonusReceiveData();
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onFesTweetBonus(ProtoGenReceiveData);
			}
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				IDictionary tmp = (IDictionary)resultData["res"];
				ProtoGenReceiveData.res.res_code = System.Convert.ToInt32(tmp["res_code"]);
				ProtoGenReceiveData.res.res_str = (string)tmp["res_str"];
			}
			ProtoGenReceiveData.result_msg = (string)resultData["result_msg"];
			ProtoGenReceiveData.use_tweet_msg = (string)resultData["use_tweet_msg"];
			ProtoGenReceiveData.is_reward = System.Convert.ToInt32(resultData["is_reward"]);
			return onFesTweetBonus(ProtoGenReceiveData);
		}

		protected virtual int onFesTweetBonus(FesTweetBonusReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// As in FesTopSend, a non-null argument sends an empty body and only null sends "{}".
		/// </summary>
		public int FesTweetBonusSend(FesTweetBonusSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.FESTWEETBONUS, FesTweetBonusReceive);
			}
			sendText = string.Empty;
			return SendCall(sendText, PROTO_METHOD_DEF.FESTWEETBONUS, FesTweetBonusReceive);
		}
		/// <summary>
		/// Unlike the other receivers, this one reads no res block; its result holds only the shops
		/// list.
		/// </summary>
		public int WebTradeShowReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			WebTradeShowReceiveData ProtoGenReceiveData = new WebTradeShowReceiveData();
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onWebTradeShow(ProtoGenReceiveData);
			}
			IDictionary resultData   = (IDictionary)Json.Deserialize(result);
			{
				// The nesting goes four levels deep: shops, then lineups, then reward, then
				// card_skill_lv. At each level the array is created only for a non-empty list,
				// with the same absent-or-empty rule as sides.
				IList tmp = (IList)resultData["shops"];
				if( tmp != null && tmp.Count > 0 ) {
					ProtoGenReceiveData.shops = new WebTradeShopInfo[tmp.Count];
					for( int i = 0; i < tmp.Count; ++i ) {
						ProtoGenReceiveData.shops[i] = new WebTradeShopInfo();
						IDictionary tmp02 = (IDictionary)tmp[i];
						ProtoGenReceiveData.shops[i].trade_shopid = System.Convert.ToInt32(tmp02["trade_shopid"]);
						ProtoGenReceiveData.shops[i].name = (string)tmp02["name"];
						ProtoGenReceiveData.shops[i].text = (string)tmp02["text"];
						ProtoGenReceiveData.shops[i].end_time = System.Convert.ToInt32(tmp02["end_time"]);
						ProtoGenReceiveData.shops[i].is_new = System.Convert.ToInt32(tmp02["is_new"]);
						// A shop's image_url is converted to int here, while a lineup's image_url
						// is read as a string further down.
						ProtoGenReceiveData.shops[i].image_url = System.Convert.ToInt32(tmp02["image_url"]);
						{
							IList tmp03 = (IList)tmp02["lineups"];
							if( tmp03 != null && tmp03.Count > 0 ) {
								ProtoGenReceiveData.shops[i].lineups = new WebTradeShopLineupInfo[tmp03.Count];
								for( int j = 0; j < tmp03.Count; ++j ) {
									ProtoGenReceiveData.shops[i].lineups[j] = new WebTradeShopLineupInfo();
									IDictionary tmp04 = (IDictionary)tmp03[j];
									ProtoGenReceiveData.shops[i].lineups[j].lineupid = System.Convert.ToInt32(tmp04["lineupid"]);
									ProtoGenReceiveData.shops[i].lineups[j].lineup_name = (string)tmp04["lineup_name"];
									// stock_num and stock_remain_num are stored separately, so the
									// remaining stock is whatever the server reports and is not
									// computed here.
									ProtoGenReceiveData.shops[i].lineups[j].stock_num = System.Convert.ToInt32(tmp04["stock_num"]);
									ProtoGenReceiveData.shops[i].lineups[j].stock_remain_num = System.Convert.ToInt32(tmp04["stock_remain_num"]);
									// The lineup flags are stored as sbyte, so Convert.ToSByte
									// throws OverflowException for any value outside -128 to 127.
									ProtoGenReceiveData.shops[i].lineups[j].is_lineup_new = System.Convert.ToSByte(tmp04["is_lineup_new"]);
									ProtoGenReceiveData.shops[i].lineups[j].is_lineup_old = System.Convert.ToSByte(tmp04["is_lineup_old"]);
									ProtoGenReceiveData.shops[i].lineups[j].is_new = System.Convert.ToSByte(tmp04["is_new"]);
									ProtoGenReceiveData.shops[i].lineups[j].image_url = (string)tmp04["image_url"];
									{
										IList tmp05 = (IList)tmp04["reward"];
										if( tmp05 != null && tmp05.Count > 0 ) {
											ProtoGenReceiveData.shops[i].lineups[j].reward = new RewardInfo[tmp05.Count];
											for( int k = 0; k < tmp05.Count; ++k ) {
												ProtoGenReceiveData.shops[i].lineups[j].reward[k] = new RewardInfo();
												// Each reward entry is filled from its own
												// dictionary; card_lv and card_fame are narrowed to
												// short, while card_love stays int.
												IDictionary tmp06 = (IDictionary)tmp05[k];
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].type = System.Convert.ToInt32(tmp06["type"]);
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].num = System.Convert.ToInt32(tmp06["num"]);
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].reward_typeid = System.Convert.ToInt32(tmp06["reward_typeid"]);
												// Convert.ToInt16 throws for values outside -32768
												// to 32767.
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].card_lv = System.Convert.ToInt16(tmp06["card_lv"]);
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].card_fame = System.Convert.ToInt16(tmp06["card_fame"]);
												ProtoGenReceiveData.shops[i].lineups[j].reward[k].card_love = System.Convert.ToInt32(tmp06["card_love"]);
												{
													IList tmp07 = (IList)tmp06["card_skill_lv"];
													if( tmp07 != null && tmp07.Count > 0 ) {
														// The array length follows the JSON list, so a list
														// of [3,5] becomes a short[] of {3,5}. Each element
														// is converted on its own.
														ProtoGenReceiveData.shops[i].lineups[j].reward[k].card_skill_lv = new short[tmp07.Count];
														for( int l = 0; l < tmp07.Count; ++l ) {
															ProtoGenReceiveData.shops[i].lineups[j].reward[k].card_skill_lv[l] = System.Convert.ToInt16(tmp07[l]);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return onWebTradeShow(ProtoGenReceiveData);
		}

		protected virtual int onWebTradeShow(WebTradeShowReceiveData data)
		{
			return 0;
		}

		public int WebTradeShowSend(WebTradeShowSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.WEBTRADESHOW, WebTradeShowReceive);
			}
			sendText = string.Empty;
			return SendCall(sendText, PROTO_METHOD_DEF.WEBTRADESHOW, WebTradeShowReceive);
		}
		/// <summary>
		/// Nothing is parsed on either path, and both paths call the hook with the same value.
		/// </summary>
		public int WebTradeShopLineupShowReceive(string src)
		{
			string[] tbls = src.Split('\n');
			string msg = tbls[0];
			string result = tbls.Length > 1 ? tbls[1] : string.Empty;
			string popup = tbls.Length > 2 ? tbls[2] : string.Empty;
			// The data stays null, so onWebTradeShopLineupShow always receives null from this
			// method.
			WebTradeShopLineupShowReceiveData ProtoGenReceiveData = null;
			if( CommonReceive( msg ) < 0 || PopupReceive( popup ) < 0 || ((0 == result.Length)) ) {
				return onWebTradeShopLineupShow(ProtoGenReceiveData);
			}
			return onWebTradeShopLineupShow(ProtoGenReceiveData);
		}

		/// <summary>
		/// Overrides must handle a null argument, since WebTradeShopLineupShowReceive never builds
		/// a data object.
		/// </summary>
		protected virtual int onWebTradeShopLineupShow(WebTradeShopLineupShowReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// Sends trade_shopid, or "{}" when the argument is null.
		/// </summary>
		public int WebTradeShopLineupShowSend(WebTradeShopLineupShowSendData send_data)
		{
			Dictionary<string,object> originalData = new Dictionary<string,object>();
			string sendText = null;
			if( send_data == null ) {
				sendText = Json.Serialize(originalData);
				return SendCall(sendText, PROTO_METHOD_DEF.WEBTRADESHOPLINEUPSHOW, WebTradeShopLineupShowReceive);
			}
			originalData.Add( "trade_shopid", send_data.trade_shopid );
			sendText = Json.Serialize(originalData);
			return SendCall(sendText, PROTO_METHOD_DEF.WEBTRADESHOPLINEUPSHOW, WebTradeShopLineupShowReceive);
		}
	}
}
