/*
 * Reports play statistics to a web server: at the end of a level or a life it gathers the level
 * name, the life counter, the player's action count and timings, and sends them as query
 * parameters in a coroutine web request. The player ID and the session start live in PlayerPrefs,
 * so both outlast scene loads. The session start is settled in Start, before any end-of-life
 * report measures from it. Inspector flags send one test report of each kind at startup and print
 * the built URLs.
 */
using UnityEngine;
using System;
using System.Collections;

public class StatisticsHandler : MonoBehaviour {

	private ReplayManager rm;
	public string endLevelStatsURL = "http://www.stats-host.example/levelstats.php?";
	public string endLifeStatsURL;
	public bool submitTestEndLevelStats = true;
	public bool submitTestEndLifeStats;
	public bool setSessionStart;
	private DateTime sessionStartDT;

	// Use this for initialization
	void Start () {
		rm = GameObject.FindGameObjectWithTag("ReplayManager").GetComponent<ReplayManager>();
		
		if(submitTestEndLevelStats) {
			StartCoroutine(PostEndLevelStats("192.168.1.1", "0", 2,10));
		}
		
		if(submitTestEndLifeStats) {
			StartCoroutine(PostEndLifeStats("0", "0", 1,1, 0.5f, 1.3f));
		}
		
		sessionStartDT = SetupSessionStartDT();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	/// <summary>
	/// When setSessionStart is false the stored round-trip ("o") string is parsed back, so a
	/// session spans scene loads; with nothing stored yet the session starts now.
	/// </summary>
	private DateTime SetupSessionStartDT() {
		if(setSessionStart || PlayerPrefs.GetString("SessionStart").Equals(string.Empty)) {
			DateTime nowDT = System.DateTime.Now;
			PlayerPrefs.SetString("SessionStart", nowDT.ToString("o"));
			return nowDT;
		} else {
			string stringDT = PlayerPrefs.GetString("SessionStart");
			DateTime dt = System.DateTime.Parse(stringDT, null, System.Globalization.DateTimeStyles.RoundtripKind);
			return dt;
		}
		
	}
	
	private string GetPlayerID() {
		string playerID = PlayerPrefs.GetString("PlayerID");
		if(playerID.Equals(string.Empty)) {
			// Random.value lies in [0, 1], so the ID runs from 0 to 100000000; 0.4237 gives
			// 42370000. It is stored at once so later calls reuse it.
			int randomID = Mathf.RoundToInt((Mathf.Abs(UnityEngine.Random.value)*100000000));
			playerID = randomID.ToString();
			PlayerPrefs.SetString("PlayerID", randomID.ToString());
		}
		
		
		return playerID;
	}
	
	public void SubmitEndLevelStats() {
		string currentLevelName = Application.loadedLevelName;
		int livesUsed = PlayerPrefs.GetInt("lifeIterator");
		// The level report sends one less than the stored life counter, while the life report
		// sends the counter unchanged.
		livesUsed -= 1;
		int movesMade = GameObject.FindGameObjectWithTag("Player").GetComponent<ContinuosMovementPlayer>().actions.Count;
		StartCoroutine(PostEndLevelStats(GetPlayerID(), currentLevelName, livesUsed, movesMade));
	}
	
	IEnumerator PostEndLevelStats(string givenPlayerID, string givenLevelID, int givenLives, int givenMoves) {
		string postURL = endLevelStatsURL
		+ "player_id=" + givenPlayerID + "&level_id=" + givenLevelID + "&lives="
		+ givenLives + "&moves="+ givenMoves;
		// A WWW built from a URL alone issues a GET; the coroutine resumes once it finishes, and
		// only an error is logged while the response body is ignored.
		WWW endLevelStatsPost = new WWW(postURL);
		yield return endLevelStatsPost;
		
		if(endLevelStatsPost.error != null) {
			print("End Level Statistics Error: " + endLevelStatsPost.error);
		} 
		
		if(submitTestEndLevelStats) {	
			print ("postURL is " + postURL);
		}
	}
	
	public void SubmitEndLifeStats(float givenLifeSeconds) {
		string currentLevelName = Application.loadedLevelName;
		int livesUsed = PlayerPrefs.GetInt("lifeIterator");
		ContinuosMovementPlayer cmp = GameObject.FindGameObjectWithTag("Player").GetComponent<ContinuosMovementPlayer>();
		int movesMade = cmp.actions.Count;
		// Session seconds are wall-clock time since the session start, so they span every scene
		// loaded since it was set.
		TimeSpan timeAtSeconds = System.DateTime.Now - sessionStartDT;
		StartCoroutine(PostEndLifeStats(GetPlayerID(), currentLevelName, livesUsed, movesMade, givenLifeSeconds, (float)timeAtSeconds.TotalSeconds));
	}
	
	IEnumerator PostEndLifeStats(string givenPlayerID, string givenLevelID, int givenLives, int givenMoves, float givenLifeSeconds, float givenSessionSeconds) {
		string postURL = endLifeStatsURL
		+ "player_id=" + givenPlayerID + "&level_id=" + givenLevelID + "&lives="
		+ givenLives + "&moves="+ givenMoves + "&lifeSeconds=" + givenLifeSeconds
		+ "&sessionSeconds=" + givenSessionSeconds;
		WWW endLifeStatsPost = new WWW(postURL);
		
		yield return endLifeStatsPost;
		
		if(endLifeStatsPost.error != null) {
			print("End Life Statistics Error: " + endLifeStatsPost.error);
		} 
		
		if(submitTestEndLifeStats) {	
			print ("postURL is " + postURL);
		}
	}
	
	/// <summary>
	/// Requests a fixed address with no parameters and logs the outcome the same way as the level
	/// report.
	/// </summary>
	public IEnumerator TestLevelStats() {
		string postURL = "http://203.0.113.10/levelstats2.php";
		WWW endLevelStatsPost = new WWW(postURL);
		yield return endLevelStatsPost;
		
		if(endLevelStatsPost.error != null) {
			print("End Level Statistics Error: " + endLevelStatsPost.error);
		} 
		
		if(submitTestEndLevelStats) {	
			print ("postURL is " + postURL);
		}
	}
	
}
