/*
 * Counts a displayed number up from 0 to targetNumber. setNumber resets the count, and Update
 * eases toward the target, snapping once within 0.5. Each step writes the truncated integer and
 * shifts two-digit values 15 units right.
 */
using UnityEngine;

public class CFP_LevelNumber : MonoBehaviour {
    public CNumberView number;
    float current;

    public int targetNumber;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // The 0.01 tolerance stops updates once the snap below has set current exactly to the
        // target.
        if (Mathf.Abs(current - targetNumber) > 0.01) {
            current = Mathf.Lerp(current, targetNumber, 9 * Time.deltaTime);
            if (Mathf.Abs(current - targetNumber) < 0.5f) {
                current = targetNumber;
            }
            setNumberInternal((int)current);
        }
    }

    public void setNumber(int num) {
        targetNumber = num;
        current = 0;
    }

    private void setNumberInternal(int num) {
        number.number = num.ToString();
        // Only two-digit values are shifted; one digit and three or more digits use the same
        // position.
        if (num.ToString().Length == 2) {
            number.transform.localPosition = new Vector3(15, -4, -20);
        } else {
            number.transform.localPosition = new Vector3(0, -4, -20);
        }
    }
}
