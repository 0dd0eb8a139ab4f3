using UnityEngine;

// When attached GameObject is targeted by the MovemntRatingGenerator
// ... trigger 'unlock' of emitters
// make sure tag corresponds with the 'mrg.targetRatingWatchTag' setting, using "UnlockEmitter" in this example
// ... use "Untagged" for gameobjects that are placed in scene
// for objects that are loaded in at a certain distance for a certain period, prefab them, then spawn them in from a controller for making levels
/// <summary>
/// Unlocks each listed BeatEmitter for a number of steps, converted to seconds at the current
/// step length.
/// </summary>
public class BeatEmitterUnlocker : MonoBehaviour {
	private StepClock sc;
	
	// Add 2 For Each Emitter
	public GameObject[] emittersToUnlock;
	public float[] unlockSteps;	


	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		
		// The arrays are paired by index, so unlockSteps must have at least as many entries as
		// emittersToUnlock.
		if(emittersToUnlock != null && unlockSteps != null
		&& emittersToUnlock.Length != unlockSteps.Length){
			print ("WARNING: BeatEmitterUnlocker has a different number of emitters to unlock than times to"+
			" unlock emitters for!");
		}
	}
	
	void Update () {
	
	}

	public void UnlockEmitters(){
		// For Each Emitter Being Unlocked
		for(int n=0;n<emittersToUnlock.Length;n++){
			BeatEmitter bEmitter = emittersToUnlock[n].GetComponent<BeatEmitter>();
			
			// Determine Time Duration Unlock In Seconds
			float unlockTimeInSeconds = unlockSteps[n] * (float)sc.stepTS.TotalSeconds;
			
			bEmitter.UnlockBeatEmitter(unlockTimeInSeconds);
		}
	}

}
