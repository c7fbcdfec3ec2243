/*
 * Forwards each press of its CUI_Button to its own onPressedEvent, if one is set, and shows or
 * hides its selection marker.
 */
using UnityEngine;

public class CStartUp_ColBtn : MonoBehaviour {

    public GameObject selecting;
    public CUI_Button btn;

    public GameObject page;

    public delegate void OnPressed();
    public OnPressed onPressedEvent;
	// Use this for initialization
	void Awake () {
        btn.onPressedEvent += delegate() {
            if (onPressedEvent != null){
                onPressedEvent();
			}
        };
	}

    public void turnOn(bool on) {
		// The selection marker is optional; without one, turnOn does nothing.
		if (selecting) {
			selecting.SetActive(on);
		}
    }
}
