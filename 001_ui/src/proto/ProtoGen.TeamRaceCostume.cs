/*
 * Encodes requests and decodes replies for team race entry and results, costume listing and
 * selection, and avatar parts listing and deck registration. Each Send method puts the request
 * fields in a dictionary, serializes it with MiniJSON, and hands the text to SendCall together
 * with a PROTO_METHOD_DEF constant and the matching Receive method. Each Receive method splits the
 * reply text into a common part, a JSON response part and a popup part, and runs CommonReceive and
 * PopupReceive. It then fills a receive-data object and returns whatever the matching protected
 * virtual on-hook returns. The hooks here return 0, so a subclass must override them to act on the
 * decoded data.
 */
namespace proto
{
	///	<summary>チーム対抗戦予約</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int TeamRaceEntryReceive(string str)
		{
			// Split always yields at least one element, so words[0] is safe even for an empty
			// reply. A reply such as "c\nr" has no third line, so popupData becomes empty rather
			// than causing an index error.
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			TeamRaceEntryReceiveData res = new TeamRaceEntryReceiveData();
			// The || chain short-circuits, so PopupReceive is skipped once CommonReceive reports a
			// negative value. On any failure, or when there is no response line, the hook still
			// runs, but it gets a freshly constructed object with nothing from the reply.
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onTeamRaceEntry(res);
			}

			// The whole response line must be one JSON object, because the result is cast straight
			// to IDictionary. Any other top-level JSON value makes this cast throw.
			var data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(responseData);

			{
				// Values are written straight into res.racesv, so that nested object must already
				// exist once res is constructed. Otherwise these assignments throw.
				var r_data = (System.Collections.IDictionary)data["racesv"];

				res.racesv.host      = (string)r_data["host"];
				// Convert.ToUInt16 accepts only 0 to 65535, so a port of 70000 in the reply throws
				// OverflowException instead of wrapping around.
				res.racesv.port      = System.Convert.ToUInt16(r_data["port"]);
				res.racesv.nginx_host= (string)r_data["nginx_host"];
				res.racesv.nginx_port= System.Convert.ToUInt16(r_data["nginx_port"]);
				res.racesv.auth_token= (string)r_data["auth_token"];
				res.racesv.signature = (string)r_data["signature"];
			}
			// The sbyte conversion limits is_create to -128..127, and a larger number throws
			// OverflowException.
			res.is_create	        = System.Convert.ToSByte(data["is_create"]);
			res.floorid		        = System.Convert.ToInt64(data["floorid"]);
			res.roomid		        = System.Convert.ToInt64(data["roomid"]);
				
			return onTeamRaceEntry(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onTeamRaceEntry(TeamRaceEntryReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>チーム対抗戦予約</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int TeamRaceEntrySend(TeamRaceEntrySendData data)
		{
			// With no fields added, the dictionary serializes to an empty JSON object. The null
			// branch below sends exactly that.
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.TEAMRACEENTRY, TeamRaceEntryReceive);
			}
			// The dictionary keys become the JSON member names of the request, so they must match
			// what the server reads for this method.
			param.Add("deck_arthur_type", data.deck_arthur_type);
			param.Add("deck_arthur_type_idx", data.deck_arthur_type_idx);
			param.Add("pass", data.pass);
			postData   = MiniJSON.Json.Serialize(param);

			return SendCall(postData, PROTO_METHOD_DEF.TEAMRACEENTRY, TeamRaceEntryReceive);
		}
	}
	///	<summary>チーム対抗戦結果</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int TeamRaceResultReceive(string str)
		{
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			TeamRaceResultReceiveData res = new TeamRaceResultReceiveData();
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onTeamRaceResult(res);
			}

			// Every key below is read by name from this object, and the nested "user" object must
			// be present, since its cast result is indexed at once.
			var data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(responseData);

			{
				// Every field of res.user is assigned in place, so the user object inside a new
				// TeamRaceResultReceiveData must already exist.
				var r_data = (System.Collections.IDictionary)data["user"];

				res.user.userid		            = System.Convert.ToInt32(r_data["userid"]);
				res.user.name		            = (string)r_data["name"];
				res.user.active_arthur_type     = System.Convert.ToSByte(r_data["active_arthur_type"]);
				res.user.arthur_rank		    = System.Convert.ToInt32(r_data["arthur_rank"]);
				res.user.lv		                = System.Convert.ToInt32(r_data["lv"]);
				res.user.exp		            = System.Convert.ToInt32(r_data["exp"]);
				res.user.now_lv_exp		        = System.Convert.ToInt32(r_data["now_lv_exp"]);
				res.user.next_lv_exp		    = System.Convert.ToInt32(r_data["next_lv_exp"]);
				res.user.fame		            = System.Convert.ToInt32(r_data["fame"]);
				// leader_card_uniqid is the only user field read as a 64-bit integer. The other
				// numeric fields use Int32 or SByte, and a value outside those ranges throws
				// OverflowException.
				res.user.leader_card_uniqid		= System.Convert.ToInt64(r_data["leader_card_uniqid"]);
				res.user.leader_cardid		    = System.Convert.ToInt32(r_data["leader_cardid"]);
				res.user.comment		        = (string)r_data["comment"];
				res.user.ap		                = System.Convert.ToInt32(r_data["ap"]);
				res.user.ap_max		            = System.Convert.ToInt32(r_data["ap_max"]);
				res.user.ap_next_sec		    = System.Convert.ToInt32(r_data["ap_next_sec"]);
				res.user.ap_heal_sec		    = System.Convert.ToInt32(r_data["ap_heal_sec"]);
				res.user.bp		                = System.Convert.ToInt32(r_data["bp"]);
				res.user.bp_max		            = System.Convert.ToInt32(r_data["bp_max"]);
				res.user.bp_next_sec		    = System.Convert.ToInt32(r_data["bp_next_sec"]);
				res.user.bp_heal_sec		    = System.Convert.ToInt32(r_data["bp_heal_sec"]);
				res.user.card_max_extend		= System.Convert.ToInt32(r_data["card_max_extend"]);
				res.user.card_num		        = System.Convert.ToInt32(r_data["card_num"]);
				res.user.card_max		        = System.Convert.ToInt32(r_data["card_max"]);
				res.user.card_extend_limit		= System.Convert.ToInt32(r_data["card_extend_limit"]);
				res.user.card_container_num		= System.Convert.ToInt32(r_data["card_container_num"]);
				res.user.card_container_max_extend= System.Convert.ToInt32(r_data["card_container_max_extend"]);
				res.user.card_container_max		= System.Convert.ToInt32(r_data["card_container_max"]);
				res.user.card_container_extend_limit= System.Convert.ToInt32(r_data["card_container_extend_limit"]);
				res.user.sphr_num		        = System.Convert.ToInt32(r_data["sphr_num"]);
				res.user.sphr_max		        = System.Convert.ToInt32(r_data["sphr_max"]);
				res.user.friend_max		        = System.Convert.ToInt32(r_data["friend_max"]);
				res.user.friend_max_extend		= System.Convert.ToInt32(r_data["friend_max_extend"]);
				res.user.friend_extend_limit    = System.Convert.ToInt32(r_data["friend_extend_limit"]);
				res.user.gold		            = System.Convert.ToInt32(r_data["gold"]);
				res.user.fp		                = System.Convert.ToInt32(r_data["fp"]);
				res.user.coin		            = System.Convert.ToInt32(r_data["coin"]);
				res.user.coin_free		        = System.Convert.ToInt32(r_data["coin_free"]);
				res.user.enter_state		    = System.Convert.ToSByte(r_data["enter_state"]);
				res.user.navi_type		        = System.Convert.ToSByte(r_data["navi_type"]);
				res.user.inviteid		        = (string)r_data["inviteid"];
				{
					// If "jobs" is missing or empty, res.user.jobs is not assigned here and keeps
					// whatever value the constructor gave it. A caller should therefore not treat
					// an empty array as guaranteed.
					var list = (System.Collections.IList)r_data["jobs"];
					if (list != null && list.Count > 0)
					{
						// The array takes its length from the JSON list, and each slot gets a new
						// JobInfo before use. For example, a list of two objects gives jobs[0] and
						// jobs[1], each filled with hp, atkp, intp and mndp.
						res.user.jobs = new JobInfo[list.Count];
						for (int i = 0; i < list.Count; i++)
						{
							res.user.jobs[i] = new JobInfo();
							var sub_data = (System.Collections.IDictionary)list[i];
							res.user.jobs[i].hp		            = System.Convert.ToInt32(sub_data["hp"]);
							res.user.jobs[i].atkp		        = System.Convert.ToInt32(sub_data["atkp"]);
							res.user.jobs[i].intp		        = System.Convert.ToInt32(sub_data["intp"]);
							res.user.jobs[i].mndp		        = System.Convert.ToInt32(sub_data["mndp"]);
						}
					}
				}
				res.user.deck_max_per_arthur		            = System.Convert.ToInt32(r_data["deck_max_per_arthur"]);
				res.user.tag_name		                        = (string)r_data["tag_name"];
				res.user.support_deck_set_card_num		        = System.Convert.ToInt32(r_data["support_deck_set_card_num"]);
				res.user.bridgeid		                        = (string)r_data["bridgeid"];
				res.user.buddy_num		                        = System.Convert.ToInt32(r_data["buddy_num"]);
				res.user.buddy_max		                        = System.Convert.ToInt32(r_data["buddy_max"]);
			}
			res.my_roomid		        = System.Convert.ToInt64(data["my_roomid"]);
			// Both ratings go through ToSByte, so they must fit in -128..127, or the conversion
			// throws.
			res.old_rating		        = System.Convert.ToSByte(data["old_rating"]);
			res.new_rating		        = System.Convert.ToSByte(data["new_rating"]);
			{
				// members follows the same pattern as jobs: it is left unassigned when the list is
				// absent or empty, and otherwise becomes one FriendUserInfo per element, in reply
				// order.
				var list = (System.Collections.IList)data["members"];
				if (list != null && list.Count > 0)
				{
					res.members = new FriendUserInfo[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.members[i] = new FriendUserInfo();
						var sub_data = (System.Collections.IDictionary)list[i];
						res.members[i].userid		            = System.Convert.ToInt32(sub_data["userid"]);
						res.members[i].name		                = (string)sub_data["name"];
						res.members[i].arthur_type		        = System.Convert.ToSByte(sub_data["arthur_type"]);
						res.members[i].is_burst		            = System.Convert.ToSByte(sub_data["is_burst"]);
						res.members[i].lv		                = System.Convert.ToInt32(sub_data["lv"]);
						res.members[i].deck_rank		        = System.Convert.ToSByte(sub_data["deck_rank"]);
						res.members[i].state		            = System.Convert.ToSByte(sub_data["state"]);
						res.members[i].leader_cardid		    = System.Convert.ToInt32(sub_data["leader_cardid"]);
						res.members[i].leader_card_lv		    = System.Convert.ToInt32(sub_data["leader_card_lv"]);
						res.members[i].leader_card_fame		    = System.Convert.ToInt32(sub_data["leader_card_fame"]);
						res.members[i].last_login_time		    = System.Convert.ToInt32(sub_data["last_login_time"]);
						res.members[i].comment		            = (string)sub_data["comment"];
						res.members[i].pvp_point		        = System.Convert.ToInt32(sub_data["pvp_point"]);
						res.members[i].is_first_matching		= System.Convert.ToSByte(sub_data["is_first_matching"]);
						res.members[i].is_rookie_bonus		    = System.Convert.ToSByte(sub_data["is_rookie_bonus"]);
						{
							// deck_honorids is rebuilt per member, so one member with no honor ids
							// leaves only that member's array unassigned.
							var l = (System.Collections.IList)sub_data["deck_honorids"];
							if (l != null && l.Count > 0)
							{
								res.members[i].deck_honorids = new int[l.Count];
								for (int k = 0; k < l.Count; k++)
								{
									res.members[i].deck_honorids[k] = System.Convert.ToInt32(l[k]);
								}
							}
						}
					}
				}
			}
			{
				// Each reward entry holds an outer type plus a nested "reward" object, and both
				// are read. A missing nested object makes the indexing on sub throw.
				var list = (System.Collections.IList)data["rewards"];
				if (list != null && list.Count > 0)
				{
					res.rewards = new TeamRaceRewardInfo[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.rewards[i] = new TeamRaceRewardInfo();
						var sub_data = (System.Collections.IDictionary)list[i];
						res.rewards[i].type		            = System.Convert.ToInt32(sub_data["type"]);
						{
							var sub = (System.Collections.IDictionary)sub_data["reward"];

							// The nested fields are written into res.rewards[i].reward, so a new
							// TeamRaceRewardInfo must already hold that inner object.
							res.rewards[i].reward.type		    = System.Convert.ToInt32(sub["type"]);
							res.rewards[i].reward.num		    = System.Convert.ToInt32(sub["num"]);
							res.rewards[i].reward.reward_typeid= System.Convert.ToInt32(sub["reward_typeid"]);
							// card_lv and card_fame use ToInt16, so values beyond -32768..32767
							// throw. card_love uses Int32.
							res.rewards[i].reward.card_lv		= System.Convert.ToInt16(sub["card_lv"]);
							res.rewards[i].reward.card_fame	    = System.Convert.ToInt16(sub["card_fame"]);
							res.rewards[i].reward.card_love	    = System.Convert.ToInt32(sub["card_love"]);
							{
								// card_skill_lv becomes a short array in list order. For example,
								// [1,3,2] gives { 1, 3, 2 }, and an empty or missing list leaves
								// the field as constructed.
								var l = (System.Collections.IList)sub["card_skill_lv"];
								if (l != null && l.Count > 0)
								{
									res.rewards[i].reward.card_skill_lv = new short[l.Count];
									for (int k = 0; k < l.Count; k++)
									{
										res.rewards[i].reward.card_skill_lv[k]= System.Convert.ToInt16(l[k]);
									}
								}
							}
						}
					}
				}
			}
				
			return onTeamRaceResult(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onTeamRaceResult(TeamRaceResultReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>チーム対抗戦結果</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int TeamRaceResultSend(TeamRaceResultSendData data)
		{
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.TEAMRACERESULT, TeamRaceResultReceive);
			}
			// floorid is the only field this request carries.
			param.Add("floorid", data.floorid);
			postData   = MiniJSON.Json.Serialize(param);

			return SendCall(postData, PROTO_METHOD_DEF.TEAMRACERESULT, TeamRaceResultReceive);
		}
	}
	///	<summary>コスチューム一覧取得</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int CostumeShowReceive(string str)
		{
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			CostumeShowReceiveData res = new CostumeShowReceiveData();
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onCostumeShow(res);
			}

			var data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(responseData);

			{
				// costumeids keeps the reply's order. For example, [3,7] becomes new int[] { 3, 7
				// }, while a missing or empty list leaves the field as constructed.
				var list = (System.Collections.IList)data["costumeids"];
				if (list != null && list.Count > 0)
				{
					res.costumeids = new int[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.costumeids[i] = System.Convert.ToInt32(list[i]);
					}
				}
			}
				
			return onCostumeShow(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onCostumeShow(CostumeShowReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>コスチューム一覧取得</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int CostumeShowSend(CostumeShowSendData data)
		{
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			// A null argument sends the serialized empty dictionary, while a non-null argument
			// takes the later path and sends an empty string. The two paths therefore post
			// different bodies, even though neither adds any field.
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.COSTUMESHOW, CostumeShowReceive);
			}
			postData   = string.Empty;

			return SendCall(postData, PROTO_METHOD_DEF.COSTUMESHOW, CostumeShowReceive);
		}
	}
	///	<summary>コスチューム選択</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int CostumeSetReceive(string str)
		{
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			CostumeSetReceiveData res = new CostumeSetReceiveData();
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onCostumeSet(res);
			}

			var data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(responseData);

			// The reply echoes both values set by CostumeSetSend, with arthur_type narrowed to
			// sbyte and costumeid kept as int.
			res.arthur_type		        = System.Convert.ToSByte(data["arthur_type"]);
			res.costumeid		        = System.Convert.ToInt32(data["costumeid"]);
				
			return onCostumeSet(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onCostumeSet(CostumeSetReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>コスチューム選択</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int CostumeSetSend(CostumeSetSendData data)
		{
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.COSTUMESET, CostumeSetReceive);
			}
			// Both fields are always added when data is non-null, whatever their values, since
			// nothing here checks them.
			param.Add("arthur_type", data.arthur_type);
			param.Add("costumeid", data.costumeid);
			postData   = MiniJSON.Json.Serialize(param);

			return SendCall(postData, PROTO_METHOD_DEF.COSTUMESET, CostumeSetReceive);
		}
	}
	///	<summary>アバターパーツ所持一覧</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int AvatarPartsShowReceive(string str)
		{
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			AvatarPartsShowReceiveData res = new AvatarPartsShowReceiveData();
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onAvatarPartsShow(res);
			}

			// This reply uses the digit strings "0", "1" and "2" as keys instead of field names.
			// The nested objects below do the same, so the position of each digit is what picks
			// the field.
			var data = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(responseData);

			{
				// Under key "0", each element is an object whose own "0" entry is the parts id.
				// For example, [{"0":12},{"0":15}] yields two AvatarPartsInfo entries with partsid
				// 12 and 15.
				var list = (System.Collections.IList)data["0"];
				if (list != null && list.Count > 0)
				{
					res.partsids = new AvatarPartsInfo[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.partsids[i] = new AvatarPartsInfo();
						var sub_data = (System.Collections.IDictionary)list[i];
						res.partsids[i].partsid		            = System.Convert.ToInt32(sub_data["0"]);
					}
				}
			}
			{
				// Under key "1", each deck object maps "0" to arthur_type, "1" to idx and "2" to
				// its list of part ids.
				var list = (System.Collections.IList)data["1"];
				if (list != null && list.Count > 0)
				{
					res.decks = new AvatarPartsDeckInfo[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.decks[i] = new AvatarPartsDeckInfo();
						var sub_data = (System.Collections.IDictionary)list[i];
						res.decks[i].arthur_type		        = System.Convert.ToSByte(sub_data["0"]);
						res.decks[i].idx		                = System.Convert.ToSByte(sub_data["1"]);
						{
							// If the inner list is empty or missing, this deck's avatar_partsids
							// is not assigned. The deck's arthur_type and idx are still filled in.
							var l = (System.Collections.IList)sub_data["2"];
							if (l != null && l.Count > 0)
							{
								res.decks[i].avatar_partsids = new int[l.Count];
								for (int k = 0; k < l.Count; k++)
								{
									res.decks[i].avatar_partsids[k] = System.Convert.ToInt32(l[k]);
								}
							}
						}
					}
				}
			}
			{
				// Under key "2", each avatar object maps "0" to costumeid and "1" to its list of
				// part ids, read the same way as the deck lists.
				var list = (System.Collections.IList)data["2"];
				if (list != null && list.Count > 0)
				{
					res.avatars = new AvatarInfo[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						res.avatars[i] = new AvatarInfo();
						var sub_data = (System.Collections.IDictionary)list[i];
						res.avatars[i].costumeid		        = System.Convert.ToInt32(sub_data["0"]);
						{
							var l = (System.Collections.IList)sub_data["1"];
							if (l != null && l.Count > 0)
							{
								res.avatars[i].avatar_partsids = new int[l.Count];
								for (int k = 0; k < l.Count; k++)
								{
									res.avatars[i].avatar_partsids[k] = System.Convert.ToInt32(l[k]);
								}
							}
						}
					}
				}
			}
				
			return onAvatarPartsShow(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onAvatarPartsShow(AvatarPartsShowReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>アバターパーツ所持一覧</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int AvatarPartsShowSend(AvatarPartsShowSendData data)
		{
			// As with CostumeShowSend, a null argument posts the serialized empty dictionary and a
			// non-null one posts an empty string.
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.AVATARPARTSSHOW, AvatarPartsShowReceive);
			}
			postData   = string.Empty;

			return SendCall(postData, PROTO_METHOD_DEF.AVATARPARTSSHOW, AvatarPartsShowReceive);
		}
	}
	///	<summary>アバターパーツデッキ登録</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int AvatarPartsDeckSetReceive(string str)
		{
			string[] words = str.Split('\n');

			string commonData  = words[0];
			string responseData= words.Length > 1 ? words[1] : string.Empty;
			string popupData   = words.Length > 2 ? words[2] : string.Empty;

			// res is never created, so the hook receives null both on failure and on success. Any
			// override must not dereference its argument, and the response line is never parsed.
			AvatarPartsDeckSetReceiveData res = null;
			if (CommonReceive(commonData) < 0 || PopupReceive(popupData) < 0 || responseData.Length == 0)
			{
				return onAvatarPartsDeckSet(res);
			}

				
			return onAvatarPartsDeckSet(res);
		}

		///	<summary>テンプレート</summary>
		protected virtual int onAvatarPartsDeckSet(AvatarPartsDeckSetReceiveData data)
		{
			return 0;
		}
	}
	///	<summary>アバターパーツデッキ登録</summary>
	public partial class ProtoGen
	{
		///	<summary>テンプレート</summary>
		public int AvatarPartsDeckSetSend(AvatarPartsDeckSetSendData data)
		{
			var param = new System.Collections.Generic.Dictionary<string, object>();

			string postData = null;
			if (data == null)
			{
				postData = MiniJSON.Json.Serialize(param);
				return SendCall(postData, PROTO_METHOD_DEF.AVATARPARTSDECKSET, AvatarPartsDeckSetReceive);
			}
			// A null or empty avatar_parts_decks array leaves the key out entirely, so the request
			// serializes as an empty object, the same body the null-argument branch sends.
			if (data.avatar_parts_decks != null && data.avatar_parts_decks.Length > 0)
			{
				var list = new System.Collections.Generic.List<object>(data.avatar_parts_decks.Length);
				// The list is added to param before it is filled, which works because the
				// dictionary holds a reference to the same list. Entries appended later still
				// appear when param is serialized.
				param.Add("avatar_parts_decks", list);
				for (int i = 0; i < data.avatar_parts_decks.Length; i++)
				{
					// Each deck becomes its own nested dictionary, added to the list before its
					// fields are set. For example, one deck with arthur_type 1, idx 0 and parts
					// [5,9] serializes as a single object holding those three members.
					var d = new System.Collections.Generic.Dictionary<string, object>();
					list.Add(d);
					d.Add("arthur_type", data.avatar_parts_decks[i].arthur_type);
					d.Add("idx", data.avatar_parts_decks[i].idx);
					// A deck with no part ids gets no avatar_partsids member at all, rather than
					// an empty array. Only arthur_type and idx are sent for it.
					if (data.avatar_parts_decks[i].avatar_partsids != null && data.avatar_parts_decks[i].avatar_partsids.Length > 0)
					{
						var l = new System.Collections.Generic.List<int>(data.avatar_parts_decks[i].avatar_partsids.Length);
						d.Add("avatar_partsids", l);
						for (int j = 0; j < data.avatar_parts_decks[i].avatar_partsids.Length; j++)
						{
							l.Add(data.avatar_parts_decks[i].avatar_partsids[j]);
						}
					}
				}
			}
			// Serialization happens only after every nested list and dictionary is complete, so
			// the posted text reflects all the decks added above.
			postData   = MiniJSON.Json.Serialize(param);

			return SendCall(postData, PROTO_METHOD_DEF.AVATARPARTSDECKSET, AvatarPartsDeckSetReceive);
		}
	}
}
