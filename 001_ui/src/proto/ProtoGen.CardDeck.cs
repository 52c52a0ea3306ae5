/*
 * Builds and parses the request and response messages for card, deck, card-container, support-slot
 * and sphr operations, as one slice of the partial ProtoGen class. Each Send method fills a
 * Dictionary, serializes it with MiniJSON and passes it to SendCall with a PROTO_METHOD_DEF value
 * and the matching Receive method as the callback. Each Receive method splits the response into a
 * command line, a JSON line and a popup line, then runs CommonReceive and then PopupReceive. Where
 * a result type is parsed, it is filled only when both succeed and JSON is present. Every Receive
 * path ends in a protected virtual on* hook that returns 0 here, so a subclass overrides the hook
 * to act on the result and choose the return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Debug = UnityEngine.Debug;

namespace proto
{
	/// <summary>
	/// カードを移動する組み合わせ専用です
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Response handler for the card-move request, which CardMoveSend passes to SendCall. It
		/// returns whatever onCardMove returns, so a subclass override decides what that value
		/// means.
		/// </summary>
		public int CardMoveReceive(string recvdata)
		{
			// The response is line-based. For "CMD\n{...}" the split gives two parts, so json_data
			// holds the object text and popup_data falls back to empty. Text with no newline gives
			// one part (Split always returns at least one), which leaves json_data empty and takes
			// the early return below. Any line after the third is ignored.
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			// Created before the checks so that even a failed or empty response hands the hook a
			// non-null object whose fields are still at their defaults.
			CardMoveReceiveData sendData = new CardMoveReceiveData();
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				// Reached when CommonReceive reports failure, when PopupReceive fails, or when no
				// JSON line came back. If CommonReceive fails, the short-circuit || means
				// PopupReceive is skipped. If only the JSON is missing, the popup line has still
				// been processed.
				return onCardMove(sendData);
			}

			// The cast assumes the JSON line is an object. MiniJSON gives nested objects back as
			// dictionaries and arrays as lists, and the casts below rely on that.
			IDictionary data_main = (IDictionary)Json.Deserialize(json_data);
			// A missing key reads as null through the non-generic indexer, so the check below
			// covers an absent array. An empty array is treated the same way and leaves upd_cards
			// unassigned.
			IList upd_cards = (IList)data_main["upd_cards"];	
			if(upd_cards != null && upd_cards.Count > 0) {
				sendData.upd_cards = new CardInfo[upd_cards.Count];
				for(int i=0; i<upd_cards.Count; ++i) {
					sendData.upd_cards[i] = new CardInfo();
					IDictionary data = (IDictionary)upd_cards[i];
					// Numbers go through Convert, so a missing key (null) becomes 0. A value
					// outside the target range throws OverflowException and aborts the whole parse
					// before the hook is called.
					sendData.upd_cards[i].uniqid = System.Convert.ToInt64(data["uniqid"]);//数値型
					sendData.upd_cards[i].cardid = System.Convert.ToInt32(data["cardid"]);//数値型
					sendData.upd_cards[i].lv = System.Convert.ToInt32(data["lv"]);//数値型
					sendData.upd_cards[i].lv_max = System.Convert.ToInt32(data["lv_max"]);//数値型
					sendData.upd_cards[i].exp = System.Convert.ToInt32(data["exp"]);//数値型
					sendData.upd_cards[i].love = System.Convert.ToInt32(data["love"]);//数値型
					// skill_lv is copied element by element into a short array. Each entry must
					// fit in Int16 (-32768..32767), or Convert throws.
					IList skill_lv = (IList)data["skill_lv"];
					if(skill_lv != null && skill_lv.Count > 0) {
						sendData.upd_cards[i].skill_lv = new short[skill_lv.Count];
						for(int j=0; j<skill_lv.Count; ++j) {
							sendData.upd_cards[i].skill_lv[j] = System.Convert.ToInt16(skill_lv[j]);
						}
					}
					sendData.upd_cards[i].hp = System.Convert.ToInt32(data["hp"]);//数値型
					sendData.upd_cards[i].atkp = System.Convert.ToInt32(data["atkp"]);//数値型
					sendData.upd_cards[i].intp = System.Convert.ToInt32(data["intp"]);//数値型
					sendData.upd_cards[i].mndp = System.Convert.ToInt32(data["mndp"]);//数値型
					sendData.upd_cards[i].next_lv_exp = System.Convert.ToInt32(data["next_lv_exp"]);//数値型
					sendData.upd_cards[i].now_lv_exp = System.Convert.ToInt32(data["now_lv_exp"]);//数値型
					sendData.upd_cards[i].add_exp = System.Convert.ToInt32(data["add_exp"]);//数値型
					sendData.upd_cards[i].base_add_price = System.Convert.ToInt32(data["base_add_price"]);//数値型
					// is_lock and the other flag-like fields use ToSByte, which accepts only
					// -128..127; a value such as 200 would throw.
					sendData.upd_cards[i].is_lock = System.Convert.ToSByte(data["is_lock"]);//数値型
					sendData.upd_cards[i].create_time = System.Convert.ToInt32(data["create_time"]);//数値型
					sendData.upd_cards[i].fame = System.Convert.ToInt32(data["fame"]);//数値型
					sendData.upd_cards[i].slot = System.Convert.ToInt32(data["slot"]);//数値型
					// Each passive entry is itself a JSON object. Only its hp and atkp keys are
					// read, and any other keys are ignored.
					IList passvie = (IList)data["passive"];
					if(passvie != null && passvie.Count > 0) {
						sendData.upd_cards[i].passive = new PassiveInfo[passvie.Count];
						for(int j=0; j<passvie.Count; ++j) {
							sendData.upd_cards[i].passive[j] = new PassiveInfo();
							IDictionary child = (IDictionary)passvie[j];
							sendData.upd_cards[i].passive[j].hp = System.Convert.ToInt32(child["hp"]);//数値型
							sendData.upd_cards[i].passive[j].atkp = System.Convert.ToInt32(child["atkp"]);//数値型
						}
					}
				}
			}
			// Decks are parsed after cards into a separate array. Nothing here links a deck's
			// card_uniqid values to the upd_cards entries, so the hook receives them as
			// independent lists.
			IList upd_decks = (IList)data_main["upd_decks"];	
			if(upd_decks != null && upd_decks.Count > 0) {
				sendData.upd_decks = new DeckInfo[upd_decks.Count];
				for(int i=0; i<upd_decks.Count; ++i) {
					sendData.upd_decks[i] = new DeckInfo();
					IDictionary data = (IDictionary)upd_decks[i];
					sendData.upd_decks[i].arthur_type = System.Convert.ToSByte(data["arthur_type"]);//数値型
					sendData.upd_decks[i].idx = System.Convert.ToSByte(data["idx"]);//数値型
					sendData.upd_decks[i].job_type = System.Convert.ToSByte(data["job_type"]);//数値型
					sendData.upd_decks[i].leader_card_idx = System.Convert.ToSByte(data["leader_card_idx"]);//数値型
					// The four uniqid lists are optional per deck. An absent or empty list leaves
					// the matching DeckInfo field unassigned rather than a zero-length array, so
					// code reading it must allow for that.
					IList card_uniqid = (IList)data["card_uniqid"];
					if(card_uniqid != null && card_uniqid.Count > 0) {
						sendData.upd_decks[i].card_uniqid = new long[card_uniqid.Count];
						for(int j=0; j<card_uniqid.Count; ++j) {
							sendData.upd_decks[i].card_uniqid[j] = System.Convert.ToInt64(card_uniqid[j]);
						}
					}
					IList support_card_uniqid = (IList)data["support_card_uniqid"];
					if(support_card_uniqid != null && support_card_uniqid.Count > 0) {
						sendData.upd_decks[i].support_card_uniqid = new long[support_card_uniqid.Count];
						for(int j=0; j<support_card_uniqid.Count; ++j) {
							sendData.upd_decks[i].support_card_uniqid[j] = System.Convert.ToInt64(support_card_uniqid[j]);
						}
					}
					IList sphr_uniqid = (IList)data["sphr_uniqid"];
					if(sphr_uniqid != null && sphr_uniqid.Count > 0) {
						sendData.upd_decks[i].sphr_uniqid = new long[sphr_uniqid.Count];
						for(int j=0; j<sphr_uniqid.Count; ++j) {
							sendData.upd_decks[i].sphr_uniqid[j] = System.Convert.ToInt64(sphr_uniqid[j]);
						}
					}
					IList buddy_uniqid = (IList)data["buddy_uniqid"];
					if(buddy_uniqid != null && buddy_uniqid.Count > 0) {
						sendData.upd_decks[i].buddy_uniqid = new long[buddy_uniqid.Count];
						for(int j=0; j<buddy_uniqid.Count; ++j) {
							sendData.upd_decks[i].buddy_uniqid[j] = System.Convert.ToInt64(buddy_uniqid[j]);
						}
					}
					// The name uses a direct cast, so a missing key gives null, but a non-string
					// JSON value such as a number throws InvalidCastException.
					sendData.upd_decks[i].name = (string)data["name"]; //文字型
					sendData.upd_decks[i].is_active = System.Convert.ToSByte(data["is_active"]);//数値型
					sendData.upd_decks[i].is_rental = System.Convert.ToSByte(data["is_rental"]);//数値型
					sendData.upd_decks[i].deck_rank = System.Convert.ToSByte(data["deck_rank"]);//数値型
				}
			}
			// The hook is called exactly once per response on every path, with either the parsed
			// object or the default-valued one.
			return onCardMove(sendData);
		}

		/// <summary>
		/// Override point for the card-move result; this base version ignores the data and reports
		/// 0.
		/// </summary>
		protected virtual int onCardMove(CardMoveReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// カードを移動する組み合わせ専用です
		/// 送信要求
		/// </summary>
		public int CardMoveSend(CardMoveSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			// A null argument still sends a request, with the serialized empty dictionary "{}" as
			// its body and the same callback.
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDMOVE, CardMoveReceive);
			}
			// to_slot is always written. move_uniqids is written only when it holds at least one
			// id, so an empty array is omitted rather than sent as []. Example: to_slot 2 with ids
			// {5,7} serializes to an object with to_slot 2 and move_uniqids [5,7].
			dic.Add("to_slot", sendData.to_slot);							//数値
			if(sendData.move_uniqids != null && sendData.move_uniqids.Length > 0) {
				List<System.Object> lstmove_uniqids = new List<System.Object>(sendData.move_uniqids.Length);
				// The list is attached to the dictionary before it is filled. Because it is the
				// same reference, the items added afterwards are serialized with it.
				dic.Add("move_uniqids", lstmove_uniqids);
				for(int i=0; i<sendData.move_uniqids.Length; ++i) {
					lstmove_uniqids.Add(sendData.move_uniqids[i]);						//数値
				}
			}
			// SendCall takes the serialized text, the method id and CardMoveReceive, and its
			// return value is passed straight back to the caller.
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDMOVE, CardMoveReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// デッキ情報を一括登録する組み合わせ専用です
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Same layout as CardMoveReceive, but it reads the keys cards and decks into a
		/// CardDeckSetReceiveData and returns through onCardDeckSet.
		/// </summary>
		public int CardDeckSetReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			// As in the card-move handler, the early return still hands the hook this
			// default-valued object.
			CardDeckSetReceiveData sendData = new CardDeckSetReceiveData();
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onCardDeckSet(sendData);
			}

			// Each card entry is parsed with the same field list and conversions as upd_cards in
			// the card-move handler, so a change to CardInfo's wire format needs both loops
			// updated.
			IDictionary data_main = (IDictionary)Json.Deserialize(json_data);
			IList cards = (IList)data_main["cards"];	
			if(cards != null && cards.Count > 0) {
				sendData.cards = new CardInfo[cards.Count];
				for(int i=0; i<cards.Count; ++i) {
					sendData.cards[i] = new CardInfo();
					IDictionary data = (IDictionary)cards[i];
					sendData.cards[i].uniqid = System.Convert.ToInt64(data["uniqid"]);//数値型
					sendData.cards[i].cardid = System.Convert.ToInt32(data["cardid"]);//数値型
					sendData.cards[i].lv = System.Convert.ToInt32(data["lv"]);//数値型
					sendData.cards[i].lv_max = System.Convert.ToInt32(data["lv_max"]);//数値型
					sendData.cards[i].exp = System.Convert.ToInt32(data["exp"]);//数値型
					sendData.cards[i].love = System.Convert.ToInt32(data["love"]);//数値型
					IList skill_lv = (IList)data["skill_lv"];
					if(skill_lv != null && skill_lv.Count > 0) {
						sendData.cards[i].skill_lv = new short[skill_lv.Count];
						for(int j=0; j<skill_lv.Count; ++j) {
							sendData.cards[i].skill_lv[j] = System.Convert.ToInt16(skill_lv[j]);
						}
					}
					sendData.cards[i].hp = System.Convert.ToInt32(data["hp"]);//数値型
					sendData.cards[i].atkp = System.Convert.ToInt32(data["atkp"]);//数値型
					sendData.cards[i].intp = System.Convert.ToInt32(data["intp"]);//数値型
					sendData.cards[i].mndp = System.Convert.ToInt32(data["mndp"]);//数値型
					sendData.cards[i].next_lv_exp = System.Convert.ToInt32(data["next_lv_exp"]);//数値型
					sendData.cards[i].now_lv_exp = System.Convert.ToInt32(data["now_lv_exp"]);//数値型
					sendData.cards[i].add_exp = System.Convert.ToInt32(data["add_exp"]);//数値型
					sendData.cards[i].base_add_price = System.Convert.ToInt32(data["base_add_price"]);//数値型
					sendData.cards[i].is_lock = System.Convert.ToSByte(data["is_lock"]);//数値型
					sendData.cards[i].create_time = System.Convert.ToInt32(data["create_time"]);//数値型
					sendData.cards[i].fame = System.Convert.ToInt32(data["fame"]);//数値型
					sendData.cards[i].slot = System.Convert.ToInt32(data["slot"]);//数値型
					IList passvie = (IList)data["passive"];
					if(passvie != null && passvie.Count > 0) {
						sendData.cards[i].passive = new PassiveInfo[passvie.Count];
						for(int j=0; j<passvie.Count; ++j) {
							sendData.cards[i].passive[j] = new PassiveInfo();
							IDictionary child = (IDictionary)passvie[j];
							sendData.cards[i].passive[j].hp = System.Convert.ToInt32(child["hp"]);//数値型
							sendData.cards[i].passive[j].atkp = System.Convert.ToInt32(child["atkp"]);//数値型
						}
					}
				}
			}
			// Deck parsing mirrors upd_decks in the card-move handler field for field, including
			// the optional uniqid lists and the sbyte conversions.
			IList decks = (IList)data_main["decks"];	
			if(decks != null && decks.Count > 0) {
				sendData.decks = new DeckInfo[decks.Count];
				for(int i=0; i<decks.Count; ++i) {
					sendData.decks[i] = new DeckInfo();
					IDictionary data = (IDictionary)decks[i];
					sendData.decks[i].arthur_type = System.Convert.ToSByte(data["arthur_type"]);//数値型
					sendData.decks[i].idx = System.Convert.ToSByte(data["idx"]);//数値型
					sendData.decks[i].job_type = System.Convert.ToSByte(data["job_type"]);//数値型
					sendData.decks[i].leader_card_idx = System.Convert.ToSByte(data["leader_card_idx"]);//数値型
					IList card_uniqid = (IList)data["card_uniqid"];
					if(card_uniqid != null && card_uniqid.Count > 0) {
						sendData.decks[i].card_uniqid = new long[card_uniqid.Count];
						for(int j=0; j<card_uniqid.Count; ++j) {
							sendData.decks[i].card_uniqid[j] = System.Convert.ToInt64(card_uniqid[j]);
						}
					}
					IList support_card_uniqid = (IList)data["support_card_uniqid"];
					if(support_card_uniqid != null && support_card_uniqid.Count > 0) {
						sendData.decks[i].support_card_uniqid = new long[support_card_uniqid.Count];
						for(int j=0; j<support_card_uniqid.Count; ++j) {
							sendData.decks[i].support_card_uniqid[j] = System.Convert.ToInt64(support_card_uniqid[j]);
						}
					}
					IList sphr_uniqid = (IList)data["sphr_uniqid"];
					if(sphr_uniqid != null && sphr_uniqid.Count > 0) {
						sendData.decks[i].sphr_uniqid = new long[sphr_uniqid.Count];
						for(int j=0; j<sphr_uniqid.Count; ++j) {
							sendData.decks[i].sphr_uniqid[j] = System.Convert.ToInt64(sphr_uniqid[j]);
						}
					}
					IList buddy_uniqid = (IList)data["buddy_uniqid"];
					if(buddy_uniqid != null && buddy_uniqid.Count > 0) {
						sendData.decks[i].buddy_uniqid = new long[buddy_uniqid.Count];
						for(int j=0; j<buddy_uniqid.Count; ++j) {
							sendData.decks[i].buddy_uniqid[j] = System.Convert.ToInt64(buddy_uniqid[j]);
						}
					}
					sendData.decks[i].name = (string)data["name"]; //文字型
					sendData.decks[i].is_active = System.Convert.ToSByte(data["is_active"]);//数値型
					sendData.decks[i].is_rental = System.Convert.ToSByte(data["is_rental"]);//数値型
					sendData.decks[i].deck_rank = System.Convert.ToSByte(data["deck_rank"]);//数値型
				}
			}
			// Reached with whatever arrays were present; a response with neither key gives the
			// hook an object with both arrays unassigned.
			return onCardDeckSet(sendData);
		}

		/// <summary>
		/// Override point for the deck-set result; it returns 0 unless a subclass replaces it.
		/// </summary>
		protected virtual int onCardDeckSet(CardDeckSetReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// デッキ情報を一括登録する組み合わせ専用です
		/// 送信要求
		/// </summary>
		public int CardDeckSetSend(CardDeckSetSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDDECKSET, CardDeckSetReceive);
			}
			// Only the decks array is sent. With no decks or an empty array, the body is "{}",
			// just as for a null argument.
			if(sendData.decks != null && sendData.decks.Length > 0) {
				List<System.Object> lstdecks = new List<System.Object>(sendData.decks.Length);
				dic.Add("decks", lstdecks);
				for(int i=0; i<sendData.decks.Length; ++i) {
					// One dictionary per deck, added to the list before its keys are filled.
					// Dictionary.Add throws on a repeated key, and each key is added once per deck
					// here.
					Dictionary<string, System.Object> dddecks = new Dictionary<string, System.Object> ();
					lstdecks.Add(dddecks);
					dddecks.Add("arthur_type", sendData.decks[i].arthur_type);					//数値
					dddecks.Add("idx", sendData.decks[i].idx);					//数値
					dddecks.Add("job_type", sendData.decks[i].job_type);					//数値
					dddecks.Add("leader_card_idx", sendData.decks[i].leader_card_idx);					//数値
					// Null or empty id lists are left out of the deck object, so the receiver sees
					// no key instead of an empty array. All four lists are handled the same way.
					if(sendData.decks[i].card_uniqid != null && sendData.decks[i].card_uniqid.Length > 0) {
						List<System.Object> lstcard_uniqid = new List<System.Object>(sendData.decks[i].card_uniqid.Length);
						dddecks.Add("card_uniqid", lstcard_uniqid);
						for(int j=0; j<sendData.decks[i].card_uniqid.Length; ++j) {
							lstcard_uniqid.Add(sendData.decks[i].card_uniqid[j]);						//数値
						}
					}
					if(sendData.decks[i].support_card_uniqid != null && sendData.decks[i].support_card_uniqid.Length > 0) {
						List<System.Object> lstsupport_card_uniqid = new List<System.Object>(sendData.decks[i].support_card_uniqid.Length);
						dddecks.Add("support_card_uniqid", lstsupport_card_uniqid);
						for(int j=0; j<sendData.decks[i].support_card_uniqid.Length; ++j) {
							lstsupport_card_uniqid.Add(sendData.decks[i].support_card_uniqid[j]);						//数値
						}
					}
					if(sendData.decks[i].sphr_uniqid != null && sendData.decks[i].sphr_uniqid.Length > 0) {
						List<System.Object> lstsphr_uniqid = new List<System.Object>(sendData.decks[i].sphr_uniqid.Length);
						dddecks.Add("sphr_uniqid", lstsphr_uniqid);
						for(int j=0; j<sendData.decks[i].sphr_uniqid.Length; ++j) {
							lstsphr_uniqid.Add(sendData.decks[i].sphr_uniqid[j]);						//数値
						}
					}
					if(sendData.decks[i].buddy_uniqid != null && sendData.decks[i].buddy_uniqid.Length > 0) {
						List<System.Object> lstbuddy_uniqid = new List<System.Object>(sendData.decks[i].buddy_uniqid.Length);
						dddecks.Add("buddy_uniqid", lstbuddy_uniqid);
						for(int j=0; j<sendData.decks[i].buddy_uniqid.Length; ++j) {
							lstbuddy_uniqid.Add(sendData.decks[i].buddy_uniqid[j]);						//数値
						}
					}
					// name is added even when null, in which case MiniJSON writes it as JSON null.
					dddecks.Add("name", sendData.decks[i].name);					//文字
					dddecks.Add("is_active", sendData.decks[i].is_active);					//数値
					dddecks.Add("is_rental", sendData.decks[i].is_rental);					//数値
					dddecks.Add("deck_rank", sendData.decks[i].deck_rank);					//数値
				}
			}
			// The body holds at most the decks key; the callback is CardDeckSetReceive.
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDDECKSET, CardDeckSetReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// デッキ名セット
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Handler for the deck-name response. It parses nothing from the JSON line. CommonReceive
		/// and PopupReceive still run, and both branches pass a null result to the hook.
		/// </summary>
		public int CardDeckNameSetReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			// Left null on every path, so an onCardDeckNameSet override must not dereference its
			// argument.
			CardDeckNameSetReceiveData sendData = null;
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onCardDeckNameSet(sendData);
			}

			// The JSON line, if any, is not read, so this call and the early return above behave
			// the same.
			return onCardDeckNameSet(sendData);
		}

		/// <summary>
		/// Override point for the deck-name result; this base version returns 0.
		/// </summary>
		protected virtual int onCardDeckNameSet(CardDeckNameSetReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// デッキ名セット
		/// 送信要求
		/// </summary>
		public int CardDeckNameSetSend(CardDeckNameSetSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDDECKNAMESET, CardDeckNameSetReceive);
			}
			// All three fields are always written with no check of their values; a null deck_name
			// is serialized as JSON null.
			dic.Add("deck_arthur_type", sendData.deck_arthur_type);							//数値
			dic.Add("deck_idx", sendData.deck_idx);							//数値
			dic.Add("deck_name", sendData.deck_name);							//文字
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDDECKNAMESET, CardDeckNameSetReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// カード売却
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Handler for the card-sell response. Unlike the deck handlers, it reads three top-level
		/// integers rather than arrays.
		/// </summary>
		public int CardContainerSellReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			CardContainerSellReceiveData sendData = new CardContainerSellReceiveData();
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onCardContainerSell(sendData);
			}

			IDictionary data_main = (IDictionary)Json.Deserialize(json_data);
			// Each value passes through Convert.ToInt32, so a missing key yields 0 and a value
			// above 2147483647 throws.
			sendData.card_container_num = System.Convert.ToInt32(data_main["card_container_num"]);//数値型
			sendData.get_gold = System.Convert.ToInt32(data_main["get_gold"]);//数値型
			sendData.gold = System.Convert.ToInt32(data_main["gold"]);//数値型
			return onCardContainerSell(sendData);
		}

		/// <summary>
		/// Override point for the sell result; it returns 0 unless overridden.
		/// </summary>
		protected virtual int onCardContainerSell(CardContainerSellReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// カード売却
		/// 送信要求
		/// </summary>
		public int CardContainerSellSend(CardContainerSellSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERSELL, CardContainerSellReceive);
			}
			// uniqids is the only key, so a null or empty array sends "{}", the same body as a
			// null argument.
			if(sendData.uniqids != null && sendData.uniqids.Length > 0) {
				List<System.Object> lstuniqids = new List<System.Object>(sendData.uniqids.Length);
				dic.Add("uniqids", lstuniqids);
				for(int i=0; i<sendData.uniqids.Length; ++i) {
					lstuniqids.Add(sendData.uniqids[i]);						//数値
				}
			}
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERSELL, CardContainerSellReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// カードをロックする
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Lock handler. Like the deck-name handler, it never parses the JSON and always passes
		/// null to onCardContainerLock.
		/// </summary>
		public int CardContainerLockReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			CardContainerLockReceiveData sendData = null;
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onCardContainerLock(sendData);
			}

			return onCardContainerLock(sendData);
		}

		/// <summary>
		/// Override point for the lock result; it receives null.
		/// </summary>
		protected virtual int onCardContainerLock(CardContainerLockReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// カードをロックする
		/// 送信要求
		/// </summary>
		public int CardContainerLockSend(CardContainerLockSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERLOCK, CardContainerLockReceive);
			}
			// One uniqid is sent per lock request, so locking several cards means calling this
			// once per card.
			dic.Add("uniqid", sendData.uniqid);							//数値
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERLOCK, CardContainerLockReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// カードのロック解除
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Mirror of the lock handler for unlock responses; the hook argument is always null.
		/// </summary>
		public int CardContainerUnlockReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			CardContainerUnlockReceiveData sendData = null;
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onCardContainerUnlock(sendData);
			}

			return onCardContainerUnlock(sendData);
		}

		/// <summary>
		/// Override point for the unlock result; it receives null.
		/// </summary>
		protected virtual int onCardContainerUnlock(CardContainerUnlockReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// カードのロック解除
		/// 送信要求
		/// </summary>
		public int CardContainerUnlockSend(CardContainerUnlockSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERUNLOCK, CardContainerUnlockReceive);
			}
			// Same body shape as the lock request; only the method id CARDCONTAINERUNLOCK and the
			// callback differ.
			dic.Add("uniqid", sendData.uniqid);							//数値
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.CARDCONTAINERUNLOCK, CardContainerUnlockReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// サポートカードスロット解放
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Parses the support-slot response, which holds a list of per-type slot counts plus the
		/// gold total.
		/// </summary>
		public int SupportCardSlotUnlockReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			// Default object handed to the hook when the checks fail or no JSON arrived.
			SupportCardSlotUnlockReceiveData sendData = new SupportCardSlotUnlockReceiveData();
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onSupportCardSlotUnlock(sendData);
			}

			IDictionary data_main = (IDictionary)Json.Deserialize(json_data);
			// Each entry pairs an arthur_type with an unlock_slot_num. Both are sbyte, so values
			// outside -128..127 throw.
			IList support_card_slots = (IList)data_main["support_card_slots"];	
			if(support_card_slots != null && support_card_slots.Count > 0) {
				sendData.support_card_slots = new SupportCardSlotInfo[support_card_slots.Count];
				for(int i=0; i<support_card_slots.Count; ++i) {
					sendData.support_card_slots[i] = new SupportCardSlotInfo();
					IDictionary data = (IDictionary)support_card_slots[i];
					sendData.support_card_slots[i].arthur_type = System.Convert.ToSByte(data["arthur_type"]);//数値型
					sendData.support_card_slots[i].unlock_slot_num = System.Convert.ToSByte(data["unlock_slot_num"]);//数値型
				}
			}
			// gold is read after the list whether or not the list was present; a missing gold key
			// yields 0.
			sendData.gold = System.Convert.ToInt32(data_main["gold"]);//数値型
			return onSupportCardSlotUnlock(sendData);
		}

		/// <summary>
		/// Override point for the slot-unlock result; it returns 0 here.
		/// </summary>
		protected virtual int onSupportCardSlotUnlock(SupportCardSlotUnlockReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// サポートカードスロット解放
		/// 送信要求
		/// </summary>
		public int SupportCardSlotUnlockSend(SupportCardSlotUnlockSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.SUPPORTCARDSLOTUNLOCK, SupportCardSlotUnlockReceive);
			}
			// Only arthur_type is sent.
			dic.Add("arthur_type", sendData.arthur_type);							//数値
			json = Json.Serialize(dic);
			return SendCall(json, PROTO_METHOD_DEF.SUPPORTCARDSLOTUNLOCK, SupportCardSlotUnlockReceive);
		}

	}
}
////////////////////////////////////////////
namespace proto
{

	/// <summary>
	/// サロソフィア表示
	/// </summary>
	public partial class ProtoGen
	{

		/// <summary>
		/// Parses the sphr list. Unlike cards, each entry is a flat object with no nested arrays.
		/// </summary>
		public int SphrShowReceive(string recvdata)
		{
			string[] datas = recvdata.Split('\n');
			string cmd_data = datas[0];		///< 行毎の先頭データ固定であるデータ
			string json_data   = (datas.Length > 1) ? datas[1] : string.Empty;		///< json形式のデータ
			string popup_data  = (datas.Length > 2) ? datas[2] : string.Empty;		///< ポップアップ用のデータ
			SphrShowReceiveData sendData = new SphrShowReceiveData();
			// 行毎の先頭データ固定であるデータ分析
			if( CommonReceive(cmd_data) < 0 ||
    PopupReceive(popup_data) < 0 ||
    json_data.Length == 0
			) {
				return onSphrShow(sendData);
			}

			IDictionary data_main = (IDictionary)Json.Deserialize(json_data);
			IList sphrs = (IList)data_main["sphrs"];	
			if(sphrs != null && sphrs.Count > 0) {
				sendData.sphrs = new SphrInfo[sphrs.Count];
				for(int i=0; i<sphrs.Count; ++i) {
					sendData.sphrs[i] = new SphrInfo();
					IDictionary data = (IDictionary)sphrs[i];
					sendData.sphrs[i].uniqid = System.Convert.ToInt64(data["uniqid"]);//数値型
					// uniqid is read as Int64 while the other numbers are Int32, the same split as
					// in the card parser.
					sendData.sphrs[i].sphrid = System.Convert.ToInt32(data["sphrid"]);//数値型
					sendData.sphrs[i].lv = System.Convert.ToInt32(data["lv"]);//数値型
					sendData.sphrs[i].exp = System.Convert.ToInt32(data["exp"]);//数値型
					sendData.sphrs[i].next_lv_exp = System.Convert.ToInt32(data["next_lv_exp"]);//数値型
					sendData.sphrs[i].now_lv_exp = System.Convert.ToInt32(data["now_lv_exp"]);//数値型
					sendData.sphrs[i].add_exp = System.Convert.ToInt32(data["add_exp"]);//数値型
					sendData.sphrs[i].base_add_price = System.Convert.ToInt32(data["base_add_price"]);//数値型
					sendData.sphrs[i].is_lock = System.Convert.ToSByte(data["is_lock"]);//数値型
					sendData.sphrs[i].create_time = System.Convert.ToInt32(data["create_time"]);//数値型
				}
			}
			return onSphrShow(sendData);
		}

		/// <summary>
		/// Override point for the sphr list; it returns 0 unless overridden.
		/// </summary>
		protected virtual int onSphrShow(SphrShowReceiveData recvdata)
		{
			return 0;
		}

		/// <summary>
		/// サロソフィア表示
		/// 送信要求
		/// </summary>
		public int SphrShowSend(SphrShowSendData sendData)
		{
			Dictionary<string, System.Object> dic = new Dictionary<string, System.Object> ();		///< 送信するjson形式のデータ
			string json = null;
			if(sendData == null) {
				json = Json.Serialize(dic);
				return SendCall(json, PROTO_METHOD_DEF.SPHRSHOW, SphrShowReceive);
			}
			// With a non-null argument, no fields are read and an empty string is sent as the
			// body. A null argument sends the serialized empty dictionary "{}" instead.
			json = string.Empty;
			return SendCall(json, PROTO_METHOD_DEF.SPHRSHOW, SphrShowReceive);
		}

	}
}
////////////////////////////////////////////
