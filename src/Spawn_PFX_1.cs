/*
 * Spins this transform about its y axis at rotationsPerStep full turns per StepClock step.
 */
using UnityEngine;

public class Spawn_PFX_1 : MonoBehaviour {
	private StepClock sc;
	public float rotationsPerStep;
	
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
	}

	void Update () {
		StepRotation();
	}

	private void StepRotation(){
		// For example, 0.5 rotations over a 250 ms step gives 720 degrees per second.
		float rotationFactor = (360f*rotationsPerStep) / ((float)sc.stepTS.TotalMilliseconds/1000f);
		Vector3 rotationV3 = new Vector3(0,(rotationFactor * Time.deltaTime),0);
		transform.Rotate(rotationV3);
	}

}
