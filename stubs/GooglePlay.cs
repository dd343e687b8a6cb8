// Stand-in for the Google Play plug-in's sign-in and leaderboards (GooglePlayConnection,
// GooglePlayManager, GooglePlusAPI, AndroidMessage). No service is reached: signing in signs in the
// local player, and the leaderboard calls print what they would send or open.
using System;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection
{
    public static readonly GooglePlayConnection instance = new GooglePlayConnection();
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    public static Action ActionPlayerConnected, ActionPlayerDisconnected;

    public void connect()
    {
        // Connects at once and fires ActionPlayerConnected before returning, whereas the real
        // plug-in signs in asynchronously through Google Play services.
        state = GPConnectionState.STATE_CONNECTED;
        GooglePlayManager.instance.player = new GooglePlayerTemplate { playerId = "local", name = Environment.UserName };
        ActionPlayerConnected?.Invoke();
    }
}

public class GooglePlayerTemplate
{
    public string playerId, name;
}

public class GooglePlayResult
{
    public bool isSuccess;
    public string message;
}

public class GooglePlayManager
{
    public static readonly GooglePlayManager instance = new GooglePlayManager();
    public static Action<GooglePlayResult> ActionLeaderboardsLoaded;
    public GooglePlayerTemplate player;

    public void LoadLeaderBoards()
    {
        bool signedIn = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
        ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult { isSuccess = signedIn, message = signedIn ? "" : "not signed in" });
    }

    public void SubmitScore(string leaderboardId, long score) => Debug.Log("Leaderboard " + leaderboardId + ": " + score);

    public void ShowLeaderBoardsUI() => Debug.Log("Leaderboards shown");

    public void ShowLeaderBoardById(string leaderboardId) => Debug.Log("Leaderboard shown: " + leaderboardId);
}

public class SA_Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}

public class GooglePlusAPI
{
    public void ClearDefaultAccount()
    {
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        GooglePlayManager.instance.player = null;
        GooglePlayConnection.ActionPlayerDisconnected?.Invoke();
    }
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log(title + message);
        return new AndroidMessage();
    }
}
