/*
 * Pulses this LineRenderer's width with the StepClock: each step frame sets it to originalSize
 * times sizeBoost, then every frame it shrinks linearly back to originalSize over one step length,
 * timed from the clock's last step.
 */
using UnityEngine;
using System;

public class FlashingStepLineRenderer : MonoBehaviour {
	private StepClock sc;
	private LineRenderer lr;
	private GameObject playerGO;
	
	public float originalSize;
	private float originalValue;
	public float currentSize;
	public float valueBoost = 1.1f;
	
	private bool playerInRange;
	public float sizeBoost = 2.5f;
	public float stepFractionToBoost = 0.25f;
	public float maxPlayerDistance = 100;
	
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		lr = gameObject.GetComponent<LineRenderer>();
	}
	
	void Update () {
		if(sc.stepFrame){
			OnStep();
		}
		
		SizeDecay();
	}
	
	void OnStep(){
		MaxSize();
	}
	
	void SizeDecay(){
		if(currentSize >= originalSize){
			// Determine Amount Of Step There Is
			TimeSpan ts = DateTime.Now - sc.getLastStepTime();
			float sPC = (float)ts.TotalMilliseconds  / ((float)sc.stepTS.TotalMilliseconds);
			
			if(sPC > 1){ sPC = 1; }
			
			// Reduce Current Value to Original
			float stepMax = originalSize * sizeBoost;
			float stepRange = stepMax - originalSize;
			// With originalSize 1 and sizeBoost 2.5, stepMax is 2.5 and the range 1.5; half a step
			// in gives 1.75, and the clamp above stops it at 1.
			currentSize = stepMax - (sPC * stepRange);
			
		}
		else{
			
		}
		
		lr.SetWidth(currentSize,currentSize);
	}
	
	void MaxSize(){
		currentSize = originalSize * sizeBoost;
		lr.SetWidth(currentSize,currentSize);
	}
}
