/*
 * Keeps one persistent Google Play Games leaderboard service that signs in on first launch or
 * after an earlier successful sign-in. Once signed in, it reports the Stats overall profit on
 * demand and every 30 seconds. Sign-in state lives in memory; the auto-login choice lives in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardsManager : MonoBehaviour {
	const string wasLoggedKey = "wasloggedbefore";
	public static LeaderboardsManager instance;
	string leaderBoardID = string.Empty;
	bool socialLogged;

	void Awake (){
		instance = this;
		DontDestroyOnLoad (this.gameObject);
		PlayGamesClientConfiguration config =
			new PlayGamesClientConfiguration.Builder()
				.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate makes Play Games the handler behind Unity's Social API, which Authenticate and
		// ReportScore use.
		PlayGamesPlatform.Activate();
		leaderBoardID = "YOUR_LEADERBOARD_ID";
	}
	void Start(){
		if (ShouldAutoLogin ()) {
			Authenticate ();
		}
	}

	bool ShouldAutoLogin (){
		if (IsFirstLogin ()) {
			return true;
		} else {
			return WasLoggedInBefore ();
		}
	}
	bool WasLoggedInBefore (){
		return PlayerPrefs.GetInt(wasLoggedKey)>0;
	}
	bool IsFirstLogin(){
		return !PlayerPrefs.HasKey (wasLoggedKey);
	}

	void SetAutoLogin(bool login){
		PlayerPrefs.SetInt (wasLoggedKey, login ? 1 : 0);
	}

	public void ShowLeaderBoardUI(){
		Stats stats = GameObject.FindObjectOfType<Stats>();
		if(stats != null)
			ReportScore(stats.GetOverallProfit());
		// Before sign-in, the score report above is skipped and this call starts authentication
		// instead of opening the leaderboard.
		if (socialLogged) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderBoardID);
		} else {
			Authenticate ();
		}
	}

	void Authenticate() {
		//Do it a least once
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				socialLogged = true;
				SetAutoLogin(true);
				StartCoroutine(LeaderboardsCoroutine());
			}else if(IsFirstLogin()){//Only disable AuoLogin on first time
				SetAutoLogin(false);
			}
		});
	}
	void ReportScore(int value){
		if (socialLogged) {
			Social.ReportScore (value, leaderBoardID, (bool success) => {
				Debug.Log(
					string.Format("Report {0} score {1} "
						,value
						,success?"success":" failed"));
			});
		}
	}
	IEnumerator LeaderboardsCoroutine(){
		while (true) {
			yield return new WaitForSeconds (30);
			Stats stats = GameObject.FindObjectOfType<Stats>();
			if(stats != null)
				ReportScore(stats.GetOverallProfit());
		}
	}
}
