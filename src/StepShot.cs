/*
 * Moves a shot along a precomputed path of level positions, one position per clock step. The path
 * comes from LevelCube, built from the shot's starting transform and relative movements. Each step
 * places the shot at its next position, records the direction taken and plays move effects. The
 * shot leaves the cube, with off-cube effects, after its last position or when its next position
 * lies at the player spawn point; OnFatalCollision removes it with its own effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class StepShot : MonoBehaviour {
	private LevelCube lc;
	private StepClock sc;
	private PlayerSpawner playerSpawner;
	private int _positionIterator;
	public int PositionIterator {
		get {return _positionIterator;}
	}
	public Vector3[] relativeMovements;
	public List<Vector3> positions;
	public List<Vector3> absoluteDirectionVectors;
	public GameObject[] fatalCollisionPFX;
	public GameObject[] offCubePFX;
	public GameObject[] movePFX;
	public GameObject iconGO;
	public GameObject warningIconGO;
	
	
	// Use this for initialization
	void Start () {
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		positions = lc.PositionsFromTransformAndRelativeMovements(transform, relativeMovements);
		transform.parent = GameObject.Find("Shots Master Parent").transform;
		// Render queue 4001 draws these particles after Unity's overlay queue (4000).
		transform.GetComponentInChildren<ParticleSystem>().renderer.material.renderQueue = 4001;
	}
	
	// Update is called once per frame
	void Update () {
		// Without a "Start"-tagged object the GetComponent call throws on null and the exception
		// is swallowed, so the lookup is retried each frame until the spawner exists.
		if(playerSpawner == null) { 
			try {
				playerSpawner = GameObject.FindGameObjectWithTag("Start").GetComponent<PlayerSpawner>();
			} catch (System.NullReferenceException) {
			}
		}
		if(sc.stepFrame) {
			OnStep();
		}
	}
	
	void OnStep() {
		StepMove();
	}
	
	void StepMove() {
		if(_positionIterator == positions.Count) {
			OnCubeExit();
			return;
		} else {
			 
			if(playerSpawner != null) { 
				// Lying within 0.1 of the spawn point on each axis counts as reaching it.
				if(V3Plus.AlmostEqual(positions[_positionIterator], playerSpawner.spawnPos.position,0.1f)) {
					OnCubeExit();
					return;
				}
			}
			transform.position = positions[_positionIterator];
			// The first position has no predecessor, so absoluteDirectionVectors holds one entry
			// fewer than the positions visited; moving from (0,0,0) to (0,0,2) adds (0,0,1).
			if(_positionIterator != 0) {
				Vector3 previousPosition = positions[_positionIterator-1];
				Vector3 absoluteDirection = positions[_positionIterator]-previousPosition;
				absoluteDirectionVectors.Add(Vector3.Normalize(absoluteDirection));
			}
			if(movePFX != null) {
				PFX.InstantiatePFXArrayAtTransform(movePFX, transform);
			}
			
			_positionIterator++;
		}
		
	}
	
	public void OnFatalCollision() {
		PFX.InstantiatePFXArrayAtTransform(fatalCollisionPFX, transform);
		if(iconGO != null) {
			iconGO.GetComponent<ParticleSystem>().renderer.enabled = false;
		}
		// Deactivating first takes the shot out of play at once, since Destroy only takes effect
		// at the end of the frame.
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	
	void OnCubeExit() {
		for(int i = 0; i < offCubePFX.Length; i++) {
			Instantiate(offCubePFX[i], transform.position, transform.rotation);
		}
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	
	public Vector3 GetLastPosition() {
		
		// With the iterator already advanced past the current position, two back is the previous
		// position; at 1 the only visited position is positions[0], and before any move a far-away
		// sentinel.
		if(_positionIterator > 1) {
			return positions[_positionIterator-2];
		}else if(_positionIterator == 1) {
			return positions[0];
		}
		
		return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	}
}
