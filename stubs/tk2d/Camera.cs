// Stand-in for the 2D sprite toolkit (tk2d): camera, camera anchor and resolution overrides.
using UnityEngine;

public class tk2dCamera : MonoBehaviour {
	public float nativeOrthographicSize = 5f;
	float zoomFactor = 1f;

	public float ZoomFactor {
		get { return zoomFactor; }
		set {
			zoomFactor = value;
			Camera cam = GetComponent<Camera>();
			if (cam != null && value != 0f)
				cam.orthographicSize = nativeOrthographicSize / value;
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour {
}

public class tk2dCameraResolutionOverride {
	public enum MatchByType { Resolution, AspectRatio, Wildcard }
	public enum AutoScaleMode { None, FitWidth, FitHeight, FitVisible, StretchToFit, ClosestMultipleOfTwo, PixelPerfect, Fill }
	public enum FitMode { Constant, Center }

	public string name;
	public MatchByType matchBy = MatchByType.Resolution;
	public int width;
	public int height;
	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
	public float scale = 1f;
	public FitMode fitMode = FitMode.Constant;
}
