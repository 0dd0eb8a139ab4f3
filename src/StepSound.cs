using UnityEngine;

public class StepSound : MonoBehaviour {
	public StepClock sc;
	public GameObject playerCamera;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(sc.stepFrame) {
			OnStep();
		}
		// The sound source follows the camera every frame so step clicks keep a constant level.
		gameObject.transform.position = playerCamera.transform.position;
	}
	
	void OnStep() {
		AudioSource audio = gameObject.GetComponent<AudioSource>();
		audio.Play();
	}
}
