using UnityEngine;

/// <summary>
/// Spawns the player prefab at spawnPos (this object's transform unless set) when it starts.
/// </summary>
public class PlayerSpawner : MonoBehaviour {
	public Transform spawnPos;
	public GameObject playerPrefab;

	void Start () {
		if(spawnPos == null){
			spawnPos = transform;
		}
		Instantiate(playerPrefab, spawnPos.position, spawnPos.rotation);
	}
}
