/*
 * Moves the player forward along its local z at one z grid segment per StepClock step, while
 * steering x and y toward a grid target. A MovementBox marks the window for input: the first
 * direction press inside it picks the next target at once and locks input, and leaving the box
 * without a press picks a straight-ahead target; either way the box then moves to that target,
 * opening the next window. Each frame runs input, then the box check, then movement, so a press
 * registers before the exit test in the same frame. Collisions end the level or collect beats.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinuosMovementPlayer : MonoBehaviour 
{


	private LevelStateManager lsm;
	private StepClock sc;
	private MovementBox mb;
	private LevelCube lc;
	private MovementRatingGenerator mrg;
	

	public List<string> actions;

	public int beatsCollected;

	private BeatIcon bi;
	public bool enableBeatIcon = true;

	private float forwardMovementPerSecond;
	public float ForwardMovementPerSecond
	{
		get {
			return forwardMovementPerSecond;
		}
	}
	
	/// <summary>
	/// True while the player was inside the box last frame; with isInMovementBox it detects the
	/// single frame of leaving.
	/// </summary>
	private bool wasInMovementBox = true;
	private bool movedOutsideBox = false;

	/// <summary>
	/// Cleared when a press is accepted and set again on leaving the box, so only one press per box
	/// counts.
	/// </summary>
	private bool getMovementInput = true;

	private Vector3 horizontalMovementDirection;
	private Vector3 verticalMovementDirection;

	private Vector3 lastPos;
	public Vector3 LastPos
	{
		get {
			return lastPos;
		}
	}

	private Vector3 targetPos;
	
	private Vector3 targetGridPos;
	public Vector3 TargetGridPos
	{
		get{
			return targetGridPos;
		}
	}

	private Vector3 lastGridPos;
	public Vector3 LastGridPos
	{
		get{
			return lastGridPos;
		}
	}

	/// <summary>
	/// True only during the first Update, keeping SetTargetPos from overwriting lastGridPos then.
	/// </summary>
	private bool firstFrame = true;

	private bool hasMoved = false;


	// Use this for initialization
	void Start () 
	{
		lsm = GameObject.FindGameObjectWithTag ("LevelStateManager").GetComponent<LevelStateManager> ();
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();		
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube> ();
		mb = GameObject.FindGameObjectWithTag ("MovementBox").GetComponent<MovementBox> ();
		mrg = this.gameObject.GetComponent<MovementRatingGenerator> ();
		forwardMovementPerSecond = FindForwardMovementPerSecond ();

		horizontalMovementDirection = Vector3.zero;
		verticalMovementDirection = Vector3.zero;

		lastGridPos = this.transform.position;
		// Until the first target is set, the target is the spawn point.
		lastPos = targetPos = targetGridPos = this.transform.position;
		if (enableBeatIcon) {
			bi = GameObject.FindGameObjectWithTag ("BeatIcon").GetComponent<BeatIcon> ();
		}

	}
	
	/// <summary>
	/// The end tag sets the level state to "end"; each collectable is destroyed on contact and
	/// counted.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.tag.Equals("End")) {
			lsm.currentState = "end";
		}
		
		if (collision.collider.tag.Equals("BeatCollectable")) {
			Destroy(collision.collider.gameObject);
			beatsCollected += 1;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{

		
		ReceiveControls ();
		MovementBoxStateMachine ();
		LerpPlayer ();
		firstFrame = false;
		

	}

	private void LerpPlayer()
	{
			float movementAmount = Time.deltaTime * forwardMovementPerSecond;
	
			// Translate works in local space, so the player's rotation decides the world direction
			// of forward.
			this.transform.Translate( new Vector3(0,0, movementAmount) );
	
	
	
			if (isInMovementBox() == false || isInMovementBox() == true)	
			{
	
				// x and y speeds are scaled to finish when z reaches the target: a z gap of 5 at
				// 10 units per second takes 0.5 s, so an x gap of 2 moves at 4 units per second.
				float totalMovementInZ = targetPos.z - lastPos.z;
				float timeToMove = totalMovementInZ / forwardMovementPerSecond;
				
				
				float totalMovementInX = targetPos.x - lastPos.x;
				if (totalMovementInX > 0) {
					// Each axis moves only while still short of the target, and the test precedes
					// the step, so the last frame can pass it by up to one frame's movement.
					if (this.transform.position.x < targetPos.x) {
	
					float xLerpMovement = Time.deltaTime * (totalMovementInX / timeToMove);
					this.transform.Translate(new Vector3(xLerpMovement, 0, 0));
					}
				}
				
				if (totalMovementInX <= 0) {
					if (this.transform.position.x > targetPos.x) {
					
					float xLerpMovement = Time.deltaTime * (totalMovementInX / timeToMove);
					this.transform.Translate(new Vector3(xLerpMovement, 0, 0));
					}
				}
				
				float totalMovementInY = targetPos.y - lastPos.y;
				if (totalMovementInY > 0) {
					if (this.transform.position.y < targetPos.y) {
					
					float yLerpMovement = Time.deltaTime * (totalMovementInY / timeToMove);
					this.transform.Translate(new Vector3(0.0f, yLerpMovement, 0.0f));
					}
				}
				
				if (totalMovementInY <= 0) {
					if (this.transform.position.y > targetPos.y) {
					
					float yLerpMovement = Time.deltaTime * (totalMovementInY / timeToMove);
					this.transform.Translate(new Vector3(0.0f, yLerpMovement, 0.0f));
					}
				}

		}

	}

	
	private void MovementBoxStateMachine()
	{		
		if (isInMovementBox()) {
			wasInMovementBox = true;
			movedOutsideBox = false;
		}

		// Runs on the single frame the player leaves the box; without a press in this box the
		// target becomes one segment straight ahead.
		if (!isInMovementBox() && wasInMovementBox == true) {
			wasInMovementBox = false;
			
			if (getMovementInput == true) {
				SetTargetPos();
			}
			
			getMovementInput = true;



			// Cleared so the next box starts with no steering.
			horizontalMovementDirection = Vector3.zero;
			verticalMovementDirection = Vector3.zero;
			
			mb.MoveToNextPosition(targetGridPos);
		}
		

	}

	private void SetTargetPos()
	{ 

		if (!firstFrame) {
			// The previous target becomes the new base, so targets chain from grid point to grid
			// point rather than from the player's position.
			lastGridPos = targetGridPos;
		}
		string action = "stay";

		// One z segment ahead, plus one segment in the pressed direction if any.
		targetGridPos = lc.NextPosition (lastGridPos, Vector3.forward);
		if (horizontalMovementDirection != Vector3.zero) {
			targetGridPos = lc.NextPosition (targetGridPos, horizontalMovementDirection);
			action = "move";
		}
		
		
		if (verticalMovementDirection != Vector3.zero) {
			targetGridPos = lc.NextPosition (targetGridPos, verticalMovementDirection);
			action = "move";
		}


		// A target outside the level cube falls back to straight ahead and counts as staying.
		if (lc.isPointInCube (targetGridPos)) {
			lastPos = this.transform.position;
		} else {
			lastPos = this.transform.position;

			targetGridPos = lc.NextPosition(lastGridPos, Vector3.forward);
			action = "stay";
	

		}



		targetPos = new Vector3 (targetGridPos.x, targetGridPos.y, targetGridPos.z);
		if (enableBeatIcon) {
			// The icon gets the seconds until the player reaches the target's z.
			float totalMovementInZ = targetPos.z - lastPos.z;
			float timeToMove = totalMovementInZ / forwardMovementPerSecond;

			bi.MakeNewBeatIcon (timeToMove);  
		} 

		actions.Add (action);

		// Only the first move sends the analytics event, with whole seconds since startup;
		// hasMoved is set even when no analytics object is found.
		if(action.Equals("move")&& !hasMoved)
		{
			GameObject gaGO = GameObject.FindGameObjectWithTag("GoogleAnalyticsGO");
			Analytics ga = gaGO != null ? gaGO.GetComponent<Analytics>() : null;


			if(ga != null)
			{
				int timeOfMove = Mathf.RoundToInt(Time.time);
				ga.sendCustomEvent("Movement Event", "First Movement Recorded", "First Movement Time", timeOfMove);
			}

			hasMoved = true;

		} 
	}
	
	/// <summary>
	/// Box extent is its local scale centred on its position; limits are strict, so a point exactly
	/// on a face is outside.
	/// </summary>
	private bool isInMovementBox()
	{
		Vector3 box_pos = mb.transform.position;
		Vector3 box_size = mb.transform.localScale;
		
		bool inX = false;
		if (this.transform.position.x > (box_pos.x - box_size.x/2)) {
			if (this.transform.position.x < (box_pos.x + box_size.x/2)) {
				inX = true;
			}
		}
		
		bool inY = false;
		if (this.transform.position.y > (box_pos.y - box_size.y/2)) {
			if (this.transform.position.y < (box_pos.y + box_size.y/2)) {
				inY = true;
			}
		}
		
		bool inZ = false;
		if (this.transform.position.z > (box_pos.z - box_size.z/2)) {
			if (this.transform.position.z < (box_pos.z + box_size.z/2)) {
				inZ = true;
			}
		}
		
		if (inX && inY && inZ) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Every press is rated by time, but only a press accepted inside the box while input is open
	/// sets direction and target.
	/// </summary>
	private void ReceiveControls()
	{



		if (Input.GetButtonDown ("Left Button")) {
			if (isInMovementBox () && getMovementInput == true) {
				horizontalMovementDirection = Vector3.left;
				SetTargetPos ();
				mrg.RateMovementTime(Time.time);
				getMovementInput = false;
			} else {
				mrg.RateMovementTime(Time.time);
			}
			
		}
		
		if (Input.GetButtonDown ("Right Button")) {
			if (isInMovementBox () && getMovementInput == true) {
				horizontalMovementDirection = Vector3.right;
				SetTargetPos ();
				mrg.RateMovementTime(Time.time);
				getMovementInput = false;
			} else {
				mrg.RateMovementTime(Time.time);
			}
			
		}
		
		if (Input.GetButtonDown ("Up Button")) {
			if (isInMovementBox () && getMovementInput == true) {
				verticalMovementDirection = Vector3.up;
				SetTargetPos ();
				mrg.RateMovementTime(Time.time);
				getMovementInput = false;
			} else {
				mrg.RateMovementTime(Time.time);
			}
			
		}
		
		if (Input.GetButtonDown ("Down Button")) {
			if (isInMovementBox () && getMovementInput == true) {
				verticalMovementDirection = Vector3.down;
				SetTargetPos ();
				mrg.RateMovementTime(Time.time);
				getMovementInput = false;
			} else {
				mrg.RateMovementTime(Time.time);
			}
			
		}
		

		
	}

	private float FindForwardMovementPerSecond()
	{
		float traverseTime = (float) sc.stepTS.TotalSeconds;

		// One z segment per step: segment 5 and step 0.5 s give 10 units per second.
		float forwardMovementPerSec = lc.zSegmentLength / traverseTime;
		return forwardMovementPerSec;
	}

}
