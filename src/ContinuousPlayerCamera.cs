/*
 * Keeps the camera at a fixed offset from the tagged player, searching by tag each frame until one
 * is found.
 */
using UnityEngine;

public class ContinuousPlayerCamera : MonoBehaviour 
{

	private GameObject playerGO;
	public Vector3 cameraOffset;
	private bool trackPlayer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// A destroyed player compares equal to null, restarting the search.
		if (playerGO == null) 
		{
			FindPlayerGO ();
			if (playerGO != null) 
			{
				trackPlayer = true;
			}
			else
			{
				trackPlayer = false;
			}

		}

		if (trackPlayer) 
		{
			TrackPlayer();
		}

	}

	private void FindPlayerGO()
	{
		playerGO = GameObject.FindGameObjectWithTag ("Player");
	}

	private void TrackPlayer()
	{
		this.transform.position = playerGO.transform.position + cameraOffset;
	}
}
