/*
 * Drives the cue power slider. Buttons step its value, pointer release and the fire button ask the
 * match manager to shoot, and each value change moves the cue image. MatchManager reads
 * selectingPower to ignore aiming while the slider is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerScr : MonoBehaviour {
    public Slider sliderCue;
    public Image cue;

    public bool selectingPower;

	// Use this for initialization
	void Awake () {
        sliderCue.value = 0f;
    }
    void Start () {
	
	}

    /// <summary>
    /// Asks for the shot before clearing selectingPower; OnFireWhiteBall ignores zero power.
    /// </summary>
    public void OnPointerUp() {
        MatchManager.instance.OnFireWhiteBall();
        selectingPower = false;
    }
    public void OnPointerDown() {
        selectingPower = true;
    }

    public void OnFireButtonClick() {
        MatchManager.instance.OnFireWhiteBall();
    }

    public void DisableMe() {
        sliderCue.enabled = false;
    }

    public void EnableMe() {
        sliderCue.enabled = true;
    }

    public void ResetPower() {
        sliderCue.value = 0f;
    }

    public void OnDecreasePower() {
        sliderCue.value -= sliderCue.maxValue / 14;
    }

    /// <summary>
    /// One step is a fourteenth of the maximum, so fourteen presses take the value from 0 to full.
    /// </summary>
    public void OnIncreasePower() {
        sliderCue.value += sliderCue.maxValue / 14;
    }

    public void OnSliderPowerValueChange() {
        // Moves the cue down in proportion to power: with a maximum of 10, a slider 200 high and a
        // value of 5, it sits at -100.
        float height = sliderCue.value * sliderCue.gameObject.GetComponent<RectTransform>().sizeDelta.y / sliderCue.maxValue;
        height *= -1;
        cue.rectTransform.anchoredPosition = new Vector2(cue.rectTransform.anchoredPosition.x, height);
    }
}
