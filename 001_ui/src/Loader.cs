/*
 * Turns resource paths into Unity objects and keeps the patch files on disk up to date. A load
 * first checks the object caches and any in-flight request for the same path. If neither has it, a
 * LoadRequest is built: `getFile` runs it at once, while `getFileAsync` queues it so at most three
 * start together. `LoadRequest.poststart` picks a source: cached bundles, bundle files under
 * PATCH_LOCATION, or Resources. `post` caches the result and fires the callbacks, and for queued
 * requests one of those callbacks is `LoadComplete`, which starts the waiting requests. On the
 * patch side, `download_Patch` fetches a list, queues newer files through DownloadMgr, and
 * `installPatch`/`installPatch2` unpack them and update the version and bundle tables.
 * `writeTableText`/`readTableText` persist those tables with backups, and `Update` reacts to
 * `m_is_last_patch_error` by tearing the loader down.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
/// <summary>
/// Callers reach the single instance through `getInstance`, and nested LoadRequest and MultiLoader
/// objects also fetch it that way. They do not receive it from the caller.
/// </summary>
public class Loader : MonoBehaviour {
	/// <summary>
	/// `setupPatchRequest` casts these values to int and compares them with each file's
	/// `dl_priority`: files whose priority is greater are skipped. So ZERO takes only priority 0
	/// and below, while ALL also takes priority 1, which is the default when the list row has no
	/// priority column.
	/// </summary>
	public enum PATCH_NUMBER {
		READY = -1,
		ZERO  =  0,
		ALL   =  1,
	}

	/// <summary>
	/// Receives the loaded object, which is null when bundles and Resources both failed, and the
	/// normalized path the loader used. That path can differ from the string the caller passed in.
	/// </summary>
	public delegate void onComplete(UnityEngine.Object obj, string file);
	public delegate void onCompleteAll( Dictionary<string, UnityEngine.Object> file_objects );
	public delegate void onCompleteBundle(AssetBundle asset_bandle, string file);
	public delegate void onRequestCount(int count);

	private enum DownLoadState {
		Busy,
		Done,
		Stop,
		Wait,
		Error,
		None,
	};

	/// <summary>
	/// Pairs a request with an arbitrary object; `path` forwards to the request's own path.
	/// </summary>
	struct LoadRequestContainer {
		public LoadRequestContainer(LoadRequest _request, object _target)
		{
			m_request		= _request;
			m_object		= _target;
		}
		public string path	{ get{ return m_request.path; } }

		public LoadRequest m_request;
		public object m_object;
	};

	/// <summary>
	/// One row of the downloaded patch list, filled by `setupPatchRequest`. `header` picks an
	/// in-memory install (`_download_patch_for_all`) over a direct file download, and `pack` then
	/// picks between the two in-memory formats. `encode` and `pack` are copied into the per-bundle
	/// flag tables once the file is installed.
	/// </summary>
	public class PatchInfo {
		public int ver = 0;
		public bool keep = false;
		public bool encode = false;
		public bool pack = false;
		public bool header = false;
		public ulong crc = 0;
		public bool del = false;
		public int dl_priority = 1;
	}

	/// <summary>
	/// Gathers several single loads into one dictionary and calls `onCompleteAll` once, when the
	/// number of per-file callbacks reaches `ids.Length`. Because results are keyed by path, two
	/// identical ids still use two decrements but leave one entry.
	/// </summary>
	class MultiLoader {
		Loader m_parent;
		string[] m_ids;
		onCompleteAll onComplete;
		Dictionary<string, UnityEngine.Object> m_datas;
		int m_request_count;
		/// <summary>
		/// Held weakly so a pending multi-load does not keep the caller alive. The target is read
		/// again for each id, so it may already be null for later ids.
		/// </summary>
		WeakReference m_parent_ref;
		bool m_is_readd;
		
		public MultiLoader(string[] ids, onCompleteAll _onComplete, object parent, bool _readd = false){
			m_parent = Loader.getInstance();
			m_ids = ids;
			onComplete = _onComplete;
			m_datas = new Dictionary<string, UnityEngine.Object>();
			m_request_count = ids.Length;
			m_parent_ref = parent != null ? new WeakReference(parent) : null;
			m_is_readd = _readd;
		}

		public void load() {
			if (m_ids == null)return;
			if( m_ids.Length == 0 ) return;
			// `getFile` is synchronous and a cache hit calls `one` at once, so `onComplete` may
			// fire before `load` returns.
			System.Array.ForEach( m_ids, x => m_parent.getFile( x, one, false));
		}
		
		public void loadAsync() {
			if (m_ids == null)return;
			if( m_ids.Length == 0 ) return;
			System.Array.ForEach( m_ids, x => { var target = m_parent_ref == null ? null : m_parent_ref.Target; m_parent.getFileAsync( x, one, target, m_is_readd ); });
		}
		
		public void loadAsync(AssetBundleDef.RESOURCE_TYPE cache_type, string[] res_names = null) {
			if (m_ids == null)return;
			if( m_ids.Length == 0 ) return;
			int res_name_idx = 0;
			// Pairs each id with the name at the same index in `res_names`. When `res_names` is
			// shorter, the `return` leaves only the lambda, so every id beyond its length is
			// logged and skipped. With `res_names` null the id serves as both the resource name
			// and the path.
			System.Array.ForEach( m_ids, x => { var target = m_parent_ref == null ? null : m_parent_ref.Target; if( res_names == null ) m_parent.getFileAsync( cache_type, x, x, one, target, m_is_readd ); else if( res_names.Length <= res_name_idx ) { LogError( "Names Length Exception!!" ); return; } else m_parent.getFileAsync( cache_type, res_names[res_name_idx++], x, one, target, m_is_readd ); });
		}
		
		/// <summary>
		/// `path` is the normalized one from the loader, so keys differ from the ids. For example
		/// the id "Resources/ui/icon.png" becomes "Resources/ui/icon" in getFiles* and then
		/// "ui/icon" in `convFilePath`.
		/// </summary>
		private void one(UnityEngine.Object asset, string path){
			m_datas[path] = asset;
			m_request_count--;
			if( m_request_count == 0 && onComplete != null ) onComplete( m_datas );
		}

		/// <summary>
		/// The per-file loads keep running and counting down, but with the delegate cleared no
		/// combined callback is made.
		/// </summary>
		public void disableTarget()
		{
			onComplete = null;
		}
	}

	/// <summary>
	/// Records an AssetBundle creation by file path. In async `poststart`, a later request for the
	/// same file waits on this operation instead of reading the file again, and then removes the
	/// record.
	/// </summary>
	public class AssetBundleRunnningRequest {
		public string path;
		public AssetBundleCreateRequest running_req;
		public int wait_ct;
		public AssetBundleRunnningRequest(string p, AssetBundleCreateRequest f) {
			path = p;
			running_req = f;
			wait_ct = 0;
		}
	};

	/// <summary>
	/// One load of one normalized path with a list of callbacks. `status` stays Stop until the
	/// loader starts it and is Loading while it runs. `post` delivers the result to every callback
	/// and then drops the list.
	/// </summary>
	public class LoadRequest {
		public Loader m_parent;
		private string m_path;
		private UnityEngine.Object m_target;
		private AssetBundleDef.RESOURCE_TYPE m_resource_type;
		private bool m_disable_target = false;
		private Status m_status;
		private bool m_is_cache;
		/// <summary>
		/// Each Target pairs a weak reference, possibly to null, with a delegate. `post` sets the
		/// list to null after delivery, and `addCallback` creates it again when needed.
		/// </summary>
		public List<Target> m_callback = new List<Target>();

		public LoadRequest(string _path = null, onComplete _callback = null, object _weak_object = null, AssetBundleDef.RESOURCE_TYPE _resource_type = AssetBundleDef.RESOURCE_TYPE.Other, bool _is_cache = false)
		{
			m_parent					= Loader.getInstance();
			m_path						= _path;
			m_target					= null;
			// A Target is always added, even when both the callback and the weak object are null.
			// With a null weak target, `post` calls the delegate directly instead of checking
			// liveness.
			m_callback.Add(new Target(new WeakReference(_weak_object), _callback));
			m_resource_type				= _resource_type;
			m_status					= Status.Stop;
			m_is_cache					= _is_cache;
		}

		public string path		{ get{ return m_path; } }
		public List<Target> callback { get { return m_callback; } }

		public Loader parent	{
		get{ return Loader.getInstance(); }
		}
		public bool disable_target {
			get{ return m_disable_target; }
			set{ m_disable_target = value; }
		}

		public bool isLoading{ get{ return m_status == Status.Loading; } }
		public Status status {
			get{ return m_status; }
			set{ m_status = value; }
		}

		public enum Status {
			Stop,
			Loading,
			Complete,
			Wait,
			Error,
		}

		/// <summary>
		/// Creates the list again if `post` has already set it to null, so it can be called at any
		/// time.
		/// </summary>
		public void addCallback(WeakReference _weak_object, onComplete _callback) {
			if( m_callback == null )
			{
				m_callback	= new List<Target>();
			}
			m_callback.Add(new Target(_weak_object, _callback));
		}

		/// <summary>
		/// Returns the first Target whose still-live weak target `Equals` `find`. Entries that are
		/// dead or were registered with null are skipped, and an exception thrown by `Equals` is
		/// logged and that entry skipped.
		/// </summary>
		public bool Contain(object find, out Target ret_object)
		{
			if(m_callback != null && m_callback.Count > 0)
			{
				foreach(var one_callback in this.m_callback)
				{
					if(one_callback.m_weak_ref == null || one_callback.m_weak_ref.Target == null) continue;
					try
					{
						if(one_callback.m_weak_ref.Target.Equals(find))
						{
							ret_object	= one_callback;
							return true;
						}
					}
					catch(Exception e)
					{
						LogError(e.Message);
						continue;
					}
				}
			}
			ret_object		= null;
			return false;
		}

		public class Target {
			public Target(WeakReference _weak_ref, onComplete _callback)
			{
				m_weak_ref = _weak_ref;
				m_callback = _callback;
			}
			public WeakReference m_weak_ref;
			public onComplete m_callback;
		}

		/// <summary>
		/// Runs the whole load without coroutines and without the request queue. The effect variant
		/// `ef_start` uses the single effects bundle instead.
		/// </summary>
		public void start() {
			prestart();	
			poststart(false);
		}
		
		public void ef_start() {
			prestart();	
			ef_poststart();
		}
		
		public void prestart() {
		}
		
		/// <summary>
		/// Sources are tried in a fixed order: the resident object cache, the cached object cache,
		/// the forced-Resources masks, cached bundles (by bundle name, then by bundle name or path
		/// in the resident set), then the bundle file on disk. Each path that gives up calls
		/// `post`, which falls back to `loadResource`.
		/// </summary>
		public void poststart(bool _is_async) {
			if( m_parent.m_resident_resources.ContainsKey(m_path) ) {
				//二重ロード防止
				Log("LoadRequest : 一次シーン内常駐キャッシュ利用( total_count: " + m_parent.m_resident_resources.Count + ") --- " + m_path);
				m_target =  m_parent.m_resident_resources[m_path];
				post();
				return;
			} else if( m_parent.m_cached_resources.ContainsKey(m_path) ) {
				//二重ロード防止
				Log("LoadRequest : 一次キャッシュ利用( total_count: " + m_parent.m_cached_resources.Count + ") --- " + m_path);
				m_target =  m_parent.m_cached_resources[m_path];
				post();//キャッシュ無しよりキャッシュ有りのほうが速い場合もあるので一度だけ調査。
				return;
			} else if( m_parent.isForceResources(m_path) ) {
				Log("LoadRequest : from Resouces --- " + m_path);
				post();//Resourcesから直接呼び出し
				return;
			}

			AssetBundle resident_bundle	= null;
			// Stays empty when the path is not in the ab table, and the empty string is then used
			// as the key for every bundle and flag lookup below.
			string find_abname = string.Empty;
			if(m_parent.m_path_assetbundles.ContainsKey(m_path))
			{
				find_abname = m_parent.m_path_assetbundles[m_path];
			}
			if(m_parent.m_caching_assetbundle.ContainsKey(find_abname)) {
				Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
				resident_bundle = m_parent.m_caching_assetbundle[find_abname];
			}
			else if(m_parent.m_resident_assetbundle.ContainsKey(find_abname)) {
				Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
				resident_bundle = m_parent.m_resident_assetbundle[find_abname];
			}
			else if(m_parent.m_resident_assetbundle.ContainsKey(m_path)) {
				Log("LoadRequest : Binary Pack 二次キャッシュ利用 - " + m_path);
				resident_bundle = m_parent.m_resident_assetbundle[m_path];
			}

			if( resident_bundle != null ) {
				// The async branch hands the bundle to a coroutine that delivers `mainAsset`,
				// while the sync branch loads the named file from the bundle.
				if( _is_async ) Loader.getInstance().StartCoroutine(this.loadAsyncAssetbundle(resident_bundle));
				else {
					m_target = resident_bundle.Load(m_parent.getFileName(m_path));
					post();
				}

			} else {
				// Both flag tables must know the bundle. They are filled from version.txt columns
				// 3 and 4 or by an install, and without both entries nothing is read from disk and
				// `post` falls back to Resources.
				if(m_parent.IsPathEncodeDict == null || m_parent.IsPathBinaryDict == null 
					|| !m_parent.IsPathEncodeDict.ContainsKey(find_abname)
					|| !m_parent.IsPathBinaryDict.ContainsKey(find_abname)) 
				{
					//--- Assetbundleに存在しないファイルはロードしない。
					post();
					return;
				}

				bool is_combine = false;
				if(m_parent.m_path_isBinary != null && m_parent.m_path_isBinary.ContainsKey(find_abname))
				{
					is_combine = m_parent.m_path_isBinary[find_abname];
				}

				if(_is_async) {
					Log("AsyncLoadStart : " + m_path);

					// A combined (binary) bundle is stored as one file named after the bundle.
					// Otherwise each resource is its own file at its path, for example
					// PATCH_LOCATION + "ui/icon".
					string asset_path = is_combine ? Loader.PATCH_LOCATION + find_abname : Loader.PATCH_LOCATION + m_path;
					//ロード中かの確認
					int run_req_index = -1;
					// Searches for a bundle creation already running for the same file. If found,
					// this request waits on it and removes the record, so each record serves at
					// most one later request.
					for(int idx=0,max=m_parent.m_assetbundle_running_requests.Count; idx<max; ++idx)
					{
						Loader.AssetBundleRunnningRequest runnning = m_parent.m_assetbundle_running_requests[idx];
						if(runnning.path.CompareTo(asset_path) == 0)
						{
							run_req_index = idx;
							break;
						}
					}
					if(run_req_index >= 0)
					{
						m_parent.StartCoroutine(createAndAbstractAssetBundle(m_parent.m_assetbundle_running_requests[run_req_index].running_req));
						m_parent.m_assetbundle_running_requests.RemoveAt(run_req_index);
					}
					else if(File.Exists(asset_path)) {
						// The file is read through AsyncLoader, which reports back through
						// `alComplete`.
						AsyncLoader ld = new AsyncLoader(asset_path, alComplete);
						ld.val = this;
						ld.start();
					} else {
						// With no file on disk, the object comes from Resources. Removing the
						// version entry makes the next `setupPatchRequest` treat the bundle as
						// absent and queue it for download again.
						post();//復帰はする。内部で組み込んでいるのでぬけても大丈夫

						if(m_parent.m_path_assetbundles.ContainsKey(m_path))
						{
							m_parent.removeVersionInfo(m_path);
						}
					}
				} else {
					// Only bundles not marked as encoded can be opened straight from the file.
					// Encoded ones fall back to Resources in the synchronous path.
					if(!m_parent.CheckAssetBundleEncode(m_path)) {
						string asset_path = Loader.PATCH_LOCATION + (is_combine ? find_abname : m_path);
						if(File.Exists(asset_path))
						{
							Log( "非圧縮なので完了復帰(CreateFromFile)します。 : " + asset_path );
							createAndAbstractAssetBundleComplete(asset_path);
						}
						else
						{
							Log("AssetBundleが見つからないのでResources内から読み込む : " + asset_path);
							post();//復帰はする。内部で組み込んでいるのでぬけても大丈夫

							if(m_parent.m_path_assetbundles.ContainsKey(m_path))
							{
								m_parent.removeVersionInfo(m_path);
							}
						}
					} else {
						LogWarning("圧縮されているので完了(CreateFromFile)呼び出しはできない ---> " + "Resources内から読み込む : " + find_abname + " --- File Load from Resources --- " + m_path);
						post();
					}
				}	
			}
				
		}
	
		/// <summary>
		/// Effects come from one combined bundle with a fixed name. Unlike `poststart`, this skips
		/// the resident object cache, checks the forced effect names only after the cached bundle,
		/// and loads through `LoadAsset` typed by `m_resource_type`.
		/// </summary>
		public void ef_poststart() {
			if( m_parent.m_cached_resources.ContainsKey(m_path) ) {
				//二重ロード防止
				Log("Effect LoadRequest : 一次キャッシュ利用( total_count: " + m_parent.m_cached_resources.Count + ") --- " + m_path);
				m_target =  m_parent.m_cached_resources[m_path];
				post();//キャッシュ無しよりキャッシュ有りのほうが速い場合もあるので一度だけ調査。
				return;
			}

			AssetBundle resident_bundle	= null;
			string find_abname			= "04_Effect_Assets";
			if(m_parent.m_caching_assetbundle.ContainsKey(find_abname)) {
				Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
				resident_bundle = m_parent.m_caching_assetbundle[find_abname];
			}

			if( resident_bundle != null ) {
				m_target = m_parent.LoadAsset(resident_bundle, m_resource_type, m_parent.getFileName(m_path));
				post();
			} else if(m_parent.isFroceEffectResources(m_path)) {
				Log("LoadRequest Effect: from Resouces --- " + m_path);
				post();//Resourcesから直接呼び出し
			} else {

				string asset_path = Loader.PATCH_LOCATION + find_abname;
				if(File.Exists(asset_path)) {
					createAndEfAssetBundleComplete(asset_path);
				} else {
					post();
				}

			}
		}
		
		IEnumerator loadAsyncAssetbundle(AssetBundle bundle, string file_name = null) {

			if( string.IsNullOrEmpty( file_name ) )
				file_name = m_parent.getFileName(this.m_path);
			// Delivers the bundle's `mainAsset`, not the named file. `Unload(false)` releases the
			// bundle but keeps objects already loaded from it.
			m_target = bundle.mainAsset;
			bundle.Unload(false);
			post();
			yield break;
		}
		
		void alComplete(string p, AsyncLoader _async_loader) {
			
			// A disabled request returns without `post`, so none of its callbacks fire.
			if(m_disable_target) return;

			byte[] dat = _async_loader.getBuffer();
			if(dat == null) {
				LogWarning("LoadRequest : Asyncloader Not Found path --- " + p);
				post();
				return;
			}

	//この処理はここで行わない。Request一つにつきOKだし、複数回読み込まれている場合も想定できる。
			byte[] decodebuffer = null;
			// When the bundle is marked as encoded, the buffer goes through `AES.Decode` and the
			// same array is then used to build the bundle.
			if(m_parent.CheckAssetBundleEncode(m_path)) {
				AES.Decode(dat, 0, 0);
				decodebuffer = dat;
			} else {
				decodebuffer = dat;
			}

			Loader.getInstance().StartCoroutine(createAndAbstractAssetBundle(decodebuffer, p));
		}

		/// <summary>
		/// The creation operation is registered in `m_assetbundle_running_requests` before the
		/// disable check, so a disabled request leaves it there for the next async request on the
		/// same file. On success the record is removed again before the asset is taken out.
		/// </summary>
		IEnumerator createAndAbstractAssetBundle(byte[] ba, string path) {
			AssetBundleCreateRequest ab_req = AssetBundle.CreateFromMemory(ba);

			if(!ab_req.isDone) yield return ab_req;

			//新しくて古いリクエストが来ることもある
			Loader.AssetBundleRunnningRequest limit = new Loader.AssetBundleRunnningRequest(path, ab_req); 
			m_parent.m_assetbundle_running_requests.Add(limit);//リストに登録されてしまった・・
			if(m_disable_target)
			{
				yield break;
			}
			
			AssetBundle ab = ab_req.assetBundle;
			if(ab == null) {
				UnityEngine.Debug.LogError("LoadRequest : CreateFromMemory failure. --- " + path);
				// Strips PATCH_LOCATION so `removeVersionInfo` receives a relative path that it
				// can map to a bundle name.
				m_parent.removeVersionInfo(path.Replace(Loader.PATCH_LOCATION, string.Empty));

				post();
				yield break;
			}
			m_parent.m_assetbundle_running_requests.Remove(limit);

			//Bundle構築したので、HDDアクセスは終わったので、別Thread開始
			string file_name = m_parent.getFileName( m_path );
			yield return Loader.getInstance().StartCoroutine( loadAsyncAssetbundle(ab, file_name) );
		}

		IEnumerator createAndAbstractAssetBundle(AssetBundleCreateRequest _async_create_buffer) {

			// Polls once per frame until the shared creation operation reports full progress.
			while(_async_create_buffer.progress < 1.0f) {
				yield return null;
			}

			AssetBundle ab = _async_create_buffer.assetBundle;
			if(ab == null) {
				UnityEngine.Debug.LogError("Track LoadRequest : CreateFromMemory failure. --- " + m_path);
				post();
				yield break;
			}

			m_target = ab.mainAsset;
			_async_create_buffer.assetBundle.Unload(false);
			post();
		}

		/// <summary>
		/// Opens an unencoded bundle straight from its file. When the result is null, it removes
		/// the version entry, calls `post` so callers still get a Resources fallback, and returns
		/// null.
		/// </summary>
		AssetBundle createCompleteBunle(string p) {
			AssetBundle ab = null;
			try
			{
				ab = AssetBundle.CreateFromFile(p);
				if(ab == null) {
					LogError("LoadRequest : CreateFromFile " + p + " --- failure.");
					m_parent.removeVersionInfo(p.Replace(Loader.PATCH_LOCATION, string.Empty));

					post();
					return null;
				}
			}
			catch(System.Exception e)
			{
				UnityEngine.Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " --- " +  e.Message);

				m_parent.removeVersionInfo(p.Replace(Loader.PATCH_LOCATION, string.Empty));
			}
			return ab;
		}

		/// <summary>
		/// Caches the opened bundle under the bundle name when it is combined. Otherwise the key is
		/// the text after the last "patch/", for example ".../patch/ui/icon" gives "ui/icon". When
		/// "patch/" is not found past index 0, nothing is cached.
		/// </summary>
		bool createAndAbstractAssetBundleComplete(string p) {
			AssetBundle ab = createCompleteBunle(p);
			if(ab == null) return false;

			bool is_bin = false;
			string find_abname = m_parent.m_path_assetbundles.ContainsKey(m_path) ? m_parent.m_path_assetbundles[m_path] : string.Empty;
			if(m_parent.m_path_isBinary.ContainsKey(find_abname))is_bin = m_parent.m_path_isBinary[find_abname];

			if(is_bin) m_parent.m_caching_assetbundle[find_abname] = ab;
			else
			{
				const string PATCH_DELIMITTER = "patch/";
				int idx = p.LastIndexOf(PATCH_DELIMITTER);
				int interval = PATCH_DELIMITTER.Length;
				if(idx > 0) {
					string key =  p.Substring(idx + interval);
					m_parent.m_caching_assetbundle[key] = ab;//key=パス , value=AssetBundle
				}
			}

			m_target = ab.mainAsset;
			ab.Unload(false);
			post();

			return true;
		}

		/// <summary>
		/// `Path.GetFileName` of PATCH_LOCATION + the effects bundle name is that name, which is
		/// the key `ef_poststart` checks first on later calls.
		/// </summary>
		bool createAndEfAssetBundleComplete(string p) {
			AssetBundle ab = createCompleteBunle(p);
			if(ab == null) return false;

			string find_req_abname = Path.GetFileName(p);
			m_parent.m_caching_assetbundle[find_req_abname] = ab;

			m_target = m_parent.LoadAsset(ab, m_resource_type, m_parent.getFileName(m_path));
			post();

			return true;
		}

		/// <summary>
		/// Finishes every load path: it falls back to Resources, stores the object, applies the
		/// texture budget and runs the callbacks.
		/// </summary>
		public void post() {
			if( m_target == null ) m_target = m_parent.loadResource(m_path);

			if( m_target != null ) {
				// `isCache` requests go to the resident cache, which only `clearAllCache` empties.
				// Others go to the cached dictionary, which `clearCache` and the texture budget
				// empty.
				if( m_is_cache ) m_parent.m_resident_resources[ m_path ] = m_target;
				else m_parent.m_cached_resources[ m_path ] = m_target;

				// Texture sizes come from `Profiler.GetRuntimeMemorySize` and are summed. At
				// 15*1024*1024 = 15728640 bytes, every tracked path is evicted from the cached
				// dictionary. For example, three 6 MB textures reach 18 MB on the third add, so
				// all three are dropped, including the one just loaded, though the callbacks still
				// receive it.
				if( m_resource_type == AssetBundleDef.RESOURCE_TYPE.Texture ) {
					m_parent.m_tex_cache.Add( m_path, Profiler.GetRuntimeMemorySize( m_target ) );
					if( m_parent.m_tex_cache.cache_size >= 15 * 1024 * 1024 ) {
						LogWarning( "RESOURCE_TYPE.Texture_cache_size: " + string.Format( "{0:n1}MB", m_parent.m_tex_cache.cache_size / 1048576f ) );
						LogWarning( "RESOURCE_TYPE.Texture_clear_cache!!" );
						List<string> remove_keys = new List<string>();
						for( int i = 0, max = m_parent.m_tex_cache.Count(); i < max; ++i ){
							string path = m_parent.m_tex_cache.getCacheInfo(i).name;
							if( m_parent.m_cached_resources.ContainsKey( path ) ) {
								m_parent.m_cached_resources.Remove( path );
							}
						}
						m_parent.m_tex_cache.Clear();
						Resources.UnloadUnusedAssets();
					}
				}

				Log("### LoadRequest Callback\u3000:  complete --- totale_alloc: " + Profiler.GetTotalAllocatedMemory()/1048576 + " MB --- " +  m_path + " --- " + m_target);
			}
			
			if( m_callback != null && m_callback.Count > 0 ){
				// Copies the callbacks first so a callback that adds to or clears `m_callback`
				// does not disturb the loop. For queued requests, `LoadComplete` is one of these
				// callbacks and runs after the user's own.
				Target[] temp_callback_array = new Target[m_callback.Count];
				m_callback.CopyTo(temp_callback_array);

				for(int i = 0; i < temp_callback_array.Length; ++i){
					try {
						Target one_callback = temp_callback_array[i];
						if(one_callback == null) continue;
						if(one_callback.m_weak_ref.Target != null) {
							if(one_callback.m_weak_ref.IsAlive) {
								if(one_callback.m_callback != null) one_callback.m_callback(m_target, m_path);
							} else {
								one_callback.m_callback = null;
							}
						} else {
							// Targets registered with null have no liveness to check, so their
							// delegate is called directly.
							if(one_callback.m_callback != null) one_callback.m_callback(m_target, m_path);
						}
					}catch(Exception e) {
						// An exception is logged per callback so the remaining callbacks still
						// run.
						Dbg.LogError("Loaer post exception path: " + m_path + " --- " + e);
					}
				}
				m_callback.Clear();
				m_callback = null;
				temp_callback_array = null;
			}
		}

		/// <summary>
		/// With no object, clears every callback and frees the queue slot at once through
		/// `LoadComplete`. The flag stops `alComplete` and the bundle coroutine from delivering.
		/// With an object, only its matching Target is silenced and the flag goes back to false so
		/// the load finishes for the others; when no Target matches, the flag stays set.
		/// </summary>
		public void disableTarget(object _weak_object = null)
		{
			m_disable_target = true;
			if(_weak_object == null)
			{
				foreach(var one_callback in this.callback)
				{ 
					one_callback.m_callback = null;
				}
				Loader.LogWarning( System.Reflection.MethodInfo.GetCurrentMethod().Name + " --- immediate_remove", true );
				m_parent.LoadComplete(null, this.path);
			}
			else
			{	
				Target target;
				if(Contain(_weak_object, out target))
				{
					target.m_callback = null;
					m_disable_target = false;
				}
			}
		}
	}

	/// <summary>
	/// Tracks loaded texture paths in insertion order with a running byte total. `Remove` drops the
	/// oldest entry, and `getCacheSize` rebuilds the total from the list.
	/// </summary>
	public class TextureCache{
		public class CacheInfo {
			public CacheInfo( string _name , int _size ) {
				name = _name;
				size = _size;
			}
			public string name;
			public int size;
		}

		private List<CacheInfo> m_Infos = new List<CacheInfo>();
		public int cache_size{ get{ return m_cache_size; } }
		private int m_cache_size;

		public TextureCache() {
		}

		public TextureCache.CacheInfo getCacheInfo( int _index ) {
			if( m_Infos == null ) return null;
			if( _index < 0 || m_Infos.Count <= _index ) return null;
			return m_Infos[_index];
		}
		public TextureCache.CacheInfo getCacheInfo( string _Name ) {
			CacheInfo info = null;
			foreach( var m in m_Infos ) {
				if( m.name.CompareTo( _Name ) == 0 ) {
					info = m;
					break;
				}
			}
			return info;
		}

		public int getCacheSize() {
			int cache_infos = 0;
			foreach( var m in m_Infos ) {
				cache_infos += m.size;
			}
			m_cache_size = cache_infos;
			return m_cache_size;
		}
		public void Add( string _name, int _size ) {
			m_Infos.Add( new CacheInfo( _name, _size ) );
			m_cache_size += _size;
		}
		public void Remove() {
			m_cache_size -= m_Infos[0].size;
			m_Infos.RemoveAt(0);
		}
		public void Clear() {
			m_Infos.Clear();
			m_cache_size = 0;
		}
		public int Count() {
			if( m_Infos == null ) return 0;
			return m_Infos.Count;
		}
	};

#region Constants

	/// <summary>
	/// Matched against exception messages to set `m_is_disk_full`, which chooses the error text
	/// shown by `Update`.
	/// </summary>
	private const string DISK_FULL_STR					= "Disk full.";
							
#endregion

#region Fields

	// リソース制御定数
	private static bool FILE_LOG_OUTPUT					= false;
	private static bool USE_TABLE_CRC					= true;
	private static bool USE_PATCH_ENCODE				= true;

	// リソースパス定数
	private static string ASSET_BUNDLE_LOCATION			= string.Empty;
	private static string DATA_LOCATION					= "Master/data";
	private static string PATCH_LIST_PATH				= "Master/tables/patch.txt";//index ファイルを抜いたもの。
	//参照Cacheファイル名
	public static string PATCH_LOCATION					= Application.persistentDataPath + "/patch/";
	/// <summary>
	/// Each line reads "name,version,encode,pack" and the file ends with "###". The .bak copies are
	/// refreshed only after both tables are written successfully.
	/// </summary>
	private static string LOCAL_VER_PATH				= PATCH_LOCATION + "version.txt";
	private static string LOCAL_VER_BAK_PATH			= PATCH_LOCATION + "version.bak";

	/// <summary>
	/// Lists "$bundle" lines, each followed by the resource paths in that bundle, ending with
	/// "###".
	/// </summary>
	private static string AB_TABLE_PATH					= PATCH_LOCATION + "ab_table.dat";
	private static string AB_TABLE_BAK_PATH				= PATCH_LOCATION + "ab_table.bak";

	public event System.Action<string> m_install_error_callback;

	// ロードフラグ
	private bool m_is_error_reset						= false;
	private bool m_is_init								= false;
	private bool m_is_all_complete						= false;
	/// <summary>
	/// Set by failed table writes and installs. `Update` handles it on the next frame, and
	/// `writeTableText` refuses to write while it is set.
	/// </summary>
	private bool m_is_last_patch_error					= false;

	public bool m_is_install_error						= false;
	private bool m_is_disk_full							= false;

	// リソース管理テーブル
	private Dictionary<string, string> m_path_assetbundles;//リソースパス　→　assetbundle名
	private Dictionary<string, UnityEngine.Object> m_cached_resources;
	private Dictionary<string, UnityEngine.Object> m_resident_resources;
	private Dictionary<string, AssetBundle> m_resident_assetbundle;//assetbundle名　→　バイナリ
	/// <summary>
	/// In practice the keys are bundle names for combined bundles, the effects bundle's file name,
	/// or the relative path after "patch/" for separate bundle files.
	/// </summary>
	private Dictionary<string, AssetBundle> m_caching_assetbundle;//リソースパス　→　バイナリ
	private Dictionary<string, List<string>> m_assetbundle_paths;//assetbundle名　→　リソースパス
	private Dictionary<string, Loader.PatchInfo> m_patch_infolist;//パッチリスト
	/// <summary>
	/// Both flag tables are keyed by the bundle file name as written in version.txt.
	/// `CheckAssetBundleEncode` maps a resource path to its bundle before looking here.
	/// </summary>
	private Dictionary<string, bool> m_path_isEncode;//リソースパス　→　暗号化しているかどうか
	private Dictionary<string, bool> m_path_isBinary;//リソースパス　→　連結しているかどうか
	private DownLoadState m_patch_download_state		= DownLoadState.None;
	private DownLoadState m_file_install_state			= DownLoadState.None;
	/// <summary>
	/// Counts patch files still outstanding. `setupPatchRequest` adds one per queued file and each
	/// download callback removes one. Reaching zero sets `m_isWaiting`, which ends `isLoading`.
	/// </summary>
	public int m_req_count								= 0;
	public int m_total_count							= 0;

	// パッチ処理
	private DownLoadState m_down_exec_state				= DownLoadState.None;
	private bool m_isComplete							= false;
	private string m_patch_list_str;
	//外で参照しないように注意
	private Dictionary< PATCH_NUMBER, Dictionary<string, PatchInfo> > m_patch_cache		= null;
	private List<CriFsRequest> m_cues 					= null;
	
	// 固有処理制御系
	private bool m_is_initialized 						= false;
	
	private List<Loader.AssetBundleRunnningRequest> m_assetbundle_running_requests					= new List<AssetBundleRunnningRequest>();
	private bool m_isWaiting = true;
	private List<LoadRequest> m_load_request								= new List<LoadRequest>();
	/// <summary>
	/// Holds the async load queue. The first three entries start at once and the rest stay Stop
	/// until `LoadComplete`.
	/// </summary>
	private List<LoadRequest> m_running_requests							= new List<LoadRequest>();
	
	private Dictionary<string, int> m_versions								= null;
	/// <summary>
	/// Extensions in this list stay part of the registered name. Both `getFileName` and
	/// `omitExtention` keep them and strip all other extensions, so "a/b.json" stays while
	/// "a/b.png" becomes "a/b".
	/// </summary>
	private string[] m_omit_pathes											= { ".cfg", ".exp", ".json", ".mtn", ".moc", AssetBundleDef.CSVTABLE_EXTENSION };//拡張子なしで検索して欲しい登録名
	private TextureCache m_tex_cache										= new TextureCache();
	
	onRequestCount onReqeustCount											= null;

	/// <summary>
	/// The match is case-insensitive. Group 2 captures each folder after "resources/". For
	/// "Assets/Resources/ui/icons/star.png" it captures "ui/" and "icons/", which `loadResource`
	/// joins into "ui/icons/star.png".
	/// </summary>
	static private Regex check_resouce_path 								= new Regex(@".*(resources\/)([\w\s]+\/)*([\w\s]+)(\.[\w\d]+)?", RegexOptions.IgnoreCase);
	private static Loader m_instance 										= null;
	
	// Force Resourcesロード対象フォルダ群
	private string[] force_resources_mask = {
		// プレハブ系ロード対象プレフィックス群
		"03_UI_Assets/Dbg",
		"03_UI_Assets/Font",
		"03_UI_Assets/Cmn/Cmn_Belt",
		"03_UI_Assets/Cmn/Cmn_Connect",
		"03_UI_Assets/Cmn/Cmn_DownloadBar",
		"03_UI_Assets/Cmn/Cmn_Window01",
		"03_UI_Assets/Cmn/Cmn_Window02",
		"03_UI_Assets/Cmn/Cmn_WindowWebView",
		"03_UI_Assets/Loading/Loading_Load01",
	};

	// Force Effect  Resourcesロード対象フォルダ群
	private string[] force_effect_resource = {
		"ef_Cmn_Button",
		"ef_Cmn_Slide",
		"ef_Cmn_Tap",
	};

	#endregion Fields

#region Properties

	//===================================================================
	/// <summary>
	/// 通知プロパティ
	/// </summary>
	//===================================================================
	public string media_location{
	set{
			string head = string.Empty;

			// `head` is empty, so every assignment sets the base to "Android/AssetBundles/". Until
			// then the base is empty and patch URLs start at "Master/".
			ASSET_BUNDLE_LOCATION = Path.Combine(head, "Android/AssetBundles/");
		}
	}

	/// <summary>
	/// Maps a resource path to the bundle it belongs to, or maps any path containing the effects
	/// bundle name to that name. It then drops that bundle's version and rewrites the tables, so
	/// the next patch round downloads the bundle again. For example, "ui/icon" in bundle "ui_pack"
	/// removes "ui_pack".
	/// </summary>
	public void removeVersionInfo(string path) {

		string removeAssetbundlename = path;
		const string NOT_AB_PREFIX_NAME = "04_Effect_Assets";
		//シーンリソース内に含まれるバイナリかどうかをリストから判定
		if(m_path_assetbundles != null && m_path_assetbundles.ContainsKey(path)) {

			//ここに来たら複数存在するアセットバンドル内に入っているリソースだと考えられる
			//共有している場所に一緒に含まれているリソースだと考えられるので、共有アセットバンドル名に変更して再度確認
			
			removeAssetbundlename = m_path_assetbundles[path];

		} else if(removeAssetbundlename.Contains(NOT_AB_PREFIX_NAME)) {
			removeAssetbundlename = "04_Effect_Assets";
		}

		if(m_versions.ContainsKey(removeAssetbundlename))
		{
			m_versions.Remove(removeAssetbundlename);
			writeTableText();
			UnityEngine.Debug.LogError("Remove Version: " + removeAssetbundlename);
		}
	}

	//-------------------------------------
	/// <summary>
	/// 一次、コールバック待ち処理の検出
	/// </summary>
	//-------------------------------------
	public bool isCallbackWait {
		get {
			// True while a patch round is running or any async load is queued.
			return isLoading || isWaitRequest;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 一次リクエスト中プロパティ
	/// </summary>
	//--------------------------------------------------
	public bool isLoading {
		get {
			// `m_isWaiting` goes false when the patch list download starts and back to true when
			// the outstanding count hits zero or an error resets the round.
			return m_req_count > 0 || !m_isWaiting;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 二次リクエスト状況プロパティ
	/// </summary>
	//--------------------------------------------------
	public bool isWaitRequest {
		get {
			// Only `getFileAsync` requests enter this list; synchronous loads never appear here.
			return (m_running_requests != null) ? (m_running_requests.Count > 0) : false;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 初回起動判定プロパティ
	/// </summary>
	//--------------------------------------------------
	public bool isFirstLaunched {
		get {
			return m_is_all_complete;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 差分取得 エラーステート判定プロパティ
	/// </summary>
	//--------------------------------------------------
	public bool isDownloadError {
		get {
			return m_file_install_state == DownLoadState.Error;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 差分取得定義情報プロパティ
	/// </summary>
	public Dictionary<PATCH_NUMBER, Dictionary<string, PatchInfo>> patchInfoDictionary {
		get {
			return m_patch_cache;
		}
	}

	public bool IsInstallError {
		get
		{
			return m_is_install_error;
		}
		set
		{
			m_is_install_error = value;
		}
	}

	public Dictionary<string, List<string>> assetBundlePaths {
		get {
			return m_assetbundle_paths;
		}
	}

	public Dictionary<string, string> PathToAssetBundleDict {
		get {
			return m_path_assetbundles;
		}
	}

	public Dictionary<string, bool> IsPathEncodeDict{
		get
		{
			return m_path_isEncode;
		}
	}

	public Dictionary<string, bool> IsPathBinaryDict{
		get
		{
			return m_path_isBinary;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 初回起動判定プロパティ
	/// </summary>
	//--------------------------------------------------
	public bool IsInitializationComplete {
		get {
			return m_is_initialized;
		}
	}

	#endregion	// Properties

#region Functions

	#region Constructor

	public Loader(){
	}

	#endregion

	public Dictionary<string, int> m_version_table
	{
		get{ return m_versions; }
	}
	/// <summary>
	/// Clears all three tables first, so a missing file leaves them empty. A malformed number
	/// throws and is reported as false. The result is true only when the last line read is "###":
	/// that line splits into one field, is skipped as a row, but leaves `vers[0]` set. Blank lines
	/// do not change `vers`, and an empty file leaves it null.
	/// </summary>
	private bool _read_version_list(string path)
	{
		if(m_versions == null) m_versions = new Dictionary<string, int>();
		m_versions.Clear();
		
		if(m_path_isEncode == null) m_path_isEncode = new Dictionary<string, bool>();
		m_path_isEncode.Clear();
		
		if(m_path_isBinary == null) m_path_isBinary = new Dictionary<string, bool>();
		m_path_isBinary.Clear();
		
		if(!File.Exists(path))
		{
			LogWarning("Not Found Version table :" + path);
			return false;
		}
		
		bool ret = true;
		string buf = null;
		string[] vers = null;

		try
		{
			using(StreamReader sr = File.OpenText(path))
			{
				while((buf = sr.ReadLine()) != null)
				{
					if(buf.Length <= 0) continue;

					vers = buf.Split( ',');
					if(vers.Length < 2) continue;
					m_versions[vers[0]] = int.Parse( vers[1] );
					if(vers.Length > 2) m_path_isEncode[ vers[0] ] = int.Parse(vers[2]) == 1;
					if(vers.Length > 3) m_path_isBinary[ vers[0] ] = int.Parse(vers[3]) == 1;
				}
				if(vers == null){
					ret = false;
				}else if(vers[0].CompareTo("###") != 0){
					ret = false;
				}

				sr.Close();
			}
		}
		catch (System.Exception e)
		{
			LogError("read_version_list failed: " + e.Message);
			return false;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Every key in `m_versions` must also be in both flag tables. A missing key throws inside the
	/// try and is handled like a write failure, which sets the install-error flags.
	/// </summary>
	private bool _write_version_list(string path)
	{
		if(m_versions == null || m_versions.Count == 0)
		{
			LogWarning("m_versions is NULL");
			return false;
		}
		
		try
		{
			List<string> strs = new List<string>();
			int version; 
			int encode;
			int pack; 
			foreach(string key in m_versions.Keys) {
				version = m_versions[key];
				encode = m_path_isEncode[key] == true ? 1 : 0;
				pack = m_path_isBinary[key] == true ? 1 : 0;
				strs.Add( key + "," + version.ToString() + "," + encode.ToString() + "," + pack.ToString() );
			}
			strs.Add("###");
			File.WriteAllLines(path, strs.ToArray());
			strs = null;
		}
		catch (System.Exception e)
		{
			LogError("Version Write Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL_STR)) {
				m_is_disk_full = true;
			}
            m_is_last_patch_error = true;

            m_is_install_error = true;

			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Produces the key used for versions and install file names. For example
	/// "Master/data/ui_pack.unity3d" gives "ui_pack", "x/y.json" gives "y.json", and a name with no
	/// extension gives its plain file name.
	/// </summary>
	private string getFileName(string name)
	{
		string ext = Path.GetExtension(name);
		if(string.IsNullOrEmpty(ext)) {
			return Path.GetFileName(name);
			
		} else {
		
			string removeFile = null;
			if(Array.IndexOf(m_omit_pathes, ext) >= 0) { 
				removeFile = Path.GetFileName(name);
				
			} else {
				removeFile = Path.GetFileNameWithoutExtension(name);
			}
			return removeFile;
		}
	}
	#region Methods

	//--------------------------------------------------
	/// <summary>
	/// Loaderの実体を取得
	/// </summary>
	/// <returns>Loader</returns>
	//--------------------------------------------------
	public static Loader getInstance()
	{
		// `m_instance` is assigned before `initialize` runs, so the `getInstance` call inside
		// `initialize` does not recurse. After `finalize` sets it to null, the next call
		// initializes again and rereads the tables.
		if(m_instance == null )
		{
			m_instance = ServiceLocator<Loader>.Instance;
			m_instance.initialize();
		}

		return m_instance;
	}

	//--------------------------------------------------
	/// <summary>
	/// 定期通知処理
	/// </summary>
	//--------------------------------------------------
	public void Update()
	{
		// A failed install releases DownloadMgr, fires the error event once and drops it, resets
		// the download state, and opens a dialog worded for a full disk or a general failure.
		// `finally` always finalizes. Because the error flag is cleared only after `finalize`, the
		// `writeTableText` reached through `quit_save_table` returns early, so the tables from the
		// failed round are not saved.
		if(m_is_last_patch_error)
		{
			try
			{
				UnityEngine.Debug.LogWarning("Install Failed --- Start");
				DownloadMgr dm = TSingleton<DownloadMgr>.Instance;
				if( dm != null ) {
					UnityEngine.Debug.LogWarning("Install Failed --- DownloadMgr Release");
					dm.release();
				}

				if( m_install_error_callback != null )
				{
					m_install_error_callback("patch_install_failed !!");
					m_install_error_callback = null;
				}
				refleshDwondloadState();
				
				string fmt = string.Empty;
				if(m_is_disk_full) {
					fmt = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 3));
				} else {
					fmt = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 2));
				}
				StartCoroutine(this.openErrorDialog(fmt));

            }
			catch(Exception e)
			{
				UnityEngine.Debug.LogError(e.Message + ": " + System.Reflection.MethodInfo.GetCurrentMethod().Name);
			}
			finally
			{
				finalize();
				m_is_last_patch_error = false;
				m_is_disk_full = false;
			}
		}

		// Error states are cleared here one frame after they are raised. `refleshDwondloadState`
		// depends on this by setting Error together with this flag.
		if( m_is_error_reset ) {
			m_is_error_reset = false;
			if( m_file_install_state == DownLoadState.Error ) {
				m_file_install_state = DownLoadState.None;
			}
			if( m_patch_download_state == DownLoadState.Error ) {
				m_patch_download_state = DownLoadState.None;
			}
			if( m_down_exec_state == DownLoadState.Error ) {
				m_down_exec_state = DownLoadState.None;
			}
		}
	}

	public static void deleteLocalCache()
	{
		if(Directory.Exists(PATCH_LOCATION))
		{
			// Removes the whole patch directory, tables and backups included. The in-memory maps
			// are left as they are.
			Directory. Delete(PATCH_LOCATION, true);
		}
	}

	//-------------------------------------
	/// <summary>
	/// Inits this instance.
	/// </summary>
	//-------------------------------------
	public bool initialize() {

		// Running it more than once has no further effect, because of `m_is_initialized`. It
		// creates the patch directory and the caches, then loads the tables. An exception leaves
		// the loader marked uninitialized and returns false.
		try
		{
			if(m_instance == null)
			{
				m_instance = getInstance();
			}

			if(m_is_initialized) return true;

			if(m_load_request == null)
				m_load_request												= new List<LoadRequest>();

			if(!Directory.Exists(PATCH_LOCATION))Directory.CreateDirectory(PATCH_LOCATION);

			if(m_cached_resources == null) 	
				m_cached_resources	= new Dictionary<string, UnityEngine.Object>();
			if(m_resident_resources == null) 	
				m_resident_resources	= new Dictionary<string, UnityEngine.Object>();
			if(m_resident_assetbundle == null) 	
				m_resident_assetbundle	= new Dictionary<string, AssetBundle>();
			if(m_caching_assetbundle == null) 	
				m_caching_assetbundle	= new Dictionary<string, AssetBundle>();
			if(m_patch_cache == null)
				m_patch_cache	= new Dictionary<Loader.PATCH_NUMBER, Dictionary<string, PatchInfo>>();

			if( m_patch_list_str == null )
				m_patch_list_str				= string.Empty;

			if(m_cues == null)
				m_cues						= new List<CriFsRequest>();

			m_is_all_complete					= false;
			m_is_last_patch_error				= false;
			m_is_disk_full						= false;
			if(m_patch_infolist == null)
				m_patch_infolist = new Dictionary<string, Loader.PatchInfo>();
			readTableText();

			m_is_initialized					= true;

		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Loader Initialize Failed !!  " + e.Message);
			m_is_initialized					= false;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Resets all three download states without touching counters or flags.
	/// </summary>
	public void _error_rest() {
		m_patch_download_state					= DownLoadState.None;
		m_down_exec_state						= DownLoadState.None;
		m_file_install_state					= DownLoadState.None;
	}

	public bool writeTableText() {
		bool ret								= false;
		if(m_is_last_patch_error)return false;

		try
		{
			if(!Directory.Exists(PATCH_LOCATION))Directory.CreateDirectory(PATCH_LOCATION);
			// `&&` short-circuits, so the version list is written only after the ab table
			// succeeds. The backups are copied only when both succeed, which keeps the .bak pair
			// from a single successful write.
			if(_write_ab_table(AB_TABLE_PATH) && _write_version_list(LOCAL_VER_PATH)) ret = true;

			//Backup生成
			if(ret)
			{
				System.IO.File.Copy(AB_TABLE_PATH , AB_TABLE_BAK_PATH, true);
				System.IO.File.Copy(LOCAL_VER_PATH, LOCAL_VER_BAK_PATH, true);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("writeTableText Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL_STR)) {
				m_is_disk_full = true;
			}
            m_is_last_patch_error = true;

            m_is_install_error = true;

			return false;
		}
		return ret;
	}

	public bool readTableText() {
		bool ret							= true;

		// Both files are read even if the first fails. Each read clears its own tables first, so a
		// retry from backups replaces any partial data.
		if(!_read_ab_table(AB_TABLE_PATH)) {
			ret = false;
		}
		if(!_read_version_list(LOCAL_VER_PATH)) {
			ret = false;
		}

		//Table Read失敗/バージョン情報の食い違いはbackupで復帰
		if(!ret) {
			Dbg.LogWarning("Start Backup Table Read: ");
			// The backup version list is read only if the backup ab table reads cleanly. If either
			// is missing or invalid, `eraseVersions` runs, and with no versions left the next
			// `setupPatchRequest` queues every listed file.
			if(System.IO.File.Exists(AB_TABLE_BAK_PATH) && _read_ab_table(AB_TABLE_BAK_PATH))
			{
				if(System.IO.File.Exists(LOCAL_VER_BAK_PATH) && _read_version_list(LOCAL_VER_BAK_PATH))
				{
					ret = true;
				}
			}

			if(ret)
			{
				try
				{
					// A good backup pair is copied over the main files so the next start reads
					// them directly.
					System.IO.File.Copy(AB_TABLE_BAK_PATH , AB_TABLE_PATH, true);
					System.IO.File.Copy(LOCAL_VER_BAK_PATH, LOCAL_VER_PATH, true);
				}
				catch(System.Exception e)
				{
					Dbg.LogError("Failed Remake Tables from Backup : " + e.Message);
					eraseVersions();
					return false;
				}
			}
			else
			{
				eraseVersions();
			}
		}

		return ret;
	}

	public void eraseVersions(){
		// Drops the completion marker and the intro step from PlayerPrefs along with the version
		// files. The ab table file is kept.
		UnityEngine.PlayerPrefs.DeleteKey(AES2.EncryptRJ256("init_dl_complete"));
		UnityEngine.PlayerPrefs.DeleteKey("intro_main_step");
		if(m_versions != null){
			m_versions.Clear();
		}
		if(System.IO.File.Exists(LOCAL_VER_PATH))
		{
			LogWarning("LOCAL_VER_PATH Delete --- ");
			System.IO.File.Delete(LOCAL_VER_PATH);
		}
		if(System.IO.File.Exists(LOCAL_VER_BAK_PATH))
		{
			LogWarning("LOCAL_VER_BAK_PATH Delete --- ");
			System.IO.File.Delete(LOCAL_VER_BAK_PATH);
		}
	}

	/// <summary>
	/// Marks the file install as Error, which `Update` turns back to None on the next frame via
	/// `m_is_error_reset`. It also zeroes the counters and sets `m_isWaiting`, so `isLoading`
	/// reports false.
	/// </summary>
	public void refleshDwondloadState() {
		m_file_install_state = DownLoadState.Error;
		m_patch_download_state = DownLoadState.None;
		m_is_error_reset = true;
		m_patch_list_str = string.Empty;
		m_req_count = 0;
		m_total_count = 0;
		m_isWaiting = true;
		clearFsRequestAll();
		
	}

	public void quit_save_table()
	{
		scene.SimpleSceneMgr ssm = TSingleton<scene.SimpleSceneMgr>.Instance;
		if(TSingleton<scene.SimpleSceneMgr>.Instance != null)
		{
			// Saves the tables only while the scene manager is loading or the initial download is
			// not yet marked complete in PlayerPrefs.
			if(ssm.m_state == Def.STATE.LOADING || PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete")) != 1)
			{
				Dbg.Log("write_table from quit_save");
				writeTableText();
			}
		}
	}

	//-------------------------------------
	/// <summary>
	/// Finalize this instance.
	/// </summary>
	//-------------------------------------
	public void finalize() {
		// Saves the tables first. The `finally` block releases every table, cache and bundle even
		// if saving throws, and clears `m_instance` so the next `getInstance` rebuilds the loader.
		if(!m_is_initialized) {
			Dbg.Log("Loader finalize already !!");
			return;
		}

		UnityEngine.Debug.Log("Loader finalize start !!");
		try
		{
			quit_save_table();
		}
		finally
		{
			if(m_path_assetbundles != null) {
				m_path_assetbundles.Clear();
				m_path_assetbundles = null;
			}
			if(m_assetbundle_paths != null) {
				m_assetbundle_paths.Clear();
				m_assetbundle_paths = null;
			}
			if(m_patch_infolist != null) {
				m_patch_infolist.Clear();
				m_patch_infolist = null;
			}
			if(m_load_request != null) {
				m_load_request.Clear();
				m_load_request = null;
			}
			if(m_patch_cache != null) {
				foreach(PATCH_NUMBER pn in m_patch_cache.Keys) {
					m_patch_cache[pn].Clear();
				}
				m_patch_cache.Clear();
				m_patch_cache = null;
			}
			if(!string.IsNullOrEmpty(m_patch_list_str)) {
				m_patch_list_str = string.Empty;
			}
			clearRemainAsssetbundle();
			clearAllCache();
			
			clearFsRequestAll();

			m_is_initialized						= false;
			m_instance							= null;
			m_isWaiting = true;
			m_patch_download_state = DownLoadState.None;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 差分ファイルをロードしてくるMethod
	/// </summary>
	//--------------------------------------------------
	public void download_Patch(PATCH_NUMBER _patch_ver = PATCH_NUMBER.ALL, onRequestCount callback = null) {

		// When the settings turn patching off, the round is reported complete at once. A request
		// made while a round is running is ignored, and the callback passed with it is not stored.
		if( !TSingleton<SettingsMgr>.Instance.settings.download_patch ) {
			this.m_is_all_complete = true;
			return;
		}

		if( isLoading ) {
			LogWarning( " illegal patch request: " + _patch_ver + "  req_ct: " + m_req_count +"  is_down: " + m_isWaiting );

			return;
		}

		onReqeustCount = callback;

		string path = ASSET_BUNDLE_LOCATION + PATCH_LIST_PATH;

		requestPatchList(path, _patch_ver);
	}

	//--------------------------------------------------
	/// <summary>
	/// 一次パッチリストをロードしてくるMethod
	/// </summary>
	//--------------------------------------------------
	private void requestPatchList( string _url, PATCH_NUMBER _patch_ver ) {
		// Only the requested priority's queue is reset; the queues for other priorities stay, so
		// `setupPatchRequest` can compare against them.
		if( m_patch_infolist == null ) m_patch_infolist	= new Dictionary<string, Loader.PatchInfo>();
		m_patch_infolist.Clear();
		if(!m_patch_cache.ContainsKey(_patch_ver)) m_patch_cache[_patch_ver] = new Dictionary<string, PatchInfo>();
		m_patch_cache[_patch_ver].Clear();
		m_file_install_state = DownLoadState.None;
		

		_downloadPatchList( _url, _patch_ver );
	}

	//--------------------------------------------------
	/// <summary>
	/// 二次パッチリストをロードしてくるMethod
	/// </summary>
	//--------------------------------------------------
	private void _downloadPatchList( string _path, PATCH_NUMBER _ver) {
		
		// After a successful fetch the list text is reused: a later round skips the download and
		// goes straight to `requestPatch`. On failure the state returns to None so the list can be
		// fetched again.
		if(m_patch_download_state == DownLoadState.Busy || m_file_install_state == DownLoadState.Stop) { 
			return;
		}

		m_isWaiting = false;

		if( m_patch_download_state != DownLoadState.Done ) {
			m_patch_download_state = DownLoadState.Busy;

			var  request					= new DownloadMgr.LoadOnMemoryRequest();
			request.request_path			= _path;
			request.load_end_callback		= (DownloadMgr.LoadOnMemoryRequest req)=>
			{
				string str = req.GetStringData();
				if(!string.IsNullOrEmpty(str)) {
					Log("[patch_table_file] Download Success : " + _path);
					m_patch_list_str		= str;
					m_patch_download_state	= DownLoadState.Done;
					requestPatch(_ver);
				} else {
					UnityEngine.Debug.LogError("[patch_table_file] Download Failed.    (url=" + _path + ")");
					m_file_install_state	= DownLoadState.Error;
					m_patch_download_state	= DownLoadState.None;
					m_is_error_reset		= true;

					m_isWaiting				= true;
					m_patch_list_str = string.Empty;
					return;
				}
			};
			TSingleton<DownloadMgr>.Instance.addLoadRequest( request );
			TSingleton<DownloadMgr>.Instance.startRequests( null );
		} else {
			requestPatch(_ver);
		}
	}

	/// <summary>
	/// Columns are name, version, keep, crc, encode, then optional pack, priority and header, and
	/// rows with fewer than five are skipped. For example "ui_pack.unity3d,12,0,5,1,1,0,1" under
	/// ZERO has priority 0, so it is kept. It is stored under ASSET_BUNDLE_LOCATION +
	/// "Master/data/ui_pack.unity3d" and queued when the stored version for "ui_pack" is missing or
	/// below 12.
	/// </summary>
	private void setupPatchRequest( PATCH_NUMBER patch_ver) {
		
		PatchInfo info = null;
		// ダウンロードリストを更新
		var list = new List<string>();
		char[] delimiter = { '\n', '\r' };
		string[] lines = m_patch_list_str.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
		foreach(var str in lines)
		{
			if(str.Length <= 0) continue;
			string[] tokens = str.Split(',');
			if(tokens.Length < 5) continue;
			info = new PatchInfo();
			if(tokens.Length > 1) info.ver = int.Parse(tokens[1]);//ファイルリストに書かれているverが高ければ対象とする。
			if(tokens.Length > 2) info.keep = int.Parse(tokens[2]) > 0;
			if(tokens.Length > 3) info.crc = ulong.Parse(tokens[3]);
			if(tokens.Length > 4) info.encode = int.Parse(tokens[4]) > 0;
			if(tokens.Length > 5) info.pack = int.Parse(tokens[5]) > 0;
			if(tokens.Length > 6) info.dl_priority = int.Parse(tokens[6]);
			if(info.dl_priority > (int)patch_ver)continue;
			if( tokens.Length > 7 ) info.header = int.Parse(tokens[7]) > 0;

			string path = ASSET_BUNDLE_LOCATION + ( Path.Combine(DATA_LOCATION, Path.GetFileName(tokens[0])));

			m_patch_infolist[path] = info;

			string fn = getFileName(path);
			list.Add(fn);

			if( !m_versions.ContainsKey(fn) || info.ver > m_versions[fn]) {
				//他優先度ファイルのキャッシュデータに存在したら除去
				bool new_update = true;
				// If the path is already queued under another priority and this round is not ALL,
				// that other priority's entire queue is dropped. If this round is ALL, or it is
				// the same priority, the file is not queued again.
				if( m_patch_cache.Count > 0 ){
					foreach(PATCH_NUMBER key in m_patch_cache.Keys) {
						if(m_patch_cache[key].ContainsKey(path)) {
							if(key != patch_ver && patch_ver != PATCH_NUMBER.ALL){
								m_patch_cache.Remove(key);
							} else {
								new_update = false;
							}
							break;
						}
					}
				}
				if(new_update) {
					//リストに登録
					m_patch_cache[patch_ver][path] = m_patch_infolist[path];
					m_req_count++;
					m_total_count++;
					Log("Patch : 更新リストに追加されました - " + path, true);
				}
			}
		}
		//パッチリストに消されているので不要なものを削除
		if( m_versions.Count > 0 && patch_ver == PATCH_NUMBER.ALL ) {
			string[] keys = new string[m_versions.Count];
			m_versions.Keys.CopyTo(keys, 0);
			for(var i = 0; i < keys.Length; i++) {
				if(!list.Contains(keys[i])) {
					UnityEngine.Debug.Log("Removed PackFileName: " + keys[i]);
					m_versions.Remove(keys[i]);
					
					if(m_assetbundle_paths.Count <= 0)break;
					if(!m_assetbundle_paths.ContainsKey(keys[i])) continue;
					foreach(string p in m_assetbundle_paths[keys[i]])
					{
						if(m_path_assetbundles.Count <= 0)continue;
						if(!m_path_assetbundles.ContainsKey(p))continue;
						if(m_path_assetbundles[p] != keys[i])continue;

						m_path_assetbundles.Remove(p);
						
						if(isInsidePatchLocation(p) && System.IO.File.Exists(PATCH_LOCATION + p)) 
						{
							System.IO.File.Delete(PATCH_LOCATION + p);
							UnityEngine.Debug.Log ("del: " + PATCH_LOCATION + p);
						}
					}
					m_assetbundle_paths.Remove(keys[i]);
				}
			}
		}

		if( onReqeustCount != null ) {
			// The count callback from `download_Patch` fires once with this round's queue size and
			// is then dropped.
			onReqeustCount(m_patch_cache[patch_ver].Count);
			onReqeustCount = null;
		}
		Log("更新対象ファイル数: " + m_patch_cache[patch_ver].Count, true);
	}

	private void requestPatch(PATCH_NUMBER patch_ver)
	{
		setupPatchRequest( patch_ver );

		// Runs once DownloadMgr reports the round finished or failed. It saves the tables, resets
		// the counters when nothing is outstanding or an error occurred, and forces garbage
		// collection.
		_downloadPatchData( patch_ver, ()=>
		{
			{
				writeTableText();
				if(m_req_count == 0) {
					m_isWaiting = true;
					m_total_count = 0;
				}

				if(m_down_exec_state == DownLoadState.Error
					|| m_file_install_state == DownLoadState.Error) {
					m_is_error_reset = true;
					m_req_count = 0;
					m_total_count = 0;
					m_isWaiting = true;
				}

				_clearGC();
			}
		} );
	}
	//--------------------------------------------------
	/// <summary>
	/// 二次パッチをGameObjectにInstallしてくるMethod
	/// </summary>
	//--------------------------------------------------
	private void _downloadPatchData( PATCH_NUMBER patch_ver, System.Action dl_end_callback = null ) {

		// Queues every file for this priority. Rows marked with a header are downloaded into
		// memory and unpacked here. Other rows are installed by DownloadMgr straight to
		// PATCH_LOCATION + the file name. `Stop` in the file state ends the queuing early.
		if( m_patch_cache[patch_ver].Count > 0 ) {
			foreach( string path in m_patch_cache[patch_ver].Keys ) {

				if( m_file_install_state == DownLoadState.Stop ) {
					break;
				}
				
				if( !m_patch_cache[patch_ver][path].header ) {
					_download_patch_for_NonHeader(path, m_patch_cache[patch_ver][path].ver, m_patch_cache[patch_ver][path].encode, m_patch_cache[patch_ver][path].pack);	
				} else {
					_download_patch_for_all(path, m_patch_cache[patch_ver][path].ver, m_patch_cache[patch_ver][path].encode, m_patch_cache[patch_ver][path].pack);	
				}
			}
		}
		
		// On a download error, this priority's queue is dropped and the end callback still runs,
		// so the tables are saved and the counters reset.
		System.Action<string> error_callback = ( str ) => {
			m_file_install_state	= DownLoadState.Error;
			m_down_exec_state		= DownLoadState.None;

			if( m_patch_cache != null && m_patch_cache.ContainsKey( patch_ver ) )
			{
				m_patch_cache[ patch_ver ].Clear();
				m_patch_cache[ patch_ver ] = null;//clear済みなので確実にいらない
				m_patch_cache.Remove(patch_ver);
			}
			if( dl_end_callback != null )
			{
				dl_end_callback();
			}
		};

		//DownloadMgr存在しない場合はInstall処理することがないのでErrorにFlagたててReturn
		if( TSingleton<DownloadMgr>.Instance == null)
		{
			m_is_error_reset = true;
			error_callback("download_mgr is null");
			return;
		}

		TSingleton<DownloadMgr>.Instance.m_download_error_callback += error_callback;

		TSingleton<DownloadMgr>.Instance.startRequests( 
			() =>{
				// Only an error-free ALL round sets `isFirstLaunched`.
				if(m_file_install_state != DownLoadState.Error && patch_ver == PATCH_NUMBER.ALL) {
					m_is_all_complete = true;
				}
				if( m_patch_cache.ContainsKey( patch_ver ) )
				{
					m_patch_cache[ patch_ver ].Clear();
					m_patch_cache[ patch_ver ] = null;//clear済みなので確実にいらない
					m_patch_cache.Remove(patch_ver);
				}
				if( dl_end_callback != null )
				{
					dl_end_callback();
				}
				else
				{
					writeTableText();
				}
		});
	}

	
	private void _download_patch_for_all(string url, int version, bool encode, bool pack, bool keep = false) {
	//20150709追加、Zipのみならず、全てのバイナリでパッチが複数回書き込みが発生していたため、
	//非同期で処理しているロード中アセットをConsole上で覗いたところCreateAndAbstractで失敗しているアセットが散見されたので、
	//ここでもシングルスレッドで処理を行うようにModify。
		byte[] _buf									= null;
		m_down_exec_state = DownLoadState.Busy;
		var  request = new DownloadMgr.LoadOnMemoryRequest();
		request.request_path = url;
		request.load_end_callback = (DownloadMgr.LoadOnMemoryRequest req) => {
			byte[] buf = req.GetByteData();
			// The counter drops before the data is checked, so a failed download still ends the
			// wait.
			if(--m_req_count == 0) m_isWaiting = true;
			// `&&` binds tighter than `||`, so this counts as success when bytes arrived, or when
			// the error string is empty even with no bytes. Packed files use the indexed format in
			// `installPatch`; the others use the record format in `installPatch2`.
			if( buf != null && buf.Length > 0 || string.IsNullOrEmpty( req.error ) ) {
				m_down_exec_state = DownLoadState.Done;

				Log("download_in_all_patch - " + url);
				_buf						= buf;
				if( pack ) {
					getInstance().StartCoroutine( this.installPatch(_buf, url, version, encode, pack, keep) );
				} else {
					getInstance().StartCoroutine( this.installPatch2(_buf, url, version, encode, pack, keep) );
				}
			} else {
				m_down_exec_state = DownLoadState.Error;
				UnityEngine.Debug.LogError( "Failed to load in all_patch_file.    (url=" + url + ")" );
			}
		};
		TSingleton<DownloadMgr>.Instance.addLoadRequest( request );
	}
	
	/// <summary>
	/// The version and flags are recorded only after DownloadMgr reports an install with no error.
	/// A failure sets `m_is_last_patch_error` and is handled by `Update`.
	/// </summary>
	public void _download_patch_for_NonHeader(string path, int version, bool encode, bool pack, bool keep = false) {
		string url = path;
		string fn = getFileName(url);
		Log("Download start from NonHeader : " + url);
		m_down_exec_state = DownLoadState.Busy;

		DownloadMgr instance = TSingleton<DownloadMgr>.Instance;
		List<DownloadMgr.DownloadRequest> request_list = new List<DownloadMgr.DownloadRequest>();
		
		DownloadMgr.DownloadRequest request = new DownloadMgr.DownloadRequest();
		request.request_path = url;
		request.install_path = PATCH_LOCATION + fn;
		request.install_end_callback = 
			(DownloadMgr.DownloadRequest req) =>
		{
			if(--m_req_count == 0) m_isWaiting = true;

			if(string.IsNullOrEmpty(req.error))
			{
				m_down_exec_state = DownLoadState.Done;
				Log("Completed installation patch ---  " + url);
				
				m_versions[fn] = version;
				m_path_isEncode[fn] = encode;
				m_path_isBinary[fn] = pack;
			}
			else
			{
				m_down_exec_state = DownLoadState.Error;
				m_is_last_patch_error = true;
				LogError ( "error text : " + request.error);
				LogError ( "Failed installation.  (url=" + url + ")");
			}
		};
		TSingleton<DownloadMgr>.Instance.addDownloadRequest( request );
	}
	
	/// <summary>
	/// Layout: bytes 0–3 are an int32, bytes 4–7 are the header length L, and the next L bytes are
	/// a UTF-8 index. The index starts with "[fileindex]" and lists one resource path per line.
	/// Every byte after 8+L is written as PATCH_LOCATION + fn, so with L=40 in a 1000-byte download
	/// the 952-byte payload starts at offset 48.
	/// </summary>
	private IEnumerator installPatch(byte[] data, string url, int version, bool encode, bool pack, bool keep = false) {
		List<byte> dl = null;

		int data_size = 0;
		int length_header = 0;
		string header_str = string.Empty;

		try
		{
			dl = new List<byte>( data );
			data_size = System.BitConverter.ToInt32(dl.GetRange(0, 4).ToArray(), 0);
			length_header = System.BitConverter.ToInt32(dl.GetRange(4, 4).ToArray(), 0);
			header_str = System.Text.Encoding.UTF8.GetString(dl.GetRange(8, length_header).ToArray());
			
			string fn = getFileName(url);

			Log("fn : " + fn);
			Log("ver   : " + data_size);
			Log("size  : " + length_header);
			Log("index : " + header_str);
			
			char[] delimiter = {'\n', '\r'};
			string[] lines = header_str.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);

			if(lines.Length <= 0) {
				LogWarning("Loader : invalid format (a)");
				yield break;
			}

			else if(lines[0] != "[fileindex]") {
				LogWarning("Loader : invalid format (b)");
				yield break;
			}
			else {
				m_versions[fn] = version;
				m_path_isEncode[fn] = encode;
				m_path_isBinary[fn] = pack;

				//前回同じバイナリを登録していたらリストから除外
				if(m_assetbundle_paths.ContainsKey(fn))
				{
					foreach(string f in m_assetbundle_paths[fn])
					{
						if(!m_path_assetbundles.ContainsKey(f))continue;
						if(m_path_assetbundles[f] != fn)continue;
						
						m_path_assetbundles.Remove(f);
					}
				}
				
				m_assetbundle_paths[fn] = new List<string>();
				Log("[" + fn + "] ---- ---- ---- ---- ---- ---- ---- ----");
				int grp_max = lines.Length;
				for(int grp_c = 1; grp_c < grp_max; ++grp_c) {
					if( m_isComplete) {
						Log("split[" + grp_c + "] " + lines[grp_c]);
					}
					string datapath = Path.ChangeExtension(lines[grp_c], null);
					// A leading '/' is removed together with the extension. Without one,
					// `omitExtention` strips the extension instead, so both "/ui/icon.png" and
					// "ui/icon.png" map "ui/icon" to fn.
					if(datapath.IndexOf("/") == 0) {
						lines[grp_c] = datapath.Remove(0, 1);
					}

					m_path_assetbundles[omitExtention(lines[grp_c])] = fn;//登録したらマッピングテーブルに登録
					m_assetbundle_paths[fn].Add(Path.ChangeExtension(lines[grp_c], null));//Index順に登録したらリストに登録
				}
				header_str = null;
				lines = null;

				int len = dl.Count - (length_header + 8);

				var buf2 = dl.GetRange(8 + length_header, len).ToArray();

				if(buf2 != null) {
					try {
						File.WriteAllBytes(PATCH_LOCATION + fn, buf2);
					}catch(System.Exception e) {
						UnityEngine.Debug.LogError("Error : " + e.Message);
						UnityEngine.Debug.LogError("Failed installation. --- " + fn);
						// A failed write removes only the version entry. The next round then
						// queues this bundle again, and the error flag makes `Update` tear the
						// loader down.
						if(m_versions.ContainsKey(fn)) {
							m_versions.Remove(fn);
						}
						if(e.Message.Contains(DISK_FULL_STR)) {
							m_is_disk_full = true;
						}
						m_is_last_patch_error = true;
						yield break;
					}finally {
						if(dl != null) {
							dl.Clear();
							dl = null;
						}
						buf2 = null;
					}
				}

			}
		}
		catch(System.Exception e)
		{
			UnityEngine.Debug.LogError( "Exception url : " + url + " --- " +  e.Message );
			UnityEngine.Debug.LogError( "data len : " + data.Length );

			string fn = getFileName(url);
			if(m_versions.ContainsKey(fn)) {
				m_versions.Remove(fn);
			}
			if(m_path_isEncode.ContainsKey(fn)) {
				m_path_isEncode.Remove(fn);
			}
			if(m_path_isBinary.ContainsKey(fn)) {
				m_path_isBinary.Remove(fn);
			}

			if(e.Message.Contains(DISK_FULL_STR)) {
				m_is_disk_full = true;
			}
			m_is_last_patch_error = true;

			yield break;
		}
		finally
		{
			if(dl != null) {
				dl.Clear();
				dl = null;
			}
		}

		yield break;
	}
	
	/// <summary>
	/// Layout: an int16 record count N, then for each record an int16 name length, the UTF-8
	/// relative path, an int32 data length and the data. For one record "ui/icon.png", 11 bytes
	/// long, the name sits at bytes 4–14 and the data length at 15–18. An earlier error makes this
	/// skip the install entirely.
	/// </summary>
	public IEnumerator installPatch2(byte[] data, string url, int version, bool encode, bool pack, bool keep = false) {
		if( m_is_last_patch_error ) {
			yield break;
		}

		string fn = getFileName(url);
		m_versions[fn] = version;
		m_path_isEncode[fn] = encode;
		m_path_isBinary[fn] = pack;

		//内部でだけ使用しているフラグ
		{
			try
			{
				// Files from the bundle's previous install are deleted only once the initial
				// download has been marked complete in PlayerPrefs.
				if(PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete")) == 1 && m_assetbundle_paths.ContainsKey(fn))
				{
					foreach(var file in m_assetbundle_paths[fn])
					{
						if(!m_path_assetbundles.ContainsKey(file))continue;
						if(m_path_assetbundles[file] != fn)continue;

						m_path_assetbundles.Remove(file);
						if(isInsidePatchLocation(file) && System.IO.File.Exists(PATCH_LOCATION + file)) 
						{
							System.IO.File.Delete(PATCH_LOCATION + file);
							UnityEngine.Debug.Log ("del:: " + PATCH_LOCATION + file);
						}
					}
				}
				m_assetbundle_paths[fn] = new List<string>();

			}
			catch(System.Exception e)
			{
				UnityEngine.Debug.LogError(e.Message + ": Failed installation. : (" + fn + ")");
				if(m_versions.ContainsKey(fn)) m_versions.Remove(fn);
				if(m_path_isEncode.ContainsKey(fn)) m_path_isEncode.Remove(fn);
				if(m_path_isBinary.ContainsKey(fn)) m_path_isBinary.Remove(fn);
				m_is_last_patch_error = true;
				yield break;
			}
		}

		int start_idx = 0;
		short fileNameLength = System.BitConverter.ToInt16( data, start_idx );
		start_idx += 2;

		int fileSize = 0;
		byte[] bytes = null;
		string path = string.Empty;
		for( int idx = 0; idx < fileNameLength; ++idx ) {
			try
			{
				//ファイルパスから作成
				fileSize = System.BitConverter.ToInt16( data, start_idx );
				start_idx += 2;
				
				bytes = new byte[ fileSize ];
				System.Array.Copy( data, start_idx, bytes, 0, fileSize );				
				start_idx += fileSize;

				path = System.Text.Encoding.UTF8.GetString( bytes );
				// Both the raw path and the path without its extension must resolve strictly
				// inside PATCH_LOCATION before anything is created or written.
				if(!isInsidePatchLocation(path)) {
					throw new IOException("Invalid install path: " + path);
				}

				//セーブパスの作成とフォルダの作成
				fileSize = System.BitConverter.ToInt32( data, start_idx );
				start_idx += 4;
				
				bytes = new byte[ fileSize ];
				System.Array.Copy( data, start_idx, bytes, 0, fileSize );
				start_idx += fileSize;

				string save_path = PATCH_LOCATION + path;

				int path_i = save_path.LastIndexOf("/");
				if(path_i > 0)
				{
					save_path = save_path.Substring(0, path_i);
				}
				if(!System.IO.Directory.Exists(save_path)) System.IO.Directory.CreateDirectory(save_path);

				//AssetBundle処理
				path_i = path.LastIndexOf(".");
				// The data is saved without its extension. "ui/icon.png" is written to
				// PATCH_LOCATION + "ui/icon" and mapped to fn, which matches the file the
				// separate-file branch of `poststart` opens.
				if(path_i > 0)
				{
					path = path.Substring(0, path_i);
				}

				if(!isInsidePatchLocation(path)) {
					throw new IOException("Invalid install path: " + path);
				}

				m_path_assetbundles[path] = fn;
				if(!m_assetbundle_paths.ContainsKey(fn))
					m_assetbundle_paths[fn] = new List<string>();
				m_assetbundle_paths[fn].Add(path);

				File.WriteAllBytes(PATCH_LOCATION + path, bytes);
			}
			catch(System.Exception e)
			{
				// A failing record removes the bundle's version and flags and sets the error flag.
				// The loop then continues with the next record.
				UnityEngine.Debug.LogError(e.Message + ": Failed installation. path: " + path + "(" + fn + ")"); 
				if(m_versions.ContainsKey(fn)) m_versions.Remove(fn);
				if(m_path_isEncode.ContainsKey(fn)) m_path_isEncode.Remove(fn);
				if(m_path_isBinary.ContainsKey(fn)) m_path_isBinary.Remove(fn);
				if(e.Message.Contains(DISK_FULL_STR)) {
					m_is_disk_full = true;
				}
				m_is_last_patch_error = true;
			}
		}
	}
	
	/// <summary>
	/// Resolves both paths in full and accepts only targets strictly below the base. An empty path,
	/// ".", or one that resolves outside the base via ".." gives false.
	/// </summary>
	private static bool isInsidePatchLocation(string relative_path)
	{
		if(string.IsNullOrEmpty(relative_path)) return false;
		string base_full = Path.GetFullPath(PATCH_LOCATION);
		if(!base_full.EndsWith(Path.DirectorySeparatorChar.ToString()) && !base_full.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			base_full += Path.DirectorySeparatorChar;
		string target_full = Path.GetFullPath(PATCH_LOCATION + relative_path);
		return target_full.Length > base_full.Length && target_full.StartsWith(base_full, StringComparison.Ordinal);
	}

	/// <summary>
	/// Returns true when the caller needs no new request: either the object was delivered from a
	/// cache, or the callback was attached to an async request for the same path. Unlike
	/// `poststart`, this checks the cached dictionary before the resident one. Entries that compare
	/// equal to null, such as destroyed objects, are removed and the search goes on.
	/// </summary>
	private bool getCacheFile(string path, onComplete onComp, AssetBundleDef.RESOURCE_TYPE _resource_type = AssetBundleDef.RESOURCE_TYPE.Other, string _parent = null, string _sub = null, object target = null)
	{
		int index = path.IndexOf("patch/");
		if( index >= 0 )
		{
			path = path.Substring(index + "patch/".Length);
		}

		//0: 一次キャッシュ に登録されているかの確認
		if(m_cached_resources.ContainsKey(path)) {
			Log("一次キャッシュ利用( total_count: " + m_cached_resources.Count + ") --- " + path);
			if( m_cached_resources[path] != null ) {
				if( onComp != null ) {
					onComp(m_cached_resources[path], path);
					if(path.Contains("pl_slash_wind"))
					{
						UnityEngine.Debug.LogError("cache_path_0: " + path + " --- " + m_cached_resources[path].name);
					}
				}
				return true;
			}
			m_cached_resources.Remove(path);

			if(path.Contains("pl_slash_wind"))
			{
				UnityEngine.Debug.LogError("cache_path_1: " + path);
			}
		} else if (m_resident_resources.ContainsKey(path)) {
			Log("一次シーン内常駐キャッシュ利用( total_count: " + m_resident_resources.Count + ") --- " + path);
			if( m_resident_resources[path] != null ) {
				if( onComp != null ) {
					onComp(m_resident_resources[path], path);
				}
				return true;
			}
			m_resident_resources.Remove(path);
		}
		
		LoadRequest[] temp_load_request_array = m_running_requests.ToArray();
		for(int idx = 0, max = temp_load_request_array.Length; idx < max; ++idx) {
			if(temp_load_request_array[idx].path.CompareTo( path ) == 0) {
				Log("Loader : 既にリクエスト中なので…   " + path );

				if(target != null)
				{
					LoadRequest.Target one_target;
					if(temp_load_request_array[idx].Contain(target, out one_target)) {
						//一度登録されたTargetは追加に対応しないので、上書きで対応
						one_target.m_callback += onComp;
					} else {
						temp_load_request_array[idx].addCallback(new WeakReference(target), onComp);
					}
				} else {
					temp_load_request_array[idx].addCallback(new WeakReference(null), onComp);
				}
				return true;
			}
		}
		
		return false;
	}
	public void getFile(string name, onComplete onComp, bool isCache = false)
	{
		if(m_cached_resources == null || m_resident_resources == null)
		{
			LogWarning( "一次キャッシュ - 初期化されていません" + name );
			// Before initialization the callback gets null and the name exactly as the caller
			// passed it.
			if( onComp != null ) onComp(null, name);
			return;
		}
		name = convFilePath(name);
		// ロード完了リクエストが存在する場合は
		if(getCacheFile(name, onComp))
		{
			return;
		}

		LoadRequest new_request	= new LoadRequest( name, onComp, null, AssetBundleDef.RESOURCE_TYPE.Other, isCache );
		// Synchronous requests never enter `m_running_requests`, so a later `getFileAsync` for the
		// same path cannot attach to them.
		new_request.start();
	}

	/// <summary>
	/// Returns null when the request was served from a cache or attached to a running one, in which
	/// case the callback may already have run. Otherwise it returns a weak reference to the new
	/// request for later use with `disableTarget`.
	/// </summary>
	public WeakReference getFileAsync(string name, onComplete onComp, object target, bool isCache = false)
	{
		if(m_cached_resources == null || m_resident_resources == null)
		{
			LogWarning( "一次キャッシュ - 初期化されていません" + name );
			if( onComp != null ) onComp(null, name);
			return null;
		}
		name = convFilePath(name);
		// ロード完了リクエストが存在する場合は
		if(getCacheFile(name, onComp, AssetBundleDef.RESOURCE_TYPE.Other, null, null, target))
		{
			return null;
		}

		LoadRequest new_request	= new LoadRequest( name, onComp, target, AssetBundleDef.RESOURCE_TYPE.Other, isCache );
		EntryLoadRequestList( new_request );
		return new WeakReference(new_request);
	}

	public void getFile(AssetBundleDef.RESOURCE_TYPE cache_type, string res_name, string name, onComplete onComp, bool isCache = false)
	{
		getFile(cache_type, string.Empty, res_name, name, onComp, isCache);
	}

	/// <summary>
	/// `cache_type` decides how the object is typed when it comes from a bundle, and `isCache`
	/// sends the result to the resident cache.
	/// </summary>
	public void getFile(AssetBundleDef.RESOURCE_TYPE cache_type, string parent, string res_name, string name, onComplete onComp, bool isCache = false)
	{
		if(m_cached_resources == null || m_resident_resources == null)
		{
			LogWarning( "一次キャッシュ - 初期化されていません: " + name );
			if( onComp != null ) onComp(null, name);
			return;
		}
		name = convFilePath(name);
		// ロード完了リクエストが存在する場合は
		if(getCacheFile(name, onComp, cache_type, parent, res_name))
		{
			return;
		}

		LoadRequest new_request	= new LoadRequest( name, onComp, null, cache_type, isCache );
		new_request.start();
	}

	public void getFileEffect(AssetBundleDef.RESOURCE_TYPE cache_type, string res_name, string name, onComplete onComp)
	{
		getFileEffect( cache_type , string.Empty, res_name, name, onComp );
	}
	/// <summary>
	/// Effects always load synchronously through `ef_start`, and their results always go to the
	/// cached dictionary, never the resident one.
	/// </summary>
	public void getFileEffect(AssetBundleDef.RESOURCE_TYPE cache_type, string parent, string res_name, string name, onComplete onComp)
	{
		if(m_cached_resources == null || m_resident_resources == null)
		{
			LogWarning( "一次キャッシュ - 初期化されていません: " + name );
			if( onComp != null ) onComp(null, name);
			return;
		}
		name = convFilePath(name);
		// ロード完了リクエストが存在する場合は
		if(getCacheFile(name, onComp, cache_type, parent, res_name))
		{
			return;
		}

		LoadRequest new_request	= new LoadRequest( name, onComp, null, cache_type );
		new_request.ef_start();
	}

	public WeakReference getFileAsync( AssetBundleDef.RESOURCE_TYPE cache_type, string res_name, string name, onComplete onComp, object target, bool isCache = false)
	{
		return getFileAsync(cache_type, string.Empty, res_name, name, onComp, target, isCache);
	}
	public WeakReference getFileAsync(AssetBundleDef.RESOURCE_TYPE cache_type, string parent, string res_name, string name, onComplete onComp, object target, bool isCache = false)
	{
		if(m_cached_resources == null || m_resident_resources == null)
		{
			LogWarning( "一次キャッシュ - 初期化されていません: " + name );
			if( onComp != null ) onComp(null, name);
			return null;
		}
		name = convFilePath(name);
		// ロード完了リクエストが存在する場合は
		if(getCacheFile(name, onComp, cache_type, parent, res_name, target))
		{
			return null;
		}

		LoadRequest new_request	= new LoadRequest( name, onComp, target, cache_type, isCache );
		EntryLoadRequestList( new_request );
		return new WeakReference(new_request);
	}

	/// <summary>
	/// Extensions are stripped here and the paths are normalized again in `getFile`. An empty array
	/// creates no loader, so `onComp` is never called.
	/// </summary>
	public void getFiles( string[] _files, onCompleteAll onComp )
	{
	
		List<string> add_ext_files = new List<string>();
		foreach( string _file in _files ) {
			add_ext_files.Add(omitExtention( _file ));
		}
		
		MultiLoader _loader = null;
		if( add_ext_files.Count > 0 ) {
			_loader = new MultiLoader( add_ext_files.ToArray(), onComp, null );
			_loader.load();
		}
	}

	/// <summary>
	/// `_readd` reaches `getFileAsync` as `isCache`, so the results go to the resident cache. The
	/// weak reference lets the caller reach the MultiLoader, for example to call `disableTarget`.
	/// </summary>
	public WeakReference getFilesAsync( string[] _files, onCompleteAll onComp, object target, bool _readd = false )
	{
	
		List<string> add_ext_files = new List<string>();
		foreach( string _file in _files ) {
			add_ext_files.Add(omitExtention( _file ));
		}
		
		MultiLoader _loader = null;
		if( add_ext_files.Count > 0 ) {
			_loader = new MultiLoader( add_ext_files.ToArray(), onComp, target, _readd );
			_loader.loadAsync();
		}
		return _loader == null ? null : new WeakReference(_loader);
	}

	public WeakReference getFilesAsync( AssetBundleDef.RESOURCE_TYPE cache_type, string[] res_names, string[] _files, onCompleteAll onComp, object target, bool _readd = false )
	{
	
		List<string> add_ext_files = new List<string>();
		foreach( string _file in _files ) {
			add_ext_files.Add(omitExtention( _file ));
		}
		MultiLoader _loader = null;
		if( add_ext_files.Count > 0 ) {
			_loader = new MultiLoader( add_ext_files.ToArray(), onComp, target, _readd );
			_loader.loadAsync( cache_type, res_names );
		}
		return _loader == null ? null : new WeakReference(_loader);
	}


	/// <summary>
	/// An empty map writes no file but still returns true. Paths follow their "$bundle" line in the
	/// order they were added.
	/// </summary>
	private bool _write_ab_table(string path)
	{
		if(m_assetbundle_paths == null)
		{
			return false;
		}
		
		try
		{
			if(m_assetbundle_paths.Count > 0)
			{
				//テーブル形式とのことなのでインデックスと名前テーブルに。
				List<string> strs = new List<string>();
				foreach(string kname in m_assetbundle_paths.Keys)
				{
					//0: 1マーカーは親
					strs.Add("$" + kname);
					foreach(string name in m_assetbundle_paths[kname])
					{
						//0: 2マーカーは庶子
						strs.Add(name);
					}
				}
				strs.Add("###");
				File.WriteAllLines(path, strs.ToArray());
			}
			
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("AB_Table Write Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL_STR)) {
				m_is_disk_full = true;
			}
			m_is_last_patch_error = true;
			
			m_is_install_error = true;
			
			return false;
		}		
		return true;
	}

	/// <summary>
	/// A "$" line starts a new bundle, "#" lines are skipped, and every other line is a path in the
	/// current bundle. A path before any "$" line throws and returns false. The file is valid only
	/// when its last non-empty line is "###".
	/// </summary>
	private bool _read_ab_table(string path)
	{
		if(m_path_assetbundles == null)
		{
			m_path_assetbundles = new Dictionary<string, string>();
		}
		m_path_assetbundles.Clear();
		
		if(m_assetbundle_paths == null)
		{
			m_assetbundle_paths = new Dictionary<string, List<string>>();
		}
		m_assetbundle_paths.Clear();
		
		if(!System.IO.File.Exists(path)) 
		{
			LogWarning("Not found AB_TABLE_PATH: " + path);
			return false;
		}
		
		bool ret = true;
		string l = null;
		string last_line = null;
		//一行ずつ読みこんで、名前、バージョンごとにディクショナリに登録
		try
		{
			string key = string.Empty;
			using(StreamReader sr = File.OpenText(path))
			{
				while((l = sr.ReadLine()) != null)
				{
					if(l.Length <= 0) continue;
					if(l[0] =='$')
					{
						key = l.Remove(0,1);
						m_assetbundle_paths[key] = new List<string>();		
					} else if(l[0] != '#') {
						m_assetbundle_paths[key].Add(l);
						m_path_assetbundles[l] = key;
						if( m_isComplete)
							Log(l + " : " + key);
					}
					last_line = l;
				}
				if(string.IsNullOrEmpty(last_line)) {
					ret = false;
				} else if(last_line.CompareTo("###") != 0) {
					ret = false;
				}
				sr.Close();
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError("Loader cloud not read AB_TABLE_PATH: " + e.Message);
			return false;
		}
		
		return ret;
	}

#region ガベージコレクション関係
	/// <summary>
	/// Runs six collections in a row and then waits for pending finalizers; the whole call blocks
	/// until they finish.
	/// </summary>
	public void _clearGC()
	{	
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	public AsyncOperation clearMemory()
	{
		_clearGC();
		// Returns Unity's unload operation so callers can yield on it.
		return Resources.UnloadUnusedAssets();
	}

	public AsyncOperation clearAsssetbundle()
	{
		_clearAsssetbundle();
		return clearMemory();
	}

	public void _clearAsssetbundle()
	{
		if(m_resident_assetbundle != null && m_resident_assetbundle.Count > 0)
		{
			string[] keys = new string[m_resident_assetbundle.Count];
			m_resident_assetbundle.Keys.CopyTo(keys, 0);
			foreach(string key in keys)
			{
				// `Unload(false)` frees each resident bundle while keeping objects already loaded
				// from it.
				m_resident_assetbundle[key].Unload(false);
				m_resident_assetbundle[key] = null;
				m_resident_assetbundle.Remove(key);
			}
			m_resident_assetbundle.Clear();
		}
	}

	public AsyncOperation clearRemainAsssetbundle()
	{
		_clearRemainAsssetbundle();
		return clearMemory();
	}

	public void _clearRemainAsssetbundle()
	{

		if(m_caching_assetbundle != null)
		{
			if(m_caching_assetbundle.Count > 0)
			{
				string[] keys = new string[m_caching_assetbundle.Count];
				m_caching_assetbundle.Keys.CopyTo(keys,0);
				foreach(string key in keys)
				{
					// Null entries are skipped here, and the final `Clear` removes them as well.
					if(m_caching_assetbundle[key] != null)
					{
						m_caching_assetbundle[key].Unload(false);
						m_caching_assetbundle[key] = null;
						m_caching_assetbundle.Remove(key);
					}
				}
			}
			m_caching_assetbundle.Clear();
		}
	}
	
	// 一次キャッシュのクリア
	public AsyncOperation clearCache()
	{
		//一次キャッシュが残りやすいので追加
		if(TSingleton<battle.ModelLoader>.Instance != null)
		{
			TSingleton<battle.ModelLoader>.Instance.ReleaseCharaModelAnimClip();
		}

		// Clears only the non-resident object cache and the texture tracking, then unloads the
		// resident bundles and frees memory. Resident objects and cached bundles survive.
		if(m_cached_resources != null)
		{
			 m_cached_resources.Clear();
		}

		if(m_tex_cache != null)
		{
			m_tex_cache.Clear();
		}

		return clearAsssetbundle();
	}

	// 一次キャッシュのクリア
	public AsyncOperation clearAllCache()
	{
		// Clears the resident objects and the cached bundles, then everything `clearCache` clears.
		// `finalize` relies on this to empty all caches.
		if(m_resident_resources != null) {
			if(TSingleton<battle.ModelLoader>.Instance != null) {
				TSingleton<battle.ModelLoader>.Instance.ReleaseCharaModelAnimClip();
			}

			m_resident_resources.Clear();
		}

		_clearRemainAsssetbundle();

		return clearCache();
	}

#endregion

	/// <summary>
	/// Resource path, then bundle name, then encode flag. An unknown path or bundle counts as
	/// unencoded.
	/// </summary>
	public bool CheckAssetBundleEncode(string path)
	{
		if(m_path_isEncode != null && this.PathToAssetBundleDict.ContainsKey(path))
		{
			return CheckAssetBundleEncode_fromBundle(this.PathToAssetBundleDict[path]);		
		}
		return false;
	}

	public bool CheckAssetBundleEncode_fromBundle(string assetBundleName)
	{
		if(m_path_isEncode != null && m_path_isEncode.ContainsKey(assetBundleName))
		{
			return m_path_isEncode[assetBundleName];
		}
		return false;
	}

	public string omitExtention(string path) {
		string ext = System.IO.Path.GetExtension(path);
		// Keeps extensions from `m_omit_pathes`, so "a/b.cfg" is unchanged while "a/b.png" becomes
		// "a/b". A result that would be empty falls back to the original path.
		if(!string.IsNullOrEmpty(ext) && System.Array.IndexOf(m_omit_pathes, ext) < 0) {
			string omitted = System.IO.Path.ChangeExtension(path, null);
			if( !string.IsNullOrEmpty(omitted) )
				return omitted;
		}
		return path;
	}

	/// <summary>
	/// For example "/Resources//ui/icon.png" becomes "/Resources//ui/icon", then
	/// "/Resources/ui/icon", then "Resources/ui/icon", then "ui/icon". A "//" at index 0 is not
	/// collapsed, and the "Resources/" match is case-sensitive.
	/// </summary>
	private string convFilePath(string path) {
		path = omitExtention(path);
		if(path.IndexOf("//") > 0) {
			path = path.Replace("//", "/");
		}
		if(path.IndexOf("/") == 0) {
			path = path.Remove(0, 1);
		}
		if(path.IndexOf("Resources/") >= 0) {
			path = path.Replace("Resources/", string.Empty);
		}
		return path;
	}

	private UnityEngine.Object LoadAsset( AssetBundle ret, AssetBundleDef.RESOURCE_TYPE _resource_type, string file_name ) {

		UnityEngine.Object buf = null;
		// Font and every model type are loaded as GameObject. Any type not listed falls to an
		// untyped load by name.
		switch( _resource_type ) {
			case AssetBundleDef.RESOURCE_TYPE.Font:
			case AssetBundleDef.RESOURCE_TYPE.Model:
			case AssetBundleDef.RESOURCE_TYPE.GameObject:
			case AssetBundleDef.RESOURCE_TYPE.ResidentModel:
			buf = ret.Load(file_name, typeof( GameObject ));
			break;

			case AssetBundleDef.RESOURCE_TYPE.Texture:
				buf = ret.Load(file_name, typeof( UnityEngine.Texture ));
			break;

			case AssetBundleDef.RESOURCE_TYPE.Script:
			case AssetBundleDef.RESOURCE_TYPE.TextAsset:
				buf = ret.Load(file_name, typeof( UnityEngine.TextAsset ));
			break;

			case AssetBundleDef.RESOURCE_TYPE.Material:
				buf = ret.Load(file_name, typeof( UnityEngine.Material ));
			break;

			default :
				buf = ret.Load(file_name );
			break;
		}

		return buf;
	}

	public UnityEngine.Object loadResource(string path)
	{
		UnityEngine.Object ret = null;
		//強制ロード系ではないが、Editor上では構築できなかったフォルダがReleaseに含まれている矛盾予防に入れておく FP11069
		string str = string.Empty;
		// When the path contains a resources folder, only the part below it is used. Otherwise the
		// path is taken as it is, and either way the extension is stripped before
		// `Resources.Load`.
		Match match = check_resouce_path.Match( path );
		if( match.Success ) {
			foreach( Capture capture in match.Groups[2].Captures ) {
				str += capture;
			}
			str += Path.GetFileName( path );
		} else {
			str = path;
		}

		ret = UnityEngine.Resources.Load( omitExtention( str ) );
		return ret;
	}

	//--------------------------------------------------
	/// <summary>
	/// リストの中に登録しようとしているものが
	///  すでに存在していないかを確認する
	/// </summary>
	/// <param name="path">Path.</param>
	//--------------------------------------------------
	
	private int getContainsRequestPathIndex(string path)
	{
		// Only requests in the Loading state match, so a queued (Stop) request with the same path
		// is not found.
		if(m_running_requests.Count == 0) return -1;
		
		for(int idx = 0, max = m_running_requests.Count; idx < max; ++idx) 
		{
			if(m_running_requests[idx].path.CompareTo(path) == 0 && m_running_requests[idx].isLoading )
			{
				return idx;
			}
		}
		return -1;
	}

	private bool ContainsRequestPath(string path)
	{
		if(m_running_requests.Count == 0) return false;

		foreach(var request in this.m_running_requests)
		{
			if(request.path.CompareTo(path) == 0)return true;
		}
		return false;
	}
	/// <summary>
	/// `LoadComplete` is added after the caller's callback, so it runs second in `post`. The
	/// request starts only if the list holds three or fewer after adding; otherwise it waits in
	/// Stop.
	/// </summary>
	private void EntryLoadRequestList(LoadRequest req)
	{
		m_running_requests.Add(req);
		req.addCallback(new WeakReference(null), LoadComplete);
		req.prestart();

		if( m_running_requests.Count <= 3 ) {
			Log("LoadRequest_Begin: " + req.path);
			req.status = LoadRequest.Status.Loading;
			req.poststart(true);
		}
	}
	/// <summary>
	/// Removes the finished request, then starts every request still in Stop, not just one. For
	/// example, with three loading and two stopped, the first completion starts both, leaving four
	/// loading.
	/// </summary>
	public void LoadComplete(UnityEngine.Object asset, string path)
	{
		int idx = getContainsRequestPathIndex(path);
		if(idx >= 0)
		{
			bool is_loading = m_running_requests[idx].isLoading;
			m_running_requests.RemoveAt(idx);

			if(m_running_requests.Count > 0 && is_loading)
			{
				Log("LoadRequest_Begin_fromComplete: " + path);
				LoadRequest[] temp_load_request_array = m_running_requests.ToArray();
				foreach(var load_request in temp_load_request_array)
				{
					if(load_request.status == LoadRequest.Status.Stop)
					{
						load_request.status = LoadRequest.Status.Loading;
						load_request.poststart(true);
					}
				}
			}
		}
		else
		{
			LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": Not Fount Request Path !!");
		}
	}

	/// <summary>
	/// Each request holding a callback for `target` has that callback cleared and is disabled for
	/// that object. The load itself continues for any other callers.
	/// </summary>
	public void removeRequest(object target)
	{
		if( m_running_requests == null ) return;

		LoadRequest[] temp_load_request_array = m_running_requests.ToArray();
		for(int idx = 0; idx < temp_load_request_array.Length; ++idx) {
			LoadRequest.Target find_target;
			if(temp_load_request_array[idx].Contain(target,out find_target)) {

				LogWarning(System.Reflection.MethodInfo.GetCurrentMethod().Name + " --- " + m_running_requests[idx].path + " --- " + m_running_requests[idx].status + "--- req_ct: "+ temp_load_request_array.Length, true);
				find_target.m_callback = null;
				temp_load_request_array[idx].disableTarget(target);
			}
		}
	}

	/// <summary>
	/// The request is disposed and then removed from the tracking list.
	/// </summary>
	private void clearFsRequest(CriFsRequest req) {
		req.Dispose();
		m_cues.Remove(req);
	}

	private void clearFsRequestAll() {
		if(m_cues == null)return;
		if(m_cues.Count > 0)return;
		foreach(CriFsRequest req in m_cues) {
			req.Dispose();
		}
		if(m_cues != null) {
			m_cues.Clear();
		}
	}

	/// <summary>
	/// Opens the default error dialog, set to return to the title screen.
	/// </summary>
	public IEnumerator openErrorDialog( string _coment ) {
		TSingleton<DialogMgr>.Instance.openErrorDialogDefault( _coment, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
		yield break;
	}

	private void OnDisable() {
		// Disabling the component releases the cached bundles and frees memory, but leaves the
		// object caches in place.
		clearFsRequestAll();
		clearRemainAsssetbundle();
	}
	#endregion	// Methodss
	void OnApplicationQuit() {
		Dbg.Log("Loader finalize start --- Loader App Quit !!");
		// Quitting saves the tables when `quit_save_table` allows it and then releases everything.
		finalize();
	}

	private bool isForceResources( string _file_path ) {
		foreach( string mask in force_resources_mask ) {
			// For example "03_UI_Assets/Font/main" contains "03_UI_Assets/Font", so it is always
			// loaded from Resources.
			if( _file_path.Contains(mask) ) {
				return true;
			}
		}
		return false;
	}

	private bool isFroceEffectResources( string _file_path ) {
		string file_name = Path.GetFileName( _file_path );
		if(!string.IsNullOrEmpty(file_name) && Array.IndexOf(force_effect_resource, file_name) >= 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// These three log methods have empty bodies, so their calls produce no output; only calls to
	/// `UnityEngine.Debug` and `Dbg` reach a log.
	/// </summary>
	static private void Log( string message, bool _is_force = false ){
	}
	static private void LogWarning( string message, bool _is_force = false ){
	}
	static private void LogError( string message, bool _is_force = false ){
	}
	#endregion // Functions
}
