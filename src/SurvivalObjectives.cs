/*
 * Exposes two objective labels for other code to fill in, and lets callers show or hide the blocks
 * tick and the waves tick separately.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalObjectives : MonoBehaviour {

	public TextMeshProUGUI destroyedBlocksText;
	public TextMeshProUGUI wavesPassedText;

    public Image blocksTick, wavesTick;

    public void ToggleBlocksTick(bool toggle) {
        blocksTick.gameObject.SetActive(toggle);
    }

    public void ToggleWavesTick(bool toggle) {
        wavesTick.gameObject.SetActive(toggle);
    }
}
