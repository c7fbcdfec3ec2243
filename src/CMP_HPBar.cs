using UnityEngine;

/// <summary>
/// The HP bar is only shown in Bleed mode; hp is the fraction 0..1 of the bar's full length.
/// </summary>
public class CMP_HPBar : MonoBehaviour {

	public Transform m_bar;

	public float hp {
		set {
			m_bar.localScale = new Vector3(value, 1, 1);
		}
	}

	public void setUp() {
		gameObject.SetActive(CSingleton<CMapPlayer>.Instance.m_mode.Bleed);
		hp = 1;
	}
}
