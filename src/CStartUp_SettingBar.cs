/*
 * Runs a tab bar: pressing a button shows its page, hides the others and slides the highlight bar
 * toward that button's x position; the first button is selected at start.
 */
using UnityEngine;

public class CStartUp_SettingBar : MonoBehaviour {
    public Transform highlightBar;
    public CStartUp_ColBtn[] Btns;
    private float target = 0;
    private float buffer = 0;


    // Use this for initialization
    void Start() {
        for(int i = 0; i < Btns.Length; i++) {
            // Copying i gives each delegate its own index; capturing i would leave every one at
            // Btns.Length.
            int x = i;
            // Assignment replaces any handler set on the button earlier.
            Btns[i].onPressedEvent = delegate() {
                setPage(Btns[x]);
            };
        }
        if (Btns.Length > 0) {
            setPage(Btns[0]);
        }
    }

    // Update is called once per frame
    void Update() {
        buffer = Mathf.Lerp(buffer, target, 10f * Time.deltaTime);
        highlightBar.localPosition = new Vector3(buffer, highlightBar.localPosition.y, highlightBar.localPosition.z);
    }

    public void setPage(CStartUp_ColBtn colBtn) {
        for (int i = 0; i < Btns.Length; i++) {
            if (Btns[i] != colBtn) {
                Btns[i].turnOn(false);
                Btns[i].page.SetActive(false);
            } else {
                // active page
                Btns[i].turnOn(true);
                Btns[i].page.SetActive(true);
                target = Btns[i].transform.localPosition.x;
            }
        }
    }
}
