/*
 * Also runs in edit mode. Setting Capture writes one screenshot to path + name + ".png" and clears
 * the flag, so path must already end with a separator.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenCapture : MonoBehaviour {
    public bool Capture;
    public string name;
    public string path;
	
	void Start () {
	
	}
	
	void Update () {
        if (Capture)
        {
            Application.CaptureScreenshot(path + name + ".png");
            Capture = false;
        }
	}
}
