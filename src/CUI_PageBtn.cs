using UnityEngine;

/// <summary>
/// A page of buttons that opens and closes: its child objects are shown only while it is visible.
/// </summary>
public class CUI_PageBtn : MonoBehaviour
{
	bool m_visible;

	public bool visible
	{
		get { return m_visible; }
		set { setVisible(value); }
	}

	public void setVisible(bool visible)
	{
		m_visible = visible;
		foreach (Transform child in transform)
			child.gameObject.SetActive(visible);
	}
}
