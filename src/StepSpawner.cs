/*
 * Instantiates a prefab at its own transform every stepsBetweenSpawns clock steps, and a special
 * prefab on request.
 */
using UnityEngine;

public class StepSpawner : MonoBehaviour {
	
	private StepClock sc;
	public GameObject spawnedPrefab;
	public GameObject specialSpawnedPrefab;
	private int stepCounter;
	public int stepsBetweenSpawns = 1;
	public bool spawnImmediately;
	
	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		if(spawnImmediately) {
			// Starts the count one short of the spawn point: with 3, spawns fall on steps 1, 4, 7
			// instead of 3, 6, 9.
			stepCounter = (stepCounter + stepsBetweenSpawns)-1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(sc.stepFrame) {
			OnStep();
		}
	}
	
	void OnStep() {
		stepCounter++;
		// With stepsBetweenSpawns at 0 or below the counter never matches, so nothing spawns.
		if(stepCounter == stepsBetweenSpawns) {
			Instantiate(spawnedPrefab, transform.position, transform.rotation);
			
			stepCounter = 0;
		}
	}
	
	public void SpawnSpecialPrefab() {
		GameObject spawned = Instantiate(specialSpawnedPrefab, transform.position, transform.rotation) as GameObject;
		Spawn_PFX_2 spawned_second = spawned.GetComponent<Spawn_PFX_2>();
		spawned_second.SetPermenantState();
	}
}
