// Stand-in for the Google Play Games plugin for Unity (the older version with string event names):
// connect() signs in on the next frame and raises the connection events; achievements, scores and
// the UI calls are kept in public lists and printed. No network, no canned data.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent {
    public object data;

    public CEvent(object data) { this.data = data; }
}

public class EventDispatcher {
    private Dictionary<string, List<System.Delegate>> m_listeners = new Dictionary<string, List<System.Delegate>>();

    public void addEventListener(string eventName, EventHandlerFunction handler) { add(eventName, handler); }
    public void addEventListener(string eventName, DataEventHandlerFunction handler) { add(eventName, handler); }
    public void removeEventListener(string eventName, EventHandlerFunction handler) { remove(eventName, handler); }
    public void removeEventListener(string eventName, DataEventHandlerFunction handler) { remove(eventName, handler); }

    public void dispatch(string eventName, object data = null) {
        if (!m_listeners.ContainsKey(eventName)) return;
        foreach (System.Delegate handler in m_listeners[eventName].ToArray()) {
            if (handler is EventHandlerFunction) ((EventHandlerFunction)handler)();
            else ((DataEventHandlerFunction)handler)(new CEvent(data));
        }
    }

    private void add(string eventName, System.Delegate handler) {
        if (!m_listeners.ContainsKey(eventName)) m_listeners[eventName] = new List<System.Delegate>();
        m_listeners[eventName].Add(handler);
    }

    private void remove(string eventName, System.Delegate handler) {
        if (m_listeners.ContainsKey(eventName)) m_listeners[eventName].Remove(handler);
    }
}

// A plain lazily created instance; the plugin's lives on a GameObject.
public class SA_Singleton<T> : EventDispatcher where T : class, new() {
    private static T m_instance;

    public static T instance { get { if (m_instance == null) m_instance = new T(); return m_instance; } }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GP_ConnectionResultCode { SUCCESS }

public class GooglePlayConnectionResult {
    public GP_ConnectionResultCode code;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    /// <summary>The answer comes on the next frame, as the plugin's comes later from the service.</summary>
    public void connect() {
        GameObject answer = new GameObject("google_play_connect");
        Object.DontDestroyOnLoad(answer);
        answer.AddComponent<GooglePlayConnectionAnswer>();
    }

    internal void answer() {
        Debug.Log("GooglePlay: signed in");
        state = GPConnectionState.STATE_CONNECTED;
        GooglePlayConnectionResult result = new GooglePlayConnectionResult();
        result.code = GP_ConnectionResultCode.SUCCESS;
        dispatch("connection_result_received", result);
        dispatch("player_connected");
    }
}

class GooglePlayConnectionAnswer : MonoBehaviour {
    void Update() {
        GooglePlayConnection.instance.answer();
        Destroy(gameObject);
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
    public List<string> reportedAchievements = new List<string>();
    public List<KeyValuePair<string, int>> submittedScores = new List<KeyValuePair<string, int>>();
    public List<string> shownLeaderBoards = new List<string>();
    public int achievementsUIShown;

    public void reportAchievement(string achievementId) {
        reportedAchievements.Add(achievementId);
        Debug.Log("GooglePlay: achievement " + achievementId);
    }

    public void submitScore(string leaderboardName, int score) {
        submittedScores.Add(new KeyValuePair<string, int>(leaderboardName, score));
        Debug.Log("GooglePlay: score " + score + " to " + leaderboardName);
    }

    public void showAchievementsUI() {
        achievementsUIShown++;
        Debug.Log("GooglePlay: achievements screen");
    }

    public void showLeaderBoard(string leaderboardName) {
        shownLeaderBoards.Add(leaderboardName);
        Debug.Log("GooglePlay: leaderboard " + leaderboardName);
    }
}

public class SA_StatusBar {
    public static string text;
}
