/*
 * Connects the game's menus, scores and ads to the Google Play connection, game manager and AdMob
 * controller singletons, and keeps the StaticVars player fields in step with the sign-in state.
 * Start subscribes to the connection events, sets up the ad controller and creates a banner. About
 * one second later, Update makes one connection check. FixedUpdate then polls the state on every
 * physics step. Score and achievement reports go out only while StaticVars.gameCenterConnected is
 * true. The connect, disconnect and cancel paths write the "GameCenterConectPref" preference: 1
 * after Connect and 0 otherwise.
 */
using UnityEngine;
using System;
using System.Threading;
public class AndroidNativeManager : AndroidNativeExampleBase {
    const string MY_BANNERS_AD_UNIT_ID = "YOUR_ADMOB_AD_UNIT_ID";

	/// <summary>
	/// Assigned only when StaticVars.showAds is true at start, so Hide and Show check it for null.
	/// </summary>
	GoogleMobileAdBanner banner1;
	int bannerLoaded = 0;
	bool flagBanner1 = false;
	void Start () {
		
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		
		SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
		
		SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");
		SA_Singleton<AndroidAdMobController>.instance.TagForChildDirectedTreatment(false);
		
		CreateSmartBanner();
		
	}

	/// <summary>
	/// Extra gate that ShowSmartBanner checks alongside StaticVars.showAds.
	/// </summary>
	private bool inGameBanner = true;
	#region Private Methods
	/// <summary>
	/// Seconds of frame time to wait before the single connection check in Update.
	/// </summary>
	private double connectionTimer = 1;
	/// <summary>
	/// Set when the check runs so it happens once in this component's lifetime.
	/// </summary>
	bool flag = false;
	void Update(){
		connectionTimer = connectionTimer - Time.deltaTime;
		// For example, at a deltaTime of 0.016 the timer drops below zero after about 63 frames.
		if(connectionTimer < 0 && flag == false){
			flag = true;
			// If already connected, the handler is called directly to fill in the name and flag;
			// otherwise the current frame is blocked for 200 ms and a connect request follows.
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
				OnPlayerConnected();
			} else {
				System.Threading.Thread.Sleep(200);
				SA_Singleton<GooglePlayConnection>.instance.connect();
			}
		}
	}
	#endregion
	
	
	public void showLeaderBoards() {
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
	}

	public void showAchievements() {
		SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
	}

	/// <summary>
	/// Achievements are sent only while the connected flag is set, and are otherwise dropped
	/// without error.
	/// </summary>
	public void ReportProgress(string achieve) {
		if(StaticVars.gameCenterConnected){
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(achieve);
		}
	}
	
	/// <summary>
	/// Expects "leaderboardId score" separated by a space, e.g. "board_x 150" becomes
	/// ReportScore(150, "board_x"). With no space nothing is sent, parts after the second are
	/// ignored, and int.Parse throws if the second part isn't a whole number.
	/// </summary>
	public void ReportScoreAndroid(string leaderIDScore)
	{
		string[] leader = leaderIDScore.Split(' ');
		if(leader.Length > 1)
			ReportScore(int.Parse(leader[1]), leader[0]);
	}
	
	public void ReportScore(int scoreVal, string leaderID) {
		if(StaticVars.gameCenterConnected){
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(leaderID, scoreVal);
		}
	}
	
	/* Additional buttons Actions */
	void Connect() {
		// Stores 1 when the player asks to connect, and 0 on disconnect, account clearing or a
		// cancelled connection.
		PlayerPrefs.SetInt("GameCenterConectPref", 1);
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}
	
	void Disconnect() {
		PlayerPrefs.SetInt("GameCenterConectPref", 0);
		SA_Singleton<GooglePlayConnection>.instance.disconnect();
	}
	
	void ClearDefaultAccount() {
		PlayerPrefs.SetInt("GameCenterConectPref", 0);
		SA_Singleton<GooglePlusAPI>.instance.ClearDefaultAccount();
		SA_Singleton<GooglePlayConnection>.instance.disconnect();
		
	}

	void StartInterstitialAd(){
		if(StaticVars.showAds){
			SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
		}
	}
	void LoadInterstitialAd(){
		if(StaticVars.showAds){
			SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
		}
	}
	void ShowInterstitialAd(){
		if(StaticVars.showAds){
			SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
		}
	}
	
	void CreateSmartBanner() {
		if(StaticVars.showAds){
			// A smart-size banner anchored top centre, created only when ads are enabled.
			this.banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
		}
	}
	
	void HideSmartBanner() {
		if (banner1 != null && banner1.IsLoaded) {
			banner1.Hide();
		}
	}
	void ShowSmartBanner() {
		// The banner shows only if it exists, has loaded, ads are on and inGameBanner is true.
		if (banner1 != null && banner1.IsLoaded && StaticVars.showAds && inGameBanner) {
			banner1.Show();
		}
	}
	void FixedUpdate() {
		// When not connected, the name, flag and avatar are reset on every physics step, even
		// without a disconnect event. When connected, the avatar is replaced only once an icon is
		// available.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
			if(SA_Singleton<GooglePlayManager>.instance.player.icon != null){
				StaticVars.avatar2 = SA_Singleton<GooglePlayManager>.instance.player.icon;
			}
		} else {
			StaticVars.playerName = "You";
			StaticVars.gameCenterConnected = false;
			StaticVars.avatar2 = defaulttexture;
		}
	}
	/// <summary>
	/// Inspector-assigned avatar used whenever there is no connection.
	/// </summary>
	public Texture defaulttexture;
	
	void OnPlayerDisconnected() {
		StaticVars.playerName = "You";
		StaticVars.gameCenterConnected = false;
	}
	
	void OnPlayerConnected() {
		StaticVars.playerName = SA_Singleton<GooglePlayManager>.instance.player.name;
		StaticVars.gameCenterConnected = true;
	}
	
 
	void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		// A cancelled sign-in clears the stored connect preference.
		if(result.code == GP_ConnectionResultCode.CANCELED){
			PlayerPrefs.SetInt("GameCenterConectPref", 0);
		}
	}
	
	void OnDestroy() {
		
		// The result handler is always removed. The connect and disconnect handlers are removed
		// only while the connection singleton still exists.
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		}
		if(!SA_Singleton<GooglePlayManager>.IsDestroyed) {
		}
		if(SA_Singleton<GooglePlaySavedGamesManager>.HasInstance) {
		}
	}
	
	
	
	
}
