/*
 * Moves an object along its local up axis and recycles it after lifeTime seconds, or when its 2D
 * trigger touches an object carrying a SinMove. Recycling detaches the smoke trail and stops its
 * emission, then hides the sprite. After the trail's particle lifetime, it reattaches and resets
 * the trail and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Missile : MonoBehaviour {
    float currentLifeTime;
    ParticleSystem smokeTrailParticle;

    public float speed = 100;
    public float lifeTime = 1;

	// Use this for initialization
	void Start () {
        
        currentLifeTime = lifeTime;
        smokeTrailParticle = GetComponentInChildren<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.up * speed * Time.deltaTime);

        currentLifeTime -= Time.deltaTime;

        if(currentLifeTime <= 0)
        {
            recycle();
        }
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.GetComponentInChildren<BGAInvade.SinMove>())
        {
            //FX
            spawnExplosion();

            recycle();
        }
    }

    void spawnExplosion()
    {

    }

    //reset for object pool
    void recycle()
    {
        currentLifeTime = lifeTime;

        // Detaching leaves already emitted smoke in place instead of moving with the missile.
        smokeTrailParticle.transform.parent = null;
        smokeTrailParticle.emissionRate = 0;

        StartCoroutine(waitAndReconstructParticle());

        GetComponent<SpriteRenderer>().enabled = false;
    }

    IEnumerator waitAndReconstructParticle()
    {
        // Waiting one particle lifetime lets the detached smoke fade out before the trail is
        // pulled back.
        yield return new WaitForSeconds(smokeTrailParticle.startLifetime);
        smokeTrailParticle.transform.parent = this.gameObject.transform;
        smokeTrailParticle.transform.localPosition = Vector3.zero;
        smokeTrailParticle.transform.localRotation = Quaternion.identity;
        smokeTrailParticle.emissionRate = 100;
        smokeTrailParticle.Stop();

        this.gameObject.active = false;
    }
}
