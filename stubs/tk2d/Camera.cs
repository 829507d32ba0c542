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

// While enabled, puts its object each frame on a point of its camera's view: a corner, or the middle of an edge.
public class tk2dCameraAnchor : MonoBehaviour {
	public enum Anchor { UpperLeft, UpperCenter, MiddleLeft, MiddleRight, LowerCenter }

	public Anchor AnchorPoint = Anchor.UpperLeft;
	public Camera AnchorCamera;

	void Update() {
		float height = AnchorCamera.orthographicSize;
		float width = height * AnchorCamera.aspect;
		float x = AnchorPoint == Anchor.MiddleRight ? width : AnchorPoint == Anchor.UpperLeft || AnchorPoint == Anchor.MiddleLeft ? -width : 0f;
		float y = AnchorPoint == Anchor.UpperLeft || AnchorPoint == Anchor.UpperCenter ? height : AnchorPoint == Anchor.LowerCenter ? -height : 0f;
		Vector3 view = AnchorCamera.transform.position;
		transform.position = new Vector3(view.x + x, view.y + y, transform.position.z);
	}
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
