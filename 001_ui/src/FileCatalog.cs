/**
 *	@brief	CSVファイル
 */
public sealed class FileCatalog
{
	/// <summary>
	/// Primary is filled by LoadCatalogFile; Secondary collects RegisterAsset/RegisterBundle
	/// entries or catalogs parsed with Target.Secondary, and lookups try Primary first.
	/// </summary>
	public enum Target
	{
		Primary,		// インストール済みデータ

		Secondary,		// 差分取得データ
	}

	/// <summary>
	/// Set from the &lt;v&gt; tag of a catalog and written back as the &lt;version&gt; header by
	/// SaveVersionFile.
	/// </summary>
	public int catalogVersion { get; set; }		
	/// <summary>
	/// Set from the &lt;version&gt; line of a version file; Clean resets both versions to -1.
	/// </summary>
	public int localVersion { get; set; }		


	// 処理ステップ
	private int counter = 0;	// バージョンファイル保存頻度用カウンタ


	public FileCatalog() {}



	//! テーブル検索時のワーク
	public class WorkArea
	{
		// コンストラクタ
		public WorkArea(Target target)
		{
			this.target = target;
		}


		public Target	target;		//!< データ形式
		public string	prevAssetDir = "";	//!< 直前の「ディレクトリ」が空白だったときに使用する直前のディレクトリ名
		public System.Collections.Generic.List<string>	bundleNames = new System.Collections.Generic.List<string>();	//!< バンドル名配列（依存関係情報を書き換えるためだけのワーク）
	};

	//! 行解析関数
	private delegate bool ParseFunc(string[] params_, int line, WorkArea wa);

	// バッファサイズ
	static private int BufferSize = 512 * 1024;

	// ファイルリスト
	private System.Collections.Generic.Dictionary<string, AssetInfo> primaryAssetMap = new System.Collections.Generic.Dictionary<string, AssetInfo>();
	private System.Collections.Generic.Dictionary<string, AssetInfo> secondaryAssetMap = new System.Collections.Generic.Dictionary<string, AssetInfo>();
	private System.Collections.Generic.Dictionary<string, BundleInfo> primaryBundleMap = new System.Collections.Generic.Dictionary<string, BundleInfo>();
	private System.Collections.Generic.Dictionary<string, BundleInfo> secondaryBundleMap = new System.Collections.Generic.Dictionary<string, BundleInfo>();

	// テキスト保存用バッファ
	private System.Text.StringBuilder builder = new System.Text.StringBuilder(BufferSize);


	public static void	outputLog(string format, params object[] args)	{ Utility.DebugLog.output(Utility.DebugLog.Channel.FILE_CATALOG, format, args); }
	public static void	outputWarningLog(string format, params object[] args)	{ Utility.DebugLog.outputWarning(Utility.DebugLog.Channel.FILE_CATALOG, format, args); }
	public static void	outputErrorLog(string format, params object[] args)	{ Utility.DebugLog.outputError(Utility.DebugLog.Channel.FILE_CATALOG, format, args); }

	// ファイルリストを解放
	public void Clean()
	{
		// Resets both versions to -1 and the save counter, and empties only the Primary maps.
		this.catalogVersion = -1;
		this.localVersion = -1;
		counter = 0;

		this.primaryAssetMap.Clear();
		this.primaryBundleMap.Clear();
	}

	// アセットマップを取得
	public System.Collections.Generic.Dictionary<string, AssetInfo> GetAssetMap(Target target = Target.Primary)
	{
		switch (target)
		{
		case Target.Primary:
			return this.primaryAssetMap;

		case Target.Secondary:
			return this.secondaryAssetMap;
		}

		return null;
	}

	// バンドルマップを取得
	public System.Collections.Generic.Dictionary<string, BundleInfo> GetBundleMap(Target target = Target.Primary)
	{
		switch (target)
		{
		case Target.Primary:
			return this.primaryBundleMap;

		case Target.Secondary:
			return this.secondaryBundleMap;
		}

		return null;
	}

	// アセットを検索する
	public AssetInfo GetAssetInfo(string asset_path)
	{
		AssetInfo	asset = null;
		// Primary is searched first, so a path present in both maps resolves to the installed
		// entry.
		if (this.primaryAssetMap.TryGetValue(asset_path, out asset))
		{
			return asset;
		}

		if (this.secondaryAssetMap.TryGetValue(asset_path, out asset))
		{
			return asset;
		}

		return null;
	}

	// バンドルを検索する
	public BundleInfo GetBundleInfo(string bundle_path)
	{
		BundleInfo	bundle = null;
		if (this.primaryBundleMap.TryGetValue(bundle_path, out bundle))
		{
			return bundle;
		}

		if (this.secondaryBundleMap.TryGetValue(bundle_path, out bundle))
		{
			return bundle;
		}

		return null;
	}

	//! ファイルカタログに記載されているバンドルファイルの一覧取得
	public string[]	GetBundleFiles()
	{
		// Only Primary bundle paths are listed; Secondary entries are left out.
		string[]	files = new string[this.primaryBundleMap.Keys.Count];
		this.primaryBundleMap.Keys.CopyTo(files, 0);

		return files;
	}

	// ファイルリストをロードする
	public bool	LoadCatalogFile(string path, bool decode)
	{
		outputLog("FileCatalog.loadCatalogFile( {0} )", path);
		// The file is descrambled when decode is true and parsed into the Primary maps.
		if (!this.Load(path, OnParseLine_CatalogFile, OnParseComplete_CatalogFile, decode, Target.Primary))
		{
			outputLog("FileCatalog.loadCatalogFile( {0} ) failed.", path);
		}
		outputLog("FileCatalog.loadCatalogFile( {0} ) complete.", path);

		return true;
	}

	//! ファイルカタログの展開
	public bool	ParseCatalogFile(byte[] data, bool decode = true, Target target = Target.Primary)
	{
		// スクランブル解除
		if (decode)
		{
			// The caller's buffer is handed to Decode and then read as UTF-8; decode false treats
			// it as plain text already.
			Utility.Scramble.Decode(data);
		}

		// ローカルのファイルリストCSVを読み込み
		return Utility.CSVParser.exec(System.Text.Encoding.UTF8.GetString(data), OnParseLine_CatalogFile, OnParseComplete_CatalogFile, new WorkArea(target), ",", true);
	}

	//! バージョンファイルの展開
	public bool LoadVersionFile(string path)
	{
		outputLog("FileCatalog.loadVersionFile( {0} )", path);
		// Version files are always descrambled and only update bundles already in the Primary map,
		// so the catalog must be loaded first.
		if (!this.Load(path, OnParseLine_VersionFile, null, true))
		{
			outputLog("FileCatalog.loadVersionFile( {0} ) failed.", path);
		}
		outputLog("FileCatalog.loadVersionFile( {0} ) complete.", path);

		return true;
	}

	// バージョンファイルを保存する
	public bool SaveVersionFile(string path, int frequency = 0)
	{
		// 指定の処理ステップごとに保存処理を行うか示すカウンタを上げる
		if (frequency <= 0)
		{
			counter = 0;
		}
		else
		{
			// Saves on every frequency-th call: with frequency 3 the counter goes 1, 2, then 3 % 3
			// = 0, so two calls return true without writing and the third writes; frequency 0 or
			// less writes every time.
			if ((this.counter = ++this.counter % frequency) != 0)
			{
				return true;
			}
		}


		// プライマリのファイルリストだけを対象とする（セカンダリに入っているものはDLしていないもの）
		var	bundle_map = new System.Collections.Generic.Dictionary<string, BundleInfo>(this.primaryBundleMap);


		// ヘッダ出力
		builder.AppendFormat("<version>, {0}\n", catalogVersion);

		// アセットバンドル当バージョン情報出力
		foreach (System.Collections.Generic.KeyValuePair<string, BundleInfo> pair in bundle_map)
		{
			string		bundle_path = pair.Key;
			BundleInfo	info = pair.Value;

			// Bundles whose local_crc is 0 get no line.
			if (info.local_crc != 0)
			{
				// Writes lines such as <bundle_ver>, ui/a, 3, 0000ABCD, the CRC as eight uppercase
				// hex digits that the HexNumber parse in OnParseLine_VersionFile reads back.
				builder.AppendFormat("<bundle_ver>, {0}, {1}, {2:X8}\n", bundle_path, info.local_ver, info.local_crc);
			}
		}

		// The text is encoded as ASCII and passed to Scramble.Encode before writing, pairing with
		// the Decode that LoadVersionFile requests.
		byte[]	data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());

		// スクランブルをかけて保存する
		Utility.Scramble.Encode(data);
		try
		{
			System.IO.File.WriteAllBytes(path, data);
		}
		catch (System.Exception e)
		{
			outputErrorLog(e.Message);
			return false;
		}
		finally
		{
			// The builder is emptied in finally so the next save starts from a blank buffer
			// whether or not the write succeeded.
			builder.Length = 0;
		}

		return true;
	}


	// アセットを登録する
	public void RegisterAsset(string asset_path, AssetInfo asset)
	{
		// Registration always goes to Secondary and overwrites an existing entry for the same
		// path.
		this.secondaryAssetMap[asset_path] = asset;
	}

	// バンドルを登録する
	public void RegisterBundle(string bundle_path, BundleInfo bundle)
	{
		this.secondaryBundleMap[bundle_path] = bundle;
	}

#region Private methods

	// ファイルリストをロードする
	bool Load(string path, Utility.CSVParser.OnParseLine proc_line, Utility.CSVParser.OnParseComplete proc_complete, bool decode, Target target = Target.Primary)
	{
		// Any exception, such as a missing file or a failed read, makes Load return false.
		try
		{
			byte[]	data = System.IO.File.ReadAllBytes(path);
			if (decode)
			{
				// スクランブル解除
				Utility.Scramble.Decode(data);
			}

			// ローカルのファイルリストCSVを読み込み
			return Utility.CSVParser.exec(System.Text.Encoding.UTF8.GetString(data), proc_line, proc_complete, new WorkArea(target), ",", true);
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	//! カタログファイルパース処理
	private bool	OnParseLine_CatalogFile(string[] params_, int line, object obj)
	{
		WorkArea	wa = (WorkArea)obj;

		ParseFunc	parse_proc = null;

		// Tags other than <v>, <b> and <a> leave parse_proc null and the line is accepted
		// unchanged.
		string	tag = params_[0].Trim();
		switch (tag)
		{
		case "<v>":
			parse_proc = OnParseVersionTag;
			break;

		case "<b>":
			parse_proc = OnParseBundleTag;
			break;

		case "<a>":
			parse_proc = OnParseAssetTag;
			break;
		}

		// 解析に失敗した場合
		if (parse_proc != null && !parse_proc(params_, line, wa))
		{
			outputLog("FileCatalog.parseLine_CatalogFile() failed - Line.{0}", line);
			return false;
		}

		// 継続
		return true;
	}

	//! カタログファイル完了処理
	bool	OnParseComplete_CatalogFile(int line, object obj)
	{
		// Runs after every line: rows refer to bundles by position among accepted <b> rows, so a
		// dependency or asset bundle_name of 2 becomes the path from the third accepted <b> row.
		WorkArea	wa = (WorkArea)obj;

		// 依存情報のリストの番号をバンドル名に置き換える
		System.Collections.Generic.List<string>	bundleNames = wa.bundleNames;
		int	max_count = bundleNames.Count;
		int	depend_index;
		System.Collections.Generic.Dictionary<string, BundleInfo>	bundles = GetBundleMap(wa.target);
		foreach (System.Collections.Generic.KeyValuePair<string, BundleInfo> pair in bundles)
		{
			BundleInfo	info = pair.Value;

			for (int i = 0, count = info.dependencies.Count; i < count; ++i)
			{
				var	depend_name = info.dependencies[i];

				// Only values that parse as an int below the bundle count are replaced; other text
				// is kept as written.
				if (int.TryParse(depend_name, out depend_index) && depend_index < max_count)
				{
					info.dependencies[i] = bundleNames[depend_index];
				}
			}
		}

		// アセット情報のバンドル番号をバンドル名に置き換える
		System.Collections.Generic.Dictionary<string, AssetInfo>	assets = GetAssetMap(wa.target);
		foreach (System.Collections.Generic.KeyValuePair<string, AssetInfo> pair in assets)
		{
			AssetInfo	info = pair.Value;

			var	bundle_name = info.bundle_name;

			if (int.TryParse(bundle_name, out depend_index) && depend_index < max_count)
			{
				info.bundle_name = bundleNames[depend_index];
			}
		}

		return true;
	}

	//! バージョンタグ解析
	bool	OnParseVersionTag(string[] params_, int line, WorkArea wa)
	{
		if (params_.Length < 2)
		{
			return false;
		}

		int	version = -1;
		if (!int.TryParse(params_[1].Trim(), out version))
		{
			return false;
		}

		catalogVersion = version;
		return true;
	}

	//! バンドルタグ解析
	bool	OnParseBundleTag(string[] params_, int line, WorkArea wa)
	{
		// A <b> row needs columns 1 path, 2 patch CRC hex, 3 bundle CRC hex, 4 size, 5 type, 6
		// category, 7 keep and 8 compress; columns from 9 on are dependency indices.
		if (params_.Length < 9)
		{
			return false;
		}

		System.Collections.Generic.Dictionary<string, BundleInfo>	map = GetBundleMap(wa.target);

		string		path = params_[1].Trim();
		BundleInfo	info = new BundleInfo();

		// A repeated path keeps the first row and is not added to bundleNames, so indices count
		// only first occurrences.
		if (map.ContainsKey(path))
		{
			return true;
		}

		// パッチCRC
		if (!uint.TryParse(params_[2].Trim(), System.Globalization.NumberStyles.HexNumber, null, out info.patch_crc))
		{
			return false;
		}
		// バンドルCRC
		if (!uint.TryParse(params_[3].Trim(), System.Globalization.NumberStyles.HexNumber, null, out info.bundle_crc))
		{
			return false;
		}
		// データサイズ
		if (!long.TryParse(params_[4].Trim(), out info.size))
		{
			return false;
		}
		// 設定
		{
			// 種別
			if (string.Compare(params_[5].Trim(), 0, BundleSettings.Type.APPEND.ToString(), 0, 1, true) == 0)
			{
				// Only the first character of column 5 is compared, ignoring case, so any value
				// starting with A or a gives APPEND; anything else leaves NORMAL.
				info.settings.type = BundleSettings.Type.APPEND;
			}
			// カテゴリ
			int value = 0;
			if (!int.TryParse(params_[6].Trim(), out value))
			{
				return false;
			}
			info.settings.category = value;
			// 保持フラグ
			if (!int.TryParse(params_[7].Trim(), out value))
			{
				return false;
			}
			// Any nonzero integer sets the flag.
			info.settings.keep = value != 0;
			// 圧縮フラグ
			if (!int.TryParse(params_[8].Trim(), out value))
			{
				return false;
			}
			info.settings.compress = value != 0;
		}
		// 依存先
		for (int i = 9; i < params_.Length; ++i)
		{
			info.dependencies.Add(params_[i].Trim());
		}

		// マップに追加
		map.Add(path, info);

		// バンドル名配列に追加
		wa.bundleNames.Add(path);

		return true;
	}

	/**
	 *	アセット情報解析
	 */
	bool	OnParseAssetTag(string[] params_, int line, WorkArea wa)
	{
		// An <a> row needs columns 1 directory, 2 name, 3 base directory, 4 extension and 5 bundle
		// index.
		if (params_.Length < 6)
		{
			return false;
		}

		System.Collections.Generic.Dictionary<string, AssetInfo>	map = GetAssetMap(wa.target);

		string		dir		= params_[1].Trim();
		string		path	= params_[2].Trim();
		AssetInfo	info	= new AssetInfo();

		info.base_dir	= params_[3].Trim();
		info.extension	= params_[4].Trim();
		info.bundle_name= params_[5].Trim();

		// A blank directory reuses the previous row's: rows ui,a then an empty directory with b
		// give keys ui/a and ui/b.
		if (string.IsNullOrEmpty(dir))
		{
			dir = wa.prevAssetDir;
		}
		wa.prevAssetDir = dir;


		if (string.IsNullOrEmpty(info.base_dir))
		{
			info.base_dir = "Assets/Resources/";
		}

		// アセット名を作成する
		string	asset_path = dir + "/" + path;

		// The first row for a key wins; later duplicates are dropped but still return true.
		if (!map.ContainsKey(asset_path))
		{
			map.Add(asset_path, info);
		}

		return true;
	}

	/**
	 *	バージョン情報解析
	 */
	bool	OnParseLine_VersionFile(string[] params_, int line, object obj)
	{
		// Unknown tags are ignored; a malformed <version> or <bundle_ver> line logs its line
		// number and returns false.
		string	tag = params_[0].Trim();
		switch (tag)
		{
		case "<version>":
			{
				int value = -1;

				if (params_.Length < 2)
				{
					outputLog("FileCatalog.OnParseLine_VersionFile() failed - Line.{0}", line);
					return false;
				}
				if (!int.TryParse(params_[1].Trim(), out value))
				{
					outputLog("FileCatalog.OnParseLine_VersionFile() failed - Line.{0}", line);
					return false;
				}

				localVersion = value;
			}
			break;

		case "<bundle_ver>":
			{
				if (params_.Length < 4)
				{
					outputLog("FileCatalog.OnParseLine_VersionFile() failed - Line.{0}", line);
					return false;
				}

				string	path = params_[1].Trim();

				int	ver = -1;
				uint	crc = 0;

				if (!int.TryParse(params_[2].Trim(), out ver))
				{
					outputLog("FileCatalog.OnParseLine_VersionFile() failed - Line.{0}", line);
					return false;
				}
				if (!uint.TryParse(params_[3].Trim(), System.Globalization.NumberStyles.HexNumber, null, out crc))
				{
					outputLog("FileCatalog.OnParseLine_VersionFile() failed - Line.{0}", line);
					return false;
				}

				// The WorkArea comes from Load, which uses Target.Primary for version files.
				WorkArea	wa = (WorkArea)obj;
				System.Collections.Generic.Dictionary<string, BundleInfo>	map = GetBundleMap(wa.target);
				BundleInfo	info = null;
				// A path absent from the map is skipped, so a version entry for a bundle not in
				// the catalog is discarded.
				if (map.TryGetValue(path, out info))
				{
					info.local_ver = ver;
					info.local_crc = crc;
				}
			}
			break;
		}

		return true;
	}
#endregion
};
