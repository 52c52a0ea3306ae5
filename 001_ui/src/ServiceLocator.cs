/*
 * Keeps one MonoBehaviour per type T. The first use of instance creates it on a new GameObject
 * named after T, which survives scene loads and is parented under a shared ServiceLocatorRoot
 * obtained through the same locator. instanceNoCreate returns the current object or null and never
 * creates one. delete destroys the GameObject and resets the state, so the next instance call
 * builds a new one.
 */
using System;
using UnityEngine;


#region ServiceLocator
public static class ServiceLocator<T> where T : UnityEngine.MonoBehaviour
{
	static T implementation;
	static bool isInisitallized = false;
	static public T instance {
		get {
			if( isInisitallized == false )
				set( null );
			return instanceNoCreate;
		}
	}

	static System.WeakReference refTarget = null;
	static public T instanceNoCreate {
		get { return (refTarget != null) ? (T)refTarget.Target : null; }
	}

	// Other names callers use for the same instance.
	static public T Instance { get { return instance; } }
	static public T I { get { return instance; } }
	static public T inst { get { return instance; } }
	static public T i { get { return instance; } }
	static public T InstanceOrNull { get { return instanceNoCreate; } }
	static public T Resolve() { return instance; }
	static public T GetService() { return instance; }

	static public void delete(){
		if (implementation != null)
		{
			isInisitallized = false;
			refTarget = null;

			MonoBehaviour.Destroy (implementation.gameObject);
			implementation = null;
		}
	}

	static void set(T service)
	{
		if (service != null)
		{
			implementation = service;
		}
		else
		{
			GameObject go = new GameObject(typeof(T).Name);
			implementation = go.AddComponent<T>();
		}

		refTarget = new System.WeakReference( implementation );

		MonoBehaviour.DontDestroyOnLoad(implementation);
		// The root is skipped here because asking the locator for its own root while building it
		// would recurse.
		if( typeof(T) != typeof( ServiceLocatorRoot ) )
			implementation.transform.parent = ServiceLocator<ServiceLocatorRoot>.instance.transform;

		isInisitallized = true;
	}
}

public class ServiceLocatorRoot : MonoBehaviour
{
	public void pause()
	{
		// Disables every MonoBehaviour found, then re-enables the roots so this component stays
		// on.
		MonoBehaviour[] objlist = FindObjectsOfType (typeof(MonoBehaviour)) as MonoBehaviour[];

		foreach (MonoBehaviour obj in objlist)
			obj.enabled = false;

		ServiceLocatorRoot[] roots = FindObjectsOfType (typeof(ServiceLocatorRoot)) as ServiceLocatorRoot[];

		foreach (ServiceLocatorRoot root in roots)
			root.enabled = true;
	}
}
#endregion
