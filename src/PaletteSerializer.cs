/*
 * Keeps seven inspector-set color palettes in PlayerPrefs under the keys "Palettes|0" to
 * "Palettes|6". Awake can first blank stored slots, then write every palette.
 * ColorPaletteFromPaletteIterator turns a stored slot back into a Color32 array. An empty string
 * marks an unused slot for both the clearing loop and the free-slot search.
 */
using UnityEngine;

public class PaletteSerializer : MonoBehaviour {
	public bool serializePalette = true;
	
	public string paletteFolder;
	public Color32[] paletteColors0, 
	paletteColors1, 
	paletteColors2, 
	paletteColors3, 
	paletteColors4,
	paletteColors5, 
	paletteColors6;
	
	public bool clearSerializedPalettes = false;
	
	// In Awake, so the palettes are stored before any Start reads them.
	void Awake () {
		if(clearSerializedPalettes) {
			ClearSerializedPalettes();
		}
		
		if(serializePalette) {
			SerializePalettes();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Blanks slots 0, 1, 2 and on in order, stopping at the first slot already empty, so a gap
	/// leaves later slots untouched; the counter cap ends the loop once slot 1000 is blanked.
	/// </summary>
	private void ClearSerializedPalettes() {
		bool searchForEmpties = true;
		int iterator = 0;
		while(searchForEmpties) {
			string prefString = "Palettes|" + iterator.ToString();
			string prefVal = PlayerPrefs.GetString(prefString);
			if(prefVal.Equals(string.Empty)) {
				print("Serialized Palettes Cleared: " + iterator.ToString());
				return;
			}
			PlayerPrefs.SetString(prefString, string.Empty);
			iterator++;
			if(iterator > 1000) {
				print ("WARNING LOOP BROKEN MANUALLY IN GetNextPaletteIterator()"); 
				searchForEmpties = false;
			}
		}
		
	}
	
	private void SerializePalettes() {			
		SerializePalette(paletteColors0, 0);
		SerializePalette(paletteColors1, 1);
		SerializePalette(paletteColors2, 2);
		SerializePalette(paletteColors3, 3);
		SerializePalette(paletteColors4, 4);
		SerializePalette(paletteColors5, 5);
		SerializePalette(paletteColors6, 6);
	}
	
	private void SerializePalette(Color32[] givenPaletteArray, int givenIndex) {
		// Colors are joined with '&' and no trailing separator, so two colors give "c0&c1"; an
		// empty array stores an empty string, which the searches treat as a free slot.
		string prefKey = "Palettes|" + givenIndex;
		string prefVal = "";
		for(int i = 0; i < givenPaletteArray.Length; i++) {
			if(i < givenPaletteArray.Length-1) {
				prefVal += givenPaletteArray[i].ToString() + "&";
			} else {
				prefVal += givenPaletteArray[i].ToString();
			}
		}
		PlayerPrefs.SetString(prefKey, prefVal);
	}
	
	public Color32[] ColorPaletteFromPaletteIterator(int givenPaletteIterator) {
		string prefKey = "Palettes|" + givenPaletteIterator.ToString();
		string prefVal = PlayerPrefs.GetString(prefKey);
		// A missing key reads as an empty string, not null, so it splits into a single empty piece
		// and yields a one-element array.
		if(prefVal != null) {
			string[] prefValSplit = prefVal.Split('&');
			Color32[] returnPalette = new Color32[prefValSplit.Length];
			for(int i = 0; i < prefValSplit.Length; i++) {
				returnPalette[i] = ColorPlus.ColorFromColor32String(prefValSplit[i]);
			}
			return returnPalette;
		} else {
			return null;
		} 
	}
	
	/// <summary>
	/// Returns the index of the first empty slot, counting up from 0; past 1000 occupied slots it
	/// gives 1000.
	/// </summary>
	private int GetNextPaletteIterator() {
		bool searchForEmpties = true;
		int iterator = 0;
		while(searchForEmpties) {
			string prefString = "Palettes|" + iterator.ToString();
			string prefVal = PlayerPrefs.GetString(prefString);
			if(prefVal.Equals(string.Empty)) {
				return iterator;
				
			} else {
				iterator++;
			}
			if(iterator > 1000) {
				print ("WARNING LOOP BROKEN MANUALLY IN GetNextPaletteIterator()"); 
				searchForEmpties = false;
			}
		}
		return 1000;
	}
}
