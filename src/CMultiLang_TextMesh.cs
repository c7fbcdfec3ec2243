/*
 * Fills a TextMesh with the string for ID in the saved language, on Start and on every enable; an
 * ID with no text blanks it.
 */
using UnityEngine;

public class CMultiLang_TextMesh : MonoBehaviour {
    public TextMesh sp;
    public string ID;
    void Start()
    {
        ResetLanguage();
    }

    void OnEnable()
    {
        ResetLanguage();
    }

    public void ResetLanguage()
    {
        sp.text = CMultiLangMgr.getString(ID);
    }
}
