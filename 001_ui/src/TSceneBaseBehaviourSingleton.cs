/*
 * Holds the single active scene behaviour of type T. Awake registers the newest object, and
 * OnDestroy clears the static only when that object is still the registered one, so destroying an
 * older duplicate leaves the newer one in place. No accessor creates an object; all return null
 * before Awake or after destruction.
 */
using UnityEngine;


public class TSceneBaseBehaviourSingleton<T> : SceneBaseBehaviour where T : SceneBaseBehaviour
{
	#region Singleton.
	// singleton
	protected static T m_instance = default(T);
	public  static T instance {
		get{ return m_instance; }
	}

	// Other names callers use for the same instance.
	public static T Instance { get { return m_instance; } }
	public static T I { get { return m_instance; } }
	public static T Inst { get { return m_instance; } }
	public static T inst { get { return m_instance; } }
	public static T ins { get { return m_instance; } }
	public static T singleton { get { return m_instance; } }
	public static T manager { get { return m_instance; } }
	public static T getInstance() { return m_instance; }
	public static T GetInstance() { return m_instance; }
	public static T Get() { return m_instance; }

	override protected void Awake()
	{
		m_instance = this as T;

		base.Awake();
	}

	override protected void OnDestroy()
	{
		if (m_instance == this as T)
			m_instance = default(T);

		base.OnDestroy();
	}
	#endregion
}
