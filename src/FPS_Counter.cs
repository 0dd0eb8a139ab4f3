using UnityEngine;

/// <summary>
/// Tracks the lowest, highest and running average FPS, and counts frames below a threshold,
/// skipping the first five frames.
/// </summary>
public class FPS_Counter : MonoBehaviour
{
	private int framesBelowAcceptableMinimumFPS = 0;
	private float fpsAverage = 0;
	/// <summary>
	/// Starts high so the first measured frame becomes the minimum.
	/// </summary>
	private float fpsMinimum = 100000;
	private float fpsMaximum = 0;

	public float acceptableMinimumFPS = 60;

	public int FramesBelowAcceptableMinimumFPS
	{
		get { return framesBelowAcceptableMinimumFPS; }
	}
	
	public float FPSAverage
	{
		get { return fpsAverage; }
	}

	public float FPSMinimum
	{
		get { return fpsMinimum; }
	}

	public float FPSMaximum
	{
		get { return fpsMaximum; }
	}

	void Start ()
	{
		
	}

	void Update ()
	{
		if (Time.frameCount > 5) // dont take initial framerates when game just starting
		{
			float fpsCurr = 1f / Time.deltaTime;
			
			if (fpsCurr < fpsMinimum)
			{
				fpsMinimum = fpsCurr;
			}
			
			if (fpsCurr > fpsMaximum)
			{
				fpsMaximum = fpsCurr;
			}

			if (fpsCurr < acceptableMinimumFPS)
			{
				framesBelowAcceptableMinimumFPS++;
			}
			
			// Divided by the frames measured, leaving out the five skipped ones.
			fpsAverage += (fpsCurr - fpsAverage) / (Time.frameCount - 5); // constantly recalculating an example:
																	  // 10 = 0 + (10-0) / 1
																	  // 15 = 10 + (20 - 10) / 2
																	  // 20 = = 15 + (30 - 15) / 3
		}
	}

	public float CalculatePercentOfTimeBelowAcceptableMinimumFPS()
	{
		// Out of the frames measured, leaving out the five skipped ones.
		return ((float)framesBelowAcceptableMinimumFPS / (Time.frameCount - 5)) * 100;
	}
}
