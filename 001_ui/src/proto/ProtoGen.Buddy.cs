/*
 * Builds JSON requests for buddy fusion, evolution, sale, lock and unlock, and for purchase checks
 * and the store product list, and decodes the server's replies into typed result objects. Every
 * Send method ends in SendCall with a PROTO_METHOD_DEF constant and a ProtoRecvFunc that wraps the
 * matching Receive method, so that method parses the reply. Each Receive method splits the raw
 * packet at newlines into protocol info, JSON body and popup info, then checks them with
 * CommonReceive and PopupReceive. Except for the lock and unlock replies, it then maps the JSON
 * into its data object and passes that object to a protected virtual on-hook. Each hook returns 0
 * here and can be overridden, and the Receive method returns whatever the hook returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// ぷろとこるのためのソース
// ProtoMethod.cs
namespace proto
{
	//Buddy 강화
	public partial class ProtoGen
	{	// BuddyFusionReceive
		/// <summary>
		/// Parses a buddy fusion reply and, on every path that does not throw, ends by calling
		/// onBuddyFusion. The hook gets a blank BuddyFusionReceiveData when the check fails and the
		/// filled one otherwise, and its return value is passed straight back.
		/// </summary>
		public int BuddyFusionReceive(string packetString)
		{
			// Example: "head\n{...}\npop" splits into three parts, while a packet with no newline
			// yields one part, which leaves packetData and popupInfo empty. The JSON body must
			// hold no newline of its own, or its tail would be read as popup info.
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			var res = new BuddyFusionReceiveData();
			// || short-circuits left to right, so PopupReceive runs only when CommonReceive is
			// non-negative, and the empty-body test comes last. Any failure still notifies the
			// game, with a result whose fields keep their constructor defaults.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onBuddyFusion(res);
			}
			// step3. JSON 데이터를 딕셔너리로 바꿔서 클래스에 매핑한다.
			IDictionary _jsonTree = (IDictionary)MiniJSON.Json.Deserialize(packetData);
			// MiniJSON yields long for integers and double for fractions. Convert.ToInt32 throws
			// OverflowException outside the Int32 range and rounds doubles to the nearest even
			// integer (2.5 gives 2). A key missing from the object reads as null through
			// IDictionary, and Convert turns that null into 0.
			res.success_type = System.Convert.ToInt32(_jsonTree["success_type"]);
			// 대상 버디의 정보.
			IDictionary _base_buddy = (IDictionary)_jsonTree["base_buddy"];
			// base_buddy is written into rather than created here, so this relies on
			// BuddyFusionReceiveData supplying it. If the JSON has no base_buddy object,
			// _base_buddy is null and this lookup throws NullReferenceException.
			res.base_buddy.uniqid = System.Convert.ToInt64(_base_buddy["uniqid"]);
			res.base_buddy.buddyid = System.Convert.ToInt32(_base_buddy["buddyid"]);
			res.base_buddy.lv = System.Convert.ToInt32(_base_buddy["lv"]);
			res.base_buddy.exp = System.Convert.ToInt32(_base_buddy["exp"]);
			res.base_buddy.next_lv_exp = System.Convert.ToInt32(_base_buddy["next_lv_exp"]);
			res.base_buddy.now_lv_exp = System.Convert.ToInt32(_base_buddy["now_lv_exp"]);
			res.base_buddy.add_exp = System.Convert.ToInt32(_base_buddy["add_exp"]);
			res.base_buddy.base_add_price = System.Convert.ToInt32(_base_buddy["base_add_price"]);
			// ToSByte accepts only -128 to 127 and throws OverflowException outside that range, so
			// flags such as is_lock must stay small.
			res.base_buddy.is_lock = System.Convert.ToSByte(_base_buddy["is_lock"]);
			res.base_buddy.create_time = System.Convert.ToInt32(_base_buddy["create_time"]);
			// 소유 골드.
			res.gold = System.Convert.ToInt32(_jsonTree["gold"]);
			// 버디의 보유량.
			res.buddy_num = System.Convert.ToInt32(_jsonTree["buddy_num"]);
			// 덱 정보.
			IList _arrayOfdecks = (IList)_jsonTree["decks"];
			// A missing or empty decks list leaves res.decks as the constructor set it instead of
			// making a zero-length array, so readers must handle both cases. Otherwise one
			// DeckInfo is built per element, in the same order.
			if (null != _arrayOfdecks && _arrayOfdecks.Count > 0) {
				res.decks = new DeckInfo[_arrayOfdecks.Count];
				for (int i=0; i<_arrayOfdecks.Count; ++i) {
					res.decks[i] = new DeckInfo();
					// Each element must be a JSON object; a number or string in the list makes
					// this cast throw InvalidCastException.
					IDictionary _item = (IDictionary)_arrayOfdecks[i];
					res.decks[i].arthur_type = System.Convert.ToSByte(_item["arthur_type"]);
					res.decks[i].idx = System.Convert.ToSByte(_item["idx"]);
					res.decks[i].job_type = System.Convert.ToSByte(_item["job_type"]);
					res.decks[i].leader_card_idx = System.Convert.ToSByte(_item["leader_card_idx"]);
					// The four id lists below follow one pattern. An absent or empty list leaves
					// the DeckInfo field untouched; otherwise each element is converted to Int64
					// at the same index, so [5,7] becomes card_uniqid {5,7}.
					IList _arrayOf_card_uniqid = (IList)_item["card_uniqid"];
					if (null != _arrayOf_card_uniqid && _arrayOf_card_uniqid.Count > 0) {
						res.decks[i].card_uniqid = new Int64[_arrayOf_card_uniqid.Count];
						for (int z=0; z<_arrayOf_card_uniqid.Count; ++z) res.decks[i].card_uniqid[z] = System.Convert.ToInt64(_arrayOf_card_uniqid[z]);
					}
					IList _arrayOf_support_card_uniqid = (IList)_item["support_card_uniqid"];
					if (null != _arrayOf_support_card_uniqid && _arrayOf_support_card_uniqid.Count > 0) {
						res.decks[i].support_card_uniqid = new Int64[_arrayOf_support_card_uniqid.Count];
						for (int z=0; z<_arrayOf_support_card_uniqid.Count; ++z) res.decks[i].support_card_uniqid[z] = System.Convert.ToInt64(_arrayOf_support_card_uniqid[z]);
					}
					IList _arrayOf_sphr_uniqid = (IList)_item["sphr_uniqid"];
					if (null != _arrayOf_sphr_uniqid && _arrayOf_sphr_uniqid.Count > 0) {
						res.decks[i].sphr_uniqid = new Int64[_arrayOf_sphr_uniqid.Count];
						for (int z=0; z<_arrayOf_sphr_uniqid.Count; ++z) res.decks[i].sphr_uniqid[z] = System.Convert.ToInt64(_arrayOf_sphr_uniqid[z]);
					}
					IList _arrayOf_buddy_uniqid = (IList)_item["buddy_uniqid"];
					if (null != _arrayOf_buddy_uniqid && _arrayOf_buddy_uniqid.Count > 0) {
						res.decks[i].buddy_uniqid = new Int64[_arrayOf_buddy_uniqid.Count];
						for (int z=0; z<_arrayOf_buddy_uniqid.Count; ++z) res.decks[i].buddy_uniqid[z] = System.Convert.ToInt64(_arrayOf_buddy_uniqid[z]);
					}
					// This is a direct cast, not Convert: null stays null, but a non-string value
					// such as a number throws InvalidCastException.
					res.decks[i].name = (string)_item["name"];
					res.decks[i].is_active = System.Convert.ToSByte(_item["is_active"]);
					res.decks[i].is_rental = System.Convert.ToSByte(_item["is_rental"]);
					res.decks[i].deck_rank = System.Convert.ToSByte(_item["deck_rank"]);
				}
			}
			// 되돌려 줄 버디 리스트.
			IList _arrayOfback_buddy_uniqids = (IList)_jsonTree["back_buddy_uniqids"];
			// back_buddy_uniqids is a flat list of ids, each converted to Int64. As with decks, an
			// absent or empty list leaves the field unset.
			if (null != _arrayOfback_buddy_uniqids && _arrayOfback_buddy_uniqids.Count > 0) {
				res.back_buddy_uniqids = new Int64[_arrayOfback_buddy_uniqids.Count];
				for (int i=0; i<_arrayOfback_buddy_uniqids.Count; ++i) res.back_buddy_uniqids[i] = System.Convert.ToInt64(_arrayOfback_buddy_uniqids[i]);
			}
			// 되돌려줄 카드 스택 리스트.
			IList _arrayOfback_stack_cards = (IList)_jsonTree["back_stack_cards"];
			if (null != _arrayOfback_stack_cards && _arrayOfback_stack_cards.Count > 0) {
				// One CardStackInfo is built per element. Every counter is read with ToInt32, so a
				// missing key inside an element becomes 0 rather than failing.
				res.back_stack_cards = new CardStackInfo[_arrayOfback_stack_cards.Count];
				for (int i=0; i<_arrayOfback_stack_cards.Count; ++i) {
					res.back_stack_cards[i] = new CardStackInfo();
					IDictionary _item = (IDictionary)_arrayOfback_stack_cards[i];
					res.back_stack_cards[i].cardid = System.Convert.ToInt32(_item["cardid"]);
					res.back_stack_cards[i].num = System.Convert.ToInt32(_item["num"]);
					res.back_stack_cards[i].hp = System.Convert.ToInt32(_item["hp"]);
					res.back_stack_cards[i].atkp = System.Convert.ToInt32(_item["atkp"]);
					res.back_stack_cards[i].intp = System.Convert.ToInt32(_item["intp"]);
					res.back_stack_cards[i].mndp = System.Convert.ToInt32(_item["mndp"]);
					res.back_stack_cards[i].add_exp = System.Convert.ToInt32(_item["add_exp"]);
					res.back_stack_cards[i].base_add_price = System.Convert.ToInt32(_item["base_add_price"]);
				}
			}
			// step4. 게임에 결과를 알림.
			return onBuddyFusion(res);
		}
		/// <summary>
		/// Receives every BuddyFusionReceive result, including the blank one from a failed check.
		/// This base version ignores it and returns 0, which becomes BuddyFusionReceive's return
		/// value.
		/// </summary>
		protected virtual int onBuddyFusion(BuddyFusionReceiveData recvData) {
			return 0;
		}

		// BuddyFusionSend
		public int BuddyFusionSend(BuddyFusionSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			// A null request still reaches the server as the JSON text {} under the same protocol
			// constant and callback, so its reply goes through the same parser as a normal send.
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				// The ProtoRecvFunc delegate wraps BuddyFusionReceive, which pairs this request
				// with its reply parser; SendCall's result is returned unchanged.
				return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYFUSION, new ProtoGen.ProtoRecvFunc(BuddyFusionReceive));
			}
			
			// step. 전송 데이터 딕셔너리를 채운다.
			// step. 강화 대상 버디의 고유아이디.
			_jsonTree.Add("base_uniqid", snd.base_uniqid);
			// step. 재료 목록.
			if (null!=snd.add_inputs && snd.add_inputs.Length>0) {
				// Each material becomes a dictionary of input_type, id and num inside one list. If
				// add_inputs is null or empty the key is left out entirely, so the server sees no
				// add_inputs field rather than an empty array.
				var _arryOfAdd_inputs = new List<object>(snd.add_inputs.Length);
				_jsonTree.Add("add_inputs", _arryOfAdd_inputs);
				for (int z=0; z<snd.add_inputs.Length; ++z){
					var _item = new Dictionary<string, object>();
					// The item joins the list before it is filled. This works because the list
					// holds the dictionary by reference and serialization happens only after the
					// loop.
					_arryOfAdd_inputs.Add(_item);
					_item.Add("input_type", snd.add_inputs[z].input_type);
					_item.Add("id", snd.add_inputs[z].id);
					_item.Add("num", snd.add_inputs[z].num);
				}
			}
			
			// step. MiniJSON 으로 인코딩한다.
			_jsonString = MiniJSON.Json.Serialize(_jsonTree);
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYFUSION, new ProtoGen.ProtoRecvFunc(BuddyFusionReceive));
		}
		//Buddy 진화
		// BuddyEvolutionReceive
		public int BuddyEvolutionReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			var res = new BuddyEvolutionReceiveData();
			// No success_type is read from this reply. When the check fails, onBuddyEvolution gets
			// a blank BuddyEvolutionReceiveData.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onBuddyEvolution(res);
			}
			// step3. JSON 데이터를 딕셔너리로 바꿔서 클래스에 매핑한다.
			IDictionary _jsonTree = (IDictionary)MiniJSON.Json.Deserialize(packetData);
			// 대상 버디의 정보.
			IDictionary _base_buddy = (IDictionary)_jsonTree["base_buddy"];
			// res.base_buddy and res.reward are filled in place, so BuddyEvolutionReceiveData must
			// create them. A missing base_buddy or reward object in the JSON makes the lookups
			// that follow throw NullReferenceException.
			res.base_buddy.uniqid = System.Convert.ToInt64(_base_buddy["uniqid"]);
			res.base_buddy.buddyid = System.Convert.ToInt32(_base_buddy["buddyid"]);
			res.base_buddy.lv = System.Convert.ToInt32(_base_buddy["lv"]);
			res.base_buddy.exp = System.Convert.ToInt32(_base_buddy["exp"]);
			res.base_buddy.next_lv_exp = System.Convert.ToInt32(_base_buddy["next_lv_exp"]);
			res.base_buddy.now_lv_exp = System.Convert.ToInt32(_base_buddy["now_lv_exp"]);
			res.base_buddy.add_exp = System.Convert.ToInt32(_base_buddy["add_exp"]);
			res.base_buddy.base_add_price = System.Convert.ToInt32(_base_buddy["base_add_price"]);
			res.base_buddy.is_lock = System.Convert.ToSByte(_base_buddy["is_lock"]);
			res.base_buddy.create_time = System.Convert.ToInt32(_base_buddy["create_time"]);
			// 소유 골드.
			res.gold = System.Convert.ToInt32(_jsonTree["gold"]);
			// 버디의 보유량.
			res.buddy_num = System.Convert.ToInt32(_jsonTree["buddy_num"]);
			// 덱 정보.
			IList _arrayOfdecks = (IList)_jsonTree["decks"];
			if (null != _arrayOfdecks && _arrayOfdecks.Count > 0) {
				res.decks = new DeckInfo[_arrayOfdecks.Count];
				for (int i=0; i<_arrayOfdecks.Count; ++i) {
					res.decks[i] = new DeckInfo();
					IDictionary _item = (IDictionary)_arrayOfdecks[i];
					res.decks[i].arthur_type = System.Convert.ToSByte(_item["arthur_type"]);
					res.decks[i].idx = System.Convert.ToSByte(_item["idx"]);
					res.decks[i].job_type = System.Convert.ToSByte(_item["job_type"]);
					res.decks[i].leader_card_idx = System.Convert.ToSByte(_item["leader_card_idx"]);
					IList _arrayOf_card_uniqid = (IList)_item["card_uniqid"];
					if (null != _arrayOf_card_uniqid && _arrayOf_card_uniqid.Count > 0) {
						res.decks[i].card_uniqid = new Int64[_arrayOf_card_uniqid.Count];
						for (int z=0; z<_arrayOf_card_uniqid.Count; ++z) res.decks[i].card_uniqid[z] = System.Convert.ToInt64(_arrayOf_card_uniqid[z]);
					}
					IList _arrayOf_support_card_uniqid = (IList)_item["support_card_uniqid"];
					if (null != _arrayOf_support_card_uniqid && _arrayOf_support_card_uniqid.Count > 0) {
						res.decks[i].support_card_uniqid = new Int64[_arrayOf_support_card_uniqid.Count];
						for (int z=0; z<_arrayOf_support_card_uniqid.Count; ++z) res.decks[i].support_card_uniqid[z] = System.Convert.ToInt64(_arrayOf_support_card_uniqid[z]);
					}
					IList _arrayOf_sphr_uniqid = (IList)_item["sphr_uniqid"];
					if (null != _arrayOf_sphr_uniqid && _arrayOf_sphr_uniqid.Count > 0) {
						res.decks[i].sphr_uniqid = new Int64[_arrayOf_sphr_uniqid.Count];
						for (int z=0; z<_arrayOf_sphr_uniqid.Count; ++z) res.decks[i].sphr_uniqid[z] = System.Convert.ToInt64(_arrayOf_sphr_uniqid[z]);
					}
					IList _arrayOf_buddy_uniqid = (IList)_item["buddy_uniqid"];
					if (null != _arrayOf_buddy_uniqid && _arrayOf_buddy_uniqid.Count > 0) {
						res.decks[i].buddy_uniqid = new Int64[_arrayOf_buddy_uniqid.Count];
						for (int z=0; z<_arrayOf_buddy_uniqid.Count; ++z) res.decks[i].buddy_uniqid[z] = System.Convert.ToInt64(_arrayOf_buddy_uniqid[z]);
					}
					res.decks[i].name = (string)_item["name"];
					res.decks[i].is_active = System.Convert.ToSByte(_item["is_active"]);
					res.decks[i].is_rental = System.Convert.ToSByte(_item["is_rental"]);
					res.decks[i].deck_rank = System.Convert.ToSByte(_item["deck_rank"]);
				}
			}
			// 리워드 카드 정보.
			IDictionary _reward = (IDictionary)_jsonTree["reward"];
			// 리워드.
			IDictionary _reward_reward = (IDictionary)_reward["reward"];
			// The inner reward object inside reward describes the granted card. card_lv and
			// card_fame use ToInt16, so values outside -32768 to 32767 throw OverflowException.
			res.reward.reward.type = System.Convert.ToInt32(_reward_reward["type"]);
			res.reward.reward.num = System.Convert.ToInt32(_reward_reward["num"]);
			res.reward.reward.reward_typeid = System.Convert.ToInt32(_reward_reward["reward_typeid"]);
			res.reward.reward.card_lv = System.Convert.ToInt16(_reward_reward["card_lv"]);
			res.reward.reward.card_fame = System.Convert.ToInt16(_reward_reward["card_fame"]);
			res.reward.reward.card_love = System.Convert.ToInt32(_reward_reward["card_love"]);
			// card_skill_lv is a list of Int16 levels copied by index; an absent or empty list
			// leaves the field unset.
			IList _arrayOf_card_skill_lv = (IList)_reward_reward["card_skill_lv"];
			if (null != _arrayOf_card_skill_lv && _arrayOf_card_skill_lv.Count > 0) {
				res.reward.reward.card_skill_lv = new Int16[_arrayOf_card_skill_lv.Count];
				for (int z=0; z<_arrayOf_card_skill_lv.Count; ++z) res.reward.reward.card_skill_lv[z] = System.Convert.ToInt16(_arrayOf_card_skill_lv[z]);
			}
			// uniqid on the outer reward object is a list, not a single id, so it is copied
			// element by element into Int64 values.
			IList _arrayOfuniqid = (IList)_reward["uniqid"];
			if (null != _arrayOfuniqid && _arrayOfuniqid.Count > 0) {
				res.reward.uniqid = new Int64[_arrayOfuniqid.Count];
				for (int i=0; i<_arrayOfuniqid.Count; ++i) res.reward.uniqid[i] = System.Convert.ToInt64(_arrayOfuniqid[i]);
			}
			// is_new goes through ToSByte and must fit in -128 to 127, while the two auto_*_used
			// counters after it use ToInt32.
			res.reward.is_new = System.Convert.ToSByte(_reward["is_new"]);
			res.reward.auto_fusion_used = System.Convert.ToInt32(_reward["auto_fusion_used"]);
			res.reward.auto_loveup_used = System.Convert.ToInt32(_reward["auto_loveup_used"]);
			IList _arrayOfadd = (IList)_reward["add"];
			if (null != _arrayOfadd && _arrayOfadd.Count > 0) {
				// Each add entry wraps its own reward object plus is_new and is filled like the
				// main reward. res.reward.add[i].reward is written in place, so
				// AddResultRewardInfo must create it.
				res.reward.add = new AddResultRewardInfo[_arrayOfadd.Count];
				for (int i=0; i<_arrayOfadd.Count; ++i) {
					res.reward.add[i] = new AddResultRewardInfo();
					IDictionary _item = (IDictionary)_arrayOfadd[i];
					IDictionary _add_reward = (IDictionary)_item["reward"];
					res.reward.add[i].reward.type = System.Convert.ToInt32(_add_reward["type"]);
					res.reward.add[i].reward.num = System.Convert.ToInt32(_add_reward["num"]);
					res.reward.add[i].reward.reward_typeid = System.Convert.ToInt32(_add_reward["reward_typeid"]);
					res.reward.add[i].reward.card_lv = System.Convert.ToInt16(_add_reward["card_lv"]);
					res.reward.add[i].reward.card_fame = System.Convert.ToInt16(_add_reward["card_fame"]);
					res.reward.add[i].reward.card_love = System.Convert.ToInt32(_add_reward["card_love"]);
					// The 2 suffix is required because _arrayOf_card_skill_lv already exists in
					// the enclosing method scope, and C# forbids reusing that name in a nested
					// block.
					IList _arrayOf_card_skill_lv2 = (IList)_add_reward["card_skill_lv"];
					if (null != _arrayOf_card_skill_lv2 && _arrayOf_card_skill_lv2.Count > 0) {
						res.reward.add[i].reward.card_skill_lv = new Int16[_arrayOf_card_skill_lv2.Count];
						for (int z=0; z<_arrayOf_card_skill_lv2.Count; ++z) res.reward.add[i].reward.card_skill_lv[z] = System.Convert.ToInt16(_arrayOf_card_skill_lv2[z]);
					}
					res.reward.add[i].is_new = System.Convert.ToSByte(_item["is_new"]);
				}
			}
			// step4. 게임에 결과를 알림.
			return onBuddyEvolution(res);
		}
		/// <summary>
		/// Gets the evolution result, blank on a failed check. This base version returns 0, which
		/// BuddyEvolutionReceive passes back.
		/// </summary>
		protected virtual int onBuddyEvolution(BuddyEvolutionReceiveData recvData) {
			return 0;
		}

		// BuddyEvolutionSend
		public int BuddyEvolutionSend(BuddyEvolutionSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			// A null request sends {}. Any non-null request always carries base_uniqid,
			// add_buddy_uniqid and add_cardid, even when they hold default values such as 0.
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYEVOLUTION, new ProtoGen.ProtoRecvFunc(BuddyEvolutionReceive));
			}
			
			// step. 전송 데이터 딕셔너리를 채운다.
			// 진화 대상의 uniqid
			_jsonTree.Add("base_uniqid", snd.base_uniqid);
			// 진화 재료의 uniqid
			_jsonTree.Add("add_buddy_uniqid", snd.add_buddy_uniqid);
			// 진화 재료의 cardid
			_jsonTree.Add("add_cardid", snd.add_cardid);
			
			// step. MiniJSON 으로 인코딩한다.
			_jsonString = MiniJSON.Json.Serialize(_jsonTree);
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYEVOLUTION, new ProtoGen.ProtoRecvFunc(BuddyEvolutionReceive));
		}
		//Buddy 매각
		// BuddySellReceive
		public int BuddySellReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			var res = new BuddySellReceiveData();
			// The sell reply has no base_buddy, only counts, gold and decks. On a failed check,
			// all of these stay at the defaults of a fresh BuddySellReceiveData.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onBuddySell(res);
			}
			// step3. JSON 데이터를 딕셔너리로 바꿔서 클래스에 매핑한다.
			IDictionary _jsonTree = (IDictionary)MiniJSON.Json.Deserialize(packetData);
			// 버디의 보유량.
			res.buddy_num = System.Convert.ToInt32(_jsonTree["buddy_num"]);
			// 판매로 얻은 골드.
			res.get_gold = System.Convert.ToInt32(_jsonTree["get_gold"]);
			// 보유 골드의 총량.
			res.gold = System.Convert.ToInt32(_jsonTree["gold"]);
			// 덱 정보.
			IList _arrayOfdecks = (IList)_jsonTree["decks"];
			// Deck parsing repeats the fusion reply's code line for line. A change to DeckInfo's
			// fields has to be mirrored in each of the three Receive methods here that read decks.
			if (null != _arrayOfdecks && _arrayOfdecks.Count > 0) {
				res.decks = new DeckInfo[_arrayOfdecks.Count];
				for (int i=0; i<_arrayOfdecks.Count; ++i) {
					res.decks[i] = new DeckInfo();
					IDictionary _item = (IDictionary)_arrayOfdecks[i];
					res.decks[i].arthur_type = System.Convert.ToSByte(_item["arthur_type"]);
					res.decks[i].idx = System.Convert.ToSByte(_item["idx"]);
					res.decks[i].job_type = System.Convert.ToSByte(_item["job_type"]);
					res.decks[i].leader_card_idx = System.Convert.ToSByte(_item["leader_card_idx"]);
					IList _arrayOf_card_uniqid = (IList)_item["card_uniqid"];
					if (null != _arrayOf_card_uniqid && _arrayOf_card_uniqid.Count > 0) {
						res.decks[i].card_uniqid = new Int64[_arrayOf_card_uniqid.Count];
						for (int z=0; z<_arrayOf_card_uniqid.Count; ++z) res.decks[i].card_uniqid[z] = System.Convert.ToInt64(_arrayOf_card_uniqid[z]);
					}
					IList _arrayOf_support_card_uniqid = (IList)_item["support_card_uniqid"];
					if (null != _arrayOf_support_card_uniqid && _arrayOf_support_card_uniqid.Count > 0) {
						res.decks[i].support_card_uniqid = new Int64[_arrayOf_support_card_uniqid.Count];
						for (int z=0; z<_arrayOf_support_card_uniqid.Count; ++z) res.decks[i].support_card_uniqid[z] = System.Convert.ToInt64(_arrayOf_support_card_uniqid[z]);
					}
					IList _arrayOf_sphr_uniqid = (IList)_item["sphr_uniqid"];
					if (null != _arrayOf_sphr_uniqid && _arrayOf_sphr_uniqid.Count > 0) {
						res.decks[i].sphr_uniqid = new Int64[_arrayOf_sphr_uniqid.Count];
						for (int z=0; z<_arrayOf_sphr_uniqid.Count; ++z) res.decks[i].sphr_uniqid[z] = System.Convert.ToInt64(_arrayOf_sphr_uniqid[z]);
					}
					IList _arrayOf_buddy_uniqid = (IList)_item["buddy_uniqid"];
					if (null != _arrayOf_buddy_uniqid && _arrayOf_buddy_uniqid.Count > 0) {
						res.decks[i].buddy_uniqid = new Int64[_arrayOf_buddy_uniqid.Count];
						for (int z=0; z<_arrayOf_buddy_uniqid.Count; ++z) res.decks[i].buddy_uniqid[z] = System.Convert.ToInt64(_arrayOf_buddy_uniqid[z]);
					}
					res.decks[i].name = (string)_item["name"];
					res.decks[i].is_active = System.Convert.ToSByte(_item["is_active"]);
					res.decks[i].is_rental = System.Convert.ToSByte(_item["is_rental"]);
					res.decks[i].deck_rank = System.Convert.ToSByte(_item["deck_rank"]);
				}
			}
			// step4. 게임에 결과를 알림.
			return onBuddySell(res);
		}
		/// <summary>
		/// Gets the sell result, blank on a failed check, and by default returns 0 as
		/// BuddySellReceive's result.
		/// </summary>
		protected virtual int onBuddySell(BuddySellReceiveData recvData) {
			return 0;
		}

		// BuddySellSend
		public int BuddySellSend(BuddySellSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYSELL, new ProtoGen.ProtoRecvFunc(BuddySellReceive));
			}
			
			// step. 전송 데이터 딕셔너리를 채운다.
			// 팔아버릴 버디의 고유아이디
			if (null!=snd.uniqids && snd.uniqids.Length>0) {
				// Ids go into a List<long>, which MiniJSON writes as a JSON number array, so {3,9}
				// becomes "uniqids":[3,9]. A null or empty uniqids array leaves the key out and
				// sends {}.
				var _arryOfUniqids = new List<long>(snd.uniqids.Length);
				_jsonTree.Add("uniqids", _arryOfUniqids);
				for (int z=0; z<snd.uniqids.Length; ++z){
					_arryOfUniqids.Add(snd.uniqids[z]);
				}
			}
			
			// step. MiniJSON 으로 인코딩한다.
			_jsonString = MiniJSON.Json.Serialize(_jsonTree);
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYSELL, new ProtoGen.ProtoRecvFunc(BuddySellReceive));
		}
		//Buddy 보호.
		// BuddyLockReceive
		public int BuddyLockReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			BuddyLockReceiveData res = null;
			// res is never assigned, so onBuddyLock receives null on both the failed and the
			// passing path, and the body is never deserialized. CommonReceive and PopupReceive
			// still run on the split parts, and an override must not dereference recvData.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onBuddyLock(res);
			}
			// step4. 게임에 결과를 알림.
			return onBuddyLock(res);
		}
		/// <summary>
		/// BuddyLockReceive calls this with null in every case; its return value becomes that
		/// method's result.
		/// </summary>
		protected virtual int onBuddyLock(BuddyLockReceiveData recvData) {
			return 0;
		}

		// BuddyLockSend
		public int BuddyLockSend(BuddyLockSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			// A non-null request carries only the uniqid key, added even when the id is a default
			// value; a null request sends {}.
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYLOCK, new ProtoGen.ProtoRecvFunc(BuddyLockReceive));
			}
			
			// step. 전송 데이터 딕셔너리를 채운다.
			// 보호해둘 버디의 고유아이디
			_jsonTree.Add("uniqid", snd.uniqid);
			
			// step. MiniJSON 으로 인코딩한다.
			_jsonString = MiniJSON.Json.Serialize(_jsonTree);
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYLOCK, new ProtoGen.ProtoRecvFunc(BuddyLockReceive));
		}
		//Buddy 보호 해제.
		// BuddyUnlockReceive
		public int BuddyUnlockReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			BuddyUnlockReceiveData res = null;
			// As with the lock reply, res stays null on both paths, so onBuddyUnlock always
			// receives null and only the check calls look at the packet.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onBuddyUnlock(res);
			}
			// step4. 게임에 결과를 알림.
			return onBuddyUnlock(res);
		}
		/// <summary>
		/// Receives null from BuddyUnlockReceive in every case; its return value is passed back
		/// unchanged.
		/// </summary>
		protected virtual int onBuddyUnlock(BuddyUnlockReceiveData recvData) {
			return 0;
		}

		// BuddyUnlockSend
		public int BuddyUnlockSend(BuddyUnlockSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			// A null request sends {}; otherwise the only key is uniqid.
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYUNLOCK, new ProtoGen.ProtoRecvFunc(BuddyUnlockReceive));
			}
			
			// step. 전송 데이터 딕셔너리를 채운다.
			// 보호를 풀 버디의 고유아이디
			_jsonTree.Add("uniqid", snd.uniqid);
			
			// step. MiniJSON 으로 인코딩한다.
			_jsonString = MiniJSON.Json.Serialize(_jsonTree);
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.BUDDYUNLOCK, new ProtoGen.ProtoRecvFunc(BuddyUnlockReceive));
		}
		// PurchaseCheckReceive
		public int PurchaseCheckReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			var res = new PurchaseCheckReceiveData();
			// On a failed check, onPurchaseCheck gets a blank PurchaseCheckReceiveData whose
			// nested monthly and bonus parts keep their defaults.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onPurchaseCheck(res);
			}
			// step3. JSON 데이터를 딕셔너리로 바꿔서 클래스에 매핑한다.
			IDictionary _jsonTree = (IDictionary)MiniJSON.Json.Deserialize(packetData);
			// 월정액 정보
			IDictionary _monthry_purchase = (IDictionary)_jsonTree["monthry_purchase"];
			// monthry_purchase and bonus must both be present, because a missing object casts to
			// null and the next lookup throws NullReferenceException. res.monthry_purchase and
			// res.bonus are written in place, so PurchaseCheckReceiveData must create them.
			res.monthry_purchase.now_currency = System.Convert.ToInt32(_monthry_purchase["now_currency"]);
			res.monthry_purchase.max_currency = System.Convert.ToInt32(_monthry_purchase["max_currency"]);
			// 타이틀 화면에서 보여줄 제한량 표시
			res.limit_currency = System.Convert.ToInt32(_jsonTree["limit_currency"]);
			// 보너스가 있는지 여부
			res.is_bonus = System.Convert.ToSByte(_jsonTree["is_bonus"]);
			// 보너스 정보
			IDictionary _bonus = (IDictionary)_jsonTree["bonus"];
			// The two end times are read as Int32, so values beyond that range make ToInt32 throw
			// OverflowException.
			res.bonus.bonus_end_time = System.Convert.ToInt32(_bonus["bonus_end_time"]);
			res.bonus.present_end_time = System.Convert.ToInt32(_bonus["present_end_time"]);
			// info_url is cast directly, so null passes through but a non-string value throws
			// InvalidCastException.
			res.bonus.info_url = (string)_bonus["info_url"];
			// step4. 게임에 결과를 알림.
			return onPurchaseCheck(res);
		}
		/// <summary>
		/// Gets the purchase check result; this base version returns 0 as PurchaseCheckReceive's
		/// result.
		/// </summary>
		protected virtual int onPurchaseCheck(PurchaseCheckReceiveData recvData) {
			return 0;
		}

		// PurchaseCheckSend
		public int PurchaseCheckSend(PurchaseCheckSendData snd)
		{
			// step. 결과는 JSON 데이터로 전송됨. 전송 파라미터를 만들기 위해 전송 데이터 딕셔너리를 준비한다.
			var _jsonTree = new Dictionary<string, object>();
			string _jsonString = null;
			if (null==snd) {	// 널이면 오류 유도용일 것이다. 그냥 빈 json 테이블을 보낸다.
				_jsonString = MiniJSON.Json.Serialize(_jsonTree);
				return SendCall(_jsonString, PROTO_METHOD_DEF.PURCHASECHECK, new ProtoGen.ProtoRecvFunc(PurchaseCheckReceive));
			}
			
			// No field of snd is read on this path, and the payload is an empty string rather than
			// JSON text; only the null path sends {}.
			_jsonString = string.Empty;
			
			// step. 송수신을 담당하는 함수를 호출(실패면 음수를 리턴함).
			return SendCall(_jsonString, PROTO_METHOD_DEF.PURCHASECHECK, new ProtoGen.ProtoRecvFunc(PurchaseCheckReceive));
		}
		// AppStore 재화 구매 목록 요청
		// AppStorePurchaseProductShowReceive
		public int AppStorePurchaseProductShowReceive(string packetString)
		{
			var treeString = packetString.Split(new char[] { '\n' });
			string protocolInfo = treeString[0];
			string packetData = (treeString.Length > 1)?treeString[1]:System.String.Empty;
			string popupInfo = (treeString.Length > 2) ? treeString[2] : System.String.Empty;
			// step2. 구형 패킷은 무시한다. : 성공코드가 0이거나 데이터가 없음.
			var res = new AppStorePurchaseProductShowReceiveData();
			// When the check fails, the blank result leaves products, the monthly data and the
			// bonus at their constructor defaults.
			if (CommonReceive(protocolInfo) < 0 || PopupReceive(popupInfo) < 0 || packetData.Length == 0) {
				return onAppStorePurchaseProductShow(res);
			}
			// step3. JSON 데이터를 딕셔너리로 바꿔서 클래스에 매핑한다.
			IDictionary _jsonTree = (IDictionary)MiniJSON.Json.Deserialize(packetData);
			// step. 해당 유저가 구매할 수 있는 상품 list
			IList _arrayOfproducts = (IList)_jsonTree["products"];
			// Each product element becomes one PurchaseProductInfo. productid and product_name are
			// direct string casts, and the numbers go through ToInt32, where a missing key gives
			// 0. An absent or empty products list leaves res.products unset.
			if (null != _arrayOfproducts && _arrayOfproducts.Count > 0) {
				res.products = new PurchaseProductInfo[_arrayOfproducts.Count];
				for (int i=0; i<_arrayOfproducts.Count; ++i) {
					res.products[i] = new PurchaseProductInfo();
					IDictionary _item = (IDictionary)_arrayOfproducts[i];
					res.products[i].productid = (string)_item["productid"];
					res.products[i].product_name = (string)_item["product_name"];
					res.products[i].service_type = System.Convert.ToInt32(_item["service_type"]);
					res.products[i].product_type = System.Convert.ToInt32(_item["product_type"]);
					res.products[i].product_type_id = System.Convert.ToInt32(_item["product_type_id"]);
					res.products[i].product_type_num = System.Convert.ToInt32(_item["product_type_num"]);
					res.products[i].free_product_type = System.Convert.ToInt32(_item["free_product_type"]);
					res.products[i].free_product_type_num = System.Convert.ToInt32(_item["free_product_type_num"]);
					res.products[i].free_product_bonus_num = System.Convert.ToInt32(_item["free_product_bonus_num"]);
					res.products[i].price = System.Convert.ToInt32(_item["price"]);
				}
			}
			// 월정액 정보
			IDictionary _monthry_purchase = (IDictionary)_jsonTree["monthry_purchase"];
			// The monthly and bonus sections repeat PurchaseCheckReceive's mapping without
			// is_bonus, and the same rule applies: both objects must be present in the JSON.
			res.monthry_purchase.now_currency = System.Convert.ToInt32(_monthry_purchase["now_currency"]);
			res.monthry_purchase.max_currency = System.Convert.ToInt32(_monthry_purchase["max_currency"]);
			// 타이틀 화면에서 보여줄 제한량 표시
			res.limit_currency = System.Convert.ToInt32(_jsonTree["limit_currency"]);
			// 보너스 정보
			IDictionary _bonus = (IDictionary)_jsonTree["bonus"];
			res.bonus.bonus_end_time = System.Convert.ToInt32(_bonus["bonus_end_time"]);
			res.bonus.present_end_time = System.Convert.ToInt32(_bonus["present_end_time"]);
			res.bonus.info_url = (string)_bonus["info_url"];
			// step4. 게임에 결과를 알림.
			return onAppStorePurchaseProductShow(res);
		}
		/// <summary>
		/// Gets the store product list result; this base version returns 0, which
		/// AppStorePurchaseProductShowReceive passes back.
		/// </summary>
		protected virtual int onAppStorePurchaseProductShow(AppStorePurchaseProductShowReceiveData recvData) {
			return 0;
		}
	}
}
