// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events): state kept, nothing drawn.
using System.Collections.Generic;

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
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		List<UnityAction> m_Listeners;

		public void AddListener(UnityAction call) { (m_Listeners = m_Listeners ?? new List<UnityAction>()).Add(call); }
		public void RemoveListener(UnityAction call) { if (m_Listeners != null) m_Listeners.Remove(call); }
		public void Invoke()
		{
			if (m_Listeners == null) return;
			foreach (var call in m_Listeners.ToArray()) call();
		}
	}
}
