/*
 * Builds JSON request bodies for several PvP and team race server calls, and parses the
 * newline-separated replies that come back. Each Send method turns its send-data object into
 * nested dictionaries and lists, serializes them with MiniJSON, and passes the body to SendCall
 * along with a method constant and the paired Receive method as the callback. Each Receive method
 * splits the response into a common line, a payload line and a popup line, and runs CommonReceive
 * and PopupReceive on them. It then copies payload fields into a receive-data object. Every
 * Receive path ends in a protected virtual on… hook, which returns 0 unless a subclass overrides
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto
{
	public partial class ProtoGen
	{
		#region PvPStart

		/// <summary>
		/// Sends the PvP start request with PvpStart2Receive as the reply callback, and returns
		/// whatever SendCall returns.
		/// </summary>
		public int PvpStart2Send(PvpStart2SendData data)
		{
			var obj = new Dictionary<string, object>();
			string body = null;

			// A null argument still sends the request, using an empty JSON object as the body and
			// the same method and callback.
			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.PVPSTART2, PvpStart2Receive);
			}

			// Scalar fields are always written, even when zero. Only the array fields below are
			// conditional.
			obj.Add ("type", data.type);

			obj.Add("select_arthur_type", data.select_arthur_type);
			// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
			if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0) {

				// The list is added to obj before it is filled; it is the same reference, so items
				// added later still appear in the serialized body. A null or zero-length
				// pvp_my_deck leaves the key out entirely rather than sending an empty array.
				var arry = new List<object>(data.pvp_my_deck.Length);
				obj.Add ("pvp_my_deck", arry);
				for(int i=0; i<data.pvp_my_deck.Length; i++){
					// Each deck becomes its own dictionary. With two decks, pvp_my_deck is a list
					// of two objects, each holding arthur_type, job_type, deck_idx,
					// leader_card_idx and whichever id arrays are non-empty.
					var aryo = new Dictionary<string, object>();
					arry.Add(aryo);
					aryo.Add ("arthur_type", data.pvp_my_deck[i].arthur_type);
					aryo.Add ("job_type", data.pvp_my_deck[i].job_type);
					aryo.Add ("deck_idx", data.pvp_my_deck[i].deck_idx);
					aryo.Add ("leader_card_idx", data.pvp_my_deck[i].leader_card_idx);
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].card_uniqid != null && data.pvp_my_deck[i].card_uniqid.Length > 0) {

						// Ids are copied element by element into a List<long>. A null or empty
						// card_uniqid omits the key for this deck only, and other decks are
						// unaffected.
						var ary0 = new List<long>(data.pvp_my_deck[i].card_uniqid.Length);
						aryo.Add ("card_uniqid", ary0);
						for (int j = 0; j < data.pvp_my_deck[i].card_uniqid.Length; j++) {
							ary0.Add (data.pvp_my_deck[i].card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].support_card_uniqid != null && data.pvp_my_deck[i].support_card_uniqid.Length > 0) {

						var ary1 = new List<long>(data.pvp_my_deck[i].support_card_uniqid.Length);
						aryo.Add ("support_card_uniqid", ary1);
						for (int j = 0; j < data.pvp_my_deck[i].support_card_uniqid.Length; j++) {
							ary1.Add (data.pvp_my_deck[i].support_card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].sphr_uniqid != null && data.pvp_my_deck[i].sphr_uniqid.Length > 0) {

						var ary2 = new List<long>(data.pvp_my_deck[i].sphr_uniqid.Length);
						aryo.Add ("sphr_uniqid", ary2);
						for (int j = 0; j < data.pvp_my_deck[i].sphr_uniqid.Length; j++) {
							ary2.Add (data.pvp_my_deck[i].sphr_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].buddy_uniqid != null && data.pvp_my_deck[i].buddy_uniqid.Length > 0) {

						// The same omit-when-empty rule applies to support, sphr and buddy ids, so
						// a deck may carry any subset of the four id keys.
						var ary3 = new List<long>(data.pvp_my_deck[i].buddy_uniqid.Length);
						aryo.Add ("buddy_uniqid", ary3);
						for (int j = 0; j < data.pvp_my_deck[i].buddy_uniqid.Length; j++) {
							ary3.Add (data.pvp_my_deck[i].buddy_uniqid [j]);
						}
					}
				} //for
			} // if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0)

			// Serialization happens once, after every nested list has been filled.
			body = MiniJSON.Json.Serialize (obj);
			return SendCall (body, PROTO_METHOD_DEF.PVPSTART2, PvpStart2Receive);
		}


		#endregion

		#region DebugPvpStart

		/// <summary>
		/// Parses the debug PvP start reply, which has up to three newline-separated lines: common
		/// status, JSON payload, then popup data.
		/// </summary>
		public int DebugPvpStartReceive(string response)
		{
			// A response with no newline splits into one element, so protoLine and popupProtoLine
			// fall back to empty strings. A one-line response therefore takes the early return
			// below, because protoLine.Length is 0.
			string[] lines = response.Split (new[] { '\n' });
			string commonProtoLine = lines [0];
			string protoLine       = lines.Length > 1 ? lines [1] : string.Empty;
			string popupProtoLine  = lines.Length > 2 ? lines [2] : string.Empty;

			var data = new DebugPvpStartReceiveData ();

			// The || chain short-circuits: if CommonReceive returns a negative value, PopupReceive
			// is not called. On any of these conditions the hook still runs, receiving the newly
			// constructed data with no payload fields parsed.
			if( CommonReceive (commonProtoLine) < 0 || PopupReceive (popupProtoLine) < 0 || 0 == protoLine.Length ) {
				return onDebugPvpStart (data);
			}

			// MiniJSON yields nested dictionaries and lists, and integers arrive as long, so every
			// number goes through Convert. A missing key reads as null and Convert.ToInt32(null)
			// gives 0, but a value outside the int range throws OverflowException.
			var result   = (IDictionary)MiniJSON.Json.Deserialize(protoLine);
			data.result  = Convert.ToInt32 (result ["result"]);
			data.btluid  = Convert.ToInt32 (result ["btluid"]);
			data.fieldid = Convert.ToInt32 (result ["fieldid"]);
			data.gimmickid = Convert.ToInt32 (result ["gimmickid"]);
			data.cost_initial = Convert.ToInt32 (result ["cost_initial"]);
			data.seed = Convert.ToInt32 (result ["seed"]);


			// enemy_info is a nested object whose fields are written into the existing
			// data.enemy_info member, which this method does not allocate. The (string) casts
			// leave name and comment null when absent.
			var enemy_info = (IDictionary)result ["enemy_info"];
			data.enemy_info.userid = Convert.ToInt32 (enemy_info ["userid"]);
			data.enemy_info.name = (string)enemy_info ["name"];
			data.enemy_info.pvp_point = Convert.ToInt32 (enemy_info ["pvp_point"]);
			// state is narrowed with Convert.ToSByte, so a value outside -128..127 throws
			// OverflowException.
			data.enemy_info.state = Convert.ToSByte (enemy_info ["state"]);
			data.enemy_info.last_login_time = Convert.ToInt32 (enemy_info ["last_login_time"]);
			data.enemy_info.comment = (string)enemy_info ["comment"];


			// A missing, null or empty deck list leaves data.pvp_enemy_deck unassigned here.
			// Otherwise an array of exactly Count entries is built, and each entry is constructed
			// before its fields are set.
			var pvp_enemy_deck = (IList)result ["pvp_enemy_deck"];
			if (pvp_enemy_deck != null && pvp_enemy_deck.Count > 0) {
				data.pvp_enemy_deck = new PvpEnemyDeckInfo[pvp_enemy_deck.Count];
				for (int i = 0; i < pvp_enemy_deck.Count; i++) {
					data.pvp_enemy_deck [i] = new PvpEnemyDeckInfo ();
					var pvp_enemy_deck_i = (IDictionary)pvp_enemy_deck [i];
					data.pvp_enemy_deck [i].arthur_type = Convert.ToSByte (pvp_enemy_deck_i ["arthur_type"]);
					data.pvp_enemy_deck [i].job_type = Convert.ToSByte (pvp_enemy_deck_i ["job_type"]);
					data.pvp_enemy_deck [i].is_burst = Convert.ToSByte (pvp_enemy_deck_i ["is_burst"]);
					data.pvp_enemy_deck [i].lv = Convert.ToInt32 (pvp_enemy_deck_i ["lv"]);
					data.pvp_enemy_deck [i].hp = Convert.ToInt32 (pvp_enemy_deck_i ["hp"]);
					data.pvp_enemy_deck [i].atkp = Convert.ToInt32 (pvp_enemy_deck_i ["atkp"]);
					data.pvp_enemy_deck [i].intp = Convert.ToInt32 (pvp_enemy_deck_i ["intp"]);
					data.pvp_enemy_deck [i].mndp = Convert.ToInt32 (pvp_enemy_deck_i ["mndp"]);
					data.pvp_enemy_deck [i].leader_card_idx = Convert.ToInt32 (pvp_enemy_deck_i ["leader_card_idx"]);


					// The cards array is created only when the list has items, so for zero cards
					// the field keeps whatever value the new PvpEnemyDeckInfo gave it.
					var cards = (IList)pvp_enemy_deck_i ["cards"];
					if (cards != null && cards.Count > 0) {
						data.pvp_enemy_deck [i].cards = new PvpEnemyCardInfo[cards.Count];
						for (int j = 0; j < cards.Count; j++) {
							data.pvp_enemy_deck [i].cards [j] = new PvpEnemyCardInfo ();
							var cards_j = (IDictionary)cards [j];
							data.pvp_enemy_deck [i].cards [j].cardid = Convert.ToInt32 (cards_j ["cardid"]);
							data.pvp_enemy_deck [i].cards [j].lv = Convert.ToInt32 (cards_j ["lv"]);
							data.pvp_enemy_deck [i].cards [j].fame = Convert.ToInt32 (cards_j ["fame"]);
							data.pvp_enemy_deck [i].cards [j].love = Convert.ToInt32 (cards_j ["love"]);
						}
					}


					// Support cards reuse PvpEnemyCardInfo and the same four keys as main cards.
					var support_cards = (IList)pvp_enemy_deck_i ["support_cards"];
					if (support_cards != null && support_cards.Count > 0) {
						data.pvp_enemy_deck [i].support_cards = new PvpEnemyCardInfo[support_cards.Count];
						for (int j = 0; j < support_cards.Count; j++) {
							data.pvp_enemy_deck [i].support_cards [j] = new PvpEnemyCardInfo ();
							var support_cards_j = (IDictionary)support_cards [j];
							data.pvp_enemy_deck [i].support_cards [j].cardid = Convert.ToInt32 (support_cards_j ["cardid"]);
							data.pvp_enemy_deck [i].support_cards [j].lv = Convert.ToInt32 (support_cards_j ["lv"]);
							data.pvp_enemy_deck [i].support_cards [j].fame = Convert.ToInt32 (support_cards_j ["fame"]);
							data.pvp_enemy_deck [i].support_cards [j].love = Convert.ToInt32 (support_cards_j ["love"]);
						}
					}


					// Spheres carry only an id and a level, and follow the same
					// create-only-when-non-empty rule.
					var sphrs = (IList)pvp_enemy_deck_i ["sphrs"];
					if (sphrs != null && sphrs.Count > 0) {
						data.pvp_enemy_deck [i].sphrs = new PvpDeckSphrInfo[sphrs.Count];
						for (int j = 0; j < sphrs.Count; j++) {
							data.pvp_enemy_deck [i].sphrs [j] = new PvpDeckSphrInfo ();
							var sphrs_j = (IDictionary)sphrs [j];
							data.pvp_enemy_deck [i].sphrs [j].sphrid = Convert.ToInt32 (sphrs_j ["sphrid"]);
							data.pvp_enemy_deck [i].sphrs [j].lv = Convert.ToInt32 (sphrs_j ["lv"]);
						}
					}


					// avatars is a single object, not a list. costumeid is written into the deck
					// entry's existing avatars member, and avatar_partsids becomes an int array
					// only when non-empty.
					var avatars = (IDictionary)pvp_enemy_deck_i ["avatars"];
					data.pvp_enemy_deck [i].avatars.costumeid = Convert.ToInt32 (avatars ["costumeid"]);
					var avatar_partsids = (IList)avatars ["avatar_partsids"];
					if (avatar_partsids != null && avatar_partsids.Count > 0) {
						data.pvp_enemy_deck [i].avatars.avatar_partsids = new int[avatar_partsids.Count];
						for (int j = 0; j < avatar_partsids.Count; j++) {
							data.pvp_enemy_deck [i].avatars.avatar_partsids [j] = Convert.ToInt32 (avatar_partsids [j]);
						}
					}


					// Buddies are parsed like spheres: an id and a level per entry.
					var buddys = (IList)pvp_enemy_deck_i ["buddys"];
					if (buddys != null && buddys.Count > 0) {
						data.pvp_enemy_deck [i].buddys = new PvpDeckBuddyInfo[buddys.Count];
						for (int j = 0; j < buddys.Count; j++) {
							data.pvp_enemy_deck [i].buddys [j] = new PvpDeckBuddyInfo ();
							var buddys_j = (IDictionary)buddys [j];
							data.pvp_enemy_deck [i].buddys [j].buddyid = Convert.ToInt32 (buddys_j ["buddyid"]);
							data.pvp_enemy_deck [i].buddys [j].lv = Convert.ToInt32 (buddys_j ["lv"]);
						}
					}
				}
			}
			// hold_max is read from the top-level payload after the deck loop, and is 0 when the
			// key is absent.
			data.hold_max = Convert.ToInt32 (result ["hold_max"]);

			return onDebugPvpStart (data);
		}

		/// <summary>
		/// Receives the parsed debug start data. Its return value is passed straight back out of
		/// DebugPvpStartReceive.
		/// </summary>
		protected virtual int onDebugPvpStart (DebugPvpStartReceiveData data)
		{
			return 0;
		}

		/// <summary>
		/// デバッグPvPのスタート
		/// </summary>

		public int DebugPvpStartSend (DebugPvpStartSendData data)
		{
			// The debug start body holds type plus optional pvp_my_deck and pvp_enemy_deck lists,
			// both encoded with the same per-deck layout.
			var obj = new Dictionary<string, object>();
			string body = null;

			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.DEBUGPVPSTART, DebugPvpStartReceive);
			}

			// Unlike PvpStart2Send, no select_arthur_type is written here.
			obj.Add ("type", data.type);
			// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
			if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0) {

				var arry = new List<object>(data.pvp_my_deck.Length);
				obj.Add ("pvp_my_deck", arry);
				for(int i=0; i<data.pvp_my_deck.Length; i++){
					var aryo = new Dictionary<string, object>();
					arry.Add(aryo);
					aryo.Add ("arthur_type", data.pvp_my_deck[i].arthur_type);
					aryo.Add ("job_type", data.pvp_my_deck[i].job_type);
					aryo.Add ("deck_idx", data.pvp_my_deck[i].deck_idx);
					aryo.Add ("leader_card_idx", data.pvp_my_deck[i].leader_card_idx);
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].card_uniqid != null && data.pvp_my_deck[i].card_uniqid.Length > 0) {

						var ary0 = new List<long>(data.pvp_my_deck[i].card_uniqid.Length);
						aryo.Add ("card_uniqid", ary0);
						for (int j = 0; j < data.pvp_my_deck[i].card_uniqid.Length; j++) {
							ary0.Add (data.pvp_my_deck[i].card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].support_card_uniqid != null && data.pvp_my_deck[i].support_card_uniqid.Length > 0) {

						var ary1 = new List<long>(data.pvp_my_deck[i].support_card_uniqid.Length);
						aryo.Add ("support_card_uniqid", ary1);
						for (int j = 0; j < data.pvp_my_deck[i].support_card_uniqid.Length; j++) {
							ary1.Add (data.pvp_my_deck[i].support_card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].sphr_uniqid != null && data.pvp_my_deck[i].sphr_uniqid.Length > 0) {

						var ary2 = new List<long>(data.pvp_my_deck[i].sphr_uniqid.Length);
						aryo.Add ("sphr_uniqid", ary2);
						for (int j = 0; j < data.pvp_my_deck[i].sphr_uniqid.Length; j++) {
							ary2.Add (data.pvp_my_deck[i].sphr_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_my_deck[i].buddy_uniqid != null && data.pvp_my_deck[i].buddy_uniqid.Length > 0) {

						var ary3 = new List<long>(data.pvp_my_deck[i].buddy_uniqid.Length);
						aryo.Add ("buddy_uniqid", ary3);
						for (int j = 0; j < data.pvp_my_deck[i].buddy_uniqid.Length; j++) {
							ary3.Add (data.pvp_my_deck[i].buddy_uniqid [j]);
						}
					}
				} //for
			} // if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0)

			// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
			if (data.pvp_enemy_deck != null && data.pvp_enemy_deck.Length > 0) {

				// The enemy deck uses the same keys and omission rules as pvp_my_deck above, so
				// both sides are sent as uniqid lists rather than parsed card stats.
				var arry = new List<object>(data.pvp_enemy_deck.Length);
				obj.Add ("pvp_enemy_deck", arry);
				for(int i=0; i<data.pvp_enemy_deck.Length; i++){
					var aryo = new Dictionary<string, object>();
					arry.Add(aryo);
					aryo.Add ("arthur_type", data.pvp_enemy_deck[i].arthur_type);
					aryo.Add ("job_type", data.pvp_enemy_deck[i].job_type);
					aryo.Add ("deck_idx", data.pvp_enemy_deck[i].deck_idx);
					aryo.Add ("leader_card_idx", data.pvp_enemy_deck[i].leader_card_idx);
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_enemy_deck[i].card_uniqid != null && data.pvp_enemy_deck[i].card_uniqid.Length > 0) {

						var ary0 = new List<long>(data.pvp_enemy_deck[i].card_uniqid.Length);
						aryo.Add ("card_uniqid", ary0);
						for (int j = 0; j < data.pvp_enemy_deck[i].card_uniqid.Length; j++) {
							ary0.Add (data.pvp_enemy_deck[i].card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_enemy_deck[i].support_card_uniqid != null && data.pvp_enemy_deck[i].support_card_uniqid.Length > 0) {

						var ary1 = new List<long>(data.pvp_enemy_deck[i].support_card_uniqid.Length);
						aryo.Add ("support_card_uniqid", ary1);
						for (int j = 0; j < data.pvp_enemy_deck[i].support_card_uniqid.Length; j++) {
							ary1.Add (data.pvp_enemy_deck[i].support_card_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_enemy_deck[i].sphr_uniqid != null && data.pvp_enemy_deck[i].sphr_uniqid.Length > 0) {

						var ary2 = new List<long>(data.pvp_enemy_deck[i].sphr_uniqid.Length);
						aryo.Add ("sphr_uniqid", ary2);
						for (int j = 0; j < data.pvp_enemy_deck[i].sphr_uniqid.Length; j++) {
							ary2.Add (data.pvp_enemy_deck[i].sphr_uniqid [j]);
						}
					}
					// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
					if (data.pvp_enemy_deck[i].buddy_uniqid != null && data.pvp_enemy_deck[i].buddy_uniqid.Length > 0) {

						var ary3 = new List<long>(data.pvp_enemy_deck[i].buddy_uniqid.Length);
						aryo.Add ("buddy_uniqid", ary3);
						for (int j = 0; j < data.pvp_enemy_deck[i].buddy_uniqid.Length; j++) {
							ary3.Add (data.pvp_enemy_deck[i].buddy_uniqid [j]);
						}
					}
				} //for
			} // if (data.pvp_enemy_deck != null && data.pvp_enemy_deck.Length > 0)

			// Both deck lists are already attached to obj, so this single Serialize call emits
			// them together.
			body = MiniJSON.Json.Serialize (obj);
			return SendCall (body, PROTO_METHOD_DEF.DEBUGPVPSTART, DebugPvpStartReceive);
		}
		#endregion

		#region PvpEnd

		/// <summary>
		/// Parses the PvP end reply using the same three-line layout. result, bf_pvp_point,
		/// af_pvp_point and challenge each become 0 when their key is missing.
		/// </summary>
		public int PvpEndReceive(string response)
		{
			string[] lines = response.Split (new[] { '\n' });
			string commonProtoLine = lines [0];
			string protoLine       = lines.Length > 1 ? lines [1] : string.Empty;
			string popupProtoLine  = lines.Length > 2 ? lines [2] : string.Empty;

			var data = new PvpEndReceiveData ();

			if( CommonReceive (commonProtoLine) < 0 || PopupReceive (popupProtoLine) < 0 || 0 == protoLine.Length ) {
				return onPvpEnd (data);
			}

			var result   = (IDictionary)MiniJSON.Json.Deserialize(protoLine);
			data.result  = Convert.ToInt32 (result ["result"]);
			data.bf_pvp_point  = Convert.ToInt32 (result ["bf_pvp_point"]);
			data.af_pvp_point  = Convert.ToInt32 (result ["af_pvp_point"]);
			data.challenge  = Convert.ToInt32 (result ["challenge"]);

			return onPvpEnd (data);
		}

		/// <summary>
		/// Receives the parsed end data; the value returned here becomes PvpEndReceive's return
		/// value.
		/// </summary>
		protected virtual int onPvpEnd (PvpEndReceiveData data)
		{
			return 0;
		}


		/// <summary>
		/// Sends the PvP end request with PvpEndReceive as the reply callback.
		/// </summary>
		public int PvpEndSend(PvpEndSendData data)
		{
			var obj = new Dictionary<string, object>();
			string body = null;

			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.PVPEND, PvpEndReceive);
			}


			// btluid, is_win and is_retire are always sent. Only input_cmd is conditional.
			obj.Add("btluid", data.btluid);
			obj.Add("is_win", data.is_win);
			obj.Add("is_retire", data.is_retire);

			// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
			if (data.input_cmd != null && data.input_cmd.Length > 0) {

				// Commands are copied in array order, so an input_cmd of ["a","b"] serializes as a
				// two-item JSON array in that order. With no commands the key is omitted.
				var arry = new List<string>(data.input_cmd.Length);
				obj.Add ("input_cmd", arry);
				for (int i = 0; i < data.input_cmd.Length; i++) {
					arry.Add (data.input_cmd [i]);
				}
			}

			body = MiniJSON.Json.Serialize (obj);
			return SendCall (body, PROTO_METHOD_DEF.PVPEND, PvpEndReceive);
		}

		#endregion

		#region PvpOnlineEntry

		/// <summary>
		/// Parses the online entry reply, which carries the field, turn limit, connection block and
		/// room id.
		/// </summary>
		public int PvpOnlineEntryReceive(string response)
		{
			string[] lines = response.Split (new[] { '\n' });
			string commonProtoLine = lines [0];
			string protoLine       = lines.Length > 1 ? lines [1] : string.Empty;
			string popupProtoLine  = lines.Length > 2 ? lines [2] : string.Empty;

			var data = new PvpOnlineEntryReceiveData ();

			if( CommonReceive (commonProtoLine) < 0 || PopupReceive (popupProtoLine) < 0 || 0 == protoLine.Length ) {
				return onPvpOnlineEntry (data);
			}

			var result   = (IDictionary)MiniJSON.Json.Deserialize(protoLine);
			data.result  = Convert.ToInt32 (result ["result"]);
			data.fieldid = Convert.ToInt32 (result ["fieldid"]);
			data.turn_max = Convert.ToInt32 (result ["turn_max"]);


			// pvpsv is a nested object of connection details. Both ports go through
			// Convert.ToUInt16, so a value below 0 or above 65535 throws OverflowException, and
			// the string fields stay null when absent.
			var pvpsv = (IDictionary)result ["pvpsv"];
			data.pvpsv.host = (string)pvpsv ["host"];
			data.pvpsv.port = Convert.ToUInt16 (pvpsv ["port"]);
			data.pvpsv.nginx_host = (string)pvpsv ["nginx_host"];
			data.pvpsv.nginx_port = Convert.ToUInt16 (pvpsv ["nginx_port"]);
			data.pvpsv.auth_token = (string)pvpsv ["auth_token"];
			data.pvpsv.signature = (string)pvpsv ["signature"];
			// roomid is read as Int64. PvpOnlineResultSend takes a roomid as its only request
			// field.
			data.roomid  = Convert.ToInt64 (result ["roomid"]);

			return onPvpOnlineEntry (data);
		}

		/// <summary>
		/// Receives the parsed entry data; its return value is returned by PvpOnlineEntryReceive.
		/// </summary>
		protected virtual int onPvpOnlineEntry (PvpOnlineEntryReceiveData data)
		{
			return 0;
		}


		/// <summary>
		/// Sends the online entry request with PvpOnlineEntryReceive as the reply callback.
		/// </summary>
		public int PvpOnlineEntrySend(PvpOnlineEntrySendData data)
		{
			var obj = new Dictionary<string, object>();
			string body = null;

			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.PVPONLINEENTRY, PvpOnlineEntryReceive);
			}

			obj.Add ("type", data.type);
			// pass is always added, so a null pass is serialized as JSON null rather than being
			// omitted.
			obj.Add("pass", (string)data.pass);
			obj.Add("arthur_type", data.arthur_type);

			// 配列が入っている場合は個別に詰め込む(nullの場合は規定値送信推奨)
			if (data.deck_idx != null && data.deck_idx.Length > 0) {

				// deck_idx is sent as a list of sbyte values; for example, deck_idx {0, 2} becomes
				// [0,2]. A null or empty array omits the key.
				var arry = new List<sbyte>(data.deck_idx.Length);
				obj.Add ("deck_idx", arry);
				for (int i = 0; i < data.deck_idx.Length; i++) {
					arry.Add (data.deck_idx [i]);
				}
			}

			body = MiniJSON.Json.Serialize (obj);
			return SendCall (body, PROTO_METHOD_DEF.PVPONLINEENTRY, PvpOnlineEntryReceive);
		}

		#endregion

		#region PvpOnlineResult

		/// <summary>
		/// Parses the online result reply; only result and the before and after point values are
		/// read.
		/// </summary>
		public int PvpOnlineResultReceive(string response)
		{
			string[] lines = response.Split (new[] { '\n' });
			string commonProtoLine = lines [0];
			string protoLine       = lines.Length > 1 ? lines [1] : string.Empty;
			string popupProtoLine  = lines.Length > 2 ? lines [2] : string.Empty;

			var data = new PvpOnlineResultReceiveData ();

			if( CommonReceive (commonProtoLine) < 0 || PopupReceive (popupProtoLine) < 0 || 0 == protoLine.Length ) {
				return onPvpOnlineResult (data);
			}

			var result   = (IDictionary)MiniJSON.Json.Deserialize(protoLine);
			data.result  = Convert.ToInt32 (result ["result"]);
			data.bf_pvp_point  = Convert.ToInt32 (result ["bf_pvp_point"]);
			data.af_pvp_point  = Convert.ToInt32 (result ["af_pvp_point"]);

			return onPvpOnlineResult (data);
		}

		/// <summary>
		/// Receives the parsed online result; its return value is returned by
		/// PvpOnlineResultReceive.
		/// </summary>
		protected virtual int onPvpOnlineResult (PvpOnlineResultReceiveData data)
		{
			return 0;
		}


		/// <summary>
		/// Sends the online result request with PvpOnlineResultReceive as the reply callback.
		/// </summary>
		public int PvpOnlineResultSend(PvpOnlineResultSendData data)
		{
			var obj = new Dictionary<string, object>();
			string body = null;

			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.PVPONLINERESULT, PvpOnlineResultReceive);
			}


			// roomid is the only field sent.
			obj.Add("roomid", data.roomid);

			body = MiniJSON.Json.Serialize (obj);
			return SendCall (body, PROTO_METHOD_DEF.PVPONLINERESULT, PvpOnlineResultReceive);
		}

		#endregion

		#region TeamRaceShow

		/// <summary>
		/// Parses the team race reply: a top-level rating plus a race object with its rewards and
		/// time range.
		/// </summary>
		public int TeamRaceShowReceive(string response)
		{
			string[] lines = response.Split (new[] { '\n' });
			string commonProtoLine = lines [0];
			string protoLine       = lines.Length > 1 ? lines [1] : string.Empty;
			string popupProtoLine  = lines.Length > 2 ? lines [2] : string.Empty;

			var data = new TeamRaceShowReceiveData ();

			if( CommonReceive (commonProtoLine) < 0 || PopupReceive (popupProtoLine) < 0 || 0 == protoLine.Length ) {
				return onTeamRaceShow (data);
			}

			var result   = (IDictionary)MiniJSON.Json.Deserialize(protoLine);
			// rating appears both at the top level and inside race, and both are read with
			// Convert.ToSByte.
			data.rating  = Convert.ToSByte (result ["rating"]);


			// race fields are written into the existing data.race member; the string fields stay
			// null when absent.
			var race = (IDictionary)result ["race"];
			data.race.race_groupid = Convert.ToInt32 (race ["race_groupid"]);
			data.race.name = (string)race ["name"];
			data.race.rating = Convert.ToSByte (race ["rating"]);
			data.race.rating_name = (string)race ["rating_name"];
			data.race.pictid = Convert.ToInt32 (race ["pictid"]);
			data.race.open_url = (string)race ["open_url"];


			// rewards becomes an array only when the list is non-empty, and each
			// TeamRaceRewardInfo is constructed before it is filled.
			var rewards = (IList)race ["rewards"];
			if (rewards != null && rewards.Count > 0) {
				data.race.rewards = new TeamRaceRewardInfo[rewards.Count];
				for (int i = 0; i < rewards.Count; i++) {
					data.race.rewards [i] = new TeamRaceRewardInfo ();
					var rewards_i = (IDictionary)rewards [i];
					data.race.rewards [i].type = Convert.ToInt32 (rewards_i ["type"]);


					// Each reward entry nests a second object under reward. card_lv and card_fame
					// are narrowed to Int16, so values outside -32768..32767 throw
					// OverflowException.
					var reward = (IDictionary)rewards_i ["reward"];
					data.race.rewards [i].reward.type = Convert.ToInt32 (reward ["type"]);
					data.race.rewards [i].reward.num = Convert.ToInt32 (reward ["num"]);
					data.race.rewards [i].reward.reward_typeid = Convert.ToInt32 (reward ["reward_typeid"]);
					data.race.rewards [i].reward.card_lv = Convert.ToInt16 (reward ["card_lv"]);
					data.race.rewards [i].reward.card_fame = Convert.ToInt16 (reward ["card_fame"]);
					data.race.rewards [i].reward.card_love = Convert.ToInt32 (reward ["card_love"]);
					// card_skill_lv is a list of Int16 levels, converted element by element and
					// left unassigned when empty.
					var card_skill_lv = (IList)reward ["card_skill_lv"];
					if (card_skill_lv != null && card_skill_lv.Count > 0) {
						data.race.rewards [i].reward.card_skill_lv = new Int16[card_skill_lv.Count];
						for (int j = 0; j < card_skill_lv.Count; j++) {
							data.race.rewards [i].reward.card_skill_lv [j] = Convert.ToInt16 (card_skill_lv [j]);
						}
					}
				}
			}
			// start_time and end_time are read from the race object, not from the top level, after
			// the rewards loop.
			data.race.start_time = Convert.ToInt32 (race ["start_time"]);
			data.race.end_time = Convert.ToInt32 (race ["end_time"]);

			return onTeamRaceShow (data);
		}

		/// <summary>
		/// Receives the parsed team race data; its return value is returned by TeamRaceShowReceive.
		/// </summary>
		protected virtual int onTeamRaceShow (TeamRaceShowReceiveData data)
		{
			return 0;
		}


		/// <summary>
		/// Sends the team race request with TeamRaceShowReceive as the reply callback. No field of
		/// data is read.
		/// </summary>
		public int TeamRaceShowSend(TeamRaceShowSendData data)
		{
			var obj = new Dictionary<string, object>();
			string body = null;

			if (data == null) {
				body = MiniJSON.Json.Serialize (obj);
				return SendCall (body, PROTO_METHOD_DEF.TEAMRACESHOW, TeamRaceShowReceive);
			}

			// With a non-null argument, the body is an empty string, whereas a null argument sends
			// a serialized empty JSON object.
			body = String.Empty;
			return SendCall (body, PROTO_METHOD_DEF.TEAMRACESHOW, TeamRaceShowReceive);
		}

		#endregion

	}
}
