/*
 * Makes one MonoBehaviour of type T reachable from anywhere. A component placed in a scene
 * registers itself in Awake, and instance creates a GameObject with the component when none
 * exists. An object created that way survives scene loads and is flagged so that OnDestroy also
 * destroys its GameObject.
 */
using UnityEngine;


public class TMonoBehaviourSingleton<T> : INSMonoBehaviour where T : INSMonoBehaviour
{
	protected static T m_instance = default(T);
	static private bool m_independence = false;

	static public T instanceNoCreate {
		get{ return m_instance; }
	}

	// Other names callers use for the same instance.
	static public T Instance { get { return instance; } }
	static public T I { get { return instance; } }
	static public T Inst { get { return instance; } }
	static public T inst { get { return instance; } }
	static public T ins { get { return instance; } }
	static public T i { get { return instance; } }
	static public T self { get { return instance; } }
	static public T it { get { return instance; } }
	static public T Ref { get { return instance; } }
	static public T getInstance() { return instance; }
	static public T instance {
		get{
			if( m_instance == null ) {
				GameObject go = new GameObject( typeof(T).Name );
				m_instance = go.AddComponent< T >();
				GameObject.DontDestroyOnLoad( go );
				m_independence = true;
			}
			return m_instance;
		}
	}

	virtual protected void Awake()
	{
		m_instance = this as T;
	}

	override protected void OnDestroy()
	{
		// Only the current instance clears the static, so destroying a stale duplicate leaves the
		// live one registered.
		if( m_instance == this as T ) {
			if( m_independence ) {
				m_independence = false;
				if( m_instance != null )
					Destroy( m_instance.gameObject );
			}
			// Cleared when the current instance is destroyed, so the next use of instance makes a new object.
			m_instance = default(T);
		}

		base.OnDestroy();
	}

	static public void delete()
	{
		// Destroys only the component; its GameObject stays, and OnDestroy clears m_instance.
		GameObject.Destroy( m_instance );
	}

	static public void deleteGameObject()
	{
		if( m_instance != null )
			Destroy( m_instance.gameObject );
	}
}
