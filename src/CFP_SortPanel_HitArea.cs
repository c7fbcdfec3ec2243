/*
 * Clicking this collider closes the sort panel through Cancel.
 */
using UnityEngine;

public class CFP_SortPanel_HitArea : MonoBehaviour {
    public CFP_SortPanel sortPanel;

    void OnMouseDown() {
        sortPanel.Cancel();
    }
}
