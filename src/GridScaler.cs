/*
 * Hides the mesh at Start, then on a later frame sets the object's local scale once from the
 * LevelCube's grid and shows the mesh again. When zScaleFromBeatLength is set, it waits until a
 * Player-tagged object exists and replaces the z scale with the distance covered in one beat,
 * using the named instrument's beat length found at Start. Otherwise it scales on the first
 * Update. Plane meshes get one tenth of the computed scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridScaler : MonoBehaviour
{
    LevelCube lc;
    /// <summary>
    /// Once true, Update does nothing more, so the scale is set a single time and later changes to
    /// relativeGridScale are ignored.
    /// </summary>
    bool setScale = false;
    public bool scalingAPlane = false;
    public Vector3 relativeGridScale;

    StepClock sc;
    public bool zScaleFromBeatLength = false;
    public string targetInstrumentName;
    public string targetBeatName;
    float targetBeatLengthInSeconds;

	void Start ()
    {
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        // Get beat length
        GameObject barsGO = GameObject.FindGameObjectWithTag("BarsParentGO");
        // Looked up even when zScaleFromBeatLength is false; a missing instrument or beat prints a
        // warning and gives 0, which makes the z scale 0 when the beat-based branch runs.
        targetBeatLengthInSeconds = BeatLengthFromInstrumentAndBeatNames(barsGO, targetInstrumentName, targetBeatName);

        MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
        // Kept hidden until the scale is set, so the object does not show at its editor size.
        mRend.enabled = false;
	}
	

	void Update ()
    {
        if (setScale == false)
        {
            if (zScaleFromBeatLength == true)
            {
                GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
                if (playerGO != null) // but this early in the game, the player might not have been instantiated yet
                {
                    // Z scale = segment length / step seconds * beat seconds, the player's travel over the beat; 2 / 0.5 * 1 gives 4.
                    float zScale = (lc.zSegmentLength / (float)sc.stepTS.TotalSeconds) * targetBeatLengthInSeconds;
                    Vector3 localScaleToSet = lc.WorldScaleFromRelativeGridScale(relativeGridScale);
                    localScaleToSet.z = zScale;
                    if (scalingAPlane == false)
                    {
                        transform.localScale = localScaleToSet;
                        MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
                        mRend.enabled = true;
                    }
                    else
                    {
                        // Divides the whole scale by 10. A plane mesh ten units across, such as
                        // Unity's built-in plane, then spans the same grid size as a unit cube
                        // would.
                        transform.localScale = localScaleToSet / 10;
                        MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
                        mRend.enabled = true;
                    }
                    setScale = true;
                }
            }
            else
            {
                // Without beat-based z there is nothing to wait for, so the scale is set on the
                // first Update.
                Vector3 localScaleToSet = lc.WorldScaleFromRelativeGridScale(relativeGridScale);
                if (scalingAPlane == false)
                {
                    transform.localScale = localScaleToSet;
                    MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
                    mRend.enabled = true;
                }
                else
                {
                    transform.localScale = localScaleToSet / 10;
                    MeshRenderer mRend = gameObject.GetComponent<MeshRenderer>();
                    mRend.enabled = true;
                }
                setScale = true;
            }
        }
    }

    /// <summary>
    /// Finds the first beat timer named givenTargetBeatName among the children of the instrument
    /// timers named givenTargetInstrumentName, in child order, and returns its length; with no
    /// match it prints both names and returns 0.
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
