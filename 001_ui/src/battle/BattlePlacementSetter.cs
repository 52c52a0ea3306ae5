/*
 * Builds an in-scene preview for editing battle placement. After the map loads, it spawns the
 * ENEMY1 model and the user models, then creates sphere markers under a "Root" object: one for the
 * enemy point, a position and an enemy-attack point for each user slot, and position/target pairs
 * for ten camera slots. Once that is built, Update syncs markers and BattlePlacementManage in one
 * direction each frame, then moves the models and sets the preview camera type. The ChangeAction
 * methods start actions through BattleActionMgr, and EndCallback runs the stored finish callback
 * and resets models and camera. The target frame rate is held at 30 while this object exists.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace battle
{
    /// <summary>
    /// バトルセッター
    /// </summary>
    public class BattlePlacementSetter : BattleFieldSetter
    {
        #region フィールド
        /// <summary>
        /// Becomes true only at the end of the map-loading callback in OnStart; until then Update
        /// returns at once, because the markers it reads and writes do not exist yet.
        /// </summary>
        [Header("一定フレームで更新")]
        private bool isFixedUpdate = false;
        /// <summary>
        /// Copied to the camera manager's cameraType on every Update, and used again by EndCallback
        /// to reset the preview camera.
        /// </summary>
        [Header("カメラ位置プレビュータイプ")]
        public BattleCameraManage.CAMERA_TYPE camera_type;
        /// <summary>
        /// Read only when OnStart passes it to SettingMap; changing it later does not reload the
        /// map.
        /// </summary>
        [Header("マップID")]
        public int map_id;

        // 配置のルート
        private GameObject root_object;
        // 敵のポイント
        private GameObject enemy_object;
        // 終了時のコールバック
        private Action callback_finish;

        /// <summary>
        /// When false, Update skips all syncing, model moves and camera updates, but leaves the
        /// built scene in place.
        /// </summary>
        [Header("キャラクターを更新")]
        public bool update_able = true;
        /// <summary>
        /// Model placed in the ENEMY1 slot once the map has loaded.
        /// </summary>
        [Header("モデル制御 : 敵のモデルID")]
        public string enemy_model_id = "ems_00102";
        /// <summary>
        /// Indexed by user slot in OnStart: slot i gets player_types[i] for member type USER1 + i.
        /// </summary>
        [Header("モデル制御 : 味方のモデルタイプ")]
        public ARTHUR_TYPE[] player_types = new ARTHUR_TYPE[( int )Const.BATTLE5_USER_MAX];
        /// <summary>
        /// Read only when OnStart creates the marker spheres, where it multiplies each sphere's
        /// local scale once.
        /// </summary>
        [Header("ポイント敵サイズ")]
        public float sphere_scale = 0.3f;
        /// <summary>
        /// When true, the markers are the source and are written into BattlePlacementManage every
        /// frame. When false, the data is read back into the markers every frame, so any marker
        /// that is dragged snaps back.
        /// </summary>
        [Header("配置データからプレビュー")]
        public bool export_placement = true;

        // プレイヤー
        [Header("プレイヤー情報")]
        /// <summary>プレイヤー情報</summary>
        [SerializeField] private PlayerInfo[] player_info_list = new PlayerInfo[( int )Const.BATTLE5_USER_MAX];

        // カメラ情報
        [Header("カメラ情報")]
        /// <summary>カメラ情報</summary>
        [SerializeField] private CameraInfo[] camera_info_list = new CameraInfo[10];

        // フレーム制限
        private int frame_rate = 60;

        [Header("アニメ再生後の調整項目")]
        public Transform[] target_transform = new Transform[11];
        #endregion

        #region システム
        protected override void Awake()
        {
            base.Awake();
            // The previous rate is saved here so OnDestroy can restore it.
            frame_rate = Application.targetFrameRate;
            Application.targetFrameRate = 30;
        }

        protected override void OnDestroy()
        {
            Application.targetFrameRate = frame_rate;
            base.OnDestroy();
        }

        public void OnApplicationQuit()
        {
            // Drops the pending finish callback, so an EndCallback that still fires after this
            // point calls nothing.
            callback_finish = null;
        }

        void Start()
        {
            // With a placement manager present, building waits until its SettingPlacement
            // completes, and the bool passed back is ignored. Without one, OnStart runs at once,
            // and Import/Export later do nothing.
            if( BattleManageBase<BattlePlacementManage>.instance != null )
            {
                BattleManageBase<BattlePlacementManage>.instance.SettingPlacement( ( _is_battle ) =>
                {
                    OnStart();
                } );
            }
            else
            {
                OnStart();
            }
        }

        private void OnStart()
        {
            // アクションマネージャー空なら作成
            SettingActionManage();

            // 配置のルート作成
            root_object = new GameObject( "Root" );

            // テストバトル
            SettingMap( map_id, () =>
            {
                // Everything in this block runs only after the map has loaded, inside SettingMap's
                // completion callback.
                this.SettingCamera( BattleCameraManage.CAMERA_TYPE.All, 0f );

                // ザコ敵設置
                this.SettingEnemy( BATTLE5_MEMBER_TYPE.ENEMY1, enemy_model_id, -1, null );

                // 各種エフェクト設定
                TSingleton<BattleFxDataContainer>.instance.initialize( null );

                // 敵のポイント
                enemy_object = GameObject.CreatePrimitive( PrimitiveType.Sphere );
                // A unit primitive scaled by the default 0.3 ends up 0.3 units across.
                enemy_object.transform.localScale *= sphere_scale;
                // All markers hang under root_object, so moving Root moves the whole layout;
                // Export stores Root's world position separately from the local offsets.
                enemy_object.transform.parent = root_object.transform;
                enemy_object.name = "Enemy";

                // プレイヤ設定
                for( int i = 0; i < Const.BATTLE5_USER_MAX; i++ )
                {
                    PlayerInfo player_info = new PlayerInfo();
                    // Each user slot gets its own parent object, which holds a position marker and
                    // an enemy-attack marker.
                    player_info.player_root = new GameObject( "Player " + i.ToString() );
                    player_info.player_root.transform.parent = root_object.transform;

                    player_info.player_point = GameObject.CreatePrimitive( PrimitiveType.Sphere );
                    player_info.player_point.transform.localScale *= sphere_scale;
                    player_info.player_point.transform.parent = player_info.player_root.transform;
                    player_info.player_point.name = "Position";

                    player_info.enemy_point = GameObject.CreatePrimitive( PrimitiveType.Sphere );
                    player_info.enemy_point.transform.localScale *= sphere_scale;
                    player_info.enemy_point.transform.parent = player_info.player_root.transform;
                    player_info.enemy_point.name = "Enemy Attack";

                    // Slot i maps to USER1 + i; for example, i = 2 gives USER1 + 2.
                    // UpdateModelPlacement uses the same mapping.
                    BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1 + i;
                    SettingPlayer( type, player_types[i], null );
                    player_info_list[i] = player_info;
                }

                // カメラ設定
                for( int i = 0; i < 10; i++ )
                {
                    // Camera slot i is cast to PLACEMENT_CAMERA, and that name labels the slot's
                    // root object so each of the ten slots can be found in the hierarchy.
                    BattlePlacementManage.PLACEMENT_CAMERA camera = ( BattlePlacementManage.PLACEMENT_CAMERA )i;
                    CameraInfo camera_info = new CameraInfo();
                    camera_info.camera_root = new GameObject( "Camera(" + camera.ToString() + ")" );
                    camera_info.camera_root.transform.parent = root_object.transform;

                    camera_info.camera_point = GameObject.CreatePrimitive( PrimitiveType.Sphere );
                    camera_info.camera_point.transform.parent = camera_info.camera_root.transform;
                    camera_info.camera_point.transform.localScale *= sphere_scale;
                    camera_info.camera_point.name = "Camera Position";

                    camera_info.target_point = GameObject.CreatePrimitive( PrimitiveType.Sphere );
                    camera_info.target_point.transform.parent = camera_info.camera_root.transform;
                    camera_info.target_point.transform.localScale *= sphere_scale;
                    camera_info_list[i] = camera_info;
                    camera_info.target_point.name = "Camera Target";
                }

                // Loads the stored placement into the new markers before Update is enabled.
                // Without this, an export on the first frame would write every marker's origin
                // position over the stored data.
                ImportPlacement();

                isFixedUpdate = true;
            } );
        }

        void Update()
        {
            if(!isFixedUpdate)
                return;

            // 更新するかどうか
            if( !update_able )
            {
                return;
            }

            if( export_placement )
            {
                ExportPlacement();
            }
            else
            {
                ImportPlacement();
            }

            // Models are moved after the sync so they follow this frame's placement data.
            UpdateModelPlacement();

            // プレビューのカメラを更新
            if( BattleManageBase<BattleCameraManage>.instance != null )
            {
                BattleManageBase<BattleCameraManage>.instance.cameraType = this.camera_type;
            }
        }

        /// <summary>配置データをビジュアルへインポート</summary>
        public void ImportPlacement()
        {
            // Needs the markers built by OnStart. Root gets the stored world position; every other
            // marker gets the stored value as a local offset.
            BattlePlacementManage placement_mng = BattleManageBase<BattlePlacementManage>.instance;
            if( placement_mng != null )
            {
                root_object.transform.position = placement_mng.root_position;
                enemy_object.transform.localPosition = placement_mng.enemy_position;

                //味方
                for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                {
                    // Resetting the slot root folds any offset it had into the point marker, which
                    // Export adds back. For example, root (1,0,0) with point (0,0,2) exports
                    // (1,0,2); importing that gives root (0,0,0) and point (1,0,2), the same spot
                    // in the scene.
                    player_info_list[i].player_root.transform.localPosition = Vector3.zero;
                    player_info_list[i].player_point.transform.localPosition = placement_mng.player_list[i].player_position;
                    player_info_list[i].enemy_point.transform.localPosition = placement_mng.player_list[i].enemy_position;
                }

                //カメラ
                for (int i = 0; i < 10; i++)
                {
                    camera_info_list[i].camera_root.transform.localPosition = Vector3.zero;
                    camera_info_list[i].camera_point.transform.localPosition = placement_mng.camera_list[i].camera_position;
                    camera_info_list[i].target_point.transform.localPosition = placement_mng.camera_list[i].target_position;
                }
            }
        }

        /// <summary>配置をビジュアルからエクスポート</summary>
        public void ExportPlacement()
        {
            // Reverse of ImportPlacement: each stored value is the slot root's local position plus
            // the point's local position, so moving either one changes the data.
            BattlePlacementManage placement_mng = BattleManageBase<BattlePlacementManage>.instance;
            if( placement_mng!= null )
            {
                placement_mng.root_position = root_object.transform.position;
                placement_mng.enemy_position = enemy_object.transform.localPosition;

                //味方
                for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                {
                    placement_mng.player_list[i].player_position = player_info_list[i].player_root.transform.localPosition + player_info_list[i].player_point.transform.localPosition;
                    placement_mng.player_list[i].enemy_position = player_info_list[i].player_root.transform.localPosition + player_info_list[i].enemy_point.transform.localPosition;
                }

                //カメラ
                for (int i = 0; i < 10; i++)
                {
                    Vector3 camera_position = camera_info_list[i].camera_root.transform.localPosition + camera_info_list[i].camera_point.transform.localPosition;
                    // The camera position is written only when it differs, and only then is the
                    // main camera moved. As a result, the preview shows the camera slot that was
                    // just edited.
                    if( placement_mng.camera_list[i].camera_position != camera_position )
                    {
                        placement_mng.camera_list[i].camera_position = camera_position;

                        // 変更されたカメラ位置をプレビューに反映
                        if( BattleManageBase<BattleCameraManage>.instance != null && BattleManageBase<BattleCameraManage>.instance.main_camera != null )
                        {
                            // Stored camera positions are relative to the root, so the world
                            // position is root_position plus the offset.
                            BattleManageBase<BattleCameraManage>.instance.main_camera.transform.position = placement_mng.root_position + camera_position;
                        }
                    }
                    // Targets are written every frame without a change check, and they never move
                    // the preview camera.
                    placement_mng.camera_list[i].target_position = camera_info_list[i].camera_root.transform.localPosition + camera_info_list[i].target_point.transform.localPosition;
                }
            }
        }

        /// <summary>バトルアクションの切り替え</summary>
        /// <param name="callback">次のアクションを再生するタイミングで呼ぶ</param>
        /// <param name="info">バトルアクション設定</param>
        public bool ChangeActionInfo(BattleActionMgr.ActionInfo info, Action callback )
        {
            // Any running action is cancelled first. BattleActionMgr is given this.EndCallback as
            // its completion, which in turn runs the callback stored below.
            TSingleton<BattleActionMgr>.instance.CancelAction();

            if( !TSingleton<BattleActionMgr>.instance.ChangeActionInfo( info, this.EndCallback ) )
            {
                return false;
            }

            // Stored only when the start succeeds; on failure the earlier callback_finish stays in
            // place.
            callback_finish = callback;

            return true;
        }
        /// <summary>バトルアクションの切り替え</summary>
        /// <param name="callback">次のアクションを再生するタイミングで呼ぶ</param>
        /// <param name="action_play_list">アクション順リスト</param>
        /// <param name="action_id">アクションID</param>
        public bool ChangeActionPlayList( string action_id, List< string > action_play_list, Action callback )
        {
            TSingleton<BattleActionMgr>.instance.CancelAction();

            // Same flow as ChangeActionInfo, but starting from an action id and a play order list.
            if( !TSingleton<BattleActionMgr>.instance.ChangeActionPlayList( action_id, action_play_list, this.EndCallback ) )
            {
                return false;
            }

            callback_finish = callback;

            return true;
        }

        /// <summary>バトルアクションの切り替え</summary>
        /// <param name="callback">成功したらtrueが返る</param>
        /// <param name="action_play_list">アクション順リスト</param>
        /// <param name="action_id">アクションID</param>
        public void ChangeActionPlayList( string action_id, List< string > action_play_list, Action<bool> callback )
        {
            // This overload bypasses callback_finish and EndCallback. Completion calls
            // callback(true), and a failed start calls callback(false) at once, so models and
            // camera are not reset afterwards.
            Action<bool> action = callback;
            TSingleton<BattleActionMgr>.instance.CancelAction();

            if( !TSingleton<BattleActionMgr>.instance.ChangeActionPlayList( action_id, action_play_list, () =>
            {
                action( true );
            } ) )
            {
                action( false );
            }
        }

        #region ダメージ
        /// <summary>ダメージ検証</summary>
        /// <param name="type">攻撃するタイプ</param>
        /// <param name="member_type">攻撃側</param>
        /// <param name="damage_type">ダメージ</param>
        public void playAttack( ATTACK_TYPE type, BATTLE5_MEMBER_TYPE member_type, DAMAGE_TYPE damage_type )
        {
            // Without a model manager there is no model to play the direction on.
            if( BattleManageBase<BattleModelManage>.instance == null )
            {
                return;
            }

            // 向かせる
            BATTLE5_MEMBER_TYPE hitter_type = BATTLE5_MEMBER_TYPE.NONE;
            // Chooses the side that receives the effect. For a user attacker, Damage and Debuff
            // hit ENEMY1 and every other type hits BattleActionMgr's target_player_type; for an
            // enemy attacker this is reversed. For example, USER3 with Heal and ENEMY2 with Damage
            // both target target_player_type.
            switch( member_type )
            {
                case BATTLE5_MEMBER_TYPE.USER1:
                case BATTLE5_MEMBER_TYPE.USER2:
                case BATTLE5_MEMBER_TYPE.USER3:
                case BATTLE5_MEMBER_TYPE.USER4:
                {
                    switch( type )
                    {
                        case ATTACK_TYPE.Damage:
                        case ATTACK_TYPE.Debuff:
                            hitter_type = BATTLE5_MEMBER_TYPE.ENEMY1;
                            break;

                        default:
                            hitter_type = TSingleton<BattleActionMgr>.instance.target_player_type;
                            break;
                    }
                }break;

                case BATTLE5_MEMBER_TYPE.ENEMY1:
                case BATTLE5_MEMBER_TYPE.ENEMY2:
                case BATTLE5_MEMBER_TYPE.ENEMY3:
                case BATTLE5_MEMBER_TYPE.ENEMY4:
                {
                    switch( type )
                    {
                        case ATTACK_TYPE.Damage:
                        case ATTACK_TYPE.Debuff:
                            hitter_type = TSingleton<BattleActionMgr>.instance.target_player_type;
                            break;

                        default:
                            hitter_type = BATTLE5_MEMBER_TYPE.ENEMY1;
                            break;
                    }
                }break;

                // 当たる側に
                default:
                    return;
            }

            // target_player_type can itself be NONE, which leaves no model to play on.
            if( hitter_type == BATTLE5_MEMBER_TYPE.NONE )
            {
                return;
            }

            // 当たった側
            BattleModelManage.ModelInfo hit_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( hitter_type );
            if( hit_info == null )
            {
                return;
            }

            // ターン終了
            ResultCmd res_cmd = new ResultCmd();
            switch( type )
            {
                case ATTACK_TYPE.Damage:
                {
                    res_cmd.cmd = BATTLE5_RESULT_CMD.DMG;
                    res_cmd.args = new int[] {
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        // ダメージ(-1)
                        ( -1 ),
                        // 複数属性(1:false)
                        ( ( int )1 ),
                        // クリティカル(0:false)
                        ( false ? 1 : 0 ),
                        // ヒット(1:あたる)
                        ( false ? 1 : 0 ),
                        // 属性有利(0:不利)
                        ( false ? 1 : 0 ),
                        // CT(1:ON)
                        ( false ? 1 : 0 ),
                    };
                }break;

                case ATTACK_TYPE.Heal:
                {
                    res_cmd.cmd = BATTLE5_RESULT_CMD.HEAL;
                    res_cmd.args = new int[] {
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        ( 1 ),
                        // クリティカル(0:false)
                        ( true ? 1 : 0 ),
                    };
                }break;

                case ATTACK_TYPE.Buff:
                {
                    res_cmd.cmd = BATTLE5_RESULT_CMD.BUFF;
                    res_cmd.args = new int[] {
                        // 対象
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        ( 0 ),
                        ( int )TYPE_BUFF.BUFF,
                        ( int )BUFF_DEBUFF_TYPE.POW,
                        ( 1 ),
                        ( 0 ),
                        ( 0 ),
                        ( 0 ),
                        ( 0 ),
                    };
                }break;

                case ATTACK_TYPE.Debuff:
                {
                    // Uses the same BUFF command as Buff; only the third argument and the
                    // TYPE_BUFF value differ.
                    res_cmd.cmd = BATTLE5_RESULT_CMD.BUFF;
                    res_cmd.args = new int[] {
                        // 対象
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        // 成功率
                        ( 100 ),
                        ( int )TYPE_BUFF.DEBUFF,
                        ( int )BUFF_DEBUFF_TYPE.POW,
                        ( 1 ),
                        ( 0 ),
                        ( 0 ),
                        ( 0 ),
                        ( 0 ),
                    };
                }break;

                case ATTACK_TYPE.Erase:
                {
                    // Erase and Dispel both use BUFF_RELEASE. Erase passes TYPE_BUFF.DEBUFF as the
                    // fourth argument, while Dispel passes 2 as the third and 0 as the fourth.
                    res_cmd.cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE;
                    res_cmd.args = new int[] {
                        // 対象
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        ( 0 ),
                        ( int )TYPE_BUFF.DEBUFF,
                    };
                }break;

                case ATTACK_TYPE.Dispel:
                {
                    res_cmd.cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE;
                    res_cmd.args = new int[] {
                        // 対象
                        ( int )hitter_type,
                        // 0:敵効果 ; 1:味方効果
                        ( 0 ),
                        ( 2 ),
                        ( 0 ),
                    };
                }break;

                // あり得ない
                default:
                    return;
            }

            // damage_type's enum value is passed as the motion number.
            ModelControlBase.DirectionData direction_data = new ModelControlBase.DirectionData();

            direction_data.member_type = hitter_type;
            direction_data.res_cmd = res_cmd;
            direction_data.role_id = 0;
            direction_data.motion_no = ( int )damage_type;

            // Played with no callbacks, so this test hit never triggers EndCallback or the stored
            // finish callback.
            hit_info.modelControl.playDirection( direction_data, null, null );
        }
        #endregion
        #endregion

        #region プライベートメソッド
        #region 3Dデータの作成
        /// <summary>
        /// プレイヤー情報
        /// </summary>
        [System.Serializable]
        private class PlayerInfo
        {
            // 本体
            [Header("ルート")]
            public GameObject player_root = null;
            // ポイント
            [Header("プレイヤー")]
            public GameObject player_point = null;
            /// <summary>
            /// Its position, added to the slot root's local position, is exported as that slot's
            /// enemy_position.
            /// </summary>
            [Header("敵")]
            public GameObject enemy_point = null;
        }

        /// <summary>
        /// カメラ情報
        /// </summary>
        [System.Serializable]
        private class CameraInfo
        {
            // 本体
            [Header("ルート")]
            public GameObject camera_root = null;
            // ポイント
            [Header("カメラ")]
            public GameObject camera_point = null;
            /// <summary>
            /// Its position, added to the camera root's local position, is exported as that slot's
            /// target_position.
            /// </summary>
            [Header("目標")]
            public GameObject target_point = null;
        }
        #endregion

        #region 操作
        /// <summary>バトルアクションの後処理</summary>

        private void EndCallback()
        {
            // 終了時に呼ばれる
            if( callback_finish != null )
            {
                // Cleared before the call so each callback runs once, even if EndCallback fires
                // again, and a callback stored during the call is kept.
                Action callback = callback_finish;
                callback_finish = null;
                callback();
            }

            // Runs after the finish callback: every model that has a control is put back into its
            // wait animation, with false passed.
            if( BattleManageBase<BattleModelManage>.instance != null )
            {
                foreach( BattleModelManage.ModelInfo info in BattleManageBase<BattleModelManage>.instance.model_list )
                {
                    if( info != null && info.modelControl != null )
                    {
                        info.modelControl.playWaitAnimation( false );
                    }
                }
            }

            // プレビューのカメラ位置を戻す
            if( BattleManageBase<BattleCameraManage>.instance != null )
            {
                // A new CameraInfo with only the type set returns the preview to camera_type.
                BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
                info.type = camera_type;
                BattleManageBase<BattleCameraManage>.instance.ChangeCamera( info, null );
            }
        }
        #endregion

        #region モデル
        /// <summary>ポジションの設定</summary>
        private void UpdateModelPlacement()
        {
            if( BattleManageBase<BattleModelManage>.instance != null && BattleManageBase<BattlePlacementManage>.instance != null )
            {
                BattleModelManage.ModelInfo tmp_model_info = null;
                // 敵
                tmp_model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
                if( tmp_model_info != null )
                {
                    tmp_model_info.SetPosition( BattleManageBase<BattlePlacementManage>.instance.GetEnemyPosition() );
                }

                // 味方
                for( int i = 0; i < Const.BATTLE5_USER_MAX; i++ )
                {
                    BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1 + i;
                    tmp_model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo( type );
                    if( tmp_model_info != null )
                    {
                        tmp_model_info.SetPosition( BattleManageBase<BattlePlacementManage>.instance.GetPlayerPosition( type ) );

                        // Each user model is placed from the placement data, then turned toward
                        // the enemy marker's local position on the XZ plane, starting from an
                        // identity rotation.
                        tmp_model_info.SetRotation( Quaternion.identity );
                        tmp_model_info.SetRotation( tmp_model_info.CalcQuaternionDirectionToPositionXZ( enemy_object.transform.localPosition ) );
                    }
                }
            }
        }
        #endregion

        #region 各マネージャー設置

        protected bool SettingActionManage()
        {
            // instanceNoCreate checks without creating, so initialize runs only when this call is
            // the one that creates the manager; the method returns true in every case.
            if( TSingleton<BattleActionMgr>.instanceNoCreate == null )
            {
                TSingleton<BattleActionMgr>.instance.initialize();
            }

            return true;
        }
        #endregion
        #endregion

        #region enum
        /// <summary>攻撃タイプ</summary>
        public enum ATTACK_TYPE
        {
            // ダメージ
            Damage,
            // 回復
            Heal,
            // 強化
            Buff,
            // 弱体
            Debuff,
            // 解除(弱体を解除)
            Erase,
            // 消す(強化を解除)
            Dispel,
        };
        #endregion

    }
}
