/*
 * Hands the map player's AudioSource to every CBGA_Sandwich spectrum script at start. Each frame
 * it enables those scripts and the post-process chromatic aberration flicker while shouldPlay is
 * true. CMP_BGAnim play and pause events only set shouldPlay. Update applies it through
 * SetPlaying, so a change takes effect on the next frame.
 */
using UnityEngine;

public class CBGA_SandWich_Controller : MonoBehaviour {

    public IxriTroGeneralPostProcess postProcessScript;

    public CBGA_Sandwich[] audioSpectrumScripts;

    public CMP_BGAnim bgaScript;

    public bool shouldPlay = true;

	// Use this for initialization
	void Start () {
        // Any inspector value is replaced by the first IxriTroGeneralPostProcess found under this
        // object.
        postProcessScript = GetComponentInChildren<IxriTroGeneralPostProcess>();
        bgaScript.onPause += BgaScript_onPause;
        bgaScript.onPlay += BgaScript_onPlay;

        AudioSource mapAudioSource = CSingleton<CMapPlayer>.Instance.GetComponent<AudioSource>();
        foreach (var item in audioSpectrumScripts)
        {
            item.audioSource = mapAudioSource;
        }
	}

    public void SetPlaying(bool isPlaying)
    {
        postProcessScript._Random_ChromaticAberrationFlicking = isPlaying;

        foreach (var item in audioSpectrumScripts)
        {
            item.enabled = isPlaying;
        }
    }
    private void BgaScript_onPlay()
    {
        shouldPlay = true;
    }
    private void BgaScript_onPause()
    {
        shouldPlay = false;
    }
	// Update is called once per frame
	void Update () {
        SetPlaying(shouldPlay);
	}
}
