/*
 * Turns one newline-separated response text into a TeamBattleMultiShowReceiveData object and
 * passes it to onTeamBattleMultiShow. The first line goes to CommonReceive and the third line goes
 * to PopupReceive. The second line is deserialized with MiniJSON only if both receivers succeed
 * and that line is not empty. The JSON body holds four group lists: normal, special, key and
 * event. Each list is read with the same nested walk over groups, bosses, rewards, buffs, awake
 * flags, challenges, unlock texts, stories and button strings, and then one top-level background
 * picture id is read. Whenever no exception is thrown, the method returns whatever the callback
 * returns.
 */
namespace proto
{
    public partial class ProtoGen
    {
        /// <summary>
        /// The method adds no status code of its own, so its result is always the callback's
        /// result. receiveText must not be null, because Split is called on it directly. Nothing
        /// inside the method catches exceptions. A failed cast, a required object that is missing,
        /// or a number that Convert cannot fit will propagate to the caller. In that case
        /// onTeamBattleMultiShow is never called for this message.
        /// </summary>
        public int TeamBattleMultiShowReceive(string receiveText)
        {
            // Splitting uses '\n' only. With "\r\n" line endings, every piece keeps its trailing
            // '\r'. Only the first three pieces are used and any further pieces are ignored. For
            // example, "c\n{...}\np\nx" gives common "c", body "{...}" and popup "p", and "x" is
            // dropped.
            string[] lines = receiveText.Split('\n');
            // Split always returns at least one element, so indexing element 0 is valid even for
            // an empty receiveText. In that case the common text is the empty string.
            string commonText = lines[0];
            string bodyLine;
            // The body is the second piece. When the text has no second piece, the body becomes
            // the empty string, and the check further down then takes the early return without any
            // JSON parsing.
            if (lines.Length > 1)
            {
                bodyLine = lines[1];
            }
            else
            {
                bodyLine = string.Empty;
            }
            string bodyText = bodyLine;
            string popupLine;
            // The popup is the third piece, after the body. A text with only two pieces gives an
            // empty popup string, and that empty string is still handed to PopupReceive.
            if (lines.Length > 2)
            {
                popupLine = lines[2];
            }
            else
            {
                popupLine = string.Empty;
            }
            string popupText = popupLine;
            // The data object is created before the checks so that the early return can still pass
            // an object to the callback. On that path none of its fields are assigned by this
            // method, so the callback sees only the defaults the class itself provides.
            TeamBattleMultiShowReceiveData data = new TeamBattleMultiShowReceiveData();
            // The || operators are evaluated left to right and stop at the first true test. If
            // CommonReceive returns a negative value, PopupReceive is not called at all. Both
            // receivers run before the empty-body test, so a message with an empty body still has
            // its common and popup parts processed. For example, "ok\n" splits into ["ok", ""].
            // CommonReceive("ok") and then PopupReceive("") run, and if neither is negative, the
            // zero-length body forces the early return.
            if (CommonReceive(commonText) < 0 || PopupReceive(popupText) < 0 || (bodyText.Length == 0))
            {
                // A receiver failure and an empty body are not reported differently. In both cases
                // the callback gets the same untouched data object, and its return value becomes
                // the method's result.
                return this.onTeamBattleMultiShow(data);
            }
            // MiniJSON produces dictionaries for JSON objects, lists for arrays, long or double
            // for numbers, and also bool, string and null. The cast requires the body to be a JSON
            // object, and any other top-level value makes the cast throw. A null result makes the
            // first indexer below throw. The non-generic IDictionary indexer on a Dictionary
            // returns null for an absent key, so every missing key in this method reads as null
            // rather than throwing.
            global::System.Collections.IDictionary root = (global::System.Collections.IDictionary)MiniJSON.Json.Deserialize(bodyText);
            // A missing "normal_groups" key, or an explicit JSON null, casts to a null IList. The
            // following check treats that the same way as an empty array. A value that is not an
            // array, such as a number, makes this cast throw InvalidCastException.
            global::System.Collections.IList normalGroupList = (global::System.Collections.IList)root["normal_groups"];
            // Both null and a zero-length list leave data.normal_groups unassigned, rather than
            // setting it to an empty array. Consumers therefore see the class default for that
            // field whenever the response carries no normal groups.
            if ((normalGroupList != null) && (normalGroupList.Count > 0))
            {
                // The array is sized from the JSON count and filled by index. Element order from
                // the response is kept exactly: JSON element 0 becomes array slot 0, and so on.
                data.normal_groups = new TeamBattleBossGroupInfo[normalGroupList.Count];
                for (int groupIndex = 0; groupIndex < normalGroupList.Count; groupIndex++)
                {
                    // Each slot gets a newly constructed TeamBattleBossGroupInfo before any field
                    // is written, so no group shares state with another.
                    data.normal_groups[groupIndex] = new TeamBattleBossGroupInfo();
                    // Every group entry must be a JSON object. A number or string in the array
                    // makes this cast throw. A JSON null gives a null groupDict, and the indexer
                    // on the next line then throws.
                    global::System.Collections.IDictionary groupDict = (global::System.Collections.IDictionary)normalGroupList[groupIndex];
                    // Integers arrive from MiniJSON as long. Convert.ToInt32 throws
                    // OverflowException for anything outside the Int32 range, and turns a missing
                    // key (null) into 0. A fractional value is rounded to the nearest integer,
                    // with halves going to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                    data.normal_groups[groupIndex].boss_groupid = global::System.Convert.ToInt32(groupDict["boss_groupid"]);
                    // Convert.ToSByte accepts only values from -128 to 127. A stage_type of 127 is
                    // stored, while 128 throws OverflowException. A JSON true or false becomes 1
                    // or 0, and a missing key becomes 0.
                    data.normal_groups[groupIndex].stage_type = global::System.Convert.ToSByte(groupDict["stage_type"]);
                    data.normal_groups[groupIndex].searchid = global::System.Convert.ToSByte(groupDict["searchid"]);
                    // String fields are taken by a direct cast, not by Convert. A missing key or
                    // JSON null gives null. A number in this slot throws InvalidCastException
                    // instead of being turned into text.
                    data.normal_groups[groupIndex].name = (string)groupDict["name"];
                    // appear_end is only range-checked as an Int32. Its unit is not interpreted
                    // anywhere in this method.
                    data.normal_groups[groupIndex].appear_end = global::System.Convert.ToInt32(groupDict["appear_end"]);
                    data.normal_groups[groupIndex].pictid = global::System.Convert.ToInt32(groupDict["pictid"]);
                    // recommended_arthur uses the same sbyte conversion as stage_type and
                    // searchid. Values above 127 or below -128 abort the whole parse.
                    data.normal_groups[groupIndex].recommended_arthur = global::System.Convert.ToSByte(groupDict["recommended_arthur"]);
                    data.normal_groups[groupIndex].stage_quest_areaid = global::System.Convert.ToInt32(groupDict["stage_quest_areaid"]);
                    // The bosses list follows the same optional rule as the group lists. If it is
                    // null or empty, this group's bosses field stays unassigned, and the group's
                    // remaining fields are still read.
                    global::System.Collections.IList bossList = (global::System.Collections.IList)groupDict["bosses"];
                    if ((bossList != null) && (bossList.Count > 0))
                    {
                        data.normal_groups[groupIndex].bosses = new TeamBattleBossInfo[bossList.Count];
                        for (int bossIndex = 0; bossIndex < bossList.Count; bossIndex++)
                        {
                            data.normal_groups[groupIndex].bosses[bossIndex] = new TeamBattleBossInfo();
                            // All of this boss's scalar fields, nested lists and nested objects
                            // below are read from this one dictionary. An entry that is not an
                            // object fails here, before anything is written for that boss.
                            global::System.Collections.IDictionary bossDict = (global::System.Collections.IDictionary)bossList[bossIndex];
                            data.normal_groups[groupIndex].bosses[bossIndex].bossid = global::System.Convert.ToInt32(bossDict["bossid"]);
                            // Flag-like fields such as is_only_my_deck and is_continue are stored
                            // as sbyte. A JSON boolean therefore lands as 1 or 0, and a numeric
                            // value must stay within -128 to 127.
                            data.normal_groups[groupIndex].bosses[bossIndex].is_only_my_deck = global::System.Convert.ToSByte(bossDict["is_only_my_deck"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].arthur_limit = global::System.Convert.ToSByte(bossDict["arthur_limit"]);
                            // end_turn is converted to Int32 independently of every other field.
                            // No relation to the other boss values is checked here.
                            data.normal_groups[groupIndex].bosses[bossIndex].end_turn = global::System.Convert.ToInt32(bossDict["end_turn"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].difficulty = (string)bossDict["difficulty"];
                            // bp_use and bp_use_half are read as two independent numbers. Nothing
                            // here derives one from the other or checks that they agree.
                            data.normal_groups[groupIndex].bosses[bossIndex].bp_use = global::System.Convert.ToInt32(bossDict["bp_use"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].bp_use_half = global::System.Convert.ToInt32(bossDict["bp_use_half"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].is_continue = global::System.Convert.ToSByte(bossDict["is_continue"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].bg_num = global::System.Convert.ToInt32(bossDict["bg_num"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].pictid = global::System.Convert.ToInt32(bossDict["pictid"]);
                            // state is an Int32 here, while the group-level and story-level flags
                            // are sbyte. A large value that would overflow a flag field is
                            // accepted in this one.
                            data.normal_groups[groupIndex].bosses[bossIndex].state = global::System.Convert.ToInt32(bossDict["state"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].hint = (string)bossDict["hint"];
                            // Reward cards, reward sphr ids, buff ids and challenges each follow
                            // the optional-list rule on their own. When one of them is absent,
                            // only that array stays unassigned and the rest of the boss is still
                            // read.
                            global::System.Collections.IList rewardCardList = (global::System.Collections.IList)bossDict["reward_cardids"];
                            if ((rewardCardList != null) && (rewardCardList.Count > 0))
                            {
                                // Card rewards are objects with their own cardid and is_new, not
                                // bare numbers. Each element gets a fresh
                                // TeamBattleBossRewardCardIdInfo in response order.
                                data.normal_groups[groupIndex].bosses[bossIndex].reward_cardids = new TeamBattleBossRewardCardIdInfo[rewardCardList.Count];
                                for (int cardIndex = 0; cardIndex < rewardCardList.Count; cardIndex++)
                                {
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex] = new TeamBattleBossRewardCardIdInfo();
                                    global::System.Collections.IDictionary cardDict = (global::System.Collections.IDictionary)rewardCardList[cardIndex];
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].cardid = global::System.Convert.ToInt32(cardDict["cardid"]);
                                    // Each card carries its own is_new flag, converted as sbyte. A
                                    // JSON true becomes 1, and a missing flag becomes 0.
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].is_new = global::System.Convert.ToSByte(cardDict["is_new"]);
                                }
                            }
                            // The sphr reward list has the same object shape as the card list,
                            // with sphrid in place of cardid. It is stored in its own array with
                            // no cross-check against the cards.
                            global::System.Collections.IList rewardSphrList = (global::System.Collections.IList)bossDict["reward_sphrids"];
                            if ((rewardSphrList != null) && (rewardSphrList.Count > 0))
                            {
                                data.normal_groups[groupIndex].bosses[bossIndex].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[rewardSphrList.Count];
                                for (int sphrIndex = 0; sphrIndex < rewardSphrList.Count; sphrIndex++)
                                {
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex] = new TeamBattleBossRewardSphrIdInfo();
                                    global::System.Collections.IDictionary sphrDict = (global::System.Collections.IDictionary)rewardSphrList[sphrIndex];
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].sphrid = global::System.Convert.ToInt32(sphrDict["sphrid"]);
                                    data.normal_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].is_new = global::System.Convert.ToSByte(sphrDict["is_new"]);
                                }
                            }
                            // is_model is read as an Int32, unlike the sbyte is_ flags beside it,
                            // so a value above 127 is accepted here.
                            data.normal_groups[groupIndex].bosses[bossIndex].is_model = global::System.Convert.ToInt32(bossDict["is_model"]);
                            // user_buff_id is an array of bare numbers, not objects. Each element
                            // is converted directly, so an element that is a JSON object throws
                            // InvalidCastException, because dictionaries do not implement
                            // IConvertible.
                            global::System.Collections.IList buffList = (global::System.Collections.IList)bossDict["user_buff_id"];
                            if ((buffList != null) && (buffList.Count > 0))
                            {
                                // The array length equals the JSON count. For example, [3, 7]
                                // becomes new int[2] holding 3 and 7, and [] leaves the field
                                // unassigned instead of producing a zero-length array.
                                data.normal_groups[groupIndex].bosses[bossIndex].user_buff_id = new int[buffList.Count];
                                for (int buffIndex = 0; buffIndex < buffList.Count; buffIndex++)
                                {
                                    data.normal_groups[groupIndex].bosses[bossIndex].user_buff_id[buffIndex] = global::System.Convert.ToInt32(buffList[buffIndex]);
                                }
                            }
                            // unlock_expire_time is only range-checked as an Int32. A value above
                            // 2147483647 throws OverflowException.
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock_expire_time = global::System.Convert.ToInt32(bossDict["unlock_expire_time"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].is_daily_ranking = global::System.Convert.ToSByte(bossDict["is_daily_ranking"]);
                            // Unlike the lists, the awake object is read without a null check. A
                            // boss without an "awake" object makes the next line throw, which
                            // aborts the whole parse. The six flags are written into the boss's
                            // existing awake member, which this method never constructs, so that
                            // member must already be usable on a new TeamBattleBossInfo.
                            global::System.Collections.IDictionary awakeDict = (global::System.Collections.IDictionary)bossDict["awake"];
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_turn = global::System.Convert.ToSByte(awakeDict["is_turn"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_cost = global::System.Convert.ToSByte(awakeDict["is_cost"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_buff = global::System.Convert.ToSByte(awakeDict["is_buff"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_sphr_count = global::System.Convert.ToSByte(awakeDict["is_sphr_count"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_deck_trash = global::System.Convert.ToSByte(awakeDict["is_deck_trash"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].awake.is_deal = global::System.Convert.ToSByte(awakeDict["is_deal"]);
                            // Challenge entries are stored by their position in the JSON array.
                            // num is copied as a value and never used as an index, so gaps or
                            // repeats in num are kept exactly as sent.
                            global::System.Collections.IList challengeList = (global::System.Collections.IList)bossDict["challenge"];
                            if ((challengeList != null) && (challengeList.Count > 0))
                            {
                                data.normal_groups[groupIndex].bosses[bossIndex].challenge = new ChallengeProgress[challengeList.Count];
                                for (int challengeIndex = 0; challengeIndex < challengeList.Count; challengeIndex++)
                                {
                                    data.normal_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex] = new ChallengeProgress();
                                    global::System.Collections.IDictionary challengeDict = (global::System.Collections.IDictionary)challengeList[challengeIndex];
                                    data.normal_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].num = global::System.Convert.ToSByte(challengeDict["num"]);
                                    // state_bit must fit an sbyte. 127 is accepted and 128 throws
                                    // OverflowException, so any value needing the eighth bit
                                    // cannot be carried in this field.
                                    data.normal_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].state_bit = global::System.Convert.ToSByte(challengeDict["state_bit"]);
                                    data.normal_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].is_new = global::System.Convert.ToSByte(challengeDict["is_new"]);
                                }
                            }
                            // is_lock is stored separately from the unlock details read next. Both
                            // are read for every boss whatever the lock value is, so a boss with
                            // is_lock 0 still needs an "unlock" object.
                            data.normal_groups[groupIndex].bosses[bossIndex].is_lock = global::System.Convert.ToSByte(bossDict["is_lock"]);
                            // The unlock object is required just like awake: it has no null check,
                            // and its fields are written into the boss's existing unlock member.
                            // The boss unlock carries story_teambattle_group_name and
                            // story_teambattle_title. The story unlock further down carries
                            // story_sub_title instead, so the two field sets differ.
                            global::System.Collections.IDictionary bossUnlockDict = (global::System.Collections.IDictionary)bossDict["unlock"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.name = (string)bossUnlockDict["name"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.difficulty = (string)bossUnlockDict["difficulty"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_tab_name = (string)bossUnlockDict["story_tab_name"];
                            // story_sectionid is the only numeric field in the unlock object. All
                            // the others are strings taken by direct cast, so a missing one simply
                            // becomes null.
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_sectionid = global::System.Convert.ToInt32(bossUnlockDict["story_sectionid"]);
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_section_title = (string)bossUnlockDict["story_section_title"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_title = (string)bossUnlockDict["story_title"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_group_name = (string)bossUnlockDict["story_teambattle_group_name"];
                            data.normal_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_title = (string)bossUnlockDict["story_teambattle_title"];
                        }
                    }
                    // Stories are an optional list per group, independent of the bosses list. A
                    // group may have bosses without stories, or the other way round.
                    global::System.Collections.IList storyList = (global::System.Collections.IList)groupDict["stories"];
                    if ((storyList != null) && (storyList.Count > 0))
                    {
                        // Each story entry gets a new StoryTeamBattleInfo. Entries keep response
                        // order, and duplicate story_teambattleid values are stored as sent
                        // without any check.
                        data.normal_groups[groupIndex].stories = new StoryTeamBattleInfo[storyList.Count];
                        for (int storyIndex = 0; storyIndex < storyList.Count; storyIndex++)
                        {
                            data.normal_groups[groupIndex].stories[storyIndex] = new StoryTeamBattleInfo();
                            global::System.Collections.IDictionary storyDict = (global::System.Collections.IDictionary)storyList[storyIndex];
                            data.normal_groups[groupIndex].stories[storyIndex].story_teambattleid = global::System.Convert.ToInt32(storyDict["story_teambattleid"]);
                            data.normal_groups[groupIndex].stories[storyIndex].talkid = global::System.Convert.ToInt32(storyDict["talkid"]);
                            // state_flag is an Int32, while is_lock on the same story is an sbyte.
                            // Each has its own range limit.
                            data.normal_groups[groupIndex].stories[storyIndex].state_flag = global::System.Convert.ToInt32(storyDict["state_flag"]);
                            data.normal_groups[groupIndex].stories[storyIndex].title = (string)storyDict["title"];
                            data.normal_groups[groupIndex].stories[storyIndex].is_lock = global::System.Convert.ToSByte(storyDict["is_lock"]);
                            // Every story must carry an "unlock" object. It is read without a null
                            // check and written into the story's existing unlock member, so a
                            // story missing it makes the parse throw.
                            global::System.Collections.IDictionary storyUnlockDict = (global::System.Collections.IDictionary)storyDict["unlock"];
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.name = (string)storyUnlockDict["name"];
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.difficulty = (string)storyUnlockDict["difficulty"];
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.story_tab_name = (string)storyUnlockDict["story_tab_name"];
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.story_sectionid = global::System.Convert.ToInt32(storyUnlockDict["story_sectionid"]);
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.story_section_title = (string)storyUnlockDict["story_section_title"];
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.story_title = (string)storyUnlockDict["story_title"];
                            // story_sub_title exists only on the story unlock. It is not read from
                            // the boss unlock above, and the boss-only team-battle fields are not
                            // read here.
                            data.normal_groups[groupIndex].stories[storyIndex].unlock.story_sub_title = (string)storyUnlockDict["story_sub_title"];
                        }
                    }
                    // Button strings are cast element by element. A JSON null element becomes a
                    // null entry in the array, and a non-string element throws
                    // InvalidCastException.
                    global::System.Collections.IList buttonList1 = (global::System.Collections.IList)groupDict["button_str1"];
                    if ((buttonList1 != null) && (buttonList1.Count > 0))
                    {
                        data.normal_groups[groupIndex].button_str1 = new string[buttonList1.Count];
                        for (int buttonIndex1 = 0; buttonIndex1 < buttonList1.Count; buttonIndex1++)
                        {
                            data.normal_groups[groupIndex].button_str1[buttonIndex1] = (string)buttonList1[buttonIndex1];
                        }
                    }
                    // button_str2 is read independently of button_str1. Their lengths may differ,
                    // and nothing here pairs the two arrays index by index.
                    global::System.Collections.IList buttonList2 = (global::System.Collections.IList)groupDict["button_str2"];
                    if ((buttonList2 != null) && (buttonList2.Count > 0))
                    {
                        data.normal_groups[groupIndex].button_str2 = new string[buttonList2.Count];
                        for (int buttonIndex2 = 0; buttonIndex2 < buttonList2.Count; buttonIndex2++)
                        {
                            data.normal_groups[groupIndex].button_str2[buttonIndex2] = (string)buttonList2[buttonIndex2];
                        }
                    }
                    // bonus_flag is an Int32, not an sbyte like the other group flags. Together
                    // with bonus_end_time, it is read only after all of the group's nested lists
                    // have been parsed.
                    data.normal_groups[groupIndex].bonus_flag = global::System.Convert.ToInt32(groupDict["bonus_flag"]);
                    data.normal_groups[groupIndex].bonus_end_time = global::System.Convert.ToInt32(groupDict["bonus_end_time"]);
                }
            }
            // The special list is parsed only after every normal group has been read without an
            // exception. It uses the identical per-group, per-boss and per-story layout. A field
            // added to one of the four group blocks has to be added to the others for the lists to
            // stay consistent.
            global::System.Collections.IList specialGroupList = (global::System.Collections.IList)root["special_groups"];
            if ((specialGroupList != null) && (specialGroupList.Count > 0))
            {
                // This array is separate from data.normal_groups. A boss_groupid that also appears
                // in another list is stored again here, and no list checks for duplicates, within
                // itself or against the others.
                data.special_groups = new TeamBattleBossGroupInfo[specialGroupList.Count];
                for (int groupIndex = 0; groupIndex < specialGroupList.Count; groupIndex++)
                {
                    data.special_groups[groupIndex] = new TeamBattleBossGroupInfo();
                    // The loop variables reuse the names from the normal block. Each block
                    // declares them in its own scope, so nothing carries over between the lists.
                    global::System.Collections.IDictionary groupDict = (global::System.Collections.IDictionary)specialGroupList[groupIndex];
                    data.special_groups[groupIndex].boss_groupid = global::System.Convert.ToInt32(groupDict["boss_groupid"]);
                    data.special_groups[groupIndex].stage_type = global::System.Convert.ToSByte(groupDict["stage_type"]);
                    data.special_groups[groupIndex].searchid = global::System.Convert.ToSByte(groupDict["searchid"]);
                    data.special_groups[groupIndex].name = (string)groupDict["name"];
                    data.special_groups[groupIndex].appear_end = global::System.Convert.ToInt32(groupDict["appear_end"]);
                    data.special_groups[groupIndex].pictid = global::System.Convert.ToInt32(groupDict["pictid"]);
                    data.special_groups[groupIndex].recommended_arthur = global::System.Convert.ToSByte(groupDict["recommended_arthur"]);
                    data.special_groups[groupIndex].stage_quest_areaid = global::System.Convert.ToInt32(groupDict["stage_quest_areaid"]);
                    // The special groups' bosses obey the same rules as above: an optional list,
                    // with a required awake object and a required unlock object inside each boss.
                    global::System.Collections.IList bossList = (global::System.Collections.IList)groupDict["bosses"];
                    if ((bossList != null) && (bossList.Count > 0))
                    {
                        data.special_groups[groupIndex].bosses = new TeamBattleBossInfo[bossList.Count];
                        for (int bossIndex = 0; bossIndex < bossList.Count; bossIndex++)
                        {
                            data.special_groups[groupIndex].bosses[bossIndex] = new TeamBattleBossInfo();
                            // A special-group boss that is not a JSON object throws here. Because
                            // nothing is caught, the normal groups already filled in never reach
                            // the callback.
                            global::System.Collections.IDictionary bossDict = (global::System.Collections.IDictionary)bossList[bossIndex];
                            data.special_groups[groupIndex].bosses[bossIndex].bossid = global::System.Convert.ToInt32(bossDict["bossid"]);
                            data.special_groups[groupIndex].bosses[bossIndex].is_only_my_deck = global::System.Convert.ToSByte(bossDict["is_only_my_deck"]);
                            data.special_groups[groupIndex].bosses[bossIndex].arthur_limit = global::System.Convert.ToSByte(bossDict["arthur_limit"]);
                            data.special_groups[groupIndex].bosses[bossIndex].end_turn = global::System.Convert.ToInt32(bossDict["end_turn"]);
                            data.special_groups[groupIndex].bosses[bossIndex].difficulty = (string)bossDict["difficulty"];
                            data.special_groups[groupIndex].bosses[bossIndex].bp_use = global::System.Convert.ToInt32(bossDict["bp_use"]);
                            data.special_groups[groupIndex].bosses[bossIndex].bp_use_half = global::System.Convert.ToInt32(bossDict["bp_use_half"]);
                            data.special_groups[groupIndex].bosses[bossIndex].is_continue = global::System.Convert.ToSByte(bossDict["is_continue"]);
                            data.special_groups[groupIndex].bosses[bossIndex].bg_num = global::System.Convert.ToInt32(bossDict["bg_num"]);
                            data.special_groups[groupIndex].bosses[bossIndex].pictid = global::System.Convert.ToInt32(bossDict["pictid"]);
                            data.special_groups[groupIndex].bosses[bossIndex].state = global::System.Convert.ToInt32(bossDict["state"]);
                            data.special_groups[groupIndex].bosses[bossIndex].hint = (string)bossDict["hint"];
                            // Reward cards for special bosses are stored per boss in response
                            // order, with each is_new converted on its own.
                            global::System.Collections.IList rewardCardList = (global::System.Collections.IList)bossDict["reward_cardids"];
                            if ((rewardCardList != null) && (rewardCardList.Count > 0))
                            {
                                data.special_groups[groupIndex].bosses[bossIndex].reward_cardids = new TeamBattleBossRewardCardIdInfo[rewardCardList.Count];
                                for (int cardIndex = 0; cardIndex < rewardCardList.Count; cardIndex++)
                                {
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex] = new TeamBattleBossRewardCardIdInfo();
                                    global::System.Collections.IDictionary cardDict = (global::System.Collections.IDictionary)rewardCardList[cardIndex];
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].cardid = global::System.Convert.ToInt32(cardDict["cardid"]);
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].is_new = global::System.Convert.ToSByte(cardDict["is_new"]);
                                }
                            }
                            global::System.Collections.IList rewardSphrList = (global::System.Collections.IList)bossDict["reward_sphrids"];
                            if ((rewardSphrList != null) && (rewardSphrList.Count > 0))
                            {
                                data.special_groups[groupIndex].bosses[bossIndex].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[rewardSphrList.Count];
                                for (int sphrIndex = 0; sphrIndex < rewardSphrList.Count; sphrIndex++)
                                {
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex] = new TeamBattleBossRewardSphrIdInfo();
                                    global::System.Collections.IDictionary sphrDict = (global::System.Collections.IDictionary)rewardSphrList[sphrIndex];
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].sphrid = global::System.Convert.ToInt32(sphrDict["sphrid"]);
                                    data.special_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].is_new = global::System.Convert.ToSByte(sphrDict["is_new"]);
                                }
                            }
                            data.special_groups[groupIndex].bosses[bossIndex].is_model = global::System.Convert.ToInt32(bossDict["is_model"]);
                            // Buff ids for special bosses are bare numbers converted with
                            // Convert.ToInt32. A JSON double such as 4.5 rounds to 4 here, because
                            // halves go to the even neighbour.
                            global::System.Collections.IList buffList = (global::System.Collections.IList)bossDict["user_buff_id"];
                            if ((buffList != null) && (buffList.Count > 0))
                            {
                                data.special_groups[groupIndex].bosses[bossIndex].user_buff_id = new int[buffList.Count];
                                for (int buffIndex = 0; buffIndex < buffList.Count; buffIndex++)
                                {
                                    data.special_groups[groupIndex].bosses[bossIndex].user_buff_id[buffIndex] = global::System.Convert.ToInt32(buffList[buffIndex]);
                                }
                            }
                            data.special_groups[groupIndex].bosses[bossIndex].unlock_expire_time = global::System.Convert.ToInt32(bossDict["unlock_expire_time"]);
                            data.special_groups[groupIndex].bosses[bossIndex].is_daily_ranking = global::System.Convert.ToSByte(bossDict["is_daily_ranking"]);
                            // The awake object is mandatory for every special boss as well. It has
                            // no null check and is written into the member that already exists on
                            // the new boss object.
                            global::System.Collections.IDictionary awakeDict = (global::System.Collections.IDictionary)bossDict["awake"];
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_turn = global::System.Convert.ToSByte(awakeDict["is_turn"]);
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_cost = global::System.Convert.ToSByte(awakeDict["is_cost"]);
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_buff = global::System.Convert.ToSByte(awakeDict["is_buff"]);
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_sphr_count = global::System.Convert.ToSByte(awakeDict["is_sphr_count"]);
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_deck_trash = global::System.Convert.ToSByte(awakeDict["is_deck_trash"]);
                            data.special_groups[groupIndex].bosses[bossIndex].awake.is_deal = global::System.Convert.ToSByte(awakeDict["is_deal"]);
                            // Challenge progress for special bosses keeps JSON order. num,
                            // state_bit and is_new each have to fit -128 to 127.
                            global::System.Collections.IList challengeList = (global::System.Collections.IList)bossDict["challenge"];
                            if ((challengeList != null) && (challengeList.Count > 0))
                            {
                                data.special_groups[groupIndex].bosses[bossIndex].challenge = new ChallengeProgress[challengeList.Count];
                                for (int challengeIndex = 0; challengeIndex < challengeList.Count; challengeIndex++)
                                {
                                    data.special_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex] = new ChallengeProgress();
                                    global::System.Collections.IDictionary challengeDict = (global::System.Collections.IDictionary)challengeList[challengeIndex];
                                    data.special_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].num = global::System.Convert.ToSByte(challengeDict["num"]);
                                    data.special_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].state_bit = global::System.Convert.ToSByte(challengeDict["state_bit"]);
                                    data.special_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].is_new = global::System.Convert.ToSByte(challengeDict["is_new"]);
                                }
                            }
                            data.special_groups[groupIndex].bosses[bossIndex].is_lock = global::System.Convert.ToSByte(bossDict["is_lock"]);
                            // The special boss unlock needs the same eight keys as in the normal
                            // block. Only story_sectionid is numeric, and a missing string key
                            // becomes null.
                            global::System.Collections.IDictionary bossUnlockDict = (global::System.Collections.IDictionary)bossDict["unlock"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.name = (string)bossUnlockDict["name"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.difficulty = (string)bossUnlockDict["difficulty"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_tab_name = (string)bossUnlockDict["story_tab_name"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_sectionid = global::System.Convert.ToInt32(bossUnlockDict["story_sectionid"]);
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_section_title = (string)bossUnlockDict["story_section_title"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_title = (string)bossUnlockDict["story_title"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_group_name = (string)bossUnlockDict["story_teambattle_group_name"];
                            data.special_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_title = (string)bossUnlockDict["story_teambattle_title"];
                        }
                    }
                    // Special-group stories are optional. When present, each story needs its own
                    // unlock object.
                    global::System.Collections.IList storyList = (global::System.Collections.IList)groupDict["stories"];
                    if ((storyList != null) && (storyList.Count > 0))
                    {
                        data.special_groups[groupIndex].stories = new StoryTeamBattleInfo[storyList.Count];
                        for (int storyIndex = 0; storyIndex < storyList.Count; storyIndex++)
                        {
                            data.special_groups[groupIndex].stories[storyIndex] = new StoryTeamBattleInfo();
                            global::System.Collections.IDictionary storyDict = (global::System.Collections.IDictionary)storyList[storyIndex];
                            data.special_groups[groupIndex].stories[storyIndex].story_teambattleid = global::System.Convert.ToInt32(storyDict["story_teambattleid"]);
                            data.special_groups[groupIndex].stories[storyIndex].talkid = global::System.Convert.ToInt32(storyDict["talkid"]);
                            data.special_groups[groupIndex].stories[storyIndex].state_flag = global::System.Convert.ToInt32(storyDict["state_flag"]);
                            data.special_groups[groupIndex].stories[storyIndex].title = (string)storyDict["title"];
                            data.special_groups[groupIndex].stories[storyIndex].is_lock = global::System.Convert.ToSByte(storyDict["is_lock"]);
                            // The story unlock object is read without a null check, so a
                            // special-group story missing "unlock" throws.
                            global::System.Collections.IDictionary storyUnlockDict = (global::System.Collections.IDictionary)storyDict["unlock"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.name = (string)storyUnlockDict["name"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.difficulty = (string)storyUnlockDict["difficulty"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.story_tab_name = (string)storyUnlockDict["story_tab_name"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.story_sectionid = global::System.Convert.ToInt32(storyUnlockDict["story_sectionid"]);
                            data.special_groups[groupIndex].stories[storyIndex].unlock.story_section_title = (string)storyUnlockDict["story_section_title"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.story_title = (string)storyUnlockDict["story_title"];
                            data.special_groups[groupIndex].stories[storyIndex].unlock.story_sub_title = (string)storyUnlockDict["story_sub_title"];
                        }
                    }
                    // Special-group button lists may be absent or empty, and then the
                    // corresponding field stays unassigned on that group.
                    global::System.Collections.IList buttonList1 = (global::System.Collections.IList)groupDict["button_str1"];
                    if ((buttonList1 != null) && (buttonList1.Count > 0))
                    {
                        data.special_groups[groupIndex].button_str1 = new string[buttonList1.Count];
                        for (int buttonIndex1 = 0; buttonIndex1 < buttonList1.Count; buttonIndex1++)
                        {
                            data.special_groups[groupIndex].button_str1[buttonIndex1] = (string)buttonList1[buttonIndex1];
                        }
                    }
                    global::System.Collections.IList buttonList2 = (global::System.Collections.IList)groupDict["button_str2"];
                    if ((buttonList2 != null) && (buttonList2.Count > 0))
                    {
                        data.special_groups[groupIndex].button_str2 = new string[buttonList2.Count];
                        for (int buttonIndex2 = 0; buttonIndex2 < buttonList2.Count; buttonIndex2++)
                        {
                            data.special_groups[groupIndex].button_str2[buttonIndex2] = (string)buttonList2[buttonIndex2];
                        }
                    }
                    // bonus_flag and bonus_end_time close each special group. A missing key in
                    // either gives 0.
                    data.special_groups[groupIndex].bonus_flag = global::System.Convert.ToInt32(groupDict["bonus_flag"]);
                    data.special_groups[groupIndex].bonus_end_time = global::System.Convert.ToInt32(groupDict["bonus_end_time"]);
                }
            }
            // The key list is parsed third. It runs only if the normal and special lists both
            // completed, and it keeps the same per-group layout and rules.
            global::System.Collections.IList keyGroupList = (global::System.Collections.IList)root["key_groups"];
            if ((keyGroupList != null) && (keyGroupList.Count > 0))
            {
                // This array is sized from the key list's own count, which is independent of the
                // other three lists.
                data.key_groups = new TeamBattleBossGroupInfo[keyGroupList.Count];
                for (int groupIndex = 0; groupIndex < keyGroupList.Count; groupIndex++)
                {
                    data.key_groups[groupIndex] = new TeamBattleBossGroupInfo();
                    // Each key group entry must be a JSON object, and a JSON null entry throws on
                    // the first field read.
                    global::System.Collections.IDictionary groupDict = (global::System.Collections.IDictionary)keyGroupList[groupIndex];
                    data.key_groups[groupIndex].boss_groupid = global::System.Convert.ToInt32(groupDict["boss_groupid"]);
                    data.key_groups[groupIndex].stage_type = global::System.Convert.ToSByte(groupDict["stage_type"]);
                    data.key_groups[groupIndex].searchid = global::System.Convert.ToSByte(groupDict["searchid"]);
                    data.key_groups[groupIndex].name = (string)groupDict["name"];
                    data.key_groups[groupIndex].appear_end = global::System.Convert.ToInt32(groupDict["appear_end"]);
                    data.key_groups[groupIndex].pictid = global::System.Convert.ToInt32(groupDict["pictid"]);
                    data.key_groups[groupIndex].recommended_arthur = global::System.Convert.ToSByte(groupDict["recommended_arthur"]);
                    data.key_groups[groupIndex].stage_quest_areaid = global::System.Convert.ToInt32(groupDict["stage_quest_areaid"]);
                    // Bosses inside key groups are optional per group, and an empty list is
                    // handled the same way as an absent one.
                    global::System.Collections.IList bossList = (global::System.Collections.IList)groupDict["bosses"];
                    if ((bossList != null) && (bossList.Count > 0))
                    {
                        data.key_groups[groupIndex].bosses = new TeamBattleBossInfo[bossList.Count];
                        for (int bossIndex = 0; bossIndex < bossList.Count; bossIndex++)
                        {
                            data.key_groups[groupIndex].bosses[bossIndex] = new TeamBattleBossInfo();
                            // Each key-group boss is read from this dictionary. Its required
                            // nested objects are awake and unlock, while the lists inside it stay
                            // optional.
                            global::System.Collections.IDictionary bossDict = (global::System.Collections.IDictionary)bossList[bossIndex];
                            data.key_groups[groupIndex].bosses[bossIndex].bossid = global::System.Convert.ToInt32(bossDict["bossid"]);
                            data.key_groups[groupIndex].bosses[bossIndex].is_only_my_deck = global::System.Convert.ToSByte(bossDict["is_only_my_deck"]);
                            data.key_groups[groupIndex].bosses[bossIndex].arthur_limit = global::System.Convert.ToSByte(bossDict["arthur_limit"]);
                            data.key_groups[groupIndex].bosses[bossIndex].end_turn = global::System.Convert.ToInt32(bossDict["end_turn"]);
                            data.key_groups[groupIndex].bosses[bossIndex].difficulty = (string)bossDict["difficulty"];
                            data.key_groups[groupIndex].bosses[bossIndex].bp_use = global::System.Convert.ToInt32(bossDict["bp_use"]);
                            data.key_groups[groupIndex].bosses[bossIndex].bp_use_half = global::System.Convert.ToInt32(bossDict["bp_use_half"]);
                            data.key_groups[groupIndex].bosses[bossIndex].is_continue = global::System.Convert.ToSByte(bossDict["is_continue"]);
                            data.key_groups[groupIndex].bosses[bossIndex].bg_num = global::System.Convert.ToInt32(bossDict["bg_num"]);
                            data.key_groups[groupIndex].bosses[bossIndex].pictid = global::System.Convert.ToInt32(bossDict["pictid"]);
                            data.key_groups[groupIndex].bosses[bossIndex].state = global::System.Convert.ToInt32(bossDict["state"]);
                            data.key_groups[groupIndex].bosses[bossIndex].hint = (string)bossDict["hint"];
                            // Key-group reward cards are optional. A JSON null entry inside the
                            // list throws at the first field read.
                            global::System.Collections.IList rewardCardList = (global::System.Collections.IList)bossDict["reward_cardids"];
                            if ((rewardCardList != null) && (rewardCardList.Count > 0))
                            {
                                data.key_groups[groupIndex].bosses[bossIndex].reward_cardids = new TeamBattleBossRewardCardIdInfo[rewardCardList.Count];
                                for (int cardIndex = 0; cardIndex < rewardCardList.Count; cardIndex++)
                                {
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex] = new TeamBattleBossRewardCardIdInfo();
                                    global::System.Collections.IDictionary cardDict = (global::System.Collections.IDictionary)rewardCardList[cardIndex];
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].cardid = global::System.Convert.ToInt32(cardDict["cardid"]);
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].is_new = global::System.Convert.ToSByte(cardDict["is_new"]);
                                }
                            }
                            global::System.Collections.IList rewardSphrList = (global::System.Collections.IList)bossDict["reward_sphrids"];
                            if ((rewardSphrList != null) && (rewardSphrList.Count > 0))
                            {
                                data.key_groups[groupIndex].bosses[bossIndex].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[rewardSphrList.Count];
                                for (int sphrIndex = 0; sphrIndex < rewardSphrList.Count; sphrIndex++)
                                {
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex] = new TeamBattleBossRewardSphrIdInfo();
                                    global::System.Collections.IDictionary sphrDict = (global::System.Collections.IDictionary)rewardSphrList[sphrIndex];
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].sphrid = global::System.Convert.ToInt32(sphrDict["sphrid"]);
                                    data.key_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].is_new = global::System.Convert.ToSByte(sphrDict["is_new"]);
                                }
                            }
                            data.key_groups[groupIndex].bosses[bossIndex].is_model = global::System.Convert.ToInt32(bossDict["is_model"]);
                            // Key-group buff ids keep the JSON order, and a string element such as
                            // "12" is parsed by Convert to 12.
                            global::System.Collections.IList buffList = (global::System.Collections.IList)bossDict["user_buff_id"];
                            if ((buffList != null) && (buffList.Count > 0))
                            {
                                data.key_groups[groupIndex].bosses[bossIndex].user_buff_id = new int[buffList.Count];
                                for (int buffIndex = 0; buffIndex < buffList.Count; buffIndex++)
                                {
                                    data.key_groups[groupIndex].bosses[bossIndex].user_buff_id[buffIndex] = global::System.Convert.ToInt32(buffList[buffIndex]);
                                }
                            }
                            data.key_groups[groupIndex].bosses[bossIndex].unlock_expire_time = global::System.Convert.ToInt32(bossDict["unlock_expire_time"]);
                            data.key_groups[groupIndex].bosses[bossIndex].is_daily_ranking = global::System.Convert.ToSByte(bossDict["is_daily_ranking"]);
                            // The awake object is required here too, and all six flags are sbyte
                            // conversions.
                            global::System.Collections.IDictionary awakeDict = (global::System.Collections.IDictionary)bossDict["awake"];
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_turn = global::System.Convert.ToSByte(awakeDict["is_turn"]);
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_cost = global::System.Convert.ToSByte(awakeDict["is_cost"]);
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_buff = global::System.Convert.ToSByte(awakeDict["is_buff"]);
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_sphr_count = global::System.Convert.ToSByte(awakeDict["is_sphr_count"]);
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_deck_trash = global::System.Convert.ToSByte(awakeDict["is_deck_trash"]);
                            data.key_groups[groupIndex].bosses[bossIndex].awake.is_deal = global::System.Convert.ToSByte(awakeDict["is_deal"]);
                            // Key-group challenge entries are stored by position, not keyed by
                            // num.
                            global::System.Collections.IList challengeList = (global::System.Collections.IList)bossDict["challenge"];
                            if ((challengeList != null) && (challengeList.Count > 0))
                            {
                                data.key_groups[groupIndex].bosses[bossIndex].challenge = new ChallengeProgress[challengeList.Count];
                                for (int challengeIndex = 0; challengeIndex < challengeList.Count; challengeIndex++)
                                {
                                    data.key_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex] = new ChallengeProgress();
                                    global::System.Collections.IDictionary challengeDict = (global::System.Collections.IDictionary)challengeList[challengeIndex];
                                    data.key_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].num = global::System.Convert.ToSByte(challengeDict["num"]);
                                    data.key_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].state_bit = global::System.Convert.ToSByte(challengeDict["state_bit"]);
                                    data.key_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].is_new = global::System.Convert.ToSByte(challengeDict["is_new"]);
                                }
                            }
                            data.key_groups[groupIndex].bosses[bossIndex].is_lock = global::System.Convert.ToSByte(bossDict["is_lock"]);
                            // Key-group boss unlock data is copied field by field into the boss's
                            // existing unlock member.
                            global::System.Collections.IDictionary bossUnlockDict = (global::System.Collections.IDictionary)bossDict["unlock"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.name = (string)bossUnlockDict["name"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.difficulty = (string)bossUnlockDict["difficulty"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_tab_name = (string)bossUnlockDict["story_tab_name"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_sectionid = global::System.Convert.ToInt32(bossUnlockDict["story_sectionid"]);
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_section_title = (string)bossUnlockDict["story_section_title"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_title = (string)bossUnlockDict["story_title"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_group_name = (string)bossUnlockDict["story_teambattle_group_name"];
                            data.key_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_title = (string)bossUnlockDict["story_teambattle_title"];
                        }
                    }
                    // Key-group stories use the story-specific unlock fields, including
                    // story_sub_title.
                    global::System.Collections.IList storyList = (global::System.Collections.IList)groupDict["stories"];
                    if ((storyList != null) && (storyList.Count > 0))
                    {
                        data.key_groups[groupIndex].stories = new StoryTeamBattleInfo[storyList.Count];
                        for (int storyIndex = 0; storyIndex < storyList.Count; storyIndex++)
                        {
                            data.key_groups[groupIndex].stories[storyIndex] = new StoryTeamBattleInfo();
                            global::System.Collections.IDictionary storyDict = (global::System.Collections.IDictionary)storyList[storyIndex];
                            data.key_groups[groupIndex].stories[storyIndex].story_teambattleid = global::System.Convert.ToInt32(storyDict["story_teambattleid"]);
                            data.key_groups[groupIndex].stories[storyIndex].talkid = global::System.Convert.ToInt32(storyDict["talkid"]);
                            data.key_groups[groupIndex].stories[storyIndex].state_flag = global::System.Convert.ToInt32(storyDict["state_flag"]);
                            data.key_groups[groupIndex].stories[storyIndex].title = (string)storyDict["title"];
                            data.key_groups[groupIndex].stories[storyIndex].is_lock = global::System.Convert.ToSByte(storyDict["is_lock"]);
                            global::System.Collections.IDictionary storyUnlockDict = (global::System.Collections.IDictionary)storyDict["unlock"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.name = (string)storyUnlockDict["name"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.difficulty = (string)storyUnlockDict["difficulty"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.story_tab_name = (string)storyUnlockDict["story_tab_name"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.story_sectionid = global::System.Convert.ToInt32(storyUnlockDict["story_sectionid"]);
                            data.key_groups[groupIndex].stories[storyIndex].unlock.story_section_title = (string)storyUnlockDict["story_section_title"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.story_title = (string)storyUnlockDict["story_title"];
                            data.key_groups[groupIndex].stories[storyIndex].unlock.story_sub_title = (string)storyUnlockDict["story_sub_title"];
                        }
                    }
                    // Key-group button strings are copied as strings without conversion.
                    global::System.Collections.IList buttonList1 = (global::System.Collections.IList)groupDict["button_str1"];
                    if ((buttonList1 != null) && (buttonList1.Count > 0))
                    {
                        data.key_groups[groupIndex].button_str1 = new string[buttonList1.Count];
                        for (int buttonIndex1 = 0; buttonIndex1 < buttonList1.Count; buttonIndex1++)
                        {
                            data.key_groups[groupIndex].button_str1[buttonIndex1] = (string)buttonList1[buttonIndex1];
                        }
                    }
                    global::System.Collections.IList buttonList2 = (global::System.Collections.IList)groupDict["button_str2"];
                    if ((buttonList2 != null) && (buttonList2.Count > 0))
                    {
                        data.key_groups[groupIndex].button_str2 = new string[buttonList2.Count];
                        for (int buttonIndex2 = 0; buttonIndex2 < buttonList2.Count; buttonIndex2++)
                        {
                            data.key_groups[groupIndex].button_str2[buttonIndex2] = (string)buttonList2[buttonIndex2];
                        }
                    }
                    // bonus_end_time is range-checked as an Int32 and not otherwise interpreted.
                    data.key_groups[groupIndex].bonus_flag = global::System.Convert.ToInt32(groupDict["bonus_flag"]);
                    data.key_groups[groupIndex].bonus_end_time = global::System.Convert.ToInt32(groupDict["bonus_end_time"]);
                }
            }
            // The event list is the last of the four group lists and is parsed only if the other
            // three finished without an exception.
            global::System.Collections.IList eventGroupList = (global::System.Collections.IList)root["event_groups"];
            if ((eventGroupList != null) && (eventGroupList.Count > 0))
            {
                // The event groups go into their own array, and an empty or missing event_groups
                // leaves that field unassigned.
                data.event_groups = new TeamBattleBossGroupInfo[eventGroupList.Count];
                for (int groupIndex = 0; groupIndex < eventGroupList.Count; groupIndex++)
                {
                    data.event_groups[groupIndex] = new TeamBattleBossGroupInfo();
                    // A non-object event group entry throws here, and then none of the already
                    // parsed lists reach the callback.
                    global::System.Collections.IDictionary groupDict = (global::System.Collections.IDictionary)eventGroupList[groupIndex];
                    data.event_groups[groupIndex].boss_groupid = global::System.Convert.ToInt32(groupDict["boss_groupid"]);
                    data.event_groups[groupIndex].stage_type = global::System.Convert.ToSByte(groupDict["stage_type"]);
                    data.event_groups[groupIndex].searchid = global::System.Convert.ToSByte(groupDict["searchid"]);
                    data.event_groups[groupIndex].name = (string)groupDict["name"];
                    data.event_groups[groupIndex].appear_end = global::System.Convert.ToInt32(groupDict["appear_end"]);
                    data.event_groups[groupIndex].pictid = global::System.Convert.ToInt32(groupDict["pictid"]);
                    data.event_groups[groupIndex].recommended_arthur = global::System.Convert.ToSByte(groupDict["recommended_arthur"]);
                    data.event_groups[groupIndex].stage_quest_areaid = global::System.Convert.ToInt32(groupDict["stage_quest_areaid"]);
                    // Event-group bosses are optional, handled like the other lists.
                    global::System.Collections.IList bossList = (global::System.Collections.IList)groupDict["bosses"];
                    if ((bossList != null) && (bossList.Count > 0))
                    {
                        data.event_groups[groupIndex].bosses = new TeamBattleBossInfo[bossList.Count];
                        for (int bossIndex = 0; bossIndex < bossList.Count; bossIndex++)
                        {
                            data.event_groups[groupIndex].bosses[bossIndex] = new TeamBattleBossInfo();
                            // Each event boss dictionary supplies all the boss fields that follow,
                            // including the nested awake and unlock objects.
                            global::System.Collections.IDictionary bossDict = (global::System.Collections.IDictionary)bossList[bossIndex];
                            data.event_groups[groupIndex].bosses[bossIndex].bossid = global::System.Convert.ToInt32(bossDict["bossid"]);
                            data.event_groups[groupIndex].bosses[bossIndex].is_only_my_deck = global::System.Convert.ToSByte(bossDict["is_only_my_deck"]);
                            data.event_groups[groupIndex].bosses[bossIndex].arthur_limit = global::System.Convert.ToSByte(bossDict["arthur_limit"]);
                            data.event_groups[groupIndex].bosses[bossIndex].end_turn = global::System.Convert.ToInt32(bossDict["end_turn"]);
                            data.event_groups[groupIndex].bosses[bossIndex].difficulty = (string)bossDict["difficulty"];
                            data.event_groups[groupIndex].bosses[bossIndex].bp_use = global::System.Convert.ToInt32(bossDict["bp_use"]);
                            data.event_groups[groupIndex].bosses[bossIndex].bp_use_half = global::System.Convert.ToInt32(bossDict["bp_use_half"]);
                            data.event_groups[groupIndex].bosses[bossIndex].is_continue = global::System.Convert.ToSByte(bossDict["is_continue"]);
                            data.event_groups[groupIndex].bosses[bossIndex].bg_num = global::System.Convert.ToInt32(bossDict["bg_num"]);
                            data.event_groups[groupIndex].bosses[bossIndex].pictid = global::System.Convert.ToInt32(bossDict["pictid"]);
                            data.event_groups[groupIndex].bosses[bossIndex].state = global::System.Convert.ToInt32(bossDict["state"]);
                            data.event_groups[groupIndex].bosses[bossIndex].hint = (string)bossDict["hint"];
                            // Event-boss reward cards each get a new
                            // TeamBattleBossRewardCardIdInfo in JSON order.
                            global::System.Collections.IList rewardCardList = (global::System.Collections.IList)bossDict["reward_cardids"];
                            if ((rewardCardList != null) && (rewardCardList.Count > 0))
                            {
                                data.event_groups[groupIndex].bosses[bossIndex].reward_cardids = new TeamBattleBossRewardCardIdInfo[rewardCardList.Count];
                                for (int cardIndex = 0; cardIndex < rewardCardList.Count; cardIndex++)
                                {
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex] = new TeamBattleBossRewardCardIdInfo();
                                    global::System.Collections.IDictionary cardDict = (global::System.Collections.IDictionary)rewardCardList[cardIndex];
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].cardid = global::System.Convert.ToInt32(cardDict["cardid"]);
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_cardids[cardIndex].is_new = global::System.Convert.ToSByte(cardDict["is_new"]);
                                }
                            }
                            // Event-boss sphr rewards are kept apart from the card rewards in
                            // their own array.
                            global::System.Collections.IList rewardSphrList = (global::System.Collections.IList)bossDict["reward_sphrids"];
                            if ((rewardSphrList != null) && (rewardSphrList.Count > 0))
                            {
                                data.event_groups[groupIndex].bosses[bossIndex].reward_sphrids = new TeamBattleBossRewardSphrIdInfo[rewardSphrList.Count];
                                for (int sphrIndex = 0; sphrIndex < rewardSphrList.Count; sphrIndex++)
                                {
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex] = new TeamBattleBossRewardSphrIdInfo();
                                    global::System.Collections.IDictionary sphrDict = (global::System.Collections.IDictionary)rewardSphrList[sphrIndex];
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].sphrid = global::System.Convert.ToInt32(sphrDict["sphrid"]);
                                    data.event_groups[groupIndex].bosses[bossIndex].reward_sphrids[sphrIndex].is_new = global::System.Convert.ToSByte(sphrDict["is_new"]);
                                }
                            }
                            data.event_groups[groupIndex].bosses[bossIndex].is_model = global::System.Convert.ToInt32(bossDict["is_model"]);
                            // Event-boss buff ids are converted one element at a time into an int
                            // array.
                            global::System.Collections.IList buffList = (global::System.Collections.IList)bossDict["user_buff_id"];
                            if ((buffList != null) && (buffList.Count > 0))
                            {
                                data.event_groups[groupIndex].bosses[bossIndex].user_buff_id = new int[buffList.Count];
                                for (int buffIndex = 0; buffIndex < buffList.Count; buffIndex++)
                                {
                                    data.event_groups[groupIndex].bosses[bossIndex].user_buff_id[buffIndex] = global::System.Convert.ToInt32(buffList[buffIndex]);
                                }
                            }
                            data.event_groups[groupIndex].bosses[bossIndex].unlock_expire_time = global::System.Convert.ToInt32(bossDict["unlock_expire_time"]);
                            data.event_groups[groupIndex].bosses[bossIndex].is_daily_ranking = global::System.Convert.ToSByte(bossDict["is_daily_ranking"]);
                            // The event boss needs an awake object, which is read without a null
                            // check.
                            global::System.Collections.IDictionary awakeDict = (global::System.Collections.IDictionary)bossDict["awake"];
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_turn = global::System.Convert.ToSByte(awakeDict["is_turn"]);
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_cost = global::System.Convert.ToSByte(awakeDict["is_cost"]);
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_buff = global::System.Convert.ToSByte(awakeDict["is_buff"]);
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_sphr_count = global::System.Convert.ToSByte(awakeDict["is_sphr_count"]);
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_deck_trash = global::System.Convert.ToSByte(awakeDict["is_deck_trash"]);
                            data.event_groups[groupIndex].bosses[bossIndex].awake.is_deal = global::System.Convert.ToSByte(awakeDict["is_deal"]);
                            // Event-boss challenges are optional, and each entry's three values
                            // are sbyte conversions.
                            global::System.Collections.IList challengeList = (global::System.Collections.IList)bossDict["challenge"];
                            if ((challengeList != null) && (challengeList.Count > 0))
                            {
                                data.event_groups[groupIndex].bosses[bossIndex].challenge = new ChallengeProgress[challengeList.Count];
                                for (int challengeIndex = 0; challengeIndex < challengeList.Count; challengeIndex++)
                                {
                                    data.event_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex] = new ChallengeProgress();
                                    global::System.Collections.IDictionary challengeDict = (global::System.Collections.IDictionary)challengeList[challengeIndex];
                                    data.event_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].num = global::System.Convert.ToSByte(challengeDict["num"]);
                                    data.event_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].state_bit = global::System.Convert.ToSByte(challengeDict["state_bit"]);
                                    data.event_groups[groupIndex].bosses[bossIndex].challenge[challengeIndex].is_new = global::System.Convert.ToSByte(challengeDict["is_new"]);
                                }
                            }
                            data.event_groups[groupIndex].bosses[bossIndex].is_lock = global::System.Convert.ToSByte(bossDict["is_lock"]);
                            // The event boss unlock object is mandatory, and its string fields may
                            // be null when their keys are missing.
                            global::System.Collections.IDictionary bossUnlockDict = (global::System.Collections.IDictionary)bossDict["unlock"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.name = (string)bossUnlockDict["name"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.difficulty = (string)bossUnlockDict["difficulty"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_tab_name = (string)bossUnlockDict["story_tab_name"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_sectionid = global::System.Convert.ToInt32(bossUnlockDict["story_sectionid"]);
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_section_title = (string)bossUnlockDict["story_section_title"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_title = (string)bossUnlockDict["story_title"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_group_name = (string)bossUnlockDict["story_teambattle_group_name"];
                            data.event_groups[groupIndex].bosses[bossIndex].unlock.story_teambattle_title = (string)bossUnlockDict["story_teambattle_title"];
                        }
                    }
                    // Event-group stories are optional, and each entry is built as a new
                    // StoryTeamBattleInfo.
                    global::System.Collections.IList storyList = (global::System.Collections.IList)groupDict["stories"];
                    if ((storyList != null) && (storyList.Count > 0))
                    {
                        data.event_groups[groupIndex].stories = new StoryTeamBattleInfo[storyList.Count];
                        for (int storyIndex = 0; storyIndex < storyList.Count; storyIndex++)
                        {
                            data.event_groups[groupIndex].stories[storyIndex] = new StoryTeamBattleInfo();
                            global::System.Collections.IDictionary storyDict = (global::System.Collections.IDictionary)storyList[storyIndex];
                            data.event_groups[groupIndex].stories[storyIndex].story_teambattleid = global::System.Convert.ToInt32(storyDict["story_teambattleid"]);
                            data.event_groups[groupIndex].stories[storyIndex].talkid = global::System.Convert.ToInt32(storyDict["talkid"]);
                            data.event_groups[groupIndex].stories[storyIndex].state_flag = global::System.Convert.ToInt32(storyDict["state_flag"]);
                            data.event_groups[groupIndex].stories[storyIndex].title = (string)storyDict["title"];
                            data.event_groups[groupIndex].stories[storyIndex].is_lock = global::System.Convert.ToSByte(storyDict["is_lock"]);
                            // The story unlock object in event groups is required. A story without
                            // one throws.
                            global::System.Collections.IDictionary storyUnlockDict = (global::System.Collections.IDictionary)storyDict["unlock"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.name = (string)storyUnlockDict["name"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.difficulty = (string)storyUnlockDict["difficulty"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.story_tab_name = (string)storyUnlockDict["story_tab_name"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.story_sectionid = global::System.Convert.ToInt32(storyUnlockDict["story_sectionid"]);
                            data.event_groups[groupIndex].stories[storyIndex].unlock.story_section_title = (string)storyUnlockDict["story_section_title"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.story_title = (string)storyUnlockDict["story_title"];
                            data.event_groups[groupIndex].stories[storyIndex].unlock.story_sub_title = (string)storyUnlockDict["story_sub_title"];
                        }
                    }
                    // Event-group button_str1 entries must be strings or JSON null.
                    global::System.Collections.IList buttonList1 = (global::System.Collections.IList)groupDict["button_str1"];
                    if ((buttonList1 != null) && (buttonList1.Count > 0))
                    {
                        data.event_groups[groupIndex].button_str1 = new string[buttonList1.Count];
                        for (int buttonIndex1 = 0; buttonIndex1 < buttonList1.Count; buttonIndex1++)
                        {
                            data.event_groups[groupIndex].button_str1[buttonIndex1] = (string)buttonList1[buttonIndex1];
                        }
                    }
                    // Event-group button_str2 is read independently of button_str1.
                    global::System.Collections.IList buttonList2 = (global::System.Collections.IList)groupDict["button_str2"];
                    if ((buttonList2 != null) && (buttonList2.Count > 0))
                    {
                        data.event_groups[groupIndex].button_str2 = new string[buttonList2.Count];
                        for (int buttonIndex2 = 0; buttonIndex2 < buttonList2.Count; buttonIndex2++)
                        {
                            data.event_groups[groupIndex].button_str2[buttonIndex2] = (string)buttonList2[buttonIndex2];
                        }
                    }
                    // bonus_flag for event groups is read as an Int32, with a missing key becoming
                    // 0.
                    data.event_groups[groupIndex].bonus_flag = global::System.Convert.ToInt32(groupDict["bonus_flag"]);
                    data.event_groups[groupIndex].bonus_end_time = global::System.Convert.ToInt32(groupDict["bonus_end_time"]);
                }
            }
            // event_bg_pictid sits at the top level of the body, not inside any group, and a
            // missing key gives 0. It is read after all four lists, so the value is set only if
            // every list parsed without an exception.
            data.event_bg_pictid = global::System.Convert.ToInt32(root["event_bg_pictid"]);
            // The success path ends in the same callback as the early return. The single data
            // object is all the callback receives, so it tells the two paths apart only by which
            // fields are set.
            return this.onTeamBattleMultiShow(data);
        }
    }
}
