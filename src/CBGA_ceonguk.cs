/*
 * Starts two legacy animations at fixed bar times: fragment at bar 2 and thrunder at bar 17.9375.
 * Each stops if barTime falls back before its start. updateTime fires only on crossings between
 * the previous and current bar time. The play event resets lastBarTime to 0, so an animation
 * already past its start bar restarts in phase. Pause stops both animations.
 */
using UnityEngine;

public class CBGA_ceonguk : MonoBehaviour {

    public CMP_BGAnim bga;
    public Animation fragment;
    public Animation thrunder;

    private float lastBarTime = 0;
	// Use this for initialization
	void Start () {
        bga.onPlay += delegate
        {
            lastBarTime = 0;
            updateTime();
        };

        bga.onPause += delegate {
            fragment.Stop();
            thrunder.Stop();
        };
	}
	
	// Update is called once per frame
	void Update () {
        updateTime();
	}

    private void updateTime()
    {
        float barTime = (float)CSingleton<CMapPlayer>.Instance.barTime;
        if (lastBarTime < 2 && barTime >= 2)
        {
            playAnimation(fragment);
        }
        else if (lastBarTime >= 2 && barTime < 2)
        {
            fragment.Stop();
        }

        if (lastBarTime < 17.9375f && barTime >= 17.9375f)
        {
            playAnimation(thrunder);
        }
        else if (lastBarTime >= 17.9375f && barTime < 17.9375f)
        {
            thrunder.Stop();
        }

        lastBarTime = barTime;
    }
    private void playAnimation(Animation anim)
    {
        anim.Rewind();
        // Speed is bars per second and the start time wraps barTime by clip length. At bar 0,
        // mapTimeOffset is added instead.
        anim[anim.clip.name].speed = CSingleton<CMapPlayer>.Instance.m_mapAsset.m_barPerMin / 60;

        if (CSingleton<CMapPlayer>.Instance.barTime != 0)
        {
            anim[anim.clip.name].time = (float)CSingleton<CMapPlayer>.Instance.barTime % anim.clip.length;
        }
        else
        {
            anim[anim.clip.name].time = (float)CSingleton<CMapPlayer>.Instance.barTime % anim.clip.length + CSingleton<CMapPlayer>.Instance.mapTimeOffset;
        }

        anim.Play();
    }
}
