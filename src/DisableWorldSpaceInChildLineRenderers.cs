/*
 * On start, switches every child LineRenderer to local space and enables it, then starts each
 * child BuildingLine building with the StepClock's stepTS.
 */
using UnityEngine;

public class DisableWorldSpaceInChildLineRenderers : MonoBehaviour {
	
	StepClock sc;
	LineRenderer[] lrs;
	BuildingLine[] bls;

	// Use this for initialization
	void Start () {
		
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		lrs = gameObject.GetComponentsInChildren<LineRenderer>();
		bls = gameObject.GetComponentsInChildren<BuildingLine>();
		
		foreach(LineRenderer lr in lrs){
			lr.useWorldSpace = false;
			lr.enabled = true;
		}
		
		foreach(BuildingLine bl in bls){
			bl.BeginBuilding(sc.stepTS);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
