/*
 * Loads effect key-event data, creates effect GameObjects and steps some of them by hand.
 * initialize reads a CSV asynchronously into a table keyed by effect id, then registers binary and
 * texture loading callbacks with rymFXManager. Key events are attached only to effects created
 * after that load has filled the table. Every create overload instantiates through GameObjectMgr
 * and then adds auto-destroy and key-event components. Objects passed to registProxyUpdate are
 * paused and driven from update; objects passed to registDestory wait in a list until execDestroy
 * destroys them.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using rhyme;


public sealed class EffectMgr : TSingleton<EffectMgr> {
	/// <summary>
	/// エフェクトアセットパス(シーンなし対応).
	/// </summary>
	static readonly string 	EFFECT_ASSETS_PATH = "04_Effect_Assets/Prefab/";
	
	/// <summary>
	/// プロパティ.
	/// </summary>
	private bool			m_is_initialize = false;
	/// <summary>
	/// キーイベントCSVファイルパス(仕様書上のフォルダと微妙に異なる).
	/// </summary>
	static readonly string EFFECT_KEYEVENT_CSV_FILE_PATH = "effect/effect_keyevent.csv";

	/// <summary>
	/// キーイベントデータリスト.
	/// </summary>
	private Dictionary<string, KeyEventData>	m_keyeventdata_list = new Dictionary<string, KeyEventData>();
	/// <summary>
	/// 独自アップデート定義リスト.
	/// </summary>
	private List<ProxyUpdate>		m_proxyupdate_list = new List<ProxyUpdate>();
	/// <summary>
	/// エフェクト削除リスト.
	/// リソース破損の原因となるTextureの参照中削除を回避するため.
	/// </summary>
	private List<GameObject>		m_destroy_list = new List<GameObject>();
	
	
	/// <summary>
	/// BatchEnabled.
	/// バッチが有効か.
	/// </summary>
	public bool batchEnabled {
		get {
			// Always false; nothing else in the class changes this.
			return false;
		}
	}

	/// <summary>
	/// 初期化しているか.
	/// </summary>
	public bool checkInitialize {
		get {
			// True only after the CSV has been parsed and the rymFXManager delegates set; it stays
			// false after a failed load.
			return ( m_is_initialize )? true : false;
		}
	}



	// イベント
	//-----------------------------------------------------------
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void initialize( Action<bool> end_callback ) {
		m_is_initialize = false;
		// Clearing first lets initialize run again, because Dictionary.Add at the table fill would
		// throw on an effect id already present from an earlier load.
		release();
		
		// キーイベントCSVファイルをロード
		ServiceLocator<FileLoader>.instance.loadAsync( EFFECT_KEYEVENT_CSV_FILE_PATH , (string file_name, UnityEngine.Object asset) => {
			// 読み込み完了
			TextAsset keyevent_csv_data = asset as TextAsset;
			// Reached when the asset is missing or is not a TextAsset; the callback gets false and
			// m_is_initialize stays false.
			if( keyevent_csv_data == null ) {
				Dbg.LogError( "EffectMgr::initialize: not found effect keyevent csv data!! file_name=" + file_name );
				if( end_callback != null ) {
					end_callback( false );
				}
				return;
			}
			
			// CSVパース
			CSV _csv = new CSV();
			_csv.setData( keyevent_csv_data, ',' );
			while( _csv.isLineEnd() == false ) {
				string effect_id = _csv.popString( string.Empty );
				// Skips empty ids and lines whose first character is '#'. The empty check comes
				// first, so effect_id[0] is never read on an empty string.
				if( effect_id.CompareTo( string.Empty ) != 0 && effect_id[ 0 ] != '#' ) {
					KeyEventData data = new KeyEventData();
					data.loop_time				= _csv.popFloat( 0.0f );
					data.degress_vol_ratio_overlay		= _csv.popFloat( 0.0f );
					// After loop_time and the volume ratio, each line holds repeating groups of
					// time, type and one int parameter. For example,
					// "fx_a,2,0.5,0.1,SE_PLAY,3,1.0,SE_STOP,3" yields two key events. An empty
					// next cell ends the list for that line.
					while( _csv.isParamEnd() == false ) {
						if( string.IsNullOrEmpty( _csv.getString( string.Empty ) ) ) {
							// 空なら終了
							break;
						}
						
						// キーイベント追加
						KeyEvent keyevent	= new KeyEvent();
						keyevent.time		= _csv.popFloat( 0.0f );
						// Any type other than "SE_STOP" becomes SE_PLAY.
						keyevent.type		= convKeyEventType( _csv.popString( string.Empty ) );
						keyevent.param_list.Add( _csv.popInt( 0 ) );
						data.keyevent_list.Add( keyevent );
					}
					
					// メンバー変数にリストを登録
					m_keyeventdata_list.Add( effect_id, data );
				}
				_csv.nextLine();
			}
			
			// エフェクトマネージャーにバイナリリソースリードコールバックを登録
			rymFXManager.Clear();
			rymFXManager.GetBinaryDataDelegate	= onGetBinaryData;
			rymFXManager.ResourceLoadDelegate	= onResourceLoad;
			// Bounds centred at the origin with a 10000-unit extent on every axis.
			rymFXManager.MeshBounds				= new Bounds( Vector3.zero, new Vector3( 10000.0f, 10000.0f, 10000.0f ) );
			rymFXManager.EnableLog				= false;
			
			// The flag and the success callback come last, after the delegates are in place.
			m_is_initialize	= true;
			if( end_callback != null ) {
				end_callback( true );
			}
		} );
	}
	
	/// <summary>
	/// データを破棄.
	/// </summary>
	public void release() {
		m_keyeventdata_list.Clear();
		for( int i = 0; i < m_proxyupdate_list.Count; ++i ) {
			ProxyUpdate data = m_proxyupdate_list[ i ];
			// Proxy-updated objects are destroyed here, whereas entries in m_destroy_list are only
			// dropped from the list, not destroyed.
			GameObject.Destroy( data.obj );
		}
		m_proxyupdate_list.Clear();
		m_destroy_list.Clear();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void update( float time, float delta_time ) {
		// エフェクト
		for( int i = 0; i < m_proxyupdate_list.Count; ) {
			// ProxyUpdate is a class, so the current_time change below is written back into the
			// list entry.
			ProxyUpdate update = m_proxyupdate_list[ i ];
			// updateFx returns false only for a destroyed or null object; the entry is removed and
			// i is not advanced, so the next entry moves into slot i.
			if( updateFx( update.obj, update.current_time, delta_time ) == false ) {
				m_proxyupdate_list.RemoveAt( i );
				continue;
			}
			// Time advances after the step. The first frame simulates to 0 + delta, for example
			// 0.016, and then current_time becomes 0.016.
			update.current_time += delta_time;
			++i;
		}
		
		// 不正 or 削除チェック.
		for( int i = 0; i < m_destroy_list.Count; ) {
			// Destroyed Unity objects compare equal to null, so entries destroyed elsewhere are
			// pruned here.
			if( m_destroy_list[ i ] == null ) {
				m_destroy_list.RemoveAt( i );
				continue;
			}
			++i;
		}
	}
	
	
	
	// 生成
	//-----------------------------------------------------------
	
	/// <summary>
	/// Create 2D Async.
	/// </summary>
	public GameObject create2DAsync( string fx_name, Global.ANCHOR anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		// Despite the name, this forwards to the synchronous create2D, and the callback runs
		// before it returns.
		return create2D( fx_name, anchor, layer, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 2D.
	/// </summary>
	public GameObject create2D( string fx_name, Global.ANCHOR anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create2DFX( getAssetPath( fx_name ), anchor, layer );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		// The callback also runs when creation failed, in which case it receives null.
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 2D.
	/// </summary>
	public GameObject create2D( UnityEngine.Object fx, Global.ANCHOR anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create2DFX( fx, anchor, layer );
		if( effect != null ) {
			// The key-event lookup uses the object's name as the effect id.
			creationAfterProcess( ref effect, destroy_time, fx.name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 2D Async.
	/// </summary>
	public GameObject create2DAsync( string fx_name, Vector3 pos, Quaternion rot, Global.ANCHOR anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		return create2D( fx_name, pos, rot, anchor, layer, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 2D.
	/// </summary>
	public GameObject create2D( string fx_name, Vector3 pos, Quaternion rot, Global.ANCHOR anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create2DFX( getAssetPath( fx_name ), pos, rot, anchor, layer );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 2D Async.
	/// </summary>
	public GameObject create2DAsync( string fx_name, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		return create2D( fx_name, parent, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 2D.
	/// </summary>
	public GameObject create2D( string fx_name, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create2DFX( getAssetPath( fx_name ), parent );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 2D Async.
	/// </summary>
	public GameObject create2DAsync( string fx_name, Vector3 pos, Quaternion rot, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		return create2D( fx_name, pos, rot, parent, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 2D.
	/// </summary>
	public GameObject create2D( string fx_name, Vector3 pos, Quaternion rot, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create2DFX( getAssetPath( fx_name ), pos, rot, parent );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 3D Async.
	/// </summary>
	public GameObject create3DAsync( string fx_name, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		return create3D( fx_name, parent, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 3D.
	/// </summary>
	public GameObject create3D( string fx_name, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		// Identical to the 2D path except that the object comes from Create3DFX.
		effect				= GameObjectMgr.Create3DFX( getAssetPath( fx_name ), parent );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	
	/// <summary>
	/// Create 3D Async.
	/// </summary>
	public GameObject create3DAsync( string fx_name, Vector3 pos, Quaternion rot, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		return create3D( fx_name, pos, rot, parent, destroy_time, callback );
	}
	
	/// <summary>
	/// Create 3D.
	/// </summary>
	public GameObject create3D( string fx_name, Vector3 pos, Quaternion rot, Transform parent, float destroy_time = 0.0f, Action<GameObject> callback = null ) {
		GameObject effect	= null;
		effect				= GameObjectMgr.Create3DFX( getAssetPath( fx_name ), pos, rot, parent );
		if( effect != null ) {
			creationAfterProcess( ref effect, destroy_time, fx_name );
		}
		if( callback != null ) {
			callback( effect );
		}
		return effect;
	}
	/// <summary>
	/// Effect作成時の後処理
	/// </summary>
	private void creationAfterProcess( ref GameObject effect, float destroy_time, string effect_id ) {
		// 自動削除コンポーネント追加.
		addAutoDestroyInspector( ref effect, destroy_time );
		// キーイベントコンポーネント追加.
		addKeyEventInspector( ref effect, effect_id );
	}
	
	/// <summary>
	/// Regist Proxy Update.
	/// </summary>
	public void registProxyUpdate( GameObject fx ) {
		if( fx == null ) {
			return;
		}

		// ゲームビュー停止中もエフェクト再生.
		pauseFx( fx, true );
		
		// current_time starts at zero. Registering the same object twice adds two entries, and
		// both step it.
		ProxyUpdate data		= new ProxyUpdate();
		data.obj				= fx;
		data.current_time		= 0.0f;
		m_proxyupdate_list.Add( data );
	}
	
	/// <summary>
	/// Remove Proxy Update.
	/// </summary>
	public void removeProxyUpdate( GameObject fx ) {
		if( fx == null ) {
			return;
		}

		// リストから対象Objを探して削除.
		for( int i = 0; i < m_proxyupdate_list.Count; ++i )
		{
			// Only the first matching entry is removed and resumed; any duplicates stay in the
			// list.
			if( m_proxyupdate_list[ i ].obj == fx ) {
				pauseFx( fx, false );

				m_proxyupdate_list.RemoveAt( i );
				return;
			}
		}
	}
	
	/// <summary>
	/// 削除予定にする.
	/// </summary>
	public void registDestory( GameObject obj ) {
		if( obj == null ) {
			return;
		}
		// No duplicate check, so an object can be queued more than once.
		m_destroy_list.Add( obj );
	}
	
	
	
	/// <summary>
	/// 削除実行.
	/// 登録リスト分.
	/// </summary>
	public void execDestroy() {
		// Drains the list from the front until it is empty.
		while( m_destroy_list.Count > 0 ) {
			GameObject obj = m_destroy_list[ 0 ];
			m_destroy_list.RemoveAt( 0 );
			GameObject.Destroy( obj );
		}
	}

	/// <summary>
	/// 削除実行(オブジェクト名検索).
	/// </summary>
	public void execDestroy(string obj_name, bool layered = false )
	{
        // 削除対象を検索
		int i = 0;
		// i advances only past kept entries; after a removal, the next entry has shifted into slot
		// i.
		while( i < m_destroy_list.Count )
		{
			GameObject kill_obj = m_destroy_list[ i ];
			if( kill_obj == null )
			{
				m_destroy_list.RemoveAt( i );
				continue;
			}

			// 対象外.
			if( kill_obj.name != obj_name )
			{
				if( layered )
				{
					// Instantiated copies get "(Clone)" appended to their names. With obj_name
					// "fx_hit", layered also matches "fx_hit(Clone)", while otherwise only
					// "fx_hit" matches.
					if( kill_obj.name != obj_name +"(Clone)" )
					{
						++i;
						continue;
					}
				}
				else
				{
					++i;
					continue;
				}
			}
				
            // 同一のEffectを発見
			// リストから削除し、削除予定オブジェクトも消す
			m_destroy_list.RemoveAt( i );
			GameObject.Destroy( kill_obj );
		}
	}

	/// <summary>
	/// Convert Key Event Type.
	/// </summary>
	private KeyEvent.TYPE convKeyEventType( string type ) {
		if( type.CompareTo( "SE_PLAY" ) == 0 ) {
			return KeyEvent.TYPE.SE_PLAY;
		}
		else if( type.CompareTo( "SE_STOP" ) == 0 ) {
			return KeyEvent.TYPE.SE_STOP;
		}
		return KeyEvent.TYPE.SE_PLAY;
	}

	
	
	/// <summary>
	/// 自動削除追加.
	/// </summary>
	private void addAutoDestroyInspector( ref GameObject effect, float destroy_time ) {
	    bool exist = false;
	    AutoDestroyInspector[] inspector = effect.GetComponentsInChildren<AutoDestroyInspector>();
		// An AutoDestroyInspector already on the effect or any child leaves the effect untouched,
		// so components set on the prefab take precedence over destroy_time.
		if( inspector.Length > 0 ) {
			exist = true;
		}
		inspector = effect.GetComponents<AutoDestroyInspector>();
		if( inspector.Length > 0 ) {
			exist = true;
		}
		
		if( exist == false ) {
			// A positive destroy_time adds a timed inspector. Otherwise an inspector is added only
			// if some ParticleSystem exists; effects with neither get none.
			if( destroy_time > 0.0f )
			{
				// 時間指定で削除.
				AutoDestroyInspector data = effect.AddComponent<AutoDestroyInspector>();
				if( data != null )
				{
					data.time = destroy_time;
				}
			}
			else
			{
				// パーティクル全終了で削除.
				Component[] particle = effect.GetComponentsInChildren<ParticleSystem>();
				if( particle.Length <= 0 )
				{
					particle = effect.GetComponents<ParticleSystem>();
				}
				if( particle.Length > 0 )
				{
					effect.AddComponent<AutoDestroyInspector>();
				}
			}
		}
	}
	
    /// <summary>
    /// キーイベントを付けるかチェック
    /// </summary>
	private void addKeyEventInspector( ref GameObject effect, string effect_id ) {
        // リストが0の場合チェックしない
		if( m_keyeventdata_list.Count <= 0 ) {
			// The table is empty until initialize has finished, so effects created earlier get no
			// key events.
			return;
		}

        // リストにエフェクトのデータが含まれているか
        if( m_keyeventdata_list.ContainsKey( effect_id ) == false ) {
			// Lookup is by exact id: fx_name for the string overloads, or the object's name.
			return;
		}
		
        // データを取得
		KeyEventData data = m_keyeventdata_list[ effect_id ];
		// An id whose line had no key-event groups adds no component.
		if( data.keyevent_list.Count <= 0 ) {
			return;
		}

        // キーイベントコンポーネントを追加し、初期化
		KeyEventInspector inspector = effect.AddComponent<KeyEventInspector>();
		inspector.setLoopTime( data.loop_time );
		inspector.setDegressVolumeRatioOverlay( data.degress_vol_ratio_overlay );
		for( int i = 0; i < data.keyevent_list.Count; ++i ) {
			inspector.addKeyEvent( data.keyevent_list[ i ] );
		}
	}
	
	/// <summary>
	/// Get Asset Path.
	/// アセットパスに変換.
	/// </summary>
	public static string getAssetPath( string fx_name ) {
		// Null or empty names give an empty path rather than the base folder.
		if( string.IsNullOrEmpty( fx_name ) ) {
			return string.Empty;
		}

		// コンバートしたアセットパスを作成する
		string asset_path				= EFFECT_ASSETS_PATH;
		List<string> create_path_list	= new List<string>();

		// エフェクトIDをアンダーバーで分解し、必要なフォルダ名を割り出す
		for( int i = 3; i < fx_name.Length; ++i ) {
			// アンダーバー検索
			int start	= i;
			// Each segment runs from start up to the next '_'; the loop's ++i then steps past that
			// underscore.
			i			= fx_name.IndexOf( '_', i );
			
			if( i < 0 ) {
				int no;
				// For "fx_ui_btn_01" the tail "01" parses, so "btn" is dropped and the path
				// becomes "04_Effect_Assets/Prefab/ui/fx_ui_btn_01". A non-numeric tail is never
				// added as a folder.
				if( create_path_list.Count > 0 && int.TryParse( fx_name.Substring( start ), out no ) ) {
					// 末尾に番号があればフォルダを掘らない
					create_path_list.RemoveAt( create_path_list.Count - 1 );
				}
				break;
			}
			
			// lengthなのでiではなく -start
			create_path_list.Add( fx_name.Substring( start, ( i - start ) ) );
		}
		
		for( int i = 0; i < create_path_list.Count; ++i ) {
			asset_path += create_path_list[ i ] +"/";
		}
		asset_path += fx_name;
		
		return asset_path;
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	private bool updateFx( GameObject fx, float current_time, float delta_time ) {
		if( fx == null ) {
			return false;
		}
		
		// Children are stepped before the parent, and their return values are not checked.
		for( int i = 0; i < fx.transform.childCount; ++i ) {
			updateFx( fx.transform.GetChild( i ).gameObject, current_time, delta_time );
		}
		
		ParticleSystem particle = fx.GetComponent<ParticleSystem>();
		if( particle != null ) {
			// Simulate with its default arguments restarts the system and fast-forwards it to the
			// given time, so each step replays from zero up to the accumulated time.
			particle.time	= current_time +delta_time;
			
			// シミュレート実行 (Exec simulation)
			particle.Simulate( current_time + delta_time );
			// 終了チェック (Check finish)
			if( particle.loop == false && particle.duration <= particle.time ) {
				particle.Stop();
			}
		}

		// キーチェック.
		KeyEventInspector key_insp	= fx.GetComponent<KeyEventInspector>();
		if( key_insp != null ) {
			key_insp.update( delta_time );
		}
		
		// 自動削除チェック.
		AutoDestroyInspector clean_insp = fx.GetComponent<AutoDestroyInspector>();
		if( clean_insp != null ) {
			clean_insp.update( delta_time );
		}

		// Any live object counts as still updating, even after its particles have stopped.
		return true;
	}
	
	/// <summary>
	/// エフェクト一時停止.
	/// </summary>
	private bool pauseFx( GameObject fx, bool pause ) {
		if( fx == null ) {
			return false;
		}
		
		for( int i = 0; i < fx.transform.childCount; ++i ) {
			pauseFx( fx.transform.GetChild( i ).gameObject, pause );
		}
		
		ParticleSystem particle = fx.GetComponent<ParticleSystem>();
		if( particle != null ) {
			if( pause ) {
				particle.Pause();
			}
			else {
				particle.Play();
			}
		}

		// While paused, rymFX switches to real time, and it switches back when play resumes.
		rhyme.rymFX ryefx		= fx.GetComponent<rhyme.rymFX>();
		if( ryefx != null ) {
			if( pause ) {
				ryefx.UseRealTime	= true;
			}
			else {
				ryefx.UseRealTime	= false;
			}
		}

        // キーチェック.
        KeyEventInspector key_insp = fx.GetComponent<KeyEventInspector>();
        if( key_insp != null ) {
            key_insp.pause( pause );
        }

		// 自動削除チェック.
		AutoDestroyInspector clean_insp = fx.GetComponent<AutoDestroyInspector>();
		if( clean_insp != null ) {
			clean_insp.pause( pause );
		}

		// Returns false only for a null object.
		return true;
	}



	// ライブラリ側から呼ばれるイベント
	//-----------------------------------------------------------

	/// <summary>
	/// Raises the get binary data event.
	/// </summary>
	/// <returns>The get binary data.</returns>
	/// <param name="fileName">File name.</param>
	private TextAsset onGetBinaryData( string fileName ) {
		// The captured variable is read right after load returns, so this returns the asset only
		// when the callback ran during that call; otherwise it returns null.
		UnityEngine.TextAsset _fx_binary = null;

		// ロード完了チェック
		ServiceLocator<FileLoader>.instance.load( fileName , (string _file_name, UnityEngine.Object _asset) => {
			// 読み込み完了
			_fx_binary = _asset as UnityEngine.TextAsset;
		}, false );
		
		return _fx_binary;
	}
	
	/// <summary>
	/// エフェクトのテクスチャリソース読み込み.
	/// </summary>
	void onResourceLoad( rymFX.ResourceLoadWork work ) {
		if( work.fx == null ) {
			return;
		}
		
		// 要求されたテクスチャ名
		string[] textureNames = work.fx.GetTextureNames();
		// With no texture names, completion is signalled at once.
		if( textureNames == null || textureNames.Length == 0 ) {
			// ロードすべきテクスチャがない場合は終了とする
			OnEndedEffectResourcesLoad( work );
			return;
		}
		
		// リソースを探す
		foreach( var texturePair in textureNames.Select( (name, index) => new { name, index } ) ) {
			int index = texturePair.index;

			// 名前が見つからないもしくは空の時はnullをセットして以下の処理を飛ばす
			if( !string.IsNullOrEmpty( texturePair.name ) ) {
				// Each texture is stored at the same index as its name in work.textures; empty
				// names leave a null in that slot.
				work.textures[ index ] = TextureMgr.load_EffectImage( texturePair.name );
			}
			else {
				work.textures[ index ] = null;
			}
		}
		
		// 終了
		OnEndedEffectResourcesLoad( work );
	}

	/// <summary>
	/// エフェクトのリソース読み込み完了.
	/// </summary>
	void OnEndedEffectResourcesLoad( rymFX.ResourceLoadWork work ) {
		// When the effect has gone, this logs an error and ResourceLoadComplete is not called.
		if( work.fx == null ) {
			Dbg.LogError( "エフェクトリソース読み込み中に、エフェクトが削除されている" );
			return;
		}
		work.fx.ResourceLoadComplete();
	}



	/// <summary>
	/// キーイベント用データ.
	/// </summary>
	private class KeyEventData {
		// ループ周期.
		public float			loop_time				= 0.0f;
		// 指示度数による音声の割合係数.
		public float			degress_vol_ratio_overlay = 0.0f;
		// キーイベントリスト.
		public List<KeyEvent>	keyevent_list			= new List<KeyEvent>();
	}
	
	/// <summary>
	/// プロキシ更新用データ.
	/// 指定した場合、指定したGameObjectのエフェクト、AutoDestroy都Inspectorを管理し、Updateを呼び出していく
	/// </summary>
	private class ProxyUpdate {
		/// <summary>
		/// Root of the hierarchy that updateFx steps and pauseFx pauses.
		/// </summary>
		public GameObject	obj;
		/// <summary>
		/// Seconds accumulated since registration; it is advanced only after a successful step.
		/// </summary>
		public float		current_time;
	}
}
