using UnityEngine;

/// <summary>
/// Rates each key press by its distance in seconds to the nearest scheduled step time. The rating
/// level is the index of the first (narrowest) window that holds the distance.
/// </summary>
public class MovementRatingGenerator : MonoBehaviour {
	private StepClock sc;

	// Seconds, narrowest first.
	public float[] ratingWindows = new float[] {0.05f, 0.1f, 0.15f, 0.2f, 0.25f};

	private int lastRatingStringLevel;
	public int LastRatingStringLevel {
		get { return lastRatingStringLevel; }
	}

	private bool isCorrectRating;
	public bool IsCorrectRating {
		get { return isCorrectRating; }
	}

	// Stays true until this script's next Update, so every script sees a new rating once.
	private bool updatedRating;
	private int ratingFrame;
	public bool UpdatedRating {
		get { return updatedRating; }
	}

	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
	}

	void Update () {
		if(updatedRating && ratingFrame != Time.frameCount){
			updatedRating = false;
		}
	}

	public void RateMovementTime(float givenTime){
		float lastDelta = Mathf.Abs(givenTime - sc.getLastScheduledStepTime());
		float nextDelta = Mathf.Abs(givenTime - sc.getNextScheduledStepTime());
		float delta = lastDelta < nextDelta ? lastDelta : nextDelta;

		// One past the widest window when no window holds the press.
		lastRatingStringLevel = ratingWindows.Length;
		for(int i = 0; i < ratingWindows.Length; i++){
			if(delta <= ratingWindows[i]){
				lastRatingStringLevel = i;
				break;
			}
		}
		isCorrectRating = lastRatingStringLevel < ratingWindows.Length;
		updatedRating = true;
		ratingFrame = Time.frameCount;
	}
}
