/*
 * Shows a score digit by digit across a row of text fields, padded with zeros on the left to four
 * digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreContainerScr : MonoBehaviour {

    public Text[] txtScore;

	// Use this for initialization
	void Start () {
	    
	}

    private void ResetScore() {
        for (int i = 0; i < txtScore.Length; i++) {
            txtScore[i].text = "0";
        }
    }

    /// <summary>
    /// A score of 42 becomes "0042", filling fields with 0, 0, 4, 2; any field past the string's
    /// length keeps the "0" from ResetScore.
    /// </summary>
    public void SetScore(int score) {
        ResetScore();
        string sScore = score.ToString();
        switch (sScore.Length) {
            case 1:
                 sScore = "000" + sScore;
                break;
            case 2:
                 sScore = "00" + sScore;
                break;
            case 3:
                sScore = "0" + sScore;
                break;
        }
        for (int i = 0; i < txtScore.Length && i < sScore.Length; i++) {
            txtScore[i].text = sScore[i].ToString();
        }
    }
}
