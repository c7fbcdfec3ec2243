/*
 * Every fifth frame, shows the time left until the next free credit as hours, minutes and seconds,
 * each view optional. The colons are hidden during the first half of each second so they blink.
 */
using UnityEngine;
using System;

public class CFP_EventFreeCreditTimer : MonoBehaviour {

    public SpriteRenderer[] Colons;

    public CNumberView s;

    public CNumberView m;

    public CNumberView h;
	
	// Update is called once per frame
	void Update () {
        if ((Time.frameCount % 5) == 0)
        {
            // Remaining time is the recovery period in hours minus the ticks since the last credit
            // was added.
            TimeSpan ts = TimeSpan.FromHours(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditRecoverTime) - TimeSpan.FromTicks(System.DateTime.Now.Ticks - CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime);

            if (h != null)
            {
                h.number = System.String.Format("{0:00}", ts.Hours);
            }
            if (m != null)
            {
                m.number = System.String.Format("{0:00}", ts.Minutes);
            }
            if (s != null)
            {
                s.number = System.String.Format("{0:00}", ts.Seconds);
            }
            Color c = Colons[0].color;
            c.a = ((ts.Milliseconds < 500) ? 0 : 1);
            foreach (SpriteRenderer sp in Colons)
            {
                sp.color = c;
            }
        }
	}
}
