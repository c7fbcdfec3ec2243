/*
 * Drives a boss sprite that hovers relative to Erina and fires rounds of pooled missiles. Start
 * pre-spawns pool entries and launches two endless coroutines. One fires a round every
 * shootWaitPerRound seconds and sets isShooting while it lasts, and the other picks frames from
 * the floating or shooting list by that flag. LateUpdate places the boss each frame from the
 * scaled Rabi_BGATimer clock, and timeScale 0 stops frame advance, new rounds and particle
 * emission.
 */
using System.Collections;

using UnityEngine;

public class Rabi_Boss : MonoBehaviour
{
    public GameObject[] missileList;
    public Vector2 offsetToErina = new Vector2(-7.12f, 3.83f);
    public Vector2 shootPosOffset;
    private Transform erina;
    public Sprite[] floatingSpriteList;
    public Sprite[] shootingSpriteList;
    public SpriteRenderer spriteRenderer;
    public ParticleSystem floatingParticleSystem;
    private bool isShooting;
    public float SinWaveFloatingAmplitude = 1.0f;
    public float SinWaveFloatingFrequency = 2.0f;
    public int shootCountPerRound = 10;
    public float shootRandomInDegree = 60f;
    public float shootWaitPerMissile = 0.125f;
    public float shootWaitPerRound = 2f;
    private Vector3 startAdditionalOffset = new Vector3(-5, 0, 0);
    public float floatingSpriteAnimationWaitSecPerFrame = 0.1f;

    private void Start()
    {
        for (int i = 0; i < missileList.Length; i++)
        {
            // Asks the pool to pre-spawn shootCountPerRound objects per missile prefab, the number
            // a single round fires.
            CSingleton<Rabi_BullletPool>.Instance.PreSpawnObject(missileList[i], shootCountPerRound);
        }

        erina = CSingleton<Rabi_ERINAControl>.Instance.transform;

        StartCoroutine(randomShootMissile());
        StartCoroutine(spriteAnimation());
    }

    private IEnumerator spriteAnimation()
    {
        int spriteIndex = 0;
        while (true)
        {
            if (isShooting)
            {
                spriteRenderer.sprite = shootingSpriteList[spriteIndex];
            }
            else
            {
                spriteRenderer.sprite = floatingSpriteList[spriteIndex];
            }

            yield return new WaitForSeconds(floatingSpriteAnimationWaitSecPerFrame);
            // The wait uses Unity time, so it keeps ticking while paused; only the frame increment
            // is skipped when timeScale is 0.
            if (CSingleton<Rabi_BGATimer>.Instance.timeScale != 0)
            {
                spriteIndex++;
            }

            // Wraps by the list now in use, because isShooting can change between frames and the
            // two lists may differ in length; index 5 with a 4-sprite list becomes 1.
            if (isShooting)
            {
                spriteIndex %= shootingSpriteList.Length;
            }
            else
            {
                spriteIndex %= floatingSpriteList.Length;
            }
        }
    }

    private IEnumerator randomShootMissile()
    {
        while (true)
        {
            yield return new WaitForSeconds(shootWaitPerRound);
            if (CSingleton<Rabi_BGATimer>.Instance.timeScale != 0)
            {
                // Yielding the nested coroutine makes the next round's wait start only after every
                // missile of this round has fired.
                yield return StartCoroutine(shootMissile());
            }
        }
    }

    private IEnumerator shootMissile()
    {
        isShooting = true;
        var pickUpMissile = pickRandomMissile();
        for (int i = 0; i < shootCountPerRound; i++)
        {
            // Random.value - 0.5 lies in [-0.5, 0.5], so the angle spans plus or minus half of
            // shootRandomInDegree; 60 gives -30 to 30 degrees.
            CSingleton<Rabi_BullletPool>.Instance.PoolInstantiate(pickUpMissile, transform.position + new Vector3(shootPosOffset.x, shootPosOffset.y), Quaternion.Euler(0, 0, (Random.value - .5F) * shootRandomInDegree));
            yield return new WaitForSeconds(shootWaitPerMissile);
        }
        isShooting = false;
    }

    private void LateUpdate()
    {
        // The offset starts at x = -5 and grows by half the scaled delta, so the boss slides in
        // over 10 scaled seconds and then stays clamped at zero.
        startAdditionalOffset += new Vector3(CSingleton<Rabi_BGATimer>.Instance.DeltaTime * 0.5f, 0, 0);
        if (startAdditionalOffset.x > 0)
        {
            startAdditionalOffset = Vector3.zero;
        }

        // Two sines at 0.9 and 1.7 rad/s, scaled by 0.3, give an irregular horizontal sway within
        // plus or minus 0.6.
        var mixSin = Mathf.Sin(CSingleton<Rabi_BGATimer>.Instance.Time * 0.9f) + Mathf.Sin(CSingleton<Rabi_BGATimer>.Instance.Time * 1.7f);
        mixSin *= 0.3f;
        var position = erina.position + new Vector3(offsetToErina.x + mixSin, 0) + startAdditionalOffset;
        // Y ignores Erina's height: it is the fixed offset plus a sine bob, so an amplitude of 1
        // keeps it within offsetToErina.y plus or minus 1.
        position.y = offsetToErina.y + Mathf.Sin(CSingleton<Rabi_BGATimer>.Instance.Time * SinWaveFloatingFrequency) * SinWaveFloatingAmplitude;
        transform.position = position;

        ParticleSystem.EmissionModule emission = floatingParticleSystem.emission;
        // The hover particles emit only while the stage clock runs.
        if (CSingleton<Rabi_BGATimer>.Instance.timeScale != 0)
        {
            emission.enabled = true;
        }
        else
        {
            emission.enabled = false;
        }
    }

    private GameObject pickRandomMissile()
    {
        int index = Random.Range(0, missileList.Length);
        return missileList[index];
    }
}
