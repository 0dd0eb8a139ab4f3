/*
 * Models the level as a box starting at this object's position and spanning axisSizes, divided
 * into an evenly spaced grid of vertices. Start must run before the other methods are used: it
 * fills the segment lengths, then the per-axis limits, then sorts vertices into boundary and
 * interior lists. The other methods step, convert and test points against that grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCube : MonoBehaviour {

	public Vector3 axisSizes;
	public Vector3 axisDivisions;

	/// <summary>
	/// Per-axis step sizes, indexed 0 to 2 for x, y, z.
	/// </summary>
	private Vector3 segmentLengths;

	public float[] xLimits;
	public float[] yLimits;
	public float[] zLimits;

	public float xSegmentLength;
	public float ySegmentLength;
	public float zSegmentLength;
	
	public List<Vector3> boundryVertices;
	public List<Vector3> interiorVertices;
	
	public Vector3[] vertices;

	void Start () {

		Vector3[] lCubeAxisBoundries = new Vector3[2] { this.transform.position, this.transform.position + axisSizes};
		
		// Built first because it also sets the segment lengths; the boundary sort then needs both
		// vertices and limits.
		vertices = CubeVerticesFromBoundriesAndDivisions (lCubeAxisBoundries, axisDivisions);
		
		SetLimitsFromPositionAndSize ();
		SetBoundryAndInteriorVertices ();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public Vector3 WorldPositionFromRelativeGridPosition(Vector3 givenRelativeGridPosition)
	{
		// Grid index times segment length, from the lower limit: xLimits[0] 0, segment 2 and index
		// 3 give 6.
		float x_worldPos = xLimits[0] + (givenRelativeGridPosition.x * xSegmentLength);
		float y_worldPos = yLimits[0] + (givenRelativeGridPosition.y * ySegmentLength);
		float z_worldPos = zLimits[0] + (givenRelativeGridPosition.z * zSegmentLength);
		return new Vector3 (x_worldPos, y_worldPos, z_worldPos);
	}

	public Vector3 WorldScaleFromRelativeGridScale(Vector3 givenRelativeGridScale)
	{
		float x_worldScale = givenRelativeGridScale.x * xSegmentLength;
		float y_worldScale = givenRelativeGridScale.y * ySegmentLength;
		float z_worldScale = givenRelativeGridScale.z * zSegmentLength;
		return new Vector3 (x_worldScale, y_worldScale, z_worldScale);
	}
	
	public Vector3 NextPosition(Vector3 givenCurrentPosition, Vector3 givenDirection)
	{
		Vector3 nextPosition = givenCurrentPosition;
		for (int i = 0; i < 3; i++) {
			// Adds one segment per unit of direction on each axis: Vector3.forward with
			// zSegmentLength 5 moves z by 5.
			nextPosition[i] += (givenDirection[i] * segmentLengths[i]);
		}
		
		return nextPosition;
	}
	
	/// <summary>
	/// From the transform's position, applies the movements in order, turned into world space by
	/// the transform, repeating the pattern until a step leaves the cube; that step is not
	/// included. The array must be non-empty, and the loop stops after about ten thousand steps if
	/// the pattern never leaves.
	/// </summary>
	public List<Vector3> PositionsFromTransformAndRelativeMovements(Transform givenTransform, Vector3[] givenRelativeMovements)
	{
		List<Vector3> resultPositions = new List<Vector3> ();
		Vector3 rootPosition = givenTransform.position;
		bool isLooping = true;
		int movementIterator = 0;
		int loopCount = 0;
		
		
		while (isLooping) 
		{
			Vector3 direction = givenTransform.TransformDirection (givenRelativeMovements[movementIterator]);
			Vector3 nextPosition = NextPosition (rootPosition, direction);
			bool isPointInLevelCube = isPointInCube(nextPosition);
			
			
			if (isPointInLevelCube) {
				resultPositions.Add (nextPosition);
				rootPosition = nextPosition;
				
				
			} else {
				break;
			}
			
			movementIterator++;
			if (movementIterator == givenRelativeMovements.Length) {
				movementIterator = 0;
			} 
			
			if (loopCount > 10000) {
				print("PositionsFromTransformAndRelativeMovements() while loop function broken");
				print("loopCount  is " + loopCount);
				print("possible cause is a movement pattern that will never leave the cube");
				break;
			}
			
			loopCount++;
			
			
		}
		
		return resultPositions;
	}

	public Vector3 ContinuousNextPosition(Vector3 givenCurrentPosition, Vector3 givenDirection)
	{
		Vector3 nextPosition = givenCurrentPosition;
		Vector3 direction = Vector3.Normalize(givenDirection);
		for (int i = 0; i < 2; i++) {
			nextPosition[i] += (direction[i] * segmentLengths[i]);
		}
		
		return nextPosition;
	}
	
	public bool isPointInCube(Vector3 givenV3)
	{
		for (int i = 0; i < 3; i++) {
			// Rounded to whole numbers before the inclusive limit test, so 10.4 counts as 10; only
			// this local copy changes.
			int pointRoundedValue = Mathf.RoundToInt(givenV3[i]);
			givenV3[i] = pointRoundedValue;
		}

		
		if (givenV3.x >= xLimits[0] 
		    && givenV3.x <= xLimits[1]
		    && givenV3.y >= yLimits[0]
		    && givenV3.y <= yLimits[1]
		    && givenV3.z >= zLimits[0]
		    && givenV3.z <= zLimits[1]
		    ) 
		{
				return true;
			} 
		else 
		{
				return false;
		}
	}
	
	private void SetBoundryAndInteriorVertices()
	{
		for (int i=0; i < vertices.Length; i++) {
			
			bool v3HasBoundryValue = false;
			
			// A vertex is boundary when any coordinate exactly equals a lower or upper limit; all
			// others are interior.
			if (vertices[i].x == xLimits[0] || vertices[i].x == xLimits[1]) {
				v3HasBoundryValue = true;
			}
			
			if (vertices[i].y == yLimits[0] || vertices[i].y == yLimits[1]) {
				v3HasBoundryValue = true;
				
			}
			
			if (vertices[i].z == zLimits[0] || vertices[i].z == zLimits[1]) {
				v3HasBoundryValue = true;
			}
			
			
			
			if (v3HasBoundryValue) {
				boundryVertices.Add (vertices[i]);
			} else {
				interiorVertices.Add (vertices[i]);
			}
			
			
			
		}
		
	}
	
	private void SetLimitsFromPositionAndSize()
	{
		xLimits = new float[2];
		xLimits [0] = this.transform.position.x;
		xLimits [1] = this.transform.position.x + axisSizes.x;
		
		yLimits = new float[2];
		yLimits [0] = this.transform.position.y;
		yLimits [1] = this.transform.position.y + axisSizes.y;
		
		zLimits = new float[2];
		zLimits [0] = this.transform.position.z;
		zLimits [1] = this.transform.position.z + axisSizes.z;
		
	}
	
	private Vector3[] CubeVerticesFromBoundriesAndDivisions(Vector3[] givenAxisBoundries,
	                                                        Vector3 givenAxisDivisions)
	{
		
		float absXDist = Mathf.Abs(givenAxisBoundries [0].x - givenAxisBoundries[1].x);
		float absYDist = Mathf.Abs(givenAxisBoundries [0].y - givenAxisBoundries[1].y);
		float absZDist = Mathf.Abs(givenAxisBoundries [0].z - givenAxisBoundries[1].z);
		
		
		// Points per axis are the rounded divisions plus both ends: 4 divisions over size 10 give
		// 6 points and segment length 10 / 5 = 2.
		int xTotalDivisions = 2 + Mathf.RoundToInt(givenAxisDivisions.x);
		int yTotalDivisions = 2 + Mathf.RoundToInt(givenAxisDivisions.y);
		int zTotalDivisions = 2 + Mathf.RoundToInt(givenAxisDivisions.z);
		
		int totalVertices = xTotalDivisions * yTotalDivisions * zTotalDivisions;
		
		xSegmentLength = absXDist / (xTotalDivisions - 1);
		ySegmentLength = absYDist / (yTotalDivisions - 1);
		zSegmentLength = absZDist / (zTotalDivisions - 1);
		segmentLengths = new Vector3 (xSegmentLength, ySegmentLength, zSegmentLength);
		
		Vector3[] vertices = new Vector3[totalVertices];
		
		int vertexIterator = 0;
		
		// Vertex order is x outermost, then y, then z innermost.
		for (int x = 0; x < xTotalDivisions; x++) {
			for (int y = 0; y < yTotalDivisions; y++) {
				for (int z = 0; z < zTotalDivisions; z++) {
					
					// Vertices start at the lower boundary, as the limits do.
					float xPos = givenAxisBoundries[0].x + x * xSegmentLength;
					float yPos = givenAxisBoundries[0].y + y * ySegmentLength;
					float zPos = givenAxisBoundries[0].z + z * zSegmentLength;
					
					Vector3 vertex = new Vector3(xPos, yPos, zPos);
					vertices[vertexIterator] = vertex;
					vertexIterator++;
				}
			}
		}
		
		return vertices;
		
		
		
	}
	
}
