/*
 * Lazily finds, or creates on a new GameObject named after T, the one instance of T, and keeps it
 * across scene loads. After OnApplicationQuit, Instance returns null, so no new object is created
 * during shutdown.
 */
using UnityEngine;

public class Singleton<T> : StateBehaviour where T : Component
{
	private static T _instance;
	private static bool _destroyed = false;

	public static T Instance
	{
		get
		{
			if( _destroyed )
				return null;

			if( _instance == null )
			{
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null)
				{
					GameObject GameObjectInstance = new GameObject(typeof(T).Name);
					_instance = GameObjectInstance.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
	
	public virtual void Awake()
	{
		_destroyed = false;
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void OnApplicationQuit()
	{
		if(gameObject != null)
			Destroy(gameObject);
		
		_destroyed = true;
	}
}
