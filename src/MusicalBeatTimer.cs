/*
 * Turns a beat's position and length, given in beat fractions, into seconds offset from the bar
 * two levels up; the projector's and the bar's Start must run first.
 */
using UnityEngine;

public class MusicalBeatTimer : MonoBehaviour {
	private BeatEventProjector bep;
	private StepClock sc;
	private MusicalBar parentBar;
	GameObject parentBarGO;
	public string beatName;
	public float beatPositionInBar;
	[HideInInspector]
	public float beatStartTime;
	[HideInInspector]
	public float beatLengthInSeconds;
	public float beatLengthInBeatFractions;

	// Use this for initialization
	void Start () {
		bep = GameObject.FindGameObjectWithTag("BeatEventProjector").GetComponent<BeatEventProjector>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		parentBarGO = transform.parent.transform.parent.gameObject;
		parentBar = parentBarGO.GetComponent<MusicalBar>();
		
		// At 120 bpm with 4 fractions a beat, a fraction is 0.125 s, so position 6 in a bar
		// starting at 2 s starts at 2.75 s.
		beatStartTime = parentBar.startTime + (bep.secondsPerBeatFraction * beatPositionInBar);
		beatLengthInSeconds = beatLengthInBeatFractions*bep.secondsPerBeatFraction;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
