using UnityEngine;

public class PFX {
	/// <summary>
	/// Instantiates each effect prefab at the transform's position and rotation.
	/// </summary>
	public static void InstantiatePFXArrayAtTransform(GameObject[] givenPFXPrefabs, Transform givenTransform){
		for(int i = 0; i < givenPFXPrefabs.Length; i++){
			Object.Instantiate(givenPFXPrefabs[i], givenTransform.position, givenTransform.rotation);
		}
	}
}
