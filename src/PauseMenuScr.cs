/*
 * Forwards the pause menu's restart and resume buttons to the match manager.
 */
using UnityEngine;

public class PauseMenuScr : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void OnRestartClick() {
        MatchManager.instance.RestartGame();
    }

    public void OnResumeClick() {
        MatchManager.instance.ResumeGame();
    }
}
