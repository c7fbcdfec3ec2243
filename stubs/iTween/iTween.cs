// Stands in for the iTween tweening library: FadeTo fades the sprites of an object and its children over time.
using UnityEngine;

public class iTween : MonoBehaviour
{
	float m_alpha;
	float m_time;
	SpriteRenderer[] m_renderers;
	float[] m_from;
	float m_start;

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_alpha = alpha;
		t.m_time = time;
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
		float k = m_time > 0f ? Mathf.Clamp01((Time.time - m_start) / m_time) : 1f;
		for (int i = 0; i < m_renderers.Length; i++)
		{
			if (m_renderers[i] == null)
				continue;
			Color c = m_renderers[i].color;
			c.a = Mathf.Lerp(m_from[i], m_alpha, k);
			m_renderers[i].color = c;
		}
		if (k >= 1f)
			Destroy(this);
	}
}
