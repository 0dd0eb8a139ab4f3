/*
 * Draws a rectangular outline as a continuous Vectrosity line at the object's position when it
 * starts, then destroys both the line and the object once a Cycler of lifetime seconds completes.
 */
using UnityEngine;
using Vectrosity;

public class VectorLineTrackRect : MonoBehaviour
{
    VectorLine trackRectLine;
    public float rectWidth;
    public float rectHeight;
    Vector3[] vlPoints;
    public string vlName;
    public float vlWidth;
    public Material vlMaterial;
    public Color vlColor;
    public float lifetime = 4f;
    CycleClasses.Cycler lifeCycler;


    void Start ()
    {
        LineType lt = LineType.Continuous;

        vlPoints = RectPointsFromWidthAndHeightAndCenter(rectWidth, rectHeight, transform.position.x);

        trackRectLine = new VectorLine("TrackRing", vlPoints, vlColor, vlMaterial, vlWidth, lt);

        trackRectLine.Draw3DAuto();

        lifeCycler = new CycleClasses.Cycler(lifetime);
    }
	
	void Update ()
    {
        if (lifeCycler.isCycleCompleted())
        {
            // The line is destroyed as well as the object, so it does not stay on screen after the
            // object is gone.
            VectorLine.Destroy(ref trackRectLine);
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Builds a closed outline of five points, with the last repeating the first. The rectangle
    /// stands on the object's y and is centred on its x, so width 4 and height 2 at the origin span
    /// x -2 to 2 and y 0 to 2, all at the object's z.
    /// </summary>
    Vector3[] RectPointsFromWidthAndHeightAndCenter(float width, float height, float center)
    {
        Vector3[] returnV3Array = new Vector3[5];

        returnV3Array[0] = new Vector3((transform.position.x - width/2), transform.position.y,        transform.position.z);
        returnV3Array[1] = new Vector3((transform.position.x - width/2), transform.position.y + height, transform.position.z);
        returnV3Array[2] = new Vector3((transform.position.x + width/2), transform.position.y + height, transform.position.z);
        returnV3Array[3] = new Vector3((transform.position.x + width/2), transform.position.y,  transform.position.z);
        returnV3Array[4] = returnV3Array[0];

        return returnV3Array;
    }

    Vector3[] ModifyV3sByTransform(Vector3[] points, Transform t)
    {
        Vector3 localPosition = t.position;
        
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = points[i] + localPosition;
        }

        return points;
    }
}
