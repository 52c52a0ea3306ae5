/*
 * Pooled record that pairs a Unity AssetBundle with its name and with cache handles to the bundles
 * it depends on; clean() resets all three before the object is reused.
 */
using UnityEngine;

using System.Collections.Generic;

using Utility;

/// <summary>
/// バンドル
/// </summary>
public class Bundle : IPooledObject
{
	// --------------------------------------------------
	// 変数
	// --------------------------------------------------

	/// <summary>ファイルパス</summary>
	public string name = null;

	/// <summary>UnityEngineのアセットバンドル</summary>
	public UnityEngine.AssetBundle bundle = null;

	/// <summary>依存性バンドル</summary>
	public List<Cache<Bundle>.Handle> dependencies = new List<Cache<Bundle>.Handle>();

	/// <summary>
	/// クリア
	/// </summary>
	public void clean()
	{
		this.name = null;
		this.bundle = null;
		// The handles are cleared without being disposed; BundleCache.destroy disposes them before
		// the object returns to the pool.
		this.dependencies.Clear();
	}
}
