/*
 * Derives beat, bar and beat-fraction lengths from StepClock's bpm, then lists one time per beat
 * over the jukebox clip in idealBeatTimes; StepClock.Start schedules its steps from that list, so
 * this Start must run first.
 */
using UnityEngine;
using System.Collections.Generic;
public class BeatEventProjector : MonoBehaviour {
	
	private StepClock sc;
	public int beatsPerBar;
	public int beatFraction;
	public float secondsPerBar;
	public float secondsPerBeat;
	public float secondsPerBeatFraction;
	float bpm;
	public List<float> idealBeatTimes;

	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		bpm = sc.bpm;
		
		secondsPerBeat = 60f/bpm;
		secondsPerBar = (secondsPerBeat*beatsPerBar);
		secondsPerBeatFraction = secondsPerBeat/beatFraction;
		idealBeatTimes = ProjectBeatEvents(GameObject.FindGameObjectWithTag("MusicJukebox").GetComponent<AudioSource>().clip);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public List<float> ProjectBeatEvents(AudioClip givenTrack) {
		// Only whole bars are projected: at 120 bpm (0.5 s a beat) a 10.2 s clip holds 20 beats,
		// and 3 beats to a bar gives 6 bars, so 18 times from 0 to 8.5 and the last 2 beats are
		// dropped.
		int totalBeats = Mathf.FloorToInt(givenTrack.length/secondsPerBeat);
		int totalBars = Mathf.FloorToInt(totalBeats/beatsPerBar);
		
		List<float> returnFloats = new List<float>();
		
		float currentIdealBeatTime = 0f;
		for(int barIt = 0; barIt < totalBars; barIt++) {
			for(int beatIt = 0; beatIt < beatsPerBar; beatIt ++) {
				returnFloats.Add(currentIdealBeatTime);
				currentIdealBeatTime += secondsPerBeat;
			}
		}
		return returnFloats;
	}
}
