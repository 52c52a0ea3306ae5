/*
 * Decides whether a card's or a skill's effect roles satisfy skill-filter entries from
 * SkillFilterContainer, reading role and parameter rules from SkillDataContainer. The public
 * filter methods take filter ids and combine them: every id must match one skill (AND), and any
 * one skill of an array may match (OR). isMatchFilter finds a single filter by name instead. All
 * paths end in FilterFunc, which walks the skill's extends to their role sets, and CheckSkillData
 * tests each role's target, role kind and numeric parameters. isTargetAll runs the same target
 * test against the ALL same-target entry on its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace skill_filter
{
    public static class CardListSkillFilter
    {
        /// <summary>
        /// 単体検索
        /// </summary>
        public static bool filter( SkillCsvData skillData, List<int> filterIds, FILTER_TARGET filterTarget )
        {
            // These carry the previous filter's conditions forward, so a later filter with no
            // target or skill type of its own reuses them.
            FilterSkillParam skill = new FilterSkillParam();
            SKILL_SAME_TARGET sameTarget = SKILL_SAME_TARGET.NONE;

            // The id equal to this value is skipped in the loop below; a target not listed in the
            // switch keeps 0.
            int Last_Index = 0;
            switch( filterTarget )
            {
                case FILTER_TARGET.NORMAL_SKILL:
                    Last_Index = SkillFilterContainer.Instance.NORMAL_SKILL_LAST_INDEX;
                    break;
                case FILTER_TARGET.SUPPORT_SKILL:
                    Last_Index = SkillFilterContainer.Instance.SUPPORT_SKILL_LAST_INDEX;
                    break;
                case FILTER_TARGET.BUDDY_SKILL:
                    Last_Index = SkillFilterContainer.Instance.BUDDY_SKILL_LAST_FILTER_INDEX;
                    break;
                case FILTER_TARGET.BUDDY_PASSIVE_SKILL:
                    Last_Index = SkillFilterContainer.Instance.BUDDY_PASSIVE_LAST_INDEX;
                    break;
            }

            for ( int i = 0; i < filterIds.Count; ++i )
            {
                if ( filterIds[i] == Last_Index )
                    continue;

                FilterCsvData filterData = null;
                switch ( filterTarget )
                {
                    case FILTER_TARGET.NORMAL_SKILL:
                        filterData = new FilterCsvData( SkillFilterContainer.Instance.getFilterCsvData( filterIds[i] ) );
                        break;
                    case FILTER_TARGET.SUPPORT_SKILL:
                        filterData = new FilterCsvData( SkillFilterContainer.Instance.getExSkillFilterCsvData( filterIds[i] ) );
                        break;
                    case FILTER_TARGET.BUDDY_SKILL:
                        filterData = new FilterCsvData( SkillFilterContainer.Instance.getBuddySkillFilterCsvData( filterIds[i] ) );
                        break;
                    case FILTER_TARGET.BUDDY_PASSIVE_SKILL:
                        filterData = new FilterCsvData( SkillFilterContainer.Instance.getBuddyPassiveSkillFilterCsvData( filterIds[i] ) );
                        break;
                }

                if ( filterData == null )
                    continue;

                // Example: for ids [a, b], where b has target NONE and an empty skill type, b is
                // checked with a's target and skill.
                if ( filterData.target == SKILL_SAME_TARGET.NONE )
                    filterData.target = sameTarget;

                if ( filterData.skill.type == string.Empty )
                    filterData.skill = skill;

                // チェック
                if ( !FilterFunc( skillData, filterData ) )
                    return false;

                // The values carried on are the ones this filter was actually checked with,
                // inherited ones included, so they chain through several ids.
                skill = filterData.skill;
                sameTarget = filterData.target;
            }

            // Reached only when no filter rejected the skill, so an empty id list, or one holding
            // only the skipped id, also yields true.
            return true;
        }

        /// <summary>
        /// 複数検索
        /// </summary>
        public static bool filter( SkillCsvData[] skillDatas, List<int> filterId, FILTER_TARGET filterTarget )
        {
            // A null array matches nothing; an empty array falls through the loop to false as
            // well.
            if ( skillDatas == null )
            {
                return false;
            }

            for ( int i = 0; i < skillDatas.Length; ++i )
            {
                // The first skill that passes every filter id ends the search.
                if ( filter( skillDatas[i], filterId, filterTarget ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// カードを検索
        /// </summary>
        public static bool isMatchFilter( CardCsvData card, ARTHUR_TYPE arthurType, string filterName )
        {
            string Name = filterName;
            // The filter id is the position of the matching name in skill_filter_list, so the table
            // order must match the ids used by getFilterCsvData.
            int filterIndex = SkillFilterContainer.Instance.skill_filter_list.FindIndex( (_) => _.name.Equals( Name ) );
            // A name not present in the list matches no card.
            if ( filterIndex < 0 )
                return false;

            // フィルター取得
            FilterCsvData filterData = SkillFilterContainer.Instance.getFilterCsvData( filterIndex );

            // カードからスキルデータ取得
            int skillId = card.skill_id.normal_skillid;
            // The normal skill id is the default; it is swapped for the arthur skill id only when
            // the normal skill exists and has the requested arthur type.
            SkillCsvData skillData = SkillDataContainer.Instance.getSkillCsvData( skillId );
            if ( skillData != null && skillData.GetArthurType() == arthurType )
            {
                skillId = card.skill_id.arthur_skillid;
            }

            // チェック
            return FilterFunc( skillId, filterData );
        }

        public static bool isTargetAll( SkillCsvData skillData, SkillRoleCsvData roleData )
        {
            // i is advanced before the check, so i - 1 is the index of the role just read.
            for ( int i = 0; i < roleData.roles.Length; )
            {
                SkillRoleCsvData.ROLE role = roleData.roles[i];
                ++i;

                if ( role == null )
                    continue;

                //全体にかかるスキルかチェック
                if ( isTargetAll( skillData, roleData, i - 1 ) == true )
                {
                    return true;
                }
            }
            return false;
        }

        public static bool isTargetAll( SkillCsvData skillData, SkillRoleCsvData roleData, int roleIndex )
        {
            SkillRoleCsvData.ROLE role = roleData.roles[ roleIndex ];
            if ( role == null )
                return false;

            //使用対象・役割対象が同じスキルをフィルタリング対象の条件に使用
            var param = SkillFilterContainer.Instance.getSameRoleTarget( SKILL_SAME_TARGET.ALL );
            // With no ALL entry configured, no role counts as all-target.
            if ( param != null )
            {
                // A SELECT role tests the skill's own target; any other role tests its own
                // role_target.
                if ( role.role_target == SKILL_ROLE_TARGET.SELECT )
                {
                    return param.skill_target.Contains( skillData.target );
                }
                else
                {
                    return param.role_target.Contains( role.role_target );
                }
            }
            return false;
        }

        #region private

        /// <summary>
        /// フィルタ情報を見て合致しているかチェック
        /// </summary>
        private static bool FilterFunc( int skillID, FilterCsvData filterData )
        {
            // The id is resolved through the player skill table, and a missing entry gives null,
            // which FilterFunc rejects.
            SkillCsvData skillData = SkillDataContainer.Instance.getPlayerSkillCsvData( skillID );

            return FilterFunc( skillData, filterData );
        }

        private static bool FilterFunc( SkillCsvData skillData, FilterCsvData filterData )
        {
            if ( skillData == null )
            {
                return false;
            }

            for ( int i = 0; i < skillData.extends.Length; ++i )
            {
                // Extends are read in order up to the first null entry; later entries are not
                // examined.
                SkillCsvData.EXTEND extend = skillData.extends[i];
                if ( extend == null )
                {
                    break;
                }

                // An extend whose role set cannot be found is skipped rather than failing the
                // skill.
                SkillRoleCsvData roleData = SkillDataContainer.Instance.getPlayerSkillRoleCsvData( extend.roleid );
                if ( roleData == null )
                {
                    continue;
                }

                // One extend whose roles satisfy the filter is enough for the whole skill to
                // match.
                if ( CheckSkillData( skillData, roleData, filterData ) )
                {
                    return true;
                }
            }

            return false;
        }

        private static bool CheckSkillData( SkillCsvData skillData, SkillRoleCsvData roleData, FilterCsvData filterData )
        {
            return CheckSkillData( skillData, roleData.roles, filterData );
        }

        private static bool CheckSkillData( SkillCsvData skillData, SkillRoleCsvData.ROLE[] roles, FilterCsvData filterData )
        {
            // A null filter places no condition, so every role set passes.
            if ( filterData == null )
            {
                return true;
            }

            // 条件となるロールIDはreadonlyの為filterData側に持たせる
            int filterNum = 0; // フィルター条件ロール数(ループ中の割合カウント用)
            int num = 0; // filterDataのroleと一致する数のカウント
            int continueRoleIndex = 0; // 割合用 過去に判定の対象となったロールindex+1　次ロールからチェックするのに使用
            // Every role already counted for a value, held as index + 1, so none is counted twice.
            HashSet<int> matchedRoleIndices = new HashSet<int>();
            // filterDataから条件を取得する
            SKILL_SAME_TARGET target = filterData.target;
            // Both values may have been inherited from an earlier filter id by the single-skill
            // filter method.
            FilterSkillParam skill = filterData.skill;

            // skill から参照するロールIDを調べる
            for ( int i = 0; i < roles.Length; )
            {
                SkillRoleCsvData.ROLE role = roles[i];
                // From here on i is the role's index + 1, the form stored in continueRoleIndex and
                // matchedRoleIndices.
                ++i;

                if ( role == null )
                {
                    continue;
                }

                // 配置効果リストがいれば次のロールを見る
                if ( continueRoleIndex == i || matchedRoleIndices.Contains( i ) )
                {
                    // A role that already matched one exact value is never used to match another.
                    continue;
                }

                //互換ロールは配置効果スキルチェックでは保留にする
                if ( role.role == SKILL_ROLE.ATK_OP_DAMAGE_INCREASE )
                {
                    // These roles never take part in matching here.
                    continue;
                }

                //使用対象・役割対象が同じスキルをフィルタリング対象の条件に使用
                var targetParam = SkillFilterContainer.Instance.getSameRoleTarget( target );
                // A null entry means the target places no restriction, and every role passes this
                // step.
                if ( targetParam != null )
                {
                    if ( role.role_target == SKILL_ROLE_TARGET.SELECT )
                    {
                        if ( !targetParam.skill_target.Contains( skillData.target ) )
                            continue;
                    }
                    else
                    {
                        if ( !targetParam.role_target.Contains( role.role_target ) )
                            continue;
                    }
                }


                //文字列が入ってなければそのまま通す
                if ( skill.type == string.Empty )
                    return true;

                // The set lists the role kinds that belong to the filter's skill type.
                HashSet<SKILL_ROLE> skill_check_list = SkillFilterContainer.Instance.getSameRole( skill.type );
                //スキルが無ければそのまま通す
                if ( skill_check_list == null )
                    return true;


                //menu情報内にroleが含まれていなかったらスルー
                if ( !skill_check_list.Contains( role.role ) )
                {
                    continue;
                }

                // ロールの数値情報が空(0)になっていたら、無条件で通過させる
                if ( skill.param_type == SKILL_ROLE_PARAM.NULL )
                    return true;

                // 数値情報が必要な場合は、ロールの情報取得
                SkillRoleParamRuleCsvData roll_param = SkillDataContainer.Instance.getSkillRoleParamRuleCsvData( role.role );
                // Without a parameter rule the role's numbers cannot be read, so the role is
                // skipped.
                if ( roll_param == null )
                {
                    continue;
                }


                // ロールの数値情報取得
                for ( int paramNum = 0; paramNum < roll_param.param.Length; ++paramNum )
                {
                    SKILL_ROLE_PARAM type = roll_param.param[paramNum];
                    // role_params lines up with the rule's parameter list by position.
                    int param = role.role_params[paramNum];

                    // 定義なし
                    if ( type == SKILL_ROLE_PARAM.NULL )
                    {
                        // The rule lists its defined parameters first, so the first NULL ends the
                        // list.
                        break;
                    }

                    // A matching exclusion value rejects the whole role set at once, even if
                    // earlier roles had matched.
                    if ( type == skill.exc_param_type && param == skill.exc_param )
                    {
                        return false; // 除外条件は必ず最優先でチェック
                    }

                    // 指定されているタイプが含まれているか確認
                    if ( type != skill.param_type )
                    {
                        continue; //残りのフィルター条件を満たしていない
                    }

                    // 対象モードのパラメーター指定数は最大上限
                    if ( skill.param.Count <= filterNum )
                    {
                        // Once every listed value has matched, further roles add nothing.
                        break;
                    }

                    if ( skill.param_type == SKILL_ROLE_PARAM.VALUE )
                    {

                        //valueの場合大小判定でチェック
                        int min = skill.param[0];
                        // Example: with param [10, 30], role values 10, 20 and 30 match; with [50,
                        // 0], min is not below max, so only 50 matches.
                        int max = skill.param[1];

                        //範囲をチェック
                        if ( ( min < max && min <= param && max >= param ) || min == param )
                        {
                            return true;
                        }
                    }
                    else if ( param == skill.param[filterNum] )
                    {
                        //それ以外は通常で完全一致判定

                        continueRoleIndex = i;
                        matchedRoleIndices.Add( i );
                        // The for has no increment clause, so resetting i makes the next pass
                        // start again at roles[0].
                        i = 0;
                        ++filterNum;
                        break;
                    }
                }
            }


            //判定内容が入っていて、全てのパラメーターが満たされていなかったらアウト
            if ( skill.param.Count <= 0 || skill.param.Count > filterNum )
            {
                // An empty parameter list, or fewer exact matches than listed values, fails; a
                // VALUE filter that never returned true also ends here, because filterNum stays 0.
                return false;
            }


            return true;
        }
        #endregion
    }

}
