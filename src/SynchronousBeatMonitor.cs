/*
 * Measures clock timing once: after calculateBeatDeltasTime seconds it compares the step times
 * StepClock recorded with freshly projected beat times for the jukebox clip and stores their
 * differences in beatDeltas.
 */
using UnityEngine;
using System.Collections.Generic;

public class SynchronousBeatMonitor : MonoBehaviour {
	private BeatEventProjector bep;
	private StepClock sc;
	public List<float> idealBeatTimes;
	public List<float> beatDeltas;
	public float calculateBeatDeltasTime = 100f;
	private bool calculatedBeatDeltas;
	private AudioClip targetTrack;

	// Use this for initialization
	void Start () {
		bep = GameObject.FindGameObjectWithTag("BeatEventProjector").GetComponent<BeatEventProjector>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		targetTrack = GameObject.FindGameObjectWithTag("MusicJukebox").GetComponent<AudioSource>().clip;
		beatDeltas = new List<float>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > calculateBeatDeltasTime && !calculatedBeatDeltas) {
			CalculateBeatDeltas();
			calculatedBeatDeltas = true;
		}
	}
	
	private void CalculateBeatDeltas() {
		List<float> actualBeatTimes = sc.stepTimes;
		idealBeatTimes = bep.ProjectBeatEvents(targetTrack);
		print ("actualBeatTimes.Count is " +actualBeatTimes.Count);
		print ("idealBeatTimes.Count is " + idealBeatTimes.Count);
		// Only pairs present in both lists are compared; a delta is actual minus ideal, so a step
		// at 0.517 s for a beat at 0.5 s gives 0.017.
		int desiredCount = 0;
		if(actualBeatTimes.Count < idealBeatTimes.Count) {
			 desiredCount = actualBeatTimes.Count;
		} else {
			desiredCount = idealBeatTimes.Count;
		}
		for(int i = 0; i < desiredCount; i++) {
			float currentDelta = actualBeatTimes[i] - idealBeatTimes[i];
			beatDeltas.Add(currentDelta);
		}
		
	}
}
