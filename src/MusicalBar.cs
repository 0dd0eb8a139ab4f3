/*
 * Sets a bar's start and end seconds from its 1-based barIndex: bar 1 spans 0 to secondsPerBar,
 * and bar 3 starts at twice secondsPerBar.
 */
using UnityEngine;

public class MusicalBar : MonoBehaviour {
	private BeatEventProjector bep;
	private StepClock sc;
	public int barIndex;
	public float startTime;
	public float endTime;
	public GameObject[] beats;

	// Use this for initialization
	void Start () {
		bep = GameObject.FindGameObjectWithTag("BeatEventProjector").GetComponent<BeatEventProjector>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		startTime = (barIndex-1)*bep.secondsPerBar;
		endTime = startTime + bep.secondsPerBar;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
