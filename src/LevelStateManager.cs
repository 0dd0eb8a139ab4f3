using UnityEngine;

/// <summary>
/// Holds the level state. Once it is "end", the end sub-state runs "rotating" for
/// endStateRotationSeconds, then "zooming" for EndStateZoomSeconds, then "done".
/// </summary>
public class LevelStateManager : MonoBehaviour {
	public string currentState = "play";
	public string EndSubState = string.Empty;
	public float endStateRotationSeconds = 4;
	public float EndStateZoomSeconds = 2;
	private float subStateStartTime;

	void Update () {
		if(!currentState.Equals("end")){
			return;
		}

		if(EndSubState.Equals(string.Empty)){
			EnterEndSubState("rotating");
		}
		else if(EndSubState.Equals("rotating") && Time.time > subStateStartTime + endStateRotationSeconds){
			EnterEndSubState("zooming");
		}
		else if(EndSubState.Equals("zooming") && Time.time > subStateStartTime + EndStateZoomSeconds){
			EnterEndSubState("done");
		}
	}

	void EnterEndSubState(string givenSubState){
		EndSubState = givenSubState;
		subStateStartTime = Time.time;
	}
}
