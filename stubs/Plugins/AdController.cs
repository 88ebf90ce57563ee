// Stand-in for the game's ad service wrapper (full-screen and banner ads): one instance in the paid
// and free editions alike; it keeps every call in `calls` and prints it (once while it repeats). No ad is shown.
using System.Collections.Generic;
using UnityEngine;

public class AdController {
    private static AdController m_instance;

    public static AdController Instance { get { if (m_instance == null) m_instance = new AdController(); return m_instance; } }

    public List<string> calls = new List<string>();

    public void Hide() { call("Hide()"); }
    public void Hide(float delay) { call("Hide(" + delay + ")"); }
    public void SetShowAd(bool show) { call("SetShowAd(" + show + ")"); }
    public void ShowAdFullscreen() { call("ShowAdFullscreen()"); }

    private void call(string text) {
        // A call repeated every frame prints once.
        if (calls.Count == 0 || calls[calls.Count - 1] != text) Debug.Log("AdController." + text);
        calls.Add(text);
    }
}
