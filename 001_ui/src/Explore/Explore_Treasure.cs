/*
 * Loads and drives a treasure box model. Create picks an asset pack by rank and loads it
 * asynchronously. The load callback instantiates the asset as a child and attaches a
 * ModelAnimation initialised from a name derived from the asset. It then takes the clip names from
 * the model's Explore_TreasureAnim and reports the model, or null on failure, to the caller.
 * ChangeAnimation uses the animation and the name table, so it needs Create to have succeeded
 * first. The Wait animation spawns a light effect, and the other types except Close flag such
 * effects to stop. OnDestroy destroys the instantiated model.
 */
using UnityEngine;
using System;

namespace Explore
{
    //--------------------------------------------------------
    /// <summary>
    /// 宝箱
    /// </summary>
    //--------------------------------------------------------
    public class Explore_Treasure : INSMonoBehaviour
    {
        //--------------------------------------------------------
        #region 変数
        private GameObject m_model              = null;     //!< モデル//
        /// <summary>
        /// Clip name table read from the instantiated model. It stays null until loading completes.
        /// </summary>
        private Explore_TreasureAnim m_anim_name   = null;     //!< アニメーション名//

        /// <summary>
        /// Animation component added to the instantiated model during Create.
        /// </summary>
        private ModelAnimation m_model_animation  = null;
        #endregion

        //--------------------------------------------------------
        //--------------------------------------------------------
        /// <summary> 破棄 </summary>
        //--------------------------------------------------------
        protected override void OnDestroy()
        {
            // The instantiated model is destroyed explicitly and the reference cleared before base
            // cleanup.
            if ( m_model != null )
            {
                UnityEngine.Object.Destroy( m_model );
                m_model = null;
            }
            base.OnDestroy();
        }
        
        //--------------------------------------------------------
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="_rank">宝箱のレア </param>
        /// <param name="_on_create_func">生成した時のコールバック</param>
        //--------------------------------------------------------
        public bool Create( EXPLORE_TREASURE_RANK _rank, Action<GameObject> _on_create_func )
        {
            // モデル
            string read_file_name;
            // Any rank other than NORMAL or RARE falls back to the normal box pack.
            switch ( _rank )
            {
            case EXPLORE_TREASURE_RANK.NORMAL:
                read_file_name   = "treasure00_pack";
                break;
            case EXPLORE_TREASURE_RANK.RARE:
                read_file_name   = "treasure01_pack";
                break;
            default:
                read_file_name   = "treasure00_pack";
                break;
            };

            // The return value only says whether the load was requested. The model itself is built
            // later, inside the load callback.
            return GetModel( read_file_name, ( name, obj ) =>
            {
                // A copy of the loaded asset is parented under this object, so it follows this
                // object's transform.
                m_model = UnityEngine.Object.Instantiate( obj ) as GameObject;
                m_model.transform.parent = transform;

                // アニメーション
                if ( m_model_animation == null )
                {
                    // The component is added only when none is held yet. If adding fails, the
                    // caller receives null.
                    m_model_animation = m_model.AddComponent<ModelAnimation>();
                    if ( m_model_animation == null )
                    {
                        if ( _on_create_func != null )
                        {
                            _on_create_func.Invoke( null );
                        }
                        return;
                    }
                }
                // The last five characters of the asset name are dropped and "_model" is appended.
                // For an asset named treasure00_pack this gives "treasure00" + "_model" =
                // "treasure00_model".
                string file_name = obj.name.Substring( 0, obj.name.Length - 5 ) + "_model";
                // If animation setup fails, the caller receives null and no name table or event
                // component is attached.
                if ( m_model_animation.Initialize( file_name )==false )
                {
                    if ( _on_create_func != null )
                    {
                        _on_create_func.Invoke( null );
                    }
                    return;
                }

                // アニメーション名
                m_anim_name = m_model.GetComponent<Explore_TreasureAnim>();
            
                // The event-call component goes on this object, not on the instantiated model.
                gameObject.AddComponent<AnimationExploreEventCall>();

                // 作成したときのコールバック
                if ( _on_create_func != null )
                {
                    // On success the caller receives the instantiated model.
                    _on_create_func.Invoke( m_model );
                }
                return;
            } );
        }

        //--------------------------------------------------------
        /// <summary>
        /// アニメーション変更
        /// </summary>
        /// <param name="_type">アニメーションの種類</param>
        /// <param name="_on_end_func">終了時に呼び出されるコールバック関数</param>
        /// <returns> true：成功 </returns>
        //--------------------------------------------------------
        public bool ChangeAnimation( EXPLORE_TREASURE_ANIM _type, Action _on_end_func, float _blend_time = 0.0f )
        {
            // アニメーションの変更
            if ( m_model_animation.ChangeAnimation( m_anim_name.GetAnimName( _type ), _on_end_func, _blend_time )==false )
            {
                // When the clip change is rejected, the event animation is left unchanged and
                // false is returned.
                return false;
            }

            // アニメーションイベントの切替
            m_model_animation.ChangeEventAnimation( m_anim_name.GetEventAnimName( _type ) );

            switch ( _type )
            {
            // Wait spawns the light effect under this transform at local origin with matching
            // rotation. The ParticleStopToDestroy added to it lets the default branch find it
            // later.
            case EXPLORE_TREASURE_ANIM.Wait:
                // 待機時はパーティクル表示
                TSingleton<EffectMgr>.Instance.create3DAsync( "ef_Exp_Tresurelight",
                    gameObject.transform,
                    0.0f,
                    ( obj ) =>
                    {
                        if ( obj != null )
                        {
                            obj.AddComponent<ParticleStopToDestroy>();
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.rotation = transform.rotation;
                        }
                    } );
                break;
            // Close leaves any existing particles running.
            case EXPLORE_TREASURE_ANIM.Close:
                break;
            default:
                // Every other type sets is_stop on each ParticleStopToDestroy under this object,
                // including the light spawned for Wait.
                ParticleStopToDestroy[] erase_particles = gameObject.GetComponentsInChildren<ParticleStopToDestroy>();
                foreach ( var p in erase_particles )
                {
                    p.is_stop = true;
                }
                break;
            }
            return true;
        }
        
        //--------------------------------------------------------
        /// <summary> アニメーション停止 </summary>
        //--------------------------------------------------------
        public void StopAnimation()
        {
            // The null check lets this run before Create has attached the animation component.
            if ( m_model_animation != null )
            {
                m_model_animation.StopAnimation();
            }
        }

        //--------------------------------------------------------
        /// <summary>
        /// ファイル読み込み
        /// </summary>
        //--------------------------------------------------------
        protected bool GetModel( string _file_name, Action<string, UnityEngine.Object> _callback )
        {
            // A null or empty name returns false without starting a load.
            if ( string.IsNullOrEmpty( _file_name ) )
            {
                return false;
            }

            {
                string file_path = "01_Character_Assets/treasure/" + _file_name;
                // Assets load from the treasure folder. This object is passed along with the
                // callback.
                ServiceLocator<FileLoader>.Resolve().loadAsync( file_path, _callback, this );
            }
            return true;
        }
    }
}
