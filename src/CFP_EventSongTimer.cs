/*
 * Counts down to a target time set through setTime, refreshing two-digit hours, minutes and
 * seconds every fifth frame. It blinks the colons and shows whole days only when a day or more
 * remains. The color setter tints every part at once and keeps the tint for the colons.
 */
using UnityEngine;
using System;

public class CFP_EventSongTimer : MonoBehaviour
{
    public GameObject clockGo;

    public GameObject DayGo;
    public SpriteRenderer DayCap;

    public SpriteRenderer[] Colons;

    public CNumberView s;

    public CNumberView m;

    public CNumberView h;

    public CNumberView d;

    /// <summary>
    /// Target moment in DateTime ticks; the countdown is this value minus now.
    /// </summary>
    private long timetick;

    Color tint = Color.white;

    public Color color
    {
        set
        {
            for (int i = 0; i < Colons.Length; i++)
            {
                Colons[i].color = value;
            }
            h.color = value;
            m.color = value;
            s.color = value;
            d.color = value;
            DayCap.color = value;
            tint = value;
        }
    }

    public void setTime(long tick)
    {
        timetick = tick;
        set();
    }

    void Update()
    {
        if ((Time.frameCount % 5) == 0)
        {
            set();
        }
    }

    void set()
    {
        TimeSpan ts = TimeSpan.FromTicks(timetick - System.DateTime.Now.Ticks);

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
        Color c = Color.white;
        // Abs keeps the blink going once the target has passed and Milliseconds turns negative.
        c.a = ((Mathf.Abs(ts.Milliseconds) < 500) ? 0 : 1);
        for (int i = 0; i < Colons.Length; i++)
        {
            Colons[i].color = c * tint;
        }

        // Hours wrap within a day, so 1.5 days left shows 12 hours and a day count of 1.
        if (ts.TotalDays >= 1)
        {
            if (d != null)
            {
                d.number = Mathf.Floor((float)ts.TotalDays).ToString();
            }
            DayGo.SetActive(true);
        }
        else
        {
            DayGo.SetActive(false);
        }
    }
}
