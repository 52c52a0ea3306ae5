/*
 * Handles the client side of several server calls for this partial ProtoGen class. Each XxxSend
 * method turns its request object into a MiniJSON string and passes it to SendCall along with a
 * method id and a delegate for the matching XxxReceive, so the reply is parsed by that receiver.
 * Each receiver splits the reply text into a common line, a JSON result line and a popup line. It
 * then runs CommonReceive and PopupReceive, fills a ReceiveData object when the result line can be
 * parsed, and hands it to an overridable onXxx hook whose int becomes the receiver's return value.
 * Every hook here returns 0, so a subclass overrides them to act on the data.
 */
namespace proto
{
	public partial class ProtoGen {
		/// <summary>
		/// Overridable hook for the HomeShow reply; the base version ignores rec and returns 0.
		/// </summary>
		protected virtual int onHomeShow(HomeShowReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//HomeShow---------------------------------

		public int HomeShowSend(HomeShowSendData send)
		{
			// The dictionary is only serialized when send is null, and then it yields an empty
			// JSON object.
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			// With a null request the payload is the serialized empty dictionary; a non-null
			// request is never read, and the payload becomes an empty string instead.
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				// SendCall's return value is passed straight back; the delegate binds
				// HomeShowReceive on this instance, so the reply is parsed there.
				return SendCall(encdata, proto.PROTO_METHOD_DEF.HOMESHOW, new ProtoRecvFunc(this.HomeShowReceive));
			}

			// The string sent on this path is empty, not an empty JSON object.
			encdata = string.Empty;
			return SendCall(encdata, proto.PROTO_METHOD_DEF.HOMESHOW, new ProtoRecvFunc(this.HomeShowReceive));
		}
                 
		/// <summary>
		/// Receiver bound by UserCreateSend; on every path that finishes it calls onUserCreate once
		/// and returns that call's value.
		/// </summary>
		public int UserCreateReceive(string recdata)
		{
			// A null recdata throws NullReferenceException here. Otherwise Split always gives at
			// least one element, so recarray[0] is safe.
			string[] recarray = recdata.Split('\n');
			string common = recarray[0];
			// Missing lines become empty strings. For example, "c\n{...}" gives a functionretstr
			// of "{...}" and an empty popup, and "c" alone gives both as empty.
			string functionretstr = ((recarray.Length > 1) ? recarray[1] : string.Empty);
			string popup = ((recarray.Length > 2) ? recarray[2] : string.Empty);
			// param is created before the checks, so the hook gets a non-null object even on the
			// early return, with its fields left at their constructor values.
			UserCreateReceiveData param = new UserCreateReceiveData();

			// || short-circuits: if CommonReceive returns a negative value, PopupReceive is not
			// called. A negative result from either, or an empty result line, skips all parsing.
			if(CommonReceive(common) < 0 || PopupReceive(popup) < 0 ||
					functionretstr.Length == 0)
				return onUserCreate(param);
			// The result line must hold a JSON object at the top level for this cast and the key
			// lookups that follow.
			System.Collections.IDictionary sc = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(functionretstr);
			// If the value under "user" is null, _child_user is null and the first field read
			// below throws NullReferenceException before the hook runs.
			System.Collections.IDictionary _child_user = (System.Collections.IDictionary)sc["user"];
			// Numbers go through Convert rather than casts because MiniJSON yields boxed long or
			// double values. Convert.ToInt32 throws OverflowException for values outside the int
			// range and turns a null value into 0.
			param.user.userid = System.Convert.ToInt32(_child_user["userid"]);
			param.user.name = (string)_child_user["name"];
			// ToSByte limits this field to -128..127; a larger value from the server throws
			// OverflowException instead of wrapping.
			param.user.active_arthur_type = System.Convert.ToSByte(_child_user["active_arthur_type"]);
			param.user.arthur_rank = System.Convert.ToInt32(_child_user["arthur_rank"]);
			param.user.lv = System.Convert.ToInt32(_child_user["lv"]);
			param.user.exp = System.Convert.ToInt32(_child_user["exp"]);
			param.user.now_lv_exp = System.Convert.ToInt32(_child_user["now_lv_exp"]);
			param.user.next_lv_exp = System.Convert.ToInt32(_child_user["next_lv_exp"]);
			param.user.fame = System.Convert.ToInt32(_child_user["fame"]);
			// Unique ids are read with ToInt64, so values above the int range survive; the plain
			// card id next to it is still 32-bit.
			param.user.leader_card_uniqid = System.Convert.ToInt64(_child_user["leader_card_uniqid"]);
			param.user.leader_cardid = System.Convert.ToInt32(_child_user["leader_cardid"]);
			// String fields use a direct cast: null stays null, and a non-string JSON value throws
			// InvalidCastException.
			param.user.comment = (string)_child_user["comment"];
			param.user.ap = System.Convert.ToInt32(_child_user["ap"]);
			param.user.ap_max = System.Convert.ToInt32(_child_user["ap_max"]);
			param.user.ap_next_sec = System.Convert.ToInt32(_child_user["ap_next_sec"]);
			param.user.ap_heal_sec = System.Convert.ToInt32(_child_user["ap_heal_sec"]);
			param.user.bp = System.Convert.ToInt32(_child_user["bp"]);
			param.user.bp_max = System.Convert.ToInt32(_child_user["bp_max"]);
			param.user.bp_next_sec = System.Convert.ToInt32(_child_user["bp_next_sec"]);
			param.user.bp_heal_sec = System.Convert.ToInt32(_child_user["bp_heal_sec"]);
			param.user.card_max_extend = System.Convert.ToInt32(_child_user["card_max_extend"]);
			param.user.card_num = System.Convert.ToInt32(_child_user["card_num"]);
			param.user.card_max = System.Convert.ToInt32(_child_user["card_max"]);
			param.user.card_extend_limit = System.Convert.ToInt32(_child_user["card_extend_limit"]);
			param.user.card_container_num = System.Convert.ToInt32(_child_user["card_container_num"]);
			param.user.card_container_max_extend = System.Convert.ToInt32(_child_user["card_container_max_extend"]);
			param.user.card_container_max = System.Convert.ToInt32(_child_user["card_container_max"]);
			param.user.card_container_extend_limit = System.Convert.ToInt32(_child_user["card_container_extend_limit"]);
			param.user.sphr_num = System.Convert.ToInt32(_child_user["sphr_num"]);
			param.user.sphr_max = System.Convert.ToInt32(_child_user["sphr_max"]);
			param.user.friend_max = System.Convert.ToInt32(_child_user["friend_max"]);
			param.user.friend_max_extend = System.Convert.ToInt32(_child_user["friend_max_extend"]);
			param.user.friend_extend_limit = System.Convert.ToInt32(_child_user["friend_extend_limit"]);
			param.user.gold = System.Convert.ToInt32(_child_user["gold"]);
			param.user.fp = System.Convert.ToInt32(_child_user["fp"]);
			param.user.coin = System.Convert.ToInt32(_child_user["coin"]);
			param.user.coin_free = System.Convert.ToInt32(_child_user["coin_free"]);
			// enter_state and navi_type share the sbyte range rule described above.
			param.user.enter_state = System.Convert.ToSByte(_child_user["enter_state"]);
			param.user.navi_type = System.Convert.ToSByte(_child_user["navi_type"]);
			param.user.inviteid = (string)_child_user["inviteid"];
			// jobs is optional. When the list is null or empty, param.user.jobs is not assigned
			// and keeps its constructor value; otherwise an array of the same length is filled in
			// list order.
			System.Collections.IList _child_user_jobs = (System.Collections.IList)_child_user["jobs"];
			if(_child_user_jobs != null && _child_user_jobs.Count > 0){
				param.user.jobs = new JobInfo[_child_user_jobs.Count];
				for(int cnt_user_jobs = 0; cnt_user_jobs < _child_user_jobs.Count; cnt_user_jobs++){
					param.user.jobs[cnt_user_jobs] = new JobInfo();
					// Each element must be a JSON object; its four stat fields follow the same
					// conversion rules as the user fields.
					System.Collections.IDictionary _child_user_jobs_1 = (System.Collections.IDictionary)_child_user_jobs[cnt_user_jobs];
					param.user.jobs[cnt_user_jobs].hp = System.Convert.ToInt32(_child_user_jobs_1["hp"]);
					param.user.jobs[cnt_user_jobs].atkp = System.Convert.ToInt32(_child_user_jobs_1["atkp"]);
					param.user.jobs[cnt_user_jobs].intp = System.Convert.ToInt32(_child_user_jobs_1["intp"]);
					param.user.jobs[cnt_user_jobs].mndp = System.Convert.ToInt32(_child_user_jobs_1["mndp"]);
				}
			}
			param.user.deck_max_per_arthur = System.Convert.ToInt32(_child_user["deck_max_per_arthur"]);
			param.user.tag_name = (string)_child_user["tag_name"];
			param.user.support_deck_set_card_num = System.Convert.ToInt32(_child_user["support_deck_set_card_num"]);
			param.user.bridgeid = (string)_child_user["bridgeid"];
			param.user.buddy_num = System.Convert.ToInt32(_child_user["buddy_num"]);
			param.user.buddy_max = System.Convert.ToInt32(_child_user["buddy_max"]);
			// push_option sits next to user at the top level, not inside it, and param.push_option
			// must already exist for this write to work.
			System.Collections.IDictionary _child_push_option = (System.Collections.IDictionary)sc["push_option"];
			param.push_option.enable_flag = System.Convert.ToInt32(_child_push_option["enable_flag"]);
			// Reached only after every field has parsed; any conversion or cast exception above
			// leaves the method before the hook is called.
			return onUserCreate(param);
		}
		/// <summary>
		/// The base hook ignores rec and returns 0; overriding it is the way to get the parsed user
		/// data.
		/// </summary>
		protected virtual int onUserCreate(UserCreateReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//UserCreate---------------------------------

		public int UserCreateSend(UserCreateSendData send)
		{
			// Keys added below become the JSON member names, so the payload is an object with
			// members name and arthur_type holding the two request values.
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			// A null request is still sent, with an empty JSON object as the payload.
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				return SendCall(encdata, proto.PROTO_METHOD_DEF.USERCREATE, new ProtoRecvFunc(this.UserCreateReceive));
			}
			// Dictionary.Add throws on a duplicate key, so each key must be added only once.
			data.Add("name", send.name);
			data.Add("arthur_type", send.arthur_type);
			encdata = MiniJSON.Json.Serialize(data);
			return SendCall(encdata, proto.PROTO_METHOD_DEF.USERCREATE, new ProtoRecvFunc(this.UserCreateReceive));
		}
                 
		/// <summary>
		/// Receiver for UserSetName; no field of the reply's result line is read.
		/// </summary>
		public int UserSetNameReceive(string recdata)
		{
			string[] recarray = recdata.Split('\n');
			string common = recarray[0];
			string functionretstr = ((recarray.Length > 1) ? recarray[1] : string.Empty);
			string popup = ((recarray.Length > 2) ? recarray[2] : string.Empty);
			// param stays null on every path, so onUserSetName always receives null.
			UserSetNameReceiveData param = null;

			// CommonReceive and PopupReceive still run here, in that order and with the same
			// short-circuit rule, before the hook is called.
			if(CommonReceive(common) < 0 || PopupReceive(popup) < 0 ||
					functionretstr.Length == 0)
				return onUserSetName(param);
			return onUserSetName(param);
		}
		/// <summary>
		/// Base hook for UserSetName; it returns 0 and gets a null argument from the receiver.
		/// </summary>
		protected virtual int onUserSetName(UserSetNameReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//UserSetName---------------------------------

		public int UserSetNameSend(UserSetNameSendData send)
		{
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				return SendCall(encdata, proto.PROTO_METHOD_DEF.USERSETNAME, new ProtoRecvFunc(this.UserSetNameReceive));
			}
			// The only request field is name; it is sent under the key "name".
			data.Add("name", send.name);
			encdata = MiniJSON.Json.Serialize(data);
			return SendCall(encdata, proto.PROTO_METHOD_DEF.USERSETNAME, new ProtoRecvFunc(this.UserSetNameReceive));
		}
                 
		/// <summary>
		/// Receiver for UserSetComment; like UserSetNameReceive, it passes null to its hook after
		/// the common and popup checks.
		/// </summary>
		public int UserSetCommentReceive(string recdata)
		{
			string[] recarray = recdata.Split('\n');
			string common = recarray[0];
			string functionretstr = ((recarray.Length > 1) ? recarray[1] : string.Empty);
			string popup = ((recarray.Length > 2) ? recarray[2] : string.Empty);
			UserSetCommentReceiveData param = null;

			if(CommonReceive(common) < 0 || PopupReceive(popup) < 0 ||
					functionretstr.Length == 0)
				return onUserSetComment(param);
			return onUserSetComment(param);
		}
		/// <summary>
		/// Base hook for UserSetComment; it returns 0.
		/// </summary>
		protected virtual int onUserSetComment(UserSetCommentReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//UserSetComment---------------------------------

		public int UserSetCommentSend(UserSetCommentSendData send)
		{
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				return SendCall(encdata, proto.PROTO_METHOD_DEF.USERSETCOMMENT, new ProtoRecvFunc(this.UserSetCommentReceive));
			}
			// The comment text is sent under the key "comment"; a null comment is still added as a
			// key with a null value.
			data.Add("comment", send.comment);
			encdata = MiniJSON.Json.Serialize(data);
			return SendCall(encdata, proto.PROTO_METHOD_DEF.USERSETCOMMENT, new ProtoRecvFunc(this.UserSetCommentReceive));
		}
                 
		/// <summary>
		/// Receiver for NaviSelect; it reads no fields and always hands null to onNaviSelect.
		/// </summary>
		public int NaviSelectReceive(string recdata)
		{
			string[] recarray = recdata.Split('\n');
			string common = recarray[0];
			string functionretstr = ((recarray.Length > 1) ? recarray[1] : string.Empty);
			string popup = ((recarray.Length > 2) ? recarray[2] : string.Empty);
			NaviSelectReceiveData param = null;

			if(CommonReceive(common) < 0 || PopupReceive(popup) < 0 ||
					functionretstr.Length == 0)
				return onNaviSelect(param);
			return onNaviSelect(param);
		}
		/// <summary>
		/// Base hook for NaviSelect; it returns 0.
		/// </summary>
		protected virtual int onNaviSelect(NaviSelectReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//NaviSelect---------------------------------

		public int NaviSelectSend(NaviSelectSendData send)
		{
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				return SendCall(encdata, proto.PROTO_METHOD_DEF.NAVISELECT, new ProtoRecvFunc(this.NaviSelectReceive));
			}
			// navi_type is the only request field; the reply's copy of it is read into the user
			// data in UserCreateReceive.
			data.Add("navi_type", send.navi_type);
			encdata = MiniJSON.Json.Serialize(data);
			return SendCall(encdata, proto.PROTO_METHOD_DEF.NAVISELECT, new ProtoRecvFunc(this.NaviSelectReceive));
		}
                 
		/// <summary>
		/// Receiver for CardShow. It reads five optional lists (cards, stack_cards, decks, avatars,
		/// support_slots) and one top-level integer from the result object.
		/// </summary>
		public int CardShowReceive(string recdata)
		{
			string[] recarray = recdata.Split('\n');
			string common = recarray[0];
			string functionretstr = ((recarray.Length > 1) ? recarray[1] : string.Empty);
			string popup = ((recarray.Length > 2) ? recarray[2] : string.Empty);
			// As in UserCreateReceive, a non-null param with constructor values reaches the hook
			// when the checks fail or the result line is empty.
			CardShowReceiveData param = new CardShowReceiveData();

			if(CommonReceive(common) < 0 || PopupReceive(popup) < 0 ||
					functionretstr.Length == 0)
				return onCardShow(param);
			System.Collections.IDictionary sc = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(functionretstr);
			// Each list below follows one rule: when it is null or empty, its array on param is
			// not assigned; otherwise an array of equal length is built, keeping element order.
			System.Collections.IList _child_cards = (System.Collections.IList)sc["cards"];
			if(_child_cards != null && _child_cards.Count > 0){
				param.cards = new CardInfo[_child_cards.Count];
				for(int cnt_cards = 0; cnt_cards < _child_cards.Count; cnt_cards++){
					param.cards[cnt_cards] = new CardInfo();
					// Each card entry must be a JSON object; a non-object element throws
					// InvalidCastException here.
					System.Collections.IDictionary _child_cards_1 = (System.Collections.IDictionary)_child_cards[cnt_cards];
					param.cards[cnt_cards].uniqid = System.Convert.ToInt64(_child_cards_1["uniqid"]);
					param.cards[cnt_cards].cardid = System.Convert.ToInt32(_child_cards_1["cardid"]);
					param.cards[cnt_cards].lv = System.Convert.ToInt32(_child_cards_1["lv"]);
					param.cards[cnt_cards].lv_max = System.Convert.ToInt32(_child_cards_1["lv_max"]);
					param.cards[cnt_cards].exp = System.Convert.ToInt32(_child_cards_1["exp"]);
					param.cards[cnt_cards].love = System.Convert.ToInt32(_child_cards_1["love"]);
					// skill_lv is a nested list of bare numbers, each narrowed with ToInt16, so
					// values must fit -32768..32767 or OverflowException is thrown.
					System.Collections.IList _child_cards_1_skill_lv = (System.Collections.IList)_child_cards_1["skill_lv"];
					if(_child_cards_1_skill_lv != null && _child_cards_1_skill_lv.Count > 0){
						param.cards[cnt_cards].skill_lv = new System.Int16[_child_cards_1_skill_lv.Count];
						// cnt_time is declared anew in each inner loop, so reusing the name does
						// not carry a value between lists.
						for (int cnt_time = 0; cnt_time < _child_cards_1_skill_lv.Count; cnt_time++){
							param.cards[cnt_cards].skill_lv[cnt_time] = System.Convert.ToInt16(_child_cards_1_skill_lv[cnt_time]);
						}
					}
					param.cards[cnt_cards].hp = System.Convert.ToInt32(_child_cards_1["hp"]);
					param.cards[cnt_cards].atkp = System.Convert.ToInt32(_child_cards_1["atkp"]);
					param.cards[cnt_cards].intp = System.Convert.ToInt32(_child_cards_1["intp"]);
					param.cards[cnt_cards].mndp = System.Convert.ToInt32(_child_cards_1["mndp"]);
					param.cards[cnt_cards].next_lv_exp = System.Convert.ToInt32(_child_cards_1["next_lv_exp"]);
					param.cards[cnt_cards].now_lv_exp = System.Convert.ToInt32(_child_cards_1["now_lv_exp"]);
					param.cards[cnt_cards].add_exp = System.Convert.ToInt32(_child_cards_1["add_exp"]);
					param.cards[cnt_cards].base_add_price = System.Convert.ToInt32(_child_cards_1["base_add_price"]);
					// is_lock is stored as an sbyte and so has the -128..127 range.
					param.cards[cnt_cards].is_lock = System.Convert.ToSByte(_child_cards_1["is_lock"]);
					// create_time is read as a 32-bit int; a value past Int32.MaxValue throws
					// OverflowException.
					param.cards[cnt_cards].create_time = System.Convert.ToInt32(_child_cards_1["create_time"]);
					param.cards[cnt_cards].fame = System.Convert.ToInt32(_child_cards_1["fame"]);
					param.cards[cnt_cards].slot = System.Convert.ToInt32(_child_cards_1["slot"]);
					// Passive entries are read for hp and atkp only; any other keys in them are
					// ignored.
					System.Collections.IList _child_cards_1_passive = (System.Collections.IList)_child_cards_1["passive"];
					if(_child_cards_1_passive != null && _child_cards_1_passive.Count > 0){
						param.cards[cnt_cards].passive = new PassiveInfo[_child_cards_1_passive.Count];
						for(int cnt_passive = 0; cnt_passive < _child_cards_1_passive.Count; cnt_passive++){
							param.cards[cnt_cards].passive[cnt_passive] = new PassiveInfo();
							System.Collections.IDictionary _child_cards_1_passive_1 = (System.Collections.IDictionary)_child_cards_1_passive[cnt_passive];
							param.cards[cnt_cards].passive[cnt_passive].hp = System.Convert.ToInt32(_child_cards_1_passive_1["hp"]);
							param.cards[cnt_cards].passive[cnt_passive].atkp = System.Convert.ToInt32(_child_cards_1_passive_1["atkp"]);
						}
					}
				}
			}
			// Stacked cards have no uniqid; each entry is keyed by cardid with a count in num.
			System.Collections.IList _child_stack_cards = (System.Collections.IList)sc["stack_cards"];
			if(_child_stack_cards != null && _child_stack_cards.Count > 0){
				param.stack_cards = new CardStackInfo[_child_stack_cards.Count];
				for(int cnt_stack_cards = 0; cnt_stack_cards < _child_stack_cards.Count; cnt_stack_cards++){
					param.stack_cards[cnt_stack_cards] = new CardStackInfo();
					System.Collections.IDictionary _child_stack_cards_1 = (System.Collections.IDictionary)_child_stack_cards[cnt_stack_cards];
					param.stack_cards[cnt_stack_cards].cardid = System.Convert.ToInt32(_child_stack_cards_1["cardid"]);
					param.stack_cards[cnt_stack_cards].num = System.Convert.ToInt32(_child_stack_cards_1["num"]);
					param.stack_cards[cnt_stack_cards].hp = System.Convert.ToInt32(_child_stack_cards_1["hp"]);
					param.stack_cards[cnt_stack_cards].atkp = System.Convert.ToInt32(_child_stack_cards_1["atkp"]);
					param.stack_cards[cnt_stack_cards].intp = System.Convert.ToInt32(_child_stack_cards_1["intp"]);
					param.stack_cards[cnt_stack_cards].mndp = System.Convert.ToInt32(_child_stack_cards_1["mndp"]);
					param.stack_cards[cnt_stack_cards].add_exp = System.Convert.ToInt32(_child_stack_cards_1["add_exp"]);
					param.stack_cards[cnt_stack_cards].base_add_price = System.Convert.ToInt32(_child_stack_cards_1["base_add_price"]);
				}
			}
			// Each deck reads four sbyte fields, four id lists, a name and three sbyte flags.
			System.Collections.IList _child_decks = (System.Collections.IList)sc["decks"];
			if(_child_decks != null && _child_decks.Count > 0){
				param.decks = new DeckInfo[_child_decks.Count];
				for(int cnt_decks = 0; cnt_decks < _child_decks.Count; cnt_decks++){
					param.decks[cnt_decks] = new DeckInfo();
					System.Collections.IDictionary _child_decks_1 = (System.Collections.IDictionary)_child_decks[cnt_decks];
					param.decks[cnt_decks].arthur_type = System.Convert.ToSByte(_child_decks_1["arthur_type"]);
					// idx, job_type and leader_card_idx must each fit in an sbyte.
					param.decks[cnt_decks].idx = System.Convert.ToSByte(_child_decks_1["idx"]);
					param.decks[cnt_decks].job_type = System.Convert.ToSByte(_child_decks_1["job_type"]);
					param.decks[cnt_decks].leader_card_idx = System.Convert.ToSByte(_child_decks_1["leader_card_idx"]);
					// The four id lists of a deck are parsed the same way into Int64 arrays; each
					// one is left unassigned when missing or empty.
					System.Collections.IList _child_decks_1_card_uniqid = (System.Collections.IList)_child_decks_1["card_uniqid"];
					if(_child_decks_1_card_uniqid != null && _child_decks_1_card_uniqid.Count > 0){
						param.decks[cnt_decks].card_uniqid = new System.Int64[_child_decks_1_card_uniqid.Count];
						for (int cnt_time = 0; cnt_time < _child_decks_1_card_uniqid.Count; cnt_time++){
							param.decks[cnt_decks].card_uniqid[cnt_time] = System.Convert.ToInt64(_child_decks_1_card_uniqid[cnt_time]);
						}
					}
					System.Collections.IList _child_decks_1_support_card_uniqid = (System.Collections.IList)_child_decks_1["support_card_uniqid"];
					if(_child_decks_1_support_card_uniqid != null && _child_decks_1_support_card_uniqid.Count > 0){
						param.decks[cnt_decks].support_card_uniqid = new System.Int64[_child_decks_1_support_card_uniqid.Count];
						for (int cnt_time = 0; cnt_time < _child_decks_1_support_card_uniqid.Count; cnt_time++){
							param.decks[cnt_decks].support_card_uniqid[cnt_time] = System.Convert.ToInt64(_child_decks_1_support_card_uniqid[cnt_time]);
						}
					}
					System.Collections.IList _child_decks_1_sphr_uniqid = (System.Collections.IList)_child_decks_1["sphr_uniqid"];
					if(_child_decks_1_sphr_uniqid != null && _child_decks_1_sphr_uniqid.Count > 0){
						param.decks[cnt_decks].sphr_uniqid = new System.Int64[_child_decks_1_sphr_uniqid.Count];
						for (int cnt_time = 0; cnt_time < _child_decks_1_sphr_uniqid.Count; cnt_time++){
							param.decks[cnt_decks].sphr_uniqid[cnt_time] = System.Convert.ToInt64(_child_decks_1_sphr_uniqid[cnt_time]);
						}
					}
					System.Collections.IList _child_decks_1_buddy_uniqid = (System.Collections.IList)_child_decks_1["buddy_uniqid"];
					if(_child_decks_1_buddy_uniqid != null && _child_decks_1_buddy_uniqid.Count > 0){
						param.decks[cnt_decks].buddy_uniqid = new System.Int64[_child_decks_1_buddy_uniqid.Count];
						for (int cnt_time = 0; cnt_time < _child_decks_1_buddy_uniqid.Count; cnt_time++){
							param.decks[cnt_decks].buddy_uniqid[cnt_time] = System.Convert.ToInt64(_child_decks_1_buddy_uniqid[cnt_time]);
						}
					}
					param.decks[cnt_decks].name = (string)_child_decks_1["name"];
					param.decks[cnt_decks].is_active = System.Convert.ToSByte(_child_decks_1["is_active"]);
					param.decks[cnt_decks].is_rental = System.Convert.ToSByte(_child_decks_1["is_rental"]);
					param.decks[cnt_decks].deck_rank = System.Convert.ToSByte(_child_decks_1["deck_rank"]);
				}
			}
			// Avatars carry a costume id and an optional list of 32-bit part ids.
			System.Collections.IList _child_avatars = (System.Collections.IList)sc["avatars"];
			if(_child_avatars != null && _child_avatars.Count > 0){
				param.avatars = new AvatarInfo[_child_avatars.Count];
				for(int cnt_avatars = 0; cnt_avatars < _child_avatars.Count; cnt_avatars++){
					param.avatars[cnt_avatars] = new AvatarInfo();
					System.Collections.IDictionary _child_avatars_1 = (System.Collections.IDictionary)_child_avatars[cnt_avatars];
					param.avatars[cnt_avatars].costumeid = System.Convert.ToInt32(_child_avatars_1["costumeid"]);
					System.Collections.IList _child_avatars_1_avatar_partsids = (System.Collections.IList)_child_avatars_1["avatar_partsids"];
					if(_child_avatars_1_avatar_partsids != null && _child_avatars_1_avatar_partsids.Count > 0){
						param.avatars[cnt_avatars].avatar_partsids = new System.Int32[_child_avatars_1_avatar_partsids.Count];
						for (int cnt_time = 0; cnt_time < _child_avatars_1_avatar_partsids.Count; cnt_time++){
							param.avatars[cnt_avatars].avatar_partsids[cnt_time] = System.Convert.ToInt32(_child_avatars_1_avatar_partsids[cnt_time]);
						}
					}
				}
			}
			// One slot entry per arthur_type, with the unlocked count as an sbyte.
			System.Collections.IList _child_support_slots = (System.Collections.IList)sc["support_slots"];
			if(_child_support_slots != null && _child_support_slots.Count > 0){
				param.support_slots = new SupportCardSlotInfo[_child_support_slots.Count];
				for(int cnt_support_slots = 0; cnt_support_slots < _child_support_slots.Count; cnt_support_slots++){
					param.support_slots[cnt_support_slots] = new SupportCardSlotInfo();
					System.Collections.IDictionary _child_support_slots_1 = (System.Collections.IDictionary)_child_support_slots[cnt_support_slots];
					param.support_slots[cnt_support_slots].arthur_type = System.Convert.ToSByte(_child_support_slots_1["arthur_type"]);
					param.support_slots[cnt_support_slots].unlock_slot_num = System.Convert.ToSByte(_child_support_slots_1["unlock_slot_num"]);
				}
			}
			// card_collection_num is read from the top level after all lists; a null value there
			// converts to 0.
			param.card_collection_num = System.Convert.ToInt32(sc["card_collection_num"]);
			// All five lists and the count have been filled at this point; the hook's return value
			// is this method's result.
			return onCardShow(param);
		}
		/// <summary>
		/// Base hook for CardShow; it returns 0 and leaves the parsed data unused.
		/// </summary>
		protected virtual int onCardShow(CardShowReceiveData rec){return 0;}
		//protocol功能里没有共通返回值，所以不需要使用供通catch block

		//CardShow---------------------------------

		public int CardShowSend(CardShowSendData send)
		{
			// Same shape as HomeShowSend: a null request sends an empty JSON object, while any
			// other request sends an empty string.
			System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
			string encdata = null;
			if (send == null){
				encdata = MiniJSON.Json.Serialize(data);
				return SendCall(encdata, proto.PROTO_METHOD_DEF.CARDSHOW, new ProtoRecvFunc(this.CardShowReceive));
			}

			// The request object is not read, so its contents have no effect on the payload.
			encdata = string.Empty;
			// The reply to this call is routed to CardShowReceive on this instance.
			return SendCall(encdata, proto.PROTO_METHOD_DEF.CARDSHOW, new ProtoRecvFunc(this.CardShowReceive));
		}
	}
}
