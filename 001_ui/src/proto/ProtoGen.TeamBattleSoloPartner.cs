/*
 * Holds the client side of four team-battle solo requests: one that opens the solo screen, one
 * that fetches the partner info, one that lists partners per arthur type and one that fetches a
 * rental deck. Each request pairs a Send method with a handler. The Send method turns its argument
 * into a JSON object with MiniJSON and passes it to SendCall together with a PROTO_METHOD_DEF
 * constant and the handler to run on the reply. Each Receive handler splits the reply packet, runs
 * CommonReceive and PopupReceive, and unpacks the JSON body into a fresh receive-data object. It
 * then passes that object to a virtual on* hook and returns the hook's result.
 */
namespace proto
{
	public partial class ProtoGen{
		/// <summary>
		/// Default hook for the show reply, returning 0. A subclass overrides it to act on the
		/// parsed TeamBattleSoloShowReceiveData.
		/// </summary>
		protected virtual int onTeamBattleSoloShow (TeamBattleSoloShowReceiveData receive) {
			return 0;
		}

		/// <summary>
		/// Builds the request body and returns SendCall's result unchanged. The reply goes to
		/// TeamBattleSoloShowReceive.
		/// </summary>
		public int TeamBattleSoloShowSend (TeamBattleSoloShowSendData send){
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
			string data = null;

			// A null argument still makes a request: the empty dictionary serializes to "{}", so
			// the server gets an object with no fields rather than no body.
			if ( send == null ) {
				data = MiniJSON.Json.Serialize(dict);
				return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW, TeamBattleSoloShowReceive));
			}
			// This is the only field sent. For example, active_arthur_type 2 yields
			// {"active_arthur_type":2}.
			dict.Add("active_arthur_type", send.active_arthur_type);
			data = MiniJSON.Json.Serialize(dict);

			return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW, TeamBattleSoloShowReceive));
		}

		/// <summary>
		/// Parses the partner-info reply into TeamBattleSoloPartnerInfoReceiveData and returns
		/// whatever onTeamBattleSoloPartnerInfo returns. The same PartnerDeckInfo layout is parsed
		/// again in TeamBattleSoloPartnerRentalDeckReceive, so a change to one parser must be made
		/// in both.
		/// </summary>
		public int TeamBattleSoloPartnerInfoReceive(string dataPacket) {
			// '\n' 区切り
			string[] dataArr = dataPacket.Split ('\n');
			// The packet has up to three lines: status message, JSON body, popup. For example,
			// "OK\n{...}" gives a body and an empty popup. The JSON body must fit on one line,
			// since any further '\n' would move text into the popup slot.
			string responseMessage = dataArr [0];
			string responseBody = dataArr.Length > 1 ? dataArr [1] : string.Empty;
			string popup = dataArr.Length > 2 ? dataArr [2] : string.Empty;
			// Created before any check so the hook always gets an object. Its arrays are set only
			// when the reply carries matching non-empty lists.
			TeamBattleSoloPartnerInfoReceiveData receiveData = new TeamBattleSoloPartnerInfoReceiveData();

			// The || chain short-circuits, so PopupReceive runs only if CommonReceive did not
			// fail. On a failure or an empty body, the hook gets the untouched object, which looks
			// the same as a successful reply with no partner decks.
			if( CommonReceive (responseMessage) < 0 ||
			    PopupReceive (popup) < 0 ||
			    responseBody.Length == 0 ) {
				// 返値がないもしくは、エラーだった場合
				return( onTeamBattleSoloPartnerInfo(receiveData) );
			}

			// MiniJSON yields string-keyed dictionaries and lists. Reading a missing key through
			// the non-generic IDictionary indexer gives null rather than throwing.
			System.Collections.IDictionary recv = (System.Collections.IDictionary)(MiniJSON.Json.Deserialize (responseBody));
			System.Collections.IList temp_partner_deckList = (System.Collections.IList)recv["partner_deck"];
			// A missing or empty partner_deck list leaves partner_deck as the new object left it;
			// no zero-length array is made.
			if (temp_partner_deckList != null && temp_partner_deckList.Count > 0) {
				receiveData.partner_deck = new PartnerDeckInfo[temp_partner_deckList.Count];
				for (int i = 0; i < temp_partner_deckList.Count; i++) {
					receiveData.partner_deck[i] = new PartnerDeckInfo();
					System.Collections.IDictionary temp_partner_deck = (System.Collections.IDictionary)temp_partner_deckList[i];
					
					// Convert.ToInt32 turns a null (missing key) into 0. A fractional JSON number
					// is rounded to the nearest integer rather than rejected.
					receiveData.partner_deck[i].userid = System.Convert.ToInt32 (temp_partner_deck["userid"]);
					// Convert.ToSByte only accepts -128 to 127. A value such as 200 throws
					// OverflowException and aborts the whole parse before the hook is called.
					receiveData.partner_deck[i].arthur_type = System.Convert.ToSByte (temp_partner_deck["arthur_type"]);
					receiveData.partner_deck[i].job_type = System.Convert.ToSByte (temp_partner_deck["job_type"]);
					receiveData.partner_deck[i].is_burst = System.Convert.ToSByte (temp_partner_deck["is_burst"]);
					receiveData.partner_deck[i].hp = System.Convert.ToInt32 (temp_partner_deck["hp"]);
					receiveData.partner_deck[i].atkp = System.Convert.ToInt32 (temp_partner_deck["atkp"]);
					receiveData.partner_deck[i].intp = System.Convert.ToInt32 (temp_partner_deck["intp"]);
					receiveData.partner_deck[i].mndp = System.Convert.ToInt32 (temp_partner_deck["mndp"]);
					
					// The main deck: one PartnerCardInfo per entry, each with scalar stats and its
					// own skill level list.
					System.Collections.IList temp_deckList = (System.Collections.IList)temp_partner_deck["deck"];
					if (temp_deckList != null && temp_deckList.Count > 0) {
						receiveData.partner_deck[i].deck = new PartnerCardInfo[temp_deckList.Count];
						for (int k = 0; k < temp_deckList.Count; k++) {
							receiveData.partner_deck[i].deck[k] = new PartnerCardInfo();
							System.Collections.IDictionary temp_deck = (System.Collections.IDictionary)temp_deckList[k];
							
							receiveData.partner_deck[i].deck[k].cardid = System.Convert.ToInt32 (temp_deck["cardid"]);
							receiveData.partner_deck[i].deck[k].lv = System.Convert.ToInt32 (temp_deck["lv"]);
							
							// Skill levels are converted with ToInt16, so each must be between
							// -32768 and 32767. If the list is absent or empty, skill_lv is not
							// assigned.
							System.Collections.IList temp_skill_lvList = (System.Collections.IList)temp_deck["skill_lv"];
							if (temp_skill_lvList != null && temp_skill_lvList.Count > 0) {
								receiveData.partner_deck[i].deck[k].skill_lv = new short[temp_skill_lvList.Count];
								for (int n = 0; n < temp_skill_lvList.Count; n++) {
									receiveData.partner_deck[i].deck[k].skill_lv[n] = System.Convert.ToInt16 (temp_skill_lvList[n]);
								}
							}
							receiveData.partner_deck[i].deck[k].love = System.Convert.ToInt32 (temp_deck["love"]);
							receiveData.partner_deck[i].deck[k].hp = System.Convert.ToInt32 (temp_deck["hp"]);
							receiveData.partner_deck[i].deck[k].atkp = System.Convert.ToInt32 (temp_deck["atkp"]);
							receiveData.partner_deck[i].deck[k].intp = System.Convert.ToInt32 (temp_deck["intp"]);
							receiveData.partner_deck[i].deck[k].mndp = System.Convert.ToInt32 (temp_deck["mndp"]);
							receiveData.partner_deck[i].deck[k].fame = System.Convert.ToInt32 (temp_deck["fame"]);
						}
					}
					
					// support_deck has the same card shape as deck and is parsed the same way into
					// a separate array.
					System.Collections.IList temp_support_deckList = (System.Collections.IList)temp_partner_deck["support_deck"];
					if (temp_support_deckList != null && temp_support_deckList.Count > 0) {
						receiveData.partner_deck[i].support_deck = new PartnerCardInfo[temp_support_deckList.Count];
						for (int l = 0; l < temp_support_deckList.Count; l++) {
							receiveData.partner_deck[i].support_deck[l] = new PartnerCardInfo();
							System.Collections.IDictionary temp_support_deck = (System.Collections.IDictionary)temp_support_deckList[l];
							
							receiveData.partner_deck[i].support_deck[l].cardid = System.Convert.ToInt32 (temp_support_deck["cardid"]);
							receiveData.partner_deck[i].support_deck[l].lv = System.Convert.ToInt32 (temp_support_deck["lv"]);
							
							System.Collections.IList temp_skill_lvList = (System.Collections.IList)temp_support_deck["skill_lv"];
							if (temp_skill_lvList != null && temp_skill_lvList.Count > 0) {
								receiveData.partner_deck[i].support_deck[l].skill_lv = new short[temp_skill_lvList.Count];
								for (int o = 0; o < temp_skill_lvList.Count; o++) {
									receiveData.partner_deck[i].support_deck[l].skill_lv[o] = System.Convert.ToInt16 (temp_skill_lvList[o]);
								}
							}
							receiveData.partner_deck[i].support_deck[l].love = System.Convert.ToInt32 (temp_support_deck["love"]);
							receiveData.partner_deck[i].support_deck[l].hp = System.Convert.ToInt32 (temp_support_deck["hp"]);
							receiveData.partner_deck[i].support_deck[l].atkp = System.Convert.ToInt32 (temp_support_deck["atkp"]);
							receiveData.partner_deck[i].support_deck[l].intp = System.Convert.ToInt32 (temp_support_deck["intp"]);
							receiveData.partner_deck[i].support_deck[l].mndp = System.Convert.ToInt32 (temp_support_deck["mndp"]);
							receiveData.partner_deck[i].support_deck[l].fame = System.Convert.ToInt32 (temp_support_deck["fame"]);
						}
					}
					
					// Read after both card lists. It must fit in a signed byte like the other
					// ToSByte fields.
					receiveData.partner_deck[i].support_card_unlock_slot_num = System.Convert.ToSByte (temp_partner_deck["support_card_unlock_slot_num"]);
					
					// Each sphr entry contributes only an id and a level.
					System.Collections.IList temp_sphrsList = (System.Collections.IList)temp_partner_deck["sphrs"];
					if (temp_sphrsList != null && temp_sphrsList.Count > 0) {
						receiveData.partner_deck[i].sphrs = new DeckSphrInfo[temp_sphrsList.Count];
						for (int p = 0; p < temp_sphrsList.Count; p++) {
							receiveData.partner_deck[i].sphrs[p] = new DeckSphrInfo();
							System.Collections.IDictionary temp_sphrs = (System.Collections.IDictionary)temp_sphrsList[p];
							
							receiveData.partner_deck[i].sphrs[p].sphrid = System.Convert.ToInt32 (temp_sphrs["sphrid"]);
							receiveData.partner_deck[i].sphrs[p].lv = System.Convert.ToInt32 (temp_sphrs["lv"]);
						}
					}
					
					// Buddy levels use ToInt16, unlike the Int32 levels of cards and sphrs.
					System.Collections.IList temp_buddysList = (System.Collections.IList)temp_partner_deck["buddys"];
					if (temp_buddysList != null && temp_buddysList.Count > 0) {
						receiveData.partner_deck[i].buddys = new DeckBuddyInfo[temp_buddysList.Count];
						for (int q = 0; q < temp_buddysList.Count; q++) {
							receiveData.partner_deck[i].buddys[q] = new DeckBuddyInfo();
							System.Collections.IDictionary temp_buddys = (System.Collections.IDictionary)temp_buddysList[q];
							
							receiveData.partner_deck[i].buddys[q].buddyid = System.Convert.ToInt32 (temp_buddys["buddyid"]);
							receiveData.partner_deck[i].buddys[q].lv = System.Convert.ToInt16 (temp_buddys["lv"]);
						}
					}
					
					// Unlike the lists, avatar has no presence check, so each partner deck in the
					// body must include an avatar object. The values are written into the avatar
					// member already held by the new PartnerDeckInfo.
					System.Collections.IDictionary temp_avatar = (System.Collections.IDictionary)temp_partner_deck["avatar"];
					receiveData.partner_deck[i].avatar.costumeid = System.Convert.ToInt32 (temp_avatar["costumeid"]);
					System.Collections.IList temp_avatar_partsidsList = (System.Collections.IList)temp_avatar["avatar_partsids"];
					if (temp_avatar_partsidsList != null && temp_avatar_partsidsList.Count > 0) {
						receiveData.partner_deck[i].avatar.avatar_partsids = new int[temp_avatar_partsidsList.Count];
						for (int r = 0; r < temp_avatar_partsidsList.Count; r++) {
							receiveData.partner_deck[i].avatar.avatar_partsids[r] = System.Convert.ToInt32 (temp_avatar_partsidsList[r]);
						}
					}
					
					receiveData.partner_deck[i].deck_rank = System.Convert.ToSByte (temp_partner_deck["deck_rank"]);
					receiveData.partner_deck[i].leader_card_idx = System.Convert.ToSByte (temp_partner_deck["leader_card_idx"]);
					// A direct cast rather than a conversion: a missing name becomes null, and a
					// non-string JSON value throws InvalidCastException.
					receiveData.partner_deck[i].name = (string)temp_partner_deck["name"];
					receiveData.partner_deck[i].rental_idx = System.Convert.ToSByte (temp_partner_deck["rental_idx"]);
					receiveData.partner_deck[i].play_log_turn = System.Convert.ToSByte (temp_partner_deck["play_log_turn"]);
				}
			}
			
			// Reached after all partner decks are filled. The hook's return value becomes this
			// handler's return value.
			return( onTeamBattleSoloPartnerInfo(receiveData) );
		}
		/// <summary>
		/// Default hook returning 0. Overrides get the same object shape on the error path and on
		/// the success path.
		/// </summary>
		protected virtual int onTeamBattleSoloPartnerInfo(TeamBattleSoloPartnerInfoReceiveData receive) {
			return 0;
		}

		/// <summary>
		/// Returns SendCall's result. The reply goes to TeamBattleSoloPartnerInfoReceive, and no
		/// field of the argument is added to the request.
		/// </summary>
		public int TeamBattleSoloPartnerInfoSend (TeamBattleSoloPartnerInfoSendData send){
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
			string data = null;
			// With a null argument the body is the serialized empty dictionary "{}".
			if ( send == null ) {
				data = MiniJSON.Json.Serialize(dict);
				return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERINFO, TeamBattleSoloPartnerInfoReceive));
			}
			data = string.Empty;
			return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERINFO, TeamBattleSoloPartnerInfoReceive));
		}

		/// <summary>
		/// Parses the partner list reply, grouped by arthur type, into
		/// TeamBattleSoloPartnerShowReceiveData and hands it to onTeamBattleSoloPartnerShow. The
		/// packet split and the failure path work as in the partner-info handler.
		/// </summary>
		public int TeamBattleSoloPartnerShowReceive(string dataPacket) {
			// '\n' 区切り
			string[] dataArr = dataPacket.Split ('\n');
			string responseMessage = dataArr [0];
			string responseBody = dataArr.Length > 1 ? dataArr [1] : string.Empty;
			string popup = dataArr.Length > 2 ? dataArr [2] : string.Empty;
			TeamBattleSoloPartnerShowReceiveData receiveData = new TeamBattleSoloPartnerShowReceiveData();

			// On any failure or an empty body, arthurs is left unassigned and the hook still runs.
			if( CommonReceive (responseMessage) < 0 ||
			    PopupReceive (popup) < 0 ||
			    responseBody.Length == 0 ) {
				// 返値がないもしくは、エラーだった場合
				return( onTeamBattleSoloPartnerShow(receiveData) );
			}

			System.Collections.IDictionary recv = (System.Collections.IDictionary)(MiniJSON.Json.Deserialize (responseBody));
			// One ArthurPartnerInfo per entry of the arthurs list, each holding the partners
			// offered under one arthur type.
			System.Collections.IList temp_arthursList = (System.Collections.IList)recv["arthurs"];
			if (temp_arthursList != null && temp_arthursList.Count > 0) {
				receiveData.arthurs = new ArthurPartnerInfo[temp_arthursList.Count];
				for (int i = 0; i < temp_arthursList.Count; i++) {
					receiveData.arthurs[i] = new ArthurPartnerInfo();
					System.Collections.IDictionary temp_arthurs = (System.Collections.IDictionary)temp_arthursList[i];
					
					// Partners are parsed before the group's own arthur_type. A group with no
					// partners list still gets its arthur_type.
					System.Collections.IList temp_partnersList = (System.Collections.IList)temp_arthurs["partners"];
					if (temp_partnersList != null && temp_partnersList.Count > 0) {
						receiveData.arthurs[i].partners = new PartnerInfo[temp_partnersList.Count];
						for (int j = 0; j < temp_partnersList.Count; j++) {
							receiveData.arthurs[i].partners[j] = new PartnerInfo();
							System.Collections.IDictionary temp_partners = (System.Collections.IDictionary)temp_partnersList[j];
							
							receiveData.arthurs[i].partners[j].userid = System.Convert.ToInt32 (temp_partners["userid"]);
							receiveData.arthurs[i].partners[j].name = (string)temp_partners["name"];
							receiveData.arthurs[i].partners[j].lv = System.Convert.ToInt32 (temp_partners["lv"]);
							receiveData.arthurs[i].partners[j].arthur_type = System.Convert.ToSByte (temp_partners["arthur_type"]);
							receiveData.arthurs[i].partners[j].is_burst = System.Convert.ToSByte (temp_partners["is_burst"]);
							receiveData.arthurs[i].partners[j].job_type = System.Convert.ToSByte (temp_partners["job_type"]);
							receiveData.arthurs[i].partners[j].hp = System.Convert.ToInt32 (temp_partners["hp"]);
							receiveData.arthurs[i].partners[j].atkp = System.Convert.ToInt32 (temp_partners["atkp"]);
							receiveData.arthurs[i].partners[j].intp = System.Convert.ToInt32 (temp_partners["intp"]);
							receiveData.arthurs[i].partners[j].mndp = System.Convert.ToInt32 (temp_partners["mndp"]);
							receiveData.arthurs[i].partners[j].deck_rank = System.Convert.ToSByte (temp_partners["deck_rank"]);
							
							// leader_card has no presence check, so every partner entry must carry
							// one. Its fields are written into the leader_card member already held
							// by the new PartnerInfo.
							System.Collections.IDictionary temp_leader_card = (System.Collections.IDictionary)temp_partners["leader_card"];
							receiveData.arthurs[i].partners[j].leader_card.cardid = System.Convert.ToInt32 (temp_leader_card["cardid"]);
							receiveData.arthurs[i].partners[j].leader_card.lv = System.Convert.ToInt32 (temp_leader_card["lv"]);
							System.Collections.IList temp_skill_lvList = (System.Collections.IList)temp_leader_card["skill_lv"];
							if (temp_skill_lvList != null && temp_skill_lvList.Count > 0) {
								receiveData.arthurs[i].partners[j].leader_card.skill_lv = new short[temp_skill_lvList.Count];
								for (int k = 0; k < temp_skill_lvList.Count; k++) {
									receiveData.arthurs[i].partners[j].leader_card.skill_lv[k] = System.Convert.ToInt16 (temp_skill_lvList[k]);
								}
							}
							receiveData.arthurs[i].partners[j].leader_card.love = System.Convert.ToInt32 (temp_leader_card["love"]);
							receiveData.arthurs[i].partners[j].leader_card.hp = System.Convert.ToInt32 (temp_leader_card["hp"]);
							receiveData.arthurs[i].partners[j].leader_card.atkp = System.Convert.ToInt32 (temp_leader_card["atkp"]);
							receiveData.arthurs[i].partners[j].leader_card.intp = System.Convert.ToInt32 (temp_leader_card["intp"]);
							receiveData.arthurs[i].partners[j].leader_card.mndp = System.Convert.ToInt32 (temp_leader_card["mndp"]);
							receiveData.arthurs[i].partners[j].leader_card.fame = System.Convert.ToInt32 (temp_leader_card["fame"]);
							
							// These partner fields come after the leader card. Strings are cast
							// directly, so missing values become null, while missing numbers
							// become 0 through Convert.
							receiveData.arthurs[i].partners[j].get_fp = System.Convert.ToInt32 (temp_partners["get_fp"]);
							receiveData.arthurs[i].partners[j].comment = (string)temp_partners["comment"];
							receiveData.arthurs[i].partners[j].friend_state = System.Convert.ToInt32 (temp_partners["friend_state"]);
							receiveData.arthurs[i].partners[j].is_rookie_bonus = System.Convert.ToInt32 (temp_partners["is_rookie_bonus"]);
							receiveData.arthurs[i].partners[j].deck_name = (string)temp_partners["deck_name"];
							receiveData.arthurs[i].partners[j].rental_idx = System.Convert.ToSByte (temp_partners["rental_idx"]);
							receiveData.arthurs[i].partners[j].play_log_turn = System.Convert.ToSByte (temp_partners["play_log_turn"]);
							
							// attr_nums, kind_nums and deck_honorids are plain integer lists. Each
							// one is copied only when present and non-empty.
							System.Collections.IList temp_attr_numsList = (System.Collections.IList)temp_partners["attr_nums"];
							if (temp_attr_numsList != null && temp_attr_numsList.Count > 0) {
								receiveData.arthurs[i].partners[j].attr_nums = new int[temp_attr_numsList.Count];
								for (int z = 0; z < temp_attr_numsList.Count; z++) {
									receiveData.arthurs[i].partners[j].attr_nums[z] = System.Convert.ToInt32 (temp_attr_numsList[z]);
								}
							}
							
							System.Collections.IList temp_kind_numsList = (System.Collections.IList)temp_partners["kind_nums"];
							if (temp_kind_numsList != null && temp_kind_numsList.Count > 0) {
								receiveData.arthurs[i].partners[j].kind_nums = new int[temp_kind_numsList.Count];
								for (int aa = 0; aa < temp_kind_numsList.Count; aa++) {
									receiveData.arthurs[i].partners[j].kind_nums[aa] = System.Convert.ToInt32 (temp_kind_numsList[aa]);
								}
							}
							
							System.Collections.IList temp_deck_honoridsList = (System.Collections.IList)temp_partners["deck_honorids"];
							if (temp_deck_honoridsList != null && temp_deck_honoridsList.Count > 0) {
								receiveData.arthurs[i].partners[j].deck_honorids = new int[temp_deck_honoridsList.Count];
								for (int ab = 0; ab < temp_deck_honoridsList.Count; ab++) {
									receiveData.arthurs[i].partners[j].deck_honorids[ab] = System.Convert.ToInt32 (temp_deck_honoridsList[ab]);
								}
							}
						}
					}
					
					// Must fit in a signed byte. A value out of range throws and drops the whole
					// reply before the hook.
					receiveData.arthurs[i].arthur_type = System.Convert.ToSByte (temp_arthurs["arthur_type"]);
				}
			}

			// Reached after every group is parsed. The hook's result is returned as this handler's
			// result.
			return( onTeamBattleSoloPartnerShow(receiveData) );
		}
		/// <summary>
		/// Default hook returning 0, to be overridden by the code that shows the partner list.
		/// </summary>
		protected virtual int onTeamBattleSoloPartnerShow(TeamBattleSoloPartnerShowReceiveData receive) {
			return 0;
		}

		/// <summary>
		/// Sends the partner list request. The reply goes to TeamBattleSoloPartnerShowReceive, and
		/// SendCall's result is returned.
		/// </summary>
		public int TeamBattleSoloPartnerShowSend (TeamBattleSoloPartnerShowSendData send){
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
			string data = null;

			if ( send == null ) {
				data = MiniJSON.Json.Serialize(dict);
				return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERSHOW, TeamBattleSoloPartnerShowReceive));
			}
			// bossid is the only request field. For example, bossid 15 gives {"bossid":15}. A null
			// argument sends "{}" instead.
			dict.Add("bossid", send.bossid);
			data = MiniJSON.Json.Serialize(dict);

			return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERSHOW, TeamBattleSoloPartnerShowReceive));
		}

		/// <summary>
		/// Parses the rental-deck reply into TeamBattleSoloPartnerRentalDeckReceiveData. The
		/// partner_deck parsing is field for field the same as in TeamBattleSoloPartnerInfoReceive,
		/// including which keys are required and which ranges are checked.
		/// </summary>
		public int TeamBattleSoloPartnerRentalDeckReceive(string dataPacket) {
			// '\n' 区切り
			string[] dataArr = dataPacket.Split ('\n');
			string responseMessage = dataArr [0];
			string responseBody = dataArr.Length > 1 ? dataArr [1] : string.Empty;
			string popup = dataArr.Length > 2 ? dataArr [2] : string.Empty;
			TeamBattleSoloPartnerRentalDeckReceiveData receiveData = new TeamBattleSoloPartnerRentalDeckReceiveData();

			if( CommonReceive (responseMessage) < 0 ||
			    PopupReceive (popup) < 0 ||
			    responseBody.Length == 0 ) {
				// 返値がないもしくは、エラーだった場合
				return( onTeamBattleSoloPartnerRentalDeck(receiveData) );
			}

			System.Collections.IDictionary recv = (System.Collections.IDictionary)(MiniJSON.Json.Deserialize (responseBody));
			// As in the partner-info parser, the array is built only for a non-empty list. Each
			// deck reads scalars, deck, support_deck, sphrs, buddys, avatar and then the trailing
			// rank, index, name and turn fields.
			System.Collections.IList temp_partner_deckList = (System.Collections.IList)recv["partner_deck"];
			if (temp_partner_deckList != null && temp_partner_deckList.Count > 0) {
				receiveData.partner_deck = new PartnerDeckInfo[temp_partner_deckList.Count];
				for (int i = 0; i < temp_partner_deckList.Count; i++) {
					receiveData.partner_deck[i] = new PartnerDeckInfo();
					System.Collections.IDictionary temp_partner_deck = (System.Collections.IDictionary)temp_partner_deckList[i];
					
					receiveData.partner_deck[i].userid = System.Convert.ToInt32 (temp_partner_deck["userid"]);
					receiveData.partner_deck[i].arthur_type = System.Convert.ToSByte (temp_partner_deck["arthur_type"]);
					receiveData.partner_deck[i].job_type = System.Convert.ToSByte (temp_partner_deck["job_type"]);
					receiveData.partner_deck[i].is_burst = System.Convert.ToSByte (temp_partner_deck["is_burst"]);
					receiveData.partner_deck[i].hp = System.Convert.ToInt32 (temp_partner_deck["hp"]);
					receiveData.partner_deck[i].atkp = System.Convert.ToInt32 (temp_partner_deck["atkp"]);
					receiveData.partner_deck[i].intp = System.Convert.ToInt32 (temp_partner_deck["intp"]);
					receiveData.partner_deck[i].mndp = System.Convert.ToInt32 (temp_partner_deck["mndp"]);
					
					System.Collections.IList temp_deckList = (System.Collections.IList)temp_partner_deck["deck"];
					if (temp_deckList != null && temp_deckList.Count > 0) {
						receiveData.partner_deck[i].deck = new PartnerCardInfo[temp_deckList.Count];
						for (int k = 0; k < temp_deckList.Count; k++) {
							receiveData.partner_deck[i].deck[k] = new PartnerCardInfo();
							System.Collections.IDictionary temp_deck = (System.Collections.IDictionary)temp_deckList[k];
							
							receiveData.partner_deck[i].deck[k].cardid = System.Convert.ToInt32 (temp_deck["cardid"]);
							receiveData.partner_deck[i].deck[k].lv = System.Convert.ToInt32 (temp_deck["lv"]);
							
							System.Collections.IList temp_skill_lvList = (System.Collections.IList)temp_deck["skill_lv"];
							if (temp_skill_lvList != null && temp_skill_lvList.Count > 0) {
								receiveData.partner_deck[i].deck[k].skill_lv = new short[temp_skill_lvList.Count];
								for (int n = 0; n < temp_skill_lvList.Count; n++) {
									receiveData.partner_deck[i].deck[k].skill_lv[n] = System.Convert.ToInt16 (temp_skill_lvList[n]);
								}
							}
							receiveData.partner_deck[i].deck[k].love = System.Convert.ToInt32 (temp_deck["love"]);
							receiveData.partner_deck[i].deck[k].hp = System.Convert.ToInt32 (temp_deck["hp"]);
							receiveData.partner_deck[i].deck[k].atkp = System.Convert.ToInt32 (temp_deck["atkp"]);
							receiveData.partner_deck[i].deck[k].intp = System.Convert.ToInt32 (temp_deck["intp"]);
							receiveData.partner_deck[i].deck[k].mndp = System.Convert.ToInt32 (temp_deck["mndp"]);
							receiveData.partner_deck[i].deck[k].fame = System.Convert.ToInt32 (temp_deck["fame"]);
						}
					}
					
					System.Collections.IList temp_support_deckList = (System.Collections.IList)temp_partner_deck["support_deck"];
					if (temp_support_deckList != null && temp_support_deckList.Count > 0) {
						receiveData.partner_deck[i].support_deck = new PartnerCardInfo[temp_support_deckList.Count];
						for (int l = 0; l < temp_support_deckList.Count; l++) {
							receiveData.partner_deck[i].support_deck[l] = new PartnerCardInfo();
							System.Collections.IDictionary temp_support_deck = (System.Collections.IDictionary)temp_support_deckList[l];
							
							receiveData.partner_deck[i].support_deck[l].cardid = System.Convert.ToInt32 (temp_support_deck["cardid"]);
							receiveData.partner_deck[i].support_deck[l].lv = System.Convert.ToInt32 (temp_support_deck["lv"]);
							
							System.Collections.IList temp_skill_lvList = (System.Collections.IList)temp_support_deck["skill_lv"];
							if (temp_skill_lvList != null && temp_skill_lvList.Count > 0) {
								receiveData.partner_deck[i].support_deck[l].skill_lv = new short[temp_skill_lvList.Count];
								for (int o = 0; o < temp_skill_lvList.Count; o++) {
									receiveData.partner_deck[i].support_deck[l].skill_lv[o] = System.Convert.ToInt16 (temp_skill_lvList[o]);
								}
							}
							receiveData.partner_deck[i].support_deck[l].love = System.Convert.ToInt32 (temp_support_deck["love"]);
							receiveData.partner_deck[i].support_deck[l].hp = System.Convert.ToInt32 (temp_support_deck["hp"]);
							receiveData.partner_deck[i].support_deck[l].atkp = System.Convert.ToInt32 (temp_support_deck["atkp"]);
							receiveData.partner_deck[i].support_deck[l].intp = System.Convert.ToInt32 (temp_support_deck["intp"]);
							receiveData.partner_deck[i].support_deck[l].mndp = System.Convert.ToInt32 (temp_support_deck["mndp"]);
							receiveData.partner_deck[i].support_deck[l].fame = System.Convert.ToInt32 (temp_support_deck["fame"]);
						}
					}
					
					receiveData.partner_deck[i].support_card_unlock_slot_num = System.Convert.ToSByte (temp_partner_deck["support_card_unlock_slot_num"]);
					
					System.Collections.IList temp_sphrsList = (System.Collections.IList)temp_partner_deck["sphrs"];
					if (temp_sphrsList != null && temp_sphrsList.Count > 0) {
						receiveData.partner_deck[i].sphrs = new DeckSphrInfo[temp_sphrsList.Count];
						for (int p = 0; p < temp_sphrsList.Count; p++) {
							receiveData.partner_deck[i].sphrs[p] = new DeckSphrInfo();
							System.Collections.IDictionary temp_sphrs = (System.Collections.IDictionary)temp_sphrsList[p];
							
							receiveData.partner_deck[i].sphrs[p].sphrid = System.Convert.ToInt32 (temp_sphrs["sphrid"]);
							receiveData.partner_deck[i].sphrs[p].lv = System.Convert.ToInt32 (temp_sphrs["lv"]);
						}
					}
					
					System.Collections.IList temp_buddysList = (System.Collections.IList)temp_partner_deck["buddys"];
					if (temp_buddysList != null && temp_buddysList.Count > 0) {
						receiveData.partner_deck[i].buddys = new DeckBuddyInfo[temp_buddysList.Count];
						for (int q = 0; q < temp_buddysList.Count; q++) {
							receiveData.partner_deck[i].buddys[q] = new DeckBuddyInfo();
							System.Collections.IDictionary temp_buddys = (System.Collections.IDictionary)temp_buddysList[q];
							
							receiveData.partner_deck[i].buddys[q].buddyid = System.Convert.ToInt32 (temp_buddys["buddyid"]);
							receiveData.partner_deck[i].buddys[q].lv = System.Convert.ToInt16 (temp_buddys["lv"]);
						}
					}
					
					// The avatar object is required here too. A partner deck without it makes the
					// indexer call on null throw NullReferenceException.
					System.Collections.IDictionary temp_avatar = (System.Collections.IDictionary)temp_partner_deck["avatar"];
					receiveData.partner_deck[i].avatar.costumeid = System.Convert.ToInt32 (temp_avatar["costumeid"]);
					System.Collections.IList temp_avatar_partsidsList = (System.Collections.IList)temp_avatar["avatar_partsids"];
					if (temp_avatar_partsidsList != null && temp_avatar_partsidsList.Count > 0) {
						receiveData.partner_deck[i].avatar.avatar_partsids = new int[temp_avatar_partsidsList.Count];
						for (int r = 0; r < temp_avatar_partsidsList.Count; r++) {
							receiveData.partner_deck[i].avatar.avatar_partsids[r] = System.Convert.ToInt32 (temp_avatar_partsidsList[r]);
						}
					}
					
					receiveData.partner_deck[i].deck_rank = System.Convert.ToSByte (temp_partner_deck["deck_rank"]);
					receiveData.partner_deck[i].leader_card_idx = System.Convert.ToSByte (temp_partner_deck["leader_card_idx"]);
					receiveData.partner_deck[i].name = (string)temp_partner_deck["name"];
					receiveData.partner_deck[i].rental_idx = System.Convert.ToSByte (temp_partner_deck["rental_idx"]);
					receiveData.partner_deck[i].play_log_turn = System.Convert.ToSByte (temp_partner_deck["play_log_turn"]);
				}
			}

			// Called only after every partner deck has been read without an exception.
			return( onTeamBattleSoloPartnerRentalDeck(receiveData) );
		}
		/// <summary>
		/// Default hook returning 0, overridden by the code that uses the rented deck.
		/// </summary>
		protected virtual int onTeamBattleSoloPartnerRentalDeck(TeamBattleSoloPartnerRentalDeckReceiveData receive) {
			return 0;
		}

		/// <summary>
		/// Requests the rental deck and routes the reply to TeamBattleSoloPartnerRentalDeckReceive,
		/// returning SendCall's result.
		/// </summary>
		public int TeamBattleSoloPartnerRentalDeckSend (TeamBattleSoloPartnerRentalDeckSendData send){
			System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
			string data = null;

			if ( send == null ) {
				data = MiniJSON.Json.Serialize(dict);
				return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERRENTALDECK, TeamBattleSoloPartnerRentalDeckReceive));
			}
			// Only the userid is sent. For example, userid 1001 gives {"userid":1001}.
			dict.Add("userid", send.userid);
			data = MiniJSON.Json.Serialize(dict);

			return( SendCall(data, PROTO_METHOD_DEF.TEAMBATTLESOLOPARTNERRENTALDECK, TeamBattleSoloPartnerRentalDeckReceive));
		}
	}
}
