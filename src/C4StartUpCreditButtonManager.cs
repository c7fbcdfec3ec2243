/*
 * Clicking this object as a button switches the start scene to its credit state.
 */
using UnityEngine;

public class C4StartUpCreditButtonManager : MonoBehaviour {
    void OnMouseUpAsButton() {
        CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.CREDIT;
    }
}
