/*
 * Builds a blank track template in JSON, one entry per instrument name, each holding a fixed count
 * of empty notes with empty note positions, and writes it to a file named after the loaded level.
 * Start calls the builders innermost first, since each reads the field filled by the one before.
 */
using UnityEngine;

public class TrackJSONGenerator : MonoBehaviour {

	private JSONObject trackInfo;
	private JSONObject genericNoteJSON;
	private JSONObject genericNotesArray;
	private JSONObject genericNotePositionJSONObject;
	private JSONObject genericNotePositionJSONArray;
	public int barCount;
	public float bpm;
	public int beatsPerBar;
	public int noteValue;
	public int blankNotesPerInstrument = 15;
	public int blankNotePositionsPerNote = 25;

	private string outputFilePath;

	public string[] instrumentNames;

	private string trackInfoJSONString;

	public string genericNotePositionJSONObjectString;

	void Start () {
		BuildGenericNotePositionJSONObject();
		BuildGenericNotePositionJSONArray();
		BuildGenericNoteJSONObject();
		BuildGenericNoteJSONArray();
		BuildTrackJSONObject ();
		WriteTrackJSONObject();


		// Public, so Unity serializes the positions array string with the component.
		genericNotePositionJSONObjectString = genericNotePositionJSONArray.ToString();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void WriteTrackJSONObject()
	{
		if (outputFilePath == null) {
			// With no path set, the file goes under the project's Resources folder, replacing any
			// earlier one for the same level.
			outputFilePath = Application.dataPath + "/Resources/trackInfoJSONStrings/" + Application.loadedLevelName + ".json";
		}
		using (System.IO.StreamWriter writer = new System.IO.StreamWriter(outputFilePath))
		{
			writer.WriteLine(trackInfoJSONString);
		}
	}

	private void BuildTrackJSONObject()
	{
		trackInfo = new JSONObject (JSONObject.Type.OBJECT);
		JSONObject instrumentsArray = new JSONObject (JSONObject.Type.ARRAY);


		trackInfo.AddField ("Instruments", instrumentsArray);


		for (int i = 0; i < instrumentNames.Length; i++) {
			instrumentsArray.Add(InstrumentJSONObject(instrumentNames[i]));
		}

		trackInfoJSONString = trackInfo.ToString();
	}

	private JSONObject InstrumentJSONObject(string givenName)
	{
		JSONObject newInstrument = new JSONObject (JSONObject.Type.OBJECT);
		newInstrument.AddField ("Instrument Name", givenName);
		// Every instrument gets the same notes array object, and every note the same positions
		// array, so all serialize with identical blank content.
		newInstrument.AddField ("Notes", genericNotesArray);
		return newInstrument;
	}

	private void BuildGenericNoteJSONArray()
	{
		genericNotesArray = new JSONObject (JSONObject.Type.ARRAY);
		for (int i = 0; i < blankNotesPerInstrument; i++) {
			// Named entries 0 up to blankNotesPerInstrument minus one; the default 15 gives 0 to
			// 14.
			genericNotesArray.AddField("Note Type Number " + (i), genericNoteJSON);
		}
		
	}

	private void BuildGenericNoteJSONObject()
	{
		genericNoteJSON = new JSONObject (JSONObject.Type.OBJECT);
		genericNoteJSON.AddField ("Active Note", false);
		genericNoteJSON.AddField ("Note Length in Note Values", 0.0f);
		genericNoteJSON.AddField ("Note Positions", genericNotePositionJSONArray);
		
	}


	private void BuildGenericNotePositionJSONArray()
	{
		genericNotePositionJSONArray = new JSONObject (JSONObject.Type.ARRAY);
		for (int i = 0; i < blankNotePositionsPerNote; i++) {
			// The default 25 gives positions 0 to 24, each the same blank object.
			genericNotePositionJSONArray.AddField("Note Position " + (i), genericNotePositionJSONObject);
		}
	}

	private void BuildGenericNotePositionJSONObject()
	{
		// A blank position: inactive, with bar, beat and note-value numbers all 0.
		genericNotePositionJSONObject = new JSONObject (JSONObject.Type.OBJECT);
		genericNotePositionJSONObject.AddField ("Active Position", false);
		genericNotePositionJSONObject.AddField ("Bar Number", 0);
		genericNotePositionJSONObject.AddField ("Beat Number", 0);
		genericNotePositionJSONObject.AddField ("Note Value Number", 0);
	}

	
}
