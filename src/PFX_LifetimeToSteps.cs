/*
 * Sets the particle system's start lifetime once at Start to lifeTimeInSteps StepClock step
 * lengths, converted from milliseconds to seconds; later changes to the step length are not
 * followed.
 */
using UnityEngine;

public class PFX_LifetimeToSteps : MonoBehaviour
{
    StepClock sc;
    public float lifeTimeInSteps = 2f;

	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();

        ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();

        // A 500 ms step with 2 steps gives a 1 s lifetime.
        float newPSLifetimeAsMilliseconds = ((float)sc.stepTS.TotalMilliseconds * lifeTimeInSteps);
        float newPSLifetimeAsSeconds = newPSLifetimeAsMilliseconds / 1000f;
        ps.startLifetime = newPSLifetimeAsSeconds;
    }
	
	void Update ()
    {
	
	}
}
