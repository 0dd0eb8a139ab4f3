using UnityEngine;

public class TimedDestroy : MonoBehaviour {

	public float timerSeconds;
	private float startTime;
	public bool destroyUniqueMaterial;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > startTime + timerSeconds) {
			Destroy(gameObject);
		}
	
	}
	
	void OnDestroy() {
		if(destroyUniqueMaterial) {
			// Only meant for objects whose renderer has its own material instance.
			DestroyImmediate(renderer.material);
		}
	}
}
