/*
 * Spins the object about its local z axis and moves it forward in world z every frame. Both rates
 * are tied to the StepClock step length, and the forward speed rises over time.
 */
using UnityEngine;

public class SpecialLevelConnectorPipe : MonoBehaviour
{
    StepClock sc;
    public float rotationsPerStep;
    public float distancePerStep = 10f;
    public float accelerationPerStep = 1.1f;

	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
	}
	
	void Update ()
    {
        RotateLCP();
        MoveLCP();        
    }

    void MoveLCP()
    {
        float stepLengthInSeconds = ((float)sc.stepTS.TotalMilliseconds / 1000f);
        float lengthOfAccelerationStepInSeconds = (stepLengthInSeconds * accelerationPerStep);
        
        // The per-step distance grows each second by the step length in seconds times
        // accelerationPerStep: with a 0.5 s step and 1.1, it grows by 0.55 units per second.
        distancePerStep += (Time.deltaTime * (lengthOfAccelerationStepInSeconds));

        // With a 0.5 s step and distancePerStep 10, the pipe moves 20 units per second.
        float distancePerSecond = (distancePerStep / stepLengthInSeconds);

        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (Time.deltaTime * distancePerSecond));
    }
    
    void RotateLCP()
    {
        float stepLengthInSeconds = ((float)sc.stepTS.TotalMilliseconds / 1000f);
        float rotationsPerSecond = rotationsPerStep / stepLengthInSeconds;
        // Degrees per second: a 0.5 s step with 2 rotations per step gives 1440 degrees per second.
        float degreesPerSecond = 360 * rotationsPerSecond;
        Vector3 newRotation = new Vector3(0, 0, degreesPerSecond * Time.deltaTime);

        // Rotate works in local space by default, so the spin is about the pipe's own z axis.
        transform.Rotate(newRotation);
    }
}
