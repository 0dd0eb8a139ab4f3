/*
 * Places the camera relative to a tagged player and moves it in timed glides from one grid
 * position to the next. The string cameraState drives Update: "static" pins the camera at player
 * plus offset until the player moves, "shifting" interpolates toward the new position over the
 * time left until StepClock's next step, and "shifting to spawn" runs only while no player exists,
 * gliding toward the Start object. On each step frame it also hides vertical beam lines near the
 * player and restores ones it hid earlier once they fall outside that range.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasicPlayerCamera : MonoBehaviour 
{

	private StepClock sc;
	private LevelCube lc;
	private GameObject bcdGO;
	
	public Vector3 cameraOffset;
	/// <summary>
	/// Inspector offset captured in Start; vertical glides steer cameraOffset toward this or its
	/// y-mirrored form.
	/// </summary>
	private Vector3 originalCameraOffset;
	/// <summary>
	/// Offset held when the current glide began, the from-value for offset interpolation on
	/// vertical moves.
	/// </summary>
	private Vector3 lastCameraOffset;
	
	public string cameraState;

	private GameObject playerGO;
		
	private Vector3 lastPlayerPos;
	private Vector3 targetPos;

	private System.DateTime shiftStartTime;
	private System.DateTime nextStepTime;

	/// <summary>
	/// Beams whose LineRenderer this script disabled; each step re-enables entries no longer near
	/// the player.
	/// </summary>
	private List<GameObject> obscuredBeamGOs;



	// Use this for initialization
	void Start () 
	{
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube> ();
		bcdGO = GameObject.FindGameObjectWithTag ("BasicCubeDisplay");

		originalCameraOffset = cameraOffset;
		lastCameraOffset = cameraOffset;

		obscuredBeamGOs = new List<GameObject> ();




	}
	
	// Update is called once per frame
	void Update () 
	{


		if (playerGO == null) {
			FindPlayerGO ();

			// The spawn glide is driven only while no player exists; finding one switches the
			// state to static.
			if (cameraState.Equals ("shifting to spawn")) {
				ShiftToSpawn ();
			}

		} else {

		 

			TrackPlayerGO ();

			if (sc.stepFrame == true) {
				OnStep ();
			}



		}
					
	} 


	private void OnStep()
	{
		if (playerGO != null) {
			ObscureVerticleBeams ();
		}
	}

	public void EnterShiftToSpawnState()
	{
		cameraState = "shifting to spawn";
	}

	private void ShiftToSpawn()
	{
		GameObject startGO = GameObject.FindGameObjectWithTag ("Start");

		// StepClock's progress value, clamped so the glide ends exactly on the spawn pose, e.g.
		// 1.3 becomes 1, and the state turns static.
		float coefficent = sc.getBeatCoefficent();
		if (coefficent >= 1) {
			coefficent = 1;
			cameraState = "static";

		}
		Vector3 relativeTargetPos = Vector3.Lerp(lastPlayerPos + cameraOffset, startGO.transform.position + originalCameraOffset, coefficent);
		Vector3 lookAtPos = Vector3.Lerp (lastPlayerPos, startGO.transform.position, coefficent);
		this.transform.position = relativeTargetPos;

		this.transform.LookAt (lookAtPos, Vector3.up);

	}


	private void ObscureVerticleBeams()
	{

		List<GameObject> verticleBeams = new List<GameObject> ();

		for (int i = 0; i < bcdGO.transform.childCount; i++) {
			GameObject currentChildGO = bcdGO.transform.GetChild(i).gameObject;
			BuildingLine currentChildBuildingLine = currentChildGO.GetComponent<BuildingLine>();
			// Second point to first, made absolute and normalized, equals Vector3.up only for
			// lines parallel to y: (2,0,5) and (2,4,5) give (0,-4,0), then (0,4,0), then (0,1,0).
			Vector3 normalizedChildLineDirection = currentChildBuildingLine.pointV3s[0] - currentChildBuildingLine.pointV3s[1];
			normalizedChildLineDirection = V3Plus.MakeV3Absolute(normalizedChildLineDirection);
			normalizedChildLineDirection = Vector3.Normalize(normalizedChildLineDirection);

			if (normalizedChildLineDirection.Equals(Vector3.up) == true) {
				verticleBeams.Add(currentChildGO);
			}



		}

		List<Vector3> playerBeamZPointsV3s = new List<Vector3> ();

		int beamsForward = 4;
		// Sample points share the player's x and y; the one behind is kept only at z of zero or
		// more. With zSegmentLength 5 and player z 10 the points are z 5, 10, 15, 20, 25.
		Vector3 pointRightBehindPlayer = new Vector3 (playerGO.transform.position.x, playerGO.transform.position.y, playerGO.transform.position.z - lc.zSegmentLength);
		if (pointRightBehindPlayer.z >= 0) {
			playerBeamZPointsV3s.Add (pointRightBehindPlayer);
		}
		for (int i = 0; i < beamsForward; i++) {
			Vector3 playerZPoint = new Vector3(playerGO.transform.position.x, playerGO.transform.position.y, playerGO.transform.position.z + (lc.zSegmentLength * i));
			playerBeamZPointsV3s.Add(playerZPoint);
		}





		for (int i = 0; i < verticleBeams.Count; i++) {
			for (int beamIterator = 0; beamIterator < playerBeamZPointsV3s.Count; beamIterator++) {

				// Near means the beam's first point equals a sample point under Vector3's
				// approximate ==, so it must share the player's x and y too.
				bool verticleBeamBelowBeamNearPlayer = playerBeamZPointsV3s[beamIterator] == verticleBeams[i].GetComponent<BuildingLine>().pointV3s[0];


				if (verticleBeamBelowBeamNearPlayer == true)
				{
					verticleBeams[i].GetComponent<LineRenderer>().enabled = false;
					obscuredBeamGOs.Add(verticleBeams[i]);

				}

			}
		}



		// Runs over every beam hidden so far, including those just hidden, and turns on any whose
		// first point matches no current sample.
		for (int i = 0; i < obscuredBeamGOs.Count; i++) {
			bool obscuredBeamIsNearPlayer = false;
			for (int beamIterator = 0; beamIterator < playerBeamZPointsV3s.Count; beamIterator++) {
				if (obscuredBeamGOs[i].GetComponent<BuildingLine>().pointV3s[0] == playerBeamZPointsV3s[beamIterator]) {
					obscuredBeamIsNearPlayer = true;
					break;
				}
			}

			if (obscuredBeamIsNearPlayer == false) {
				obscuredBeamGOs[i].GetComponent<LineRenderer>().enabled = true;
			}




		}

	}

	private void FlipCameraYOffset()
	{
		if (playerGO.transform.position.y == lc.axisSizes.y && cameraOffset.y < 0) {
			cameraOffset.y = cameraOffset.y * -1;
		}
		if (playerGO.transform.position.y == (lc.axisSizes.y - lc.axisSizes.y) && cameraOffset.y > 0) {
			cameraOffset.y = 10;
		}
	}

	/// <summary>
	/// The shifting block runs first, so a glide that has just ended can start the next one in the
	/// same frame through the static block.
	/// </summary>
	private void TrackPlayerGO () {


		//Behavior for interpolating between steps
		if (cameraState.Equals ("shifting")) {
			if (System.DateTime.Now > nextStepTime) {
				cameraState = "static";

				// Commit the reached position so the static branch compares against it.
				lastPlayerPos = targetPos;
				lastCameraOffset = cameraOffset;

			}

			if (cameraState.Equals ("shifting")) {
				System.TimeSpan timeForStep = nextStepTime - shiftStartTime;
				System.TimeSpan timeSinceShiftStart = System.DateTime.Now - shiftStartTime;
	
				// Fraction of the step elapsed, by ticks: 250 ms into a 500 ms step gives 0.5.
				float coefficent = (float)timeSinceShiftStart.Ticks / timeForStep.Ticks;
	
				Vector3 relativeTargetPos = Vector3.Lerp (lastPlayerPos, targetPos, coefficent);
				// Equals Vector3.up only when x and z did not change, so only purely vertical
				// moves alter the offset.
				Vector3 offsetDirection = lastPlayerPos - targetPos;
				offsetDirection = V3Plus.MakeV3Absolute(offsetDirection);
				offsetDirection = Vector3.Normalize(offsetDirection);

				if (offsetDirection == Vector3.up) {
					Vector3 offsetTarget = Vector3.zero;
					// Moving down mirrors the original offset's y; moving up restores the original
					// offset.
					if (lastPlayerPos.y > targetPos.y) {


						offsetTarget = new Vector3(originalCameraOffset.x, (originalCameraOffset.y * -1) ,originalCameraOffset.z);
		

					} else {
						offsetTarget = originalCameraOffset;
	

					}

					cameraOffset = Vector3.Lerp(lastCameraOffset, offsetTarget, coefficent);
	
				}
	
												
				this.transform.position = relativeTargetPos + cameraOffset;
				this.transform.LookAt (relativeTargetPos, Vector3.up);
			}

		} 
		
		//Behavior for static levels that don't shift
		if (cameraState.Equals ("static")) {
			// Any change in position starts a glide that must finish at StepClock's next step
			// time.
			if (lastPlayerPos != playerGO.transform.position) {
				cameraState = "shifting";
				nextStepTime = sc.getNextStepTime ();
				shiftStartTime = System.DateTime.Now;
				targetPos = playerGO.transform.position;
			} else {
				this.transform.position = playerGO.transform.position + cameraOffset;
				this.transform.LookAt (playerGO.transform.position, Vector3.up);

				
			}
		}
		

	}
	

	private void FindPlayerGO()
	{
		GameObject playerCandidate = GameObject.FindGameObjectWithTag("Player");
		if (playerCandidate != null) {
			playerGO = playerCandidate;
			// Snap to the found player and record its position as both settled and target, so the
			// static branch sees no move yet.
			transform.position = playerCandidate.transform.position + cameraOffset;
			this.transform.LookAt (playerGO.transform.position, Vector3.up);
			lastPlayerPos = playerCandidate.transform.position;
			targetPos = playerGO.transform.position;
			cameraState = "static";
			// Reset comes after the snap, so the snap used the previous offset; the next static
			// frame applies the original.
			cameraOffset = originalCameraOffset;
		}
	}
}
