using UnityEngine;

public class LevelConnectorPipe : MonoBehaviour {
	private ContinuosMovementPlayer cmp;
	private StepClock sc;
	
	public float distancePerStep = 10.0f;
	public float rotationsPerStep;
	
	public bool linkDistanceSpeedToPlayerSpeed;

	public bool spawnAtPlayerZ;
	public Vector3 spawnAtPlayerOffset;
	
	void Start () {
		cmp = GameObject.FindGameObjectWithTag("Player").GetComponent<ContinuosMovementPlayer>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		
		// Match Distance Per Step To Player Speed
		if(linkDistanceSpeedToPlayerSpeed){
			// Distance per step equals the player's speed times the step length, so the pipe keeps
			// pace with the player.
			distancePerStep = cmp.ForwardMovementPerSecond * (float)sc.stepTS.TotalSeconds;
		}
		
		// Spawn At Player Z Position With Offset
		if(spawnAtPlayerZ){
			transform.position = new Vector3(transform.position.x, transform.position.y, 
			cmp.transform.position.z);
			transform.Translate(spawnAtPlayerOffset);
		}
	}
	
	void Update () {
		RotateLCP();
		MoveLCP();
	}
	
	// Move Relative To Step Time
	private void MoveLCP(){
		// Make Seconds
		float fSeconds = (float)sc.stepTS.TotalMilliseconds / 1000.0f;
		// Distance Change Per Second
		float changePerSecond = distancePerStep / fSeconds;
	
		transform.position = new Vector3(transform.position.x,
		 transform.position.y, transform.position.z + (Time.deltaTime * changePerSecond));
	}
	
	// Rotate Relative To Step Time
	private void RotateLCP(){
		// Make Seconds
		float fSeconds = (float)sc.stepTS.TotalMilliseconds / 1000.0f;
		// Rotation per second
		float rotationPerSecond = rotationsPerStep / fSeconds;
		// Get Rotation Angle
		float rotateAngle = 360.0f * rotationPerSecond;
		Vector3 rotateAngleV3 = new Vector3(0,0,(rotateAngle * Time.deltaTime));
		
		transform.Rotate(rotateAngleV3);
	}

}
