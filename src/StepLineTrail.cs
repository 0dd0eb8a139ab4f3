/*
 * Draws a LineRenderer trail along the parent StepShot's positions, redrawn on each StepClock
 * step, covering stepsToTrail segments either back from the current position or forward from it.
 * Start needs a StepShot on the parent, adds the LineRenderer, optionally takes the step count
 * from the StepShot's movement list, and places every vertex at the first position.
 */
using UnityEngine;

public class StepLineTrail : MonoBehaviour
{
    StepClock sc;
    public bool linkStepsToTrailToStepShot;
    public int stepsToTrail = 4;
    public int trailSize;
    public bool trailForward;
    public Material lrMaterial;
    public Color32[] trailColors;
    StepShot parentSS;
    public LineRenderer lr;
    public bool problemSLT = false;

	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();

        GameObject parentGO = transform.parent.gameObject;
        parentSS = parentGO.GetComponent<StepShot>();

        lr = gameObject.AddComponent<LineRenderer>();

        if (linkStepsToTrailToStepShot == true)
        {
            stepsToTrail = parentSS.relativeMovements.Length;
       
        }

        SetupInitialLRPositions();
    }
	
	void Update ()
    {
        if (sc.stepFrame == true)
        {
            OnStep();
            return;
        }
	}

    void SetupInitialLRPositions()
    {
        // stepsToTrail segments need stepsToTrail + 1 vertices, all starting at positions[0]; an
        // empty position list sets problemSLT and leaves them unset.
        lr.SetVertexCount(stepsToTrail + 1);

        for (int i = 0; i < (stepsToTrail + 1); i++)
        {
            if (parentSS.positions.Count == 0)
            {
                problemSLT = true;
                return;
            }

            Vector3 position = parentSS.positions[0];
            lr.SetPosition(i, position);
        }
    }

    void OnStep()
    {
        int lrVertexIndex = 0;

        // Get StepShot's PositionIterator number
        int posIterator = parentSS.PositionIterator - 1;
        
        // Going back with stepsToTrail 4 and posIterator 6, i runs 6, 5, 4, 3, and vertices 0 to 4
        // get positions 6 down to 2.
        int trailPosEnd = posIterator - stepsToTrail;

        if (trailForward == false)
        {
            for (int i = posIterator; i > trailPosEnd; i--)
            {
                // The segment from positions[1] back to positions[0] is the last one. Vertices
                // left unwritten keep their earlier positions.
                if (i < 1 || i >= parentSS.positions.Count)
                {
                    break;
                }

                Vector3 posV3 = parentSS.positions[i];
                Vector3 prevPosV3 = parentSS.positions[i-1];

                lr.SetPosition(lrVertexIndex, posV3);
                lr.SetPosition(lrVertexIndex + 1, prevPosV3);
                lrVertexIndex++;
            }
        }

        if (trailForward == true)
        {
            // Going forward, the same values give vertices 0 to 4 at positions 6 up to 10.
            trailPosEnd = posIterator + stepsToTrail;
            for (int i = posIterator; i < trailPosEnd; i++)
            {
                if ((i+1) >= parentSS.positions.Count)
                {
                    break;
                }

                Vector3 posV3 = parentSS.positions[i];
                Vector3 nextPosV3 = parentSS.positions[i + 1];

                lr.SetPosition(lrVertexIndex, posV3);
                lr.SetPosition(lrVertexIndex + 1, nextPosV3);
                lrVertexIndex++;
            }
        }
        
        lr.material = lrMaterial;
        // The trail tapers from trailSize to trailSize / stepsToTrail, so 8 over 4 steps goes from
        // 8 to 2.
        lr.SetWidth(trailSize, ((float)trailSize / stepsToTrail));
        lr.castShadows = false;
        lr.receiveShadows = false;
    }
}
