using UnityEngine;

/// <summary>
/// Shows the popup of the last hit grade; m_grades follows the order of ENoteHitGrade.
/// </summary>
public class CMP_GradeMeter : MonoBehaviour {

	public GameObject[] m_grades;

	public void setGrade(ENoteHitGrade grade) {
		for (int i = 0; i < m_grades.Length; i++) {
			m_grades[i].SetActive(i == (int)grade);
		}
	}
}
