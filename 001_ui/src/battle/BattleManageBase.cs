/*
 * Base for scene components that expose a single static instance of the concrete type T. Awake
 * sets the instance and makes sure the file loader and effect manager are initialized; OnDestroy
 * clears it. Each T has its own static field.
 */
using UnityEngine;

namespace battle
{
	/// <summary>
	/// 戦闘シーンで使うマネージャのベース.
	/// </summary>
	/// <typeparam name="T">マネージャの型.</typeparam>
	public class BattleManageBase< T > : MonoBehaviour
	where T : MonoBehaviour
	{
		private static T m_instance = null;

		public static T instance{ get{ return m_instance; } }
		// Other names callers use for the same instance.
		public static T Instance{ get{ return m_instance; } }

		protected virtual void Awake() {
			// Assumes T is the subclass itself. Otherwise the cast yields null and instance stays
			// null.
			m_instance = this as T;
			ServiceLocator< FileLoader >.instance.initialize();
			// The effect manager is initialized only on the first manager that finds it
			// uninitialized, and later Awakes skip it.
			if( !TSingleton< EffectMgr >.ensuredInstance.checkInitialize ) {
				TSingleton< EffectMgr >.ensuredInstance.initialize( null );
			}
		}

		protected virtual void OnDestroy() {
			m_instance = null;
		}
	}
}
