/*
 * Bundle cache that recycles Bundle objects through an ObjectPool created with LIMIT_BUNDLES. When
 * an entry is destroyed, its dependency handles are disposed and its Unity bundle is unloaded
 * before the object goes back to the pool. Both removeAll overloads ignore their argument and
 * simply run clean, which removes entries whose ref_count is 1.
 */
using UnityEngine;


using Utility;

/// <summary>
/// バンドルキャッシュ
/// </summary>
public class BundleCache : Cache<Bundle>
{
	// --------------------------------------------------
	// 定数
	// --------------------------------------------------

	/// <summary>最大キャッシュ数</summary>
	public const int LIMIT_BUNDLES = 256;

	// --------------------------------------------------
	// 関数
	// --------------------------------------------------

	/// <summary>
	/// バンドルを作成
	/// </summary>
	/// <returns>バンドル</returns>
	public Bundle createBundle()
	{
		return m_bundle_pool.Pop();
	}

	/// <summary>
	/// すべて削除する
	/// </summary>
	public override void removeAll()
	{
		this.clean();
	}


	/// <summary>
	/// すべて削除する
	/// </summary>
	public override void removeAll( bool forceErase )
	{
		this.clean();
	}


	/// <summary>
	/// 整理
	/// </summary>
	public virtual void clean()
	{
		while( true )
		{
			bool removed = false;
			foreach( var pair in m_cache_objs )
			{
				// After each removal the scan restarts, because the collection has changed under
				// the enumerator. A later pass also catches any entry whose count dropped to 1
				// because of an earlier removal.
				if( pair.Value.ref_count == 1 )
				{
					this.remove( pair.Key );
					removed = true;
					break;
				}
			}
			if( !removed ) break;
		}
	}

	/// <summary>
	/// 削除時コールバック
	/// </summary>
	/// <param name="bundle">オブジェクト</param>
	protected override void destroy( Bundle bundle )
	{
		for( int i = 0, n = bundle.dependencies.Count; i < n; ++i )
		{
			bundle.dependencies[i].Dispose();
		}
		bundle.dependencies.Clear();
		// Unload(false) frees the bundle's data but leaves assets already loaded from it alive.
		bundle.bundle.Unload( false );

		m_bundle_pool.Push( ref bundle );
	}

	// --------------------------------------------------
	// 変数
	// --------------------------------------------------

	/// <summary>バンドルプール</summary>
	private ObjectPool<Bundle> m_bundle_pool = new ObjectPool<Bundle>( LIMIT_BUNDLES );
}
