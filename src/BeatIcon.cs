using UnityEngine;

/// <summary>
/// Makes a copy of its icon at this object's position that lasts the given seconds.
/// </summary>
public class BeatIcon : MonoBehaviour {
	public GameObject icon;

	public void MakeNewBeatIcon(float givenSeconds){
		GameObject newIcon = Instantiate(icon, transform.position, transform.rotation) as GameObject;
		TimedDestroy timedDestroy = newIcon.GetComponent<TimedDestroy>();
		if(timedDestroy == null){
			timedDestroy = newIcon.AddComponent<TimedDestroy>();
		}
		timedDestroy.timerSeconds = givenSeconds;
	}
}
