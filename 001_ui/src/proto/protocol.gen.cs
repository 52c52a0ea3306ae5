/*
 * Turns the raw text reply to a team battle solo end request into a TeamBattleSoloEndReceiveData
 * object and passes it to onTeamBattleSoloEnd, whose return value becomes this method's own. The
 * reply is split into three newline-separated parts: a common status line, a JSON body and a popup
 * message line. CommonReceive and PopupReceive check the status and message lines before the body
 * is touched. MiniJSON then turns the body into nested IDictionary and IList objects, and the code
 * copies them field by field into the data object, descending through reward, card, notice and
 * result lists. Every exit after the split, early or normal, goes through the same callback, which
 * gets either the filled object or the untouched default one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace proto {
public partial class ProtoGen {

/// <summary>
/// Takes the whole reply text in __back__ and returns whatever onTeamBattleSoloEnd returns; the
/// method adds no status code of its own. A null __back__ throws at the Split below before any
/// callback runs, so that case never reaches onTeamBattleSoloEnd. Any other problem either ends in
/// an early return with default data or throws from a Convert call, a cast or an index lookup in
/// the body. An exception there leaves the callback uncalled and loses every field already copied.
/// </summary>
public  int TeamBattleSoloEndReceive( string __back__ )
{
    // 文字列分解.
    string[] __lines__ = __back__.Split('\n');
    // Splitting an empty string yields one empty element, so index 0 always exists and the common
    // line needs no length guard. Example: "A\nB\nC" gives common "A", result "B" and message "C",
    // and anything after a third newline is dropped. Only '\n' separates parts, so a reply with
    // "\r\n" line endings keeps a trailing '\r' on the first two parts, and those parts reach
    // CommonReceive and the deserializer with it.
    string __common__    = __lines__[0];
    // The length guards let short replies through without an IndexOutOfRangeException. A one-line
    // reply gives an empty result and an empty message, and a two-line reply gives an empty
    // message only. The JSON body must fit on one line: a raw newline inside it cuts the body at
    // that point and pushes the rest into the message slot, where PopupReceive sees it.
    string __result__    = (__lines__.Length > 1) ? __lines__[1] : string.Empty;
    // The message is the third part but is handed to PopupReceive before the body is checked or
    // parsed. So a popup line is processed even when the body turns out to be empty and the
    // callback then gets only default data.
    string __message__   = (__lines__.Length > 2) ? __lines__[2] : string.Empty;

    // データ初期化.
    TeamBattleSoloEndReceiveData __param__ = new TeamBattleSoloEndReceiveData();

    // 共通部処理.
    if (this.CommonReceive(__common__) < 0) return this.onTeamBattleSoloEnd(__param__);
    // This check runs only when CommonReceive returned zero or more; a negative value there has
    // already sent the untouched default object to the callback. A negative PopupReceive result
    // does the same. Either failure skips all JSON parsing, and the callback sees only what the
    // TeamBattleSoloEndReceiveData constructor set up. The order matters: if the two checks were
    // swapped, a popup line would be processed even for a reply whose common line fails.
    if (this.PopupReceive(__message__) < 0) return this.onTeamBattleSoloEnd(__param__);
    // An empty body is not treated as an error: the callback still runs with the default object,
    // once both checks have passed. One- and two-line replies also end here, because the result
    // slot was filled with string.Empty above. A body of only spaces is not empty, so it passes
    // this test and goes on to the deserializer.
    if (__result__.Length == 0 ) return this.onTeamBattleSoloEnd(__param__);

    //戻り値の設定

    IDictionary __res__ = (IDictionary)MiniJSON.Json.Deserialize(__result__);

    // From here on the body is taken to be a JSON object: MiniJSON yields integers as long,
    // fractions as double and objects as string-keyed dictionaries, and a top-level array would
    // fail the IDictionary cast. Convert.ToSByte narrows with a range check, so an is_clear of 1
    // stores 1 and 200 throws OverflowException. A missing key reads as null through the
    // non-generic indexer, and Convert turns null into 0. JSON true and false convert to 1 and 0.
    __param__.is_clear                                                  	= Convert.ToSByte(__res__["is_clear"]);
    
    { IDictionary __userinfo__ = (IDictionary)__res__["user"];
    
        // Unlike the lists below, which are tested for null, the 'user' object is used directly,
        // so a body without it throws NullReferenceException at this first read. The values are
        // written into __param__.user without constructing it, so the new data object has to
        // supply that member already. Convert.ToInt32 checks range: a userid of 3000000000 throws
        // OverflowException instead of wrapping, and the rest of the body is then never read.
        __param__.user.userid                                           	= Convert.ToInt32(__userinfo__["userid"]);
        // This is a plain cast, not a conversion. A JSON string passes through, and a missing key
        // or JSON null gives null. A number in this slot throws InvalidCastException, because
        // MiniJSON hands it over as a boxed long and a long is not a string. The same holds for
        // every other (string) read in this method, such as comment, inviteid, tag_name and
        // bridgeid.
        __param__.user.name                                             	= (string)__userinfo__["name"];
        // active_arthur_type is kept as sbyte, so only values from -128 to 127 fit. A JSON 5
        // stores 5 and a JSON 300 throws OverflowException, which stops the parse before the
        // remaining user fields are filled. A fraction such as 2.5 is rounded to even first,
        // giving 2.
        __param__.user.active_arthur_type                               	= Convert.ToSByte(__userinfo__["active_arthur_type"]);
        __param__.user.arthur_rank                                      	= Convert.ToInt32(__userinfo__["arthur_rank"]);
        __param__.user.lv                                               	= Convert.ToInt32(__userinfo__["lv"]);
        // exp, now_lv_exp and next_lv_exp are copied as three independent ints. Nothing here
        // checks their order or derives a ratio or remainder from them, so the data object holds
        // exactly what was sent, even if one figure falls outside the range of the other two.
        __param__.user.exp                                              	= Convert.ToInt32(__userinfo__["exp"]);
        __param__.user.now_lv_exp                                       	= Convert.ToInt32(__userinfo__["now_lv_exp"]);
        __param__.user.next_lv_exp                                      	= Convert.ToInt32(__userinfo__["next_lv_exp"]);
        __param__.user.fame                                             	= Convert.ToInt32(__userinfo__["fame"]);
        // leader_card_uniqid is the only long in the user block. An id beyond the int range, such
        // as 5000000000, survives here because MiniJSON already yields a long and Convert.ToInt64
        // passes it through unchanged. The same id read with ToInt32 would throw.
        __param__.user.leader_card_uniqid                               	= Convert.ToInt64(__userinfo__["leader_card_uniqid"]);
        // leader_cardid is a separate int from leader_card_uniqid. The two are read independently,
        // and nothing here checks that they refer to the same card.
        __param__.user.leader_cardid                                    	= Convert.ToInt32(__userinfo__["leader_cardid"]);
        __param__.user.comment                                          	= (string)__userinfo__["comment"];
        // ap, ap_max, ap_next_sec and ap_heal_sec are copied one by one with no clamping. An ap
        // above ap_max, or a negative second count, reaches the data object unchanged.
        __param__.user.ap                                               	= Convert.ToInt32(__userinfo__["ap"]);
        __param__.user.ap_max                                           	= Convert.ToInt32(__userinfo__["ap_max"]);
        __param__.user.ap_next_sec                                      	= Convert.ToInt32(__userinfo__["ap_next_sec"]);
        __param__.user.ap_heal_sec                                      	= Convert.ToInt32(__userinfo__["ap_heal_sec"]);
        // The bp group mirrors the ap group exactly: the same four key suffixes, the same int
        // conversion and the same lack of cross-checks between the values.
        __param__.user.bp                                               	= Convert.ToInt32(__userinfo__["bp"]);
        __param__.user.bp_max                                           	= Convert.ToInt32(__userinfo__["bp_max"]);
        __param__.user.bp_next_sec                                      	= Convert.ToInt32(__userinfo__["bp_next_sec"]);
        __param__.user.bp_heal_sec                                      	= Convert.ToInt32(__userinfo__["bp_heal_sec"]);
        // The card and card_container counters are four plain ints each. A value sent as a JSON
        // fraction is rounded by Convert.ToInt32 to the nearest even integer on a tie: 12.5
        // becomes 12 and 13.5 becomes 14. A fraction with any other part, such as 12.7, rounds
        // normally to 13.
        __param__.user.card_max_extend                                  	= Convert.ToInt32(__userinfo__["card_max_extend"]);
        __param__.user.card_num                                         	= Convert.ToInt32(__userinfo__["card_num"]);
        __param__.user.card_max                                         	= Convert.ToInt32(__userinfo__["card_max"]);
        __param__.user.card_extend_limit                                	= Convert.ToInt32(__userinfo__["card_extend_limit"]);
        __param__.user.card_container_num                               	= Convert.ToInt32(__userinfo__["card_container_num"]);
        __param__.user.card_container_max_extend                        	= Convert.ToInt32(__userinfo__["card_container_max_extend"]);
        __param__.user.card_container_max                               	= Convert.ToInt32(__userinfo__["card_container_max"]);
        __param__.user.card_container_extend_limit                      	= Convert.ToInt32(__userinfo__["card_container_extend_limit"]);
        // sphr_num and sphr_max, like friend_max and its extend fields below, are stored as sent.
        // No relation such as num not exceeding max is enforced while copying.
        __param__.user.sphr_num                                         	= Convert.ToInt32(__userinfo__["sphr_num"]);
        __param__.user.sphr_max                                         	= Convert.ToInt32(__userinfo__["sphr_max"]);
        __param__.user.friend_max                                       	= Convert.ToInt32(__userinfo__["friend_max"]);
        __param__.user.friend_max_extend                                	= Convert.ToInt32(__userinfo__["friend_max_extend"]);
        __param__.user.friend_extend_limit                              	= Convert.ToInt32(__userinfo__["friend_extend_limit"]);
        // gold, fp, coin and coin_free are 32-bit ints. A value above 2147483647 throws
        // OverflowException and aborts the whole parse, so the callback is not reached at all for
        // that reply.
        __param__.user.gold                                             	= Convert.ToInt32(__userinfo__["gold"]);
        __param__.user.fp                                               	= Convert.ToInt32(__userinfo__["fp"]);
        __param__.user.coin                                             	= Convert.ToInt32(__userinfo__["coin"]);
        __param__.user.coin_free                                        	= Convert.ToInt32(__userinfo__["coin_free"]);
        // enter_state and navi_type use the same sbyte narrowing as active_arthur_type: 0 to 127
        // and negatives down to -128 fit, and 128 or more throws.
        __param__.user.enter_state                                      	= Convert.ToSByte(__userinfo__["enter_state"]);
        __param__.user.navi_type                                        	= Convert.ToSByte(__userinfo__["navi_type"]);
        // inviteid is read with a cast rather than Convert, so a numeric id sent without quotes
        // throws InvalidCastException. Only a JSON string or null is accepted.
        __param__.user.inviteid                                         	= (string)__userinfo__["inviteid"];

        
        { IList __jobsinfo__ = (IList)__userinfo__["jobs"];
        
            // Lists are guarded. A missing 'jobs' key or JSON null gives a null IList, and an
            // empty JSON array gives Count 0; both skip allocation, so user.jobs keeps the value
            // the data object started with rather than becoming a zero-length array. A JSON object
            // in this slot fails the IList cast and throws. Every list in this method follows the
            // same rule.
            if( __jobsinfo__ != null && __jobsinfo__.Count > 0 )
            {
                // The array is sized from the JSON count, so output element i always comes from
                // input element i. Three job entries produce jobs[0] to jobs[2] in the same order,
                // with nothing sorted, filtered or merged.
                __param__.user.jobs = new JobInfo[__jobsinfo__.Count];
            
                for( int __jobsinfo_no__ = 0; __jobsinfo_no__ < __jobsinfo__.Count; __jobsinfo_no__ ++ )
                {
        
                    // Each element is created before its fields are written. For a reference
                    // element type, a new array holds only nulls, so the writes below would throw
                    // without this step.
                    __param__.user.jobs[__jobsinfo_no__] = new JobInfo();

                    
                    { IDictionary __jobsinfo_detail__ = (IDictionary)__jobsinfo__[__jobsinfo_no__];

                        // Each job entry must be a JSON object, since a number or list in its
                        // place fails the IDictionary cast. Only hp, atkp, intp and mndp are read;
                        // any other keys in the entry are ignored, and a missing one of the four
                        // becomes 0.
                        __param__.user.jobs[__jobsinfo_no__].hp                 = Convert.ToInt32(__jobsinfo_detail__["hp"]);
                        __param__.user.jobs[__jobsinfo_no__].atkp               = Convert.ToInt32(__jobsinfo_detail__["atkp"]);
                        __param__.user.jobs[__jobsinfo_no__].intp               = Convert.ToInt32(__jobsinfo_detail__["intp"]);
                        __param__.user.jobs[__jobsinfo_no__].mndp               = Convert.ToInt32(__jobsinfo_detail__["mndp"]);
                    }
                }
            }
        }
        // The user block resumes after the jobs list. Key order in the JSON does not matter,
        // because each value is looked up by name rather than by position.
        __param__.user.deck_max_per_arthur                              	= Convert.ToInt32(__userinfo__["deck_max_per_arthur"]);
        // tag_name, like name and comment above, is kept as sent, including null when the key is
        // missing. No trimming or length check is applied here.
        __param__.user.tag_name                                         	= (string)__userinfo__["tag_name"];
        __param__.user.support_deck_set_card_num                        	= Convert.ToInt32(__userinfo__["support_deck_set_card_num"]);
        // bridgeid is another string cast; a numeric value here throws InvalidCastException rather
        // than being converted to text.
        __param__.user.bridgeid                                         	= (string)__userinfo__["bridgeid"];
        // buddy_num and buddy_max close the user block. After this, __param__.user has had every
        // field listed here written, with absent scalar keys written as 0 and absent string keys
        // as null.
        __param__.user.buddy_num                                        	= Convert.ToInt32(__userinfo__["buddy_num"]);
        __param__.user.buddy_max                                        	= Convert.ToInt32(__userinfo__["buddy_max"]);
    }
    
    { IList __result_rewardsinfo__ = (IList)__res__["result_rewards"];
    
        // result_rewards and the reward lists that follow share one ResultRewardInfo shape: a
        // required 'reward' object, an optional 'uniqid' list, three scalars and an optional 'add'
        // list. Each copy of that shape is written out in full where it is used. A key added to
        // the shape must therefore be added at every copy in this method, or some lists will
        // silently leave it at its default.
        if( __result_rewardsinfo__ != null && __result_rewardsinfo__.Count > 0 )
        {
            // As with jobs, the array length equals the JSON count. Two reward entries produce
            // result_rewards[0] and result_rewards[1] in input order.
            __param__.result_rewards = new ResultRewardInfo[__result_rewardsinfo__.Count];
        
            for( int __result_rewardsinfo_no__ = 0; __result_rewardsinfo_no__ < __result_rewardsinfo__.Count; __result_rewardsinfo_no__ ++ )
            {
        
                // The element is created first because its reward, uniqid and add members are
                // written next; without it, a reference element type would throw on the first
                // write.
                __param__.result_rewards[__result_rewardsinfo_no__] = new ResultRewardInfo();

                
                { IDictionary __result_rewardsinfo_detail__ = (IDictionary)__result_rewardsinfo__[__result_rewardsinfo_no__];

                    
                    { IDictionary __rewardi__ = (IDictionary)__result_rewardsinfo_detail__["reward"];

                        // The inner 'reward' object is read without a null check and written into
                        // .reward without being constructed, so each entry must carry a reward
                        // object and each ResultRewardInfo must already provide its reward member.
                        // type, num and reward_typeid are ints, and num is not checked against any
                        // limit here.
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                        // card_lv and card_fame are narrowed to short. A level of 40 fits, while
                        // 40000 exceeds 32767 and throws OverflowException, ending the parse.
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                        // card_love is an int, unlike card_lv and card_fame just above, so a value
                        // of 40000 that would throw there is accepted here.
                        __param__.result_rewards[__result_rewardsinfo_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                    
                        // card_skill_lv is an optional list of shorts. [3, 1, 0] becomes a
                        // three-element short array in that order, and a missing or empty list
                        // leaves card_skill_lv at its initial value.
                        IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                        
                        if( __skillv__ != null && __skillv__.Count > 0 )
                        {
                            __param__.result_rewards[__result_rewardsinfo_no__].reward.card_skill_lv = new short[__skillv__.Count];
                        
                            for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                            {
                                // Each skill level is converted on its own. A fraction rounds half
                                // to even (2.5 gives 2, 3.5 gives 4), a numeric string such as "7"
                                // is parsed to 7, and a value above 32767 throws
                                // OverflowException.
                                __param__.result_rewards[__result_rewardsinfo_no__].reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                            }
                        }
                    }
                
                    // uniqid is a list of longs read from the entry itself, not from the inner
                    // reward object. Its length is not tied to reward.num or to any other field,
                    // so the ids are stored exactly as sent.
                    IList __uniqidi__ = (IList)__result_rewardsinfo_detail__["uniqid"];
                    
                    if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                    {
                        __param__.result_rewards[__result_rewardsinfo_no__].uniqid = new long[__uniqidi__.Count];
                    
                        for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                        {
                            // Each id goes through Convert.ToInt64, so ids beyond the int range,
                            // such as 9000000000, are kept whole.
                            __param__.result_rewards[__result_rewardsinfo_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                        }
                    }
                
                    // is_new is an sbyte flag. A JSON true gives 1, false gives 0, and a missing
                    // key also gives 0, so absence reads the same as false.
                    __param__.result_rewards[__result_rewardsinfo_no__].is_new = Convert.ToSByte(__result_rewardsinfo_detail__["is_new"]);
                    // auto_fusion_used and auto_loveup_used are ints read from the entry, not from
                    // the inner reward. They are copied without interpretation, so what their
                    // values mean is left to the consumer.
                    __param__.result_rewards[__result_rewardsinfo_no__].auto_fusion_used = Convert.ToInt32(__result_rewardsinfo_detail__["auto_fusion_used"]);
                    __param__.result_rewards[__result_rewardsinfo_no__].auto_loveup_used = Convert.ToInt32(__result_rewardsinfo_detail__["auto_loveup_used"]);
                
                    // 'add' holds further rewards attached to this entry. Each add entry has its
                    // own 'reward' object and is_new flag but no uniqid, auto counters or nested
                    // add, so the nesting stops one level down.
                    IList __addi__ = (IList)__result_rewardsinfo_detail__["add"];
                    
                    if( __addi__ != null && __addi__.Count > 0 )
                    {
                        __param__.result_rewards[__result_rewardsinfo_no__].add = new AddResultRewardInfo[__addi__.Count];
                    
                        for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                        {
                        
                            // An AddResultRewardInfo is created for each slot before its reward
                            // member is written, for the same reason as the outer elements.
                            __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__] = new AddResultRewardInfo();

                            
                            { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                
                                { IDictionary __rewardi__ = (IDictionary)__addi_detail__["reward"];

                                    // The add entry's reward object uses the same six scalar keys
                                    // as the outer reward, with the same int and short widths, so
                                    // the same overflow limits apply. This reward object is also
                                    // required and is not null-checked.
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                                    __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                                
                                    // The add reward's card_skill_lv is optional in the same way
                                    // as the outer one; an empty list leaves the field untouched.
                                    IList __skillvi__ = (IList)__rewardi__["card_skill_lv"];
                                    
                                    if( __skillvi__ != null && __skillvi__.Count > 0 )
                                    {
                                        __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                    
                                        for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                        {
                                            __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                        }
                                    }
                                }

                                // is_new on the add entry sits beside 'reward', not inside it, so
                                // it must be read from __addi_detail__ rather than __rewardi__.
                                __param__.result_rewards[__result_rewardsinfo_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __clear_rewardsinfo__ = (IList)__res__["clear_rewards"];
    
        // clear_rewards goes through the same steps as result_rewards but into its own array. The
        // two lists never share elements, so one can be filled while the other keeps its initial
        // value.
        if( __clear_rewardsinfo__ != null && __clear_rewardsinfo__.Count > 0 )
        {
            // Allocation happens only for a non-empty list, so clear_rewards keeps its initial
            // value when the key is missing or the array is empty.
            __param__.clear_rewards = new ResultRewardInfo[__clear_rewardsinfo__.Count];
        
            for( int __clear_rewardsinfo_no__ = 0; __clear_rewardsinfo_no__ < __clear_rewardsinfo__.Count; __clear_rewardsinfo_no__ ++ )
            {
        
                // A fresh ResultRewardInfo is created per slot, so entries in clear_rewards never
                // alias entries in result_rewards, even if the JSON repeats the same values.
                __param__.clear_rewards[__clear_rewardsinfo_no__] = new ResultRewardInfo();

                
                { IDictionary __clear_rewardsinfo_detail__ = (IDictionary)__clear_rewardsinfo__[__clear_rewardsinfo_no__];

                    
                    { IDictionary __rewardi__ = (IDictionary)__clear_rewardsinfo_detail__["reward"];

                        // The clear reward scalars use the same widths as before: int for type,
                        // num, reward_typeid and card_love, and short for card_lv and card_fame.
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                        __param__.clear_rewards[__clear_rewardsinfo_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                    
                        // The block-scoped name __skillv__ is reused here without conflict,
                        // because each sits inside its own braces.
                        IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                        
                        if( __skillv__ != null && __skillv__.Count > 0 )
                        {
                            __param__.clear_rewards[__clear_rewardsinfo_no__].reward.card_skill_lv = new short[__skillv__.Count];
                        
                            for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                            {
                                __param__.clear_rewards[__clear_rewardsinfo_no__].reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                            }
                        }
                    }
                
                    // uniqid for clear rewards is again read from the entry, one level above
                    // 'reward'.
                    IList __uniqidi__ = (IList)__clear_rewardsinfo_detail__["uniqid"];
                    
                    if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                    {
                        __param__.clear_rewards[__clear_rewardsinfo_no__].uniqid = new long[__uniqidi__.Count];
                    
                        for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                        {
                            __param__.clear_rewards[__clear_rewardsinfo_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                        }
                    }
                
                    // These three scalars are read after uniqid; since lookup is by name, the
                    // order of the keys in the JSON does not affect the result.
                    __param__.clear_rewards[__clear_rewardsinfo_no__].is_new = Convert.ToSByte(__clear_rewardsinfo_detail__["is_new"]);
                    __param__.clear_rewards[__clear_rewardsinfo_no__].auto_fusion_used = Convert.ToInt32(__clear_rewardsinfo_detail__["auto_fusion_used"]);
                    __param__.clear_rewards[__clear_rewardsinfo_no__].auto_loveup_used = Convert.ToInt32(__clear_rewardsinfo_detail__["auto_loveup_used"]);
                
                    // An optional add list follows, with the same one-level limit as in
                    // result_rewards.
                    IList __addi__ = (IList)__clear_rewardsinfo_detail__["add"];
                    
                    if( __addi__ != null && __addi__.Count > 0 )
                    {
                        __param__.clear_rewards[__clear_rewardsinfo_no__].add = new AddResultRewardInfo[__addi__.Count];
                    
                        for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                        {
                        
                            // Each add slot is constructed before use, keeping clear_rewards
                            // entries independent of each other.
                            __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__] = new AddResultRewardInfo();

                            
                            { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                
                                { IDictionary __rewardi__ = (IDictionary)__addi_detail__["reward"];

                                    // The add reward object is required here as well; a missing
                                    // one throws NullReferenceException at this first read.
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                                    __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                                
                                    // The optional skill list inside the add reward; [5] gives a
                                    // one-element short array.
                                    IList __skillvi__ = (IList)__rewardi__["card_skill_lv"];
                                    
                                    if( __skillvi__ != null && __skillvi__.Count > 0 )
                                    {
                                        __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                    
                                        for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                        {
                                            __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                        }
                                    }
                                }

                                // The add entry's own is_new flag, read from the add entry itself.
                                __param__.clear_rewards[__clear_rewardsinfo_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __fame_rewardsinfo__ = (IList)__res__["fame_rewards"];
    
        // fame_rewards wraps the usual reward shape one level deeper. Each entry holds a
        // 'result_reward' object in the ResultRewardInfo layout plus two scalars of its own,
        // arthur_type and ex_teambattle_reward_type. The elements are therefore ExResultRewardInfo
        // rather than ResultRewardInfo.
        if( __fame_rewardsinfo__ != null && __fame_rewardsinfo__.Count > 0 )
        {
            // The array is sized and filled the same way as the other lists; an empty or missing
            // fame_rewards leaves the field at its initial value.
            __param__.fame_rewards = new ExResultRewardInfo[__fame_rewardsinfo__.Count];
        
            for( int __fame_rewardsinfo_no__ = 0; __fame_rewardsinfo_no__ < __fame_rewardsinfo__.Count; __fame_rewardsinfo_no__ ++ )
            {
        
                // Each ExResultRewardInfo is created here, and its result_reward member is then
                // written without being constructed, so the type must supply that member itself.
                __param__.fame_rewards[__fame_rewardsinfo_no__] = new ExResultRewardInfo();

                
                { IDictionary __fame_rewardsinfo_detail__ = (IDictionary)__fame_rewardsinfo__[__fame_rewardsinfo_no__];

                    
                    { IDictionary __result_rewardi__ = (IDictionary)__fame_rewardsinfo_detail__["result_reward"];

                        
                        { IDictionary __rewardi__ = (IDictionary)__result_rewardi__["reward"];

                            // Both 'result_reward' and its inner 'reward' are used without null
                            // checks, so every fame entry must carry both objects, and a missing
                            // one throws NullReferenceException at this first read. Only the lists
                            // inside them may be absent.
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.type = Convert.ToInt32(__rewardi__["type"]);
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.num = Convert.ToInt32(__rewardi__["num"]);
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                        
                            // The optional skill list two levels down; it follows the same
                            // empty-or-missing rule as elsewhere.
                            IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                            
                            if( __skillv__ != null && __skillv__.Count > 0 )
                            {
                                __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.card_skill_lv = new short[__skillv__.Count];
                            
                                for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                {
                                    __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                                }
                            }
                        }

                    
                        // uniqid is read from __result_rewardi__, the nested object, not from the
                        // outer fame entry. The path is result_reward.uniqid, so ids placed
                        // directly on the outer entry would be ignored.
                        IList __uniqidi__ = (IList)__result_rewardi__["uniqid"];
                        
                        if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                        {
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.uniqid = new long[__uniqidi__.Count];
                        
                            for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                            {
                                __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                            }
                        }
                    
                        // is_new and the two auto counters also come from the nested result_reward
                        // object, not from the outer entry.
                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.is_new = Convert.ToSByte(__result_rewardi__["is_new"]);
                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.auto_fusion_used = Convert.ToInt32(__result_rewardi__["auto_fusion_used"]);
                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.auto_loveup_used = Convert.ToInt32(__result_rewardi__["auto_loveup_used"]);
                    
                        // The optional add list sits inside result_reward as well, one level below
                        // the fame entry.
                        IList __addi__ = (IList)__result_rewardi__["add"];
                        
                        if( __addi__ != null && __addi__.Count > 0 )
                        {
                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add = new AddResultRewardInfo[__addi__.Count];
                        
                            for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                            {
                            
                                __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__] = new AddResultRewardInfo();

                                
                                { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                    
                                    { IDictionary __rewardi__ = (IDictionary)__addi_detail__["reward"];

                                        // The add reward object is required and follows the same
                                        // widths and overflow limits as every other reward object.
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                                        __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                                    
                                        IList __skillvi__ = (IList)__rewardi__["card_skill_lv"];
                                        
                                        if( __skillvi__ != null && __skillvi__.Count > 0 )
                                        {
                                            __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                        
                                            for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                            {
                                                __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                            }
                                        }
                                    }

                                    // The add entry's is_new flag, read next to its reward object.
                                    __param__.fame_rewards[__fame_rewardsinfo_no__].result_reward.add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
                                }
                            }
                        }
                    }

                    // arthur_type is read only after the nested block has finished and comes from
                    // the outer fame entry. It is an sbyte, so 127 is the largest value accepted.
                    __param__.fame_rewards[__fame_rewardsinfo_no__].arthur_type = Convert.ToSByte(__fame_rewardsinfo_detail__["arthur_type"]);
                    // ex_teambattle_reward_type is an int on the outer entry; it is copied without
                    // being checked against any set of known values.
                    __param__.fame_rewards[__fame_rewardsinfo_no__].ex_teambattle_reward_type = Convert.ToInt32(__fame_rewardsinfo_detail__["ex_teambattle_reward_type"]);
                }
            }
        }
    }
    
    { IList __score_rewardsinfo__ = (IList)__res__["score_rewards"];
    
        // score_rewards repeats the plain ResultRewardInfo layout used by result_rewards and
        // clear_rewards, into its own array.
        if( __score_rewardsinfo__ != null && __score_rewardsinfo__.Count > 0 )
        {
            // The array is allocated only for a non-empty list, as with the other reward lists.
            __param__.score_rewards = new ResultRewardInfo[__score_rewardsinfo__.Count];
        
            for( int __score_rewardsinfo_no__ = 0; __score_rewardsinfo_no__ < __score_rewardsinfo__.Count; __score_rewardsinfo_no__ ++ )
            {
        
                // A fresh element per slot keeps score rewards independent of the other lists.
                __param__.score_rewards[__score_rewardsinfo_no__] = new ResultRewardInfo();

                
                { IDictionary __score_rewardsinfo_detail__ = (IDictionary)__score_rewardsinfo__[__score_rewardsinfo_no__];

                    
                    { IDictionary __rewardi__ = (IDictionary)__score_rewardsinfo_detail__["reward"];

                        // A required reward object with the same six scalar keys and widths as
                        // every other reward copy.
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                        __param__.score_rewards[__score_rewardsinfo_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                    
                        // Optional card_skill_lv; a JSON null gives a null IList and so no
                        // allocation.
                        IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                        
                        if( __skillv__ != null && __skillv__.Count > 0 )
                        {
                            __param__.score_rewards[__score_rewardsinfo_no__].reward.card_skill_lv = new short[__skillv__.Count];
                        
                            for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                            {
                                __param__.score_rewards[__score_rewardsinfo_no__].reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                            }
                        }
                    }
                
                    // uniqid is read from the score entry itself.
                    IList __uniqidi__ = (IList)__score_rewardsinfo_detail__["uniqid"];
                    
                    if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                    {
                        __param__.score_rewards[__score_rewardsinfo_no__].uniqid = new long[__uniqidi__.Count];
                    
                        for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                        {
                            __param__.score_rewards[__score_rewardsinfo_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                        }
                    }
                
                    // The same three entry-level scalars as in the other reward lists, with is_new
                    // as an sbyte and the counters as ints.
                    __param__.score_rewards[__score_rewardsinfo_no__].is_new = Convert.ToSByte(__score_rewardsinfo_detail__["is_new"]);
                    __param__.score_rewards[__score_rewardsinfo_no__].auto_fusion_used = Convert.ToInt32(__score_rewardsinfo_detail__["auto_fusion_used"]);
                    __param__.score_rewards[__score_rewardsinfo_no__].auto_loveup_used = Convert.ToInt32(__score_rewardsinfo_detail__["auto_loveup_used"]);
                
                    // An optional add list, one level deep.
                    IList __addi__ = (IList)__score_rewardsinfo_detail__["add"];
                    
                    if( __addi__ != null && __addi__.Count > 0 )
                    {
                        __param__.score_rewards[__score_rewardsinfo_no__].add = new AddResultRewardInfo[__addi__.Count];
                    
                        for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                        {
                        
                            __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__] = new AddResultRewardInfo();

                            
                            { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                
                                { IDictionary __rewardi__ = (IDictionary)__addi_detail__["reward"];

                                    // The add reward object is required and uses the same
                                    // conversions as the outer reward.
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardi__["type"]);
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardi__["num"]);
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                                    __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                                
                                    IList __skillvi__ = (IList)__rewardi__["card_skill_lv"];
                                    
                                    if( __skillvi__ != null && __skillvi__.Count > 0 )
                                    {
                                        __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                    
                                        for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                        {
                                            __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                        }
                                    }
                                }

                                // The add entry's is_new flag.
                                __param__.score_rewards[__score_rewardsinfo_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __challenge_rewardsinfo__ = (IList)__res__["challenge_rewards"];
    
        // challenge_rewards has its own layout. Each entry carries idx, a message and an
        // is_in_present_box flag, and its 'reward' key holds a list of full ResultRewardInfo
        // objects rather than a single object. Each challenge entry can therefore hold several
        // rewards.
        if( __challenge_rewardsinfo__ != null && __challenge_rewardsinfo__.Count > 0 )
        {
            // The outer array holds ChallengeResultRewardInfo elements, one per challenge entry,
            // in input order.
            __param__.challenge_rewards = new ChallengeResultRewardInfo[__challenge_rewardsinfo__.Count];
        
            for( int __challenge_rewardsinfo_no__ = 0; __challenge_rewardsinfo_no__ < __challenge_rewardsinfo__.Count; __challenge_rewardsinfo_no__ ++ )
            {
        
                // The element is created before idx, message and the reward list are written.
                __param__.challenge_rewards[__challenge_rewardsinfo_no__] = new ChallengeResultRewardInfo();

                
                { IDictionary __challenge_rewardsinfo_detail__ = (IDictionary)__challenge_rewardsinfo__[__challenge_rewardsinfo_no__];

                    // idx is copied as an int; nothing here checks that idx values are unique or
                    // in order, so duplicates are kept as sent.
                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].idx = Convert.ToInt32(__challenge_rewardsinfo_detail__["idx"]);
                    // message is a plain string cast: null when absent, and InvalidCastException
                    // if a number is sent.
                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].message = (string)__challenge_rewardsinfo_detail__["message"];
                    // is_in_present_box is an sbyte flag on each challenge entry, separate from
                    // the five top-level present box flags read later.
                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].is_in_present_box = Convert.ToSByte(__challenge_rewardsinfo_detail__["is_in_present_box"]);
                
                    // Here __rewardi__ holds a list, whereas in the other sections the same name
                    // holds a single reward object. The inner object is therefore read through
                    // __rewardii__ so that both names stay in scope within this block.
                    IList __rewardi__ = (IList)__challenge_rewardsinfo_detail__["reward"];
                    
                    if( __rewardi__ != null && __rewardi__.Count > 0 )
                    {
                        // The reward list is sized from its own JSON count, independent of the
                        // outer challenge count. Two challenges with three rewards each give two
                        // arrays of three.
                        __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward = new ResultRewardInfo[__rewardi__.Count];
                    
                        for( int __rewardi_no__ = 0; __rewardi_no__ < __rewardi__.Count; __rewardi_no__ ++ )
                        {
                        
                            // Each reward slot gets a fresh ResultRewardInfo before its nested
                            // reward member is written.
                            __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__] = new ResultRewardInfo();

                            
                            { IDictionary __rewardi_detail__ = (IDictionary)__rewardi__[__rewardi_no__];

                                
                                { IDictionary __rewardii__ = (IDictionary)__rewardi_detail__["reward"];

                                    // Inside each challenge reward, the 'reward' object is
                                    // required and uses the usual widths: int for type, num,
                                    // reward_typeid and card_love, and short for card_lv and
                                    // card_fame.
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                
                                    // An optional skill list inside the challenge reward.
                                    IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                    
                                    if( __skillvi__ != null && __skillvi__.Count > 0 )
                                    {
                                        __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                    
                                        for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                        {
                                            __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                        }
                                    }
                                }
                            
                                // uniqid is read from the reward entry, __rewardi_detail__, one
                                // level above its reward object.
                                IList __uniqidi__ = (IList)__rewardi_detail__["uniqid"];
                                
                                if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                                {
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].uniqid = new long[__uniqidi__.Count];
                                
                                    for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                                    {
                                        __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                                    }
                                }
                            
                                // The entry-level scalars of each challenge reward, with the same
                                // conversions as in the other lists.
                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].is_new = Convert.ToSByte(__rewardi_detail__["is_new"]);
                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].auto_fusion_used = Convert.ToInt32(__rewardi_detail__["auto_fusion_used"]);
                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].auto_loveup_used = Convert.ToInt32(__rewardi_detail__["auto_loveup_used"]);
                            
                                // An optional add list per challenge reward, one level deep.
                                IList __addi__ = (IList)__rewardi_detail__["add"];
                                
                                if( __addi__ != null && __addi__.Count > 0 )
                                {
                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add = new AddResultRewardInfo[__addi__.Count];
                                
                                    for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                                    {
                                    
                                        __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__] = new AddResultRewardInfo();

                                        
                                        { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                            
                                            { IDictionary __rewardii__ = (IDictionary)__addi_detail__["reward"];

                                                // The add reward object is required; __rewardii__ is
                                                // declared again here in a new block, so it refers
                                                // to the add entry's reward, not the outer one.
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                            
                                                IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                
                                                if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                {
                                                    __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                
                                                    for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                    {
                                                        __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                    }
                                                }
                                            }

                                            // The add entry's is_new flag.
                                            __param__.challenge_rewards[__challenge_rewardsinfo_no__].reward[__rewardi_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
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
    
    { IList __deck_cardsinfo__ = (IList)__res__["deck_cards"];
    
        // deck_cards and new_cards use the same CardInfo layout: ids and levels, an optional
        // skill_lv list, four stats, experience and price figures, a lock flag, create_time, fame,
        // slot and an optional passive list. Both lists are filled by identical steps into
        // separate arrays.
        if( __deck_cardsinfo__ != null && __deck_cardsinfo__.Count > 0 )
        {
            // The array length equals the JSON count, and the deck order is kept exactly as sent.
            __param__.deck_cards = new CardInfo[__deck_cardsinfo__.Count];
        
            for( int __deck_cardsinfo_no__ = 0; __deck_cardsinfo_no__ < __deck_cardsinfo__.Count; __deck_cardsinfo_no__ ++ )
            {
        
                // Each CardInfo is created before its fields are filled.
                __param__.deck_cards[__deck_cardsinfo_no__] = new CardInfo();

                
                { IDictionary __deck_cardsinfo_detail__ = (IDictionary)__deck_cardsinfo__[__deck_cardsinfo_no__];

                    // uniqid is a long and cardid an int, so two cards with the same cardid can
                    // still be told apart by uniqid. Nothing here checks uniqid for duplicates.
                    __param__.deck_cards[__deck_cardsinfo_no__].uniqid = Convert.ToInt64(__deck_cardsinfo_detail__["uniqid"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].cardid = Convert.ToInt32(__deck_cardsinfo_detail__["cardid"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].lv = Convert.ToInt32(__deck_cardsinfo_detail__["lv"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].lv_max = Convert.ToInt32(__deck_cardsinfo_detail__["lv_max"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].exp = Convert.ToInt32(__deck_cardsinfo_detail__["exp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].love = Convert.ToInt32(__deck_cardsinfo_detail__["love"]);
                
                    // The card's own list is keyed 'skill_lv', not 'card_skill_lv' as in reward
                    // objects, so the two must not be confused when adding keys.
                    IList __skill_lvi__ = (IList)__deck_cardsinfo_detail__["skill_lv"];
                    
                    if( __skill_lvi__ != null && __skill_lvi__.Count > 0 )
                    {
                        __param__.deck_cards[__deck_cardsinfo_no__].skill_lv = new short[__skill_lvi__.Count];
                    
                        for( int __skill_lvi_no__ = 0; __skill_lvi_no__ < __skill_lvi__.Count; __skill_lvi_no__ ++ )
                        {
                            // Each level is narrowed to short with a range check; 99 fits and
                            // 40000 throws.
                            __param__.deck_cards[__deck_cardsinfo_no__].skill_lv[__skill_lvi_no__] = Convert.ToInt16(__skill_lvi__[__skill_lvi_no__]);
                        }
                    }
                
                    // hp, atkp, intp and mndp are copied as ints without recomputation; the
                    // passive list below is stored separately and is not added into these values
                    // here.
                    __param__.deck_cards[__deck_cardsinfo_no__].hp = Convert.ToInt32(__deck_cardsinfo_detail__["hp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].atkp = Convert.ToInt32(__deck_cardsinfo_detail__["atkp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].intp = Convert.ToInt32(__deck_cardsinfo_detail__["intp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].mndp = Convert.ToInt32(__deck_cardsinfo_detail__["mndp"]);
                    // next_lv_exp and now_lv_exp are read in the opposite order from the user
                    // block. Since lookup is by name, the order has no effect on the result.
                    __param__.deck_cards[__deck_cardsinfo_no__].next_lv_exp = Convert.ToInt32(__deck_cardsinfo_detail__["next_lv_exp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].now_lv_exp = Convert.ToInt32(__deck_cardsinfo_detail__["now_lv_exp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].add_exp = Convert.ToInt32(__deck_cardsinfo_detail__["add_exp"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].base_add_price = Convert.ToInt32(__deck_cardsinfo_detail__["base_add_price"]);
                    // is_lock is an sbyte flag; JSON true gives 1 and false gives 0.
                    __param__.deck_cards[__deck_cardsinfo_no__].is_lock = Convert.ToSByte(__deck_cardsinfo_detail__["is_lock"]);
                    // create_time is a 32-bit int, so any value above 2147483647 throws
                    // OverflowException.
                    __param__.deck_cards[__deck_cardsinfo_no__].create_time = Convert.ToInt32(__deck_cardsinfo_detail__["create_time"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].fame = Convert.ToInt32(__deck_cardsinfo_detail__["fame"]);
                    __param__.deck_cards[__deck_cardsinfo_no__].slot = Convert.ToInt32(__deck_cardsinfo_detail__["slot"]);
                
                    // passive entries carry only hp and atkp; any other keys are ignored, and a
                    // missing or empty list leaves passive at its initial value.
                    IList __passivei__ = (IList)__deck_cardsinfo_detail__["passive"];
                    
                    if( __passivei__ != null && __passivei__.Count > 0 )
                    {
                        __param__.deck_cards[__deck_cardsinfo_no__].passive = new PassiveInfo[__passivei__.Count];
                    
                        for( int __passivei_no__ = 0; __passivei_no__ < __passivei__.Count; __passivei_no__ ++ )
                        {
                        
                            __param__.deck_cards[__deck_cardsinfo_no__].passive[__passivei_no__] = new PassiveInfo();

                            
                            { IDictionary __passivei_detail__ = (IDictionary)__passivei__[__passivei_no__];

                                __param__.deck_cards[__deck_cardsinfo_no__].passive[__passivei_no__].hp = Convert.ToInt32(__passivei_detail__["hp"]);
                                __param__.deck_cards[__deck_cardsinfo_no__].passive[__passivei_no__].atkp = Convert.ToInt32(__passivei_detail__["atkp"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __new_cardsinfo__ = (IList)__res__["new_cards"];
    
        // new_cards repeats the deck_cards steps exactly, into its own array.
        if( __new_cardsinfo__ != null && __new_cardsinfo__.Count > 0 )
        {
            // new_cards is allocated only for a non-empty list.
            __param__.new_cards = new CardInfo[__new_cardsinfo__.Count];
        
            for( int __new_cardsinfo_no__ = 0; __new_cardsinfo_no__ < __new_cardsinfo__.Count; __new_cardsinfo_no__ ++ )
            {
        
                __param__.new_cards[__new_cardsinfo_no__] = new CardInfo();

                
                { IDictionary __new_cardsinfo_detail__ = (IDictionary)__new_cardsinfo__[__new_cardsinfo_no__];

                    // A card here is converted with the same widths as in deck_cards; a uniqid
                    // appearing in both lists produces two independent CardInfo objects.
                    __param__.new_cards[__new_cardsinfo_no__].uniqid = Convert.ToInt64(__new_cardsinfo_detail__["uniqid"]);
                    __param__.new_cards[__new_cardsinfo_no__].cardid = Convert.ToInt32(__new_cardsinfo_detail__["cardid"]);
                    __param__.new_cards[__new_cardsinfo_no__].lv = Convert.ToInt32(__new_cardsinfo_detail__["lv"]);
                    __param__.new_cards[__new_cardsinfo_no__].lv_max = Convert.ToInt32(__new_cardsinfo_detail__["lv_max"]);
                    __param__.new_cards[__new_cardsinfo_no__].exp = Convert.ToInt32(__new_cardsinfo_detail__["exp"]);
                    __param__.new_cards[__new_cardsinfo_no__].love = Convert.ToInt32(__new_cardsinfo_detail__["love"]);
                
                    // The card-level 'skill_lv' key again.
                    IList __skill_lvi__ = (IList)__new_cardsinfo_detail__["skill_lv"];
                    
                    if( __skill_lvi__ != null && __skill_lvi__.Count > 0 )
                    {
                        __param__.new_cards[__new_cardsinfo_no__].skill_lv = new short[__skill_lvi__.Count];
                    
                        for( int __skill_lvi_no__ = 0; __skill_lvi_no__ < __skill_lvi__.Count; __skill_lvi_no__ ++ )
                        {
                            __param__.new_cards[__new_cardsinfo_no__].skill_lv[__skill_lvi_no__] = Convert.ToInt16(__skill_lvi__[__skill_lvi_no__]);
                        }
                    }
                
                    // Stats, experience and price figures are copied as ints, one key per field.
                    __param__.new_cards[__new_cardsinfo_no__].hp = Convert.ToInt32(__new_cardsinfo_detail__["hp"]);
                    __param__.new_cards[__new_cardsinfo_no__].atkp = Convert.ToInt32(__new_cardsinfo_detail__["atkp"]);
                    __param__.new_cards[__new_cardsinfo_no__].intp = Convert.ToInt32(__new_cardsinfo_detail__["intp"]);
                    __param__.new_cards[__new_cardsinfo_no__].mndp = Convert.ToInt32(__new_cardsinfo_detail__["mndp"]);
                    __param__.new_cards[__new_cardsinfo_no__].next_lv_exp = Convert.ToInt32(__new_cardsinfo_detail__["next_lv_exp"]);
                    __param__.new_cards[__new_cardsinfo_no__].now_lv_exp = Convert.ToInt32(__new_cardsinfo_detail__["now_lv_exp"]);
                    __param__.new_cards[__new_cardsinfo_no__].add_exp = Convert.ToInt32(__new_cardsinfo_detail__["add_exp"]);
                    __param__.new_cards[__new_cardsinfo_no__].base_add_price = Convert.ToInt32(__new_cardsinfo_detail__["base_add_price"]);
                    __param__.new_cards[__new_cardsinfo_no__].is_lock = Convert.ToSByte(__new_cardsinfo_detail__["is_lock"]);
                    __param__.new_cards[__new_cardsinfo_no__].create_time = Convert.ToInt32(__new_cardsinfo_detail__["create_time"]);
                    __param__.new_cards[__new_cardsinfo_no__].fame = Convert.ToInt32(__new_cardsinfo_detail__["fame"]);
                    __param__.new_cards[__new_cardsinfo_no__].slot = Convert.ToInt32(__new_cardsinfo_detail__["slot"]);
                
                    // An optional passive list, read as in deck_cards.
                    IList __passivei__ = (IList)__new_cardsinfo_detail__["passive"];
                    
                    if( __passivei__ != null && __passivei__.Count > 0 )
                    {
                        __param__.new_cards[__new_cardsinfo_no__].passive = new PassiveInfo[__passivei__.Count];
                    
                        for( int __passivei_no__ = 0; __passivei_no__ < __passivei__.Count; __passivei_no__ ++ )
                        {
                        
                            __param__.new_cards[__new_cardsinfo_no__].passive[__passivei_no__] = new PassiveInfo();

                            
                            { IDictionary __passivei_detail__ = (IDictionary)__passivei__[__passivei_no__];

                                __param__.new_cards[__new_cardsinfo_no__].passive[__passivei_no__].hp = Convert.ToInt32(__passivei_detail__["hp"]);
                                __param__.new_cards[__new_cardsinfo_no__].passive[__passivei_no__].atkp = Convert.ToInt32(__passivei_detail__["atkp"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __new_stack_cardsinfo__ = (IList)__res__["new_stack_cards"];
    
        // new_stack_cards are CardStackInfo entries with no uniqid and no nested lists: a cardid,
        // a num count and six figures, all ints. A stack of 3 copies of one card arrives as one
        // entry with num 3 rather than three entries.
        if( __new_stack_cardsinfo__ != null && __new_stack_cardsinfo__.Count > 0 )
        {
            __param__.new_stack_cards = new CardStackInfo[__new_stack_cardsinfo__.Count];
        
            for( int __new_stack_cardsinfo_no__ = 0; __new_stack_cardsinfo_no__ < __new_stack_cardsinfo__.Count; __new_stack_cardsinfo_no__ ++ )
            {
        
                // Each CardStackInfo is created before filling.
                __param__.new_stack_cards[__new_stack_cardsinfo_no__] = new CardStackInfo();

                
                { IDictionary __new_stack_cardsinfo_detail__ = (IDictionary)__new_stack_cardsinfo__[__new_stack_cardsinfo_no__];

                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].cardid = Convert.ToInt32(__new_stack_cardsinfo_detail__["cardid"]);
                    // num is not checked for zero or negative values, so such values are stored as
                    // sent.
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].num = Convert.ToInt32(__new_stack_cardsinfo_detail__["num"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].hp = Convert.ToInt32(__new_stack_cardsinfo_detail__["hp"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].atkp = Convert.ToInt32(__new_stack_cardsinfo_detail__["atkp"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].intp = Convert.ToInt32(__new_stack_cardsinfo_detail__["intp"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].mndp = Convert.ToInt32(__new_stack_cardsinfo_detail__["mndp"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].add_exp = Convert.ToInt32(__new_stack_cardsinfo_detail__["add_exp"]);
                    __param__.new_stack_cards[__new_stack_cardsinfo_no__].base_add_price = Convert.ToInt32(__new_stack_cardsinfo_detail__["base_add_price"]);
                }
            }
        }
    }
    
    { IList __new_itemsinfo__ = (IList)__res__["new_items"];
    
        // new_items are ItemInfo entries: itemid, num, limit_time and a required 'exchange' object
        // that itself holds a required reward object.
        if( __new_itemsinfo__ != null && __new_itemsinfo__.Count > 0 )
        {
            __param__.new_items = new ItemInfo[__new_itemsinfo__.Count];
        
            for( int __new_itemsinfo_no__ = 0; __new_itemsinfo_no__ < __new_itemsinfo__.Count; __new_itemsinfo_no__ ++ )
            {
        
                // Each ItemInfo is created before its exchange member is written.
                __param__.new_items[__new_itemsinfo_no__] = new ItemInfo();

                
                { IDictionary __new_itemsinfo_detail__ = (IDictionary)__new_itemsinfo__[__new_itemsinfo_no__];

                    __param__.new_items[__new_itemsinfo_no__].itemid = Convert.ToInt32(__new_itemsinfo_detail__["itemid"]);
                    __param__.new_items[__new_itemsinfo_no__].num = Convert.ToInt32(__new_itemsinfo_detail__["num"]);
                    // limit_time is a 32-bit int, like create_time, and is copied without
                    // interpretation.
                    __param__.new_items[__new_itemsinfo_no__].limit_time = Convert.ToInt32(__new_itemsinfo_detail__["limit_time"]);
                    
                    { IDictionary __exchangei__ = (IDictionary)__new_itemsinfo_detail__["exchange"];

                        // 'exchange' is used without a null check, so every item must carry it,
                        // and exchange is written without being constructed, so ItemInfo must
                        // supply it. is_appear_event is an sbyte and eventid and need_num are
                        // ints.
                        __param__.new_items[__new_itemsinfo_no__].exchange.is_appear_event = Convert.ToSByte(__exchangei__["is_appear_event"]);
                        __param__.new_items[__new_itemsinfo_no__].exchange.eventid = Convert.ToInt32(__exchangei__["eventid"]);
                        __param__.new_items[__new_itemsinfo_no__].exchange.need_num = Convert.ToInt32(__exchangei__["need_num"]);
                        
                        { IDictionary __rewardi__ = (IDictionary)__exchangei__["reward"];

                            // The exchange reward is required and has the usual six scalar keys,
                            // with the same int and short widths.
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.type = Convert.ToInt32(__rewardi__["type"]);
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.num = Convert.ToInt32(__rewardi__["num"]);
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                            __param__.new_items[__new_itemsinfo_no__].exchange.reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                        
                            // An optional skill list inside the exchange reward.
                            IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                            
                            if( __skillv__ != null && __skillv__.Count > 0 )
                            {
                                __param__.new_items[__new_itemsinfo_no__].exchange.reward.card_skill_lv = new short[__skillv__.Count];
                            
                                for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                {
                                    __param__.new_items[__new_itemsinfo_no__].exchange.reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    
    { IList __new_sphrsinfo__ = (IList)__res__["new_sphrs"];
    
        // new_sphrs are SphrInfo entries: a long uniqid, an int sphrid and level, experience,
        // price, lock and create_time fields. Unlike CardInfo they have no stats, skill list or
        // passive list.
        if( __new_sphrsinfo__ != null && __new_sphrsinfo__.Count > 0 )
        {
            __param__.new_sphrs = new SphrInfo[__new_sphrsinfo__.Count];
        
            for( int __new_sphrsinfo_no__ = 0; __new_sphrsinfo_no__ < __new_sphrsinfo__.Count; __new_sphrsinfo_no__ ++ )
            {
        
                // Each SphrInfo is created before filling.
                __param__.new_sphrs[__new_sphrsinfo_no__] = new SphrInfo();

                
                { IDictionary __new_sphrsinfo_detail__ = (IDictionary)__new_sphrsinfo__[__new_sphrsinfo_no__];

                    // uniqid is converted to long; sphrid is an int.
                    __param__.new_sphrs[__new_sphrsinfo_no__].uniqid = Convert.ToInt64(__new_sphrsinfo_detail__["uniqid"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].sphrid = Convert.ToInt32(__new_sphrsinfo_detail__["sphrid"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].lv = Convert.ToInt32(__new_sphrsinfo_detail__["lv"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].exp = Convert.ToInt32(__new_sphrsinfo_detail__["exp"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].next_lv_exp = Convert.ToInt32(__new_sphrsinfo_detail__["next_lv_exp"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].now_lv_exp = Convert.ToInt32(__new_sphrsinfo_detail__["now_lv_exp"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].add_exp = Convert.ToInt32(__new_sphrsinfo_detail__["add_exp"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].base_add_price = Convert.ToInt32(__new_sphrsinfo_detail__["base_add_price"]);
                    // is_lock is an sbyte; create_time after it is an int with the usual overflow
                    // limit.
                    __param__.new_sphrs[__new_sphrsinfo_no__].is_lock = Convert.ToSByte(__new_sphrsinfo_detail__["is_lock"]);
                    __param__.new_sphrs[__new_sphrsinfo_no__].create_time = Convert.ToInt32(__new_sphrsinfo_detail__["create_time"]);
                }
            }
        }
    }
    
    { IList __new_buddysinfo__ = (IList)__res__["new_buddys"];
    
        // new_buddys are BuddyInfo entries with the same field set as new_sphrs, except that the
        // id key is 'buddyid'.
        if( __new_buddysinfo__ != null && __new_buddysinfo__.Count > 0 )
        {
            __param__.new_buddys = new BuddyInfo[__new_buddysinfo__.Count];
        
            for( int __new_buddysinfo_no__ = 0; __new_buddysinfo_no__ < __new_buddysinfo__.Count; __new_buddysinfo_no__ ++ )
            {
        
                // Each BuddyInfo is created before filling.
                __param__.new_buddys[__new_buddysinfo_no__] = new BuddyInfo();

                
                { IDictionary __new_buddysinfo_detail__ = (IDictionary)__new_buddysinfo__[__new_buddysinfo_no__];

                    // uniqid is a long and buddyid an int, as in new_sphrs.
                    __param__.new_buddys[__new_buddysinfo_no__].uniqid = Convert.ToInt64(__new_buddysinfo_detail__["uniqid"]);
                    __param__.new_buddys[__new_buddysinfo_no__].buddyid = Convert.ToInt32(__new_buddysinfo_detail__["buddyid"]);
                    __param__.new_buddys[__new_buddysinfo_no__].lv = Convert.ToInt32(__new_buddysinfo_detail__["lv"]);
                    __param__.new_buddys[__new_buddysinfo_no__].exp = Convert.ToInt32(__new_buddysinfo_detail__["exp"]);
                    __param__.new_buddys[__new_buddysinfo_no__].next_lv_exp = Convert.ToInt32(__new_buddysinfo_detail__["next_lv_exp"]);
                    __param__.new_buddys[__new_buddysinfo_no__].now_lv_exp = Convert.ToInt32(__new_buddysinfo_detail__["now_lv_exp"]);
                    __param__.new_buddys[__new_buddysinfo_no__].add_exp = Convert.ToInt32(__new_buddysinfo_detail__["add_exp"]);
                    __param__.new_buddys[__new_buddysinfo_no__].base_add_price = Convert.ToInt32(__new_buddysinfo_detail__["base_add_price"]);
                    // is_lock and create_time close each buddy entry.
                    __param__.new_buddys[__new_buddysinfo_no__].is_lock = Convert.ToSByte(__new_buddysinfo_detail__["is_lock"]);
                    __param__.new_buddys[__new_buddysinfo_no__].create_time = Convert.ToInt32(__new_buddysinfo_detail__["create_time"]);
                }
            }
        }
    }
    
    { IList __partnersinfo__ = (IList)__res__["partners"];
    
        // partners are FriendUserInfo entries holding scalar profile fields plus an optional list
        // of int deck_honorids.
        if( __partnersinfo__ != null && __partnersinfo__.Count > 0 )
        {
            __param__.partners = new FriendUserInfo[__partnersinfo__.Count];
        
            for( int __partnersinfo_no__ = 0; __partnersinfo_no__ < __partnersinfo__.Count; __partnersinfo_no__ ++ )
            {
        
                // Each FriendUserInfo is created before filling.
                __param__.partners[__partnersinfo_no__] = new FriendUserInfo();

                
                { IDictionary __partnersinfo_detail__ = (IDictionary)__partnersinfo__[__partnersinfo_no__];

                    // userid is an int here too, so a userid above 2147483647 would throw, as it
                    // does in the user block.
                    __param__.partners[__partnersinfo_no__].userid = Convert.ToInt32(__partnersinfo_detail__["userid"]);
                    // name and comment are string casts; a missing name gives null.
                    __param__.partners[__partnersinfo_no__].name = (string)__partnersinfo_detail__["name"];
                    __param__.partners[__partnersinfo_no__].arthur_type = Convert.ToSByte(__partnersinfo_detail__["arthur_type"]);
                    __param__.partners[__partnersinfo_no__].is_burst = Convert.ToSByte(__partnersinfo_detail__["is_burst"]);
                    __param__.partners[__partnersinfo_no__].lv = Convert.ToInt32(__partnersinfo_detail__["lv"]);
                    // deck_rank, state, arthur_type and is_burst are sbytes, so each must lie
                    // between -128 and 127.
                    __param__.partners[__partnersinfo_no__].deck_rank = Convert.ToSByte(__partnersinfo_detail__["deck_rank"]);
                    __param__.partners[__partnersinfo_no__].state = Convert.ToSByte(__partnersinfo_detail__["state"]);
                    __param__.partners[__partnersinfo_no__].leader_cardid = Convert.ToInt32(__partnersinfo_detail__["leader_cardid"]);
                    __param__.partners[__partnersinfo_no__].leader_card_lv = Convert.ToInt32(__partnersinfo_detail__["leader_card_lv"]);
                    __param__.partners[__partnersinfo_no__].leader_card_fame = Convert.ToInt32(__partnersinfo_detail__["leader_card_fame"]);
                    // last_login_time is a 32-bit int, copied without interpretation.
                    __param__.partners[__partnersinfo_no__].last_login_time = Convert.ToInt32(__partnersinfo_detail__["last_login_time"]);
                    __param__.partners[__partnersinfo_no__].comment = (string)__partnersinfo_detail__["comment"];
                    // pvp_point is an int; the two sbyte flags after it default to 0 when absent.
                    __param__.partners[__partnersinfo_no__].pvp_point = Convert.ToInt32(__partnersinfo_detail__["pvp_point"]);
                    __param__.partners[__partnersinfo_no__].is_first_matching = Convert.ToSByte(__partnersinfo_detail__["is_first_matching"]);
                    __param__.partners[__partnersinfo_no__].is_rookie_bonus = Convert.ToSByte(__partnersinfo_detail__["is_rookie_bonus"]);
                
                    // deck_honorids is an optional list; [10, 20] becomes a two-element int array
                    // in that order.
                    IList __deck_honorids__ = (IList)__partnersinfo_detail__["deck_honorids"];
                    
                    if( __deck_honorids__ != null && __deck_honorids__.Count > 0 )
                    {
                        __param__.partners[__partnersinfo_no__].deck_honorids = new int[__deck_honorids__.Count];
                    
                        for( int __deck_honorids_no__ = 0; __deck_honorids_no__ < __deck_honorids__.Count; __deck_honorids_no__ ++ )
                        {
                            // Each honor id is converted to int on its own, so a string "10" is
                            // parsed and 3000000000 throws.
                            __param__.partners[__partnersinfo_no__].deck_honorids[__deck_honorids_no__] = Convert.ToInt32(__deck_honorids__[__deck_honorids_no__]);
                        }
                    }
                }
            }
        }
    }
    
    // The five present-box flags are read from the top level of the body after all the lists. Each
    // is an sbyte, so 1, true and 1.0 all give 1, while an absent key gives 0. They sit apart from
    // the reward lists, and nothing here ties each flag to its list.
    __param__.is_result_reward_in_present_box                           	= Convert.ToSByte(__res__["is_result_reward_in_present_box"]);
    __param__.is_clear_reward_in_present_box                            	= Convert.ToSByte(__res__["is_clear_reward_in_present_box"]);
    __param__.is_fame_reward_in_present_box                             	= Convert.ToSByte(__res__["is_fame_reward_in_present_box"]);
    __param__.is_stage_reward_in_present_box                            	= Convert.ToSByte(__res__["is_stage_reward_in_present_box"]);
    __param__.is_score_reward_in_present_box                            	= Convert.ToSByte(__res__["is_score_reward_in_present_box"]);
    
    { IList __unlock_noticeinfo__ = (IList)__res__["unlock_notice"];
    
        // unlock_notice entries each hold up to three optional sublists, story, battle and
        // teambattle_story, each with its own element type.
        if( __unlock_noticeinfo__ != null && __unlock_noticeinfo__.Count > 0 )
        {
            __param__.unlock_notice = new UnlockNotificationInfo[__unlock_noticeinfo__.Count];
        
            for( int __unlock_noticeinfo_no__ = 0; __unlock_noticeinfo_no__ < __unlock_noticeinfo__.Count; __unlock_noticeinfo_no__ ++ )
            {
        
                // Each UnlockNotificationInfo is created before its sublists are written; any
                // sublist that is missing or empty keeps its initial value.
                __param__.unlock_notice[__unlock_noticeinfo_no__] = new UnlockNotificationInfo();

                
                { IDictionary __unlock_noticeinfo_detail__ = (IDictionary)__unlock_noticeinfo__[__unlock_noticeinfo_no__];

                    
                    { IList __storyi__ = (IList)__unlock_noticeinfo_detail__["story"];
                    
                        // story entries carry story_mainid and title; an empty list leaves story
                        // at its initial value.
                        if( __storyi__ != null && __storyi__.Count > 0 )
                        {
                            __param__.unlock_notice[__unlock_noticeinfo_no__].story = new UnlockStoryNotificationInfo[__storyi__.Count];
                        
                            for( int __storyi_no__ = 0; __storyi_no__ < __storyi__.Count; __storyi_no__ ++ )
                            {
                            
                                __param__.unlock_notice[__unlock_noticeinfo_no__].story[__storyi_no__] = new UnlockStoryNotificationInfo();

                                
                                { IDictionary __storyi_detail__ = (IDictionary)__storyi__[__storyi_no__];

                                    // story_mainid is an int and title a string cast.
                                    __param__.unlock_notice[__unlock_noticeinfo_no__].story[__storyi_no__].story_mainid = Convert.ToInt32(__storyi_detail__["story_mainid"]);
                                    __param__.unlock_notice[__unlock_noticeinfo_no__].story[__storyi_no__].title = (string)__storyi_detail__["title"];
                                }
                            }
                        }
                    }
                
                    // battle entries carry bossid, name, difficulty and start_rule.
                    IList __battlei__ = (IList)__unlock_noticeinfo_detail__["battle"];
                    
                    if( __battlei__ != null && __battlei__.Count > 0 )
                    {
                        __param__.unlock_notice[__unlock_noticeinfo_no__].battle = new UnlockBattleNotificationInfo[__battlei__.Count];
                    
                        for( int __battlei_no__ = 0; __battlei_no__ < __battlei__.Count; __battlei_no__ ++ )
                        {
                        
                            __param__.unlock_notice[__unlock_noticeinfo_no__].battle[__battlei_no__] = new UnlockBattleNotificationInfo();

                            
                            { IDictionary __battlei_detail__ = (IDictionary)__battlei__[__battlei_no__];

                                // difficulty is read as a string, not a number, so a numeric value
                                // here throws InvalidCastException.
                                __param__.unlock_notice[__unlock_noticeinfo_no__].battle[__battlei_no__].bossid = Convert.ToInt32(__battlei_detail__["bossid"]);
                                __param__.unlock_notice[__unlock_noticeinfo_no__].battle[__battlei_no__].name = (string)__battlei_detail__["name"];
                                __param__.unlock_notice[__unlock_noticeinfo_no__].battle[__battlei_no__].difficulty = (string)__battlei_detail__["difficulty"];
                                // start_rule goes through ToString and Enum.Parse, so the JSON may
                                // hold either a member name, matched case-sensitively, or a
                                // number: 2 becomes "2" and parses to the value 2 even if no
                                // member has it. An unknown name throws ArgumentException. A
                                // missing key makes ToString throw NullReferenceException, unlike
                                // the Convert calls, which turn absence into 0.
                                __param__.unlock_notice[__unlock_noticeinfo_no__].battle[__battlei_no__].start_rule = (TEAMBATTLE_START_RULE)Enum.Parse(typeof(TEAMBATTLE_START_RULE), __battlei_detail__["start_rule"].ToString());
                            }
                        }
                    }
                
                    // teambattle_story entries carry story_teambattleid, name and title.
                    IList __teambattle_storyi__ = (IList)__unlock_noticeinfo_detail__["teambattle_story"];
                    
                    if( __teambattle_storyi__ != null && __teambattle_storyi__.Count > 0 )
                    {
                        __param__.unlock_notice[__unlock_noticeinfo_no__].teambattle_story = new UnlockTeamBattleStoryNotificationInfo[__teambattle_storyi__.Count];
                    
                        for( int __teambattle_storyi_no__ = 0; __teambattle_storyi_no__ < __teambattle_storyi__.Count; __teambattle_storyi_no__ ++ )
                        {
                        
                            __param__.unlock_notice[__unlock_noticeinfo_no__].teambattle_story[__teambattle_storyi_no__] = new UnlockTeamBattleStoryNotificationInfo();

                            
                            { IDictionary __teambattle_storyi_detail__ = (IDictionary)__teambattle_storyi__[__teambattle_storyi_no__];

                                // story_teambattleid is an int; name and title are string casts.
                                __param__.unlock_notice[__unlock_noticeinfo_no__].teambattle_story[__teambattle_storyi_no__].story_teambattleid = Convert.ToInt32(__teambattle_storyi_detail__["story_teambattleid"]);
                                __param__.unlock_notice[__unlock_noticeinfo_no__].teambattle_story[__teambattle_storyi_no__].name = (string)__teambattle_storyi_detail__["name"];
                                __param__.unlock_notice[__unlock_noticeinfo_no__].teambattle_story[__teambattle_storyi_no__].title = (string)__teambattle_storyi_detail__["title"];
                            }
                        }
                    }
                }
            }
        }
    }
    
    // bonus_fame_add is a short, so 32767 is its limit; 40000 throws OverflowException.
    __param__.bonus_fame_add                                            	= Convert.ToInt16(__res__["bonus_fame_add"]);
    // is_rookie_bonus is an sbyte flag at the top level, separate from the partners' own
    // is_rookie_bonus.
    __param__.is_rookie_bonus                                           	= Convert.ToSByte(__res__["is_rookie_bonus"]);
    
    { IList __stage_questinfo__ = (IList)__res__["stage_quest"];
    
        // stage_quest entries hold a get_point and an optional attack_rewards list, each of whose
        // entries holds a point and an optional list of full ResultRewardInfo rewards.
        if( __stage_questinfo__ != null && __stage_questinfo__.Count > 0 )
        {
            __param__.stage_quest = new StageQuestResultInfo[__stage_questinfo__.Count];
        
            for( int __stage_questinfo_no__ = 0; __stage_questinfo_no__ < __stage_questinfo__.Count; __stage_questinfo_no__ ++ )
            {
        
                // Each StageQuestResultInfo is created before get_point and the list are written.
                __param__.stage_quest[__stage_questinfo_no__] = new StageQuestResultInfo();

                
                { IDictionary __stage_questinfo_detail__ = (IDictionary)__stage_questinfo__[__stage_questinfo_no__];

                    // get_point is an int, copied as sent.
                    __param__.stage_quest[__stage_questinfo_no__].get_point = Convert.ToInt32(__stage_questinfo_detail__["get_point"]);
                
                    // attack_rewards is optional; a missing list leaves the field at its initial
                    // value.
                    IList __attack_rewardsi__ = (IList)__stage_questinfo_detail__["attack_rewards"];
                    
                    if( __attack_rewardsi__ != null && __attack_rewardsi__.Count > 0 )
                    {
                        __param__.stage_quest[__stage_questinfo_no__].attack_rewards = new StageQuestAttackResultRewardInfo[__attack_rewardsi__.Count];
                    
                        for( int __attack_rewardsi_no__ = 0; __attack_rewardsi_no__ < __attack_rewardsi__.Count; __attack_rewardsi_no__ ++ )
                        {
                        
                            // Each StageQuestAttackResultRewardInfo is created before its point
                            // and rewards are written.
                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__] = new StageQuestAttackResultRewardInfo();

                            
                            { IDictionary __attack_rewardsi_detail__ = (IDictionary)__attack_rewardsi__[__attack_rewardsi_no__];

                                // point is an int for each attack reward; nothing here checks it
                                // against get_point.
                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].point = Convert.ToInt32(__attack_rewardsi_detail__["point"]);
                            
                                // rewards is a list of full ResultRewardInfo objects, three levels
                                // below the top of the body.
                                IList __rewardsi__ = (IList)__attack_rewardsi_detail__["rewards"];
                                
                                if( __rewardsi__ != null && __rewardsi__.Count > 0 )
                                {
                                    __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards = new ResultRewardInfo[__rewardsi__.Count];
                                
                                    for( int __rewardsi_no__ = 0; __rewardsi_no__ < __rewardsi__.Count; __rewardsi_no__ ++ )
                                    {
                                    
                                        // Each reward slot is created fresh before its nested
                                        // reward member is written.
                                        __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__] = new ResultRewardInfo();

                                        
                                        { IDictionary __rewardsi_detail__ = (IDictionary)__rewardsi__[__rewardsi_no__];

                                            
                                            { IDictionary __rewardii__ = (IDictionary)__rewardsi_detail__["reward"];

                                                // The reward object is required and uses the usual
                                                // widths and overflow limits.
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                            
                                                // An optional skill list.
                                                IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                
                                                if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                {
                                                    __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                
                                                    for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                    {
                                                        __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                    }
                                                }
                                            }
                                        
                                            // uniqid is read from the reward entry, one level
                                            // above its reward object.
                                            IList __uniqidi__ = (IList)__rewardsi_detail__["uniqid"];
                                            
                                            if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                                            {
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].uniqid = new long[__uniqidi__.Count];
                                            
                                                for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                                                {
                                                    __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                                                }
                                            }
                                        
                                            // The entry-level scalars, with the same conversions
                                            // as in the other reward lists.
                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].is_new = Convert.ToSByte(__rewardsi_detail__["is_new"]);
                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].auto_fusion_used = Convert.ToInt32(__rewardsi_detail__["auto_fusion_used"]);
                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].auto_loveup_used = Convert.ToInt32(__rewardsi_detail__["auto_loveup_used"]);
                                        
                                            // An optional add list, one level deep.
                                            IList __addi__ = (IList)__rewardsi_detail__["add"];
                                            
                                            if( __addi__ != null && __addi__.Count > 0 )
                                            {
                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add = new AddResultRewardInfo[__addi__.Count];
                                            
                                                for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                                                {
                                                
                                                    __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__] = new AddResultRewardInfo();

                                                    
                                                    { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                                        
                                                        { IDictionary __rewardii__ = (IDictionary)__addi_detail__["reward"];

                                                            // The add reward object is required here too.
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                            __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                                        
                                                            IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                            
                                                            if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                            {
                                                                __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                            
                                                                for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                                {
                                                                    __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                                }
                                                            }
                                                        }

                                                        // The add entry's is_new flag.
                                                        __param__.stage_quest[__stage_questinfo_no__].attack_rewards[__attack_rewardsi_no__].rewards[__rewardsi_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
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
    }
    
    { IList __scene_transitioninfo__ = (IList)__res__["scene_transition"];
    
        // scene_transition entries hold stage, area, boss and tower ids plus two sbyte flags, all
        // flat with no nested lists.
        if( __scene_transitioninfo__ != null && __scene_transitioninfo__.Count > 0 )
        {
            __param__.scene_transition = new TeamBattleSceneTransitionInfo[__scene_transitioninfo__.Count];
        
            for( int __scene_transitioninfo_no__ = 0; __scene_transitioninfo_no__ < __scene_transitioninfo__.Count; __scene_transitioninfo_no__ ++ )
            {
        
                // Each TeamBattleSceneTransitionInfo is created before filling.
                __param__.scene_transition[__scene_transitioninfo_no__] = new TeamBattleSceneTransitionInfo();

                
                { IDictionary __scene_transitioninfo_detail__ = (IDictionary)__scene_transitioninfo__[__scene_transitioninfo_no__];

                    // stageid, stage_areaid and bossid are ints, copied without checks.
                    __param__.scene_transition[__scene_transitioninfo_no__].stageid = Convert.ToInt32(__scene_transitioninfo_detail__["stageid"]);
                    __param__.scene_transition[__scene_transitioninfo_no__].stage_areaid = Convert.ToInt32(__scene_transitioninfo_detail__["stage_areaid"]);
                    __param__.scene_transition[__scene_transitioninfo_no__].bossid = Convert.ToInt32(__scene_transitioninfo_detail__["bossid"]);
                    // is_owner and is_solo are sbyte flags; a missing key gives 0.
                    __param__.scene_transition[__scene_transitioninfo_no__].is_owner = Convert.ToSByte(__scene_transitioninfo_detail__["is_owner"]);
                    __param__.scene_transition[__scene_transitioninfo_no__].is_solo = Convert.ToSByte(__scene_transitioninfo_detail__["is_solo"]);
                    // towerid and tower_floor are ints; a missing key gives 0.
                    __param__.scene_transition[__scene_transitioninfo_no__].towerid = Convert.ToInt32(__scene_transitioninfo_detail__["towerid"]);
                    __param__.scene_transition[__scene_transitioninfo_no__].tower_floor = Convert.ToInt32(__scene_transitioninfo_detail__["tower_floor"]);
                }
            }
        }
    }
    
    { IList __auto_fusion_resultinfo__ = (IList)__res__["auto_fusion_result"];
    
        // auto_fusion_result entries hold notify_type, gold, a gold flag and an optional 'card'
        // list. Each card result pairs a card with an old_card, a success_type, optional exp_up
        // and fame_up lists and an optional rewards list.
        if( __auto_fusion_resultinfo__ != null && __auto_fusion_resultinfo__.Count > 0 )
        {
            __param__.auto_fusion_result = new AutoFusionResultInfo[__auto_fusion_resultinfo__.Count];
        
            for( int __auto_fusion_resultinfo_no__ = 0; __auto_fusion_resultinfo_no__ < __auto_fusion_resultinfo__.Count; __auto_fusion_resultinfo_no__ ++ )
            {
        
                // Each AutoFusionResultInfo is created before its fields are written.
                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__] = new AutoFusionResultInfo();

                
                { IDictionary __auto_fusion_resultinfo_detail__ = (IDictionary)__auto_fusion_resultinfo__[__auto_fusion_resultinfo_no__];

                    // notify_type and gold are ints; gold is copied as sent, with no reference to
                    // user.gold.
                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].notify_type = Convert.ToInt32(__auto_fusion_resultinfo_detail__["notify_type"]);
                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].gold = Convert.ToInt32(__auto_fusion_resultinfo_detail__["gold"]);
                    // is_gold_not_enough is an sbyte flag.
                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].is_gold_not_enough = Convert.ToSByte(__auto_fusion_resultinfo_detail__["is_gold_not_enough"]);
                
                    // 'card' is a list here, of FusionResultCardInfo entries, not a single card
                    // object.
                    IList __cardi__ = (IList)__auto_fusion_resultinfo_detail__["card"];
                    
                    if( __cardi__ != null && __cardi__.Count > 0 )
                    {
                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card = new FusionResultCardInfo[__cardi__.Count];
                    
                        for( int __cardi_no__ = 0; __cardi_no__ < __cardi__.Count; __cardi_no__ ++ )
                        {
                        
                            // Each FusionResultCardInfo is created before its card and old_card
                            // members are written; those two are not constructed here, so the type
                            // must supply them.
                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__] = new FusionResultCardInfo();

                            
                            { IDictionary __cardi_detail__ = (IDictionary)__cardi__[__cardi_no__];

                                
                                { IDictionary __cardii__ = (IDictionary)__cardi_detail__["card"];

                                    // The required 'card' object is read through __cardii__ to
                                    // keep it apart from the list held in __cardi__, and it is
                                    // filled with the same steps as deck_cards.
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.uniqid = Convert.ToInt64(__cardii__["uniqid"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.cardid = Convert.ToInt32(__cardii__["cardid"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.lv = Convert.ToInt32(__cardii__["lv"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.lv_max = Convert.ToInt32(__cardii__["lv_max"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.exp = Convert.ToInt32(__cardii__["exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.love = Convert.ToInt32(__cardii__["love"]);
                                
                                    // This is the card-level 'skill_lv' key, not the
                                    // 'card_skill_lv' key used by reward objects.
                                    IList __skillv__ = (IList)__cardii__["skill_lv"];
                                    
                                    if( __skillv__ != null && __skillv__.Count > 0 )
                                    {
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.skill_lv = new short[__skillv__.Count];
                                    
                                        for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                        {
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                                        }
                                    }
                                    
                                    // The stats and experience fields follow, with the same widths
                                    // as in deck_cards.
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.hp = Convert.ToInt32(__cardii__["hp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.atkp = Convert.ToInt32(__cardii__["atkp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.intp = Convert.ToInt32(__cardii__["intp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.mndp = Convert.ToInt32(__cardii__["mndp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.next_lv_exp = Convert.ToInt32(__cardii__["next_lv_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.now_lv_exp = Convert.ToInt32(__cardii__["now_lv_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.add_exp = Convert.ToInt32(__cardii__["add_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.base_add_price = Convert.ToInt32(__cardii__["base_add_price"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.is_lock = Convert.ToSByte(__cardii__["is_lock"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.create_time = Convert.ToInt32(__cardii__["create_time"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.fame = Convert.ToInt32(__cardii__["fame"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.slot = Convert.ToInt32(__cardii__["slot"]);
                                
                                    // An optional passive list on the resulting card.
                                    IList __passivei__ = (IList)__cardii__["passive"];
                                    
                                    if( __passivei__ != null && __passivei__.Count > 0 )
                                    {
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.passive = new PassiveInfo[__passivei__.Count];
                                    
                                        for( int __passivei_no__ = 0; __passivei_no__ < __passivei__.Count; __passivei_no__ ++ )
                                        {
                                        
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__] = new PassiveInfo();

                                            
                                            { IDictionary __passivei_detail__ = (IDictionary)__passivei__[__passivei_no__];

                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__].hp = Convert.ToInt32(__passivei_detail__["hp"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__].atkp = Convert.ToInt32(__passivei_detail__["atkp"]);
                                            }
                                        }
                                    }
                                }

                                
                                { IDictionary __old_cardi__ = (IDictionary)__cardi_detail__["old_card"];

                                    // old_card is filled with exactly the same CardInfo steps as
                                    // card, into a separate member. Nothing here compares the two,
                                    // so any before-and-after difference is left to the consumer.
                                    // old_card is required, so a missing one throws
                                    // NullReferenceException here.
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.uniqid = Convert.ToInt64(__old_cardi__["uniqid"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.cardid = Convert.ToInt32(__old_cardi__["cardid"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.lv = Convert.ToInt32(__old_cardi__["lv"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.lv_max = Convert.ToInt32(__old_cardi__["lv_max"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.exp = Convert.ToInt32(__old_cardi__["exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.love = Convert.ToInt32(__old_cardi__["love"]);
                                
                                    // The old card's skill_lv list.
                                    IList __skillv__ = (IList)__old_cardi__["skill_lv"];
                                    
                                    if( __skillv__ != null && __skillv__.Count > 0 )
                                    {
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.skill_lv = new short[__skillv__.Count];
                                    
                                        for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                        {
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                                        }
                                    }
                                    
                                    // The old card's stats and experience fields.
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.hp = Convert.ToInt32(__old_cardi__["hp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.atkp = Convert.ToInt32(__old_cardi__["atkp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.intp = Convert.ToInt32(__old_cardi__["intp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.mndp = Convert.ToInt32(__old_cardi__["mndp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.next_lv_exp = Convert.ToInt32(__old_cardi__["next_lv_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.now_lv_exp = Convert.ToInt32(__old_cardi__["now_lv_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.add_exp = Convert.ToInt32(__old_cardi__["add_exp"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.base_add_price = Convert.ToInt32(__old_cardi__["base_add_price"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.is_lock = Convert.ToSByte(__old_cardi__["is_lock"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.create_time = Convert.ToInt32(__old_cardi__["create_time"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.fame = Convert.ToInt32(__old_cardi__["fame"]);
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.slot = Convert.ToInt32(__old_cardi__["slot"]);
                                
                                    // The old card's optional passive list.
                                    IList __passivei__ = (IList)__old_cardi__["passive"];
                                    
                                    if( __passivei__ != null && __passivei__.Count > 0 )
                                    {
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.passive = new PassiveInfo[__passivei__.Count];
                                    
                                        for( int __passivei_no__ = 0; __passivei_no__ < __passivei__.Count; __passivei_no__ ++ )
                                        {
                                        
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.passive[__passivei_no__] = new PassiveInfo();

                                            
                                            { IDictionary __passivei_detail__ = (IDictionary)__passivei__[__passivei_no__];

                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.passive[__passivei_no__].hp = Convert.ToInt32(__passivei_detail__["hp"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].old_card.passive[__passivei_no__].atkp = Convert.ToInt32(__passivei_detail__["atkp"]);
                                            }
                                        }
                                    }
                                }

                                // success_type is an int, copied without interpretation.
                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].success_type = Convert.ToInt32(__cardi_detail__["success_type"]);
                            
                                // exp_up is an optional list of experience and level changes.
                                IList __exp_upi__ = (IList)__cardi_detail__["exp_up"];
                                
                                if( __exp_upi__ != null && __exp_upi__.Count > 0 )
                                {
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up = new CardFusionExpUpInfo[__exp_upi__.Count];
                                
                                    for( int __exp_upi_no__ = 0; __exp_upi_no__ < __exp_upi__.Count; __exp_upi_no__ ++ )
                                    {
                                    
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__] = new CardFusionExpUpInfo();

                                        
                                        { IDictionary __exp_upi_detail__ = (IDictionary)__exp_upi__[__exp_upi_no__];

                                            // old_exp, new_exp, old_lv and new_lv are ints copied
                                            // as sent; no difference is computed here.
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__].old_exp = Convert.ToInt32(__exp_upi_detail__["old_exp"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__].new_exp = Convert.ToInt32(__exp_upi_detail__["new_exp"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__].old_lv = Convert.ToInt32(__exp_upi_detail__["old_lv"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__].new_lv = Convert.ToInt32(__exp_upi_detail__["new_lv"]);
                                            // is_lv_max is converted to int, whereas is_fame_max
                                            // below uses sbyte, so the two flags accept different
                                            // ranges: 200 fits here but would throw there.
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].exp_up[__exp_upi_no__].is_lv_max = Convert.ToInt32(__exp_upi_detail__["is_lv_max"]);
                                        }
                                    }
                                }
                            
                                // fame_up is an optional list of fame changes.
                                IList __fame_upi__ = (IList)__cardi_detail__["fame_up"];
                                
                                if( __fame_upi__ != null && __fame_upi__.Count > 0 )
                                {
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].fame_up = new CardFusionFameUpInfo[__fame_upi__.Count];
                                
                                    for( int __fame_upi_no__ = 0; __fame_upi_no__ < __fame_upi__.Count; __fame_upi_no__ ++ )
                                    {
                                    
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].fame_up[__fame_upi_no__] = new CardFusionFameUpInfo();

                                        
                                        { IDictionary __fame_upi_detail__ = (IDictionary)__fame_upi__[__fame_upi_no__];

                                            // old_fame and new_fame are ints; is_fame_max is an
                                            // sbyte.
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].fame_up[__fame_upi_no__].old_fame = Convert.ToInt32(__fame_upi_detail__["old_fame"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].fame_up[__fame_upi_no__].new_fame = Convert.ToInt32(__fame_upi_detail__["new_fame"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].fame_up[__fame_upi_no__].is_fame_max = Convert.ToSByte(__fame_upi_detail__["is_fame_max"]);
                                        }
                                    }
                                }
                            
                                // rewards is an optional list of full ResultRewardInfo objects
                                // attached to each fusion card result.
                                IList __rewardsi__ = (IList)__cardi_detail__["rewards"];
                                
                                if( __rewardsi__ != null && __rewardsi__.Count > 0 )
                                {
                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards = new ResultRewardInfo[__rewardsi__.Count];
                                
                                    for( int __rewardsi_no__ = 0; __rewardsi_no__ < __rewardsi__.Count; __rewardsi_no__ ++ )
                                    {
                                    
                                        // Each reward slot is created fresh.
                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__] = new ResultRewardInfo();

                                        
                                        { IDictionary __rewardsi_detail__ = (IDictionary)__rewardsi__[__rewardsi_no__];

                                            
                                            { IDictionary __rewardii__ = (IDictionary)__rewardsi_detail__["reward"];

                                                // A required reward object with the usual widths.
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                            
                                                // An optional skill list.
                                                IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                
                                                if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                {
                                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                
                                                    for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                    {
                                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                    }
                                                }
                                            }
                                        
                                            // uniqid is read from the reward entry.
                                            IList __uniqidi__ = (IList)__rewardsi_detail__["uniqid"];
                                            
                                            if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                                            {
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].uniqid = new long[__uniqidi__.Count];
                                            
                                                for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                                                {
                                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                                                }
                                            }
                                        
                                            // The entry-level scalars.
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].is_new = Convert.ToSByte(__rewardsi_detail__["is_new"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].auto_fusion_used = Convert.ToInt32(__rewardsi_detail__["auto_fusion_used"]);
                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].auto_loveup_used = Convert.ToInt32(__rewardsi_detail__["auto_loveup_used"]);
                                        
                                            // An optional add list.
                                            IList __addi__ = (IList)__rewardsi_detail__["add"];
                                            
                                            if( __addi__ != null && __addi__.Count > 0 )
                                            {
                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add = new AddResultRewardInfo[__addi__.Count];
                                            
                                                for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                                                {
                                                
                                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__] = new AddResultRewardInfo();

                                                    
                                                    { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                                        
                                                        { IDictionary __rewardii__ = (IDictionary)__addi_detail__["reward"];

                                                            // A required add reward object.
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                            __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                                        
                                                            IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                            
                                                            if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                            {
                                                                __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                            
                                                                for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                                {
                                                                    __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                                }
                                                            }
                                                        }

                                                        // The add entry's is_new flag.
                                                        __param__.auto_fusion_result[__auto_fusion_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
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
    }
    
    { IList __auto_loveup_resultinfo__ = (IList)__res__["auto_loveup_result"];
    
        // auto_loveup_result entries hold notify_type, an optional 'card' list of
        // CardLoveupResultInfo and an optional 'items' list of ItemInfo.
        if( __auto_loveup_resultinfo__ != null && __auto_loveup_resultinfo__.Count > 0 )
        {
            __param__.auto_loveup_result = new AutoLoveupResultInfo[__auto_loveup_resultinfo__.Count];
        
            for( int __auto_loveup_resultinfo_no__ = 0; __auto_loveup_resultinfo_no__ < __auto_loveup_resultinfo__.Count; __auto_loveup_resultinfo_no__ ++ )
            {
        
                // Each AutoLoveupResultInfo is created before filling.
                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__] = new AutoLoveupResultInfo();

                
                { IDictionary __auto_loveup_resultinfo_detail__ = (IDictionary)__auto_loveup_resultinfo__[__auto_loveup_resultinfo_no__];

                    // notify_type is an int.
                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].notify_type = Convert.ToInt32(__auto_loveup_resultinfo_detail__["notify_type"]);
                
                    // 'card' is again a list, of CardLoveupResultInfo entries, each with a
                    // required card object, an optional love_up list and an optional rewards list,
                    // but no old_card.
                    IList __cardi__ = (IList)__auto_loveup_resultinfo_detail__["card"];
                    
                    if( __cardi__ != null && __cardi__.Count > 0 )
                    {
                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card = new CardLoveupResultInfo[__cardi__.Count];
                    
                        for( int __cardi_no__ = 0; __cardi_no__ < __cardi__.Count; __cardi_no__ ++ )
                        {
                        
                            // Each CardLoveupResultInfo is created before its card member is
                            // written, and that member must already exist on the new object.
                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__] = new CardLoveupResultInfo();

                            
                            { IDictionary __cardi_detail__ = (IDictionary)__cardi__[__cardi_no__];

                                
                                { IDictionary __cardii__ = (IDictionary)__cardi_detail__["card"];

                                    // The required card object is filled with the usual CardInfo
                                    // steps.
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.uniqid = Convert.ToInt64(__cardii__["uniqid"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.cardid = Convert.ToInt32(__cardii__["cardid"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.lv = Convert.ToInt32(__cardii__["lv"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.lv_max = Convert.ToInt32(__cardii__["lv_max"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.exp = Convert.ToInt32(__cardii__["exp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.love = Convert.ToInt32(__cardii__["love"]);
                                
                                    // The card-level skill_lv list.
                                    IList __skillv__ = (IList)__cardii__["skill_lv"];
                                    
                                    if( __skillv__ != null && __skillv__.Count > 0 )
                                    {
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.skill_lv = new short[__skillv__.Count];
                                    
                                        for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                        {
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
                                        }
                                    }
                                    
                                    // The stats and experience fields.
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.hp = Convert.ToInt32(__cardii__["hp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.atkp = Convert.ToInt32(__cardii__["atkp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.intp = Convert.ToInt32(__cardii__["intp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.mndp = Convert.ToInt32(__cardii__["mndp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.next_lv_exp = Convert.ToInt32(__cardii__["next_lv_exp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.now_lv_exp = Convert.ToInt32(__cardii__["now_lv_exp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.add_exp = Convert.ToInt32(__cardii__["add_exp"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.base_add_price = Convert.ToInt32(__cardii__["base_add_price"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.is_lock = Convert.ToSByte(__cardii__["is_lock"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.create_time = Convert.ToInt32(__cardii__["create_time"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.fame = Convert.ToInt32(__cardii__["fame"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.slot = Convert.ToInt32(__cardii__["slot"]);
                                
                                    // An optional passive list.
                                    IList __passivei__ = (IList)__cardii__["passive"];
                                    
                                    if( __passivei__ != null && __passivei__.Count > 0 )
                                    {
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.passive = new PassiveInfo[__passivei__.Count];
                                    
                                        for( int __passivei_no__ = 0; __passivei_no__ < __passivei__.Count; __passivei_no__ ++ )
                                        {
                                        
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__] = new PassiveInfo();

                                            
                                            { IDictionary __passivei_detail__ = (IDictionary)__passivei__[__passivei_no__];

                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__].hp = Convert.ToInt32(__passivei_detail__["hp"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].card.passive[__passivei_no__].atkp = Convert.ToInt32(__passivei_detail__["atkp"]);
                                            }
                                        }
                                    }
                                }
                            
                                // love_up is an optional list of love changes.
                                IList __love_upi__ = (IList)__cardi_detail__["love_up"];
                                
                                if( __love_upi__ != null && __love_upi__.Count > 0 )
                                {
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].love_up = new CardLoveupInfo[__love_upi__.Count];
                                
                                    for( int __love_upi_no__ = 0; __love_upi_no__ < __love_upi__.Count; __love_upi_no__ ++ )
                                    {
                                    
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].love_up[__love_upi_no__] = new CardLoveupInfo();

                                        
                                        { IDictionary __love_upi_detail__ = (IDictionary)__love_upi__[__love_upi_no__];

                                            // old_love and new_love are ints copied as sent;
                                            // is_max is read next.
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].love_up[__love_upi_no__].old_love = Convert.ToInt32(__love_upi_detail__["old_love"]);
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].love_up[__love_upi_no__].new_love = Convert.ToInt32(__love_upi_detail__["new_love"]);
                                            // is_max is an sbyte, so a value of 128 or more
                                            // throws.
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].love_up[__love_upi_no__].is_max = Convert.ToSByte(__love_upi_detail__["is_max"]);
                                        }
                                    }
                                }
                            
                                // An optional rewards list per love-up card result.
                                IList __rewardsi__ = (IList)__cardi_detail__["rewards"];
                                
                                if( __rewardsi__ != null && __rewardsi__.Count > 0 )
                                {
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards = new ResultRewardInfo[__rewardsi__.Count];
                                
                                    for( int __rewardsi_no__ = 0; __rewardsi_no__ < __rewardsi__.Count; __rewardsi_no__ ++ )
                                    {
                                    
                                        // Each reward slot is created fresh.
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__] = new ResultRewardInfo();

                                        
                                        { IDictionary __rewardsi_detail__ = (IDictionary)__rewardsi__[__rewardsi_no__];

                                            
                                            { IDictionary __rewardii__ = (IDictionary)__rewardsi_detail__["reward"];

                                                // A required reward object.
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                            
                                                // An optional skill list.
                                                IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                
                                                if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                {
                                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                
                                                    for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                    {
                                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                    }
                                                }
                                            }
                                        
                                            // uniqid is read from the reward entry.
                                            IList __uniqidi__ = (IList)__rewardsi_detail__["uniqid"];
                                            
                                            if( __uniqidi__ != null && __uniqidi__.Count > 0 )
                                            {
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].uniqid = new long[__uniqidi__.Count];
                                            
                                                for( int __uniqidi_no__ = 0; __uniqidi_no__ < __uniqidi__.Count; __uniqidi_no__ ++ )
                                                {
                                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].uniqid[__uniqidi_no__] = Convert.ToInt64(__uniqidi__[__uniqidi_no__]);
                                                }
                                            }
                                        
                                            // The entry-level scalars.
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].is_new = Convert.ToSByte(__rewardsi_detail__["is_new"]);
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].auto_fusion_used = Convert.ToInt32(__rewardsi_detail__["auto_fusion_used"]);
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].auto_loveup_used = Convert.ToInt32(__rewardsi_detail__["auto_loveup_used"]);
                                        
                                            // An optional add list.
                                            IList __addi__ = (IList)__rewardsi_detail__["add"];
                                            
                                            if( __addi__ != null && __addi__.Count > 0 )
                                            {
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add = new AddResultRewardInfo[__addi__.Count];
                                            
                                                for( int __addi_no__ = 0; __addi_no__ < __addi__.Count; __addi_no__ ++ )
                                                {
                                                
                                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__] = new AddResultRewardInfo();

                                                    
                                                    { IDictionary __addi_detail__ = (IDictionary)__addi__[__addi_no__];

                                                        
                                                        { IDictionary __rewardii__ = (IDictionary)__addi_detail__["reward"];

                                                            // A required add reward object.
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.type = Convert.ToInt32(__rewardii__["type"]);
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.num = Convert.ToInt32(__rewardii__["num"]);
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.reward_typeid = Convert.ToInt32(__rewardii__["reward_typeid"]);
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_lv = Convert.ToInt16(__rewardii__["card_lv"]);
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_fame = Convert.ToInt16(__rewardii__["card_fame"]);
                                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_love = Convert.ToInt32(__rewardii__["card_love"]);
                                                        
                                                            IList __skillvi__ = (IList)__rewardii__["card_skill_lv"];
                                                            
                                                            if( __skillvi__ != null && __skillvi__.Count > 0 )
                                                            {
                                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv = new short[__skillvi__.Count];
                                                            
                                                                for( int __skillvi_no__ = 0; __skillvi_no__ < __skillvi__.Count; __skillvi_no__ ++ )
                                                                {
                                                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].reward.card_skill_lv[__skillvi_no__] = Convert.ToInt16(__skillvi__[__skillvi_no__]);
                                                                }
                                                            }
                                                        }

                                                        // The add entry's is_new flag.
                                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].card[__cardi_no__].rewards[__rewardsi_no__].add[__addi_no__].is_new = Convert.ToSByte(__addi_detail__["is_new"]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                
                    // items is an optional ItemInfo list that sits beside 'card' on the love-up
                    // result, not inside a card entry.
                    IList __itemsi__ = (IList)__auto_loveup_resultinfo_detail__["items"];
                    
                    if( __itemsi__ != null && __itemsi__.Count > 0 )
                    {
                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items = new ItemInfo[__itemsi__.Count];
                    
                        for( int __itemsi_no__ = 0; __itemsi_no__ < __itemsi__.Count; __itemsi_no__ ++ )
                        {
                        
                            // Each ItemInfo is created before its exchange member is written.
                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__] = new ItemInfo();

                            
                            { IDictionary __itemsi_detail__ = (IDictionary)__itemsi__[__itemsi_no__];

                                // itemid, num and limit_time are ints.
                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].itemid = Convert.ToInt32(__itemsi_detail__["itemid"]);
                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].num = Convert.ToInt32(__itemsi_detail__["num"]);
                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].limit_time = Convert.ToInt32(__itemsi_detail__["limit_time"]);
                                
                                { IDictionary __exchangei__ = (IDictionary)__itemsi_detail__["exchange"];

                                    // The exchange object is required, as in new_items;
                                    // is_appear_event is an sbyte.
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.is_appear_event = Convert.ToSByte(__exchangei__["is_appear_event"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.eventid = Convert.ToInt32(__exchangei__["eventid"]);
                                    __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.need_num = Convert.ToInt32(__exchangei__["need_num"]);
                                    
                                    { IDictionary __rewardi__ = (IDictionary)__exchangei__["reward"];

                                        // The required exchange reward with the usual widths.
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.type = Convert.ToInt32(__rewardi__["type"]);
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.num = Convert.ToInt32(__rewardi__["num"]);
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.reward_typeid = Convert.ToInt32(__rewardi__["reward_typeid"]);
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.card_lv = Convert.ToInt16(__rewardi__["card_lv"]);
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.card_fame = Convert.ToInt16(__rewardi__["card_fame"]);
                                        __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.card_love = Convert.ToInt32(__rewardi__["card_love"]);
                                    
                                        // An optional skill list.
                                        IList __skillv__ = (IList)__rewardi__["card_skill_lv"];
                                        
                                        if( __skillv__ != null && __skillv__.Count > 0 )
                                        {
                                            __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.card_skill_lv = new short[__skillv__.Count];
                                        
                                            for( int __skillv_no__ = 0; __skillv_no__ < __skillv__.Count; __skillv_no__ ++ )
                                            {
                                                __param__.auto_loveup_result[__auto_loveup_resultinfo_no__].items[__itemsi_no__].exchange.reward.card_skill_lv[__skillv_no__] = Convert.ToInt16(__skillv__[__skillv_no__]);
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
    
    { IList __scoreinfo__ = (IList)__res__["score"];
    
        // score entries hold damage, rate, grade and high_score.
        if( __scoreinfo__ != null && __scoreinfo__.Count > 0 )
        {
            __param__.score = new TeamBattleScoreInfo[__scoreinfo__.Count];
        
            for( int __scoreinfo_no__ = 0; __scoreinfo_no__ < __scoreinfo__.Count; __scoreinfo_no__ ++ )
            {
        
                // Each TeamBattleScoreInfo is created before filling.
                __param__.score[__scoreinfo_no__] = new TeamBattleScoreInfo();

                
                { IDictionary __scoreinfo_detail__ = (IDictionary)__scoreinfo__[__scoreinfo_no__];

                    // damage and high_score are longs, so totals such as 3000000000 are kept
                    // whole; rate and grade are ints and would throw at that size.
                    __param__.score[__scoreinfo_no__].damage = Convert.ToInt64(__scoreinfo_detail__["damage"]);
                    __param__.score[__scoreinfo_no__].rate = Convert.ToInt32(__scoreinfo_detail__["rate"]);
                    __param__.score[__scoreinfo_no__].grade = Convert.ToInt32(__scoreinfo_detail__["grade"]);
                    __param__.score[__scoreinfo_no__].high_score = Convert.ToInt64(__scoreinfo_detail__["high_score"]);
                }
            }
        }
    }
    
    { IList __challenge_resultsinfo__ = (IList)__res__["challenge_results"];
    
        // challenge_results entries hold result_type, a message and an optional conditions list.
        if( __challenge_resultsinfo__ != null && __challenge_resultsinfo__.Count > 0 )
        {
            __param__.challenge_results = new ChallengeResultInfo[__challenge_resultsinfo__.Count];
        
            for( int __challenge_resultsinfo_no__ = 0; __challenge_resultsinfo_no__ < __challenge_resultsinfo__.Count; __challenge_resultsinfo_no__ ++ )
            {
        
                // Each ChallengeResultInfo is created before filling.
                __param__.challenge_results[__challenge_resultsinfo_no__] = new ChallengeResultInfo();

                
                { IDictionary __challenge_resultsinfo_detail__ = (IDictionary)__challenge_resultsinfo__[__challenge_resultsinfo_no__];

                    // result_type is an int; message is a string cast that gives null when absent.
                    __param__.challenge_results[__challenge_resultsinfo_no__].result_type = Convert.ToInt32(__challenge_resultsinfo_detail__["result_type"]);
                    __param__.challenge_results[__challenge_resultsinfo_no__].message = (string)__challenge_resultsinfo_detail__["message"];
                
                    // conditions is an optional list of ChallengeCondition entries.
                    IList __conditionsi__ = (IList)__challenge_resultsinfo_detail__["conditions"];
                    
                    if( __conditionsi__ != null && __conditionsi__.Count > 0 )
                    {
                        __param__.challenge_results[__challenge_resultsinfo_no__].conditions = new ChallengeCondition[__conditionsi__.Count];
                    
                        for( int __conditionsi_no__ = 0; __conditionsi_no__ < __conditionsi__.Count; __conditionsi_no__ ++ )
                        {
                        
                            // Each ChallengeCondition is created before filling.
                            __param__.challenge_results[__challenge_resultsinfo_no__].conditions[__conditionsi_no__] = new ChallengeCondition();

                            
                            { IDictionary __conditionsi_detail__ = (IDictionary)__conditionsi__[__conditionsi_no__];

                                // type is an int and param a long, so a large threshold such as
                                // 5000000000 fits; is_success is an sbyte flag.
                                __param__.challenge_results[__challenge_resultsinfo_no__].conditions[__conditionsi_no__].type = Convert.ToInt32(__conditionsi_detail__["type"]);
                                __param__.challenge_results[__challenge_resultsinfo_no__].conditions[__conditionsi_no__].param = Convert.ToInt64(__conditionsi_detail__["param"]);
                                __param__.challenge_results[__challenge_resultsinfo_no__].conditions[__conditionsi_no__].is_success = Convert.ToSByte(__conditionsi_detail__["is_success"]);
                            }
                        }
                    }
                }
            }
        }
    }
    
    // message is read last and is a plain cast, so it is null when absent. It comes from the JSON
    // body and is separate from the popup line handled by PopupReceive at the top.
    __param__.message = (string)__res__["message"];

    // The filled object goes to the same callback as the early exits, and its return value is
    // passed back unchanged. The return value alone therefore does not tell the caller whether the
    // body was parsed; only the data handed to the callback does.
    return this.onTeamBattleSoloEnd( __param__ );
}
}

}
