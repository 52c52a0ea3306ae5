/*
 * Keeps reusable objects on a stack. Pop hands out a stored instance or a new one. Push cleans an
 * object, stores it if the stack is below the limit, and clears the caller's variable.
 */
using System;
using System.Collections.Generic;

namespace Utility
{
	public interface IPooledObject
	{
		void clean();
	}

	public class ObjectPool<T> where T : IPooledObject , new()
	{
		public const long LimitObjects = 16;

		/// <summary>
		/// The field initializer is overwritten by the long constructor, which turns a limit of 0
		/// into 16. A negative limit stops Push from storing anything.
		/// </summary>
		public ObjectPool() : this(LimitObjects)
		{
		}
		
		private long limitObjects = 16;
		private Stack<T> pool = new Stack<T>();

		public ObjectPool(long limit)
		{
			if(limit == 0){
				limit = LimitObjects;
			}
			limitObjects = limit;
		}

		public long Limit
		{
			get
			{
				return limitObjects;
			}
			set
			{
				limitObjects = value;
			}
		}

		public void Clean()
		{
			pool.Clear();
		}

		public T Pop()
		{
			T obj = default(T);
			if (pool.Count > 0){
				obj = pool.Pop();
			}else{
				// For value types default(T) is non-null, so it is returned. For reference types a
				// new T is built.
				obj = (default(T) != null) ? default(T) : new T();
			}
			
			return obj;
		}
		
		public void Push(ref T obj)
		{
			if ( obj == null ){
				return;
			}
			
			// Cleaning happens even when a full stack drops the object.
			obj.clean();
			
			if ( pool.Count < limitObjects ){
				pool.Push(obj);
			}
			obj = default(T);
		}
		
	}
}
