/*
 * Gives a CUI_Button the up and down sprites listed for the saved language, on Start and again on
 * every enable. A zero language value is treated as English, and the first matching entry wins.
 * When no entry matches, the button keeps its current sprites.
 */
using UnityEngine;

public class CMultiLang_Button : MonoBehaviour
{
    public CUI_Button btn;

    [System.Serializable]
    public class LangBtn
    {
        [SerializeField] public ELanguage lang;
        [SerializeField] public Sprite spUp;
        [SerializeField] public Sprite spDown;
    }
    public LangBtn[] langBtn;

    void Start()
    {
        ResetLanguage();
    }

    void Reset()
    {
        btn = GetComponent<CUI_Button>();
    }

    void OnEnable()
    {
        ResetLanguage();
    }

    public void ResetLanguage()
    {
        ELanguage lang = CGlobalMgr.SaveMgr.saveData.Setting.Language;
        if (lang == 0)
            lang = ELanguage.en;
        foreach (LangBtn entry in langBtn)
        {
            if (entry.lang == lang)
            {
                btn.setSprite(entry.spUp, entry.spDown);
                break;
            }
        }
    }
}
