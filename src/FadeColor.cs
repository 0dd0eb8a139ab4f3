using UnityEngine;

// Fade non-Material Color Of GameObject
// EXAMPLE: TextMesh
public class FadeColor : MonoBehaviour {
	public float fadeSeconds = 0.33f;
	public Color32 startColor;
	public Color32 endColor;
	
	public bool targetTextMeshColor = true;
	
	// Restart Fading From Start Color Each Time End Color Is Reached
	public bool looping;
	
	private CycleClasses.Cycler fadeCycler;
	
	void Start () {
		fadeCycler = new CycleClasses.Cycler(fadeSeconds);
	}
	
	void Update () {
		// Completion drives the blend; in a loop, the cycler is replaced once it completes.
		float cc = fadeCycler.GetCycleCompletion();
		
		if(targetTextMeshColor){
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			textMesh.color = getCurrentColor(cc);
		}
		
		// Restart Color Fading At End Of Loop
		if(looping && fadeCycler.isCycleCompleted()){
			fadeCycler = new CycleClasses.Cycler(fadeSeconds);
		}
	}
	
	// Given percentComplete float, find the color between startColor and endColor
	private Color32 getCurrentColor(float givenPC){
		// Separate Remainder Colors
		float rBase = endColor.r - startColor.r;
		float gBase = endColor.g - startColor.g;
		float bBase = endColor.b - startColor.b;
		float aBase = endColor.a - startColor.a;
		
		// Per-channel differences are signed floats: fading red from 200 to 100 at 0.5 completion
		// gives 150.
		byte r = (byte)(startColor.r + Mathf.RoundToInt((rBase * givenPC)));
		byte g = (byte)(startColor.g + Mathf.RoundToInt((gBase * givenPC)));
		byte b = (byte)(startColor.b + Mathf.RoundToInt((bBase * givenPC)));
		byte a = (byte)(startColor.a + Mathf.RoundToInt((aBase * givenPC)));
		
		Color32 newColor = new Color32(r,g,b,a);
		
		return newColor;
	}
}
