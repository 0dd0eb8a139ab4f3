using UnityEngine;

public class Loopback : MonoBehaviour {
	
	int frameNumber = 0;
	
	public int magicFrameNumber = 10;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		frameNumber++;
		// Counts Update calls rather than time, and loads the scene "First" on the frame that
		// reaches magicFrameNumber.
		if(frameNumber == magicFrameNumber){
			print("Loading First");
			Application.LoadLevel("First");
		}
		
	}
}
