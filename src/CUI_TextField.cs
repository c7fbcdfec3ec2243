using UnityEngine;

/// <summary>
/// A text entry field; text holds what the player typed while the field had the focus (the field
/// tapped last).
/// </summary>
public class CUI_TextField : MonoBehaviour
{
	public string text;
	static CUI_TextField s_focus;

	void OnMouseUpAsButton()
	{
		s_focus = this;
	}

	void Update()
	{
		if (s_focus == this) text += Input.inputString;
	}
}
