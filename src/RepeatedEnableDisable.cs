/*
 * Using wall-clock time, keeps targetGO active but deactivates it for one frame each time
 * resetEveryRealtimeSeconds passes, then schedules the next reset from that moment.
 */
using UnityEngine;

public class RepeatedEnableDisable : MonoBehaviour {
	
	public GameObject targetGO;
	public float resetEveryRealtimeSeconds = 1;
	
	System.DateTime nextResetTime;

	// Use this for initialization
	void Start () {
		nextResetTime = System.DateTime.Now.AddMilliseconds(resetEveryRealtimeSeconds*1000);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(System.DateTime.Now > nextResetTime){
			targetGO.SetActive(false);
			nextResetTime = System.DateTime.Now.AddMilliseconds(resetEveryRealtimeSeconds*1000);
		}
		else{
			targetGO.SetActive(true);
		}
		
	}
}
