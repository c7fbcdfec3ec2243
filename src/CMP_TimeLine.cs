/*
 * Moves a progress head along a 1920-unit track and stretches a body bar behind it.
 */
using UnityEngine;

public class CMP_TimeLine : MonoBehaviour {

	public Transform m_Body;
	public Transform m_Head;

	public void setTime( float fraction ) {
		m_Head.localPosition = new Vector3 (fraction * 1920, 0, -10);
		// The body stops 20 units short of the head, so 0.5 gives a head at 960 and a body of 940.
		// At a fraction of 20/1920 or less, the body is hidden by a zero scale.
		if ((fraction * 1920) - 20 > 0) {
			m_Body.localScale = new Vector3(fraction * 1920 - 20, 1, 1);
		} else {
			m_Body.localScale = Vector3.zero;
		}
	}

}
