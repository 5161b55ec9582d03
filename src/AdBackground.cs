/*
 * Shows or hides an overlay by toggling its GameObject and CanvasGroup together; Show moves it to
 * last sibling so it draws above its siblings.
 */
using UnityEngine;

public class AdBackground : MonoBehaviour {

    public CanvasGroup canvasGroup;
	
    public void Show()
    {
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = canvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
    }

    public bool IsShowing()
    {
        // Uses activeInHierarchy, so this is false under an inactive parent even after Show.
        return gameObject.activeInHierarchy;
    }
}
