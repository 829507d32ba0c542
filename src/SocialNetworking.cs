/*
 * Opens the Facebook feed dialog or the Twitter tweet page through Application.OpenURL, with every
 * field percent-encoded into the query string. One instance survives scene loads; a later copy
 * destroys its own game object in Awake.
 */
using UnityEngine;
using System;

/// <summary>
/// Shares on the social networks through their web share pages.
/// </summary>
public class SocialNetworking : MonoBehaviour {
	
	public static SocialNetworking instance;
	
	const string FACEBOOK_FEED_URL	= "https://www.facebook.com/dialog/feed";
	const string TWITTER_TWEET_URL	= "https://twitter.com/intent/tweet";
	
	void Awake(){
		if (instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else if (instance != this){
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
	}
	
	public void ShareOnFacebook(string link, string name, string picture, string description){
		Application.OpenURL(FACEBOOK_FEED_URL
			+ "?link=" + Escape(link)
			+ "&name=" + Escape(name)
			+ "&picture=" + Escape(picture)
			+ "&description=" + Escape(description));
	}
	
	public void PostOnTwitter(string text){
		Application.OpenURL(TWITTER_TWEET_URL + "?text=" + Escape(text));
	}
	
	/// <summary>
	/// Null becomes an empty value, since Uri.EscapeDataString throws on null.
	/// </summary>
	string Escape(string value){
		return Uri.EscapeDataString(value == null ? string.Empty : value);
	}
}
