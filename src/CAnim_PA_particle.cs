/*
 * Starts a particle system when the map reaches bar 67, and stops and hides it whenever barTime is
 * below that. started records whether it is running, so CMP_BGAnim pause and play only pause or
 * resume it after bar 67.
 */
using UnityEngine;

public class CAnim_PA_particle : MonoBehaviour {

    public CMP_BGAnim bga;
    public ParticleSystem paticle_system;
    bool started;

	// Use this for initialization
	void Start () {
        started = false;

        bga.onPause += delegate {
            if(started) paticle_system.Pause();
        };

        bga.onPlay += delegate {
            if(started) paticle_system.Play();
        };
	}
	void startParticle()
    {
        started = true;
        paticle_system.Play();
    }
    void stopParticle()
    {
        started = false;

        paticle_system.Stop();

    }

    // Update is called once per frame
    void Update () {
        if (CSingleton<CMapPlayer>.Instance.barTime >= 67)
        {
            if (!started)
            {
                // The object is activated before Play is called, and deactivated only after Stop.
                paticle_system.gameObject.SetActive(true);
                startParticle();
            }
        }
        else
        {
            if (started)
            {
                stopParticle();
                paticle_system.gameObject.SetActive(false);
            }
        }
	}
}
