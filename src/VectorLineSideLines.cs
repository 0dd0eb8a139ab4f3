/*
 * Creates one Vectrosity line at Start for each entry in vlLineXYPositions, each running along z
 * from 0 to 10000 at that x and y.
 */
using UnityEngine;
using Vectrosity;

public class VectorLineSideLines : MonoBehaviour
{
    VectorLine[] vlLines;
    public Vector2[] vlLineXYPositions;
    public string vlName;
    public Material vlMaterial;
    public float vlWidth;

	void Start ()
    {
        CreateSideLines();
	}
	
	void Update ()
    {
	
	}

    void CreateSideLines()
    {
        vlLines = new VectorLine[vlLineXYPositions.Length];
        for (int i = 0; i < vlLineXYPositions.Length; i++)
        {
            // The Vector2 converts to a Vector3 with z 0, and Draw3DAuto below keeps the line
            // drawn each frame without further calls.
            Vector3[] tempV3Array = new Vector3[] { vlLineXYPositions[i], new Vector3(vlLineXYPositions[i].x, vlLineXYPositions[i].y, 10000) };
            vlLines[i] = new VectorLine(vlName, tempV3Array, vlMaterial, vlWidth);
            vlLines[i].Draw3DAuto();
        }
    }
}
