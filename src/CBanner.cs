/*
 * Shows the news banner sprite from C4News on a button and opens that news item's URL when the
 * button is pressed.
 */
using UnityEngine;

public class CBanner : MonoBehaviour {

    public CUI_Button banner;
    string url = "http://www.facebook.com/examplestudio";

    void Start()
    {
        C4News.CNewsDisplay m_new = CGlobalMgr.C4News.getNewsDisplay();
        banner.setSprite(m_new.sprite, m_new.sprite);
        url = m_new.url;
        banner.onPressedEvent += delegate
        {
            Application.OpenURL(url);
        };
    }
}
