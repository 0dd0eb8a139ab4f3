/*
 * Draws a sphere of particles around the object by emitting, on each StepClock step, one particle
 * at every point of a fixed set of random unit directions scaled by a radius. At Start, each point
 * is tied to one of the first two systems in pss. A string state picks the radius: the full radius
 * while static, a shrinking radius that returns to static when collapsing, and a growing radius
 * that then stops emission when expanding. The permanent state makes a single long-lived emission.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawn_PFX_2 : MonoBehaviour
{
    StepClock sc;

    public float sphereRadius = 25;
    public ParticleSystem[] pss;
    ParticleSystem ps;
    List<Vector3> spherePoints;
    List<int[]> pointToPSIndexList;
    public int sphereParticles;
    public int shiftSteps = 3;
    int shifts;
    bool testSphereEmission = true;

    /// <summary>
    /// Changed from outside only through EnterExpandState, EnterCollapseState and
    /// SetPermenantState; the empty string emits nothing.
    /// </summary>
    string state = "static";
    
	void Start ()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        spherePoints = FillSpherePoints(sphereParticles, sphereRadius);
        pointToPSIndexList = FillPointsToPSIndexList(sphereParticles);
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
        if (state.Equals("static"))
        {
            EmitParticles(sphereRadius);
        }

        if (state.Equals("collapsing"))
        {
            shifts++;
            // With radius 25 and 3 steps, the radii are about 16.7, 8.3 and 0, after which the
            // sphere is static again at full radius.
            float shiftedRadius = (sphereRadius - (sphereRadius * shifts) / shiftSteps);
            EmitParticles(shiftedRadius);
            if (shifts == shiftSteps)
            {
                state = "static";
                shifts = 0;
            }
        }

        if (state.Equals("expanding"))
        {
            shifts++;
            // The float cast matters here, because integer division would give 0 until the last
            // step. With radius 25 and 3 steps the radii are about 8.3, 16.7 and 25.
            float shiftedRadius = 0 + (sphereRadius * ((float)shifts / shiftSteps));
            EmitParticles(shiftedRadius);
            if (shifts == shiftSteps)
            {
                // Expansion ends in the empty state, so nothing more is emitted until another
                // state is entered.
                state = string.Empty;
                shifts = 0;
            }
        }

        if (state.Equals("permenant"))
        {
            EmitPermenantParticles(sphereRadius);
            // Emitted once. The state then goes empty, so the following steps emit nothing.
            state = string.Empty;
        }
    }

    public void SetPermenantState()
    {
        state = "permenant";
    }

    // The permanent sphere's particles stay, with the 10000 s lifetime BasicCubeDisplay uses for
    // its points.
    void EmitPermenantParticles(float givenSphereRadius)
    {
        EmitParticles(givenSphereRadius, 10000);
    }

    void EmitParticles(float givenSphereRadius)
    {
        // The particles last one step: 1.25 s at 48 bpm.
        EmitParticles(givenSphereRadius, (float)sc.stepTS.TotalMilliseconds / 1000f);
    }

    void EmitParticles(float givenSphereRadius, float newPSTime)
    {
        for (int i = 0; i < spherePoints.Count; i++)
        {
            int[] childIndices = pointToPSIndexList[i];
            
            ParticleSystem ps = pss[childIndices[1]];
            float psStartSize = ps.startSize;
            Color32 psStartColor = ps.startColor;

            // Unit points are multiplied by the radius and offset by the current position, so
            // moving the object moves later emissions while the directions stay fixed.
            ps.Emit(spherePoints[i] * givenSphereRadius + transform.position,
                Vector3.zero,
                psStartSize,
                newPSTime,
                psStartColor);
        }
    }
    
    public void EnterExpandState(int givenStepsToExpand)
    {
        // shifts is not reset here, so a call during a running transition continues counting from
        // its current value.
        shiftSteps = givenStepsToExpand;
        state = "expanding";
    }

    public void EnterCollapseState(int givenStepsToCollapse)
    {
        shiftSteps = givenStepsToCollapse;
        state = "collapsing";
    }

    List<Vector3> FillSpherePoints(int givenPoints, float givenSphereRadius)
    {
        List<Vector3> posV3s = new List<Vector3>();

        for (int i = 0; i < givenPoints; i++)
        {
            Vector3 randV3 = Random.onUnitSphere;
            posV3s.Add(randV3);
        }

        return posV3s;
    }

    // Zero index of each int[] is the point index
    // First index of each int[] is the PF index
    List<int[]> FillPointsToPSIndexList(int givenPoints)
    {
        List<int[]> pointsPsList = new List<int[]>();

        // Trying half-half
        for (int i = 0; i < givenPoints; i++)
        {
            int[] newIntArray = new int[2];
            
            // Each point picks system 0 or 1 with about even odds, so pss needs at least two
            // entries.
            if (Random.value < 0.5f)
            {
                newIntArray[0] = i;
                newIntArray[1] = 0;
            }
            else
            {
                newIntArray[0] = i;
                newIntArray[1] = 1;
            }

            pointsPsList.Add(newIntArray);
        }

        return pointsPsList;
    }
}
