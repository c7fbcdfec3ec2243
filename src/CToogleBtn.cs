using UnityEngine;

/// <summary>
/// An on/off switch that a tap flips. onToogleEvent is raised only when the value changes.
/// </summary>
public class CToogleBtn : MonoBehaviour
{
	public delegate void OnToogle(bool toogle);
	public event OnToogle onToogleEvent;

	public SpriteRenderer sp;
	public Sprite toogleOn;
	public Sprite toogleOff;

	bool m_toogle;

	public void setToogle(bool toogle, bool raiseEvent)
	{
		bool changed = m_toogle != toogle;
		m_toogle = toogle;
		sp.sprite = toogle ? toogleOn : toogleOff;
		if (changed && raiseEvent && onToogleEvent != null)
			onToogleEvent(toogle);
	}

	void OnMouseUpAsButton()
	{
		setToogle(!m_toogle, true);
	}
}
