/*
 * Hides the mesh, then, once a Player-tagged object exists, computes a target scale from the level
 * cube's grid and grows the object's z scale from zero to that target over one beat, pushing it
 * forward in z each frame while it grows. Start caches the LevelCube and StepClock, looks up the
 * beat length by instrument and beat name, and builds a Cycler over that length. Update sets the
 * target once and shows the mesh, then scales and moves the object until the cycle completion
 * reaches 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicGridScaler : MonoBehaviour
{
    LevelCube lc;
    /// <summary>
    /// Stays false until the first frame a Player-tagged object is found; the growth step below
    /// relies on targetScale, which is only set when this flips.
    /// </summary>
    bool setScale = false;
    public bool scalingAPlane = false;
    public Vector3 relativeGridScale;

    StepClock sc;
    public bool zScaleFromBeatLength = false;
    public string targetInstrumentName;
    public string targetBeatName;
    float targetBeatLengthInSeconds;
    CycleClasses.Cycler scaleCycler;
    Vector3 targetScale;


	void Start ()
    {
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        // Get beat length
        GameObject barsGO = GameObject.FindGameObjectWithTag("BarsParentGO");
        targetBeatLengthInSeconds = BeatLengthFromInstrumentAndBeatNames(barsGO, targetInstrumentName, targetBeatName);
        // The cycle length is the beat length, so z grows over one beat; a beat that was not found
        // gives 0 here.
        scaleCycler = new CycleClasses.Cycler(targetBeatLengthInSeconds);

        MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
        // Hidden until Update has a target scale, so the object is not drawn at its editor size
        // first.
        mRend.enabled = false;
	}
	

	void Update ()
    {
        if (setScale == false)
        {
            GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
            if (playerGO != null) // but this early in the game, the player might not have been instantiated yet
            {
                targetScale = SetTargetScale();

                MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
                mRend.enabled = true;

                setScale = true;
            }
        }
        
        // Scale over beat length
        if (setScale == true && scaleCycler.GetCycleCompletion() < 1f)
        {
            // Only z is interpolated, while x and y take the target at once. At completion 0.25
            // with a target z of 4, the z scale is 1.
            Vector3 adjustedScale = new Vector3(targetScale.x, targetScale.y, targetScale.z * scaleCycler.GetCycleCompletion());
            transform.localScale = adjustedScale;

            // Movement per frame is deltaTime times the target z scale, so about 4 units per
            // second for a target z of 4.
            float newZPos = (Time.deltaTime * targetScale.z);

            if (scalingAPlane == true)
            {
                // For planes the target scale was divided by 10 in SetTargetScale, so multiplying
                // by 10 here moves in the undivided units.
                newZPos *= 10;
            }

            newZPos += this.transform.position.z;

            Vector3 adjustedPos = new Vector3(this.transform.position.x, this.transform.position.y, newZPos);
            transform.position = adjustedPos;
        }
    }

    /// <summary>
    /// Builds the final scale in world units: x and y from relativeGridScale, z optionally replaced
    /// by the distance covered in one beat, and the whole scale divided by 10 for planes.
    /// </summary>
    Vector3 SetTargetScale()
    {
        Vector3 gridScale = lc.WorldScaleFromRelativeGridScale(relativeGridScale);
        if (zScaleFromBeatLength == true)
        {
            // The player's travel over the beat: with segment length 2, a 0.5 s step and a 1 s beat, 2 / 0.5 * 1 = 4.
            float zScale = (lc.zSegmentLength / (float) sc.stepTS.TotalSeconds) * targetBeatLengthInSeconds;
            gridScale.z = zScale;
        }

        if (scalingAPlane == true)
        {
            gridScale = gridScale / 10;
        }
        
        return gridScale;
    }

    /// <summary>
    /// Returns the length of the first beat timer named givenTargetBeatName under any instrument
    /// timer named givenTargetInstrumentName, searching in the order GetComponentsInChildren
    /// returns them; with no match it prints both names and returns 0.
    /// </summary>
    float BeatLengthFromInstrumentAndBeatNames(GameObject givenBarsParentGO, string givenTargetInstrumentName, string givenTargetBeatName)
    {
        MusicalInstrumentTimer[] instrumentTimerArray = givenBarsParentGO.GetComponentsInChildren<MusicalInstrumentTimer>();
        List<MusicalInstrumentTimer> instrumentTimerList = new List<MusicalInstrumentTimer>();

        for (int i = 0; i < instrumentTimerArray.Length; i++)
        {
            if (instrumentTimerArray[i].instrumentName.Equals(givenTargetInstrumentName))
            {
                instrumentTimerList.Add(instrumentTimerArray[i]);
            }
        }

        for (int i = 0; i < instrumentTimerList.Count; i++)
        {
            MusicalBeatTimer[] mBTArray = instrumentTimerList[i].GetComponentsInChildren<MusicalBeatTimer>();
            for (int j = 0; j < mBTArray.Length; j++)
            {
                if (mBTArray[j].beatName.Equals(givenTargetBeatName))
                {
                    return mBTArray[j].beatLengthInSeconds;
                }
            }
        }

        print("WARNING: BeatLengthFromInstrumentAndBeatNames() couldn't find a beat length");
        print("givenTargetInstrumentName is " + givenTargetInstrumentName);
        print("givenTargetBeatName is " + givenTargetBeatName);
        return 0;
    }
}
