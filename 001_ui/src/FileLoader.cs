/*
 * Loads Unity assets by name, resolving each through a catalog to an asset bundle in a patch
 * directory, downloading bundles that are missing or need an update, and falling back to Resources
 * when the catalog has no entry or a bundle yields nothing. The synchronous path (load) takes a
 * bundle handle from the cache or the loader and reads the asset at once. The asynchronous path
 * (loadAsync) creates a pooled asset request that asks loadBundleAsync for the bundle; a bundle
 * request may queue a download, then a bundle load, then async loads of every dependency, before
 * it hands a cloned handle back to the asset request. Pending requests are keyed by name in two
 * dictionaries, so repeated requests for one name share a single operation and only add callbacks.
 * initialize must run before any load because it builds the catalog, caches, storage and both
 * sibling components; finalize releases them, and the remaining methods clear caches or delete
 * stale patch files.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Utility;


[RequireComponent(typeof(BundleLoader))]
[RequireComponent(typeof(BundleDownloader))]
public sealed class FileLoader : MonoBehaviour
{
	#region Constants

    /// <summary>
    /// Ends in a slash because bundle paths are built by appending the bundle name directly, as in
    /// INSTALL_DIR + bundleName.
    /// </summary>
    public static readonly string INSTALL_DIR = StorageUtil.persistentDataPath + "/patch/";
    /// <summary>
    /// removeAllFiles and removeGabageFiles delete this directory recursively, but only when it
    /// differs from the current install directory.
    /// </summary>
    public static readonly string UNITY4_DATA_DIR = StorageUtil.installTargetPath + "/patch/";
	/// <summary>
	/// Kept by removeAllAppendFiles and removeGabageFiles; matching works only because the listed
	/// file paths have backslashes replaced with forward slashes first.
	/// </summary>
	public static readonly string VERSION_FNAME = INSTALL_DIR + "version.dat";
	/// <summary>
	/// Compared with Path.GetExtension output, so each entry includes the leading dot;
	/// Array.IndexOf uses default string equality, so ".CSV" would not match.
	/// </summary>
	public static readonly string[] OMIT_EXTENSIONS = new string[] { ".csv", ".cfg", ".json", ".moc", ".mtn" };

	#endregion

	#region Class / Enum

	/// <summary>
	/// One pending async asset load; every loadAsync call for the same normalized name attaches its
	/// callback to the same instance until the load finishes.
	/// </summary>
	private sealed class LoadAssetRequest : IPooledObject
    {
        public string asset_name;
        public AssetInfo asset_info;
        public int priority;
        public bool retain;

        /// <summary>
        /// Set when the request is popped so onLoadBundle can forward to the owning loader; cleared
        /// in clean so a pooled request holds no loader.
        /// </summary>
        public FileLoader loader = null;

        public CallbackList<string, UnityEngine.Object> callbacks = new CallbackList<string, UnityEngine.Object>();

        public LoadAssetRequest()
        {
        }

        /// <summary>
        /// Callbacks are removed first so a reused request can never fire callbacks left over from
        /// an earlier load.
        /// </summary>
        public void clean()
        {
            callbacks.removeAll();

            asset_name = null;
            asset_info = null;
            priority = 0;
            retain = false;

            loader = null;
        }

        /// <summary>
        /// Passed to loadBundleAsync as the bundle callback; the bundle name is ignored because the
        /// request already carries its asset.
        /// </summary>
        public void onLoadBundle(string name, Cache<Bundle>.Handle handle)
        {
            loader.onLoadBundle(this, handle);
        }
    }

    /// <summary>
    /// Joins several single-asset loads into one dictionary result; created fresh for each
    /// loadAsync(string[]) call rather than pooled.
    /// </summary>
    private sealed class LoadMultiAssetsRequest
    {
        public int num_requests;
        public int num_loaded;
        public int num_failed;
        public Action<Dictionary<string, UnityEngine.Object>> callback;
        /// <summary>
        /// Held weakly so a pending load does not keep the caller alive; once the target has been
        /// collected, the final callback is skipped.
        /// </summary>
        public WeakReference master;

        public Dictionary<string, UnityEngine.Object> resource_map = new Dictionary<string, UnityEngine.Object>();

        public LoadMultiAssetsRequest()
        {

        }

        /// <summary>
        /// Example: for three names, two successes and one failure make 2 + 1 == 3 on the third
        /// call, so the callback receives a map with the two loaded assets. A repeated name counts
        /// each time but is stored once.
        /// </summary>
        public void onLoadAsset(string name, UnityEngine.Object asset)
        {
            if (asset == null) {
                ++num_failed;
            }
            else {
                ++num_loaded;
                if (!resource_map.ContainsKey(name)) {
                    resource_map.Add(name, asset);
                }
            }

            // The callback fires on the call that completes the count; with an empty name list
            // this method is never called, so the callback is not invoked.
            if (num_loaded + num_failed == num_requests) {
                if (master == null || master.IsAlive) {
                    callback(resource_map);
                }
            }
        }
    }

    /// <summary>
    /// One pending async bundle load, followed through download, load and dependency loading; it
    /// owns the handles it gathers until they are passed on or disposed.
    /// </summary>
    private sealed class LoadBundleRequest : IPooledObject
    {
        public string bundleName;
        public int priority;

        public FileLoader loader = null;   
        public BundleInfo bundleInfo = null;
        /// <summary>
        /// Set by onLoadBundle when the bundle loader delivers this bundle, and read by
        /// onLoadDependence once every dependency has arrived.
        /// </summary>
        public Cache<Bundle>.Handle handle = null;

        /// <summary>
        /// Grows as dependency handles arrive, in arrival order; once its count equals
        /// bundleInfo.dependencies_Length, the bundle is complete.
        /// </summary>
        public List<Cache<Bundle>.Handle> dependencies = new List<Cache<Bundle>.Handle>();
        public CallbackList<string, Cache<Bundle>.Handle> callbacks = new CallbackList<string, Cache<Bundle>.Handle>();

        public LoadBundleRequest()
        {
        }

        /// <summary>
        /// Handles are disposed before the fields are nulled, so no handle gathered by this request
        /// is dropped without being released.
        /// </summary>
        public void clean()
        {
            disposeDependencies();

            callbacks.removeAll();

            bundleName = null;
            priority = 0;

            loader = null;
            bundleInfo = null;
            handle = null;
        }

        /// <summary>
        /// Releases every dependency handle and this bundle's own handle; the handle field is not
        /// nulled here, clean does that afterwards.
        /// </summary>
        public void disposeDependencies()
        {
            for (int i = 0, nimax = dependencies.Count; i < nimax; ++i) {
                dependencies[i].Dispose();
            }
            dependencies.Clear();

            if (handle != null) {
                handle.Dispose();
            }
        }

        /// <summary>
        /// Passed to loadBundleAsync for each dependency; the dependency name is ignored because
        /// the request tracks only the count.
        /// </summary>
        public void onLoadDependence(string name, Cache<Bundle>.Handle handle)
        {
            loader.onLoadDependence(this, handle);
        }

        /// <summary>
        /// Passed to the downloader; result false ends the request with a null handle in
        /// onDownloadComplete.
        /// </summary>
        public void onDownload(string name, bool result)
        {
            loader.onDownloadComplete(this, result);
        }

        /// <summary>
        /// The handle is stored before forwarding so onLoadDependence can pass it on after the last
        /// dependency arrives.
        /// </summary>
        public void onLoadBundle(string name, Cache<Bundle>.Handle handle)
        {
            this.handle = handle;
            loader.onLoadBundle(this, handle);
        }
    }

	#endregion


	#region Property

    public FileCatalog catalog {
        get {
            return m_catalog;
        }
    }

    public string sourceURL {
        get {
            return m_source_url;
        }
    }

    /// <summary>
    /// False before initialize and after finalize, because the downloader reference is null then.
    /// </summary>
    public bool isDownloading {
        get {
            return m_downloader != null && m_downloader.isBusy;
        }
    }

    /// <summary>
    /// When true, each finished async asset load checks allocated memory and may clear caches (see
    /// loadAsset); it starts as true.
    /// </summary>
    public bool autoClearCache {
        get {
            return m_auto_clearcache;
        }

        set {
            m_auto_clearcache = value;
        }
    }

	#endregion


	#region Static Method

    /// <summary>
    /// These three helpers send formatted messages to the FILE_LOADER channel at normal, warning
    /// and error level.
    /// </summary>
    public static void outputLog(string format, params object[] args)
    {
        DebugLog.output(DebugLog.Channel.FILE_LOADER, format, args);
    }

    public static void outputWarningLog(string format, params object[] args)
    {
        DebugLog.outputWarning(DebugLog.Channel.FILE_LOADER, format, args);
    }

    public static void outputErrorLog(string format, params object[] args)
    {
        DebugLog.outputError(DebugLog.Channel.FILE_LOADER, format, args);
    }

    //======================================================================
    // モジュールの LoadAsset( path ) にわたすバンドル内の path を正規化する
    // - 主に拡張子をモジュール側が期待するものへ変更する
    //======================================================================
    public static string modifyAssetName(string src)
	{
		// Null or empty input returns an empty string, which every caller treats as a failure.
		if (string.IsNullOrEmpty(src)) {
			return string.Empty;
		}

		// Examples: "ui/icon.png" becomes "ui/icon"; "data/table.csv" stays unchanged because
		// ".csv" is listed in OMIT_EXTENSIONS.
		string ext = Path.GetExtension(src);

		// 拡張子取り除かない(変更しない)もの
		string ret;
		if(Array.IndexOf(OMIT_EXTENSIONS, ext) != -1) {
			ret = src;
		} else {    // 上記以外
			ret = Path.ChangeExtension(src, null);  // 拡張子除去
			// Guards names that are only an extension: ".png" changes to an empty string, so the
			// original ".png" is kept.
			if(string.IsNullOrEmpty(ret)) {
                ret = src;
            }
		}

        // ".exp" is stripped like any other unlisted extension; this only adds an error log
        // marker.
        if (ext == ".exp") {
            outputErrorLog("**** CHECK_EXT ****");
        }

		return ret;
	}

	#endregion


	#region Method

	/// <summary>
	/// Returns early when already initialized, so repeated calls are harmless; it returns true on
	/// every path. The catalog and storage are created before the downloader and bundle loader
	/// because both are initialized with them.
	/// </summary>
	public bool initialize()
    {
        if (m_catalog != null) {
            return true;
        }

        if (!Directory.Exists(INSTALL_DIR)) {
            Directory.CreateDirectory(INSTALL_DIR);
        }

        m_catalog = new FileCatalog();
        m_cached_assets.initialize(32);
        m_retain_assets.initialize(-1);
        m_storage = new LocalStorage();

        // Both components are guaranteed on this GameObject by the RequireComponent attributes on
        // the class.
        m_bundle_loader = gameObject.GetComponent<BundleLoader>();
        m_bundle_loader.initialize(m_bundle_cache, m_storage, 32 );

        m_downloader = gameObject.GetComponent<BundleDownloader>();
        m_downloader.initialize(m_catalog, m_storage as VirtualStorage);

        // Optional catalog from Resources; when the asset is missing, initialization continues
        // without it.
        TextAsset csv_asset = Resources.Load("settings/secondary.csv") as TextAsset;
        if (csv_asset != null) {
            m_catalog.ParseCatalogFile(csv_asset.bytes, false, FileCatalog.Target.Secondary);
        }

        return true;
    }

    /// <summary>
    /// Releases components, storage, caches, pools and catalog; because m_catalog becomes null, a
    /// later initialize builds everything again.
    /// </summary>
    public void finalize()
    {
        if (m_downloader != null) {
            m_downloader.finalize();
            m_downloader = null;
        }

        if (m_bundle_loader != null) {
            m_bundle_loader.finalize();
            m_bundle_loader = null;
        }

        if (m_storage != null) {
            m_storage.clean();
            m_storage = null;
        }

        m_bundle_cache.clean();
        m_retain_assets.clean();
        m_cached_assets.clean();

        m_load_asset_req_pool.Clean();
        m_load_bundle_req_pool.Clean();

        if (m_catalog != null) {
            m_catalog.Clean();
            m_catalog = null;
        }

        m_source_url = null;
        // Restores the default install directory so the next session starts from INSTALL_DIR.
        m_install_dir = INSTALL_DIR;
    }

    /// <summary>
    /// A non-null URL gets "Android/patch/" appended; null clears it, after which missing bundle
    /// files are no longer downloaded, though bundles whose info reports isNeedUpdate still are.
    /// </summary>
    public void setSourceURL(string url)
    {
        m_source_url = url;
        if (url != null) {
			m_source_url += "Android/patch/";
        }
    }

    /// <summary>
    /// Requires initialize first, since m_catalog is null before it and after finalize.
    /// </summary>
    public void clearCatalog()
    {
        m_catalog.Clean();
    }

    public void ClearLocalStorage()
    {
        m_storage.clean();
    }

    /// <summary>
    /// Unlike a plain clearCache call, this also drops retained assets, then returns a new
    /// UnloadUnusedAssets operation the caller can wait on.
    /// </summary>
    public AsyncOperation clearAllCache()
    {
        Utility.DebugLog.output("FileLoader.clearAllCache()");

        clearCache(true);

        return Resources.UnloadUnusedAssets();   
    }

    /// <summary>
    /// By default retained assets survive; only the plain asset cache and the bundle cache are
    /// cleared. Counts are logged before and after for comparison.
    /// </summary>
    public void clearCache(bool exec_retain = false)
    {
        if (chr.ChrLoader.instance != null) {
            chr.ChrLoader.instance.ReleaseAnimClips();
        }

        outputWarningLog("num cached_assets = {0}", m_cached_assets.TotalObjects);
        outputWarningLog("num retain_assets = {0}", m_retain_assets.TotalObjects);
        outputWarningLog("num bundle_cache  = {0}", m_bundle_cache.count);

        if (exec_retain) {
            m_retain_assets.clean();
        }

        m_cached_assets.clean();
        m_bundle_cache.clean();
        
        outputWarningLog("num cached_assets = {0}", m_cached_assets.TotalObjects);
        outputWarningLog("num retain_assets = {0}", m_retain_assets.TotalObjects);
        outputWarningLog("num bundle_cache  = {0}", m_bundle_cache.count);

        // A new UnloadUnusedAssets starts only when none is pending, so repeated calls do not
        // stack overlapping unload operations.
        if (unloadUnusedAssetsAsync == null || unloadUnusedAssetsAsync.isDone) {
            unloadUnusedAssetsAsync = Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// The second directory is skipped when it is the install directory itself, so the same tree is
    /// not deleted twice; the install directory is always left existing and empty.
    /// </summary>
    public void removeAllFiles()
    {
        if (UNITY4_DATA_DIR != m_install_dir && Directory.Exists(UNITY4_DATA_DIR)) {
            Directory.Delete(UNITY4_DATA_DIR, true);
        }

        if (Directory.Exists(m_install_dir)) {
            Directory.Delete(m_install_dir, true);
        }

        Directory.CreateDirectory(m_install_dir);
    }

    /// <summary>
    /// Returns -1 without deleting anything while async asset loads are pending, 0 when the install
    /// directory is missing, and otherwise the number of files deleted.
    /// </summary>
    public int removeAllAppendFiles()
    {
        if (m_load_asset_requests.Count != 0) {
            return -1;
        }

        int num_removed = 0;
        if (!Directory.Exists(m_install_dir)) {
            return 0;
        }        

        List<string> file_list = new List<string>();
        var bundle_files = m_catalog.GetBundleFiles();

        // Backslashes are replaced so entries compare equal to paths built as m_install_dir +
        // bundle name, which use forward slashes.
        file_list.AddRange(Directory.GetFiles(m_install_dir, "*", SearchOption.AllDirectories));
        for (int i = 0, nimax = file_list.Count; i < nimax; ++i) {
            file_list[i] = file_list[i].Replace('\\', '/');
        }

        file_list.Remove(VERSION_FNAME);

        for (int i = 0, nimax = bundle_files.Length; i < nimax; ++i) {
            BundleInfo binfo = m_catalog.GetBundleInfo(bundle_files[i]);
            if (binfo != null) {
                // Bundles with settings type 0 or the keep flag survive; every other cataloged
                // bundle file, and any uncataloged file, is deleted.
                if (binfo.settings.type == 0 || binfo.settings.keep) {
                    file_list.Remove(m_install_dir + bundle_files[i]);
                }
            }
        }

        for (int i = 0, nimax = file_list.Count; i < nimax; ++i) {
            File.Delete(file_list[i]);
            ++num_removed;
        }

        return num_removed;
    }

    /// <summary>
    /// Keeps only the version file and files the catalog lists as bundles; everything else under
    /// the install directory is deleted. A missing install directory is created and nothing else
    /// happens.
    /// </summary>
    public void removeGabageFiles()
    {
        List<string> file_list = new List<string>();
        var bundle_files = m_catalog.GetBundleFiles();

        if (UNITY4_DATA_DIR != m_install_dir && Directory.Exists(UNITY4_DATA_DIR)) {
            Directory.Delete(UNITY4_DATA_DIR, true);
        }

        if (!Directory.Exists(m_install_dir)) {
            Directory.CreateDirectory(m_install_dir);
            return;
        }

        file_list.AddRange(Directory.GetFiles(m_install_dir, "*", SearchOption.AllDirectories));
        for (int i = 0, nimax = file_list.Count; i < nimax; ++i) {
            file_list[i] = file_list[i].Replace('\\', '/');
        }

        file_list.Remove(VERSION_FNAME);

        for (int i = 0, nimax = bundle_files.Length; i < nimax; ++i) {
            file_list.Remove(m_install_dir + bundle_files[i]);
        }

        for (int i = 0, nimax = file_list.Count; i < nimax; ++i) {
            File.Delete(file_list[i]);
        }
    }

    /// <summary>
    /// Runs six full collections, then blocks until pending finalizers have run.
    /// </summary>
    public void execGC()
    {
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }

    /// <summary>
    /// Both cancel methods forward to the downloader and do nothing before initialize or after
    /// finalize.
    /// </summary>
    public void CancelAllRequests()
    {
        if (m_downloader != null) {
            m_downloader.CancelAllRequests();
        }
    }

    public void CancelCardRequests()
    {
        if (m_downloader != null) {
            m_downloader.CancelCardRequests();
        }
    }

    /// <summary>
    /// Logs one line per pending async asset load, keyed by normalized asset name.
    /// </summary>
    public void outputLoadingList()
    {
        foreach (var kv in m_load_asset_requests) {
            Dbg.Log(string.Format("Waiting ... asset_name = {0}", kv.Value.asset_name));
        }
    }

    /// <summary>
    /// Counts only pending async asset loads; bundle requests in m_load_bundle_requests are not
    /// included.
    /// </summary>
    public bool isLoading()
    {
        return m_load_asset_requests.Count != 0;
    }

	public bool isExistFileInResources(string path)
	{
		if (string.IsNullOrEmpty(path)) {
			return false;
		}

		return false;
	}

	//--------------------------------------------
	/// <summary>
	/// Patch領域に格納されているアセットかを調べる
	/// </summary>
	/// <param name="path">アセットのパス</param>
	//--------------------------------------------
	public bool isExistFileInPatch(string path)
	{
		// Uses the same normalization as load: "Resources/ui/icon.png" becomes "ui/icon" before
		// the catalog lookup.
		if (string.IsNullOrEmpty(path)) {
			return false;
		}

		if (path.StartsWith("Resources/")) {
			path = path.Substring("Resources/".Length);
		}

		path = modifyAssetName(path);
		if (string.IsNullOrEmpty(path)) {
			return false;
		}

		AssetInfo info = m_catalog.GetAssetInfo(path);
		return info != null;
	}

	//--------------------------------------------
	/// <summary>
	/// assetが存在するかを調べる。
	/// Patchに存在しない場合にResources領域にないか調べる。
	/// </summary>
	/// <param name="path">アセットのパス</param>
	//--------------------------------------------
	public bool isExistFile(string path)
	{
		if (isExistFileInPatch(path)) {
			return true;
		}
		if (isExistFileInResources(path)) {
			return true;
		}
		return false;
	}

    //-------------------------------------------------------------
    /// <summary>
    /// アセットをロードする。
    /// 一度ロードしたモノは、外部からリリースするまで保持し続けます。
    /// Patachは勿論、Resoucesからも直接読めるようにしてます（分かりづらくてごめんなさい）
    /// </summary>
    /// <param name="path">Patch以下のPATH</param>
    /// <param name="callback">ロード完了後のコールバック</param>
    /// <param name="retain">ロードしたモノを破棄せず保持するか</param>
    //-------------------------------------------------------------
    public bool load(string name, Action<string, UnityEngine.Object> callback_, bool retain = false)
    {
        // An empty callback is substituted so every later step can call it unconditionally; each
        // failure path below still calls it with a null asset.
        var callback = callback_;
        if (callback == null) {
            callback = (asset_name, loaded_asset) => { };
        }

        if (string.IsNullOrEmpty(name)) {
            callback(name, null);
            return false;
        }

        if (name.StartsWith("Resources/")) {
            name = name.Substring("Resources/".Length);
        }
        name = modifyAssetName(name);
        if (string.IsNullOrEmpty(name)) {
            callback(name, null);
            return false;
        }

        // Only retained assets are found here; anything else is reloaded from its bundle.
        UnityEngine.Object asset = loadFromCache(name);
        if (asset != null) {
            callback(name, asset);
            return true;
        }

        AssetInfo assetinfo = m_catalog.GetAssetInfo(name);
        if (assetinfo == null) {
            // Names the catalog does not list are read synchronously from Resources.
            return loadFromResources(name, callback);
        }

        //==============================================================
        // 今回は、bundleのロード完了待ちをせず、モノを返すところからチェックする。
        //==============================================================
        Cache<Bundle>.Handle bundle = null;
        // Synchronous bundle load, including dependencies; the returned handle must be disposed by
        // this method on every path.
        bundle = loadBundle(assetinfo.bundle_name);
        if (bundle == null || bundle.instance == null) {
            if (bundle != null) {
                bundle.Dispose();
            }
            outputErrorLog("FileLoader.load( {0} ) : {1} load failed.", name, assetinfo.bundle_name);
            callback(name, null);
            return false;
        }

        // The path inside the bundle is rebuilt from catalog data: base_dir "a/" + name "icon" +
        // extension ".png" gives "a/icon.png".
        string temp_name = assetinfo.base_dir + name + assetinfo.extension;

        AssetBundle abundle = bundle.instance.bundle;

        UnityEngine.Object temp_asset = abundle.LoadAsset(temp_name);
        // The handle is released right after LoadAsset, since the loaded object no longer needs
        // this reference.
        bundle.Dispose();

        // Stored only for successful loads with retain set; later calls then return it from
        // loadFromCache without touching the bundle.
        if (temp_asset != null && retain) {
            m_retain_assets.add(name, temp_asset);
        }

        bool ret = true;
        if (temp_asset != null) {
            callback(name, temp_asset);
        }
        else {
            // bundle を Unload してしまった場合、resources から読み込む
            ret = loadFromResources(name, (s, t) =>
            {
                callback(s, t);
            });
        }

        return ret;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アセットをロードする。
    /// 一度ロードしたモノは、外部からリリースするまで保持し続けます。
    /// Patachは勿論、Resoucesからも直接読めるようにしてます（分かりづらくてごめんなさい）
    /// </summary>
    /// <param name="path">Patch以下のPATH</param>
    /// <param name="callback">ロード完了後のコールバック</param>
    //-------------------------------------------------------------

    public bool loadAsync(string name, Action<string, UnityEngine.Object> callback, object master = null, int priority = 0, bool retain = false)
    {
        //ここは、名前をモディファイしないと使いまわせないぽ。
        if (string.IsNullOrEmpty(name)) {
            return false;
        }

        // Same normalization as load; an invalid name returns false before any callback is set up,
        // so no callback runs for it.
        if (name.StartsWith("Resources/")) {
            name = name.Substring("Resources/".Length);
        }
        name = modifyAssetName(name);
        if (string.IsNullOrEmpty(name)) {
            return false;
        }

        // An empty callback is used when none is given, so later steps can call it
        // unconditionally.
        if (callback == null) {
            callback = (name_arg, asset_arg) =>
            {
            };
        }

        UnityEngine.Object asset = loadFromCache(name);
        if (asset != null) {
            callback(name, asset);
            return true;
        }

        AssetInfo assetinfo = m_catalog.GetAssetInfo(name);
        if (assetinfo == null) {
            return loadFromResources(name, callback);
        }

        //==============================================================
        // bundle.load 失敗に備えて存在確認を行うように修正。
        //==============================================================
        BundleInfo bundleinfo = m_catalog.GetBundleInfo(assetinfo.bundle_name);
        // If the catalog lists the asset but not its bundle, the asset is read from Resources.
        if (bundleinfo == null) {
            return loadFromResources(name, callback);
        }

        //============================
        // 圧縮されていないものはメモリを
        // 浪費するので非同期の意味がない
        //============================
        if (!bundleinfo.settings.compress) {
            // Uncompressed bundles are loaded synchronously through load, which is passed false
            // for retain.
            return load(name, callback, false);
        }

        LoadAssetRequest request = null;
        // A pending load for the same name only gains another callback; this call's priority and
        // retain values are not applied to it.
        if (m_load_asset_requests.TryGetValue(name, out request)) {
            outputLog("FileLoader.loadAsync( {0} ) : Already requested.", name);
            request.callbacks.add(callback, master);
            outputLog("FileLoader.loadAsync( {0} ) finished.", name);
            return true;
        }

        request = m_load_asset_req_pool.Pop();
        request.asset_name = name;
        request.asset_info = assetinfo;
        request.priority = priority;
        request.retain = retain;
        request.loader = this;
        request.callbacks.add(callback, master);

        // Registered before loadBundleAsync, which can complete synchronously on a cache hit;
        // onLoadBundle and loadAsset then remove this entry, so adding it afterwards would leave a
        // stale one.
        m_load_asset_requests.Add(name, request);

        // The request is passed as master so its callback can be told apart from others on a
        // shared bundle request.
        loadBundleAsync(assetinfo.bundle_name, priority, request.onLoadBundle, request);
        return true;
    }

    /// <summary>
    /// Each name is loaded through the single-asset loadAsync with the shared request as callback
    /// target and master. Cached or Resources results finish during the loop, so the combined
    /// callback can fire before this method returns.
    /// </summary>
    public bool loadAsync(string[] name_list, Action<Dictionary<string, UnityEngine.Object>> callback, object master = null, int priority = 0, bool retain = false)
    {
        if (name_list == null) {
            return false;
        }

        outputLog("FileLoader.loadAsync() : num assets = {0}", name_list.Length);

        if (callback == null) {
            callback = (resources) =>
            {
            };
        }

        LoadMultiAssetsRequest request = null;
        request = new LoadMultiAssetsRequest();
        request.num_requests = name_list.Length;
        request.num_loaded = 0;
        request.num_failed = 0;
        request.callback = callback;
        // Wrapped weakly so a pending multi-load does not keep the caller alive.
        request.master = (master == null) ? null : new WeakReference(master);

        for (int i = 0, nimax = name_list.Length; i < nimax; ++i) {
            bool r = loadAsync(name_list[i], request.onLoadAsset, request, priority, retain);
            // Stops at the first name that fails validation and returns false; names already
            // started keep loading.
            if (!r) {
                return false;
            }
        }

        outputLog("FileLoader.loadAsync()");
        return true;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アセットをロードする（Resouces）
    /// </summary>
    /// <param name="path">Resouces以下のPATH</param>
    /// <param name="callback">ロード完了後のコールバック</param>
    //-------------------------------------------------------------
    public bool loadFromResources(string name, Action<string, UnityEngine.Object> callback)
    {
        // Synchronous; Resources.Load may return null and the callback still receives it. The
        // return value is true for any non-empty name, whether or not an asset was found.
        if (string.IsNullOrEmpty(name)) {
            return false;
        }

        UnityEngine.Object asset = Resources.Load(name);

        if (callback != null) {
            callback(name, asset);
        }

        return true;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アセットをロードする（Resourcesから／ロードは非同期）
    /// </summary>
    /// <param name="path">Resouces以下のPATH</param>
    /// <param name="callback">ロード完了後のコールバック</param>
    //-------------------------------------------------------------
    public bool loadFromResourcesAsync(string name, Action<string, UnityEngine.Object> callback)
    {
        // The callback runs from the loadResource coroutine after the ResourceRequest completes,
        // not during this call.
        if (string.IsNullOrEmpty(name)) {
            return false;
        }

        StartCoroutine(loadResource(name, callback));
        return true;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// キャッシュの中からロード済みアセットの検索
    /// </summary>
    /// <param name="path">アセットのパス</param>
    //-------------------------------------------------------------
    public UnityEngine.Object loadFromCache(string name)
    {
        // Only retained assets are searched; m_cached_assets is not consulted.
        UnityEngine.Object asset = null;

        asset = m_retain_assets.get(name);
        if (asset != null) {
            return asset;
        }

        return null;
    }

    /// <summary>
    /// Removes the master's callbacks from every pending asset request; the loads themselves keep
    /// running, and bundle requests are left unchanged.
    /// </summary>
    public void removeCallback(object master)
    {
        foreach (var kv in m_load_asset_requests) {
            kv.Value.callbacks.remove(master);
        }
    }

	/// <summary>
	/// Accepts an asset name or a bundle name: an asset is mapped to its bundle, and any other name
	/// is looked up as a bundle. Success reports the bundle name, while the early failures report
	/// the name as given.
	/// </summary>
	public bool DownloadBundleAsync(string name, int priority, Action<string, bool> callback)
	{
		Utility.DebugLog.output("FileLoader.DownloadBundle() : name = {0}", name);

		if(callback==null) {
			callback = (bundle_name, ok) => { };
		}

		if(m_catalog==null || m_downloader==null) {
			callback(name, false);
			return false;
		}

		AssetInfo ainfo = m_catalog.GetAssetInfo(name);
		string bundleName = (ainfo==null) ? name : ainfo.bundle_name;

		BundleInfo binfo = m_catalog.GetBundleInfo(bundleName);
		if(binfo==null) {
			callback(name, false);
			return false;
		}

		string path = INSTALL_DIR + bundleName;
		Utility.DebugLog.output("FileLoader.DownloadBundle() : bundlePath = {0}", path);

		// A download is queued when the bundle needs an update, or when its file is absent and a
		// source URL is set; otherwise it counts as already present and reports success at once.
		if(binfo.isNeedUpdate() ||
		   (!m_storage.exists(path) && !string.IsNullOrEmpty(m_source_url))) {
			m_downloader.addRequest(bundleName, m_source_url, m_install_dir, priority, callback, null);
		}
		else if(callback!=null) {
			callback(bundleName, true);
		}

		return true;
	}

	/// <summary>
	/// Calls the combined callback once with the AND of every result. For an empty array it fires
	/// immediately with true; a null array throws at names.Length.
	/// </summary>
	public bool DownloadBundlesAsync(string[] names, int priority, Action<bool> callback)
	{
		int numNames = names.Length;
		int numRequests = 0;
		bool isParsing = false;
		bool result = true;

		// isParsing holds back the callback while the loop is still issuing requests. Example: for
		// ["a","b"], if "a" finishes synchronously the count goes 1 to 0 and nothing fires yet;
		// the callback comes from the last later completion, or from the check after the loop if
		// every request finished synchronously.
		Action<string, bool> onDownload = (bundle_name, ok) => {
			result &= ok;
			numRequests--;
			if(numRequests==0 && callback!=null && !isParsing) {
				callback(result);
			}
		};

		isParsing = true;
		for(int i=0; i<numNames; i++) {
			numRequests++;
			DownloadBundleAsync(names[i], priority, onDownload);
		}
		isParsing = false;

		if(numRequests == 0 && callback!=null) {
			callback(result);
		}

		return true;
	}

    //-------------------------------------------------------------
    /// <summary>
    /// アセットのロード完了を受け取るコールバック
    /// </summary>
    /// <param name="request"></param>
    /// <param name="handle"></param>
    //-------------------------------------------------------------
    void onLoadBundle(LoadAssetRequest request, Cache<Bundle>.Handle handle)
    {
        // A valid handle passes to the loadAsset coroutine, which disposes it. Otherwise the
        // request is unregistered, the asset is read from Resources, and every waiting callback
        // receives that result before the request returns to the pool.
        string name = request.asset_name;
        outputLog("FileLoader.onLoadBundle( {0} )", name);

        if (handle != null && handle.instance != null) {
            StartCoroutine(loadAsset(request, handle));
        }
        else {
            m_load_asset_requests.Remove(request.asset_name);

            loadFromResources(request.asset_name, (a, b) =>
            {
                request.callbacks.invoke(a, b);
                request.callbacks.removeAll();
            });
            m_load_asset_req_pool.Push(ref request);
        }
        outputLog("FileLoader.onLoadBundle( {0} ) finished.", name);
    }

    /// <summary>
    /// Contains no yield before it finishes, so it runs to completion inside the StartCoroutine
    /// call that starts it.
    /// </summary>
    IEnumerator loadAsset(LoadAssetRequest request, Cache<Bundle>.Handle handle)
    {
        string name = request.asset_name;
        // Same path rule as in load: base_dir + normalized name + extension.
        string path = request.asset_info.base_dir + name + request.asset_info.extension;

        outputLog("FileLoader.loadAsset() : asset_name = {0}", path);

        if (handle == null || handle.instance == null) {
            if (handle != null) {
                handle.Dispose();
            }
            outputErrorLog("FileLoader.loadAsset() : {0} load failed.", path);
            request.callbacks.invoke(name, null);
            request.callbacks.removeAll();
            yield break;
        }

        AssetBundle bundle = handle.instance.bundle;

        UnityEngine.Object asset = bundle.LoadAsset(path);

        if (asset != null && request.retain) {
            m_retain_assets.add(name, asset);
        }
            
        // Unregistered before the callbacks run, so a callback that requests the same name starts
        // a new load instead of joining this finished one.
        m_load_asset_requests.Remove(name);

        if (asset != null) {
            request.callbacks.invoke(name, asset);
            request.callbacks.removeAll();
        }
        else {
            // bundle を Unload してしまった場合、resources から読み込む
            loadFromResources(name, (a, b) =>
            {
                request.callbacks.invoke(a, b);
                request.callbacks.removeAll();
            });
        }
        m_load_asset_req_pool.Push(ref request);

        // Releasing the handle after LoadAsset leaves the loaded asset usable.
        handle.Dispose();

        // The threshold depends on the device memory class: 90 MiB when high, 70 MiB when low, and
        // 50 MiB otherwise. Example: 60 MiB allocated on a device that is neither exceeds 50 MiB,
        // so clearCache(false) runs and retained assets are kept.
        if (m_auto_clearcache) {
            var totalUsedMemory = (uint)UnityEngine.Profiler.GetTotalAllocatedMemory();
            var thrashold = 1048576000u;
            if (Global.isSystemMemoryHigh()) {
                thrashold = 90 * 1024 * 1024;
            }
            else if (Global.isSystemMemoryLow()) {
                thrashold = 70 * 1024 * 1024;
            }
            else {
                thrashold = 50 * 1024 * 1024;
            }

            if (thrashold < totalUsedMemory) {
                outputWarningLog("pre used mem size = {0}", UnityEngine.Profiler.GetTotalAllocatedMemory());
                clearCache(false);
                outputWarningLog("post used mem size = {0}", UnityEngine.Profiler.GetTotalAllocatedMemory());
                // Lists the bundles still held by the cache after clearing, which shows what
                // stayed referenced.
                var temp = m_bundle_cache.cache_objs;
                foreach (var item in temp) {
                    outputWarningLog("bundle : {0}", item.Key);
                }
            }
        }
    }

    IEnumerator loadResource(string asset_name, Action<string, UnityEngine.Object> callback)
    {
        // The asset arrives on a later frame; a null asset is still passed to the callback.
        ResourceRequest re_req = Resources.LoadAsync(asset_name);
        yield return re_req;

        var asset = re_req.asset;
        if (callback != null) {
            callback(asset_name, asset);
        }
    }

    /// <summary>
    /// The caller owns the returned handle and must dispose it. A cached handle is returned as it
    /// is; a new load also loads each dependency recursively, releasing each dependency handle at
    /// once, and disposes the main handle and returns null if any dependency fails.
    /// </summary>
    Cache<Bundle>.Handle loadBundle(string name)
    {
        BundleInfo binfo = m_catalog.GetBundleInfo(name);
        if (binfo == null) {
            outputErrorLog("FileLoader.loadBundle( {0} ) failed.", name);
            return null;
        }

        Cache<Bundle>.Handle bundle = null;

        // cache 上の空き領域から探す
        bundle = m_bundle_cache.getHandle(name);
        if (bundle != null) {
            return bundle;
        }

        // 新規にロードする
        bundle = m_bundle_loader.load(name, m_install_dir, binfo.settings.compress);
        if (bundle == null) {
            outputErrorLog("FileLoader.loadBundle( {0} ) failed.", name);
            return null;
        }

        // 依存関係の bundle もロードしておく
        Cache<Bundle>.Handle dependence = null;
        for (int i = 0, nimax = binfo.dependencies.Count; i < nimax; ++i) {
            dependence = loadBundle(binfo.dependencies[i]);
            if (dependence == null) {
                bundle.Dispose();
                bundle = null;
                return null;
            }

            dependence.Dispose();
            dependence = null;
        }
        return bundle;
    }

    /// <summary>
    /// Ends in one of four ways: a cached handle is handed back synchronously; a pending request
    /// gains the callback; an unknown bundle gets null synchronously; or a new pooled request is
    /// registered and sent to updateBundle. Any handle delivered belongs to the callback's owner.
    /// </summary>
    void loadBundleAsync(string name, int priority, Action<string, Cache<Bundle>.Handle> callback, object master = null)
    {
        outputLog("FileLoader.loadBundleAsync( {0} )", name);

        Cache<Bundle>.Handle cache = null;

        //キャッシュからハンドルを貰う
        cache = m_bundle_cache.getHandle(name);
        if (cache != null) {
            outputLog("FileLoader.loadBundleAsync( {0} ) : Find from cache.", name);
            callback(name, cache);
            outputLog("FileLoader.loadBundleAsync( {0} ) finished.", name);
            return;
        }

        LoadBundleRequest request = null;
        if (m_load_bundle_requests.TryGetValue(name, out request)) {
            outputLog("FileLoader.loadBundleAsync( {0} ) : Already requested.", name);
            request.callbacks.add(callback, master);
            outputLog("FileLoader.loadBundleAsync( {0} ) finished.", name);
            return;
        }

        BundleInfo binfo = m_catalog.GetBundleInfo(name);
        if (binfo == null) {
            outputLog("FileLoader.loadBundleAsync( {0} ) : Not exist.", name);
            callback(name, null);
            outputLog("FileLoader.loadBundleAsync( {0} ) finished.", name);
            return;
        }

        outputLog("FileLoader.loadBundleAsync( {0} ) : New request.", name);

        request = m_load_bundle_req_pool.Pop();
        request.bundleName = name;
        request.priority = priority;
        request.loader = this;
        request.bundleInfo = binfo;
        request.callbacks.add(callback, master);

        // Registered before updateBundle so any request for this name made while it is downloading
        // or loading joins it instead of starting a second one.
        m_load_bundle_requests.Add(name, request);

        updateBundle(request);

        outputLog("FileLoader.loadBundleAsync( {0} ) finished.", name);
    }

    /// <summary>
    /// Uses the same download rule as DownloadBundleAsync; without a download the bundle goes
    /// straight to the bundle loader.
    /// </summary>
    void updateBundle(LoadBundleRequest request)
    {
        string bundleName = request.bundleName;
        string path = INSTALL_DIR + bundleName;

        outputLog("FileLoader.updateBundle( {0} )", bundleName);

        if (request.bundleInfo.isNeedUpdate() ||
            (!m_storage.exists(path) && !string.IsNullOrEmpty(m_source_url))) {
            m_downloader.addRequest(bundleName, m_source_url, m_install_dir, request.priority, request.onDownload, request);
        }
        else {
            onBundleUpdated(request);
        }

        outputLog("FileLoader.updateBundle( {0} ) finished.", bundleName);
    }

    /// <summary>
    /// On failure the request is unregistered, its handles released, every waiting callback
    /// receives null, and the request goes back to the pool.
    /// </summary>
    void onDownloadComplete(LoadBundleRequest request, bool result)
    {
        string name = request.bundleName;

        outputLog("FileLoader.onDownloadComplete( {0} )", name);

        if (result) {
            onBundleUpdated(request);
        }
        else {
            m_load_bundle_requests.Remove(name);
            request.disposeDependencies();
            request.callbacks.invoke(name, null);
            request.callbacks.removeAll();
            m_load_bundle_req_pool.Push(ref request);
        }

        outputLog("FileLoader.onDownloadComplete( {0} ) finished.", name);
    }

    void onBundleUpdated(LoadBundleRequest request)
    {
        string name = request.bundleName;

        outputLog("FileLoader.onBundleUpdated( {0} )", name);

        // The compress flag from the catalog tells the bundle loader how to open the file;
        // request.onLoadBundle stores the resulting handle on the request.
        m_bundle_loader.addRequest(name, m_install_dir, request.priority, request.bundleInfo.settings.compress, request.onLoadBundle, request);

        outputLog("FileLoader.onBundleUpdated( {0} ) finished.", name);
    }

    void onLoadBundle(LoadBundleRequest request, Cache<Bundle>.Handle handle)
    {
		string name = request.bundleName;

        outputLog("FileLoader.onLoadBundle( {0} )", name);

        // Unregistered as soon as the bundle itself is loaded, before its dependencies, so a new
        // request for this name during the dependency wait does not join this one.
        m_load_bundle_requests.Remove(name);

        if (handle == null || handle.instance == null) {
            request.disposeDependencies();
            request.callbacks.invoke(name, null);
            request.callbacks.removeAll();
            outputLog("FileLoader.onLoadBundle( {0} ) finished.", name);
            return;
        }

        BundleInfo binfo = request.bundleInfo;
        int num_dependencies = binfo.dependencies_Length;

        if (num_dependencies == 0) {
            onLoadAllDependencies(request, handle);
            outputLog("FileLoader.onLoadBundle( {0} ) finished.", name);
            return;
        }

        // Each dependency goes through the full async pipeline. Example: with two dependencies,
        // two loadBundleAsync calls are made, and the bundle completes when the second handle
        // arrives.
        for (int i = 0; i < num_dependencies; ++i) {
            loadBundleAsync(binfo.dependencies[i], request.priority, request.onLoadDependence, request);
        }

        outputLog("FileLoader.onLoadBundle( {0} ) finished.", name);

        return;
    }

    void onLoadDependence(LoadBundleRequest request, Cache<Bundle>.Handle handle)
    {
		string name = request.bundleName;
        outputLog("FileLoader.onLoadDependence( {0} )", name);

        // Dependencies are counted in arrival order, which may differ from the catalog order; a
        // null handle makes the whole bundle fail and release what it gathered.
        if (handle != null) {
            request.dependencies.Add(handle);
            if (request.dependencies.Count == request.bundleInfo.dependencies_Length) {
                onLoadAllDependencies(request, request.handle);
            }
        }
        else {
            request.disposeDependencies();
            request.callbacks.invoke(name, null);
            request.callbacks.removeAll();
        }

        outputLog("FileLoader.onLoadDependence( {0} ) finished.", name);
    }

    void onLoadAllDependencies(LoadBundleRequest request, Cache<Bundle>.Handle handle)
    {
        string bundleName = request.bundleName;
        outputLog("FileLoader.onLoadAllDependencies( {0} )", bundleName);

        // Dependency handles are attached to the bundle instance so they stay referenced alongside
        // it.
        handle.instance.dependencies.AddRange(request.dependencies);

        // Every waiting caller gets its own clone, so each one disposes its handle independently.
        request.callbacks.invoke((cb) =>
        {
            cb.func(bundleName, handle.clone());
        });

        request.callbacks.removeAll();
        m_load_bundle_req_pool.Push(ref request);

        outputLog("FileLoader.onLoadAllDependencies( {0} ) finished.", bundleName);
    }

	#endregion

	#region Field

    public static readonly string[] TAP_FX =
	{
		"ef_Line_02",
		"ef_SparklingLight_01",
		"ef_Cmn_Tap",
		"ef_Cmn_Slide",
		"bin_EeL_Cmn_Slide"
	};

	/// <summary>
	/// Initialized with capacity argument 32; emptied by clearCache and finalize.
	/// </summary>
	Utility.ObjectCache m_cached_assets = new Utility.ObjectCache();
	/// <summary>
	/// Filled by load and loadAsset when retain is set, read by loadFromCache, and emptied only by
	/// clearCache(true), clearAllCache or finalize.
	/// </summary>
	Utility.ObjectCache m_retain_assets = new Utility.ObjectCache();

	/// <summary>
	/// Shared with the BundleLoader through initialize; loadBundle and loadBundleAsync check it
	/// before loading a bundle.
	/// </summary>
	BundleCache m_bundle_cache = new BundleCache();

	/// <summary>
	/// Pending async asset loads by normalized name; while any are pending, isLoading is true and
	/// removeAllAppendFiles refuses to delete.
	/// </summary>
	Dictionary<string, LoadAssetRequest> m_load_asset_requests = new Dictionary<string, LoadAssetRequest>();
    /// <summary>
    /// Pending bundle loads by bundle name; an entry lasts from loadBundleAsync until the bundle
    /// itself loads or its download fails.
    /// </summary>
    Dictionary<string, LoadBundleRequest> m_load_bundle_requests = new Dictionary<string, LoadBundleRequest>();

    /// <summary>
    /// Reuses request objects across loads; finalize empties both pools.
    /// </summary>
    Utility.ObjectPool<LoadAssetRequest> m_load_asset_req_pool = new Utility.ObjectPool<LoadAssetRequest>();
    Utility.ObjectPool<LoadBundleRequest> m_load_bundle_req_pool = new Utility.ObjectPool<LoadBundleRequest>();

    FileCatalog m_catalog = null;
    IStorage m_storage = null;

    BundleLoader m_bundle_loader = null;
    BundleDownloader m_downloader = null;

    /// <summary>
    /// Base directory for downloads and bundle loads, and the root that the file removal methods
    /// scan.
    /// </summary>
    string m_install_dir = INSTALL_DIR;

    string m_source_url = null;

    /// <summary>
    /// The last unload operation started by clearCache, kept so another starts only after it is
    /// done.
    /// </summary>
    AsyncOperation unloadUnusedAssetsAsync = null;

    bool m_auto_clearcache = true;

	#endregion
}
