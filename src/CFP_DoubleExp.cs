/*
 * Once the free play scene has finished setup, shows the remaining double experience time as
 * two-digit hours, minutes and seconds. While time remains the panel slides to x -960; once it
 * runs out the panel slides to x -1500 and is deactivated.
 */
using UnityEngine;

public class CFP_DoubleExp : MonoBehaviour
{
    [SerializeField]
    private Transform myTran;

    [SerializeField]
    private CNumberView s;

    [SerializeField]
    private CNumberView m;

    [SerializeField]
    private CNumberView h;

    void Start()
    {

    }

    void FreePlayLoadEnded()
    {

    }

    void Update()
    {
        if (CFreePlaySceneMgr.Instance.m_setupEnd)
        {
            // Digits refresh only every fifth frame, with checkDoubleExp called before the
            // remaining time is read.
            if ((Time.frameCount % 5) == 0 && CGlobalMgr.SaveMgr.saveData.PlayerInfo.DoubleExpTimeLeft > 0)
            {
                CPlayerInfo.checkDoubleExp();
                long left = CGlobalMgr.SaveMgr.saveData.PlayerInfo.DoubleExpTimeLeft;
                //sec
                int sec = (int)(left % 60);
                // Time is in seconds: 3725 gives sec 5, then 62 minutes, so min 2, then hour 1.
                left = (left - sec) / 60;
                int min = (int)(left % 60);
                left = (left - min) / 60;
                int hour = (int)left;

                s.number = System.String.Format("{0:00}", sec);
                m.number = System.String.Format("{0:00}", min);
                h.number = System.String.Format("{0:00}", hour);
            }
            if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.DoubleExpTimeLeft > 0)
            {
                myTran.localPosition = Vector3.Lerp(myTran.localPosition, new Vector3(-960, 280, -1800), 5.0f * Time.deltaTime);
            }
            else
            {
                myTran.localPosition = Vector3.Lerp(myTran.localPosition, new Vector3(-1500, 280, -1800), 5.0f * Time.deltaTime);
                // Lerp only nears -1500, so hiding waits until x is approximately there.
                if (Mathf.Approximately(myTran.localPosition.x, -1500.0f))
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
