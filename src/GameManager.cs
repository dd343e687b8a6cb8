/*
 * Runs the game's menu flow, level progress and in-game overlays as a singleton kept across scene
 * loads. Named states go to ChangeGameState, which stores an enum and raises OnStateChange;
 * HandleOnStateChange then sends an analytics page and tells every SmartAnimator to switch canvas.
 * Progress (best scores, unlocked levels, stars and a games-played counter) lives in public arrays
 * and lists that are saved through ES2 or SaveManager after each change. Scene loads re-find the
 * level items and the pause and end canvases, whose children are parked at y -1500 and tweened
 * with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text;
using DG.Tweening;
using AssemblyCSharp;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// MainMenu, LevelMenu, ControlMenu, Game and Void each have a case in ChangeGameState; Void
	/// covers the one-second wait in LaunchGame before the Game scene loads.
	/// </summary>
	public enum GameState
	{
		MainMenu,
		LevelMenu,
		ControlMenu,
		Game,
		AnyState,
		Void,
	}

	public enum ControlMode {
		Touch,
		Tilt,
	}

	private List<string> gameStateNames = new List<string> () {
		"MainMenu", "LevelMenu", "ControlMenu", "Game"
	};

	private SmartAnimator[] smartAnimators;

	public delegate void OnStateChangeHandler ();

	public event OnStateChangeHandler OnStateChange;

	[HideInInspector]
	public string LevelToLoad = "Level1";

	public int NbLevel = 18; 

	public int CurrentLevel;

	/// <summary>
	/// Indexed by CurrentLevel - 1; SaveBestScore replaces an entry only with a smaller value, so
	/// lower is better.
	/// </summary>
	public float[] BestScore;
	/// <summary>
	/// 1 marks an unlocked level and 0 a locked one. The current level's own entries use
	/// CurrentLevel - 1, so index CurrentLevel is the level after it: with CurrentLevel 3,
	/// UnlockedLevels[3] is the fourth level.
	/// </summary>
	public int[] UnlockedLevels;
	public bool RemoveAd;

	[HideInInspector]
	public ControlMode Controles;

	/// <summary>
	/// Read at index CurrentLevel by UnlockNextLevel(float), so each entry is the score needed to
	/// open the following level.
	/// </summary>
	public List<float> ScoreToUnlockNextLevel = new List<float>();

	public List<int> LevelStars;

	public string LeaderboardLevelName = "High Score Level ";

	/// <summary>
	/// Index-matched with AnimablePauseOriginalPositions; both are cleared and refilled together in
	/// InitPauseCanvas.
	/// </summary>
	private List<Transform> AnimablePause = new List<Transform>();
	private List<Vector3> AnimablePauseOriginalPositions = new List<Vector3>();
	private GameObject PauseCanvas;
	private bool InPause = false;

	private List<Transform> AnimableEnd = new List<Transform>();
	private List<Vector3> AnimableEndOriginalPositions = new List<Vector3>();
	private GameObject EndCanvas;
	/// <summary>
	/// True while the end overlay is shown; ShowPauseCanvas refuses to open while it is set, just
	/// as ShowEndCanvas refuses while InPause is set.
	/// </summary>
	public bool GameEnded = false;

	/// <summary>
	/// Reset by every ChangeGameState call; HomeWithAdCheck, LevelSelection and EndComplete set it
	/// the first time an ad is due, so the next navigation call goes through instead of holding
	/// back again.
	/// </summary>
	[HideInInspector]
	public bool
		AdShowedOnce;

	public string AndroidGameUrl = "market://details?id=";

	[HideInInspector]
	public int _gamePlayedNb;

	public bool waitForLoading;
	public bool showPubAtEnd;

	#region singleton
	private static GameManager m_Instance = null;

	public GameState gameState { get; private set; }

	private LevelSelectionManager lsm;

	public string[] LeaderboardsIds;

	/// <summary>
	/// Looks for a GameManager in the loaded scene first and only then instantiates the GameManager
	/// prefab from Resources.
	/// </summary>
	public static GameManager instance {
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType (typeof(GameManager)) as GameManager;
			}

			if (m_Instance == null) {
				GameManager prefab = Resources.Load ("GameManager", typeof(GameManager)) as GameManager;
				m_Instance = Instantiate (prefab) as GameManager;
			}

			return m_Instance;
		}
	}

	private List<GameObject> LevelsItemObj = new List<GameObject> ();

	#endregion

	private void Start ()
	{
		// Keeps this object across Application.LoadLevel calls so state, progress and the event
		// subscription survive scene changes; OnLevelWasLoaded re-binds the new scene's objects.
		DontDestroyOnLoad (this);

		smartAnimators = FindObjectsOfType<SmartAnimator> ();

		// Reading each manager's instance property creates that manager if it is not already in
		// the scene; the locals themselves are not used afterwards.
		SaveManager sm = SaveManager.instance;
		SoundManager sounds = SoundManager.instance;
		GoogleServiceManager gsmanager = GoogleServiceManager.Instance;
		UtilityManager utilityManager = UtilityManager.Instance;
		AdmobManager am = AdmobManager.instance;
		ServerManager svManager = ServerManager.Instance;

		//load ads counter 
		if (ES2.Exists ("NbGamePlayed")) {
			_gamePlayedNb = ES2.Load<int> ("NbGamePlayed");
		} else {
			_gamePlayedNb = 0;
			ES2.Save<int> (_gamePlayedNb, "NbGamePlayed");
		}

		// A first run gets one zero-star entry per level, NbLevel entries in all, so
		// UnlockLevelStars can index by level.
		if (ES2.Exists ("LevelStars")) {
			LevelStars = ES2.LoadList<int> ("LevelStars");
		} else {
			LevelStars = new List<int> ();
			LevelStars.Clear ();
			for (int i = 0; i < NbLevel; i++) {

				LevelStars.Add (0);
				ES2.Save<int> (LevelStars, "LevelStars");
			}
		}

		instance.InitAnalytics ();
		// Subscribed once here; every later SetGameState call reaches HandleOnStateChange through
		// this event.
		instance.OnStateChange += instance.HandleOnStateChange;

		// Starting directly in a scene other than Home is treated as being in a level: the state
		// is set to Game before the canvases are initialised, because InitEndPanel and
		// InitPauseCanvas return early in any other state.
		if (Application.loadedLevelName == "Home") {
			Debug.Log ("Why2");
			InitLevelItems ();
			PrevPanelLevel ();
			instance.SetGameState (GameState.MainMenu);

		} else {
			Debug.Log ("Why");
			instance.InitLevelItems ();
			instance.PrevPanelLevel ();
			instance.ChangeGameState ("Game");
			instance.InitBlackPanel ();
			instance.InitEndPanel ();
			instance.InitPauseCanvas ();
		}

	}

	/// <summary>
	/// Collects the objects named LevelItem1 up to LevelItemN in order, skipping any name not found
	/// in the scene.
	/// </summary>
	private void InitLevelItems ()
	{
		instance.LevelsItemObj.Clear ();
		for (int i = 0; i < instance.NbLevel; i++) {

			string name = "LevelItem" + (i + 1);
			GameObject LevelItem = GameObject.Find (name);

			if (LevelItem) {
				instance.LevelsItemObj.Add (LevelItem);
			}
		}
	}

	/// <summary>
	/// A string other than Touch or Tilt leaves Controles unchanged but still starts the fade and
	/// the launch.
	/// </summary>
	public void SetControlMode (string ctrl)
	{		
		if (ctrl == "Touch") {
			instance.Controles = ControlMode.Touch;
		} else if (ctrl == "Tilt") {
			instance.Controles = ControlMode.Tilt;
		}
		// The game launches after the fade below, so SetLevelAndLaunchGame's timer must not launch it again.
		CancelInvoke ("LaunchGame");

		// Each SmartAnimator's CanvasGroup fades out over 0.5 s; all fades start together with the
		// same length, and only the last one carries the LaunchGame callback.
		int size = instance.smartAnimators.Length;
		for (int i = 0; i < size; i++) {
			var obj = instance.smartAnimators [i].gameObject;
			if (i != size - 1)
				obj.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f);
			else {
				obj.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f).OnComplete (LaunchGame);
			}
		}
	}

	public void SetLevelAndLaunchGame (int levelId)
	{								
		// Stored before the menu change so the Game scene and later progress calls read the chosen
		// level.
		instance.CurrentLevel = levelId;
		ChangeGameState ("ControlMenu");
		// LaunchGame runs after 8 seconds if no control is chosen before; SetControlMode cancels it.
		Invoke ("LaunchGame", 8f);
	}

	public void LaunchGame ()
	{
		Debug.Log ("Void");
		ChangeGameState ("Void"); //< on passe en mode void pour ne pas rediriger vers la page suivante à l'appel du OnLevelWasLoaded
		Invoke ("LaunchGameCoRoutine", 1f);
	}

	/// <summary>
	/// Application.LoadLevel completes on the next frame, so ChangeGameState runs first and
	/// OnLevelWasLoaded already sees the Game state that InitEndPanel and InitPauseCanvas require.
	/// </summary>
	private void LaunchGameCoRoutine ()
	{
		Application.LoadLevel ("Game");
		ChangeGameState ("Game");
	}

	/// <summary>
	/// changement de states des animations
	/// </summary>
	/// <param name="gsn">Gsn.</param>
	public void ChangeGameState (string gsn)
	{		
		// Every transition re-arms the ad gate, so the hold-back-once behaviour of the navigation
		// methods restarts after each state change.
		instance.AdShowedOnce = false;
		switch (gsn) {
		case "MainMenu":
			instance.SetGameState (GameState.MainMenu);
			break;
		case "LevelMenu":

			// Only locks: each level whose UnlockedLevels entry is 0 has its LevelItem button made
			// non-interactive, while buttons of unlocked levels are left as they are.
			for (int i = 0; i < instance.NbLevel; i++) {
				if (instance.UnlockedLevels [i] == 0) {
					StringBuilder name = new StringBuilder ("LevelItem");
					name.Append (i + 1);
					GameObject go = GameObject.Find (name.ToString ());
					if (go != null) {

						Button btn = go.GetComponent<Button> ();

						if (btn != null) {						

							btn.interactable = false;
						}
					}
				}
			}

			instance.SetGameState (GameState.LevelMenu);

			break;
		case "ControlMenu":
			instance.SetGameState (GameState.ControlMenu);
			break;
		case "Game":						
			instance.InPause = false;
			instance.GameEnded = false;
			instance.SetGameState (GameState.Game);
			break;
		case "Void":
			instance.SetGameState (GameState.Void);
			break;
		}
	}

	/// <summary>
	/// All state writes pass through here, so listeners hear every transition, including a repeat
	/// of the current state.
	/// </summary>
	private void SetGameState (GameState gameState)
	{		
		instance.gameState = gameState;
		if (instance.OnStateChange != null)
			instance.OnStateChange ();
	}

	public void HandleOnStateChange ()
	{		
		Debug.Log ("Handling state change to: " + instance.gameState);

		// Game and Void send no page here; the Game page is sent per level from OnLevelWasLoaded.
		switch (instance.gameState) {
		case GameState.MainMenu:
			SendPage ("Home");
			break;
		case GameState.LevelMenu:
			if (Application.loadedLevelName == "Home")
				instance.SendPage ("Level Selection");
			break;

		case GameState.ControlMenu:
			instance.SendPage ("Loading");
			break;
		}	

		// Re-found on each change because a scene load replaces the animators.
		instance.smartAnimators = FindObjectsOfType<SmartAnimator> ();
		for (int i = 0; i < instance.smartAnimators.Length; i++)
			instance.smartAnimators [i].SendMessage ("SwitchCanvas");				
	}

	public void LoadAd ()
	{				
		AdmobManager.instance.LoadInterstitial ();
	}

	public void ShowAdWithDelay ()
	{		
		// Waits ServerManager.Delayvar seconds before calling ShowAd.
		Invoke ("ShowAd", ServerManager.Delayvar);
	}

	public void ShowAd ()
	{			
		AdmobManager.instance.ShowInterstitial ();
	}

	public void CheckLoadingAd ()
	{		

		bool test = true;
		if (Application.platform == RuntimePlatform.Android)
			test = UtilityManager.Instance.HasConnection ();

		// With ServerManager.Frequence 3, counts 0, 3 and 6 pass and an interstitial is loaded; on
		// Android a missing connection skips it, on other platforms no connection check is made.
		if (test && instance._gamePlayedNb % ServerManager.Frequence == 0)
			LoadAd ();		
	}

	/// <summary>
	/// Same gate as CheckLoadingAd, but it schedules the delayed show and reports whether one was
	/// scheduled, which the navigation methods use to hold back once.
	/// </summary>
	public bool CheckShowingAd ()
	{		
		bool test = true;
		if (Application.platform == RuntimePlatform.Android)
			test = UtilityManager.Instance.HasConnection ();

		if (test && instance._gamePlayedNb % ServerManager.Frequence == 0) {		
			ShowAdWithDelay ();
			return true;
		}

		return false;
	}

	public void ShowLeaderBoards ()
	{
		// On Android without a connection this only starts sign-in and returns, so the
		// leaderboards UI needs a second call; other platforms go straight to the UI call.
		if (Application.platform == RuntimePlatform.Android && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
			GoogleServiceManager.Instance.Connect ();
			return;
		}

		GooglePlayManager.instance.ShowLeaderBoardsUI ();
	}

	public void ShowLeaderBoard (string id)
	{
		// Does nothing outside Android or without a Google Play connection.
		if (Application.platform == RuntimePlatform.Android) {

			if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {				
				return;
			}

			Debug.Log ("leaderboard id : " + id);
			GooglePlayManager.instance.ShowLeaderBoardById (id);
		}
	}

	/// <summary>
	/// Score to leaderboard.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="score">Score.</param>
	public void SubmitScore (string leaderboardId, float score)
	{
		if (Application.platform == RuntimePlatform.Android) {

			if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {				
				return;
			}

			// Convert.ToInt64 rounds to the nearest whole number, with halves going to the even
			// neighbour.
			long lScore = Convert.ToInt64 (score);

			GooglePlayManager.instance.SubmitScore (leaderboardId, lScore);
		}
	}

	public void InitAnalytics ()
	{				
		GoogleAnalytics.StartTracking ();
	}

	public void SendPage (string message)
	{		
		Debug.Log ("Sending analytics : " + message);
		GoogleAnalytics.Client.SendEventHit (message, message, string.Empty, -1);
	}

	public void RateGame ()
	{
		string url = instance.AndroidGameUrl;

		if (url != string.Empty)
			Application.OpenURL (url);
	}

	public void OpenTwitter ()
	{
		Application.OpenURL (ServerManager.twitterUrl);
	}

	public void OpenFacebook ()
	{
		Application.OpenURL (ServerManager.facebookUrl);
	}

	public void SaveBestScore (float bestscore)
	{		
		// CurrentLevel 0 is treated as no level. The id is built from the level number, e.g.
		// leaderboard_high_score_4, and the score is scaled by 1000, so 12.3456 is submitted as
		// 12346.
		if ((instance.CurrentLevel - 1 >= 0) && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {			
			StringBuilder retval = new StringBuilder ("leaderboard_high_score_");
			retval.Append (instance.CurrentLevel);

			instance.SubmitScore (retval.ToString (), bestscore * 1000);
		}

		// A stored 20.5 is replaced by 18.2 but not by 25.0, and only a replacement is saved.
		if ((instance.CurrentLevel - 1 >= 0) && (instance.BestScore [instance.CurrentLevel - 1] > bestscore)) {

			instance.BestScore [instance.CurrentLevel - 1] = bestscore;
			SaveManager.instance.SaveBestScore (instance.BestScore);
		}
	}

	public string FormatedTime (float timer)
	{				
		// Whole minutes and whole seconds without padding: 125.7 gives 2:5 and 59.9 gives 0:59.
		return ((int)(timer / 60)).ToString () + ":" + ((int)(timer % 60)).ToString ();
	}

	public void UnlockNextLevel (float score)
	{
		int curLevel = instance.CurrentLevel;

		// CurrentLevel indexes the following level here, so at the last level (CurrentLevel equal
		// to NbLevel) nothing is unlocked, and an already unlocked level is not saved again.
		if (curLevel < instance.NbLevel && instance.UnlockedLevels [curLevel] == 0 && score >= instance.ScoreToUnlockNextLevel [curLevel]) {
			instance.UnlockedLevels [curLevel] = 1;
			SaveManager.instance.SaveUnlockedLevels (instance.UnlockedLevels);
		}
	}

	/// <summary>
	/// Unlocks the following level with no score threshold, under the same bounds and save rule as
	/// the overload above.
	/// </summary>
	public void UnlockNextLevel ()
	{
		int curLevel = instance.CurrentLevel;
		Debug.Log ("cur level = " + curLevel);

		if (curLevel < instance.NbLevel && instance.UnlockedLevels [curLevel] == 0) {
			instance.UnlockedLevels [curLevel] = 1;
			SaveManager.instance.SaveUnlockedLevels (instance.UnlockedLevels);
		}
	}

	public void UnlockLevelStars (int nbStars)
	{		
		int curLevel = instance.CurrentLevel;

		// Stars only rise: with 2 stored, 1 leaves the entry alone while 3 replaces it and saves
		// the list.
		if (((curLevel - 1) < instance.NbLevel) && instance.LevelStars [curLevel - 1] < nbStars) {
			instance.LevelStars [curLevel - 1] = nbStars;

			SaveManager.instance.SaveLevelStars (instance.LevelStars);
		}
	}

	/// <summary>
	/// Unity calls this after each scene load; the Intro scene is left alone.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{		
		if (Application.loadedLevelName == "Intro")
			return;

		if (Application.loadedLevelName == "Game") {
			SendPage ("Level" + instance.CurrentLevel);
			InitBlackPanel ();
			InitPauseCanvas ();
			InitEndPanel ();
		}

		if (Application.loadedLevelName == "Home") {

			InitLevelItems ();
			PrevPanelLevel ();

			// Re-applying LevelMenu after returning Home locks the buttons of the new scene's
			// level items, which did not exist during the earlier pass.
			if (instance.gameState == GameState.LevelMenu) {
				instance.ChangeGameState ("LevelMenu");
			}
		}
	}

	/// <summary>
	/// Fades the BlackPanel's CanvasGroup out over 2 seconds, then deactivates it so it stops
	/// covering the scene; a panel without a CanvasGroup stays as it is.
	/// </summary>
	private void InitBlackPanel ()
	{
		GameObject blackPanel = GameObject.Find ("BlackPanel");

		if (blackPanel != null) {						
			var image = blackPanel.GetComponent<Image> ();
			var cGroup = blackPanel.GetComponent<CanvasGroup> ();

			if (cGroup) {
				image.GetComponent<CanvasGroup> ().DOFade (0, 2).OnComplete (() => blackPanel.SetActive (false));
			}
		}
	}

	public void UpdateNbGamePlayed ()
	{		
		// The ad gates read this saved counter.
		instance._gamePlayedNb++;
		ES2.Save<int> (_gamePlayedNb, "NbGamePlayed");
	}

	public void Home ()
	{						
		Application.LoadLevel ("Home");
		instance.ChangeGameState ("MainMenu");
	}

	public void HomeWithAdCheck ()
	{
		// When an ad is due, the first call only sets AdShowedOnce and stays; a second call loads
		// Home. With no ad due it loads Home at once.
		if (instance.CheckShowingAd ()) {
			if (!instance.AdShowedOnce) {
				instance.AdShowedOnce = true;
				return;
			}
		}

		Application.LoadLevel ("Home");
		instance.ChangeGameState ("MainMenu");
	}

	public void LevelSelection (bool checkAds)
	{
		if (checkAds) {
			if (instance.CheckShowingAd ()) {
				if (!instance.AdShowedOnce) {
					instance.AdShowedOnce = true;
					return;
				}
			}
		}

		// Loads Home only from another scene; inside Home the state change alone switches the
		// canvas.
		if (!Application.loadedLevelName.Equals ("Home"))
			Application.LoadLevel ("Home");

		instance.ChangeGameState ("LevelMenu");
	}

	public void RestartLevel ()
	{
		Application.LoadLevel ("Game");
		instance.ChangeGameState ("Game");
	}

	public void Restart ()
	{
		Debug.Log ("Current Level : " + instance.CurrentLevel + " nb level = " + (instance.NbLevel - 1));

		// Advances to the following level when it is unlocked and reloads the current scene; at
		// the last level or with the next one locked it goes Home instead.
		if (instance.CurrentLevel < instance.NbLevel) {
			if (instance.UnlockedLevels [instance.CurrentLevel] == 1) {
				instance.CurrentLevel++;
			} else {
				Home ();
				return;
			}
		} else {
			Home ();
			return;
		}

		Application.LoadLevel (Application.loadedLevel);
		instance.ChangeGameState ("Game");
	}

	public void Quit ()
	{
		Application.Quit ();
	}

	public void InitEndPanel ()
	{
		// Runs only in the Game state and needs an object tagged EndCanvas.
		if (instance.gameState != GameState.Game)
			return;

		Debug.Log ("Init End Canvas");
		instance.EndCanvas = GameObject.FindGameObjectWithTag ("EndCanvas");

		if (instance.EndCanvas == null) {
			Debug.Log ("wtff");
			return;
		}

		instance.AnimableEnd.Clear ();
		instance.AnimableEndOriginalPositions.Clear ();

		// Only direct children tagged UI_End or PromoBt are animated; their layout positions are
		// recorded before they are moved off-screen to y -1500.
		foreach (Transform child in instance.EndCanvas.transform) {			
			if (child.CompareTag ("UI_End") || child.CompareTag ("PromoBt")) {
				var obj = child.gameObject.transform;

				instance.AnimableEnd.Add (obj);
				instance.AnimableEndOriginalPositions.Add (obj.localPosition);
			}
		}

		for (int i = 0; i < instance.AnimableEnd.Count; i++) {
			var obj = instance.AnimableEnd [i];

			obj.transform.localPosition = new Vector3 (obj.localPosition.x, -1500, obj.localPosition.z);
		}
	}

	public void HideEndCanvas ()
	{
		Debug.Log ("HideEndCanvas : " + instance.GameEnded);
		// With the overlay not shown this does nothing; otherwise the items slide back down to y
		// -1500 over 0.5 s.
		if (!instance.GameEnded)
			return;

		instance.GameEnded = false;

		Debug.Log ("ok list is empty");

		for (int i = 0; i < instance.AnimableEnd.Count; i++) {
			Debug.Log ("AnimableEnd" + i);
			var obj = instance.AnimableEnd [i];
			obj.DOLocalMoveY (-1500, 0.5f);

		}
	}

	public void ShowEndCanvas ()
	{		
		// Refuses a second showing, any state but Game, and an open pause overlay.
		if (instance.GameEnded || instance.gameState != GameState.Game || instance.InPause)
			return;		

		instance.GameEnded = true;						

		// Each item snaps to y -1500 and rises to its recorded y in 0.25 s; only the last tween
		// calls EndComplete.
		int size = instance.AnimableEnd.Count;
		for (int i = 0; i < size; i++) {
			var obj = instance.AnimableEnd [i];
			float pos = instance.AnimableEndOriginalPositions [i].y;
			obj.transform.localPosition = new Vector3 (obj.localPosition.x, -1500, obj.localPosition.z);

			if (i < size - 1)
				obj.DOLocalMoveY (pos, 0.25f);
			else {
				obj.DOLocalMoveY (pos, 0.25f).OnComplete (EndComplete);
			}

		}
	}

	private void EndComplete ()
	{
		// showPubAtEnd is cleared on use, so one ad check runs per time it was set.
		if (instance.showPubAtEnd) {
			instance.showPubAtEnd = false;

			if (instance.CheckShowingAd ()) {
				if (!instance.AdShowedOnce) {
					instance.AdShowedOnce = true;
				} 
			}
		}

		Debug.Log ("End Anim Done");
	}

	public void InitPauseCanvas ()
	{				
		if (instance.gameState != GameState.Game)
			return;

		Debug.Log ("Init Pause Canvas");
		instance.PauseCanvas = GameObject.FindGameObjectWithTag ("PauseCanvas");

		if (instance.PauseCanvas == null) {
			Debug.Log ("wtff");
			return;
		}

		instance.AnimablePause.Clear ();
		instance.AnimablePauseOriginalPositions.Clear ();

		foreach (Transform child in instance.PauseCanvas.transform) {			
			// Children tagged UI_Pause or named BtPromoPause are the ones animated.
			if (child.CompareTag ("UI_Pause") || child.name == "BtPromoPause") {
				var obj = child.gameObject.transform;

				instance.AnimablePause.Add (obj);
				instance.AnimablePauseOriginalPositions.Add (obj.localPosition);
			}
		}

		for (int i = 0; i < instance.AnimablePause.Count; i++) {
			var obj = instance.AnimablePause [i];

			obj.transform.localPosition = new Vector3 (obj.localPosition.x, -1500, obj.localPosition.z);
		}		
	}

	public void HidePauseCanvas ()
	{
		if (!instance.InPause)
			return;

		// Cleared at once, so ShowPauseCanvas can run again while the items are still sliding out.
		instance.InPause = false;

		for (int i = 0; i < instance.AnimablePause.Count; i++) {
			var obj = instance.AnimablePause [i];
			obj.DOLocalMoveY (-1500, 0.5f);
		}
	}

	public void ShowPauseCanvas ()
	{
		// Blocked while already paused, outside Game, or once the end overlay has opened.
		if (instance.InPause || instance.gameState != GameState.Game || instance.GameEnded)
			return;
		
		instance.InPause = true;				

		int size = instance.AnimablePause.Count;
		for (int i = 0; i < size; i++) {
				var obj = instance.AnimablePause [i];
				float pos = instance.AnimablePauseOriginalPositions [i].y;
				obj.transform.localPosition = new Vector3 (obj.localPosition.x, -1500, obj.localPosition.z);

				// Time.timeScale drops to 0 only in the last tween's completion, so the pause
				// takes effect after the 0.25 s slide-in.
				if (i < size - 1)
					obj.DOLocalMoveY (pos, 0.25f);
				else if (i == size - 1)
					obj.DOLocalMoveY (pos, 0.25f).OnComplete (PauseGame);
			
		}
	}

	public void NextPanelLevel ()
	{
		for (int i = 0; i < instance.LevelsItemObj.Count; i++) {			

			var CanvGrp = instance.LevelsItemObj [i].GetComponent<CanvasGroup> ();

			if (CanvGrp) {
				// The first six found items form the first page; this hides and disables them and
				// shows items six and up.
				if (i < 6) {									
					CanvGrp.alpha = 0;
					CanvGrp.interactable = false;
					CanvGrp.blocksRaycasts = false;				
				} else {			
					Debug.Log (" what ? " + instance.LevelsItemObj [i].name);			
					CanvGrp.alpha = 1;
					CanvGrp.interactable = true;
					CanvGrp.blocksRaycasts = true;
				}			
			}
		}
	}

	public void PrevPanelLevel ()
	{
		for (int i = 0; i < instance.LevelsItemObj.Count; i++) {

			var CanvGrp = instance.LevelsItemObj [i].GetComponent<CanvasGroup> ();

			if (CanvGrp) {
				// Inverse of NextPanelLevel: the first six items are shown and the rest hidden.
				if (i >= 6) {					

					CanvGrp.alpha = 0;
					CanvGrp.interactable = false;
					CanvGrp.blocksRaycasts = false;					
				} else {

					CanvGrp.alpha = 1;
					CanvGrp.interactable = true;
					CanvGrp.blocksRaycasts = true;				
				}
			}
		}
	}

	public void PauseGame ()
	{				
		Time.timeScale = 0;
	}

	public void UnPauseGame ()
	{				
		// Restored before HidePauseCanvas so the slide-out tweens, which follow Time.timeScale
		// under DOTween's default, can advance.
		Time.timeScale = 1;

		HidePauseCanvas ();
	}

	public void UnPauseAndGoHome ()
	{
		UnPauseGame ();
		// Unpausing first matters because HomeWithAdCheck may return without leaving the scene.
		HomeWithAdCheck ();
	}

	void Update ()
	{				
		// ShowPauseCanvas ignores the key outside Game, while paused, or at the end screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {			
			ShowPauseCanvas ();
		}
	}
}
