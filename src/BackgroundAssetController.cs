/*
 * Sets a background animated sprite's depth from the parallax system using its height, and can
 * start the animation on a random frame. With random play time on, a per-frame callback replays
 * the animation on a timer. Game pause and resume stop and restart the callback and the animation.
 */
using UnityEngine;
using System;

public class BackgroundAssetController : MonoBehaviour {

	public bool useRandomPlayTime;
	public bool startWithRandomFrame;
	public tk2dSpriteAnimator tkAnimation;
	float timer;
	float time;

	void Start () {
		
		Vector3 myPos = transform.position;
		myPos.z = ParallaxSystem.instance.GetZ (myPos.y);
		transform.position = myPos;

		if (useRandomPlayTime) {
			// Random.Range with two equal int bounds returns that bound, so the replay interval is
			// 10 seconds, here and at each reset.
			time = UnityEngine.Random.Range (10,10);
			GameManager.Updates += _Update;
		}
		if (startWithRandomFrame) {
			tkAnimation.PlayFromFrame (UnityEngine.Random.Range(0,30));
		}
		
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
			
		
	}
	
	void OnDestroy(){
		GameManager.Updates -= _Update;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
	}
	
	void _Update(){
		timer += Time.deltaTime;
		if (timer>time) {
			time = UnityEngine.Random.Range (10,10);
			timer = 0;
			tkAnimation.Play();
		}
	}
	
	void Pause(){
		if (useRandomPlayTime) {
			GameManager.Updates -= _Update;
		}
		tkAnimation.Pause ();
	}
	
	void Resume(){
		if (useRandomPlayTime) {
			GameManager.Updates += _Update;
		}
		tkAnimation.Resume ();
	}
}
