using UnityEngine;

// Keep A Target Transform At A Grid Position Relative To The Player,
// Either On Step Or Continuously

public class LevelCubeTransformUpdater : MonoBehaviour {
	private StepClock sc;
	private LevelCube lc;
	private ContinuosMovementPlayer cmp;
	
	public Transform targetTransform; // To update
	public Vector3 gridRelativePosition; // Where to update it
	public bool gridPositionRelativeToPlayerZOnly;
	public bool onGridPositionOnly; // Don't offset 
	public bool updatePositionOnStepOnly = true;
	
	private Vector3 applyPositionAtRelativeGridLocation;
	
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
	}
	
	/// <summary>
	/// Runs every frame, looking up the player by tag until it is found.
	/// </summary>
	void Update () {
		if(cmp == null){ 
			GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
			if(playerGO != null){ cmp = playerGO.GetComponent<ContinuosMovementPlayer>(); }
		}

		
		if(cmp != null){
			// Set To Reference Player Position On Step Only, For Temporary/Distant Update Condition,
			// Also Performance
			if(updatePositionOnStepOnly){
				if(sc.stepFrame){
					UpdateTransformPosition(targetTransform);
				}
			}
			// Continuous Updates
			else{
				UpdateTransformPositionContinuously(targetTransform);
			}
		}
	}
	
	// For Continuous Use
	public void UpdateTransformPositionContinuously(Transform givenTransform){
			// Apply The Position
			Vector3 newPos = lc.NextPosition(cmp.transform.position, gridRelativePosition);
			
			// Assuming Grid Location At Placement Is Middle, So projecting left by
			// an amount of segments would assure it is staying 'close' to the same
			// relative position vertical location
			if(gridPositionRelativeToPlayerZOnly){
				Vector3 rv3 = lc.WorldPositionFromRelativeGridPosition(gridRelativePosition);
				newPos = new Vector3(rv3.x, rv3.y, newPos.z);
			}
			givenTransform.position = newPos;
	}
	
		// For On Step Use
	public void UpdateTransformPosition(Transform givenTransform){
			// Apply The Position
			Vector3 newPos = lc.NextPosition(cmp.TargetGridPos, gridRelativePosition);
			
			// Assuming Grid Location At Placement Is Middle, So projecting left by
			// an amount of segments would assure it is staying 'close' to the same
			// relative position vertical location
			if(gridPositionRelativeToPlayerZOnly){
				Vector3 rv3 = lc.WorldPositionFromRelativeGridPosition(gridRelativePosition);
				newPos = new Vector3(rv3.x, rv3.y, newPos.z);
			}
			givenTransform.position = newPos;
	}

}
