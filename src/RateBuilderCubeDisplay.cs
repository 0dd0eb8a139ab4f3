/*
 * Starts building the level cube's boundary and interior lines one after another, spreading them
 * over secondsToBuild. On the first Update it gathers the tagged line objects and optionally
 * reorders them by mode. Each frame it turns the Cycler's completion into a count of lines that
 * should have begun, calls BeginBuilding on those not yet started, moves the trail effect to the
 * newest line's shifting point, and stops the trail's emission once every line has begun.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RateBuilderCubeDisplay : MonoBehaviour
{
    LevelCube lc;

    public string mode = string.Empty;
    public float secondsToBuild;
    public Material lineRendererMaterial;
    public List<GameObject> lineGOs;
    public GameObject buildTrailPFXGO;
    CycleClasses.Cycler cycler;
    /// <summary>
    /// Count of lines already started. Lines from here up to the new lerpIndex are started this
    /// frame, so each line gets BeginBuilding once.
    /// </summary>
    int lastLerpIndex;
    bool firstFrame = true;


    void Start ()
    {
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
        cycler = new CycleClasses.Cycler(this.secondsToBuild);
    }
	
	void Update ()
    {
        if (firstFrame == true)
        {
            // An unknown mode prints a warning and keeps the lines in the order they were found.
            lineGOs = OrderLineGOsFromMode();
        }

        int lerpIndex = Mathf.RoundToInt((cycler.GetCycleCompletion() * lineGOs.Count));

        // Each line gets an equal share of the total time, so 6 seconds over 12 lines is 0.5
        // seconds per line.
        float adjSecondsToBuild = (secondsToBuild / lineGOs.Count);

        for (int i = lastLerpIndex; i < lerpIndex; i++)
        {
            GameObject lineGO = lineGOs[i];
            
            BuildingLine bLine = lineGO.GetComponent<BuildingLine>();
            bLine.BeginBuilding(TimeSpan.FromSeconds(adjSecondsToBuild));
            lastLerpIndex++;
        }

        if (buildTrailPFXGO != null)
        {
            if (lerpIndex > 0)
            {
                buildTrailPFXGO.transform.position = lineGOs[lerpIndex - 1].GetComponent<BuildingLine>().shiftingPoint;
            }

            // Once the last line has begun, emission drops to 0 on every particle system under the
            // trail object.
            if (lerpIndex == lineGOs.Count)
            {
                ParticleSystem[] pss = buildTrailPFXGO.GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < pss.Length; j++)
                {
                    pss[j].emissionRate = 0;
                }
            }
        }

        firstFrame = false;
    }


    List<GameObject> OrderLineGOsFromMode()
    {
        List<GameObject> lineGOs = GetLineGOs();

        if (mode.Equals(string.Empty)) // then no mode has been set
        {
            return lineGOs;
        }
        else if (mode.Equals("ZYX Ascending"))
        {
            return ZYXAscendingLines(lineGOs);
        }
        else
        {
            print("WARNING: RateBuilderCubeDisplay mode string set to a mode that does not exist");
            return lineGOs;
        }
    }


    /// <summary>
    /// Walks grid start positions with x changing fastest, then y, then z, covering axisDivisions +
    /// 2 positions on each axis, and collects the line that starts at each position. After a match,
    /// mC is decremented so the same position is tried again, which picks up every line starting
    /// there. Lines whose first point matches no grid position are left out.
    /// </summary>
    List<GameObject> ZYXAscendingLines(List<GameObject> givenLineGOs)
    {
        List<GameObject> resultGOList = new List<GameObject>();
        for (int row = 0; row < lc.axisDivisions.z + 2; row++)
        {
            for (int col = 0; col < lc.axisDivisions.y + 2; col++)
            {
                for (int mC = 0; mC < lc.axisDivisions.x + 2; mC++)
                {
                    float X = lc.xLimits[0] + mC * lc.xSegmentLength;
                    float Y = lc.yLimits[0] + col * lc.ySegmentLength;
                    float Z = lc.zLimits[0] + row * lc.zSegmentLength;
                    Vector3 startPos = new Vector3(X, Y, Z);

                    GameObject bLineGO = BuildingLineGOFromStartPosition(startPos, givenLineGOs);
                    if (bLineGO != null)
                    {
                        resultGOList.Add(bLineGO);
                        mC--;
                    }
                }
            }
        }

        return resultGOList;
    }

    /// <summary>
    /// Returns the first line whose first point equals givenPos under Unity's Vector3 equality,
    /// which allows a tiny tolerance. It removes that line from givenGOList so a later search
    /// cannot return it again, and returns null when none matches.
    /// </summary>
    GameObject BuildingLineGOFromStartPosition(Vector3 givenPos, List<GameObject> givenGOList)
    {
        for (int i = 0; i < givenGOList.Count; i++)
        {
            Vector3 lineStart = givenGOList[i].GetComponent<BuildingLine>().pointV3s[0];
            if (lineStart == givenPos)
            {
                GameObject lineGO = givenGOList[i];
                givenGOList.RemoveAt(i);
                return lineGO;
            }
        }
        return null;
    }

    /// <summary>
    /// Boundary lines come before interior lines in the unsorted order.
    /// </summary>
    List<GameObject> GetLineGOs()
    {
        List<GameObject> returnList = new List<GameObject>();
        GameObject[] cBLGOs = GameObject.FindGameObjectsWithTag("CubeBoundryLine");
        for (int i = 0; i < cBLGOs.Length; i++)
        {
            returnList.Add(cBLGOs[i]);
        }

        GameObject[] cILGOs = GameObject.FindGameObjectsWithTag("CubeInteriorLine");
        for (int i = 0; i < cILGOs.Length; i++)
        {
            returnList.Add(cILGOs[i]);
        }

        return returnList;
    }
}
