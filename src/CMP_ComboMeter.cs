/*
 * Shows the combo count as digits and can fade every digit to transparent over one second.
 */
using UnityEngine;

public class CMP_ComboMeter : MonoBehaviour {

	public CNumberView m_numberView;

	public void setNumbers( int num ) {
		m_numberView.number = num.ToString();
	}

	public void fadeOut() {
		for (int i = 0; i < m_numberView.digits.Length; i++) {
			iTween.FadeTo(m_numberView.digits[i].gameObject, 0f, 1f);
		}
	}
}
