/*
 * Shows or hides the challenge panel with its dot particles and popup sound. SetChallengeAvailable
 * switches the content: an available challenge shows the wrapper and the button glow, and an
 * unavailable one shows the come-back message instead. ChallengeAvailable reports the last value
 * passed to SetChallengeAvailable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengeDialog : MonoBehaviour
{
	public UIPanel uIPanel;
	public ParticleSystem dotsPS;
    public TextMeshProUGUI comeBackTomorrow;
	public RectTransform wrapper;

    private bool challengeAvailable;

    public GameObject challengeButtonGlow;
    public ObjectiveUI[] objectiveUIs = new ObjectiveUI[4];

    public bool ChallengeAvailable
    {
        get
        {
            return challengeAvailable;
        }
    }

    public void Show()
	{
		uIPanel.Show (null, true, 1);
		dotsPS.Play ();
		SoundMgr.Instance ().PlayTextPopup (1);
	}

	public void Hide()
	{
		uIPanel.Hide (null, true);
		dotsPS.Stop ();
		SoundMgr.Instance ().PlayTextPopup (1);
	}

    public void SetChallengeAvailable(bool available)
    {
        challengeAvailable = available;
        challengeButtonGlow.SetActive(available);

        if (available)
        {
            wrapper.gameObject.SetActive(true);
            comeBackTomorrow.gameObject.SetActive(false);
        }
        else
        {
            wrapper.gameObject.SetActive(false);
            comeBackTomorrow.gameObject.SetActive(true);
        }
    }
}
