/*
 * Builds JSON requests for several team-battle API calls and turns their newline-separated
 * responses into typed data objects. Each Send method fills a string-keyed dictionary from its
 * argument, serializes it with MiniJSON and passes the text to SendCall along with a
 * PROTO_METHOD_DEF id and the Receive method for that API. Each Receive method shown splits the
 * response into a common part, a body and a tail, and checks the first and last with CommonReceive
 * and PopupReceive. It then copies body fields into a fresh data object and passes that object to
 * an overridable on-hook, whose return value becomes the method's result.
 */
namespace proto {
  	public partial class ProtoGen {
		///
		///@brief	[TEAMBATTLESOLOEND]チームバトル勇者本戦終了(TEAMBATTLESOLOEND)

       	///
       	protected virtual int onTeamBattleSoloEnd(TeamBattleSoloEndReceiveData data){return 0;}

	  	/// <summary>
	  	/// [TEAMBATTLESOLOEND]チームバトル勇者本戦終了(TEAMBATTLESOLOEND)
	  	/// </summary>
    	/// <param name="a">送信データ</param>
		public int TeamBattleSoloEndSend(TeamBattleSoloEndSendData a) {
	  		// Holds the top-level JSON object; keys are only added below, so each key appears at
	  		// most once per request.
	  		var aaa = new System.Collections.Generic.Dictionary<string, System.Object>();
	  		string jsonstr = null;

	  		// A null argument still goes through SendCall with the same method id and callback,
	  		// but the body is just an empty object.
	  		if(a == null) {
				// パラメータなしの場合、ハートビートと判断して処理しようかねー
				jsonstr = MiniJSON.Json.Serialize(aaa);
				return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOEND,  TeamBattleSoloEndReceive);
			}

			// HTTP通信で使用のJSONデータを作る
			aaa.Add("progress",	 a.progress);
			// The boxing cast lets the bool sit in the object-typed dictionary; progress is boxed
			// implicitly by Add in the same way.
			aaa.Add("is_clear",	 (object)a.is_clear);
			// The key is left out entirely for a null or zero-length array, so those two cases
			// produce identical JSON.
			if(a.input_cmd != null && a.input_cmd.Length > 0) {
			    // The list goes into the dictionary before it is filled; the dictionary holds a
			    // reference to it, so the elements added afterwards are still serialized.
			    var bbb = new System.Collections.Generic.List<System.Object>(a.input_cmd.Length);
			    aaa.Add("input_cmd", bbb);
			    for(int i = 0; i < a.input_cmd.Length; ++i) {
   			        bbb.Add(a.input_cmd[i]);
			    }
			}
			// Same omission rule as input_cmd: no enemy_dead_bit key unless at least one element
			// exists.
			if(a.enemy_dead_bit != null && a.enemy_dead_bit.Length > 0) {
			    var bbb = new System.Collections.Generic.List<System.Object>(a.enemy_dead_bit.Length);
			    aaa.Add("enemy_dead_bit", bbb);
			    for(int i = 0; i < a.enemy_dead_bit.Length; ++i) {
   			        bbb.Add((object)a.enemy_dead_bit[i]);
			    }
			}
			aaa.Add("bossid",	 (object)a.bossid);

			// Serialization happens only after every key is in place, so the request text reflects
			// the whole dictionary.
			jsonstr = MiniJSON.Json.Serialize(aaa);
	  		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOEND, TeamBattleSoloEndReceive);
		}


	  	/// <summary>
	  	/// [TEAMBATTLESOLOCONTINUE]攻略・挑戦選択に戻るためユーザー情報を返却(TEAMBATTLESOLOCONTINUE)
		/// 受信
	  	/// </summary>
    	/// <param name="Data">受信データ</param>
		public int TeamBattleSoloContinueReceive(string Data) {
    		// The response carries three parts separated by line feeds; Split always yields at
    		// least one element, so fields[0] is safe. For example, "C\nB" gives common "C", body
    		// "B" and an empty tail.
    		var fields = Data.Split('\n');
    		var jsoncommon = fields[0];
    		var jsonbody = fields.Length > 1 ? fields[1] : string.Empty;
    		var jsontail = fields.Length > 2 ? fields[2] : string.Empty;
    		var ret = new TeamBattleSoloContinueReceiveData();
    		// The checks short-circuit in order: PopupReceive runs only if CommonReceive is not
    		// negative. On any failure, or an empty body, the hook still runs, but with a
    		// default-constructed object whose fields are zero or null.
    		if(CommonReceive(jsoncommon) < 0 || PopupReceive(jsontail) < 0 || jsonbody.Length == 0) {
				return onTeamBattleSoloContinue(ret);
			}

			// Fields are read through the non-generic IDictionary indexer, which yields null for a
			// missing key, and Convert.ToInt32(null) returns 0. A missing numeric field therefore
			// reads as zero, while a value outside the Int32 range throws OverflowException.
			var map	= (System.Collections.IDictionary)MiniJSON.Json.Deserialize(jsonbody);
			ret.coin = System.Convert.ToInt32(map["coin"]);
			ret.coin_free = System.Convert.ToInt32(map["coin_free"]);
			ret.free_continue_remain = System.Convert.ToInt32(map["free_continue_remain"]);
			return onTeamBattleSoloContinue(ret);
	  	}

       	///
       	///@brief	[TEAMBATTLESOLOCONTINUE]攻略・挑戦選択に戻るためユーザー情報を返却(TEAMBATTLESOLOCONTINUE)

       	///
       	protected virtual int onTeamBattleSoloContinue(TeamBattleSoloContinueReceiveData data){return 0;}

       	/// <summary>
       	/// [TEAMBATTLESOLOCONTINUE]攻略・挑戦選択に戻るためユーザー情報を返却(TEAMBATTLESOLOCONTINUE)
       	/// </summary>
    	/// <param name="a">因子設定</param>
    	public int TeamBattleSoloContinueSend(TeamBattleSoloContinueSendData a) {
      		// Same request layout as TeamBattleSoloEndSend except that pay_type is sent and
      		// is_clear and bossid are not.
      		var aaa	= new System.Collections.Generic.Dictionary<string, System.Object>();
	  		string jsonstr = null;

	  		if(a == null) {
				// パラメータなしの場合、ハートビートと判断して処理しようかねー
				jsonstr = MiniJSON.Json.Serialize(aaa);
				return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE,  TeamBattleSoloContinueReceive);
			}

    		// HTTP通信で使用のJSONデータを作る
			aaa.Add("pay_type",		(object)a.pay_type);
			aaa.Add("progress",		(object)a.progress);

			// As in TeamBattleSoloEndSend, an absent or empty command array omits the key rather
			// than sending an empty list.
			if(a.input_cmd != null && a.input_cmd.Length > 0)
			{
				var bbb = new System.Collections.Generic.List<System.Object>(a.input_cmd.Length);
				aaa.Add("input_cmd", bbb);
				for(int i = 0;i < a.input_cmd.Length;++i)
				{
					bbb.Add(a.input_cmd[i]);
				}
			}

			// enemy_dead_bit follows the same rule: the key is present only with at least one
			// element.
			if(a.enemy_dead_bit != null && a.enemy_dead_bit.Length > 0)
			{
				var bbb = new System.Collections.Generic.List<System.Object>(a.enemy_dead_bit.Length);
				aaa.Add("enemy_dead_bit", bbb);
				for(int i = 0;i < a.enemy_dead_bit.Length;++i)
				{
					bbb.Add((object)a.enemy_dead_bit[i]);
				}
			}


			jsonstr = MiniJSON.Json.Serialize(aaa);
	  		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE, TeamBattleSoloContinueReceive);

	  	}

	  	/// <summary>
	  	/// [TEAMBATTLECLEARDECKSHOW]ゲスト討伐用デッキ選択画面表示用の情報を返却(TEAMBATTLECLEARDECKSHOW)
		/// 受信
	  	/// </summary>
    	/// <param name="Data">受信データ</param>
		public int TeamBattleClearDeckShowReceive(string Data) {
    		// Same three-part split and early-exit rule as TeamBattleSoloContinueReceive.
    		var fields = Data.Split('\n');
    		var jsoncommon = fields[0];
    		var jsonbody = fields.Length > 1 ? fields[1] : string.Empty;
    		var jsontail = fields.Length > 2 ? fields[2] : string.Empty;
    		var ret = new TeamBattleClearDeckShowReceiveData();
    		if(CommonReceive(jsoncommon) < 0 || PopupReceive(jsontail) < 0 || jsonbody.Length == 0) {
				return onTeamBattleClearDeckShow(ret);
			}

			// The body has three independent list sections; each is filled only when its list
			// exists and is non-empty, otherwise its array field keeps its default.
			var map	= (System.Collections.IDictionary)MiniJSON.Json.Deserialize(jsonbody);
			{
				// If partner_deck is absent, the cast gives null and ret.partner_deck is never
				// allocated.
				var ad = (System.Collections.IList)map["partner_deck"];
				if(ad != null && ad.Count > 0) {
					// One PartnerDeckInfo is created per JSON element; the array length equals the
					// JSON list length.
					ret.partner_deck = new PartnerDeckInfo[ad.Count];
					for(int i = 0; i < ad.Count; ++i) {
						ret.partner_deck[i]	= new PartnerDeckInfo();
						var ae = (System.Collections.IDictionary)ad[i];
						ret.partner_deck[i].userid = System.Convert.ToInt32(ae["userid"]);
						// ToSByte accepts only -128 to 127; a larger value in any of these
						// byte-sized fields throws OverflowException and aborts the whole parse.
						ret.partner_deck[i].arthur_type = System.Convert.ToSByte(ae["arthur_type"]);
						ret.partner_deck[i].job_type = System.Convert.ToSByte(ae["job_type"]);
						ret.partner_deck[i].is_burst = System.Convert.ToSByte(ae["is_burst"]);
						ret.partner_deck[i].hp = System.Convert.ToInt32(ae["hp"]);
						ret.partner_deck[i].atkp = System.Convert.ToInt32(ae["atkp"]);
						ret.partner_deck[i].intp = System.Convert.ToInt32(ae["intp"]);
						ret.partner_deck[i].mndp = System.Convert.ToInt32(ae["mndp"]);
						// The main deck is parsed card by card; an empty or missing list leaves
						// deck unallocated rather than zero-length.
						var af = (System.Collections.IList)ae["deck"];
						if(af != null && af.Count > 0) {
							ret.partner_deck[i].deck = new PartnerCardInfo[af.Count];
							for(int j = 0; j < af.Count; ++j) {
								ret.partner_deck[i].deck[j] = new PartnerCardInfo();
								var ag = (System.Collections.IDictionary)af[j];
								ret.partner_deck[i].deck[j].cardid = System.Convert.ToInt32(ag["cardid"]);
								ret.partner_deck[i].deck[j].lv = System.Convert.ToInt32(ag["lv"]);
								// Skill levels are narrowed to Int16, so each must fit in -32768
								// to 32767.
								var ah = (System.Collections.IList)ag["skill_lv"];
								if(ah != null && ah.Count > 0) {
									ret.partner_deck[i].deck[j].skill_lv = new System.Int16[ah.Count];
									for(int k = 0; k < ah.Count; ++k) {
										ret.partner_deck[i].deck[j].skill_lv[k] = System.Convert.ToInt16(ah[k]);
									}
								}
								ret.partner_deck[i].deck[j].love = System.Convert.ToInt32(ag["love"]);
								ret.partner_deck[i].deck[j].hp = System.Convert.ToInt32(ag["hp"]);
								ret.partner_deck[i].deck[j].atkp = System.Convert.ToInt32(ag["atkp"]);
								ret.partner_deck[i].deck[j].intp = System.Convert.ToInt32(ag["intp"]);
								ret.partner_deck[i].deck[j].mndp = System.Convert.ToInt32(ag["mndp"]);
								ret.partner_deck[i].deck[j].fame = System.Convert.ToInt32(ag["fame"]);
							}
						}
						// support_deck uses exactly the same per-card layout as deck, including
						// the nested skill_lv list.
						var ai = (System.Collections.IList)ae["support_deck"];
						if(ai != null && ai.Count > 0) {
							ret.partner_deck[i].support_deck = new PartnerCardInfo[ai.Count];
							for(int j = 0; j < ai.Count; ++j) {
								ret.partner_deck[i].support_deck[j] = new PartnerCardInfo();
								var aj = (System.Collections.IDictionary)ai[j];
								ret.partner_deck[i].support_deck[j].cardid = System.Convert.ToInt32(aj["cardid"]);
								ret.partner_deck[i].support_deck[j].lv = System.Convert.ToInt32(aj["lv"]);
								var ak = (System.Collections.IList)aj["skill_lv"];
								if(ak != null && ak.Count > 0) {
									ret.partner_deck[i].support_deck[j].skill_lv = new System.Int16[ak.Count];
									for(int k = 0; k < ak.Count; ++k) {
										ret.partner_deck[i].support_deck[j].skill_lv[k] = System.Convert.ToInt16(ak[k]);
									}
								}
								ret.partner_deck[i].support_deck[j].love = System.Convert.ToInt32(aj["love"]);
								ret.partner_deck[i].support_deck[j].hp = System.Convert.ToInt32(aj["hp"]);
								ret.partner_deck[i].support_deck[j].atkp = System.Convert.ToInt32(aj["atkp"]);
								ret.partner_deck[i].support_deck[j].intp = System.Convert.ToInt32(aj["intp"]);
								ret.partner_deck[i].support_deck[j].mndp = System.Convert.ToInt32(aj["mndp"]);
								ret.partner_deck[i].support_deck[j].fame = System.Convert.ToInt32(aj["fame"]);
							}
						}
						ret.partner_deck[i].support_card_unlock_slot_num = System.Convert.ToSByte(ae["support_card_unlock_slot_num"]);
						// sphrs entries carry only an id and a level.
						var al = (System.Collections.IList)ae["sphrs"];
						if(al != null && al.Count > 0) {
							ret.partner_deck[i].sphrs = new DeckSphrInfo[al.Count];
							for(int j = 0; j < al.Count; ++j) {
								ret.partner_deck[i].sphrs[j] = new DeckSphrInfo();
								var am = (System.Collections.IDictionary)al[j];
								ret.partner_deck[i].sphrs[j].sphrid = System.Convert.ToInt32(am["sphrid"]);
								ret.partner_deck[i].sphrs[j].lv = System.Convert.ToInt32(am["lv"]);
							}
						}
						// Buddy levels are narrowed to Int16 here, while sphr levels stay Int32.
						var an = (System.Collections.IList)ae["buddys"];
						if(an != null && an.Count > 0) {
							ret.partner_deck[i].buddys = new DeckBuddyInfo[an.Count];
							for(int j = 0; j < an.Count; ++j) {
								ret.partner_deck[i].buddys[j] = new DeckBuddyInfo();
								var ao = (System.Collections.IDictionary)an[j];
								ret.partner_deck[i].buddys[j].buddyid = System.Convert.ToInt32(ao["buddyid"]);
								ret.partner_deck[i].buddys[j].lv = System.Convert.ToInt16(ao["lv"]);
							}
						}
						// Unlike the list sections, avatar has no null check and is written into
						// in place rather than created here. A response without an avatar object
						// makes ap null, and the next line throws.
						var ap = (System.Collections.IDictionary)ae["avatar"];
						ret.partner_deck[i].avatar.costumeid = System.Convert.ToInt32(ap["costumeid"]);
						var aq = (System.Collections.IList)ap["avatar_partsids"];
						if(aq != null && aq.Count > 0) {
							ret.partner_deck[i].avatar.avatar_partsids = new System.Int32[aq.Count];
							for(int j = 0; j < aq.Count; ++j) {
								ret.partner_deck[i].avatar.avatar_partsids[j] = System.Convert.ToInt32(aq[j]);
							}
						}
						ret.partner_deck[i].deck_rank = System.Convert.ToSByte(ae["deck_rank"]);
						ret.partner_deck[i].leader_card_idx = System.Convert.ToSByte(ae["leader_card_idx"]);
						// A direct cast: a missing name gives null, and a non-string value throws
						// InvalidCastException.
						ret.partner_deck[i].name = (string)ae["name"];
						ret.partner_deck[i].rental_idx = System.Convert.ToSByte(ae["rental_idx"]);
						ret.partner_deck[i].play_log_turn = System.Convert.ToSByte(ae["play_log_turn"]);
					}
				}
			}
			{
				// If how_to_list is absent or empty, ret.how_to_list stays unassigned.
				var ar = (System.Collections.IList)map["how_to_list"];
				if(ar != null && ar.Count > 0) {
					ret.how_to_list = new HowToGetCardList[ar.Count];
					for(int i = 0; i < ar.Count; ++i) {
						ret.how_to_list[i]	= new HowToGetCardList();
						var asa = (System.Collections.IDictionary)ar[i];
						ret.how_to_list[i].cardid = System.Convert.ToInt32(asa["cardid"]);
						// Each card can list several ways to obtain it; each entry holds type,
						// subtype, contentid and a text string.
						var at = (System.Collections.IList)asa["get_cards"];
						if(at != null && at.Count > 0) {
							ret.how_to_list[i].get_cards = new HowToGetCard[at.Count];
							for(int j = 0; j < at.Count; ++j) {
								ret.how_to_list[i].get_cards[j] = new HowToGetCard();
								var au = (System.Collections.IDictionary)at[j];
								ret.how_to_list[i].get_cards[j].type = System.Convert.ToInt32(au["type"]);
								ret.how_to_list[i].get_cards[j].subtype = System.Convert.ToInt32(au["subtype"]);
								ret.how_to_list[i].get_cards[j].contentid = System.Convert.ToInt32(au["contentid"]);
								ret.how_to_list[i].get_cards[j].text = (string)au["text"];
							}
						}
					}
				}
			}
			{
				// friend_state_list pairs a user id with a friend state, one entry per JSON
				// element.
				var av = (System.Collections.IList)map["friend_state_list"];
				if(av != null && av.Count > 0) {
					ret.friend_state_list = new FriendStateInfo[av.Count];
					for(int i = 0; i < av.Count; ++i) {
						ret.friend_state_list[i]	= new FriendStateInfo();
						var aw = (System.Collections.IDictionary)av[i];
						ret.friend_state_list[i].userid = System.Convert.ToInt32(aw["userid"]);
						ret.friend_state_list[i].friend_state = System.Convert.ToInt32(aw["friend_state"]);
					}
				}
			}
			// This is reached only after every section has parsed without throwing.
			return onTeamBattleClearDeckShow(ret);
	  	}

       	///
       	///@brief	[TEAMBATTLECLEARDECKSHOW]ゲスト討伐用デッキ選択画面表示用の情報を返却(TEAMBATTLECLEARDECKSHOW)

       	///
       	protected virtual int onTeamBattleClearDeckShow(TeamBattleClearDeckShowReceiveData data){return 0;}

       	/// <summary>
       	/// [TEAMBATTLECLEARDECKSHOW]ゲスト討伐用デッキ選択画面表示用の情報を返却(TEAMBATTLECLEARDECKSHOW)
       	/// </summary>
    	/// <param name="a">因子設定</param>
    	public int TeamBattleClearDeckShowSend(TeamBattleClearDeckShowSendData a) {
      		var aaa	= new System.Collections.Generic.Dictionary<string, System.Object>();
	  		string jsonstr = null;

	  		// Empty-object request path, identical in shape to the other Send methods.
	  		if(a == null) {
				// パラメータなしの場合、ハートビートと判断して処理しようかねー
				jsonstr = MiniJSON.Json.Serialize(aaa);
				return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLECLEARDECKSHOW,  TeamBattleClearDeckShowReceive);
			}

    		// HTTP通信で使用のJSONデータを作る
			aaa.Add("bossid",		(object)a.bossid);

			jsonstr = MiniJSON.Json.Serialize(aaa);
	  		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLECLEARDECKSHOW, TeamBattleClearDeckShowReceive);

	  	}

       	///
       	///@brief	[TEAMBATTLEMULTIROOMCREATE]部屋作成（集合）API

       	///
       	/// <summary>
	  	/// [TEAMBATTLEMULTIROOMCREATE]部屋作成（集合）API
		/// 受信
	  	/// </summary>
    	/// <param name="Data">受信データ</param>
		public int TeamBattleMultiRoomCreateReceive(string Data) {
    		// Same three-part split and early-exit rule as the other Receive methods.
    		var fields = Data.Split('\n');
    		var jsoncommon = fields[0];
    		var jsonbody = fields.Length > 1 ? fields[1] : string.Empty;
    		var jsontail = fields.Length > 2 ? fields[2] : string.Empty;
    		var ret = new TeamBattleMultiRoomCreateReceiveData();
    		if(CommonReceive(jsoncommon) < 0 || PopupReceive(jsontail) < 0 || jsonbody.Length == 0) {
				return onTeamBattleMultiRoomCreate(ret);
			}

			var map	= (System.Collections.IDictionary)MiniJSON.Json.Deserialize(jsonbody);
			{
				// battlesv has no null check and is written into in place, so its absence throws
				// at the next line.
				var ad	= (System.Collections.IDictionary)map["battlesv"];
				ret.battlesv.host = (string)ad["host"];
				// Ports go through ToUInt16, so only 0 to 65535 is accepted; anything else throws
				// OverflowException.
				ret.battlesv.port = System.Convert.ToUInt16(ad["port"]);
				ret.battlesv.nginx_host = (string)ad["nginx_host"];
				ret.battlesv.nginx_port = System.Convert.ToUInt16(ad["nginx_port"]);
				ret.battlesv.auth_token = (string)ad["auth_token"];
				ret.battlesv.signature = (string)ad["signature"];
			}
			// These three fields sit at the top level of the body, outside battlesv; missing ones
			// read as zero.
			ret.is_unlimited_free_continue = System.Convert.ToSByte(map["is_unlimited_free_continue"]);
			ret.unlimited_free_continue_lv = System.Convert.ToInt32(map["unlimited_free_continue_lv"]);
			ret.free_continue_remain = System.Convert.ToInt32(map["free_continue_remain"]);
			return onTeamBattleMultiRoomCreate(ret);
	  	}

       	///
       	protected virtual int onTeamBattleMultiRoomCreate(TeamBattleMultiRoomCreateReceiveData data){return 0;}

       	/// <summary>
       	/// [TEAMBATTLEMULTIROOMCREATE]部屋作成（集合）API
       	/// </summary>
    	/// <param name="a">因子設定</param>
    	public int TeamBattleMultiRoomCreateSend(TeamBattleMultiRoomCreateSendData a) {
      		// Builds the room-creation request; unlike the list fields elsewhere, every field here
      		// is always sent.
      		var aaa	= new System.Collections.Generic.Dictionary<string, System.Object>();
	  		string jsonstr = null;

	  		if(a == null) {
				// パラメータなしの場合、ハートビートと判断して処理しようかねー
				jsonstr = MiniJSON.Json.Serialize(aaa);
				return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE,  TeamBattleMultiRoomCreateReceive);
			}

    		// HTTP通信で使用のJSONデータを作る
			aaa.Add("bossid",		(object)a.bossid);
			aaa.Add("deck_arthur_type",		(object)a.deck_arthur_type);
			aaa.Add("deck_arthur_type_idx",		(object)a.deck_arthur_type_idx);
			aaa.Add("room_type",		(object)a.room_type);
			// pass and comment are added even when null; MiniJSON then writes them as JSON null
			// rather than omitting the key.
			aaa.Add("pass",		(object)a.pass);
			aaa.Add("deck_rank",		(object)a.deck_rank);
			aaa.Add("hp",		(object)a.hp);
			aaa.Add("fame",		(object)a.fame);
			aaa.Add("comment",		(object)a.comment);

			jsonstr = MiniJSON.Json.Serialize(aaa);
	  		return SendCall(jsonstr, PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE, TeamBattleMultiRoomCreateReceive);

	  	}



  	}
}
