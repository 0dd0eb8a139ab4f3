using UnityEngine;

/// <summary>
/// Holds only a name; it has no timing behaviour of its own.
/// </summary>
public class MusicalInstrumentTimer : MonoBehaviour {
	public string instrumentName;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
