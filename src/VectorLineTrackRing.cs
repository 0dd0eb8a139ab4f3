/*
 * Draws a Vectrosity ellipse around the object's position, facing along world z, when it starts,
 * and destroys the line and the object once a Cycler of lifetime seconds completes.
 */
using UnityEngine;
using Vectrosity;

public class VectorLineTrackRing : MonoBehaviour
{
    VectorLine trackRingLine;
    public Vector3[] vlPoints;
    public string vlName;
    public float vlWidth;
    public Material vlMaterial;
    public Color vlColor;
    public float ellipseXRadius;
    public float ellipseYRadius;
    public int ellipseResolution;
    public float lifetime = 4f;
    CycleClasses.Cycler lifeCycler;


    void Start ()
    {
        // The point array holds two points for each of the ellipseResolution segments that
        // MakeEllipse fills.
        trackRingLine = new VectorLine("TrackRing", new Vector3[ellipseResolution * 2], vlColor, vlMaterial, vlWidth);
        trackRingLine.AddNormals();
        trackRingLine.MakeEllipse(gameObject.transform.position, Vector3.forward, ellipseXRadius, ellipseYRadius, ellipseResolution);

        trackRingLine.Draw3DAuto();

        lifeCycler = new CycleClasses.Cycler(lifetime);
    }
	
	void Update ()
    {
        if (lifeCycler.isCycleCompleted())
        {
            VectorLine.Destroy(ref trackRingLine);
            GameObject.Destroy(this.gameObject);
        }
    }
}
