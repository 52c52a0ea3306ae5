/*
 * Keeps an ordered list of delegates with one or two arguments. Each delegate can be tied to an
 * owner object that is held only through a WeakReference, so the list does not keep owners alive.
 * Entries are Callback objects taken from an ObjectPool when added and pushed back into it when
 * removed. invoke runs each entry whose owner is absent or still alive, and remove drops entries
 * by owner. Entries whose owner has been collected are skipped at invoke time but stay in the list
 * until removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Utility
{
    //=============================================================================
    /// <summary>
    ///     引数を1つ持つコールバック一覧
    /// </summary>
    //=============================================================================
    public class CallbackList<ARG_0>
    {
        #region Class
        /// <summary>
        /// Pooled entry that pairs a delegate with an optional weak owner; create fills it and
        /// returns it, so it can be added in one expression.
        /// </summary>
        public class Callback : IPooledObject
        {
            public Action<ARG_0>    func;
            public System.WeakReference master;

            public Callback create(Action<ARG_0> f, System.Object m )
            {
                func = f;
                // The owner is wrapped in a new WeakReference. Passing a WeakReference through the
                // other overload stores that same object instead.
                if (null != m) { master = new System.WeakReference(m); }
                return this;
            }
            public Callback create(Action<ARG_0> f, System.WeakReference m)
            {
                func = f;
                master = m;
                return this;
            }
            /// <summary>
            /// Drops both references, so the entry no longer holds a delegate or an owner.
            /// </summary>
            public void clean()
            {
                func = null;
                master = null;
            }
        }
        #endregion


        #region Public method

        /// <summary>
        /// A null action is ignored. The same delegate may be added more than once, and it then
        /// runs once per entry.
        /// </summary>
        public void add( Action<ARG_0> action, System.Object master = null )
        {
            if (null != action)
            {
                m_callbacks.Add(m_cb_pool.Pop().create(action, master));
            }
        }

        public void add(Action<ARG_0> action, System.WeakReference master = null)
        {
            if ( null != action )
            {
                m_callbacks.Add(m_cb_pool.Pop().create(action, master));
            }
        }

        public void add(CallbackList<ARG_0> list)
        {
            if (null != list)
            {
                // Each entry is copied into a new one from this list's own pool, so the two lists stay
                // independent.
                foreach (Callback cb in list.m_callbacks)
                {
                    // The WeakReference object is shared between the two entries, so both copies
                    // see their owner die at the same time.
                    m_callbacks.Add(m_cb_pool.Pop().create(cb.func, cb.master));
                }
            }
        }

        public void remove(System.Object _master)
        {
            System.Object master = _master;
            if (null == master) { return; }
            // Owners are matched by reference identity with the weak target, and every matching
            // entry is returned to the pool. An entry whose owner has already been collected never
            // matches a non-null owner.
            m_callbacks.RemoveAll(
                ( Callback cb ) => 
                {
                    if (null != cb.master && cb.master.Target == master)
                    {
                        m_cb_pool.Push(ref cb);
                        return true;
                    }
                    return false;
                }
            );
        }

        public void remove(System.WeakReference master)
        {
            System.WeakReference _master = master;
            if (null == master) { return; }
            m_callbacks.RemoveAll(
                (Callback cb) =>
                {
                    // Targets are compared, not the WeakReference objects. If the given reference
                    // is already dead, its Target is null, so every entry whose owner has been
                    // collected also matches and is removed.
                    if (null != cb.master && cb.master.Target == master.Target)
                    {
                        m_cb_pool.Push(ref cb);
                        return true;
                    }
                    return false;
                }
            );
        }

        /// <summary>
        /// Every entry goes back to this list's pool, and the list is left empty.
        /// </summary>
        public void removeAll()
        {
            m_callbacks.RemoveAll(
                (Callback cb) =>
                {
                    m_cb_pool.Push(ref cb);
                    return true;
                }
            );
        }

        public void invoke(ARG_0 arg_0)
        {
            // The list is copied first, so callbacks added during invoke wait for the next call;
            // entries removed during invoke are not called.
            Callback[] snapshot = m_callbacks.ToArray();
            for (int i = 0; i < snapshot.Length; ++i)
            {
                Callback callback = snapshot[i];

                // An entry without an owner always runs; one whose owner has been collected is
                // skipped. An exception thrown by a callback stops the remaining ones.
                if (m_callbacks.Contains(callback) && (null == callback.master || callback.master.IsAlive))
                {
                    callback.func(arg_0);
                }
            }
        }

        /// <summary>
        /// Hands each live entry itself, not just its delegate, to action. It walks the list
        /// directly rather than a snapshot, so entries appended during the walk lie past the count
        /// taken at the start and are not visited.
        /// </summary>
        public void invoke(Action<Callback> action)
        {
            int size = m_callbacks.Count;
            for (int i = 0; i < size; ++i)
            {
                Callback callback = m_callbacks[i];

                if (null == callback.master || callback.master.IsAlive)
                {
                    action( callback );
                }
            }
        }

        #endregion


        #region Private value

        /// <summary>
        /// Entries in call order; the pool belongs to this list alone.
        /// </summary>
        private List<Callback> m_callbacks = new List<Callback>();
        private ObjectPool<Callback> m_cb_pool = new ObjectPool<Callback>();

        #endregion
    }

    //=============================================================================
    /// <summary>
    ///     引数を2つ持つコールバック一覧
    /// </summary>
    //=============================================================================
    public class CallbackList<ARG_0, ARG_1>
    {
        #region Class
        /// <summary>
        /// Uses the same pooling and weak-owner scheme as the one-argument list, with two-argument
        /// delegates.
        /// </summary>
        public class Callback : IPooledObject
        {
            public Action<ARG_0, ARG_1> func;
            public System.WeakReference master;

            public Callback create(Action<ARG_0, ARG_1> f, System.Object m)
            {
                func = f;
                if (null != m) { master = new System.WeakReference(m); }
                return this;
            }
            public Callback create(Action<ARG_0, ARG_1> f, System.WeakReference m)
            {
                func = f;
                master = m;
                return this;
            }
            public void clean()
            {
                func = null;
                master = null;
            }
        }
        #endregion


        #region Public method

        public void add(Action<ARG_0, ARG_1> action, System.Object master = null)
        {
            if (null != action)
            {
                m_callbacks.Add(m_cb_pool.Pop().create(action, master));
            }
        }
        public void add(Action<ARG_0, ARG_1> action, System.WeakReference master = null)
        {
            if (null != action)
            {
                m_callbacks.Add(m_cb_pool.Pop().create(action, master));
            }
        }

        public void add(CallbackList<ARG_0, ARG_1> list)
        {
            if (null != list)
            {
                foreach (Callback cb in list.m_callbacks)
                {
                    // As in the one-argument list, each copy comes from this list's pool but
                    // shares the source entry's WeakReference.
                    m_callbacks.Add(m_cb_pool.Pop().create(cb.func, cb.master));
                }
            }
        }

        public void remove(System.Object _master)
        {
            System.Object master = _master;
            if (null == master) { return; }
            m_callbacks.RemoveAll(
                (Callback cb) =>
                {
                    if (null != cb.master && cb.master.Target == master)
                    {
                        m_cb_pool.Push(ref cb);
                        return true;
                    }
                    return false;
                }
            );
        }
        public void remove(System.WeakReference master)
        {
            System.WeakReference _master = master;
            if (null == master) { return; }
            m_callbacks.RemoveAll(
                (Callback cb) =>
                {
                    if (null != cb.master && cb.master.Target == master.Target)
                    {
                        m_cb_pool.Push(ref cb);
                        return true;
                    }
                    return false;
                }
            );
        }

        public void removeAll()
        {
            m_callbacks.RemoveAll(
                (Callback cb) =>
                {
                    m_cb_pool.Push(ref cb);
                    return true;
                }
            );
        }

        public void invoke(ARG_0 arg_0, ARG_1 arg_1)
        {
            // Uses the same snapshot and Contains check as the one-argument invoke: entries added
            // during the call wait for the next call, and removals made during the call take
            // effect at once.
            Callback[] snapshot = m_callbacks.ToArray();
            for (int i = 0; i < snapshot.Length; ++i)
            {
                Callback callback = snapshot[i];

                if (m_callbacks.Contains(callback) && (null == callback.master || callback.master.IsAlive))
                {
                    callback.func(arg_0, arg_1);
                }
            }
        }

        public void invoke(Action<Callback> action)
        {
            int size = m_callbacks.Count;
            for (int i = 0; i < size; ++i)
            {
                Callback callback = m_callbacks[i];

                // Entries whose owner has been collected are not passed to action.
                if (null == callback.master || callback.master.IsAlive)
                {
                    action( callback );
                }
            }
        }

        #endregion


        #region Private value

        private List<Callback> m_callbacks = new List<Callback>();
        private ObjectPool<Callback> m_cb_pool = new ObjectPool<Callback>();
        #endregion
    }
}
