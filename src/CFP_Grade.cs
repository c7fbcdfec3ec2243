/*
 * Shows one grade badge under this object by instantiating a prefab: gradeGO entry for a grade, or
 * gradeNo for no grade. Each call destroys the instance held in now first. It then parents,
 * centres and scales the new badge, and shrinks its particle to 0.6.
 */
using UnityEngine;

public class CFP_Grade : MonoBehaviour {
    public GameObject[] gradeGO;
    public GameObject gradeNo;
    public CGrade now;


    public void setGrade(EGameGrade grade) {
        if (now != null) {
            GameObject.Destroy(now.gameObject);
            now = null;
        }
        // gradeGO is indexed by the enum's integer value, so it needs an entry for every grade
        // passed in.
        now = GameObject.Instantiate(gradeGO[(int)grade]).GetComponent<CGrade>();
        now.transform.parent = transform;
        now.transform.localPosition = Vector3.zero;
        now.transform.localScale = Vector3.one;
        if (now.particle != null) {
            now.particle.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
    }

    public void setGradeNo() {
        if (now != null) {
            GameObject.Destroy(now.gameObject);
            now = null;
        }
        now = GameObject.Instantiate(gradeNo).GetComponent<CGrade>();
        now.transform.parent = transform;
        now.transform.localPosition = Vector3.zero;
        now.transform.localScale = Vector3.one;
        if (now.particle != null) {
            now.particle.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
    }
}
