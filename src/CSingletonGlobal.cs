using UnityEngine;

/// <summary>
/// A singleton that lives across scenes: the one in the scene is kept, or one is made when none is there.
/// </summary>
public abstract class CSingletonGlobal<T> : MonoBehaviour where T : CSingletonGlobal<T>
{
	static T g_instance;

	public static T Instance
	{
		get
		{
			if (g_instance == null)
			{
				g_instance = FindObjectOfType<T>();
				if (g_instance == null)
					g_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(g_instance.gameObject);
			}
			return g_instance;
		}
	}
}
