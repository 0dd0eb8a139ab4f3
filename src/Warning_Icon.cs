/*
 * On each StepClock step, emits one particle at the parent StepShot's next position as a warning
 * of where it will be. Nothing is emitted when there is no next position or when that position is
 * within 0.1 of the object named Start.
 */
using UnityEngine;

public class Warning_Icon : MonoBehaviour
{
    StepClock sc;
    StepShot parentSS;
    public float relativeTransparency = .5f;
    GameObject spawnGO;
    ParticleSystem ps;

	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        parentSS = transform.parent.GetComponent<StepShot>();
        // May be null at this point, so the lookup is retried on each step until the object
        // exists.
        spawnGO = GameObject.Find("Start");

        ps = gameObject.GetComponent<ParticleSystem>();
        ps.renderer.material.renderQueue = 4001;
	}
	
	void Update ()
    {
        if (sc.stepFrame == true)
        {
            OnStep();
        }
	}

    void OnStep()
    {
        SpawnNextWarningIcon();
    }

    void SpawnNextWarningIcon()
    {
        int nextPosIndex = parentSS.PositionIterator;
        Vector3 nextPos = Vector3.zero;
        bool showNextWarningIcon = true;
        if (nextPosIndex < parentSS.positions.Count)
        {
            nextPos = parentSS.positions[nextPosIndex];
        }
        else
        {
            showNextWarningIcon = false;
        }
        
        // Don't spawn a warning icon if the next icon will be at Start

        if (spawnGO == null)
        {
            spawnGO = GameObject.Find("Start");
        }
        if (spawnGO != null)
        {
            if (V3Plus.AlmostEqual(nextPos, spawnGO.transform.position, 0.1f/*epsilon*/))
            {
                showNextWarningIcon = false;
            }
        }
        
        


        if (showNextWarningIcon == true)
        {
            float psStartSize = ps.startSize;
            float psStartLifetime = ps.startLifetime;
            // Keeps the system's start colour but scales its alpha, so a relativeTransparency of
            // 0.5 on an alpha of 1 gives 0.5.
            Color32 psStartColor = new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, (ps.startColor.a * relativeTransparency));
            ps.Emit(nextPos, Vector3.zero, psStartSize, psStartLifetime, psStartColor);
        }
    }
}
