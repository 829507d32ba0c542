/*
 * Loads the camera resolution overrides and the native resolution from a text resource parsed with
 * SimpleJSON, and exposes them through read-only properties. The instance that sets the static
 * reference in Awake is the one other code reaches through it. ExecuteInEditMode makes Awake, and
 * so the load, run in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tkCameraSettingsLoader : MonoBehaviour 
{
	public static tkCameraSettingsLoader instance;
	
	private tk2dCameraResolutionOverride[] overrides;
	
	private Vector2 nativeResolution;
	
	
	void Awake(){
		if(instance == null){
			instance = this;
		}else{
			// The duplicate component is removed, but the call below still loads settings on it.
			DestroyImmediate(this);
		}
		
		LoadSettings();
	}
	
	public void LoadSettings(){
		TextAsset textAsset = (TextAsset) Resources.Load("tkCameraSettings");
		SimpleJSON.JSONNode stats = SimpleJSON.JSON.Parse(textAsset.text);
		
		// The array is sized from the entry count, and each index is filled in order by the loop
		// below.
		overrides = new tk2dCameraResolutionOverride[stats["Overrides"].Count];
		
		for(int i=0; i<stats["Overrides"].Count; i++){
			tk2dCameraResolutionOverride overrideData = new tk2dCameraResolutionOverride();
			overrideData.name = stats["Overrides"][i]["name"];
			
			overrideData.matchBy = ParseMatchByType(stats["Overrides"][i]["matchBy"]);
			
			// Width and height use int.Parse with the current culture. A missing or non-numeric
			// value throws FormatException.
			overrideData.width = int.Parse(stats["Overrides"][i]["width"]);
			overrideData.height = int.Parse(stats["Overrides"][i]["height"]);
			
			overrideData.autoScaleMode = ParseAutoScaleMode(stats["Overrides"][i]["autoScaleMode"]);
			
			// Parsed with the invariant culture, so "1.5" reads the same whatever the device
			// locale.
			overrideData.scale = float.Parse(stats["Overrides"][i]["scale"], System.Globalization.CultureInfo.InvariantCulture);
			
			overrideData.fitMode = ParseFitMode(stats["Overrides"][i]["fitMode"]);
			
			overrides[i] = overrideData;
		}
		
		// NativeResolution comes from the General section's x and y, parsed the same invariant way
		// as scale.
		nativeResolution = new Vector2(float.Parse(stats["General"]["NativeResolution"]["x"], System.Globalization.CultureInfo.InvariantCulture),float.Parse(stats["General"]["NativeResolution"]["y"], System.Globalization.CultureInfo.InvariantCulture));
	}

	public tk2dCameraResolutionOverride[] Overrides{
		get{
			return overrides;
		}
	}
	
	public Vector2 NativeResolution{
		get{
			return nativeResolution;
		}
	}
	
	/// <summary>
	/// An unknown or missing string falls back to Resolution.
	/// </summary>
	tk2dCameraResolutionOverride.MatchByType ParseMatchByType(string type){
		tk2dCameraResolutionOverride.MatchByType returnType = tk2dCameraResolutionOverride.MatchByType.Resolution;
		if(type == "Resolution"){
			returnType = tk2dCameraResolutionOverride.MatchByType.Resolution;
		}else if(type == "AspectRatio"){
			returnType = tk2dCameraResolutionOverride.MatchByType.AspectRatio;
		}else if(type == "Wildcard"){
			returnType = tk2dCameraResolutionOverride.MatchByType.Wildcard;
		}
		return returnType;
	}

	/// <summary>
	/// Only "Center" changes the result, and anything else gives Constant.
	/// </summary>
	tk2dCameraResolutionOverride.FitMode ParseFitMode(string type){
		tk2dCameraResolutionOverride.FitMode returnType = tk2dCameraResolutionOverride.FitMode.Constant;
		if(type == "Constant"){
			returnType = tk2dCameraResolutionOverride.FitMode.Constant;
		}else if(type == "Center"){
			returnType = tk2dCameraResolutionOverride.FitMode.Center;
		}
		return returnType;
	}
	
	/// <summary>
	/// The option names are distinct, so at most one of the three chains matches. An unknown string
	/// falls back to None.
	/// </summary>
	tk2dCameraResolutionOverride.AutoScaleMode ParseAutoScaleMode(string type){
		tk2dCameraResolutionOverride.AutoScaleMode returnType = tk2dCameraResolutionOverride.AutoScaleMode.None;
		if(type == "None"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.None;
		}else if(type == "FitWidth"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		}else if(type == "FitHeight"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
		}
		
		if(type == "FitVisible"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible;
		}else if(type == "StretchToFit"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.StretchToFit;
		}else if(type == "ClosestMultipleOfTwo"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.ClosestMultipleOfTwo;
		}
		
		if(type == "PixelPerfect"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.PixelPerfect;
		}else if(type == "Fill"){
			returnType = tk2dCameraResolutionOverride.AutoScaleMode.Fill;
		}
		return returnType;
	}
}
