using UnityEngine;

public class ColorElement : MonoBehaviour {
	ColorElementManager cem;
	
	public string elementClass;
	public Color32 elementColor;
	public string[] shaderColorNames;
	public bool multipleMaterials;
	
	
	/// <summary>
	/// The manager is found in Awake and queried in Start, so its own Awake has already built the
	/// assignments, and the palette is loaded on that first query if the manager has not started.
	/// </summary>
	void Awake(){
		cem = GameObject.FindGameObjectWithTag("ColorElementManager").GetComponent<ColorElementManager>();
	}

	// Use this for initialization
	void Start () {
		
		elementColor = cem.GetColorFromElementClass(elementClass);
		ColorObjectBasedOnElementClass();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Applies the class colour to every supported component present; several can apply on one
	/// object.
	/// </summary>
	void ColorObjectBasedOnElementClass(){
		ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
		if(ps != null){
			ps.startColor = elementColor;
		}
		
		LineRenderer lr = gameObject.GetComponent<LineRenderer>();
		if(lr != null){
			lr.SetColors(elementColor,elementColor);
		}
		
		if(gameObject.GetComponent<Camera>() != null){
			Skybox skybox = camera.GetComponent<Skybox>();
			if(skybox != null){
				skybox.material.SetColor("_Tint",elementColor);
			}
		}
		
		if(gameObject.GetComponent<VectorLineTrackRing>() != null){
			VectorLineTrackRing vltr = gameObject.GetComponent<VectorLineTrackRing>();
			vltr.vlColor = elementColor;
		}
		
		if(gameObject.GetComponent<VectorLineTrackRect>() != null){
			VectorLineTrackRect vlrt = gameObject.GetComponent<VectorLineTrackRect>();
			vlrt.vlColor = elementColor;
		}
		

		
		if(gameObject.GetComponent<MeshRenderer>() != null){
			// With multipleMaterials, shaderColorNames needs one entry per material, matched by
			// index.
			if(multipleMaterials){
				Material[] materials = gameObject.GetComponent<MeshRenderer>().materials;
				Color colorForStep = elementColor;
				for(int i = 0; i < materials.Length;i++){
					
					materials[i].SetColor(shaderColorNames[i],colorForStep);
				}
				
			}
			else{
				Material material = gameObject.GetComponent<MeshRenderer>().material;
				Color colorForStep = elementColor;
				// Without names, the shader property "_Color" is used.
				if(shaderColorNames.Length == 0){
					material.SetColor("_Color",colorForStep);
				}
				else{
					material.SetColor(shaderColorNames[0],colorForStep);
				}
				
			}
		}
	}
}
