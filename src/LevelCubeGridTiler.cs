using UnityEngine;

// Using LevelCube GridValues, displace plane Transform
public class LevelCubeGridTiler : MonoBehaviour {
	private LevelCube lc;
	public float yOffset = -10.0f;
	
	public float widthMultiplier = 4.0f;
	public float lengthMultiplier = 1.5f;
	
	void Start () {
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
	
		// Scale Tile To Width of LevelCube, And Wider
		float scaledWidth = (lc.xLimits[1] - lc.xLimits[0]) * widthMultiplier; 
		float scaledLength = (lc.zLimits[1] - lc.zLimits[0]) * lengthMultiplier;
		transform.localScale = new Vector3(scaledWidth, 1, scaledLength);
		
		// Translate X,Z and Position Cube
		float x = (lc.xLimits[1] + lc.xLimits[0])/2.0f;
		// The centre between the limits.
		float z = (lc.zLimits[1] + lc.zLimits[0])/2.0f; 
		transform.position = new Vector3(x, yOffset, z);
		
		// Divide Length By Axis Divisions for Width (amplified equally with length mod),
		// And Minimize Length To Square Up
		float x2 = lc.axisDivisions.x + 2.0f;
		float z2 = lc.axisDivisions.z + 2.0f;
		
		// Z tiling is four times denser than X tiling; the scale below enlarges each axis by one
		// extra tile.
		Vector2 textureScaleXY = new Vector2(x2,z2*4);
		
		renderer.material.mainTextureScale = textureScaleXY;

		// With 8 X divisions, the width grows by a factor of 1 + 1/10.
		float newScaleX = transform.localScale.x * (1 + (1 / (lc.axisDivisions.x + 2.0f)));
		float newScaleZ = transform.localScale.z * (1 + (1 / ((lc.axisDivisions.z + 2.0f)*4)));
		transform.localScale = new Vector3(newScaleX, 1, newScaleZ);
	}
	
	void Update () {
		
	}
}
