using UnityEngine;

/// <summary>
/// A sprite button on a collider: it shows btn_down while held and raises onPressedEvent when the
/// press is released over it. A disabled button ignores presses.
/// </summary>
public class CUI_Button : MonoBehaviour
{
	public delegate void OnPressed();
	public event OnPressed onPressedEvent;

	public SpriteRenderer sp;
	public Sprite btn_up;
	public Sprite btn_down;

	bool m_enable = true;

	public void setEnable(bool enable)
	{
		m_enable = enable;
	}

	public void setSprite(Sprite up, Sprite down)
	{
		btn_up = up;
		btn_down = down;
		sp.sprite = up;
	}

	public void unSubAllEvent()
	{
		onPressedEvent = null;
	}

	void OnMouseDown()
	{
		if (m_enable)
			sp.sprite = btn_down;
	}

	void OnMouseUp()
	{
		sp.sprite = btn_up;
	}

	void OnMouseUpAsButton()
	{
		if (m_enable && onPressedEvent != null)
			onPressedEvent();
	}
}
