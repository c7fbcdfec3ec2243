/*
 * Activates gameObj only when the saved language equals lang and deactivates it otherwise, then
 * destroys this component so the check runs once.
 */
using UnityEngine;
public class CMultiLangObj : MonoBehaviour
{
    public ELanguage lang;
    public GameObject gameObj;

    void Start()
    {
        gameObj.SetActive(CGlobalMgr.SaveMgr.saveData.Setting.Language == lang);
        Destroy(this);
    }

    void Reset()
    {
        gameObj = gameObject;
    }
}
