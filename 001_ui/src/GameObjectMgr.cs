/*
 * Instantiates assets loaded through the FileLoader service and places the clones under a global
 * UI anchor or a given parent Transform. The create2DAsync and create3DAsync overloads all route
 * through _createAsync, which checks the names, loads the asset asynchronously and clones it. A
 * wrapper lambda then runs a setTransform overload, then runAtlasSetting, then the caller's
 * callback, which receives null when anything fails. The Create2DFX and Create3DFX overloads work
 * synchronously: CreateFX loads and clones, setTransform places the clone, and the object or null
 * is returned. No state is kept between calls.
 */
using UnityEngine;

public class GameObjectMgr
{
    #region create 2D

    /// <summary>
    /// Parents the clone under the global anchor and sets its z from the layer. It passes true for
    /// isKeepLocalScale, so local x, y, rotation and scale survive the reparent; _group_name is
    /// only checked for being non-empty.
    /// </summary>
    public static void create2DAsync(
        string _group_name,
        string _asset_aglia_path,
        Global.ANCHOR _anchor,
        Global.LAYER _layer,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        var base_anchor = _anchor;
        var layer = _layer;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                // Placement runs before the caller's callback, so the callback sees a positioned
                // object. On failure _obj is null; setTransform and runAtlasSetting both return
                // early on null, so on_create_func still receives null.
                setTransform(ref _obj, base_anchor, layer, true);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }

    /// <summary>
    /// The z of _offset_position is replaced by the layer depth, so only its x and y matter.
    /// </summary>
    public static void create2DAsync(
        string _group_name,
        string _asset_aglia_path,
        Vector3 _offset_position,
        Quaternion _rotation,
        Global.ANCHOR _anchor,
        Global.LAYER _layer,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        var pos = _offset_position;
        var rot = _rotation;
        var base_anchor = _anchor;
        var layer = _layer;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                setTransform(ref _obj, pos, rot, base_anchor, layer);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }

    /// <summary>
    /// Uses the defaults of setTransform, so the clone keeps its prefab local position, rotation
    /// and scale under _parent.
    /// </summary>
    public static void create2DAsync(
        string _group_name,
        string _asset_aglia_path,
        Transform _parent,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {

        var parent = _parent;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                setTransform(ref _obj, parent);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }

    /// <summary>
    /// Sets the given local position and rotation under _parent and keeps the clone's local scale.
    /// </summary>
    public static void create2DAsync(
        string _group_name,
        string _asset_aglia_path,
        Vector3 _offset_position,
        Quaternion _rotation,
        Transform _parent,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        var pos = _offset_position;
        var rot = _rotation;
        var parent = _parent;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                setTransform(ref _obj, pos, rot, parent);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }

    #endregion

    #region create 3D

    /// <summary>
    /// Performs the same steps as the Transform overload of create2DAsync, including
    /// runAtlasSetting.
    /// </summary>
    public static void create3DAsync(
        string _group_name,
        string _asset_aglia_path,
        Transform _parent,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        var parent = _parent;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                setTransform(ref _obj, parent);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }

    public static void create3DAsync(
        string _group_name,
        string _asset_aglia_path,
        Vector3 ofs_pos,
        Quaternion _rotation,
        Transform _parent,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        var pos = ofs_pos;
        var rot = _rotation;
        var parent = _parent;
        var on_create_func = _on_create_func;

        _createAsync(
            _group_name,
            _asset_aglia_path,
            (_obj) => {
                setTransform(ref _obj, pos, rot, parent);
                runAtlasSetting(_obj);
                if (on_create_func != null)
                {
                    on_create_func(_obj);
                }
            },
            _state,
            _type
        );
    }
    #endregion

    /// <summary>
    /// Both name checks fail synchronously: a warning is logged and the callback gets null before
    /// returning. Otherwise the callback runs when loadAsync completes, and _state is passed
    /// through to the loader.
    /// </summary>
    private static void _createAsync(
        string _group_name,
        string _asset_aglia_path,
        System.Action<GameObject> _on_create_func,
        object _state,
        AssetBundleDef.RESOURCE_TYPE _type = AssetBundleDef.RESOURCE_TYPE.GameObject
    )
    {
        System.Action<GameObject> on_create_func = _on_create_func;

        if (string.IsNullOrEmpty(_group_name))
        {
            Dbg.LogWarning("GameObjectMgr._create : load asset error! null asset name");
            if (on_create_func != null)
            {
                on_create_func(null);
            }
            return;
        }
        if (string.IsNullOrEmpty(_asset_aglia_path))
        {
            Dbg.LogWarning("GameObjectMgr._create : load asset error! null asset path");
            if (on_create_func != null)
            {
                on_create_func(null);
            }
            return;
        }


        {
            ServiceLocator<FileLoader>.Instance.loadAsync(_asset_aglia_path, (_path, _obj) =>
            {
                if (on_create_func != null)
                {
                    // Each completion clones the loaded asset, leaving the asset itself untouched.
                    // The as cast yields null when the loaded object is not a GameObject, so the
                    // caller gets null in that case too.
                    on_create_func((_obj != null) ? GameObject.Instantiate(_obj) as GameObject : null);
                }
            }, _state);
        }
    }

        
    /// <summary>
    /// Calls setAtlas(null) on an AtlasSettings component on the root object only, and does nothing
    /// when that component is absent.
    /// </summary>
    private static void runAtlasSetting(GameObject _obj)
    {
        if (_obj == null)
        {
            return;
        }
        // Records whether the object started inactive, so that it can be switched back off after
        // setAtlas has run on an active object.
        bool activity_switch = true;
        if (_obj.activeSelf == false)
        {
            activity_switch = false;
            _obj.SetActive(true);
        }
        var setting = _obj.GetComponent<ui.common.AtlasSettings>();
        if (setting != null)
        {
            setting.setAtlas(null);
        }
        if (activity_switch == false)
        {
            _obj.SetActive(false);
        }
    }


    #region Create
    /// <summary>
    /// Returns null when loading or cloning fails; setTransform ignores null. Unlike the async
    /// path, these FX creators do not call runAtlasSetting.
    /// </summary>
    public static GameObject Create2DFX( string _fx_path, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _anchor, _layer );

        return _obj;
    }

    public static GameObject Create2DFX( UnityEngine.Object _fx_res, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _anchor, _layer );

        return _obj;
    }

    /// <summary>
    /// The z of _pos is overwritten with the layer depth inside setTransform; the caller's Vector3
    /// is a copy and stays unchanged.
    /// </summary>
    public static GameObject Create2DFX( string _fx_path, Vector3 _pos, Quaternion _rot, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _pos, _rot, _anchor, _layer );

        return _obj;
    }

    public static GameObject Create2DFX( UnityEngine.Object _fx_res, Vector3 _pos, Quaternion _rot, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _pos, _rot, _anchor, _layer );

        return _obj;
    }

    public static GameObject Create2DFX( string _fx_path, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _parent );

        return _obj;
    }

    public static GameObject Create2DFX( UnityEngine.Object _fx_res, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _parent );

        return _obj;
    }

    public static GameObject Create2DFX( string _fx_path, Vector3 _pos, Quaternion _rot, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _pos, _rot, _parent );

        return _obj;
    }

    public static GameObject Create2DFX( UnityEngine.Object _fx_res, Vector3 _pos, Quaternion _rot, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _pos, _rot, _parent );

        return _obj;
    }

    /// <summary>
    /// The steps are identical to the matching Create2DFX overload.
    /// </summary>
    public static GameObject Create3DFX( string _fx_path, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _parent );

        return _obj;
    }

    public static GameObject Create3DFX( UnityEngine.Object _fx_res, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _parent );

        return _obj;
    }

    public static GameObject Create3DFX( string _fx_path, Vector3 _pos, Quaternion _rot, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_path );
        setTransform( ref _obj, _pos, _rot, _parent );

        return _obj;
    }

    public static GameObject Create3DFX( UnityEngine.Object _fx_res, Vector3 _pos, Quaternion _rot, Transform _parent )
    {
        GameObject _obj = null;
        _obj = CreateFX( _fx_res );
        setTransform( ref _obj, _pos, _rot, _parent );

        return _obj;
    }

    /// <summary>
    /// The load is synchronous. It relies on the callback having set resource by the time load
    /// returns; if it has not, the load is reported as failed.
    /// </summary>
    private static GameObject CreateFX( string _fx_path )
    {
        if (string.IsNullOrEmpty( _fx_path ) )
        {
            Dbg.LogWarning( string.Format( "GameObjectMgr.CreateFX() : Invalid assetPath = {0}", _fx_path ) );
            return null;
        }

        FileLoader ldr = ServiceLocator<FileLoader>.Instance;
        UnityEngine.Object resource = null;
        bool load_result = false;

        load_result = ldr.load( _fx_path, ( _path, _obj ) => { resource = _obj; } );

        // A false return and a null resource both count as failure, so a successful call that
        // delivered nothing is still rejected.
        if (load_result == false
            || resource == null
        )
        {
            Dbg.LogWarning( string.Format( "GameObjectMgr.CreateFX() : {0} load failed.", _fx_path ) );
            return null;
        }

        return CreateFX( resource );
    }

    /// <summary>
    /// Clones the resource. A non-GameObject resource makes the as cast yield null, which is logged
    /// and returned as null.
    /// </summary>
    private static GameObject CreateFX( UnityEngine.Object _fx_res )
    {
        if (_fx_res == null)
        {
            Dbg.LogWarning( "GameObjectMgr.CreateFX( UnityEngine.Object ) : resource is null." );
            return null;
        }

        GameObject _obj = null;
        _obj = GameObject.Instantiate( _fx_res ) as GameObject;

        if (_obj == null)
        {
            Dbg.LogWarning( string.Format( "GameObjectMgr.CreateFX( UnityEngine.Object ) : GameObject.Instantiate( {0} ) failed.", _fx_res.name ) );
            return null;
        }

        return _obj;
    }

    #endregion

    #region Set Transform

    /// <summary>
    /// When getAnchor returns null, the object is left unparented without a warning. Assigning
    /// transform.parent keeps the world pose, so the saved local values are reapplied afterwards.
    /// For example, local (10, 20, 5) becomes (10, 20, layer z) under the anchor.
    /// </summary>
    public static void setTransform( ref GameObject _obj, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N, bool isKeepLocalScale = true )
    {
        if (_obj == null)
        {
            return;
        }

        GameObject tmp_anchor = Global.getAnchor(_anchor);
        if (tmp_anchor == null)
        {
            return;
        }

        if (isKeepLocalScale)
        {
            Vector3 tmp_pos = _obj.transform.localPosition;
            Quaternion tmp_rot = _obj.transform.localRotation;
            Vector3 tmp_scale = _obj.transform.localScale;

            tmp_pos.z = Global.getLayerZ( _layer );

            _obj.transform.parent = tmp_anchor.transform;
            _obj.transform.localPosition = tmp_pos;
            _obj.transform.localRotation = tmp_rot;
            _obj.transform.localScale = tmp_scale;
        }
        else
        {
            // Rotation is not restored in this branch, so the world rotation is preserved across
            // the reparent.
            Vector3 tmp_scale = _obj.transform.localScale;

            _obj.transform.parent = tmp_anchor.transform;
            // x and y are read after reparenting, so they are the values recomputed to keep the
            // world position, not the original local ones.
            _obj.transform.localPosition
                = new Vector3( _obj.transform.localPosition.x
                    , _obj.transform.localPosition.y
                    , Global.getLayerZ( _layer ) );
            _obj.transform.localScale = tmp_scale;
        }
    }

    /// <summary>
    /// _pos is a by-value copy, so replacing its z with the layer depth does not affect the caller.
    /// </summary>
    public static void setTransform( ref GameObject _obj, Vector3 _pos, Quaternion _rot, Global.ANCHOR _anchor, Global.LAYER _layer = Global.LAYER.N )
    {
        if (_obj == null)
        {
            return;
        }

        GameObject tmp_anchor = Global.getAnchor( _anchor );
        if ( tmp_anchor == null )
        {
            return;
        }

        Vector3 tmp_scale = _obj.transform.localScale;

        _pos.z = Global.getLayerZ( _layer );

        _obj.transform.parent = tmp_anchor.transform;
        _obj.transform.localPosition = _pos;
        _obj.transform.localRotation = _rot;
        _obj.transform.localScale = tmp_scale;

    }


    /// <summary>
    /// When a keep flag is false, that part keeps its world value because the parent setter
    /// preserves the world pose. A null _parent moves the object to the scene root.
    /// </summary>
    public static void setTransform( ref GameObject _obj, Transform _parent, bool _keep_position = true, bool _keep_scale = true )
    {
        if ( _obj == null )
        {
            return;
        }

        Vector3 tmp_pos = _obj.transform.localPosition;
        Quaternion tmp_rot = _obj.transform.localRotation;
        Vector3 tmp_scale = _obj.transform.localScale;

        _obj.transform.parent = _parent;

        if ( _keep_position )
        {
            _obj.transform.localPosition = tmp_pos;
            _obj.transform.localRotation = tmp_rot;
        }

        if ( _keep_scale )
        {
            _obj.transform.localScale = tmp_scale;
        }
    }


    /// <summary>
    /// Position and rotation are taken as local values under _parent; only the local scale is
    /// carried over.
    /// </summary>
    public static void setTransform( ref GameObject _obj, Vector3 _pos, Quaternion _rot, Transform _parent )
    {
        if ( _obj == null )
        {
            return;
        }

        Vector3 tmp_scale = _obj.transform.localScale;

        _obj.transform.parent = _parent;
        _obj.transform.localPosition = _pos;
        _obj.transform.localRotation = _rot;
        _obj.transform.localScale = tmp_scale;
    }
    #endregion
}
