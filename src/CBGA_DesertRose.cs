/*
 * Reveals a particle system and a character Animation once the map passes bar 15, and hides them
 * if barTime falls back below it. It also applies addColor to an additive material every frame.
 * updateTime compares the previous and current bar time, so it acts only on crossings. Play and
 * pause events pause or resume the particles and stop or restart the character.
 */
using UnityEngine;

public class CBGA_DesertRose : MonoBehaviour {

    public CMP_BGAnim bga;
    public ParticleSystem particle;
    public MeshRenderer add;
    public Color addColor;
    public Animation character;
    /// <summary>
    /// Starting at -1 makes the first check count as a crossing when the map is already past bar
    /// 15.
    /// </summary>
    private float lastBarTime = -1;
	// Use this for initialization
	void Start () {

        bga.onPlay += delegate {
            particle.Play(true);
            // The pause stopped the character, so past bar 15 it starts again in phase.
            if (lastBarTime >= 15)
            {
                playAnimation(character);
            }
            updateTime();
        };
        bga.onPause += delegate {
            particle.Pause(true);
            character.Stop();
        };
	}
	
	// Update is called once per frame
	void Update () {
        updateTime();
        add.sharedMaterial.SetColor("_TintColor", addColor);
	}

    private void updateTime()
    {
        float barTime = (float)CSingleton<CMapPlayer>.Instance.barTime;

        if (lastBarTime < 15 && barTime >= 15)
        {
            particle.gameObject.SetActive(true);
            particle.Play(true);
            playAnimation(character);
        }
        else if (lastBarTime >= 15 && barTime < 15)
        {
            particle.gameObject.SetActive(false);
            character.Stop();
        }

        lastBarTime = barTime;
    }
    private void playAnimation( Animation anim)
    {
        anim.Rewind();
        // Speed is bars per second, so 120 bars per minute plays at 2x. The start time wraps
        // barTime by clip length, so bar 17.5 on a 4 s clip starts at 1.5 s.
        anim[anim.clip.name].speed = CSingleton<CMapPlayer>.Instance.m_mapAsset.m_barPerMin / 60;
        
        if(CSingleton<CMapPlayer>.Instance.barTime != 0)
        {
            anim[anim.clip.name].time = (float)CSingleton<CMapPlayer>.Instance.barTime % anim.clip.length;
        }
        else
        {
            // Only at bar 0 is mapTimeOffset added to the start time.
            anim[anim.clip.name].time = (float)CSingleton<CMapPlayer>.Instance.barTime % anim.clip.length + CSingleton<CMapPlayer>.Instance.mapTimeOffset;
        }

        anim.Play();
    }
}
