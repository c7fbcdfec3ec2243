using UnityEngine;

/// <summary>
/// The one component of type T in the scene. Instance is found on first use, so it is valid from other
/// objects' Awake and right after Instantiate, and it is cleared when its object is destroyed.
/// </summary>
public abstract class CSingleton<T> : MonoBehaviour where T : CSingleton<T>
{
	static T g_instance;

	public static T Instance
	{
		get
		{
			if (g_instance == null)
				g_instance = FindObjectOfType<T>();
			return g_instance;
		}
	}

	public static GameObject InstanceGameObject
	{
		get { return Instance == null ? null : Instance.gameObject; }
	}

	protected virtual void OnDestroy()
	{
		if (g_instance == this)
			g_instance = null;
	}
}
