/*
 * Sets a SpriteRenderer's sprite to the one listed for the saved language, on Start and again on
 * every enable. A zero language value counts as English, and the first matching entry wins. When
 * none matches, the sprite is left unchanged.
 */
using UnityEngine;

public class CMultiLang_Sprite : MonoBehaviour
{
    public SpriteRenderer sp;

    [System.Serializable]
    public class LangSprite
    {
        [SerializeField] public ELanguage lang;
        [SerializeField] public Sprite sp;
    }
    public LangSprite[] langSp;

    void Start()
    {
        ResetLanguage();
    }

    void Reset()
    {
        sp = GetComponent<SpriteRenderer>();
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
        foreach (LangSprite lang_sp in langSp)
        {
            if (lang_sp.lang == lang)
            {
                sp.sprite = lang_sp.sp;
                break;
            }
        }
    }
}
