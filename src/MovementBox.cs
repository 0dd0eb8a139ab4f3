using UnityEngine;

public class MovementBox : MonoBehaviour {

	private LevelCube lc;

	// Use this for initialization
	void Start () {
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Places the box that marks the next movement window at a grid position.
	/// </summary>
	public void MoveToNextPosition(Vector3 givenPos)
	{
		this.transform.position = givenPos;
	}
}
