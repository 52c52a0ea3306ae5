using UnityEngine;


/// <summary>
/// A per-scene instance set in Awake and cleared in OnDestroy; it is null when no such scene is
/// loaded.
/// </summary>
public class TSceneBaseBehaviourSingleton<T> : SceneBaseBehaviour where T : SceneBaseBehaviour
{
	#region Singleton.
	// singleton
	protected static T m_instance = default(T);
	public  static T instance {
		get{ return m_instance; }
	}

	override protected void Awake()
	{
		m_instance = this as T;

		base.Awake();
	}

	override protected void OnDestroy()
	{
		m_instance = default(T);

		base.OnDestroy();
	}
	#endregion
}
