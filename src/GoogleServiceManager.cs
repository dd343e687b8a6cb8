/*
 * Connects the player to Google Play services and keeps the scene's sign-in and sign-out buttons
 * in step with the connection. Start subscribes to the connection events, reads the saved
 * auto-connect choice, binds the current scene's buttons and toggle, and then signs in if
 * auto-connect is on. The connection events switch which button set is active, and each new
 * connection also requests the leaderboards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml.Serialization;
using System.IO;
using AssemblyCSharp;

public class GoogleServiceManager : MonoBehaviour
{

	#region singleton
	private static GoogleServiceManager m_Instance = null;

	/// <summary>
	/// Finds an existing instance in the scene, or else instantiates the GoogleServiceManager
	/// prefab from Resources.
	/// </summary>
	public static GoogleServiceManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType (typeof(GoogleServiceManager)) as GoogleServiceManager;
			}

			if (m_Instance == null) {
				GoogleServiceManager prefab = Resources.Load ("GoogleServiceManager", typeof(GoogleServiceManager)) as GoogleServiceManager;
				m_Instance = Instantiate (prefab) as GoogleServiceManager;
			}

			return m_Instance;
		}
	}

	#endregion

	[HideInInspector]
	public List<GameObject> ConnectBtns;

	[HideInInspector]
	public List<GameObject> DisconnectBtns;

	[HideInInspector]
	public Toggle ToggleAutoConnect;

	[HideInInspector]
	public Image ConnectStatus;

	// ---- Private members ----

	[HideInInspector]
	private bool AutoConnect = true;

	void Start ()
	{
		DontDestroyOnLoad (this);		

		Debug.Log ("Initialisation Game Service");

		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

		// AutoConnect starts true; the choice saved by SetAutoConnection replaces it, so a launch
		// signs in unless the player turned that off.
		if (ES2.Exists ("AutoConnect"))
			AutoConnect = ES2.Load<bool> ("AutoConnect");

		OnLevelWasLoaded ();
		CheckAutoConnect ();
	}

	/// <summary>
	/// Re-binds by name and tag because a previous scene's buttons are gone; connect buttons are
	/// active only while disconnected and disconnect buttons only while connected.
	/// </summary>
	void OnLevelWasLoaded ()
	{
		GameObject toggle = GameObject.Find ("ToggleAutoConnect");
		ToggleAutoConnect = toggle != null ? toggle.GetComponent<Toggle> () : null;
		ConnectBtns = new List<GameObject> (GameObject.FindGameObjectsWithTag ("ConnectBt"));
		DisconnectBtns = new List<GameObject> (GameObject.FindGameObjectsWithTag ("DisconnectBt"));

		bool connected = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
		ActivateConnectBtns (!connected);
		ActivateDisconnectBtns (connected);
	}

	void Update ()
	{

	}

	private void CheckAutoConnect ()
	{
		if (AutoConnect) {
			GoogleServiceManager.Instance.Connect ();
		}
	}

	public void Connect ()
	{				

		// Sign-in is attempted only on Android and iPhone players; elsewhere the call returns at
		// once.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			return;
		}

		Debug.Log ("Connecting to Google Play ...");						

		GooglePlayConnection.instance.connect ();
	}	

	public void Disconnect ()
	{
		Debug.Log ("Disconnecting from Google Play");
		SA_Singleton<GooglePlusAPI>.instance.ClearDefaultAccount ();
	}

	private void OnPlayerDisconnected ()
	{
		Debug.Log ("Player Disconnected");
		ActivateConnectBtns (true);
		ActivateDisconnectBtns (false);
	}

	private void OnPlayerConnected ()
	{
		Debug.Log ("Player Connected");
		ActivateConnectBtns (false);
		ActivateDisconnectBtns (true);

		GooglePlayerTemplate player = GooglePlayManager.instance.player;
		Debug.Log ("ID: " + player.playerId);
		Debug.Log ("Name: " + player.name);			

		// Subscribed per connection and removed again in the handler, so each connection handles
		// one load result.
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.instance.LoadLeaderBoards ();		

	}

	void OnLeaderBoardsLoaded (GooglePlayResult result)
	{
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;

		if (result.isSuccess) {
			Debug.Log ("Leaderboards loaded");
		} else {
			// Action failed to execute
			AndroidMessage.Create ("Leader-Boards Loaded error: ", result.message);
		}
	}

	public void SetAutoConnection (bool on)
	{
		if (ToggleAutoConnect == null) {			
			Debug.Log ("toggle is null");
			return;
		}

		// The argument is flipped when the toggle is off: SetAutoConnection(true) with the toggle
		// unchecked saves false. Start reads the saved value back.
		if (!ToggleAutoConnect.isOn)
			on = !on;

		ES2.Save<bool> (on, "AutoConnect");

		AutoConnect = on;

		Debug.Log ("AutoConnect : " + on);
	}

	private void ActivateConnectBtns (bool active)
	{
		foreach (var btn in ConnectBtns) {
			btn.SetActive (active);
		}
	}

	private void ActivateDisconnectBtns (bool active)
	{
		foreach (var btn in DisconnectBtns) {
			btn.SetActive (active);
		}
	}
}
