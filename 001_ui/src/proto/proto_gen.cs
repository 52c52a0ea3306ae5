/*
 * Turns a newline-separated server reply into a PresentBoxMultiRecv2ReceiveData and passes it to
 * onPresentBoxMultiRecv2, returning that handler's int. The reply is split into a common line, a
 * JSON data line and a popup line. The first and third lines go to CommonReceive and PopupReceive,
 * and the data line is parsed only when neither reports a negative result and the line is not
 * empty. Parsing uses MiniJSON to get nested dictionaries and lists, then copies each known key
 * into typed fields by hand, converting every scalar with System.Convert. Both return paths end in
 * the same handler call, so the handler receives an object whether or not parsing took place.
 */
namespace proto
{
using System;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;	
    /// <summary>
    /// Typed result of one PresentBoxMultiRecv2Receive call, filled field by field from the JSON
    /// data line. Every array field starts null. It stays null unless its JSON key holds a
    /// non-empty list, so code reading this object must treat null as "nothing received" and not
    /// expect an empty array.
    /// </summary>
    public class PresentBoxMultiRecv2ReceiveData
    {
        /// <summary>
        /// Created up front so the early-exit path still hands the handler a non-null user whose
        /// fields hold their defaults. The parser later writes into this same instance rather than
        /// replacing it, so any defaults UserInfo sets survive for keys the server omits only if
        /// those keys convert to a value. Absent keys are still read and become 0.
        /// </summary>
        public UserInfo user = new UserInfo();
        /// <summary>
        /// Each entry holds a reward, an optional uniqid list, three scalar fields and an optional
        /// list of add entries. The same shape is parsed again, inline, for the reward lists inside
        /// auto_fusion_result and auto_loveup_result cards, so a change to one copy does not reach
        /// the others.
        /// </summary>
        public ResultRewardInfo[] result_rewards;
        public CardInfo[] new_cards;
        public CardStackInfo[] new_stack_cards;
        public ItemInfo[] new_items;
        public SphrInfo[] new_sphrs;
        public BuddyInfo[] new_buddys;
        /// <summary>
        /// A flat list of numbers converted element by element, with no nested dictionaries. The
        /// two present id arrays below use the same pattern with 64-bit values.
        /// </summary>
        public int[] new_stampids;
        /// <summary>
        /// presentid and failed_presentid are filled from separate keys and are never compared with
        /// each other. As far as this code is concerned, an id may appear in either list, in both
        /// or in neither.
        /// </summary>
        public long[] presentid;
        public long[] failed_presentid;
        /// <summary>
        /// The deepest branch of the parse. Each fusion result holds a list of cards. Each card
        /// holds a new card, an old card, lists of exp and fame changes, and its own reward list,
        /// which can in turn hold add entries.
        /// </summary>
        public AutoFusionResultInfo[] auto_fusion_result;
        public AutoLoveupResultInfo[] auto_loveup_result;
    }

public partial class ProtoGen
{
    /// <summary>
    /// Parses one reply of the form common line, data line, popup line and returns whatever
    /// onPresentBoxMultiRecv2 returns for the built object. Exceptions from dictionary lookups on
    /// null or from System.Convert are not caught here. Malformed data therefore propagates to the
    /// caller instead of reaching the handler. json_real must not be null, because Split is called
    /// on it directly.
    /// </summary>
    public int PresentBoxMultiRecv2Receive(string json_real)
    {
    	// Splitting on '\n' alone means a reply "c\nd\np" gives three lines, "c\nd" gives two, and
    	// any text after a third '\n' is ignored. A '\r' before each '\n' would remain at the end
    	// of the preceding line and be passed on as part of that line.
    	string[] lines = json_real.Split(new char[] { '\n' });
    	// Split always returns at least one element, so lines[0] exists even when json_real is
    	// empty; in that case it is the empty string.
    	string commonString = lines[0];
    	// Missing trailing lines become string.Empty, not null. This lets the Length test on the
    	// data line, and the call to PopupReceive, work without a separate null check.
    	string dataJsonString = lines.Length > 1 ? lines[1] : string.Empty;
    	string popupString = lines.Length > 2 ? lines[2] : string.Empty;
        var receiveData = new PresentBoxMultiRecv2ReceiveData();
        // Order matters here. CommonReceive runs first, and because || short-circuits, a negative
        // result skips PopupReceive entirely. The empty data line is tested last, so both
        // receivers still run for a reply that has no payload. For example, a common result of 0
        // and a popup result of -1 exit early even when a full data line is present.
        if (0 > CommonReceive(commonString) || 0 > PopupReceive(popupString) || dataJsonString.Length == 0)
        {
            // The handler gets the default object: user is a fresh UserInfo and every array is
            // null. Nothing in the object records which of the three conditions caused the exit.
            return onPresentBoxMultiRecv2(receiveData);
        }
        // MiniJSON returns objects as string-keyed dictionaries, arrays as lists, whole numbers as
        // long and numbers containing a decimal point as double. The data line must be a JSON
        // object, because any other result makes this cast yield null and the very next lookup
        // throw.
        IDictionary deserializedData = Json.Deserialize(dataJsonString) as IDictionary;

        {
            // The user object must be present, because dic is indexed with no null test. Absent
            // keys inside it are tolerated: the non-generic IDictionary indexer returns null for a
            // missing key, and Convert.ToInt32(null) gives 0.
            IDictionary dic = deserializedData["user"] as IDictionary;
            // Worked case: "userid": 42 arrives as a boxed long 42 and converts to int 42. A value
            // above 2147483647 throws OverflowException. A decimal such as 2.5 arrives as a double
            // and is rounded to the nearest even number, giving 2.
            receiveData.user.userid = Convert.ToInt32(dic["userid"]);
            // A direct string cast accepts a JSON string or a missing or null value, which stays
            // null. A number in this slot arrives boxed as long, and the cast throws
            // InvalidCastException.
            receiveData.user.name = (string)dic["name"];
            // sbyte fields accept -128 to 127, so 200 throws OverflowException. A JSON true
            // converts to 1 and false to 0, so flags sent either as booleans or as 0/1 integers
            // give the same result.
            receiveData.user.active_arthur_type = Convert.ToSByte(dic["active_arthur_type"]);
            receiveData.user.arthur_rank = Convert.ToInt32(dic["arthur_rank"]);
            receiveData.user.lv = Convert.ToInt32(dic["lv"]);
            receiveData.user.exp = Convert.ToInt32(dic["exp"]);
            receiveData.user.now_lv_exp = Convert.ToInt32(dic["now_lv_exp"]);
            receiveData.user.next_lv_exp = Convert.ToInt32(dic["next_lv_exp"]);
            receiveData.user.fame = Convert.ToInt32(dic["fame"]);
            // The unique id is read as 64-bit, while leader_cardid beside it is 32-bit. Ids beyond
            // the int range are kept intact here but would throw in the int fields.
            receiveData.user.leader_card_uniqid = Convert.ToInt64(dic["leader_card_uniqid"]);
            receiveData.user.leader_cardid = Convert.ToInt32(dic["leader_cardid"]);
            receiveData.user.comment = (string)dic["comment"];
            receiveData.user.ap = Convert.ToInt32(dic["ap"]);
            receiveData.user.ap_max = Convert.ToInt32(dic["ap_max"]);
            // The seconds counters are plain ints, copied as received; no clock arithmetic happens
            // in this parser.
            receiveData.user.ap_next_sec = Convert.ToInt32(dic["ap_next_sec"]);
            receiveData.user.ap_heal_sec = Convert.ToInt32(dic["ap_heal_sec"]);
            receiveData.user.bp = Convert.ToInt32(dic["bp"]);
            receiveData.user.bp_max = Convert.ToInt32(dic["bp_max"]);
            receiveData.user.bp_next_sec = Convert.ToInt32(dic["bp_next_sec"]);
            receiveData.user.bp_heal_sec = Convert.ToInt32(dic["bp_heal_sec"]);
            receiveData.user.card_max_extend = Convert.ToInt32(dic["card_max_extend"]);
            receiveData.user.card_num = Convert.ToInt32(dic["card_num"]);
            receiveData.user.card_max = Convert.ToInt32(dic["card_max"]);
            receiveData.user.card_extend_limit = Convert.ToInt32(dic["card_extend_limit"]);
            receiveData.user.card_container_num = Convert.ToInt32(dic["card_container_num"]);
            receiveData.user.card_container_max_extend = Convert.ToInt32(dic["card_container_max_extend"]);
            receiveData.user.card_container_max = Convert.ToInt32(dic["card_container_max"]);
            receiveData.user.card_container_extend_limit = Convert.ToInt32(dic["card_container_extend_limit"]);
            receiveData.user.sphr_num = Convert.ToInt32(dic["sphr_num"]);
            receiveData.user.sphr_max = Convert.ToInt32(dic["sphr_max"]);
            receiveData.user.friend_max = Convert.ToInt32(dic["friend_max"]);
            receiveData.user.friend_max_extend = Convert.ToInt32(dic["friend_max_extend"]);
            receiveData.user.friend_extend_limit = Convert.ToInt32(dic["friend_extend_limit"]);
            receiveData.user.gold = Convert.ToInt32(dic["gold"]);
            receiveData.user.fp = Convert.ToInt32(dic["fp"]);
            // coin and coin_free are read as two independent keys and stored separately; no sum or
            // relation between them is computed here.
            receiveData.user.coin = Convert.ToInt32(dic["coin"]);
            receiveData.user.coin_free = Convert.ToInt32(dic["coin_free"]);
            receiveData.user.enter_state = Convert.ToSByte(dic["enter_state"]);
            receiveData.user.navi_type = Convert.ToSByte(dic["navi_type"]);
            // Like name and comment, a numeric inviteid would fail the string cast, so the server
            // must send it as a JSON string or omit it.
            receiveData.user.inviteid = (string)dic["inviteid"];
            {
            	// jobs is nested inside user and follows the list pattern used throughout the
            	// method. A non-empty list allocates an array of exactly its length. A missing
            	// key, a null, a non-list value or [] all leave user.jobs at whatever UserInfo
            	// holds by default.
            	var dynamicArray = dic["jobs"] as IList;
            	if (dynamicArray != null && dynamicArray.Count > 0)
            	{
					receiveData.user.jobs = new JobInfo[dynamicArray.Count];
            		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		            {
		                // Each element is created before its fields are written. The element
		                // dictionary is indexed without a test, so every entry in the jobs list
		                // must be a JSON object; a bare number or null entry would throw.
		                receiveData.user.jobs[dynamicArrayIndex] = new JobInfo();
			            IDictionary subDic = dynamicArray[dynamicArrayIndex] as IDictionary;
			            // Only four stats are copied per job, and any other keys in a job object
			            // are ignored. Missing ones become 0 through Convert.ToInt32(null).
			            receiveData.user.jobs[dynamicArrayIndex].hp = Convert.ToInt32(subDic["hp"]);
			            receiveData.user.jobs[dynamicArrayIndex].atkp = Convert.ToInt32(subDic["atkp"]);
			            receiveData.user.jobs[dynamicArrayIndex].intp = Convert.ToInt32(subDic["intp"]);
			            receiveData.user.jobs[dynamicArrayIndex].mndp = Convert.ToInt32(subDic["mndp"]);
					}
				}
            }
            // These user fields are read after the jobs block. Their position has no effect on the
            // result, since each key is looked up independently in the same dictionary.
            receiveData.user.deck_max_per_arthur = Convert.ToInt32(dic["deck_max_per_arthur"]);
            receiveData.user.tag_name = (string)dic["tag_name"];
            receiveData.user.support_deck_set_card_num = Convert.ToInt32(dic["support_deck_set_card_num"]);
            receiveData.user.bridgeid = (string)dic["bridgeid"];
            // buddy_num and buddy_max are copied as received; the parser does not check that the
            // count stays within the maximum.
            receiveData.user.buddy_num = Convert.ToInt32(dic["buddy_num"]);
            receiveData.user.buddy_max = Convert.ToInt32(dic["buddy_max"]);
        }
    	{
    		// From here each top-level key is parsed in its own brace-delimited scope. That is why
    		// names such as dynamicArray and dic can be declared again in every block without
    		// clashing.
    		var dynamicArray = deserializedData["result_rewards"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.result_rewards = new ResultRewardInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            // The element is created first so the following writes have a target. The
		            // array length always equals the JSON list length, so indexes stay in range.
		            receiveData.result_rewards[dynamicArrayIndex] = new ResultRewardInfo();

		            // Each result entry must be a JSON object, and the reward inside it must be
		            // one too, since neither dictionary is null-checked before indexing.
		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            IDictionary subDic;
		            // No reward object is created here. The writes below go straight into the
		            // reward member that ResultRewardInfo already carries, so that member must
		            // exist once the constructor has run.
		            subDic = dic["reward"] as IDictionary;
		            receiveData.result_rewards[dynamicArrayIndex].reward.type = Convert.ToInt32(subDic["type"]);
		            receiveData.result_rewards[dynamicArrayIndex].reward.num = Convert.ToInt32(subDic["num"]);
		            receiveData.result_rewards[dynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subDic["reward_typeid"]);
		            // card_lv and card_fame are converted to short, so values must stay within
		            // -32768 to 32767. For example, 40000 throws OverflowException, while
		            // card_love beside them is a full int.
		            receiveData.result_rewards[dynamicArrayIndex].reward.card_lv = Convert.ToInt16(subDic["card_lv"]);
		            receiveData.result_rewards[dynamicArrayIndex].reward.card_fame = Convert.ToInt16(subDic["card_fame"]);
		            receiveData.result_rewards[dynamicArrayIndex].reward.card_love = Convert.ToInt32(subDic["card_love"]);
		            {
		            	// card_skill_lv is read from the reward dictionary, not from the entry.
		            	// For example, [3,1,5] yields short[3] {3,1,5}, while an absent or empty
		            	// list leaves the field null.
		            	var subDynamicArray = subDic["card_skill_lv"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.result_rewards[dynamicArrayIndex].reward.card_skill_lv = new short[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.result_rewards[dynamicArrayIndex].reward.card_skill_lv[subDynamicArrayIndex] = Convert.ToInt16(subDynamicArray[subDynamicArrayIndex]);
							}
						}
		            }
		            {
		            	// uniqid is read from the entry itself rather than from its reward, and
		            	// becomes a long array of matching length. An absent or empty list leaves
		            	// it null, not an empty array.
		            	var subDynamicArray = dic["uniqid"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.result_rewards[dynamicArrayIndex].uniqid = new long[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.result_rewards[dynamicArrayIndex].uniqid[subDynamicArrayIndex] = Convert.ToInt64(subDynamicArray[subDynamicArrayIndex]);
							}
						}
		            }
		            // is_new goes through Convert.ToSByte, so true/false or 0/1 both work.
		            // auto_fusion_used and auto_loveup_used below are full ints.
		            receiveData.result_rewards[dynamicArrayIndex].is_new = Convert.ToSByte(dic["is_new"]);
		            receiveData.result_rewards[dynamicArrayIndex].auto_fusion_used = Convert.ToInt32(dic["auto_fusion_used"]);
		            receiveData.result_rewards[dynamicArrayIndex].auto_loveup_used = Convert.ToInt32(dic["auto_loveup_used"]);
		            {
		            	// Optional add list. Each element holds its own reward and is_new flag but
		            	// carries none of the uniqid or usage fields that the outer entry has.
		            	var subDynamicArray = dic["add"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.result_rewards[dynamicArrayIndex].add = new AddResultRewardInfo[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex] = new AddResultRewardInfo();

				                // The add element and its reward are both indexed without null
				                // checks, so every add element must be an object containing a
				                // reward object.
				                IDictionary subSubDic = subDynamicArray[subDynamicArrayIndex] as IDictionary;
				                IDictionary subSubSubDic;
				                subSubSubDic = subSubDic["reward"] as IDictionary;
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.type = Convert.ToInt32(subSubSubDic["type"]);
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.num = Convert.ToInt32(subSubSubDic["num"]);
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subSubSubDic["reward_typeid"]);
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.card_lv = Convert.ToInt16(subSubSubDic["card_lv"]);
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.card_fame = Convert.ToInt16(subSubSubDic["card_fame"]);
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.card_love = Convert.ToInt32(subSubSubDic["card_love"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic["card_skill_lv"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.card_skill_lv = new short[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].reward.card_skill_lv[subSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubDynamicArray[subSubSubDynamicArrayIndex]);
										}
									}
				                }
				                // is_new for an add entry comes from the add element's dictionary,
				                // not from its nested reward.
				                receiveData.result_rewards[dynamicArrayIndex].add[subDynamicArrayIndex].is_new = Convert.ToSByte(subSubDic["is_new"]);
							}
						}
		            }
				}
			}
        }
    	{
    		// new_cards uses the full card layout. The same layout is parsed again inline for the
    		// card and old_card of each fusion result and for the card of each loveup result.
    		var dynamicArray = deserializedData["new_cards"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_cards = new CardInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_cards[dynamicArrayIndex] = new CardInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            // uniqid is the 64-bit instance id, while cardid is read as 32-bit. A missing
		            // uniqid becomes 0 rather than failing.
		            receiveData.new_cards[dynamicArrayIndex].uniqid = Convert.ToInt64(dic["uniqid"]);
		            receiveData.new_cards[dynamicArrayIndex].cardid = Convert.ToInt32(dic["cardid"]);
		            receiveData.new_cards[dynamicArrayIndex].lv = Convert.ToInt32(dic["lv"]);
		            receiveData.new_cards[dynamicArrayIndex].lv_max = Convert.ToInt32(dic["lv_max"]);
		            receiveData.new_cards[dynamicArrayIndex].exp = Convert.ToInt32(dic["exp"]);
		            receiveData.new_cards[dynamicArrayIndex].love = Convert.ToInt32(dic["love"]);
		            {
		            	// skill_lv is read between love and hp. Its placement in the sequence does
		            	// not matter, because each field comes from its own key.
		            	var subDynamicArray = dic["skill_lv"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.new_cards[dynamicArrayIndex].skill_lv = new short[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.new_cards[dynamicArrayIndex].skill_lv[subDynamicArrayIndex] = Convert.ToInt16(subDynamicArray[subDynamicArrayIndex]);
							}
						}
		            }
		            receiveData.new_cards[dynamicArrayIndex].hp = Convert.ToInt32(dic["hp"]);
		            receiveData.new_cards[dynamicArrayIndex].atkp = Convert.ToInt32(dic["atkp"]);
		            receiveData.new_cards[dynamicArrayIndex].intp = Convert.ToInt32(dic["intp"]);
		            receiveData.new_cards[dynamicArrayIndex].mndp = Convert.ToInt32(dic["mndp"]);
		            receiveData.new_cards[dynamicArrayIndex].next_lv_exp = Convert.ToInt32(dic["next_lv_exp"]);
		            receiveData.new_cards[dynamicArrayIndex].now_lv_exp = Convert.ToInt32(dic["now_lv_exp"]);
		            receiveData.new_cards[dynamicArrayIndex].add_exp = Convert.ToInt32(dic["add_exp"]);
		            receiveData.new_cards[dynamicArrayIndex].base_add_price = Convert.ToInt32(dic["base_add_price"]);
		            // is_lock is a signed byte, so it accepts a boolean or a small integer; a
		            // value such as 255 would throw.
		            receiveData.new_cards[dynamicArrayIndex].is_lock = Convert.ToSByte(dic["is_lock"]);
		            // create_time is read as a 32-bit int, so any value above 2147483647 throws
		            // OverflowException rather than being truncated.
		            receiveData.new_cards[dynamicArrayIndex].create_time = Convert.ToInt32(dic["create_time"]);
		            receiveData.new_cards[dynamicArrayIndex].fame = Convert.ToInt32(dic["fame"]);
		            receiveData.new_cards[dynamicArrayIndex].slot = Convert.ToInt32(dic["slot"]);
		            {
		            	// passive entries copy only hp and atkp. Each entry must be a JSON object,
		            	// since subDic is indexed without a test.
		            	var subDynamicArray = dic["passive"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.new_cards[dynamicArrayIndex].passive = new PassiveInfo[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.new_cards[dynamicArrayIndex].passive[subDynamicArrayIndex] = new PassiveInfo();

				                IDictionary subDic = subDynamicArray[subDynamicArrayIndex] as IDictionary;
				                receiveData.new_cards[dynamicArrayIndex].passive[subDynamicArrayIndex].hp = Convert.ToInt32(subDic["hp"]);
				                receiveData.new_cards[dynamicArrayIndex].passive[subDynamicArrayIndex].atkp = Convert.ToInt32(subDic["atkp"]);
							}
						}
		            }
				}
			}
        }
    	{
    		// Stack entries carry a cardid and a num, and no uniqid is read for them. Unlike
    		// new_cards, they also have no lv, exp, skill or passive fields.
    		var dynamicArray = deserializedData["new_stack_cards"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_stack_cards = new CardStackInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_stack_cards[dynamicArrayIndex] = new CardStackInfo();

		            // Each stack entry must be an object. Its eight scalar keys may each be absent
		            // and then read as 0.
		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.new_stack_cards[dynamicArrayIndex].cardid = Convert.ToInt32(dic["cardid"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].num = Convert.ToInt32(dic["num"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].hp = Convert.ToInt32(dic["hp"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].atkp = Convert.ToInt32(dic["atkp"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].intp = Convert.ToInt32(dic["intp"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].mndp = Convert.ToInt32(dic["mndp"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].add_exp = Convert.ToInt32(dic["add_exp"]);
		            receiveData.new_stack_cards[dynamicArrayIndex].base_add_price = Convert.ToInt32(dic["base_add_price"]);
				}
			}
        }
    	{
    		// Items carry an id, a count, a limit_time and a required exchange block that itself
    		// nests a reward.
    		var dynamicArray = deserializedData["new_items"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_items = new ItemInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_items[dynamicArrayIndex] = new ItemInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.new_items[dynamicArrayIndex].itemid = Convert.ToInt32(dic["itemid"]);
		            receiveData.new_items[dynamicArrayIndex].num = Convert.ToInt32(dic["num"]);
		            receiveData.new_items[dynamicArrayIndex].limit_time = Convert.ToInt32(dic["limit_time"]);
		            // exchange must be present in every item, because subDic is indexed directly.
		            // As with rewards, no exchange object is created, so writes go into the member
		            // ItemInfo already holds.
		            IDictionary subDic;
		            subDic = dic["exchange"] as IDictionary;
		            receiveData.new_items[dynamicArrayIndex].exchange.is_appear_event = Convert.ToSByte(subDic["is_appear_event"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.eventid = Convert.ToInt32(subDic["eventid"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.need_num = Convert.ToInt32(subDic["need_num"]);
		            IDictionary subSubDic;
		            // The reward inside exchange is also required and is parsed with the same
		            // fields as a result reward, including the optional card_skill_lv list.
		            subSubDic = subDic["reward"] as IDictionary;
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.type = Convert.ToInt32(subSubDic["type"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.num = Convert.ToInt32(subSubDic["num"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.reward_typeid = Convert.ToInt32(subSubDic["reward_typeid"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.card_lv = Convert.ToInt16(subSubDic["card_lv"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.card_fame = Convert.ToInt16(subSubDic["card_fame"]);
		            receiveData.new_items[dynamicArrayIndex].exchange.reward.card_love = Convert.ToInt32(subSubDic["card_love"]);
		            {
		            	var subSubDynamicArray = subSubDic["card_skill_lv"] as IList;
		            	if (subSubDynamicArray != null && subSubDynamicArray.Count > 0)
		            	{
							receiveData.new_items[dynamicArrayIndex].exchange.reward.card_skill_lv = new short[subSubDynamicArray.Count];
		            		for (int subSubDynamicArrayIndex = 0; subSubDynamicArrayIndex < subSubDynamicArray.Count; subSubDynamicArrayIndex++)
				            {
				                receiveData.new_items[dynamicArrayIndex].exchange.reward.card_skill_lv[subSubDynamicArrayIndex] = Convert.ToInt16(subSubDynamicArray[subSubDynamicArrayIndex]);
							}
						}
		            }
				}
			}
        }
    	{
    		// Sphr entries use a ten-field layout with uniqid as a long and is_lock as an sbyte.
    		// There are no nested lists in this layout.
    		var dynamicArray = deserializedData["new_sphrs"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_sphrs = new SphrInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_sphrs[dynamicArrayIndex] = new SphrInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.new_sphrs[dynamicArrayIndex].uniqid = Convert.ToInt64(dic["uniqid"]);
		            receiveData.new_sphrs[dynamicArrayIndex].sphrid = Convert.ToInt32(dic["sphrid"]);
		            receiveData.new_sphrs[dynamicArrayIndex].lv = Convert.ToInt32(dic["lv"]);
		            receiveData.new_sphrs[dynamicArrayIndex].exp = Convert.ToInt32(dic["exp"]);
		            receiveData.new_sphrs[dynamicArrayIndex].next_lv_exp = Convert.ToInt32(dic["next_lv_exp"]);
		            receiveData.new_sphrs[dynamicArrayIndex].now_lv_exp = Convert.ToInt32(dic["now_lv_exp"]);
		            receiveData.new_sphrs[dynamicArrayIndex].add_exp = Convert.ToInt32(dic["add_exp"]);
		            receiveData.new_sphrs[dynamicArrayIndex].base_add_price = Convert.ToInt32(dic["base_add_price"]);
		            receiveData.new_sphrs[dynamicArrayIndex].is_lock = Convert.ToSByte(dic["is_lock"]);
		            receiveData.new_sphrs[dynamicArrayIndex].create_time = Convert.ToInt32(dic["create_time"]);
				}
			}
        }
    	{
    		// Buddy entries mirror the sphr layout field for field, with buddyid in place of
    		// sphrid, and are parsed in the same way.
    		var dynamicArray = deserializedData["new_buddys"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_buddys = new BuddyInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_buddys[dynamicArrayIndex] = new BuddyInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.new_buddys[dynamicArrayIndex].uniqid = Convert.ToInt64(dic["uniqid"]);
		            receiveData.new_buddys[dynamicArrayIndex].buddyid = Convert.ToInt32(dic["buddyid"]);
		            receiveData.new_buddys[dynamicArrayIndex].lv = Convert.ToInt32(dic["lv"]);
		            receiveData.new_buddys[dynamicArrayIndex].exp = Convert.ToInt32(dic["exp"]);
		            receiveData.new_buddys[dynamicArrayIndex].next_lv_exp = Convert.ToInt32(dic["next_lv_exp"]);
		            receiveData.new_buddys[dynamicArrayIndex].now_lv_exp = Convert.ToInt32(dic["now_lv_exp"]);
		            receiveData.new_buddys[dynamicArrayIndex].add_exp = Convert.ToInt32(dic["add_exp"]);
		            receiveData.new_buddys[dynamicArrayIndex].base_add_price = Convert.ToInt32(dic["base_add_price"]);
		            receiveData.new_buddys[dynamicArrayIndex].is_lock = Convert.ToSByte(dic["is_lock"]);
		            receiveData.new_buddys[dynamicArrayIndex].create_time = Convert.ToInt32(dic["create_time"]);
				}
			}
        }
    	{
    		// Stamp ids are 32-bit. For example, [5, 9] gives int[2] {5, 9}, while an empty list
    		// leaves new_stampids null.
    		var dynamicArray = deserializedData["new_stampids"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.new_stampids = new int[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.new_stampids[dynamicArrayIndex] = Convert.ToInt32(dynamicArray[dynamicArrayIndex]);
				}
			}
        }
    	{
    		// Present ids are converted to 64-bit, so any value MiniJSON parsed as a long fits
    		// without overflow.
    		var dynamicArray = deserializedData["presentid"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.presentid = new long[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.presentid[dynamicArrayIndex] = Convert.ToInt64(dynamicArray[dynamicArrayIndex]);
				}
			}
        }
    	{
    		// Parsed exactly like presentid but into its own array. An empty or missing failed
    		// list leaves the field null, not empty.
    		var dynamicArray = deserializedData["failed_presentid"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.failed_presentid = new long[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.failed_presentid[dynamicArrayIndex] = Convert.ToInt64(dynamicArray[dynamicArrayIndex]);
				}
			}
        }
    	{
    		// Each fusion result carries a notify_type, a gold amount, an is_gold_not_enough flag
    		// and an optional card list. All nesting below hangs off that card list.
    		var dynamicArray = deserializedData["auto_fusion_result"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.auto_fusion_result = new AutoFusionResultInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.auto_fusion_result[dynamicArrayIndex] = new AutoFusionResultInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.auto_fusion_result[dynamicArrayIndex].notify_type = Convert.ToInt32(dic["notify_type"]);
		            receiveData.auto_fusion_result[dynamicArrayIndex].gold = Convert.ToInt32(dic["gold"]);
		            // The flag is an sbyte, so a JSON boolean maps to 0 or 1. An integer outside
		            // -128 to 127 throws.
		            receiveData.auto_fusion_result[dynamicArrayIndex].is_gold_not_enough = Convert.ToSByte(dic["is_gold_not_enough"]);
		            {
		            	// The card list is optional per result. Its elements, however, must each
		            	// be objects holding both a card and an old_card object.
		            	var subDynamicArray = dic["card"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.auto_fusion_result[dynamicArrayIndex].card = new FusionResultCardInfo[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex] = new FusionResultCardInfo();

				                IDictionary subSubDic = subDynamicArray[subDynamicArrayIndex] as IDictionary;
				                IDictionary subSubSubDic;
				                // The new card's dictionary is required and is written into the
				                // card member without creating it. Its fields match new_cards,
				                // including the nested skill_lv and passive lists.
				                subSubSubDic = subSubDic["card"] as IDictionary;
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.uniqid = Convert.ToInt64(subSubSubDic["uniqid"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.cardid = Convert.ToInt32(subSubSubDic["cardid"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.lv = Convert.ToInt32(subSubSubDic["lv"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.lv_max = Convert.ToInt32(subSubSubDic["lv_max"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.exp = Convert.ToInt32(subSubSubDic["exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.love = Convert.ToInt32(subSubSubDic["love"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic["skill_lv"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.skill_lv = new short[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.skill_lv[subSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubDynamicArray[subSubSubDynamicArrayIndex]);
										}
									}
				                }
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.hp = Convert.ToInt32(subSubSubDic["hp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.atkp = Convert.ToInt32(subSubSubDic["atkp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.intp = Convert.ToInt32(subSubSubDic["intp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.mndp = Convert.ToInt32(subSubSubDic["mndp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.next_lv_exp = Convert.ToInt32(subSubSubDic["next_lv_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.now_lv_exp = Convert.ToInt32(subSubSubDic["now_lv_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.add_exp = Convert.ToInt32(subSubSubDic["add_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.base_add_price = Convert.ToInt32(subSubSubDic["base_add_price"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.is_lock = Convert.ToSByte(subSubSubDic["is_lock"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.create_time = Convert.ToInt32(subSubSubDic["create_time"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.fame = Convert.ToInt32(subSubSubDic["fame"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.slot = Convert.ToInt32(subSubSubDic["slot"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic["passive"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive = new PassiveInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex] = new PassiveInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex].hp = Convert.ToInt32(subSubSubSubDic["hp"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex].atkp = Convert.ToInt32(subSubSubSubDic["atkp"]);
										}
									}
				                }
				                // A separate variable holds old_card's dictionary, so subSubSubDic
				                // still refers to the new card's data. That keeps reads of the new
				                // card correct if code is later added below this point.
				                IDictionary subSubSubDic2;
				                // old_card must also be present; its fields mirror the new card's
				                // exactly. Comparing the two is left to the code that reads the
				                // result.
				                subSubSubDic2 = subSubDic["old_card"] as IDictionary;
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.uniqid = Convert.ToInt64(subSubSubDic2["uniqid"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.cardid = Convert.ToInt32(subSubSubDic2["cardid"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.lv = Convert.ToInt32(subSubSubDic2["lv"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.lv_max = Convert.ToInt32(subSubSubDic2["lv_max"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.exp = Convert.ToInt32(subSubSubDic2["exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.love = Convert.ToInt32(subSubSubDic2["love"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic2["skill_lv"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.skill_lv = new short[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.skill_lv[subSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubDynamicArray[subSubSubDynamicArrayIndex]);
										}
									}
				                }
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.hp = Convert.ToInt32(subSubSubDic2["hp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.atkp = Convert.ToInt32(subSubSubDic2["atkp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.intp = Convert.ToInt32(subSubSubDic2["intp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.mndp = Convert.ToInt32(subSubSubDic2["mndp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.next_lv_exp = Convert.ToInt32(subSubSubDic2["next_lv_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.now_lv_exp = Convert.ToInt32(subSubSubDic2["now_lv_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.add_exp = Convert.ToInt32(subSubSubDic2["add_exp"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.base_add_price = Convert.ToInt32(subSubSubDic2["base_add_price"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.is_lock = Convert.ToSByte(subSubSubDic2["is_lock"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.create_time = Convert.ToInt32(subSubSubDic2["create_time"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.fame = Convert.ToInt32(subSubSubDic2["fame"]);
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.slot = Convert.ToInt32(subSubSubDic2["slot"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic2["passive"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.passive = new PassiveInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.passive[subSubSubDynamicArrayIndex] = new PassiveInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.passive[subSubSubDynamicArrayIndex].hp = Convert.ToInt32(subSubSubSubDic["hp"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].old_card.passive[subSubSubDynamicArrayIndex].atkp = Convert.ToInt32(subSubSubSubDic["atkp"]);
										}
									}
				                }
				                // success_type comes from the card-level dictionary, not from
				                // either card object.
				                receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].success_type = Convert.ToInt32(subSubDic["success_type"]);
				                {
				                	// exp_up entries each hold old and new exp and level values
				                	// plus is_lv_max. Any of these lists may be absent, leaving
				                	// its field null.
				                	var subSubSubDynamicArray = subSubDic["exp_up"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up = new CardFusionExpUpInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex] = new CardFusionExpUpInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex].old_exp = Convert.ToInt32(subSubSubSubDic["old_exp"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex].new_exp = Convert.ToInt32(subSubSubSubDic["new_exp"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex].old_lv = Convert.ToInt32(subSubSubSubDic["old_lv"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex].new_lv = Convert.ToInt32(subSubSubSubDic["new_lv"]);
						                    // is_lv_max is read as an int, while is_fame_max and
						                    // is_max elsewhere are sbytes. Only the sbyte flags
						                    // reject values outside -128 to 127.
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].exp_up[subSubSubDynamicArrayIndex].is_lv_max = Convert.ToInt32(subSubSubSubDic["is_lv_max"]);
										}
									}
				                }
				                {
				                	// fame_up holds old and new fame values per entry. For
				                	// example, [{"old_fame":1,"new_fame":2,"is_fame_max":false}]
				                	// gives one entry with values 1, 2 and 0.
				                	var subSubSubDynamicArray = subSubDic["fame_up"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].fame_up = new CardFusionFameUpInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].fame_up[subSubSubDynamicArrayIndex] = new CardFusionFameUpInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].fame_up[subSubSubDynamicArrayIndex].old_fame = Convert.ToInt32(subSubSubSubDic["old_fame"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].fame_up[subSubSubDynamicArrayIndex].new_fame = Convert.ToInt32(subSubSubSubDic["new_fame"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].fame_up[subSubSubDynamicArrayIndex].is_fame_max = Convert.ToSByte(subSubSubSubDic["is_fame_max"]);
										}
									}
				                }
				                {
				                	// Each card's reward list repeats the top-level result_rewards
				                	// layout, parsed inline a second time. A change to the reward
				                	// format has to be made in every copy.
				                	var subSubSubDynamicArray = subSubDic["rewards"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards = new ResultRewardInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex] = new ResultRewardInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    IDictionary subSubSubSubSubDic;
						                    // The reward dictionary is required in each reward
						                    // entry and is assigned to a variable declared outside
						                    // this statement, so the add loop below can reuse it.
						                    subSubSubSubSubDic = subSubSubSubDic["reward"] as IDictionary;
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.type = Convert.ToInt32(subSubSubSubSubDic["type"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.num = Convert.ToInt32(subSubSubSubSubDic["num"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subSubSubSubSubDic["reward_typeid"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_lv = Convert.ToInt16(subSubSubSubSubDic["card_lv"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_fame = Convert.ToInt16(subSubSubSubSubDic["card_fame"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_love = Convert.ToInt32(subSubSubSubSubDic["card_love"]);
						                    {
						                    	var subSubSubSubSubDynamicArray = subSubSubSubSubDic["card_skill_lv"] as IList;
						                    	if (subSubSubSubSubDynamicArray != null && subSubSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_skill_lv = new short[subSubSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubDynamicArrayIndex < subSubSubSubSubDynamicArray.Count; subSubSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_skill_lv[subSubSubSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubSubSubDynamicArray[subSubSubSubSubDynamicArrayIndex]);
													}
												}
						                    }
						                    {
						                    	// uniqid is read from the reward entry, not from its
						                    	// nested reward, just as at the top level.
						                    	var subSubSubSubSubDynamicArray = subSubSubSubDic["uniqid"] as IList;
						                    	if (subSubSubSubSubDynamicArray != null && subSubSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].uniqid = new long[subSubSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubDynamicArrayIndex < subSubSubSubSubDynamicArray.Count; subSubSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].uniqid[subSubSubSubSubDynamicArrayIndex] = Convert.ToInt64(subSubSubSubSubDynamicArray[subSubSubSubSubDynamicArrayIndex]);
													}
												}
						                    }
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].is_new = Convert.ToSByte(subSubSubSubDic["is_new"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].auto_fusion_used = Convert.ToInt32(subSubSubSubDic["auto_fusion_used"]);
						                    receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].auto_loveup_used = Convert.ToInt32(subSubSubSubDic["auto_loveup_used"]);
						                    {
						                    	var subSubSubSubDynamicArray = subSubSubSubDic["add"] as IList;
						                    	if (subSubSubSubDynamicArray != null && subSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add = new AddResultRewardInfo[subSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubDynamicArrayIndex = 0; subSubSubSubDynamicArrayIndex < subSubSubSubDynamicArray.Count; subSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex] = new AddResultRewardInfo();

								                        // This reuses subSubSubSubSubDic and overwrites the
								                        // enclosing entry's reward dictionary. That has no
								                        // effect here, because that reward was fully read
								                        // above and the variable is reassigned on the next
								                        // outer iteration. Code added after this loop that
								                        // reads the variable would see the last add element
								                        // instead.
								                        subSubSubSubSubDic = subSubSubSubDynamicArray[subSubSubSubDynamicArrayIndex] as IDictionary;
								                        IDictionary subSubSubSubSubSubDic;
								                        // The reward nested in the add element is required;
								                        // its card_skill_lv list is optional as elsewhere.
								                        subSubSubSubSubSubDic = subSubSubSubSubDic["reward"] as IDictionary;
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.type = Convert.ToInt32(subSubSubSubSubSubDic["type"]);
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.num = Convert.ToInt32(subSubSubSubSubSubDic["num"]);
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subSubSubSubSubSubDic["reward_typeid"]);
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_lv = Convert.ToInt16(subSubSubSubSubSubDic["card_lv"]);
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_fame = Convert.ToInt16(subSubSubSubSubSubDic["card_fame"]);
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_love = Convert.ToInt32(subSubSubSubSubSubDic["card_love"]);
								                        {
								                        	var subSubSubSubSubSubDynamicArray = subSubSubSubSubSubDic["card_skill_lv"] as IList;
								                        	if (subSubSubSubSubSubDynamicArray != null && subSubSubSubSubSubDynamicArray.Count > 0)
								                        	{
																receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_skill_lv = new short[subSubSubSubSubSubDynamicArray.Count];
								                        		for (int subSubSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubSubDynamicArrayIndex < subSubSubSubSubSubDynamicArray.Count; subSubSubSubSubSubDynamicArrayIndex++)
										                        {
										                            receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_skill_lv[subSubSubSubSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubSubSubSubDynamicArray[subSubSubSubSubSubDynamicArrayIndex]);
																}
															}
								                        }
								                        // Here subSubSubSubSubDic is the add element, so
								                        // is_new is taken from the element and not from its
								                        // reward.
								                        receiveData.auto_fusion_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].is_new = Convert.ToSByte(subSubSubSubSubDic["is_new"]);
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
    	{
    		// Loveup results have a notify_type, a card list and an items list. Unlike fusion
    		// results, they carry no gold fields.
    		var dynamicArray = deserializedData["auto_loveup_result"] as IList;
        	if (dynamicArray != null && dynamicArray.Count > 0)
        	{
				receiveData.auto_loveup_result = new AutoLoveupResultInfo[dynamicArray.Count];
	    		for (int dynamicArrayIndex = 0; dynamicArrayIndex < dynamicArray.Count; dynamicArrayIndex++)
		        {
		            receiveData.auto_loveup_result[dynamicArrayIndex] = new AutoLoveupResultInfo();

		            IDictionary dic = dynamicArray[dynamicArrayIndex] as IDictionary;
		            receiveData.auto_loveup_result[dynamicArrayIndex].notify_type = Convert.ToInt32(dic["notify_type"]);
		            {
		            	var subDynamicArray = dic["card"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							// Each loveup card holds one card object plus love_up and rewards
							// lists. No old_card is read here.
							receiveData.auto_loveup_result[dynamicArrayIndex].card = new CardLoveupResultInfo[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex] = new CardLoveupResultInfo();

				                IDictionary subSubDic = subDynamicArray[subDynamicArrayIndex] as IDictionary;
				                IDictionary subSubSubDic;
				                // The card dictionary is required and uses the same full card
				                // layout as new_cards, with optional skill_lv and passive lists.
				                subSubSubDic = subSubDic["card"] as IDictionary;
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.uniqid = Convert.ToInt64(subSubSubDic["uniqid"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.cardid = Convert.ToInt32(subSubSubDic["cardid"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.lv = Convert.ToInt32(subSubSubDic["lv"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.lv_max = Convert.ToInt32(subSubSubDic["lv_max"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.exp = Convert.ToInt32(subSubSubDic["exp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.love = Convert.ToInt32(subSubSubDic["love"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic["skill_lv"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.skill_lv = new short[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.skill_lv[subSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubDynamicArray[subSubSubDynamicArrayIndex]);
										}
									}
				                }
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.hp = Convert.ToInt32(subSubSubDic["hp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.atkp = Convert.ToInt32(subSubSubDic["atkp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.intp = Convert.ToInt32(subSubSubDic["intp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.mndp = Convert.ToInt32(subSubSubDic["mndp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.next_lv_exp = Convert.ToInt32(subSubSubDic["next_lv_exp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.now_lv_exp = Convert.ToInt32(subSubSubDic["now_lv_exp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.add_exp = Convert.ToInt32(subSubSubDic["add_exp"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.base_add_price = Convert.ToInt32(subSubSubDic["base_add_price"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.is_lock = Convert.ToSByte(subSubSubDic["is_lock"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.create_time = Convert.ToInt32(subSubSubDic["create_time"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.fame = Convert.ToInt32(subSubSubDic["fame"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.slot = Convert.ToInt32(subSubSubDic["slot"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic["passive"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive = new PassiveInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex] = new PassiveInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex].hp = Convert.ToInt32(subSubSubSubDic["hp"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].card.passive[subSubSubDynamicArrayIndex].atkp = Convert.ToInt32(subSubSubSubDic["atkp"]);
										}
									}
				                }
				                {
				                	// love_up entries hold old_love, new_love and an is_max flag.
				                	// An absent or empty list leaves the field null.
				                	var subSubSubDynamicArray = subSubDic["love_up"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].love_up = new CardLoveupInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].love_up[subSubSubDynamicArrayIndex] = new CardLoveupInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].love_up[subSubSubDynamicArrayIndex].old_love = Convert.ToInt32(subSubSubSubDic["old_love"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].love_up[subSubSubDynamicArrayIndex].new_love = Convert.ToInt32(subSubSubSubDic["new_love"]);
						                    // is_max goes through Convert.ToSByte, so a boolean
						                    // becomes 0 or 1.
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].love_up[subSubSubDynamicArrayIndex].is_max = Convert.ToSByte(subSubSubSubDic["is_max"]);
										}
									}
				                }
				                {
				                	// Same reward layout as in the fusion branch, including the
				                	// nested add list.
				                	var subSubSubDynamicArray = subSubDic["rewards"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards = new ResultRewardInfo[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex] = new ResultRewardInfo();

						                    IDictionary subSubSubSubDic = subSubSubDynamicArray[subSubSubDynamicArrayIndex] as IDictionary;
						                    IDictionary subSubSubSubSubDic;
						                    subSubSubSubSubDic = subSubSubSubDic["reward"] as IDictionary;
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.type = Convert.ToInt32(subSubSubSubSubDic["type"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.num = Convert.ToInt32(subSubSubSubSubDic["num"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subSubSubSubSubDic["reward_typeid"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_lv = Convert.ToInt16(subSubSubSubSubDic["card_lv"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_fame = Convert.ToInt16(subSubSubSubSubDic["card_fame"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_love = Convert.ToInt32(subSubSubSubSubDic["card_love"]);
						                    {
						                    	var subSubSubSubSubDynamicArray = subSubSubSubSubDic["card_skill_lv"] as IList;
						                    	if (subSubSubSubSubDynamicArray != null && subSubSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_skill_lv = new short[subSubSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubDynamicArrayIndex < subSubSubSubSubDynamicArray.Count; subSubSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].reward.card_skill_lv[subSubSubSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubSubSubDynamicArray[subSubSubSubSubDynamicArrayIndex]);
													}
												}
						                    }
						                    {
						                    	var subSubSubSubSubDynamicArray = subSubSubSubDic["uniqid"] as IList;
						                    	if (subSubSubSubSubDynamicArray != null && subSubSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].uniqid = new long[subSubSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubDynamicArrayIndex < subSubSubSubSubDynamicArray.Count; subSubSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].uniqid[subSubSubSubSubDynamicArrayIndex] = Convert.ToInt64(subSubSubSubSubDynamicArray[subSubSubSubSubDynamicArrayIndex]);
													}
												}
						                    }
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].is_new = Convert.ToSByte(subSubSubSubDic["is_new"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].auto_fusion_used = Convert.ToInt32(subSubSubSubDic["auto_fusion_used"]);
						                    receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].auto_loveup_used = Convert.ToInt32(subSubSubSubDic["auto_loveup_used"]);
						                    {
						                    	var subSubSubSubDynamicArray = subSubSubSubDic["add"] as IList;
						                    	if (subSubSubSubDynamicArray != null && subSubSubSubDynamicArray.Count > 0)
						                    	{
													receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add = new AddResultRewardInfo[subSubSubSubDynamicArray.Count];
						                    		for (int subSubSubSubDynamicArrayIndex = 0; subSubSubSubDynamicArrayIndex < subSubSubSubDynamicArray.Count; subSubSubSubDynamicArrayIndex++)
								                    {
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex] = new AddResultRewardInfo();

								                        // The same variable reuse as in the fusion branch
								                        // applies: after this line, the variable no longer
								                        // holds the entry's reward dictionary.
								                        subSubSubSubSubDic = subSubSubSubDynamicArray[subSubSubSubDynamicArrayIndex] as IDictionary;
								                        IDictionary subSubSubSubSubSubDic;
								                        subSubSubSubSubSubDic = subSubSubSubSubDic["reward"] as IDictionary;
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.type = Convert.ToInt32(subSubSubSubSubSubDic["type"]);
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.num = Convert.ToInt32(subSubSubSubSubSubDic["num"]);
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.reward_typeid = Convert.ToInt32(subSubSubSubSubSubDic["reward_typeid"]);
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_lv = Convert.ToInt16(subSubSubSubSubSubDic["card_lv"]);
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_fame = Convert.ToInt16(subSubSubSubSubSubDic["card_fame"]);
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_love = Convert.ToInt32(subSubSubSubSubSubDic["card_love"]);
								                        {
								                        	var subSubSubSubSubSubDynamicArray = subSubSubSubSubSubDic["card_skill_lv"] as IList;
								                        	if (subSubSubSubSubSubDynamicArray != null && subSubSubSubSubSubDynamicArray.Count > 0)
								                        	{
																receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_skill_lv = new short[subSubSubSubSubSubDynamicArray.Count];
								                        		for (int subSubSubSubSubSubDynamicArrayIndex = 0; subSubSubSubSubSubDynamicArrayIndex < subSubSubSubSubSubDynamicArray.Count; subSubSubSubSubSubDynamicArrayIndex++)
										                        {
										                            receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].reward.card_skill_lv[subSubSubSubSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubSubSubSubDynamicArray[subSubSubSubSubSubDynamicArrayIndex]);
																}
															}
								                        }
								                        // is_new comes from the add element dictionary.
								                        receiveData.auto_loveup_result[dynamicArrayIndex].card[subDynamicArrayIndex].rewards[subSubSubDynamicArrayIndex].add[subSubSubSubDynamicArrayIndex].is_new = Convert.ToSByte(subSubSubSubSubDic["is_new"]);
													}
												}
						                    }
										}
									}
				                }
							}
						}
		            }
		            {
		            	// items sits on the loveup result itself, not on each card, and uses the
		            	// same layout as new_items, with a required exchange and reward.
		            	var subDynamicArray = dic["items"] as IList;
		            	if (subDynamicArray != null && subDynamicArray.Count > 0)
		            	{
							receiveData.auto_loveup_result[dynamicArrayIndex].items = new ItemInfo[subDynamicArray.Count];
		            		for (int subDynamicArrayIndex = 0; subDynamicArrayIndex < subDynamicArray.Count; subDynamicArrayIndex++)
				            {
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex] = new ItemInfo();

				                IDictionary subSubDic = subDynamicArray[subDynamicArrayIndex] as IDictionary;
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].itemid = Convert.ToInt32(subSubDic["itemid"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].num = Convert.ToInt32(subSubDic["num"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].limit_time = Convert.ToInt32(subSubDic["limit_time"]);
				                IDictionary subSubSubDic;
				                // exchange must be present for every item in this list, since it
				                // is indexed without a check.
				                subSubSubDic = subSubDic["exchange"] as IDictionary;
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.is_appear_event = Convert.ToSByte(subSubSubDic["is_appear_event"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.eventid = Convert.ToInt32(subSubSubDic["eventid"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.need_num = Convert.ToInt32(subSubSubDic["need_num"]);
				                // A separate name keeps the reward dictionary apart from
				                // exchange's, mirroring the old_card naming above.
				                IDictionary subSubSubDic2;
				                subSubSubDic2 = subSubSubDic["reward"] as IDictionary;
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.type = Convert.ToInt32(subSubSubDic2["type"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.num = Convert.ToInt32(subSubSubDic2["num"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.reward_typeid = Convert.ToInt32(subSubSubDic2["reward_typeid"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.card_lv = Convert.ToInt16(subSubSubDic2["card_lv"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.card_fame = Convert.ToInt16(subSubSubDic2["card_fame"]);
				                receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.card_love = Convert.ToInt32(subSubSubDic2["card_love"]);
				                {
				                	var subSubSubDynamicArray = subSubSubDic2["card_skill_lv"] as IList;
				                	if (subSubSubDynamicArray != null && subSubSubDynamicArray.Count > 0)
				                	{
										receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.card_skill_lv = new short[subSubSubDynamicArray.Count];
				                		for (int subSubSubDynamicArrayIndex = 0; subSubSubDynamicArrayIndex < subSubSubDynamicArray.Count; subSubSubDynamicArrayIndex++)
						                {
						                    receiveData.auto_loveup_result[dynamicArrayIndex].items[subDynamicArrayIndex].exchange.reward.card_skill_lv[subSubSubDynamicArrayIndex] = Convert.ToInt16(subSubSubDynamicArray[subSubSubDynamicArrayIndex]);
										}
									}
				                }
							}
						}
		            }
				}
			}
        }
        // Reached only when every lookup and conversion succeeded. The handler then receives the
        // populated object, in which any list that was missing or empty is still null.
        return onPresentBoxMultiRecv2(receiveData);
    }
}
}
