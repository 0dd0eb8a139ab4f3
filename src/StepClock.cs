/*
 * Drives the game's step rhythm: each frame it checks Time.time against the beat times projected
 * by BeatEventProjector and raises stepFrame for the frame in which a step falls due. Other
 * components read stepFrame in their own Update, so whether they see it in the same frame depends
 * on script execution order. Wall-clock marks of the last and next step let getBeatCoefficent
 * report how far through the current beat the game is.
 */
using UnityEngine;
using System.Collections.Generic;

public class StepClock : MonoBehaviour {
	BeatEventProjector bep;
	public bool stepEnabled = true;
	public bool stepFrame;
	public float bpm = 1f;
	public System.TimeSpan stepTS;
	public List<float> scheduledStepTimes;
	public List<float> stepTimes;
	System.DateTime nextStepTime;
	System.DateTime tempLastStepTime;
	System.DateTime lastStepTime;
	bool setLastStepTimeOnNextFrame;
	public int steps;
	// Use this for initialization
	void Start () {
		bep = GameObject.FindGameObjectWithTag("BeatEventProjector").GetComponent<BeatEventProjector>();
		// Step length in milliseconds: at 120 bpm, 1000/(120/60) = 500.
		stepTS = System.TimeSpan.FromMilliseconds(1000/(bpm/60f));
		scheduledStepTimes = bep.idealBeatTimes;
		stepTimes = new List<float>();
	}
	
	// Update is called once per frame
	void Update () {
		ScheduledSteps();
	}
	
	public float getNextScheduledStepTime() {
		// Expects steps to be below the count of scheduled times.
		return scheduledStepTimes[steps];
	}
	
	public float getLastScheduledStepTime() {
		if(steps > 0) {
			return scheduledStepTimes[steps-1];
		}
		
		return 0;
		
	}
	
	void ScheduledSteps() {
		
		if(stepEnabled) {
			
			// At most one step is taken per frame; if a frame skips past several scheduled times,
			// the rest fire on the following frames.
			stepFrame = isScheduledStep();
			if(stepFrame) {
				
				steps ++;
				stepTimes.Add(Time.time);
				
				setLastStepTimeOnNextFrame = true;
			} 
			// lastStepTime takes the mark from the step frame only on the next frame without a
			// step, so during the step frame itself it still holds the previous step.
			if(!stepFrame && setLastStepTimeOnNextFrame) {
				lastStepTime = tempLastStepTime;
				
				setLastStepTimeOnNextFrame = false;
			}
			
		}	
	}
	
	
	bool isScheduledStep() {
		if(steps < scheduledStepTimes.Count) {
			if(Time.time > scheduledStepTimes[steps]) {
				tempLastStepTime = System.DateTime.Now;
				
				if(steps+1 < scheduledStepTimes.Count) {
					// The wall-clock time of the next scheduled step.
					float secondsToNextStep = scheduledStepTimes[steps+1] - Time.time;
					nextStepTime = System.DateTime.Now.AddSeconds(secondsToNextStep);
				}
				
				return true;
			} else {
				return false;
			}
		} else {
			return false; 
		}
		
	}
	
	void ProgressiveSteps() {
		if(stepEnabled) {
			stepFrame = isProgressiveStepFrame();
			if(stepFrame) {
				steps ++;
				setLastStepTimeOnNextFrame = true;
				stepTimes.Add(Time.time);
			}
			if(!stepFrame && setLastStepTimeOnNextFrame) {
				lastStepTime = tempLastStepTime;
				
				setLastStepTimeOnNextFrame = false;
			}
		}	
	}
	
	bool isProgressiveStepFrame() {
		if(System.DateTime.Now > nextStepTime) {
			tempLastStepTime = System.DateTime.Now;
			// The next step is timed from the moment this one is detected, so each frame's
			// lateness carries into later steps.
			nextStepTime = System.DateTime.Now.AddMilliseconds(1000/(bpm/60f));
			return true;
		} else {
			return false;
		}
		
	}
	
	public System.DateTime getNextStepTime() {return nextStepTime;}
	public System.DateTime getLastStepTime() {return lastStepTime;}
	
	public float getBeatCoefficent() {
		System.TimeSpan t = System.DateTime.Now - lastStepTime;
		// Fraction of a beat elapsed since the last step: 250 ms after it with 500 ms steps gives
		// 0.5, and it passes 1 if no step follows.
		float percentage = (float)t.TotalMilliseconds/(float)stepTS.TotalMilliseconds;
		return percentage;
	}
}
