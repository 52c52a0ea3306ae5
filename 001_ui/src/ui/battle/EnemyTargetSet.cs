/// <summary>
/// 敵ターゲットの設定を行う
/// </summary>
namespace ui.battle
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Each enemy UI built by initialize sits under its own EnemyPos parent, and release destroys
    /// both, so initialize can be called again for a new party.
    /// </summary>
    public class EnemyTargetSet : TMonoBehaviourSingleton<EnemyTargetSet>
    {
        /// <summary>
        /// ターゲット(星)、ターゲット(四角)
        /// トップとUIに固定で張っているため、取り外して実装する
        /// </summary>
        static readonly string TARGET_STAR      = "ef_Btl_Target_00";
        /// <summary>
        /// Both names are matched by substring against the top-left anchor's children, so any name
        /// that merely contains them also matches.
        /// </summary>
        static readonly string TARGET_SQUARE    = "ef_Btl_Target_01";

        /// <summary>
        /// ポジション用ゲームオブジェクト名
        /// </summary>
        static readonly string POSPARENT_NAME = "EnemyPos";


        /// <summary>
        /// 敵UIの配置ファイル名を出すため
        /// 敵位置
        /// </summary>
        static readonly string[][] PREFAB_NAME =
        {
            new string[]{ "Battle_EnemyS", "Battle_EnemyM", "Battle_EnemyL", "Battle_EnemyPart" },    // 冒険
            new string[]{ "TeamBt_EnemyS", "TeamBt_EnemyM", "TeamBt_EnemyL", "TeamBt_EnemyPart" },    // チームバトル
            new string[]{ "Battle_EnemyArthur" },                                                      // ストーリー
        };


        /// <summary>
        /// 敵キャラ表示スクリプトリスト
        /// </summary>
        List<Enemy> enemy_list = new List<Enemy>();


        /// <summary>
        /// 終了
        /// </summary>
        protected override void OnDestroy()
        {
            release();
            base.OnDestroy();
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public bool initialize( int EnemyPartyId, bool isWide, BATTLE5_MODE mode )
        {
            // Old enemy UI is destroyed before building, so a second call does not stack objects.
            release();

            gameObject.SetActive( true );
            // Other modes build nothing, and the target steps below then find an empty list.
            switch( mode )
            {
                case BATTLE5_MODE.EXPLORE:
                case BATTLE5_MODE.TEAMBATTLE:
                case BATTLE5_MODE.STORY:
                {
                    EnemyPartyDataContainer enemy_party_data_container = TSingleton<EnemyPartyDataContainer>.instance;
                    EnemyDataContainer enemy_data_container = TSingleton<EnemyDataContainer>.instance;

                    // 敵データ取得
                    List<EnemyCsvData> data = new List<EnemyCsvData>();
                    EnemyPartyCsvData enemy_party_data = enemy_party_data_container.getEnemyPartyCsvData( EnemyPartyId );
                    // Returns false after the object was already activated, with enemy_list
                    // already emptied by release.
                    if( enemy_party_data == null ) { return false; }

                    for( int i = 0; i < Const.ENEMY_BATTLE_MAX; i++ )
                    {
                        EnemyCsvData tmp_enemy_data = enemy_data_container.getEnemyCsvData( enemy_party_data.enemy[i].id );
                        // Slots without enemy data are skipped, so data holds only the enemies
                        // that were found, in slot order.
                        if( tmp_enemy_data == null ) { continue; }
                        data.Add( tmp_enemy_data );
                    }

                    // バトルのデータからポジションデータを検索
                    string combination = string.Empty;
                    for( int i = 0; i < data.Count; ++i )
                    {
                        EnemyCsvData tmp_data = data[i];
                        // The layout key is each found enemy's size appended in order, so the same
                        // sizes in a different order look up a different layout; if no layout
                        // matches, the method returns false.
                        combination += tmp_data.size;
                    }
                    EnemyUIPosCsvData pos_data = TSingleton<EnemyUIPosDataContainer>.instance.getEnemyUIPosCsvData( combination );
                    if( pos_data == null )
                    {
                        return false;
                    }

                    // 広い配置か、狭い配置か
                    int index = ( isWide )
                    ? 0
                    : 1;

                    // 配置
                    for( int i = 0; i < data.Count; ++i )
                    {
                        BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.ENEMY1 + i;
                        EnemyCsvData enemy_data = data[i];

                        // Named with two digits; for example, i = 3 gives EnemyPos03.
                        GameObject poss_parent = new GameObject( POSPARENT_NAME + i.ToString( "D2" ) );

                        // The for loop's i is shared by every iteration, so the async callback
                        // reads this per-iteration copy.
                        int id = i;
                        GameObjectMgr.setTransform( ref poss_parent, transform, true, true );
                        poss_parent.transform.localPosition = pos_data.poss[index][i];
                        int mode_index = ( mode == BATTLE5_MODE.EXPLORE ) ? 0 : ( mode == BATTLE5_MODE.TEAMBATTLE ) ? 1 : 2;
                        // Size picks the prefab and is clamped to the row's last entry: in explore
                        // mode a size of 5 gives Battle_EnemyPart, and story mode always gets
                        // Battle_EnemyArthur.
                        string path = PREFAB_NAME[mode_index][Mathf.Min( ( int )enemy_data.size, PREFAB_NAME[mode_index].Length - 1 )];
                        UIMgr.create2DAsync( path, poss_parent.transform, ( bp ) =>
                        {
                            if( bp == null ) { return; }

                            Enemy script = bp.GetComponent<Enemy>();
                            if( script != null )
                            {
                                // parent_idx is one-based, with 0 meaning none; for example, 2
                                // gives ENEMY1 + 1 and 0 gives NONE.
                                int parent_index = ( enemy_party_data.enemy[id].parent_idx > 0 )
                                ? ( enemy_party_data.enemy[id].parent_idx - 1 )
                                : ( -1 );
                                BATTLE5_MEMBER_TYPE parent_type = ( parent_index >= 0 )
                                ? ( BATTLE5_MEMBER_TYPE.ENEMY1 + parent_index )
                                : ( BATTLE5_MEMBER_TYPE.NONE );

                                script.initialize( member_type, parent_type, enemy_data.id, null );
                                // enemy_list is filled only here, so the target steps below see
                                // only the scripts added by the time they run.
                                enemy_list.Add( script );
                            }
                        },this );
                    }
                }
                break;
            }

            // すべての敵にターゲット画像を与える
            for( int i = 0; i < enemy_list.Count; ++i )
            {
                Enemy script = enemy_list[i];
                script.setTarget( Enemy.TARGET_STATE.ON );
            }

            // 本体からターゲット画像の親とパスを取得して、敵へ親設定をする
            var lt = Global.getAnchor( Global.ANCHOR.LT );
            // i advances only when a child stays, because reparenting removes that child from the
            // anchor and the next child moves into index i.
            for( int i = 0; i < lt.transform.childCount; )
            {
                var child = lt.transform.GetChild( i );
                if( enemy_list.Count > 0 && ( child.name.Contains( TARGET_STAR ) || child.name.Contains( TARGET_SQUARE ) ) )
                {
                    // 1個目の敵
                    Enemy script = enemy_list[0];
                    // Every matching target object is moved under the first enemy in the list.
                    child.transform.parent = script.target_parent.transform;
                }
                else
                {
                    ++i;
                }
            }

            return true;
        }


        /// <summary>
        /// 解放
        /// </summary>
        public void release()
        {
            for( int i = 0; i < enemy_list.Count; ++i )
            {
                Enemy script = enemy_list[i];
                script.release();
                Destroy( script.transform.parent.gameObject );

                // Unity's Destroy takes effect at the end of the frame, so the list can be cleared
                // right after these calls.
                Destroy( script.gameObject );
            }
            enemy_list.Clear();
        }


        /// <summary>
        /// 指定したメンバータイプにいる敵を取得
        /// 該当がなければ null を返す。
        /// </summary>
        public Enemy getEnemyForMemberType( BATTLE5_MEMBER_TYPE type )
        {
            // Linear search that returns the first match, or null if there is none, including when
            // the async load has not added that enemy yet.
            for( int i = 0; i < enemy_list.Count; ++i )
            {
                Enemy enemy = enemy_list[i];
                // Compares against the enemy's own member type, not its parent_type.
                if( enemy.member_type == type )
                {
                    return enemy;
                }
            }
            return null;
        }
    }
}
