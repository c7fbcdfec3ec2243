/*
 * Acts as the stage's pause switch: CMP_BGAnim play and pause events, or SetPause, set isPaused.
 * Each Update applies that flag by zeroing or restoring the shared timer's timeScale, disabling or
 * enabling the Erina and Ribbon scripts, and stopping or restoring their child Animators.
 */
using UnityEngine;

public class ZENMELIN_RabiBGAMainController : CSingleton<ZENMELIN_RabiBGAMainController>
{
    public bool isPaused;
    private Rabi_ERINAControl erinaScript;
    private Rabi_RIBBONControl ribbonScript;

    public void SetPause(bool shouldPause)
    {
        isPaused = shouldPause;
    }

    private void Awake()
    {
        // Added in Awake so the Rabi_BGATimer singleton exists on this object before Start methods
        // read it.
        gameObject.AddComponent<Rabi_BGATimer>();
    }

    private void Start()
    {
        erinaScript = CSingleton<Rabi_ERINAControl>.Instance;
        ribbonScript = CSingleton<Rabi_RIBBONControl>.Instance;

        var cmpAnim = GetComponent<CMP_BGAnim>();
        cmpAnim.onPause += BgaScript_onPause;
        cmpAnim.onPlay += BgaScript_onPlay;
        // A missed note makes Erina take damage.
        cmpAnim.onMiss += BgaScript_onMiss;
    }

    private void BgaScript_onMiss(INote note)
    {
        CSingleton<Rabi_ERINAControl>.Instance.TakeDamage();
    }

    private void BgaScript_onPlay()
    {
        isPaused = false;
    }

    private void BgaScript_onPause()
    {
        isPaused = true;
    }

    private void Update()
    {
        // The state is reapplied every frame rather than only when it changes.
        if (isPaused)
        {
            CSingleton<Rabi_BGATimer>.Instance.timeScale = 0f;
            erinaScript.enabled = false;
            ribbonScript.enabled = false;
            erinaScript.GetComponentInChildren<Animator>().speed = 0;
            ribbonScript.GetComponentInChildren<Animator>().speed = 0;
        }
        else
        {
            CSingleton<Rabi_BGATimer>.Instance.timeScale = 1f;
            erinaScript.enabled = true;
            ribbonScript.enabled = true;
            erinaScript.GetComponentInChildren<Animator>().speed = 1;
            ribbonScript.GetComponentInChildren<Animator>().speed = 1;
        }
    }
}
