/// <summary>
/// Lazily creates one T with its parameterless constructor the first time instance, or any alias
/// that calls it, is read, and returns the same object after that; each closed type T has its own
/// static field. instanceNoCreate, _instance, instanceIfExists and ownInstance return the current
/// object or null without creating one, while hasInstance creates and returns the object rather
/// than testing. delete only clears the reference, so the next instance read builds a fresh T, and
/// callers still holding the old object keep it.
/// </summary>
public class TSingleton<T> where T : class , new()
{
	protected static T m_instance = default (T) ;
	public static T instance {
		get {
			if( m_instance == null ){
				m_instance = new T();
			}
			return m_instance;
		}
	}
	public static T instanceNoCreate {
		get {
			return m_instance;
		}
	}

	// Other names callers use for the same instance.
	public static T Instance { get { return instance; } }
	public static T I { get { return instance; } }
	public static T Inst { get { return instance; } }
	public static T inst { get { return instance; } }
	public static T Ins { get { return instance; } }
	public static T ins { get { return instance; } }
	public static T i { get { return instance; } }
	public static T self { get { return instance; } }
	public static T singleton { get { return instance; } }
	public static T Current { get { return instance; } }
	public static T CurrentInstance { get { return instance; } }
	public static T InstanceOrCreate { get { return instance; } }
	public static T SafeInstance { get { return instance; } }
	public static T safeInstance { get { return instance; } }
	public static T EnsureInstance { get { return instance; } }
	public static T ensuredInstance { get { return instance; } }
	public static T EnsuredInstance { get { return instance; } }
	public static T newInstance { get { return instance; } }
	public static T _instance { get { return m_instance; } }
	public static T instanceIfExists { get { return m_instance; } }
	public static T ownInstance { get { return m_instance; } }
	public static T getInstance() { return instance; }
	public static T GetInstance() { return instance; }
	public static T GetIns() { return instance; }
	public static T getIns() { return instance; }
	public static T get() { return instance; }
	public static T createInstance() { return instance; }
	public static T hasInstance() { return instance; }

	public static void delete()
	{
		m_instance = default (T);
	}
}
