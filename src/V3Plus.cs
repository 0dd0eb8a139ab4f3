/*
 * Static vector helpers: a per-axis tolerance comparison and an axis-wise absolute value.
 */
using UnityEngine;

[System.Serializable]
public class V3Plus : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static bool AlmostEqual(Vector3 v1, Vector3 v2, float precision) {
		bool resultBool = true;
		// A difference of exactly precision still counts as equal.
		if(Mathf.Abs(v1.x - v2.x) > precision) { 
			resultBool = false; 
		}
		if(Mathf.Abs(v1.y - v2.y) > precision) { 
			resultBool = false; 
		}
		if(Mathf.Abs(v1.z - v2.z) > precision) { 
			resultBool = false; 
		}
		return resultBool;
	}
	
	public static Vector3 MakeV3Absolute(Vector3 givenVector3) {
		// Vector3 is a struct, so this edits a copy: (-1, 2, -3) returns (1, 2, 3).
		for(int i = 0; i < 3; i++) {
			givenVector3[i] = Mathf.Abs(givenVector3[i]);
		}
		return givenVector3;
	}
}
