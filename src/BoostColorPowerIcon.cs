/*
 * Shows a boost icon's amount and cost, and shows the unlock-at panel only while its enemy type is
 * not among the unlocked types.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BoostColorPowerIcon : MonoBehaviour
{
	public TextMeshProUGUI amountText;
	public TextMeshProUGUI costText;
	public EnemyType type;
	public RectTransform unlockAtPanel;
	public Image icon;

    public void UpdateUI(float amount, ulong cost)
    {
        amountText.text = amount + string.Empty;
        costText.text = cost.ToString() ;
        unlockAtPanel.gameObject.SetActive(!Enemy.GetUnlockedEnemyTypes().Contains(type));
    } 
}
