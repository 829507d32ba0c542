using UnityEngine;

/// <summary>
/// Depth from height: the lower on screen, the nearer the camera, so sprites lower down draw in
/// front of those above them.
/// </summary>
public class ParallaxSystem : MonoBehaviour {
	
	public static ParallaxSystem instance;
	
	public float zFactor = 0.1f;
	
	void Awake(){
		instance = this;
	}
	
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
	}
	
	public float GetZ(float y){
		return y * zFactor;
	}
}
