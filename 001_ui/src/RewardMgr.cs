/*
 * Keeps a list of reward entries and builds combined totals from it for the result screens.
 * getRewardInfoList joins the stored entries with the current exploration rewards and, during a
 * battle, the battle drop rewards. The create methods take such a list and sum the num of matching
 * entries, either into one RewardInfo or into one entry per item id. None of them change the list
 * passed in; each returns new RewardInfo objects, or null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui.result;

/// <summary>
/// Singleton holder; release clears the list and then deletes the instance, so later access goes
/// through TSingleton again.
/// </summary>
public class RewardMgr : TSingleton<RewardMgr>
{
    /// <summary>
    /// Entries added through addRewardInfo; they stay until clear, which both initialize and
    /// release call.
    /// </summary>
    private List<RewardInfo> m_rewardinfo_list = new List<RewardInfo>();

    public bool initialize()
    {
        clear();

        return true;
    }

    public void release()
    {
        clear();
        TSingleton<RewardMgr>.delete();
    }

    public void clear()
    {
        m_rewardinfo_list.Clear();
    }

    public void addRewardInfo( RewardInfo info )
    {
        m_rewardinfo_list.Add( info );
    }

    public List<RewardInfo> getRewardInfoList()
    {
        // A new list is built on each call, so adding to or removing from the result leaves
        // m_rewardinfo_list as it was; the RewardInfo objects themselves are shared.
        List<RewardInfo> reward_list = new List<RewardInfo>();
        reward_list.AddRange( m_rewardinfo_list );
        // instanceNoCreate is checked so that asking for rewards does not itself create an
        // ExploreMgr; the exploration rewards are appended only when one already exists.
        if( (ServiceLocator<ExploreMgr>.instanceNoCreate != null) )
        {
            reward_list.AddRange( ServiceLocator<ExploreMgr>.Instance.ExecData.reward_list );
        }

        // Battle drops are added only while isBattle is set; the true argument is passed through
        // to getDropRewardInfos unchanged.
        if( TSingleton<battle.BattleMgr>.Instance != null &&
            TSingleton<battle.BattleMgr>.Instance.isBattle )
        {
            reward_list.AddRange( TSingleton<battle.BattleParamMgr>.Instance.getDropRewardInfos( true ) );
        }

        return reward_list;
    }

    /// <summary>
    /// Sums every entry of the given type into one new RewardInfo with the reward_typeid of the
    /// first match. For example, two entries of that type with num 2 and 3 give num 5. Returns null
    /// when no entry has the type, so callers must check for null.
    /// </summary>
    public RewardInfo createRewardInfo( ref List<RewardInfo> reward_list, REWARD_TYPE type )
    {
        RewardInfo create_reward_info = null;
        for( int i0 = 0; i0 < reward_list.Count; i0++ )
        {
            RewardInfo reward_info = reward_list[i0];
            if( reward_info.type == (int)type )
            {
                if( create_reward_info == null )
                {
                    create_reward_info = new RewardInfo();
                    create_reward_info.type = (int)type;
                    create_reward_info.reward_typeid = reward_info.reward_typeid;
                    create_reward_info.num = 0;
                }
                create_reward_info.num += reward_info.num;
            }
        }
        return create_reward_info;
    }

    /// <summary>
    /// Counts CARD and CARD_STACK together by rarity rank. The result keeps the type and rarity id
    /// of the first match, so a mix of both card types is reported under whichever came first.
    /// </summary>
    public RewardInfo createRewardInfo( ref List<RewardInfo> reward_list, CARD_RARITYRANK rarity_r )
    {
        RewardInfo create_reward_info = null;
        for( int i0 = 0; i0 < reward_list.Count; i0++ )
        {
            RewardInfo reward_info = reward_list[i0];
            if( reward_info.type == (int)REWARD_TYPE.CARD ||
                reward_info.type == (int)REWARD_TYPE.CARD_STACK )
            {
                // The entry's reward_typeid is read as a RARITY and converted to a rank, so cards
                // of different rarities that share a rank are added together.
                CARD_RARITYRANK conv_rarity_r = CardMgr.convRarity2RarityRank( (RARITY)reward_info.reward_typeid );
                if( conv_rarity_r == rarity_r)
                {
                    if( create_reward_info == null )
                    {
                        create_reward_info = new RewardInfo();
                        create_reward_info.type = reward_info.type;
                        create_reward_info.reward_typeid = reward_info.reward_typeid;
                        create_reward_info.num = 0;
                    }
                    create_reward_info.num += reward_info.num;
                }
            }
        }
        return create_reward_info;
    }

    /// <summary>
    /// Gives one RewardInfo per distinct item id among the ITEM entries, in order of first
    /// appearance. For example, items 10 (num 1), 20 (num 2) and 10 (num 4) give [10: 5, 20: 2].
    /// Entries of other types are ignored.
    /// </summary>
    public RewardInfo[] createItemRewardInfos( ref List<RewardInfo> armor_reward_list )
    {
        List<RewardInfo> item_reward_info_list = new List<RewardInfo>();
        ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.Instance;
        for( int i0 = 0; i0 < armor_reward_list.Count; i0++ )
        {
            RewardInfo reward_info = armor_reward_list[i0];
            if( reward_info.type != (int)REWARD_TYPE.ITEM )
            {
                continue;
            }

            // Matching below is on the id from the item CSV data, not on reward_typeid directly.
            ItemCsvData item_csv_data = item_data_container.getItemCsvData( reward_info.reward_typeid );
            // すでに生成済みは無視
            int result_index = item_reward_info_list.FindIndex( ( RewardInfo obj_ ) => {
                return obj_.type == (int)REWARD_TYPE.ITEM && obj_.reward_typeid == item_csv_data.id;
            } );
            if( result_index != -1 )
            {
                continue;
            }

            // 合計値を足す
            List<RewardInfo> add_reward_list = armor_reward_list.FindAll( delegate( RewardInfo r )
            {
                return r.type == (int)REWARD_TYPE.ITEM && r.reward_typeid == item_csv_data.id;
            } );

            var reward = new RewardInfo();
            reward.type = (int)REWARD_TYPE.ITEM;
            reward.reward_typeid = item_csv_data.id;

            for( int i1 = 0; i1 < add_reward_list.Count; i1++ )
            {
                reward.num += add_reward_list[i1].num;
            }
            item_reward_info_list.Add( reward );
        }

        return item_reward_info_list.ToArray();
    }

    /// <summary>
    /// Adds up all ITEM entries whose CSV item_type matches, even when their item ids differ; the
    /// result carries the id of the first match. Returns null when none match.
    /// </summary>
    public RewardInfo createRewardInfo( ref List<RewardInfo> reward_list, ITEM_TYPE item_type )
    {
        RewardInfo create_reward_info = null;
        for( int i0 = 0; i0 < reward_list.Count; i0++ )
        {
            RewardInfo reward_info = reward_list[i0];
            if( reward_info.type == (int)REWARD_TYPE.ITEM )
            {
                ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.Instance;
                ItemCsvData item_cast_data = item_data_container.getItemCsvData( reward_info.reward_typeid );
                if( item_cast_data.item_type == item_type )
                {
                    if( create_reward_info == null )
                    {
                        create_reward_info = new RewardInfo();
                        create_reward_info.type = (int)REWARD_TYPE.ITEM;
                        create_reward_info.reward_typeid = item_cast_data.id;
                        create_reward_info.num = 0;
                    }
                    create_reward_info.num += reward_info.num;
                }
            }
        }
        return create_reward_info;
    }

    /// <summary>
    /// Works like the REWARD_TYPE overload of createRewardInfo: one total with the first match's
    /// reward_typeid, or null if nothing matches.
    /// </summary>
    public RewardInfo createOtherRewardInfo( ref List<RewardInfo> reward_list, REWARD_TYPE check_reward_type )
    {
        RewardInfo create_reward_info = null;
        for( int i0 = 0; i0 < reward_list.Count; i0++ )
        {
            RewardInfo reward_info = reward_list[i0];
            if( reward_info.type == (int)check_reward_type )
            {
                if( create_reward_info == null )
                {
                    create_reward_info = new RewardInfo();
                    create_reward_info.type = (int)check_reward_type;
                    create_reward_info.reward_typeid = reward_info.reward_typeid;
                    create_reward_info.num = 0;
                }
                create_reward_info.num += reward_info.num;
            }
        }
        return create_reward_info;
    }

    /// <summary>
    /// Groups BOSS_KEY items by id into one total each and returns them sorted by id from high to
    /// low.
    /// </summary>
    public RewardInfo[] createBossKeyRewardInfos( ref List<RewardInfo> reward_list )
    {
        List<RewardInfo> bosskey_reward_info_list = new List<RewardInfo>();

        for( int i0 = 0; i0 < reward_list.Count; i0++ )
        {
            RewardInfo reward_info = reward_list[i0];
            if( reward_info.type == (int)REWARD_TYPE.ITEM )
            {
                ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.Instance;
                ItemCsvData item_cast_data = item_data_container.getItemCsvData( reward_info.reward_typeid );
                if( item_cast_data.item_type == ITEM_TYPE.BOSS_KEY )
                {
                    // An existing total for this id is reused first, so the insertion below only
                    // ever handles new ids.
                    RewardInfo create_reward_info = null;
                    for( int i1 = 0; i1 < bosskey_reward_info_list.Count; i1++ )
                    {
                        if( bosskey_reward_info_list[i1].reward_typeid == item_cast_data.id )
                        {
                            create_reward_info = bosskey_reward_info_list[i1];
                            break;
                        }
                    }

                    if( create_reward_info == null )
                    {
                        create_reward_info = new RewardInfo();
                        create_reward_info.type = (int)REWARD_TYPE.ITEM;
                        create_reward_info.reward_typeid = item_cast_data.id;
                        create_reward_info.num = 0;

                        int i1 = 0;
                        // Inserts before the first entry whose id is less than or equal to the new
                        // one, which keeps descending order. Ids 5, 9, 7 give [5], then [9, 5],
                        // then [9, 7, 5].
                        for( ; i1 < bosskey_reward_info_list.Count; i1++ )
                        {
                            if( bosskey_reward_info_list[i1].reward_typeid <= create_reward_info.reward_typeid )
                            {
                                break;
                            }
                        }
                        bosskey_reward_info_list.Insert( i1, create_reward_info );
                    }
                    create_reward_info.num += reward_info.num;
                }
            }
        } 

        return bosskey_reward_info_list.ToArray();
    }
}
