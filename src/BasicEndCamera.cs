/*
 * Drives the end-of-level camera. On start it finds the End, LevelStateManager and LevelCube
 * objects, emits particles at the end object, and converts two relative grid positions to world
 * positions. After that it follows lsm.EndSubState, orbiting the end object while "rotating" and
 * flying forward while "zooming".
 */
using UnityEngine;

public class BasicEndCamera : MonoBehaviour {
	
	GameObject endGO;
	LevelStateManager lsm;
	LevelCube lc;
	public Vector3 zoomEndRelativePosition;
	public Vector3 zoomDestinationRelativePosition;
	Vector3 zoomEndPosition;
	Vector3 zoomDestinationPosition;
	
	public float rotationsToComplete = 2;
	public int endParticlesToEmit = 50;
	public float endParticleUpwardVelocity = 1;
	public float endParticleSize = 25;
	bool setEndPosition = true;

	// Use this for initialization
	void Start () {
		
		endGO = GameObject.FindGameObjectWithTag("End");
		lsm = GameObject.FindGameObjectWithTag("LevelStateManager").GetComponent<LevelStateManager>();
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		EmitFloatingParticles();
		
		zoomEndPosition = lc.WorldPositionFromRelativeGridPosition(zoomEndRelativePosition);
		zoomDestinationPosition = lc.WorldPositionFromRelativeGridPosition(zoomDestinationRelativePosition);
	}
	
	// Update is called once per frame
	void Update () {
		
		// Snaps to zoomEndPosition once, on the first Update.
		if(setEndPosition){
			transform.position = zoomEndPosition;
			setEndPosition = false;
		}
		
		if(lsm.EndSubState.Equals("rotating")){
			RotateAroundEnd();
		}
		
		if(lsm.EndSubState.Equals("zooming")){
			ZoomPastEnd();
		}
		
	}
	
	void RotateAroundEnd(){
		
		transform.LookAt(endGO.transform.position);
		// Degrees per second: with endStateRotationSeconds 4 and rotationsToComplete 2, this gives
		// 180 per second, which is two full turns in 4 seconds.
		float rotationSpeed = (360/lsm.endStateRotationSeconds)*rotationsToComplete;
		transform.RotateAround(endGO.transform.position,Vector3.up,rotationSpeed * Time.deltaTime);
	}
	
	void ZoomPastEnd(){
		
		float distanceBetweenPositions = Vector3.Distance(zoomDestinationPosition,zoomEndPosition);
		// Covers the distance between the two zoom positions in EndStateZoomSeconds, moving along
		// the camera's own forward axis.
		float zoomSpeed = distanceBetweenPositions/lsm.EndStateZoomSeconds;
		transform.Translate(Vector3.forward*Time.deltaTime*zoomSpeed);
	}
	
	void EmitFloatingParticles(){
		ParticleSystem endPS = endGO.GetComponentInChildren<ParticleSystem>();
		Vector3 upwardVel = new Vector3(0,endParticleUpwardVelocity,0);
		for(int i = 0; i < endParticlesToEmit; i++){
			endPS.Emit(
				endGO.transform.position,
				upwardVel,
				endPS.startSize,
				endPS.startLifetime,
				endPS.startColor
			);
		}
	}
}
