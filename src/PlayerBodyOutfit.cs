/*
 * Base for player body skins: subclasses apply theme colors, and shared code toggles the object
 * and resets objectToScale to unit scale.
 */
using UnityEngine;

public abstract class PlayerBodyOutfit : MonoBehaviour
{
    public GameObject objectToScale;
    public PlayerBodyOutfitType Type;
    public abstract void SetColors(ThemeVariant theme);
    public virtual void ToggleActive(bool active)
    {
        gameObject.SetActive(active);
    }
    public void ResetScale()
    {
        objectToScale.transform.localScale = Vector3.one;
    }
}
