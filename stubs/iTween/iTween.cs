// Stands in for the iTween tweening library: FadeTo fades the sprites of an object and its children over time.
using UnityEngine;

public class iTween : MonoBehaviour
{
	public float alpha;
	public float time;
	SpriteRenderer[] m_renderers;
	float[] m_from;
	float m_start;

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		iTween t = target.AddComponent<iTween>();
		t.alpha = alpha;
		t.time = time;
	}

	void Start()
	{
		m_start = Time.time;
		m_renderers = GetComponentsInChildren<SpriteRenderer>();
		m_from = new float[m_renderers.Length];
		for (int i = 0; i < m_renderers.Length; i++)
			m_from[i] = m_renderers[i].color.a;
	}

	void Update()
	{
		float k = time > 0f ? Mathf.Clamp01((Time.time - m_start) / time) : 1f;
		for (int i = 0; i < m_renderers.Length; i++)
		{
			if (m_renderers[i] == null)
				continue;
			Color c = m_renderers[i].color;
			c.a = Mathf.Lerp(m_from[i], alpha, k);
			m_renderers[i].color = c;
		}
		if (k >= 1f)
			Destroy(this);
	}
}
