/// <summary>
/// Timing helpers. A Cycler measures the share of its length in seconds that has passed since it was
/// made, on the wall clock.
/// </summary>
public class CycleClasses {

	public class Cycler {
		private System.DateTime startTime;
		private float cycleSeconds;

		public Cycler(float givenCycleSeconds){
			startTime = System.DateTime.Now;
			cycleSeconds = givenCycleSeconds;
		}

		// Capped at 1; a cycle of 0 seconds is complete at once.
		public float GetCycleCompletion(){
			if(cycleSeconds <= 0){ return 1; }
			float completion = (float)(System.DateTime.Now - startTime).TotalSeconds / cycleSeconds;
			if(completion > 1){ completion = 1; }
			return completion;
		}

		public bool isCycleCompleted(){
			return GetCycleCompletion() >= 1;
		}
	}
}
