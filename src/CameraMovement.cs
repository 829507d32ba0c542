/*
 * Pans and zooms a tk2d camera from one-finger drags, two-finger pinches, the mouse scroll wheel,
 * middle-button drags and the arrow keys. All input is read in LateUpdateCamera, which is driven
 * by GameManager's late-update event and is unhooked while the game is paused. Each pan goes
 * through Move, which applies it only if all four anchor transforms, shifted by the same amount,
 * still raycast onto a background-layer collider. That keeps the view over the background. Zoom
 * clamps ZoomFactor to minZoom–maxZoom and starts with the camera at minZoom.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dCamera))]
public class CameraMovement : MonoBehaviour {

	tk2dCamera tkCamera;
	
	public float minZoom = 0.82f;
	public float maxZoom = 1.35f;
	public float zoomSpeed = 0.04f;
	
	public float moveSpeed = 1f;

	public Transform lowerCenter;
	public Transform upperCenter;
	public Transform middleRight;
	public Transform middleLeft;

	Vector3 lastMouseInput;
	
	void Start () {
		tkCamera = GetComponent<tk2dCamera>();
		tkCamera.ZoomFactor = minZoom;
		GameManager.LateUpdates += LateUpdateCamera;
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
	}
	
	void OnDestroy(){
		GameManager.LateUpdates -= LateUpdateCamera;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
	}
	
	void Pause(){
		GameManager.LateUpdates -= LateUpdateCamera;
	}
	
	void Resume(){
		GameManager.LateUpdates += LateUpdateCamera;
	}
	
	/// <summary>
	/// A one-finger drag pans opposite to the finger: moving it 100 pixels right with moveSpeed 1
	/// gives deltaX −1.
	/// </summary>
	void MobileInputHandler(){
		if(Input.touchCount == 1){
			float deltaX=0;
			float deltaY=0;
			if(Input.GetTouch(0).phase == TouchPhase.Moved){
				deltaX -= Input.GetTouch(0).deltaPosition.x * moveSpeed * 0.01f;
				deltaY -= Input.GetTouch(0).deltaPosition.y * moveSpeed * 0.01f;
				Move(deltaX, deltaY);
			}
		}
		if(Input.touchCount == 2){
			if(Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved){
				Vector2 touch0_T1 = Input.GetTouch(0).position; 
				Vector2 touch1_T1 = Input.GetTouch(1).position;
				
				Vector2 touch0_T2 = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition; 
				Vector2 touch1_T2 = Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition;
				
				float dist0 = (touch0_T1-touch1_T1).magnitude;
				float dist1 = (touch0_T2-touch1_T2).magnitude;
				
				// The current finger gap minus the previous frame's gap: positive when the fingers
				// spread, negative when they pinch.
				float distance = dist0 - dist1;
				
				float speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
        		float speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
				
				// Between them the two conditions cover every distance, so a pinch zooms whenever
				// both fingers move faster than 5 pixels per second. For example, a gap that grows
				// by 20 pixels with zoomSpeed 0.04 adds 0.04 to ZoomFactor.
				if(distance + 5 <=1 && speedTouch0 > 5 && speedTouch1 > 5){
					Zoom(distance * zoomSpeed*0.05f);
				}
				
				if(distance + 5 > 1 && speedTouch0 > 5 && speedTouch1 > 5){
					Zoom(distance * zoomSpeed*0.05f);
				}
				
			}
		}
	}
	
	/// <summary>
	/// For example, ZoomFactor 0.9 and value −0.2 ask for 0.7. That is clamped to 0.82, and because
	/// the request fell below the limit the camera is also drawn back toward the origin.
	/// </summary>
	void Zoom(float value){
		float distance = maxZoom - minZoom;
		float wantedZoom = tkCamera.ZoomFactor + value;
		float zoom = Mathf.Clamp(wantedZoom, minZoom, maxZoom);
		
		tkCamera.ZoomFactor = zoom;
		
		// Positive only when a zoom-out was stopped at minZoom.
		if(zoom-wantedZoom > 0){
			// A zoom that is clamped upward always ends at minZoom, so the proportion here is 0
			// and MoveToZero asks for the full move back to x = 0, y = 0.
			MoveToZero((zoom-minZoom)/distance);
		}
	}
	
	/// <summary>
	/// proportion 0 asks to move the whole offset back to the origin and 1 asks for no move. The
	/// move still has to pass Move's anchor check, or nothing moves.
	/// </summary>
	void MoveToZero(float proportion){
		float deltaX = -transform.position.x * (1-proportion);
		float deltaY = -transform.position.y * (1-proportion);

		Move(deltaX, deltaY);
	}

	bool AllAnchorsAreOnBackground(Vector3 prediction){
		if(!RayCastAnchorOnBackground(middleLeft,prediction)){
			return false;
		}
		
		if(!RayCastAnchorOnBackground(middleRight,prediction)){
			return false;
		}
		
		if(!RayCastAnchorOnBackground(lowerCenter,prediction)){
			return false;
		}
		
		if(!RayCastAnchorOnBackground(upperCenter,prediction)){
			return false;
		}

		return true;
	}

	/// <summary>
	/// Casts from the anchor's position plus the proposed offset and returns true on the first hit
	/// whose object is on the background layer. No hits returns false.
	/// </summary>
	bool RayCastAnchorOnBackground(Transform t,Vector3 prediction){
		RaycastHit2D[] hits = Physics2D.RaycastAll(t.position + prediction, t.forward);
		foreach(RaycastHit2D hit in hits){
			if(hit.collider.gameObject.layer == Constants.Layers.BACKGROUND){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The move is all-or-nothing: if any anchor would leave the background, neither axis changes.
	/// z is kept as it is.
	/// </summary>
	void Move(float deltaX, float deltaY){

		Vector3 prediction = new Vector3(deltaX,deltaY,0);

		if(!AllAnchorsAreOnBackground(prediction)){
			return;
		}

		float newX = transform.position.x + deltaX;
		float newY = transform.position.y + deltaY;
		
		transform.position = new Vector3(newX, newY, transform.position.z);
	}
	
	void LateUpdateCamera () {
		
		
		MobileInputHandler();
		
		
		if(Input.GetAxis("Mouse ScrollWheel") != 0){
			Zoom(Input.GetAxis("Mouse ScrollWheel")*zoomSpeed);
		}
		
		float deltaX=0;
		float deltaY=0;
		// Middle-drag pans from the last recorded mouse position, which a new drag starts from the
		// point where the button went down.
		if(Input.GetMouseButtonDown(2)){
			lastMouseInput = Input.mousePosition;
		}
		if(Input.GetMouseButton(2)){
			// Dragging the mouse 100 pixels left gives (last − current) = 100, so deltaX becomes
			// −1 with moveSpeed 1. Resetting lastMouseInput each frame makes each frame's delta
			// relative to the one before.
			deltaX -= (lastMouseInput.x-Input.mousePosition.x) * moveSpeed * 0.01f;
			deltaY -= (lastMouseInput.y-Input.mousePosition.y) * moveSpeed * 0.01f;
			lastMouseInput = Input.mousePosition;
		}
		
		// Arrow keys move at moveSpeed units per second and add to any middle-drag delta; Move
		// applies the sum once.
		if(Input.GetKey(KeyCode.LeftArrow)){
			deltaX -= moveSpeed * Time.deltaTime;
		}
		if(Input.GetKey(KeyCode.RightArrow)){
			deltaX += moveSpeed * Time.deltaTime;
		}
		if(Input.GetKey(KeyCode.UpArrow)){
			deltaY += moveSpeed * Time.deltaTime;
		}
		if(Input.GetKey(KeyCode.DownArrow)){
			deltaY -= moveSpeed * Time.deltaTime;
		}
		
		if(deltaX != 0 || deltaY != 0){
			Move(deltaX, deltaY);
		}
	}
}
