/// <summary>
/// Lazily creates one shared instance of T on first read, using a double checked lock and allowing
/// a nonpublic parameterless constructor.
/// </summary>
public class Singleton<T> where T : class
{
	public static T Instance
	{
		get
		{
			if (_Instance == null)
			{
				lock (_InitLock)
				{
					if (_Instance == null)
					{
						System.Type type = typeof(T);
						_Instance = (T)System.Activator.CreateInstance(type, true);
					}
				}
			}
			return _Instance;
		}
		private set { _Instance = value; }
	}

	protected static T _Instance;
	protected static object _InitLock = new object();
};
