/*
 * Runs the end-of-level screen. When a level ends, ScoreAndStarsCalculation turns the finishing
 * value into a score, using one of two formulas chosen by the level's ItemScore, then awards one
 * to three stars, plays the matching star animation and logs a Firebase level-end event. If the
 * player is signed in to the social platform, it checks achievements. On Google Play it also
 * reports the score, loads nearby leaderboard entries and builds up to six rows around the player,
 * which LoadUsersAndDisplay passes to WaitPics to fill the leaderboard once avatars arrive. Awake
 * must run first, because it sets the static Instance that the scoring code writes through. The
 * remaining public methods are button handlers.
 */
#pragma warning disable 0618
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using timetrap.domain;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

using Firebase.Analytics;

public class EndScreenController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; ScoreAndStarsCalculation reads and writes score, scores and placeStar through
	/// it rather than through this, so the most recently awakened controller receives them.
	/// </summary>
	public static EndScreenController Instance;

	/// <summary>
	/// Image whose sprite the star coroutines swap to oneStar, twoStar and then theerStar as each
	/// star is awarded.
	/// </summary>
	public GameObject placeStar;
	public Sprite oneStar;
	public Sprite twoStar;
	public Sprite theerStar;

	public Text scores;

	public GameObject infoPanel;

	/// <summary>
	/// When true, Awake records three stars for the current level before any score is computed.
	/// </summary>
	public bool switchScoreTime;

	/// <summary>
	/// Last computed score; set to 10000 when the level has no parameters, which the time-based
	/// formula then uses as its base score.
	/// </summary>
	public int score;

	// Use this for initialization
	void Awake ()
	{
		// Must happen before anything calls ScoreAndStarsCalculation, which writes through
		// Instance.
		Instance = this;
		int sceneIndex = SceneManager.GetActiveScene ().buildIndex;

		// Raises the furthest-unlocked level to one past the level just played but never lowers
		// it; e.g. LastPlayedLevel 7 with MaxPlayedLevel 5 gives 8, while MaxPlayedLevel 12 is
		// left at 12.
		if (((AppController.Instance.LastPlayedLevel + 1) > AppController.Instance.MaxPlayedLevel)) {
			AppController.Instance.MaxPlayedLevel = AppController.Instance.LastPlayedLevel + 1;
		}

		if (switchScoreTime) {
			AppController.SetStarsForLevel (sceneIndex, 3);
		}

		// Counts completions per build index in PlayerPrefs under FindGame plus the index: the
		// first visit stores 1 and each later one adds 1.
		if (!PlayerPrefs.HasKey ("FindGame" + sceneIndex)) {
			PlayerPrefs.SetInt ("FindGame" + sceneIndex, 1);
		} else {
			PlayerPrefs.SetInt ("FindGame" + sceneIndex, PlayerPrefs.GetInt ("FindGame" + sceneIndex) + 1);
		} 
	}

	//timer mark in LevelParameters.xml say we must not be faster this number f seconds fo get maximum score.
	public void ScoreAndStarsCalculation (float value){
		// value is used as the elapsed time when the level's ItemScore is zero or below, and as a
		// points total otherwise.
		string currentScene = SceneManager.GetActiveScene ().name;

		NortevikUtils.NortevikDebugOut ("Score for level " + currentScene);

		// A BaseScore of -1 marks a level without parameters; the 10000 stored here becomes the
		// base for the time-based formula.
		if (AppController.getLevelParameters (currentScene).BaseScore == -1) {
			NortevikUtils.NortevikDebugOut("we have no LevelParameters for LevelName = " + currentScene);
			Instance.score = 10000;
		}

		// Opens the help panel; this method never stores the key, so the panel keeps opening until
		// something else does.
		if (!PlayerPrefs.HasKey("endscreenInfoPanelShown"))
			HelpButton ();


		float BaseScore = AppController.getLevelParameters (currentScene).BaseScore;
		float BaseTime = AppController.getLevelParameters (currentScene).BaseTime;
		// Lower bound on elapsed time, so very fast finishes cannot push the score up without
		// limit.
		float timeMark = 5.0f;

		// if we run in look dark base score game, we'll calculate score from the different formula
		float _sceneScore = 0.0f;
		float timeSpend = 0.0f;
		// An ItemScore of zero or less selects the time-based score; anything above it selects the
		// points-plus-time-bonus score.
		if (AppController.getLevelParameters (SceneManager.GetActiveScene ().name).ItemScore <= 0.0f) {

			// check our spend time for timeMark param.
			timeSpend = Mathf.Max (timeMark, value);


			// count scene score
			_sceneScore = BaseScore == -1 ? Instance.score : (int)BaseScore;
			// Finishing faster than BaseTime scales the score up in proportion; e.g. BaseScore
			// 1000, BaseTime 60 and value 20 give 1000*60/20 = 3000, while value 3 is clamped to 5
			// and gives 12000. Slower finishes keep the base score.
			if (timeSpend < BaseTime) {
				_sceneScore = (int)(_sceneScore * (BaseTime / timeSpend));
			}


			Instance.score = (int)_sceneScore;

			Instance.scores.text = ((int)_sceneScore).ToString();

			this.gameObject.GetComponent<EndScreenResizer> ().Leaderboard.SetActive (true);


			// Here stars depend only on time: under a third of BaseTime gives three, under half
			// gives two, otherwise one; with BaseTime 60, 20 s misses 19.8 and earns two.
			// starsCount grows by the stars earned on every completion.
			if (timeSpend < (BaseTime * 0.33)) {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 3);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 3);
				StartCoroutine (ThreeStarsAnimation ());

			} else if (timeSpend < (BaseTime * 0.5f)) {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 2);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 2);
				StartCoroutine (TwoStarsAnimation ());

			} else {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 1);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 1);
				StartCoroutine (OneStarsAnimation ());
			}
		}else{

			// save current played items in game logics 
				if(null != GameLogicFind.Instance)
				{
					// Only the first non-null of the three game logic instances, checked in this
					// order, saves its played items.
					GameLogicFind.Instance.SavePlayedItemsToPrefs();
				}
				else if(null != GameLogicFindPair.Instance)
				{
					GameLogicFindPair.Instance.SavePlayedItemsToPrefs();
				}
				else if(null != GameLogicDifference.Instance)
				{
					GameLogicDifference.Instance.SavePlayedItemsToPrefs();
				}



				int maxPlayedItemsCount = AppController.GetMaxPlayedItemsCountForLevel(SceneManager.GetActiveScene().buildIndex);
				int playedItemsCount = AppController.GetPlayedItemsCountForLevel(SceneManager.GetActiveScene().buildIndex);

				this.gameObject.GetComponent<EndScreenResizer> ().Leaderboard.SetActive (true);

			// Only GameLogicFind supplies an elapsed time; for other modes timeSpend stays 0.
			if (GameLogicFind.Instance != null) {
				timeSpend = GameLogicFind.Instance.timeSpend;
			}

			// Time bonus falls from 10000 toward 0 as time grows: with BaseTime 60 and 60 s spent
			// it is 10000*60/120 = 5000, and with timeSpend 0 it is the full 10000.
			float timeScoreCoeficient = 10000.0f*BaseTime/(BaseTime+timeSpend);

			_sceneScore = value;
			_sceneScore += timeScoreCoeficient;


			_sceneScore = (int)_sceneScore;
			Instance.score = (int)_sceneScore;

			Instance.scores.text = _sceneScore.ToString ();


			float starsCoefficient = 1.3f;
			// Thresholds are 3.575 and 1.82 times BaseScore; e.g. BaseScore 2000 needs more than
			// 7150 for three stars and more than 3640 for two.
			if (_sceneScore > BaseScore * 2.75 * starsCoefficient) {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 3);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 3);
				StartCoroutine (ThreeStarsAnimation ());

			} else if (_sceneScore > BaseScore * 1.4 * starsCoefficient) {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 2);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 2);
				StartCoroutine (TwoStarsAnimation ());

			} else {
				PlayerPrefs.SetInt ("starsCount", PlayerPrefs.GetInt ("starsCount") + 1);
				AppController.SetStarsForLevel (SceneManager.GetActiveScene ().buildIndex, 1);
				StartCoroutine (OneStarsAnimation ());
			}

		}

		// Only a positive score increments ScenesPlayedFromLastAD.
		if (_sceneScore > 0.0f)
		{
			// increment empty finished levels counter
			timetrap.domain.AppController.Instance.nortevikPlayer.ScenesPlayedFromLastAD++;
		}


		// timeSpend is 0 in the points branch unless GameLogicFind supplied it.
		Parameter[] eventParam = {
			new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
			new Parameter(FirebaseAnalytics.ParameterLevel, (long)SceneManager.GetActiveScene().buildIndex),
			new Parameter(FirebaseAnalytics.ParameterScore, (double)_sceneScore),
			new Parameter("TimeSpend", (double)timeSpend)
		};

		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventLevelEnd, eventParam);

		// Runs on every completion; CheckAchiv does nothing unless the local user is
		// authenticated.
		Instance.CheckAchiv ();


		// Show Leaderboard 
		if(null != Social.localUser && Social.localUser.authenticated)
		{
			int buildIndex = SceneManager.GetActiveScene ().buildIndex;
			string currentLeaderboardID = AppController.GetLeaderboardID(buildIndex);
			// Reporting and the leaderboard view run only on the Google Play sub-platform with a
			// non-empty leaderboard ID; in every other case only the log below runs.
			if(!string.IsNullOrEmpty(currentLeaderboardID)
			   && AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
			{
				// Reported as a whole number; the callback only logs, and the load below starts
				// without waiting for it.
				Social.ReportScore((long)(int)_sceneScore, currentLeaderboardID, (bool success) => 
					{
						if (success) {
							Debug.Log ("TIMETRAP EndScreenController : ScoreAndStarsCalculation | ReportScore " + _sceneScore + ":" + currentLeaderboardID);
						} else {
							Debug.Log ("TIMETRAP EndScreenController : ScoreAndStarsCalculation | Failed to ReportScore");
						}
					});	
				// Requests up to 100 all-time public scores centred on the player; the callback
				// builds at most six index-aligned rows of user IDs and rank strings.
				PlayGamesPlatform.Instance.LoadScores(
					currentLeaderboardID,
					LeaderboardStart.PlayerCentered,
					100,
					LeaderboardCollection.Public,
					LeaderboardTimeSpan.AllTime,
					(data) =>
					{
						if (data != null)
						{
							int ourPlayerIndex = 0;
							int position = 1;
							int ourPlayerScore = 0;
							int ourPlayerRawScore = (int)data.PlayerScore.value;
							List<string> finalUsers = new List<string>();
							List<string> finalRanks = new List<string>();
							foreach (var playerScore in data.Scores)
							{
								// Finds the score the server lists for the local user; it stays 0
								// if that user is not on the returned page.
								if (playerScore.userID == Social.Active.localUser.id)
								{
									ourPlayerScore = (int)playerScore.value;
								}
							}
							// When the listed score equals PlayerScore, rows are taken as they
							// are: a window from five before to five after the player's index,
							// stopping at six entries.
							if (ourPlayerScore == ourPlayerRawScore)
							{
								for (var i = 0; i < data.Scores.Length; i++)
								{
									if (data.Scores[i].userID == Social.Active.localUser.id)
									{
										ourPlayerIndex = i;
									}
								}
								for (var i = ourPlayerIndex - 5; i < ourPlayerIndex + 6; i++)
								{
									if (i >= 0 && i < data.Scores.Length && finalUsers.Count < 6)
									{
										finalUsers.Add(data.Scores[i].userID);
										finalRanks.Add(data.Scores[i].rank.ToString());
									}
								}
							}
							else
							{
								// Otherwise the player is inserted where the raw score fits, at
								// the first index whose score is below it while the previous one
								// is at or above it; e.g. values 900, 800, 700 with raw 850 give
								// index 1.
								if (data.Scores.Length > 1)
								{
									for (var i = 1; i < data.Scores.Length; i++)
									{
										if (data.Scores[i].value < ourPlayerRawScore && data.Scores[i-1].value >= ourPlayerRawScore)
										{
											position = data.Scores[i].rank;
											ourPlayerIndex = i;
											break;
										}
									}
								}
								// No slot was found and the top score is at least the raw score,
								// so the player goes after the last entry; if the raw score beats
								// the top entry, index 0 is kept and the player goes first.
								if (ourPlayerIndex == 0 && data.Scores.Length > 0 && data.Scores[0].value >= ourPlayerRawScore)
								{
									ourPlayerIndex = data.Scores.Length;
								}
								// After the player's row is added, offset shifts reads back one so
								// no server row is skipped, localOffset lets the loop reach one
								// past the list end, and serverOffset lowers later ranks by one
								// once the player's own server row is dropped. The 900, 800, 700
								// example yields 900, the player, 800 and 700.
								var localOffset = 0;
								var serverOffset = 0;
								var offset = 0;
								for (var i = ourPlayerIndex - 5; i < ourPlayerIndex + 6; i++)
								{
									if (i >= 0 && (i < data.Scores.Length + localOffset || i == ourPlayerIndex) && finalUsers.Count < 6)
									{
										if (i == ourPlayerIndex)
										{
											finalUsers.Add(data.PlayerScore.userID);
											// Past the end of the list, the rank is one more than
											// the last listed rank.
											finalRanks.Add((i < data.Scores.Length ? data.Scores[i].rank : data.Scores[i - 1].rank + 1).ToString());
											offset = -1;
											localOffset = 1;
										}
										else if (data.Scores[i + offset].userID != data.PlayerScore.userID)
										{
											finalUsers.Add(data.Scores[i + offset].userID);
											finalRanks.Add((data.Scores[i + offset].rank + serverOffset).ToString());
										}
										else
										{
											serverOffset = -1;
										}
									}
								}
							}
							if (finalUsers.Count > 0 && finalRanks.Count > 0)
							{
								LoadUsersAndDisplay(finalUsers, finalRanks, data);
							}
						}
						else
						{
							Debug.Log ("TIMETRAP EndScreenController : ScoreAndStarsCalculation | LoadScores data is null");
						}
					});
			}
			else
			{
				Debug.Log("TIMETRAP EndScreenController : ScoreAndStarsCalculation | No leaderboardID for " + buildIndex);
			}
		}
	}

	/// <summary>
	/// Profiles are requested asynchronously. WaitPics starts only if at least one profile comes
	/// back, and an exception while starting it is caught and logged.
	/// </summary>
	private void LoadUsersAndDisplay(List<string> userIds, List<string> userRanks, LeaderboardScoreData data)
	{
		string currentScene = SceneManager.GetActiveScene ().name;

		Social.LoadUsers(userIds.ToArray(), (users) =>
			{
				try {
					if (users.Length > 0) {
						StartCoroutine (WaitPics (users, userIds, userRanks, data));
					}
				} catch {
					Debug.Log ("Cannot start coroutine WaitPics");
				}
			});
	}

	/// <summary>
	/// Uses unscaled time so a zero timescale cannot stall the wait. It waits until every profile
	/// has an image or 20 seconds pass, then fills one row per ID in list order, so userIds and
	/// userRanks must stay index-aligned.
	/// </summary>
	private System.Collections.IEnumerator WaitPics(IUserProfile[] users, List<string> userIds, List<string> userRanks, LeaderboardScoreData data)
	{
		float timer = 20.0f;
		Debug.Log ("LoadUsersAndDisplay users Length= " + users.Length.ToString ());

		yield return new WaitUntil (() => 
			{
				int usersWithoutImage = 0;
				for(int i=0; i<users.Length; i++)
				{
					if (users[i].image == null)
					{
						usersWithoutImage = usersWithoutImage + 1;
					}
				}
				timer -= Time.unscaledDeltaTime;
				return (usersWithoutImage == 0 || timer < 0.0f);
			});

		string userName = string.Empty;
		Debug.Log ("WaitPics userIds Length= " + userIds.Count.ToString ());
		for (int i = 0; i < userIds.Count ; i++) {
			// A missing profile falls back to the raw ID as the name, with no image.
			IUserProfile user = FindUser (users, userIds [i]);
			IScore raw = null;
			foreach (IScore item in data.Scores) {
				if (userIds[i] == item.userID) {
					raw = item;
					break;
				}
			}
			Texture2D userImage = null;
			if (user != null) {
				userName = user.userName;
				userImage = user.image;
			} else {
				userName = userIds [i];
			}
			// The local user's row shows "You" with PlayerScore; other rows use the score found
			// for their ID in data.Scores.
			if (userIds[i] == Social.localUser.id) {
				this.gameObject.GetComponent<EndScreenResizer>().Leaderboard.GetComponentInChildren<LeaderboardsManager>().
				SetLeaderboardEntry(i, userRanks [i], "You", data.PlayerScore.value.ToString(), userImage);
			} else {
				this.gameObject.GetComponent<EndScreenResizer>().Leaderboard.GetComponentInChildren<LeaderboardsManager>().
				SetLeaderboardEntry(i, userRanks [i], userName, raw.value.ToString(), userImage);
			}
		}
	}

	/// <summary>
	/// Linear search by ID; returns null when no profile matches.
	/// </summary>
	private IUserProfile FindUser(IUserProfile[] users, string userid)
	{
		foreach (var user in users) {
			if (user.id == userid) {
				return user;
			}
		}
		return null;
	}

	/// <summary>
	/// Lasts about three seconds: before each of the three sprite changes, the star dims to 30%
	/// alpha for 0.25 s, and each change calls AddNewStars on the child StarsCounterManager.
	/// </summary>
	private IEnumerator ThreeStarsAnimation(){
		yield return new WaitForSeconds (0.75f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,0.3f);
		yield return new WaitForSeconds (0.25f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,1);
		Instance.placeStar.GetComponent<Image> ().sprite = Instance.oneStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();

		yield return new WaitForSeconds (0.75f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,0.3f);
		yield return new WaitForSeconds (0.25f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,1);
		Instance.placeStar.GetComponent<Image> ().sprite = Instance.twoStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();

		yield return new WaitForSeconds (0.75f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,0.3f);
		yield return new WaitForSeconds (0.25f);

		placeStar.GetComponent<Image> ().color = new Color (1,1,1,1);
		Instance.placeStar.GetComponent<Image> ().sprite = Instance.theerStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();

	}

	/// <summary>
	/// Shows the first and second star half a second apart, without dimming.
	/// </summary>
	private IEnumerator TwoStarsAnimation(){
		yield return new WaitForSeconds (0.5f);

		Instance.placeStar.GetComponent<Image>().sprite = Instance.oneStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();
		yield return new WaitForSeconds (0.5f);

		Instance.placeStar.GetComponent<Image>().sprite = Instance.twoStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();
	}

	private IEnumerator OneStarsAnimation(){
		yield return new WaitForSeconds (0.5f);

		Instance.placeStar.GetComponent<Image> ().sprite = Instance.oneStar;
		GetComponentInChildren<StarsCounterManager> ().AddNewStars ();
	}

	#region ButtonActions
	/// <summary>
	/// Reloads the current build index through MoveToLevel.
	/// </summary>
	public void Replay(){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Replay");
		timetrap.domain.AppController.Instance.MoveToLevel (SceneManager.GetActiveScene ().buildIndex, true);
	}
	public void Next(){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
		timetrap.domain.AppController.Instance.MoveToLevel (SceneManager.GetActiveScene ().buildIndex+1, true);
	}

	public void OpenStand(GameObject stand){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : OpenStand");

		stand.SetActive (true);
	}

	public void CloseStand(GameObject stand){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : CloseStand");
		stand.SetActive (false);
	}

	public void NextCollection(GameObject scrollContent){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		// Snaps to the next multiple of 845 leftwards; e.g. x = -845 gives ceil(-1) = -1, abs 1,
		// plus one, so -1690, and a part-way x of -1000 also lands on -1690.
		scrollContent.GetComponent<RectTransform> ().anchoredPosition = 
			new Vector2 (-(Mathf.Abs (Mathf.Ceil (scrollContent.GetComponent<RectTransform> ().anchoredPosition.x / 845.0f))+1.0f)*845.0f, scrollContent.GetComponent<RectTransform> ().anchoredPosition.y);
	}

	public void PreviousCollection(GameObject scrollContent){
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		// Snaps one multiple of 845 rightwards using floor; e.g. x = -1690 gives floor(-2) = -2,
		// abs 2, minus one, so -845.
		scrollContent.GetComponent<RectTransform> ().anchoredPosition = 
			new Vector2 (-(Mathf.Abs (Mathf.Floor (scrollContent.GetComponent<RectTransform> ().anchoredPosition.x / 845.0f))-1.0f)*845.0f, scrollContent.GetComponent<RectTransform> ().anchoredPosition.y);
	}

	public void HelpButton() {
		timetrap.domain.AppController.Instance.AudioManager.PlayMenuButton();

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : HelpButton");
		
		// Also reached from ScoreAndStarsCalculation, so the button sound plays there as well.
		infoPanel.SetActive(true);

		infoPanel.GetComponent<InfoPanelManager> ().StartTeaching ();
	}

	public void CheckAchiv(){
		if(null != Social.localUser && Social.localUser.authenticated)
		{
			// Each achievement is reported once: its PlayerPrefs key is written only in the
			// success callback, so a failed report is retried on the next completion, and each
			// success opens the achievements UI.
			if (SceneManager.GetActiveScene ().buildIndex == 3
				&& !PlayerPrefs.HasKey ("AchievementBeginnerUnlocked")) {
				// Unlock the achievement.
				Social.ReportProgress(GPGSIds.achievement_beginner, 100.0f, (bool result) => 
					{
						if (result) 
						{
							FirebaseAnalytics.LogEvent("achievement_beginner");
							PlayerPrefs.SetInt("AchievementBeginnerUnlocked", 1);

							Social.ShowAchievementsUI();

							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Successfully reported AchivBeginner achievement progress");
						}
						else 
						{
							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Failed to report Beginner achievement");
						}
					});
			}
			if (SceneManager.GetActiveScene ().buildIndex == 56
				&& !PlayerPrefs.HasKey ("AchievementWinnerUnlocked")) {
				// Unlock the achievement.
				Social.ReportProgress(GPGSIds.achievement_winner, 100.0f, (bool result) => 
					{
						if (result) 
						{
							FirebaseAnalytics.LogEvent("achievement_winner");
							PlayerPrefs.SetInt("AchievementWinnerUnlocked", 1);

							Social.ShowAchievementsUI();

							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Successfully reported AchivWinner achievement progress");
						}
						else 
						{
							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Failed to report Winner achievement");
						}
					});
			}


			// Counters from AppController must reach these marks; e.g. an AchivMaxStarsLevels of
			// 10 or more reports the superman achievement.
			int achivMaxStarsLevelsMark = 10;
			int achivLevelsWithoutBlackScreenMark = 15;
			int achivLevelsWithoutHintMark = 5;

			// These three use keys built from Achiv_ plus the achievement ID, unlike the two named
			// keys above.
			if (AppController.Instance.AchivMaxStarsLevels >= achivMaxStarsLevelsMark
				&& !PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_superman)) {
				// Unlock the achievement.
				Social.ReportProgress(GPGSIds.achievement_superman, 100.0f, (bool result) => 
					{
						if (result) 
						{
							FirebaseAnalytics.LogEvent("achievement_superman");
							PlayerPrefs.SetInt("Achiv_" + GPGSIds.achievement_superman, 1);

							Social.ShowAchievementsUI();

							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Successfully reported AchivSuperman achievement progress");
						}
						else 
						{
							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Failed to report Superman achievement");
						}
					});
			}

			if (AppController.Instance.AchivLevelsWithoutBlackScreen >= achivLevelsWithoutBlackScreenMark
				&& !PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_sniper)) {
				// Unlock the achievement.
				Social.ReportProgress(GPGSIds.achievement_sniper, 100.0f, (bool result) => 
					{
						if (result) 
						{
							FirebaseAnalytics.LogEvent("achievement_sniper");
							PlayerPrefs.SetInt("Achiv_" + GPGSIds.achievement_sniper, 1);

							Social.ShowAchievementsUI();

							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Successfully reported Sniper achievement progress");
						}
						else 
						{
							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Failed to report Sniper achievement");
						}
					});
			}

			if (AppController.Instance.AchivLevelsWithoutHint >= achivLevelsWithoutHintMark
				&& !PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_calm)) {
				// Unlock the achievement.
				Social.ReportProgress(GPGSIds.achievement_calm, 100.0f, (bool result) => 
					{
						if (result) 
						{
							FirebaseAnalytics.LogEvent("achievement_calm");
							PlayerPrefs.SetInt("Achiv_" + GPGSIds.achievement_calm, 1);

							Social.ShowAchievementsUI();

							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Successfully reported Calm achievement progress");
						}
						else 
						{
							NortevikUtils.NortevikDebugOut ("TIMETRAP EndScreenController : CheckAchiv | Failed to report Calm achievement");
						}
					});
			}
		}
	}
	#endregion
}
