// Stand-in for the Android-native plugin's Google Play and AdMob classes that AndroidNativeManager
// calls. Sign-in and ads are not rebuilt: connect() signs in the local user (the PLAY_ACCOUNT
// variable names another; set empty, the sign-in is cancelled), the scores and achievements sent
// are kept and printed, and ad calls print what they would show. Not the plugin's code.
using System;
using System.Collections.Generic;
using UnityEngine;

// One instance of T on a GameObject of its own, made when first asked for.
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;

	public static T instance {
		get {
			if( !_instance ) {
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}
	public static bool HasInstance {
		get { return _instance; }
	}
	public static bool IsDestroyed {
		get { return !ReferenceEquals(_instance, null) && !_instance; }
	}
}

public class AndroidNativeExampleBase : MonoBehaviour {
}

public enum GP_ConnectionResultCode { SUCCESS, CANCELED }

public class GooglePlayConnectionResult {
	public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate {
	public string name;
	public Texture icon;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public static Action ActionPlayerConnected = delegate {};
	public static Action ActionPlayerDisconnected = delegate {};
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate {};
	public static GPConnectionState state = GPConnectionState.STATE_UNCONFIGURED;

	public void connect() {
		if( state == GPConnectionState.STATE_CONNECTED ) {
			return;
		}
		state = GPConnectionState.STATE_CONNECTING;
		string account = Environment.GetEnvironmentVariable("PLAY_ACCOUNT") ?? Environment.UserName;
		GooglePlayConnectionResult result = new GooglePlayConnectionResult();
		if( account.Length == 0 ) {
			result.code = GP_ConnectionResultCode.CANCELED;
			state = GPConnectionState.STATE_DISCONNECTED;
			Debug.Log("Play Games: sign-in cancelled");
			ActionConnectionResultReceived(result);
			return;
		}
		SA_Singleton<GooglePlayManager>.instance.player = new GooglePlayerTemplate { name = account, icon = new Texture { name = account + " avatar" } };
		state = GPConnectionState.STATE_CONNECTED;
		Debug.Log("Play Games: signed in as " + account);
		// The result and connected actions fire before connect returns, whereas the plugin's
		// sign-in reports them later through its Android callbacks.
		ActionConnectionResultReceived(result);
		ActionPlayerConnected();
	}
	public void disconnect() {
		state = GPConnectionState.STATE_DISCONNECTED;
		Debug.Log("Play Games: signed out");
		ActionPlayerDisconnected();
	}
	void OnDestroy() {
		state = GPConnectionState.STATE_UNCONFIGURED;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public GooglePlayerTemplate player;
	Dictionary<string, long> scores = new Dictionary<string, long>();
	List<string> achievements = new List<string>();

	// A leaderboard keeps the best score sent to it.
	public void SubmitScoreById( string leaderboardId, long score ) {
		Debug.Log("Play Games: score " + leaderboardId + " " + score);
		if( !scores.ContainsKey(leaderboardId) || scores[leaderboardId] < score ) {
			scores[leaderboardId] = score;
		}
	}
	public void UnlockAchievementById( string achievementId ) {
		Debug.Log("Play Games: achievement " + achievementId);
		if( !achievements.Contains(achievementId) ) {
			achievements.Add(achievementId);
		}
	}
	public void ShowLeaderBoardsUI() {
		Debug.Log("Play Games leaderboards:");
		foreach( KeyValuePair<string, long> score in scores ) {
			Debug.Log("  " + score.Key + " " + score.Value);
		}
	}
	public void ShowAchievementsUI() {
		Debug.Log("Play Games achievements: " + string.Join(", ", achievements));
	}
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI> {
	public void ClearDefaultAccount() {
		Debug.Log("Play Games: default account cleared");
	}
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager> {
}

public class GoogleMobileAdBanner {
	public bool IsLoaded = true;
	GADBannerSize size;

	public GoogleMobileAdBanner( GADBannerSize size ) {
		this.size = size;
	}
	public void Show() {
		Debug.Log("AdMob: " + size + " banner shown");
	}
	public void Hide() {
		Debug.Log("AdMob: " + size + " banner hidden");
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	string adUnitId;
	List<string> keywords = new List<string>();
	bool childDirected;
	bool interstitialLoaded;

	public void Init( string adUnitId ) {
		this.adUnitId = adUnitId;
	}
	public void AddKeyword( string keyword ) {
		keywords.Add(keyword);
	}
	public void TagForChildDirectedTreatment( bool tag ) {
		childDirected = tag;
	}
	public GoogleMobileAdBanner CreateAdBanner( TextAnchor anchor, GADBannerSize size ) {
		Debug.Log("AdMob: " + size + " banner loaded at " + anchor + " for " + adUnitId + ", keywords " + string.Join(" ", keywords) + (childDirected ? ", child-directed" : ""));
		return new GoogleMobileAdBanner(size);
	}
	public void LoadInterstitialAd() {
		interstitialLoaded = true;
		Debug.Log("AdMob: interstitial loaded for " + adUnitId);
	}
	public void ShowInterstitialAd() {
		if( interstitialLoaded ) {
			interstitialLoaded = false;
			Debug.Log("AdMob: interstitial shown");
		}
	}
	// Loads the interstitial and shows it once loaded.
	public void StartInterstitialAd() {
		LoadInterstitialAd();
		ShowInterstitialAd();
	}
}
