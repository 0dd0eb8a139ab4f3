/*
 * On each clock step the turret fires a shot prefab from its own position and rotation when the
 * current entry of a repeating boolean pattern is true; it can first snap itself to a LevelCube
 * grid position.
 */
using UnityEngine;

public class StepTurret : MonoBehaviour {
	
	private LevelCube lc;
	private StepClock sc;
	public Vector3 relativeGridPosition;
	public GameObject shotPrefab;
	public bool[] shotPattern;
	private int shotIndex;
	private Vector3 orientation;
	public bool relativePositioning = true;
	
	
	// Use this for initialization
	void Start () {
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		orientation = Vector3.Normalize(transform.rotation.eulerAngles);
		
		if(relativePositioning) {
			transform.position = lc.WorldPositionFromRelativeGridPosition(relativeGridPosition);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(sc.stepFrame) {
			OnStep();
		}
	}
	
	void OnStep() {
		Fire();
	}
	
	void Fire() {
		bool fireBool = shotPattern[shotIndex];
		if(fireBool) {
			Instantiate(shotPrefab, gameObject.transform.position, gameObject.transform.rotation);
		}
		
		shotIndex++;
		// The pattern wraps, so [true, false, false] fires on steps 1, 4, 7 and so on.
		if(shotIndex == shotPattern.Length) {
			shotIndex = 0;
		}
	}
	
}
