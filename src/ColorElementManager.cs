/*
 * Maps element class names to palette colours through "class,index" strings. Awake builds the
 * assignments either at random, with manual entries overriding them, or by loading a saved set
 * from PlayerPrefs. Start replaces paletteArray with a palette from PaletteSerializer.
 * GetColorFromElementClass turns a class into a colour and runs Start first if it has not run.
 * Pressing Tab saves the current assignments once per run into the first free PlayerPrefs slot for
 * this level and palette.
 */
using UnityEngine;

public class ColorElementManager : MonoBehaviour {
	
	PaletteSerializer paletteSerializer;
	
	/// <summary>
	/// Chooses which palette PaletteSerializer loads and forms part of every PlayerPrefs key, so
	/// saved assignments are kept per palette.
	/// </summary>
	public int paletteIndex = 0;
	/// <summary>
	/// Slot number read when randomPaletteAssociation is false.
	/// </summary>
	public int paletteAssociationIndex = 0;
	public Color32[] paletteArray;
	
	public string[] elementClasses; // e.g. background, building, no
	public string[] elementClassAssignments; // e.g. backgarden,31
	public string[] manualElementClassAssignments; // e.g. backgarden,10, keeps serialized ones from being used
	
	public bool clearSerialziedElementClassAssignments = false;
	bool serializedElementClassAssignments = false;
	bool paletteLoaded = false;
	
	public bool randomPaletteAssociation = true;
	
	
	void Awake(){
		paletteSerializer = GameObject.FindGameObjectWithTag("PaletteSerializer").GetComponent<PaletteSerializer>();
		
		
		if(elementClasses != null){
			if(randomPaletteAssociation){
				// Runs in Awake, before Start loads the serialized palette, so the random indices
				// range over paletteArray as set in the inspector.
				elementClassAssignments = SetElementClassAssignmentsRandomly(paletteArray,elementClasses);
				ManualElementClassAssignmentOverride(manualElementClassAssignments);
			}
			else{
				elementClassAssignments = SetElementClassAssignmentsFromIndex(paletteAssociationIndex);
			}
		}
		else{
			print("Element Classes need to be defined in ColorElementManager");
		}
	}

	// Use this for initialization; an element's Start may run it first, through GetColorFromElementClass.
	void Start () {
		// Guard so the body runs once, whether Unity or GetColorFromElementClass calls it first.
		if(paletteLoaded){ return; }
		paletteLoaded = true;
		paletteArray = paletteSerializer.ColorPaletteFromPaletteIterator(paletteIndex);
		
		if(clearSerialziedElementClassAssignments){
			ClearSerializedElementClassAssignments();
		}
		
		
	}
	
	void Update () {
		// The flag limits saving to one Tab press per run.
		if(Input.GetKeyDown(KeyCode.Tab) && !serializedElementClassAssignments){
			serializedElementClassAssignments = true;
			SerializeElementClassAssignments();
		}
	}
	
	
	
	
	/// <summary>
	/// Replaces every assignment whose class, the text before the comma, equals a manual entry's
	/// class: "background,10" replaces "background,3".
	/// </summary>
	void ManualElementClassAssignmentOverride(string[] givenManualElementAssignments){
		for(int i = 0; i < givenManualElementAssignments.Length; i++){
			string[] manualAssignment = givenManualElementAssignments[i].Split(',');
			for(int j = 0; j < elementClassAssignments.Length; j++){
				string[] classToCheck = elementClassAssignments[j].Split(',');
				if(manualAssignment[0].Equals(classToCheck[0])){
					elementClassAssignments[j] = givenManualElementAssignments[i];
				}
			}
		}
	}
	
	
	string[] SetElementClassAssignmentsFromIndex(int givenIndex){
		
		// Keys take the form PaletteAssociations|level name|paletteIndex|slot number.
		string paletteAssociationsRoot = "PaletteAssociations"+"|"+Application.loadedLevelName.ToString()+"|"+paletteIndex.ToString()+"|";
		string serializedAssociationsInString = PlayerPrefs.GetString(paletteAssociationsRoot+givenIndex.ToString());
		
		print ("loaded paletteAssociationsString from: " + paletteAssociationsRoot+givenIndex.ToString());
		print("paletteAssociationsString is "+serializedAssociationsInString);
			
		// A saved set is its assignment strings joined with '&'.
		string[] serializedAssociations = serializedAssociationsInString.Split('&');
		return serializedAssociations;
	}
	
	void ClearSerializedElementClassAssignments(){
		string paletteAssociationsRoot = "PaletteAssociations"+"|"+Application.loadedLevelName.ToString()+"|"+paletteIndex.ToString()+"|";
		
		int iterator = 0;
		bool searchForEmpties = true;
		// Blanks slots from 0 upward and stops at the first empty one, or after about a thousand
		// slots.
		while(searchForEmpties){
			string serializedAssociationsInString = PlayerPrefs.GetString(paletteAssociationsRoot+iterator.ToString());
			
			if(serializedAssociationsInString.Equals(string.Empty)){	
				return;
			}
			else{
				PlayerPrefs.SetString(paletteAssociationsRoot+iterator.ToString(),string.Empty);
				iterator++;
				
				if(iterator > 1001){
					print ("WARNING: WHILE LOOP BROKEN IN ClearSerializedElementClassAssignments()");
					print ("paletteAssociationsRoot is "+paletteAssociationsRoot);
					searchForEmpties = false;
				}
			}
		}
	}
	

	
	void SerializeElementClassAssignments(){
		string paletteAssociationsRoot = "PaletteAssociations"+"|"+Application.loadedLevelName.ToString()+"|"+paletteIndex.ToString()+"|";
		
		int iterator = 0;
		bool searchForEmpties = true;
		// Scans slots from 0 and writes to the first empty one, so each save adds a new slot; the
		// joined string looks like "background,3&building,1".
		while(searchForEmpties){
			string serializedAssociationsInString = PlayerPrefs.GetString(paletteAssociationsRoot+iterator.ToString());
			
			if(serializedAssociationsInString.Equals(string.Empty)){
				
				string writtenString = string.Empty;
				for(int i = 0; i < elementClassAssignments.Length;i++){
					if(i < elementClassAssignments.Length-1){
						writtenString += elementClassAssignments[i]+"&";
					}
					else{
						writtenString += elementClassAssignments[i];
					}
				}
				
				print("writtenString is "+writtenString);
				print ("wrote string to: "+paletteAssociationsRoot+iterator.ToString());
				
				PlayerPrefs.SetString(paletteAssociationsRoot+iterator.ToString(),writtenString);
				return;
			}
			else{
				iterator++;
				
				if(iterator > 1000){
					print ("WARNING: WHILE LOOP BROKEN IN SerializeElementClassAssignments()");
					print ("paletteAssociationsRoot is "+paletteAssociationsRoot);
					searchForEmpties = false;
				}
			}
		}
	}
	
	
	string[] SetElementClassAssignmentsRandomly(Color32[] givenPaletteArray, string[] givenElementClasses){
		
		string[] generatedArray = new string[givenElementClasses.Length];
		for(int i = 0; i < givenElementClasses.Length; i++){
			
			// A rounded float from 0 to length-1, so a five-colour palette gives indices 0 to 4.
			int randomAssociation = Mathf.RoundToInt(Random.Range(0f,givenPaletteArray.Length - 1));
			string singleAssociationString = givenElementClasses[i]+","+randomAssociation;
			
			generatedArray[i] = singleAssociationString;
		}
		return generatedArray;
	}
	
	
	
	public Color32 GetColorFromElementClass(string givenElementClass){
		// Unity does not order Start calls, so the serialized palette is loaded here if this Start has not run yet.
		if(!paletteLoaded){ Start(); }
		// The first assignment with a matching class wins, and its parsed index selects the entry
		// in paletteArray. If nothing matches, the method prints warnings and returns white.
		foreach(string ea in elementClassAssignments){
			string[] splitString = ea.Split(',');
			if(splitString[0].Equals(givenElementClass)){
				int colorIndex = int.Parse(splitString[1]);
				return paletteArray[colorIndex];
			}
		}
		
		print("WARNING: GetColorFromElementClass() did not find a match for: "+givenElementClass);
		print("Ensure "+givenElementClass+" is listed in ColorElementManager's Element Classes");
		
		return Color.white;
	}
}
