/*
 * Builds the STORYMAINEND request and decodes its reply. StoryMainEndSend serializes an optional
 * is_clear flag into a JSON object and passes it to SendCall together with StoryMainEndReceive as
 * the reply handler. StoryMainEndReceive splits the reply text into a common line, a contents line
 * and a popup line. It hands the first and third to CommonReceive and PopupReceive, then copies
 * the contents object key by key into a StoryMainEndReceiveData. On every path that returns, the
 * result goes to the virtual onStoryMainEnd hook, and the hook's return value becomes the receive
 * method's result.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto {
    
	/// <summary>
	/// 【STORYMAINEND】メインストーリー終了
	/// <summary>
	public partial class ProtoGen {

        /// <summary>
        /// 【STORYMAINEND】メインストーリー終了 受信処理
        /// </summary>
        public int StoryMainEndReceive (string str)
		{
            // 文字列を[\n]で分割
		    string[] result_line = str.Split( '\n' );
            // 1行目：共通部受信データ
		    string contents_json_common = result_line[0];
            // 2行目：個別部受信データ
		    string contents_json = result_line.Length > 1 ? result_line[1] : string.Empty;
            // 3行目：ポップアップ受信データ
		    string popup_json = result_line.Length > 2 ? result_line[2] : string.Empty;

            // 受信データクラス生成
		    StoryMainEndReceiveData recvData = new StoryMainEndReceiveData ();

            // パースエラーチェック
            if ( CommonReceive( contents_json_common ) < 0
                 || PopupReceive( popup_json ) < 0
                 || contents_json.Length == 0 )
            {
                // Parsing stops here when the common line or popup line reports a negative result,
                // or when the contents line is empty. The hook still runs, but it gets a freshly
                // constructed object with nothing parsed into it. Because || short-circuits,
                // PopupReceive is not called when CommonReceive has already failed. Example: a
                // reply containing no newline splits into one element, so contents_json and
                // popup_json are both empty and this branch is taken. A reply of "c\n" gives an
                // empty second element with the same outcome.
                return onStoryMainEnd( recvData );
            }

            // 個別部分を辞書化
            IDictionary dict_contents = (IDictionary) Json.Deserialize( contents_json );

            // 戻り値：ユーザ情報
            IDictionary dict_user = (IDictionary) dict_contents[ "user" ];
            // The user object is indexed without a null check, so the contents must carry it.
            // Convert maps a null value to 0 and converts integers parsed from JSON to int. A
            // number outside the int range, such as 3000000000, throws OverflowException instead
            // of wrapping.
            recvData.user.userid = Convert.ToInt32 ( dict_user["userid"] );
            recvData.user.name = (string) dict_user["name"];
            // ToSByte accepts only -128 to 127, so a value of 200 here would throw
            // OverflowException. The same range applies to enter_state and navi_type below.
            recvData.user.active_arthur_type = Convert.ToSByte ( dict_user["active_arthur_type"] );
            recvData.user.arthur_rank = Convert.ToInt32 ( dict_user["arthur_rank"] );
            recvData.user.lv = Convert.ToInt32 ( dict_user["lv"] );
            recvData.user.exp = Convert.ToInt32 ( dict_user["exp"] );
            recvData.user.now_lv_exp = Convert.ToInt32 ( dict_user["now_lv_exp"] );
            recvData.user.next_lv_exp = Convert.ToInt32 ( dict_user["next_lv_exp"] );
            recvData.user.fame = Convert.ToInt32 ( dict_user["fame"] );
            // The card serial id is read as a 64-bit long, unlike the int fields around it, so ids
            // above 2147483647 are kept intact.
            recvData.user.leader_card_uniqid = Convert.ToInt64 ( dict_user["leader_card_uniqid"] );
            recvData.user.leader_cardid = Convert.ToInt32 ( dict_user["leader_cardid"] );
            // A JSON null leaves comment null. A non-string value would make the cast throw
            // InvalidCastException. The same pattern is used for inviteid and bridgeid.
            recvData.user.comment = dict_user["comment"] != null ? (string) dict_user["comment"] : null;
            recvData.user.ap = Convert.ToInt32 ( dict_user["ap"] );
            recvData.user.ap_max = Convert.ToInt32 ( dict_user["ap_max"] );
            recvData.user.ap_next_sec = Convert.ToInt32 ( dict_user["ap_next_sec"] );
            recvData.user.ap_heal_sec = Convert.ToInt32 ( dict_user["ap_heal_sec"] );
            recvData.user.bp = Convert.ToInt32 ( dict_user["bp"] );
            recvData.user.bp_max = Convert.ToInt32 ( dict_user["bp_max"] );
            recvData.user.bp_next_sec = Convert.ToInt32 ( dict_user["bp_next_sec"] );
            recvData.user.bp_heal_sec = Convert.ToInt32 ( dict_user["bp_heal_sec"] );
            recvData.user.card_max_extend = Convert.ToInt32 ( dict_user["card_max_extend"] );
            recvData.user.card_num = Convert.ToInt32 ( dict_user["card_num"] );
            recvData.user.card_max = Convert.ToInt32 ( dict_user["card_max"] );
            recvData.user.card_extend_limit = Convert.ToInt32 ( dict_user["card_extend_limit"] );
            recvData.user.card_container_num = Convert.ToInt32 ( dict_user["card_container_num"] );
            recvData.user.card_container_max_extend = Convert.ToInt32 ( dict_user["card_container_max_extend"] );
            recvData.user.card_container_max = Convert.ToInt32 ( dict_user["card_container_max"] );
            recvData.user.card_container_extend_limit = Convert.ToInt32 ( dict_user["card_container_extend_limit"] );
            recvData.user.sphr_num = Convert.ToInt32 ( dict_user["sphr_num"] );
            recvData.user.sphr_max = Convert.ToInt32 ( dict_user["sphr_max"] );
            recvData.user.friend_max = Convert.ToInt32 ( dict_user["friend_max"] );
            recvData.user.friend_max_extend = Convert.ToInt32 ( dict_user["friend_max_extend"] );
            recvData.user.friend_extend_limit = Convert.ToInt32 ( dict_user["friend_extend_limit"] );
            recvData.user.gold = Convert.ToInt32 ( dict_user["gold"] );
            recvData.user.fp = Convert.ToInt32 ( dict_user["fp"] );
            recvData.user.coin = Convert.ToInt32 ( dict_user["coin"] );
            recvData.user.coin_free = Convert.ToInt32 ( dict_user["coin_free"] );
            recvData.user.enter_state = Convert.ToSByte ( dict_user["enter_state"] );
            recvData.user.navi_type = Convert.ToSByte ( dict_user["navi_type"] );
            recvData.user.inviteid = dict_user["inviteid"] != null ? (string) dict_user["inviteid"] : null;
            // Lists are optional throughout this method. A missing, null or empty list skips
            // allocation and leaves the field as the data class's constructor set it, so consumers
            // must handle that case rather than expect a zero-length array.
            IList user_jobs = (IList) dict_user[ "jobs" ];
            if( user_jobs != null && user_jobs.Count > 0 )
            {
                // The array length follows the JSON list, e.g. three job objects give jobs[0] to
                // jobs[2], filled in list order.
                recvData.user.jobs = new JobInfo [ user_jobs.Count ];
                for ( int i = 0; i < user_jobs.Count; i++ )
                {
                    recvData.user.jobs[ i ] = new JobInfo();
                    // Each list element must be a JSON object; any other element type makes this
                    // cast throw InvalidCastException.
                    IDictionary dict = (IDictionary) user_jobs[ i ];
                    recvData.user.jobs[ i ].hp = Convert.ToInt32 ( dict[ "hp" ] );
                    recvData.user.jobs[ i ].atkp = Convert.ToInt32 ( dict[ "atkp" ] );
                    recvData.user.jobs[ i ].intp = Convert.ToInt32 ( dict[ "intp" ] );
                    recvData.user.jobs[ i ].mndp = Convert.ToInt32 ( dict[ "mndp" ] );
                }
            }
            // Each value is looked up by key, so these reads work whatever order the keys have in
            // the JSON text, even though the code reads them after the jobs block.
            recvData.user.deck_max_per_arthur = Convert.ToInt32 ( dict_user["deck_max_per_arthur"] );
            // tag_name uses a plain cast, so a null stays null and a non-string throws.
            recvData.user.tag_name = (string) dict_user["tag_name"];
            recvData.user.support_deck_set_card_num = Convert.ToInt32 ( dict_user["support_deck_set_card_num"] );
            recvData.user.bridgeid = dict_user["bridgeid"] != null ? (string) dict_user["bridgeid"] : null;
            recvData.user.buddy_num = Convert.ToInt32 ( dict_user["buddy_num"] );
            recvData.user.buddy_max = Convert.ToInt32 ( dict_user["buddy_max"] );
            // 戻り値：メインストーリーのクリア報酬情報のリスト
            IList contents_clear_rewards = (IList) dict_contents[ "clear_rewards" ];
            // Each clear reward has a required reward object, an optional list of serial ids,
            // three counters and an optional list of attached rewards. All of them are read from
            // the same per-entry dictionary dict.
            if( contents_clear_rewards != null && contents_clear_rewards.Count > 0 )
            {
                recvData.clear_rewards = new ResultRewardInfo [ contents_clear_rewards.Count ];
                for ( int i = 0; i < contents_clear_rewards.Count; i++ )
                {
                    recvData.clear_rewards[ i ] = new ResultRewardInfo();
                    IDictionary dict = (IDictionary) contents_clear_rewards[ i ];
                    // 戻り値：報酬情報
                    IDictionary dict_reward = (IDictionary) dict[ "reward" ];
                    // The reward object is indexed without a check, so every entry must include
                    // it. card_lv and card_fame are narrowed to short (-32768 to 32767), while
                    // card_love stays int.
                    recvData.clear_rewards[ i ].reward.type = Convert.ToInt32 ( dict_reward["type"] );
                    recvData.clear_rewards[ i ].reward.num = Convert.ToInt32 ( dict_reward["num"] );
                    recvData.clear_rewards[ i ].reward.reward_typeid = Convert.ToInt32 ( dict_reward["reward_typeid"] );
                    recvData.clear_rewards[ i ].reward.card_lv = Convert.ToInt16 ( dict_reward["card_lv"] );
                    recvData.clear_rewards[ i ].reward.card_fame = Convert.ToInt16 ( dict_reward["card_fame"] );
                    recvData.clear_rewards[ i ].reward.card_love = Convert.ToInt32 ( dict_reward["card_love"] );
                    // Skill levels form an optional list of numbers. Each number becomes a short,
                    // e.g. [1,3,2] gives card_skill_lv of length 3.
                    IList reward_card_skill_lv = (IList) dict_reward[ "card_skill_lv" ];
                    if( reward_card_skill_lv != null && reward_card_skill_lv.Count > 0 )
                    {
                        recvData.clear_rewards[ i ].reward.card_skill_lv = new short [ reward_card_skill_lv.Count ];
                        for ( int j = 0; j < reward_card_skill_lv.Count; j++ )
                        {
                            recvData.clear_rewards[ i ].reward.card_skill_lv[ j ] = Convert.ToInt16 ( reward_card_skill_lv[ j ] );
                        }
                    }
                    // 戻り値：付随シリアルid
                    IList clear_rewards_uniqid = (IList) dict[ "uniqid" ];
                    // One reward can carry several serial ids, one per list element. For example,
                    // [11,12] gives a uniqid array of length 2 holding those values as longs.
                    if( clear_rewards_uniqid != null && clear_rewards_uniqid.Count > 0 )
                    {
                        recvData.clear_rewards[ i ].uniqid = new long [ clear_rewards_uniqid.Count ];
                        for ( int j = 0; j < clear_rewards_uniqid.Count; j++ )
                        {
                            recvData.clear_rewards[ i ].uniqid[ j ] = Convert.ToInt64 ( clear_rewards_uniqid[ j ] );
                        }
                    }
                    // 戻り値：新規フラグ (1:new 0:old)
                    recvData.clear_rewards[ i ].is_new = Convert.ToSByte ( dict[ "is_new" ] );
                    // 戻り値：自動合成発動回数（0:発動なし）
                    recvData.clear_rewards[ i ].auto_fusion_used = Convert.ToInt32 ( dict[ "auto_fusion_used" ] );
                    // 戻り値：自動絆レベルアップ発動回数（0:発動なし）
                    recvData.clear_rewards[ i ].auto_loveup_used = Convert.ToInt32 ( dict[ "auto_loveup_used" ] );
                    // 戻り値：報酬付随情報
                    IList clear_rewards_add = (IList) dict[ "add" ];
                    // Attached rewards repeat the reward shape above plus their own is_new flag.
                    // They are read from dict2 and dict2_reward, so they never overwrite the outer
                    // entry's values.
                    if( clear_rewards_add != null && clear_rewards_add.Count > 0 )
                    {
                        // The add array is sized from the JSON list and indexed by j, while i
                        // still selects the outer clear reward.
                        recvData.clear_rewards[ i ].add = new AddResultRewardInfo [ clear_rewards_add.Count ];
                        for ( int j = 0; j < clear_rewards_add.Count; j++ )
                        {
                            recvData.clear_rewards[ i ].add[ j ]  = new AddResultRewardInfo();
                            IDictionary dict2 = (IDictionary) clear_rewards_add[ j ];
                            // 戻り値：報酬情報
                            IDictionary dict2_reward = (IDictionary) dict2[ "reward" ];
                            // These reads mirror the outer reward: type, num and reward_typeid as
                            // int, card_lv and card_fame as short, and card_love as int.
                            recvData.clear_rewards[ i ].add[ j ].reward.type = Convert.ToInt32 ( dict2_reward["type"] );
                            recvData.clear_rewards[ i ].add[ j ].reward.num = Convert.ToInt32 ( dict2_reward["num"] );
                            recvData.clear_rewards[ i ].add[ j ].reward.reward_typeid = Convert.ToInt32 ( dict2_reward["reward_typeid"] );
                            recvData.clear_rewards[ i ].add[ j ].reward.card_lv = Convert.ToInt16 ( dict2_reward["card_lv"] );
                            recvData.clear_rewards[ i ].add[ j ].reward.card_fame = Convert.ToInt16 ( dict2_reward["card_fame"] );
                            recvData.clear_rewards[ i ].add[ j ].reward.card_love = Convert.ToInt32 ( dict2_reward["card_love"] );
                            IList add_reward_card_skill_lv = (IList) dict2_reward[ "card_skill_lv" ];
                            if( add_reward_card_skill_lv != null && add_reward_card_skill_lv.Count > 0 )
                            {
                                // This third nesting level uses k as its index because i and j are
                                // still in use by the enclosing loops.
                                recvData.clear_rewards[ i ].add[ j ].reward.card_skill_lv = new short [ add_reward_card_skill_lv.Count ];
                                for ( int k = 0; k < add_reward_card_skill_lv.Count; k++ )
                                {
                                    recvData.clear_rewards[ i ].add[ j ].reward.card_skill_lv[ k ] = Convert.ToInt16 ( add_reward_card_skill_lv[ k ] );
                                }
                            }
                            // 戻り値：新規フラグ (1:new 0:old)
                            recvData.clear_rewards[ i ].add[ j ].is_new = Convert.ToSByte ( dict2[ "is_new" ] );
                        }
                    }
                }
            }
            // 戻り値：新規カード情報
            IList contents_new_cards = (IList) dict_contents[ "new_cards" ];
            // New cards are copied one CardInfo per JSON object, following the list order.
            if( contents_new_cards != null && contents_new_cards.Count > 0 )
            {
                recvData.new_cards = new CardInfo [ contents_new_cards.Count ];
                for ( int i = 0; i < contents_new_cards.Count; i++ )
                {
                    recvData.new_cards[ i ] = new CardInfo();
                    IDictionary dict = (IDictionary) contents_new_cards[ i ];
                    // uniqid is the only 64-bit field of a card; every other numeric field is an
                    // int, short or sbyte and is range-checked by Convert.
                    recvData.new_cards[ i ].uniqid = Convert.ToInt64 ( dict[ "uniqid" ] );
                    recvData.new_cards[ i ].cardid = Convert.ToInt32 ( dict[ "cardid" ] );
                    recvData.new_cards[ i ].lv = Convert.ToInt32 ( dict[ "lv" ] );
                    recvData.new_cards[ i ].lv_max = Convert.ToInt32 ( dict[ "lv_max" ] );
                    recvData.new_cards[ i ].exp = Convert.ToInt32 ( dict[ "exp" ] );
                    recvData.new_cards[ i ].love = Convert.ToInt32 ( dict[ "love" ] );
                    // skill_lv is optional per card and, when present, becomes a short array of
                    // the same length.
                    IList new_cards_skill_lv = (IList) dict[ "skill_lv" ];
                    if( new_cards_skill_lv != null && new_cards_skill_lv.Count > 0 )
                    {
                        recvData.new_cards[ i ].skill_lv = new short [ new_cards_skill_lv.Count ];
                        for ( int j = 0; j < new_cards_skill_lv.Count; j++ )
                        {
                            recvData.new_cards[ i ].skill_lv[ j ] = Convert.ToInt16 ( new_cards_skill_lv[ j ] );
                        }
                    }
                    // The stat reads continue after the optional skill list and are unaffected by
                    // whether that list was present.
                    recvData.new_cards[ i ].hp = Convert.ToInt32 ( dict[ "hp" ] );
                    recvData.new_cards[ i ].atkp = Convert.ToInt32 ( dict[ "atkp" ] );
                    recvData.new_cards[ i ].intp = Convert.ToInt32 ( dict[ "intp" ] );
                    recvData.new_cards[ i ].mndp = Convert.ToInt32 ( dict[ "mndp" ] );
                    recvData.new_cards[ i ].next_lv_exp = Convert.ToInt32 ( dict[ "next_lv_exp" ] );
                    recvData.new_cards[ i ].now_lv_exp = Convert.ToInt32 ( dict[ "now_lv_exp" ] );
                    recvData.new_cards[ i ].add_exp = Convert.ToInt32 ( dict[ "add_exp" ] );
                    recvData.new_cards[ i ].base_add_price = Convert.ToInt32 ( dict[ "base_add_price" ] );
                    // is_lock is narrowed to sbyte, so it must fit in -128 to 127.
                    recvData.new_cards[ i ].is_lock = Convert.ToSByte ( dict[ "is_lock" ] );
                    // create_time is read as a 32-bit int, so a timestamp beyond int range throws
                    // OverflowException.
                    recvData.new_cards[ i ].create_time = Convert.ToInt32 ( dict[ "create_time" ] );
                    recvData.new_cards[ i ].fame = Convert.ToInt32 ( dict[ "fame" ] );
                    recvData.new_cards[ i ].slot = Convert.ToInt32 ( dict[ "slot" ] );
                    // Each passive entry contributes only hp and atkp; any other keys in those
                    // objects are ignored.
                    IList new_cards_passive = (IList) dict[ "passive" ];
                    if( new_cards_passive != null && new_cards_passive.Count > 0 )
                    {
                        recvData.new_cards[ i ].passive = new PassiveInfo [ new_cards_passive.Count ];
                        for ( int j = 0; j < new_cards_passive.Count; j++ )
                        {
                            // Every passive slot gets its own PassiveInfo before its fields are
                            // written, so no two entries share an instance.
                            recvData.new_cards[ i ].passive[ j ] = new PassiveInfo();
                            IDictionary dict2 = (IDictionary) new_cards_passive[ j ];
                            recvData.new_cards[ i ].passive[ j ].hp = Convert.ToInt32 ( dict2[ "hp" ] );
                            recvData.new_cards[ i ].passive[ j ].atkp = Convert.ToInt32 ( dict2[ "atkp" ] );
                        }
                    }
                }
            }
            // 戻り値：新規スタックカード情報
            IList contents_new_stack_cards = (IList) dict_contents[ "new_stack_cards" ];
            // Stack cards carry a cardid with a count (num) and no serial id, unlike the cards
            // above.
            if( contents_new_stack_cards != null && contents_new_stack_cards.Count > 0 )
            {
                recvData.new_stack_cards = new CardStackInfo [ contents_new_stack_cards.Count ];
                for ( int i = 0; i < contents_new_stack_cards.Count; i++ )
                {
                    recvData.new_stack_cards[ i ] = new CardStackInfo();
                    IDictionary dict = (IDictionary) contents_new_stack_cards[ i ];
                    // Each stack entry must be a JSON object; a missing key here becomes 0 only
                    // when the dictionary returns null for it.
                    recvData.new_stack_cards[ i ].cardid = Convert.ToInt32 ( dict[ "cardid" ] );
                    recvData.new_stack_cards[ i ].num = Convert.ToInt32 ( dict[ "num" ] );
                    recvData.new_stack_cards[ i ].hp = Convert.ToInt32 ( dict[ "hp" ] );
                    recvData.new_stack_cards[ i ].atkp = Convert.ToInt32 ( dict[ "atkp" ] );
                    recvData.new_stack_cards[ i ].intp = Convert.ToInt32 ( dict[ "intp" ] );
                    recvData.new_stack_cards[ i ].mndp = Convert.ToInt32 ( dict[ "mndp" ] );
                    recvData.new_stack_cards[ i ].add_exp = Convert.ToInt32 ( dict[ "add_exp" ] );
                    recvData.new_stack_cards[ i ].base_add_price = Convert.ToInt32 ( dict[ "base_add_price" ] );
                }
            }
            // 戻り値：新規アイテム情報
            IList contents_new_items = (IList) dict_contents[ "new_items" ];
            // Every item entry must contain an exchange object, and that object must contain a
            // reward object. Both are indexed without null checks, unlike the optional lists.
            if( contents_new_items != null && contents_new_items.Count > 0 )
            {
                recvData.new_items = new ItemInfo [ contents_new_items.Count ];
                for ( int i = 0; i < contents_new_items.Count; i++ )
                {
                    recvData.new_items[ i ] = new ItemInfo();
                    IDictionary dict = (IDictionary) contents_new_items[ i ];
                    // itemid, num and limit_time are all read as int.
                    recvData.new_items[ i ].itemid = Convert.ToInt32 ( dict[ "itemid" ] );
                    recvData.new_items[ i ].num = Convert.ToInt32 ( dict[ "num" ] );
                    recvData.new_items[ i ].limit_time = Convert.ToInt32 ( dict[ "limit_time" ] );
                    // 戻り値：交換情報
                    IDictionary dict_exchange = (IDictionary) dict[ "exchange" ];
                    // is_appear_event is narrowed to sbyte, so it must fit in -128 to 127.
                    recvData.new_items[ i ].exchange.is_appear_event = Convert.ToSByte ( dict_exchange[ "is_appear_event" ] );
                    recvData.new_items[ i ].exchange.eventid = Convert.ToInt32 ( dict_exchange[ "eventid" ] );
                    recvData.new_items[ i ].exchange.need_num = Convert.ToInt32 ( dict_exchange[ "need_num" ] );
                    IDictionary dict_exchange_reward = (IDictionary) dict_exchange[ "reward" ];
                    // The exchange reward uses the same field layout and conversions as the clear
                    // rewards.
                    recvData.new_items[ i ].exchange.reward.type = Convert.ToInt32 ( dict_exchange_reward[ "type" ] );
                    recvData.new_items[ i ].exchange.reward.num = Convert.ToInt32 ( dict_exchange_reward[ "num" ] );
                    recvData.new_items[ i ].exchange.reward.reward_typeid = Convert.ToInt32 ( dict_exchange_reward[ "reward_typeid" ] );
                    recvData.new_items[ i ].exchange.reward.card_lv = Convert.ToInt16 ( dict_exchange_reward[ "card_lv" ] );
                    recvData.new_items[ i ].exchange.reward.card_fame = Convert.ToInt16 ( dict_exchange_reward[ "card_fame" ] );
                    recvData.new_items[ i ].exchange.reward.card_love = Convert.ToInt32 ( dict_exchange_reward[ "card_love" ] );
                    IList exchange_reward_card_skill_lv = (IList) dict_exchange_reward[ "card_skill_lv" ];
                    if( exchange_reward_card_skill_lv != null && exchange_reward_card_skill_lv.Count > 0 )
                    {
                        // The optional skill-level list inside the exchange reward is copied the
                        // same way as in the clear rewards.
                        recvData.new_items[ i ].exchange.reward.card_skill_lv = new short [ exchange_reward_card_skill_lv.Count ];
                        for ( int j = 0; j < exchange_reward_card_skill_lv.Count; j++ )
                        {
                            recvData.new_items[ i ].exchange.reward.card_skill_lv[ j ] = Convert.ToInt16 ( exchange_reward_card_skill_lv[ j ] );
                        }
                    }
                }
            }
            // 戻り値：新規スフィア情報
            IList contents_new_sphrs = (IList) dict_contents[ "new_sphrs" ];
            if( contents_new_sphrs != null && contents_new_sphrs.Count > 0 )
            {
                // Sphr entries are copied one SphrInfo per JSON object, in list order.
                recvData.new_sphrs = new SphrInfo [ contents_new_sphrs.Count ];
                for ( int i = 0; i < contents_new_sphrs.Count; i++ )
                {
                    recvData.new_sphrs[ i ] = new SphrInfo();
                    IDictionary dict = (IDictionary) contents_new_sphrs[ i ];
                    // uniqid is read as long and all other numeric fields as int, apart from the
                    // sbyte is_lock.
                    recvData.new_sphrs[ i ].uniqid = Convert.ToInt64 ( dict[ "uniqid" ] );
                    recvData.new_sphrs[ i ].sphrid = Convert.ToInt32 ( dict[ "sphrid" ] );
                    recvData.new_sphrs[ i ].lv = Convert.ToInt32 ( dict[ "lv" ] );
                    recvData.new_sphrs[ i ].exp = Convert.ToInt32 ( dict[ "exp" ] );
                    recvData.new_sphrs[ i ].next_lv_exp = Convert.ToInt32 ( dict[ "next_lv_exp" ] );
                    recvData.new_sphrs[ i ].now_lv_exp = Convert.ToInt32 ( dict[ "now_lv_exp" ] );
                    recvData.new_sphrs[ i ].add_exp = Convert.ToInt32 ( dict[ "add_exp" ] );
                    recvData.new_sphrs[ i ].base_add_price = Convert.ToInt32 ( dict[ "base_add_price" ] );
                    recvData.new_sphrs[ i ].is_lock = Convert.ToSByte ( dict[ "is_lock" ] );
                    recvData.new_sphrs[ i ].create_time = Convert.ToInt32 ( dict[ "create_time" ] );
                }
            }
            // 戻り値：新規バディ情報
            IList contents_new_buddys = (IList) dict_contents[ "new_buddys" ];
            // Buddy entries have the same field set as sphr entries, except that the id key is
            // buddyid.
            if( contents_new_buddys != null && contents_new_buddys.Count > 0 )
            {
                recvData.new_buddys = new BuddyInfo [ contents_new_buddys.Count ];
                for ( int i = 0; i < contents_new_buddys.Count; i++ )
                {
                    recvData.new_buddys[ i ] = new BuddyInfo();
                    IDictionary dict = (IDictionary) contents_new_buddys[ i ];
                    // uniqid is read as long and all other numeric fields as int, apart from the
                    // sbyte is_lock.
                    recvData.new_buddys[ i ].uniqid = Convert.ToInt64 ( dict[ "uniqid" ] );
                    recvData.new_buddys[ i ].buddyid = Convert.ToInt32 ( dict[ "buddyid" ] );
                    recvData.new_buddys[ i ].lv = Convert.ToInt32 ( dict[ "lv" ] );
                    recvData.new_buddys[ i ].exp = Convert.ToInt32 ( dict[ "exp" ] );
                    recvData.new_buddys[ i ].next_lv_exp = Convert.ToInt32 ( dict[ "next_lv_exp" ] );
                    recvData.new_buddys[ i ].now_lv_exp = Convert.ToInt32 ( dict[ "now_lv_exp" ] );
                    recvData.new_buddys[ i ].add_exp = Convert.ToInt32 ( dict[ "add_exp" ] );
                    recvData.new_buddys[ i ].base_add_price = Convert.ToInt32 ( dict[ "base_add_price" ] );
                    recvData.new_buddys[ i ].is_lock = Convert.ToSByte ( dict[ "is_lock" ] );
                    recvData.new_buddys[ i ].create_time = Convert.ToInt32 ( dict[ "create_time" ] );
                }
            }
            // 戻り値：もらえなかった報酬の箱入るよのフラグ
            recvData.is_clear_reward_in_present_box = Convert.ToSByte ( dict_contents[ "is_clear_reward_in_present_box" ] );
            // 戻り値：ストーリー、バトル解放演出
            IList contents_unlock_notice = (IList) dict_contents[ "unlock_notice" ];
            // Each unlock notice holds three independent optional lists: story, battle and
            // teambattle_story. An entry with none of them still gets an UnlockNotificationInfo
            // whose three fields stay as constructed.
            if( contents_unlock_notice != null && contents_unlock_notice.Count > 0 )
            {
                recvData.unlock_notice = new UnlockNotificationInfo [ contents_unlock_notice.Count ];
                for ( int i = 0; i < contents_unlock_notice.Count; i++ )
                {
                    recvData.unlock_notice[ i ] = new UnlockNotificationInfo();
                    IDictionary dict = (IDictionary) contents_unlock_notice[ i ];
                    // 戻り値：解放ストーリー
                    IList unlock_notice_story = (IList) dict[ "story" ];
                    if( unlock_notice_story != null && unlock_notice_story.Count > 0 )
                    {
                        recvData.unlock_notice[ i ].story = new UnlockStoryNotificationInfo [ unlock_notice_story.Count ];
                        for ( int j = 0; j < unlock_notice_story.Count; j++ )
                        {
                            recvData.unlock_notice[ i ].story[ j ] = new UnlockStoryNotificationInfo();
                            IDictionary dict2 = (IDictionary) unlock_notice_story[ j ];
                            recvData.unlock_notice[ i ].story[ j ].story_mainid = Convert.ToInt32 ( dict2[ "story_mainid" ] );
                            // title is cast directly, so it may be null but must otherwise be a
                            // string.
                            recvData.unlock_notice[ i ].story[ j ].title = (string) dict2[ "title" ];
                        }
                    }
                    // 戻り値：解放バトル
                    IList unlock_notice_battle = (IList) dict[ "battle" ];
                    // Battle notices carry a boss id, a name, a difficulty string and a start
                    // rule.
                    if( unlock_notice_battle != null && unlock_notice_battle.Count > 0 )
                    {
                        recvData.unlock_notice[ i ].battle = new UnlockBattleNotificationInfo [ unlock_notice_battle.Count ];
                        for ( int j = 0; j < unlock_notice_battle.Count; j++ )
                        {
                            recvData.unlock_notice[ i ].battle[ j ] = new UnlockBattleNotificationInfo();
                            IDictionary dict2 = (IDictionary) unlock_notice_battle[ j ];
                            recvData.unlock_notice[ i ].battle[ j ].bossid = Convert.ToInt32 ( dict2[ "bossid" ] );
                            recvData.unlock_notice[ i ].battle[ j ].name = (string) dict2[ "name" ];
                            recvData.unlock_notice[ i ].battle[ j ].difficulty = (string) dict2[ "difficulty" ];
                            // The value's text form goes through Enum.Parse. A number such as 2
                            // becomes "2" and maps to the enum value 2, while a name must match a
                            // TEAMBATTLE_START_RULE member. Text that is neither throws
                            // ArgumentException, and a null value throws before parsing.
                            recvData.unlock_notice[ i ].battle[ j ].start_rule = (TEAMBATTLE_START_RULE) Enum.Parse( typeof( TEAMBATTLE_START_RULE ), dict2[ "start_rule" ].ToString() );
                        }
                    }
                    // 戻り値：解放チームバトルストーリー
                    IList unlock_notice_teambattle_story = (IList) dict[ "teambattle_story" ];
                    if( unlock_notice_teambattle_story != null && unlock_notice_teambattle_story.Count > 0 )
                    {
                        recvData.unlock_notice[ i ].teambattle_story = new UnlockTeamBattleStoryNotificationInfo [ unlock_notice_teambattle_story.Count ];
                        for ( int j = 0; j < unlock_notice_teambattle_story.Count; j++ )
                        {
                            recvData.unlock_notice[ i ].teambattle_story[ j ] = new UnlockTeamBattleStoryNotificationInfo();
                            IDictionary dict2 = (IDictionary) unlock_notice_teambattle_story[ j ];
                            // Team battle story notices carry an int id plus two strings, each
                            // cast directly.
                            recvData.unlock_notice[ i ].teambattle_story[ j ].story_teambattleid = Convert.ToInt32 ( dict2[ "story_teambattleid" ] );
                            recvData.unlock_notice[ i ].teambattle_story[ j ].name = (string) dict2[ "name" ];
                            recvData.unlock_notice[ i ].teambattle_story[ j ].title = (string) dict2[ "title" ];
                        }
                    }
                }
            }
            
            // This line is reached only after every section has been read. An exception from any
            // conversion above propagates out of StoryMainEndReceive, and the hook is not called.
            return onStoryMainEnd( recvData );
		}

        /// <summary>
        /// Override point for consuming the parsed reply. The base version ignores the data and
        /// returns 0, and whatever an override returns is passed back by StoryMainEndReceive on
        /// both the early-exit path and the full-parse path.
        /// </summary>
        protected virtual int onStoryMainEnd ( StoryMainEndReceiveData recvData )
		{
            return 0;
		}

        /// <summary>
        /// 【STORYMAINEND】メインストーリー終了送信処理
        /// </summary>
        /// <param name="sendData">送信データ</param>
        public int StoryMainEndSend ( StoryMainEndSendData sendData )
		{
            // Request fields are collected in this dictionary and serialized as one JSON object.
            Dictionary<string,object> dict = new Dictionary<string,object>();

            string contents_json = null;

            // A null sendData still produces a request: the empty dictionary serializes to {} and
            // is sent with the same method id and reply handler.
            if ( sendData == null ) {
                contents_json = Json.Serialize( dict );
                return SendCall( contents_json, PROTO_METHOD_DEF.STORYMAINEND, (ProtoRecvFunc) StoryMainEndReceive );
            }

            // is_clear is the only request field and is written under that key with its runtime
            // value.
            dict.Add( "is_clear", sendData.is_clear );
            
            contents_json = Json.Serialize( dict );

            // StoryMainEndReceive is passed to SendCall as the reply handler, which ties this
            // request to the decoding above.
            return SendCall( contents_json, PROTO_METHOD_DEF.STORYMAINEND, (ProtoRecvFunc) StoryMainEndReceive );
		}
	}
	
}
