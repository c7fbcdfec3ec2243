// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events): state kept, nothing drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text;
	}
}

namespace UnityEngine.Events
{
	// Its listeners would be set in a scene; none are here, so Invoke calls nothing.
	[System.Serializable]
	public class UnityEvent
	{
		public void Invoke() { }
	}
}
