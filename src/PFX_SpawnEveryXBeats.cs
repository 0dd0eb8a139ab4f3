/*
 * Emits one particle at the object's position on every spawnEveryXBeats-th StepClock step, after
 * an optional delay of startDelayInBeats steps, with an optional extra emission on the first step.
 */
using UnityEngine;

public class PFX_SpawnEveryXBeats : MonoBehaviour
{
    StepClock sc;
    ParticleSystem ps;
    public int spawnEveryXBeats = 1;
    public int startDelayInBeats;
    public int beatCounter;
    public bool spawnOnFirstBeat;
    bool delayedStart = true;

	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();

        ps = gameObject.GetComponent<ParticleSystem>();
	}

    void Update()
    {
        if (sc.stepFrame == true)
        {
            OnStep();
        }
    }

    void OnStep()
    {
        // With a delay of 2 and spawnEveryXBeats of 3, the counter resets on step 2, and the first
        // regular emission comes on step 5.
        beatCounter++;
        if (delayedStart == true)
        {
            if (beatCounter >= startDelayInBeats)
            {
                delayedStart = false;
                beatCounter = 0;
            }
        }

        // Fires on the first step even while the delay is running, then clears itself so it runs
        // once.
        if (spawnOnFirstBeat == true)
        {
            SpawnPFX();
            spawnOnFirstBeat = false;
        }
        
        if (beatCounter == spawnEveryXBeats)
        {
            SpawnPFX();
            beatCounter = 0;
        }
    }


    void SpawnPFX()
    {
        float psStartSize = ps.startSize;
        float psStartLifetime = ps.startLifetime;
        Color32 psStartColor = ps.startColor;
        ps.Emit(transform.position, Vector3.zero, psStartSize, psStartLifetime, psStartColor);
    }
}
