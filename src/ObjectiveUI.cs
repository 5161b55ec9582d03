/*
 * Holds the image, text, progress and mark widgets of one objective row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveUI : MonoBehaviour
{
    public Image objectiveImage;
    public TextMeshProUGUI objectiveText;
    public Image objectiveProgress;
    public Image objectiveMark;
}
