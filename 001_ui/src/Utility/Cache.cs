/*
 * Keeps named objects with reference counts and hands out disposable handles that share them. add
 * stores an object with a count of 1 for the cache's own reference; getHandle and Handle.clone
 * each add 1; Handle.Dispose, remove and removeAll each take 1 away through release. When a count
 * reaches 0, or a forced release is requested, the object is passed to the overridable destroy
 * hook and its slot is set to null. remove drops the name from the dictionary at once, while
 * handles still holding the shared CacheObject keep the instance alive until they are disposed.
 */
using System;
using System.Collections.Generic;

namespace Utility
{
    public class Cache<T> where T : class
    {
        #region [Class

        /// <summary>
        /// キャッシュオブジェクトクラス
        /// </summary>
        public class CacheObject
        {
            public T        instance;   // 管理オブジェクト
            /// <summary>
            /// Counts the cache's own reference plus one per live handle; for example, add followed
            /// by getHandle gives 2.
            /// </summary>
            public int      ref_count;  // 参照カウント
        }


        /// <summary>
        /// ハンドルクラス
        /// </summary>
        public class Handle : IDisposable
        {
            public Handle(Cache<T> master, string inName, CacheObject inCacheObject)
            {
                m_master = master;
                m_name = inName;
                m_cache_obj = inCacheObject;
            }
            /// <summary>
            /// A handle that is never disposed does not return its reference when the finalizer runs,
            /// because that happens on the GC thread at an undetermined time.
            /// </summary>
            ~Handle() { dispose(false); }

            /// <summary>
            /// Returns null on an already disposed handle. Otherwise the new handle shares the same
            /// CacheObject and must be disposed separately.
            /// </summary>
            public Handle clone()
            {
                Handle r_handle = null;
                if (null != m_cache_obj)
                {
                    m_cache_obj.ref_count += 1;
                    r_handle = new Handle(m_master, m_name, m_cache_obj);
                }
                return r_handle;
            }

            // Propertyes
            public string name { get { return m_name; } }
            /// <summary>
            /// Reads null after this handle is disposed, and also once the shared object has been
            /// destroyed by another release.
            /// </summary>
            public T instance { get { return (null == m_cache_obj) ? null : m_cache_obj.instance; } }

            // Methodes
            public void Dispose()
            {
                dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Clearing m_master means a second Dispose releases nothing, so one handle never takes
            /// away more than one count. The finalizer path passes false and only drops the fields.
            /// </summary>
            protected virtual void dispose(bool is_dispose)
            {
                if (is_dispose && null != m_master)
                {
                    // The release goes to the CacheObject itself rather than through a name
                    // lookup, so it still works after remove has dropped the name.
                    m_master.onReleaseHandle(m_name, m_cache_obj);
                }
                m_master = null;
                m_name = null;
                m_cache_obj = null;
            }

            // Values
            protected Cache<T> m_master;
            protected string m_name = null;
            protected CacheObject m_cache_obj = null;
        }
        #endregion


        #region [Constructor & Destructor

        public Cache()
        {
            m_cache_objs = new Dictionary<string, CacheObject>();
        }

        #endregion


        #region [propertyes

        /// <summary>
        /// キャッシュ数を取得
        /// </summary>
        public int count { get { return m_cache_objs.Count; } }

        /// <summary>
        /// キャッシュオブジェクト辞書を取得
        /// </summary>
        public Dictionary<string, CacheObject> cache_objs { get { return m_cache_objs; } }

        #endregion


        #region pulic interface

        /// <summary>
        /// 名前付きでキャッシュを追加。 追加した時点で参照カウントは 1 になる。
        /// </summary>
        /// <param name='name'>名前</param>
        /// <param name='instance'>キャッシュオブジェクト</param>
        public bool add(string name, T instance)
        {
            // A duplicate name leaves the existing entry untouched, and the new instance is not
            // taken in.
            if (m_cache_objs.ContainsKey(name))
            {
                return false;
            }
            CacheObject cacheObj = new CacheObject();
            cacheObj.instance = instance;
            cacheObj.ref_count = 1;
            m_cache_objs.Add(name, cacheObj);
            return true;
        }

        /// <summary>
        /// 名前付きでキャッシュを追加。 返値としてキャッシュハンドルを取得できる。
        /// 追加した時点で参照カウントはハンドルの分を含めて 2 になる。
        /// </summary>
        /// <param name='name'>名前</param>
        /// <param name='instance'>キャッシュオブジェクト</param>
        /// <param name='handle'>ハンドル</param>
        public bool add(string name, T instance, ref Cache<T>.Handle handle)
        {
            if (m_cache_objs.ContainsKey(name))
            {
                return false;
            }
            CacheObject cacheObj = new CacheObject();
            cacheObj.instance = instance;
            cacheObj.ref_count = 1;
            m_cache_objs.Add(name, cacheObj);
            // The handle adds its own count, so the entry ends at 2: one for the cache and one for
            // the handle.
            handle = getHandle(name);
            return true;
        }

        /// <summary>
        /// キャッシュハンドルを取得。指定したキャッシュが存在しない場合は null を返す。
        /// </summary>
        /// <param name='name'>名前</param>
        public Handle getHandle(string name)
        {
            CacheObject cacheObj = null;
            Handle handle = null;
            if ( m_cache_objs.TryGetValue( name, out cacheObj ) )
            {
                cacheObj.ref_count++;
                handle = new Handle(this, name, cacheObj);
            }
            return handle;
        }

        /// <summary>
        /// 指定した名前のキャッシュの参照カウントを取得。
        /// 指定したキャッシュが存在しない場合は 0 を返す。
        /// </summary>
        /// <param name='name'>名前</param>
        public int getRefCount(string name)
        {
            CacheObject cacheObj = null;
            if (m_cache_objs.TryGetValue( name, out cacheObj ) ) {
                return cacheObj.ref_count;
            }
            return 0;
        }

        /// <summary>
        /// 指定した名前のキャッシュが存在するか取得。 存在する場合に true を返す。
        /// </summary>
        /// <param name='name'>名前</param>
        public bool isExist(string name)
        {
            return m_cache_objs.ContainsKey(name);
        }


        /// <summary>
        /// 指定した名前のキャッシュの参照カウントを -1 して、一覧から外す。
        /// 参照カウントが 0 になると、キャッシュは破棄される。
        /// </summary>
        public virtual void remove(string name)
        {
            remove(name, false);
        }

        /// <summary>
        /// 指定した名前のキャッシュの参照カウントを -1 して、一覧から外す。
        /// 参照カウントが 0 になるか強制解放の場合、キャッシュは破棄される。
        /// </summary>
        public virtual void remove(string name, bool force_release)
        {
            // Trace: add (1), getHandle (2), then remove lowers the cache's count to 1 and drops
            // the name while keeping the instance; disposing the handle then brings the count to 0
            // and calls destroy. An unknown name does nothing.
            CacheObject cacheObj = null;
            if (m_cache_objs.TryGetValue( name, out cacheObj ) )
            {
                release(cacheObj, force_release);
                m_cache_objs.Remove(name);
            }
        }

        /// <summary>
        /// キャッシュ全てを参照カウントに関係なく削除する。
        /// </summary>
        public virtual void removeAll()
        {
            removeAll(false);
        }

        /// <summary>
        /// キャッシュ全てを参照カウントに関係なく削除する。
        /// </summary>
        public virtual void removeAll(bool force_release)
        {
            // Without force_release, entries that still have handles keep their instances; only
            // the dictionary is emptied.
            foreach (var pair in m_cache_objs)
            {
                release(pair.Value, force_release);
            }
            m_cache_objs.Clear();
        }

        #endregion


        #region protected interface

        /// <summary>
        /// 参照カウントを -1 し、0 になるか強制解放の場合は
        /// instance を破棄して null にする
        /// </summary>
        protected virtual void release(CacheObject cacheObj, bool force_release)
        {
            // The count is lowered before the null check, so counts stay matched even after a
            // forced destroy. With a handle open, remove(name, true) takes the count from 2 to 1
            // and destroys the instance; the handle's later Dispose brings the count to 0 and
            // returns at the null check.
            cacheObj.ref_count -= 1;

            if (null == cacheObj.instance) { return; }

            if (0 == cacheObj.ref_count || force_release )
            {
                destroy(cacheObj.instance);
                cacheObj.instance = null;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to free the instance.
        /// </summary>
        protected virtual void destroy(T instance)
        {
        }

        protected virtual void onReleaseHandle(string name, CacheObject cacheObj)
        {
            release(cacheObj, false);
        }

        #endregion


        #region values
        protected Dictionary<string, CacheObject> m_cache_objs;
        #endregion
    }
}
