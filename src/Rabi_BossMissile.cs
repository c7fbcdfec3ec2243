using System.Collections;

using UnityEngine;

/// <summary>
/// Pooled homing missile. Steers toward the player character and goes back to the pool on timeout
/// or when it falls low.
/// </summary>
public class Rabi_BossMissile : MonoBehaviour
{
    public float lifeTimeInSecond = 5;
    public Sprite[] spriteListLoop;
    public float spriteChangeTime = 0.1f;
    private Transform target;
    public float destoryBelowWorldY;
    public float initSpeed;
    public float accelaration;
    public float trackStrength;
    private float speed;
    private Rigidbody2D rb;
    public ParticleSystem tailParticle;
    public SpriteRenderer spriteRenderer;

    private void Start()
    {
        target = CSingleton<Rabi_ERINAControl>.Instance.transform;
        rb = gameObject.AddComponent<Rigidbody2D>();
        speed = initSpeed;
    }

    // Runs on every hand-out from the pool, as deactivating stops the coroutines. This lifetime
    // uses Unity time, so it keeps counting while the stage is paused.
    private void OnEnable()
    {
        StartCoroutine(lifeTimeCounter());
        StartCoroutine(spriteAnimation());
    }

    private IEnumerator spriteAnimation()
    {
        int index = 0;
        while (true)
        {
            yield return new WaitForSeconds(spriteChangeTime);
            spriteRenderer.sprite = spriteListLoop[index];
            index++;
            index %= spriteListLoop.Length;
        }
    }

    private IEnumerator lifeTimeCounter()
    {
        yield return new WaitForSeconds(lifeTimeInSecond);
        ExplodeSelf();
    }

    private void FixedUpdate()
    {
        if (CSingleton<Rabi_BGATimer>.Instance.timeScale == 0)
        {
            // Kinematic and asleep while paused, so neither gravity nor its velocity moves it.
            rb.isKinematic = true;
            rb.Sleep();
            return;
        }

        rb.isKinematic = false;
        Vector2 displaceToTarget = ((Vector2)transform.position) - ((Vector2)target.transform.position);
        // Aims at a point one unit to the left of the target.
        displaceToTarget = displaceToTarget + new Vector2(1, 0);
        displaceToTarget.Normalize();
        // The sign of the cross product picks the turn direction, and its size sets how fast it
        // turns.
        float crossProduct = Vector3.Cross(displaceToTarget, transform.right).z;

        rb.angularVelocity = trackStrength * crossProduct;
        rb.velocity = transform.right * speed;
        speed += accelaration;

        if (transform.position.y <= destoryBelowWorldY)
        {
            ExplodeSelf();
        }
    }

    private void ExplodeSelf()
    {
        StartCoroutine(disableRenderThenRecycle());
    }

    private IEnumerator disableRenderThenRecycle()
    {
        // Hides the sprite and stops the tail, then restores both after one second before pooling,
        // so the reused missile is visible.
        spriteRenderer.enabled = false;
        ParticleSystem.EmissionModule em = tailParticle.emission;
        em.enabled = false;
        yield return new WaitForSeconds(1);
        spriteRenderer.enabled = true;
        em.enabled = true;
        speed = initSpeed;
        rb.Sleep();
        CSingleton<Rabi_BullletPool>.Instance.PoolDestroy(gameObject);
    }
}
