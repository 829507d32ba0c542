/*
 * Coroutine splash sequence: two screens for four seconds each, then the loading screen while
 * three scenes load additively, then the splash object destroys itself about three seconds later.
 */
using UnityEngine;
using System.Collections;

public class SplashScreens : MonoBehaviour {
	
	public GameObject lanteZaScreen;
	public GameObject rebelScreen;
	public GameObject loadingScreen;


	IEnumerator Start () {
		
		lanteZaScreen.SetActive(true);
		yield return new WaitForSeconds(4);
		lanteZaScreen.SetActive(false);
		
		rebelScreen.SetActive(true);
		yield return new WaitForSeconds(4);
		rebelScreen.SetActive(false);
		
		loadingScreen.SetActive(true);
		
		yield return null;
		Application.LoadLevelAdditive("Loading");
		Application.LoadLevelAdditive("MainMenu");
		Application.LoadLevelAdditive("RuleBook");
		
		yield return null;
		
		yield return new WaitForSeconds(3);
		
		// Only this splash object is removed; the additively loaded scenes remain.
		Destroy(gameObject);
		
	}
}
