using UnityEngine;

public class BeatCollectable : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Any collision unlocks the emitters of the nearest BeatEmitterUnlocker on this object or its
	/// parents.
	/// </summary>
	void OnCollisionEnter(){
		if(transform.GetComponentInParent<BeatEmitterUnlocker>() != null){
			BeatEmitterUnlocker beu = transform.GetComponentInParent<BeatEmitterUnlocker>();
			beu.UnlockEmitters();
		}
	}
}
