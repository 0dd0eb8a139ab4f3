/*
 * Moves the object once, at Start, to the world position the LevelCube computes from
 * relativePosition; later changes to relativePosition are not followed.
 */
using UnityEngine;

public class GridPlacer : MonoBehaviour
{
    LevelCube lc;
    public Vector3 relativePosition;

	void Start ()
    {
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();

        transform.position = lc.WorldPositionFromRelativeGridPosition(relativePosition);
    }
	
	void Update ()
    {
	
	}
}
