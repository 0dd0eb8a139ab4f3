using UnityEngine;
using System.Collections;

[System.Serializable]
public class V3ArrayMath : MonoBehaviour {
	
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Keeps, in order, each element of the low-priority array that has no equal in the
	/// high-priority array; duplicates inside the low array are all kept.
	/// </summary>
	private Vector3[] SubtractDuplicateElements(Vector3[] highPriorityArray, Vector3[] lowPriorityArray) {
		System.Collections.ArrayList subtractedArrayList = new System.Collections.ArrayList();
		
		for(int i = 0; i < lowPriorityArray.Length; i++) {
			Vector3 currentV3 = lowPriorityArray[i];
			bool matchedV3 = false;
			for(int j = 0; j < highPriorityArray.Length; j++) {
				Vector3 compareV3 = highPriorityArray[j];
				// Vector3 equality in Unity is approximate, so near-identical points also count as
				// matches.
				if(currentV3 == compareV3) {
					matchedV3 = true;
				}
			}
			if(!matchedV3) {
				subtractedArrayList.Add(currentV3);
			}
		}
		
		Vector3[] subtractedVector3Array = new Vector3[subtractedArrayList.Count];
		for(int k = 0; k < subtractedArrayList.Count; k++) {
			subtractedVector3Array[k] = (Vector3) subtractedArrayList[k];
		}

		return subtractedVector3Array;
	}
	
	
	/// <summary>
	/// Takes indices 0, sampleRate, 2*sampleRate ... and always the last index; with length 10 and
	/// rate 4 it keeps 0, 4, 8 and 9.
	/// </summary>
	private Vector3[] SampleVector3Array(Vector3[] sampledArray, int sampleRate) {
		System.Collections.ArrayList sampledArrayList = new System.Collections.ArrayList();
		int lastAddedIndex = 0;
		for(int i = 0; i < sampledArray.Length; i++) {
			
			// Forcing the last index in means a final element is kept even when it falls between
			// samples.
			if(i == sampledArray.Length-1) {
				lastAddedIndex = i;
			} 
			
			
			if(i == lastAddedIndex) {
				sampledArrayList.Add(sampledArray[i]);
				lastAddedIndex += sampleRate;
			}
		}
		 
		Vector3[] returnArray = new Vector3[sampledArrayList.Count];
		for(int k = 0; k < sampledArrayList.Count; k++) {
			Vector3 currentV3 = (Vector3) sampledArrayList[k];
			returnArray[k] = currentV3;
		}
		return returnArray;
	}
	
	
	private Vector3[] ShiftVector3Array(Vector3[] originalArray, Vector3 shiftV3) {
		Vector3[] shiftedVector3Array = new Vector3[originalArray.Length];
		for(int i = 0; i < originalArray.Length; i++) {
			Vector3 originalV3 = originalArray[i];
			originalV3 +=  shiftV3;
			shiftedVector3Array[i] = originalV3;
		}
		return shiftedVector3Array;
	}
	
	// v3 collision dectection takes advantage of the fact that all active locations on a given level exist within a volumetric boundary
	// defined by the minimum and maximum points along each axis
	public static Vector3 MinimumPointFromV3Array(Vector3[] givenV3s) {
		// assign largest Vector3 we can and work from there
		Vector3 currentMinimum = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		
		// iterate through the given V3[], looking for minimum X, Y, and Z
		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			// Each axis is taken on its own, so the result is the corner of the bounding box.
			for(int axis = 0; axis < 3; axis++) {
				if(v[axis] < currentMinimum[axis]) {
					currentMinimum[axis] = v[axis];
				}
			}
		}
		return currentMinimum;
	} 
	
	// v3 collision dectection takes advantage of the fact that all active locations on a given level exist within a volumetric boundary
	// defined by the minimum and maximum points along each axis
	public static Vector3 MaximumPointFromV3Array(Vector3[] givenV3s) {
		// assign smallest Vector3 we can and work from there
		Vector3 currentMaximum = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		
		// iterate through the given V3[], looking for maximum X, Y, and Z
		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			// Each axis on its own, as for the minimum.
			for(int axis = 0; axis < 3; axis++) {
				if(v[axis] > currentMaximum[axis]) {
					currentMaximum[axis] = v[axis];
				}
			}
		}
		return currentMaximum;
	} 
	
	public static float MinimumXPointFromV3Array(Vector3[] givenV3s) {
		// An empty array returns float.MaxValue unchanged; the Maximum variants likewise return
		// float.MinValue.
		float currentMinimum = float.MaxValue;	

		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.x < currentMinimum) {
				currentMinimum = v.x;
			}
		}
		return currentMinimum;
	}
	
	public static float MaximumXPointFromV3Array(Vector3[] givenV3s) {
		// assign smallest float we can and work from there
		float currentMaximum = float.MinValue;
		
		// iterate through the given V3[], looking for maximum X
		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.x > currentMaximum) {
				currentMaximum = v.x;
			}
		}
		
		return currentMaximum;
	} 
	
	public static float MinimumYPointFromV3Array(Vector3[] givenV3s) {
		float currentMinimum = float.MaxValue;	

		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.y < currentMinimum) {
				currentMinimum = v.y;
			}
		}
		return currentMinimum;
	}
	
	public static float MaximumYPointFromV3Array(Vector3[] givenV3s) {
		// assign smallest float we can and work from there
		float currentMaximum = float.MinValue;
		
		// iterate through the given V3[], looking for maximum Y
		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.y > currentMaximum) {
				currentMaximum = v.y;
			}
		}
		
		return currentMaximum;
	} 

	public static float MinimumZPointFromV3Array(Vector3[] givenV3s) {
		float currentMinimum = float.MaxValue;	

		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.z < currentMinimum) {
				currentMinimum = v.z;
			}
		}
		return currentMinimum;
	}
	
	public static float MaximumZPointFromV3Array(Vector3[] givenV3s) {
		float currentMaximum = float.MinValue;
		// iterate through the given V3[], looking for maximum Z
		for(int i = 0; i < givenV3s.Length; i++) {
			Vector3 v = givenV3s[i];
			if(v.z > currentMaximum) {
				currentMaximum = v.z;
			}
		}
		
		return currentMaximum;
	} 
	
	
}
