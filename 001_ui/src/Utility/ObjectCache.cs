using UnityEngine;
using System.Collections.Generic;

namespace Utility
{
	//################################################################//
	/// <summary>
	/// Object cache.<br />
	/// オブジェクトキャッシュ.<br />
	/// </summary>
	//----------------------------------------------------------------//
	public class ObjectCache
	{
		//==============================================================//
		// constant
		//==============================================================//
		/// <summary>
		/// Maximum number of objects.<br />
		/// オブジェクトの最大数.<br />
		/// </summary>
		//----------------------------------------------------------------//
		public const long LIMIT_OBJECTS = 32;

		//==============================================================//
		// private
		//==============================================================//
		/// <summary>
		/// Object.
		/// </summary>
		private class CacheObject
		{
			/// <summary>
			/// Wrapping the object lets add replace the value for an existing key without touching
			/// the dictionary.
			/// </summary>
			public UnityEngine.Object obj;
		}

		/// <summary>
		/// Total number of objects.<br />
		/// オブジェクトの総数.<br />
		/// </summary>
		//----------------------------------------------------------------//
		private long	m_total_objects		= 0;
		/// <summary>
		/// Maximum number of objects.<br />
		/// オブジェクトの最大数.<br />
		/// </summary>
		//----------------------------------------------------------------//
		private long	m_limit_objects		= LIMIT_OBJECTS;
		/// <summary>
		/// Cache list.<br />
		/// キャッシュリスト.<br />
		/// </summary>
		//----------------------------------------------------------------//
		private Dictionary<string, CacheObject>	m_cache		= new Dictionary<string, CacheObject>();
		/// <summary>
		/// Historical list.<br />
		/// 履歴リスト.<br />
		/// </summary>
		//----------------------------------------------------------------//
		private List<string>					m_history	= new List<string>();

		//==============================================================//
		/// <summary>
		/// Constructor.
		/// </summary>
		//--------------------------------------------------------------------------------------------------------------//
		public ObjectCache()
		{
		}

		//==============================================================//
		// read-only property.
		//==============================================================//
		/// <summary>
		/// Gets the total number of objects.<br />
		/// オブジェクトの総数を取得する.<br />
		/// </summary>
		/// <value>Total number of objects</value>
		//--------------------------------------------------------------------------------------------------------------//
		public long TotalObjects
		{
			get
			{
				return m_total_objects;
			}
		}

		/// <summary>
		/// Maximum number of objects to get or set.<br />
		/// 許可するオブジェクトの最大数を取得または設定する.<br />
		/// </summary>
		/// <value>Maximum number of objects</value>
		//--------------------------------------------------------------------------------------------------------------//
		public long ObjectsLimit
		{
			get
			{
				return m_limit_objects;
			}
			set
			{
				// Lowering the limit evicts nothing by itself; the surplus is removed on the next
				// add.
				m_limit_objects = value;
			}
		}

		//==============================================================//
		/// <summary>
		/// I will initialize it.
		/// </summary>
		//--------------------------------------------------------------------------------------------------------------//
		public bool initialize(long limit = LIMIT_OBJECTS)
		{
			// clean resets the limit to the default, so it must run before the new limit is
			// stored.
			clean();
			m_limit_objects = limit;
			return true;
		}

		/// <summary>
		/// I will clean it.
		/// </summary>
		//--------------------------------------------------------------------------------------------------------------//
		public void clean()
		{
			m_total_objects		= 0;
			// The limit goes back to the default as well, not only the contents.
			m_limit_objects		= LIMIT_OBJECTS;
			m_cache.Clear();
			m_history.Clear();
		}

		/// <summary>
		/// It adds the object for the specified key.<br />
		/// オブジェクトを指定されたキーで追加します.<br />
		/// </summary>
		/// <returns>If complete return true.</returns>
		/// <param name="key">Key.</param>
		/// <param name="value">Object</param>
		//--------------------------------------------------------------------------------------------------------------//
		public bool add( string key, UnityEngine.Object value )
		{
			// Finding an existing key also moves it to the newest end of the history, so re-adding
			// refreshes its age without changing the count.
			CacheObject cache = null;
			// Find cache
			cache = getCacheObject( key );
			// Cache created.
			if( cache != null ) {
				cache.obj = value;
			} else {
			// Cache not created.
				cache = new CacheObject();
				cache.obj = value;
				m_cache.Add( key, cache );
				m_history.Add( key );
				// Increase the total number of caches.
				++ m_total_objects;
			}
			// Existence Confirm
			if( 0 < m_limit_objects ) {
				// Exceeding the maximum number of object caches.
				while( m_limit_objects < m_total_objects ) {
					// Runs only for a positive limit; zero or less keeps everything. history[0] is
					// the least recently used key, e.g. limit 2 holding A,B then adding C drops A.
					-- m_total_objects;
					// Erase the cache.
					m_cache.Remove( m_history[0] );
					// Erase history.
					m_history.RemoveAt(0);
				}
			}
			return true;
		}

		/// <summary>
		/// It gets the object for the specified key.<br />
		/// オブジェクトを指定されたキーで取得します.<br />
		/// </summary>
		/// <returns>If complete return Object.</returns>
		/// <param name="key">Key.</param>
		//--------------------------------------------------------------------------------------------------------------//
		public UnityEngine.Object get( string key )
		{
			CacheObject cache = null;
			// Find cache
			cache = getCacheObject( key );
			// Not found.
			if( cache == null ) {
				// A missing key and a stored null both return null.
				return null;
			}
			return cache.obj;
		}

		//==============================================================//
		/// <summary>
		/// It gets the object for the specified key.<br />
		/// オブジェクトを指定されたキーで取得します.<br />
		/// </summary>
		/// <returns>If complete return CacheObject.</returns>
		/// <param name="key">Key.</param>
		//--------------------------------------------------------------------------------------------------------------//
		private CacheObject getCacheObject( string key )
		{
			// ContainsKey throws on a null key, so add and get both reject null keys.
			CacheObject cache = null;
			// Existence Confirm
			if( m_cache.ContainsKey( key ) ) {
				int index = -1;
				// Find cache
				cache = m_cache[ key ];
				// Reorder caches
				index = m_history.IndexOf( key );
				// A key is in the history exactly once while it is in the dictionary, so IndexOf
				// finds it; the search is linear in the entry count.
				m_history.RemoveAt( index );
				m_history.Add( key );
			}
			return cache;
		}
	}
}
