/*
 * On start, shows a fullscreen ad only in the free version, and only when the loaded scene differs
 * from LevelSystem's previous level name.
 */
using UnityEngine;

public class ShowAdFullScreen : MonoBehaviour {

	void Start () {
        if(LevelSystem.getInstance().m_isFreeVersion && LevelSystem.getInstance().m_prevLevelName != Application.loadedLevelName) {
            AdController.Instance.ShowAdFullscreen();
        }
	}
}
