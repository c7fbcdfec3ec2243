/*
 * Debug button that spawns and activates the full-combo prefab and logs a message when its finish
 * event fires.
 */
using UnityEngine;

public class Debug_SpawnFullComboOnClick : MonoBehaviour
{
    public GameObject fullComboPrefab;

    void OnGUI()
    {
        if(GUI.Button(new Rect(200,200,200,50),"Spawn FullCombo"))
        {
            var go = GameObject.Instantiate(fullComboPrefab);

            go.SetActive(true);
            // The prefab needs this component on its root object, otherwise GetComponent returns
            // null.
            go.GetComponent<C4_ZENMELINFullComboFinishedEvent>().OnFullComboFinished += doSomeThingOnFullComboFinish;
        }
    }

    private void doSomeThingOnFullComboFinish()
    {
        Debug.Log("OnFullComboFinished, do something now!");
    }
}
