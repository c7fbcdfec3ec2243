/*
 * Clicking the avatar frame hides the avatar, shows fullPlayerInfo in place of content and calls
 * fpui.Hide, but only once the scene has finished setup and no action blocks input.
 */
using UnityEngine;

public class CFP_AvatorFrame : MonoBehaviour
{
    public GameObject content;
    public GameObject fullPlayerInfo;
    public CFP_UIAnimation fpui;

    void OnMouseUpAsButton()
    {
        CFreePlaySceneMgr mgr = CSingleton<CFreePlaySceneMgr>.Instance;
        if (mgr.m_setupEnd && !mgr.m_actionBlock)
        {
            CSingleton<CFP_Avator>.Instance.showAvator(false);
            showFullPlayerContent(false);
            fpui.Hide(1f, false);
        }
    }

    // The compact frame and the full profile are shown in turn.
    public void showFullPlayerContent(bool show)
    {
        content.SetActive(show);
        fullPlayerInfo.SetActive(!show);
    }
}
