/*
 * Tracks character and map models that are loaded asynchronously through the service-located
 * Loader, and releases them. Each async load builds the asset path from a name or map id and asks
 * the Loader for the object. It then wraps the object in a CharaModel, MapModel or FieldMapModel,
 * adds it to the matching list and hands it to the callback; a failure passes null instead. The
 * release methods call each model's Release and drop it from its list. GetMapModel looks up a
 * tracked map by id.
 */
using System;
using System.Collections.Generic;
using battle;
using UnityEngine;

/// <summary>
/// モデル読み込みクラス
/// </summary>
namespace battle
{
    public class ModelLoader : TSingleton< ModelLoader >
    {
        /// <summary>
        /// These lists hold only models that finished loading and initialising. ReleaseResourceAll
        /// empties both of them.
        /// </summary>
        private List<CharaModel> m_CharaModelList;
        private List<MapModel>   m_MapModelList;

        public ModelLoader()
        {
            m_CharaModelList = new List<CharaModel>();
            m_MapModelList   = new List<MapModel>();
        }

        /// <summary>
        /// Releases every tracked model before calling delete().
        /// </summary>
        public void Release()
        {
            ReleaseResourceAll();
            delete();
        }

        public void ReleaseResourceAll()
        {
            ReleaseCharaModelAll();
            ReleaseMapModelAll();
        }

        // キャラモデルの破棄
        public void ReleaseCharaModelAll()
        {
            // Always takes the front model, releases it and then removes it, until the list is
            // empty.
            while (0 < m_CharaModelList.Count)
            {
                CharaModel model = m_CharaModelList[0];
                model.Release();
                m_CharaModelList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Matches by reference and removes only the first match; a model that is not in the list
        /// is not released. Returning at once keeps the cached len from being used after RemoveAt
        /// shrinks the list.
        /// </summary>
        public void ReleaseCharaModel(CharaModel model)
        {
            if (model == null) return;

            int len = m_CharaModelList.Count;
            for (int i = 0; i < len; i++)
            {
                if (m_CharaModelList[i] == model)
                {
                    m_CharaModelList[i].Release();
                    m_CharaModelList.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the animation clips on every character model, but keeps the models tracked.
        /// </summary>
        public void ReleaseCharaModelAnimClip()
        {
            foreach (CharaModel charaModel in m_CharaModelList)
            {
                charaModel.Control.ClearAnimeClip();
            }
        }


        // マップモデルの破棄
        public void ReleaseMapModelAll()
        {
            while (0 < m_MapModelList.Count)
            {
                MapModel model = m_MapModelList[0];
                model.Release();
                m_MapModelList.RemoveAt(0);
            }
        }
        /// <summary>
        /// Works like ReleaseCharaModel, matching by reference, but on the map list, so it also
        /// covers field map models.
        /// </summary>
        public void ReleaseMapModel(MapModel model)
        {
            if (model == null) return;

            int len = m_MapModelList.Count;
            for (int i = 0; i < len; i++)
            {
                if (m_MapModelList[i] == model)
                {
                    m_MapModelList[i].Release();
                    m_MapModelList.RemoveAt(i);
                    return;
                }
            }
        }

        // プレイヤーの常駐リソース読み込みリクエスト
        public void LoadRequestResidentPlayerAll()
        {
        }///LoadRequestResidentPlayerAll

        //--------------------------------------------------------------------
        /// @brief[psp_changeable]　キャラクターモデルの非同期ロード
        /// @param  [in]  model_name        モデル名
        /// @param  [in]  callback          ロード完了コールバック
        public void LoadCharaModelAsync( string model_name, Action<CharaModel> callback )
        {
            // Every failure path still invokes the callback with null, so the caller always gets
            // an answer. The callback itself may be null.
            if ( string.IsNullOrEmpty(model_name) )
            {
                if( callback != null ) { callback(null); }
                return;
            }

            if( ServiceLocator<Loader>.Instance == null )
            {
                if( callback != null ) { callback(null); }
                return;
            }

            // model_name is used as the asset name and the derived path as the bundle name.
            string model_bundle = ConvertCharaModelFileListPath(model_name);
            ServiceLocator<Loader>.Instance.getFileAsync(
                    AssetBundleDef.RESOURCE_TYPE.Model
                    , model_name
                    , model_bundle
                    , ( UnityEngine.Object obj, string path ) =>
                    {
                        if( obj == null )
                        {
                            Dbg.LogError( "LoadCharaModelAsync Error! : " + path );
                            if( callback != null ) { callback(null); }
                            return;
                        }

                        CharaModel model = new CharaModel();
                        // Only a model whose Initialize returns true is tracked. Otherwise the
                        // callback gets null and the model is dropped.
                        if ( model.Initialize(obj) )
                        {
                            m_CharaModelList.Add(model);
                            if( callback != null ) { callback(model); }
                        }
                        else
                        {
                            if( callback != null ) { callback(null); }
                        }
                    }
                    , null
                    , false
                    );
        }//LoadCharaModelAsync

        //--------------------------------------------------------------------
        /// @brief[psp_changeable]　プレイヤーモデルの非同期ロード
        /// @param  [in]  player_type   プレイヤータイプ
        /// @param  [in]  callback      ロード完了コールバック
        public void LoadPlayerModelAsync( ARTHUR_TYPE player_type, Action<CharaModel> callback )
        {
            // Types at or below NONE, or at or beyond sizeof_ARTHUR_TYPE, are rejected before any
            // load starts.
            if( player_type <= ARTHUR_TYPE.NONE || player_type >= ARTHUR_TYPE.sizeof_ARTHUR_TYPE ) 
            { 
                if( callback != null ) { callback(null); }
                return; 
            }

            // For example, type 5 gives "pl_00501", which ConvertCharaModelFileListPath turns into
            // "01_Character_Assets/player/pl_005/prefab/pl_00501_pack".
            string model_name = string.Format( "pl_{0:D3}01", (int)player_type );
            LoadCharaModelAsync( model_name, ( CharaModel model ) =>
                                {
                                    if( model == null )
                                    {
                                        if( callback != null ) { callback(null); }
                                        return;
                                    }
                                    // The player type is recorded on the model before the caller
                                    // sees it.
                                    model.motion_data.arthur_type = player_type;
                                    if( callback != null ) { callback(model); }
                                } );

        }//LoadPlayerModelAsync

        /// <summary>
        /// end_callback is invoked without a null check, so callers must pass one; both callers
        /// here do. The path is used as both the asset name and the bundle name.
        /// </summary>
        private void LoadMapModelObjAsync( string path, Action<UnityEngine.Object> end_callback)
        {
            if( string.IsNullOrEmpty(path) )
            {
                end_callback(null);
                return;
            }

            if( ServiceLocator<Loader>.Instance == null )
            {
                end_callback(null);
                return;
            }

            ServiceLocator<Loader>.Instance.getFileAsync(
                    AssetBundleDef.RESOURCE_TYPE.Model
                    , path
                    , path
                    , delegate (UnityEngine.Object obj, string obj_path)
                        {
                            end_callback(obj);
                        }
                    , this
                    , false
                    );
        }

        //--------------------------------------------------------------------
        /// @brief マップモデルの非同期ロード
        /// @param  [in]  map_id        マップID
        /// @param  [in]  callback      ロード完了コールバック
        public void LoadMapModelAsync( int map_id, Action<MapModel> end_callback )
        {
            // For map 12 this gives "02_Map_Assets/Stage/Stage_00012/sb_00012".
            string map_name = ConvertMapModelFilePath(map_id, false );

            LoadMapModelObjAsync( map_name,
                                  delegate(UnityEngine.Object obj)
                                  {
                                      if( obj == null )
                                      {
                                          if( end_callback != null ) { end_callback(null); }
                                          return;
                                      }

                                      MapModel model = new MapModel();
                                      // The model is tracked right after Initialize, and
                                      // GetMapModel can find it from then on.
                                      model.Initialize( map_id, obj );
                                      m_MapModelList.Add( model );

                                      if( end_callback != null ) { end_callback(model); }
                                  });

        }//LoadMapModelAsync


        public void LoadFieldMapModelAsync( int map_id, Action<FieldMapModel> end_callback )
        {
            // For map 12, the main path ends in "sf_00012" and the filter asset loaded next ends
            // in "sf_00012_filter".
            string map_path = ConvertMapModelFilePath( map_id, true );

            LoadMapModelObjAsync( map_path,
                                  delegate( UnityEngine.Object obj )
                                  {
                                      if( obj == null )
                                      {
                                          if( end_callback != null ) { end_callback(null); }
                                          return;
                                      }

                                      // The filter asset is requested only after the main map
                                      // object has loaded, so the two loads run one after the
                                      // other.
                                      string filter_path = map_path + "_filter";

                                      ServiceLocator<Loader>.Instance.getFileAsync(
                                              AssetBundleDef.RESOURCE_TYPE.Model
                                              , filter_path
                                              , filter_path
                                              , delegate (UnityEngine.Object filter_obj, string obj_path)
                                                  {
                                                      // フィールド配置マップモデル管理
                                                      FieldMapModel model = new FieldMapModel();
                                                      // FieldMapModel goes into the MapModel list, so
                                                      // GetMapModel, ReleaseMapModel and
                                                      // ReleaseMapModelAll cover it too.
                                                      model.Initialize( map_id, obj, filter_obj );
                                                      m_MapModelList.Add( model );

                                                      if( end_callback != null ) { end_callback(model); }
                                                  }
                                              , null
                                              , false
                                              );
                                  });

        }//LoadFieldMapModelAsync

        #region ファイル名変換処理

        /// <summary>
        /// Names that start with 'p' use their first six characters as the folder, and other names
        /// use their first seven. A shorter name makes Substring throw ArgumentOutOfRangeException;
        /// an empty name is stopped earlier by LoadCharaModelAsync.
        /// </summary>
        private string ConvertCharaModelFileListPath(string model_name )
        {
            if( model_name[0] == 'p' )
            {
                return "01_Character_Assets/player/" + model_name.Substring( 0, 6 ) + "/prefab/" + model_name + "_pack";
            }
            else
            {
                return "01_Character_Assets/enemy/" + model_name.Substring( 0, 7 ) + "/prefab/" + model_name + "_pack";
            }
        }


        private string ConvertMapModelFilePath( int map_id, bool is_field )
        {
            // {0:d5} pads the id with zeros to five digits, so 12 becomes 00012.
            string dir_path = string.Format( "02_Map_Assets/Stage/Stage_{0:d5}/", map_id );

            string filename_format = "{0}_{1:d5}";
            string type_name;
            if( is_field )
            {
                type_name = "sf";
            }
            else
            {
                type_name = "sb";
            }

            string filename = string.Format( filename_format, type_name, map_id );

            return dir_path + filename;
        }

        #endregion

        #region 取得


        /// <summary>
        /// Searches the list in order and returns the first tracked model with that id, or null if
        /// there is none.
        /// </summary>
        public MapModel GetMapModel( int MapID )
        {
            for( int i = 0; i < m_MapModelList.Count; i++ )
            {
                MapModel model = m_MapModelList[i];
                if( model.MapId == MapID ) { return model; }
            }

            return null;
        }

        #endregion
    }
}
