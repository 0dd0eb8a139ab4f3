using UnityEngine;

/// <summary>
/// State string: "building" grows the line from its first point; "controlled" copies pointV3s to
/// the renderer every frame.
/// </summary>
public class BuildingLine : MonoBehaviour {
	private LineRenderer lr;
	public Vector3[] pointV3s; // Two Points Determining Length Of Line
	public CycleClasses.Cycler buildCycler;
	public string state; // ready, building, active, destroying
	public Vector3 shiftingPoint;
	
	void Start () {
		
	}
	
	void Update () {
		if(state.Equals("ready")){
		}
		
		if(state.Equals("building")){
			Build();
		}
		
		if(state.Equals("active")){
		}
		
		if(state.Equals("destroying")){
		}
		
		// For Temporary Duration Of Having Control On The Line,
		// Control It
		if(state.Equals("controlled")){
			SetPoints();
		}
	}

	/// <summary>
	/// Requires SetupBuildingLine to have run first, since that is where lr is assigned.
	/// </summary>
	private void SetPoints(){
		lr.SetPosition(0,pointV3s[0]);	
		lr.SetPosition(1,pointV3s[1]);
	}
	// Build Individual Lines Using A Circular3DCubeBuilder For Cool Build Effect
	private void Build(){
		float bc = buildCycler.GetCycleCompletion();
		
		// Straight interpolation: halfway through a 2 second build the end point sits at the
		// segment's midpoint.
		float newX = pointV3s[0].x + ((pointV3s[1].x - pointV3s[0].x) * bc);
		float newY = pointV3s[0].y + ((pointV3s[1].y - pointV3s[0].y) * bc);
		float newZ = pointV3s[0].z + ((pointV3s[1].z - pointV3s[0].z) * bc);
		
		shiftingPoint = new Vector3(newX,newY,newZ);
		lr.SetPosition(1,shiftingPoint);
		
		if(bc >= 1){
			state = "active";
		}
	}
	
	/// <summary>
	/// Sets both positions to the start point, so the line begins with zero length before
	/// building.
	/// </summary>
	public void SetupBuildingLine(Vector3[] givenPointV3s){
			// Set Point Variables
			pointV3s = givenPointV3s;
			
			// Get LineRenderer
			lr = gameObject.GetComponent<LineRenderer>();
			// Set Position
			lr.SetPosition(0,pointV3s[0]);
			lr.SetPosition(1,pointV3s[0]);
		
			// Disable Line To Wait For Building Cycle
			lr.enabled = false;
			
			// Set State
			state = "ready";		
	}

	/// <summary>
	/// Must follow SetupBuildingLine, which assigns the LineRenderer used here.
	/// </summary>
	public void BeginBuilding(System.TimeSpan buildTS){
			// Enable Line
			lr.enabled = true;
			// Set Build Cycler
			buildCycler = new CycleClasses.Cycler((float)buildTS.TotalSeconds);
			
			// Set state
			state = "building";
	}
}
