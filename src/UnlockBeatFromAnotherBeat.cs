using UnityEngine;

// Attach To GameObject Just Like BeatEmitter Script
// Unlocks Another BeatEmitter Object

// Example Usage:
// 1) Walk Into Gas Cloud
// 2) Particles From Gas Cloud BeatEmitter (this) Script Unlock BeatEmitter
//		On ship
// 3) When 'drum' beat is hit On Ship, Start Emitting Particles

/// <summary>
/// Watches one emitter during a window around a given beat and fires the BeatEmitterUnlocker on
/// this same object when that emitter emits.
/// </summary>
public class UnlockBeatFromAnotherBeat : MonoBehaviour {
	private MovementRatingGenerator mrg;
	
	public MusicalBeatTimer unlockingBeat;
	public BeatEmitter unlockingBeatEmitter;
	public BeatEmitter unlockedBeatEmitter;
	
	private float unlockingBeatTime;
	private float watchBeatEmitterStartTime;
	private float watchBeatEmitterEndTime;
	
	
	void Start () {
		unlockingBeatTime = unlockingBeat.beatStartTime;
	}
	
	void Update () {
		if(mrg == null && GameObject.FindGameObjectWithTag("Player") != null){
			mrg = GameObject.FindGameObjectWithTag("Player").GetComponent<MovementRatingGenerator>();
			// The window is ratingWindows[4] seconds on either side of the unlocking beat's start
			// time.
			watchBeatEmitterStartTime = unlockingBeatTime - mrg.ratingWindows[4];
			watchBeatEmitterEndTime = unlockingBeatTime + mrg.ratingWindows[4];
		}
		// For Performance, Only Watch For Unlocking Emissions (QUALITY ASSURANCE TEST, not for players) on the Given Beat
		if(Time.time > watchBeatEmitterStartTime && Time.time < watchBeatEmitterEndTime
		&& unlockingBeatEmitter.EmittedThisFrame){
			UnlockTargetBeatEmitter();
		}
		
	}
	
	
	private void UnlockTargetBeatEmitter(){
		BeatEmitterUnlocker beu = gameObject.GetComponent<BeatEmitterUnlocker>();
		beu.UnlockEmitters();
	}
}
