using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Emits particles and/or prefabs at tagged or assigned transforms when a named instrument's named
/// beat starts, optionally only while unlocked or after a correctly rated move.
/// </summary>
public class BeatEmitter : MonoBehaviour {
	private ParticleSystem ps; // Own ParticleSystem Component
	
	// Reference Components
	private MovementRatingGenerator mrg;
	private StepClock sc;
	
	// Emission Settings
	public bool emitParticles = true; // Emit PS? (typically use one, not both)
	public bool emitPrefabs = false; // Spawn Prefabs Into Current Scene At Emission Positions?
	public bool linkLifeTimeToStepTime = true;
	public bool dynamicEmissions; // Modify Emission Based Upon MRG Results
	public bool unlockableEmissions; // Requires A Beat To Unlock Them
	[HideInInspector]
	public bool unlockedEmissions = false; // Set By Unlocking Objects
	public GameObject[] emittedPrefabs;
	public float particleSize;
	public bool continuousEmission; // Emit At Beat Emission Every Beat, Rather Than Just Once
	public float particleLifeTime;
	public string emissionPositionsTag = string.Empty;
	private Color32 particleColor;
	
	// Targeting Settings
	public string targetInstrumentName;
	public string targetBeatName;
	private float targetBeatLength; // available on start, after initial calc of emission positions, used in continuous
	
	// Emission Locations
	public bool findEmissionPositionsByTag;
	public Transform[] emissionPositions;
	public float emissionVelocity;
	public Vector3 randomVector1;
	public Vector3 randomVector2;
	public int emissionCountPerEmission;

	// Emission Times
	public List<float> emissionTimes; // Emit At Each Of These Times
	public float perBeatEmissionRatePerSecond = 1;
	/// <summary>
	/// Derived in Start: a rate of 4 per second on a 0.5 second beat gives 2 sub-emissions, at 0
	/// and 0.25 seconds after the beat.
	/// </summary>
	private int perBeatEmissions = 1; // The calc'd value, which might not be the given value, used
									  //	to calc perBeatEmissionTimes, which then gets used to set emission times
	public List<float> perBeatEmissionTimes;
	private int currentEmissionIndex;	// track position in emissionTimes
	private int currentPerBeatEmissionIndex; // track position in perBeatEmissionTimes
	private int currentBeatLevel; // Set When Valid Beat Occurs
	
	private CycleClasses.Cycler unlockCycler; // Unlocked Time Span
	private bool emittedThisFrame; // emission occurred on this Update()
	public bool EmittedThisFrame {
		get { 
			return emittedThisFrame;
		}
	}
	
	void Start () {
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		if(emitParticles){ ps = particleSystem; }
		ColorElement colorElement = gameObject.GetComponent<ColorElement>();
		particleColor = colorElement.elementColor;
		// Compile Emission Times For Each Emission Position
		GameObject barsParentGO = GameObject.FindGameObjectWithTag("BarsParentGO");
		// This call also sets targetBeatLength, so it must run before the per-beat emission math
		// below.
		emissionTimes = BeatTimesFromInstrumentAndBeatNames(barsParentGO,
			targetInstrumentName, targetBeatName);
		
		// Calcluate how many emissions to spawn based on easily noted variables
		perBeatEmissionTimes = new List<float>();
		float emissionTimesCalc = perBeatEmissionRatePerSecond * targetBeatLength;
		perBeatEmissions = Mathf.RoundToInt(emissionTimesCalc);
		// At least one sub-emission is kept, so a low rate still fires once per beat.
		if(perBeatEmissions == 0){ perBeatEmissions = 1; }
		// Recalculate frequency based upon rounded amount, to include rounded amounts of 0
		float secondsUntilNextEmission = targetBeatLength/perBeatEmissions;
		for(int n=0;n<perBeatEmissions;n++){
			perBeatEmissionTimes.Add(secondsUntilNextEmission*n);
		}
		
		// Link Properties From Outside In As Needed...
		if(linkLifeTimeToStepTime){ particleLifeTime = targetBeatLength; }
		
		// Get mrg
		mrg = GameObject.FindGameObjectWithTag("Player").GetComponent<MovementRatingGenerator>();
	}
	
	void Update () {
		// Update Positions, Possibly Dynamically
		// ... Placed Here Instead Of Start() If gameobject had position
		//		 not started at (0,0,0) within unloaded prefab
		UpdateEmissionPositions();
		
		// Manage Unlockable Emissions: Predetermined Window, Unlocked or Not
		if(unlockableEmissions){ ManageLock(); }	
		
		// Reset before the emission checks, so EmittedThisFrame is true only on a frame where an
		// emission happened.
		emittedThisFrame = false; // reset

		
		// Fixed Emissions
		if(!dynamicEmissions && currentEmissionIndex < emissionTimes.Count){
			if(continuousEmission){
				// Get Current Emission Point Time
				float currentEmissionPointTime = emissionTimes[currentEmissionIndex];
				
				if(Time.time > currentEmissionPointTime){
					float perBeatEmissionTime = perBeatEmissionTimes[currentPerBeatEmissionIndex];
					// Sub-emission index advances only after its offset passes; the base index
					// moves on once all perBeatEmissions have fired.
					if(Time.time > (currentEmissionPointTime + perBeatEmissionTime)){
						if(unlockableEmissions){
							// If Available, Set Off Particles 
							if(unlockedEmissions){
								EmitAtAllPositions();
							}
						}else{ // Not Unlockable
							EmitAtAllPositions();
						}
						// Loop Sub-Emissions From 0 ... Over All Supported 
						// Emissions For (Currently) Base Emission
						currentPerBeatEmissionIndex++;
						if(currentPerBeatEmissionIndex >= perBeatEmissions){
							currentPerBeatEmissionIndex = 0;
							// Move To Next Base Emission Only When
							// Amount of Sub-Emissions Exceeds
							currentEmissionIndex++;						
						}
					}
				}
			}
			// Not Continuous
			if(!continuousEmission){
				// At most one beat time is consumed per frame, so several passed times are caught
				// up over later frames.
				if(Time.time > emissionTimes[currentEmissionIndex]){
					if(unlockableEmissions){
						// If Available, Set Off Particles 
						if(unlockedEmissions){
							EmitAtAllPositions();
						}
					}else{ // Not Unlockable
						EmitAtAllPositions();
					}
					currentEmissionIndex++;
				}
			}
		}
		
		// Dynamic Emissions Determine When To Emit By Good/Bad Beats
		if(dynamicEmissions){ 
			// Continuous
			if(currentEmissionIndex < emissionTimes.Count){
				if(continuousEmission){
					
					
				}else{ // Non Continuous
					if(mrg.UpdatedRating){
						// Emits only when the rating is correct and the current time is within one
						// step of the nearest beat time.
						if(mrg.IsCorrectRating && isTimeCloseToBeatTime(Time.time)){
							// Remember Rating Up To This Point
							currentBeatLevel = mrg.LastRatingStringLevel;
							
							if(unlockableEmissions){
								// If Available, Set Off Particles 
								if(unlockedEmissions){
									EmitAtAllPositions();
								}
							}else{ // Not Unlockable
									EmitAtAllPositions();
							}
						}
					}
					
					// Keep Emission Times Updated To the Next Beat
					if(Time.time > emissionTimes[currentEmissionIndex]){
						currentEmissionIndex++;
					}
				}	
			}
		}
		
	}
	
	/// <summary>
	/// The unlock lasts givenUnlockTime seconds, measured by a new cycler that replaces any earlier
	/// one.
	/// </summary>
	public void UnlockBeatEmitter(float givenUnlockTime){
		unlockCycler = new CycleClasses.Cycler(givenUnlockTime);
		unlockedEmissions = true;
	}

	private void ManageLock(){
		if(unlockCycler != null){
			if(unlockCycler.isCycleCompleted()){
				unlockedEmissions = false;
			}
		}
	}

	/// <summary>
	/// Compares the time with the current and previous beat times and uses whichever is closer;
	/// before the first beat, time 0 stands in as the previous beat.
	/// </summary>
	private bool isTimeCloseToBeatTime(float givenTimeInSeconds){
		// Define 'beat time', about when beat should be emitted
		float targetTimeInSeconds = emissionTimes[currentEmissionIndex];
		
		// Grab the last beat time, to test against
		float lastTargetTimeInSeconds = 0;
		if(currentEmissionIndex > 0){ lastTargetTimeInSeconds = emissionTimes[currentEmissionIndex-1];}
		
		// Get the difference in time between the target beat time and the given record time
		float deltaTargetInSeconds = givenTimeInSeconds - targetTimeInSeconds; // may be positive or negative
		
		// Get the difference in given record time from the last beat time, to ensure we are not using that
		float lastDeltaTargetInSeconds = givenTimeInSeconds - lastTargetTimeInSeconds;
		float finalDelta = 0;
		// If the current beat delta is closer to zero (the perfect time), then use that
		if(Mathf.Abs(deltaTargetInSeconds) < Mathf.Abs(lastDeltaTargetInSeconds)){
			finalDelta = deltaTargetInSeconds;
		}
		else{
			finalDelta = lastDeltaTargetInSeconds;
			// otherwise use the last delta, which may have been the one before the current beat time
		}
		
		// Test if the given time is close to the expected delta time from the beat time
		if(Mathf.Abs(finalDelta) < sc.stepTS.TotalSeconds){
			return true;
		}
		return false;
	}

	// Emit At Previously Determined Positions
	private void EmitAtAllPositions(){
		for(int n=0;n<emissionPositions.Length;n++){
			for(int m=0;m<emissionCountPerEmission;m++){
				Vector3 emissionVector = emissionPositions[n].forward * emissionVelocity;
				
				// Emit Particles?
				if(emitParticles){
					ps.Emit(emissionPositions[n].position, 
					emissionVector, particleSize,particleLifeTime, particleColor);
				}
				// Emit Prefabs?
				if(emitPrefabs){
					// The prefab is picked by currentBeatLevel, so emittedPrefabs needs an entry
					// for every rating level that can be reached.
					GameObject.Instantiate(
					emittedPrefabs[currentBeatLevel], emissionPositions[n].position, 
					transform.rotation);
				}
			}
		}
		emittedThisFrame = true;
	}

	// Return the time where the a given beat occurs
	private List<float> BeatTimesFromInstrumentAndBeatNames(
		GameObject givenBarsParentGO, string givenTargetInstrumentName, string givenTargetBeatName){
		
		// Define Return List
		List<float> rl = new List<float>();
		
		// Find Given Instrument GameObject
		MusicalInstrumentTimer[] allInstruments = 
			givenBarsParentGO.GetComponentsInChildren<MusicalInstrumentTimer>();

		List<MusicalInstrumentTimer> matchingInstruments = 
			new List<MusicalInstrumentTimer>();
		for(int n=0;n<allInstruments.Length;n++){
			if(allInstruments[n].instrumentName.Equals(givenTargetInstrumentName)){
				matchingInstruments.Add(allInstruments[n]);
			}
		}
			
		// For Each Instrument, Convert It To A BeatTimer Script
		List<MusicalBeatTimer> matchingBeats = new List<MusicalBeatTimer>();
		for(int n=0;n<matchingInstruments.Count;n++){
			MusicalBeatTimer[] beatTimers = 
				matchingInstruments[n].GetComponentsInChildren<MusicalBeatTimer>();	
		
			// look for specific Beat Timer GameObject, which has the name given in the variables
			for(int m=0;m<beatTimers.Length;m++){
				if(beatTimers[m].beatName.Equals(givenTargetBeatName)){
					// Get The Beat Timer, and its start time
					matchingBeats.Add(beatTimers[m]);
					
					// Set The Target Beat Length Here
					targetBeatLength = beatTimers[m].beatLengthInSeconds;
				}
			}
		}
		
		// Grab Start Times Of Matching Beats
		for(int n=0;n<matchingBeats.Count;n++){
			rl.Add( matchingBeats[n].beatStartTime );
		}
		
		if(rl.Count == 0){
			print ("WARNING: BeatTimesFromInstrumentAndBeatNames() is returning no BeatTimes");
			print ("givenTargetInstrumentName is "+givenTargetInstrumentName);
			print ("givenTargetBeatName is "+givenTargetBeatName);
		}
		
		// Return Success
		return rl;
	}

	// Allows Emitter To Be Placed In Scene, And Updates
	private void UpdateEmissionPositions(){
		// Find emissionPositionsByTag, if any
		if(findEmissionPositionsByTag){
			// The positions are rebuilt every frame, so tagged objects added later are picked up.
			GameObject[] emissionPositionsGOs = GameObject.FindGameObjectsWithTag(emissionPositionsTag);
			emissionPositions = new Transform[emissionPositionsGOs.Length];
			for(int n=0;n<emissionPositionsGOs.Length;n++){
				emissionPositions[n] = emissionPositionsGOs[n].transform;
			}
		}
	}

	
}
