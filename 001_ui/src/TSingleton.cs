/// <summary>
/// A lazily created plain singleton; instanceNoCreate returns null until instance is first used or
/// after delete.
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

	public static void delete()
	{
		m_instance = default (T);
	}
}
