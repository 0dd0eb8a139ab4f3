/*
 * Builds a wireframe of lc's box when the object starts. It makes twelve boundary edges from lc's
 * x, y and z limits, plus interior lines that run across the box from boundary vertices lying on
 * its three low faces. Each line is a child GameObject with a LineRenderer, a ColorElement, a
 * BuildingLine and a FlashingStepLineRenderer. Interior lines that match a boundary edge are
 * destroyed, then lines are found again by tag to get materials and widths. Particles can
 * optionally mark each entry of lc.vertices.
 */
using UnityEngine;

public class BasicCubeDisplay : MonoBehaviour {
	
	public LevelCube lc;
	/// <summary>
	/// When true, Start emits one long-lived particle at each of lc.vertices, which needs a
	/// ParticleSystem on this same GameObject.
	/// </summary>
	public bool pointParticles;
	public float particleSize;
	public Material boundryLineMaterial;
	public Material interiorLineMaterial;
	/// <summary>
	/// Also copied into each boundary line's FlashingStepLineRenderer.originalSize, so it is the
	/// width those lines start from; interiorLineSize plays the same part for interior lines.
	/// </summary>
	public float boundryLineSize = 1;
	public float interiorLineSize = 1;
	/// <summary>
	/// Tolerance passed to V3Plus.AlmostEqual when matching interior lines against boundary edges;
	/// a larger value removes lines whose endpoints differ more.
	/// </summary>
	public float precisionAmount = 1;
	
	
	/// <summary>
	/// Only assigned by SetupPoints, so it stays null when pointParticles is false.
	/// </summary>
	ParticleSystem ps;

	// Use this for initialization
	void Start () {
		
		// Order matters here. Boundary edges must exist before RemoveInteriorLinesOnBoundryLines
		// compares against them, and the material and width passes come last because they find
		// lines by tag and only reach objects already created.
		SetupBoundryLines(gameObject);
		SetupInteriorLines(gameObject);
		RemoveInteriorLinesOnBoundryLines();
		
		if(pointParticles){
			SetupPoints(lc.vertices,particleSize);
		}
		AssignMaterialToLineRenderGOs(boundryLineMaterial,"CubeBoundryLine");
		AssignSizesToLineRenderGOs(boundryLineSize,"CubeBoundryLine");
		AssignMaterialToLineRenderGOs(interiorLineMaterial,"CubeInteriorLine");
		AssignSizesToLineRenderGOs(interiorLineSize,"CubeInteriorLine");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Destroys each interior line whose two endpoints both lie within precisionAmount of the
	/// matching endpoints of some boundary edge. For limits x 0..4, y 0..2, z 0..3, the interior
	/// xLine from (0,0,0) to (4,0,0) matches the boundary edge with the same start and end, so it
	/// is removed.
	/// </summary>
	void RemoveInteriorLinesOnBoundryLines(){
		
		GameObject[] gotToCheck = GameObject.FindGameObjectsWithTag("CubeInteriorLine");
		GameObject[] gotToCheckAgainst = GameObject.FindGameObjectsWithTag("CubeBoundryLine");
		
		// Endpoints are compared in order, start with start and end with end, so a reversed
		// segment would not match; this works because both builders draw every line from the low
		// limit to the high limit.
		for(int i = 0; i < gotToCheck.Length; i++){
			for(int j = 0; j < gotToCheckAgainst.Length; j++){
				 Vector3[] checkPoints =  gotToCheck[i].GetComponent<BuildingLine>().pointV3s;
				 Vector3[] checkAgainstPoints =  gotToCheckAgainst[j].GetComponent<BuildingLine>().pointV3s;
				if(
					V3Plus.AlmostEqual(checkPoints[0],checkAgainstPoints[0],precisionAmount) &&
					V3Plus.AlmostEqual(checkPoints[1],checkAgainstPoints[1],precisionAmount)
				){
					// Unity delays the destruction to the end of the frame, so the later tag
					// searches in Start still see this object; break stops comparing a line
					// already marked.
					Destroy(gotToCheck[i]);
					break;
				}
			}
		}
	}
	
	void AssignSizesToLineRenderGOs(float givenSize,string givenTag){
		// FindGameObjectsWithTag searches every active object in the scene, so lines with this tag
		// outside this cube are changed too.
		GameObject[] lineGOs = GameObject.FindGameObjectsWithTag(givenTag);
		for(int i = 0; i < lineGOs.Length; i++){
			LineRenderer lr = lineGOs[i].GetComponent<LineRenderer>();
			lr.SetWidth(givenSize,givenSize);
		}
	}
	
	void AssignMaterialToLineRenderGOs(Material givenMaterial,string givenTag){
		GameObject[] lineGOs = GameObject.FindGameObjectsWithTag(givenTag);
		for(int i = 0; i < lineGOs.Length; i++){
			lineGOs[i].renderer.material = givenMaterial;
		}
	}
	
	/// <summary>
	/// Creates interior lines from lc.boundryVertices. A vertex whose x equals xLimits[0] gets a
	/// line to the xLimits[1] face at the same y and z, and the same holds for z against zLimits
	/// and y against yLimits, so one vertex can yield up to three lines. Face membership uses exact
	/// float equality.
	/// </summary>
	void SetupInteriorLines (GameObject givenParent){
		
		//Interior Lines
		int xInterior = 0;
		int yInterior = 0;
		int zInterior = 0;
		// The three counters number each axis's lines separately, giving names such as "xLine 0"
		// and "xLine 1". Example: with x limits 0 and 4, vertex (0,2,1) yields a line from (0,2,1)
		// to (4,2,1).
		foreach(Vector3 bV in lc.boundryVertices){
			
			if(
				bV.x == lc.xLimits[0] &&
				(
					bV.y != lc.yLimits[0] ||
					bV.y != lc.yLimits[1]
				) && (
					bV.z != lc.zLimits[0] ||
					bV.z != lc.zLimits[1]
				)
			){
				
				MakeInteriorLineGO(
					givenParent,
					"xLine "+xInterior.ToString(),
					bV,
					new Vector3(lc.xLimits[1],bV.y,bV.z),
					"XAxisLine"
				);
				xInterior++;
			}
			
			if(
				bV.z == lc.zLimits[0] && 
				(
					bV.x != lc.xLimits[0] ||
					bV.x != lc.xLimits[1]
				) && (
					bV.y != lc.yLimits[0] || 
					bV.y != lc.yLimits[1]
				)
			){
				
				MakeInteriorLineGO(
					givenParent,
					"zLine "+zInterior.ToString(),
					bV,
					new Vector3(bV.x,bV.y,lc.zLimits[1]),
					"ZAxisLine"
				);
				zInterior++;
			}
			
			
			if(
				bV.y == lc.yLimits[0] && 
				(
					bV.x != lc.xLimits[0] ||
					bV.x != lc.xLimits[1]
				) && (
					bV.z != lc.zLimits[0] ||
					bV.z != lc.zLimits[1]
				)
			){
				
				MakeInteriorLineGO(
					givenParent,
					"yLine "+yInterior.ToString(),
					bV,
					new Vector3(bV.x,lc.yLimits[1],bV.z),
					"YAxisLine"
				);
				yInterior++;
			}
		}//End of Interior Lines forEach
		
	}
	
	/// <summary>
	/// Creates one interior line as a child of givenParent with both renderer positions set, tags
	/// it for the later searches, and returns it.
	/// </summary>
	GameObject MakeInteriorLineGO(
		GameObject givenParent,
		string givenName,
		Vector3 givenLineStart,
		Vector3 givenLineEnd,
		string givenElementClass
		){
		GameObject lineGO = new GameObject(givenName);
		lineGO.transform.parent = givenParent.transform;
		// Set before AssignLineScripts, which reads the tag to choose the line's original size.
		lineGO.tag = "CubeInteriorLine";
		LineRenderer lineLR = lineGO.AddComponent<LineRenderer>();
		
		lineLR.SetPosition(0,givenLineStart);
		lineLR.SetPosition(1,givenLineEnd);
		lineLR.castShadows = false;
		lineLR.receiveShadows = false;
		
		// Places the transform at the segment's midpoint: start (0,2,1) and end (4,2,1) give
		// (2,2,1).
		Vector3 lineGOPosition = new Vector3(
			(givenLineStart.x + givenLineEnd.x)/2,
			(givenLineStart.y + givenLineEnd.y)/2,
			(givenLineStart.z + givenLineEnd.z)/2
		);
		
		lineGO.transform.position = lineGOPosition;
		AssignLineScripts(lineGO,new Vector3[]{givenLineStart,givenLineEnd},givenElementClass);
		
		return lineGO;
	}
	
	/// <summary>
	/// Attaches the shared per-line behaviour: a ColorElement for the given class, a BuildingLine
	/// set up with the two endpoints, and a FlashingStepLineRenderer.
	/// </summary>
	void AssignLineScripts(GameObject givenGO,Vector3[] givenLinePoints,string givenElementClass){
		ColorElement ce = givenGO.AddComponent<ColorElement>();
		ce.elementClass = givenElementClass;
		
		BuildingLine bl = givenGO.AddComponent<BuildingLine>();
		bl.SetupBuildingLine(givenLinePoints);
		
		FlashingStepLineRenderer fslr = givenGO.AddComponent<FlashingStepLineRenderer>();
		// Any tag other than CubeInteriorLine takes boundryLineSize, so callers must tag the
		// object before this call.
		fslr.originalSize = givenGO.tag.Equals("CubeInteriorLine") ? interiorLineSize : boundryLineSize;
		fslr.stepFractionToBoost = 2;
	}
	
	/// <summary>
	/// Emits one particle per vertex with zero velocity, the given size, a lifetime of 10000 and
	/// white colour; without a ParticleSystem on this GameObject it only prints a message.
	/// </summary>
	void SetupPoints(Vector3[] givenVertices,float givenParticleSize){
		ps = gameObject.GetComponent<ParticleSystem>();
		if(ps != null){
			Color32 particleColor = Color.white;
			for(int gV = 0; gV < givenVertices.Length; gV++){
				ps.Emit(
					givenVertices[gV],
					Vector3.zero,
					givenParticleSize,
					10000,
					particleColor
				);
			}
		}
		else{
			print("BasicCubeDisplay's Game Object needs to have a particle system attached to SetupPoints()");
		}
	}
	
	/// <summary>
	/// Creates the twelve edges of the box spanned by lc's limits, four along each axis. Each edge
	/// is a tagged child with a LineRenderer, and the same endpoints are passed to
	/// AssignLineScripts. Unlike interior lines, these transforms are not moved to the segment
	/// midpoint.
	/// </summary>
	void SetupBoundryLines(GameObject givenParent){
		
		//0 0 0
		
		GameObject xL_y0_z0 = new GameObject("xL y0 z0");
		xL_y0_z0.transform.parent = givenParent.transform;
		xL_y0_z0.tag = "CubeBoundryLine";
		LineRenderer xL_y0_z0_lr = xL_y0_z0.AddComponent<LineRenderer>();
		
		// Every edge runs from its [0] limit end to the matching [1] end, the same direction the
		// interior lines use, which RemoveInteriorLinesOnBoundryLines relies on.
		xL_y0_z0_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]));
		xL_y0_z0_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0]));
		AssignLineScripts(xL_y0_z0,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]),
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0])},
		"XAxisLine");
		
		GameObject x0_yL_z0 = new GameObject("x0 yL z0");
		x0_yL_z0.transform.parent = givenParent.transform;
		x0_yL_z0.tag = "CubeBoundryLine";
		LineRenderer x0_yL_z0_lr = x0_yL_z0.AddComponent<LineRenderer>();
		
		x0_yL_z0_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]));
		x0_yL_z0_lr.SetPosition(1,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0]));
		AssignLineScripts(x0_yL_z0,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]),
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0])},
		"YAxisLine");
		
		GameObject x0_y0_zL = new GameObject("x0 y0 zL");
		x0_y0_zL.transform.parent = givenParent.transform;
		x0_y0_zL.tag = "CubeBoundryLine";
		LineRenderer x0_y0_zL_lr = x0_y0_zL.AddComponent<LineRenderer>();
		
		x0_y0_zL_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]));
		x0_y0_zL_lr.SetPosition(1,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1]));
		AssignLineScripts(x0_y0_zL,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[0]),
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1])},
		"ZAxisLine");
		
		GameObject xL_y1_z0 = new GameObject("xL y1 z0");
		xL_y1_z0.transform.parent = givenParent.transform;
		xL_y1_z0.tag = "CubeBoundryLine";
		LineRenderer xL_y1_z0_lr = xL_y1_z0.AddComponent<LineRenderer>();
		
		xL_y1_z0_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0]));
		xL_y1_z0_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0]));
		AssignLineScripts(xL_y1_z0,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0]),
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0])},
		"XAxisLine");
		
		GameObject xL_y1_z1 = new GameObject("xL y1 z1");
		xL_y1_z1.transform.parent = givenParent.transform;
		xL_y1_z1.tag = "CubeBoundryLine";
		LineRenderer xL_y1_z1_lr = xL_y1_z1.AddComponent<LineRenderer>();
		
		xL_y1_z1_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1]));
		xL_y1_z1_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1]));
		AssignLineScripts(xL_y1_z1,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1]),
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1])},
		"XAxisLine");
		
		
		GameObject xL_y0_z1 = new GameObject("xL y0 z1");
		xL_y0_z1.transform.parent = givenParent.transform;
		xL_y0_z1.tag = "CubeBoundryLine";
		LineRenderer xL_y0_z1_lr = xL_y0_z1.AddComponent<LineRenderer>();
		
		xL_y0_z1_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1]));
		xL_y0_z1_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1]));
		AssignLineScripts(xL_y0_z1,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1]),
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1])},
		"XAxisLine");
		
		GameObject x0_y1_zL = new GameObject("x0 y1 zL");
		x0_y1_zL.transform.parent = givenParent.transform;
		x0_y1_zL.tag = "CubeBoundryLine";
		LineRenderer x0_y1_zL_lr = x0_y1_zL.AddComponent<LineRenderer>();
		
		x0_y1_zL_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0]));
		x0_y1_zL_lr.SetPosition(1,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1]));
		AssignLineScripts(x0_y1_zL,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[0]),
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1])},
		"ZAxisLine");
		
		GameObject x1_y1_zL = new GameObject("x1 y1 zL");
		x1_y1_zL.transform.parent = givenParent.transform;
		x1_y1_zL.tag = "CubeBoundryLine";
		LineRenderer x1_y1_zL_lr = x1_y1_zL.AddComponent<LineRenderer>();
		
		x1_y1_zL_lr.SetPosition(0,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0]));
		x1_y1_zL_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1]));
		AssignLineScripts(x1_y1_zL,new Vector3[]{
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0]),
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1])},
		"ZAxisLine");
		
		GameObject x1_y0_zL = new GameObject("x1 y0 zL");
		x1_y0_zL.transform.parent = givenParent.transform;
		x1_y0_zL.tag = "CubeBoundryLine";
		LineRenderer x1_y0_zL_lr = x1_y0_zL.AddComponent<LineRenderer>();
		
		x1_y0_zL_lr.SetPosition(0,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0]));
		x1_y0_zL_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1]));
		AssignLineScripts(x1_y0_zL,new Vector3[]{
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0]),
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1])},
		"ZAxisLine");
		
		GameObject x0_yL_z1 = new GameObject("x0 yL z1");
		x0_yL_z1.transform.parent = givenParent.transform;
		x0_yL_z1.tag = "CubeBoundryLine";
		LineRenderer x0_yL_z1_lr = x0_yL_z1.AddComponent<LineRenderer>();
		
		x0_yL_z1_lr.SetPosition(0,new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1]));
		x0_yL_z1_lr.SetPosition(1,new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1]));
		AssignLineScripts(x0_yL_z1,new Vector3[]{
			new Vector3(lc.xLimits[0],lc.yLimits[0],lc.zLimits[1]),
			new Vector3(lc.xLimits[0],lc.yLimits[1],lc.zLimits[1])},
		"YAxisLine");
		
		GameObject x1_yL_z1 = new GameObject("x1 yL z1");
		x1_yL_z1.transform.parent = givenParent.transform;
		x1_yL_z1.tag = "CubeBoundryLine";
		LineRenderer x1_yL_z1_lr = x1_yL_z1.AddComponent<LineRenderer>();
		
		x1_yL_z1_lr.SetPosition(0,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1]));
		x1_yL_z1_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1]));
		AssignLineScripts(x1_yL_z1,new Vector3[]{
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[1]),
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[1])},
		"YAxisLine");
		
		GameObject x1_yL_z0 = new GameObject("x1 yL z0");
		x1_yL_z0.transform.parent = givenParent.transform;
		x1_yL_z0.tag = "CubeBoundryLine";
		LineRenderer x1_yL_z0_lr = x1_yL_z0.AddComponent<LineRenderer>();
		
		x1_yL_z0_lr.SetPosition(0,new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0]));
		x1_yL_z0_lr.SetPosition(1,new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0]));
		AssignLineScripts(x1_yL_z0,new Vector3[]{
			new Vector3(lc.xLimits[1],lc.yLimits[0],lc.zLimits[0]),
			new Vector3(lc.xLimits[1],lc.yLimits[1],lc.zLimits[0])},
		"YAxisLine");
	}
}
