using UnityEngine;

public class ColorPlus {
	/// <summary>
	/// Parses a Color32.ToString() such as "RGBA(255, 128, 0, 255)" back into the colour.
	/// </summary>
	public static Color32 ColorFromColor32String(string givenColor32String){
		string[] channels = givenColor32String.Replace("RGBA(", string.Empty).Replace(")", string.Empty).Split(',');
		return new Color32(byte.Parse(channels[0]), byte.Parse(channels[1]), byte.Parse(channels[2]), byte.Parse(channels[3]));
	}
}
