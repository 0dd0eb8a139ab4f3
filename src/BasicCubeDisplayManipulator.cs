using UnityEngine;
using System.Collections.Generic;

// Register a Tagged Line as partially or fully covered and update the
// line accordingly

public class BasicCubeDisplayManipulator : MonoBehaviour {
	private StepClock sc;
	private LevelCube lc;
	private GameObject bcdGO; // BasicCubeDisplay GameObject
	private GameObject playerGO;
	private ContinuosMovementPlayer cmp;
	private List<GameObject> obscuredBeamGOs;
	public float precisionAmount = 1.0f; // how precisely to use whole values	
	// Obscure Beams Farther Away Than Player At These Intervals
	public int beamDistanceMax = 4;
	
	/// <summary>
	/// Looks up the step clock, level cube and display root by tag once; those tagged objects must
	/// exist when this starts.
	/// </summary>
	void Start(){
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		bcdGO = GameObject.FindGameObjectWithTag("BasicCubeDisplay");
		obscuredBeamGOs = new List<GameObject>();
	}
	
	void Update () {
		// The player may be spawned after this starts, so it is looked up each frame until found.
		if(playerGO == null){ 
			playerGO = GameObject.FindGameObjectWithTag("Player"); 
			if(playerGO != null){ cmp = playerGO.GetComponent<ContinuosMovementPlayer>(); }
		}
		
		// All beam hiding runs only on a step frame, not every frame.
		if(sc.stepFrame){
			OnStep();
		}
	}
	
	void OnStep(){
		if(playerGO != null){
			// Obscure Beams beyond Player's Forward Grid Position
			ObscureDistantBeams();
			
			// Obscure beams Player is (or is going to be) on
			ObscureVerticleBeams();
			
			// Deal with Boundry Lines on Z Axis
			ManageBoundryLinesOnZAxis();
		}
	}
	 // Boundry Lines On Z Axis Are For Datum
	private void ManageBoundryLinesOnZAxis(){
		// Store Exterior Points With Same Z Value to Manipulte at End
		List<GameObject> exteriorZAxisPointGOs = GetExteriorZAxisLineGameObjects();
		
		// Project Line To Desired Length
		float maxFromPlayer = lc.zSegmentLength * beamDistanceMax;
		// With zSegmentLength 10 and beamDistanceMax 4, a player at z 25 gets a cutoff of z 65.
		float futureZ = playerGO.transform.position.z + maxFromPlayer;
		
		// Clamp so the stretched edge lines never pass the far end of the level cube.
		if(futureZ > lc.zLimits[1]){ futureZ = lc.zLimits[1]; }
		
		for(int n=0;n<exteriorZAxisPointGOs.Count;n++){
			GameObject targetGO = exteriorZAxisPointGOs[n];
			BuildingLine bl = targetGO.GetComponent<BuildingLine>();
			// Only the end point is moved; a line in the "controlled" state copies it to its
			// LineRenderer on its next Update.
			bl.pointV3s[1].z = futureZ;
		}
	}
	
	/// <summary>
	/// Collects lines running along Z: every boundary line, plus the interior lines at the centre X
	/// on the top and bottom Y limits.
	/// </summary>
	private List<GameObject> GetExteriorZAxisLineGameObjects(){
		List<GameObject> rl = new List<GameObject>();
		
		// Get Datum Boundry Lines
		GameObject[] boundryLineGOs = GameObject.FindGameObjectsWithTag("CubeBoundryLine");
		for(int n=0;n<boundryLineGOs.Length;n++){
			BuildingLine bl = boundryLineGOs[n].GetComponent<BuildingLine>();
			// Determine If They Are On Z Axis
			Vector3 fromTToE = bl.pointV3s[0] - bl.pointV3s[1];
			fromTToE = Vector3.Normalize(fromTToE);
			// Exact vector equality, so only lines whose first point has the larger Z match; lines
			// drawn the other way are skipped.
			if(fromTToE.Equals(Vector3.back)){
				rl.Add(boundryLineGOs[n]);
			}
		}
		
		// Get default Boundry Lines
		GameObject[] interiorLineGOs = GameObject.FindGameObjectsWithTag("CubeInteriorLine");
		for(int n=0;n<interiorLineGOs.Length;n++){
			BuildingLine bl = interiorLineGOs[n].GetComponent<BuildingLine>();
			// Determine If They Are On Z Axis
			Vector3 fromTToE = bl.pointV3s[0] - bl.pointV3s[1];
			fromTToE = Vector3.Normalize(fromTToE);
			if(fromTToE.Equals(Vector3.back)){
				// Exact float comparison against the limits and the X midpoint, so points must sit
				// exactly on those values.
				if(bl.pointV3s[0].y == lc.yLimits[0] && 
				(bl.pointV3s[0].x == ((lc.xLimits[0]+lc.xLimits[1])/2)) ){
					rl.Add(interiorLineGOs[n]);
				}
				if(bl.pointV3s[0].y == lc.yLimits[1] && 
				(bl.pointV3s[0].x == ((lc.xLimits[0]+lc.xLimits[1])/2)) ){
					rl.Add(interiorLineGOs[n]);
				}
			}
		}
		return rl;
	}
	
	// Ensure Distant Beams Are Not Showing
	private void ObscureDistantBeams(){
		float maxFromPlayer = lc.zSegmentLength * beamDistanceMax;
		float futureZ = playerGO.transform.position.z + maxFromPlayer;
		
		for(int n=0;n<bcdGO.transform.childCount;n++){
			GameObject childGO = bcdGO.transform.GetChild(n).gameObject;
			BuildingLine bl = childGO.GetComponent<BuildingLine>();
			// Every child is switched to "controlled" so its LineRenderer keeps following
			// pointV3s, including lines whose build had finished.
			bl.state = "controlled";	// because building complete would stop controlled line renderer update
			// Hiding turns off only the LineRenderer, so the BuildingLine keeps updating and the
			// line can be shown again later.
			if(bl.pointV3s[0].z > futureZ){
				// bl per se is not disabled, just LineRenderer, which is not
				// stopping update
				childGO.GetComponent<LineRenderer>().enabled = false;
			}else{
				childGO.GetComponent<LineRenderer>().enabled = true;
			}
		}
	}
	
	// Ensure Verticle Beams Presently Aligned With Player Grid Position Are
	// Not Showing
	private void ObscureVerticleBeams(){
		// Obscure All Verticle Beams
		// Store Verticle Datum Boundry and Interior BuildingLines
		// Hiding These For Performance
		List<GameObject> verticleBeamGOs = new List<GameObject>();
		for(int n=0;n<bcdGO.transform.childCount;n++){
			GameObject childGO = bcdGO.transform.GetChild(n).gameObject;
			BuildingLine bl = childGO.GetComponent<BuildingLine>();
			
			// Taking absolute values before normalising makes a vertical beam match up whichever
			// end is listed first.
			Vector3 distance = bl.pointV3s[0] - bl.pointV3s[1];
			distance = V3Plus.MakeV3Absolute(distance);
			distance = Vector3.Normalize(distance);
			
			if(distance.Equals(Vector3.up)){
				verticleBeamGOs.Add(childGO);
			}
		}
		
		
		List<Vector3> positionsOfInterest = new List<Vector3>();
		// Searching for beam lines where player's forward grid location is on
		// Need one position behind
		int forwardGridPositionsToObscure = 4;
		
		// One grid cell behind the last grid position, skipped when it would fall below z 0.
		Vector3 backPos = new Vector3(cmp.LastGridPos.x, 
			cmp.LastGridPos.y, 
			cmp.LastGridPos.z - lc.zSegmentLength);
	
		if(backPos.z >= 0){
			positionsOfInterest.Add(backPos);
		}
		// Generate position in front of player, to obscure beams constantly
		// around player
		for(int n=0;n<forwardGridPositionsToObscure;n++){
			// Positions from the target grid cell forward, one Z segment apart; n starts at 0, so
			// the target cell itself is included.
			Vector3 frontPosition = new Vector3(cmp.TargetGridPos.x,cmp.TargetGridPos.y,
				cmp.TargetGridPos.z + (lc.zSegmentLength * n));
			positionsOfInterest.Add(frontPosition);
		}
		
		// Compare Positions of Interest With Verticle Beams and Hide Intersects
		for(int n=0;n<verticleBeamGOs.Count;n++){
			for(int m=0;m<positionsOfInterest.Count;m++){
				// Matching uses precisionAmount as the tolerance, because grid points are floats
				// and need not be exactly equal.
				bool matches = V3Plus.AlmostEqual(positionsOfInterest[m], 
					verticleBeamGOs[n].GetComponent<BuildingLine>().pointV3s[0], precisionAmount);
				
				if(matches){
					verticleBeamGOs[n].GetComponent<LineRenderer>().enabled = false;
					// The list keeps each beam once, so beams hidden on earlier steps can be found
					// and shown again here.
					if(!obscuredBeamGOs.Contains(verticleBeamGOs[n])){
						obscuredBeamGOs.Add(verticleBeamGOs[n]);
					}
				}
			}
		}
		
		// Unhide Verticle Beams No Longer In Positions Of Interest
		for(int n=0;n<obscuredBeamGOs.Count;n++){
			bool toBeObscured = false;
			
			for(int m=0;m<positionsOfInterest.Count;m++){	
				bool matches = V3Plus.AlmostEqual(obscuredBeamGOs[n].GetComponent<BuildingLine>().pointV3s[0],
					positionsOfInterest[m], precisionAmount);
					
				if(matches){
					toBeObscured = true;
				}	
			}
			
			// Unobscure If Not To Be Obscured
			if(!toBeObscured){
				// The beam is shown again but stays in obscuredBeamGOs, so the list only grows and
				// is rechecked every step.
				obscuredBeamGOs[n].GetComponent<LineRenderer>().enabled = true;
			}
		}
	}
}
